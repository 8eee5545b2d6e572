/*
 * Gathers the optional gem, setting, prong, cutter and drill settings for the contour band into
 * one keyed dictionary and emits it as a single generic output. SolveInstance checks the license,
 * then walks the 57 inputs in index order through four small Put helpers, one per value type. Each
 * helper writes an entry only when its input yields a value and has a wired source. Distribution
 * text is trimmed and upper-cased, while all other text passes through raw. One entry,
 * "cuttersEnable", comes from no input but is derived from the setting mode text.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.ContourBand
{
    public class ContourBandGemsParamsComponent : GH_Component
    {
        public ContourBandGemsParamsComponent()
            : base("Contour Band - Gems Params", "Contour Band Gems Params",
                "Gems parameters for Contour Band",
                "Shanks", "Shanks") { }

        /// <summary>
        /// Each Optional line uses the index of the parameter added just before it, often on the
        /// same line. Adding or moving an input shifts every later index here and the hard-coded
        /// indices in SolveInstance, so both must change together.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddTextParameter("Distribution", "Distribution",
                "Gem run layout: FULL (whole ring), SIDE (between Start/End Angle on each side) or TOP (arc centered on the top)",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
            // Start and End Angle are stored as given; nothing here limits them to 0 to 180 or
            // puts start before end.
            pManager.AddNumberParameter("Start Angle", "Start Angle",
                "SIDE only: run start, degrees from the top (0 = top)", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("End Angle", "End Angle",
                "SIDE only: run end, degrees from the top (180 = bottom)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Top Angle", "Top Angle",
                "TOP only: total covered arc in degrees, centered on the top", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddNumberParameter("Row Offset", "Row Offset",
                "Lateral shift of the gem row across the band (mm, + = toward the matched ring)",
                GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item); pManager[6].Optional = true;
            // Gem Size and the gradient sizes are separate entries; this component stores each one
            // that is wired and does not choose between them.
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item); pManager[7].Optional = true;
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item); pManager[8].Optional = true;
            pManager.AddNumberParameter("Gem Vertical", "Gem Vertical", "Gem vertical", GH_ParamAccess.item); pManager[9].Optional = true;
            pManager.AddNumberParameter("Margin", "Margin", "Margin", GH_ParamAccess.item); pManager[10].Optional = true;
            // The raw text of this input goes into the dictionary under "typeProng" and is also
            // compared to SCALLOPED further down to derive "cuttersEnable".
            pManager.AddTextParameter("Setting Mode", "Setting Mode",
                "Setting mode: FLUSH (no channel), NONE (channel), SHARED (prongs) or SCALLOPED",
                GH_ParamAccess.item); pManager[11].Optional = true;
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Channel width at the ring top", GH_ParamAccess.item); pManager[12].Optional = true;
            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Channel depth at the ring top", GH_ParamAccess.item); pManager[13].Optional = true;
            // A wired 0 here is stored as 0 like any other number; no substitution of the top
            // value happens in this component.
            pManager.AddNumberParameter("Bottom Inner Width", "Bottom Inner Width",
                "Channel width at the ring bottom; 0 = same as top", GH_ParamAccess.item); pManager[14].Optional = true;
            pManager.AddNumberParameter("Bottom Inner Depth", "Bottom Inner Depth",
                "Channel depth at the ring bottom; 0 = same as top", GH_ParamAccess.item); pManager[15].Optional = true;
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut", GH_ParamAccess.item); pManager[16].Optional = true;
            pManager.AddBooleanParameter("Gem Gradient", "Gem Gradient", "Enable gem size gradient along the run", GH_ParamAccess.item); pManager[17].Optional = true;
            // Gradient Points is stored as any integer; the 2-or-3 restriction is not checked
            // here.
            pManager.AddIntegerParameter("Gradient Points", "Gradient Points", "Gradient stops: 2 (Start/End) or 3 (Start/Middle/End)", GH_ParamAccess.item); pManager[18].Optional = true;
            pManager.AddNumberParameter("Size Start", "Size Start", "Gem size at the run start", GH_ParamAccess.item); pManager[19].Optional = true;
            pManager.AddNumberParameter("Size Middle", "Size Middle", "Gem size at the run middle (3-point gradient)", GH_ParamAccess.item); pManager[20].Optional = true;
            pManager.AddNumberParameter("Size End", "Size End", "Gem size at the run end", GH_ParamAccess.item); pManager[21].Optional = true;
            // Middle Position is stored as given and is not clamped to 0 to 1 here.
            pManager.AddNumberParameter("Middle Position", "Middle Position", "Normalized position of the middle gradient stop (0-1)", GH_ParamAccess.item); pManager[22].Optional = true;
            pManager.AddNumberParameter("Prong Gem Inside", "Prong Gem Inside", "Prong gem inside", GH_ParamAccess.item); pManager[23].Optional = true;
            pManager.AddNumberParameter("Prong Height", "Prong Height", "Prong height", GH_ParamAccess.item); pManager[24].Optional = true;
            pManager.AddNumberParameter("Prong Diameter", "Prong Diameter", "Prong diameter", GH_ParamAccess.item); pManager[25].Optional = true;
            pManager.AddBooleanParameter("Prong Automatic Diameter", "Prong Automatic Diameter", "Prong automatic diameter", GH_ParamAccess.item); pManager[26].Optional = true;
            pManager.AddNumberParameter("Prong Top Diameter", "Prong Top Diameter", "Manual prong diameter at the ring top (mm); 0 = automatic", GH_ParamAccess.item); pManager[27].Optional = true;
            pManager.AddNumberParameter("Prong Bottom Diameter", "Prong Bottom Diameter", "Manual prong diameter at the ring bottom (mm); 0 = same as top", GH_ParamAccess.item); pManager[28].Optional = true;
            pManager.AddNumberParameter("Prong Grow", "Prong Grow", "Prong grow", GH_ParamAccess.item); pManager[29].Optional = true;
            pManager.AddNumberParameter("Prong Min Diameter", "Prong Min Diameter", "Minimum prong diameter", GH_ParamAccess.item); pManager[30].Optional = true;
            pManager.AddIntegerParameter("End Prong Count", "End Prong Count", "Prong count at the run ends", GH_ParamAccess.item); pManager[31].Optional = true;
            pManager.AddNumberParameter("Prong Spacing", "Prong Spacing", "Prong spacing", GH_ParamAccess.item); pManager[32].Optional = true;
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Prong distance", GH_ParamAccess.item); pManager[33].Optional = true;
            pManager.AddNumberParameter("Prong Extension For Mfg", "Prong Extension For Mfg", "Prong extension for manufacturing", GH_ParamAccess.item); pManager[34].Optional = true;
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item); pManager[35].Optional = true;
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item); pManager[36].Optional = true;
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item); pManager[37].Optional = true;
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item); pManager[38].Optional = true;
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape", GH_ParamAccess.item); pManager[39].Optional = true;
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item); pManager[40].Optional = true;
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item); pManager[41].Optional = true;
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item); pManager[42].Optional = true;
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item); pManager[43].Optional = true;
            // VCutters Enable is an ordinary input flag, unlike "cuttersEnable", which is computed
            // from the setting mode.
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "VCutters enable", GH_ParamAccess.item); pManager[44].Optional = true;
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item); pManager[45].Optional = true;
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item); pManager[46].Optional = true;
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item); pManager[47].Optional = true;
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item); pManager[48].Optional = true;
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item); pManager[49].Optional = true;
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item); pManager[50].Optional = true;
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill enable", GH_ParamAccess.item); pManager[51].Optional = true;
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape", GH_ParamAccess.item); pManager[52].Optional = true;
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width", GH_ParamAccess.item); pManager[53].Optional = true;
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height", GH_ParamAccess.item); pManager[54].Optional = true;
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Drill allow intersection", GH_ParamAccess.item); pManager[55].Optional = true;
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel",
                "SHARED and SCALLOPED: drop the channel under the stones (FLUSH never has it).",
                GH_ParamAccess.item); pManager[56].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems Params", "Params", "Dictionary of gems parameters", GH_ParamAccess.item);
        }

        /// <summary>
        /// Produces a dictionary even when nothing is wired; the empty dictionary is wrapped in
        /// GH_ParamsDictionary and set as the output.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false, the method returns before SetData, so the
            // output gets nothing for this solve.
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();
            PutBool(DA, dict, 0, "enable");
            // Distribution is read inline rather than through PutText because it is normalised, so
            // " side " becomes "SIDE". The null-conditional keeps a null string from throwing, and
            // whitespace-only text is stored as an empty string rather than skipped.
            string tDist = null;
            if (DA.GetData(1, ref tDist) && this.Params.Input[1].SourceCount > 0)
                dict["distribution"] = tDist?.Trim().ToUpperInvariant();
            PutNumber(DA, dict, 2, "startAngle");
            PutNumber(DA, dict, 3, "endAngle");
            PutNumber(DA, dict, 4, "topAngle");
            PutNumber(DA, dict, 5, "rowOffset");
            PutText(DA, dict, 6, "gemShape");
            PutNumber(DA, dict, 7, "gemSize");
            PutNumber(DA, dict, 8, "minDistance");
            // Several keys differ from their input labels: "vertical" for Gem Vertical,
            // "typeProng" for Setting Mode, "innerHeight" for Inner Depth, and "gemInside" for
            // Prong Gem Inside. Entries are found by key, so renaming a key changes what the
            // output carries.
            PutNumber(DA, dict, 9, "vertical");
            PutNumber(DA, dict, 10, "margin");
            // The setting mode text is stored untrimmed and in its original case; only the
            // cuttersEnable comparison below ignores spacing and case.
            PutText(DA, dict, 11, "typeProng");
            PutNumber(DA, dict, 12, "innerWidth");
            PutNumber(DA, dict, 13, "innerHeight");
            PutNumber(DA, dict, 14, "bottomInnerWidth");
            PutNumber(DA, dict, 15, "bottomInnerHeight");
            PutNumber(DA, dict, 16, "brightCut");
            PutBool(DA, dict, 17, "gemGradient");
            PutInteger(DA, dict, 18, "gemGradientPoints");
            PutNumber(DA, dict, 19, "gemSizeStart");
            PutNumber(DA, dict, 20, "gemSizeMiddle");
            PutNumber(DA, dict, 21, "gemSizeEnd");
            PutNumber(DA, dict, 22, "gemSizeMiddlePosition");
            PutNumber(DA, dict, 23, "gemInside");
            PutNumber(DA, dict, 24, "prongHeight");
            PutNumber(DA, dict, 25, "prongDiameter");
            PutBool(DA, dict, 26, "automaticProngDiameter");
            PutNumber(DA, dict, 27, "prongTopDiameter");
            PutNumber(DA, dict, 28, "prongBottomDiameter");
            PutNumber(DA, dict, 29, "prongGrow");
            PutNumber(DA, dict, 30, "prongMinDiameter");
            PutInteger(DA, dict, 31, "endProngCount");
            PutNumber(DA, dict, 32, "prongSpacing");
            PutNumber(DA, dict, 33, "prongDistance");
            PutNumber(DA, dict, 34, "extensionForManufacturing");
            PutNumber(DA, dict, 35, "cuttersStartHeight");
            PutNumber(DA, dict, 36, "cuttersStartWidth");
            PutNumber(DA, dict, 37, "cuttersEndHeight");
            PutNumber(DA, dict, 38, "cuttersEndWidth");
            PutText(DA, dict, 39, "cuttersShape");
            PutNumber(DA, dict, 40, "cuttersLength");
            PutNumber(DA, dict, 41, "cuttersMoveInZ");
            PutNumber(DA, dict, 42, "cuttersMoveMiddleInZ");
            PutNumber(DA, dict, 43, "cuttersShapeScale");
            PutBool(DA, dict, 44, "vCuttersEnable");
            PutNumber(DA, dict, 45, "vCuttersStartHeight");
            PutNumber(DA, dict, 46, "vCuttersStartWidth");
            PutNumber(DA, dict, 47, "vCuttersEndHeight");
            PutNumber(DA, dict, 48, "vCuttersEndWidth");
            PutNumber(DA, dict, 49, "vCuttersLength");
            PutNumber(DA, dict, 50, "vCuttersMoveInZ");
            PutBool(DA, dict, 51, "drillEnable");
            PutText(DA, dict, 52, "drillShape");
            PutNumber(DA, dict, 53, "drillWidth");
            PutNumber(DA, dict, 54, "drillHeight");
            PutBool(DA, dict, 55, "drillAllowIntersection");

            // Cutters are only enabled for the SCALLOPED setting mode.
            if (dict.ContainsKey("typeProng"))
            {
                // This runs only when a setting mode was wired; otherwise no "cuttersEnable" key
                // is written. " Scalloped " gives true and "SHARED" gives false. A null entry
                // becomes an empty string through Convert.ToString and also gives false.
                var prongType = Convert.ToString(dict["typeProng"]);
                dict["cuttersEnable"] = string.Equals(prongType?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase);
            }
            // Remove Channel is stored whenever it is wired, regardless of the setting mode;
            // nothing here ties it to SHARED or SCALLOPED.
            PutBool(DA, dict, 56, "enableScallopRemoveChannel");

            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// The four Put helpers differ only in the type read. Each starts from a default (0, 0,
        /// false or null) that is never stored, because the entry is written only when GetData
        /// succeeds and the input has a wired source. A value typed into the input as persistent
        /// data passes GetData but is skipped, since SourceCount counts wires only.
        /// </summary>
        private void PutNumber(IGH_DataAccess DA, Dictionary<string, object> dict, int index, string key)
        {
            double val = 0;
            if (DA.GetData(index, ref val) && this.Params.Input[index].SourceCount > 0)
                dict[key] = val;
        }

        /// <summary>
        /// Integers are boxed as int, not double, so entries such as "gemGradientPoints" and
        /// "endProngCount" keep the integer type in the dictionary.
        /// </summary>
        private void PutInteger(IGH_DataAccess DA, Dictionary<string, object> dict, int index, string key)
        {
            int val = 0;
            if (DA.GetData(index, ref val) && this.Params.Input[index].SourceCount > 0)
                dict[key] = val;
        }

        private void PutBool(IGH_DataAccess DA, Dictionary<string, object> dict, int index, string key)
        {
            bool val = false;
            if (DA.GetData(index, ref val) && this.Params.Input[index].SourceCount > 0)
                dict[key] = val;
        }

        /// <summary>
        /// Text is stored exactly as received, without trimming or case change, unlike the
        /// Distribution and Fit handling.
        /// </summary>
        private void PutText(IGH_DataAccess DA, Dictionary<string, object> dict, int index, string key)
        {
            string val = null;
            if (DA.GetData(index, ref val) && this.Params.Input[index].SourceCount > 0)
                dict[key] = val;
        }

        /// <summary>
        /// Reading is delegated to ReaderIO.Read, with base.Read passed in.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_MATCHING;
        /// <summary>
        /// The GUID identifies this component in saved definitions, so changing it stops existing
        /// files from matching this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C6B2F9E1-58A3-4D7C-90B4-1E6A2D83F5C7");
    }
}
