// Stands in for Rhino.Geometry.Surface.ToBrep: a brep carrying the grid's quads as its mesh.
namespace Rhino.Geometry
{
  public partial class Surface
  {
    public Brep ToBrep()
    {
      var mesh = new Mesh();
      int nu = Grid.GetLength(0), nv = Grid.GetLength(1);
      for (int i = 0; i < nu; i++)
        for (int j = 0; j < nv; j++) mesh.Vertices.Add(Grid[i, j]);
      for (int i = 0; i < nu - 1; i++)
        for (int j = 0; j < nv - 1; j++) mesh.Faces.AddFace(i * nv + j, (i + 1) * nv + j, (i + 1) * nv + j + 1, i * nv + j + 1);
      return new Brep { Mesh = mesh };
    }
  }
}
