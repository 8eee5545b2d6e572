/*
 * Estimates a ring's finger diameter by slicing the ring with planes through the origin and
 * measuring the gap between the nearest metal on either side of the Y axis. Section turns each
 * input into a Brep and returns the bounding box of every intersection curve. InnerGap keeps the
 * innermost edge on the negative side and on the positive side. The cut in the XY plane gives the
 * diameter across X, which is required, and the cut in the YZ plane gives an optional gap across
 * Z. A diameter between 8 and 35 marks the result as a plausible ring.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace ArtisanGrasshopper.Components.Shanks.RingSize
{
    public class EstimateRingSizeComponent : GH_Component
    {
        public EstimateRingSizeComponent()
            : base(
                  "Estimate Ring Size",
                  "Estimate Size",
                  "Estimates the finger diameter of a ring (finger axis on Y, centred on the origin) from its inner gap",
                  "Shanks", "Tools"
              )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Ring", "Ring", "Ring geometry: breps, surfaces or meshes", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Diameter", "Diameter", "Estimated finger diameter (inner gap across X)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Gap", "HeightGap", "Inner gap across Z (equals the diameter on a round hole)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Circumference", "Circ", "Finger circumference, diameter x pi", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "Pts", "Inner contact points: X-, X+, Z-, Z+", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Is Ring", "IsRing", "True when a plausible finger hole was found", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var inputs = new List<IGH_GeometricGoo>();
            DA.GetDataList(0, inputs);

            var geometries = new List<GeometryBase>();
            foreach (var goo in inputs)
            {
                var geometry = GH_Convert.ToGeometryBase(goo);
                if (geometry != null) geometries.Add(geometry);
            }
            // With no usable geometry, the component returns without setting any output.
            if (geometries.Count == 0) return;

            double tolerance = Rhino.RhinoDoc.ActiveDoc?.ModelAbsoluteTolerance ?? 0.001;

            // Section in the XY plane: the opening around the finger axis gives the gap across X.
            var acrossX = Plane.WorldXY;
            acrossX.Origin = new Point3d(0.001, 0, 0);
            var sectionX = Section(geometries, acrossX, tolerance);

            var points = new List<Point3d>();

            // For the X gap, boxes whose centre lies left of 0 give their Max.X and boxes right of
            // 0 give their Min.X. For example, boxes spanning X -11..-8.5 and 8.5..11 give -8.5
            // and 8.5, which is a diameter of 17.
            bool foundX = InnerGap(sectionX, c => c.Center.X, c => c.Max.X, c => c.Min.X,
                out double negativeX, out double positiveX);

            if (!foundX)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No finger hole found: is the ring centred on the origin with the finger along Y?");
                // Only Is Ring is set on this path, and it is set to false.
                DA.SetData(4, false);
                return;
            }

            double diameter = Math.Abs(positiveX - negativeX);
            points.Add(new Point3d(negativeX, 0, 0));
            points.Add(new Point3d(positiveX, 0, 0));

            // Section through the centre of the hole across Z: the opening on the lateral axis gives the gap across Z.
            var sectionZ = Section(geometries, Plane.WorldYZ, tolerance);
            bool foundZ = InnerGap(sectionZ, c => c.Center.Z, c => c.Max.Z, c => c.Min.Z,
                out double negativeZ, out double positiveZ);

            // When no Z gap is found, Height Gap is left unset and Points holds only the two X
            // points.
            if (foundZ)
            {
                double heightGap = Math.Abs(positiveZ - negativeZ);
                DA.SetData(1, heightGap);
                points.Add(new Point3d(0, 0, negativeZ));
                points.Add(new Point3d(0, 0, positiveZ));
            }

            // The range is inclusive. A value outside it still produces every output, along with a
            // warning.
            bool isRing = diameter >= 8.0 && diameter <= 35.0;
            if (!isRing) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"The gap found ({diameter:0.##}) is outside the usual finger range.");

            DA.SetData(0, diameter);
            // For example, a diameter of 17 gives a circumference of about 53.41.
            DA.SetData(2, diameter * Math.PI);
            DA.SetDataList(3, points);
            DA.SetData(4, isRing);

            Message = $"Ø {diameter:0.##}";
        }

        // Curves where the section plane cuts the geometry: the bounding box of each one tells where the metal is.
        private static List<BoundingBox> Section(List<GeometryBase> geometries, Plane plane, double tolerance)
        {
            var boxes = new List<BoundingBox>();
            foreach (var geometry in geometries)
            {
                // The conversion order is: a Brep as it is, then a Surface, then a Mesh through
                // CreateFromMesh, then anything else with a Brep form. Any other geometry is
                // skipped.
                var brep = geometry as Brep
                    ?? (geometry is Surface surface ? surface.ToBrep()
                    : geometry is Mesh mesh ? Brep.CreateFromMesh(mesh, false)
                    : geometry.HasBrepForm ? Brep.TryConvertBrep(geometry)
                    : null);
                if (brep == null) continue;

                // A failed intersection, or one with no curves, skips that object rather than
                // stopping the whole section.
                if (!Intersection.BrepPlane(brep, plane, tolerance, out var curves, out _)) continue;
                if (curves == null) continue;
                // Each curve gets its own box, so metal on opposite sides of the axis stays
                // separate as long as the plane cuts it into separate curves.
                foreach (var curve in curves)
                    if (curve != null) boxes.Add(curve.GetBoundingBox(true));
            }
            return boxes;
        }

        // The hole is bounded by the metal closest to the axis on each side.
        private static bool InnerGap(List<BoundingBox> boxes, Func<BoundingBox, double> center,
            Func<BoundingBox, double> max, Func<BoundingBox, double> min,
            out double negativeEdge, out double positiveEdge)
        {
            // The extreme starting values mean that the final test can tell whether each side
            // received at least one box.
            negativeEdge = double.MinValue;
            positiveEdge = double.MaxValue;

            foreach (var box in boxes)
            {
                double c = center(box);
                // A box centred exactly on 0 counts on neither side. A box that straddles the axis
                // counts only on the side of its centre.
                if (c < 0) negativeEdge = Math.Max(negativeEdge, max(box));
                else if (c > 0) positiveEdge = Math.Min(positiveEdge, min(box));
            }

            // The gap is valid only when both sides found metal.
            return negativeEdge > double.MinValue && positiveEdge < double.MaxValue;
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ESTIMATE_SIZE;
        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B17");
    }
}
