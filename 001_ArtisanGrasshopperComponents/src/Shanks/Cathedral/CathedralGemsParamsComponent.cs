/*
 * Collects up to 45 optional inputs that set the gems of a cathedral shank and packs them into one
 * string-keyed dictionary, which is wrapped in a GH_ParamsDictionary and sent out on the single
 * output. Each input is read through small local helpers. A helper writes a key only when GetData
 * succeeds and a wire feeds that input, so an unconnected input leaves its key absent instead of
 * writing a default. The Distribution and Number of gems inputs are normalised or filtered before
 * storing. cuttersEnable is derived from typeProng, and Remove Channel goes under its own key. A
 * license check runs first and ends the solve, with no output, if it fails.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// Grasshopper component whose only job is to gather gem settings. It computes no geometry and
    /// passes the collected values on as one generic item.
    /// </summary>
    public class CathedralGemsParamsComponent : GH_Component
    {
        /// <summary>
        /// Base arguments are, in order, name, nickname, description, category and subcategory, so
        /// the component is filed under Shanks &gt; Shanks.
        /// </summary>
        public CathedralGemsParamsComponent()
            : base("Cathedral - Gems Params", "Cathedral Gems Params",
                  "Parameters for Cathedral Gems",
                  "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// Registration order fixes each input's index, and SolveInstance reads by those hard-coded
        /// indices (0 to 44). Inserting or reordering an input here shifts every later index and
        /// sends values to the wrong keys. Every input is marked Optional so the component still
        /// solves with nothing connected.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            // The index set Optional here must match the position of the parameter added just
            // before it, so each pair of lines has to stay together.
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Angle", "Angle", "Gem angle", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gem vertical", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner width", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Inner depth", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddBooleanParameter("Bright Cut", "Bright Cut", "Bright cut", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Margin", "Margin", "Margin", GH_ParamAccess.item);
            pManager[9].Optional = true;
            // Stored under the key typeProng. Its text also decides the derived cuttersEnable flag
            // in SolveInstance.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Setting mode: FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddBooleanParameter("Prong Gem Inside", "Prong Gem Inside", "Prong gem inside", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter", GH_ParamAccess.item);
            pManager[12].Optional = true;
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height", GH_ParamAccess.item);
            pManager[13].Optional = true;
            pManager.AddNumberParameter("Prong Move In Z", "Prong Move In Z", "Prong move in Z", GH_ParamAccess.item);
            pManager[14].Optional = true;
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension for manufacturing", GH_ParamAccess.item);
            pManager[15].Optional = true;
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Prong automatic diameter", GH_ParamAccess.item);
            pManager[16].Optional = true;
            pManager.AddTextParameter("Cutters Mode", "Cutters Mode", "Cutters mode", GH_ParamAccess.item);
            pManager[17].Optional = true;
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item);
            pManager[18].Optional = true;
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item);
            pManager[19].Optional = true;
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item);
            pManager[20].Optional = true;
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item);
            pManager[21].Optional = true;
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape", GH_ParamAccess.item);
            pManager[22].Optional = true;
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item);
            pManager[23].Optional = true;
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item);
            pManager[24].Optional = true;
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item);
            pManager[25].Optional = true;
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item);
            pManager[26].Optional = true;
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "VCutters enable", GH_ParamAccess.item);
            pManager[27].Optional = true;
            pManager.AddTextParameter("VCutters Mode", "VCutters Mode", "VCutters mode", GH_ParamAccess.item);
            pManager[28].Optional = true;
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item);
            pManager[29].Optional = true;
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item);
            pManager[30].Optional = true;
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item);
            pManager[31].Optional = true;
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item);
            pManager[32].Optional = true;
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item);
            pManager[33].Optional = true;
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item);
            pManager[34].Optional = true;
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill enable", GH_ParamAccess.item);
            pManager[35].Optional = true;
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape", GH_ParamAccess.item);
            pManager[36].Optional = true;
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width", GH_ParamAccess.item);
            pManager[37].Optional = true;
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height", GH_ParamAccess.item);
            pManager[38].Optional = true;
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Drill allow intersection", GH_ParamAccess.item);
            pManager[39].Optional = true;
            // Read at index 40. The text is trimmed and upper-cased and stored under the key mode,
            // but no check limits it to ANGLE or COUNT.
            pManager.AddTextParameter("Distribution", "Distribution", "ANGLE (the gems cover Angle, the count follows) or " +
                "COUNT (exactly Number of gems per side, the angle follows).", GH_ParamAccess.item);
            pManager[40].Optional = true;
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Exact number of gems per side when Distribution " +
                "is COUNT.", GH_ParamAccess.item);
            pManager[41].Optional = true;
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: drop the channel under the " +
                "stones (FLUSH never has it).", GH_ParamAccess.item);
            pManager[42].Optional = true;
            pManager.AddBooleanParameter("Auto Prong Distance", "Auto Prong Distance", "SHARED: the prongs sit on the channel " +
                "edges (on) or at Prong Distance (off).", GH_ParamAccess.item);
            pManager[43].Optional = true;
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "SHARED, Auto Prong Distance off: distance between the " +
                "two prongs of a shared pair; 0 = one prong on the centre line.", GH_ParamAccess.item);
            pManager[44].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // One generic output carrying the whole dictionary, so downstream components read
            // values by key rather than by separate wires.
            pManager.AddGenericParameter("Gems Params", "Params", "Dictionary of gems parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before setting output 0, so the
            // output stays empty for this solve.
            if (!ArtisanLicense.Require(this)) return;
            // Keys appear only for connected inputs, so consumers can tell a missing setting apart
            // from a zero or false one.
            var dict = new Dictionary<string, object>();

            // Booleans
            InputIO<bool>("enable", 0, dict);

            // Doubles
            InputDoubleIO("angle", 1, dict);
            InputDoubleIO("gemSize", 2, dict);
            InputDoubleIO("minDistance", 3, dict);
            InputTextIO("gemShape", 4, dict);
            InputDoubleIO("vertical", 5, dict);
            InputDoubleIO("innerWidth", 6, dict);
            // The Inner Depth input is stored under the key innerHeight, and readers of the
            // dictionary must use that key.
            InputDoubleIO("innerHeight", 7, dict);

            InputIO<bool>("brightCut", 8, dict);

            InputDoubleIO("margin", 9, dict);

            // Cathedral channel and prong parameters
            InputTextIO("typeProng", 10, dict);
            // Prong Gem Inside is stored under gemInside.
            InputIO<bool>("gemInside", 11, dict);

            InputDoubleIO("prongDiameter", 12, dict);
            InputDoubleIO("prongHeight", 13, dict);
            InputDoubleIO("prongMoveInZ", 14, dict);
            InputDoubleIO("extensionForManufacturing", 15, dict);
            InputIO<bool>("automaticProngDiameter", 16, dict);

            // Cutter parameters
            InputTextIO("cuttersMode", 17, dict);
            InputDoubleIO("cuttersStartHeight", 18, dict);
            InputDoubleIO("cuttersStartWidth", 19, dict);
            InputDoubleIO("cuttersEndHeight", 20, dict);
            InputDoubleIO("cuttersEndWidth", 21, dict);
            InputTextIO("cuttersShape", 22, dict);
            InputDoubleIO("cuttersLength", 23, dict);
            InputDoubleIO("cuttersMoveInZ", 24, dict);
            InputDoubleIO("cuttersMoveMiddleInZ", 25, dict);
            InputDoubleIO("cuttersShapeScale", 26, dict);

            // VCut cutter parameters
            InputIO<bool>("vCuttersEnable", 27, dict);
            InputTextIO("vCuttersMode", 28, dict);
            InputDoubleIO("vCuttersStartHeight", 29, dict);
            InputDoubleIO("vCuttersStartWidth", 30, dict);
            InputDoubleIO("vCuttersEndHeight", 31, dict);
            InputDoubleIO("vCuttersEndWidth", 32, dict);
            InputDoubleIO("vCuttersLength", 33, dict);
            InputDoubleIO("vCuttersMoveInZ", 34, dict);

            // Drill parameters
            InputIO<bool>("drillEnable", 35, dict);
            InputTextIO("drillShape", 36, dict);
            InputDoubleIO("drillWidth", 37, dict);
            InputDoubleIO("drillHeight", 38, dict);
            InputIO<bool>("drillAllowIntersection", 39, dict);

            // Distribution: the ANGLE mode, or an exact COUNT of gems per side.
            string legacyMode = null;
            int gemCount = 0;
            // Whitespace-only text is skipped as well as unconnected input. For example, " angle "
            // is stored as "ANGLE", while "  " leaves mode absent.
            if (DA.GetData(40, ref legacyMode) && IsInputConnected(40)
                && !string.IsNullOrWhiteSpace(legacyMode))
                dict["mode"] = legacyMode.Trim().ToUpperInvariant();
            // Only a positive count is stored. A wired 0 or -3 leaves count absent, just as an
            // unconnected input would.
            if (DA.GetData(41, ref gemCount) && IsInputConnected(41) && gemCount > 0)
                dict["count"] = gemCount;

            // With cuttersEnable unset, the flag is derived from typeProng
            // (SCALLOPED turns the cutters on); an explicit key is never overwritten.
            if (!dict.ContainsKey("cuttersEnable") && dict.ContainsKey("typeProng"))
            {
                string modeProng = dict.ContainsKey("typeProng")
                    ? Convert.ToString(dict["typeProng"]) : null;
                // The comparison trims and ignores case, so " scalloped" gives true and FLUSH,
                // NONE or SHARED give false. When typeProng is absent, no cuttersEnable key is
                // written at all.
                dict["cuttersEnable"] = string.Equals(modeProng?.Trim(), "SCALLOPED",
                    StringComparison.OrdinalIgnoreCase);
            }

            // Remove Channel is only passed on when its input is connected.
            bool removeChannel = false;
            // Same connected-only rule as the helpers, checked through Params.Input directly. The
            // key name enableScallopRemoveChannel differs from the input's display name.
            if (DA.GetData(42, ref removeChannel) && Params.Input[42].SourceCount > 0)
                dict["enableScallopRemoveChannel"] = removeChannel;

            // These two keys do not depend on the derivation above, so reading them after it does
            // not change their values.
            InputIO<bool>("automaticProngDistance", 43, dict);
            InputDoubleIO("prongDistance", 44, dict);

            // The finished dictionary is wrapped once and set as the single output item, and every
            // key collected above goes out together.
            DA.SetData(0, new GH_ParamsDictionary(dict));

            // Generic reader used for the boolean inputs. It captures DA from SolveInstance and
            // takes the dictionary explicitly. GetData can also return true for values stored
            // inside an unwired parameter, and the IsInputConnected test drops those, so only
            // wired data reaches the dictionary.
            void InputIO<T>(string key, int index, Dictionary<string, object> dict)
            {
                // default(T) only seeds the ref argument. It is never stored, because the key is
                // written only when both conditions hold.
                T value = default(T);
                if (DA.GetData(index, ref value) && IsInputConnected(index))
                    dict[key] = value;
            }

            // Double variant of the same rule. A wired 0.0 is stored as a real value, while an
            // unconnected input stores nothing.
            void InputDoubleIO(string key, int index, Dictionary<string, object> dict)
            {
                double value = default;
                if (DA.GetData(index, ref value) && IsInputConnected(index))
                    dict[key] = value;
            }

            // Text variant. Unlike Distribution, an empty or whitespace string that arrives over a
            // wire is stored unchanged, without trimming or case change.
            void InputTextIO(string key, int index, Dictionary<string, object> dict)
            {
                string value = null;
                if (DA.GetData(index, ref value) && IsInputConnected(index))
                    dict[key] = value;
            }
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar. It still loads when it already sits
        /// in a saved definition.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Toolbar and canvas icon, taken from the project's embedded resources.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.CATHEDRAL_GEMS;

        /// <summary>
        /// Grasshopper uses this Guid to match saved instances to this class. Changing it stops
        /// existing definitions from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("32E6CE78-AC10-4B25-82C6-76BA9C8B91D4");

        /// <summary>
        /// Deserialisation is routed through ReaderIO.Read, which receives this component, the
        /// reader and the base Read as a callback. Its boolean result is returned unchanged.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return ReaderIO.Read(this, reader, base.Read);
        }

        /// <summary>
        /// True when at least one wire feeds the input. An index outside the registered range makes
        /// the list lookup throw, so indices must stay in step with RegisterInputParams.
        /// </summary>
        private bool IsInputConnected(int index)
        {
            return Params.Input[index].SourceCount > 0;
        }
    }
}
