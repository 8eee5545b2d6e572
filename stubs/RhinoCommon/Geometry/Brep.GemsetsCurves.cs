// Stands in for Rhino.Geometry.Brep.TryConvertBrep, which the pave meshing calls on geometry with a brep form.
namespace Rhino.Geometry
{
  public partial class Brep
  {
    public static Brep TryConvertBrep(GeometryBase geometry) =>
      geometry is Brep brep ? brep : geometry is Extrusion extrusion ? extrusion.ToBrep() : null;
  }
}
