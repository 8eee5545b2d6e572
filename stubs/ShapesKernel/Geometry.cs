// Stands in for the maker's jewelry geometry kernel (no registry serves it): the few shared mesh
// helpers every *Object builds with: outlines, lofts of stacked outlines, tubes, rings swept around a
// circle, and placing local geometry on a plane.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel
{
    internal enum OutlineKind { Ellipse, Cushion, Rectangle, Octagon, Marquise, Pear, Heart, Triangle, Trapezoid, Rhombus, Hexagon, Pentagon }

    internal static class MeshShapes
    {
        /// <summary>A closed outline in world XY centred on the origin, sizeX wide (X) and sizeY long (Y), anticlockwise, without the repeated end point.</summary>
        public static List<Point3d> Outline(OutlineKind kind, double sizeX, double sizeY, int segments = 32)
        {
            var unit = Unit(kind, segments);
            double area = 0;
            for (int i = 0; i < unit.Count; i++) area += unit[i].X * unit[(i + 1) % unit.Count].Y - unit[(i + 1) % unit.Count].X * unit[i].Y;
            if (area < 0) unit.Reverse();
            double minX = unit.Min(p => p.X), maxX = unit.Max(p => p.X), minY = unit.Min(p => p.Y), maxY = unit.Max(p => p.Y);
            return unit.Select(p => new Point3d((p.X - (minX + maxX) / 2) / (maxX - minX) * sizeX, (p.Y - (minY + maxY) / 2) / (maxY - minY) * sizeY, 0)).ToList();
        }

        private static List<Point3d> Unit(OutlineKind kind, int n)
        {
            IEnumerable<double> T() => Enumerable.Range(0, n).Select(i => 2 * Math.PI * i / n);
            List<Point3d> Poly(params double[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new Point3d(xy[2 * i], xy[2 * i + 1], 0)).ToList();
            switch (kind)
            {
                case OutlineKind.Cushion: return T().Select(t => new Point3d(Math.Sign(Math.Cos(t)) * Math.Sqrt(Math.Abs(Math.Cos(t))), Math.Sign(Math.Sin(t)) * Math.Sqrt(Math.Abs(Math.Sin(t))), 0)).ToList();
                case OutlineKind.Marquise: return T().Select(t => new Point3d(Math.Cos(t) * Math.Sqrt(1 - Math.Abs(Math.Sin(t))), Math.Sin(t), 0)).ToList();
                case OutlineKind.Pear: return T().Select(t => new Point3d(Math.Cos(t) * (Math.Sin(t) > 0 ? Math.Sqrt(1 - Math.Sin(t)) : 1), Math.Sin(t), 0)).ToList();
                case OutlineKind.Heart:
                    return T().Select(t => new Point3d(Math.Pow(Math.Sin(t), 3), (13 * Math.Cos(t) - 5 * Math.Cos(2 * t) - 2 * Math.Cos(3 * t) - Math.Cos(4 * t)) / 16, 0)).ToList();
                case OutlineKind.Rectangle: return Poly(1, -1, 1, 1, -1, 1, -1, -1);
                case OutlineKind.Octagon: return Poly(1, -0.7, 1, 0.7, 0.7, 1, -0.7, 1, -1, 0.7, -1, -0.7, -0.7, -1, 0.7, -1);
                case OutlineKind.Triangle: return Poly(1, -1, 0, 1, -1, -1);
                case OutlineKind.Trapezoid: return Poly(1, -1, 0.6, 1, -0.6, 1, -1, -1);
                case OutlineKind.Rhombus: return Poly(1, 0, 0, 1, -1, 0, 0, -1);
                case OutlineKind.Hexagon: return Poly(0.6, -1, 1, 0.4, 0.7, 1, -0.7, 1, -1, 0.4, -0.6, -1);
                case OutlineKind.Pentagon: return Poly(1, -1, 1, 0.3, 0, 1, -1, 0.3, -1, -1);
                default: return T().Select(t => new Point3d(Math.Cos(t), Math.Sin(t), 0)).ToList();
            }
        }

        /// <summary>The outline scaled about its centre (the origin) and lifted to z.</summary>
        public static List<Point3d> Scale(IEnumerable<Point3d> outline, double sx, double sy, double z) =>
            outline.Select(p => new Point3d(p.X * sx, p.Y * sy, z)).ToList();

        public static Point3d Centre(IList<Point3d> ring) =>
            new Point3d(ring.Average(p => p.X), ring.Average(p => p.Y), ring.Average(p => p.Z));

        /// <summary>Closed rings (equal point counts) joined one to the next by quads; a ring of one point is an apex joined by a fan.
        /// Rings running anticlockwise, stacked bottom to top, give outward faces. Periodic joins the last ring back to the first.</summary>
        public static Mesh Loft(IList<IList<Point3d>> rings, bool periodic = false)
        {
            var mesh = new Mesh();
            var start = new List<int>();
            foreach (var ring in rings)
            {
                start.Add(mesh.Vertices.Count);
                foreach (var p in ring) mesh.Vertices.Add(p.X, p.Y, p.Z);
            }
            int count = rings.Count;
            for (int k = 0; k < (periodic ? count : count - 1); k++)
            {
                int k2 = (k + 1) % count;
                int n = Math.Max(rings[k].Count, rings[k2].Count);
                for (int i = 0; i < n; i++)
                {
                    int i2 = (i + 1) % n;
                    if (rings[k].Count == 1) mesh.Faces.AddFace(start[k], start[k2] + i2, start[k2] + i);
                    else if (rings[k2].Count == 1) mesh.Faces.AddFace(start[k] + i, start[k] + i2, start[k2]);
                    else mesh.Faces.AddFace(start[k] + i, start[k] + i2, start[k2] + i2, start[k2] + i);
                }
            }
            return mesh;
        }

        /// <summary>The outline (centred on the origin) extruded from z0 up to z1, closed by a fan about the axis at each end.</summary>
        public static Mesh Prism(IList<Point3d> outline, double z0, double z1) =>
            Loft(new IList<Point3d>[] { new[] { new Point3d(0, 0, z0) }, Scale(outline, 1, 1, z0), Scale(outline, 1, 1, z1), new[] { new Point3d(0, 0, z1) } });

        /// <summary>A wall of the given thickness around the outline (outwards), from z0 up to z1, closed top and bottom.</summary>
        public static Mesh Tube(IList<Point3d> outline, double wall, double z0, double z1)
        {
            var outer = (PolylineCurve)new PolylineCurve(outline.Concat(new[] { outline[0] })).Offset(Plane.WorldXY, wall, 1e-6, CurveOffsetCornerStyle.Sharp)[0];
            var o = Enumerable.Range(0, outer.PointCount - 1).Select(outer.Point).ToList();
            return Loft(new[] { Lift(o, z0), Lift(o, z1), Lift(outline, z1), Lift(outline, z0) }, true);
        }

        /// <summary>A closed profile (X outwards from the circle, Y along its axis; anticlockwise gives outward faces) swept around a circle of the radius on the plane.</summary>
        public static Mesh Ring(IList<Point3d> profile, Plane plane, double radius, int segments = 64)
        {
            var rings = new List<IList<Point3d>>();
            for (int k = 0; k < segments; k++)
            {
                double a = -2 * Math.PI * k / segments;
                var radial = plane.XAxis * Math.Cos(a) + plane.YAxis * Math.Sin(a);
                rings.Add(profile.Select(p => plane.Origin + radial * (radius + p.X) + plane.ZAxis * p.Y).ToList());
            }
            return Loft(rings, true);
        }

        /// <summary>A plane on the circle of the radius around frame's Y axis (the finger axis), at the angle from frame's Z axis: Z points outwards, Y along the axis.</summary>
        public static Plane OnCircle(Plane frame, double radius, double angle)
        {
            var outwards = frame.ZAxis * Math.Cos(angle) + frame.XAxis * Math.Sin(angle);
            return new Plane(frame.Origin + outwards * radius, Vector3d.CrossProduct(frame.YAxis, outwards), frame.YAxis);
        }

        /// <summary>Moves local world-XY geometry onto the plane.</summary>
        public static T Place<T>(T geometry, Plane plane) where T : GeometryBase
        {
            geometry.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            return geometry;
        }

        private static List<Point3d> Lift(IEnumerable<Point3d> ring, double z) => ring.Select(p => new Point3d(p.X, p.Y, z)).ToList();
    }
}
