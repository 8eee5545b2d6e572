/*
 * Gives the band settings of a twisted shank as a keyed dictionary component. SpecList holds one
 * asset input for a profile shared by both sections, then width, height, type and comfort for the
 * Top and for the Bottom section. Each non-asset default is read from a default-built kernel
 * TwistedShank. The band reader uses this same SpecList as its key set. The shank component takes
 * "profile" out of the resulting dictionary for both strips and applies the other keys to the
 * shank.
 */
using Grasshopper.Kernel;
using System;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    /// <summary>
    /// The band of a twisted shank: one profile for both sections, and the Top (under the head)
    /// and Bottom (at the back) section sizes.
    /// </summary>
    public class TwistedShankBandParamsComponent : ParamsDictionaryComponent
    {
        public TwistedShankBandParamsComponent()
          : base("Twisted Shank - Band Params", "Twisted Band",
                "Twisted shank band sections: Top under the head, Bottom at the back",
                "Shanks", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Band Params";
        protected override string OutputNick => "Band";
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        /// <summary>
        /// Grasshopper finds a placed component by this GUID when it opens a saved definition, so
        /// the GUID has to stay fixed.
        /// </summary>
        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A11");

        /// <summary>
        /// Must stay above SpecList. Static field initializers run in text order, so a later
        /// declaration would still be null when the spec defaults below read its TopProfile and
        /// BottomProfile.
        /// </summary>
        private static readonly ShapesKernel.Models.TwistedShank D = new ShapesKernel.Models.TwistedShank();

        internal static readonly ParamSpec[] SpecList =
        {
            ParamSpec.Asset("profile", "Profile", "Profile", "Ring profile Asset for both sections. Default: the default ring profile"),

            ParamSpec.Number("topProfileWidth", "Top Width", "TopW", "Band width under the head", D.TopProfile.Width),
            ParamSpec.Number("topProfileHeight", "Top Height", "TopH", "Band thickness under the head", D.TopProfile.Height),
            ParamSpec.Text("topProfileType", "Top Type", "TopType", "SOLID or COMFORT", D.TopProfile.Type),
            ParamSpec.Number("topProfileComfort", "Top Comfort", "TopC", "Comfort dome depth under the head", D.TopProfile.Comfort),

            ParamSpec.Number("bottomProfileWidth", "Bottom Width", "BotW", "Band width at the back", D.BottomProfile.Width),
            ParamSpec.Number("bottomProfileHeight", "Bottom Height", "BotH", "Band thickness at the back", D.BottomProfile.Height),
            ParamSpec.Text("bottomProfileType", "Bottom Type", "BotType", "SOLID or COMFORT", D.BottomProfile.Type),
            ParamSpec.Number("bottomProfileComfort", "Bottom Comfort", "BotC", "Comfort dome depth at the back", D.BottomProfile.Comfort)
        };
    }
}
