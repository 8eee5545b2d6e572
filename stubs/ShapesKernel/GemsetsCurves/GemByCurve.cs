// Stands in for the maker's jewelry geometry kernel (no registry serves it): gems on a curve baked in
// a document. As many gems as fit along the curve (its length, the gem size along it and the distance),
// from its start or centred, framed by the orientation meshes; shared prongs in the gaps or four
// prongs per gem, and a cutter under each gem.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public partial class GemByCurve
    {
        public enum StartingPointEnum { BOUNDARY, CENTER }
        public enum gemOrientationEnum { NATURAL, UPSIDE_DOWN }
        public enum ProngEndMode { SINGLE, DOUBLE }

        public partial class GembyCurveGem
        {
            public double MoveByZ { get; set; }
            public double RotationOnCurve { get; set; }
            public StartingPointEnum StartingPoint { get; set; } = StartingPointEnum.CENTER;
            public gemOrientationEnum GemOrientation { get; set; } = gemOrientationEnum.NATURAL;
            public bool FlipCurve { get; set; }
            public bool GemRotate90 { get; set; }
        }

        public partial class GembyCurveProng
        {
            public double DistanceSharedProngs { get; set; } = 0.8;
            public double HeightOverGirdle { get; set; } = 0.2;
            public double HeightUnderGirdle { get; set; } = 0.5;
            public double ExtensionManufacturing { get; set; } = 0.5;
            public GemByCurve.ProngEndMode ProngEndMode { get; set; } = GemByCurve.ProngEndMode.DOUBLE;
            public double GemPosX { get; set; } = 0.4;
            public double GemPosY { get; set; } = 0.4;
        }

        public partial class GemByCurveCutter
        {
            public bool Enabled { get; set; }
            public Cutter Parameters { get; set; } = new Cutter();
        }

        public GemByCurveCutter Cutters { get; set; } = new GemByCurveCutter();
    }
}

namespace ShapesKernel.Objects
{
    public partial class GemsByCurveObject
    {
        private readonly RhinoDoc _doc;
        private readonly Guid _curveId;
        private readonly GemByCurve _model;
        private readonly Guid[] _surfaceIds;

        public GemsByCurveObject(RhinoDoc doc, Guid curveId, GemByCurve model, Guid[] surfaceIds) { _doc = doc; _curveId = curveId; _model = model ?? new GemByCurve(); _surfaceIds = surfaceIds; }

        /// <summary>Throws ArgumentException("CURVE_TO_SHORT") when not one gem fits along the curve.</summary>
        public bool Compute(ComputationMode mode, ref GemObject[] gems, ref Brep[] prongs, ref Brep[] cutters)
        {
            if (!(_doc?.Objects.FindId(_curveId)?.Geometry is Curve source)) return false;
            var g = _model.Gems;
            var p = _model.Prongs;
            if (g.GemSize <= 0) throw new ArgumentException("The gem size must be positive");
            var curve = source.DuplicateCurve();
            if (g.FlipCurve) curve.Reverse();
            var orientation = CurveRow.DocumentMesh(_doc, _surfaceIds);
            bool closed = curve.IsClosed;
            double length = curve.GetLength();

            var proportion = Gem.GetGemProportionByX(g.Shape, g.Compound, g.GemSize);
            double sizeY = !g.IsSymmetric && g.GemSizeY > 0 ? g.GemSizeY : proportion.SizeY;
            double along = g.GemRotate90 ? sizeY : g.GemSize, across = g.GemRotate90 ? g.GemSize : sizeY;
            int count = CurveRow.Count(length, along, g.Distance, closed);
            if (count == 0) throw new ArgumentException("CURVE_TO_SHORT");
            g.InfoNumOfGems = count;
            var centres = g.StartingPoint == GemByCurve.StartingPointEnum.BOUNDARY && !closed
                ? Enumerable.Range(0, count).Select(i => along / 2 + i * (along + g.Distance)).ToList()
                : CurveRow.Centres(length, along, g.Distance, closed, count);

            // The gem's X runs along the curve (its Y when rotated by 90 degrees); on top: its table on the curve.
            var template = GemTemplate.For(g.Shape);
            double z = g.MoveByZ - (g.AlignmentVertical == GemByCurve.AlignmentVertical.OnTop ? proportion.SizeZ * template.Crown : 0);
            Plane Frame(double t) => CurveRow.Lift(CurveRow.Frame(curve, t, orientation), z);
            gems = centres.Select(t =>
            {
                var f = Frame(t);
                f.Rotate(Rhino.RhinoMath.ToRadians(g.RotationOnCurve) + (g.GemRotate90 ? Math.PI / 2 : 0), f.ZAxis, f.Origin);
                if (g.GemOrientation == GemByCurve.gemOrientationEnum.UPSIDE_DOWN) f.Rotate(Math.PI, f.XAxis, f.Origin);
                return CurveRow.Gem(g.Shape, g.Compound, g.GemSize, sizeY, proportion.SizeZ, f);
            }).ToArray();

            var posts = new List<Brep>();
            if (p.ProngEnabled && p.Diameter > 0)
            {
                double top = p.HeightOverGirdle, under = p.HeightUnderGirdle + (mode == ComputationMode.MANUFACTURING ? p.ExtensionManufacturing : 0);
                var spots = new List<(double t, double x, double y)>();
                if (p.ProngType == GemByCurve.ProngType.Shared)
                {
                    // A pair across the row in each gap; at the ends of an open curve a pair (DOUBLE) or one on the curve (SINGLE).
                    for (int i = 0; i < (closed ? count : count - 1); i++)
                    {
                        double t = i < count - 1 ? (centres[i] + centres[i + 1]) / 2 : (centres[i] + centres[0] + length) / 2 % length;
                        spots.Add((t, 0, -p.DistanceSharedProngs / 2)); spots.Add((t, 0, p.DistanceSharedProngs / 2));
                    }
                    if (!closed)
                        foreach (double t in new[] { centres[0] - along / 2 - g.Distance / 2, centres[count - 1] + along / 2 + g.Distance / 2 })
                            if (p.ProngEndMode == GemByCurve.ProngEndMode.DOUBLE) { spots.Add((t, 0, -p.DistanceSharedProngs / 2)); spots.Add((t, 0, p.DistanceSharedProngs / 2)); }
                            else spots.Add((t, 0, 0));
                }
                else
                {
                    // Four prongs around each gem, GemPosX / GemPosY from its centre.
                    foreach (double t in centres)
                        foreach (int sx in new[] { -1, 1 })
                            foreach (int sy in new[] { -1, 1 })
                                spots.Add((t, sx * p.GemPosX, sy * p.GemPosY));
                }
                foreach (var (t, x, y) in spots)
                {
                    var f = Frame(t);
                    var at = new Plane(f.Origin + f.XAxis * x + f.YAxis * y, f.XAxis, f.YAxis);
                    posts.Add(CurveRow.Brep(CurveRow.Cylinder(at, p.Diameter / 2, p.Diameter / 2 * 0.9, -under, top)));
                }
            }
            prongs = posts.ToArray();

            var cuts = new List<Brep>();
            if (_model.Cutters.Enabled)
                foreach (var gem in gems)
                {
                    Brep cutter = null;
                    if (new CutterObject(gem, _model.Cutters.Parameters, gem.Plane).Compute(mode, ref cutter)) cuts.Add(cutter);
                }
            cutters = cuts.ToArray();
            return true;
        }
    }
}
