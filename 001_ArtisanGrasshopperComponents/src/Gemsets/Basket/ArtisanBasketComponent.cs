/*
 * Builds a jewellery basket setting around one gem and returns it as Breps, SubDs, rail stones, a
 * record, a text description and design parts. SolveInstance sends out the scheme first, then
 * needs a gem. It loads the JSON record into a Basket model, combines each section input with the
 * values derived from the JSON, and writes the resulting keys onto the model after SetGem. It then
 * computes a BasketObject in the chosen mode and reads the outputs back from that object.
 * ApplyRailGemsRecord maps a rail gems record onto a CathedralGems model and limits its fixing
 * type to the ones a rail can hold. WrapGems turns computed gem objects into Grasshopper values.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Gemsets.Basket
{
    /// <summary>
    /// Grasshopper component whose parameter slots are addressed through the index constants below
    /// rather than by name.
    /// </summary>
    public class ArtisanBasketComponent : GH_Component
    {
        /// <summary>
        /// Output slot indices, which must follow the order of the Add calls in
        /// RegisterOutputParams, because Grasshopper numbers parameters in the order they are
        /// registered.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutSubDs = 1;
        private const int OutRailGems = 2;
        private const int OutJson = 3;
        private const int OutSemantic = 4;
        private const int OutScheme = 5;
        private const int OutParts = 6;

        /// <summary>
        /// Input slot indices, in registration order. They must stay contiguous from InProngs to
        /// InPartId, because the loop at the end of RegisterInputParams makes that whole range
        /// optional.
        /// </summary>
        private const int InGem = 0;
        private const int InProngs = 1;
        private const int InUpperRail = 2;
        private const int InBaseRail = 3;
        private const int InUpperRailGems = 4;
        private const int InBaseRailGems = 5;
        private const int InComputationMode = 6;
        private const int InJson = 7;
        private const int InMaterial = 8;
        private const int InPartId = 9;

        /// <summary>
        /// The arguments are the name, nickname, description, tab ("Diamonds") and panel
        /// ("Gemsets") under which Grasshopper lists the component.
        /// </summary>
        public ArtisanBasketComponent()
          : base("Basket", "Basket", "Creates a basket from a GemObject", "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Gem is the only input left required, so SolveInstance can return early when it
            // carries no data.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the basket for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs",
                "Prong parameters (a Basket - Prong Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Upper Rail", "Upper Rail",
                "Upper rail parameters (a Basket - Upper Rail Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Base Rail", "Base Rail",
                "Base rail parameters (a Basket - Base Rail Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            // List access lets several Rail Gems wires arrive together; Util.RecordInput.Sections
            // reads them as one record.
            pManager.AddGenericParameter("Upper Rail Gems", "Upper Rail Gems",
                "Gems on the outer face of the upper rail, between the prongs: wire a Basket - Rail Gems (a Cathedral - Gem Drill adds the drills: several wires merge). They go on top of the ones the JSON input carries. " +
                "Flush, Prongs, Prongs with Channel or Scalloped. Every free stretch between prongs takes the stones that fit: Angle, Distribution and Number of gems are not used. The rail then has a square " +
                "section, and grows to what the stones need when it is smaller.",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("Base Rail Gems", "Base Rail Gems",
                "Gems on the outer face of the base rail, between the prongs: wire a Basket - Rail Gems (a Cathedral - Gem Drill adds the drills: several wires merge). They go on top of the ones the JSON input carries. " +
                "Flush, Prongs, Prongs with Channel or Scalloped. Every free stretch between prongs takes the stones that fit: Angle, Distribution and Number of gems are not used. The rail then has a square " +
                "section, and grows to what the stones need when it is smaller. None while Flush Fit is on (there is no base rail).",
                GH_ParamAccess.list);
            // "RENDER" is stored as the parameter's default value, so the input yields it even
            // when nothing is wired.
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON",
                "The basket record of the design: wire the JSON output of the Basket Reader. It sets the prongs, the rails and the rail gems; the section inputs (Prongs, Upper Rail, Base Rail, rail gems) " +
                "then change only the values they carry. The JSON of a whole Basket model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example gemset.main). " +
                "Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).",
                GH_ParamAccess.item);
            // Marks every input from Prongs through Part ID as optional, which leaves only Gem
            // (index 0) required.
            for (int i = InProngs; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the basket", GH_ParamAccess.list);
            pManager.AddSubDParameter("SubDs", "SubDs", "SubD parts of the basket", GH_ParamAccess.list);
            pManager.AddGenericParameter("Rail Gems", "Rail Gems",
                "Gem geometries of the rail gems: the stones of the upper rail, then those of the base rail (empty when no rail carries gems)", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The basket record as built: every value of the basket, with the same keys as the JSON input (basket_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the basket", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a basket record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance " +
                "(gemset.side) the keys move under it.",
                GH_ParamAccess.item);
            // Parts uses its own Param_Part type so Capsule Output can take the PartsBuilder
            // result directly.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this basket for Capsule Output: the prongs (<path>), the upper rail (<path>.upper_rail) and the base rail (<path>.base_rail), " +
                "and the stones of a rail that carries gems (<path>.upper_rail_gems, <path>.base_rail_gems).",
                GH_ParamAccess.list);
        }

        /// <summary>
        /// Deserialization goes through ReaderIO.Read, which receives this component, the reader
        /// and the base implementation as a callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;

            // The scheme comes out even with no gem connected.
            string partId = null;
            // An unwired Part ID leaves partId null, because GetData leaves the reference
            // unchanged when there is no data. The scheme and PartsBuilder then both receive null.
            DA.GetData(InPartId, ref partId);
            DA.SetData(OutScheme, Util.RecordInput.Scheme(Readers.Primary.GemsetSchemes.ForType(Readers.Primary.GemsetType.Basket), "gemset", partId));

            GH_GemObject gemObject = null;
            // With nothing on the Gem input the solve ends silently; only Scheme has been set.
            if (!DA.GetData(InGem, ref gemObject)) return;

            // A connected value that wraps no GemObject is reported as an error, not skipped.
            GemObject gem = gemObject?.Value;
            if (gem == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            // The section inputs go over the JSON input.
            System.Collections.Generic.Dictionary<string, object> prongsRecord = null,
                                                                   upperRecord = null,
                                                                   baseRecord = null;
            // One wrapper is reused for all three reads. Each record is assigned only inside its
            // if, so a value left over from an earlier read is never picked up by a failed one.
            GH_ObjectWrapper sectionWrapper = null;

            // The as-cast turns any wired value that is not a Dictionary<string, object> into
            // null, the same as an unwired input.
            if (DA.GetData(InProngs, ref sectionWrapper))
                prongsRecord = (sectionWrapper?.Value as System.Collections.Generic.Dictionary<string, object>);
            if (DA.GetData(InUpperRail, ref sectionWrapper))
                upperRecord = (sectionWrapper?.Value as System.Collections.Generic.Dictionary<string, object>);
            if (DA.GetData(InBaseRail, ref sectionWrapper))
                baseRecord = (sectionWrapper?.Value as System.Collections.Generic.Dictionary<string, object>);

            // When Read reports failure the solve stops. Otherwise either out value may be null,
            // and each case is handled separately below.
            if (!Util.RecordInput.Read(this, DA, InJson, "basket_", out var bridgeJson, out var recordJson))
                return;

            ShapesKernel.Models.Basket basket = null;

            if (recordJson != null)
            {
                try
                {
                    // Json.NET returns null for the text "null"; that case falls through to the
                    // default basket below.
                    basket = Newtonsoft.Json.JsonConvert.DeserializeObject<ShapesKernel.Models.Basket>(recordJson);
                }
                catch (Exception ex)
                {
                    // A malformed record stops the solve with an error instead of building from
                    // partial data.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Without a record, a fresh Basket with its own defaults is used.
            if (basket == null)
                basket = new ShapesKernel.Models.Basket();

            // The reader components rebuild the section records from the bridge JSON.
            // Util.RecordInput.Over then combines each one with the record wired into the matching
            // section input.
            if (bridgeJson != null)
            {
                prongsRecord = Util.RecordInput.Over(BasketProngReaderComponent.BuildConnector(bridgeJson, this), prongsRecord);
                upperRecord  = Util.RecordInput.Over(BasketUpperRailReaderComponent.BuildConnector(bridgeJson, this), upperRecord);
                baseRecord   = Util.RecordInput.Over(BasketBaseRailReaderComponent.BuildConnector(bridgeJson, this), baseRecord);
            }

            // The values the prong, upper rail and base rail records carry are applied after SetGem.
            basket.SetGem(gem.Gem, true, false);

            // Only keys present in the record change the model. Convert.ToInt32 rounds a double to
            // the nearest even integer, so a number of 4.5 becomes 4 and 5.5 becomes 6.
            if (prongsRecord != null)
            {
                if (prongsRecord.ContainsKey("number")) basket.Prong.Number = Convert.ToInt32(prongsRecord["number"]);
                if (prongsRecord.ContainsKey("diameterTop")) basket.Prong.DiameterTop = Convert.ToDouble(prongsRecord["diameterTop"]);
                if (prongsRecord.ContainsKey("diameterGirdle")) basket.Prong.DiameterGirdle = Convert.ToDouble(prongsRecord["diameterGirdle"]);
                if (prongsRecord.ContainsKey("diameterBottom")) basket.Prong.DiameterBottom = Convert.ToDouble(prongsRecord["diameterBottom"]);
                if (prongsRecord.ContainsKey("height")) basket.Prong.Height = Convert.ToDouble(prongsRecord["height"]);
                if (prongsRecord.ContainsKey("heightOverGirdle")) basket.Prong.HeightOverGirdle = Convert.ToDouble(prongsRecord["heightOverGirdle"]);
                if (prongsRecord.ContainsKey("straight")) basket.Prong.StraightProng = Convert.ToBoolean(prongsRecord["straight"]);
                if (prongsRecord.ContainsKey("capBump")) basket.Prong.CapBump = Convert.ToDouble(prongsRecord["capBump"]);
                if (prongsRecord.ContainsKey("rotation")) basket.Prong.Rotation = Convert.ToDouble(prongsRecord["rotation"]);
                if (prongsRecord.ContainsKey("clawGemInside")) basket.Prong.CapClawGemInside = Convert.ToDouble(prongsRecord["clawGemInside"]);
                if (prongsRecord.ContainsKey("clawHeight")) basket.Prong.CapClawHeight = Convert.ToDouble(prongsRecord["clawHeight"]);
                if (prongsRecord.ContainsKey("clawTension")) basket.Prong.CapClawTension = Convert.ToDouble(prongsRecord["clawTension"]);
                if (prongsRecord.ContainsKey("clawOnCurve")) basket.Prong.CapClawOnCurve = Convert.ToInt32(prongsRecord["clawOnCurve"]);
                if (prongsRecord.ContainsKey("vProngs")) basket.Prong.VProngs = Convert.ToBoolean(prongsRecord["vProngs"]);
                if (prongsRecord.ContainsKey("vThickness")) basket.Prong.VThickness = Convert.ToDouble(prongsRecord["vThickness"]);
                if (prongsRecord.ContainsKey("vArmLength")) basket.Prong.VLength = Convert.ToDouble(prongsRecord["vArmLength"]);
                // The enum is parsed case-insensitively after trimming. A value that does not
                // parse leaves the current ProngType in place.
                if (prongsRecord.ContainsKey("prongType") &&
                    Enum.TryParse(Convert.ToString(prongsRecord["prongType"])?.Trim(), true, out BasketProngType bp)) basket.Prong.ProngType = bp;
                if (prongsRecord.ContainsKey("overlap")) basket.Prong.Overlap = Convert.ToDouble(prongsRecord["overlap"]);
                if (prongsRecord.ContainsKey("mode") && Enum.TryParse(Convert.ToString(prongsRecord["mode"])?.Trim(), true, out BasketProngMode bm)) basket.Prong.Mode = bm;
                // Unlike the enum keys, a profile value that is not an Asset still clears the
                // profile, because the as-cast yields null and the key is present.
                if (prongsRecord.ContainsKey("profile")) basket.Prong.Profile = prongsRecord["profile"] as Asset;
            }

            // These keys are skipped when the model has no UpperRail.
            if (upperRecord != null && basket.UpperRail != null)
            {
                if (upperRecord.ContainsKey("enable")) basket.UpperRail.Enable = Convert.ToBoolean(upperRecord["enable"]);
                if (upperRecord.ContainsKey("height")) basket.UpperRail.Height = Convert.ToDouble(upperRecord["height"]);
                if (upperRecord.ContainsKey("width")) basket.UpperRail.Width = Convert.ToDouble(upperRecord["width"]);
                if (upperRecord.ContainsKey("heightUnderGirdle")) basket.UpperRail.HeightUnderGirdle = Convert.ToDouble(upperRecord["heightUnderGirdle"]);
                if (upperRecord.ContainsKey("diameterPercentage")) basket.UpperRail.DiameterPercentage = Convert.ToDouble(upperRecord["diameterPercentage"]);
                if (upperRecord.ContainsKey("rotation")) basket.UpperRail.Rotation = Convert.ToDouble(upperRecord["rotation"]);
                if (upperRecord.ContainsKey("chamfer")) basket.UpperRail.Chamfer = Convert.ToBoolean(upperRecord["chamfer"]);
                if (upperRecord.ContainsKey("chamferOffset")) basket.UpperRail.ChamferOffset = Convert.ToDouble(upperRecord["chamferOffset"]);
                if (upperRecord.ContainsKey("mode") && Enum.TryParse(Convert.ToString(upperRecord["mode"])?.Trim(), true, out BasketProngMode urm)) basket.UpperRail.Mode = urm;
                if (upperRecord.ContainsKey("profile")) basket.UpperRail.Profile = upperRecord["profile"] as Asset;
            }

            // Besides the shared rail keys, the base rail takes a Z offset and the flush-fit
            // settings.
            if (baseRecord != null && basket.BaseRail != null)
            {
                if (baseRecord.ContainsKey("enable")) basket.BaseRail.Enable = Convert.ToBoolean(baseRecord["enable"]);
                if (baseRecord.ContainsKey("height")) basket.BaseRail.Height = Convert.ToDouble(baseRecord["height"]);
                if (baseRecord.ContainsKey("width")) basket.BaseRail.Width = Convert.ToDouble(baseRecord["width"]);
                if (baseRecord.ContainsKey("diameterPercentage")) basket.BaseRail.DiameterPercentage = Convert.ToDouble(baseRecord["diameterPercentage"]);
                if (baseRecord.ContainsKey("rotation")) basket.BaseRail.Rotation = Convert.ToDouble(baseRecord["rotation"]);
                if (baseRecord.ContainsKey("moveInZ")) basket.BaseRail.MoveInZ = Convert.ToDouble(baseRecord["moveInZ"]);
                if (baseRecord.ContainsKey("flushFit")) basket.BaseRail.FlushFit = Convert.ToBoolean(baseRecord["flushFit"]);
                if (baseRecord.ContainsKey("flushFitOffset")) basket.BaseRail.FlushFitOffset = Convert.ToDouble(baseRecord["flushFitOffset"]);
                if (baseRecord.ContainsKey("flushFitAngle")) basket.BaseRail.FlushFitAngle = Convert.ToDouble(baseRecord["flushFitAngle"]);
                if (baseRecord.ContainsKey("flushFitBend")) basket.BaseRail.FlushFitBend = Convert.ToDouble(baseRecord["flushFitBend"]);
                if (baseRecord.ContainsKey("flushFitRoundFoot")) basket.BaseRail.FlushFitRoundFoot = Convert.ToBoolean(baseRecord["flushFitRoundFoot"]);
                if (baseRecord.ContainsKey("mode") && Enum.TryParse(Convert.ToString(baseRecord["mode"])?.Trim(), true, out BasketProngMode brm)) basket.BaseRail.Mode = brm;
                if (baseRecord.ContainsKey("profile")) basket.BaseRail.Profile = baseRecord["profile"] as Asset;
            }

            // The gems of the outer face of either rail; a rail with no record is left
            // as the JSON input has it.
            Dictionary<string, object> upperRailGemsRecord = null, baseRailGemsRecord = null;
            // A rail gems input that carries nothing yields a null record, which leaves that
            // rail's gems as the JSON record set them.
            upperRailGemsRecord = Util.RecordInput.Sections(this, DA, InUpperRailGems);
            baseRailGemsRecord  = Util.RecordInput.Sections(this, DA, InBaseRailGems);

            if (bridgeJson != null)
            {
                // The key prefix picks which rail's gem keys are read from the same bridge JSON.
                upperRailGemsRecord = Util.RecordInput.Over(Shanks.Cathedral.CathedralGemsReaderComponent.BuildBridgeConnector(bridgeJson, "basket_upper_rail_gems_"), upperRailGemsRecord);
                baseRailGemsRecord  = Util.RecordInput.Over(Shanks.Cathedral.CathedralGemsReaderComponent.BuildBridgeConnector(bridgeJson, "basket_base_rail_gems_"), baseRailGemsRecord);
            }

            // Adaptive is always true here, so per-size values fill every gem key that the records
            // leave out.
            bool adaptive = true;
            if (upperRailGemsRecord != null && basket.UpperRail != null)
            {
                // A default gems model is created only when the rail has none, so values already
                // loaded from the JSON record stay.
                basket.UpperRail.Gems ??= BasketRailGemsFit.Default();
                ApplyRailGemsRecord(this, basket.UpperRail.Gems, upperRailGemsRecord, adaptive, "Upper Rail Gems");
            }
            if (baseRailGemsRecord != null && basket.BaseRail != null)
            {
                basket.BaseRail.Gems ??= BasketRailGemsFit.Default();
                ApplyRailGemsRecord(this, basket.BaseRail.Gems, baseRailGemsRecord, adaptive, "Base Rail Gems");
            }

            // The basket is computed in the gem's own plane.
            Plane computationPlane = gem.Plane;

            string modeString = "RENDER";
            // An unwired input keeps "RENDER", and text that does not parse also falls back to
            // RENDER. Parsing ignores case, so "manufacturing" selects MANUFACTURING.
            DA.GetData(InComputationMode, ref modeString);
            if (!Enum.TryParse(modeString?.Trim(), true, out ComputationMode mode))
                mode = ComputationMode.RENDER;

            BasketObject basketObject = new BasketObject(basket, computationPlane);

            Brep[] breps = null;
            SubD[] subDs = null;
            string computeInfo = null;
            // Compute fills the Brep and SubD arrays and the info string through its ref
            // arguments.
            basketObject.Compute(mode, ref breps, ref subDs, ref computeInfo);

            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutSubDs, subDs);
            // Rail Gems lists the stones in the order RailGems returns them.
            DA.SetDataList(OutRailGems, WrapGems(basketObject.RailGems()));
            // This dictionary feeds the JSON output and is also attached to the prongs part.
            var recordDictionary = BasketBackendSerializer.ToDictionary(basket);
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(recordDictionary));
            string semantic = Semantics.GetSemantics(basket);
            DA.SetData(OutSemantic, semantic);

            // Where this component's parts go in the design (empty = gemset.main).
            // One part per metal region.
            string partMaterial = null;
            DA.GetData(InMaterial, ref partMaterial);
            // PartsBuilder places parts under partId, or under "gemset.main" when partId is empty.
            var parts = new PartsBuilder(this, partId, "gemset.main", partMaterial);
            // A null section name puts the prongs at the base path itself; the rails go under
            // named sub-paths.
            parts.Metal(null, "Prongs", basketObject.ProngBreps(), recordDictionary);
            // The prongs holding rail stones are merged into the metal part of their rail, not
            // into the prongs part.
            var upperRailParts = new List<Brep>(basketObject.UpperRailBreps());
            upperRailParts.AddRange(basketObject.UpperRailGemProngs());
            parts.Metal("upper_rail", "Upper rail", upperRailParts, null);
            var baseRailParts = new List<Brep>(basketObject.BaseRailBreps());
            baseRailParts.AddRange(basketObject.BaseRailGemProngs());
            parts.Metal("base_rail", "Base rail", baseRailParts, null);

            var upperRailGems = basketObject.UpperRailGems();
            // A gems part is added only when the rail actually produced stones. Its setting is
            // derived from the rail's normalised TypeProng, with null-safe access when the rail or
            // its gems are missing.
            if (upperRailGems.Length > 0)
                parts.Gems("upper_rail_gems", "Upper Rail Gems", upperRailGems,
                           Shanks.Cathedral.CathedralComponent.GemsettingOf(basket.UpperRail?.Gems?.TypeProng), null);

            var baseRailGems = basketObject.BaseRailGems();
            if (baseRailGems.Length > 0)
                parts.Gems("base_rail_gems", "Base Rail Gems", baseRailGems,
                           Shanks.Cathedral.CathedralComponent.GemsettingOf(basket.BaseRail?.Gems?.TypeProng), null);

            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// A rail's Gems record over its CathedralGems model: the shared keys, then a
        /// fixing a rail cannot hold falls back to Prongs, with a message. For an adaptive
        /// design the per-size values the record does not carry are applied.
        /// </summary>
        internal static void ApplyRailGemsRecord(GH_Component host,
                                                 CathedralGems gems,
                                                 Dictionary<string, object> record,
                                                 bool adaptiveDesign,
                                                 string label = "Rail Gems")
        {
            // The shared keys are applied first, so the normalisation below also covers a type
            // that came from the record.
            Shanks.Cathedral.CathedralComponent.ApplyGemsRecord(gems, record);

            // Trimmed and upper-cased, so " flush" compares as "FLUSH". A null type becomes an
            // empty string.
            string type = (gems.TypeProng ?? string.Empty).Trim().ToUpperInvariant();
            if (type != "FLUSH" && type != "SHARED" && type != "SCALLOPED")
            {
                // Every other value, including empty and NONE, becomes SHARED.
                gems.TypeProng = "SHARED";

                // The message appears only for an enabled gems model. An empty or NONE type is
                // reported as Channel, so a record with NONE yields "Channel is not available on a
                // rail".
                if (gems.Enable)
                    host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Blank,
                        $"{label}: {(string.IsNullOrEmpty(type) || type == "NONE" ? "Channel" : type)} is not available on a rail, Prongs is used. Rail gems take Flush, Prongs, Prongs with Channel or Scalloped.");
            }
            else
            {
                // Stores the normalised form, so later lookups see, for example, "FLUSH" instead
                // of " flush".
                gems.TypeProng = type;
            }

            // For a non-adaptive design the record values alone decide the result.
            if (!adaptiveDesign) return;
            // The per-size values are looked up from the already normalised type and the gem size.
            var size = ShapesKernel.Models.ShankGemsAdaptiveDesign.For(gems.TypeProng, gems.GemSize);

            // Each per-size value is applied only when the record lacks that key, so explicit
            // record values win.
            if (!record.ContainsKey("innerWidth"))  gems.InnerWidth  = size.InnerWidth;
            if (!record.ContainsKey("innerHeight")) gems.InnerHeight = size.InnerHeight;
            if (!record.ContainsKey("brightCut"))   gems.BrightCut   = size.BrightCut;
            // A per-size prong diameter is used only when the table gives one and the record sets
            // neither the diameter nor the automatic flag. Using it also turns automatic sizing
            // off.
            if (size.ProngDiameter.HasValue
                && !record.ContainsKey("prongDiameter")
                && !record.ContainsKey("automaticProngDiameter"))
            {
                gems.AutomaticProngDiameter = false;
                gems.ProngDiameter = size.ProngDiameter.Value;
            }
        }

        /// <summary>
        /// A null array gives an empty list. Null entries are dropped and the rest keep their
        /// order.
        /// </summary>
        internal static System.Collections.Generic.List<GH_GemObject> WrapGems(GemObject[] gemObjects)
        {
            var wrapped = new System.Collections.Generic.List<GH_GemObject>();

            if (gemObjects == null)
                return wrapped;

            foreach (GemObject gemObject in gemObjects)
            {
                if (gemObject != null)
                    wrapped.Add(new GH_GemObject(gemObject));
            }

            return wrapped;
        }

        /// <summary>
        /// Places the component in the first group of its panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => global::ArtisanGrasshopper.Properties.Resources.BASKET;

        /// <summary>
        /// This GUID must stay fixed, because Grasshopper identifies the component by it when
        /// opening saved files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c8f9d2ab-7e12-4c4e-9f37-2e3d49e1e8b1");
    }
}
