// Stands in for the maker's jewelry geometry kernel (no registry serves it): the few members of the
// shank gems' settings (owned by the shanks) that a basket rail's gems use.
namespace ShapesKernel.Models
{
    public partial class CathedralGems
    {
        public bool Enable { get; set; }
        public double GemSize { get; set; } = 1.2;
        public double MinDistance { get; set; } = 0.1;
        public string GemShape { get; set; } = "ROUND";
        /// <summary>How deep the stones sit in the rail's face.</summary>
        public double Vertical { get; set; } = 0.2;
        /// <summary>Room kept free beside each prong.</summary>
        public double Margin { get; set; } = 0.2;
        /// <summary>FLUSH, SHARED (prongs) or SCALLOPED.</summary>
        public string TypeProng { get; set; } = "SHARED";
    }
}
