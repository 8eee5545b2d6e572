using System;
using System.Linq;
using Artisan.Tests.Grasshopper;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Tools;
using Xunit;

namespace Artisan.Tests.Server
{
  public class ServerTests
  {
    [Fact]
    public void OpenRouter_PostsChatRequest_OutputsReplyAndRawJson()
    {
      string sent = null;
      int status = 200;
      using var server = new TestServer(body => { sent = body; return (status, status == 200 ? "{choices:[{message:{content:'Hello'}}]}" : "{error:'no credit'}"); });
      Environment.SetEnvironmentVariable("OPENROUTER_BASE_URL", "http://127.0.0.1:" + server.Port + "/api/v1");
      string def = "{components:[{id:'ai',type:'OpenRouter',inputs:{Send:true,'API Key':'sk-1',Model:'m/x','System Prompt':'Be brief.',Message:'Hi'}}]}";
      var r = Gh.Solve(def)["ai"];
      Assert.Equal("Hello", r["Response"][0]);
      Assert.Contains("Hello", (string)r["Raw JSON"][0]);
      Assert.Equal("Bearer sk-1", server.Headers["Authorization"]);
      var request = JObject.Parse(sent);
      Assert.Equal("m/x", (string)request["model"]);
      Assert.Equal("system|Be brief.|user|Hi", string.Join("|", request["messages"].Values<JObject>().SelectMany(m => new[] { (string)m["role"], (string)m["content"] })));

      status = 402;
      r = Gh.Solve(def)["ai"];
      Assert.Equal("", r["Response"][0]);
      Assert.Equal("{error:'no credit'}", r["Raw JSON"][0]);
      Assert.Contains(r.Messages, m => m.Value.StartsWith("Request failed: 402"));
    }
    // An open box (no top): five quads of a unit cube.
    private const string OpenBoxObj = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 4 3 2\nf 1 2 6 5\nf 2 3 7 6\nf 3 4 8 7\nf 4 1 5 8\n";

    private static JObject Repair(TestServer server, string file, string options = "{}")
    {
      string def = new JObject { ["components"] = new JArray(new JObject { ["id"] = "r", ["type"] = "Artisan Repair (Server)",
        ["inputs"] = new JObject { ["File URL"] = server.Url.Replace("/mcp", file), ["Output URL"] = server.Url.Replace("/mcp", "/out.stl"), ["Options"] = options } }) }.ToString();
      return JObject.Parse((string)Gh.Solve(def)["r"]["Report"][0]);
    }

    [Fact]
    public void RepairServer_ClosesObjAndUploadsStl_ReportsBeforeAndAfter()
    {
      using var server = new TestServer(_ => (405, ""));
      server.Files["/box.obj"] = System.Text.Encoding.ASCII.GetBytes(OpenBoxObj);
      var report = Repair(server, "/box.obj");
      Assert.Equal("repair", (string)report["tool"]);
      Assert.Equal("{closed:false,nakedEdges:4,triangles:10}", Pick(report["before"]));
      Assert.Equal("{closed:true,nakedEdges:0,triangles:14}", Pick(report["after"]));
      Assert.Equal(1.0, (double)report["after"]["volumeMm3"], 3);
      Assert.Equal(84 + 50 * 14, server.Files["/out.stl"].Length);
    }

    [Fact]
    public void RepairServer_MissingFileOrBadOptions_GiveErrorReports()
    {
      using var server = new TestServer(_ => (405, ""));
      Assert.Equal("{\"error\":\"The file could not be downloaded (404 Not Found).\",\"retryable\":true}", Repair(server, "/none.obj").ToString(Newtonsoft.Json.Formatting.None));
      Assert.Equal("Option \"minEdgeLength\" must not be greater than \"maxEdgeLength\".", (string)Repair(server, "/none.obj", "{minEdgeLength:5,maxEdgeLength:1}")["error"]);
      Assert.False(server.Files.ContainsKey("/out.stl"));
    }

    private static string Tool(string type, TestServer server, string file, string options) =>
      new JObject { ["components"] = new JArray(new JObject { ["id"] = "t", ["type"] = type,
        ["inputs"] = new JObject { ["File URL"] = file.StartsWith("http") ? file : server.Url.Replace("/mcp", file), ["Output URL"] = server.Url.Replace("/mcp", "/out.stl"), ["Options"] = options } }) }.ToString();

    [Fact]
    public void ExportStlServer_MeshesTheExported3dm_PutsTheStl_ReportsWeightAndGlb()
    {
      string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "artisan-server-" + Guid.NewGuid().ToString("N"));
      var made = Gh.Solve(@"{components:[{id:'3dm', type:'Exporter 3DM Files', inputs:{Enabled:true, 'Long Geometric SKU':'R-1', Path:'" + dir.Replace("\\", "\\\\")
        + "', 'Metal 01':{box:[[0,0,0],[10,20,30]]}, 'Metal 02':{box:[[20,0,0],[30,10,10]]}}}]}");
      using var server = new TestServer(_ => (405, ""));
      server.Files["/r.3dm"] = System.IO.File.ReadAllBytes((string)made["3dm"]["File Paths"].Single());
      var r = Gh.Solve(Tool("Artisan Export STL (Server)", server, "/r.3dm", "{metal:'Platinum950',glb:true}"))["t"];
      var report = JObject.Parse((string)r["Report"][0]);
      Assert.Equal("metal", (string)report["parts"]);
      Assert.Equal(2, (int)report["pieces"]);
      Assert.Equal(24, (int)report["meshed"]["triangles"]);
      Assert.Equal(7000, (double)report["stl"]["volumeMm3"], 3);
      Assert.Equal("Platinum950", (string)report["alloy"]);
      Assert.Equal(Math.Round(WeightTools.GetMetalGetWeight(ShapesKernel.Enums.Metal.Platinum950, 7000), 4), (double)report["weightG"]);
      Assert.Equal(84 + 50 * 24, server.Files["/out.stl"].Length);
      var glb = SharpGLTF.Schema2.ModelRoot.ParseGLB(new ArraySegment<byte>(Convert.FromBase64String((string)r["GLB"][0])), null);
      Assert.Equal(24, glb.LogicalMeshes.Sum(m => m.Primitives.Sum(p => p.GetIndices().Count / 3)));

      report = JObject.Parse((string)Gh.Solve(Tool("Artisan Export STL (Server)", server, "http://127.0.0.1:" + TestServer.FreePort() + "/r.3dm", "{}"))["t"]["Report"][0]);
      Assert.StartsWith("The file could not be downloaded (", (string)report["error"]);
      Assert.True((bool)report["retryable"]);
    }

    [Fact]
    public void StandardizeTechServer_ReportsWeightsGemCountsAndRingSize_WithGlb()
    {
      // The 3DM exporter's file (a band on Metal 01, a box on Metal 02), then two gems with their data and the alloys added in Rhino.
      string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "artisan-server-" + Guid.NewGuid().ToString("N"));
      var made = Gh.Solve(@"{components:[{id:'d', type:'Number Slider', min:10, max:30, value:17.0}, {id:'band', type:'Wedding Band', inputs:{'Ring Diameter':'@d'}}, {id:'gem', type:'Gem by Carat', inputs:{Carat:[0.5,0.1]}},
        {id:'3dm', type:'Exporter 3DM Files', inputs:{Enabled:true, 'Long Geometric SKU':'R-3', Path:'" + dir.Replace("\\", "\\\\") + "', 'Metal 01':'@band.BReps', 'Metal 02':{box:[[-1,-1,9],[1,1,11]]}}}]}");
      string file = (string)made["3dm"]["File Paths"].Single();
      var doc = RhinoDoc.OpenHeadless(file);
      int gems = doc.Layers.Add("Gems", System.Drawing.Color.White);
      foreach (var gem in made["gem"]["Gem"].Cast<GemObject>())
      {
        var mesh = gem.GetMesh();
        mesh.UserDictionary.Set("ObjectType", "DiamondCertified");
        mesh.UserDictionary.Set("GemObject", Newtonsoft.Json.JsonConvert.SerializeObject(gem));
        doc.Objects.Add(mesh, new ObjectAttributes { LayerIndex = gems });
      }
      doc.Strings.SetString("TorteLor", "Outliner", "{Metals:['GOLD_YELLOW_18','Platinum950']}");
      doc.Write3dmFile(file, null);
      using var server = new TestServer(_ => (405, ""));
      server.Files["/r.3dm"] = System.IO.File.ReadAllBytes(file);
      var r = Gh.Solve(Tool("Artisan Standardize Tech (Server)", server, "/r.3dm", "{region:'EUROPE'}"))["t"];
      var report = JObject.Parse((string)r["Report"][0]);
      Assert.Equal("RING", (string)report["design_type"]);
      Assert.Equal(new[] { "YellowGold18K", "Platinum950" }, report["metals"].Select(m => (string)m["alloy"]));
      Assert.Equal(8, (double)report["metals"][1]["volume"], 3);
      Assert.Equal(WeightTools.GetMetalGetWeight(ShapesKernel.Enums.Metal.Platinum950, 8), (double)report["metals"][1]["weight"], 4);
      Assert.Equal(report["metals"].Sum(m => (double)m["weight"]), (double)report["totalMetalWeightG"], 3);
      Assert.Equal("2 1 1", $"{report["totalGemCount"]} {report["gems_certified"].Count()} {report["gems_melee"].Count()}");
      Assert.Equal("EUROPE 53", $"{report["ringSize"]["region"]} {report["ringSize"]["size"]}");
      Assert.Equal(17, (double)report["ringSize"]["measuredDiameter"], 2);   // the wired diameter, not the 16.92 default
      var glb = SharpGLTF.Schema2.ModelRoot.ParseGLB(new ArraySegment<byte>(Convert.FromBase64String((string)r["GLB"][0])), null);
      Assert.Equal(new[] { "metal_01", "metal_02", "gem_01-diamond", "gem_02-diamond" }, glb.DefaultScene.VisualChildren.Select(n => n.Name));
    }

    [Fact]
    public void StandardizeTechServer_RefusesANon3dmAndAFileOfANewerRhino()
    {
      using var server = new TestServer(_ => (405, ""));
      server.Files["/a.3dm"] = System.Text.Encoding.ASCII.GetBytes("solid a");
      server.Files["/b.3dm"] = System.Text.Encoding.ASCII.GetBytes("3D Geometry File Format       90\n");
      string Error(string file) => (string)JObject.Parse((string)Gh.Solve(Tool("Artisan Standardize Tech (Server)", server, file, "{}"))["t"]["Report"][0])["error"];
      Assert.Equal("The file is not a readable 3DM.", Error("/a.3dm"));
      Assert.StartsWith("The file was saved with Rhino 9 and the server runs Rhino 8:", Error("/b.3dm"));
    }

    private static string Pick(JToken stats) => $"{{closed:{stats["closed"].ToString().ToLower()},nakedEdges:{stats["nakedEdges"]},triangles:{stats["triangles"]}}}";
  }
}
