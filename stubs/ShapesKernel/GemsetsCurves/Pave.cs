// Stands in for the maker's jewelry geometry kernel (no registry serves it): pavé. On a mesh, round
// stones packed on a hexagonal grid in the mesh's mean plane, snapped onto the mesh, kept where they
// stay the border distance inside its open edges; prongs where three stones meet. Along a surface,
// one row of stones on the isocurve through a point.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ShapesKernel.Support;

namespace ShapesKernel.Models
{
    public enum PaveGapMode { PRONG_DRIVEN, MANUAL }
    public enum PaveFillMode { FROM_BORDER, FROM_CENTER }
    public enum PaveRowVerticalAlignment { Center, Top, Bottom }

    public partial class PaveProng
    {
        public double Diameter { get; set; } = 0.5;
        public double DiameterTop { get; set; } = 0.5;
        public double DiameterMid { get; set; } = 0.5;
        public double HeightOverGirdle { get; set; } = 0.3;
        public double HeightUnderGirdle { get; set; } = 0.8;
    }

    public partial class PaveOnCurve
    {
        public double GemDiameter { get; set; } = 1.2;
        public bool VariableSize { get; set; }
        public double GemDiameterMin { get; set; } = 0.8;
        public double DistanceToBorder { get; set; } = 0.2;
        public double GemInside { get; set; } = 0.1;
        public PaveGapMode GapMode { get; set; } = PaveGapMode.PRONG_DRIVEN;
        public double ManualGap { get; set; } = 0.15;
        public double ExtraGap { get; set; }
        public PaveFillMode FillMode { get; set; } = PaveFillMode.FROM_BORDER;
        public bool EnableProngs { get; set; } = true;
        public double ProngDiameter { get; set; } = 0.5;
        public double ProngDiameterMin { get; set; } = 0.35;
        public PaveProng Prong { get; set; } = new PaveProng();
        public int MinProngsPerGem { get; set; } = 3;
        public double ProngBorderDistance { get; set; } = 0.1;
        public bool BorderFromProng { get; set; }
        public bool EnableCutters { get; set; }
        public Cutter Cutter { get; set; } = new Cutter();
    }

    public partial class PaveSrfRow
    {
        /// <summary>True: the row runs along U (V constant); false: along V.</summary>
        public bool Direction { get; set; } = true;
        public double GemSize { get; set; } = 1;
        public double DistanceBetweenGems { get; set; } = 0.1;
        public double BorderDistance { get; set; } = 0.2;
        /// <summary>True: NumberOfGems stones; false: as many as fit.</summary>
        public bool GemsMode { get; set; }
        public int NumberOfGems { get; set; } = 5;
        public bool Justify { get; set; }
        public PaveRowVerticalAlignment VerticalAlignment { get; set; } = PaveRowVerticalAlignment.Center;

        public PaveSrfRow Duplicate() => (PaveSrfRow)MemberwiseClone();
    }
}

namespace ShapesKernel.Support
{
    /// <summary>A round prong on a plane: from under the girdle up over it, tapering to its top diameter.</summary>
    public partial class ProngObject
    {
        public ProngObject(Plane plane, double diameter, double diameterTop, double heightOverGirdle, double heightUnderGirdle, double extension)
        {
            Plane = plane; Diameter = diameter; DiameterTop = diameterTop; HeightOverGirdle = heightOverGirdle; HeightUnderGirdle = heightUnderGirdle; Extension = extension;
        }

        public Plane Plane { get; }
        public double Diameter { get; }
        public double DiameterTop { get; }
        public double HeightOverGirdle { get; }
        public double HeightUnderGirdle { get; }
        /// <summary>Extra length under the prong in MANUFACTURING mode.</summary>
        public double Extension { get; }

        public bool Compute(ComputationMode mode, ref Brep prong)
        {
            if (Diameter <= 0) return false;
            double under = HeightUnderGirdle + (mode == ComputationMode.MANUFACTURING ? Extension : 0);
            prong = CurveRow.Brep(CurveRow.Cylinder(Plane, Diameter / 2, Math.Max(DiameterTop, 0.01) / 2, -under, HeightOverGirdle));
            return true;
        }
    }
}

namespace ShapesKernel.Objects
{
    public partial class PaveOnCurveObject
    {
        private readonly PaveOnCurve _p;
        private readonly Mesh _mesh;

        public PaveOnCurveObject(PaveOnCurve parameters, Mesh mesh) { _p = parameters ?? new PaveOnCurve(); _mesh = mesh; }

        public List<Circle> GemCircles { get; private set; } = new List<Circle>();
        public List<Circle> ProngCircles { get; private set; } = new List<Circle>();
        /// <summary>Indices of the stones with fewer prongs than MinProngsPerGem.</summary>
        public List<int> UnderProngedGems { get; private set; } = new List<int>();

        /// <summary>The gap between stones: the manual one, or the one that lets a prong of the diameter sit where three stones meet, biting GemInside into each.</summary>
        private double Gap(double diameter, double prongDiameter) =>
            (_p.GapMode == PaveGapMode.MANUAL ? _p.ManualGap : Math.Max(0, Math.Sqrt(3) * (diameter / 2 + prongDiameter / 2 - _p.GemInside) - diameter)) + _p.ExtraGap;

        /// <summary>Packs the stones (from the mesh's border, or from the centre when it is set) and places the prongs.</summary>
        public bool Compute(Point3d center, ref string error)
        {
            if (_mesh == null || _mesh.Faces.Count == 0) { error = "No mesh to pave."; return false; }
            if (_p.GemDiameter <= 0) { error = "The gem diameter must be positive."; return false; }
            var pts = Enumerable.Range(0, _mesh.Vertices.Count).Select(i => new Point3d(_mesh.Vertices[i].X, _mesh.Vertices[i].Y, _mesh.Vertices[i].Z)).ToList();
            var normal = new Vector3d(0, 0, 0);
            foreach (var f in _mesh.Faces)
                normal = normal + Vector3d.CrossProduct(pts[f.B] - pts[f.A], pts[f.C] - pts[f.A]) + (f.IsTriangle ? new Vector3d(0, 0, 0) : Vector3d.CrossProduct(pts[f.C] - pts[f.A], pts[f.D] - pts[f.A]));
            if (!normal.Unitize()) { error = "The mesh has no area."; return false; }
            var plane = new Plane(MeshShapes.Centre(pts), normal);
            var border = Border(pts);
            double Local(Point3d p, bool x) => (p - plane.Origin) * (x ? plane.XAxis : plane.YAxis);
            double minX = pts.Min(p => Local(p, true)), maxX = pts.Max(p => Local(p, true)), minY = pts.Min(p => Local(p, false)), maxY = pts.Max(p => Local(p, false));

            double r = _p.GemDiameter / 2, pr = _p.ProngDiameter / 2;
            double gap = Gap(_p.GemDiameter, _p.ProngDiameter);
            double keep = _p.DistanceToBorder + (_p.BorderFromProng ? _p.ProngDiameter + _p.ProngBorderDistance : 0);
            var circles = new List<Circle>();
            bool Fits(Point3d q, double radius, double g) =>
                border.All(s => Distance(q, s.a, s.b) >= radius + keep - 1e-9) && circles.All(c => c.Center.DistanceTo(q) >= c.Radius + radius + g - 1e-9);

            // A hexagonal grid in the mean plane; each point snapped onto the mesh, kept when it lies on it and fits.
            void Fill(double diameter, double g, double ax, double ay)
            {
                double pitch = diameter + g, row = pitch * Math.Sqrt(3) / 2;
                int i0 = (int)Math.Floor((minY - ay) / row) - 1, i1 = (int)Math.Ceiling((maxY - ay) / row) + 1;
                for (int i = i0; i <= i1; i++)
                {
                    double shift = (i % 2 == 0 ? 0 : pitch / 2);
                    int j0 = (int)Math.Floor((minX - ax - shift) / pitch) - 1, j1 = (int)Math.Ceiling((maxX - ax - shift) / pitch) + 1;
                    for (int j = j0; j <= j1; j++)
                    {
                        var onPlane = plane.PointAt(ax + shift + j * pitch, ay + i * row, 0);
                        var hit = _mesh.ClosestMeshPoint(onPlane, 0);
                        var q = hit.Point;
                        var offPlane = q - onPlane;
                        if ((offPlane - plane.ZAxis * (offPlane * plane.ZAxis)).Length > pitch / 4) continue;
                        if (!Fits(q, diameter / 2, g)) continue;
                        var n = CurveRow.MeshNormal(_mesh, q);
                        if (n * plane.ZAxis < 0) n.Reverse();
                        circles.Add(new Circle(new Plane(q, n), diameter / 2));
                    }
                }
            }

            bool fromCenter = _p.FillMode == PaveFillMode.FROM_CENTER && center.IsValid;
            double ax0 = fromCenter ? Local(center, true) : minX + r + keep, ay0 = fromCenter ? Local(center, false) : minY + r + keep;
            Fill(_p.GemDiameter, gap, ax0, ay0);
            if (_p.VariableSize && _p.GemDiameterMin > 0 && _p.GemDiameterMin < _p.GemDiameter)
                Fill(_p.GemDiameterMin, Gap(_p.GemDiameterMin, _p.ProngDiameterMin), ax0, ay0);
            GemCircles = circles;

            // A prong where three stones are neighbours, at the point as far from each of their girdles.
            var prongs = new List<Circle>();
            bool Near(int a, int b) => circles[a].Center.DistanceTo(circles[b].Center) <= circles[a].Radius + circles[b].Radius + 2 * gap + 1e-6;
            var neighbours = Enumerable.Range(0, circles.Count).Select(a => Enumerable.Range(a + 1, Math.Max(0, circles.Count - a - 1)).Where(b => Near(a, b)).ToList()).ToList();
            for (int a = 0; a < circles.Count; a++)
                foreach (int b in neighbours[a])
                    foreach (int c in neighbours[a].Where(c => c > b && neighbours[b].Contains(c)))
                    {
                        double w(int k) => 1 / circles[k].Radius;
                        var o = new Point3d(
                            (circles[a].Center.X * w(a) + circles[b].Center.X * w(b) + circles[c].Center.X * w(c)) / (w(a) + w(b) + w(c)),
                            (circles[a].Center.Y * w(a) + circles[b].Center.Y * w(b) + circles[c].Center.Y * w(c)) / (w(a) + w(b) + w(c)),
                            (circles[a].Center.Z * w(a) + circles[b].Center.Z * w(b) + circles[c].Center.Z * w(c)) / (w(a) + w(b) + w(c)));
                        double size = new[] { a, b, c }.Min(k => circles[k].Radius) < r ? _p.ProngDiameterMin / 2 : pr;
                        prongs.Add(new Circle(new Plane(o, circles[a].Plane.ZAxis), size));
                    }
            ProngCircles = prongs;
            UnderProngedGems = Enumerable.Range(0, circles.Count)
                .Where(k => prongs.Count(p => p.Center.DistanceTo(circles[k].Center) <= circles[k].Radius + p.Radius + 2 * gap + 1e-6) < _p.MinProngsPerGem).ToList();
            return true;
        }

        /// <summary>Round stones on the circles, sunk GemInside into the surface.</summary>
        public List<GemObject> BuildGems(List<Circle> circles) =>
            circles.Select(c => CurveRow.Gem(GemShape.Round, GemCompound.Diamond, c.Diameter, CurveRow.Lift(c.Plane, -_p.GemInside))).ToList();

        public List<ProngObject> BuildProngs(List<Circle> circles, ComputationMode mode) =>
            circles.Select(c => new ProngObject(c.Plane, c.Diameter, c.Diameter * _p.Prong.DiameterTop / Math.Max(_p.Prong.Diameter, 1e-9),
                _p.Prong.HeightOverGirdle, _p.Prong.HeightUnderGirdle, 0.3)).ToList();

        /// <summary>The open edges of the mesh (edges of one face), by position.</summary>
        private List<(Point3d a, Point3d b)> Border(List<Point3d> pts)
        {
            var count = new Dictionary<(Point3d, Point3d), int>();
            foreach (var f in _mesh.Faces)
            {
                var c = f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D };
                for (int k = 0; k < c.Length; k++)
                {
                    Point3d p = pts[c[k]], q = pts[c[(k + 1) % c.Length]];
                    var key = (p.X, p.Y, p.Z).CompareTo((q.X, q.Y, q.Z)) < 0 ? (p, q) : (q, p);
                    count[key] = count.TryGetValue(key, out int n) ? n + 1 : 1;
                }
            }
            return count.Where(kv => kv.Value == 1).Select(kv => kv.Key).ToList();
        }

        private static double Distance(Point3d p, Point3d a, Point3d b)
        {
            var d = b - a;
            double l2 = d * d;
            return p.DistanceTo(l2 <= 0 ? a : a + d * Math.Max(0, Math.Min(1, (p - a) * d / l2)));
        }
    }

    public partial class PaveSrfRowObject
    {
        private readonly PaveSrfRow _row;
        private readonly Surface _surface;
        private readonly Point3d _point;

        public PaveSrfRowObject(PaveSrfRow row, Surface surface, Point3d point) { _row = row ?? new PaveSrfRow(); _surface = surface; _point = point; }

        public Curve IsoCurve { get; private set; }
        public List<Circle> Circles { get; private set; }

        /// <summary>The isocurve through the point (reversed when asked) and the stones along it, within the border distance of its ends.</summary>
        public bool Compute(bool reverse)
        {
            var r = _row;
            if (_surface == null || r.GemSize <= 0 || !_surface.ClosestPoint(_point, out double u, out double v)) return false;
            if (_surface.PointAt(u, v).DistanceTo(_point) > r.GemSize) return false;
            var iso = _surface.IsoCurve(r.Direction ? 0 : 1, r.Direction ? v : u);
            if (reverse) iso.Reverse();
            IsoCurve = iso;
            double length = iso.GetLength(), usable = length - 2 * r.BorderDistance;
            int count = r.GemsMode ? r.NumberOfGems : CurveRow.Count(usable, r.GemSize, r.DistanceBetweenGems, false);
            if (count <= 0 || usable < r.GemSize) { Circles = new List<Circle>(); return true; }
            List<double> ts = r.Justify || r.GemsMode && count * r.GemSize + (count - 1) * r.DistanceBetweenGems > usable
                ? Enumerable.Range(0, count).Select(i => r.BorderDistance + r.GemSize / 2 + (count == 1 ? (usable - r.GemSize) / 2 : (usable - r.GemSize) * i / (count - 1))).ToList()
                : CurveRow.Centres(usable, r.GemSize, r.DistanceBetweenGems, false, count).Select(t => t + r.BorderDistance).ToList();
            double lift = r.VerticalAlignment == PaveRowVerticalAlignment.Top ? r.GemSize * 0.3 : r.VerticalAlignment == PaveRowVerticalAlignment.Bottom ? -r.GemSize * 0.3 : 0;
            Circles = ts.Select(t =>
            {
                var p = iso.PointAt(t);
                _surface.ClosestPoint(p, out double cu, out double cv);
                var n = _surface.NormalAt(cu, cv);
                return new Circle(new Plane(p + n * lift, iso.TangentAt(t), Vector3d.CrossProduct(n, iso.TangentAt(t))), r.GemSize / 2);
            }).ToList();
            return true;
        }
    }
}
