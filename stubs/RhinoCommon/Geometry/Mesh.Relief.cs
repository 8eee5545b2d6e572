// Stands in for Rhino.Geometry.Mesh.VertexColors (one colour per vertex).
using System.Drawing;

namespace Rhino.Geometry
{
  public partial class Mesh
  {
    private MeshVertexColorList _colors;
    public MeshVertexColorList VertexColors => _colors ??= new MeshVertexColorList(this);
  }

  public partial class MeshVertexColorList : System.Collections.Generic.List<Color>
  {
    private readonly Mesh _mesh;
    internal MeshVertexColorList(Mesh mesh) { _mesh = mesh; }

    public bool CreateMonotoneMesh(Color baseColor)
    {
      Clear();
      for (int i = 0; i < _mesh.Vertices.Count; i++) Add(baseColor);
      return true;
    }
  }
}
