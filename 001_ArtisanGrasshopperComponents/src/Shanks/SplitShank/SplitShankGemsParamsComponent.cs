/*
 * Turns one input port per gem value of the split shank into a dictionary for the Gems input of
 * the Split Shank component. Each entry of SpecList gives the dictionary key, the port names, a
 * description and a default read from a freshly built SplitShankGems. Split Shank passes the
 * resulting dictionary to ShankDictionary.Apply on ring.Gems and later flattens those values back
 * under the split_shank_gems_ prefix. The ParamsDictionaryComponent base receives the list through
 * Specs and names its output with OutputName and OutputNick.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.SplitShank
{
    // Output only, it feeds the Gems input of Split Shank. The defaults are
    // ShapesKernel.Models.SplitShankGems's own constructor values.
    public class SplitShankGemsParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Must stay declared above SpecList, because static initializers run in text order and
        /// SpecList reads every default from it.
        /// </summary>
        private static readonly ShapesKernel.Models.SplitShankGems Defaults = new ShapesKernel.Models.SplitShankGems();

        public SplitShankGemsParamsComponent() : base("Split Shank - Gems Params", "Split Gems",
            "Split shank gems parameters", "Shanks", "Shanks") { }

        internal override ParamSpec[] Specs => SpecList;

        protected override string OutputName => "Gems Params";

        protected override string OutputNick => "Gems";

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override Bitmap Icon => Resources.SHANK_SPLIT;

        /// <summary>
        /// Follows the Split Shank and Curve Params GUIDs and must stay unique for saved
        /// definitions to resolve this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B22");

        // The input ports, one per gem value of the split shank.
        internal static readonly ParamSpec[] SpecList = {
            ParamSpec.Boolean("enable", "Enable", "Enable", "Add gems to the arms and shank", Defaults.Enable),
            ParamSpec.Text("shape", "Shape", "Shape", "Gem shape (ROUND...)", Defaults.Shape),
            ParamSpec.Number("topSize", "Top Size", "TopSize", "Arm stone size at the tip", Defaults.TopSize),
            ParamSpec.Number("bottomSize", "Bottom Size", "BottomSize", "Arm stone size near the fork", Defaults.BottomSize),
            ParamSpec.Number("shankSize", "Shank Size", "ShankSize", "Stone size on the shank", Defaults.ShankSize),
            ParamSpec.Number("transitionSize", "Transition Size", "TransSize", "Stone size at the fork", Defaults.TransitionSize),
            ParamSpec.Number("spacing", "Spacing", "Spacing", "Gap between gems", Defaults.Spacing),
            ParamSpec.Number("minDistance", "Min Distance", "MinDist", "Minimum distance between gems", Defaults.MinDistance),
            ParamSpec.Number("vertical", "Vertical", "Vertical", "Vertical offset of the gems", Defaults.Vertical),
            ParamSpec.Number("moveInZ", "Move In Z", "MoveZ", "Gem offset along Z", Defaults.MoveInZ),
            ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "How far the gems sink into the metal", Defaults.GemInside),
            ParamSpec.Number("innerWidth", "Inner Width", "InnerW", "Channel width", Defaults.InnerWidth),
            ParamSpec.Number("innerHeight", "Inner Height", "InnerH", "Channel depth", Defaults.InnerHeight),
            ParamSpec.Number("brightCut", "Bright Cut", "BrightCut", "Bright cut", Defaults.BrightCut),
            ParamSpec.Number("marginTop", "Margin Top", "MarginTop", "Margin at the tip end", Defaults.MarginTop),
            ParamSpec.Number("marginBottom", "Margin Bottom", "MarginBot", "Margin at the fork end", Defaults.MarginBottom),
            ParamSpec.Text("typeProng", "Type Prong", "Prong", "NONE, SHARED or SCALLOPED", Defaults.TypeProng),
            ParamSpec.Number("prongHeight", "Prong Height", "ProngH", "Prong height", Defaults.ProngHeight),
            ParamSpec.Number("prongDiameter", "Prong Diameter", "ProngD", "Prong diameter", Defaults.ProngDiameter),
            ParamSpec.Boolean("automaticProngDiameter", "Automatic Prong Diameter", "AutoProngD", "Derive the prong diameter from the gem size", Defaults.AutomaticProngDiameter),
            ParamSpec.Text("drillType", "Drill Type", "Drill", "NONE, ROUND or SQUARE", Defaults.DrillType),
            ParamSpec.Text("channelShape", "Channel Shape", "Channel", "U, V or SQUARE", Defaults.ChannelShape),
            ParamSpec.Number("channelClearance", "Channel Clearance", "Clearance", "Channel clearance", Defaults.ChannelClearance),
            ParamSpec.Boolean("flipStart", "Flip Start", "FlipStart", "Flip the channel profile at the fork end", Defaults.FlipStart),
            ParamSpec.Boolean("flipEnd", "Flip End", "FlipEnd", "Flip the channel profile at the tip end", Defaults.FlipEnd),
            ParamSpec.Boolean("vCutters", "V Cutters", "VCut", "V-shaped divider cuts between stones", Defaults.VCutters)
        };
    }
}
