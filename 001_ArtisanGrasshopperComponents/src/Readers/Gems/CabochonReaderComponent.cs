/*
 * Provides a reader component for cabochon settings as a spec table on the dictionary-reader base,
 * with each default taken from a new Cabochon model. Shape and Type are exposed as text and the
 * sizes and angles as numbers.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Gems;

public class CabochonReaderComponent : ParamsDictionaryReaderComponent
{
    public CabochonReaderComponent() : base("Cabochon Reader", "CabochonReader", "Reads cabochon values from a dictionary or JSON.", "Readers", "Gems") { }
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "cabochon_";
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override Bitmap Icon => Resources.GEM_CABOCHON;
    public override Guid ComponentGuid => new("E5A1C7D3-9B2F-4E68-A4C1-6D8F0B3E7A51");

    /// <summary>
    /// Static default model shared by all instances and used only to seed the spec defaults.
    /// </summary>
    private static readonly Cabochon D = new();
    /// <summary>
    /// Shape and type defaults are the model values turned to text with ToString. Their
    /// descriptions list the accepted names.
    /// </summary>
    private static readonly ParamSpec[] SpecList = new[]
    {
        ParamSpec.Text("shape", "Shape", "Shape", "Round, Oval, Rectangular, Heart, Pear, Marquise or Diamond", D.Shape.ToString()),
        ParamSpec.Text("type", "Type", "Type", "Cabochon, FlatTopSingleBevel, FlatTopDoubleBevel, BuffTopSingleBevel or BuffTopDoubleBevel", D.Type.ToString()),
        ParamSpec.Number("x", "X", "X", "Size along X", D.X),
        ParamSpec.Number("y", "Y", "Y", "Size along Y", D.Y),
        ParamSpec.Number("z", "Z", "Z", "Dome height", D.Z),
        ParamSpec.Number("angle", "Angle", "Angle", "Bevel angle", D.Angle),
        ParamSpec.Number("girdleHeight", "Girdle Height", "GirdleH", "Girdle height", D.GirdleHeight),
        ParamSpec.Number("girdleAngle", "Girdle Angle", "GirdleA", "Girdle angle", D.GirdleAngle),
    };
}
