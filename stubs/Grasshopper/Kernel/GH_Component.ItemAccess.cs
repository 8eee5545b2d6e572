// Stands in for GH_Component's param managers: the item-access forms without an access argument, the
// brep input and the line output the gemset components register.
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddNumberParameter(string n, string nn, string d) => AddNumberParameter(n, nn, d, GH_ParamAccess.item);
      public int AddIntegerParameter(string n, string nn, string d) => AddIntegerParameter(n, nn, d, GH_ParamAccess.item);
      public int AddBooleanParameter(string n, string nn, string d) => AddBooleanParameter(n, nn, d, GH_ParamAccess.item);
      public int AddTextParameter(string n, string nn, string d) => AddTextParameter(n, nn, d, GH_ParamAccess.item);
      public int AddBrepParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Brep(), n, nn, d, a, new object[0]);
    }

    public partial class GH_OutputParamManager
    {
      public int AddGenericParameter(string n, string nn, string d) => AddGenericParameter(n, nn, d, GH_ParamAccess.item);
      public int AddLineParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Line(), n, nn, d, a);
    }
  }
}
