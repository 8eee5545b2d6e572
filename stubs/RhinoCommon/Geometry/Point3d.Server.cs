// Stands in for the Rhino.Geometry point and vector conversions the gem recovery uses: Point3d from a
// Point3f, Point3f difference and distance, Vector3d from vectors, and the angle between two vectors.
using System;

namespace Rhino.Geometry
{
  public partial struct Point3d
  {
    public Point3d(Point3f point) : this(point.X, point.Y, point.Z) { }
  }

  public partial struct Point3f
  {
    public static Vector3f operator -(Point3f a, Point3f b) => new Vector3f(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public double DistanceTo(Point3f other) => ((Point3d)this).DistanceTo(other);
  }

  public partial struct Vector3d
  {
    public Vector3d(Vector3d vector) : this(vector.X, vector.Y, vector.Z) { }
    public Vector3d(Vector3f vector) : this(vector.X, vector.Y, vector.Z) { }

    /// <summary>The angle in radians (0 to pi); 0 when a vector has no length.</summary>
    public static double VectorAngle(Vector3d a, Vector3d b)
    {
      double l = a.Length * b.Length;
      return l <= 0 ? 0 : Math.Acos(Math.Max(-1, Math.Min(1, a * b / l)));
    }
  }
}
