using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// The capsule's outputs, from its Parts: GLB (binary geometry), TECH (technical chart
    /// JSON), RESOLVED (the exact values the engine used, from the schemes the parts carry)
    /// and SEMANTIC (the piece in words). The component sits in its own RH_OUT group from the
    /// moment it is placed, so Compute can publish the four.
    /// </summary>
    public class CapsuleOutputComponent : GH_Component
    {
        /// <summary>
        /// Nickname of the capsule's own output group.
        /// </summary>
        public const string GroupNickName = "RH_OUT:100:CAPSULE";

        /// <summary>
        /// Built on every placement. AddedToDocument then wraps the component in its RH_OUT group.
        /// </summary>
        public CapsuleOutputComponent()
            : base("Capsule Output", "Capsule Output",
                "The outputs of a knowledge capsule from its Parts: GLB (Base64), TECH (technical chart JSON), RESOLVED (the values the engine used, from the schemes the parts carry) and SEMANTIC (the piece in words). It sits in its own RH_OUT group, created on placement, so Compute publishes the four.",
                "Capsules", "Bespoke")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_Part(), "Parts", "Parts",
                "Parts of the jewel: the Parts outputs of the geometry components, or Part components. Parts with the same path are joined.",
                GH_ParamAccess.list);
            // Flattened so that parts coming from any tree structure arrive as one list for
            // MergeByPath.
            pManager[0].DataMapping = GH_DataMapping.Flatten;

            pManager.AddTextParameter("Semantic", "Semantic",
                "The piece in words: the Semantic component's output, or the components' Semantic outputs straight in (joined with a space).",
                GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager[1].DataMapping = GH_DataMapping.Flatten;

            pManager.AddTextParameter("Design Type", "Design Type",
                "Design type written in the technical chart (RING, PENDANT, EARRING...).",
                GH_ParamAccess.item, "RING");
            pManager[2].Optional = true;

            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "RENDER (default) or MANUFACTURING: wire the Capsule Mode. In MANUFACTURING the STL of the metal parts comes out too.",
                GH_ParamAccess.item, "RENDER");
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("GLB", "GLB", "The piece as a GLB, Base64 encoded: one node per part, named after it.", GH_ParamAccess.item);
            pManager.AddTextParameter("TECH", "TECH", "Technical chart JSON: metal volume and weight per part, gems per part, the parts manifest.", GH_ParamAccess.item);
            pManager.AddTextParameter("RESOLVED", "RESOLVED", "Flat JSON of the values the engine used (<section>.<id>.<field>), from the schemes the parts carry.", GH_ParamAccess.item);
            pManager.AddTextParameter("SEMANTIC", "SEMANTIC", "The piece in words.", GH_ParamAccess.item);
            pManager.AddTextParameter("STL", "STL", "The metal parts as one binary STL, Base64 encoded; only in MANUFACTURING mode (empty otherwise).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var ghParts = new List<GH_Part>();
            var semanticParts = new List<string>();
            string designType = "RING";
            string computationMode = "RENDER";
            DA.GetDataList(0, ghParts);
            DA.GetDataList(1, semanticParts);
            DA.GetData(2, ref designType);
            DA.GetData(3, ref computationMode);

            // In MANUFACTURING the capsule also gets an STL of its metal parts.
            bool manufacturing = CapsuleModeParam.Normalize(computationMode) == "MANUFACTURING";

            // Hand-made Parts (the Part component's output, or anything that did not come from a geometry
            // component) take precedence over published ones with the same path: a geometry component's
            // Parts output also feeds the exporter, and letting both feed the capsule would duplicate the
            // part.
            var all = ghParts
                .Where(g => g?.Value != null)
                .Select(g => g.Value)
                .ToList();
            // Paths of hand-made parts, compared ordinally, so "Band" and "band" are different
            // paths. A published part is dropped when a hand-made one has the same path; parts
            // with unique paths, published or not, are kept. Example: hand-made "ring/band" plus
            // published "ring/band" and "ring/head" keeps the hand-made band and the published
            // head.
            var handMade = all.Where(p => !p.Published).Select(p => p.Path).ToHashSet(StringComparer.Ordinal);
            var parts = Part.MergeByPath(all.Where(p => !p.Published || !handMade.Contains(p.Path)));

            // Empty parts are reported by path and then removed after merging, so a path counts as
            // skipped only if all of its merged pieces lack geometry.
            var skipped = parts.Where(p => p.IsEmpty).Select(p => p.Path).ToList();
            if (skipped.Count > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                    "Skipped parts without geometry: " + string.Join(", ", skipped) + ".");
            parts = parts.Where(p => !p.IsEmpty).ToList();

            string semantic = string.Join(" ", semanticParts
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim()));
            // SEMANTIC is set before the no-parts return, so the text still comes out when there
            // is nothing to export.
            DA.SetData(3, semantic);

            if (parts.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No parts to export.");
                return;
            }

            try
            {
                string glb = ArtisanGrasshopper.Components.Util.ExportService.ExportPartsToGLBBase64(parts, out _);
                var chart = TechChart.Build(parts, designType);

                // The exact values the engine used: the schemes the parts carry, merged.
                var schemes = parts
                    .Where(p => p.Scheme != null)
                    .Select(p => p.Scheme)
                    .ToList();
                // The outputs are set only after all three builds succeed. A throw in any of them
                // leaves every output but SEMANTIC empty.
                var resolved = SchemeCombiner.CombineSchemes(this, null, schemes);

                DA.SetData(0, glb);
                DA.SetData(1, chart.Json);
                // A null combination leaves RESOLVED empty rather than writing a placeholder.
                if (resolved != null) DA.SetData(2, resolved.CombinedJson);
                // In RENDER mode STL is an empty string, not left unset, so downstream sees a
                // value in every mode.
                DA.SetData(4, manufacturing ? MetalStl(parts) : string.Empty);

                Message = $"{parts.Count} part{(parts.Count == 1 ? "" : "s")} · {chart.MetalWeight:0.00} g · {chart.GemCount} gem{(chart.GemCount == 1 ? "" : "s")}{(manufacturing ? " · STL" : "")}";
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// The metal parts as one binary STL (Base64): the meshes of the Parts of Kind Metal,
        /// duplicated with triangulated quads and recomputed normals, the merged mesh normalized
        /// and written with the same STL writer the Exporter STL components use. Empty when the
        /// capsule has no metal parts.
        /// </summary>
        private static string MetalStl(IList<Part> parts)
        {
            var meshes = new List<Mesh>();
            foreach (var p in parts.Where(p => p.Kind == PartKind.Metal))
                meshes.AddRange(ExportSTL64Component.ExtractMeshes(p.Metal));

            var merged = new Mesh();
            foreach (var mesh in meshes)
            {
                if (mesh == null) continue;
                // Each mesh is duplicated so that triangulating it and recomputing its normals
                // doesn't alter the part's own geometry.
                var d = mesh.DuplicateMesh();
                d.Faces.ConvertQuadsToTriangles();
                d.Normals.ComputeNormals();
                merged.Append(d);
            }

            // An invalid or faceless merge gives an empty string, the same as having no metal
            // parts.
            if (!merged.IsValid || merged.Faces.Count == 0)
                return string.Empty;

            // The merged mesh is triangulated again and its normals recomputed, with face normals
            // added, because the STL writer writes per-face triangles.
            merged.Faces.ConvertQuadsToTriangles();
            merged.Normals.ComputeNormals();
            merged.FaceNormals.ComputeFaceNormals();
            return Convert.ToBase64String(ExportSTL64Component.WriteStlToBytes(merged));
        }

        /// <summary>
        /// Puts the component in its own RH_OUT group, on a delayed solution so the attributes exist.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);
            // Deferred by 10 ms, because the component's attributes don't exist yet during
            // AddedToDocument.
            document?.ScheduleSolution(10, EnsureGroup);
        }

        private void EnsureGroup(GH_Document document)
        {
            // The component may have been deleted or undone before the delayed solution ran.
            if (document == null || document.FindObject(InstanceGuid, false) == null) return;

            // Already inside some RH_OUT group? Then it keeps it.
            foreach (var group in document.Objects.OfType<GH_Group>())
                if ((group.NickName ?? string.Empty).IndexOf("RH_OUT", StringComparison.OrdinalIgnoreCase) >= 0
                    && group.ObjectIDs.Contains(InstanceGuid))
                    return;

            // The nickname follows RH_OUT:<n>:<name>. Any group whose nickname contains "RH_OUT"
            // in any case counts, so a grouping chosen by the user is never replaced.
            var news = new GH_Group { NickName = GroupNickName };
            news.CreateAttributes();
            news.AddObject(InstanceGuid);
            // int.MaxValue puts the group last in the object list.
            document.AddObject(news, false, int.MaxValue);
            // Clears the cached group bounds so that the group is drawn around the component right
            // away.
            news.ExpireCaches();
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CAPSULE_OUTPUT;
        public override Guid ComponentGuid => new Guid("A4D7E2B9-6F13-4C85-B2E8-7A1C9D5F3E62");
    }
}
