using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Xunit;

using Artisan.Tests.Grasshopper;

namespace Artisan.Tests.Shanks1
{
  public class Shanks1Tests
  {
    // Params components take only wired values: each "name=value" becomes a slider or toggle wired into the input.
    private static string Params(string id, string type, params string[] values)
    {
      var parts = values.Select((v, i) => (name: v.Split('=')[0], value: v.Split('=')[1], id: id + i)).ToList();
      string Source(string v, string sid) => v == "true" || v == "false" ? $"{{ \"id\": \"{sid}\", \"type\": \"Boolean Toggle\", \"value\": {v} }}"
        : double.TryParse(v, out _) ? $"{{ \"id\": \"{sid}\", \"type\": \"Number Slider\", \"min\": -100, \"max\": 100, \"value\": {v} }}"
        : $"{{ \"id\": \"{sid}\", \"type\": \"Panel\", \"value\": \"{v}\" }}";
      return string.Join(",", parts.Select(p => Source(p.value, p.id))) + $", {{ \"id\": \"{id}\", \"type\": \"{type}\", \"inputs\": {{ "
        + string.Join(", ", parts.Select(p => $"\"{p.name}\": \"@{p.id}\"")) + " } }";
    }


    [Fact]
    public void Job1_Classic_BandGemsRecordSchemeParts_ReadBack()
    {
      var r = Gh.Solve("{ \"components\": [ " + "{ \"id\": \"d\", \"type\": \"Number Slider\", \"min\": 10, \"max\": 30, \"value\": 17.0 }, "
        + Params("top", "Classic - Profile With Enable", "Width=3", "Height=2") + ", "
        + Params("gems", "Classic - Gems Parameters", "Enabled=true", "Gem Size=2", "Angle=60", "Min Distance=0.2") + ", "
        + "{ \"id\": \"c\", \"type\": \"Classic\", \"inputs\": { \"Ring Diameter\": \"@d\", \"Top Profile\": \"@top.Classic Profile Params\", \"Gems\": \"@gems.Classic Gems Params\" } },"
        + "{ \"id\": \"p\", \"type\": \"Panel\", \"inputs\": { \"Text\": \"@c.JSON\" } },"
        + "{ \"id\": \"rd\", \"type\": \"Classic Top Reader\", \"inputs\": { \"Classic\": \"@p\" } } ] }");
      var box = ((Brep)r["c"]["Breps"][0]).GetBoundingBox(true);
      Assert.Equal(17 + 2 * 2, box.Diagonal.X, 1);
      Assert.Equal(3, box.Diagonal.Y, 6);
      var gems = r["c"]["Gems"].Cast<GemObject>().ToList();
      // 60 degrees on the circle of radius 8.5 + 2 - 0.1 hold 1 + floor(10.88 / 2.2) = 5 gems of 2 mm.
      Assert.Equal(5, gems.Count);
      Assert.All(gems, g => Assert.Equal(2, g.Gem.SizeX, 6));
      Assert.Equal(new Point3d(0, 0, 8.5), (Point3d)r["c"]["Magnet Finger Size Top"][0]);
      var json = (Dictionary<string, object>)r["c"]["JSON"][0];
      Assert.Equal(3.0, json["classic_top_width"]);
      Assert.Equal(true, json["classic_gems_enable"]);
      Assert.Contains("classic_top_width", (string)r["c"]["Scheme"][0]);
      Assert.Equal(2, r["c"]["Parts"].Count);
      Assert.Equal(3.0, r["rd"]["Width"][0]);
      Assert.Equal(2.0, r["rd"]["Height"][0]);
    }
  }
}
