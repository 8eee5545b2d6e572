/*
 * Turns one JSON text holding a Classic record into separate Grasshopper outputs for its gems
 * settings, plus one dictionary output meant for a Params component. SolveInstance parses the
 * input once into a JObject. For every classic_gems_* key it finds, it writes the converted value
 * to an output at a fixed integer index. It then hands the same JObject to BuildConnector.
 * BuildConnector reads the same keys again and renames them for the connector, deriving a few
 * entries instead of copying them. The two methods share nothing but the JObject passed between
 * them, so BuildConnector can also be called on any parsed object.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    /// <summary>
    /// Grasshopper component with one text input and fifty-nine item outputs; it declares no
    /// fields, so each solve depends only on the current input item.
    /// </summary>
    public class ClassicGemsReaderComponent : GH_Component
    {
        /// <summary>
        /// Registers the component with name "Classic Gems Reader", nickname "ClassicGems",
        /// category "Readers" and subcategory "Shanks".
        /// </summary>
        public ClassicGemsReaderComponent() : base("Classic Gems Reader", "ClassicGems", "Reads classic gems parameters from a Classic dictionary.", "Readers", "Shanks")
        {
        }

        /// <summary>
        /// Only one input is registered; SolveInstance reads it as index 0.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access, so SolveInstance runs once per JSON text arriving on this input; empty
            // or whitespace text is treated as an empty object rather than an error.
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Outputs are indexed by registration order, from 0 at Enabled to 58 at Split Run At Top,
        /// and SolveInstance writes to them by those bare integers. Inserting, removing or
        /// reordering a line here shifts every later index, so each change must be matched there,
        /// and existing wires in saved definitions follow the position.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "Enabled", "Gems enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gems gem shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gems gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Gems angle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Gems min distance.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vertical", "Gems gem vertical.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Gems bright cut.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Gems inner depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Gems inner width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Gems margin.", GH_ParamAccess.item);
            // The setting mode text is passed out unchanged at index 10; BuildConnector also tests
            // it to derive the connector's cuttersEnable flag.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Gems setting mode: FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Gems prong height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Move Z", "Prong Move Z", "Gems prong move in Z.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension Mfg", "Extension Mfg", "Gems prong extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gems prong gem inside.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Auto Prong Diameter", "Auto Prong Diameter", "Gems prong automatic diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Gems prong diameter.", GH_ParamAccess.item);
            pManager.AddTextParameter("Cutters Mode", "Cutters Mode", "Gems cutters mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Gems cutters start height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Gems cutters start width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Gems cutters end height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Gems cutters end width.", GH_ParamAccess.item);
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Gems cutters shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Gems cutters length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Gems cutters move in Z.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Gems cutters move middle in Z.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Gems cutters shape scale.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "Gems vcutters enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("VCutters Mode", "VCutters Mode", "Gems vcutters mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "Gems vcutters start height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "Gems vcutters start width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "Gems vcutters end height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "Gems vcutters end width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "Gems vcutters length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "Gems vcutters move in Z.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Gems drill enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Gems drill shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Gems drill width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Gems drill height.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Gems drill allow intersection.", GH_ParamAccess.item);
            // Index 40. Unlike the outputs around it, this one is written on every solve that gets
            // past parsing, even when the JSON has none of the keys, in which case it carries an
            // empty dictionary.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            // Indices 41 to 58 follow the Connector output. Distribution is filled from the
            // classic_gems_mode key.
            pManager.AddTextParameter("Distribution", "Distribution", "Gems distribution: ANGLE or COUNT.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Gems number (COUNT distribution).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: the channel under the stones is dropped.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Auto Prong Distance", "Auto Prong Distance", "SHARED: the prongs sit on the channel edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
            // Index 45. It is copied straight from classic_gems_prong_distance, with no check
            // against the Auto Prong Distance value.
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "SHARED, Auto Prong Distance off: distance between the two prongs of a shared pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
            // Index 46 is written only when classic_gems_cutters_enable is present. In the
            // connector, that same key overrides the value derived from the setting mode.
            pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Gems cutters enable, as the record says (the Params component derives it from the setting mode when absent).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Show Drill Cutters", "Show Drill Cutters", "Gems drill cutters shown.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Top", "Drill Cutter Height Top", "Drill cutter height above the table.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Crown", "Drill Cutter Height Crown", "Drill cutter crown height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Girdle", "Drill Cutter Height Girdle", "Drill cutter girdle height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Pavilion", "Drill Cutter Height Pavilion", "Drill cutter pavilion height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Drill", "Drill Cutter Height Drill", "Drill cutter drill height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Top", "Drill Cutter Size Top", "Drill cutter top size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Drill", "Drill Cutter Size Drill", "Drill cutter drill size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Bottom", "Drill Cutter Size Bottom", "Drill cutter bottom size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Gem Inside", "Drill Cutter Gem Inside", "Drill cutter gem inside.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Drill Cutter Type", "Drill Cutter Type", "Drill cutter drill type.", GH_ParamAccess.item);
            // Index 58 is the last output; appending new outputs after it keeps all existing
            // indices in place.
            pManager.AddBooleanParameter("Split Run At Top", "Split Run At Top", "Closed band: the gem run opens at the top, so Margin is measured from the top centre down each side.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Checks the license, parses the text, writes each output whose key is present and then
        /// the connector. Outputs whose key is missing get no data for this item rather than a
        /// default value.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check ends the solve before any output is written, the connector
            // included.
            if (!ArtisanLicense.Require(this)) return;

            // Stays null when no text arrives, which sends the flow past the parse into the
            // empty-object path below.
            string json = null;
            DA.GetData(0, ref json);

            // Defaults to an empty object, so blank input yields no keyed outputs but still an
            // empty connector dictionary at index 40.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    // JObject.Parse needs a JSON object at the top level; an array or a bare value
                    // throws just as malformed text does and lands in the catch.
                    obj = JObject.Parse(json);
                }
                catch (Exception ex)
                {
                    // The parser's message is shown on the component and the solve ends with no
                    // outputs set, connector included.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Each line tests for the key with the indexer, which returns null only when the key
            // is absent, then converts with Value<T>. The conversion runs outside the try above,
            // so a value that cannot be converted to the output's type is not reported by the
            // parse-error message. Example: {"classic_gems_enable": true} sets output 0 to true,
            // leaves every other keyed output without data, and still fills the connector.
            if (obj["classic_gems_enable"] != null) DA.SetData(0, obj.Value<bool>("classic_gems_enable"));
            if (obj["classic_gems_gem_shape"] != null) DA.SetData(1, obj.Value<string>("classic_gems_gem_shape"));
            if (obj["classic_gems_gem_size"] != null) DA.SetData(2, obj.Value<double>("classic_gems_gem_size"));
            if (obj["classic_gems_angle"] != null) DA.SetData(3, obj.Value<double>("classic_gems_angle"));
            if (obj["classic_gems_min_distance"] != null) DA.SetData(4, obj.Value<double>("classic_gems_min_distance"));
            if (obj["classic_gems_gem_vertical"] != null) DA.SetData(5, obj.Value<double>("classic_gems_gem_vertical"));
            if (obj["classic_gems_bright_cut"] != null) DA.SetData(6, obj.Value<double>("classic_gems_bright_cut"));
            if (obj["classic_gems_inner_depth"] != null) DA.SetData(7, obj.Value<double>("classic_gems_inner_depth"));
            if (obj["classic_gems_inner_width"] != null) DA.SetData(8, obj.Value<double>("classic_gems_inner_width"));
            if (obj["classic_gems_margin"] != null) DA.SetData(9, obj.Value<double>("classic_gems_margin"));
            // The setting mode goes out as written, without trimming or case change; only the
            // connector path normalises it when testing for SCALLOPED.
            if (obj["classic_gems_setting_mode"] != null) DA.SetData(10, obj.Value<string>("classic_gems_setting_mode"));
            if (obj["classic_gems_prong_height"] != null) DA.SetData(11, obj.Value<double>("classic_gems_prong_height"));
            if (obj["classic_gems_prong_move_in_z"] != null) DA.SetData(12, obj.Value<double>("classic_gems_prong_move_in_z"));
            if (obj["classic_gems_prong_extension_for_mfg"] != null) DA.SetData(13, obj.Value<double>("classic_gems_prong_extension_for_mfg"));
            if (obj["classic_gems_prong_gem_inside"] != null) DA.SetData(14, obj.Value<double>("classic_gems_prong_gem_inside"));
            if (obj["classic_gems_prong_automatic_diameter"] != null) DA.SetData(15, obj.Value<bool>("classic_gems_prong_automatic_diameter"));
            if (obj["classic_gems_prong_diameter"] != null) DA.SetData(16, obj.Value<double>("classic_gems_prong_diameter"));
            if (obj["classic_gems_cutters_start_height"] != null) DA.SetData(18, obj.Value<double>("classic_gems_cutters_start_height"));
            if (obj["classic_gems_cutters_start_width"] != null) DA.SetData(19, obj.Value<double>("classic_gems_cutters_start_width"));
            if (obj["classic_gems_cutters_end_height"] != null) DA.SetData(20, obj.Value<double>("classic_gems_cutters_end_height"));
            if (obj["classic_gems_cutters_end_width"] != null) DA.SetData(21, obj.Value<double>("classic_gems_cutters_end_width"));
            if (obj["classic_gems_cutters_shape"] != null) DA.SetData(22, obj.Value<string>("classic_gems_cutters_shape"));
            if (obj["classic_gems_cutters_length"] != null) DA.SetData(23, obj.Value<double>("classic_gems_cutters_length"));
            if (obj["classic_gems_cutters_move_in_z"] != null) DA.SetData(24, obj.Value<double>("classic_gems_cutters_move_in_z"));
            if (obj["classic_gems_cutters_move_middle_in_z"] != null) DA.SetData(25, obj.Value<double>("classic_gems_cutters_move_middle_in_z"));
            if (obj["classic_gems_cutters_shape_scale"] != null) DA.SetData(26, obj.Value<double>("classic_gems_cutters_shape_scale"));
            if (obj["classic_gems_vcutters_enable"] != null) DA.SetData(27, obj.Value<bool>("classic_gems_vcutters_enable"));
            if (obj["classic_gems_vcutters_start_height"] != null) DA.SetData(29, obj.Value<double>("classic_gems_vcutters_start_height"));
            if (obj["classic_gems_vcutters_start_width"] != null) DA.SetData(30, obj.Value<double>("classic_gems_vcutters_start_width"));
            if (obj["classic_gems_vcutters_end_height"] != null) DA.SetData(31, obj.Value<double>("classic_gems_vcutters_end_height"));
            if (obj["classic_gems_vcutters_end_width"] != null) DA.SetData(32, obj.Value<double>("classic_gems_vcutters_end_width"));
            if (obj["classic_gems_vcutters_length"] != null) DA.SetData(33, obj.Value<double>("classic_gems_vcutters_length"));
            if (obj["classic_gems_vcutters_move_in_z"] != null) DA.SetData(34, obj.Value<double>("classic_gems_vcutters_move_in_z"));
            // The drill enable flag and drill shape are output separately here, exactly as stored;
            // the connector folds them into one drillType value instead.
            if (obj["classic_gems_drill_enable"] != null) DA.SetData(35, obj.Value<bool>("classic_gems_drill_enable"));
            if (obj["classic_gems_drill_shape"] != null) DA.SetData(36, obj.Value<string>("classic_gems_drill_shape"));
            if (obj["classic_gems_drill_width"] != null) DA.SetData(37, obj.Value<double>("classic_gems_drill_width"));
            if (obj["classic_gems_drill_height"] != null) DA.SetData(38, obj.Value<double>("classic_gems_drill_height"));
            if (obj["classic_gems_drill_allow_intersection"] != null) DA.SetData(39, obj.Value<bool>("classic_gems_drill_allow_intersection"));
            // The classic_gems_mode key feeds the Distribution output at index 41.
            if (obj["classic_gems_mode"] != null) DA.SetData(41, obj.Value<string>("classic_gems_mode"));
            // Value<int> converts the stored number to an integer for the gem count output at
            // index 42.
            if (obj["classic_gems_count"] != null) DA.SetData(42, obj.Value<int>("classic_gems_count"));
            if (obj["classic_gems_remove_channel"] != null) DA.SetData(43, obj.Value<bool>("classic_gems_remove_channel"));
            if (obj["classic_gems_prong_automatic_distance"] != null) DA.SetData(44, obj.Value<bool>("classic_gems_prong_automatic_distance"));
            if (obj["classic_gems_prong_distance"] != null) DA.SetData(45, obj.Value<double>("classic_gems_prong_distance"));
            if (obj["classic_gems_cutters_enable"] != null) DA.SetData(46, obj.Value<bool>("classic_gems_cutters_enable"));
            if (obj["classic_gems_show_drill_cutters"] != null) DA.SetData(47, obj.Value<bool>("classic_gems_show_drill_cutters"));
            if (obj["classic_gems_drill_cutter_height_top"] != null) DA.SetData(48, obj.Value<double>("classic_gems_drill_cutter_height_top"));
            if (obj["classic_gems_drill_cutter_height_crown"] != null) DA.SetData(49, obj.Value<double>("classic_gems_drill_cutter_height_crown"));
            if (obj["classic_gems_drill_cutter_height_girdle"] != null) DA.SetData(50, obj.Value<double>("classic_gems_drill_cutter_height_girdle"));
            if (obj["classic_gems_drill_cutter_height_pavilion"] != null) DA.SetData(51, obj.Value<double>("classic_gems_drill_cutter_height_pavilion"));
            if (obj["classic_gems_drill_cutter_height_drill"] != null) DA.SetData(52, obj.Value<double>("classic_gems_drill_cutter_height_drill"));
            if (obj["classic_gems_drill_cutter_size_top"] != null) DA.SetData(53, obj.Value<double>("classic_gems_drill_cutter_size_top"));
            if (obj["classic_gems_drill_cutter_size_drill"] != null) DA.SetData(54, obj.Value<double>("classic_gems_drill_cutter_size_drill"));
            if (obj["classic_gems_drill_cutter_size_bottom"] != null) DA.SetData(55, obj.Value<double>("classic_gems_drill_cutter_size_bottom"));
            if (obj["classic_gems_drill_cutter_gem_inside"] != null) DA.SetData(56, obj.Value<double>("classic_gems_drill_cutter_gem_inside"));
            if (obj["classic_gems_drill_cutter_drill_type"] != null) DA.SetData(57, obj.Value<int>("classic_gems_drill_cutter_drill_type"));
            // Last keyed output, index 58, matching the last registered output.
            if (obj["classic_gems_split_run_at_top"] != null) DA.SetData(58, obj.Value<bool>("classic_gems_split_run_at_top"));

            // Written after the keyed outputs and outside any key check, so a parsed record always
            // produces a dictionary at index 40, empty when no classic_gems_* key is present.
            DA.SetData(40, BuildConnector(obj, this));
        }

        /// <summary>
        /// Builds the connector by copying each present classic_gems_* key into a new dictionary
        /// under its connector name, with values already converted to bool, string, double or int.
        /// Absent keys produce no entry, so the dictionary carries only what the record states.
        /// Being internal and static, it lets other code in the assembly build the same dictionary
        /// from a JObject without running a solve.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // A fresh dictionary on each call, so separate solves never share entries.
            var dict = new Dictionary<string, object>();

            // Each entry name differs from its JSON key. These names are what a consumer of the
            // connector reads, so changing one here changes what that consumer finds.
            if (obj["classic_gems_enable"] != null) dict["enable"] = obj.Value<bool>("classic_gems_enable");
            if (obj["classic_gems_gem_shape"] != null) dict["gemShape"] = obj.Value<string>("classic_gems_gem_shape");
            if (obj["classic_gems_gem_size"] != null) dict["gemSize"] = obj.Value<double>("classic_gems_gem_size");
            if (obj["classic_gems_angle"] != null) dict["angle"] = obj.Value<double>("classic_gems_angle");
            if (obj["classic_gems_min_distance"] != null) dict["minDistance"] = obj.Value<double>("classic_gems_min_distance");
            if (obj["classic_gems_gem_vertical"] != null) dict["vertical"] = obj.Value<double>("classic_gems_gem_vertical");
            if (obj["classic_gems_bright_cut"] != null) dict["brightCut"] = obj.Value<double>("classic_gems_bright_cut");
            // The inner depth key is stored under "innerHeight", not under a depth name.
            if (obj["classic_gems_inner_depth"] != null) dict["innerHeight"] = obj.Value<double>("classic_gems_inner_depth");
            if (obj["classic_gems_inner_width"] != null) dict["innerWidth"] = obj.Value<double>("classic_gems_inner_width");
            if (obj["classic_gems_margin"] != null) dict["margin"] = obj.Value<double>("classic_gems_margin");
            // typeProng carries the raw setting mode text, which is null when the key holds a JSON
            // null.
            if (obj["classic_gems_setting_mode"] != null) dict["typeProng"] = obj.Value<string>("classic_gems_setting_mode");
            // Derived flag: true only when the setting mode, trimmed and compared without case,
            // equals SCALLOPED. The null-conditional Trim lets a JSON null value give false
            // instead of throwing. Example: " scalloped" gives true, "SHARED" gives false. An
            // explicit classic_gems_cutters_enable key further down replaces this value, so that
            // line must stay after this one.
            if (obj["classic_gems_setting_mode"] != null) dict["cuttersEnable"] = string.Equals(obj.Value<string>("classic_gems_setting_mode")?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
            if (obj["classic_gems_prong_height"] != null) dict["prongHeight"] = obj.Value<double>("classic_gems_prong_height");
            if (obj["classic_gems_prong_move_in_z"] != null) dict["prongMoveInZ"] = obj.Value<double>("classic_gems_prong_move_in_z");
            if (obj["classic_gems_prong_extension_for_mfg"] != null) dict["extensionForManufacturing"] = obj.Value<double>("classic_gems_prong_extension_for_mfg");
            if (obj["classic_gems_prong_gem_inside"] != null) dict["gemInside"] = obj.Value<double>("classic_gems_prong_gem_inside");
            if (obj["classic_gems_prong_automatic_diameter"] != null) dict["automaticProngDiameter"] = obj.Value<bool>("classic_gems_prong_automatic_diameter");
            if (obj["classic_gems_prong_diameter"] != null) dict["prongDiameter"] = obj.Value<double>("classic_gems_prong_diameter");
            if (obj["classic_gems_cutters_start_height"] != null) dict["cuttersStartHeight"] = obj.Value<double>("classic_gems_cutters_start_height");
            if (obj["classic_gems_cutters_start_width"] != null) dict["cuttersStartWidth"] = obj.Value<double>("classic_gems_cutters_start_width");
            if (obj["classic_gems_cutters_end_height"] != null) dict["cuttersEndHeight"] = obj.Value<double>("classic_gems_cutters_end_height");
            if (obj["classic_gems_cutters_end_width"] != null) dict["cuttersEndWidth"] = obj.Value<double>("classic_gems_cutters_end_width");
            if (obj["classic_gems_cutters_shape"] != null) dict["cuttersShape"] = obj.Value<string>("classic_gems_cutters_shape");
            if (obj["classic_gems_cutters_length"] != null) dict["cuttersLength"] = obj.Value<double>("classic_gems_cutters_length");
            if (obj["classic_gems_cutters_move_in_z"] != null) dict["cuttersMoveInZ"] = obj.Value<double>("classic_gems_cutters_move_in_z");
            if (obj["classic_gems_cutters_move_middle_in_z"] != null) dict["cuttersMoveMiddleInZ"] = obj.Value<double>("classic_gems_cutters_move_middle_in_z");
            if (obj["classic_gems_cutters_shape_scale"] != null) dict["cuttersShapeScale"] = obj.Value<double>("classic_gems_cutters_shape_scale");
            if (obj["classic_gems_vcutters_enable"] != null) dict["vcuttersEnable"] = obj.Value<bool>("classic_gems_vcutters_enable");
            if (obj["classic_gems_vcutters_start_height"] != null) dict["vcuttersStartHeight"] = obj.Value<double>("classic_gems_vcutters_start_height");
            if (obj["classic_gems_vcutters_start_width"] != null) dict["vcuttersStartWidth"] = obj.Value<double>("classic_gems_vcutters_start_width");
            if (obj["classic_gems_vcutters_end_height"] != null) dict["vcuttersEndHeight"] = obj.Value<double>("classic_gems_vcutters_end_height");
            if (obj["classic_gems_vcutters_end_width"] != null) dict["vcuttersEndWidth"] = obj.Value<double>("classic_gems_vcutters_end_width");
            if (obj["classic_gems_vcutters_length"] != null) dict["vcuttersLength"] = obj.Value<double>("classic_gems_vcutters_length");
            if (obj["classic_gems_vcutters_move_in_z"] != null) dict["vcuttersMoveInZ"] = obj.Value<double>("classic_gems_vcutters_move_in_z");
            // drillType is set only when the enable key exists; if that key is absent, drillType
            // is left out even when a drill shape is stored.
            if (obj["classic_gems_drill_enable"] != null)
            {
                bool enableDrill = obj.Value<bool>("classic_gems_drill_enable");
                // A missing shape key falls back to ROUND.
                string drillShape = obj["classic_gems_drill_shape"] != null ? obj.Value<string>("classic_gems_drill_shape") : "ROUND";
                // Example: enable true with no shape key gives "ROUND"; enable false gives "NONE"
                // whatever the shape.
                dict["drillType"] = enableDrill ? drillShape : "NONE";
            }
            if (obj["classic_gems_drill_width"] != null) dict["drillWidth"] = obj.Value<double>("classic_gems_drill_width");
            if (obj["classic_gems_drill_height"] != null) dict["drillHeight"] = obj.Value<double>("classic_gems_drill_height");
            if (obj["classic_gems_drill_allow_intersection"] != null) dict["drillAllowIntersection"] = obj.Value<bool>("classic_gems_drill_allow_intersection");
            // Copied as is under "mode"; the output description names ANGLE or COUNT, but no value
            // check is made here.
            if (obj["classic_gems_mode"] != null)
            {
                dict["mode"] = obj.Value<string>("classic_gems_mode");
            }
            // Converted with Value<int>, the same as the count output.
            if (obj["classic_gems_count"] != null)
            {
                dict["count"] = obj.Value<int>("classic_gems_count");
            }
            if (obj["classic_gems_remove_channel"] != null)
            {
                // The remove-channel key is exposed under the name enableScallopRemoveChannel.
                dict["enableScallopRemoveChannel"] = obj.Value<bool>("classic_gems_remove_channel");
            }
            if (obj["classic_gems_prong_automatic_distance"] != null) dict["automaticProngDistance"] = obj.Value<bool>("classic_gems_prong_automatic_distance");
            if (obj["classic_gems_prong_distance"] != null) dict["prongDistance"] = obj.Value<double>("classic_gems_prong_distance");
            // Runs after the derived value above, so a cutters flag stored in the record
            // overwrites the SCALLOPED test; without that key, the derived value stays. Example:
            // setting mode SCALLOPED with classic_gems_cutters_enable false ends as false.
            if (obj["classic_gems_cutters_enable"] != null) dict["cuttersEnable"] = obj.Value<bool>("classic_gems_cutters_enable");
            if (obj["classic_gems_show_drill_cutters"] != null) dict["showDrillCutters"] = obj.Value<bool>("classic_gems_show_drill_cutters");
            if (obj["classic_gems_drill_cutter_height_top"] != null) dict["drillCutterHeightTop"] = obj.Value<double>("classic_gems_drill_cutter_height_top");
            if (obj["classic_gems_drill_cutter_height_crown"] != null) dict["drillCutterHeightCrown"] = obj.Value<double>("classic_gems_drill_cutter_height_crown");
            if (obj["classic_gems_drill_cutter_height_girdle"] != null) dict["drillCutterHeightGirdle"] = obj.Value<double>("classic_gems_drill_cutter_height_girdle");
            if (obj["classic_gems_drill_cutter_height_pavilion"] != null) dict["drillCutterHeightPavilion"] = obj.Value<double>("classic_gems_drill_cutter_height_pavilion");
            if (obj["classic_gems_drill_cutter_height_drill"] != null) dict["drillCutterHeightDrill"] = obj.Value<double>("classic_gems_drill_cutter_height_drill");
            if (obj["classic_gems_drill_cutter_size_top"] != null) dict["drillCutterSizeTop"] = obj.Value<double>("classic_gems_drill_cutter_size_top");
            if (obj["classic_gems_drill_cutter_size_drill"] != null) dict["drillCutterSizeDrill"] = obj.Value<double>("classic_gems_drill_cutter_size_drill");
            if (obj["classic_gems_drill_cutter_size_bottom"] != null) dict["drillCutterSizeBottom"] = obj.Value<double>("classic_gems_drill_cutter_size_bottom");
            if (obj["classic_gems_drill_cutter_gem_inside"] != null) dict["drillCutterGemInside"] = obj.Value<double>("classic_gems_drill_cutter_gem_inside");
            // The drill cutter type stays an integer, unlike drillType, which holds a shape
            // string.
            if (obj["classic_gems_drill_cutter_drill_type"] != null) dict["drillCutterType"] = obj.Value<int>("classic_gems_drill_cutter_drill_type");
            if (obj["classic_gems_split_run_at_top"] != null) dict["splitRunAtTop"] = obj.Value<bool>("classic_gems_split_run_at_top");

            // SolveInstance places this dictionary on the generic Connector output at index 40.
            return dict;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar while definitions that already
        /// contain it can still load it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// The icon is the CLASSIC_GEMS entry in the project's resources.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLASSIC_GEMS;
        /// <summary>
        /// Grasshopper matches the component in saved definitions by this GUID, so it must not
        /// change for those files to keep finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("aa3ab119-fab6-42e1-a537-906a3236225b");

        /// <summary>
        /// Loading a saved component goes through the shared ReaderIO.Read helper rather than
        /// straight to the base implementation.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // The helper receives the component, the reader and base.Read as a delegate, and its
            // result is returned unchanged.
            return ReaderIO.Read(this, reader, base.Read);
        }

    }
}
