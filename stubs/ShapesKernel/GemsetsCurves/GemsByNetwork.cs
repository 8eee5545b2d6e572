// Stands in for the maker's jewelry geometry kernel (no registry serves it): gems over a network of
// curves baked in a document. The curves' ends that meet make nodes; a node gem grows with the number of
// curves meeting there (or takes a recommended size), and each curve carries gems whose size runs from
// the size at one end node to the size at the other, as many as its length holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public partial class GemsByNetwork
    {
        public double GemSize { get; set; } = 1;
        public double GemDistance { get; set; } = 0.1;
        public double GemMoveByZ { get; set; }
    }

    /// <summary>A gem size at a network node.</summary>
    public partial class GemsByNetworkRecommendation
    {
        public Point3d Point { get; set; }
        public double GemSize { get; set; }
        /// <summary>How many curve ends meet at the node.</summary>
        public int Valence { get; set; }
    }

    /// <summary>A placed gem and its mesh.</summary>
    public partial class GemsByNetworkGem
    {
        public GemObject GemObj { get; set; }
        public Mesh Mesh { get; set; }
    }
}

namespace ShapesKernel.Objects
{
    public partial class GemsByNetworkObject
    {
        private const double NodeTolerance = 0.01;
        private readonly RhinoDoc _doc;
        private readonly Guid[] _curveIds;
        private readonly GemsByNetwork _model;

        public GemsByNetworkObject(RhinoDoc doc, Guid[] curveIds, GemsByNetwork model) { _doc = doc; _curveIds = curveIds; _model = model ?? new GemsByNetwork(); }

        public bool Compute(GemsByNetworkRecommendation[] recommendations, out List<GemsByNetworkRecommendation> nodes, out GemsByNetworkGem[] gems, Mesh orientation)
        {
            var found = new List<GemsByNetworkRecommendation>();
            nodes = found;
            gems = new GemsByNetworkGem[0];
            var m = _model;
            if (m.GemSize <= 0) throw new ArgumentException("The gem size must be positive");
            var curves = _curveIds.Select(id => _doc.Objects.FindId(id)?.Geometry as Curve).Where(c => c != null && c.IsValid).ToList();
            if (curves.Count == 0) return false;

            // Nodes: the open curves' ends, merged where they meet.
            GemsByNetworkRecommendation Node(Point3d p)
            {
                var node = found.FirstOrDefault(n => n.Point.DistanceTo(p) < NodeTolerance);
                if (node == null) found.Add(node = new GemsByNetworkRecommendation { Point = p });
                node.Valence++;
                return node;
            }
            var ends = curves.Select(c => c.IsClosed ? (a: (GemsByNetworkRecommendation)null, b: (GemsByNetworkRecommendation)null) : (a: Node(c.PointAtStart), b: Node(c.PointAtEnd))).ToList();
            foreach (var node in nodes)
            {
                var wanted = recommendations?.FirstOrDefault(r => r.Point.DistanceTo(node.Point) < NodeTolerance && r.GemSize > 0);
                node.GemSize = wanted?.GemSize ?? m.GemSize * (1 + 0.2 * (node.Valence - 1));
            }

            var placed = new List<GemsByNetworkGem>();
            void Add(double size, Plane frame) =>
                placed.Add(new GemsByNetworkGem { GemObj = CurveRow.Gem(GemShape.Round, GemCompound.Diamond, size, CurveRow.Lift(frame, m.GemMoveByZ)) });
            foreach (var node in nodes)
            {
                var c = curves[ends.FindIndex(e => e.a == node || e.b == node)];
                c.ClosestPoint(node.Point, out double t);
                Add(node.GemSize, CurveRow.Frame(c, t, orientation));
            }
            for (int k = 0; k < curves.Count; k++)
            {
                var c = curves[k];
                double length = c.GetLength();
                if (c.IsClosed)
                {
                    int count = CurveRow.Count(length, m.GemSize, m.GemDistance, true);
                    foreach (double t in CurveRow.Centres(length, m.GemSize, m.GemDistance, true, count)) Add(m.GemSize, CurveRow.Frame(c, t, orientation));
                    continue;
                }
                // From the start node's gem to the end node's, the size following the way along.
                double sa = ends[k].a.GemSize, sb = ends[k].b.GemSize, at = sa / 2 + m.GemDistance;
                double Size(double t) => sa + (sb - sa) * Math.Max(0, Math.Min(1, t / length));
                while (true)
                {
                    double s = Size(at + sa / 2);
                    if (at + s + m.GemDistance + sb / 2 > length + 1e-9) break;
                    Add(s, CurveRow.Frame(c, at + s / 2, orientation));
                    at += s + m.GemDistance;
                }
            }
            foreach (var g in placed) g.Mesh = g.GemObj.GetMesh();
            gems = placed.ToArray();
            return gems.Length > 0;
        }
    }
}
