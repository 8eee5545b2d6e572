// Stands in for the Grasshopper goo types the gem components output (curves, breps, points,
// circles, colours) and the GH_GeometricGoo members a plug-in's own geometric goo overrides.
using System.Drawing;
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

  public partial class GH_Curve : GH_GeometricGoo<Curve> { public GH_Curve() { } public GH_Curve(Curve c) : base(c) { } }
  public partial class GH_Brep : GH_GeometricGoo<Brep> { public GH_Brep() { } public GH_Brep(Brep b) : base(b) { } }
  public partial class GH_Point : GH_Goo<Point3d> { public GH_Point() { } public GH_Point(Point3d p) : base(p) { } }
  public partial class GH_Circle : GH_Goo<Circle> { public GH_Circle() { } public GH_Circle(Circle c) : base(c) { } }
  public partial class GH_Colour : GH_Goo<Color> { public GH_Colour() { } public GH_Colour(Color c) : base(c) { } }
}
