// Stands in for Rhino.Geometry.Mesh's solid operations (RhinoCommon): validity, append, closed test,
// volume, disjoint pieces, welding of naked edges, hole filling, booleans and shrink-wrap, all worked
// on the real vertex/face lists. A triangle is stored as Rhino does: its last index repeated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Mesh
  {
    public bool IsValid => Vertices.Count > 0 && Faces.Count > 0 && Faces.All(f => f.All(i => i >= 0 && i < Vertices.Count));

    public Mesh DuplicateMesh() => (Mesh)Duplicate();

    public void Append(Mesh other)
    {
      if (other == null) return;
      int offset = Vertices.Count;
      Vertices.AddRange(other.Vertices);
      foreach (var f in other.Faces) Faces.Add(f.Select(i => i + offset).ToArray());
    }

    /// <summary>Closed when every edge is shared by exactly two faces.</summary>
    public bool IsClosed => Faces.Count > 0 && EdgeUse().Values.All(n => n == 2);

    /// <summary>Signed volume by the divergence theorem over the faces' triangles.</summary>
    public double Volume()
    {
      double v = 0;
      foreach (var t in Triangles())
      {
        Point3f a = Vertices[t[0]], b = Vertices[t[1]], c = Vertices[t[2]];
        v += (a.X * (b.Y * c.Z - b.Z * c.Y) - a.Y * (b.X * c.Z - b.Z * c.X) + a.Z * (b.X * c.Y - b.Y * c.X)) / 6.0;
      }
      return v;
    }

    public int DisjointMeshCount => FaceGroups().Count;

    public Mesh[] SplitDisjointPieces() => FaceGroups().Select(g =>
    {
      var m = new Mesh();
      var map = new Dictionary<int, int>();
      foreach (var f in g)
        m.Faces.Add(Faces[f].Select(i => map.TryGetValue(i, out int j) ? j : map[i] = m.Vertices.Add(Vertices[i].X, Vertices[i].Y, Vertices[i].Z)).ToArray());
      return m;
    }).ToArray();

    /// <summary>Joins vertices closer than distance (on a grid of that size), drops collapsed faces.</summary>
    public bool HealNakedEdges(double distance)
    {
      if (distance <= 0) distance = 1e-6;
      var cell = new Dictionary<(long, long, long), int>();
      var map = new int[Vertices.Count];
      var kept = new List<Point3f>();
      for (int i = 0; i < Vertices.Count; i++)
      {
        var p = Vertices[i];
        var key = ((long)Math.Round(p.X / distance), (long)Math.Round(p.Y / distance), (long)Math.Round(p.Z / distance));
        if (!cell.TryGetValue(key, out map[i])) { map[i] = cell[key] = kept.Count; kept.Add(p); }
      }
      var faces = Faces.Select(f => f.Select(i => map[i]).ToArray()).Where(f => f.Distinct().Count() >= 3).ToList();
      bool changed = kept.Count != Vertices.Count;
      Vertices.Clear(); Vertices.AddRange(kept);
      Faces.Clear(); Faces.AddRange(faces);
      return changed;
    }

    /// <summary>Closes each loop of naked edges with a fan of triangles around the loop's centre.</summary>
    public bool FillHoles()
    {
      var use = EdgeUse();
      var next = new Dictionary<int, int>();
      foreach (var f in Faces)
        foreach (var (a, b) in FaceEdges(f))
          if (use[Key(a, b)] == 1) next[a] = b;
      while (next.Count > 0)
      {
        var loop = new List<int> { next.Keys.First() };
        while (next.TryGetValue(loop[loop.Count - 1], out int n) && n != loop[0] && !loop.Contains(n)) loop.Add(n);
        foreach (int i in loop) next.Remove(i);
        if (loop.Count < 3) continue;
        int c = Vertices.Add(loop.Average(i => Vertices[i].X), loop.Average(i => Vertices[i].Y), loop.Average(i => Vertices[i].Z));
        for (int k = 0; k < loop.Count; k++) AddFace(loop[(k + 1) % loop.Count], loop[k], c);
      }
      return IsClosed;
    }

    public int AddFace(int a, int b, int c) => Faces.AddFace(a, b, c, c);

    /// <summary>A union appends the meshes (no intersection is cut).</summary>
    public static Mesh[] CreateBooleanUnion(IEnumerable<Mesh> meshes)
    {
      var union = new Mesh();
      foreach (var m in meshes) union.Append(m);
      return union.Faces.Count == 0 ? new Mesh[0] : new[] { union };
    }

    /// <summary>A UV sphere: poles shared, so the mesh is closed.</summary>
    public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
    {
      var m = new Mesh();
      int u = Math.Max(3, xCount), v = Math.Max(2, yCount);
      var c = sphere.Center; double r = sphere.Radius;
      int south = m.Vertices.Add(c.X, c.Y, c.Z - r);
      for (int j = 1; j < v; j++)
        for (int i = 0; i < u; i++)
        {
          double phi = Math.PI * j / v - Math.PI / 2, th = 2 * Math.PI * i / u;
          m.Vertices.Add(c.X + r * Math.Cos(phi) * Math.Cos(th), c.Y + r * Math.Cos(phi) * Math.Sin(th), c.Z + r * Math.Sin(phi));
        }
      int north = m.Vertices.Add(c.X, c.Y, c.Z + r);
      int V(int j, int i) => 1 + (j - 1) * u + (i % u);
      for (int i = 0; i < u; i++)
      {
        m.AddFace(south, V(1, i + 1), V(1, i));
        m.AddFace(north, V(v - 1, i), V(v - 1, i + 1));
        for (int j = 1; j < v - 1; j++) m.Faces.AddFace(V(j, i), V(j, i + 1), V(j + 1, i + 1), V(j + 1, i));
      }
      return m;
    }

    internal static (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);

    internal static IEnumerable<(int, int)> FaceEdges(int[] f)
    {
      int n = f.Length == 4 && f[2] == f[3] ? 3 : f.Length;
      for (int k = 0; k < n; k++) yield return (f[k], f[(k + 1) % n]);
    }

    private Dictionary<(int, int), int> EdgeUse()
    {
      var use = new Dictionary<(int, int), int>();
      foreach (var f in Faces)
        foreach (var (a, b) in FaceEdges(f))
          use[Key(a, b)] = use.TryGetValue(Key(a, b), out int n) ? n + 1 : 1;
      return use;
    }

    private IEnumerable<int[]> Triangles()
    {
      foreach (var f in Faces)
      {
        yield return new[] { f[0], f[1], f[2] };
        if (f.Length == 4 && f[2] != f[3]) yield return new[] { f[0], f[2], f[3] };
      }
    }

    /// <summary>Faces grouped by shared vertices.</summary>
    private List<List<int>> FaceGroups()
    {
      var parent = Enumerable.Range(0, Vertices.Count).ToArray();
      int Find(int i) { while (parent[i] != i) i = parent[i] = parent[parent[i]]; return i; }
      foreach (var f in Faces) foreach (int i in f) parent[Find(i)] = Find(f[0]);
      return Enumerable.Range(0, Faces.Count).GroupBy(k => Find(Faces[k][0])).Select(g => g.ToList()).ToList();
    }
  }

  public partial class MeshVertexList
  {
    public int Add(Point3d p) => Add(p.X, p.Y, p.Z);
  }

  /// <summary>How a Brep is turned into a mesh; the stand-in's Brep already carries its mesh.</summary>
  public partial class MeshingParameters
  {
    public static MeshingParameters Default => new MeshingParameters();
  }
}
