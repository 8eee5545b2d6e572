// Stands in for Grasshopper's GH_InputParamManager.AddTextParameter with a default text (server tools, AI).
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddTextParameter(string n, string nn, string d, GH_ParamAccess a, string def) => Add(new Param_String(), n, nn, d, a, new object[] { def });
    }
  }
}
