// Stands in for Rhino.Geometry.SpaceMorph: a free-form deformation of space, point by point.
namespace Rhino.Geometry
{
  public abstract partial class SpaceMorph { }
}
