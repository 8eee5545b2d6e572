/*
 * Traces a raster image file into Rhino curves using the Potrace routines from the ShapesKernel
 * tools. SolveInstance reads tuning values into a RasterToVector settings object. Trace then
 * copies those values into Potrace's static settings, pads the image with white, converts it to a
 * boolean grid, traces it and turns each traced segment into a cubic curve or a line. The segments
 * are joined, scaled from pixels to model units, shifted so the padded image's bottom edge sits on
 * y = 0, and optionally centred on the origin. Segment start points go through the same transforms
 * so they can be inspected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Tools;
using WinFormsImage = System.Drawing.Image;

namespace ArtisanGrasshopper.Components.Artistic
{
    public class RasterToVectorComponent : GH_Component
    {
        // White border around the image, so shapes touching the edge are still closed.
        private const int Padding = 5;

        public RasterToVectorComponent()
            : base("Raster To Vector", "Raster To Vector",
                   "Traces an image file into curves (black shapes on a light background work best)",
                   "Artistic", "Artistic") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A fresh settings object supplies the input defaults, so these follow whatever the
            // settings class starts with.
            var defaults = new RasterToVector();
            pManager.AddTextParameter("Image", "Image", "Path to the image file (png, jpg, bmp...)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Threshold", "Threshold", "Black/white threshold (0-1)", GH_ParamAccess.item, defaults.Threshold);
            pManager.AddIntegerParameter("Ignore Area", "Ignore", "Speckles up to this many pixels are ignored", GH_ParamAccess.item, defaults.IgnoreArea);
            pManager.AddNumberParameter("Corner Threshold", "Corner", "Corner threshold (0 = only corners, 1.33 = only curves)", GH_ParamAccess.item, defaults.CornerThreshold);
            pManager.AddNumberParameter("Tolerance", "Tol", "Curve optimisation tolerance", GH_ParamAccess.item, defaults.Tolerance);
            // Pixels Per Unit has no settings field, so its default of 50 is repeated in
            // SolveInstance.
            pManager.AddNumberParameter("Pixels Per Unit", "PxUnit", "Image pixels per model unit", GH_ParamAccess.item, 50.0);
            pManager.AddBooleanParameter("Center", "Center", "Center the result on the origin", GH_ParamAccess.item, defaults.CenterOnCPlane);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Curves", "Traced curves", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "Points", "Segment start points, for inspection", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string path = null;
            // An unset or blank path ends the solve silently; only a path that isn't found on disk
            // raises an error.
            if (!DA.GetData(0, ref path) || string.IsNullOrWhiteSpace(path)) return;
            path = path.Trim();

            if (!System.IO.File.Exists(path))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "File not found: " + path);
                return;
            }

            var param = new RasterToVector();
            double threshold = 0, pixelsPerUnit = 50.0;
            int ignore = 0;
            bool center = false;
            // One double is reused for inputs 1, 3, 4 and 5. Each settings field is assigned only
            // when its own GetData call succeeds, so a leftover value never lands in the wrong
            // field.
            if (DA.GetData(1, ref threshold)) param.Threshold = threshold;
            if (DA.GetData(2, ref ignore)) param.IgnoreArea = ignore;
            if (DA.GetData(3, ref threshold)) param.CornerThreshold = threshold;
            if (DA.GetData(4, ref threshold)) param.Tolerance = threshold;
            // A zero or negative Pixels Per Unit is ignored and 50 is kept, because Trace divides
            // by this value.
            if (DA.GetData(5, ref threshold) && threshold > 0) pixelsPerUnit = threshold;
            if (DA.GetData(6, ref center)) param.CenterOnCPlane = center;

            List<Curve> curves;
            List<Point3d> points;
            try
            {
                // Errors from loading or tracing, including the invalid-format exception Trace
                // throws, are caught here and shown as a single error with no outputs set.
                Trace(path, param, pixelsPerUnit, out curves, out points);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // An empty result still sets the empty outputs; the warning only suggests changing the
            // threshold.
            if (curves.Count == 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Nothing traced: try another threshold.");

            DA.SetDataList(0, curves);
            DA.SetDataList(1, points);
            Message = curves.Count + " curves";
        }

        private static void Trace(string path, RasterToVector p, double pixelsPerUnit,
            out List<Curve> curves, out List<Point3d> points)
        {
            curves = new List<Curve>();
            points = new List<Point3d>();

            // The tracer reads its settings from static fields, so they are assigned on every run.
            // The optimisation tolerance keeps its previous value when Tolerance is zero or less.
            Potrace.turdsize = p.IgnoreArea;
            Potrace.alphamax = p.CornerThreshold;
            if (p.Tolerance > 0) Potrace.opttolerance = p.Tolerance;
            Potrace.curveoptimizing = true;

            bool[,] grid;
            int height;
            // The image is drawn into a canvas Padding pixels larger on each side, so a 100 × 80
            // image becomes 110 × 90 with a white margin.
            using (var source = WinFormsImage.FromFile(path))
            using (var padded = new Bitmap(source.Width + 2 * Padding, source.Height + 2 * Padding))
            {
                using (var g = Graphics.FromImage(padded))
                {
                    g.Clear(Color.White);
                    g.DrawImage(source, Padding, Padding, source.Width, source.Height);
                }
                // The padded height is saved for the later vertical shift, because the bitmap is
                // disposed at the end of this block.
                height = padded.Height;
                grid = Potrace.BitMapToBinary(padded, p.ThresholdInt);
            }
            // A null grid becomes an exception, which SolveInstance reports as an error.
            if (grid == null) throw new ArgumentException("Invalid image format");

            var paths = new ArrayList();
            Potrace.potrace_trace(grid, paths);

            var segments = new List<Curve>();
            // Potrace returns nested lists: each path holds sub-paths, and each sub-path is an
            // array of segments.
            foreach (ArrayList pathList in paths)
            foreach (Potrace.CurvePo[] subPath in pathList)
            foreach (Potrace.CurvePo curve in subPath)
            {
                // Y is negated because image rows grow downward while model Y grows upward.
                Point3d a = new Point3d(curve.A.X, -curve.A.Y, 0);
                // Curvenust segments become cubic Béziers, built as degree-3 curves from the four
                // control points A, control A, control B and B.
                if (curve.Kind == Potrace.CurveKind.Curvenust)
                {
                    Point3d c1 = new Point3d(curve.ControlPointA.X, -curve.ControlPointA.Y, 0);
                    Point3d c2 = new Point3d(curve.ControlPointB.X, -curve.ControlPointB.Y, 0);
                    Point3d b = new Point3d(curve.B.X, -curve.B.Y, 0);
                    segments.Add(Curve.CreateControlPointCurve(new[] { a, c1, c2, b }, 3));
                }
                else // any other segment becomes a straight line
                {
                    segments.Add(new LineCurve(new Line(a, new Point3d(curve.B.X, -curve.B.Y, 0))));
                }
                // Only each segment's start point is collected, so a closed loop of n segments
                // gives n points.
                points.Add(a);
            }

            // Join the segments, scale pixels to model units, then shift up by the image height.
            Transform toUnits = Transform.Scale(Point3d.Origin, 1.0 / pixelsPerUnit);
            // With 50 pixels per unit and a padded height of 110, row 0 maps to 0 / 50 + 2.2 = 2.2
            // and row 110 maps to -110 / 50 + 2.2 = 0. The padded image therefore spans y = 0 to
            // 2.2.
            Transform invert = Transform.Translation(0, height / pixelsPerUnit, 0);
            // JoinCurves merges segments that meet end to end, so the Curves output can hold far
            // fewer items than Points.
            foreach (Curve curve in Curve.JoinCurves(segments))
            {
                curve.Transform(toUnits);
                curve.Transform(invert);
                curves.Add(curve);
            }
            // Point3d is a struct, so each point is transformed as a local copy and then written
            // back into the list.
            for (int i = 0; i < points.Count; i++)
            {
                Point3d pt = points[i];
                pt.Transform(toUnits);
                pt.Transform(invert);
                points[i] = pt;
            }

            // Centring uses the union of all curve bounding boxes and moves only in X and Y. The
            // points get the same offset so they stay on their curves.
            if (p.CenterOnCPlane && curves.Count > 0)
            {
                BoundingBox all = BoundingBox.Empty;
                foreach (Curve curve in curves) all.Union(curve.GetBoundingBox(false));
                Transform offset = Transform.Translation(-all.Center.X, -all.Center.Y, 0);
                foreach (Curve curve in curves) curve.Transform(offset);
                for (int i = 0; i < points.Count; i++)
                {
                    Point3d pt = points[i];
                    pt.Transform(offset);
                    points[i] = pt;
                }
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.ARTISTIC_RASTER_TO_VECTOR;
        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component in saved files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6B9D2E4F-1C7A-4F83-A5E6-2D8B0C4F7A18");
    }
}
