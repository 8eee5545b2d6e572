// Stands in for the Brep members the ring tools call: a brep's faces are the faces of the mesh it
// carries; sub-breps go through that mesh (the boolean difference of two breps is that of two sets).
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Brep
  {
    public BrepFaceList Faces => new BrepFaceList(this);

    /// <summary>The faces of the given indices, alone.</summary>
    public Brep DuplicateSubBrep(IEnumerable<int> faceIndices)
    {
      var mesh = new Mesh();
      mesh.Vertices.AddRange(Mesh.Vertices);
      mesh.Faces.AddRange(faceIndices.Distinct().Where(i => i >= 0 && i < Mesh.Faces.Count).Select(i => Mesh.Faces[i]));
      if (mesh.Faces.Count == 0) return null;
      mesh.Compact();
      return new Brep { Mesh = mesh };
    }

    public static Brep CreateFromCylinder(Cylinder cylinder, bool capBottom, bool capTop) =>
      new Brep { Mesh = cylinder.ToMesh(1, 64, capBottom, capTop) };

    public static Brep[] CreateBooleanDifference(Brep firstBrep, Brep secondBrep, double tolerance) =>
      CreateBooleanDifference(new[] { firstBrep }, new[] { secondBrep }, tolerance);
  }

  public partial class BrepFaceList
  {
    private readonly Brep _brep;
    internal BrepFaceList(Brep brep) { _brep = brep; }
    public int Count => _brep.Mesh.Faces.Count;
  }

  public partial class SubD
  {
    public Brep ToBrep(SubDToBrepOptions options) => ToBrep();
  }

  public partial class SubDToBrepOptions
  {
    public static SubDToBrepOptions Default => new SubDToBrepOptions();
  }
}
