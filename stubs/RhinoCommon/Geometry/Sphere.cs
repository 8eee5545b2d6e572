// Stands in for Rhino.Geometry.Sphere: a centre and a radius.
namespace Rhino.Geometry
{
  public partial struct Sphere
  {
    public Point3d Center { get; set; }
    public double Radius { get; set; }
    public Sphere(Point3d center, double radius) { Center = center; Radius = radius; }
  }
}
