// Stands in for the maker's jewelry geometry kernel (no registry serves it): Ring Extrude and
// Silhouette Ring built as a band swept around the finger. The front silhouette (a profile asset,
// a parametric outline or a captured curve) gives how far the metal reaches at each angle; the
// band's width along the finger runs from the bottom to the top thickness, shaped by the lateral
// profile; a hollow ring carries a void of half its section inside.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    internal sealed class ExtrudeBand
    {
        public double Radius, TopThickness, BottomThickness, LinearThickness, Angle, AdvancedTop, AdvancedLateral;
        public bool Asymmetric, Hollow, WidthsDriveBand;
        public double HollowSpan = 360, EdgeFillet, ComfortFit;
        public Asset Lateral;
        public List<Point3d> Outline;
        public string Warning;

        public bool Build(Plane plane, out Brep brep, out Curve[] curves)
        {
            brep = null;
            curves = null;
            if (Outline == null || Outline.Count < 3 || Radius <= 0) return false;
            const int segments = 64;
            for (int k = 0; k < segments; k++)
                if (!(BandShapes.Reach(Outline, 2 * Math.PI * k / segments) > Radius)) return false;
            var radii = new[] { ComfortFit, EdgeFillet, EdgeFillet, ComfortFit };
            bool soft = Enumerable.Range(0, segments).All(k => BandShapes.Round(Section(2 * Math.PI * k / segments), radii, out _));
            if (!soft) { Warning = "The edges could not be softened with these values."; radii = new double[4]; }
            IList<Point3d> At(double a) { BandShapes.Round(Section(a), radii, out var s); return s; }
            var mesh = BandShapes.Sweep(plane, At, segments);
            if (Hollow && HollowSpan > 0)
                mesh.Append(BandShapes.Outwards(BandShapes.SweepArc(plane, a => BandShapes.Shrink(At(a), 0.5), HollowSpan * Math.PI / 180, segments), false));
            brep = new Brep { Mesh = mesh };
            curves = new Curve[] { BandShapes.FrontCurve(plane, Outline), ShankShapes.FingerCircle(plane, 2 * Radius) };
            return true;
        }

        /// <summary>The rectangle at the angle: from the finger out to the silhouette, as wide as the thicknesses give there.</summary>
        private List<Point3d> Section(double angle)
        {
            double h = (Math.Cos(angle) + 1) / 2, f = BandShapes.Lateral(Lateral, h), width, shift = 0;
            if (Asymmetric)
            {
                width = h >= 0.5 ? BandShapes.Lerp(AdvancedLateral, AdvancedTop, 2 * h - 1) : BandShapes.Lerp(BottomThickness, AdvancedLateral, 2 * h);
                shift = LinearThickness * Math.Sin(Angle * Math.PI / 180) * h;
            }
            else if (WidthsDriveBand)
            {
                width = BandShapes.Lerp(BottomThickness, TopThickness, h);
                shift = (f - h) * (TopThickness - BottomThickness) / 2;
            }
            else width = BandShapes.Lerp(BottomThickness, TopThickness, f);
            return BandShapes.Rect(Radius, BandShapes.Reach(Outline, angle), Math.Max(width, 0.01), shift);
        }
    }

    public partial class RingExtrudeObject
    {
        private readonly RingExtrude _ring;
        private readonly Plane _plane;
        public RingExtrudeObject(RingExtrude ring, Plane plane) { _ring = ring; _plane = plane; }

        /// <summary>The band and its construction curves: the front silhouette and the finger circle.</summary>
        public bool Compute(out Brep brep, out Curve[] curves)
        {
            var p = _ring.Parameters;
            double r = _ring.FingerSize.Diameter / 2;
            var band = new ExtrudeBand
            {
                Radius = r, TopThickness = p.TopThickness, BottomThickness = p.BottomThickness, LinearThickness = p.LinearThickness, Angle = p.Angle,
                AdvancedTop = p.AdvancedTopThickness, AdvancedLateral = p.AdvancedLateralThickness, Hollow = p.IsHollow, Lateral = p.LateralProfile,
                Asymmetric = p.Symmetry == RingExtrudeParameters.RingExtrudeAdvancedMode.ASYMMETRIC,
                Outline = BandShapes.Silhouette(p.FrontalProfile, r, p.TopLength, p.SideLength, p.BottomLength),
            };
            return band.Build(_plane, out brep, out curves);
        }
    }

    public partial class SilhouetteRingObject
    {
        private readonly SilhouetteRing _ring;
        private readonly Plane _plane;
        public SilhouetteRingObject(SilhouetteRing ring, Plane plane) { _ring = ring; _plane = plane; }

        /// <summary>Set when the edges could not be softened: the ring then has sharp edges.</summary>
        public string Warning { get; private set; }

        /// <summary>A closed planar curve in the ring plane's coordinates (X across, Z up); null for any other curve.</summary>
        public static Point2DShape[] CaptureSilhouetteCurve(Curve curve, Plane plane)
        {
            if (curve == null || !curve.IsClosed || !curve.TryGetPlane(out _)) return null;
            return curve.DivideByCount(64, true).Take(64).Select(curve.PointAt)
                .Select(p => new Point2DShape { X = (p - plane.Origin) * plane.XAxis, Y = (p - plane.Origin) * plane.ZAxis }).ToArray();
        }

        public bool Compute(ref Brep brep, ref Curve[] curves)
        {
            var p = _ring.Parameters;
            double r = _ring.FingerSize.Diameter / 2;
            var band = new ExtrudeBand
            {
                Radius = r, TopThickness = p.TopThickness, BottomThickness = p.BottomThickness, LinearThickness = p.LinearThickness, Angle = p.Angle,
                AdvancedTop = p.AdvancedTopThickness, AdvancedLateral = p.AdvancedLateralThickness, Hollow = p.IsHollow, Lateral = p.LateralProfile,
                Asymmetric = p.Symmetry == SilhouetteRingParameters.SilhouetteRingAdvancedMode.ASYMMETRIC,
                HollowSpan = p.HollowSpan, EdgeFillet = p.EdgeFillet, ComfortFit = p.ComfortFit, WidthsDriveBand = p.WidthsDriveBand,
                Outline = Outline(p, r),
            };
            bool ok = band.Build(_plane, out brep, out curves);
            Warning = band.Warning;
            return ok;
        }

        private static List<Point3d> Outline(SilhouetteRingParameters p, double r)
        {
            double top = r + p.TopLength, side = r + p.SideLength, bottom = r + p.BottomLength;
            switch (p.SilhouetteMode)
            {
                case SilhouetteRingParameters.RingSilhouetteMode.CURVE:
                    var pts = (p.CustomCurve ?? new Point2DShape[0]).Select(q => new Point3d(q.X, q.Y, 0)).ToList();
                    if (pts.Count < 3 || !p.FitCurveToRingSize) return pts;
                    double sx = side / pts.Max(q => Math.Abs(q.X)), up = top / pts.Max(q => q.Y), down = bottom / -pts.Min(q => q.Y);
                    return pts.Select(q => new Point3d(q.X * sx, q.Y * (q.Y > 0 ? up : down), 0)).ToList();
                case SilhouetteRingParameters.RingSilhouetteMode.PARAMETRIC:
                    // Right half from the top down: the table, a shoulder tangent to the circle through the widest point
                    // (bulged when curved), that circle down to the widest point, then the round bottom.
                    double tw = Math.Min(Math.Max(p.TableWidth, 0) / 2, side);
                    var right = new List<Point3d> { new Point3d(0, top, 0), new Point3d(tw, top, 0) };
                    double reach = Math.Sqrt(tw * tw + top * top), at = Math.Atan2(top, tw);
                    double tangent = reach > side ? Math.Max(0, at - Math.Acos(side / reach)) : 0;
                    Point3d s0 = new Point3d(tw, top, 0), s1 = new Point3d(side * Math.Cos(tangent), side * Math.Sin(tangent), 0);
                    var normal = new Vector3d(s0.Y - s1.Y, s1.X - s0.X, 0);
                    normal.Unitize();
                    double bulge = p.ShoulderType == SilhouetteRingParameters.RingShoulderType.CURVED ? 2 * p.ShoulderBulge : 0;
                    var control = new Point3d((s0.X + s1.X) / 2, (s0.Y + s1.Y) / 2, 0) + normal * bulge;
                    for (int k = 1; k <= 8; k++)
                    {
                        double t = k / 8.0;
                        right.Add(new Point3d((1 - t) * (1 - t) * s0.X + 2 * t * (1 - t) * control.X + t * t * s1.X, (1 - t) * (1 - t) * s0.Y + 2 * t * (1 - t) * control.Y + t * t * s1.Y, 0));
                    }
                    for (int k = 1; k <= 8; k++)
                        right.Add(new Point3d(side * Math.Cos(tangent * (1 - k / 8.0)), side * Math.Sin(tangent * (1 - k / 8.0)), 0));
                    for (int k = 1; k < 16; k++)
                        right.Add(new Point3d(side * Math.Cos(Math.PI / 2 * k / 16), -bottom * Math.Sin(Math.PI / 2 * k / 16), 0));
                    right.Add(new Point3d(0, -bottom, 0));
                    var outline = right.Concat(Enumerable.Reverse(right).Skip(1).Take(right.Count - 2).Select(q => new Point3d(-q.X, q.Y, 0))).ToList();
                    if (p.CornerRadius <= 0) return outline;
                    // Only the two table corners are rounded; a radius too big for them is reduced until it fits.
                    var radii = outline.Select(q => Math.Abs(q.Y - top) < 1e-9 && Math.Abs(q.X) > 0 ? p.CornerRadius : 0).ToList();
                    for (int i = 0; i < 20; i++, radii = radii.Select(x => x / 2).ToList())
                        if (BandShapes.Round(outline, radii, out var rounded)) return rounded;
                    return outline;
                default:
                    return BandShapes.Silhouette(p.FrontalProfile, r, p.TopLength, p.SideLength, p.BottomLength);
            }
        }
    }
}
