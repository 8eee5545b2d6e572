// Stands in for Rhino.Geometry.Transform.Rotation: a turn about an axis through a point (Rodrigues).
using System;

namespace Rhino.Geometry
{
  public partial struct Transform
  {
    public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
    {
      var a = rotationAxis; a.Unitize();
      double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), t = 1 - c;
      var r = new[]
      {
        t * a.X * a.X + c, t * a.X * a.Y - s * a.Z, t * a.X * a.Z + s * a.Y,
        t * a.X * a.Y + s * a.Z, t * a.Y * a.Y + c, t * a.Y * a.Z - s * a.X,
        t * a.X * a.Z - s * a.Y, t * a.Y * a.Z + s * a.X, t * a.Z * a.Z + c,
      };
      var p = rotationCenter;
      var m = new double[16];
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 3; j++) m[i * 4 + j] = r[i * 3 + j];
        m[i * 4 + 3] = (i == 0 ? p.X : i == 1 ? p.Y : p.Z) - (r[i * 3] * p.X + r[i * 3 + 1] * p.Y + r[i * 3 + 2] * p.Z);
      }
      m[15] = 1;
      return new Transform { _m = m };
    }
  }
}
