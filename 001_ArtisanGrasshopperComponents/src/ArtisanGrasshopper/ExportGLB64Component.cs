/*
 * Builds a GLB in memory from up to three metal lists and three gem lists, and outputs it as a
 * Base64 string. SolveInstance reads the six lists. If all of them are empty, it warns and outputs
 * an empty string. Otherwise it fills a headless Rhino document, where each non-empty list becomes
 * its own named layer through AddToLayer; gem lists first pass through ExtractGemMeshes.
 * ExportService.ExportToGLBBase64 then runs inside the using block, while the document is still
 * open.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper
{
    /// <summary>
    /// Component that exports jewelry geometry to a GLB Base64 string
    /// without writing anything to disk.
    /// </summary>
    public class ExportGLB64Component : GH_Component
    {
        public ExportGLB64Component()
            : base("Exporter GLB Base64",
                "Exporter GLB64",
                "Export jewelry geometry to a GLB Base64 string (no disk write)",
                "Artisan",
                "Exporters")
        { }

        public override Guid ComponentGuid => new Guid("B7F3D921-4E8A-47C2-9D83-1A2B5C7E9F04");
        protected override System.Drawing.Bitmap Icon => Resources.ExportGLB64;

        /// <summary>
        /// Obscure exposure keeps this component off the main rows of the Exporters panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The order of the Add calls sets the indices that the Optional flags here and
            // GetDataList in SolveInstance both use: 0–2 are metals and 3–5 are gems. Reordering
            // one side without the other reads the wrong inputs.
            pManager.AddGeometryParameter("Metal 01", "Metal 01", "Metal geometry 01", GH_ParamAccess.list);
            pManager[0].Optional = true;
            pManager.AddGeometryParameter("Metal 02", "Metal 02", "Metal geometry 02", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddGeometryParameter("Metal 03", "Metal 03", "Metal geometry 03", GH_ParamAccess.list);
            pManager[2].Optional = true;
            // Gem inputs are generic so they can accept gem wrapper types as well as plain
            // geometry; ExtractGemMeshes sorts them later.
            pManager.AddGenericParameter("Gem 01", "Gem 01", "Gem object 01", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddGenericParameter("Gem 02", "Gem 02", "Gem object 02", GH_ParamAccess.list);
            pManager[4].Optional = true;
            pManager.AddGenericParameter("Gem 03", "Gem 03", "Gem object 03", GH_ParamAccess.list);
            pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Base64", "Base64", "GLB encoded as Base64 string", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check returns false, the solve ends before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            // Metals
            var metal1 = new List<GeometryBase>();
            var metal2 = new List<GeometryBase>();
            var metal3 = new List<GeometryBase>();
            DA.GetDataList(0, metal1);
            DA.GetDataList(1, metal2);
            DA.GetDataList(2, metal3);

            // Gems
            var gem1 = new List<object>();
            var gem2 = new List<object>();
            var gem3 = new List<object>();
            DA.GetDataList(3, gem1);
            DA.GetDataList(4, gem2);
            DA.GetDataList(5, gem3);

            // This counts raw input items, so a gem list whose items all fail extraction still
            // passes here. AddToLayer then adds nothing for that list, and the export goes on with
            // the remaining layers.
            bool hasAny = metal1.Count > 0 || metal2.Count > 0 || metal3.Count > 0 ||
                          gem1.Count > 0 || gem2.Count > 0 || gem3.Count > 0;

            if (!hasAny)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No geometry provided. Nothing exported.");
                DA.SetData(0, string.Empty);
                return;
            }

            try
            {
                string base64;
                // The using block disposes the headless document right after export, so the Base64
                // string has to be produced inside the block.
                using (var doc = RhinoDoc.CreateHeadless(null))
                {
                    // Empty lists create no layer, so the exported layers match only the inputs
                    // that were given.
                    if (metal1.Count > 0) AddToLayer(doc, "Metal 01", metal1);
                    if (metal2.Count > 0) AddToLayer(doc, "Metal 02", metal2);
                    if (metal3.Count > 0) AddToLayer(doc, "Metal 03", metal3);
                    if (gem1.Count > 0) AddToLayer(doc, "Gem 01", ExtractGemMeshes(gem1));
                    if (gem2.Count > 0) AddToLayer(doc, "Gem 02", ExtractGemMeshes(gem2));
                    if (gem3.Count > 0) AddToLayer(doc, "Gem 03", ExtractGemMeshes(gem3));

                    base64 = ExportService.ExportToGLBBase64(doc);
                }
                DA.SetData(0, base64);
            }
            catch (Exception ex)
            {
                // Failures come out through the Base64 output itself, as a message prefixed
                // "ERROR: " followed by the stack trace. Downstream consumers must check for that
                // prefix before decoding.
                DA.SetData(0, "ERROR: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Converts a list of gem objects (GH_GemObject, GemObject, or GeometryBase) into GeometryBase meshes.
        /// </summary>
        static List<GeometryBase> ExtractGemMeshes(IEnumerable<object> items)
        {
            var meshes = new List<GeometryBase>();
            if (items == null) return meshes;

            // Items are tested in this order: a GH_GemObject with a non-null Value, then a bare
            // GemObject, then any GeometryBase, which passes through as is. Anything else is
            // dropped without a message, as is any null GetMesh result.
            foreach (var item in items)
            {
                if (item == null) continue;

                // A wrapper whose Value is null is not handled here; it falls through to the later
                // type checks.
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

            // Passing -1 as the not-found value makes the < 0 test below the signal to create the
            // layer.
            int layerIndex = doc.Layers.FindByFullPath(layerName, -1);
            if (layerIndex < 0)
            {
                var layer = new Layer
                {
                    Name = layerName
                };
                layerIndex = doc.Layers.Add(layer);
            }

            foreach (var geo in geometryList)
            {
                // A new attributes object per item only assigns the layer; every other attribute
                // keeps its default.
                var attr = new ObjectAttributes
                {
                    LayerIndex = layerIndex
                };
                doc.Objects.Add(geo, attr);
            }
        }
    }
}
