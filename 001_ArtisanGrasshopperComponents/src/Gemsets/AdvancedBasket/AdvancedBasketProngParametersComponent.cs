/*
 * Builds the parameter set for a single prong of an advanced basket as a string-keyed dictionary,
 * wrapped in a GH_ParamsDictionary for the basket component's Prongs list. Solving runs in a fixed
 * order. The nested Offset and Claw dictionaries are copied in first. Then each wired input of
 * this component writes its own key, so later writes replace earlier ones. Numbers, booleans, the
 * mode text and the profile asset each pass a guard that skips inputs with no wired source,
 * leaving those keys absent. Input indices are hard-coded in SolveInstance and must stay in step
 * with the registration order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBasket;

public class AdvancedBasketProngParametersComponent : GH_Component
{
    public AdvancedBasketProngParametersComponent()
        : base(
            "Advanced Basket - Prong Parameters",
            "AB Prong",
            "Define ONE prong of an advanced basket. Wire several of these into the Prongs list input of the Advanced Basket component.",
            "Diamonds",
            "Gemsets") { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Mode", "Mode", "Prong mode: ROUND, CUSTOM, OFFSET, DOUBLE, CLAW, TRIPLE or V (a V wrapping the girdle at the position: the tip of a pear, a corner of a princess)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Position", "Position", "Normalized position (0-1) of the prong along the gem girdle curve", GH_ParamAccess.item);
        pManager.AddNumberParameter("Diameter", "Diameter", "Prong diameter at the top", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Diameter", "Bottom Diameter", "Prong diameter at the bottom", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Prong height under the girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial dig of the prong into the gem girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Over Girdle", "Over Girdle", "How far the prong tip rises over the gem girdle", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bottom Inside", "Bottom Inside", "Bottom position factor 0-1: 0 = gem centre, 1 = straight under the top", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Bottom To Center", "Bottom To Center", "ON: Bottom Inside can pull the prong bases toward the gem centre. OFF: bases stay straight under their tops (Double/Triple pairs stay parallel).", GH_ParamAccess.item);
        pManager.AddNumberParameter("Middle Gem Inside", "Middle Gem Inside", "Triple mode: extra gem-inside offset for the exterior (middle) prong top", GH_ParamAccess.item);
        pManager.AddNumberParameter("Middle Bottom Inside", "Middle Bottom Inside", "Triple mode: bottom inside factor of the exterior (middle) prong", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Rotation of the prong cross-section (degrees)", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Straight", "Straight", "Straight prong instead of the curved (belly) rail", GH_ParamAccess.item);
        pManager.AddNumberParameter("Inclination", "Inclination", "Curved mode: belly outward bow in degrees (0 = no bow)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Inclination Z", "Inclination Z", "Curved mode: belly height along the chord as a 0-1 fraction (0 = belly low)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Angle", "Angle", "Double/Triple modes: pair separation (halfDiameter = Diameter / Angle)", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Tangent", "Tangent", "ON: the prong faces the gem curve's outward normal instead of the radial direction", GH_ParamAccess.item);
        pManager.AddNumberParameter("Extension For Manufacturing", "Manuf. Ext.", "Extra prong material added above the gem", GH_ParamAccess.item);
        pManager.AddGenericParameter("Profile", "Profile", "Closed profile asset for CUSTOM mode", GH_ParamAccess.item);
        pManager.AddBooleanParameter("Bottom Use Custom Profile", "Bottom Custom Profile", "CUSTOM mode: also use the custom profile for the bottom section", GH_ParamAccess.item);
        pManager.AddGenericParameter("Offset", "Offset", "Offset (V) parameters dictionary (Advanced Basket - Prong Offset Parameters). Merged into this prong.", GH_ParamAccess.item);
        pManager.AddGenericParameter("Claw", "Claw", "Claw parameters dictionary (Advanced Basket - Prong Claw Parameters). Merged into this prong.", GH_ParamAccess.item);
        pManager.AddNumberParameter("V Thickness", "V Thickness", "V mode: the V's width of metal (0 = automatic, from Diameter)", GH_ParamAccess.item);
        pManager.AddNumberParameter("V Length", "V Length", "V mode: how far each arm runs along the girdle from the corner (0 = automatic, from Diameter)", GH_ParamAccess.item);

        // All 24 inputs are optional, covering indices 0 to 23. A new input needs this bound
        // raised as well as its own read by index below.
        for (int i = 0; i <= 23; i++) pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Prong Parameters", "Prong", "Parameters of one advanced basket prong", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // When the license check fails, the solve returns before any output is set.
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new System.Collections.Generic.Dictionary<string, object>();
        double number = 0;
        bool boolean = false;

        // Nested component outputs merged into this prong's dictionary FIRST. Own inputs below override
        // per key, so direct prong inputs always take precedence over nested ones.
        GH_ObjectWrapper nestedWrapper = null;
        // Unlike the direct inputs, the nested dictionaries are merged without a SourceCount
        // check. A wired value whose wrapped object is not a Dictionary<string, object> is
        // ignored.
        if (DA.GetData(20, ref nestedWrapper) && nestedWrapper?.Value is System.Collections.Generic.Dictionary<string, object> nestedOffset)
        {
            foreach (var kv in nestedOffset) attributes[kv.Key] = kv.Value;
        }

        nestedWrapper = null;
        // Claw is merged after Offset, so on a key that both dictionaries contain, the Claw value
        // is the one kept.
        if (DA.GetData(21, ref nestedWrapper) && nestedWrapper?.Value is System.Collections.Generic.Dictionary<string, object> nestedClaw)
        {
            foreach (var kv in nestedClaw) attributes[kv.Key] = kv.Value;
        }

        void Apply(int index, string key)
        {
            // The SourceCount test drops values that come only from an unwired input's persistent
            // data. The shared number is read only after GetData has just succeeded.
            if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0)
                attributes[key] = number;
        }

        void ApplyBool(int index, string key)
        {
            if (DA.GetData(index, ref boolean) && Params.Input[index].SourceCount > 0)
                attributes[key] = boolean;
        }

        string mode = null;
        // A wired mode that is empty or whitespace is skipped, so a mode supplied by a nested
        // dictionary stays. Otherwise the text is trimmed and stored with its case unchanged, with
        // no check against the listed modes.
        if (DA.GetData(0, ref mode) && Params.Input[0].SourceCount > 0 && !string.IsNullOrWhiteSpace(mode))
            attributes["mode"] = mode.Trim();

        // Example of the precedence: if the Claw dictionary holds diameter 1.2 and Diameter is
        // wired with 1.5, the result holds 1.5. With Diameter unwired, it keeps 1.2.
        Apply(1, "position");
        Apply(2, "diameter");
        Apply(3, "bottomDiameter");
        Apply(4, "height");
        Apply(5, "gemInside");
        Apply(6, "overGirdle");
        Apply(7, "bottomRailInside");
        ApplyBool(8, "bottomToCenter");
        Apply(9, "middleGemInside");
        Apply(10, "middleBottomInside");
        Apply(11, "rotation");
        ApplyBool(12, "straightProng");
        Apply(13, "inclination");
        Apply(14, "inclinationZ");
        Apply(15, "angle");
        ApplyBool(16, "tangent");
        Apply(17, "extensionForManufacturing");

        GH_ObjectWrapper wrapper = null;
        // Once this input is wired, the profile key is always written. A value that is not an
        // Asset stores null, replacing any profile from a nested dictionary.
        if (DA.GetData(18, ref wrapper) && Params.Input[18].SourceCount > 0)
        {
            Asset profile = wrapper?.Value as Asset;
            attributes["profile"] = profile;
        }

        ApplyBool(19, "bottomUseCustomProfile");

        // Indices 20 and 21 are consumed by the nested merges above, so the V settings resume at
        // 22.
        Apply(22, "vThickness");
        Apply(23, "vLength");

        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// Obscure exposure places this helper in the less prominent part of the component's toolbar
    /// panel.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override Bitmap Icon => Properties.Resources.ADVANCED_BASKET;

    /// <summary>
    /// Grasshopper matches saved definitions to components by this GUID, so changing it would stop
    /// existing files from loading this component.
    /// </summary>
    public override Guid ComponentGuid => new("d2b64f19-7a3c-4e8b-9c05-1f6a8d24e7b3");
}
