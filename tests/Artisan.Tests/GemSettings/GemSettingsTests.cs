/*
 * Tests the gem-setting components: bezel, advanced bezel, basket, advanced basket, peghead,
 * martini, tulip, trellis and cutter. They also test the parameter and reader components that feed
 * these settings and read their records back. Each test places one 5 mm gem whose plane origin is
 * at z = 2. It feeds setting values through Panel components, solves the definition with Gh.Solve,
 * and checks three things: the bounding box of the geometry, the JSON record dictionary, and the
 * parts described by reflection. Readers take either a setting's JSON output or a literal JSON
 * string. This lets the tests check which source wins when a parameter section and a JSON record
 * both give a value, and what a component outputs when its JSON cannot be parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.GemSettings
{
  public class GemSettingsTests
  {
    /// <summary>
    /// Shared gem component ending in a comma, so that Panels and the test's own components can be
    /// concatenated after it inside the components array.
    /// </summary>
    private const string Gem = @"{ ""id"": ""gem"", ""type"": ""Gem"", ""inputs"": { ""Width"": 5.0, ""Plane"": { ""origin"": [0, 0, 2] } } },";

    /// <summary>Panels holding the values, so the inputs they feed count as wired.</summary>
    private static string Panels(params (string id, object value)[] values) =>
      string.Concat(values.Select(v => $@"{{ ""id"": ""{v.id}"", ""type"": ""Panel"", ""value"": ""{Convert.ToString(v.value, System.Globalization.CultureInfo.InvariantCulture)}"" }},"));

    /// <summary>
    /// Starts from BoundingBox.Empty and unions the tight box of each item, so an empty input stays
    /// an empty box; it throws if an item is not GeometryBase.
    /// </summary>
    private static BoundingBox Box(IEnumerable<object> geometry)
    {
      var box = BoundingBox.Empty;
      foreach (GeometryBase g in geometry) box.Union(g.GetBoundingBox(true));
      return box;
    }

    /// <summary>
    /// The JSON output of a setting is a single dictionary of flat snake_case keys, such as
    /// bezel_height.
    /// </summary>
    private static Dictionary<string, object> Record(GrasshopperHost.ComponentResult r) => (Dictionary<string, object>)r["JSON"].Single();

    /// <summary>
    /// Invokes the part object's Describe method by reflection, because the part type is not
    /// referenced here.
    /// </summary>
    private static Dictionary<string, object> Part(object part) =>
      (Dictionary<string, object>)part.GetType().GetMethod("Describe").Invoke(part, null);

    [Fact]
    public void Bezel_SectionsRecordSemanticSchemeParts_RecordUnderSection_BadJson()
    {
      // bz builds the bezel from all three sections; bz2 mixes a reader's JSON with a section; bad
      // gets unparseable JSON.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("h", 2.5), ("w", 0.7), ("on", true), ("six", 6), ("h2", 1.8)) + @"
        { ""id"": ""p"", ""type"": ""Bezel - Parameters"", ""inputs"": { ""Height"": ""@h"", ""Bottom Width"": ""@w"" } },
        { ""id"": ""c"", ""type"": ""Bezel - Cutter Parameters"", ""inputs"": { ""Enable"": ""@on"", ""Number"": ""@six"" } },
        { ""id"": ""a"", ""type"": ""Bezel - Airgap Parameters"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""bz"", ""type"": ""Bezel"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Bezel"": ""@p.Bezel Parameters"", ""Cutters"": ""@c.Cutter Parameters"", ""Airgaps"": ""@a.Airgap Parameters"" } },
        { ""id"": ""rp"", ""type"": ""Bezel Params Reader"", ""inputs"": { ""Bezel Dictionary"": ""@bz.JSON"" } },
        { ""id"": ""rd"", ""type"": ""Bezel Reader"", ""inputs"": { ""JSON"": ""{\""bezel_height\"": 3, \""bezel_gem_inside\"": 0.3}"" } },
        { ""id"": ""p2"", ""type"": ""Bezel - Parameters"", ""inputs"": { ""Height"": ""@h2"" } },
        { ""id"": ""bz2"", ""type"": ""Bezel"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""JSON"": ""@rd.JSON"", ""Bezel"": ""@p2.Bezel Parameters"" } },
        { ""id"": ""bad"", ""type"": ""Bezel"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""JSON"": ""{not json"" } } ] }");
      var box = Box(r["bz"]["Breps"]);
      // The bezel spans 6.2 across X, and its Z extent runs from 0 to exactly the 2.5 height set
      // in the section.
      Assert.Equal((6.2, 0.0, 2.5), (Math.Round(box.Diagonal.X, 1), Math.Round(box.Min.Z, 6), Math.Round(box.Max.Z, 6)));
      var record = Record(r["bz"]);
      // Values from the cutter and airgap sections land in the same record as the bezel height: 6
      // stays an int and the flags stay bools.
      Assert.Equal((2.5, true, 6, true), (record["bezel_height"], record["bezel_cutter_enable"], record["bezel_cutter_number"], record["bezel_airgap_enable"]));
      Assert.Equal(2.5, r["rp"]["Height"].Single());
      // The semantic text formats lengths to two decimals with a mm unit: 2.5 gives "2.50mm", 0.7
      // gives "0.70mm".
      Assert.StartsWith("Bezel with a height of 2.50mm, a base 0.70mm wide", (string)r["bz"]["Semantic"].Single());
      // A bezel yields one metal part with ID gemset.main and a piece count of 1.
      Assert.Equal(new object[] { "gemset.main", "metal", 1 }, new[] { "part", "kind", "piece_count" }.Select(k => Part(r["bz"]["Parts"].Single())[k]));
      var record2 = Record(r["bz2"]);
      // The section's 1.8 height overrides the JSON's 3, while bezel_gem_inside, which the section
      // did not set, is taken from the JSON.
      Assert.Equal((1.8, 0.3), (record2["bezel_height"], record2["bezel_gem_inside"]));
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      Assert.Empty(r["bad"]["Breps"]);
      // Even when the JSON fails to parse, the bezel still outputs no Breps, an error, and its
      // Scheme, whose keys are prefixed gemset.
      Assert.Contains("gemset.bezel_height", (string)r["bad"]["Scheme"].Single());
    }

    [Fact]
    public void AdvancedBezel_WallAndRecord_BadJsonStops()
    {
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("h", 3.0), ("f", 0.4)) + @"
        { ""id"": ""p"", ""type"": ""Advanced Bezel - Parameters"", ""inputs"": { ""Height"": ""@h"", ""Fillet Radius"": ""@f"" } },
        { ""id"": ""ab"", ""type"": ""Advanced Bezel"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Bezel"": ""@p.Bezel Parameters"" } },
        { ""id"": ""rp"", ""type"": ""Bezel Params Reader"", ""inputs"": { ""Bezel Dictionary"": ""@ab.JSON"" } },
        { ""id"": ""bad"", ""type"": ""Advanced Bezel"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""JSON"": ""[1"" } } ] }");
      var box = Box(r["ab"]["Breps"]);
      // The wall spans z −0.5..2.5, a 3.0 extent that equals the Height given in the section.
      Assert.Equal((-0.5, 2.5), (Math.Round(box.Min.Z, 6), Math.Round(box.Max.Z, 6)));
      Assert.Equal((3.0, 0.4), (Record(r["ab"])["bezel_height"], Record(r["ab"])["bezel_fillet_radius"]));
      Assert.Equal(3.0, r["rp"]["Height"].Single());
      // Truncated JSON ("[1") gives an error naming the parse failure and no Breps.
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.Contains("Failed to parse JSON"));
      Assert.Empty(r["bad"]["Breps"]);
    }

    [Fact]
    public void Basket_ProngsRailsAndRailGems_Readers()
    {
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("six", 6), ("on", true), ("one", 1.0)) + @"
        { ""id"": ""pr"", ""type"": ""Basket - Prong Parameters"", ""inputs"": { ""Number"": ""@six"" } },
        { ""id"": ""ur"", ""type"": ""Basket - Upper Rail Parameters"", ""inputs"": { ""Enabled"": ""@on"" } },
        { ""id"": ""rg"", ""type"": ""Basket - Rail Gems"", ""inputs"": { ""Enable"": ""@on"", ""Gem Size"": ""@one"" } },
        { ""id"": ""b"", ""type"": ""Basket"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Prongs"": ""@pr.Prong Parameters"", ""Upper Rail"": ""@ur.Upper Rail Params"", ""Upper Rail Gems"": ""@rg.Params"" } },
        { ""id"": ""rp"", ""type"": ""Basket Prong Reader"", ""inputs"": { ""Basket Dictionary"": ""@b.JSON"" } },
        { ""id"": ""ru"", ""type"": ""Basket Upper Rail Reader"", ""inputs"": { ""Basket Dictionary"": ""@b.JSON"" } },
        { ""id"": ""rb"", ""type"": ""Basket Base Rail Reader"", ""inputs"": { ""Basket Dictionary"": ""@b.JSON"" } } ] }");
      // Rail gems are GemObjects sized by the Gem Size panel (1.0); with six prongs there are at
      // least six of them.
      var stones = r["b"]["Rail Gems"].Cast<GemObject>().ToList();
      Assert.True(stones.Count >= 6 && stones.All(g => g.Gem.SizeX == 1.0));
      // Rail gem origins must lie between 2 − 1 − 1.2 = −0.2 and 2 − 1 = 1.0, that is within the
      // 1.2 rail height below z = 1.
      Assert.All(stones, g => Assert.InRange(g.Plane.Origin.Z, 2 - 1 - 1.2, 2 - 1));
      var record = Record(r["b"]);
      // The upper rail height 1.2 and the Square mode come back in the record even though only
      // Enabled was set on the upper rail section.
      Assert.Equal((6, true, 1.2, "Square"), (record["basket_prong_number"], record["basket_upper_rail_gems_enable"], record["basket_upper_rail_height"], record["basket_upper_rail_mode"]));
      Assert.Empty(r["rp"].Messages);
      // The base rail reader reports Enabled true although no base rail section was wired.
      Assert.Equal(new object[] { 6, true, 1.2, true }, new[] { r["rp"]["Number"], r["ru"]["Enabled"], r["ru"]["Height"], r["rb"]["Enabled"] }.Select(o => o.Single()));
      Assert.Contains("with two rails with a profile of Square and a base rail with a profile of Round", (string)r["b"]["Semantic"].Single());
      // A basket yields four parts in this order: the main setting, the upper rail, the base rail,
      // and the rail gems.
      Assert.Equal(new[] { "gemset.main", "gemset.main.upper_rail", "gemset.main.base_rail", "gemset.main.upper_rail_gems" }, r["b"]["Parts"].Select(p => (string)Part(p)["part"]));
      // The gem part's gem_count matches the number of Rail Gems output.
      Assert.Equal(stones.Count, (int)Part(r["b"]["Parts"].Last())["gem_count"]);
    }

    [Fact]
    public void AdvancedBasket_ProngAndRailLists_NoneWarns()
    {
      // p1 sets position 0.625 and mode TRIPLE, p2 sets position 0.125; both go into the Prongs
      // input in that order.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("a", 0.125), ("b", 0.625), ("triple", "TRIPLE"), ("on", true), ("pct", 60.0)) + @"
        { ""id"": ""p1"", ""type"": ""Advanced Basket - Prong Parameters"", ""inputs"": { ""Position"": ""@b"", ""Mode"": ""@triple"" } },
        { ""id"": ""p2"", ""type"": ""Advanced Basket - Prong Parameters"", ""inputs"": { ""Position"": ""@a"" } },
        { ""id"": ""rg"", ""type"": ""Basket - Rail Gems"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""r1"", ""type"": ""Advanced Basket - Rail Parameters"", ""inputs"": { ""Gem Size Percentage"": ""@pct"", ""Gems"": ""@rg.Params"" } },
        { ""id"": ""ab"", ""type"": ""Advanced Basket"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Prongs"": [""@p1.Prong Parameters"", ""@p2.Prong Parameters""], ""Rails"": ""@r1.Rail Parameters"" } },
        { ""id"": ""none"", ""type"": ""Advanced Basket"", ""inputs"": { ""Gem"": ""@gem.Gem"" } } ] }");
      var record = Record(r["ab"]);
      // prong_1 holds p2's 0.125 position and prong_2 holds p1's mode, so record numbering does
      // not follow the wire order; TRIPLE is stored as "Triple".
      Assert.Equal((0.125, "Triple", 60.0, 2, 1), (record["advanced_basket_prong_1_position"], record["advanced_basket_prong_2_mode"], record["advanced_basket_rail_1_gem_size_percentage"],
        record["advanced_basket_prong_count"], record["advanced_basket_rail_count"]));
      Assert.True(r["ab"]["Rail Gems"].Count > 0);
      // Breps = 5 + 4 × rail gems: for example, with 10 rail gems, 45 Breps.
      Assert.Equal(4 + 1, r["ab"]["Breps"].Count - 4 * r["ab"]["Rail Gems"].Count);
      // A setting with neither prongs nor rails warns and outputs no Breps, rather than erroring.
      Assert.Contains(r["none"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("no prongs or rails"));
      Assert.Empty(r["none"]["Breps"]);
    }

    [Fact]
    public void Peghead_ProngsFromSectionOverRecord_Reader_TooFewProngs()
    {
      // The reader's JSON sets 3 prongs and height 3.5; the section sets 6 prongs and a gallery
      // rail; 'few' asks for a single prong.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("six", 6), ("one", 1), ("on", true)) + @"
        { ""id"": ""rd"", ""type"": ""GemsetPegheadReaderComponent"", ""inputs"": { ""JSON"": ""{\""peghead_height\"": 3.5, \""peghead_number_of_prongs\"": 3}"" } },
        { ""id"": ""p"", ""type"": ""Peghead - Parameters"", ""inputs"": { ""Number of Prongs"": ""@six"", ""Gallery Rail"": ""@on"" } },
        { ""id"": ""ph"", ""type"": ""Peghead"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Peghead"": ""@p.Peghead Parameters"", ""JSON"": ""@rd.JSON"" } },
        { ""id"": ""back"", ""type"": ""PegheadReaderComponent"", ""inputs"": { ""Peghead Dictionary"": ""@ph.JSON"" } },
        { ""id"": ""p1"", ""type"": ""Peghead - Parameters"", ""inputs"": { ""Number of Prongs"": ""@one"" } },
        { ""id"": ""few"", ""type"": ""Peghead"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Peghead"": ""@p1.Peghead Parameters"" } } ] }");
      // The lowest point is 2 + 0.8 − 3.5 − 0.8 = −1.5, so it depends on the JSON height 3.5.
      Assert.Equal(2 + 0.8 - 3.5 - 0.8, Box(r["ph"]["Breps"]).Min.Z, 6);
      // Reading the peghead record back gives the section's 6 prongs over the JSON's 3, and the
      // JSON's 3.5 height, which the section did not set.
      Assert.Equal(new object[] { 6, 3.5 }, new[] { "Number of Prongs", "Height" }.Select(o => r["back"][o].Single()));
      Assert.Equal(true, Record(r["ph"])["peghead_gallery_rail"]);
      Assert.StartsWith("Peghead", (string)r["ph"]["Semantic"].Single());
      Assert.Contains("gemset.peghead_height", (string)r["ph"]["Scheme"].Single());
      // One prong cannot form a peghead, so it reports an error and outputs no Breps.
      Assert.Contains(r["few"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.Contains("Failed to compute peghead"));
      Assert.Empty(r["few"]["Breps"]);
    }

    [Fact]
    public void Martini_ProngsRailSideBezelsAndStones_Readers()
    {
      // m is built from three sections with side bezels holding 2.0 stones; m2 is built only from
      // reader JSON that sets the prong height to 6.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("h", 5.0), ("on", true), ("two", 2.0)) + @"
        { ""id"": ""pr"", ""type"": ""Martini - Prong Parameters"", ""inputs"": { ""Height"": ""@h"" } },
        { ""id"": ""ur"", ""type"": ""Martini - Upper Rail Parameters"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""sb"", ""type"": ""Martini - Side Bezel Parameters"", ""inputs"": { ""Enable"": ""@on"", ""Gem Size"": ""@two"" } },
        { ""id"": ""m"", ""type"": ""Martini"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Prongs"": ""@pr.Prong Parameters"", ""Upper Rail"": ""@ur.Upper Rail Parameters"", ""Side Bezel"": ""@sb.Side Bezel Parameters"" } },
        { ""id"": ""rp"", ""type"": ""MartiniProngReaderComponent"", ""inputs"": { ""Martini Dictionary"": ""@m.JSON"" } },
        { ""id"": ""ru"", ""type"": ""Martini Upper Rail Reader"", ""inputs"": { ""Martini Dictionary"": ""@m.JSON"" } },
        { ""id"": ""rs"", ""type"": ""MartiniSideBezelReaderComponent"", ""inputs"": { ""Martini Dictionary"": ""@m.JSON"" } },
        { ""id"": ""rd"", ""type"": ""GemsetMartiniReaderComponent"", ""inputs"": { ""JSON"": ""{\""martini_prong_height\"": 6}"" } },
        { ""id"": ""m2"", ""type"": ""Martini"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""JSON"": ""@rd.JSON"" } } ] }");
      // With the upper rail and side bezels enabled, the martini outputs 7 Breps.
      Assert.Equal(7, r["m"]["Breps"].Count);
      var stones = r["m"]["Gems"].Cast<GemObject>().ToList();
      // The two side stones are 2.0 wide and are placed symmetrically at x = −4.2 and x = 4.2.
      Assert.Equal((2.0, -4.2, 4.2), (stones[0].Gem.SizeX, Math.Round(stones[0].Plane.Origin.X, 6), Math.Round(stones[1].Plane.Origin.X, 6)));
      Assert.Equal(new object[] { 5.0, true, true }, new[] { r["rp"]["Height"], r["ru"]["Enable"], r["rs"]["Enable"] }.Select(o => o.Single()));
      Assert.Contains("two side bezels holding", (string)r["m"]["Semantic"].Single());
      // The metal part reports piece_count 7, matching the Brep count; the gem part reports
      // gem_count 2. Part has no separate "kind" key for pieces, so the lambda picks whichever
      // count the description carries.
      Assert.Equal(new object[] { "metal", 7, "gem", 2 }, r["m"]["Parts"].Select(Part).SelectMany(d => new[] { d["kind"], d.ContainsKey("gem_count") ? d["gem_count"] : d["piece_count"] }));
      // Built from JSON alone, the martini keeps the 6 height and outputs 4 Breps.
      Assert.Equal((6.0, 4), (Record(r["m2"])["martini_prong_height"], r["m2"]["Breps"].Count));
    }

    [Fact]
    public void Tulip_PetalsAndOrnaments_Readers()
    {
      // Enum-like inputs are passed as their text names through panels.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("six", 6), ("union", "Union"), ("x", "OnXAxis")) + @"
        { ""id"": ""pr"", ""type"": ""Tulip - Prong Parameters"", ""inputs"": { ""Number"": ""@six"" } },
        { ""id"": ""or"", ""type"": ""Tulip - Ornament Parameters"", ""inputs"": { ""Type"": ""@union"", ""Placement"": ""@x"" } },
        { ""id"": ""t"", ""type"": ""Tulip"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Prongs"": ""@pr.Prong Parameters"", ""Ornament"": ""@or.Ornament Parameters"" } },
        { ""id"": ""rp"", ""type"": ""Tulip Prong Reader"", ""inputs"": { ""Tulip Dictionary"": ""@t.JSON"" } },
        { ""id"": ""ro"", ""type"": ""Tulip Ornament Reader"", ""inputs"": { ""Tulip Dictionary"": ""@t.JSON"" } },
        { ""id"": ""rd"", ""type"": ""GemsetTulipReaderComponent"", ""inputs"": { ""JSON"": ""{\""tulip_number\"": 4, \""tulip_height\"": 3.5}"" } },
        { ""id"": ""old"", ""type"": ""TulipDictReaderComponent"", ""inputs"": { ""Tulip Dictionary"": ""@rd.JSON"" } } ] }");
      // Six prongs plus two ornaments give eight SubDs, not Breps.
      Assert.Equal(6 + 2, r["t"]["SubDs"].Count);
      // Prongs and ornaments are two separate metal parts, with piece counts 6 and 2.
      Assert.Equal(new object[] { "metal", 6, "metal", 2 }, r["t"]["Parts"].Select(Part).SelectMany(d => new[] { d["kind"], d["piece_count"] }));
      Assert.Equal((6, "Union", "OnXAxis"), (Record(r["t"])["tulip_prong_number"], Record(r["t"])["tulip_ornament_type"], Record(r["t"])["tulip_ornament_placement"]));
      Assert.Equal(new object[] { 6, "Union" }, new[] { r["rp"]["Number"], r["ro"]["Type"] }.Select(o => o.Single()));
      Assert.Contains("with a union ornament", (string)r["t"]["Semantic"].Single());
      // The dictionary reader reads the JSON straight from the Gemset reader: 4 prongs, height
      // 3.5.
      Assert.Equal(new object[] { 4, 3.5 }, new[] { r["old"]["Number"], r["old"]["Height"] }.Select(o => o.Single()));
    }

    [Fact]
    public void Trellis_CrossedProngsToTheRing_UpperRail_Readers()
    {
      // The JSON supplies the curve's vertical separation (4) and the top profile; the sections
      // supply a 1.2 prong diameter and enable the upper rail.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("d", 1.2), ("on", true)) + @"
        { ""id"": ""pr"", ""type"": ""Trellis - Prongs Parameters"", ""inputs"": { ""Prongs Diameter"": ""@d"" } },
        { ""id"": ""ur"", ""type"": ""Trellis - Upper Rail Parameters"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""rd"", ""type"": ""GemsetTrellisReaderComponent"", ""inputs"": { ""JSON"": ""{\""trellis_curve_vertical_separation\"": 4, \""trellis_top_profile\"": \""ROUND\""}"" } },
        { ""id"": ""t"", ""type"": ""Trellis"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Prongs"": ""@pr.Prongs Parameters"", ""Upper Rail"": ""@ur.Upper Rail Parameters"", ""JSON"": ""@rd.JSON"" } },
        { ""id"": ""rp"", ""type"": ""Trellis Prongs Reader"", ""inputs"": { ""Trellis Dictionary"": ""@t.JSON"" } },
        { ""id"": ""ru"", ""type"": ""Trellis Upper Rail Reader"", ""inputs"": { ""Trellis Dictionary"": ""@t.JSON"" } },
        { ""id"": ""old"", ""type"": ""TrellisDictReaderComponent"", ""inputs"": { ""Trellis Dictionary"": ""@rd.JSON"" } } ] }");
      Assert.Equal(5, r["t"]["Breps"].Count);
      // The lowest point must be within 0.1 of 2 − 4 − 0.6 = −2.6, so it tracks the JSON's
      // vertical separation.
      Assert.InRange(Box(r["t"]["Breps"]).Min.Z, 2 - 4 - 0.6 - 0.1, 2 - 4 - 0.6 + 0.1);
      var record = Record(r["t"]);
      // The record mixes the section's diameter, the JSON's separation and a derived upper-rail
      // external X of 6.6; the casts turn the object values into doubles.
      Assert.Equal((1.2, 4.0, 6.6), ((double)record["trellis_prongs_diameter"], (double)record["trellis_curve_vertical_separation"], Math.Round((double)record["trellis_upper_rail_external_x"], 6)));
      Assert.Equal(new object[] { 1.2, true, "ROUND" }, new[] { r["rp"]["Prongs Diameter"], r["ru"]["Enable"], r["old"]["Top Profile"] }.Select(o => o.Single()));
      // Enabling the upper rail adds a second part under the main part's ID.
      Assert.Equal(new[] { "gemset.main", "gemset.main.trellis_upper_rail" }, r["t"]["Parts"].Select(p => (string)Part(p)["part"]));
    }

    [Fact]
    public void Cutter_SeatFromParameters_Json()
    {
      // Height Top 100 and Size Top 20 come from panels; 'bad' gives a non-numeric HeightTop in
      // JSON.
      var r = Gh.Solve(@"{ ""components"": [" + Gem + Panels(("ht", 100.0), ("st", 20.0)) + @"
        { ""id"": ""p"", ""type"": ""Cutter - Parameters"", ""inputs"": { ""Height Top"": ""@ht"", ""Size Top"": ""@st"" } },
        { ""id"": ""c"", ""type"": ""Cutter"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""Cutter"": ""@p.Cutter Parameters"" } },
        { ""id"": ""bad"", ""type"": ""Cutter"", ""inputs"": { ""Gem"": ""@gem.Gem"", ""JSON"": ""{\""HeightTop\"": \""high\""}"" } } ] }");
      var box = Box(r["c"]["Breps"]);
      // The seat spans 6.0 across X and tops out at 2 + 5 × 0.61 × 0.25 = 2.7625.
      Assert.Equal((6.0, 2 + 5 * 0.61 * 0.25), (Math.Round(box.Diagonal.X, 6), Math.Round(box.Max.Z, 6)));
      // Size Bottom was never set, yet the record holds 40.0 for it.
      Assert.Equal((100.0, 20.0, 40.0), (Record(r["c"])["cutter_height_top"], Record(r["c"])["cutter_size_top"], Record(r["c"])["cutter_size_bottom"]));
      // A JSON value of the wrong type gives an error and no Breps.
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      Assert.Empty(r["bad"]["Breps"]);
    }
  }
}
