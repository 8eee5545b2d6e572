using System;
using Rhino;
using Rhino.PlugIns;

namespace ArtisanMCP
{
    /// <summary>
    /// The Rhino plug-in. The MCP server starts automatically when Rhino loads it, on the
    /// configured port (the bridge's default 9280, or the ARTISAN_MCP_PORT environment variable).
    /// </summary>
    public class ArtisanMcpPlugin : PlugIn
    {
        public const int DefaultPort = 9280;

        public ArtisanMcpPlugin()
        {
            Instance = this;
        }

        public static ArtisanMcpPlugin Instance { get; private set; }

        public ArtisanMcpServer Server { get; } = new ArtisanMcpServer();

        public int ConfiguredPort => int.TryParse(Environment.GetEnvironmentVariable("ARTISAN_MCP_PORT"), out int port) ? port : DefaultPort;

        public static string EndpointUrl(int port)
        {
            return "http://127.0.0.1:" + port + "/mcp";
        }

        /// <summary>
        /// Starts the server and prints its URL, or why it could not start. Loading never fails
        /// on that: ArtisanMcpStart can start the server later.
        /// </summary>
        public bool StartServer()
        {
            try
            {
                if (!Server.IsRunning)
                {
                    Server.Start(ConfiguredPort);
                }
                RhinoApp.WriteLine("[ArtisanMCP] MCP server running at " + EndpointUrl(Server.Port));
                return true;
            }
            catch (Exception ex)
            {
                RhinoApp.WriteLine("[ArtisanMCP] Could not start the MCP server on port " + ConfiguredPort + ": " + ex.Message);
                return false;
            }
        }

        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            StartServer();
            return LoadReturnCode.Success;
        }
    }
}
