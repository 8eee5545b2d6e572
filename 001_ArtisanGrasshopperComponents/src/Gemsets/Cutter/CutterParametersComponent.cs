/*
 * Gathers up to ten optional cutter settings from the component inputs and outputs them as one
 * GH_ParamsDictionary. Only inputs that are actually wired become entries, under camelCase keys.
 * An unwired input leaves no key at all instead of a zero, so a missing key is what tells an unset
 * value apart from one set to 0.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Cutter
{
    public class CutterParametersComponent : GH_Component
    {
        public CutterParametersComponent()
            : base("Cutter - Parameters", "Cutter Params", "Define the parameters for a cutter", "Diamonds", "Setting Cutters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Height Top", "HT", "Height of the top", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Top", "ST", "Size of the top", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Crown", "HC", "Height of the crown", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "GI", "Gem inside percentage", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Girdle", "HG", "Height of the girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Drill", "SD", "Size of the drill", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Pavilion", "HP", "Height of the pavilion", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Bottom", "SB", "Size of the bottom", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Drill", "HD", "Height of the drill", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Drill Type", "DT", "Type of drill", GH_ParamAccess.item);
            // The bound 9 covers exactly the ten inputs registered above; a new input added after
            // them stays required unless this bound is raised.
            for (int i = 0; i <= 9; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cutter Parameters", "Cutter", "Cutter parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a licence the method returns before SetData, so the output gets no value for
            // this solve.
            if (!ArtisanLicense.Require(this)) return;

            var paramsDict = new Dictionary<string, object>();

            // These zeros are only GetData targets; neither condition below lets them reach the
            // dictionary without a successful read from a wired input.
            double heightTop = 0.0;
            double sizeTop = 0.0;
            double heightCrown = 0.0;
            double gemInside = 0.0;
            double heightGirdle = 0.0;
            double sizeDrill = 0.0;
            double heightPavilion = 0.0;
            double sizeBottom = 0.0;
            double heightDrill = 0.0;
            int drillType = 0;

            // Both tests must pass: GetData fills the value, and SourceCount > 0 requires a wire,
            // so a value stored in the input's own persistent data is ignored. For example, HT
            // wired to 1.2 gives {"heightTop": 1.2}, and HT left unwired gives no key. Each key is
            // added once per solve, so Add never meets a duplicate.
            if (DA.GetData(0, ref heightTop) && Params.Input[0].SourceCount > 0) paramsDict.Add("heightTop", heightTop);
            if (DA.GetData(1, ref sizeTop) && Params.Input[1].SourceCount > 0) paramsDict.Add("sizeTop", sizeTop);
            if (DA.GetData(2, ref heightCrown) && Params.Input[2].SourceCount > 0) paramsDict.Add("heightCrown", heightCrown);
            if (DA.GetData(3, ref gemInside) && Params.Input[3].SourceCount > 0) paramsDict.Add("gemInside", gemInside);
            if (DA.GetData(4, ref heightGirdle) && Params.Input[4].SourceCount > 0) paramsDict.Add("heightGirdle", heightGirdle);
            if (DA.GetData(5, ref sizeDrill) && Params.Input[5].SourceCount > 0) paramsDict.Add("sizeDrill", sizeDrill);
            if (DA.GetData(6, ref heightPavilion) && Params.Input[6].SourceCount > 0) paramsDict.Add("heightPavilion", heightPavilion);
            if (DA.GetData(7, ref sizeBottom) && Params.Input[7].SourceCount > 0) paramsDict.Add("sizeBottom", sizeBottom);
            if (DA.GetData(8, ref heightDrill) && Params.Input[8].SourceCount > 0) paramsDict.Add("heightDrill", heightDrill);
            // Drill type is stored as an int, while every other entry is a double.
            if (DA.GetData(9, ref drillType) && Params.Input[9].SourceCount > 0) paramsDict.Add("drillType", drillType);

            // A dictionary is always emitted, and it is empty when no input is wired.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }

        /// <summary>
        /// Obscure exposure places the component in the toolbar's less prominent section.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CUTTER_PARAMETERS;

        public override Guid ComponentGuid => new Guid("F69E11F7-5C5E-4AF8-A42A-9D44E8B9C2DA");
    }
}
