// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shared sprue geometry.
// Rods (cylinders and cones, elliptical sections allowed), balls, wires along points, mirrored
// contacts, and copies hung on slots with their collisions tested on their boxes.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    internal static class SprueShapes
    {
        private const int Around = 12;

        public static Mesh Rod(Point3d a, Point3d b, double da, double db) => Rod(a, b, da / 2, da / 2, db / 2, db / 2);

        // A closed rod from a to b; rx lies across the rod and level, ry across it the other way.
        public static Mesh Rod(Point3d a, Point3d b, double rxa, double rya, double rxb, double ryb)
        {
            var d = b - a;
            var u = Vector3d.CrossProduct(d, Vector3d.ZAxis);
            if (!u.Unitize()) u = Vector3d.XAxis;
            var v = Vector3d.CrossProduct(d, u);
            v.Unitize();
            var m = new Mesh();
            foreach (var (p, rx, ry) in new[] { (a, rxa, rya), (b, rxb, ryb) })
                for (int i = 0; i < Around; i++)
                {
                    double t = 2 * Math.PI * i / Around;
                    m.Vertices.Add(p + u * (rx * Math.Cos(t)) + v * (ry * Math.Sin(t)));
                }
            int ca = m.Vertices.Add(a), cb = m.Vertices.Add(b);
            for (int i = 0; i < Around; i++)
            {
                int j = (i + 1) % Around;
                m.Faces.AddFace(i, j, Around + j, Around + i);
                m.Faces.AddFace(ca, j, i);
                m.Faces.AddFace(cb, Around + i, Around + j);
            }
            return m;
        }

        public static Mesh Ball(Point3d c, double d) => Mesh.CreateFromSphere(new Sphere(c, d / 2), Around, Around / 2);

        // One mesh of rods through the points.
        public static Mesh Wire(IList<Point3d> points, double d)
        {
            var m = new Mesh();
            for (int i = 0; i + 1 < points.Count; i++) m.Append(Rod(points[i], points[i + 1], d, d));
            return m;
        }

        public static Point3d At(Point3d p, double dx, double dy, double dz) => new Point3d(p.X + dx, p.Y + dy, p.Z + dz);

        // X mirrors across the plane through c normal to X, Y normal to Y, QUAD both; a point on a
        // mirror plane is not doubled.
        public static Point3d[] Mirror(IEnumerable<Point3d> contacts, Point3d c, SprueSymmetryMode mode)
        {
            var points = contacts.ToList();
            if (mode == SprueSymmetryMode.X || mode == SprueSymmetryMode.QUAD)
                points.AddRange(points.Select(p => new Point3d(2 * c.X - p.X, p.Y, p.Z)).ToList());
            if (mode == SprueSymmetryMode.Y || mode == SprueSymmetryMode.QUAD)
                points.AddRange(points.Select(p => new Point3d(p.X, 2 * c.Y - p.Y, p.Z)).ToList());
            return points.Distinct().ToArray();
        }

        // Points along a polyline every `step` of length, from its start; none past its end.
        public static List<(Point3d At, Vector3d Out)> Along(IList<Point3d> path, double step, int count, Point3d axis)
        {
            var slots = new List<(Point3d, Vector3d)>();
            double next = 0, walked = 0;
            for (int i = 0; i + 1 < path.Count && slots.Count < count; i++)
            {
                double l = (path[i + 1] - path[i]).Length;
                while (next <= walked + l && slots.Count < count && l > 0)
                {
                    var p = path[i] + (path[i + 1] - path[i]) * ((next - walked) / l);
                    slots.Add((p, new Vector3d(p.X - axis.X, p.Y - axis.Y, 0)));
                    next += Math.Max(step, 1e-6);
                }
                walked += l;
            }
            return slots;
        }

        // Copies of each element fill the slots in order. Each gets a connector from its slot, leaving
        // outwards, tilted up by the connector angle and turned by the rotation; the copy is moved so
        // its anchor sits ConnectorInside before the connector's end. Copies whose boxes (grown by
        // half their clearance each) overlap are flagged.
        public static void Hang(SprueInstanceResult result, IList<SpruePieceElement> elements,
            IList<(Point3d At, Vector3d Out)> slots, List<Mesh> structure)
        {
            var sources = new List<Mesh>();
            var xforms = new List<Transform>();
            var boxes = new List<BoundingBox>();
            int s = 0;
            foreach (var e in elements ?? new List<SpruePieceElement>())
                for (int c = 0; c < e.Copies && s < slots.Count; c++, s++)
                {
                    var (at, radial) = slots[s];
                    if (!radial.Unitize()) radial = Vector3d.XAxis;
                    double rot = e.ConnectorRotation * Math.PI / 180, tilt = e.ConnectorAngle * Math.PI / 180;
                    var turned = new Vector3d(radial.X * Math.Cos(rot) - radial.Y * Math.Sin(rot), radial.X * Math.Sin(rot) + radial.Y * Math.Cos(rot), 0);
                    var dir = turned * Math.Cos(tilt) + Vector3d.ZAxis * Math.Sin(tilt);
                    var end = at + dir * e.ConnectorLength;
                    structure.Add(Rod(at, end, e.ConnectorDiameter, e.ConnectorDiameter));
                    var xform = Transform.Translation((end - dir * e.ConnectorInside) - e.AnchorOrDefault());
                    var box = (e.CollisionMesh ?? e.Mesh).GetBoundingBox(true);
                    var grow = new Vector3d(e.ClearanceMargin / 2, e.ClearanceMargin / 2, e.ClearanceMargin / 2);
                    sources.Add(e.Mesh);
                    xforms.Add(xform);
                    boxes.Add(new BoundingBox(xform * box.Min - grow, xform * box.Max + grow));
                }
            result.Meshes = structure.ToArray();
            result.InstanceSources = sources.ToArray();
            result.InstanceXforms = xforms.ToArray();
            result.InstanceCollisions = boxes.Select((b, i) => boxes.Where((o, j) => j != i && Overlap(b, o)).Any()).ToArray();
        }

        private static bool Overlap(BoundingBox a, BoundingBox b) =>
            a.Min.X < b.Max.X && b.Min.X < a.Max.X && a.Min.Y < b.Max.Y && b.Min.Y < a.Max.Y && a.Min.Z < b.Max.Z && b.Min.Z < a.Max.Z;
    }
}
