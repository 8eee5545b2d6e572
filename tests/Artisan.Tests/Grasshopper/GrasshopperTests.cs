using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Xunit;

namespace Artisan.Tests.Grasshopper
{
  public class GrasshopperTests
  {
    [Fact]
    public void Job1_HostLoadsGha_ListsComponents_ReordersTabsOnCanvas()
    {
      string output = Gh.RunHost(true);
      Assert.Contains("Loaded Artisan for Grasshopper", output);
      Assert.Contains("PriorityLoad ArtisanTabOrderPriority: Proceed", output);
      Assert.Contains("  Utils: Counter, Dictionary Query, GH Path,", output);
      Assert.Contains("  Sizes: Ring Sizes - Australia,", output);
      // Built-in first, then alphabetical: Params, Artisan, Manufacturing, Shanks before the reorder.
      Assert.Contains("Ribbon tabs: Params, Manufacturing, Artisan, Shanks", output);
    }

    [Fact]
    public void Job2_WithoutTorteLor_EveryComponentReportsLicence()
    {
      var literal = new System.Collections.Generic.Dictionary<System.Type, JToken>
      {
        [typeof(Param_Integer)] = 1, [typeof(Param_Number)] = 1.0, [typeof(Param_String)] = "a",
        [typeof(Param_Boolean)] = true, [typeof(Param_GenericObject)] = "a",
        [typeof(Param_Plane)] = JObject.Parse("{origin:[0,0,0]}"), [typeof(Param_Geometry)] = JObject.Parse("{box:[[0,0,0],[1,1,1]]}"),
      };
      var components = Gh.Loader.Proxies.Where(p => typeof(GH_Component).IsAssignableFrom(p.Type)).Select(p => new JObject
      {
        ["id"] = p.Type.Name, ["type"] = p.Type.Name,
        ["inputs"] = new JObject(((GH_Component)System.Activator.CreateInstance(p.Type)).Params.Input.Select(i => new JProperty(i.Name, literal[i.GetType()]))),
      }).ToList();
      Assert.Equal(18, components.Count);

      Gh.Licence(false);
      var results = new GrasshopperHost.DefinitionSolver(Gh.Loader).Solve(new JObject { ["components"] = new JArray(components) }.ToString());
      foreach (var r in results.Where(r => r.Type != "TorteLorSettingsComponent"))
      {
        Assert.Contains(r.Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.StartsWith("The TorteLor plugin is not loaded"));
        Assert.All(r.Outputs, o => Assert.Empty(o.Value));
      }
      Assert.Equal("TorteLor license: not found or invalid", results.Single(r => r.Type == "TorteLorSettingsComponent")["License Type"].Single());

      string run = Gh.RunHost(false, Gh.RepoFile("examples/ring_size.json"));
      Assert.Equal(2, run.Split('\n').Count(l => l.StartsWith("  Error: The TorteLor plugin is not loaded")));
      Assert.Contains("  Ring Sizes - Europe: 17.2", run);
    }
  }
}
