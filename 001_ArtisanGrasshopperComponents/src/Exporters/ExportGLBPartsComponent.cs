/*
 * Turns a list of Parts into a Base64 GLB and its parts manifest in memory, with no file written.
 * Null items are dropped, parts sharing a path are merged, and parts without geometry are reported
 * and removed. Encoding and the manifest come from ExportService.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ArtisanGrasshopper.Components.Exporters;
using ArtisanGrasshopper.Components.Util;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Newtonsoft.Json;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportGLBPartsComponent : GH_Component
    {
        public ExportGLBPartsComponent() : base("Exporter GLB Parts", "GLB Parts", "Exports Parts to a GLB Base64 string (no disk write): one glTF node per part, named after it, with the part, kind, material and gem data in the node extras and the list of parts in the scene extras.", "Artisan", "Exporters") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "Parts of the jewel (from Part components). Parts with the same path are joined.", GH_ParamAccess.list);
            // Flatten gathers every branch into one list, so parts from different tree paths are
            // merged together.
            pManager[0].DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Base64", "Base64", "GLB encoded as a Base64 string", GH_ParamAccess.item);
            pManager.AddTextParameter("Parts", "Parts", "JSON list of the exported parts (the same manifest the GLB carries in its scene extras).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var ghParts = new List<GH_Part>();
            DA.GetDataList(0, ghParts);

            // MergeByPath joins entries with the same path, so two inputs both naming one path
            // become a single part and a single glTF node.
            var parts = Part.MergeByPath(ghParts
                .Where(g => g?.Value != null)
                .Select(g => g.Value));

            // Skipped paths are listed in a remark rather than failing the solve. Suppose three
            // merged parts exist and one has no geometry: its path is reported and the export
            // continues with two.
            var skipped = parts.Where(p => p.IsEmpty).Select(p => p.Path).ToList();
            if (skipped.Count > 0)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark,
                    "Skipped parts without geometry: " + string.Join(", ", skipped) + ".");
            parts = parts.Where(p => !p.IsEmpty).ToList();

            // With nothing left, both outputs stay empty.
            if (parts.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No parts to export.");
                return;
            }

            try
            {
                // The manifest string comes out of the same export call, so it always matches the
                // GLB.
                var base64 = ArtisanGrasshopper.Components.Util.ExportService.ExportPartsToGLBBase64(parts, out var manifest);
                Message = $"{parts.Count} part{(parts.Count == 1 ? "" : "s")}";
                DA.SetData(0, base64);
                DA.SetData(1, manifest);
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                // On failure the Base64 output carries text starting with "ERROR:" instead of
                // Base64, so anything downstream must check for it before decoding.
                DA.SetData(0, $"ERROR: {ex.Message}\n{ex.StackTrace}");
            }
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.ExportGLB64;
        /// <summary>
        /// The GUID identifies the component in saved definitions and must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E3A9C5D7-1B4F-4C82-9E6A-7D2B5F8C1E43");
    }
}
