// Stands in for the Rhino.Geometry.Brep topology the gem recovery reads, taken from the carried mesh
// (faces: Brep.ShankTools.cs): an edge per topology edge (a straight curve between its corners), a
// vertex per distinct corner position; and Extrusion.IsSolid.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep
  {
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
}
