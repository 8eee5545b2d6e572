// Stands in for Grasshopper's brep, interval and colour goo.
using System.Drawing;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
  public partial class GH_Brep : GH_GeometricGoo<Brep> { public GH_Brep() { } public GH_Brep(Brep b) : base(b) { } }
  public partial class GH_Interval : GH_Goo<Interval> { public GH_Interval() { } public GH_Interval(Interval i) : base(i) { } }
  public partial class GH_Colour : GH_Goo<Color> { public GH_Colour() { } public GH_Colour(Color c) : base(c) { } }
}
