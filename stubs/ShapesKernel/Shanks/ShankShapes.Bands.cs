// Stands in for the maker's jewelry geometry kernel (no registry serves it): the band shank helpers:
// a band of the finger diameter, gems set along the finger circle, prongs beside them and drill cutters under them.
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
        /// <summary>A band around the finger axis (frame's Y): width along the axis, height outwards from the finger circle.</summary>
        public static Brep Band(Plane frame, double diameter, double width, double height, OutlineKind section = OutlineKind.Rectangle)
        {
            var profile = MeshShapes.Outline(section, height, width).Select(p => new Point3d(p.X + height / 2, p.Y, 0)).ToList();
            return new Brep { Mesh = MeshShapes.Ring(profile, new Plane(frame.Origin, frame.ZAxis, frame.XAxis), diameter / 2) };
        }

        /// <summary>The band of a classic model's profiles (top, mid, bottom) on the diameter, open at the top by the
        /// model's opening: gap is its angle (radians).</summary>
        public static Brep ClassicBand(Plane frame, double diameter, Models.Classic c, out double gap)
        {
            gap = ClassicGap(c.Advanced, diameter);
            Brep band = null; Brep[] gems = null, manufacturing = null; Curve[] curves = null; string script = null;
            var model = new Models.Classic { FingerSize = new Models.FingerSize { Diameter = diameter }, TopProfile = c.TopProfile, MidProfile = c.MidProfile, BottomProfile = c.BottomProfile, Advanced = c.Advanced };
            new Objects.ClassicObject(model, frame).ComputeNoBoolean(Objects.ComputationMode.Render, ref band, ref gems, ref manufacturing, ref curves, ref script);
            return band;
        }

        /// <summary>The angle range (degrees from the top) a row layout covers: SIDE_ANGLE from the start to the end angle,
        /// TOP_ANGLE the top angle centred on the top, otherwise (FULL, the default) all around.</summary>
        public static (double from, double to) Layout(string mode, double start, double end, double top)
        {
            switch ((mode ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SIDE_ANGLE": return (start, end);
                case "TOP_ANGLE": return (-top / 2, top / 2);
                default: return (-180, 180);
            }
        }

        /// <summary>The gems clear of an opening of the angle (radians) at the top of the frame's finger circle.</summary>
        public static GemObject[] Clear(IEnumerable<GemObject> gems, Plane frame, double gap) =>
            gems.Where(g =>
            {
                var v = g.Plane.Origin - frame.Origin;
                double r = Math.Sqrt(Math.Pow(v * frame.ZAxis, 2) + Math.Pow(v * frame.XAxis, 2));
                return gap <= 0 || Math.Abs(Math.Atan2(v * frame.XAxis, v * frame.ZAxis)) > gap / 2 + g.Gem.SizeX / 2 / r;
            }).ToArray();

        /// <summary>Prongs beside the gems unless the setting mode is NONE.</summary>
        public static Brep[] Prongs(IEnumerable<GemObject> gems, string settingMode, double diameter, double height) =>
            string.Equals(settingMode?.Trim(), "NONE", StringComparison.OrdinalIgnoreCase) ? new Brep[0] : Prongs(gems, diameter, height);

        /// <summary>The top section (at the top of the finger circle) and the bottom one (at the back) in place: ellipses
        /// of the (width along the finger, height outwards) sizes standing on the circle of the diameter.</summary>
        public static Curve[] Sections(Plane frame, double diameter, (double w, double h) top, (double w, double h) bottom) =>
            new[] { (0.0, top), (Math.PI, bottom) }.Select(s =>
            {
                var (a, (w, h)) = s;
                var on = MeshShapes.OnCircle(frame, diameter / 2 + h / 2, a);
                var ring = MeshShapes.Outline(OutlineKind.Ellipse, w, h).Select(p => on.Origin + on.YAxis * p.X + on.ZAxis * p.Y).ToList();
                return (Curve)new PolylineCurve(ring.Concat(new[] { ring[0] }));
            }).ToArray();

        /// <summary>The band's outer and inner circles (closed curves) at its two edges.</summary>
        public static Curve[] Edges(Plane frame, double diameter, double width, double height) =>
            new[] { -width / 2, width / 2 }.SelectMany(y => new[] { diameter / 2, diameter / 2 + height }.Select(r =>
            {
                var pts = Enumerable.Range(0, 65).Select(k => MeshShapes.OnCircle(frame, r, 2 * Math.PI * k / 64).Origin + frame.YAxis * y);
                return (Curve)new PolylineCurve(pts);
            })).ToArray();

        /// <summary>Gems side by side (size plus gap apart) on the circle of the radius, centred in the angle range (degrees from the top), seated on the circle.</summary>
        public static GemObject[] Gems(Plane frame, double radius, GemShape shape, GemCompound compound, double size, double gap, double fromDeg, double toDeg, double lateral = 0, int count = -1)
        {
            if (size <= 0 || radius <= 0) return new GemObject[0];
            double step = (size + Math.Max(0, gap)) / radius;
            double span = Math.Abs(toDeg - fromDeg) * Math.PI / 180;
            int fit = Math.Min((int)Math.Floor(span / step) + 1, (int)Math.Floor(2 * Math.PI / step));
            int n = count < 0 ? fit : Math.Min(count, (int)Math.Floor(2 * Math.PI / step));
            double mid = (fromDeg + toDeg) / 2 * Math.PI / 180;
            bool full = span >= 2 * Math.PI - 1e-9;
            var angles = Enumerable.Range(0, Math.Max(0, n)).Select(i => full ? 2 * Math.PI * i / n : mid + (i - (n - 1) / 2.0) * step).ToList();
            return Row(frame, radius, shape, compound, new[] { size }, angles, lateral);
        }

        /// <summary>A solid cylinder of the diameter standing on the plane from z0 to z1.</summary>
        public static Brep Post(Plane plane, double diameter, double z0, double z1)
        {
            var mesh = MeshShapes.Prism(MeshShapes.Outline(OutlineKind.Ellipse, diameter, diameter, 16), z0, z1);
            return new Brep { Mesh = MeshShapes.Place(mesh, plane) };
        }

        /// <summary>Two prongs beside each gem, along the circle, rising the height above its girdle.</summary>
        public static Brep[] Prongs(IEnumerable<GemObject> gems, double diameter, double height) =>
            gems.SelectMany(g => new[] { -1, 1 }.Select(s =>
            {
                var p = g.Plane;
                p.Origin += p.XAxis * (s * (g.Gem.SizeX + diameter) / 2);
                return Post(p, diameter, -g.Gem.SizeZ, height);
            })).ToArray();

        /// <summary>A drill cutter under each gem: the gem's width times the scale, from the depth below up to its table.</summary>
        public static Brep[] Cutters(IEnumerable<GemObject> gems, double scale, double depth) =>
            gems.Select(g => Post(g.Plane, g.Gem.SizeX * scale, -depth, g.Gem.SizeZ * 0.3)).ToArray();

        /// <summary>The cutter of the model under each gem (CutterObject on the gem's plane).</summary>
        public static Brep[] Cutters(IEnumerable<GemObject> gems, Models.Cutter cutter) =>
            gems.Select(g => { Brep b = null; return new Objects.CutterObject(g, cutter, g.Plane).Compute(Objects.ComputationMode.Render, ref b) ? b : null; }).Where(b => b != null).ToArray();
    }
}
