/*
 * Runs a mesh repair as a server tool and reports the result as JSON. SolveInstance checks the
 * license, reads the three text inputs by index and hands them to Run. Run parses the options,
 * builds the repair settings, downloads and reads the mesh, wraps it with ShrinkWrap through
 * ServerTool, triangulates it and recomputes its normals, uploads it as binary STL and assembles
 * the report. Failures become error reports: a ServerToolException keeps the retryable value set
 * where it was thrown, and any other exception is reported as not retryable. The diagnose option
 * replaces all of this with Diagnose, which tries several ShrinkWrap calls on a test sphere.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Grasshopper.Kernel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.PlugIns;

using ShapesKernel.Models;
using ShapesKernel.Objects;

using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.Server
{
    /// <summary>
    /// Server tool of the webapp: repairs a mesh with Rhino's ShrinkWrap and reports what changed.
    ///
    /// FILE_URL is the source STL or OBJ (millimetres). OUTPUT_URL receives the repaired binary STL with an
    /// HTTP PUT (empty: nothing is uploaded). OPTIONS is a JSON object with the keys precision, fillHoles,
    /// separateParts, minEdgeLength, maxEdgeLength, refineDegrees, accuracy, decimation. Empty OPTIONS or
    /// "{}" is the defaults.
    ///
    /// REPORT is the JSON report: failed or off-license runs put {"error": "...", "retryable": true|false}
    /// there. GLB is reserved for the result as a Base64 GLB and always empty here.
    ///
    /// With { "diagnose": true } in OPTIONS nothing is downloaded or uploaded: REPORT then tells how the
    /// ShrinkWrap plug-in loads and how a test sphere is wrapped in several ways.
    /// </summary>
    public class ArtisanRepairServerComponent : GH_Component
    {
        public ArtisanRepairServerComponent()
            : base("Artisan Repair (Server)", "Repair (Server)",
                "Server tool: downloads an STL or OBJ from a URL, repairs it into one watertight print mesh, uploads the binary STL and reports as JSON. Made for Rhino.Compute; Rhino 8 or higher",
                "Manufacturing", "Printing") { }

        /// <summary>
        /// SolveInstance reads the inputs by index 0 to 2, so their order here must match those
        /// GetData calls.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // This input has no default, so with nothing connected fileUrl stays null when it
            // reaches ServerTool.Download.
            pManager.AddTextParameter("File URL", "FILE_URL",
                "URL to download the source file from (STL or OBJ, millimetres)",
                GH_ParamAccess.item);
            // Because the input is optional, SolveInstance still runs without a URL. A diagnose
            // run can then go ahead with no file, and a missing URL ends up in the JSON report
            // rather than as a Grasshopper input warning.
            pManager[0].Optional = true;

            pManager.AddTextParameter("Output URL", "OUTPUT_URL",
                "URL to PUT the repaired binary STL to. Empty: nothing is uploaded",
                GH_ParamAccess.item, string.Empty);
            pManager[1].Optional = true;

            // The default "{}" means an unconnected input still hands Run an empty JSON object.
            pManager.AddTextParameter("Options", "OPTIONS",
                "JSON object with the options: precision, fillHoles, separateParts, minEdgeLength, maxEdgeLength, refineDegrees, accuracy, decimation. {} means defaults",
                GH_ParamAccess.item, "{}");
            pManager[2].Optional = true;
        }

        /// <summary>
        /// Output index 0 is the report and index 1 is the GLB; SolveInstance sets both by these
        /// indices.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Report", "REPORT",
                "JSON report: the mesh before and after, the options used, seconds and warnings; {\"error\": \"...\"} on failure",
                GH_ParamAccess.item);
            pManager.AddTextParameter("GLB", "GLB",
                "Reserved (Base64 GLB of the result). Empty: the uploaded STL is the result",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GLB stays empty whatever happens in here.
            DA.SetData(1, string.Empty);

            // When the check fails, the last error message it left on the component becomes the
            // report text. The report is marked retryable.
            if (!ArtisanLicense.Require(this))
            {
                string error = RuntimeMessages(GH_RuntimeMessageLevel.Error).LastOrDefault()
                               ?? "A valid TorteLor license is required.";
                DA.SetData(0, ServerTool.ErrorReport(error, retryable: true));
                return;
            }

            // GetData leaves a variable unchanged when it finds no data, so these null starting
            // values are what Run receives in that case.
            string fileUrl = null;
            string outputUrl = null;
            string options = null;
            DA.GetData(0, ref fileUrl);
            DA.GetData(1, ref outputUrl);
            DA.GetData(2, ref options);

            try
            {
                // The summary from Run becomes the component's Message label, for example
                // "closed".
                string report = Run(fileUrl, outputUrl, options, out string summary);
                DA.SetData(0, report);
                Message = summary;
            }
            catch (ServerToolException toolException)
            {
                DA.SetData(0, ServerTool.ErrorReport(toolException.Message, toolException.Retryable));
                Message = "error";
            }
            catch (Exception exception)
            {
                // Any unexpected exception is reported as not retryable, with its type name in the
                // text, for example "The repair failed (NullReferenceException: ...)".
                DA.SetData(0, ServerTool.ErrorReport(
                    $"The repair failed ({exception.GetType().Name}: {exception.Message}).", retryable: false));
                Message = "error";
            }
        }

        /// <summary>Downloads, repairs, uploads and reports. Returns the JSON report;
        /// throws ServerToolException when the run has no report to give.</summary>
        public static string Run(string fileUrl, string outputUrl, string optionsJson, out string summary)
        {
            // The timer starts first, so the reported seconds cover parsing, download, repair,
            // normals and upload.
            var watch = Stopwatch.StartNew();

            if (Rhino.RhinoApp.Version.Major < 8)
                throw new ServerToolException("The repair needs Rhino 8 or higher on the server.", retryable: true);

            JObject options = ServerTool.ParseOptions(optionsJson);
            // Diagnose is checked before ReadSettings and the download. A diagnose run therefore
            // works even with bad edge-length options and no FILE_URL.
            if (ServerTool.Flag(options, "diagnose", false))
            {
                summary = "diagnose";
                return Diagnose().ToString(Formatting.None);
            }

            // Settings are read before the download, so invalid edge lengths fail without fetching
            // the file.
            AutomaticRepair settings = ReadSettings(options);

            Mesh source = MeshFileReader.Read(ServerTool.Download(fileUrl));
            var warnings = new List<string>();
            // The before statistics describe the source mesh as it was read, before any wrapping.
            JObject before = ServerTool.MeshStats(source);

            bool separateParts = ServerTool.Flag(options, "separateParts", false);
            Mesh repaired = ServerTool.ShrinkWrap(source, settings, separateParts,
                out int partsBefore, out int partsFailed, out bool pluginAvailable);

            // This warning is added only when some result exists. For example, 2 failed out of 5
            // parts gives "2 of 5 parts could not be repaired and were left out."
            if (repaired != null && partsFailed > 0)
                warnings.Add($"{partsFailed} of {partsBefore} parts could not be repaired and {(partsFailed == 1 ? "was" : "were")} left out.");

            // A null result has two causes: an unloaded plug-in is reported as retryable, while a
            // file that wrapped to nothing is not.
            if (repaired == null)
            {
                if (!pluginAvailable)
                    throw new ServerToolException(
                        "The repair is not available on the server: Rhino's ShrinkWrap plug-in did not load.", retryable: true);
                throw new ServerToolException("This file could not be repaired. Try a different precision.", retryable: false);
            }

            // The print STL gets triangles and freshly computed normals.
            repaired.Faces.ConvertQuadsToTriangles();
            // Vertex and face normals are rebuilt after triangulation because splitting quads
            // changes the face list.
            repaired.Normals.ComputeNormals();
            repaired.FaceNormals.ComputeFaceNormals();
            // The after statistics are taken on the triangulated mesh, so its face counts are
            // triangle counts.
            JObject after = ServerTool.MeshStats(repaired);

            if (!repaired.IsClosed) warnings.Add("The repaired mesh is still open.");
            int shells = after["shells"].Value<int>();
            // Several shells are expected when separateParts is set, so they are only flagged when
            // it is off.
            if (shells > 1 && !separateParts) warnings.Add($"The repaired mesh has {shells} separate shells.");

            // A URL that is only whitespace counts as empty, and the run then ends with a warning
            // rather than an error.
            if (!string.IsNullOrWhiteSpace(outputUrl))
                ServerTool.Upload(outputUrl, ExportSTL64Component.WriteStlToBytes(repaired));
            else
                warnings.Add("OUTPUT_URL is empty: the repaired STL was not uploaded.");

            var report = new JObject
            {
                ["tool"]     = "repair",
                ["before"]   = before,
                ["after"]    = after,
                ["options"]  = OptionsUsed(settings, separateParts),
                ["seconds"]  = Math.Round(watch.Elapsed.TotalSeconds, 1),
                ["warnings"] = new JArray(warnings),
            };

            // The label is "closed" for a closed mesh; otherwise it shows the nakedEdges count
            // from the after statistics, such as "12 naked edges".
            summary = repaired.IsClosed ? "closed" : $"{after["nakedEdges"]} naked edges";
            return report.ToString(Formatting.None);
        }

        // Report of options.diagnose: how ShrinkWrap behaves on this server, on a test sphere. Nothing is
        // downloaded or uploaded and the repair itself does not run.
        private static JObject Diagnose()
        {
            // These entries record the server's Rhino version, .NET runtime, user, thread
            // situation, active document and the location of the kernel assembly.
            var report = new JObject
            {
                ["tool"]    = "repair-diagnose",
                ["rhino"]   = RhinoApp.Version.ToString(),
                ["runtime"] = System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription,
                ["user"]    = Environment.UserName,
                ["invokeRequired"] = RhinoApp.InvokeRequired,
                ["activeDoc"] = RhinoDoc.ActiveDoc == null ? "null" : $"serial {RhinoDoc.ActiveDoc.RuntimeSerialNumber}",
                ["kernel"]  = typeof(AutomaticRepairObject).Assembly.Location,
            };

            // The ShrinkWrap plug-in as RhinoCommon sees it.
            try
            {
                // The result of LoadPlugIn is stored as returned. The loaded state and file then
                // come from GetPlugInInfo, which can disagree with it.
                report["loadPlugIn"] = PlugIn.LoadPlugIn(ServerTool.ShrinkWrapPlugIn);
                PlugInInfo info = PlugIn.GetPlugInInfo(ServerTool.ShrinkWrapPlugIn);
                // A null info gives plugInLoaded false and plugInFile null.
                report["plugInLoaded"] = info != null && info.IsLoaded;
                report["plugInFile"]   = info?.FileName;
            }
            catch (Exception exception)
            {
                report["plugInError"] = exception.ToString();
            }

            // The test mesh is a sphere of radius 5 around the origin, meshed 24 by 24.
            Mesh sphere = Mesh.CreateFromSphere(new Sphere(Point3d.Origin, 5.0), 24, 24);
            report["sphereValid"] = sphere.IsValid;

            // The two lambdas do not run here; each Attempt call below runs them again, both with
            // a target edge length of 0.5.
            Func<Mesh> viaInstance = () => sphere.ShrinkWrap(
                new ShrinkWrapParameters { TargetEdgeLength = 0.5 });
            Func<Mesh> viaStatic = () => Mesh.ShrinkWrap(new[] { sphere },
                new ShrinkWrapParameters { TargetEdgeLength = 0.5 }, MeshingParameters.DefaultAnalysisMesh);

            // Attempt turns exceptions into text, so one failing variant does not stop the
            // variants after it.
            report["instance"] = Attempt(viaInstance);
            report["static"]   = Attempt(viaStatic);

            // The kernel's own repair over the same sphere.
            try
            {
                // The kernel object is disposed at the end of this block by the using declaration.
                using var core = new AutomaticRepairObject(new GeometryBase[] { sphere }, new AutomaticRepair());
                bool ok = core.Compute(out Mesh result, out bool _, out int faces, out int _);
                // This gives a value such as "True, 1152 faces", or "False, null" when no mesh
                // came back.
                report["kernelRepair"] = $"{ok}, {(result != null ? result.Faces.Count + " faces" : "null")}";
            }
            catch (Exception exception)
            {
                report["kernelRepair"] = exception.ToString();
            }

            // The same call with a headless document open.
            RhinoDoc headless = null;
            try
            {
                // The headless document exists only for this one instance call and is disposed in
                // the finally block, even when creating it throws.
                headless = RhinoDoc.CreateHeadless(null);
                report["withHeadlessDoc"] = Attempt(viaInstance);
            }
            catch (Exception exception)
            {
                report["withHeadlessDoc"] = exception.ToString();
            }
            finally { headless?.Dispose(); }

            // The same call on Rhino's UI thread, waited on for at most 30 s.
            string onUiThread = "not run within 30 s";
            // The event lets this thread learn when the delegate queued on the UI thread has
            // finished.
            using (var done = new ManualResetEventSlim(false))
            {
                try
                {
                    // If the delegate has not signalled within 30 seconds, the wait ends and the
                    // report keeps the "not run within 30 s" text.
                    RhinoApp.InvokeOnUiThread(new Action(() => { onUiThread = Attempt(viaInstance); done.Set(); }));
                    done.Wait(TimeSpan.FromSeconds(30));
                }
                catch (Exception exception)
                {
                    onUiThread = exception.ToString();
                }
            }
            report["onUiThread"] = onUiThread;

            return report;
        }

        /// <summary>
        /// Runs one ShrinkWrap variant and describes the outcome as a single string, for example
        /// "1152 faces, valid True, closed True (0.4 s)". An exception becomes its full ToString
        /// text instead of propagating.
        /// </summary>
        private static string Attempt(Func<Mesh> shrinkWrap)
        {
            var watch = Stopwatch.StartNew();
            try
            {
                Mesh mesh = shrinkWrap();
                string describe = mesh == null
                    ? "null"
                    : $"{mesh.Faces.Count} faces, valid {mesh.IsValid}, closed {mesh.IsClosed}";
                return $"{describe} ({watch.Elapsed.TotalSeconds:0.0} s)";
            }
            catch (Exception exception)
            {
                return exception.ToString();
            }
        }

        /// <summary>The AutomaticRepair for the run.</summary>
        private static AutomaticRepair ReadSettings(JObject options)
        {
            // Each option is read with the new AutomaticRepair's own value passed as the third
            // argument.
            var settings = new AutomaticRepair();
            settings.Presicion  = ServerTool.Number(options, "precision", settings.Presicion);
            settings.FillHoles  = ServerTool.Flag(options, "fillHoles", settings.FillHoles);
            // Accuracy is an integer setting, so the number is rounded with Math.Round's default
            // to-even rule: 2.6 becomes 3 and 2.5 becomes 2.
            settings.Accuracy   = (int)Math.Round(ServerTool.Number(options, "accuracy", settings.Accuracy));
            settings.Decimation = ServerTool.Number(options, "decimation", settings.Decimation);

            // Manual settings, so the edge-length options take effect.
            settings.MeshParameters.SettingsMode = AutomaticRepairSettingsMode.ManualSettings;
            // The edge lengths are only applied because SettingsMode was switched to
            // ManualSettings just before.
            settings.MeshParameters.MinEdgeLength =
                ServerTool.Number(options, "minEdgeLength", settings.MeshParameters.MinEdgeLength);
            settings.MeshParameters.MaxEdgeLength =
                ServerTool.Number(options, "maxEdgeLength", settings.MeshParameters.MaxEdgeLength);
            settings.MeshParameters.RefinanceInDegrees =
                ServerTool.Number(options, "refineDegrees", settings.MeshParameters.RefinanceInDegrees);

            // The comparison runs after both lengths are read. For example, minEdgeLength 2 with
            // maxEdgeLength 1 throws a non-retryable error before anything is downloaded.
            if (settings.MeshParameters.MinEdgeLength > settings.MeshParameters.MaxEdgeLength)
                throw new ServerToolException("Option \"minEdgeLength\" must not be greater than \"maxEdgeLength\".", false);

            return settings;
        }

        /// <summary>
        /// Echoes the values the run actually used, with defaults filled in, rather than the raw
        /// OPTIONS text.
        /// </summary>
        private static JObject OptionsUsed(AutomaticRepair settings, bool separateParts) => new JObject
        {
            ["precision"]      = settings.Presicion,
            ["accuracy"]       = settings.Accuracy,
            ["decimation"]     = settings.Decimation,
            ["fillHoles"]      = settings.FillHoles,
            ["separateParts"]  = separateParts,
            ["minEdgeLength"]  = settings.MeshParameters.MinEdgeLength,
            ["maxEdgeLength"]  = settings.MeshParameters.MaxEdgeLength,
            ["refineDegrees"]  = settings.MeshParameters.RefinanceInDegrees,
        };

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Resources.MANUFACTURING_AUTOMATIC_REPAIR;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// breaks existing files.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7B2E4D90-1C6A-4F38-9E57-3A8D0C5B6F21");
    }
}
