/*
 * Packs the Pave Shank prong settings from eight optional inputs into one GH_ParamsDictionary.
 * Several dictionary keys differ from the input labels: Setting Mode becomes typeProng, Height
 * becomes prongHeight, and Over Girdle becomes prongMoveInZ. A value is copied only for an input
 * that has a wire. All values pass through unchecked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

// Collects the prong (bead) parameters of a Pave Shank - diameter, edge offset, end offset, height,
// gem inside, over girdle, extension for manufacturing - plus the typeProng setting mode (NONE or
// SHARED) into a dictionary; only wired inputs are included.
public class MultiRowShankProngsParametersComponent : GH_Component
{
    /// <summary>
    /// The last two arguments place the component in the "Shanks" tab, "Shanks" panel.
    /// </summary>
    public MultiRowShankProngsParametersComponent() : base(
        "Pave Shank - Prongs Params", "PaveShank - Prongs Params",
        "Prong (bead) parameters for a Pave Shank",
        "Shanks", "Shanks")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
        p.AddTextParameter("Setting Mode", "Setting Mode", "Prong setting mode: NONE or SHARED", GH_ParamAccess.item);
        p.AddNumberParameter("Diameter", "Diameter",
            "Diameter of every bead (all the beads of the shank share one size), in mm", GH_ParamAccess.item);
        p.AddNumberParameter("Edge Offset", "Edge Offset",
            "How far the beads on the band edges are pushed outward from their tangent position, in mm",
            GH_ParamAccess.item);
        p.AddNumberParameter("End Offset", "End Offset",
            "How far the bead at each row end is moved from its reference position (- inward / + outward), in mm",
            GH_ParamAccess.item);
        p.AddNumberParameter("Height", "Height",
            "Length of the prong bead, in mm (what does not protrude sinks into the band)", GH_ParamAccess.item);
        p.AddNumberParameter("Gem Inside", "Gem Inside",
            "How much each bead overlaps the gem (lateral bite), in mm", GH_ParamAccess.item);
        p.AddNumberParameter("Over Girdle", "Over Girdle",
            "How far the top of the prong bead sits above the gem girdle, in mm", GH_ParamAccess.item);
        p.AddNumberParameter("Extension For Manufacturing", "Extension Mfg.",
            "Prong extension for MANUFACTURING mode, in mm", GH_ParamAccess.item);

        // Indices 0 to 7 cover all eight inputs; a new input needs this bound raised.
        for (var i = 0; i <= 7; i++)
            p.Param(i).Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
        p.AddGenericParameter("Prongs Params", "Prongs Params", "Dictionary of prong parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var P = new Dictionary<string, object>();
        string typeProng = null;
        var diameter = 0.0;
        var edgeOffset = 0.0;
        var endOffset = 0.0;
        var prongHeight = 0.0;
        var gemInside = 0.0;
        var prongMoveInZ = 0.0;
        var extensionForManufacturing = 0.0;

        // The mode text is stored as received; nothing here checks it against NONE or SHARED.
        if (DA.GetData(0, ref typeProng) && Params.Input[0].SourceCount > 0) P["typeProng"] = typeProng;
        if (DA.GetData(1, ref diameter) && Params.Input[1].SourceCount > 0) P["diameter"] = diameter;
        if (DA.GetData(2, ref edgeOffset) && Params.Input[2].SourceCount > 0) P["edgeOffset"] = edgeOffset;
        if (DA.GetData(3, ref endOffset) && Params.Input[3].SourceCount > 0) P["endOffset"] = endOffset;
        // The Height input is stored under "prongHeight", not "height".
        if (DA.GetData(4, ref prongHeight) && Params.Input[4].SourceCount > 0) P["prongHeight"] = prongHeight;
        if (DA.GetData(5, ref gemInside) && Params.Input[5].SourceCount > 0) P["gemInside"] = gemInside;
        // The Over Girdle input is stored under "prongMoveInZ", so code that reads the dictionary
        // must look for that key.
        if (DA.GetData(6, ref prongMoveInZ) && Params.Input[6].SourceCount > 0) P["prongMoveInZ"] = prongMoveInZ;
        if (DA.GetData(7, ref extensionForManufacturing) && Params.Input[7].SourceCount > 0)
            P["extensionForManufacturing"] = extensionForManufacturing;

        // With nothing wired, the output is an empty dictionary.
        DA.SetData(0, new GH_ParamsDictionary(P));
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // Deserialisation goes through ReaderIO.Read, with base.Read passed as the fallback
        // reader.
        return ReaderIO.Read(this, reader, base.Read);
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override Bitmap Icon => Properties.Resources.RING_MULTIROW;
    public override Guid ComponentGuid => new("889D7315-FA64-4A8B-97A0-B7FA30699B33");
}
