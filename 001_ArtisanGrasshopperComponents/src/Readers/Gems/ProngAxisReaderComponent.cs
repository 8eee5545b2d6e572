/*
 * Provides a reader component for prong axis settings as a spec table with defaults from a new
 * ProngAxis model. The prong count is an integer, Straight is a boolean, and the rest are sizes
 * measured around the girdle and the bottom rail.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gems;

public class ProngAxisReaderComponent : ParamsDictionaryReaderComponent
{
    public ProngAxisReaderComponent() : base("Prong Axis Reader", "ProngAxisReader", "Reads prong axis values from a dictionary or JSON.", "Readers", "Gems") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "prong_axis_";
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Resources.GEM_PRONG_AXIS;
    public override Guid ComponentGuid => new("E5A1C7D3-9B2F-4E68-A4C1-6D8F0B3E7A54");

    /// <summary>
    /// Static default model, read once to seed every spec default below.
    /// </summary>
    private static readonly ProngAxis D = new();
    /// <summary>
    /// Height is measured under the girdle and overGirdle above it, so together they span the prong
    /// around the girdle line. bottomDiameter and bottomRailInside shape the lower rail.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Integer("numberOfProngs", "Number Of Prongs", "N", "Number of prongs", D.NumberOfProngs),
        ParamSpec.Boolean("straight", "Straight", "Straight", "Straight prongs", D.Straight),
        ParamSpec.Number("diameter", "Diameter", "D", "Prong diameter at the girdle", D.Diameter),
        ParamSpec.Number("height", "Height", "H", "Prong height under the girdle", D.Height),
        ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "How far the prong enters the gem", D.GemInside),
        ParamSpec.Number("overGirdle", "Over Girdle", "OverG", "Prong rise over the girdle", D.OverGirdle),
        ParamSpec.Number("bottomDiameter", "Bottom Diameter", "BottomD", "Bottom rail diameter", D.BottomDiameter),
        ParamSpec.Number("bottomRailInside", "Bottom Rail Inside", "BottomIn", "Bottom rail offset inwards", D.BottomRailInside),
    };
}
