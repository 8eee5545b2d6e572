/*
 * Reader for graduated gems values: it reuses the graduated gems params component's spec list and
 * adds its own scheme prefix, icon and GUID over the dictionary reader base class.
 */
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Shanks.Graduated;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

public class GraduatedGemsReaderComponent : ParamsDictionaryReaderComponent
{
    public GraduatedGemsReaderComponent() : base(
        "Graduated Gems Reader",
        "GraduatedGemsReader",
        "Reads the graduated gems values from a scheme dictionary or JSON.",
        "Readers",
        "Shanks")
    {
    }

    internal override ParamSpec[] Specs => GraduatedGemsParamsComponent.SpecList;
    protected override string SchemePrefix => "graduated_gems_";
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_GRADUATED;
    /// <summary>
    /// Grasshopper finds saved components by this GUID, so it must stay fixed and distinct from the
    /// sibling shank readers ending in 41 to 43.
    /// </summary>
    public override Guid ComponentGuid => new("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E44");
}
