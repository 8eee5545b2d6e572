// Stands in for Rhino.Geometry.Plane's world YZ plane, which the ring tools section and sweep on (WorldZX is in Plane.WorldZX.cs).
namespace Rhino.Geometry
{
  public partial struct Plane
  {
    /// <summary>X along world Y, Y along world Z: the normal is world X.</summary>
    public static Plane WorldYZ => new Plane(Point3d.Origin, Vector3d.YAxis, Vector3d.ZAxis);
  }
}
