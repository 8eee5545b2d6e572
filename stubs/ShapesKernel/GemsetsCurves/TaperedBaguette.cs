// Stands in for the maker's jewelry geometry kernel (no registry serves it): the tapered baguette, a
// trapezoid girdle (top width at +Y, bottom width at -Y, length along Y), its depth split between crown,
// girdle and pavilion, table on top and culet line below, lofted and placed on the plane.
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class TaperedBaguette
    {
        public double TopWidth { get; set; } = 1.75;
        public double BottomWidth { get; set; } = 1.25;
        public double Length { get; set; } = 2.25;
        /// <summary>Total depth as a percentage of the top width; crown, girdle and pavilion share it in the ratio of their depths.</summary>
        public int DepthPercentage { get; set; } = 64;
        public double GirdleDepth { get; set; } = 0.05775;
        public double CrownDepth { get; set; } = 0.45;
        public double PavilionDepth { get; set; } = 0.71;
        public double TableWidth { get; set; } = 1;
        public double TableHeight { get; set; } = 1.75;
        public double PavilionScale { get; set; } = 0.75;
        public double CuletLength { get; set; } = 0.7;
        public GemCompound Compound { get; set; } = GemCompound.Diamond;
    }

    public static partial class TaperedBaguettesBackendSerializer
    {
        /// <summary>The baguette's values under "tapered_baguettes_".</summary>
        public static Dictionary<string, object> ToDictionary(TaperedBaguette baguette) => ModelRecord.Flatten(baguette, "tapered_baguettes_");
    }
}

namespace ShapesKernel.Objects
{
    public partial class TaperedBaguetteObject
    {
        private readonly TaperedBaguette _gem;
        private readonly Plane _plane;

        public TaperedBaguetteObject(TaperedBaguette gem, Plane plane) { _gem = gem; _plane = plane; }

        public bool Compute(out Mesh mesh)
        {
            mesh = null;
            var s = _gem;
            double parts = s.CrownDepth + s.GirdleDepth + s.PavilionDepth;
            if (s == null || s.Length <= 0 || s.TopWidth <= 0 || s.BottomWidth <= 0 || s.DepthPercentage <= 0 || parts <= 0) return false;
            double depth = s.TopWidth * s.DepthPercentage / 100, crown = depth * s.CrownDepth / parts, girdle = depth * s.GirdleDepth / parts, pavilion = depth * s.PavilionDepth / parts;
            List<Point3d> Outline(double sx, double sy, double z) => new List<Point3d>
            {
                new Point3d(s.BottomWidth / 2 * sx, -s.Length / 2 * sy, z), new Point3d(s.TopWidth / 2 * sx, s.Length / 2 * sy, z),
                new Point3d(-s.TopWidth / 2 * sx, s.Length / 2 * sy, z), new Point3d(-s.BottomWidth / 2 * sx, -s.Length / 2 * sy, z),
            };
            double culet = Math.Min(1, s.CuletLength / s.Length);
            mesh = MeshShapes.Loft(new IList<Point3d>[]
            {
                new[] { new Point3d(0, 0, -girdle - pavilion) }, Outline(0.02, culet, -girdle - pavilion), Outline(s.PavilionScale, s.PavilionScale, -girdle - pavilion / 2), Outline(1, 1, -girdle), Outline(1, 1, 0),
                Outline(Math.Min(1, s.TableWidth / s.TopWidth), Math.Min(1, s.TableHeight / s.Length), crown), new[] { new Point3d(0, 0, crown) },
            });
            MeshShapes.Place(mesh, _plane);
            return true;
        }
    }
}
