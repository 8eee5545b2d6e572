/*
 * Turns a Bypass section JSON dictionary into typed Grasshopper outputs plus a Connector
 * dictionary keyed for a downstream component. BypassField describes one value: its JSON key,
 * display names, connector key and kind. A concrete reader supplies a Fields table and optional
 * TrailingFields, and the abstract base builds outputs from them in that order, with the Connector
 * output placed between the two groups. SolveInstance parses the text input, converts each present
 * key by its kind, and sets both the matching output and the connector entry. Connector<T> builds
 * the same dictionary without running the component, reusing one cached instance per reader type.
 */
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ArtisanGrasshopper.Components.Shanks.Bypass
{
    /// <summary>
    /// One field a Bypass section reader picks out of the section dictionary
    /// (the Bypass output of the Shank Bypass Reader).
    /// </summary>
    internal sealed class BypassField
    {
        /// <summary>
        /// Kind decides both the output parameter type and how a JSON token is converted.
        /// RingProfile values are names that get resolved to assets for the connector.
        /// </summary>
        public enum Kind { Number, Integer, Boolean, Text, RingProfile }

        /// <summary>
        /// This key is looked up in the section JSON object.
        /// </summary>
        public string JsonKey;
        public string Name;
        public string Nick;
        public string Description;
        /// <summary>
        /// The converted value is stored in the connector dictionary under this key, which differs
        /// from JsonKey; e.g. "bypass_top_width" becomes "topWidth".
        /// </summary>
        public string ConnectorKey;
        public Kind Type;

        /// <summary>
        /// This is the shared builder behind the five kind-specific factories below, which differ
        /// only in the Kind they pass.
        /// </summary>
        private static BypassField Make(Kind kind, string jsonKey, string name, string nick, string description, string connectorKey)
            => new BypassField { Type = kind, JsonKey = jsonKey, Name = name, Nick = nick, Description = description, ConnectorKey = connectorKey };

        public static BypassField Number(string jsonKey, string name, string nick, string description, string connectorKey)
            => Make(Kind.Number, jsonKey, name, nick, description, connectorKey);

        public static BypassField Integer(string jsonKey, string name, string nick, string description, string connectorKey)
            => Make(Kind.Integer, jsonKey, name, nick, description, connectorKey);

        public static BypassField Boolean(string jsonKey, string name, string nick, string description, string connectorKey)
            => Make(Kind.Boolean, jsonKey, name, nick, description, connectorKey);

        public static BypassField Text(string jsonKey, string name, string nick, string description, string connectorKey)
            => Make(Kind.Text, jsonKey, name, nick, description, connectorKey);

        public static BypassField RingProfile(string jsonKey, string name, string nick, string description, string connectorKey)
            => Make(Kind.RingProfile, jsonKey, name, nick, description, connectorKey);

        /// <summary>Scheme value type of the field.</summary>
        public string SchemeType
        {
            get
            {
                // Maps the kind to a type name: Number gives "double", Integer "integer", Boolean
                // "boolean", and the remaining kinds fall through to "string".
                switch (Type)
                {
                    case Kind.Number: return "double";
                    case Kind.Integer: return "integer";
                    case Kind.Boolean: return "boolean";
                    default: return "string"; // Text, RingProfile (resolved name)
                }
            }
        }
    }

    /// <summary>
    /// A Bypass reader over one section of the Shank Bypass Reader dictionary:
    /// it picks the known keys out and resolves the ring profiles back to
    /// ShapesKernel assets. The Connector output wires these values directly.
    /// </summary>
    public abstract class BypassSectionReaderComponent : GH_Component
    {
        /// <summary>One prototype per concrete reader type, shared by Connector&lt;T&gt;.</summary>
        private static readonly Dictionary<Type, BypassSectionReaderComponent> Prototypes = new Dictionary<Type, BypassSectionReaderComponent>();

        /// <summary>
        /// Every reader is placed in the "Readers" category and "Shanks" subcategory.
        /// </summary>
        protected BypassSectionReaderComponent(string name, string nick, string description)
          : base(name, nick, description,
                "Readers", "Shanks")
        {
        }

        /// <summary>
        /// These are the outputs in table order starting at index 0; their count is also the index
        /// of the Connector output.
        /// </summary>
        internal abstract BypassField[] Fields { get; }

        /// <summary>Outputs after the Connector output.</summary>
        internal virtual BypassField[] TrailingFields => new BypassField[0];

        /// <summary>
        /// This is the name of the component the Connector is meant for, used only in the Connector
        /// output description.
        /// </summary>
        protected abstract string ConnectorTarget { get; }

        /// <summary>Adds default values to the connector; none by default.</summary>
        protected virtual void AddConnectorDefaults(JObject obj, Dictionary<string, object> connector)
        {
        }

        /// <summary>
        /// Connector key to value map for the section dictionary: the readable
        /// keys, with natural typed values.
        /// </summary>
        /// <param name="obj">The section dictionary (the Bypass output).</param>
        /// <param name="host">Where a bad value's message goes (may be null).</param>
        internal Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var out_ = new Dictionary<string, object>();
            // A null section is treated as empty, so the result then holds only what
            // AddConnectorDefaults adds.
            if (obj == null)
                obj = new JObject();

            // Trailing fields are processed after the main ones, so if two fields shared a
            // ConnectorKey, the later one would overwrite the earlier.
            foreach (var field in Fields.Concat(TrailingFields))
            {
                var token = obj[field.JsonKey];
                // Missing keys and explicit JSON nulls are both skipped, leaving the connector
                // without that key.
                if (token == null || token.Type == JTokenType.Null)
                    continue;
                try
                {
                    object value = FieldValue(field, token);
                    // A null value, such as a ring profile name that ResolveRingProfile did not
                    // turn into an asset, is left out.
                    if (value != null)
                        out_[field.ConnectorKey] = value;
                }
                catch (Exception e)
                {
                    // Conversion failures become warnings on host when one is given. With a null
                    // host they are dropped, and the remaining fields still convert.
                    host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{field.JsonKey}: {e.Message}");
                }
            }

            // Defaults run last and receive both the source object and the connector built so far.
            AddConnectorDefaults(obj, out_);
            return out_;
        }

        private static object FieldValue(BypassField f, JToken token)
        {
            switch (f.Type)
            {
                case BypassField.Kind.Number: return token.ToObject<double>();
                // Reading through double lets JSON values like 3.0 or 2.7 pass. Convert.ToInt32
                // rounds to the nearest integer with ties to even, so 2.7 gives 3 and 2.5 gives 2.
                // A value outside int range throws, which the callers turn into a warning.
                case BypassField.Kind.Integer: return Convert.ToInt32(token.ToObject<double>());
                case BypassField.Kind.Boolean: return token.ToObject<bool>();
                case BypassField.Kind.RingProfile:
                    // The resolved Asset, not its name.
                    return global::ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsProfiles
                        .ResolveRingProfile(token.ToObject<string>(), null);
                default: return token.ToObject<string>();
            }
        }

        /// <summary>Connector of the T reader over a section dictionary (the Bypass output).</summary>
        internal static Dictionary<string, object> Connector<T>(JObject obj, GH_Component host)
            where T : BypassSectionReaderComponent, new()
        {
            // Prototypes is static and shared across calls, so the lookup and insertion happen
            // under a lock. The first call for a type constructs one instance with new T(), and
            // later calls reuse it.
            BypassSectionReaderComponent proto;
            lock (Prototypes)
            {
                if (!Prototypes.TryGetValue(typeof(T), out proto))
                    Prototypes[typeof(T)] = proto = new T();
            }
            // BuildConnector runs outside the lock, on the shared cached instance.
            return proto.BuildConnector(obj, host);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This single text input holds the section JSON and, unlike the gems component's
            // inputs, is not marked optional.
            pManager.AddTextParameter("Bypass", "Bypass",
                "Bypass parameters JSON dictionary (the Bypass output of the Shank Bypass Reader).",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            foreach (var f in Fields)
                AddOutput(pManager, f);
            // Connector is added after all Fields outputs, so its index equals Fields.Length, and
            // trailing outputs start at Fields.Length + 1.
            pManager.AddGenericParameter("Connector", "Connector",
                "All values as dictionary for direct connection to the " + ConnectorTarget + " component.",
                GH_ParamAccess.item);
            foreach (var f in TrailingFields)
                AddOutput(pManager, f);
        }

        /// <summary>
        /// Text and RingProfile both become text outputs: a ring profile output shows the name,
        /// while the connector holds the resolved asset.
        /// </summary>
        private static void AddOutput(GH_OutputParamManager pManager, BypassField f)
        {
            switch (f.Type)
            {
                case BypassField.Kind.Number:
                    pManager.AddNumberParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                case BypassField.Kind.Integer:
                    pManager.AddIntegerParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                case BypassField.Kind.Boolean:
                    pManager.AddBooleanParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                default: // Text, RingProfile (the resolved name)
                    pManager.AddTextParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
            }
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before reading input, leaving all
            // outputs unset.
            if (!ArtisanLicense.Require(this)) return;
            string json = null;
            DA.GetData(0, ref json);

            JObject obj = new JObject();
            // Null, empty or whitespace text is treated as an empty object rather than an error:
            // every field is skipped and the badge shows zero found.
            if (!String.IsNullOrWhiteSpace(json))
            {
                try
                {
                    obj = JObject.Parse(json);
                }
                catch (Exception e)
                {
                    // Invalid JSON stops the solve with an error, so no outputs, connector or
                    // badge update are produced.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                    return;
                }
            }

            var connector = new Dictionary<string, object>();
            var fields = Fields;
            var trailing = TrailingFields;
            // This counts keys found in the JSON. It is incremented before conversion, so a key
            // whose value then fails to convert still counts.
            int present = 0;
            // Walks the main and trailing tables as one sequence.
            for (int i = 0; i < fields.Length + trailing.Length; i++)
            {
                var f = i < fields.Length ? fields[i] : trailing[i - fields.Length];
                // Example for the shank reader, with 18 table fields and 2 trailing: i = 0..17 map
                // to outputs 0..17, output 18 is the Connector, and i = 18 and 19 map to outputs
                // 19 and 20.
                int output = i < fields.Length ? i : i + 1; // +1 skips the Connector output
                var token = obj[f.JsonKey];
                if (token == null || token.Type == JTokenType.Null)
                    continue;

                present++;
                try
                {
                    switch (f.Type)
                    {
                        case BypassField.Kind.Number:
                            {
                                double v = token.ToObject<double>();
                                DA.SetData(output, v);
                                connector[f.ConnectorKey] = v;
                                break;
                            }
                        case BypassField.Kind.Integer:
                            {
                                // This uses the same double-then-round conversion as FieldValue,
                                // so 2.5 becomes 2 and 3.5 becomes 4.
                                int v = Convert.ToInt32(token.ToObject<double>());
                                DA.SetData(output, v);
                                connector[f.ConnectorKey] = v;
                                break;
                            }
                        case BypassField.Kind.Boolean:
                            {
                                bool v = token.ToObject<bool>();
                                DA.SetData(output, v);
                                connector[f.ConnectorKey] = v;
                                break;
                            }
                        case BypassField.Kind.Text:
                            {
                                string v = token.ToObject<string>();
                                DA.SetData(output, v);
                                connector[f.ConnectorKey] = v;
                                break;
                            }
                        // The output gets the name even when it cannot be resolved; only a
                        // resolved asset enters the connector.
                        case BypassField.Kind.RingProfile:
                            {
                                string name = token.ToObject<string>();
                                DA.SetData(output, name);
                                var asset = global::ArtisanGrasshopper.Components.Shanks.TwoRowsShank.TwoRowsProfiles.ResolveRingProfile(name, null);
                                if (asset != null)
                                    connector[f.ConnectorKey] = asset; // the resolved Asset, not its name
                                break;
                            }
                    }
                }
                catch (Exception e)
                {
                    // A failed conversion leaves that output empty and its connector key absent,
                    // and the loop continues with the next field.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{f.JsonKey}: {e.Message}");
                }
            }

            // Defaults are added after all fields, in the same order as in BuildConnector.
            AddConnectorDefaults(obj, connector);

            // The connector is wrapped in GH_ObjectWrapper and set at index fields.Length, the
            // slot RegisterOutputParams gave it. It is set even when no field was found.
            DA.SetData(fields.Length, new GH_ObjectWrapper(connector));
            // Component-card badge: fields found / fields known.
            Message = $"{present}/{fields.Length + trailing.Length}";
        }

        /// <summary>
        /// Hidden exposure keeps the readers off the component toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Resources.SHANK_BYPASS;
    }

    /// <summary>Reads the band and arm values of the dictionary, for the Bypass shank component.</summary>
    public class BypassShankReaderComponent : BypassSectionReaderComponent
    {
        /// <summary>
        /// Sets the display names and description; the category and subcategory come from the base
        /// constructor.
        /// </summary>
        public BypassShankReaderComponent()
          : base("Bypass Shank Reader", "BypassShank",
                "Reads the band and arm parameters of a Bypass shank from its Bypass dictionary.")
        {
        }

        /// <summary>
        /// The order of this table fixes output indexes 0 to 17. Inserting or reordering entries
        /// shifts the outputs after them and moves the Connector output to a different index.
        /// </summary>
        internal static readonly BypassField[] Table =
        {
            BypassField.RingProfile("bypass_profile", "Profile", "Profile", "Band profile (HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID...).", "asset"),
            BypassField.Number("bypass_top_width", "Top Width", "Top Width", "Band width at the top, mm.", "topWidth"),
            BypassField.Number("bypass_top_height", "Top Height", "Top Height", "Band height at the top, mm.", "topHeight"),
            BypassField.Number("bypass_bottom_width", "Bottom Width", "Bottom Width", "Band width at the bottom, mm.", "bottomWidth"),
            BypassField.Number("bypass_bottom_height", "Bottom Height", "Bottom Height", "Band height at the bottom, mm.", "bottomHeight"),
            BypassField.Number("bypass_cap_distance", "Cap Distance", "Cap Distance", "Distance between the two arm tips, mm.", "capDistance"),
            BypassField.Number("bypass_arm_tangent", "Arm Tangent", "Arm Tangent", "Arm tangent factor.", "armTangent"),
            BypassField.Number("bypass_arm_angle", "Arm Angle", "Arm Angle", "Arm angle, degrees.", "armAngle"),
            BypassField.Number("bypass_arm_width", "Arm Width", "Arm Width", "Arm width, mm.", "armWidth"),
            BypassField.Number("bypass_arm_height", "Arm Height", "Arm Height", "Arm height, mm.", "armHeight"),
            BypassField.Number("bypass_tip_rotation", "Tip Rotation", "Tip Rotation", "Tip rotation, degrees.", "tipRotation"),
            BypassField.Number("bypass_displacement", "Displacement", "Displacement", "Lateral displacement of the arms, mm.", "displacement"),
            BypassField.Integer("bypass_displacement_start", "Displacement Start", "Displacement Start", "Where the displacement starts.", "displacementStart"),
            BypassField.Boolean("bypass_bridge_enable", "Bridge Enable", "Bridge Enable", "Bridge between the arms.", "bridgeEnable"),
            BypassField.Number("bypass_bridge_angle", "Bridge Angle", "Bridge Angle", "Bridge angle, degrees.", "bridgeAngle"),
            BypassField.Number("bypass_bridge_width", "Bridge Width", "Bridge Width", "Bridge width, mm.", "bridgeWidth"),
            BypassField.Number("bypass_bridge_thickness", "Bridge Thickness", "Bridge Thickness", "Bridge thickness, mm.", "bridgeThickness"),
            BypassField.Number("bypass_bridge_disk_diameter", "Bridge Disk Diam", "Bridge Disk Diam", "Bridge disk diameter, mm.", "bridgeDiskDiameter"),
        };

        // The profile-station values, after the Connector output.
        internal static readonly BypassField[] Trailing =
        {
            BypassField.Boolean("bypass_use_stations", "Use Stations", "Use Stations", "The sweep follows the profile stations instead of the top/bottom gradient.", "useStations"),
            BypassField.Integer("bypass_station_count", "Station Count", "Station Count", "Number of profile stations along the band (Use Stations).", "stationCount"),
        };

        /// <summary>
        /// Both tables are static, so every instance and the cached
        /// Connector&lt;BypassShankReaderComponent&gt; prototype share them.
        /// </summary>
        internal override BypassField[] Fields => Table;
        internal override BypassField[] TrailingFields => Trailing;
        /// <summary>
        /// This text appears in the Connector output description as the component the dictionary
        /// feeds.
        /// </summary>
        protected override string ConnectorTarget => "Bypass - Shank Params";

        /// <summary>
        /// Grasshopper identifies saved instances of this reader by this GUID, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B7C4E2A9-5D18-4F6B-9A3E-2C7D1F8B4E31");
    }
}
