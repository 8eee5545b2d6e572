// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shapes the settings
// of one stone share, in the gem's local frame (girdle on z = 0): its outline, points on it, round
// rods along a path (prongs, claws, ornaments) and the joining of parts into one brep.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;

namespace ShapesKernel
{
    internal static partial class SettingShapes
    {
        /// <summary>The gem's girdle outline, each side pulled in by inset (a negative inset pushes it out).</summary>
        public static List<Point3d> Girdle(Gem gem, double inset = 0, bool swapXY = false)
        {
            double sx = Math.Max((swapXY ? gem.SizeY : gem.SizeX) - 2 * inset, 0.01);
            double sy = Math.Max((swapXY ? gem.SizeX : gem.SizeY) - 2 * inset, 0.01);
            return MeshShapes.Outline(GemTemplate.For(gem.Shape).Outline, sx, sy);
        }

        /// <summary>Height of the table over the girdle.</summary>
        public static double Crown(Gem gem) => gem.SizeZ * GemTemplate.For(gem.Shape).Crown;

        /// <summary>Where the ray from the centre at the angle (degrees from X) leaves the closed outline, at height z.</summary>
        public static Point3d OnOutline(IList<Point3d> outline, double angle, double z)
        {
            double a = angle * Math.PI / 180, dx = Math.Cos(a), dy = Math.Sin(a), best = 0;
            for (int i = 0; i < outline.Count; i++)
            {
                Point3d p = outline[i], q = outline[(i + 1) % outline.Count];
                double ex = q.X - p.X, ey = q.Y - p.Y, den = dx * ey - dy * ex;
                if (Math.Abs(den) < 1e-12) continue;
                double t = (p.X * ey - p.Y * ex) / den, s = (p.X * dy - p.Y * dx) / den;
                if (t > 0 && s >= -1e-9 && s <= 1 + 1e-9 && (best == 0 || t < best)) best = t;
            }
            return new Point3d(dx * best, dy * best, z);
        }

        /// <summary>The outline turned by the angle (degrees) about the centre and moved along Y.</summary>
        public static List<Point3d> Turn(IEnumerable<Point3d> outline, double angle, double moveY = 0)
        {
            double a = angle * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            return outline.Select(p => new Point3d(p.X * c - p.Y * s, p.X * s + p.Y * c + moveY, p.Z)).ToList();
        }

        /// <summary>A closed round rod along the path, its diameter going from d0 at the first point to d1 at the last.</summary>
        public static Mesh Rod(IList<Point3d> path, double d0, double d1, int segments = 12)
        {
            double total = 0, run = 0;
            for (int i = 1; i < path.Count; i++) total += (path[i] - path[i - 1]).Length;
            var diameters = new List<double>();
            for (int i = 0; i < path.Count; i++)
            {
                if (i > 0) run += (path[i] - path[i - 1]).Length;
                diameters.Add(d0 + (d1 - d0) * (total > 0 ? run / total : 0));
            }
            return Rod(path, diameters, segments);
        }

        /// <summary>A closed round rod along the path with a diameter at each of its points.</summary>
        public static Mesh Rod(IList<Point3d> path, IList<double> diameters, int segments = 12)
        {
            var rings = new List<IList<Point3d>> { new[] { path[0] } };
            Vector3d x = Vector3d.XAxis;
            for (int i = 0; i < path.Count; i++)
            {
                var t = Direction(path, i);
                if (i == 0) x = new Plane(path[0], t).XAxis;
                else { x = x - t * (x * t); x.Unitize(); }
                var y = Vector3d.CrossProduct(t, x);
                double r = diameters[i] / 2;
                rings.Add(Enumerable.Range(0, segments).Select(k => path[i] + x * (r * Math.Cos(2 * Math.PI * k / segments)) + y * (r * Math.Sin(2 * Math.PI * k / segments))).ToList());
            }
            rings.Add(new[] { path[path.Count - 1] });
            return MeshShapes.Loft(rings);
        }

        /// <summary>The point at the fraction (0-1) of the closed outline's length from its first point, at height z.</summary>
        public static Point3d AtLength(IList<Point3d> outline, double fraction, double z)
        {
            double total = 0;
            for (int i = 0; i < outline.Count; i++) total += (outline[(i + 1) % outline.Count] - outline[i]).Length;
            double left = ((fraction % 1) + 1) % 1 * total;
            for (int i = 0; i < outline.Count; i++)
            {
                Point3d a = outline[i], b = outline[(i + 1) % outline.Count];
                double len = (b - a).Length;
                if (left <= len && len > 0) return new Point3d(a.X + (b.X - a.X) * left / len, a.Y + (b.Y - a.Y) * left / len, z);
                left -= len;
            }
            return new Point3d(outline[0].X, outline[0].Y, z);
        }

        private static Vector3d Direction(IList<Point3d> path, int i)
        {
            Vector3d Unit(Vector3d v) { v.Unitize(); return v; }
            var t = i == 0 ? Unit(path[1] - path[0]) : i == path.Count - 1 ? Unit(path[i] - path[i - 1]) : Unit(path[i + 1] - path[i]) + Unit(path[i] - path[i - 1]);
            t.Unitize();
            return t;
        }

        /// <summary>The parts joined into one brep and moved onto the plane.</summary>
        public static Brep Join(IEnumerable<Mesh> parts, Plane plane)
        {
            var mesh = new Mesh();
            foreach (var part in parts) mesh.Append(part);
            return MeshShapes.Place(new Brep { Mesh = mesh }, plane);
        }

        /// <summary>Each part as its own brep on the plane.</summary>
        public static Brep[] Breps(IEnumerable<Mesh> parts, Plane plane) => parts.Select(p => ToBrep(p, plane)).ToArray();

        /// <summary>A straight bezel wall around the gem: GemInside over the girdle's edge, BottomWidth thick (Width when 0),
        /// from GirdleHeight over the girdle down to Height under that.</summary>
        public static Mesh Wall(Gem gem, Models.BezelParameters p)
        {
            double wall = p.BottomWidth > 0 ? p.BottomWidth : p.Width;
            return MeshShapes.Tube(Girdle(gem, p.GemInside), wall, p.GirdleHeight - p.Height, p.GirdleHeight);
        }
    }
}
