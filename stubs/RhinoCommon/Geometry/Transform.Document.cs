// Stands in for Rhino.Geometry.Transform.Scale, and lets the document stand-in keep a transform in its file.
namespace Rhino.Geometry
{
  public partial struct Transform
  {
    public static Transform Scale(Point3d anchor, double factor) => new Transform { _m = new[]
      { factor, 0, 0, anchor.X * (1 - factor), 0, factor, 0, anchor.Y * (1 - factor), 0, 0, factor, anchor.Z * (1 - factor), 0, 0, 0, 1 } };

    internal double[] ToArray() => (double[])M.Clone();
    internal static Transform FromArray(double[] m) => new Transform { _m = m };
  }
}
