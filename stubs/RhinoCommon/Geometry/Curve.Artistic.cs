// Stands in for Rhino.Geometry.Curve's closedness, joining, control-point curves and polyline access.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Curve
  {
    private const double JoinTolerance = 1e-6;

    public bool IsValid => Points.Count >= 2 && Points.All(p => p.IsValid) && GetLength() > 0;
    public bool IsClosed => Points.Count >= 3 && (Points[0] - Points[Points.Count - 1]).Length < JoinTolerance;
    public Point3d PointAtStart => Points.Count == 0 ? Point3d.Origin : Points[0];
    public Point3d PointAtEnd => Points.Count == 0 ? Point3d.Origin : Points[Points.Count - 1];
    public Curve DuplicateCurve() => (Curve)Duplicate();

    /// <summary>The vertices of the polyline underneath (tolerances are not needed: it is one already).</summary>
    public PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength) => new PolylineCurve(Points);

    /// <summary>The Bezier curve of the control points (degree = count - 1), sampled into a polyline.</summary>
    public static Curve CreateControlPointCurve(IEnumerable<Point3d> points, int degree)
    {
      var cps = points.ToList();
      const int samples = 16;
      return new Curve(Enumerable.Range(0, samples + 1).Select(i =>
      {
        var p = cps.ToArray();
        double t = (double)i / samples;
        for (int n = p.Length - 1; n > 0; n--)
          for (int k = 0; k < n; k++) p[k] = p[k] + (p[k + 1] - p[k]) * t;
        return p[0];
      }));
    }

    /// <summary>Chains curves whose ends meet (reversing where needed) into as few curves as possible.</summary>
    public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves)
    {
      var left = inputCurves.Where(c => c != null && c.Points.Count > 0).Select(c => c.Points.ToList()).ToList();
      var joined = new List<Curve>();
      bool Near(Point3d a, Point3d b) => (a - b).Length < JoinTolerance;
      while (left.Count > 0)
      {
        var chain = left[0];
        left.RemoveAt(0);
        for (bool grew = true; grew && !(chain.Count > 2 && Near(chain[0], chain[chain.Count - 1]));)
        {
          grew = false;
          for (int i = 0; i < left.Count && !grew; i++)
          {
            var next = left[i];
            if (Near(next[next.Count - 1], chain[chain.Count - 1]) || Near(next[0], chain[0])) next.Reverse();
            if (Near(next[0], chain[chain.Count - 1])) { chain.AddRange(next.Skip(1)); grew = true; }
            else if (Near(next[next.Count - 1], chain[0])) { chain.InsertRange(0, next.Take(next.Count - 1)); grew = true; }
            if (grew) left.RemoveAt(i);
          }
        }
        joined.Add(new Curve(chain));
      }
      return joined.ToArray();
    }
  }
}
