// Stands in for Grasshopper's IGH_DataAccess: outputs addressed by their name (inputs: GH_DataAccess.InputsByName.cs).
using System.Linq;

namespace Grasshopper.Kernel
{
  internal sealed partial class GH_DataAccess
  {
    internal int OutputIndex(string name) => _component.Params.Output.FindIndex(p => p.Name == name);
  }

  public static class GH_DataAccessNames
  {
    public static bool SetData(this IGH_DataAccess da, string name, object data)
    {
      int i = ((GH_DataAccess)da).OutputIndex(name);
      return i >= 0 && da.SetData(i, data);
    }
  }

  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public IGH_Param Param(int index) => _owner.Params.Input[index];
      public int AddPlaneParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Parameters.Param_Plane(), n, nn, d, a, new object[0]);
    }
  }
}
