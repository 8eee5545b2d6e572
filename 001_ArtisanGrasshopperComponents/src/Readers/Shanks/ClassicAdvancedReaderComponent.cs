/*
 * Pulls the seven classic_adv_ values from a flat JSON object and sends each one to its own
 * output. It also gathers them into one camelCase dictionary for a Params component. SolveInstance
 * parses the text once and shares the resulting JObject with BuildConnector, which is internal
 * static so other code can build the same dictionary from a JObject. A key absent from the JSON
 * leaves its output unset rather than falling back to a default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Shanks {
    // Reads the Classic_Advanced / Classic_Circle_Advanced shank parameters from the profile
    // dictionary and exposes them individually.
    public class ClassicAdvancedReaderComponent : GH_Component {
        public ClassicAdvancedReaderComponent()
            : base("Classic Adv Reader", "ClassicAdv", "Reads classic advanced parameters from a Classic dictionary.", "Readers", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager) {
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
            pManager.AddTextParameter("Opening Type", "Opening Type", "Advanced opening type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Length", "Cut Length", "Advanced cut length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Bumping", "Cut Bumping", "Advanced cut bumping.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Opening", "Strangle Opening", "Advanced strangle opening.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base X", "Strangle Base X", "Advanced strangle base X.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Y", "Strangle Base Y", "Advanced strangle base Y.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Z", "Strangle Base Z", "Advanced strangle base Z.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            if (!ArtisanLicense.Require(this)) return;

            string json = null;
            // Blank or whitespace-only text leaves obj empty, so no value output is set and
            // Connector receives an empty dictionary.
            DA.GetData(0, ref json);

            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(json)) {
                try {
                    // A parse failure reports an error and returns before any output is set,
                    // Connector included. Valid JSON that is not an object also ends up here,
                    // because JObject.Parse requires an object.
                    obj = JObject.Parse(json);
                } catch (Exception ex) {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // Raw outputs mirror the JSON values directly (flat key, no default fallback).
            if (obj["classic_adv_opening_type"] != null) DA.SetData(0, obj.Value<string>("classic_adv_opening_type"));
            if (obj["classic_adv_cut_length"] != null) DA.SetData(1, obj.Value<double>("classic_adv_cut_length"));
            if (obj["classic_adv_cut_bumping"] != null) DA.SetData(2, obj.Value<double>("classic_adv_cut_bumping"));
            if (obj["classic_adv_strangle_opening"] != null) DA.SetData(3, obj.Value<double>("classic_adv_strangle_opening"));
            if (obj["classic_adv_strangle_base_x"] != null) DA.SetData(4, obj.Value<double>("classic_adv_strangle_base_x"));
            if (obj["classic_adv_strangle_base_y"] != null) DA.SetData(5, obj.Value<double>("classic_adv_strangle_base_y"));
            if (obj["classic_adv_strangle_base_z"] != null) DA.SetData(6, obj.Value<double>("classic_adv_strangle_base_z"));
            // Connector is set on every successful parse, even when its dictionary is empty.
            DA.SetData(7, BuildConnector(obj, this));
        }

        // Keys for the Params (Classic/Classic Circle) component, camelCase, only what the JSON has.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host) {
            var d = new Dictionary<string, object>();
            if (obj["classic_adv_opening_type"] != null) d["openingType"] = obj.Value<string>("classic_adv_opening_type");
            if (obj["classic_adv_cut_length"] != null) d["cutLength"] = obj.Value<double>("classic_adv_cut_length");
            if (obj["classic_adv_cut_bumping"] != null) d["cutBumping"] = obj.Value<double>("classic_adv_cut_bumping");
            if (obj["classic_adv_strangle_opening"] != null) d["strangleOpening"] = obj.Value<double>("classic_adv_strangle_opening");
            if (obj["classic_adv_strangle_base_x"] != null) d["strangleBaseX"] = obj.Value<double>("classic_adv_strangle_base_x");
            if (obj["classic_adv_strangle_base_y"] != null) d["strangleBaseY"] = obj.Value<double>("classic_adv_strangle_base_y");
            if (obj["classic_adv_strangle_base_z"] != null) d["strangleBaseZ"] = obj.Value<double>("classic_adv_strangle_base_z");
            return d;
        }
        /// <summary>
        /// Hidden keeps the component off the toolbar while saved definitions that use it still
        /// load.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Properties.Resources.CLASSIC_ADVANCED;
        /// <summary>
        /// Saved definitions find this component by its GUID, so the value must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b8c9d0e1-2f3a-4b5c-6d7e-8f9001122334");
    }
}
