// Stands in for Rhino.Geometry.Brep, Extrusion and SubD: each carries a triangle mesh of itself.
namespace Rhino.Geometry
{
  public partial class Brep : GeometryBase
  {
    public Mesh Mesh { get; set; } = new Mesh();

    public static Brep CreateFromMesh(Mesh mesh, bool trimmedTriangles) =>
      mesh == null || mesh.Faces.Count == 0 ? null : new Brep { Mesh = mesh.DuplicateMesh() };

    public bool IsSolid => Mesh.IsClosed;
    public override GeometryBase Duplicate() => new Brep { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
    public override string ToString() => $"Brep (F:{Mesh.Faces.Count})";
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
    public Brep ToBrep() => new Brep { Mesh = Mesh.DuplicateMesh() };
    public override GeometryBase Duplicate() => new SubD { Mesh = Mesh.DuplicateMesh() };
    public override bool Transform(Transform xform) => Mesh.Transform(xform);
    public override BoundingBox GetBoundingBox(bool accurate) => Mesh.GetBoundingBox(accurate);
  }

  public partial class Mesh
  {
    /// <summary>
    /// The meshing parameters are ignored and the stored mesh is copied, whereas Rhino meshes each
    /// brep face according to those parameters.
    /// </summary>
    public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters) => brep?.Mesh == null ? null : new[] { brep.Mesh.DuplicateMesh() };
    /// <summary>
    /// The display density is ignored here, whereas Rhino refines the mesh by it.
    /// </summary>
    public static Mesh CreateFromSubD(SubD subd, int displayDensity) => subd?.Mesh?.DuplicateMesh();
  }
}
