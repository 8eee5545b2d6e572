// Stands in for the maker's jewelry geometry kernel (no registry serves it): the bead (a solid of its
// profile with a hole through it), its object and its record.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    public partial class Bead
    {
        public double WallDistance { get; set; } = 0.5;
    }
}

namespace ShapesKernel.Objects
{
    public partial class BeadObject
    {
        private const int Points = 48;
        private readonly Bead _bead;
        private readonly Plane _plane;
        public BeadObject(Bead bead, Plane plane) { _bead = bead; _plane = plane; }

        /// <summary>Centred on the plane: Width along X, Length along Y, Height along Z, a hole of HoleDiameter along Z.
        /// ROUND is an ellipsoid; SQUARE and the other outline names a prism whose edges are rounded by Radius.
        /// Fails (with the reason) on an unknown profile, a size that is not positive, or a wall around the hole thinner than WallDistance.</summary>
        public bool Compute(ref Brep brep, ref string error)
        {
            var b = _bead;
            string profile = (b.Profile ?? string.Empty).Trim().ToUpperInvariant();
            bool round = profile == "ROUND";
            OutlineKind kind = OutlineKind.Ellipse;
            if (!round && profile != "SQUARE" && !Enum.TryParse(profile, true, out kind)) { error = $"unknown profile '{b.Profile}'"; return false; }
            if (profile == "SQUARE") kind = OutlineKind.Rectangle;
            if (b.Width <= 0 || b.Length <= 0 || b.Height <= 0 || b.HoleDiameter < 0 || b.Radius < 0) { error = "width, length and height must be positive, the hole and the radius not negative"; return false; }
            double hole = b.HoleDiameter / 2, wall = Math.Min(b.Width, b.Length) / 2 - hole;
            if (wall < b.WallDistance) { error = $"the wall around the hole ({wall:0.###} mm) is thinner than the wall distance ({b.WallDistance:0.###} mm)"; return false; }

            var outline = AccessoryShapes.Resample(MeshShapes.Outline(kind, b.Width, b.Length, Points), Points);
            var stations = new List<(double inset, double z)>();
            if (round)
            {
                // An ellipsoid, cut where it narrows to the hole.
                double end = Math.Acos(hole / (Math.Min(b.Width, b.Length) / 2));
                for (int j = 0; j <= 16; j++)
                {
                    double a = -end + 2 * end * j / 16;
                    stations.Add((1 - Math.Cos(a), b.Height / 2 * Math.Sin(a)));
                }
            }
            else
            {
                double r = Math.Min(b.Radius, Math.Min(b.Height / 2, wall));
                for (int j = 0; j <= 4; j++) stations.Add((r * (1 - Math.Sin(Math.PI / 2 * j / 4)), -b.Height / 2 + r * (1 - Math.Cos(Math.PI / 2 * j / 4))));
                stations.AddRange(stations.AsEnumerable().Reverse().Select(s => (s.inset, -s.z)).ToList());
            }
            // Round stations shrink by a share of the outline, the others by a distance from its sides.
            var rings = stations.Select(s => (IList<Point3d>)(round
                ? MeshShapes.Scale(outline, 1 - s.inset, 1 - s.inset, s.z)
                : MeshShapes.Scale(outline, 1 - 2 * s.inset / b.Width, 1 - 2 * s.inset / b.Length, s.z))).ToList();
            double bottom = stations[0].z, top = stations[stations.Count - 1].z;
            Mesh mesh;
            if (hole > 0)
            {
                var bore = outline.Select(p => { double a = Math.Atan2(p.Y, p.X); return new Point3d(hole * Math.Cos(a), hole * Math.Sin(a), 0); }).ToList();
                rings.Add(MeshShapes.Scale(bore, 1, 1, top));
                rings.Add(MeshShapes.Scale(bore, 1, 1, bottom));
                mesh = MeshShapes.Loft(rings, true);
            }
            else
            {
                if (round) { rings.RemoveAt(rings.Count - 1); rings.RemoveAt(0); }
                rings.Insert(0, new[] { new Point3d(0, 0, bottom) });
                rings.Add(new[] { new Point3d(0, 0, top) });
                mesh = MeshShapes.Loft(rings);
            }
            brep = new Brep { Mesh = MeshShapes.Place(mesh, _plane) };
            return true;
        }
    }

    public static partial class BeadBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Bead bead) => ModelRecord.Flatten(bead, "bead_");
    }
}
