// Stands in for the kernel's relief project: a height grid on the workbench plane that each
// operation raises or lowers in turn, built into a mesh (an open surface or a closed solid).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel.Relief
{
    public enum ReliefCombineMode { Add, Subtract, ZMax, ZMin }
    public enum ReliefMirror { None, X, Y, XY }
    public enum ReliefInflateMode { ByDistance, ToCurves }
    public enum ReliefOutputType { Surface, Solid, SolidFlat }

    public partial class ReliefProject
    {
        public Plane Workbench { get; set; } = Plane.WorldXY;
        public double WorldWidth { get; set; } = 20;
        public double WorldHeight { get; set; } = 20;
        // Grid nodes along the longest side.
        public int Resolution { get; set; } = 200;
        public ReliefOutputType OutputType { get; set; } = ReliefOutputType.Surface;
        public double CapDistance { get; set; } = 1;
        public bool DeleteBase { get; set; }
        public double Smooth { get; set; }
        public List<ReliefOperation> Operations { get; } = new List<ReliefOperation>();

        public int GridWidth => WorldWidth >= WorldHeight ? Resolution : Math.Max(2, (int)Math.Round(Resolution * WorldWidth / WorldHeight));
        public int GridHeight => WorldHeight >= WorldWidth ? Resolution : Math.Max(2, (int)Math.Round(Resolution * WorldHeight / WorldWidth));
        public int NodeCount => GridWidth * GridHeight;
        public double CellX => WorldWidth / (GridWidth - 1);
        public double CellY => WorldHeight / (GridHeight - 1);
        // Node k = i + j * GridWidth sits at (X(i), Y(j)) on the workbench, centred on its origin.
        public double X(int i) => -WorldWidth / 2 + i * CellX;
        public double Y(int j) => -WorldHeight / 2 + j * CellY;

        public float[] Heights { get; private set; } = new float[0];
        // Nodes some operation reached; the others are the base.
        public bool[] Touched { get; private set; } = new bool[0];

        /// <summary>Clears the field and applies the enabled operations in order, then the project's smoothing.</summary>
        public void Recompute(Action<double> progress)
        {
            Heights = new float[NodeCount];
            Touched = new bool[NodeCount];
            for (int k = 0; k < Operations.Count; k++)
            {
                if (Operations[k].Enabled) Operations[k].Apply(this);
                progress?.Invoke((k + 1.0) / Operations.Count);
            }
            if (Smooth > 0) Heights = Blur(Heights, Smooth, DeleteBase ? Touched : null);
        }

        /// <summary>The field blurred by a square window of the radius (model units); with a mask only
        /// masked nodes are averaged and changed. Window sums come from summed-area tables.</summary>
        public float[] Blur(float[] field, double radius, bool[] mask)
        {
            int rx = (int)Math.Round(radius / CellX), ry = (int)Math.Round(radius / CellY), gw = GridWidth, gh = GridHeight, w = gw + 1;
            var sum = new double[w * (gh + 1)];
            var count = new double[w * (gh + 1)];
            for (int j = 0; j < gh; j++)
                for (int i = 0; i < gw; i++)
                {
                    int k = i + j * gw, s = i + 1 + (j + 1) * w;
                    double m = mask == null || mask[k] ? 1 : 0;
                    sum[s] = field[k] * m + sum[s - 1] + sum[s - w] - sum[s - w - 1];
                    count[s] = m + count[s - 1] + count[s - w] - count[s - w - 1];
                }
            double Box(double[] t, int a0, int b0, int a1, int b1) => t[a1 + 1 + (b1 + 1) * w] - t[a0 + (b1 + 1) * w] - t[a1 + 1 + b0 * w] + t[a0 + b0 * w];
            var result = (float[])field.Clone();
            for (int j = 0; j < gh; j++)
                for (int i = 0; i < gw; i++)
                {
                    if (mask != null && !mask[i + j * gw]) continue;
                    int a0 = Math.Max(0, i - rx), a1 = Math.Min(gw - 1, i + rx), b0 = Math.Max(0, j - ry), b1 = Math.Min(gh - 1, j + ry);
                    result[i + j * gw] = (float)(Box(sum, a0, b0, a1, b1) / Box(count, a0, b0, a1, b1));
                }
            return result;
        }

        /// <summary>The field as a mesh on the workbench (quads between nodes; with DeleteBase those whose
        /// four nodes are all base are dropped); a solid adds its back and walls. Null when empty.</summary>
        public Mesh BuildOutputMesh()
        {
            if (Heights.Length != NodeCount) Recompute(null);
            int gw = GridWidth, gh = GridHeight, n = NodeCount;
            bool Base(int k) => !Touched[k] || Heights[k] == 0;
            var mesh = new Mesh();
            for (int k = 0; k < n; k++) mesh.Vertices.Add(Workbench.PointAt(X(k % gw), Y(k / gw), Heights[k]));
            for (int j = 0; j + 1 < gh; j++)
                for (int i = 0; i + 1 < gw; i++)
                {
                    int a = i + j * gw, b = a + 1, c = b + gw, d = a + gw;
                    if (!DeleteBase || !(Base(a) && Base(b) && Base(c) && Base(d))) mesh.Faces.AddFace(a, b, c, d);
                }
            if (mesh.Faces.Count == 0) return null;

            if (OutputType != ReliefOutputType.Surface)
            {
                var top = mesh.Faces.ToList();
                var used = top.SelectMany(f => new[] { f.A, f.B, f.C, f.D }).Distinct().ToList();
                double flat = used.Min(k => Heights[k]) - CapDistance;
                for (int k = 0; k < n; k++)
                    mesh.Vertices.Add(Workbench.PointAt(X(k % gw), Y(k / gw), OutputType == ReliefOutputType.SolidFlat ? flat : Heights[k] - CapDistance));
                var edges = new Dictionary<(int, int), int>();
                foreach (var f in top)
                {
                    mesh.Faces.AddFace(f.A + n, f.D + n, f.C + n, f.B + n);
                    foreach (var (p, q) in new[] { (f.A, f.B), (f.B, f.C), (f.C, f.D), (f.D, f.A) })
                    {
                        var key = (Math.Min(p, q), Math.Max(p, q));
                        edges[key] = edges.TryGetValue(key, out int c) ? c + 1 : 1;
                    }
                }
                foreach (var f in top)
                    foreach (var (p, q) in new[] { (f.A, f.B), (f.B, f.C), (f.C, f.D), (f.D, f.A) })
                        if (edges[(Math.Min(p, q), Math.Max(p, q))] == 1) mesh.Faces.AddFace(q, p, p + n, q + n);
            }
            mesh.Compact();
            return mesh;
        }
    }
}
