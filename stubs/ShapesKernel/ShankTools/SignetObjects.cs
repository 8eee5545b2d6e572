// Stands in for the maker's jewelry geometry kernel (no registry serves it): the signet rings. A
// shank swept around the finger tapers from the bottom profile through the middle one to the top,
// where it blends (by Tangent) into a top plate: an ellipse (Round) or a rectangle (Profile) Width
// across and Height along the finger, raised HeightPosition over the finger, as thick as the top
// profile's highest point times Height, turned by Rotation; a recess hollows it to Inner Height
// inside a wall of Thickness. The advanced signet shapes the shank's width by its lateral profile
// and cuts its bottom flat over Bottom Cut Angle. Manufacturing sweeps twice as finely as render.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    internal static class SignetShapes
    {
        public static bool Build(FingerSize finger, SignetParameters sp, Asset lateral, double cutAngle, Plane plane, ComputationMode mode,
            ref Brep brep, ref Curve[] curves, ref string message)
        {
            double r = (finger?.Diameter ?? 0) / 2;
            if (r <= 0) { message = "Ring Diameter must be positive."; return false; }
            if (sp.Width <= 0 || sp.Height <= 0) { message = "The top plate's Width and Height must be positive."; return false; }
            double thickness = sp.Height * ((sp.Profile?.Parameters?.Length ?? 0) > 0 ? sp.Profile.Parameters.Max(p => p.Y) : 0.2);
            if (thickness <= 0) thickness = 0.2 * sp.Height;
            double z0 = r + sp.HeightPosition, z1 = z0 + thickness;

            // The top plate in the plane's frame: X across, Y along the finger, Z up.
            var outline = MeshShapes.Outline(sp.ShapeMode == SignetShapeMode.Round ? OutlineKind.Ellipse : OutlineKind.Rectangle, sp.Width, sp.Height);
            var turn = Transform.Rotation(sp.Rotation * Math.PI / 180, Vector3d.ZAxis, Point3d.Origin);
            outline = outline.Select(p => turn * p).ToList();
            Mesh plate;
            if (sp.Recess)
            {
                double floor = z1 - sp.InnerHeight, wall = sp.Thickness;
                if (sp.InnerHeight <= 0 || floor <= z0 || wall <= 0 || 2 * wall >= Math.Min(sp.Width, sp.Height))
                { message = "The recess does not fit the top plate: check Thickness and Inner Height."; return false; }
                var inner = MeshShapes.Scale(outline, (sp.Width - 2 * wall) / sp.Width, (sp.Height - 2 * wall) / sp.Height, 0);
                plate = Solid(outline, z0, floor);
                plate.Append(MeshShapes.Tube(inner, wall, floor, z1));
            }
            else plate = Solid(outline, z0, z1);
            MeshShapes.Place(plate, plane);

            // The shank: bottom (h = 0) to middle (h = 0.5) to the top (h = 1), reaching into the plate.
            double topWidth = BandShapes.Lerp(sp.WidthMiddleProfile, sp.Height, Math.Max(0, Math.Min(1, sp.Tangent)));
            double topHeight = sp.HeightPosition + thickness / 2;
            double Outer(double a)
            {
                double h = (Math.Cos(a) + 1) / 2;
                return r + (h < 0.5 ? BandShapes.Lerp(sp.HeightBottomProfile, sp.HeightMiddleProfile, 2 * h) : BandShapes.Lerp(sp.HeightMiddleProfile, topHeight, 2 * h - 1));
            }
            double cut = Math.Max(0, Math.Min(170, cutAngle)) * Math.PI / 360;
            IList<Point3d> Section(double a)
            {
                double h = (Math.Cos(a) + 1) / 2, f = lateral == null ? h : BandShapes.Lateral(lateral, h);
                double width = f < 0.5 ? BandShapes.Lerp(sp.WidthBottomProfile, sp.WidthMiddleProfile, 2 * f) : BandShapes.Lerp(sp.WidthMiddleProfile, topWidth, 2 * f - 1);
                double outer = Outer(a), fromBottom = Math.PI - Math.Abs(Math.IEEERemainder(a, 2 * Math.PI));
                if (cut > 0 && fromBottom < cut) outer = Math.Min(outer, Outer(Math.PI - cut) * Math.Cos(cut) / Math.Cos(fromBottom));
                return BandShapes.Rect(r, Math.Max(outer, r + 0.1), Math.Max(width, 0.1), 0);
            }
            var mesh = BandShapes.Sweep(plane, Section, mode == ComputationMode.MANUFACTURING ? 128 : 64);
            mesh.Append(plate);
            brep = new Brep { Mesh = mesh };
            var top = outline.Select(p => plane.Origin + plane.XAxis * p.X + plane.YAxis * p.Y + plane.ZAxis * z1).ToList();
            top.Add(top[0]);
            curves = new Curve[] { new NurbsCurve(top), ShankShapes.FingerCircle(plane, 2 * r) };
            return true;
        }

        /// <summary>The outline as a closed prism from z0 to z1.</summary>
        private static Mesh Solid(List<Point3d> outline, double z0, double z1)
        {
            var bottom = MeshShapes.Scale(outline, 1, 1, z0);
            var top = MeshShapes.Scale(outline, 1, 1, z1);
            return MeshShapes.Loft(new IList<Point3d>[] { new[] { MeshShapes.Centre(bottom) }, bottom, top, new[] { MeshShapes.Centre(top) } });
        }
    }

    public partial class SignetRingObject
    {
        private readonly SignetRing _ring;
        private readonly Plane _plane;
        public SignetRingObject(SignetRing ring, Plane plane) { _ring = ring; _plane = plane; }

        public bool Compute(ComputationMode mode, ref Brep brep, ref Curve[] curves, ref string message) =>
            SignetShapes.Build(_ring.FingerSize, _ring.SignetParameters, null, 0, _plane, mode, ref brep, ref curves, ref message);
    }

    public partial class AdvancedSignetRingObject
    {
        private readonly AdvancedSignetRing _ring;
        private readonly Plane _plane;
        public AdvancedSignetRingObject(AdvancedSignetRing ring, Plane plane) { _ring = ring; _plane = plane; }

        public bool Compute(ComputationMode mode, ref Brep brep, ref Curve[] curves, ref string message) =>
            SignetShapes.Build(_ring.FingerSize, _ring.SignetParameters, _ring.LateralProfile, _ring.BottomCutAngle, _plane, mode, ref brep, ref curves, ref message);
    }
}
