// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shank II objects. Each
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
            brep = ShankShapes.Band(_plane, d, top.Width, top.Height);
            if (_m.GemsEnabled)
            {
                double offset = (_m.Gems.GemSize + _m.Rail.RowSpacing) / 2;
                Gems = new[] { -offset, offset }.SelectMany(y => ShankShapes.Gems(_plane, d / 2 + top.Height + _m.Gems.Vertical, ShankShapes.Shape(_m.Gems.GemShape),
                    GemCompound.Diamond, _m.Gems.GemSize, _m.Gems.MinDistance, _m.Rail.StartAngle, _m.Rail.EndAngle, y)).ToArray();
                ProngBreps = ShankShapes.Prongs(Gems, _m.Prong.ExternalDiameter, _m.Gems.ProngHeight);
                if (_m.CuttersEnabled) CutterBreps = ShankShapes.Cutters(Gems, _m.Cutter);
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
            brep = ShankShapes.Band(_plane, d, top.Width, top.Height);
            if (_m.GemsEnabled)
            {
                var rows = Enumerable.Range(0, _m.Rows.Count).Select(i => (i - (_m.Rows.Count - 1) / 2.0) * (_m.Rows.LateralGemSize + _m.Rows.Distance));
                Gems = rows.SelectMany(y => ShankShapes.Gems(_plane, d / 2 + top.Height + _m.Gems.Vertical, ShankShapes.Shape(_m.Gems.GemShape),
                    GemCompound.Diamond, y == 0 ? _m.Gems.GemSize : _m.Rows.LateralGemSize, _m.Gems.MinDistance, _m.Rows.StartAngle, _m.Rows.EndAngle, y)).ToArray();
                ProngBreps = ShankShapes.Prongs(Gems, _m.Prong.ExternalDiameter, _m.Gems.ProngHeight);
                if (_m.CuttersEnabled) CutterBreps = ShankShapes.Cutters(Gems, _m.Cutter);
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

    // Twisted shank: two strands of the band section wound around each other along the finger circle.
    public partial class TwistedShankObject
    {
        private readonly TwistedShank _m;
        private readonly Plane _plane;
        public TwistedShankObject(TwistedShank model, Plane plane) { _m = model; _plane = plane; }
        public Curve[] Profiles { get; private set; } = new Curve[0];

        public bool Compute(ref Brep brep, ref string message)
        {
            double r = _m.FingerSize.Diameter / 2;
            double w = Math.Max(_m.TopProfile.Width, _m.BottomProfile.Width), h = Math.Max(_m.TopProfile.Height, _m.BottomProfile.Height);
            int turns = _m.Twist.Enable ? Math.Max(1, (int)Math.Round(2 * Math.PI * r / Math.Max(0.1, _m.Twist.Pitch))) : 0;
            var mesh = new Mesh();
            var profiles = new List<Curve>();
            foreach (double phase in new[] { 0, Math.PI })
            {
                var rings = new List<IList<Point3d>>();
                for (int k = 0; k < 128; k++)
                {
                    double a = 2 * Math.PI * k / 128, t = turns * a + phase;
                    var frame = MeshShapes.OnCircle(_plane, r + h / 2 + h / 4 * Math.Cos(t), a);
                    var centre = frame.Origin + frame.YAxis * (w / 4 * Math.Sin(t));
                    rings.Add(MeshShapes.Outline(OutlineKind.Ellipse, w / 2, h / 2, 12).Select(p => centre + frame.XAxis * p.X + frame.YAxis * p.Y).ToList());
                }
                mesh.Append(MeshShapes.Loft(rings, true));
                profiles.Add(new PolylineCurve(rings[0].Concat(new[] { rings[0][0] })));
            }
            brep = new Brep { Mesh = mesh };
            Profiles = profiles.ToArray();
            return true;
        }
    }

    // Anniversary band: a row of bezel-set stones over the band, as many as the distribution asks.
    public partial class AnniversaryObject
    {
        private readonly Anniversary _m;
        private readonly Plane _plane;
        public AnniversaryObject(Anniversary model, Plane plane) { _m = model; _plane = plane; }
        public GemObject[] Gems { get; private set; } = new GemObject[0];
        public Brep[] CutterBreps { get; private set; } = new Brep[0];
        public Curve[] Profiles { get; private set; } = new Curve[0];

        public bool Compute(ComputationMode mode, ref Brep brep, ref string messages)
        {
            double d = _m.FingerSize.Diameter;
            var s = _m.Stones;
            brep = ShankShapes.Band(_plane, d, _m.TopProfile.Width, _m.TopProfile.Height);
            var (span, count) = EternityRingObject.Span(s.Distribution);
            Gems = ShankShapes.Gems(_plane, d / 2 + _m.TopProfile.Height + s.Elevation, s.Shape, s.Compound, s.StoneSize, 2 * _m.Bezels.GemInside + 0.2, -span / 2, span / 2, 0, count);
            var bezels = Gems.Select(g => ShankShapes.Post(g.Plane, g.Gem.SizeX + 0.4, -g.Gem.SizeZ - s.Elevation, 0));
            brep = new Brep { Mesh = bezels.Aggregate(brep.Mesh.DuplicateMesh(), (m, b) => { m.Append(b.Mesh); return m; }) };
            if (s.Drill) CutterBreps = ShankShapes.Cutters(Gems, 0.6, s.Elevation + _m.TopProfile.Height);
            Profiles = ShankShapes.Edges(_plane, d, _m.TopProfile.Width, _m.TopProfile.Height);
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
            double span = g.Distribution == WeddingRingGemsDistribution.Full ? 360 : g.Distribution == WeddingRingGemsDistribution.Quarter ? 90 : 180;
            int count = g.Distribution == WeddingRingGemsDistribution.Custom ? g.NumberOfGems : -1;
            gems = ShankShapes.Gems(plane, d / 2 + ring.Profile.Height + g.Vertical, g.Shape == WeddingRingGemsShape.Princess ? GemShape.Princess : GemShape.Round,
                GemCompound.Diamond, g.GemSize, g.MinDistance, -span / 2, span / 2, 0, count);
            inner = g.ProngType == ProngTypeEnum.None ? new Brep[0] : ShankShapes.Prongs(gems, g.ProngDiameter, g.ProngHeight);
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
            band.Append(MeshShapes.Place(MeshShapes.Loft(new IList<Point3d>[] { new[] { new Point3d(0, 0, -_m.TopSide.TopHeight) }, MeshShapes.Scale(outline, 1, 1, -_m.TopSide.TopHeight), MeshShapes.Scale(outline, 1, 1, 0), new[] { Point3d.Origin } }), seat));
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
            {
                Stone = new GemGenerator().GetGemObject(ShankShapes.Shape(_m.Gem.GemShape), GemCompound.Diamond, size);
                Stone.Plane = stoneSeat;
                Stone.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, stoneSeat);
            }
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
            return new PolylineCurve(Enumerable.Range(0, 129).Select(k => MeshShapes.OnCircle(frame, _diameter / 2, 2 * Math.PI * k / 128).Origin));
        }
    }

    public static partial class TwoRowsShankBackendSerializer { public static Dictionary<string, object> ToDictionary(TwoRowsShank m) => ModelRecord.Flatten(m, "two_rows_"); }
    public static partial class MultiRowShankBackendSerializer { public static Dictionary<string, object> ToDictionary(MultiRowShank m) => ModelRecord.Flatten(m, "multi_row_"); }
    public static partial class PaveShankBackendSerializer { public static Dictionary<string, object> ToDictionary(PaveShank m) => ModelRecord.Flatten(m, "pave_shank_"); }
    public static partial class EternityBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Eternity m, string metal)
        {
            var d = ModelRecord.Flatten(m, string.Empty);
            d["material"] = metal;
            return d;
        }
    }
    public static partial class WeddingRingsSerializer { public static Dictionary<string, object> ToDictionary(WeddingRings m) => ModelRecord.Flatten(m, string.Empty); }
    public static partial class WeddingRingsBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(WeddingRings m)
        {
            var d = ModelRecord.Flatten(m.WeddingRing1, "ring1_");
            foreach (var kv in ModelRecord.Flatten(m.WeddingRing2, "ring2_")) d[kv.Key] = kv.Value;
            return d;
        }
    }
    public static partial class PlainBandSerializer { public static Dictionary<string, object> ToDictionary(PlainBand m) => ModelRecord.Flatten(m, string.Empty); }
    public static partial class PlainBandBackendSerializer { public static Dictionary<string, object> ToDictionary(PlainBand m) => ModelRecord.Flatten(m.Ring, "plain_band_"); }
    public static partial class WeddingBandSerializer { public static Dictionary<string, object> ToDictionary(WeddingBand m) => ModelRecord.Flatten(m.Ring, "wedding_band_"); }
    public static partial class ClassRingBackendSerializer { public static Dictionary<string, object> ToDictionary(ClassRing m) => ModelRecord.Flatten(m, "class_ring_"); }
    public static partial class ContourBandBackendSerializer { public static Dictionary<string, object> ToDictionary(ContourBand m) => ModelRecord.Flatten(m, "contour_band_"); }
    public static partial class MatchingShankBackendSerializer { public static Dictionary<string, object> ToDictionary(MatchingShank m) => ModelRecord.Flatten(m, "matching_shank_"); }
    public static partial class EngraveRingBackendSerializer { public static Dictionary<string, object> ToDictionary(EngraveRingParams m) => ModelRecord.Flatten(m, "engraving_"); }
}
