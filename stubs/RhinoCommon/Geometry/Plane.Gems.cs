// Stands in for the Rhino.Geometry.Plane members the gem components call: Unset, equality, a plane
// from a normal, and moving, rotating and flipping a plane.
using System;

namespace Rhino.Geometry
{
  public partial struct Plane : IEquatable<Plane>
  {
    /// <summary>A plane through origin whose Z axis is the normal.</summary>
    public Plane(Point3d origin, Vector3d normal)
      : this(origin, Perpendicular(normal), Vector3d.CrossProduct(normal, Perpendicular(normal))) { }

    private static Vector3d Perpendicular(Vector3d n) =>
      Math.Abs(n.X) < 0.9 * n.Length ? Vector3d.CrossProduct(Vector3d.XAxis, n) : Vector3d.CrossProduct(Vector3d.YAxis, n);

    public static Plane Unset
    {
      get
      {
        const double u = RhinoMath.UnsetValue;
        return new Plane { Origin = new Point3d(u, u, u), XAxis = new Vector3d(u, u, u), YAxis = new Vector3d(u, u, u), ZAxis = new Vector3d(u, u, u) };
      }
    }

    public bool Equals(Plane p) => Origin.X == p.Origin.X && Origin.Y == p.Origin.Y && Origin.Z == p.Origin.Z
      && XAxis.X == p.XAxis.X && XAxis.Y == p.XAxis.Y && XAxis.Z == p.XAxis.Z
      && YAxis.X == p.YAxis.X && YAxis.Y == p.YAxis.Y && YAxis.Z == p.YAxis.Z;
    public override bool Equals(object obj) => obj is Plane p && Equals(p);
    public override int GetHashCode() => Origin.X.GetHashCode() ^ Origin.Y.GetHashCode() ^ Origin.Z.GetHashCode();
    public static bool operator ==(Plane a, Plane b) => a.Equals(b);
    public static bool operator !=(Plane a, Plane b) => !a.Equals(b);

    /// <summary>Moves the origin and turns the axes (the transform's linear part, re-unitized).</summary>
    public bool Transform(Transform xform)
    {
      Point3d from = Origin, o = xform * from;
      Vector3d Axis(Vector3d v) { var w = xform * (from + v) - o; w.Unitize(); return w; }
      var x = Axis(XAxis); var y = Axis(YAxis);
      this = new Plane(o, x, y);
      return true;
    }

    public bool Translate(Vector3d delta) { Origin = Origin + delta; return true; }

    public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation) =>
      Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));

    /// <summary>Swaps X and Y and reverses Z.</summary>
    public void Flip()
    {
      var x = XAxis;
      XAxis = YAxis; YAxis = x; ZAxis = -ZAxis;
    }
  }
}
