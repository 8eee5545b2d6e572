/*
 * Builds bezel geometry around a connected gem and sends it out as Breps, a JSON record, a
 * semantic text, a record scheme and parts. When the JSON input carries text, it is deserialized
 * into a Bezel model; otherwise the model starts from default assets. The record's bezel_ fields
 * are also turned into three section dictionaries by the reader components' BuildConnector
 * methods, and the Bezel, Cutters and Airgaps inputs are laid over them. The merged sections are
 * written field by field onto the model, which a BezelObject computes in the chosen mode. The
 * final model then feeds the JSON, semantic and parts outputs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShapesKernel.Objects;

using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Components.Readers.Primary;
namespace ArtisanGrasshopper.Components.Gemsets.Bezel
{
    public class ArtisanBezelComponent : GH_Component
    {
        // Index constants - makes code self-documenting and prevents off-by-one errors
        // When adding new outputs, update these indices instead of hardcoding numbers
        private const int OutBreps = 0;
        private const int OutJson = 1;
        private const int OutSemantic = 2;
        private const int OutScheme = 3;
        private const int OutParts = 4;

        // --- Input indices (must track the input registration order) ---
        private const int InGem = 0;
        private const int InBezel = 1;
        private const int InCutters = 2;
        private const int InAirgaps = 3;
        private const int InComputationMode = 4;
        private const int InJson = 5;
        private const int InMaterial = 6;
        private const int InPartId = 7;

        public ArtisanBezelComponent()
            : base("Bezel", "Bezel",
                  "Creates a bezel from a GemObject",
                  "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The gem is the only required input. When it is unwired, SolveInstance stops right
            // after the scheme is set.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the bezel for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Bezel", "Bezel", "Basic bezel parameters (a Bezel - Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters", "Cutter parameters (a Bezel - Cutter Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Airgaps", "Airgaps", "Airgap parameters (a Bezel - Airgap Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            // The default text is the enum name itself, so an unwired input reads as RENDER
            // without needing the parse fallback further down.
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, ComputationMode.RENDER.ToString());
            pManager.AddGenericParameter("JSON", "JSON", "The bezel record of the design: wire the JSON output of the Bezel Reader. It sets the bezel, the cutters and the airgaps; the section inputs (Bezel, Cutters, Airgaps) then change only the values they carry. The JSON of a whole Bezel model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).", GH_ParamAccess.item);
            // Marks inputs 1 through 7 (Bezel to Part ID) as optional. A new input added after
            // them also needs this range widened, or it becomes required.
            for (int i = 1; i <= 7; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the bezel", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The bezel record as built: every value of the bezel, with the same keys as the JSON input (bezel_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the bezel", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a bezel record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The bezel as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // The scheme comes out before the validations below: it describes a record,
            // not a bezel, so it is there even with no gem connected or an empty one.
            // A Part ID with an instance places the record under it.
            // Last input = the Part ID.
            string partId = null;
            // The return value is ignored. An unwired Part ID leaves partId null, and that null
            // goes both to RecordInput.Scheme here and to PartsBuilder later.
            DA.GetData(InPartId, ref partId);
            DA.SetData(OutScheme, RecordInput.Scheme(Components.Readers.Primary.GemsetSchemes.ForType(Components.Readers.Primary.GemsetType.Bezel), "gemset", partId));

            GH_GemObject gemInGoo = null;
            // GetData fails when the gem input is empty, which ends the solve with only the scheme
            // set and no message of its own.
            if (!DA.GetData(InGem, ref gemInGoo)) return;

            GemObject selectedGem = gemInGoo?.Value;

            // A wired item whose wrapped GemObject is null is reported as an error instead of
            // being skipped silently.
            if (selectedGem == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
            }
            else
            {
                Dictionary<string, object> bazelInputParams = null;
                Dictionary<string, object> basetInputParams = null;
                Dictionary<string, object> airgaptInputParams = null;
                // One wrapper is reused for the three section reads. Each assignment runs only
                // when its own GetData succeeds, so an unwired section never picks up the previous
                // section's value. A wrapped value that is not a Dictionary<string, object>
                // becomes null through the as cast, and that section is then ignored.
                GH_ObjectWrapper inputWrapper = null;

                if (DA.GetData(InBezel, ref inputWrapper)) bazelInputParams = inputWrapper.Value as Dictionary<string, object>;

                if (DA.GetData(InCutters, ref inputWrapper)) basetInputParams = inputWrapper.Value as Dictionary<string, object>;

                if (DA.GetData(InAirgaps, ref inputWrapper)) airgaptInputParams = inputWrapper.Value as Dictionary<string, object>;

                // RecordInput.Read yields two things: a JObject for the field-by-field merge and
                // the raw text for full deserialization. A false result ends the solve before any
                // geometry is built.
                if (!RecordInput.Read(this, DA, InJson, "bezel_", out var jsonObject, out var jsonText)) return;

                ShapesKernel.Models.Bezel bezelModel = null;
                if (jsonText != null)
                {
                    try
                    {
                        // Deserializing the whole text gives the model every value the record
                        // carries. A parse exception is reported, and the solve stops with only
                        // the scheme output set.
                        bezelModel = JsonConvert.DeserializeObject<ShapesKernel.Models.Bezel>(jsonText);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                        return;
                    }
                }


                // With no JSON, or text that deserializes to null, the model starts from default
                // assets: a bezel profile for the wall and one closed profile each for the cutters
                // and the airgaps.
                if (bezelModel == null)
                {
                    var assetPagodaNeutral = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.BEZEL_PROFILE);
                    var assetCutterPagodaNeutral = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
                    var assetAirgapNeutral = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
                    bezelModel = new ShapesKernel.Models.Bezel(assetPagodaNeutral, assetCutterPagodaNeutral, assetAirgapNeutral);
                }

                // The JSON record is the base of the design: the three sections just
                // go on top of it, field by field, the ones they carry.
                if (jsonObject != null)
                {
                    // Each reader's BuildConnector maps the snake_case bezel_ fields to the
                    // camelCase keys applied below. The wired section dictionary is passed second
                    // to RecordInput.Over. Without a JSON object the sections stay as wired, or
                    // null.
                    bazelInputParams = RecordInput.Over(BezelParamsReaderComponent.BuildConnector(jsonObject, this), bazelInputParams);
                    basetInputParams = RecordInput.Over(BezelCutterReaderComponent.BuildConnector(jsonObject, this), basetInputParams);
                    airgaptInputParams = RecordInput.Over(BezelAirgapReaderComponent.BuildConnector(jsonObject, this), airgaptInputParams);
                }

                // The model receives the raw Gem, not the GemObject wrapper. The wrapper's Plane
                // is used later to place the BezelObject.
                bezelModel.SetGem(selectedGem.Gem, false, false);

                if (bazelInputParams != null)
                {
                    // Only keys present in the dictionary are written, so a field that neither the
                    // record nor the section carries keeps the model's deserialized or default
                    // value. An asset entry that is not an Asset sets the profile to null through
                    // the as cast.
                    if (bazelInputParams.ContainsKey("asset")) bezelModel.Parameters.Profile = bazelInputParams["asset"] as Asset;
                    if (bazelInputParams.ContainsKey("height")) bezelModel.Parameters.Height = Convert.ToDouble(bazelInputParams["height"]);
                    if (bazelInputParams.ContainsKey("width")) bezelModel.Parameters.Width = Convert.ToDouble(bazelInputParams["width"]);
                    if (bazelInputParams.ContainsKey("gemInside")) bezelModel.Parameters.GemInside = Convert.ToDouble(bazelInputParams["gemInside"]);
                    if (bazelInputParams.ContainsKey("girdleHeight")) bezelModel.Parameters.GirdleHeight = Convert.ToDouble(bazelInputParams["girdleHeight"]);
                    if (bazelInputParams.ContainsKey("girdleWidth")) bezelModel.Parameters.GirdleWidth = Convert.ToDouble(bazelInputParams["girdleWidth"]);
                    if (bazelInputParams.ContainsKey("bottomWidth")) bezelModel.Parameters.BottomWidth = Convert.ToDouble(bazelInputParams["bottomWidth"]);
                    if (bazelInputParams.ContainsKey("wallAngle")) bezelModel.Parameters.WallAngle = Convert.ToDouble(bazelInputParams["wallAngle"]);
                    if (bazelInputParams.ContainsKey("seatWidth")) bezelModel.Parameters.SeatWidth = Convert.ToDouble(bazelInputParams["seatWidth"]);
                    // Support is the only integer field of this section. Convert.ToInt32 rounds a
                    // double to the nearest integer, with ties going to even: 3.7 becomes 4 and
                    // 2.5 becomes 2.
                    if (bazelInputParams.ContainsKey("support")) bezelModel.Parameters.Support = Convert.ToInt32(bazelInputParams["support"]);
                    if (bazelInputParams.ContainsKey("supportWidth")) bezelModel.Parameters.SupportWidth = Convert.ToDouble(bazelInputParams["supportWidth"]);
                    if (bazelInputParams.ContainsKey("supportThickness")) bezelModel.Parameters.SupportThickness = Convert.ToDouble(bazelInputParams["supportThickness"]);
                }

                // These cutter keys match the ones produced by BezelCutterParametersComponent and
                // BezelCutterReaderComponent.BuildConnector.
                if (basetInputParams != null)
                {
                    if (basetInputParams.ContainsKey("asset")) bezelModel.Cutters.Profile = basetInputParams["asset"] as Asset;
                    if (basetInputParams.ContainsKey("enable")) bezelModel.Cutters.Enable = Convert.ToBoolean(basetInputParams["enable"]);
                    if (basetInputParams.ContainsKey("number")) bezelModel.Cutters.Number = Convert.ToInt32(basetInputParams["number"]);
                    if (basetInputParams.ContainsKey("width")) bezelModel.Cutters.Width = Convert.ToDouble(basetInputParams["width"]);
                    if (basetInputParams.ContainsKey("height")) bezelModel.Cutters.Height = Convert.ToDouble(basetInputParams["height"]);
                    if (basetInputParams.ContainsKey("rotation")) bezelModel.Cutters.Rotation = Convert.ToDouble(basetInputParams["rotation"]);
                    if (basetInputParams.ContainsKey("rotationV")) bezelModel.Cutters.RotationV = Convert.ToDouble(basetInputParams["rotationV"]);
                    if (basetInputParams.ContainsKey("rotationGlobal")) bezelModel.Cutters.RotationGlobal = Convert.ToDouble(basetInputParams["rotationGlobal"]);
                    if (basetInputParams.ContainsKey("moveInVertical")) bezelModel.Cutters.MoveInVertical = Convert.ToDouble(basetInputParams["moveInVertical"]);
                }

                // Airgaps use the same key set as the cutters, applied to the AirGaps section.
                if (airgaptInputParams != null)
                {
                    if (airgaptInputParams.ContainsKey("asset")) bezelModel.AirGaps.Profile = airgaptInputParams["asset"] as Asset;
                    if (airgaptInputParams.ContainsKey("enable")) bezelModel.AirGaps.Enable = Convert.ToBoolean(airgaptInputParams["enable"]);
                    if (airgaptInputParams.ContainsKey("number")) bezelModel.AirGaps.Number = Convert.ToInt32(airgaptInputParams["number"]);
                    if (airgaptInputParams.ContainsKey("width")) bezelModel.AirGaps.Width = Convert.ToDouble(airgaptInputParams["width"]);
                    if (airgaptInputParams.ContainsKey("height")) bezelModel.AirGaps.Height = Convert.ToDouble(airgaptInputParams["height"]);
                    if (airgaptInputParams.ContainsKey("rotation")) bezelModel.AirGaps.Rotation = Convert.ToDouble(airgaptInputParams["rotation"]);
                    if (airgaptInputParams.ContainsKey("rotationV")) bezelModel.AirGaps.RotationV = Convert.ToDouble(airgaptInputParams["rotationV"]);
                    if (airgaptInputParams.ContainsKey("rotationGlobal")) bezelModel.AirGaps.RotationGlobal = Convert.ToDouble(airgaptInputParams["rotationGlobal"]);
                    if (airgaptInputParams.ContainsKey("moveInVertical")) bezelModel.AirGaps.MoveInVertical = Convert.ToDouble(airgaptInputParams["moveInVertical"]);
                }

                var gemPlane = selectedGem.Plane;

                // Computation mode input
                string compModeStr = ComputationMode.RENDER.ToString();
                DA.GetData(InComputationMode, ref compModeStr);

                // Parsing trims the text and ignores case, so " manufacturing " selects
                // MANUFACTURING. Anything that does not parse, including null from an empty wire,
                // falls back to RENDER.
                if (!Enum.TryParse(compModeStr?.Trim(), true, out ComputationMode computationMode))
                    computationMode = ComputationMode.RENDER;

                // All overrides are applied by this point. BezelObject pairs the model with the
                // gem's plane, and Compute fills the main Brep by reference.
                var bezelObject = new BezelObject(bezelModel, gemPlane);

                Rhino.Geometry.Brep breps = null;
                Rhino.Geometry.Brep[] otherBreps = null;
                string warning = null;
                bezelObject.Compute(computationMode, ref breps, ref otherBreps, ref warning);

                // Only the main Brep is output. It is wrapped in a one-item list because both the
                // output and PartsBuilder.Metal take lists.
                var breps2 = new List<Rhino.Geometry.Brep> { breps };
                DA.SetDataList(OutBreps, breps2);

                // The dictionary is built from the model after every override, so the JSON output
                // shows the values actually used, under the same keys as the JSON input. The same
                // dictionary is handed to the parts.
                var bezelDict = BezelBackendSerializer.ToDictionary(bezelModel);
                DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(bezelDict));

                var semantic = ArtisanGrasshopper.Semantics.GetSemantics(bezelModel);
                DA.SetData(OutSemantic, semantic);

                // The metal token for the parts (optional, empty = GOLD_WHITE_18)
                string materialInput = null;
                DA.GetData(InMaterial, ref materialInput);

                // Where this component's parts go in the design: section.id. Empty = gemset.main
                var parts = new PartsBuilder(this, partId, "gemset.main", materialInput);
                // The bezel is registered as metal parts from the same Brep list and record
                // dictionary that fed the outputs above.
                parts.Metal(null, null, breps2, bezelDict);
                DA.SetDataList(OutParts, parts.Parts);
            }
        }

        /// <summary>
        /// Document loading goes through ReaderIO, which receives base.Read as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.BEZEL;

        /// <summary>
        /// Grasshopper identifies saved instances by this GUID, so changing it breaks existing
        /// definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("77E5E642-0B15-49A7-A1DA-163C64A65C4B");
    }
}
