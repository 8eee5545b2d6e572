// Stands in for the maker's jewelry geometry kernel (no registry serves it): the cutter model as the
// gems-on-curve and pave components use it (sizes in percent of the gem, heights in percent of its depth).
namespace ShapesKernel.Models
{
    public partial class Cutter
    {
        public double HeightTop { get; set; } = 100;
        public double SizeTop { get; set; } = 40;
        public double HeightCrown { get; set; } = 34;
        public double GemInside { get; set; }
        public double HeightGirdle { get; set; } = 3;
        public double SizeDrill { get; set; } = 40;
        public double HeightPavilion { get; set; } = 71;
        public double SizeBottom { get; set; } = 40;
        public double HeightDrill { get; set; } = 200;
        public int DrillType { get; set; }
    }
}
