// Stands in for Rhino.Geometry.Brep: a solid that carries a triangle mesh of itself.
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep : GeometryBase
  {
    private Mesh _mesh = new Mesh();

    public static Brep CreateFromMesh(Mesh mesh, bool trimmedTriangles) =>
      mesh == null || mesh.Faces.Count == 0 ? null : new Brep { _mesh = mesh.DuplicateMesh() };

    public bool IsSolid => _mesh.IsClosed;
    public override GeometryBase Duplicate() => new Brep { _mesh = _mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => _mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => _mesh.GetBoundingBox(accurate);
    public override string ToString() => $"Brep (F:{_mesh.Faces.Count})";

    internal Mesh CarriedMesh => _mesh;
  }

  public partial class Mesh
  {
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters parameters) =>
      brep == null ? null : new[] { brep.CarriedMesh.DuplicateMesh() };
  }
}
