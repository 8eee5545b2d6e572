/*
 * Turns a Two Rows JSON dictionary into typed Grasshopper outputs plus a dictionary connector for
 * a consuming component. TwoRowsField describes one property: its JSON key, port texts, connector
 * key, and a Kind that decides how the token is converted. Concrete readers subclass
 * TwoRowsSectionReaderComponent and supply the Fields array and the connector target. Output ports
 * are generated from that array, so its order is the output order. The connector is built on two
 * paths with the same skip and warning rules. SolveInstance also sets the typed outputs, while the
 * static Connector<T> reuses one cached instance per reader type to build the connector without
 * solving the component.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.TwoRowsShank;

/// <summary>One Two Rows property: JSON key, port name and target parameter name.</summary>
internal sealed class TwoRowsField
  {
    /// <summary>
    /// RingProfile and ExternalProfile fields appear as text ports but are resolved to assets for
    /// the connector.
    /// </summary>
    public enum Kind { Number, Integer, Boolean, Text, RingProfile, ExternalProfile }

    /// <summary>
    /// JsonKey selects the token; Name, Nick and Description define the output port; ConnectorKey
    /// names the connector entry, which can differ from JsonKey.
    /// </summary>
    public string JsonKey, Name, Nick, Description, ConnectorKey;
    public Kind Type;

    /// <summary>
    /// Every factory method below funnels into Make and differs only in the Kind it passes.
    /// </summary>
    private static TwoRowsField Make(Kind kind, string jsonKey, string name, string nick, string description, string connectorKey) =>
      new() { Type = kind, JsonKey = jsonKey, Name = name, Nick = nick, Description = description, ConnectorKey = connectorKey };

    public static TwoRowsField Number(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.Number, jsonKey, name, nick, description, connectorKey);
    public static TwoRowsField Integer(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.Integer, jsonKey, name, nick, description, connectorKey);
    public static TwoRowsField Boolean(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.Boolean, jsonKey, name, nick, description, connectorKey);
    public static TwoRowsField Text(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.Text, jsonKey, name, nick, description, connectorKey);
    public static TwoRowsField RingProfile(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.RingProfile, jsonKey, name, nick, description, connectorKey);
    public static TwoRowsField ExternalProfile(string jsonKey, string name, string nick, string description, string connectorKey) => Make(Kind.ExternalProfile, jsonKey, name, nick, description, connectorKey);
  }

/// <summary>
/// Base for the Two Rows section readers: parses the `twoRows` dictionary into
/// its leaf outputs and a connector for its consuming component. Only ports that
/// are present in the JSON are filled — the rest keep their defaults.
/// </summary>
public abstract class TwoRowsSectionReaderComponent : GH_Component
  {
    /// <summary>Shared instance per section type, used by <see cref="Connector{T}"/>.</summary>
    private static readonly Dictionary<Type, TwoRowsSectionReaderComponent> Prototypes = new();

    /// <summary>The section's fields, in output order.</summary>
    internal abstract TwoRowsField[] Fields { get; }

    /// <summary>Name of the component the connector targets.</summary>
    protected abstract string ConnectorTarget { get; }

    /// <summary>
    /// Every section reader is registered under the Readers category, Shanks subcategory.
    /// </summary>
    protected TwoRowsSectionReaderComponent(string name, string nick, string description)
      : base(name, nick, description, "Readers", "Shanks") { }

    /// <summary>Extra connector entries. Defaults to none.</summary>
    protected virtual void AddConnectorDefaults(JObject obj, Dictionary<string, object> connector) { }

    /// <summary>Connector for this component's section.</summary>
    internal Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
    {
      // Missing and null tokens are skipped. A token whose conversion throws is reported on host
      // as a warning and left out, so one bad value does not stop the remaining fields. When host
      // is null, those warnings are dropped.
      var connector = new Dictionary<string, object>();
      // A null object is treated as empty, which yields a connector holding only what
      // AddConnectorDefaults adds.
      if (obj == null) obj = new JObject();

      foreach (TwoRowsField f in Fields)
        {
          JToken token = obj[f.JsonKey];
          if (token == null || token.Type == JTokenType.Null) continue;
          try
            {
              // Integer fields are read as a double and rounded by Convert.ToInt32, which rounds
              // halves to even: 2.5 gives 2 and 3.5 gives 4. A value beyond the int range throws
              // and becomes a warning. Profile kinds also read the sibling key formed as JsonKey
              // plus "_asset".
              object parsed = FieldValue(f, token, obj);
              // A profile that resolves to null is left out rather than stored as a null entry.
              if (parsed != null) connector[f.ConnectorKey] = parsed;
            }
          catch (Exception ex)
            {
              host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{f.JsonKey}: {ex.Message}");
            }
        }
      // Defaults run after the fields, so an override receives the connector already holding the
      // parsed entries.
      AddConnectorDefaults(obj, connector);
      return connector;
    }

    /// <summary>Typed value of a present JSON token, for the dictionary connector.</summary>
    private static object FieldValue(TwoRowsField f, JToken token, JObject obj) => f.Type switch
    {
      TwoRowsField.Kind.Number => token.ToObject<double>(),
      TwoRowsField.Kind.Integer => Convert.ToInt32(token.ToObject<double>()),
      TwoRowsField.Kind.Boolean => token.ToObject<bool>(),
      TwoRowsField.Kind.RingProfile => TwoRowsProfiles.ResolveRingProfile(token.ToObject<string>(), obj?.Value<string>(f.JsonKey + "_asset")),
      TwoRowsField.Kind.ExternalProfile => TwoRowsProfiles.ResolveExternalProfile(token.ToObject<string>(), obj?.Value<string>(f.JsonKey + "_asset")),
      _ => token.ToObject<string>()
    };

    /// <summary>
    /// Connector for graph-free use — the same dictionary the component's
    /// <see cref="BuildConnector"/> produces, built from one shared instance per
    /// section type.
    /// </summary>
    internal static Dictionary<string, object> Connector<T>(JObject obj, GH_Component host)
      where T : TwoRowsSectionReaderComponent, new()
    {
      // The prototype cache is shared across calls, so lookup and creation happen under a lock.
      // The first call for a type constructs it with new T(), and later calls reuse that instance.
      TwoRowsSectionReaderComponent m;
      lock (Prototypes)
        {
          if (!Prototypes.TryGetValue(typeof(T), out m)) Prototypes[typeof(T)] = m = new T();
        }
      // Building runs outside the lock, so concurrent calls for the same type can use the
      // prototype at the same time.
      return m.BuildConnector(obj, host);
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Two Rows", "Two Rows",
        "Two Rows parameters JSON dictionary (the Two Rows output of the Shank Two Rows Reader).",
        GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Profile kinds fall to the default branch and become text ports carrying the raw token
      // string.
      foreach (TwoRowsField f in Fields)
        switch (f.Type)
          {
            case TwoRowsField.Kind.Number: pManager.AddNumberParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
            case TwoRowsField.Kind.Integer: pManager.AddIntegerParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
            case TwoRowsField.Kind.Boolean: pManager.AddBooleanParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
            default: pManager.AddTextParameter(f.Name, f.Nick, f.Description, GH_ParamAccess.item); break;
          }
      // The connector port is added last, at index Fields.Length, which is the index SolveInstance
      // writes the dictionary to.
      pManager.AddGenericParameter("Connector", "Connector",
        "All values as dictionary for direct connection to the " + ConnectorTarget + " component.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!ArtisanLicense.Require(this)) return;
      string json = null;
      // The GetData result is ignored; an absent input leaves json null, which is handled as empty
      // below.
      DA.GetData(0, ref json);

      // Starting from an empty object lets blank input reach the end and output a connector with
      // only the defaults and a 0-of-N message.
      JObject obj = new();
      if (!string.IsNullOrWhiteSpace(json))
        {
          try { obj = JObject.Parse(json); }
          catch (Exception ex)
            {
              // Invalid JSON is an error and ends the solve before any output or message is set.
              AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
              return;
            }
        }

      var connector = new Dictionary<string, object>();
      // Output indexes are positions in this array, matching the order RegisterOutputParams used.
      TwoRowsField[] fields = Fields;
      int found = 0;
      for (int i = 0; i < fields.Length; i++)
        {
          TwoRowsField f = fields[i];
          JToken token = obj[f.JsonKey];
          if (token == null || token.Type == JTokenType.Null) continue;
          // found counts present tokens before conversion, so it includes fields that later fail.
          // For example, with five fields, three of them present and one not convertible, Message
          // reads 3/5 while the connector holds two entries.
          found++;
          try
            {
              switch (f.Type)
                {
                  case TwoRowsField.Kind.Number:
                    double num = token.ToObject<double>();
                    DA.SetData(i, num);
                    connector[f.ConnectorKey] = num;
                    break;
                  case TwoRowsField.Kind.Integer:
                    // Rounding is the same as on the connector path, and an out-of-range value
                    // throws into the warning handler below.
                    int intVal = Convert.ToInt32(token.ToObject<double>());
                    DA.SetData(i, intVal);
                    connector[f.ConnectorKey] = intVal;
                    break;
                  case TwoRowsField.Kind.Boolean:
                    bool bVal = token.ToObject<bool>();
                    DA.SetData(i, bVal);
                    connector[f.ConnectorKey] = bVal;
                    break;
                  case TwoRowsField.Kind.Text:
                    string txt = token.ToObject<string>();
                    DA.SetData(i, txt);
                    connector[f.ConnectorKey] = txt;
                    break;
                  case TwoRowsField.Kind.RingProfile:
                    string rpTxt = token.ToObject<string>();
                    // The text output is set even when the profile does not resolve; only an Asset
                    // result enters the connector.
                    DA.SetData(i, rpTxt);
                    if (TwoRowsProfiles.ResolveRingProfile(rpTxt, obj.Value<string>(f.JsonKey + "_asset")) is Asset a) connector[f.ConnectorKey] = a;
                    break;
                  case TwoRowsField.Kind.ExternalProfile:
                    string epTxt = token.ToObject<string>();
                    DA.SetData(i, epTxt);
                    if (TwoRowsProfiles.ResolveExternalProfile(epTxt, obj.Value<string>(f.JsonKey + "_asset")) is Asset e) connector[f.ConnectorKey] = e;
                    break;
                }
            }
          catch (Exception ex)
            {
              // The port of a failing field stays unset for this solution while the other fields
              // continue.
              AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{f.JsonKey}: {ex.Message}");
            }
        }

      AddConnectorDefaults(obj, connector);
      // The connector is written at index fields.Length, wrapped in GH_ObjectWrapper so it travels
      // as one generic item.
      DA.SetData(fields.Length, new Grasshopper.Kernel.Types.GH_ObjectWrapper(connector));
      Message = $"{found}/{fields.Length}";
    }

    /// <summary>
    /// Hidden exposure keeps these readers out of the toolbar panels.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.RING_TWOROWS;
  }
