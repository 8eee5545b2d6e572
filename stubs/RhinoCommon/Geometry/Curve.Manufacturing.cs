// Stands in for Rhino.Geometry.Curve (RhinoCommon): a curve is a polyline underneath.
// Minimal for the manufacturing sprues (issue 14); to be reconciled with the shared core's curve types.
namespace Rhino.Geometry
{
  public abstract partial class Curve : GeometryBase
  {
  }
}
