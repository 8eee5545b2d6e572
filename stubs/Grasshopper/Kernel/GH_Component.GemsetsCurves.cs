// Stands in for the Grasshopper surface parameter, its goo and the surface input Pave Along Surface registers.
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
  public abstract partial class GH_Component
  {
    public partial class GH_InputParamManager
    {
      public int AddSurfaceParameter(string n, string nn, string d, GH_ParamAccess a) => Add(new Param_Surface(), n, nn, d, a, new object[0]);
    }
  }
}

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Surface : GH_Param<GH_Surface> { }
}

namespace Grasshopper.Kernel.Types
{
  public partial class GH_Surface : GH_GeometricGoo<Surface> { public GH_Surface() { } public GH_Surface(Surface s) : base(s) { } }
}
