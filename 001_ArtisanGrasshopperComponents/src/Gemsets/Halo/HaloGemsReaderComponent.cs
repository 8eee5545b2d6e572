/*
 * Turns one halo gem settings dictionary into separate Grasshopper outputs, plus a renamed
 * dictionary meant for another component. SolveInstance first checks the license, then copies the
 * input Dictionary<string, object> into a JObject. For each known halo_gems_ key that is present,
 * it writes the converted value to a fixed output slot. The same JObject then goes to
 * BuildConnector, which maps the keys to camelCase names and always returns a dictionary, so the
 * Connector output is filled even when the input is missing. Output slot numbers depend entirely
 * on the registration order in RegisterOutputParams.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Readers.Primary;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
    /// <summary>
    /// Grasshopper component with one input and fifty-four outputs. It keeps no state between
    /// solves, so each run depends only on the current input.
    /// </summary>
    public class HaloGemsReaderComponent : GH_Component
    {
        /// <summary>
        /// Registers the display name, nickname and description, and places the component in the
        /// "Readers" tab and "Gemsets" panel. Tab and panel only matter if the exposure set below
        /// lets the component be shown.
        /// </summary>
        public HaloGemsReaderComponent()
          : base("Halo Gems Reader", "HaloGemsReader",
              "Reads a Halo gems dictionary and outputs its standard values.", "Readers", "Gemsets")
        { }

        /// <summary>
        /// The single input uses generic item access, so whatever is connected arrives wrapped in a
        /// GH_ObjectWrapper. The parameter does no type checking; that happens in SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Halo Dictionary", "HaloDict", "Dictionary with halo parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Slot index equals registration order, starting at 0: Gem Size is 0 and Drill Cutter
        /// Drill Type is 53. SolveInstance writes by these numbers. Adding, removing or reordering
        /// a line here shifts every later index, and the DA.SetData calls must be changed to match.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Size of gems.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vertical", "Vertical offset of gems.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Push gems inside channel.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extra extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Height of prongs for gems.", GH_ParamAccess.item);
            // Filled from the halo_gems_setting_mode key, not from a key named after prongs. The
            // listed values are only documented in this description; the string is passed through
            // unchecked.
            pManager.AddTextParameter("Type Prong", "Type Prong", "How the stones are held: NONE (channel), FLUSH (no channel), SHARED (prongs) or SCALLOPED.", GH_ParamAccess.item);
            // Sourced from halo_gems_boolean_cutters. In the connector dictionary this same value
            // is stored under boolean1.
            pManager.AddBooleanParameter("Boolean Cutters", "Boolean Cutters", "Apply cutters/vcutters as a boolean subtraction.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enable Double Prong Setting", "Enable Double Prong Setting", "Enable double prong setting.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enable Scallop Remove Channel", "Enable Scallop Remove Channel", "SHARED and SCALLOPED: the channel notch under the stones is dropped.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width Gem", "Width Gem", "Scalloped width gem.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Gem", "Height Gem", "Scalloped height gem.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Width", "Rail Width", "Scalloped rail width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Height", "Rail Height", "Scalloped rail height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width Prong", "Width Prong", "Scalloped width prong.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Prong", "Height Prong", "Scalloped height prong.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Automatic Prong Size", "Automatic Prong Size", "Automatic prong size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong External Diameter", "Prong External Diameter", "Prong external diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Internal Diameter", "Prong Internal Diameter", "Prong internal diameter.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Enable cutters.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Cutters Keep", "Cutters Keep", "Keep cutters.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Over Girdle", "Cutters Over Girdle", "Cutters over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Over Girdle Middle", "Cutters Over Girdle Middle", "Cutters over girdle middle.", GH_ParamAccess.item);
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Shape Factor", "Cutters Shape Factor", "Cutters shape factor.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "Enable vcutters.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("VCutters Keep", "VCutters Keep", "Keep vcutters.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Over Girdle", "VCutters Over Girdle", "VCutters over girdle.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Enable drill.", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Type", "Drill Type", "Drill type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height.", GH_ParamAccess.item);
            // Connector sits at index 43, between Drill Height (42) and the drill cutter outputs.
            // Because of this, the drill cutter values are written to slots 44 through 53, not 43
            // through 52.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Top", "Drill Cutter Height Top", "ROUND drill cutter: top height, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Crown", "Drill Cutter Height Crown", "ROUND drill cutter: crown height, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Girdle", "Drill Cutter Height Girdle", "ROUND drill cutter: girdle height, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Pavilion", "Drill Cutter Height Pavilion", "ROUND drill cutter: pavilion height, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Height Drill", "Drill Cutter Height Drill", "ROUND drill cutter: drill height, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Top", "Drill Cutter Size Top", "ROUND drill cutter: top size, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Drill", "Drill Cutter Size Drill", "ROUND drill cutter: drill size, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Size Bottom", "Drill Cutter Size Bottom", "ROUND drill cutter: bottom size, % of the stone.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Cutter Gem Inside", "Drill Cutter Gem Inside", "ROUND drill cutter: mm added to the stone outline.", GH_ParamAccess.item);
            // Integer output read with Value<int>. The 0 to 3 codes appear only in the description
            // and are not validated anywhere in this component.
            pManager.AddIntegerParameter("Drill Cutter Drill Type", "Drill Cutter Drill Type", "ROUND drill cutter: 0 gem shape, 1 round, 2 square, 3 hexagon.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Each solve runs in this order: license check, input unwrap, per-key output writes, then
        /// the connector. Outputs whose keys are absent are left unset for this iteration, so
        /// downstream components see no data there rather than a default value.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before any output is written,
            // Connector included.
            if (!ArtisanLicense.Require(this)) return;
            // Starts empty so that every lookup below yields null when no usable dictionary
            // arrives. The method then carries on and still emits the default connector.
            var obj = new JObject();
            GH_ObjectWrapper gemsRaw = null;

            // DA.GetData returns false when nothing is connected or the item cannot be fetched.
            // The null-conditional check also catches a wrapper whose Value is null. Both cases
            // fall through to the no-dictionary warning.
            if (DA.GetData(0, ref gemsRaw) && gemsRaw?.Value != null)
            {
                // Only an actual Dictionary<string, object>, or a subclass of it, passes this
                // test. Other maps, such as Dictionary<string, double> or a JObject, take the
                // warning branch and obj stays empty. JObject.FromObject serialises the entries
                // into JSON tokens, so each value becomes a JValue, JArray or JObject according to
                // its runtime type.
                if (gemsRaw.Value is Dictionary<string, object> dict)
                    obj = JObject.FromObject(dict);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            }
            else
            {
                // This is a warning, not an error: the solve continues and still publishes a
                // connector containing only boolean1 set to true.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No halo dictionary provided.");
            }

            // Each key is tested with the indexer first, because a missing property returns null;
            // only present keys are converted and written. Value<T> converts the token to the
            // output type, so an integer 2 stored under halo_gems_gem_size comes out as 2.0. A
            // token that cannot be converted throws, which ends the solve before any later output
            // or the connector is set.
            if (obj["halo_gems_gem_size"] != null) DA.SetData(0, obj.Value<double>("halo_gems_gem_size"));
            if (obj["halo_gems_min_distance"] != null) DA.SetData(1, obj.Value<double>("halo_gems_min_distance"));
            if (obj["halo_gems_vertical"] != null) DA.SetData(2, obj.Value<double>("halo_gems_vertical"));
            if (obj["halo_gems_gem_inside"] != null) DA.SetData(3, obj.Value<double>("halo_gems_gem_inside"));
            if (obj["halo_gems_extension_for_manufacturing"] != null) DA.SetData(4, obj.Value<double>("halo_gems_extension_for_manufacturing"));
            if (obj["halo_gems_prong_height"] != null) DA.SetData(5, obj.Value<double>("halo_gems_prong_height"));
            // The string is passed on as read, with no case or membership check against the
            // setting modes.
            if (obj["halo_gems_setting_mode"] != null) DA.SetData(6, obj.Value<string>("halo_gems_setting_mode"));
            // Boolean outputs at slots 7, 9, 10, 17, 20, 21, 31, 32 and 39 all use Value<bool>.
            // The connector copies the same values.
            if (obj["halo_gems_boolean_cutters"] != null) DA.SetData(7, obj.Value<bool>("halo_gems_boolean_cutters"));
            if (obj["halo_gems_fillet_factor"] != null) DA.SetData(8, obj.Value<double>("halo_gems_fillet_factor"));
            if (obj["halo_gems_enable_double_prong_setting"] != null) DA.SetData(9, obj.Value<bool>("halo_gems_enable_double_prong_setting"));
            if (obj["halo_gems_enable_scallop_remove_channel"] != null) DA.SetData(10, obj.Value<bool>("halo_gems_enable_scallop_remove_channel"));
            if (obj["halo_gems_width_gem"] != null) DA.SetData(11, obj.Value<double>("halo_gems_width_gem"));
            if (obj["halo_gems_height_gem"] != null) DA.SetData(12, obj.Value<double>("halo_gems_height_gem"));
            if (obj["halo_gems_rail_width"] != null) DA.SetData(13, obj.Value<double>("halo_gems_rail_width"));
            if (obj["halo_gems_rail_height"] != null) DA.SetData(14, obj.Value<double>("halo_gems_rail_height"));
            if (obj["halo_gems_width_prong"] != null) DA.SetData(15, obj.Value<double>("halo_gems_width_prong"));
            if (obj["halo_gems_height_prong"] != null) DA.SetData(16, obj.Value<double>("halo_gems_height_prong"));
            if (obj["halo_gems_automatic_prong_size"] != null) DA.SetData(17, obj.Value<bool>("halo_gems_automatic_prong_size"));
            // Prong diameters are written even when Automatic Prong Size is true. This component
            // does not enforce any relation between that flag and these values.
            if (obj["halo_gems_prong_external_diameter"] != null) DA.SetData(18, obj.Value<double>("halo_gems_prong_external_diameter"));
            if (obj["halo_gems_prong_internal_diameter"] != null) DA.SetData(19, obj.Value<double>("halo_gems_prong_internal_diameter"));
            if (obj["halo_gems_cutters_enable"] != null) DA.SetData(20, obj.Value<bool>("halo_gems_cutters_enable"));
            if (obj["halo_gems_cutters_keep"] != null) DA.SetData(21, obj.Value<bool>("halo_gems_cutters_keep"));
            if (obj["halo_gems_cutters_length"] != null) DA.SetData(22, obj.Value<double>("halo_gems_cutters_length"));
            if (obj["halo_gems_cutters_over_girdle"] != null) DA.SetData(23, obj.Value<double>("halo_gems_cutters_over_girdle"));
            if (obj["halo_gems_cutters_over_girdle_middle"] != null) DA.SetData(24, obj.Value<double>("halo_gems_cutters_over_girdle_middle"));
            if (obj["halo_gems_cutters_shape"] != null) DA.SetData(25, obj.Value<string>("halo_gems_cutters_shape"));
            if (obj["halo_gems_cutters_start_height"] != null) DA.SetData(26, obj.Value<double>("halo_gems_cutters_start_height"));
            if (obj["halo_gems_cutters_start_width"] != null) DA.SetData(27, obj.Value<double>("halo_gems_cutters_start_width"));
            if (obj["halo_gems_cutters_end_height"] != null) DA.SetData(28, obj.Value<double>("halo_gems_cutters_end_height"));
            if (obj["halo_gems_cutters_end_width"] != null) DA.SetData(29, obj.Value<double>("halo_gems_cutters_end_width"));
            if (obj["halo_gems_cutters_shape_factor"] != null) DA.SetData(30, obj.Value<double>("halo_gems_cutters_shape_factor"));
            if (obj["halo_gems_vcutters_enable"] != null) DA.SetData(31, obj.Value<bool>("halo_gems_vcutters_enable"));
            if (obj["halo_gems_vcutters_keep"] != null) DA.SetData(32, obj.Value<bool>("halo_gems_vcutters_keep"));
            if (obj["halo_gems_vcutters_start_height"] != null) DA.SetData(33, obj.Value<double>("halo_gems_vcutters_start_height"));
            if (obj["halo_gems_vcutters_start_width"] != null) DA.SetData(34, obj.Value<double>("halo_gems_vcutters_start_width"));
            if (obj["halo_gems_vcutters_end_height"] != null) DA.SetData(35, obj.Value<double>("halo_gems_vcutters_end_height"));
            if (obj["halo_gems_vcutters_end_width"] != null) DA.SetData(36, obj.Value<double>("halo_gems_vcutters_end_width"));
            if (obj["halo_gems_vcutters_length"] != null) DA.SetData(37, obj.Value<double>("halo_gems_vcutters_length"));
            if (obj["halo_gems_vcutters_over_girdle"] != null) DA.SetData(38, obj.Value<double>("halo_gems_vcutters_over_girdle"));
            if (obj["halo_gems_drill_enable"] != null) DA.SetData(39, obj.Value<bool>("halo_gems_drill_enable"));
            if (obj["halo_gems_drill_type"] != null) DA.SetData(40, obj.Value<string>("halo_gems_drill_type"));
            if (obj["halo_gems_drill_width"] != null) DA.SetData(41, obj.Value<double>("halo_gems_drill_width"));
            if (obj["halo_gems_drill_height"] != null) DA.SetData(42, obj.Value<double>("halo_gems_drill_height"));
            // Slot 43 is skipped here because it belongs to Connector. These ten drill cutter
            // values fill slots 44 to 53.
            if (obj["halo_gems_drill_cutter_height_top"] != null) DA.SetData(44, obj.Value<double>("halo_gems_drill_cutter_height_top"));
            if (obj["halo_gems_drill_cutter_height_crown"] != null) DA.SetData(45, obj.Value<double>("halo_gems_drill_cutter_height_crown"));
            if (obj["halo_gems_drill_cutter_height_girdle"] != null) DA.SetData(46, obj.Value<double>("halo_gems_drill_cutter_height_girdle"));
            if (obj["halo_gems_drill_cutter_height_pavilion"] != null) DA.SetData(47, obj.Value<double>("halo_gems_drill_cutter_height_pavilion"));
            if (obj["halo_gems_drill_cutter_height_drill"] != null) DA.SetData(48, obj.Value<double>("halo_gems_drill_cutter_height_drill"));
            if (obj["halo_gems_drill_cutter_size_top"] != null) DA.SetData(49, obj.Value<double>("halo_gems_drill_cutter_size_top"));
            if (obj["halo_gems_drill_cutter_size_drill"] != null) DA.SetData(50, obj.Value<double>("halo_gems_drill_cutter_size_drill"));
            if (obj["halo_gems_drill_cutter_size_bottom"] != null) DA.SetData(51, obj.Value<double>("halo_gems_drill_cutter_size_bottom"));
            if (obj["halo_gems_drill_cutter_gem_inside"] != null) DA.SetData(52, obj.Value<double>("halo_gems_drill_cutter_gem_inside"));
            // Read as an int so the value matches the integer parameter registered at slot 53.
            if (obj["halo_gems_drill_cutter_drill_type"] != null) DA.SetData(53, obj.Value<int>("halo_gems_drill_cutter_drill_type"));

            // Written last and unconditionally, so Connector always carries a dictionary. When obj
            // is empty, that dictionary holds only boolean1 set to true. Passing the same JObject
            // keeps the connector values identical to the individual outputs.
            DA.SetData(43, BuildConnector(obj, this));
        }

        /// <summary>
        /// Deserialisation is routed through ReaderIO.Read, which receives this component and
        /// base.Read as a delegate. Any extra handling of saved files lives in that helper.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Builds the Connector dictionary by copying each present halo_gems_ key to a camelCase
        /// name, using the same type conversions as SolveInstance. It is internal static, so other
        /// code in the assembly can call it with a JObject without a component instance. Absent
        /// keys are simply left out of the result.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // boolean1 is seeded with true so the key exists even when halo_gems_boolean_cutters
            // is missing. The assignment for that key further down overwrites it when present. For
            // example, input without that key gives boolean1 = true, and input with false gives
            // boolean1 = false.
            var Data = new Dictionary<string, object> { ["boolean1"] = true };

            if (obj["halo_gems_gem_size"] != null) Data["gemSize"] = obj.Value<double>("halo_gems_gem_size");
            if (obj["halo_gems_min_distance"] != null) Data["minDistance"] = obj.Value<double>("halo_gems_min_distance");
            if (obj["halo_gems_vertical"] != null) Data["vertical"] = obj.Value<double>("halo_gems_vertical");
            if (obj["halo_gems_gem_inside"] != null) Data["gemInside"] = obj.Value<double>("halo_gems_gem_inside");
            if (obj["halo_gems_extension_for_manufacturing"] != null) Data["extensionForManufacturing"] = obj.Value<double>("halo_gems_extension_for_manufacturing");
            if (obj["halo_gems_prong_height"] != null) Data["prongHeight"] = obj.Value<double>("halo_gems_prong_height");
            // The setting mode is renamed to typeProng here, matching the Type Prong output label
            // rather than the source key.
            if (obj["halo_gems_setting_mode"] != null) Data["typeProng"] = obj.Value<string>("halo_gems_setting_mode");
            // Overwrites the seeded default. This is the only key in the dictionary that holds a
            // value before the copying starts.
            if (obj["halo_gems_boolean_cutters"] != null) Data["boolean1"] = obj.Value<bool>("halo_gems_boolean_cutters");
            if (obj["halo_gems_fillet_factor"] != null) Data["filletFactor"] = obj.Value<double>("halo_gems_fillet_factor");
            if (obj["halo_gems_enable_double_prong_setting"] != null) Data["enableDoubleProngSetting"] = obj.Value<bool>("halo_gems_enable_double_prong_setting");
            if (obj["halo_gems_enable_scallop_remove_channel"] != null) Data["enableScallopRemoveChannel"] = obj.Value<bool>("halo_gems_enable_scallop_remove_channel");
            if (obj["halo_gems_width_gem"] != null) Data["widthGem"] = obj.Value<double>("halo_gems_width_gem");
            if (obj["halo_gems_height_gem"] != null) Data["heightGem"] = obj.Value<double>("halo_gems_height_gem");
            if (obj["halo_gems_rail_width"] != null) Data["railWidth"] = obj.Value<double>("halo_gems_rail_width");
            if (obj["halo_gems_rail_height"] != null) Data["railHeight"] = obj.Value<double>("halo_gems_rail_height");
            if (obj["halo_gems_width_prong"] != null) Data["widthProng"] = obj.Value<double>("halo_gems_width_prong");
            if (obj["halo_gems_height_prong"] != null) Data["heightProng"] = obj.Value<double>("halo_gems_height_prong");
            if (obj["halo_gems_automatic_prong_size"] != null) Data["automaticProngSize"] = obj.Value<bool>("halo_gems_automatic_prong_size");
            if (obj["halo_gems_prong_external_diameter"] != null) Data["prongExternalDiameter"] = obj.Value<double>("halo_gems_prong_external_diameter");
            if (obj["halo_gems_prong_internal_diameter"] != null) Data["prongInternalDiameter"] = obj.Value<double>("halo_gems_prong_internal_diameter");
            if (obj["halo_gems_cutters_enable"] != null) Data["cuttersEnable"] = obj.Value<bool>("halo_gems_cutters_enable");
            if (obj["halo_gems_cutters_keep"] != null) Data["cuttersKeep"] = obj.Value<bool>("halo_gems_cutters_keep");
            if (obj["halo_gems_cutters_length"] != null) Data["cuttersLength"] = obj.Value<double>("halo_gems_cutters_length");
            if (obj["halo_gems_cutters_over_girdle"] != null) Data["cuttersOverGirdle"] = obj.Value<double>("halo_gems_cutters_over_girdle");
            if (obj["halo_gems_cutters_over_girdle_middle"] != null) Data["cuttersOverGirdleMiddle"] = obj.Value<double>("halo_gems_cutters_over_girdle_middle");
            if (obj["halo_gems_cutters_shape"] != null) Data["cuttersShape"] = obj.Value<string>("halo_gems_cutters_shape");
            if (obj["halo_gems_cutters_start_height"] != null) Data["cuttersStartHeight"] = obj.Value<double>("halo_gems_cutters_start_height");
            if (obj["halo_gems_cutters_start_width"] != null) Data["cuttersStartWidth"] = obj.Value<double>("halo_gems_cutters_start_width");
            if (obj["halo_gems_cutters_end_height"] != null) Data["cuttersEndHeight"] = obj.Value<double>("halo_gems_cutters_end_height");
            if (obj["halo_gems_cutters_end_width"] != null) Data["cuttersEndWidth"] = obj.Value<double>("halo_gems_cutters_end_width");
            if (obj["halo_gems_cutters_shape_factor"] != null) Data["cuttersShapeFactor"] = obj.Value<double>("halo_gems_cutters_shape_factor");
            if (obj["halo_gems_vcutters_enable"] != null) Data["vcuttersEnable"] = obj.Value<bool>("halo_gems_vcutters_enable");
            if (obj["halo_gems_vcutters_keep"] != null) Data["vcuttersKeep"] = obj.Value<bool>("halo_gems_vcutters_keep");
            if (obj["halo_gems_vcutters_start_height"] != null) Data["vcuttersStartHeight"] = obj.Value<double>("halo_gems_vcutters_start_height");
            if (obj["halo_gems_vcutters_start_width"] != null) Data["vcuttersStartWidth"] = obj.Value<double>("halo_gems_vcutters_start_width");
            if (obj["halo_gems_vcutters_end_height"] != null) Data["vcuttersEndHeight"] = obj.Value<double>("halo_gems_vcutters_end_height");
            if (obj["halo_gems_vcutters_end_width"] != null) Data["vcuttersEndWidth"] = obj.Value<double>("halo_gems_vcutters_end_width");
            if (obj["halo_gems_vcutters_length"] != null) Data["vcuttersLength"] = obj.Value<double>("halo_gems_vcutters_length");
            if (obj["halo_gems_vcutters_over_girdle"] != null) Data["vcuttersOverGirdle"] = obj.Value<double>("halo_gems_vcutters_over_girdle");
            if (obj["halo_gems_drill_enable"] != null) Data["drillEnable"] = obj.Value<bool>("halo_gems_drill_enable");
            if (obj["halo_gems_drill_type"] != null) Data["drillType"] = obj.Value<string>("halo_gems_drill_type");
            if (obj["halo_gems_drill_width"] != null) Data["drillWidth"] = obj.Value<double>("halo_gems_drill_width");
            if (obj["halo_gems_drill_height"] != null) Data["drillHeight"] = obj.Value<double>("halo_gems_drill_height");
            if (obj["halo_gems_drill_cutter_height_top"] != null) Data["drillCutterHeightTop"] = obj.Value<double>("halo_gems_drill_cutter_height_top");
            if (obj["halo_gems_drill_cutter_height_crown"] != null) Data["drillCutterHeightCrown"] = obj.Value<double>("halo_gems_drill_cutter_height_crown");
            if (obj["halo_gems_drill_cutter_height_girdle"] != null) Data["drillCutterHeightGirdle"] = obj.Value<double>("halo_gems_drill_cutter_height_girdle");
            if (obj["halo_gems_drill_cutter_height_pavilion"] != null) Data["drillCutterHeightPavilion"] = obj.Value<double>("halo_gems_drill_cutter_height_pavilion");
            if (obj["halo_gems_drill_cutter_height_drill"] != null) Data["drillCutterHeightDrill"] = obj.Value<double>("halo_gems_drill_cutter_height_drill");
            if (obj["halo_gems_drill_cutter_size_top"] != null) Data["drillCutterSizeTop"] = obj.Value<double>("halo_gems_drill_cutter_size_top");
            if (obj["halo_gems_drill_cutter_size_drill"] != null) Data["drillCutterSizeDrill"] = obj.Value<double>("halo_gems_drill_cutter_size_drill");
            if (obj["halo_gems_drill_cutter_size_bottom"] != null) Data["drillCutterSizeBottom"] = obj.Value<double>("halo_gems_drill_cutter_size_bottom");
            if (obj["halo_gems_drill_cutter_gem_inside"] != null) Data["drillCutterGemInside"] = obj.Value<double>("halo_gems_drill_cutter_gem_inside");
            // As in SolveInstance, the drill type is stored as an int, so the connector and output
            // slot 53 hold the same type.
            if (obj["halo_gems_drill_cutter_drill_type"] != null) Data["drillCutterDrillType"] = obj.Value<int>("halo_gems_drill_cutter_drill_type");

            // A new dictionary is created on every call, so later changes to it by downstream
            // components do not touch the JObject or affect the next solve.
            return Data;
        }

        /// <summary>
        /// GH_Exposure.hidden keeps the component off the toolbar panels. Documents that already
        /// contain it still load and solve.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.HALO_GEMS;
        /// <summary>
        /// Grasshopper identifies saved instances by this GUID, so it must stay unchanged or
        /// existing definitions will no longer find the component. Creating a new Guid on each
        /// access is harmless because only the value is compared.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6502f922-ee3d-4138-8c73-c20feb040233");
    }
}
