/*
 * Declares the scheme specs for a hidden halo's rail, leaving the channel, gems and prongs to
 * their own readers. The defaults are literals rather than model values: a CIRCLE rail with both
 * lengths at zero.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class HiddenHaloReaderComponent : ParamsDictionaryReaderComponent
{
    public HiddenHaloReaderComponent() : base("Hidden Halo Reader", "HiddenHaloReader", "Reads the hidden halo rail shape and lengths from a scheme dictionary or JSON; the channel, gems and prongs have their own Hidden Halo readers.", "Readers", "Gemsets") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "hidden_halo_";
    public override GH_Exposure Exposure => GH_Exposure.hidden;
    protected override Bitmap Icon => Resources.GEMSET_HIDDEN_HALO;
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B64");

    /// <summary>
    /// Per their descriptions, the X and Y lengths matter only for OVAL and SQUARE rails, so their
    /// zero defaults do not affect a CIRCLE rail.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Text("railShape", "Rail Shape", "Rail", "CIRCLE, OVAL or SQUARE", "CIRCLE"),
        ParamSpec.Number("railXLength", "Rail X Length", "RailX", "OVAL / SQUARE rail: X extent", 0.0),
        ParamSpec.Number("railYLength", "Rail Y Length", "RailY", "OVAL / SQUARE rail: Y extent", 0.0),
    };
}
