// Stands in for Rhino's mesh cylinder and boolean difference. The difference is plain: the faces of
// the first meshes outside the second ones, with the faces of the second inside the first turned
// inwards; faces are kept or dropped whole (none is split).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Mesh
  {
    public static Mesh CreateFromCylinder(Cylinder cylinder, int vertical, int around) => cylinder.ToMesh(vertical, around, true, true);

    public static Mesh[] CreateBooleanDifference(IEnumerable<Mesh> firstSet, IEnumerable<Mesh> secondSet)
    {
      var a = new Mesh();
      foreach (var m in firstSet) a.Append(m);
      var b = new Mesh();
      foreach (var m in secondSet) b.Append(m);
      var result = new Mesh();
      result.Vertices.AddRange(a.Vertices);
      result.Faces.AddRange(a.Faces.Where(f => !b.IsPointInside(a.FaceCentre(f))));
      var inside = b.Faces.Where(f => a.IsPointInside(b.FaceCentre(f))).ToList();
      int offset = result.Vertices.Count;
      result.Vertices.AddRange(b.Vertices);
      foreach (var f in inside)
        result.Faces.Add(f.IsTriangle ? new MeshFace(f.A + offset, f.C + offset, f.B + offset) : new MeshFace(f.A + offset, f.D + offset, f.C + offset, f.B + offset));
      if (result.Faces.Count == 0) return new Mesh[0];
      result.Compact();
      return new[] { result };
    }

    internal Point3d FaceCentre(MeshFace f)
    {
      var c = f.Corners;
      return new Point3d(c.Average(i => Vertices[i].X), c.Average(i => Vertices[i].Y), c.Average(i => Vertices[i].Z));
    }

    /// <summary>Inside a closed mesh: a ray from the point crosses its triangles an odd number of times.</summary>
    internal bool IsPointInside(Point3d p)
    {
      var d = new Vector3d(0.5773, 0.5779, 0.5768);
      int hits = 0;
      foreach (var t in Triangles())
      {
        Point3d a = P(t[0]), b = P(t[1]), c = P(t[2]);
        Vector3d e1 = b - a, e2 = c - a, h = Vector3d.CrossProduct(d, e2);
        double det = e1 * h;
        if (Math.Abs(det) < 1e-12) continue;
        Vector3d s = p - a, q = Vector3d.CrossProduct(s, e1);
        double u = s * h / det, v = d * q / det;
        if (u < 0 || v < 0 || u + v > 1) continue;
        if (e2 * q / det > 1e-9) hits++;
      }
      return hits % 2 == 1;
    }
  }
}
