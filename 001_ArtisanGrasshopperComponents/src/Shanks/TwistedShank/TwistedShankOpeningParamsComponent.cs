/*
 * Gives the opening under a twisted shank's head as a keyed dictionary component. It holds a type
 * token and the numbers for a CUT or a STRANGLE opening, each default read from a default-built
 * kernel TwistedShankOpening. The opening reader uses this SpecList as its key set. The shank
 * component applies the dictionary to the model's opening and upper-cases the type token
 * afterwards.
 */
using Grasshopper.Kernel;
using System;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    /// <summary>
    /// The opening of a twisted shank under the head: none, a cut or a strangle.
    /// </summary>
    public class TwistedShankOpeningParamsComponent : ParamsDictionaryComponent
    {
        public TwistedShankOpeningParamsComponent()
          : base("Twisted Shank - Opening Params", "Twisted Opening",
                "Twisted shank opening under the head, as Classic",
                "Shanks", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Opening Params";
        protected override string OutputNick => "Opening";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A13");

        /// <summary>
        /// Must stay above SpecList. Static initializers run in text order, so a later declaration
        /// would still be null when the defaults below read it.
        /// </summary>
        private static readonly ShapesKernel.Models.TwistedShankOpening D = new ShapesKernel.Models.TwistedShankOpening();

        internal static readonly ParamSpec[] SpecList =
        {
            ParamSpec.Text("openingType", "Opening", "Opening", "NONE (closed), CUT (open) or STRANGLE (narrowed to a base), as Classic", D.OpeningType),
            ParamSpec.Number("cutLength", "Cut Length", "CutL", "CUT: opening length, mm of arc on the finger", D.CutLength),
            ParamSpec.Number("cutBumping", "Cut Bumping", "Bumping", "CUT: bulge of the end caps (0 = flat)", D.CutBumping),
            ParamSpec.Number("strangleOpening", "Strangle Opening", "StrOpen", "STRANGLE: mm over which the band narrows (greater than Base X)", D.StrangleOpening),
            ParamSpec.Number("strangleBaseX", "Strangle Base X", "BaseX", "STRANGLE: base length along the finger", D.StrangleBaseX),
            ParamSpec.Number("strangleBaseY", "Strangle Base Y", "BaseY", "STRANGLE: base width across the band", D.StrangleBaseY),
            ParamSpec.Number("strangleBaseZ", "Strangle Base Z", "BaseZ", "STRANGLE: base thickness", D.StrangleBaseZ)
        };
    }
}
