// Stands in for Rhino's curves: a Curve is a polyline underneath, parameterised by arc length
// from 0 to its length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Curve : GeometryBase
  {
    protected readonly List<Point3d> Points;

    public Curve(IEnumerable<Point3d> points) { Points = points.ToList(); }

    public double GetLength()
    {
      double l = 0;
      for (int i = 1; i < Points.Count; i++) l += (Points[i] - Points[i - 1]).Length;
      return l;
    }

    public Point3d PointAt(double t)
    {
      if (Points.Count == 0) return Point3d.Origin;
      for (int i = 1; i < Points.Count; i++)
      {
        double s = (Points[i] - Points[i - 1]).Length;
        if (t <= s && s > 0)
        {
          double f = t / s;
          return new Point3d(Points[i - 1].X + (Points[i].X - Points[i - 1].X) * f, Points[i - 1].Y + (Points[i].Y - Points[i - 1].Y) * f, Points[i - 1].Z + (Points[i].Z - Points[i - 1].Z) * f);
        }
        t -= s;
      }
      return Points[Points.Count - 1];
    }

    /// <summary>Parameters of count equal-length segments (count + 1 with the ends).</summary>
    public double[] DivideByCount(int count, bool includeEnds)
    {
      double length = GetLength();
      // A count below one gives NaN parameters or an exception here, whereas Rhino returns null.
      return Enumerable.Range(includeEnds ? 0 : 1, includeEnds ? count + 1 : count - 1).Select(i => length * i / count).ToArray();
    }

    public override GeometryBase Duplicate() => new Curve(Points);

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Points.Count; i++) { var p = Points[i]; p.Transform(xform); Points[i] = p; }
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate) => Points.Count == 0 ? BoundingBox.Empty : new BoundingBox(
      new Point3d(Points.Min(p => p.X), Points.Min(p => p.Y), Points.Min(p => p.Z)), new Point3d(Points.Max(p => p.X), Points.Max(p => p.Y), Points.Max(p => p.Z)));
  }

  public partial class PolylineCurve : Curve
  {
    public PolylineCurve(IEnumerable<Point3d> points) : base(points) { }

    public int PointCount => Points.Count;
    public Point3d Point(int index) => Points[index];
    public override GeometryBase Duplicate() => new PolylineCurve(Points);
    public override string ToString() => $"Polyline Curve ({Points.Count} points)";
  }
}
