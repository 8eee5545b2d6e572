using System;
using System.Linq;
using Artisan.Tests.Grasshopper;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Artisan.Tests.Server
{
  public class ServerTests
  {
    [Fact]
    public void Job4_OpenRouter_PostsChatRequest_OutputsReplyAndRawJson()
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
    public void Job2_RepairServer_ClosesObjAndUploadsStl_ReportsBeforeAndAfter()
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

    private static string Pick(JToken stats) => $"{{closed:{stats["closed"].ToString().ToLower()},nakedEdges:{stats["nakedEdges"]},triangles:{stats["triangles"]}}}";
  }
}
