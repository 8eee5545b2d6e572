/*
 * Builds the brep parts of a three-stone trellis setting from three gems, and reports the values
 * it built them with. SolveInstance reads the gems and the optional inputs. It takes a
 * TrilogyTrellis model from the JSON input, or a fresh default one. It then lays the wired
 * vertical separation and each section dictionary over that model, so any key missing from a
 * dictionary keeps the base value. The gem planes give a construction plane, which places the
 * default ring curve when no valid curve is wired. A TrilogyTrellisObject computes the breps in
 * the chosen mode, and the overlaid model goes out as a dictionary.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.TrilogyTrellis
{
    public class ArtisanTrilogyTrellisComponent : GH_Component
    {
        /// <summary>
        /// Output indices; they follow the order in which RegisterOutputParams adds the outputs.
        /// </summary>
        const int OutBreps = 0;
        const int OutJson = 1;

        /// <summary>
        /// Input indices; each must match the position at which its parameter is added in
        /// RegisterInputParams, because SolveInstance and the optional loop address inputs by these
        /// numbers.
        /// </summary>
        const int InGems = 0;
        const int InRingCurve = 1;
        const int InDiameter = 2;
        const int InShankProngs = 3;
        const int InCrossProngs = 4;
        const int InUpperRail = 5;
        const int InSideRail = 6;
        const int InCurveVerticalSeparation = 7;
        const int InComputationMode = 8;
        const int InJson = 9;

        public ArtisanTrilogyTrellisComponent()
          : base("Trilogy Trellis", "TrilogyTrellis",
              "Creates a trellis-style gemset over a three stones set (center gem + two side gems, as output by the Three Stones component)",
              "Diamonds",
              "Gemsets - Trilogy")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Gems is the only required input, and the order of the list decides which gem is
            // treated as the center.
            pManager.AddParameter(new Param_GemObject(), "Gems", "Gems",
                "The three gems of the set: center, side A, side B (the Three Stones component outputs them in this order)",
                GH_ParamAccess.list);
            pManager.AddCurveParameter("Ring Curve", "Ring Curve",
                "Optional ring curve. If omitted, a default circle is built from the Diameter.",
                GH_ParamAccess.item);
            // The registered default of 17.35 is repeated in SolveInstance as the fallback when
            // GetData yields nothing.
            pManager.AddNumberParameter("Diameter", "Diameter",
                "Ring (finger) diameter used to build the default ring curve when none is supplied",
                GH_ParamAccess.item, 17.35);
            pManager.AddGenericParameter("Shank Prongs", "Shank Prongs",
                "Shank prong parameters (a Trilogy Trellis - Shank Prongs Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Cross Prongs", "Cross Prongs",
                "Cross prong parameters (a Trilogy Trellis - Cross Prongs Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Upper Rail", "Upper Rail",
                "Under-girdle rail parameters (center rail, and the side rails too unless Side Rail is wired). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Side Rail", "Side Rail",
                "Separate parameters for the side rails. Wiring this enables side rail edition. They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Curve Vertical Separation", "Curve Vert. Sep.",
                "Vertical gap between the center girdle plane and the top of the default ring curve. Wired, it goes on top of the JSON input.",
                GH_ParamAccess.item, 5.6);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.",
                GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON",
                "JSON representation of a TrilogyTrellis model: the base the section inputs go on top of.",
                GH_ParamAccess.item);

            // Marks every input from Ring Curve (1) through JSON (9) as optional, which leaves
            // Gems as the single required input; adding an input means widening this bound.
            for (var i = 1; i <= 9; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps",
                "Brep parts of the trilogy trellis",
                GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The trilogy trellis values as built (reader-compatible keys). A Panel shows it as JSON.",
                GH_ParamAccess.item);
        }

        #region reading

        public override bool Read(GH_IReader reader)
        {
            // Reading goes through ReaderIO.Read, which receives the base implementation as a
            // callback.
            return ReaderIO.Read(this, reader, r => base.Read(r));
        }

        #endregion

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string message = null;

            // The license check runs before any input is read; if it fails, no output is set.
            if (!ArtisanLicense.Require(this)) return;

            var gems = new List<GH_GemObject>();
            // With no gems at all, the solve stops without adding a message of its own.
            if (!DA.GetDataList(InGems, gems))
                return;
            // Any count other than three, or any null gem or null gem value, is an error; a list
            // of four gems is rejected, not truncated.
            if (gems.Count != 3 || gems[0]?.Value == null || gems[1]?.Value == null || gems[2]?.Value == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Exactly 3 valid gems are required: center, side A, side B.");
                return;
            }

            var center = gems[0].Value;
            var sideA = gems[1].Value;
            var sideB = gems[2].Value;

            // section parameters, wired or not
            Dictionary<string, object> shankParams = null, crossParams = null, upperRailParams = null, sideRailParams = null;
            Curve curve = null;
            string json = null;
            GH_ObjectWrapper wrapper = null;
            // A wired value that is not a Dictionary<string, object> turns into null through the
            // as cast, so that section is skipped just like an unwired one.
            if (DA.GetData(InShankProngs, ref wrapper)) shankParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InCrossProngs, ref wrapper)) crossParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InUpperRail, ref wrapper)) upperRailParams = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(InSideRail, ref wrapper)) sideRailParams = wrapper.Value as Dictionary<string, object>;
            DA.GetData(InRingCurve, ref curve);
            // These local defaults equal the registered ones and stand whenever GetData gives
            // nothing.
            double diameter = 17.35;
            DA.GetData(InDiameter, ref diameter);
            double curveVerticalSeparation = 5.6;
            DA.GetData(InCurveVerticalSeparation, ref curveVerticalSeparation);
            DA.GetData(InJson, ref json);

            // the base: the JSON input, or built from values
            ShapesKernel.Models.TrilogyTrellis trellis = null;
            // Null, empty or whitespace JSON skips parsing; a parse exception stops the solve with
            // an error and no outputs.
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    trellis = JsonConvert.DeserializeObject<ShapesKernel.Models.TrilogyTrellis>(json);
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
            }
            // Covers both blank JSON and JSON text that deserializes to null, such as the literal
            // null, so the steps below always have a model.
            trellis ??= new ShapesKernel.Models.TrilogyTrellis();

            // Only a wired separation overrides the base: with the input unwired, a JSON value of
            // 4.0 stays 4.0 instead of being replaced by the 5.6 default.
            if (Params.Input[InCurveVerticalSeparation].SourceCount > 0)
                trellis.CurveVerticalSeparation = curveVerticalSeparation;

            // section dictionaries on top of the base
            if (shankParams != null && trellis.ShankProngs != null)
            {
                var p = trellis.ShankProngs;
                if (shankParams.ContainsKey("prongsDiameter")) p.ProngsDiameter = Convert.ToDouble(shankParams["prongsDiameter"]);
                if (shankParams.ContainsKey("gemInside")) p.GemInside = Convert.ToDouble(shankParams["gemInside"]);
                if (shankParams.ContainsKey("overGirdle")) p.OverGirdle = Convert.ToDouble(shankParams["overGirdle"]);
                if (shankParams.ContainsKey("topVertical")) p.TopVertical = Convert.ToDouble(shankParams["topVertical"]);
                if (shankParams.ContainsKey("bulgeStart")) p.BulgeStart = Convert.ToDouble(shankParams["bulgeStart"]);
                if (shankParams.ContainsKey("bulgeEnd")) p.BulgeEnd = Convert.ToDouble(shankParams["bulgeEnd"]);
                if (shankParams.ContainsKey("openingAngle")) p.OpeningAngle = Convert.ToDouble(shankParams["openingAngle"]);
                if (shankParams.ContainsKey("middleOffset")) p.MiddleOffset = Convert.ToDouble(shankParams["middleOffset"]);
                if (shankParams.ContainsKey("crossHeight")) p.CrossHeight = Convert.ToDouble(shankParams["crossHeight"]);
                if (shankParams.ContainsKey("ringSeparationY")) p.RingSeparationY = Convert.ToDouble(shankParams["ringSeparationY"]);
                // Enum values are trimmed and parsed ignoring case; text that does not parse
                // leaves the current ProngMode unchanged, and the same holds for BottomProfile
                // below.
                if (shankParams.ContainsKey("prongMode") && Enum.TryParse(Convert.ToString(shankParams["prongMode"])?.Trim(), true, out ShapesKernel.Models.TrilogyTrellis.TrilogyTrellisProngMode prongMode))
                    p.ProngMode = prongMode;
                if (shankParams.ContainsKey("bottomProfile") && Enum.TryParse(Convert.ToString(shankParams["bottomProfile"])?.Trim(), true, out ShapesKernel.Models.TrilogyTrellis.TrilogyTrellisProngProfile bottomProfile))
                    p.BottomProfile = bottomProfile;
                if (shankParams.ContainsKey("bottomWidth")) p.BottomWidth = Convert.ToDouble(shankParams["bottomWidth"]);
                if (shankParams.ContainsKey("bottomHeight")) p.BottomHeight = Convert.ToDouble(shankParams["bottomHeight"]);
                if (shankParams.ContainsKey("profileStart")) p.ProfileStart = Convert.ToDouble(shankParams["profileStart"]);
                if (shankParams.ContainsKey("clawCapDistance")) p.ClawCapDistance = Convert.ToDouble(shankParams["clawCapDistance"]);
                if (shankParams.ContainsKey("clawCapHeight")) p.ClawCapHeight = Convert.ToDouble(shankParams["clawCapHeight"]);
                if (shankParams.ContainsKey("clawTipWidth")) p.ClawTipWidth = Convert.ToDouble(shankParams["clawTipWidth"]);
                if (shankParams.ContainsKey("clawTipSmoothness")) p.ClawTipSmoothness = Convert.ToDouble(shankParams["clawTipSmoothness"]);
                if (shankParams.ContainsKey("extensionForManufacturing")) p.ExtensionForManufacturing = Convert.ToDouble(shankParams["extensionForManufacturing"]);
            }
            if (crossParams != null && trellis.CrossProngs != null)
            {
                // The same overlay for cross prongs; the keys match the ones the cross prongs
                // parameters component emits.
                var p = trellis.CrossProngs;
                if (crossParams.ContainsKey("prongsDiameter")) p.ProngsDiameter = Convert.ToDouble(crossParams["prongsDiameter"]);
                if (crossParams.ContainsKey("gemInside")) p.GemInside = Convert.ToDouble(crossParams["gemInside"]);
                if (crossParams.ContainsKey("overGirdle")) p.OverGirdle = Convert.ToDouble(crossParams["overGirdle"]);
                if (crossParams.ContainsKey("topVertical")) p.TopVertical = Convert.ToDouble(crossParams["topVertical"]);
                if (crossParams.ContainsKey("bulgeStart")) p.BulgeStart = Convert.ToDouble(crossParams["bulgeStart"]);
                if (crossParams.ContainsKey("bulgeEnd")) p.BulgeEnd = Convert.ToDouble(crossParams["bulgeEnd"]);
                if (crossParams.ContainsKey("sideGemInside")) p.SideGemInside = Convert.ToDouble(crossParams["sideGemInside"]);
                if (crossParams.ContainsKey("sideOverGirdle")) p.SideOverGirdle = Convert.ToDouble(crossParams["sideOverGirdle"]);
                if (crossParams.ContainsKey("tipLength")) p.TipLength = Convert.ToDouble(crossParams["tipLength"]);
                if (crossParams.ContainsKey("middleInside1")) p.MiddleInside1 = Convert.ToDouble(crossParams["middleInside1"]);
                if (crossParams.ContainsKey("middleInside2")) p.MiddleInside2 = Convert.ToDouble(crossParams["middleInside2"]);
                if (crossParams.ContainsKey("middleHeight1")) p.MiddleHeight1 = Convert.ToDouble(crossParams["middleHeight1"]);
                if (crossParams.ContainsKey("middleHeight2")) p.MiddleHeight2 = Convert.ToDouble(crossParams["middleHeight2"]);
                if (crossParams.ContainsKey("middlePosition1")) p.MiddlePosition1 = Convert.ToDouble(crossParams["middlePosition1"]);
                if (crossParams.ContainsKey("middlePosition2")) p.MiddlePosition2 = Convert.ToDouble(crossParams["middlePosition2"]);
                if (crossParams.ContainsKey("extensionForManufacturing")) p.ExtensionForManufacturing = Convert.ToDouble(crossParams["extensionForManufacturing"]);
            }
            // ApplyRailDict returns at once for a null dictionary or a null rail, so an unwired
            // Upper Rail leaves the base rail as it is.
            ApplyRailDict(upperRailParams, trellis.UpperRail);
            if (sideRailParams != null)
            {
                // EnsureSideRail is called before ApplyRailDict, which would skip a null SideRail.
                // Wiring Side Rail also turns SideRailEdition on, even when its dictionary is
                // empty.
                trellis.EnsureSideRail();
                trellis.SideRailEdition = true;
                ApplyRailDict(sideRailParams, trellis.SideRail);
            }

            // construction plane and default ring curve
            Plane gemACenter = center.Plane;
            Plane gemASide = sideA.Plane;
            Plane gemBSide = sideB.Plane;
            // The plane is derived from all three gem planes and, in this method, only orients the
            // default ring curve.
            var constructionPlane = TrilogyTrellisObject.ComputeConstructionPlane(gemACenter, gemASide, gemBSide);

            Curve curveToUse;
            // A wired curve is used only if it is valid; a null or invalid one falls back to the
            // default circle without any message.
            if (Params.Input[InRingCurve].SourceCount > 0 && curve != null && curve.IsValid)
            {
                curveToUse = curve;
            }
            else
            {
                // The radius is half the diameter, never below 0.5. The circle lies in WorldZX
                // with its center lowered by radius plus separation, so its top sits at z =
                // -separation. For example, diameter 17.35 and separation 5.6 give radius 8.675,
                // center z = -14.275 and top z = -5.6. The separation read here is the model's
                // value, after the JSON base and any wired override.
                var d = Math.Max(diameter * 0.5, 0.5);
                var defaultPlane = Plane.WorldZX;
                defaultPlane.Origin = new Point3d(0, 0, -(d + trellis.CurveVerticalSeparation));
                curveToUse = (new Circle(defaultPlane, d)).ToNurbsCurve();
                // Mapping WorldXY onto the construction plane carries the downward z offset onto
                // the negative normal direction of the construction plane.
                curveToUse.Transform(Transform.PlaneToPlane(Plane.WorldXY, constructionPlane));
            }

            var modeString = "RENDER";
            DA.GetData(InComputationMode, ref modeString);
            // Parsing ignores case and surrounding spaces; any text that is not a ComputationMode
            // name falls back to RENDER.
            if (!Enum.TryParse(modeString?.Trim(), true, out ComputationMode computationMode)) computationMode = ComputationMode.RENDER;

            Brep[] breps = null;
            try
            {
                var obj = new TrilogyTrellisObject(trellis, center, gemACenter, sideA, gemASide, sideB, gemBSide, curveToUse);
                // A false result with a message becomes a warning, and the breps are still output;
                // a false result without a message adds nothing.
                if (!obj.Compute(computationMode, out breps, out message) && !string.IsNullOrEmpty(message))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, message);
            }
            catch (Exception e)
            {
                // An exception while building or computing ends the solve with an error and leaves
                // both outputs unset.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Trilogy trellis generation failed: " + e.Message);
                return;
            }

            DA.SetDataList(OutBreps, breps);
            // The dictionary is built from the model after every overlay, so it reflects the
            // values actually used.
            DA.SetData(OutJson, new GH_ParamsDictionary(TrilogyTrellisBackendSerializer.ToDictionary(trellis)));
        }

        /// <summary>
        /// Shared by the upper rail and the side rail, which have the same rail type; each key
        /// present sets one property.
        /// </summary>
        static void ApplyRailDict(Dictionary<string, object> dict, ShapesKernel.Models.TrilogyTrellis.TrilogyTrellisUpperRail rail)
        {
            if (dict == null || rail == null) return;
            if (dict.ContainsKey("enableCenter")) rail.EnableCenter = Convert.ToBoolean(dict["enableCenter"]);
            if (dict.ContainsKey("enableSides")) rail.EnableSides = Convert.ToBoolean(dict["enableSides"]);
            if (dict.ContainsKey("mode") && Enum.TryParse(Convert.ToString(dict["mode"])?.Trim(), true, out ShapesKernel.Models.TrilogyTrellis.TrilogyTrellisRailMode mode))
                rail.Mode = mode;
            // Profile is taken as an Asset by cast, so a key holding any other type sets Profile
            // to null.
            if (dict.ContainsKey("profile")) rail.Profile = dict["profile"] as Asset;
            if (dict.ContainsKey("width")) rail.Width = Convert.ToDouble(dict["width"]);
            if (dict.ContainsKey("height")) rail.Height = Convert.ToDouble(dict["height"]);
            if (dict.ContainsKey("heightUnderGirdle")) rail.HeightUnderGirdle = Convert.ToDouble(dict["heightUnderGirdle"]);
            if (dict.ContainsKey("rotation")) rail.Rotation = Convert.ToDouble(dict["rotation"]);
            // Booleans go through Convert.ToBoolean, so both boolean values and their text forms
            // are accepted.
            if (dict.ContainsKey("chamfer")) rail.Chamfer = Convert.ToBoolean(dict["chamfer"]);
            if (dict.ContainsKey("chamferOffset")) rail.ChamferOffset = Convert.ToDouble(dict["chamferOffset"]);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Resources.GEMSET_TRILOGY_TRELLIS;

        public override Guid ComponentGuid => new Guid("e5a8c1d4-6b3f-4a97-8e2d-1f9c0b7a6e42");
    }
}
