/*
 * Turns a 3DM at a URL into one printable binary STL and a JSON report, for Rhino.Compute.
 * SolveInstance checks the license, reads the three text inputs and hands them to the static Run,
 * turning any exception into an error report. Run works in a fixed order: it parses and checks the
 * options, downloads and sorts the model, and meshes each chosen piece through FabricationMesh and
 * BrepMesh. It then appends the pieces into one mesh, closes it by Union or ShrinkWrap,
 * triangulates and measures it, uploads it, and weighs it. Union and the meshing helpers return
 * null rather than throw, so Run decides what to do when they fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Models;
using ShapesKernel.Tools;

namespace ArtisanGrasshopper.Components.Server
{

    /// <summary>
    /// The "Artisan Export STL (Server)" Grasshopper component, made for <c>Rhino.Compute</c>.
    /// It downloads a Rhino model from a URL, sorts it with <see cref="StandardizeTool"/>,
    /// meshes the chosen parts, welds closed pieces into one shell or closes an open mesh with
    /// ShrinkWrap, uploads the result as a binary STL and returns a JSON report with the weight,
    /// and optionally the mesh as a GLB.
    /// Failures come back as an error report instead of throwing.
    /// </summary>
    public class ArtisanExportStlServerComponent : GH_Component
    {
        /// <summary>Gap healed on an open gem mesh, and how far the union's box may move.</summary>
        const double GemHealDistance = 0.01;

        /// <summary>
        /// How long the Boolean Union may run before the pieces are exported as they are.
        /// </summary>
        static readonly TimeSpan UnionTimeout = TimeSpan.FromSeconds(120);

        /// <summary>
        /// The base arguments are name, nickname, description, and the Manufacturing tab and
        /// Printing panel where Grasshopper shows the component.
        /// </summary>
        public ArtisanExportStlServerComponent()
          : base(
              "Artisan Export STL (Server)",
              "Export STL (Server)",
              "Server tool: downloads a 3DM from a URL, sorts it like Standardize, meshes its metal (or gems, or everything) into one print mesh, closes it when it is open, uploads the binary STL and reports as JSON. Made for Rhino.Compute; Rhino 8 or higher",
              "Manufacturing",
              "Printing")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // With no default, an unset File URL leaves fileUrl null, and it reaches Run and the
            // download helper as null.
            pManager.AddTextParameter("File URL", "FILE_URL", "URL to download the source file from (3DM)", GH_ParamAccess.item);
            pManager[0].Optional = true;
            // The default is an empty string, and Run rejects an empty or blank output URL before
            // downloading anything, so leaving this unset ends in an error report.
            pManager.AddTextParameter("Output URL", "OUTPUT_URL", "URL to PUT the binary STL to", GH_ParamAccess.item, string.Empty);
            pManager[1].Optional = true;
            // The default "{}" makes every option take the fallback given in Run.
            pManager.AddTextParameter(
              "Options",
              "OPTIONS",
              "JSON object with the options: parts (metal, all, gems), tolerance, angleDegrees, closeMesh, precision, separateParts, metal (alloy when the file does not say), glb (true to return the mesh as a GLB). {} means defaults",
              GH_ParamAccess.item,
              "{}");
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The report is always set, even on failure, so a caller can read it without checking
            // which path ran.
            pManager.AddTextParameter("Report", "REPORT", "JSON report: the mesh as meshed and as exported, the weight, the options used, seconds and warnings; {\"error\": \"...\"} on failure", GH_ParamAccess.item);
            pManager.AddTextParameter("GLB", "GLB", "The exported mesh as a GLB, Base64 encoded. Empty unless the option glb is true", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The GLB output is cleared first, so the license return and both catch paths leave it
            // empty rather than unset.
            DA.SetData(1, string.Empty);
            if (!ArtisanLicense.Require(this))
            {
                // Uses the last error message on the component as the reason, with a fixed text
                // when there is none; it is reported as retryable.
                var licenseReason = RuntimeMessages(GH_RuntimeMessageLevel.Error).LastOrDefault()
                    ?? "A valid TorteLor license is required.";
                DA.SetData(0, ServerTool.ErrorReport(licenseReason, retryable: true));
                return;
            }

            // GetData's return values are ignored, so any input that is not supplied stays null
            // and Run handles it.
            string fileUrl = null, outputUrl = null, optionsJson = null;
            DA.GetData(0, ref fileUrl);
            DA.GetData(1, ref outputUrl);
            DA.GetData(2, ref optionsJson);
            try
            {
                // Run returns the report and also fills the GLB text and the short summary shown
                // under the component.
                var report = Run(fileUrl, outputUrl, optionsJson, out string glb, out string summary);
                DA.SetData(0, report);
                DA.SetData(1, glb);
                Message = summary;
            }
            catch (ServerToolException ex)
            {
                // ServerToolException carries its own message and retryable flag into the report;
                // any other exception is reported below with its type name and is never retryable.
                DA.SetData(0, ServerTool.ErrorReport(ex.Message, ex.Retryable));
                Message = "error";
            }
            catch (Exception ex)
            {
                DA.SetData(0, ServerTool.ErrorReport($"The STL could not be exported ({ex.GetType().Name}: {ex.Message}).", retryable: false));
                Message = "error";
            }
        }

        /// <summary>
        /// Expected failures are thrown as ServerToolException, and SolveInstance turns them into
        /// error reports. Options and the output URL are checked before the download, so bad input
        /// costs no download.
        /// </summary>
        public static string Run(string fileUrl, string outputUrl, string optionsJson, out string glb, out string summary)
        {
            var stopwatch = Stopwatch.StartNew();
            glb = string.Empty;

            var options = ServerTool.ParseOptions(optionsJson);
            // The value is lowercased first, so "Metal" or "GEMS" is accepted.
            var parts = ServerTool.Text(options, "parts", "metal").ToLowerInvariant();
            if (parts != "metal" && parts != "all" && parts != "gems")
                throw new ServerToolException("Option \"parts\" must be metal, all or gems.");
            double tolerance = ServerTool.Number(options, "tolerance", 0.005);
            double angle = ServerTool.Number(options, "angleDegrees", 5);
            bool closeMesh = ServerTool.Flag(options, "closeMesh", true);
            // The default precision comes from a new AutomaticRepair, so an omitted option keeps
            // whatever that class starts with.
            var repair = new AutomaticRepair { Presicion = ServerTool.Number(options, "precision", new AutomaticRepair().Presicion) };
            // Sharp: the mesh the fabricator prints, every facet given its flat shade.
            repair.MeshParameters.SettingsMode = AutomaticRepairSettingsMode.Sharp;
            bool separateParts = ServerTool.Flag(options, "separateParts", false);
            var fallbackMetal = ServerTool.Alloy(options);
            bool glbRequested = ServerTool.Flag(options, "glb", false);
            if (string.IsNullOrWhiteSpace(ServerTool.Unquote(outputUrl)))
                throw new ServerToolException("OUTPUT_URL is empty: there is nowhere to put the STL.");

            // Any failure in the download or the sorting is thrown from here and reaches
            // SolveInstance's catch blocks.
            var standardize = StandardizeTool.Run(ServerTool.Download(fileUrl), fallbackMetal, "USA");
            // The file is refused only when there are neither metal parts nor pearls; a file with
            // gems alone goes on.
            if (standardize.TechParts.Count == 0 && standardize.PearlCount == 0)
                throw new ServerToolException("The file has no visible metal or gems to report.");

            var warnings = new List<string>(standardize.Warnings);
            var metalParts = standardize.TechParts.Where(p => p.Kind == PartKind.Metal).ToList();
            // Gems are the GLB parts that are not metal parts, and "all" exports every GLB part,
            // so both groups together make the "all" set.
            var gemParts = standardize.GlbParts.Where(p => !metalParts.Contains(p)).ToList();
            var exportParts = parts == "metal" ? metalParts : parts == "gems" ? gemParts : standardize.GlbParts;
            if (exportParts.Count == 0)
                throw new ServerToolException(parts == "gems" ? "The file has no gems to export." : "The file has no metal to export.");

            var meshing = FabricationMeshing(tolerance, angle);
            var meshedParts = new List<Mesh>();
            int skipped = 0;
            // Each part gives its gems first, then its metal shapes. A null gem becomes null
            // geometry, which FabricationMesh turns into null, so it is counted as skipped.
            foreach (var part in exportParts)
            {
                var objects = part.Gems.Select(gem => FabricationMesh(gem?.GetMesh(), meshing, gem: true))
                    .Concat(part.Metal.Select(shape => FabricationMesh(shape, meshing, gem: false)));
                foreach (var piece in objects)
                    if (piece == null) skipped++;
                    else meshedParts.Add(piece);
            }
            // The pieces are only appended, not welded, so the assembled mesh still holds one
            // shell per piece and they may overlap.
            var assembled = new Mesh();
            foreach (var piece in meshedParts) assembled.Append(piece);
            if (skipped > 0)
                warnings.Add($"{skipped} object{(skipped == 1 ? "" : "s")} could not be meshed and {(skipped == 1 ? "was" : "were")} left out.");
            if (assembled.Faces.Count == 0)
                throw new ServerToolException("The file could not be meshed.");
            assembled.Normals.ComputeNormals();

            var meshedStats = ServerTool.MeshStats(assembled);
            // The volume of the unclosed assembly is dropped from the report; only the exported
            // mesh's stats keep a volume.
            meshedStats.Remove("volumeMm3");

            var exported = assembled;
            // closedBy ends as "already", "union", "none" or "shrinkwrap", depending on which
            // branch below runs.
            string closedBy = "already";
            if (assembled.IsClosed)
            {
                // A closed assembly is welded only when there is more than one piece and
                // separateParts is off. If Union returns null, the overlapping shells are exported
                // as they are, with a warning.
                if (!separateParts && meshedParts.Count > 1)
                {
                    var united = Union(meshedParts, assembled);
                    if (united != null) { exported = united; closedBy = "union"; }
                    else warnings.Add("The pieces could not be welded into one shell: they overlap in the STL.");
                }
            }
            else if (!closeMesh)
            {
                // An open mesh with closeMesh off is exported open, and the check further down
                // adds a warning.
                closedBy = "none";
            }
            else
            {
                // ShrinkWrap builds a new closed mesh. A null result is a retryable error when the
                // plug-in did not load, and otherwise a permanent error.
                exported = ServerTool.ShrinkWrap(assembled, repair, separateParts, out int skippedSegments, out int droppedSegments, out bool pluginLoaded);
                if (exported == null)
                {
                    if (!pluginLoaded)
                        throw new ServerToolException("The mesh could not be closed on the server: Rhino's ShrinkWrap plug-in did not load.", retryable: true);
                    throw new ServerToolException("The mesh could not be closed. Try a different precision.");
                }
                if (droppedSegments > 0)
                    warnings.Add($"{droppedSegments} part{(droppedSegments == 1 ? "" : "s")} could not be closed and {(droppedSegments == 1 ? "was" : "were")} left out.");
                closedBy = "shrinkwrap";
            }

            // ShrinkWrap closes with a quad cage; a fabricator's file is triangles.
            exported.Faces.ConvertQuadsToTriangles();
            // Normals are recomputed after triangulation because the face list has changed, and
            // STL stores a normal for each facet.
            exported.Normals.ComputeNormals();
            exported.FaceNormals.ComputeFaceNormals();

            var stlStats = ServerTool.MeshStats(exported);
            // The accurate bounding box is used. Each extent is rounded to three decimals, so
            // 12.34567 mm becomes 12.346.
            var box = exported.GetBoundingBox(true);
            stlStats["bbox"] = new JObject
            {
                ["x"] = Math.Round(box.Max.X - box.Min.X, 3),
                ["y"] = Math.Round(box.Max.Y - box.Min.Y, 3),
                ["z"] = Math.Round(box.Max.Z - box.Min.Z, 3)
            };
            // This flag decides both the warning and whether a weight is computed below.
            bool closed = exported.IsClosed;
            if (!closed) warnings.Add("The exported mesh is still open.");
            int stlShells = stlStats["shells"].Value<int>();
            // Several shells are warned about only when the pieces were meant to be joined.
            if (stlShells > 1 && !separateParts)
                warnings.Add($"The STL has {stlShells} separate shells.");

            var bytes = ExportSTL64Component.WriteStlToBytes(exported);
            // The upload comes before the weight and the GLB, so an upload failure stops Run and
            // no report of success is built.
            ServerTool.Upload(outputUrl, bytes);

            // Weight and alloy stay JSON null for a gems export; the weight also stays null when
            // the mesh is open.
            JToken weight = JValue.CreateNull();
            JToken alloyOut = JValue.CreateNull();
            if (parts != "gems")
            {
                var fileMetal = fallbackMetal;
                var fileAlloys = metalParts.Select(p => p.MaterialOrDefault).Distinct().ToArray();
                // The alloy comes from the first distinct material among the metal parts, parsed
                // case-insensitively into Metal. When there is none, or it does not parse, the
                // option's alloy stands.
                if (fileAlloys.Length > 0 && Enum.TryParse<Metal>(fileAlloys[0], true, out var parsed)) fileMetal = parsed;
                alloyOut = fileMetal.ToString();
                if (closed)
                {
                    // The weight uses the STL's volume and is rounded to four decimals. It is
                    // computed only for a closed mesh, where a volume means something.
                    weight = Math.Round(WeightTools.GetMetalGetWeight(fileMetal, stlStats["volumeMm3"].Value<double>()), 4);
                    if (fileAlloys.Length > 1) warnings.Add($"The file has {fileAlloys.Length} alloys: the weight takes all the metal as {fileMetal}.");
                    // In an "all" export the gems are inside the measured volume, so they are
                    // weighed at the metal's density.
                    if (parts == "all" && gemParts.Count > 0) warnings.Add("The weight counts the gems as metal.");
                }
            }

            if (glbRequested)
            {
                try
                {
                    // For gems the material is fixed as "DIAMOND", so alloyOut, which is null on
                    // that path, is read only when it holds the alloy name.
                    var glbPart = new Part("stl") { Label = "STL", Material = parts == "gems" ? "DIAMOND" : alloyOut.Value<string>() };
                    // The GLB part gets its own copy, so building the GLB works on a mesh apart
                    // from the one already uploaded.
                    glbPart.Metal.Add(exported.DuplicateMesh());
                    // A failed GLB becomes a warning rather than an error, because the STL has
                    // already been uploaded by now.
                    glb = ExportService.ExportPartsToGLBBase64(new List<Part> { glbPart }, out _);
                }
                catch (Exception ex) { warnings.Add("The GLB could not be built (" + ex.Message + ")."); }
            }

            // The options block repeats the values actually used after defaults, not the raw
            // input.
            var report = new JObject
            {
                ["tool"] = "export-stl",
                ["parts"] = parts,
                ["pieces"] = meshedParts.Count,
                ["meshed"] = meshedStats,
                ["stl"] = stlStats,
                ["weightG"] = weight,
                ["alloy"] = alloyOut,
                ["closedBy"] = closedBy,
                ["options"] = new JObject
                {
                    ["parts"] = parts,
                    ["tolerance"] = tolerance,
                    ["angleDegrees"] = angle,
                    ["closeMesh"] = closeMesh,
                    ["precision"] = repair.Presicion,
                    ["separateParts"] = separateParts,
                    ["metal"] = fallbackMetal.ToString(),
                    ["glb"] = glbRequested
                },
                ["seconds"] = Math.Round(stopwatch.Elapsed.TotalSeconds, 1),
                ["warnings"] = new JArray(warnings)
            };
            // Reads, for example, "closed · 1200 triangles", or "14 naked edges · 1200 triangles"
            // for an open mesh.
            summary = $"{(closed ? "closed" : $"{stlStats["nakedEdges"]} naked edges")} · {stlStats["triangles"]} triangles";
            // The report is written as compact JSON on a single line.
            return report.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Meshing parameters for a fabricator's file at the given tolerance and angle,
        /// without grid refinement and without density limits.
        /// </summary>
        private static MeshingParameters FabricationMeshing(double tolerance, double angleDegrees)
        {
            // Zero grid counts, aspect ratio, relative tolerance and maximum edge length put no
            // limit on density. The angle is turned to radians, so the default 5° gives about
            // 0.0873.
            return new MeshingParameters
            {
                RefineGrid = false,
                SimplePlanes = true,
                JaggedSeams = false,
                Tolerance = tolerance,
                RelativeTolerance = 0.0,
                MinimumTolerance = 0.0,
                GridAngle = RhinoMath.ToRadians(angleDegrees),
                RefineAngle = RhinoMath.ToRadians(angleDegrees),
                GridAspectRatio = 0.0,
                GridMinCount = 0,
                GridMaxCount = 0,
                MinimumEdgeLength = 0.0001,
                MaximumEdgeLength = 0.0
            };
        }

        /// <summary>
        /// Welds the pieces with a Boolean Union. Only closed shells are accepted, the box must
        /// stay within <see cref="GemHealDistance"/> of the pieces' box and the volume must lie
        /// between the largest piece and the sum of the pieces; otherwise, on a timeout or on an
        /// error, null comes back and the pieces keep their shells.
        /// </summary>
        private static Mesh Union(List<Mesh> pieces, Mesh joined)
        {
            try
            {
                // The token cancels the union once UnionTimeout has passed. A cancelled run ends
                // as a non-success result or an exception, and both return null.
                using (var limit = new System.Threading.CancellationTokenSource(UnionTimeout))
                {
                    var output = Mesh.CreateBooleanUnion(pieces, new MeshBooleanOptions { CancellationToken = limit.Token }, out Result result);
                    // A failed or empty result leaves the caller exporting the unwelded pieces.
                    if (result != Result.Success || output == null || output.Length == 0) return null;
                    var objects = new Mesh();
                    foreach (var shell in output)
                    {
                        // One open shell rejects the whole union, because a closed output is the
                        // point of welding.
                        if (shell == null || !shell.IsClosed) return null;
                        // A negative volume means the normals point inward, so the shell is
                        // flipped to face outward before it is measured.
                        if (shell.Volume() < 0) shell.Flip(true, true, true);
                        objects.Append(shell);
                    }
                    var originalBox = joined.GetBoundingBox(true);
                    var unionBox = objects.GetBoundingBox(true);
                    // Each corner of the union's box may move at most 0.01 from the pieces' box. A
                    // larger shift means the union dropped or added geometry.
                    if (originalBox.Min.DistanceTo(unionBox.Min) > GemHealDistance || originalBox.Max.DistanceTo(unionBox.Max) > GemHealDistance)
                        return null;
                    double unionVolume = Math.Abs(objects.Volume());
                    var pieceVolumes = pieces.Select(piece => Math.Abs(piece.Volume())).ToArray();
                    // With pieces of 100 and 50 mm³, the union must lie between 99.9 and 150.15.
                    // Overlap may shrink the sum, but the result may never fall below the largest
                    // piece.
                    if (unionVolume > pieceVolumes.Sum() * 1.001 || unionVolume < pieceVolumes.Max() * 0.999)
                        return null;
                    return objects;
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// One triangle mesh for one piece of the model: a mesh is copied (an open gem mesh gets
        /// its naked edges healed), a SubD is meshed through its Brep or else directly, and
        /// anything with a Brep form is meshed with the given parameters. Normals are unified
        /// and a closed mesh faces outward. Null comes back for a piece that cannot be meshed.
        /// </summary>
        private static Mesh FabricationMesh(GeometryBase geometry, MeshingParameters meshing, bool gem)
        {
            Mesh mesh = null;
            if (geometry is Mesh existing)
            {
                mesh = existing.DuplicateMesh();
                // Only an open gem mesh is healed, closing gaps up to GemHealDistance. Metal
                // meshes are copied unchanged.
                if (gem && !mesh.IsClosed) mesh.HealNakedEdges(GemHealDistance);
            }
            else if (geometry is SubD subd)
            {
                var brep = subd.ToBrep();
                // A SubD goes through its Brep so the tolerance and angle options apply, and is
                // meshed directly only when no Brep can be made.
                mesh = brep != null
                    ? BrepMesh(brep, meshing)
                    : Mesh.CreateFromSubD(subd, 4);
            }
            else if (geometry != null && geometry.HasBrepForm)
            {
                // TryConvertBrep may return null, and BrepMesh passes that on as null, so the
                // piece is counted as skipped.
                mesh = BrepMesh(Brep.TryConvertBrep(geometry), meshing);
            }
            // A missing mesh or one with no faces is treated as unmeshable, and Run counts it as
            // skipped.
            if (mesh == null || mesh.Faces.Count == 0) return null;
            mesh.Faces.ConvertQuadsToTriangles();
            mesh.UnifyNormals();
            // Only a closed mesh is flipped, since the sign of the volume is meaningful only for a
            // closed mesh.
            if (mesh.IsClosed && mesh.Volume() < 0) mesh.Flip(true, true, true);
            return mesh;
        }

        private static Mesh BrepMesh(Brep brep, MeshingParameters meshing)
        {
            // Each Brep face may mesh on its own, so the results are appended into a single mesh.
            var pieces = brep == null ? null : Mesh.CreateFromBrep(brep, meshing);
            if (pieces == null) return null;
            var mesh = new Mesh();
            foreach (var piece in pieces)
                if (piece != null) mesh.Append(piece);
            // Merging identical vertices joins the face meshes along shared edges, so a closed
            // Brep can come out as a closed mesh.
            mesh.Vertices.CombineIdentical(true, true);
            return mesh;
        }

        protected override System.Drawing.Bitmap Icon => Resources.ExportSTL;

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// breaks existing files that use it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E4A7C2B1-5D38-4F9A-8B6E-2C1F9D7A3E50");

        /// <summary>
        /// Puts the component in the panel's secondary group.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
