/*
 * Gives the strands of a twisted shank as a keyed dictionary component. It holds three switches
 * (twisting on or off, mirrored sides, smooth inside) and the angles, pitch and depth that place
 * the grooves. Each default is read from a default-built kernel TwistedShankTwist. The twist
 * reader uses this SpecList as its key set. The shank component merges the wired dictionary over
 * the record's twist and applies the result to the model's Twist.
 */
using Grasshopper.Kernel;
using System;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    /// <summary>
    /// The twist of a twisted shank: where the strands run, how tight, how deep, and whether the
    /// two sides are mirrored or twist the same way.
    /// </summary>
    public class TwistedShankTwistParamsComponent : ParamsDictionaryComponent
    {
        public TwistedShankTwistParamsComponent()
          : base("Twisted Shank - Twist Params", "Twisted Twist",
                "Twisted shank strands: where, how tight and how deep",
                "Shanks", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Twist Params";
        protected override string OutputNick => "Twist";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A12");

        /// <summary>
        /// Must stay above SpecList. Static initializers run in text order, so a later declaration
        /// would still be null when the defaults below read it.
        /// </summary>
        private static readonly ShapesKernel.Models.TwistedShankTwist D = new ShapesKernel.Models.TwistedShankTwist();

        internal static readonly ParamSpec[] SpecList =
        {
            ParamSpec.Boolean("enable", "Enable", "Enable", "Twist the sides into two strands (false = a plain band)", D.Enable),
            ParamSpec.Number("startAngle", "Start Angle", "Start", "Degrees from the top where the twist is fully in (both sides)", D.StartAngle),
            ParamSpec.Number("endAngle", "End Angle", "End", "Degrees from the top where the twist starts fading out (max 180)", D.EndAngle),
            ParamSpec.Number("transition", "Transition", "Trans", "Degrees over which the strands fade in and out", D.Transition),
            ParamSpec.Number("pitch", "Pitch", "Pitch", "mm along the band between two grooves (min 0.2)", D.Pitch),
            ParamSpec.Number("depth", "Depth", "Depth", "mm, groove depth between the strands", D.Depth),
            ParamSpec.Boolean("mirror", "Mirror", "Mirror", "The two sides twist as mirror images", D.Mirror),
            ParamSpec.Boolean("interiorSmooth", "Smooth Inside", "Smooth", "Only the outer part twists; the inside stays smooth", D.InteriorSmooth)
        };
    }
}
