// Stands in for the maker's jewelry geometry kernel (no registry serves it): the cutter under a gem,
// stacked outlines of the gem's girdle: widened over the crown, the girdle, narrowed to the pavilion
// and a drill below, placed on the gem's plane.
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class CutterObject
    {
        private readonly GemObject _gem;
        private readonly Cutter _cutter;
        private readonly Plane _plane;

        public CutterObject(GemObject gem, Cutter cutter, Plane plane) { _gem = gem; _cutter = cutter; _plane = plane; }

        public bool Compute(ComputationMode mode, ref Brep cutter)
        {
            var g = _gem?.Gem;
            var c = _cutter ?? new Cutter();
            if (g == null || g.SizeX <= 0) return false;
            double x = g.SizeX, y = g.SizeY, depth = g.SizeZ, crown = depth * _gem.GemTemplate.Crown, top = 1 + c.SizeTop / 100;
            double drill = c.SizeDrill / 100, bottom = c.SizeBottom / 100, down = -c.GemInside;
            var mesh = CurveRow.Stack(_gem.GemTemplate.Outline, _plane,
                (x * drill, y * drill, down - depth * c.HeightDrill / 100),
                (x * drill, y * drill, down - depth * c.HeightPavilion / 100),
                (x * bottom, y * bottom, down - depth * c.HeightPavilion / 100 + 1e-3),
                (x, y, down - depth * c.HeightGirdle / 100),
                (x, y, down + crown * c.HeightCrown / 100),
                (x * top, y * top, down + crown * c.HeightTop / 100));
            cutter = CurveRow.Brep(mesh);
            return true;
        }
    }
}
