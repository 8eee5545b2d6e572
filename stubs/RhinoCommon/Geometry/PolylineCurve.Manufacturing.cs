// Stands in for Rhino.Geometry.PolylineCurve (RhinoCommon): a curve through its points.
// Minimal for the manufacturing sprues (issue 14); to be reconciled with the shared core's curve types.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class PolylineCurve : Curve
  {
    private readonly List<Point3d> _points;

    public PolylineCurve(IEnumerable<Point3d> points) { _points = points.ToList(); }

    public int PointCount => _points.Count;
    public Point3d Point(int index) => _points[index];
    public bool IsClosed => _points.Count > 2 && _points[0] == _points[_points.Count - 1];

    public override GeometryBase Duplicate() => new PolylineCurve(_points);

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < _points.Count; i++) _points[i] = xform * _points[i];
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var p in _points) box.Union(p);
      return box;
    }

    public override string ToString() => $"Polyline Curve ({_points.Count} points)";
  }
}
