// Stands in for Grasshopper's data trees: GH_Path (a branch address) and GH_Structure (branches
// of items, kept in the order their paths were first used).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
  public partial class GH_Path
  {
    public GH_Path(params int[] indices) { Indices = indices.Length == 0 ? new[] { 0 } : indices; }
    public int[] Indices { get; }
    public GH_Path AppendElement(int index) => new GH_Path(Indices.Concat(new[] { index }).ToArray());
    public override bool Equals(object obj) => obj is GH_Path p && p.Indices.SequenceEqual(Indices);
    public override int GetHashCode() => Indices.Aggregate(17, (h, i) => h * 31 + i);
    public override string ToString() => "{" + string.Join(";", Indices) + "}";
  }

  public interface IGH_Structure
  {
    IList<GH_Path> Paths { get; }
    IList get_Branch(GH_Path path);
    IEnumerable<IGH_Goo> AllData(bool skipNulls);
  }

  public partial class GH_Structure<T> : IGH_Structure where T : IGH_Goo
  {
    /// <summary>
    /// Paths stay in first-use order and are found by linear search; Grasshopper keeps them sorted,
    /// so Paths and AllData order can differ from it.
    /// </summary>
    private readonly List<GH_Path> _paths = new List<GH_Path>();
    private readonly List<List<T>> _branches = new List<List<T>>();

    public IList<GH_Path> Paths => _paths;
    public IList<List<T>> Branches => _branches;
    public int PathCount => _paths.Count;
    public int DataCount => _branches.Sum(b => b.Count);
    public bool IsEmpty => DataCount == 0;

    public List<T> EnsurePath(GH_Path path)
    {
      int i = _paths.IndexOf(path);
      if (i >= 0) return _branches[i];
      _paths.Add(path);
      _branches.Add(new List<T>());
      return _branches[_branches.Count - 1];
    }

    public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
    public IList get_Branch(GH_Path path) { int i = _paths.IndexOf(path); return i < 0 ? null : _branches[i]; }
    public IEnumerable<IGH_Goo> AllData(bool skipNulls) =>
      _branches.SelectMany(b => b).Cast<IGH_Goo>().Where(g => !skipNulls || g != null);
    public void Clear() { _paths.Clear(); _branches.Clear(); }
  }
}
