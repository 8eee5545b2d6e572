/*
 * Writes the supplied metal geometry as one binary STL file named after the SKU input.
 * SolveInstance stops unless the Enabled toggle is on, then resolves an output folder.
 * ExtractMeshes turns meshes, Breps, extrusions and SubDs into meshes, and copies of these are
 * joined into one triangulated mesh with fresh normals. That mesh is handed to WriteStl. Every
 * early exit sets the output to an empty list, so the path list only holds an item after WriteStl
 * reported success.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ArtisanGrasshopper.Components.Exporters
{
    public class ExportSTLComponent : GH_Component
    {
        public ExportSTLComponent()
            : base("Exporter Manufacturing STL", "Export STL", "Export manufacturing geometry to STL", "Artisan", "Exporters") { }

        public override Guid ComponentGuid =>
            new Guid("0B9E0E72-0F77-4B6F-96F8-8F2A1E7C4B21");

        protected override Bitmap Icon => Properties.Resources.ExportSTL;

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Defaults to false, so nothing is written until the toggle is turned on.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable or disable export", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Long Geometric SKU", "Long Geom. SKU", "SKU string", GH_ParamAccess.item);
            pManager.AddTextParameter(
                "Path",
                "Path",
                "Folder path where files will be saved. If empty, uses the Grasshopper definition folder.",
                GH_ParamAccess.item);
            // Path and all three metal inputs are optional; the check after they are read requires
            // at least one metal list to be non-empty.
            pManager[2].Optional = true;
            pManager.AddGeometryParameter("Metal 01", "Metal 01", "Metal geometry 01", GH_ParamAccess.list);
            pManager[3].Optional = true;
            pManager.AddGeometryParameter("Metal 02", "Metal 02", "Metal geometry 02", GH_ParamAccess.list);
            pManager[4].Optional = true;
            pManager.AddGeometryParameter("Metal 03", "Metal 03", "Metal geometry 03", GH_ParamAccess.list);
            pManager[5].Optional = true;
            // Defaults to true, so an existing file of the same name is replaced unless this is
            // set to false.
            pManager.AddBooleanParameter("Overwrite", "Overwrite", "Overwrite files if they already exist", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("File Paths", "Paths", "Exported STL file paths", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            bool enabled = false;
            string path = string.Empty;
            string longGeomSku = string.Empty;
            bool overwrite = false;

            DA.GetData(0, ref enabled);
            // Returning before any other input is read keeps a disabled component from touching
            // the disk.
            if (!enabled)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Blank, "Export disabled.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            DA.GetData(1, ref longGeomSku);
            DA.GetData(2, ref path);

            var metalGeom01 = new List<GeometryBase>();
            var metalGeom02 = new List<GeometryBase>();
            var metalGeom03 = new List<GeometryBase>();

            DA.GetDataList(3, metalGeom01);
            DA.GetDataList(4, metalGeom02);
            DA.GetDataList(5, metalGeom03);
            DA.GetData(6, ref overwrite);

            bool hasGeometry = metalGeom01.Count > 0 || metalGeom02.Count > 0 || metalGeom03.Count > 0;
            if (!hasGeometry)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No geometry provided. Nothing exported.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            string skuBase = longGeomSku;

            string folderPath;
            // The given path is used only if it already exists as a directory. Otherwise the
            // folder of the saved definition is used, and for an unsaved definition the desktop. A
            // path that does not exist is neither created nor reported.
            if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
            {
                folderPath = path;
            }
            else
            {
                string componentPath = OnPingDocument()?.FilePath;
                if (!string.IsNullOrEmpty(componentPath))
                    folderPath = Path.GetDirectoryName(componentPath);
                else
                    folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }

            // Files always go into a "variants" subfolder of the chosen folder, created on first
            // use; e.g. SKU "AB-R12" with path C:\out yields C:\out\variants\AB-R12.stl.
            string variantsFolder = Path.Combine(folderPath, "variants");
            if (!Directory.Exists(variantsFolder))
                Directory.CreateDirectory(variantsFolder);

            string filePath = Path.Combine(variantsFolder, skuBase + ".stl");

            // This check runs before any meshing, so a skipped file costs no tessellation.
            if (File.Exists(filePath) && !overwrite)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"STL already exists: {filePath}. Skipped.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            var meshes = new List<Mesh>();
            meshes.AddRange(ExtractMeshes(metalGeom01));
            meshes.AddRange(ExtractMeshes(metalGeom02));
            meshes.AddRange(ExtractMeshes(metalGeom03));

            // Curves, points and other unsupported types are dropped by ExtractMeshes, so
            // non-empty inputs can still leave no meshes here.
            if (meshes.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No exportable mesh geometry found.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            var joined = new Mesh();
            foreach (var source in meshes)
            {
                if (source == null)
                    continue;

                // Working on a duplicate keeps the triangulation and normal changes off the mesh
                // objects that came in from upstream.
                var duplicate = source.DuplicateMesh();
                if (duplicate == null)
                    continue;

                // STL stores only triangles, so each quad is split before the copy is appended.
                duplicate.Faces.ConvertQuadsToTriangles();
                duplicate.Normals.ComputeNormals();
                joined.Append(duplicate);
            }

            if (!joined.IsValid || joined.Faces.Count == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not create a valid STL mesh.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            // Triangulating and recomputing normals again on the joined result keeps every face a
            // triangle and makes FaceNormals line up with Faces, which WriteStl indexes by the
            // same face number.
            joined.Faces.ConvertQuadsToTriangles();
            joined.Normals.ComputeNormals();
            joined.FaceNormals.ComputeFaceNormals();

            if (!WriteStl(joined, filePath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to write STL file.");
                DA.SetDataList(0, new List<string>());
                return;
            }

            Message = "STL exported";
            DA.SetDataList(0, new List<string> { filePath });
        }

        /// <summary>
        /// Converts each supported geometry to one or more meshes. Meshes are passed through by
        /// reference, Breps and extrusions are tessellated with the render-quality settings, and
        /// SubDs are meshed at density 4. Null items and unsupported types are skipped without a
        /// message.
        /// </summary>
        private static List<Mesh> ExtractMeshes(IEnumerable<GeometryBase> geometries)
        {
            var meshes = new List<Mesh>();
            if (geometries == null)
                return meshes;

            foreach (var geometry in geometries)
            {
                if (geometry == null)
                    continue;

                if (geometry is Mesh mesh)
                {
                    meshes.Add(mesh);
                    continue;
                }

                if (geometry is Brep brep)
                {
                    var brepMeshes = Mesh.CreateFromBrep(brep, MeshingParameters.QualityRenderMesh);
                    if (brepMeshes != null)
                        meshes.AddRange(brepMeshes);
                    continue;
                }

                if (geometry is Extrusion extrusion)
                {
                    // Extrusions are turned into Breps first so they go through the same Brep
                    // meshing as above.
                    Brep extrusionBrep = extrusion.ToBrep();
                    if (extrusionBrep != null)
                    {
                        var extrusionMeshes = Mesh.CreateFromBrep(extrusionBrep, MeshingParameters.QualityRenderMesh);
                        if (extrusionMeshes != null)
                            meshes.AddRange(extrusionMeshes);
                    }
                    continue;
                }

                if (geometry is SubD subd)
                {
                    var subdMesh = Mesh.CreateFromSubD(subd, 4);
                    if (subdMesh != null)
                        meshes.Add(subdMesh);
                }
            }

            return meshes;
        }

        /// <summary>
        /// Writes the binary STL layout: an 80-byte zero header and a 32-bit triangle count. Then
        /// come 50 bytes per triangle: the normal and three vertices as twelve 32-bit floats, plus
        /// a 16-bit attribute field. For 100 triangles the file is 84 + 100 × 50 = 5,084 bytes.
        /// FileMode.Create replaces an existing file.
        /// </summary>
        private static bool WriteStl(Mesh mesh, string name)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Open(name, FileMode.Create)))
            {
                byte[] header = new byte[80];
                writer.Write(header);
                writer.Write((uint)mesh.Faces.Count);

                for (int i = 0; i < mesh.Faces.Count; i++)
                {
                    var face = mesh.Faces[i];
                    // Non-triangle faces are skipped; the caller triangulates first, so the count
                    // written in the header matches the records that follow.
                    if (!face.IsTriangle)
                        continue;

                    var normal = mesh.FaceNormals[i];
                    writer.Write(normal.X);
                    writer.Write(normal.Y);
                    writer.Write(normal.Z);

                    var a = mesh.Vertices[face.A];
                    var b = mesh.Vertices[face.B];
                    var c = mesh.Vertices[face.C];

                    writer.Write(a.X);
                    writer.Write(a.Y);
                    writer.Write(a.Z);

                    writer.Write(b.X);
                    writer.Write(b.Y);
                    writer.Write(b.Z);

                    writer.Write(c.X);
                    writer.Write(c.Y);
                    writer.Write(c.Z);

                    // The attribute field is always written as zero.
                    writer.Write((ushort)0);
                }

                writer.Flush();
            }

            return true;
        }
    }
}
