/*
 * Declares the stone inputs of an anniversary band for the ParamsDictionaryComponent base:
 * distribution, shape, gem material, uniform or graduated sizing, the sizes themselves, elevation
 * and drilling. Defaults are read from a new AnniversaryStones. The spec array also backs the
 * stones reader, so keys and defaults stay in step.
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
    /// The stone sections of the row: distribution, how the sizes grade, and where every stone sits.
    /// </summary>
    public class AnniversaryStonesParamsComponent : ParamsDictionaryComponent
    {
        /// <summary>
        /// Instantiated once only to supply the defaults below.
        /// </summary>
        private static readonly ShapesKernel.Models.AnniversaryStones D = new ShapesKernel.Models.AnniversaryStones();

        /// <summary>
        /// Distribution, shape and compound are text specs whose defaults are the model values
        /// turned to strings with ToString. AnniversaryComponent trims and upper-cases only the
        /// stone size distribution, so "graduated" works there while the other text values pass
        /// unchanged. Stone Size applies to UNIFORM; Center and Side Stone Size apply to GRADUATED.
        /// </summary>
        internal static readonly ParamSpec[] SpecList =
        [
            ParamSpec.Text("distribution", "Distribution", "Distribution", "Where the stones go, as Eternity: FULL (all round, no band), HALF, THREEQUARTERS, FIVESTONES, SEVENSTONES or NINESTONES", D.Distribution.ToString()),
            ParamSpec.Text("shape", "Shape", "Shape", "ROUND, PRINCESS, RADIANT, OVAL or EMERALD", D.Shape.ToString()),
            ParamSpec.Text("compound", "Material", "Material", "Gem material (Diamond, Ruby, Sapphire...)", D.Compound.ToString()),
            ParamSpec.Text("stoneSizeDistribution", "Stone Size Distribution", "SizeDist", "UNIFORM (every stone Stone Size) or GRADUATED (Center Stone Size down to Side Stone Size, symmetric)", D.StoneSizeDistribution),
            ParamSpec.Number("stoneSize", "Stone Size", "Size", "UNIFORM: stone diameter, mm", D.StoneSize),
            ParamSpec.Number("centerStoneSize", "Center Stone Size", "Center", "GRADUATED: diameter of the middle stone, mm", D.CenterStoneSize),
            ParamSpec.Number("sideStoneSize", "Side Stone Size", "Side", "GRADUATED: diameter of the stones at both ends, mm", D.SideStoneSize),
            ParamSpec.Number("elevation", "Elevation", "Elevation", "mm the stones sit above the finger (the cups run down to it)", D.Elevation),
            ParamSpec.Boolean("drill", "Drill", "Drill", "Drill a seat under every stone through the band", D.Drill),
        ];

        public AnniversaryStonesParamsComponent()
            : base("Anniversary - Stones Params", "Anniversary Stones",
                "Anniversary stones: placed as Eternity, uniform or graduated, bezels touching",
                "Shanks", "Shanks") { }

        /// <summary>
        /// Specs returns the shared array itself, so an edit to SpecList changes the stones reader
        /// too.
        /// </summary>
        internal override ParamSpec[] Specs => SpecList;
        protected override string OutputName => "Stones Params";
        protected override string OutputNick => "Stones";

        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B12");
    }
}
