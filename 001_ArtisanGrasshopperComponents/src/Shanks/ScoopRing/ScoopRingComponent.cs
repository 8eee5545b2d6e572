/*
 * Builds a scooped ring from a brep, the face indices to remove and the scoop settings. Face
 * indices are checked and split into removed and kept sets, and settings are read over the model's
 * defaults. A circular rail is derived from the ring's height, with its seam moved and its
 * direction reversed. Normalised positions for the central and transition angles are placed around
 * the rail's bottom point. The rail, the angle intervals and the duplicated sub-breps go to
 * ScoopRingObject.Compute, whose ref results become the five outputs.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArtisanGrasshopper.Components.Shanks.ScoopRing
{
    /// <summary>
    /// Hollows the selected faces of a closed ring brep over a central angle,
    /// leaving a wall of the given thickness and an optional liner above it.
    /// </summary>
    public class ScoopRingComponent : GH_Component
    {
        public ScoopRingComponent() : base("Scoop Ring", "Scoop Ring", "Hollows the selected faces of a ring brep over a central angle, leaving a wall and an optional liner", "Shanks", "Tools") { }

        /// <summary>
        /// Input defaults come from a freshly constructed ScoopRing model, so the component starts
        /// from the same values the model uses. The registration order fixes the indices 0 to 10
        /// that SolveInstance reads by number.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            ShapesKernel.Models.ScoopRing defaults = new ShapesKernel.Models.ScoopRing();

            pManager.AddBrepParameter("Ring", "Ring", "Ring brep to scoop", GH_ParamAccess.item);
            // No default is given here, so an unwired Faces input leaves the list empty, and
            // SolveInstance stops with a warning.
            pManager.AddIntegerParameter("Faces", "Faces", "Indices of the faces to scoop away (the inner faces)", GH_ParamAccess.list);
            pManager.AddNumberParameter("Thickness", "T", "Wall thickness left after scooping", GH_ParamAccess.item, defaults.Thickness);
            pManager.AddNumberParameter("Central Angle", "Angle", "Scooped angle at the bottom of the ring (degrees)", GH_ParamAccess.item, defaults.CentralAngle);
            pManager.AddNumberParameter("Transition Angle", "Transition", "Transition angle at each end (degrees)", GH_ParamAccess.item, defaults.TransitionAngle);
            pManager.AddNumberParameter("Transition Inset", "Inset", "Inset of the transition", GH_ParamAccess.item, defaults.TransitionInset);
            pManager.AddIntegerParameter("Smoothing", "Smooth", "Smoothing of the scoop edge", GH_ParamAccess.item, defaults.Smoothing);
            pManager.AddBooleanParameter("Liner", "Liner", "Add a liner inside the scoop", GH_ParamAccess.item, defaults.LinerEnabled);
            pManager.AddNumberParameter("Liner Thickness", "LinerT", "Liner thickness", GH_ParamAccess.item, defaults.LinearThickness);
            pManager.AddBooleanParameter("Liner Swap", "Swap", "Swap the liner side", GH_ParamAccess.item, defaults.LinerSwap);
            // The plane default only matters if the component's parameter keeps it; SolveInstance
            // also falls back to World XY for a missing or invalid plane.
            pManager.AddPlaneParameter("Plane", "Plane", "Ring plane (the finger axis is its Y axis, like a ring built on World XY)", GH_ParamAccess.item, Plane.WorldXY);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Ring", "Ring", "Scooped ring", GH_ParamAccess.item);
            pManager.AddBrepParameter("Liner", "Liner", "Liner breps (when enabled)", GH_ParamAccess.list);
            pManager.AddBrepParameter("Removed", "Removed", "The scooped-away volume", GH_ParamAccess.item);
            pManager.AddCurveParameter("Inner Curves", "Inner", "Inner scoop curves", GH_ParamAccess.list);
            pManager.AddCurveParameter("Outer Curves", "Outer", "Outer scoop curves", GH_ParamAccess.list);
        }

        /// <summary>
        /// Every failure adds a runtime message and returns before any output is set, so outputs
        /// are written only after Compute succeeds.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Brep ring = null;
            if (!DA.GetData(0, ref ring) || ring == null || !ring.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "A valid ring brep is required.");
                return;
            }

            var faces = new List<int>();
            DA.GetDataList(1, faces);
            // the ring faces to scoop away, the others are kept (de-duplicated)
            List<int> remove = faces.Where(i => i >= 0 && i < ring.Faces.Count).Distinct().ToList();
            // Empty when nothing is wired or every index is out of range, for example indices 12
            // and -1 on a ten-face ring.
            if (remove.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Give the indices of the faces to scoop away.");
                return;
            }
            // The kept faces are the complement of the removed ones, so together the two sets
            // cover every face exactly once.
            List<int> keep = Enumerable.Range(0, ring.Faces.Count).Where(i => !remove.Contains(i)).ToList();
            // Selecting every face would leave nothing to keep.
            if (keep.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "At least one face must be kept.");
                return;
            }

            // The model starts with its defaults, and each setting below is overwritten only when
            // GetData returns a value. The scratch variables d, i32 and b are reused for each
            // input of their type.
            var sr = new ShapesKernel.Models.ScoopRing();
            double d = 0.0;
            int i32 = 0;
            bool b = false;
            Plane plane = Plane.WorldXY;

            if (DA.GetData(2, ref d)) sr.Thickness = d;
            if (DA.GetData(3, ref d)) sr.CentralAngle = d;
            if (DA.GetData(4, ref d)) sr.TransitionAngle = d;
            if (DA.GetData(5, ref d)) sr.TransitionInset = d;
            if (DA.GetData(6, ref i32)) sr.Smoothing = i32;
            if (DA.GetData(7, ref b)) sr.LinerEnabled = b;
            if (DA.GetData(8, ref d)) sr.LinearThickness = d;
            if (DA.GetData(9, ref b)) sr.LinerSwap = b;
            if (!DA.GetData(10, ref plane) || !plane.IsValid) plane = Plane.WorldXY;

            // The axis rail, the height of the circle on the Z axis (the finger
            // axis is the Y axis), oriented and placed like the ring.
            BoundingBox bb = ring.GetBoundingBox(plane);
            // The rail radius is two thirds of the ring's extent along the plane's Z axis: an
            // extent of 3 gives a radius of 2.
            double radius = (bb.Max.Z - bb.Min.Z) / 1.5;
            if (radius <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The ring has no height.");
                return;
            }
            // World ZX has its normal along world Y, so the circle is centred on the origin and
            // goes around the Y (finger) axis.
            Circle rail = new Circle(Plane.WorldZX, radius);
            // The seam is moved to the top point (0, 0, radius), so the rail's normalized
            // parameters run from the top and 0.5 is the bottom.
            rail.ClosestParameter(new Point3d(0, 0, radius), out double seamParameter);
            NurbsCurve railCurve = rail.ToNurbsCurve();
            // The direction is reversed after the seam change, so parameters are taken along the
            // reversed rail.
            railCurve.ChangeClosedCurveSeam(seamParameter);
            railCurve.Reverse();
            // The rail is built around the origin in world coordinates and then moved onto the
            // ring plane. The identity case for World XY is skipped.
            if (plane != Plane.WorldXY)
                railCurve.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));

            // The labels of the central angle on the rail, and its negative mirror
            double pos0 = Math.Max(0.5 - sr.CentralAngle / 720.0, 0.0);
            // Clamped at 0, so a central angle of 360° or more gives pos0 = pos1 = 0 and the angle
            // interval spans the whole rail.
            double pos1 = Math.Max(pos0 - sr.TransitionAngle / 360.0, 0.0);
            // pos2 and pos3 mirror pos0 and pos1 around 0.5, making the scoop symmetric about the
            // bottom.
            double pos2 = 1.0 - pos0;
            double pos3 = 1.0 - pos1;
            Interval trInterval = new Interval(pos1, pos0);
            Interval trIntervalNeg = new Interval(pos2, pos3);
            Interval angle = new Interval(pos0, pos2);

            // The ring is duplicated three times, so the scoop object works on copies and the
            // input brep is not modified.
            ScoopRingObject scoop = new ScoopRingObject(sr, plane)
            {
                Rail = railCurve,
                Original = ring.DuplicateBrep(),
                ToRemove = ring.DuplicateSubBrep(remove),
                ToKeep = ring.DuplicateSubBrep(keep)
            };

            // Checked before Compute so that a failed sub-brep duplication gives a message instead
            // of a failed scoop.
            if (!scoop.HasSelection)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Could not split the ring into kept and scooped faces.");
                return;
            }

            Brep ringOut = null, removedOut = null;
            Brep[] linerOut = null;
            List<NurbsCurve> innerCurvesOut = null, outerCurvesOut = null;
            try
            {
                // Compute fills all five results through ref parameters. A true return with a null
                // ring still counts as a failure.
                if (!scoop.Compute(trInterval, trIntervalNeg, angle,
                        ref ringOut, ref linerOut, ref removedOut, ref innerCurvesOut, ref outerCurvesOut) || ringOut == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to scoop the ring: check the faces and the angles.");
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the geometry work become an error message on the component
                // instead of propagating to Grasshopper.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            DA.SetData(0, ringOut);
            DA.SetDataList(1, linerOut);
            DA.SetData(2, removedOut);
            DA.SetDataList(3, innerCurvesOut);
            DA.SetDataList(4, outerCurvesOut);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SCOOP;
        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B15");
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
