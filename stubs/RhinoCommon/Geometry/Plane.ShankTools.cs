// Stands in for Rhino.Geometry.Plane's world ZX and YZ planes (the ring tools section and sweep on them).
namespace Rhino.Geometry
{
  public partial struct Plane
  {
    /// <summary>X along world Z, Y along world X: the normal is world Y (the finger axis).</summary>
    public static Plane WorldZX => new Plane(Point3d.Origin, Vector3d.ZAxis, Vector3d.XAxis);
    /// <summary>X along world Y, Y along world Z: the normal is world X.</summary>
    public static Plane WorldYZ => new Plane(Point3d.Origin, Vector3d.YAxis, Vector3d.ZAxis);
  }
}
