/*
 * Gathers the gem, prong, cutter, v-cutter and drill settings for the Matching Shank gem run into
 * one string-keyed dictionary. It uses the same layering as the fit parameters component. Built-in
 * defaults come first, then the entries of an optional Connector dictionary, then each of the 56
 * individual inputs that receives data, so a later layer wins. Most values are stored as they
 * arrive. The Distribution text is trimmed and upper-cased, and the key cuttersEnable is always
 * derived last from the final typeProng value. Some output keys differ from their input names, for
 * example Setting Mode becomes typeProng, Inner Depth becomes innerHeight and Prong Gem Inside
 * becomes gemInside.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.MatchingShank
{
    /// <summary>
    /// Component with one output, a merged dictionary of gem run settings.
    /// </summary>
    public class MatchingShankGemsParamsComponent : GH_Component
    {
        public MatchingShankGemsParamsComponent()
          : base("Matching Shank - Gems Params", "Matching Shank Gems Params",
              "Gems parameters for Matching Shank", "Shanks", "Matching Shank")
        {
        }

        /// <summary>
        /// Every input is optional and is marked so right after it is added, because pManager[i]
        /// refers to the index just created. The Connector is last at index 56, and the hard-coded
        /// indices in SolveInstance depend on this exact order.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            pManager[0].Optional = true;
            // The component only trims and upper-cases this text; which layouts are accepted is
            // not checked here.
            pManager.AddTextParameter("Distribution", "Distribution", "Gem run layout: FULL (whole ring), SIDE (between Start/End Angle on each side) or TOP (arc centered on the top)", GH_ParamAccess.item);
            pManager[1].Optional = true;
            // The three angle inputs are stored under separate keys whatever Distribution is
            // chosen, so a SIDE-only angle still reaches the dictionary when the layout is FULL or
            // TOP.
            pManager.AddNumberParameter("Start Angle", "Start Angle", "SIDE only: run start, degrees from the top (0 = top)", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("End Angle", "End Angle", "SIDE only: run end, degrees from the top (180 = bottom)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Top Angle", "Top Angle", "TOP only: total covered arc in degrees, centered on the top", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Row Offset", "Row Offset", "Lateral shift of the gem row across the band (mm, + = toward the matched ring)", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gem vertical", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddNumberParameter("Margin", "Margin", "Margin", GH_ParamAccess.item);
            pManager[10].Optional = true;
            // This text is stored under typeProng, and the same value decides cuttersEnable at the
            // end of SolveInstance.
            pManager.AddTextParameter("Setting Mode", "Setting Mode", "Setting mode NONE, SCALLOPED, SHARED", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Channel width at the ring top", GH_ParamAccess.item);
            pManager[12].Optional = true;
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Channel depth at the ring top", GH_ParamAccess.item);
            pManager[13].Optional = true;
            // A value of 0 is stored as 0; this method does not replace it with the top width.
            pManager.AddNumberParameter("Bottom Inner Width", "Bottom Inner Width", "Channel width at the ring bottom; 0 = same as top", GH_ParamAccess.item);
            pManager[14].Optional = true;
            pManager.AddNumberParameter("Bottom Inner Depth", "Bottom Inner Depth", "Channel depth at the ring bottom; 0 = same as top", GH_ParamAccess.item);
            pManager[15].Optional = true;
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut", GH_ParamAccess.item);
            pManager[16].Optional = true;
            pManager.AddBooleanParameter("Gem Gradient", "Gem Gradient", "Enable gem size gradient along the run", GH_ParamAccess.item);
            pManager[17].Optional = true;
            // The integer is stored as given, and values other than 2 or 3 are not rejected here.
            pManager.AddIntegerParameter("Gradient Points", "Gradient Points", "Gradient stops: 2 (Start/End) or 3 (Start/Middle/End)", GH_ParamAccess.item);
            pManager[18].Optional = true;
            pManager.AddNumberParameter("Size Start", "Size Start", "Gem size at the run start", GH_ParamAccess.item);
            pManager[19].Optional = true;
            pManager.AddNumberParameter("Size Middle", "Size Middle", "Gem size at the run middle (3-point gradient)", GH_ParamAccess.item);
            pManager[20].Optional = true;
            pManager.AddNumberParameter("Size End", "Size End", "Gem size at the run end", GH_ParamAccess.item);
            pManager[21].Optional = true;
            pManager.AddNumberParameter("Middle Position", "Middle Position", "Normalized position of the middle gradient stop (0-1)", GH_ParamAccess.item);
            pManager[22].Optional = true;
            pManager.AddNumberParameter("Prong Gem Inside", "Prong Gem Inside", "Prong gem inside", GH_ParamAccess.item);
            pManager[23].Optional = true;
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height", GH_ParamAccess.item);
            pManager[24].Optional = true;
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter", GH_ParamAccess.item);
            pManager[25].Optional = true;
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Prong automatic diameter", GH_ParamAccess.item);
            pManager[26].Optional = true;
            // As with the bottom channel inputs, 0 is passed through unchanged, and any fallback
            // is left to whatever reads the dictionary.
            pManager.AddNumberParameter("Prong Top Diameter", "Prong Top Diameter", "Manual prong diameter at the ring top (mm); 0 = automatic", GH_ParamAccess.item);
            pManager[27].Optional = true;
            pManager.AddNumberParameter("Prong Bottom Diameter", "Prong Bottom Diameter", "Manual prong diameter at the ring bottom (mm); 0 = same as top", GH_ParamAccess.item);
            pManager[28].Optional = true;
            pManager.AddNumberParameter("Prong Grow", "Prong Grow", "Prong grow", GH_ParamAccess.item);
            pManager[29].Optional = true;
            pManager.AddNumberParameter("Prong Min Diameter", "Prong Min Diameter", "Minimum prong diameter", GH_ParamAccess.item);
            pManager[30].Optional = true;
            pManager.AddIntegerParameter("End Prong Count", "End Prong Count", "Prong count at the run ends", GH_ParamAccess.item);
            pManager[31].Optional = true;
            pManager.AddNumberParameter("Prong Spacing", "Prong Spacing", "Prong spacing", GH_ParamAccess.item);
            pManager[32].Optional = true;
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Prong distance", GH_ParamAccess.item);
            pManager[33].Optional = true;
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension for manufacturing", GH_ParamAccess.item);
            pManager[34].Optional = true;
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item);
            pManager[35].Optional = true;
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item);
            pManager[36].Optional = true;
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item);
            pManager[37].Optional = true;
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item);
            pManager[38].Optional = true;
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape", GH_ParamAccess.item);
            pManager[39].Optional = true;
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item);
            pManager[40].Optional = true;
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item);
            pManager[41].Optional = true;
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item);
            pManager[42].Optional = true;
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item);
            pManager[43].Optional = true;
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "VCutters enable", GH_ParamAccess.item);
            pManager[44].Optional = true;
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item);
            pManager[45].Optional = true;
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item);
            pManager[46].Optional = true;
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item);
            pManager[47].Optional = true;
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item);
            pManager[48].Optional = true;
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item);
            pManager[49].Optional = true;
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item);
            pManager[50].Optional = true;
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill enable", GH_ParamAccess.item);
            pManager[51].Optional = true;
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape", GH_ParamAccess.item);
            pManager[52].Optional = true;
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width", GH_ParamAccess.item);
            pManager[53].Optional = true;
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height", GH_ParamAccess.item);
            pManager[54].Optional = true;
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Drill allow intersection", GH_ParamAccess.item);
            pManager[55].Optional = true;
            // Added last so that inserting it does not shift the indices of the 56 value inputs
            // before it.
            pManager.AddGenericParameter("Connector", "Connector", "Dictionary from a Reader Connector output. Individual inputs override.", GH_ParamAccess.item);
            pManager[56].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems Params", "Params", "Dictionary of gems parameters", GH_ParamAccess.item);
        }

        /// <summary>
        /// If ArtisanLicense.Require(this) returns false, the method returns before SetData, so no
        /// dictionary is produced for this solution.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // These five keys are always present in the output, and all other keys appear only
            // when the connector or an input supplies them.
            var dict = new Dictionary<string, object>
            {
                { "enable", true },
                { "distribution", "FULL" },
                { "gemSize", 1.5 },
                { "minDistance", 0.2 },
                { "typeProng", "NONE" }
            };

            GH_ObjectWrapper conn = null;
            // The pattern match binds cd to the wrapped dictionary, and a wrapper holding any
            // other type gives null, so the connector is ignored.
            if (DA.GetData(56, ref conn)
                && (conn?.Value as Dictionary<string, object>) is var cd && cd != null)
            {
                // Copying entry by entry leaves the connector's dictionary unchanged and lets it
                // bring extra keys through, including a cuttersEnable value that is later
                // overwritten.
                foreach (var kv in cd) dict[kv.Key] = kv.Value;
            }

            // These four scratch variables are shared by every read below. Each GetData only
            // writes its dictionary key when it returns true, so a stale value from an earlier
            // read is never stored.
            bool inputBool = false; double temp = 0; int inputInt = 0; string inputString = null;

            if (DA.GetData(0, ref inputBool)) dict["enable"] = inputBool;
            inputBool = false;
            inputString = null;
            // Normalizing the text makes " full" and "Full" both become "FULL", and the
            // null-conditional operator stores null instead of throwing when the text is null.
            if (DA.GetData(1, ref inputString)) dict["distribution"] = inputString?.Trim().ToUpperInvariant();
            inputString = null;

            if (DA.GetData(2, ref temp)) dict["startAngle"] = temp;
            if (DA.GetData(3, ref temp)) dict["endAngle"] = temp;
            if (DA.GetData(4, ref temp)) dict["topAngle"] = temp;
            if (DA.GetData(5, ref temp)) dict["rowOffset"] = temp;
            // The shape text is kept exactly as typed, with no trimming or case change, unlike
            // distribution.
            if (DA.GetData(6, ref inputString)) dict["gemShape"] = inputString;
            inputString = null;

            if (DA.GetData(7, ref temp)) dict["gemSize"] = temp;
            if (DA.GetData(8, ref temp)) dict["minDistance"] = temp;
            if (DA.GetData(9, ref temp)) dict["vertical"] = temp;
            if (DA.GetData(10, ref temp)) dict["margin"] = temp;
            // Stored unchanged, so case and spacing survive here; only the cuttersEnable check
            // below ignores them.
            if (DA.GetData(11, ref inputString)) dict["typeProng"] = inputString;
            inputString = null;

            if (DA.GetData(12, ref temp)) dict["innerWidth"] = temp;
            // The Inner Depth input is written under innerHeight, and the bottom depth under
            // bottomInnerHeight.
            if (DA.GetData(13, ref temp)) dict["innerHeight"] = temp;
            if (DA.GetData(14, ref temp)) dict["bottomInnerWidth"] = temp;
            if (DA.GetData(15, ref temp)) dict["bottomInnerHeight"] = temp;
            if (DA.GetData(16, ref temp)) dict["brightCut"] = temp;
            if (DA.GetData(17, ref inputBool)) dict["gemGradient"] = inputBool;
            // Reset after use so the next integer read starts from 0, the same pattern the bool
            // and string reads follow.
            if (DA.GetData(18, ref inputInt)) dict["gemGradientPoints"] = inputInt;
            inputInt = 0;
            if (DA.GetData(19, ref temp)) dict["gemSizeStart"] = temp;
            if (DA.GetData(20, ref temp)) dict["gemSizeMiddle"] = temp;
            if (DA.GetData(21, ref temp)) dict["gemSizeEnd"] = temp;
            if (DA.GetData(22, ref temp)) dict["gemSizeMiddlePosition"] = temp;
            // The Prong Gem Inside input is written under gemInside, and index 34 later goes to
            // extensionForManufacturing.
            if (DA.GetData(23, ref temp)) dict["gemInside"] = temp;
            if (DA.GetData(24, ref temp)) dict["prongHeight"] = temp;
            if (DA.GetData(25, ref temp)) dict["prongDiameter"] = temp;
            if (DA.GetData(26, ref inputBool)) dict["automaticProngDiameter"] = inputBool;
            inputBool = false;
            if (DA.GetData(27, ref temp)) dict["prongTopDiameter"] = temp;
            if (DA.GetData(28, ref temp)) dict["prongBottomDiameter"] = temp;
            if (DA.GetData(29, ref temp)) dict["prongGrow"] = temp;
            if (DA.GetData(30, ref temp)) dict["prongMinDiameter"] = temp;
            // End Prong Count uses the integer path, so a wired fractional number has to convert
            // to an integer before GetData succeeds.
            if (DA.GetData(31, ref inputInt)) dict["endProngCount"] = inputInt;
            inputInt = 0;
            if (DA.GetData(32, ref temp)) dict["prongSpacing"] = temp;
            if (DA.GetData(33, ref temp)) dict["prongDistance"] = temp;
            if (DA.GetData(34, ref temp)) dict["extensionForManufacturing"] = temp;
            if (DA.GetData(35, ref temp)) dict["cuttersStartHeight"] = temp;
            if (DA.GetData(36, ref temp)) dict["cuttersStartWidth"] = temp;
            if (DA.GetData(37, ref temp)) dict["cuttersEndHeight"] = temp;
            if (DA.GetData(38, ref temp)) dict["cuttersEndWidth"] = temp;
            // Cutter, v-cutter and drill values are copied one-to-one, and nothing here enables
            // cutters from these values.
            if (DA.GetData(39, ref inputString)) dict["cuttersShape"] = inputString;
            inputString = null;
            if (DA.GetData(40, ref temp)) dict["cuttersLength"] = temp;
            if (DA.GetData(41, ref temp)) dict["cuttersMoveInZ"] = temp;
            if (DA.GetData(42, ref temp)) dict["cuttersMoveMiddleInZ"] = temp;
            if (DA.GetData(43, ref temp)) dict["cuttersShapeScale"] = temp;
            if (DA.GetData(44, ref inputBool)) dict["vCuttersEnable"] = inputBool;
            inputBool = false;
            if (DA.GetData(45, ref temp)) dict["vCuttersStartHeight"] = temp;
            if (DA.GetData(46, ref temp)) dict["vCuttersStartWidth"] = temp;
            if (DA.GetData(47, ref temp)) dict["vCuttersEndHeight"] = temp;
            if (DA.GetData(48, ref temp)) dict["vCuttersEndWidth"] = temp;
            if (DA.GetData(49, ref temp)) dict["vCuttersLength"] = temp;
            if (DA.GetData(50, ref temp)) dict["vCuttersMoveInZ"] = temp;
            if (DA.GetData(51, ref inputBool)) dict["drillEnable"] = inputBool;
            inputBool = false;
            if (DA.GetData(52, ref inputString)) dict["drillShape"] = inputString;
            inputString = null;
            if (DA.GetData(53, ref temp)) dict["drillWidth"] = temp;
            if (DA.GetData(54, ref temp)) dict["drillHeight"] = temp;
            if (DA.GetData(55, ref inputBool)) dict["drillAllowIntersection"] = inputBool;

            // typeProng is seeded with "NONE" and is only overwritten later, so the lookup sees
            // the default, the connector value or the Setting Mode input, whichever came last.
            string typeProng = dict.ContainsKey("typeProng")
                ? Convert.ToString(dict["typeProng"]) : null;
            // The comparison trims and ignores case. For example, " scalloped " gives true, while
            // "SHARED", "NONE" or a null value give false. Because this runs after every other
            // layer, it replaces any cuttersEnable that came from the connector.
            dict["cuttersEnable"] = string.Equals(typeProng?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);

            // The output is a new dictionary object on each solve, built from the defaults, the
            // connector entries and the inputs.
            DA.SetData(0, dict);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_MATCHING;
        /// <summary>
        /// Existing Grasshopper definitions find this component by this GUID, so it must stay the
        /// same for saved files to keep loading it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B9B0E9C1-326B-4F69-9F67-E5EBBFDEE456");
    }
}
