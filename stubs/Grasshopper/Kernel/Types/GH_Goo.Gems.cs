// Stands in for the Grasshopper circle goo the gem components output and the GH_GeometricGoo
// members a plug-in's own geometric goo overrides.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public abstract partial class GH_GeometricGoo<T>
  {
    public virtual BoundingBox GetBoundingBox(Transform xform)
    {
      var box = Boundingbox;
      box.Transform(xform);
      return box;
    }

    /// <summary>Geometry that cannot follow a morph comes back as it is.</summary>
    public virtual IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
  }

  public partial class GH_Circle : GH_Goo<Circle> { public GH_Circle() { } public GH_Circle(Circle c) : base(c) { } }
}
