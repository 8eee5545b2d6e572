// Stands in for the maker's jewelry geometry kernel (no registry serves it): the automatic repair of
// pieces into one printable mesh. Meshes and Breps are joined, welded at the precision, their holes
// filled when asked; the result reports whether it is closed, its shells and naked edges.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel.Models
{
    public enum AutomaticRepairSettingsMode { Smooth, Sharp, Advanced, ManualSettings }

    public partial class AutomaticRepairMeshParameters
    {
        public AutomaticRepairSettingsMode SettingsMode { get; set; } = AutomaticRepairSettingsMode.Smooth;
        public double MinEdgeLength { get; set; } = 0.01;
        public double MaxEdgeLength { get; set; } = 1;
        public double RefinanceInDegrees { get; set; } = 20;
    }

    public partial class AutomaticRepair
    {
        public double Presicion { get; set; } = 0.01;
        public bool FillHoles { get; set; } = true;
        public int Accuracy { get; set; } = 5;
        public double Decimation { get; set; }
        public AutomaticRepairMeshParameters MeshParameters { get; set; } = new AutomaticRepairMeshParameters();
    }
}

namespace ShapesKernel.Objects
{
    using ShapesKernel.Models;

    public partial class AutomaticRepairObject : IDisposable
    {
        private readonly GeometryBase[] _geometry;
        private readonly AutomaticRepair _settings;

        public AutomaticRepairObject(GeometryBase[] geometry, AutomaticRepair settings)
        {
            _geometry = geometry ?? new GeometryBase[0];
            _settings = settings ?? new AutomaticRepair();
        }

        public bool Compute(out Mesh mesh, out bool closed, out int shells, out int nakedEdges)
        {
            mesh = null; closed = false; shells = 0; nakedEdges = 0;
            var joined = new Mesh();
            foreach (var g in _geometry)
            {
                if (g is Mesh m) joined.Append(m);
                else if (g is Brep b) foreach (var piece in Mesh.CreateFromBrep(b, MeshingParameters.Default)) joined.Append(piece);
            }
            if (joined.Faces.Count == 0) return false;
            joined.HealNakedEdges(_settings.Presicion);
            if (_settings.FillHoles) joined.FillHoles();
            mesh = joined;
            closed = joined.IsClosed;
            shells = joined.DisjointMeshCount;
            var use = new Dictionary<(int, int), int>();
            foreach (var f in joined.Faces)
            {
                int n = f.Length == 4 && f[2] == f[3] ? 3 : f.Length;
                for (int k = 0; k < n; k++)
                {
                    var key = (Math.Min(f[k], f[(k + 1) % n]), Math.Max(f[k], f[(k + 1) % n]));
                    use[key] = use.TryGetValue(key, out int c) ? c + 1 : 1;
                }
            }
            nakedEdges = use.Values.Count(c => c == 1);
            return true;
        }

        public void Dispose() { }
    }
}
