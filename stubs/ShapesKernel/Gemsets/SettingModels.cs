// Stands in for the maker's jewelry geometry kernel (no registry serves it): the members of the
// single-stone settings (bezel, advanced bezel, peghead, martini, tulip, trellis) that their
// components set. Plain data; the gem a setting is built for is kept beside it.
using ShapesKernel.Gems;

namespace ShapesKernel.Models
{
    public partial class Bezel
    {
        public Bezel() { }
        public Bezel(Asset profile, Asset cutterProfile, Asset airgapProfile)
        {
            Parameters.Profile = profile ?? new Asset();
            Cutters.Profile = cutterProfile ?? new Asset();
            AirGaps.Profile = airgapProfile ?? new Asset();
        }

        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem, bool adaptive, bool keepValues) => Gem = gem;
    }

    public partial class AdvancedBezelParameters : BezelParameters
    {
        public double FilletRadius { get; set; } = 0.2;
        public int BezelMode { get; set; }
        public double RevolveAxisX { get; set; }
        public double RevolveAxisY { get; set; }
    }

    public partial class AdvancedBezel
    {
        public AdvancedBezel() { }
        public AdvancedBezel(Asset wallProfile, Asset airgapProfile, Asset cutProfile)
        {
            Parameters.Profile = wallProfile ?? new Asset();
            AirGaps.Profile = airgapProfile ?? new Asset();
            Cutters.Profile = cutProfile ?? new Asset();
        }

        public AdvancedBezelParameters Parameters { get; set; } = new AdvancedBezelParameters();
        public BezelOpenings AirGaps { get; set; } = new BezelOpenings();
        public BezelOpenings Cutters { get; set; } = new BezelOpenings();

        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem, bool adaptive, bool keepValues) => Gem = gem;
    }

    public partial class PegheadParameters
    {
        public bool Enable { get; set; } = true;
        public double GemInside { get; set; } = 0.1;
        public double GirdleWidth { get; set; } = 0.3;
        public double OverGirdleHeight { get; set; } = 0.8;
        public double ThicknessBottom { get; set; } = 0.6;
        public double ProngRotation { get; set; }
        public bool Seat { get; set; }
        public double SeatAngle { get; set; } = 40;
        public bool GalleryRail { get; set; }
        public double GalleryPosition { get; set; } = 0.5;
        public double GalleryHeight { get; set; } = 0.6;
        public double GalleryWidth { get; set; } = 0.6;
    }

    public partial class Peghead
    {
        public Peghead() { }
        public Peghead(Asset profile) { Parameters.Profile = profile ?? new Asset(); }

        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem) => Gem = gem;
    }

    public partial class MartiniProng
    {
        public double HeightOverGirdle { get; set; } = 0.8;
        public double GemInside { get; set; } = 0.1;
        public double GirdleDepth { get; set; } = 0.3;
        public double GirdleInside { get; set; }
        public double GirdleZ { get; set; }
        public double Angle { get; set; }
        public double Rotation { get; set; }
        public double ExtensionForManufacturing { get; set; }
        public double ClawCapDistance { get; set; } = 0.2;
        public double ClawCapHeight { get; set; } = 0.3;
        public double ClawTipWidth { get; set; } = 0.4;
        public double ClawTipSmoothness { get; set; } = 0.5;
        public bool FaceTangent { get; set; }
        public double BirthSeparation { get; set; } = 1;
    }

    public partial class MartiniUpperRail
    {
        public double Height { get; set; } = 0.8;
        public double Width { get; set; } = 0.8;
        public double HeightUnderGirdle { get; set; } = 1;
        public double Rotation { get; set; }
        public bool Chamfer { get; set; }
        public double ChamferOffset { get; set; } = 0.1;
    }

    public partial class MartiniSideBezel
    {
        public double OverGirdle { get; set; } = 0.3;
        public double Distance { get; set; } = 0.2;
        public double MoveInZ { get; set; }
        public double FilletEdge { get; set; }
        public bool ScallopCutterEnable { get; set; }
        public bool ScallopCutterApplyBoolean { get; set; }
    }

    public partial class Martini
    {
        /// <summary>The upper rail's outer length along Y (0 = the gem's) and its shift along Y.</summary>
        public double UpperRailExternalY { get; set; }
        public double UpperRailOffsetY { get; set; }

        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem, bool adaptive, bool keepValues) => Gem = gem;
    }

    public partial class TulipProng
    {
        public double GemInside { get; set; } = 0.1;
        public double BulgeInside { get; set; }
        public double BulgePosition { get; set; } = 0.5;
        public double BulgeSpread { get; set; } = 0.3;
        public double BulgeCloseBottom { get; set; } = 0.1;
        public double BulgeCloseTop { get; set; } = 0.1;
        public double MoveInZ { get; set; }
        public double TipCap { get; set; } = 0.3;
        public double CapDistanceToCenter { get; set; }
        public double CapHeight { get; set; }
        public double TipSmoothness { get; set; } = 0.5;
        public double TipWidth { get; set; } = 0.4;
        public double ExtensionForManufacturing { get; set; }
    }

    /// <summary>The shape of a leaf ornament (the ornament's own, or the one of the Y-axis gaps).</summary>
    public partial class TulipLeaf
    {
        public double Length { get; set; } = 2;
        public double TopBottomWidth { get; set; } = 0.5;
        public double Opening { get; set; } = 1;
        public double TopGemInside { get; set; }
        public double MiddleInside { get; set; }
        public double BottomGemInside { get; set; }
        public double CurvaturePosition { get; set; } = 0.5;
        public double Smooth { get; set; } = 0.5;
        public double MoveInZ { get; set; }
        public double TopZ { get; set; }
        public double BottomZ { get; set; }
    }

    public partial class TulipOrnament
    {
        public double AttachParam { get; set; } = 0.5;
        public double ArchHeight { get; set; } = 0.5;
        public double TipInside { get; set; }
        public double TopBottomWidth { get; set; } = 0.5;
        public double Opening { get; set; } = 1;
        public double TopGemInside { get; set; }
        public double MiddleInside { get; set; }
        public double BottomGemInside { get; set; }
        public double CurvaturePosition { get; set; } = 0.5;
        public double Smooth { get; set; } = 0.5;
        public double MoveInZ { get; set; }
        public double TopZ { get; set; }
        public double BottomZ { get; set; }
        public bool LeafPerAxis { get; set; }
        public TulipLeaf LeafY { get; set; } = new TulipLeaf();
    }

    public partial class Tulip
    {
        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem, bool adaptive) => Gem = gem;
    }

    public partial class TrellisGemset
    {
        public enum TrellisProngProfile { Circle, Square }

        public partial class TrellisProngs
        {
            public double GemInside { get; set; } = 0.1;
            public double OverGirdle { get; set; } = 0.8;
            public double BendInside { get; set; }
            public double BulgeStart1 { get; set; }
            public double BulgeEnd1 { get; set; }
            public double BulgeStart2 { get; set; }
            public double BulgeEnd2 { get; set; }
            public double BirthSeparationY { get; set; } = 1;
            public double MiddleOffset1 { get; set; }
            public double MiddleOffset2 { get; set; }
            public double TopVertical { get; set; }
            public double BottomWidth { get; set; } = 1;
            public double BottomHeight { get; set; } = 1;
            public double RingSeparationY { get; set; } = 2;
            public bool FaceTangent { get; set; }
            public double ClawCapDistance { get; set; } = 0.2;
            public double ClawCapHeight { get; set; } = 0.3;
            public double ClawTipWidth { get; set; } = 0.4;
            public double ClawTipSmoothness { get; set; } = 0.5;
            public double ExtensionForManufacturing { get; set; }
        }

        public partial class TrellisUpperRail
        {
            public double Width { get; set; } = 0.8;
            public double Height { get; set; } = 0.8;
            public double HeightUnderGirdle { get; set; } = 1;
            /// <summary>Outer size of the rail along X and Y (Y 0 = as X); seeded from the gem.</summary>
            public double ExternalX { get; set; }
            public double ExternalY { get; set; }
            public double OffsetY { get; set; }
            public double Rotation { get; set; }
            public bool Chamfer { get; set; }
            public double ChamferOffset { get; set; } = 0.1;
        }

        /// <summary>How far the top of the ring curve sits under the gem's girdle.</summary>
        public double CurveVerticalSeparation { get; set; } = 5.6;
    }
}
