/*
 * Parses an eternity JSON string and splits its prong fields into ten typed outputs, plus a
 * Connector dictionary on output 10. SolveInstance reads the keys prefixed with prongs_ into fixed
 * output slots. BuildConnector repeats the same lookups and renames each key to the camelCase name
 * used by the prongs parameters component, so the Connector can stand in for that component's
 * output. Only keys present in the JSON are set or added; for an absent key the output stays empty
 * and the dictionary key is left out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityProngsReaderComponent : GH_Component
    {
        public EternityProngsReaderComponent()
            : base("Eternity Prongs Reader", "Eternity Prongs Reader",
                   "Reads eternity prongs parameters from an Eternity JSON dictionary.",
                   "Readers", "Shanks") { }

        /// <summary>
        /// Hidden keeps this reader off the component toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Eternity", "Eternity", "Eternity parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The order of these outputs defines the indices that SolveInstance writes to, so
            // reordering them requires reordering the lookups as well.
            pManager.AddTextParameter("Prongs Distribution", "Prongs Distribution", "SHARED / INDIVIDUAL_FOR_EACH_GEM.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Distance", "Top Distance", "Distance between top prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Distance", "Bottom Distance", "Distance between bottom prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Prong vertical offset over gem girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Diameter", "Top Diameter", "Top prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Diameter", "Bottom Diameter", "Bottom prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Individual Top Dist.", "Individual Top Dist.", "Individual prongs spacing (top).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Individual Bottom Dist.", "Individual Bottom Dist.", "Individual prongs spacing (bottom).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Expansion Mfg.", "Expansion Mfg.", "Extra offset for manufacturing allowance.", GH_ParamAccess.item);
            pManager.AddTextParameter("Prong Mode", "Prong Mode", "STRAIGHT / CURVED.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string json = null;
            // A missing or blank string returns quietly and leaves every output unset.
            if (!DA.GetData(0, ref json) || string.IsNullOrWhiteSpace(json))
                return;

            JObject obj;
            // A parse failure, including JSON whose top level is not an object, adds an error
            // message carrying the parser's text and ends the solve.
            try
            {
                obj = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                return;
            }

            // oi advances whether or not a key is present, which keeps the output indices fixed.
            // Example: JSON with only prongs_top_diameter 0.9 sets output 4 to 0.9, and after all
            // ten lookups oi is 10, the Connector's index.
            int oi = 0;
            // This key is looked up with its prefix repeated, prongs_prongs_distribution, so the
            // JSON must use that exact spelling.
            if (obj["prongs_prongs_distribution"] != null) DA.SetData(oi++, obj.Value<string>("prongs_prongs_distribution")); else oi++;
            // Numeric fields are read with Value<double> and text fields with Value<string>,
            // matching the output types registered above.
            if (obj["prongs_top_distance"] != null) DA.SetData(oi++, obj.Value<double>("prongs_top_distance")); else oi++;
            if (obj["prongs_bottom_distance"] != null) DA.SetData(oi++, obj.Value<double>("prongs_bottom_distance")); else oi++;
            if (obj["prongs_height_over_girdle"] != null) DA.SetData(oi++, obj.Value<double>("prongs_height_over_girdle")); else oi++;
            if (obj["prongs_top_diameter"] != null) DA.SetData(oi++, obj.Value<double>("prongs_top_diameter")); else oi++;
            if (obj["prongs_bottom_diameter"] != null) DA.SetData(oi++, obj.Value<double>("prongs_bottom_diameter")); else oi++;
            if (obj["prongs_individual_top_distance"] != null) DA.SetData(oi++, obj.Value<double>("prongs_individual_top_distance")); else oi++;
            if (obj["prongs_individual_bottom_distance"] != null) DA.SetData(oi++, obj.Value<double>("prongs_individual_bottom_distance")); else oi++;
            if (obj["prongs_expansion_manufacturing"] != null) DA.SetData(oi++, obj.Value<double>("prongs_expansion_manufacturing")); else oi++;
            if (obj["prongs_prong_mode"] != null) DA.SetData(oi++, obj.Value<string>("prongs_prong_mode")); else oi++;

            // The connector is written to the fixed index 10, after the ten single-value outputs,
            // and may be an empty dictionary.
            DA.SetData(10, BuildConnector(obj, this));
        }

        /// <summary>
        /// Maps each present prongs_ key to its camelCase name, for example
        /// prongs_expansion_manufacturing to expansionManufacturing, and skips absent ones. It
        /// works on an already parsed object, so it does no JSON parsing or error reporting of its
        /// own.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            if (obj["prongs_prongs_distribution"] != null) dict["prongsDistribution"] = obj.Value<string>("prongs_prongs_distribution");
            if (obj["prongs_top_distance"] != null) dict["topDistance"] = obj.Value<double>("prongs_top_distance");
            if (obj["prongs_bottom_distance"] != null) dict["bottomDistance"] = obj.Value<double>("prongs_bottom_distance");
            if (obj["prongs_height_over_girdle"] != null) dict["heightOverGirdle"] = obj.Value<double>("prongs_height_over_girdle");
            if (obj["prongs_top_diameter"] != null) dict["topDiameter"] = obj.Value<double>("prongs_top_diameter");
            if (obj["prongs_bottom_diameter"] != null) dict["bottomDiameter"] = obj.Value<double>("prongs_bottom_diameter");
            if (obj["prongs_individual_top_distance"] != null) dict["individualTopDistance"] = obj.Value<double>("prongs_individual_top_distance");
            if (obj["prongs_individual_bottom_distance"] != null) dict["individualBottomDistance"] = obj.Value<double>("prongs_individual_bottom_distance");
            if (obj["prongs_expansion_manufacturing"] != null) dict["expansionManufacturing"] = obj.Value<double>("prongs_expansion_manufacturing");
            if (obj["prongs_prong_mode"] != null) dict["prongMode"] = obj.Value<string>("prongs_prong_mode");
            return dict;
        }

        protected override Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// The GUID identifies this component in saved definitions and must stay unchanged for
        /// existing files to load it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D7A1E6B0-1F2C-4A1A-8B41-7C5D0E2A1102");
    }
}
