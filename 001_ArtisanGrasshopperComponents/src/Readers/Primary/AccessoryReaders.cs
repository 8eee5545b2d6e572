/*
 * Defines, for each accessory section, a table of field names and their types, and turns it into a
 * Grasshopper reader component. AccessorySchemes holds five fixed AccessoryScheme instances. Each
 * thin subclass of AccessoryReaderComponent picks one through its Accessory property. The base
 * component then uses that scheme's Section and Prefix to label its inputs, find the section in
 * the design JSON and filter the resolved record down to that section's keys. AccessoryScheme can
 * also build the Scheme JSON for a Record component, and it can map a flat record to camelCase
 * Connector values, checking each field against its declared type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ArtisanGrasshopper.Components.Util;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary {
    /// <summary>
    /// Describes one accessory section: its name, its field prefix and the type of each field.
    /// </summary>
    internal sealed class AccessoryScheme {
        public readonly string Section;
        public readonly string Prefix;                    // section + "_"
        public readonly IReadOnlyDictionary<string, string> Fields;   // "bail_curve_tension" -> "double"

        /// <summary>
        /// The fields dictionary is stored as passed, not copied; the AccessorySchemes instances
        /// each pass a fresh literal that nothing else holds.
        /// </summary>
        public AccessoryScheme(string section, IReadOnlyDictionary<string, string> fields) {
            Section = section;
            Prefix = section + "_";
            Fields = fields;
        }

        /// <summary>The default instance path, e.g. "bail.main".</summary>
        public string DefaultPath => Section + ".main";

        /// <summary>The Scheme JSON an embedding Record component unpacks, for the given part id.</summary>
        public string Scheme(string partId) {
            // Material always comes first, typed as a string. Each field follows under
            // "<section>.<field key>", so the bail skeleton starts with "bail.material" and
            // continues with entries like "bail.bail_curve_tension": "double".
            var skeleton = new JObject { [Section + ".material"] = "string" };
            foreach (var field in Fields) skeleton[Section + "." + field.Key] = field.Value;
            // The skeleton is handed over as indented JSON text along with the section and the
            // part id; RecordInput decides the final Scheme shape.
            return RecordInput.Scheme(skeleton.ToString(Newtonsoft.Json.Formatting.Indented), Section, partId);
        }

        /// <summary>record -&gt; Connector (the component's inputs keyed as the capsule's fields, camelCased).</summary>
        public Dictionary<string, object> Connector(JObject record) {
            var d = new Dictionary<string, object>();
            // A null record gives an empty map instead of failing.
            if (record == null) return d;
            foreach (var field in Fields) {
                // Keys missing from the record are skipped, and so are object or array values;
                // only scalar JValue tokens reach the type check, and a JSON null matches none of
                // the cases below.
                if (!(record[field.Key] is JValue v)) continue;
                // The section prefix is cut off and the rest is camelCased:
                // "bail_torus_overlapping_distance" loses "bail_" (5 characters) and becomes
                // "torusOverlappingDistance". Every field key must start with Prefix, because a
                // key shorter than the prefix makes Substring throw.
                string key = Camel(field.Key.Substring(Prefix.Length));
                switch (field.Value) {
                    case "double":
                        // Integer tokens are accepted for double fields, so 3 in JSON gives 3.0;
                        // numeric strings such as "3" are not converted, and the field is dropped.
                        if (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) d[key] = v.Value<double>();
                        break;
                    case "integer":
                        // An Integer token is taken as it is. A Float is rounded with Math.Round's
                        // default round-to-even rule, so 2.4 gives 2, 2.5 gives 2 and 3.5 gives 4.
                        if (v.Type == JTokenType.Integer) d[key] = v.Value<int>();
                        else if (v.Type == JTokenType.Float) d[key] = (int)Math.Round(v.Value<double>());
                        break;
                    case "boolean":
                        // Only a real JSON boolean counts; 1 or "true" is ignored.
                        if (v.Type == JTokenType.Boolean) d[key] = v.Value<bool>();
                        break;
                    default:
                        // Any other declared type, "string" included, accepts only non-blank
                        // strings; an empty or whitespace-only string leaves the key out of the
                        // map.
                        if (v.Type == JTokenType.String && !string.IsNullOrWhiteSpace(v.Value<string>())) d[key] = v.Value<string>();
                        break;
                }
            }
            return d;
        }

        /// <summary>
        /// Drops every underscore and upper-cases the character after it with the invariant
        /// culture; all other characters are copied unchanged. A run of underscores acts as one
        /// ("a__b" gives "aB"), a leading underscore upper-cases the first letter, and a trailing
        /// one simply disappears.
        /// </summary>
        private static string Camel(string snake) {
            var sb = new StringBuilder();
            bool up = false;
            foreach (char c in snake) {
                if (c == '_') { up = true; continue; }
                sb.Append(up ? char.ToUpperInvariant(c) : c);
                up = false;
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// The five section tables. Keys are the flat record field names; values are the type names
    /// Connector switches on: "double", "integer", "boolean", and anything else is read as a
    /// string.
    /// </summary>
    internal static class AccessorySchemes {
        public static readonly AccessoryScheme Bail = new AccessoryScheme("bail", new Dictionary<string, string> {
            ["bail_curve_tension"] = "double",
            ["bail_diameter_bottom"] = "double",
            ["bail_diameter_top"] = "double",
            ["bail_distance"] = "double",
            ["bail_starting_on_bottom"] = "double",
            ["bail_starting_on_top"] = "double",
            ["bail_torus_diameter"] = "double",
            ["bail_torus_enable"] = "boolean",
            ["bail_torus_overlapping_distance"] = "double",
            ["bail_torus_rotation"] = "double",
            ["bail_torus_thickness"] = "double",
        });

        public static readonly AccessoryScheme Bead = new AccessoryScheme("bead", new Dictionary<string, string> {
            ["bead_height"] = "double",
            ["bead_hole_diameter"] = "double",
            ["bead_length"] = "double",
            ["bead_profile"] = "string",
            ["bead_radius"] = "double",
            ["bead_wall_distance"] = "double",
            ["bead_width"] = "double",
        });

        public static readonly AccessoryScheme Charm = new AccessoryScheme("charm", new Dictionary<string, string> {
            ["charm_bottom_thickness"] = "double",
            ["charm_finishing_type"] = "string",
            ["charm_height"] = "double",
            ["charm_thickness"] = "double",
            ["charm_top_thickness"] = "double",
            ["charm_width"] = "double",
        });

        public static readonly AccessoryScheme Milgrain = new AccessoryScheme("milgrain", new Dictionary<string, string> {
            ["milgrain_diameter"] = "double",
            ["milgrain_fit_to_end"] = "boolean",
            ["milgrain_overlapping"] = "double",
        });

        /// <summary>
        /// This is the only scheme with "integer" fields, which Connector fills from float input by
        /// rounding.
        /// </summary>
        public static readonly AccessoryScheme Rope = new AccessoryScheme("rope", new Dictionary<string, string> {
            ["rope_diameter"] = "double",
            ["rope_infinite"] = "boolean",
            ["rope_number_of_threads"] = "integer",
            ["rope_turns"] = "integer",
            ["rope_width"] = "double",
        });
    }

    /// <summary>
    /// One schema-driven reader for a gemset accessory: JSON in, the record (JSON),
    /// the material and the Part ID out, one per section.
    /// </summary>
    public abstract class AccessoryReaderComponent : GH_Component {
        /// <summary>
        /// These parameter indices must match the registration order in RegisterInputParams and
        /// RegisterOutputParams.
        /// </summary>
        private const int InJson = 0;
        private const int InId = 1;
        private const int InDefaults = 2;
        private const int OutJson = 0;
        private const int OutMaterial = 1;
        private const int OutPartId = 2;

        /// <summary>The section this reader reads.</summary>
        internal abstract AccessoryScheme Accessory { get; }

        /// <summary>
        /// The display name gets " Reader" appended and the nickname drops spaces, so "Bail" gives
        /// "Bail Reader" and "BailReader"; every reader sits under Readers &gt; Global.
        /// </summary>
        protected AccessoryReaderComponent(string name) : base(name + " Reader", name.Replace(" ", "") + "Reader",
            $"Reads the design JSON and outputs the {name.ToLowerInvariant()} record (JSON), the material and the Part ID, for the {name} component.",
            "Readers", "Global") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager) {
            pManager.AddTextParameter("JSON", "JSON", $"Design JSON: the record with a '{Accessory.Section}' section, or that section alone as a flat record with material and {Accessory.Prefix}... fields.", GH_ParamAccess.item);
            pManager.AddTextParameter("ID", "ID", $"Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
            pManager.AddTextParameter("Defaults", "Defaults", "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.", GH_ParamAccess.item);
            // All three inputs are marked optional, so the component still solves with nothing
            // wired.
            for (int i = 0; i <= 2; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
            pManager.AddGenericParameter("JSON", "JSON", "The record of the design, whole: wire into the JSON input of the component. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Material: wire into the Material input of the component.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA) {
            // Without a license, the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            string id;
            // If TryReadId rejects the id, the solve also ends before anything is set.
            if (!ReaderJson.TryReadId(this, DA, InId, out id)) return;
            // Part ID is set before the JSON is read, so it is output even when the JSON is
            // missing or fails to parse.
            DA.SetData(OutPartId, ReaderJson.Path(Accessory.Section, id));
            object inputObject = null;
            DA.GetData(InJson, ref inputObject);
            // When the wired JSON cannot be parsed, the reader goes on with an empty record.
            JToken record;
            if (ReaderJson.TryParse(this, inputObject, out var design)) record = ReaderJson.Section(design, Accessory.Section, id);
            else record = new JObject();
            string defaultsText = null;
            DA.GetData(InDefaults, ref defaultsText);
            // Defaults are applied to the section record already picked out, not to the whole
            // design, and the section name is passed along with them.
            var resolved = ReaderJson.WithDefaults(this, record, defaultsText, Accessory.Section);
            DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(
                ReaderJson.ExtractByPrefix(resolved, Accessory.Prefix)));
            // A missing material falls back to GOLD_WHITE_18, so Material is always set once the
            // solve gets this far.
            DA.SetData(OutMaterial, resolved.Value<string>("material") ?? "GOLD_WHITE_18");
        }

        /// <summary>
        /// Loading a saved component goes through ReaderIO, which is given the base Read to call.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override bool IsPreviewCapable => false;
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }

    /// <summary>Reads the gemset bail record (bail_curve_tension...). Thin per-section wrapper.</summary>
    public class BailReaderComponent : AccessoryReaderComponent {
        public BailReaderComponent() : base("Bail") { }
        internal override AccessoryScheme Accessory => AccessorySchemes.Bail;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BAIL_PARAMETERS;
        /// <summary>
        /// Grasshopper matches saved definitions to components by this GUID, so it must never
        /// change; the five readers' GUIDs differ only in the last digit.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3D9A6E14-7B52-4C08-9F3E-5A1D8C2B7E61");
    }

    /// <summary>Reads the bead record (bead_height...). Thin per-section wrapper.</summary>
    public class BeadReaderComponent : AccessoryReaderComponent {
        public BeadReaderComponent() : base("Bead") { }
        internal override AccessoryScheme Accessory => AccessorySchemes.Bead;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BEAD__PARAMETERS;
        public override Guid ComponentGuid => new Guid("3D9A6E14-7B52-4C08-9F3E-5A1D8C2B7E62");
    }

    /// <summary>Reads the charm record (charm_bottom_thickness...). Thin per-section wrapper.</summary>
    public class CharmReaderComponent : AccessoryReaderComponent {
        public CharmReaderComponent() : base("Charm") { }
        internal override AccessoryScheme Accessory => AccessorySchemes.Charm;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CHARM_PARAMETERS;
        public override Guid ComponentGuid => new Guid("3D9A6E14-7B52-4C08-9F3E-5A1D8C2B7E63");
    }

    /// <summary>Reads the milgrain record (milgrain_diameter...). Thin per-section wrapper.</summary>
    public class MilgrainReaderComponent : AccessoryReaderComponent {
        public MilgrainReaderComponent() : base("Milgrain") { }
        internal override AccessoryScheme Accessory => AccessorySchemes.Milgrain;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.MILGRAIN__PARAMETERS;
        public override Guid ComponentGuid => new Guid("3D9A6E14-7B52-4C08-9F3E-5A1D8C2B7E64");
    }

    /// <summary>Reads the rope record (rope_diameter...). Thin per-section wrapper.</summary>
    public class RopeReaderComponent : AccessoryReaderComponent {
        public RopeReaderComponent() : base("Rope") { }
        internal override AccessoryScheme Accessory => AccessorySchemes.Rope;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ROPE_PARAMETERS;
        public override Guid ComponentGuid => new Guid("3D9A6E14-7B52-4C08-9F3E-5A1D8C2B7E65");
    }
}
