// Stands in for Rhino.Geometry.Plane: a plane through three points and the signed distance of a point.
namespace Rhino.Geometry
{
  public partial struct Plane
  {
    /// <summary>Origin at the first point, X towards the second, Y towards the third (in the plane).</summary>
    public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }

    /// <summary>Positive on the side the Z axis points to.</summary>
    public double DistanceTo(Point3d testPoint) => (testPoint - Origin) * ZAxis;
  }
}
