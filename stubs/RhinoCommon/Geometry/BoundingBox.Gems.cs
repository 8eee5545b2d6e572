// Stands in for the Rhino.Geometry.BoundingBox members the gem components call: overlap and transform.
using System;

namespace Rhino.Geometry
{
  public partial struct BoundingBox
  {
    /// <summary>The common part of two boxes; invalid when they do not overlap.</summary>
    public static BoundingBox Intersection(BoundingBox a, BoundingBox b)
    {
      if (!a.IsValid || !b.IsValid) return Empty;
      return new BoundingBox(new Point3d(Math.Max(a.Min.X, b.Min.X), Math.Max(a.Min.Y, b.Min.Y), Math.Max(a.Min.Z, b.Min.Z)),
        new Point3d(Math.Min(a.Max.X, b.Max.X), Math.Min(a.Max.Y, b.Max.Y), Math.Min(a.Max.Z, b.Max.Z)));
    }

    /// <summary>The box around the eight transformed corners.</summary>
    public bool Transform(Transform xform)
    {
      if (!IsValid) return false;
      var box = Empty;
      foreach (var corner in GetCorners()) box.Union(xform * corner);
      this = box;
      return true;
    }
  }
}
