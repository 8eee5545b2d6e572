// Stands in for the maker's jewelry geometry kernel (no registry serves it): the halo, hidden halo and
// cluster models (plain data; defaults from the components' descriptions).
using ShapesKernel.Enums;
using ShapesKernel.Gems;

namespace ShapesKernel.Models
{
    public partial class HaloChannel
    {
        public double InnerHeight { get; set; } = 0.6;
        public double InnerWidth { get; set; } = 0.8;
        public double BrightCut { get; set; } = 0.1;
        public double DistanceToGem { get; set; } = 0.2;
        public double FilletFactor { get; set; } = 0.5;
    }

    public partial class HaloGems
    {
        public double MinDistance { get; set; } = 0.15;
        public double Vertical { get; set; }
        public double GemInside { get; set; } = 0.1;
        public double ExtensionForManufacturing { get; set; } = 0.2;
        public double ProngHeight { get; set; } = 0.3;
        public bool BooleanCutters { get; set; } = true;
        public double FilletFactor { get; set; } = 0.5;
        public string DrillType { get; set; } = "ROUND";
        public double DrillWidth { get; set; } = 0.5;
        public double DrillHeight { get; set; } = 1;
        public Cutter DrillCutter { get; set; } = new Cutter();
        public bool EnableDoubleProngSetting { get; set; }
        public bool EnableScallopRemoveChannel { get; set; }
        public double WidthGem { get; set; } = 0.5;
        public double HeightGem { get; set; } = 0.5;
        public double RailWidth { get; set; } = 0.5;
        public double RailHeight { get; set; } = 0.5;
        public double WidthProng { get; set; } = 0.5;
        public double HeightProng { get; set; } = 0.5;
        public bool AutomaticProngSize { get; set; } = true;
        public double ProngExternalDiameter { get; set; } = 0.5;
        public double ProngInternalDiameter { get; set; } = 0.4;
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
    }

    public partial class HaloProngs
    {
        public double HeightOverGirdle { get; set; } = 0.6;
        public double CapBump { get; set; } = 0.3;
        public double GemInside { get; set; } = 0.1;
        public double Rotation { get; set; }
        public double ExtensionForManufacturing { get; set; } = 0.2;
        public double InternalDiameter { get; set; } = 0.5;
        public double ExternalDiameter { get; set; } = 0.7;
        public double MoveInZ { get; set; }
        public double CapClawInside { get; set; } = 0.2;
        public double CapClawTipHeight { get; set; } = 0.3;
        public double CapClawTipWidth { get; set; } = 0.3;
        public double CapClawTipDistance { get; set; } = 0.2;
        public double CapClawTension { get; set; } = 30;
        public double CapClawHeight { get; set; }
        public int CapClawOnCurve { get; set; } = 10;
        public double Overlap { get; set; }
        public double HeightToBridge { get; set; } = 1;
        public bool StraightBridge { get; set; }
    }

    /// <summary>The prong set of a halo's (or a cluster's) centre stone.</summary>
    public partial class HaloProngsParameters : HaloProngs
    {
        public HaloProngsParameters() { }
        public HaloProngsParameters(Asset profile) { Profile = profile ?? new Asset(); }
    }

    public partial class Halo
    {
        public Halo() { }
        public Halo(Asset channelProfile, Asset prongProfile)
        {
            if (channelProfile != null) Channel.Profile = channelProfile;
            if (prongProfile != null) Prongs.Profile = prongProfile;
        }

        /// <summary>The airgaps of a halo set on a trilogy.</summary>
        public BezelOpenings AirGaps { get; set; } = new BezelOpenings();

        internal Gem CentreGem;
        public void SetGem(Gem gem) => CentreGem = gem;
    }

    /// <summary>A hidden halo's channel (the second one carries Enable).</summary>
    public partial class HiddenHaloChannelParameters : HaloChannel
    {
        public HiddenHaloChannelParameters() { }
        public HiddenHaloChannelParameters(Asset profile) { Profile = profile; }
    }

    public partial class HiddenHaloGems
    {
        public double MinDistance { get; set; } = 0.15;
        public double Vertical { get; set; }
        public bool ForceEvenNumber { get; set; }
        public bool RemoveGemsOnProngs { get; set; }
        public double GemInside { get; set; } = 0.1;
        public double ProngHeight { get; set; } = 0.3;
        public double ExtensionForManufacturing { get; set; } = 0.2;
        public double ProngDistance { get; set; } = 0.1;
        public bool AutomaticProngSize { get; set; } = true;
        public double ProngExternalDiameter { get; set; } = 0.5;
        public double ProngInternalDiameter { get; set; } = 0.4;
        public bool BooleanCutters { get; set; } = true;
        public bool EnableScallopRemoveChannel { get; set; }
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
    }

    /// <summary>The small stones of a hidden halo.</summary>
    public partial class HiddenHaloGemsParameters : HiddenHaloGems { }

    public partial class HiddenHaloProng
    {
        public double DiameterBottom { get; set; } = 0.8;
        public double Height { get; set; } = 4;
        public double HeightOverGirdle { get; set; } = 0.6;
        public double GemInside { get; set; } = 0.1;
        public double Rotation { get; set; }
        public double CapBump { get; set; } = 0.3;
        public double ExtensionForManufacturing { get; set; } = 0.2;
        public double StepDepth { get; set; } = 1;
        public double StepSmoothness { get; set; } = 50;
        public double CapClawGemInside { get; set; } = 0.2;
        public double CapClawHeight { get; set; }
        public double CapClawTension { get; set; } = 30;
        public int CapClawOnCurve { get; set; } = 10;
        public string Support { get; set; } = "NONE";
        public double SupportWidth { get; set; } = 0.5;
        public double SupportThickness { get; set; } = 0.5;
        public Asset Profile { get; set; } = new Asset();
    }

    /// <summary>The basket prong block (a hidden halo's centre-gem prongs).</summary>
    public partial class ElementGemsetBasketProngParameters : HiddenHaloProng
    {
        public ElementGemsetBasketProngParameters() { }
        public ElementGemsetBasketProngParameters(Asset profile) { Profile = profile ?? new Asset(); }
    }

    public partial class HiddenHalo
    {
        public HiddenHalo() { }
        public HiddenHalo(Asset channelProfile, Asset prongProfile)
        {
            Channel = new HiddenHaloChannelParameters(channelProfile ?? new Asset());
            SecondChannel = DefaultSecondChannel(channelProfile);
            Gems = new HiddenHaloGemsParameters();
            Prongs.Profile = prongProfile ?? new Asset();
        }

        public double SquareXLength { get; set; }
        public double SquareYLength { get; set; }
        public double OvalXLength { get; set; }
        public double OvalYLength { get; set; }
        public double ProngOffset { get; set; }
        internal Gem CentreGem;
        public void SetGem(Gem gem) => CentreGem = gem;

        public static ElementGemsetBasketProngParameters DefaultProng(Asset profile) => new ElementGemsetBasketProngParameters(profile);
        public static HiddenHaloChannelParameters DefaultSecondChannel(Asset profile) =>
            new HiddenHaloChannelParameters(profile) { Enable = false, Height = 1, Width = 1.2, PositionZ = 1.5 };
    }

    public partial class ClusterGems
    {
        public double MinDistance { get; set; } = 0.15;
        public double DistanceToGem { get; set; } = 0.2;
        public double ZPosition { get; set; }
        public double FilletFactor { get; set; } = 0.5;
    }

    public partial class ClusterGemsRail
    {
        public double Diameter1 { get; set; } = 0.6;
        public double MoveInZ1 { get; set; }
        public double ThreadDiameter1 { get; set; } = 0.5;
        public double Diameter2 { get; set; } = 0.6;
        public double MoveInZ2 { get; set; } = -1;
        public double ThreadDiameter2 { get; set; } = 0.5;
    }

    public partial class ClusterProngs
    {
        public string ProngsType { get; set; } = "ROUND";
        public double IntDistance { get; set; }
        public double IntHeightOverGirdle { get; set; } = 0.5;
        public double IntHeightUnderGirdle { get; set; } = 2;
        public double IntMoveInZ { get; set; }
        public double IntGemsExtensionForManufacturing { get; set; } = 0.2;
        public double ExtDistance { get; set; }
        public double ExtHeightOverGirdle { get; set; } = 0.5;
        public double ExtMoveInZ { get; set; }
        public double ExtGemsExtensionForManufacturing { get; set; } = 0.2;
        public double CentralGemInside { get; set; } = 0.1;
        public double CentralHeightOverGirdle { get; set; } = 0.5;
        public double CentralMoveInZ { get; set; }
        public double CentralGemsExtensionForManufacturing { get; set; } = 0.2;
    }

    public partial class ClusterGemBase
    {
        public bool Enable { get; set; } = true;
        public double Rotation { get; set; }
        public double MoveInZ { get; set; }
        public double RailInsideGemPercentage { get; set; } = 20;
        public double BendHeight { get; set; }
        public double BendRotation { get; set; }
    }

    public partial class Cluster
    {
        public HaloProngsParameters CenterProngs { get; set; }
        public bool CenterProngsEnabled { get; set; }
        internal Gem CentreGem;
        public void SetGem(Gem gem) => CentreGem = gem;
    }
}
