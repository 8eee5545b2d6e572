/*
 * Gathers gem, prong, cutter, vertical-cutter and drill settings for an advanced cathedral shank
 * into one string-keyed dictionary and outputs it wrapped in a GH_ParamsDictionary.
 * RegisterInputParams declares 44 optional item inputs, and the order of those calls fixes the
 * indices that SolveInstance reads back. SolveInstance first requires a license. It then copies
 * each input into the dictionary under its own key, but only when that input is wired and yields a
 * value, so unconnected inputs leave their keys absent rather than writing a default. Distribution
 * and count get extra normalisation and filtering, and Read hands deserialization to ReaderIO.
 */
using Grasshopper.Kernel;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks.AdvancedCathedral
{
    /// <summary>
    /// Grasshopper component with no geometry of its own; its single output is the parameter
    /// dictionary assembled in SolveInstance.
    /// </summary>
    public class AdvancedCathedralGemsParamsComponent : GH_Component
    {
        /// <summary>
        /// Passes display name, nickname and description, and files the component under category
        /// Shanks, subcategory Shanks.
        /// </summary>
        public AdvancedCathedralGemsParamsComponent() : base("Advanced Cathedral - Gems Params", "Adv Cathedral Gems Params", "Parameters for Advanced Cathedral Gems", "Shanks", "Shanks") { }

        /// <summary>
        /// Each Add call appends an input at the next index, and the pManager[i] line right after
        /// it marks that same input optional. SolveInstance reads inputs by number, so inserting or
        /// reordering an input here shifts every later index and must be mirrored there. All 44
        /// inputs, indices 0 through 43, are optional with item access, so the component solves
        /// even with nothing connected.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Angle", "Angle", "Gem angle", GH_ParamAccess.item);
            pManager[1].Optional = true;

            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item);
            pManager[2].Optional = true;

            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems", GH_ParamAccess.item);
            pManager[3].Optional = true;

            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape", GH_ParamAccess.item);
            pManager[4].Optional = true;

            pManager.AddBooleanParameter("Gem Vertical", "Gem Vertical", "Gem vertical", GH_ParamAccess.item);
            pManager[5].Optional = true;

            pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner width", GH_ParamAccess.item);
            pManager[6].Optional = true;

            pManager.AddNumberParameter("Inner Depth", "Inner Depth", "Inner depth", GH_ParamAccess.item);
            pManager[7].Optional = true;

            pManager.AddBooleanParameter("Bright Cut", "Bright Cut", "Bright cut", GH_ParamAccess.item);
            pManager[8].Optional = true;

            pManager.AddNumberParameter("Margin", "Margin", "Margin", GH_ParamAccess.item);
            pManager[9].Optional = true;

            // Index 10; its text reaches the dictionary exactly as typed, because only
            // Distribution is trimmed and upper-cased in SolveInstance.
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
            
            pManager.AddBooleanParameter("Cutters Enable", "Cutters Enable", "Cutters enable", GH_ParamAccess.item);
            pManager[17].Optional = true;
            
            pManager.AddTextParameter("Cutters Mode", "Cutters Mode", "Cutters mode", GH_ParamAccess.item);
            pManager[18].Optional = true;
            
            pManager.AddNumberParameter("Cutters Start Height", "Cutters Start Height", "Cutters start height", GH_ParamAccess.item);
            pManager[19].Optional = true;
            
            pManager.AddNumberParameter("Cutters Start Width", "Cutters Start Width", "Cutters start width", GH_ParamAccess.item);
            pManager[20].Optional = true;
            
            pManager.AddNumberParameter("Cutters End Height", "Cutters End Height", "Cutters end height", GH_ParamAccess.item);
            pManager[21].Optional = true;
            
            pManager.AddNumberParameter("Cutters End Width", "Cutters End Width", "Cutters end width", GH_ParamAccess.item);
            pManager[22].Optional = true;
            
            pManager.AddTextParameter("Cutters Shape", "Cutters Shape", "Cutters shape", GH_ParamAccess.item);
            pManager[23].Optional = true;
            
            pManager.AddNumberParameter("Cutters Length", "Cutters Length", "Cutters length", GH_ParamAccess.item);
            pManager[24].Optional = true;
            
            pManager.AddNumberParameter("Cutters Move In Z", "Cutters Move In Z", "Cutters move in Z", GH_ParamAccess.item);
            pManager[25].Optional = true;
            
            pManager.AddNumberParameter("Cutters Move Middle In Z", "Cutters Move Middle In Z", "Cutters move middle in Z", GH_ParamAccess.item);
            pManager[26].Optional = true;
            
            pManager.AddNumberParameter("Cutters Shape Scale", "Cutters Shape Scale", "Cutters shape scale", GH_ParamAccess.item);
            pManager[27].Optional = true;
            
            pManager.AddBooleanParameter("VCutters Enable", "VCutters Enable", "VCutters enable", GH_ParamAccess.item);
            pManager[28].Optional = true;
            
            pManager.AddTextParameter("VCutters Mode", "VCutters Mode", "VCutters mode", GH_ParamAccess.item);
            pManager[29].Optional = true;
            
            pManager.AddNumberParameter("VCutters Start Height", "VCutters Start Height", "VCutters start height", GH_ParamAccess.item);
            pManager[30].Optional = true;
            
            pManager.AddNumberParameter("VCutters Start Width", "VCutters Start Width", "VCutters start width", GH_ParamAccess.item);
            pManager[31].Optional = true;
            
            pManager.AddNumberParameter("VCutters End Height", "VCutters End Height", "VCutters end height", GH_ParamAccess.item);
            pManager[32].Optional = true;
            
            pManager.AddNumberParameter("VCutters End Width", "VCutters End Width", "VCutters end width", GH_ParamAccess.item);
            pManager[33].Optional = true;
            
            pManager.AddNumberParameter("VCutters Length", "VCutters Length", "VCutters length", GH_ParamAccess.item);
            pManager[34].Optional = true;
            
            pManager.AddNumberParameter("VCutters Move In Z", "VCutters Move In Z", "VCutters move in Z", GH_ParamAccess.item);
            pManager[35].Optional = true;
            
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill enable", GH_ParamAccess.item);
            pManager[36].Optional = true;
            
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape", GH_ParamAccess.item);
            pManager[37].Optional = true;
            
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width", GH_ParamAccess.item);
            pManager[38].Optional = true;
            
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height", GH_ParamAccess.item);
            pManager[39].Optional = true;
            
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Drill allow intersection", GH_ParamAccess.item);
            pManager[40].Optional = true;

            // Index 41, the only text input that SolveInstance normalises before storing it under
            // "mode".
            pManager.AddTextParameter("Distribution", "Distribution", "ANGLE (the gems cover Angle, the count follows) or COUNT (exactly Number of gems per side, the angle follows).", GH_ParamAccess.item);
            pManager[41].Optional = true;

            // Index 42; SolveInstance stores it under "count" only when it is above zero.
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Exact number of gems per side when Distribution is COUNT.", GH_ParamAccess.item);
            pManager[42].Optional = true;

            // Index 43, stored under "enableScallopRemoveChannel".
            pManager.AddBooleanParameter("Remove Channel", "Remove Channel", "SHARED and SCALLOPED: drop the channel under the stones (FLUSH never has it).", GH_ParamAccess.item);
            pManager[43].Optional = true;
        }

        /// <summary>
        /// Single item output at index 0, filled by SolveInstance with the dictionary wrapper.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gems Params", "Params", "Dictionary of gems parameters", GH_ParamAccess.item);
        }

        /// <summary>
        /// Every input has item access, so Grasshopper calls this once per matched set of input
        /// items, and each call builds a fresh dictionary from scratch.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check returns false, the method exits before SetData, so the output
            // carries no value for this iteration.
            if (!ArtisanLicense.Require(this)) return;
            // Values are boxed bool, double, string or int depending on the key, so whoever reads
            // the dictionary must cast by key.
            var dict = new Dictionary<string, object>();

            // Shared scratch locals for every GetData call; a key is written only inside the if
            // whose GetData just succeeded, so a value left over in a local from an earlier read
            // never reaches the dictionary.
            bool bPar = false; double dPar = 0.0; string sPar = null;

            // Every input follows this pattern: GetData must succeed and SourceCount must be above
            // zero. SourceCount counts wired sources only, so a value set on the input without a
            // wire leaves the key absent. Example: Gem Size wired to 1.5 gives dict["gemSize"] =
            // 1.5; unwired, "gemSize" is missing from the dictionary entirely.
            if (DA.GetData(0, ref bPar) && Params.Input[0].SourceCount > 0) dict["enable"] = bPar;
            bPar = false; dPar = 0.0; sPar = null; if (DA.GetData(1, ref dPar) && Params.Input[1].SourceCount > 0) dict["angle"] = dPar;
            dPar = 0.0; if (DA.GetData(2, ref dPar) && Params.Input[2].SourceCount > 0) dict["gemSize"] = dPar;
            dPar = 0.0; if (DA.GetData(3, ref dPar) && Params.Input[3].SourceCount > 0) dict["minDistance"] = dPar;
            // Gem shape text is stored as received, with no trimming or case change.
            dPar = 0.0; sPar = null; if (DA.GetData(4, ref sPar) && Params.Input[4].SourceCount > 0) dict["gemShape"] = sPar;
            // Input labelled Gem Vertical is stored under the key "vertical".
            sPar = null; bPar = false; if (DA.GetData(5, ref bPar) && Params.Input[5].SourceCount > 0) dict["vertical"] = bPar;
            bPar = false; dPar = 0.0; if (DA.GetData(6, ref dPar) && Params.Input[6].SourceCount > 0) dict["innerWidth"] = dPar;
            // Input labelled Inner Depth is stored under the key "innerHeight".
            dPar = 0.0; if (DA.GetData(7, ref dPar) && Params.Input[7].SourceCount > 0) dict["innerHeight"] = dPar;
            dPar = 0.0; bPar = false; if (DA.GetData(8, ref bPar) && Params.Input[8].SourceCount > 0) dict["brightCut"] = bPar;
            bPar = false; dPar = 0.0; if (DA.GetData(9, ref dPar) && Params.Input[9].SourceCount > 0) dict["margin"] = dPar;
            // Setting Mode (FLUSH, NONE, SHARED or SCALLOPED per its description) is stored under
            // "typeProng" and is not checked against those values.
            dPar = 0.0; sPar = null; if (DA.GetData(10, ref sPar) && Params.Input[10].SourceCount > 0) dict["typeProng"] = sPar;
            // Prong Gem Inside is stored under the key "gemInside".
            sPar = null; bPar = false; if (DA.GetData(11, ref bPar) && Params.Input[11].SourceCount > 0) dict["gemInside"] = bPar;
            bPar = false; dPar = 0.0; if (DA.GetData(12, ref dPar) && Params.Input[12].SourceCount > 0) dict["prongDiameter"] = dPar;
            dPar = 0.0; if (DA.GetData(13, ref dPar) && Params.Input[13].SourceCount > 0) dict["prongHeight"] = dPar;
            dPar = 0.0; if (DA.GetData(14, ref dPar) && Params.Input[14].SourceCount > 0) dict["prongMoveInZ"] = dPar;
            // Prong Extension For Mfg is stored under "extensionForManufacturing".
            dPar = 0.0; if (DA.GetData(15, ref dPar) && Params.Input[15].SourceCount > 0) dict["extensionForManufacturing"] = dPar;
            dPar = 0.0; bPar = false; if (DA.GetData(16, ref bPar) && Params.Input[16].SourceCount > 0) dict["automaticProngDiameter"] = bPar;
            // Cutter group, indices 17 to 27, all stored with a "cutters" prefix.
            bPar = false; if (DA.GetData(17, ref bPar) && Params.Input[17].SourceCount > 0) dict["cuttersEnable"] = bPar;
            bPar = false; sPar = null; if (DA.GetData(18, ref sPar) && Params.Input[18].SourceCount > 0) dict["cuttersMode"] = sPar;
            sPar = null; dPar = 0.0; if (DA.GetData(19, ref dPar) && Params.Input[19].SourceCount > 0) dict["cuttersStartHeight"] = dPar;
            dPar = 0.0; if (DA.GetData(20, ref dPar) && Params.Input[20].SourceCount > 0) dict["cuttersStartWidth"] = dPar;
            dPar = 0.0; if (DA.GetData(21, ref dPar) && Params.Input[21].SourceCount > 0) dict["cuttersEndHeight"] = dPar;
            dPar = 0.0; if (DA.GetData(22, ref dPar) && Params.Input[22].SourceCount > 0) dict["cuttersEndWidth"] = dPar;
            dPar = 0.0; sPar = null; if (DA.GetData(23, ref sPar) && Params.Input[23].SourceCount > 0) dict["cuttersShape"] = sPar;
            sPar = null; dPar = 0.0; if (DA.GetData(24, ref dPar) && Params.Input[24].SourceCount > 0) dict["cuttersLength"] = dPar;
            dPar = 0.0; if (DA.GetData(25, ref dPar) && Params.Input[25].SourceCount > 0) dict["cuttersMoveInZ"] = dPar;
            dPar = 0.0; if (DA.GetData(26, ref dPar) && Params.Input[26].SourceCount > 0) dict["cuttersMoveMiddleInZ"] = dPar;
            dPar = 0.0; if (DA.GetData(27, ref dPar) && Params.Input[27].SourceCount > 0) dict["cuttersShapeScale"] = dPar;
            // Vertical-cutter group, indices 28 to 35, uses a "vCutters" prefix; unlike the cutter
            // group it has no shape, shape scale or move-middle input.
            dPar = 0.0; bPar = false; if (DA.GetData(28, ref bPar) && Params.Input[28].SourceCount > 0) dict["vCuttersEnable"] = bPar;
            bPar = false; sPar = null; if (DA.GetData(29, ref sPar) && Params.Input[29].SourceCount > 0) dict["vCuttersMode"] = sPar;
            sPar = null; dPar = 0.0; if (DA.GetData(30, ref dPar) && Params.Input[30].SourceCount > 0) dict["vCuttersStartHeight"] = dPar;
            dPar = 0.0; if (DA.GetData(31, ref dPar) && Params.Input[31].SourceCount > 0) dict["vCuttersStartWidth"] = dPar;
            dPar = 0.0; if (DA.GetData(32, ref dPar) && Params.Input[32].SourceCount > 0) dict["vCuttersEndHeight"] = dPar;
            dPar = 0.0; if (DA.GetData(33, ref dPar) && Params.Input[33].SourceCount > 0) dict["vCuttersEndWidth"] = dPar;
            dPar = 0.0; if (DA.GetData(34, ref dPar) && Params.Input[34].SourceCount > 0) dict["vCuttersLength"] = dPar;
            dPar = 0.0; if (DA.GetData(35, ref dPar) && Params.Input[35].SourceCount > 0) dict["vCuttersMoveInZ"] = dPar;
            // Drill group, indices 36 to 40, stored with a "drill" prefix.
            dPar = 0.0; bPar = false; if (DA.GetData(36, ref bPar) && Params.Input[36].SourceCount > 0) dict["drillEnable"] = bPar;
            bPar = false; sPar = null; if (DA.GetData(37, ref sPar) && Params.Input[37].SourceCount > 0) dict["drillShape"] = sPar;
            sPar = null; dPar = 0.0; if (DA.GetData(38, ref dPar) && Params.Input[38].SourceCount > 0) dict["drillWidth"] = dPar;
            dPar = 0.0; if (DA.GetData(39, ref dPar) && Params.Input[39].SourceCount > 0) dict["drillHeight"] = dPar;
            dPar = 0.0; bPar = false; if (DA.GetData(40, ref bPar) && Params.Input[40].SourceCount > 0) dict["drillAllowIntersection"] = bPar;

            // Distribution: ANGLE (the gems cover the angle) or COUNT (a fixed number per side).
            string sMod = null; int iCount = 0;
            // Empty or whitespace-only text is dropped. Anything else is trimmed and upper-cased
            // with the invariant culture, so " count " becomes "COUNT". Other text is not checked
            // against ANGLE or COUNT, so "foo" is stored as "FOO". The count read that follows
            // keeps only wired values above zero: 0 or -3 leave "count" absent, while 4 stores the
            // int 4.
            if (DA.GetData(41, ref sMod) && Params.Input[41].SourceCount > 0 && !string.IsNullOrWhiteSpace(sMod))
                dict["mode"] = sMod.Trim().ToUpperInvariant();
            // Exact number of gems per side (count mode).
            if (DA.GetData(42, ref iCount) && Params.Input[42].SourceCount > 0 && iCount > 0) dict["count"] = iCount;

            // The channel sits under the stones only in SHARED and SCALLOPED; FLUSH never has it.
            bool bRemoveCh = false;
            // Only the wiring is checked, so a wired false is stored as false, which downstream
            // code can tell apart from a missing key.
            if (DA.GetData(43, ref bRemoveCh) && Params.Input[43].SourceCount > 0) dict["enableScallopRemoveChannel"] = bRemoveCh;

            // Wraps the dictionary for the single output; a failed license check earlier means
            // this line is never reached.
            DA.SetData(0, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// A hidden exposure keeps the component out of the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CATHEDRAL_GEMS;
        /// <summary>
        /// Grasshopper matches saved definitions to components by this id, so changing it breaks
        /// the link from existing files to this component.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("e2f3a4b5-0003-4e03-9a03-a00000000003");

        /// <summary>
        /// Passes this component, the reader and base.Read as a callback to ReaderIO.Read, which
        /// decides how reading proceeds and what result is returned.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }
}
