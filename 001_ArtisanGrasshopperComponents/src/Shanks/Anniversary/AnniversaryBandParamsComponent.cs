/*
 * Declares the inputs for the band sections of an anniversary band and hands them to the
 * ParamsDictionaryComponent base through Specs. The inputs are one shared profile asset, plus
 * width, height, type and comfort for the Top and Bottom sections. Defaults are read from a
 * freshly built Anniversary model. The same spec array backs the band reader, so both components
 * share keys and defaults.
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
    /// The band sections of the row: profile, and width, height, type and comfort of the Top and Bottom sections.
    /// </summary>
    public class AnniversaryBandParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Built once at type load only to read default values from; a change to the model's
        /// constructor defaults moves the defaults offered here.
        /// </summary>
        private static readonly ShapesKernel.Models.Anniversary D = new ShapesKernel.Models.Anniversary();

        /// <summary>
        /// The first argument of each spec is its key. AnniversaryComponent looks up "profile" and
        /// puts that Asset on both the Top and Bottom sections, then applies the remaining keys to
        /// the shank, so a renamed key loses that link.
        /// </summary>
        internal static readonly ParamSpec[] SpecList =
        [
            ParamSpec.Asset("profile", "Profile", "Profile", "Ring profile Asset for both sections. Default: the default ring profile"),
            ParamSpec.Number("topProfileWidth", "Top Width", "TopW", "Band width under the stones", D.TopProfile.Width),
            ParamSpec.Number("topProfileHeight", "Top Height", "TopH", "Band thickness under the stones", D.TopProfile.Height),
            ParamSpec.Text("topProfileType", "Top Type", "TopType", "SOLID or COMFORT", D.TopProfile.Type),
            ParamSpec.Number("topProfileComfort", "Top Comfort", "TopC", "Comfort dome depth under the stones", D.TopProfile.Comfort),
            ParamSpec.Number("bottomProfileWidth", "Bottom Width", "BotW", "Band width at the back", D.BottomProfile.Width),
            ParamSpec.Number("bottomProfileHeight", "Bottom Height", "BotH", "Band thickness at the back", D.BottomProfile.Height),
            ParamSpec.Text("bottomProfileType", "Bottom Type", "BotType", "SOLID or COMFORT", D.BottomProfile.Type),
            ParamSpec.Number("bottomProfileComfort", "Bottom Comfort", "BotC", "Comfort dome depth at the back", D.BottomProfile.Comfort),
        ];

        public AnniversaryBandParamsComponent()
            : base("Anniversary - Band Params", "Anniversary Band",
                "Anniversary band sections: Top under the stones, Bottom at the back",
                "Shanks", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Band Params";
        protected override string OutputNick => "Band";

        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this value, so it must stay
        /// fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B11");
    }
}
