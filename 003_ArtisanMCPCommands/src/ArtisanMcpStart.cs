using Rhino;
using Rhino.Commands;

namespace ArtisanMCP.Commands
{
    /// <summary>
    /// Starts the MCP server when it is not running and prints its URL.
    /// </summary>
    public class ArtisanMcpStart : Command
    {
        public override string EnglishName => "ArtisanMcpStart";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            return ArtisanMcpPlugin.Instance.StartServer() ? Result.Success : Result.Failure;
        }
    }
}
