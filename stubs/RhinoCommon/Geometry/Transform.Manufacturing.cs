// Stands in for Rhino.Geometry.Transform (RhinoCommon): per-axis scaling in a plane.
namespace Rhino.Geometry
{
  public partial struct Transform
  {
    public static Transform Scale(Plane plane, double x, double y, double z)
    {
      var m = new double[16];
      m[0] = x; m[5] = y; m[10] = z; m[15] = 1;
      var toWorld = PlaneToPlane(Plane.WorldXY, plane);
      return toWorld * new Transform { _m = m } * PlaneToPlane(plane, Plane.WorldXY);
    }
  }
}
