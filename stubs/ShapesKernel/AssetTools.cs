// Stands in for the maker's jewelry geometry kernel (no registry serves it): an asset's profile as a curve.
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Tools
{
    public static partial class AssetTools
    {
        // The profile's points scaled by sx, sy in the XY plane; the right half, when given, follows reversed.
        public static Curve GetCurve(Asset asset, double sx, double sy)
        {
            var pts = (asset?.Parameters ?? new Point2DShape[0]).Select(p => new Point3d(p.X * sx, p.Y * sy, 0)).ToList();
            var right = asset?.RightHalfPoints();
            if (right != null) pts.AddRange(right.Reverse().Select(p => new Point3d(p.X * sx, p.Y * sy, 0)));
            return new PolylineCurve(pts);
        }
    }
}
