// Stands in for the GH_Component parameter registrations the gem components call.
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public void AddParameter(IGH_Param p, string n, string nn, string d, GH_ParamAccess a) => Add(p, n, nn, d, a, new object[0]);
    }

    public partial class GH_OutputParamManager
    {
      public void AddParameter(IGH_Param p, string n, string nn, string d, GH_ParamAccess a) => Add(p, n, nn, d, a);
      public int AddCircleParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Circle(), n, nn, d, a);
      public int AddColourParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Colour(), n, nn, d, a);
    }
  }
}
