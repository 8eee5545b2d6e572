using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web.Script.Serialization;

namespace ArtisanMCP
{
    /// <summary>
    /// Reads and writes the "TorteLor" entry under "mcpServers" in Claude Desktop's
    /// claude_desktop_config.json. Every other key of the file is kept as it was.
    /// </summary>
    public static class ClaudeDesktopConfig
    {
        private const string ServerName = "TorteLor";

        public static string ConfigDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Claude");

        public static string ConfigPath => Path.Combine(ConfigDirectory, "claude_desktop_config.json");

        public static bool ClaudeDesktopInstalled => Directory.Exists(ConfigDirectory);

        public static bool ClaudeDesktopRunning => Process.GetProcessesByName("Claude").Length > 0;

        public static bool HasServer()
        {
            return Servers(Read()).ContainsKey(ServerName);
        }

        /// <summary>
        /// Adds or replaces the entry. Returns true when an entry existed; the previous file is
        /// then saved as .bak first.
        /// </summary>
        public static bool WriteServer(string command, string[] args)
        {
            Dictionary<string, object> config = Read();
            Dictionary<string, object> servers = Servers(config);
            bool hadEntry = servers.ContainsKey(ServerName);
            if (hadEntry)
            {
                File.Copy(ConfigPath, ConfigPath + ".bak", true);
            }
            servers[ServerName] = new Dictionary<string, object> { { "command", command }, { "args", args } };
            config["mcpServers"] = servers;
            Write(config);
            return hadEntry;
        }

        /// <summary>Returns true when an entry was removed.</summary>
        public static bool RemoveServer()
        {
            Dictionary<string, object> config = Read();
            if (!Servers(config).Remove(ServerName))
            {
                return false;
            }
            Write(config);
            return true;
        }

        /// <summary>ArtisanMcpBridge.exe beside the plug-in, or null.</summary>
        public static string? FindBridgeExe()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ClaudeDesktopConfig).Assembly.Location), "ArtisanMcpBridge.exe");
            return File.Exists(path) ? path : null;
        }

        private static Dictionary<string, object> Read()
        {
            if (!File.Exists(ConfigPath))
            {
                return new Dictionary<string, object>();
            }
            return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(ConfigPath));
        }

        private static Dictionary<string, object> Servers(Dictionary<string, object> config)
        {
            return config.TryGetValue("mcpServers", out object servers) ? (Dictionary<string, object>)servers : new Dictionary<string, object>();
        }

        private static void Write(Dictionary<string, object> config)
        {
            File.WriteAllText(ConfigPath, new JavaScriptSerializer().Serialize(config));
        }
    }
}
