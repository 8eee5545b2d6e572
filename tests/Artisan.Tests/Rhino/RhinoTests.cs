/*
 * Runs the stub host under mono with the built plugin or skin and checks what it prints and the
 * JSON config file its command writes. Each test instance gets a fresh temp folder, which the host
 * receives as XDG_CONFIG_HOME, so tests never share a config. Commands are typed as stdin lines,
 * and Run or Finish closes stdin and waits for the host to exit. The config is parsed with
 * JavaScriptSerializer and read through Get. Server checks send one JSON-RPC initialize through
 * the bridge to the same port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Web.Script.Serialization;
using Xunit;

namespace Artisan.Tests.Rhino
{
  public class RhinoTests : IDisposable
  {
    /// <summary>
    /// Resolved once through Built, which climbs from the test bin folder to the folder holding
    /// Artisan.sln and reuses the same configuration folder name.
    /// </summary>
    private static readonly string Plugin = RhinoHostProcess.Built("003_ArtisanMCPCommands", "ArtisanMCP.rhp");
    /// <summary>
    /// xUnit constructs the class for each test, so every test gets its own GUID-named folder.
    /// </summary>
    private readonly string _appData = Path.Combine(Path.GetTempPath(), "artisan-appdata-" + Guid.NewGuid().ToString("N"));
    private string Claude => Path.Combine(_appData, "Claude");
    private string ConfigPath => Path.Combine(Claude, "claude_desktop_config.json");

    public RhinoTests() { Directory.CreateDirectory(_appData); }
    /// <summary>
    /// The recursive delete also removes anything the host wrote, including the .bak copy.
    /// </summary>
    public void Dispose() { Directory.Delete(_appData, true); }

    /// <summary>
    /// JavaScriptSerializer gives Dictionary&lt;string, object&gt; for objects and object[] for
    /// arrays, so each step casts and indexes. A missing key or a non-object step throws and fails
    /// the test. For example, Get(reply, "result", "serverInfo", "name") reads
    /// reply.result.serverInfo.name.
    /// </summary>
    private static object Get(object json, params string[] keys)
    {
      foreach (string key in keys)
        json = ((Dictionary<string, object>)json)[key];
      return json;
    }

    /// <summary>
    /// Reads the file again on every call, so checks after a second run see the newest contents.
    /// </summary>
    private object Config() => new JavaScriptSerializer().DeserializeObject(File.ReadAllText(ConfigPath));

    /// <summary>
    /// Creating the folder first is also what makes the command find the client folder.
    /// </summary>
    private void WriteConfig(string json) { Directory.CreateDirectory(Claude); File.WriteAllText(ConfigPath, json); }

    private static string Initialize(int port)
    {
      // The bridge is disposed as soon as its single reply is returned.
      using (var bridge = new BridgeProcess("--port", port.ToString()))
        return bridge.Request("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"initialize\",\"params\":{\"protocolVersion\":\"2025-06-18\"}}");
    }

    [Fact]
    public void LoadingThePlugin_StartsTheServer_BridgeGetsItsInitializeReply()
    {
      int port = TestServer.FreePort();
      using (var host = new RhinoHostProcess(Plugin, _appData, port))
      {
        // WaitFor returns once the text appears, or after 20 seconds; the full line shows the host
        // used the port passed in the environment.
        Assert.Contains("MCP server running at http://127.0.0.1:" + port + "/mcp", host.WaitFor("MCP server running"));
        object reply = new JavaScriptSerializer().DeserializeObject(Initialize(port));
        Assert.Equal("artisan-mcp", Get(reply, "result", "serverInfo", "name"));
        Assert.Equal("2025-06-18", Get(reply, "result", "protocolVersion"));
      }
    }

    [Fact]
    public void ConnectClaude_Enter_RegistersBridgeWithEndpoint_SecondRunKeepsKeysAndBak()
    {
      // An unrelated top-level key and another server entry, used to check that registering merges
      // rather than overwrites.
      WriteConfig("{\"theme\":\"dark\",\"mcpServers\":{\"other\":{\"command\":\"x\"}}}");
      // The empty line answers the command's prompt with Enter.
      string first = RhinoHostProcess.Run(Plugin, _appData, "ArtisanMcpConnectClaude", "");
      Assert.Contains("[ArtisanMCP] Config: " + ConfigPath + Environment.NewLine, first);
      Assert.Equal(RhinoHostProcess.Built("003_ArtisanMCPCommands", "ArtisanMcpBridge.exe"), Get(Config(), "mcpServers", "TorteLor", "command"));
      var args = (object[])Get(Config(), "mcpServers", "TorteLor", "args");
      // The single argument is the endpoint URL; its port is not fixed here.
      Assert.Matches("^http://127\\.0\\.0\\.1:[0-9]+/mcp$", (string)Assert.Single(args));
      Assert.Contains("-> " + args[0], first);
      // No backup is made on the first run, even though a config already existed.
      Assert.False(File.Exists(ConfigPath + ".bak"));

      string second = RhinoHostProcess.Run(Plugin, _appData, "ArtisanMcpConnectClaude", "");
      Assert.Contains("TorteLor is already registered in Claude Desktop", second);
      Assert.Contains("(previous copy saved as .bak)", second);
      Assert.Equal("dark", Get(Config(), "theme"));
      Assert.Equal("x", Get(Config(), "mcpServers", "other", "command"));
      Assert.True(File.Exists(ConfigPath + ".bak"));
    }

    [Fact]
    public void ConnectClaude_RemoveYes_RemovesEntry_AgainSaysNotRegistered()
    {
      WriteConfig("{\"theme\":\"dark\",\"mcpServers\":{\"TorteLor\":{\"command\":\"x\"}}}");
      // One host session runs the command twice, and the second run finds the entry already gone.
      string output = RhinoHostProcess.Run(Plugin, _appData, "ArtisanMcpConnectClaude", "Remove=Yes", "", "ArtisanMcpConnectClaude", "Remove=Yes", "");
      Assert.Contains("TorteLor removed from " + ConfigPath, output);
      Assert.Contains("TorteLor was not registered in Claude Desktop.", output);
      // The mcpServers object is kept but left empty.
      Assert.Empty((Dictionary<string, object>)Get(Config(), "mcpServers"));
      Assert.Equal("dark", Get(Config(), "theme"));
    }

    [Fact]
    public void NoClaudeFolder_NotInstalledAndFailure_CancelWritesNothing()
    {
      string output = RhinoHostProcess.Run(Plugin, _appData, "ArtisanMcpConnectClaude", "");
      Assert.Contains("Claude Desktop does not seem to be installed (folder not found: " + Claude + ")", output);
      Assert.Contains("ArtisanMcpConnectClaude result: Failure", output);
      // A failed run must not create the folder it looked for.
      Assert.False(Directory.Exists(Claude));

      Directory.CreateDirectory(Claude);
      // Answering the prompt with Cancel writes no file.
      Assert.Contains("ArtisanMcpConnectClaude result: Cancel", RhinoHostProcess.Run(Plugin, _appData, "ArtisanMcpConnectClaude", "Cancel"));
      Assert.Empty(Directory.GetFiles(Claude));
    }

    [Fact]
    public void ArtisanMcpStart_StartsAStoppedServer()
    {
      int port = TestServer.FreePort();
      // Holding the port before the host starts makes the plugin's server fail to bind on load.
      var busy = new TcpListener(IPAddress.Loopback, port);
      busy.Start();
      using (var host = new RhinoHostProcess(Plugin, _appData, port))
      {
        // Waiting for "Loaded" ensures the load has finished before the failure message is
        // checked.
        Assert.Contains("Could not start the MCP server on port " + port, host.WaitFor("Loaded"));
        busy.Stop();
        host.Type("ArtisanMcpStart");
        Assert.Contains("ArtisanMcpStart result: Success", host.WaitFor("result"));
        Assert.Equal("artisan-mcp", Get(new JavaScriptSerializer().DeserializeObject(Initialize(port)), "result", "serverInfo", "name"));
      }
    }

    [Fact]
    public void ConnectClaude_ServerNotRunning_RegistersConfiguredPortAndAsksForStart()
    {
      int port = TestServer.FreePort();
      var busy = new TcpListener(IPAddress.Loopback, port);
      // The port stays taken until after Finish, so the server is down for the whole command.
      busy.Start();
      Directory.CreateDirectory(Claude);
      using (var host = new RhinoHostProcess(Plugin, _appData, port))
      {
        host.Type("ArtisanMcpConnectClaude", "");
        string output = host.Finish();
        busy.Stop();
        Assert.Contains("The MCP server is not running right now; run ArtisanMcpStart.", output);
        // Even with the server down, the configured port is the one registered.
        Assert.Equal("http://127.0.0.1:" + port + "/mcp", ((object[])Get(Config(), "mcpServers", "TorteLor", "args"))[0]);
      }
    }

    [Fact]
    public void LoadingTheSkin_NameIconAndMenuHidden()
    {
      // No lines are typed, so the host only loads the skin and exits when stdin closes.
      string output = RhinoHostProcess.Run(RhinoHostProcess.Built("004_ArtisanSkin", "ArtisanSkin.rhs"), _appData);
      Assert.Contains("Application name: Artisan", output);
      Assert.Contains("Main icon: 32x32 bitmap", output);
      // The newline between the two messages checks that the menu state is reported right after
      // the frame is created.
      Assert.Contains("Main frame window created" + Environment.NewLine + "Menu visible: False", output);
    }
  }
}
