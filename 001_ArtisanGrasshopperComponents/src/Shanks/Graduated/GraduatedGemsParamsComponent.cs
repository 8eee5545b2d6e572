/*
 * Declares the parameter specifications for a graduated-gems component whose behaviour otherwise
 * comes from the ParamsDictionaryComponent base class. Each ParamSpec entry pairs a camelCase
 * dictionary key with a display name, nickname, description and default value, and every default
 * is read from one GraduatedGems instance. The entries are grouped into gem layout, prongs,
 * under-bezel, drill, cutters and V cutters, followed by two trailing settings. The class hands
 * the list over through Specs, together with output naming, icon, exposure and GUID. SpecList is
 * internal and static, so the same definitions can be read without creating the component.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System.Drawing;
using ArtisanGrasshopper.Components;
using Newtonsoft.Json.Linq;

using ArtisanGrasshopper.Objects;

using ShapesKernel;
using ShapesKernel.Models;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Shanks.Graduated
{
    /// <summary>
    /// Adds no solving logic of its own: it only overrides members the base class declares, and its
    /// only fields are the two static ones below.
    /// </summary>
    public class GraduatedGemsParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Category and subcategory are both Shanks, the same placement as the Eternity parameters
        /// component.
        /// </summary>
        public GraduatedGemsParamsComponent()
          : base("Graduated - Gems Params", "Graduated Gems",
              "Graduated gems, prongs, under-bezel, drill and cutters parameters",
              "Shanks", "Shanks")
        {
        }

        /// <summary>
        /// Returns the shared static array itself, not a copy, so an element replaced through Specs
        /// would be seen by every instance and by direct readers of SpecList.
        /// </summary>
        internal override ParamSpec[] Specs => SpecList;
        /// <summary>
        /// Display name and nickname for the single output are supplied to the base class through
        /// these two overrides.
        /// </summary>
        protected override string OutputName => "Gems Params";
        protected override string OutputNick => "Gems";
        /// <summary>
        /// Obscure exposure, the same setting as the Eternity parameters component.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_GRADUATED;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// leaves existing files unable to find this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("4F7A2C91-6D3B-4E85-B1A9-8C2E5F0D7B32");

        /// <summary>
        /// A single default model whose property values, taken once during type initialization,
        /// become the defaults stored in SpecList. It must stay declared before SpecList because
        /// static field initializers run in textual order. Moved below SpecList, D would still be
        /// null while the array is built, and the type initializer would throw.
        /// </summary>
        private static readonly GraduatedGems D = new GraduatedGems();

        /// <summary>
        /// Members of nested models are flattened under prefixed keys, for example
        /// D.Cutters.StartHeight as cuttersStartHeight and D.VCutters.Length as vCuttersLength. The
        /// factory matches the value type: Boolean for switches, Text for choices given as strings
        /// (gemShape, typeProng, drillType), Integer for counts (numberOfStones, endProngCount),
        /// and Number for everything else. Each Start/End pair gives the value at the centre-stone
        /// end and at the band end of the run, as the descriptions state.
        /// </summary>
        internal static readonly ParamSpec[] SpecList = new[]
        {
            ParamSpec.Boolean("enable", "Enable", "Enable", "Add the graduated gems", D.Enable),
            ParamSpec.Text("gemShape", "Gem Shape", "Shape", "Gem shape (ROUND...)", D.GemShape),
            ParamSpec.Number("centerStoneSize", "Center Stone Size", "CenterSize", "Centre stone size the shank opens for", D.CenterStoneSize),
            ParamSpec.Integer("numberOfStones", "Number Of Stones", "Stones", "Stones per side", D.NumberOfStones),
            ParamSpec.Number("sizeStart", "Size Start", "SizeStart", "Stone size nearest the centre stone", D.SizeStart),
            ParamSpec.Number("sizeEnd", "Size End", "SizeEnd", "Stone size nearest the band", D.SizeEnd),
            ParamSpec.Number("distance", "Distance", "Distance", "Gap between adjacent stones", D.Distance),
            ParamSpec.Number("lift", "Lift", "Lift", "Lift of the gems over the shank", D.Lift),
            ParamSpec.Number("vertical", "Vertical", "Vertical", "Vertical offset of the gems", D.Vertical),
            ParamSpec.Number("gemInside", "Gem Inside", "GemIn", "How far the gems sink into the metal", D.GemInside),
            ParamSpec.Number("gemMoveInZStart", "Gem Move In Z Start", "GemZStart", "Z offset of the first gem", D.GemMoveInZStart),
            ParamSpec.Number("gemMoveInZEnd", "Gem Move In Z End", "GemZEnd", "Z offset of the last gem", D.GemMoveInZEnd),
            ParamSpec.Number("innerWidth", "Inner Width", "InnerW", "Seat width", D.InnerWidth),
            ParamSpec.Number("innerHeight", "Inner Height", "InnerH", "Seat depth", D.InnerHeight),
            ParamSpec.Number("brightCut", "Bright Cut", "BrightCut", "Bright cut", D.BrightCut),

            // Prongs
            ParamSpec.Boolean("prongsEnable", "Prongs Enable", "ProngsOn", "Build the prongs", D.ProngsEnable),
            ParamSpec.Text("typeProng", "Type Prong", "Prong", "NONE, SHARED or SCALLOPED", D.TypeProng),
            ParamSpec.Boolean("automaticProngDiameter", "Automatic Prong Diameter", "AutoProngD", "Derive the prong diameter from the gem size", D.AutomaticProngDiameter),
            ParamSpec.Number("prongDiameterStart", "Prong Diameter Start", "ProngDStart", "Prong diameter at the centre end", D.ProngDiameterStart),
            ParamSpec.Number("prongDiameterEnd", "Prong Diameter End", "ProngDEnd", "Prong diameter at the band end", D.ProngDiameterEnd),
            ParamSpec.Number("prongHeightStart", "Prong Height Start", "ProngHStart", "Prong height at the centre end", D.ProngHeightStart),
            ParamSpec.Number("prongHeightEnd", "Prong Height End", "ProngHEnd", "Prong height at the band end", D.ProngHeightEnd),
            ParamSpec.Number("prongOverGirdleStart", "Prong Over Girdle Start", "ProngOGStart", "Prong rise over the girdle at the centre end", D.ProngOverGirdleStart),
            ParamSpec.Number("prongOverGirdleEnd", "Prong Over Girdle End", "ProngOGEnd", "Prong rise over the girdle at the band end", D.ProngOverGirdleEnd),
            ParamSpec.Number("prongSeparationStart", "Prong Separation Start", "ProngSepStart", "Prong separation at the centre end", D.ProngSeparationStart),
            ParamSpec.Number("prongSeparationEnd", "Prong Separation End", "ProngSepEnd", "Prong separation at the band end", D.ProngSeparationEnd),
            ParamSpec.Number("prongMoveInZ", "Prong Move In Z", "ProngZ", "Prong Z offset", D.ProngMoveInZ),
            ParamSpec.Number("prongGrow", "Prong Grow", "ProngGrow", "Prong growth along the run", D.ProngGrow),
            ParamSpec.Number("prongMinDiameter", "Prong Min Diameter", "ProngMinD", "Minimum prong diameter", D.ProngMinDiameter),
            ParamSpec.Integer("endProngCount", "End Prong Count", "EndProngs", "Prongs at the end of the run", D.EndProngCount),
            ParamSpec.Boolean("prongCutByRingSize", "Prong Cut By Ring Size", "ProngCut", "Cut the prongs by the finger cylinder", D.ProngCutByRingSize),

            // Under-bezel
            ParamSpec.Boolean("underBezelEnable", "Under Bezel Enable", "UBezel", "Add the under-bezel rail", D.UnderBezelEnable),
            ParamSpec.Number("underBezelWidth", "Under Bezel Width", "UBezelW", "Radial width of the under-bezel profile", D.UnderBezelWidth),
            ParamSpec.Number("underBezelHeight", "Under Bezel Height", "UBezelH", "Under-bezel height (0 = drop to the finger curve)", D.UnderBezelHeight),
            ParamSpec.Number("underBezelOverGirdle", "Under Bezel Over Girdle", "UBezelOG", "Under-bezel rise over the girdle", D.UnderBezelOverGirdle),
            ParamSpec.Number("underBezelGirdleWidth", "Under Bezel Girdle Width", "UBezelGW", "Under-bezel top width", D.UnderBezelGirdleWidth),
            ParamSpec.Number("underBezelBottomWidth", "Under Bezel Bottom Width", "UBezelBW", "Under-bezel bottom width", D.UnderBezelBottomWidth),
            ParamSpec.Number("underBezelGemInside", "Under Bezel Gem Inside", "UBezelIn", "Under-bezel rail offset into the stone", D.UnderBezelGemInside),

            // Drill
            ParamSpec.Text("drillType", "Drill Type", "Drill", "NONE, ROUND or SQUARE", D.DrillType),
            ParamSpec.Number("drillWidth", "Drill Width", "DrillW", "Drill width", D.DrillWidth),
            ParamSpec.Number("drillHeight", "Drill Height", "DrillH", "Drill height", D.DrillHeight),
            ParamSpec.Boolean("drillAllowIntersection", "Drill Allow Intersection", "DrillX", "Allow the drills to intersect", D.DrillAllowIntersection),

            // Cutters
            ParamSpec.Boolean("cuttersEnable", "Cutters Enable", "CutOn", "Build the cutters between gems", D.Cutters.Enable),
            ParamSpec.Number("cuttersStartHeight", "Cutters Start Height", "CutSH", "Cutter start height", D.Cutters.StartHeight),
            ParamSpec.Number("cuttersStartWidth", "Cutters Start Width", "CutSW", "Cutter start width", D.Cutters.StartWidth),
            ParamSpec.Number("cuttersEndHeight", "Cutters End Height", "CutEH", "Cutter end height", D.Cutters.EndHeight),
            ParamSpec.Number("cuttersEndWidth", "Cutters End Width", "CutEW", "Cutter end width", D.Cutters.EndWidth),
            ParamSpec.Number("cuttersLength", "Cutters Length", "CutL", "Cutter length", D.Cutters.Length),

            // V cutters
            ParamSpec.Boolean("vCuttersEnable", "V Cutters Enable", "VCutOn", "Build the V cutters between gems", D.VCutters.Enable),
            ParamSpec.Number("vCuttersStartHeight", "V Cutters Start Height", "VCutSH", "V cutter start height", D.VCutters.StartHeight),
            ParamSpec.Number("vCuttersStartWidth", "V Cutters Start Width", "VCutSW", "V cutter start width", D.VCutters.StartWidth),
            ParamSpec.Number("vCuttersEndHeight", "V Cutters End Height", "VCutEH", "V cutter end height", D.VCutters.EndHeight),
            ParamSpec.Number("vCuttersEndWidth", "V Cutters End Width", "VCutEW", "V cutter end width", D.VCutters.EndWidth),
            ParamSpec.Number("vCuttersLength", "V Cutters Length", "VCutL", "V cutter length", D.VCutters.Length),

            ParamSpec.Boolean("booleanCutters", "Boolean Cutters", "BoolCut", "Subtract the cutters from the shank", D.BooleanCutters),
            ParamSpec.Number("extensionForManufacturing", "Extension For Manufacturing", "MfgExt", "Prong extension for manufacturing", D.ExtensionForManufacturing),
        };
    }
}
