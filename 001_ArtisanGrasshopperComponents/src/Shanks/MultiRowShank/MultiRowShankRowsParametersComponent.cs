/*
 * Collects the row layout of a pave shank into a dictionary that holds only the inputs arriving
 * over a wire, so a missing key marks an unset value rather than a zero. Nothing is validated
 * here: the count range, the layout mode names and the angle limits in the input descriptions are
 * passed on exactly as given, with angles in degrees.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

public class MultiRowShankRowsParametersComponent : GH_Component
{
    public MultiRowShankRowsParametersComponent()
        : base("Pave Shank - Rows Params", "PaveShank - Rows Params",
               "Row layout parameters for a Pave Shank",
               "Shanks", "Shanks")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager p)
    {
        // The 1-9 range and the lateral-size rule are only stated to the user; the count goes out
        // unchecked.
        p.AddIntegerParameter("Count",              "Count",              "Number of rows across the band (1-9). With 3 or more, the two outermost rows take the lateral gem size", GH_ParamAccess.item);
        p.AddNumberParameter ("Distance",           "Distance",           "Gap between the gems of two adjacent rows (edge to edge), in mm",                                        GH_ParamAccess.item);
        p.AddNumberParameter ("Lateral Gem Size",   "Lateral Gem Size",   "Gem diameter of the two outermost rows (3+ rows only), in mm",                                            GH_ParamAccess.item);
        p.AddTextParameter   ("Layout Mode",        "Layout Mode",        "Row layout: FULL (default), SIDE_ANGLE or TOP_ANGLE",                                                     GH_ParamAccess.item);
        p.AddNumberParameter ("Start Angle",        "Start Angle",        "SIDE_ANGLE only: start angle in degrees",                                                                 GH_ParamAccess.item);
        p.AddNumberParameter ("End Angle",          "End Angle",          "SIDE_ANGLE only: end angle in degrees",                                                                    GH_ParamAccess.item);
        p.AddNumberParameter ("Top Angle",          "Top Angle",          "TOP_ANGLE only: aperture centered on the top, in degrees",                                             GH_ParamAccess.item);

        // All seven inputs are optional, so the component solves with none wired.
        for (int i = 0; i <= 6; i++) p[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager p)
    {
        p.AddGenericParameter("Rows Params", "Rows Params", "Dictionary of row parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var dict = new Dictionary<string, object>();

        // These zero and null starting values are never emitted, because a key is written only
        // after a wired read.
        int
            count = 0;
        double
            distance        = 0,
            lateralGemSize  = 0,
            start           = 0,
            end             = 0,
            topAngle        = 0;
        string layoutMode = null;

        // Data is read by name but SourceCount by position, so the inputs must stay registered in
        // this order; the SourceCount test drops values that don't come from a wire.
        if (DA.GetData("Count", ref count) && Params.Input[0].SourceCount > 0)
            dict["count"] = count;
        if (DA.GetData("Distance", ref distance) && Params.Input[1].SourceCount > 0)
            dict["distance"] = distance;
        if (DA.GetData("Lateral Gem Size", ref lateralGemSize) && Params.Input[2].SourceCount > 0)
            dict["lateralGemSize"] = lateralGemSize;
        if (DA.GetData("Layout Mode", ref layoutMode) && Params.Input[3].SourceCount > 0)
            dict["layoutMode"] = layoutMode;
        if (DA.GetData("Start Angle", ref start) && Params.Input[4].SourceCount > 0)
            dict["startAngle"] = start;
        if (DA.GetData("End Angle", ref end) && Params.Input[5].SourceCount > 0)
            dict["endAngle"] = end;
        if (DA.GetData("Top Angle", ref topAngle) && Params.Input[6].SourceCount > 0)
            dict["topAngle"] = topAngle;

        // With nothing wired the output is an empty dictionary, not null.
        DA.SetData(0, new GH_ParamsDictionary(dict));
    }

    /// <summary>
    /// Loading goes through ReaderIO, which is handed base.Read to call.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.obscure;

    protected override Bitmap Icon => Properties.Resources.RING_MULTIROW;

    /// <summary>
    /// Saved definitions find the component by this GUID, so it must stay unchanged.
    /// </summary>
    public override Guid ComponentGuid => new Guid("A5BBC82A-F039-489D-87D1-C788A768733B");
}
