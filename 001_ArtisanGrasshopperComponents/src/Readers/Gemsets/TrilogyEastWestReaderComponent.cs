/*
 * Declares the root values of a three-basket east-west layout as a fixed ParamSpec list for its
 * ParamsDictionaryReaderComponent base, with literal defaults.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

/// <summary>
/// Reads the ROOT values of a Trilogy East West. The two baskets are read with
/// the Advanced Basket reader.
/// </summary>
public class TrilogyEastWestReaderComponent : ParamsDictionaryReaderComponent
{
    /// <inheritdoc />
    public TrilogyEastWestReaderComponent() : base("Trilogy East West Reader", "TrilogyEastWestReader",
        "Reads the trilogy east west root values; the baskets are read with the Advanced Basket readers.",
        "Readers", "Gemsets") { }

    /// <summary>
    /// No model instance is read, so these literals (false and zeros) are the only defaults, and
    /// changing one means editing it here.
    /// </summary>
    static readonly ParamSpec[] SpecList =
    {
        ParamSpec.Boolean("sideEdition", "Side Edition", "Side Edition", "Sides have their own basket", false),
        ParamSpec.Integer("centerProngs", "Center Prongs", "C Prongs", "Prongs of the centre basket", 0),
        ParamSpec.Integer("centerRails", "Center Rails", "C Rails", "Rails of the centre basket", 0),
        ParamSpec.Integer("sidesProngs", "Sides Prongs", "S Prongs", "Prongs of the side baskets", 0),
        ParamSpec.Integer("sidesRails", "Sides Rails", "S Rails", "Rails of the side baskets", 0)
    };

    /// <summary>
    /// Although declared after the array, this property reads it only on access, so there is no
    /// ordering issue; all instances share the same array.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;

    /// <inheritdoc />
    protected override string SchemePrefix => "trilogy_east_west_";

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.senary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_EAST_WEST;

    /// <inheritdoc />
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B68");
}
