// Stands in for the kernel's ShapesKernel.Tools.CurveUtils: the point halfway along a curve.
using Rhino.Geometry;

namespace ShapesKernel.Tools
{
    public static partial class CurveUtils
    {
        public static Point3d PointAtMidCompat(Curve curve) => curve.PointAtNormalizedLength(0.5);
    }
}
