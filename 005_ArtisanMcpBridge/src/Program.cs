/*
 * Relays line-delimited JSON-RPC messages from standard input to an HTTP MCP endpoint and writes
 * each reply as one line on standard output. Main picks the target URL and hands each non-blank
 * input line to Handle on its own task; Handle forwards through TryForward and, when no HTTP
 * response arrives, answers ping and tools/list locally with empty results and other requests with
 * an error. Every forward attempt updates the shared reachability flag under StateLock, and once
 * initialize has been handled each change emits a tools list_changed notification. After the first
 * initialize, a background poller keeps probing so changes are noticed without client traffic, and
 * StdoutLock keeps concurrent replies from interleaving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ArtisanMcpBridge
{
  internal static class Program
  {
    private const string DefaultUrl = "http://127.0.0.1:9280/mcp";
    private const string FallbackProtocolVersion = "2025-03-26";
    /// <summary>
    /// JSON-RPC error code used both for transport failures and for HTTP statuses other than 200
    /// and 202.
    /// </summary>
    private const int NotReachableCode = -32001;

    /// <summary>
    /// The probe interval follows the current reachability: shorter while down so a starting server
    /// is noticed sooner.
    /// </summary>
    private static readonly TimeSpan ProbeWhenDown = TimeSpan.FromSeconds(2);
    private static readonly TimeSpan ProbeWhenUp = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Has no id, so it is a notification; written on each reachability change after initialize.
    /// </summary>
    private const string ListChangedNotification = "{\"jsonrpc\":\"2.0\",\"method\":\"notifications/tools/list_changed\"}";

    private static readonly object StdoutLock = new object();
    private static readonly object StateLock = new object();

    private static StreamWriter _stdout;

    private static HttpClient _http;

    /// <summary>
    /// Short-timeout client used by the poller, by initialize and by most requests while the server
    /// is believed down, so those attempts fail within two seconds.
    /// </summary>
    private static HttpClient _probe;
    private static string _url;
    /// <summary>
    /// Starts false, so the first requests go through the short-timeout client.
    /// </summary>
    private static bool _reachable;
    private static bool _initialized;
    /// <summary>
    /// 0 or 1, set with Interlocked.Exchange so only one poller thread is ever started.
    /// </summary>
    private static int _pollerStarted;

    private static int Main(string[] args)
    {
      _url = DefaultUrl;

      for (int argIndex = 0; argIndex < args.Length; argIndex++)
      {
        string arg = args[argIndex];
        if (arg == "-h" || arg == "--help" || arg == "/?")
        {
          Console.Error.WriteLine("ArtisanMcpBridge [url | --port N]");
          Console.Error.WriteLine("  Bridges MCP stdio to the TorteLor MCP server (default " + DefaultUrl + ").");
          return 0;
        }
        else if (arg == "--port" && argIndex + 1 < args.Length)
        {
          _url = "http://127.0.0.1:" + args[++argIndex] + "/mcp";
        }
        else if (arg.StartsWith("--port=", StringComparison.OrdinalIgnoreCase))
        {
          _url = "http://127.0.0.1:" + arg.Substring("--port=".Length) + "/mcp";
        }
        else if (arg.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
              || arg.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
          _url = arg;
        }
      }

      // No byte-order mark, so the first output line stays valid JSON; AutoFlush and "\n" make
      // each reply reach the client at once as a bare LF-terminated line.
      UTF8Encoding utf8 = new UTF8Encoding(false);
      StreamReader stdin = new StreamReader(Console.OpenStandardInput(), utf8);
      _stdout = new StreamWriter(Console.OpenStandardOutput(), utf8);
      _stdout.AutoFlush = true;
      _stdout.NewLine = "\n";

      _http = NewClient(TimeSpan.FromMinutes(30));

      _probe = NewClient(TimeSpan.FromSeconds(2));

      Log("bridging stdio to " + _url);

      List<Task> tasks = new List<Task>();
      string line;
      // Each message runs on its own task so a long tools/call does not block later messages;
      // replies can therefore leave in a different order than requests arrived.
      while ((line = stdin.ReadLine()) != null)
      {
        if (!string.IsNullOrWhiteSpace(line))
        {
          string message = line;
          Task done = Task.Run(() => Handle(message));

          lock (tasks)
          {
            // Completed tasks are pruned so the list only holds in-flight work.
            tasks.RemoveAll((t) => t.IsCompleted);
            tasks.Add(done);
          }
        }
      }

      Task[] pending;
      lock (tasks)
      {
        pending = tasks.ToArray();
      }
      // When stdin closes, in-flight work gets up to five seconds; the poller is a background
      // thread and does not keep the process alive.
      Task.WaitAll(pending, TimeSpan.FromSeconds(5));
      return 0;
    }

    private static HttpClient NewClient(TimeSpan timeout)
    {
      // No proxy, so requests go straight to the configured address.
      HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
      client.Timeout = timeout;
      client.DefaultRequestHeaders.Accept.ParseAdd("application/json");
      return client;
    }

    private static void Handle(string message)
    {
      object id;
      string method;
      ReadEnvelope(message, out id, out method);

      // Initialize is answered even while the server is down; setting _initialized enables later
      // list_changed announcements.
      if (method == "initialize")
      {
        string reply = HandleInitialize(message, id);
        lock (StateLock) { _initialized = true; }
        Write(reply);
        StartPoller();
        return;
      }

      // Notifications are dropped while the server is believed down, since nothing could be
      // replied.
      if (id == null && !IsReachable)
        return;

      // tools/call always uses the 30-minute client; other methods use the short client while
      // down, so an ordinary request doubles as a probe.
      HttpClient http = (method == "tools/call") || IsReachable ? _http : _probe;
      string answer;
      string notReachable;
      // True whenever any HTTP response arrived: a 202 yields a null answer that Write skips, and
      // other non-200 statuses yield an error reply.
      if (TryForward(message, http, out answer, out notReachable))
      {
        Write(answer);
      }
      else
      {
        // Empty ping and tools/list results keep the client usable while the server is down;
        // ErrorFor gives null for notifications, so nothing is written for them.
        switch (method)
        {
          case "ping":
            answer = ResultFor(id, "{}");
            break;
          case "tools/list":
            answer = ResultFor(id, "{\"tools\":[]}");
            break;
          default:
            answer = ErrorFor(id, NotReachableCode, NotReachableText(notReachable));
            break;
        }
        Write(answer);
      }
    }

    private static string HandleInitialize(string message, object id)
    {
      string forwarded;
      string forwardError;
      // A 202 or blank body leaves forwarded null, which falls through to the local answer.
      if (TryForward(message, IsReachable ? _http : _probe, out forwarded, out forwardError)
          && forwarded != null)
      {
        string patched = WithListChanged(forwarded);
        if (patched != null)
          return patched;

        Log("could not patch initialize result; answering locally");
      }

      // Echoes the client's params.protocolVersion when it is a string, e.g. "2024-11-05" comes
      // back unchanged.
      string version = RequestedProtocolVersion(message) ?? FallbackProtocolVersion;
      System.Web.Script.Serialization.JavaScriptSerializer ser = NewSerializer();

      string title = "TorteLor MCP";
      string instructions = "Bridge to the TorteLor jewelry plugin running inside Rhino. "
        + "TorteLor is not running right now (nothing answers at " + _url + "), so no tools are "
        + "available yet. Ask the user to start Rhino with TorteLor loaded (the MCP server "
        + "starts automatically) or to run ArtisanMcpStart inside Rhino; the tools appear "
        + "automatically once it is up.";

      // Advertising listChanged lets the client refetch tools when the notification arrives after
      // the server comes up.
      string result = "{\"protocolVersion\":" + ser.Serialize(version)
        + ",\"capabilities\":{\"tools\":{\"listChanged\":true}}"
        + ",\"serverInfo\":{\"name\":\"artisan-mcp\",\"title\":" + ser.Serialize(title)
        + ",\"version\":" + ser.Serialize(BridgeVersion()) + "}"
        + ",\"instructions\":" + ser.Serialize(instructions) + "}";

      return ResultFor(id, result);
    }

    /// <summary>
    /// Blocks on the async calls from a pool task or the poller thread. Any response marks the
    /// server reachable; any exception (refused connection, timeout) marks it unreachable and
    /// returns false with the innermost message.
    /// </summary>
    private static bool TryForward(string message, HttpClient http, out string reply, out string error)
    {
      reply = null;
      error = null;
      try
      {
        using (StringContent content = new StringContent(message, Encoding.UTF8, "application/json"))
        using (HttpResponseMessage response = http.PostAsync(_url, content).GetAwaiter().GetResult())
        {
          int status = (int)response.StatusCode;
          string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

          SetReachable(true);
          if (status == 200)
          {
            // Compacting turns a multi-line body into one line, as line-delimited stdio needs.
            reply = string.IsNullOrWhiteSpace(body) ? null : Compact(body);
          }
          else if (status == 202)
          {
            reply = null;
          }
          else
          {
            object id;
            string method;
            // The error reuses the request id; for notifications ErrorFor returns null.
            ReadEnvelope(message, out id, out method);
            reply = ErrorFor(id, NotReachableCode, "TorteLor MCP server answered HTTP "
              + status + ": " + Truncate(body, 300));
          }
          return true;
        }
      }
      catch (Exception ex)
      {
        error = Root(ex).Message;
        SetReachable(false, error);
        return false;
      }
    }

    private static string NotReachableText(string reason)
    {
      return "TorteLor is not reachable at " + _url
        + (string.IsNullOrEmpty(reason) ? string.Empty : " (" + reason + ")")
        + ". Start Rhino with TorteLor loaded (the MCP server starts automatically), or run "
        + "ArtisanMcpStart inside Rhino, then try again.";
    }

    private static bool IsReachable
    {
      get { lock (StateLock) { return _reachable; } }
    }

    /// <summary>
    /// Acts only on a change, so repeated failures log once. The flag is read under the lock, but
    /// logging and writing happen outside it so StateLock is never held while waiting on
    /// StdoutLock.
    /// </summary>
    private static void SetReachable(bool reachable, string reason = null)
    {
      bool announce;
      lock (StateLock)
      {
        if (_reachable == reachable)
          return;

        _reachable = reachable;
        announce = _initialized;
      }

      Log(reachable
        ? "TorteLor is reachable at " + _url
        : "TorteLor is not reachable at " + _url + (reason == null ? string.Empty : ": " + reason));

      if (announce)
        Write(ListChangedNotification);
    }

    private static void StartPoller()
    {
      if (Interlocked.Exchange(ref _pollerStarted, 1) == 1)
        return;

      Thread poller = new Thread(delegate ()
      {
        string ignored1;
        string ignored2;
        while (true)
        {
          // Sleeps before each probe; the probe reply is discarded, and its only effect is the
          // reachability update inside TryForward.
          Thread.Sleep(IsReachable ? ProbeWhenUp : ProbeWhenDown);
          TryForward("{\"jsonrpc\":\"2.0\",\"id\":\"artisan-bridge-probe\",\"method\":\"ping\"}",
            _probe, out ignored1, out ignored2);
        }
      });
      poller.IsBackground = true;
      poller.Name = "ArtisanMcpBridge.Poller";
      poller.Start();
    }

    private static void Write(string reply)
    {
      // Null stands for "nothing to send", e.g. a 202 or an error for a notification.
      if (reply == null)
        return;

      lock (StdoutLock)
      {
        _stdout.WriteLine(reply);
      }
    }

    private static string ResultFor(object id, string resultJson)
    {
      // The id is serialized so string ids keep their quotes and numbers stay numbers; resultJson
      // is inserted raw.
      return "{\"jsonrpc\":\"2.0\",\"id\":" + NewSerializer().Serialize(id) + ",\"result\":" + resultJson + "}";
    }

    private static string ErrorFor(object id, int code, string text)
    {
      if (id == null)
        return null;

      System.Web.Script.Serialization.JavaScriptSerializer ser = NewSerializer();
      return "{\"jsonrpc\":\"2.0\",\"id\":" + ser.Serialize(id) + ",\"error\":{"
        + "\"code\":" + code + ",\"message\":" + ser.Serialize(text) + "}}";
    }

    /// <summary>
    /// An unparseable message yields a null id and empty method, so Handle treats it like a
    /// notification.
    /// </summary>
    private static void ReadEnvelope(string message, out object id, out string method)
    {
      id = null;
      method = string.Empty;

      Dictionary<string, object> obj = Parse(message);
      if (obj == null)
        return;

      object value;
      if (obj.TryGetValue("id", out value))
        id = value;
      if (obj.TryGetValue("method", out value))
        method = value as string ?? string.Empty;
    }

    private static string RequestedProtocolVersion(string message)
    {
      Dictionary<string, object> obj = Parse(message);
      object value;
      if (obj == null || !obj.TryGetValue("params", out value))
        return null;

      Dictionary<string, object> parameters = value as Dictionary<string, object>;
      if (parameters == null || !parameters.TryGetValue("protocolVersion", out value))
        return null;

      return value as string;
    }

    /// <summary>
    /// Returns null when the reply has no object result (such as an error reply), letting
    /// HandleInitialize answer locally; existing capability keys are kept and missing objects
    /// created.
    /// </summary>
    private static string WithListChanged(string reply)
    {
      Dictionary<string, object> obj = Parse(reply);
      object value;
      if (obj == null || !obj.TryGetValue("result", out value))
        return null;

      Dictionary<string, object> result = value as Dictionary<string, object>;
      if (result == null)
        return null;

      Dictionary<string, object> capabilities =
        result.TryGetValue("capabilities", out value) ? value as Dictionary<string, object> : null;
      if (capabilities == null)
        capabilities = new Dictionary<string, object>();

      Dictionary<string, object> tools =
        capabilities.TryGetValue("tools", out value) ? value as Dictionary<string, object> : null;
      if (tools == null)
        tools = new Dictionary<string, object>();

      tools["listChanged"] = true;
      capabilities["tools"] = tools;
      result["capabilities"] = capabilities;

      return NewSerializer().Serialize(obj);
    }

    /// <summary>
    /// Null for invalid JSON or when the top level is not an object, such as an array.
    /// </summary>
    private static Dictionary<string, object> Parse(string json)
    {
      try
      {
        return NewSerializer().DeserializeObject(json) as Dictionary<string, object>;
      }
      catch
      {
        return null;
      }
    }

    private static System.Web.Script.Serialization.JavaScriptSerializer NewSerializer()
    {
      // Lifts the serializer's default length limit so large messages parse and serialize.
      return new System.Web.Script.Serialization.JavaScriptSerializer
      {
        MaxJsonLength = int.MaxValue
      };
    }

    private static string BridgeVersion()
    {
      try
      {
        return typeof(Program).Assembly.GetName().Version.ToString();
      }
      catch
      {
        return "0.0.0";
      }
    }

    /// <summary>
    /// Tracks string and escape state so whitespace inside strings is kept. Example: {"a": "x \"
    /// y"} becomes {"a":"x \" y"}.
    /// </summary>
    private static string Compact(string json)
    {
      StringBuilder sb = new StringBuilder(json.Length);
      bool inString = false;
      bool escaped = false;
      foreach (char c in json)
      {
        if (inString)
        {
          sb.Append(c);
          if (escaped)
            escaped = false;
          else if (c == '\\')
            escaped = true;
          else if (c == '"')
            inString = false;
        }
        else if (c == '"')
        {
          inString = true;
          sb.Append(c);
        }
        else if (c != ' ' && c != '\n' && c != '\r' && c != '\t')
        {
          sb.Append(c);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// Example: a request exception wrapping a socket error yields the socket error's message.
    /// </summary>
    private static Exception Root(Exception ex)
    {
      while (ex.InnerException != null)
        ex = ex.InnerException;
      return ex;
    }

    private static string Truncate(string s, int max)
    {
      // Example: a 500-character body becomes its first 300 characters plus an ellipsis; null or
      // short strings pass through.
      return (!string.IsNullOrEmpty(s) && s.Length > max) ? s.Substring(0, max) + "…" : s;
    }

    private static void Log(string text)
    {
      // Goes to stderr so stdout carries only protocol lines; write failures are swallowed.
      try
      {
        Console.Error.WriteLine("[ArtisanMcpBridge] " + text);
      }
      catch
      {}
    }
  }
}
