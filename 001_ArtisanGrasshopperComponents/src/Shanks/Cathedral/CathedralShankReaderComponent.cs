/*
 * Reverses the params component: it parses one JSON text into a JObject and sends its snake_case
 * "cathedral_*" keys to fifteen typed outputs. A sixteenth output, built by BuildConnector,
 * regroups the same values under the camelCase keys that CathedralShankParamsComponent writes,
 * with the profile resolved to an asset. Each typed output is set only when its key exists in the
 * JSON; a missing key leaves that output empty. A parse failure reports an error and stops before
 * any output is set.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
  public class CathedralShankReaderComponent : GH_Component
  {
    public CathedralShankReaderComponent()
        : base(
              "Cathedral Shank Reader",
              "Cathedral Shank Reader",
              "Reads cathedral shank parameters from a Cathedral dictionary.",
              "Readers",
              "Shanks"
          ) { }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      // The input is text, not a dictionary object, so it must hold serialized JSON.
      pManager.AddTextParameter("Cathedral", "Cathedral", "Cathedral parameters JSON dictionary.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      // Outputs 0 to 14 follow the params component's input order, and output 15 is the connector;
      // SolveInstance addresses them by these numbers.
      pManager.AddTextParameter("Profile", "Profile", "Cathedral profile.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Top Width", "Top Width", "Cathedral top width.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Top Height", "Top Height", "Cathedral top height.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Cathedral shank bottom width.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Cathedral shank bottom height.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Cap Distance", "Cap Distance", "Cathedral shank cap distance.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Arm Tangent", "Arm Tangent", "Cathedral shank arm tangent.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Arm Angle", "Arm Angle", "Cathedral shank arm angle.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Arm Width", "Arm Width", "Cathedral shank arm width.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Arm Height", "Arm Height", "Cathedral shank arm height.", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Bridge Enable", "Bridge Enable", "Cathedral shank bridge enable.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bridge Width", "Bridge Width", "Cathedral shank bridge width.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bridge Thickness", "Bridge Thickness", "Cathedral shank bridge thickness.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bridge Fillet", "Bridge Fillet", "Cathedral shank bridge fillet.", GH_ParamAccess.item);
      pManager.AddNumberParameter("Bridge Disk Diam", "Bridge Disk Diam", "Cathedral shank bridge disk diameter.", GH_ParamAccess.item);
      pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Shank Params component.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (!ArtisanLicense.Require(this)) return;
      string? profileJson = null;
      // The return value is ignored: a missing input leaves profileJson null, which is then
      // handled like blank text.
      DA.GetData(0, ref profileJson);

      // Starting with an empty object lets blank input flow through; with no keys, only the
      // connector output is set.
      var obj = new JObject();
      if (!string.IsNullOrWhiteSpace(profileJson))
      {
        // Malformed JSON, or JSON whose root is not an object, throws here.
        try { obj = JObject.Parse(profileJson); }
        catch (Exception ex)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
          // Returning here leaves all sixteen outputs unset for this solve.
          return;
        }
      }

      // The profile goes out as the raw stored string, while the connector resolves it to an
      // asset. For example, {"cathedral_top_width": 3} sets only output 1, to 3.0, plus the
      // connector.
      if (obj["cathedral_profile"] != null) DA.SetData(0, obj.Value<string>("cathedral_profile"));
      if (obj["cathedral_top_width"] != null) DA.SetData(1, obj.Value<double>("cathedral_top_width"));
      if (obj["cathedral_top_height"] != null) DA.SetData(2, obj.Value<double>("cathedral_top_height"));
      if (obj["cathedral_bottom_width"] != null) DA.SetData(3, obj.Value<double>("cathedral_bottom_width"));
      if (obj["cathedral_bottom_height"] != null) DA.SetData(4, obj.Value<double>("cathedral_bottom_height"));
      if (obj["cathedral_cap_distance"] != null) DA.SetData(5, obj.Value<double>("cathedral_cap_distance"));
      if (obj["cathedral_arm_tangent"] != null) DA.SetData(6, obj.Value<double>("cathedral_arm_tangent"));
      if (obj["cathedral_arm_angle"] != null) DA.SetData(7, obj.Value<double>("cathedral_arm_angle"));
      if (obj["cathedral_arm_width"] != null) DA.SetData(8, obj.Value<double>("cathedral_arm_width"));
      if (obj["cathedral_arm_height"] != null) DA.SetData(9, obj.Value<double>("cathedral_arm_height"));
      if (obj["cathedral_bridge_enable"] != null) DA.SetData(10, obj.Value<bool>("cathedral_bridge_enable"));
      if (obj["cathedral_bridge_width"] != null) DA.SetData(11, obj.Value<double>("cathedral_bridge_width"));
      if (obj["cathedral_bridge_thickness"] != null) DA.SetData(12, obj.Value<double>("cathedral_bridge_thickness"));
      if (obj["cathedral_bridge_fillet"] != null) DA.SetData(13, obj.Value<double>("cathedral_bridge_fillet"));
      if (obj["cathedral_bridge_disk_diameter"] != null) DA.SetData(14, obj.Value<double>("cathedral_bridge_disk_diameter"));

      // The connector is set after every successful parse, even when it ends up empty.
      DA.SetData(15, BuildConnector(obj, this));
    }

    /// <summary>
    /// Unlike the params component, both a name and inline asset text are passed here, and either
    /// can be null when its key is missing from the JSON.
    /// </summary>
    private static ShapesKernel.Models.Asset? ResolveCathedralProfile(string? name, string? inline = null) =>
        Components.Assets.AssetResolver.Resolve(Components.Assets.TypeOfAssetBackend.RING_PROFILE, name, inline, ShapesKernel.Serializers.Backend.AssetRecord.RingProfiles);
      
    /// <summary>
    /// Builds a plain Dictionary with the same keys as the params component's dictionary. It copies
    /// each numeric or boolean key that is present and adds "asset" only when the resolver returns
    /// one. It is internal and static, so other code in the assembly can build the same connector
    /// from a parsed object.
    /// </summary>
    internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
    {
      var impl = new Dictionary<string, object>();
      // Value<string> gives null for a missing key, so the resolver can receive null for either
      // argument; a null result leaves out "asset".
      var cProfile = ResolveCathedralProfile(obj.Value<string>("cathedral_profile"), obj.Value<string>("cathedral_profile_asset"));
      if (cProfile != null) impl["asset"] = cProfile;
      // The presence check matters because Value<double> on a missing key gives 0, which could not
      // be told apart from a stored zero.
      if (obj["cathedral_top_width"] != null) impl["topWidth"] = obj.Value<double>("cathedral_top_width");
      if (obj["cathedral_top_height"] != null) impl["topHeight"] = obj.Value<double>("cathedral_top_height");
      if (obj["cathedral_bottom_width"] != null) impl["bottomWidth"] = obj.Value<double>("cathedral_bottom_width");
      if (obj["cathedral_bottom_height"] != null) impl["bottomHeight"] = obj.Value<double>("cathedral_bottom_height");
      if (obj["cathedral_cap_distance"] != null) impl["capDistance"] = obj.Value<double>("cathedral_cap_distance");
      if (obj["cathedral_arm_tangent"] != null) impl["armTangent"] = obj.Value<double>("cathedral_arm_tangent");
      if (obj["cathedral_arm_angle"] != null) impl["armAngle"] = obj.Value<double>("cathedral_arm_angle");
      if (obj["cathedral_arm_width"] != null) impl["armWidth"] = obj.Value<double>("cathedral_arm_width");
      if (obj["cathedral_arm_height"] != null) impl["armHeight"] = obj.Value<double>("cathedral_arm_height");
      if (obj["cathedral_bridge_enable"] != null) impl["bridgeEnable"] = obj.Value<bool>("cathedral_bridge_enable");
      if (obj["cathedral_bridge_width"] != null) impl["bridgeWidth"] = obj.Value<double>("cathedral_bridge_width");
      if (obj["cathedral_bridge_thickness"] != null) impl["bridgeThickness"] = obj.Value<double>("cathedral_bridge_thickness");
      if (obj["cathedral_bridge_fillet"] != null) impl["bridgeFillet"] = obj.Value<double>("cathedral_bridge_fillet");
      if (obj["cathedral_bridge_disk_diameter"] != null) impl["bridgeDiskDiameter"] = obj.Value<double>("cathedral_bridge_disk_diameter");
      return impl;
    }

    protected override System.Drawing.Bitmap Icon => Properties.Resources.CATHEDRAL_SHANK;
    /// <summary>
    /// Hidden keeps this reader off the ribbon panels.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    /// <summary>
    /// Saved definitions refer to this component by this GUID, so changing it breaks the link to
    /// existing instances.
    /// </summary>
    public override Guid ComponentGuid => new("e1f2a3b4-5c6d-7e8f-9001-122334455667");
  }
}
