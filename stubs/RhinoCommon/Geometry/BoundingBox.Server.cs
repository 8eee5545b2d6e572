// Stands in for Rhino.Geometry.BoundingBox.GetCorners: the eight corners of the box.
using System.Linq;

namespace Rhino.Geometry
{
  public partial struct BoundingBox
  {
    public Point3d[] GetCorners()
    {
      var box = this;
      return Enumerable.Range(0, 8).Select(i => new Point3d((i & 1) == 0 ? box.Min.X : box.Max.X, (i & 2) == 0 ? box.Min.Y : box.Max.Y, (i & 4) == 0 ? box.Min.Z : box.Max.Z)).ToArray();
    }
  }
}
