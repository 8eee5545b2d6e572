/*
 * Turns one Advanced Cathedral parameters record, given as JSON text, into separate Grasshopper
 * outputs and into a renamed gems dictionary. SolveInstance parses the text once and writes each
 * present advanced_cathedral_gems_* value to an output chosen by a running index counter. It then
 * builds a Connector dictionary with camel-case keys, adds the distribution, count and
 * remove-channel values to both their outputs and that dictionary, and last publishes a bridge
 * gems dictionary when the output exists. The static BuildConnector builds the same kind of
 * dictionary from an already parsed record, but fills defaults for enable, setting mode and
 * cutters enable. The output order in RegisterOutputParams and the index arithmetic in
 * SolveInstance must stay in step.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.AdvancedCathedral
{
    /// <summary>
    /// One-way reader that takes the advanced cathedral gems values as text (JSON dictionary) and outputs every
    /// standard value. Its Connector output gives the same values back as a dictionary, ready for the Params input
    /// of the Advanced Cathedral component.
    /// </summary>
    public class AdvancedCathedralGemsReaderComponent : GH_Component
    {
        /// <summary>
        /// Registers the component under the Readers category and the Shanks subcategory; the first
        /// two strings are the display name and the nickname Grasshopper shows on the canvas.
        /// </summary>
        public AdvancedCathedralGemsReaderComponent()
            : base("Advanced Cathedral Gems Reader", "AdvCathedralGemsReader",
                "Reads an Advanced Cathedral gems dictionary and outputs its standard values.",
                "Readers", "Shanks") { }

        /// <summary>
        /// Declares exactly one input, which is why SolveInstance reads the JSON text from index 0.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access makes Grasshopper run SolveInstance once per incoming string, so a list
            // of records on this input yields one set of outputs per record.
            pManager.AddTextParameter("Cathedral", "Cathedral", "Cathedral parameters JSON dictionary.", GH_ParamAccess.item);
        }

        /// <summary>
        /// SolveInstance addresses these outputs by position, not by name, so their order matters.
        /// Indices 0 to 39 are the per-value outputs, 40 is Connector, 41 to 43 are Distribution,
        /// Number of gems and Remove Channel, and 44 is Bridge Gems. If you insert or reorder an
        /// output without adjusting the counter and the i + 1 / i + 2 offsets, values land on the
        /// wrong outputs.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Index 0, fed by advanced_cathedral_gems_enable; it stays without data when the
            // record lacks that key.
            pManager.AddBooleanParameter("Enable", "Enable", "Gems enable.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Gems angle.", GH_ParamAccess.item);
            // Index 2, fed by the advanced_cathedral_gems_gem_size_initial key, which appears in
            // Connector as gemSize.
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gems gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Gems min distance.", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gems gem shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gems gem vertical.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Gems inner width.", GH_ParamAccess.item);
            // Index 7, the record's inner_depth value, which Connector renames to innerHeight.
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Gems inner depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Gems bright cut.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Gems margin.", GH_ParamAccess.item);
            // Index 10, the record's setting_mode string, which Connector carries as typeProng.
            // BuildConnector also uses this value to choose the cuttersEnable default.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Gems setting mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Gem Inside", "Prong Gem Inside", "Gems prong gem inside.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Gems prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Gems prong height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Gems prong extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Gems prong automatic diameter.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Gems cutters enable.", GH_ParamAccess.item);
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
            // Index 35; the drill group runs to index 39, the last value that the counter in
            // SolveInstance writes.
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Gems drill enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Gems drill shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Gems drill width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Gems drill height.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Gems drill allow intersection.", GH_ParamAccess.item);
            // Index 40, placed before the three distribution outputs; SolveInstance writes it as i
            // + 1 after the counter stops at 39. A generic parameter is used because the value is
            // a Dictionary<string, object>, not a Grasshopper primitive.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to Params component.", GH_ParamAccess.item);
            // Index 41, reached in SolveInstance as extra = i + 2. Its text is the record's
            // advanced_cathedral_gems_mode value, copied as read with no check against ANGLE or
            // COUNT.
            pManager.AddTextParameter("Distribution", "Distribution", "Gems distribution: ANGLE or COUNT.", GH_ParamAccess.item);
            // Index 42, read with Value<int> and stored in Connector under count.
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Gems number per side (COUNT distribution).", GH_ParamAccess.item);
            // Index 43, copied into Connector as enableScallopRemoveChannel.
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: the channel under the stones is dropped.", GH_ParamAccess.item);
            // Index 44 and the last output. SolveInstance writes it only when the component
            // instance has more than 44 outputs.
            pManager.AddGenericParameter("Bridge Gems", "Bridge Gems", "The accent gems of the bridge as a gems dictionary, for the Bridge Gems input of the Advanced Cathedral component. Disabled when the record has none.", GH_ParamAccess.item);
        }

        /// <summary>
        /// For each input item, the steps run in this order: license gate, parse, the indexed value
        /// outputs, the Connector entries, the three distribution values (set on their outputs and
        /// in Connector), then Connector itself and the bridge dictionary. Each early return
        /// happens before any SetData call, so that iteration produces no output data.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false, the solve stops here, before the input is
            // read.
            if (!ArtisanLicense.Require(this)) return;
            string cathedral = null;
            // A missing input, or text that is empty or only whitespace, ends the solve quietly
            // with no runtime message, unlike a parse failure below.
            if (!DA.GetData(0, ref cathedral) || string.IsNullOrWhiteSpace(cathedral)) return;

            JObject obj;
            // Only parsing sits inside the try. Malformed JSON, or text whose top level is not a
            // JSON object, becomes an error message carrying the parser's text. The Value<T>
            // conversions further down run outside this guard.
            try { obj = JObject.Parse(cathedral); }
            catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message); return; }

            // i tracks the output index and is incremented after every value, even when that
            // value's key is absent. A missing key therefore leaves a gap instead of shifting
            // later values down. Example: with no angle key, index 1 stays empty and gem size
            // still lands at index 2.
            int i = 0;
            // The JObject indexer returns null when the property is absent, so this test checks
            // presence. Value<bool> then converts the token to the type the output expects.
            if (obj["advanced_cathedral_gems_enable"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_enable"));
            i++;
            if (obj["advanced_cathedral_gems_angle"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_angle"));
            i++;
            if (obj["advanced_cathedral_gems_gem_size_initial"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_gem_size_initial"));
            i++;
            if (obj["advanced_cathedral_gems_min_distance"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_min_distance"));
            i++;
            // Strings are passed on exactly as stored in the record; this path does not change
            // case or trim whitespace.
            if (obj["advanced_cathedral_gems_gem_shape"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_gem_shape"));
            i++;
            if (obj["advanced_cathedral_gems_gem_vertical"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_gem_vertical"));
            i++;
            if (obj["advanced_cathedral_gems_inner_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_inner_width"));
            i++;
            if (obj["advanced_cathedral_gems_inner_depth"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_inner_depth"));
            i++;
            if (obj["advanced_cathedral_gems_bright_cut"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_bright_cut"));
            i++;
            if (obj["advanced_cathedral_gems_margin"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_margin"));
            i++;
            if (obj["advanced_cathedral_gems_setting_mode"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_setting_mode"));
            i++;
            if (obj["advanced_cathedral_gems_prong_gem_inside"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_prong_gem_inside"));
            i++;
            if (obj["advanced_cathedral_gems_prong_diameter"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_prong_diameter"));
            i++;
            if (obj["advanced_cathedral_gems_prong_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_prong_height"));
            i++;
            if (obj["advanced_cathedral_gems_prong_extension_for_mfg"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_prong_extension_for_mfg"));
            i++;
            if (obj["advanced_cathedral_gems_prong_automatic_diameter"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_prong_automatic_diameter"));
            i++;
            // Index 16 opens the cutters block of eleven values, which runs through index 26.
            if (obj["advanced_cathedral_gems_cutters_enable"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_cutters_enable"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_mode"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_cutters_mode"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_start_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_start_height"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_start_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_start_width"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_end_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_end_height"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_end_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_end_width"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_shape"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_cutters_shape"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_length"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_length"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_move_in_z"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_move_in_z"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_move_middle_in_z"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_move_middle_in_z"));
            i++;
            if (obj["advanced_cathedral_gems_cutters_shape_scale"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_cutters_shape_scale"));
            i++;
            // Index 27 opens the vcutters block of eight values, 27 to 34. It has no counterpart
            // to the cutters' shape, move-middle and shape-scale entries.
            if (obj["advanced_cathedral_gems_vcutters_enable"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_vcutters_enable"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_mode"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_vcutters_mode"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_start_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_start_height"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_start_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_start_width"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_end_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_end_height"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_end_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_end_width"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_length"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_length"));
            i++;
            if (obj["advanced_cathedral_gems_vcutters_move_in_z"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_vcutters_move_in_z"));
            i++;
            // Index 35 opens the drill block of five values, ending at 39.
            if (obj["advanced_cathedral_gems_drill_enable"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_drill_enable"));
            i++;
            if (obj["advanced_cathedral_gems_drill_shape"] != null) DA.SetData(i, obj.Value<string>("advanced_cathedral_gems_drill_shape"));
            i++;
            if (obj["advanced_cathedral_gems_drill_width"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_drill_width"));
            i++;
            if (obj["advanced_cathedral_gems_drill_height"] != null) DA.SetData(i, obj.Value<double>("advanced_cathedral_gems_drill_height"));
            i++;
            // Index 39, the last counted value. No i++ follows, so i stays 39, and the offsets
            // below are computed from that.
            if (obj["advanced_cathedral_gems_drill_allow_intersection"] != null) DA.SetData(i, obj.Value<bool>("advanced_cathedral_gems_drill_allow_intersection"));

            // Connector is rebuilt from the record, not from the outputs. Unlike BuildConnector,
            // it adds no defaults: an absent key means an absent dictionary entry. It also leaves
            // out the two prong distance keys that BuildConnector copies.
            var connector = new Dictionary<string, object>();
            if (obj["advanced_cathedral_gems_enable"] != null) connector["enable"] = obj.Value<bool>("advanced_cathedral_gems_enable");
            if (obj["advanced_cathedral_gems_angle"] != null) connector["angle"] = obj.Value<double>("advanced_cathedral_gems_angle");
            // Several keys change more than their prefix: gem_size_initial becomes gemSize,
            // gem_vertical becomes vertical, inner_depth becomes innerHeight, setting_mode becomes
            // typeProng, and prong_extension_for_mfg becomes extensionForManufacturing.
            // BuildConnector uses the same mapping.
            if (obj["advanced_cathedral_gems_gem_size_initial"] != null) connector["gemSize"] = obj.Value<double>("advanced_cathedral_gems_gem_size_initial");
            if (obj["advanced_cathedral_gems_min_distance"] != null) connector["minDistance"] = obj.Value<double>("advanced_cathedral_gems_min_distance");
            if (obj["advanced_cathedral_gems_gem_shape"] != null) connector["gemShape"] = obj.Value<string>("advanced_cathedral_gems_gem_shape");
            if (obj["advanced_cathedral_gems_gem_vertical"] != null) connector["vertical"] = obj.Value<double>("advanced_cathedral_gems_gem_vertical");
            if (obj["advanced_cathedral_gems_inner_width"] != null) connector["innerWidth"] = obj.Value<double>("advanced_cathedral_gems_inner_width");
            if (obj["advanced_cathedral_gems_inner_depth"] != null) connector["innerHeight"] = obj.Value<double>("advanced_cathedral_gems_inner_depth");
            if (obj["advanced_cathedral_gems_bright_cut"] != null) connector["brightCut"] = obj.Value<double>("advanced_cathedral_gems_bright_cut");
            if (obj["advanced_cathedral_gems_margin"] != null) connector["margin"] = obj.Value<double>("advanced_cathedral_gems_margin");
            // The Setting Mode output at index 10 carries the same string; only the dictionary
            // calls it typeProng.
            if (obj["advanced_cathedral_gems_setting_mode"] != null) connector["typeProng"] = obj.Value<string>("advanced_cathedral_gems_setting_mode");
            if (obj["advanced_cathedral_gems_prong_gem_inside"] != null) connector["gemInside"] = obj.Value<double>("advanced_cathedral_gems_prong_gem_inside");
            if (obj["advanced_cathedral_gems_prong_diameter"] != null) connector["prongDiameter"] = obj.Value<double>("advanced_cathedral_gems_prong_diameter");
            if (obj["advanced_cathedral_gems_prong_height"] != null) connector["prongHeight"] = obj.Value<double>("advanced_cathedral_gems_prong_height");
            if (obj["advanced_cathedral_gems_prong_extension_for_mfg"] != null) connector["extensionForManufacturing"] = obj.Value<double>("advanced_cathedral_gems_prong_extension_for_mfg");
            if (obj["advanced_cathedral_gems_prong_automatic_diameter"] != null) connector["automaticProngDiameter"] = obj.Value<bool>("advanced_cathedral_gems_prong_automatic_diameter");
            if (obj["advanced_cathedral_gems_cutters_enable"] != null) connector["cuttersEnable"] = obj.Value<bool>("advanced_cathedral_gems_cutters_enable");
            if (obj["advanced_cathedral_gems_cutters_mode"] != null) connector["cuttersMode"] = obj.Value<string>("advanced_cathedral_gems_cutters_mode");
            if (obj["advanced_cathedral_gems_cutters_start_height"] != null) connector["cuttersStartHeight"] = obj.Value<double>("advanced_cathedral_gems_cutters_start_height");
            if (obj["advanced_cathedral_gems_cutters_start_width"] != null) connector["cuttersStartWidth"] = obj.Value<double>("advanced_cathedral_gems_cutters_start_width");
            if (obj["advanced_cathedral_gems_cutters_end_height"] != null) connector["cuttersEndHeight"] = obj.Value<double>("advanced_cathedral_gems_cutters_end_height");
            if (obj["advanced_cathedral_gems_cutters_end_width"] != null) connector["cuttersEndWidth"] = obj.Value<double>("advanced_cathedral_gems_cutters_end_width");
            if (obj["advanced_cathedral_gems_cutters_shape"] != null) connector["cuttersShape"] = obj.Value<string>("advanced_cathedral_gems_cutters_shape");
            if (obj["advanced_cathedral_gems_cutters_length"] != null) connector["cuttersLength"] = obj.Value<double>("advanced_cathedral_gems_cutters_length");
            if (obj["advanced_cathedral_gems_cutters_move_in_z"] != null) connector["cuttersMoveInZ"] = obj.Value<double>("advanced_cathedral_gems_cutters_move_in_z");
            if (obj["advanced_cathedral_gems_cutters_move_middle_in_z"] != null) connector["cuttersMoveMiddleInZ"] = obj.Value<double>("advanced_cathedral_gems_cutters_move_middle_in_z");
            if (obj["advanced_cathedral_gems_cutters_shape_scale"] != null) connector["cuttersShapeScale"] = obj.Value<double>("advanced_cathedral_gems_cutters_shape_scale");
            // The vCutters keys keep a capital C after the v. The dictionary uses the default
            // case-sensitive string comparer, so any lookup must match that casing exactly.
            if (obj["advanced_cathedral_gems_vcutters_enable"] != null) connector["vCuttersEnable"] = obj.Value<bool>("advanced_cathedral_gems_vcutters_enable");
            if (obj["advanced_cathedral_gems_vcutters_mode"] != null) connector["vCuttersMode"] = obj.Value<string>("advanced_cathedral_gems_vcutters_mode");
            if (obj["advanced_cathedral_gems_vcutters_start_height"] != null) connector["vCuttersStartHeight"] = obj.Value<double>("advanced_cathedral_gems_vcutters_start_height");
            if (obj["advanced_cathedral_gems_vcutters_start_width"] != null) connector["vCuttersStartWidth"] = obj.Value<double>("advanced_cathedral_gems_vcutters_start_width");
            if (obj["advanced_cathedral_gems_vcutters_end_height"] != null) connector["vCuttersEndHeight"] = obj.Value<double>("advanced_cathedral_gems_vcutters_end_height");
            if (obj["advanced_cathedral_gems_vcutters_end_width"] != null) connector["vCuttersEndWidth"] = obj.Value<double>("advanced_cathedral_gems_vcutters_end_width");
            if (obj["advanced_cathedral_gems_vcutters_length"] != null) connector["vCuttersLength"] = obj.Value<double>("advanced_cathedral_gems_vcutters_length");
            if (obj["advanced_cathedral_gems_vcutters_move_in_z"] != null) connector["vCuttersMoveInZ"] = obj.Value<double>("advanced_cathedral_gems_vcutters_move_in_z");
            if (obj["advanced_cathedral_gems_drill_enable"] != null) connector["drillEnable"] = obj.Value<bool>("advanced_cathedral_gems_drill_enable");
            if (obj["advanced_cathedral_gems_drill_shape"] != null) connector["drillShape"] = obj.Value<string>("advanced_cathedral_gems_drill_shape");
            if (obj["advanced_cathedral_gems_drill_width"] != null) connector["drillWidth"] = obj.Value<double>("advanced_cathedral_gems_drill_width");
            if (obj["advanced_cathedral_gems_drill_height"] != null) connector["drillHeight"] = obj.Value<double>("advanced_cathedral_gems_drill_height");
            if (obj["advanced_cathedral_gems_drill_allow_intersection"] != null) connector["drillAllowIntersection"] = obj.Value<bool>("advanced_cathedral_gems_drill_allow_intersection");
            // extra = 39 + 2 = 41, the Distribution output; extra + 1 = 42 and extra + 2 = 43
            // follow. Connector sits at i + 1 = 40, between the counted values and these.
            int extra = i + 2;
            // Each of these three keys is written to its own output and into Connector in the same
            // branch, so the two always agree on whether the value was present.
            if (obj["advanced_cathedral_gems_mode"] != null) { DA.SetData(extra, obj.Value<string>("advanced_cathedral_gems_mode")); connector["mode"] = obj.Value<string>("advanced_cathedral_gems_mode"); }
            // Value<int> matches the integer parameter registered at index 42.
            if (obj["advanced_cathedral_gems_count"] != null) { DA.SetData(extra + 1, obj.Value<int>("advanced_cathedral_gems_count")); connector["count"] = obj.Value<int>("advanced_cathedral_gems_count"); }
            // The record's remove_channel key is stored in Connector as
            // enableScallopRemoveChannel.
            if (obj["advanced_cathedral_gems_remove_channel"] != null) { DA.SetData(extra + 2, obj.Value<bool>("advanced_cathedral_gems_remove_channel")); connector["enableScallopRemoveChannel"] = obj.Value<bool>("advanced_cathedral_gems_remove_channel"); }
            // Connector is published only after the mode, count and remove-channel entries are
            // added, so output 40 includes them. It is set even when the record holds none of the
            // gem keys, in which case output 40 carries an empty dictionary.
            DA.SetData(i + 1, connector);
            // The bridge accent gems are read from the advanced_cathedral_bridge_gems_* keys. The length guard keeps
            // the component working with saved files that predate this output.
            if (Params.Output.Count > extra + 3)
                DA.SetData(extra + 3, Cathedral.CathedralGemsReaderComponent.BuildBridgeConnector(obj, "advanced_cathedral_bridge_gems_"));
        }

        /// <summary>
        /// The standard gems dictionary built from an Advanced Cathedral parameters record - the one the
        /// Advanced Cathedral component reads from its Gems input. Keys that the record lacks are left out, so the
        /// component applies its own defaults to them - except enable, the setting mode and cutters enable, which
        /// always get a value here.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Writes no outputs. The caller supplies an already parsed JObject and receives a
            // newly created dictionary on every call.
            var connector = new Dictionary<string, object>();
            // An absent enable key yields true, so a record with no gem keys at all still produces
            // a dictionary with gems enabled.
            connector["enable"] = obj["advanced_cathedral_gems_enable"] != null ? obj.Value<bool>("advanced_cathedral_gems_enable") : true;
            if (obj["advanced_cathedral_gems_angle"] != null) connector["angle"] = obj.Value<double>("advanced_cathedral_gems_angle");
            if (obj["advanced_cathedral_gems_gem_size_initial"] != null) connector["gemSize"] = obj.Value<double>("advanced_cathedral_gems_gem_size_initial");
            if (obj["advanced_cathedral_gems_min_distance"] != null) connector["minDistance"] = obj.Value<double>("advanced_cathedral_gems_min_distance");
            if (obj["advanced_cathedral_gems_gem_shape"] != null) connector["gemShape"] = obj.Value<string>("advanced_cathedral_gems_gem_shape");
            if (obj["advanced_cathedral_gems_gem_vertical"] != null) connector["vertical"] = obj.Value<double>("advanced_cathedral_gems_gem_vertical");
            if (obj["advanced_cathedral_gems_inner_width"] != null) connector["innerWidth"] = obj.Value<double>("advanced_cathedral_gems_inner_width");
            if (obj["advanced_cathedral_gems_inner_depth"] != null) connector["innerHeight"] = obj.Value<double>("advanced_cathedral_gems_inner_depth");
            if (obj["advanced_cathedral_gems_bright_cut"] != null) connector["brightCut"] = obj.Value<double>("advanced_cathedral_gems_bright_cut");
            if (obj["advanced_cathedral_gems_margin"] != null) connector["margin"] = obj.Value<double>("advanced_cathedral_gems_margin");
            // Must stay above the cuttersEnable step below, which reads connector["typeProng"] to
            // choose its default. Example: a missing key gives "SCALLOPED", so cuttersEnable is
            // true; "SHARED" gives false; " scalloped " gives true, because the value is trimmed
            // and compared ignoring case.
            connector["typeProng"] = obj["advanced_cathedral_gems_setting_mode"] != null ? obj.Value<string>("advanced_cathedral_gems_setting_mode") : "SCALLOPED";
            if (obj["advanced_cathedral_gems_prong_gem_inside"] != null) connector["gemInside"] = obj.Value<double>("advanced_cathedral_gems_prong_gem_inside");
            if (obj["advanced_cathedral_gems_prong_diameter"] != null) connector["prongDiameter"] = obj.Value<double>("advanced_cathedral_gems_prong_diameter");
            if (obj["advanced_cathedral_gems_prong_height"] != null) connector["prongHeight"] = obj.Value<double>("advanced_cathedral_gems_prong_height");
            if (obj["advanced_cathedral_gems_prong_extension_for_mfg"] != null) connector["extensionForManufacturing"] = obj.Value<double>("advanced_cathedral_gems_prong_extension_for_mfg");
            if (obj["advanced_cathedral_gems_prong_automatic_diameter"] != null) connector["automaticProngDiameter"] = obj.Value<bool>("advanced_cathedral_gems_prong_automatic_diameter");
            // The cuttersEnable default follows the setting mode: scalloped records build cutters,
            // shared/polished records skip them.
            if (obj["advanced_cathedral_gems_cutters_enable"] != null) connector["cuttersEnable"] = obj.Value<bool>("advanced_cathedral_gems_cutters_enable");
            else connector["cuttersEnable"] = string.Equals(Convert.ToString(connector["typeProng"])?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
            // From here on, keys are copied only when present, exactly as in SolveInstance's
            // Connector.
            if (obj["advanced_cathedral_gems_cutters_start_height"] != null) connector["cuttersStartHeight"] = obj.Value<double>("advanced_cathedral_gems_cutters_start_height");
            if (obj["advanced_cathedral_gems_cutters_start_width"] != null) connector["cuttersStartWidth"] = obj.Value<double>("advanced_cathedral_gems_cutters_start_width");
            if (obj["advanced_cathedral_gems_cutters_end_height"] != null) connector["cuttersEndHeight"] = obj.Value<double>("advanced_cathedral_gems_cutters_end_height");
            if (obj["advanced_cathedral_gems_cutters_end_width"] != null) connector["cuttersEndWidth"] = obj.Value<double>("advanced_cathedral_gems_cutters_end_width");
            if (obj["advanced_cathedral_gems_cutters_shape"] != null) connector["cuttersShape"] = obj.Value<string>("advanced_cathedral_gems_cutters_shape");
            if (obj["advanced_cathedral_gems_cutters_length"] != null) connector["cuttersLength"] = obj.Value<double>("advanced_cathedral_gems_cutters_length");
            if (obj["advanced_cathedral_gems_cutters_move_in_z"] != null) connector["cuttersMoveInZ"] = obj.Value<double>("advanced_cathedral_gems_cutters_move_in_z");
            if (obj["advanced_cathedral_gems_cutters_move_middle_in_z"] != null) connector["cuttersMoveMiddleInZ"] = obj.Value<double>("advanced_cathedral_gems_cutters_move_middle_in_z");
            if (obj["advanced_cathedral_gems_cutters_shape_scale"] != null) connector["cuttersShapeScale"] = obj.Value<double>("advanced_cathedral_gems_cutters_shape_scale");
            if (obj["advanced_cathedral_gems_vcutters_enable"] != null) connector["vCuttersEnable"] = obj.Value<bool>("advanced_cathedral_gems_vcutters_enable");
            if (obj["advanced_cathedral_gems_vcutters_mode"] != null) connector["vCuttersMode"] = obj.Value<string>("advanced_cathedral_gems_vcutters_mode");
            if (obj["advanced_cathedral_gems_vcutters_start_height"] != null) connector["vCuttersStartHeight"] = obj.Value<double>("advanced_cathedral_gems_vcutters_start_height");
            if (obj["advanced_cathedral_gems_vcutters_start_width"] != null) connector["vCuttersStartWidth"] = obj.Value<double>("advanced_cathedral_gems_vcutters_start_width");
            if (obj["advanced_cathedral_gems_vcutters_end_height"] != null) connector["vCuttersEndHeight"] = obj.Value<double>("advanced_cathedral_gems_vcutters_end_height");
            if (obj["advanced_cathedral_gems_vcutters_end_width"] != null) connector["vCuttersEndWidth"] = obj.Value<double>("advanced_cathedral_gems_vcutters_end_width");
            if (obj["advanced_cathedral_gems_vcutters_length"] != null) connector["vCuttersLength"] = obj.Value<double>("advanced_cathedral_gems_vcutters_length");
            if (obj["advanced_cathedral_gems_vcutters_move_in_z"] != null) connector["vCuttersMoveInZ"] = obj.Value<double>("advanced_cathedral_gems_vcutters_move_in_z");
            if (obj["advanced_cathedral_gems_drill_enable"] != null) connector["drillEnable"] = obj.Value<bool>("advanced_cathedral_gems_drill_enable");
            if (obj["advanced_cathedral_gems_drill_shape"] != null) connector["drillShape"] = obj.Value<string>("advanced_cathedral_gems_drill_shape");
            if (obj["advanced_cathedral_gems_drill_width"] != null) connector["drillWidth"] = obj.Value<double>("advanced_cathedral_gems_drill_width");
            if (obj["advanced_cathedral_gems_drill_height"] != null) connector["drillHeight"] = obj.Value<double>("advanced_cathedral_gems_drill_height");
            if (obj["advanced_cathedral_gems_drill_allow_intersection"] != null) connector["drillAllowIntersection"] = obj.Value<bool>("advanced_cathedral_gems_drill_allow_intersection");
            // Mode, count and remove-channel are the same three values that SolveInstance handles
            // through its extra outputs.
            if (obj["advanced_cathedral_gems_mode"] != null) connector["mode"] = obj.Value<string>("advanced_cathedral_gems_mode");
            if (obj["advanced_cathedral_gems_count"] != null) connector["count"] = obj.Value<int>("advanced_cathedral_gems_count");
            if (obj["advanced_cathedral_gems_remove_channel"] != null) connector["enableScallopRemoveChannel"] = obj.Value<bool>("advanced_cathedral_gems_remove_channel");
            // Only this method copies the two prong distance keys; the Connector output of
            // SolveInstance has no entries for them.
            if (obj["advanced_cathedral_gems_prong_automatic_distance"] != null) connector["automaticProngDistance"] = obj.Value<bool>("advanced_cathedral_gems_prong_automatic_distance");
            if (obj["advanced_cathedral_gems_prong_distance"] != null) connector["prongDistance"] = obj.Value<double>("advanced_cathedral_gems_prong_distance");
            // The returned dictionary belongs to the caller; this class keeps no reference to it.
            return connector;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, while documents that already
        /// contain it still load and run it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Uses the CATHEDRAL_GEMS bitmap from the assembly's resources as the component icon.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CATHEDRAL_GEMS;
        /// <summary>
        /// Saved Grasshopper documents find the component by this GUID, so changing it detaches
        /// instances already placed in existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e2f3a4b5-0005-4e05-9a05-a00000000005");
        /// <summary>
        /// Deserialisation is routed through ReaderIO.Read, which receives this component, the
        /// reader and base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }
}
