/*
 * Packs the Pave Shank gem settings from five optional inputs into one GH_ParamsDictionary. The
 * keys enable, gemShape, gemSize, minDistance and moveZ are the same connector keys the gems
 * section reader writes. Values are copied only for wired inputs and pass through without
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

// Collects the gem parameters of a Pave Shank (enable, gemShape, gemSize, minDistance, moveZ) into a
// dictionary; only wired inputs are included.
public class MultiRowShankGemsParametersComponent : GH_Component
{
    /// <summary>
    /// The last two arguments place the component in the "Shanks" tab, "Shanks" panel.
    /// </summary>
    public MultiRowShankGemsParametersComponent() : base(
        "Pave Shank - Gems Params", "PaveShank - Gems Params",
        "Gem parameters for a Pave Shank",
        "Shanks", "Shanks")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
        p.AddBooleanParameter("Enable", "Enable", "Place gems on the rows", GH_ParamAccess.item);
        p.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape (ROUND ...)", GH_ParamAccess.item);
        p.AddNumberParameter("Gem Size", "Gem Size",
            "Central gem diameter (every row but the two outermost with 3+ rows), in mm", GH_ParamAccess.item);
        p.AddNumberParameter("Min Distance", "Min Distance",
            "Minimum spacing between gems along a row, in mm", GH_ParamAccess.item);
        p.AddNumberParameter("Move In Z", "Move In Z",
            "Vertical adjustment of the gems along the surface normal, in mm", GH_ParamAccess.item);

        // Indices 0 to 4 cover all five inputs; this bound must grow with the input list.
        for (var i = 0; i <= 4; i++)
            p.Param(i).Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
        p.AddGenericParameter("Gems Params", "Gems Params", "Dictionary of gem parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var P = new Dictionary<string, object>();
        var enable = false;
        string gemShape = null;
        var gemSize = 0.0;
        var minDistance = 0.0;
        var moveZ = 0.0;

        // A value set directly on a parameter without a wire has no source, so it is left out of
        // the dictionary.
        if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) P["enable"] = enable;
        // The shape text is stored as received; nothing here checks it against known shape names.
        if (DA.GetData(1, ref gemShape) && Params.Input[1].SourceCount > 0) P["gemShape"] = gemShape;
        if (DA.GetData(2, ref gemSize) && Params.Input[2].SourceCount > 0) P["gemSize"] = gemSize;
        if (DA.GetData(3, ref minDistance) && Params.Input[3].SourceCount > 0) P["minDistance"] = minDistance;
        if (DA.GetData(4, ref moveZ) && Params.Input[4].SourceCount > 0) P["moveZ"] = moveZ;

        // When no input is wired, the output is an empty dictionary.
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
    public override Guid ComponentGuid => new("CA0EF051-D918-4658-ABDD-C62FDC08C4A4");
}
