// Stands in for the Rhino.Geometry.Brep topology the gem recovery reads, taken from the carried mesh:
// a face per mesh face, an edge per topology edge (a straight curve between its corners), a vertex
// per distinct corner position; Extrusion.IsSolid and Surface.ToBrep (the grid's quads).
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep
  {
    public BrepFaceList Faces => new BrepFaceList(Mesh.Faces.Count);

    public BrepEdgeList Edges
    {
      get
      {
        var edges = new BrepEdgeList();
        edges.AddRange(Mesh.TopologyEdges.Edges.Select(e => new BrepEdge(Mesh.P(e.Key.Item1), Mesh.P(e.Key.Item2))));
        return edges;
      }
    }

    public BrepVertexList Vertices
    {
      get
      {
        var vertices = new BrepVertexList();
        vertices.AddRange(Mesh.Vertices.Distinct().Select(v => new BrepVertex { Location = v }));
        return vertices;
      }
    }
  }

  public partial class BrepFaceList
  {
    internal BrepFaceList(int count) { Count = count; }
    public int Count { get; }
  }

  /// <summary>An edge is its own curve, as in RhinoCommon; EdgeCurve is the same segment.</summary>
  public partial class BrepEdge : Curve
  {
    internal BrepEdge(Point3d from, Point3d to) : base(new[] { from, to }) { }
    public Curve EdgeCurve => new LineCurve(PointAtStart, PointAtEnd);
  }

  public partial class BrepEdgeList : List<BrepEdge> { }

  public partial class BrepVertex
  {
    public Point3d Location { get; internal set; }
  }

  public partial class BrepVertexList : List<BrepVertex> { }

  public partial class Extrusion
  {
    public bool IsSolid => Mesh.IsClosed;
  }

  public partial class Surface
  {
    public Brep ToBrep()
    {
      var mesh = new Mesh();
      int nu = Grid.GetLength(0), nv = Grid.GetLength(1);
      foreach (var p in Grid) mesh.Vertices.Add(p);
      for (int i = 0; i + 1 < nu; i++)
        for (int j = 0; j + 1 < nv; j++) mesh.Faces.AddFace(i * nv + j, (i + 1) * nv + j, (i + 1) * nv + j + 1, i * nv + j + 1);
      return new Brep { Mesh = mesh };
    }
  }
}
