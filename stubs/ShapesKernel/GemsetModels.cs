// Stands in for the maker's jewelry geometry kernel (no registry serves it): gemset and gem design models (plain data).
using ShapesKernel.Enums;
using ShapesKernel.Gems;

namespace ShapesKernel.Models
{
    public enum BasketProngMode { Default, Round = Default, Square, Claw, Custom, On, DEFAULT = Default, CLAW = Claw }
    public enum BasketProngType { Single, Double, Triple }
    public enum HaloProngMode { Round, Custom }
    public enum HaloProngCapMode { Off, On }
    public enum TulipProngMode { Round, Claw }
    public enum TulipOrnamentPlacement { Both, OnXAxis, OnYAxis }
    public enum TulipOrnamentType { None, Union, Leaf }
    public enum CabochonType { Cabochon, FlatTipSingleBevel, FlatTipDoubleBevel, BuffedTipSingleBevel, BuffedTipDoubleBevel }
    public enum CabochonShape { Round, Oval, Rectangular, Heart, Pear, Marquise, Diamond }

    public partial class BezelParameters
    {
        public Asset Profile { get; set; } = new Asset();
        public double Height { get; set; } = 2;
        public double Width { get; set; } = 0.6;
        public double GemInside { get; set; } = 0.1;
        public double GirdleHeight { get; set; } = 0.5;
        public double GirdleWidth { get; set; } = 0.2;
        public int Support { get; set; }
        public double SupportWidth { get; set; } = 0.5;
        public double SupportThickness { get; set; } = 0.5;
        public double BottomWidth { get; set; } = 0.6;
        public double WallAngle { get; set; }
        public double SeatWidth { get; set; } = 0.2;
    }

    // The airgaps and the cutters of a bezel.
    public partial class BezelOpenings
    {
        public bool Enable { get; set; }
        public Asset Profile { get; set; } = new Asset();
        public int Number { get; set; } = 4;
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        public double Rotation { get; set; }
        public double RotationV { get; set; }
        public double RotationGlobal { get; set; }
        public double MoveInVertical { get; set; }
    }

    public partial class Bezel
    {
        public BezelParameters Parameters { get; set; } = new BezelParameters();
        public BezelOpenings AirGaps { get; set; } = new BezelOpenings();
        public BezelOpenings Cutters { get; set; } = new BezelOpenings();
    }

    public partial class BasketProng
    {
        public int Number { get; set; } = 4;
        public Asset Profile { get; set; }
        public BasketProngMode Mode { get; set; } = BasketProngMode.Round;
        public BasketProngType ProngType { get; set; } = BasketProngType.Single;
        public bool StraightProng { get; set; }
        public bool VProngs { get; set; }
        public double DiameterTop { get; set; } = 1;
        public double DiameterBottom { get; set; } = 0.8;
    }

    public partial class BasketRail
    {
        public bool Enable { get; set; } = true;
        public Asset Profile { get; set; }
        public BasketProngMode Mode { get; set; } = BasketProngMode.Round;
        public bool HasGems { get; set; }
    }

    public partial class Basket
    {
        public BasketProng Prong { get; set; } = new BasketProng();
        public BasketRail BaseRail { get; set; } = new BasketRail();
        public BasketRail UpperRail { get; set; } = new BasketRail { Enable = false };
    }

    public partial class MartiniProng
    {
        public Asset Profile { get; set; } = new Asset();
        public BasketProngMode Mode { get; set; } = BasketProngMode.Round;
        public double DiameterTop { get; set; } = 1;
        public double DiameterBottom { get; set; } = 0.8;
        public double Height { get; set; } = 4;
    }

    public partial class MartiniUpperRail
    {
        public bool Enable { get; set; }
        public Asset Profile { get; set; } = new Asset();
        public BasketProngMode Mode { get; set; } = BasketProngMode.Round;
        public double DiameterPercentage { get; set; } = 80;
    }

    public partial class MartiniSideBezel
    {
        public bool Enable { get; set; }
        public GemShape GemShape { get; set; } = GemShape.Round;
        public double GemSize { get; set; } = 2;
        public double Width { get; set; } = 0.5;
    }

    public partial class Martini
    {
        public MartiniProng Prong { get; set; } = new MartiniProng();
        public MartiniUpperRail UpperRail { get; set; } = new MartiniUpperRail();
        public MartiniSideBezel SideBezel { get; set; } = new MartiniSideBezel();
    }

    public partial class TulipProng
    {
        public int Number { get; set; } = 4;
        public TulipProngMode Mode { get; set; } = TulipProngMode.Round;
        public double PipeDiameter { get; set; } = 0.9;
        public double PipeDiameterTop { get; set; } = 0.9;
        public double Height { get; set; } = 4;
        public double DepthBulge { get; set; } = 0.5;
    }

    public partial class TulipOrnament
    {
        public TulipOrnamentType Type { get; set; } = TulipOrnamentType.None;
        public TulipOrnamentPlacement Placement { get; set; } = TulipOrnamentPlacement.Both;
        public double Diameter { get; set; } = 1;
        public double Length { get; set; } = 2;
    }

    public partial class Tulip
    {
        public TulipProng Prong { get; set; } = new TulipProng();
        public TulipOrnament Ornament { get; set; } = new TulipOrnament();
    }

    public partial class TrellisGemset
    {
        public enum TrellisProngMode { Round, Claw }
        public enum TrellisRailMode { Round, Custom }

        public partial class TrellisProngs
        {
            public TrellisProngMode ProngMode { get; set; } = TrellisProngMode.Round;
            public double ProngsDiameter { get; set; } = 1;
            public double ProngsDiameterTop { get; set; } = 1;
            public TrellisProngProfile BottomProfile { get; set; }
            public double OpeningAngle { get; set; } = 30;
            public double CrossHeight { get; set; } = 2;
        }

        public partial class TrellisUpperRail
        {
            public bool Enable { get; set; }
            public Asset Profile { get; set; } = new Asset();
            public TrellisRailMode Mode { get; set; } = TrellisRailMode.Round;
            public double Diameter { get; set; } = 0.8;
        }

        public TrellisProngs Prongs { get; set; } = new TrellisProngs();
        public TrellisUpperRail UpperRail { get; set; } = new TrellisUpperRail();
        public bool Rotate90 { get; set; }
    }

    public partial class HiddenHaloProng
    {
        public int Number { get; set; } = 4;
        public bool SteppedProng { get; set; }
        public bool StraightProng { get; set; }
        public double DiameterTop { get; set; } = 1;
        public BasketProngMode Mode { get; set; } = BasketProngMode.Round;
    }

    public partial class HaloChannel
    {
        public bool Enable { get; set; } = true;
        public Asset Profile { get; set; } = new Asset();
        public double Height { get; set; } = 1.2;
        public double Width { get; set; } = 1.5;
        public double Rotation { get; set; }
        public double PositionZ { get; set; }
    }

    public partial class HiddenHaloGems
    {
        public GemShape Shape { get; set; } = GemShape.Round;
        public double GemSize { get; set; } = 1.2;
        public string TypeProng { get; set; } = "SHARED";
    }

    public partial class HiddenHaloInfo
    {
        public int GemsNum { get; set; }
    }

    public partial class HaloProngs
    {
        public int NumberOfProngs { get; set; } = 4;
        public Asset Profile { get; set; } = new Asset();
        public HaloProngMode Mode { get; set; } = HaloProngMode.Round;
        public HaloProngCapMode CapMode { get; set; } = HaloProngCapMode.Off;
        public BasketProngType ProngType { get; set; } = BasketProngType.Single;
        public double Diameter { get; set; } = 1;
        public bool ExtendToBridge { get; set; }
    }

    public partial class HiddenHalo
    {
        public string RailShape { get; set; } = "circle";
        public HiddenHaloProng Prong { get; set; } = new HiddenHaloProng();
        public HaloChannel Channel { get; set; } = new HaloChannel();
        public HaloChannel SecondChannel { get; set; } = new HaloChannel { Enable = false };
        public HiddenHaloGems Gems { get; set; } = new HiddenHaloGems();
        public HiddenHaloInfo Info { get; set; } = new HiddenHaloInfo();
        public HaloProngs Prongs { get; set; } = new HaloProngs();

        public bool HasSecondChannel() => SecondChannel != null && SecondChannel.Enable;
    }

    public partial class HaloGems
    {
        public double GemSize { get; set; } = 1.2;
        public string TypeProng { get; set; } = "SHARED";
    }

    public partial class Halo
    {
        public HaloProngs Prongs { get; set; } = new HaloProngs();
        public HaloChannel Channel { get; set; } = new HaloChannel();
        public HaloGems Gems { get; set; } = new HaloGems();
    }

    public partial class PegheadParameters
    {
        public int NumberOfProngs { get; set; } = 4;
        public Asset Profile { get; set; } = new Asset();
        public double Height { get; set; } = 4;
        public double Width { get; set; } = 1;
        public double Thickness { get; set; } = 0.8;
    }

    public partial class Peghead
    {
        public PegheadParameters Parameters { get; set; } = new PegheadParameters();
    }

    public partial class ClusterGems
    {
        public double GemSize { get; set; } = 1.5;
        public double Rotation { get; set; }
    }

    public partial class ClusterGemsRail
    {
        public bool Enable2 { get; set; }
    }

    public partial class ClusterProngs
    {
        public int Number { get; set; } = 4;
        public double ExtDiameter { get; set; } = 0.8;
        public double IntDiameter { get; set; } = 0.6;
        public double CentralDiameter { get; set; } = 0.8;
    }

    public partial class ClusterGemBase
    {
        public double Width { get; set; } = 1;
        public double Height { get; set; } = 1;
        public double ThreadDiameter { get; set; } = 0.5;
    }

    public partial class Cluster
    {
        public ClusterGems Gems { get; set; } = new ClusterGems();
        public ClusterGemsRail GemsRail { get; set; } = new ClusterGemsRail();
        public ClusterProngs Prongs { get; set; } = new ClusterProngs();
        public ClusterGemBase GemBase { get; set; } = new ClusterGemBase();
    }

    public partial class GemByCurve
    {
        public enum ProngType { Individual, Shared }
        public enum AlignmentVertical { OnTop, OnGirdle, TOP = OnTop, ON_TOP = OnTop, ON_GIRDLE = OnGirdle }

        public partial class GembyCurveGem
        {
            public GemShape Shape { get; set; } = GemShape.Round;
            public GemCompound Compound { get; set; } = GemCompound.Diamond;
            public double GemSize { get; set; } = 1.5;
            public double GemSizeY { get; set; }
            public bool IsSymmetric { get; set; } = true;
            public int InfoNumOfGems { get; set; }
            public double Distance { get; set; } = 0.2;
            public AlignmentVertical AlignmentVertical { get; set; } = AlignmentVertical.OnGirdle;
        }

        public partial class GembyCurveProng
        {
            public bool ProngEnabled { get; set; } = true;
            public ProngType ProngType { get; set; } = ProngType.Shared;
            public double Diameter { get; set; } = 0.6;
        }

        public GembyCurveGem Gems { get; set; } = new GembyCurveGem();
        public GembyCurveProng Prongs { get; set; } = new GembyCurveProng();
    }

    public partial class Cabochon
    {
        public CabochonType Type { get; set; } = CabochonType.Cabochon;
        public CabochonShape Shape { get; set; } = CabochonShape.Round;
        public double X { get; set; } = 8;
        public double Y { get; set; } = 8;
        public double Z { get; set; } = 4;
        public double Angle { get; set; }
    }

    public partial class Pearl
    {
        public double PearlSize { get; set; } = 8;
    }
}
