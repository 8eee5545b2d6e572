/*
 * Turns up to five optional inputs into a keyed parameter dictionary for a Classic ring's external
 * profile and passes it on as one generic output. A value is written only when its input has a
 * wire, so a missing key lets the downstream shank keep its own value. The Profile name is first
 * resolved to an asset, and the key is dropped when that yields null. The keys enable, profile,
 * top, mid and bot match those that ShankClassicExternalReaderComponent.BuildConnector builds from
 * JSON, so either source can feed the same consumer.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic;

/// <summary>
/// Standalone setter for a Classic ring's external profile.
/// </summary>
public class ClassicExternalProfileParametersComponent : GH_Component
{
  public ClassicExternalProfileParametersComponent()
    : base(
      "Classic - External Profile",
      "Classic - External",
      "Define external profile parameters for a Classic ring",
      "Shanks",
      "Shanks")
  {
  }

  protected override void RegisterInputParams(GH_InputParamManager pManager)
  {
    pManager.AddBooleanParameter("Enable", "Enable", "Enable external profile. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
    pManager.AddTextParameter("Profile", "Profile", "External profile: SQUARE_DOOM_SIDES, CUTTED_OVAL, OVAL_FLATTENED_TOP, OVAL_FLATTENED_BOTTOM or the name of any external profile of your library. Not wired = the shank keeps its own profile.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Top", "Top", "Top value. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Mid", "Mid", "Mid value. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
    pManager.AddNumberParameter("Bottom", "Bottom", "Bottom value. Not wired = the shank keeps its own value.", GH_ParamAccess.item);

    // The bound covers exactly the five inputs registered above, indices 0 to 4. Adding an input
    // means raising it, or the new input stays required.
    for (int i = 0; i <= 4; i++)
      pManager[i].Optional = true;
  }

  protected override void RegisterOutputParams(GH_OutputParamManager pManager)
  {
    pManager.AddGenericParameter("Classic External Profile Params", "External", "External profile parameters for Classic ring", GH_ParamAccess.item);
  }

  protected override void SolveInstance(IGH_DataAccess DA)
  {
    // When the license check fails, the solve ends before SetData runs, so the output stays empty.
    if (!ArtisanLicense.Require(this)) return;

    var param = new Dictionary<string, object>();

    bool enable = false;
    double top = 0, mid = 0, bottom = 0;
    string profileName = null;

    // Both conditions are needed. GetData reads the value, and SourceCount > 0 requires a wire, so
    // a value typed into the input without a wire is ignored and its key stays absent.
    if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
      param["enable"] = enable;

    if (DA.GetData(1, ref profileName) && Params.Input[1].SourceCount > 0)
    {
      var resolved = ResolveExternalProfile(profileName);
      if (resolved != null) param["profile"] = resolved;
    }

    if (DA.GetData(2, ref top) && Params.Input[2].SourceCount > 0)
      param["top"] = top;
    if (DA.GetData(3, ref mid) && Params.Input[3].SourceCount > 0)
      param["mid"] = mid;
    if (DA.GetData(4, ref bottom) && Params.Input[4].SourceCount > 0)
      param["bot"] = bottom;

    DA.SetData(0, new GH_ParamsDictionary(param));
  }

  private Asset ResolveExternalProfile(string name) =>
    AssetResolver.ResolveOrWarn(this, TypeOfAssetBackend.EXTERNAL_RING_PROFILE, name, null, AssetRecord.ExternalProfiles);

  protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLASSIC_EXTERNAL;
  public override Guid ComponentGuid => new Guid("FB4A8D7A-EB3A-4E62-9B85-7E8B4376A512");
  public override GH_Exposure Exposure => GH_Exposure.obscure;
}
