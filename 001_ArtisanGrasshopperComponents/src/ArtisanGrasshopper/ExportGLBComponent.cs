/*
 * Writes a GLB file named after the SKU into a variants subfolder, with up to three metal inputs
 * and three gem inputs placed on named layers. SolveInstance first checks the license and the
 * Enabled toggle, then reads the geometry lists and Overwrite, and outputs an empty list with a
 * warning if every list is empty. It resolves the target folder from the Path input if that folder
 * exists, else the saved definition's folder, else the Desktop. It fills a headless Rhino document
 * through AddToLayer and ExtractGemMeshes and passes it to ExportService.ExportToGLB. Paths then
 * holds the written file, or an ERROR string if the export throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper
{
    public class ExportGLBComponent : GH_Component
    {
        public ExportGLBComponent()
        : base("Exporter GLB Files",
                    "Exporter GLB",
                    "Export jewelry geometry to 3DM and GLB with layer organization",
                    "Artisan",
                    "Exporters")
        { }

        public override Guid ComponentGuid => new Guid("E0D41A6C-9C8B-4F0D-8B40-4B2E6D5BB1F5");
        protected override System.Drawing.Bitmap Icon => Resources.ExportGLB;

        /// <summary>
        /// Primary exposure shows this component in the first row of the Exporters panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Enabled defaults to false, so no file is written until the toggle is set, even as
            // the definition recomputes.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Long Geometric SKU", "Long Geom. SKU", "SKU string", GH_ParamAccess.item);
            // Path is optional, unlike the SKU input; when it is missing or invalid, SolveInstance
            // falls back to other folders.
            pManager.AddTextParameter("Path", "Path", "Folder path where files will be saved. If empty, uses the Grasshopper definition folder.", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddGeometryParameter("Metal 01", "Metal 01", "Metal geometry 01", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddGeometryParameter("Metal 02", "Metal 02", "Metal geometry 02", GH_ParamAccess.list);
            pManager[4].Optional = true;
            pManager.AddGeometryParameter("Metal 03", "Metal 03", "Metal geometry 03", GH_ParamAccess.list);
            pManager[5].Optional = true;
            pManager.AddGenericParameter("Gem 01", "Gem 01", "Gem object 01", GH_ParamAccess.list);
            pManager[6].Optional = true;
            pManager.AddGenericParameter("Gem 02", "Gem 02", "Gem object 02", GH_ParamAccess.list);
            pManager[7].Optional = true;
            pManager.AddGenericParameter("Gem 03", "Gem 03", "Gem object 03", GH_ParamAccess.list);
            pManager[8].Optional = true;
            // Overwrite has a persistent default of true, so existing files are replaced unless
            // the input is connected or changed.
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File Paths", "Paths", "Exported file paths", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool enabled = false;
            string sku = "";
            string basePath = "";
            // This false only stays in effect if reading input 9 fails; normally the persistent
            // default of true overrides it.
            bool overwrite = false;

            DA.GetData(0, ref enabled);
            // The disabled case returns before the remaining inputs are read, so no folders or
            // geometry are touched.
            if (!enabled)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Export disabled.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            DA.GetData(1, ref sku);
            DA.GetData(2, ref basePath);

            // Metals
            var metal1 = new List<GeometryBase>();
            var metal2 = new List<GeometryBase>();
            var metal3 = new List<GeometryBase>();
            DA.GetDataList(3, metal1);
            DA.GetDataList(4, metal2);
            DA.GetDataList(5, metal3);

            // Gems
            var gem1 = new List<object>();
            var gem2 = new List<object>();
            var gem3 = new List<object>();
            DA.GetDataList(6, gem1);
            DA.GetDataList(7, gem2);
            DA.GetDataList(8, gem3);

            // Overwrite opcional
            DA.GetData(9, ref overwrite);

            var exportedPaths = new List<string>();

            // Validação: se nada foi fornecido em nenhuma bucket, não exporta
            bool hasAny = (metal1.Count > 0 || metal2.Count > 0 || metal3.Count > 0 ||
                           gem1.Count > 0 || gem2.Count > 0 || gem3.Count > 0);

            if (!hasAny)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No geometry provided. Nothing exported.");
                // The output is still set to the empty list so downstream components receive an
                // empty result.
                DA.SetDataList(0, exportedPaths);
                return;
            }

            // Resolve caminho base efetivo
            string effectiveBasePath = sku;
            // This gets filled by one of three branches below, in priority order.
            string directory = "";

            // A Path that is blank, or that names a folder that does not exist, falls back
            // silently. For example, an existing Path "C:\out" with SKU "R12" gives
            // C:\out\variants\R12.glb.
            if (!string.IsNullOrWhiteSpace(basePath) && Directory.Exists(basePath))
            {
                directory = basePath;
            }
            else
            {
                // Fallback: pasta do documento do Grasshopper (.gh)
                var doc = OnPingDocument();
                // The null-conditional covers a component with no owning document. FilePath is
                // empty for a definition that has never been saved, and then the Desktop is used
                // instead.
                var filePath = doc?.FilePath;
                if (!string.IsNullOrEmpty(filePath))
                    directory = Path.GetDirectoryName(filePath);
                else
                    directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // The variants subfolder is always appended and created on demand, even when the Path
            // input was given.
            string variantsFolder = Path.Combine(directory, "variants");
            if (!Directory.Exists(variantsFolder))
                Directory.CreateDirectory(variantsFolder);

            // Sempre exporta apenas GLB
            string glbPath = Path.Combine(variantsFolder, effectiveBasePath + ".glb");

            try
            {
                // If the file exists and Overwrite is false, the solve returns here, before any
                // document is built and without adding a runtime message.
                if (File.Exists(glbPath))
                {
                    if (!overwrite)
                    {
                        return;
                    }
                }

                // The headless document is never shown in the UI and is disposed when the using
                // block ends, after the export.
                using (var doc = RhinoDoc.CreateHeadless(null))
                {
                    // Each non-empty bucket becomes its own layer, named after its input; gem
                    // buckets are converted first.
                    if (metal1.Count > 0) AddToLayer(doc, "Metal 01", metal1);
                    if (metal2.Count > 0) AddToLayer(doc, "Metal 02", metal2);
                    if (metal3.Count > 0) AddToLayer(doc, "Metal 03", metal3);
                    if (gem1.Count > 0) AddToLayer(doc, "Gem 01", ExtractGemMeshes(gem1));
                    if (gem2.Count > 0) AddToLayer(doc, "Gem 02", ExtractGemMeshes(gem2));
                    if (gem3.Count > 0) AddToLayer(doc, "Gem 03", ExtractGemMeshes(gem3));

                    // The path is recorded only after ExportToGLB returns, so if the export
                    // throws, the path is not added to the output.
                    ExportService.ExportToGLB(doc, glbPath);
                    exportedPaths.Add(glbPath);
                }

                DA.SetDataList(0, exportedPaths);
            }
            catch (Exception ex)
            {
                // The error text becomes the single item of the Paths output, so downstream code
                // may receive a message instead of a file path.
                DA.SetDataList(0, new List<string> { "ERROR: " + ex.Message + "\n" + ex.StackTrace });
            }
        }

        /// <summary>
        /// Converts a list of gem objects (GH_GemObject, GemObject, or GeometryBase) into GeometryBase meshes.
        /// </summary>
        static List<GeometryBase> ExtractGemMeshes(IEnumerable<object> items)
        {
            var meshes = new List<GeometryBase>();
            if (items == null) return meshes;

            // Recognized gem wrappers and gem objects contribute their GetMesh result, and plain
            // geometry passes through unchanged. Null items, null meshes and unrecognized types
            // are skipped silently.
            foreach (var item in items)
            {
                if (item == null) continue;

                // A wrapper with a null Value fails this test and goes on to the later checks.
                if (item is GH_GemObject wrapper && wrapper.Value != null)
                {
                    var mesh = wrapper.Value.GetMesh();
                    if (mesh != null) meshes.Add(mesh);
                    continue;
                }

                if (item is ShapesKernel.Gems.GemObject obj)
                {
                    var mesh = obj.GetMesh();
                    if (mesh != null) meshes.Add(mesh);
                    continue;
                }

                if (item is GeometryBase geo)
                {
                    meshes.Add(geo);
                    continue;
                }
            }

            return meshes;
        }

        private void AddToLayer(RhinoDoc doc, string layerName, List<GeometryBase> geometryList)
        {
            if (geometryList == null || geometryList.Count == 0) return;

            // The -1 passed as the not-found value is what the following < 0 test looks for before
            // creating the layer.
            int layerIndex = doc.Layers.FindByFullPath(layerName, -1);
            if (layerIndex < 0)
            {
                var layer = new Layer
                {
                    Name = layerName
                };
                layerIndex = doc.Layers.Add(layer);
            }

            // Every item goes onto the same layer index, found or created above.
            foreach (var geo in geometryList)
            {
                // Only LayerIndex is set; every other attribute keeps its default.
                var attr = new ObjectAttributes
                {
                    LayerIndex = layerIndex
                };
                doc.Objects.Add(geo, attr);
            }
        }
    }
}
