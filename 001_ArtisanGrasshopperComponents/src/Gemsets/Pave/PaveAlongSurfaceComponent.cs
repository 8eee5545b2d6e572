/*
 * Turns a surface and a list of points into round stones laid in rows, one row per valid point,
 * along the surface isocurve through that point. Settings from the optional inputs are gathered
 * into one PaveSrfRow, and each point's PaveSrfRowObject receives a duplicate of it before
 * computing its circles. Each circle becomes a single round GemObject placed on the circle's
 * plane, unless a distance check finds that an earlier stone, from this row or a previous one,
 * already sits at that center. Gems, meshes, circles and isocurves are collected together and
 * written to the four outputs only after every point has been handled.
 */
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using GH_IO.Serialization;

namespace ArtisanGrasshopper.Components.Gemsets.Pave
{
    /// <summary>
    /// Rows of stones following surface isocurves: pick the points, the direction of
    /// the isocurves (U) and the stone spacing; each point gets its own row along the
    /// surfaces isocurve through it, stones hugging the surface along it.
    /// </summary>
    public class PaveAlongSurfaceComponent : GH_Component
    {
        #region Params map (keeps positional wiring readable)

        // Inputs
        private const int InSurface = 0;
        /// <summary>
        /// Input indices follow the order of the Add calls in RegisterInputParams; reordering
        /// either side sends GetData in SolveInstance to the wrong parameter.
        /// </summary>
        private const int InPoints = 1;
        private const int InDirectionU = 2;
        private const int InGemSize = 3;
        private const int InDistanceBetweenGems = 4;
        private const int InBorderDistance = 5;
        private const int InGemsMode = 6;
        private const int InNumberOfGems = 7;
        private const int InJustify = 8;
        private const int InVerticalAlignment = 9;

        // Outputs
        private const int OutGems = 0;
        /// <summary>
        /// Output indices, matching the order of the Add calls in RegisterOutputParams.
        /// </summary>
        private const int OutMeshes = 1;
        private const int OutCircles = 2;
        private const int OutIsocurves = 3;

        #endregion

        /// <summary>
        /// Initializes a new instance of the PaveAlongSurfaceComponent class.
        /// </summary>
        public PaveAlongSurfaceComponent()
          : base(
              "Pave Along Surface",
              "Pave Along Srf",
              "Rows of stones along the surface isocurves through the given points (U or V direction)",
              "Diamonds",
              "Pave"
          )
        {
        }

        public override bool Read(GH_IReader reader)
        {
            // Loading from a saved file goes through ReaderIO.Read, which is handed this component
            // and base.Read.
            return ReaderIO.Read(this, reader, base.Read);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A fresh PaveSrfRow supplies the defaults shown on the inputs, so the canvas defaults
            // and the fallbacks in SolveInstance, which starts from a fresh PaveSrfRow too, come
            // from the same place.
            PaveSrfRow defaults = new PaveSrfRow();
            pManager.AddSurfaceParameter("Surface", "Srf", "Surface to pave along", GH_ParamAccess.item);
            pManager.AddPointParameter("Points", "Pts", "One row per point: the isocurve through it", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Direction U", "U", "True: rows along U; false: along V", GH_ParamAccess.item, defaults.Direction);
            pManager.AddNumberParameter("Gem Size", "GemSize", "Stone diameter", GH_ParamAccess.item, defaults.GemSize);
            pManager.AddNumberParameter("Distance Between Gems", "Gap", "Gap between stones", GH_ParamAccess.item, defaults.DistanceBetweenGems);
            pManager.AddNumberParameter("Border Distance", "Border", "Distance from the first and last stones to the surface edge", GH_ParamAccess.item, defaults.BorderDistance);
            pManager.AddBooleanParameter("Gems Mode", "ByCount", "True: place Number Of Gems stones; false: as many as fit", GH_ParamAccess.item, defaults.GemsMode);
            pManager.AddIntegerParameter("Number Of Gems", "N", "Stones per row (Gems Mode)", GH_ParamAccess.item, (int)defaults.NumberOfGems);
            pManager.AddBooleanParameter("Justify", "Justify", "Spread the stones over the whole isocurve", GH_ParamAccess.item, defaults.Justify);
            // The enum default is offered as its name text; SolveInstance parses that text back,
            // ignoring case.
            pManager.AddTextParameter("Vertical Alignment", "VAlign", "Center, Top or Bottom: which side of the isocurve the stones hug", GH_ParamAccess.item, defaults.VerticalAlignment.ToString());
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems", "Gems", "Placed stones", GH_ParamAccess.list);
            pManager.AddMeshParameter("Meshes", "Meshes", "Stone meshes", GH_ParamAccess.list);
            pManager.AddCircleParameter("Circles", "Circles", "Stone circles on the surface", GH_ParamAccess.list);
            pManager.AddCurveParameter("Isocurves", "Iso", "The isocurves the rows follow", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            Surface surface = null;
            List<Point3d> points = new List<Point3d>();
            // A failed GetData, a null surface and an invalid surface all end the solve with the
            // same warning and no outputs.
            if (!DA.GetData(InSurface, ref surface) || surface == null || !surface.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A valid surface is required.");
                return;
            }
            // Only an empty list stops the solve here; invalid points inside a non-empty list are
            // skipped one by one in the loop.
            DA.GetDataList(InPoints, points);
            if (points.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Give at least one point on the surface.");
                return;
            }

            // Each field below is overridden only when its GetData succeeds, so an input without
            // data keeps the PaveSrfRow default.
            PaveSrfRow srfRow = new PaveSrfRow();
            bool boolValue = false;
            double doubleValue = 0.0;
            int intValue = 0;
            string stringValue = null;

            if (DA.GetData(InDirectionU, ref boolValue)) srfRow.Direction = boolValue;
            // Gem size must be positive to be taken; 0 or a negative size keeps the default.
            if (DA.GetData(InGemSize, ref doubleValue))
                if (doubleValue > 0.0) srfRow.GemSize = doubleValue;
            // Gap and border distance are stored as read, with no range check here.
            if (DA.GetData(InDistanceBetweenGems, ref doubleValue)) srfRow.DistanceBetweenGems = doubleValue;
            if (DA.GetData(InBorderDistance, ref doubleValue)) srfRow.BorderDistance = doubleValue;
            if (DA.GetData(InGemsMode, ref boolValue)) srfRow.GemsMode = boolValue;
            // The stone count must be positive to be taken; 0 or a negative count keeps the
            // default.
            if (DA.GetData(InNumberOfGems, ref intValue))
                if (intValue > 0) srfRow.NumberOfGems = intValue;
            if (DA.GetData(InJustify, ref boolValue)) srfRow.Justify = boolValue;
            // Text is trimmed and matched without regard to case, so " top " selects Top; text
            // that does not parse, or null, leaves the default alignment.
            if (DA.GetData(InVerticalAlignment, ref stringValue)
                && Enum.TryParse(stringValue?.Trim(), true, out PaveRowVerticalAlignment align)) srfRow.VerticalAlignment = align;

            // Generator reused across points.
            GemGenerator gemGenerator = new GemGenerator();
            List<GH_GemObject> gems = new List<GH_GemObject>();
            List<Rhino.Geometry.Mesh> meshes = new List<Rhino.Geometry.Mesh>();
            List<Circle> circles = new List<Circle>();
            List<Curve> isocurves = new List<Curve>();
            // Centers of every stone kept so far, across all rows, so two rows placing a stone at
            // the same spot yield one stone.
            List<Point3d> usedPoints = new List<Point3d>();
            // Counts rows that failed to compute or gave no circles; it is reported once, after
            // the loop.
            int unsolved = 0;

            foreach (Point3d point in points)
            {
                if (!point.IsValid) continue;
                try
                {
                    // Each point gets its own row object, built from srfRow.Duplicate() rather
                    // than srfRow itself, together with the shared surface and this point.
                    PaveSrfRowObject rowObject = new PaveSrfRowObject(srfRow.Duplicate(), surface, point);
                    // A false result from Compute(false), or a null Circles list, counts the row
                    // as unsolved and skips it, so its isocurve is not output.
                    if (!rowObject.Compute(false) || rowObject.Circles == null)
                    {
                        unsolved++;
                        continue;
                    }
                    // The isocurve is added even if every circle of the row turns out to be a
                    // duplicate.
                    if (rowObject.IsoCurve != null) isocurves.Add(rowObject.IsoCurve);

                    foreach (Circle circle in rowObject.Circles)
                    {
                        Point3d center = circle.Plane.Origin;
                        bool dup = false;
                        // This is a linear scan over all earlier centers. A center closer than 0.1
                        // to any of them is dropped: if two crossing rows both put a stone at
                        // (5,5,0), only the first one is kept.
                        foreach (Point3d p in usedPoints)
                            if (center.DistanceTo(p) < 0.1) { dup = true; break; }
                        if (dup) continue;
                        // The center is recorded before the gem is built, so a stone whose
                        // GemObject comes back null still blocks later stones at that spot.
                        usedPoints.Add(center);

                        // Every stone is a single round gem, sized by the diameter of its circle.
                        GemObject gemObject = gemGenerator.GetGemObject(GemShape.Round, GemCompound.Single, circle.Diameter);
                        if (gemObject == null) continue;
                        // PlaneToPlane from WorldXY maps the world origin and Z axis onto the
                        // circle's center and normal; both the transform and the plane are stored
                        // on the gem.
                        Transform t = Transform.PlaneToPlane(Plane.WorldXY, circle.Plane);
                        gemObject.GemTransform = t;
                        gemObject.Plane = circle.Plane;
                        gems.Add(new GH_GemObject(gemObject));

                        Rhino.Geometry.Mesh m = gemObject.GetMesh();
                        // GetMesh is already placed by GemTransform, so it is not moved again.
                        if (m != null) meshes.Add(m);
                        // A circle is added only together with its gem, so Gems and Circles line
                        // up one to one; Meshes can be shorter when GetMesh returns null.
                        circles.Add(circle);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the whole solve with an error, so rows already built for
                    // earlier points are not output either.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                    return;
                }
            }

            if (unsolved > 0) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                $"{unsolved} row(s) could not be built (is the point on the surface?).");

            DA.SetDataList(OutGems, gems);
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutCircles, circles);
            DA.SetDataList(OutIsocurves, isocurves);
            // The badge counts stones after duplicates are removed, which is the length of the
            // Gems output.
            Message = $"{gems.Count} stones";
        }

        /// <summary>Exposure level for the component.</summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>Icon (re-uses the "pave on surface" gemset glyph).</summary>
        protected override System.Drawing.Bitmap Icon =>
            ArtisanGrasshopper.Properties.Resources.GEMSET_PAVE_SURFACE;

        /// <summary>Unique component GUID.</summary>
        public override Guid ComponentGuid =>
            new Guid("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C28");
    }
}
