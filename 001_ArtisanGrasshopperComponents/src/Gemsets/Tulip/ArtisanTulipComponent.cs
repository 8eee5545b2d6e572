/*
 * Builds a tulip gemset (prongs and an ornament) for a wired gem and outputs its geometry, values,
 * semantic text and parts. The record scheme is set first, so it appears even when no gem is
 * wired. Settings come in two layers. The JSON record is turned into prong and ornament
 * dictionaries by the Tulip reader components and combined with the wired section dictionaries.
 * Separately, a Tulip model is deserialized from the same JSON or created with defaults; the wired
 * gem is set on it and the dictionaries are then written over it. TulipObject computes Breps and
 * SubDs in the requested mode, and the SubDs are split into prong and ornament groups that feed
 * both the SubD output and the parts.
 */
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Serialization;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Tulip
{
    /// <summary>
    /// Tulip gemset — petal prongs closing over the stone, with an ornament.
    ///
    /// The component reads the JSON the Tulip Reader gave, overridden by the
    /// section inputs Prongs and Ornament (their object dictionaries), which go
    /// on top by keys: only the values inside change.
    /// </summary>
    public class ArtisanTulipComponent : GH_Component
    {
        /// <summary>
        /// Output indices follow the order in RegisterOutputParams, and the In constants follow
        /// RegisterInputParams. Both must move together with any change of parameter order.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutSubDs = 1;
        private const int OutJson = 2;
        private const int OutSemantic = 3;
        private const int OutScheme = 4;
        private const int OutParts = 5;
        private const int InGem = 0;
        private const int InProngs = 1;
        private const int InOrnament = 2;
        private const int InComputationMode = 3;
        private const int InJson = 4;
        private const int InMaterial = 5;
        private const int InPartId = 6;

        public ArtisanTulipComponent()
          : base("Tulip", "Tulip",
              "Creates a tulip gemset from a GemObject",
              "Diamonds", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(),
                "Gem", "Gem", "Gem object to create the tulip for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs",
                "Prong (petal) parameters (a Tulip - Prong Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Ornament", "Ornament",
                "Ornament parameters (a Tulip - Ornament Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON",
                "The tulip record of the design: wire the JSON output of the Tulip Reader. It sets the prongs and the ornament; the section inputs (Prongs, Ornament) then change only the values they carry. The JSON of a whole Tulip model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).", GH_ParamAccess.item);
            // The loop marks indices 1 to 6 optional, so only the gem is required.
            for (int i = InProngs; i <= InPartId; i++) pManager[i].Optional = true; // the gem only is required
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the tulip", GH_ParamAccess.list);
            pManager.AddSubDParameter("SubDs", "SubDs", "SubD parts of the tulip: the petals, then the ornaments (union or leaves)", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The tulip record as built: every value of the tulip, with the same keys as the JSON input (tulip_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the tulip", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a tulip record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this tulip for Capsule Output: the prongs and petals (<path>) and the ornaments (<path>.tulip_ornament).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The license check runs before the scheme is set, so an unlicensed component outputs
            // nothing, not even the scheme.
            if (!ArtisanLicense.Require(this)) return;
            // The scheme first — the tulip reports its data scheme even with
            // no gem connected.
            string schemePart = null;
            // Part ID is read once here and reused at the end by the parts builder, so the scheme
            // and the parts use the same path. Setting the scheme before the gem check is what
            // lets it come out with no gem.
            DA.GetData(InPartId, ref schemePart);
            DA.SetData(OutScheme,
                RecordInput.Scheme(GemsetSchemes.ForType(GemsetType.Tulip), "gemset", schemePart));
            GH_GemObject ghGem = null;
            // From here on, an unwired gem returns silently and leaves every output except Scheme
            // empty.
            if (!DA.GetData(InGem, ref ghGem)) return;

            var gemObj = ghGem?.Value;
            if (gemObj == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject"); return; }

            // --- Per-parameter inputs (override JSON values) -----------------
            Dictionary<string, object> prongDict = null;
            Dictionary<string, object> ornamentDict = null;
            {
                GH_ObjectWrapper ghProng = null;
                // Each section input stays null when it is unwired or does not hold a
                // Dictionary<string, object>. A null section is skipped when the overrides are
                // applied.
                if (DA.GetData(InProngs, ref ghProng))
                    prongDict = ghProng.Value as Dictionary<string, object>;

                GH_ObjectWrapper ghOrn = null;
                if (DA.GetData(InOrnament, ref ghOrn))
                    ornamentDict = ghOrn.Value as Dictionary<string, object>;
            }

            // --- JSON input ---------------------------------------------------
            if (!RecordInput.Read(this, DA, InJson, "tulip_", out var jsonParsed, out string jsonString))
                return;
            // A false return from RecordInput.Read ends the solve with only the scheme set. When a
            // record is parsed, each reader's BuildConnector turns it into a section dictionary.
            // RecordInput.Over then receives that dictionary first and the wired one second, and
            // its result replaces the section dictionary used below.
            if (jsonParsed != null)
            {
                prongDict = RecordInput.Over(TulipProngReaderComponent.BuildConnector(jsonParsed, this), prongDict);
                ornamentDict = RecordInput.Over(TulipOrnamentReaderComponent.BuildConnector(jsonParsed, this), ornamentDict);
            }

            ShapesKernel.Models.Tulip tulip = null;
            // The model is deserialized from the raw JSON string, separately from the parsed
            // record above. A failure here stops the solve with an error after the scheme was
            // already set.
            if (jsonString != null)
            {
                try
                {
                    tulip = JsonConvert.DeserializeObject<ShapesKernel.Models.Tulip>(jsonString);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }
            // JSON that deserializes to null, such as the text "null", also ends up with the
            // defaults.
            if (tulip == null)
                tulip = new ShapesKernel.Models.Tulip(); // full defaults when no JSON is given

            // The gem comes from the wire.
            tulip.SetGem(gemObj.Gem, true);
            // -----------------------------------------------------------------
            // Apply per-parameter overrides last to win over JSON
            // -----------------------------------------------------------------
            if (prongDict != null && tulip.Prong != null)
            {
                // Prong overrides run only when the model has a Prong; otherwise every prong key
                // is ignored. Unlike TryGet in the cutter component, no capitalized spelling of a
                // key is tried. A numeric value that Convert cannot handle throws.
                if (prongDict.ContainsKey("number")) tulip.Prong.Number = Convert.ToInt32(prongDict["number"]);
                if (prongDict.ContainsKey("pipeDiameter")) tulip.Prong.PipeDiameter = Convert.ToDouble(prongDict["pipeDiameter"]);
                if (prongDict.ContainsKey("pipeDiameterTop")) tulip.Prong.PipeDiameterTop = Convert.ToDouble(prongDict["pipeDiameterTop"]);
                if (prongDict.ContainsKey("depthBulge")) tulip.Prong.DepthBulge = Convert.ToDouble(prongDict["depthBulge"]);
                if (prongDict.ContainsKey("height")) tulip.Prong.Height = Convert.ToDouble(prongDict["height"]);
                if (prongDict.ContainsKey("gemInside")) tulip.Prong.GemInside = Convert.ToDouble(prongDict["gemInside"]);
                if (prongDict.ContainsKey("bulgeInside")) tulip.Prong.BulgeInside = Convert.ToDouble(prongDict["bulgeInside"]);
                if (prongDict.ContainsKey("bulgePosition")) tulip.Prong.BulgePosition = Convert.ToDouble(prongDict["bulgePosition"]);
                if (prongDict.ContainsKey("bulgeSpread")) tulip.Prong.BulgeSpread = Convert.ToDouble(prongDict["bulgeSpread"]);
                if (prongDict.ContainsKey("bulgeCloseBottom")) tulip.Prong.BulgeCloseBottom = Convert.ToDouble(prongDict["bulgeCloseBottom"]);
                if (prongDict.ContainsKey("bulgeCloseTop")) tulip.Prong.BulgeCloseTop = Convert.ToDouble(prongDict["bulgeCloseTop"]);
                if (prongDict.ContainsKey("moveInZ")) tulip.Prong.MoveInZ = Convert.ToDouble(prongDict["moveInZ"]);
                // Enum text is trimmed and matched to member names ignoring case. Text that names
                // no member leaves the current mode unchanged instead of throwing, unlike the
                // numeric keys.
                if (prongDict.ContainsKey("mode")
                    && Enum.TryParse<TulipProngMode>(Convert.ToString(prongDict["mode"])?.Trim(), true, out var prongMode))
                    tulip.Prong.Mode = prongMode;
                if (prongDict.ContainsKey("tipCap")) tulip.Prong.TipCap = Convert.ToDouble(prongDict["tipCap"]);
                if (prongDict.ContainsKey("capDistanceToCenter")) tulip.Prong.CapDistanceToCenter = Convert.ToDouble(prongDict["capDistanceToCenter"]);
                if (prongDict.ContainsKey("capHeight")) tulip.Prong.CapHeight = Convert.ToDouble(prongDict["capHeight"]);
                if (prongDict.ContainsKey("tipSmoothness")) tulip.Prong.TipSmoothness = Convert.ToDouble(prongDict["tipSmoothness"]);
                if (prongDict.ContainsKey("tipWidth")) tulip.Prong.TipWidth = Convert.ToDouble(prongDict["tipWidth"]);
                if (prongDict.ContainsKey("extensionForManufacturing")) tulip.Prong.ExtensionForManufacturing = Convert.ToDouble(prongDict["extensionForManufacturing"]);
            }
            if (ornamentDict != null && tulip.Ornament != null)
            {
                // The ornament block follows the same rules as the prongs: it runs only when the
                // model has an Ornament, only keys that are present change, and enum text that
                // fails to parse is skipped.
                var ornament = tulip.Ornament;
                if (ornamentDict.ContainsKey("type")
                    && Enum.TryParse<TulipOrnamentType>(Convert.ToString(ornamentDict["type"])?.Trim(), true, out var ornType))
                    ornament.Type = ornType;
                if (ornamentDict.ContainsKey("placement")
                    && Enum.TryParse<TulipOrnamentPlacement>(Convert.ToString(ornamentDict["placement"])?.Trim(), true, out var ornPlacement))
                    ornament.Placement = ornPlacement;
                if (ornamentDict.ContainsKey("diameter")) ornament.Diameter = Convert.ToDouble(ornamentDict["diameter"]);
                if (ornamentDict.ContainsKey("attachParam")) ornament.AttachParam = Convert.ToDouble(ornamentDict["attachParam"]);
                if (ornamentDict.ContainsKey("archHeight")) ornament.ArchHeight = Convert.ToDouble(ornamentDict["archHeight"]);
                if (ornamentDict.ContainsKey("tipInside")) ornament.TipInside = Convert.ToDouble(ornamentDict["tipInside"]);
                if (ornamentDict.ContainsKey("length")) ornament.Length = Convert.ToDouble(ornamentDict["length"]);
                if (ornamentDict.ContainsKey("topBottomWidth")) ornament.TopBottomWidth = Convert.ToDouble(ornamentDict["topBottomWidth"]);
                if (ornamentDict.ContainsKey("opening")) ornament.Opening = Convert.ToDouble(ornamentDict["opening"]);
                if (ornamentDict.ContainsKey("topGemInside")) ornament.TopGemInside = Convert.ToDouble(ornamentDict["topGemInside"]);
                if (ornamentDict.ContainsKey("middleInside")) ornament.MiddleInside = Convert.ToDouble(ornamentDict["middleInside"]);
                if (ornamentDict.ContainsKey("bottomGemInside")) ornament.BottomGemInside = Convert.ToDouble(ornamentDict["bottomGemInside"]);
                if (ornamentDict.ContainsKey("curvaturePosition")) ornament.CurvaturePosition = Convert.ToDouble(ornamentDict["curvaturePosition"]);
                if (ornamentDict.ContainsKey("smooth")) ornament.Smooth = Convert.ToDouble(ornamentDict["smooth"]);
                if (ornamentDict.ContainsKey("moveInZ")) ornament.MoveInZ = Convert.ToDouble(ornamentDict["moveInZ"]);
                if (ornamentDict.ContainsKey("topZ")) ornament.TopZ = Convert.ToDouble(ornamentDict["topZ"]);
                if (ornamentDict.ContainsKey("bottomZ")) ornament.BottomZ = Convert.ToDouble(ornamentDict["bottomZ"]);
                // Convert.ToBoolean accepts "true" or "false" in any letter case and treats any
                // nonzero number as true. Other strings throw.
                if (ornamentDict.ContainsKey("leafPerAxis")) ornament.LeafPerAxis = Convert.ToBoolean(ornamentDict["leafPerAxis"]);
                // The leafY-prefixed keys reach the LeafY sub-object only when the model has one.
                // Ornament keys without the prefix have the same names as the leaf fields but set
                // the ornament itself.
                if (ornament.LeafY != null)
                {
                    var leaf = ornament.LeafY;
                    if (ornamentDict.ContainsKey("leafYLength")) leaf.Length = Convert.ToDouble(ornamentDict["leafYLength"]);
                    if (ornamentDict.ContainsKey("leafYTopBottomWidth")) leaf.TopBottomWidth = Convert.ToDouble(ornamentDict["leafYTopBottomWidth"]);
                    if (ornamentDict.ContainsKey("leafYOpening")) leaf.Opening = Convert.ToDouble(ornamentDict["leafYOpening"]);
                    if (ornamentDict.ContainsKey("leafYTopGemInside")) leaf.TopGemInside = Convert.ToDouble(ornamentDict["leafYTopGemInside"]);
                    if (ornamentDict.ContainsKey("leafYMiddleInside")) leaf.MiddleInside = Convert.ToDouble(ornamentDict["leafYMiddleInside"]);
                    if (ornamentDict.ContainsKey("leafYBottomGemInside")) leaf.BottomGemInside = Convert.ToDouble(ornamentDict["leafYBottomGemInside"]);
                    if (ornamentDict.ContainsKey("leafYCurvaturePosition")) leaf.CurvaturePosition = Convert.ToDouble(ornamentDict["leafYCurvaturePosition"]);
                    if (ornamentDict.ContainsKey("leafYSmooth")) leaf.Smooth = Convert.ToDouble(ornamentDict["leafYSmooth"]);
                    if (ornamentDict.ContainsKey("leafYMoveInZ")) leaf.MoveInZ = Convert.ToDouble(ornamentDict["leafYMoveInZ"]);
                    if (ornamentDict.ContainsKey("leafYTopZ")) leaf.TopZ = Convert.ToDouble(ornamentDict["leafYTopZ"]);
                    if (ornamentDict.ContainsKey("leafYBottomZ")) leaf.BottomZ = Convert.ToDouble(ornamentDict["leafYBottomZ"]);
                }
            }

            // --- Positioning --------------------------------------------------
            var plane = gemObj.Plane;

            // --- Computation mode ---------------------------------------------
            string computationModeStr = "RENDER";
            // An unwired input keeps the default "RENDER". Parsing ignores case and surrounding
            // spaces, so "render" gives Render, and text that names no member falls back to Render
            // without any message.
            DA.GetData(InComputationMode, ref computationModeStr);
            if (!Enum.TryParse<ComputationMode>(computationModeStr?.Trim(), true, out var computationMode))
                computationMode = ComputationMode.Render;

            // --- Compute -------------------------------------------------------
            var tulipObj = new TulipObject(tulip, plane);
            Brep[] breps = null;
            SubD[] subDs = null;
            string computeError = null;
            // Compute fills the Breps, the SubDs and an error text through ref parameters.
            tulipObj.Compute(computationMode, ref breps, ref subDs, ref computeError);

            // A compute error becomes only a warning, and the outputs below are still set from
            // whatever Compute returned.
            if (!string.IsNullOrEmpty(computeError))
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, computeError);

            // SubDs = the prongs/petals (from Compute) then the ornament SubDs
            // (union or leaves). De-dup by reference so no petal appears twice.
            var ornSubDs = new List<SubD>(tulipObj.OrnamentSubDs ?? new SubD[0]);
            // Example: if Compute returns [p1, p2, o1] and OrnamentSubDs is [o1], then prongSubDs
            // is [p1, p2] and allSubDs is [p1, p2, o1]. An ornament SubD missing from Compute's
            // result still appears, after the prongs.
            var prongSubDs = new List<SubD>();
            if (subDs != null)
                foreach (var s in subDs)
                    if (!ornSubDs.Contains(s))
                        prongSubDs.Add(s);
            var allSubDs = new List<SubD>(prongSubDs);
            allSubDs.AddRange(ornSubDs);

            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutSubDs, allSubDs);

            // The dictionary is built after the overrides, so the JSON output carries the merged
            // values. The same dictionary is attached to the prong parts below.
            var jsonDict = TulipBackendSerializer.ToDictionary(tulip);
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(jsonDict));

            var semanticText = Semantics.GetSemantics(tulip);
            DA.SetData(OutSemantic, semanticText);

            // Report the parts: the prongs and petals, then the ornaments.
            string material = null;
            DA.GetData(InMaterial, ref material);
            // The builder gets the Part ID read at the start, "gemset.main" as the fallback path
            // and the material text exactly as wired.
            var pb = new PartsBuilder(this, schemePart, "gemset.main", material);
            var prongParts = new List<GeometryBase>();
            if (breps != null) prongParts.AddRange(breps);
            prongParts.AddRange(prongSubDs);
            // The prong parts hold the Breps followed by the prong SubDs and carry the tulip
            // record. The ornament SubDs go under "tulip_ornament" with no record attached.
            pb.Metal(null, null, prongParts, jsonDict);
            pb.Metal("tulip_ornament", null, ornSubDs, null);
            DA.SetDataList(OutParts, pb.Parts);
        }

        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETING_TULIP;

        /// <summary>
        /// Grasshopper matches saved instances of the component by this GUID, so changing it stops
        /// existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b1c2d3e4-0001-4b01-9e01-200000000001");
    }
}
