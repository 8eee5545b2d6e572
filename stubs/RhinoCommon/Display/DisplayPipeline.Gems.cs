// Stands in for Rhino.Display: the viewport's drawing calls, which draw nothing here (no viewport).
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
  public partial class DisplayMaterial { }

  public partial class DisplayPipeline
  {
    public void DrawBrepWires(Brep brep, Color color, int wireDensity) { }
    public void DrawBrepShaded(Brep brep, DisplayMaterial material) { }
    public void DrawMeshWires(Mesh mesh, Color color) { }
    public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
  }
}
