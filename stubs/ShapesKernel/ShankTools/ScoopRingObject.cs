// Stands in for the maker's jewelry geometry kernel (no registry serves it): the scoop. The chosen
// faces within the scooped span (central angle plus a transition at each end, measured around the
// finger axis from the top, so the span centred on 0.5 is the bottom of the ring as the component's
// input says; the rail gives the axis' centre) are pushed out from the axis until Thickness of metal
// is left behind them (less in the transitions); the ring keeps its other faces. The removed part
// is the slab between the faces before and after, the liner a slab of the liner thickness on the
// scooped side (on the original side when swapped), and the curves are the outlines of the scooped
// region before (inner) and after (outer).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class ScoopRingObject
    {
        private readonly ScoopRing _scoop;
        private readonly Plane _plane;
        public ScoopRingObject(ScoopRing scoop, Plane plane) { _scoop = scoop; _plane = plane; }

        public Curve Rail { get; set; }
        public Brep Original { get; set; }
        public Brep ToRemove { get; set; }
        public Brep ToKeep { get; set; }

        public bool HasSelection => Original != null && ToRemove != null && ToKeep != null && ToRemove.Faces.Count > 0 && ToKeep.Faces.Count > 0;

        public bool Compute(Interval transition, Interval transitionNegative, Interval angle,
            ref Brep ring, ref Brep[] liner, ref Brep removed, ref List<NurbsCurve> innerCurves, ref List<NurbsCurve> outerCurves)
        {
            if (!HasSelection) return false;
            var mesh = Original.Mesh;
            var centre = Rail != null ? Rail.GetBoundingBox(true).Center : _plane.Origin;

            // Where a point sits around the axis (0 the top, 0.5 the bottom) and away from it.
            Vector3d Out(Point3d p) { var v = p - centre; return v + _plane.YAxis * -(v * _plane.YAxis); }
            double Around(Point3d p)
            {
                var v = Out(p);
                double a = Math.Atan2(v * _plane.XAxis, v * _plane.ZAxis);
                return (a < 0 ? a + 2 * Math.PI : a) / (2 * Math.PI);
            }
            double Depth(double s)
            {
                if (s >= angle.Min && s <= angle.Max) return 1;
                foreach (var (from, to) in new[] { (transition.T0, transition.T1), (transitionNegative.T1, transitionNegative.T0) })
                    if (s >= Math.Min(from, to) && s <= Math.Max(from, to) && to != from)
                        return Math.Pow((s - from) / (to - from), 1 + Math.Max(_scoop.TransitionInset, 0));
                return 0;
            }

            var chosen = new HashSet<Point3d>(ToRemove.Mesh.Faces.Select(f => Round(ToRemove.Mesh, f)));
            var region = Enumerable.Range(0, mesh.Faces.Count)
                .Where(i => chosen.Contains(Round(mesh, mesh.Faces[i])) && Depth(Around(FaceCentre(mesh, mesh.Faces[i]))) > 0).ToList();
            if (region.Count == 0) return false;

            // Each vertex of the region moves out until Thickness of metal is left (the metal reaching
            // furthest out at the angle nearest to it).
            var kept = ToKeep.Mesh.Vertices.Select(v => new Point3d(v.X, v.Y, v.Z)).ToList();
            var moved = new Dictionary<int, Point3d>();
            foreach (int vi in region.SelectMany(i => Corners(mesh.Faces[i])).Distinct())
            {
                var p = new Point3d(mesh.Vertices[vi].X, mesh.Vertices[vi].Y, mesh.Vertices[vi].Z);
                var dir = Out(p);
                double r = dir.Length, s = Around(p);
                dir.Unitize();
                double nearest = kept.Select(q => Math.Abs(Around(q) - s)).DefaultIfEmpty(0).Min();
                double reach = kept.Where(q => Math.Abs(Around(q) - s) <= nearest + 1.0 / 720).Select(q => Out(q).Length).DefaultIfEmpty(r).Max();
                moved[vi] = p + dir * (Math.Max(0, reach - r - _scoop.Thickness) * Depth(s));
            }

            var result = mesh.DuplicateMesh();
            foreach (var kv in moved) result.Vertices[kv.Key] = new Point3f((float)kv.Value.X, (float)kv.Value.Y, (float)kv.Value.Z);
            ring = new Brep { Mesh = result };

            Point3d Before(int vi) => new Point3d(mesh.Vertices[vi].X, mesh.Vertices[vi].Y, mesh.Vertices[vi].Z);
            Point3d After(int vi) => moved[vi];
            Point3d Towards(int vi, double d) { var dir = Out(After(vi)); dir.Unitize(); return After(vi) + dir * d; }
            removed = new Brep { Mesh = Slab(mesh, region, Before, After) };
            liner = _scoop.LinerEnabled
                ? new[] { new Brep { Mesh = _scoop.LinerSwap ? Slab(mesh, region, Before, vi => { var dir = Out(Before(vi)); dir.Unitize(); return Before(vi) + dir * -_scoop.LinearThickness; })
                                                              : Slab(mesh, region, vi => Towards(vi, -_scoop.LinearThickness), After) } }
                : new Brep[0];
            innerCurves = Loops(mesh, region).Select(l => new NurbsCurve(l.Select(Before))).ToList();
            outerCurves = Loops(mesh, region).Select(l => new NurbsCurve(l.Select(After))).ToList();
            return true;
        }

        private static int[] Corners(MeshFace f) => f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D };

        private static Point3d FaceCentre(Mesh m, MeshFace f)
        {
            var c = Corners(f);
            return new Point3d(c.Average(i => m.Vertices[i].X), c.Average(i => m.Vertices[i].Y), c.Average(i => m.Vertices[i].Z));
        }

        private static Point3d Round(Mesh m, MeshFace f) { var c = FaceCentre(m, f); return new Point3d(Math.Round(c.X, 5), Math.Round(c.Y, 5), Math.Round(c.Z, 5)); }

        /// <summary>The closed slab between the region's faces at "lower" (as they face) and at "upper" (turned round), walled along its outline.</summary>
        private static Mesh Slab(Mesh mesh, List<int> region, Func<int, Point3d> lower, Func<int, Point3d> upper)
        {
            var slab = new Mesh();
            var lo = new Dictionary<int, int>();
            var hi = new Dictionary<int, int>();
            int Lo(int vi) => lo.TryGetValue(vi, out int k) ? k : lo[vi] = slab.Vertices.Add(lower(vi));
            int Hi(int vi) => hi.TryGetValue(vi, out int k) ? k : hi[vi] = slab.Vertices.Add(upper(vi));
            foreach (int i in region)
            {
                var c = Corners(mesh.Faces[i]);
                if (c.Length == 3) { slab.Faces.AddFace(Lo(c[0]), Lo(c[1]), Lo(c[2])); slab.Faces.AddFace(Hi(c[0]), Hi(c[2]), Hi(c[1])); }
                else { slab.Faces.AddFace(Lo(c[0]), Lo(c[1]), Lo(c[2]), Lo(c[3])); slab.Faces.AddFace(Hi(c[0]), Hi(c[3]), Hi(c[2]), Hi(c[1])); }
            }
            foreach (var (a, b) in Boundary(mesh, region)) slab.Faces.AddFace(Lo(b), Lo(a), Hi(a), Hi(b));
            return slab;
        }

        /// <summary>The region's edges that no other face of it shares, in face order.</summary>
        private static List<(int, int)> Boundary(Mesh mesh, List<int> region)
        {
            var edges = region.SelectMany(i => { var c = Corners(mesh.Faces[i]); return c.Select((v, k) => (v, c[(k + 1) % c.Length])); }).ToList();
            var set = new HashSet<(int, int)>(edges);
            return edges.Where(e => !set.Contains((e.Item2, e.Item1))).ToList();
        }

        /// <summary>The boundary edges chained into closed loops of vertex indices (the first repeated at the end).</summary>
        private static List<List<int>> Loops(Mesh mesh, List<int> region)
        {
            var next = new Dictionary<int, int>();
            foreach (var (a, b) in Boundary(mesh, region)) next[a] = b;
            var loops = new List<List<int>>();
            while (next.Count > 0)
            {
                var loop = new List<int> { next.Keys.First() };
                while (next.TryGetValue(loop[loop.Count - 1], out int n) && !loop.Contains(n)) { next.Remove(loop[loop.Count - 1]); loop.Add(n); }
                next.Remove(loop[loop.Count - 1]);
                loop.Add(loop[0]);
                loops.Add(loop);
            }
            return loops;
        }
    }
}
