/*
 * Builds a pave shank ring in Grasshopper: a metal band with longitudinal rows of gems, optional
 * cutters and prongs. SolveInstance layers the settings in a fixed order. It starts from the JSON
 * input or from defaults, then applies the wired diameter, merges the Band and Cutters
 * dictionaries key by key, and lets the Rows list replace the rows outright. PaveShankObject
 * computes the band, gems and prongs, and cutter solids from CutterObject are subtracted from the
 * band. The final model is serialized for the JSON output and passed with the Breps and gems to
 * PartsBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ShapesKernel.Gems;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Components.Assets;

namespace ArtisanGrasshopper.Components.Shanks.PaveShank
{
    /// <summary>
    /// Every input is optional, so with nothing wired it still tries to build a default shank for a
    /// 20 mm diameter.
    /// </summary>
    public class ArtisanPaveShankComponent : GH_Component
    {
        // Input indices - hardcoded for component architecture
        private const int InDiameter = 0;
        /// <summary>
        /// Each index must equal the position at which its parameter is added in
        /// RegisterInputParams, and InPartId is also the upper bound of the loop that makes the
        /// inputs optional.
        /// </summary>
        private const int InBand = 1;
        private const int InRows = 2;
        private const int InCutters = 3;
        private const int InComputationMode = 4;
        private const int InJson = 5;
        private const int InMaterial = 6;
        private const int InPartId = 7;

        // Output indices - hardcoded for component architecture  
        private const int OutBreps = 0;
        /// <summary>
        /// Each output index must match the order of the additions in RegisterOutputParams.
        /// </summary>
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutJson = 3;
        private const int OutParts = 4;

        public ArtisanPaveShankComponent()
          : base("Advanced Pave Shank", "AdvancedPaveShank",
              "Creates an advanced pave shank: a band with longitudinal rows of stones, optional cutters and prongs",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter (mm)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Band", "Band", "Band parameters (an Advanced Pave Shank - Band Params): top profile and opening. They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Rows", "Rows", "Gem rows: list of row dicts, one per longitudinal row (from Advanced Pave Shank - Row Params). When wired, they replace the rows of the JSON input; a row takes the row defaults for what it does not carry.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Cutters", "Cutters", "Cutter parameters (an Advanced Pave Shank - Cutters Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            // The RENDER default is persistent data, so the mode has a value even when unwired;
            // SolveInstance parses it without regard to case.
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of an Advanced Pave Shank", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts. Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);

            // The bound is inclusive, so inputs 0 to 7 all become optional; an input added after
            // InPartId would stay required unless this bound changes.
            for (int i = 0; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The band is always the first item, followed by the prongs.
            pManager.AddBrepParameter("Breps", "Breps", "Band Brep geometry (cutters subtracted when enabled) plus solid prongs", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The advanced pave shank record as built: every value of the shank (pave_shank_... keys). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band with its prongs (<path>) and the pave gems (<path>.pave_shank_gems).", GH_ParamAccess.list);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Hands the reading of saved component data to ReaderIO, passing base.Read along with
            // it.
            return ReaderIO.Read(this, reader, base.Read);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve ends here and every output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            // Get default ring profile asset
            Asset ringProfileAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

            // Inputs
            FingerSize fingerSize = new FingerSize
            {
                RegionId = "CUSTOM",
                Diameter = 20.0,
                Length = 20.0 * Math.PI,
                Size = (20.0).ToString()
            };

            // Fallback diameter in mm, the same value as the default fingerSize, kept when no wire
            // feeds the Diameter input.
            double diameter = 20.0;
            Dictionary<string, object> bandDict = null;
            Dictionary<string, object> cuttersDict = null;
            List<GH_ObjectWrapper> rowDicts = new List<GH_ObjectWrapper>();

            string jsonString = null;
            GH_ObjectWrapper goo = null;

            // A diameter counts only when a wire feeds the input, and only then does it replace
            // the finger size.
            bool hasDiameter = DA.GetData(InDiameter, ref diameter) && this.Params.Input[InDiameter].SourceCount > 0;
            if (hasDiameter)
            {
                fingerSize.Diameter = diameter;
                // The length is the circumference: a 17 mm diameter gives 17 × π ≈ 53.41 mm, and
                // Size becomes "17".
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            // Band params (optional, goes on top of JSON or defaults)
            if (DA.GetData(InBand, ref goo))
            {
                // A wrapper whose value is not a Dictionary<string, object> yields null here, and
                // the band settings are then left as they are.
                bandDict = goo.Value as Dictionary<string, object>;
            }

            // Rows (optional list, goes on top of JSON or defaults)
            DA.GetDataList(InRows, rowDicts);

            // Cutters params (optional, goes on top of JSON or defaults)
            goo = null;
            // goo was reset to null just above, so a failed read of Cutters cannot reuse the Band
            // wrapper.
            if (DA.GetData(InCutters, ref goo))
            {
                cuttersDict = goo.Value as Dictionary<string, object>;
            }

            // JSON (optional)
            DA.GetData(InJson, ref jsonString);

            string computationModeString = "RENDER";
            DA.GetData(InComputationMode, ref computationModeString);

            ComputationMode computationMode;
            // The mode string is trimmed and matched without regard to case, so " manufacturing "
            // selects MANUFACTURING; null or unknown text falls back to RENDER.
            if (!Enum.TryParse<ComputationMode>(computationModeString?.Trim(), true, out computationMode))
            {
                computationMode = ComputationMode.RENDER;
            }

            // Build shank
            ShapesKernel.Models.PaveShank paveShank = null;

            // Empty or whitespace JSON is treated as no JSON, and the shank comes from defaults.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                try
                {
                    paveShank = JsonConvert.DeserializeObject<ShapesKernel.Models.PaveShank>(jsonString);
                }
                catch (Exception ex)
                {
                    // Malformed JSON stops the solve with an error and no outputs, instead of
                    // falling back to defaults.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // Without JSON the shank is built from the finger size, which is either the wired one
            // or the 20 mm default. With JSON, its own finger size is kept unless a diameter is
            // wired.
            if (paveShank == null)
            {
                paveShank = new ShapesKernel.Models.PaveShank(fingerSize, ringProfileAsset);
            }
            else if (hasDiameter)
            {
                // The Classic section also gets a FingerSize built from the wired value, so both
                // places carry the wired diameter.
                paveShank.FingerSize = fingerSize;
                if (paveShank.Classic != null)
                {
                    paveShank.Classic.FingerSize = new FingerSize(fingerSize);
                }
            }

            // Ensure defaults exist so component parameters can override
            if (paveShank.Classic == null) paveShank.Classic = new PaveShankClassic();
            // These sections are filled in before the overrides below, which write into them
            // without null checks.
            if (paveShank.Rail == null) paveShank.Rail = new PaveShankGems();
            // An empty row list counts as missing and is replaced by the default rows.
            if (paveShank.Rail.Rows == null || paveShank.Rail.Rows.Count == 0) paveShank.Rail.Rows = PaveShankGems.DefaultRows();
            if (paveShank.Rail.Prongs == null) paveShank.Rail.Prongs = new List<PaveShankProng>();
            if (paveShank.Cutters == null) paveShank.Cutters = new PaveShankCutter();
            if (paveShank.Cutters.Parameters == null) paveShank.Cutters.Parameters = new Cutter();

            // Band params from the Band component: they go on top of the JSON or the defaults
            if (bandDict != null)
            {
                // Only the keys present in the dictionary change the profile; every other value
                // keeps what the JSON or the defaults set.
                var profile = paveShank.Classic.TopProfile;
                if (bandDict.ContainsKey("asset")) profile.Profile = bandDict["asset"] as Asset;
                // This runs after the "asset" key, so when both keys are present a non-null Asset
                // under "profile" wins.
                if (bandDict.ContainsKey("profile") && bandDict["profile"] is Asset o && o != null) profile.Profile = o;
                if (bandDict.ContainsKey("width")) profile.Width = Convert.ToDouble(bandDict["width"]);
                if (bandDict.ContainsKey("height")) profile.Height = Convert.ToDouble(bandDict["height"]);
                if (bandDict.ContainsKey("type")) profile.Type = Convert.ToString(bandDict["type"]);
                if (bandDict.ContainsKey("thickness")) profile.Thickness = Convert.ToDouble(bandDict["thickness"]);
                if (bandDict.ContainsKey("comfort")) profile.Comfort = Convert.ToDouble(bandDict["comfort"]);

                var advanced = paveShank.Classic.Advanced;
                // Opening settings live on Classic.Advanced, separate from the top profile, but
                // they come from the same Band dictionary.
                if (bandDict.ContainsKey("openingType")) advanced.OpeningType = Convert.ToString(bandDict["openingType"]);
                if (bandDict.ContainsKey("cutLength")) advanced.CutLength = Convert.ToDouble(bandDict["cutLength"]);
                if (bandDict.ContainsKey("cutBumping")) advanced.CutBumping = Convert.ToDouble(bandDict["cutBumping"]);
                if (bandDict.ContainsKey("strangleOpening")) advanced.StrangleOpening = Convert.ToDouble(bandDict["strangleOpening"]);
                if (bandDict.ContainsKey("strangleBaseX")) advanced.StrangleBaseX = Convert.ToDouble(bandDict["strangleBaseX"]);
                if (bandDict.ContainsKey("strangleBaseY")) advanced.StrangleBaseY = Convert.ToDouble(bandDict["strangleBaseY"]);
                if (bandDict.ContainsKey("strangleBaseZ")) advanced.StrangleBaseZ = Convert.ToDouble(bandDict["strangleBaseZ"]);
            }

            // Gem rows from the Rows input + Row Params: they replace the JSON or the default rows
            if (Params.Input[InRows].SourceCount > 0 && rowDicts.Count > 0)
            {
                var allRows = new List<PaveShankRow>();

                foreach (var rowWrapper in rowDicts)
                {
                    // Null wrappers and values that are not dictionaries are skipped. For example,
                    // three wired items with one null give two rows.
                    var rowDict = rowWrapper?.Value as Dictionary<string, object>;
                    if (rowDict == null) continue;

                    // Start from the defaults: a terse row takes them for what it does not carry
                    var row = new PaveShankRow();
                    if (rowDict.ContainsKey("gemSize")) row.GemSize = Convert.ToDouble(rowDict["gemSize"]);
                    if (rowDict.ContainsKey("offset")) row.Offset = Convert.ToDouble(rowDict["offset"]);
                    if (rowDict.ContainsKey("spacing")) row.Spacing = Convert.ToDouble(rowDict["spacing"]);
                    if (rowDict.ContainsKey("startAngle")) row.StartAngle = Convert.ToDouble(rowDict["startAngle"]);
                    if (rowDict.ContainsKey("endAngle")) row.EndAngle = Convert.ToDouble(rowDict["endAngle"]);
                    if (rowDict.ContainsKey("mirror")) row.Mirror = Convert.ToBoolean(rowDict["mirror"]);
                    // The Row Params component never writes colorHex, so this key only changes a
                    // row when a dictionary from another source carries it.
                    if (rowDict.ContainsKey("colorHex")) row.ColorHex = Convert.ToString(rowDict["colorHex"]);

                    allRows.Add(row);
                }

                // If every item was skipped, the list is empty and the JSON or default rows stay
                // in place.
                if (allRows.Count > 0)
                {
                    paveShank.Rail.Rows = allRows;
                }
            }

            // Cutters params from the Cutters component: they go on top of the JSON or the defaults
            if (cuttersDict != null)
            {
                // Only the keys that are present change; the Cutters Params component adds enabled
                // = true whenever any other cutter value is wired.
                var cutters = paveShank.Cutters;
                if (cuttersDict.ContainsKey("enabled")) cutters.Enabled = Convert.ToBoolean(cuttersDict["enabled"]);
                if (cuttersDict.ContainsKey("heightTop")) cutters.Parameters.HeightTop = Convert.ToDouble(cuttersDict["heightTop"]);
                if (cuttersDict.ContainsKey("sizeTop")) cutters.Parameters.SizeTop = Convert.ToDouble(cuttersDict["sizeTop"]);
                if (cuttersDict.ContainsKey("heightCrown")) cutters.Parameters.HeightCrown = Convert.ToDouble(cuttersDict["heightCrown"]);
                if (cuttersDict.ContainsKey("gemInside")) cutters.Parameters.GemInside = Convert.ToDouble(cuttersDict["gemInside"]);
                if (cuttersDict.ContainsKey("heightGirdle")) cutters.Parameters.HeightGirdle = Convert.ToDouble(cuttersDict["heightGirdle"]);
                if (cuttersDict.ContainsKey("sizeDrill")) cutters.Parameters.SizeDrill = Convert.ToDouble(cuttersDict["sizeDrill"]);
                if (cuttersDict.ContainsKey("heightPavilion")) cutters.Parameters.HeightPavilion = Convert.ToDouble(cuttersDict["heightPavilion"]);
                if (cuttersDict.ContainsKey("sizeBottom")) cutters.Parameters.SizeBottom = Convert.ToDouble(cuttersDict["sizeBottom"]);
                if (cuttersDict.ContainsKey("heightDrill")) cutters.Parameters.HeightDrill = Convert.ToDouble(cuttersDict["heightDrill"]);
                // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
                // even number, so 1.5 becomes 2 and 2.5 also becomes 2.
                if (cuttersDict.ContainsKey("drillType")) cutters.Parameters.DrillType = Convert.ToInt32(cuttersDict["drillType"]);
            }

            // Compute
            PaveShankObject shankObject = new PaveShankObject(paveShank, Plane.WorldXY);

            Curve[] boundaries;
            Brep shankBrep;
            string errorMessage;

            // A compute that reports success but returns no band Brep is still treated as a
            // failure, and nothing is output.
            if (!shankObject.Compute(out shankBrep, out boundaries, out errorMessage) || shankBrep == null)
            {
                // The kernel's own message is shown when it gives one; otherwise a generic one is
                // shown.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrWhiteSpace(errorMessage) ? "Advanced Pave Shank compute failed." : errorMessage);
                return;
            }

            // Gems
            GemObject[] gemObjects = shankObject.Gems();

            // Cutters boolean (when cutters are enabled and present)
            bool doCutters = paveShank.Cutters.Enabled && paveShank.Cutters.Parameters != null;
            // Cutters are skipped when they are disabled or when the compute produced no gems.
            if (doCutters && gemObjects != null && gemObjects.Length > 0)
            {
                Brep[] cutterBreps = null;
                try
                {
                    // One cutter solid is built per gem, and the other two outputs of
                    // ComputeGemObjects are discarded.
                    var cutterObject = new CutterObject(gemObjects, paveShank.Cutters.Parameters);
                    cutterObject.ComputeGemObjects(computationMode, out _, out _, out List<Brep> cutterList);
                    cutterBreps = cutterList?.ToArray();
                }
                catch (Exception cutterEx)
                {
                    // A cutter failure is only a warning: cutterBreps stays null and the band is
                    // kept whole.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Cutter compute failed: " + cutterEx.Message);
                }

                // The boolean runs only when there are cutter solids, and it uses a tolerance of
                // 0.001 in model units.
                Brep[] difference = (cutterBreps == null || cutterBreps.Length == 0)
                    ? null
                    : Brep.CreateBooleanDifference(new[] { shankBrep }, cutterBreps, 0.001);

                if (difference != null && difference.Length > 0)
                {
                    // When the difference splits the band, the piece with the largest volume is
                    // kept. For example, pieces of 1200 and 3 cubic units keep the 1200 one.
                    shankBrep = difference.Length == 1
                        ? difference[0]
                        : difference.OrderByDescending(b => b.GetVolume()).First();
                }
                else
                {
                    // This warning also appears when the cutter compute threw or returned no
                    // solids, because difference is then null.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The cutter boolean failed; the band is output without cutters.");
                }
            }

            // Outputs
            List<Brep> breps = new List<Brep> { shankBrep };
            // Prongs come after the band, so breps[0] is always the band (cut or uncut).
            foreach (var prongBrep in shankObject.ProngBreps)
                if (prongBrep != null) breps.Add(prongBrep);

            List<Mesh> meshes = new List<Mesh>();
            // Each gem's mesh is tried on its own. A failure gives a warning and skips that mesh,
            // so Meshes can hold fewer items than Gems.
            if (gemObjects != null)
            {
                foreach (var gemObject in gemObjects)
                {
                    try
                    {
                        var mesh = gemObject.GetMesh();
                        if (mesh != null) meshes.Add(mesh);
                    }
                    catch (Exception meshEx)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + meshEx.Message);
                    }
                }
            }

            DA.SetDataList(OutBreps, breps);
            // WrapGems drops null gems, so the Gems output can also be shorter than the gem array.
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, meshes);

            // JSON output
            var shankRecord = PaveShankBackendSerializer.ToDictionary(paveShank);
            // The record is taken from the model after all overrides, so it shows the values that
            // were actually computed.
            DA.SetData(OutJson, new GH_ParamsDictionary(shankRecord));

            // Parts output: the band is the "shank.main" part (metal), the gems go with it
            string partId = null;
            string material = null;
            // Index 7 is the Part ID input and index 6 is the Material input; both stay null when
            // unwired.
            DA.GetData(7, ref partId);
            DA.GetData(6, ref material);
            // "shank.main" is the fallback path when Part ID is empty; Material is passed through
            // as read.
            var pieces = new PartsBuilder(this, partId, "shank.main", material);

            // The metal part carries the band and prongs together with the shank record.
            pieces.Metal(null, null, breps, shankRecord);
            // The gem part is added only when there are gems, under the pave_shank_gems key with
            // the PAVE type.
            if (gemObjects != null && gemObjects.Length > 0)
                pieces.Gems("pave_shank_gems", null, gemObjects, "PAVE", null);

            DA.SetDataList(OutParts, pieces.Parts);
        }

        /// <summary>
        /// Null input gives an empty list, and null entries are skipped.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var list = new List<GH_GemObject>();
            if (gemObjects == null) return list;
            foreach (var gem in gemObjects)
            {
                if (gem != null) list.Add(new GH_GemObject(gem));
            }
            return list;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_PAVE;
        /// <summary>
        /// Saved definitions find this component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7D3B5A9E-64C2-4F81-B0DA-9E1C57A24F63");
    }
}
