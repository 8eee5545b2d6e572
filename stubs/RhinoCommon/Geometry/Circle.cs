// Stands in for Rhino.Geometry.Circle: a plane and a radius; its curve is a 64-sided polygon; a
// circle tangent to three curves is solved by Newton's method from the given curve parameters.
using System;
using System.Linq;

namespace Rhino.Geometry
{
  public partial struct Circle
  {
    public Circle(Plane plane, double radius) { Plane = plane; Radius = radius; }
    public Plane Plane { get; set; }
    public double Radius { get; set; }
    public Point3d Center => Plane.Origin;
    public bool IsValid => Radius > 0 && !double.IsNaN(Radius) && Plane.IsValid;
    public static Circle Unset => new Circle(Plane.Unset, RhinoMath.UnsetValue);

    public Point3d PointAt(double angle) => Center + Plane.XAxis * (Radius * Math.Cos(angle)) + Plane.YAxis * (Radius * Math.Sin(angle));
    public NurbsCurve ToNurbsCurve()
    {
      var c = this;
      return new NurbsCurve(Enumerable.Range(0, 65).Select(i => c.PointAt(2 * Math.PI * (i % 64) / 64)));
    }

    /// <summary>The circle whose distance to each curve equals its radius, found from the curves'
    /// points at t1..t3, in their plane; Unset when it does not converge.</summary>
    public static Circle TryFitCircleTTT(Curve c1, Curve c2, Curve c3, double t1, double t2, double t3)
    {
      var curves = new[] { c1, c2, c3 };
      var seeds = new[] { c1.PointAt(t1), c2.PointAt(t2), c3.PointAt(t3) };
      var n = Vector3d.CrossProduct(seeds[1] - seeds[0], seeds[2] - seeds[0]);
      if (!n.Unitize()) return Unset;
      var centre = new Point3d(seeds.Average(p => p.X), seeds.Average(p => p.Y), seeds.Average(p => p.Z));
      var plane = new Plane(centre, n);
      double Dist(Curve c, double u, double v)
      {
        var p = plane.Origin + plane.XAxis * u + plane.YAxis * v;
        c.ClosestPoint(p, out double t);
        return p.DistanceTo(c.PointAt(t));
      }
      double x = 0, y = 0, r = seeds.Average(s => s.DistanceTo(centre));
      for (int iter = 0; iter < 50; iter++)
      {
        var f = curves.Select(c => Dist(c, x, y) - r).ToArray();
        if (f.All(v => Math.Abs(v) < 1e-9)) break;
        const double h = 1e-6;
        var jx = curves.Select((c, k) => (Dist(c, x + h, y) - r - f[k]) / h).ToArray();
        var jy = curves.Select((c, k) => (Dist(c, x, y + h) - r - f[k]) / h).ToArray();
        // Rows (jx, jy, -1) * (dx, dy, dr) = -f, solved by Cramer's rule.
        var a = Enumerable.Range(0, 3).Select(k => new[] { jx[k], jy[k], -1.0 }).ToArray();
        double Det(Func<int, int, double> m) =>
          m(0, 0) * (m(1, 1) * m(2, 2) - m(1, 2) * m(2, 1)) - m(0, 1) * (m(1, 0) * m(2, 2) - m(1, 2) * m(2, 0)) + m(0, 2) * (m(1, 0) * m(2, 1) - m(1, 1) * m(2, 0));
        double d = Det((i, j) => a[i][j]);
        if (Math.Abs(d) < 1e-12) return Unset;
        double Solve(int col) => Det((i, j) => j == col ? -f[i] : a[i][j]) / d;
        x += Solve(0); y += Solve(1); r += Solve(2);
      }
      if (curves.Any(c => Math.Abs(Dist(c, x, y) - r) > 1e-6) || r <= 0) return Unset;
      return new Circle(new Plane(plane.Origin + plane.XAxis * x + plane.YAxis * y, plane.XAxis, plane.YAxis), r);
    }
  }
}
