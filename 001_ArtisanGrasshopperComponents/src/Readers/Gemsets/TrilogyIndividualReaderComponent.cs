/*
 * Declares the root values of a three-stone layout whose centre and sides each pick a setting
 * type, as a fixed ParamSpec list with literal defaults for its ParamsDictionaryReaderComponent
 * base.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

/// <summary>
/// Reads the ROOT values of a Trilogy Individual. Each center/sides setting is
/// read with the Tulip, Martini or Advanced Basket readers.
/// </summary>
public class TrilogyIndividualReaderComponent : ParamsDictionaryReaderComponent
{
    /// <inheritdoc />
    public TrilogyIndividualReaderComponent() : base("Trilogy Individual Reader", "TrilogyIndividualReader",
        "Reads the trilogy individual root values; each setting is read with the Tulip, Martini or Advanced Basket readers.",
        "Readers", "Gemsets") { }

    /// <summary>
    /// The defaults are a "Tulip" centre rotated 45 and "AdvancedBasket" sides at 0. The setting
    /// entries are free text, and nothing in this list restricts them to the three names given in
    /// the descriptions.
    /// </summary>
    static readonly ParamSpec[] SpecList =
    {
        ParamSpec.Text("centerSetting", "Center Setting", "C Setting", "Tulip, Martini or AdvancedBasket", "Tulip"),
        ParamSpec.Number("centerRotationZ", "Center Rotation Z", "C RotZ", "Rotation of the centre setting", 45),
        ParamSpec.Text("sidesSetting", "Sides Setting", "S Setting", "Tulip, Martini or AdvancedBasket", "AdvancedBasket"),
        ParamSpec.Number("sidesRotationZ", "Sides Rotation Z", "S RotZ", "Rotation of the side settings", 0),
        ParamSpec.Boolean("scaleSettingToGem", "Scale Setting To Gem", "Scale", "Scale each setting to its gem", false)
    };

    /// <summary>
    /// Returns the shared array, so all instances read the same five entries.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;

    /// <inheritdoc />
    protected override string SchemePrefix => "trilogy_individual_";

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.senary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_INDIVIDUAL;

    /// <inheritdoc />
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B67");
}
