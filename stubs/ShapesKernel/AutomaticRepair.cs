// Stands in for the kernel's automatic repair: its settings model and AutomaticRepairObject, which joins
// the pieces as meshes, welds them at the precision and, when holes are to be filled, wraps them into
// one closed mesh through Rhino's ShrinkWrap; the result reports whether it is closed, its shells and
// naked edges.
using System;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public enum AutomaticRepairSettingsMode { Sharp, Smooth, Advanced, ManualSettings }

    public partial class AutomaticRepairMeshParameters
    {
        public AutomaticRepairSettingsMode SettingsMode { get; set; } = AutomaticRepairSettingsMode.Smooth;
        public double MinEdgeLength { get; set; } = 0.01;
        public double MaxEdgeLength { get; set; } = 1.0;
        public double RefinanceInDegrees { get; set; } = 20.0;
    }

    public partial class AutomaticRepair
    {
        /// <summary>Repair precision in mm (the spelling is the kernel's).</summary>
        public double Presicion { get; set; } = 0.05;
        public bool FillHoles { get; set; } = true;
        public int Accuracy { get; set; } = 2;
        public double Decimation { get; set; } = 0.5;
        public AutomaticRepairMeshParameters MeshParameters { get; set; } = new AutomaticRepairMeshParameters();
    }
}

namespace ShapesKernel.Objects
{
    public partial class AutomaticRepairObject : IDisposable
    {
        private readonly GeometryBase[] _geometry;
        private readonly AutomaticRepair _settings;

        public AutomaticRepairObject(GeometryBase[] geometry, AutomaticRepair settings)
        {
            _geometry = geometry ?? throw new ArgumentException("No geometry to repair.");
            _settings = settings ?? new AutomaticRepair();
        }

        /// <summary>Meshes and Breps are joined, welded and wrapped; false when there is nothing to repair.</summary>
        public bool Compute(out Mesh mesh, out bool closed, out int shells, out int nakedEdges)
        {
            var joined = new Mesh();
            foreach (var g in _geometry)
                joined.Append(g as Mesh ?? (g as Brep)?.Mesh);
            joined.HealNakedEdges(_settings.Presicion);
            mesh = joined.Faces.Count == 0 ? null : !_settings.FillHoles ? joined
                : Mesh.ShrinkWrap(new[] { joined }, new ShrinkWrapParameters { TargetEdgeLength = _settings.Presicion }, MeshingParameters.DefaultAnalysisMesh);
            closed = mesh?.IsClosed ?? false;
            shells = mesh?.DisjointMeshCount ?? 0;
            var edges = mesh?.TopologyEdges;
            nakedEdges = edges == null ? 0 : Enumerable.Range(0, edges.Count).Count(i => edges.GetConnectedFaces(i).Length == 1);
            return mesh != null;
        }

        public void Dispose() { }
    }
}
