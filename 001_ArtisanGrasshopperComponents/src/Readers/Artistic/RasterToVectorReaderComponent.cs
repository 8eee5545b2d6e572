/*
 * Declares the raster-to-vector settings as a fixed list of ParamSpec entries for its
 * ParamsDictionaryReaderComponent base, with most defaults taken from a default RasterToVector
 * instance.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Artistic;

public class RasterToVectorReaderComponent : ParamsDictionaryReaderComponent
{
    /// <inheritdoc />
    public RasterToVectorReaderComponent() : base("Raster To Vector Reader", "RasterToVectorReader",
        "Reads raster to vector values from a dictionary or JSON.", "Readers", "Artistic") { }

    /// <summary>
    /// Default-constructed model whose properties feed the spec defaults; it must stay above
    /// SpecList, because static initializers run in textual order and SpecList reads it.
    /// </summary>
    static readonly RasterToVector D = new();

    /// <summary>
    /// Returns the one shared static array rather than a copy, so every instance sees the same
    /// entries.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;

    /// <summary>
    /// Every entry except pixelsPerUnit takes its default from D; pixelsPerUnit is fixed at the
    /// literal 50 and does not follow the model.
    /// </summary>
    static readonly ParamSpec[] SpecList =
    {
        ParamSpec.Text("image", "Image", "Image", "Path to the image file", ""),
        ParamSpec.Number("threshold", "Threshold", "Threshold", "Black/white threshold (0-1)", D.Threshold),
        ParamSpec.Integer("ignoreArea", "Ignore Area", "Ignore", "Speckles up to this many pixels are ignored", D.IgnoreArea),
        ParamSpec.Number("cornerThreshold", "Corner Threshold", "Corner", "Corner threshold", D.CornerThreshold),
        ParamSpec.Number("tolerance", "Tolerance", "Tol", "Curve optimisation tolerance", D.Tolerance),
        ParamSpec.Number("pixelsPerUnit", "Pixels Per Unit", "PxUnit", "Image pixels per model unit", 50),
        ParamSpec.Boolean("centerOnCPlane", "Center", "Center", "Center the result on the origin", D.CenterOnCPlane)
    };

    /// <inheritdoc />
    protected override string SchemePrefix => "raster_to_vector_";

    /// <inheritdoc />
    public override GH_Exposure Exposure => GH_Exposure.primary;

    /// <inheritdoc />
    protected override Bitmap Icon => Properties.Resources.ARTISTIC_RASTER_TO_VECTOR;

    /// <inheritdoc />
    public override Guid ComponentGuid => new("B3E7A9C2-5F14-4D8B-A6C3-8E1D0F4B2C72");
}
