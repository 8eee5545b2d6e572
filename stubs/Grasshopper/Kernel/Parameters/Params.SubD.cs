// Stands in for Grasshopper's SubD parameter.
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_SubD : GH_Param<GH_SubD> { }
}
