// Stands in for the Rhino.Geometry.Vector3d members the gem components call: negation, subtraction, parallel test.
using System;

namespace Rhino.Geometry
{
  public partial struct Vector3d
  {
    public static Vector3d operator -(Vector3d v) => new Vector3d(-v.X, -v.Y, -v.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

    /// <summary>1 when parallel, -1 when opposite, 0 otherwise, within one degree.</summary>
    public int IsParallelTo(Vector3d other)
    {
      double l = Length * other.Length;
      if (l <= 0) return 0;
      double c = this * other / l, tol = Math.Cos(Math.PI / 180);
      return c >= tol ? 1 : c <= -tol ? -1 : 0;
    }
  }
}
