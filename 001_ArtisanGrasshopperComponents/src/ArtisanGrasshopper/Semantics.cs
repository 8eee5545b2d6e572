/*
 * Builds one-line English descriptions of jewellery models from ShapesKernel: gems, gem sets, ring
 * shanks, heads, pendants, bangles and surface patterns. Each public method takes one model, reads
 * its fields and joins short clauses into a single string. Numbers are formatted with the
 * invariant culture, mostly at two decimals ("F2"), so the text reads the same on any machine.
 * Shared lookups turn enums into readable words: GetNiceShapeName, GetNiceGemCompound and
 * GetMetalNice. Private helpers such as Mm, RingSizeText, ProfileText, SettingText and OpeningText
 * build the repeated ring-shank clauses. The class holds no state and needs no call order, but
 * several methods throw ArgumentOutOfRangeException on enum values their switches do not list.
 */
#nullable disable

using System;
using System.Globalization;
using System.Linq;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using Bail = ShapesKernel.Models.Bail;

namespace ArtisanGrasshopper;
public static class Semantics
{
    /// <summary>
    /// Get the nice text for the metal.
    /// </summary>
    /// <param name="metal"></param>
    /// <returns></returns>
    public static string GetMetalNice(Metal metal)
    {
        // Maps each listed metal to a display label; any value not listed falls to the discard arm
        // and returns the enum member name from metal.ToString(). Unlike the gem and shape lookups
        // below, this method never throws for an unlisted value.
        return metal switch
        {
            Metal.PureGold => "Pure Gold",

            Metal.YellowGold22K => "Yellow Gold 22K",
            Metal.YellowGold18K => "Yellow Gold 18K",
            Metal.YellowGold14K => "Yellow Gold 14K",
            Metal.YellowGold10K => "Yellow Gold 10K",
            Metal.YellowGold9K => "Yellow Gold 9K",

            Metal.WhiteGold18K => "White Gold 18K",
            Metal.WhiteGold14K => "White Gold 14K",
            Metal.WhiteGold10K => "White Gold 10K",
            Metal.WhiteGold9K => "White Gold 9K",

            Metal.RoseGold18K => "Rose Gold 18K",
            Metal.RoseGold14K => "Rose Gold 14K",
            Metal.RoseGold10K => "Rose Gold 10K",
            Metal.RoseGold9K => "Rose Gold 9K",

            Metal.GreenGold18K => "Green Gold 18K",
            Metal.GreenGold14K => "Green Gold 14K",
            Metal.GreenGold10K => "Green Gold 10K",
            Metal.GreenGold9K => "Green Gold 9K",

            Metal.ChocolateGold => "Chocolate Gold",

            Metal.Platinum => "Platinum",

            Metal.Silver => "Silver",

            Metal.Palladium => "Palladium",

            // Other
            Metal.StainlessSteel => "Stainless Steel",
            Metal.Zinc => "Zinc",
            Metal.Zamac => "Zamac",
            Metal.Pewter => "Pewter",

            // Special silver alloys
            Metal.FineSilver999 => "Fine Silver 999",
            Metal.ArgentiumSilver960 => "Argentium Silver 960",
            Metal.BritanniaSilver958 => "Britannia Silver 958",
            Metal.Silver950 => "Silver 950",
            Metal.ArgentiumSilver940 => "Argentium Silver 940",
            Metal.SterlingSilver925 => "Sterling Silver 925",

            // Platinum alloys
            Metal.PurePlatinum999 => "Pure Platinum 999",
            Metal.Platinum950 => "Platinum 950",
            Metal.Platinum950Cobalt => "Platinum 950 Cobalt",
            Metal.Platinum950Ruthenium => "Platinum 950 Ruthenium",
            Metal.Platinum950Iridium => "Platinum 950 Iridium",
            Metal.Platinum950Palladium => "Platinum 950 Palladium",
            Metal.Platinum950CobaltCopper => "Platinum 950 Cobalt-Copper",
            Metal.Platinum960Copper => "Platinum 960 Copper",

            // Palladium alloys
            Metal.PurePalladium999 => "Pure Palladium 999",
            Metal.Palladium950 => "Palladium 950",

            _ => metal.ToString()
        };
    }
    
    /// <summary>
    /// Get the semantic text for the GemCompound
    /// </summary>
    /// <param name="gemCompound"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static string GetNiceGemCompound(GemCompound gemCompound)
    {
        // The result starts empty, and every case except InLineProng overwrites it. Callers embed
        // the returned text directly in sentences, so a change here changes their output.
        var result = string.Empty;
        // Each listed compound gets a fixed label, usually the enum name with spaces added
        // (CitrineOrangeYellow becomes "Citrine Orange Yellow"). A compound missing from this
        // switch reaches the default arm and throws, so each new GemCompound member needs a case
        // here.
        switch (gemCompound)
        {
            case GemCompound.Diamond:
                result = "Diamond";
                break;
            case GemCompound.Ruby:
                result = "Ruby";
                break;
            case GemCompound.Emerald:
                result = "Emerald";
                break;
            case GemCompound.Sapphire:
                result = "Sapphire";
                break;
            case GemCompound.Amethyst:
                result = "Amethyst";
                break;
            case GemCompound.Aquamarine:
                result = "Aquamarine";
                break;
            case GemCompound.Morganite:
                result = "Morganite";
                break;
            case GemCompound.Chalcedony:
                result = "Chalcedony";
                break;
            case GemCompound.Citrine:
                result = "Citrine";
                break;
            case GemCompound.CitrineYellow:
                result = "Citrine Yellow";
                break;
            case GemCompound.CitrineOrangeYellow:
                result = "Citrine Orange Yellow";
                break;
            case GemCompound.DiamondChampagne:
                result = "Diamond Champagne";
                break;
            case GemCompound.PeridotYellowGreen:
                result = "Peridot Yellow Green";
                break;
            case GemCompound.PeridotGreen:
                result = "Peridot Green";
                break;
            case GemCompound.EmeraldYellowGreen:
                result = "Emerald Yellow Green";
                break;
            case GemCompound.TopazRed:
                result = "Topaz Red";
                break;
            case GemCompound.TopazViolet:
                result = "Topaz Violet";
                break;
            case GemCompound.TopazPink:
                result = "Topaz Pink";
                break;
            case GemCompound.TopazBlue:
                result = "Topaz Blue";
                break;
            case GemCompound.TopazGreen:
                result = "Topaz Green";
                break;
            case GemCompound.TopazBrown:
                result = "Topaz Brown";
                break;
            case GemCompound.TourmalineBlack:
                result = "Tourmaline Black";
                break;
            case GemCompound.TourmalinePink:
                result = "Tourmaline Pink";
                break;
            case GemCompound.TourmalineBlue:
                result = "Tourmaline Blue";
                break;
            case GemCompound.TourmalineGreen:
                result = "Tourmaline Green";
                break;
            case GemCompound.Tanzanite:
                result = "Tanzanite";
                break;
            case GemCompound.TanzanitePurple:
                result = "Tanzanite Purple";
                break;
            case GemCompound.TanzaniteGreen:
                result = "Tanzanite Green";
                break;
            case GemCompound.Spessartite:
                result = "Spessartite";
                break;
            case GemCompound.SpessartiteBlue:
                result = "Spessartite Blue";
                break;
            case GemCompound.Quartz:
                result = "Quartz";
                break;
            case GemCompound.QuartzRose:
                result = "Quartz Rose";
                break;
            case GemCompound.QuartzSmokyGray:
                result = "Quartz Smoky Gray";
                break;
            case GemCompound.QuartzSmokyBrown:
                result = "Quartz Smoky Brown";
                break;
            case GemCompound.Moissanite:
                result = "Moissanite";
                break;
            case GemCompound.Peridot:
                result = "Peridot";
                break;
            // InLineProng falls through with no assignment, so it returns the empty initial value.
            // In GetSemantic this leaves nothing between "curve," and the shape name.
            case GemCompound.InLineProng:
                break;
            default:
                // Unlike GetMetalNice there is no fallback, so an unlisted compound aborts the
                // whole description that called this method.
                throw new ArgumentOutOfRangeException();
        }

        return result;
    }

    #region Semantics for Gems on Curve
    /// <summary>
    /// Get text info for gems
    /// </summary>
    /// <param name="gemOnCurve"></param>
    /// <returns></returns>
    public static string GetSemantic(GemByCurve gemOnCurve)
    {
        // GetNiceShapeName throws for shapes it does not list, so an unlisted gem shape aborts
        // this description before any text is built.
        var shape = GetNiceShapeName(gemOnCurve.Gems.Shape);
        var gemCompound = GetNiceGemCompound(gemOnCurve.Gems.Compound);
        // F2 with the invariant culture always gives two decimals and a dot separator; a 1.5 mm
        // gem prints as "1.50".
        var gemSize = gemOnCurve.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);

        // This is the symmetric form with a single size. The block below may replace it with an X
        // x Y form before the count, distance, setting and alignment clauses are appended.
        var result = $"Gems on curve, {gemCompound} {shape} of {gemSize}mm";

        // Some gems are not symmetric on X and Y. ex: Emerald shape 5mm x 3mm
        if (!gemOnCurve.Gems.IsSymmetric)
        {
            // The second size is used only when the gem is not symmetric and GemSizeY is positive.
            // For an emerald of 5 x 3 the text becomes "of 5.00 x 3.00mm". An asymmetric gem whose
            // Y size is 0 keeps the single-size text.
            if (gemOnCurve.Gems.GemSizeY > 0)
            {
                var gemSize_Y = gemOnCurve.Gems.GemSizeY.ToString("F2", CultureInfo.InvariantCulture);
                result = $"Gems on curve, {gemCompound} {shape} of {gemSize} x {gemSize_Y}mm";
            }
        }

        // Check how many gems and their distance.
        if (gemOnCurve.Gems.InfoNumOfGems > 0) result += $", {gemOnCurve.Gems.InfoNumOfGems} gems";
        // The gem count is added only when InfoNumOfGems is positive, but the distance clause is
        // always appended, even when the distance is 0 ("0.00mm").
        var gemsDistance = gemOnCurve.Gems.Distance.ToString("F2", CultureInfo.InvariantCulture);
        result += $", distance between gems {gemsDistance}mm";

        // Check if having prongs or maybe them away.
        if (gemOnCurve.Prongs.ProngEnabled)
        {
            // Individual prongs is the default label, and only ProngType.Shared changes it, so any
            // other prong type is described as individual.
            var prongstype = "individual prongs";
            if (gemOnCurve.Prongs.ProngType == GemByCurve.ProngType.Shared) prongstype = "shared prongs";

            var diameter = gemOnCurve.Prongs.Diameter.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with {prongstype} of {diameter}mm diameter";
        }
        else
        {
            // When prongs are disabled no prong diameter is printed, and the gems are described as
            // channel set.
            result += ", with a channel setting";
        }

        // Alignments
        switch (gemOnCurve.Gems.AlignmentVertical)
        {
            // Only OnTop and OnGirdle add an alignment clause; any other vertical alignment leaves
            // the text ending after the setting clause.
            case GemByCurve.AlignmentVertical.OnTop:
                result += ", aligned on top";
                break;
            case GemByCurve.AlignmentVertical.OnGirdle:
                result += ", aligned on girdle";
                break;
        }

        return result;
    }
    #endregion

    #region Single Gems

    /// <summary>
    /// Describes one gem as "Shape, size - Compound", with one size or two depending on the shape.
    /// </summary>
    public static string GetNiceGemInfoInMM(Gem gem)
    {
        var sizes = string.Empty;

        var sizeX = gem.SizeX.ToString("F2", CultureInfo.InvariantCulture);
        var sizeY = gem.SizeY.ToString("F2", CultureInfo.InvariantCulture);

        // Round, Princess, Cushion and Asscher show only SizeX; the other listed shapes show "X x
        // Y". A shape in neither group throws, so this switch and GetNiceShapeName must both be
        // extended when a shape is added.
        switch (gem.Shape)
        {
            case GemShape.Round:
            case GemShape.Princess:
            case GemShape.Cushion:
                sizes = $"{sizeX} mm";
                break;
            case GemShape.Emerald:
            case GemShape.Pear:
            case GemShape.Oval:
            case GemShape.Marquise:
                sizes = $"{sizeX} x {sizeY} mm";
                break;
            case GemShape.Asscher:
                sizes = $"{sizeX} mm";
                break;
            case GemShape.Radiant:
            case GemShape.Heart:
            case GemShape.Triangle:
            case GemShape.Trillion:
            case GemShape.Coffin:
            case GemShape.Baguette:
            case GemShape.BaguetteTapered:
            case GemShape.Calf:
                sizes = $"{sizeX} x {sizeY} mm";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The label, size and compound are joined with ", " and " - ". A 7 x 5 oval sapphire
        // becomes "Oval, 7.00 x 5.00 mm - Sapphire".
        var result = $"{GetNiceShapeName(gem.Shape)}, " +
                     $"{sizes}" +
                     $" - " +
                     $"{GetNiceGemCompound(gem.Compound)}";

        return result;
    }

    #endregion


    #region Multi Gems

    /// <summary>
    /// Gets nice info for a gems array
    /// </summary>
    /// <param name="gems"></param>
    /// <returns></returns>
    public static string GetNiceGemInfoInMM(Gem[] gems)
    {
        // A null or empty array yields an empty string instead of throwing, so callers can pass an
        // unset array.
        if (gems == null || gems.Length == 0)
            return string.Empty;

        // Gems are grouped by shape, compound and both sizes rounded to two decimals. The
        // anonymous-type key compares by value, so sizes that round alike, such as 1.501 and 1.499
        // (both 1.50), fall into one group. GroupBy keeps groups in the order of each key's first
        // appearance.
        var groupedGems = gems
            .GroupBy(g => new { 
                Shape = g.Shape, 
                Compound = g.Compound, 
                SizeX = Math.Round(g.SizeX, 2), 
                SizeY = Math.Round(g.SizeY, 2) 
            })
            .Select(group =>
            {
                // The group's text uses the first gem's unrounded sizes formatted with F2, so the
                // printed size matches the rounded key to two decimals.
                var firstGem = group.First();
                var count = group.Count();
                // Select is deferred, so an exception from GetNiceShapeName or GetNiceGemCompound
                // is raised when string.Join below enumerates the groups, not at this line.
                var shapeName = GetNiceShapeName(firstGem.Shape);
                var compound = GetNiceGemCompound(firstGem.Compound);
                
                // Unlike the single-gem overload, the shape switch below has a catch-all arm. Any
                // shape other than the four single-size ones prints as "X x Y" instead of
                // throwing, although GetNiceShapeName above can still throw first.
                var sizeX = firstGem.SizeX.ToString("F2", CultureInfo.InvariantCulture);
                var sizeY = firstGem.SizeY.ToString("F2", CultureInfo.InvariantCulture);
                
                // Format sizes based on shape
                var sizes = firstGem.Shape switch
                {
                    GemShape.Round or GemShape.Princess or GemShape.Cushion or GemShape.Asscher => $"{sizeX} mm",
                    _ => $"{sizeX} x {sizeY} mm"
                };
                
                // Three round diamonds of 1.5 mm plus one 7 x 5 oval give "3 Diamond Round gems of
                // 1.50 mm, 1 Diamond Oval gem of 7.00 x 5.00 mm" after the join below.
                if (count > 1)
                    return $"{count} {compound} {shapeName} gems of {sizes}";
                
                return $"1 {compound} {shapeName} gem of {sizes}";
            });

        // The group clauses are joined with ", " and nothing is added at the end.
        return string.Join(", ", groupedGems);
    }

    /// <summary>
    /// Gets nice info for a gems array
    /// </summary>
    /// <param name="gems"></param>
    /// <returns></returns>
    public static string GetNiceGemInfoInMMWithCarats(Gem[] gems)
    {
        // Same grouping and size text as GetNiceGemInfoInMM(Gem[]), with per-gem and total carat
        // weight added to each group.
        if (gems == null || gems.Length == 0)
            return string.Empty;

        // The key ignores carat, so gems of equal shape, compound and rounded size share a group
        // even if their carat values differ.
        var groupedGems = gems
            .GroupBy(g => new 
            { 
                Shape = g.Shape, 
                Compound = g.Compound, 
                SizeX = Math.Round(g.SizeX, 2), 
                SizeY = Math.Round(g.SizeY, 2) 
            })
            .Select(group =>
            {
                var firstGem = group.First();
                var count = group.Count();
                var shapeName = GetNiceShapeName(firstGem.Shape);
                var compound = GetNiceGemCompound(firstGem.Compound);
                
                var sizeX = firstGem.SizeX.ToString("F2", CultureInfo.InvariantCulture);
                var sizeY = firstGem.SizeY.ToString("F2", CultureInfo.InvariantCulture);
                
                // Format sizes based on shape
                var sizes = firstGem.Shape switch
                {
                    GemShape.Round or GemShape.Princess or GemShape.Cushion or GemShape.Asscher => $"{sizeX} mm",
                    _ => $"{sizeX} x {sizeY} mm"
                };
                
                // Calculate carat info
                var carats = firstGem.SizeX <= 1 ? "F3" : "F2";
                // The carat format depends on the first gem's size: three decimals when SizeX is
                // at most 1 mm, otherwise two. A 0.9 mm stone of 0.004 ct prints "0.004" instead
                // of "0.00".
                var carat = firstGem.Carat.ToString(carats, CultureInfo.InvariantCulture);
                // The total sums every gem's own carat, while the "each" figure comes from the
                // first gem only. The total therefore stays correct even when gems in a group
                // differ in carat.
                var totalCarat = group.Sum(g => g.Carat).ToString(carats, CultureInfo.InvariantCulture);
                
                // Five 1.1 mm round diamonds of 0.01 ct each give "5 Diamond Round gems of 1.10
                // mm, 0.01ct each (0.05ct total)".
                if (count > 1)
                    return $"{count} {compound} {shapeName} gems of {sizes}, {carat}ct each ({totalCarat}ct total)";
                
                return $"1 {compound} {shapeName} gem of {sizes}, {carat}ct";
            });

        return string.Join(", ", groupedGems);
    }
    #endregion



    /// <summary>
    /// Get the nice shape name
    /// </summary>
    /// <param name="gemshape"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static string GetNiceShapeName(GemShape gemshape)
    {
        // Returns a capitalised label for each listed shape, with "Baguette Tapered" as the only
        // two-word label. An unlisted shape throws with the parameter name and value attached.
        // Martini and HiddenHalo catch that exception to fall back to the enum name.
        switch (gemshape)
        {
            case GemShape.Cushion:
                return "Cushion";
            case GemShape.Round:
                return "Round";
            case GemShape.Oval:
                return "Oval";
            case GemShape.Pear:
                return "Pear";
            case GemShape.Emerald:
                return "Emerald";
            case GemShape.Asscher:
                return "Asscher";
            case GemShape.Radiant:
                return "Radiant";
            case GemShape.Marquise:
                return "Marquise";
            case GemShape.Heart:
                return "Heart";
            case GemShape.Princess:
                return "Princess";
            case GemShape.Trillion:
                return "Trillion";
            case GemShape.Triangle:
                return "Triangle";
            case GemShape.Calf:
                return "Calf";
            case GemShape.Baguette:
                return "Baguette";
            case GemShape.BaguetteTapered:
                return "Baguette Tapered";
            case GemShape.Coffin:
                return "Coffin";
            default:
                throw new ArgumentOutOfRangeException(nameof(gemshape), gemshape, null);
        }
    }
    
    
    
    /// <summary>
    /// Get text info for Gem List
    /// </summary>
    /// <param name="gemList"></param>
    /// <returns></returns>
    public static string GetSemantics(GemsList gemList)
    {
        // A null list, or a list whose GetList returns null, gives an empty string. GetList is
        // called again below, so both calls must return the same array.
        if (gemList == null) return string.Empty;
        if (gemList.GetList() == null) return string.Empty;
        
        var gems = gemList.GetList();
        
        // An empty array also gives an empty string, so the result is never null.
        if (gems.Length == 0) return string.Empty;

        var result = string.Empty;

        foreach (var gemsListItem in gems)
        {
            var quantity = gemsListItem.Quantity;

            // The lower-cased enum name is only an initial value; every listed shape overwrites
            // it, and any other shape throws in the default arm.
            var shape = gemsListItem.Shape.ToString().ToLower();
            switch (gemsListItem.Shape)
            {
                case GemShape.Cushion:
                    shape = "Cushion";
                    break;
                case GemShape.Round:
                    shape = "Round";
                    break;
                case GemShape.Oval:
                    shape = "Oval";
                    break;
                case GemShape.Pear:
                    shape = "Pear";
                    break;
                case GemShape.Emerald:
                    shape = "Emerald";
                    break;
                case GemShape.Asscher:
                    shape = "Asscher";
                    break;
                case GemShape.Radiant:
                    shape = "Radiant";
                    break;
                case GemShape.Marquise:
                    shape = "Marquise";
                    break;
                case GemShape.Heart:
                    shape = "Heart";
                    break;
                case GemShape.Princess:
                    shape = "Princess";
                    break;
                case GemShape.Trillion:
                    shape = "Trillion";
                    break;
                case GemShape.Triangle:
                    shape = "Triangle";
                    break;
                case GemShape.Calf:
                    shape = "Calf";
                    break;
                case GemShape.Baguette:
                    shape = "Baguette";
                    break;
                case GemShape.BaguetteTapered:
                    shape = "Baguette Tapered";
                    break;
                case GemShape.Coffin:
                    shape = "Coffin";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The compound label can be empty for InLineProng, which leaves a blank between "A"
            // and "gem" in the sentence.
            var compound = GetNiceGemCompound(gemsListItem.Compound);

            var sizeX = gemsListItem.SizeX.ToString("F2", CultureInfo.InvariantCulture);
            var sizeY = gemsListItem.SizeY.ToString("F2", CultureInfo.InvariantCulture);
            var sizeZ = gemsListItem.SizeZ.ToString("F2", CultureInfo.InvariantCulture);
            // All three dimensions are printed. The trailing ", " is part of the size text, so the
            // sentence reads "The sizes are 1.00 mm x 1.00 mm x 0.60 mm, ..." before the carat
            // clause.
            var formatedSize = $"{sizeX} mm x {sizeY} mm x {sizeZ} mm, ";

            var gemCarat = gemsListItem.Carats.ToString("F2", CultureInfo.InvariantCulture);
            // Carat precision follows the same size rule as the multi-gem text: SizeX of 1 mm or
            // less switches from two to three decimals, so 0.004 ct shows as "0.004".
            if (gemsListItem.SizeX <= 1) gemCarat = gemsListItem.Carats.ToString("F3", CultureInfo.InvariantCulture);

            // A quantity above 1 gives a plural sentence with "carats each one". A quantity of 1,
            // 0 or a negative value gives the singular "A ... gem" sentence.
            if (quantity > 1)
            {
                result += $"{quantity} {compound} gems with a {shape} shape. The sizes are {formatedSize} and {gemCarat}carats each one.";
            }
            else
            {
                result += $"A {compound} gem with a {shape} shape. The sizes are {formatedSize} and the carats {gemCarat}ct.";
            }
        }

        return result;
    }

    /// <summary>
    /// Get the semantics for the cathedral
    /// </summary>
    /// <param name="cathedral"></param>
    /// <returns></returns>
    public static string GetSemantics(Cathedral cathedral)
    {
        // The profile clause is added only when the shank profile has a non-empty Semantic;
        // otherwise semantic3 stays "".
        var semantic3 = "";
        if (!string.IsNullOrEmpty(cathedral.Shank.Profile.Semantic))
            semantic3 = "with a " + cathedral.Shank.Profile.Semantic + " profile ";

        // The ring diameter uses ToString with the invariant culture but no fixed decimals, so
        // 17.3 prints as "17.3", not "17.30".
        var result = $"Cathedral Shank with {cathedral.FingerSize.RegionId} size {cathedral.FingerSize.Size} with a ring diameter of {cathedral.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm {semantic3} ";


        // The gem clause needs Gems.Enable; when it is disabled the text says "No gems, " and the
        // bridge clause still follows.
        if (cathedral.Gems.Enable)
        {
            // Setting labels: "NONE" stays "Channel", "SHARED" becomes "Channel Pave", "SCALLOPED"
            // becomes "Scalloped - French". Any other value is lower-cased, so "FLUSH" prints
            // "flush". The comparisons are case-sensitive.
            var typeProng = "Channel";
            if (cathedral.Gems.TypeProng != "NONE") typeProng = cathedral.Gems.TypeProng.ToLower();
            if (cathedral.Gems.TypeProng == "SHARED") typeProng = "Channel Pave";
            if (cathedral.Gems.TypeProng == "SCALLOPED") typeProng = "Scalloped - French";


            result += "with gems shape " +
                      cathedral.Gems.GemShape.ToLower() +
                      " - gems size " +
                      cathedral.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture) +
                      "mm, with a setting type " + typeProng +
                      ", ";
        }
        else
        {
            result += "No gems, ";
        }

        // The bridge clause is always appended last, with or without gems.
        if (cathedral.Shank.BridgeEnable)
            result += " with bridge";
        else
            result += " with no bridge";

        return result;
    }

    /// <summary>
    /// Get the semantics for the advanced cathedral shank
    /// </summary>
    public static string GetSemantics(AdvancedCathedralShank shank)
    {
        // The profile is taken from the first station only. Null or empty Stations leave it null,
        // and the profile clause is then omitted.
        var sampleProfile = shank.Stations != null && shank.Stations.Count > 0
            ? shank.Stations[0].Profile
            : null;
        // Like Cathedral, the clause is added only when that profile has a non-empty Semantic.
        var semantic3 = sampleProfile != null && !string.IsNullOrEmpty(sampleProfile.Semantic)
            ? "with a " + sampleProfile.Semantic + " profile "
            : "";

        var result = $"Advanced Cathedral Shank with {shank.FingerSize.RegionId} size {shank.FingerSize.Size} " +
                     $"with a ring diameter of {shank.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm {semantic3}";
        // The station count falls back to 0 when Stations is null, so the text always states how
        // many stations there are.
        result += $"with {shank.Stations?.Count ?? 0} profile stations, ";

        // Unlike Cathedral, a null Gems object is tolerated here and treated as disabled.
        if (shank.Gems != null && shank.Gems.Enable)
        {
            var typeProng = "Channel";
            // A null TypeProng is replaced with an empty string before ToLower, so it prints as an
            // empty setting label instead of throwing. Other mappings match Cathedral.
            if (shank.Gems.TypeProng != "NONE") typeProng = (shank.Gems.TypeProng ?? string.Empty).ToLower();
            if (shank.Gems.TypeProng == "SHARED") typeProng = "Channel Pave";
            if (shank.Gems.TypeProng == "SCALLOPED") typeProng = "Scalloped - French";

            result += "with gems shape " +
                      (shank.Gems.GemShape ?? string.Empty).ToLower() +
                      " - gems size " +
                      shank.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture) +
                      "mm, with a setting type " + typeProng +
                      ", ";
            // With GemGradient the start and end sizes are added after the base GemSize. With 1.2
            // and 2.0 the text reads "gem size graded from 1.20mm to 2.00mm, ".
            if (shank.GemGradient)
                result += $"gem size graded from {shank.GemSizeStart.ToString("F2", CultureInfo.InvariantCulture)}mm " +
                          $"to {shank.GemSizeEnd.ToString("F2", CultureInfo.InvariantCulture)}mm, ";
        }
        else
        {
            result += "No gems, ";
        }

        // The bridge clause is appended whether or not gems are enabled.
        result += shank.BridgeEnable ? " with bridge" : " with no bridge";

        return result;
    }

    /// <summary>
    /// Get the semantics for the classic thing.
    /// </summary>
    /// <param name="classic"></param>
    /// <returns></returns>
    public static string GetSemantics(Classic classic)
    {
        // The diameter is printed without fixed decimals, as in the other shank methods that build
        // this text inline rather than through RingSizeText.
        var result = $"Classic Shank with {classic.FingerSize.RegionId} size {classic.FingerSize.Size} with a ring diameter of {classic.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm";

        var topProfileName = classic.TopProfile.Profile.Semantic;
        var topWidth = classic.TopProfile.Width.ToString("F2", CultureInfo.InvariantCulture);
        var topHeight = classic.TopProfile.Height.ToString("F2", CultureInfo.InvariantCulture);

        // The type defaults to "solid". "COMFORT" or "THICKNESS" (exact, case-sensitive) replace
        // it with the matching value in mm; any other Type stays solid.
        var topProfileType = "solid";
        if (classic.TopProfile.Type == "COMFORT")
        {
            var comfort = classic.TopProfile.Comfort.ToString("F2", CultureInfo.InvariantCulture);
            topProfileType = "comfort of " + comfort + "mm";
        }

        if (classic.TopProfile.Type == "THICKNESS")
        {
            var thickness = classic.TopProfile.Thickness.ToString("F2", CultureInfo.InvariantCulture);
            topProfileType = "thickness of " + thickness + "mm";
        }

        result += $", with a top {topProfileName} profile, width of {topWidth}mm, height of {topHeight}mm and a type of {topProfileType}";

        // The bottom, mid and external profiles each add a clause only when enabled. The top
        // profile is always described, and its Profile must be set.
        if (classic.BottomProfile.Enable)
        {
            var bottomProfileName = classic.BottomProfile.Profile.Semantic;
            var bottomWidth = classic.BottomProfile.Width.ToString("F2", CultureInfo.InvariantCulture);
            var bottomHeight = classic.BottomProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with a bottom {bottomProfileName} profile, width of {bottomWidth}mm and height of {bottomHeight}mm";
        }

        if (classic.MidProfile.Enable)
        {
            var midProfileName = classic.MidProfile.Profile.Semantic;
            var midWidth = classic.MidProfile.Width.ToString("F2", CultureInfo.InvariantCulture);
            var midHeight = classic.MidProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with a mid {midProfileName} profile, width of {midWidth}mm and height of {midHeight}mm";
        }

        if (classic.ExternalProfile.Enable)
        {
            var externalProfileName = classic.ExternalProfile.Profile.Semantic;
            result += $", with an external {externalProfileName} profile";
        }

        // Gems
        if (classic.Gems.Enable)
        {
            // Only "ROUND" gives "round"; every other GemShape value, including null, is described
            // as "princess".
            var gemShape = classic.Gems.GemShape == "ROUND" ? "round" : "princess";
            var gemSize = classic.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);
            var gemAngle = classic.Gems.Angle.ToString("F2", CultureInfo.InvariantCulture);
            // IsByCount chooses between a fixed number of gems and a coverage angle in degrees;
            // only the chosen figure is printed.
            result += classic.Gems.IsByCount
                ? $", with {classic.Gems.Count} gems of shape {gemShape} and size {gemSize}mm"
                : $", with gems shape {gemShape}, size {gemSize}mm and covering and angle of {gemAngle} degrees";

            // Each known TypeProng adds one setting clause. A value matching none of the four adds
            // nothing. SettingText below does the same mapping case-insensitively.
            if (classic.Gems.TypeProng == "NONE") result += ", with a channel setting";
            if (classic.Gems.TypeProng == "SHARED") result += ", with a channel pave setting";
            if (classic.Gems.TypeProng == "SCALLOPED") result += ", with a scalloped - french setting";
            if (classic.Gems.TypeProng == "FLUSH") result += ", with a flush setting";
            // A bright cut is mentioned only when its width is positive.
            if (classic.Gems.BrightCut > 0)
                result += ", with a bright cut of " + classic.Gems.BrightCut.ToString("F2", CultureInfo.InvariantCulture) + "mm";
        }

        // Advanced
        if (classic.Advanced.OpeningType == "CUT")
        {
            // Opening types are matched exactly: "CUT" prints the cut length and "STRANGLE" the
            // pinch opening. Any other value adds nothing. OpeningText below does the same
            // case-insensitively and treats null as "NONE".
            var cutLength = classic.Advanced.CutLength.ToString("F2", CultureInfo.InvariantCulture);
            result += ", opening type cutting of " + cutLength + "mm";
        }

        if (classic.Advanced.OpeningType == "STRANGLE")
        {
            var strangle = classic.Advanced.StrangleOpening.ToString("F2", CultureInfo.InvariantCulture);
            result += ", opening type pinch of " + strangle + "mm";
        }

        return result;
    }

    // ---- Ring-shank semantics helpers ------------------------------------
    private static string Mm(double v) => v.ToString("F2", CultureInfo.InvariantCulture) + "mm";

    /// <summary>
    /// Like Mm above, which formats a length as two decimals plus "mm" (2.5 becomes "2.50mm"), this
    /// helper produces the opening clause of a shank description. A null FingerSize returns only
    /// the kind label, so callers need not check it first. The diameter keeps full precision here.
    /// </summary>
    private static string RingSizeText(string kind, FingerSize size) =>
        size != null
            ? $"{kind} with {size.RegionId} size {size.Size} with a ring diameter of {size.Diameter.ToString(CultureInfo.InvariantCulture)}mm"
            : kind;

    /// <summary>
    /// Prefers the profile's Semantic text. A blank or whitespace Semantic falls back to the
    /// profile's Name. A null profile, or a null Name, gives "default".
    /// </summary>
    private static string ProfileName(Asset profile) =>
        !string.IsNullOrWhiteSpace(profile?.Semantic) ? profile.Semantic : (profile?.Name ?? "default");

    // Profile text; comfort is used for the comfort type, thickness for the thickness type.
    private static string ProfileText(string position, Asset profile, double width, double height,
        string type, double comfort, double thickness = 0d)
    {
        // Type matching is case-insensitive. "comfort" and "COMFORT" both print the comfort value,
        // and any other type, including null, stays "solid". Twisted and anniversary callers pass
        // 0 for thickness, so a THICKNESS type there prints "thickness of 0.00mm".
        var t = "solid";
        if (string.Equals(type, "COMFORT", System.StringComparison.OrdinalIgnoreCase)) t = "comfort of " + Mm(comfort);
        if (string.Equals(type, "THICKNESS", System.StringComparison.OrdinalIgnoreCase)) t = "thickness of " + Mm(thickness);
        // Produces a clause that starts with ", ", so callers append it directly after the
        // ring-size text or an earlier clause.
        return $", with a {position} {ProfileName(profile)} profile, width of {Mm(width)}, height of {Mm(height)} and a type of {t}";
    }

    /// <summary>
    /// Null is treated as "NONE" and the type is upper-cased, so "cut" and "CUT" both match. Types
    /// other than CUT and STRANGLE return an empty string, so appending the result is always
    /// harmless.
    /// </summary>
    private static string OpeningText(string openingType, double cutLength, double strangleOpening)
    {
        var t = (openingType ?? "NONE").ToUpperInvariant();
        if (t == "CUT") return ", opening type cutting of " + Mm(cutLength);
        if (t == "STRANGLE") return ", opening type pinch of " + Mm(strangleOpening);
        return string.Empty;
    }

    /// <summary>
    /// A null or empty mode reads as "auto". Underscores become spaces and the text is lower-cased,
    /// so "BY_SPACING" prints "by spacing".
    /// </summary>
    private static string LayoutText(string layoutMode) =>
        (string.IsNullOrEmpty(layoutMode) ? "AUTO" : layoutMode).Replace("_", " ").ToLowerInvariant();

    /// <summary>
    /// Case-insensitive version of the setting mapping in GetSemantics(Classic). Null becomes empty
    /// and falls to the default arm, which returns an empty string, as does any unknown value.
    /// </summary>
    private static string SettingText(string typeProng)
    {
        switch ((typeProng ?? string.Empty).ToUpperInvariant())
        {
            case "NONE": return ", with a channel setting";
            case "SHARED": return ", with a channel pave setting";
            case "SCALLOPED": return ", with a scalloped - french setting";
            case "FLUSH": return ", with a flush setting";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// Returns an empty string when gems are missing or the enabled flag is false, so callers can
    /// append it unconditionally. A null GemShape is described as "round".
    /// </summary>
    private static string ClassicGemsText(ClassicGems gems, bool enabled)
    {
        if (gems == null || !enabled) return string.Empty;
        var shape = (gems.GemShape ?? "ROUND").ToLowerInvariant();
        var text = ", with " + shape + " gems of " + Mm(gems.GemSize);
        text += SettingText(gems.TypeProng);
        if (gems.BrightCut > 0) text += ", with a bright cut of " + Mm(gems.BrightCut);
        return text;
    }

    public static string GetSemantics(Bypass bypass)
    {
        var shank = bypass.Shank;
        // RingSizeText tolerates a null FingerSize, and the null checks below let a partly filled
        // bypass model still produce text.
        var result = RingSizeText("Bypass Shank", bypass.FingerSize);
        if (shank != null)
        {
            // Describes the profile and the top and bottom cross-sections, then the crossing arms,
            // each size through Mm. ArmAngle is printed as plain degrees without "mm".
            result += $", with a {ProfileName(shank.Profile)} profile, {Mm(shank.TopWidth)} x {Mm(shank.TopHeight)} at the top and {Mm(shank.BottomWidth)} x {Mm(shank.BottomHeight)} at the bottom";
            result += $", the two arms crossing {Mm(shank.CapDistance)} apart at {shank.ArmAngle.ToString("F2", CultureInfo.InvariantCulture)} degrees, arms {Mm(shank.ArmWidth)} wide and {Mm(shank.ArmHeight)} high";
            // The bridge clause appears only when BridgeEnable is set on a non-null shank.
            if (shank.BridgeEnable)
                result += $", with a bridge {Mm(shank.BridgeWidth)} wide and {Mm(shank.BridgeThickness)} thick";
        }

        var gems = bypass.Gems;
        if (gems != null && gems.Enable)
        {
            var shape = (gems.GemShape ?? "ROUND").ToLowerInvariant();
            // With GemGradient the text gives the start and end sizes; otherwise the single
            // GemSize. The coverage angle, setting and optional bright cut follow in both cases.
            result += gems.GemGradient
                ? $", with {shape} gems graduated from {Mm(gems.GemSizeStart)} to {Mm(gems.GemSizeEnd)} along the arms"
                : $", with {shape} gems of {Mm(gems.GemSize)} along the arms";
            result += " over " + gems.Angle.ToString("F2", CultureInfo.InvariantCulture) + " degrees";
            result += SettingText(gems.TypeProng);
            if (gems.BrightCut > 0) result += ", with a bright cut of " + Mm(gems.BrightCut);
        }

        return result;
    }

    public static string GetSemantics(Graduated graduated)
    {
        var shank = graduated.Shank;
        var result = RingSizeText("Graduated Shank", graduated.FingerSize);
        // The top profile is described whenever it exists; the bottom one also needs its Enable
        // flag. Both go through ProfileText with their own comfort and thickness values.
        if (shank?.TopProfile != null)
            result += ProfileText("top", shank.TopProfile.Profile, shank.TopProfile.Width, shank.TopProfile.Height,
                shank.TopProfile.Type, shank.TopProfile.Comfort, shank.TopProfile.Thickness);
        if (shank?.BottomProfile != null && shank.BottomProfile.Enable)
            result += ProfileText("bottom", shank.BottomProfile.Profile, shank.BottomProfile.Width, shank.BottomProfile.Height,
                shank.BottomProfile.Type, shank.BottomProfile.Comfort, shank.BottomProfile.Thickness);
        if (shank != null && shank.BridgeEnable)
            result += $", with a bridge of {Mm(shank.BridgeWidth)} wide and {Mm(shank.BridgeThickness)} thick";

        var gems = graduated.Gems;
        if (gems != null && gems.Enable)
        {
            var shape = (gems.GemShape ?? "ROUND").ToLowerInvariant();
            // NumberOfStones is described as per side. Sizes run from SizeStart down to SizeEnd,
            // and the centre stone size is the opening the side gems leave around it.
            result += $", with {gems.NumberOfStones} {shape} gems per side graduated from {Mm(gems.SizeStart)} down to {Mm(gems.SizeEnd)}, {Mm(gems.Distance)} apart, opening for a {Mm(gems.CenterStoneSize)} centre stone";
            // With prongs enabled only "SCALLOPED" is named specially and everything else reads as
            // a prong setting. Without prongs the general SettingText mapping applies.
            if (gems.ProngsEnable)
                result += gems.TypeProng == "SCALLOPED" ? ", with a scalloped - french setting" : ", with a prong setting";
            else
                result += SettingText(gems.TypeProng);
            if (gems.UnderBezelEnable) result += ", with under bezels";
            // The drill clause is skipped for null, empty or "NONE" in any casing; other values
            // are lower-cased after "drilled".
            if (!string.Equals(gems.DrillType, "NONE", System.StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(gems.DrillType))
                result += ", drilled " + gems.DrillType.ToLowerInvariant();
            if (gems.BrightCut > 0) result += ", with a bright cut of " + Mm(gems.BrightCut);
        }

        return result;
    }

    public static string GetSemantics(TwoRowsShank twoRows)
    {
        var classic = twoRows.Classic;
        // The top profile comes from the nested Classic settings, while the rows of stones come
        // from Rail.
        var result = RingSizeText("Two Rows Shank", twoRows.FingerSize);
        if (classic?.TopProfile != null)
            result += ProfileText("top", classic.TopProfile.Profile, classic.TopProfile.Width, classic.TopProfile.Height,
                classic.TopProfile.Type, classic.TopProfile.Comfort, classic.TopProfile.Thickness);

        var rail = twoRows.Rail;
        if (rail != null)
        {
            // Describes row spacing, the layout mode through LayoutText, and the covered angle in
            // degrees. The rail mode is added only when it is non-empty.
            result += $", with two rows of stones {Mm(rail.RowSpacing)} apart laid out by {LayoutText(rail.LayoutMode)} covering {rail.TopAngle.ToString("F2", CultureInfo.InvariantCulture)} degrees";
            if (!string.IsNullOrEmpty(rail.RailMode)) result += ", rail mode " + rail.RailMode.ToLowerInvariant();
        }

        // ClassicGemsText is empty when GemsEnabled is false. The bead clause below uses the same
        // flag, so beads are described only together with gems.
        result += ClassicGemsText(twoRows.Gems, twoRows.GemsEnabled);
        if (twoRows.GemsEnabled && twoRows.Prong != null && twoRows.Prong.ExternalDiameter > 0)
            result += ", beads of " + Mm(twoRows.Prong.ExternalDiameter);
        if (twoRows.CuttersEnabled) result += ", with gem cutters";
        // The opening clause comes from Classic.Advanced and adds nothing for types other than CUT
        // and STRANGLE.
        if (classic?.Advanced != null)
            result += OpeningText(classic.Advanced.OpeningType, classic.Advanced.CutLength, classic.Advanced.StrangleOpening);
        return result;
    }

    public static string GetSemantics(MultiRowShank multiRow)
    {
        var classic = multiRow.Classic;
        var rows = multiRow.Rows;
        // The text calls this shank "Pave Shank". The structure matches the two-row version, with
        // a row count and lateral gem size in place of the rail spacing.
        var result = RingSizeText("Pave Shank", multiRow.FingerSize);
        if (classic?.TopProfile != null)
            result += ProfileText("top", classic.TopProfile.Profile, classic.TopProfile.Width, classic.TopProfile.Height,
                classic.TopProfile.Type, classic.TopProfile.Comfort, classic.TopProfile.Thickness);
        // Rows.Count, Distance, LateralGemSize, layout mode and TopAngle are all required to
        // describe the rows; the clause is skipped only when Rows is null.
        if (rows != null)
            result += $", with {rows.Count} rows of stones {Mm(rows.Distance)} apart, lateral size {Mm(rows.LateralGemSize)}, laid out by {LayoutText(rows.LayoutMode)} covering {rows.TopAngle.ToString("F2", CultureInfo.InvariantCulture)} degrees";
        result += ClassicGemsText(multiRow.Gems, multiRow.GemsEnabled);
        if (multiRow.GemsEnabled && multiRow.Prong != null && multiRow.Prong.ExternalDiameter > 0)
            result += ", beads of " + Mm(multiRow.Prong.ExternalDiameter);
        if (multiRow.CuttersEnabled) result += ", with gem cutters";
        if (classic?.Advanced != null)
            result += OpeningText(classic.Advanced.OpeningType, classic.Advanced.CutLength, classic.Advanced.StrangleOpening);
        return result;
    }

    public static string GetSemantics(SplitShank split)
    {
        var curve = split.Curve;
        var result = RingSizeText("Split Shank", split.FingerSize);
        // SplitStart is printed as a bare two-decimal number "of the ring" without a unit, unlike
        // the lengths printed through Mm.
        if (curve != null)
            result += $", split {Mm(curve.SplitWidth)} wide opening over {Mm(curve.OpeningLength)}, arms {Mm(curve.ArmHeight)} high starting at {curve.SplitStart.ToString("F2", CultureInfo.InvariantCulture)} of the ring";

        var gems = split.Gems;
        if (gems != null && gems.Enable)
        {
            var shape = (gems.Shape ?? "ROUND").ToLowerInvariant();
            // The gem text runs from TopSize at the top to BottomSize down the arms, followed by
            // the spacing. A null Shape reads as "round".
            result += $", with {shape} gems from {Mm(gems.TopSize)} at the top to {Mm(gems.BottomSize)} down the arms, {Mm(gems.Spacing)} apart";
            result += SettingText(gems.TypeProng);
            // Channel shape, V cutters, drill type and bright cut are each optional and are
            // appended in that order when present.
            if (!string.IsNullOrEmpty(gems.ChannelShape)) result += ", " + gems.ChannelShape.ToLowerInvariant() + " channel";
            if (gems.VCutters) result += ", with V cutters";
            if (!string.Equals(gems.DrillType, "NONE", System.StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(gems.DrillType))
                result += ", drilled " + gems.DrillType.ToLowerInvariant();
            if (gems.BrightCut > 0) result += ", with a bright cut of " + Mm(gems.BrightCut);
        }

        return result;
    }

    public static string GetSemantics(TwistedShank twisted)
    {
        var result = RingSizeText("Twisted Shank", twisted.FingerSize);
        // Top and bottom profiles are each described when present, with no Enable check. Thickness
        // is passed as 0, so only solid and comfort types carry a real value.
        if (twisted.TopProfile != null)
            result += ProfileText("top", twisted.TopProfile.Profile, twisted.TopProfile.Width, twisted.TopProfile.Height,
                twisted.TopProfile.Type, twisted.TopProfile.Comfort, 0);
        if (twisted.BottomProfile != null)
            result += ProfileText("bottom", twisted.BottomProfile.Profile, twisted.BottomProfile.Width, twisted.BottomProfile.Height,
                twisted.BottomProfile.Type, twisted.BottomProfile.Comfort, 0);

        var twist = twisted.Twist;
        // A null or disabled twist is described as "a plain band"; otherwise the start and end
        // angles, pitch and depth are given.
        if (twist != null && twist.Enable)
        {
            result += $", with two twisted strands on the sides from {twist.StartAngle.ToString("F2", CultureInfo.InvariantCulture)} to {twist.EndAngle.ToString("F2", CultureInfo.InvariantCulture)} degrees from the top, one groove every {Mm(twist.Pitch)} and {Mm(twist.Depth)} deep";
            // Mirror picks between mirrored sides and the same hand all round. InteriorSmooth adds
            // an extra clause.
            result += twist.Mirror ? ", the sides mirrored" : ", the same hand all round";
            if (twist.InteriorSmooth) result += ", smooth inside";
        }
        else
            result += ", a plain band";

        // The opening clause needs a non-null Opening, and OpeningText handles the type itself.
        if (twisted.Opening != null)
            result += OpeningText(twisted.Opening.OpeningType, twisted.Opening.CutLength, twisted.Opening.StrangleOpening);
        return result;
    }

    public static string GetSemantics(Anniversary anniversary)
    {
        var result = RingSizeText("Anniversary Band", anniversary.FingerSize);
        var stones = anniversary.Stones;
        if (stones != null)
        {
            // Half, and any value not listed, reads as "a half row". The stone-count values are
            // spelled out as numbers of stones.
            var group = stones.Distribution switch
            {
                EternityGemsDistribution.Full => "a full row",
                EternityGemsDistribution.ThreeQuarters => "a three quarters row",
                EternityGemsDistribution.FiveStones => "five",
                EternityGemsDistribution.SevenStones => "seven",
                EternityGemsDistribution.NineStones => "nine",
                _ => "a half row"
            };
            var shape = stones.Shape.ToString().ToLowerInvariant();
            var compound = GetNiceGemCompound(stones.Compound);
            result += $", with {group} of {shape} {compound} bezel set stones along the top";
            // Graduated stones give the centre size and the end size; otherwise a single StoneSize
            // is used for all of them.
            result += stones.IsGraduated
                ? $", graduated from a {Mm(stones.CenterStoneSize)} centre stone down to {Mm(stones.SideStoneSize)} at the ends"
                : ", all of " + Mm(stones.StoneSize);
            result += ", the bezels touching each other and forming the ring under the stones, " + Mm(stones.Elevation) + " above the finger";
            if (stones.Drill) result += ", drilled";
        }

        // The bezel clause names its profile through ProfileName, so a blank Semantic falls back
        // to the profile's Name.
        if (anniversary.Bezels?.Profile != null)
            result += ", with " + ProfileName(anniversary.Bezels.Profile) + " bezels";
        if (anniversary.TopProfile != null)
            result += ProfileText("top", anniversary.TopProfile.Profile, anniversary.TopProfile.Width, anniversary.TopProfile.Height,
                anniversary.TopProfile.Type, anniversary.TopProfile.Comfort, 0);
        if (anniversary.BottomProfile != null)
            result += ProfileText("bottom", anniversary.BottomProfile.Profile, anniversary.BottomProfile.Width, anniversary.BottomProfile.Height,
                anniversary.BottomProfile.Type, anniversary.BottomProfile.Comfort, 0);
        return result;
    }

    public static string GetSemantics(SignetRing signet)
    {
        // FingerSize is used directly here, without RingSizeText, so it must be non-null.
        var result = $"Signet Ring with {signet.FingerSize.RegionId} size {signet.FingerSize.Size} with a ring diameter of {signet.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm";

        var topProfileName = signet.SignetParameters.Profile.Semantic;
        // In Round shape mode the profile's Semantic is replaced with "round". HeightPosition is
        // reported as the top depth.
        if (signet.SignetParameters.ShapeMode == SignetShapeMode.Round) topProfileName = "round";
        var width = signet.SignetParameters.Width.ToString("F2", CultureInfo.InvariantCulture);
        var height = signet.SignetParameters.Height.ToString("F2", CultureInfo.InvariantCulture);
        var top = signet.SignetParameters.HeightPosition.ToString("F2", CultureInfo.InvariantCulture);
        result += $", with a top {topProfileName} profile, width of {width}mm, height of {height}mm and a top depth of {top}mm";

        // The recess clause appears only when Recess is set and reports InnerHeight.
        if (signet.SignetParameters.Recess)
        {
            var recess = signet.SignetParameters.InnerHeight.ToString("F2", CultureInfo.InvariantCulture);
            result += ", with a recess of " + recess + "mm";
        }

        return result;
    }

    /// <summary>
    /// Metal defaults to Metal.Custom, which leaves out the "Made of" clause. numGems defaults to
    /// 0, which leaves out the count and total.
    /// </summary>
    public static string GetSemantics(Eternity eternity, Metal metal = Metal.Custom, int numGems = 0)
    {

        var shape = eternity.Gems.Shape.ToString().ToLower();
        var compound = GetNiceGemCompound(eternity.Gems.Compound);
        var size = eternity.Gems.SizeX.ToString("F2", CultureInfo.InvariantCulture);
        var carat = eternity.Gems.Carat.ToString("F2", CultureInfo.InvariantCulture);

        var distribution = string.Empty;
        // Each distribution gets a capitalised prefix; an unlisted distribution throws before any
        // text is built.
        switch (eternity.Gems.Distribution)
        {
            case EternityGemsDistribution.Full:
                distribution = "Full";
                break;
            case EternityGemsDistribution.Half:
                distribution = "Half";
                break;
            case EternityGemsDistribution.ThreeQuarters:
                distribution = "Three quarters";
                break;
            case EternityGemsDistribution.FiveStones:
                distribution = "Five stones";
                break;
            case EternityGemsDistribution.SevenStones:
                distribution = "Seven stones";
                break;
            case EternityGemsDistribution.NineStones:
                distribution = "Nine stones";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Include gem count and total carat if provided
        var gemsInfo = string.Empty;
        if (numGems > 0)
        {
            // The total assumes every gem weighs the per-gem Carat: 20 gems of 0.05 ct give "20
            // gems, 1.00ct total".
            var totalCarat = (numGems * eternity.Gems.Carat).ToString("F2", CultureInfo.InvariantCulture);
            gemsInfo = $", {numGems} gems, {totalCarat}ct total";
        }

        var result = $"{distribution} Eternity Shank,  with {shape} gems of {compound} with a size of {size}mm ({carat}ct each one){gemsInfo}.";

        // Metal 
        if (metal != Metal.Custom)
        {
            // A concrete metal rebuilds the first sentence with the metal label inserted; the gem
            // text and gemsInfo are the same as in the plain form.
            result = $"{distribution} Eternity Shank, " +
                     $"Made of {GetMetalNice(metal)} " +
                     $"with {shape} gems of {compound} with a size of {size}mm ({carat}ct each one){gemsInfo}.";
        }
        // The ring region, size and full-precision diameter are appended after the first sentence.
        result += $"Ring region is {eternity.FingerSize.RegionId} and size {eternity.FingerSize.Size} with a ring diameter of {eternity.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm";
        // Prongs
        var prongCurve = "curved";
        // Prongs are "curved" unless ProngMode is Straight.
        if (eternity.Prongs.ProngMode == Eternity.EternityProngMode.Straight)
        {
            prongCurve = "straight";
        }


        // Individual prongs read as "single"; any other distribution reads as "shared".
        if (eternity.Prongs.ProngsDistribution == Eternity.EternityProngDistribution.Individual)
        {
            result += $" with single " + prongCurve + " prongs";
        }
        else
        {
            result += $" with shared " + prongCurve + " prongs";
        }
        // Only BezelRailMode.Single reads as "single"; every other mode is described as "double".
        // The bezel shape enum name is lower-cased.
        var railstype = eternity.Bezels.BezelRailMode == Eternity.EternityBezelRailMode.Single ? "single" : "double";
        var shapetype = eternity.Bezels.Shape.ToString().ToLower();
        result += $", with {railstype} {shapetype} rails";

        // Shank - Top and Bottom. It should be the same all around the shank .
        if (eternity.Gems.Distribution != EternityGemsDistribution.Full)
        {
            // Shank profiles are described only when the stones do not go all the way round
            // (distribution other than Full). The profile names come from ProfileType, not from a
            // Semantic text.
            var topProfileName = eternity.Shank.UpperParams.ProfileType;
            var width = eternity.Shank.UpperParams.Width.ToString("F2", CultureInfo.InvariantCulture);
            var height = eternity.Shank.UpperParams.Height.ToString("F2", CultureInfo.InvariantCulture);

            // The upper profile type is always reported as solid; no comfort or thickness value is
            // read here.
            var topProfileType = "solid";

            result += $", with a top {topProfileName} profile, width of {width}mm, height of {height}mm and a type of {topProfileType}";

            var bottomProfileName = eternity.Shank.LowerParams.ProfileType;
            var bottomWidth = eternity.Shank.LowerParams.Width.ToString("F2", CultureInfo.InvariantCulture);
            var bottomHeight = eternity.Shank.LowerParams.Height.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with a bottom {bottomProfileName} profile, width of {bottomWidth}mm and height of {bottomHeight}mm";
        }

        // The description always ends with ". ", including the trailing space.
        result += ". ";

        return result;
    }

    /// <summary>
    /// Get the semantic for a lens- advanced ring
    /// </summary>
    /// <param name="ring"></param>
    /// <returns></returns>
    public static string GetSemantics(RingBySection ring)
    {
        var result = $"Advanced Profile Shank with {ring.FingerSize.RegionId} size {ring.FingerSize.Size} with a ring diameter of {ring.FingerSize.Diameter.ToString(CultureInfo.InvariantCulture)}mm";

        // The curve clause starts with a default value. Each Type test below replaces it, and a
        // Type matching none of them keeps the default.
        var result1 = $"Closed";
        // Type strings are compared exactly: "CLOSE", "OPEN", "BYPASS" and "SHAPE". Only OPEN,
        // BYPASS and SHAPE read extra parameters.
        if (ring.RingCurve.Parameters.Type == "CLOSE")
        {
            result1 = $", with a ring closed curve";
        }

        if (ring.RingCurve.Parameters.Type == "OPEN")
        {
            var opening = ring.RingCurve.Parameters.OpeningLength.ToString("F2", CultureInfo.InvariantCulture);
            result1 = $", with a ring curve opened " + opening + " mm";
        }

        // A bypass curve reports its X and Y offsets, e.g. ", with a ring bypass curve with an
        // offset of 1.00mm in X and 0.50mm in Y".
        if (ring.RingCurve.Parameters.Type == "BYPASS")
        {
            var bypassX = ring.RingCurve.Parameters.BypassOffsetInX.ToString("F2", CultureInfo.InvariantCulture);
            var bypassY = ring.RingCurve.Parameters.BypassOffsetInY.ToString("F2", CultureInfo.InvariantCulture);
            result1 = $", with a ring bypass curve with an offset of {bypassX}mm in X and {bypassY}mm in Y";
        }

        if (ring.RingCurve.Parameters.Type == "SHAPE")
        {
            // Within SHAPE only "ROUND" and "OVAL" change the text. Another ShapeType keeps the
            // default clause.
            if (ring.RingCurve.Parameters.ShapeType == "ROUND")
            {
                var shapeD = ring.RingCurve.Parameters.ShapeDiameter.ToString("F2", CultureInfo.InvariantCulture);
                result1 = $", with a round shape on top of " + shapeD + "mm";
            }

            if (ring.RingCurve.Parameters.ShapeType == "OVAL")
            {
                var shapeW = ring.RingCurve.Parameters.ShapeWidth.ToString("F2", CultureInfo.InvariantCulture);
                var shapeH = ring.RingCurve.Parameters.ShapeHeight.ToString("F2", CultureInfo.InvariantCulture);
                // The oval is printed height first, then width.
                result1 = $", with a oval shape on top of a {shapeH}mm x {shapeW}mm";
            }
        }

        result += result1;

        // SectionProfile must be non-null here; each entry adds its profile name, width and height
        // in array order.
        var numOfProfiles = ring.SectionProfile.Length;
        result += $"The ring is made by {numOfProfiles} profiles";

        if (numOfProfiles > 0)
        {
            for (var i = 0; i < numOfProfiles; i++)
            {
                var profileName = ring.SectionProfile[i].Profile.Semantic;
                var width = ring.SectionProfile[i].Width.ToString("F2", CultureInfo.InvariantCulture);
                var height = ring.SectionProfile[i].Height.ToString("F2", CultureInfo.InvariantCulture);
                result += $", a {profileName} profile, width of {width}mm and height of {height}mm";
            }
        }

        // ARM
        if (ring.RingBySectionGlobal.ArmEnable)
            result += ", with bridge.";
        else
            result += ", with no bridge.";

        return result;
    }

    /// <summary>
    /// Get the semantics for wedding rings
    /// </summary>
    /// <param name="weddingRings"></param>
    /// <returns></returns>
    public static string GetSemantics(WeddingRings weddingRings)
    {
        // The ring region is taken from the first ring only and lower-cased; the second ring's
        // region is not read.
        var result = $"A couple of wedding rings on the ring region " + weddingRings.WeddingRing1.FingerSize.RegionId.ToString().ToLower() + " ";

        var ring1 = weddingRings.WeddingRing1;
        var ring2 = weddingRings.WeddingRing2;

        var metal = GetMetalNice(ring1.Metal);
        var fingerSize = ring1.FingerSize.Size;
        var profile = ring1.Profile.Profile.Semantic;
        var height = ring1.Profile.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = ring1.Profile.Width.ToString("F2", CultureInfo.InvariantCulture);
        result += $"The first ring (size {fingerSize}) is made of {metal} using a {profile} profile with height of {height}mm and width of {width}mm";

        if (ring1.Gems.Enable)
        {
            // Only WeddingRingGemsShape.Round gives "round"; any other shape is described as
            // "princess".
            var shape = ring1.Gems.Shape == WeddingRingGemsShape.Round ? "round" : "princess";
            var size = ring1.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);

            var distribution = string.Empty;

            // Full, Half and Quarter have fixed labels. Custom adds NumberOfGems, and any other
            // value throws before the sentence is finished.
            switch (ring1.Gems.Distribution)
            {
                case WeddingRingGemsDistribution.Full:
                    distribution = "full gem distribution";
                    break;
                case WeddingRingGemsDistribution.Half:
                    distribution = "half gem distribution";
                    break;
                case WeddingRingGemsDistribution.Quarter:
                    distribution = "one quarter gem distribution";
                    break;
                case WeddingRingGemsDistribution.Custom:
                    distribution = $"custom gem distribution with {ring1.Gems.NumberOfGems} gems";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            // The gem clause ends with a period. Without gems the first ring's sentence has no
            // closing punctuation before the second ring's text.
            result += $", with {distribution} of shape {shape}, size {size}mm.";
        }

        // Second Ring

        var metal2 = GetMetalNice(ring2.Metal);
        // The second ring goes through the same steps as the first, reading ring2's own metal,
        // size, profile and gems.
        var fingerSize2 = ring2.FingerSize.Size;
        var profile2 = ring2.Profile.Profile.Semantic;
        var height2 = ring2.Profile.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width2 = ring2.Profile.Width.ToString("F2", CultureInfo.InvariantCulture);
        result += $"The second ring (size {fingerSize2}) is made of {metal2} using a {profile2} profile with height of {height2}mm and width of {width2}mm";

        if (ring2.Gems.Enable)
        {
            var shape = ring2.Gems.Shape == WeddingRingGemsShape.Round ? "round" : "princess";
            var size = ring2.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);

            var distribution = string.Empty;

            switch (ring2.Gems.Distribution)
            {
                case WeddingRingGemsDistribution.Full:
                    distribution = "full gem distribution";
                    break;
                case WeddingRingGemsDistribution.Half:
                    distribution = "half gem distribution";
                    break;
                case WeddingRingGemsDistribution.Quarter:
                    distribution = "one quarter gem distribution";
                    break;
                case WeddingRingGemsDistribution.Custom:
                    distribution = $"custom gem distribution with {ring2.Gems.NumberOfGems} gems";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }


            result += $", with {distribution} of shape {shape}, size {size}mm.";
        }

        return result;
    }

    /// <summary>
    /// Get the semantic for a Gem object
    /// </summary>
    /// <param name="gem"></param>
    /// <returns></returns>
    public static string GetSemantics(Gem gem)
    {
        var result = string.Empty;

        // Repeats the GetNiceShapeName mapping inline. The lower-cased enum name is overwritten by
        // every case, and an unlisted shape throws.
        var shape = gem.Shape.ToString().ToLower();
        switch (gem.Shape)
        {
            case GemShape.Cushion: shape = "Cushion"; break;
            case GemShape.Round: shape = "Round"; break;
            case GemShape.Oval: shape = "Oval"; break;
            case GemShape.Pear: shape = "Pear"; break;
            case GemShape.Emerald: shape = "Emerald"; break;
            case GemShape.Asscher: shape = "Asscher"; break;
            case GemShape.Radiant: shape = "Radiant"; break;
            case GemShape.Marquise: shape = "Marquise"; break;
            case GemShape.Princess: shape = "Princess"; break;
            case GemShape.Heart: shape = "Heart"; break;
            case GemShape.Trillion: shape = "Trillion"; break;
            case GemShape.Triangle: shape = "Triangle"; break;
            case GemShape.Calf: shape = "Calf"; break;
            case GemShape.Baguette: shape = "Baguette"; break;
            case GemShape.BaguetteTapered: shape = "Baguette Tapered"; break;
            case GemShape.Coffin: shape = "Coffin"; break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var compound = GetNiceGemCompound(gem.Compound);

        var sizeX = gem.SizeX.ToString("F2", CultureInfo.InvariantCulture);
        var sizeY = gem.SizeY.ToString("F2", CultureInfo.InvariantCulture);
        var sizeZ = gem.SizeZ.ToString("F2", CultureInfo.InvariantCulture);
        // All three dimensions are printed. The ", " at the end of this text becomes part of the
        // sentence below.
        var formatedSize = $"{sizeX} mm x {sizeY} mm x {sizeZ} mm, ";

        // Unlike the gem-list text, carats always use two decimals here, so a 0.004 ct stone
        // prints "0.00ct".
        result = $"A {compound} gem with a {shape} shape. " +
                 $"The sizes are {formatedSize} and the carats {gem.Carat.ToString("F2", CultureInfo.InvariantCulture)}ct.";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Bezel object
    /// </summary>
    /// <param name="bezel"></param>
    /// <returns></returns>
    public static string GetSemantics(Bezel bezel)
    {
        var result = string.Empty;

        // params
        var height = bezel.Parameters.Height;
        // The base, wall and seat values are read from Parameters; Parameters, AirGaps and Cutters
        // must all be non-null because their Profile is read.
        var baseWidth = bezel.Parameters.BottomWidth;
        var wallAngle = bezel.Parameters.WallAngle;
        var seatWidth = bezel.Parameters.SeatWidth;
        var paramsProfileName = bezel.Parameters.Profile.Semantic;

        var airGapsEnable = bezel.AirGaps.Enable;
        var airGapsProfileName = bezel.AirGaps.Profile.Semantic;

        var cuttersEnable = bezel.Cutters.Enable;
        var cuttersProfileName = bezel.Cutters.Profile.Semantic;

        // The wall angle uses F0, so 12.6 degrees prints as "13", while the lengths keep two
        // decimals.
        result = $"Bezel with a height of {height.ToString("F2", CultureInfo.InvariantCulture)}mm, " +
                 $"a base {baseWidth.ToString("F2", CultureInfo.InvariantCulture)}mm wide, " +
                 $"a wall at {wallAngle.ToString("F0", CultureInfo.InvariantCulture)} degrees and a seat {seatWidth.ToString("F2", CultureInfo.InvariantCulture)}mm wide, " +
                 $"with a profile of {paramsProfileName}";

        // Cutters and air gaps each add either a profile clause or an explicit "no" clause, so the
        // text always states both.
        if (cuttersEnable)
            result += ", with cutters with a profile of " + cuttersProfileName;
        else
            result += ", with no cutters";

        if (airGapsEnable)
            result += ", with airgaps with a profile of " + airGapsProfileName;
        else
            result += ", with no airgaps";

        return result;
    }

    /// <summary>
    /// Get the semantic for a Basket object
    /// </summary>
    /// <param name="basket"></param>
    /// <returns></returns>
    public static string GetSemantics(Basket basket)
    {
        var result = string.Empty;

        // The prong count is printed as an absolute value, so -4 reads as 4.
        var num = Math.Abs(basket.Prong.Number);
        var profile = basket.Prong.Profile?.Semantic;
        // Round mode replaces the profile's Semantic with "Round".
        if (basket.Prong.Mode == BasketProngMode.Round) profile = "Round";

        // Prongs read as "curved" unless StraightProng is set.
        var prongsType = "curved";
        if (basket.Prong.StraightProng) prongsType = "straight";

        var topD = basket.Prong.DiameterTop.ToString("F2", CultureInfo.InvariantCulture);
        var bottomD = basket.Prong.DiameterBottom.ToString("F2", CultureInfo.InvariantCulture);

        // Double prongs add a clause in any mode except On. Triple prongs add one only in Round
        // mode, and V prongs likewise require Round mode.
        result = $"Basket with {num} {prongsType} prongs with a profile of {profile} " +
                 $"and a top diameter of {topD}mm and a bottom diameter of {bottomD}mm";

        // double / triple prongs at every position
        if (basket.Prong.ProngType == BasketProngType.Double && basket.Prong.Mode != BasketProngMode.On)
            result += ", a pair of prongs side by side at every position";
        else if (basket.Prong.ProngType == BasketProngType.Triple && basket.Prong.Mode == BasketProngMode.Round)
            result += ", three prongs at every position (a pair and a thinner one between them)";

        // V prongs wrapping the sharp corners of the stone (round prongs only)
        if (basket.Prong.VProngs && basket.Prong.Mode == BasketProngMode.Round)
            result += ", with V prongs wrapping the sharp corners of the stone";

        // Base rail profile: the Semantic by default, "Round" in Round mode, and "Square" in
        // Square mode or whenever the rail holds gems. The Square test runs last, so a Round rail
        // with gems reads as "Square".
        var baseRailProfile = basket.BaseRail?.Profile?.Semantic;
        if (basket.BaseRail.Mode == BasketProngMode.Round)
            baseRailProfile = "Round";
        if (basket.BaseRail.Mode == BasketProngMode.Square || basket.BaseRail.HasGems)
            baseRailProfile = "Square";

        // The upper rail uses the same Round/Square rule. Its Enable flag decides between the
        // two-rail and the one-rail sentence.
        var rail = basket.UpperRail.Enable;
        var upperRailProfile = basket.UpperRail?.Profile?.Semantic;
        if (basket.UpperRail.Mode == BasketProngMode.Round)
            upperRailProfile = "Round";
        if (basket.UpperRail.Mode == BasketProngMode.Square || basket.UpperRail.HasGems)
            upperRailProfile = "Square";

        if (rail)
            result += ", with two rails with a profile of " + upperRailProfile + " and a base rail with a profile of " + baseRailProfile;
        else
            result += ", with one rail with a profile of " + baseRailProfile;

        return result;
    }

    /// <summary>
    /// Get the semantic for a Martini object
    /// </summary>
    /// <param name="martini"></param>
    /// <returns></returns>
    public static string GetSemantics(Martini martini)
    {
        var result = string.Empty;

        // Round mode replaces the profile's Semantic with "Round". The prong count is fixed at 4
        // in the text, not read from the model.
        var profile = martini.Prong.Profile?.Semantic;
        if (martini.Prong.Mode == BasketProngMode.Round) profile = "Round";

        var topD = martini.Prong.DiameterTop.ToString("F2", CultureInfo.InvariantCulture);
        var bottomD = martini.Prong.DiameterBottom.ToString("F2", CultureInfo.InvariantCulture);
        var height = martini.Prong.Height.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Martini with 4 prongs with a profile of {profile}, " +
                 $"a top diameter of {topD}mm, a bottom diameter of {bottomD}mm and a height of {height}mm";

        // A null or disabled upper rail is reported as "no upper rail".
        if (martini.UpperRail != null && martini.UpperRail.Enable)
        {
            var railProfile = martini.UpperRail.Profile?.Semantic;
            if (martini.UpperRail.Mode == BasketProngMode.Round) railProfile = "Round";
            // DiameterPercentage is printed with no decimals: 82.6 becomes "83%".
            var percentage = martini.UpperRail.DiameterPercentage.ToString("F0", CultureInfo.InvariantCulture);
            result += $", with an upper rail with a profile of {railProfile} at {percentage}% of the gem size";
        }
        else
        {
            result += ", with no upper rail";
        }

        // A null or disabled side bezel is reported as "no side bezels".
        if (martini.SideBezel != null && martini.SideBezel.Enable)
        {
            string shape;
            // An unlisted side gem shape does not fail the description; the exception from
            // GetNiceShapeName is caught, and the lower-cased enum name is used instead.
            try
            {
                shape = GetNiceShapeName(martini.SideBezel.GemShape);
            }
            catch (ArgumentOutOfRangeException)
            {
                shape = martini.SideBezel.GemShape.ToString().ToLower();
            }
            var size = martini.SideBezel.GemSize.ToString("F2", CultureInfo.InvariantCulture);
            var width = martini.SideBezel.Width.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with two side bezels holding {shape} gems of {size}mm with a bezel width of {width}mm";
        }
        else
        {
            result += ", with no side bezels";
        }

        return result;
    }

    /// <summary>
    /// Get the semantic for a Tulip object
    /// </summary>
    /// <param name="tulip"></param>
    /// <returns></returns>
    public static string GetSemantics(Tulip tulip)
    {
        var result = string.Empty;

        // The prong count is printed as an absolute value. Any mode other than Claw is described
        // as "round".
        var num = Math.Abs(tulip.Prong.Number);
        var mode = tulip.Prong.Mode == TulipProngMode.Claw ? "claw" : "round";

        var pipe = tulip.Prong.PipeDiameter.ToString("F2", CultureInfo.InvariantCulture);
        // If the top pipe diameter differs from the base by more than 0.005 mm, both are shown.
        // With 1.00 and 1.20 the text reads "1.00mm at the base and 1.20mm", the final "mm" coming
        // from the sentence template.
        if (Math.Abs(tulip.Prong.PipeDiameterTop - tulip.Prong.PipeDiameter) > 0.005)
            pipe = pipe + "mm at the base and " + tulip.Prong.PipeDiameterTop.ToString("F2", CultureInfo.InvariantCulture);
        var height = tulip.Prong.Height.ToString("F2", CultureInfo.InvariantCulture);
        var depth = tulip.Prong.DepthBulge.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Tulip with {num} {mode} prongs with a pipe diameter of {pipe}mm, a height of {height}mm and a bulge depth of {depth}mm";

        // Placement defaults to both axes; only OnXAxis or OnYAxis narrow it.
        var place = "both axes";
        if (tulip.Ornament.Placement == TulipOrnamentPlacement.OnXAxis) place = "the X axis";
        if (tulip.Ornament.Placement == TulipOrnamentPlacement.OnYAxis) place = "the Y axis";

        // Union ornaments report a diameter and leaf ornaments a length. Every other type reads as
        // "no ornament", and the placement is then not mentioned.
        switch (tulip.Ornament.Type)
        {
            case TulipOrnamentType.Union:
                var diameter = tulip.Ornament.Diameter.ToString("F2", CultureInfo.InvariantCulture);
                result += ", with a union ornament with a diameter of " + diameter + "mm on " + place;
                break;
            case TulipOrnamentType.Leaf:
                var leafLength = tulip.Ornament.Length.ToString("F2", CultureInfo.InvariantCulture);
                result += ", with leaf ornaments with a length of " + leafLength + "mm on " + place;
                break;
            default:
                result += ", with no ornament";
                break;
        }

        return result;
    }

    /// <summary>
    /// Get the semantic for a trellis gemset
    /// </summary>
    /// <param name="trellis"></param>
    /// <returns></returns>
    public static string GetSemantics(TrellisGemset trellis)
    {
        var result = string.Empty;

        var prongs = trellis.Prongs;

        // Any prong mode other than Claw is described as "round". The text always says 4 crossed
        // prongs.
        var mode = prongs.ProngMode == TrellisGemset.TrellisProngMode.Claw ? "claw" : "round";

        var diameter = prongs.ProngsDiameter.ToString("F2", CultureInfo.InvariantCulture);
        // Same rule as Tulip: a top diameter more than 0.005 mm from the base adds a second value,
        // e.g. "1.00mm at the base and 1.10".
        if (Math.Abs(prongs.ProngsDiameterTop - prongs.ProngsDiameter) > 0.005)
            diameter = diameter + "mm at the base and " + prongs.ProngsDiameterTop.ToString("F2", CultureInfo.InvariantCulture);
        // The bottom profile is the lower-cased enum name; the opening angle is in degrees and the
        // cross height in mm.
        var bottomProfile = prongs.BottomProfile.ToString().ToLower();
        var angle = prongs.OpeningAngle.ToString("F2", CultureInfo.InvariantCulture);
        var height = prongs.CrossHeight.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Trellis with 4 crossed {mode} prongs with a diameter of {diameter}mm, " +
                 $"a {bottomProfile} bottom profile, an opening angle of {angle} degrees and a cross height of {height}mm";

        // Round rail mode replaces the rail profile's Semantic with "Round". A null or disabled
        // rail reads as "no upper rail".
        if (trellis.UpperRail != null && trellis.UpperRail.Enable)
        {
            var railProfile = trellis.UpperRail.Profile?.Semantic;
            if (trellis.UpperRail.Mode == TrellisGemset.TrellisRailMode.Round) railProfile = "Round";
            var railD = trellis.UpperRail.Diameter.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with an upper rail with a profile of {railProfile} and a diameter of {railD}mm";
        }
        else
        {
            result += ", with no upper rail";
        }

        if (trellis.Rotate90) result += ", rotated 90 degrees";

        return result;
    }

    /// <summary>
    /// Get the semantic for a hidden halo gemset
    /// </summary>
    /// <param name="halo"></param>
    /// <returns></returns>
    public static string GetSemantics(HiddenHalo halo)
    {
        var result = string.Empty;

        // A null RailShape reads as "circle"; any value is lower-cased.
        var railShape = (halo.RailShape ?? "circle").ToLower();

        var prong = halo.Prong;
        // A null Prong object counts as 0 prongs, which gives the "no centre prongs" sentence
        // instead of a prong description.
        var num = prong == null ? 0 : Math.Abs(prong.Number);
        if (num > 0)
        {
            // Stepped takes priority over straight, which takes priority over curved, so a prong
            // flagged both stepped and straight reads as "stepped".
            var prongsType = prong.SteppedProng ? "stepped" : prong.StraightProng ? "straight" : "curved";
            var diameter = prong.DiameterTop.ToString("F2", CultureInfo.InvariantCulture);
            // Only Claw mode gives "claw" caps; every other mode reads as "round".
            var mode = prong.Mode == BasketProngMode.Claw ? "claw" : "round";
            result = $"Hidden halo with a {railShape} rail and {num} {prongsType} prongs with a diameter of {diameter}mm and {mode} caps";
        }
        else
        {
            result = $"Hidden halo with a {railShape} rail and no centre prongs";
        }

        // Channel is always described and must be non-null. A null channel profile leaves a blank
        // before "profile".
        var profile = halo.Channel.Profile?.Semantic;
        var height = halo.Channel.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = halo.Channel.Width.ToString("F2", CultureInfo.InvariantCulture);
        var rotation = halo.Channel.Rotation.ToString("F2", CultureInfo.InvariantCulture);
        result += $", with a channel with a {profile} profile, height of {height}mm, width of {width}mm and rotation of {rotation} degrees";

        // Second channel
        if (halo.HasSecondChannel())
        {
            // The second channel is described only when HasSecondChannel() returns true. PositionZ
            // is reported as the distance below the girdle.
            var second = halo.SecondChannel;
            var secondHeight = second.Height.ToString("F2", CultureInfo.InvariantCulture);
            var secondWidth = second.Width.ToString("F2", CultureInfo.InvariantCulture);
            var secondZ = second.PositionZ.ToString("F2", CultureInfo.InvariantCulture);
            result += $", and a second channel with a {second.Profile?.Semantic} profile, height of {secondHeight}mm, width of {secondWidth}mm, {secondZ}mm below the girdle";
        }

        string shape;
        // As in Martini, an unlisted gem shape is caught and printed as its lower-cased enum name
        // instead of aborting the description.
        try
        {
            shape = GetNiceShapeName(halo.Gems.Shape);
        }
        catch (ArgumentOutOfRangeException)
        {
            shape = halo.Gems.Shape.ToString().ToLower();
        }
        var size = halo.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);
        // Only "SHARED" and "SCALLOPED" change the label; "NONE", "FLUSH" and anything else read
        // as "channel".
        var typeProng = "channel";
        if (halo.Gems.TypeProng == "SHARED") typeProng = "channel pave";
        if (halo.Gems.TypeProng == "SCALLOPED") typeProng = "scalloped - french";
        result += $", with {shape} gems with a size of {size}mm and a setting type of {typeProng}";
        // The gem count in parentheses appears only when Info exists and GemsNum is positive.
        if (halo.Info != null && halo.Info.GemsNum > 0) result += $" ({halo.Info.GemsNum} gems)";

        // ExtendToBridge is read from Prongs, a different member from the Prong object used above.
        if (halo.Prongs.ExtendToBridge) result += ", with extended bridge";

        return result;
    }

    /// <summary>
    /// Get the semantic for a Peghead object
    /// </summary>
    /// <param name="peghead"></param>
    /// <returns></returns>
    public static string GetSemantics(Peghead peghead)
    {
        var result = string.Empty;

        // The prong count is printed as an absolute value; the profile name comes from
        // Parameters.Profile.Semantic.
        var num = Math.Abs(peghead.Parameters.NumberOfProngs);
        var profile = peghead.Parameters.Profile.Semantic;
        var height = peghead.Parameters.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = peghead.Parameters.Width.ToString("F2", CultureInfo.InvariantCulture);
        var thickness = peghead.Parameters.Thickness.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Peghead with {num} prongs with a {profile}  profile, " +
                 $"height of {height}mm, width of {width}mm and thickness of {thickness}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Cabochon Profile
    /// </summary>
    /// <param name="cabochon"></param>
    /// <returns></returns>
    public static string GetSemantics(Cabochon cabochon)
    {
        var result = string.Empty;

        var type = string.Empty;
        // Five cabochon types have labels, and an unlisted type throws.
        switch (cabochon.Type)
        {
            case CabochonType.Cabochon:
                type = "Cabochon";
                break;
            case CabochonType.FlatTipSingleBevel:
                type = "Flat Top Single Bevel";
                break;
            case CabochonType.FlatTipDoubleBevel:
                type = "Flat Top Double Bevel";
                break;
            case CabochonType.BuffedTipSingleBevel:
                type = "Buff Top Single Bevel";
                break;
            case CabochonType.BuffedTipDoubleBevel:
                type = "Buff Top Double Bevel";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var shape = string.Empty;
        // Seven cabochon shapes have labels, and an unlisted shape throws before any text is
        // built.
        switch (cabochon.Shape)
        {
            case CabochonShape.Round:
                shape = "Round";
                break;
            case CabochonShape.Oval:
                shape = "Oval";
                break;
            case CabochonShape.Rectangular:
                shape = "Rectangular";
                break;
            case CabochonShape.Heart:
                shape = "Heart";
                break;
            case CabochonShape.Pear:
                shape = "Pear";
                break;
            case CabochonShape.Marquise:
                shape = "Marquise";
                break;
            case CabochonShape.Diamond:
                shape = "Diamond";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var x = cabochon.X.ToString("F2", CultureInfo.InvariantCulture);
        var y = cabochon.Y.ToString("F2", CultureInfo.InvariantCulture);
        var z = cabochon.Z.ToString("F2", CultureInfo.InvariantCulture);
        var angle = cabochon.Angle.ToString("F2", CultureInfo.InvariantCulture);

        // X is reported as height, Y as width and Z as depth; the angle is in degrees.
        result = $"Cabochon {type} with a {shape} shape, height of {x}mm, width of {y}mm, depth of {z}mm and angle of {angle} degrees";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Pearl
    /// </summary>
    /// <param name="pearl"></param>
    /// <returns></returns>
    public static string GetSemantics(Pearl pearl)
    {
        var result = string.Empty;

        var size = pearl.PearlSize.ToString("F2", CultureInfo.InvariantCulture);

        // Only PearlSize is read, so this is the shortest description in the class.
        result = $"Pearl with a size of {size}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Halo
    /// </summary>
    /// <param name="halo"></param>
    /// <returns></returns>
    public static string GetSemantics(Halo halo)
    {
        var result = string.Empty;


        // The prong count is printed as stored, without Math.Abs. Round mode replaces the
        // profile's Semantic with "round".
        var num = halo.Prongs.NumberOfProngs;
        var profile = halo.Prongs.Profile.Semantic;
        if (halo.Prongs.Mode == HaloProngMode.Round) profile = "round";

        var diameter = halo.Prongs.Diameter.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Halo with {num} prongs with a {profile} profile and a diameter of {diameter}mm";

        // Channel
        var profileChannel = halo.Channel.Profile.Semantic;
        var height = halo.Channel.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = halo.Channel.Width.ToString("F2", CultureInfo.InvariantCulture);
        var rotation = halo.Channel.Rotation.ToString("F2", CultureInfo.InvariantCulture);
        result += $" with a channel with a {profileChannel} profile, height of {height}mm, width of {width}mm and rotation of {rotation} degrees";

        // Gems
        var sizeGems = halo.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);
        var typeGems = "channel";
        if (halo.Gems.TypeProng == "NONE") typeGems = "channel";
        if (halo.Gems.TypeProng == "SHARED") typeGems = "channel pave";
        if (halo.Gems.TypeProng == "SCALLOPED") typeGems = "scalloped - french";
        if (halo.Gems.TypeProng == "FLUSH") typeGems = "flush";

        // The setting label defaults to "channel". "SHARED", "SCALLOPED" and "FLUSH" change it,
        // and other values keep "channel".
        result = result + ", with gems with a size of " + sizeGems + "mm" + " and a setting type of " + typeGems;

        // Claw / double claws holding the centre stone
        if (halo.Prongs.Mode == HaloProngMode.Round && halo.Prongs.CapMode == HaloProngCapMode.On)
            result += halo.Prongs.ProngType == BasketProngType.Double
                ? ", the center stone held by double claws (a pair of claws at every position)"
                : ", the center stone held by claws";

        // Double / triple prongs holding the centre stone (see ProngType)
        else if (halo.Prongs.Mode == HaloProngMode.Round && halo.Prongs.ProngType == BasketProngType.Double)
            result += ", a pair of prongs side by side at every position";
        else if (halo.Prongs.Mode == HaloProngMode.Round && halo.Prongs.ProngType == BasketProngType.Triple)
            result += ", three prongs at every position (a pair and a thinner one between them)";

        // The claw and prong chain above is checked in order: Round mode with caps On describes
        // claws (double when ProngType is Double). Only otherwise do Double or Triple in Round
        // mode add the side-by-side prong text, and other modes add nothing. The bridge clause
        // follows either way.
        if (halo.Prongs.ExtendToBridge) result += ", with extended bridge";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Cluster
    /// </summary>
    /// <param name="cluster"></param>
    /// <returns></returns>
    public static string GetSemantics(Cluster cluster)
    {
        var result = string.Empty;

        var gemsSize = cluster.Gems.GemSize.ToString("F2", CultureInfo.InvariantCulture);
        // Enable2 on the gem rail turns one rail into two.
        var numRailsForGems = cluster.GemsRail.Enable2 ? 2 : 1;
        var gemsRotation = cluster.Gems.Rotation.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Cluster with gems size of {gemsSize}mm and a rotation of {gemsRotation} degrees, " +
                 $"{numRailsForGems} rails for the gems";

        // The prong count (absolute value) picks which diameters are described: 3 gives central
        // and internal, 4 gives external and internal, 5 gives all three. Any other count adds no
        // prong clause.
        var num = Math.Abs(cluster.Prongs.Number);
        var diameter = cluster.Prongs.ExtDiameter.ToString("F2", CultureInfo.InvariantCulture);
        var diameterInt = cluster.Prongs.IntDiameter.ToString("F2", CultureInfo.InvariantCulture);
        var diameterCentral = cluster.Prongs.CentralDiameter.ToString("F2", CultureInfo.InvariantCulture);

        if (num == 3)
            result += $", with {num} prongs with a central diameter of {diameterCentral}mm and an internal diameter of {diameterInt}mm";

        if (num == 4)
            result += $", with {num} prongs with an external diameter of {diameter}mm and an internal diameter of {diameterInt}mm";

        if (num == 5)
            result += $", with {num} prongs with a central diameter of {diameterCentral}mm, an external diameter of {diameter}mm and an internal diameter of {diameterInt}mm";

        // Underneath mainrail
        var width = cluster.GemBase.Width.ToString("F2", CultureInfo.InvariantCulture);
        // The main rail under the gems is always described by width, height and thread diameter.
        var height = cluster.GemBase.Height.ToString("F2", CultureInfo.InvariantCulture);
        var threadW = cluster.GemBase.ThreadDiameter.ToString("F2", CultureInfo.InvariantCulture);
        result += $", with a main rail with a width of {width}mm, a height of {height}mm and a thread diameter of {threadW}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Bead
    /// </summary>
    /// <param name="bead"></param>
    /// <returns></returns>
    public static string GetSemantics(Bead bead)
    {
        // The profile is the lower-cased enum name. Radius is reported as the fillet radius and
        // HoleDiameter as the hold diameter.
        var profile = bead.Profile.ToString().ToLower();
        var height = bead.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = bead.Width.ToString("F2", CultureInfo.InvariantCulture);
        var length = bead.Length.ToString("F2", CultureInfo.InvariantCulture);
        var radius = bead.Radius.ToString("F2", CultureInfo.InvariantCulture);
        var holdD = bead.HoleDiameter.ToString("F2", CultureInfo.InvariantCulture);

        var result = $"Bead with a {profile} profile, height of {height}mm, " +
                     $"width of {width}mm, length of {length}mm and a fillet radius of {radius}mm, " +
                     $"and a hold diameter of {holdD}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Bail
    /// </summary>
    /// <param name="bail"></param>
    /// <returns></returns>
    public static string GetSemantics(Bail bail)
    {
        // Top and bottom each have a diameter and a profile with height and width; Distance is
        // reported as the internal distance. Both profiles must be non-null.
        var diameterTop = bail.DiameterTop.ToString("F2", CultureInfo.InvariantCulture);
        var topProfile = bail.TopProfile.Profile.Semantic;
        var topHeight = bail.TopProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
        var topWidth = bail.TopProfile.Width.ToString("F2", CultureInfo.InvariantCulture);

        var diameterB = bail.DiameterBottom.ToString("F2", CultureInfo.InvariantCulture);
        var bottomProfile = bail.BottomProfile.Profile.Semantic;
        var bottomHeight = bail.BottomProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
        var bottomWidth = bail.BottomProfile.Width.ToString("F2", CultureInfo.InvariantCulture);

        var distance = bail.Distance.ToString("F2", CultureInfo.InvariantCulture);

        var result = $"Bail with a top diameter of {diameterTop}mm, " +
                     $"a top profile of {topProfile}, height of {topHeight}mm and width of {topWidth}mm, " +
                     $"a bottom diameter of {diameterB}mm, " +
                     $"a bottom profile of {bottomProfile}, height of {bottomHeight}mm and width of {bottomWidth}mm " +
                     $"and an internal distance of {distance}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Charm
    /// </summary>
    /// <param name="charm"></param>
    /// <returns></returns>
    public static string GetSemantics(Charm charm)
    {
        var result = string.Empty;

        var profile = charm.CharmCurve.Semantic;
        var height = charm.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = charm.Width.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Charm with a {profile} profile, height of {height}mm and width of {width}mm";

        // Only "MIRROR" (exact match) gives the single-thickness text. Every other finishing type
        // is described as a cap finish with top and bottom thicknesses.
        if (charm.FinishingType == "MIRROR")
        {
            var thickness = charm.Thickness.ToString("F2", CultureInfo.InvariantCulture);
            result += ", with a mirror finish and a thickness of " + thickness + "mm";
        }
        else
        {
            var topThickness = charm.TopThickness.ToString("F2", CultureInfo.InvariantCulture);
            var bottomThickness = charm.BottomThickness.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with a cap finish, a top thickness of {topThickness}mm and a bottom thickness of {bottomThickness}mm";
        }

        return result;
    }

    /// <summary>
    /// Get the semantics for a Bangle
    /// </summary>
    /// <param name="bangle"></param>
    /// <returns></returns>
    public static string GetSemantics(Bangle bangle)
    {
        var result = string.Empty;

        var height = bangle.Height.ToString("F2", CultureInfo.InvariantCulture);
        var width = bangle.Width.ToString("F2", CultureInfo.InvariantCulture);

        // Only "CLOSE" gives a closed bangle; any other BangleType is described as open and
        // reports the opening value.
        if (bangle.BangleType == "CLOSE")
        {
            result = $"Closed Bangle, height of {height}mm, width of {width}mm";
        }
        else
        {
            var operture = bangle.Operture.ToString("F2", CultureInfo.InvariantCulture);
            result = $"Open bangle, height of {height}mm and width of {width}mm, with an opening of {operture}mm";
        }

        // Top and bottom profiles are always described, each typed as solid, comfort or thickness.
        // The mid profile is added only when MidEnable is set.
        var topProfile = bangle.TopProfile.TopProfile.Semantic;
        var topP_Height = bangle.TopProfile.TopHeight.ToString("F2", CultureInfo.InvariantCulture);
        var topP_Width = bangle.TopProfile.TopWidth.ToString("F2", CultureInfo.InvariantCulture);
        var topP_Type = "solid";
        if (bangle.TopProfile.Type == "COMFORT")
        {
            var topP_comfort = bangle.TopProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
            topP_Type = "comfort of " + topP_comfort + "mm";
        }

        if (bangle.TopProfile.Type == "THICKNESS")
        {
            var topP_thickness = bangle.TopProfile.Thickness.ToString("F2", CultureInfo.InvariantCulture);
            topP_Type = "thickness of " + topP_thickness + "mm";
        }

        result += $", with a top {topProfile} profile, height of {topP_Height}mm, width of {topP_Width}mm and a type of {topP_Type}";

        var bottomProfile = bangle.BottomProfile.BottomProfile.Semantic;
        var bottomP_Height = bangle.BottomProfile.BottomHeight.ToString("F2", CultureInfo.InvariantCulture);
        var bottomP_Width = bangle.BottomProfile.BottomWidth.ToString("F2", CultureInfo.InvariantCulture);
        var bottomP_Type = "solid";
        if (bangle.BottomProfile.Type == "COMFORT")
        {
            var bottomP_comfort = bangle.BottomProfile.Height.ToString("F2", CultureInfo.InvariantCulture);
            bottomP_Type = "comfort of " + bottomP_comfort + "mm";
        }

        if (bangle.BottomProfile.Type == "THICKNESS")
        {
            var bottomP_thickness = bangle.BottomProfile.Thickness.ToString("F2", CultureInfo.InvariantCulture);
            bottomP_Type = "thickness of " + bottomP_thickness + "mm";
        }

        result += $", with a bottom {bottomProfile} profile, height of {bottomP_Height}mm, width of {bottomP_Width}mm and a type of {bottomP_Type}";

        if (bangle.MidProfile.MidEnable)
        {
            var midProfile = bangle.MidProfile.MidProfile.Semantic;
            var midP_Height = bangle.MidProfile.MidHeight.ToString("F2", CultureInfo.InvariantCulture);
            var midP_Width = bangle.MidProfile.MidWidth.ToString("F2", CultureInfo.InvariantCulture);
            result += $", with a mid {midProfile} profile, height of {midP_Height}mm and width of {midP_Width}mm";
        }


        return result;
    }

    /// <summary>
    /// Get the semantics for a named pendant
    /// </summary>
    /// <param name="pendant"></param>
    /// <returns></returns>
    public static string GetSemantics(NamedPendant pendant)
    {
        var result = string.Empty;

        var relief = string.Empty;
        // Embossed and Engraved are the only relief modes accepted; anything else throws.
        switch (pendant.ReliefMode)
        {
            case ReliefMode.Embossed:
                relief = "embossed";
                break;
            case ReliefMode.Engraved:
                relief = "engraved";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        var texte = pendant.Texte;
        var plateOffset = pendant.PlateOffset.ToString("F2", CultureInfo.InvariantCulture);
        var plateThickness = pendant.PlateThickness.ToString("F2", CultureInfo.InvariantCulture);

        var plateMode = string.Empty;
        // The plate modes are Off (only letters), On (offset plate) and Rectangular. An unlisted
        // mode throws before the sentence is built.
        switch (pendant.PlateMode)
        {
            case PlateMode.Off:
                plateMode = "only letters";
                break;
            case PlateMode.On:
                plateMode = "letters with plate (Offset)";
                break;
            case PlateMode.Rectangular:
                plateMode = "letters with rectangular plate";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Font and style are the lower-cased enum names. Height is reported as the letter size,
        // and the text itself is inserted exactly as stored.
        var font = pendant.Font.ToString().ToLower();
        var style = pendant.Style.ToString().ToLower();
        var height = pendant.Height.ToString("F2", CultureInfo.InvariantCulture);

        result = $"Pendant with the name {texte} with a {plateMode} style, " +
                 $"with a {relief} relief, font {font}, style {style}, size {height}mm, " +
                 $"plate offset of {plateOffset}mm and plate thickness of {plateThickness}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Profiles
    /// </summary>
    /// <param name="profiles"></param>
    /// <returns></returns>
    public static string GetSemantics(SmartProfiles profiles)
    {
        var result = string.Empty;

        // SectionProfile must be non-null. Each profile adds its name, width and height in array
        // order after the count.
        var numOfProfiles = profiles.SectionProfile.Length;
        result += $"The sweep is made by {numOfProfiles} profiles";

        if (numOfProfiles > 0)
        {
            for (var i = 0; i < numOfProfiles; i++)
            {
                var profileName = profiles.SectionProfile[i].Profile.Semantic;
                var width = profiles.SectionProfile[i].Width.ToString("F2", CultureInfo.InvariantCulture);
                var height = profiles.SectionProfile[i].Height.ToString("F2", CultureInfo.InvariantCulture);
                result += $", a {profileName} profile, width of {width}mm and height of {height}mm";
            }
        }

        return result;
    }

    /// <summary>
    /// Get the semantics for a Milgrain object
    /// </summary>
    /// <param name="grain"></param>
    /// <returns></returns>
    public static string GetSemantics(Milgrain grain)
    {
        var result = string.Empty;

        var diameter = grain.Diameter.ToString("F2", CultureInfo.InvariantCulture);
        var overlapping = grain.Overlapping.ToString("F2", CultureInfo.InvariantCulture);

        // Diameter and overlap are both printed in mm with two decimals.
        result = $"Milgrain with a diameter of {diameter}mm and an overlapping of {overlapping}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Rope object
    /// </summary>
    /// <param name="rope"></param>
    /// <returns></returns>
    public static string GetSemantics(Rope rope)
    {
        var result = string.Empty;

        var diameter = rope.Diameter.ToString("F2", CultureInfo.InvariantCulture);
        var width = rope.Width.ToString("F2", CultureInfo.InvariantCulture);
        var threads = rope.Threads;
        var turns = rope.Turns;

        // Threads and Turns are inserted with their default formatting, not with the invariant F2
        // format used for the lengths.
        result = $"Rope with a diameter of {diameter}mm, width of {width}mm, " +
                 $"{threads} threads and {turns} turns";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Voronoi object
    /// </summary>
    /// <param name="voronoi"></param>
    /// <returns></returns>
    public static string GetSemantics(Voronoi voronoi)
    {
        var points = voronoi.Points;
        var thickness = voronoi.Thickness.ToString("F2", CultureInfo.InvariantCulture);
        var height = voronoi.Height.ToString("F2", CultureInfo.InvariantCulture);

        // Points is inserted with default formatting; thickness and height use two decimals in mm.
        var result = $"Voronoi pattern with {points} points, " +
                     $"a thickness of {thickness}mm and a height of {height}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Honeycomb object
    /// </summary>
    /// <param name="comb"></param>
    /// <returns></returns>
    public static string GetSemantics(HoneyComb comb)
    {
        var diameter = comb.Diameter.ToString("F2", CultureInfo.InvariantCulture);
        var thickness = comb.Thickness.ToString("F2", CultureInfo.InvariantCulture);
        var height = comb.Height.ToString("F2", CultureInfo.InvariantCulture);

        // Diameter, thickness and height are each printed in mm with two decimals.
        var result = $"Honeycomb pattern with a diameter of {diameter}mm, " +
                     $"a thickness of {thickness}mm and a height of {height}mm";

        return result;
    }

    /// <summary>
    /// Get the semantics for a Texture3D object
    /// </summary>
    /// <param name="texture"></param>
    /// <returns></returns>
    public static string GetSemantics(Texture3D texture)
    {
        var textureName = texture.TextureName;
        var height = texture.Height.ToString("F2", CultureInfo.InvariantCulture);
        var rotation = texture.Rotation.ToString("F2", CultureInfo.InvariantCulture);
        var uSize = texture.U;
        var vSize = texture.V;
        var uDisplacement = texture.UDisplacement.ToString("F2", CultureInfo.InvariantCulture);
        var vDisplacement = texture.VDisplacement.ToString("F2", CultureInfo.InvariantCulture);

        // U and V are inserted with default formatting and no unit. Height and the displacements
        // are in mm and the rotation in degrees.
        var result = $"Texture 3D from {textureName} with a height of {height}mm, a rotation angle of {rotation} degrees, " +
                     $"U size of {uSize}, V size of {vSize}, U displacement of {uDisplacement}mm and V displacement of {vDisplacement}mm";

        return result;
    }
}
