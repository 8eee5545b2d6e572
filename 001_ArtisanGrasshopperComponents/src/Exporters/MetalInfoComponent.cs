using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Volume, area and bounds of metal geometry, as the technical chart reads them (mm³, mm², mm).
    /// The MetalInfo output is a dictionary with the keys material, volume, area, piece_count,
    /// bbox_x, bbox_y and bbox_z, for the Metal inputs of Technical Chart and Technical Chart 64.
    /// </summary>
    public class MetalInfoComponent : GH_Component
    {
        public MetalInfoComponent()
            : base("Metal Info", "Metal Info",
                   "Volume, area, piece count and bounding box of the metal geometry with its material, for Technical Chart.",
                   "Artisan", "Exporters")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "Geometry",
                "Metal geometry (Breps, Meshes, SubDs, Extrusions).", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material",
                "Metal token (GOLD_YELLOW_18, PLATINUM...). Empty leaves the choice to Technical Chart.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("MetalInfo", "MetalInfo",
                "MetalInfo object for the Metal inputs of Technical Chart.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var geometries = new List<GeometryBase>();
            DA.GetDataList(0, geometries);
            string material = null;
            DA.GetData(1, ref material);

            double volume = 0, area = 0;
            var bounds = BoundingBox.Empty;
            int pieces = 0;
            foreach (var geometry in geometries)
            {
                if (geometry == null) continue;
                ComputeVolumeArea(geometry, ref volume, ref area, ref bounds);
                pieces++;
            }
            var size = bounds.IsValid ? bounds.Max - bounds.Min : Vector3d.Zero;

            var info = new Dictionary<string, object>
            {
                ["volume"] = volume,
                ["area"] = area,
                ["piece_count"] = pieces,
                ["bbox_x"] = size.X,
                ["bbox_y"] = size.Y,
                ["bbox_z"] = size.Z,
            };
            if (!string.IsNullOrWhiteSpace(material)) info["material"] = material.Trim();

            Message = $"{volume:F2} mm³";
            DA.SetData(0, new GH_ObjectWrapper(info));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.Export_Tech;
        public override Guid ComponentGuid => new Guid("6D3E9A71-2F48-4C15-B8E6-0A7C5D1F9B24");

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
