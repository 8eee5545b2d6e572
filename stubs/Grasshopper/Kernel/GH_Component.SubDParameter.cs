// Stands in for GH_Component's output param manager: the SubD parameter.
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_OutputParamManager
    {
      public int AddSubDParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_SubD(), n, nn, d, a);
    }
  }
}
