// Stands in for Rhino.Geometry.Intersect.Intersection.MeshPlane: the section of BrepPlane
// (Intersection.ShankTools.cs) through the mesh, each joined curve as a polyline.
using System.Linq;

namespace Rhino.Geometry.Intersect
{
  public static partial class Intersection
  {
    public static Polyline[] MeshPlane(Mesh mesh, Plane plane)
    {
      BrepPlane(new Brep { Mesh = mesh }, plane, 0, out var curves, out _);
      return curves.Select(c => c.ToPolyline(0, 0, 0, 0)).Select(c => new Polyline(Enumerable.Range(0, c.PointCount).Select(c.Point))).ToArray();
    }
  }
}
