/*
 * Parses an eternity JSON string and exposes its gem fields in two forms: seven separate outputs,
 * and one dictionary on the eighth output. SolveInstance looks up the keys prefixed with gems_ and
 * writes each present value to its fixed output index. BuildConnector repeats the same lookups to
 * produce the camelCase keys used by the gems parameters component, so the Connector output can be
 * wired straight into anything that consumes that component's dictionary. Keys missing from the
 * JSON are not set on either path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityGemsReaderComponent : GH_Component
    {
        public EternityGemsReaderComponent()
            : base("Eternity Gems Reader", "Eternity Gems Reader",
                   "Reads eternity gems parameters from an Eternity JSON dictionary.",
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
            pManager.AddNumberParameter("Carat", "Carat", "Gem carat weight.", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape", "Shape", "Gem shape.", GH_ParamAccess.item);
            pManager.AddTextParameter("Compound", "Compound", "Gem compound.", GH_ParamAccess.item);
            pManager.AddTextParameter("Distribution", "Distribution", "Gem distribution.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Vertical adjustment.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum spacing between gems.", GH_ParamAccess.item);
            pManager.AddTextParameter("Orientation", "Orientation", "Gem orientation.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string json = null;
            // A missing, empty or whitespace-only string ends the solve silently, with no message
            // and no outputs set.
            if (!DA.GetData(0, ref json) || string.IsNullOrWhiteSpace(json))
                return;

            JObject obj;
            // Malformed JSON, or a top-level value that is not an object, is reported as an error
            // on the component and stops the solve.
            try
            {
                obj = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                return;
            }

            // oi tracks the output index and is advanced on both branches, so each key stays tied
            // to its own output even when earlier keys are absent. Example: with only gems_carat
            // and gems_orientation present, outputs 0 and 6 get values and outputs 1 to 5 stay
            // unset.
            int oi = 0;
            if (obj["gems_carat"] != null) DA.SetData(oi++, obj.Value<double>("gems_carat")); else oi++;
            if (obj["gems_shape"] != null) DA.SetData(oi++, obj.Value<string>("gems_shape")); else oi++;
            if (obj["gems_compound"] != null) DA.SetData(oi++, obj.Value<string>("gems_compound")); else oi++;
            if (obj["gems_distribution"] != null) DA.SetData(oi++, obj.Value<string>("gems_distribution")); else oi++;
            if (obj["gems_move_in_z"] != null) DA.SetData(oi++, obj.Value<double>("gems_move_in_z")); else oi++;
            if (obj["gems_min_distance"] != null) DA.SetData(oi++, obj.Value<double>("gems_min_distance")); else oi++;
            if (obj["gems_orientation"] != null) DA.SetData(oi++, obj.Value<string>("gems_orientation")); else oi++;

            // The connector always goes to output 7, after the seven single-value outputs, and may
            // be an empty dictionary.
            DA.SetData(7, BuildConnector(obj, this));
        }

        /// <summary>
        /// Builds the dictionary by renaming each present gems_ key to its camelCase name, for
        /// example gems_move_in_z becomes moveInZ; absent keys are left out rather than defaulted.
        /// Because it is internal and static and takes an already parsed object, it can be called
        /// from elsewhere in the assembly without going through SolveInstance.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            if (obj["gems_carat"] != null) dict["carat"] = obj.Value<double>("gems_carat");
            if (obj["gems_shape"] != null) dict["shape"] = obj.Value<string>("gems_shape");
            if (obj["gems_compound"] != null) dict["compound"] = obj.Value<string>("gems_compound");
            if (obj["gems_distribution"] != null) dict["distribution"] = obj.Value<string>("gems_distribution");
            if (obj["gems_move_in_z"] != null) dict["moveInZ"] = obj.Value<double>("gems_move_in_z");
            if (obj["gems_min_distance"] != null) dict["minDistance"] = obj.Value<double>("gems_min_distance");
            if (obj["gems_orientation"] != null) dict["orientation"] = obj.Value<string>("gems_orientation");
            return dict;
        }

        protected override Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        public override Guid ComponentGuid => new Guid("D7A1E6B0-1F2C-4A1A-8B41-7C5D0E2A1101");
    }
}
