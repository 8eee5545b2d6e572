// Stands in for the maker's jewelry geometry kernel (no registry serves it): the cutter of a drilled
// stone and the micro-setting cutters and V-cutters a row of small stones carries (plain data).
namespace ShapesKernel.Models
{
    public enum MicroSettingCutterShape { U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE }

    /// <summary>A stone's cutter: heights and sizes as a percent of the stone, DrillType 0 gem shape, 1 round, 2 square, 3 hexagon.</summary>
    public partial class Cutter
    {
        public double HeightTop { get; set; } = 20;
        public double HeightCrown { get; set; } = 15;
        public double HeightGirdle { get; set; } = 5;
        public double HeightPavilion { get; set; } = 45;
        public double HeightDrill { get; set; } = 50;
        public double SizeTop { get; set; } = 100;
        public double SizeDrill { get; set; } = 50;
        public double SizeBottom { get; set; } = 40;
        public double GemInside { get; set; } = 0.05;
        public int DrillType { get; set; } = 1;
    }

    public partial class MicroSettingCutters
    {
        public bool Enable { get; set; }
        public bool Keep { get; set; }
        public double Length { get; set; } = 1;
        public double OverGirdle { get; set; } = 0.2;
        public double OverGirdleMiddle { get; set; } = 0.1;
        public MicroSettingCutterShape Shape { get; set; } = MicroSettingCutterShape.U_SHAPE;
        public double StartHeight { get; set; } = 0.5;
        public double StartWidth { get; set; } = 0.5;
        public double EndHeight { get; set; } = 0.3;
        public double EndWidth { get; set; } = 0.3;
        public double ShapeFactor { get; set; } = 1;
    }

    public partial class MicroSettingVCutters
    {
        public bool Enable { get; set; }
        public bool Keep { get; set; }
        public double StartHeight { get; set; } = 0.5;
        public double StartWidth { get; set; } = 0.5;
        public double EndHeight { get; set; } = 0.3;
        public double EndWidth { get; set; } = 0.3;
        public double Length { get; set; } = 1;
        public double OverGirdle { get; set; } = 0.2;
    }
}
