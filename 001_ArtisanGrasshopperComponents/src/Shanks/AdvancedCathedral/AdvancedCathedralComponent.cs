/*
 * Builds an advanced cathedral ring shank from optional section inputs and a JSON record, then
 * publishes its geometry, magnet points, rebuilt record and Capsule parts. The record is first
 * split into shank, gems and bridge-gem dictionaries by the reader's sections, and the wired
 * section dictionaries are laid over them. Any raw JSON text is deserialized into the shank model
 * as its base. The dictionaries are then applied key by key, adaptive gem values fill the gaps,
 * and bridge gems may thicken the bridge. Only after all of that does AdvancedCathedralShankObject
 * compute the solid. The scheme is set before these inputs are read, so it comes out even when the
 * record read stops the solve.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using static ArtisanGrasshopper.Components.Util.RecordInput;

namespace ArtisanGrasshopper.Components.Shanks.AdvancedCathedral
{
    /// <summary>
    /// Grasshopper component for the advanced cathedral shank; everything happens in one
    /// SolveInstance pass, with no state kept between solves.
    /// </summary>
    public class AdvancedCathedralComponent : GH_Component
    {
        /// <summary>
        /// Input indexes must match the order RegisterInputParams adds the params, because
        /// DA.GetData reads by index; InPartId must stay the last one for the Optional loop.
        /// </summary>
        const int InRingDiameter = 0;
        const int InShank = 1;
        const int InGems = 2;
        const int InBridgeGems = 3;
        const int InAdaptiveDesign = 4;
        const int InComputationMode = 5;
        const int InJson = 6;
        const int InMaterial = 7;
        const int InPartId = 8;

        /// <summary>
        /// Output indexes, which must likewise match the order of RegisterOutputParams.
        /// </summary>
        const int OutBreps = 0;
        const int OutGems = 1;
        const int OutMeshes = 2;
        const int OutBridgeTop = 3;
        const int OutBridgeBottom = 4;
        const int OutCutters = 5;
        const int OutGemsetting = 6;
        const int OutJson = 7;
        const int OutSemantic = 8;
        const int OutScheme = 9;
        const int OutParts = 10;

        /// <summary>
        /// Name, nickname, description, then the tab and panel the component shows up in.
        /// </summary>
        public AdvancedCathedralComponent()
          : base("Advanced Cathedral", "Adv Cathedral",
              "Creates an advanced cathedral shank with optional parameters",
              "Shanks", "Shanks")
        { }

        /// <summary>
        /// Only Adaptive Design (true) and Computation Mode ("RENDER") get default values; every
        /// other input yields nothing when unwired, and SolveInstance falls back to its own
        /// defaults.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Ring diameter (the Diameter output of the reader). Not wired = the diameter of the JSON input, if it has one.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Shank", "Shank", "Shank parameters (an Advanced Cathedral - Shank Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gems parameters: wire any of Cathedral - Gems, Gem Setting, Gem Cutters and Gem Drill, or an Advanced Cathedral - Gems Params (several wires merge). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Bridge Gems", "Bridge Gems", "Accent gems on the two side faces of the bridge: wire Cathedral - Gems, Gem Setting and Gem Drill (several wires merge). They go on top of the ones the JSON input carries: only the values they carry change. Independent from Gems; Angle is not used (the stones fill the face, or are exactly the count per run in COUNT distribution; an open bridge has a run on each half). Flush, Channel, Prongs or Prongs with Channel. The bridge then has no disk and no fillet, and when it is thinner than the gem size + 0.2 it grows to that.", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Adaptive Design", "Adaptive Design", "True (default): the gem values the record does not set (channel width and depth, bright cut, prong diameter) follow the setting mode and the gem size; values the record sets always win. False: the kernel defaults as they are.", GH_ParamAccess.item, true);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Advanced Cathedral Reader. It sets the shank, the gems and the bridge gems; the section inputs (Shank, Gems, Bridge Gems) then change only the values they carry. The JSON of a whole Advanced Cathedral model is also accepted.", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // Marks every input from index 0 through InPartId optional, so the component solves
            // with nothing wired.
            for (int i = 0; i <= InPartId; i++) pManager[i].Optional = true;
        }

        //IO maps by name: the order they are added in, never the indexes.
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Readers.Primary.ReaderIO.ReadInputsByName(this, reader, base.Read);

        /// <summary>
        /// Outputs are indexed by the Out constants; Parts uses the custom Param_Part so Capsule
        /// Output can take the list.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Shank Brep geometry: the band with the bridge united to it, and the prongs.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Bridge Top", "Bridge Top", "Top center of the bridge (ring top + bridge thickness), as in the Cathedral", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet Bridge Bottom", "Bridge Bot.", "Bottom center of the bridge (the ring top)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters", "Cutters geometry generated by the advanced cathedral", GH_ParamAccess.list);
            pManager.AddTextParameter("Gemsetting", "Gemsetting", "Setting of the pavé stones for the technical chart: PRONG, PAVE, FLUSH or CHANNEL", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record as built: every value of the advanced cathedral, with the same keys as the JSON input (advanced_cathedral_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic description of the shank", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field an advanced cathedral shank record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band with the bridge united to it (<path>, with its record), the pavé stones (<path>.advanced_cathedral_gems) and the bridge side gems (<path>.bridge_gems).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve ends before any output is set, including the scheme.
            if (!ArtisanLicense.Require(this)) return;

            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme depends only on the style and the Part ID, so it is published before any
            // input that can end the solve early.
            DA.SetData(OutScheme, Scheme(ShankSchemes.ForStyle(ShankStyle.AdvancedCathedral), "shank", partId));

            // Default ring profile asset: it seeds a new shank and is the fallback profile for any
            // station that has none.
            var orgArms = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

            Dictionary<string, object> dictShank = null;
            Dictionary<string, object> dictGems = null;
            Dictionary<string, object> dictBridgeGems = null;
            GH_ObjectWrapper goShank = null;
            // Only a wrapped Dictionary<string, object> counts as Shank parameters; any other
            // value leaves dictShank null, so no shank key is overridden.
            if (DA.GetData(InShank, ref goShank) &&
                goShank.Value is Dictionary<string, object> params2)
                dictShank = params2;
            // Gathers the Gems and Bridge Gems list inputs into dictionaries that the later steps
            // read by key.
            dictGems = Sections(this, DA, InGems);
            dictBridgeGems = Sections(this, DA, InBridgeGems);

            // A false return ends the solve with only the scheme set; rec is the record found
            // under the advanced cathedral key prefix, and jsonInput is the text that is
            // deserialized below.
            if (!Util.RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.AdvancedCathedral), out JObject rec, out string jsonInput)) return;
            if (rec != null)
            {
                // The reader's sections turn the record into dictionaries: index 0 shank, 1 gems,
                // 2 bridge gems. Over lays the wired dictionary on top, so a wired key beats the
                // record's value for the same key.
                var sc = ShankAdvancedCathedralReaderComponent.Sections;
                dictShank = Over(sc[0].Build(rec, this), dictShank) as Dictionary<string, object>;
                dictGems = Over(sc[1].Build(rec, this), dictGems) as Dictionary<string, object>;
                dictBridgeGems = Over(sc[2].Build(rec, this), dictBridgeGems) as Dictionary<string, object>;
            }

            var fingerSize = new FingerSize { RegionId = "CUSTOM" };
            double diameter = 20;
            // The SourceCount check makes only a wired value count as a diameter; the 20 default
            // is never applied to the finger size on its own.
            bool hasDiameter = DA.GetData(InRingDiameter, ref diameter) && Params.Input[InRingDiameter].SourceCount > 0;
            // When no diameter is wired, a numeric "diameter" in the record is used instead; a
            // text or null value there is ignored.
            if (!hasDiameter && rec?["diameter"] is JValue dv && dv.Type is JTokenType.Float or JTokenType.Integer)
            {
                diameter = Convert.ToDouble(dv.Value);
                hasDiameter = true;
            }
            if (hasDiameter)
            {
                // Derived finger size, e.g. a diameter of 17 gives a length of 17 × π ≈ 53.41 and
                // the size text "17".
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            string computationMode = "RENDER";
            DA.GetData(InComputationMode, ref computationMode);

            AdvancedCathedralShank shank = null;
            // The JSON text, when present, becomes the base shank; the dictionaries below then
            // change only the keys they carry. A parse failure reports an error and ends the
            // solve.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    shank = JsonConvert.DeserializeObject<AdvancedCathedralShank>(jsonInput);
                }
                catch (Exception exception)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + exception.Message);
                    return;
                }
            }

            // No JSON gives a fresh shank from the finger size and default profile. With JSON, its
            // own finger size is kept unless a diameter came in or the JSON had none.
            if (shank == null)
                shank = new AdvancedCathedralShank(fingerSize, orgArms);
            else if (hasDiameter || shank.FingerSize == null)
                shank.FingerSize = fingerSize;

            // Each key present overrides the base value; an absent key keeps whatever the JSON or
            // the constructor set.
            if (dictShank != null)
            {
                if (dictShank.ContainsKey("armHeight")) shank.ArmHeight = Convert.ToDouble(dictShank["armHeight"]);
                if (dictShank.ContainsKey("armOpening")) shank.ArmOpening = Convert.ToDouble(dictShank["armOpening"]);
                if (dictShank.ContainsKey("tipInclination")) shank.TipInclination = Convert.ToDouble(dictShank["tipInclination"]);
                if (dictShank.ContainsKey("tangentPoint")) shank.TangentPoint = Convert.ToDouble(dictShank["tangentPoint"]);
                if (dictShank.ContainsKey("tipRound")) shank.TipRound = Convert.ToDouble(dictShank["tipRound"]);
                if (dictShank.ContainsKey("bridgeEnable")) shank.BridgeEnable = Convert.ToBoolean(dictShank["bridgeEnable"]);
                if (dictShank.ContainsKey("bridgeWidth")) shank.BridgeWidth = Convert.ToDouble(dictShank["bridgeWidth"]);
                if (dictShank.ContainsKey("bridgeThickness")) shank.BridgeThickness = Convert.ToDouble(dictShank["bridgeThickness"]);
                if (dictShank.ContainsKey("bridgeFillet")) shank.BridgeFillet = Convert.ToDouble(dictShank["bridgeFillet"]);
                if (dictShank.ContainsKey("bridgeAngle")) shank.BridgeAngle = Convert.ToDouble(dictShank["bridgeAngle"]);
                if (dictShank.ContainsKey("bridgeDiameter")) shank.BridgeDiameter = Convert.ToDouble(dictShank["bridgeDiameter"]);
                if (dictShank.ContainsKey("bridgeOpenAngle")) shank.BridgeOpenAngle = Convert.ToDouble(dictShank["bridgeOpenAngle"]);
                if (dictShank.ContainsKey("sharedProfile")) shank.SharedProfile = Convert.ToBoolean(dictShank["sharedProfile"]);
                if (dictShank.ContainsKey("gemGradient")) shank.GemGradient = Convert.ToBoolean(dictShank["gemGradient"]);
                if (dictShank.ContainsKey("gemGradientPoints")) shank.GemGradientPoints = Convert.ToInt32(dictShank["gemGradientPoints"]);
                if (dictShank.ContainsKey("gemSizeMiddlePosition")) shank.GemSizeMiddlePosition = Convert.ToDouble(dictShank["gemSizeMiddlePosition"]);
                if (dictShank.ContainsKey("gemSizeStart")) shank.GemSizeStart = Convert.ToDouble(dictShank["gemSizeStart"]);
                if (dictShank.ContainsKey("gemSizeMiddle")) shank.GemSizeMiddle = Convert.ToDouble(dictShank["gemSizeMiddle"]);
                if (dictShank.ContainsKey("gemSizeEnd")) shank.GemSizeEnd = Convert.ToDouble(dictShank["gemSizeEnd"]);
                if (dictShank.ContainsKey("prongGrow")) shank.ProngGrow = Convert.ToDouble(dictShank["prongGrow"]);
                if (dictShank.ContainsKey("prongMinDiameter")) shank.ProngMinDiameter = Convert.ToDouble(dictShank["prongMinDiameter"]);
                if (dictShank.ContainsKey("endProngCount")) shank.EndProngCount = Convert.ToInt32(dictShank["endProngCount"]);
                if (dictShank.ContainsKey("prongSpacing")) shank.ProngSpacing = Convert.ToDouble(dictShank["prongSpacing"]);
                if (dictShank.ContainsKey("prongDistance")) shank.ProngDistance = Convert.ToDouble(dictShank["prongDistance"]);
                // Stations are rebuilt only from a non-empty List<double> of positions. Widths and
                // heights pair up by index and default to 1.6 and 1.3 where missing, e.g.
                // positions [0, 0.5, 1] with widths [2] give widths 2, 1.6, 1.6.
                if (dictShank.ContainsKey("stationPositions")
                    && dictShank["stationPositions"] is List<double> positions && positions.Count > 0)
                {
                    var widths = dictShank.ContainsKey("stationWidths") ? dictShank["stationWidths"] as List<double> : null;
                    var heights = dictShank.ContainsKey("stationHeights") ? dictShank["stationHeights"] as List<double> : null;
                    var profile = dictShank.ContainsKey("stationProfile") ? dictShank["stationProfile"] as Asset : null;
                    if (profile == null) profile = orgArms;
                    var stations = new List<AdvancedCathedralStation>();
                    for (int i = 0; i < positions.Count; i++)
                    {
                        double width = widths != null && i < widths.Count ? widths[i] : 1.6;
                        double height = heights != null && i < heights.Count ? heights[i] : 1.3;
                        stations.Add(new AdvancedCathedralStation(positions[i], width, height, profile));
                    }
                    shank.Stations = stations;
                }
                // A single profile asset is applied to every station, including stations that came
                // from the JSON when no positions were wired.
                if (dictShank.ContainsKey("stationProfile")
                    && dictShank["stationProfile"] is Asset singleProfile && shank.Stations != null)
                {
                    foreach (var station in shank.Stations)
                        station.Profile = singleProfile;
                }
            }
            // This runs even without shank parameters, so stations deserialized from JSON without
            // a profile still get the default one.
            if (shank.Stations != null)
            {
                foreach (var station in shank.Stations)
                    if (station.Profile == null) station.Profile = orgArms;
            }

            // Gem keys override the base the same way; the cutter keys use different property
            // names, e.g. cuttersMoveInZ sets OverGirdle and cuttersShapeScale sets ShapeFactor.
            if (dictGems != null)
            {
                if (dictGems.ContainsKey("enable")) shank.Gems.Enable = Convert.ToBoolean(dictGems["enable"]);
                if (dictGems.ContainsKey("angle")) shank.Gems.Angle = Convert.ToDouble(dictGems["angle"]);
                // Mode is normalized: "count" in any case, with spaces trimmed, gives COUNT, and
                // any other text, empty included, gives ANGLE.
                if (dictGems.ContainsKey("mode")) shank.Gems.Mode = string.Equals(Convert.ToString(dictGems["mode"])?.Trim(), "COUNT", StringComparison.OrdinalIgnoreCase) ? "COUNT" : "ANGLE";
                if (dictGems.ContainsKey("count")) shank.Gems.Count = Convert.ToInt32(dictGems["count"]);
                if (dictGems.ContainsKey("enableScallopRemoveChannel")) shank.Gems.EnableScallopRemoveChannel = Convert.ToBoolean(dictGems["enableScallopRemoveChannel"]);
                if (dictGems.ContainsKey("gemSize")) shank.Gems.GemSize = Convert.ToDouble(dictGems["gemSize"]);
                if (dictGems.ContainsKey("minDistance")) shank.Gems.MinDistance = Convert.ToDouble(dictGems["minDistance"]);
                if (dictGems.ContainsKey("gemShape")) shank.Gems.GemShape = Convert.ToString(dictGems["gemShape"]);
                if (dictGems.ContainsKey("vertical")) shank.Gems.Vertical = Convert.ToDouble(dictGems["vertical"]);
                if (dictGems.ContainsKey("innerWidth")) shank.Gems.InnerWidth = Convert.ToDouble(dictGems["innerWidth"]);
                if (dictGems.ContainsKey("innerHeight")) shank.Gems.InnerHeight = Convert.ToDouble(dictGems["innerHeight"]);
                if (dictGems.ContainsKey("brightCut")) shank.Gems.BrightCut = Convert.ToDouble(dictGems["brightCut"]);
                if (dictGems.ContainsKey("margin")) shank.Gems.Margin = Convert.ToDouble(dictGems["margin"]);
                if (dictGems.ContainsKey("typeProng")) shank.Gems.TypeProng = Convert.ToString(dictGems["typeProng"]);
                if (dictGems.ContainsKey("gemInside")) shank.Gems.GemInside = Convert.ToDouble(dictGems["gemInside"]);
                if (dictGems.ContainsKey("prongDiameter")) shank.Gems.ProngDiameter = Convert.ToDouble(dictGems["prongDiameter"]);
                if (dictGems.ContainsKey("prongHeight")) shank.Gems.ProngHeight = Convert.ToDouble(dictGems["prongHeight"]);
                if (dictGems.ContainsKey("extensionForManufacturing")) shank.Gems.ExtensionForManufacturing = Convert.ToDouble(dictGems["extensionForManufacturing"]);
                if (dictGems.ContainsKey("automaticProngDiameter")) shank.Gems.AutomaticProngDiameter = Convert.ToBoolean(dictGems["automaticProngDiameter"]);
                // The cutter object is created when missing, so its keys have somewhere to go; it
                // then exists even if no cutter key is given.
                if (shank.Gems.Cutters == null) shank.Gems.Cutters = new MicroSettingCutters();
                if (dictGems.ContainsKey("cuttersEnable")) shank.Gems.Cutters.Enable = Convert.ToBoolean(dictGems["cuttersEnable"]);
                if (dictGems.ContainsKey("cuttersStartHeight")) shank.Gems.Cutters.StartHeight = Convert.ToDouble(dictGems["cuttersStartHeight"]);
                if (dictGems.ContainsKey("cuttersStartWidth")) shank.Gems.Cutters.StartWidth = Convert.ToDouble(dictGems["cuttersStartWidth"]);
                if (dictGems.ContainsKey("cuttersEndHeight")) shank.Gems.Cutters.EndHeight = Convert.ToDouble(dictGems["cuttersEndHeight"]);
                if (dictGems.ContainsKey("cuttersEndWidth")) shank.Gems.Cutters.EndWidth = Convert.ToDouble(dictGems["cuttersEndWidth"]);
                if (dictGems.ContainsKey("cuttersLength")) shank.Gems.Cutters.Length = Convert.ToDouble(dictGems["cuttersLength"]);
                if (dictGems.ContainsKey("cuttersMoveInZ")) shank.Gems.Cutters.OverGirdle = Convert.ToDouble(dictGems["cuttersMoveInZ"]);
                if (dictGems.ContainsKey("cuttersMoveMiddleInZ")) shank.Gems.Cutters.OverGirdleMiddle = Convert.ToDouble(dictGems["cuttersMoveMiddleInZ"]);
                if (dictGems.ContainsKey("cuttersShapeScale")) shank.Gems.Cutters.ShapeFactor = Convert.ToDouble(dictGems["cuttersShapeScale"]);
                if (dictGems.ContainsKey("cuttersShape"))
                {
                    var text = Convert.ToString(dictGems["cuttersShape"]);
                    // Shape text is parsed case-insensitively; blank or unknown text leaves the
                    // current shape unchanged.
                    if (!string.IsNullOrWhiteSpace(text) && Enum.TryParse<MicroSettingCutterShape>(text, true, out var v)) shank.Gems.Cutters.Shape = v;
                }
                // Same guard for the V-cutters before their keys are written.
                if (shank.Gems.VCutters == null) shank.Gems.VCutters = new MicroSettingVCutters();
                if (dictGems.ContainsKey("vCuttersEnable")) shank.Gems.VCutters.Enable = Convert.ToBoolean(dictGems["vCuttersEnable"]);
                if (dictGems.ContainsKey("vCuttersStartHeight")) shank.Gems.VCutters.StartHeight = Convert.ToDouble(dictGems["vCuttersStartHeight"]);
                if (dictGems.ContainsKey("vCuttersStartWidth")) shank.Gems.VCutters.StartWidth = Convert.ToDouble(dictGems["vCuttersStartWidth"]);
                if (dictGems.ContainsKey("vCuttersEndHeight")) shank.Gems.VCutters.EndHeight = Convert.ToDouble(dictGems["vCuttersEndHeight"]);
                if (dictGems.ContainsKey("vCuttersEndWidth")) shank.Gems.VCutters.EndWidth = Convert.ToDouble(dictGems["vCuttersEndWidth"]);
                if (dictGems.ContainsKey("vCuttersLength")) shank.Gems.VCutters.Length = Convert.ToDouble(dictGems["vCuttersLength"]);
                if (dictGems.ContainsKey("vCuttersMoveInZ")) shank.Gems.VCutters.OverGirdle = Convert.ToDouble(dictGems["vCuttersMoveInZ"]);
                if (dictGems.ContainsKey("drillEnable")) shank.Gems.EnableDrill = Convert.ToBoolean(dictGems["drillEnable"]);
                if (dictGems.ContainsKey("drillShape")) shank.Gems.DrillType = Convert.ToString(dictGems["drillShape"]);
                if (dictGems.ContainsKey("drillWidth")) shank.Gems.DrillWidth = Convert.ToDouble(dictGems["drillWidth"]);
                if (dictGems.ContainsKey("drillHeight")) shank.Gems.DrillHeight = Convert.ToDouble(dictGems["drillHeight"]);
                if (dictGems.ContainsKey("drillAllowIntersection")) shank.Gems.DrillAllowIntersection = Convert.ToBoolean(dictGems["drillAllowIntersection"]);
            }

            // Boolean cutters are forced on each solve, whatever the record says.
            shank.Gems.BooleanCutters = true;
            bool adaptiveDesign = true;
            DA.GetData(InAdaptiveDesign, ref adaptiveDesign);
            // This has to run after the gems dictionary is applied, because the adaptive set is
            // chosen from the final setting type and gem size.
            if (adaptiveDesign)
            {
                // A value counts as set only when the merged Gems dictionary (record section plus
                // wires) carries its key; values that came only from the raw JSON base are
                // replaced.
                bool Has(string key) => dictGems != null && dictGems.ContainsKey(key);

                var set = ShankGemsAdaptiveDesign.For(shank.Gems.TypeProng, shank.Gems.GemSize);
                if (!Has("innerWidth")) shank.Gems.InnerWidth = set.InnerWidth;
                if (!Has("innerHeight")) shank.Gems.InnerHeight = set.InnerHeight;
                if (!Has("brightCut")) shank.Gems.BrightCut = set.BrightCut;
                // The adaptive prong diameter applies only when neither prongDiameter nor
                // automaticProngDiameter was given. Automatic sizing is then switched off so the
                // fixed value is the one used.
                if (set.ProngDiameter.HasValue && !Has("prongDiameter") && !Has("automaticProngDiameter"))
                {
                    shank.Gems.AutomaticProngDiameter = false;
                    shank.Gems.ProngDiameter = set.ProngDiameter.Value;
                }
            }

            // Bridge gems are touched only when a bridge-gem dictionary exists; otherwise the
            // shank keeps the bridge gems it already had, if any.
            if (dictBridgeGems != null)
            {
                if (shank.BridgeGems == null)
                    shank.BridgeGems = ShapesKernel.Models.Cathedral.DefaultBridgeGems();
                // Shares the Cathedral component's routine for applying a bridge-gem record, with
                // the same adaptive flag.
                Cathedral.CathedralComponent.ApplyBridgeGemsRecord(this, shank.BridgeGems, dictBridgeGems, adaptiveDesign);

                // the bridge grows to the stones: it cannot be thinner than the gem.
                if (shank.BridgeGems.Enable)
                {
                    // Minimum bridge thickness is the gem size plus 0.2, rounded to two decimals,
                    // e.g. 1.5 mm stones need 1.7 and 1.25 mm stones need 1.45.
                    double minBridgeThickness = Math.Round(shank.BridgeGems.GemSize + 0.2, 2);
                    if (shank.BridgeThickness < minBridgeThickness)
                    {
                        // The remark appears only when the thickness was set explicitly and the
                        // bridge is enabled; otherwise the bridge grows without a message.
                        if (dictShank != null && dictShank.ContainsKey("bridgeThickness") && shank.BridgeEnable)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                                FormattableString.Invariant($"Bridge Gems: the bridge thickness grows from {shank.BridgeThickness:0.##} to {minBridgeThickness:0.##} to take the {shank.BridgeGems.GemSize:0.##} mm stones."));
                        shank.BridgeThickness = minBridgeThickness;
                    }
                }
            }

            // Results of the kernel calls; the bridge arrays start empty and are used later for
            // the bridge output and parts.
            Brep shankBrep = null;
            GemObject[] gems = null;
            Brep[] prongBreps = null;
            Brep[] cutterBreps = null;
            Brep[] bridgeBreps = new Brep[0];
            GemObject[] bridgeGemObjects = new GemObject[0];
            Curve[] curves = null;
            string errorMessage = null;
            try
            {
                // The model is computed in the world XY plane, so the magnet points below are
                // plain world coordinates.
                var shankObject = new AdvancedCathedralShankObject(shank, Plane.WorldXY)
                {
                    SeparateBridge = false // the bridge is united to the band (the Magnet)
                };
                // A false Compute with a message is only a warning, and the gems, prongs and
                // cutters are still collected. A false Compute without a message passes silently.
                if (!shankObject.Compute(ref shankBrep, ref curves, ref errorMessage) && !string.IsNullOrEmpty(errorMessage))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, errorMessage);
                gems = shankObject.Gems();
                prongBreps = shankObject.ProngBreps();
                cutterBreps = shankObject.CutterBreps();
                bridgeBreps = shankObject.BridgeBreps();
                bridgeGemObjects = shankObject.BridgeGems();
            }
            catch (Exception exception)
            {
                // Any exception from the kernel ends the solve here, so none of the geometry
                // outputs are set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Advanced Cathedral generation failed: " + exception.Message);
                return;
            }

            // The band and prongs are kept apart from the bridge breps: this list becomes the main
            // metal part, and the bridge gets its own part.
            var breps = new List<Brep>();
            if (shankBrep != null) breps.Add(shankBrep);
            if (prongBreps != null) breps.AddRange(prongBreps);

            var meshes = new List<Mesh>();
            if (gems != null)
            {
                // Null gems are skipped, and one failing mesh gives a warning without dropping the
                // other meshes.
                foreach (var gem in gems)
                {
                    if (gem == null) continue;
                    try
                    {
                        var mesh = gem.GetMesh();
                        if (mesh != null) meshes.Add(mesh);
                    }
                    catch (Exception exception)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + exception.Message);
                    }
                }
            }

            // The Breps output carries everything, including the bridge breps.
            var allBreps = new List<Brep>(breps);
            allBreps.AddRange(bridgeBreps);

            DA.SetDataList(OutBreps, allBreps);
            DA.SetDataList(OutGems, WrapGems(gems));
            DA.SetDataList(OutMeshes, meshes);

            // The magnets sit on the Z axis at the inner radius: e.g. a diameter of 17 with a
            // bridge thickness of 1.7 puts the bottom at z 8.5 and the top at z 10.2. This uses
            // the final thickness, after any growth for bridge gems.
            double innerRadius = shank.FingerSize.Diameter / 2.0;
            DA.SetData(OutBridgeTop, new Point3d(0, 0, innerRadius + shank.BridgeThickness));
            DA.SetData(OutBridgeBottom, new Point3d(0, 0, innerRadius));

            // The record is rebuilt from the final shank, so it reflects overrides, adaptive
            // values and bridge growth, not just the input JSON.
            var dictionary = AdvancedCathedralSerializer.ToDictionary(shank);
            DA.SetData(OutJson, new GH_ParamsDictionary(dictionary));
            DA.SetDataList(OutCutters, cutterBreps);
            DA.SetData(OutSemantic, Semantics.GetSemantics(shank));

            string gemsetting;
            // Maps the setting type, trimmed and case-insensitive: SHARED gives PRONG, SCALLOPED
            // gives PAVE, FLUSH gives FLUSH, and anything else, null or empty included, gives
            // CHANNEL.
            switch ((shank.Gems?.TypeProng ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SHARED": gemsetting = "PRONG"; break;
                case "SCALLOPED": gemsetting = "PAVE"; break;
                case "FLUSH": gemsetting = "FLUSH"; break;
                default: gemsetting = "CHANNEL"; break;
            }
            DA.SetData(OutGemsetting, gemsetting);

            // The parts of this shank for Capsule Output: the band with the bridge
            // united to it, the pavé stones, and if the bridge carries them, the
            // bridge's side gems.
            string material = null;
            DA.GetData(InMaterial, ref material);
            // The record (the JSON output) carries the material, as the readers read it.
            dictionary["material"] = string.IsNullOrWhiteSpace(material) ? "GOLD_WHITE_18" : material.Trim();
            // The parts default to shank.main when no Part ID is wired.
            var parts = new PartsBuilder(this, partId, "shank.main", material);
            parts.Metal(null, null, breps, dictionary);
            // A bridge metal part is added only when the kernel returned bridge breps.
            if (bridgeBreps.Length > 0)
                parts.Metal("bridge", "Bridge", bridgeBreps);
            // Without bridge gems, every gem goes into one part. Otherwise each gem found in the
            // bridge array by Array.IndexOf (Equals) is left out of the main part, e.g. 12 gems
            // with 4 on the bridge give 8 main and 4 bridge stones.
            if (bridgeGemObjects.Length == 0 || gems == null)
                parts.Gems("advanced_cathedral_gems", null, gems, gemsetting);
            else
            {
                var mainGems = new List<GemObject>();
                foreach (var gem in gems)
                    if (Array.IndexOf(bridgeGemObjects, gem) < 0) mainGems.Add(gem);
                parts.Gems("advanced_cathedral_gems", null, mainGems, gemsetting);
                // The bridge stones get their own setting label, worked out from the bridge gems'
                // prong type by the Cathedral component.
                parts.Gems("bridge_gems", "Bridge Gems", bridgeGemObjects,
                    Cathedral.CathedralComponent.GemsettingOf(shank.BridgeGems?.TypeProng));
            }
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Wraps gems for the Gems output: a null array gives an empty list, and null entries are
        /// skipped.
        /// </summary>
        private static List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var list = new List<GH_GemObject>();
            if (gemObjects == null) return list;
            foreach (var gem in gemObjects)
            {
                if (gem == null) continue;
                list.Add(new GH_GemObject(gem));
            }
            return list;
        }


        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.SHANK_CATHEDRAL;
        /// <summary>
        /// Grasshopper uses this fixed GUID to find the component in saved definitions; changing it
        /// breaks existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e2f3a4b5-0001-4e01-9a01-a00000000001");
    }
}
