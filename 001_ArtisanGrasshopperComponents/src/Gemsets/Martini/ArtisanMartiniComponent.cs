/*
 * Builds a martini gemset around one input gem and publishes its geometry, side gems, effective
 * record, text description, field scheme and capsule parts. A solve first emits the scheme, then
 * needs a valid gem. It then layers the values in this order: a record parsed from the JSON input,
 * then the values each section input carries, then the gem set onto the model, then per-key
 * overrides. The finished model is computed on the gem's plane in the chosen mode. Its serialized
 * dictionary feeds both the JSON output and the metal part, so every output reflects the values
 * after all overrides.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Components.Readers.Primary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    public class ArtisanMartiniComponent : GH_Component
    {
        /// <summary>
        /// Output slot indices; each must equal the position at which RegisterOutputParams adds
        /// that output (Breps first, Parts seventh), or SetData writes to the wrong slot.
        /// </summary>
        private const int OutBreps = 0, OutGems = 1, OutMeshes = 2, OutJson = 3, OutSemantic = 4, OutScheme = 5, OutParts = 6;

        /// <summary>
        /// Input slot indices, matching the order of the AddParameter calls in RegisterInputParams.
        /// The optional-flag loop there relies on InProngs through InPartId being one contiguous
        /// range.
        /// </summary>
        private const int InGem = 0, InProngs = 1, InUpperRail = 2, InSideBezel = 3,
            InComputationMode = 4, InJson = 5, InMaterial = 6, InPartId = 7;

        public ArtisanMartiniComponent() : base(
            "Martini", "Martini",
            "Creates a martini gemset from a GemObject",
            "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the martini for", GH_ParamAccess.item);

            // Each section is its own input, with the JSON after them: what each one edits sits together
            pManager.AddGenericParameter("Prongs", "Prongs", "Prong parameters (a Martini - Prong Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Upper Rail", "Upper Rail", "Upper rail parameters (a Martini - Upper Rail Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Side Bezel", "Side Bezel", "Side bezel parameters (a Martini - Side Bezel Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");

            pManager.AddGenericParameter("JSON", "JSON", "The martini record of the design: wire the JSON output of the Martini Reader. It sets the prongs, the upper rail and the side bezel; the section inputs (Prongs, Upper Rail, Side Bezel) then change only the values they carry. The JSON of a whole Martini model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).", GH_ParamAccess.item);
            // Every input from Prongs to Part ID becomes optional, so Gem is the only required
            // input. The loop bounds depend on InPartId being the last index.
            for (int i = InProngs; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the martini", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Side gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Gems Meshes", "Side gem meshes", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The martini record as built: every value of the martini, with the same keys as the JSON input (martini_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the martini", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a martini record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this martini for Capsule Output: the metal (<path>) and the side gems (<path>.martini_gems).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve stops before any output is set, including Scheme.
            if (!ArtisanLicense.Require(this)) return;
            // The Part ID stays null when unwired. It is read this early because the scheme below
            // needs it.
            string partId = null; DA.GetData(InPartId, ref partId);
            // The scheme is written before the gem is read, so the Scheme output is filled even
            // when the solve stops for a missing or invalid gem.
            DA.SetData(OutScheme, RecordInput.Scheme(
                GemsetSchemes.ForType(GemsetType.Martini), "gemset", partId));
            GH_GemObject ghGem = null;
            // With no gem wired, GetData returns false and the solve ends without a message. A
            // wired gem whose value is null reaches the error below instead.
            if (!DA.GetData(InGem, ref ghGem)) return;
            GemObject gemObj = ghGem != null ? ghGem.Value : null;
            if (gemObj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            // Each section is its own input: its values go on top of the JSON
            Dictionary<string, object> prongsParams = null;
            Dictionary<string, object> upperRailParams = null;
            Dictionary<string, object> sideBezelParams = null;
            GH_ObjectWrapper prongsWrapper = null;
            // The as-cast leaves a section null when its wire carries something other than a
            // string-keyed dictionary. Such a section is then skipped entirely rather than raising
            // an error.
            if (DA.GetData(InProngs, ref prongsWrapper))
                prongsParams = prongsWrapper.Value as Dictionary<string, object>;
            GH_ObjectWrapper upperRailWrapper = null;
            if (DA.GetData(InUpperRail, ref upperRailWrapper))
                upperRailParams = upperRailWrapper.Value as Dictionary<string, object>;
            GH_ObjectWrapper sideBezelWrapper = null;
            if (DA.GetData(InSideBezel, ref sideBezelWrapper))
                sideBezelParams = sideBezelWrapper.Value as Dictionary<string, object>;

            // A false return ends the solve. Otherwise the JSON input yields a connector for
            // section readers, raw JSON text, or both, filtered by the martini_ key prefix.
            if (!RecordInput.Read(this, DA, InJson, "martini_", out var buildConnector, out string jsonString)) return;
            if (buildConnector != null)
            {
                // Each section reader turns the connector into its own dictionary. The wired
                // section dictionary is passed second, so its keys are layered over the record's
                // values as the input descriptions state.
                prongsParams = RecordInput.Over(MartiniProngReaderComponent.BuildConnector(buildConnector, this), prongsParams);
                upperRailParams = RecordInput.Over(MartiniUpperRailReaderComponent.BuildConnector(buildConnector, this), upperRailParams);
                sideBezelParams = RecordInput.Over(MartiniSideBezelReaderComponent.BuildConnector(buildConnector, this), sideBezelParams);
            }

            ShapesKernel.Models.Martini martini = null;
            // Blank or whitespace-only JSON skips parsing, so the model starts from defaults.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                try
                {
                    martini = JsonConvert.DeserializeObject<ShapesKernel.Models.Martini>(jsonString);
                }
                catch (Exception ex)
                {
                    // A parse failure is reported as an error and stops the solve, so no geometry
                    // or record is output.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Covers both an absent JSON string and JSON text that deserializes to null, such as
            // the literal null.
            if (martini == null)
            {
                martini = new ShapesKernel.Models.Martini();
            }

            // The gem is set after parsing and before the overrides. Any value SetGem writes can
            // therefore still be replaced by a key from a section input.
            martini.SetGem(gemObj.Gem, true, false);

            // Each key changes only its own property; absent keys leave the parsed or default
            // value alone. The key names must match those written by the prong parameters
            // component. Numbers may arrive as numeric strings: "0.8" converts to 0.8. A null
            // Prong skips the whole block.
            if (prongsParams != null && martini.Prong != null)
            {
                if (prongsParams.ContainsKey("diameterTop")) martini.Prong.DiameterTop = Convert.ToDouble(prongsParams["diameterTop"]);
                if (prongsParams.ContainsKey("diameterBottom")) martini.Prong.DiameterBottom = Convert.ToDouble(prongsParams["diameterBottom"]);
                if (prongsParams.ContainsKey("height")) martini.Prong.Height = Convert.ToDouble(prongsParams["height"]);
                if (prongsParams.ContainsKey("heightOverGirdle")) martini.Prong.HeightOverGirdle = Convert.ToDouble(prongsParams["heightOverGirdle"]);
                if (prongsParams.ContainsKey("gemInside")) martini.Prong.GemInside = Convert.ToDouble(prongsParams["gemInside"]);
                if (prongsParams.ContainsKey("girdleDepth")) martini.Prong.GirdleDepth = Convert.ToDouble(prongsParams["girdleDepth"]);
                if (prongsParams.ContainsKey("girdleInside")) martini.Prong.GirdleInside = Convert.ToDouble(prongsParams["girdleInside"]);
                if (prongsParams.ContainsKey("girdleZ")) martini.Prong.GirdleZ = Convert.ToDouble(prongsParams["girdleZ"]);
                if (prongsParams.ContainsKey("angle")) martini.Prong.Angle = Convert.ToDouble(prongsParams["angle"]);
                if (prongsParams.ContainsKey("rotation")) martini.Prong.Rotation = Convert.ToDouble(prongsParams["rotation"]);
                if (prongsParams.ContainsKey("extensionForManufacturing")) martini.Prong.ExtensionForManufacturing = Convert.ToDouble(prongsParams["extensionForManufacturing"]);
                // The mode text is trimmed and matched ignoring case, so " claw " matches a CLAW
                // member. Text that matches no member leaves the current mode unchanged.
                if (prongsParams.ContainsKey("mode") && Enum.TryParse(Convert.ToString(prongsParams["mode"])?.Trim(), true, out BasketProngMode prongModeVal)) martini.Prong.Mode = prongModeVal;
                if (prongsParams.ContainsKey("clawCapDistance")) martini.Prong.ClawCapDistance = Convert.ToDouble(prongsParams["clawCapDistance"]);
                if (prongsParams.ContainsKey("clawCapHeight")) martini.Prong.ClawCapHeight = Convert.ToDouble(prongsParams["clawCapHeight"]);
                if (prongsParams.ContainsKey("clawTipWidth")) martini.Prong.ClawTipWidth = Convert.ToDouble(prongsParams["clawTipWidth"]);
                if (prongsParams.ContainsKey("clawTipSmoothness")) martini.Prong.ClawTipSmoothness = Convert.ToDouble(prongsParams["clawTipSmoothness"]);
                if (prongsParams.ContainsKey("faceTangent")) martini.Prong.FaceTangent = Convert.ToBoolean(prongsParams["faceTangent"]);
                if (prongsParams.ContainsKey("birthSeparation")) martini.Prong.BirthSeparation = Convert.ToDouble(prongsParams["birthSeparation"]);
            }

            if (upperRailParams != null)
            {
                // Only the rail's own properties need an UpperRail instance.
                if (martini.UpperRail != null)
                {
                    if (upperRailParams.ContainsKey("enable")) martini.UpperRail.Enable = Convert.ToBoolean(upperRailParams["enable"]);
                    if (upperRailParams.ContainsKey("height")) martini.UpperRail.Height = Convert.ToDouble(upperRailParams["height"]);
                    if (upperRailParams.ContainsKey("width")) martini.UpperRail.Width = Convert.ToDouble(upperRailParams["width"]);
                    if (upperRailParams.ContainsKey("heightUnderGirdle")) martini.UpperRail.HeightUnderGirdle = Convert.ToDouble(upperRailParams["heightUnderGirdle"]);
                    if (upperRailParams.ContainsKey("diameterPercentage")) martini.UpperRail.DiameterPercentage = Convert.ToDouble(upperRailParams["diameterPercentage"]);
                    if (upperRailParams.ContainsKey("rotation")) martini.UpperRail.Rotation = Convert.ToDouble(upperRailParams["rotation"]);
                    if (upperRailParams.ContainsKey("chamfer")) martini.UpperRail.Chamfer = Convert.ToBoolean(upperRailParams["chamfer"]);
                    if (upperRailParams.ContainsKey("chamferOffset")) martini.UpperRail.ChamferOffset = Convert.ToDouble(upperRailParams["chamferOffset"]);
                }
                // These two values live on the martini itself, so they still apply when UpperRail
                // is null.
                if (upperRailParams.ContainsKey("externalY")) martini.UpperRailExternalY = Convert.ToDouble(upperRailParams["externalY"]);
                if (upperRailParams.ContainsKey("offsetY")) martini.UpperRailOffsetY = Convert.ToDouble(upperRailParams["offsetY"]);
            }

            // The same per-key rule applies here. A null SideBezel skips the block, including the
            // enable flag.
            if (sideBezelParams != null && martini.SideBezel != null)
            {
                if (sideBezelParams.ContainsKey("enable")) martini.SideBezel.Enable = Convert.ToBoolean(sideBezelParams["enable"]);
                // The gem shape text is trimmed and parsed ignoring case. An unrecognized shape
                // keeps the current one.
                if (sideBezelParams.ContainsKey("gemShape") && Enum.TryParse(Convert.ToString(sideBezelParams["gemShape"])?.Trim(), true, out ShapesKernel.Enums.GemShape gemShapeVal)) martini.SideBezel.GemShape = gemShapeVal;
                if (sideBezelParams.ContainsKey("gemSize")) martini.SideBezel.GemSize = Convert.ToDouble(sideBezelParams["gemSize"]);
                if (sideBezelParams.ContainsKey("width")) martini.SideBezel.Width = Convert.ToDouble(sideBezelParams["width"]);
                if (sideBezelParams.ContainsKey("overGirdle")) martini.SideBezel.OverGirdle = Convert.ToDouble(sideBezelParams["overGirdle"]);
                if (sideBezelParams.ContainsKey("distance")) martini.SideBezel.Distance = Convert.ToDouble(sideBezelParams["distance"]);
                if (sideBezelParams.ContainsKey("moveInZ")) martini.SideBezel.MoveInZ = Convert.ToDouble(sideBezelParams["moveInZ"]);
                if (sideBezelParams.ContainsKey("filletEdge")) martini.SideBezel.FilletEdge = Convert.ToDouble(sideBezelParams["filletEdge"]);
                if (sideBezelParams.ContainsKey("scallopCutterEnable")) martini.SideBezel.ScallopCutterEnable = Convert.ToBoolean(sideBezelParams["scallopCutterEnable"]);
                if (sideBezelParams.ContainsKey("scallopCutterApplyBoolean")) martini.SideBezel.ScallopCutterApplyBoolean = Convert.ToBoolean(sideBezelParams["scallopCutterApplyBoolean"]);
            }

            // Create MartiniObject
            Plane plane = gemObj.Plane;
            // RENDER is kept when GetData fails. Null, empty or unknown text also falls back to
            // RENDER below, so "manufacturing" in any case selects MANUFACTURING and "xyz" selects
            // RENDER.
            string computationModeString = "RENDER";
            DA.GetData(InComputationMode, ref computationModeString);
            if (!Enum.TryParse(computationModeString?.Trim(), true, out ComputationMode computationMode)) computationMode = ComputationMode.RENDER;

            // The model's values are final at this point. The object pairs them with the gem's
            // plane, so the parts are placed where the gem sits.
            var martiniObject = new MartiniObject(martini, plane);

            // Compute
            Brep[] breps = null;
            string message = null;
            // Compute fills breps and message through ref. A non-empty message becomes a warning,
            // not an error, and the solve still sets every remaining output.
            martiniObject.Compute(computationMode, ref breps, ref message);

            if (!string.IsNullOrEmpty(message))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);

            DA.SetDataList(OutBreps, breps);

            // Side Gems
            var sideGems = martiniObject.Gems();
            // When Gems() returns null, neither the Gems nor the Meshes output is set.
            if (sideGems != null)
            {
                var outGems = new List<GH_GemObject>();
                var outMeshes = new List<Mesh>();
                foreach (var gem in sideGems)
                {
                    // Null entries are dropped from both lists.
                    if (gem == null) continue;
                    outGems.Add(new GH_GemObject(gem));
                    // A gem whose mesh fails, or whose mesh is null, is still output as a gem. The
                    // Meshes list can then be shorter than the Gems list, so index i of one need
                    // not match index i of the other.
                    try
                    {
                        var mesh = gem.GetMesh();
                        if (mesh != null) outMeshes.Add(mesh);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}");
                    }
                }
                DA.SetDataList(OutGems, outGems);
                DA.SetDataList(OutMeshes, outMeshes);
            }

            // The record as built: every field filled, as a dictionary
            Dictionary<string, object> jsonFull = MartiniBackendSerializer.ToDictionary(martini);
            DA.SetData(OutJson, new GH_ParamsDictionary(jsonFull));

            // Semantic text description
            string semanticText = Semantics.GetSemantics(martini);
            DA.SetData(OutSemantic, semanticText);

            // Parts for each output: <path>, <path>.martini_gems
            string material = null;
            DA.GetData(InMaterial, ref material);
            // gemset.main is passed as the path to use when the Part ID is empty. The material may
            // be null when unwired.
            var parts = new PartsBuilder(this, partId, "gemset.main", material);
            parts.Metal(null, null, breps, jsonFull);
            // The side gems become a sub-part under the martini_gems key next to the metal.
            // sideGems may be null here when the model produced none.
            parts.Gems("martini_gems", null, sideGems, "PRONGS", null);
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Loading from a saved file is delegated to ReaderIO, with the base class Read passed in
        /// as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_MARTINI;

        /// <summary>
        /// Grasshopper identifies saved instances of this component by this GUID, so it must never
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0007-4a07-9e07-100000000007");
    }
}
