/*
 * Builds a ring Brep for Grasshopper from a front silhouette, which is extruded to a band width
 * and shaped by a lateral profile. SolveInstance reads every input by its position into the
 * parameters of a SilhouetteRing made from the finger diameter. It then hands that ring and the
 * chosen plane to SilhouetteRingObject.Compute, which returns the Brep and the construction
 * curves. The order of inputs in RegisterInputParams has to match both the literal indexes 0 to 14
 * and the named constants. ReadAsset turns a wrapped input into an Asset or null, so that a
 * missing or wrong input falls back to the default asset.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Extrude
{
    public class SilhouetteRingComponent : GH_Component
    {
        // Input and output indexes.
        private const int InSilhouette = 15;
        /// <summary>
        /// These indexes are positions in the order RegisterInputParams adds inputs: Plane is 14,
        /// so Silhouette is 15 and so on up to Widths Drive Band at 25. Adding or moving an input
        /// shifts every later index.
        /// </summary>
        private const int InTableWidth = 16;
        private const int InShoulder = 17;
        private const int InShoulderBulge = 18;
        private const int InCornerRadius = 19;
        private const int InCurve = 20;
        private const int InFitCurve = 21;
        private const int InEdgeFillet = 22;
        private const int InComfortFit = 23;
        private const int InHollowSpan = 24;
        private const int InWidthsDrive = 25;
        private const int OutBrep = 0;
        private const int OutCurves = 1;

        public SilhouetteRingComponent() : base(
            "Silhouette Ring",
            "Silhouette Ring",
            "Ring from its front silhouette (profile asset, parametric outline or a closed curve), extruded to a band width and shaped by a lateral profile",
            "Shanks",
            "Tools")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A fresh parameter set is made here only to read its defaults, so each input's
            // default matches the model's default.
            SilhouetteRingParameters p = new SilhouetteRingParameters();
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter", GH_ParamAccess.item, 16.92);
            pManager.AddGenericParameter("Frontal Profile", "Frontal", "External ring profile Asset (Ring External Profile by Name / Asset Selector). Default: the default external profile", GH_ParamAccess.item);
            // Optional inputs are addressed by position, so index 1 is Frontal Profile and index 2
            // is Lateral Profile.
            pManager[1].Optional = true;
            pManager.AddGenericParameter("Lateral Profile", "Lateral", "Ring side curve Asset. Default: the default side curve", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Top Length", "TopL", "Length of the top segment", GH_ParamAccess.item, p.TopLength);
            pManager.AddNumberParameter("Side Length", "SideL", "Length of the side segments", GH_ParamAccess.item, p.SideLength);
            pManager.AddNumberParameter("Bottom Length", "BottomL", "Length of the bottom segment", GH_ParamAccess.item, p.BottomLength);
            pManager.AddNumberParameter("Top Thickness", "TopT", "Thickness at the top", GH_ParamAccess.item, p.TopThickness);
            pManager.AddNumberParameter("Bottom Thickness", "BottomT", "Thickness at the bottom", GH_ParamAccess.item, p.BottomThickness);
            pManager.AddBooleanParameter("Hollow", "Hollow", "Hollow the ring", GH_ParamAccess.item, p.IsHollow);
            pManager.AddTextParameter("Symmetry", "Sym", "SYMMETRIC or ASYMMETRIC", GH_ParamAccess.item, p.Symmetry.ToString());
            pManager.AddNumberParameter("Linear Thickness", "LinearT", "Linear thickness (asymmetric mode)", GH_ParamAccess.item, p.LinearThickness);
            pManager.AddNumberParameter("Angle", "Angle", "Angle (asymmetric mode, degrees)", GH_ParamAccess.item, p.Angle);
            pManager.AddNumberParameter("Advanced Top Thickness", "AdvTopT", "Top thickness (asymmetric mode)", GH_ParamAccess.item, p.AdvancedTopThickness);
            pManager.AddNumberParameter("Advanced Lateral Thickness", "AdvLatT", "Lateral thickness (asymmetric mode)", GH_ParamAccess.item, p.AdvancedLateralThickness);
            pManager.AddPlaneParameter("Plane", "Plane", "Ring plane", GH_ParamAccess.item, Plane.WorldXY);
            // Front silhouette
            pManager.AddTextParameter("Silhouette", "Silhouette", "Where the front outline comes from: PROFILE (the Frontal Profile asset), PARAMETRIC (flat table, round bottom, tangent shoulders) or CURVE (the Curve input)", GH_ParamAccess.item, p.SilhouetteMode.ToString());
            pManager.AddNumberParameter("Table Width", "TableW", "PARAMETRIC: width of the flat table at the top", GH_ParamAccess.item, p.TableWidth);
            pManager.AddTextParameter("Shoulder", "Shoulder", "PARAMETRIC: STRAIGHT or CURVED", GH_ParamAccess.item, p.ShoulderType.ToString());
            pManager.AddNumberParameter("Shoulder Bulge", "Bulge", "PARAMETRIC, CURVED shoulders: how far the middle of the shoulder leaves the straight line (negative = inwards)", GH_ParamAccess.item, p.ShoulderBulge);
            pManager.AddNumberParameter("Corner Radius", "CornerR", "PARAMETRIC: radius rounding the corners of the silhouette (0 = sharp)", GH_ParamAccess.item, p.CornerRadius);
            pManager.AddCurveParameter("Curve", "Curve", "CURVE: closed planar curve used as the front silhouette, as drawn around the finger axis", GH_ParamAccess.item);
            // Curve is the only new input with no default value, so without Optional an
            // unconnected Curve would keep the component from solving in every mode.
            pManager[InCurve].Optional = true;
            pManager.AddBooleanParameter("Fit Curve", "Fit", "CURVE: scale the curve to clear the finger by the top, side and bottom lengths instead of using it as drawn", GH_ParamAccess.item, p.FitCurveToRingSize);
            // Edges and comfort
            pManager.AddNumberParameter("Edge Fillet", "EdgeF", "Radius softening the outer edges of the band (0 = sharp)", GH_ParamAccess.item, p.EdgeFillet);
            pManager.AddNumberParameter("Comfort Fit", "Comfort", "Radius softening the two edges of the finger hole (0 = sharp)", GH_ParamAccess.item, p.ComfortFit);
            pManager.AddNumberParameter("Hollow Span", "Span", "Hollow: arc in degrees, centred on the top, that gets carved (360 = the whole band)", GH_ParamAccess.item, p.HollowSpan);
            pManager.AddBooleanParameter("Widths Drive Band", "Widths", "True = Top / Bottom Thickness set the band width and the lateral profile only adds its bend. False = the lateral profile sets the width when it has shape (historic behaviour)", GH_ParamAccess.item, p.WidthsDriveBand);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "Brep", "Ring Brep", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Curves", "Construction curves", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reading is delegated to ReaderIO, which also receives base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            double ringSize = 16.92;
            DA.GetData(0, ref ringSize);
            // A zero or negative diameter is rejected before it can reach the FingerSize below.
            if (ringSize <= 0) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be positive."); return; }

            // Length is the circumference worked out from the diameter, and Size is its text. For
            // example, 16.92 gives a Length of about 53.16 and a Size of "16.92".
            FingerSize fs = new FingerSize { RegionId = "CUSTOM", Diameter = ringSize, Length = ringSize * Math.PI, Size = ringSize.ToString() };
            SilhouetteRing ring = new SilhouetteRing(fs);
            // Every value read below is written through p, which is taken from the ring that is
            // later passed to the geometry step.
            SilhouetteRingParameters p = ring.Parameters;

            // An unconnected or non-Asset input falls back to the default asset of its type. If no
            // default exists either, the check below stops the solve.
            p.FrontalProfile = ReadAsset(DA, 1) ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.EXTERNAL_RING_PROFILE);
            p.LateralProfile = ReadAsset(DA, 2) ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_SIDE_CURVE);
            if (p.FrontalProfile == null || p.LateralProfile == null)
            { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No profile assets available: connect a Frontal and a Lateral profile."); return; }

            // These scratch variables are shared by all reads. Each assignment happens only when
            // GetData succeeds, so a value left over from an earlier input is never reused.
            double val = 0; bool flag = false; string text = null; Plane plane = Plane.WorldXY;
            if (DA.GetData(3, ref val)) p.TopLength = val;
            if (DA.GetData(4, ref val)) p.SideLength = val;
            if (DA.GetData(5, ref val)) p.BottomLength = val;
            if (DA.GetData(6, ref val)) p.TopThickness = val;
            if (DA.GetData(7, ref val)) p.BottomThickness = val;
            if (DA.GetData(8, ref flag)) p.IsHollow = flag;
            // Unrecognised symmetry text is ignored silently and the default mode stays. The
            // null-conditional Trim guards against null text.
            if (DA.GetData(9, ref text) && Enum.TryParse(text?.Trim(), true, out SilhouetteRingParameters.SilhouetteRingAdvancedMode mode)) p.Symmetry = mode;
            if (DA.GetData(10, ref val)) p.LinearThickness = val;
            if (DA.GetData(11, ref val)) p.Angle = val;
            if (DA.GetData(12, ref val)) p.AdvancedTopThickness = val;
            if (DA.GetData(13, ref val)) p.AdvancedLateralThickness = val;
            // A missing or invalid plane falls back to WorldXY. It has to be resolved before the
            // curve is captured below.
            if (!DA.GetData(14, ref plane) || !plane.IsValid) plane = Plane.WorldXY;

            // Front silhouette
            if (DA.GetData(InSilhouette, ref text) && !string.IsNullOrWhiteSpace(text))
            {
                // Parsing ignores case, so "parametric" works. Blank text keeps the default mode,
                // while unknown text stops the solve with an error, unlike Symmetry and Shoulder.
                if (!Enum.TryParse(text.Trim(), true, out SilhouetteRingParameters.RingSilhouetteMode sMode))
                { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Silhouette must be PROFILE, PARAMETRIC or CURVE."); return; }
                p.SilhouetteMode = sMode;
            }
            if (DA.GetData(InTableWidth, ref val)) p.TableWidth = val;
            // An unknown shoulder name is ignored and the default shoulder type stays.
            if (DA.GetData(InShoulder, ref text) && Enum.TryParse(text?.Trim(), true, out SilhouetteRingParameters.RingShoulderType shoulderType)) p.ShoulderType = shoulderType;
            if (DA.GetData(InShoulderBulge, ref val)) p.ShoulderBulge = val;
            // Negative radii are clamped to 0, which means a sharp corner. For example, -2 becomes
            // 0.
            if (DA.GetData(InCornerRadius, ref val)) p.CornerRadius = Math.Max(val, 0);
            if (DA.GetData(InFitCurve, ref flag)) p.FitCurveToRingSize = flag;
            // The edge fillet and comfort fit radii are clamped the same way, so 0 leaves those
            // edges sharp.
            if (DA.GetData(InEdgeFillet, ref val)) p.EdgeFillet = Math.Max(val, 0);
            if (DA.GetData(InComfortFit, ref val)) p.ComfortFit = Math.Max(val, 0);
            // The span is clamped to the range 0 to 360, so 400 becomes 360 and -10 becomes 0.
            if (DA.GetData(InHollowSpan, ref val)) p.HollowSpan = Math.Min(Math.Max(val, 0), 360);
            if (DA.GetData(InWidthsDrive, ref flag)) p.WidthsDriveBand = flag;
            Curve curve = null;
            // A connected curve is captured relative to the plane whatever the mode, so a curve
            // that is not closed and planar stops the solve even when the mode is not CURVE.
            if (DA.GetData(InCurve, ref curve) && curve != null)
            {
                p.CustomCurve = SilhouetteRingObject.CaptureSilhouetteCurve(curve, plane);
                if (p.CustomCurve == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The silhouette curve must be closed and planar."); return; }
            }
            // CURVE mode cannot fall back to anything, so it needs the curve captured above.
            if (p.SilhouetteMode == SilhouetteRingParameters.RingSilhouetteMode.CURVE && p.CustomCurve == null)
            { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Silhouette CURVE needs a closed planar curve in the Curve input."); return; }

            Brep brep = null;
            Curve[] construction = null;
            try
            {
                // The geometry object is built inside the try block, so exceptions from both its
                // constructor and Compute are reported as errors.
                SilhouetteRingObject component = new SilhouetteRingObject(ring, plane);
                // A false return and a null Brep are both treated as failure, and no output is
                // set.
                if (!component.Compute(ref brep, ref construction) || brep == null)
                { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the ring."); return; }
                // A non-null Warning still lets the Brep through. Only this fixed message is
                // shown, not the content of Warning.
                if (component.Warning != null)
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The edges could not be softened with these values: the ring has sharp edges.");
            }
            catch (Exception ex)
            { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message); return; }
            // Outputs are set only after a successful compute; every earlier return leaves them
            // empty.
            DA.SetData(OutBrep, brep);
            DA.SetDataList(OutCurves, construction);
        }

        // Null when the connected value is not an Asset — the component then keeps its default.
        private static Asset ReadAsset(IGH_DataAccess DA, int index)
        {
            // GetData returns false when nothing usable is connected, and null is returned then.
            GH_ObjectWrapper wrapper = null;
            if (!DA.GetData(index, ref wrapper)) return null;
            // The as cast gives null for any value that is not an Asset, so the caller applies its
            // default.
            return wrapper?.Value as Asset;
        }

        /// <summary>
        /// The component is listed in the primary section of the Shanks &gt; Tools panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// The icon comes from the project resources.
        /// </summary>
        protected override Bitmap Icon => Properties.Resources.SHANK_SILHOUETTE_RING;
        /// <summary>
        /// Saved definitions find this component by its GUID, so the value must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E62A224D-9B1F-47E9-8696-875159E86501");
    }
}
