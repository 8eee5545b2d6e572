/*
 * Builds a hidden halo (channel, small stones and centre-gem prongs) around a connected gem and
 * emits its breps, gems, meshes, cutters, four magnet planes, a JSON record, a semantic text, a
 * scheme and Capsule parts. SolveInstance layers its settings in a fixed order: a default or
 * deserialized HiddenHalo model, then the JSON record's sections, then whichever section
 * dictionaries and rail inputs are wired. ApplyProngs handles the prong dictionary, HasCorners
 * picks a square rail default for cornered stones, and gh maps gem-local magnet points back to
 * world planes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Gemsets.Trilogy;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using HiddenHaloModel = ShapesKernel.Models.HiddenHalo;

namespace ArtisanGrasshopper.Components.Gemsets.HiddenHalo
{
    /// <summary>
    /// "Hidden Halo" component. A hidden halo under a gem: a channel built on a profile, small stones
    /// in it and the central gem's own prongs. The rail is CIRCLE, OVAL or SQUARE. Takes the grouped
    /// Params dictionaries of the Hidden Halo (channel, gems, prongs, second channel) on top of the
    /// JSON record of the reader.
    /// </summary>
    public class HiddenHaloComponent : GH_Component
    {
        public HiddenHaloComponent()
          : base("Hidden Halo", "Hidden Halo",
              "Hidden halo under a gem: channel, small stones and centre-gem prongs on a CIRCLE, OVAL or SQUARE rail. Takes the Hidden Halo params dictionaries.",
              "Diamonds", "Gemsets")
        { }

        /// <summary>
        /// Registration order fixes each input's index. SolveInstance reads inputs through both the
        /// In* constants and literal numbers, so reordering inputs means updating both.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The gem is the only required input; without it SolveInstance stops with an error
            // after the Scheme output is set.
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Centre gem the hidden halo sits under", GH_ParamAccess.item);
            pManager.AddGenericParameter("Channel", "Channel", "Channel parameters (a Hidden Halo - Channel Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "Small stone parameters (a Hidden Halo - Gems Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs", "Centre-gem prong parameters (a Hidden Halo - Prongs Params). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Channel 2", "Channel 2",
                "Second channel under the first (a Hidden Halo - Channel 2 Params). It goes on top of the JSON input: only the values it carries change. Wired, it builds the second channel unless enable is false.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Rail Shape", "Rail Shape", "Rail shape: CIRCLE, OVAL or SQUARE. Wired, it wins over the JSON input. With neither: SQUARE fitted to the stone for princess, cushion, emerald, radiant, asscher and baguette centre stones, CIRCLE otherwise", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail X Length", "Rail X Length", "OVAL / SQUARE rail: X extent; 0 keeps the shape default. Wired, it wins over the JSON input.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Y Length", "Rail Y Length", "OVAL / SQUARE rail: Y extent; 0 keeps the shape default. Wired, it wins over the JSON input.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON", "The hidden halo record of the design: wire the JSON output of the Hidden Halo Reader. It sets the channels, the gems, the prongs and the rail; the section inputs then change only the values they carry. The JSON of a whole HiddenHalo model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).", GH_ParamAccess.item);
            // Marks indices 1 through 11 optional, leaving only the gem at index 0 required.
            for (int i = 1; i <= 11; i++) pManager[i].Optional = true;
        }

        /// <summary>
        /// Output order fixes the indices that SolveInstance writes through literal numbers; the
        /// Out* constants list the same slots.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Hidden halo breps", GH_ParamAccess.list);
            pManager.AddGenericParameter("Gems", "Gems", "Halo gems", GH_ParamAccess.list);
            pManager.AddGeometryParameter("Meshes", "Meshes", "Gem meshes", GH_ParamAccess.list);
            pManager.AddBrepParameter("Cutters", "Cutters", "Cutter breps", GH_ParamAccess.list);
            pManager.AddPlaneParameter("Magnet North", "Magnet North", "Channel ring extreme towards +Y of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet South", "Magnet South", "Channel ring extreme towards -Y of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet West", "Magnet West", "Channel ring extreme towards -X of the gem", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Magnet East", "Magnet East", "Channel ring extreme towards +X of the gem", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The hidden halo record as built: every value of the hidden halo, with the same keys as the JSON input (hidden_halo_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the hidden halo", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a hidden halo record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The parts of this hidden halo for Capsule Output: the prongs (<path>), the channel (<path>.hidden_halo) and its gems (<path>.hidden_halo_gems).", GH_ParamAccess.list);
        }

        /// <summary>
        /// These mirror the registration order above. Index 0 is the first parameter added, and so
        /// on.
        /// </summary>
        private const int InGem = 0;
        private const int InChannel = 1;
        private const int InGems = 2;
        private const int InProngs = 3;
        private const int InChannel2 = 4;
        private const int InRailShape = 5;
        private const int InRailX = 6;
        private const int InRailY = 7;
        private const int InComputationMode = 8;
        private const int InJson = 9;
        private const int InMaterial = 10;
        private const int InPartId = 11;
        private const int OutBreps = 0;
        private const int OutGems = 1;
        private const int OutMeshes = 2;
        private const int OutCutters = 3;
        private const int OutMagnetNorth = 4;
        private const int OutMagnetSouth = 5;
        private const int OutMagnetWest = 6;
        private const int OutMagnetEast = 7;
        private const int OutJson = 8;
        private const int OutSemantic = 9;
        private const int OutScheme = 10;
        private const int OutParts = 11;

        // Indices into the reader's sections: rail shape, rail X, rail Y.
        private const int SecRailShape = 4;
        private const int SecRailX = 5;
        private const int SecRailY = 6;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails, nothing is written and every output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            string partPath = null;
            // The part path is read before anything else because the Scheme output below nests its
            // keys under it.
            DA.GetData(11, ref partPath);
            // Declared before any early return, so downstream can connect on an empty scene.
            DA.SetData(10, ArtisanGrasshopper.Components.Util.RecordInput.Scheme(ArtisanGrasshopper.Components.Readers.Primary.GemsetSchemes.ForType(ArtisanGrasshopper.Components.Readers.Primary.GemsetType.HiddenHalo), "gemset", partPath));

            GH_GemObject ghGem = null;
            // Both an unconnected gem and a wrapper holding no GemObject end here. Scheme has
            // already been set, so it still reaches downstream components.
            if (!DA.GetData(0, ref ghGem) || ghGem?.Value == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }
            GemObject gemObject = ghGem.Value;

            // Each section dictionary may come back null or empty when unwired. The later Channel
            // 2 and Prongs steps treat that as nothing to apply.
            var channelDict = TrilogyShared.ReadDict(DA, 1);
            var gemsDict = TrilogyShared.ReadDict(DA, 2);
            var prongsDict = TrilogyShared.ReadDict(DA, 3);
            var channel2Dict = TrilogyShared.ReadDict(DA, 4);

            // The JSON is the record of a design: it sets the rail; the section inputs on top.
            if (!ArtisanGrasshopper.Components.Util.RecordInput.Read(this, DA, 9, "hidden_halo_", out JObject json, out string connectorJson))
                return;
            string shapeText = null;
            // A rail input counts as wired only when a source is connected, so a value stored on
            // the input itself is ignored. Blank text also counts as not wired.
            bool shapeWired = DA.GetData(InRailShape, ref shapeText) && Params.Input[InRailShape].SourceCount > 0 && !string.IsNullOrWhiteSpace(shapeText);
            double squareX = 0, squareY = 0;
            // Unwired, squareX and squareY stay 0, which the rail-length step further down
            // ignores.
            bool railXWired = DA.GetData(InRailX, ref squareX) && Params.Input[InRailX].SourceCount > 0;
            bool railYWired = DA.GetData(InRailY, ref squareY) && Params.Input[InRailY].SourceCount > 0;
            if (json != null)
            {
                var sections = GemsetHiddenHaloReaderComponent.Sections;
                // JSON values on top of the connectors: anything a connector carries is kept, the rest come from the JSON.
                channelDict = ArtisanGrasshopper.Components.Util.RecordInput.Over(ParamsDictionaryReaderComponent.Connector<HiddenHaloChannelReaderComponent>(json, this), channelDict);
                gemsDict = ArtisanGrasshopper.Components.Util.RecordInput.Over(ParamsDictionaryReaderComponent.Connector<HiddenHaloGemsReaderComponent>(json, this), gemsDict);
                prongsDict = ArtisanGrasshopper.Components.Util.RecordInput.Over(ParamsDictionaryReaderComponent.Connector<HiddenHaloProngsReaderComponent>(json, this), prongsDict);
                channel2Dict = ArtisanGrasshopper.Components.Util.RecordInput.Over(ParamsDictionaryReaderComponent.Connector<HiddenHaloChannel2ReaderComponent>(json, this), channel2Dict);
                // The JSON rail shape is used only when no Rail Shape input is wired.
                if (!shapeWired)
                    shapeText = sections[SecRailShape].Build(json, this) as string;
                // A shape taken from the JSON also raises shapeWired. It is then validated exactly
                // like a wired one, and the cornered-stone square default is skipped.
                if (!string.IsNullOrWhiteSpace(shapeText)) shapeWired = true;
                // A JSON rail length is used only when the wired value is absent and the section
                // builds a double; anything else leaves the length at 0.
                if (!railXWired && sections[SecRailX].Build(json, this) is double jx) { squareX = jx; railXWired = true; }
                if (!railYWired && sections[SecRailY].Build(json, this) is double jy) { squareY = jy; railYWired = true; }
            }

            var mode = TrilogyShared.ReadMode(DA, 8);

            HiddenHaloModel halo = null;
            // connectorJson is set only when the JSON input holds a whole HiddenHalo model, which
            // is then the base that everything else is applied on top of.
            if (connectorJson != null)
            {
                // A model that fails to deserialize stops the solve with an error, and no geometry
                // is produced.
                try { halo = JsonConvert.DeserializeObject<HiddenHaloModel>(connectorJson); }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // No JSON: the default channel profile and the closed prong profile of the library.
            if (halo == null)
            {
                // Without a model, the library's default channel profile and closed prong profile
                // seed a fresh one.
                var channelProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CHANNEL_PROFILE);
                var prongProfile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CLOSED_PROFILE);
                halo = new HiddenHaloModel(channelProfile, prongProfile);
                halo.Prong = HiddenHaloModel.DefaultProng(prongProfile);
                // Only this default path sets RemoveGemsOnProngs; a deserialized model keeps its
                // own value.
                halo.Gems.RemoveGemsOnProngs = true;
            }

            // The gem is set before any dictionary is applied, so the section values work on a
            // model that already knows its centre stone.
            halo.SetGem(gemObject.Gem);
            TrilogyShared.Apply(halo.Channel, channelDict, this);
            // A wired Channel 2 without a second channel takes the defaults first; it is enabled unless it says otherwise.
            if (channel2Dict != null && channel2Dict.Count > 0)
            {
                // A non-empty Channel 2 dictionary on a model without a second channel first
                // creates a default one from the main channel's profile. For example, {"height":
                // 0.8} yields a default second channel with height 0.8.
                if (halo.SecondChannel == null) halo.SecondChannel = HiddenHaloModel.DefaultSecondChannel(halo.Channel?.Profile);
                // Enable is forced to true only when the dictionary has no "enable" key. An
                // explicit false is still applied by the Apply call that follows.
                if (!channel2Dict.ContainsKey("enable")) halo.SecondChannel.Enable = true;
                TrilogyShared.Apply(halo.SecondChannel, channel2Dict, this);
            }
            // Whatever either path left without a profile follows the main channel's one.
            if (halo.SecondChannel != null && halo.SecondChannel.Profile == null)
                halo.SecondChannel.Profile = halo.Channel?.Profile;
            TrilogyShared.Apply(halo.Gems, gemsDict, this);
            // Prongs go last among the dictionaries; ApplyProngs returns at once for a null or
            // empty dictionary.
            ApplyProngs(halo, prongsDict);

            // With no rail set at all, frame the stone: a square one for a cornered centre stone.
            // A wired shape or a JSON model keeps its own say.
            if (!shapeWired && connectorJson == null && HasCorners(gemObject.Gem.Shape))
            {
                // Lengths of 0 tell the rail to keep the shape's default extent. For example, a
                // princess stone with no shape wired and no JSON model gets a SQUARE rail at
                // default size.
                halo.RailShape = "SQUARE";
                halo.SquareXLength = 0;
                halo.SquareYLength = 0;
            }

            if (shapeWired)
            {
                // Input is trimmed and upper-cased, so " oval " becomes "OVAL". Unknown text only
                // warns and leaves the model's current rail shape in place.
                string rail = shapeText.Trim().ToUpperInvariant();
                if (rail == "CIRCLE" || rail == "OVAL" || rail == "SQUARE")
                    halo.RailShape = rail;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown rail shape '{shapeText}': CIRCLE, OVAL or SQUARE.");
            }
            // Only positive lengths are applied, and they go to the square or the oval fields
            // depending on the rail shape in effect. With a CIRCLE rail and X = 5, OvalXLength
            // becomes 5 and the square lengths are left alone.
            if (squareX > 0 || squareY > 0)
            {
                bool square = string.Equals(halo.RailShape, "SQUARE", StringComparison.OrdinalIgnoreCase);
                if (squareX > 0) { if (square) halo.SquareXLength = squareX; else halo.OvalXLength = squareX; }
                if (squareY > 0) { if (square) halo.SquareYLength = squareY; else halo.OvalYLength = squareY; }
            }

            Brep[] breps = null;
            GemObject[] gems = null;
            Brep[] cutters = null;
            Brep[] channelBreps = null;
            Brep[] prongBreps = null;

            try
            {
                // The halo is computed in the centre gem's plane, so every output lies in that
                // frame.
                var hho = new HiddenHaloObject(halo, gemObject.Plane);
                // A false return only warns. The outputs below are still filled from whatever the
                // out arrays hold, which may be null.
                if (!hho.Compute(mode, out breps, out gems, out cutters))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Hidden halo computation reported failure.");
                // The channel and prong breps are kept separately because the parts below split
                // metal by piece.
                channelBreps = hho.ChannelBreps;
                prongBreps = hho.ProngBreps;
            }
            catch (ArgumentException aex)
            {
                // The ArgumentException catch must precede the general one. It reports bad
                // parameters differently from other failures, and both stop the solve before any
                // output except Scheme is set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Hidden halo parameters invalid: " + aex.Message);
                return;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Hidden halo generation failed: " + ex.Message);
                return;
            }

            DA.SetDataList(0, breps);
            DA.SetDataList(1, TrilogyShared.WrapGems(gems));

            var meshes = new List<Mesh>();
            if (gems != null)
                foreach (var gem in gems)
                {
                    Mesh m = null;
                    // A gem whose mesh fails or is null is skipped, so the Meshes list can be
                    // shorter than the Gems list.
                    try { m = gem?.GetMesh(); } catch { }
                    if (m != null) meshes.Add(m);
                }
            DA.SetDataList(2, meshes);
            DA.SetDataList(3, cutters);

            // Magnets on the largest piece (by its bounding box in the gem's own space), at its
            // extremes towards X and Y of the gem.
            if (breps != null && breps.Length > 0)
            {
                (Transform forward, Plane gemPlane) pf;
                pf.gemPlane = gemObject.Plane;
                // toLocal brings breps into the gem's frame for axis-aligned boxes; forward maps
                // the chosen points back out.
                var toLocal = Transform.PlaneToPlane(pf.gemPlane, Plane.WorldXY);
                pf.forward = Transform.PlaneToPlane(Plane.WorldXY, pf.gemPlane);
                BoundingBox channelBb = BoundingBox.Empty;
                double best = double.MinValue;
                foreach (var brep in breps)
                {
                    if (brep == null) continue;
                    // A duplicate is moved so that the breps already sent to the Breps output are
                    // not transformed.
                    var local = brep.DuplicateBrep();
                    local.Transform(toLocal);
                    var lb = local.GetBoundingBox(true);
                    // The strict comparison keeps the first of equally sized boxes. Because best
                    // starts at double.MinValue, any non-null brep replaces the initial empty box.
                    if (lb.Volume <= best) continue;
                    best = lb.Volume;
                    channelBb = lb;
                }
                if (channelBb.IsValid)
                {
                    // Each magnet sits at the box's extreme on one axis and its centre on the
                    // other two. For a box spanning Y from -4 to 4, North is at local Y = 4 and
                    // South at Y = -4, both at the centre X and Z.
                    DA.SetData(4, gh(new Point3d(channelBb.Center.X, channelBb.Max.Y, channelBb.Center.Z), ref pf));
                    DA.SetData(5, gh(new Point3d(channelBb.Center.X, channelBb.Min.Y, channelBb.Center.Z), ref pf));
                    DA.SetData(6, gh(new Point3d(channelBb.Min.X, channelBb.Center.Y, channelBb.Center.Z), ref pf));
                    DA.SetData(7, gh(new Point3d(channelBb.Max.X, channelBb.Center.Y, channelBb.Center.Z), ref pf));
                }
            }

            // The record is taken from the model as configured, so it reflects every layer applied
            // above rather than the computed geometry.
            var record = HiddenHaloBackendSerializer.ToDictionary(halo);
            DA.SetData(8, new GH_ParamsDictionary(record));
            string semanticDescription = Semantics.GetSemantics(halo);
            DA.SetData(9, semanticDescription);
            // Three parts: the prongs (the central stone's), the channel and its small stones.
            string material = null;
            DA.GetData(10, ref material);
            // An empty Part ID falls back to "gemset.main", and the material token is passed
            // through to the builder.
            var pb = new PartsBuilder(this, partPath, "gemset.main", material);
            // The full record rides only on the prong part at the base path; the channel and gem
            // parts go under their own suffixes without it.
            pb.Metal(null, null, prongBreps, record);
            pb.Metal("hidden_halo", null, channelBreps, null);
            pb.Gems("hidden_halo_gems", null, gems, "CHANNEL");
            DA.SetDataList(11, pb.Parts);
        }

        /// <summary>
        /// Only the values of the Prongs Params dictionary that are there: prong mode, style and offset are
        /// handled here, the rest write into the model's prong profile.
        /// </summary>
        private void ApplyProngs(HiddenHaloModel halo, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // Applies the Prongs dictionary one key at a time. The mode, style and offset keys are
            // handled here, and every other key is forwarded to ShankDictionary.Apply on the prong
            // profile.
            if (dict == null || dict.Count == 0) return;
            // Keep the prongs the model already has; only a model without any takes the default ones.
            if (halo.Prong == null) halo.Prong = HiddenHaloModel.DefaultProng(null);
            var rest = new System.Collections.Generic.Dictionary<string, object>();
            foreach (var kvp in dict)
            {
                // Values are compared upper-cased and trimmed, so "claw" and " CLAW " both match;
                // the keys themselves must match exactly.
                string sv = Convert.ToString(kvp.Value)?.Trim().ToUpperInvariant();
                switch (kvp.Key)
                {
                    case "mode":
                        if (sv == "CLAW") halo.Prong.Mode = BasketProngMode.CLAW;
                        else if (sv == "CIRCLE" || sv == "DEFAULT") halo.Prong.Mode = BasketProngMode.DEFAULT;
                        else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown prong mode '{kvp.Value}': CIRCLE or CLAW.");
                        break;
                    // STRAIGHT for a straight arm, BEND for a curved one and STEPPED for the stepped profile.
                    case "style":
                        // Each style sets both flags, so switching from STEPPED to STRAIGHT also
                        // clears the stepped flag.
                        if (sv == "STEPPED") { halo.Prong.SteppedProng = true; halo.Prong.StraightProng = false; }
                        else if (sv == "STRAIGHT") { halo.Prong.SteppedProng = false; halo.Prong.StraightProng = true; }
                        else if (sv == "BEND" || sv == "CURVED") { halo.Prong.SteppedProng = false; halo.Prong.StraightProng = false; }
                        else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown prong style '{kvp.Value}': STRAIGHT, BEND or STEPPED.");
                        break;
                    case "offset":
                        try { halo.ProngOffset = Convert.ToDouble(kvp.Value); }
                        catch { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Prong offset is not a number."); }
                        break;
                    default:
                        // For example, {"mode": "claw", "width": 0.5} sets the CLAW mode and
                        // forwards only width here.
                        rest[kvp.Key] = kvp.Value;
                        break;
                }
            }
            // Receives only the keys not handled above, which may be none.
            ShankDictionary.Apply(halo.Prong, rest, this);
        }

        /// <summary>
        /// Loading a saved component goes through ReaderIO.Read, with the base Read passed in.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSET_HIDDEN_HALO;
        public override Guid ComponentGuid => new Guid("C1D8F3A6-2E4B-4C79-9A15-7F0B3D6E8C21");

        /// <summary>True for the cornered shapes: the hidden halo's own rail needs a square one.</summary>
        private static bool HasCorners(GemShape shape)
        {
            // Lists the six shapes that the rail default treats as cornered; every other shape,
            // including any added later, returns false.
            switch (shape)
            {
                case GemShape.PRINCESS:
                case GemShape.CUSHION:
                case GemShape.EMERALD:
                case GemShape.RADIANT:
                case GemShape.ASSCHER:
                case GemShape.BAGUETTE: return true;
                default: return false;
            }
        }

        // A point in rail-local space back to the world, oriented like the plane the breps are in.
        private static Plane gh(Point3d p, ref (Transform forward, Plane gemPlane) pf)
        {
            // Moves the local point into the world with the forward transform and reuses the gem
            // plane's axes, so every magnet has the gem's orientation.
            p.Transform(pf.forward);
            var plane = pf.gemPlane;
            plane.Origin = p;
            return plane;
        }
    }
}
