// Stands in for Rhino.Geometry.Plane's mapping between world points and plane coordinates.
namespace Rhino.Geometry
{
  public partial struct Plane
  {
    public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;

    public bool RemapToPlaneSpace(Point3d ptSample, out Point3d ptPlane)
    {
      var d = ptSample - Origin;
      ptPlane = new Point3d(d * XAxis, d * YAxis, d * ZAxis);
      return true;
    }
  }
}
