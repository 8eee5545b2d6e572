// Stands in for Rhino.Geometry.Intersect.Intersection.BrepPlane: where the plane cuts the triangles
// of the brep's mesh, the segments joined into curves.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public static partial class Intersection
  {
    public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
    {
      intersectionPoints = new Point3d[0];
      var segments = new List<Curve>();
      var mesh = brep.Mesh;
      foreach (var t in mesh.Triangles())
      {
        var p = t.Select(mesh.P).ToArray();
        // A corner on the plane counts as above it, so each crossing edge is found once.
        var d = p.Select(q => (q - plane.Origin) * plane.ZAxis).ToArray();
        var cut = new List<Point3d>();
        for (int k = 0; k < 3; k++)
        {
          int k2 = (k + 1) % 3;
          if (d[k] >= 0 == d[k2] >= 0) continue;
          double f = d[k] / (d[k] - d[k2]);
          cut.Add(p[k] + (p[k2] - p[k]) * f);
        }
        if (cut.Count == 2) segments.Add(new PolylineCurve(cut));
      }
      intersectionCurves = Curve.JoinCurves(segments);
      return true;
    }
  }
}
