/*
 * Defines the inputs of the graduated shank section component as a table of specs, one per
 * dictionary key, grouped into profile, top section, bottom section, cut and opening, and internal
 * bridge. The ParamsDictionaryComponent base receives the table through Specs and the output's
 * name and nickname through OutputName and OutputNick. Every default except profile is read from a
 * fresh GraduatedShank, so the defaults follow the model's own. GraduatedComponent lays the
 * resulting dictionary over the record's shank section and handles its profile key itself, setting
 * that profile on both the top and bottom sections.
 */
using Grasshopper.Kernel;
using ShapesKernel.Models;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.Graduated;

/// <summary>
/// Section parameters of the graduated shank: the top and bottom profile sections, then the
/// cut, the opening and the internal bridge.
/// </summary>
public class GraduatedShankParamsComponent : ParamsDictionaryComponent
{
    /// <summary>
    /// One default model, created once when the type initializes; the defaults below are read from
    /// it, so changing a model default changes the default shown here too.
    /// </summary>
    private static readonly GraduatedShank D = new GraduatedShank();

    /// <summary>
    /// Each spec gives the dictionary key, name, nickname, description and, for every entry but
    /// profile, a default value; profile has none and falls back to the default ring profile in
    /// GraduatedComponent.
    /// </summary>
    internal static readonly ParamSpec[] SpecList = new ParamSpec[]
    {
        ParamSpec.Asset(  "profile",              "Profile",           "Profile",     "Ring profile Asset for both sections. Default: the default ring profile"),

        // top profile section — at the top, next to the gems
        ParamSpec.Number( "topProfileWidth",      "Top Width",          "TopW",        "Section width at the top (next to the gems)", D.TopProfile.Width),
        ParamSpec.Number( "topProfileHeight",     "Top Height",         "TopH",        "Section height at the top", D.TopProfile.Height),
        ParamSpec.Text(   "topProfileType",       "Top Type",           "TopType",     "Top section type (COMFORT, FLAT...)", D.TopProfile.Type),
        ParamSpec.Number( "topProfileThickness",  "Top Thickness",      "TopT",        "Top section thickness", D.TopProfile.Thickness),
        ParamSpec.Number( "topProfileComfort",    "Top Comfort",        "TopC",        "Top section comfort rounding", D.TopProfile.Comfort),
        ParamSpec.Number( "topProfileRotation",   "Top Rotation",       "TopRot",      "Top section rotation", D.TopProfile.Rotation),
        ParamSpec.Number( "topProfileDisplacement","Top Displacement",  "TopDisp",     "Top section displacement", D.TopProfile.Displacement),

        // bottom profile section — underneath
        ParamSpec.Boolean("bottomProfileEnable",   "Bottom Enable",     "BotOn",       "Use a different section at the bottom", D.BottomProfile.Enable),
        ParamSpec.Number( "bottomProfileWidth",    "Bottom Width",      "BotW",        "Section width at the bottom", D.BottomProfile.Width),
        ParamSpec.Number( "bottomProfileHeight",   "Bottom Height",     "BotH",        "Section height at the bottom", D.BottomProfile.Height),
        ParamSpec.Text(   "bottomProfileType",     "Bottom Type",       "BotType",     "Bottom section type (COMFORT, FLAT...)", D.BottomProfile.Type),
        ParamSpec.Number( "bottomProfileThickness","Bottom Thickness",  "BotT",        "Bottom section thickness", D.BottomProfile.Thickness),
        ParamSpec.Number( "bottomProfileComfort",  "Bottom Comfort",    "BotC",        "Bottom section comfort rounding", D.BottomProfile.Comfort),
        ParamSpec.Number( "bottomProfileRotation", "Bottom Rotation",   "BotRot",      "Bottom section rotation", D.BottomProfile.Rotation),
        ParamSpec.Number( "bottomProfileDisplacement","Bottom Displacement","BotDisp","Bottom section displacement", D.BottomProfile.Displacement),

        // cut and opening
        ParamSpec.Number( "cutBumping",            "Cut Bumping",       "Bumping",     "Bumping of the cut under the gems", D.CutBumping),
        ParamSpec.Number( "openingMargin",         "Opening Margin",    "Margin",      "Margin of the opening for the centre stone", D.OpeningMargin),

        // internal bridge — Cathedral-style rail between the caps
        ParamSpec.Boolean("bridgeEnable",          "Bridge",            "Bridge",      "Internal bridge under the opening, Cathedral-style: an arc of metal on the finger curve from cap to cap (off by default)", D.BridgeEnable),
        ParamSpec.Number( "bridgeWidth",           "Bridge Width",      "BridgeW",     "Bridge width along the ring axis", D.BridgeWidth),
        ParamSpec.Number( "bridgeThickness",       "Bridge Thickness",  "BridgeT",     "Bridge radial thickness, outwards from the finger curve", D.BridgeThickness),
        ParamSpec.Number( "bridgeDiameter",        "Bridge Diameter",   "BridgeD",     "Diameter of the round plate under the centre stone; 0 = plain arc", D.BridgeDiameter),
        ParamSpec.Number( "bridgeFillet",          "Bridge Fillet",     "BridgeF",     "Fillet of the bridge edges; 0 = sharp", D.BridgeFillet),
    };

    public GraduatedShankParamsComponent()
        : base("Graduated - Shank Params", "Graduated Shank",
               "Graduated shank section parameters",
               "Shanks", "Shanks") { }

    /// <summary>
    /// Hands the shared static table to the base, so every instance uses the same array.
    /// </summary>
    internal override ParamSpec[] Specs => SpecList;
    /// <summary>
    /// Name and nickname of the component's single dictionary output.
    /// </summary>
    protected override string OutputName => "Shank Params";
    protected override string OutputNick => "Shank";
    public override GH_Exposure Exposure => GH_Exposure.obscure;
    protected override Bitmap Icon => Properties.Resources.SHANK_GRADUATED;
    /// <summary>
    /// Differs from GraduatedComponent's GUID only in the last digit; both must stay distinct and
    /// unchanged for saved files to load.
    /// </summary>
    public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B31");
}
