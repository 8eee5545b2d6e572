// Stands in for the maker's jewelry geometry kernel (no registry serves it): the channel setting, a
// band of the section swept along the curve with its groove, gems along the groove (their count from
// the curve's length, the gem size and the minimum distance), shared prongs on both walls between the
// gems or scalloped cutters under them.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public enum ChannelProngEndMode { SINGLE, DOUBLE }

    public partial class ChannelSectionParameters
    {
        public Asset Profile { get; set; }
        public double Width { get; set; } = 2.4;
        public double Height { get; set; } = 1.8;
        public double PositionZ { get; set; }
        public double Rotation { get; set; }
        public double FilletFactor { get; set; }
        public double BrightCut { get; set; }
        public double InnerWidth { get; set; } = 1.4;
        public double InnerHeight { get; set; } = 0.8;
    }

    public partial class ChannelGemsParameters
    {
        public GemShape Shape { get; set; } = GemShape.Round;
        public double GemSize { get; set; } = 1.5;
        public double MinDistance { get; set; } = 0.1;
        public double Vertical { get; set; }
        public bool ForceEvenNumber { get; set; }
        public string TypeProng { get; set; } = "SHARED";
        public double GemInside { get; set; } = 0.1;
        public double ProngHeight { get; set; } = 0.3;
        public double ProngDistance { get; set; }
        public bool AutomaticProngSize { get; set; } = true;
        public double ProngExternalDiameter { get; set; } = 0.6;
        public double ProngInternalDiameter { get; set; } = 0.5;
        public ChannelProngEndMode ProngEndMode { get; set; } = ChannelProngEndMode.DOUBLE;
        public double ExtensionForManufacturing { get; set; } = 0.2;
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters { StartWidth = 1, EndWidth = 0.6, StartHeight = 1, EndHeight = 1, Length = 1 };
        public bool BooleanCutters { get; set; } = true;
        public bool EnableScallopRemoveChannel { get; set; }
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
    }

    public partial class ChannelSetting
    {
        public ChannelSectionParameters Channel { get; set; } = new ChannelSectionParameters();
        public ChannelGemsParameters Gems { get; set; } = new ChannelGemsParameters();
        /// <summary>FULL (the whole curve) or SEGMENT (from T0 to T1).</summary>
        public string RunMode { get; set; } = "FULL";
        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Margin { get; set; }
        public bool InvertSegment { get; set; }
        public bool FlipCurve { get; set; }
    }
}

namespace ShapesKernel.Objects
{
    public partial class ChannelObject
    {
        private readonly Curve _curve;
        private readonly Mesh _orientation;
        private readonly ChannelSetting _setting;

        public ChannelObject(Curve curve, Mesh orientation, ChannelSetting setting) { _curve = curve; _orientation = orientation; _setting = setting ?? new ChannelSetting(); }

        /// <summary>The band (and prongs), the gems along it and the scalloped cutters when they are not subtracted.</summary>
        public bool Compute(ComputationMode mode, out Brep[] breps, out GemObject[] gems, out Brep[] cutters)
        {
            breps = new Brep[0]; gems = new GemObject[0]; cutters = new Brep[0];
            var s = _setting;
            var ch = s.Channel;
            var g = s.Gems;
            if (ch.Width <= 0 || ch.Height <= 0 || g.GemSize <= 0) throw new ArgumentException("Width, height and gem size must be positive");

            var curve = _curve.DuplicateCurve();
            if (s.FlipCurve) curve.Reverse();
            double margin = 0;
            if (string.Equals(s.RunMode, "SEGMENT", StringComparison.OrdinalIgnoreCase))
            {
                double t0 = Math.Min(s.T0, s.T1), t1 = Math.Max(s.T0, s.T1);
                curve = curve.IsClosed && s.InvertSegment ? CurveRow.Segment(curve, t1, t0) : CurveRow.Segment(curve, t0, t1);
                margin = s.Margin;
            }
            bool closed = curve.IsClosed;
            double length = curve.GetLength();

            // The gems on the groove: as many as fit (an even count when forced), centred.
            int count = CurveRow.Count(length - 2 * margin, g.GemSize, g.MinDistance, closed);
            if (g.ForceEvenNumber && count % 2 == 1) count--;
            if (count == 0) return false;
            var centres = CurveRow.Centres(length - 2 * margin, g.GemSize, g.MinDistance, closed, count).Select(t => t + margin).ToList();
            var shape = g.Shape == GemShape.Princess ? GemShape.Princess : GemShape.Round;
            var rotation = Rhino.RhinoMath.ToRadians(ch.Rotation);
            Plane Frame(double t)
            {
                var f = CurveRow.Lift(CurveRow.Frame(curve, t, _orientation), ch.PositionZ);
                f.Rotate(rotation, f.XAxis, f.Origin);
                return f;
            }
            gems = centres.Select(t => CurveRow.Gem(shape, GemCompound.Diamond, g.GemSize, CurveRow.Lift(Frame(t), g.Vertical))).ToArray();

            // The band: the section's outer walls from its bottom to its top, the groove (inner width and height) cut into the top.
            double w = ch.Width / 2, iw = Math.Min(ch.InnerWidth, ch.Width) / 2, ih = Math.Min(ch.InnerHeight, ch.Height), bc = Math.Min(ch.BrightCut, w - iw);
            var section = new List<Point3d>
            {
                new Point3d(-w, -ch.Height, 0), new Point3d(w, -ch.Height, 0), new Point3d(w, -bc, 0), new Point3d(w - bc, 0, 0),
                new Point3d(iw, 0, 0), new Point3d(iw, -ih, 0), new Point3d(-iw, -ih, 0), new Point3d(-iw, 0, 0), new Point3d(-w + bc, 0, 0), new Point3d(-w, -bc, 0),
            };
            var frames = Enumerable.Range(0, closed ? 64 : 65).Select(i => Frame(length * i / 64)).ToList();
            var parts = new List<Brep> { CurveRow.Brep(CurveRow.Sweep(frames, section, closed)) };

            string type = (g.TypeProng ?? "SHARED").Trim().ToUpperInvariant();
            double extension = mode == ComputationMode.MANUFACTURING ? g.ExtensionForManufacturing : 0;
            if (type == "SHARED")
            {
                // Two prongs (one per wall) in each gap; open curves get end prongs too, one per wall when DOUBLE, one in the middle when SINGLE.
                var gaps = Enumerable.Range(0, closed ? count : count - 1).Select(i => i < count - 1 ? (centres[i] + centres[i + 1]) / 2 : (centres[i] + centres[0] + length) / 2 % length).ToList();
                double gap = g.MinDistance + g.ProngDistance;
                double outer = g.AutomaticProngSize ? Math.Max(gap + 2 * g.GemInside, 0.3) : g.ProngExternalDiameter;
                double inner = g.AutomaticProngSize ? outer * 0.8 : g.ProngInternalDiameter;
                var spots = gaps.SelectMany(t => new[] { (t, -1), (t, 1) }).ToList();
                if (!closed)
                {
                    double a = Math.Max(0, centres[0] - g.GemSize / 2), b = Math.Min(length, centres[count - 1] + g.GemSize / 2);
                    spots.AddRange(g.ProngEndMode == ChannelProngEndMode.DOUBLE ? new[] { (a, -1), (a, 1), (b, -1), (b, 1) } : new[] { (a, 0), (b, 0) });
                }
                foreach (var (t, side) in spots)
                {
                    var f = Frame(t);
                    var at = new Plane(f.Origin + f.YAxis * (side * (iw + inner / 4)), f.XAxis, f.YAxis);
                    parts.Add(CurveRow.Brep(CurveRow.Cylinder(at, outer / 2, inner / 2, -ih, g.Vertical + g.ProngHeight + extension)));
                }
            }
            breps = parts.ToArray();

            if (type == "SCALLOPED" && !g.BooleanCutters)
            {
                var c = g.Cutters;
                cutters = gems.Select(gem => MicroSettingObject.Cutter(MicroSettingObject.Outline(c.Shape), gem.Plane, c.StartWidth, c.EndWidth, Math.Max(c.Length, g.GemSize), c.StartHeight, c.EndHeight, c.OverGirdle, c.OverGirdleMiddle)).ToArray();
            }
            return true;
        }
    }
}

namespace ShapesKernel.Models
{
    public static partial class ChannelBackendSerializer
    {
        /// <summary>The setting's values under "channel_" (channel_channel_width, channel_gems_gem_size, channel_run_mode, ...).</summary>
        public static Dictionary<string, object> ToDictionary(ChannelSetting setting) => ModelRecord.Flatten(setting, "channel_");
    }
}
