/*
 * Builds one plain wedding band in Grasshopper from a shank JSON record, with wired diameter,
 * material, profile and gems values laid over it. SolveInstance first publishes the scheme, then
 * reads the record and either deserializes it into a PlainBand or builds a new one with the
 * default ring profile asset. It then applies the diameter and material, and after them the
 * profile and gems sections, so the wired values win. PlainBandObject computes the ring and gem
 * geometry from the finished band. The geometry, the finger-size top point, two dictionary forms
 * of the band and the Capsule parts are then written out.
 */
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers;
using ArtisanGrasshopper.Objects;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ShapesKernel.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper.Components.Shanks.Wedding
{
    /// <summary>
    /// The I/O helpers and the override methods below are all driven from SolveInstance; the
    /// component keeps no state between solves.
    /// </summary>
    public class PlainBandComponent : GH_Component
    {
        // ==================== INDICES ====================

        // INPUTS: Profile and Gems are OVERRIDES: they go over the JSON input,
        // changing only the values they carry. The JSON input - wired to the
        // reader's JSON output - is what sets the profile and the gems.
        private const int InDiameter = 0;
        /// <summary>
        /// Each input index must equal the position at which RegisterInputParams adds that
        /// parameter. The loop that marks inputs optional runs from InDiameter to InPartId, so
        /// these values must stay contiguous.
        /// </summary>
        private const int InProfile = 1;
        private const int InGems = 2;
        private const int InJson = 3;
        private const int InMaterial = 4;
        private const int InPartId = 5;

        // OUTPUTS
        private const int OutBreps = 0;
        /// <summary>
        /// Output indices follow the same rule against the order of registration in
        /// RegisterOutputParams.
        /// </summary>
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutFingerSizeTop = 3;
        private const int OutDictionary = 4;
        private const int OutJson = 5;
        private const int OutScheme = 6;
        private const int OutParts = 7;

        // ==================== CONSTRUCTOR ====================
        public PlainBandComponent() : base(
            "Plain Band",                    // Display name in Grasshopper
            "Plain Band",                    // Short description
            "Creates a single plain band with optional parameters",
            "Shanks",                          // Tab/Category name
            "Shanks")                          // Sub-category name
        {
        }

        // ==================== INPUT PARAMETERS ====================
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order of these AddXxxParameter calls fixes the In* indices: Diameter 0, Profile
            // 1, Gems 2, JSON 3, Material 4, Part ID 5.
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Finger size diameter (the Diameter output of the reader). Not wired = the diameter of the JSON input, if it has one.",
                GH_ParamAccess.item);

            pManager.AddGenericParameter("Profile", "Profile",
                "Profile parameters (a Wedding - Profile). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);

            pManager.AddGenericParameter("Gems", "Gems",
                "Gems parameters (a Wedding - Gems). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);

            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record of the design: wire the JSON output of the Plain Band Reader. It sets the profile and the gems; the section inputs (Profile, Gems) then change only the values they carry. The JSON of a whole PlainBand model is also accepted.",
                GH_ParamAccess.item);

            pManager.AddTextParameter("Material", "Material",
                "Metal token of the band (the Material output of the reader). Not wired = the material of the JSON input, else GOLD_WHITE_18.",
                GH_ParamAccess.item);

            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).",
                GH_ParamAccess.item);

            // All six inputs are optional, since each one has a fallback in SolveInstance: the
            // JSON record, a default value, or shank.main.
            for (int i = InDiameter; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        // ==================== OUTPUT PARAMETERS ====================
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps",
                "Ring Brep geometry", GH_ParamAccess.list);

            pManager.AddGenericParameter("Gems", "Gems",
                "Gem geometries", GH_ParamAccess.list);

            pManager.AddGeometryParameter("Meshes", "Gems Meshes",
                "Gem Meshes", GH_ParamAccess.list);

            // The point is computed in SolveInstance from the finally chosen diameter, so it
            // follows the record's diameter when none is wired.
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top",
                "Top of the finger size circle (0, 0, diameter / 2)", GH_ParamAccess.item);

            pManager.AddGenericParameter("Dictionary", "Dict",
                "Dictionary with key/value pairs", GH_ParamAccess.item);

            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record as built: material, diameter and every value of the band, with the same keys as the JSON input (plain_band_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a plain band record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.",
                GH_ParamAccess.item);
            // Param_Part carries the PartsBuilder output that SolveInstance builds last.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this band for Capsule Output: the band (<path>) and its gems (<path>.plain_band_gems).", GH_ParamAccess.list);
        }

        /// <summary>
        /// Hands base.Read to ReaderIO.Read as a delegate rather than overriding the reading logic
        /// here.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);


        // ==================== MAIN SOLVE ====================
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without the license nothing is written to any output, not even the scheme.
            if (!ArtisanLicense.Require(this)) return;
            // Part ID is read before anything else because the scheme output depends on it, and a
            // null part id is passed through as is.
            var partId = (string)null;
            DA.GetData(InPartId, ref partId);
            // The scheme this section reads.
            // Published whether or not the component runs.
            DA.SetData(OutScheme, RecordInput.Scheme(
                ShankSchemes.ForStyle(ShankStyle.PlainBand), "shank", partId));

            // The default ring profile asset is used only when no JSON is given and the band is
            // built from scratch.
            var backendDef = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

            JObject jsonData;
            string jsonString;
            // Returns from the solve when the record input cannot be read; the scheme output set
            // above still holds its value. The PlainBand key prefix tells RecordInput which keys
            // belong to this shank style.
            if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.PlainBand), out jsonData, out jsonString))
                return;

            // ==================== GET INPUTS (reader section) ====================
            var fingerSize = new FingerSize { RegionId = "CUSTOM" };
            // The fallback diameter when neither a wire nor the record supplies one.
            double diameters = 20;
            JValue diameter = null;
            // A diameter counts as explicit only when a wire feeds the input; a value GetData
            // returns with no source does not set hasDiameter.
            bool hasDiameter = DA.GetData(InDiameter, ref diameters) && Params.Input[InDiameter].SourceCount > 0;
            // The record's "diameter" is used only when nothing is wired and the token is a
            // non-null JValue; the assignment inside the condition keeps the token for the next
            // line.
            if (!hasDiameter && (diameter = jsonData?["diameter"] as JValue) != null && diameter.Type != JTokenType.Null)
            {
                diameters = Convert.ToDouble(diameter.Value);
                hasDiameter = true;
            }

            fingerSize.Diameter = diameters;
            // The length is the circumference: a diameter of 20 gives about 62.83.
            fingerSize.Length = diameters * Math.PI;
            // Size holds the diameter as text in the current culture's format, such as "20" or
            // "17.5".
            fingerSize.Size = diameters.ToString();

            // ==================== GET INPUTS (section values, profile/gems) ==
            Dictionary<string, object> profileDict = null;
            Dictionary<string, object> gemsDict = null;
            GH_ObjectWrapper profileWrapper = null, gemsWrapper = null;
            // A section is taken only when the wrapped value is a Dictionary<string, object>; any
            // other value leaves the dictionary null, and the band keeps its own values for that
            // section.
            if (DA.GetData(InProfile, ref profileWrapper))
                profileDict = (profileWrapper as GH_Goo<object>)?.Value as Dictionary<string, object>;
            if (DA.GetData(InGems, ref gemsWrapper))
                gemsDict = (gemsWrapper as GH_Goo<object>)?.Value as Dictionary<string, object>;

            // The record's sections, with the wired sections on top of them.
            if (jsonData != null)
            {
                // The ring part of the record is extracted with the PlainBand key prefix, and its
                // profile and gems sections are turned into dictionaries. RecordInput.Over then
                // lays the wired section dictionary on top of each one.
                var ring = WeddingReaderComponent.Ring(jsonData, ShankSchemes.KeyPrefix(ShankStyle.PlainBand));
                profileDict = RecordInput.Over(WeddingSectionReaderComponent.Connector<WeddingProfileReaderComponent>(ring, this), profileDict);
                gemsDict = RecordInput.Over(WeddingSectionReaderComponent.Connector<WeddingGemsReaderComponent>(ring, this), gemsDict);
            }

            // The material travels with the instance and decides the preview
            // colour: wired token, else the JSON input's, else the default pick.
            string materialInput = null;
            // A missing, empty or whitespace-only material wire falls back to the record's
            // "material" string, which may also be null.
            if (!DA.GetData(InMaterial, ref materialInput) || string.IsNullOrWhiteSpace(materialInput))
                materialInput = jsonData?.Value<string>("material");
            Metal? materialOverride = null;
            Metal parsedMaterial;
            // Input is trimmed, spaces become underscores and letters are upper-cased, so " gold
            // white 18 " becomes GOLD_WHITE_18. A string that does not parse leaves
            // materialOverride null and adds no message. Enum.TryParse also accepts digit strings.
            if (!string.IsNullOrWhiteSpace(materialInput) &&
                Enum.TryParse(materialInput.Trim().Replace(" ", "_").ToUpperInvariant(), true, out parsedMaterial))
                materialOverride = parsedMaterial;

            // ==================== BUILD OR DESERIALIZE ====================
            PlainBand band = null;
            // jsonString comes from RecordInput.Read. A parse failure ends the solve with an
            // error, before any geometry output is set.
            if (!string.IsNullOrWhiteSpace(jsonString))
            {
                try
                {
                    band = JsonConvert.DeserializeObject<PlainBand>(jsonString);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                        $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // With no JSON, a new band is made from the default profile asset, the parsed material
            // or GOLD_WHITE_18, and the finger size from above.
            if (band == null)
            {
                band = new PlainBand(backendDef,
                    materialOverride ?? Metal.GOLD_WHITE_18, fingerSize);
            }
            else
            {
                // The finger size built above replaces the record's when a diameter was wired or
                // found in the record's top level, or when the record has none. Otherwise the
                // record's own diameter is copied back into diameters, so the finger-top point
                // matches the band.
                if (hasDiameter || band.Ring.FingerSize == null)
                    band.Ring.FingerSize = fingerSize;
                else
                    // No diameter wired: the JSON input carries it.
                    diameters = band.Ring.FingerSize.Diameter;
                // An explicit material wins over the JSON input's.
                if (materialOverride != null)
                    band.Ring.Metal = materialOverride.Value;
            }
            // Read after the overrides, so the parts below carry the final metal.
            var metal = band.Ring.Metal;

            // The section on top of the record: only the values it carries change.
            ApplyProfileDict(profileDict, band.Ring.Profile);
            ApplyGemsDict(gemsDict, band.Ring.Gems);

            // ==================== COMPUTE ====================
            var mobj = new PlainBandObject(band, Plane.WorldXY);

            // Compute fills these through ref; any of them may remain null on return.
            Brep ringBrep = null;
            Curve[] curves = null;
            Brep[] gemBreps = null;
            GemObject[] gemObjects = null;
            bool success = mobj.Compute(
                ComputationMode.NONE,
                ref ringBrep,
                ref curves,
                ref gemBreps,
                ref gemObjects);

            // On failure every geometry, dictionary and parts output stays unset for this solve.
            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute plain band geometry.");
                return;
            }

            // ==================== SET OUTPUTS ====================

            var breps = new List<Brep>();
            // The ring comes first and the gem breps follow; the same list is handed to the parts
            // builder, so gem breps are part of the metal part as well.
            if (ringBrep != null) breps.Add(ringBrep);
            if (gemBreps != null) breps.AddRange(gemBreps);

            // Meshes are collected per gem, and a gem that fails adds a warning instead of
            // stopping the solve.
            var gemMeshes = GetGemMeshes(gemObjects);

            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, gemMeshes);

            // For a diameter of 20 the point is (0, 0, 10), the top of the finger circle centred
            // at the world origin.
            var fingerTop = new Point3d(0, 0, diameters / 2.0);
            DA.SetData(OutFingerSizeTop, fingerTop);

            // Two serializations are produced: the Dict output from PlainBandSerializer, and the
            // JSON output from the backend serializer, whose dictionary is also stored with the
            // metal part.
            var dict = PlainBandSerializer.ToDictionary(band);
            DA.SetData(OutDictionary, new GH_ObjectWrapper(dict));

            var jsonDict = PlainBandBackendSerializer.ToDictionary(band);
            DA.SetData(OutJson, new GH_ParamsDictionary(jsonDict));

            // ==================== CAPSULE OUTPUT PARTS ====================
            var partsBuilder = new PartsBuilder(this, partId, "shank.main", metal.ToString());
            partsBuilder.Metal(null, null, breps, jsonDict);
            // A gems part is added only when Compute returned at least one gem object, with the
            // suffix plain_band_gems and the "CHANNEL" token.
            if (gemObjects != null && gemObjects.Length > 0)
                partsBuilder.Gems("plain_band_gems", null, gemObjects, "CHANNEL", null);
            DA.SetDataList(OutParts, partsBuilder.Parts);
        }

        // ==================== DICT OVERRIDES (the sections on top of the record) ========

        /// <summary>Overrides the section's values onto the band's profile (only the
        /// values it carries change).</summary>
        private void ApplyProfileDict(Dictionary<string, object> dict, WeddingProfile profile)
        {
            // Nothing changes when either the section or the band's profile is null.
            if (dict == null || profile == null) return;
            // Keys are matched exactly with the dictionary's own comparer. A value that cannot be
            // converted throws, and the exception leaves SolveInstance.
            if (dict.ContainsKey("width")) profile.Width = Convert.ToDouble(dict["width"]);
            if (dict.ContainsKey("height")) profile.Height = Convert.ToDouble(dict["height"]);
            // A value under "asset" that is not an Asset sets the profile asset to null rather
            // than leaving it unchanged.
            if (dict.ContainsKey("asset")) profile.Profile = dict["asset"] as Asset;
        }

        /// <summary>Overrides the section's values onto the band's gems (only the
        /// values it carries change).</summary>
        private void ApplyGemsDict(Dictionary<string, object> dict, WeddingGems gems)
        {
            // Same null rule as ApplyProfileDict: a missing section or missing gems object is a
            // no-op.
            if (dict == null || gems == null) return;
            if (dict.ContainsKey("enable")) gems.Enable = Convert.ToBoolean(dict["enable"]);
            // Enum names are parsed case-insensitively from the value's string form; a name
            // outside the enum makes Enum.Parse throw.
            if (dict.ContainsKey("distribution")) gems.Distribution = (WeddingRingGemsDistribution)Enum.Parse(typeof(WeddingRingGemsDistribution), Convert.ToString(dict["distribution"]), true);
            if (dict.ContainsKey("customDistance")) gems.CustomDistance = (WeddingRingGemsCustomDistance)Enum.Parse(typeof(WeddingRingGemsCustomDistance), Convert.ToString(dict["customDistance"]), true);
            if (dict.ContainsKey("shape")) gems.Shape = (WeddingRingGemsShape)Enum.Parse(typeof(WeddingRingGemsShape), Convert.ToString(dict["shape"]), true);
            // Convert.ToInt32 rounds a floating value to the nearest even integer, so 4.5 becomes
            // 4 and 5.5 becomes 6.
            if (dict.ContainsKey("numberOfGems")) gems.NumberOfGems = Convert.ToInt32(dict["numberOfGems"]);
            if (dict.ContainsKey("gemSize")) gems.GemSize = Convert.ToDouble(dict["gemSize"]);
            if (dict.ContainsKey("minDistance")) gems.MinDistance = Convert.ToDouble(dict["minDistance"]);
            if (dict.ContainsKey("vertical")) gems.Vertical = Convert.ToDouble(dict["vertical"]);
            if (dict.ContainsKey("innerWidth")) gems.InnerWidth = Convert.ToDouble(dict["innerWidth"]);
            if (dict.ContainsKey("innerHeight")) gems.InnerHeight = Convert.ToDouble(dict["innerHeight"]);
            if (dict.ContainsKey("gemInside")) gems.GemInside = Convert.ToDouble(dict["gemInside"]);
            if (dict.ContainsKey("prongHeight")) gems.ProngHeight = Convert.ToDouble(dict["prongHeight"]);
            if (dict.ContainsKey("extensionManufacturing")) gems.ExtensionManufacturing = Convert.ToDouble(dict["extensionManufacturing"]);
            if (dict.ContainsKey("prongMoveInZ")) gems.ProngMoveInZ = Convert.ToDouble(dict["prongMoveInZ"]);
            if (dict.ContainsKey("prongDiameter")) gems.ProngDiameter = Convert.ToDouble(dict["prongDiameter"]);
            // Booleans go through Convert.ToBoolean, which accepts a bool, a number (non-zero is
            // true) or the strings "true" and "false".
            if (dict.ContainsKey("prongAutomaticDiameter")) gems.ProngAutomaticDiameter = Convert.ToBoolean(dict["prongAutomaticDiameter"]);
            if (dict.ContainsKey("prongType")) gems.ProngType = (ProngTypeEnum)Enum.Parse(typeof(ProngTypeEnum), Convert.ToString(dict["prongType"]), true);
            if (dict.ContainsKey("enableScallopRemoveChannel")) gems.EnableScallopRemoveChannel = Convert.ToBoolean(dict["enableScallopRemoveChannel"]);
            if (dict.ContainsKey("booleanCutters")) gems.BooleanCutters = Convert.ToBoolean(dict["booleanCutters"]);
        }

        // ==================== HELPER METHODS ====================

        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            // Null entries are skipped, so the wrapped list can be shorter than the gem array.
            var result = new List<GH_GemObject>();
            if (gemObjects == null) return result;
            foreach (var gem in gemObjects)
            {
                if (gem != null) result.Add(new GH_GemObject(gem));
            }
            return result;
        }

        /// <summary>
        /// Each gem has its own try block, so one failing mesh drops only that gem's mesh. A null
        /// entry also ends up in the catch as a warning.
        /// </summary>
        private List<Mesh> GetGemMeshes(GemObject[] gemObjects)
        {
            var meshes = new List<Mesh>();
            if (gemObjects == null) return meshes;
            foreach (var gemObj in gemObjects)
            {
                try
                {
                    var mesh = gemObj.GetMesh();
                    if (mesh != null) meshes.Add(mesh);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + ex.Message);
                }
            }
            return meshes;
        }



        // ==================== UI PROPERTIES ====================
        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// The icon is shared from the project resources under the wedding-shank name.
        /// </summary>
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.SHANK_WEDDING;
        /// <summary>
        /// Grasshopper identifies saved instances of this component by this Guid, so changing it
        /// breaks existing definitions that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B3D1F4A5-8C72-4E1B-A9F0-1DE234567890");
    }

}
