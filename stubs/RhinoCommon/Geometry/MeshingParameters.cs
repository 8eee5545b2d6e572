// Stands in for RhinoCommon's MeshingParameters: the density setting (tolerance: Mesh.Exporters.cs) (a Brep here already carries its mesh).
namespace Rhino.Geometry
{
  public partial class MeshingParameters
  {
    public MeshingParameters() { }
    public MeshingParameters(double density) { Density = density; }
    public double Density { get; set; }
  }
}
