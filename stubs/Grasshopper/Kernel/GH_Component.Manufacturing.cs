// Stands in for Grasshopper's GH_Component param managers: the mesh input and integer list defaults
// (used by the manufacturing components).
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Parameters;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a, IEnumerable<int> def) => Add(new Param_Integer(), n, nn, d, a, def.Cast<object>().ToArray());
      public int AddMeshParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Mesh(), n, nn, d, a, new object[0]);
    }
  }
}
