// Stands in for Grasshopper's standard parameter types (Grasshopper.Kernel.Parameters).
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
  public partial class Param_Integer : GH_Param<GH_Integer> { }
  public partial class Param_Number : GH_Param<GH_Number> { }
  public partial class Param_String : GH_Param<GH_String> { }
  public partial class Param_Boolean : GH_Param<GH_Boolean> { }
  public partial class Param_Plane : GH_Param<GH_Plane> { }
  public partial class Param_Transform : GH_Param<GH_Transform> { }
  public partial class Param_Curve : GH_Param<GH_Curve> { }
  public partial class Param_Mesh : GH_Param<GH_Mesh> { }
  public partial class Param_Point : GH_Param<GH_Point> { }

  /// <summary>Keeps goo as it comes; wraps any other object.</summary>
  public partial class Param_GenericObject : GH_Param<IGH_Goo>
  {
    public override IGH_Goo Cast(object value) => value == null ? null : value as IGH_Goo ?? new GH_ObjectWrapper(value);
  }

  public partial class Param_Geometry : GH_Param<IGH_GeometricGoo>
  {
    public override IGH_GeometricGoo Cast(object value) => GH_Convert.ToGeometricGoo(value);
  }
}
