/*
 * Turns one input port per curve value of the split shank into a dictionary for the Curve input of
 * the Split Shank component. Each entry of SpecList pairs a dictionary key with port names, a
 * description and a default read from a freshly built SplitShankCurve. The
 * ParamsDictionaryComponent base receives the list through Specs and names its single output with
 * OutputName and OutputNick.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.SplitShank
{
    // The params emitter of a fork: output only, it feeds the Curve input of Split Shank. The
    // defaults are ShapesKernel.Models.SplitShankCurve's own constructor values.
    public class SplitShankCurveParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Must stay declared above SpecList: static initializers run in text order, so SpecList
        /// would otherwise read a null Defaults and throw.
        /// </summary>
        private static readonly ShapesKernel.Models.SplitShankCurve Defaults = new ShapesKernel.Models.SplitShankCurve();

        public SplitShankCurveParamsComponent() : base("Split Shank - Curve Params", "Split Curve",
            "Split shank arm/curve parameters", "Shanks", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;

        protected override string OutputName => "Curve Params";

        protected override string OutputNick => "Curve";

        /// <summary>
        /// Hidden from the toolbar; the JSON record of the reader is the main input path for these
        /// values.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Resources.SHANK_SPLIT;

        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B21");

        // The input ports, one per curve value of the split shank.
        internal static readonly ParamSpec[] SpecList = {
            ParamSpec.Number("openingLength", "Opening Length", "Opening", "Frontal distance between the arm tips (0 = touching)", Defaults.OpeningLength),
            ParamSpec.Number("armHeight", "Arm Height", "ArmH", "Rise of the arm tips above the ring top", Defaults.ArmHeight),
            ParamSpec.Number("armOffset", "Arm Offset", "ArmOff", "Extra outward bulge of the arms", Defaults.ArmOffset),
            ParamSpec.Number("topTangency", "Top Tangency", "Tangency", "Tangency control at the top", Defaults.TopTangency),
            ParamSpec.Number("splitWidth", "Split Width", "SplitW", "Separation between the front and back arm pairs", Defaults.SplitWidth),
            ParamSpec.Number("splitStart", "Split Start", "SplitT", "Where the split starts along the shank (0-1)", Defaults.SplitStart),
            ParamSpec.Number("lateralDisplacement", "Lateral Displacement", "LatDisp", "Displacement of the arm tips along the finger axis", Defaults.LateralDisplacement),
            ParamSpec.Number("lateralInclination", "Lateral Inclination", "LatIncl", "Inclination of the arms along the finger axis (degrees)", Defaults.LateralInclination)
        };
    }
}
