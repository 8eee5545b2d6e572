// Stands in for Rhino.Geometry.Transform: a 4x4 affine matrix.
using System;
using System.Linq;

namespace Rhino.Geometry
{
  public partial struct Transform
  {
    /// <summary>
    /// A null array reads as the identity, so default(Transform) is the identity here, while
    /// RhinoCommon's default Transform is the zero matrix.
    /// </summary>
    private double[] _m; // row-major 4x4, null = identity

    private double[] M => _m ?? new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
    public double this[int row, int col] => M[row * 4 + col];

    public static Transform Identity => new Transform { _m = null };

    public static Transform Translation(double dx, double dy, double dz) =>
      new Transform { _m = new double[] { 1, 0, 0, dx, 0, 1, 0, dy, 0, 0, 1, dz, 0, 0, 0, 1 } };

    public static Transform Translation(Vector3d v) => Translation(v.X, v.Y, v.Z);

    /// <summary>Maps plane a's frame onto plane b's: p' = b.O + sum((p - a.O) . a_i) b_i.</summary>
    public static Transform PlaneToPlane(Plane a, Plane b)
    {
      var ai = new[] { a.XAxis, a.YAxis, a.ZAxis };
      var bi = new[] { b.XAxis, b.YAxis, b.ZAxis };
      var m = new double[16];
      m[15] = 1;
      for (int r = 0; r < 3; r++)
      {
        for (int c = 0; c < 3; c++)
          m[r * 4 + c] = Enumerable.Range(0, 3).Sum(k => Comp(bi[k], r) * Comp(ai[k], c));
        m[r * 4 + 3] = Comp(b.Origin - Point3d.Origin, r) - Enumerable.Range(0, 3).Sum(c => m[r * 4 + c] * Comp(a.Origin - Point3d.Origin, c));
      }
      return new Transform { _m = m };
    }

    private static double Comp(Vector3d v, int i) => i == 0 ? v.X : i == 1 ? v.Y : v.Z;

    public static Transform operator *(Transform a, Transform b)
    {
      var m = new double[16];
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          for (int k = 0; k < 4; k++)
            m[r * 4 + c] += a[r, k] * b[k, c];
      return new Transform { _m = m };
    }

    public static Point3d operator *(Transform t, Point3d p)
    {
      double w = t[3, 0] * p.X + t[3, 1] * p.Y + t[3, 2] * p.Z + t[3, 3];
      return new Point3d(
        (t[0, 0] * p.X + t[0, 1] * p.Y + t[0, 2] * p.Z + t[0, 3]) / w,
        (t[1, 0] * p.X + t[1, 1] * p.Y + t[1, 2] * p.Z + t[1, 3]) / w,
        (t[2, 0] * p.X + t[2, 1] * p.Y + t[2, 2] * p.Z + t[2, 3]) / w);
    }

    public override string ToString()
    {
      var m = M;
      return "[" + string.Join("; ", Enumerable.Range(0, 4).Select(r =>
        string.Join(",", Enumerable.Range(0, 4).Select(c => m[r * 4 + c].ToString("0.###", System.Globalization.CultureInfo.InvariantCulture))))) + "]";
    }
  }
}
