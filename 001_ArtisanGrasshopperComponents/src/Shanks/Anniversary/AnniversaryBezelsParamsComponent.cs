/*
 * Declares the two inputs of the bezel cups of an anniversary band for the
 * ParamsDictionaryComponent base: a profile asset and the signed distance the lip closes over the
 * stones. The default comes from a new AnniversaryBezels, and the spec array also backs the bezels
 * reader.
 */
#nullable disable
using System;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.Anniversary
{
    /// <summary>
    /// The bezel sections of the row: profile and how far the cups close over the stones.
    /// </summary>
    public class AnniversaryBezelsParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Instantiated once only to supply the GemInside default.
        /// </summary>
        private static readonly ShapesKernel.Models.AnniversaryBezels D = new ShapesKernel.Models.AnniversaryBezels();

        /// <summary>
        /// AnniversaryComponent takes the Asset under "profile" as the bezel profile and removes
        /// that key before applying the remaining keys to the bezels model.
        /// </summary>
        internal static readonly ParamSpec[] SpecList =
        [
            ParamSpec.Asset("profile", "Profile", "Profile", "BEZEL_PROFILE Asset of the cups. Default: the default bezel profile"),
            ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "mm the bezel lip closes over the stones, signed", D.GemInside),
        ];

        public AnniversaryBezelsParamsComponent()
            : base("Anniversary - Bezels Params", "Anniversary Bezels",
                "Anniversary bezel cups: profile and how far they close over the stones",
                "Shanks", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Bezels Params";
        protected override string OutputNick => "Bezels";

        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this value, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B13");
    }
}
