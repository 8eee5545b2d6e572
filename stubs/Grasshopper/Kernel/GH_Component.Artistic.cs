// Stands in for GH_Component's param managers: the interval, colour, point (output) and brep parameters.
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddIntervalParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Interval(), n, nn, d, a, new object[0]);
      public int AddColourParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Colour(), n, nn, d, a, new object[0]);
    }

    public partial class GH_OutputParamManager
    {
      public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Point(), n, nn, d, a);
      public int AddBrepParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Brep(), n, nn, d, a);
    }
  }
}
