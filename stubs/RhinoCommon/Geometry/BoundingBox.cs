// Stands in for Rhino.Geometry.BoundingBox: a world-aligned box; Empty is invalid.
using System;

namespace Rhino.Geometry
{
  public partial struct BoundingBox
  {
    public Point3d Min { get; set; }
    public Point3d Max { get; set; }

    public BoundingBox(Point3d min, Point3d max) { Min = min; Max = max; }

    public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));

    /// <summary>
    /// Validity here only compares Min with Max, whereas Rhino also rejects boxes with unset or
    /// otherwise invalid coordinates.
    /// </summary>
    public bool IsValid => Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;
    public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
    public Vector3d Diagonal => Max - Min;

    public void Union(BoundingBox other)
    {
      if (!other.IsValid) return;
      if (!IsValid) { this = other; return; }
      Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
      Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
    }

    public void Union(Point3d p) => Union(new BoundingBox(p, p));

    public override string ToString() => $"({Min})-({Max})";
  }
}
