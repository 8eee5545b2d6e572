// Stands in for the maker's jewelry geometry kernel (no registry serves it): the members the shank components
// (Classic, Cathedral, Advanced Cathedral, Bypass, Graduated, Ring Curve, Ring by Section, Split Shank) add to the shank models.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShapesKernel.Models
{
    // The gem settings the shank rows share: channel, prongs, drill and cutters.
    public partial class ClassicGems
    {
        public double MinDistance { get; set; } = 0.1;
        public double Vertical { get; set; }
        public double InnerHeight { get; set; } = 0.5;
        public double InnerWidth { get; set; } = 0.8;
        public double Margin { get; set; } = 0.2;
        public double ProngHeight { get; set; } = 0.4;
        public double ProngMoveInZ { get; set; }
        public double ExtensionForManufacturing { get; set; }
        public double GemInside { get; set; } = 0.1;
        public bool AutomaticProngDiameter { get; set; } = true;
        public double ProngDiameter { get; set; } = 0.6;
        public bool AutomaticProngDistance { get; set; } = true;
        public double ProngDistance { get; set; }
        public bool EnableScallopRemoveChannel { get; set; }
        public string DrillType { get; set; } = "NONE";
        public double DrillWidth { get; set; } = 0.8;
        public double DrillHeight { get; set; } = 1;
        public bool DrillAllowIntersection { get; set; }
        public bool ShowDrillCutters { get; set; }
        public bool SplitRunAtTop { get; set; }
        public bool BooleanCutters { get; set; } = true;
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
        public Cutter DrillCutter { get; set; }
    }

    public partial class ClassicMountingHoles
    {
        public string Mode { get; set; } = "NONE";
        public double Diameter { get; set; } = 1;
        public double Depth { get; set; } = 1;
        public double Distance { get; set; } = 4;
        public double Offset { get; set; }
        public bool Through { get; set; }
        public bool FlatSeat { get; set; }
        public double SeatLength { get; set; } = 4;
    }

    public partial class Classic
    {
        public Classic() { }
        public Classic(FingerSize fingerSize, Asset ringProfile, Asset externalProfile)
        {
            FingerSize = fingerSize;
            foreach (var p in new[] { TopProfile, MidProfile, BottomProfile }) p.Profile = ringProfile;
            ExternalProfile.Profile = externalProfile;
        }

        public ClassicMountingHoles MountingHoles { get; set; }
    }

    public partial class ShankGems
    {
        public double Angle { get; set; } = 90;
        public int Count { get; set; } = 10;
        public double MinDistance { get; set; } = 0.1;
        public double Vertical { get; set; }
        public double BrightCut { get; set; }
        public double InnerHeight { get; set; } = 0.5;
        public double InnerWidth { get; set; } = 0.8;
        public double InnerMargin { get; set; } = 0.1;
        public double Margin { get; set; } = 0.2;
        public double ProngHeight { get; set; } = 0.4;
        public double GemInside { get; set; } = 0.1;
        public double ExtensionForManufacturing { get; set; }
        public bool EnableDrill { get; set; }
        public string DrillType { get; set; } = "NONE";
        public double DrillWidth { get; set; } = 0.8;
        public double DrillHeight { get; set; } = 1;
        public bool DrillAllowIntersection { get; set; }
        public bool AutomaticProngDiameter { get; set; } = true;
        public double ProngDiameter { get; set; } = 0.6;
        public bool AutomaticProngDistance { get; set; } = true;
        public double ProngDistance { get; set; }
        public double WidthGem { get; set; } = 0.5;
        public double HeightGem { get; set; } = 0.5;
        public double RailWidth { get; set; } = 0.6;
        public double RailHeight { get; set; } = 0.6;
        public bool EnableDoubleProngSetting { get; set; }
        public bool EnableScallopRemoveChannel { get; set; }
        public double WidthProng { get; set; } = 0.6;
        public double HeightProng { get; set; } = 0.4;
        public bool BooleanCutters { get; set; } = true;
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
    }

    // The gems on a cathedral's bridge: the same settings as the shank's gems.
    public partial class CathedralGems : ShankGems { }

    public partial class CathedralShank
    {
        public double TopWidth { get; set; } = 2.5;
        public double TopHeight { get; set; } = 1.8;
        public double BottomWidth { get; set; } = 2.2;
        public double BottomHeight { get; set; } = 1.6;
        public double ArmAngle { get; set; } = 30;
        public double ArmHeight { get; set; } = 3;
        public double ArmWidth { get; set; } = 2;
        public double ArmTangent { get; set; } = 0.5;
        public double CapDistance { get; set; } = 6;
        public double BridgeThickness { get; set; } = 1;
        public double BridgeWidth { get; set; } = 1.5;
        public double BridgeDiameter { get; set; }
        public double BridgeFillet { get; set; }
    }

    public partial class Cathedral
    {
        public Cathedral() { }
        public Cathedral(FingerSize fingerSize, Asset profile) { FingerSize = fingerSize; Shank.Profile = profile; }

        public int Version { get; set; } = 1;
        public CathedralGems BridgeGems { get; set; }

        /// <summary>The bridge's gems when a record has none: off, three 1 mm stones.</summary>
        public static CathedralGems DefaultBridgeGems() => new CathedralGems { Enable = false, GemSize = 1, Mode = "COUNT", Count = 3 };
    }

    public partial class AdvancedCathedralStation
    {
        public AdvancedCathedralStation() { }
        public AdvancedCathedralStation(double t, double width, double height, Asset profile) { T = t; Width = width; Height = height; Profile = profile; }
        /// <summary>Where the station sits along the arm: 0 at the bottom, 1 at the top.</summary>
        public double T { get; set; }
    }

    public partial class AdvancedCathedralShank
    {
        public AdvancedCathedralShank() { }
        public AdvancedCathedralShank(FingerSize fingerSize, Asset profile)
        {
            FingerSize = fingerSize;
            Stations = new List<AdvancedCathedralStation> { new AdvancedCathedralStation(0, 2.2, 1.6, profile), new AdvancedCathedralStation(1, 1.6, 1.3, profile) };
        }

        public double ArmHeight { get; set; } = 3;
        public double ArmOpening { get; set; } = 6;
        public double TangentPoint { get; set; } = 0.5;
        public double TipInclination { get; set; }
        public double TipRound { get; set; }
        public bool SharedProfile { get; set; } = true;
        public double BridgeAngle { get; set; }
        public double BridgeOpenAngle { get; set; }
        public double BridgeThickness { get; set; } = 1;
        public double BridgeWidth { get; set; } = 1.5;
        public double BridgeDiameter { get; set; }
        public double BridgeFillet { get; set; }
        public CathedralGems BridgeGems { get; set; }
        public int GemGradientPoints { get; set; } = 2;
        public double GemSizeMiddle { get; set; } = 1.25;
        public double GemSizeMiddlePosition { get; set; } = 0.5;
        public double ProngDistance { get; set; }
        public double ProngSpacing { get; set; }
        public double ProngGrow { get; set; }
        public double ProngMinDiameter { get; set; } = 0.5;
        public int EndProngCount { get; set; } = 2;
    }

    public partial class BypassStation
    {
        public BypassStation() { }
        public BypassStation(double t, double width, double height, Asset profile) { T = t; Width = width; Height = height; Profile = profile; }
        /// <summary>Where the station sits along the shank: 0 at the bottom, 1 at the top.</summary>
        public double T { get; set; }
        public double Width { get; set; } = 2.5;
        public double Height { get; set; } = 1.6;
        public Asset Profile { get; set; }
    }

    public partial class BypassShank
    {
        public double ArmTangent { get; set; } = 0.5;
        public double BridgeAngle { get; set; }
        public double BridgeDiameter { get; set; }
        public double Displacement { get; set; } = 2;
        public int DisplacementStart { get; set; }
        public double TipRotation { get; set; }
        public bool UseStations { get; set; }
        public List<BypassStation> Stations { get; set; }

        /// <summary>Three stations from the bottom section (t = 0) to the top one (t = 1).</summary>
        public List<BypassStation> BuildStationsFromGradient() =>
            new[] { 0, 0.5, 1 }.Select(t => new BypassStation(t, BottomWidth + (TopWidth - BottomWidth) * t, BottomHeight + (TopHeight - BottomHeight) * t, Profile)).ToList();
    }

    public partial class BypassGems
    {
        public double MinDistance { get; set; } = 0.1;
        public double Vertical { get; set; }
        public double InnerHeight { get; set; } = 0.5;
        public double InnerWidth { get; set; } = 0.8;
        public double Margin { get; set; } = 0.2;
        public double ProngHeight { get; set; } = 0.4;
        public double GemInside { get; set; } = 0.1;
        public double ExtensionForManufacturing { get; set; }
        public bool EnableDrill { get; set; }
        public string DrillType { get; set; } = "NONE";
        public double DrillWidth { get; set; } = 0.8;
        public double DrillHeight { get; set; } = 1;
        public bool DrillAllowIntersection { get; set; }
        public bool AutomaticProngDiameter { get; set; } = true;
        public double ProngDiameter { get; set; } = 0.6;
        public bool AutomaticProngDistance { get; set; } = true;
        public double ProngDistance { get; set; }
        public double ProngCenterDistance { get; set; }
        public double ProngSpacing { get; set; }
        public double ProngGrow { get; set; }
        public double ProngMinDiameter { get; set; } = 0.5;
        public int EndProngCount { get; set; } = 2;
        public int GemGradientPoints { get; set; } = 2;
        public double GemSizeMiddle { get; set; } = 1.25;
        public double GemSizeMiddlePosition { get; set; } = 0.5;
        public bool EnableScallopRemoveChannel { get; set; }
        public bool BooleanCutters { get; set; } = true;
        public MicroSettingCutters Cutters { get; set; }
        public MicroSettingVCutters VCutters { get; set; }
    }

    public partial class Bypass
    {
        public Bypass() { }
        public Bypass(FingerSize fingerSize, Asset profile) { FingerSize = fingerSize; Shank.Profile = profile; }
    }

    public partial class GraduatedGems
    {
        public Asset UnderBezelProfile { get; set; }
    }

    public partial class Graduated
    {
        public Graduated() { }
        public Graduated(FingerSize fingerSize, Asset profile) { FingerSize = fingerSize; Shank.TopProfile.Profile = profile; Shank.BottomProfile.Profile = profile; }
    }

    public partial class RingCurveParameters
    {
        public double BypassAngle { get; set; } = 30;
        public double BypassOpeningLength { get; set; } = 5;
        public double BypassTangent { get; set; } = 0.5;
        public double ShapeStartOnCircle { get; set; } = 0.25;
        public double ShapeEndOnCircle { get; set; } = 0.75;
        public double ShapeOpeningLength { get; set; } = 5;
        public double ShapeOffset { get; set; }
        public double ShapeMoveInZ { get; set; }
    }

    public partial class RingCurve
    {
        public RingCurve() { }
        public RingCurve(FingerSize fingerSize) { FingerSize = fingerSize; }
    }

    public partial class SectionProfile
    {
        /// <summary>Where the section sits along the ring curve, 0 to 1.</summary>
        public double T { get; set; }
        public double Rotation { get; set; }
        public double Displacement { get; set; }
        public string Type { get; set; } = "SOLID";
        public double Thickness { get; set; } = 1;
        public double Comfort { get; set; } = 0.3;
        public bool Enable { get; set; } = true;
    }

    public partial class BySectionProfile : SectionProfile
    {
        public BySectionProfile() { }
        public BySectionProfile(double t, Asset profile) { T = t; Profile = profile; }
    }

    public partial class RingBySectionGlobal
    {
        public bool StartFlip { get; set; }
        public bool EndFlip { get; set; }
        public double StartCapDistance { get; set; }
        public double EndCapDistance { get; set; }
        public double ArmAngle { get; set; } = 30;
        public double ArmWidth { get; set; } = 1.5;
        public double ArmThickness { get; set; } = 1;
        public double ArmDiameter { get; set; }
    }

    public partial class RingBySection
    {
        public RingBySection() { }
        public RingBySection(FingerSize fingerSize) { FingerSize = fingerSize; RingCurve = new RingCurve(fingerSize); }

        public ShankGems Gems { get; set; } = new ShankGems();

        public void AddSection(SectionProfile section) => SectionProfile = (SectionProfile ?? new SectionProfile[0]).Concat(new[] { section }).ToArray();
    }

    public partial class SplitShank
    {
        public SplitShank() { }
        public SplitShank(FingerSize fingerSize, Asset profile) { FingerSize = fingerSize; Profile = profile; }

        public Asset Profile { get; set; }
        /// <summary>Sections along the band; null keeps the profile all round.</summary>
        public RingBySection Sections { get; set; }
    }

    /// <summary>The gem values a shank row takes from its setting mode and gem size when the record leaves them unset.</summary>
    public partial class ShankGemsAdaptiveDesign
    {
        public double InnerWidth { get; set; }
        public double InnerHeight { get; set; }
        public double BrightCut { get; set; }
        /// <summary>A fixed prong diameter for settings with prongs; null otherwise.</summary>
        public double? ProngDiameter { get; set; }

        // NONE = channel (the stones sit in a slot), SHARED = prongs, SCALLOPED = pave, FLUSH = set into the metal.
        public static ShankGemsAdaptiveDesign For(string typeProng, double gemSize)
        {
            switch ((typeProng ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SHARED": return new ShankGemsAdaptiveDesign { InnerWidth = gemSize * 0.5, InnerHeight = gemSize * 0.3, ProngDiameter = Math.Max(0.5, gemSize * 0.35) };
                case "SCALLOPED": return new ShankGemsAdaptiveDesign { InnerWidth = gemSize * 0.6, InnerHeight = gemSize * 0.4, BrightCut = 0.2, ProngDiameter = Math.Max(0.4, gemSize * 0.3) };
                case "FLUSH": return new ShankGemsAdaptiveDesign { InnerWidth = gemSize * 0.8, InnerHeight = gemSize * 0.6 };
                default: return new ShankGemsAdaptiveDesign { InnerWidth = gemSize * 0.9, InnerHeight = gemSize * 0.5 };
            }
        }
    }
}
