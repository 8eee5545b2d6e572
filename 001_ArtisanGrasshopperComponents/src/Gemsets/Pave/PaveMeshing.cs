using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Gemsets.Pave
{
    /// <summary>
    /// Turns the component's surface input into the one welded mesh the pave
    /// kernel works on; breps are meshed with MeshingParameters.DefaultAnalysisMesh.
    /// </summary>
    internal static class PaveMeshing
    {
        /// <summary>
        /// Merges every convertible input into one welded mesh; null when none
        /// of the inputs yields any geometry.
        /// </summary>
        public static Mesh Merge(IEnumerable<IGH_GeometricGoo> goos)
        {
            // Every input is appended into one mesh so the kernel packs across all of them as a
            // single surface.
            Mesh merged = new Mesh();
            MeshingParameters parameters = MeshingParameters.DefaultAnalysisMesh;

            foreach (IGH_GeometricGoo goo in goos)
            {
                GeometryBase geometry = GH_Convert.ToGeometryBase(goo);
                if (geometry == null) continue;

                if (geometry is Mesh sourceMesh)
                {
                    merged.Append(sourceMesh);
                    continue;
                }

                if (geometry is SubD subd)
                {
                    // The SubD is meshed at density 2.
                    Mesh subdMesh = Mesh.CreateFromSubD(subd, 2);
                    if (subdMesh != null) merged.Append(subdMesh);
                    continue;
                }

                Brep brep = geometry.HasBrepForm ? Brep.TryConvertBrep(geometry) : null;
                if (brep == null) continue;

                Mesh[] brepMeshes = Mesh.CreateFromBrep(brep, parameters);
                if (brepMeshes == null) continue;
                foreach (Mesh brepMesh in brepMeshes)
                    if (brepMesh != null) merged.Append(brepMesh);
            }

            // An empty mesh means nothing convertible was given; the caller treats null as a
            // warning.
            if (merged.Vertices.Count == 0) return null;

            // Welding at an angle of pi merges every shared vertex, so the normals come out smooth
            // across input seams.
            merged.Weld(System.Math.PI);
            // Normals are unified before they are computed so all faces point one way.
            merged.UnifyNormals();
            merged.Normals.ComputeNormals();
            merged.FaceNormals.ComputeFaceNormals();
            return merged;
        }
    }
}
