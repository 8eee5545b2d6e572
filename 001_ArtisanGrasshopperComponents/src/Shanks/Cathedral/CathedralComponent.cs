/*
 * Builds a cathedral ring shank as a Grasshopper component. SolveInstance reads shank, gem and
 * bridge-gem records from the section inputs and lays each over the matching section built from
 * the JSON input. It copies the merged values onto a ShapesKernel Cathedral model, which is either
 * deserialized from the JSON text or built fresh. Adaptive design then fills the gem values that
 * no record set, and the bridge is thickened to seat any bridge stones. A CathedralObject computes
 * the band, bridge, gems and cutters. These go out as breps, meshes, wrapped gems, magnet points,
 * a JSON record, semantics and Parts for the band, the bridge and the two gem settings.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// The index constants below must follow the order of the Add...Parameter calls in
    /// RegisterInputParams and RegisterOutputParams, because Grasshopper numbers parameters by the
    /// order in which they are registered.
    /// </summary>
    public class CathedralComponent : GH_Component
    {
        /// <summary>
        /// Input indexes run from 0 to 8 with no gaps. The loop at the end of RegisterInputParams
        /// relies on that to mark every input optional.
        /// </summary>
        private const int InRingDiameter = 0;
        private const int InShank = 1;
        private const int InGems = 2;
        private const int InBridgeGems = 3;
        private const int InAdaptiveDesign = 4;
        private const int InComputationMode = 5;
        private const int InJson = 6;
        private const int InMaterial = 7;
        private const int InPartId = 8;

        /// <summary>
        /// Output indexes, 0 to 10, in the same order as the registrations in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutBridgeTop = 3;
        private const int OutBridgeBottom = 4;
        private const int OutCutters = 5;
        private const int OutGemsetting = 6;
        private const int OutJson = 7;
        private const int OutSemantic = 8;
        private const int OutScheme = 9;
        private const int OutParts = 10;

        /// <summary>
        /// Name, nickname and description come first, then category and subcategory, which are both
        /// Shanks.
        /// </summary>
        public CathedralComponent() : base("Cathedral", "Cathedral",
            "Creates a cathedral shank with optional parameters",
            "Shanks", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Ring diameter (the Diameter output of the reader). Not " +
                "wired = the diameter of the JSON input, if it has one.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Shank", "Shank",
                "Shank parameters (a Cathedral - Shank Params). They go " +
                "on top of the JSON input: only the values they carry " +
                "change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems",
                "Gems parameters: wire any of Cathedral - Gems, Gem Setting, " +
                "Gem Cutters and Gem Drill (several wires merge). They go on " +
                "top of the JSON input: only the values they carry change.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Bridge Gems", "Bridge Gems",
                "Accent gems on the two side faces of the bridge: wire " +
                "Cathedral - Gems, Gem Setting and Gem Drill (several wires " +
                "merge). They go on top of the ones the JSON input carries: " +
                "only the values they carry change. Independent from Gems; " +
                "Angle is not used (the stones fill the face, or are exactly " +
                "the count per face in COUNT distribution). The bridge then " +
                "has no disk and no fillet, and when it is thinner than the " +
                "gem size + 0.2 it grows to that.",
                GH_ParamAccess.list);
            // The default of true is persistent data on the parameter, so an unwired input still
            // reads true. The same flag drives both the band gems and ApplyBridgeGemsRecord.
            pManager.AddBooleanParameter("Adaptive Design", "Adaptive Design",
                "True (default): the gem values the record does not set " +
                "(channel width and depth, bright cut, prong diameter) " +
                "follow the setting mode and the gem size; values the " +
                "record sets always win. False: the kernel defaults as " +
                "they are.",
                GH_ParamAccess.item, true);
            // The default text RENDER is parsed later with case ignored. Blank or unknown text
            // also ends up as RENDER.
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record of the design: wire the JSON output of the " +
                "Cathedral Reader. It sets the shank, the gems and the bridge " +
                "gems; the section inputs (Shank, Gems, Bridge Gems) then " +
                "change only the values they carry. The JSON of a whole " +
                "Cathedral model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). " +
                "Empty = GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for " +
                "example shank.main). Wire the Part ID output of the reader; leave it " +
                "empty when the design has a single one (shank.main is used).",
                GH_ParamAccess.item);
            // Marks inputs 0 through 8 inclusive as optional. An input registered after Part ID
            // would fall outside this bound unless the bound is raised.
            for (int i = InRingDiameter; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Deserialization goes through ReaderIO.ReadInputsByName, which receives this
            // component and base.Read as arguments.
            return ReaderIO.ReadInputsByName(this, reader, base.Read, -1);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The band and gem faces are listed first, then the bridge breps appended after them
            // in SolveInstance.
            pManager.AddBrepParameter("Breps", "Breps",
                "Ring Brep geometry. The internal bridge comes as its own " +
                "brep, not united to the band (in Parts it is <path>.bridge).", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems",
                "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes",
                "Gem Meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Bridge Top", "Bridge Top",
                "Top center of the Bridge", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet Bridge Bottom", "Bridge Bot.",
                "Bottom center of the Bridge", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters",
                "Cutters geometry generated by the cathedral", GH_ParamAccess.list);
            // The mapping itself lives in GemsettingOf, where every unlisted mode, including
            // empty, gives CHANNEL.
            pManager.AddTextParameter("Gemsetting", "Gemsetting",
                "Gem setting type derived from the gems setting mode: NONE -> CHANNEL, SHARED -> PRONG, "
                + "SCALLOPED -> PAVE, FLUSH -> FLUSH", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record as built: every value of the cathedral, with the same keys as the JSON input (cathedral_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic",
                "Semantic text description of the cathedral ring", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a cathedral shank record takes and its type (no values): "
                + "wire into Capsule Info. It comes out even with nothing connected. With a Part ID "
                + "that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this shank for Capsule Output: the band (<path>), the bridge (<path>.bridge), the pavé gems (<path>.cathedral_gems) and the bridge side gems (<path>.bridge_gems).",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails the solve stops before any output is set, so even
            // Scheme stays empty.
            if (!ArtisanLicense.Require(this)) return;
            string partId = null;
            DA.GetData(InPartId, ref partId);
            // Scheme is set before any other input is read or validated. It therefore still comes
            // out when the JSON read below fails and returns early.
            DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.Cathedral), "shank", partId));
            // The default ring profile asset is only used when a fresh model is constructed
            // further down.
            Asset asset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
            // The finger size starts with region CUSTOM only. Diameter, length and size are filled
            // in only when a diameter is given by the wire or the JSON.
            FingerSize fingerSize = new FingerSize();
            fingerSize.RegionId = "CUSTOM";
            // This fallback of 20 is also what places the bridge magnet points when no diameter
            // arrives.
            double diameter = 20;

            // Defaults — may be overridden by connected group params
            Dictionary<string, object> dictShank = null;
            Dictionary<string, object> dictGems = null;
            Dictionary<string, object> bridgeGemsRecord = null;

            // Dictionary<string,object> record from upstream component
            var goo = new GH_ObjectWrapper();
            // A Shank wire counts only if its value is a Dictionary<string, object>. Any other
            // payload leaves dictShank null, and the JSON section alone applies.
            if (DA.GetData<GH_ObjectWrapper>(InShank, ref goo))
                dictShank = goo.Value as Dictionary<string, object>;
            // The record is overlaid field by field (Over) on what the JSON input
            // carries below, so a section only changes the values it carries.
            dictGems = RecordInput.Sections(this, DA, InGems);
            bridgeGemsRecord = RecordInput.Sections(this, DA, InBridgeGems);

            // Record builder: the JSON input, overlaid by the section inputs (Over), which
            // carry the values their parameters provide.
            if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.Cathedral), out JObject recordJson, out var jsonInput))
                return;
            // The reader's Sections table is indexed 0 shank, 1 gems, 2 bridge gems. Each built
            // section is the base that Over lays the wired section onto, so wired values win key
            // by key.
            if (recordJson != null)
            {
                var secs = ShankCathedralReaderComponent.Sections;
                dictShank = RecordInput.Over(secs[0].Build(recordJson, this), dictShank) as Dictionary<string, object>;
                dictGems = RecordInput.Over(secs[1].Build(recordJson, this), dictGems) as Dictionary<string, object>;
                bridgeGemsRecord = RecordInput.Over(secs[2].Build(recordJson, this), bridgeGemsRecord) as Dictionary<string, object>;
            }

            // Ring Diameter (when wired) or the reader's JSON Diameter override the diameter input.
            bool diameterGiven = DA.GetData(InRingDiameter, ref diameter) && Params.Input[InRingDiameter].SourceCount > 0;
            // Only a numeric JSON diameter, an integer or float token, is taken. A string such as
            // "18" is ignored and diameter stays at its current value.
            if (!diameterGiven && recordJson?["diameter"] is JValue dv0
                && (dv0.Type == JTokenType.Integer || dv0.Type == JTokenType.Float))
            {
                diameter = Convert.ToDouble(dv0.Value);
                diameterGiven = true;
            }
            // Example: a diameter of 18 gives Length 18 × π ≈ 56.55 and Size "18". Size uses the
            // current culture's ToString, so 17.5 may print with a comma.
            if (diameterGiven) // optional override — keep shank-materialized sizing unless explicit
            {
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            string? computationModeString = "RENDER";
            DA.GetData(InComputationMode, ref computationModeString);
            // Enum.TryParse ignores case, so "manufacturing" works. It also accepts numeric
            // strings. Null, blank or unknown text falls back to RENDER.
            if (!Enum.TryParse(computationModeString?.Trim(), true, out ComputationMode mode))
                mode = ComputationMode.RENDER;

            ShapesKernel.Models.Cathedral model = null;
            // jsonInput is the raw text that RecordInput.Read returned. A parse exception becomes
            // an error and ends the solve before any geometry output is set.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try { model = JsonConvert.DeserializeObject<ShapesKernel.Models.Cathedral>(jsonInput); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }

            // A fresh model is built from the local finger size and the default profile asset.
            // This happens when there is no JSON text or when deserialization returned null.
            if (model == null)
            {
                model = new ShapesKernel.Models.Cathedral(fingerSize, asset);
            }
            else
            {
                // A deserialized model keeps its own finger size unless a diameter comes from the
                // wire or the JSON, or it carries none; then it gets the fingerSize built here.
                if (diameterGiven || model.FingerSize == null)
                    model.FingerSize = fingerSize;
            }

            if (dictShank != null)
            {
                // Because "profile" is applied after "asset", "profile" wins when both keys are
                // present. A value that is not an Asset sets Profile to null through the as cast.
                if (dictShank.ContainsKey("asset"))
                    model!.Shank.Profile = dictShank["asset"] as Asset;
                if (dictShank.ContainsKey("profile"))
                    model!.Shank.Profile = dictShank["profile"] as Asset;
                if (dictShank.ContainsKey("topWidth"))
                    model!.Shank.TopWidth = Convert.ToDouble(dictShank["topWidth"]);
                if (dictShank.ContainsKey("topHeight"))
                    model!.Shank.TopHeight = Convert.ToDouble(dictShank["topHeight"]);
                if (dictShank.ContainsKey("bottomWidth"))
                    model!.Shank.BottomWidth = Convert.ToDouble(dictShank["bottomWidth"]);
                if (dictShank.ContainsKey("bottomHeight"))
                    model!.Shank.BottomHeight = Convert.ToDouble(dictShank["bottomHeight"]);
                if (dictShank.ContainsKey("capDistance"))
                    model!.Shank.CapDistance = Convert.ToDouble(dictShank["capDistance"]);
                if (dictShank.ContainsKey("armTangent"))
                    model!.Shank.ArmTangent = Convert.ToDouble(dictShank["armTangent"]);
                if (dictShank.ContainsKey("armAngle"))
                    model!.Shank.ArmAngle = Convert.ToDouble(dictShank["armAngle"]);
                if (dictShank.ContainsKey("armWidth"))
                    model!.Shank.ArmWidth = Convert.ToDouble(dictShank["armWidth"]);
                if (dictShank.ContainsKey("armHeight"))
                    model!.Shank.ArmHeight = Convert.ToDouble(dictShank["armHeight"]);
                if (dictShank.ContainsKey("bridgeEnable"))
                    model!.Shank.BridgeEnable = Convert.ToBoolean(dictShank["bridgeEnable"]);
                if (dictShank.ContainsKey("bridgeWidth"))
                    model!.Shank.BridgeWidth = Convert.ToDouble(dictShank["bridgeWidth"]);
                if (dictShank.ContainsKey("bridgeThickness"))
                    model!.Shank.BridgeThickness = Convert.ToDouble(dictShank["bridgeThickness"]);
                if (dictShank.ContainsKey("bridgeFillet"))
                    model!.Shank.BridgeFillet = Convert.ToDouble(dictShank["bridgeFillet"]);
                // The record key bridgeDiskDiameter maps to the model's BridgeDiameter property.
                if (dictShank.ContainsKey("bridgeDiskDiameter"))
                    model!.Shank.BridgeDiameter = Convert.ToDouble(dictShank["bridgeDiskDiameter"]);
            }

            // These gem keys match ApplyGemsRecord's key set but skip its null checks. This block
            // feeds the band's gems, while bridge gems go through ApplyBridgeGemsRecord.
            if (dictGems != null)
            {
                if (dictGems.ContainsKey("enable"))
                    model!.Gems.Enable = Convert.ToBoolean(dictGems["enable"]);
                if (dictGems.ContainsKey("angle"))
                    model!.Gems.Angle = Convert.ToDouble(dictGems["angle"]);
                // Mode is normalised: "count" in any case and with surrounding spaces gives COUNT.
                // Any other text, including empty, gives ANGLE.
                if (dictGems.ContainsKey("mode"))
                    model!.Gems.Mode = string.Equals(Convert.ToString(dictGems["mode"])?.Trim(), "COUNT", StringComparison.OrdinalIgnoreCase) ? "COUNT" : "ANGLE";
                // Convert.ToInt32 rounds a fractional value half to even, so 2.5 becomes 2 and 3.5
                // becomes 4.
                if (dictGems.ContainsKey("count"))
                    model!.Gems.Count = Convert.ToInt32(dictGems["count"]);
                if (dictGems.ContainsKey("enableScallopRemoveChannel"))
                    model!.Gems.EnableScallopRemoveChannel = Convert.ToBoolean(dictGems["enableScallopRemoveChannel"]);
                if (dictGems.ContainsKey("gemSize"))
                    model!.Gems.GemSize = Convert.ToDouble(dictGems["gemSize"]);
                if (dictGems.ContainsKey("minDistance"))
                    model!.Gems.MinDistance = Convert.ToDouble(dictGems["minDistance"]);
                if (dictGems.ContainsKey("gemShape"))
                    model!.Gems.GemShape = Convert.ToString(dictGems["gemShape"]);
                if (dictGems.ContainsKey("vertical"))
                    model!.Gems.Vertical = Convert.ToDouble(dictGems["vertical"]);
                if (dictGems.ContainsKey("innerWidth"))
                    model!.Gems.InnerWidth = Convert.ToDouble(dictGems["innerWidth"]);
                if (dictGems.ContainsKey("innerHeight"))
                    model!.Gems.InnerHeight = Convert.ToDouble(dictGems["innerHeight"]);
                if (dictGems.ContainsKey("brightCut"))
                    model!.Gems.BrightCut = Convert.ToDouble(dictGems["brightCut"]);
                if (dictGems.ContainsKey("margin"))
                    model!.Gems.Margin = Convert.ToDouble(dictGems["margin"]);
                if (dictGems.ContainsKey("typeProng"))
                    model!.Gems.TypeProng = Convert.ToString(dictGems["typeProng"]);
                if (dictGems.ContainsKey("gemInside"))
                    model!.Gems.GemInside = Convert.ToDouble(dictGems["gemInside"]);
                if (dictGems.ContainsKey("prongDiameter"))
                    model!.Gems.ProngDiameter = Convert.ToDouble(dictGems["prongDiameter"]);
                if (dictGems.ContainsKey("prongHeight"))
                    model!.Gems.ProngHeight = Convert.ToDouble(dictGems["prongHeight"]);
                if (dictGems.ContainsKey("extensionForManufacturing"))
                    model!.Gems.ExtensionForManufacturing = Convert.ToDouble(dictGems["extensionForManufacturing"]);
                if (dictGems.ContainsKey("automaticProngDiameter"))
                    model!.Gems.AutomaticProngDiameter = Convert.ToBoolean(dictGems["automaticProngDiameter"]);
                if (dictGems.ContainsKey("automaticProngDistance"))
                    model!.Gems.AutomaticProngDistance = Convert.ToBoolean(dictGems["automaticProngDistance"]);
                if (dictGems.ContainsKey("prongDistance"))
                    model!.Gems.ProngDistance = Convert.ToDouble(dictGems["prongDistance"]);
                // Keep the cutter params (they may come from the JSON input).
                model!.Gems.Cutters ??= new MicroSettingCutters();
                if (dictGems.ContainsKey("cuttersEnable"))
                    model!.Gems.Cutters.Enable = Convert.ToBoolean(dictGems["cuttersEnable"]);
                if (dictGems.ContainsKey("cuttersStartHeight"))
                    model!.Gems.Cutters.StartHeight = Convert.ToDouble(dictGems["cuttersStartHeight"]);
                if (dictGems.ContainsKey("cuttersStartWidth"))
                    model!.Gems.Cutters.StartWidth = Convert.ToDouble(dictGems["cuttersStartWidth"]);
                if (dictGems.ContainsKey("cuttersEndHeight"))
                    model!.Gems.Cutters.EndHeight = Convert.ToDouble(dictGems["cuttersEndHeight"]);
                if (dictGems.ContainsKey("cuttersEndWidth"))
                    model!.Gems.Cutters.EndWidth = Convert.ToDouble(dictGems["cuttersEndWidth"]);
                if (dictGems.ContainsKey("cuttersLength"))
                    model!.Gems.Cutters.Length = Convert.ToDouble(dictGems["cuttersLength"]);
                // The record key cuttersMoveInZ maps to OverGirdle, and cuttersMoveMiddleInZ maps
                // to OverGirdleMiddle.
                if (dictGems.ContainsKey("cuttersMoveInZ"))
                    model!.Gems.Cutters.OverGirdle = Convert.ToDouble(dictGems["cuttersMoveInZ"]);
                if (dictGems.ContainsKey("cuttersMoveMiddleInZ"))
                    model!.Gems.Cutters.OverGirdleMiddle = Convert.ToDouble(dictGems["cuttersMoveMiddleInZ"]);
                // cuttersShapeScale lands on ShapeFactor.
                if (dictGems.ContainsKey("cuttersShapeScale"))
                    model!.Gems.Cutters.ShapeFactor = Convert.ToDouble(dictGems["cuttersShapeScale"]);
                // Cutter shape override.
                if (dictGems.ContainsKey("cuttersShape"))
                {
                    var cutterShapeString = Convert.ToString(dictGems["cuttersShape"]);
                    // Parsing ignores case. An empty or unrecognised name leaves the current Shape
                    // untouched and raises no message.
                    if (!string.IsNullOrWhiteSpace(cutterShapeString) &&
                        Enum.TryParse(cutterShapeString, true, out MicroSettingCutterShape cutterShape))
                    {
                        model!.Gems.Cutters.Shape = cutterShape;
                    }
                }
                // As with Cutters, VCutters is created only when missing, so JSON-carried values
                // survive.
                model!.Gems.VCutters ??= new MicroSettingVCutters();
                if (dictGems.ContainsKey("vCuttersEnable"))
                    model!.Gems.VCutters.Enable = Convert.ToBoolean(dictGems["vCuttersEnable"]);
                if (dictGems.ContainsKey("vCuttersStartHeight"))
                    model!.Gems.VCutters.StartHeight = Convert.ToDouble(dictGems["vCuttersStartHeight"]);
                if (dictGems.ContainsKey("vCuttersStartWidth"))
                    model!.Gems.VCutters.StartWidth = Convert.ToDouble(dictGems["vCuttersStartWidth"]);
                if (dictGems.ContainsKey("vCuttersEndHeight"))
                    model!.Gems.VCutters.EndHeight = Convert.ToDouble(dictGems["vCuttersEndHeight"]);
                if (dictGems.ContainsKey("vCuttersEndWidth"))
                    model!.Gems.VCutters.EndWidth = Convert.ToDouble(dictGems["vCuttersEndWidth"]);
                if (dictGems.ContainsKey("vCuttersLength"))
                    model!.Gems.VCutters.Length = Convert.ToDouble(dictGems["vCuttersLength"]);
                // vCuttersMoveInZ maps to the VCutters OverGirdle, the same pattern as the main
                // cutters.
                if (dictGems.ContainsKey("vCuttersMoveInZ"))
                    model!.Gems.VCutters.OverGirdle = Convert.ToDouble(dictGems["vCuttersMoveInZ"]);
                // Drill (FLUSH setting).
                if (dictGems.ContainsKey("drillEnable"))
                    model!.Gems.EnableDrill = Convert.ToBoolean(dictGems["drillEnable"]);
                // drillShape is stored as DrillType.
                if (dictGems.ContainsKey("drillShape"))
                    model!.Gems.DrillType = Convert.ToString(dictGems["drillShape"]);
                if (dictGems.ContainsKey("drillWidth"))
                    model!.Gems.DrillWidth = Convert.ToDouble(dictGems["drillWidth"]);
                if (dictGems.ContainsKey("drillHeight"))
                    model!.Gems.DrillHeight = Convert.ToDouble(dictGems["drillHeight"]);
                if (dictGems.ContainsKey("drillAllowIntersection"))
                    model!.Gems.DrillAllowIntersection = Convert.ToBoolean(dictGems["drillAllowIntersection"]);
            }

            // Always cutter-style.
            model!.Gems.BooleanCutters = true;

            // Adaptive design (default on): the values the record does not set follow the setting mode and the gem size.
            bool adaptiveDesign = true;
            // An unwired input keeps its registered default of true.
            DA.GetData(InAdaptiveDesign, ref adaptiveDesign);
            if (adaptiveDesign)
            {
                // The lookup runs after every record key is applied, so it sees the final
                // TypeProng and GemSize, whether they came from the wire or the JSON.
                var adaptive = ShankGemsAdaptiveDesign.For(model.Gems.TypeProng, model.Gems.GemSize);
                // HasKey is null-safe, so with no gems record every adaptive value applies.
                // dictGems already holds the JSON values merged in, so a key set only in the JSON
                // input also blocks the adaptive value.
                if (!HasKey(dictGems, "innerWidth"))
                    model.Gems.InnerWidth = adaptive.InnerWidth;
                if (!HasKey(dictGems, "innerHeight"))
                    model.Gems.InnerHeight = adaptive.InnerHeight;
                if (!HasKey(dictGems, "brightCut"))
                    model.Gems.BrightCut = adaptive.BrightCut;
                // The adaptive prong diameter is nullable. When it has a value and the record sets
                // neither prongDiameter nor automaticProngDiameter, the automatic flag is turned
                // off alongside the assigned diameter.
                if (adaptive.ProngDiameter is double prongDiameter
                    && !HasKey(dictGems, "prongDiameter")
                    && !HasKey(dictGems, "automaticProngDiameter"))
                {
                    model.Gems.AutomaticProngDiameter = false;
                    model.Gems.ProngDiameter = prongDiameter;
                }
            }

            // Bridge gems: the accent stones of the bridge's two side faces,
            // their own settings. Adaptive Design resizes them by their setting mode too.
            if (bridgeGemsRecord != null)
            {
                // DefaultBridgeGems supplies a base only when the model carries no bridge gems.
                // The record is then laid over that object in place.
                model.BridgeGems ??= ShapesKernel.Models.Cathedral.DefaultBridgeGems();
                var bridgeGems = model.BridgeGems;
                // The bridge gems get the same Adaptive Design flag as the band gems, but are
                // looked up against their own setting mode and gem size.
                ApplyBridgeGemsRecord(this, bridgeGems, bridgeGemsRecord, adaptiveDesign);
                // The stones sit on the faces, sized by the stone: a bridge thinner than
                // the gem size + 0.2 grows to it. A remark tells so when the record set
                // the thickness of an enabled bridge.
                if (bridgeGems.Enable)
                {
                    // Rounding to two decimals removes float noise. Example: GemSize 1.3 gives
                    // required 1.5, so a bridge 1.2 thick grows to 1.5 while one 1.6 thick is left
                    // alone.
                    var required = Math.Round(bridgeGems.GemSize + 0.2d, 2);
                    if (model.Shank.BridgeThickness < required)
                    {
                        // The remark needs an explicit bridgeThickness in the shank record and an
                        // enabled bridge. The thickness grows on the next line either way, and the
                        // numbers print with invariant culture.
                        if (dictShank != null && dictShank.ContainsKey("bridgeThickness") && model.Shank.BridgeEnable)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                                FormattableString.Invariant($"Bridge Gems: the bridge thickness grows from {model.Shank.BridgeThickness:0.##} to {required:0.##} to take the {bridgeGems.GemSize:0.##} mm stones."));
                        model.Shank.BridgeThickness = required;
                    }
                }
            }

            // Every model value is settled by this point. All outputs below read geometry computed
            // from this object.
            var cathedralObject = new CathedralObject(model, Plane.WorldXY);
            // The bridge comes out as its own brep, not united to the band.
            cathedralObject.SeparateBridge = true;
            Brep ringBrep = null;
            Brep[] gemsface = null;
            Brep[] gemset = null;
            Brep[] cutters = null;
            Curve[] underbezel = null;
            string semantics = null;
            // The ref arguments receive the ring brep, gem face breps, gem setting breps, cutters,
            // curves and the semantics text, computed for the chosen mode.
            cathedralObject.ComputeNoBoolean(mode, ref ringBrep, ref gemsface, ref gemset, ref cutters, ref underbezel, ref semantics);
            GemObject[] gemObjects = cathedralObject.Gems();
            var gemMeshes = new List<Mesh>();
            // Each gem is meshed separately. A throwing mesh becomes a warning and is skipped so
            // the remaining stones still mesh, and null meshes are dropped without a message.
            if (gemObjects != null)
                foreach (GemObject gemObject in gemObjects)
                {
                    try
                    {
                        Mesh mesh = gemObject.GetMesh();
                        if (mesh != null)
                            gemMeshes.Add(mesh);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}");
                    }
                }
            // breps holds the band and the gem faces without the bridge and is reused as the band
            // part's geometry. The Breps output copies it and appends the bridge breps.
            List<Brep> breps = new List<Brep>() { ringBrep };
            breps.AddRange(gemsface);
            var outputsBreps = new List<Brep>(breps);
            Brep[] bridgeBreps = cathedralObject.BridgeBreps();
            outputsBreps.AddRange(bridgeBreps);

            DA.SetDataList(OutBreps, outputsBreps);
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, gemMeshes);

            // The magnet points sit on the Z axis starting at the inner radius. Example: diameter
            // 18 and bridge thickness 1.5 give bottom (0, 0, 9) and top (0, 0, 10.5).
            Point3d bridgeBottom = new Point3d(0, 0, diameter / 2);
            Point3d bridgeTop = new Point3d(0, 0, diameter / 2 + model.Shank.BridgeThickness);

            DA.SetData(OutBridgeTop, bridgeTop);
            DA.SetData(OutBridgeBottom, bridgeBottom);

            // The serialized model is the JSON output. The same dictionary is reused below as the
            // band part's record, with a material key written into it.
            var json = CathedralBackendSerializer.ToDictionary(model);
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(json));

            string semanticType = Semantics.GetSemantics(model);
            DA.SetData(OutSemantic, semanticType);

            DA.SetDataList(OutCutters, cutters);

            // The ?. operator hands null to GemsettingOf when the model has no Gems, and null maps
            // to CHANNEL.
            DA.SetData(OutGemsetting, GemsettingOf(model.Gems?.TypeProng));

            // Parts: the metal of the cathedral on its path — the band plus, on its own part,
            // the bridge — and the gems as an independent setting column.
            string partMaterial = null;
            // Material stays null when unwired. The record then gets GOLD_WHITE_18, while
            // PartsBuilder receives the raw value, trimmed or not.
            DA.GetData(InMaterial, ref partMaterial);
            // The record (the JSON output) carries the material, as the readers read it.
            json["material"] = string.IsNullOrWhiteSpace(partMaterial) ? "GOLD_WHITE_18" : partMaterial.Trim();
            // shank.main is passed as the default path next to the wired partId.
            PartsBuilder parts = new PartsBuilder(this, partId, "shank.main", partMaterial);
            // The band part passes null for its first two arguments and carries the JSON record.
            // The bridge part is named bridge and gets no record.
            parts.Metal(null, null, breps, json);
            parts.Metal("bridge", "Bridge", bridgeBreps, null);
            string gemsTypeProng = GemsettingOf(model.Gems?.TypeProng);
            var bridgeStones = cathedralObject.BridgeGems();
            // Without bridge stones, every gem from Gems() goes into the one band setting.
            if (bridgeStones.Length == 0)
            {
                parts.Gems("cathedral_gems", null, gemObjects, gemsTypeProng, null);
            }
            else
            {
                // The stones on the bridge's side faces are a setting of theirs,
                // on their own part: the band's setting runs without them.
                var bandGems = new List<GemObject>();
                // Array.IndexOf matches with Equals against the BridgeGems() array. Every stone
                // not found there stays with the band, and each lookup scans the whole bridge
                // array.
                foreach (GemObject gemObject in gemObjects)
                    if (System.Array.IndexOf(bridgeStones, gemObject) < 0)
                        bandGems.Add(gemObject);
                parts.Gems("cathedral_gems", null, bandGems, gemsTypeProng, null);
                // The bridge setting takes its own Gemsetting from BridgeGems.TypeProng, which can
                // differ from the band's.
                parts.Gems("bridge_gems", "Bridge Gems", bridgeStones,
                    GemsettingOf(model.BridgeGems?.TypeProng), null);
            }
            DA.SetDataList(OutParts, parts.Parts);
        }

        // Maps a gems record's setting mode onto the Gemsetting output (CHANNEL, PRONG, PAVE
        // or FLUSH).
        internal static string GemsettingOf(string settingMode)
        {
            // Null becomes empty, then trimming and upper-casing apply, so " shared " gives PRONG.
            // NONE, empty and any unknown mode give CHANNEL.
            switch ((settingMode ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SHARED": return "PRONG";
                case "SCALLOPED": return "PAVE";
                case "FLUSH": return "FLUSH";
                default: return "CHANNEL";
            }
        }

        // Applies a bridge gems record over the bridge gems' settings: keys present win;
        // the rest is the caller's. A SCALLOPED request falls to SHARED (prongs): there is
        // no face to groove on the bridge. With adaptive design the width, depth, bright
        // cut and prong diameter the record does not set follow the setting mode.
        internal static void ApplyBridgeGemsRecord(GH_Component host, CathedralGems bridgeGems, Dictionary<string, object> record, bool adaptiveDesign)
        {
            // Keys are applied first, so the SCALLOPED check and the adaptive lookup see the
            // record's TypeProng and GemSize. record must not be null, since ApplyGemsRecord reads
            // it directly.
            ApplyGemsRecord(bridgeGems, record);
            // The swap applies whether SCALLOPED came from the record or was already set. The
            // remark appears only when the bridge gems are enabled.
            if (string.Equals(bridgeGems.TypeProng?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase))
            {
                bridgeGems.TypeProng = "SHARED";
                if (bridgeGems.Enable)
                    host.AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                        "Bridge Gems: Scalloped is not available on the bridge, Prongs is used.");
            }
            // Without adaptive design the values stay exactly as the record and the existing
            // settings left them.
            if (!adaptiveDesign)
                return;
            // Only the bridge record is checked here, not the merged band record. A bridge key
            // that is absent lets the adaptive value replace whatever value the bridge gems held.
            var adaptive = ShankGemsAdaptiveDesign.For(bridgeGems.TypeProng, bridgeGems.GemSize);
            if (!record.ContainsKey("innerWidth")) bridgeGems.InnerWidth = adaptive.InnerWidth;
            if (!record.ContainsKey("innerHeight")) bridgeGems.InnerHeight = adaptive.InnerHeight;
            if (!record.ContainsKey("brightCut")) bridgeGems.BrightCut = adaptive.BrightCut;
            if (adaptive.ProngDiameter is double prongDiameter && !record.ContainsKey("prongDiameter") && !record.ContainsKey("automaticProngDiameter"))
            {
                bridgeGems.AutomaticProngDiameter = false;
                bridgeGems.ProngDiameter = prongDiameter;
            }
        }

        // Applies a gems record over a gems object's settings — Enable, Mode, Count,
        // gem size, setting modes, cutters, drill. Keys the record does not have (or
        // holds as null) are left as-is: the caller's own values.
        internal static void ApplyGemsRecord(CathedralGems gems, Dictionary<string, object> record)
        {
            // Every key needs both presence and a non-null value. A null left by merging keeps the
            // current value rather than converting to 0 or false.
            if (record.ContainsKey("enable") && record["enable"] != null)
                gems.Enable = Convert.ToBoolean(record["enable"]);
            if (record.ContainsKey("mode") && record["mode"] != null)
                gems.Mode = string.Equals(Convert.ToString(record["mode"])?.Trim(), "COUNT", StringComparison.OrdinalIgnoreCase) ? "COUNT" : "ANGLE";
            if (record.ContainsKey("count") && record["count"] != null)
                gems.Count = Convert.ToInt32(record["count"]);
            if (record.ContainsKey("enableScallopRemoveChannel") && record["enableScallopRemoveChannel"] != null)
                gems.EnableScallopRemoveChannel = Convert.ToBoolean(record["enableScallopRemoveChannel"]);
            if (record.ContainsKey("gemSize") && record["gemSize"] != null)
                gems.GemSize = Convert.ToDouble(record["gemSize"]);
            if (record.ContainsKey("minDistance") && record["minDistance"] != null)
                gems.MinDistance = Convert.ToDouble(record["minDistance"]);
            if (record.ContainsKey("gemShape") && record["gemShape"] != null)
                gems.GemShape = Convert.ToString(record["gemShape"]);
            if (record.ContainsKey("vertical") && record["vertical"] != null)
                gems.Vertical = Convert.ToDouble(record["vertical"]);
            if (record.ContainsKey("innerWidth") && record["innerWidth"] != null)
                gems.InnerWidth = Convert.ToDouble(record["innerWidth"]);
            if (record.ContainsKey("innerHeight") && record["innerHeight"] != null)
                gems.InnerHeight = Convert.ToDouble(record["innerHeight"]);
            if (record.ContainsKey("brightCut") && record["brightCut"] != null)
                gems.BrightCut = Convert.ToDouble(record["brightCut"]);
            if (record.ContainsKey("margin") && record["margin"] != null)
                gems.Margin = Convert.ToDouble(record["margin"]);
            // TypeProng is taken as given, with no normalisation. Callers compare it with Trim and
            // case-insensitive matching.
            if (record.ContainsKey("typeProng") && record["typeProng"] != null)
                gems.TypeProng = Convert.ToString(record["typeProng"]);
            if (record.ContainsKey("gemInside") && record["gemInside"] != null)
                gems.GemInside = Convert.ToDouble(record["gemInside"]);
            if (record.ContainsKey("prongDiameter") && record["prongDiameter"] != null)
                gems.ProngDiameter = Convert.ToDouble(record["prongDiameter"]);
            if (record.ContainsKey("prongHeight") && record["prongHeight"] != null)
                gems.ProngHeight = Convert.ToDouble(record["prongHeight"]);
            if (record.ContainsKey("extensionForManufacturing") && record["extensionForManufacturing"] != null)
                gems.ExtensionForManufacturing = Convert.ToDouble(record["extensionForManufacturing"]);
            if (record.ContainsKey("automaticProngDiameter") && record["automaticProngDiameter"] != null)
                gems.AutomaticProngDiameter = Convert.ToBoolean(record["automaticProngDiameter"]);
            if (record.ContainsKey("automaticProngDistance") && record["automaticProngDistance"] != null)
                gems.AutomaticProngDistance = Convert.ToBoolean(record["automaticProngDistance"]);
            if (record.ContainsKey("prongDistance") && record["prongDistance"] != null)
                gems.ProngDistance = Convert.ToDouble(record["prongDistance"]);
            // Cutters and VCutters are created when missing even if the record has no cutter keys,
            // so both are non-null after this method returns.
            gems.Cutters ??= new MicroSettingCutters();
            if (record.ContainsKey("cuttersEnable") && record["cuttersEnable"] != null)
                gems.Cutters.Enable = Convert.ToBoolean(record["cuttersEnable"]);
            if (record.ContainsKey("cuttersStartHeight") && record["cuttersStartHeight"] != null)
                gems.Cutters.StartHeight = Convert.ToDouble(record["cuttersStartHeight"]);
            if (record.ContainsKey("cuttersStartWidth") && record["cuttersStartWidth"] != null)
                gems.Cutters.StartWidth = Convert.ToDouble(record["cuttersStartWidth"]);
            if (record.ContainsKey("cuttersEndHeight") && record["cuttersEndHeight"] != null)
                gems.Cutters.EndHeight = Convert.ToDouble(record["cuttersEndHeight"]);
            if (record.ContainsKey("cuttersEndWidth") && record["cuttersEndWidth"] != null)
                gems.Cutters.EndWidth = Convert.ToDouble(record["cuttersEndWidth"]);
            if (record.ContainsKey("cuttersLength") && record["cuttersLength"] != null)
                gems.Cutters.Length = Convert.ToDouble(record["cuttersLength"]);
            if (record.ContainsKey("cuttersMoveInZ") && record["cuttersMoveInZ"] != null)
                gems.Cutters.OverGirdle = Convert.ToDouble(record["cuttersMoveInZ"]);
            if (record.ContainsKey("cuttersMoveMiddleInZ") && record["cuttersMoveMiddleInZ"] != null)
                gems.Cutters.OverGirdleMiddle = Convert.ToDouble(record["cuttersMoveMiddleInZ"]);
            if (record.ContainsKey("cuttersShapeScale") && record["cuttersShapeScale"] != null)
                gems.Cutters.ShapeFactor = Convert.ToDouble(record["cuttersShapeScale"]);
            // An unparsable shape name is skipped without any message, keeping the current shape.
            if (record.ContainsKey("cuttersShape") && record["cuttersShape"] != null
                && Enum.TryParse(Convert.ToString(record["cuttersShape"]), true, out MicroSettingCutterShape cutterShape))
                gems.Cutters.Shape = cutterShape;
            gems.VCutters ??= new MicroSettingVCutters();
            if (record.ContainsKey("vCuttersEnable") && record["vCuttersEnable"] != null)
                gems.VCutters.Enable = Convert.ToBoolean(record["vCuttersEnable"]);
            if (record.ContainsKey("vCuttersStartHeight") && record["vCuttersStartHeight"] != null)
                gems.VCutters.StartHeight = Convert.ToDouble(record["vCuttersStartHeight"]);
            if (record.ContainsKey("vCuttersStartWidth") && record["vCuttersStartWidth"] != null)
                gems.VCutters.StartWidth = Convert.ToDouble(record["vCuttersStartWidth"]);
            if (record.ContainsKey("vCuttersEndHeight") && record["vCuttersEndHeight"] != null)
                gems.VCutters.EndHeight = Convert.ToDouble(record["vCuttersEndHeight"]);
            if (record.ContainsKey("vCuttersEndWidth") && record["vCuttersEndWidth"] != null)
                gems.VCutters.EndWidth = Convert.ToDouble(record["vCuttersEndWidth"]);
            if (record.ContainsKey("vCuttersLength") && record["vCuttersLength"] != null)
                gems.VCutters.Length = Convert.ToDouble(record["vCuttersLength"]);
            if (record.ContainsKey("vCuttersMoveInZ") && record["vCuttersMoveInZ"] != null)
                gems.VCutters.OverGirdle = Convert.ToDouble(record["vCuttersMoveInZ"]);
            // The drill keys finish the mapping. drillShape lands on DrillType, as in
            // SolveInstance.
            if (record.ContainsKey("drillEnable") && record["drillEnable"] != null)
                gems.EnableDrill = Convert.ToBoolean(record["drillEnable"]);
            if (record.ContainsKey("drillShape") && record["drillShape"] != null)
                gems.DrillType = Convert.ToString(record["drillShape"]);
            if (record.ContainsKey("drillWidth") && record["drillWidth"] != null)
                gems.DrillWidth = Convert.ToDouble(record["drillWidth"]);
            if (record.ContainsKey("drillHeight") && record["drillHeight"] != null)
                gems.DrillHeight = Convert.ToDouble(record["drillHeight"]);
            if (record.ContainsKey("drillAllowIntersection") && record["drillAllowIntersection"] != null)
                gems.DrillAllowIntersection = Convert.ToBoolean(record["drillAllowIntersection"]);
        }

        /// <summary>
        /// A null array gives an empty list. Null entries are skipped, so the Gems output can hold
        /// fewer items than the array passed to Parts.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var result = new List<GH_GemObject>();
            if (gemObjects == null) return result;
            foreach (var o in gemObjects)
            {
                if (o != null) result.Add(new GH_GemObject(o));
            }
            return result;
        }

        /// <summary>
        /// Null-safe key lookup used by the adaptive checks, because dictGems is null when neither
        /// the wires nor the JSON supply gems.
        /// </summary>
        private static bool HasKey(Dictionary<string, object> record, string key)
        {
            return record != null && record.ContainsKey(key);
        }

        /// <summary>
        /// Listed in the primary section of its Grasshopper panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_CATHEDRAL;
        /// <summary>
        /// Grasshopper uses this fixed identifier to match saved instances of the component, so
        /// changing it detaches existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A3F7D9C0-0B84-41E0-91C8-2C95D5BB8B21");
    }
}
