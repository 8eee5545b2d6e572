// Stands in for the Grasshopper circle parameter the gem components output.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Circle : GH_Param<GH_Circle> { }
}
