// Stands in for the maker's jewelry geometry kernel (no registry serves it): the band helpers the
// shank tools build with. A band goes around the finger axis (the ring plane's Y axis), its top on
// the plane's Z axis; an angle runs from the top (0) towards the plane's X axis. A section gives, per
// point, X the distance from the finger axis and Y the place along it.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel
{
    internal static class BandShapes
    {
        public static Vector3d Radial(Plane plane, double angle) => plane.ZAxis * Math.Cos(angle) + plane.XAxis * Math.Sin(angle);

        /// <summary>Sections (anticlockwise, equal point counts) swept once around the finger axis: a closed band facing outwards.</summary>
        public static Mesh Sweep(Plane plane, Func<double, IList<Point3d>> sectionAt, int segments)
        {
            var rings = new List<IList<Point3d>>();
            for (int k = 0; k < segments; k++)
                rings.Add(Place(plane, 2 * Math.PI * k / segments, sectionAt(2 * Math.PI * k / segments)));
            return Outwards(MeshShapes.Loft(rings, true), true);
        }

        /// <summary>The sections over the arc of span radians centred on the top, capped at both ends (the whole band at 2 pi).</summary>
        public static Mesh SweepArc(Plane plane, Func<double, IList<Point3d>> sectionAt, double span, int segments)
        {
            if (span >= 2 * Math.PI - 1e-9) return Sweep(plane, sectionAt, segments);
            int count = Math.Max(2, (int)Math.Ceiling(segments * span / (2 * Math.PI)) + 1);
            var rings = new List<IList<Point3d>>();
            for (int k = 0; k < count; k++)
            {
                double a = -span / 2 + span * k / (count - 1);
                rings.Add(Place(plane, a, sectionAt(a)));
            }
            rings.Insert(0, new[] { MeshShapes.Centre(rings[0]) });
            rings.Add(new[] { MeshShapes.Centre(rings[rings.Count - 1]) });
            return Outwards(MeshShapes.Loft(rings), true);
        }

        public static Mesh Outwards(Mesh mesh, bool outwards)
        {
            if (mesh.Volume() < 0 == outwards) mesh.Flip(true, true, true);
            return mesh;
        }

        private static List<Point3d> Place(Plane plane, double angle, IEnumerable<Point3d> section)
        {
            var radial = Radial(plane, angle);
            return section.Select(p => plane.Origin + radial * p.X + plane.YAxis * p.Y).ToList();
        }

        /// <summary>A rectangle from r0 to r1 out from the axis, w wide along it around shift: inner-left, outer-left, outer-right, inner-right.</summary>
        public static List<Point3d> Rect(double r0, double r1, double w, double shift) => new List<Point3d>
        {
            new Point3d(r0, shift - w / 2, 0), new Point3d(r1, shift - w / 2, 0), new Point3d(r1, shift + w / 2, 0), new Point3d(r0, shift + w / 2, 0),
        };

        /// <summary>The polygon scaled by s about the centre of its points.</summary>
        public static List<Point3d> Shrink(IList<Point3d> polygon, double s)
        {
            var c = MeshShapes.Centre(polygon);
            return polygon.Select(p => c + (p - c) * s).ToList();
        }

        /// <summary>Each corner of the closed polygon rounded by its radius with an arc of four segments (five points; one for
        /// radius 0). False when an arc would take more than half of a side; the corners then stay sharp.</summary>
        public static bool Round(IList<Point3d> polygon, IList<double> radii, out List<Point3d> rounded)
        {
            rounded = new List<Point3d>();
            bool ok = true;
            int n = polygon.Count;
            for (int i = 0; i < n; i++)
            {
                Point3d p = polygon[i], a = polygon[(i + n - 1) % n], b = polygon[(i + 1) % n];
                if (radii[i] <= 0) { rounded.Add(p); continue; }
                Vector3d u = a - p, v = b - p;
                double la = u.Length, lb = v.Length;
                u.Unitize(); v.Unitize();
                double half = Math.Acos(Math.Max(-1, Math.Min(1, u * v))) / 2;
                double r = radii[i], t = half > 1e-9 && half < Math.PI / 2 - 1e-9 ? r / Math.Tan(half) : 0;
                if (t > la / 2 + 1e-9 || t > lb / 2 + 1e-9) { ok = false; t = 0; }
                Point3d t1 = p + u * t, t2 = p + v * t;
                var bisector = u + v;
                bisector.Unitize();
                var centre = p + bisector * (t > 0 ? r / Math.Sin(half) : 0);
                for (int k = 0; k <= 4; k++)
                {
                    if (t == 0) { rounded.Add(p); continue; }
                    var d = (t1 - centre) * (1 - k / 4.0) + (t2 - centre) * (k / 4.0);
                    d.Unitize();
                    rounded.Add(centre + d * r);
                }
            }
            if (!ok) rounded = polygon.ToList();
            return ok;
        }

        /// <summary>A front silhouette from an asset's left half (X from -1 to 0, Y from 0 bottom to 1 top), mirrored,
        /// clearing a finger of radius r by the top, side and bottom lengths; X across, Y up.</summary>
        public static List<Point3d> Silhouette(Asset asset, double r, double top, double side, double bottom)
        {
            var half = (asset?.Parameters ?? new Point2DShape[0]).Select(p => new Point3d(-Math.Abs(p.X) * (r + side), -(r + bottom) + p.Y * (2 * r + top + bottom), 0)).ToList();
            if (half.Count < 2) return null;
            var mirrored = Enumerable.Reverse(half).Select(p => new Point3d(-p.X, p.Y, 0)).Where(p => Math.Abs(p.X) > 1e-9);
            return half.Concat(mirrored).ToList();
        }

        /// <summary>How far from the origin the ray at the angle (from +Y towards +X) leaves the closed outline; NaN when it misses.</summary>
        public static double Reach(IList<Point3d> outline, double angle)
        {
            double dx = Math.Sin(angle), dy = Math.Cos(angle), best = double.NaN;
            for (int i = 0; i < outline.Count; i++)
            {
                Point3d a = outline[i], b = outline[(i + 1) % outline.Count];
                double ex = b.X - a.X, ey = b.Y - a.Y, det = ex * dy - ey * dx;
                if (Math.Abs(det) < 1e-12) continue;
                double t = (ex * a.Y - ey * a.X) / det, s = (dx * a.Y - dy * a.X) / det;
                if (s < -1e-9 || s > 1 + 1e-9 || t <= 0) continue;
                if (double.IsNaN(best) || t > best) best = t;
            }
            return best;
        }

        /// <summary>A side curve asset's |X| at height h (its Y, 0 to 1), between its points; h itself without one.</summary>
        public static double Lateral(Asset asset, double h)
        {
            var pts = (asset?.Parameters ?? new Point2DShape[0]).OrderBy(p => p.Y).ToList();
            if (pts.Count < 2 || pts[pts.Count - 1].Y - pts[0].Y <= 0) return h;
            double y = pts[0].Y + h * (pts[pts.Count - 1].Y - pts[0].Y);
            for (int i = 1; i < pts.Count; i++)
                if (y <= pts[i].Y || i == pts.Count - 1)
                {
                    double f = pts[i].Y > pts[i - 1].Y ? (y - pts[i - 1].Y) / (pts[i].Y - pts[i - 1].Y) : 0;
                    return Math.Abs(pts[i - 1].X + (pts[i].X - pts[i - 1].X) * Math.Max(0, Math.Min(1, f)));
                }
            return h;
        }

        /// <summary>A closed curve through the points of the front view (X across, Y up) on the ring plane.</summary>
        public static NurbsCurve FrontCurve(Plane plane, IEnumerable<Point3d> outline)
        {
            var pts = outline.Select(p => plane.Origin + plane.XAxis * p.X + plane.ZAxis * p.Y).ToList();
            pts.Add(pts[0]);
            return new NurbsCurve(pts);
        }

        public static double Lerp(double a, double b, double t) => a + (b - a) * t;
    }
}
