using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Gemsets1
{
  public class Gemsets1Tests
  {
    private const string Gem = @"{ ""id"": ""gem"", ""type"": ""Gem"", ""inputs"": { ""Width"": 5.0, ""Plane"": { ""origin"": [0, 0, 2] } } },";

    /// <summary>Panels holding the values, so the inputs they feed count as wired.</summary>
    private static string Panels(params (string id, object value)[] values) =>
      string.Concat(values.Select(v => $@"{{ ""id"": ""{v.id}"", ""type"": ""Panel"", ""value"": ""{Convert.ToString(v.value, System.Globalization.CultureInfo.InvariantCulture)}"" }},"));

    private static BoundingBox Box(IEnumerable<object> geometry)
    {
      var box = BoundingBox.Empty;
      foreach (GeometryBase g in geometry) box.Union(g.GetBoundingBox(true));
      return box;
    }

    private static Dictionary<string, object> Record(GrasshopperHost.ComponentResult r) => (Dictionary<string, object>)r["JSON"].Single();

    private static Dictionary<string, object> Part(object part) =>
      (Dictionary<string, object>)part.GetType().GetMethod("Describe").Invoke(part, null);

    [Fact]
    public void Job1_Bezel_SectionsRecordSemanticSchemeParts_RecordUnderSection_BadJson()
    {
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
      Assert.Equal((6.2, 0.0, 2.5), (Math.Round(box.Diagonal.X, 1), Math.Round(box.Min.Z, 6), Math.Round(box.Max.Z, 6)));
      var record = Record(r["bz"]);
      Assert.Equal((2.5, true, 6, true), (record["bezel_height"], record["bezel_cutter_enable"], record["bezel_cutter_number"], record["bezel_airgap_enable"]));
      Assert.Equal(2.5, r["rp"]["Height"].Single());
      Assert.StartsWith("Bezel with a height of 2.50mm, a base 0.70mm wide", (string)r["bz"]["Semantic"].Single());
      Assert.Contains("with cutters with a profile of", (string)r["bz"]["Semantic"].Single());
      Assert.Equal(new object[] { "gemset.main", "metal", 1 }, new[] { "part", "kind", "piece_count" }.Select(k => Part(r["bz"]["Parts"].Single())[k]));
      var record2 = Record(r["bz2"]);
      Assert.Equal((1.8, 0.3), (record2["bezel_height"], record2["bezel_gem_inside"]));
      Assert.Contains(r["bad"].Messages, m => m.Key == GH_RuntimeMessageLevel.Error);
      Assert.Empty(r["bad"]["Breps"]);
      Assert.Contains("gemset.bezel_height", (string)r["bad"]["Scheme"].Single());
    }
  }
}
