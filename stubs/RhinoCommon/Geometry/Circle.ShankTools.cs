// Stands in for Rhino.Geometry.Circle.ClosestParameter: the angle of the point around the circle's plane.
using System;

namespace Rhino.Geometry
{
  public partial struct Circle
  {
    public bool ClosestParameter(Point3d testPoint, out double t)
    {
      var v = testPoint - Center;
      t = Math.Atan2(v * Plane.YAxis, v * Plane.XAxis);
      if (t < 0) t += 2 * Math.PI;
      return true;
    }
  }
}
