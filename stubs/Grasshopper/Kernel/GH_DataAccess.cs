// Stands in for Grasshopper's IGH_DataAccess. Iteration follows Grasshopper's rule: branches are
// matched by index (the last branch repeats), and inside a branch item inputs iterate with the
// longest list (the last item repeats); list inputs get the whole branch, tree inputs the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
  public partial interface IGH_DataAccess
  {
    bool GetData<T>(int index, ref T destination);
    bool GetDataList<T>(int index, List<T> list);
    bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
    bool SetData(int index, object data);
    bool SetDataList(int index, IEnumerable data);
    bool SetDataTree(int index, IGH_Structure tree);
    GH_Path ParameterTargetPath(int index);
    int Iteration { get; }
  }

  internal sealed partial class GH_DataAccess : IGH_DataAccess
  {
    private readonly GH_Component _component;
    private readonly List<IGH_Goo>[] _branch;
    private GH_Path _path = new GH_Path(0);
    private int _iterations;

    public GH_DataAccess(GH_Component component)
    {
      _component = component;
      _branch = new List<IGH_Goo>[component.Params.Input.Count];
    }

    public int Iteration { get; private set; }

    private GH_Structure<IGH_Goo> In(int i) => ((IGH_ParamData)_component.Params.Input[i]).Data;

    public void Run()
    {
      var inputs = _component.Params.Input;
      var matched = Enumerable.Range(0, inputs.Count).Where(i => inputs[i].Access != GH_ParamAccess.tree).ToList();
      int branches = Math.Max(1, matched.Select(i => In(i).PathCount).DefaultIfEmpty(0).Max());
      for (int b = 0; b < branches; b++)
      {
        _path = new GH_Path(0);
        foreach (int i in matched)
        {
          var tree = In(i);
          _branch[i] = tree.PathCount == 0 ? new List<IGH_Goo>() : tree.Branches[Math.Min(b, tree.PathCount - 1)];
          if (tree.PathCount == branches) _path = tree.Paths[b];
        }
        _iterations = Math.Max(1, matched.Where(i => inputs[i].Access == GH_ParamAccess.item)
          .Select(i => _branch[i].Count).DefaultIfEmpty(0).Max());
        for (Iteration = 0; Iteration < _iterations; Iteration++) { _setThisSolve.Clear(); _component.Solve(this); }
      }
    }

    private static bool To<T>(IGH_Goo goo, out T value)
    {
      value = default;
      if (goo == null) return false;
      if (goo is T same) { value = same; return true; }
      // Grasshopper's own goo is unwrapped to its value; a plug-in's own goo travels in the wrapper as it is.
      if (typeof(T) == typeof(GH_ObjectWrapper)) { value = (T)(object)new GH_ObjectWrapper(goo.GetType().Assembly == typeof(GH_ObjectWrapper).Assembly ? goo.ScriptVariable() : goo); return true; }
      if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).IsInterface)
      {
        var target = (IGH_Goo)Activator.CreateInstance(typeof(T));
        if (!target.CastFrom(goo)) return false;
        value = (T)target;
        return true;
      }
      return goo.CastTo(out value);
    }

    public bool GetData<T>(int index, ref T destination)
    {
      var items = _branch[index];
      if (items == null || items.Count == 0) return false;
      // A value that will not convert makes this return false without a runtime message, while
      // Grasshopper's GetData also adds an error saying the data conversion failed.
      if (!To(items[Math.Min(Iteration, items.Count - 1)], out T value)) return false;
      destination = value;
      return true;
    }

    public bool GetDataList<T>(int index, List<T> list)
    {
      var items = _branch[index];
      if (items == null || items.Count == 0) return false;
      foreach (var goo in items)
        if (To(goo, out T value)) list.Add(value);
      return true;
    }

    public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
    {
      tree = new GH_Structure<T>();
      var source = In(index);
      for (int b = 0; b < source.PathCount; b++)
      {
        var branch = tree.EnsurePath(source.Paths[b]);
        foreach (var goo in source.Branches[b])
          branch.Add(To(goo, out T value) ? value : default);
      }
      return true;
    }

    private IGH_ParamData Out(int index) => (IGH_ParamData)_component.Params.Output[index];

    /// <summary>List outputs of a branch solved several times get one sub-branch per iteration.</summary>
    public GH_Path ParameterTargetPath(int index) => _iterations > 1 ? _path.AppendElement(Iteration) : _path;

    public bool SetData(int index, object data)
    {
      var goo = Out(index).CastGoo(data);
      if (goo == null) return false;
      var branch = Out(index).Data.EnsurePath(_path);
      if (_setThisSolve.Add(index)) branch.Add(goo); else branch[branch.Count - 1] = goo;
      return true;
    }

    public bool SetDataList(int index, IEnumerable data)
    {
      var branch = Out(index).Data.EnsurePath(ParameterTargetPath(index));
      foreach (var item in data) branch.Add(Out(index).CastGoo(item));
      return true;
    }

    public bool SetDataTree(int index, IGH_Structure tree)
    {
      foreach (var path in tree.Paths)
      {
        var branch = Out(index).Data.EnsurePath(path);
        foreach (var item in tree.get_Branch(path)) branch.Add(Out(index).CastGoo(item));
      }
      return true;
    }
  }
}
