// Stands in for Rhino.Geometry.Point3d's validity: every coordinate a finite number.
namespace Rhino.Geometry
{
  public partial struct Point3d
  {
    public bool IsValid => !double.IsNaN(X + Y + Z) && !double.IsInfinity(X + Y + Z);
  }
}
