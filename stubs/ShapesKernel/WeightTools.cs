// Stands in for the maker's jewelry geometry kernel (no registry serves it): metal densities and weights.
using ShapesKernel.Enums;

namespace ShapesKernel.Tools
{
    public static partial class WeightTools
    {
        // g/cm3 of the alloy; 0 for a metal not chosen yet.
        public static double GetDensity(Metal metal)
        {
            switch (metal)
            {
                case Metal.PureGold: return 19.32;
                case Metal.YellowGold22K: return 17.8;
                case Metal.YellowGold18K: case Metal.GreenGold18K: case Metal.ChocolateGold: case Metal.GOLD_CHAMPAGNE: return 15.5;
                case Metal.WhiteGold18K: return 15.9;
                case Metal.RoseGold18K: return 15.1;
                case Metal.YellowGold14K: case Metal.GreenGold14K: return 13.1;
                case Metal.WhiteGold14K: return 13.3;
                case Metal.RoseGold14K: return 13.0;
                case Metal.YellowGold10K: case Metal.WhiteGold10K: case Metal.RoseGold10K: case Metal.GreenGold10K: return 11.6;
                case Metal.YellowGold9K: case Metal.WhiteGold9K: case Metal.RoseGold9K: case Metal.GreenGold9K: return 11.2;
                case Metal.Platinum: case Metal.Platinum950: case Metal.Platinum950Ruthenium: return 20.7;
                case Metal.PurePlatinum999: return 21.45;
                case Metal.Platinum950Cobalt: case Metal.Platinum950CobaltCopper: return 20.8;
                case Metal.Platinum950Iridium: return 21.4;
                case Metal.Platinum950Palladium: return 20.1;
                case Metal.Platinum960Copper: return 20.5;
                case Metal.Palladium: case Metal.Palladium950: return 11.8;
                case Metal.PurePalladium999: return 12.02;
                case Metal.FineSilver999: return 10.49;
                case Metal.ArgentiumSilver960: case Metal.BritanniaSilver958: return 10.45;
                case Metal.Silver950: return 10.4;
                case Metal.Silver: case Metal.SterlingSilver925: case Metal.ArgentiumSilver940: return 10.36;
                case Metal.StainlessSteel: return 8.0;
                case Metal.Zinc: return 7.14;
                case Metal.Zamac: return 6.6;
                case Metal.Pewter: return 7.28;
                case Metal.RHODIUM: return 12.41;
                default: return 0;
            }
        }

        // Grams of a volume in mm3.
        public static double GetMetalGetWeight(Metal metal, double volumeMm3) => volumeMm3 / 1000.0 * GetDensity(metal);
    }
}
