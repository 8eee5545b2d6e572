// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shank objects and
// serializers. Each shank is a band of the finger diameter (ShankShapes.Band) whose section follows its
// profiles, with its gems in a row on top (count from gem size, angle or count and minimum distance).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Objects
{
    public partial class ClassicObject
    {
        private readonly Classic _model;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        public ClassicObject(Classic model, Plane plane) { _model = model; _plane = plane; }

        public bool ComputeNoBoolean(ComputationMode mode, ref Brep band, ref Brep[] gemBreps, ref Brep[] manufacturing, ref Curve[] curves, ref string script)
        {
            var m = _model;
            double d = m.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var stations = new List<(double, ClassicProfile)> { (0, m.TopProfile) };
            if (m.MidProfile?.Enable == true) stations.Add((0.5, m.MidProfile));
            stations.Add((1, m.BottomProfile?.Enable == true ? m.BottomProfile : m.TopProfile));
            var widths = stations.Select(s => (s.Item1, s.Item2.Width)).ToList();
            var heights = stations.Select(s => (s.Item1, s.Item2.Height)).ToList();
            double gap = ShankShapes.ClassicGap(m.Advanced, d);
            band = ShankShapes.Band(_plane, d, t => (ShankShapes.Lerp(widths, t), ShankShapes.Lerp(heights, t)), gap);
            var g = m.Gems;
            if (g != null && g.Enable)
            {
                double radius = d / 2 + m.TopProfile.Height + g.Vertical - g.GemInside;
                var angles = ShankShapes.Angles(radius, g.GemSize, g.MinDistance, g.IsByCount, g.Count, g.Angle);
                if (gap > 0) angles = angles.Where(a => Math.Abs(a) > gap / 2 + g.GemSize / 2 / radius).ToList();
                _gems = ShankShapes.Row(_plane, radius, g.GemShape, new[] { g.GemSize }, angles);
            }
            gemBreps = ShankShapes.Seats(_gems, g?.ProngDiameter / 2 ?? 0.3, g?.InnerHeight ?? 0.5);
            manufacturing = new Brep[0];
            curves = new[] { ShankShapes.FingerCircle(_plane, d) };
            script = string.Empty;
            return true;
        }

        public GemObject[] Gems() => _gems;
    }

    public partial class CathedralObject
    {
        private readonly Cathedral _model;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0], _bridgeGems = new GemObject[0];
        private Brep[] _bridge = new Brep[0];
        public CathedralObject(Cathedral model, Plane plane) { _model = model; _plane = plane; }
        /// <summary>True: the bridge comes out of BridgeBreps instead of the band.</summary>
        public bool SeparateBridge { get; set; }

        public bool ComputeNoBoolean(ComputationMode mode, ref Brep ring, ref Brep[] gemsFace, ref Brep[] gemset, ref Brep[] cutters, ref Curve[] underBezel, ref string semantics)
        {
            var s = _model.Shank;
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            // The arms rise by ArmHeight towards the top, over the ArmAngle each side of it.
            double arm = Math.Max(1e-6, s.ArmAngle / 180);
            ring = ShankShapes.Band(_plane, d, t => (s.TopWidth + (s.BottomWidth - s.TopWidth) * t,
                s.TopHeight + (s.BottomHeight - s.TopHeight) * t + (t < arm ? s.ArmHeight * (1 - t / arm) : 0)));
            var gems = new List<GemObject>();
            var g = _model.Gems;
            if (g != null && g.Enable)
            {
                double radius = d / 2 + s.TopHeight + g.Vertical - g.GemInside;
                var byCount = string.Equals(g.Mode, "COUNT", StringComparison.OrdinalIgnoreCase);
                // A row on each side, starting past the arms' cap.
                int perSide = ShankShapes.PerSide(radius, g.GemSize, g.MinDistance, byCount, g.Count, g.Angle);
                gems.AddRange(ShankShapes.Sides(_plane, radius, g.GemShape, Enumerable.Repeat(g.GemSize, perSide).ToList(), g.MinDistance, s.CapDistance / 2 / radius));
            }
            var top = new Plane(_plane.Origin + _plane.ZAxis * (d / 2), _plane.XAxis, _plane.YAxis);
            _bridge = s.BridgeEnable ? new[] { ShankShapes.Slab(top, s.CapDistance, s.BridgeWidth, 0, s.BridgeThickness) } : new Brep[0];
            var b = _model.BridgeGems;
            var bridgeGems = new List<GemObject>();
            if (s.BridgeEnable && b != null && b.Enable)
            {
                int n = string.Equals(b.Mode, "COUNT", StringComparison.OrdinalIgnoreCase) ? b.Count : (int)Math.Floor(s.CapDistance / (b.GemSize + b.MinDistance));
                for (int i = 0; i < n; i++)
                {
                    var plane = new Plane(top.Origin + top.ZAxis * s.BridgeThickness + top.XAxis * ((i - (n - 1) / 2.0) * (b.GemSize + b.MinDistance)), top.XAxis, top.YAxis);
                    bridgeGems.Add(CurveRow.Gem(ShankShapes.Shape(b.GemShape), GemCompound.Diamond, b.GemSize, plane));
                }
            }
            _bridgeGems = bridgeGems.ToArray();
            _gems = gems.Concat(bridgeGems).ToArray();
            if (!SeparateBridge && _bridge.Length > 0) { ring.Mesh.Append(_bridge[0].Mesh); _bridge = new Brep[0]; }
            gemsFace = ShankShapes.Seats(_gems, (g?.ProngDiameter ?? 0.6) / 2, g?.InnerHeight ?? 0.5);
            gemset = new Brep[0];
            // A cutter under each gem of the row when its cutters or drill are on.
            cutters = g != null && (g.Cutters?.Enable == true || g.EnableDrill) ? ShankShapes.Cutters(gems, 1.05, g.DrillHeight) : new Brep[0];
            underBezel = new[] { ShankShapes.FingerCircle(_plane, d) };
            semantics = string.Empty;
            return true;
        }

        public GemObject[] Gems() => _gems;
        public GemObject[] BridgeGems() => _bridgeGems;
        public Brep[] BridgeBreps() => _bridge;
    }

    public partial class AdvancedCathedralShankObject
    {
        private readonly AdvancedCathedralShank _model;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0], _bridgeGems = new GemObject[0];
        private Brep[] _prongs = new Brep[0], _bridge = new Brep[0], _cutters = new Brep[0];
        public AdvancedCathedralShankObject(AdvancedCathedralShank model, Plane plane) { _model = model; _plane = plane; }
        public bool SeparateBridge { get; set; }

        public bool Compute(ref Brep shank, ref Curve[] curves, ref string error)
        {
            var m = _model;
            double d = m.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var stations = (m.Stations ?? new List<AdvancedCathedralStation>()).OrderBy(s => s.T).ToList();
            if (stations.Count == 0) { error = "No stations."; return false; }
            // A station's T runs from the bottom (0) to the top (1); the band's t from the top (0) to the bottom (1).
            var widths = stations.Select(s => (1 - s.T, s.Width)).Reverse().ToList();
            var heights = stations.Select(s => (1 - s.T, s.Height)).Reverse().ToList();
            shank = ShankShapes.Band(_plane, d, t => (ShankShapes.Lerp(widths, t), ShankShapes.Lerp(heights, t) + (t < 0.25 ? m.ArmHeight * (1 - t / 0.25) : 0)));
            var g = m.Gems;
            if (g != null && g.Enable)
            {
                double radius = d / 2 + ShankShapes.Lerp(heights, 0) + g.Vertical - g.GemInside;
                var byCount = string.Equals(g.Mode, "COUNT", StringComparison.OrdinalIgnoreCase);
                int perSide = ShankShapes.PerSide(radius, g.GemSize, g.MinDistance, byCount, g.Count, g.Angle);
                // With the gradient the sizes run from the start size by the opening to the end size.
                var sizes = Enumerable.Range(0, perSide).Select(i => m.GemGradient && perSide > 1 ? m.GemSizeStart + (m.GemSizeEnd - m.GemSizeStart) * i / (perSide - 1) : g.GemSize).ToList();
                _gems = ShankShapes.Sides(_plane, radius, g.GemShape, sizes, g.MinDistance, m.ArmOpening / 2 / radius);
                _prongs = ShankShapes.Seats(_gems, g.ProngDiameter / 2, g.InnerHeight);
                if (g.Cutters?.Enable == true || g.EnableDrill) _cutters = ShankShapes.Cutters(_gems, 1.05, g.DrillHeight);
            }
            var top = new Plane(_plane.Origin + _plane.ZAxis * (d / 2), _plane.XAxis, _plane.YAxis);
            _bridge = m.BridgeEnable ? new[] { ShankShapes.Slab(top, m.ArmOpening, m.BridgeWidth, 0, m.BridgeThickness) } : new Brep[0];
            var b = m.BridgeGems;
            if (m.BridgeEnable && b != null && b.Enable)
            {
                var angles = ShankShapes.Angles(d / 2 + m.BridgeThickness, b.GemSize, b.MinDistance, true, string.Equals(b.Mode, "COUNT", StringComparison.OrdinalIgnoreCase) ? b.Count : (int)Math.Floor(m.ArmOpening / (b.GemSize + b.MinDistance)), 0);
                _bridgeGems = ShankShapes.Row(_plane, d / 2 + m.BridgeThickness, b.GemShape, new[] { b.GemSize }, angles);
            }
            if (!SeparateBridge && _bridge.Length > 0) shank.Mesh.Append(_bridge[0].Mesh);
            curves = new[] { ShankShapes.FingerCircle(_plane, d) };
            return true;
        }

        public GemObject[] Gems() => _gems.Concat(_bridgeGems).ToArray();
        public GemObject[] BridgeGems() => _bridgeGems;
        public Brep[] ProngBreps() => _prongs;
        public Brep[] CutterBreps() => _cutters;
        public Brep[] BridgeBreps() => _bridge;
    }

    public partial class BypassObject
    {
        private readonly Bypass _model;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        private Brep[] _bridge = new Brep[0];
        public BypassObject(Bypass model, Plane plane) { _model = model; _plane = plane; }
        public bool SeparateBridge { get; set; }

        public bool ComputeNoBoolean(ComputationMode mode, ref Brep band, ref Brep[] prongs, ref Brep[] bridge, ref Brep[] cutLines, ref Curve[] sketch, ref string summary)
        {
            var s = _model.Shank;
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var stations = s.UseStations && s.Stations != null && s.Stations.Count > 1 ? s.Stations : s.BuildStationsFromGradient();
            // Stations run from the bottom (0) to the top (1).
            var widths = stations.OrderBy(x => x.T).Select(x => (1 - x.T, x.Width)).Reverse().ToList();
            var heights = stations.OrderBy(x => x.T).Select(x => (1 - x.T, x.Height)).Reverse().ToList();
            // The two ends pass each other at the top: the band stays open by the cap distance.
            double gap = s.CapDistance / (d / 2);
            band = ShankShapes.Band(_plane, d, t => (ShankShapes.Lerp(widths, t), ShankShapes.Lerp(heights, t)), gap);
            var g = _model.Gems;
            var gems = new List<GemObject>();
            if (g != null && g.Enable)
            {
                double radius = d / 2 + s.TopHeight + g.Vertical - g.GemInside;
                int perSide = ShankShapes.PerSide(radius, g.GemSize, g.MinDistance, false, 0, g.Angle);
                var sizes = Enumerable.Range(0, perSide).Select(i => g.GemGradient && perSide > 1 ? g.GemSizeStart + (g.GemSizeEnd - g.GemSizeStart) * i / (perSide - 1) : g.GemSize).ToList();
                gems.AddRange(ShankShapes.Sides(_plane, radius, g.GemShape, sizes, g.MinDistance, gap / 2));
            }
            _gems = gems.ToArray();
            var top = new Plane(_plane.Origin + _plane.ZAxis * (d / 2), _plane.XAxis, _plane.YAxis);
            _bridge = s.BridgeEnable ? new[] { ShankShapes.Slab(top, s.CapDistance, s.BridgeWidth, 0, s.BridgeThickness) } : new Brep[0];
            if (!SeparateBridge && _bridge.Length > 0) { band.Mesh.Append(_bridge[0].Mesh); _bridge = new Brep[0]; }
            bridge = _bridge;
            prongs = ShankShapes.Seats(_gems, (g?.ProngDiameter ?? 0.6) / 2, g?.InnerHeight ?? 0.5);
            cutLines = g != null && (g.Cutters?.Enable == true || g.EnableDrill) ? ShankShapes.Cutters(_gems, 1.05, g.DrillHeight) : new Brep[0];
            sketch = new[] { ShankShapes.FingerCircle(_plane, d) };
            summary = string.Empty;
            return true;
        }

        public GemObject[] Gems() => _gems;
        public Brep[] BridgeBreps() => _bridge;
    }

    public partial class GraduatedObject
    {
        private readonly Graduated _model;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        public GraduatedObject(Graduated model, Plane plane) { _model = model; _plane = plane; }

        public Brep BridgeBrep { get; private set; }
        public Brep[] ProngBreps { get; private set; } = new Brep[0];
        public Brep[] UnderBezelBreps { get; private set; } = new Brep[0];
        public Brep[] CutterBreps { get; private set; } = new Brep[0];

        public bool Compute(ComputationMode mode, out Brep band, out string error)
        {
            var s = _model.Shank;
            var g = _model.Gems;
            error = null;
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var bottom = s.BottomProfile?.Enable == true ? s.BottomProfile : s.TopProfile;
            band = ShankShapes.Band(_plane, d, t => (s.TopProfile.Width + (bottom.Width - s.TopProfile.Width) * t, s.TopProfile.Height + (bottom.Height - s.TopProfile.Height) * t));
            var top = new Plane(_plane.Origin + _plane.ZAxis * (d / 2), _plane.XAxis, _plane.YAxis);
            if (s.BridgeEnable) BridgeBrep = ShankShapes.Slab(top, g.CenterStoneSize, s.BridgeWidth, 0, s.BridgeThickness);
            if (g.Enable && g.NumberOfStones > 0)
            {
                // Stones per side, from SizeStart by the centre stone to SizeEnd, Distance apart, after the centre stone's opening.
                double radius = d / 2 + s.TopProfile.Height + g.Lift + g.Vertical - g.GemInside;
                int n = g.NumberOfStones;
                var sizes = Enumerable.Range(0, n).Select(i => n == 1 ? g.SizeStart : g.SizeStart + (g.SizeEnd - g.SizeStart) * i / (n - 1)).ToList();
                double start = (g.CenterStoneSize / 2 + g.Distance) / radius - sizes[0] / 2 / radius;
                var right = ShankShapes.Chain(radius, sizes, g.Distance, start + sizes[0] / 2 / radius, 1);
                var left = ShankShapes.Chain(radius, sizes, g.Distance, -start - sizes[0] / 2 / radius, -1);
                _gems = ShankShapes.Row(_plane, radius, g.GemShape, sizes.Concat(sizes).ToList(), right.Concat(left).ToList());
                if (g.ProngsEnable) ProngBreps = ShankShapes.Seats(_gems, g.ProngDiameterStart / 2, g.InnerHeight);
                if (g.UnderBezelEnable) UnderBezelBreps = ShankShapes.Seats(_gems, g.UnderBezelWidth, g.UnderBezelHeight + g.InnerHeight);
            }
            return true;
        }

        public GemObject[] Gems() => _gems;
    }

    public partial class RingCurveObject
    {
        private readonly RingCurve _model;
        private readonly Plane _plane;
        public RingCurveObject(RingCurve model, Plane plane) { _model = model; _plane = plane; }

        /// <summary>The ring curve in the plane's XZ (around its Y axis, starting at the top): CLOSE the finger circle, OPEN the circle less
        /// the opening at the top, BYPASS an open circle whose ends are moved apart by the offsets, SHAPE the circle raised at the top by the shape.</summary>
        public bool Compute(out Curve curve, out Curve ringCircle)
        {
            var p = _model.Parameters;
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            double r = d / 2;
            ringCircle = ShankShapes.FingerCircle(_plane, d);
            string type = (p.Type ?? "CLOSE").Trim().ToUpperInvariant();
            double gap = Opening(p, r);
            const int n = 64;
            var points = new List<Point3d>();
            for (int k = 0; k <= n; k++)
            {
                double a = gap / 2 + (2 * Math.PI - gap) * k / n, x = r * Math.Sin(a), z = r * Math.Cos(a);
                if (type == "SHAPE")
                {
                    bool round = string.Equals(p.ShapeType, "ROUND", StringComparison.OrdinalIgnoreCase);
                    double w = (round ? p.ShapeDiameter : p.ShapeWidth) / 2, h = (round ? p.ShapeDiameter : p.ShapeHeight) / 2;
                    if (Math.Abs(x) < w && z > 0) z = Math.Max(z, r + p.ShapeMoveInZ + p.ShapeOffset + h * Math.Sqrt(1 - x * x / (w * w)));
                }
                var pt = _plane.Origin + _plane.XAxis * x + _plane.ZAxis * z;
                // A bypass moves the start end by the offsets and the other end back.
                if (type == "BYPASS") pt += _plane.YAxis * (p.BypassOffsetInY * (0.5 - (double)k / n)) + _plane.XAxis * (k == 0 ? p.BypassOffsetInX / 2 : k == n ? -p.BypassOffsetInX / 2 : 0);
                points.Add(pt);
            }
            curve = new PolylineCurve(points);
            return true;
        }

        /// <summary>The opening at the top (radians on the circle of the radius): OPEN and BYPASS leave one, CLOSE and SHAPE none.</summary>
        internal static double Opening(RingCurveParameters p, double r)
        {
            string type = (p?.Type ?? "CLOSE").Trim().ToUpperInvariant();
            return type == "OPEN" ? p.OpeningLength / r : type == "BYPASS" ? p.BypassOpeningLength / r : 0;
        }
    }

    public partial class RingBySectionObject
    {
        private readonly RingBySection _model;
        private readonly Plane _plane;
        public RingBySectionObject(RingBySection model, Plane plane) { _model = model; _plane = plane; }

        /// <summary>The band along the ring curve, its section interpolated between the enabled section profiles (T from the top round to the top);
        /// the gems curve is the arc of the gems' angle over the top.</summary>
        public bool ComputeFast(ComputationMode mode, ref Curve centerRail, ref Curve slopeRail, ref Brep[] breps, ref string message)
        {
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var ringCurve = _model.RingCurve ?? new RingCurve(_model.FingerSize);
            ringCurve.FingerSize = _model.FingerSize;
            new RingCurveObject(ringCurve, _plane).Compute(out centerRail, out _);
            var sections = (_model.SectionProfile ?? new SectionProfile[0]).Where(s => s != null && s.Enable).OrderBy(s => s.T).ToList();
            if (sections.Count == 0) sections.Add(new SectionProfile());
            // Half the ring on each side: T and 1 - T meet at the bottom (t = 1).
            var widths = sections.Select(s => (Math.Min(s.T, 1 - s.T) * 2, s.Width)).OrderBy(x => x.Item1).ToList();
            var heights = sections.Select(s => (Math.Min(s.T, 1 - s.T) * 2, s.Height)).OrderBy(x => x.Item1).ToList();
            // The band follows the ring curve: open at the top when the curve is.
            breps = new[] { ShankShapes.Band(_plane, d, t => (ShankShapes.Lerp(widths, t), ShankShapes.Lerp(heights, t)), RingCurveObject.Opening(ringCurve.Parameters, d / 2)) };
            var g = _model.Gems;
            double half = g != null && g.Enable ? g.Angle * Math.PI / 360 : 0, radius = d / 2 + ShankShapes.Lerp(heights, 0) + (g?.Vertical ?? 0);
            slopeRail = new PolylineCurve(Enumerable.Range(0, 17).Select(k => -half + 2 * half * k / 16)
                .Select(a => _plane.Origin + (_plane.ZAxis * Math.Cos(a) + _plane.XAxis * Math.Sin(a)) * radius));
            message = null;
            return true;
        }
    }

    public partial class SplitShankObject
    {
        private readonly SplitShank _model;
        private readonly Plane _plane;
        public SplitShankObject(SplitShank model, Plane plane) { _model = model; _plane = plane; }
        public GemObject[] GemObjects { get; private set; } = new GemObject[0];

        /// <summary>The band opens by OpeningLength at the top and splits into two arms SplitWidth apart over the top part (t below SplitStart);
        /// the gems sit in a row on each arm.</summary>
        public bool Compute(ref Brep brep, ref string error)
        {
            var c = _model.Curve;
            double d = _model.FingerSize?.Diameter ?? 0;
            if (d <= 0) d = 20;
            var sections = (_model.Sections?.SectionProfile ?? new SectionProfile[0]).Where(s => s != null && s.Enable).OrderBy(s => s.T).ToList();
            if (sections.Count == 0) sections.Add(new SectionProfile());
            var widths = sections.Select(s => (Math.Min(s.T, 1 - s.T) * 2, s.Width)).OrderBy(x => x.Item1).ToList();
            var heights = sections.Select(s => (Math.Min(s.T, 1 - s.T) * 2, s.Height)).OrderBy(x => x.Item1).ToList();
            double gap = c.OpeningLength / (d / 2);
            brep = ShankShapes.Band(_plane, d, t => (t < c.SplitStart ? c.SplitWidth + ShankShapes.Lerp(widths, t) : ShankShapes.Lerp(widths, t), ShankShapes.Lerp(heights, t) + (t < c.SplitStart ? c.ArmHeight : 0)), gap);
            var g = _model.Gems;
            if (g != null && g.Enable)
            {
                double radius = d / 2 + ShankShapes.Lerp(heights, 0) + c.ArmHeight + g.Vertical - g.GemInside;
                double arc = c.SplitStart * Math.PI - gap / 2 - (g.MarginTop + g.MarginBottom) / radius;
                int n = Math.Max(0, (int)Math.Floor(arc * radius / (g.TopSize + Math.Max(g.Spacing, g.MinDistance))));
                var sizes = Enumerable.Repeat(g.TopSize, n).ToList();
                double start = gap / 2 + g.MarginTop / radius - g.TopSize / 2 / radius;
                var gems = new List<GemObject>();
                foreach (int side in new[] { 1, -1 })
                    foreach (double y in new[] { c.SplitWidth / 2, -c.SplitWidth / 2 })
                        gems.AddRange(ShankShapes.Row(_plane, radius, g.Shape, sizes, ShankShapes.Chain(radius, sizes, Math.Max(g.Spacing, g.MinDistance), side * (start + g.TopSize / 2 / radius) - side * g.TopSize / 2 / radius, side), y));
                GemObjects = gems.ToArray();
            }
            return true;
        }
    }

    // The records: ModelRecord.Flatten, with the paths the scheme tables name shorter (ShankRecord.Rename).
    public static partial class ClassicBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Classic classic)
        {
            var dict = ShankRecord.Rename(ModelRecord.Flatten(classic, "classic_"), "classic_",
                ("top_profile_", "top_"), ("mid_profile_", "mid_"), ("bottom_profile_", "bottom_"), ("external_profile_", "external_"), ("advanced_", "adv_"), ("mounting_holes_", "mounting_"));
            if (classic?.Gems != null) dict["classic_gems_drill_enable"] = !string.Equals(classic.Gems.DrillType, "NONE", StringComparison.OrdinalIgnoreCase);
            return dict;
        }
    }

    public static partial class CathedralBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Cathedral cathedral) =>
            ShankRecord.Rename(ModelRecord.Flatten(cathedral, "cathedral_"), "cathedral_", ("shank_bridge_diameter", "bridge_disk_diameter"), ("shank_", ""), ("gems_gem_size", "gems_gem_size_initial"));
    }

    public static partial class AdvancedCathedralSerializer
    {
        public static Dictionary<string, object> ToDictionary(AdvancedCathedralShank shank) =>
            ShankRecord.Rename(ModelRecord.Flatten(shank, "advanced_cathedral_"), "advanced_cathedral_", ("gems_gem_size", "gems_gem_size_initial"));
    }

    public static partial class BypassBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Bypass bypass)
        {
            var dict = ShankRecord.Rename(ModelRecord.Flatten(bypass, "bypass_"), "bypass_", ("shank_bridge_diameter", "bridge_disk_diameter"), ("shank_", ""),
                ("gems_gem_size_", "gems_gem_size_"), ("gems_gem_size", "gems_gem_size_initial"), ("gems_gem_gradient_points", "gems_gradient_points"), ("gems_gem_gradient", "gems_gradient_enable"));
            dict["bypass_station_count"] = bypass?.Shank?.Stations?.Count ?? 0;
            return dict;
        }
    }

    public static partial class RingCurveSerializer
    {
        public static Dictionary<string, object> ToDictionary(RingCurve ringCurve) => ModelRecord.Flatten(ringCurve, "ring_curve_");
    }

    public static partial class RingBySectionSerializer
    {
        public static Dictionary<string, object> ToDictionary(RingBySection ring) => ModelRecord.Flatten(ring, "ring_by_section_");
    }

    internal static class ShankRecord
    {
        // The gem settings under <prefix>gems_ and <prefix>bridge_gems_: model path -> record name (first match wins).
        private static readonly (string, string)[] GemKeys =
        {
            ("inner_height", "inner_depth"), ("vertical", "gem_vertical"), ("type_prong", "setting_mode"),
            ("automatic_prong_diameter", "prong_automatic_diameter"), ("automatic_prong_distance", "prong_automatic_distance"),
            ("extension_for_manufacturing", "prong_extension_for_mfg"), ("gem_inside", "prong_gem_inside"), ("drill_type", "drill_shape"),
            ("enable_drill", "drill_enable"), ("enable_scallop_remove_channel", "remove_channel"), ("v_cutters_over_girdle", "vcutters_move_in_z"),
            ("v_cutters_", "vcutters_"), ("cutters_over_girdle_middle", "cutters_move_middle_in_z"), ("cutters_over_girdle", "cutters_move_in_z"),
            ("cutters_shape_factor", "cutters_shape_scale"),
        };

        /// <summary>Renames the keys after the prefix: the first path start of the list that matches, then the gem settings;
        /// the finger size's diameter is also the record's "diameter".</summary>
        public static Dictionary<string, object> Rename(Dictionary<string, object> flat, string prefix, params (string from, string to)[] paths)
        {
            var result = new Dictionary<string, object>();
            foreach (var kv in flat)
            {
                string rest = kv.Key.Substring(prefix.Length);
                if (rest == "finger_size_diameter") result["diameter"] = kv.Value;
                foreach (var (from, to) in paths)
                    if (rest.StartsWith(from, StringComparison.Ordinal)) { rest = to + rest.Substring(from.Length); break; }
                foreach (var gems in new[] { "gems_", "bridge_gems_" })
                    if (rest.StartsWith(gems, StringComparison.Ordinal))
                    {
                        string tail = rest.Substring(gems.Length);
                        foreach (var (from, to) in GemKeys)
                            if (tail.StartsWith(from, StringComparison.Ordinal)) { rest = gems + to + tail.Substring(from.Length); break; }
                        break;
                    }
                result[prefix + rest] = kv.Value;
            }
            return result;
        }
    }
}
