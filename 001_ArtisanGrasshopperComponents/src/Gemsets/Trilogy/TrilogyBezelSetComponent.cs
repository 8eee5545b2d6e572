/*
 * Builds bezel geometry for a three-stone set inside Grasshopper. SolveInstance reads the three
 * gems and the optional parameter dictionaries. It starts from a TrilogyBezelSet parsed from the
 * JSON input, or from one built from default profile assets, and then lays the wired centre and
 * side dictionaries and the wired cut flags over it. The finished set goes, with each gem and its
 * own plane, to TrilogyBezelSetObject.Compute, whose breps and placed gems fill the first two
 * outputs. The third output flattens the set back into prefixed keys.
 */
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;

namespace ArtisanGrasshopper.Components.Gemsets.Trilogy
{
    /// <summary>
    /// TrilogyBezelSetComponent - bezels over a three stones set (as output by the Three Stones component).
    /// Inputs: 0 Gems (typed list: center, side A, side B), 1 Bezel + 2 Cutters + 3 AirGaps params
    /// (centre), 4 Side Bezel + 5 Side Cutters + 6 Side AirGaps params, 7 CutByRingSize,
    /// 8 CutSidesByRingSize, 9 Mode, 10 JSON. Outputs: 0 Breps, 1 Gems, 2 JSON (reader-compatible keys).
    /// Precedence (JSON -> Param components): only the values the Param components hold change.
    /// Wiring any Side input sets SideEdition = true and applies the Side params to the sides.
    /// Takes: GemObject (typed list), dictionaries x6, bool x2, string (mode), string (json).
    /// Returns: Breps, GemObject (typed list), GH_ParamsDictionary (json, reader-compatible keys).
    /// </summary>
    public class TrilogyBezelSetComponent : GH_Component
    {
        /// <summary>
        /// Input slot indices; they must match the order of the AddParameter calls in
        /// RegisterInputParams, where Gems is added first and JSON last.
        /// </summary>
        private const int InGems = 0;
        private const int InBezel = 1, InCutters = 2, InAirgaps = 3;
        private const int InSideBezel = 4, InSideCutters = 5, InSideAirgaps = 6;
        private const int InCutByRingSize = 7, InCutSidesByRingSize = 8;
        private const int InComputationMode = 9, InJson = 10;
        /// <summary>
        /// Output indices follow the order of the three AddParameter calls in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0, OutGems = 1, OutJson = 2;

        public TrilogyBezelSetComponent()
            : base("Trilogy Bezel Set", "Trilogy Bezels", "Bezels over a three stones set (center gem + two side gems, as output by the Three Stones component). The Bezel params components feed the centre and, optionally, the sides.", "Diamonds", "Gemsets - Trilogy") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Gems is the only required input; TrilogyShared.ReadGems later splits the list into
            // center, side A and side B.
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems",
                "The three gems of the set: center, side A, side B", GH_ParamAccess.list);
            pManager.AddGenericParameter("Bezel", "Bezel", "Centre bezel parameters (a Bezel - Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters", "Centre bezel cutters (a Bezel - Cutter Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Airgaps", "Airgaps", "Centre bezel airgaps (a Bezel - Airgap Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Side Bezel", "Side Bezel", "Side bezels parameters. Wiring any Side input enables side edition; otherwise the sides copy the centre. Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Side Cutters", "Side Cutters", "Side bezels cutters. Only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Side Airgaps", "Side Airgaps", "Side bezels airgaps. Only the values they carry change.", GH_ParamAccess.item);
            // The two cut flags and the mode carry defaults, so they always yield a value;
            // SolveInstance checks separately whether they were wired.
            pManager.AddBooleanParameter("Cut By Ring Size", "Cut", "Cut the centre bezel by the finger cylinder", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Cut Sides By Ring Size", "Cut Sides", "Cut the side bezels by the finger cylinder (side edition only)", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of a TrilogyBezelSet", GH_ParamAccess.item);
            // Slots 1 to 6 are the six parameter dictionaries, InBezel through InSideAirgaps;
            // leaving them unwired keeps the JSON or default values.
            for (int i = 1; i <= 6; i++) pManager[i].Optional = true;
            pManager[InJson].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Bezel breps", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "The gems as placed by the set", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The trilogy bezel set values as built (reader-compatible keys). A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reading is passed to ReaderIO.Read, which receives base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            GemObject center, sideA, sideB;
            // When ReadGems reports false, the solve ends with no outputs.
            if (!TrilogyShared.ReadGems(this, DA, InGems, out center, out sideA, out sideB)) return;

            // Literal slots 1 to 6 are the same as InBezel through InSideAirgaps; the null test
            // further down treats a null result as an unwired side input.
            var bezel = TrilogyShared.ReadDict(DA, 1);
            var cutters = TrilogyShared.ReadDict(DA, 2);
            var airgaps = TrilogyShared.ReadDict(DA, 3);
            var sideBezel = TrilogyShared.ReadDict(DA, 4);
            var sideCutters = TrilogyShared.ReadDict(DA, 5);
            var sideAirgaps = TrilogyShared.ReadDict(DA, 6);
            bool cutByRingSize = false, cutSidesByRingSize = false;
            string json = null;
            // The GetData results are ignored: the booleans keep false when nothing arrives, and
            // json stays null.
            DA.GetData(InCutByRingSize, ref cutByRingSize);
            DA.GetData(InCutSidesByRingSize, ref cutSidesByRingSize);
            DA.GetData(InJson, ref json);
            ComputationMode mode = TrilogyShared.ReadMode(DA, InComputationMode);

            TrilogyBezelSet set = null;
            // A blank or whitespace JSON string counts as absent. Text that fails to parse ends
            // the solve with an error, while the literal text null parses to a null set and falls
            // through to the defaults.
            if (!string.IsNullOrWhiteSpace(json))
            {
                try { set = JsonConvert.DeserializeObject<TrilogyBezelSet>(json); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }
            if (set == null)
            {
                // The default set uses the bezel profile asset, plus the closed profile asset
                // passed for both of the last two constructor arguments.
                var splitterAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.BEZEL_PROFILE);
                var closedAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
                set = new TrilogyBezelSet(splitterAsset, closedAsset, closedAsset);
            }

            // The overlays run after the base set is fixed, so any value a wired Param component
            // carries wins over the same value from JSON.
            TrilogyShared.Apply(set.Center.Parameters, bezel, this);
            TrilogyShared.Apply(set.Center.Cutters, cutters, this);
            TrilogyShared.Apply(set.Center.AirGaps, airgaps, this);

            // Side edition is switched on when at least one side dictionary arrived. It is never
            // switched off here, so a JSON set that already has SideEdition true keeps it with no
            // side inputs wired.
            if (sideBezel != null || sideCutters != null || sideAirgaps != null)
            {
                set.SideEdition = true;
                TrilogyShared.Apply(set.Sides.Parameters, sideBezel, this);
                TrilogyShared.Apply(set.Sides.Cutters, sideCutters, this);
                TrilogyShared.Apply(set.Sides.AirGaps, sideAirgaps, this);
            }
            // The booleans have defaults, so GetData alone can't tell wired from unwired;
            // SourceCount keeps the JSON value unless a wire feeds the input. Example: JSON with
            // CutByRingSize true and Cut unwired stays true.
            if (Params.Input[InCutByRingSize].SourceCount > 0) set.CutByRingSize = cutByRingSize;
            if (Params.Input[InCutSidesByRingSize].SourceCount > 0) set.CutByRingSizeSides = cutSidesByRingSize;

            Brep[] breps = null;
            GemObject[] gems = null;
            try
            {
                // Each gem travels with its own plane, so the bezels are built where the gems
                // already sit.
                var obj = new TrilogyBezelSetObject(set, center, center.Plane, sideA, sideA.Plane, sideB, sideB.Plane);
                string error = null;
                // A false result with an error text becomes a warning and the outputs are still
                // written; a false result with no text gives no message.
                if (!obj.Compute(mode, ref breps, ref gems, ref error) && !string.IsNullOrEmpty(error))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, error);
            }
            catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Trilogy bezel set generation failed: {ex.Message}"); return; }

            // Outputs are reached only when Compute didn't throw; breps and gems hold whatever
            // Compute filled in.
            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutGems, TrilogyShared.WrapGems(gems));
            // The centre is flattened under one prefix and EffectiveSides under another, and the
            // second pass is copied into the same dictionary.
            var values = ArtisanGrasshopper.Components.Shanks.ShankDictionary.Flatten(set.Center, "trilogy_bezel_set_center_");
            foreach (var kv in ArtisanGrasshopper.Components.Shanks.ShankDictionary.Flatten(set.EffectiveSides, "trilogy_bezel_set_sides_")) values[kv.Key] = kv.Value;
            values["trilogy_bezel_set_cut_by_ring_size"] = set.CutByRingSize;
            // The sides flag comes from EffectiveCutByRingSides, not from CutByRingSizeSides
            // directly.
            values["trilogy_bezel_set_cut_by_ring_size_sides"] = set.EffectiveCutByRingSides;
            DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(values));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_BEZEL_SET;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9E2B7D41-5C8A-4F36-A1D7-3B6E8C0F2A51");
    }
}
