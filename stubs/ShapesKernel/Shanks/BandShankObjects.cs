// Stands in for the maker's jewelry geometry kernel (no registry serves it): the band shank objects. Each
// builds a band of the finger diameter through ShankShapes, sets its gems along the finger circle
// (GemGenerator sizes) with prongs and cutters, and fills its out values; the serializers flatten the model.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Objects
{
    // Two Rows and Pave (multi-row) shanks: a classic band with rows of gems across its top.
    public partial class TwoRowsShankObject
    {
        /// <summary>
        /// Builds ring geometry from a model and a placement plane, then turns models into keyed
        /// records. Each ring object's Compute makes the band, mostly through ShankShapes, and
        /// places gems on a circle of half the finger diameter plus the profile height plus any
        /// vertical offset. Prongs and cutters are then built from those gems, and results come
        /// back through ref or out arguments or properties that stay empty arrays until Compute
        /// runs. Several objects share code: Anniversary reuses EternityRingObject.Span, plain and
        /// wedding bands reuse WeddingRingsObject.Ring, and contour and matching shanks reuse
        /// FittedBand. The serializers flatten a model with ModelRecord.Flatten, and some rename
        /// its keys through BandShankRecord.Keyed and add the diameter.
        /// </summary>
        private readonly TwoRowsShank _m;
        private readonly Plane _plane;
        public TwoRowsShankObject(TwoRowsShank model, Plane plane) { _m = model; _plane = plane; }
        public ComputationMode ComputationMode { get; set; }
        public GemObject[] Gems { get; private set; } = new GemObject[0];
        public Brep[] ProngBreps { get; private set; } = new Brep[0];
        public Brep[] CutterBreps { get; private set; } = new Brep[0];

        public bool Compute(ref Brep brep, ref string message)
        {
            var top = _m.Classic.TopProfile;
            double d = _m.FingerSize.Diameter;
            if (d <= 0) { message = "The ring diameter must be positive."; return false; }
            brep = ShankShapes.ClassicBand(_plane, d, _m.Classic, out double gap);
            if (_m.GemsEnabled)
            {
                var g = _m.Gems;
                var (from, to) = ShankShapes.Layout(_m.Rail.LayoutMode, _m.Rail.StartAngle, _m.Rail.EndAngle, _m.Rail.TopAngle);
                double offset = (g.GemSize + _m.Rail.RowSpacing) / 2;
                Gems = ShankShapes.Clear(new[] { -offset, offset }.SelectMany(y => ShankShapes.Gems(_plane, d / 2 + top.Height + g.Vertical, ShankShapes.Shape(g.GemShape),
                    GemCompound.Diamond, g.GemSize, g.MinDistance, from, to, y)), _plane, gap);
                ProngBreps = ShankShapes.Prongs(Gems, g.TypeProng, _m.Prong.ExternalDiameter, g.ProngHeight);
                if (_m.CuttersEnabled) CutterBreps = ShankShapes.Cutters(Gems, _m.Cutter ?? new Cutter());
            }
            return true;
        }
    }

    public partial class MultiRowShankObject
    {
        private readonly MultiRowShank _m;
        private readonly Plane _plane;
        public MultiRowShankObject(MultiRowShank model, Plane plane) { _m = model; _plane = plane; }
        public ComputationMode ComputationMode { get; set; }
        public GemObject[] Gems { get; private set; } = new GemObject[0];
        public Brep[] ProngBreps { get; private set; } = new Brep[0];
        public Brep[] CutterBreps { get; private set; } = new Brep[0];

        public bool Compute(ref Brep brep, ref string message)
        {
            var top = _m.Classic.TopProfile;
            double d = _m.FingerSize.Diameter;
            if (d <= 0 || _m.Rows.Count < 1) { message = "The ring diameter and the row count must be positive."; return false; }
            brep = ShankShapes.ClassicBand(_plane, d, _m.Classic, out double gap);
            if (_m.GemsEnabled)
            {
                var g = _m.Gems;
                var (from, to) = ShankShapes.Layout(_m.Rows.LayoutMode, _m.Rows.StartAngle, _m.Rows.EndAngle, _m.Rows.TopAngle);
                // The central row (or the two central ones) takes the gem size, the rows beside it the lateral size.
                int n = _m.Rows.Count;
                double Size(int i) => Math.Abs(i - (n - 1) / 2.0) <= 0.5 ? g.GemSize : _m.Rows.LateralGemSize;
                var ys = new double[n];
                for (int i = 1; i < n; i++) ys[i] = ys[i - 1] + (Size(i - 1) + Size(i)) / 2 + _m.Rows.Distance;
                Gems = ShankShapes.Clear(Enumerable.Range(0, n).SelectMany(i => ShankShapes.Gems(_plane, d / 2 + top.Height + g.Vertical, ShankShapes.Shape(g.GemShape),
                    GemCompound.Diamond, Size(i), g.MinDistance, from, to, ys[i] - ys[n - 1] / 2)), _plane, gap);
                ProngBreps = ShankShapes.Prongs(Gems, g.TypeProng, _m.Prong.ExternalDiameter, g.ProngHeight);
                if (_m.CuttersEnabled) CutterBreps = ShankShapes.Cutters(Gems, _m.Cutter ?? new Cutter());
            }
            return true;
        }
    }

    // Advanced Pave Shank: any number of rows, each with its own size, offset and angles.
    public partial class PaveShankObject
    {
        private readonly PaveShank _m;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        public PaveShankObject(PaveShank model, Plane plane) { _m = model; _plane = plane; }
        public Brep[] ProngBreps { get; private set; } = new Brep[0];
        public GemObject[] Gems() => _gems;

        public bool Compute(out Brep brep, out Curve[] boundaries, out string message)
        {
            var top = _m.Classic.TopProfile;
            double d = _m.FingerSize.Diameter;
            brep = null; boundaries = new Curve[0]; message = null;
            if (d <= 0) { message = "The ring diameter must be positive."; return false; }
            brep = ShankShapes.Band(_plane, d, top.Width, top.Height);
            boundaries = ShankShapes.Edges(_plane, d, top.Width, top.Height);
            var rows = _m.Rail.Rows.SelectMany(r => r.Mirror && r.Offset != 0 ? new[] { r, new PaveShankRow { GemSize = r.GemSize, Offset = -r.Offset, Spacing = r.Spacing, StartAngle = r.StartAngle, EndAngle = r.EndAngle } } : new[] { r });
            _gems = rows.SelectMany(r => ShankShapes.Gems(_plane, d / 2 + top.Height, GemShape.Round, GemCompound.Diamond, r.GemSize, r.Spacing, r.StartAngle, r.EndAngle, r.Offset)).ToArray();
            var prong = _m.Rail.Prongs.FirstOrDefault() ?? new PaveShankProng();
            ProngBreps = ShankShapes.Prongs(_gems, prong.Diameter, prong.Height);
            return true;
        }
    }

    // Twisted shank: two strands wound around each other along the finger circle where the twist is in (StartAngle to
    // EndAngle from the top, fading over the transition), one plain band elsewhere; the section goes from the top size
    // under the head to the bottom size at the back, and the opening leaves the top open.
    public partial class TwistedShankObject
    {
        private readonly TwistedShank _m;
        private readonly Plane _plane;
        public TwistedShankObject(TwistedShank model, Plane plane) { _m = model; _plane = plane; }
        public Curve[] Profiles { get; private set; } = new Curve[0];

        public bool Compute(ref Brep brep, ref string message)
        {
            double r = _m.FingerSize.Diameter / 2;
            var tw = _m.Twist;
            var o = _m.Opening;
            string type = (o.OpeningType ?? "NONE").Trim().ToUpperInvariant();
            double gap = Math.Min(1.9 * Math.PI, Math.Max(0, type == "CUT" ? o.CutLength / r : type == "STRANGLE" ? o.StrangleOpening / r : 0));
            (double w, double h) Section(double deg) => (_m.TopProfile.Width + (_m.BottomProfile.Width - _m.TopProfile.Width) * deg / 180,
                _m.TopProfile.Height + (_m.BottomProfile.Height - _m.TopProfile.Height) * deg / 180);
            double In(double deg) => !tw.Enable ? 0 : tw.Transition <= 0 ? (deg >= tw.StartAngle && deg <= tw.EndAngle ? 1 : 0)
                : Math.Max(0, Math.Min(1, Math.Min(deg - tw.StartAngle + tw.Transition, tw.EndAngle + tw.Transition - deg) / tw.Transition));
            const int segments = 128;
            var mesh = new Mesh();
            foreach (double phase in new[] { 0, Math.PI })
            {
                var rings = new List<IList<Point3d>>();
                for (int k = 0; k < (gap > 0 ? segments + 1 : segments); k++)
                {
                    double a = -(gap / 2 + (2 * Math.PI - gap) * k / segments), deg = Math.Abs(Math.IEEERemainder(a, 2 * Math.PI)) * 180 / Math.PI;
                    var (w, h) = Section(deg);
                    double f = In(deg), depth = Math.Min(tw.Depth, h / 2);
                    // The strands turn once per pitch of arc; mirrored sides turn the same way away from the top.
                    double t = (tw.Mirror ? Math.Abs(Math.IEEERemainder(a, 2 * Math.PI)) : a) * r / Math.Max(0.2, tw.Pitch) * 2 * Math.PI + phase;
                    // Smooth Inside keeps the inner face on the finger circle; without it the grooves lift it by up to the depth.
                    double lift = tw.InteriorSmooth ? f * depth / 2 * (1 + Math.Cos(t)) : 0;
                    var frame = MeshShapes.OnCircle(_plane, r + h / 2 + f * depth / 2 * Math.Cos(t) - lift / 2, a);
                    var centre = frame.Origin + frame.YAxis * (f * w / 4 * Math.Sin(t));
                    rings.Add(MeshShapes.Outline(OutlineKind.Ellipse, w * (1 - f / 2), h - f * depth + lift, 12).Select(p => centre + frame.YAxis * p.X + frame.ZAxis * p.Y).ToList());
                }
                mesh.Append(MeshShapes.Loft(rings, gap <= 0));
            }
            brep = new Brep { Mesh = mesh };
            Profiles = ShankShapes.Sections(_plane, 2 * r, Section(0), Section(180));
            return true;
        }
    }

    // Anniversary band: a row of touching bezel-set stones centred on the top, as many as the distribution asks
    // (uniform, or graduated from the centre stone down to the side stones), their cups running down to the finger;
    // the band, its section going from top to bottom size, closes the ring where no stones sit (no band for FULL).
    public partial class AnniversaryObject
    {
        private const double Wall = 0.3;
        private readonly Anniversary _m;
        private readonly Plane _plane;
        public AnniversaryObject(Anniversary model, Plane plane) { _m = model; _plane = plane; }
        public GemObject[] Gems { get; private set; } = new GemObject[0];
        public Brep[] CutterBreps { get; private set; } = new Brep[0];
        public Curve[] Profiles { get; private set; } = new Curve[0];

        public bool Compute(ComputationMode mode, ref Brep brep, ref string messages)
        {
            double d = _m.FingerSize.Diameter, radius = d / 2 + _m.Stones.Elevation, gap = 2 * Wall;
            var s = _m.Stones;
            var (span, count) = EternityRingObject.Span(s.Distribution);
            bool full = count < 0 && span >= 360;
            // Stone i of n: the centre size at the middle going linearly to the side size at both ends when graduated.
            List<double> Sizes(int n) => Enumerable.Range(0, n).Select(i => !s.IsGraduated || n < 2 ? s.StoneSize
                : s.CenterStoneSize + (s.SideStoneSize - s.CenterStoneSize) * Math.Abs(i - (n - 1) / 2.0) / ((n - 1) / 2.0)).ToList();
            double Arc(List<double> sizes) => sizes.Sum() + gap * (sizes.Count - (full ? 0 : 1));
            int count2 = count;
            if (count2 < 0)
                for (count2 = 0; Sizes(count2 + 1).Min() > 0 && Arc(Sizes(count2 + 1)) <= span * Math.PI / 180 * radius; count2++) { }
            var sz = Sizes(count2);
            // Touching cups along the arc, centred on the top; all round, the leftover spreads over the gaps.
            double total = Arc(sz), stretch = full && total > 0 ? 2 * Math.PI * radius / total : 1, at = -total / 2 + (full ? gap / 2 : 0);
            Gems = sz.Select(size =>
            {
                double a = (at + size / 2) * stretch / radius;
                at += size + gap;
                return CurveRow.Gem(s.Shape, s.Compound, size, MeshShapes.OnCircle(_plane, radius, a));
            }).ToArray();
            var mesh = new Mesh();
            foreach (var g in Gems)
                mesh.Append(MeshShapes.Place(MeshShapes.Tube(MeshShapes.Outline(OutlineKind.Ellipse, g.Gem.SizeX - 2 * _m.Bezels.GemInside, g.Gem.SizeY - 2 * _m.Bezels.GemInside),
                    Wall + _m.Bezels.GemInside, -s.Elevation, 0.2), g.Plane));
            (double, double) Section(double t) => (_m.TopProfile.Width + (_m.BottomProfile.Width - _m.TopProfile.Width) * t, _m.TopProfile.Height + (_m.BottomProfile.Height - _m.TopProfile.Height) * t);
            if (!full) mesh.Append(ShankShapes.Band(_plane, d, Section, Gems.Length == 0 ? 0 : Math.Min(2 * Math.PI, total / radius)).Mesh);
            brep = new Brep { Mesh = mesh };
            if (s.Drill) CutterBreps = ShankShapes.Cutters(Gems, 0.6, s.Elevation + _m.TopProfile.Height);
            Profiles = ShankShapes.Sections(_plane, d, Section(0), Section(1));
            return true;
        }
    }

    // Eternity: gems all around (or part of) the finger circle, prongs or bezel rails, and a shank where no gems sit.
    public partial class EternityRingObject
    {
        private readonly Eternity _m;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        public EternityRingObject(Eternity model, Plane plane) { _m = model; _plane = plane; }
        public GemObject[] Gems() => _gems;

        /// <summary>The angle the stones cover (degrees) and their count (-1: as many as fit).</summary>
        internal static (double span, int count) Span(EternityGemsDistribution distribution)
        {
            switch (distribution)
            {
                case EternityGemsDistribution.Full: return (360, -1);
                case EternityGemsDistribution.Half: return (180, -1);
                case EternityGemsDistribution.ThreeQuarters: return (270, -1);
                case EternityGemsDistribution.FiveStones: return (360, 5);
                case EternityGemsDistribution.SevenStones: return (360, 7);
                default: return (360, 9);
            }
        }

        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems)
        {
            double d = _m.FingerSize.Diameter;
            var g = _m.Gems;
            var (span, count) = Span(g.Distribution);
            var upper = _m.Shank.UpperParams;
            _gems = ShankShapes.Gems(_plane, d / 2 + upper.Height + g.MoveInZ, g.Shape, g.Compound, g.SizeX, g.MinDistance, -span / 2, span / 2, 0, count);
            var parts = new List<Brep> { ShankShapes.Band(_plane, d, upper.Width, upper.Height) };
            parts.AddRange(ShankShapes.Prongs(_gems, _m.Prongs.TopDiameter, _m.Prongs.HeightOverGirdle));
            gems = _gems;
            breps = parts.ToArray();
            return true;
        }
    }

    // Wedding rings: a band of the profile's width and height, with gems over part of it.
    public partial class WeddingRingsObject
    {
        private readonly WeddingRings _m;
        private readonly Plane _plane;
        public WeddingRingsObject(WeddingRings model, Plane plane) { _m = model; _plane = plane; }

        internal static bool Ring(WeddingRing ring, Plane plane, ref Brep brep, ref Curve[] curves, ref Brep[] inner, ref GemObject[] gems)
        {
            double d = ring.FingerSize.Diameter;
            if (d <= 0 || ring.Profile.Width <= 0 || ring.Profile.Height <= 0) return false;
            brep = ShankShapes.Band(plane, d, ring.Profile.Width, ring.Profile.Height, OutlineKind.Ellipse);
            curves = ShankShapes.Edges(plane, d, ring.Profile.Width, ring.Profile.Height);
            inner = new Brep[0];
            gems = new GemObject[0];
            var g = ring.Gems;
            if (!g.Enable) return true;
            // Custom: the number of gems, side by side from the top (continuous) or spread evenly all around (equidistant).
            bool custom = g.Distribution == WeddingRingGemsDistribution.Custom;
            double span = g.Distribution == WeddingRingGemsDistribution.Full || custom && g.CustomDistance == WeddingRingGemsCustomDistance.Equidistant ? 360
                : g.Distribution == WeddingRingGemsDistribution.Quarter ? 90 : 180;
            gems = ShankShapes.Gems(plane, d / 2 + ring.Profile.Height + g.Vertical, g.Shape == WeddingRingGemsShape.Princess ? GemShape.Princess : GemShape.Round,
                GemCompound.Diamond, g.GemSize, g.MinDistance, -span / 2, span / 2, 0, custom ? g.NumberOfGems : -1);
            // Prongs for the shared and individual settings; a channel (or scalloped) setting holds the gems without.
            inner = g.ProngType == ProngTypeEnum.Shared || g.ProngType == ProngTypeEnum.Individual ? ShankShapes.Prongs(gems, g.ProngDiameter, g.ProngHeight) : new Brep[0];
            return true;
        }

        public bool Compute(ComputationMode mode, ref Brep brep1, ref Curve[] curves1, ref Brep[] inner1, ref GemObject[] gems1,
            ref Brep brep2, ref Curve[] curves2, ref Brep[] inner2, ref GemObject[] gems2)
        {
            var second = new Plane(_plane.Origin + _plane.YAxis * ((_m.WeddingRing1.Profile.Width + _m.WeddingRing2.Profile.Width) / 2), _plane.XAxis, _plane.YAxis);
            return Ring(_m.WeddingRing1, _plane, ref brep1, ref curves1, ref inner1, ref gems1)
                && Ring(_m.WeddingRing2, second, ref brep2, ref curves2, ref inner2, ref gems2);
        }
    }

    public partial class PlainBandObject
    {
        private readonly PlainBand _m;
        private readonly Plane _plane;
        public PlainBandObject(PlainBand model, Plane plane) { _m = model; _plane = plane; }
        public bool Compute(ComputationMode mode, ref Brep brep, ref Curve[] curves, ref Brep[] gemBreps, ref GemObject[] gems) =>
            WeddingRingsObject.Ring(_m.Ring, _plane, ref brep, ref curves, ref gemBreps, ref gems);
    }

    public partial class WeddingBandObject
    {
        private readonly WeddingBand _m;
        private readonly Plane _plane;
        public WeddingBandObject(WeddingBand model, Plane plane) { _m = model; _plane = plane; }
        public bool Compute(ComputationMode mode, ref Brep brep, ref Curve[] curves, ref Brep[] gemBreps, ref GemObject[] gems) =>
            WeddingRingsObject.Ring(_m.Ring, _plane, ref brep, ref curves, ref gemBreps, ref gems);
    }

    // Class ring: a band widening into a top plate that seats one stone (faceted gem or cabochon).
    public partial class ClassRingObject
    {
        private readonly ClassRing _m;
        private readonly Plane _plane;
        public ClassRingObject(ClassRing model, Plane plane) { _m = model; _plane = plane; }
        public GemObject Stone { get; private set; }
        public Brep CabochonBrep { get; private set; }

        public bool Compute(ref Brep brep, ref Curve[] outlines, ref string message)
        {
            double r = _m.FingerSize.Diameter / 2;
            var frame = new Plane(_plane.Origin, _plane.YAxis, _plane.ZAxis);
            var band = ShankShapes.Band(frame, 2 * r, _m.Shank.BottomWidth, _m.Shank.BottomHeight).Mesh;
            var seat = MeshShapes.OnCircle(frame, r + _m.Shank.TopSurfaceHeight, 0);
            var outline = MeshShapes.Outline(OutlineKind.Ellipse, _m.TopSide.TopWidth, _m.TopSide.Depth);
            band.Append(MeshShapes.Place(MeshShapes.Prism(outline, -_m.TopSide.TopHeight, 0), seat));
            brep = new Brep { Mesh = band };
            var o = outline.Concat(new[] { outline[0] }).ToList();
            var plate = new PolylineCurve(o);
            plate.Transform(Transform.PlaneToPlane(Plane.WorldXY, seat));
            outlines = new Curve[] { plate };
            var stoneSeat = seat;
            stoneSeat.Origin += seat.ZAxis * _m.Gem.MoveZ;
            double size = Math.Min(_m.TopSide.TopWidth, _m.TopSide.Depth) * 0.7;
            if (string.Equals(_m.Gem.StoneType, "CABOCHON", StringComparison.OrdinalIgnoreCase))
                CabochonBrep = ShankShapes.Post(stoneSeat, size, 0, _m.Gem.CabochonHeight);
            else
                Stone = CurveRow.Gem(ShankShapes.Shape(_m.Gem.GemShape), GemCompound.Diamond, size, stoneSeat);
            return true;
        }
    }

    // Contour Band and Matching Shank: a band around the finger that clears the mother geometry's box
    // by the clearance and distance, gems along its top.
    internal static class FittedBand
    {
        public static bool Compute(Plane plane, FingerSize finger, double width, double height, double clearance, double distance, bool flip, FittedBandGems g,
            Mesh mother, Curve ringCurve, out Brep band, out GemObject[] gems, out Brep[] prongs, out Brep[] cutters, out string error)
        {
            band = null; gems = new GemObject[0]; prongs = new Brep[0]; cutters = new Brep[0]; error = null;
            if (mother == null || mother.Vertices.Count == 0) { error = "A mother geometry is required."; return false; }
            double d = ringCurve != null ? ringCurve.GetBoundingBox(true).Diagonal.X : finger.Diameter;
            var box = mother.GetBoundingBox(true);
            double shift = (flip ? box.Min.Y : box.Max.Y) - plane.Origin.Y + (flip ? -1 : 1) * (clearance + distance + width / 2);
            var beside = new Plane(plane.Origin + plane.YAxis * shift, plane.XAxis, plane.YAxis);
            band = ShankShapes.Band(beside, d, width, height);
            if (g != null && g.Enable)
            {
                gems = ShankShapes.Gems(beside, d / 2 + height + g.Vertical, ShankShapes.Shape(g.GemShape), GemCompound.Diamond, g.GemSize, g.MinDistance, g.StartAngle, g.EndAngle, g.RowOffset);
                prongs = ShankShapes.Prongs(gems, g.ProngDiameter, g.ProngHeight);
                if (g.Cutters.Enable || g.EnableDrill) cutters = ShankShapes.Cutters(gems, 1.05, g.DrillHeight);
            }
            return true;
        }
    }

    public partial class ContourBandObject
    {
        private readonly ContourBand _m; private readonly Plane _plane; private readonly Mesh _mother; private readonly Curve _ring;
        public ContourBandObject(ContourBand parameters, Plane plane, Mesh mother, Curve ringCurve) { _m = parameters; _plane = plane; _mother = mother; _ring = ringCurve; }
        public bool Compute(ComputationMode mode, out Brep band, out GemObject[] gems, out Brep[] prongs, out Brep[] cutters, out string error) =>
            FittedBand.Compute(_plane, _m.FingerSize, _m.ProfileWidth, _m.ProfileHeight, _m.Clearance, _m.Distance, _m.FlipSide, _m.Gems, _mother, _ring, out band, out gems, out prongs, out cutters, out error);
    }

    public partial class MatchingShankObject
    {
        private readonly MatchingShank _m; private readonly Plane _plane; private readonly Mesh _mother; private readonly Curve _ring;
        public MatchingShankObject(MatchingShank parameters, Plane plane, Mesh mother, Curve ringCurve) { _m = parameters; _plane = plane; _mother = mother; _ring = ringCurve; }
        public bool Compute(ComputationMode mode, out Brep band, out GemObject[] gems, out Brep[] prongs, out Brep[] cutters, out string error) =>
            FittedBand.Compute(_plane, _m.FingerSize, _m.ProfileWidth, _m.ProfileHeight, _m.Clearance, _m.Distance, _m.FlipSide, _m.Gems, _mother, _ring, out band, out gems, out prongs, out cutters, out error);
    }

    // Engraving: the text set along the inside of the ring (the finger circle), turned by the angle around the finger axis.
    public partial class EngraveRingObject
    {
        private readonly double _diameter, _angle;
        private readonly TextOnCurve _text;
        public EngraveRingObject(double diameter, double angleDeg, TextOnCurve text) { _diameter = diameter; _angle = angleDeg; _text = text; }

        public bool Compute(ref Curve[] curves, ref Brep[] breps)
        {
            if (_diameter <= 0) throw new ArgumentException("The ring diameter must be positive.");
            return new TextOnCurveObject(GetRingCurve(), _text).Compute(ref curves, ref breps);
        }

        /// <summary>The finger circle (closed) around the Y axis, its seam turned by the angle.</summary>
        public Curve GetRingCurve()
        {
            var frame = Plane.WorldXY;
            frame.Rotate(_angle * Math.PI / 180, Vector3d.YAxis, Point3d.Origin);
            return ShankShapes.FingerCircle(frame, _diameter, 128);
        }
    }

    // The record keys of the readers and scheme tables: the flattened model's paths renamed under the prefix.
    internal static class BandShankRecord
    {
        /// <summary>Each flattened key that starts with a path of the list (the first that matches) takes that path's
        /// record name under the prefix; keys no path matches stay out.</summary>
        public static Dictionary<string, object> Keyed(object model, string prefix, params (string from, string to)[] paths)
        {
            var result = new Dictionary<string, object>();
            foreach (var kv in ModelRecord.Flatten(model, string.Empty))
                foreach (var (from, to) in paths)
                    if (kv.Key.StartsWith(from, StringComparison.Ordinal)) { result[prefix + to + kv.Key.Substring(from.Length)] = kv.Value; break; }
            return result;
        }

        /// <summary>The metal's record token (GOLD_WHITE_18), the upper-case name of its value.</summary>
        public static string Token(Metal metal) =>
            Enum.GetNames(typeof(Metal)).FirstOrDefault(n => n.Contains("_") && n == n.ToUpperInvariant() && (Metal)Enum.Parse(typeof(Metal), n) == metal) ?? metal.ToString();

        // The classic band, gems and cutters of the two rows and pave (multi-row) shanks.
        public static readonly (string, string)[] Rows =
        {
            ("classic_top_profile_", "shank_top_"), ("classic_advanced_", "shank_"),
            ("gems_enabled", "gems_enable"), ("gems_gem_inside", "prongs_gem_inside"), ("gems_gem_s", "gems_gem_s"), ("gems_min_distance", "gems_min_distance"),
            ("gems_vertical", "gems_move_z"), ("gems_type_prong", "prongs_setting_mode"), ("gems_prong_height", "prongs_height"),
            ("gems_prong_move_in_z", "prongs_move_in_z"), ("gems_extension_for_manufacturing", "prongs_extension_for_mfg"),
            ("cutters_enabled", "cutters_enable"), ("cutter_", "cutters_"),
        };
    }

    public static partial class TwoRowsShankBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(TwoRowsShank m)
        {
            var d = BandShankRecord.Keyed(m, "two_rows_", BandShankRecord.Rows.Concat(new[] {
                ("classic_mid_profile_", "shank_mid_"), ("classic_bottom_profile_", "shank_bottom_"), ("classic_external_profile_", "shank_external_"),
                ("rail_rail_depth", "rail_width"), ("rail_rail_height", "rail_offset"), ("rail_rail_mode", "rail_mode"), ("rail_", "rail_"),
                ("gems_automatic_prong_diameter", "prongs_automatic_diameter"), ("prong_end_prong_count", "prongs_end_count"),
                ("prong_external_diameter", "prongs_external_diameter"), ("prong_internal_diameter", "prongs_internal_diameter"), ("prong_distance", "prongs_distance") }).ToArray());
            d["diameter"] = m.FingerSize.Diameter;
            return d;
        }
    }

    public static partial class MultiRowShankBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(MultiRowShank m)
        {
            var d = BandShankRecord.Keyed(m, "multi_row_", BandShankRecord.Rows.Concat(new[] {
                ("rows_", "rows_"), ("prong_external_diameter", "prongs_diameter"), ("prong_distance", "prongs_edge_offset"), ("prong_end_offset", "prongs_end_offset") }).ToArray());
            d["diameter"] = m.FingerSize.Diameter;
            return d;
        }
    }
    public static partial class PaveShankBackendSerializer { public static Dictionary<string, object> ToDictionary(PaveShank m) => ModelRecord.Flatten(m, "pave_shank_"); }
    public static partial class EternityBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Eternity m, string metal)
        {
            var d = BandShankRecord.Keyed(m, string.Empty, ("gems_", "gems_"), ("prongs_", "prongs_"), ("bezels_", "bezels_"),
                ("shank_upper_params_profile_thickness", "shank_upper_thickness"), ("shank_upper_params_height_comfort", "shank_upper_comfort"),
                ("shank_upper_params_profile_orientation", "shank_upper_orientation"), ("shank_upper_params_", "shank_upper_"),
                ("shank_lower_params_profile_thickness", "shank_lower_thickness"), ("shank_lower_params_height_comfort", "shank_lower_comfort"),
                ("shank_lower_params_profile_orientation", "shank_lower_orientation"), ("shank_lower_params_", "shank_lower_"), ("shank_", "shank_"));
            d["metal"] = metal;
            d["diameter"] = m.FingerSize.Diameter;
            return d;
        }
    }
    public static partial class WeddingRingsSerializer { public static Dictionary<string, object> ToDictionary(WeddingRings m) => ModelRecord.Flatten(m, string.Empty); }
    public static partial class WeddingRingsBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(WeddingRings m)
        {
            var d = Ring(m.WeddingRing1, "ring1_", "ring1_");
            foreach (var kv in Ring(m.WeddingRing2, "ring2_", "ring2_")) d[kv.Key] = kv.Value;
            return d;
        }

        /// <summary>One ring's profile and gems under the prefix, its material token and diameter under the common prefix.</summary>
        internal static Dictionary<string, object> Ring(WeddingRing ring, string prefix, string common)
        {
            var d = BandShankRecord.Keyed(ring, prefix, ("profile_", "profile_"), ("gems_", "gems_"));
            d[common + "material"] = BandShankRecord.Token(ring.Metal);
            d[common + "diameter"] = ring.FingerSize.Diameter;
            return d;
        }
    }
    public static partial class PlainBandSerializer { public static Dictionary<string, object> ToDictionary(PlainBand m) => ModelRecord.Flatten(m, string.Empty); }
    public static partial class PlainBandBackendSerializer { public static Dictionary<string, object> ToDictionary(PlainBand m) => WeddingRingsBackendSerializer.Ring(m.Ring, "plain_band_", string.Empty); }
    public static partial class WeddingBandSerializer { public static Dictionary<string, object> ToDictionary(WeddingBand m) => ModelRecord.Flatten(m.Ring, "wedding_band_"); }
    public static partial class ClassRingBackendSerializer { public static Dictionary<string, object> ToDictionary(ClassRing m) => ModelRecord.Flatten(m, "class_ring_"); }
    public static partial class ContourBandBackendSerializer { public static Dictionary<string, object> ToDictionary(ContourBand m) => ModelRecord.Flatten(m, "contour_band_"); }
    public static partial class MatchingShankBackendSerializer { public static Dictionary<string, object> ToDictionary(MatchingShank m) => ModelRecord.Flatten(m, "matching_shank_"); }
    public static partial class EngraveRingBackendSerializer { public static Dictionary<string, object> ToDictionary(EngraveRingParams m) => ModelRecord.Flatten(m, "engraving_"); }
}
