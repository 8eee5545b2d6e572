/*
 * Turns a center-stone JSON record into data for the Center Stone components: the whole record as
 * a parameter dictionary, the material and the shape as text, and the record path as the Part ID.
 * The JSON input may be an already parsed JObject or text that is parsed here. ReaderJson then
 * selects the center_stone section, or center_stone.<id>, and WithDefaults merges it with the
 * optional defaults JSON. BuildConnector separately turns a record into the values a gem connector
 * needs, choosing the carat from size_ct or from the measured sizes. SchemeJson and PropertyKeys
 * list the keys a record may hold.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gems
{
    /// <summary>
    /// Reads a center-stone JSON (material, shape, size...) and outputs the center-stone record, the
    /// gem material, the shape and the Part ID, for the Center Stone components.
    /// </summary>
    public class CenterStoneReaderComponent : GH_Component
    {
        public CenterStoneReaderComponent()
            : base("Center Stone Reader", "CenterStoneReader", "Reads a center-stone JSON (material, shape, size...) and outputs the center-stone record (JSON), the gem material, the shape and the Part ID, for the Center Stone components.", "Readers", "Global") { }

        /// <summary>
        /// These are the output indices for SetData and must follow the registration order in
        /// RegisterOutputParams.
        /// </summary>
        private const int OutJson = 0, OutMaterial = 1, OutShape = 2, OutPartId = 3;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "Center-stone JSON: a flat record with material, shape, size_ct... (a legacy 'center_stone' wrapper is also accepted).", GH_ParamAccess.item);
            // All three inputs are optional, so with nothing wired the component still outputs a
            // record built from an empty section and any defaults.
            pManager[0].Optional = true;
            pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Defaults", "Defaults", "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("JSON", "JSON", "The center-stone record of the design, whole (material, shape, size_ct, size_x/y/z, move_in_z, rotate_90 and the gem properties: color, clarity, cut...): wire into the JSON input of the Center Stone component. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Gem material: wire into the Material input of the Center Stone component.", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape", "Shape", "Gem shape (ROUND when the record gives none), for the parts of the definition that depend on the shape of the stone.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // The id is read first; when TryReadId returns false the solve stops before any output
            // is set.
            if (!ReaderJson.TryReadId(this, DA, 1, out string id)) return;
            // The Part ID is set before the JSON is read, so it is still output when parsing later
            // fails and the solve ends with an error.
            DA.SetData(OutPartId, ReaderJson.Path("center_stone", id));
            string defaultsJson = null;
            // An unwired defaults input leaves defaultsJson null, and it is passed on as null.
            DA.GetData(2, ref defaultsJson);
            object input = null;
            // The input is read as a plain object so that an upstream JObject is used directly
            // instead of being turned back into text and parsed again.
            DA.GetData(0, ref input);
            Newtonsoft.Json.Linq.JObject parsed = null;
            if (input is Newtonsoft.Json.Linq.JObject jObject)
            {
                parsed = jObject;
            }
            else if (input != null)
            {
                // Any other value is converted with ToString and parsed; blank text leaves parsed
                // null, the same as no input at all.
                string text = input.ToString();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    try
                    {
                        parsed = Newtonsoft.Json.Linq.JObject.Parse(text);
                    }
                    catch (Exception ex)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                        return;
                    }
                }
            }
            // Without a parsed record the section is an empty object, so the output record comes
            // from the defaults alone.
            Newtonsoft.Json.Linq.JToken section = parsed != null ? ReaderJson.Section(parsed, "center_stone", id) : new Newtonsoft.Json.Linq.JObject();
            Newtonsoft.Json.Linq.JObject record = ReaderJson.WithDefaults(this, section, defaultsJson, "center_stone");
            // The merged record is converted by RecordInput.ToDictionary and wrapped in
            // GH_ParamsDictionary for the generic JSON output.
            DA.SetData(OutJson, new GH_ParamsDictionary(Components.Util.RecordInput.ToDictionary(record, null)));
            // An absent key falls back to DIAMOND and ROUND; a key that is present but holds JSON
            // null passes the check and is output as null.
            DA.SetData(OutMaterial, record["material"] != null ? record.Value<string>("material") : "DIAMOND");
            DA.SetData(OutShape, record["shape"] != null ? record.Value<string>("shape") : "ROUND");
        }

        /// <summary>
        /// The gem's connector for the record: shape, carat, compound, Z offset and rotation. A real
        /// measured size (size_x/y/z) sets the carat to 0, unless a diamond gives size_ct. Null when
        /// there is no record.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(Newtonsoft.Json.Linq.JObject center)
        {
            // A null record yields a null connector rather than a dictionary of defaults.
            if (center == null) return null;
            var material = center["material"] != null ? center.Value<string>("material") : "DIAMOND";
            // A true size needs all three of size_x, size_y and size_z to read as numbers greater
            // than zero.
            bool trueSize = Positive(center, "size_x") && Positive(center, "size_y") && Positive(center, "size_z");
            // The comparison trims and ignores case, and a null material counts as not a diamond.
            bool diamond = string.Equals(material?.Trim(), "DIAMOND", StringComparison.OrdinalIgnoreCase);
            // Example: sizes 6, 6 and 4 with RUBY give carat 0 even when size_ct is 1.2; the same
            // sizes with DIAMOND and size_ct 1.2 give 1.2; no sizes and no size_ct give 1.0.
            double carat = trueSize && !(diamond && center["size_ct"] != null) ? 0.0
                : center["size_ct"] != null ? center.Value<double>("size_ct") : 1.0;
            var connector = new Dictionary<string, object>
            {
                ["shape"] = center["shape"] != null ? center.Value<string>("shape") : "ROUND",
                ["carat"] = carat,
                ["compound"] = material,
                ["moveInZ"] = center["move_in_z"] != null ? center.Value<double>("move_in_z") : 0.0,
                ["rotate90"] = center["rotate_90"] != null ? center.Value<bool>("rotate_90") : false
            };
            // Sizes are copied when present and readable as numbers, even when not positive, so a
            // connector can carry sizeX with carat still taken from size_ct.
            if (TryNumber(center, "size_x", out double sizeX)) connector["sizeX"] = sizeX;
            if (TryNumber(center, "size_y", out double sizeY)) connector["sizeY"] = sizeY;
            if (TryNumber(center, "size_z", out double sizeZ)) connector["sizeZ"] = sizeZ;
            return connector;
        }

        /// <summary>
        /// A missing, null or non-numeric value counts as not positive.
        /// </summary>
        static bool Positive(Newtonsoft.Json.Linq.JToken record, string key) => TryNumber(record, key, out double value) && value > 0.0;

        private static bool TryNumber(Newtonsoft.Json.Linq.JToken record, string key, out double value)
        {
            value = 0.0;
            // For a JObject a missing key gives a null token here, which the next line reports as
            // false.
            var token = record[key];
            if (token == null || token.Type == Newtonsoft.Json.Linq.JTokenType.Null) return false;
            // A value that cannot be read as a double, such as text that is not a number, is
            // caught and reported as false with value left at 0.
            try { value = token.Value<double>(); return true; } catch (Exception) { return false; }
        }

        /// <summary>
        /// Loading a saved document is routed through ReaderIO.Read, with base.Read passed in for
        /// it to call.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
        /// <summary>
        /// The outputs are data rather than geometry, so the component offers no viewport preview.
        /// </summary>
        public override bool IsPreviewCapable => false;
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEM_JSON;
        public override Guid ComponentGuid => new Guid("b2e1c7a2-2e7c-4e7a-9b1c-1a2b3c4d5e6f");

        /// <summary>
        /// Every record key with its type name, under the center_stone prefix, built once as
        /// indented JSON text when the type is initialized.
        /// </summary>
        internal static readonly string SchemeJson = new Newtonsoft.Json.Linq.JObject
        {
            ["center_stone.material"] = "string",
            ["center_stone.shape"] = "string",
            ["center_stone.size_ct"] = "double",
            ["center_stone.size_x"] = "double",
            ["center_stone.size_y"] = "double",
            ["center_stone.size_z"] = "double",
            ["center_stone.rotate_90"] = "boolean",
            ["center_stone.move_in_z"] = "double",
            ["center_stone.color"] = "string",
            ["center_stone.clarity"] = "string",
            ["center_stone.cut"] = "string",
            ["center_stone.polish"] = "string",
            ["center_stone.symmetry"] = "string",
            ["center_stone.fluorescence"] = "string",
            ["center_stone.origin"] = "string",
            ["center_stone.certification"] = "string",
            ["center_stone.certificate_number"] = "string"
        }.ToString(Newtonsoft.Json.Formatting.Indented);

        /// <summary>
        /// These are the nine descriptive gem properties from the scheme, without the prefix and
        /// without the geometry keys such as material, shape, sizes, rotation and Z offset.
        /// </summary>
        internal static readonly string[] PropertyKeys =
        {
            "color", "clarity", "cut", "polish", "symmetry", "fluorescence",
            "origin", "certification", "certificate_number"
        };
    }
}
