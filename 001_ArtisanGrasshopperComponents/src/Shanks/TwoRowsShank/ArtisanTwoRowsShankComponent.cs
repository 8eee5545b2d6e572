/*
 * Builds a two-row channel ring shank in Grasshopper from an optional stored shank record plus
 * per-section overrides, then outputs its geometry, its record, semantic text, a field scheme and
 * its design parts. SolveInstance writes the scheme first, then reads the JSON input into a record
 * object and an optional full-model text. Each section input is merged with the matching section
 * of that record through FromRecord. The merged values are then written key by key onto a
 * TwoRowsShank model, which is either deserialized from that text or built from a finger size and
 * default profile assets. A wired Gemset Width can size the opening when neither the record nor
 * the Advanced input sets it. The finished model goes to TwoRowsShankObject.Compute, whose Breps,
 * gems and cutters become outputs, and the same model is serialized back as the JSON output and
 * handed, with the Breps and gems, to a PartsBuilder under the Part ID.
 */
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
using System.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank
{
    public class ArtisanTwoRowsShankComponent : GH_Component
    {
        /// <summary>
        /// Input indices, in the exact order RegisterInputParams adds the parameters; each must
        /// equal its parameter's position. InPartId must stay the highest index, because the loop
        /// that marks inputs optional stops at it.
        /// </summary>
        private const int InDiameter = 0,
            InTopProfile = 1,
            InMidProfile = 2,
            InBottomProfile = 3,
            InExternalProfile = 4,
            InAdvanced = 5,
            InRail = 6,
            InGems = 7,
            InProngs = 8,
            InCutters = 9,
            InGemsetWidth = 10,
            InOpeningClearance = 11,
            InComputationMode = 12,
            InJson = 13,
            InMaterial = 14,
            InPartId = 15;

        /// <summary>
        /// Output indices, in the exact order RegisterOutputParams adds the parameters;
        /// SolveInstance writes every output through these constants.
        /// </summary>
        private const int OutBreps = 0,
            OutGems = 1,
            OutMeshes = 2,
            OutCutters = 3,
            OutJson = 4,
            OutSemantic = 5,
            OutScheme = 6,
            OutParts = 7;

        /// <summary>
        /// Passes name, nickname, description, tab and panel to GH_Component; both the tab and the
        /// panel are named Shanks.
        /// </summary>
        public ArtisanTwoRowsShankComponent()
            : base(
                "Two Rows Shank",
                "TwoRowsShank",
                "Creates a two-rows knife pave shank with optional parameters",
                "Shanks", "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Every input is item access. The nine section inputs are generic because
            // SolveInstance unwraps a Dictionary<string, object> from a GH_ObjectWrapper on each
            // of them.
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Ring diameter, in mm. Empty = the diameter of the JSON input (or 20 mm without one).",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Top Profile", "Top Profile",
                "Top profile parameters (a Classic - Profile). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Mid Profile", "Mid Profile",
                "Middle profile parameters (a Classic - Profile With Enable). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Bottom Profile", "Bottom Profile",
                "Bottom profile parameters (a Classic - Profile With Enable). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("External Profile", "External Profile",
                "External profile parameters (a Classic - External Profile). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Advanced", "Advanced",
                "Opening parameters (a Classic - Advanced Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Rail", "Rail",
                "Rail / channel parameters (a Two Rows Shank - Rail Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems",
                "Gem parameters (a Two Rows Shank - Gems Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs",
                "Prong parameters (a Two Rows Shank - Prongs Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters",
                "Gem drill-cutter parameters (a Two Rows Shank - Cutters Params). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Gemset Width", "Gemset Width",
                "Width of the setting along X (the Width output of the Magnets component on the gemset). With it wired, the opening dimension neither the JSON input nor the Advanced input sets (the cut length of a CUT opening, the strangle opening of a STRANGLE one) spans the setting minus the Opening Clearance.",
                GH_ParamAccess.item);
            // This parameter default and the local 2.8 in SolveInstance hold the same value.
            // GetData returns this default when nothing is wired, so the local value only matters
            // if the parameter yields no data at all.
            pManager.AddNumberParameter("Opening Clearance", "Opening Clearance",
                "Subtracted from the Gemset Width to size the opening (default 2.8 mm).",
                GH_ParamAccess.item, 2.8);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record of the design: wire the JSON output of the Two Rows Reader. It sets the diameter and every section; the section inputs then change only the values they carry. The JSON of a whole Two Rows Shank model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = the material of the JSON input, else GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).",
                GH_ParamAccess.item);

            // Marks inputs 0 through InPartId optional, so the component solves with nothing wired
            // and still emits the Scheme output.
            for (int i = 0; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // SolveInstance always puts the main band Brep first in this list, followed by the
            // prong Breps.
            pManager.AddBrepParameter("Breps", "Breps", "Shank Brep geometry (band + prongs)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Gem drill-cutter Breps (when cutters are enabled)",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The two rows shank record as built: every value of the shank, with the same keys as the JSON input (two_rows_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the two rows shank",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a two rows shank record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (shank.side) the keys move under it.",
                GH_ParamAccess.item);
            // Param_Part carries the part objects that PartsBuilder produces; the list holds the
            // metal part and the gems part.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this shank for Capsule Output: the band with its prongs (<path>) and the gems (<path>.two_rows_gems).",
                GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the solve returns before any output is set, so even the
            // Scheme output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            // Section 15: the Part ID input, declared by RegisterInputParams.
            string partId = null;
            // A null or unwired Part ID stays null. It is passed on unchanged both to the scheme
            // and to PartsBuilder, which also receives shank.main as its default path.
            DA.GetData<string>(InPartId, ref partId);

            // Section 15: the scheme of the shank record, output even with nothing connected.
            DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.TwoRows), "shank", partId));

            // Classic inputs are permissive: any missing value falls back to its default.
            Asset topAsset = FindTriangularRingProfile()
                ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
            // Only the top profile looks for a triangular asset first and falls back to the
            // backend default when none is found. The external profile always starts from the
            // default asset.
            Asset extAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.EXTERNAL_RING_PROFILE);

            // Section 14: the JSON input inherits a matching shank record to start from.
            string richJson;
            JObject inShank;
            // Reads the JSON input using the two-rows key prefix. inShank receives the shank
            // record as a JObject, and richJson a text that is deserialized into the whole model
            // below when it is not blank. A false return ends the solve with only Scheme set,
            // which is why the scheme is written before this call.
            if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.TwoRows),
                    out inShank, out richJson)) return;

            FingerSize fingerSize = new FingerSize();
            // The CUSTOM region is set whether or not a diameter is known. Without one, the finger
            // size keeps whatever values its constructor gives.
            fingerSize.RegionId = "CUSTOM";
            double diameter = 20.0;
            // declared is true only when the Diameter input has a wire and yields a value. A value
            // stored on the unwired parameter can still fill diameter, but declared stays false.
            // The JSON diameter can then replace it, and if there is no JSON diameter the finger
            // size is left without a diameter.
            bool declared = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
            // The JSON input beats the diameter's 20.0 default.
            if (!declared
                && inShank?["diameter"] is JValue jDiameter
                && jDiameter.Type != JTokenType.Null)
            {
                // A JSON null is skipped and declared stays false. Any other token is converted
                // with ToObject<double>, so a numeric string in the record also counts.
                diameter = jDiameter.ToObject<double>();
                declared = true;
            }
            // A wired diameter, or one read off the JSON input, replaces the finger size.
            if (declared)
            {
                fingerSize.Diameter = diameter;
                // Worked example: an 18 mm diameter gives a Length of 18 × π ≈ 56.55 mm and a Size
                // of "18", formatted with the current culture.
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }
            // One dictionary per section. Each stays null when its input is unwired or carries
            // anything other than a Dictionary<string, object>. A section that stays null after
            // the record merge leaves that part of the model exactly as built or deserialized.
            Dictionary<string, object> topDict = null, midDict = null, botDict = null;
            Dictionary<string, object> extDict = null, advDict = null, railDict = null;
            Dictionary<string, object> gemsDict = null, prongsDict = null, cuttersDict = null;

            GH_ObjectWrapper wrapper = null;
            // The as-cast means a wrapper holding any other type, such as a plain number or text,
            // leaves the section null instead of raising an error.
            if (DA.GetData(InTopProfile, ref wrapper))
                topDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InMidProfile, ref wrapper))
                midDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InBottomProfile, ref wrapper))
                botDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InExternalProfile, ref wrapper))
                extDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InAdvanced, ref wrapper))
                advDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InRail, ref wrapper))
                railDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InGems, ref wrapper))
                gemsDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InProngs, ref wrapper))
                prongsDict = (wrapper?.Value as Dictionary<string, object>);
            wrapper = null;
            if (DA.GetData(InCutters, ref wrapper))
                cuttersDict = (wrapper?.Value as Dictionary<string, object>);
            // Each section input is merged with its own section of the record.
            if (inShank != null)
            {
                // Indices 0 to 8 pick sections by their position in
                // ShankTwoRowsReaderComponent.Sections. The order here (top, mid, bottom,
                // external, advanced, rail, gems, prongs, cutters) must follow that array, or one
                // section's values would be applied to another.
                var sections = ShankTwoRowsReaderComponent.Sections;
                topDict = FromRecord(sections, 0, inShank, topDict);
                midDict = FromRecord(sections, 1, inShank, midDict);
                botDict = FromRecord(sections, 2, inShank, botDict);
                extDict = FromRecord(sections, 3, inShank, extDict);
                advDict = FromRecord(sections, 4, inShank, advDict);
                railDict = FromRecord(sections, 5, inShank, railDict);
                gemsDict = FromRecord(sections, 6, inShank, gemsDict);
                prongsDict = FromRecord(sections, 7, inShank, prongsDict);
                cuttersDict = FromRecord(sections, 8, inShank, cuttersDict);
            }

            string computationModeStr = "RENDER";
            // GetData leaves the RENDER default when the input has no data. The text is trimmed
            // and matched ignoring case, so " manufacturing " selects MANUFACTURING. Null or any
            // text that does not parse falls back to RENDER.
            DA.GetData(InComputationMode, ref computationModeStr);
            if (!Enum.TryParse(computationModeStr?.Trim(), true, out ComputationMode computationMode))
                computationMode = ComputationMode.RENDER;

            // Section 14: a JSON input replaces the whole parameter record.
            ShapesKernel.Models.TwoRowsShank model = null;
            // Only a non-blank richJson is deserialized. Otherwise model stays null and is
            // constructed from the finger size and the two assets below.
            if (!string.IsNullOrWhiteSpace(richJson))
            {
                try
                {
                    model = JsonConvert.DeserializeObject<ShapesKernel.Models.TwoRowsShank>(richJson);
                }
                catch (Exception ex)
                {
                    // A parse failure ends the solve with an error after Scheme is set but before
                    // any geometry, record or parts output.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // A wired or read Diameter beats the finger size of the JSON input.
            if (model == null)
                model = new ShapesKernel.Models.TwoRowsShank(fingerSize, topAsset, extAsset);
            else if (declared)
                model.FingerSize = fingerSize;

            // classicObj can be null on a deserialized model. Each Classic section below tests it
            // with ?. and is skipped entirely when it, or the profile it targets, is null.
            ShapesKernel.Models.Classic classicObj = model.Classic;

            // Top Profile overrides — only safe when Classic has a non-null profile we can mutate.
            if (topDict != null && classicObj?.TopProfile != null)
            {
                var op = classicObj.TopProfile;
                if (topDict.ContainsKey("height")) op.Height = Convert.ToDouble(topDict["height"]);
                if (topDict.ContainsKey("width")) op.Width = Convert.ToDouble(topDict["width"]);
                if (topDict.ContainsKey("rotation")) op.Rotation = Convert.ToDouble(topDict["rotation"]);
                if (topDict.ContainsKey("displacement")) op.Displacement = Convert.ToDouble(topDict["displacement"]);
                if (topDict.ContainsKey("type")) op.Type = Convert.ToString(topDict["type"]);
                if (topDict.ContainsKey("thickness")) op.Thickness = Convert.ToDouble(topDict["thickness"]);
                if (topDict.ContainsKey("comfort")) op.Comfort = Convert.ToDouble(topDict["comfort"]);
                // The asset value is read with as, so a value that is not an Asset sets Profile to
                // null rather than raising an error.
                if (topDict.ContainsKey("asset")) op.Profile = topDict["asset"] as Asset;
            }

            // Mid Profile overrides
            if (midDict != null && classicObj?.MidProfile != null)
            {
                var mp = classicObj.MidProfile;
                // Unlike the top profile, the mid and bottom profiles also take an enable key,
                // converted with Convert.ToBoolean.
                if (midDict.ContainsKey("enable")) mp.Enable = Convert.ToBoolean(midDict["enable"]);
                if (midDict.ContainsKey("height")) mp.Height = Convert.ToDouble(midDict["height"]);
                if (midDict.ContainsKey("width")) mp.Width = Convert.ToDouble(midDict["width"]);
                if (midDict.ContainsKey("rotation")) mp.Rotation = Convert.ToDouble(midDict["rotation"]);
                if (midDict.ContainsKey("displacement")) mp.Displacement = Convert.ToDouble(midDict["displacement"]);
                if (midDict.ContainsKey("type")) mp.Type = Convert.ToString(midDict["type"]);
                if (midDict.ContainsKey("thickness")) mp.Thickness = Convert.ToDouble(midDict["thickness"]);
                if (midDict.ContainsKey("comfort")) mp.Comfort = Convert.ToDouble(midDict["comfort"]);
                if (midDict.ContainsKey("asset")) mp.Profile = midDict["asset"] as Asset;
            }
            if (botDict != null && classicObj?.BottomProfile != null)
            {
                var bp = classicObj.BottomProfile;
                if (botDict.ContainsKey("enable")) bp.Enable = Convert.ToBoolean(botDict["enable"]);
                if (botDict.ContainsKey("height")) bp.Height = Convert.ToDouble(botDict["height"]);
                if (botDict.ContainsKey("width")) bp.Width = Convert.ToDouble(botDict["width"]);
                if (botDict.ContainsKey("rotation")) bp.Rotation = Convert.ToDouble(botDict["rotation"]);
                if (botDict.ContainsKey("displacement")) bp.Displacement = Convert.ToDouble(botDict["displacement"]);
                if (botDict.ContainsKey("type")) bp.Type = Convert.ToString(botDict["type"]);
                if (botDict.ContainsKey("thickness")) bp.Thickness = Convert.ToDouble(botDict["thickness"]);
                if (botDict.ContainsKey("comfort")) bp.Comfort = Convert.ToDouble(botDict["comfort"]);
                if (botDict.ContainsKey("asset")) bp.Profile = botDict["asset"] as Asset;
            }

            // External profile
            if (extDict != null && classicObj?.ExternalProfile != null)
            {
                var ep = classicObj.ExternalProfile;
                // The external profile reads the keys enable, top, mid, bot and profile, not the
                // height and width keys of the three other profiles.
                if (extDict.ContainsKey("enable")) ep.Enable = Convert.ToBoolean(extDict["enable"]);
                if (extDict.ContainsKey("top")) ep.Top = Convert.ToDouble(extDict["top"]);
                if (extDict.ContainsKey("mid")) ep.Mid = Convert.ToDouble(extDict["mid"]);
                if (extDict.ContainsKey("bot")) ep.Bot = Convert.ToDouble(extDict["bot"]);
                if (extDict.ContainsKey("profile")) ep.Profile = extDict["profile"] as Asset;
            }

            // Advanced (openings)
            if (advDict != null && classicObj?.Advanced != null)
            {
                var adv = classicObj.Advanced;
                // OpeningType is written here before the Gemset Width step reads it. An opening
                // type carried by the record or the Advanced input therefore decides whether that
                // step sizes the strangle opening or the cut length.
                if (advDict.ContainsKey("openingType")) adv.OpeningType = Convert.ToString(advDict["openingType"]);
                if (advDict.ContainsKey("cutLength")) adv.CutLength = Convert.ToDouble(advDict["cutLength"]);
                if (advDict.ContainsKey("cutBumping")) adv.CutBumping = Convert.ToDouble(advDict["cutBumping"]);
                if (advDict.ContainsKey("strangleOpening"))
                    adv.StrangleOpening = Convert.ToDouble(advDict["strangleOpening"]);
                if (advDict.ContainsKey("strangleBaseX"))
                    adv.StrangleBaseX = Convert.ToDouble(advDict["strangleBaseX"]);
                if (advDict.ContainsKey("strangleBaseY"))
                    adv.StrangleBaseY = Convert.ToDouble(advDict["strangleBaseY"]);
                if (advDict.ContainsKey("strangleBaseZ"))
                    adv.StrangleBaseZ = Convert.ToDouble(advDict["strangleBaseZ"]);
            }

            // Magnets feed: with the Gemset Width wired, the opening dimension the record
            // and the section inputs did not set spans the setting = the Width output of the
            // Magnets component on the gemset, minus the Opening Clearance. The JSON input
            // and Advanced input (and a dimension they carry) win.
            double gemsetWidth = 0.0;
            // GetData is the only test of whether a width is wired. When Advanced is null the
            // whole step is skipped, even with a width wired.
            if (classicObj?.Advanced != null
                && DA.GetData(InGemsetWidth, ref gemsetWidth))
            {
                double clearance = 2.8;
                DA.GetData(InOpeningClearance, ref clearance);
                // The comparison trims the text and ignores case, so "strangle" counts as
                // STRANGLE. Every other opening type, null included, takes the cut-length branch.
                bool strangle = string.Equals(classicObj.Advanced.OpeningType?.Trim(),
                    "STRANGLE", StringComparison.OrdinalIgnoreCase);
                // advDict already holds the record's advanced section merged with the Advanced
                // input. A value for the relevant key carried by either source counts as set and
                // keeps the gemset width from replacing it.
                bool recordOpening = advDict != null
                    && advDict.ContainsKey(strangle ? "strangleOpening" : "cutLength");
                if (!recordOpening)
                {
                    // Worked example: a Gemset Width of 12.0 with the default clearance of 2.8
                    // sets StrangleOpening, or CutLength for a cut opening, to 9.2.
                    if (strangle)
                        classicObj.Advanced.StrangleOpening = gemsetWidth - clearance;
                    else
                        classicObj.Advanced.CutLength = gemsetWidth - clearance;
                }
            }

            // Rail (the two-rows channel keeps its model on the shank itself)
            if (railDict != null && model.Rail != null)
            {
                // Rail values live on model.Rail, not on Classic. The railWidth key sets RailDepth
                // and the railOffset key sets RailHeight; the other keys match their property
                // names.
                var r = model.Rail;
                if (railDict.ContainsKey("layoutMode")) r.LayoutMode = Convert.ToString(railDict["layoutMode"]);
                if (railDict.ContainsKey("startAngle")) r.StartAngle = Convert.ToDouble(railDict["startAngle"]);
                if (railDict.ContainsKey("endAngle")) r.EndAngle = Convert.ToDouble(railDict["endAngle"]);
                if (railDict.ContainsKey("topAngle")) r.TopAngle = Convert.ToDouble(railDict["topAngle"]);
                if (railDict.ContainsKey("railMode")) r.RailMode = Convert.ToString(railDict["railMode"]);
                if (railDict.ContainsKey("cutOrientation"))
                    r.CutOrientation = Convert.ToString(railDict["cutOrientation"]);
                if (railDict.ContainsKey("railWidth")) r.RailDepth = Convert.ToDouble(railDict["railWidth"]);
                if (railDict.ContainsKey("railOffset")) r.RailHeight = Convert.ToDouble(railDict["railOffset"]);
                if (railDict.ContainsKey("centralWall")) r.CentralWall = Convert.ToDouble(railDict["centralWall"]);
                if (railDict.ContainsKey("outerBorder")) r.OuterBorder = Convert.ToDouble(railDict["outerBorder"]);
                if (railDict.ContainsKey("rowSpacing")) r.RowSpacing = Convert.ToDouble(railDict["rowSpacing"]);
                if (railDict.ContainsKey("endMargin")) r.EndMargin = Convert.ToDouble(railDict["endMargin"]);
                if (railDict.ContainsKey("fitTolerance")) r.FitTolerance = Convert.ToDouble(railDict["fitTolerance"]);
                if (railDict.ContainsKey("rotation")) r.Rotation = Convert.ToDouble(railDict["rotation"]);
            }

            // Gems
            if (gemsDict != null && model.Gems != null)
            {
                var g = model.Gems;
                // The enable key sets model.GemsEnabled rather than a property of the gems object,
                // and the moveZ key sets Vertical.
                if (gemsDict.ContainsKey("enable")) model.GemsEnabled = Convert.ToBoolean(gemsDict["enable"]);
                if (gemsDict.ContainsKey("gemShape")) g.GemShape = Convert.ToString(gemsDict["gemShape"]);
                if (gemsDict.ContainsKey("gemSize")) g.GemSize = Convert.ToDouble(gemsDict["gemSize"]);
                if (gemsDict.ContainsKey("minDistance")) g.MinDistance = Convert.ToDouble(gemsDict["minDistance"]);
                if (gemsDict.ContainsKey("moveZ")) g.Vertical = Convert.ToDouble(gemsDict["moveZ"]);
            }

            // Prongs
            if (prongsDict != null && model.Prong != null && model.Gems != null)
            {
                // This section writes to both models, so it runs only when both exist. typeProng,
                // prongHeight, gemInside, prongMoveInZ, extensionForManufacturing and
                // automaticProngDiameter go to Gems. The two diameters, distance and endProngCount
                // go to Prong.
                var p = model.Prong;
                var g = model.Gems;
                if (prongsDict.ContainsKey("typeProng")) g.TypeProng = Convert.ToString(prongsDict["typeProng"]);
                if (prongsDict.ContainsKey("externalDiameter"))
                    p.ExternalDiameter = Convert.ToDouble(prongsDict["externalDiameter"]);
                if (prongsDict.ContainsKey("internalDiameter"))
                    p.InternalDiameter = Convert.ToDouble(prongsDict["internalDiameter"]);
                if (prongsDict.ContainsKey("distance"))
                    p.Distance = Convert.ToDouble(prongsDict["distance"]);
                if (prongsDict.ContainsKey("endProngCount"))
                    p.EndProngCount = Convert.ToInt32(prongsDict["endProngCount"]);
                if (prongsDict.ContainsKey("prongHeight")) g.ProngHeight = Convert.ToDouble(prongsDict["prongHeight"]);
                if (prongsDict.ContainsKey("gemInside")) g.GemInside = Convert.ToDouble(prongsDict["gemInside"]);
                if (prongsDict.ContainsKey("prongMoveInZ")) g.ProngMoveInZ = Convert.ToDouble(prongsDict["prongMoveInZ"]);
                if (prongsDict.ContainsKey("extensionForManufacturing"))
                    g.ExtensionForManufacturing = Convert.ToDouble(prongsDict["extensionForManufacturing"]);
                if (prongsDict.ContainsKey("automaticProngDiameter"))
                    g.AutomaticProngDiameter = Convert.ToBoolean(prongsDict["automaticProngDiameter"]);
            }

            // Cutters
            if (cuttersDict != null)
            {
                // Unlike every other section, a missing target is created here with defaults.
                // Cutter keys therefore always take effect once this section has a dictionary,
                // whether it came from the input or from the record.
                if (model.Cutter == null)
                    model.Cutter = ShapesKernel.Models.TwoRowsShank.CreateDefaultCutter();

                if (cuttersDict.ContainsKey("enable"))
                    model.CuttersEnabled = Convert.ToBoolean(cuttersDict["enable"]);
                if (cuttersDict.ContainsKey("heightTop"))
                    model.Cutter.HeightTop = Convert.ToDouble(cuttersDict["heightTop"]);
                if (cuttersDict.ContainsKey("sizeTop"))
                    model.Cutter.SizeTop = Convert.ToDouble(cuttersDict["sizeTop"]);
                if (cuttersDict.ContainsKey("heightCrown"))
                    model.Cutter.HeightCrown = Convert.ToDouble(cuttersDict["heightCrown"]);
                if (cuttersDict.ContainsKey("gemInside"))
                    model.Cutter.GemInside = Convert.ToDouble(cuttersDict["gemInside"]);
                if (cuttersDict.ContainsKey("heightGirdle"))
                    model.Cutter.HeightGirdle = Convert.ToDouble(cuttersDict["heightGirdle"]);
                if (cuttersDict.ContainsKey("sizeDrill"))
                    model.Cutter.SizeDrill = Convert.ToDouble(cuttersDict["sizeDrill"]);
                if (cuttersDict.ContainsKey("heightPavilion"))
                    model.Cutter.HeightPavilion = Convert.ToDouble(cuttersDict["heightPavilion"]);
                if (cuttersDict.ContainsKey("sizeBottom"))
                    model.Cutter.SizeBottom = Convert.ToDouble(cuttersDict["sizeBottom"]);
                if (cuttersDict.ContainsKey("heightDrill"))
                    model.Cutter.HeightDrill = Convert.ToDouble(cuttersDict["heightDrill"]);
                // drillType is the only integer cutter value; all the others are converted to
                // double.
                if (cuttersDict.ContainsKey("drillType"))
                    model.Cutter.DrillType = Convert.ToInt32(cuttersDict["drillType"]);
            }

            // The object is created only after every override and the gemset sizing, so its
            // geometry reflects the fully merged model. It is placed on the world XY plane.
            var gotObject = new TwoRowsShankObject(model, Plane.WorldXY)
            {
                ComputationMode = computationMode
            };

            Brep mainBrep = null;
            string failureMessage = null;
            // On failure the solve ends with an error, showing the kernel's message when it gives
            // one and a generic one otherwise. No geometry, record or parts are output in that
            // case.
            if (!gotObject.Compute(ref mainBrep, ref failureMessage))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    string.IsNullOrEmpty(failureMessage)
                        ? "Two Rows Shank computation failed."
                        : failureMessage);
                return;
            }

            var gemObjects = gotObject.Gems;
            var meshes = new List<Mesh>();
            if (gemObjects != null)
            {
                // Each gem mesh is built in its own try. One failing gem adds a warning while the
                // rest still yield meshes, and null meshes are dropped, so Meshes can hold fewer
                // items than Gems.
                foreach (var gemObject in gemObjects)
                {
                    try
                    {
                        Mesh m = gemObject.GetMesh();
                        if (m != null) meshes.Add(m);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                            $"Gem mesh failed: {ex.Message}");
                    }
                }
            }

            // The same list, main Brep first and prong Breps after it, feeds both the Breps output
            // and the metal part below.
            var breps = new List<Brep> { mainBrep };
            breps.AddRange(gotObject.ProngBreps);

            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutCutters, gotObject.CutterBreps);

            // Section 13: the record as built, in the input key convention, plus the semantic
            // text. Wire OutJson into a Panel to inspect the payload.
            var recordOut = TwoRowsShankBackendSerializer.ToDictionary(model);
            // recordOut is built from the model after all overrides and the gemset sizing, so the
            // JSON output reports the values actually used. The same dictionary is attached to the
            // metal part.
            DA.SetData(OutJson, new GH_ParamsDictionary(recordOut));
            // The semantic text is derived from the same final model as the JSON output.
            DA.SetData(OutSemantic, Semantics.GetSemantics(model));

            // Section 12: Part ID default "shank.main"; one component = the shank part and
            // the shank-side gems subpart.
            // Section 14: the Material input beats what the JSON carries.
            string material = null;
            // A wired Material wins. Only when it is blank is a string material on the JSON record
            // used. A non-string token, or no record at all, leaves material null when it is
            // passed to PartsBuilder.
            DA.GetData(InMaterial, ref material);
            if (string.IsNullOrWhiteSpace(material)
                && inShank?["material"] is JValue jMaterial
                && jMaterial.Type == JTokenType.String)
                material = (string)jMaterial;
            // partId may still be null here; shank.main is passed alongside it as the default
            // path.
            var builder = new PartsBuilder(this, partId, "shank.main", material);
            // The metal part receives every Brep in the breps list together with the record
            // dictionary; the two null arguments are passed as they stand.
            builder.Metal(null, null, breps, recordOut);
            // The gems go under the two_rows_gems subpart with the CHANNEL value. The raw gem
            // array is passed here, not the wrapped list used for the Gems output.
            builder.Gems("two_rows_gems", null, gemObjects, "CHANNEL", null);
            DA.SetDataList(OutParts, builder.Parts);
        }

        /// <summary>
        /// Builds one section's dictionary from the record with the connector at that index; a
        /// result that is not a dictionary becomes null. It is then combined through
        /// RecordInput.Over, with the record's values passed first and the input's dictionary
        /// second.
        /// </summary>
        private Dictionary<string, object> FromRecord(SectionConnector[] sections, int index,
            JObject record, Dictionary<string, object> fromInput) =>
            RecordInput.Over(sections[index].Build(record, this) as Dictionary<string, object>, fromInput);

        /// <summary>
        /// Returns the first ring-profile asset with Id 141, else the first whose Semantic contains
        /// "triangular" in any case, else null. A null or empty asset list also gives null, and the
        /// caller then falls back to the default ring profile.
        /// </summary>
        private static Asset FindTriangularRingProfile()
        {
            Asset[] assets = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
            if (assets == null || assets.Length == 0)
                return null;

            // Primary: known triangular asset ID 141.
            Asset byId = assets.FirstOrDefault(a => a != null && a.Id == 141);
            if (byId != null)
                return byId;

            // Fallback: semantic contains "triangular".
            Asset bySemantic = assets.FirstOrDefault(a =>
                a != null &&
                (a.Semantic ?? string.Empty).IndexOf(
                    "triangular",
                    StringComparison.OrdinalIgnoreCase) >= 0);

            return bySemantic;
        }

        /// <summary>
        /// Wraps each non-null gem for Grasshopper output. A null array gives an empty list, so the
        /// Gems output is always set to a list.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var wrappedGems = new List<GH_GemObject>();

            if (gemObjects == null)
                return wrappedGems;

            foreach (var gem in gemObjects)
            {
                if (gem != null)
                    wrappedGems.Add(new GH_GemObject(gem));
            }

            return wrappedGems;
        }

        /// <summary>
        /// Places the component in the primary section of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Loading of saved component data goes through ReaderIO.Read, which receives this
        /// component and base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override Bitmap Icon => Resources.RING_TWOROWS;

        /// <summary>
        /// Grasshopper matches saved components to this class by this GUID, so changing it stops
        /// existing definitions from loading this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("336D3C1A-D119-458D-AB0D-02F46FD7E19A");
    }
}
