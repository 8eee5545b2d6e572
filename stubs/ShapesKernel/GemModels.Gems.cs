// Stands in for the maker's jewelry geometry kernel (no registry serves it): the models of the
// loose stones (baguette, cabochon, pearl) and of a prong axis, as the gem components and readers use them.
using ShapesKernel.Gems;

namespace ShapesKernel.Models
{
    public partial class Baguette
    {
        public GemCompound Compound { get; set; } = GemCompound.Diamond;
        public double Length { get; set; } = 5;
        public double TopWidth { get; set; } = 2.5;
        public double BottomWidth { get; set; } = 2.5;
        /// <summary>Total depth as a percentage of the wider width; crown, girdle and pavilion share it in the ratio of their depths.</summary>
        public int DepthPercentage { get; set; } = 65;
        public int TablePercentage { get; set; } = 70;
        public double GirdleDepth { get; set; } = 0.1;
        public double CrownDepth { get; set; } = 0.45;
        public double PavilionDepth { get; set; } = 1.1;
        /// <summary>Width of the culet as a part of the girdle width.</summary>
        public double PavilionScale { get; set; } = 0.1;
        public double CuletLength { get; set; } = 3;
        public double Angle { get; set; }
        public string AlignmentVertical { get; set; } = "Girdle";
        public double MoveInZ { get; set; }
    }

    public partial class Cabochon
    {
        public double GirdleHeight { get; set; } = 0.5;
        public double GirdleAngle { get; set; }
    }

    public partial class Pearl
    {
        public bool WireEnable { get; set; } = true;
        public double WireDiameter { get; set; } = 0.8;
        public double WireLength { get; set; } = 4;
        public bool CalotteEnable { get; set; }
        public double CalotteAngle { get; set; } = 60;
        public double CalotteThickness { get; set; } = 0.4;
    }

    public partial class ProngAxis
    {
        public int NumberOfProngs { get; set; } = 4;
        public bool Straight { get; set; } = true;
        public double Diameter { get; set; } = 0.8;
        public double Height { get; set; } = 3;
        public double GemInside { get; set; } = 0.1;
        public double OverGirdle { get; set; } = 0.8;
        public double BottomDiameter { get; set; } = 0.7;
        public double BottomRailInside { get; set; } = 0.3;
    }
}
