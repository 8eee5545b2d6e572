/*
 * A loopback HTTP stub and a child-process wrapper that tests use to drive the bridge executable.
 * TestServer listens on a free or given port on a background thread. It keeps GET and PUT bodies
 * in Files as a byte store and hands every other request's body to the handler, counting those
 * calls. BridgeProcess starts ArtisanMcpBridge.exe under mono and queues each line of its stdout
 * for Read, while stderr is collected in Errors. Finish closes stdin and returns the exit code,
 * and Dispose stops whichever is still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Artisan.Tests
{
  /// <summary>An HTTP endpoint on 127.0.0.1 that answers each POST through the handler given.</summary>
  public sealed class TestServer : IDisposable
  {
    private readonly HttpListener _listener = new HttpListener();
    public int Port { get; }
    public string Url => "http://127.0.0.1:" + Port + "/mcp";
    /// <summary>
    /// This count is raised only for requests that reach the handler, never for GET or PUT.
    /// Interlocked is used because the count is raised on the listener thread while tests read it
    /// on theirs.
    /// </summary>
    public int Requests;
    /// <summary>Files served on GET and received on PUT, by path; the last request's headers.</summary>
    public readonly System.Collections.Concurrent.ConcurrentDictionary<string, byte[]> Files = new System.Collections.Concurrent.ConcurrentDictionary<string, byte[]>();
    /// <summary>
    /// This is replaced on every request, GET and PUT included, from the listener thread.
    /// </summary>
    public System.Collections.Specialized.NameValueCollection Headers;

    public TestServer(Func<string, (int status, string body)> handler, int port = 0)
    {
      // A port of 0 means "pick one": FreePort asks the OS for an unused loopback port.
      Port = port == 0 ? FreePort() : port;
      _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
      _listener.Start();
      new Thread(() =>
      {
        while (_listener.IsListening)
        {
          HttpListenerContext ctx;
          // GetContext throws once the listener is stopped, which is how the thread ends after
          // Dispose.
          try { ctx = _listener.GetContext(); } catch { return; }
          Headers = ctx.Request.Headers;
          if (ctx.Request.HttpMethod == "GET" || ctx.Request.HttpMethod == "PUT")
          {
            string path = ctx.Request.Url.AbsolutePath;
            // The body is read for both verbs: PUT stores it, and GET drops it.
            var stored = new MemoryStream();
            ctx.Request.InputStream.CopyTo(stored);
            // A PUT to a path already stored replaces the earlier bytes.
            if (ctx.Request.HttpMethod == "PUT") Files[path] = stored.ToArray();
            else if (Files.TryGetValue(path, out byte[] file)) ctx.Response.OutputStream.Write(file, 0, file.Length);
            else ctx.Response.StatusCode = 404;
            // The status stays at 200 unless the 404 branch set it.
            ctx.Response.Close();
            continue;
          }
          // Every other method, POST in practice, goes to the handler as UTF-8 text.
          string request = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
          Interlocked.Increment(ref Requests);
          var (status, body) = handler(request);
          // A null body from the handler is sent as an empty response.
          byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
          ctx.Response.StatusCode = status;
          ctx.Response.ContentType = "application/json";
          ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
          ctx.Response.Close();
        }
      }) { IsBackground = true }.Start();
    }

    public static int FreePort()
    {
      // Binding port 0 makes the OS assign a free port. That port is read and released for the
      // caller to bind.
      var l = new TcpListener(IPAddress.Loopback, 0);
      l.Start();
      int port = ((IPEndPoint)l.LocalEndpoint).Port;
      l.Stop();
      return port;
    }

    public void Dispose() { try { _listener.Stop(); _listener.Close(); } catch { } }
  }

  /// <summary>The built bridge exe run under Mono, one JSON message a line.</summary>
  public sealed class BridgeProcess : IDisposable
  {
    private readonly Process _process;
    private readonly System.Collections.Concurrent.BlockingCollection<string> _lines =
      new System.Collections.Concurrent.BlockingCollection<string>();
    public readonly StringBuilder Errors = new StringBuilder();

    public BridgeProcess(params string[] args)
    {
      string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ArtisanMcpBridge.exe");
      var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args))
      {
        UseShellExecute = false,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
      };
      _process = Process.Start(info);
      // A null Data marks the end of stdout and is not queued.
      _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
      // The lock is needed because stderr lines arrive on another thread while tests may read
      // Errors.
      _process.ErrorDataReceived += (s, e) => { lock (Errors) Errors.AppendLine(e.Data); };
      _process.BeginOutputReadLine();
      _process.BeginErrorReadLine();
    }

    public void Send(string json) { _process.StandardInput.WriteLine(json); _process.StandardInput.Flush(); }

    /// <summary>The next line written, or null when none comes within the time given.</summary>
    public string Read(int seconds = 10) => _lines.TryTake(out string line, seconds * 1000) ? line : null;

    /// <summary>
    /// One line is expected per request. If none comes within Read's 10 seconds, the call returns
    /// null.
    /// </summary>
    public string Request(string json) { Send(json); return Read(); }

    public int Finish()
    {
      // Closing stdin tells the bridge that input has ended. ExitCode throws if the process is
      // still running after the 15 second wait.
      _process.StandardInput.Close();
      _process.WaitForExit(15000);
      return _process.ExitCode;
    }

    /// <summary>
    /// The process is killed only if it is still running, and any failure is ignored.
    /// </summary>
    public void Dispose() { try { if (!_process.HasExited) _process.Kill(); } catch { } }
  }
}
