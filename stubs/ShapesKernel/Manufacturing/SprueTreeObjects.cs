// Stands in for the maker's jewelry geometry kernel (no registry serves it): the casting trees that
// hang copies of pieces (helix, spiral, cluster, tree) and their results. The structure is built from
// the model; the copies fill the tree's slots through SprueShapes.Hang.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class SprueInstanceResult
    {
        public Mesh[] Meshes { get; set; } = new Mesh[0];
        public Mesh[] InstanceSources { get; set; } = new Mesh[0];
        public Transform[] InstanceXforms { get; set; } = new Transform[0];
        public bool[] InstanceCollisions { get; set; } = new bool[0];
    }

    public partial class HelixResult : SprueInstanceResult { }
    public partial class SpiralResult : SprueInstanceResult { public int Placed => InstanceXforms.Length; }
    public partial class ClusterResult : SprueInstanceResult { }
    public partial class TreeResult : SprueInstanceResult { }

    public abstract partial class SpruePlacingObject
    {
        // The mesh as it is when within the face budget, else its bounding box as a box mesh.
        public static Mesh BuildCollisionMesh(Mesh mesh, int maxFaces)
        {
            if (mesh == null || mesh.Faces.Count <= maxFaces) return mesh?.DuplicateMesh();
            var b = mesh.GetBoundingBox(true);
            var box = new Mesh();
            for (int i = 0; i < 8; i++)
                box.Vertices.Add((i & 1) == 0 ? b.Min.X : b.Max.X, (i & 2) == 0 ? b.Min.Y : b.Max.Y, (i & 4) == 0 ? b.Min.Z : b.Max.Z);
            foreach (var f in new[] { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } })
                box.Faces.AddFace(f[0], f[1], f[2], f[3]);
            return box;
        }

        protected static SpruePieceElement[] WithConnectors(SpruePieceElement element, SprueConnectors c)
        {
            if (element == null) return new SpruePieceElement[0];
            element.Copies = c.Copies;
            element.ClearanceMargin = c.ClearanceMargin;
            element.ConnectorLength = c.ConnectorLength;
            element.ConnectorDiameter = c.ConnectorDiameter;
            element.ConnectorAngle = c.ConnectorAngle;
            element.ConnectorRotation = c.ConnectorRotation;
            return new[] { element };
        }

        protected static List<Point3d> Circle(Point3d c, double radius, int count) =>
            Enumerable.Range(0, count + 1).Select(i => SprueShapes.At(c, radius * Math.Cos(2 * Math.PI * i / count), radius * Math.Sin(2 * Math.PI * i / count), 0)).ToList();
    }

    // Base block, trunk, a helix of Turns around the trunk up its length, SupportCount level arms from
    // the trunk to the helix; copies every Separation along the wire.
    public partial class SprueHelixObject : SpruePlacingObject
    {
        private readonly Point3d _base;
        private readonly SprueHelix _m;
        private readonly SprueHelixElement _element;

        public SprueHelixObject(Point3d basePoint, SprueHelix model, SprueHelixElement element) { _base = basePoint; _m = model; _element = element; }

        public bool Compute(out HelixResult result)
        {
            result = null;
            if (_m.Turns <= 0 || _m.TrunkLength <= 0) return false;
            double w = _m.BaseWidth / 2, r = _m.HelixDiameter / 2;
            var bottom = SprueShapes.At(_base, 0, 0, _m.BaseHeight);
            var top = SprueShapes.At(bottom, 0, 0, _m.TrunkLength);
            var helix = Enumerable.Range(0, _m.Turns * 24 + 1).Select(i =>
            {
                double t = i / 24.0 * 2 * Math.PI;
                return SprueShapes.At(bottom, r * Math.Cos(t), r * Math.Sin(t), _m.TrunkLength * i / (_m.Turns * 24.0));
            }).ToList();
            var structure = new List<Mesh>
            {
                SprueShapes.Rod(_base, bottom, w, w, w, w),
                SprueShapes.Rod(bottom, top, _m.TrunkDiameter, _m.TrunkDiameter),
                SprueShapes.Wire(helix, _m.WireDiameter)
            };
            for (int i = 0; i < _m.SupportCount; i++)
            {
                var on = helix[(int)Math.Round((helix.Count - 1) * (i + 0.5) / _m.SupportCount)];
                structure.Add(SprueShapes.Rod(new Point3d(bottom.X, bottom.Y, on.Z), on, _m.SupportDiameter, _m.SupportDiameter));
            }
            result = new HelixResult();
            SprueShapes.Hang(result, WithConnectors(_element, _m), SprueShapes.Along(helix, _m.Separation, _m.Copies, bottom), structure);
            return true;
        }
    }

    // A flat Archimedean spiral at Height over the base, from the inner diameter out by TurnSpacing a
    // turn, for Turns turns or until the max diameter; a hub, SpokeCount spokes, a leg under each
    // spoke's end, a base plate when ShowBase. Copies every Separation from the spiral's outer end.
    public partial class SprueSpiralObject : SpruePlacingObject
    {
        private readonly Point3d _base;
        private readonly SprueSpiral _m;
        private readonly SprueSpiralElement _element;

        public SprueSpiralObject(Point3d basePoint, SprueSpiral model, SprueSpiralElement element) { _base = basePoint; _m = model; _element = element; }

        public bool Compute(out SpiralResult result)
        {
            result = null;
            if (_m.Turns <= 0 || _m.InnerDiameter >= _m.MaxDiameter) return false;
            var centre = SprueShapes.At(_base, 0, 0, _m.Height);
            int n = (int)Math.Ceiling(_m.Turns * 36);
            var spiral = new List<Point3d>();
            for (int i = 0; i <= n; i++)
            {
                double t = Math.Min(i / 36.0, _m.Turns) * 2 * Math.PI;
                double r = _m.InnerDiameter / 2 + _m.TurnSpacing * t / (2 * Math.PI);
                if (r > _m.MaxDiameter / 2) break;
                spiral.Add(SprueShapes.At(centre, r * Math.Cos(t), r * Math.Sin(t), 0));
            }
            double outer = spiral.Max(p => (p - centre).Length);
            var structure = new List<Mesh>
            {
                SprueShapes.Wire(spiral, _m.WireDiameter),
                SprueShapes.Rod(_base, centre, _m.CentreDiameter, _m.CentreDiameter)
            };
            for (int i = 0; i < _m.SpokeCount; i++)
            {
                double a = 2 * Math.PI * i / _m.SpokeCount;
                var end = SprueShapes.At(centre, outer * Math.Cos(a), outer * Math.Sin(a), 0);
                structure.Add(SprueShapes.Rod(centre, end, _m.WireDiameter, _m.WireDiameter));
                structure.Add(SprueShapes.Rod(new Point3d(end.X, end.Y, _base.Z), end, _m.LegDiameter, _m.LegDiameter));
            }
            if (_m.ShowBase)
                structure.Add(SprueShapes.Rod(_base, SprueShapes.At(_base, 0, 0, _m.BaseThickness), _m.MaxDiameter, _m.MaxDiameter));
            spiral.Reverse();
            result = new SpiralResult();
            SprueShapes.Hang(result, WithConnectors(_element, _m), SprueShapes.Along(spiral, _m.Separation, _m.Copies, centre), structure);
            return true;
        }
    }

    // A base disc, a central trunk, CellsAround vertical wires on the lattice diameter from WireOffsetZ
    // to Height, Rows + 1 rings when ShowRings, LegCount legs; the pieces' copies fill the cells
    // (Rows x CellsAround), row by row, each held at its cell's middle.
    public partial class SprueClusterTreeObject : SpruePlacingObject
    {
        private readonly SprueClusterElement[] _elements;
        private readonly Point3d _base;
        private readonly SprueClusterTree _m;

        public SprueClusterTreeObject(SprueClusterElement[] elements, Point3d basePoint, SprueClusterTree model) { _elements = elements; _base = basePoint; _m = model; }

        public bool Compute(out ClusterResult result)
        {
            result = null;
            if (_m.CellsAround < 1 || _m.Rows < 1 || _m.Height <= _m.WireOffsetZ) return false;
            double r = _m.Diameter / 2, z0 = _m.WireOffsetZ, dz = (_m.Height - z0) / _m.Rows;
            var structure = new List<Mesh>
            {
                SprueShapes.Rod(_base, SprueShapes.At(_base, 0, 0, _m.BaseHeight), _m.Diameter, _m.Diameter),
                SprueShapes.Rod(_base, SprueShapes.At(_base, 0, 0, _m.Height), _m.CentralDiameter, _m.CentralDiameter)
            };
            var ring = Circle(_base, r, _m.CellsAround);
            for (int i = 0; i < _m.CellsAround; i++)
                structure.Add(SprueShapes.Rod(SprueShapes.At(ring[i], 0, 0, z0), SprueShapes.At(ring[i], 0, 0, _m.Height), _m.WireDiameter, _m.WireDiameter));
            if (_m.ShowRings)
                for (int k = 0; k <= _m.Rows; k++)
                    structure.Add(SprueShapes.Wire(ring.Select(p => SprueShapes.At(p, 0, 0, z0 + k * dz)).ToList(), _m.WireDiameter));
            var legs = Circle(_base, Math.Min(r, _m.LegSeparation / 2), Math.Max(1, _m.LegCount));
            for (int i = 0; i < _m.LegCount; i++)
                structure.Add(SprueShapes.Rod(legs[i], SprueShapes.At(legs[i], 0, 0, z0), _m.LegDiameter, _m.LegDiameter));
            var cells = new List<(Point3d, Vector3d)>();
            for (int k = 0; k < _m.Rows; k++)
                for (int i = 0; i < _m.CellsAround; i++)
                {
                    double a = 2 * Math.PI * (i + 0.5) / _m.CellsAround;
                    var p = SprueShapes.At(_base, r * Math.Cos(a), r * Math.Sin(a), z0 + (k + 0.5) * dz);
                    cells.Add((p, new Vector3d(Math.Cos(a), Math.Sin(a), 0)));
                }
            result = new ClusterResult();
            SprueShapes.Hang(result, _elements, cells, structure);
            return true;
        }
    }

    // A base disc, a trunk tapering from Bottom to Top diameter, Floors floors of PerFloor branch
    // slots (spread along the upper part of the trunk, or VerticalSeparation apart from the top;
    // turned by FloorStagger and raised by HeightStagger every other floor); copies fill the slots.
    public partial class SprueTreeObject : SpruePlacingObject
    {
        private readonly SprueTreeElement[] _elements;
        private readonly Point3d _base;
        private readonly SprueTree _m;

        public SprueTreeObject(SprueTreeElement[] elements, Point3d basePoint, SprueTree model) { _elements = elements; _base = basePoint; _m = model; }

        public bool Compute(out TreeResult result)
        {
            result = null;
            if (_m.Floors < 1 || _m.PerFloor < 1 || _m.Height <= _m.BaseHeight) return false;
            var top = SprueShapes.At(_base, 0, 0, _m.Height);
            var structure = new List<Mesh>
            {
                SprueShapes.Rod(_base, SprueShapes.At(_base, 0, 0, _m.BaseHeight), _m.BaseDiameter, _m.BaseDiameter),
                SprueShapes.Rod(_base, top, _m.BottomDiameter, _m.TopDiameter)
            };
            double spacing = _m.VerticalSeparation > 0 ? _m.VerticalSeparation : (_m.Height - _m.BaseHeight) / (_m.Floors + 1);
            var slots = new List<(Point3d, Vector3d)>();
            for (int k = 0; k < _m.Floors; k++)
            {
                double z = _m.Height - k * spacing - (k % 2 == 1 ? _m.HeightStagger * spacing : 0);
                for (int i = 0; i < _m.PerFloor; i++)
                {
                    double a = (360.0 * i / _m.PerFloor + _m.FloorStagger * k) * Math.PI / 180;
                    slots.Add((SprueShapes.At(_base, 0, 0, z), new Vector3d(Math.Cos(a), Math.Sin(a), 0)));
                }
            }
            foreach (var e in _elements ?? new SprueTreeElement[0])
            {
                e.ClearanceMargin = _m.ClearanceMargin;
                e.ConnectorDiameter = _m.ConnectorDiameter;
            }
            result = new TreeResult();
            SprueShapes.Hang(result, _elements, slots, structure);
            return true;
        }
    }
}
