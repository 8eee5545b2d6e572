// Stands in for Rhino.Geometry.Surface and NurbsSurface: a grid of points (u runs along a row, v
// across the rows) joined bilinearly, parameterised 0..1 in each direction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Surface : GeometryBase
  {
    protected Point3d[,] Grid;

    public bool IsValid => Grid != null && Grid.GetLength(0) >= 2 && Grid.GetLength(1) >= 2;

    public Point3d PointAt(double u, double v)
    {
      int nu = Grid.GetLength(0) - 1, nv = Grid.GetLength(1) - 1;
      double fu = Math.Max(0, Math.Min(1, u)) * nu, fv = Math.Max(0, Math.Min(1, v)) * nv;
      int i = Math.Min((int)fu, nu - 1), j = Math.Min((int)fv, nv - 1);
      double a = fu - i, b = fv - j;
      Point3d L(Point3d p, Point3d q, double t) => p + (q - p) * t;
      return L(L(Grid[i, j], Grid[i + 1, j], a), L(Grid[i, j + 1], Grid[i + 1, j + 1], a), b);
    }

    /// <summary>The unit normal: the u derivative crossed with the v derivative.</summary>
    public Vector3d NormalAt(double u, double v)
    {
      const double h = 1e-4;
      var du = PointAt(Math.Min(1, u + h), v) - PointAt(Math.Max(0, u - h), v);
      var dv = PointAt(u, Math.Min(1, v + h)) - PointAt(u, Math.Max(0, v - h));
      var n = Vector3d.CrossProduct(du, dv);
      n.Unitize();
      return n;
    }

    /// <summary>The curve at the constant parameter: direction 0 runs along u (v constant), 1 along v.</summary>
    public Curve IsoCurve(int direction, double constantParameter)
    {
      int n = 8 * (direction == 0 ? Grid.GetLength(0) : Grid.GetLength(1));
      return new PolylineCurve(Enumerable.Range(0, n + 1).Select(k => direction == 0 ? PointAt((double)k / n, constantParameter) : PointAt(constantParameter, (double)k / n)));
    }

    /// <summary>Sampled, then refined around the best sample.</summary>
    public bool ClosestPoint(Point3d testPoint, out double u, out double v)
    {
      u = v = 0;
      if (!IsValid) return false;
      double best = double.MaxValue, step = 1.0 / 32, cu = 0.5, cv = 0.5;
      for (int round = 0; round < 4; round++, step /= 8)
      {
        double u0 = round == 0 ? 0 : cu - 8 * step, v0 = round == 0 ? 0 : cv - 8 * step, bu = cu, bv = cv;
        for (int i = 0; i <= (round == 0 ? 32 : 16); i++)
          for (int j = 0; j <= (round == 0 ? 32 : 16); j++)
          {
            double tu = Math.Max(0, Math.Min(1, u0 + i * step)), tv = Math.Max(0, Math.Min(1, v0 + j * step));
            double d = testPoint.DistanceTo(PointAt(tu, tv));
            if (d < best) { best = d; bu = tu; bv = tv; }
          }
        cu = bu; cv = bv;
      }
      u = cu; v = cv;
      return true;
    }

    public override GeometryBase Duplicate() => new Surface { Grid = (Point3d[,])Grid.Clone() };

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Grid.GetLength(0); i++)
        for (int j = 0; j < Grid.GetLength(1); j++) Grid[i, j].Transform(xform);
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var pts = Grid.Cast<Point3d>().ToList();
      return new BoundingBox(new Point3d(pts.Min(p => p.X), pts.Min(p => p.Y), pts.Min(p => p.Z)), new Point3d(pts.Max(p => p.X), pts.Max(p => p.Y), pts.Max(p => p.Z)));
    }
  }

  public partial class NurbsSurface : Surface
  {
    /// <summary>The surface through the points, given row by row (uCount rows of vCount points); degrees above 1 are taken as 1.</summary>
    public static NurbsSurface CreateFromPoints(IEnumerable<Point3d> points, int uCount, int vCount, int uDegree, int vDegree)
    {
      var p = points.ToList();
      if (uCount < 2 || vCount < 2 || p.Count != uCount * vCount) return null;
      var grid = new Point3d[uCount, vCount];
      for (int i = 0; i < uCount; i++)
        for (int j = 0; j < vCount; j++) grid[i, j] = p[i * vCount + j];
      return new NurbsSurface { Grid = grid };
    }
  }
}
