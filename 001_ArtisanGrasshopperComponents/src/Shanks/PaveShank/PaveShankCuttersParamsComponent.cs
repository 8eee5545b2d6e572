/*
 * Collects optional cutter settings into a dictionary for the Cutters input of the Advanced Pave
 * Shank. Only inputs fed by a wire are written, under the keys that the shank component looks up.
 * If any cutter value is wired but Enabled is not, the component adds enabled = true, so wiring a
 * value is enough to turn the cutters on. With nothing wired it outputs an empty dictionary, which
 * leaves the JSON or default cutter settings unchanged.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.PaveShank
{
    /// <summary>
    /// Each input index is used as a literal in SolveInstance, so the order of the inputs must not
    /// change.
    /// </summary>
    public class PaveShankCuttersParamsComponent : GH_Component
    {
        public PaveShankCuttersParamsComponent()
          : base("Advanced Pave Shank - Cutters Params", "AdvancedPaveShank - Cutters Params",
              "Cutter parameters for Advanced Pave Shank (one cutter solid per gem, subtracted from the band)",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Wiring false here keeps the cutters off even when other values are wired.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable/disable the cutters boolean. Not wired = on as soon as any other cutter value is wired.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Top", "Height Top", "Cutter height top (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Top", "Size Top", "Cutter size top (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Crown", "Height Crown", "Cutter height crown (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Girdle", "Height Girdle", "Cutter height girdle (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Drill", "Size Drill", "Cutter drill size (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Pavilion", "Height Pavilion", "Cutter height pavilion (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Size Bottom", "Size Bottom", "Cutter size bottom (%)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Drill", "Height Drill", "Cutter drill height (%)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Drill Type", "Drill Type", "Drill shape index: 0 = Round, 1 = Square, 2 = Hexagon", GH_ParamAccess.item);

            // Every input is optional, so any subset of them can be wired.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Cutters Params", "Cutters Params", "Dictionary of cutter parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var paramsDict = new Dictionary<string, object>();

            bool enabled = false;
            // The same check repeats for each input: a value is stored only when GetData succeeds
            // and a wire feeds the input, so an unwired input adds no key.
            if (DA.GetData(0, ref enabled) && Params.Input[0].SourceCount > 0) paramsDict["enabled"] = enabled;

            double heightTop = 0;
            if (DA.GetData(1, ref heightTop) && Params.Input[1].SourceCount > 0) paramsDict["heightTop"] = heightTop;

            double sizeTop = 0;
            if (DA.GetData(2, ref sizeTop) && Params.Input[2].SourceCount > 0) paramsDict["sizeTop"] = sizeTop;

            double heightCrown = 0;
            if (DA.GetData(3, ref heightCrown) && Params.Input[3].SourceCount > 0) paramsDict["heightCrown"] = heightCrown;

            double gemInside = 0;
            if (DA.GetData(4, ref gemInside) && Params.Input[4].SourceCount > 0) paramsDict["gemInside"] = gemInside;

            double heightGirdle = 0;
            if (DA.GetData(5, ref heightGirdle) && Params.Input[5].SourceCount > 0) paramsDict["heightGirdle"] = heightGirdle;

            double sizeDrill = 0;
            if (DA.GetData(6, ref sizeDrill) && Params.Input[6].SourceCount > 0) paramsDict["sizeDrill"] = sizeDrill;

            double heightPavilion = 0;
            if (DA.GetData(7, ref heightPavilion) && Params.Input[7].SourceCount > 0) paramsDict["heightPavilion"] = heightPavilion;

            double sizeBottom = 0;
            if (DA.GetData(8, ref sizeBottom) && Params.Input[8].SourceCount > 0) paramsDict["sizeBottom"] = sizeBottom;

            double heightDrill = 0;
            if (DA.GetData(9, ref heightDrill) && Params.Input[9].SourceCount > 0) paramsDict["heightDrill"] = heightDrill;

            int drillType = 0;
            // The integer is stored as is; the shank component converts it with Convert.ToInt32.
            if (DA.GetData(10, ref drillType) && Params.Input[10].SourceCount > 0) paramsDict["drillType"] = drillType;

            // Wiring any cutter value turns the cutters on, unless Enabled says otherwise
            if (paramsDict.Count > 0 && !paramsDict.ContainsKey("enabled")) paramsDict["enabled"] = true;

            // If only Size Drill is wired, the output is {sizeDrill, enabled = true}. If Enabled
            // is wired false along with values, enabled stays false.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Hands the reading of saved component data to ReaderIO, passing base.Read along with
            // it.
            return ReaderIO.Read(this, reader, base.Read);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_PAVE;
        /// <summary>
        /// Saved definitions find this component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9A6F0D28-57E3-4C1B-AF95-D40B8C361E72");
    }
}
