// Stands in for Rhino.Geometry.Brep: validity and duplication (of its mesh).
namespace Rhino.Geometry
{
  public partial class Brep
  {
    public bool IsValid => Mesh != null && Mesh.Faces.Count > 0;
    public Brep DuplicateBrep() => new Brep { Mesh = Mesh.DuplicateMesh() };
  }
}
