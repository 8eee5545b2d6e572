/*
 * Builds wedding ring data for Grasshopper in three ways: a profile component packs its wired
 * inputs into a dictionary; a reader pulls the wedding section out of a JSON record, merges
 * capsule defaults into it and splits the ring1_ and ring2_ keys into per-ring subsets; and
 * field-table section readers decode one ring subset into typed pins plus a Connector dictionary.
 * The reader's Sections hands each prefixed subset to Connector<T>, which builds the same
 * dictionary at solve time through one cached reader instance per type. WeddingField rows drive
 * both paths, so a row's Key, Kind and ConnectorKey decide the pin, the decoding and the
 * dictionary name together. The connector keys of the profile reader (asset, height, width) match
 * the keys the profile component writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Shanks.TwoRowsShank;
using ArtisanGrasshopper.Objects;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.Wedding
{
    /// <summary>
    /// Defines a profile (asset, height, width) for a wedding ring, ready to wire into the Wedding component.
    /// </summary>
    public class WeddingProfileComponent : GH_Component
    {
        public WeddingProfileComponent()
          : base("Wedding - Profile", "Wedding - Profile",
              "Define a profile for a Wedding Ring",
              "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "Asset", "Ring profile asset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Profile height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Profile width", GH_ParamAccess.item);
            // ParamCount is 3 after the calls above, so all three pins become optional and an
            // unwired pin does not stop the solve.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Wedding Profile Params", "P", "Wedding profile parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var inputs = new Dictionary<string, object>();
            Asset asset = null;
            double height = 0, width = 0;

            // A key is added only when GetData succeeds and the pin has a wire, so an unwired
            // input is left out of the dictionary rather than stored as null or 0; e.g. only
            // Height wired with 2.5 gives {"height": 2.5}.
            if (DA.GetData(0, ref asset) && Params.Input[0].SourceCount > 0) inputs["asset"] = asset;
            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0) inputs["height"] = height;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) inputs["width"] = width;

            // The dictionary goes out even when it is empty, so a component with nothing wired
            // still produces a Wedding Profile Params value.
            DA.SetData(0, new GH_ParamsDictionary(inputs));
        }

        /// <summary>
        /// Deserialisation goes through ReaderIO.Read, which receives base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        protected override Bitmap Icon => Properties.Resources.SHANK_WEDDING;

        public override Guid ComponentGuid => new Guid("A1B2C3D4-1111-4A00-B000-AED01A600BF1");

        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }

    /// <summary>
    /// Reads a wedding rings JSON into the Wedding component's pins. Ring 1 / Ring 2 carry prefixed fields
    /// (ring1_..., ring2_...): Material 1/2 and Diameter 1/2 come from them, Part ID is the record prefix, and the
    /// section connectors reuse the per-section readers on each ring's prefixed subset.
    /// </summary>
    public class WeddingReaderComponent : GH_Component
    {
        /// <summary>
        /// Output pin indices in the order RegisterOutputParams adds the pins; SolveInstance writes
        /// the same positions as literal numbers, so reordering the pins means changing both.
        /// </summary>
        private const int OutJson = 0;
        private const int OutMaterial1 = 1;
        private const int OutMaterial2 = 2;
        private const int OutDiameter1 = 3;
        private const int OutDiameter2 = 4;
        private const int OutPartId = 5;

        public WeddingReaderComponent()
            : base("Wedding Reader", "WeddingReader",
                "Reads a wedding rings JSON (ring1_ / ring2_ material, diameter, profile and gems fields) and outputs the wedding record (JSON), each ring's material and diameter, and the Part ID, for the Wedding component.",
                "Readers", "Global")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", "Wedding rings JSON: a flat record with ring1_... and ring2_... fields (a 'wedding' wrapper is also accepted).", GH_ParamAccess.item);
            pManager[0].Optional = true;
            // Pin 1 is the pin that ReaderJson.TryReadId reads in SolveInstance, so its position
            // must stay in step with that call.
            pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Defaults", "Defaults", "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("JSON", "JSON", "The wedding rings record of the design, whole (ring1_... and ring2_... keys): wire into the JSON input of the Wedding component. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material 1", "Material 1", "Metal of ring 1: wire into the Material 1 input of the component.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material 2", "Material 2", "Metal of ring 2: wire into the Material 2 input of the component.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter 1", "Diameter 1", "Ring 1 diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter 2", "Diameter 2", "Ring 2 diameter.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // When the id cannot be read the solve stops here and no output is set.
            if (!ReaderJson.TryReadId(this, DA, 1, out var id)) return;

            // The Part ID is written before the JSON is touched, so it is still output when the
            // JSON input is empty or fails to parse.
            DA.SetData(5, (object)ReaderJson.Path("wedding", id));

            object input = null;
            DA.GetData(0, ref input);
            // A failed parse falls back to an empty record, so the later steps still run and every
            // ring output takes its fallback value.
            var full = ReaderJson.TryParse(this, input, out var root) ? ReaderJson.Section(root, "wedding", id) : new JObject();

            // Capsule defaults from the Defaults input, under the record.
            string defaultsInput = null;
            DA.GetData(2, ref defaultsInput);
            // The Defaults text is merged under the record, so a key that is present in the record
            // keeps its own value.
            var merged = ReaderJson.WithDefaults(this, full, defaultsInput, "wedding");

            // The record is output whole, with both rings' prefixed keys, and the per-ring subsets
            // below are cut from this same merged record.
            DA.SetData(0, new GH_ParamsDictionary(Components.Util.RecordInput.ToDictionary(merged)));
            var ring1 = Ring(merged, "ring1_");
            var ring2 = Ring(merged, "ring2_");
            // The fallback applies only when the key is absent. A JSON null material passes the !=
            // null test, and Value<string> then returns null; the diameter lines also check for
            // JTokenType.Null.
            DA.SetData(1, ring1["material"] != null ? ring1.Value<string>("material") : "GOLD_WHITE_18");
            DA.SetData(2, ring2["material"] != null ? ring2.Value<string>("material") : "GOLD_WHITE_18");
            // A missing or JSON-null diameter gives 16.92 for ring 1 and 19.84 for ring 2.
            DA.SetData(3, ring1["diameter"] != null && ring1["diameter"].Type != JTokenType.Null ? ring1.Value<double>("diameter") : 16.92);
            DA.SetData(4, ring2["diameter"] != null && ring2["diameter"].Type != JTokenType.Null ? ring2.Value<double>("diameter") : 19.84);
        }

        /// <summary>The ring subset of a wedding record: the <paramref name="prefix"/> keys with the prefix stripped.</summary>
        internal static JObject Ring(JObject record, string prefix)
        {
            // A null record gives an empty subset, so callers never get null back.
            var result = new JObject();
            if (record == null) return result;
            // Matching is ordinal and case-sensitive and the prefix is cut off the key; e.g.
            // {"ring1_material":"X","ring2_diameter":18} with "ring1_" gives {"material":"X"}, so
            // ring 2 keys never leak into ring 1.
            foreach (var prop in record.Properties())
                if (prop.Name.StartsWith(prefix, StringComparison.Ordinal))
                    result[prop.Name.Substring(prefix.Length)] = prop.Value;
            return result;
        }

        /// <summary>
        /// A new array is built on each access. Each lambda cuts its ring's subset out of the
        /// record it is given and passes it, along with the host, to Connector&lt;T&gt; of the
        /// matching reader type, so profile and gems share one cached reader per type across both
        /// rings.
        /// </summary>
        internal static SectionConnector[] Sections => new[]
        {
            new SectionConnector("Ring 1 Profile", "Ring 1 Profile connector: wire into the Ring 1 Profile input of the Wedding.", (obj, host) => WeddingSectionReaderComponent.Connector<WeddingProfileReaderComponent>(Ring(obj, "ring1_"), host)),
            new SectionConnector("Ring 1 Gems", "Ring 1 Gems connector: wire into the Ring 1 Gems input of the Wedding.", (obj, host) => WeddingSectionReaderComponent.Connector<WeddingGemsReaderComponent>(Ring(obj, "ring1_"), host)),
            new SectionConnector("Ring 2 Profile", "Ring 2 Profile connector: wire into the Ring 2 Profile input of the Wedding.", (obj, host) => WeddingSectionReaderComponent.Connector<WeddingProfileReaderComponent>(Ring(obj, "ring2_"), host)),
            new SectionConnector("Ring 2 Gems", "Ring 2 Gems connector: wire into the Ring 2 Gems input of the Wedding.", (obj, host) => WeddingSectionReaderComponent.Connector<WeddingGemsReaderComponent>(Ring(obj, "ring2_"), host)),
        };

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        public override bool IsPreviewCapable => false;

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.SHANK_WEDDING;

        public override Guid ComponentGuid => new Guid("0F3A9C5E-2B7D-4E61-9A8C-1D2E3F4A5B01");
    }

    /// <summary>Connection field descriptor shared by the Wedding section readers' prototype walk and solve-time connector build.</summary>
    internal sealed class WeddingField
    {
        /// <summary>
        /// Kind picks both the output pin type and the decoding. RingProfile shares the text pin
        /// with Text, but its connector value is the resolved profile rather than the raw string.
        /// </summary>
        public enum Kind { Number, Integer, Boolean, Text, RingProfile }
        /// <summary>
        /// Key is the name looked up in the prefix-stripped ring record, e.g. "profile_height".
        /// </summary>
        public string Key;
        public string Name, Nick, Description;
        /// <summary>
        /// The name the value takes in the Connector dictionary, e.g. Key "profile_height" maps to
        /// "height", the key that WeddingProfileComponent writes.
        /// </summary>
        public string ConnectorKey;
        public Kind Type;
        public static WeddingField Make(Kind kind, string key, string name, string nick, string description, string connectorKey)
            => new WeddingField { Type = kind, Key = key, Name = name, Nick = nick, Description = description, ConnectorKey = connectorKey };
    }

    /// <summary>
    /// Template for the Wedding section readers (Profile, Gems…): one ring record key → one output pin of its
    /// field's kind, and the Connector pin carries every value as a raw dictionary for direct cross-component
    /// connection. Subclasses declare only <see cref="Fields"/>.
    /// </summary>
    public abstract class WeddingSectionReaderComponent : GH_Component
    {
        /// <summary>The connection fields this section connects, after the Ring input.</summary>
        internal abstract WeddingField[] Fields { get; }

        /// <summary>The wedding component input name for the Connector hint.</summary>
        protected abstract string ConnectorTarget { get; }

        /// <summary>Prototype components, one per type, used to walk the Fields of a type without UI setup.</summary>
        private static readonly Dictionary<Type, WeddingSectionReaderComponent> Prototypes = new Dictionary<Type, WeddingSectionReaderComponent>();

        /// <summary>The Connector dictionary of a section reader type for the Wedding solve, walking Fields on a cached instance: decode values, resolve ring profiles.
        /// A key that does not parse sets a warning on <paramref name="host"/> and is skipped.</summary>
        internal static Dictionary<string, object> Connector<T>(JObject obj, GH_Component host) where T : WeddingSectionReaderComponent, new()
        {
            WeddingSectionReaderComponent proto;
            // Prototypes is static and shared by every caller, so the lookup and the insert run
            // under one lock and each type is created at most once, on first use.
            lock (Prototypes)
            {
                if (!Prototypes.TryGetValue(typeof(T), out proto)) Prototypes[typeof(T)] = proto = new T();
            }
            // BuildConnector reads only Fields and the host, so the shared instance needs no
            // canvas or parameter setup.
            return proto.BuildConnector(obj, host);
        }

        protected WeddingSectionReaderComponent(string name, string nick, string description)
            : base(name, nick, description, "Readers", "Shanks")
        {
        }

        /// <summary>Builds the Connector dictionary of obj for the Wedding solve: decodes each present Fields value and resolves ring profiles in one call.
        /// A key that does not parse sets a warning on <paramref name="host"/> and is skipped.</summary>
        internal Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();
            // A null record is treated as empty, which yields an empty dictionary.
            if (obj == null) obj = new JObject();
            foreach (var f in Fields)
            {
                var token = obj[f.Key];
                // Absent and JSON-null keys are skipped and get no entry, so the consumer sees
                // them as missing rather than as a default value.
                if (token == null || token.Type == JTokenType.Null) continue;
                try
                {
                    var v = FieldValue(f, token);
                    // A null value, such as a ring profile that does not resolve, is left out just
                    // like a missing key.
                    if (v != null) connector[f.ConnectorKey] = v;
                }
                catch (Exception ex) { host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, f.Key + ": " + ex.Message); }
            }
            return connector;
        }

        private static object FieldValue(WeddingField f, JToken token)
        {
            switch (f.Type)
            {
                case WeddingField.Kind.Number: return token.ToObject<double>();
                // The value is read as a double and then rounded by Convert.ToInt32 to the nearest
                // integer, ties to even: 2.5 gives 2 and 3.5 gives 4. A value outside the int
                // range throws, and the caller turns that into a warning.
                case WeddingField.Kind.Integer: return Convert.ToInt32(token.ToObject<double>());
                case WeddingField.Kind.Boolean: return token.ToObject<bool>();
                // The raw string goes through TwoRowsProfiles.ResolveRingProfile with a null
                // second argument; a null result is dropped by the caller.
                case WeddingField.Kind.RingProfile: return TwoRowsProfiles.ResolveRingProfile(token.ToObject<string>(), null);
                default: return token.ToObject<string>();
            }
        }

        #region IO

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // This is the only input pin, index 0, which SolveInstance reads.
            pManager.AddTextParameter("Ring", "Ring", "Ring record JSON dictionary (the Ring 1 or Ring 2 output of the Wedding Reader).", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Pin i is added for Fields[i], and the Connector follows at index Fields.Length;
            // SolveInstance writes pins by these positions, so the field order is the pin order.
            foreach (var f in Fields)
            {
                switch (f.Type)
                {
                    case WeddingField.Kind.Number: pManager.AddNumberParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
                    case WeddingField.Kind.Integer: pManager.AddIntegerParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
                    case WeddingField.Kind.Boolean: pManager.AddBooleanParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
                    default: pManager.AddTextParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
                }
            }
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the " + ConnectorTarget + " component.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Pass-through: decodes the ring record's keys into each output's native kind, and mirrors every set value
        /// into the Connector dictionary for the wedding component.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            string json = null;
            DA.GetData(0, ref json);

            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(json))
            {
                // A parse failure reports an error and returns with no output set. Empty or
                // whitespace text keeps the empty object instead, which gives an empty Connector
                // and a "0/N" message.
                try { obj = JObject.Parse(json); }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            var connector = new Dictionary<string, object>();
            int count = 0;
            // This repeats the BuildConnector decoding, but also writes each typed pin, and it
            // reports warnings on this component rather than on a host.
            for (int i = 0; i < Fields.Length; i++)
            {
                var f = Fields[i];
                var token = obj[f.Key];
                if (token == null || token.Type == JTokenType.Null) continue;
                // The count includes keys that are present but later fail to convert, so the
                // message counts present keys, not successful ones.
                count++;
                try
                {
                    switch (f.Type)
                    {
                        case WeddingField.Kind.Number:
                        {
                            double v = token.ToObject<double>();
                            // Pin index i equals the field index, following the registration order
                            // in RegisterOutputParams.
                            DA.SetData(i, v);
                            connector[f.ConnectorKey] = v;
                            break;
                        }
                        case WeddingField.Kind.Integer:
                        {
                            int v = Convert.ToInt32(token.ToObject<double>());
                            DA.SetData(i, v);
                            connector[f.ConnectorKey] = v;
                            break;
                        }
                        case WeddingField.Kind.Boolean:
                        {
                            bool v = token.ToObject<bool>();
                            DA.SetData(i, v);
                            connector[f.ConnectorKey] = v;
                            break;
                        }
                        case WeddingField.Kind.Text:
                        {
                            string v = token.ToObject<string>();
                            DA.SetData(i, v);
                            connector[f.ConnectorKey] = v;
                            break;
                        }
                        case WeddingField.Kind.RingProfile:
                        {
                            string v = token.ToObject<string>();
                            // The pin shows the raw profile string, while the Connector gets the
                            // resolved profile and nothing at all when it does not resolve.
                            DA.SetData(i, v);
                            var resolved = TwoRowsProfiles.ResolveRingProfile(v, null);
                            if (resolved != null) connector[f.ConnectorKey] = resolved;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A bad field warns and leaves its own pin unset; the other fields are still
                    // decoded.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, f.Key + ": " + ex.Message);
                }
            }

            // The Connector sits on the pin just after the field pins. For example, a gems record
            // with 3 of its 17 keys present shows the message "3/17".
            DA.SetData(Fields.Length, new GH_ObjectWrapper(connector));
            Message = count + "/" + Fields.Length;
        }

        #endregion

        /// <summary>
        /// Hidden exposure keeps these readers off the toolbar; Connector&lt;T&gt; creates them in
        /// code instead.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Properties.Resources.SHANK_WEDDING;
    }

    /// <summary>Reads the profile section of a ring record into the Wedding - Profile connector.</summary>
    public class WeddingProfileReaderComponent : WeddingSectionReaderComponent
    {
        /// <summary>
        /// Row order is the output pin order; the connector keys asset, height and width match the
        /// dictionary keys of WeddingProfileComponent.
        /// </summary>
        private static readonly WeddingField[] FieldList =
        {
            WeddingField.Make(WeddingField.Kind.RingProfile, "profile_profile", "Profile", "Profile", "Ring profile.", "asset"),
            WeddingField.Make(WeddingField.Kind.Number, "profile_height", "Height", "Height", "Profile height.", "height"),
            WeddingField.Make(WeddingField.Kind.Number, "profile_width", "Width", "Width", "Profile width.", "width"),
        };

        public WeddingProfileReaderComponent()
            : base("Wedding Profile Reader", "WeddingProfile", "Reads the profile of a wedding ring from its ring record.")
        {
        }

        /// <summary>
        /// The same static array comes back on every access, so the prototype walk and the canvas
        /// pins see identical rows.
        /// </summary>
        internal override WeddingField[] Fields => FieldList;

        protected override string ConnectorTarget => "Wedding - Profile";

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("0F3A9C5E-2B7D-4E61-9A8C-1D2E3F4A5B02");
    }

    /// <summary>Reads the gems section of a ring record into the Wedding - Gems connector.</summary>
    public class WeddingGemsReaderComponent : WeddingSectionReaderComponent
    {
        /// <summary>
        /// The 17 rows give typed pins 0 to 16 and put the Connector on pin 17. Text fields pass
        /// through as given; the allowed values in the descriptions are not checked here.
        /// </summary>
        private static readonly WeddingField[] FieldList =
        {
            WeddingField.Make(WeddingField.Kind.Boolean, "gems_enable", "Enabled", "Enabled", "Gems enabled.", "enable"),
            WeddingField.Make(WeddingField.Kind.Text, "gems_distribution", "Distribution", "Distribution", "FULL, HALF, ONEQUARTER or CUSTOM.", "distribution"),
            WeddingField.Make(WeddingField.Kind.Text, "gems_custom_distance", "Custom Distance", "Cust. Dist.", "CONTINUOUS or EQUIDISTANT.", "customDistance"),
            WeddingField.Make(WeddingField.Kind.Text, "gems_shape", "Shape", "Shape", "ROUND or PRINCESS.", "shape"),
            WeddingField.Make(WeddingField.Kind.Integer, "gems_number_of_gems", "Number Of Gems", "Num. Gems", "Number of gems.", "numberOfGems"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_gem_size", "Gem Size", "Gem Size", "Gem size.", "gemSize"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_min_distance", "Min Distance", "Min. Dist.", "Minimum distance between gems.", "minDistance"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_vertical", "Vertical", "Vertical", "Vertical offset.", "vertical"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_inner_width", "Inner Width", "Inn. Width", "Inner width.", "innerWidth"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_inner_height", "Inner Height", "Inn. Height", "Inner height.", "innerHeight"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_gem_inside", "Gem Inside", "Gem Inside", "Gem inside offset.", "gemInside"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_prong_height", "Prong Height", "Prong Height", "Height of prongs.", "prongHeight"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_extension_manufacturing", "Extension Mfg", "Ext. Mfg.", "Extension for manufacturing.", "extensionManufacturing"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_prong_move_in_z", "Prong Move Z", "Prong Move Z", "Move prong in Z.", "prongMoveInZ"),
            WeddingField.Make(WeddingField.Kind.Number, "gems_prong_diameter", "Prong Diameter", "Prong Dia.", "Prong diameter.", "prongDiameter"),
            WeddingField.Make(WeddingField.Kind.Boolean, "gems_prong_automatic_diameter", "Auto Prong Diameter", "Auto Prong Dia.", "Automatic prong diameter.", "prongAutomaticDiameter"),
            WeddingField.Make(WeddingField.Kind.Text, "gems_prong_type", "Prong Type", "Prong Type", "NONE, SHARED, CHANNEL or SCALLOPED (Plain Band only).", "prongType"),
        };

        public WeddingGemsReaderComponent()
            : base("Wedding Gems Reader", "WeddingGems", "Reads the gems of a wedding ring from its ring record.")
        {
        }

        /// <summary>
        /// The same static table serves both the canvas pins and the solve-time Connector that the
        /// Wedding Reader builds through Sections.
        /// </summary>
        internal override WeddingField[] Fields => FieldList;

        protected override string ConnectorTarget => "Wedding - Gems";

        public override Guid ComponentGuid => new Guid("0F3A9C5E-2B7D-4E61-9A8C-1D2E3F4A5B03");
    }
}
