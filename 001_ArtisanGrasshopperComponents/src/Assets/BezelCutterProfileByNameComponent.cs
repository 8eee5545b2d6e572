/*
 * Grasshopper component that maps a profile name to a closed-profile Asset for a bezel cutter rim.
 * It shares the CLOSED_PROFILE type with the airgap component but resolves against the cutter
 * profile records, so the same name can select a different asset. The license check runs before
 * any input is read.
 */
using System;
using Grasshopper.Kernel;
using Backend = ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets;

/// <summary>Returns a bezel cutter profile Asset (flush-cutter rim lining the opening) from
/// a curated name. Unknown names raise an error listing the valid ones.</summary>
public class BezelCutterProfileByNameComponent : GH_Component
{
    public BezelCutterProfileByNameComponent() : base(
        "Bezel Cutter Profile by Name",
        "BezelCutProfile",
        "Gets a bezel cutter profile Asset by name (ROUNDED, SQUARE, SHARP or any profile of your library)",
        "Artisan",
        "Assets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // ROUNDED is the default when the input is left unconnected.
        pManager.AddTextParameter("Profile Name", "Profile", "Profile name: ROUNDED, SQUARE, SHARP or the name of a profile of your library", GH_ParamAccess.item, "ROUNDED");
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        string profileName = null;
        // An absent or whitespace-only name returns without output and without a message.
        if (!DA.GetData(0, ref profileName) || string.IsNullOrWhiteSpace(profileName))
            return;

        var asset = AssetResolver.Resolve(
            TypeOfAssetBackend.CLOSED_PROFILE,
            profileName,
            null,
            Backend.AssetRecord.ClosedCutterProfiles);
        // A null result from AssetResolver means the name matched nothing and becomes an error.
        if (asset == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Unknown profile name: {profileName}. Use ROUNDED, SQUARE, SHARP or the name of a profile of your library.");
            return;
        }

        DA.SetData(0, asset);
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.ASSETS_CLOSED_CURVE;
    /// <summary>
    /// Saved definitions find this component by its GUID, so changing it would break them.
    /// </summary>
    public override Guid ComponentGuid => new("e8f9a0b1-2c3d-4e5f-6a7b-8c9d0e1f2031");
}
