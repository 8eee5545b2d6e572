/*
 * Reader for silhouette ring values whose spec list is built here rather than borrowed from a
 * params component. Numeric and boolean rows default to the values of a freshly constructed
 * SilhouetteRingParameters. The three enum rows default to the names those default values print.
 */
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Shanks;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

/// <summary>
/// Reads a dictionary or JSON into silhouette ring values: the counterpart of
/// the Silhouette Ring Params component, in the same way the split and
/// graduated ring readers mirror theirs. Its rows are the extrude parameters
/// ("ring_extrude_..."), and gaps fall back to
/// <see cref="SilhouetteRingParameters"/>' own defaults. The enum values
/// (Symmetry, Silhouette Mode, Shoulder) are read as text.
/// </summary>
public class SilhouetteRingReaderComponent : ParamsDictionaryReaderComponent
{
    public SilhouetteRingReaderComponent() : base(
        "Silhouette Ring Reader",
        "SilhouetteRingReader",
        "Reads the silhouette ring values from a dictionary or JSON.",
        "Readers",
        "Shanks")
    {
    }

    /// <summary>
    /// Points at the private static list below, which is initialised once per type, so every
    /// instance shares the same specs.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "ring_extrude_";
    /// <summary>
    /// Secondary exposure lists it in the toolbar, unlike the hidden graduated and split shank
    /// readers.
    /// </summary>
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_SILHOUETTE_RING;
    /// <summary>
    /// Saved definitions find the component by this GUID, so it must not change.
    /// </summary>
    public override Guid ComponentGuid => new("9AE3B507-B045-418F-838F-FD9ADBA38B60");

    /// <summary>
    /// Holds only default values for the specs. Static initialisers run in textual order, so D must
    /// stay above SpecList. If it were moved below, D would still be null when SpecList reads
    /// D.TopLength, and type initialisation would fail.
    /// </summary>
    private static readonly SilhouetteRingParameters D = new();

    /// <summary>
    /// Each row pairs a key with a display name, nickname, description and default. Diameter is the
    /// only default given as a literal. The rest follow SilhouetteRingParameters, so changing a
    /// default there changes it in these rows too.
    /// </summary>
    private static readonly ParamSpec[] SpecList =
    [
        ParamSpec.Number("diameter", "Ring Diameter", "Diameter",
            "Finger size diameter", 16.92),
        ParamSpec.Number("topLength", "Top Length", "TopL",
            "Length of the top segment", D.TopLength),
        ParamSpec.Number("sideLength", "Side Length", "SideL",
            "Length of the side segments", D.SideLength),
        ParamSpec.Number("bottomLength", "Bottom Length", "BottomL",
            "Length of the bottom segment", D.BottomLength),
        ParamSpec.Number("topThickness", "Top Thickness", "TopT",
            "Thickness at the top", D.TopThickness),
        ParamSpec.Number("bottomThickness", "Bottom Thickness", "BottomT",
            "Thickness at the bottom", D.BottomThickness),
        ParamSpec.Boolean("isHollow", "Hollow", "Hollow",
            "Hollow the ring", D.IsHollow),
        ParamSpec.Text("symmetry", "Symmetry", "Sym",
            "SYMMETRIC or ASYMMETRIC", D.Symmetry.ToString()),
        ParamSpec.Number("linearThickness", "Linear Thickness", "LinearT",
            "Linear thickness (asymmetric mode)", D.LinearThickness),
        ParamSpec.Number("angle", "Angle", "Angle",
            "Angle (asymmetric mode)", D.Angle),
        ParamSpec.Number("advancedTopThickness", "Advanced Top Thickness", "AdvTopT",
            "Top thickness (asymmetric mode)", D.AdvancedTopThickness),
        ParamSpec.Number("advancedLateralThickness", "Advanced Lateral Thickness", "AdvLatT",
            "Lateral thickness (asymmetric mode)", D.AdvancedLateralThickness),
        ParamSpec.Text("silhouetteMode", "Silhouette", "Silhouette",
            "PROFILE, PARAMETRIC or CURVE", D.SilhouetteMode.ToString()),
        ParamSpec.Number("tableWidth", "Table Width", "TableW",
            "Width of the flat table (parametric)", D.TableWidth),
        ParamSpec.Text("shoulderType", "Shoulder", "Shoulder",
            "STRAIGHT or CURVED (parametric)", D.ShoulderType.ToString()),
        ParamSpec.Number("shoulderBulge", "Shoulder Bulge", "Bulge",
            "Bulge of the curved shoulders (parametric)", D.ShoulderBulge),
        ParamSpec.Number("cornerRadius", "Corner Radius", "CornerR",
            "Radius rounding the corners of the silhouette (parametric)", D.CornerRadius),
        ParamSpec.Boolean("fitCurveToRingSize", "Fit Curve", "Fit",
            "Scale the silhouette curve to the three lengths", D.FitCurveToRingSize),
        ParamSpec.Number("edgeFillet", "Edge Fillet", "EdgeF",
            "Radius softening the outer edges", D.EdgeFillet),
        ParamSpec.Number("comfortFit", "Comfort Fit", "Comfort",
            "Radius softening the edges of the finger hole", D.ComfortFit),
        ParamSpec.Number("hollowSpan", "Hollow Span", "Span",
            "Arc carved by the hollow, in degrees", D.HollowSpan),
        ParamSpec.Boolean("widthsDriveBand", "Widths Drive Band", "Widths",
            "The two thicknesses set the band width", D.WidthsDriveBand),
    ];
}
