// Stands in for Rhino's Curve.ChangeClosedCurveSeam on the polyline underneath (its
// parameter is the arc length, so a seam parameter counts along the curve's length).
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Curve
  {
    /// <summary>A closed curve restarted at the point at t (wrapped into its length).</summary>
    public bool ChangeClosedCurveSeam(double t)
    {
      double length = GetLength();
      if (!IsClosed || length <= 0) return false;
      t = ((t % length) + length) % length;
      var seam = PointAt(t);
      var before = new List<Point3d>();
      var after = new List<Point3d> { seam };
      double along = 0;
      for (int i = 0; i < Points.Count - 1; i++)
      {
        if (i > 0) along += (Points[i] - Points[i - 1]).Length;
        (along <= t ? before : after).Add(Points[i]);
      }
      var loop = after.Concat(before).ToList();
      loop.Add(seam);
      Points.Clear();
      Points.AddRange(loop);
      return true;
    }
  }
}
