// Stands in for Rhino.Geometry.Plane: an origin and three orthonormal axes.
using System;

namespace Rhino.Geometry
{
  public partial struct Plane
  {
    public Point3d Origin { get; set; }
    public Vector3d XAxis { get; set; }
    public Vector3d YAxis { get; set; }
    public Vector3d ZAxis { get; set; }

    public Plane(Plane other) { this = other; }

    /// <summary>Plane through origin with X along xDirection and Y in the xy-plane given.</summary>
    public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
    {
      var z = Vector3d.CrossProduct(xDirection, yDirection);
      var y = Vector3d.CrossProduct(z, xDirection);
      xDirection.Unitize(); y.Unitize(); z.Unitize();
      Origin = origin; XAxis = xDirection; YAxis = y; ZAxis = z;
    }

    public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

    public bool IsValid
    {
      get
      {
        const double tol = 1e-9;
        return Math.Abs(XAxis.Length - 1) < tol && Math.Abs(YAxis.Length - 1) < tol && Math.Abs(ZAxis.Length - 1) < tol
          && Math.Abs(XAxis * YAxis) < tol && Math.Abs(YAxis * ZAxis) < tol && Math.Abs(ZAxis * XAxis) < tol;
      }
    }

    public override string ToString() => $"O({Origin}) Z({ZAxis})";
  }
}
