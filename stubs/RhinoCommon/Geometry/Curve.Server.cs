// Stands in for Rhino.Geometry.Curve's conversion to a NURBS curve (the same polyline) and the point
// at a fraction of its length; LineCurve from two points.
namespace Rhino.Geometry
{
  public partial class Curve
  {
    public NurbsCurve ToNurbsCurve() => new NurbsCurve(Points);
    public Point3d PointAtNormalizedLength(double length) => PointAt(GetLength() * length);
  }

  public partial class LineCurve
  {
    public LineCurve(Point3d from, Point3d to) : base(new[] { from, to }) { }
  }
}
