// Stands in for the kernel's ring-size regions (read from regions.json beside the kernel assembly):
// a region's sizes with their inner diameters in mm. regions.json holds USA (d = 11.63 + 0.8128 * size)
// and EUROPE (size = inner circumference in mm).
using System.Collections.Generic;

namespace ShapesKernel.Models
{
    public partial class RegionSize
    {
        public string Size { get; set; }
        public double Diameter { get; set; }
    }

    public partial class RegionA
    {
        public string Id { get; set; }
        public List<RegionSize> Sizes { get; set; } = new List<RegionSize>();
    }
}
