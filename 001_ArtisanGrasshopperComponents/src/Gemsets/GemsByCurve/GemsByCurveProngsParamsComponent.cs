/*
 * Collects optional prong settings for gems placed along a curve and emits them as a
 * GH_ParamsDictionary. An entry is written only when its input is wired and reads successfully.
 * The literal defaults in SolveInstance therefore serve only as GetData targets and never appear
 * in the output. The two text options are upper-cased before storing, so "shared" is stored as
 * "SHARED".
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.GemsByCurve
{
    public class GemsByCurveProngsParamsComponent : GH_Component
    {
        public GemsByCurveProngsParamsComponent()
            : base("Gems on Curve - Prong Params", "GemOnCrv Prongs",
                  "Define prong parameters for the Gems on Curve component",
                  "Diamonds", "Gems on Curves")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each input is marked optional right after it is added, so the index in pManager[i]
            // must stay in step with the order of the Add calls if inputs are reordered.
            pManager.AddBooleanParameter("Enabled", "On", "Enable prongs", GH_ParamAccess.item);
            pManager[0].Optional = true;
            // This is free text, not a fixed list; SHARED and INDIVIDUAL are named only in the
            // description.
            pManager.AddTextParameter("Prong Type", "Type", "Prong type: SHARED or INDIVIDUAL", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Diameter", "Dia", "Prong diameter", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Distance Shared", "DistShared", "Distance between shared prongs", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Height Over Girdle", "HOver", "Height over girdle", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Height Under Girdle", "HUnder", "Height under girdle", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Extension Manufacturing", "ExtMfg", "Extension for manufacturing", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddTextParameter("Prong End Mode", "EndMode", "End mode: SINGLE or DOUBLE", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Gem Pos X", "PosX", "Individual prong X offset from gem", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Gem Pos Y", "PosY", "Individual prong Y offset from gem", GH_ParamAccess.item);
            pManager[9].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Prong Params", "Prongs", "Prong parameters for Gems on Curve component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var paramsDict = new Dictionary<string, object>();

            // Each default is overwritten when GetData succeeds. When it fails, the short-circuit
            // skips the write, so none of these values is ever stored as-is.
            bool prongEnabled = false;
            string prongType = "SHARED";
            string prongEndMode = "DOUBLE";
            double diameter = 0.5;
            double distanceSharedProngs = 0.8;
            double heightOverGirdle = 0.2;
            double heightUnderGirdle = 0.5;
            double extensionManufacturing = 0.5;
            double gemPosX = 0.4;
            double gemPosY = 0.4;

            // The indexer assignment would overwrite an existing key instead of throwing, but each
            // key is set at most once per solve.
            if (DA.GetData(0, ref prongEnabled) && Params.Input[0].SourceCount > 0) paramsDict["prongEnabled"] = prongEnabled;
            // Only the case is normalised: "individual" becomes "INDIVIDUAL", and any other text,
            // such as "triple", is stored as "TRIPLE" without checking.
            if (DA.GetData(1, ref prongType) && Params.Input[1].SourceCount > 0) paramsDict["prongType"] = prongType.ToUpperInvariant();
            if (DA.GetData(2, ref diameter) && Params.Input[2].SourceCount > 0) paramsDict["diameter"] = diameter;
            if (DA.GetData(3, ref distanceSharedProngs) && Params.Input[3].SourceCount > 0) paramsDict["distanceSharedProngs"] = distanceSharedProngs;
            if (DA.GetData(4, ref heightOverGirdle) && Params.Input[4].SourceCount > 0) paramsDict["heightOverGirdle"] = heightOverGirdle;
            if (DA.GetData(5, ref heightUnderGirdle) && Params.Input[5].SourceCount > 0) paramsDict["heightUnderGirdle"] = heightUnderGirdle;
            if (DA.GetData(6, ref extensionManufacturing) && Params.Input[6].SourceCount > 0) paramsDict["extensionManufacturing"] = extensionManufacturing;
            // End mode gets the same upper-casing, so "single" is stored as "SINGLE", with no
            // check against SINGLE or DOUBLE.
            if (DA.GetData(7, ref prongEndMode) && Params.Input[7].SourceCount > 0) paramsDict["prongEndMode"] = prongEndMode.ToUpperInvariant();
            if (DA.GetData(8, ref gemPosX) && Params.Input[8].SourceCount > 0) paramsDict["gemPosX"] = gemPosX;
            // The X and Y offsets are described for individual prongs but are stored whenever
            // wired, whatever the prong type.
            if (DA.GetData(9, ref gemPosY) && Params.Input[9].SourceCount > 0) paramsDict["gemPosY"] = gemPosY;

            // When nothing is wired, the output is an empty dictionary rather than no data.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }

        /// <summary>
        /// Obscure exposure keeps this helper out of the toolbar's main section.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMS_CURVES_BY_GEM_PARAM;

        public override Guid ComponentGuid => new Guid("B2C3D4E5-F6A7-4B8C-9D0E-1F2A3B4C5D6E");
    }
}
