// Stands in for Rhino.Geometry.Line: two points.
namespace Rhino.Geometry
{
  public partial struct Line
  {
    public Line(Point3d from, Point3d to) { From = from; To = to; }
    public Point3d From { get; set; }
    public Point3d To { get; set; }
    public NurbsCurve ToNurbsCurve() => new NurbsCurve(new[] { From, To });
  }
}
