/*
 * Saves the metal and gem inputs to a Rhino .3dm file named after the SKU in a variants subfolder,
 * with one named layer per non-empty input list. SolveInstance checks the license and Enabled,
 * reads the inputs, and warns on empty input. It resolves the folder from the Path input, the
 * saved definition's folder, or the Desktop. If the file exists and Overwrite is false, it skips
 * with a warning; otherwise it builds a headless Rhino document through AddToLayer and
 * ExtractGemMeshes and saves it with Write3dmFile. Unlike the GLB exporters, this SolveInstance
 * does not catch exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino;
using Rhino.DocObjects;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper
{
    public class ExportJewelryComponent : GH_Component
    {
        public ExportJewelryComponent()
        : base("Exporter 3DM Files",
                    "Exporter 3DM",
                    "Export jewelry geometry to 3DM and GLB with layer organization",
                    "Artisan",
                    "Exporters")
        { }

        public override Guid ComponentGuid => new Guid("15b0aaca-55f3-4b16-9b90-a78574fe4243");
        protected override System.Drawing.Bitmap Icon => Resources.Export3DM;

        /// <summary>
        /// Primary exposure places this component in the first row of the Exporters panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Enabled defaults to false, so nothing is written until the toggle is set.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Long Geometric SKU", "Long Geom. SKU", "SKU string", GH_ParamAccess.item);
            // Path is optional; when it is blank or the folder does not exist, SolveInstance falls
            // back to the definition folder or the Desktop.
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
            // The persistent default of true means existing .3dm files are replaced unless
            // Overwrite is connected or changed.
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File Paths", "Paths", "Exported file paths", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the solve stops before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            bool enabled = false;
            string sku = "";
            string basePath = "";
            bool overwrite = false;

            DA.GetData(0, ref enabled);
            // This runs before the other inputs are read, so when disabled no folder is created
            // and no geometry is touched.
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

            // This list stays empty on the skip branch below, so Paths lists only files that were
            // actually written.
            var exportedPaths = new List<string>();

            // Validação: se nada foi fornecido em nenhuma bucket, não exporta
            bool hasAny = (metal1.Count > 0 || metal2.Count > 0 || metal3.Count > 0 ||
                           gem1.Count > 0 || gem2.Count > 0 || gem3.Count > 0);

            // This tests raw input counts, so gem items that later yield no geometry still let the
            // export run.
            if (!hasAny)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No geometry provided. Nothing exported.");
                DA.SetDataList(0, exportedPaths);
                return;
            }

            // Resolve caminho base efetivo
            string effectiveBasePath = sku;
            string directory = "";

            // A given Path wins only if that folder already exists; otherwise the fallbacks below
            // apply.
            if (!string.IsNullOrWhiteSpace(basePath) && Directory.Exists(basePath))
            {
                directory = basePath;
            }
            else
            {
                // Fallback: pasta do documento do Grasshopper (.gh)
                var doc = OnPingDocument();
                // The null-conditional handles a component with no owning document; an unsaved
                // definition has an empty FilePath and falls back to the Desktop.
                var filePath = doc?.FilePath;
                if (!string.IsNullOrEmpty(filePath))
                    directory = Path.GetDirectoryName(filePath);
                else
                    directory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // The variants subfolder is appended and created on demand in every case, including
            // when the Path input was given.
            string variantsFolder = Path.Combine(directory, "variants");
            if (!Directory.Exists(variantsFolder))
                Directory.CreateDirectory(variantsFolder);

            // glbPath holds the .3dm path here. For example, SKU "R12" with a saved definition at
            // D:\proj\ring.gh gives D:\proj\variants\R12.3dm.
            string glbPath = Path.Combine(variantsFolder, effectiveBasePath + ".3dm");

            // On this skip branch, control still reaches SetDataList at the end, so Paths becomes
            // an empty list and the warning names the existing file.
            if (File.Exists(glbPath) && !overwrite)
            {
                // STRICT: erro/aviso e nenhum export
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"3DM already exists: {glbPath}. Skipped.");
            }
            else
            {
                // The headless document lives only for the using block, so the file must be
                // written inside it.
                using (var doc = RhinoDoc.CreateHeadless(null))
                {
                    if (metal1.Count > 0) AddToLayer(doc, "Metal 01", metal1);
                    if (metal2.Count > 0) AddToLayer(doc, "Metal 02", metal2);
                    if (metal3.Count > 0) AddToLayer(doc, "Metal 03", metal3);
                    if (gem1.Count > 0) AddToLayer(doc, "Gem 01", ExtractGemMeshes(gem1));
                    if (gem2.Count > 0) AddToLayer(doc, "Gem 02", ExtractGemMeshes(gem2));
                    if (gem3.Count > 0) AddToLayer(doc, "Gem 03", ExtractGemMeshes(gem3));
                    // Default FileWriteOptions are used. If this write throws, the exception
                    // leaves SolveInstance and the path is not added to the output.
                    doc.Write3dmFile(glbPath, new Rhino.FileIO.FileWriteOptions());
                    // The path is added only after the write returns.
                    exportedPaths.Add(glbPath);
                }
            }

            DA.SetDataList(0, exportedPaths);
        }

        /// <summary>
        /// Converts a list of gem objects (GH_GemObject, GemObject, or GeometryBase) into GeometryBase meshes.
        /// </summary>
        static List<GeometryBase> ExtractGemMeshes(IEnumerable<object> items)
        {
            var meshes = new List<GeometryBase>();
            if (items == null) return meshes;

            foreach (var item in items)
            {
                if (item == null) continue;

                // Test order matters: wrappers first, then bare gem objects, then any
                // GeometryBase, which passes through without conversion; any other type is dropped
                // silently.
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

            // With -1 as the not-found value, the < 0 check below decides whether a new layer with
            // this name is added.
            int layerIndex = doc.Layers.FindByFullPath(layerName, -1);
            if (layerIndex < 0)
            {
                var layer = new Rhino.DocObjects.Layer
                {
                    Name = layerName
                };
                layerIndex = doc.Layers.Add(layer);
            }

            // Every item in the list is added on the same layer.
            foreach (var geo in geometryList)
            {
                // Only LayerIndex is set, so every other attribute keeps its document default.
                var attr = new Rhino.DocObjects.ObjectAttributes
                {
                    LayerIndex = layerIndex
                };
                doc.Objects.Add(geo, attr);
            }
        }
    }
}
