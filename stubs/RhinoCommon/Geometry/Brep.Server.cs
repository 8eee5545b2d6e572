// Stands in for Rhino.Geometry.Brep, Extrusion and SubD as far as the server tools mesh them: each carries a triangle mesh.
using System.Collections.Generic;

namespace Rhino.Geometry
{
  public partial class Brep : GeometryBase
  {
    public Mesh Mesh { get; set; } = new Mesh();
    public override GeometryBase Duplicate() => new Brep { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
  }

  public partial class Extrusion : GeometryBase
  {
    public Mesh Mesh { get; set; } = new Mesh();
    public Brep ToBrep() => new Brep { Mesh = Mesh.DuplicateMesh() };
    public override GeometryBase Duplicate() => new Extrusion { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
  }

  public partial class SubD : GeometryBase
  {
    public Mesh Mesh { get; set; } = new Mesh();
    public override GeometryBase Duplicate() => new SubD { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
  }

  public partial class Mesh
  {
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) => brep?.Mesh == null ? null : new[] { brep.Mesh.DuplicateMesh() };
    public static Mesh CreateFromSubD(SubD subd, int displayDensity) => subd?.Mesh?.DuplicateMesh();
  }
}
