// Stands in for the Rhino.Geometry.Mesh members the pave and gems-on-curve components call (welding is in
// Mesh.Exporters.cs): consistent face orientation and the closest point on the mesh.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
  public partial class MeshPoint
  {
    /// <summary>
    /// Only Point and FaceIndex are set here; RhinoCommon's MeshPoint also carries the mesh, the
    /// barycentric T values and the component index.
    /// </summary>
    public Point3d Point { get; internal set; }
    public int FaceIndex { get; internal set; }
  }

  public partial class Mesh
  {
    /// <summary>Walks from face to face across shared edges and flips each neighbour whose edge runs the same way; returns the count flipped.</summary>
    public int UnifyNormals()
    {
      int[][] corners = Faces.Select(f => f.Corners).ToArray();
      var byEdge = new Dictionary<Tuple<int, int>, List<int>>();
      for (int f = 0; f < corners.Length; f++)
        for (int k = 0; k < corners[f].Length; k++)
        {
          int a = corners[f][k], b = corners[f][(k + 1) % corners[f].Length];
          var key = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
          if (!byEdge.TryGetValue(key, out var list)) byEdge[key] = list = new List<int>();
          list.Add(f);
        }
      bool Runs(int f, int a, int b) { var c = corners[f]; for (int k = 0; k < c.Length; k++) if (c[k] == a && c[(k + 1) % c.Length] == b) return true; return false; }
      var seen = new bool[corners.Length];
      int flipped = 0;
      for (int start = 0; start < corners.Length; start++)
      {
        if (seen[start]) continue;
        seen[start] = true;
        var queue = new Queue<int>(new[] { start });
        while (queue.Count > 0)
        {
          int f = queue.Dequeue();
          for (int k = 0; k < corners[f].Length; k++)
          {
            int a = corners[f][k], b = corners[f][(k + 1) % corners[f].Length];
            foreach (int g in byEdge[Tuple.Create(Math.Min(a, b), Math.Max(a, b))])
            {
              if (seen[g]) continue;
              seen[g] = true;
              if (Runs(g, a, b)) { Array.Reverse(corners[g]); flipped++; }
              queue.Enqueue(g);
            }
          }
        }
      }
      for (int f = 0; f < corners.Length; f++)
      {
        var c = corners[f];
        Faces[f] = c.Length == 3 ? new MeshFace(c[0], c[1], c[2]) : new MeshFace(c[0], c[1], c[2], c[3]);
      }
      return flipped;
    }

    /// <summary>The nearest point on the faces (quads as two triangles); null when it is further than maximumDistance (0: any distance).</summary>
    public MeshPoint ClosestMeshPoint(Point3d testPoint, double maximumDistance)
    {
      MeshPoint best = null;
      double bestDistance = double.MaxValue;
      for (int f = 0; f < Faces.Count; f++)
      {
        var face = Faces[f];
        foreach (var t in face.Triangles)
        {
          var p = ClosestOnTriangle(testPoint, P(t[0]), P(t[1]), P(t[2]));
          double d = p.DistanceTo(testPoint);
          if (d < bestDistance) { bestDistance = d; best = new MeshPoint { Point = p, FaceIndex = f }; }
        }
      }
      return maximumDistance > 0 && bestDistance > maximumDistance ? null : best;
    }

    private static Point3d ClosestOnTriangle(Point3d p, Point3d a, Point3d b, Point3d c)
    {
      var n = Vector3d.CrossProduct(b - a, c - a);
      if (n.Unitize())
      {
        var q = p - n * ((p - a) * n);
        bool Inside(Point3d u, Point3d v) => Vector3d.CrossProduct(v - u, q - u) * n >= 0;
        if (Inside(a, b) && Inside(b, c) && Inside(c, a)) return q;
      }
      Point3d OnSegment(Point3d u, Point3d v)
      {
        var d = v - u;
        double l2 = d * d;
        return l2 <= 0 ? u : u + d * Math.Max(0, Math.Min(1, (p - u) * d / l2));
      }
      return new[] { OnSegment(a, b), OnSegment(b, c), OnSegment(c, a) }.OrderBy(x => x.DistanceTo(p)).First();
    }
  }
}
