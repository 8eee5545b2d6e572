/*
 * Grasshopper component that resolves a profile name to a BEZEL_PROFILE Asset, searching the bezel
 * profile records through AssetResolver. The found asset is passed unchanged to the generic
 * output. Nothing is produced when the license check fails or the name is blank.
 */
using System;
using Grasshopper.Kernel;
using Backend = ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets;

/// <summary>Returns a bezel wall profile Asset from a curated name. Unknown names
/// raise an error listing the valid ones.</summary>
public class BezelProfileByNameComponent : GH_Component
{
    public BezelProfileByNameComponent() : base(
        "Bezel Profile by Name",
        "BezelProfile",
        "Gets a bezel profile Asset by name (CONCAVE, STRAIGHT, CONVEX or any profile of your library)",
        "Artisan",
        "Assets")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        // STRAIGHT is the default when nothing is wired in.
        pManager.AddTextParameter("Profile Name", "Profile", "Profile name: CONCAVE, STRAIGHT, CONVEX or the name of a profile of your library", GH_ParamAccess.item, "STRAIGHT");
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // A failed license check stops the solve before the input is read.
        if (!ArtisanLicense.Require(this)) return;
        string profileName = null;
        // A blank or missing name returns silently, leaving the output empty.
        if (!DA.GetData(0, ref profileName) || string.IsNullOrWhiteSpace(profileName))
            return;

        var asset = AssetResolver.Resolve(
            TypeOfAssetBackend.BEZEL_PROFILE,
            profileName,
            null,
            Backend.AssetRecord.BezelProfiles);
        // AssetResolver returns null for an unmatched name, which is turned into an error message.
        if (asset == null)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                $"Unknown profile name: {profileName}. Use CONCAVE, STRAIGHT, CONVEX or the name of a profile of your library.");
            return;
        }

        DA.SetData(0, asset);
    }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.JEW_SIDE_PROFILE;
    /// <summary>
    /// This GUID ties saved Grasshopper documents to the component and must not change.
    /// </summary>
    public override Guid ComponentGuid => new("d7e8f9a0-1b2c-3d4e-5f6a-7b8c9d0e1f20");
}
