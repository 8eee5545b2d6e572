// Stands in for Rhino.Geometry.SubD.ToBrep: the brep carries the same mesh.
namespace Rhino.Geometry
{
  public partial class SubD
  {
    public Brep ToBrep() => new Brep { Mesh = Mesh.DuplicateMesh() };
  }
}
