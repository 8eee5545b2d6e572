// Stands in for Grasshopper's line parameter.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Line : GH_Param<GH_Line> { }
}
