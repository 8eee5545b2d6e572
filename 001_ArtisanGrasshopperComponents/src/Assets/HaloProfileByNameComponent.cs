/*
 * Grasshopper component that resolves a profile name to a CHANNEL_PROFILE Asset for a halo channel
 * cross-section, looking it up with AssetResolver in the channel profile records. The resolved
 * asset goes unchanged to the only output. Nothing is produced when the license check fails or the
 * name is blank.
 */
using System;
using Grasshopper.Kernel;
using Backend = ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets;

/// <summary>Returns a halo channel cross-section Asset from a curated name. Unknown
/// names raise an error listing the valid ones.</summary>
public class HaloProfileByNameComponent : GH_Component
{
    public HaloProfileByNameComponent() : base(
        "Halo Profile by Name",
        "HaloProfileName",
        "Gets a halo profile Asset by name (SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or any profile of your library)",
        "Artisan",
        "Assets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // SOFT_DOOM is used when the input is not connected.
        pManager.AddTextParameter("Profile Name", "Profile", "Profile name: SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or the name of a profile of your library", GH_ParamAccess.item, "SOFT_DOOM");
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // No output is produced when the license check fails.
        if (!ArtisanLicense.Require(this)) return;
        string profileName = null;
        // An empty or whitespace-only name ends the solve without output or message.
        if (!DA.GetData(0, ref profileName) || string.IsNullOrWhiteSpace(profileName))
            return;

        var asset = AssetResolver.Resolve(
            TypeOfAssetBackend.CHANNEL_PROFILE,
            profileName,
            null,
            Backend.AssetRecord.ChannelProfiles);
        // A null result means no asset matched the name, which is reported as an error.
        if (asset == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Unknown profile name: {profileName}. Use SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or the name of a profile of your library.");
            return;
        }

        DA.SetData(0, asset);
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.JEW_RING_PROFILE;
    /// <summary>
    /// Grasshopper reloads saved instances of this component by this GUID, so it has to stay the
    /// same.
    /// </summary>
    public override Guid ComponentGuid => new("1aea412d-af97-4c0a-9902-6d43cb427856");
}
