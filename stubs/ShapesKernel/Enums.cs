// Stands in for the maker's jewelry geometry kernel (no registry serves it): the shared enums.
using System.Runtime.Serialization;

namespace ShapesKernel.Enums
{
    // PascalCase names are the kernel's; the UPPER_SNAKE tokens the exporters parse name the same alloys.
    public enum Metal
    {
        Custom, TBC = Custom, UNKNOWN = Custom, METAL_NULL = Custom,
        PureGold, GOLD_ALLOY_24 = PureGold,
        YellowGold22K, GOLD_YELLOW_CT22 = YellowGold22K,
        YellowGold18K, GOLD_YELLOW_18 = YellowGold18K, YELLOW_18KT = YellowGold18K,
        YellowGold14K, GOLD_YELLOW_14 = YellowGold14K,
        YellowGold10K, GOLD_YELLOW_10 = YellowGold10K,
        YellowGold9K, GOLD_YELLOW_9 = YellowGold9K,
        WhiteGold18K, GOLD_WHITE_18 = WhiteGold18K,
        WhiteGold14K, GOLD_WHITE_14 = WhiteGold14K,
        WhiteGold10K, GOLD_WHITE_10 = WhiteGold10K,
        WhiteGold9K, GOLD_WHITE_9 = WhiteGold9K,
        RoseGold18K, GOLD_ROSE_18 = RoseGold18K,
        RoseGold14K, GOLD_ROSE_14 = RoseGold14K,
        RoseGold10K, GOLD_ROSE_10 = RoseGold10K,
        RoseGold9K, GOLD_ROSE_9 = RoseGold9K,
        GreenGold18K, GOLD_GREEN_18 = GreenGold18K,
        GreenGold14K, GOLD_GREEN_14 = GreenGold14K,
        GreenGold10K, GOLD_GREEN_10 = GreenGold10K,
        GreenGold9K, GOLD_GREEN_9 = GreenGold9K,
        ChocolateGold, GOLD_CHAMPAGNE,
        Platinum, PALLADIUM_PLATINUM_CT85 = Platinum,
        Silver, PALLADIUM_SILVER_CT85 = Silver,
        Palladium, PALLADIUM_PALLADIUM_CT85 = Palladium,
        StainlessSteel, Zinc, ZINC_ALLOY_BRONZE = Zinc, Zamac, ZINC_ALLOY_GOLD = Zamac, Pewter, PEWTER = Pewter, RHODIUM,
        FineSilver999, ArgentiumSilver960, BritanniaSilver958, Silver950, ArgentiumSilver940,
        SterlingSilver925, SILVER_STERLING = SterlingSilver925,
        PurePlatinum999, Platinum950, Platinum950Cobalt, Platinum950Ruthenium, Platinum950Iridium,
        Platinum950Palladium, Platinum950CobaltCopper, Platinum960Copper,
        PurePalladium999, Palladium950
    }

    // Round is 0: a missing shape index gives it. The upper-case names are the ones callers spell.
    public enum GemShape
    {
        Round, ROUND = Round, Oval, Pear, Emerald, EMERALD = Emerald, Asscher, ASSCHER = Asscher,
        Radiant, RADIANT = Radiant, Marquise, Heart, Princess, PRINCESS = Princess, Cushion, CUSHION = Cushion,
        Trillion, Triangle, Calf, Baguette, BAGUETTE = Baguette, BaguetteTapered, Coffin,
        CushionBrilliant, HeartBaguette, OvalBaguette, SquareEmerald, TrapezoidBrilliant
    }
}

// Callers take GemCompound from ShapesKernel.Gems (Part.cs imports only that namespace).
namespace ShapesKernel.Gems
{
    // Diamond is 0 (the default compound); the EnumMember values are the backend tokens.
    public enum GemCompound
    {
        Diamond, Ruby, Emerald, Sapphire, Amethyst, Aquamarine, Morganite, Chalcedony, Citrine,
        [EnumMember(Value = "CITRINE_YELLOW")] CitrineYellow,
        [EnumMember(Value = "CITRINE_ORANGE_YELLOW")] CitrineOrangeYellow,
        [EnumMember(Value = "DIAMOND_CHAMPAGNE")] DiamondChampagne,
        [EnumMember(Value = "PERIDOT_YELLOW_GREEN")] PeridotYellowGreen,
        [EnumMember(Value = "PERIDOT_GREEN")] PeridotGreen,
        [EnumMember(Value = "EMERALD_YELLOW_GREEN")] EmeraldYellowGreen,
        [EnumMember(Value = "TOPAZ_RED")] TopazRed,
        [EnumMember(Value = "TOPAZ_VIOLET")] TopazViolet,
        [EnumMember(Value = "TOPAZ_PINK")] TopazPink,
        [EnumMember(Value = "TOPAZ_BLUE")] TopazBlue,
        [EnumMember(Value = "TOPAZ_GREEN")] TopazGreen,
        [EnumMember(Value = "TOPAZ_BROWN")] TopazBrown,
        [EnumMember(Value = "TOURMALINE_BLACK")] TourmalineBlack,
        [EnumMember(Value = "TOURMALINE_PINK")] TourmalinePink,
        [EnumMember(Value = "TOURMALINE_BLUE")] TourmalineBlue,
        [EnumMember(Value = "TOURMALINE_GREEN")] TourmalineGreen,
        Tanzanite,
        [EnumMember(Value = "TANZANITE_PURPLE")] TanzanitePurple,
        [EnumMember(Value = "TANZANITE_GREEN")] TanzaniteGreen,
        Spessartite,
        [EnumMember(Value = "SPESSARTITE_BLUE")] SpessartiteBlue,
        Quartz,
        [EnumMember(Value = "QUARTZ_ROSE")] QuartzRose,
        [EnumMember(Value = "QUARTZ_SMOKY_GRAY")] QuartzSmokyGray,
        [EnumMember(Value = "QUARTZ_SMOKY_BROWN")] QuartzSmokyBrown,
        Moissanite, Peridot, InLineProng, None, NotCompounded, Single
    }
}

namespace ShapesKernel.Objects
{
    // RENDER / MANUFACTURING are the tokens the components parse; the other names are the modes callers pass.
    public enum ComputationMode
    {
        RENDER, Render = RENDER, Standard = RENDER,
        MANUFACTURING, Precise = MANUFACTURING,
        NONE, SAVER, ComputeMesh, Recommendation
    }
}
