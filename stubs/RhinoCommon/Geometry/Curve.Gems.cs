// Stands in for the Rhino.Geometry.Curve members the gem components call: domain, closest point,
// the plane of a flat curve, offsets in a plane, and a curve through points (a Catmull-Rom polyline
// for degree 2 and up, the polyline itself for degree 1).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public enum CurveOffsetCornerStyle { None, Sharp, Round, Smooth, Chamfer }

  public partial class Curve
  {
    public Interval Domain => new Interval(0, GetLength());

    public bool ClosestPoint(Point3d testPoint, out double t)
    {
      t = 0;
      if (Points.Count == 0) return false;
      double best = double.MaxValue, along = 0;
      for (int i = 1; i < Points.Count; i++)
      {
        var d = Points[i] - Points[i - 1];
        double len = d.Length;
        double s = len > 0 ? Math.Max(0, Math.Min(len, (testPoint - Points[i - 1]) * d / len)) : 0;
        double dist = testPoint.DistanceTo(len > 0 ? Points[i - 1] + d * (s / len) : Points[i - 1]);
        if (dist < best) { best = dist; t = along + s; }
        along += len;
      }
      return true;
    }

    /// <summary>The plane of a flat curve: origin at the points' centre, normal by Newell's rule (right hand along the curve).</summary>
    public bool TryGetPlane(out Plane plane, double tolerance = 1e-6)
    {
      plane = Plane.WorldXY;
      var pts = IsClosed ? Points.Take(Points.Count - 1).ToList() : Points;
      if (pts.Count < 3) return false;
      var n = new Vector3d(0, 0, 0);
      for (int i = 0; i < pts.Count; i++)
      {
        var a = pts[i]; var b = pts[(i + 1) % pts.Count];
        n = n + new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
      }
      if (!n.Unitize()) return false;
      var c = new Point3d(pts.Average(p => p.X), pts.Average(p => p.Y), pts.Average(p => p.Z));
      if (pts.Any(p => Math.Abs((p - c) * n) > tolerance)) return false;
      plane = new Plane(c, n);
      return true;
    }

    /// <summary>Each corner moved by distance to the right of the curve seen along the plane's normal
    /// (outwards for a curve running anticlockwise about it), corners kept sharp.</summary>
    public Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle)
    {
      bool closed = IsClosed;
      var pts = closed ? Points.Take(Points.Count - 1).ToList() : Points.ToList();
      if (pts.Count < 2) return null;
      var n = plane.ZAxis;
      Vector3d Side(int i) { var s = Vector3d.CrossProduct(pts[(i + 1) % pts.Count] - pts[i], n); s.Unitize(); return s; }
      var result = new List<Point3d>();
      for (int i = 0; i < pts.Count; i++)
      {
        bool hasPrev = closed || i > 0, hasNext = closed || i < pts.Count - 1;
        var a = hasPrev ? Side((i - 1 + pts.Count) % pts.Count) : Side(i);
        var b = hasNext ? Side(i) : a;
        var m = a + b;
        if (!m.Unitize()) m = a;
        double cos = m * a;
        result.Add(pts[i] + m * (distance / (cos > 1e-3 ? cos : 1e-3)));
      }
      if (closed) result.Add(result[0]);
      return new Curve[] { new PolylineCurve(result) };
    }

    public static Curve CreateInterpolatedCurve(IEnumerable<Point3d> points, int degree)
    {
      var p = points.ToList();
      if (p.Count < 2) return null;
      if (degree < 2) return new PolylineCurve(p);
      const int steps = 8;
      var result = new List<Point3d>();
      for (int i = 0; i < p.Count - 1; i++)
      {
        Point3d p0 = p[Math.Max(0, i - 1)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(p.Count - 1, i + 2)];
        for (int k = 0; k < steps; k++)
        {
          double t = (double)k / steps, t2 = t * t, t3 = t2 * t;
          double C(double a, double b, double c, double d) =>
            0.5 * (2 * b + (-a + c) * t + (2 * a - 5 * b + 4 * c - d) * t2 + (-a + 3 * b - 3 * c + d) * t3);
          result.Add(new Point3d(C(p0.X, p1.X, p2.X, p3.X), C(p0.Y, p1.Y, p2.Y, p3.Y), C(p0.Z, p1.Z, p2.Z, p3.Z)));
        }
      }
      result.Add(p[p.Count - 1]);
      return new NurbsCurve(result);
    }
  }

  /// <summary>A NURBS curve is a polyline underneath here too.</summary>
  public partial class NurbsCurve : Curve
  {
    public NurbsCurve(IEnumerable<Point3d> points) : base(points) { }
    public override GeometryBase Duplicate() => new NurbsCurve(Points);
  }
}
