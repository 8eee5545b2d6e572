/*
 * Collects whichever of fifty optional gem inputs are wired into a string-keyed dictionary and
 * emits it, wrapped in GH_ParamsDictionary, as the single output. RegisterInputParams declares the
 * inputs in an order that must stay aligned with the Keys array and the index constants.
 * SolveInstance reads each input by its position and stores it under the key at the same position
 * in Keys. Unwired inputs contribute nothing, so the result carries only values the user actually
 * set. After collection, two derived entries are added: a copy of the start gem size under
 * "gemSize", and a boolean "cuttersEnable" computed from the Setting Mode text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Shanks.Bypass
{
    /// <summary>
    /// Packs its wired inputs into a Bypass Gems Params dictionary, keyed by the
    /// settings names of the Bypass shank's gems section.
    /// </summary>
    public class BypassGemsParametersComponent : GH_Component
    {
        /// <summary>
        /// Registers the component under the "Shanks" category and "Shanks" subcategory; the first
        /// two strings are the full and abbreviated display names.
        /// </summary>
        public BypassGemsParametersComponent()
          : base("Bypass - Gems Params", "Bypass Gems Params",
                "Parameters for Bypass Gems",
                "Shanks", "Shanks")
        {
        }

        /// <summary>Indexes the generic code below relies on.</summary>
        private const int InSettingMode = 9;
        /// <summary>
        /// Index 12 is the Gem Size Start input, whose key is "gemSizeStart"; this value is later
        /// copied to "gemSize". Like InSettingMode, which selects Keys[9] "typeProng", it is
        /// correct only while the registration order and Keys stay in step.
        /// </summary>
        private const int InGemSizeStart = 12;
        /// <summary>
        /// Highest input index: there are fifty inputs, 0 to 49, and Keys also holds fifty entries.
        /// Adding an input means raising this and appending a key at the matching position, or the
        /// loops will skip it or index past the end of Keys.
        /// </summary>
        private const int InLast = 49;

        /// <summary>Dictionary key for each input index.</summary>
        private static readonly string[] Keys = {
            "enable", "angle", "minDistance", "gemShape", "vertical", "innerWidth", "innerHeight",
            "brightCut", "margin", "typeProng", "gemGradient", "gemGradientPoints",
            "gemSizeStart", "gemSizeMiddle", "gemSizeEnd", "gemSizeMiddlePosition",
            "gemInside", "prongDiameter", "prongHeight", "extensionForManufacturing",
            "automaticProngDiameter", "prongGrow", "prongMinDiameter", "endProngCount",
            "prongSpacing", "prongDistance", "cuttersStartHeight", "cuttersStartWidth",
            "cuttersEndHeight", "cuttersEndWidth", "cuttersShape", "cuttersLength",
            "cuttersMoveInZ", "cuttersMoveMiddleInZ", "cuttersShapeScale", "vCuttersEnable",
            "vCuttersStartHeight", "vCuttersStartWidth", "vCuttersEndHeight", "vCuttersEndWidth",
            "vCuttersLength", "vCuttersMoveInZ", "drillEnable", "drillShape", "drillWidth",
            "drillHeight", "drillAllowIntersection",
            "enableScallopRemoveChannel", "automaticProngDistance", "prongCenterDistance"
        };

        /// <summary>
        /// The input order here is the contract with Keys: the nth parameter added becomes input
        /// index n and is stored under Keys[n]. Some keys differ from the display name, e.g. Inner
        /// Depth at index 6 is stored as "innerHeight" and Setting Mode at index 9 as "typeProng".
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Gem band arc in degrees from each tip", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gem vertical", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Inner depth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Margin from the arm tip", GH_ParamAccess.item);
            // Setting Mode is stored verbatim as text, and SolveInstance also reads it back to
            // derive "cuttersEnable".
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Setting mode: FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED. Wired, it also sets Cutters Enable (on only for SCALLOPED).", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Gem Gradient", "Gem Gradient", "Enable the gem size gradient along the arm", GH_ParamAccess.item);
            // This is an integer parameter, so SolveInstance takes the Param_Integer branch and
            // stores an int rather than a double.
            pManager.AddIntegerParameter("Gem Gradient Points", "Gem Gradient Points", "Gradient stops: 2 (start/end) or 3 (start/middle/end)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Start", "Gem Size Start", "Gem size at the start (top, next to the tip). Also the gem size without gradient.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Middle", "Gem Size Middle", "Gem size at the middle stop", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size End", "Gem Size End", "Gem size at the end (bottom)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Middle Position", "Gem Size Middle Pos", "Normalised position of the middle stop (0-1)", GH_ParamAccess.item);

            pManager.AddNumberParameter("Prong Gem Inside", "Prong Gem Inside", "Prong gem inside", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension for manufacturing", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Prong automatic diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Grow", "Prong Grow", "Prong grow", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Min Diameter", "Prong Min Diameter", "Minimum prong diameter", GH_ParamAccess.item);
            pManager.AddIntegerParameter("End Prong Count", "End Prong Count", "Prong count at the run ends", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Spacing", "Prong Spacing", "Prong spacing", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Prong distance", GH_ParamAccess.item);

            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item);
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item);

            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "VCutters enable", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item);
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill enable", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Drill allow intersection", GH_ParamAccess.item);
            // Index 47, stored under "enableScallopRemoveChannel".
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: drop the channel under the stones (FLUSH never has it).", GH_ParamAccess.item);

            pManager.AddBooleanParameter("Prong Automatic Distance", "Prong Automatic Distance",
                "Shared prongs: the pair distance follows the gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Center Distance", "Prong Center Distance",
                "Shared prongs: centre-to-centre distance of a pair (mm) when Prong Automatic Distance is off; 0 = a single prong on the centre line.", GH_ParamAccess.item);

            // Every input is optional, so the solver still runs when any subset, including none,
            // is wired. Grasshopper would otherwise skip the solution while a required input is
            // empty.
            for (int i = 0; i <= InLast; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // This is the single generic output, at index 0, that SolveInstance fills with the
            // dictionary wrapper.
            pManager.AddGenericParameter("Gems Params", "Params", "The wired inputs only, for the Gems input of the Bypass (a Panel shows it as JSON). They go on top of its JSON input.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before setting the output, so
            // downstream components receive no dictionary.
            if (!ArtisanLicense.Require(this)) return;

            // Only the wired inputs - the dictionary is a diff over the Bypass's
            // JSON input, not a complete set of gems parameters.
            var dictionary = new Dictionary<string, object>();
            for (int index = 0; index <= InLast; index++)
            {
                // SourceCount counts the wires into the input. An input with no wire is left out
                // entirely rather than stored with a default, so untouched settings do not
                // override the Bypass JSON.
                if (Params.Input[index].SourceCount == 0)
                    continue;

                // Switching on the parameter's runtime type picks the CLR type to read, so each
                // stored value keeps the input's own type: bool, int, string, or double. Every
                // number parameter falls to the default branch.
                switch (Params.Input[index])
                {
                    case Param_Boolean:
                        {
                            bool value = false;
                            // GetData returns false when the wire carries no data or conversion
                            // fails; the key is then omitted, the same as for an unwired input.
                            if (DA.GetData(index, ref value)) dictionary[Keys[index]] = value;
                            break;
                        }
                    case Param_Integer:
                        {
                            // Integer inputs (Gem Gradient Points, End Prong Count) land here and
                            // are stored as int.
                            int value = 0;
                            if (DA.GetData(index, ref value)) dictionary[Keys[index]] = value;
                            break;
                        }
                    case Param_String:
                        {
                            string value = null;
                            // A wired text input whose value comes through as null is also
                            // omitted.
                            if (DA.GetData(index, ref value) && value != null) dictionary[Keys[index]] = value;
                            break;
                        }
                    default:
                        {
                            double value = 0;
                            // Number parameters are read as double; e.g. a wired Angle of 30 is
                            // stored as 30.0 under "angle".
                            if (DA.GetData(index, ref value)) dictionary[Keys[index]] = value;
                            break;
                        }
                }
            }

            // Alias the wired start gem size as "gemSize" and derive
            // "cuttersEnable" from the Setting Mode.
            if (dictionary.TryGetValue(Keys[InGemSizeStart], out var gemSize))
                dictionary["gemSize"] = gemSize;

            // Example: a Setting Mode of " scalloped " is trimmed and matched case-insensitively,
            // giving cuttersEnable = true, while "SHARED" or "FLUSH" gives false. The key is set
            // only when Setting Mode was wired and read, so an unwired mode leaves cuttersEnable
            // to the Bypass JSON. The gemSize copy above follows the same wired-only rule.
            if (dictionary.TryGetValue(Keys[InSettingMode], out var settingMode))
                dictionary["cuttersEnable"] = string.Equals(
                    Convert.ToString(settingMode)?.Trim(), "SCALLOPED",
                    StringComparison.OrdinalIgnoreCase);

            // The output is set whenever the license check passes, even when nothing is wired, in
            // which case the dictionary is empty.
            DA.SetData(0, new GH_ParamsDictionary(dictionary));
        }

        /// <summary>
        /// Deserialization is routed through ReaderIO.Read, which receives base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        /// <summary>
        /// This is the same icon resource the Bypass readers in this document use.
        /// </summary>
        protected override Bitmap Icon => Resources.SHANK_BYPASS;
        /// <summary>
        /// Grasshopper identifies saved instances of the component by this GUID, so it must stay
        /// fixed for existing definitions to load.
        /// </summary>
        public override Guid ComponentGuid => new Guid("F1C93A7E-58D4-4B06-A2E9-3D6B085C7F12");
    }
}
