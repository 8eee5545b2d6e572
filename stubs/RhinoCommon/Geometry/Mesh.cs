// Stands in for Rhino.Geometry.GeometryBase and Mesh: a mesh is a real vertex and face list.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public abstract partial class GeometryBase
  {
    public abstract GeometryBase Duplicate();
    public abstract bool Transform(Transform xform);
    /// <summary>The box of the geometry; exact for vertex-based geometry either way.</summary>
    public abstract BoundingBox GetBoundingBox(bool accurate);
    /// <summary>The box in the plane's coordinates.</summary>
    public BoundingBox GetBoundingBox(Plane plane)
    {
      var local = Duplicate();
      local.Transform(Rhino.Geometry.Transform.PlaneToPlane(plane, Plane.WorldXY));
      return local.GetBoundingBox(true);
    }
  }

  public partial class Mesh : GeometryBase
  {
    public MeshVertexList Vertices { get; } = new MeshVertexList();
    public MeshFaceList Faces { get; } = new MeshFaceList();

    /// <summary>
    /// Only vertices and faces are copied. Normals, vertex colours and texture coordinates start
    /// empty, unlike RhinoCommon, whose duplicate keeps them.
    /// </summary>
    public override GeometryBase Duplicate()
    {
      var m = new Mesh();
      m.Vertices.AddRange(Vertices);
      m.Faces.AddRange(Faces);
      return m;
    }

    public override bool Transform(Transform xform)
    {
      for (int i = 0; i < Vertices.Count; i++)
      {
        var p = xform * new Point3d(Vertices[i].X, Vertices[i].Y, Vertices[i].Z);
        Vertices[i] = new Point3f((float)p.X, (float)p.Y, (float)p.Z);
      }
      // Normals turn with the mesh (moved as directions, then made unit again).
      for (int i = 0; i < Normals.Count; i++)
      {
        var n = xform * new Point3d(Normals[i].X, Normals[i].Y, Normals[i].Z) - xform * Point3d.Origin;
        n.Unitize();
        Normals[i] = new Vector3f((float)n.X, (float)n.Y, (float)n.Z);
      }
      return true;
    }

    public override BoundingBox GetBoundingBox(bool accurate)
    {
      var box = BoundingBox.Empty;
      foreach (var v in Vertices) box.Union(new Point3d(v.X, v.Y, v.Z));
      return box;
    }

    public override string ToString() => $"Mesh (V:{Vertices.Count} F:{Faces.Count})";
  }

  public partial class MeshVertexList : List<Point3f>
  {
    public int Add(double x, double y, double z) { base.Add(new Point3f((float)x, (float)y, (float)z)); return Count - 1; }
    public int Add(Point3d vertex) => Add(vertex.X, vertex.Y, vertex.Z);
  }

  public partial class MeshFaceList : List<MeshFace>
  {
    public int AddFace(int a, int b, int c, int d) { Add(new MeshFace(a, b, c, d)); return Count - 1; }
  }
}
