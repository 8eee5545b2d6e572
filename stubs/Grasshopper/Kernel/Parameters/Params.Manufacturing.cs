// Stands in for Grasshopper's mesh, point and curve parameters (Grasshopper.Kernel.Parameters).
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Mesh : GH_Param<GH_Mesh> { }
  public partial class Param_Point : GH_Param<GH_Point> { }
  public partial class Param_Curve : GH_Param<GH_Curve> { }
}
