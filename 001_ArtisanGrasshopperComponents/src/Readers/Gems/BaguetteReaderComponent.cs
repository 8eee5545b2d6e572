/*
 * Provides a Grasshopper reader component for baguette gem settings by declaring a table of
 * parameter specs on the shared dictionary-reader base. Each spec pairs a key with display names,
 * a description and a default. The defaults come from a freshly constructed Baguette model, so
 * they follow the model's own values.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gems;

public class BaguetteReaderComponent : ParamsDictionaryReaderComponent
{
    public BaguetteReaderComponent() : base("Baguette Reader", "BaguetteReader", "Reads baguette values from a dictionary or JSON.", "Readers", "Gems") { }
    internal override ParamSpec[] Specs => SpecList;
    /// <summary>
    /// Scheme key prefix for baguette values, handed to the base class alongside Specs.
    /// </summary>
    protected override string SchemePrefix => "baguette_";
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Resources.GEM_BAGUETTE;
    /// <summary>
    /// Fixed identifier Grasshopper uses to match saved component instances to this class. It
    /// shares its stem with the other gem readers and differs only in the last digits, so each
    /// reader keeps a distinct value.
    /// </summary>
    public override Guid ComponentGuid => new("E5A1C7D3-9B2F-4E68-A4C1-6D8F0B3E7A53");

    /// <summary>
    /// Default-constructed model that is read only for its property defaults. Being static, it is
    /// built once per type and shared by every instance of the component.
    /// </summary>
    private static readonly Baguette D = new();
    /// <summary>
    /// Compound and AlignmentVertical are offered as text, Compound through ToString of the model
    /// value. The two percentages are integers and the remaining specs are numbers.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Text("compound", "Compound", "Compound", "Gem compound", D.Compound.ToString()),
        ParamSpec.Number("length", "Length", "L", "Length", D.Length),
        ParamSpec.Number("topWidth", "Top Width", "TopW", "Width at one end", D.TopWidth),
        ParamSpec.Number("bottomWidth", "Bottom Width", "BottomW", "Width at the other end", D.BottomWidth),
        ParamSpec.Integer("depthPercentage", "Depth Percentage", "Depth%", "Depth as a percentage of the width", D.DepthPercentage),
        ParamSpec.Integer("tablePercentage", "Table Percentage", "Table%", "Table as a percentage of the width", D.TablePercentage),
        ParamSpec.Number("girdleDepth", "Girdle Depth", "GirdleD", "Girdle depth", D.GirdleDepth),
        ParamSpec.Number("crownDepth", "Crown Depth", "CrownD", "Crown depth", D.CrownDepth),
        ParamSpec.Number("pavilionDepth", "Pavilion Depth", "PavilionD", "Pavilion depth", D.PavilionDepth),
        ParamSpec.Number("pavilionScale", "Pavilion Scale", "PavilionS", "Pavilion scale", D.PavilionScale),
        ParamSpec.Number("culetLength", "Culet Length", "CuletL", "Culet length", D.CuletLength),
        ParamSpec.Number("angle", "Angle", "Angle", "Rotation on the plane", D.Angle),
        ParamSpec.Text("alignmentVertical", "Vertical Alignment", "VAlign", "Girdle, Table or Culet", D.AlignmentVertical),
        ParamSpec.Number("moveInZ", "Move In Z", "MoveZ", "Offset along the plane normal", D.MoveInZ),
    };
}
