/*
 * Reader for split shank gems values: it borrows the split shank gems params component's spec list
 * and adds its own prefix, icon and GUID over the dictionary reader base class.
 */
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Shanks.SplitShank;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

public class SplitShankGemsReaderComponent : ParamsDictionaryReaderComponent
{
    public SplitShankGemsReaderComponent() : base(
        "Split Shank Gems Reader",
        "SplitGemsReader",
        "Reads the split shank gems values from a scheme dictionary or JSON.",
        "Readers",
        "Shanks")
    {
    }

    internal override ParamSpec[] Specs => SplitShankGemsParamsComponent.SpecList;
    protected override string SchemePrefix => "split_shank_gems_";
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SPLIT;
    /// <summary>
    /// This GUID identifies the component in saved definitions and differs from the split curve
    /// reader's only in its last digit.
    /// </summary>
    public override Guid ComponentGuid => new("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E42");
}
