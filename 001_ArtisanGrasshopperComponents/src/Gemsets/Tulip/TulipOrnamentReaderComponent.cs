/*
 * Unpacks a tulip ornament dictionary into 29 separately typed outputs plus a Connector
 * dictionary. SolveInstance takes one generic item and converts it to a Newtonsoft JObject only
 * when the wrapped value is a Dictionary<string, object>; any other input leaves the object empty.
 * Each value output is set only when its snake_case tulip_ornament_ key is present, so an absent
 * key leaves that output empty rather than zero. BuildConnector reads the same keys and renames
 * them to the camelCase names that the tulip ornament parameters component writes, so the
 * Connector has the same shape as that component's output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Gemsets.Tulip
{
    /// <summary>
    /// Output indices 0..28 follow the same order as the parameters component's inputs, and index
    /// 29 is the Connector.
    /// </summary>
    public class TulipOrnamentReaderComponent : GH_Component
    {
        /// <summary>
        /// The base arguments set the display name, nickname, description, tab "Readers" and panel
        /// "Gemsets".
        /// </summary>
        public TulipOrnamentReaderComponent()
          : base("Tulip Ornament Reader", "TulipOrnamentReader",
              "Reads a Tulip ornament dictionary and outputs its standard values.",
              "Readers", "Gemsets")
        { }

        /// <summary>
        /// The single input is not marked optional, so with nothing connected Grasshopper reports
        /// missing data instead of running SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tulip Dictionary", "TulipDict", "Dictionary with tulip parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registration order fixes the output indices that SolveInstance writes by number. Adding
        /// or moving an output requires shifting every later DA.SetData index, including the
        /// Connector at 29.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Core
            pManager.AddTextParameter("Type", "Type", "Ornament type.", GH_ParamAccess.item);
            pManager.AddTextParameter("Placement", "Placement", "Ornament placement.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "Diameter", "Ornament tube diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Attach Param", "Attach Param", "Where the curvature sits.", GH_ParamAccess.item);
            // Union
            pManager.AddNumberParameter("Arch Height", "Arch Height", "Union arch height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Inside", "Tip Inside", "Union apex radial vs girdle.", GH_ParamAccess.item);
            // Leaf base
            pManager.AddNumberParameter("Length", "Length", "Leaf reach / vertical extent.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Bottom Width", "Top Bottom Width", "Leaf flat top & bottom width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening", "Opening", "Leaf middle width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Gem Inside", "Top Gem Inside", "Leaf top depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Inside", "Middle Inside", "Leaf middle depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Gem Inside", "Bottom Gem Inside", "Leaf bottom depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Curvature Position", "Curvature Position", "Leaf bow position.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Smooth", "Smooth", "Leaf corner roundness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Vertical shift of the ornament.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Z", "Top Z", "Top tip vertical offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Z", "Bottom Z", "Bottom tip vertical offset.", GH_ParamAccess.item);
            // Leaf Y
            pManager.AddBooleanParameter("Leaf Per Axis", "Leaf Per Axis", "Use the separate Y leaf shape.", GH_ParamAccess.item);
            // Outputs 18..28 expose the Y-axis leaf shape. They are filled whenever their keys
            // exist, independent of the Leaf Per Axis value.
            pManager.AddNumberParameter("Leaf Y Length", "Leaf Y Length", "Y leaf vertical extent.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Bottom Width", "Leaf Y Top Bottom Width", "Y leaf flat top & bottom width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Opening", "Leaf Y Opening", "Y leaf middle width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Gem Inside", "Leaf Y Top Gem Inside", "Y leaf top depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Middle Inside", "Leaf Y Middle Inside", "Y leaf middle depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Bottom Gem Inside", "Leaf Y Bottom Gem Inside", "Y leaf bottom depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Curvature Position", "Leaf Y Curvature Position", "Y leaf bow position.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Smooth", "Leaf Y Smooth", "Y leaf corner roundness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Move In Z", "Leaf Y Move In Z", "Y leaf vertical shift.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Top Z", "Leaf Y Top Z", "Y leaf top tip vertical offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Leaf Y Bottom Z", "Leaf Y Bottom Z", "Y leaf bottom tip vertical offset.", GH_ParamAccess.item);
            // Registered last at index 29 so that adding it does not shift the typed outputs
            // before it.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Writes each present value to its typed output, then always writes the Connector, even
        /// when it ends up empty.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before any SetData call, so every
            // output stays empty for that solution.
            if (!ArtisanLicense.Require(this)) return;
            // Starts from an empty JObject so that the key lookups below still work when the input
            // holds something other than a dictionary. In that case no value output is set, and
            // the Connector is an empty dictionary.
            var obj = new JObject();
            GH_ObjectWrapper ow = null;
            // The pattern match succeeds only for a Dictionary<string, object> held directly in
            // the wrapper. FromObject turns its keys into JSON property names, so each value can
            // be read back with type conversion through Value<T>.
            if (DA.GetData(0, ref ow) && ow?.Value is Dictionary<string, object> dict) obj = JObject.FromObject(dict);

            // The indexer returns null for a missing key, so each output is written only when its
            // key exists. Value<T> converts the stored token; for example, an integer 2 stored
            // under tulip_ornament_diameter comes out as 2.0 on the Diameter output.
            if (obj["tulip_ornament_type"] != null) DA.SetData(0, obj.Value<string>("tulip_ornament_type"));
            if (obj["tulip_ornament_placement"] != null) DA.SetData(1, obj.Value<string>("tulip_ornament_placement"));
            if (obj["tulip_ornament_diameter"] != null) DA.SetData(2, obj.Value<double>("tulip_ornament_diameter"));
            if (obj["tulip_ornament_attach_param"] != null) DA.SetData(3, obj.Value<double>("tulip_ornament_attach_param"));
            if (obj["tulip_ornament_arch_height"] != null) DA.SetData(4, obj.Value<double>("tulip_ornament_arch_height"));
            if (obj["tulip_ornament_tip_inside"] != null) DA.SetData(5, obj.Value<double>("tulip_ornament_tip_inside"));
            if (obj["tulip_ornament_length"] != null) DA.SetData(6, obj.Value<double>("tulip_ornament_length"));
            if (obj["tulip_ornament_top_bottom_width"] != null) DA.SetData(7, obj.Value<double>("tulip_ornament_top_bottom_width"));
            if (obj["tulip_ornament_opening"] != null) DA.SetData(8, obj.Value<double>("tulip_ornament_opening"));
            if (obj["tulip_ornament_top_gem_inside"] != null) DA.SetData(9, obj.Value<double>("tulip_ornament_top_gem_inside"));
            if (obj["tulip_ornament_middle_inside"] != null) DA.SetData(10, obj.Value<double>("tulip_ornament_middle_inside"));
            if (obj["tulip_ornament_bottom_gem_inside"] != null) DA.SetData(11, obj.Value<double>("tulip_ornament_bottom_gem_inside"));
            if (obj["tulip_ornament_curvature_position"] != null) DA.SetData(12, obj.Value<double>("tulip_ornament_curvature_position"));
            if (obj["tulip_ornament_smooth"] != null) DA.SetData(13, obj.Value<double>("tulip_ornament_smooth"));
            if (obj["tulip_ornament_move_in_z"] != null) DA.SetData(14, obj.Value<double>("tulip_ornament_move_in_z"));
            if (obj["tulip_ornament_top_z"] != null) DA.SetData(15, obj.Value<double>("tulip_ornament_top_z"));
            if (obj["tulip_ornament_bottom_z"] != null) DA.SetData(16, obj.Value<double>("tulip_ornament_bottom_z"));
            // Leaf Per Axis is read as a bool, so its output stays unset when the key is absent
            // rather than reporting false.
            if (obj["tulip_ornament_leaf_per_axis"] != null) DA.SetData(17, obj.Value<bool>("tulip_ornament_leaf_per_axis"));
            if (obj["tulip_ornament_leaf_y_length"] != null) DA.SetData(18, obj.Value<double>("tulip_ornament_leaf_y_length"));
            if (obj["tulip_ornament_leaf_y_top_bottom_width"] != null) DA.SetData(19, obj.Value<double>("tulip_ornament_leaf_y_top_bottom_width"));
            if (obj["tulip_ornament_leaf_y_opening"] != null) DA.SetData(20, obj.Value<double>("tulip_ornament_leaf_y_opening"));
            if (obj["tulip_ornament_leaf_y_top_gem_inside"] != null) DA.SetData(21, obj.Value<double>("tulip_ornament_leaf_y_top_gem_inside"));
            if (obj["tulip_ornament_leaf_y_middle_inside"] != null) DA.SetData(22, obj.Value<double>("tulip_ornament_leaf_y_middle_inside"));
            if (obj["tulip_ornament_leaf_y_bottom_gem_inside"] != null) DA.SetData(23, obj.Value<double>("tulip_ornament_leaf_y_bottom_gem_inside"));
            if (obj["tulip_ornament_leaf_y_curvature_position"] != null) DA.SetData(24, obj.Value<double>("tulip_ornament_leaf_y_curvature_position"));
            if (obj["tulip_ornament_leaf_y_smooth"] != null) DA.SetData(25, obj.Value<double>("tulip_ornament_leaf_y_smooth"));
            if (obj["tulip_ornament_leaf_y_move_in_z"] != null) DA.SetData(26, obj.Value<double>("tulip_ornament_leaf_y_move_in_z"));
            if (obj["tulip_ornament_leaf_y_top_z"] != null) DA.SetData(27, obj.Value<double>("tulip_ornament_leaf_y_top_z"));
            if (obj["tulip_ornament_leaf_y_bottom_z"] != null) DA.SetData(28, obj.Value<double>("tulip_ornament_leaf_y_bottom_z"));

            // The Connector is built from the same JObject. It reflects exactly the keys found
            // above and does not depend on which outputs were set.
            DA.SetData(29, BuildConnector(obj, this));
        }

        /// <summary>
        /// Maps each snake_case tulip_ornament_ key to the camelCase key that the parameters
        /// component writes; for example, tulip_ornament_leaf_y_top_z becomes leafYTopZ. Only keys
        /// present in obj are copied, and each value gets the same type conversion as the matching
        /// typed output. Being internal static, it can be called from elsewhere in the assembly
        /// with any JObject.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // A new dictionary on every call, so the returned object is not shared between
            // solutions or callers.
            var dict = new Dictionary<string, object>();
            // Text settings keep their string form; type and placement are copied as given, with
            // no check against the NONE/UNION/LEAF or AXISX/AXISY/BOTH values.
            if (obj["tulip_ornament_type"] != null) dict["type"] = obj.Value<string>("tulip_ornament_type");
            if (obj["tulip_ornament_placement"] != null) dict["placement"] = obj.Value<string>("tulip_ornament_placement");
            if (obj["tulip_ornament_diameter"] != null) dict["diameter"] = obj.Value<double>("tulip_ornament_diameter");
            if (obj["tulip_ornament_attach_param"] != null) dict["attachParam"] = obj.Value<double>("tulip_ornament_attach_param");
            if (obj["tulip_ornament_arch_height"] != null) dict["archHeight"] = obj.Value<double>("tulip_ornament_arch_height");
            if (obj["tulip_ornament_tip_inside"] != null) dict["tipInside"] = obj.Value<double>("tulip_ornament_tip_inside");
            if (obj["tulip_ornament_length"] != null) dict["length"] = obj.Value<double>("tulip_ornament_length");
            if (obj["tulip_ornament_top_bottom_width"] != null) dict["topBottomWidth"] = obj.Value<double>("tulip_ornament_top_bottom_width");
            if (obj["tulip_ornament_opening"] != null) dict["opening"] = obj.Value<double>("tulip_ornament_opening");
            if (obj["tulip_ornament_top_gem_inside"] != null) dict["topGemInside"] = obj.Value<double>("tulip_ornament_top_gem_inside");
            if (obj["tulip_ornament_middle_inside"] != null) dict["middleInside"] = obj.Value<double>("tulip_ornament_middle_inside");
            if (obj["tulip_ornament_bottom_gem_inside"] != null) dict["bottomGemInside"] = obj.Value<double>("tulip_ornament_bottom_gem_inside");
            if (obj["tulip_ornament_curvature_position"] != null) dict["curvaturePosition"] = obj.Value<double>("tulip_ornament_curvature_position");
            if (obj["tulip_ornament_smooth"] != null) dict["smooth"] = obj.Value<double>("tulip_ornament_smooth");
            if (obj["tulip_ornament_move_in_z"] != null) dict["moveInZ"] = obj.Value<double>("tulip_ornament_move_in_z");
            if (obj["tulip_ornament_top_z"] != null) dict["topZ"] = obj.Value<double>("tulip_ornament_top_z");
            if (obj["tulip_ornament_bottom_z"] != null) dict["bottomZ"] = obj.Value<double>("tulip_ornament_bottom_z");
            // The bool conversion matches output 17, so a true stored here reaches the
            // parameters-style dictionary as "leafPerAxis" = true.
            if (obj["tulip_ornament_leaf_per_axis"] != null) dict["leafPerAxis"] = obj.Value<bool>("tulip_ornament_leaf_per_axis");
            if (obj["tulip_ornament_leaf_y_length"] != null) dict["leafYLength"] = obj.Value<double>("tulip_ornament_leaf_y_length");
            if (obj["tulip_ornament_leaf_y_top_bottom_width"] != null) dict["leafYTopBottomWidth"] = obj.Value<double>("tulip_ornament_leaf_y_top_bottom_width");
            if (obj["tulip_ornament_leaf_y_opening"] != null) dict["leafYOpening"] = obj.Value<double>("tulip_ornament_leaf_y_opening");
            if (obj["tulip_ornament_leaf_y_top_gem_inside"] != null) dict["leafYTopGemInside"] = obj.Value<double>("tulip_ornament_leaf_y_top_gem_inside");
            if (obj["tulip_ornament_leaf_y_middle_inside"] != null) dict["leafYMiddleInside"] = obj.Value<double>("tulip_ornament_leaf_y_middle_inside");
            if (obj["tulip_ornament_leaf_y_bottom_gem_inside"] != null) dict["leafYBottomGemInside"] = obj.Value<double>("tulip_ornament_leaf_y_bottom_gem_inside");
            if (obj["tulip_ornament_leaf_y_curvature_position"] != null) dict["leafYCurvaturePosition"] = obj.Value<double>("tulip_ornament_leaf_y_curvature_position");
            if (obj["tulip_ornament_leaf_y_smooth"] != null) dict["leafYSmooth"] = obj.Value<double>("tulip_ornament_leaf_y_smooth");
            if (obj["tulip_ornament_leaf_y_move_in_z"] != null) dict["leafYMoveInZ"] = obj.Value<double>("tulip_ornament_leaf_y_move_in_z");
            if (obj["tulip_ornament_leaf_y_top_z"] != null) dict["leafYTopZ"] = obj.Value<double>("tulip_ornament_leaf_y_top_z");
            if (obj["tulip_ornament_leaf_y_bottom_z"] != null) dict["leafYBottomZ"] = obj.Value<double>("tulip_ornament_leaf_y_bottom_z");
            // Returns an empty dictionary when obj has none of the tulip_ornament_ keys, for
            // example when the input was not a dictionary.
            return dict;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar; it stays available through search
        /// and in definitions that already contain it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Resources.GEMSETING_TULIP;

        /// <summary>
        /// Grasshopper stores this GUID in saved definitions to find the component, so changing it
        /// breaks every existing file that uses the reader.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b1c2d3e4-0005-4b05-9e05-200000000005");
    }
}
