// Stands in for Grasshopper's SubD goo.
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public partial class GH_SubD : GH_GeometricGoo<SubD> { public GH_SubD() { } public GH_SubD(SubD s) : base(s) { } }
}
