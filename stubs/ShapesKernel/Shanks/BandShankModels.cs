// Stands in for the maker's jewelry geometry kernel (no registry serves it): the band shank models
// (two rows, pave, twisted, anniversary, eternity, wedding, class ring, contour band, matching shank, engraving), plain data.
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using ShapesKernel.Enums;

namespace ShapesKernel.Models
{
    public enum ProngTypeEnum { Shared, Individual, None, Channel, Scalloped }
    public enum WeddingRingGemsCustomDistance { Continuous, Equidistant }
    public enum EternityGemsOrientation { Natural, Rotated }
    public enum EternityBezelRailShape { Round, Square }
    public enum EternityBezelProfileShape { Straight, Concave, Convex }

    public partial class ShankProng
    {
        public double InternalDiameter { get; set; } = 0.6;
        public double Distance { get; set; } = 0.1;
        public int EndProngCount { get; set; } = 2;
        public double EndOffset { get; set; }
    }

    public partial class TwoRowsRail
    {
        public double StartAngle { get; set; } = -60;
        public double EndAngle { get; set; } = 60;
        public string CutOrientation { get; set; } = "RADIAL";
        public double RailDepth { get; set; } = 0.6;
        public double RailHeight { get; set; } = 0.3;
        public double CentralWall { get; set; } = 0.3;
        public double OuterBorder { get; set; } = 0.3;
        public double EndMargin { get; set; } = 0.5;
        public double FitTolerance { get; set; } = 0.01;
        public double Rotation { get; set; }
    }

    public partial class TwoRowsShank
    {
        public TwoRowsShank() { }
        public TwoRowsShank(FingerSize fingerSize, Asset topProfile, Asset externalProfile)
        {
            FingerSize = fingerSize;
            Classic = new Classic { FingerSize = fingerSize };
            Classic.TopProfile.Profile = topProfile ?? new Asset();
            Classic.ExternalProfile.Profile = externalProfile ?? new Asset();
        }
        public Cutter Cutter { get; set; }
        public static Cutter CreateDefaultCutter() => new Cutter();
    }

    public partial class MultiRowRows
    {
        public double StartAngle { get; set; } = -60;
        public double EndAngle { get; set; } = 60;
    }

    public partial class MultiRowShank
    {
        public MultiRowShank() { }
        public MultiRowShank(FingerSize fingerSize, Asset topProfile, Asset externalProfile)
        {
            FingerSize = fingerSize;
            Classic = new Classic { FingerSize = fingerSize };
            Classic.TopProfile.Profile = topProfile ?? new Asset();
            Classic.ExternalProfile.Profile = externalProfile ?? new Asset();
        }
        public Cutter Cutter { get; set; }
    }

    // Advanced Pave Shank: a band with any number of rows of gems.
    public partial class PaveShankClassic
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public ClassicProfile TopProfile { get; set; } = new ClassicProfile { Width = 4, Height = 1.8 };
        public ClassicAdvanced Advanced { get; set; } = new ClassicAdvanced();
    }

    public partial class PaveShankRow
    {
        public double GemSize { get; set; } = 1.2;
        public double Offset { get; set; }
        public double Spacing { get; set; } = 0.15;
        public double StartAngle { get; set; } = -45;
        public double EndAngle { get; set; } = 45;
        public bool Mirror { get; set; }
        public string ColorHex { get; set; } = "#FFFFFF";
    }

    public partial class PaveShankProng
    {
        public double Diameter { get; set; } = 0.5;
        public double Height { get; set; } = 0.3;
    }

    public partial class PaveShankGems
    {
        public List<PaveShankRow> Rows { get; set; } = DefaultRows();
        public List<PaveShankProng> Prongs { get; set; } = new List<PaveShankProng>();
        public static List<PaveShankRow> DefaultRows() => new List<PaveShankRow> { new PaveShankRow { Offset = -0.7 }, new PaveShankRow { Offset = 0.7 } };
    }

    public partial class PaveShankCutter
    {
        public bool Enabled { get; set; }
        public Cutter Parameters { get; set; } = new Cutter();
    }

    public partial class PaveShank
    {
        public PaveShank() { }
        public PaveShank(FingerSize fingerSize, Asset profile)
        {
            FingerSize = fingerSize;
            Classic = new PaveShankClassic { FingerSize = new FingerSize(fingerSize) };
            Classic.TopProfile.Profile = profile ?? new Asset();
        }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public PaveShankClassic Classic { get; set; } = new PaveShankClassic();
        public PaveShankGems Rail { get; set; } = new PaveShankGems();
        public PaveShankCutter Cutters { get; set; } = new PaveShankCutter();
    }

    public partial class TwistedShank
    {
        public TwistedShank() { }
        public TwistedShank(FingerSize fingerSize, Asset profile)
        {
            FingerSize = fingerSize;
            TopProfile.Profile = profile ?? new Asset();
            BottomProfile.Profile = profile ?? new Asset();
        }
        /// <summary>Throws when a size cannot make a band.</summary>
        public void ValidateOrDie()
        {
            if (FingerSize == null || FingerSize.Diameter <= 0) throw new ArgumentException("The ring diameter must be positive.");
            if (TopProfile.Width <= 0 || TopProfile.Height <= 0 || BottomProfile.Width <= 0 || BottomProfile.Height <= 0)
                throw new ArgumentException("The band width and height must be positive.");
        }
    }

    public partial class Anniversary
    {
        public Anniversary() { }
        public Anniversary(FingerSize fingerSize, Asset profile, Asset bezelProfile)
        {
            FingerSize = fingerSize;
            TopProfile.Profile = profile ?? new Asset();
            BottomProfile.Profile = profile ?? new Asset();
            Bezels.Profile = bezelProfile ?? new Asset();
        }
        public void ValidateOrDie()
        {
            if (FingerSize == null || FingerSize.Diameter <= 0) throw new ArgumentException("The ring diameter must be positive.");
            if (Stones.StoneSize <= 0) throw new ArgumentException("The stone size must be positive.");
        }
    }

    public partial class EternityRails
    {
        public bool Enable { get; set; } = true;
        public EternityBezelRailShape Shape { get; set; } = EternityBezelRailShape.Round;
        public double Diameter { get; set; } = 0.8;
        public double Width { get; set; } = 0.6;
        public double Height { get; set; } = 0.6;
        public double MoveInZ { get; set; }
        public double ThreadDiameter { get; set; } = 0.4;
        public double ThreadX { get; set; }
        public double ThreadY { get; set; }
    }

    public partial class Eternity
    {
        public Eternity() { }
        public Eternity(FingerSize fingerSize, Asset upperProfile, Asset lowerProfile)
        {
            FingerSize = fingerSize;
            Shank = new EternityShank(upperProfile, lowerProfile);
        }
        public Cutter Cutters { get; set; } = new Cutter();

        public partial class EternityGems
        {
            public double SizeY { get; set; } = 2;
            public double SizeZ { get; set; } = 1.2;
            public double MinDistance { get; set; } = 0.2;
            public double MoveInZ { get; set; }
            public EternityGemsOrientation Orientation { get; set; } = EternityGemsOrientation.Natural;
        }

        public partial class EternityProngs
        {
            public double TopDiameter { get; set; } = 0.8;
            public double BottomDiameter { get; set; } = 0.8;
            public double TopDistance { get; set; }
            public double BottomDistance { get; set; }
            public double IndividualTopDistance { get; set; }
            public double IndividualBottomDistance { get; set; }
            public double HeightOverGirdle { get; set; } = 0.4;
            public double ExpansionManufacturing { get; set; }
        }

        public partial class EternityBezels
        {
            public EternityRails TopRail { get; set; } = new EternityRails();
            public EternityRails BottomRail { get; set; } = new EternityRails();
            public EternityBezelProfileShape Profile { get; set; } = EternityBezelProfileShape.Straight;
            public bool RemoveFinger { get; set; }
        }

        public partial class EternityShankParams
        {
            public Asset Profile { get; set; } = new Asset();
            public string Type { get; set; } = "SOLID";
            public double ProfileThickness { get; set; } = 1;
            public double HeightComfort { get; set; }
            public int ProfileOrientation { get; set; }
        }

        public partial class EternityShank
        {
            public EternityShank() { }
            public EternityShank(Asset upperProfile, Asset lowerProfile)
            {
                UpperParams.Profile = upperProfile ?? new Asset();
                LowerParams.Profile = lowerProfile ?? new Asset();
            }
            public double StartingCap { get; set; }
            public double EndingCap { get; set; }
        }
    }

    public partial class WeddingGems
    {
        public WeddingRingGemsCustomDistance CustomDistance { get; set; } = WeddingRingGemsCustomDistance.Continuous;
        public double MinDistance { get; set; } = 0.2;
        public double Vertical { get; set; }
        public double GemInside { get; set; } = 0.1;
        public double InnerWidth { get; set; } = 0.8;
        public double InnerHeight { get; set; } = 0.5;
        public ProngTypeEnum ProngType { get; set; } = ProngTypeEnum.Shared;
        public double ProngDiameter { get; set; } = 0.6;
        public double ProngHeight { get; set; } = 0.3;
        public double ProngMoveInZ { get; set; }
        public bool ProngAutomaticDiameter { get; set; } = true;
        public double ExtensionManufacturing { get; set; }
        public bool BooleanCutters { get; set; } = true;
        public bool EnableScallopRemoveChannel { get; set; }
    }

    public partial class WeddingRing
    {
        public WeddingRing() { }
        public WeddingRing(Asset profile, Metal metal, FingerSize fingerSize)
        {
            Metal = metal;
            FingerSize = fingerSize ?? new FingerSize();
            Profile.Profile = profile ?? new Asset();
        }
    }

    public partial class PlainBand
    {
        public PlainBand() { }
        public PlainBand(Asset profile, Metal metal, FingerSize fingerSize) { Ring = new WeddingRing(profile, metal, fingerSize); }
        public WeddingRing Ring { get; set; } = new WeddingRing();
    }

    public partial class WeddingBand
    {
        public WeddingBand() { }
        public WeddingBand(Asset profile, Metal metal, FingerSize fingerSize) { Ring = new WeddingRing(profile, metal, fingerSize); }
        public WeddingRing Ring { get; set; } = new WeddingRing();
    }

    public partial class ClassRing
    {
        public ClassRing() { }
        public ClassRing(FingerSize fingerSize) { FingerSize = fingerSize; }
        public FingerSize FingerSize { get; set; } = new FingerSize();
    }

    // Contour Band / Matching Shank: a band fitted around a mother geometry (a ring or gemset), with gems along it.
    public partial class FittedBandGems
    {
        public bool Enable { get; set; }
        public string Distribution { get; set; } = "ANGLE";
        public double StartAngle { get; set; } = -60;
        public double EndAngle { get; set; } = 60;
        public double TopAngle { get; set; }
        public double RowOffset { get; set; }
        public string GemShape { get; set; } = "ROUND";
        public double GemSize { get; set; } = 1.2;
        public double MinDistance { get; set; } = 0.15;
        public double Vertical { get; set; }
        public double Margin { get; set; } = 0.3;
        public string TypeProng { get; set; } = "SHARED";
        public bool EnableScallopRemoveChannel { get; set; }
        public double InnerWidth { get; set; } = 0.8;
        public double InnerHeight { get; set; } = 0.5;
        public double BottomInnerWidth { get; set; } = 0.8;
        public double BottomInnerHeight { get; set; } = 0.5;
        public double BrightCut { get; set; }
        public bool GemGradient { get; set; }
        public int GemGradientPoints { get; set; } = 2;
        public double GemSizeStart { get; set; } = 1.2;
        public double GemSizeMiddle { get; set; } = 1.2;
        public double GemSizeEnd { get; set; } = 1.2;
        public double GemSizeMiddlePosition { get; set; } = 0.5;
        public double GemInside { get; set; } = 0.1;
        public double ProngHeight { get; set; } = 0.3;
        public double ProngDiameter { get; set; } = 0.5;
        public bool AutomaticProngDiameter { get; set; } = true;
        public double ProngTopDiameter { get; set; } = 0.5;
        public double ProngBottomDiameter { get; set; } = 0.5;
        public double ProngGrow { get; set; }
        public double ProngMinDiameter { get; set; } = 0.4;
        public int EndProngCount { get; set; } = 2;
        public double ProngSpacing { get; set; }
        public double ProngDistance { get; set; }
        public double ExtensionForManufacturing { get; set; }
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
        public bool EnableDrill { get; set; }
        public string DrillType { get; set; } = "ROUND";
        public double DrillWidth { get; set; } = 0.8;
        public double DrillHeight { get; set; } = 1;
        public bool DrillAllowIntersection { get; set; }
        public bool BooleanCutters { get; set; } = true;
    }

    public partial class ContourBandGems : FittedBandGems { }

    public partial class MatchingShankGems : FittedBandGems { }

    public partial class ContourBand
    {
        public ContourBand() { }
        public ContourBand(FingerSize fingerSize) { FingerSize = fingerSize; }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public Asset Profile { get; set; }
        public double ProfileWidth { get; set; } = 2;
        public double ProfileHeight { get; set; } = 1.6;
        public double BottomWidth { get; set; } = 2;
        public double BottomHeight { get; set; } = 1.4;
        public double Comfort { get; set; } = 0.3;
        public string InteriorType { get; set; } = "SOLID";
        public string FitMode { get; set; } = "CONTOUR";
        public double Clearance { get; set; } = 0.1;
        public double Distance { get; set; } = 0.2;
        public double TopDistance { get; set; }
        public double ShoulderSmoothing { get; set; } = 0.5;
        public int NumberOfPoints { get; set; } = 64;
        public bool BothSides { get; set; }
        public bool FlipSide { get; set; }
        public bool CurveFromFingerSize { get; set; } = true;
        public Guid RingCurveId { get; set; }
        public string RingCurveData { get; set; }
        public List<Guid> MotherIds { get; set; } = new List<Guid>();
        public ContourBandGems Gems { get; set; } = new ContourBandGems();
        public void SetMotherIds(IEnumerable<Guid> ids) { MotherIds = ids == null ? new List<Guid>() : new List<Guid>(ids); }
        public static string NormalizeFitMode(string mode) => (mode ?? "CONTOUR").Trim().ToUpperInvariant();
    }

    public partial class MatchingShank
    {
        public MatchingShank() { }
        public MatchingShank(FingerSize fingerSize) { FingerSize = fingerSize; }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public Asset Profile { get; set; }
        public double ProfileWidth { get; set; } = 2;
        public double ProfileHeight { get; set; } = 1.6;
        public double BottomWidth { get; set; } = 2;
        public double BottomHeight { get; set; } = 1.4;
        public double Comfort { get; set; } = 0.3;
        public string InteriorType { get; set; } = "SOLID";
        public double Clearance { get; set; } = 0.1;
        public double Distance { get; set; } = 0.2;
        public double TopDistance { get; set; }
        public int NumberOfPoints { get; set; } = 64;
        public bool BothSides { get; set; }
        public bool FlipSide { get; set; }
        public bool CurveFromFingerSize { get; set; } = true;
        public Guid RingCurveId { get; set; }
        public string RingCurveData { get; set; }
        public List<Guid> MotherIds { get; set; } = new List<Guid>();
        public MatchingShankGems Gems { get; set; } = new MatchingShankGems();
        public void SetMotherIds(IEnumerable<Guid> ids) { MotherIds = ids == null ? new List<Guid>() : new List<Guid>(ids); }
    }

    // Engraving: text flowed along the inside of the ring.
    public partial class EngraveRingParams
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public double AngleDeg { get; set; }
        public TextOnCurve TextOnCurve { get; set; } = new TextOnCurve();
    }

    public partial class ClassRingTopSide
    {
        public double TopHeight { get; set; } = 3;
        public double TopWidth { get; set; } = 14;
        public double StandHeight { get; set; } = 1;
        public double Depth { get; set; } = 12;
        public double Offset { get; set; }
    }

    public partial class ClassRingShank
    {
        public double TopSurfaceHeight { get; set; } = 3;
        public double Angle { get; set; } = 30;
        public double BottomHeight { get; set; } = 1.6;
        public double BottomWidth { get; set; } = 3;
        public double SideWidth { get; set; } = 8;
    }

    public partial class ClassRingGem
    {
        public string GemShape { get; set; } = "OVAL";
        public string StoneType { get; set; } = "FACETED";
        public double CabochonHeight { get; set; } = 2;
        public double MoveZ { get; set; }
    }

    public partial class ClassRing
    {
        public ClassRingTopSide TopSide { get; set; } = new ClassRingTopSide();
        public ClassRingShank Shank { get; set; } = new ClassRingShank();
        public ClassRingGem Gem { get; set; } = new ClassRingGem();
    }

    public partial class AnniversaryProfile : BandProfile { }

    public partial class TwistedShankProfile : BandProfile { }

    public partial class WeddingRings
    {
        public string Region { get; set; } = "CUSTOM";
    }
}
