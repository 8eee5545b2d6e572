// Stands in for Rhino.Geometry.Intersect.Intersection.MeshPlane and BrepPlane: each triangle crossing
// the plane gives the segment between its cut edges; the segments are chained into polylines. A Brep
// is cut through the mesh it carries.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public static partial class Intersection
  {
    public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
    {
      var segments = new List<Curve>();
      foreach (var t in mesh.Triangles())
      {
        var p = t.Select(mesh.P).ToArray();
        var d = p.Select(plane.DistanceTo).ToArray();
        var cuts = new List<Point3d>();
        for (int k = 0; k < 3; k++)
        {
          int n = (k + 1) % 3;
          if (d[k] == 0) cuts.Add(p[k]);
          else if (d[k] * d[n] < 0) cuts.Add(p[k] + (p[n] - p[k]) * (d[k] / (d[k] - d[n])));
        }
        if (cuts.Count == 2 && cuts[0].DistanceTo(cuts[1]) > 1e-9) segments.Add(new LineCurve(cuts[0], cuts[1]));
      }
      return Curve.JoinCurves(segments).Select(c => c.ToPolyline(0, 0, 0, 0))
        .Select(c => new Polyline(Enumerable.Range(0, c.PointCount).Select(c.Point))).ToArray();
    }

    public static bool BrepPlane(Brep brep, Plane plane, double tolerance, out Curve[] intersectionCurves, out Point3d[] intersectionPoints)
    {
      intersectionCurves = MeshPlane(brep.Mesh, plane).Select(p => (Curve)new PolylineCurve(p)).ToArray();
      intersectionPoints = new Point3d[0];
      return true;
    }
  }
}
