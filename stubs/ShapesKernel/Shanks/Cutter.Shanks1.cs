// Stands in for the maker's jewelry geometry kernel (no registry serves it): the seat cutter shaped on a
// stone (plain data): heights above and below the girdle, sizes, and the drill.
namespace ShapesKernel.Models
{
    public partial class Cutter
    {
        public double HeightTop { get; set; } = 1;
        public double HeightCrown { get; set; } = 0.3;
        public double HeightGirdle { get; set; } = 0.1;
        public double HeightPavilion { get; set; } = 0.5;
        public double HeightDrill { get; set; } = 1;
        public double SizeTop { get; set; } = 1.1;
        public double SizeDrill { get; set; } = 0.5;
        public double SizeBottom { get; set; } = 0.5;
        public double GemInside { get; set; } = 0.1;
        public int DrillType { get; set; }
    }
}
