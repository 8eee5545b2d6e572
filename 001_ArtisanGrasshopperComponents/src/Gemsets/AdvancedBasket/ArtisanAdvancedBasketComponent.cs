/*
 * Builds advanced basket geometry on a gem. The model starts from optional JSON, and it is
 * overridden by the Gem pin and by any wired prong or rail dictionaries. The computation mode text
 * is parsed, AdvancedBasketObject computes the geometry on the gem's plane, and the component
 * outputs the breps, the rail gems and a dictionary of the model as it was actually built.
 * ApplyProngDict and ApplyRailDict are internal static so other components can reuse them; they
 * overwrite only the fields whose keys are present.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using Rhino.Geometry;
using Newtonsoft.Json;
using AdvancedBasketModel = ShapesKernel.Models.AdvancedBasket;

namespace ArtisanGrasshopper.Components.Gemsets.AdvancedBasket
{
    public class ArtisanAdvancedBasketComponent : GH_Component
    {
        /// <summary>
        /// These input indices must match the order of the AddParameter calls in
        /// RegisterInputParams.
        /// </summary>
        private const int InGem = 0;
        private const int InProngs = 1;
        private const int InRails = 2;
        private const int InComputationMode = 3;
        private const int InJson = 4;

        /// <summary>
        /// These output indices follow the order in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutRailGems = 1;
        private const int OutJson = 2;

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap? Icon => Properties.Resources.ADVANCED_BASKET;

        public override Guid ComponentGuid => new Guid("8f3a2d71-4b9e-4c6a-a1d2-5e7f90c3b8a4");

        public ArtisanAdvancedBasketComponent() : base(
            "Advanced Basket",
            "AdvancedBasket",
            "Creates an advanced basket (per-prong and per-rail control) from a GemObject",
            "Diamonds",
            "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the advanced basket for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Prongs", "Prongs", "One dictionary per prong (Advanced Basket - Prong Parameters). When wired, this list replaces the prong list coming from the JSON input.", GH_ParamAccess.list);
            pManager.AddGenericParameter("Rails", "Rails", "One dictionary per rail (Advanced Basket - Rail Parameters). When wired, this list replaces the rail list coming from the JSON input.", GH_ParamAccess.list);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER. The advanced basket geometry is currently mode-independent (the manufacturing extension is a per-prong parameter).", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of an AdvancedBasket. The full model, including the prong and rail lists and their custom profile assets, can be provided here.", GH_ParamAccess.item);

            // Indices 1 to 4 are optional, but Gem (index 0) stays required, so a missing gem
            // stops SolveInstance at its first GetData.
            for (var i = 1; i <= 4; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the advanced basket", GH_ParamAccess.list);
            pManager.AddGenericParameter("Rail Gems", "Rail Gems", "Gem geometries of the rail gems: the stones of every rail that carries gems (empty when none does)", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The advanced basket values as built (reader-compatible keys). A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Loading saved definitions goes through ReaderIO.Read, which receives base.Read as a
        /// callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            GH_GemObject? gem = null;

            // With no gem the method returns quietly, with no runtime message.
            if (!DA.GetData(InGem, ref gem)) { return; }
            var gemObject = gem?.Value;
            if (gemObject == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            var prongs = new List<Grasshopper.Kernel.Types.GH_ObjectWrapper>();
            var rails = new List<Grasshopper.Kernel.Types.GH_ObjectWrapper>();
            string? jsonInput = null;

            DA.GetDataList(InProngs, prongs);
            DA.GetDataList(InRails, rails);
            // If JSON is unwired, jsonInput stays null and the model is built from defaults.
            DA.GetData(InJson, ref jsonInput);

            AdvancedBasketModel? model = null;
            if (!string.IsNullOrWhiteSpace(jsonInput))
            {
                try
                {
                    // JsonConvert returns null for the literal text "null", and the ??= below
                    // covers that case.
                    model = JsonConvert.DeserializeObject<AdvancedBasketModel>(jsonInput!);
                }
                catch (Exception ex)
                {
                    // A parse error ends the solve before any output is set.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // Prongs and Rails are made non-null here, so the Length checks and replacements below
            // never meet null.
            model ??= new AdvancedBasketModel();
            model.Prongs ??= [];
            model.Rails ??= [];

            // An advanced basket must always carry its gem: the main Gem pin wins over
            // the JSON, which can therefore be wired without one.
            if (gemObject.Gem != null)
                model.Gem = gemObject.Gem;

            // Wired prong dictionaries replace the JSON prong list (missing keys keep defaults).
            if (Params.Input[InProngs].SourceCount > 0 && prongs.Count > 0)
            {
                // Entries that are not dictionaries are skipped. If every entry is skipped, the
                // JSON prong list is still replaced, by an empty array.
                var list = new List<AdvancedBasketProng>();
                foreach (var wrapper in prongs)
                {
                    if (wrapper?.Value is not Dictionary<string, object> dict) continue;

                    var p = new AdvancedBasketProng();
                    // Each prong starts from AdvancedBasketProng defaults, and only the keys
                    // present in the dictionary change it.
                    ApplyProngDict(p, dict);
                    list.Add(p);
                }

                // The prongs are ordered by Position, not by wiring order; for example, positions
                // 90, 0 and 180 become 0, 90 and 180. List.Sort is not stable, so prongs with
                // equal positions may change order.
                list.Sort((a, b) => a.Position.CompareTo(b.Position));
                model.Prongs = list.ToArray();
            }

            // Wired rail dictionaries replace the JSON rail list.
            if (Params.Input[InRails].SourceCount > 0 && rails.Count > 0)
            {
                var list = new List<AdvancedBasketRail>();
                foreach (var wrapper in rails)
                {
                    if (wrapper?.Value is not Dictionary<string, object> dict) continue;

                    var r = new AdvancedBasketRail();
                    // Passing this component as host turns on handling of the nested "gems"
                    // record.
                    ApplyRailDict(r, dict, this);
                    list.Add(r);
                }

                list.Sort((a, b) => a.Position.CompareTo(b.Position));
                model.Rails = list.ToArray();
            }

            // This is only a warning; the computation still runs with empty lists.
            if (model.Prongs.Length == 0 && model.Rails.Length == 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The advanced basket has no prongs or rails. Wire Prongs / Rails or provide them through the JSON input.");

            // The text is trimmed and matched without regard to case, so " manufacturing" parses.
            // Null or unmatched text falls back to Render with a warning.
            string? modeText = "RENDER";
            DA.GetData(InComputationMode, ref modeText);
            if (!Enum.TryParse(modeText?.Trim(), true, out ComputationMode mode))
            {
                mode = ComputationMode.Render;
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unknown computation mode; expected RENDER or MANUFACTURING.");
            }

            // The gem's plane places the whole basket.
            var plane = gemObject.Plane;

            Brep[]? breps = null;
            GemObject[]? railGems = null;

            try
            {
                var obj = new AdvancedBasketObject(model, plane);
                // A false result only raises a warning. RailGems is still read and the outputs are
                // still set with whatever breps holds.
                if (!obj.Compute(mode, ref breps))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Advanced basket computation produced no geometry.");

                railGems = obj.RailGems();
            }
            catch (Exception ex)
            {
                // Any exception from construction, Compute or RailGems ends the solve with no
                // outputs set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Advanced basket generation failed: {ex.Message}");
                return;
            }

            DA.SetDataList(OutBreps, breps);
            // The rail gems are wrapped by the basic basket component's WrapGems helper.
            DA.SetDataList(OutRailGems, Basket.ArtisanBasketComponent.WrapGems(railGems));
            // The model is serialized after all overrides, so the JSON output reflects the gem pin
            // and the wired lists, not the raw JSON input.
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(AdvancedBasketBackendSerializer.ToDictionary(model)));
        }

        /// <summary>
        /// Values go through Convert, so a double, an int or a numeric string all work; for example
        /// 2 or "2.5" give 2.0 or 2.5. An unrecognized mode name is ignored and the current mode is
        /// kept.
        /// </summary>
        internal static void ApplyProngDict(AdvancedBasketProng p, Dictionary<string, object> d)
        {
            if (d.ContainsKey("mode") && Enum.TryParse<AdvancedBasketProngMode>(Convert.ToString(d["mode"])?.Trim(), true, out var mode))
                p.Mode = mode;

            if (d.ContainsKey("position")) p.Position = Convert.ToDouble(d["position"]);
            if (d.ContainsKey("diameter")) p.Diameter = Convert.ToDouble(d["diameter"]);
            if (d.ContainsKey("bottomDiameter")) p.BottomDiameter = Convert.ToDouble(d["bottomDiameter"]);
            if (d.ContainsKey("height")) p.Height = Convert.ToDouble(d["height"]);
            if (d.ContainsKey("gemInside")) p.GemInside = Convert.ToDouble(d["gemInside"]);
            if (d.ContainsKey("overGirdle")) p.OverGirdle = Convert.ToDouble(d["overGirdle"]);
            if (d.ContainsKey("bottomRailInside")) p.BottomRailInside = Convert.ToDouble(d["bottomRailInside"]);
            if (d.ContainsKey("bottomToCenter")) p.BottomToCenter = Convert.ToBoolean(d["bottomToCenter"]);
            if (d.ContainsKey("middleGemInside")) p.MiddleGemInside = Convert.ToDouble(d["middleGemInside"]);
            if (d.ContainsKey("middleBottomInside")) p.MiddleBottomInside = Convert.ToDouble(d["middleBottomInside"]);
            if (d.ContainsKey("rotation")) p.Rotation = Convert.ToDouble(d["rotation"]);
            if (d.ContainsKey("straightProng")) p.StraightProng = Convert.ToBoolean(d["straightProng"]);
            if (d.ContainsKey("inclination")) p.Inclination = Convert.ToDouble(d["inclination"]);
            if (d.ContainsKey("inclinationZ")) p.InclinationZ = Convert.ToDouble(d["inclinationZ"]);
            if (d.ContainsKey("angle")) p.Angle = Convert.ToDouble(d["angle"]);
            if (d.ContainsKey("tangent")) p.Tangent = Convert.ToBoolean(d["tangent"]);
            if (d.ContainsKey("extensionForManufacturing")) p.ExtensionForManufacturing = Convert.ToDouble(d["extensionForManufacturing"]);

            // The as cast sets Profile to null when the value is not an Asset.
            if (d.ContainsKey("profile")) p.Profile = d["profile"] as Asset;
            if (d.ContainsKey("bottomUseCustomProfile")) p.BottomUseCustomProfile = Convert.ToBoolean(d["bottomUseCustomProfile"]);
            if (d.ContainsKey("offsetThickness")) p.OffsetThickness = Convert.ToDouble(d["offsetThickness"]);
            if (d.ContainsKey("offsetLength")) p.OffsetLength = Convert.ToDouble(d["offsetLength"]);
            if (d.ContainsKey("offsetAngle")) p.OffsetAngle = Convert.ToDouble(d["offsetAngle"]);
            if (d.ContainsKey("offsetFillet")) p.OffsetFillet = Convert.ToDouble(d["offsetFillet"]);
            if (d.ContainsKey("offsetBottomThickness")) p.OffsetBottomThickness = Convert.ToDouble(d["offsetBottomThickness"]);
            if (d.ContainsKey("offsetBottomLength")) p.OffsetBottomLength = Convert.ToDouble(d["offsetBottomLength"]);
            if (d.ContainsKey("offsetBottomAngle")) p.OffsetBottomAngle = Convert.ToDouble(d["offsetBottomAngle"]);
            if (d.ContainsKey("offsetBottomFillet")) p.OffsetBottomFillet = Convert.ToDouble(d["offsetBottomFillet"]);
            if (d.ContainsKey("vThickness")) p.VThickness = Convert.ToDouble(d["vThickness"]);
            if (d.ContainsKey("vLength")) p.VLength = Convert.ToDouble(d["vLength"]);

            // These keys match those produced by the claw parameters component; capClawOnCurve is
            // the only integer among them.
            if (d.ContainsKey("capClawGemInside")) p.CapClawGemInside = Convert.ToDouble(d["capClawGemInside"]);
            if (d.ContainsKey("capClawHeight")) p.CapClawHeight = Convert.ToDouble(d["capClawHeight"]);
            if (d.ContainsKey("capClawTension")) p.CapClawTension = Convert.ToDouble(d["capClawTension"]);
            if (d.ContainsKey("capClawOnCurve")) p.CapClawOnCurve = Convert.ToInt32(d["capClawOnCurve"]);
            if (d.ContainsKey("clawCapDistance")) p.ClawCapDistance = Convert.ToDouble(d["clawCapDistance"]);
            if (d.ContainsKey("clawCapHeight")) p.ClawCapHeight = Convert.ToDouble(d["clawCapHeight"]);
            if (d.ContainsKey("clawTipWidth")) p.ClawTipWidth = Convert.ToDouble(d["clawTipWidth"]);
            if (d.ContainsKey("clawTipSmoothness")) p.ClawTipSmoothness = Convert.ToDouble(d["clawTipSmoothness"]);
        }

        /// <summary>
        /// This mirrors ApplyProngDict for rails. The nested gems record is applied only when a
        /// host component is given; without one, the "gems" key is ignored.
        /// </summary>
        internal static void ApplyRailDict(AdvancedBasketRail r, Dictionary<string, object> d, Grasshopper.Kernel.GH_Component? host = null)
        {
            if (d.ContainsKey("mode") && Enum.TryParse<AdvancedBasketRailMode>(Convert.ToString(d["mode"])?.Trim(), true, out var mode))
                r.Mode = mode;

            if (d.ContainsKey("position")) r.Position = Convert.ToDouble(d["position"]);
            if (d.ContainsKey("width")) r.Width = Convert.ToDouble(d["width"]);
            if (d.ContainsKey("height")) r.Height = Convert.ToDouble(d["height"]);
            if (d.ContainsKey("underGirdle")) r.UnderGirdle = Convert.ToDouble(d["underGirdle"]);
            if (d.ContainsKey("rotation")) r.Rotation = Convert.ToDouble(d["rotation"]);
            if (d.ContainsKey("bendHeight")) r.BendHeight = Convert.ToDouble(d["bendHeight"]);
            if (d.ContainsKey("bendRotation")) r.BendRotation = Convert.ToDouble(d["bendRotation"]);
            if (d.ContainsKey("gemSizePercentage")) r.GemSizePercentage = Convert.ToDouble(d["gemSizePercentage"]);
            if (d.ContainsKey("filletRadius")) r.FilletRadius = Convert.ToDouble(d["filletRadius"]);
            if (d.ContainsKey("offsetY")) r.OffsetY = Convert.ToDouble(d["offsetY"]);
            if (d.ContainsKey("chamfer")) r.Chamfer = Convert.ToBoolean(d["chamfer"]);
            if (d.ContainsKey("chamferOffset")) r.ChamferOffset = Convert.ToDouble(d["chamferOffset"]);

            // Each of the three rail enums is parsed without regard to case, and an unknown name
            // leaves the field as it was.
            if (d.ContainsKey("creationMode") && Enum.TryParse<RailCreationMode>(Convert.ToString(d["creationMode"])?.Trim(), true, out var creationMode))
                r.CreationMode = creationMode;
            if (d.ContainsKey("profilePosition") && Enum.TryParse<RailProfilePosition>(Convert.ToString(d["profilePosition"])?.Trim(), true, out var profilePosition))
                r.ProfilePosition = profilePosition;
            if (d.ContainsKey("profileMirror") && Enum.TryParse<RailProfileMirror>(Convert.ToString(d["profileMirror"])?.Trim(), true, out var profileMirror))
                r.ProfileMirror = profileMirror;

            if (d.ContainsKey("profile")) r.Profile = d["profile"] as Asset;

            // The "gems" value must itself be a Dictionary<string, object>; any other type is
            // skipped.
            if (host is not null && d.ContainsKey("gems") && d["gems"] is Dictionary<string, object> gemsDict)
            {
                // A default fit is created only when the rail has none, so the record is merged
                // into existing values and does not replace them.
                r.Gems ??= BasketRailGemsFit.Default();
                Basket.ArtisanBasketComponent.ApplyRailGemsRecord(host, r.Gems, gemsDict, true, "Rail Gems");
            }
        }
    }
}
