// Stands in for the maker's jewelry geometry kernel (no registry serves it): the mesh helpers the
// accessories share beside MeshShapes: a closed section from a catalog profile, outlines resampled
// to a point count, prisms, and pipes along a path.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel
{
    internal static class AccessoryShapes
    {
        /// <summary>The profile's left half (from the top on the axis, down the left) mirrored into a closed outline, width by height,
        /// centred on the origin, anticlockwise. A quarter (a half that ends off the axis) is first mirrored about its bottom.
        /// Null when the asset has fewer than two points.</summary>
        public static List<Point3d> Section(Asset asset, double width, double height, bool quarter)
        {
            var half = (asset?.Parameters ?? new Point2DShape[0]).Select(p => new Point3d(p.X, p.Y, 0)).ToList();
            if (half.Count < 2) return null;
            if (quarter && Math.Abs(half[half.Count - 1].X) > 1e-9)
            {
                double bottom = half[half.Count - 1].Y;
                half.AddRange(half.Take(half.Count - 1).Reverse().Select(p => new Point3d(p.X, 2 * bottom - p.Y, 0)));
            }
            var right = asset.RightHalfPoints()?.Select(p => new Point3d(p.X, p.Y, 0)).Reverse()
                ?? half.AsEnumerable().Reverse().Select(p => new Point3d(-p.X, p.Y, 0));
            var outline = new List<Point3d>();
            foreach (var p in half.Concat(right))
                if (outline.Count == 0 || outline[outline.Count - 1].DistanceTo(p) > 1e-9) outline.Add(p);
            while (outline.Count > 1 && outline[0].DistanceTo(outline[outline.Count - 1]) <= 1e-9) outline.RemoveAt(outline.Count - 1);
            if (outline.Count < 3 || Area(outline) == 0) return null;
            if (Area(outline) < 0) outline.Reverse();
            double minX = outline.Min(p => p.X), maxX = outline.Max(p => p.X), minY = outline.Min(p => p.Y), maxY = outline.Max(p => p.Y);
            return outline.Select(p => new Point3d((p.X - (minX + maxX) / 2) / (maxX - minX) * width, (p.Y - (minY + maxY) / 2) / (maxY - minY) * height, 0)).ToList();
        }

        private static double Area(IList<Point3d> ring)
        {
            double area = 0;
            for (int i = 0; i < ring.Count; i++) area += ring[i].X * ring[(i + 1) % ring.Count].Y - ring[(i + 1) % ring.Count].X * ring[i].Y;
            return area / 2;
        }

        /// <summary>n points evenly spaced along the closed outline's perimeter, from its first point.</summary>
        public static List<Point3d> Resample(IList<Point3d> ring, int n)
        {
            var closed = new PolylineCurve(ring.Concat(new[] { ring[0] }));
            double length = closed.GetLength();
            return Enumerable.Range(0, n).Select(i => closed.PointAt(length * i / n)).ToList();
        }

        /// <summary>The outline extruded from z0 up to z1 and closed by a fan at each end.</summary>
        public static Mesh Prism(IList<Point3d> outline, double z0, double z1)
        {
            var bottom = MeshShapes.Scale(outline, 1, 1, z0);
            var top = MeshShapes.Scale(outline, 1, 1, z1);
            return MeshShapes.Loft(new IList<Point3d>[] { new[] { MeshShapes.Centre(bottom) }, bottom, top, new[] { MeshShapes.Centre(top) } });
        }

        /// <summary>Frames along the path (origin, X, Y; the tangent is X x Y), carried point to point without twist;
        /// on a closed path the twist left at the end is spread back along it.</summary>
        public static List<Plane> Frames(IList<Point3d> path, bool closed)
        {
            int n = path.Count;
            Vector3d Tangent(int k)
            {
                var t = closed ? path[(k + 1) % n] - path[(k - 1 + n) % n] : path[Math.Min(k + 1, n - 1)] - path[Math.Max(k - 1, 0)];
                t.Unitize();
                return t;
            }
            var tangents = Enumerable.Range(0, n).Select(Tangent).ToList();
            var x = Vector3d.CrossProduct(tangents[0], Math.Abs(tangents[0].Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis);
            x.Unitize();
            var xs = new List<Vector3d>();
            for (int k = 0; k < n; k++)
            {
                x = x - tangents[k] * (x * tangents[k]);
                x.Unitize();
                xs.Add(x);
            }
            double twist = 0;
            if (closed)
            {
                var back = xs[n - 1] - tangents[0] * (xs[n - 1] * tangents[0]);
                back.Unitize();
                twist = Math.Atan2(Vector3d.CrossProduct(back, xs[0]) * tangents[0], back * xs[0]);
            }
            return Enumerable.Range(0, n).Select(k =>
            {
                double a = twist * k / n;
                var xk = xs[k] * Math.Cos(a) + Vector3d.CrossProduct(tangents[k], xs[k]) * Math.Sin(a);
                return new Plane(path[k], xk, Vector3d.CrossProduct(tangents[k], xk));
            }).ToList();
        }

        /// <summary>A round tube of the radius along the path: closed into a ring on a closed path, capped at both ends otherwise.</summary>
        public static Mesh Pipe(IList<Point3d> path, double radius, bool closed, int sides = 12)
        {
            var rings = Frames(path, closed).Select(f => (IList<Point3d>)Enumerable.Range(0, sides)
                .Select(j => f.Origin + f.XAxis * (radius * Math.Cos(2 * Math.PI * j / sides)) + f.YAxis * (radius * Math.Sin(2 * Math.PI * j / sides))).ToList()).ToList();
            if (!closed)
            {
                rings.Insert(0, new[] { path[0] });
                rings.Add(new[] { path[path.Count - 1] });
            }
            return MeshShapes.Loft(rings, closed);
        }
    }
}
