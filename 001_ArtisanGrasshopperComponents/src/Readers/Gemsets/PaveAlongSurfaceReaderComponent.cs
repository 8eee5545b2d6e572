/*
 * Provides a reader component for pave-along-surface settings as a spec table with defaults from a
 * new PaveSrfRow model. The table mixes row direction, stone size and spacing, a count mode and
 * vertical alignment.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class PaveAlongSurfaceReaderComponent : ParamsDictionaryReaderComponent
{
    public PaveAlongSurfaceReaderComponent() : base("Pave Along Surface Reader", "PaveAlongSrfReader", "Reads pave along surface values from a dictionary or JSON.", "Readers", "Gemsets") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "pave_along_surface_";
    public override GH_Exposure Exposure => GH_Exposure.senary;
    protected override Bitmap Icon => Resources.GEMSET_PAVE_SURFACE;
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B63");

    /// <summary>
    /// Static default model, read once for the spec defaults.
    /// </summary>
    private static readonly PaveSrfRow D = new();
    /// <summary>
    /// Direction true means rows along U and false means rows along V. Per the descriptions,
    /// numberOfGems applies when gemsMode places a fixed count. The count default is cast to int
    /// for the Integer spec, and VerticalAlignment is passed as text through ToString.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Boolean("direction", "Direction U", "U", "Rows along U (true) or V", D.Direction),
        ParamSpec.Number("gemSize", "Gem Size", "GemSize", "Stone diameter", D.GemSize),
        ParamSpec.Number("distanceBetweenGems", "Distance Between Gems", "Gap", "Gap between stones", D.DistanceBetweenGems),
        ParamSpec.Number("borderDistance", "Border Distance", "Border", "Distance from the end stones to the edge", D.BorderDistance),
        ParamSpec.Boolean("gemsMode", "Gems Mode", "ByCount", "Place a fixed number of stones", D.GemsMode),
        ParamSpec.Integer("numberOfGems", "Number Of Gems", "N", "Stones per row", (int)D.NumberOfGems),
        ParamSpec.Boolean("justify", "Justify", "Justify", "Spread the stones over the whole isocurve", D.Justify),
        ParamSpec.Text("verticalAlignment", "Vertical Alignment", "VAlign", "Center, Top or Bottom", D.VerticalAlignment.ToString()),
    };
}
