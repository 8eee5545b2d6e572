// Stands in for Grasshopper's GH_Component param managers: the mesh, point and curve parameters and
// integer list defaults (used by the manufacturing components, issue 14).
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddIntegerParameter(string n, string nn, string d, GH_ParamAccess a, IEnumerable<int> def) => Add(new Param_Integer(), n, nn, d, a, def.Cast<object>().ToArray());
      public int AddMeshParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Mesh(), n, nn, d, a, new object[0]);
      public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Curve(), n, nn, d, a, new object[0]);
      public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Point(), n, nn, d, a, new object[0]);
      public int AddPointParameter(string n, string nn, string d, GH_ParamAccess a, Point3d def) => Add(new Param_Point(), n, nn, d, a, new object[] { def });
    }

    public partial class GH_OutputParamManager
    {
      public int AddMeshParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Mesh(), n, nn, d, a);
      public int AddCurveParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Curve(), n, nn, d, a);
    }
  }
}
