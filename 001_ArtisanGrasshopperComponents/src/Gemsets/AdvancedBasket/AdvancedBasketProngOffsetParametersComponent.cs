/*
 * Collects up to eight optional numbers describing the top and bottom V profiles of an offset-mode
 * prong into a string-keyed dictionary, and emits it wrapped in a GH_ParamsDictionary. Each input
 * passes through the same guard, so an input with no wired source leaves its key absent rather
 * than writing zero. Every key carries an offset prefix. None of these keys is also written by the
 * prong component when it merges this dictionary, so these values pass through it unchanged.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBasket;

public class AdvancedBasketProngOffsetParametersComponent : GH_Component
{
    public AdvancedBasketProngOffsetParametersComponent()
        : base(
            "Advanced Basket - Prong Offset Parameters",
            "AB Prong Offset",
            "Define the V-shaped cross-section parameters used by an OFFSET mode prong (top and bottom sections)",
            "Diamonds",
            "Gemsets") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddNumberParameter("Thickness", "Thickness", "Arm thickness of the top V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Length", "Length", "Arm length of the top V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Angle", "Angle", "Opening angle (degrees, 30-180) of the top V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Fillet", "Fillet", "Corner fillet radius of the top V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Thickness", "Bottom Thickness", "Arm thickness of the bottom V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Length", "Bottom Length", "Arm length of the bottom V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Angle", "Bottom Angle", "Opening angle (degrees, 30-180) of the bottom V profile", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Fillet", "Bottom Fillet", "Corner fillet radius of the bottom V profile", GH_ParamAccess.item);

        // All eight inputs are optional, so the component solves even when nothing is wired, and
        // Apply then skips every input.
        for (int i = 0; i <= 7; i++) pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Offset Parameters", "Offset", "Offset (V) parameters for an advanced basket prong", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When the license check fails, the solve returns before any output is set.
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new System.Collections.Generic.Dictionary<string, object>();
        double number = 0;

        void Apply(int index, string key)
        {
            // Both tests are needed: GetData also succeeds for a value typed into an unwired
            // input's persistent data, and the SourceCount check drops it. The shared number is
            // only read right after a successful GetData, so a value left from an earlier call is
            // never stored.
            if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0)
                attributes[key] = number;
        }

        Apply(0, "offsetThickness");
        Apply(1, "offsetLength");
        Apply(2, "offsetAngle");
        Apply(3, "offsetFillet");
        Apply(4, "offsetBottomThickness");
        Apply(5, "offsetBottomLength");
        Apply(6, "offsetBottomAngle");
        Apply(7, "offsetBottomFillet");

        // With no input wired, the output is still produced, wrapping an empty dictionary.
        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override Bitmap Icon => Properties.Resources.ADVANCED_BASKET;

    public override Guid ComponentGuid => new("5c9e1a47-3d82-4f6b-8a91-b04d7c2e5f18");
}
