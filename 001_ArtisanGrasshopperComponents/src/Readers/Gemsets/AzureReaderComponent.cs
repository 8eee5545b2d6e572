/*
 * Provides a reader component for azure gemset settings as a spec table with defaults from a new
 * Azure model. Every entry is a number describing the holes cut under the gems: wall thickness,
 * start height, depth, taper and rotation.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gemsets;

public class AzureReaderComponent : ParamsDictionaryReaderComponent
{
    public AzureReaderComponent() : base("Azure Reader", "AzureReader", "Reads azure values from a dictionary or JSON.", "Readers", "Gemsets") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "azure_";
    /// <summary>
    /// Senary exposure places the gemset readers together in a later toolbar group than the gem
    /// readers.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.senary;
    protected override Bitmap Icon => Resources.GEMSET_AZURE;
    public override Guid ComponentGuid => new("F2C9A4E1-7D3B-4A85-B6E0-2C5F8D1A9B61");

    /// <summary>
    /// Static default model, read once for the spec defaults.
    /// </summary>
    private static readonly Azure D = new();
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Number("thickness", "Thickness", "T", "Metal thickness left around each hole", D.Thickness),
        ParamSpec.Number("height", "Height", "H", "Height of the hole start under the gem", D.Height),
        ParamSpec.Number("depth", "Depth", "Depth", "Hole depth", D.Depth),
        ParamSpec.Number("angle", "Angle", "Angle", "Taper angle of the holes", D.Angle),
        ParamSpec.Number("rotation", "Rotation", "Rot", "Rotation of the holes", D.Rotation),
    };
}
