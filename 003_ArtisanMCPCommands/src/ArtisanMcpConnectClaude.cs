/*
 * Rhino command that adds, refreshes or removes the TorteLor server entry in Claude Desktop's
 * config. It shows a prompt with a Remove toggle and loops until the user presses Enter or
 * cancels. It then checks that ClaudeDesktopConfig reports the app as installed, and either
 * removes the entry or writes one pointing at the plugin's endpoint URL. The entry launches
 * ArtisanMcpBridge.exe when it is found, or npx mcp-remote otherwise. The outcome and a restart
 * hint are printed to the Rhino command line.
 */
using System;
using System.IO;
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;

namespace ArtisanMCP.Commands
{
    /// <summary>
    /// Registers (or removes) TorteLor in Claude Desktop's config so the desktop app
    /// discovers the tools without any manual JSON editing. Claude Desktop only reads MCP
    /// servers from its config file at startup, so the user is asked to restart the app.
    /// </summary>
    public class ArtisanMcpConnectClaude : Command
    {
        public override string EnglishName => "ArtisanMcpConnectClaude";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            var plugin = ArtisanMcpPlugin.Instance;
            var server = plugin.Server;

            var remove = new OptionToggle(false, "No", "Yes");
            var getOption = new GetOption();
            getOption.SetCommandPrompt(ClaudeDesktopConfig.HasServer()
                ? "TorteLor is already registered in Claude Desktop. Press Enter to refresh the entry"
                : "Register TorteLor in Claude Desktop. Press Enter to continue");
            getOption.AddOptionToggle("Remove", ref remove);
            getOption.AcceptNothing(true);

            GetResult grv;
            // Clicking the Remove option flips the toggle and returns Option, so the prompt
            // repeats until the user picks something else; pressing Enter returns Nothing because
            // AcceptNothing(true) is set.
            do
            {
                grv = getOption.Get();
            }
            while (grv == GetResult.Option);

            // Only Cancel stops the command here; Nothing and any other result go on to the
            // install check.
            if (grv != GetResult.Nothing && grv == GetResult.Cancel)
            {
                return Result.Cancel;
            }

            // The install check runs after the prompt, so the user answers before learning the app
            // is missing; the command then returns Failure without touching any file.
            if (!ClaudeDesktopConfig.ClaudeDesktopInstalled)
            {
                RhinoApp.WriteLine("[ArtisanMCP] Claude Desktop does not seem to be installed (folder not found: " + ClaudeDesktopConfig.ConfigDirectory + ").");
                RhinoApp.WriteLine("[ArtisanMCP] Download it from https://claude.ai/download, open it once, then run this command again.");
                return Result.Failure;
            }

            try
            {
                // The remove path returns Success whether or not an entry existed, but it prints
                // the restart hint only when something was actually removed.
                if (remove.CurrentValue)
                {
                    bool removed = ClaudeDesktopConfig.RemoveServer();
                    RhinoApp.WriteLine(removed
                        ? "[ArtisanMCP] TorteLor removed from " + ClaudeDesktopConfig.ConfigPath + "."
                        : "[ArtisanMCP] TorteLor was not registered in Claude Desktop.");
                    if (removed)
                    {
                        PrintRestartHint();
                    }
                    return Result.Success;
                }

                // Prefer the port the server is actually listening on;
                // until the server starts, point at the configured port.
                string url = ArtisanMcpPlugin.EndpointUrl(server.IsRunning ? server.Port : plugin.ConfiguredPort);

                // A null result selects the npx fallback below, which requires Node.js instead of
                // the bundled bridge.
                string? bridgeExe = ClaudeDesktopConfig.FindBridgeExe();
                bool hadEntry;
                if (bridgeExe != null)
                {
                    // The returned flag reports whether an entry existed before, and the Config
                    // line below uses it to mention the .bak copy.
                    hadEntry = ClaudeDesktopConfig.WriteServer(bridgeExe, new[] { url });
                }
                else
                {
                    // Fallback when the bridge exe is not found: the published npm package,
                    // run through npx.
                    hadEntry = ClaudeDesktopConfig.WriteServer("npx", new[] { "-y", "mcp-remote", url });
                    RhinoApp.WriteLine("[ArtisanMCP] ArtisanMcpBridge.exe not found next to the plugin; registered the npx mcp-remote bridge instead (requires Node.js on this machine).");
                }

                RhinoApp.WriteLine("[ArtisanMCP] TorteLor registered in Claude Desktop as \"TorteLor\" -> " + url);
                RhinoApp.WriteLine("[ArtisanMCP] Config: " + ClaudeDesktopConfig.ConfigPath + (hadEntry ? " (previous copy saved as .bak)" : string.Empty));
                // The entry is written even when the server is stopped, so registration does not
                // depend on the server's state.
                if (!server.IsRunning)
                {
                    RhinoApp.WriteLine("[ArtisanMCP] The MCP server is not running right now; run ArtisanMcpStart. Claude keeps the connection and picks up the tools automatically when it starts.");
                }

                PrintRestartHint();
                return Result.Success;
            }
            catch (Exception ex)
            {
                // Any exception raised while finding the bridge, building the URL or reading or
                // writing the config ends up here as Failure, with only the exception message
                // shown.
                RhinoApp.WriteLine("[ArtisanMCP] Could not update the Claude Desktop config: " + ex.Message);
                return Result.Failure;
            }
        }

        /// <summary>
        /// Picks between the quit-and-reopen message and the open-the-app message using
        /// ClaudeDesktopRunning.
        /// </summary>
        private static void PrintRestartHint()
        {
            RhinoApp.WriteLine(ClaudeDesktopConfig.ClaudeDesktopRunning
                ? "[ArtisanMCP] Claude Desktop is running: quit it completely (File > Exit, or from the system tray) and open it again to load the change."
                : "[ArtisanMCP] Open Claude Desktop: TorteLor appears in the tools menu of the chat.");
        }
    }
}
