// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shank-tool models
// (Ring Extrude, Silhouette Ring, Advanced Signet, Scoop Ring), plain data.
namespace ShapesKernel.Models
{
    public partial class RingExtrudeParameters
    {
        public enum RingExtrudeAdvancedMode { SYMMETRIC, ASYMMETRIC }

        public Asset FrontalProfile { get; set; } = new Asset();
        public Asset LateralProfile { get; set; } = new Asset();
        public double TopLength { get; set; } = 2.0;
        public double SideLength { get; set; } = 1.6;
        public double BottomLength { get; set; } = 1.4;
        public double TopThickness { get; set; } = 6.0;
        public double BottomThickness { get; set; } = 2.5;
        public bool IsHollow { get; set; }
        public RingExtrudeAdvancedMode Symmetry { get; set; } = RingExtrudeAdvancedMode.SYMMETRIC;
        public double LinearThickness { get; set; } = 1.0;
        public double Angle { get; set; } = 15;
        public double AdvancedTopThickness { get; set; } = 5.0;
        public double AdvancedLateralThickness { get; set; } = 3.5;
    }

    public partial class RingExtrude
    {
        public RingExtrude() { }
        public RingExtrude(FingerSize fingerSize) { FingerSize = fingerSize; }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public RingExtrudeParameters Parameters { get; set; } = new RingExtrudeParameters();
    }

    public partial class SilhouetteRingParameters
    {
        public enum SilhouetteRingAdvancedMode { SYMMETRIC, ASYMMETRIC }
        public enum RingSilhouetteMode { PROFILE, PARAMETRIC, CURVE }
        public enum RingShoulderType { STRAIGHT, CURVED }

        public Asset FrontalProfile { get; set; } = new Asset();
        public Asset LateralProfile { get; set; } = new Asset();
        public double TopLength { get; set; } = 2.0;
        public double SideLength { get; set; } = 1.6;
        public double BottomLength { get; set; } = 1.4;
        public double TopThickness { get; set; } = 6.0;
        public double BottomThickness { get; set; } = 2.5;
        public bool IsHollow { get; set; }
        public SilhouetteRingAdvancedMode Symmetry { get; set; } = SilhouetteRingAdvancedMode.SYMMETRIC;
        public double LinearThickness { get; set; } = 1.0;
        public double Angle { get; set; } = 15;
        public double AdvancedTopThickness { get; set; } = 5.0;
        public double AdvancedLateralThickness { get; set; } = 3.5;
        public RingSilhouetteMode SilhouetteMode { get; set; } = RingSilhouetteMode.PROFILE;
        public double TableWidth { get; set; } = 8.0;
        public RingShoulderType ShoulderType { get; set; } = RingShoulderType.STRAIGHT;
        public double ShoulderBulge { get; set; } = 0.5;
        public double CornerRadius { get; set; }
        // The silhouette curve in the ring plane's X (across) and Z (up) coordinates, closed.
        public Point2DShape[] CustomCurve { get; set; }
        public bool FitCurveToRingSize { get; set; } = true;
        public double EdgeFillet { get; set; }
        public double ComfortFit { get; set; }
        public double HollowSpan { get; set; } = 360;
        public bool WidthsDriveBand { get; set; } = true;
    }

    public partial class SilhouetteRing
    {
        public SilhouetteRing() { }
        public SilhouetteRing(FingerSize fingerSize) { FingerSize = fingerSize; }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public SilhouetteRingParameters Parameters { get; set; } = new SilhouetteRingParameters();
    }

    public partial class AdvancedSignetRing
    {
        public AdvancedSignetRing() { }
        public AdvancedSignetRing(FingerSize fingerSize, Asset profile, Asset lateralProfile)
        {
            FingerSize = fingerSize;
            SignetParameters.Profile = profile;
            LateralProfile = lateralProfile;
        }
        public FingerSize FingerSize { get; set; } = new FingerSize();
        public SignetParameters SignetParameters { get; set; } = new SignetParameters();
        public Asset LateralProfile { get; set; } = new Asset();
        public double BottomCutAngle { get; set; } = 45;
    }

    public partial class ScoopRing
    {
        public double Thickness { get; set; } = 0.8;
        public double CentralAngle { get; set; } = 120;
        public double TransitionAngle { get; set; } = 20;
        public double TransitionInset { get; set; } = 0.3;
        public int Smoothing { get; set; } = 2;
        public bool LinerEnabled { get; set; }
        public double LinearThickness { get; set; } = 0.3;
        public bool LinerSwap { get; set; }
    }
}
