/*
 * Builds a ring shank by extruding a frontal profile shaped by a lateral profile. SolveInstance
 * checks the diameter, builds a custom FingerSize and a RingExtrude model, and fills in the two
 * profile assets from inputs or local defaults. It then copies each numeric, boolean and symmetry
 * input onto the model's parameters and passes the model and plane to RingExtrudeObject.Compute.
 * The resulting Brep and construction curves are output, along with top and bottom "magnet" points
 * taken from the Brep's bounding box.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Extrude;

public class RingExtrudeComponent : GH_Component
{
    public RingExtrudeComponent() : base(
        "Ring Extrude",
        "Ring Extrude",
        "Ring extruded from a frontal profile, shaped by a lateral profile: " +
        "top, side and bottom lengths and thicknesses",
        "Shanks",
        "Tools")
    { }
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // Input defaults come from a fresh RingExtrudeParameters. Number inputs with defaults make
        // GetData succeed even when unwired, so these defaults are what get written back onto the
        // model.
        var defaults = new RingExtrudeParameters();
        pManager.AddNumberParameter(
            "Ring Diameter", "Diameter", "Finger size diameter",
            GH_ParamAccess.item, 16.92);
        // A generic parameter lets an Asset arrive wrapped in a GH_ObjectWrapper, which ReadAsset
        // unwraps.
        pManager.AddGenericParameter(
            "Frontal Profile", "Frontal",
            "External ring profile Asset (Ring External Profile by Name / Asset Selector). " +
            "Default: the default external profile",
            GH_ParamAccess.item);
        // Inputs are registered in the order 0 to 14 that SolveInstance reads by index, so both
        // places must change together.
        pManager[1].Optional = true;
        pManager.AddGenericParameter(
            "Lateral Profile", "Lateral",
            "Ring side curve Asset. Default: the default side curve",
            GH_ParamAccess.item);
        pManager[2].Optional = true;
        pManager.AddNumberParameter(
            "Top Length", "TopL", "Length of the top segment",
            GH_ParamAccess.item, defaults.TopLength);
        pManager.AddNumberParameter(
            "Side Length", "SideL", "Length of the side segments",
            GH_ParamAccess.item, defaults.SideLength);
        pManager.AddNumberParameter(
            "Bottom Length", "BottomL", "Length of the bottom segment",
            GH_ParamAccess.item, defaults.BottomLength);
        pManager.AddNumberParameter(
            "Top Thickness", "TopT", "Thickness at the top",
            GH_ParamAccess.item, defaults.TopThickness);
        pManager.AddNumberParameter(
            "Bottom Thickness", "BottomT", "Thickness at the bottom",
            GH_ParamAccess.item, defaults.BottomThickness);
        pManager.AddBooleanParameter(
            "Hollow", "Hollow", "Hollow the ring",
            GH_ParamAccess.item, defaults.IsHollow);
        pManager.AddTextParameter(
            "Symmetry", "Sym", "SYMMETRIC or ASYMMETRIC",
            GH_ParamAccess.item, defaults.Symmetry.ToString());
        pManager.AddNumberParameter(
            "Linear Thickness", "LinearT", "Linear thickness (asymmetric mode)",
            GH_ParamAccess.item, defaults.LinearThickness);
        pManager.AddNumberParameter(
            "Angle", "Angle", "Angle (asymmetric mode, degrees)",
            GH_ParamAccess.item, defaults.Angle);
        pManager.AddNumberParameter(
            "Advanced Top Thickness", "AdvTopT", "Top thickness (asymmetric mode)",
            GH_ParamAccess.item, defaults.AdvancedTopThickness);
        pManager.AddNumberParameter(
            "Advanced Lateral Thickness", "AdvLatT", "Lateral thickness (asymmetric mode)",
            GH_ParamAccess.item, defaults.AdvancedLateralThickness);
        pManager.AddPlaneParameter(
            "Plane", "Plane", "Ring plane",
            GH_ParamAccess.item, Plane.WorldXY);
    }
    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Brep", "Brep", "Ring Brep", GH_ParamAccess.item);
        pManager.AddCurveParameter(
            "Curves", "Curves", "Construction curves",
            GH_ParamAccess.list);
        pManager.AddPointParameter(
            "Magnet Top", "Magnet Top", "Top center of the bounding box",
            GH_ParamAccess.item);
        pManager.AddPointParameter(
            "Magnet Bottom", "Magnet Bot.", "Bottom center of the bounding box",
            GH_ParamAccess.item);
    }
    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        double diameter = 16.92;
        DA.GetData(0, ref diameter);
        // Zero or negative diameters are rejected before any model is built.
        if (diameter <= 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be positive.");
            return;
        }

        // Length is the circumference: a diameter of 16.92 gives about 53.16.
        var fingerSize = new FingerSize
        {
            RegionId = "CUSTOM",
            Diameter = diameter,
            Length = diameter * Math.PI,
            Size = diameter.ToString()
        };

        var ringExtrude = new ShapesKernel.Models.RingExtrude(fingerSize);
        var parameters = ringExtrude.Parameters;
        // An unwired or non-Asset input falls back to the local default asset; the error below is
        // raised only when a profile is still null after that.
        parameters.FrontalProfile = ReadAsset(DA, 1) ??
            AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.EXTERNAL_RING_PROFILE);
        parameters.LateralProfile = ReadAsset(DA, 2) ??
            AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_SIDE_CURVE);
        if (parameters.FrontalProfile == null || parameters.LateralProfile == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                "No profile assets available: connect a Frontal and a Lateral profile.");
            return;
        }

        // The value, boolValue and text variables are reused for every read; a property is changed
        // only when its GetData call succeeds.
        double value = 0;
        bool boolValue = false;
        string text = null;
        Plane plane = Plane.WorldXY;
        if (DA.GetData(3, ref value)) parameters.TopLength = value;
        if (DA.GetData(4, ref value)) parameters.SideLength = value;
        if (DA.GetData(5, ref value)) parameters.BottomLength = value;
        if (DA.GetData(6, ref value)) parameters.TopThickness = value;
        if (DA.GetData(7, ref value)) parameters.BottomThickness = value;
        if (DA.GetData(8, ref boolValue)) parameters.IsHollow = boolValue;
        // Symmetry text that does not parse as a mode name, ignoring case and surrounding spaces,
        // leaves the model's Symmetry unchanged without a message.
        if (DA.GetData(9, ref text) &&
            Enum.TryParse(text?.Trim(), true,
                out ShapesKernel.Models.RingExtrudeParameters.RingExtrudeAdvancedMode mode))
            parameters.Symmetry = mode;
        if (DA.GetData(10, ref value)) parameters.LinearThickness = value;
        if (DA.GetData(11, ref value)) parameters.Angle = value;
        if (DA.GetData(12, ref value)) parameters.AdvancedTopThickness = value;
        if (DA.GetData(13, ref value)) parameters.AdvancedLateralThickness = value;
        // A missing or invalid plane falls back to WorldXY.
        if (!DA.GetData(14, ref plane) || !plane.IsValid) plane = Plane.WorldXY;

        Brep brep = null;
        Curve[] curves = null;
        // Exceptions thrown while building or computing are turned into runtime errors instead of
        // escaping SolveInstance.
        try
        {
            var builder = new RingExtrudeObject(ringExtrude, plane);
            // Both a false return and a null Brep are treated as failure.
            if (!builder.Compute(out brep, out curves) || brep is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the ring.");
                return;
            }
        }
        catch (Exception ex)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            return;
        }

        DA.SetData(0, brep);
        DA.SetDataList(1, curves);

        // The bounding box is world-aligned, so with a tilted plane the magnets sit at world-Z
        // extremes above and below the box centre. If the box is invalid, outputs 2 and 3 are left
        // empty.
        var bb = brep.GetBoundingBox(true);
        if (bb.IsValid)
        {
            DA.SetData(2, new Point3d(bb.Center.X, bb.Center.Y, bb.Max.Z));
            DA.SetData(3, new Point3d(bb.Center.X, bb.Center.Y, bb.Min.Z));
        }
    }

    /// <summary>
    /// Returns null when the input is unwired or holds something other than an Asset; the caller
    /// then substitutes a default.
    /// </summary>
    private static Asset ReadAsset(IGH_DataAccess DA, int index)
    {
        GH_ObjectWrapper wrapper = null;
        if (!DA.GetData(index, ref wrapper)) return null;
        return wrapper?.Value as Asset;
    }

    protected override Bitmap Icon => Properties.Resources.SHANK_RING_EXTRUDE;
    public override GH_Exposure Exposure => GH_Exposure.primary;
    public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B13");
}
