// Stands in for Grasshopper's brep, interval and colour parameters.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Brep : GH_Param<GH_Brep> { }
  public partial class Param_Interval : GH_Param<GH_Interval> { }
  public partial class Param_Colour : GH_Param<GH_Colour> { }
}
