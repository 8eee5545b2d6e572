// Stands in for Grasshopper's curve, brep, mesh, point, interval and colour parameters.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Curve : GH_Param<GH_Curve> { }
  public partial class Param_Brep : GH_Param<GH_Brep> { }
  public partial class Param_Mesh : GH_Param<GH_Mesh> { }
  public partial class Param_Point : GH_Param<GH_Point> { }
  public partial class Param_Interval : GH_Param<GH_Interval> { }
  public partial class Param_Colour : GH_Param<GH_Colour> { }
}
