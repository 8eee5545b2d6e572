// Stands in for the maker's jewelry geometry kernel (no registry serves it): gem sizes from carats, per-shape proportions.
using System;
using System.Collections.Generic;
using ShapesKernel.Enums;

namespace ShapesKernel.Gems
{
    public partial class Gem
    {
        public GemShape Shape { get; set; }
        public GemCompound Compound { get; set; }
        // Width, length and depth in mm.
        public double SizeX { get; set; }
        public double SizeY { get; set; }
        public double SizeZ { get; set; }
        public double Carat { get; set; }

        // Per shape: length / width, depth / width, and the volume factor (ct = X * Y * Z * factor for diamond).
        private static (double ratioY, double ratioZ, double factor) Proportion(GemShape shape)
        {
            switch (shape)
            {
                case GemShape.Round: return (1.0, 0.61, 0.0061);
                case GemShape.Oval: return (1.4, 0.6, 0.0062);
                case GemShape.Pear: return (1.5, 0.6, 0.0059);
                case GemShape.Marquise: return (2.0, 0.6, 0.0058);
                case GemShape.Heart: return (1.0, 0.6, 0.0059);
                case GemShape.Emerald: return (1.4, 0.65, 0.0080);
                case GemShape.SquareEmerald: case GemShape.Asscher: return (1.0, 0.65, 0.0080);
                case GemShape.Radiant: return (1.2, 0.65, 0.0081);
                case GemShape.Princess: return (1.0, 0.7, 0.0083);
                case GemShape.Cushion: case GemShape.CushionBrilliant: return (1.0, 0.65, 0.0080);
                case GemShape.Trillion: case GemShape.Triangle: case GemShape.TrapezoidBrilliant: return (1.0, 0.5, 0.0057);
                case GemShape.Baguette: return (2.0, 0.5, 0.0092);
                case GemShape.BaguetteTapered: case GemShape.HeartBaguette: case GemShape.OvalBaguette: return (2.0, 0.5, 0.0080);
                case GemShape.Coffin: return (1.5, 0.6, 0.0075);
                default: return (1.0, 0.6, 0.0070);
            }
        }

        // g/cm3; diamond 3.52 sets the factors above.
        private static double Density(GemCompound compound)
        {
            var name = compound.ToString();
            if (name.StartsWith("Ruby") || name.StartsWith("Sapphire")) return 4.0;
            if (name.StartsWith("Emerald") || name.StartsWith("Aquamarine") || name.StartsWith("Morganite")) return 2.72;
            if (name.StartsWith("Amethyst") || name.StartsWith("Citrine") || name.StartsWith("Quartz")) return 2.65;
            if (name.StartsWith("Chalcedony")) return 2.6;
            if (name.StartsWith("Topaz")) return 3.53;
            if (name.StartsWith("Tourmaline")) return 3.06;
            if (name.StartsWith("Tanzanite")) return 3.35;
            if (name.StartsWith("Spessartite")) return 4.15;
            if (name.StartsWith("Moissanite")) return 3.21;
            if (name.StartsWith("Peridot")) return 3.34;
            return 3.52;
        }

        public static double GetCarat(GemShape shape, GemCompound compound, double x, double y, double z) =>
            x * y * z * Proportion(shape).factor * Density(compound) / 3.52;

        public static Gem GetGemProportionByXYZ(GemShape shape, GemCompound compound, double x, double y, double z) =>
            new Gem { Shape = shape, Compound = compound, SizeX = x, SizeY = y, SizeZ = z, Carat = GetCarat(shape, compound, x, y, z) };

        public static Gem GetGemProportionByX(GemShape shape, GemCompound compound, double x)
        {
            var p = Proportion(shape);
            return GetGemProportionByXYZ(shape, compound, x, x * p.ratioY, x * p.ratioZ);
        }

        // The width whose gem weighs the carats: the weight grows with the cube of the width.
        public static Gem GetGemProportionByCt(GemShape shape, GemCompound compound, double carat)
        {
            var unit = GetCarat(shape, compound, 1, Proportion(shape).ratioY, Proportion(shape).ratioZ);
            return GetGemProportionByX(shape, compound, Math.Pow(carat / unit, 1.0 / 3.0));
        }

        // Proportions of a gem 1 mm wide.
        public static Gem GetDefaultProportion(GemShape shape, GemCompound compound) => GetGemProportionByX(shape, compound, 1);
    }

    public partial class GemsListItem
    {
        public int Quantity { get; set; } = 1;
        public GemShape Shape { get; set; }
        public GemCompound Compound { get; set; }
        public double SizeX { get; set; }
        public double SizeY { get; set; }
        public double SizeZ { get; set; }
        public double Carats { get; set; }
    }

    public partial class GemsList
    {
        public List<GemsListItem> Items { get; set; } = new List<GemsListItem>();
        public GemsListItem[] GetList() => Items?.ToArray();
    }
}
