/*
 * Builds a jewellery halo around one gem as a Grasshopper component and returns its geometry,
 * magnet planes, record, description and Capsule parts. SolveInstance first sends out the Scheme,
 * then reads the gem. It takes a base Halo model from the JSON input, or builds a default one from
 * the default channel and closed-profile assets. Next it lays the record's sections and the
 * Channel, Gems and Prongs inputs over that model key by key. Only after every override does
 * ShapesKernel's HaloObject compute the breps, gem objects and centre-stone prongs, so the record
 * written to the JSON output holds the final values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ComputationMode = ShapesKernel.Objects.ComputationMode;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
    /// <summary>
    /// A Grasshopper component whose whole work runs in SolveInstance; it keeps no state between
    /// solutions, and every value comes from the inputs and the kernel on each run.
    /// </summary>
    public class ArtisanHaloComponent : GH_Component
    {
        #region INPUTS

        /// <summary>
        /// Indices of the input parameters; they must follow the order of the Add calls in
        /// RegisterInputParams. The Optional loop there relies on InChannel through InPartId being
        /// consecutive.
        /// </summary>
        private const int InGem = 0;
        private const int InChannel = 1;
        private const int InGems = 2;
        private const int InProngs = 3;
        private const int InComputationMode = 4;
        private const int InJson = 5;
        private const int InMaterial = 6;
        private const int InPartId = 7;

        #endregion INPUTS

        #region OUTPUTS

        /// <summary>
        /// Indices of the output parameters, in the same order as the Add calls in
        /// RegisterOutputParams; reordering either side sends data to the wrong output.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutMagnetNorth = 3;
        private const int OutMagnetSouth = 4;
        private const int OutMagnetWest = 5;
        private const int OutMagnetEast = 6;
        private const int OutJson = 7;
        private const int OutSemantic = 8;
        private const int OutScheme = 9;
        private const int OutParts = 10;

        #endregion OUTPUTS

        /// <summary>
        /// Arguments are name, nickname, description, tab category and subcategory, so the
        /// component shows under Diamonds &gt; Gemsets.
        /// </summary>
        public ArtisanHaloComponent() :
            base("Halo", "Halo", "Creates a halo from a GemObject", "Diamonds", "Gemsets")
        {
        }
        
        /// <summary>
        /// Gem is registered first and is the only input left required; the others become optional
        /// at the end of this method.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access: a single gem per solution, whose plane later places the whole halo.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object for the halo",
                GH_ParamAccess.item);
            // The section inputs are generic so they can carry the Dictionary<string, object> that
            // SolveInstance casts them to.
            pManager.AddGenericParameter("Channel", "Channel", "Channel parameters (a Halo - Channel Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Gem parameters (a Halo - Gems Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs", "Prong parameters (a Halo - Prongs Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            // The default "RENDER" matches the fallback used when the text cannot be parsed as a
            // ComputationMode.
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            // List access lets a whole Halo model and a record be wired together; RecordInput.Read
            // decides which item is which.
            pManager.AddGenericParameter("JSON", "JSON",
                "The halo record of the design: wire the JSON output of the Halo Reader. It sets the channel, the gems and the prongs; the section inputs (Channel, Gems, Prongs) then change only the values they carry. The JSON of a whole Halo model is also accepted, alone or wired together with the record: the model is the base and the record goes on top.",
                GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).",
                GH_ParamAccess.item);
            // Marks indices 1 to 7 optional, so with no gem the solve simply ends after sending
            // out the Scheme.
            for (int i = InChannel; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Holds every brep from the computation; the Parts output later splits the
            // centre-stone prongs out of this same list.
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the halo (the centre-stone prongs included)", GH_ParamAccess.list);
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems", "Gem objects", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Gems Meshes", "Gem meshes", GH_ParamAccess.list);
            // The four magnet planes share the gem plane's orientation and differ only in origin;
            // the gem-plane axes are what north, south, west and east refer to.
            pManager.AddPlaneParameter("Magnet North", "Magnet North", "Channel ring extreme towards +Y of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet South", "Magnet South", "Channel ring extreme towards -Y of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet West", "Magnet West", "Channel ring extreme towards -X of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet East", "Magnet East", "Channel ring extreme towards +X of the gem", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON",
                "The halo record as built: every value of the halo, with the same keys as the JSON input (halo_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the halo", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a halo record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.",
                GH_ParamAccess.item);
            // The Parts paths are built from the Part ID input, with gemset.main used when it is
            // empty.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this halo for Capsule Output: the metal (<path>), the gems (<path>.halo_gems, set as the record says) and the centre-stone prongs (<path>.halo_center_prongs).",
                GH_ParamAccess.list);
        }
        
        /// <summary>
        /// Reading from a file is handed to ReaderIO, with the base implementation passed in as a
        /// delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The license check comes before anything else, so without it no output is set, not
            // even the Scheme.
            if (!ArtisanLicense.Require(this)) return;

            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The Scheme is sent before the gem is read, which is why it comes out with no gem
            // connected; partId may still be null here.
            DA.SetData(OutScheme, RecordInput.Scheme(GemsetSchemes.ForType(GemsetType.Halo), "gemset", partId));

            // Default assets are fetched on every solve, but they are used only when no Halo model
            // came from the JSON.
            var channelAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CHANNEL_PROFILE);
            var prongAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);

            GH_GemObject ghGemObject = null;
            // GetData returns false when no gem is wired; the solve stops without a message and
            // every output except Scheme stays empty.
            if (!DA.GetData(InGem, ref ghGemObject)) return;

            var gemObject = ghGemObject?.Value;
            // A wired item whose wrapper or value is null is reported as an error rather than
            // skipped.
            if (gemObject == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            // Section inputs: each one carries parameters that go over the channel / the gems / the prongs
            // of the JSON.
            Dictionary<string, object> channelParams = null;
            Dictionary<string, object> gemParams = null;
            Dictionary<string, object> prongParams = null;

            // One wrapper variable is reused for all three section inputs. It is reset to null
            // before each read so a missing input cannot inherit the previous section's value. The
            // cast with "as" turns anything that is not a Dictionary<string, object> into null,
            // and that section is then ignored.
            GH_ObjectWrapper m_channelParams = null;
            if (DA.GetData(InChannel, ref m_channelParams))
                channelParams = m_channelParams?.Value as Dictionary<string, object>;

            m_channelParams = null;
            if (DA.GetData(InGems, ref m_channelParams))
                gemParams = m_channelParams?.Value as Dictionary<string, object>;

            m_channelParams = null;
            if (DA.GetData(InProngs, ref m_channelParams))
                prongParams = m_channelParams?.Value as Dictionary<string, object>;

            // When RecordInput.Read returns false the solve stops. Otherwise haloSource, if not
            // null, is a whole Halo model to deserialize, and recordJson, if not null, is a record
            // to lay over it.
            if (!RecordInput.Read(this, DA, InJson, "halo_", out var recordJson, out string haloSource))
                return;

            ShapesKernel.Models.Halo halo = null;
            if (haloSource != null)
            {
                try
                {
                    // DeserializeObject can also return null, for example for the JSON text
                    // "null"; the check below then falls back to a default Halo.
                    halo = JsonConvert.DeserializeObject<ShapesKernel.Models.Halo>(haloSource);
                }
                catch (Exception e)
                {
                    // A parse error stops the solve, so a malformed model never reaches the
                    // kernel.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
            }

            // A default Halo is made from the default channel profile and closed profile when no
            // model was given or it parsed to null.
            if (halo == null)
                halo = new ShapesKernel.Models.Halo(channelAsset, prongAsset);

            // The record goes on top of the model: the record's sections become the inputs of the three
            // reader processes, and then they apply exactly as the Channel, Gems and Prongs inputs do
            if (recordJson != null)
            {
                // Each reader component turns the record into the same dictionary shape its
                // section input carries. RecordInput.Over then combines it with the wired section
                // dictionary, so both sources pass through the same override code below.
                channelParams = RecordInput.Over(HaloChannelReaderComponent.BuildConnector(recordJson, this), channelParams);
                gemParams = RecordInput.Over(HaloGemsReaderComponent.BuildConnector(recordJson, this), gemParams);
                prongParams = RecordInput.Over(HaloProngsDictReaderComponent.BuildConnector(recordJson, this), prongParams);
            }

            // Attach the new gem to the halo model
            halo.SetGem(gemObject.Gem);

            // Channel parameters (override the JSON values)
            if (channelParams != null)
            {
                if (channelParams.ContainsKey("asset")) halo.Channel.Profile = channelParams["asset"] as Asset;
                if (channelParams.ContainsKey("height")) halo.Channel.Height = Convert.ToDouble(channelParams["height"]);
                if (channelParams.ContainsKey("width")) halo.Channel.Width = Convert.ToDouble(channelParams["width"]);
                if (channelParams.ContainsKey("innerHeight")) halo.Channel.InnerHeight = Convert.ToDouble(channelParams["innerHeight"]);
                if (channelParams.ContainsKey("innerWidth")) halo.Channel.InnerWidth = Convert.ToDouble(channelParams["innerWidth"]);
                if (channelParams.ContainsKey("brightCut")) halo.Channel.BrightCut = Convert.ToDouble(channelParams["brightCut"]);
                if (channelParams.ContainsKey("distanceToGem")) halo.Channel.DistanceToGem = Convert.ToDouble(channelParams["distanceToGem"]);
                if (channelParams.ContainsKey("rotation")) halo.Channel.Rotation = Convert.ToDouble(channelParams["rotation"]);
                if (channelParams.ContainsKey("positionZ")) halo.Channel.PositionZ = Convert.ToDouble(channelParams["positionZ"]);
                if (channelParams.ContainsKey("filletFactor")) halo.Channel.FilletFactor = Convert.ToDouble(channelParams["filletFactor"]);
            }

            // Gem parameters (override the JSON values)
            if (gemParams != null)
            {
                // The gem keys follow the same rule: each one present replaces the model value,
                // and absent ones leave it as it was.
                if (gemParams.ContainsKey("gemSize")) halo.Gems.GemSize = Convert.ToDouble(gemParams["gemSize"]);
                if (gemParams.ContainsKey("minDistance")) halo.Gems.MinDistance = Convert.ToDouble(gemParams["minDistance"]);
                if (gemParams.ContainsKey("vertical")) halo.Gems.Vertical = Convert.ToDouble(gemParams["vertical"]);
                if (gemParams.ContainsKey("gemInside")) halo.Gems.GemInside = Convert.ToDouble(gemParams["gemInside"]);
                if (gemParams.ContainsKey("extensionForManufacturing")) halo.Gems.ExtensionForManufacturing = Convert.ToDouble(gemParams["extensionForManufacturing"]);
                if (gemParams.ContainsKey("prongHeight")) halo.Gems.ProngHeight = Convert.ToDouble(gemParams["prongHeight"]);
                if (gemParams.ContainsKey("typeProng")) halo.Gems.TypeProng = gemParams["typeProng"].ToString();
                if (gemParams.ContainsKey("boolean1")) halo.Gems.BooleanCutters = Convert.ToBoolean(gemParams["boolean1"]);
                if (gemParams.ContainsKey("filletFactor")) halo.Gems.FilletFactor = Convert.ToDouble(gemParams["filletFactor"]);
                if (gemParams.ContainsKey("drillType")) halo.Gems.DrillType = gemParams["drillType"].ToString();
                if (gemParams.ContainsKey("drillWidth")) halo.Gems.DrillWidth = Convert.ToDouble(gemParams["drillWidth"]);
                if (gemParams.ContainsKey("drillHeight")) halo.Gems.DrillHeight = Convert.ToDouble(gemParams["drillHeight"]);

                // The drill cutter is created when missing so the sub-keys always have a target.
                // Whenever a Gems dictionary is present, the model therefore leaves this block
                // with a non-null DrillCutter even if no drill cutter key was given.
                ShapesKernel.Models.Cutter dc = halo.Gems.DrillCutter ?? (halo.Gems.DrillCutter = new ShapesKernel.Models.Cutter());
                if (gemParams.ContainsKey("drillCutterHeightTop")) dc.HeightTop = Convert.ToDouble(gemParams["drillCutterHeightTop"]);
                if (gemParams.ContainsKey("drillCutterHeightCrown")) dc.HeightCrown = Convert.ToDouble(gemParams["drillCutterHeightCrown"]);
                if (gemParams.ContainsKey("drillCutterHeightGirdle")) dc.HeightGirdle = Convert.ToDouble(gemParams["drillCutterHeightGirdle"]);
                if (gemParams.ContainsKey("drillCutterHeightPavilion")) dc.HeightPavilion = Convert.ToDouble(gemParams["drillCutterHeightPavilion"]);
                if (gemParams.ContainsKey("drillCutterHeightDrill")) dc.HeightDrill = Convert.ToDouble(gemParams["drillCutterHeightDrill"]);
                if (gemParams.ContainsKey("drillCutterSizeTop")) dc.SizeTop = Convert.ToDouble(gemParams["drillCutterSizeTop"]);
                if (gemParams.ContainsKey("drillCutterSizeDrill")) dc.SizeDrill = Convert.ToDouble(gemParams["drillCutterSizeDrill"]);
                if (gemParams.ContainsKey("drillCutterSizeBottom")) dc.SizeBottom = Convert.ToDouble(gemParams["drillCutterSizeBottom"]);
                if (gemParams.ContainsKey("drillCutterGemInside")) dc.GemInside = Convert.ToDouble(gemParams["drillCutterGemInside"]);
                if (gemParams.ContainsKey("drillCutterDrillType")) dc.DrillType = Convert.ToInt32(gemParams["drillCutterDrillType"]);
                // Runs after drillType is read, so drillEnable = false wins. For example drillType
                // "ROUND" with drillEnable false ends as "NONE"; drillEnable true leaves DrillType
                // as it was.
                if (gemParams.ContainsKey("drillEnable") && !Convert.ToBoolean(gemParams["drillEnable"]))
                    halo.Gems.DrillType = "NONE";

                // From here on the Gems dictionary also carries the double-prong, rail and
                // prong-size keys of the halo gems.
                if (gemParams.ContainsKey("enableDoubleProngSetting")) halo.Gems.EnableDoubleProngSetting = Convert.ToBoolean(gemParams["enableDoubleProngSetting"]);
                if (gemParams.ContainsKey("enableScallopRemoveChannel")) halo.Gems.EnableScallopRemoveChannel = Convert.ToBoolean(gemParams["enableScallopRemoveChannel"]);
                if (gemParams.ContainsKey("widthGem")) halo.Gems.WidthGem = Convert.ToDouble(gemParams["widthGem"]);
                if (gemParams.ContainsKey("heightGem")) halo.Gems.HeightGem = Convert.ToDouble(gemParams["heightGem"]);
                if (gemParams.ContainsKey("railWidth")) halo.Gems.RailWidth = Convert.ToDouble(gemParams["railWidth"]);
                if (gemParams.ContainsKey("railHeight")) halo.Gems.RailHeight = Convert.ToDouble(gemParams["railHeight"]);
                if (gemParams.ContainsKey("widthProng")) halo.Gems.WidthProng = Convert.ToDouble(gemParams["widthProng"]);
                if (gemParams.ContainsKey("heightProng")) halo.Gems.HeightProng = Convert.ToDouble(gemParams["heightProng"]);
                if (gemParams.ContainsKey("automaticProngSize")) halo.Gems.AutomaticProngSize = Convert.ToBoolean(gemParams["automaticProngSize"]);
                // The prong diameters are copied into the Prongs section as well. An
                // externalDiameter or internalDiameter key in the Prongs dictionary is applied
                // later and so overrides this copy; for example 1.2 here and 1.0 there leaves
                // Prongs.ExternalDiameter at 1.0 while Gems keeps 1.2.
                if (gemParams.ContainsKey("prongExternalDiameter"))
                {
                    halo.Gems.ProngExternalDiameter = Convert.ToDouble(gemParams["prongExternalDiameter"]);
                    halo.Prongs.ExternalDiameter = halo.Gems.ProngExternalDiameter;
                }
                if (gemParams.ContainsKey("prongInternalDiameter"))
                {
                    halo.Gems.ProngInternalDiameter = Convert.ToDouble(gemParams["prongInternalDiameter"]);
                    halo.Prongs.InternalDiameter = halo.Gems.ProngInternalDiameter;
                }

                // Unlike the drill cutter, Cutters is not created here; when the model has none,
                // every cutters key is dropped.
                if (halo.Gems.Cutters != null)
                {
                    if (gemParams.ContainsKey("cuttersEnable")) halo.Gems.Cutters.Enable = Convert.ToBoolean(gemParams["cuttersEnable"]);
                    if (gemParams.ContainsKey("cuttersKeep")) halo.Gems.Cutters.Keep = Convert.ToBoolean(gemParams["cuttersKeep"]);
                    if (gemParams.ContainsKey("cuttersLength")) halo.Gems.Cutters.Length = Convert.ToDouble(gemParams["cuttersLength"]);
                    if (gemParams.ContainsKey("cuttersOverGirdle")) halo.Gems.Cutters.OverGirdle = Convert.ToDouble(gemParams["cuttersOverGirdle"]);
                    if (gemParams.ContainsKey("cuttersOverGirdleMiddle")) halo.Gems.Cutters.OverGirdleMiddle = Convert.ToDouble(gemParams["cuttersOverGirdleMiddle"]);
                    if (gemParams.ContainsKey("cuttersStartHeight")) halo.Gems.Cutters.StartHeight = Convert.ToDouble(gemParams["cuttersStartHeight"]);
                    if (gemParams.ContainsKey("cuttersStartWidth")) halo.Gems.Cutters.StartWidth = Convert.ToDouble(gemParams["cuttersStartWidth"]);
                    if (gemParams.ContainsKey("cuttersEndHeight")) halo.Gems.Cutters.EndHeight = Convert.ToDouble(gemParams["cuttersEndHeight"]);
                    if (gemParams.ContainsKey("cuttersEndWidth")) halo.Gems.Cutters.EndWidth = Convert.ToDouble(gemParams["cuttersEndWidth"]);
                    if (gemParams.ContainsKey("cuttersShapeFactor")) halo.Gems.Cutters.ShapeFactor = Convert.ToDouble(gemParams["cuttersShapeFactor"]);
                    // The shape name is parsed without regard to case, and a name that matches no
                    // MicroSettingCutterShape member leaves the shape unchanged.
                    if (gemParams.ContainsKey("cuttersShape") && Enum.TryParse<MicroSettingCutterShape>(Convert.ToString(gemParams["cuttersShape"]), true, out var pcShape)) halo.Gems.Cutters.Shape = pcShape;
                }

                // The VCutters keys are likewise dropped when the model has no VCutters object.
                if (halo.Gems.VCutters != null)
                {
                    if (gemParams.ContainsKey("vcuttersEnable")) halo.Gems.VCutters.Enable = Convert.ToBoolean(gemParams["vcuttersEnable"]);
                    if (gemParams.ContainsKey("vcuttersKeep")) halo.Gems.VCutters.Keep = Convert.ToBoolean(gemParams["vcuttersKeep"]);
                    if (gemParams.ContainsKey("vcuttersStartHeight")) halo.Gems.VCutters.StartHeight = Convert.ToDouble(gemParams["vcuttersStartHeight"]);
                    if (gemParams.ContainsKey("vcuttersStartWidth")) halo.Gems.VCutters.StartWidth = Convert.ToDouble(gemParams["vcuttersStartWidth"]);
                    if (gemParams.ContainsKey("vcuttersEndHeight")) halo.Gems.VCutters.EndHeight = Convert.ToDouble(gemParams["vcuttersEndHeight"]);
                    if (gemParams.ContainsKey("vcuttersEndWidth")) halo.Gems.VCutters.EndWidth = Convert.ToDouble(gemParams["vcuttersEndWidth"]);
                    if (gemParams.ContainsKey("vcuttersLength")) halo.Gems.VCutters.Length = Convert.ToDouble(gemParams["vcuttersLength"]);
                    if (gemParams.ContainsKey("vcuttersOverGirdle")) halo.Gems.VCutters.OverGirdle = Convert.ToDouble(gemParams["vcuttersOverGirdle"]);
                }
            }

            // Prong parameters (override the JSON values)
            if (prongParams != null)
            {
                // NumberOfProngs goes through Convert.ToInt32, which rounds a fractional value to
                // the nearest integer, with halves going to the even one, so 4.5 gives 4.
                if (prongParams.ContainsKey("numberOfProngs")) halo.Prongs.NumberOfProngs = Convert.ToInt32(prongParams["numberOfProngs"]);
                if (prongParams.ContainsKey("diameter")) halo.Prongs.Diameter = Convert.ToDouble(prongParams["diameter"]);
                if (prongParams.ContainsKey("heightOverGirdle")) halo.Prongs.HeightOverGirdle = Convert.ToDouble(prongParams["heightOverGirdle"]);
                if (prongParams.ContainsKey("capBump")) halo.Prongs.CapBump = Convert.ToDouble(prongParams["capBump"]);
                if (prongParams.ContainsKey("gemInside")) halo.Prongs.GemInside = Convert.ToDouble(prongParams["gemInside"]);
                if (prongParams.ContainsKey("rotation")) halo.Prongs.Rotation = Convert.ToDouble(prongParams["rotation"]);
                if (prongParams.ContainsKey("extensionForManufacturing")) halo.Prongs.ExtensionForManufacturing = Convert.ToDouble(prongParams["extensionForManufacturing"]);
                if (prongParams.ContainsKey("internalDiameter")) halo.Prongs.InternalDiameter = Convert.ToDouble(prongParams["internalDiameter"]);
                if (prongParams.ContainsKey("externalDiameter")) halo.Prongs.ExternalDiameter = Convert.ToDouble(prongParams["externalDiameter"]);
                if (prongParams.ContainsKey("moveInZ")) halo.Prongs.MoveInZ = Convert.ToDouble(prongParams["moveInZ"]);
                // Mode and capMode use Enum.Parse without regard to case; a name outside the enum
                // throws instead of being skipped, unlike prongType below.
                if (prongParams.ContainsKey("mode")) halo.Prongs.Mode = (HaloProngMode)Enum.Parse(typeof(HaloProngMode), prongParams["mode"].ToString(), true);
                if (prongParams.ContainsKey("capMode")) halo.Prongs.CapMode = (HaloProngCapMode)Enum.Parse(typeof(HaloProngCapMode), prongParams["capMode"].ToString(), true);
                if (prongParams.ContainsKey("capClawInside")) halo.Prongs.CapClawInside = Convert.ToDouble(prongParams["capClawInside"]);
                if (prongParams.ContainsKey("capClawTipHeight")) halo.Prongs.CapClawTipHeight = Convert.ToDouble(prongParams["capClawTipHeight"]);
                if (prongParams.ContainsKey("capClawTipWidth")) halo.Prongs.CapClawTipWidth = Convert.ToDouble(prongParams["capClawTipWidth"]);
                if (prongParams.ContainsKey("capClawTipDistance")) halo.Prongs.CapClawTipDistance = Convert.ToDouble(prongParams["capClawTipDistance"]);
                if (prongParams.ContainsKey("capClawTension")) halo.Prongs.CapClawTension = Convert.ToDouble(prongParams["capClawTension"]);
                // Here the keys differ from the property names: clawHeight sets CapClawHeight and
                // clawOnCurve sets CapClawOnCurve as an integer.
                if (prongParams.ContainsKey("clawHeight")) halo.Prongs.CapClawHeight = Convert.ToDouble(prongParams["clawHeight"]);
                if (prongParams.ContainsKey("clawOnCurve")) halo.Prongs.CapClawOnCurve = Convert.ToInt32(prongParams["clawOnCurve"]);
                // The prong type is trimmed, then parsed without regard to case; for example "
                // tulip " would match a Tulip member, and an unknown name leaves ProngType
                // unchanged.
                if (prongParams.ContainsKey("prongType") && Enum.TryParse<BasketProngType>(Convert.ToString(prongParams["prongType"])?.Trim(), true, out var pt)) halo.Prongs.ProngType = pt;
                if (prongParams.ContainsKey("overlap")) halo.Prongs.Overlap = Convert.ToDouble(prongParams["overlap"]);
                if (prongParams.ContainsKey("extendToBridge")) halo.Prongs.ExtendToBridge = Convert.ToBoolean(prongParams["extendToBridge"]);
                if (prongParams.ContainsKey("heightToBridge")) halo.Prongs.HeightToBridge = Convert.ToDouble(prongParams["heightToBridge"]);
                if (prongParams.ContainsKey("straightBridge")) halo.Prongs.StraightBridge = Convert.ToBoolean(prongParams["straightBridge"]);
            }

            // Compute
            var plane = gemObject.Plane;
            // These arrays are filled by Compute through ref parameters; any of them may still be
            // null afterwards.
            Brep[] breps = null, gemBreps = null;
            GemObject[] gemObjects = null;
            
            // A null, blank or unknown mode falls back to RENDER; for example " manufacturing " is
            // trimmed and parses to MANUFACTURING.
            string mode = "RENDER";
            DA.GetData(InComputationMode, ref mode);
            if (!Enum.TryParse(mode?.Trim(), true, out ComputationMode comp)) comp = ComputationMode.RENDER;
            
            // Center-stone prongs of the halo
            Brep[] centerProngs = null;

            try
            {
                // The halo is computed in the gem's plane, which is why the magnet code maps the
                // geometry back into that plane.
                var haloComputation = new ShapesKernel.Objects.HaloObject(halo, plane);
                var ok = haloComputation.Compute(comp, ref breps, ref gemObjects, ref gemBreps);
                // A false result is only a remark; the outputs are still set from whatever the
                // arrays hold.
                if (!ok) AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Halo computation reported failure.");

                // The centre-stone prongs are read after Compute, since the computation produces
                // them.
                centerProngs = haloComputation.CenterStoneProngs;
            }
            catch (ArgumentException ex)
            {
                // ArgumentException is caught before the general Exception so bad parameters get
                // their own message; both paths stop the solve before any geometry output is set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Halo parameters invalid: {ex.Message}");
                return;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Halo generation failed: {ex.Message}");
                return;
            }
            
            // With no gem objects the Gems and Meshes outputs are left unset. Null entries are
            // skipped, and a gem whose mesh fails is still output, so the two lists can differ in
            // length.
            if (gemObjects != null)
            {
                var ghGemObjects = new List<GH_GemObject>();
                var meshList = new List<Mesh>();
                foreach (var go in gemObjects)
                {
                    if (go == null) continue;
                    ghGemObjects.Add(new GH_GemObject(go));
                    try
                    {
                        var m = go.GetMesh();
                        if (m != null) meshList.Add(m);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Gem mesh failed: " + ex.Message);
                    }
                }
                DA.SetDataList(OutGems, ghGemObjects);
                DA.SetDataList(OutMeshes, meshList);
            }
            
            // A null breps array becomes an empty list, so Breps is always set once the
            // computation succeeds.
            var list = new List<Brep>(breps ?? Array.Empty<Brep>());
            DA.SetDataList(OutBreps, list);

            // The centre-stone prongs are parts apart: they leave the channel pieces out
            var cp = new List<Brep>(centerProngs ?? Array.Empty<Brep>());
            // The channel metal is every brep in the list that List.Contains does not find in the
            // centre-stone prongs, so the Parts output does not hold the prongs twice.
            var channelBreps = new List<Brep>();
            foreach (var b in list)
                if (!cp.Contains(b)) channelBreps.Add(b);

            // Magnet planes are set only when there is geometry; otherwise those four outputs stay
            // empty.
            if (list.Count > 0)
            {
                // Each brep is duplicated and moved into gem-plane coordinates, so its bounding
                // box lines up with the gem axes and the Breps output is left unmoved. The brep
                // with the largest box volume defines the extremes the magnets sit on.
                Transform worldToPlane = Transform.PlaneToPlane(plane, Plane.WorldXY);
                Transform planeToWorld = Transform.PlaneToPlane(Plane.WorldXY, plane);
                BoundingBox largestBb = BoundingBox.Empty;
                // Starting at double.MinValue lets even a flat box with zero volume be chosen when
                // it is the only one.
                double largestVol = double.MinValue;
                foreach (Brep brep in list)
                {
                    if (brep == null) continue;
                    Brep dup = brep.DuplicateBrep();
                    dup.Transform(worldToPlane);
                    BoundingBox bb = dup.GetBoundingBox(true);
                    if (bb.Volume > largestVol)
                    {
                        largestVol = bb.Volume;
                        largestBb = bb;
                    }
                }

                // Maps a gem-plane point back to world space and keeps the gem plane's axes, so
                // every magnet has the halo's orientation.
                Plane makePlane(Point3d p)
                {
                    p.Transform(planeToWorld);
                    var magnetPlane = plane;
                    magnetPlane.Origin = p;
                    return magnetPlane;
                }

                // The box stays invalid only when every brep was null, and then no magnet is set.
                if (largestBb.IsValid)
                {
                    // Each magnet is the midpoint of one side of the box. For example a box
                    // spanning X from -5 to 5, Y from -4 to 6 and Z from 0 to 2 gives north at (0,
                    // 6, 1) and west at (-5, 1, 1) before mapping back to world space.
                    DA.SetData(OutMagnetNorth,
                        makePlane(new Point3d(largestBb.Center.X, largestBb.Max.Y, largestBb.Center.Z)));
                    DA.SetData(OutMagnetSouth,
                        makePlane(new Point3d(largestBb.Center.X, largestBb.Min.Y, largestBb.Center.Z)));
                    DA.SetData(OutMagnetWest,
                        makePlane(new Point3d(largestBb.Min.X, largestBb.Center.Y, largestBb.Center.Z)));
                    DA.SetData(OutMagnetEast,
                        makePlane(new Point3d(largestBb.Max.X, largestBb.Center.Y, largestBb.Center.Z)));
                }
            }

            // The record as it is built: every value of the halo, same keys as the JSON input
            var build = HaloBackendSerializer.ToDictionary(halo);
            // The dictionary is built after every override, so the JSON output shows the values
            // actually used rather than the inputs as wired.
            DA.SetData(OutJson, new GH_ParamsDictionary(build));
            
            // The semantic text is derived from the same final halo model.
            var semantic = ArtisanGrasshopper.Semantics.GetSemantics(halo);
            DA.SetData(OutSemantic, semantic);

            // The parts for Capsule Output: the metal (the channel and the prongs), the gems as the
            // record says and the centre-stone prongs
            string material = null;
            // An empty Material is left to the PartsBuilder; per the input description it means
            // GOLD_WHITE_18.
            DA.GetData(InMaterial, ref material);
            // gemset.main is the part path used when the Part ID input is empty.
            var parts = new PartsBuilder(this, partId, "gemset.main", material);
            // The gem setting mode is taken from the built record, so it follows any override; it
            // is null when the key is missing or holds null.
            string gemMode = build != null && build.TryGetValue("halo_gems_setting_mode", out var gm) && gm != null ? gm.ToString() : null;
            // The channel metal goes under the part path itself together with the record; the
            // centre-stone prongs follow as their own metal part under halo_center_prongs.
            parts.Metal(null, null, channelBreps, build);
            // gemObjects may be null here when the computation returned no gems.
            parts.Gems("halo_gems", null, gemObjects, gemMode, null);
            parts.Metal("halo_center_prongs", null, cp, null);
            DA.SetDataList(OutParts, parts.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.HALO;

        /// <summary>
        /// Grasshopper identifies the component in saved files by this GUID, so changing it breaks
        /// existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7FA19AF5-69D3-4B28-83A7-0A28F7B25CC0");
    }

}
