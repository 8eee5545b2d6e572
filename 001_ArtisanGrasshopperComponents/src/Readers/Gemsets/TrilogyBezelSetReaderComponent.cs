/*
 * Declares the root specs of a trilogy bezel set, with the bezels themselves read by the Bezel
 * readers. Both entries are booleans that default to false.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class TrilogyBezelSetReaderComponent : ParamsDictionaryReaderComponent
{
    public TrilogyBezelSetReaderComponent() : base("Trilogy Bezel Set Reader", "TrilogyBezelsReader", "Reads the trilogy bezel set root values; the bezels themselves are read with the Bezel readers.", "Readers", "Gemsets") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "trilogy_bezel_set_";
    public override GH_Exposure Exposure => GH_Exposure.senary;
    protected override Bitmap Icon => Resources.GEMSET_TRILOGY_BEZEL_SET;
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B65");

    /// <summary>
    /// The two switches are independent: one cuts the centre bezel by the finger cylinder and the
    /// other cuts the side bezels.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Boolean("cutByRingSize", "Cut By Ring Size", "Cut", "Cut the centre bezel by the finger cylinder", false),
        ParamSpec.Boolean("cutByRingSizeSides", "Cut Sides By Ring Size", "Cut Sides", "Cut the side bezels by the finger cylinder", false),
    };
}
