// Stands in for the maker's jewelry geometry kernel (no registry serves it): gems between two curves
// baked in a document. Walking along the first curve, each gem is as wide as the gap to the second
// curve there (bySpine: the point at the same part of its length; byTangency: its closest point),
// centred between them, the distance apart; gems under the minimum size are left out.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public enum GemsBy2CurvesAlgorithm { bySpine, byTangency }

    public partial class GemOn2Curves
    {
        public double GemDistance { get; set; } = 0.2;
        public double MinSize { get; set; } = 1;
        public double MoveInZ { get; set; }
        /// <summary>TOP (the table on the spine) or ON_GIRDLE.</summary>
        public string AlignmentVertical { get; set; } = "TOP";
        public GemsBy2CurvesAlgorithm Algorithm { get; set; } = GemsBy2CurvesAlgorithm.bySpine;
        public bool Flip { get; set; }
        public bool Flip1 { get; set; }
        public bool Flip2 { get; set; }
        public bool AlignOnTop { get; set; }
        public bool RebuildCurves { get; set; } = true;
        /// <summary>Where a closed first curve starts (arc length).</summary>
        public double T { get; set; }
    }
}

namespace ShapesKernel.Objects
{
    public partial class GemsOn2CurvesObject
    {
        private readonly RhinoDoc _doc;
        private readonly Guid _id1, _id2;
        private readonly GemOn2Curves _model;
        private GemObject[] _gems;

        public GemsOn2CurvesObject(RhinoDoc doc, Guid curve1, Guid curve2, GemOn2Curves model) { _doc = doc; _id1 = curve1; _id2 = curve2; _model = model ?? new GemOn2Curves(); }

        public bool Compute(ComputationMode mode)
        {
            var m = _model;
            if (!(_doc.Objects.FindId(_id1)?.Geometry is Curve a) || !(_doc.Objects.FindId(_id2)?.Geometry is Curve b)) return false;
            a = a.DuplicateCurve(); b = b.DuplicateCurve();
            if (m.Flip1) a.Reverse();
            if (m.Flip2) b.Reverse();
            if (a.IsClosed && m.T > 0) a = CurveRow.Segment(a, m.T % a.GetLength(), m.T % a.GetLength());
            double la = a.GetLength(), lb = b.GetLength();
            (Point3d p, Point3d q) Pair(double t)
            {
                var p = a.PointAt(t);
                if (m.Algorithm == GemsBy2CurvesAlgorithm.bySpine) return (p, b.PointAt(lb * t / la));
                b.ClosestPoint(p, out double tb);
                return (p, b.PointAt(tb));
            }

            bool onTop = m.AlignOnTop || string.Equals((m.AlignmentVertical ?? "").Replace("_", ""), "TOP", StringComparison.OrdinalIgnoreCase);
            var gems = new List<GemObject>();
            double at = 0, step = Math.Max(0.05, m.MinSize / 4);
            while (at < la)
            {
                var (p0, q0) = Pair(at);
                double size = p0.DistanceTo(q0);
                double centre = at + size / 2;
                if (centre > la) break;
                var (p, q) = Pair(centre);
                size = p.DistanceTo(q);
                if (size < m.MinSize || size <= 0) { at += step; continue; }
                var across = q - p;
                across.Unitize();
                var x = a.TangentAt(centre);
                var z = Vector3d.CrossProduct(x, across);
                if (!z.Unitize()) { at += step; continue; }
                if (z * Vector3d.ZAxis < 0) z.Reverse();
                if (m.Flip) z.Reverse();
                var y = Vector3d.CrossProduct(z, x);
                var proportion = Gem.GetGemProportionByX(GemShape.Round, GemCompound.Diamond, size);
                double lift = m.MoveInZ - (onTop ? proportion.SizeZ * GemTemplate.For(GemShape.Round).Crown : 0);
                var frame = CurveRow.Lift(new Plane(p + (q - p) * 0.5, x, y), lift);
                gems.Add(CurveRow.Gem(GemShape.Round, GemCompound.Diamond, size, frame));
                at = centre + size / 2 + m.GemDistance;
            }
            _gems = gems.ToArray();
            return _gems.Length > 0;
        }

        public bool GetGemObjects(out GemObject[] gems)
        {
            gems = _gems ?? new GemObject[0];
            return _gems != null && _gems.Length > 0;
        }
    }
}
