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
  }
}
