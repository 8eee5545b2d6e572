// Stands in for Grasshopper's line goo, and the brep goo's cast from a mesh (as Grasshopper converts one).
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public partial class GH_Line : GH_Goo<Line> { public GH_Line() { } public GH_Line(Line l) : base(l) { } }

  public partial class GH_Brep
  {
    public override bool CastFrom(object source)
    {
      if (GH_Convert.ToGeometryBase(source) is Mesh m && Brep.CreateFromMesh(m, true) is Brep b) { Value = b; return true; }
      return base.CastFrom(source);
    }
  }
}
