/*
 * Reader for graduated shank section values, built on the dictionary reader base class with the
 * graduated shank params component's specs. Besides its prefix, it supplies extra spellings for
 * the profile key and turns a profile name into a ring profile asset.
 */
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Shanks.Graduated;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

public class GraduatedShankReaderComponent : ParamsDictionaryReaderComponent
{
    public GraduatedShankReaderComponent() : base(
        "Graduated Shank Reader",
        "GraduatedShankReader",
        "Reads the graduated shank section values from a scheme dictionary or JSON.",
        "Readers",
        "Shanks")
    {
    }

    internal override ParamSpec[] Specs => GraduatedShankParamsComponent.SpecList;
    protected override string SchemePrefix => "graduated_";

    /// <summary>
    /// A "profile" key is also looked up under the top and bottom section
    /// profile spellings.
    /// </summary>
    protected override IEnumerable<string> AlternativeKeys(string key) =>
        key == "profile"
            ? ["graduated_top_profile_profile", "graduated_bottom_profile_profile"]
            : [];

    protected override Asset ResolveAsset(string key, string name)
    {
        // The key is ignored: every name is searched among the ring profile assets alone,
        // whichever section the key came from.
        var asset = AssetByName(AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE), name);
        return asset;
    }

    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_GRADUATED;
    /// <summary>
    /// Saved definitions find the component by this GUID, so it must not change.
    /// </summary>
    public override Guid ComponentGuid => new("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E43");
}
