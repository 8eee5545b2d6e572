// Stands in for the maker's jewelry geometry kernel (no registry serves it): the trilogy trellis, the
// trilogy root models and the azure (plain data; defaults from the components' descriptions).
namespace ShapesKernel.Models
{
    public partial class TrilogyTrellis
    {
        public enum TrilogyTrellisProngMode { Circle, Claw }
        public enum TrilogyTrellisProngProfile { Circle, Square, Custom }
        public enum TrilogyTrellisRailMode { Circle, Custom }

        public partial class TrilogyTrellisShankProngs
        {
            public double ProngsDiameter { get; set; } = 0.9;
            public double GemInside { get; set; } = 0.1;
            public double OverGirdle { get; set; } = 0.6;
            public double TopVertical { get; set; } = 0.5;
            public double BulgeStart { get; set; } = 0.2;
            public double BulgeEnd { get; set; } = 0.2;
            public double OpeningAngle { get; set; } = 30;
            public double MiddleOffset { get; set; }
            public double CrossHeight { get; set; } = 2;
            public double RingSeparationY { get; set; } = 1;
            public TrilogyTrellisProngMode ProngMode { get; set; } = TrilogyTrellisProngMode.Circle;
            public TrilogyTrellisProngProfile BottomProfile { get; set; } = TrilogyTrellisProngProfile.Circle;
            public double BottomWidth { get; set; } = 1;
            public double BottomHeight { get; set; } = 1;
            public double ProfileStart { get; set; } = 0.5;
            public double ClawCapDistance { get; set; } = 0.2;
            public double ClawCapHeight { get; set; } = 0.3;
            public double ClawTipWidth { get; set; } = 0.5;
            public double ClawTipSmoothness { get; set; } = 0.5;
            public double ExtensionForManufacturing { get; set; } = 0.2;
        }

        public partial class TrilogyTrellisCrossProngs
        {
            public double ProngsDiameter { get; set; } = 0.8;
            public double GemInside { get; set; } = 0.1;
            public double OverGirdle { get; set; } = 0.6;
            public double TopVertical { get; set; } = 0.5;
            public double BulgeStart { get; set; } = 0.2;
            public double BulgeEnd { get; set; } = 0.2;
            public double SideGemInside { get; set; } = 0.1;
            public double SideOverGirdle { get; set; } = 0.5;
            public double TipLength { get; set; } = 0.5;
            public double MiddleInside1 { get; set; }
            public double MiddleInside2 { get; set; }
            public double MiddleHeight1 { get; set; }
            public double MiddleHeight2 { get; set; }
            public double MiddlePosition1 { get; set; } = 0.33;
            public double MiddlePosition2 { get; set; } = 0.66;
            public double ExtensionForManufacturing { get; set; } = 0.2;
        }

        public partial class TrilogyTrellisUpperRail
        {
            public bool EnableCenter { get; set; } = true;
            public bool EnableSides { get; set; } = true;
            public TrilogyTrellisRailMode Mode { get; set; } = TrilogyTrellisRailMode.Circle;
            public Asset Profile { get; set; }
            public double Width { get; set; } = 0.8;
            public double Height { get; set; } = 0.8;
            public double HeightUnderGirdle { get; set; } = 1;
            public double Rotation { get; set; }
            public bool Chamfer { get; set; }
            public double ChamferOffset { get; set; } = 0.1;
        }

        public double CurveVerticalSeparation { get; set; } = 5.6;
        public TrilogyTrellisShankProngs ShankProngs { get; set; } = new TrilogyTrellisShankProngs();
        public TrilogyTrellisCrossProngs CrossProngs { get; set; } = new TrilogyTrellisCrossProngs();
        public TrilogyTrellisUpperRail UpperRail { get; set; } = new TrilogyTrellisUpperRail();
        public TrilogyTrellisUpperRail SideRail { get; set; }
        public bool SideRailEdition { get; set; }

        public void EnsureSideRail() => SideRail ??= new TrilogyTrellisUpperRail();
    }

    public partial class TrilogyHalo
    {
        public double SideSeparation { get; set; } = 0.2;
        public double SideRotationY { get; set; }
        public double SideDistanceAbove { get; set; }
        public bool CutSidesWithCenter { get; set; } = true;
        public bool CutByRingSize { get; set; }
    }

    public partial class Azure
    {
        public double Thickness { get; set; } = 0.3;
        public double Height { get; set; } = 0.5;
        public double Depth { get; set; } = 3;
        public double Angle { get; set; } = 10;
        public double Rotation { get; set; }
    }
}
