// Stands in for Grasshopper's parameters: IGH_Param and GH_Param<T>. A parameter takes its data
// from its sources (wires) or else from its persistent data (set values and defaults), casting
// each value to its goo type.
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
  public interface IGH_Param
  {
    string Name { get; set; }
    string NickName { get; set; }
    string Description { get; set; }
    GH_ParamAccess Access { get; set; }
    bool Optional { get; set; }
    int SourceCount { get; }
    IList<IGH_Param> Sources { get; }
    void AddSource(IGH_Param source);
    IGH_Structure VolatileData { get; }
    void SetPersistentData(params object[] values);
    Guid InstanceGuid { get; }
    void NewInstanceGuid();
    void NewInstanceGuid(Guid id);
    bool Read(GH_IO.Serialization.GH_IReader reader);
    GH_DataMapping DataMapping { get; set; }
    bool Simplify { get; set; }
    bool Reverse { get; set; }
  }

  internal interface IGH_ParamData
  {
    GH_Structure<IGH_Goo> Data { get; }
    GH_ActiveObject Owner { get; set; }
    IGH_Goo CastGoo(object value);
    void CollectData();
  }

  public partial class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_ParamData where T : class, IGH_Goo
  {
    private readonly List<T> _persistent = new List<T>();

    public GH_Param() { }
    public GH_Param(string name, string nickname, string description, string category, string subCategory, GH_ParamAccess access)
      : base(name, nickname, description, category, subCategory) { Access = access; }

    public override Guid ComponentGuid => typeof(T).GUID;
    public GH_ParamAccess Access { get; set; }
    public bool Optional { get; set; }
    public IList<IGH_Param> Sources { get; } = new List<IGH_Param>();
    public int SourceCount => Sources.Count;
    public void AddSource(IGH_Param source) => Sources.Add(source);
    /// <summary>The component this parameter belongs to; null for a free-standing parameter.</summary>
    public GH_ActiveObject Owner { get; set; }
    IGH_Goo IGH_ParamData.CastGoo(object value) => Cast(value);

    public GH_Structure<IGH_Goo> Data { get; } = new GH_Structure<IGH_Goo>();
    public IGH_Structure VolatileData => Data;
    internal override IEnumerable<IGH_Param> Inputs => new IGH_Param[] { this };

    /// <summary>The value as this parameter's goo, or null when it cannot be cast.</summary>
    public virtual T Cast(object value)
    {
      if (value == null || value is T) return value as T;
      if (value is IGH_Goo source && source.CastTo(out T cast) && cast != null) return cast;
      if (typeof(T).IsAbstract || typeof(T).IsInterface) return null;
      var goo = (T)Activator.CreateInstance(typeof(T));
      return goo.CastFrom(value) ? goo : null;
    }

    public void SetPersistentData(params object[] values)
    {
      _persistent.Clear();
      _persistent.AddRange(values.Select(Cast).Where(g => g != null));
    }

    /// <summary>Fills the data from the sources, else from the persistent data.</summary>
    public void CollectData()
    {
      Data.Clear();
      if (Sources.Count == 0) CollectVolatileData_Custom();
      foreach (var source in Sources.OfType<IGH_Param>())
      {
        var tree = (GH_Structure<IGH_Goo>)source.VolatileData;
        for (int i = 0; i < tree.PathCount; i++)
          Data.EnsurePath(tree.Paths[i]).AddRange(tree.Branches[i].Select(g => (IGH_Goo)Cast(g)));
      }
      OnVolatileDataCollected();
    }

    /// <summary>With no sources: the persistent data.</summary>
    protected virtual void CollectVolatileData_Custom()
    {
      if (_persistent.Count > 0) Data.EnsurePath(new GH_Path(0)).AddRange(_persistent.Select(g => (IGH_Goo)g.Duplicate()));
    }

    protected virtual void OnVolatileDataCollected() { }

    public override void ComputeData() => CollectData();
  }
}
