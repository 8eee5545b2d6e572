// Stands in for Rhino.Geometry.Point3d (RhinoCommon): the unset value, validity, distance and equality.
using System;

namespace Rhino.Geometry
{
  public partial struct Point3d : IEquatable<Point3d>
  {
    public static Point3d Unset => new Point3d(RhinoMath.UnsetValue, RhinoMath.UnsetValue, RhinoMath.UnsetValue);
    /// <summary>Not Unset and every coordinate finite (NaN and infinity fail the comparison).</summary>
    public bool IsValid => this != Unset && Math.Abs(X) <= double.MaxValue && Math.Abs(Y) <= double.MaxValue && Math.Abs(Z) <= double.MaxValue;
    public double DistanceTo(Point3d other) => (this - other).Length;
    public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
    public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public bool Equals(Point3d other) => this == other;
    public override bool Equals(object obj) => obj is Point3d p && this == p;
    public override int GetHashCode() => (X, Y, Z).GetHashCode();
  }
}
