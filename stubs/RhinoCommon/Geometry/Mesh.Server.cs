// Stands in for the Rhino.Geometry.Mesh members the server tools call: faces with corners, normals,
// topology edges counted from shared corner positions, volume, disjoint pieces, and ShrinkWrap,
// which here closes every hole of the mesh with a fan of triangles to the hole's centre.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial struct Vector3f
  {
    public float X, Y, Z;
    public Vector3f(float x, float y, float z) { X = x; Y = y; Z = z; }
  }

  /// <summary>A triangle has C == D.</summary>
  public partial struct MeshFace
  {
    public int A, B, C, D;
    public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
    public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
    public bool IsTriangle => C == D;
    public bool IsQuad => C != D;
    internal int[] Corners => IsTriangle ? new[] { A, B, C } : new[] { A, B, C, D };
    /// <summary>The face as triangles: a quad is split along A-C.</summary>
    internal int[][] Triangles => IsTriangle ? new[] { new[] { A, B, C } } : new[] { new[] { A, B, C }, new[] { A, C, D } };
  }

  public class ShrinkWrapParameters
  {
    public double TargetEdgeLength { get; set; }
  }

  /// <summary>How a Brep is turned into a mesh; the stand-in's Brep already carries its mesh.</summary>
  public partial class MeshingParameters
  {
    public static MeshingParameters Default => new MeshingParameters();
    public static MeshingParameters DefaultAnalysisMesh => new MeshingParameters();
    public static MeshingParameters QualityRenderMesh => new MeshingParameters();
  }

  public partial class Mesh
  {
    public Mesh() { Vertices.Owner = this; }

    private MeshNormalList _normals, _faceNormals;
    public MeshNormalList Normals => _normals ??= new MeshNormalList(this);
    public MeshNormalList FaceNormals => _faceNormals ??= new MeshNormalList(this);
    public bool IsValid => Faces.Count > 0 && Faces.All(f => new[] { f.A, f.B, f.C, f.D }.All(i => i >= 0 && i < Vertices.Count));
    public bool IsClosed => Faces.Count > 0 && TopologyEdges.Edges.All(e => e.Value.Count >= 2);
    public int DisjointMeshCount => Shells().Count;
    public MeshTopologyEdgeList TopologyEdges => new MeshTopologyEdgeList(this);

    public Mesh DuplicateMesh() => (Mesh)Duplicate();
    public void Append(Mesh other)
    {
      if (other == null) return;
      int offset = Vertices.Count;
      Vertices.AddRange(other.Vertices);
      foreach (var f in other.Faces) Faces.Add(new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset));
    }

    /// <summary>Signed volume by the divergence theorem: positive when the faces point outward.</summary>
    public double Volume()
    {
      double v = 0;
      foreach (var t in Triangles()) v += (P(t[0]) - Point3d.Origin) * Vector3d.CrossProduct(P(t[1]) - Point3d.Origin, P(t[2]) - Point3d.Origin) / 6;
      return v;
    }

    public bool Flip(bool vertexNormals, bool faceNormals, bool faceOrientation)
    {
      for (int i = 0; i < Faces.Count; i++) { var f = Faces[i]; Faces[i] = f.IsTriangle ? new MeshFace(f.A, f.C, f.B) : new MeshFace(f.A, f.D, f.C, f.B); }
      return true;
    }

    public bool Compact()
    {
      var used = Faces.SelectMany(f => new[] { f.A, f.B, f.C, f.D }).Distinct().OrderBy(i => i).ToList();
      var map = used.Select((old, i) => (old, i)).ToDictionary(p => p.old, p => p.i);
      var kept = used.Select(i => Vertices[i]).ToList();
      Vertices.Clear(); Vertices.AddRange(kept);
      for (int i = 0; i < Faces.Count; i++) { var f = Faces[i]; Faces[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]); }
      return true;
    }

    public Mesh[] SplitDisjointPieces() => Shells().Select(shell =>
    {
      var piece = new Mesh();
      piece.Vertices.AddRange(Vertices);
      piece.Faces.AddRange(shell.Select(i => Faces[i]));
      piece.Compact();
      return piece;
    }).ToArray();

    public Mesh ShrinkWrap(ShrinkWrapParameters parameters) => ShrinkWrap(new[] { this }, parameters, MeshingParameters.DefaultAnalysisMesh);

    public static Mesh ShrinkWrap(IEnumerable<Mesh> meshes, ShrinkWrapParameters parameters, MeshingParameters meshing)
    {
      var result = new Mesh();
      foreach (var m in meshes) result.Append(m);
      result.Vertices.CombineIdentical(true, true);
      result.Faces.ConvertQuadsToTriangles();
      // Naked edges in face order (a to b); a hole is the loop they make, closed from its centre.
      var next = new Dictionary<int, int>();
      foreach (var e in result.TopologyEdges.Edges.Where(e => e.Value.Count == 1))
      {
        var f = result.Faces[e.Value[0]];
        int[] c = { f.A, f.B, f.C };
        for (int k = 0; k < 3; k++)
          if (new[] { c[k], c[(k + 1) % 3] }.OrderBy(i => i).SequenceEqual(new[] { e.Key.Item1, e.Key.Item2 })) next[c[k]] = c[(k + 1) % 3];
      }
      while (next.Count > 0)
      {
        var loop = new List<int> { next.Keys.First() };
        while (next.TryGetValue(loop[loop.Count - 1], out int n) && n != loop[0] && !loop.Contains(n)) loop.Add(n);
        foreach (int i in loop) next.Remove(i);
        if (loop.Count < 3) continue;
        var centre = new Point3d(loop.Average(i => result.Vertices[i].X), loop.Average(i => result.Vertices[i].Y), loop.Average(i => result.Vertices[i].Z));
        int ci = result.Vertices.Add(centre.X, centre.Y, centre.Z);
        for (int k = 0; k < loop.Count; k++) result.Faces.AddFace(loop[(k + 1) % loop.Count], loop[k], ci);
      }
      return result.Faces.Count == 0 ? null : result;
    }

    internal Point3d P(int i) => new Point3d(Vertices[i].X, Vertices[i].Y, Vertices[i].Z);

    internal IEnumerable<int[]> Triangles() => Faces.SelectMany(f => f.Triangles);

    /// <summary>Face indices of each group of faces joined through shared edges.</summary>
    private List<List<int>> Shells()
    {
      var parent = Enumerable.Range(0, Faces.Count).ToArray();
      int Root(int i) => parent[i] == i ? i : parent[i] = Root(parent[i]);
      foreach (var e in TopologyEdges.Edges) foreach (int f in e.Value) parent[Root(f)] = Root(e.Value[0]);
      return Enumerable.Range(0, Faces.Count).GroupBy(Root).Select(g => g.ToList()).ToList();
    }
  }

  /// <summary>Edges between corners at the same position, with the faces around each.</summary>
  public class MeshTopologyEdgeList
  {
    internal readonly List<KeyValuePair<Tuple<int, int>, List<int>>> Edges;

    internal MeshTopologyEdgeList(Mesh mesh)
    {
      var first = new Dictionary<Point3f, int>();
      int Id(int i) => first.TryGetValue(mesh.Vertices[i], out int k) ? k : first[mesh.Vertices[i]] = i;
      var edges = new Dictionary<Tuple<int, int>, List<int>>();
      for (int f = 0; f < mesh.Faces.Count; f++)
      {
        var face = mesh.Faces[f];
        var c = face.Corners;
        for (int k = 0; k < c.Length; k++)
        {
          int a = Id(c[k]), b = Id(c[(k + 1) % c.Length]);
          var key = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
          if (!edges.TryGetValue(key, out var list)) edges[key] = list = new List<int>();
          list.Add(f);
        }
      }
      Edges = edges.ToList();
    }

    public int Count => Edges.Count;
    public int[] GetConnectedFaces(int edgeIndex) => Edges[edgeIndex].Value.ToArray();
  }

  public partial class MeshVertexList
  {
    internal Mesh Owner;

    /// <summary>Merges vertices at the same position and points the faces at the one kept.</summary>
    public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
    {
      Merge(p => p);
      return true;
    }

    /// <summary>Keeps the first vertex of each key and points the faces at it; true when any vertex went.</summary>
    internal bool Merge<TKey>(Func<Point3f, TKey> key)
    {
      var kept = new List<Point3f>();
      var index = new Dictionary<TKey, int>();
      var map = new int[Count];
      for (int i = 0; i < Count; i++)
        if (!index.TryGetValue(key(this[i]), out map[i])) { map[i] = index[key(this[i])] = kept.Count; kept.Add(this[i]); }
      bool changed = kept.Count != Count;
      Clear(); AddRange(kept);
      var faces = Owner.Faces;
      for (int i = 0; i < faces.Count; i++) { var f = faces[i]; faces[i] = new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]); }
      return changed;
    }
  }

  /// <summary>Unit normals of the faces (ComputeFaceNormals) or of the vertices, averaged from their faces (ComputeNormals).</summary>
  public class MeshNormalList : List<Vector3f>
  {
    private readonly Mesh _mesh;
    internal MeshNormalList(Mesh mesh) { _mesh = mesh; }

    private Vector3d Face(MeshFace f)
    {
      var n = Vector3d.CrossProduct(_mesh.P(f.B) - _mesh.P(f.A), _mesh.P(f.C) - _mesh.P(f.A))
        + (f.IsTriangle ? new Vector3d(0, 0, 0) : Vector3d.CrossProduct(_mesh.P(f.C) - _mesh.P(f.A), _mesh.P(f.D) - _mesh.P(f.A)));
      n.Unitize();
      return n;
    }

    private static Vector3f F(Vector3d v) => new Vector3f((float)v.X, (float)v.Y, (float)v.Z);

    public bool ComputeFaceNormals() { Clear(); AddRange(_mesh.Faces.Select(f => F(Face(f)))); return true; }

    public bool ComputeNormals()
    {
      var sum = new Vector3d[_mesh.Vertices.Count];
      foreach (var f in _mesh.Faces) foreach (int i in new[] { f.A, f.B, f.C, f.D }.Distinct()) sum[i] = sum[i] + Face(f);
      Clear(); AddRange(sum.Select(v => { v.Unitize(); return F(v); }));
      return true;
    }
  }

  public partial class MeshFaceList
  {
    public int AddFace(int a, int b, int c) { Add(new MeshFace(a, b, c)); return Count - 1; }
    public int TriangleCount => this.Count(f => f.IsTriangle);
    public int QuadCount => this.Count(f => f.IsQuad);

    public bool ConvertQuadsToTriangles()
    {
      var all = this.SelectMany(f => f.IsTriangle ? new[] { f } : new[] { new MeshFace(f.A, f.B, f.C), new MeshFace(f.A, f.C, f.D) }).ToList();
      Clear(); AddRange(all);
      return true;
    }

    /// <summary>Drops faces with two corners on one vertex; a quad with one repeated corner becomes a triangle.</summary>
    public int CullDegenerateFaces()
    {
      int before = Count;
      var kept = new List<MeshFace>();
      foreach (var f in this)
      {
        var c = f.Corners.Distinct().ToArray();
        if (c.Length == 3) kept.Add(new MeshFace(c[0], c[1], c[2]));
        else if (c.Length == 4) kept.Add(f);
      }
      Clear(); AddRange(kept);
      return before - Count;
    }
  }
}
