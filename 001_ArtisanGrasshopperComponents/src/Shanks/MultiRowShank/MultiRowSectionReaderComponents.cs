// Readers of the multi-row (Pave) shank parameter sections out of the Pave dictionary: the band
// profile, the opening configuration, the row layout and the gems.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Shanks.TwoRowsShank;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.MultiRowShank;

// One entry of a multi-row shank section reader: the JSON key inside the Pave dictionary and the
// connection-dictionary key of the target component.
internal sealed class MultiRowField
{
    // Value type of one entry of a multi-row shank section reader.
    public enum Kind
    {
        /// <summary>
        /// The kind decides the GH output type in RegisterOutputParams and the JSON conversion in
        /// FieldValue and SolveInstance. Text and RingProfile both fall to the default branch and
        /// become text outputs.
        /// </summary>
        Number,
        Integer,
        Boolean,
        Text,
        RingProfile // present only on sections that carry a profile asset (the top one)
    }

    /// <summary>
    /// This key is looked up directly on the root of the Pave object. A RingProfile field also
    /// reads the sibling key formed by appending "_asset", e.g.
    /// "multi_row_shank_top_profile_asset".
    /// </summary>
    public string JsonKey;
    /// <summary>
    /// Name, Nick and Description become the output parameter's label, nickname and tooltip.
    /// </summary>
    public string Name;
    public string Nick;
    public string Description;
    /// <summary>
    /// This is the key under which the converted value is stored in the Connector dictionary.
    /// Different readers reuse plain keys such as "width" or "count", so keys only need to be
    /// unique within one field table.
    /// </summary>
    public string ConnectorKey;
    public Kind Type;

    /// <summary>
    /// This is the single construction path shared by the five factories below, so a field's kind
    /// is always set together with its keys and labels.
    /// </summary>
    private static MultiRowField Make(Kind kind, string jsonKey, string name,
        string nick, string description, string connectorKey) => new()
    {
        Type = kind, JsonKey = jsonKey, Name = name, Nick = nick, Description = description,
        ConnectorKey = connectorKey
    };

    public static MultiRowField Number(string jsonKey, string name, string nick, string description,
        string connectorKey) => Make(Kind.Number, jsonKey, name, nick, description, connectorKey);

    public static MultiRowField Integer(string jsonKey, string name, string nick, string description,
        string connectorKey) => Make(Kind.Integer, jsonKey, name, nick, description, connectorKey);

    public static MultiRowField Boolean(string jsonKey, string name, string nick, string description,
        string connectorKey) => Make(Kind.Boolean, jsonKey, name, nick, description, connectorKey);

    public static MultiRowField Text(string jsonKey, string name, string nick, string description,
        string connectorKey) => Make(Kind.Text, jsonKey, name, nick, description, connectorKey);

    public static MultiRowField RingProfile(string jsonKey, string name, string nick, string description,
        string connectorKey) => Make(Kind.RingProfile, jsonKey, name, nick, description, connectorKey);
}

// Reads one slice of the Pave dictionary and outputs its values as separate GH outputs plus a
// connection dictionary for the matching consumer component.
public abstract class MultiRowSectionReaderComponent : GH_Component
{
    // Shared, lock-protected instance per reader type used only as a field-table source.
    private static readonly Dictionary<Type, MultiRowSectionReaderComponent> Prototypes = new();

    /// <summary>
    /// Every reader lands in the "Readers" tab, "Shanks" panel; subclasses supply only name,
    /// nickname and description.
    /// </summary>
    protected MultiRowSectionReaderComponent(string name, string nick, string description) : base(name, nick,
        description, "Readers", "Shanks")
    {
    }

    /// <summary>
    /// The table is in output order: entry i becomes output i, and the Connector output follows at
    /// index Fields.Length. Reordering entries shifts the output indices that saved definitions are
    /// wired to.
    /// </summary>
    internal abstract MultiRowField[] Fields { get; }

    /// <summary>
    /// This name is used only in the Connector output's description text.
    /// </summary>
    protected abstract string ConnectorTarget { get; }

    // Hook for subclasses adding defaults; `obj` is the whole Pave object.
    protected virtual void AddConnectorDefaults(JObject obj, Dictionary<string, object> connector)
    {
    }

    // Builds the connection dictionary from a Pave JSON object; `host` receives per field errors as
    // runtime messages, may be null.
    internal Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
    {
        // Missing or null keys leave their connector key absent instead of storing a zero or
        // false.
        var connector = new Dictionary<string, object>();
        // A null object therefore yields a dictionary holding only what AddConnectorDefaults adds.
        obj ??= new JObject();

        foreach (var f in Fields)
        {
            var t = obj[f.JsonKey];
            if (t == null || t.Type == JTokenType.Null)
                continue;
            try
            {
                // A RingProfile that resolves to null is skipped, so its key stays free for
                // AddConnectorDefaults to fill.
                var value = FieldValue(f, t, obj);
                if (value != null)
                    connector[f.ConnectorKey] = value;
            }
            catch (Exception e)
            {
                // A failed conversion, e.g. text "abc" for a Number field, drops only that field,
                // and the loop goes on with the rest.
                host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, f.JsonKey + ": " + e.Message);
            }
        }

        // Defaults run after every field, so they see only keys that converted successfully.
        AddConnectorDefaults(obj, connector);
        return connector;
    }

    /// <summary>
    /// Integers pass through double first, so JSON 3 and 3.0 both work. Convert.ToInt32 then rounds
    /// half to even (2.5 gives 2, 3.5 gives 4) and throws OverflowException outside the Int32
    /// range, which BuildConnector reports as a warning.
    /// </summary>
    private static object FieldValue(MultiRowField f, JToken token, JObject obj) => f.Type switch
    {
        MultiRowField.Kind.Number => token.ToObject<double>(),
        MultiRowField.Kind.Integer => Convert.ToInt32(token.ToObject<double>()),
        MultiRowField.Kind.Boolean => token.ToObject<bool>(),
        MultiRowField.Kind.RingProfile => TwoRowsProfiles.ResolveRingProfile(
            token.ToObject<string>(), obj?.Value<string>(f.JsonKey + "_asset")),
        _ => token.ToObject<string>()
    };

    // Builds the connection dictionary for a section out of the Pave JSON object without running a
    // GH solve.
    internal static Dictionary<string, object> Connector<T>(JObject obj, GH_Component host)
        where T : MultiRowSectionReaderComponent, new()
    {
        // Each reader type is created once and cached, so this static path can use that instance's
        // Fields and AddConnectorDefaults overrides. The lock stops two callers from creating or
        // writing the shared cache at the same time.
        MultiRowSectionReaderComponent proto;
        lock (Prototypes)
        {
            if (!Prototypes.TryGetValue(typeof(T), out proto))
                Prototypes[typeof(T)] = proto = new T();
        }

        // Pass a null host to discard the per-field warnings.
        return proto.BuildConnector(obj, host);
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // This is the only input, read by index 0 in SolveInstance.
        pManager.AddTextParameter("Pave", "Pave",
            "Pave parameters JSON dictionary (the Pave output of the Shank Pave Reader).", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        // Outputs are added in Fields order, matching the index i that SolveInstance passes to
        // DA.SetData.
        foreach (var f in Fields)
        {
            switch (f.Type)
            {
                case MultiRowField.Kind.Number:
                    pManager.AddNumberParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                case MultiRowField.Kind.Integer:
                    pManager.AddIntegerParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                case MultiRowField.Kind.Boolean:
                    pManager.AddBooleanParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
                // Text and RingProfile land here. A RingProfile output shows the raw profile
                // string, while the resolved asset goes only into the Connector.
                default:
                    pManager.AddTextParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item);
                    break;
            }
        }

        // It is registered after the loop, so its index is Fields.Length, the index SolveInstance
        // writes the dictionary to.
        pManager.AddGenericParameter("Connector", "Connector",
            "All values as dictionary for direct connection to the " + ConnectorTarget + " component.",
            GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // Without a license, nothing is output, not even an empty Connector.
        if (!ArtisanLicense.Require(this)) return;

        string ringJson = null;
        DA.GetData(0, ref ringJson);

        // Empty or whitespace input keeps this empty object, so every field output stays empty and
        // the Connector holds only defaults.
        var obj = new JObject();
        if (!string.IsNullOrWhiteSpace(ringJson))
        {
            try
            {
                // Parse throws for text that is not a JSON object, including a JSON array. That
                // ends the solve with an error and no outputs at all.
                obj = JObject.Parse(ringJson);
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + e.Message);
                return;
            }
        }

        // This mirrors BuildConnector but also writes each output. A change to a conversion rule
        // has to be made in both places to keep Connector<T> and the component in agreement.
        var connector = new Dictionary<string, object>();
        var fields = Fields;
        var parsed = 0;

        for (var i = 0; i < fields.Length; i++)
        {
            var f = fields[i];
            var t = obj[f.JsonKey];
            if (t == null || t.Type == JTokenType.Null)
                continue; // output stays empty
            // This counts keys present in the JSON, including ones whose conversion then fails,
            // for the status message.
            parsed++;

            try
            {
                switch (f.Type)
                {
                    case MultiRowField.Kind.Number:
                    {
                        var value = t.ToObject<double>();
                        DA.SetData(i, value);
                        connector[f.ConnectorKey] = value;
                        break;
                    }
                    case MultiRowField.Kind.Integer:
                    {
                        // This is the same conversion as FieldValue: through double, then rounded
                        // half to even.
                        var value = Convert.ToInt32(t.ToObject<double>());
                        DA.SetData(i, value);
                        connector[f.ConnectorKey] = value;
                        break;
                    }
                    case MultiRowField.Kind.Boolean:
                    {
                        var value = t.ToObject<bool>();
                        DA.SetData(i, value);
                        connector[f.ConnectorKey] = value;
                        break;
                    }
                    case MultiRowField.Kind.Text:
                    {
                        var value = t.ToObject<string>();
                        DA.SetData(i, value);
                        connector[f.ConnectorKey] = value;
                        break;
                    }
                    case MultiRowField.Kind.RingProfile:
                    {
                        var value = t.ToObject<string>();
                        // The output carries the raw string even when no asset resolves from it.
                        DA.SetData(i, value);
                        // The asset comes from the profile string plus the sibling "_asset" key. A
                        // null result leaves the connector key out, so AddConnectorDefaults can
                        // supply the default profile.
                        var asset = TwoRowsProfiles.ResolveRingProfile(value, obj.Value<string>(f.JsonKey + "_asset"));
                        if (asset != null)
                            connector[f.ConnectorKey] = asset;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Only this field is affected: its output stays empty, and the loop continues.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, f.JsonKey + ": " + e.Message);
            }
        }

        AddConnectorDefaults(obj, connector);
        // GH_ObjectWrapper lets the whole dictionary travel through the generic output as one
        // item.
        DA.SetData(fields.Length, new GH_ObjectWrapper(connector));
        // For example, the top reader with 8 fields and 5 keys present in the JSON shows "5/8".
        Message = parsed + "/" + fields.Length;
    }

    /// <summary>
    /// Hidden exposure keeps these readers off the toolbar.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override Bitmap Icon => Properties.Resources.RING_MULTIROW;
}

// Helpers shared by the multi-row reader components.
internal static class MultiRowProfiles
{
    /// <summary>
    /// Default band profile: the Oval asset (Id 155) when present, otherwise one named or tagged
    /// oval. Null if no such profile asset is available.
    /// </summary>
    public static Asset DefaultRingProfile()
    {
        // A null or empty asset list gives null, so callers must cope with there being no default.
        var profiles = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
        if (profiles == null || profiles.Length == 0)
            return null;

        // Each pass takes the first match in list order and skips null entries. Names and
        // semantics are trimmed and compared ignoring case, so " OVAL " matches.
        var pick = profiles.FirstOrDefault(a => a is { Id: 155 })
                   ?? profiles.FirstOrDefault(a =>
                       a != null && string.Equals((a.Name ?? "").Trim(), "Oval", StringComparison.OrdinalIgnoreCase))
                   ?? profiles.FirstOrDefault(a =>
                       a != null && string.Equals((a.Semantic ?? "").Trim(), "oval", StringComparison.OrdinalIgnoreCase));

        return pick;
    }
}

// Reads the profile section from a Pave dictionary.
public class MultiRowTopReaderComponent : MultiRowSectionReaderComponent
{
    /// <summary>
    /// Order here is output order. "asset" is the only connector key in any table whose value is a
    /// resolved asset instead of the JSON value itself.
    /// </summary>
    private static readonly MultiRowField[] FieldList =
    [
        MultiRowField.RingProfile("multi_row_shank_top_profile", "Profile", "Profile",
            "Band profile.", "asset"),
        MultiRowField.Number("multi_row_shank_top_height", "Height", "Height", "Band height.", "height"),
        MultiRowField.Number("multi_row_shank_top_width", "Width", "Width", "Band width.", "width"),
        MultiRowField.Number("multi_row_shank_top_rotation", "Rotation", "Rotation", "Profile rotation.",
            "rotation"),
        MultiRowField.Number("multi_row_shank_top_displacement", "Displacement", "Displacement",
            "Profile displacement.", "displacement"),
        MultiRowField.Text("multi_row_shank_top_type", "Type", "Type", "Profile type.", "type"),
        MultiRowField.Number("multi_row_shank_top_thickness", "Thickness", "Thickness",
            "Profile thickness.", "thickness"),
        MultiRowField.Number("multi_row_shank_top_comfort", "Comfort", "Comfort", "Profile comfort.",
            "comfort")
    ];

    public MultiRowTopReaderComponent() : base("Pave Shank Top Reader", "PaveShankTop",
        "Reads the profile of a Pave Shank band from its Pave dictionary.")
    {
    }

    internal override MultiRowField[] Fields => FieldList;
    protected override string ConnectorTarget => "Classic - Profile";

    protected override void AddConnectorDefaults(JObject obj, Dictionary<string, object> connector)
    {
        // The 3.0 width applies only when the width key was missing, null or failed to convert.
        if (!connector.ContainsKey("width"))
            connector["width"] = 3.0;

        // An asset resolved from the JSON wins. The default profile is looked up only otherwise,
        // and the key is left out if no default exists.
        if (connector.ContainsKey("asset"))
            return;
        var def = MultiRowProfiles.DefaultRingProfile();
        if (def != null)
            connector["asset"] = def;
    }

    /// <summary>
    /// Grasshopper matches saved instances to this GUID, so it must not change.
    /// </summary>
    public override Guid ComponentGuid => new("487A9969-C93A-475E-8E08-67D2E68D148A");
}

// Reads the opening (advanced) section from a Pave dictionary.
public class MultiRowAdvancedReaderComponent : MultiRowSectionReaderComponent
{
    /// <summary>
    /// Each entry is read on its own; nothing checks that the cut or strangle values fit the chosen
    /// opening type.
    /// </summary>
    private static readonly MultiRowField[] FieldList =
    [
        MultiRowField.Text("multi_row_shank_opening_type", "Opening Type", "OpeningType",
            "Opening type (NONE, CUT, STRANGLE).", "openingType"),
        MultiRowField.Number("multi_row_shank_cut_length", "Cut Length", "CutLength", "Cut length.",
            "cutLength"),
        MultiRowField.Number("multi_row_shank_cut_bumping", "Cut Bumping", "CutBumping", "Cut bumping.",
            "cutBumping"),
        MultiRowField.Number("multi_row_shank_strangle_opening", "Strangle Opening", "StrangleOpening",
            "Strangle opening.", "strangleOpening"),
        MultiRowField.Number("multi_row_shank_strangle_base_x", "Strangle Base X", "StrangleBaseX",
            "Strangle base X.", "strangleBaseX"),
        MultiRowField.Number("multi_row_shank_strangle_base_y", "Strangle Base Y", "StrangleBaseY",
            "Strangle base Y.", "strangleBaseY"),
        MultiRowField.Number("multi_row_shank_strangle_base_z", "Strangle Base Z", "StrangleBaseZ",
            "Strangle base Z.", "strangleBaseZ")
    ];

    public MultiRowAdvancedReaderComponent() : base("Pave Shank Adv Reader", "PaveShankAdv",
        "Reads the opening (advanced) parameters of a Pave Shank from its Pave dictionary.")
    {
    }

    internal override MultiRowField[] Fields => FieldList;
    protected override string ConnectorTarget => "Classic - Advanced Parameters";

    /// <summary>
    /// Keep this GUID fixed so saved definitions still find the component.
    /// </summary>
    public override Guid ComponentGuid => new("2DE9EC05-3FFF-4490-9334-6D554D69AC6E");
}

// Reads the rows section from a Pave dictionary.
public class MultiRowRowsReaderComponent : MultiRowSectionReaderComponent
{
    /// <summary>
    /// Count uses the Integer kind, so a JSON value of 3.0 reaches both the output and the
    /// connector as int 3.
    /// </summary>
    private static readonly MultiRowField[] FieldList =
    [
        MultiRowField.Integer("multi_row_rows_count", "Count", "Count",
            "Number of rows across the band.", "count"),
        MultiRowField.Number("multi_row_rows_distance", "Distance", "Distance",
            "Gap between the gems of adjacent rows, in mm.", "distance"),
        MultiRowField.Number("multi_row_rows_lateral_gem_size", "Lateral Gem Size", "Lateral Gem Size",
            "Gem diameter of the two outermost rows, in mm.", "lateralGemSize"),
        MultiRowField.Text("multi_row_rows_layout_mode", "Layout Mode", "Layout Mode",
            "FULL, SIDE_ANGLE or TOP_ANGLE.", "layoutMode"),
        MultiRowField.Number("multi_row_rows_start_angle", "Start Angle", "Start Angle",
            "SIDE_ANGLE start angle, in degrees.", "startAngle"),
        MultiRowField.Number("multi_row_rows_end_angle", "End Angle", "End Angle",
            "SIDE_ANGLE end angle, in degrees.", "endAngle"),
        MultiRowField.Number("multi_row_rows_top_angle", "Top Angle", "Top Angle",
            "TOP_ANGLE aperture, in degrees.", "topAngle")
    ];

    public MultiRowRowsReaderComponent() : base("Pave Shank Rows Reader", "PaveShankRows",
        "Reads the row layout parameters of a Pave Shank from its Pave dictionary.")
    {
    }

    internal override MultiRowField[] Fields => FieldList;
    protected override string ConnectorTarget => "Pave Shank - Rows Params";

    /// <summary>
    /// Keep this GUID fixed so saved definitions still find the component.
    /// </summary>
    public override Guid ComponentGuid => new("5784EF07-D1F3-46F3-989E-F783CAC6EDFB");
}

// Reads the gems section (subset consumed by the Pave Shank component) from a Pave dictionary.
public class MultiRowGemsReaderComponent : MultiRowSectionReaderComponent
{
    /// <summary>
    /// Enable is the only Boolean entry among the readers; its connector value is a bool, and
    /// gemShape stays unvalidated text.
    /// </summary>
    private static readonly MultiRowField[] FieldList =
    [
        MultiRowField.Boolean("multi_row_gems_enable", "Enable", "Enable", "Place gems on the rows.", "enable"),
        MultiRowField.Text("multi_row_gems_gem_shape", "Gem Shape", "Gem Shape", "Gem shape.", "gemShape"),
        MultiRowField.Number("multi_row_gems_gem_size", "Gem Size", "Gem Size", "Central gem diameter, in mm.",
            "gemSize"),
        MultiRowField.Number("multi_row_gems_min_distance", "Min Distance", "Min Distance",
            "Minimum spacing between gems, in mm.", "minDistance"),
        MultiRowField.Number("multi_row_gems_move_z", "Move In Z", "Move In Z",
            "Vertical adjustment of the gems, in mm.", "moveZ")
    ];

    public MultiRowGemsReaderComponent() : base("Pave Shank Gems Reader", "PaveShankGems",
        "Reads the gem parameters of a Pave Shank from its Pave dictionary.")
    {
    }

    internal override MultiRowField[] Fields => FieldList;
    protected override string ConnectorTarget => "Pave Shank - Gems Params";

    /// <summary>
    /// Keep this GUID fixed so saved definitions still find the component.
    /// </summary>
    public override Guid ComponentGuid => new("F0AAABCF-1F4D-4ED6-A4D5-0A63959E4E74");
}
