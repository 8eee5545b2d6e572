// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shank helpers built on
// MeshShapes: a band around the finger whose section follows the angle, rows of gems on it, seats and slabs.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;

namespace ShapesKernel
{
    internal static partial class ShankShapes
    {
        /// <summary>A band around the frame's Y axis (the finger) of the inner diameter. section(t) gives (width along the finger,
        /// height outwards) with t = 0 at the top (frame Z) and 1 at the bottom; an opening (radians) leaves the top open.</summary>
        public static Brep Band(Plane frame, double diameter, Func<double, (double width, double height)> section, double opening = 0, int segments = 64)
        {
            double r = diameter / 2, gap = Math.Max(0, Math.Min(opening, 1.9 * Math.PI));
            var rings = new List<IList<Point3d>>();
            int count = gap > 0 ? segments + 1 : segments;
            for (int k = 0; k < count; k++)
            {
                double a = -(gap / 2 + (2 * Math.PI - gap) * k / segments);
                double t = Math.Abs(Math.IEEERemainder(a, 2 * Math.PI)) / Math.PI;
                var (w, h) = section(t);
                var outwards = frame.ZAxis * Math.Cos(a) + frame.XAxis * Math.Sin(a);
                rings.Add(new[] { (0.0, -w / 2), (h, -w / 2), (h, w / 2), (0.0, w / 2) }
                    .Select(p => frame.Origin + outwards * (r + p.Item1) + frame.YAxis * p.Item2).ToList());
            }
            return Brep.CreateFromMesh(MeshShapes.Loft(rings, gap <= 0), true);
        }

        /// <summary>The angle (radians) a classic band's opening leaves at the top of the finger circle of the diameter: its CUT or STRANGLE length, else 0.</summary>
        public static double ClassicGap(Models.ClassicAdvanced advanced, double diameter)
        {
            string opening = (advanced?.OpeningType ?? "NONE").Trim().ToUpperInvariant();
            return opening == "CUT" ? advanced.CutLength / (diameter / 2) : opening == "STRANGLE" ? advanced.StrangleOpening / (diameter / 2) : 0;
        }

        /// <summary>Linear interpolation between the stations (t ascending).</summary>
        public static double Lerp(IList<(double t, double v)> stations, double t)
        {
            if (stations.Count == 0) return 0;
            if (t <= stations[0].t) return stations[0].v;
            for (int i = 1; i < stations.Count; i++)
                if (t <= stations[i].t)
                {
                    double span = stations[i].t - stations[i - 1].t;
                    return span <= 0 ? stations[i].v : stations[i - 1].v + (stations[i].v - stations[i - 1].v) * (t - stations[i - 1].t) / span;
                }
            return stations[stations.Count - 1].v;
        }

        /// <summary>Angles (radians from the top) of a row of equal gems centred on the top: by count, or as many as the angle
        /// (degrees) holds; neighbours sit the gem size plus the minimum distance apart on the circle of the radius.</summary>
        public static List<double> Angles(double radius, double size, double minDistance, bool byCount, int count, double angle)
        {
            double pitch = (size + Math.Max(0, minDistance)) / radius;
            if (radius <= 0 || size <= 0 || pitch <= 0) return new List<double>();
            int n = byCount ? Math.Max(0, count) : (int)Math.Floor(angle * Math.PI / 180 / pitch + 1e-9) + 1;
            n = Math.Min(n, (int)Math.Floor(2 * Math.PI / pitch));
            return Enumerable.Range(0, n).Select(i => (i - (n - 1) / 2.0) * pitch).ToList();
        }

        /// <summary>Gems of the shape and size on the circle of the radius around the frame's Y axis at the angles, moved along the finger by y.</summary>
        public static GemObject[] Row(Plane frame, double radius, string shape, IList<double> sizes, IList<double> angles, double y = 0) =>
            Row(frame, radius, Shape(shape), GemCompound.Diamond, sizes, angles, y);

        /// <summary>Gems of the shape, compound and sizes (the last repeated) seated on the circle of the radius around the frame's Y axis at the angles, moved along the finger by y.</summary>
        public static GemObject[] Row(Plane frame, double radius, GemShape shape, GemCompound compound, IList<double> sizes, IList<double> angles, double y = 0) =>
            angles.Select((a, i) =>
            {
                var plane = MeshShapes.OnCircle(frame, radius, a);
                plane.Origin += frame.YAxis * y;
                return CurveRow.Gem(shape, compound, sizes[Math.Min(i, sizes.Count - 1)], plane);
            }).ToArray();

        /// <summary>Gems per side of a row split at the top: exactly the count (COUNT), or half of what the angle (degrees) holds.</summary>
        public static int PerSide(double radius, double size, double minDistance, bool byCount, int count, double angle) =>
            byCount ? Math.Max(0, count) : Angles(radius, size, minDistance, false, 0, angle).Count / 2;

        /// <summary>Gems of the sizes on both sides of the top: each side laid from the start angle (radians) outwards, gap apart.</summary>
        public static GemObject[] Sides(Plane frame, double radius, string shape, IList<double> sizes, double gap, double start) =>
            Row(frame, radius, shape, sizes.Concat(sizes).ToList(), Chain(radius, sizes, gap, start, 1).Concat(Chain(radius, sizes, gap, -start, -1)).ToList());

        /// <summary>Angles of gems of the sizes laid one after the other (gap apart) from the start angle, going one way (sign).</summary>
        public static List<double> Chain(double radius, IList<double> sizes, double gap, double start, int sign)
        {
            var angles = new List<double>();
            double at = start;
            for (int i = 0; i < sizes.Count; i++)
            {
                at += sign * ((i == 0 ? 0 : sizes[i - 1] / 2) + sizes[i] / 2 + (i == 0 ? 0 : gap)) / radius;
                angles.Add(at);
            }
            return angles;
        }

        public static GemShape Shape(string name) =>
            Enum.TryParse((name ?? string.Empty).Replace("_", string.Empty), true, out GemShape shape) ? shape : GemShape.Round;

        /// <summary>A seat around each gem: a wall of the thickness from the girdle down by the depth, on the gem's plane.</summary>
        public static Brep[] Seats(IEnumerable<GemObject> gems, double wall, double depth) =>
            gems.Select(g => Brep.CreateFromMesh(MeshShapes.Place(MeshShapes.Tube(MeshShapes.Outline(OutlineKind.Ellipse, g.Gem.SizeX, g.Gem.SizeY), Math.Max(0.05, wall), -Math.Max(0.05, depth), 0), g.Plane), true)).ToArray();

        /// <summary>A closed block sx by sy (frame X, Y) between z0 and z1 above the frame.</summary>
        public static Brep Slab(Plane frame, double sx, double sy, double z0, double z1)
        {
            var mesh = MeshShapes.Prism(MeshShapes.Outline(OutlineKind.Rectangle, sx, sy, 4), z0, z1);
            return Brep.CreateFromMesh(MeshShapes.Place(mesh, frame), true);
        }

        /// <summary>The finger circle of the diameter around the frame's Y axis, starting at the top.</summary>
        public static Curve FingerCircle(Plane frame, double diameter, int segments = 64) =>
            new PolylineCurve(Enumerable.Range(0, segments + 1).Select(k => frame.Origin + (frame.ZAxis * Math.Cos(2 * Math.PI * k / segments) + frame.XAxis * Math.Sin(2 * Math.PI * k / segments)) * (diameter / 2)));
    }
}
