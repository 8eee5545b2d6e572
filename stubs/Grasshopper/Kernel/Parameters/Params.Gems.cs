// Stands in for the Grasshopper parameter types the gem components output.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Mesh : GH_Param<GH_Mesh> { }
  public partial class Param_Curve : GH_Param<GH_Curve> { }
  public partial class Param_Brep : GH_Param<GH_Brep> { }
  public partial class Param_Point : GH_Param<GH_Point> { }
  public partial class Param_Circle : GH_Param<GH_Circle> { }
  public partial class Param_Colour : GH_Param<GH_Colour> { }
}
