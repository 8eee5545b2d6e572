// Stands in for Grasshopper's document-object members beyond solving: attributes, archive
// read/write, undo records and context-menu helpers (the canvas draws nothing here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_DocumentObject
  {
    protected IGH_Attributes m_attributes;
    /// <summary>
    /// The base CreateAttributes here is empty, so Attributes stays null unless a subclass sets
    /// m_attributes, whereas Grasshopper's components create their own attributes object.
    /// </summary>
    public IGH_Attributes Attributes { get { if (m_attributes == null) CreateAttributes(); return m_attributes; } }
    public virtual void CreateAttributes() { }
    public bool Locked { get; set; }
    public bool MutableNickName { get; set; } = true;
    /// <summary>
    /// Write and Read store and restore nothing in this stub, unlike Grasshopper, which archives
    /// names, the instance id and other object state.
    /// </summary>
    public virtual bool Write(GH_IWriter writer) => true;
    public virtual bool Read(GH_IReader reader) => true;
    /// <summary>
    /// No undo record is made in this stub, unlike Grasshopper, which adds an undo event to the
    /// document.
    /// </summary>
    public void RecordUndoEvent(string name) { }

    public static ToolStripSeparator Menu_AppendSeparator(ToolStrip menu)
    {
      var s = new ToolStripSeparator();
      menu.Items.Add(s);
      return s;
    }

    public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click)
    {
      var item = new ToolStripMenuItem(text, null, click);
      menu.Items.Add(item);
      return item;
    }
  }

  public abstract partial class GH_Component
  {
    public virtual bool IsPreviewCapable => true;
    protected virtual void BeforeSolveInstance() { }
    protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }
  }

  public partial class GH_ComponentParamServer
  {
    public bool RegisterOutputParam(IGH_Param p, int index) { ((IGH_ParamData)p).Owner = _owner; Output.Insert(index, p); return true; }
    /// <summary>
    /// The isolate flag is ignored here, so wires to the removed parameter are left in place,
    /// unlike Grasshopper, which disconnects them when isolate is true.
    /// </summary>
    public bool UnregisterInputParameter(IGH_Param p, bool isolate) => Input.Remove(p);
    public bool UnregisterOutputParameter(IGH_Param p) => Output.Remove(p);
    public bool UnregisterOutputParameter(IGH_Param p, bool isolate) => Output.Remove(p);
    public void OnParametersChanged() { }
  }

  public partial class GH_InstanceDescription
  {
    public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
    }
    public string Name, NickName, Description, Category, SubCategory;
  }

  public partial class GH_Param<T>
  {
    public GH_Param(GH_InstanceDescription d) : base(d.Name, d.NickName, d.Description, d.Category, d.SubCategory) { }
    protected GH_Structure<IGH_Goo> m_data => Data;
  }

  public enum GH_ParameterContext { Input, Output }

  /// <summary>A parameter a host (Compute) hands values to.</summary>
  public interface IGH_ContextualParameter
  {
    string Prompt { get; }
    int AtLeast { get; }
    int AtMost { get; }
    bool Immediate { get; }
    IEnumerable<object> ContextualData { get; }
    bool AutoAssignContextualData(GH_ParameterContext context);
    void AssignContextualData(IEnumerable data);
  }
}

namespace Grasshopper
{
  /// <summary>A data tree of plain values: branches by path.</summary>
  public partial class DataTree<T>
  {
    private readonly Dictionary<Kernel.Data.GH_Path, List<T>> _branches = new Dictionary<Kernel.Data.GH_Path, List<T>>();
    public List<Kernel.Data.GH_Path> Paths => new List<Kernel.Data.GH_Path>(_branches.Keys);
    public IEnumerable<T> AllData() { foreach (var b in _branches.Values) foreach (var d in b) yield return d; }
  }
}

namespace Grasshopper.Kernel
{
  public enum GH_DataMapping { None, Flatten, Graft }
  public enum GH_Conversion { Primary, Secondary, Both }

  public partial class GH_Param<T>
  {
    public GH_DataMapping DataMapping { get; set; }
    public bool Simplify { get; set; }
    public bool Reverse { get; set; }
  }

  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int ParamCount => _owner.Params.Input.Count;
      public int AddParameter(IGH_Param p) { _owner.Params.RegisterInputParam(p); return _owner.Params.Input.Count - 1; }
      public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a, string def) => Add(new Parameters.Param_String(), n, nn, d, a, new object[] { def });
    }

    public partial class GH_OutputParamManager
    {
      public int ParamCount => _owner.Params.Output.Count;
      public int AddParameter(IGH_Param p) { _owner.Params.RegisterOutputParam(p); return _owner.Params.Output.Count - 1; }
    }
  }

  public static partial class GH_Convert
  {
    private static bool To<T>(object data, out T value)
    {
      object v = Types.GH_Goo<T>.Convert(data is Types.IGH_Goo goo ? goo.ScriptVariable() : data, typeof(T));
      value = v is T t ? t : default;
      return v is T;
    }
    /// <summary>
    /// The conversion level is ignored in this stub: each call uses the same conversion, unlike
    /// Grasshopper, which tells primary and secondary conversions apart.
    /// </summary>
    public static bool ToDouble(object data, out double value, GH_Conversion conversion) => To(data, out value);
    public static bool ToInt32(object data, out int value, GH_Conversion conversion) => To(data, out value);
    public static bool ToBoolean(object data, out bool value, GH_Conversion conversion) => To(data, out value);
  }
}
