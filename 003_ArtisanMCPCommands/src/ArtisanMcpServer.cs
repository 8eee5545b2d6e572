/*
 * Serves JSON-RPC on the loopback address. Start opens an HttpListener and hands it to one
 * background thread, which reads each request body, passes it to Answer and writes back what comes
 * out, so requests are handled one at a time. Answer parses the body and treats a request without
 * an id as a notification, which gets a null reply and therefore a 202. Any other request is
 * routed by method to a result or error envelope built by Reply and Error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace ArtisanMCP
{
    /// <summary>
    /// The MCP endpoint: JSON-RPC over HTTP POST at /mcp, as ArtisanMcpBridge forwards it.
    /// Answers initialize, ping, tools/list and tools/call; notifications get 202 and no body.
    /// </summary>
    public class ArtisanMcpServer
    {
        /// <summary>
        /// Used only when the initialize params carry no protocolVersion; otherwise the client's
        /// value is echoed back.
        /// </summary>
        private const string DefaultProtocolVersion = "2025-03-26";

        private HttpListener _listener;

        public bool IsRunning => _listener != null && _listener.IsListening;

        public int Port { get; private set; }

        /// <summary>The tools this server offers; this build ships none.</summary>
        public List<object> Tools { get; } = new List<object>();

        /// <summary>
        /// Callers check IsRunning first; this method itself does not guard against a second start.
        /// </summary>
        public void Start(int port)
        {
            var listener = new HttpListener();
            // A prefix ending in "/" matches every path on the port, so neither the /mcp path nor
            // the HTTP verb is checked before Answer.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            // If this throws, for example because the port is taken, neither the field nor Port
            // changes, so IsRunning stays false.
            listener.Start();
            _listener = listener;
            Port = port;
            // The thread gets the local listener, and IsBackground keeps it from holding the
            // process open.
            new Thread(() => Listen(listener)) { IsBackground = true, Name = "ArtisanMCP.Server" }.Start();
        }

        private void Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives and throws once the listener is
                    // stopped, which ends the thread.
                    context = listener.GetContext();
                }
                catch
                {
                    return;
                }

                // The body is decoded as UTF-8, whatever charset the request declares.
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string reply = Answer(body);
                // A notification is accepted without a body.
                context.Response.StatusCode = reply == null ? 202 : 200;
                context.Response.ContentType = "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(string body)
        {
            // Raising MaxJsonLength keeps the serializer's default length limit from rejecting
            // large bodies or replies.
            var serializer = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
            Dictionary<string, object> request;
            try
            {
                // Only a JSON object becomes a dictionary: a batch such as "[{...}]" or a bare
                // scalar yields null here and gets a Parse error with a null id.
                request = serializer.DeserializeObject(body) as Dictionary<string, object>;
            }
            catch
            {
                request = null;
            }
            if (request == null)
            {
                return Reply(serializer, null, "error", Error(-32700, "Parse error"));
            }

            // A missing key leaves null, so only an absent or JSON-null id counts as a
            // notification; an id of 0 is still answered.
            request.TryGetValue("id", out object id);
            request.TryGetValue("method", out object method);
            request.TryGetValue("params", out object value);
            // Params that are missing or not an object, such as an array, become an empty
            // dictionary, so later lookups simply miss.
            var parameters = value as Dictionary<string, object> ?? new Dictionary<string, object>();
            // The notification test comes before the method switch, so even an unknown method sent
            // as a notification gets 202.
            if (id == null)
            {
                return null;
            }

            switch (method as string)
            {
                case "initialize":
                    return Reply(serializer, id, "result", new Dictionary<string, object>
                    {
                        { "protocolVersion", parameters.TryGetValue("protocolVersion", out object version) ? version : DefaultProtocolVersion },
                        { "capabilities", new Dictionary<string, object> { { "tools", new Dictionary<string, object>() } } },
                        { "serverInfo", new Dictionary<string, object> { { "name", "artisan-mcp" }, { "version", typeof(ArtisanMcpServer).Assembly.GetName().Version.ToString() } } },
                    });
                case "ping":
                    return Reply(serializer, id, "result", new Dictionary<string, object>());
                case "tools/list":
                    return Reply(serializer, id, "result", new Dictionary<string, object> { { "tools", Tools } });
                // Every tools/call ends in -32602 because no tool is dispatched; a missing name
                // gives "Unknown tool: " with nothing after it.
                case "tools/call":
                    parameters.TryGetValue("name", out object name);
                    return Reply(serializer, id, "error", Error(-32602, "Unknown tool: " + name));
                default:
                    // A non-string method also lands here, because "as string" gives null.
                    return Reply(serializer, id, "error", Error(-32601, "Method not found: " + method));
            }
        }

        private static Dictionary<string, object> Error(int code, string message)
        {
            return new Dictionary<string, object> { { "code", code }, { "message", message } };
        }

        /// <summary>
        /// Kind names the envelope key, "result" or "error"; a null id is written as JSON null.
        /// </summary>
        private static string Reply(JavaScriptSerializer serializer, object id, string kind, object content)
        {
            return serializer.Serialize(new Dictionary<string, object> { { "jsonrpc", "2.0" }, { "id", id }, { kind, content } });
        }
    }
}
