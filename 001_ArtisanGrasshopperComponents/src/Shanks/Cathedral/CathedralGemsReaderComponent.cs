/*
 * Turns a cathedral parameter record, given as JSON text, into Grasshopper outputs: one output per
 * gem setting, a camelCase dictionary of the same settings for the Connector output, and a second
 * dictionary for the bridge accent gems. SolveInstance parses the text once into a JObject. It
 * hands that same object to BuildConnector and BuildBridgeConnector, so the individual outputs and
 * both dictionaries come from the same record in the same solve. Outputs are addressed by
 * position, so the order in RegisterOutputParams and the index arithmetic in SolveInstance must
 * stay in step. Keys missing from the record leave their output empty or their dictionary entry
 * absent, except for a few fields that get defaults.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// Grasshopper component with a single text input and forty-seven outputs, whose indices 0 to
    /// 46 are fixed by the order they are registered in.
    /// </summary>
    public class CathedralGemsReaderComponent : GH_Component
    {
        /// <summary>
        /// Registers under category Readers, subcategory Shanks, with the display name, nickname
        /// and description users see on the canvas.
        /// </summary>
        public CathedralGemsReaderComponent()
            : base("Cathedral Gems Reader", "CathedralGems",
                  "Reads cathedral gems parameters from a Cathedral dictionary.",
                  "Readers", "Shanks")
        { }

        /// <summary>
        /// The single input is named Cathedral, and SolveInstance fetches it by that same name, so
        /// renaming the parameter requires changing that lookup too.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Cathedral", "Cathedral",
                "Cathedral parameters JSON dictionary.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registration order here defines every index SolveInstance writes to; adding, removing or
        /// moving an output shifts the indices after it.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Index 0. Outputs 0 to 39 are filled by the sequential counter j in SolveInstance, so
            // any output added among them must match the position that counter reaches.
            pManager.AddBooleanParameter("Enable", "Enable", "Gems enable.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Gems angle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gems gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Gems min distance.", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gems gem shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gems gem vertical.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Gems inner width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Gems inner depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Gems bright cut.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Gems margin.", GH_ParamAccess.item);
            // Index 10; along with Enable at 0, the only individual output that still gets a value
            // when the record lacks its key.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Gems setting mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Gem Inside", "Prong Gem Inside", "Gems prong gem inside.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Gems prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Gems prong height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Gems prong extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Gems prong automatic diameter.", GH_ParamAccess.item);
            // Index 16. Filled only from the record key, while the Connector dictionary derives
            // cuttersEnable from Setting Mode when the key is absent, so this output can be empty
            // while the dictionary holds true or false.
            pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Gems cutters enable.", GH_ParamAccess.item);
            // Index 17; SolveInstance steps over this slot, so it is always empty, and
            // BuildConnector builds no matching entry.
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
            // Index 28; skipped in the same way as Cutters Mode and always empty.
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
            // Index 39, the last output filled by the sequential counter.
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Gems drill allow intersection.", GH_ParamAccess.item);
            // Index 40, which receives the BuildConnector dictionary; a generic parameter because
            // the value is a Dictionary<string, object> rather than a Grasshopper primitive.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to Params component.", GH_ParamAccess.item);
            // Indices 41 to 45 are written as i to i + 4 in SolveInstance, not through the
            // sequential counter.
            pManager.AddTextParameter("Distribution", "Distribution", "Gems distribution: ANGLE or COUNT.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Gems number per side (COUNT distribution).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel",
                "SHARED and SCALLOPED: the channel under the stones is dropped.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Auto Prong Distance", "Auto Prong Distance",
                "SHARED: the prongs sit on the channel edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Distance", "Prong Distance",
                "SHARED, Auto Prong Distance off: distance between the two prongs of a shared pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
            // Index 46, the last output; SolveInstance writes it only when the output list
            // actually reaches this index.
            pManager.AddGenericParameter("Bridge Gems", "Bridge Gems",
                "The accent gems of the bridge as a gems dictionary, for the Bridge Gems input of the Cathedral component. Disabled when the record has none.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Runs once per solve: reads the text, parses it, then writes outputs by index. When
        /// parsing fails, an error message is added and the solve returns before any output is set.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check returns false, the solve ends here with every output empty.
            if (!ArtisanLicense.Require(this)) return;
            string json = null;
            // The return value is ignored; with nothing connected, json stays null and the empty
            // object below is used.
            DA.GetData("Cathedral", ref json);

            // Starting from an empty object makes blank input behave like a record with no keys.
            // Enable is then true and Setting Mode is SCALLOPED. Connector holds only enable,
            // typeProng and cuttersEnable, all at their defaults, and Bridge Gems holds only
            // enable = false.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(json))
            {
                // Only JObject.Parse is guarded; the Value<T> conversions further down run outside
                // this try.
                try { obj = JObject.Parse(json); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message); return; }
            }

            // outputs 0..39 individuales
            int j = 0;
            // j advances on every line whether or not the key exists, so a missing key leaves its
            // output empty without shifting later outputs. Enable alone defaults to true here.
            DA.SetData(j++, obj["cathedral_gems_enable"] != null ? obj.Value<bool>("cathedral_gems_enable") : true);
            // Numbers are read with Value<double>, so an integer stored in the JSON, such as 2,
            // comes out as 2.0.
            if (obj["cathedral_gems_angle"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_angle")); j++;
            // Gem Size reads the key gem_size_initial; the bridge dictionary reads gem_size
            // instead.
            if (obj["cathedral_gems_gem_size_initial"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_gem_size_initial")); j++;
            if (obj["cathedral_gems_min_distance"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_min_distance")); j++;
            if (obj["cathedral_gems_gem_shape"] != null) DA.SetData(j, obj.Value<string>("cathedral_gems_gem_shape")); j++;
            if (obj["cathedral_gems_gem_vertical"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_gem_vertical")); j++;
            if (obj["cathedral_gems_inner_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_inner_width")); j++;
            if (obj["cathedral_gems_inner_depth"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_inner_depth")); j++;
            if (obj["cathedral_gems_bright_cut"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_bright_cut")); j++;
            if (obj["cathedral_gems_margin"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_margin")); j++;
            // Setting Mode defaults to SCALLOPED, the same default BuildConnector gives typeProng.
            DA.SetData(j++, obj["cathedral_gems_setting_mode"] != null ? obj.Value<string>("cathedral_gems_setting_mode") : "SCALLOPED");
            if (obj["cathedral_gems_prong_gem_inside"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_prong_gem_inside")); j++;
            if (obj["cathedral_gems_prong_diameter"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_prong_diameter")); j++;
            if (obj["cathedral_gems_prong_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_prong_height")); j++;
            if (obj["cathedral_gems_prong_extension_for_mfg"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_prong_extension_for_mfg")); j++;
            if (obj["cathedral_gems_prong_automatic_diameter"] != null) DA.SetData(j, obj.Value<bool>("cathedral_gems_prong_automatic_diameter")); j++;
            // After this line j is 17, the Cutters Mode slot, which the bare increment that
            // follows steps over to reach 18.
            if (obj["cathedral_gems_cutters_enable"] != null) DA.SetData(j, obj.Value<bool>("cathedral_gems_cutters_enable")); j++;
            // CUTTERS MODE: el slot de salida queda sin valor.
            j++;
            if (obj["cathedral_gems_cutters_start_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_start_height")); j++;
            if (obj["cathedral_gems_cutters_start_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_start_width")); j++;
            if (obj["cathedral_gems_cutters_end_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_end_height")); j++;
            if (obj["cathedral_gems_cutters_end_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_end_width")); j++;
            if (obj["cathedral_gems_cutters_shape"] != null) DA.SetData(j, obj.Value<string>("cathedral_gems_cutters_shape")); j++;
            if (obj["cathedral_gems_cutters_length"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_length")); j++;
            if (obj["cathedral_gems_cutters_move_in_z"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_move_in_z")); j++;
            if (obj["cathedral_gems_cutters_move_middle_in_z"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_move_middle_in_z")); j++;
            if (obj["cathedral_gems_cutters_shape_scale"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_cutters_shape_scale")); j++;
            // After this line j is 28, the VCutters Mode slot, skipped by the next increment.
            if (obj["cathedral_gems_vcutters_enable"] != null) DA.SetData(j, obj.Value<bool>("cathedral_gems_vcutters_enable")); j++;
            // VCUTTERS MODE: el slot de salida queda sin valor.
            j++;
            if (obj["cathedral_gems_vcutters_start_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_start_height")); j++;
            if (obj["cathedral_gems_vcutters_start_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_start_width")); j++;
            if (obj["cathedral_gems_vcutters_end_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_end_height")); j++;
            if (obj["cathedral_gems_vcutters_end_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_end_width")); j++;
            if (obj["cathedral_gems_vcutters_length"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_length")); j++;
            if (obj["cathedral_gems_vcutters_move_in_z"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_vcutters_move_in_z")); j++;
            if (obj["cathedral_gems_drill_enable"] != null) DA.SetData(j, obj.Value<bool>("cathedral_gems_drill_enable")); j++;
            if (obj["cathedral_gems_drill_shape"] != null) DA.SetData(j, obj.Value<string>("cathedral_gems_drill_shape")); j++;
            if (obj["cathedral_gems_drill_width"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_drill_width")); j++;
            if (obj["cathedral_gems_drill_height"] != null) DA.SetData(j, obj.Value<double>("cathedral_gems_drill_height")); j++;
            // After this increment j is exactly 40, which the code below relies on both for the
            // Connector index and for computing i.
            if (obj["cathedral_gems_drill_allow_intersection"] != null) DA.SetData(j, obj.Value<bool>("cathedral_gems_drill_allow_intersection")); j++;

            // Output 40 (Connector) was skipped by the sequential pass, so j is 40 here and i is
            // 41. Distribution, Number of gems, Remove Channel, Auto Prong Distance and Prong
            // Distance therefore land on outputs 41 to 45, matching their registration order
            // after Connector.
            int i = j + 1;
            // Distribution is copied as found, with no check against ANGLE or COUNT.
            if (obj["cathedral_gems_mode"] != null) DA.SetData(i, obj.Value<string>("cathedral_gems_mode"));
            // Number of gems is read with Value<int> and is written whether or not Distribution is
            // COUNT.
            if (obj["cathedral_gems_count"] != null) DA.SetData(i + 1, obj.Value<int>("cathedral_gems_count"));
            if (obj["cathedral_gems_remove_channel"] != null) DA.SetData(i + 2, obj.Value<bool>("cathedral_gems_remove_channel"));
            if (obj["cathedral_gems_prong_automatic_distance"] != null) DA.SetData(i + 3, obj.Value<bool>("cathedral_gems_prong_automatic_distance"));
            if (obj["cathedral_gems_prong_distance"] != null) DA.SetData(i + 4, obj.Value<double>("cathedral_gems_prong_distance"));
            // Connector sits at j, which is 40, directly after the forty individual outputs (0
            // to 39, since j ends at 40 after Drill Allow Intersection).
            // Inserting or removing any output above shifts every index from here on.
            DA.SetData(j, BuildConnector(obj, this));
            // Bridge Gems is index i + 5, which is 46. The count check lets the component still
            // solve when its output list has fewer entries than registered here, for example after
            // being restored through ReaderIO.Read.
            if (this.Params.Output.Count > i + 5)
                DA.SetData(i + 5, BuildBridgeConnector(obj));
        }

        // Bridge gems as a normalized gems dictionary, for the Cathedral component's Bridge Gems input.

        internal static Dictionary<string, object> BuildBridgeConnector(JObject obj, string p = "cathedral_bridge_gems_")
        {
            // Reads keys as p plus a snake_case suffix and stores them under the camelCase names
            // BuildConnector also uses. The prefix parameter lets the same mapping run on another
            // key group.
            var connector = new Dictionary<string, object>();
            // enable is false unless the key exists and is true, while BuildConnector defaults the
            // same entry to true, so a record without bridge gems yields a disabled dictionary.
            connector["enable"] = obj[p + "enable"] != null && obj.Value<bool>(p + "enable");
            // No angle and no cutter or vcutter dimensions are read for bridge gems; the only
            // distribution fields are mode and count.
            AddString("mode", "mode");
            if (obj[p + "count"] != null) connector["count"] = obj.Value<int>(p + "count");
            // Reads gem_size, whereas the main gems read gem_size_initial.
            AddDouble("gem_size", "gemSize");
            AddDouble("min_distance", "minDistance");
            AddString("gem_shape", "gemShape");
            AddDouble("gem_vertical", "vertical");
            AddDouble("inner_width", "innerWidth");
            // inner_depth is stored as innerHeight, matching BuildConnector.
            AddDouble("inner_depth", "innerHeight");
            AddDouble("bright_cut", "brightCut");
            AddDouble("margin", "margin");
            // setting_mode gets no default here, so typeProng is absent when the record lacks it.
            AddString("setting_mode", "typeProng");
            AddBool("remove_channel", "enableScallopRemoveChannel");
            AddDouble("prong_gem_inside", "gemInside");
            AddDouble("prong_diameter", "prongDiameter");
            AddDouble("prong_height", "prongHeight");
            AddDouble("prong_extension_for_mfg", "extensionForManufacturing");
            AddBool("prong_automatic_diameter", "automaticProngDiameter");
            AddBool("prong_automatic_distance", "automaticProngDistance");
            AddDouble("prong_distance", "prongDistance");
            AddBool("drill_enable", "drillEnable");
            AddString("drill_shape", "drillShape");
            AddDouble("drill_width", "drillWidth");
            AddDouble("drill_height", "drillHeight");
            AddBool("drill_allow_intersection", "drillAllowIntersection");
            // cuttersEnable is never read from the record here. It exists only when typeProng does
            // and is true when the trimmed value equals SCALLOPED in any letter case, so "
            // scalloped " gives true and "SHARED" gives false.
            if (connector.ContainsKey("typeProng"))
                connector["cuttersEnable"] = string.Equals(Convert.ToString(connector["typeProng"])?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
            return connector;

            // Local functions capture obj, p and connector; C# allows them after the return
            // statement. Each adds its entry only when the key is present.
            void AddDouble(string key, string name) { if (obj[p + key] != null) connector[name] = obj.Value<double>(p + key); }
            void AddBool(string key, string name) { if (obj[p + key] != null) connector[name] = obj.Value<bool>(p + key); }
            void AddString(string key, string name) { if (obj[p + key] != null) connector[name] = obj.Value<string>(p + key); }
        }

        /// <summary>
        /// Maps each cathedral_gems_ key to a camelCase entry and omits entries whose key is
        /// absent, so a consumer must treat a missing entry as unset. Only enable, typeProng and
        /// cuttersEnable are always present.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();

            // Same default as output 0, so an empty record still produces an enabled dictionary.
            connector["enable"] = obj["cathedral_gems_enable"] != null ? obj.Value<bool>("cathedral_gems_enable") : true;
            if (obj["cathedral_gems_angle"] != null) connector["angle"] = obj.Value<double>("cathedral_gems_angle");
            if (obj["cathedral_gems_gem_size_initial"] != null) connector["gemSize"] = obj.Value<double>("cathedral_gems_gem_size_initial");
            if (obj["cathedral_gems_min_distance"] != null) connector["minDistance"] = obj.Value<double>("cathedral_gems_min_distance");
            if (obj["cathedral_gems_gem_shape"] != null) connector["gemShape"] = obj.Value<string>("cathedral_gems_gem_shape");
            // gem_vertical is stored as vertical.
            if (obj["cathedral_gems_gem_vertical"] != null) connector["vertical"] = obj.Value<double>("cathedral_gems_gem_vertical");
            if (obj["cathedral_gems_inner_width"] != null) connector["innerWidth"] = obj.Value<double>("cathedral_gems_inner_width");
            // inner_depth is stored as innerHeight, though the matching individual output is named
            // Inner Depth.
            if (obj["cathedral_gems_inner_depth"] != null) connector["innerHeight"] = obj.Value<double>("cathedral_gems_inner_depth");
            if (obj["cathedral_gems_bright_cut"] != null) connector["brightCut"] = obj.Value<double>("cathedral_gems_bright_cut");
            if (obj["cathedral_gems_margin"] != null) connector["margin"] = obj.Value<double>("cathedral_gems_margin");
            // typeProng must be set before the cuttersEnable fallback below reads it. With neither
            // setting_mode nor cutters_enable in the record, typeProng is SCALLOPED and
            // cuttersEnable becomes true.
            connector["typeProng"] = obj["cathedral_gems_setting_mode"] != null ? obj.Value<string>("cathedral_gems_setting_mode") : "SCALLOPED";
            if (obj["cathedral_gems_prong_gem_inside"] != null) connector["gemInside"] = obj.Value<double>("cathedral_gems_prong_gem_inside");
            if (obj["cathedral_gems_prong_diameter"] != null) connector["prongDiameter"] = obj.Value<double>("cathedral_gems_prong_diameter");
            if (obj["cathedral_gems_prong_height"] != null) connector["prongHeight"] = obj.Value<double>("cathedral_gems_prong_height");
            if (obj["cathedral_gems_prong_extension_for_mfg"] != null) connector["extensionForManufacturing"] = obj.Value<double>("cathedral_gems_prong_extension_for_mfg");
            if (obj["cathedral_gems_prong_automatic_diameter"] != null) connector["automaticProngDiameter"] = obj.Value<bool>("cathedral_gems_prong_automatic_diameter");
            // cuttersEnable: sin valor en el JSON se deriva de typeProng (SCALLOPED)
            if (obj["cathedral_gems_cutters_enable"] != null)
                connector["cuttersEnable"] = obj.Value<bool>("cathedral_gems_cutters_enable");
            else
                connector["cuttersEnable"] = string.Equals(Convert.ToString(connector["typeProng"])?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
            // Cutter entries carry no mode, in line with the Cutters Mode output that is always
            // left empty.
            if (obj["cathedral_gems_cutters_start_height"] != null) connector["cuttersStartHeight"] = obj.Value<double>("cathedral_gems_cutters_start_height");
            if (obj["cathedral_gems_cutters_start_width"] != null) connector["cuttersStartWidth"] = obj.Value<double>("cathedral_gems_cutters_start_width");
            if (obj["cathedral_gems_cutters_end_height"] != null) connector["cuttersEndHeight"] = obj.Value<double>("cathedral_gems_cutters_end_height");
            if (obj["cathedral_gems_cutters_end_width"] != null) connector["cuttersEndWidth"] = obj.Value<double>("cathedral_gems_cutters_end_width");
            if (obj["cathedral_gems_cutters_shape"] != null) connector["cuttersShape"] = obj.Value<string>("cathedral_gems_cutters_shape");
            if (obj["cathedral_gems_cutters_length"] != null) connector["cuttersLength"] = obj.Value<double>("cathedral_gems_cutters_length");
            if (obj["cathedral_gems_cutters_move_in_z"] != null) connector["cuttersMoveInZ"] = obj.Value<double>("cathedral_gems_cutters_move_in_z");
            if (obj["cathedral_gems_cutters_move_middle_in_z"] != null) connector["cuttersMoveMiddleInZ"] = obj.Value<double>("cathedral_gems_cutters_move_middle_in_z");
            if (obj["cathedral_gems_cutters_shape_scale"] != null) connector["cuttersShapeScale"] = obj.Value<double>("cathedral_gems_cutters_shape_scale");
            // vCuttersEnable has no fallback; unlike cuttersEnable it is absent when the record
            // lacks the key.
            if (obj["cathedral_gems_vcutters_enable"] != null) connector["vCuttersEnable"] = obj.Value<bool>("cathedral_gems_vcutters_enable");
            if (obj["cathedral_gems_vcutters_start_height"] != null) connector["vCuttersStartHeight"] = obj.Value<double>("cathedral_gems_vcutters_start_height");
            if (obj["cathedral_gems_vcutters_start_width"] != null) connector["vCuttersStartWidth"] = obj.Value<double>("cathedral_gems_vcutters_start_width");
            if (obj["cathedral_gems_vcutters_end_height"] != null) connector["vCuttersEndHeight"] = obj.Value<double>("cathedral_gems_vcutters_end_height");
            if (obj["cathedral_gems_vcutters_end_width"] != null) connector["vCuttersEndWidth"] = obj.Value<double>("cathedral_gems_vcutters_end_width");
            if (obj["cathedral_gems_vcutters_length"] != null) connector["vCuttersLength"] = obj.Value<double>("cathedral_gems_vcutters_length");
            if (obj["cathedral_gems_vcutters_move_in_z"] != null) connector["vCuttersMoveInZ"] = obj.Value<double>("cathedral_gems_vcutters_move_in_z");
            if (obj["cathedral_gems_drill_enable"] != null) connector["drillEnable"] = obj.Value<bool>("cathedral_gems_drill_enable");
            if (obj["cathedral_gems_drill_shape"] != null) connector["drillShape"] = obj.Value<string>("cathedral_gems_drill_shape");
            if (obj["cathedral_gems_drill_width"] != null) connector["drillWidth"] = obj.Value<double>("cathedral_gems_drill_width");
            if (obj["cathedral_gems_drill_height"] != null) connector["drillHeight"] = obj.Value<double>("cathedral_gems_drill_height");
            if (obj["cathedral_gems_drill_allow_intersection"] != null) connector["drillAllowIntersection"] = obj.Value<bool>("cathedral_gems_drill_allow_intersection");
            // mode y count
            if (obj["cathedral_gems_mode"] != null) connector["mode"] = obj.Value<string>("cathedral_gems_mode");
            // count is stored as an int and copied as found; nothing here ties it to the mode
            // value.
            if (obj["cathedral_gems_count"] != null) connector["count"] = obj.Value<int>("cathedral_gems_count");
            // remove_channel becomes enableScallopRemoveChannel and prong_automatic_distance
            // becomes automaticProngDistance, the same names BuildBridgeConnector produces.
            if (obj["cathedral_gems_remove_channel"] != null) connector["enableScallopRemoveChannel"] = obj.Value<bool>("cathedral_gems_remove_channel");
            if (obj["cathedral_gems_prong_automatic_distance"] != null) connector["automaticProngDistance"] = obj.Value<bool>("cathedral_gems_prong_automatic_distance");
            if (obj["cathedral_gems_prong_distance"] != null) connector["prongDistance"] = obj.Value<double>("cathedral_gems_prong_distance");
            return connector;
        }

        /// <summary>
        /// hidden keeps the component off the ribbon panels; instances already placed in a document
        /// still load and solve.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.CATHEDRAL_GEMS;

        /// <summary>
        /// Grasshopper identifies saved components by this Guid, so changing it stops existing
        /// documents from matching their stored instances to this class.
        /// </summary>
        public override Guid ComponentGuid => new Guid("f2a3b4c5-6d7e-8f90-0112-233445566778");

        /// <summary>
        /// Deserialization is routed through the shared ReaderIO.Read routine, which is handed this
        /// component, the reader and base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }
}
