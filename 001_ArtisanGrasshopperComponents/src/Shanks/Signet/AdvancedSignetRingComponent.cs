/*
 * Builds an advanced signet ring Brep from a finger diameter, a top and a lateral profile asset
 * and a set of numeric plate and shank values, and publishes it as geometry, a JSON record, a
 * field scheme and a part. SolveInstance first resolves an optional JSON input into a reader
 * record and/or a whole AdvancedSignetRing model. It then builds or updates that model in layers:
 * the model's values first, then the record's prefixed keys, then the component inputs. The local
 * Wired function sets the precedence: with no JSON every input applies, defaults included, while
 * with JSON only connected inputs override. AdvancedSignetRingObject computes the geometry, and
 * the outputs are set only after it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using GH_IO.Serialization;

namespace ArtisanGrasshopper.Components.Shanks.Signet
{
    /// <summary>
    /// Grasshopper Component to create an Advanced Signet Ring.
    /// </summary>
    public class AdvancedSignetRingComponent : GH_Component
    {
        // Parameter indices
        private const int InDiameter = 0;
        /// <summary>
        /// Each index must equal the position at which RegisterInputParams adds that parameter,
        /// because SolveInstance reads and checks inputs by these numbers.
        /// </summary>
        private const int InTopProfile = 1;
        private const int InLateralProfile = 2;
        private const int InShapeMode = 3;
        private const int InWidth = 4;
        private const int InHeight = 5;
        private const int InHeightPosition = 6;
        private const int InRotation = 7;
        private const int InTangent = 8;
        private const int InWidthMiddle = 9;
        private const int InHeightMiddle = 10;
        private const int InWidthBottom = 11;
        private const int InHeightBottom = 12;
        private const int InBottomCutAngle = 13;
        private const int InRecess = 14;
        private const int InThickness = 15;
        private const int InInnerHeight = 16;
        private const int InPlane = 17;
        private const int InComputationMode = 18;
        private const int InJson = 19;

        /// <summary>
        /// Material and Part ID follow JSON directly, so the indices 19 to 21 stay contiguous for
        /// the loop that marks them optional.
        /// </summary>
        private const int InMaterial = 20;

        private const int InPartId = 21;

        /// <summary>
        /// Output indices follow the order of the calls in RegisterOutputParams.
        /// </summary>
        private const int OutBrep = 0;
        private const int OutCurves = 1;
        private const int OutJson = 2;
        private const int OutScheme = 3;
        private const int OutParts = 4;

        /// <summary>
        /// Creates the component in the Shanks category.
        /// </summary>
        public AdvancedSignetRingComponent()
            : base("Advanced Signet Ring", "Adv Signet",
                "Signet ring: top plate profile, shank profiles, lateral profile and bottom cut",
                "Shanks", "Shanks")
        {
        }

        /// <inheritdoc />
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // These fresh instances are only read for their default values, so the input defaults
            // match a ring built without any inputs.
            SignetParameters defaults = new SignetParameters();
            AdvancedSignetRing defaultSigned = new AdvancedSignetRing();

            // The literal 16.92 here is the same fallback that SolveInstance uses before reading
            // this input.
            pManager.AddNumberParameter("Ring Diameter", "Diameter",
                "Finger size diameter (the Diameter output of the reader)",
                GH_ParamAccess.item, 16.92);
            pManager.AddGenericParameter("Top Profile", "Top",
                "Signet top profile Asset. Default: the default signet top profile",
                GH_ParamAccess.item);
            // An unwired profile makes ReadAsset return null, which lets SolveInstance fall back
            // to the model's profile or to the local default asset.
            pManager[InTopProfile].Optional = true;
            pManager.AddGenericParameter("Lateral Profile", "Lateral",
                "Ring side curve Asset. Default: the default side curve",
                GH_ParamAccess.item);
            pManager[InLateralProfile].Optional = true;
            // The text is later parsed case-insensitively into SignetShapeMode, and text that does
            // not parse leaves the current shape mode unchanged.
            pManager.AddTextParameter("Shape Mode", "Shape",
                "Top shape: Custom (the Top Profile asset) or Circle",
                GH_ParamAccess.item, defaults.ShapeMode.ToString());
            pManager.AddNumberParameter("Width", "W", "Top plate width", GH_ParamAccess.item, defaults.Width);
            pManager.AddNumberParameter("Height", "H", "Top plate height", GH_ParamAccess.item, defaults.Height);
            pManager.AddNumberParameter("Height Position", "HPos",
                "Height of the top plate over the finger",
                GH_ParamAccess.item, defaults.HeightPosition);
            pManager.AddNumberParameter("Rotation", "Rot", "Top plate rotation (degrees)",
                GH_ParamAccess.item, defaults.Rotation);
            pManager.AddNumberParameter("Tangent", "Tangent", "Tangency of the plate to the shank",
                GH_ParamAccess.item, defaults.Tangent);
            pManager.AddNumberParameter("Width Middle Profile", "WMid", "Shank width at the middle",
                GH_ParamAccess.item, defaults.WidthMiddleProfile);
            pManager.AddNumberParameter("Height Middle Profile", "HMid", "Shank height at the middle",
                GH_ParamAccess.item, defaults.HeightMiddleProfile);
            pManager.AddNumberParameter("Width Bottom Profile", "WBot", "Shank width at the bottom",
                GH_ParamAccess.item, 2.50);
            pManager.AddNumberParameter("Height Bottom Profile", "HBot", "Shank height at the bottom",
                GH_ParamAccess.item, defaults.HeightBottomProfile);
            pManager.AddNumberParameter("Bottom Cut Angle", "CutAngle", "Angle of the bottom cut (degrees)",
                GH_ParamAccess.item, defaultSigned.BottomCutAngle);
            pManager.AddBooleanParameter("Recess", "Recess", "Recess the top plate",
                GH_ParamAccess.item, defaults.Recess);
            pManager.AddNumberParameter("Thickness", "T", "Recess wall thickness",
                GH_ParamAccess.item, defaults.Thickness);
            pManager.AddNumberParameter("Inner Height", "InnerH", "Recess depth",
                GH_ParamAccess.item, defaults.InnerHeight);
            pManager.AddPlaneParameter("Plane", "Plane", "Ring plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddTextParameter("Computation Mode", "Mode",
                "RENDER or MANUFACTURING", GH_ParamAccess.item, "RENDER");

            // List access lets a reader record and a whole model JSON be wired together and then
            // separated by RecordInput.Read.
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record of the design: wire the JSON output of the Advanced Signet Reader. It sets the ring; the value inputs then change only what is wired into them. The JSON of a whole AdvancedSignetRing model is also accepted, alone or together with the record: the model is the base (it carries the profiles) and the record goes on top.",
                GH_ParamAccess.list);

            pManager.AddTextParameter(
                "Material",
                "Material",
                "Metal token of the ring (the Material output of the reader). Not wired = the material of the JSON input, else GOLD_WHITE_18.",
                GH_ParamAccess.item);

            pManager.AddTextParameter(
                "Part ID",
                "Part ID",
                "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).",
                GH_ParamAccess.item);

            // Marks JSON, Material and Part ID optional, and covers exactly those three only while
            // their indices stay consecutive.
            for (int i = InJson; i <= InPartId; i++) pManager[i].Optional = true;
        }

        /// <inheritdoc />
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "Brep", "Ring Brep", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Curves", "Construction curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON",
                "The shank record as built: material, diameter and every value of the ring, with the same keys as the JSON input (advanced_signet_...). A Panel shows it as JSON.",
                GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme",
                "JSON describing every field an advanced signet record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.",
                GH_ParamAccess.item);
            // Param_Part carries the PartsBuilder output for downstream Capsule Output components.
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The ring as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        /// <inheritdoc />
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        /// <inheritdoc />
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the solve ends before any output is set.
            if (!ArtisanLicense.Require(this))
                return;

            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme is set before the JSON is read, so it is still published when a later
            // step fails and returns.
            DA.SetData(OutScheme, Util.RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.AdvancedSignet), "shank", partId));

            // Splits the JSON input into a record whose keys carry RecordPrefix and a model JSON
            // string; a false return stops the solve.
            if (!Util.RecordInput.Read(this, DA, InJson, RecordPrefix, out JObject record, out string fingerJson))
                return;
            // Decides how Wired behaves for the rest of the solve; it is assigned before the first
            // Wired call.
            bool fromJson = record != null || fingerJson != null;

            // -------- A whole AdvancedSignetRing model, when the JSON input is one --------
            AdvancedSignetRing asset = null;
            // A model JSON that fails to deserialize is an error and stops the solve, rather than
            // falling back to default values.
            if (!string.IsNullOrWhiteSpace(fingerJson))
            {
                try
                {
                    asset = JsonConvert.DeserializeObject<AdvancedSignetRing>(fingerJson);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // -------- value layer: diameter, then wired inputs --------
            double diameter = 16.92;
            // The input value (16.92 when not wired) wins unless JSON is present and the input is
            // unconnected. In that case the record's diameter is used, else the model's finger
            // diameter when positive. Example: a record with diameter 18 and an unwired input
            // gives 18.
            DA.GetData(InDiameter, ref diameter);
            if (!Wired(InDiameter))
            {
                if (record?["diameter"] is JValue recordDiameter && recordDiameter.Type != JTokenType.Null)
                    diameter = Convert.ToDouble(recordDiameter.Value);
                else if (asset?.FingerSize != null && asset.FingerSize.Diameter > 0)
                    diameter = asset.FingerSize.Diameter;
            }
            // The check runs after every source is resolved, so a zero or negative value from JSON
            // is rejected the same way as a wired one.
            if (diameter <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be positive.");
                return;
            }

            // The finger size is always rebuilt from the resolved diameter, with Length as the
            // circumference. For 16.92 that gives 16.92 × π ≈ 53.16, and Size is the diameter as
            // text.
            FingerSize fingerSize = new FingerSize
            {
                RegionId = "CUSTOM",
                Diameter = diameter,
                Length = diameter * Math.PI,
                Size = diameter.ToString()
            };

            // Returns null when the input is unwired or holds something other than an Asset.
            Asset profile = ReadAsset(DA, InTopProfile);
            Asset lateralProfile = ReadAsset(DA, InLateralProfile);

            // With no model JSON, each missing profile is taken from the local default assets. The
            // ring cannot be built if either default is also missing.
            if (asset == null)
            {
                profile = profile ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.SIGNET_TOP_PROFILE);
                lateralProfile = lateralProfile ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_SIDE_CURVE);
                if (profile == null || lateralProfile == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No profile assets available: connect a Top and a Lateral profile.");
                    return;
                }
                asset = new AdvancedSignetRing(fingerSize, profile, lateralProfile);
            }
            else
            {
                // With a model JSON, its finger size is replaced by the resolved one, and its
                // profiles are replaced only by wired assets. Missing SignetParameters are created
                // so the later writes through p have a target.
                asset.FingerSize = fingerSize;
                if (asset.SignetParameters == null) asset.SignetParameters = new SignetParameters();
                if (profile != null) asset.SignetParameters.Profile = profile;
                if (lateralProfile != null) asset.LateralProfile = lateralProfile;
            }

            // p aliases the model's parameters, so every assignment below changes the asset passed
            // to the ring object.
            var p = asset.SignetParameters;

            // The reader's record, on top of the signet's: every field of the sibling record applies to this
            // ring's shank, and bottom_cut_angle to the cut on the ring itself.
            if (record != null)
            {
                // Each record key is stripped of RecordPrefix and its underscores, so a prefixed
                // width_middle_profile becomes widthmiddleprofile before ShankDictionary.Apply
                // matches it.
                var overrides = new Dictionary<string, object>();
                foreach (JProperty prop in record.Properties())
                {
                    if (!prop.Name.StartsWith(RecordPrefix, StringComparison.Ordinal)) continue;
                    string key = prop.Name.Substring(RecordPrefix.Length).Replace("_", string.Empty);
                    // Profile keys are skipped because profiles come only from assets. Null or
                    // non-scalar values are skipped too, so they never erase a value.
                    if (key == "profile" || key == "lateralprofile") continue;
                    if (!(prop.Value is JValue jv) || jv.Type == JTokenType.Null) continue;
                    // The bottom cut belongs to the ring model rather than to SignetParameters, so
                    // it is set on the asset directly.
                    if (key == "bottomcutangle") asset.BottomCutAngle = Convert.ToDouble(jv.Value);
                    else overrides[key] = jv.Value;
                }
                Shanks.ShankDictionary.Apply(p, overrides, this);
            }

            // -------- the parameters: JSON base, every wired input on top --------
            bool Wired(int index) => !fromJson || Params.Input[index].SourceCount > 0;

            // The scratch variables are reused by every read below; each is assigned to the model
            // only when its GetData call succeeds.
            double doubleValue = 0;
            bool boolValue = false;
            string stringValue = null;
            Plane plane = Plane.WorldXY;

            // Under JSON only connected inputs reach the model; without JSON every input, defaults
            // included, overwrites it. A shape text that fails to parse keeps the current mode.
            if (Wired(InShapeMode) && DA.GetData(InShapeMode, ref stringValue) && Enum.TryParse(stringValue?.Trim(), true, out SignetShapeMode mode))
                p.ShapeMode = mode;
            if (Wired(InWidth) && DA.GetData(InWidth, ref doubleValue)) p.Width = doubleValue;
            if (Wired(InHeight) && DA.GetData(InHeight, ref doubleValue)) p.Height = doubleValue;
            if (Wired(InHeightPosition) && DA.GetData(InHeightPosition, ref doubleValue)) p.HeightPosition = doubleValue;
            if (Wired(InRotation) && DA.GetData(InRotation, ref doubleValue)) p.Rotation = doubleValue;
            if (Wired(InTangent) && DA.GetData(InTangent, ref doubleValue)) p.Tangent = doubleValue;
            if (Wired(InWidthMiddle) && DA.GetData(InWidthMiddle, ref doubleValue)) p.WidthMiddleProfile = doubleValue;
            if (Wired(InHeightMiddle) && DA.GetData(InHeightMiddle, ref doubleValue)) p.HeightMiddleProfile = doubleValue;
            if (Wired(InWidthBottom) && DA.GetData(InWidthBottom, ref doubleValue)) p.WidthBottomProfile = doubleValue;
            if (Wired(InHeightBottom) && DA.GetData(InHeightBottom, ref doubleValue)) p.HeightBottomProfile = doubleValue;
            // The wired cut angle is written after the record's value, so a connected input
            // overrides the record.
            if (Wired(InBottomCutAngle) && DA.GetData(InBottomCutAngle, ref doubleValue)) asset.BottomCutAngle = doubleValue;
            if (Wired(InRecess) && DA.GetData(InRecess, ref boolValue)) p.Recess = boolValue;
            if (Wired(InThickness) && DA.GetData(InThickness, ref doubleValue)) p.Thickness = doubleValue;
            if (Wired(InInnerHeight) && DA.GetData(InInnerHeight, ref doubleValue)) p.InnerHeight = doubleValue;

            ComputationMode computationMode = ComputationMode.RENDER;
            // The computation mode does not go through Wired, so it is read even under JSON.
            // Missing or unparseable text keeps RENDER.
            if (DA.GetData(InComputationMode, ref stringValue) && Enum.TryParse(stringValue?.Trim(), true, out ComputationMode mode2))
                computationMode = mode2;
            // A missing or invalid plane falls back to WorldXY, so the ring object always gets a
            // usable plane.
            if (!DA.GetData(InPlane, ref plane) || !plane.IsValid) plane = Plane.WorldXY;

            // -------- ring --------
            Brep brep = null;
            Curve[] curves = null;
            string errors = null;
            try
            {
                // Compute fills brep, curves and errors through ref. A false return or a null brep
                // is reported with the errors text, or with a generic message when none was given.
                var ringObject = new AdvancedSignetRingObject(asset, plane);
                if (!ringObject.Compute(computationMode, ref brep, ref curves, ref errors) || brep == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrEmpty(errors) ? "Failed to compute the ring." : errors);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception during construction or computation becomes an error message, and
                // no geometry is set.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            // Geometry is published only after a successful compute.
            DA.SetData(OutBrep, brep);
            DA.SetDataList(OutCurves, curves);

            string material = null;
            DA.GetData(InMaterial, ref material);
            // The material falls back from the wired input to the record's material key;
            // GOLD_WHITE_18 is applied only to the JSON dictionary below.
            if (string.IsNullOrWhiteSpace(material))
                material = record != null ? record.Value<string>("material") : null;

            // The serialized model is then completed with material and diameter, so the JSON
            // output carries the same keys as the record input.
            var backendDictionary = AdvancedSignetRingBackendSerializer.ToDictionary(asset);
            backendDictionary["material"] = string.IsNullOrWhiteSpace(material) ? "GOLD_WHITE_18" : material.Trim();
            backendDictionary["diameter"] = fingerSize.Diameter;
            DA.SetData(OutJson, new GH_ParamsDictionary(backendDictionary));

            // PartsBuilder receives the material as resolved before the GOLD_WHITE_18 fallback, so
            // it may be null, and shank.main is its default part id.
            var parts = new PartsBuilder(this, partId, "shank.main", material);
            parts.Metal(null, null, new[] { brep }, backendDictionary);
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Unwraps a generic input into an Asset, returning null when no data arrives or the
        /// wrapped value has another type.
        /// </summary>
        private static Asset ReadAsset(IGH_DataAccess DA, int index)
        {
            GH_ObjectWrapper wrapper = null;
            return DA.GetData(index, ref wrapper) ? wrapper?.Value as Asset : null;
        }

        /// <inheritdoc />
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.SHANK_SIGNET_ADVANCED;

        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved definitions, so it has to stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid =>
            new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B14");

        // The sibling reader's record (advanced_signet_*), accepted in the JSON input on top of the design's JSON.
        private static readonly string RecordPrefix = ShankSchemes.KeyPrefix(ShankStyle.AdvancedSignet);
    }
}
