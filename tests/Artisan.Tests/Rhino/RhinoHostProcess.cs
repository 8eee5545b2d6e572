using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace Artisan.Tests.Rhino
{
  /// <summary>stubs/RhinoHost run under Mono on a built .rhp/.rhs, with its own application-data folder and MCP port.</summary>
  public sealed class RhinoHostProcess : IDisposable
  {
    private readonly Process _process;
    private readonly StringBuilder _output = new StringBuilder();

    /// <summary>A file built in the repo, e.g. Built("003_ArtisanMCPCommands", "ArtisanMCP.rhp").</summary>
    public static string Built(string project, string file)
    {
      string dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
      string configuration = Path.GetFileName(dir);
      while (!File.Exists(Path.Combine(dir, "Artisan.sln")))
        dir = Path.GetDirectoryName(dir);
      return Path.Combine(dir, project, "bin", configuration, file);
    }

    public RhinoHostProcess(string file, string appData, int port)
    {
      var info = new ProcessStartInfo("mono", "\"" + Built("stubs/RhinoHost", "RhinoHost.exe") + "\" \"" + file + "\"")
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      };
      info.EnvironmentVariables["XDG_CONFIG_HOME"] = appData;
      info.EnvironmentVariables["ARTISAN_MCP_PORT"] = port.ToString();
      _process = Process.Start(info);
      _process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
      _process.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
      _process.BeginOutputReadLine();
      _process.BeginErrorReadLine();
    }

    /// <summary>Runs the host on the lines typed and returns all it printed.</summary>
    public static string Run(string file, string appData, params string[] lines)
    {
      using (var host = new RhinoHostProcess(file, appData, TestServer.FreePort()))
      {
        host.Type(lines);
        return host.Finish();
      }
    }

    public void Type(params string[] lines)
    {
      foreach (string line in lines)
        _process.StandardInput.WriteLine(line);
      _process.StandardInput.Flush();
    }

    /// <summary>The output so far once it holds the text, or all of it after 20 seconds.</summary>
    public string WaitFor(string text)
    {
      for (int i = 0; i < 200 && !Output.Contains(text); i++)
        Thread.Sleep(100);
      return Output;
    }

    public string Output { get { lock (_output) return _output.ToString(); } }

    public string Finish()
    {
      _process.StandardInput.Close();
      if (_process.WaitForExit(20000))
        _process.WaitForExit(); // lets the last output lines arrive
      return Output;
    }

    public void Dispose() { try { if (!_process.HasExited) _process.Kill(); } catch { } }
  }
}
