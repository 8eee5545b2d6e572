/*
 * Turns up to three lists of metal geometry into a binary STL file held in memory and returns it
 * as a Base64 string, without writing to disk. SolveInstance gathers the lists, and ExtractMeshes
 * converts each supported item into meshes. The results are then copied, triangulated and appended
 * into one mesh. WriteStlToBytes serializes that mesh, which must already be all triangles with
 * face normals computed. Empty input, no usable meshes or an invalid merged mesh give a warning
 * and an empty string; an exception gives text starting with ERROR: instead of Base64.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ArtisanGrasshopper
{
    public class ExportSTL64Component : GH_Component
    {
        public ExportSTL64Component()
            : base(
                  "Exporter STL Base64",
                  "Exporter STL64",
                  "Export manufacturing geometry to an STL Base64 string (no disk write)",
                  "Artisan",
                  "Exporters")
        { }

        public override Guid ComponentGuid
        {
            // Saved definitions are linked to the component by this GUID, so it must not change.
            get => new Guid("5DF4A2C8-B931-4E76-8C5A-2B7F3D9E6A14");
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ExportSTL64;

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        // =========================================================
        // Inputs
        // =========================================================
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // All three inputs use list access and are optional, so each may be unwired or hold
            // several items.
            pManager.AddGeometryParameter(
                "Metal 01",
                "Metal 01",
                "Metal geometry 01",
                GH_ParamAccess.list);
            pManager[0].Optional = true;
            pManager.AddGeometryParameter(
                "Metal 02",
                "Metal 02",
                "Metal geometry 02",
                GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager.AddGeometryParameter(
                "Metal 03",
                "Metal 03",
                "Metal geometry 03",
                GH_ParamAccess.list);
            pManager[2].Optional = true;
        }

        // =========================================================
        // Outputs
        // =========================================================
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter(
                "Base64",
                "Base64",
                "STL encoded as Base64 string",
                GH_ParamAccess.item);
        }

        // =========================================================
        // Solver
        // =========================================================
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns and the output gets no value.
            if (!ArtisanLicense.Require(this)) return;

            var metal01 = new List<GeometryBase>();
            var metal02 = new List<GeometryBase>();
            var metal03 = new List<GeometryBase>();

            // Return values are ignored here: an unwired optional list simply stays empty.
            DA.GetDataList(0, metal01);
            DA.GetDataList(1, metal02);
            DA.GetDataList(2, metal03);

            bool hasMetal01 = metal01.Count > 0;
            bool hasMetal02 = metal02.Count > 0;
            bool hasMetal03 = metal03.Count > 0;
            bool hasAnyMetal = hasMetal01 || hasMetal02 || hasMetal03;

            // When all three lists are empty, the output is set to an empty string so downstream
            // components see a value rather than nothing.
            if (!hasAnyMetal)
            {
                AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Warning,
                    "No geometry provided. Nothing exported.");
                DA.SetData(0, string.Empty);
                return;
            }

            try
            {
                // ------------------------------------------------------------------
                // Convert source geometry to valid triangle-only STL mesh
                // ------------------------------------------------------------------
                var allMeshes = new List<Mesh>();

                // Order is important: exported file will group Metal 01 first, then Metal 02, then Metal 03.
                allMeshes.AddRange(ExtractMeshes(metal01));
                allMeshes.AddRange(ExtractMeshes(metal02));
                allMeshes.AddRange(ExtractMeshes(metal03));

                // Items that are not meshes, breps, extrusions or SubDs, such as curves or points,
                // add nothing, so non-empty input can still end here.
                if (allMeshes.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No exportable mesh geometry found.");
                    DA.SetData(0, string.Empty);
                    return;
                }

                var mesh = new Mesh();

                foreach (var src in allMeshes)
                {
                    if (src == null)
                        continue;

                    // ExtractMeshes returns input meshes by reference, so working on a copy keeps
                    // triangulation and normal changes off the geometry that came in.
                    var part = src.DuplicateMesh();

                    if (part == null)
                        continue;

                    part.Faces.ConvertQuadsToTriangles();
                    part.Normals.ComputeNormals();

                    // Append merges each part's vertices and faces into the single mesh, in list
                    // order.
                    mesh.Append(part);
                }

                // A merged mesh that fails Rhino's validity check, or has no faces, is not
                // exported.
                if (!mesh.IsValid || mesh.Faces.Count == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Could not create a valid STL mesh.");
                    DA.SetData(0, string.Empty);
                    return;
                }

                // The merged mesh is triangulated again and its face normals are computed last,
                // because WriteStlToBytes writes only triangles and reads one face normal per face
                // index.
                mesh.Faces.ConvertQuadsToTriangles();
                mesh.Normals.ComputeNormals();
                mesh.FaceNormals.ComputeFaceNormals();

                var stlBytes = WriteStlToBytes(mesh);
                // Base64 makes the data four thirds larger: a 184-byte STL holding two triangles
                // becomes 248 characters.
                string base64 = Convert.ToBase64String(stlBytes);

                // Message is the text shown under the component on the canvas.
                Message = "STL64 exported";

                DA.SetData(0, base64);
            }
            catch (Exception ex)
            {
                // Failures are reported through the output string, with the exception message and
                // stack trace, and no runtime message is added to the component.
                DA.SetData(0, "ERROR: " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds and returns a new list. Input meshes are added by reference, while other
        /// supported types produce new meshes. A null sequence gives an empty list, and null items
        /// are skipped.
        /// </summary>
        internal static List<Mesh> ExtractMeshes(IEnumerable<GeometryBase> geometries)
        {
            var meshes = new List<Mesh>();

            if (geometries is null)
                return meshes;

            foreach (var geo in geometries)
            {
                if (geo is null)
                    continue;

                // Mesh input
                if (geo is Mesh mesh)
                {
                    meshes.Add(mesh);
                    continue;
                }

                // Brep input
                if (geo is Brep brep)
                {
                    // QualityRenderMesh settings control the density; a brep can yield several
                    // meshes, and all of them are kept.
                    var brepMeshes = Mesh.CreateFromBrep(
                        brep,
                        MeshingParameters.QualityRenderMesh);

                    if (brepMeshes != null)
                        meshes.AddRange(brepMeshes);

                    continue;
                }

                // Extrusion input
                if (geo is Extrusion extrusion)
                {
                    // An extrusion is converted to a brep first, so it is meshed with the same
                    // settings as brep input.
                    var extrusionBrep = extrusion.ToBrep();

                    if (extrusionBrep != null)
                    {
                        var extrusionMeshes = Mesh.CreateFromBrep(
                            extrusionBrep,
                            MeshingParameters.QualityRenderMesh);

                        if (extrusionMeshes != null)
                            meshes.AddRange(extrusionMeshes);
                    }

                    continue;
                }

                // SubD input
                if (geo is SubD subD)
                {
                    // A SubD is meshed with a fixed density argument of 4.
                    var subdMesh = Mesh.CreateFromSubD(subD, 4);

                    if (subdMesh != null)
                        meshes.Add(subdMesh);

                    continue;
                }
            }

            return meshes;
        }

        // =========================================================
        // Binary STL writer (in memory)
        // =========================================================
        internal static byte[] WriteStlToBytes(Mesh mesh)
        {
            // BinaryWriter writes little-endian values, which binary STL expects. The using
            // declarations dispose the streams only after ToArray has produced the result.
            using var ms = new MemoryStream();
            using var bw = new BinaryWriter(ms);

            // ------------------------------
            // STL header (80 bytes)
            // ------------------------------
            bw.Write(new byte[80]);

            // ------------------------------
            // Triangle count
            // ------------------------------
            bw.Write((uint)mesh.Faces.Count);

            // Each triangle record is 50 bytes: twelve 4-byte floats (the normal plus three
            // vertices) and a 2-byte attribute field. N triangles therefore give 84 + 50N bytes,
            // for example 184 bytes for two.
            for (int i = 0; i < mesh.Faces.Count; i++)
            {
                var face = mesh.Faces[i];

                // The count written above is Faces.Count. It matches the number of records only
                // because the caller has already converted every quad to triangles.
                if (!face.IsTriangle)
                    continue;

                // FaceNormals must hold an entry for every face index; the caller computes them
                // just before this call.
                var fn = mesh.FaceNormals[i];

                // ------------------------------
                // Normal
                // ------------------------------
                bw.Write(fn.X);
                bw.Write(fn.Y);
                bw.Write(fn.Z);

                // ------------------------------
                // Vertices
                // ------------------------------
                var v1 = mesh.Vertices[face.A];
                var v2 = mesh.Vertices[face.B];
                var v3 = mesh.Vertices[face.C];

                // Vertices are written in A, B, C order, which sets the triangle's winding as STL
                // readers see it.
                bw.Write(v1.X);
                bw.Write(v1.Y);
                bw.Write(v1.Z);

                bw.Write(v2.X);
                bw.Write(v2.Y);
                bw.Write(v2.Z);

                bw.Write(v3.X);
                bw.Write(v3.Y);
                bw.Write(v3.Z);

                // Attribute byte count
                bw.Write((ushort)0);
            }

            // Flush pushes any buffered bytes into the memory stream before the array is copied
            // out.
            bw.Flush();
            return ms.ToArray();
        }
    }
}
