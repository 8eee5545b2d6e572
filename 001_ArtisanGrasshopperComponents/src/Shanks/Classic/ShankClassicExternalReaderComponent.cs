/*
 * Parses a Classic parameters JSON string and exposes its classic_external_* entries as five
 * separate outputs plus a Connector dictionary. Each separate output is set only when its key is
 * present, so a missing entry leaves that output empty. BuildConnector builds the Connector with
 * the keys enable, profile, top, mid and bot, the same keys
 * ClassicExternalProfileParametersComponent emits. There, profile is an asset resolved from the
 * stored name and asset fields, not the raw name text.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic;

/// <summary>
/// Reads the classic external profile parameters from a Classic params
/// JSON dictionary.
/// </summary>
public class ShankClassicExternalReaderComponent : GH_Component
{
  public ShankClassicExternalReaderComponent()
    : base(
      "Classic External Reader",
      "ClassicExternal",
      "Reads classic external profile parameters from a Classic dictionary.",
      "Readers",
      "Shanks")
  { }

  protected override void RegisterInputParams(GH_InputParamManager pManager)
  {
    pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
  }

  protected override void RegisterOutputParams(GH_OutputParamManager pManager)
  {
    pManager.AddBooleanParameter("Enable", "Enable", "External enable.", GH_ParamAccess.item);
    pManager.AddTextParameter("Profile", "Profile", "External profile.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Top", "Top", "External top.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Mid", "Mid", "External mid.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Bottom", "Bottom", "External bottom.", GH_ParamAccess.item);
    pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
  }

  protected override void SolveInstance(IGH_DataAccess DA)
  {
    if (!ArtisanLicense.Require(this)) return;

    string json = null;
    DA.GetData(0, ref json);

    JObject obj;
    // Null, empty or whitespace input is treated as an empty object. None of the five value
    // outputs is then set, and only the Connector is produced.
    if (string.IsNullOrWhiteSpace(json))
    {
      obj = new JObject();
    }
    else
    {
      try
      {
        // JObject.Parse throws on malformed text and also when the top level is not an object,
        // such as an array. Either case ends the solve with an error and sets no outputs.
        obj = JObject.Parse(json);
      }
      catch (Exception ex)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
        return;
      }
    }

    if (obj["classic_external_enable"] != null)
      DA.SetData(0, obj.Value<bool>("classic_external_enable"));
    // This output is the raw stored name. The Connector carries the resolved asset instead.
    if (obj["classic_external_profile"] != null)
      DA.SetData(1, obj.Value<string>("classic_external_profile"));
    if (obj["classic_external_top"] != null)
      DA.SetData(2, obj.Value<double>("classic_external_top"));
    if (obj["classic_external_mid"] != null)
      DA.SetData(3, obj.Value<double>("classic_external_mid"));
    if (obj["classic_external_bot"] != null)
      DA.SetData(4, obj.Value<double>("classic_external_bot"));

    DA.SetData(5, BuildConnector(obj, this));
  }

  /// <summary>
  /// Resolution uses both the stored profile name and the classic_external_profile_asset field.
  /// </summary>
  private static Asset ResolveExternalProfile(JObject obj) =>
    ArtisanGrasshopper.Components.Assets.AssetResolver.Resolve(
      TypeOfAssetBackend.EXTERNAL_RING_PROFILE,
      obj.Value<string>("classic_external_profile"),
      obj.Value<string>("classic_external_profile_asset"),
      AssetRecord.ExternalProfiles);

  /// <summary>
  /// Being static, this needs only an already parsed object. The host argument is not read in this
  /// body.
  /// </summary>
  internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
  {
    var d = new Dictionary<string, object>();

    if (obj["classic_external_enable"] != null)
      d["enable"] = obj.Value<bool>("classic_external_enable");

    // When resolution yields null, the profile key is left out of the Connector.
    var profile = ResolveExternalProfile(obj);
    if (profile != null)
      d["profile"] = profile;

    if (obj["classic_external_top"] != null)
      d["top"] = obj.Value<double>("classic_external_top");
    if (obj["classic_external_mid"] != null)
      d["mid"] = obj.Value<double>("classic_external_mid");
    // The stored classic_external_bot becomes bot, the key the parameters component writes for its
    // Bottom input.
    if (obj["classic_external_bot"] != null)
      d["bot"] = obj.Value<double>("classic_external_bot");

    return d;
  }

  public override GH_Exposure Exposure => GH_Exposure.hidden | GH_Exposure.obscure;
  protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLASSIC_EXTERNAL;
  public override Guid ComponentGuid => new Guid("96a69b4e-4d9f-41fa-a76a-7179724cf53c");
}
