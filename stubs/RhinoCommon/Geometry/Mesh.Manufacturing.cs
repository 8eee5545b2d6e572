// Stands in for Rhino.Geometry.Mesh's operations the manufacturing parts call (RhinoCommon): welding
// of naked edges, booleans and a closed UV sphere, all worked on the real vertex/face lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class Mesh
  {
    /// <summary>Joins vertices closer than distance (on a grid of that size), drops collapsed faces.</summary>
    public bool HealNakedEdges(double distance)
    {
      if (distance <= 0) distance = 1e-6;
      bool changed = Vertices.Merge(p => ((long)Math.Round(p.X / distance), (long)Math.Round(p.Y / distance), (long)Math.Round(p.Z / distance)));
      Faces.CullDegenerateFaces();
      return changed;
    }

    /// <summary>A union appends the meshes (no intersection is cut).</summary>
    public static Mesh[] CreateBooleanUnion(IEnumerable<Mesh> meshes)
    {
      var union = new Mesh();
      foreach (var m in meshes) union.Append(m);
      return union.Faces.Count == 0 ? new Mesh[0] : new[] { union };
    }

    /// <summary>A UV sphere: poles shared, so the mesh is closed.</summary>
    public static Mesh CreateFromSphere(Sphere sphere, int xCount, int yCount)
    {
      var m = new Mesh();
      int u = Math.Max(3, xCount), v = Math.Max(2, yCount);
      var c = sphere.Center; double r = sphere.Radius;
      int south = m.Vertices.Add(c.X, c.Y, c.Z - r);
      for (int j = 1; j < v; j++)
        for (int i = 0; i < u; i++)
        {
          double phi = Math.PI * j / v - Math.PI / 2, th = 2 * Math.PI * i / u;
          m.Vertices.Add(c.X + r * Math.Cos(phi) * Math.Cos(th), c.Y + r * Math.Cos(phi) * Math.Sin(th), c.Z + r * Math.Sin(phi));
        }
      int north = m.Vertices.Add(c.X, c.Y, c.Z + r);
      int V(int j, int i) => 1 + (j - 1) * u + (i % u);
      for (int i = 0; i < u; i++)
      {
        m.Faces.AddFace(south, V(1, i + 1), V(1, i));
        m.Faces.AddFace(north, V(v - 1, i), V(v - 1, i + 1));
        for (int j = 1; j < v - 1; j++) m.Faces.AddFace(V(j, i), V(j, i + 1), V(j + 1, i + 1), V(j + 1, i));
      }
      return m;
    }
  }
}
