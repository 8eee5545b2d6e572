// Stands in for Rhino.Geometry.Intersect.Intersection.MeshMeshFast: the segments where the
// triangles of two meshes cross (edges of each triangle cut through the other).
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public static partial class Intersection
  {
    public static Line[] MeshMeshFast(Mesh meshA, Mesh meshB)
    {
      var lines = new List<Line>();
      var ta = meshA.Triangles().Select(t => t.Select(meshA.P).ToArray()).ToList();
      var tb = meshB.Triangles().Select(t => t.Select(meshB.P).ToArray()).ToList();
      foreach (var a in ta)
      {
        var boxA = Box(a);
        foreach (var b in tb)
        {
          if (!BoundingBox.Intersection(boxA, Box(b)).IsValid) continue;
          var hits = new List<Point3d>();
          for (int k = 0; k < 3; k++)
          {
            if (SegmentTriangle(a[k], a[(k + 1) % 3], b, out var p)) hits.Add(p);
            if (SegmentTriangle(b[k], b[(k + 1) % 3], a, out var q)) hits.Add(q);
          }
          if (hits.Count >= 2 && hits.Max(h => h.DistanceTo(hits[0])) > 1e-9)
            lines.Add(new Line(hits[0], hits.OrderBy(h => h.DistanceTo(hits[0])).Last()));
        }
      }
      return lines.ToArray();
    }

    private static BoundingBox Box(Point3d[] t)
    {
      var box = BoundingBox.Empty;
      foreach (var p in t) box.Union(p);
      return box;
    }

    /// <summary>Möller-Trumbore: where the segment p-q passes through the triangle.</summary>
    private static bool SegmentTriangle(Point3d p, Point3d q, Point3d[] t, out Point3d hit)
    {
      hit = p;
      Vector3d d = q - p, e1 = t[1] - t[0], e2 = t[2] - t[0];
      var h = Vector3d.CrossProduct(d, e2);
      double det = e1 * h;
      if (System.Math.Abs(det) < 1e-12) return false;
      var s = p - t[0];
      double u = s * h / det;
      if (u < 0 || u > 1) return false;
      var qv = Vector3d.CrossProduct(s, e1);
      double v = d * qv / det, w = e2 * qv / det;
      if (v < 0 || u + v > 1 || w < 0 || w > 1) return false;
      hit = p + d * w;
      return true;
    }
  }
}
