/*
 * Builds an eternity ring in Grasshopper from an Eternity record or a whole Eternity model on the
 * JSON input, with the wired Gems, Prongs, Bezels, Shank Upper and Shank Lower dictionaries laid
 * over the record values. SolveInstance turns the result into a ShapesKernel Eternity model,
 * copying each key it finds onto the matching model property. It then computes the geometry
 * through EternityRingObject and sends out breps, gem objects, meshes, a dictionary, a flat
 * record, a semantic text, a scheme and parts. The In* and Out* constants tie the parameter
 * registration order to the indices SolveInstance reads and writes, so both must change together.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Newtonsoft.Json;
using ShapesKernel;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using static ShapesKernel.Models.Eternity;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    /// <summary>
    /// A Grasshopper component with no fields of its own. Each solve rebuilds the model from its
    /// inputs, so nothing carries over from one run to the next.
    /// </summary>
    public class EternityComponent : GH_Component
    {
        public EternityComponent()
            : base("Eternity", "Eternity", "Creates an eternity ring with configurable gems, prongs, bezels and shank parameters", "Shanks", "Shanks")
        {
        }

        // the keys of an Eternity record this component reads: a model record goes whole
        // into the ring, a section record over it.
        private static readonly string[] RecordPrefixes = { "gems_", "prongs_", "bezels_", "shank_", "metal", "diameter" };

        /// <summary>
        /// Input indices, in the order RegisterInputParams adds the parameters. Inserting a
        /// parameter shifts every later index, and the loop that marks inputs optional runs up to
        /// InPartId.
        /// </summary>
        private const int InDiameter = 0;
        private const int InGems = 1;
        private const int InProngs = 2;
        private const int InBezels = 3;
        private const int InShankUpper = 4;
        private const int InShankLower = 5;
        private const int InCutters = 6;
        private const int InComputationMode = 7;
        private const int InJson = 8;
        private const int InMaterial = 9;
        private const int InPartId = 10;

        /// <summary>
        /// Merges a bezels dictionary from the record with the wired one, like the other sections,
        /// but also merges the nested topRail and bottomRail one level deeper. A wired rail that
        /// carries only "width" then keeps the record's other rail keys instead of replacing the
        /// whole rail.
        /// </summary>
        private static Dictionary<string, object> OverBezels(Dictionary<string, object> fromRecord, Dictionary<string, object> fromInput) {
            Dictionary<string, object> merged = ArtisanGrasshopper.Components.Util.RecordInput.Over(fromRecord, fromInput);
            // When either side is missing there is nothing to merge per rail, so the result of the
            // top-level merge stands as it is.
            if (fromRecord == null || fromInput == null) return merged;
            foreach (string key in new string[] { "topRail", "bottomRail" }) {
                Dictionary<string, object> fromInputRail = fromInput.TryGetValue(key, out object raw) ? raw as Dictionary<string, object> : null;
                Dictionary<string, object> fromRecordRail = fromRecord.TryGetValue(key, out object other) ? other as Dictionary<string, object> : null;
                // When neither side has this rail, mergedRail is null and the key is left as the
                // top-level merge set it.
                Dictionary<string, object> mergedRail = ArtisanGrasshopper.Components.Util.RecordInput.Over(fromRecordRail, fromInputRail);
                if (mergedRail != null) merged[key] = mergedRail;
            }
            return merged;
        }

        /// <summary>
        /// Output indices, in the order RegisterOutputParams adds them; SetData calls in
        /// SolveInstance address outputs by these values.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutFingerSizeTop = 3;
        private const int OutDictionary = 4;
        private const int OutJson = 5;
        private const int OutSemantic = 6;
        private const int OutScheme = 7;
        private const int OutParts = 8;

        /// <summary>
        /// Registers the eleven inputs. The section inputs take opaque dictionaries through generic
        /// parameters, and Computation Mode falls back to the text of ComputationMode.RENDER.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Finger size diameter (mm, the Diameter output of the reader). Not wired: the diameter of the JSON input.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems",
                "Gems parameters (an Eternity - Gems Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs",
                "Prongs parameters (an Eternity - Prongs Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Bezels", "Bezels",
                "Bezels parameters (an Eternity - Bezels Parameters, rails nested as topRail / bottomRail). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Shank Upper", "Shank Upper",
                "Upper shank parameters (an Eternity - Shank Upper). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Shank Lower", "Shank Lower",
                "Lower shank parameters (an Eternity - Shank Lower). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters",
                "Cutter parameters (dictionary). Not used yet: the eternity cutters take no parameters.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, ComputationMode.RENDER.ToString());            
            pManager.AddGenericParameter("JSON", "JSON",
                "The eternity record of the design: wire the JSON output of the Eternity Reader. It sets the gems, prongs, bezels and shank; the section inputs (Gems, Prongs, Bezels, Shank Upper, Shank Lower) then change only the values they carry. The JSON of a whole Eternity model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the ring (the Material output of the reader, e.g. GOLD_YELLOW_18, SILVER, PLATINUM). Not wired: the metal of the JSON input, else GOLD_YELLOW_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example eternity.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (eternity.main is used).",
                GH_ParamAccess.item);
            // Every input from index 0 through InPartId is optional, so the component can run with
            // nothing wired and build a default ring.
            for (int i = 0; i <= InPartId; i++) pManager[i].Optional = true;
        }

        /// <summary>
        /// Breps, Gems, Meshes and Parts are lists. The other outputs carry one item each.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Ring Brep geometry", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top", "Top of the finger size circle (0, 0, diameter / 2)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "The Eternity model as built, as a dictionary (model property names)", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON",
                "The eternity record as built: every value of the ring, with the same keys as the JSON input (metal, diameter, gems_, prongs_, bezels_, shank_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the eternity ring", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field an eternity record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (eternity.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this ring for Capsule Output: the metal (<path>, in the Material of the ring) and the gems (<path>.gems).",
                GH_ParamAccess.list);
        }

        /// <summary>
        /// The steps run in order: licence, scheme, record, diameter, section dictionaries, metal,
        /// model, section overrides, compute, outputs. Each section override needs the model to
        /// exist before it runs.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a licence the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            // the Scheme output first: a description of the record, validating none.
            string partId = null;
            // Part ID is read early because the scheme output depends on it, and later it also
            // places the parts.
            DA.GetData(InPartId, ref partId);
            // Set before the record is read, so the scheme still appears when reading the JSON
            // input fails and the solve returns.
            DA.SetData(OutScheme, ArtisanGrasshopper.Components.Util.RecordInput.Scheme(
                ArtisanGrasshopper.Components.Readers.Primary.EternitySchemes.Full(), "eternity", partId));

            // the JSON input and the inputs over it
            if (!ArtisanGrasshopper.Components.Util.RecordInput.Read(this, DA, InJson, RecordPrefixes[0], out Newtonsoft.Json.Linq.JObject record, out string jsonString))
                return;

            // a whole Eternity model on the JSON input: the sections inside it
            if (record == null && jsonString != null) {
                try {
                    var doc = Newtonsoft.Json.Linq.JToken.Parse(jsonString) as Newtonsoft.Json.Linq.JObject;
                    // When the input did not read as a section record, the raw text is parsed and
                    // checked for any known record key. If one is found, the document is used as
                    // the record and jsonString is cleared, so it is not also deserialized as a
                    // model further down.
                    if (doc != null) foreach (string key in RecordPrefixes)
                        if (ArtisanGrasshopper.Components.Util.RecordInput.IsRecord(doc, key)) { record = doc; jsonString = null; break; }
                } catch { }
            }

            // The default ring profile asset is used to build a new model and a new shank. The
            // second asset value is passed along as the render mesh argument.
            Asset ringShankProfile = ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetDefaultAssetFor(ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.RING_PROFILE);
            Asset topPotMaterialRenderMesh = ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetDefaultAssetFor(ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.RING_PROFILE);
            // Starts with only RegionId "CUSTOM". The diameter, length and size are filled in only
            // when a diameter arrives.
            FingerSize fingerSize = new FingerSize { RegionId = "CUSTOM" };
            // Keeps 20 when nothing sets it, and still feeds the Finger Size Top point in that
            // case.
            double diameter = 20.0;

            Dictionary<string, object> gemsParams = null;
            Dictionary<string, object> prongsParams = null;
            Dictionary<string, object> bezelsParams = null;
            Dictionary<string, object> shankUpperParams = null;
            Dictionary<string, object> shankLowerParams = null;
            Dictionary<string, object> cutParams = null;
            GH_ObjectWrapper wrapper = null;

            // the input wins over the JSON
            bool gotDiameter = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
            // A JSON null for diameter is skipped, so the record does not override the default
            // with null.
            if (!gotDiameter && record?["diameter"] is Newtonsoft.Json.Linq.JValue fromRecord && fromRecord.Type != Newtonsoft.Json.Linq.JTokenType.Null) {
                diameter = Convert.ToDouble(fromRecord.Value);
                gotDiameter = true;
            }
            if (gotDiameter) {
                fingerSize.Diameter = diameter;
                // The finger size length is the circumference, so a diameter of 18 gives a length
                // of about 56.55 mm; Size is the diameter as text, "18".
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            // Anything wired that is not a Dictionary<string, object> becomes null through the as
            // cast, and that section then keeps the record or model values.
            if (DA.GetData(InGems, ref wrapper)) gemsParams = wrapper.Value as Dictionary<string, object>;
            // Cleared between inputs so each GetData starts from null.
            wrapper = null;
            if (DA.GetData(InProngs, ref wrapper)) prongsParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InBezels, ref wrapper)) bezelsParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InShankUpper, ref wrapper)) shankUpperParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InShankLower, ref wrapper)) shankLowerParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InCutters, ref wrapper)) cutParams = wrapper.Value as Dictionary<string, object>;

            // The record supplies the base values for every section, and the wired dictionaries go
            // over them, key by key.
            if (record != null) {
                // The code indexes the reader's sections in this order: 0 gems, 1 prongs, 2
                // bezels, 3 shank upper, 4 shank lower. Reordering Sections in the reader changes
                // which dictionary each one feeds.
                Readers.Primary.SectionConnector[] sections = Readers.Primary.EternityReaderComponent.Sections;
                gemsParams = ArtisanGrasshopper.Components.Util.RecordInput.Over(sections[0].Build(record, this) as Dictionary<string, object>, gemsParams);
                prongsParams = ArtisanGrasshopper.Components.Util.RecordInput.Over(sections[1].Build(record, this) as Dictionary<string, object>, prongsParams);
                // the rails are nested: a section inside it, so its keys over its keys
                bezelsParams = OverBezels(sections[2].Build(record, this) as Dictionary<string, object>, bezelsParams);
                shankUpperParams = ArtisanGrasshopper.Components.Util.RecordInput.Over(sections[3].Build(record, this) as Dictionary<string, object>, shankUpperParams);
                shankLowerParams = ArtisanGrasshopper.Components.Util.RecordInput.Over(sections[4].Build(record, this) as Dictionary<string, object>, shankLowerParams);
            }

            // the metal: wired material, else the one of the record, else gold
            string metal = null;
            // The metal is never set on the model; it travels separately to the dictionary, the
            // semantic text, the flat record and the parts.
            DA.GetData(InMaterial, ref metal);
            // With no record, the null-conditional operator gives null here and the next line
            // falls back to gold.
            if (string.IsNullOrWhiteSpace(metal)) metal = record?.Value<string>("metal");
            if (string.IsNullOrWhiteSpace(metal)) metal = "GOLD_YELLOW_18";

            ShapesKernel.Models.Eternity eternityModel = null;
            // jsonString is still set only when the input was not recognized as a record, so it is
            // read as a whole Eternity model.
            if (!string.IsNullOrWhiteSpace(jsonString)) {
                try {
                    eternityModel = JsonConvert.DeserializeObject<ShapesKernel.Models.Eternity>(jsonString);
                }
                catch (Exception ex) {
                    // A model that does not deserialize stops the solve with an error, and no
                    // outputs are set beyond the scheme.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Initialize GemGenerator for carat-to-size conversion
            GemGenerator gemGenerator = new GemGenerator();

            // A deserialized model gets this finger size only when a diameter came from the input
            // or the record, or when it carries none; otherwise it keeps its own. A new model with
            // no diameter gets a finger size that carries only RegionId "CUSTOM".
            if (eternityModel == null) eternityModel = new ShapesKernel.Models.Eternity(fingerSize, ringShankProfile, topPotMaterialRenderMesh);
            else if (gotDiameter || eternityModel.FingerSize == null) eternityModel.FingerSize = fingerSize;
            
            // Apply Gems parameters (only non-null values override the JSON)
            if (gemsParams != null && eternityModel.Gems != null)
            {
                // Check if carat is being set - need to recalculate sizeX, Y, Z based on shape
                if (gemsParams.ContainsKey("carat"))
                {
                    // Carat is applied before shape, so when both are wired the shape step below
                    // recomputes sizes with this new carat. For example, setting carat 0.5 and a
                    // new shape gives the sizes for 0.5 carat in that shape.
                    var newCarat = Convert.ToDouble(gemsParams["carat"]);
                    // Get gem object with correct dimensions for this carat
                    var gemObject = gemGenerator.GetGemObjectByCarats(eternityModel.Gems.Shape, GemCompound.NotCompounded, newCarat);
                    // The generated dimensions replace the current ones. The explicit sizeX, sizeY
                    // and sizeZ keys further down are applied afterwards and win over them.
                    eternityModel.Gems.SizeX = gemObject.Gem.SizeX;
                    eternityModel.Gems.SizeY = gemObject.Gem.SizeY;
                    eternityModel.Gems.SizeZ = gemObject.Gem.SizeZ;
                    eternityModel.Gems.Carat = newCarat;
                }
                
                // If shape is explicitly set, recalculate dimensions based on carat
                if (gemsParams.ContainsKey("shape")) {
                    try {
                        // Enum names are matched case-insensitively. A name that does not parse
                        // jumps to the empty catch, which leaves both the shape and the sizes
                        // unchanged.
                        eternityModel.Gems.Shape = (GemShape)Enum.Parse(typeof(GemShape), Convert.ToString(gemsParams["shape"]), true);
                        // Recalculate dimensions based on current carat and new shape
                        var gemObject = gemGenerator.GetGemObjectByCarats(eternityModel.Gems.Shape, GemCompound.NotCompounded, eternityModel.Gems.Carat);
                    eternityModel.Gems.SizeX = gemObject.Gem.SizeX;
                    eternityModel.Gems.SizeY = gemObject.Gem.SizeY;
                    eternityModel.Gems.SizeZ = gemObject.Gem.SizeZ;
                    }
                    catch { }
                }
                // Compound, distribution and orientation use the same pattern: a name that does
                // not parse leaves the model value as it was.
                if (gemsParams.ContainsKey("compound")) {
                    try { eternityModel.Gems.Compound = (GemCompound)Enum.Parse(typeof(GemCompound), Convert.ToString(gemsParams["compound"]), true); } catch { }
                }
if (gemsParams.ContainsKey("distribution")) {
                    try { eternityModel.Gems.Distribution = (EternityGemsDistribution)Enum.Parse(typeof(EternityGemsDistribution), Convert.ToString(gemsParams["distribution"]), true); } catch { }
                }
                // Explicit sizes come after the carat and shape steps, so a wired sizeX overrides
                // the size the generator derived.
                if (gemsParams.ContainsKey("sizeX")) eternityModel.Gems.SizeX = Convert.ToDouble(gemsParams["sizeX"]);
                if (gemsParams.ContainsKey("sizeY")) eternityModel.Gems.SizeY = Convert.ToDouble(gemsParams["sizeY"]);
                if (gemsParams.ContainsKey("sizeZ")) eternityModel.Gems.SizeZ = Convert.ToDouble(gemsParams["sizeZ"]);
                if (gemsParams.ContainsKey("moveInZ")) eternityModel.Gems.MoveInZ = Convert.ToDouble(gemsParams["moveInZ"]);
                if (gemsParams.ContainsKey("minDistance")) eternityModel.Gems.MinDistance = Convert.ToDouble(gemsParams["minDistance"]);
                if (gemsParams.ContainsKey("orientation")) {
                    try { eternityModel.Gems.Orientation = (EternityGemsOrientation)Enum.Parse(typeof(EternityGemsOrientation), Convert.ToString(gemsParams["orientation"]), true); } catch { }
                }
            }
            
            // Apply Prongs parameters (only non-null values override the JSON)
            if (prongsParams != null && eternityModel.Prongs != null)
            {
                // Every prong key is optional. Only keys present in the merged dictionary touch
                // the model; enum names parse case-insensitively and an invalid name changes
                // nothing.
                if (prongsParams.ContainsKey("prongsDistribution")) {
                    try { eternityModel.Prongs.ProngsDistribution = (EternityProngDistribution)Enum.Parse(typeof(EternityProngDistribution), Convert.ToString(prongsParams["prongsDistribution"]), true); } catch { }
                }
                if (prongsParams.ContainsKey("topDistance")) eternityModel.Prongs.TopDistance = Convert.ToDouble(prongsParams["topDistance"]);
                if (prongsParams.ContainsKey("bottomDistance")) eternityModel.Prongs.BottomDistance = Convert.ToDouble(prongsParams["bottomDistance"]);
                if (prongsParams.ContainsKey("heightOverGirdle")) eternityModel.Prongs.HeightOverGirdle = Convert.ToDouble(prongsParams["heightOverGirdle"]);
                if (prongsParams.ContainsKey("topDiameter")) eternityModel.Prongs.TopDiameter = Convert.ToDouble(prongsParams["topDiameter"]);
                if (prongsParams.ContainsKey("bottomDiameter")) eternityModel.Prongs.BottomDiameter = Convert.ToDouble(prongsParams["bottomDiameter"]);
                if (prongsParams.ContainsKey("individualTopDistance")) eternityModel.Prongs.IndividualTopDistance = Convert.ToDouble(prongsParams["individualTopDistance"]);
                if (prongsParams.ContainsKey("individualBottomDistance")) eternityModel.Prongs.IndividualBottomDistance = Convert.ToDouble(prongsParams["individualBottomDistance"]);
                if (prongsParams.ContainsKey("expansionManufacturing")) eternityModel.Prongs.ExpansionManufacturing = Convert.ToDouble(prongsParams["expansionManufacturing"]);
                if (prongsParams.ContainsKey("prongMode")) {
                    try { eternityModel.Prongs.ProngMode = (EternityProngMode)Enum.Parse(typeof(EternityProngMode), Convert.ToString(prongsParams["prongMode"]), true); } catch { }
                }
            }
            
            // Apply Bezels parameters (only non-null values override the JSON)
            if (bezelsParams != null && eternityModel.Bezels != null)
            {
                // Rail mode, shape and profile each parse against their own enum and keep the
                // model value when the name does not match.
                if (bezelsParams.ContainsKey("bezelRailMode")) {
                    try { eternityModel.Bezels.BezelRailMode = (EternityBezelRailMode)Enum.Parse(typeof(EternityBezelRailMode), Convert.ToString(bezelsParams["bezelRailMode"]), true); } catch { }
                }
                if (bezelsParams.ContainsKey("shape")) {
                    try { eternityModel.Bezels.Shape = (EternityBezelRailShape)Enum.Parse(typeof(EternityBezelRailShape), Convert.ToString(bezelsParams["shape"]), true); } catch { }
                }
                if (bezelsParams.ContainsKey("profile")) {
                    try { eternityModel.Bezels.Profile = (EternityBezelProfileShape)Enum.Parse(typeof(EternityBezelProfileShape), Convert.ToString(bezelsParams["profile"]), true); } catch { }
                }
                if (bezelsParams.ContainsKey("removeFinger")) eternityModel.Bezels.RemoveFinger = Convert.ToBoolean(bezelsParams["removeFinger"]);
                // Rails are nested dictionaries; a value under topRail that is not a dictionary is
                // ignored.
                if (bezelsParams.ContainsKey("topRail") && bezelsParams["topRail"] is Dictionary<string, object> topRail) {
                    // A model without a top rail gets a new EternityRails, so wired rail keys have
                    // an object to land on; keys not present keep that object's initial values.
                    if (eternityModel.Bezels.TopRail == null) eternityModel.Bezels.TopRail = new EternityRails();
                    if (topRail.ContainsKey("diameter")) eternityModel.Bezels.TopRail.Diameter = Convert.ToDouble(topRail["diameter"]);
                    if (topRail.ContainsKey("width")) eternityModel.Bezels.TopRail.Width = Convert.ToDouble(topRail["width"]);
                    if (topRail.ContainsKey("height")) eternityModel.Bezels.TopRail.Height = Convert.ToDouble(topRail["height"]);
                    if (topRail.ContainsKey("moveInZ")) eternityModel.Bezels.TopRail.MoveInZ = Convert.ToDouble(topRail["moveInZ"]);
                    if (topRail.ContainsKey("threadDiameter")) eternityModel.Bezels.TopRail.ThreadDiameter = Convert.ToDouble(topRail["threadDiameter"]);
                    if (topRail.ContainsKey("threadX")) eternityModel.Bezels.TopRail.ThreadX = Convert.ToDouble(topRail["threadX"]);
                    if (topRail.ContainsKey("threadY")) eternityModel.Bezels.TopRail.ThreadY = Convert.ToDouble(topRail["threadY"]);
                }
                if (bezelsParams.ContainsKey("bottomRail") && bezelsParams["bottomRail"] is Dictionary<string, object> bottomRail) {
                    // Same handling for the bottom rail, independent of the top rail.
                    if (eternityModel.Bezels.BottomRail == null) eternityModel.Bezels.BottomRail = new EternityRails();
                    if (bottomRail.ContainsKey("diameter")) eternityModel.Bezels.BottomRail.Diameter = Convert.ToDouble(bottomRail["diameter"]);
                    if (bottomRail.ContainsKey("width")) eternityModel.Bezels.BottomRail.Width = Convert.ToDouble(bottomRail["width"]);
                    if (bottomRail.ContainsKey("height")) eternityModel.Bezels.BottomRail.Height = Convert.ToDouble(bottomRail["height"]);
                    if (bottomRail.ContainsKey("moveInZ")) eternityModel.Bezels.BottomRail.MoveInZ = Convert.ToDouble(bottomRail["moveInZ"]);
                    if (bottomRail.ContainsKey("threadDiameter")) eternityModel.Bezels.BottomRail.ThreadDiameter = Convert.ToDouble(bottomRail["threadDiameter"]);
                    if (bottomRail.ContainsKey("threadX")) eternityModel.Bezels.BottomRail.ThreadX = Convert.ToDouble(bottomRail["threadX"]);
                    if (bottomRail.ContainsKey("threadY")) eternityModel.Bezels.BottomRail.ThreadY = Convert.ToDouble(bottomRail["threadY"]);
                }
            }
            
            // Apply Shank Upper parameters (only non-null values override the JSON)
            if (eternityModel.Shank == null) eternityModel.Shank = new EternityShank(ringShankProfile, topPotMaterialRenderMesh);
            // The shank was just created if missing, so only the upper parameter block is checked
            // here before copying.
            if (shankUpperParams != null && eternityModel.Shank.UpperParams != null)
            {
                ApplyShankParams(shankUpperParams, eternityModel.Shank.UpperParams);
            }
            
            // Apply Shank Lower parameters (only non-null values override the JSON)
            if (shankLowerParams != null && eternityModel.Shank.LowerParams != null)
            {
                // Lower params use the same copy rules as upper params through ApplyShankParams.
                ApplyShankParams(shankLowerParams, eternityModel.Shank.LowerParams);
            }
            
            // Apply top-level shank caps from parameters (only non-null values override the JSON)
            if (shankUpperParams != null && shankUpperParams.ContainsKey("startingCap"))
                eternityModel.Shank.StartingCap = Convert.ToDouble(shankUpperParams["startingCap"]);
            // The caps live on the shank itself, not on the upper or lower parameter blocks.
            // startingCap is taken only from the upper dictionary and endingCap only from the
            // lower one.
            if (shankLowerParams != null && shankLowerParams.ContainsKey("endingCap"))
                eternityModel.Shank.EndingCap = Convert.ToDouble(shankLowerParams["endingCap"]);

            if (cutParams != null && eternityModel.Cutters != null)
            {
            }

            // Reads the Computation Mode input, at index 7, into a string that starts as RENDER.
            string computationModeStr = ComputationMode.RENDER.ToString(); 
            DA.GetData(7, ref computationModeStr);

            // Surrounding spaces and case are ignored, so " manufacturing " parses. Empty or
            // unknown text gives RENDER.
            if (!Enum.TryParse<ComputationMode>(computationModeStr?.Trim(), true, out ComputationMode computationMode))
                computationMode = ComputationMode.RENDER;

            // The ring is built on the world XY plane.
            EternityRingObject obj = new EternityRingObject(eternityModel, Plane.WorldXY);
            Brep[] breps = null; GemObject[] gemObjects = null;
            // Compute fills breps through the ref argument; the gem output is then read from
            // obj.Gems().
            obj.Compute(computationMode, ref breps, ref gemObjects);

            GemObject[] gems = obj.Gems();
            List<Mesh> meshes = new List<Mesh>();
            if (gems != null) {
                foreach (var g in gems) {
                    // Each gem is meshed on its own. A gem whose mesh throws becomes a warning,
                    // and the other gems still produce meshes.
                    try {
                        Mesh mesh = g.GetMesh();
                        if (mesh != null) meshes.Add(mesh);
                    } catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}"); }
                }
            }
            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutGems, WrapGems(gems));
            DA.SetDataList(OutMeshes, meshes);

            // The point sits at the top of the finger circle: a diameter of 18 gives (0, 0, 9).
            Point3d fingerSizeCenter = new Point3d(0.0, 0.0, diameter / 2.0);
            DA.SetData(OutFingerSizeTop, fingerSizeCenter);

            try {
                // Round-tripping through JSON yields a dictionary keyed by the model's serialized
                // property names.
                var json = JsonConvert.SerializeObject(eternityModel);
                var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                dict["metal"] = metal; // the model does not carry the metal
                DA.SetData(OutDictionary, new GH_ObjectWrapper(dict));
            } catch { DA.SetData(OutDictionary, new GH_ObjectWrapper(new Dictionary<string, object> { ["_json"] = JsonConvert.SerializeObject(eternityModel) })); }

            Metal eternityMetal = Metal.TBC;
            // The token is trimmed, spaces become underscores and letters are upper-cased, so
            // "gold yellow 18" is matched against the Metal names as "GOLD_YELLOW_18".
            if (!string.IsNullOrWhiteSpace(metal)) Enum.TryParse(metal.Trim().Replace(" ", "_").ToUpperInvariant(), out eternityMetal);
            // The gem count is 0 when computation returned no gems.
            int gemsTotal = gems != null ? gems.Length : 0;
            string eternitySemantic = Semantics.GetSemantics(eternityModel, eternityMetal, gemsTotal);
            DA.SetData(OutSemantic, eternitySemantic);

            // the whole eternity as flat keys with this story: what Scheme describes and a Panel shows.
            var builtRecord = EternityBackendSerializer.ToDictionary(eternityModel, metal);
            // The same flat record feeds this JSON output and the metal part below, so the two
            // stay consistent.
            DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(builtRecord));

            // "eternity.main" is the path PartsBuilder gets when no Part ID is wired.
            PartsBuilder pb = new PartsBuilder(this, partId, "eternity.main", metal);
            // The metal part takes the computed breps and the built record.
            pb.Metal(null, null, breps, builtRecord);
            // The gems go under the "gems" path with the token "PRONGS".
            pb.Gems("gems", null, gems, "PRONGS", null);
            DA.SetDataList(OutParts, pb.Parts);
        }

        /// <summary>
        /// A null array gives an empty list, and null entries are skipped, so the Gems output never
        /// carries null wrappers.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects) {
            var gemObjectList = new List<GH_GemObject>();
            if (gemObjects == null) return gemObjectList;

            foreach (var gemObject in gemObjects) {
                if (gemObject != null) gemObjectList.Add(new GH_GemObject(gemObject));
            }
            return gemObjectList;
        }

        /// <summary>
        /// Copies onto dst only the keys present in src and leaves the other fields as they are. A
        /// "profile" value that is not an Asset is set as null by the as cast.
        /// </summary>
        private static void ApplyShankParams(Dictionary<string, object> src, ShapesKernel.Models.Eternity.EternityShankParams dst)
        {
            if (src.ContainsKey("type")) dst.Type = Convert.ToString(src["type"]);
            if (src.ContainsKey("width")) dst.Width = Convert.ToDouble(src["width"]);
            if (src.ContainsKey("height")) dst.Height = Convert.ToDouble(src["height"]);
            if (src.ContainsKey("profileThickness")) dst.ProfileThickness = Convert.ToDouble(src["profileThickness"]);
            if (src.ContainsKey("heightComfort")) dst.HeightComfort = Convert.ToDouble(src["heightComfort"]);
            if (src.ContainsKey("profileType")) dst.ProfileType = Convert.ToInt32(src["profileType"]);
            if (src.ContainsKey("profileOrientation")) dst.ProfileOrientation = Convert.ToInt32(src["profileOrientation"]);
            if (src.ContainsKey("profile")) dst.Profile = src["profile"] as Asset;
        }

        /// <summary>
        /// Hands reading from a saved file to ReaderIO.Read, passing along this component and
        /// base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// Grasshopper identifies the component in saved files by this GUID; a different value
        /// would no longer match components placed in existing documents.
        /// </summary>
        public override Guid ComponentGuid => new Guid("59E8B6C0-9A40-4B6B-8B7E-7F86A7E6F3A2");
    }
}
