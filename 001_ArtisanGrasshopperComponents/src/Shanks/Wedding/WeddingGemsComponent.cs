/*
 * Collects gem settings for one wedding ring into a dictionary that WeddingComponent's
 * ApplyGemsDict writes onto a ring's gems. SolveInstance adds a key only for an input with a wired
 * source, so the output carries just the values the user set, and absent keys leave the ring's
 * existing values untouched. Text inputs such as distribution, shape and prong type pass through
 * as raw strings and are parsed into enums only downstream.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Shanks.Wedding
{
    public class WeddingGemsComponent : GH_Component
    {
        public WeddingGemsComponent()
            : base("Wedding - Gems", "Wedding - Gems", "Define gem-related parameters for a Wedding Ring", "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// The input order fixes the hard-coded indices 0 to 18 used in SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable gems", GH_ParamAccess.item);
            pManager.AddTextParameter("Distribution", "Distribution", "Gems distribution (Full, Half, Onequarter, Custom)", GH_ParamAccess.item);
            pManager.AddTextParameter("Custom Distance", "Cust. Dist.", "Custom distance mode (Continuous, Equidistant)", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape", "Shape", "Gem shape (Round, Princess)", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number Of Gems", "Num. Gems", "Number of gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Size of the gem", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min. Dist.", "Minimum distance between gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vertical", "Vertical offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inn. Width", "Inner width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "Inn. Height", "Inner height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Height of prongs", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension Mfg", "Ext. Mfg.", "Extension for manufacturing", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Move Z", "Prong Move Z", "Move prong in Z", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Dia.", "Prong diameter", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Auto Prong Diameter", "Auto Prong Dia.", "Automatic prong diameter", GH_ParamAccess.item);
            pManager.AddTextParameter("Prong Type", "Prong Type", "Prong type: None, Shared, Channel, or Scalloped (channel + cutters; the Plain Band only)", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "Plain Band, Shared and Scalloped: leave out the channel under the stones.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Scallop Boolean", "Scallop Boolean", "Plain Band, Scalloped: subtract the cutters (false keeps the band uncut).", GH_ParamAccess.item);
            // All inputs are optional, so the component runs with none wired and then outputs an
            // empty dictionary.
            for (var i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Wedding Gems Params", "Gems", "Gem parameters for Wedding ring", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this))
                return;
            // These defaults never reach the output: a key is added only after a successful read
            // from a wired input.
            var enabled = false;
            var automaticProng = false;
            var numberOfGems = 0;
            var gemSize = 0.0;
            var minDistance = 0.0;
            var vertical = 0.0;
            var innerWidth = 0.0;
            var innerHeight = 0.0;
            var gemInside = 0.0;
            var prongHeight = 0.0;
            var extensionManufacturing = 0.0;
            var prongMoveInZ = 0.0;
            var prongDiameter = 0.0;
            string distribution = null, customDistance = null, shape = null, prongType = null;

            var dict = new Dictionary<string, object>();

            // The SourceCount check means a value typed into an unwired pin's local data is
            // ignored, so the record or model underneath keeps its own value.
            if (DA.GetData(0, ref enabled) && Params.Input[0].SourceCount > 0) dict["enable"] = enabled;
            if (DA.GetData(1, ref distribution) && Params.Input[1].SourceCount > 0) dict["distribution"] = distribution;
            if (DA.GetData(2, ref customDistance) && Params.Input[2].SourceCount > 0) dict["customDistance"] = customDistance;
            if (DA.GetData(3, ref shape) && Params.Input[3].SourceCount > 0) dict["shape"] = shape;
            if (DA.GetData(4, ref numberOfGems) && Params.Input[4].SourceCount > 0) dict["numberOfGems"] = numberOfGems;
            if (DA.GetData(5, ref gemSize) && Params.Input[5].SourceCount > 0) dict["gemSize"] = gemSize;
            if (DA.GetData(6, ref minDistance) && Params.Input[6].SourceCount > 0) dict["minDistance"] = minDistance;
            if (DA.GetData(7, ref vertical) && Params.Input[7].SourceCount > 0) dict["vertical"] = vertical;
            if (DA.GetData(8, ref innerWidth) && Params.Input[8].SourceCount > 0) dict["innerWidth"] = innerWidth;
            if (DA.GetData(9, ref innerHeight) && Params.Input[9].SourceCount > 0) dict["innerHeight"] = innerHeight;
            if (DA.GetData(10, ref gemInside) && Params.Input[10].SourceCount > 0) dict["gemInside"] = gemInside;
            if (DA.GetData(11, ref prongHeight) && Params.Input[11].SourceCount > 0) dict["prongHeight"] = prongHeight;
            if (DA.GetData(12, ref extensionManufacturing) && Params.Input[12].SourceCount > 0) dict["extensionManufacturing"] = extensionManufacturing;
            if (DA.GetData(13, ref prongMoveInZ) && Params.Input[13].SourceCount > 0) dict["prongMoveInZ"] = prongMoveInZ;
            if (DA.GetData(14, ref prongDiameter) && Params.Input[14].SourceCount > 0) dict["prongDiameter"] = prongDiameter;
            // The key is prongAutomaticDiameter, not the input's name. Keys must match the names
            // ApplyGemsDict checks.
            if (DA.GetData(15, ref automaticProng) && Params.Input[15].SourceCount > 0) dict["prongAutomaticDiameter"] = automaticProng;
            if (DA.GetData(16, ref prongType) && Params.Input[16].SourceCount > 0) dict["prongType"] = prongType;
            var allowRemoveChannel = false;
            var scallopBoolean = false;
            // Emitted under enableScallopRemoveChannel and booleanCutters, names unlike the
            // inputs' own.
            if (DA.GetData(17, ref allowRemoveChannel) && Params.Input[17].SourceCount > 0) dict["enableScallopRemoveChannel"] = allowRemoveChannel;
            if (DA.GetData(18, ref scallopBoolean) && Params.Input[18].SourceCount > 0) dict["booleanCutters"] = scallopBoolean;

            // The single output holds the dictionary wrapped as GH_ParamsDictionary.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override bool Read(GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        protected override Bitmap Icon => Resources.SHANK_WEDDING;
        /// <summary>
        /// The GUID identifies the component in saved Grasshopper definitions, so it has to stay
        /// the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A1B2C3D4-2222-4A00-B000-AED01A600BE1");
        /// <summary>
        /// Obscure exposure keeps it off the main toolbar rows, unlike the primary Wedding
        /// component.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
