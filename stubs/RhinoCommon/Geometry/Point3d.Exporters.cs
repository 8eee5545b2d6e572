// Stands in for Rhino.Geometry.Point3d's widening from Point3f and Vector3d.Zero.
namespace Rhino.Geometry
{
  public partial struct Point3d
  {
    public static implicit operator Point3d(Point3f point) => new Point3d(point.X, point.Y, point.Z);
  }

  public partial struct Vector3d
  {
    public static Vector3d Zero => new Vector3d(0, 0, 0);
  }
}
