/*
 * Builds a trellis gemset around one gem and returns its breps, its record as a dictionary, a
 * semantic text, a field scheme and Capsule parts. SolveInstance layers values in a fixed order.
 * It starts from a TrellisGemset parsed from the JSON input, or a fresh one. Then come the reader
 * section JSON, the wired section dictionaries, the wired single inputs, the gem-derived upper
 * rail seed, and finally the individual prong and rail keys. The ring curve is either the wired
 * one or a circle built below the gem. The same model object then feeds the geometry, JSON,
 * semantic and parts outputs.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Trellis
{
    public class ArtisanTrellisComponent : GH_Component
    {
        #region Outputs
        /// <summary>
        /// Output indices. Each must equal the position at which RegisterOutputParams adds that
        /// output, because DA.SetData addresses outputs by index.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutJson = 1;
        private const int OutSemantic = 2;
        private const int OutScheme = 3;
        private const int OutParts = 4;
        #endregion
        #region Inputs
        /// <summary>
        /// Input indices in registration order. If the AddParameter calls are reordered, these and
        /// the literal indices 1 to 4 used in SolveInstance must be updated too, or the wrong
        /// inputs are read.
        /// </summary>
        private const int InGem = 0;
        private const int InRingCurve = 1;
        private const int InDiameter = 2;

        private const int InProngs = 3;
        private const int InUpperRail = 4;
        private const int InCurveVerticalSeparation = 5;
        private const int InRotate90 = 6;
        private const int InRailDiameter = 7;
        private const int InComputationMode = 8;
        private const int InJson = 9;
        private const int InMaterial = 10;
        private const int InPartId = 11;
        #endregion

        public ArtisanTrellisComponent()
            : base("Trellis", "Trellis", "Creates a trellis gemset from a GemObject", "Diamonds", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the trellis for", GH_ParamAccess.item);
            pManager.AddCurveParameter("Ring Curve", "Ring Curve",
                "Optional ring curve. If omitted, a default circle is built from the Diameter.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "Diameter",
                "Ring (finger) diameter used to build the default ring curve when none is supplied",
                GH_ParamAccess.item, 17.35);

            pManager.AddGenericParameter("Prongs", "Prongs",
                "Prong parameters (a Trellis - Prongs Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddGenericParameter("Upper Rail", "Upper Rail",
                "Upper rail parameters (a Trellis - Upper Rail Parameters). They go on top of the JSON input: only the values they carry change.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Curve Vertical Separation", "Curve Vert. Sep.",
                "Vertical gap between the gem girdle and the top of the default ring curve. Wired, it goes on top of the JSON input; not wired, the JSON value (or the trellis default) is used.",
                GH_ParamAccess.item);
            pManager.AddBooleanParameter("Rotate 90", "Rotate 90",
                "Rotate the whole gemset 90 degrees around the gem table normal. Wired, it goes on top of the JSON input; not wired, the JSON value (or the trellis default) is used.",
                GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Diameter", "Rail Diameter",
                "Legacy upper rail diameter (moved here from the Upper Rail params). Applies only when wired.",
                GH_ParamAccess.item, 5.2);
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");

            pManager.AddGenericParameter("JSON", "JSON",
                "The trellis record of the design: wire the JSON output of the Trellis Reader. It sets the prongs, the upper rail, Curve Vertical Separation and Rotate 90; the section inputs (Prongs, Upper Rail) then change only the values they carry. The JSON of a whole TrellisGemset model is also accepted.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material",
                "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID",
                "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).",
                GH_ParamAccess.item);
            // Every input after Gem is optional, so Gem is the only one the solve requires.
            for (int i = InRingCurve; i <= InPartId; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the trellis: the prongs and the upper rail", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The trellis record as built: every value of the trellis, with the same keys as the JSON input (trellis_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the trellis", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field a trellis record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "The parts of this trellis for Capsule Output: the prongs (<path>) and the upper rail (<path>.trellis_upper_rail).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme is set before the gem is read, so it reaches Capsule Info even when the
            // solve stops on a missing or invalid gem.
            DA.SetData(OutScheme, Components.Util.RecordInput.Scheme(GemsetSchemes.ForType(GemsetType.Trellis), "gemset", partId));
            GH_GemObject ghGem = null;
            if (!DA.GetData(InGem, ref ghGem))
                return;

            // A wired Gem whose wrapped value is null is reported as an error, whereas an unwired
            // Gem returns without a message.
            var gem = ghGem?.Value;
            if (gem == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            // The section inputs weaken to suggestions: one of them wired
            // changes only the values it carries, over the JSON one.
            Dictionary<string, object> prongs = null, rail = null;
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(3, ref wrapper))
                prongs = wrapper.Value as Dictionary<string, object>;
            wrapper = null;
            if (DA.GetData(4, ref wrapper))
                rail = wrapper.Value as Dictionary<string, object>;

            Curve ringCurve = null;
            DA.GetData(1, ref ringCurve);
            // These locals serve only as fallbacks. Diameter has a parameter default of 17.35, and
            // cvs, rot90 and legacyRail are applied later only when their inputs are wired.
            double diameter = 17.35;
            DA.GetData(2, ref diameter);
            double cvs = 5.6; DA.GetData(InCurveVerticalSeparation, ref cvs);
            bool rot90 = false; DA.GetData(InRotate90, ref rot90);
            double legacyRail = 5.2; DA.GetData(InRailDiameter, ref legacyRail);

            // Reads the JSON input using the trellis_ key prefix. wiredRef is what the reader
            // section builders below receive, and jsonSource is the raw record text. A false
            // return ends the solve with no geometry.
            if (!Components.Util.RecordInput.Read(this, DA, InJson, "trellis_", out var wiredRef, out var jsonSource))
                return;
            TrellisGemset fromSource = null;
            if (!string.IsNullOrWhiteSpace(jsonSource))
            {
                // The whole record is deserialized into TrellisGemset. Malformed text stops the
                // solve with an error, while blank text leaves fromSource null.
                try { fromSource = JsonConvert.DeserializeObject<TrellisGemset>(jsonSource); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }

            // With no JSON, the model starts from TrellisGemset's own property values.
            var model = fromSource ?? new TrellisGemset();

            // The section JSON goes on top of the JSON model.
            if (wiredRef != null)
            {
                prongs = Components.Util.RecordInput.Over(TrellisProngsReaderComponent.BuildConnector(wiredRef, this), prongs);
                rail = Components.Util.RecordInput.Over(TrellisUpperRailReaderComponent.BuildConnector(wiredRef, this), rail);
            }

            // Top-level trellis values the reader carries. Their inputs are
            // weakened to suggestions: wired, a value goes on top of the JSON
            // input; not wired, the JSON value (or the trellis default) stays.
            {
                // sections is consulted only when a reader reference came in. Entry 2 supplies the
                // vertical separation and entry 3 the rotation flag.
                var sections = wiredRef != null ? GemsetTrellisReaderComponent.Sections : null;
                // SourceCount, not GetData, decides precedence. A wired input always wins;
                // otherwise the reader value is used if TryDouble accepts it; otherwise the
                // model's current value stays. Example: with the input unwired and a reader value
                // of "4.2", CurveVerticalSeparation becomes 4.2.
                if (Params.Input[InCurveVerticalSeparation].SourceCount > 0) model.CurveVerticalSeparation = cvs;
                else if (sections != null &&
                         TryDouble(sections[2].Build(wiredRef, this), out var jsonCvs))
                    model.CurveVerticalSeparation = jsonCvs;
                if (Params.Input[InRotate90].SourceCount > 0) model.Rotate90 = rot90;
                else if (sections != null &&
                         TryBool(sections[3].Build(wiredRef, this), out var jsonRot90))
                    model.Rotate90 = jsonRot90;
            }
            // The upper rail seed is the gem's.
            TrellisGemsetObject.SeedUpperRailFromGem(model, gem);

            // Only keys present in the dictionary change the model, so an empty dictionary changes
            // nothing. If model.Prongs is null, every prong override is dropped.
            if (prongs != null && model.Prongs != null)
            {
                var p = model.Prongs;

                if (prongs.ContainsKey("prongsDiameter")) p.ProngsDiameter = Convert.ToDouble(prongs["prongsDiameter"]);
                if (prongs.ContainsKey("prongsDiameterTop")) p.ProngsDiameterTop = Convert.ToDouble(prongs["prongsDiameterTop"]);
                if (prongs.ContainsKey("gemInside")) p.GemInside = Convert.ToDouble(prongs["gemInside"]);
                if (prongs.ContainsKey("overGirdle")) p.OverGirdle = Convert.ToDouble(prongs["overGirdle"]);
                if (prongs.ContainsKey("bendInside")) p.BendInside = Convert.ToDouble(prongs["bendInside"]);
                if (prongs.ContainsKey("bulgeStart1")) p.BulgeStart1 = Convert.ToDouble(prongs["bulgeStart1"]);
                if (prongs.ContainsKey("bulgeEnd1")) p.BulgeEnd1 = Convert.ToDouble(prongs["bulgeEnd1"]);
                if (prongs.ContainsKey("bulgeStart2")) p.BulgeStart2 = Convert.ToDouble(prongs["bulgeStart2"]);
                if (prongs.ContainsKey("bulgeEnd2")) p.BulgeEnd2 = Convert.ToDouble(prongs["bulgeEnd2"]);
                if (prongs.ContainsKey("birthSeparationY")) p.BirthSeparationY = Convert.ToDouble(prongs["birthSeparationY"]);
                if (prongs.ContainsKey("openingAngle")) p.OpeningAngle = Convert.ToDouble(prongs["openingAngle"]);
                if (prongs.ContainsKey("middleOffset1")) p.MiddleOffset1 = Convert.ToDouble(prongs["middleOffset1"]);
                if (prongs.ContainsKey("middleOffset2")) p.MiddleOffset2 = Convert.ToDouble(prongs["middleOffset2"]);
                if (prongs.ContainsKey("topVertical")) p.TopVertical = Convert.ToDouble(prongs["topVertical"]);
                // Enum keys are trimmed and parsed case-insensitively, so text that matches a
                // member name in any letter case applies. Unknown text or null leaves the current
                // value unchanged.
                if (prongs.ContainsKey("prongMode") && Enum.TryParse<TrellisGemset.TrellisProngMode>(Convert.ToString(prongs["prongMode"])?.Trim(), true, out var pMode)) p.ProngMode = pMode;
                if (prongs.ContainsKey("bottomProfile") && Enum.TryParse<TrellisGemset.TrellisProngProfile>(Convert.ToString(prongs["bottomProfile"])?.Trim(), true, out var pProfile)) p.BottomProfile = pProfile;
                if (prongs.ContainsKey("bottomWidth")) p.BottomWidth = Convert.ToDouble(prongs["bottomWidth"]);
                if (prongs.ContainsKey("bottomHeight")) p.BottomHeight = Convert.ToDouble(prongs["bottomHeight"]);
                if (prongs.ContainsKey("ringSeparationY")) p.RingSeparationY = Convert.ToDouble(prongs["ringSeparationY"]);
                if (prongs.ContainsKey("faceTangent")) p.FaceTangent = Convert.ToBoolean(prongs["faceTangent"]);
                if (prongs.ContainsKey("clawCapDistance")) p.ClawCapDistance = Convert.ToDouble(prongs["clawCapDistance"]);
                if (prongs.ContainsKey("clawCapHeight")) p.ClawCapHeight = Convert.ToDouble(prongs["clawCapHeight"]);
                if (prongs.ContainsKey("clawTipWidth")) p.ClawTipWidth = Convert.ToDouble(prongs["clawTipWidth"]);
                if (prongs.ContainsKey("clawTipSmoothness")) p.ClawTipSmoothness = Convert.ToDouble(prongs["clawTipSmoothness"]);
                if (prongs.ContainsKey("extensionForManufacturing")) p.ExtensionForManufacturing = Convert.ToDouble(prongs["extensionForManufacturing"]);
            }

            // This runs after SeedUpperRailFromGem, so any rail key present here replaces the
            // value seeded from the gem.
            if (rail != null && model.UpperRail != null)
            {
                var r = model.UpperRail;

                if (rail.ContainsKey("enable")) r.Enable = Convert.ToBoolean(rail["enable"]);
                // Mode follows the same rule as the prong enums: trimmed, case-insensitive, and
                // ignored when it names no member.
                if (rail.ContainsKey("mode") && Enum.TryParse<TrellisGemset.TrellisRailMode>(Convert.ToString(rail["mode"])?.Trim(), true, out var rMode)) r.Mode = rMode;
                if (rail.ContainsKey("width")) r.Width = Convert.ToDouble(rail["width"]);
                if (rail.ContainsKey("height")) r.Height = Convert.ToDouble(rail["height"]);
                if (rail.ContainsKey("heightUnderGirdle")) r.HeightUnderGirdle = Convert.ToDouble(rail["heightUnderGirdle"]);
                if (rail.ContainsKey("externalX")) r.ExternalX = Convert.ToDouble(rail["externalX"]);
                if (rail.ContainsKey("externalY")) r.ExternalY = Convert.ToDouble(rail["externalY"]);
                if (rail.ContainsKey("offsetY")) r.OffsetY = Convert.ToDouble(rail["offsetY"]);
                if (rail.ContainsKey("rotation")) r.Rotation = Convert.ToDouble(rail["rotation"]);
                if (rail.ContainsKey("chamfer")) r.Chamfer = Convert.ToBoolean(rail["chamfer"]);
                if (rail.ContainsKey("chamferOffset")) r.ChamferOffset = Convert.ToDouble(rail["chamferOffset"]);
            }
            // Applied after the rail dictionary and only when the input is wired, so the 5.2
            // parameter default never replaces the JSON or seeded diameter.
            if (Params.Input[InRailDiameter].SourceCount > 0 && model.UpperRail != null)
                model.UpperRail.Diameter = legacyRail;

            Plane position = gem.Plane;

            Curve useRingCurve;
            // A wired curve is used only if it is non-null and valid. Otherwise the default circle
            // is built, so an invalid curve falls back without a message.
            if (Params.Input[InRingCurve].SourceCount > 0 && ringCurve != null && ringCurve.IsValid)
            {
                useRingCurve = ringCurve;
            }
            else
            {
                // The radius is half the diameter with a floor of 0.5: a diameter of 17.35 gives
                // 8.675, and a diameter of 0 gives 0.5.
                double ringRadius = Math.Max(diameter * 0.5, 0.5);
                Plane ringPlane = Plane.WorldZX;
                // The circle lies in the world ZX plane, with its centre below the origin by
                // radius plus separation, so its top sits exactly the separation below the origin.
                // Example: a radius of 8.675 and a separation of 5.6 put the centre at z = -14.275
                // and the top at z = -5.6.
                ringPlane.Origin = new Point3d(0, 0, -(ringRadius + model.CurveVerticalSeparation));
                useRingCurve = new Circle(ringPlane, ringRadius).ToNurbsCurve();
                // The circle is built in world coordinates and then mapped from WorldXY onto the
                // gem plane. An unset plane, or one equal to WorldXY, leaves it where it is.
                if (position != Plane.Unset && position != Plane.WorldXY)
                    useRingCurve.Transform(Transform.PlaneToPlane(Plane.WorldXY, position));
            }

            string modeStr = "RENDER";
            DA.GetData(InComputationMode, ref modeStr);
            // Unparseable or null text falls back to RENDER, matching the parameter default.
            if (!Enum.TryParse<ComputationMode>(modeStr?.Trim(), true, out var modeEnum))
                modeEnum = ComputationMode.RENDER;

            Brep[] prongBreps = null;
            Brep[] railBreps = null;
            try
            {
                var obj = new TrellisGemsetObject(model, gem, useRingCurve, position, null);
                string err = null;
                // A false result only raises a warning, and only when an error text is given. The
                // solve goes on with whatever prong breps Compute returned and still reads the
                // rail breps.
                if (!obj.Compute(modeEnum, out prongBreps, out err))
                {
                    if (!string.IsNullOrEmpty(err))
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, err);
                }
                railBreps = obj.UpperRailBreps;
            }
            catch (Exception ex)
            {
                // Any exception from construction or Compute ends the solve, leaving Breps, JSON,
                // Semantic and Parts unset for this iteration.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Trellis generation failed: {ex.Message}");
                return;
            }

            // railList separates the parts. Prong breps that also appear in it are kept out of
            // extras, so they are emitted only under the rail part.
            var railList = new List<Brep>(railBreps ?? Array.Empty<Brep>());
            var extras = new List<Brep>();
            var all = new List<Brep>();
            if (prongBreps != null)
            {
                foreach (var pb in prongBreps)
                {
                    if (pb == null) continue;
                    all.Add(pb);
                    if (!railList.Contains(pb)) extras.Add(pb);
                }
            }
            // Rail breps are appended after the prongs and skipped if already present, so each
            // brep appears in Breps once. Example: prongs [A, B] and rail [B, C] give Breps [A, B,
            // C], extras [A] and rail part [B, C].
            foreach (var rb in railList) if (rb != null && !all.Contains(rb)) all.Add(rb);
            DA.SetDataList(OutBreps, all);

            // The JSON output is serialized from the final model after every override, so it
            // records the values the geometry was computed with.
            var jsonData = TrellisBackendSerializer.ToDictionary(model);
            DA.SetData(OutJson, new GH_ParamsDictionary(jsonData));
            string semantic = Semantics.GetSemantics(model);
            DA.SetData(OutSemantic, semantic);

            string material = null; DA.GetData(InMaterial, ref material);
            // An empty Part ID falls back to gemset.main. Material is passed through as read,
            // which is null when the input is unwired.
            var pb2 = new PartsBuilder(this, partId, "gemset.main", material);
            // The prongs go under the part path itself with the record dictionary attached. The
            // rail goes under the trellis_upper_rail sub-key.
            pb2.Metal(null, null, extras, jsonData);
            pb2.Metal("trellis_upper_rail", null, railList);
            DA.SetDataList(OutParts, pb2.Parts);
        }

        /// <summary>
        /// Converts a reader value to a double. Booleans become 1 or 0, and any other non-null
        /// value is formatted and parsed with the invariant culture. Example: "5.6" gives 5.6, an
        /// integer 6 goes through "6" and gives 6, and "5,6" fails because NumberStyles.Float
        /// allows no group separator.
        /// </summary>
        private static bool TryDouble(object value, out double result)
        {
            result = 0;
            switch (value)
            {
                case null: return false;
                case double d: result = d; return true;
                case bool b: result = b ? 1 : 0; return true;
                default: return double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out result);
            }
        }

        /// <summary>
        /// Converts a reader value to a bool. A double counts as true when it is non-zero, and any
        /// other value must read as true or false in any letter case after trimming. Null returns
        /// false, so the model value is kept.
        /// </summary>
        private static bool TryBool(object value, out bool result)
        {
            result = false;
            switch (value)
            {
                case null: return false;
                case bool b: result = b; return true;
                case double d: result = d != 0; return true;
                default: return bool.TryParse(Convert.ToString(value)?.Trim(), out result);
            }
        }

        /// <summary>
        /// Loading is routed through ReaderIO.Read, which receives base.Read as the call to make.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETING_TRELLIS;

        /// <summary>
        /// Grasshopper identifies the component type in saved definitions by this GUID, so it must
        /// stay fixed for existing files to load it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d2e3f4-0001-4c01-9f01-300000000001");
    }
}
