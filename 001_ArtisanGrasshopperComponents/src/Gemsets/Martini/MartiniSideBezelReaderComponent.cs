/*
 * Reads a Martini side bezel dictionary and sends its values to ten outputs. SolveInstance checks
 * the license and turns the one generic input into a Json.NET JObject, or leaves an empty one and
 * warns when the input is missing or not a Dictionary<string, object>. It then writes each
 * martini_side_bezel_* key that exists to its output index. BuildConnector maps the same keys to
 * camelCase names for the last output, which accepts the keys MartiniSideBezelParametersComponent
 * writes. The indices in SolveInstance follow the order in RegisterOutputParams, so the two must
 * be edited together.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    /// <summary>
    /// Reads a Martini side bezel dictionary and outputs its standard values.
    /// </summary>
    public class MartiniSideBezelReaderComponent : GH_Component
    {
        /// <summary>
        /// Passes the name, nickname and description, then the tab "Readers" and the panel
        /// "Gemsets", to GH_Component.
        /// </summary>
        public MartiniSideBezelReaderComponent()
        : base(
            "Martini Side Bezel Reader",
            "MartiniSideBezelReader",
            "Reads a Martini side bezel dictionary and outputs its standard values.",
            "Readers",
            "Gemsets"
        )
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Martini Dictionary", "MartiniDict", "Dictionary with martini parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Outputs 0 to 8 are filled in exactly this order by SolveInstance, and the connector
            // sits at 9, so reordering here means changing every index there.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle", "Over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "Distance", "Distance.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Move in Z.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Edge", "Fillet Edge", "Fillet edge.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Scallop Cutter Enable", "Scallop Cutter Enable", "Scallop cutter enable.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Scallop Cutter Apply Boolean", "Scallop Cutter Apply Boolean", "Scallop cutter apply boolean.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns at once and all ten outputs stay
            // empty.
            if (!ArtisanLicense.Require(this)) return;
            // The JObject starts empty so the key checks below are harmless when no usable
            // dictionary arrives.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;

            // This covers both an unwired input and a wrapper holding null, which share the same
            // warning.
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                if (wrapper.Value is Dictionary<string, object> dict)
                {
                    // FromObject turns the dictionary into JSON tokens, so an int such as 3 is
                    // later read by Value<double> as 3.0.
                    obj = JObject.FromObject(dict);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No martini dictionary provided.");
            }

            // An output is set only when its key exists, so a dictionary missing
            // martini_side_bezel_width leaves output 2 without data instead of 0.
            if (obj["martini_side_bezel_enable"] != null) DA.SetData(0, obj.Value<bool>("martini_side_bezel_enable"));
            if (obj["martini_side_bezel_gem_size"] != null) DA.SetData(1, obj.Value<double>("martini_side_bezel_gem_size"));
            if (obj["martini_side_bezel_width"] != null) DA.SetData(2, obj.Value<double>("martini_side_bezel_width"));
            if (obj["martini_side_bezel_over_girdle"] != null) DA.SetData(3, obj.Value<double>("martini_side_bezel_over_girdle"));
            if (obj["martini_side_bezel_distance"] != null) DA.SetData(4, obj.Value<double>("martini_side_bezel_distance"));
            if (obj["martini_side_bezel_move_in_z"] != null) DA.SetData(5, obj.Value<double>("martini_side_bezel_move_in_z"));
            if (obj["martini_side_bezel_fillet_edge"] != null) DA.SetData(6, obj.Value<double>("martini_side_bezel_fillet_edge"));
            if (obj["martini_side_bezel_scallop_cutter_enable"] != null) DA.SetData(7, obj.Value<bool>("martini_side_bezel_scallop_cutter_enable"));
            if (obj["martini_side_bezel_scallop_cutter_apply_boolean"] != null) DA.SetData(8, obj.Value<bool>("martini_side_bezel_scallop_cutter_apply_boolean"));

            // The connector is always set, and it is an empty dictionary when obj is empty.
            DA.SetData(9, BuildConnector(obj, this));
        }

        /// <summary>
        /// Builds a connector dictionary from a Martini side bezel JSON object
        /// ("Connector" param on the Martini Side Bezel Reader component).
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // A new dictionary is built on each call, holding only the keys present in obj.
            Dictionary<string, object> connector = new Dictionary<string, object>();
            if (obj["martini_side_bezel_enable"] != null) connector["enable"] = obj.Value<bool>("martini_side_bezel_enable");
            // gemShape goes only into the connector; no separate output exists for it, so the
            // connector can hold one more entry than outputs 0 to 8.
            if (obj["martini_side_bezel_gem_shape"] != null) connector["gemShape"] = obj.Value<string>("martini_side_bezel_gem_shape");
            // Each line renames a snake_case key to camelCase, for example
            // martini_side_bezel_gem_size becomes gemSize, and converts the value to the same type
            // as its separate output.
            if (obj["martini_side_bezel_gem_size"] != null) connector["gemSize"] = obj.Value<double>("martini_side_bezel_gem_size");
            if (obj["martini_side_bezel_width"] != null) connector["width"] = obj.Value<double>("martini_side_bezel_width");
            if (obj["martini_side_bezel_over_girdle"] != null) connector["overGirdle"] = obj.Value<double>("martini_side_bezel_over_girdle");
            if (obj["martini_side_bezel_distance"] != null) connector["distance"] = obj.Value<double>("martini_side_bezel_distance");
            if (obj["martini_side_bezel_move_in_z"] != null) connector["moveInZ"] = obj.Value<double>("martini_side_bezel_move_in_z");
            if (obj["martini_side_bezel_fillet_edge"] != null) connector["filletEdge"] = obj.Value<double>("martini_side_bezel_fillet_edge");
            if (obj["martini_side_bezel_scallop_cutter_enable"] != null) connector["scallopCutterEnable"] = obj.Value<bool>("martini_side_bezel_scallop_cutter_enable");
            if (obj["martini_side_bezel_scallop_cutter_apply_boolean"] != null) connector["scallopCutterApplyBoolean"] = obj.Value<bool>("martini_side_bezel_scallop_cutter_apply_boolean");
            return connector;
        }

        /// <summary>
        /// Hidden keeps this reader out of the ribbon panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETTING_MARTINI;
        /// <summary>
        /// Grasshopper relies on this GUID to reload the component from saved files, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0006-4a06-9e06-100000000006");
    }
}
