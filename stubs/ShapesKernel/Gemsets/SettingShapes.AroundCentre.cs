// Stands in for the maker's jewelry geometry kernel (no registry serves it): shared helpers for settings
// laid around a centre gem: offset outlines, points spread evenly along them, pipes along closed rails
// and straight round prongs.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel
{
    internal static partial class SettingShapes
    {
        /// <summary>A closed outline (world XY, anticlockwise) moved outwards by the distance (inwards when negative).</summary>
        public static List<Point3d> Offset(IList<Point3d> outline, double distance)
        {
            if (Math.Abs(distance) < 1e-9) return outline.ToList();
            var c = (PolylineCurve)new PolylineCurve(outline.Concat(new[] { outline[0] })).Offset(Plane.WorldXY, distance, 1e-6, CurveOffsetCornerStyle.Sharp)[0];
            return Enumerable.Range(0, c.PointCount - 1).Select(c.Point).ToList();
        }

        public static double Length(IList<Point3d> ring) =>
            Enumerable.Range(0, ring.Count).Sum(i => ring[i].DistanceTo(ring[(i + 1) % ring.Count]));

        /// <summary>How many stones of the size fit around the ring with at least the gap between them.</summary>
        public static int CountAround(IList<Point3d> ring, double size, double gap) =>
            size <= 0 ? 0 : (int)Math.Floor(Length(ring) / (size + Math.Max(gap, 0)));

        /// <summary>Count points spread evenly by length along the closed ring, with the ring's direction at each.</summary>
        public static List<(Point3d Point, Vector3d Tangent)> Spread(IList<Point3d> ring, int count)
        {
            var result = new List<(Point3d, Vector3d)>();
            double total = Length(ring);
            if (count <= 0 || total <= 0) return result;
            int seg = 0;
            double start = 0;
            for (int k = 0; k < count; k++)
            {
                double s = total * k / count;
                while (start + ring[seg].DistanceTo(ring[(seg + 1) % ring.Count]) < s && seg < ring.Count - 1)
                {
                    start += ring[seg].DistanceTo(ring[(seg + 1) % ring.Count]);
                    seg++;
                }
                var a = ring[seg];
                var b = ring[(seg + 1) % ring.Count];
                double len = a.DistanceTo(b);
                var dir = b - a;
                dir.Unitize();
                result.Add((a + dir * (len > 0 ? s - start : 0), dir));
            }
            return result;
        }

        /// <summary>The outline point farthest in the direction of the angle (radians, from X).</summary>
        public static Point3d Towards(IList<Point3d> outline, double angle)
        {
            var d = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
            return outline.OrderByDescending(p => p.X * d.X + p.Y * d.Y).First();
        }

        /// <summary>A round prong (a closed cylinder) of the diameter from a to b.</summary>
        public static Mesh Rod(Point3d a, Point3d b, double diameter, int segments = 16)
        {
            var axis = b - a;
            var plane = new Plane(a, axis);
            var rings = new List<IList<Point3d>> { new[] { a } };
            foreach (var p in new[] { a, b })
                rings.Add(Enumerable.Range(0, segments).Select(i => 2 * Math.PI * i / segments)
                    .Select(t => p + plane.XAxis * (diameter / 2 * Math.Cos(t)) + plane.YAxis * (diameter / 2 * Math.Sin(t))).ToList());
            rings.Add(new[] { b });
            return MeshShapes.Loft(rings);
        }

        /// <summary>A round section of the diameter swept along a closed rail.</summary>
        public static Mesh Pipe(IList<Point3d> rail, double diameter, int segments = 12)
        {
            var rings = new List<IList<Point3d>>();
            for (int i = 0; i < rail.Count; i++)
            {
                var tangent = rail[(i + 1) % rail.Count] - rail[(i + rail.Count - 1) % rail.Count];
                tangent.Unitize();
                var outwards = Vector3d.CrossProduct(tangent, Vector3d.ZAxis);
                outwards.Unitize();
                rings.Add(Enumerable.Range(0, segments).Select(k => 2 * Math.PI * k / segments)
                    .Select(t => rail[i] + outwards * (diameter / 2 * Math.Cos(t)) + Vector3d.ZAxis * (diameter / 2 * Math.Sin(t))).ToList());
            }
            return MeshShapes.Loft(rings, true);
        }

        public static List<Point3d> Lift(IEnumerable<Point3d> ring, double z) => ring.Select(p => new Point3d(p.X, p.Y, z)).ToList();

        public static Brep ToBrep(Mesh local, Plane plane) => new Brep { Mesh = MeshShapes.Place(local, plane) };

        /// <summary>A plane in world coordinates for a local point and direction on the plane.</summary>
        public static Plane Frame(Plane plane, Point3d local, Vector3d localX)
        {
            var toWorld = Transform.PlaneToPlane(Plane.WorldXY, plane);
            var o = local; o.Transform(toWorld);
            var x = plane.XAxis * localX.X + plane.YAxis * localX.Y + plane.ZAxis * localX.Z;
            return new Plane(o, x, Vector3d.CrossProduct(plane.ZAxis, x));
        }
    }
}
