/*
 * Builds a pair of wedding rings from optional pins plus a JSON record or model, computes their
 * geometry, and outputs breps, gems, meshes, serialized forms and parts. SolveInstance reads
 * either a record with ring1_ or ring2_ keys, or a whole WeddingRings JSON model. It resolves each
 * ring's diameter and metal, taking the wired pin first and the record second. It also builds four
 * section dictionaries, which ApplyProfileDict and ApplyGemsDict then write onto the model. A
 * WeddingRingsObject on the world XY plane computes both rings in one call, and the per-ring
 * results go to the outputs and to PartsBuilder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Wedding
{
    public class WeddingComponent : GH_Component
    {
        /// <summary>
        /// Input indices follow the order in RegisterInputParams. SolveInstance relies on them
        /// matching, and so does ReadDiameter, which also looks up Params.Input by index.
        /// </summary>
        private const int InDiameter1 = 0;
        private const int InDiameter2 = 1;
        private const int InProfile1 = 2;
        private const int InGems1 = 3;
        private const int InProfile2 = 4;
        private const int InGems2 = 5;
        private const int InComputationMode = 6;
        private const int InJson = 7;
        private const int InMaterial1 = 8;
        private const int InMaterial2 = 9;
        private const int InPartId = 10;

        /// <summary>
        /// Output indices, in the order RegisterOutputParams adds the outputs.
        /// </summary>
        private const int OutBreps1 = 0;
        private const int OutGems1 = 1;
        private const int OutMeshes1 = 2;
        private const int OutBreps2 = 3;
        private const int OutGems2 = 4;
        private const int OutMeshes2 = 5;
        private const int OutFingerSizeTop = 6;
        private const int OutDictionary = 7;
        private const int OutJson = 8;
        private const int OutSemantic = 9;
        private const int OutScheme = 10;
        private const int OutParts = 11;

        public WeddingComponent()
            : base("Wedding", "Wedding", "Creates a pair of wedding rings with optional parameters", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring 1 Diameter", "Dia1", "Finger size diameter for ring 1 (the Diameter 1 output of the reader). Not wired: the ring1_diameter of the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ring 2 Diameter", "Dia2", "Finger size diameter for ring 2 (the Diameter 2 output of the reader). Not wired: the ring2_diameter of the JSON input.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Ring 1 Profile", "Ring 1 Profile", "Profile parameters for ring 1 (a Wedding - Profile). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Ring 1 Gems", "Ring 1 Gems", "Gems parameters for ring 1 (a Wedding - Gems). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Ring 2 Profile", "Ring 2 Profile", "Profile parameters for ring 2 (a Wedding - Profile). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Ring 2 Gems", "Ring 2 Gems", "Gems parameters for ring 2 (a Wedding - Gems). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON", "The wedding rings record of the design: wire the JSON output of the Wedding Reader. It sets the profile and gems of both rings (ring1_ / ring2_ keys); the section inputs (Ring 1 / Ring 2 Profile and Gems) then change only the values they carry. The JSON of a whole WeddingRings model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material 1", "Material 1", "Metal of ring 1 (the Material 1 output of the reader: GOLD_WHITE_18, PLATINUM...). Not wired: the ring1_material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material 2", "Material 2", "Metal of ring 2 (the Material 2 output of the reader: GOLD_WHITE_18, PLATINUM...). Not wired: the ring2_material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example wedding.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (wedding.main is used).",
                GH_ParamAccess.item);

            // InPartId is the last index, so this loop marks all eleven inputs optional. An input
            // added after it would need this bound moved.
            for (var i = 0; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps Ring 1", "Breps1", "Ring 1 Brep geometry", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems Ring 1", "Gems1", "Ring 1 gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes Ring 1", "Meshes1", "Ring 1 gem meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Breps Ring 2", "Breps2", "Ring 2 Brep geometry", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems Ring 2", "Gems2", "Ring 2 gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes Ring 2", "Meshes2", "Ring 2 gem meshes", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Finger Size Top", "Finger size top", "Top of the ring 1 finger size circle (0, 0, diameter / 2)", GH_ParamAccess.item);
            pManager.AddGenericParameter("Dictionary", "Dict", "The WeddingRings model as built, as a dictionary (model keys)", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The wedding rings record as built: every value of both rings, with the same keys as the JSON input (ring1_..., ring2_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the wedding rings", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a wedding rings record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (wedding.side) the keys move under it.",
                GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of the pair for Capsule Output: each ring in its metal (<path>.ring1, <path>.ring2) and its gems (<path>.ring1_gems, <path>.ring2_gems).", GH_ParamAccess.list);
        }

        /// <summary>
        /// Any early return below leaves the geometry outputs unset for this solution.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license nothing is output, not even the Scheme.
            if (!ArtisanLicense.Require(this))
                return;

            string partId = null;
            DA.GetData(InPartId, ref partId);

            // Set before the JSON is read, so the Scheme still shows when the record or model
            // handling below stops the solution.
            DA.SetData(OutScheme, RecordInput.Scheme(WeddingSchemes.Full(), "wedding", partId));

            // RecordInput.Read is given the ring1_ prefix. A false return ends the solution.
            // Otherwise record holds the parsed record or null, and jsonInput holds the raw text
            // for the model parse below.
            if (!RecordInput.Read(this, DA, InJson, "ring1_", out var record, out var jsonInput))
                return;

            // A record that carries only ring2_ keys is still a record, not a whole model.
            if (record == null && jsonInput != null)
            {
                try
                {
                    // Clearing jsonInput keeps the same text from also being deserialized as a
                    // WeddingRings model further down.
                    if (JToken.Parse(jsonInput) is JObject recordJson && RecordInput.IsRecord(recordJson, "ring2_"))
                    {
                        record = recordJson;
                        jsonInput = null;
                    }
                }
                catch
                {
                    // Not a record: left to the model parse below.
                }
            }

            // Both rings share this default profile asset when the model is built from scratch.
            var assetRing = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

            // Finger sizes start with only a region. They get a diameter, circumference and size
            // text only when ReadDiameter finds a value, and only then do they replace a JSON
            // model's finger size.
            var fs1 = new FingerSize { RegionId = "CUSTOM" };
            var fs2 = new FingerSize { RegionId = "CUSTOM" };
            // 20 stays as the diameter when neither the pin nor the record gives one, and it still
            // feeds the Finger size top output.
            var diameter = 20.0;
            var diameter2 = 20.0;

            var hasDiameter1 = ReadDiameter(DA, InDiameter1, record, "ring1_diameter", ref diameter);
            if (hasDiameter1)
            {
                fs1.Diameter = diameter;
                // Length is the circumference: a diameter of 18 gives 18 × π ≈ 56.55.
                fs1.Length = diameter * Math.PI;
                fs1.Size = diameter.ToString();
            }
            var hasDiameter2 = ReadDiameter(DA, InDiameter2, record, "ring2_diameter", ref diameter2);
            if (hasDiameter2)
            {
                fs2.Diameter = diameter2;
                fs2.Length = diameter2 * Math.PI;
                fs2.Size = diameter2.ToString();
            }

            Dictionary<string, object> profileDict1 = null, profileDict2 = null;
            Dictionary<string, object> gemsDict1 = null, gemsDict2 = null;
            GH_ObjectWrapper wrapper = null;
            // wrapper is reset before each read so a pin that yields nothing cannot carry over the
            // previous pin's value. A value that is not a Dictionary<string, object> becomes null,
            // the same as an unwired pin.
            if (DA.GetData(InProfile1, ref wrapper))
                profileDict1 = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InGems1, ref wrapper))
                gemsDict1 = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InProfile2, ref wrapper))
                profileDict2 = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InGems2, ref wrapper))
                gemsDict2 = wrapper.Value as Dictionary<string, object>;

            // With a record, each section dictionary is rebuilt from it by the matching reader
            // section: 0 and 1 are ring 1 profile and gems, 2 and 3 are ring 2. The pin's
            // dictionary is passed as the second argument of RecordInput.Over.
            if (record != null)
            {
                var built = WeddingReaderComponent.Sections;
                profileDict1 = RecordInput.Over(built[0].Build(record, this) as Dictionary<string, object>, profileDict1);
                gemsDict1 = RecordInput.Over(built[1].Build(record, this) as Dictionary<string, object>, gemsDict1);
                profileDict2 = RecordInput.Over(built[2].Build(record, this) as Dictionary<string, object>, profileDict2);
                gemsDict2 = RecordInput.Over(built[3].Build(record, this) as Dictionary<string, object>, gemsDict2);
            }

            WeddingRings weddingRings = null;
            // This runs only when no record took the text. A parse error stops the solution with
            // an error message.
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    weddingRings = JsonConvert.DeserializeObject<WeddingRings>(jsonInput);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Material wins in order; the record may not talk about it at all (a side of a pair alone).
            var metal1 = ReadMetal(DA, InMaterial1, record, "ring1_material");
            var metal2 = ReadMetal(DA, InMaterial2, record, "ring2_material");
            // GOLD_WHITE_18 is the fallback when neither the pin nor the record names a metal.
            var material1 = metal1 ?? Metal.GOLD_WHITE_18;
            var material2 = metal2 ?? Metal.GOLD_WHITE_18;

            // Without a JSON model the pair is built from the default asset, the two metals and
            // the two finger sizes. The region is taken from ring 1's finger size.
            if (weddingRings == null)
            {
                weddingRings = new WeddingRings
                {
                    WeddingRing1 = new WeddingRing(assetRing, material1, fs1),
                    WeddingRing2 = new WeddingRing(assetRing, material2, fs2),
                    Region = fs1.RegionId
                };
            }
            else
            {
                // A finger size replaces the model's only when a pin or the record gave its
                // diameter.
                if (hasDiameter1) weddingRings.WeddingRing1.FingerSize = fs1;
                if (hasDiameter2) weddingRings.WeddingRing2.FingerSize = fs2;
                // When no pin or record named a metal, material1 takes the model's metal instead,
                // so the parts below are labeled with the metal the ring is built in.
                if (metal1.HasValue) weddingRings.WeddingRing1.Metal = material1;
                else material1 = weddingRings.WeddingRing1.Metal;
                if (metal2.HasValue) weddingRings.WeddingRing2.Metal = material2;
                else material2 = weddingRings.WeddingRing2.Metal;
            }

            // Section values are applied after the model is settled, so they override both a JSON
            // model and a freshly built one.
            ApplyProfileDict(profileDict1, weddingRings.WeddingRing1.Profile);
            ApplyGemsDict(gemsDict1, weddingRings.WeddingRing1.Gems);
            ApplyProfileDict(profileDict2, weddingRings.WeddingRing2.Profile);
            ApplyGemsDict(gemsDict2, weddingRings.WeddingRing2.Gems);

            var computationModeStr = "RENDER";
            DA.GetData(InComputationMode, ref computationModeStr);
            // The text is trimmed and matched ignoring case, so " manufacturing " selects
            // MANUFACTURING. Anything unrecognized, or null, falls back to RENDER.
            if (!Enum.TryParse(computationModeStr?.Trim(), true, out ComputationMode computationMode))
                computationMode = ComputationMode.RENDER;

            var weddingObj = new WeddingRingsObject(weddingRings, Plane.WorldXY);

            Brep brep1 = null, brep2 = null;
            Curve[] metalEdgeCurves1 = null, metalEdgeCurves2 = null;
            Brep[] metalInnerBreps1 = null, metalInnerBreps2 = null;
            GemObject[] gemObjects1 = null, gemObjects2 = null;
            // One call computes both rings. Each ring's outer brep, edge curves, inner breps and
            // gem objects come back through the ref arguments; the edge curves are not output.
            var success = weddingObj.Compute(computationMode,
                ref brep1, ref metalEdgeCurves1, ref metalInnerBreps1, ref gemObjects1,
                ref brep2, ref metalEdgeCurves2, ref metalInnerBreps2, ref gemObjects2);

            if (!success)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute wedding rings geometry.");
                return;
            }

            // Each ring's list holds the main brep first, then its inner breps. Null results are
            // skipped, so a list may be empty.
            var breps1 = new List<Brep>();
            if (brep1 != null) breps1.Add(brep1);
            if (metalInnerBreps1 != null) breps1.AddRange(metalInnerBreps1);

            var breps2 = new List<Brep>();
            if (brep2 != null) breps2.Add(brep2);
            if (metalInnerBreps2 != null) breps2.AddRange(metalInnerBreps2);

            // Mesh lists may be shorter than the gem lists, because a gem whose mesh is null or
            // throws is left out.
            var meshes1 = GetGemMeshes(gemObjects1);
            var meshes2 = GetGemMeshes(gemObjects2);

            DA.SetDataList(OutBreps1, breps1);
            DA.SetDataList(OutGems1, WrapGems(gemObjects1));
            DA.SetDataList(OutMeshes1, meshes1);
            DA.SetDataList(OutBreps2, breps2);
            DA.SetDataList(OutGems2, WrapGems(gemObjects2));
            DA.SetDataList(OutMeshes2, meshes2);

            // Uses ring 1's resolved diameter: 18 gives (0, 0, 9). With no diameter from anywhere,
            // the default 20 gives (0, 0, 10).
            var fingerSizeTop = new Point3d(0, 0, diameter / 2);
            DA.SetData(OutFingerSizeTop, fingerSizeTop);

            // Dictionary and JSON come from two serializers of the same model. Dictionary uses the
            // model keys, and JSON uses the ring1_/ring2_ backend keys.
            var dictionary = WeddingRingsSerializer.ToDictionary(weddingRings);
            DA.SetData(OutDictionary, new GH_ObjectWrapper(dictionary));

            var semantic = Semantics.GetSemantics(weddingRings);
            DA.SetData(OutSemantic, semantic);

            var backendDictionary = WeddingRingsBackendSerializer.ToDictionary(weddingRings);
            DA.SetData(OutJson, new GH_ParamsDictionary(backendDictionary));

            // Each ring gets its own builder so its parts carry its own metal. The backend
            // dictionary goes only with ring 1's metal part, and ring 2's parts are appended after
            // ring 1's.
            var builder1 = new PartsBuilder(this, partId, "wedding.main", material1.ToString());
            builder1.Metal("ring1", null, breps1, backendDictionary);
            builder1.Gems("ring1_gems", null, gemObjects1, "CHANNEL", null);
            var builder2 = new PartsBuilder(this, partId, "wedding.main", material2.ToString());
            builder2.Metal("ring2", null, breps2, null);
            builder2.Gems("ring2_gems", null, gemObjects2, "CHANNEL", null);
            builder1.Parts.AddRange(builder2.Parts);
            DA.SetDataList(OutParts, builder1.Parts);
        }

        // Metal of a ring: the pin first, else the record, else nothing.
        private Metal? ReadMetal(IGH_DataAccess DA, int index, JObject record, string recordKey)
        {
            var material = "";
            // An unwired pin, a failed read or blank text falls through to the record key. A null
            // record then gives null.
            if (!DA.GetData(index, ref material) || string.IsNullOrWhiteSpace(material))
                material = record?.Value<string>(recordKey);

            // The text is trimmed, spaces become underscores and it is uppercased before a
            // case-insensitive parse, so "gold white 18" becomes GOLD_WHITE_18. A name Metal lacks
            // yields null rather than an error.
            return string.IsNullOrWhiteSpace(material)
                   || !Enum.TryParse(material.Trim().Replace(" ", "_").ToUpperInvariant(), true, out Metal parsed)
                   ? null
                   : parsed;
        }

        // Finger size of a ring: the pin (number) first, else the record, else nothing (keeps the pin default).
        private bool ReadDiameter(IGH_DataAccess DA, int index, JObject record, string recordKey, ref double diameter)
        {
            // GetData writes the pin's value into diameter even when the pin is unwired, so a
            // local value set on the pin stays in diameter when this returns false. Only a wired
            // source counts as given.
            if (DA.GetData(index, ref diameter) && Params.Input[index].SourceCount > 0)
                return true;

            if (record?[recordKey] is JValue value && value.Type != JTokenType.Null)
            {
                diameter = Convert.ToDouble(value.Value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loading goes through ReaderIO.Read, which is handed base.Read to call.
        /// </summary>
        public override bool Read(GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        // Settings on top of the assets: absent ones are not touched (section input = the defaults of the model).
        private void ApplyProfileDict(Dictionary<string, object> dict, WeddingProfile profile)
        {
            // A null argument makes this a no-op. Only keys present in dict touch the profile.
            if (dict == null || profile == null)
                return;

            if (dict.ContainsKey("width")) profile.Width = Convert.ToDouble(dict["width"]);
            if (dict.ContainsKey("height")) profile.Height = Convert.ToDouble(dict["height"]);
            // A value that is not an Asset sets Profile to null rather than leaving it unchanged.
            if (dict.ContainsKey("asset")) profile.Profile = dict["asset"] as Asset;
        }

        private void ApplyGemsDict(Dictionary<string, object> dict, WeddingGems gems)
        {
            if (dict == null || gems == null)
                return;

            // Only keys the dictionary carries are written. The key names match those
            // WeddingGemsComponent emits.
            if (dict.ContainsKey("enable")) gems.Enable = Convert.ToBoolean(dict["enable"]);
            // Enum names are parsed ignoring case, so "full" sets Full. Enum.Parse throws on a
            // name the enum lacks, and that exception propagates out of SolveInstance.
            if (dict.ContainsKey("distribution")) gems.Distribution = (WeddingRingGemsDistribution)Enum.Parse(typeof(WeddingRingGemsDistribution), Convert.ToString(dict["distribution"]), true);
            if (dict.ContainsKey("customDistance")) gems.CustomDistance = (WeddingRingGemsCustomDistance)Enum.Parse(typeof(WeddingRingGemsCustomDistance), Convert.ToString(dict["customDistance"]), true);
            if (dict.ContainsKey("shape")) gems.Shape = (WeddingRingGemsShape)Enum.Parse(typeof(WeddingRingGemsShape), Convert.ToString(dict["shape"]), true);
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
            if (dict.ContainsKey("prongAutomaticDiameter")) gems.ProngAutomaticDiameter = Convert.ToBoolean(dict["prongAutomaticDiameter"]);
            if (dict.ContainsKey("prongType")) gems.ProngType = (ProngTypeEnum)Enum.Parse(typeof(ProngTypeEnum), Convert.ToString(dict["prongType"]), true);
        }

        /// <summary>
        /// Null entries are dropped, so positions in the result need not line up with gemObjects.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var list = new List<GH_GemObject>();
            if (gemObjects == null)
                return list;
            foreach (var g in gemObjects)
            {
                if (g != null)
                    list.Add(new GH_GemObject(g));
            }
            return list;
        }

        private List<Mesh> GetGemMeshes(GemObject[] gemObjects)
        {
            var list = new List<Mesh>();
            if (gemObjects == null)
                return list;
            foreach (var g in gemObjects)
            {
                // A gem whose mesh call throws, including a null entry, adds a warning and is
                // skipped so the remaining gems still mesh.
                try
                {
                    var m = g.GetMesh();
                    if (m != null)
                        list.Add(m);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + ex.Message);
                }
            }
            return list;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Resources.SHANK_WEDDING;

        /// <summary>
        /// The GUID identifies the component in saved Grasshopper definitions, so it has to stay
        /// the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3ED0F493-7C90-4C9F-9EE1-D28A1C1A101D");
    }
}
