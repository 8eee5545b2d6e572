// Stands in for Rhino.Geometry.Surface: like a Brep, it carries a mesh of itself.
namespace Rhino.Geometry
{
  public partial class Surface : GeometryBase
  {
    public Mesh Mesh { get; set; } = new Mesh();
    public Brep ToBrep() => new Brep { Mesh = Mesh.DuplicateMesh() };
    public override bool HasBrepForm => true;
    public override GeometryBase Duplicate() => new Surface { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
  }
}
