/*
 * Grasshopper component that gathers optional settings for the Gems on 2 Curves component into a
 * string-keyed dictionary and outputs it as one item. A setting is written only when its input is
 * wired, so the consumer's ApplyDict changes only those properties and leaves the rest at its own
 * values. The keys written here must match the keys ApplyDict looks up exactly, including case,
 * because the dictionary uses the default case-sensitive comparer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Gemsets.GemsOn2Curves;

public class GemsOn2CurvesParamsComponent : GH_Component
{
    public GemsOn2CurvesParamsComponent()
        : base(
            "Gems on 2 Curves - Params",
            "Gem2Crv Params",
            "Define parameters for the Gems on 2 Curves component",
            "Diamonds",
            "Gems on Curves"
        ) { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // Inputs are registered without default values, and each is made optional right after it
        // is added. The literal indices 0 to 10 used here and in SolveInstance follow this
        // registration order.
        pManager.AddNumberParameter(
            "Gem Distance",
            "Dist",
            "Minimum distance between gems",
            GH_ParamAccess.item
        );
        pManager[0].Optional = true;
        pManager.AddNumberParameter(
            "Min Size",
            "MinSize",
            "Minimum gem size to include",
            GH_ParamAccess.item
        );
        pManager[1].Optional = true;
        pManager.AddNumberParameter(
            "Move In Z",
            "Z",
            "Offset gems along their Z axis",
            GH_ParamAccess.item
        );
        pManager[2].Optional = true;
        // The text is passed on unchecked; TOP and ON_GIRDLE appear only in the description.
        pManager.AddTextParameter(
            "Alignment Vertical",
            "AlignV",
            "Vertical alignment: TOP or ON_GIRDLE",
            GH_ParamAccess.item
        );
        pManager[3].Optional = true;
        // The consumer parses this text with Enum.Parse into GemsBy2CurvesAlgorithm, ignoring
        // case, so a value that matches no member name makes that component throw.
        pManager.AddTextParameter(
            "Algorithm",
            "Algo",
            "Algorithm: bySpine or byTangency",
            GH_ParamAccess.item
        );
        pManager[4].Optional = true;
        pManager.AddBooleanParameter(
            "Flip",
            "Flip",
            "Flip gem orientation",
            GH_ParamAccess.item
        );
        pManager[5].Optional = true;
        pManager.AddBooleanParameter(
            "Flip Curve 1",
            "Flip1",
            "Flip direction of curve 1",
            GH_ParamAccess.item
        );
        pManager[6].Optional = true;
        pManager.AddBooleanParameter(
            "Flip Curve 2",
            "Flip2",
            "Flip direction of curve 2",
            GH_ParamAccess.item
        );
        pManager[7].Optional = true;
        pManager.AddBooleanParameter(
            "Align On Top",
            "AlignTop",
            "Align gems on top of the spine",
            GH_ParamAccess.item
        );
        pManager[8].Optional = true;
        pManager.AddBooleanParameter(
            "Rebuild Curves",
            "Rebuild",
            "Rebuild input curves before computing",
            GH_ParamAccess.item
        );
        pManager[9].Optional = true;
        pManager.AddNumberParameter(
            "T Seam",
            "T",
            "Seam parameter for closed curves",
            GH_ParamAccess.item
        );
        pManager[10].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter(
            "Params",
            "Params",
            "Parameters for Gems on 2 Curves component",
            GH_ParamAccess.item
        );
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this))
            return;
        var d = new Dictionary<string, object>();

        double gemDist = 0.2,
            minSize = 1.0,
            moveZ = 0.0,
            tSeam = 0.0;
        string alignV = "TOP",
            algo = "bySpine";
        bool flip = false,
            flip1 = false,
            flip2 = false,
            alignTop = false,
            rebuild = true;

        // Both conditions are needed: GetData succeeds only when data exists, and SourceCount > 0
        // further limits keys to inputs that have a wire. For example, with only Dist wired to
        // 0.5, d holds just gemDistance = 0.5.
        if (DA.GetData(0, ref gemDist) && Params.Input[0].SourceCount > 0)
            d["gemDistance"] = gemDist;
        if (DA.GetData(1, ref minSize) && Params.Input[1].SourceCount > 0)
            d["minSize"] = minSize;
        if (DA.GetData(2, ref moveZ) && Params.Input[2].SourceCount > 0)
            d["moveInZ"] = moveZ;
        if (DA.GetData(3, ref alignV) && Params.Input[3].SourceCount > 0)
            d["alignmentVertical"] = alignV;
        if (DA.GetData(4, ref algo) && Params.Input[4].SourceCount > 0)
            d["algorithm"] = algo;
        if (DA.GetData(5, ref flip) && Params.Input[5].SourceCount > 0)
            d["flip"] = flip;
        if (DA.GetData(6, ref flip1) && Params.Input[6].SourceCount > 0)
            d["flip1"] = flip1;
        if (DA.GetData(7, ref flip2) && Params.Input[7].SourceCount > 0)
            d["flip2"] = flip2;
        if (DA.GetData(8, ref alignTop) && Params.Input[8].SourceCount > 0)
            d["alignOnTop"] = alignTop;
        if (DA.GetData(9, ref rebuild) && Params.Input[9].SourceCount > 0)
            d["rebuildCurves"] = rebuild;
        if (DA.GetData(10, ref tSeam) && Params.Input[10].SourceCount > 0)
            d["tSeam"] = tSeam;

        // The dictionary is wrapped in GH_ParamsDictionary for output, and it is still sent,
        // empty, when nothing is wired.
        DA.SetData(0, new GH_ParamsDictionary(d));
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override Bitmap Icon => Resources.GEMS_BY_2CURVES_PARAM2;

    /// <summary>
    /// This Guid identifies the component type in saved definitions and must stay stable.
    /// </summary>
    public override Guid ComponentGuid =>
        new("E1F2A3B4-C5D6-4E7F-8A9B-0C1D2E3F4A5B");
}
