using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Gemsets2
{
  public class Gemsets2Tests
  {
    private static Dictionary<string, object> Record(object o) => (Dictionary<string, object>)o;
    private static string Json(object o) => Newtonsoft.Json.JsonConvert.SerializeObject(o).Replace("\"", "\\\"");

    [Fact]
    public void Job1_Halo_GemsAroundTheCentreGem_Magnets_Record_Readers()
    {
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
      Assert.Equal(7, r["h"]["Breps"].Count);
      var east = (Plane)r["h"]["Magnet East"].Single();
      Assert.Equal(centre.Gem.SizeX / 2 + 1.2, east.Origin.X, 1);
      Assert.Equal(-east.Origin.X, ((Plane)r["h"]["Magnet West"].Single()).Origin.X, 6);
      var rec = Record(r["h"]["JSON"].Single());
      Assert.Equal((1.2, "SHARED", 6), ((double)rec["halo_gems_gem_size"], (string)rec["halo_gems_setting_mode"], (int)rec["halo_prongs_number_of_prongs"]));
      Assert.Contains("6 prongs", (string)r["h"]["Semantic"].Single());
      Assert.Contains("gemset.halo_gems_gem_size", (string)r["h"]["Scheme"].Single());
      Assert.Equal(3, r["h"]["Parts"].Count);
      // The record is read back: the wired Gems section wins over it, the rest (6 prongs, SHARED) stays.
      Assert.True(r["h2"]["Gems"].Count < expected);
      Assert.Equal(7, r["h2"]["Breps"].Count);
      Assert.Equal(1.0, (double)r["rd"]["Channel Width"].Single());
      Assert.Equal("SHARED", r["gr"]["Type Prong"].Single());
    }

    [Fact]
    public void Halo_BadJson_StopsWithAnError()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""g"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 1.0 } },
        { ""id"": ""bad"", ""type"": ""Halo"", ""inputs"": { ""Gem"": ""@g.Gem"", ""JSON"": ""{not json"" } } ] }");
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      Assert.Empty(r["bad"]["Breps"]);
    }
    [Fact]
    public void Job3_Cluster_GemsRailsProngsAndCentreProngs_Readers()
    {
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
      Assert.Equal((1.5, true, 5, true), ((double)rec["cluster_gems_gem_size"], (bool)rec["cluster_gems_lower_rail_enable"], (int)rec["cluster_prongs_number"], (bool)rec["cluster_center_prongs_enable"]));
      Assert.Contains("5 prongs", (string)r["c"]["Semantic"].Single());
      Assert.Equal(1.5, (double)r["rd"]["Gem Size"].Single());
    }

    [Fact]
    public void Job5_TrilogyTrellis_ProngsDownToTheRing_Rails_Record()
    {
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
      Assert.True(lowest < gemZ - 5, "the shank prongs reach down to the ring curve");
      Assert.Equal(1.1, (double)Record(r["tt"]["JSON"].Single())["trilogy_trellis_shank_prongs_prongs_diameter"]);
      Assert.Contains(r["two"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.Contains("3 valid gems"));
    }

    [Fact]
    public void Job6_Azure_CuttersMinimumWallAndCutSolid()
    {
      var r = Gh.Solve(@"{ ""components"": [
        { ""id"": ""a"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 0.1, ""Plane"": { ""origin"": [0, 0, 0] } } },
        { ""id"": ""b"", ""type"": ""Gem by Carat"", ""inputs"": { ""Carat"": 0.1, ""Plane"": { ""origin"": [4, 0, 0] } } },
        { ""id"": ""z"", ""type"": ""Azure"", ""inputs"": { ""Solid"": { ""box"": [[-3, -3, -4], [7, 3, 0]] }, ""Gems"": [""@a.Gem"", ""@b.Gem""], ""Angle"": 0 } },
        { ""id"": ""none"", ""type"": ""Azure"", ""inputs"": { ""Solid"": { ""box"": [[0, 0, 0], [1, 1, 1]] }, ""Gems"": [""@a.Gem""], ""Thickness"": 5 } } ] }");
      var size = ((GemObject)r["a"]["Gem"].Single()).Gem.SizeX;
      Assert.Equal(2, r["z"]["Cutters"].Count);
      var hole = ((Brep)r["z"]["Cutters"][0]).GetBoundingBox(true);
      Assert.Equal((Math.Round(size - 0.6, 6), -3.5), (Math.Round(hole.Diagonal.X, 6), Math.Round(hole.Min.Z, 6)));
      // Straight holes 4 apart, each size - 0.6 wide: the wall between them.
      Assert.Equal(4 - (size - 0.6), (double)r["z"]["Min Wall"].Single(), 4);
      Assert.Equal(4 - (size - 0.6), ((Line)r["z"]["Min Wall Line"].Single()).From.DistanceTo(((Line)r["z"]["Min Wall Line"].Single()).To), 4);
      Assert.True(((Brep)r["z"]["Result"].Single()).Mesh.Faces.Count > 12);
      Assert.Contains(r["none"].Messages, m => m.Key == GH_RuntimeMessageLevel.Warning && m.Value.Contains("No cutters"));
    }
  }
}
