// Stands in for the maker's jewelry geometry kernel (no registry serves it): shank design models (plain data).
using System;
using System.Collections.Generic;
using ShapesKernel.Enums;
using ShapesKernel.Gems;

namespace ShapesKernel.Models
{
    public enum EternityGemsDistribution { Full, Half, ThreeQuarters, FiveStones, SevenStones, NineStones }
    public enum SignetShapeMode { Profile, Round }
    public enum WeddingRingGemsShape { Round, Princess }
    public enum WeddingRingGemsDistribution { Full, Half, Quarter, Custom }

    public partial class ClassicProfile
    {
        public Asset Profile { get; set; } = new Asset();
        public bool Enable { get; set; } = true;
        public double Width { get; set; } = 2.5;
        public double Height { get; set; } = 1.6;
        public string Type { get; set; } = "SOLID";
        public double Comfort { get; set; } = 0.3;
        public double Thickness { get; set; } = 1.0;
        public double Rotation { get; set; }
        public double Displacement { get; set; }
    }

    // The band section of the twisted and anniversary shanks.
    public partial class BandProfile
    {
        public Asset Profile { get; set; } = new Asset();
        public double Width { get; set; } = 2.5;
        public double Height { get; set; } = 1.6;
        public string Type { get; set; } = "SOLID";
        public double Comfort { get; set; } = 0.3;
    }

    public partial class ClassicExternalProfile
    {
        public bool Enable { get; set; }
        public Asset Profile { get; set; } = new Asset();
        public double Top { get; set; } = 1;
        public double Mid { get; set; } = 1;
        public double Bot { get; set; } = 1;
    }

    public partial class ClassicAdvanced
    {
        public string OpeningType { get; set; } = "NONE";
        public double CutLength { get; set; } = 5;
        public double CutBumping { get; set; }
        public double StrangleOpening { get; set; } = 10;
        public double StrangleBaseX { get; set; } = 4;
        public double StrangleBaseY { get; set; } = 2;
        public double StrangleBaseZ { get; set; } = 1;
    }

    public partial class GemCutters
    {
        public bool Enable { get; set; }
        public double StartHeight { get; set; } = 0.5;
        public double StartWidth { get; set; } = 0.5;
        public double EndHeight { get; set; } = 0.5;
        public double EndWidth { get; set; } = 0.5;
        public double Length { get; set; } = 1;
    }

    public partial class ClassicGems
    {
        public bool Enable { get; set; }
        public string GemShape { get; set; } = "ROUND";
        public double GemSize { get; set; } = 1.5;
        public string Mode { get; set; } = "ANGLE";
        public bool IsByCount => string.Equals(Mode, "COUNT", StringComparison.OrdinalIgnoreCase);
        public int Count { get; set; } = 10;
        public double Angle { get; set; } = 90;
        public string TypeProng { get; set; } = "SHARED";
        public double BrightCut { get; set; }
    }

    public partial class Classic
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public ClassicProfile TopProfile { get; set; } = new ClassicProfile();
        public ClassicProfile BottomProfile { get; set; } = new ClassicProfile { Enable = false };
        public ClassicProfile MidProfile { get; set; } = new ClassicProfile { Enable = false };
        public ClassicExternalProfile ExternalProfile { get; set; } = new ClassicExternalProfile();
        public ClassicGems Gems { get; set; } = new ClassicGems();
        public ClassicAdvanced Advanced { get; set; } = new ClassicAdvanced();
    }

    // Gems of the cathedral shanks.
    public partial class ShankGems
    {
        public bool Enable { get; set; }
        public string GemShape { get; set; } = "ROUND";
        public double GemSize { get; set; } = 1.5;
        public string Mode { get; set; } = "ANGLE";
        public string TypeProng { get; set; } = "SHARED";
    }

    public partial class CathedralShank
    {
        public Asset Profile { get; set; } = new Asset();
        public bool BridgeEnable { get; set; } = true;
    }

    public partial class Cathedral
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public CathedralShank Shank { get; set; } = new CathedralShank();
        public ShankGems Gems { get; set; } = new ShankGems();
    }

    public partial class AdvancedCathedralStation
    {
        public Asset Profile { get; set; } = new Asset();
        public double Width { get; set; } = 2.5;
        public double Height { get; set; } = 1.6;
    }

    public partial class AdvancedCathedralShank
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public List<AdvancedCathedralStation> Stations { get; set; } = new List<AdvancedCathedralStation>();
        public ShankGems Gems { get; set; } = new ShankGems();
        public bool GemGradient { get; set; }
        public double GemSizeStart { get; set; } = 1.5;
        public double GemSizeEnd { get; set; } = 1.0;
        public bool BridgeEnable { get; set; } = true;
    }

    public partial class BypassShank
    {
        public Asset Profile { get; set; } = new Asset();
        public double TopWidth { get; set; } = 2.5;
        public double TopHeight { get; set; } = 1.8;
        public double BottomWidth { get; set; } = 2.2;
        public double BottomHeight { get; set; } = 1.6;
        public double CapDistance { get; set; } = 6;
        public double ArmAngle { get; set; } = 30;
        public double ArmWidth { get; set; } = 2;
        public double ArmHeight { get; set; } = 1.6;
        public bool BridgeEnable { get; set; }
        public double BridgeWidth { get; set; } = 1.5;
        public double BridgeThickness { get; set; } = 1;
    }

    public partial class BypassGems
    {
        public bool Enable { get; set; }
        public string GemShape { get; set; } = "ROUND";
        public double GemSize { get; set; } = 1.5;
        public bool GemGradient { get; set; }
        public double GemSizeStart { get; set; } = 1.5;
        public double GemSizeEnd { get; set; } = 1.0;
        public double Angle { get; set; } = 60;
        public string TypeProng { get; set; } = "SHARED";
        public double BrightCut { get; set; }
    }

    public partial class Bypass
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public BypassShank Shank { get; set; } = new BypassShank();
        public BypassGems Gems { get; set; } = new BypassGems();
    }

    public partial class GraduatedShank
    {
        public ClassicProfile TopProfile { get; set; } = new ClassicProfile();
        public ClassicProfile BottomProfile { get; set; } = new ClassicProfile { Enable = false };
        public double CutBumping { get; set; }
        public double OpeningMargin { get; set; } = 0.2;
        public bool BridgeEnable { get; set; }
        public double BridgeWidth { get; set; } = 1.5;
        public double BridgeThickness { get; set; } = 1;
        public double BridgeDiameter { get; set; }
        public double BridgeFillet { get; set; }
    }

    public partial class GraduatedGems
    {
        public bool Enable { get; set; } = true;
        public string GemShape { get; set; } = "ROUND";
        public double CenterStoneSize { get; set; } = 6.5;
        public int NumberOfStones { get; set; } = 5;
        public double SizeStart { get; set; } = 2.5;
        public double SizeEnd { get; set; } = 1.5;
        public double Distance { get; set; } = 0.2;
        public double Lift { get; set; }
        public double Vertical { get; set; }
        public double GemInside { get; set; } = 0.1;
        public double GemMoveInZStart { get; set; }
        public double GemMoveInZEnd { get; set; }
        public double InnerWidth { get; set; } = 0.8;
        public double InnerHeight { get; set; } = 0.5;
        public double BrightCut { get; set; }
        public bool ProngsEnable { get; set; } = true;
        public string TypeProng { get; set; } = "SHARED";
        public bool AutomaticProngDiameter { get; set; } = true;
        public double ProngDiameterStart { get; set; } = 0.8;
        public double ProngDiameterEnd { get; set; } = 0.6;
        public double ProngHeightStart { get; set; } = 0.5;
        public double ProngHeightEnd { get; set; } = 0.4;
        public double ProngOverGirdleStart { get; set; } = 0.3;
        public double ProngOverGirdleEnd { get; set; } = 0.2;
        public double ProngSeparationStart { get; set; }
        public double ProngSeparationEnd { get; set; }
        public double ProngMoveInZ { get; set; }
        public double ProngGrow { get; set; }
        public double ProngMinDiameter { get; set; } = 0.5;
        public int EndProngCount { get; set; } = 2;
        public bool ProngCutByRingSize { get; set; } = true;
        public bool UnderBezelEnable { get; set; }
        public double UnderBezelWidth { get; set; } = 0.6;
        public double UnderBezelHeight { get; set; }
        public double UnderBezelOverGirdle { get; set; } = 0.2;
        public double UnderBezelGirdleWidth { get; set; } = 0.4;
        public double UnderBezelBottomWidth { get; set; } = 0.6;
        public double UnderBezelGemInside { get; set; } = 0.1;
        public string DrillType { get; set; } = "NONE";
        public double DrillWidth { get; set; } = 0.8;
        public double DrillHeight { get; set; } = 1;
        public bool DrillAllowIntersection { get; set; }
        public GemCutters Cutters { get; set; } = new GemCutters();
        public GemCutters VCutters { get; set; } = new GemCutters();
        public bool BooleanCutters { get; set; } = true;
        public double ExtensionForManufacturing { get; set; }
    }

    public partial class Graduated
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public GraduatedShank Shank { get; set; } = new GraduatedShank();
        public GraduatedGems Gems { get; set; } = new GraduatedGems();
    }

    public partial class ShankProng
    {
        public double ExternalDiameter { get; set; } = 0.8;
    }

    public partial class TwoRowsRail
    {
        public double RowSpacing { get; set; } = 0.3;
        public string LayoutMode { get; set; } = "AUTO";
        public double TopAngle { get; set; } = 90;
        public string RailMode { get; set; }
    }

    public partial class TwoRowsShank
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public Classic Classic { get; set; } = new Classic();
        public TwoRowsRail Rail { get; set; } = new TwoRowsRail();
        public ClassicGems Gems { get; set; } = new ClassicGems();
        public bool GemsEnabled { get; set; } = true;
        public ShankProng Prong { get; set; } = new ShankProng();
        public bool CuttersEnabled { get; set; }
    }

    public partial class MultiRowRows
    {
        public int Count { get; set; } = 3;
        public double Distance { get; set; } = 0.2;
        public double LateralGemSize { get; set; } = 1.2;
        public string LayoutMode { get; set; } = "AUTO";
        public double TopAngle { get; set; } = 90;
    }

    public partial class MultiRowShank
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public Classic Classic { get; set; } = new Classic();
        public MultiRowRows Rows { get; set; } = new MultiRowRows();
        public ClassicGems Gems { get; set; } = new ClassicGems();
        public bool GemsEnabled { get; set; } = true;
        public ShankProng Prong { get; set; } = new ShankProng();
        public bool CuttersEnabled { get; set; }
    }

    public partial class SplitShankCurve
    {
        public double OpeningLength { get; set; } = 2;
        public double ArmHeight { get; set; } = 1;
        public double ArmOffset { get; set; }
        public double TopTangency { get; set; } = 0.5;
        public double SplitWidth { get; set; } = 3;
        public double SplitStart { get; set; } = 0.3;
        public double LateralDisplacement { get; set; }
        public double LateralInclination { get; set; }
    }

    public partial class SplitShankGems
    {
        public bool Enable { get; set; }
        public string Shape { get; set; } = "ROUND";
        public double TopSize { get; set; } = 1.5;
        public double BottomSize { get; set; } = 1.2;
        public double ShankSize { get; set; } = 1.2;
        public double TransitionSize { get; set; } = 1.3;
        public double Spacing { get; set; } = 0.2;
        public double MinDistance { get; set; } = 0.1;
        public double Vertical { get; set; }
        public double MoveInZ { get; set; }
        public double GemInside { get; set; } = 0.1;
        public double InnerWidth { get; set; } = 0.8;
        public double InnerHeight { get; set; } = 0.5;
        public double BrightCut { get; set; }
        public double MarginTop { get; set; } = 0.5;
        public double MarginBottom { get; set; } = 0.5;
        public string TypeProng { get; set; } = "SHARED";
        public double ProngHeight { get; set; } = 0.4;
        public double ProngDiameter { get; set; } = 0.6;
        public bool AutomaticProngDiameter { get; set; } = true;
        public string DrillType { get; set; } = "NONE";
        public string ChannelShape { get; set; } = "U";
        public double ChannelClearance { get; set; } = 0.05;
        public bool FlipStart { get; set; }
        public bool FlipEnd { get; set; }
        public bool VCutters { get; set; }
    }

    public partial class SplitShank
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public SplitShankCurve Curve { get; set; } = new SplitShankCurve();
        public SplitShankGems Gems { get; set; } = new SplitShankGems();
    }

    public partial class TwistedShankTwist
    {
        public bool Enable { get; set; } = true;
        public double StartAngle { get; set; } = 30;
        public double EndAngle { get; set; } = 180;
        public double Transition { get; set; } = 15;
        public double Pitch { get; set; } = 2;
        public double Depth { get; set; } = 0.4;
        public bool Mirror { get; set; } = true;
        public bool InteriorSmooth { get; set; } = true;
    }

    public partial class TwistedShankOpening
    {
        public string OpeningType { get; set; } = "NONE";
        public double CutLength { get; set; } = 5;
        public double CutBumping { get; set; }
        public double StrangleOpening { get; set; } = 10;
        public double StrangleBaseX { get; set; } = 4;
        public double StrangleBaseY { get; set; } = 2;
        public double StrangleBaseZ { get; set; } = 1;
    }

    public partial class TwistedShank
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public BandProfile TopProfile { get; set; } = new BandProfile { Width = 3, Height = 2 };
        public BandProfile BottomProfile { get; set; } = new BandProfile();
        public TwistedShankTwist Twist { get; set; } = new TwistedShankTwist();
        public TwistedShankOpening Opening { get; set; } = new TwistedShankOpening();
    }

    public partial class AnniversaryStones
    {
        public EternityGemsDistribution Distribution { get; set; } = EternityGemsDistribution.Half;
        public GemShape Shape { get; set; } = GemShape.Round;
        public GemCompound Compound { get; set; } = GemCompound.Diamond;
        public string StoneSizeDistribution { get; set; } = "UNIFORM";
        public bool IsGraduated => string.Equals(StoneSizeDistribution, "GRADUATED", StringComparison.OrdinalIgnoreCase);
        public double StoneSize { get; set; } = 2;
        public double CenterStoneSize { get; set; } = 3;
        public double SideStoneSize { get; set; } = 1.5;
        public double Elevation { get; set; } = 1;
        public bool Drill { get; set; }
    }

    public partial class AnniversaryBezels
    {
        public Asset Profile { get; set; } = new Asset();
        public double GemInside { get; set; } = 0.1;
    }

    public partial class Anniversary
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public AnniversaryStones Stones { get; set; } = new AnniversaryStones();
        public AnniversaryBezels Bezels { get; set; } = new AnniversaryBezels();
        public BandProfile TopProfile { get; set; } = new BandProfile();
        public BandProfile BottomProfile { get; set; } = new BandProfile();
    }

    public partial class SignetParameters
    {
        public Asset Profile { get; set; } = new Asset();
        public SignetShapeMode ShapeMode { get; set; } = SignetShapeMode.Profile;
        public double Width { get; set; } = 12;
        public double Height { get; set; } = 10;
        public double HeightPosition { get; set; } = 2;
        public bool Recess { get; set; }
        public double InnerHeight { get; set; } = 0.5;
    }

    public partial class SignetRing
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public SignetParameters SignetParameters { get; set; } = new SignetParameters();
    }

    public partial class Eternity
    {
        public enum EternityProngMode { Curved, Straight }
        public enum EternityProngDistribution { Individual, Shared }
        public enum EternityBezelRailMode { Single, Double }
        public enum EternityBezelShape { Round, Square }

        public partial class EternityGems
        {
            public GemShape Shape { get; set; } = GemShape.Round;
            public GemCompound Compound { get; set; } = GemCompound.Diamond;
            public double SizeX { get; set; } = 2;
            public double Carat { get; set; } = 0.03;
            public EternityGemsDistribution Distribution { get; set; } = EternityGemsDistribution.Full;
        }

        public partial class EternityProngs
        {
            public EternityProngMode ProngMode { get; set; } = EternityProngMode.Curved;
            public EternityProngDistribution ProngsDistribution { get; set; } = EternityProngDistribution.Shared;
        }

        public partial class EternityBezels
        {
            public EternityBezelRailMode BezelRailMode { get; set; } = EternityBezelRailMode.Single;
            public EternityBezelRailShape Shape { get; set; } = EternityBezelRailShape.Round;
        }

        public partial class EternityShankParams
        {
            public int ProfileType { get; set; }
            public double Width { get; set; } = 2;
            public double Height { get; set; } = 1.5;
        }

        public partial class EternityShank
        {
            public EternityShankParams UpperParams { get; set; } = new EternityShankParams();
            public EternityShankParams LowerParams { get; set; } = new EternityShankParams();
        }

        public FingerSize FingerSize { get; set; } = new FingerSize();
        public EternityGems Gems { get; set; } = new EternityGems();
        public EternityProngs Prongs { get; set; } = new EternityProngs();
        public EternityBezels Bezels { get; set; } = new EternityBezels();
        public EternityShank Shank { get; set; } = new EternityShank();
    }

    public partial class RingCurveParameters
    {
        public string Type { get; set; } = "CLOSE";
        public double OpeningLength { get; set; } = 5;
        public double BypassOffsetInX { get; set; } = 2;
        public double BypassOffsetInY { get; set; } = 2;
        public string ShapeType { get; set; } = "ROUND";
        public double ShapeDiameter { get; set; } = 6;
        public double ShapeWidth { get; set; } = 6;
        public double ShapeHeight { get; set; } = 8;
    }

    public partial class RingCurve
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public RingCurveParameters Parameters { get; set; } = new RingCurveParameters();
    }

    public partial class SectionProfile
    {
        public Asset Profile { get; set; } = new Asset();
        public double Width { get; set; } = 2.5;
        public double Height { get; set; } = 1.6;
    }

    public partial class RingBySectionGlobal
    {
        public bool ArmEnable { get; set; }
    }

    public partial class RingBySection
    {
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public RingCurve RingCurve { get; set; } = new RingCurve();
        public SectionProfile[] SectionProfile { get; set; } = new SectionProfile[0];
        public RingBySectionGlobal RingBySectionGlobal { get; set; } = new RingBySectionGlobal();
    }

    public partial class WeddingProfile
    {
        public Asset Profile { get; set; } = new Asset();
        public double Width { get; set; } = 4;
        public double Height { get; set; } = 1.8;
    }

    public partial class WeddingGems
    {
        public bool Enable { get; set; }
        public WeddingRingGemsShape Shape { get; set; } = WeddingRingGemsShape.Round;
        public double GemSize { get; set; } = 1.5;
        public WeddingRingGemsDistribution Distribution { get; set; } = WeddingRingGemsDistribution.Half;
        public int NumberOfGems { get; set; } = 5;
    }

    public partial class WeddingRing
    {
        public Metal Metal { get; set; } = Metal.WhiteGold18K;
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public WeddingProfile Profile { get; set; } = new WeddingProfile();
        public WeddingGems Gems { get; set; } = new WeddingGems();
    }

    public partial class WeddingRings
    {
        public WeddingRing WeddingRing1 { get; set; } = new WeddingRing();
        public WeddingRing WeddingRing2 { get; set; } = new WeddingRing();
    }
}
