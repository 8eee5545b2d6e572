/*
 * Declares the text-on-curve settings as a fixed list of ParamSpec entries for its
 * ParamsDictionaryReaderComponent base. Every default is read from a default TextOnCurve instance.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Artistic;

public class TextOnCurveReaderComponent : ParamsDictionaryReaderComponent
{
    /// <inheritdoc />
    public TextOnCurveReaderComponent() : base("Text On Curve Reader", "TextOnCurveReader",
        "Reads text on curve values from a dictionary or JSON.", "Readers", "Artistic") { }

    /// <summary>
    /// Default-constructed model that supplies the defaults; it is declared above SpecList so that
    /// it is already built when the static initializer of SpecList reads its properties.
    /// </summary>
    static readonly TextOnCurve D = new();

    /// <summary>
    /// Hands out the shared static array, so all instances of this reader share the same twelve
    /// entries.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;

    /// <summary>
    /// Because each default comes from TextOnCurve, changing a model default changes this list too.
    /// Font style and both alignments are plain text, and the accepted words appear only in the
    /// descriptions.
    /// </summary>
    static readonly ParamSpec[] SpecList =
    {
        ParamSpec.Text("text", "Text", "Text", "Text", D.Text),
        ParamSpec.Text("font", "Font", "Font", "Font family name", D.Font),
        ParamSpec.Text("fontStyle", "Font Style", "Style", "Regular, Bold or Italic", D.FontStyle),
        ParamSpec.Number("height", "Height", "H", "Letter height", D.Height),
        ParamSpec.Number("spacing", "Spacing", "Spacing", "Letter spacing", D.Spacing),
        ParamSpec.Number("thickness", "Thickness", "T", "Solid thickness (0 = curves only)", D.Thickness),
        ParamSpec.Number("moveZ", "Move Z", "MoveZ", "Offset along the curve normal", D.MoveZ),
        ParamSpec.Number("rotation", "Rotation", "Rot", "Rotation (degrees)", D.Rotation),
        ParamSpec.Text("horizontalAlign", "Horizontal Align", "HAlign", "LEFT, CENTER, RIGHT or JUSTIFY", D.HorizontalAlign),
        ParamSpec.Text("verticalAlign", "Vertical Align", "VAlign", "TOP, CENTER or BOTTOM", D.VerticalAlign),
        ParamSpec.Boolean("textFlipHorizontal", "Flip Horizontal", "FlipH", "Mirror the text horizontally", D.TextFlipHorizontal),
        ParamSpec.Boolean("textFlipVertical", "Flip Vertical", "FlipV", "Mirror the text vertically", D.TextFlipVertical)
    };

    /// <inheritdoc />
    protected override string SchemePrefix => "text_on_curve_";

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.ARTISTIC_TEXT_ON_CURVE;

    /// <inheritdoc />
    public override Guid ComponentGuid => new("B3E7A9C2-5F14-4D8B-A6C3-8E1D0F4B2C71");
}
