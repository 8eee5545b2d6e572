// Stands in for Rhino.Geometry.Polyline: a list of points.
using System.Collections.Generic;

namespace Rhino.Geometry
{
  public partial class Polyline : List<Point3d>
  {
    public Polyline() { }
    public Polyline(IEnumerable<Point3d> points) : base(points) { }
  }
}
