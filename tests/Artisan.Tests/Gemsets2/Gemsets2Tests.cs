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
  }
}
