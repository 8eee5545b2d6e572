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

  /// <summary>Keeps goo as it comes; text, numbers and booleans become their goo (as GH_Convert.ToGoo
  /// does); wraps any other object.</summary>
  public partial class Param_GenericObject : GH_Param<IGH_Goo>
  {
    public override IGH_Goo Cast(object value) => value switch
    {
      null => null,
      IGH_Goo goo => goo,
      string s => new GH_String(s),
      bool b => new GH_Boolean(b),
      int i => new GH_Integer(i),
      long l when l >= int.MinValue && l <= int.MaxValue => new GH_Integer((int)l),
      double d => new GH_Number(d),
      _ => new GH_ObjectWrapper(value),
    };
  }

  public partial class Param_Geometry : GH_Param<IGH_GeometricGoo>
  {
    /// <summary>
    /// A point, whether a Point3d or this stub's GH_Point, gives null here. In Grasshopper a point
    /// is geometric goo, and this parameter accepts it.
    /// </summary>
    public override IGH_GeometricGoo Cast(object value) => GH_Convert.ToGeometricGoo(value);
  }
}
