/*
 * Builds a signet ring brep from a finger diameter, a top profile asset and plate and shank
 * dimensions, with an optional recess. Values are layered in a fixed order. First come the
 * defaults or a SignetRing model parsed from the JSON input. Next come the prefixed keys of a
 * shank record from the same input. Wired inputs go last. Once a record or model is present,
 * unwired inputs no longer apply their defaults. After SignetRingObject.Compute builds the
 * geometry, the ring is serialised back to a dictionary with material and diameter, which is
 * emitted as JSON and as a metal part. The scheme output is set first so it is available even when
 * later steps stop.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper.Components.Shanks.Signet
{
    public class SignetComponent : GH_Component
    {
        public SignetComponent() : base("Signet", "Signet", "Signet ring: top plate profile and tapered shank, with an optional recess", "Shanks", "Shanks") { }

        /// <summary>
        /// These indices must follow the order of the Add calls in RegisterInputParams. Inserting
        /// an input there without renumbering would make SolveInstance read the wrong parameter.
        /// </summary>
        const int InDiameter = 0;
        const int InTopProfile = 1;
        const int InShapeMode = 2;
        const int InWidth = 3;
        const int InHeight = 4;
        const int InHeightPosition = 5;
        const int InRotation = 6;
        const int InTangent = 7;
        const int InWidthMiddle = 8;
        const int InHeightMiddle = 9;
        const int InWidthBottom = 10;
        const int InHeightBottom = 11;
        const int InRecess = 12;
        const int InThickness = 13;
        const int InInnerHeight = 14;
        const int InPlane = 15;
        const int InComputationMode = 16;
        const int InJson = 17;
        const int InMaterial = 18;
        const int InPartId = 19;

        /// <summary>
        /// Output indices, tied to the order of RegisterOutputParams in the same way.
        /// </summary>
        const int OutBrep = 0;
        const int OutCurves = 1;
        const int OutJson = 2;
        const int OutScheme = 3;
        const int OutParts = 4;

        /// <summary>
        /// Numeric and boolean defaults come from a new SignetParameters, so an unwired input
        /// carries the model's own default values.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            SignetParameters defaults = new SignetParameters();

            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter (the Diameter output of the reader)", GH_ParamAccess.item, 16.92);
            pManager.AddGenericParameter("Top Profile", "Top", "Signet top profile Asset. Default: the default signet top profile", GH_ParamAccess.item);
            pManager[InTopProfile].Optional = true;
            pManager.AddTextParameter("Shape Mode", "Shape", "Top shape: Custom (the Top Profile asset) or Circle", GH_ParamAccess.item, defaults.ShapeMode.ToString());
            pManager.AddNumberParameter("Width", "W", "Top plate width", GH_ParamAccess.item, defaults.Width);
            pManager.AddNumberParameter("Height", "H", "Top plate height", GH_ParamAccess.item, defaults.Height);
            pManager.AddNumberParameter("Height Position", "HPos", "Height of the top plate over the finger", GH_ParamAccess.item, defaults.HeightPosition);
            pManager.AddNumberParameter("Rotation", "Rot", "Top plate rotation (degrees)", GH_ParamAccess.item, defaults.Rotation);
            pManager.AddNumberParameter("Tangent", "Tangent", "Tangency of the plate to the shank", GH_ParamAccess.item, defaults.Tangent);
            pManager.AddNumberParameter("Width Middle Profile", "WMid", "Shank width at the middle", GH_ParamAccess.item, defaults.WidthMiddleProfile);
            pManager.AddNumberParameter("Height Middle Profile", "HMid", "Shank height at the middle", GH_ParamAccess.item, defaults.HeightMiddleProfile);
            pManager.AddNumberParameter("Width Bottom Profile", "WBot", "Shank width at the bottom", GH_ParamAccess.item, defaults.WidthBottomProfile);
            pManager.AddNumberParameter("Height Bottom Profile", "HBot", "Shank height at the bottom", GH_ParamAccess.item, defaults.HeightBottomProfile);
            pManager.AddBooleanParameter("Recess", "Recess", "Recess the top plate", GH_ParamAccess.item, defaults.Recess);
            pManager.AddNumberParameter("Thickness", "T", "Recess wall thickness", GH_ParamAccess.item, defaults.Thickness);
            pManager.AddNumberParameter("Inner Height", "InnerH", "Recess depth", GH_ParamAccess.item, defaults.InnerHeight);
            pManager.AddPlaneParameter("Plane", "Plane", "Ring plane", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddTextParameter("Computation Mode", "Mode", "RENDER or MANUFACTURING", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON", "The shank record of the design: wire the JSON output of the Signet Reader. It sets the signet; the value inputs then change only what is wired into them. The JSON of a whole SignetRing model is also accepted, alone or together with the record: the model is the base (it carries the top profile) and the record goes on top.", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material", "Metal token of the ring (the Material output of the reader). Not wired = the material of the JSON input, else GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example shank.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (shank.main is used).", GH_ParamAccess.item);
            // Marks JSON, Material and Part ID (indices 17 to 19) optional. The loop depends on
            // these three being registered last and in sequence.
            for (int i = InJson; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "Brep", "Ring Brep", GH_ParamAccess.item);
            pManager.AddCurveParameter("Curves", "Curves", "Construction curves", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The shank record as built: material, diameter and every value of the signet, with the same keys as the JSON input (signet_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a signet record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (shank.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The signet as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        /// <summary>
        /// Record keys must start with this prefix to be applied. It is also stripped before the
        /// key name is matched to a parameter.
        /// </summary>
        private static readonly string RecordPrefix = ShankSchemes.KeyPrefix(ShankStyle.Signet);

        /// <summary>
        /// Deserialisation is routed through ReaderIO.Read, which receives the base implementation
        /// as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return ReaderIO.Read(this, reader, base.Read);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string partId = null;
            DA.GetData(InPartId, ref partId);
            // The scheme depends only on the signet style and the Part ID, so it is written before
            // any validation that could return.
            DA.SetData(OutScheme, RecordInput.Scheme(ShankSchemes.ForStyle(ShankStyle.Signet), "shank", partId));

            // the JSON input: the style record of the shank (signet_...), any
            // other keys ignored
            JObject shankDict;
            string shankRing;
            // A false return means the JSON input could not be used, and the component stops.
            // Otherwise shankDict holds the record and shankRing holds the text of a whole model;
            // either may be null.
            if (!RecordInput.Read(this, DA, InJson, RecordPrefix, out shankDict, out shankRing)) return;
            bool fromJson = shankDict != null || shankRing != null;

            // with a record, an input counts only when something is wired into it
            bool UseInput(int index) => !fromJson || Params.Input[index].SourceCount > 0;

            // the model, the base of what the record sets on top of it
            SignetRing ring = null;
            // A model in the JSON becomes the base that the record and the wired inputs then
            // modify.
            if (!string.IsNullOrWhiteSpace(shankRing))
            {
                try
                {
                    ring = JsonConvert.DeserializeObject<SignetRing>(shankRing);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // Diameter precedence: a wired input, or the input default when there is no JSON. With
            // JSON and nothing wired, the record's "diameter" comes first, then the model's
            // positive finger diameter, then the 16.92 already read.
            double diameter = 16.92;
            DA.GetData(InDiameter, ref diameter);
            if (!UseInput(InDiameter))
            {
                if (shankDict?["diameter"] is JValue dJ && dJ.Type != JTokenType.Null)
                    diameter = Convert.ToDouble(dJ.Value);
                else if (ring?.FingerSize != null && ring.FingerSize.Diameter > 0) diameter = ring.FingerSize.Diameter;
            }

            // Checked after all sources are resolved, so a zero or negative value from any of them
            // is rejected here.
            if (diameter <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Ring Diameter must be positive.");
                return;
            }

            // Length is the circumference: a diameter of 16.92 gives about 53.16. Size is the
            // diameter written as text.
            FingerSize finger = new FingerSize
            {
                RegionId = "CUSTOM",
                Diameter = diameter,
                Length = diameter * Math.PI,
                Size = diameter.ToString()
            };

            GH_ObjectWrapper topParam = null;
            // The asset is used only when the wrapper actually holds an Asset; any other wired
            // value is treated as none.
            Asset topAsset = DA.GetData(InTopProfile, ref topParam) ? topParam?.Value as Asset : null;

            // Without a model, the wired asset or the backend default top profile is needed to
            // construct the ring. With a model, its own profile stays unless an asset is wired.
            if (ring == null)
            {
                topAsset = topAsset
                           ?? AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.SIGNET_TOP_PROFILE);
                if (topAsset == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No signet top profile asset available: connect a Top Profile.");
                    return;
                }
                ring = new SignetRing(finger, topAsset);
            }
            else
            {
                // The model's finger size is always replaced by the one resolved above, so the
                // diameter follows the same precedence in both paths.
                ring.FingerSize = finger;
                if (ring.SignetParameters == null) ring.SignetParameters = new SignetParameters();
                if (topAsset != null) ring.SignetParameters.Profile = topAsset;
            }

            // sp is the ring's own parameters object, so every change below is applied to the ring
            // that gets computed and serialised.
            SignetParameters sp = ring.SignetParameters;

            // The record keys (signet_...) go on top of the model, or of the defaults
            if (shankDict != null)
            {
                // Only scalar, non-null values with the prefix are applied, and profile is
                // skipped. The prefix is removed and underscores are dropped: if the prefix is
                // "signet_", then "signet_width_middle_profile" becomes "widthmiddleprofile". Two
                // keys that differ only by underscores would map to the same name, and the later
                // one would win.
                var values = new Dictionary<string, object>();
                foreach (JProperty p in shankDict.Properties())
                {
                    if (!p.Name.StartsWith(RecordPrefix, StringComparison.Ordinal)) continue;
                    string name = p.Name.Substring(RecordPrefix.Length).Replace("_", string.Empty);
                    if (name == "profile" || !(p.Value is JValue v) || v.Type == JTokenType.Null) continue;
                    values[name] = v.Value;
                }
                ShankDictionary.Apply(sp, values, this);
            }

            // Scratch values shared by all the reads below. Each assignment depends only on
            // GetData having just filled them.
            double dValue = 0.0;
            bool bValue = false;
            string sValue = null;
            Plane plane = Plane.WorldXY;

            // Explicit inputs go last: a wired input sets its own value
            if (UseInput(InShapeMode) && DA.GetData(InShapeMode, ref sValue)
                && Enum.TryParse(sValue?.Trim(), true, out SignetShapeMode shapeMode)) sp.ShapeMode = shapeMode;
            if (UseInput(InWidth) && DA.GetData(InWidth, ref dValue)) sp.Width = dValue;
            if (UseInput(InHeight) && DA.GetData(InHeight, ref dValue)) sp.Height = dValue;
            if (UseInput(InHeightPosition) && DA.GetData(InHeightPosition, ref dValue)) sp.HeightPosition = dValue;
            if (UseInput(InRotation) && DA.GetData(InRotation, ref dValue)) sp.Rotation = dValue;
            if (UseInput(InTangent) && DA.GetData(InTangent, ref dValue)) sp.Tangent = dValue;
            if (UseInput(InWidthMiddle) && DA.GetData(InWidthMiddle, ref dValue)) sp.WidthMiddleProfile = dValue;
            if (UseInput(InHeightMiddle) && DA.GetData(InHeightMiddle, ref dValue)) sp.HeightMiddleProfile = dValue;
            if (UseInput(InWidthBottom) && DA.GetData(InWidthBottom, ref dValue)) sp.WidthBottomProfile = dValue;
            if (UseInput(InHeightBottom) && DA.GetData(InHeightBottom, ref dValue)) sp.HeightBottomProfile = dValue;
            if (UseInput(InRecess) && DA.GetData(InRecess, ref bValue)) sp.Recess = bValue;
            if (UseInput(InThickness) && DA.GetData(InThickness, ref dValue)) sp.Thickness = dValue;
            if (UseInput(InInnerHeight) && DA.GetData(InInnerHeight, ref dValue)) sp.InnerHeight = dValue;

            // Not gated by UseInput, so the mode comes from this input or its RENDER default even
            // when a record is present. Unparsable text also gives RENDER.
            ComputationMode mode = ComputationMode.RENDER;
            if (DA.GetData(InComputationMode, ref sValue) && Enum.TryParse(sValue?.Trim(), true, out ComputationMode computationMode)) mode = computationMode;

            if (!DA.GetData(InPlane, ref plane) || !plane.IsValid) plane = Plane.WorldXY;

            Brep brepOut = null;
            Curve[] curvesOut = null;
            string msg = null;
            try
            {
                SignetRingObject ringObj = new SignetRingObject(ring, plane);
                // Compute may explain a failure in msg; when it does not, a generic message is
                // shown. A null brep with a true return is still treated as a failure.
                if (!ringObj.Compute(mode, ref brepOut, ref curvesOut, ref msg) || brepOut == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.IsNullOrEmpty(msg) ? "Failed to compute the ring." : msg);
                    return;
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }

            DA.SetData(OutBrep, brepOut);
            DA.SetDataList(OutCurves, curvesOut);

            // the ring as built, same keys as the JSON input (signet_...)
            string materialToken = null;
            // Material precedence: the wired token, then the record's "material", then
            // GOLD_WHITE_18. The fallback applies only to the dictionary, and the parts builder
            // receives the token as it stands after the first two steps.
            DA.GetData(InMaterial, ref materialToken);
            if (string.IsNullOrWhiteSpace(materialToken))
                materialToken = shankDict?.Value<string>("material");

            // The serialised ring reflects every layer applied above. The material and diameter
            // entries are added or overwritten so the output matches the JSON input's shape.
            Dictionary<string, object> ringDict = SignetRingBackendSerializer.ToDictionary(ring);
            ringDict["material"] = string.IsNullOrWhiteSpace(materialToken) ? "GOLD_WHITE_18" : materialToken.Trim();
            ringDict["diameter"] = finger.Diameter;
            DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(ringDict));
            // Without a Part ID, the part is placed at shank.main. The computed brep is the part's
            // only metal geometry, and the dictionary is attached to it.
            var parts = new PartsBuilder(this, partId, "shank.main", materialToken);
            parts.Metal(null, null, new[] { brepOut }, ringDict);
            DA.SetDataList(OutParts, parts.Parts);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SIGNET;
        public override Guid ComponentGuid => new Guid("82A212F0-D3F2-4FAC-86B1-D82B56500AA3");
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
