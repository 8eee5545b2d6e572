/*
 * Builds a multi-row (pave) ring shank from a shank record and optional section inputs, then
 * outputs its geometry, its built record and its design parts. SolveInstance runs in a fixed
 * order. It sets the Scheme output first and reads the JSON record. It resolves the diameter,
 * gathers the six section dictionaries and lays each one over the same section built from the
 * record. It deserializes the record into a MultiRowShank model, or builds a default one, and
 * writes the section keys onto that model. It sizes the opening from the gemset width and computes
 * the geometry through MultiRowShankObject. Later steps need the earlier ones: the overlay needs
 * the record, and the gemset-width step needs the merged Advanced dictionary.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Objects;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ArtisanGrasshopper.Components.Util;
using static ArtisanGrasshopper.Semantics;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank
{
    /// <summary>
    /// Pave Shank: the band with row(s) of gems (computes MultiRowShank).
    ///
    /// The shank contract (shared with every other Pave Shank component): the shank JSON read by
    /// the Pave Shank Reader carries the diameter and every section; the section inputs (profile,
    /// advanced opening, rows layout, gems, prongs, drill cutters) go ON TOP of it - only the
    /// values they carry change - and the gemset Width, when wired, drives the opening size. The
    /// reader's JSON also resolves the material, a component Part ID gives the shank its role in
    /// the design, whose component Material input then overrides. The Parts output is the band
    /// with its prongs and the gems to add to the design as they are; a multi-row shank also
    /// packs 3D MESHES: the Meshes output next to Gems.
    /// </summary>
    public class ArtisanMultiRowShankComponent : GH_Component
    {
        /// <summary>
        /// Input indices must follow the order of the calls in RegisterInputParams, because the
        /// loop there marks inputs 0 through InPartId optional, so InPartId has to stay the highest
        /// index.
        /// </summary>
        private const int InDiameter = 0;
        private const int InTopProfile = 1;
        private const int InAdvanced = 2;
        private const int InRows = 3;
        private const int InGems = 4;
        private const int InProngs = 5;
        private const int InCutters = 6;
        private const int InGemsetWidth = 7;
        private const int InOpeningClearance = 8;
        private const int InComputationMode = 9;
        private const int InJson = 10;
        private const int InMaterial = 11;
        private const int InPartId = 12;

        /// <summary>
        /// Output indices must match the order in which RegisterOutputParams adds the outputs.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutCutters = 3;
        private const int OutJson = 4;
        private const int OutSemantic = 5;
        private const int OutScheme = 6;
        private const int OutParts = 7;

        public ArtisanMultiRowShankComponent()
          : base("Pave Shank", "PaveShank",
              "Creates a pave shank (multi-row) (a Classic band with one profile carrying N rows of gems) with optional parameters",
              "Shanks", "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // No default value is given, so GetData fails for this input unless a value reaches
            // it, which lets the record's diameter take over.
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Ring diameter, in mm. Empty = the diameter of the JSON input (or 20 mm without one).", GH_ParamAccess.item);

            pManager.AddGenericParameter("Top Profile", "Top Profile", "Profile parameters, the one profile of the band (a Classic - Profile). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Advanced", "Advanced", "Opening parameters (a Classic - Advanced Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Rows", "Rows", "Row layout parameters (a Pave Shank - Rows Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gem parameters (a Pave Shank - Gems Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs", "Prong (bead) parameters (a Pave Shank - Prongs Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Cutters", "Cutters", "Gem drill-cutter parameters (a Pave Shank - Cutters Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);

            pManager.AddNumberParameter("Gemset Width", "Gemset Width", "Width of the setting along X (the Width output of the Magnets component on the gemset). With it wired, the opening dimension neither the JSON input nor the Advanced input sets (the cut length of a CUT opening, the strangle opening of a STRANGLE one) spans the setting minus the Opening Clearance.", GH_ParamAccess.item);
            // The default of 2.8 is what GetData returns for the clearance when nothing is wired
            // to it.
            pManager.AddNumberParameter("Opening Clearance", "Opening Clearance", "Subtracted from the Gemset Width to size the opening (default 2.8 mm).", GH_ParamAccess.item, 2.8);

            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");

            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Pave Shank Reader. It sets the diameter and every section; the section inputs then change only the values they carry. The JSON of a whole Pave Shank model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = the material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // Every input, including the section blocks and the JSON, is optional, so the
            // component still runs, and emits a Scheme, with nothing connected.
            for (int i = 0; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Shank Brep geometry (band + prongs)", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Gem geometries", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem Meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Gem drill-cutter Breps (when cutters are enabled)", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The pave shank record as built: every value of the shank, with the same keys as the JSON input (multi_row_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the pave shank", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a pave shank record takes and its type (no values): wire into Capsule Info. It comes out even with nothing connected. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            // Param_Part carries the PartsBuilder output; the band part and the gem part go out as
            // one list.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this shank for Capsule Output: the band with its prongs (<path>) and the gems (<path>.multi_row_gems).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the check fails, the method returns before any output is set, the Scheme
            // included.
            if (!ArtisanLicense.Require(this)) return;

            // The record wired on the JSON input (the reader's output): it sets the diameter and the
            // sections; the section inputs then change only the values they carry.
            string partId = null;
            // partId may stay null here; both the scheme and PartsBuilder accept that and fall
            // back to the single-part layout.
            DA.GetData(InPartId, ref partId);
            // The Scheme is set before any early return, so it is still produced when the JSON
            // read, the parse or the computation fails.
            DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.MultiRow), "shank", partId));

            // Only the fallback for a model built from scratch at 191; a model deserialized from
            // JSON keeps its own profile assets.
            Asset ovalProfile = FindOvalRingProfile()
                ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);
            Asset externalProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.EXTERNAL_RING_PROFILE);

            // A false return stops the solve with only the Scheme set; on success, record may
            // still be null when no JSON is wired, and json holds the text used to deserialize the
            // model.
            if (!RecordInput.Read(this, DA, InJson, ShankSchemes.KeyPrefix(ShankStyle.MultiRow), out JObject record, out string json)) return;

            FingerSize fingerSize = new FingerSize { RegionId = "CUSTOM" };
            double diameter = 20.0;
            // Both conditions must hold: a value typed into the parameter itself, with no wire,
            // does not count as a diameter.
            bool hasDiameter = DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0;
            // The record's diameter is the fallback only when it is a non-null scalar; a JSON null
            // leaves the diameter unset.
            if (!hasDiameter && record?["diameter"] is JValue diameterToken && diameterToken.Type != JTokenType.Null)
            {
                diameter = diameterToken.ToObject<double>();
                hasDiameter = true;
            }
            // With a diameter of 20, Length becomes 20 × π ≈ 62.83 and Size the text "20"; without
            // a diameter, fingerSize carries only RegionId CUSTOM.
            if (hasDiameter)
            {
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            Dictionary<string, object> topProfileData = null;
            Dictionary<string, object> advancedData = null;
            Dictionary<string, object> rowsData = null;
            Dictionary<string, object> gemsData = null;
            Dictionary<string, object> prongsData = null;
            Dictionary<string, object> cuttersData = null;
            GH_ObjectWrapper topProfile = null;
            // A wired value whose wrapped Value is not a Dictionary<string, object> leaves the
            // section null, the same as an unwired input.
            if (DA.GetData(InTopProfile, ref topProfile))
                topProfileData = topProfile?.Value as Dictionary<string, object>;
            GH_ObjectWrapper advancedParams = null;
            if (DA.GetData(InAdvanced, ref advancedParams))
                advancedData = advancedParams?.Value as Dictionary<string, object>;
            GH_ObjectWrapper rowsParams = null;
            if (DA.GetData(InRows, ref rowsParams))
                rowsData = rowsParams?.Value as Dictionary<string, object>;
            GH_ObjectWrapper gemsParams = null;
            if (DA.GetData(InGems, ref gemsParams))
                gemsData = gemsParams?.Value as Dictionary<string, object>;
            GH_ObjectWrapper prongsParams = null;
            if (DA.GetData(InProngs, ref prongsParams))
                prongsData = prongsParams?.Value as Dictionary<string, object>;
            GH_ObjectWrapper cutters = null;
            if (DA.GetData(InCutters, ref cutters))
                cuttersData = cutters?.Value as Dictionary<string, object>;

            // The section blocks on top of the shank record: empty sections carry over, set ones change
            // only the keys they carry (the same keys the readers build).
            if (record != null)
            {
                // Each index passed to OverRecord picks a connector by its position in the
                // reader's Sections array, so the pairing of input and section rests on that
                // array's order.
                SectionConnector[] sections = ShankMultiRowReaderComponent.Sections;
                // The section is built from the record as the base, and the input dictionary is
                // laid over it, so the merged dictionary also holds every key the record carries
                // for that section.
                Dictionary<string, object> OverRecord(Dictionary<string, object> fromInput, int index) =>
                    RecordInput.Over(sections[index].Build(record, this) as Dictionary<string, object>, fromInput);

                // After these assignments, every ContainsKey test below also sees the record's
                // keys, not only the keys of the wired inputs.
                topProfileData = OverRecord(topProfileData, 0);
                advancedData = OverRecord(advancedData, 1);
                rowsData = OverRecord(rowsData, 2);
                gemsData = OverRecord(gemsData, 3);
                prongsData = OverRecord(prongsData, 4);
                cuttersData = OverRecord(cuttersData, 5);
            }

            string computationModeStr = "RENDER";
            DA.GetData(InComputationMode, ref computationModeStr);
            // Parsing ignores case and surrounding spaces, so " manufacturing " gives
            // MANUFACTURING; an empty or unknown text falls back to RENDER.
            if (!Enum.TryParse(computationModeStr?.Trim(), true, out ComputationMode computationMode))
                computationMode = ComputationMode.RENDER;

            ShapesKernel.Models.MultiRowShank shank = null;
            // Without any JSON text, shank stays null and a default model is built below.
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    shank = JsonConvert.DeserializeObject<ShapesKernel.Models.MultiRowShank>(json);
                }
                catch (Exception e)
                {
                    // A malformed record stops the solve here with the parser's message, leaving
                    // only the Scheme output set.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
            }

            // A fresh model takes fingerSize as it stands, with or without a diameter; a
            // deserialized model gets its finger size replaced only when a diameter came from the
            // input or the record.
            if (shank == null)
                shank = new ShapesKernel.Models.MultiRowShank(fingerSize, ovalProfile, externalProfile);
            else if (hasDiameter)
                shank.FingerSize = fingerSize;

            // model may be null, and then the profile, advanced and opening steps are all skipped.
            ShapesKernel.Models.Classic model = shank.Classic;

            // Each key is written only when present, so any value the dictionaries leave out keeps
            // what the deserialized or default model holds; a value Convert cannot turn into the
            // target type throws out of SolveInstance.
            if (topProfileData != null && model?.TopProfile != null)
            {
                if (topProfileData.ContainsKey("height")) model.TopProfile.Height = Convert.ToDouble(topProfileData["height"]);
                if (topProfileData.ContainsKey("width")) model.TopProfile.Width = Convert.ToDouble(topProfileData["width"]);
                if (topProfileData.ContainsKey("rotation")) model.TopProfile.Rotation = Convert.ToDouble(topProfileData["rotation"]);
                if (topProfileData.ContainsKey("displacement")) model.TopProfile.Displacement = Convert.ToDouble(topProfileData["displacement"]);
                if (topProfileData.ContainsKey("type")) model.TopProfile.Type = Convert.ToString(topProfileData["type"]);
                if (topProfileData.ContainsKey("thickness")) model.TopProfile.Thickness = Convert.ToDouble(topProfileData["thickness"]);
                if (topProfileData.ContainsKey("comfort")) model.TopProfile.Comfort = Convert.ToDouble(topProfileData["comfort"]);
                // The as cast leaves Profile null when the stored value is not an Asset.
                if (topProfileData.ContainsKey("asset")) model.TopProfile.Profile = topProfileData["asset"] as Asset;
            }

            if (advancedData != null && model?.Advanced != null)
            {
                if (advancedData.ContainsKey("openingType")) model.Advanced.OpeningType = Convert.ToString(advancedData["openingType"]);
                if (advancedData.ContainsKey("cutLength")) model.Advanced.CutLength = Convert.ToDouble(advancedData["cutLength"]);
                if (advancedData.ContainsKey("cutBumping")) model.Advanced.CutBumping = Convert.ToDouble(advancedData["cutBumping"]);
                if (advancedData.ContainsKey("strangleOpening")) model.Advanced.StrangleOpening = Convert.ToDouble(advancedData["strangleOpening"]);
                if (advancedData.ContainsKey("strangleBaseX")) model.Advanced.StrangleBaseX = Convert.ToDouble(advancedData["strangleBaseX"]);
                if (advancedData.ContainsKey("strangleBaseY")) model.Advanced.StrangleBaseY = Convert.ToDouble(advancedData["strangleBaseY"]);
                if (advancedData.ContainsKey("strangleBaseZ")) model.Advanced.StrangleBaseZ = Convert.ToDouble(advancedData["strangleBaseZ"]);
            }

            // Opening width: when the Gemset component's Width is wired, the opening dimension that
            // neither the JSON nor the Advanced input set uses it minus the clearance; a set value
            // always wins.
            if (model?.Advanced != null)
            {
                // GetData for the gemset width fails when nothing is wired to it, and the whole
                // sizing step is skipped.
                double gemsetWidth = 0.0;
                double openingClearance = 2.8;
                if (DA.GetData(InGemsetWidth, ref gemsetWidth))
                {
                    DA.GetData(InOpeningClearance, ref openingClearance);

                    // The test uses the opening type already merged in from Advanced, so a
                    // "strangle" type in any case selects StrangleOpening, and every other type
                    // selects CutLength.
                    bool strangle = string.Equals(model.Advanced.OpeningType?.Trim(), "STRANGLE", StringComparison.OrdinalIgnoreCase);
                    // widthSet looks at the merged Advanced dictionary, so a cutLength or
                    // strangleOpening carried by the record counts as set, and then the gemset
                    // width is not used.
                    bool widthSet = advancedData != null && advancedData.ContainsKey(strangle ? "strangleOpening" : "cutLength");
                    if (!widthSet)
                    {
                        // Width 10 and clearance 2.8 give an opening of 7.2, written to
                        // StrangleOpening for STRANGLE and to CutLength otherwise.
                        if (strangle) model.Advanced.StrangleOpening = gemsetWidth - openingClearance;
                        else model.Advanced.CutLength = gemsetWidth - openingClearance;
                    }
                }
            }

            if (rowsData != null && shank.Rows != null)
            {
                // Convert.ToInt32 rounds a fractional count to the nearest whole number, with
                // halves going to the even one: 2.6 gives 3 and 2.5 gives 2.
                if (rowsData.ContainsKey("count")) shank.Rows.Count = Convert.ToInt32(rowsData["count"]);
                if (rowsData.ContainsKey("distance")) shank.Rows.Distance = Convert.ToDouble(rowsData["distance"]);
                if (rowsData.ContainsKey("lateralGemSize")) shank.Rows.LateralGemSize = Convert.ToDouble(rowsData["lateralGemSize"]);
                if (rowsData.ContainsKey("layoutMode")) shank.Rows.LayoutMode = Convert.ToString(rowsData["layoutMode"]);
                if (rowsData.ContainsKey("startAngle")) shank.Rows.StartAngle = Convert.ToDouble(rowsData["startAngle"]);
                if (rowsData.ContainsKey("endAngle")) shank.Rows.EndAngle = Convert.ToDouble(rowsData["endAngle"]);
                if (rowsData.ContainsKey("topAngle")) shank.Rows.TopAngle = Convert.ToDouble(rowsData["topAngle"]);
            }

            if (gemsData != null && shank.Gems != null)
            {
                // The enable flag is set on the shank itself, not on the Gems section; moveZ below
                // maps onto Gems.Vertical.
                if (gemsData.ContainsKey("enable")) shank.GemsEnabled = Convert.ToBoolean(gemsData["enable"]);
                if (gemsData.ContainsKey("gemShape")) shank.Gems.GemShape = Convert.ToString(gemsData["gemShape"]);
                if (gemsData.ContainsKey("gemSize")) shank.Gems.GemSize = Convert.ToDouble(gemsData["gemSize"]);
                if (gemsData.ContainsKey("minDistance")) shank.Gems.MinDistance = Convert.ToDouble(gemsData["minDistance"]);
                if (gemsData.ContainsKey("moveZ")) shank.Gems.Vertical = Convert.ToDouble(gemsData["moveZ"]);
            }

            // The block needs both Prong and Gems because typeProng, prongHeight, gemInside,
            // prongMoveInZ and extensionForManufacturing are written onto Gems.
            if (prongsData != null && shank.Prong != null && shank.Gems != null)
            {
                if (prongsData.ContainsKey("typeProng")) shank.Gems.TypeProng = Convert.ToString(prongsData["typeProng"]);
                if (prongsData.ContainsKey("diameter"))
                {
                    // One bead diameter, shank and gems: old records keep their two, an update syncs them.
                    double d = Convert.ToDouble(prongsData["diameter"]);
                    shank.Prong.ExternalDiameter = d;
                    // Both diameters get the same value, so a record that held two different bead
                    // diameters ends up with one once a diameter is given.
                    shank.Prong.InternalDiameter = d;
                }
                // edgeOffset maps onto Prong.Distance.
                if (prongsData.ContainsKey("edgeOffset")) shank.Prong.Distance = Convert.ToDouble(prongsData["edgeOffset"]);
                if (prongsData.ContainsKey("endOffset")) shank.Prong.EndOffset = Convert.ToDouble(prongsData["endOffset"]);
                if (prongsData.ContainsKey("prongHeight")) shank.Gems.ProngHeight = Convert.ToDouble(prongsData["prongHeight"]);
                if (prongsData.ContainsKey("gemInside")) shank.Gems.GemInside = Convert.ToDouble(prongsData["gemInside"]);
                if (prongsData.ContainsKey("prongMoveInZ")) shank.Gems.ProngMoveInZ = Convert.ToDouble(prongsData["prongMoveInZ"]);
                if (prongsData.ContainsKey("extensionForManufacturing")) shank.Gems.ExtensionForManufacturing = Convert.ToDouble(prongsData["extensionForManufacturing"]);
            }

            if (cuttersData != null)
            {
                // A model with no cutter gets the default cutter from TwoRowsShank before any key
                // is written, so the writes below never hit a null Cutter.
                if (shank.Cutter == null) shank.Cutter = ShapesKernel.Models.TwoRowsShank.CreateDefaultCutter();
                if (cuttersData.ContainsKey("enable")) shank.CuttersEnabled = Convert.ToBoolean(cuttersData["enable"]);
                if (cuttersData.ContainsKey("heightTop")) shank.Cutter.HeightTop = Convert.ToDouble(cuttersData["heightTop"]);
                if (cuttersData.ContainsKey("sizeTop")) shank.Cutter.SizeTop = Convert.ToDouble(cuttersData["sizeTop"]);
                if (cuttersData.ContainsKey("heightCrown")) shank.Cutter.HeightCrown = Convert.ToDouble(cuttersData["heightCrown"]);
                if (cuttersData.ContainsKey("gemInside")) shank.Cutter.GemInside = Convert.ToDouble(cuttersData["gemInside"]);
                if (cuttersData.ContainsKey("heightGirdle")) shank.Cutter.HeightGirdle = Convert.ToDouble(cuttersData["heightGirdle"]);
                if (cuttersData.ContainsKey("sizeDrill")) shank.Cutter.SizeDrill = Convert.ToDouble(cuttersData["sizeDrill"]);
                if (cuttersData.ContainsKey("heightPavilion")) shank.Cutter.HeightPavilion = Convert.ToDouble(cuttersData["heightPavilion"]);
                if (cuttersData.ContainsKey("sizeBottom")) shank.Cutter.SizeBottom = Convert.ToDouble(cuttersData["sizeBottom"]);
                if (cuttersData.ContainsKey("heightDrill")) shank.Cutter.HeightDrill = Convert.ToDouble(cuttersData["heightDrill"]);
                // drillType is stored as an integer and converted with the same rounding as the
                // row count.
                if (cuttersData.ContainsKey("drillType")) shank.Cutter.DrillType = Convert.ToInt32(cuttersData["drillType"]);
            }

            // The shank is computed in the world XY plane, in the chosen mode.
            MultiRowShankObject shankObject = new MultiRowShankObject(shank, Plane.WorldXY)
            {
                ComputationMode = computationMode
            };

            Brep mainBrep = null;
            string errorMessage = null;
            // A failed computation reports the kernel's message, or a generic one when it gives
            // none, and leaves every output but the Scheme empty.
            if (!shankObject.Compute(ref mainBrep, ref errorMessage))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    string.IsNullOrEmpty(errorMessage) ? "Pave Shank computation failed." : errorMessage);
                return;
            }

            // A mesh failure on one gem only warns and skips that gem, so Meshes can hold fewer
            // items than Gems, and their indices need not line up.
            GemObject[] gemObjects = shankObject.Gems;
            List<Mesh> meshes = new List<Mesh>();
            if (gemObjects != null)
            {
                foreach (GemObject gemObject in gemObjects)
                {
                    try
                    {
                        Mesh m = gemObject.GetMesh();
                        if (m != null)
                            meshes.Add(m);
                    }
                    catch (Exception e)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Gem mesh failed: " + e.Message);
                    }
                }
            }

            // The band Brep comes first and the prong Breps follow; the same list feeds the Breps
            // output and the metal part.
            List<Brep> shankBreps = new List<Brep> { mainBrep };
            shankBreps.AddRange(shankObject.ProngBreps);

            DA.SetDataList(OutBreps, shankBreps);
            DA.SetDataList(OutGems, WrapGems(gemObjects));
            DA.SetDataList(OutMeshes, meshes);
            DA.SetDataList(OutCutters, shankObject.CutterBreps);

            // The pave shank record as built: every value of the shank, with the same keys as the
            // shank JSON input.
            Dictionary<string, object> builtData = MultiRowShankBackendSerializer.ToDictionary(shank);
            DA.SetData(OutJson, new GH_ParamsDictionary(builtData));

            DA.SetData(OutSemantic, GetSemantics(shank));

            // Parts: the band (with its prongs) and the gems, for Capsule Output: a read Part ID
            // (records of the reader) names the design [section.id].
            string material = null;
            DA.GetData(InMaterial, ref material);
            // Material precedence: the Material input, then a string "material" in the record,
            // else null handed to PartsBuilder.
            if (string.IsNullOrWhiteSpace(material) && record?["material"] is JValue materialToken && materialToken.Type == JTokenType.String)
                material = (string)materialToken;
            // "shank.main" is the path PartsBuilder gets for when partId is empty.
            PartsBuilder parts = new PartsBuilder(this, partId, "shank.main", material);
            parts.Metal(null, null, shankBreps, builtData);
            // The gems become their own part under the multi_row_gems key, with the setting type
            // PRONGS.
            parts.Gems("multi_row_gems", null, gemObjects, "PRONGS", null);
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Ovale as a ring profile: the asset the "Oval Ring" default holds (id 155), else an asset
        /// named or semantized "Oval", else null (the caller then takes the default).
        /// </summary>
        private static Asset FindOvalRingProfile()
        {
            // No ring-profile assets at all gives null, and the caller falls back to the default
            // ring profile.
            Asset[] assets = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
            if (assets == null || assets.Length == 0) return null;

            // The search order is fixed: id 155 first, then a name equal to "Oval", then a
            // semantic equal to "oval", each trimmed and compared without case; null entries are
            // skipped.
            Asset result = assets.FirstOrDefault(a => a != null && a.Id == 155);
            if (result == null)
                result = assets.FirstOrDefault(a => a != null && string.Equals((a.Name ?? "").Trim(), "Oval", StringComparison.OrdinalIgnoreCase))
                    ?? assets.FirstOrDefault(a => a != null && string.Equals((a.Semantic ?? "").Trim(), "oval", StringComparison.OrdinalIgnoreCase));
            return result;
        }

        /// <summary>
        /// Wraps each gem for the Gems output; a null array gives an empty list and null entries
        /// are dropped, so this list can also be shorter than the gem array.
        /// </summary>
        private List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            List<GH_GemObject> result = new List<GH_GemObject>();
            if (gemObjects == null)
                return result;

            foreach (GemObject gem in gemObjects)
            {
                if (gem != null)
                    result.Add(new GH_GemObject(gem));
            }
            return result;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Loading is routed through ReaderIO, which receives base.Read to call.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
        protected override System.Drawing.Bitmap Icon => Resources.RING_MULTIROW;
        /// <summary>
        /// This GUID identifies the component in saved definitions; changing it stops existing
        /// files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("20C8C3E8-C995-43C7-9BC8-B3B12C8EB0EB");
    }
}
