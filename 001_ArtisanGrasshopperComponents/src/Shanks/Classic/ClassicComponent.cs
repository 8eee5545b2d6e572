/*
 * A Grasshopper component that builds a classic ring shank from a shank record and optional
 * section inputs, then outputs the ring and gem geometry, a rebuilt record, a text description and
 * parts for Capsule Output. SolveInstance first publishes the scheme, then merges each wired
 * section dictionary over the matching section that the reader's connectors build from the JSON
 * record. It then deserializes the record into a Classic model, or makes a default one, and
 * overlays the merged sections field by field. Opening sizing and adaptive gem defaults come next.
 * A ClassicObject computes the geometry, and the final model is serialized back and handed to a
 * PartsBuilder. The input and output index constants tie every GetData and SetData call to the
 * registration order.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    /// <summary>
    /// Grasshopper component for the classic shank; all of its work happens in one SolveInstance
    /// pass, with no state kept between solutions.
    /// </summary>
    public class ClassicComponent : GH_Component
    {
        /// <summary>
        /// Input indices in registration order; RegisterInputParams must add parameters in exactly
        /// this order, and the Optional loop relies on the range 0 to 14 being contiguous.
        /// </summary>
        const int InRingDiameter = 0,
                  InTopProfile = 1,
                  InMidProfile = 2,
                  InBottomProfile = 3,
                  InExternalProfile = 4,
                  InAdvanced = 5,
                  InGems = 6,
                  InMounting = 7,
                  InAdaptiveDesign = 8,
                  InGemsetWidth = 9,
                  InOpeningClearance = 10,
                  InComputationMode = 11,
                  InJson = 12,
                  InMaterial = 13,
                  InPartId = 14;

        /// <summary>
        /// Output indices, which must match the order in which RegisterOutputParams adds outputs.
        /// </summary>
        const int OutBreps = 0,
                  OutGems = 1,
                  OutMeshes = 2,
                  OutFingerSizeTop = 3,
                  OutGemsetting = 4,
                  OutJson = 5,
                  OutSemantic = 6,
                  OutScheme = 7,
                  OutParts = 8;

        /// <summary>
        /// Arguments are name, nickname, description, then category and subcategory, both "Shanks".
        /// </summary>
        public ClassicComponent()
          : base("Classic", "Classic", "Creates a classic ring with optional parameters", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Registered at index InRingDiameter (0); every Add call below takes the next index,
            // so reordering them means renumbering the constants.
            pManager.AddNumberParameter("Ring Diameter", "Ring Diameter", "Ring diameter (the Diameter output of the reader). Not wired = the diameter of the JSON input, if it has one.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Top Profile", "Top Profile", "Top profile parameters (a Classic - Profile or a Classic - Profile With Enable). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Mid Profile", "Mid Profile", "Middle profile parameters (a Classic - Profile or a Classic - Profile With Enable). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Bottom Profile", "Bottom Profile", "Bottom profile parameters (a Classic - Profile or a Classic - Profile With Enable). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("External Profile", "External Profile", "External profile parameters (a Classic - External Profile). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Advanced", "Advanced", "Advanced parameters: the opening (a Classic - Advanced Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gems parameters (a Classic - Gems Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Mounting", "Mounting", "Gemset mounting holes parameters: the peg holes (and the flat seat) at the top of the band (a Classic - Mounting Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            // The default of true means that an unwired input still turns adaptive gem values on
            // in SolveInstance.
            pManager.AddBooleanParameter("Adaptive Design", "Adaptive Design", "True (default): the gem values the record does not set (channel width and depth, bright cut, prong diameter) follow the setting mode and the gem size; values the record sets always win. False: the kernel defaults as they are.", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("Gemset Width", "Gemset Width", "Width of the setting along X (the Width output of the Magnets component on the gemset). With it wired, the opening dimension the record does not set (the cut length of a CUT opening, the strangle opening of a STRANGLE one) spans the setting minus the Opening Clearance.", GH_ParamAccess.item);
            // The default 2.8 is also the fallback that SolveInstance keeps when GetData yields
            // nothing.
            pManager.AddNumberParameter("Opening Clearance", "Opening Clearance", "Subtracted from the Gemset Width to size the opening (default 2.8 mm).", GH_ParamAccess.item, 2.8);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            // Read through Util.RecordInput.Read with the classic key prefix, which yields both a
            // record object and the raw JSON text used for deserialization.
            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Classic Reader. It sets every section (profiles, external profile, advanced, gems, mounting); the section inputs then change only the values they carry. The JSON of a whole Classic model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // Marks every input from index 0 to 14 optional, so the component solves with nothing
            // wired and falls back to defaults.
            for (int i = InRingDiameter; i <= InPartId; i++) pManager[i].Optional = true;
        }

        /// <summary>
        /// Routes file deserialization through ReaderIO.Read, passing this component and base.Read
        /// as the callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Item access, although SolveInstance fills this output with SetDataList from a list
            // holding the ring and the gem breps.
            pManager.AddBrepParameter("Breps", "Breps", "Ring Brep geometry", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Gems Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top", "Top of the finger size: the inner circle of the ring at the top", GH_ParamAccess.item);
            pManager.AddTextParameter("Gemsetting", "Gemsetting", "Gem setting type derived from the gems setting mode: NONE -> CHANNEL, SHARED -> PRONG, SCALLOPED -> PAVE, FLUSH -> FLUSH", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record as built: every value of the classic, with the same keys as the JSON input (classic_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the classic ring", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a classic shank record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            // Param_Part carries the parts list that the PartsBuilder produces at the end of
            // SolveInstance.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band (<path>) and the gems (<path>.classic_gems, set as Gemsetting says).", GH_ParamAccess.list);
        }

        /// <summary>
        /// Steps run in a fixed order: scheme, section inputs, record merge, diameter, model
        /// creation, section overlays, opening sizing, gem overlay, mounting overlay, mode,
        /// adaptive design, compute, then outputs; later steps read values that earlier steps set.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before setting any output, the scheme included.
            if (!ArtisanLicense.Require(this)) return;
            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme is set before any early return, so it is produced even when the record
            // input fails to read or nothing is connected; a Part ID with an instance moves the
            // keys under it.
            DA.SetData(OutScheme, Util.RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.Classic), "shank", partId));

            // These default assets are used only when no JSON model is deserialized and a fresh
            // Classic is built.
            Asset ringProfileAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
            Asset externalProfileAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.EXTERNAL_RING_PROFILE);
            // Finger size built from the diameter; it is applied only when a diameter is wired or
            // comes from the record, or when the deserialized model has no finger size.
            FingerSize fsTop = new FingerSize();
            fsTop.RegionId = "CUSTOM";
            // Fallback diameter; with nothing wired it still positions the finger size top point,
            // at (0, 0, 10).
            double diameter = 20.0;

            // A null section dictionary means that section of the model is left as deserialized or
            // defaulted.
            Dictionary<string, object> dictTopProfile = null;
            Dictionary<string, object> dictMidProfile = null;
            Dictionary<string, object> dictBottomProfile = null;
            Dictionary<string, object> dictExternalProfile = null;
            Dictionary<string, object> dictAdvanced = null;
            Dictionary<string, object> dictGems = null;
            Dictionary<string, object> dictMounting = null;

            // The wrapper is reused for each section; the "as" cast gives null when a wire carries
            // something other than a dictionary, and that section is then skipped.
            GH_ObjectWrapper ghWrapper = null;
            if (DA.GetData(InTopProfile, ref ghWrapper))
                dictTopProfile = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InMidProfile, ref ghWrapper))
                dictMidProfile = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InBottomProfile, ref ghWrapper))
                dictBottomProfile = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InExternalProfile, ref ghWrapper))
                dictExternalProfile = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InAdvanced, ref ghWrapper))
                dictAdvanced = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InGems, ref ghWrapper))
                dictGems = ghWrapper.Value as Dictionary<string, object>;
            if (DA.GetData(InMounting, ref ghWrapper))
                dictMounting = ghWrapper.Value as Dictionary<string, object>;

            // A false return stops the solution here, after the scheme has already been set;
            // jsonRecord is null when no record is wired.
            if (!Util.RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.Classic), out var jsonRecord, out var json)) return;
            if (jsonRecord != null)
            {
                // The reader's section connectors are indexed 0 to 6 as top, mid, bottom,
                // external, advanced, gems and mounting; the order here must follow the reader's
                // Sections list.
                var connectors = Readers.Primary.ShankClassicReaderComponent.Sections;
                // Each section is rebuilt from the record, then the wired dictionary goes over it,
                // so the record supplies every key and a wired section replaces only the keys it
                // carries; later HasKey checks therefore see both the record's keys and the wired
                // ones.
                dictTopProfile = Util.RecordInput.Over(connectors[0].Build(jsonRecord, this), dictTopProfile) as Dictionary<string, object>;
                dictMidProfile = Util.RecordInput.Over(connectors[1].Build(jsonRecord, this), dictMidProfile) as Dictionary<string, object>;
                dictBottomProfile = Util.RecordInput.Over(connectors[2].Build(jsonRecord, this), dictBottomProfile) as Dictionary<string, object>;
                dictExternalProfile = Util.RecordInput.Over(connectors[3].Build(jsonRecord, this), dictExternalProfile) as Dictionary<string, object>;
                dictAdvanced = Util.RecordInput.Over(connectors[4].Build(jsonRecord, this), dictAdvanced) as Dictionary<string, object>;
                dictGems = Util.RecordInput.Over(connectors[5].Build(jsonRecord, this), dictGems) as Dictionary<string, object>;
                dictMounting = Util.RecordInput.Over(connectors[6].Build(jsonRecord, this), dictMounting) as Dictionary<string, object>;
            }

            // Counts as wired only when a value arrives and the input has at least one source, so
            // a value stored on the unconnected parameter does not size the ring.
            bool diameterWired = DA.GetData(InRingDiameter, ref diameter) && base.Params.Input[InRingDiameter].SourceCount > 0;
            // Falls back to the record's "diameter" only when it is a numeric JSON value; a string
            // or null there leaves the diameter unset.
            if (!diameterWired && jsonRecord?["diameter"] is JValue jsonDiameter &&
                (jsonDiameter.Type == JTokenType.Float || jsonDiameter.Type == JTokenType.Integer))
            {
                // An integer record value such as 18 becomes 18.0 and then sizes the ring as if it
                // had been wired.
                diameter = System.Convert.ToDouble(jsonDiameter.Value); diameterWired = true;
            }
            if (diameterWired)
            {
                // Example: a diameter of 17 gives Length 17 × π ≈ 53.41 and Size "17".
                fsTop.Diameter = diameter;
                fsTop.Length = diameter * Math.PI;
                fsTop.Size = diameter.ToString();
            }

            ShapesKernel.Models.Classic classic = null;
            // The raw JSON text, not the merged dictionaries, is deserialized; the dictionaries
            // are applied on top afterwards.
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    classic = JsonConvert.DeserializeObject<ShapesKernel.Models.Classic>(json);
                }
                catch (Exception e)
                {
                    // A parse failure reports an error and returns, so none of the geometry
                    // outputs are set in that solution.
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
            }

            // No JSON text means a fresh model from the finger size and the default profile
            // assets; with JSON, the record's own finger size is kept unless a diameter was found
            // or the record had none.
            if (classic == null)
                classic = new ShapesKernel.Models.Classic(fsTop, ringProfileAsset, externalProfileAsset);
            else if (diameterWired || classic.FingerSize == null)
            {
                // the Ring Diameter sizes the ring; the JSON provides the rest of the design
                classic.FingerSize = fsTop;
            }

            // Each profile overlay runs only when both the dictionary and the model section exist,
            // and it sets only the keys present; top, mid and bottom use the same key set.
            if (dictTopProfile != null && classic.TopProfile != null)
            {
                if (dictTopProfile.ContainsKey("enable")) classic.TopProfile.Enable = Convert.ToBoolean(dictTopProfile["enable"]);
                if (dictTopProfile.ContainsKey("height")) classic.TopProfile.Height = Convert.ToDouble(dictTopProfile["height"]);
                if (dictTopProfile.ContainsKey("width")) classic.TopProfile.Width = Convert.ToDouble(dictTopProfile["width"]);
                if (dictTopProfile.ContainsKey("rotation")) classic.TopProfile.Rotation = Convert.ToDouble(dictTopProfile["rotation"]);
                if (dictTopProfile.ContainsKey("displacement")) classic.TopProfile.Displacement = Convert.ToDouble(dictTopProfile["displacement"]);
                if (dictTopProfile.ContainsKey("type")) classic.TopProfile.Type = Convert.ToString(dictTopProfile["type"]);
                if (dictTopProfile.ContainsKey("thickness")) classic.TopProfile.Thickness = Convert.ToDouble(dictTopProfile["thickness"]);
                if (dictTopProfile.ContainsKey("comfort")) classic.TopProfile.Comfort = Convert.ToDouble(dictTopProfile["comfort"]);
                if (dictTopProfile.ContainsKey("asset")) classic.TopProfile.Profile = dictTopProfile["asset"] as Asset;
            }
            if (dictMidProfile != null && classic.MidProfile != null)
            {
                if (dictMidProfile.ContainsKey("enable")) classic.MidProfile.Enable = Convert.ToBoolean(dictMidProfile["enable"]);
                if (dictMidProfile.ContainsKey("height")) classic.MidProfile.Height = Convert.ToDouble(dictMidProfile["height"]);
                if (dictMidProfile.ContainsKey("width")) classic.MidProfile.Width = Convert.ToDouble(dictMidProfile["width"]);
                if (dictMidProfile.ContainsKey("rotation")) classic.MidProfile.Rotation = Convert.ToDouble(dictMidProfile["rotation"]);
                if (dictMidProfile.ContainsKey("displacement")) classic.MidProfile.Displacement = Convert.ToDouble(dictMidProfile["displacement"]);
                if (dictMidProfile.ContainsKey("type")) classic.MidProfile.Type = Convert.ToString(dictMidProfile["type"]);
                if (dictMidProfile.ContainsKey("thickness")) classic.MidProfile.Thickness = Convert.ToDouble(dictMidProfile["thickness"]);
                if (dictMidProfile.ContainsKey("comfort")) classic.MidProfile.Comfort = Convert.ToDouble(dictMidProfile["comfort"]);
                if (dictMidProfile.ContainsKey("asset")) classic.MidProfile.Profile = dictMidProfile["asset"] as Asset;
            }
            if (dictBottomProfile != null && classic.BottomProfile != null)
            {
                if (dictBottomProfile.ContainsKey("enable")) classic.BottomProfile.Enable = Convert.ToBoolean(dictBottomProfile["enable"]);
                if (dictBottomProfile.ContainsKey("height")) classic.BottomProfile.Height = Convert.ToDouble(dictBottomProfile["height"]);
                if (dictBottomProfile.ContainsKey("width")) classic.BottomProfile.Width = Convert.ToDouble(dictBottomProfile["width"]);
                if (dictBottomProfile.ContainsKey("rotation")) classic.BottomProfile.Rotation = Convert.ToDouble(dictBottomProfile["rotation"]);
                if (dictBottomProfile.ContainsKey("displacement")) classic.BottomProfile.Displacement = Convert.ToDouble(dictBottomProfile["displacement"]);
                if (dictBottomProfile.ContainsKey("type")) classic.BottomProfile.Type = Convert.ToString(dictBottomProfile["type"]);
                if (dictBottomProfile.ContainsKey("thickness")) classic.BottomProfile.Thickness = Convert.ToDouble(dictBottomProfile["thickness"]);
                if (dictBottomProfile.ContainsKey("comfort")) classic.BottomProfile.Comfort = Convert.ToDouble(dictBottomProfile["comfort"]);
                if (dictBottomProfile.ContainsKey("asset")) classic.BottomProfile.Profile = dictBottomProfile["asset"] as Asset;
            }
            // The external profile uses its own keys: top, mid and bot values plus a "profile"
            // asset.
            if (dictExternalProfile != null && classic.ExternalProfile != null)
            {
                if (dictExternalProfile.ContainsKey("enable")) classic.ExternalProfile.Enable = Convert.ToBoolean(dictExternalProfile["enable"]);
                if (dictExternalProfile.ContainsKey("top")) classic.ExternalProfile.Top = Convert.ToDouble(dictExternalProfile["top"]);
                if (dictExternalProfile.ContainsKey("mid")) classic.ExternalProfile.Mid = Convert.ToDouble(dictExternalProfile["mid"]);
                if (dictExternalProfile.ContainsKey("bot")) classic.ExternalProfile.Bot = Convert.ToDouble(dictExternalProfile["bot"]);
                if (dictExternalProfile.ContainsKey("profile")) classic.ExternalProfile.Profile = dictExternalProfile["profile"] as Asset;
            }
            // Advanced keys map one to one onto the opening fields; an absent key keeps the model
            // value.
            if (dictAdvanced != null && classic.Advanced != null)
            {
                if (dictAdvanced.ContainsKey("openingType")) classic.Advanced.OpeningType = Convert.ToString(dictAdvanced["openingType"]);
                if (dictAdvanced.ContainsKey("cutLength")) classic.Advanced.CutLength = Convert.ToDouble(dictAdvanced["cutLength"]);
                if (dictAdvanced.ContainsKey("cutBumping")) classic.Advanced.CutBumping = Convert.ToDouble(dictAdvanced["cutBumping"]);
                if (dictAdvanced.ContainsKey("strangleOpening")) classic.Advanced.StrangleOpening = Convert.ToDouble(dictAdvanced["strangleOpening"]);
                if (dictAdvanced.ContainsKey("strangleBaseX")) classic.Advanced.StrangleBaseX = Convert.ToDouble(dictAdvanced["strangleBaseX"]);
                if (dictAdvanced.ContainsKey("strangleBaseY")) classic.Advanced.StrangleBaseY = Convert.ToDouble(dictAdvanced["strangleBaseY"]);
                if (dictAdvanced.ContainsKey("strangleBaseZ")) classic.Advanced.StrangleBaseZ = Convert.ToDouble(dictAdvanced["strangleBaseZ"]);
            }
            // Gemset Width minus Opening Clearance sizes the opening dimension the record leaves unset (zero); a record or a section that sets the dimension wins
            if (classic?.Advanced != null)
            {
                // The opening clearance starts at 2.8 in case GetData yields nothing; the opening
                // is sized only when a gemset width actually arrives.
                double gemsetWidth = 0.0, openingClearance = 2.8;
                if (DA.GetData(InGemsetWidth, ref gemsetWidth))
                {
                    DA.GetData(InOpeningClearance, ref openingClearance);
                    // Any opening type other than STRANGLE, including null or empty, sizes the cut
                    // length instead.
                    bool strangle = string.Equals(classic.Advanced.OpeningType?.Trim(), "STRANGLE", StringComparison.OrdinalIgnoreCase);
                    // The dimension counts as set when the merged advanced dictionary holds its
                    // key, so a value from the record or from a wired Advanced section blocks the
                    // derived one.
                    bool dimensionSet = dictAdvanced != null && dictAdvanced.ContainsKey(strangle ? "strangleOpening" : "cutLength");
                    if (!dimensionSet)
                    {
                        // Example: a gemset width of 12 and the 2.8 default clearance give 9.2 for
                        // the strangle opening or the cut length.
                        if (strangle) classic.Advanced.StrangleOpening = gemsetWidth - openingClearance;
                        else classic.Advanced.CutLength = gemsetWidth - openingClearance;
                    }
                }
            }

            // Gem parameters are overlaid onto the gems parsed from the JSON input
            if (dictGems != null && classic.Gems != null)
            {
                if (dictGems.ContainsKey("enable")) classic.Gems.Enable = Convert.ToBoolean(dictGems["enable"]);
                if (dictGems.ContainsKey("angle")) classic.Gems.Angle = Convert.ToDouble(dictGems["angle"]);
                // Mode is normalized: "count" in any case and with any padding becomes "COUNT",
                // and every other value, empty included, becomes "ANGLE".
                if (dictGems.ContainsKey("mode")) classic.Gems.Mode = string.Equals(Convert.ToString(dictGems["mode"])?.Trim(), "COUNT", StringComparison.OrdinalIgnoreCase) ? "COUNT" : "ANGLE";
                if (dictGems.ContainsKey("count")) classic.Gems.Count = Convert.ToInt32(dictGems["count"]);
                if (dictGems.ContainsKey("enableScallopRemoveChannel")) classic.Gems.EnableScallopRemoveChannel = Convert.ToBoolean(dictGems["enableScallopRemoveChannel"]);
                if (dictGems.ContainsKey("gemSize")) classic.Gems.GemSize = Convert.ToDouble(dictGems["gemSize"]);
                if (dictGems.ContainsKey("minDistance")) classic.Gems.MinDistance = Convert.ToDouble(dictGems["minDistance"]);
                if (dictGems.ContainsKey("vertical")) classic.Gems.Vertical = Convert.ToDouble(dictGems["vertical"]);
                if (dictGems.ContainsKey("brightCut")) classic.Gems.BrightCut = Convert.ToDouble(dictGems["brightCut"]);
                if (dictGems.ContainsKey("innerHeight")) classic.Gems.InnerHeight = Convert.ToDouble(dictGems["innerHeight"]);
                if (dictGems.ContainsKey("innerWidth")) classic.Gems.InnerWidth = Convert.ToDouble(dictGems["innerWidth"]);
                if (dictGems.ContainsKey("margin")) classic.Gems.Margin = Convert.ToDouble(dictGems["margin"]);
                if (dictGems.ContainsKey("typeProng")) classic.Gems.TypeProng = Convert.ToString(dictGems["typeProng"]);
                if (dictGems.ContainsKey("prongHeight")) classic.Gems.ProngHeight = Convert.ToDouble(dictGems["prongHeight"]);
                if (dictGems.ContainsKey("prongMoveInZ")) classic.Gems.ProngMoveInZ = Convert.ToDouble(dictGems["prongMoveInZ"]);
                if (dictGems.ContainsKey("extensionForManufacturing")) classic.Gems.ExtensionForManufacturing = Convert.ToDouble(dictGems["extensionForManufacturing"]);
                if (dictGems.ContainsKey("drillType"))
                {
                    // Null becomes "NONE"; the text is trimmed and upper-cased before it is
                    // matched.
                    string drillText = (Convert.ToString(dictGems["drillType"]) ?? "NONE").Trim().ToUpperInvariant();
                    // ROUND, SQUARE and HEXAGON map to cutter forms 1, 2 and 3; any other text
                    // gets -1 and leaves the drill cutter alone.
                    int cutterForm = drillText == "ROUND" ? 1 : drillText == "SQUARE" ? 2 : drillText == "HEXAGON" ? 3 : -1;
                    // For the three cutter forms, the form goes on the DrillCutter, which is
                    // created if missing, and the gem drill type text is stored as ROUND. For
                    // example, "hexagon" gives cutter form 3 and drill type ROUND, while "none" is
                    // stored as "NONE".
                    if (cutterForm >= 0)
                    {
                        classic.Gems.DrillCutter ??= new ShapesKernel.Models.Cutter();
                        classic.Gems.DrillCutter.DrillType = cutterForm;
                        drillText = "ROUND";
                    }
                    classic.Gems.DrillType = drillText;
                }
                if (dictGems.ContainsKey("drillWidth")) classic.Gems.DrillWidth = Convert.ToDouble(dictGems["drillWidth"]);
                if (dictGems.ContainsKey("drillHeight")) classic.Gems.DrillHeight = Convert.ToDouble(dictGems["drillHeight"]);
                if (dictGems.ContainsKey("drillAllowIntersection")) classic.Gems.DrillAllowIntersection = Convert.ToBoolean(dictGems["drillAllowIntersection"]);
                if (dictGems.ContainsKey("gemInside")) classic.Gems.GemInside = Convert.ToDouble(dictGems["gemInside"]);
                if (dictGems.ContainsKey("automaticProngDiameter")) classic.Gems.AutomaticProngDiameter = Convert.ToBoolean(dictGems["automaticProngDiameter"]);
                if (dictGems.ContainsKey("prongDiameter")) classic.Gems.ProngDiameter = Convert.ToDouble(dictGems["prongDiameter"]);
                if (dictGems.ContainsKey("gemShape")) classic.Gems.GemShape = Convert.ToString(dictGems["gemShape"]);
                // Cutter keys apply only when the model already has Cutters; they are not created
                // here. Note that "cuttersMoveInZ" and "cuttersMoveMiddleInZ" feed OverGirdle and
                // OverGirdleMiddle, and "cuttersShapeScale" feeds ShapeFactor.
                if (classic.Gems.Cutters != null)
                {
                    if (dictGems.ContainsKey("cuttersEnable")) classic.Gems.Cutters.Enable = Convert.ToBoolean(dictGems["cuttersEnable"]);
                    if (dictGems.ContainsKey("cuttersStartHeight")) classic.Gems.Cutters.StartHeight = Convert.ToDouble(dictGems["cuttersStartHeight"]);
                    if (dictGems.ContainsKey("cuttersStartWidth")) classic.Gems.Cutters.StartWidth = Convert.ToDouble(dictGems["cuttersStartWidth"]);
                    if (dictGems.ContainsKey("cuttersEndHeight")) classic.Gems.Cutters.EndHeight = Convert.ToDouble(dictGems["cuttersEndHeight"]);
                    if (dictGems.ContainsKey("cuttersEndWidth")) classic.Gems.Cutters.EndWidth = Convert.ToDouble(dictGems["cuttersEndWidth"]);
                    if (dictGems.ContainsKey("cuttersLength")) classic.Gems.Cutters.Length = Convert.ToDouble(dictGems["cuttersLength"]);
                    if (dictGems.ContainsKey("cuttersMoveInZ")) classic.Gems.Cutters.OverGirdle = Convert.ToDouble(dictGems["cuttersMoveInZ"]);
                    if (dictGems.ContainsKey("cuttersMoveMiddleInZ")) classic.Gems.Cutters.OverGirdleMiddle = Convert.ToDouble(dictGems["cuttersMoveMiddleInZ"]);
                    if (dictGems.ContainsKey("cuttersShapeScale")) classic.Gems.Cutters.ShapeFactor = Convert.ToDouble(dictGems["cuttersShapeScale"]);
                    // The shape is parsed case-insensitively; a name that does not parse leaves
                    // the current shape.
                    if (dictGems.ContainsKey("cuttersShape") && Enum.TryParse<MicroSettingCutterShape>(Convert.ToString(dictGems["cuttersShape"]), true, out var parsedCutterShape))
                        classic.Gems.Cutters.Shape = parsedCutterShape;
                }
                // V-cutter keys apply only when VCutters already exist, with the same key-to-field
                // mapping as the cutters, without the middle height or shape.
                if (classic.Gems.VCutters != null)
                {
                    if (dictGems.ContainsKey("vcuttersEnable")) classic.Gems.VCutters.Enable = Convert.ToBoolean(dictGems["vcuttersEnable"]);
                    if (dictGems.ContainsKey("vcuttersStartHeight")) classic.Gems.VCutters.StartHeight = Convert.ToDouble(dictGems["vcuttersStartHeight"]);
                    if (dictGems.ContainsKey("vcuttersStartWidth")) classic.Gems.VCutters.StartWidth = Convert.ToDouble(dictGems["vcuttersStartWidth"]);
                    if (dictGems.ContainsKey("vcuttersEndHeight")) classic.Gems.VCutters.EndHeight = Convert.ToDouble(dictGems["vcuttersEndHeight"]);
                    if (dictGems.ContainsKey("vcuttersEndWidth")) classic.Gems.VCutters.EndWidth = Convert.ToDouble(dictGems["vcuttersEndWidth"]);
                    if (dictGems.ContainsKey("vcuttersLength")) classic.Gems.VCutters.Length = Convert.ToDouble(dictGems["vcuttersLength"]);
                    if (dictGems.ContainsKey("vcuttersMoveInZ")) classic.Gems.VCutters.OverGirdle = Convert.ToDouble(dictGems["vcuttersMoveInZ"]);
                }
                if (dictGems.ContainsKey("automaticProngDistance")) classic.Gems.AutomaticProngDistance = Convert.ToBoolean(dictGems["automaticProngDistance"]);
                if (dictGems.ContainsKey("prongDistance")) classic.Gems.ProngDistance = Convert.ToDouble(dictGems["prongDistance"]);
                if (dictGems.ContainsKey("showDrillCutters")) classic.Gems.ShowDrillCutters = Convert.ToBoolean(dictGems["showDrillCutters"]);
                if (dictGems.ContainsKey("splitRunAtTop")) classic.Gems.SplitRunAtTop = Convert.ToBoolean(dictGems["splitRunAtTop"]);
                bool hasJsonCutter = false;
                // Any key with the "drillCutter" prefix makes the cutter exist; "drillType" does
                // not match this prefix.
                foreach (string k in dictGems.Keys) if (k.StartsWith("drillCutter", StringComparison.Ordinal)) { hasJsonCutter = true; break; }
                if (hasJsonCutter)
                {
                    // Runs after the drillType step, so a "drillCutterType" key overwrites the
                    // cutter form that drillType set.
                    classic.Gems.DrillCutter ??= new ShapesKernel.Models.Cutter();
                    var dc = classic.Gems.DrillCutter;
                    if (dictGems.ContainsKey("drillCutterHeightTop")) dc.HeightTop = Convert.ToDouble(dictGems["drillCutterHeightTop"]);
                    if (dictGems.ContainsKey("drillCutterHeightCrown")) dc.HeightCrown = Convert.ToDouble(dictGems["drillCutterHeightCrown"]);
                    if (dictGems.ContainsKey("drillCutterHeightGirdle")) dc.HeightGirdle = Convert.ToDouble(dictGems["drillCutterHeightGirdle"]);
                    if (dictGems.ContainsKey("drillCutterHeightPavilion")) dc.HeightPavilion = Convert.ToDouble(dictGems["drillCutterHeightPavilion"]);
                    if (dictGems.ContainsKey("drillCutterHeightDrill")) dc.HeightDrill = Convert.ToDouble(dictGems["drillCutterHeightDrill"]);
                    if (dictGems.ContainsKey("drillCutterSizeTop")) dc.SizeTop = Convert.ToDouble(dictGems["drillCutterSizeTop"]);
                    if (dictGems.ContainsKey("drillCutterSizeDrill")) dc.SizeDrill = Convert.ToDouble(dictGems["drillCutterSizeDrill"]);
                    if (dictGems.ContainsKey("drillCutterSizeBottom")) dc.SizeBottom = Convert.ToDouble(dictGems["drillCutterSizeBottom"]);
                    if (dictGems.ContainsKey("drillCutterGemInside")) dc.GemInside = Convert.ToDouble(dictGems["drillCutterGemInside"]);
                    if (dictGems.ContainsKey("drillCutterType")) dc.DrillType = Convert.ToInt32(dictGems["drillCutterType"]);
                }
                // Set whenever a gems section reaches the model, whatever the keys say.
                classic.Gems.BooleanCutters = true;
            }
            // Mounting Parameters overlay the mounting holes of the record (classic_mounting)
            if (dictMounting != null)
            {
                // Unlike the other sections, mounting holes are created when missing, so any
                // mounting dictionary, even an empty one, gives the model a mounting-holes object.
                classic.MountingHoles ??= new ShapesKernel.Models.ClassicMountingHoles();
                var mh = classic.MountingHoles;
                if (dictMounting.ContainsKey("mode")) mh.Mode = Convert.ToString(dictMounting["mode"]);
                if (dictMounting.ContainsKey("diameter")) mh.Diameter = Convert.ToDouble(dictMounting["diameter"]);
                if (dictMounting.ContainsKey("depth")) mh.Depth = Convert.ToDouble(dictMounting["depth"]);
                if (dictMounting.ContainsKey("distance")) mh.Distance = Convert.ToDouble(dictMounting["distance"]);
                if (dictMounting.ContainsKey("offset")) mh.Offset = Convert.ToDouble(dictMounting["offset"]);
                if (dictMounting.ContainsKey("through")) mh.Through = Convert.ToBoolean(dictMounting["through"]);
                if (dictMounting.ContainsKey("flatSeat")) mh.FlatSeat = Convert.ToBoolean(dictMounting["flatSeat"]);
                if (dictMounting.ContainsKey("seatLength")) mh.SeatLength = Convert.ToDouble(dictMounting["seatLength"]);
            }

            string modeText = "RENDER";
            DA.GetData(InComputationMode, ref modeText);
            // A null or unrecognized mode, matched case-insensitively after trimming, falls back
            // to RENDER.
            if (!Enum.TryParse(modeText?.Trim(), true, out ComputationMode mode)) mode = ComputationMode.RENDER;

            // Adaptive Design: gem values the record does not set follow gem size and setting mode
            bool adaptiveDesign = true;
            DA.GetData(InAdaptiveDesign, ref adaptiveDesign);
            // Runs after the gem overlay, so the adaptive values follow the final setting mode and
            // gem size; HasKey looks at the merged gems dictionary, so a key from the record or a
            // wired section keeps its value.
            if (adaptiveDesign && classic.Gems != null)
            {
                // This runs only when the model has gems, like the overlay above.
                var adaptive = ShapesKernel.Models.ShankGemsAdaptiveDesign.For(
                    classic.Gems.TypeProng, classic.Gems.GemSize);
                {
                    if (!HasKey("innerWidth"))
                        classic.Gems.InnerWidth = adaptive.InnerWidth;
                    if (!HasKey("innerHeight"))
                        classic.Gems.InnerHeight = adaptive.InnerHeight;
                }
                // Only a SCALLOPED setting mode turns channel removal on here; for other modes the
                // flag is left as it is.
                if (!HasKey("enableScallopRemoveChannel")
                    && string.Equals(classic.Gems.TypeProng?.Trim(), "SCALLOPED", StringComparison.OrdinalIgnoreCase))
                    classic.Gems.EnableScallopRemoveChannel = true;

                if (!HasKey("brightCut"))
                    classic.Gems.BrightCut = adaptive.BrightCut;
                // A per-mode prong diameter applies only when the adaptive result has one and
                // neither the diameter nor the automatic flag was given; automatic sizing is then
                // switched off so that the fixed diameter is used.
                if (adaptive.ProngDiameter is double prongByType && !HasKey("prongDiameter") && !HasKey("automaticProngDiameter"))
                {
                    classic.Gems.AutomaticProngDiameter = false;
                    classic.Gems.ProngDiameter = prongByType;
                }
            }

            // Geometry is built on the world XY plane from the fully overlaid model.
            ClassicObject cl = new ClassicObject(classic, Plane.WorldXY);

            Brep breps = null;
            Brep[] breps_gems = null, breps_Manuf = null;
            Curve[] curves = null;
            string script = null;
            // Fills the ring brep and the gem breps through the ref arguments in the chosen
            // computation mode.
            cl.ComputeNoBoolean(mode, ref breps, ref breps_gems, ref breps_Manuf, ref curves, ref script);

            // Gem objects are taken from the computed object and feed the Gems output, the mesh
            // list and the gem parts.
            var gemObjects = cl.Gems();

            var gemMeshes = new List<Mesh>();
            if (gemObjects != null)
            {
                foreach (var gem in gemObjects)
                {
                    // A gem whose mesh fails adds a warning and the loop moves on, so one bad gem
                    // does not stop the others; null meshes are skipped.
                    try
                    {
                        var mesh = gem.GetMesh();
                        if (mesh != null) gemMeshes.Add(mesh);
                    }
                    catch (Exception ex)
                    {
                        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + ex.Message);
                    }
                }
            }

            // The ring brep comes first, followed by the gem breps; the same list feeds both the
            // Breps output and the metal part.
            var breps_list = new List<Brep>();
            breps_list.Add(breps);
            breps_list.AddRange(breps_gems);

            DA.SetDataList(OutBreps, breps_list);
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, gemMeshes);

            // The top of the inner circle lies half the diameter above the origin; a 17 diameter
            // gives (0, 0, 8.5).
            var fingerSizeCenter = new Point3d(0, 0, diameter / 2);
            DA.SetData(OutFingerSizeTop, fingerSizeCenter);

            // Serialized from the final model, so the JSON output reflects the overlays, the
            // derived opening and the adaptive values, not the raw input record.
            var dict = ClassicBackendSerializer.ToDictionary(classic);
            DA.SetData(OutJson, new GH_ParamsDictionary(dict));

            string semantics = Semantics.GetSemantics(classic);
            DA.SetData(OutSemantic, semantics);

            string gemsetting;
            // Null, empty, NONE and any unknown mode all map to CHANNEL; the match ignores case
            // and padding.
            switch ((classic.Gems?.TypeProng ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "SHARED": gemsetting = "PRONG"; break;
                case "SCALLOPED": gemsetting = "PAVE"; break;
                case "FLUSH": gemsetting = "FLUSH"; break;
                case "NONE": gemsetting = "CHANNEL"; break;
                default: gemsetting = "CHANNEL"; break;
            }
            DA.SetData(OutGemsetting, gemsetting);

            // The record gets the trimmed material, or GOLD_WHITE_18 when it is empty, while the
            // PartsBuilder receives the material exactly as it was read.
            string material = null;
            DA.GetData(InMaterial, ref material);
            // The record (the JSON output) carries the material, as the readers read it.
            dict["material"] = string.IsNullOrWhiteSpace(material) ? "GOLD_WHITE_18" : material.Trim();
            // "shank.main" is the part path used when no Part ID is given.
            var pb = new PartsBuilder(this, partId, "shank.main", material);
            // The metal part carries the brep list and the record dictionary, material included.
            pb.Metal(null, null, breps_list, dict);
            // Gems go under the "classic_gems" sub-path, tagged with the setting type derived
            // above.
            pb.Gems("classic_gems", null, gemObjects, gemsetting);
            DA.SetDataList(OutParts, pb.Parts);

            // Local helper over the merged gems dictionary; it returns false when there is no gems
            // section at all, so every adaptive value then applies.
            bool HasKey(string key) => dictGems != null && dictGems.ContainsKey(key);
        }

        /// <summary>
        /// Wraps gem objects for the Gems output, skipping null entries; a null array gives an
        /// empty list.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var list = new List<GH_GemObject>();
            if (gemObjects == null) return list;
            foreach (var g in gemObjects)
            {
                if (g != null) list.Add(new GH_GemObject(g));
            }
            return list;
        }

        /// <summary>
        /// Places the component in the secondary group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.SHANK_CLASSIC;
        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("ED2FD5DF-6C58-485C-A8D3-893B3A71E1DF");
    }
}
