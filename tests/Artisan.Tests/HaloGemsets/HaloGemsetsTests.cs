/*
 * Tests the components that set stones around or beside centre gems (halo, hidden halo, the
 * trilogy variants, cluster and trilogy trellis) and the Azure cutters that cut a solid under
 * gems. Sliders, toggles and panels feed parameter components, the main component takes their
 * outputs and emits geometry and a JSON record, and reader components take that record back. The
 * expected stone counts follow one pattern: a rail radius from the centre gem's SizeX, the
 * perimeter of a 32-gon inscribed in that circle, divided by stone size plus gap and floored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.HaloGemsets
{
  public class HaloGemsetsTests
  {
    /// <summary>
    /// The JSON outputs come back as string-keyed dictionaries.
    /// </summary>
    private static Dictionary<string, object> Record(object o) => (Dictionary<string, object>)o;
    private static string Json(object o) => Newtonsoft.Json.JsonConvert.SerializeObject(o).Replace("\"", "\\\"");

    [Fact]
    public void Halo_GemsAroundTheCentreGem_Magnets_Record_Readers()
    {
      // In the verbatim string, doubled quotes are literal quotes. "h" is fully wired. "h2" takes
      // h's record plus a Gems section with size 2. "rd" and "gr" read h's record.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": ""ROUND"" } },
        { ""id"": ""one"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 1.0 }, { ""id"": ""d"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 0.2 },
        { ""id"": ""size"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 1.2 }, { ""id"": ""six"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 6 },
        { ""id"": ""two"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 2 }, { ""id"": ""shared"", ""type"": ""Panel"", ""value"": ""SHARED"" },
        { ""id"": ""ch"", ""type"": ""Halo - Channel Parameters"", ""inputs"": { ""Width"": ""@one"", ""Distance To Gem"": ""@d"" } },
        { ""id"": ""gp"", ""type"": ""Halo - Gems Parameters"", ""inputs"": { ""Gem Size"": ""@size"", ""Min Distance"": ""@d"", ""Type Prong"": ""@shared"" } },
        { ""id"": ""pp"", ""type"": ""Halo - Prongs Parameters"", ""inputs"": { ""Number of Prongs"": ""@six"" } },
        { ""id"": ""h"", ""type"": ""Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""Channel"": ""@ch.Channel Parameters"", ""Gems"": ""@gp.Gems Parameters"", ""Prongs"": ""@pp.Prongs Parameters"" } },
        { ""id"": ""big"", ""type"": ""Halo - Gems Parameters"", ""inputs"": { ""Gem Size"": ""@two"", ""Min Distance"": ""@d"" } },
        { ""id"": ""h2"", ""type"": ""Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""Gems"": ""@big.Gems Parameters"", ""JSON"": ""@h.JSON"" } },
        { ""id"": ""rd"", ""type"": ""HaloDictReaderComponent"", ""inputs"": { ""Halo Dictionary"": ""@h.JSON"" } },
        { ""id"": ""gr"", ""type"": ""Halo Gems Reader"", ""inputs"": { ""Halo Dictionary"": ""@h.JSON"" } } ] }");
      var centre = (GemObject)r["g"]["Gem"].Single();
      // Rail radius: the girdle (6.45 / 2) + distance 0.2 + half the channel; a 32-gon's perimeter over size + gap.
      double rail = centre.Gem.SizeX / 2 + 0.7, expected = Math.Floor(64 * rail * Math.Sin(Math.PI / 32) / 1.4);
      Assert.Equal(expected, r["h"]["Gems"].Count);
      Assert.Equal(r["h"]["Gems"].Count, r["h"]["Meshes"].Count);
      Assert.All(r["h"]["Gems"], g => Assert.Equal(1.2, ((GemObject)g).Gem.SizeX, 9));
      // The channel and six prongs.
      Assert.Equal(7, r["h"]["Breps"].Count);
      var east = (Plane)r["h"]["Magnet East"].Single();
      // The east magnet sits the girdle radius plus 1.2 out along X, compared to one decimal. The
      // west magnet mirrors it.
      Assert.Equal(centre.Gem.SizeX / 2 + 1.2, east.Origin.X, 1);
      Assert.Equal(-east.Origin.X, ((Plane)r["h"]["Magnet West"].Single()).Origin.X, 6);
      var rec = Record(r["h"]["JSON"].Single());
      // The panel wired as 'Type Prong' is stored under the record key "halo_gems_setting_mode".
      Assert.Equal((1.2, "SHARED", 6), ((double)rec["halo_gems_gem_size"], (string)rec["halo_gems_setting_mode"], (int)rec["halo_prongs_number_of_prongs"]));
      Assert.Contains("6 prongs", (string)r["h"]["Semantic"].Single());
      Assert.Contains("gemset.halo_gems_gem_size", (string)r["h"]["Scheme"].Single());
      Assert.Equal(3, r["h"]["Parts"].Count);
      // The record is read back: the wired Gems section wins over it, the rest (6 prongs, SHARED) stays.
      Assert.True(r["h2"]["Gems"].Count < expected);
      // Seven breps show that the record's six prongs carried over to "h2".
      Assert.Equal(7, r["h2"]["Breps"].Count);
      // The channel width of 1.0 from h's record comes back through the reader as a double.
      Assert.Equal(1.0, (double)r["rd"]["Channel Width"].Single());
      Assert.Equal("SHARED", r["gr"]["Type Prong"].Single());
    }

    [Fact]
    public void Halo_BadJson_StopsWithAnError()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0 } },
        { ""id"": ""bad"", ""type"": ""Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""JSON"": ""{not json"" } } ] }");
      // Unparsable JSON gives an error and no breps, with the gem still wired.
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      Assert.Empty(r["bad"]["Breps"]);
    }
    [Fact]
    public void HiddenHalo_ParamsChannelsGemsOffTheProngs_Record_Readers()
    {
      // "g" is a default 1 ct gem and "p" a princess. "h" is fully wired with both channels. "h2"
      // keeps the stones on the prongs. "sq" runs on defaults with the princess. Each reader reads
      // a different record.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0 } },
        { ""id"": ""p"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0, ""Shape"": ""PRINCESS"" } },
        { ""id"": ""w"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 1.0 }, { ""id"": ""six"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 6 },
        { ""id"": ""claw"", ""type"": ""Panel"", ""value"": ""CLAW"" }, { ""id"": ""on"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""off"", ""type"": ""Boolean Toggle"", ""value"": false },
        { ""id"": ""ch"", ""type"": ""Hidden Halo - Channel Params"", ""inputs"": { ""Width"": ""@w"" } },
        { ""id"": ""ch2"", ""type"": ""Hidden Halo - Channel 2 Params"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""gp"", ""type"": ""Hidden Halo - Gems Params"", ""inputs"": { ""Force Even Number"": ""@on"" } },
        { ""id"": ""all"", ""type"": ""Hidden Halo - Gems Params"", ""inputs"": { ""Force Even Number"": ""@on"", ""Remove Gems On Prongs"": ""@off"" } },
        { ""id"": ""pp"", ""type"": ""Hidden Halo - Prongs Params"", ""inputs"": { ""Number"": ""@six"", ""Mode"": ""@claw"" } },
        { ""id"": ""h"", ""type"": ""Hidden Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""Channel"": ""@ch.Channel Params"", ""Gems"": ""@gp.Gems Params"", ""Prongs"": ""@pp.Prongs Params"", ""Channel 2"": ""@ch2.Channel 2 Params"" } },
        { ""id"": ""h2"", ""type"": ""Hidden Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""Gems"": ""@all.Gems Params"" } },
        { ""id"": ""sq"", ""type"": ""Hidden Halo"", ""inputs"": { ""Gem"": ""@p.Gem"" } },
        { ""id"": ""pr"", ""type"": ""Hidden Halo Prongs Reader"", ""inputs"": { ""Dictionary"": ""@h.JSON"" } },
        { ""id"": ""rr"", ""type"": ""Hidden Halo Reader"", ""inputs"": { ""Dictionary"": ""@sq.JSON"" } } ] }");
      // Stones round the girdle circle offset by 0.2, 1.2 wide and 0.15 apart, an even count.
      double rail = ((GemObject)r["g"]["Gem"].Single()).Gem.SizeX / 2 + 0.2, n = Math.Floor(64 * rail * Math.Sin(Math.PI / 32) / 1.35);
      // n - n % 2 drops one stone from an odd count, so 15 becomes 14, as 'Force Even Number'
      // requires.
      Assert.Equal(n - n % 2, r["h2"]["Gems"].Count);
      // The stones the prongs run through are dropped: none is left within a prong's and a stone's half width of one.
      var prongs = r["h"]["Breps"].Skip(2).Select(b => ((Brep)b).GetBoundingBox(true).Center).ToList();
      Assert.Equal(6, prongs.Count);
      // Some stones are dropped but not all: the count lies between 1 and one fewer than h2's full
      // ring.
      Assert.InRange(r["h"]["Gems"].Count, 1, r["h2"]["Gems"].Count - 1);
      // Measures only the horizontal (XY) distance from every prong centre to every remaining
      // stone. 1.1 is the prong's and the stone's half widths.
      Assert.All(r["h"]["Gems"], g => Assert.All(prongs, c => Assert.True(new Vector3d(c.X - ((GemObject)g).Plane.Origin.X, c.Y - ((GemObject)g).Plane.Origin.Y, 0).Length >= 1.1)));
      // One cutter per remaining stone.
      Assert.Equal(r["h"]["Gems"].Count, r["h"]["Cutters"].Count);
      Assert.Equal(-((Plane)r["h"]["Magnet East"].Single()).Origin.X, ((Plane)r["h"]["Magnet West"].Single()).Origin.X, 6);
      var rec = Record(r["h"]["JSON"].Single());
      // The record keeps the prong mode, the channel width and the second-channel flag from the
      // wired parameters.
      Assert.Equal(("CLAW", 1.0, true), ((string)rec["hidden_halo_prongs_mode"], (double)rec["hidden_halo_channel_width"], (bool)rec["hidden_halo_channel2_enable"]));
      Assert.Contains("second channel", (string)r["h"]["Semantic"].Single());
      Assert.Equal(3, r["h"]["Parts"].Count);
      Assert.Equal((6, "CLAW"), ((int)r["pr"]["Number"].Single(), (string)r["pr"]["Mode"].Single()));
      // A cornered centre stone with no rail given takes a square rail.
      Assert.Equal("SQUARE", r["rr"]["Rail Shape"].Single());
    }

    [Fact]
    public void Trilogy_BezelSet_EastWest_Halo_Individual_ASettingOnEachGem_Readers()
    {
      // Three Stones with no inputs supplies the three default gems. The sliders give a side bezel
      // height of 3, a prong position of 0.5, six halo or tulip prongs and a side separation of
      // 0.5.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""t"", ""type"": ""Three Stones"", ""inputs"": { } },
        { ""id"": ""three"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 3 }, { ""id"": ""six"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 6 },
        { ""id"": ""half"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 0.5 }, { ""id"": ""on"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""bz"", ""type"": ""Bezel - Parameters"", ""inputs"": { ""Height"": ""@three"" } },
        { ""id"": ""b"", ""type"": ""Trilogy Bezel Set"", ""inputs"": { ""Gems"": ""@t.Gems"", ""Side Bezel"": ""@bz.Bezel Parameters"", ""Cut By Ring Size"": ""@on"" } },
        { ""id"": ""pr"", ""type"": ""Advanced Basket - Prong Parameters"", ""inputs"": { ""Position"": ""@half"" } },
        { ""id"": ""ew"", ""type"": ""Trilogy East West"", ""inputs"": { ""Gems"": ""@t.Gems"", ""Prongs"": ""@pr.Prong Parameters"" } },
        { ""id"": ""hp"", ""type"": ""Halo - Prongs Parameters"", ""inputs"": { ""Number of Prongs"": ""@six"" } },
        { ""id"": ""th"", ""type"": ""Trilogy Halo"", ""inputs"": { ""Gems"": ""@t.Gems"", ""Prongs"": ""@hp.Prongs Parameters"", ""Side Separation"": ""@half"" } },
        { ""id"": ""tp"", ""type"": ""Tulip - Prong Parameters"", ""inputs"": { ""Number"": ""@six"" } },
        { ""id"": ""ti"", ""type"": ""Trilogy Individual"", ""inputs"": { ""Gems"": ""@t.Gems"", ""Center A"": ""@tp.Prong Parameters"" } },
        { ""id"": ""rb"", ""type"": ""Trilogy Bezel Set Reader"", ""inputs"": { ""Dictionary"": ""@b.JSON"" } },
        { ""id"": ""re"", ""type"": ""Trilogy East West Reader"", ""inputs"": { ""Dictionary"": ""@ew.JSON"" } },
        { ""id"": ""rh"", ""type"": ""Trilogy Halo Reader"", ""inputs"": { ""Dictionary"": ""@th.JSON"" } },
        { ""id"": ""ri"", ""type"": ""Trilogy Individual Reader"", ""inputs"": { ""Dictionary"": ""@ti.JSON"" } } ] }");
      var gems = r["t"]["Gems"].Cast<GemObject>().ToList();
      // A bezel on each gem; the wired side bezel turns side edition on: the sides 3 high, the centre keeps 2.
      Assert.Equal(3, r["b"]["Breps"].Count);
      // Each bezel's box centre lies within 1.5 of its gem's origin, taken in the same order as
      // the gems.
      Assert.All(Enumerable.Range(0, 3), i => Assert.True(((Brep)r["b"]["Breps"][i]).GetBoundingBox(true).Center.DistanceTo(gems[i].Plane.Origin) < 1.5));
      var bez = Record(r["b"]["JSON"].Single());
      // The centre bezel keeps its default height of 2, and the sides take the wired 3.
      Assert.Equal((2.0, 3.0), ((double)bez["trilogy_bezel_set_center_parameters_height"], (double)bez["trilogy_bezel_set_sides_parameters_height"]));
      Assert.Equal(true, r["rb"]["Cut By Ring Size"].Single());
      // The wired prong list replaces the baskets' four prongs: one prong and the rail per gem.
      Assert.Equal(3 * 2, r["ew"]["Breps"].Count);
      // The reader returns the single centre prong left by the wired prong list.
      Assert.Equal(1, r["re"]["Center Prongs"].Single());
      // A halo per gem: its channel and six prongs; a cutter under each halo stone.
      Assert.Equal(3 * 7, r["th"]["Breps"].Count);
      // Exactly as many cutters as halo stones.
      Assert.Equal(r["th"]["Gems"].Count, r["th"]["Cutters"].Count);
      Assert.Equal(0.5, r["rh"]["Side Separation"].Single());
      // A six-petal tulip on the centre, advanced baskets (four prongs and a rail) on the sides.
      Assert.Equal((6, 2 * 5, 3), (r["ti"]["SubDs"].Count, r["ti"]["Breps"].Count, r["ti"]["Cutters"].Count));
      Assert.Equal("Tulip", r["ri"]["Center Setting"].Single());
    }

    [Fact]
    public void Cluster_GemsRailsProngsAndCentreProngs_Readers()
    {
      // The Gems parameters set a stone size of 1.5 with the lower rail enabled. Five outer prongs
      // are set, and the centre prongs are enabled.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0 } },
        { ""id"": ""size"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 1.5 }, { ""id"": ""on"", ""type"": ""Boolean Toggle"", ""value"": true },
        { ""id"": ""five"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 5 },
        { ""id"": ""gp"", ""type"": ""Cluster - Gems Parameters"", ""inputs"": { ""Gem Size"": ""@size"", ""Lower Rail Enable"": ""@on"" } },
        { ""id"": ""pp"", ""type"": ""Cluster - Prongs Parameters"", ""inputs"": { ""Number"": ""@five"" } },
        { ""id"": ""cp"", ""type"": ""Cluster - Center Prongs Params"", ""inputs"": { ""Enable"": ""@on"" } },
        { ""id"": ""c"", ""type"": ""Cluster"", ""inputs"": { ""Gem"": ""@g.Gem"", ""Gems"": ""@gp.Gems Parameters"", ""Prongs"": ""@pp.Prongs Parameters"", ""Center Prongs"": ""@cp.Center Prongs Params"" } },
        { ""id"": ""rd"", ""type"": ""Cluster Gems Reader"", ""inputs"": { ""Cluster Dictionary"": ""@c.JSON"" } } ] }");
      var centre = (GemObject)r["g"]["Gem"].Single();
      // Stones on the girdle offset by 0.2 + half a stone, with the default 0.15 gap.
      double rail = centre.Gem.SizeX / 2 + 0.95, expected = Math.Floor(64 * rail * Math.Sin(Math.PI / 32) / 1.65);
      Assert.Equal(expected, r["c"]["Gems"].Count);
      // Two stone rails, five outer prongs, the main gem rail, five inner prongs and the four centre prongs.
      Assert.Equal(2 + 5 + 1 + 5 + 4, r["c"]["Breps"].Count);
      var rec = Record(r["c"]["JSON"].Single());
      // The record stores each wired value under its section's prefix.
      Assert.Equal((1.5, true, 5, true), ((double)rec["cluster_gems_gem_size"], (bool)rec["cluster_gems_lower_rail_enable"], (int)rec["cluster_prongs_number"], (bool)rec["cluster_center_prongs_enable"]));
      Assert.Contains("5 prongs", (string)r["c"]["Semantic"].Single());
      Assert.Equal(1.5, (double)r["rd"]["Gem Size"].Single());
    }

    [Fact]
    public void TrilogyTrellis_ProngsDownToTheRing_Rails_Record()
    {
      // "two" lists the same gem twice, so it gets only two gems. The 'g' it refers to is declared
      // after it, so references resolve regardless of order.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""t"", ""type"": ""Three Stones"", ""inputs"": { } },
        { ""id"": ""d"", ""type"": ""Number Slider"", ""max"": 9, ""value"": 1.1 },
        { ""id"": ""sp"", ""type"": ""Trilogy Trellis - Shank Prongs Parameters"", ""inputs"": { ""Prongs Diameter"": ""@d"" } },
        { ""id"": ""tt"", ""type"": ""Trilogy Trellis"", ""inputs"": { ""Gems"": ""@t.Gems"", ""Shank Prongs"": ""@sp.Shank Prongs Parameters"" } },
        { ""id"": ""two"", ""type"": ""Trilogy Trellis"", ""inputs"": { ""Gems"": [""@g.Gem"", ""@g.Gem""] } },
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { } } ] }");
      // Per gem 4 prongs at the girdle, 4 down to the ring and the upper rail; 2 cross prongs.
      Assert.Equal(3 * 9 + 2, r["tt"]["Breps"].Count);
      var lowest = r["tt"]["Breps"].Min(b => ((Brep)b).GetBoundingBox(true).Min.Z);
      double gemZ = ((GemObject)r["t"]["Gems"][0]).Plane.Origin.Z;
      // The lowest point of any brep lies more than 5 below the first gem's origin.
      Assert.True(lowest < gemZ - 5, "the shank prongs reach down to the ring curve");
      Assert.Equal(1.1, (double)Record(r["tt"]["JSON"].Single())["trilogy_trellis_shank_prongs_prongs_diameter"]);
      // With two gems, the component stops with an error that mentions needing 3 valid gems.
      Assert.Contains(r["two"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.Contains("3 valid gems"));
    }

    [Fact]
    public void Azure_CuttersMinimumWallAndCutSolid()
    {
      // Two 0.1 ct gems lie 4 apart on X above a 10 x 6 x 4 box whose top is at z = 0, and Angle 0
      // makes the holes straight. "none" has a unit box and Thickness 5.
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""a"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 0.1, ""Plane"": { ""origin"": [0, 0, 0] } } },
        { ""id"": ""b"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 0.1, ""Plane"": { ""origin"": [4, 0, 0] } } },
        { ""id"": ""z"", ""type"": ""Azure"", ""inputs"": { ""Solid"": { ""box"": [[-3, -3, -4], [7, 3, 0]] }, ""Gems"": [""@a.Gem"", ""@b.Gem""], ""Angle"": 0 } },
        { ""id"": ""none"", ""type"": ""Azure"", ""inputs"": { ""Solid"": { ""box"": [[0, 0, 0], [1, 1, 1]] }, ""Gems"": [""@a.Gem""], ""Thickness"": 5 } } ] }");
      var size = ((GemObject)r["a"]["Gem"].Single()).Gem.SizeX;
      Assert.Equal(2, r["z"]["Cutters"].Count);
      var hole = ((Brep)r["z"]["Cutters"][0]).GetBoundingBox(true);
      // Each hole is the gem size minus 0.6 wide, and its bottom is at z = -3.5, half a unit above
      // the solid's bottom at -4.
      Assert.Equal((Math.Round(size - 0.6, 6), -3.5), (Math.Round(hole.Diagonal.X, 6), Math.Round(hole.Min.Z, 6)));
      // Straight holes 4 apart, each size - 0.6 wide: the wall between them.
      Assert.Equal(4 - (size - 0.6), (double)r["z"]["Min Wall"].Single(), 4);
      // The Min Wall Line is as long as the Min Wall value.
      Assert.Equal(4 - (size - 0.6), ((Line)r["z"]["Min Wall Line"].Single()).From.DistanceTo(((Line)r["z"]["Min Wall Line"].Single()).To), 4);
      // The cut result is one brep whose mesh has more than 12 faces.
      Assert.True(((Brep)r["z"]["Result"].Single()).Mesh.Faces.Count > 12);
      // The unit box with Thickness 5 yields a warning mentioning "No cutters".
      Assert.Contains(r["none"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("No cutters"));
    }
  }
}
