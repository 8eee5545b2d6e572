/*
 * Collects a channel's metal cross-section settings into one GH_ParamsDictionary from nine
 * optional inputs. The profile text is resolved against the locally available CHANNEL_PROFILE
 * assets, and the matched Asset object itself is stored under "asset". A name that matches nothing
 * only raises a warning. Each number is stored under its camelCase key only when its input is
 * wired, so unwired inputs leave their keys out.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Gemsets.Channel;

public class ChannelSectionParametersComponent : GH_Component
{
    public ChannelSectionParametersComponent() : base(
        "Channel - Section Parameters",
        "Channel Section",
        "Define the metal cross-section parameters for a channel",
        "Diamonds",
        "Gemsets")
    {
    }

    /// <summary>
    /// Input order fixes the index used by SolveInstance: profile is 0 and the eight numbers are 1
    /// to 8.
    /// </summary>
    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter("Profile", "Profile", "CHANNEL_PROFILE asset name (or semantic). Not wired = the channel keeps its own profile.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Width", "Width", "Section width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Height", "Height", "Section height", GH_ParamAccess.item);
        pManager.AddNumberParameter("Position Z", "Position Z", "Vertical shift of the section along its up direction", GH_ParamAccess.item);
        pManager.AddNumberParameter("Rotation", "Rotation", "Twist of the section about the curve tangent (degrees)", GH_ParamAccess.item);
        pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor", GH_ParamAccess.item);
        pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut (bevel) at the groove mouth", GH_ParamAccess.item);
        pManager.AddNumberParameter("Inner Width", "Inner Width", "Groove (gem seat) width", GH_ParamAccess.item);
        pManager.AddNumberParameter("Inner Height", "Inner Height", "Groove (gem seat) depth", GH_ParamAccess.item);

        // The bound 8 is the last input index, so all nine inputs can be left unwired.
        for (int i = 0; i <= 8; i++)
        {
            pManager[i].Optional = true;
        }
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Section Parameters", "Section", "Channel section parameters", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;

        var attributes = new Dictionary<string, object>();
        string profileName = null;
        // Blank or unwired profile text skips resolving entirely, and then no "asset" key is
        // written and no warning is raised.
        if (DA.GetData(0, ref profileName) && Params.Input[0].SourceCount > 0 && !string.IsNullOrWhiteSpace(profileName))
        {
            Asset asset = ResolveChannelProfile(profileName);
            if (asset != null) attributes["asset"] = asset;
            else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Channel profile '{profileName}' not found");
        }
        double numberValue = 0;
        GetNumber(DA, 1, "width", ref attributes, ref numberValue);
        GetNumber(DA, 2, "height", ref attributes, ref numberValue);
        GetNumber(DA, 3, "positionZ", ref attributes, ref numberValue);
        GetNumber(DA, 4, "rotation", ref attributes, ref numberValue);
        GetNumber(DA, 5, "filletFactor", ref attributes, ref numberValue);
        GetNumber(DA, 6, "brightCut", ref attributes, ref numberValue);
        GetNumber(DA, 7, "innerWidth", ref attributes, ref numberValue);
        GetNumber(DA, 8, "innerHeight", ref attributes, ref numberValue);

        DA.SetData(0, new GH_ParamsDictionary(attributes));
    }

    /// <summary>
    /// Returns the first asset, in the order the local service lists them, whose Name or Semantic
    /// equals the trimmed text ignoring case. For example, " Flat " matches an asset named "flat".
    /// A null asset list or no match gives null, which the caller turns into a warning. The caller
    /// has already rejected null and blank names, so Trim is called on a non-null string.
    /// </summary>
    private static Asset ResolveChannelProfile(string name)
    {
        Asset[] profiles = Assets.AssetsLocalService.GetAssetByType(Assets.TypeOfAssetBackend.CHANNEL_PROFILE);
        if (profiles == null) return null;
        string n = name.Trim();
        foreach (var a in profiles)
            if (string.Equals(a.Name, n, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(a.Semantic, n, StringComparison.OrdinalIgnoreCase))
                return a;
        return null;
    }

    /// <summary>
    /// Uses the same wired-only rule as the profile: an internalised value with SourceCount 0 is
    /// not written.
    /// </summary>
    private void GetNumber(IGH_DataAccess DA, int index, string key, ref Dictionary<string, object> attributes, ref double number)
    {
        if (DA.GetData(index, ref number) && Params.Input[index].SourceCount > 0)
            attributes[key] = number;
    }

    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_CHANNEL;
    public override Guid ComponentGuid => new Guid("7F3A91C5-2B8E-4D47-A6F1-9C05E8B2D713");
}
