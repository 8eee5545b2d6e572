// Stands in for Rhino.Geometry.BoundingBox: its volume.
namespace Rhino.Geometry
{
  public partial struct BoundingBox
  {
    public double Volume => IsValid ? Diagonal.X * Diagonal.Y * Diagonal.Z : 0;
  }
}
