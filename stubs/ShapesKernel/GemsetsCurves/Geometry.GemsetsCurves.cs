// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shared helpers of the
// gemsets on curves and surfaces: how many gems fit along a curve and where, frames along a curve,
// sweeps of a section along frames, round prongs, gems placed on planes and the orientation mesh.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;

namespace ShapesKernel
{
    internal static class CurveRow
    {
        /// <summary>The gems of the size, the distance between them, that fit along the length (around it when closed).</summary>
        public static int Count(double length, double size, double distance, bool closed)
        {
            if (length <= 0 || size <= 0 || size + distance <= 0) return 0;
            return Math.Max(0, (int)Math.Floor((closed ? length : length + distance) / (size + distance) + 1e-9));
        }

        /// <summary>Arc-length positions of the gem centres: centred on the length, or evenly around a closed curve.</summary>
        public static List<double> Centres(double length, double size, double distance, bool closed, int count)
        {
            if (count <= 0) return new List<double>();
            if (closed) return Enumerable.Range(0, count).Select(i => length * i / count).ToList();
            double start = (length - (count * size + (count - 1) * distance)) / 2 + size / 2;
            return Enumerable.Range(0, count).Select(i => start + i * (size + distance)).ToList();
        }

        /// <summary>The vertices of the curve's polyline.</summary>
        public static List<Point3d> Vertices(Curve curve)
        {
            var polyline = curve.ToPolyline(0, 0, 0, 0);
            return Enumerable.Range(0, polyline.PointCount).Select(polyline.Point).ToList();
        }

        /// <summary>The part of the curve between two arc-length parameters (wrapping past the end of a closed curve when t1 &lt; t0).</summary>
        public static Curve Segment(Curve curve, double t0, double t1)
        {
            double length = curve.GetLength();
            if (t1 < t0 && curve.IsClosed) t1 += length;
            var ts = new List<double> { t0 };
            double along = 0;
            var pts = Vertices(curve);
            for (int lap = 0; lap < 2; lap++)
                for (int i = 1; i < pts.Count; i++)
                {
                    along += pts[i].DistanceTo(pts[i - 1]);
                    if (along > t0 && along < t1) ts.Add(along);
                }
            ts.Add(t1);
            return new PolylineCurve(ts.Select(t => curve.PointAt(t > length ? t - length : t)));
        }

        /// <summary>Up at a point: the orientation mesh's normal there, else the curve plane's normal, else world Z.</summary>
        public static Vector3d Up(Curve curve, Point3d point, Mesh orientation)
        {
            if (orientation != null && orientation.Faces.Count > 0) return MeshNormal(orientation, point);
            if (curve.TryGetPlane(out var plane, 1e-3)) { var n = plane.ZAxis; if (n * Vector3d.ZAxis < 0) n.Reverse(); return n; }
            return Vector3d.ZAxis;
        }

        /// <summary>The normal of the face nearest the point.</summary>
        public static Vector3d MeshNormal(Mesh mesh, Point3d point)
        {
            var hit = mesh.ClosestMeshPoint(point, 0);
            var f = mesh.Faces[hit.FaceIndex];
            Point3d P(int i) => new Point3d(mesh.Vertices[i].X, mesh.Vertices[i].Y, mesh.Vertices[i].Z);
            var n = Vector3d.CrossProduct(P(f.B) - P(f.A), P(f.C) - P(f.A));
            n.Unitize();
            return n;
        }

        /// <summary>The frame at the arc-length parameter: X along the curve, Z up (square to X).</summary>
        public static Plane Frame(Curve curve, double t, Mesh orientation)
        {
            var origin = curve.PointAt(t);
            var x = curve.TangentAt(t);
            var up = Up(curve, origin, orientation);
            var y = Vector3d.CrossProduct(up, x);
            if (!y.Unitize()) y = Vector3d.CrossProduct(Vector3d.XAxis, x);
            return new Plane(origin, x, y);
        }

        /// <summary>A closed section (X across, Y up, anticlockwise) swept through the frames, capped when open.</summary>
        public static Mesh Sweep(IList<Plane> frames, IList<Point3d> section, bool closed) =>
            Sweep(frames, frames.Select(f => section).ToList(), closed);

        /// <summary>A section per frame (equal point counts) swept through the frames, capped when open.</summary>
        public static Mesh Sweep(IList<Plane> frames, IList<IList<Point3d>> sections, bool closed)
        {
            var rings = frames.Select((f, i) => (IList<Point3d>)sections[i].Select(p => f.Origin + f.YAxis * p.X + f.ZAxis * p.Y).ToList()).ToList();
            if (!closed)
            {
                rings.Insert(0, new[] { MeshShapes.Centre(rings[0]) });
                rings.Add(new[] { MeshShapes.Centre(rings[rings.Count - 1]) });
            }
            return MeshShapes.Loft(rings, closed);
        }

        /// <summary>A round post along the plane's Z from z0 to z1, radius r0 at z0 and r1 at z1, closed at both ends.</summary>
        public static Mesh Cylinder(Plane plane, double r0, double r1, double z0, double z1)
        {
            var circle = MeshShapes.Outline(OutlineKind.Ellipse, 2, 2, 16);
            var mesh = MeshShapes.Loft(new IList<Point3d>[]
            {
                new[] { new Point3d(0, 0, z0) }, MeshShapes.Scale(circle, r0, r0, z0), MeshShapes.Scale(circle, r1, r1, z1), new[] { new Point3d(0, 0, z1) },
            });
            return MeshShapes.Place(mesh, plane);
        }

        /// <summary>Stacked outlines (x, y sizes and z per level) of a kind placed on the plane, closed top and bottom.</summary>
        public static Mesh Stack(OutlineKind kind, Plane plane, params (double x, double y, double z)[] levels)
        {
            var unit = MeshShapes.Outline(kind, 1, 1);
            var rings = new List<IList<Point3d>> { new[] { new Point3d(0, 0, levels[0].z) } };
            rings.AddRange(levels.Select(l => (IList<Point3d>)MeshShapes.Scale(unit, l.x, l.y, l.z)));
            rings.Add(new[] { new Point3d(0, 0, levels[levels.Length - 1].z) });
            if (levels[0].z > levels[levels.Length - 1].z) rings.Reverse();
            return MeshShapes.Place(MeshShapes.Loft(rings), plane);
        }

        /// <summary>A gem of the width (its length from the shape's proportion) with its girdle on the plane.</summary>
        public static GemObject Gem(GemShape shape, GemCompound compound, double size, Plane plane) =>
            Place(new GemGenerator().GetGemObject(shape, compound, size), plane);

        /// <summary>A gem of the three sizes with its girdle on the plane.</summary>
        public static GemObject Gem(GemShape shape, GemCompound compound, double x, double y, double z, Plane plane) =>
            Place(new GemGenerator().GetGemObject(shape, compound, x, y, z), plane);

        private static GemObject Place(GemObject gem, Plane plane)
        {
            gem.Plane = plane;
            gem.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, plane);
            return gem;
        }

        public static Brep Brep(Mesh mesh) => new Brep { Mesh = mesh };

        /// <summary>The plane moved along its own Z.</summary>
        public static Plane Lift(Plane plane, double z) => new Plane(plane.Origin + plane.ZAxis * z, plane.XAxis, plane.YAxis);

        /// <summary>One mesh of the orientation objects baked in the document, or null.</summary>
        public static Mesh DocumentMesh(Rhino.RhinoDoc doc, IEnumerable<Guid> ids)
        {
            if (doc == null || ids == null) return null;
            var mesh = new Mesh();
            foreach (var id in ids) if (doc.Objects.FindId(id)?.Geometry is Mesh m) mesh.Append(m);
            return mesh.Faces.Count > 0 ? mesh : null;
        }
    }
}
