/*
 * Reads ring extrude settings from a dictionary or JSON. The whole component is described by a
 * spec table handed to the ParamsDictionaryReaderComponent base, together with a key prefix.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Shanks;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Readers.Shanks;

public class RingExtrudeReaderComponent : ParamsDictionaryReaderComponent
{
    public RingExtrudeReaderComponent() : base(
        "Ring Extrude Reader",
        "RingExtrudeReader",
        "Reads the ring extrude values from a dictionary or JSON.",
        "Readers",
        "Shanks")
    { }

    /// <summary>
    /// A default-constructed parameter set, created once per type, used only so each spec's default
    /// matches RingExtrudeParameters.
    /// </summary>
    private static readonly RingExtrudeParameters D = new();

    /// <summary>
    /// Each entry gives a key, name, nickname, description and default. Diameter uses 16.92 to
    /// match the Ring Extrude component, and symmetry is carried as the text of its enum name, as
    /// that component's Symmetry input expects.
    /// </summary>
    private static readonly ParamSpec[] SpecList =
    [
        ParamSpec.Number("diameter", "Ring Diameter", "Diameter", "Finger size diameter", 16.92),
        ParamSpec.Number("topLength", "Top Length", "TopL", "Length of the top segment", D.TopLength),
        ParamSpec.Number("sideLength", "Side Length", "SideL", "Length of the side segments", D.SideLength),
        ParamSpec.Number("bottomLength", "Bottom Length", "BottomL", "Length of the bottom segment", D.BottomLength),
        ParamSpec.Number("topThickness", "Top Thickness", "TopT", "Thickness at the top", D.TopThickness),
        ParamSpec.Number("bottomThickness", "Bottom Thickness", "BottomT", "Thickness at the bottom", D.BottomThickness),
        ParamSpec.Boolean("isHollow", "Hollow", "Hollow", "Hollow the ring", D.IsHollow),
        ParamSpec.Text("symmetry", "Symmetry", "Sym", "SYMMETRIC or ASYMMETRIC", D.Symmetry.ToString()),
        ParamSpec.Number("linearThickness", "Linear Thickness", "LinearT", "Linear thickness (asymmetric mode)", D.LinearThickness),
        ParamSpec.Number("angle", "Angle", "Angle", "Angle (asymmetric mode)", D.Angle),
        ParamSpec.Number("advancedTopThickness", "Advanced Top Thickness", "AdvTopT", "Top thickness (asymmetric mode)", D.AdvancedTopThickness),
        ParamSpec.Number("advancedLateralThickness", "Advanced Lateral Thickness", "AdvLatT", "Lateral thickness (asymmetric mode)", D.AdvancedLateralThickness)
    ];

    internal override ParamSpec[] Specs => SpecList;
    protected override string SchemePrefix => "ring_extrude_";

    protected override Bitmap Icon => Properties.Resources.SHANK_RING_EXTRUDE;
    public override GH_Exposure Exposure => GH_Exposure.secondary;
    /// <summary>
    /// Saved definitions find this component by its Guid, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("D7B3E9A1-4C2F-4E86-B5A0-1F8D6C3B9E45");
}
