// Stands in for Grasshopper's GH_Component: parameters registered through the param managers,
// solved by GH_DataAccess with Grasshopper's iteration rule.
using System.Collections.Generic;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component : GH_ActiveObject
  {
    protected GH_Component(string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory)
    {
      Params = new GH_ComponentParamServer(this);
      RegisterInputParams(new GH_InputParamManager(this));
      RegisterOutputParams(new GH_OutputParamManager(this));
    }

    public GH_ComponentParamServer Params { get; }
    public string Message { get; set; }
    internal override IEnumerable<IGH_Param> Inputs => Params.Input;

    protected abstract void RegisterInputParams(GH_InputParamManager pManager);
    protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
    protected abstract void SolveInstance(IGH_DataAccess DA);
    internal void Solve(IGH_DataAccess DA) => SolveInstance(DA);

    /// <summary>Collects the inputs and runs SolveInstance once per iteration; a required input
    /// without data stops the solution with a warning, as in Grasshopper.</summary>
    public override void ComputeData()
    {
      ClearRuntimeMessages();
      foreach (var p in Params.Output) ((IGH_ParamData)p).Data.Clear();
      foreach (var p in Params.Input) ((IGH_ParamData)p).CollectData();
      foreach (var p in Params.Input)
        if (!p.Optional && !System.Linq.Enumerable.Any(p.VolatileData.AllData(true)))
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {p.NickName} failed to collect data");
          return;
        }
      // Unlike Grasshopper, no AfterSolveInstance step follows the iterations: this stub calls
      // only BeforeSolveInstance and then the solve loop.
      BeforeSolveInstance();
      // An exception ends this component's solution with an error message, as in Grasshopper.
      try { new GH_DataAccess(this).Run(); }
      catch (System.Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + e.Message); }
    }

    public partial class GH_InputParamManager
    {
      private readonly GH_Component _owner;
      internal GH_InputParamManager(GH_Component owner) { _owner = owner; }
      public IGH_Param this[int index] => _owner.Params.Input[index];

      private int Add(IGH_Param p, string name, string nick, string desc, GH_ParamAccess access, object[] defaults)
      {
        p.Name = name; p.NickName = nick; p.Description = desc; p.Access = access;
        if (defaults.Length > 0) p.SetPersistentData(defaults);
        _owner.Params.RegisterInputParam(p);
        return _owner.Params.Input.Count - 1;
      }

      public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Integer(), n, nn, d, a, new object[0]);
      public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a, int def) => Add(new Param_Integer(), n, nn, d, a, new object[] { def });
      public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Number(), n, nn, d, a, new object[0]);
      public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a, double def) => Add(new Param_Number(), n, nn, d, a, new object[] { def });
      public int AddBooleanParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Boolean(), n, nn, d, a, new object[0]);
      public int AddBooleanParameter(string n, string nn, string d, GH_ParamAccess a, bool def) => Add(new Param_Boolean(), n, nn, d, a, new object[] { def });
      public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_String(), n, nn, d, a, new object[0]);
      public int AddGenericParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_GenericObject(), n, nn, d, a, new object[0]);
      public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a, Plane def) => Add(new Param_Plane(), n, nn, d, a, new object[] { def });
      public int AddGeometryParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Geometry(), n, nn, d, a, new object[0]);
      public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Curve(), n, nn, d, a, new object[0]);
      public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Point(), n, nn, d, a, new object[0]);
      public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a, Point3d def) => Add(new Param_Point(), n, nn, d, a, new object[] { def });
    }

    public partial class GH_OutputParamManager
    {
      private readonly GH_Component _owner;
      internal GH_OutputParamManager(GH_Component owner) { _owner = owner; }

      private int Add(IGH_Param p, string name, string nick, string desc, GH_ParamAccess access)
      {
        p.Name = name; p.NickName = nick; p.Description = desc; p.Access = access;
        _owner.Params.RegisterOutputParam(p);
        return _owner.Params.Output.Count - 1;
      }

      public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Integer(), n, nn, d, a);
      public int AddNumberParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Number(), n, nn, d, a);
      public int AddBooleanParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Boolean(), n, nn, d, a);
      public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_String(), n, nn, d, a);
      public int AddGenericParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_GenericObject(), n, nn, d, a);
      public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Plane(), n, nn, d, a);
      public int AddGeometryParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Geometry(), n, nn, d, a);
      public int AddTransformParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Transform(), n, nn, d, a);
      public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Curve(), n, nn, d, a);
      public int AddMeshParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Mesh(), n, nn, d, a);
    }
  }

  public partial class GH_ComponentParamServer
  {
    private readonly GH_Component _owner;
    internal GH_ComponentParamServer(GH_Component owner) { _owner = owner; }
    public List<IGH_Param> Input { get; } = new List<IGH_Param>();
    public List<IGH_Param> Output { get; } = new List<IGH_Param>();

    public bool RegisterInputParam(IGH_Param p) { ((IGH_ParamData)p).Owner = _owner; Input.Add(p); return true; }
    public bool RegisterOutputParam(IGH_Param p) { ((IGH_ParamData)p).Owner = _owner; Output.Add(p); return true; }
  }

  public interface IGH_VariableParameterComponent
  {
    bool CanInsertParameter(GH_ParameterSide side, int index);
    bool CanRemoveParameter(GH_ParameterSide side, int index);
    IGH_Param CreateParameter(GH_ParameterSide side, int index);
    bool DestroyParameter(GH_ParameterSide side, int index);
    void VariableParameterMaintenance();
  }
}
