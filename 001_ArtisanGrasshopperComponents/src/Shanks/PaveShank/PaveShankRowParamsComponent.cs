/*
 * Describes one longitudinal gem row as a dictionary for the Rows list input of the Advanced Pave
 * Shank. Only inputs fed by a wire become keys, so the shank component starts a row from the
 * PaveShankRow defaults and changes only those values. Several instances wired into the Rows list
 * give one row each, and these rows replace the JSON or default rows.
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
    public class PaveShankRowParamsComponent : GH_Component
    {
        public PaveShankRowParamsComponent()
          : base("Advanced Pave Shank - Row Params", "AdvancedPaveShank - Row Params",
              "One longitudinal gem row for Advanced Pave Shank. Wire several into the Rows list input, one per row",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Stone diameter (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "Offset", "Lateral position of the row (mm along the top profile from its centre; 0 = middle of the band)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Spacing", "Spacing", "Gap (mm) between consecutive stones along the row", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start Angle", "Start Angle", "Row start angle in degrees around the ring", GH_ParamAccess.item);
            pManager.AddNumberParameter("End Angle", "End Angle", "Row end angle in degrees around the ring", GH_ParamAccess.item);
            // The mirror flag is stored in the same row dictionary, not as a separate row.
            pManager.AddBooleanParameter("Mirror", "Mirror", "Also place the same stones at -Offset (same row)", GH_ParamAccess.item);

            // Every input is optional; an unwired input adds no key, and the row keeps its default
            // for that value.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Row", "Row", "Dictionary describing one gem row", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();

            double gemSize = 0;
            // The same check repeats for each input: a value is stored only when GetData succeeds
            // and a wire feeds the input.
            if (DA.GetData(0, ref gemSize) && Params.Input[0].SourceCount > 0) dict["gemSize"] = gemSize;

            double offset = 0;
            if (DA.GetData(1, ref offset) && Params.Input[1].SourceCount > 0) dict["offset"] = offset;

            double spacing = 0;
            if (DA.GetData(2, ref spacing) && Params.Input[2].SourceCount > 0) dict["spacing"] = spacing;

            double startAngle = 0;
            if (DA.GetData(3, ref startAngle) && Params.Input[3].SourceCount > 0) dict["startAngle"] = startAngle;

            double endAngle = 0;
            if (DA.GetData(4, ref endAngle) && Params.Input[4].SourceCount > 0) dict["endAngle"] = endAngle;

            bool mirror = false;
            // A wired false is stored as false, so it can still override a default of true.
            if (DA.GetData(5, ref mirror) && Params.Input[5].SourceCount > 0) dict["mirror"] = mirror;

            // With nothing wired the dictionary is empty, and the shank component makes it a row
            // with all default values.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return ReaderIO.Read(this, reader, base.Read);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_PAVE;
        /// <summary>
        /// Saved definitions find this component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2C9E4B71-A8D5-4F30-9E62-51B7F0C83A9D");
    }
}
