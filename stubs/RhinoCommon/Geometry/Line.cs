// Stands in for Rhino.Geometry.Line: a segment from one point to another.
namespace Rhino.Geometry
{
  public partial struct Line
  {
    public Point3d From { get; set; }
    public Point3d To { get; set; }
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });

    /// <summary>Parameter of the closest point on the infinite line: 0 at From, 1 at To.</summary>
    public double ClosestParameter(Point3d point)
    {
      var d = To - From;
      double l2 = d * d;
      return l2 == 0 ? 0 : (point - From) * d / l2;
    }
  }
}
