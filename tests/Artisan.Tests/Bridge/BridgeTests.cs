/*
 * Runs the bridge as a separate process against a local HTTP test server whose handler maps each
 * request body to a status and a reply. The tests check what the bridge writes back for JSON-RPC
 * lines: forwarded replies compacted to one line, and answers it gives itself when no server
 * listens. They also cover how HTTP errors are reported, the tools list_changed notification once
 * a server appears, and the help switch. The command line is used in its url, "--port N" and
 * "--port=N" forms.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Xunit;

namespace Artisan.Tests.Bridge
{
  public class BridgeTests
  {
    /// <summary>
    /// DeserializeObject gives a Dictionary&lt;string, object&gt; for a JSON object; the cast
    /// throws if the line is any other JSON value.
    /// </summary>
    private static Dictionary<string, object> Json(string line) =>
      (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(line);

    /// <summary>
    /// Walks nested objects by key; a missing key throws KeyNotFoundException.
    /// </summary>
    private static object Path(string line, params string[] keys)
    {
      object value = Json(line);
      foreach (string key in keys)
        value = ((Dictionary<string, object>)value)[key];
      return value;
    }

    [Fact]
    public void Forwarding_ToolsListAndCallReachTheServer_RepliesCompactedToOneLine()
    {
      var seen = new List<string>();
      using (var server = new TestServer(body =>
      {
        // Each body the server receives is recorded under a lock, so the end of the test can check
        // what the bridge forwarded.
        lock (seen) seen.Add(body);
        // The reply echoes the request id but spreads over several indented lines and holds an
        // escaped quote. The one-line expectation below therefore also proves that the space and
        // quote inside the string survive compacting.
        return (200, "{\n  \"jsonrpc\": \"2.0\",\n  \"id\": " + (string)Json(body)["id"].ToString()
          + ",\n  \"result\": { \"text\": \"a b\\\" c\" }\n}");
      }))
      using (var bridge = new BridgeProcess(server.Url))
      {
        string list = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"tools/list\"}");
        string call = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":2,\"method\":\"tools/call\",\"params\":{\"name\":\"x\"}}");

        Assert.Equal("{\"jsonrpc\":\"2.0\",\"id\":1,\"result\":{\"text\":\"a b\\\" c\"}}", list);
        Assert.Equal("{\"jsonrpc\":\"2.0\",\"id\":2,\"result\":{\"text\":\"a b\\\" c\"}}", call);
        Assert.Contains(seen, s => s.Contains("tools/call") && s.Contains("\"name\":\"x\""));
      }
    }

    [Fact]
    public void Initialize_ServerReply_GetsListChangedTrue()
    {
      using (var server = new TestServer(body => (200,
        "{\"jsonrpc\":\"2.0\",\"id\":1,\"result\":{\"protocolVersion\":\"2024-11-05\",\"capabilities\":{},\"serverInfo\":{\"name\":\"test-server\"}}}")))
      using (var bridge = new BridgeProcess("--port", server.Port.ToString()))
      {
        string reply = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"initialize\",\"params\":{\"protocolVersion\":\"2025-06-18\"}}");
        Assert.Equal("test-server", Path(reply, "result", "serverInfo", "name"));
        // The server's capabilities are empty, yet the reply must carry tools.listChanged true.
        Assert.Equal(true, Path(reply, "result", "capabilities", "tools", "listChanged"));
      }
    }

    [Fact]
    public void Initialize_NoServer_AnswersItselfWithRequestedVersionAndInstructions()
    {
      // No server listens on this port, so the bridge must answer initialize on its own.
      int port = TestServer.FreePort();
      using (var bridge = new BridgeProcess("--port=" + port))
      {
        string reply = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":7,\"method\":\"initialize\",\"params\":{\"protocolVersion\":\"2025-06-18\"}}");
        Assert.Equal("2025-06-18", Path(reply, "result", "protocolVersion"));
        Assert.Equal(true, Path(reply, "result", "capabilities", "tools", "listChanged"));
        Assert.Contains("is not running right now", (string)Path(reply, "result", "instructions"));
        Assert.Contains(":" + port + "/mcp", (string)Path(reply, "result", "instructions"));
      }
    }

    [Fact]
    public void ServerDown_PingAndToolsListAnswerLocally_OtherRequestsErrorAndNotificationsStaySilent()
    {
      using (var bridge = new BridgeProcess("--port", TestServer.FreePort().ToString()))
      {
        bridge.Send("{\"jsonrpc\":\"2.0\",\"method\":\"notifications/initialized\"}");
        Assert.Equal("{\"jsonrpc\":\"2.0\",\"id\":1,\"result\":{}}", bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"ping\"}"));
        Assert.Equal("{\"jsonrpc\":\"2.0\",\"id\":2,\"result\":{\"tools\":[]}}", bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":2,\"method\":\"tools/list\"}"));
        string error = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":3,\"method\":\"tools/call\"}");
        Assert.Equal(-32001, Path(error, "error", "code"));
        Assert.Contains("TorteLor is not reachable at", (string)Path(error, "error", "message"));
        // The notification sent first must produce no line, so Read comes back null.
        Assert.Null(bridge.Read(2));
      }
    }

    [Fact]
    public void HttpErrorStatus_GivesNotReachableErrorWithStatusAndBodyCut()
    {
      using (var server = new TestServer(body => (500, new string('x', 400))))
      using (var bridge = new BridgeProcess(server.Url))
      {
        string error = bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":\"a\",\"method\":\"tools/list\"}");
        Assert.Equal(-32001, Path(error, "error", "code"));
        // The 400-character body is cut to its first 300 characters plus an ellipsis.
        Assert.Equal("TorteLor MCP server answered HTTP 500: " + new string('x', 300) + "…", Path(error, "error", "message"));
      }
    }

    [Fact]
    public void AfterInitialize_ServerComingUp_WritesToolsListChanged()
    {
      int port = TestServer.FreePort();
      using (var bridge = new BridgeProcess("--port", port.ToString()))
      {
        Assert.NotNull(bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"initialize\",\"params\":{}}"));
        // The server starts on the same port only after initialize, and it answers with the
        // bridge's probe id.
        using (new TestServer(body => (200, "{\"jsonrpc\":\"2.0\",\"id\":\"artisan-bridge-probe\",\"result\":{}}"), port))
        {
          Assert.Equal("{\"jsonrpc\":\"2.0\",\"method\":\"notifications/tools/list_changed\"}", bridge.Read(15));
        }
      }
    }

    [Fact]
    public void Help_PrintsUsageAndExits()
    {
      using (var bridge = new BridgeProcess("-h"))
      {
        Assert.Equal(0, bridge.Finish());
        // The usage text goes to the error stream, and the exit code is 0.
        Assert.Contains("ArtisanMcpBridge [url | --port N]", bridge.Errors.ToString());
      }
    }
  }
}
