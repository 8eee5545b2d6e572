// Stands in for Rhino.Geometry.Plane: the world ZX plane (X along world Z, Y along world X).
namespace Rhino.Geometry
{
  public partial struct Plane
  {
    public static Plane WorldZX => new Plane(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis);
  }
}
