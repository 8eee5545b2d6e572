/*
 * Builds a cluster setting around one centre gem and turns it into geometry and records. The base
 * model comes from a whole Cluster model in the JSON input, or from defaults. Section dictionaries
 * come from the JSON record, with any wired section inputs laid over them. Their values are then
 * written key by key onto the model, and ClusterObject computes breps and gems in the gem's plane.
 * The outputs are the metal, the gems and their meshes, the merged record, a text description, a
 * field scheme and Capsule Output parts, with the centre-stone prongs split from the rest of the
 * metal. The scheme is set before the gem is read, so it is present even when the solve stops
 * early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using GH_IO.Serialization;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using System.Drawing;
using Newtonsoft.Json;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    /// <summary>
    /// Grasshopper component whose whole behaviour lives in SolveInstance, with parameter slots
    /// addressed through the index constants below.
    /// </summary>
    public class ArtisanClusterComponent : GH_Component
    {
        /// <summary>
        /// Input slot indices; they must follow the order of the registration calls in
        /// RegisterInputParams, and InGems through InPartId must stay contiguous and last for the
        /// Optional loop.
        /// </summary>
        private const int InGem = 0;
        private const int InGems = 1;
        private const int InProngs = 2;
        private const int InMainGemRail = 3;
        private const int InCenterProngs = 4;
        private const int InComputationMode = 5;
        private const int InJson = 6;
        private const int InMaterial = 7;
        private const int InPartId = 8;

        /// <summary>
        /// Output slot indices; they must match the order of registration in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutJson = 3;
        private const int OutSemantic = 4;
        private const int OutScheme = 5;
        private const int OutParts = 6;

        /// <summary>
        /// Name, nickname, description, then tab "Diamonds" and panel "Gemsets".
        /// </summary>
        public ArtisanClusterComponent()
            : base("Cluster",
                "Cluster",
                "Creates a cluster from a GemObject",
                "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem",
                "Gem object to create the cluster for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems",
                "Cluster gem parameters (a Cluster - Gems Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs",
                "Cluster prongs parameters (a Cluster - Prongs Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Main Gem Rail", "Main Gem Rail",
                "Cluster main gem rail parameters (a Cluster - Main Gem Rail Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Center Prongs", "Center Prongs",
                "The centre stone's own prongs (a Cluster - Center Prongs Params), off unless enabled. They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            // List access so that a record and a whole model can be wired together into the same
            // input.
            pManager.AddGenericParameter("JSON", "JSON",
                "The cluster record of the design: wire the JSON output of the Cluster Reader. It sets the gems, the prongs, the main gem rail and the centre prongs; the section inputs then change only the values they carry. The JSON of a whole Cluster model is also accepted, alone or wired together with the record: the model is the base and the record goes on top.",
                GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).",
                GH_ParamAccess.item);
            // Only the Gem input stays required; every slot from InGems to InPartId is optional.
            for (int i = InGems; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the cluster (the centre-stone prongs included)", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Gems Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The cluster record as built: every value of the cluster, with the same keys as the JSON input (cluster_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the cluster", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a cluster record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.",
                GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this cluster for Capsule Output: the metal (<path>), the gems (<path>.cluster_gems) and the centre-stone prongs (<path>.cluster_prongs_int).",
                GH_ParamAccess.list);
        }

        /// <summary>
        /// The order of steps matters: scheme, gem, section inputs, JSON base and record,
        /// key-by-key assignment, compute, then outputs. A later layer overwrites only the keys it
        /// carries.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a licence nothing is set, not even the scheme.
            if (!ArtisanLicense.Require(this)) return;
            // The scheme first: it does not depend on the gem, so it still comes out when there is none yet.
            string partId = null;
            // partId stays null when unwired; both Scheme and PartsBuilder receive it as is.
            DA.GetData(InPartId, ref partId);
            DA.SetData(OutScheme,
                RecordInput.Scheme(
                    GemsetSchemes.ForType(GemsetType.Cluster),
                    "gemset", partId));
            GH_GemObject ghGem = null;
            // No gem wired: only the scheme output is filled and the rest stay empty.
            if (!DA.GetData(InGem, ref ghGem)) return;
            GemObject gem = ghGem?.Value;
            // A wired item with a null Value is an error rather than a silent skip.
            if (gem == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            Dictionary<string, object> gemsDictionary = null;
            Dictionary<string, object> prongsDictionary = null;
            Dictionary<string, object> mainGemRailDictionary = null;
            Dictionary<string, object> centerProngsDictionary = null;
            GH_ObjectWrapper wrapper = null;
            // The "as" cast turns anything that is not a Dictionary<string, object> into null,
            // which simply leaves that section unchanged.
            if (DA.GetData(InGems, ref wrapper))
                gemsDictionary = wrapper?.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InProngs, ref wrapper))
                prongsDictionary = wrapper?.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InMainGemRail, ref wrapper))
                mainGemRailDictionary = wrapper?.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InCenterProngs, ref wrapper))
                centerProngsDictionary = wrapper?.Value as Dictionary<string, object>;

            // The "cluster_" prefix selects the record keys; recordJson feeds the section
            // connectors below and jsonString, when present, is the whole model. A false return
            // ends the solve.
            if (!RecordInput.Read(this, DA, InJson, "cluster_", out JObject recordJson, out string jsonString)) return;
            ShapesKernel.Models.Cluster cluster = null;
            if (jsonString != null)
            {
                try
                {
                    // A parse failure stops the solve with an error; a successful parse that
                    // yields null falls through to the default model.
                    cluster = JsonConvert.DeserializeObject<ShapesKernel.Models.Cluster>(jsonString);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }
            // With no model JSON, the model starts from the Cluster defaults.
            cluster ??= new ShapesKernel.Models.Cluster();

            // A JSON record: in this mode it sets the child dictionaries too, the section inputs go on top.
            if (recordJson != null)
            {
                gemsDictionary = RecordInput.Over(ClusterGemsReaderComponent.BuildConnector(recordJson, this), gemsDictionary);
                prongsDictionary = RecordInput.Over(ClusterProngsReaderComponent.BuildConnector(recordJson, this), prongsDictionary);
                mainGemRailDictionary = RecordInput.Over(ClusterGemRailReaderComponent.BuildConnector(recordJson, this), mainGemRailDictionary);
                // The centre prongs go through the generic Connector<T> of the params reader
                // rather than a BuildConnector of their own.
                centerProngsDictionary = RecordInput.Over(Shanks.ParamsDictionaryReaderComponent
                    .Connector<ClusterCenterProngsReaderComponent>(recordJson, this), centerProngsDictionary);
            }

            // The wired gem is handed to the model on every run, after any model JSON has been
            // read.
            cluster.SetGem(gem.Gem);

            // Keys are exact, case-sensitive camelCase names, and an absent key keeps the current
            // value. This section also fills GemsRail (diameter1 to threadDiameter2), not only the
            // small gems.
            if (gemsDictionary != null)
            {
                if (gemsDictionary.ContainsKey("gemSize")) cluster.Gems.GemSize = Convert.ToDouble(gemsDictionary["gemSize"]);
                if (gemsDictionary.ContainsKey("minDistance")) cluster.Gems.MinDistance = Convert.ToDouble(gemsDictionary["minDistance"]);
                if (gemsDictionary.ContainsKey("distanceToGem")) cluster.Gems.DistanceToGem = Convert.ToDouble(gemsDictionary["distanceToGem"]);
                if (gemsDictionary.ContainsKey("zPosition")) cluster.Gems.ZPosition = Convert.ToDouble(gemsDictionary["zPosition"]);
                if (gemsDictionary.ContainsKey("rotation")) cluster.Gems.Rotation = Convert.ToDouble(gemsDictionary["rotation"]);
                if (gemsDictionary.ContainsKey("filletFactor")) cluster.Gems.FilletFactor = Convert.ToDouble(gemsDictionary["filletFactor"]);
                if (gemsDictionary.ContainsKey("diameter1")) cluster.GemsRail.Diameter1 = Convert.ToDouble(gemsDictionary["diameter1"]);
                if (gemsDictionary.ContainsKey("moveInZ1")) cluster.GemsRail.MoveInZ1 = Convert.ToDouble(gemsDictionary["moveInZ1"]);
                if (gemsDictionary.ContainsKey("threadDiameter1")) cluster.GemsRail.ThreadDiameter1 = Convert.ToDouble(gemsDictionary["threadDiameter1"]);
                if (gemsDictionary.ContainsKey("enable2")) cluster.GemsRail.Enable2 = Convert.ToBoolean(gemsDictionary["enable2"]);
                if (gemsDictionary.ContainsKey("diameter2")) cluster.GemsRail.Diameter2 = Convert.ToDouble(gemsDictionary["diameter2"]);
                if (gemsDictionary.ContainsKey("moveInZ2")) cluster.GemsRail.MoveInZ2 = Convert.ToDouble(gemsDictionary["moveInZ2"]);
                if (gemsDictionary.ContainsKey("threadDiameter2")) cluster.GemsRail.ThreadDiameter2 = Convert.ToDouble(gemsDictionary["threadDiameter2"]);
            }

            if (prongsDictionary != null)
            {
                // Convert.ToInt32 rounds a double to the nearest even integer on a tie: 2.5 gives
                // 2 and 3.5 gives 4. Some keys are shorter than their properties, for example
                // "intGemsExtension" sets IntGemsExtensionForManufacturing.
                if (prongsDictionary.ContainsKey("number")) cluster.Prongs.Number = Convert.ToInt32(prongsDictionary["number"]);
                if (prongsDictionary.ContainsKey("prongsType")) cluster.Prongs.ProngsType = prongsDictionary["prongsType"].ToString();
                if (prongsDictionary.ContainsKey("intDiameter")) cluster.Prongs.IntDiameter = Convert.ToDouble(prongsDictionary["intDiameter"]);
                if (prongsDictionary.ContainsKey("intDistance")) cluster.Prongs.IntDistance = Convert.ToDouble(prongsDictionary["intDistance"]);
                if (prongsDictionary.ContainsKey("intHeightOverGirdle")) cluster.Prongs.IntHeightOverGirdle = Convert.ToDouble(prongsDictionary["intHeightOverGirdle"]);
                if (prongsDictionary.ContainsKey("intHeightUnderGirdle")) cluster.Prongs.IntHeightUnderGirdle = Convert.ToDouble(prongsDictionary["intHeightUnderGirdle"]);
                if (prongsDictionary.ContainsKey("intMoveInZ")) cluster.Prongs.IntMoveInZ = Convert.ToDouble(prongsDictionary["intMoveInZ"]);
                if (prongsDictionary.ContainsKey("intGemsExtension")) cluster.Prongs.IntGemsExtensionForManufacturing = Convert.ToDouble(prongsDictionary["intGemsExtension"]);
                if (prongsDictionary.ContainsKey("extDiameter")) cluster.Prongs.ExtDiameter = Convert.ToDouble(prongsDictionary["extDiameter"]);
                if (prongsDictionary.ContainsKey("extDistance")) cluster.Prongs.ExtDistance = Convert.ToDouble(prongsDictionary["extDistance"]);
                if (prongsDictionary.ContainsKey("extHeightOverGirdle")) cluster.Prongs.ExtHeightOverGirdle = Convert.ToDouble(prongsDictionary["extHeightOverGirdle"]);
                if (prongsDictionary.ContainsKey("extMoveInZ")) cluster.Prongs.ExtMoveInZ = Convert.ToDouble(prongsDictionary["extMoveInZ"]);
                if (prongsDictionary.ContainsKey("extGemsExtension")) cluster.Prongs.ExtGemsExtensionForManufacturing = Convert.ToDouble(prongsDictionary["extGemsExtension"]);
                if (prongsDictionary.ContainsKey("centralDiameter")) cluster.Prongs.CentralDiameter = Convert.ToDouble(prongsDictionary["centralDiameter"]);
                if (prongsDictionary.ContainsKey("centralGemInside")) cluster.Prongs.CentralGemInside = Convert.ToDouble(prongsDictionary["centralGemInside"]);
                if (prongsDictionary.ContainsKey("centralHeightOverGirdle")) cluster.Prongs.CentralHeightOverGirdle = Convert.ToDouble(prongsDictionary["centralHeightOverGirdle"]);
                if (prongsDictionary.ContainsKey("centralMoveInZ")) cluster.Prongs.CentralMoveInZ = Convert.ToDouble(prongsDictionary["centralMoveInZ"]);
                if (prongsDictionary.ContainsKey("centralGemsExtension")) cluster.Prongs.CentralGemsExtensionForManufacturing = Convert.ToDouble(prongsDictionary["centralGemsExtension"]);
            }

            // The main gem rail section fills GemBase; its "rotation" key is separate from the
            // gems section's "rotation".
            if (mainGemRailDictionary != null)
            {
                if (mainGemRailDictionary.ContainsKey("enable")) cluster.GemBase.Enable = Convert.ToBoolean(mainGemRailDictionary["enable"]);
                if (mainGemRailDictionary.ContainsKey("width")) cluster.GemBase.Width = Convert.ToDouble(mainGemRailDictionary["width"]);
                if (mainGemRailDictionary.ContainsKey("height")) cluster.GemBase.Height = Convert.ToDouble(mainGemRailDictionary["height"]);
                if (mainGemRailDictionary.ContainsKey("rotation")) cluster.GemBase.Rotation = Convert.ToDouble(mainGemRailDictionary["rotation"]);
                if (mainGemRailDictionary.ContainsKey("threadDiameter")) cluster.GemBase.ThreadDiameter = Convert.ToDouble(mainGemRailDictionary["threadDiameter"]);
                if (mainGemRailDictionary.ContainsKey("moveInZ")) cluster.GemBase.MoveInZ = Convert.ToDouble(mainGemRailDictionary["moveInZ"]);
                if (mainGemRailDictionary.ContainsKey("railInsideGemPercentage")) cluster.GemBase.RailInsideGemPercentage = Convert.ToDouble(mainGemRailDictionary["railInsideGemPercentage"]);
                if (mainGemRailDictionary.ContainsKey("bendHeight")) cluster.GemBase.BendHeight = Convert.ToDouble(mainGemRailDictionary["bendHeight"]);
                if (mainGemRailDictionary.ContainsKey("bendRotation")) cluster.GemBase.BendRotation = Convert.ToDouble(mainGemRailDictionary["bendRotation"]);
            }

            // The centre stone's own prongs: off unless enabled (CenterProngsEnabled), set or cleared
            // straight off the dictionary. A partial dictionary only changes the values it carries.
            if (centerProngsDictionary != null)
            {
                // A centre-prongs object is created on first use, so a partial dictionary still
                // has something to write into.
                cluster.CenterProngs ??= new HaloProngsParameters();
                // The copy lets "enable" be removed before Apply without changing the caller's
                // dictionary, which may be a wired input's value.
                var centerSection = new Dictionary<string, object>(centerProngsDictionary);
                if (centerSection.TryGetValue("enable", out object enableCenter))
                {
                    cluster.CenterProngsEnabled = Convert.ToBoolean(enableCenter);
                    centerSection.Remove("enable");
                }
                // Everything except "enable" is passed to ShankDictionary.Apply, which writes onto
                // the HaloProngsParameters object.
                Shanks.ShankDictionary.Apply(cluster.CenterProngs, centerSection, this);
            }
            // Runs whenever centre prongs exist without a profile, including ones that came only
            // from the model JSON, and gives them the default closed profile.
            if (cluster.CenterProngs?.Profile == null && cluster.CenterProngs != null)
                cluster.CenterProngs.Profile = Assets.AssetsLocalService.GetDefaultAssetFor(Assets.TypeOfAssetBackend.CLOSED_PROFILE);

            // The gem's plane places the whole cluster.
            Plane plane = gem.Plane;

            string modeString = "RENDER";
            DA.GetData(InComputationMode, ref modeString);
            // The mode is trimmed and matched case-insensitively, so " manufacturing " gives
            // MANUFACTURING. A null, unknown or unwired value gives RENDER.
            if (!Enum.TryParse(modeString?.Trim(), true, out ComputationMode mode))
                mode = ComputationMode.RENDER;

            var clusterObject = new ClusterObject(cluster, plane);

            Brep[] breps = null;
            GemObject[] gems = null;
            // Compute fills both arrays by reference; either may be left null.
            clusterObject.Compute(mode, ref breps, ref gems);

            // The Breps output always carries every brep, the centre-stone prongs included.
            var breplist = new List<Brep>(breps ?? Array.Empty<Brep>());
            DA.SetDataList(OutBreps, breplist);

            // The centre stone's own prongs go under <path>.cluster_prongs_int for Capsule Output, the rest of
            // the metal under the bare <path>.
            var centerProngsList = new List<Brep>(clusterObject.CenterStoneProngs ?? Array.Empty<Brep>());
            // The main metal is every brep that List.Contains does not find among
            // CenterStoneProngs.
            var mainMetal = new List<Brep>();
            foreach (Brep brepPart in breplist)
                if (!centerProngsList.Contains(brepPart))
                    mainMetal.Add(brepPart);

            var gemsList = new List<GH_GemObject>();
            var meshList = new List<Mesh>();

            if (gems != null)
            {
                foreach (GemObject gemPart in gems)
                {
                    // Null gem entries are dropped, so no placeholder reaches either list.
                    if (gemPart == null) continue;

                    gemsList.Add(new GH_GemObject(gemPart));

                    // One failing mesh must not blank the whole list: skipped, with a warning.
                    try
                    {
                        Mesh mesh = gemPart.GetMesh();
                        // A null mesh is dropped without a warning, so the mesh list can be
                        // shorter than the gem list.
                        if (mesh != null) meshList.Add(mesh);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Gem mesh failed: {ex.Message}");
                    }
                }
            }

            DA.SetDataList(OutGems, gemsList);
            DA.SetDataList(OutMeshes, meshList);

            // The record is serialized after all layers are applied, so it holds the merged
            // values; the same dictionary is later attached to the main metal part.
            Dictionary<string, object> dictionary = ClusterBackendSerializer.ToDictionary(cluster);
            DA.SetData(OutJson, new GH_ParamsDictionary(dictionary));

            string semantic = Semantics.GetSemantics(cluster);
            DA.SetData(OutSemantic, semantic);

            // Parts: the metal under <path>, the gems under <path>.cluster_gems (small-stones role PRONGS) and
            // the centre stone's own prongs under <path>.cluster_prongs_int.
            string material = null;
            // material may stay null; PartsBuilder receives it unchanged, with "gemset.main" as
            // the fallback path.
            DA.GetData(InMaterial, ref material);
            var parts = new PartsBuilder(this, partId, "gemset.main", material);
            // The main metal goes under the bare path with the record. The centre-stone prongs get
            // their own sub-path and no record.
            parts.Metal(null, null, mainMetal, dictionary);
            // The raw gems array is passed here, not the filtered gemsList, so it may be null or
            // contain null entries.
            parts.Gems("cluster_gems", null, gems, "PRONGS");
            parts.Metal("cluster_prongs_int", null, centerProngsList);
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Loading goes through ReaderIO, with base.Read passed in.
        /// </summary>
        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.CLUSTER;
        /// <summary>
        /// Saved definitions find this component by this GUID, so changing it breaks existing
        /// files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7a44abf0-3d7d-4f85-97e4-b11d3ab214c5");
    }
}
