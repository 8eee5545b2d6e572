/*
 * Grasshopper component that turns a profile name into a closed-profile Asset used as a bezel
 * airgap. After a license check, AssetResolver looks up the name among CLOSED_PROFILE assets using
 * the airgap profile records. A match goes to the one generic output.
 */
using System;
using Grasshopper.Kernel;
using Backend = ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets;

/// <summary>Returns a bezel airgap profile Asset (cross-section notch rimmed by the jewel)
/// from a curated name. Unknown names raise an error listing the valid ones.</summary>
public class BezelAirgapProfileByNameComponent : GH_Component
{
    public BezelAirgapProfileByNameComponent() : base(
        "Bezel Airgap Profile by Name",
        "BezelAirgapProfile",
        "Gets a bezel airgap profile Asset by name (HEART, SQUARE, ROUNDED_SQUARE or any profile of your library)",
        "Artisan",
        "Assets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // HEART is used when nothing is connected.
        pManager.AddTextParameter("Profile Name", "Profile", "Profile name: HEART, SQUARE, ROUNDED_SQUARE or the name of a profile of your library", GH_ParamAccess.item, "HEART");
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // If the license check fails, the solve stops with no output.
        if (!ArtisanLicense.Require(this)) return;
        string profileName = null;
        // A missing or blank name ends the solve quietly, with an empty output and no message.
        if (!DA.GetData(0, ref profileName) || string.IsNullOrWhiteSpace(profileName))
            return;

        var asset = AssetResolver.Resolve(
            TypeOfAssetBackend.CLOSED_PROFILE,
            profileName,
            null,
            Backend.AssetRecord.ClosedAirgapProfiles);
        // A name the resolver cannot match comes back as null and is reported as an error on the
        // component.
        if (asset == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Unknown profile name: {profileName}. Use HEART, SQUARE, ROUNDED_SQUARE or the name of a profile of your library.");
            return;
        }

        DA.SetData(0, asset);
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.ASSETS_CLOSED_CURVE;
    /// <summary>
    /// Grasshopper identifies saved instances of the component by this GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new("f9a0b1c2-3d4e-5f6a-7b8c-9d0e1f203142");
}
