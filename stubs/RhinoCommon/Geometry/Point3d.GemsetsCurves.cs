// Stands in for the Rhino.Geometry.Point3d sum and division the tapered baguettes take a midpoint with.
namespace Rhino.Geometry
{
  public partial struct Point3d
  {
    public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Point3d operator /(Point3d p, double d) => new Point3d(p.X / d, p.Y / d, p.Z / d);
  }
}
