// Stands in for the maker's jewelry geometry kernel (no registry serves it): the signet members the
// Signet and Advanced Signet components set.
namespace ShapesKernel.Models
{
    public partial class SignetParameters
    {
        public double Rotation { get; set; }
        public double Tangent { get; set; } = 0.5;
        public double WidthMiddleProfile { get; set; } = 3.5;
        public double HeightMiddleProfile { get; set; } = 1.8;
        public double WidthBottomProfile { get; set; } = 2.5;
        public double HeightBottomProfile { get; set; } = 1.5;
        public double Thickness { get; set; } = 1.0;
    }

    public partial class SignetRing
    {
        public SignetRing() { }
        public SignetRing(FingerSize fingerSize, Asset profile)
        {
            FingerSize = fingerSize;
            SignetParameters.Profile = profile;
        }
    }
}
