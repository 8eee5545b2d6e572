// Stands in for the kernel's raster tracing: the RasterToVector model, and Potrace, which outlines
// the dark pixels of a thresholded image (each 4-connected region, its outline and its holes) with
// straight segments along the pixel edges.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ShapesKernel.Models
{
    public partial class RasterToVector
    {
        // Grey level (0-1) below which a pixel is dark.
        public double Threshold { get; set; } = 0.5;
        public int IgnoreArea { get; set; } = 2;
        public double CornerThreshold { get; set; } = 1.0;
        public double Tolerance { get; set; } = 0.2;
        public bool CenterOnCPlane { get; set; }
        public int ThresholdInt => (int)Math.Round(Math.Max(0, Math.Min(1, Threshold)) * 255);
    }
}

namespace ShapesKernel.Tools
{
    public static partial class Potrace
    {
        // Regions of this many pixels or fewer are dropped.
        public static int turdsize = 2;
        // Kept for the callers; the stand-in's segments are all straight.
        public static double alphamax = 1.0;
        public static double opttolerance = 0.2;
        public static bool curveoptimizing = true;

        public enum CurveKind { Line, Curvenust }

        public struct PointD
        {
            public double X, Y;
            public PointD(double x, double y) { X = x; Y = y; }
        }

        public struct CurvePo
        {
            public CurveKind Kind;
            public PointD A, ControlPointA, ControlPointB, B;
        }

        /// <summary>[x, y] true where the pixel's grey level (0-255) is below the threshold.</summary>
        public static bool[,] BitMapToBinary(Bitmap bitmap, int threshold)
        {
            if (bitmap == null || bitmap.Width == 0 || bitmap.Height == 0) return null;
            var grid = new bool[bitmap.Width, bitmap.Height];
            for (int x = 0; x < bitmap.Width; x++)
                for (int y = 0; y < bitmap.Height; y++)
                    grid[x, y] = Planar.Luminance(bitmap.GetPixel(x, y)) * 255 < threshold;
            return grid;
        }

        /// <summary>Adds one ArrayList per dark region to paths: its closed outlines as CurvePo[].</summary>
        public static void potrace_trace(bool[,] grid, ArrayList paths)
        {
            int w = grid.GetLength(0), h = grid.GetLength(1);
            var label = new int[w, h];
            bool Dark(int x, int y) => x >= 0 && y >= 0 && x < w && y < h && grid[x, y];
            int regions = 0;
            for (int sx = 0; sx < w; sx++)
                for (int sy = 0; sy < h; sy++)
                {
                    if (!grid[sx, sy] || label[sx, sy] != 0) continue;
                    var pixels = new List<(int x, int y)> { (sx, sy) };
                    label[sx, sy] = ++regions;
                    for (int i = 0; i < pixels.Count; i++)
                        foreach (var (nx, ny) in new[] { (pixels[i].x + 1, pixels[i].y), (pixels[i].x - 1, pixels[i].y), (pixels[i].x, pixels[i].y + 1), (pixels[i].x, pixels[i].y - 1) })
                            if (Dark(nx, ny) && label[nx, ny] == 0) { label[nx, ny] = regions; pixels.Add((nx, ny)); }
                    if (pixels.Count <= turdsize) continue;

                    // Pixel sides facing light, each directed so that the region lies on one side.
                    var edges = new Dictionary<(int, int), List<(int, int)>>();
                    void Edge((int, int) a, (int, int) b) { if (!edges.TryGetValue(a, out var l)) edges[a] = l = new List<(int, int)>(); l.Add(b); }
                    foreach (var (x, y) in pixels)
                    {
                        if (!Dark(x, y - 1)) Edge((x + 1, y), (x, y));
                        if (!Dark(x - 1, y)) Edge((x, y), (x, y + 1));
                        if (!Dark(x, y + 1)) Edge((x, y + 1), (x + 1, y + 1));
                        if (!Dark(x + 1, y)) Edge((x + 1, y + 1), (x + 1, y));
                    }
                    var region = new ArrayList();
                    while (edges.Count > 0)
                    {
                        var start = edges.Keys.First();
                        var loop = new List<(int x, int y)>();
                        for (var v = start; edges.ContainsKey(v);)
                        {
                            loop.Add(v);
                            var next = edges[v][0];
                            edges[v].RemoveAt(0);
                            if (edges[v].Count == 0) edges.Remove(v);
                            v = next;
                        }
                        region.Add(Segments(loop));
                    }
                    paths.Add(region);
                }
        }

        /// <summary>The loop's corners joined by straight segments (points on a straight run are dropped).</summary>
        private static CurvePo[] Segments(List<(int x, int y)> loop)
        {
            int n = loop.Count;
            var corners = Enumerable.Range(0, n).Where(i =>
            {
                var (p, c, q) = (loop[(i + n - 1) % n], loop[i], loop[(i + 1) % n]);
                return (c.x - p.x) * (q.y - c.y) - (c.y - p.y) * (q.x - c.x) != 0;
            }).Select(i => new PointD(loop[i].x, loop[i].y)).ToList();
            return corners.Select((a, i) =>
            {
                var b = corners[(i + 1) % corners.Count];
                return new CurvePo { Kind = CurveKind.Line, A = a, B = b, ControlPointA = a, ControlPointB = b };
            }).ToArray();
        }
    }
}
