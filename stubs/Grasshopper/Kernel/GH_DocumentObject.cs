// Stands in for Grasshopper's document objects: GH_DocumentObject (identity, names, ribbon place,
// document link, expiry) and GH_ActiveObject (runtime messages and solving).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_DocumentObject
  {
    protected GH_DocumentObject() { }

    protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
    {
      Name = name; NickName = nickname; Description = description; Category = category; SubCategory = subCategory;
    }

    public string Name { get; set; }
    public string NickName { get; set; }
    public string Description { get; set; }
    public virtual string Category { get; set; }
    public virtual string SubCategory { get; set; }
    public abstract Guid ComponentGuid { get; }
    public Guid InstanceGuid { get; private set; } = Guid.NewGuid();
    public void NewInstanceGuid() => InstanceGuid = Guid.NewGuid();
    public void NewInstanceGuid(Guid id) => InstanceGuid = id;
    protected virtual Bitmap Icon => null;
    public Bitmap Icon_24x24 => Icon;
    public virtual GH_Exposure Exposure => GH_Exposure.primary;

    internal GH_Document Document;
    /// <summary>
    /// This stub returns only the document set by AddObject, so a parameter owned by a component
    /// gives null, unlike Grasshopper, which finds the document through the owning component.
    /// </summary>
    public GH_Document OnPingDocument() => Document;

    /// <summary>Marks this object and everything downstream of it for a new solution.</summary>
    public virtual void ExpireSolution(bool recompute)
    {
      if (this is GH_ActiveObject active) Document?.Expire(active);
      if (recompute) Document?.NewSolution(false);
    }
  }

  public abstract partial class GH_ActiveObject : GH_DocumentObject
  {
    private readonly List<(GH_RuntimeMessageLevel Level, string Text)> _messages = new List<(GH_RuntimeMessageLevel, string)>();

    protected GH_ActiveObject() { }
    protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory) { }

    internal bool Expired = true;

    /// <summary>Parameters whose sources feed this object.</summary>
    internal abstract IEnumerable<IGH_Param> Inputs { get; }

    public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => _messages.Add((level, text));
    public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
      _messages.Where(m => m.Level == level).Select(m => m.Text).ToList();
    public GH_RuntimeMessageLevel RuntimeMessageLevel =>
      _messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : _messages.Max(m => m.Level);
    public void ClearRuntimeMessages() => _messages.Clear();

    public abstract void ComputeData();
  }
}
