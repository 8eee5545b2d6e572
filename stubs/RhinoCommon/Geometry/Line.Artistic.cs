// Stands in for Rhino.Geometry.Line: a segment from one point to another.
namespace Rhino.Geometry
{
  public partial struct Line
  {
    public Point3d From { get; set; }
    public Point3d To { get; set; }
    public Line(Point3d from, Point3d to) { From = from; To = to; }
  }
}
