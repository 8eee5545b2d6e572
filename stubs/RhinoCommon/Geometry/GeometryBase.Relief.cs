// Stands in for Rhino.Geometry.GeometryBase.HasBrepForm: breps and extrusions have one, meshes do not.
namespace Rhino.Geometry
{
  public abstract partial class GeometryBase
  {
    public virtual bool HasBrepForm => false;
  }

  public partial class Brep
  {
    public override bool HasBrepForm => true;
  }

  public partial class Extrusion
  {
    public override bool HasBrepForm => true;
  }
}
