/*
 * Tests the host and plug-in as a whole: running the host exe, the licence gate on every
 * component, the value lists and default-value components, the selector hub and SKU combiner, the
 * utility and layout components, and the loader's refusal of taken Guids. Most tests solve JSON
 * definitions through Gh.Solve, which first marks the gate as passed. The licence test instead
 * resets the gate and calls DefinitionSolver directly. All of them except the last use the one
 * shared loader from Gh.Loader.
 */
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Xunit;

namespace Artisan.Tests.Grasshopper
{
  public class GrasshopperTests
  {
    [Fact]
    public void HostLoadsGha_ListsComponents_ReordersTabsOnCanvas()
    {
      // The host is run under xvfb-run with no arguments, and its standard output is checked for
      // the load line, the priority-load result, the per-tab component listings and the final tab
      // order.
      string output = Gh.RunHost(true);
      Assert.Contains("Loaded Artisan for Grasshopper", output);
      Assert.Contains("PriorityLoad ArtisanTabOrderPriority: Proceed", output);
      Assert.Contains("  Utils: Counter, Dictionary Query, GH Path,", output);
      Assert.Contains("  Sizes: Ring Sizes - Australia,", output);
      // Built-in first, then alphabetical: Params, Artisan, Manufacturing, Shanks before the reorder.
      Assert.Contains("Ribbon tabs: Params, Manufacturing, Artisan, ", output);
    }

    [Fact]
    public void WithoutTorteLor_EveryComponentReportsLicence()
    {
      // Maps each Grasshopper parameter type to a JSON literal the solver accepts for it. Inputs
      // of any other type get no value.
      var literal = new System.Collections.Generic.Dictionary<System.Type, JToken>
      {
        [typeof(Param_Integer)] = 1, [typeof(Param_Number)] = 1.0, [typeof(Param_String)] = "a",
        [typeof(Param_Boolean)] = true, [typeof(Param_GenericObject)] = "a",
        [typeof(Param_Plane)] = JObject.Parse("{origin:[0,0,0]}"), [typeof(Param_Geometry)] = JObject.Parse("{box:[[0,0,0],[1,1,1]]}"),
        [typeof(Param_Mesh)] = JObject.Parse("{box:[[0,0,0],[1,1,1]]}"), [typeof(Param_Point)] = "0,0,0", [typeof(Param_Curve)] = JObject.Parse("{polyline:[[0,0,0],[1,0,0]]}"),
        [typeof(Param_Interval)] = 1, [typeof(Param_Colour)] = 1,
        [typeof(Param_Surface)] = JObject.Parse("{surface:[[[0,0,0],[1,0,0]],[[0,1,0],[1,1,0]]]}"), [typeof(Param_Brep)] = JObject.Parse("{box:[[0,0,0],[1,1,1]]}"),
      };
      // Builds one component per GH_Component proxy, with the class name as both id and type. A
      // fresh instance is created to read its inputs, and only the first input of each name is
      // kept, because a JObject cannot hold two properties with the same name.
      var components = Gh.Loader.Proxies.Where(p => typeof(GH_Component).IsAssignableFrom(p.Type)).Select(p => new JObject
      {
        ["id"] = p.Type.Name, ["type"] = p.Type.Name,
        ["inputs"] = new JObject(((GH_Component)System.Activator.CreateInstance(p.Type)).Params.Input.Where(i => literal.ContainsKey(i.GetType())).GroupBy(i => i.Name).Select(g => g.First()).Select(i => new JProperty(i.Name, literal[i.GetType()]))),
      }).ToList();
      // Inputs no literal can give (gem objects) stay empty: those components don't solve and output nothing.
      var unfed = Gh.Loader.Proxies.Where(p => typeof(GH_Component).IsAssignableFrom(p.Type)
        && ((GH_Component)System.Activator.CreateInstance(p.Type)).Params.Input.Any(i => !i.Optional && !literal.ContainsKey(i.GetType()))).Select(p => p.Type.Name).ToList();
      // This equality shows that every GH_Component proxy belongs to the plug-in, so the
      // definition holds exactly the plug-in's components.
      Assert.Equal(Gh.Loader.Proxies.Count(p => !p.BuiltIn && typeof(GH_Component).IsAssignableFrom(p.Type)), components.Count);

      // Setting the gate to "not checked yet" makes each component run its own licence check
      // during the solve. Gh.Solve is bypassed because it would set the gate back to passed.
      Gh.Licence(false);
      var results = new GrasshopperHost.DefinitionSolver(Gh.Loader).Solve(new JObject { ["components"] = new JArray(components) }.ToString());
      // The settings component reports the licence state instead of failing, so it is checked on
      // its own after the loop.
      foreach (var r in results.Where(r => r.Type != "TorteLorSettingsComponent"))
      {
        // Unfed components never reach the licence check, so only their empty outputs are
        // asserted.
        if (unfed.Contains(r.Type)) { Assert.All(r.Outputs, o => Assert.Empty(o.Value)); continue; }
        Assert.Contains(r.Messages, m => m.Key == GH_RuntimeMessageLevel.Error && m.Value.StartsWith("The TorteLor plugin is not loaded"));
        // Server tools put the licence message in their report; the others output nothing.
        Assert.All(r.Outputs, o => Assert.True(o.Value.Count == 0 || ((string)o.Value[0] == "" || ((string)o.Value[0]).Contains("TorteLor plugin is not loaded")) && r.Type.EndsWith("ServerComponent")));
      }
      Assert.Equal("TorteLor license: not found or invalid", results.Single(r => r.Type == "TorteLorSettingsComponent")["License Type"].Single());

      // The example definition runs in a separate host process without a display: two of its
      // components report the licence error, while the Europe ring size still comes out as 17.2.
      string run = Gh.RunHost(false, Gh.RepoFile("examples/ring_size.json"));
      Assert.Equal(2, run.Split('\n').Count(l => l.StartsWith("  Error: The TorteLor plugin is not loaded")));
      Assert.Contains("  Ring Sizes - Europe: 17.2", run);
    }

    [Fact]
    public void DefaultValues_RingSizeDiameter_ValueLists()
    {
      // Collects the class name of every value list the plug-in adds. Each one is placed in the
      // definition with its default selection as both id and type.
      var lists = Gh.Loader.Proxies.Where(p => !p.BuiltIn && typeof(GH_ValueList).IsAssignableFrom(p.Type)).Select(p => p.Type.Name).ToList();
      // British size 'N 1/2' wired into Default Value Double overrides its default of 12, giving
      // 17.13. The unwired Int falls back to 9. The String input takes the China list's output as
      // the text "17.75".
      var r = Gh.Solve("{components:[" + string.Concat(lists.Select(l => $"{{id:'{l}',type:'{l}'}},")) +
        "{id:'size',type:'Ring Sizes - British',value:'N 1/2'}," +
        "{id:'wired',type:'Default Value Double',inputs:{Double:'@size.Value','Default Double':12}}," +
        "{id:'unwired',type:'Default Value Int',inputs:{'Default Int':9}}," +
        "{id:'text',type:'Default Value String',inputs:{String:'@RingSystemChinaValueList.x','Default String':'none'}}]}");
      Assert.Equal(17.13, r["wired"]["Double"].Single());
      Assert.Equal(9, r["unwired"]["Int"].Single());
      Assert.Equal("17.75", r["text"]["String"].Single());
      // Every value list in the plug-in loads (none refused for a taken Guid).
      Assert.Equal(Gh.Loader.Proxies.First(p => !p.BuiltIn).Type.Assembly.GetExportedTypes().Count(t => typeof(GH_ValueList).IsAssignableFrom(t) && !t.IsAbstract), lists.Count);
      Assert.All(lists, l => Assert.Single(r[l].Outputs.Single().Value));
      // Nineteen lists default to a number strictly between 11 and 26. The two checked next
      // default to strings.
      Assert.Equal(19, lists.Count(l => r[l].Outputs.Single().Value.Single() is double d && d > 11 && d < 26));
      Assert.Equal("DIAMOND", r["CompoundValueList"].Outputs.Single().Value.Single());
      Assert.Equal("GEM_SHAPE", r["SelectorTypeValueList"].Outputs.Single().Value.Single());
    }

    /// <summary>
    /// A format string where {0} serves as both the id and the selector type and {1} is the
    /// ui_index; the doubled braces are literal. Its panel holds one well-formed "value,sku,name"
    /// line and one line with no commas.
    /// </summary>
    private const string Selector = "{{id:'{0}',type:'Selector',inputs:{{type:'{0}',name:'N',ui_index:{1},page_index:0,Panel:['v1,S1,One','bad line']}}}},";

    [Fact]
    public void SelectorHubJson_UiIndexChecked_SkuCombinerWritesFile()
    {
      // GEM takes ui_index a and METAL takes b, wired into the hub's S1 and 'Selector 2' inputs.
      string Hub(int a, int b) => "{components:[" + string.Format(Selector, "GEM", a) + string.Format(Selector, "METAL", b) +
        "{id:'hub',type:'Selector Hub',inputs:{S1:'@GEM.Selector','Selector 2':'@METAL.Selector'}}]}";
      // With -1 and 1, the JSON still lists the selectors as ui_index 0 and 1 with matching
      // sku_index, and only the well-formed panel line becomes an item.
      var json = JObject.Parse((string)Gh.Solve(Hub(-1, 1))["hub"]["JSON"].Single());
      Assert.Equal(new[] { 0, 1 }, json["selectors"].Select(s => (int)s["ui_index"]));
      Assert.Equal(new[] { 0, 1 }, json["selectors"].Select(s => (int)s["sku_index"]));
      Assert.Equal("S1", (string)json["selectors"][0]["items"].Single()["sku"]);
      // For (0, 2), the second selector should be 1 but is 2. For (1, 1), the first should be 0
      // but is 1. Either way the hub outputs no JSON and exactly one message.
      foreach (var (a, b, found) in new[] { (0, 2, 2), (1, 1, 1) })
      {
        var hub = Gh.Solve(Hub(a, b))["hub"];
        Assert.Empty(hub["JSON"]);
        Assert.Contains($"Expected index {(found == 2 ? 1 : 0)} but found {found}", hub.Messages.Single().Value);
      }

      string dir = Path.Combine(Path.GetTempPath(), "skus" + System.Guid.NewGuid().ToString("N"));
      // Two geometric codes times two metals times one gem for G1 gives four variants. They are
      // numbered with the prefix and five digits from 00001, and the fourth is G2-W-D.
      var sku = Gh.Solve("{components:[{id:'c',type:'SKU Combiner',inputs:{Enabled:true,Prefix:'RIN',Path:'" + dir +
        "','SKU Geometric':['G1','G2'],M1:['gold,Y,Gold','white,W,White'],G1:['dia,D,Diamond']}}]}")["c"];
      Assert.Equal(new object[] { "RIN-00001", "RIN-00002", "RIN-00003", "RIN-00004" }, sku["SKU"]);
      Assert.Equal(4, sku["Max"].Single());
      Assert.Equal("G2-W-D", (string)JArray.Parse((string)sku["JSON"].Single())[3]["variant_code"]);
      // The file is named by the prefix plus "_skus.json" inside Path and holds the same text as
      // the JSON output.
      Assert.Equal(sku["JSON"].Single(), File.ReadAllText(Path.Combine(dir, "RIN_skus.json")));
      Assert.Equal("4 SKUs", sku.Message);
      Directory.Delete(dir, true);
    }

    [Fact]
    public void DictionaryQuery_StringInList_Counter_GhPathAndFileName()
    {
      // The definition's own path "/defs/rings/ring.json" is passed to the solver. GH Path with a
      // folder that does not exist resolves to that path's folder, and Resolve GH File Name splits
      // it into a name without extension and a folder.
      var r = Gh.Solve("{components:[{id:'d',type:'Dictionary Query',inputs:{Dictionary:{a:1,b:'x'},Key:'b'}}," +
        "{id:'miss',type:'Dictionary Query',inputs:{Dictionary:{a:1},Key:'z'}}," +
        "{id:'s',type:'String In List',inputs:{Text:'Round',List:['ROUND','Round']}}," +
        "{id:'n',type:'Counter',inputs:{Run:true,Max:3,Interval:5}}," +
        "{id:'p',type:'GH Path',inputs:{'Custom Path':'/no/such/dir'}},{id:'f',type:'Resolve GH File Name'}]}", "/defs/rings/ring.json");
      Assert.Equal("x", r["d"]["Value"].Single());
      Assert.Equal(new object[] { "a", "b" }, r["d"]["Keys"]);
      // A missing key gives a single message naming the key in quotes, with no value.
      Assert.Equal("Key 'z' not found in Dictionary.", r["miss"].Messages.Single().Value);
      Assert.Equal(true, r["s"]["Exists"].Single());
      // With Run on, the counter reaches its Max of 3.
      Assert.Equal(3, r["n"]["Count"].Single());
      Assert.Equal("/defs/rings", r["p"]["Resolved Path"].Single());
      Assert.Equal("ring", r["f"]["Name"].Single());
      Assert.Equal("/defs/rings", r["f"]["Folder"].Single());
    }

    [Fact]
    public void PlaneTranslate_Magnets_ProgressBar_DistributeAndCopies()
    {
      // The plane's X axis is world Y and its normal is (0,1,0) x (-1,0,0) = (0,0,1). So X = 2
      // moves the origin 2 along world Y and Z = 1 moves it 1 up: (1,0,0) becomes (1,2,1).
      var r = Gh.Solve("{components:[{id:'t',type:'Plane Translate',inputs:{Plane:{origin:[1,0,0],xaxis:[0,1,0],yaxis:[-1,0,0]},X:2,Z:1}}," +
        "{id:'m',type:'Magnets',inputs:{Geometry:[{box:[[0,0,0],[4,2,6]]}]}}," +
        "{id:'b',type:'Progress Bar',inputs:{Current:1,Max:3}}," +
        "{id:'d',type:'Distribute',inputs:{Pieces:[{box:[[2,3,1],[7,8,4]]},{box:[[0,0,0],[1,1,1]]}]}}," +
        "{id:'c',type:'Copies',inputs:{Piece:[{box:[[0,0,0],[1,4,1]]}],Copies:2,Gap:1}}]}");
      Assert.Equal("1,2,1", ((Plane)r["t"]["Plane"].Single()).Origin.ToString());
      // For the 4 x 2 x 6 box, the top magnet sits at the centre of the top face (2,1,6) and the
      // east magnet at the centre of the face at x = 4 (4,1,3).
      Assert.Equal("2,1,6", ((Plane)r["m"]["Top"].Single()).Origin.ToString());
      Assert.Equal("4,1,3", ((Plane)r["m"]["East"].Single()).Origin.ToString());
      Assert.Equal(new object[] { 4.0, 2.0, 6.0 }, new[] { "Width", "Depth", "Height" }.Select(o => r["m"][o].Single()));
      Assert.Equal(33.3, r["b"]["Percentage"].Single());
      // A 20-character bar with round(20 / 3) = 7 filled cells, then the percentage to one decimal
      // and the raw count.
      Assert.Equal(new string('█', 7) + new string('░', 13) + " 33.3%  (1/3)", r["b"].Message);
      string Box(object g) => ((Mesh)g).GetBoundingBox(true).ToString();
      // The first box moves by (-2,-8,-1) so that its min X, max Y and min Z lie on zero. The
      // second is placed 0.5 past it in X, with its max Y also on 0.
      Assert.Equal(new[] { "(0,-5,0)-(5,0,3)", "(5.5,-1,0)-(6.5,0,1)" }, r["d"]["Pieces"].Select(Box));
      Assert.Equal(Transform.Translation(-2, -8, -1).ToString(), r["d"]["Transforms"][0].ToString());
      // The original plus two copies, each shifted -5 in Y: the piece's length of 4 plus the gap
      // of 1. That makes three meshes and three transforms.
      Assert.Equal(new[] { "(0,0,0)-(1,4,1)", "(0,-5,0)-(1,-1,1)", "(0,-10,0)-(1,-6,1)" }, r["c"]["Copies"].Select(Box));
      Assert.Equal(3, r["c"]["Transforms"].Count);
    }

    [Fact]
    public void Loader_RefusesObjectsWhoseComponentGuidIsTaken()
    {
      // A fresh loader is used so the shared one stays untouched. Loading the same .gha twice
      // makes each plug-in object's Guid already taken the second time, and every refusal logs a
      // line starting "Refused ".
      var loader = new GrasshopperHost.GhaLoader();
      loader.Load(GrasshopperHost.GhaLoader.FindGha());
      loader.Load(GrasshopperHost.GhaLoader.FindGha());
      Assert.Equal(loader.Proxies.Count(p => !p.BuiltIn), loader.Log.Count(l => l.StartsWith("Refused ")));
    }
  }
}
