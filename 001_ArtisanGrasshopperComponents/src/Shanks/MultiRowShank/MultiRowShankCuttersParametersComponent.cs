/*
 * Gathers the drill-cutter settings of a Pave Shank from eleven optional inputs into one
 * GH_ParamsDictionary output. Each value is copied under its own key only when its input has a
 * wire, so an unconnected input shows up downstream as a missing key rather than as zero or false.
 * Values pass through as given, with no range checks; Drill Type is described as 0-3 but is never
 * clamped. Saved definitions are read back through ReaderIO.Read, which is handed the base reader
 * as a callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

// Collects the gem drill-cutter parameters (heightTop/sizeTop/heightCrown/gemInside/heightGirdle/
// sizeDrill/heightPavilion/sizeBottom/heightDrill + drillType) of a Pave Shank into a dictionary;
// only wired inputs are included.
public class MultiRowShankCuttersParametersComponent : GH_Component
{
    /// <summary>
    /// The last two arguments place the component in the "Shanks" tab, "Shanks" panel.
    /// </summary>
    public MultiRowShankCuttersParametersComponent() : base(
        "Pave Shank - Cutters Params", "PaveShank - Cutters Params",
        "Gem drill-cutter parameters for a Pave Shank (percentages of the gem size unless noted)",
        "Shanks", "Shanks")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
        p.AddBooleanParameter("Enable", "Enable", "Generate the gem drill cutters", GH_ParamAccess.item);
        p.AddNumberParameter("Height Top", "Height Top", "Cutter top height", GH_ParamAccess.item);
        p.AddNumberParameter("Size Top", "Size Top", "Cutter top size", GH_ParamAccess.item);
        p.AddNumberParameter("Height Crown", "Height Crown", "Cutter crown height", GH_ParamAccess.item);
        p.AddNumberParameter("Gem Inside", "Gem Inside", "How much the cutter bites into the gem", GH_ParamAccess.item);
        p.AddNumberParameter("Height Girdle", "Height Girdle", "Cutter girdle height", GH_ParamAccess.item);
        p.AddNumberParameter("Size Drill", "Size Drill", "Cutter drill size", GH_ParamAccess.item);
        p.AddNumberParameter("Height Pavilion", "Height Pavilion", "Cutter pavilion height", GH_ParamAccess.item);
        p.AddNumberParameter("Size Bottom", "Size Bottom", "Cutter bottom size", GH_ParamAccess.item);
        p.AddNumberParameter("Height Drill", "Height Drill", "Cutter drill height", GH_ParamAccess.item);
        p.AddIntegerParameter("Drill Type", "Drill Type", "Drill shape index (0-3)", GH_ParamAccess.item);

        // The bound covers indices 0 to 10, which is all eleven inputs; adding an input means
        // raising this bound too, or the new input stays required.
        for (var i = 0; i <= 10; i++)
            p.Param(i).Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
        p.AddGenericParameter("Cutters Params", "Cutters Params", "Dictionary of cutter parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var P = new Dictionary<string, object>();
        // These starting values are only placeholders: a key is written only after GetData
        // succeeds, so none of these defaults ever reaches the dictionary.
        var enable = false;
        var heightTop = 0.0;
        var sizeTop = 0.0;
        var heightCrown = 0.0;
        var gemInside = 0.0;
        var heightGirdle = 0.0;
        var sizeDrill = 0.0;
        var heightPavilion = 0.0;
        var sizeBottom = 0.0;
        var heightDrill = 0.0;
        var drillType = 0;

        // Both checks must pass. A value typed or internalised on the parameter itself has no
        // source, so SourceCount > 0 leaves it out even though GetData returns it.
        if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) P["enable"] = enable;
        if (DA.GetData(1, ref heightTop) && Params.Input[1].SourceCount > 0) P["heightTop"] = heightTop;
        if (DA.GetData(2, ref sizeTop) && Params.Input[2].SourceCount > 0) P["sizeTop"] = sizeTop;
        if (DA.GetData(3, ref heightCrown) && Params.Input[3].SourceCount > 0) P["heightCrown"] = heightCrown;
        if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0) P["gemInside"] = gemInside;
        if (DA.GetData(5, ref heightGirdle) && Params.Input[5].SourceCount > 0) P["heightGirdle"] = heightGirdle;
        if (DA.GetData(6, ref sizeDrill) && Params.Input[6].SourceCount > 0) P["sizeDrill"] = sizeDrill;
        if (DA.GetData(7, ref heightPavilion) && Params.Input[7].SourceCount > 0) P["heightPavilion"] = heightPavilion;
        if (DA.GetData(8, ref sizeBottom) && Params.Input[8].SourceCount > 0) P["sizeBottom"] = sizeBottom;
        if (DA.GetData(9, ref heightDrill) && Params.Input[9].SourceCount > 0) P["heightDrill"] = heightDrill;
        // Stored as an int exactly as received; a value such as 7 is not checked against the 0-3
        // range.
        if (DA.GetData(10, ref drillType) && Params.Input[10].SourceCount > 0) P["drillType"] = drillType;

        // With nothing wired, the output is an empty dictionary rather than no data.
        DA.SetData(0, new GH_ParamsDictionary(P));
    }

    public override bool Read(GH_IO.Serialization.GH_IReader reader)
    {
        // Deserialisation is handed to ReaderIO.Read, with base.Read passed in so the standard
        // component reading can still run.
        return ReaderIO.Read(this, reader, base.Read);
    }

    /// <summary>
    /// Obscure exposure puts the component in the panel's less prominent section.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override Bitmap Icon => Properties.Resources.RING_MULTIROW;
    public override Guid ComponentGuid => new("80CB0525-8FD6-4E68-9B87-DCB644F09077");
}
