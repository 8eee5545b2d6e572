/*
 * Declares the root values of a three-halo layout as a fixed ParamSpec list for its
 * ParamsDictionaryReaderComponent base. Each default comes from a default TrilogyHalo instance.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

/// <summary>
/// Reads the ROOT values of a Trilogy Halo. The three halos themselves are
/// read with the Halo readers.
/// </summary>
public class TrilogyHaloReaderComponent : ParamsDictionaryReaderComponent
{
    /// <inheritdoc />
    public TrilogyHaloReaderComponent() : base("Trilogy Halo Reader", "TrilogyHaloReader",
        "Reads the trilogy halo root values; the halos themselves are read with the Halo readers.",
        "Readers", "Gemsets") { }

    /// <summary>
    /// Default-constructed model feeding the defaults; it must stay above SpecList, because static
    /// field initializers run in textual order and SpecList reads it.
    /// </summary>
    static readonly TrilogyHalo D = new();

    /// <summary>
    /// Returns the single shared static array, not a fresh copy per instance.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;

    /// <summary>
    /// Three numbers and two booleans, each defaulting to the matching TrilogyHalo property, so a
    /// change to a model default carries over here.
    /// </summary>
    static readonly ParamSpec[] SpecList =
    {
        ParamSpec.Number("sideSeparation", "Side Separation", "Side Sep",
            "Separation of the side halos from the centre one", D.SideSeparation),
        ParamSpec.Number("sideRotationY", "Side Rotation Y", "Side Rot",
            "Rotation of the side halos about Y", D.SideRotationY),
        ParamSpec.Number("sideDistanceAbove", "Side Distance Above", "Side Above",
            "Height of the side halos over the centre one", D.SideDistanceAbove),
        ParamSpec.Boolean("cutSidesWithCenter", "Cut Sides With Center", "Cut Sides",
            "Trim the side halos against the centre one", D.CutSidesWithCenter),
        ParamSpec.Boolean("cutByRingSize", "Cut By Ring Size", "Cut Ring",
            "Cut the halos by the finger cylinder", D.CutByRingSize)
    };

    /// <inheritdoc />
    protected override string SchemePrefix => "trilogy_halo_";

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.senary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.GEMSET_TRILOGY_HALO;

    /// <inheritdoc />
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B66");
}
