// Stands in for the Rhino.Geometry.Circle diameter the pave components size their stones by.
namespace Rhino.Geometry
{
  public partial struct Circle
  {
    public double Diameter => 2 * Radius;
  }
}
