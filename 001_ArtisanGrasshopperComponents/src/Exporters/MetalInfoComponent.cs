using System;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Volume, area and bounds of metal geometry, as the technical chart reads them (mm³, mm², mm).
    /// </summary>
    public class MetalInfoComponent
    {
        /// <summary>
        /// Adds the geometry's volume and area to the running totals and its box to the bounds.
        /// Breps, extrusions and SubDs are measured on the mesh they carry; other geometry adds
        /// only its box.
        /// </summary>
        public static void ComputeVolumeArea(GeometryBase geometry, ref double volume, ref double area, ref BoundingBox bounds)
        {
            if (geometry == null) return;

            Mesh mesh = geometry as Mesh ?? (geometry as Brep)?.Mesh ?? (geometry as Extrusion)?.Mesh ?? (geometry as SubD)?.Mesh;
            if (mesh != null)
            {
                // The signed volume is positive for outward faces; a mesh facing inwards counts the same.
                volume += Math.Abs(mesh.Volume());
                foreach (var face in mesh.Faces)
                {
                    area += TriangleArea(mesh, face.A, face.B, face.C);
                    if (face.IsQuad) area += TriangleArea(mesh, face.A, face.C, face.D);
                }
            }

            bounds.Union(geometry.GetBoundingBox(true));
        }

        private static double TriangleArea(Mesh mesh, int a, int b, int c)
        {
            Point3d pa = new Point3d(mesh.Vertices[a].X, mesh.Vertices[a].Y, mesh.Vertices[a].Z);
            Point3d pb = new Point3d(mesh.Vertices[b].X, mesh.Vertices[b].Y, mesh.Vertices[b].Z);
            Point3d pc = new Point3d(mesh.Vertices[c].X, mesh.Vertices[c].Y, mesh.Vertices[c].Z);
            return Vector3d.CrossProduct(pb - pa, pc - pa).Length / 2.0;
        }
    }
}
