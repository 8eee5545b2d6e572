// Stands in for the maker's jewelry geometry kernel (no registry serves it): the cutters a row of small
// stones cuts into its band (plain data).
namespace ShapesKernel.Models
{
    public enum MicroSettingCutterShape { U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE }

    public partial class MicroSettingCutters
    {
        public bool Enable { get; set; }
        public MicroSettingCutterShape Shape { get; set; } = MicroSettingCutterShape.U_SHAPE;
        public double StartHeight { get; set; } = 0.5;
        public double StartWidth { get; set; } = 0.5;
        public double EndHeight { get; set; } = 0.5;
        public double EndWidth { get; set; } = 0.5;
        public double Length { get; set; } = 1;
        public double OverGirdle { get; set; }
        public double OverGirdleMiddle { get; set; }
        public double ShapeFactor { get; set; } = 1;
    }

    public partial class MicroSettingVCutters
    {
        public bool Enable { get; set; }
        public double StartHeight { get; set; } = 0.5;
        public double StartWidth { get; set; } = 0.5;
        public double EndHeight { get; set; } = 0.5;
        public double EndWidth { get; set; } = 0.5;
        public double Length { get; set; } = 1;
        public double OverGirdle { get; set; }
    }
}
