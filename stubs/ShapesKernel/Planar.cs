// Stands in for the kernel's planar-region tools (shared by text, tracing and relief): closed loops in
// plane coordinates, the even-odd inside test, the distance to the nearest edge, a solid made by
// extruding the region, and grey levels read from an image file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel
{
    internal static class Planar
    {
        /// <summary>The vertices of a curve in the plane's coordinates (z is the height over the plane).</summary>
        public static List<Point3d> Loop(Curve curve, Plane plane)
        {
            var polyline = curve.ToPolyline(0, 0, 0, 0);
            var loop = new List<Point3d>();
            for (int i = 0; i < polyline.PointCount; i++)
            {
                plane.RemapToPlaneSpace(polyline.Point(i), out Point3d local);
                loop.Add(local);
            }
            return loop;
        }

        private static IEnumerable<(Point3d a, Point3d b)> Edges(IEnumerable<List<Point3d>> loops) =>
            loops.SelectMany(l => l.Select((p, i) => (p, l[(i + 1) % l.Count])));

        /// <summary>Even-odd rule: inside when a ray to +x crosses the edges an odd number of times.</summary>
        public static bool Inside(IEnumerable<List<Point3d>> loops, double x, double y)
        {
            bool inside = false;
            foreach (var (a, b) in Edges(loops))
                if ((a.Y > y) != (b.Y > y) && x < a.X + (y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                    inside = !inside;
            return inside;
        }

        public static double EdgeDistance(IEnumerable<List<Point3d>> loops, double x, double y)
        {
            double best = double.MaxValue;
            foreach (var (a, b) in Edges(loops))
            {
                double dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
                double t = len2 > 0 ? Math.Max(0, Math.Min(1, ((x - a.X) * dx + (y - a.Y) * dy) / len2)) : 0;
                double ex = a.X + t * dx - x, ey = a.Y + t * dy - y;
                best = Math.Min(best, Math.Sqrt(ex * ex + ey * ey));
            }
            return best;
        }

        private static double Area(List<Point3d> loop) =>
            loop.Select((p, i) => p.X * loop[(i + 1) % loop.Count].Y - loop[(i + 1) % loop.Count].X * p.Y).Sum() / 2;

        /// <summary>The region between the loops (even-odd) extruded from z0 to z1: caps cut into
        /// trapezoids between the vertices' heights, walls along every loop, outer loops turned
        /// counter-clockwise and holes clockwise so that faces look outward.</summary>
        public static Mesh Extrude(List<List<Point3d>> loops, double z0, double z1)
        {
            var mesh = new Mesh();
            void Quad(Point3d a, Point3d b, Point3d c, Point3d d, double za, double zb, double zc, double zd)
            {
                int i = mesh.Vertices.Count;
                mesh.Vertices.Add(a.X, a.Y, za); mesh.Vertices.Add(b.X, b.Y, zb);
                mesh.Vertices.Add(c.X, c.Y, zc); mesh.Vertices.Add(d.X, d.Y, zd);
                mesh.Faces.AddFace(i, i + 1, i + 2, i + 3);
            }
            foreach (var loop in loops)
            {
                int depth = loops.Count(other => other != loop && Inside(new[] { other }, loop[0].X, loop[0].Y));
                var l = (Area(loop) > 0) == (depth % 2 == 0) ? loop : Enumerable.Reverse(loop).ToList();
                for (int i = 0; i < l.Count; i++)
                    Quad(l[i], l[(i + 1) % l.Count], l[(i + 1) % l.Count], l[i], z0, z0, z1, z1);
            }
            var edges = Edges(loops).Where(e => e.a.Y != e.b.Y).ToList();
            var ys = loops.SelectMany(l => l.Select(p => p.Y)).Distinct().OrderBy(y => y).ToList();
            for (int k = 1; k < ys.Count; k++)
            {
                double y0 = ys[k - 1], y1 = ys[k], ym = (y0 + y1) / 2;
                Point3d At((Point3d a, Point3d b) e, double y) => new Point3d(e.a.X + (y - e.a.Y) * (e.b.X - e.a.X) / (e.b.Y - e.a.Y), y, 0);
                var crossing = edges.Where(e => (e.a.Y > ym) != (e.b.Y > ym)).OrderBy(e => At(e, ym).X).ToList();
                for (int j = 0; j + 1 < crossing.Count; j += 2)
                {
                    Point3d l0 = At(crossing[j], y0), r0 = At(crossing[j + 1], y0), r1 = At(crossing[j + 1], y1), l1 = At(crossing[j], y1);
                    Quad(l0, r0, r1, l1, z1, z1, z1, z1);
                    Quad(l1, r1, r0, l0, z0, z0, z0, z0);
                }
            }
            mesh.Vertices.CombineIdentical(true, true);
            return mesh;
        }

        /// <summary>Grey levels (0 black to 1 white) of an image file, [x, y] with y down; null when
        /// the file is missing or not an image.</summary>
        public static float[,] Grey(string path)
        {
            if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path)) return null;
            try
            {
                using (var bitmap = new Bitmap(path))
                {
                    var grey = new float[bitmap.Width, bitmap.Height];
                    for (int x = 0; x < bitmap.Width; x++)
                        for (int y = 0; y < bitmap.Height; y++)
                            grey[x, y] = Luminance(bitmap.GetPixel(x, y));
                    return grey;
                }
            }
            catch (ArgumentException) { return null; }
        }

        public static float Luminance(Color c) =>
            ((0.299f * c.R + 0.587f * c.G + 0.114f * c.B) / 255f) * (c.A / 255f) + (1 - c.A / 255f);
    }
}
