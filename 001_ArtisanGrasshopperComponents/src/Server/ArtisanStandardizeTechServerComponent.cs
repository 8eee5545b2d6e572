using System;
using System.Diagnostics;
using System.Linq;

using Grasshopper.Kernel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ShapesKernel.Enums;

using ArtisanGrasshopper.Components.Exporters;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Server
{
    /// <summary>
    /// Server tool of the webapp: sorts a downloaded 3DM like Standardize (gems, metals, blocks exploded) and
    /// reports its technical chart.
    ///
    /// FILE_URL is the 3DM URL. OUTPUT_URL is not used: this tool writes no file; the input is kept so every
    /// server tool takes the same inputs. OPTIONS is a JSON object with the options: metal (alloy when the
    /// file does not say), designType, region (ring size standard; USA when empty) and glb (false to skip the
    /// GLB). {} means defaults.
    ///
    /// REPORT is the JSON report (the technical chart plus ringSize, pearlCount, blocksExploded,
    /// gemsRecovered, seconds and warnings): failed or off-license runs put {"error": "...", "retryable":
    /// true|false} there. GLB is the standardized model, Base64 encoded.
    /// </summary>
    public class ArtisanStandardizeTechServerComponent : GH_Component
    {
        public ArtisanStandardizeTechServerComponent()
            : base("Artisan Standardize Tech (Server)", "Standardize Tech (Server)",
                "Server tool: downloads a 3DM from a URL, sorts it like Standardize (gems, metals, blocks exploded) and reports its technical chart as JSON, with the model as a GLB. Made for Rhino.Compute; Rhino 8 or higher",
                "Manufacturing", "Printing") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("File URL", "FILE_URL",
                "URL to download the source file from (3DM)", GH_ParamAccess.item);
            pManager[0].Optional = true;

            pManager.AddTextParameter("Output URL", "OUTPUT_URL",
                "Not used: this tool writes no file. Here so every server tool takes the same inputs",
                GH_ParamAccess.item, string.Empty);
            pManager[1].Optional = true;

            pManager.AddTextParameter("Options", "OPTIONS",
                "JSON object with the options: metal (alloy when the file does not say), designType, region (ring size standard), glb (false to skip the GLB). {} means defaults",
                GH_ParamAccess.item, "{}");
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "REPORT",
                "JSON report: the technical chart, the ring size and the warnings; {\"error\": \"...\"} on failure",
                GH_ParamAccess.item);
            pManager.AddTextParameter("GLB", "GLB",
                "The standardized model as a GLB, Base64 encoded: one node per part",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GLB is cleared first so every error path leaves it empty.
            DA.SetData(1, string.Empty);

            if (!ArtisanLicense.Require(this))
            {
                string error = RuntimeMessages(GH_RuntimeMessageLevel.Error).LastOrDefault()
                               ?? "A valid TorteLor license is required.";
                // Retryable, since a license problem says nothing about the file.
                DA.SetData(0, ServerTool.ErrorReport(error, retryable: true));
                return;
            }

            string fileUrl = null;
            string options = null;
            DA.GetData(0, ref fileUrl);
            // Input 1, OUTPUT_URL, is never read by this tool.
            DA.GetData(2, ref options);

            try
            {
                string report = Run(fileUrl, options, out string glb, out string summary);
                DA.SetData(0, report);
                DA.SetData(1, glb);
                Message = summary;
            }
            catch (ServerToolException toolException)
            {
                DA.SetData(0, ServerTool.ErrorReport(toolException.Message, toolException.Retryable));
                Message = "error";
            }
            catch (Exception exception)
            {
                DA.SetData(0, ServerTool.ErrorReport(
                    $"The file could not be standardized ({exception.GetType().Name}: {exception.Message}).", retryable: false));
                Message = "error";
            }
        }

        /// <summary>Downloads, standardizes and reports. Returns the JSON report with the GLB (Base64) in the
        /// first out; throws ServerToolException when the run has no report to give.</summary>
        public static string Run(string fileUrl, string optionsJson, out string glb, out string summary)
        {
            var watch = Stopwatch.StartNew();

            JObject options = ServerTool.ParseOptions(optionsJson);
            // Options are parsed before the download, so bad options fail without fetching the
            // file.
            Metal alloy = ServerTool.Alloy(options);
            string designType = ServerTool.Text(options, "designType", string.Empty);
            // Ring sizes follow the USA standard when no region is given.
            string region = ServerTool.Text(options, "region", "USA");
            bool sendGlb = ServerTool.Flag(options, "glb", true);

            StandardizeTool standard = StandardizeTool.Run(ServerTool.Download(fileUrl), alloy, region);
            // Pearls alone are enough for a report; only a file with neither parts nor pearls
            // fails.
            if (standard.TechParts.Count == 0 && standard.PearlCount == 0)
                throw new ServerToolException("The file has no visible metal or gems to report.", retryable: false);

            // No design type given and a ring size found: the file is charted as a ring.
            bool hasRingSize = standard.RingSize.Type != JTokenType.Null;
            // An explicit design type always wins, even when a ring size was found.
            if (string.IsNullOrWhiteSpace(designType) && hasRingSize) designType = "RING";

            TechChart.Result chart = TechChart.Build(standard.TechParts, designType);
            var report = JObject.Parse(chart.Json);
            // AddFirst puts "tool" at the front of the chart's own keys.
            report.AddFirst(new JProperty("tool", "standardize-tech"));
            report["ringSize"]       = standard.RingSize;
            report["pearlCount"]     = standard.PearlCount;
            report["blocksExploded"] = standard.BlocksExploded;
            report["gemsRecovered"]  = standard.GemsRecovered;

            glb = string.Empty;
            if (sendGlb)
            {
                // A failing GLB only adds a warning; the chart is still reported with GLB left
                // empty.
                try
                {
                    glb = ExportService.ExportPartsToGLBBase64(standard.GlbParts, out string _);
                }
                catch (Exception exception)
                {
                    standard.Warnings.Add($"The GLB could not be built ({exception.Message}).");
                }
            }
            // Set after the GLB export, so the seconds include it.
            report["seconds"]  = Math.Round(watch.Elapsed.TotalSeconds, 1);
            report["warnings"] = new JArray(standard.Warnings);

            // E.g. 3.456 g and one gem give "3.46 g · 1 gem"; other counts take the plural.
            summary = $"{chart.MetalWeight:0.00} g · {chart.GemCount} gem{(chart.GemCount == 1 ? "" : "s")}";
            return report.ToString(Formatting.None);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.CAPSULE_OUTPUT;
        public override Guid ComponentGuid => new Guid("C5E81A37-94D2-4B6F-A3C0-6E2F7D18B9A4");
    }
}
