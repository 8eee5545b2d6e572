/*
 * Reader for split shank curve values: it reuses the split shank curve params component's spec
 * list with its own prefix, icon and GUID over the dictionary reader base class.
 */
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Shanks.SplitShank;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

public class SplitShankCurveReaderComponent : ParamsDictionaryReaderComponent
{
    public SplitShankCurveReaderComponent() : base(
        "Split Shank Curve Reader",
        "SplitCurveReader",
        "Reads the split shank curve values from a scheme dictionary or JSON.",
        "Readers",
        "Shanks")
    {
    }

    internal override ParamSpec[] Specs => SplitShankCurveParamsComponent.SpecList;
    /// <summary>
    /// The gems reader's prefix, "split_shank_gems_", starts with this one.
    /// </summary>
    protected override string SchemePrefix => "split_shank_";
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SPLIT;
    public override Guid ComponentGuid => new("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E41");
}
