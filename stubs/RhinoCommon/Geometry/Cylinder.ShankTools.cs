// Stands in for Rhino.Geometry.Cylinder: a base circle and a height along its plane's normal; its
// brep and mesh are the capped 64-sided prism (or the given count around).
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
  public partial struct Cylinder
  {
    public Cylinder(Circle baseCircle, double height) { BaseCircle = baseCircle; TotalHeight = height; }
    public Circle BaseCircle { get; set; }
    public double TotalHeight { get; set; }

    public Brep ToBrep(bool capBottom, bool capTop) => Brep.CreateFromCylinder(this, capBottom, capTop);

    /// <summary>Rings of the circle stacked along the normal, capped by a centre fan at either end when asked.</summary>
    internal Mesh ToMesh(int vertical, int around, bool capBottom, bool capTop)
    {
      var mesh = new Mesh();
      var c = BaseCircle;
      var n = c.Plane.ZAxis;
      vertical = Math.Max(vertical, 1);
      around = Math.Max(around, 3);
      for (int k = 0; k <= vertical; k++)
        for (int i = 0; i < around; i++)
          mesh.Vertices.Add(c.PointAt(2 * Math.PI * i / around) + n * (TotalHeight * k / vertical));
      for (int k = 0; k < vertical; k++)
        for (int i = 0; i < around; i++)
        {
          int i2 = (i + 1) % around;
          mesh.Faces.AddFace(k * around + i, k * around + i2, (k + 1) * around + i2, (k + 1) * around + i);
        }
      if (capBottom)
      {
        int centre = mesh.Vertices.Add(c.Center);
        for (int i = 0; i < around; i++) mesh.Faces.AddFace(centre, (i + 1) % around, i);
      }
      if (capTop)
      {
        int centre = mesh.Vertices.Add(c.Center + n * TotalHeight);
        for (int i = 0; i < around; i++) mesh.Faces.AddFace(centre, vertical * around + i, vertical * around + (i + 1) % around);
      }
      return mesh;
    }
  }
}
