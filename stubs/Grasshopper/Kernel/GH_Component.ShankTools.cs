// Stands in for GH_Component's brep input registration (the Scoop Ring's ring input).
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddBrepParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Brep(), n, nn, d, a, new object[0]);
    }
  }
}
