// Stands in for the kernel's relief operations: each gives a height at workbench points (NaN where
// it does not reach), mirrored about its origin, and merges that layer into the project's field.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ShapesKernel.Relief
{
    public abstract partial class ReliefOperation
    {
        public bool Enabled { get; set; } = true;
        public ReliefCombineMode CombineMode { get; set; } = ReliefCombineMode.Add;
        public ReliefMirror Mirror { get; set; } = ReliefMirror.None;
        public Point3d MirrorOrigin { get; set; } = Point3d.Origin;
        // True when the last recompute found nothing usable (no closed curve, no image, no mesh).
        public bool IsBroken { get; protected set; }

        /// <summary>Readies the operation for the project's grid; false when it has nothing to work with.</summary>
        protected virtual bool Prepare(ReliefProject project) => true;

        /// <summary>Height at a point in workbench coordinates; NaN outside the operation.</summary>
        protected virtual double Sample(ReliefProject project, double x, double y) => double.NaN;

        public virtual void Apply(ReliefProject project)
        {
            IsBroken = !Prepare(project);
            if (IsBroken) return;
            var layer = Layer(project);
            var heights = project.Heights;
            for (int k = 0; k < layer.Length; k++)
            {
                float v = layer[k];
                if (float.IsNaN(v)) continue;
                project.Touched[k] = true;
                switch (CombineMode)
                {
                    case ReliefCombineMode.Add: heights[k] += v; break;
                    case ReliefCombineMode.Subtract: heights[k] -= v; break;
                    case ReliefCombineMode.ZMax: heights[k] = Math.Max(heights[k], v); break;
                    case ReliefCombineMode.ZMin: heights[k] = Math.Min(heights[k], v); break;
                }
            }
        }

        /// <summary>The operation's heights at every node; mirror copies are sampled at the mirrored
        /// points, and where copies overlap the larger height wins.</summary>
        protected virtual float[] Layer(ReliefProject project)
        {
            project.Workbench.RemapToPlaneSpace(MirrorOrigin, out Point3d o);
            bool mx = Mirror == ReliefMirror.X || Mirror == ReliefMirror.XY, my = Mirror == ReliefMirror.Y || Mirror == ReliefMirror.XY;
            int gw = project.GridWidth;
            var layer = new float[project.NodeCount];
            for (int k = 0; k < layer.Length; k++)
            {
                double x = project.X(k % gw), y = project.Y(k / gw), best = double.NaN;
                foreach (double sx in mx ? new[] { x, 2 * o.X - x } : new[] { x })
                    foreach (double sy in my ? new[] { y, 2 * o.Y - y } : new[] { y })
                    {
                        double h = Sample(project, sx, sy);
                        if (!double.IsNaN(h) && (double.IsNaN(best) || Math.Abs(h) > Math.Abs(best))) best = h;
                    }
                layer[k] = (float)best;
            }
            return layer;
        }

        /// <summary>The closed curves as loops in workbench coordinates.</summary>
        protected static List<List<Point3d>> Loops(ReliefProject project, IEnumerable<Curve> curves) =>
            curves.Where(c => c != null && c.IsClosed).Select(c => Planar.Loop(c, project.Workbench)).ToList();

        /// <summary>0 at the edge rising smoothly to 1 at the feather distance (1 everywhere without feather).</summary>
        protected static double Blend(double distance, double feather)
        {
            if (feather <= 0) return 1;
            double t = Math.Min(1, distance / feather);
            return t * t * (3 - 2 * t);
        }

        /// <summary>The bounds of the loops, or the whole workbench without loops.</summary>
        protected static (double x0, double y0, double x1, double y1) Bounds(ReliefProject project, List<List<Point3d>> loops) =>
            loops.Count == 0 ? (-project.WorldWidth / 2, -project.WorldHeight / 2, project.WorldWidth / 2, project.WorldHeight / 2)
            : (loops.Min(l => l.Min(p => p.X)), loops.Min(l => l.Min(p => p.Y)), loops.Max(l => l.Max(p => p.X)), loops.Max(l => l.Max(p => p.Y)));
    }

    /// <summary>Raises the area inside closed curves by Height (engraves with a negative one).</summary>
    public partial class ExtrudeOperation : ReliefOperation
    {
        public List<Curve> Curves { get; } = new List<Curve>();
        public double Height { get; set; } = 1;
        public double Feather { get; set; }
        private List<List<Point3d>> _loops;

        protected override bool Prepare(ReliefProject project) => (_loops = Loops(project, Curves)).Count > 0;

        protected override double Sample(ReliefProject project, double x, double y) =>
            Planar.Inside(_loops, x, y) ? Height * Blend(Planar.EdgeDistance(_loops, x, y), Feather) : double.NaN;
    }

    /// <summary>Puffs the area inside closed curves along a height profile, from StartingHeight at the
    /// edge to Height at the peak (the deepest point, or Profile Width in from the edge).</summary>
    public partial class ProfileOperation : ReliefOperation
    {
        public List<Curve> Curves { get; } = new List<Curve>();
        public ReliefProfile Profile { get; set; } = ReliefProfile.Round();
        public double Height { get; set; } = 1;
        public double StartingHeight { get; set; }
        public ReliefInflateMode InflateMode { get; set; } = ReliefInflateMode.ToCurves;
        public double ProfileWidth { get; set; } = 1;
        public double Feather { get; set; }
        private List<List<Point3d>> _loops;
        private double _deepest;

        protected override bool Prepare(ReliefProject project)
        {
            _loops = Loops(project, Curves);
            _deepest = 0;
            for (int j = 0; j < project.GridHeight; j++)
                for (int i = 0; i < project.GridWidth; i++)
                    if (Planar.Inside(_loops, project.X(i), project.Y(j)))
                        _deepest = Math.Max(_deepest, Planar.EdgeDistance(_loops, project.X(i), project.Y(j)));
            return _loops.Count > 0;
        }

        protected override double Sample(ReliefProject project, double x, double y)
        {
            if (!Planar.Inside(_loops, x, y)) return double.NaN;
            double d = Planar.EdgeDistance(_loops, x, y);
            double reach = InflateMode == ReliefInflateMode.ToCurves ? _deepest : ProfileWidth;
            double t = reach > 0 ? Math.Min(1, d / reach) : 1;
            return (StartingHeight + (Height - StartingHeight) * Profile.Evaluate(t)) * Blend(d, Feather);
        }
    }

    /// <summary>Heights from a grayscale image (white = Height over StartingHeight), fitted inside the
    /// workbench or the curves' bounds, clipped by the curves.</summary>
    public partial class ImageOperation : ReliefOperation
    {
        public string ImagePath { get; set; }
        public List<Curve> Curves { get; } = new List<Curve>();
        public double Height { get; set; } = 1;
        public bool Invert { get; set; }
        public double Scale { get; set; } = 1;
        public double Smooth { get; set; }
        public double ScaleY { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double StartingHeight { get; set; }
        public bool FitToCurves { get; set; } = true;
        private float[,] _grey;
        private List<List<Point3d>> _loops;
        private double _x0, _y0, _w, _h;

        protected override bool Prepare(ReliefProject project)
        {
            _grey = Planar.Grey(ImagePath);
            if (_grey == null) return false;
            _loops = Loops(project, Curves);
            var (x0, y0, x1, y1) = Bounds(project, FitToCurves ? _loops : new List<List<Point3d>>());
            int iw = _grey.GetLength(0), ih = _grey.GetLength(1);
            double fit = Math.Min((x1 - x0) / iw, (y1 - y0) / ih);
            _w = iw * fit * Scale;
            _h = ih * fit * (ScaleY > 0 ? ScaleY : Scale);
            _x0 = (x0 + x1 - _w) / 2 + OffsetX;
            _y0 = (y0 + y1 - _h) / 2 + OffsetY;
            return true;
        }

        protected override double Sample(ReliefProject project, double x, double y)
        {
            double u = (x - _x0) / _w, v = (y - _y0) / _h;
            if (u < 0 || u > 1 || v < 0 || v > 1 || (_loops.Count > 0 && !Planar.Inside(_loops, x, y))) return double.NaN;
            int iw = _grey.GetLength(0), ih = _grey.GetLength(1);
            double g = _grey[Math.Min(iw - 1, (int)(u * iw)), ih - 1 - Math.Min(ih - 1, (int)(v * ih))];
            return StartingHeight + Height * (Invert ? 1 - g : g);
        }

        protected override float[] Layer(ReliefProject project)
        {
            var layer = base.Layer(project);
            if (Smooth <= 0) return layer;
            var covered = layer.Select(v => !float.IsNaN(v)).ToArray();
            return project.Blur(layer, Smooth, covered);
        }
    }

    /// <summary>Tiles a grayscale texture (white = Height) over the workbench or the curves' bounds,
    /// clipped by the curves.</summary>
    public partial class TextureOperation : ReliefOperation
    {
        // Turns a texture name into a file path; without one the name is the path.
        public static Func<string, string> PathResolver;
        public string TextureName { get; set; }
        public List<Curve> Curves { get; } = new List<Curve>();
        public double Height { get; set; } = 0.5;
        public bool Invert { get; set; }
        public double TilesU { get; set; } = 4;
        public double TilesV { get; set; } = 4;
        private float[,] _grey;
        private List<List<Point3d>> _loops;
        private (double x0, double y0, double x1, double y1) _bounds;

        protected override bool Prepare(ReliefProject project)
        {
            _grey = Planar.Grey(PathResolver != null ? PathResolver(TextureName) : TextureName);
            _loops = Loops(project, Curves);
            _bounds = Bounds(project, _loops);
            return _grey != null;
        }

        protected override double Sample(ReliefProject project, double x, double y)
        {
            var (x0, y0, x1, y1) = _bounds;
            if (x < x0 || x > x1 || y < y0 || y > y1 || (_loops.Count > 0 && !Planar.Inside(_loops, x, y))) return double.NaN;
            double u = (x - x0) / (x1 - x0) * TilesU, v = (y - y0) / (y1 - y0) * TilesV;
            int iw = _grey.GetLength(0), ih = _grey.GetLength(1);
            double g = _grey[Math.Min(iw - 1, (int)((u - Math.Floor(u)) * iw)), ih - 1 - Math.Min(ih - 1, (int)((v - Math.Floor(v)) * ih))];
            return Height * (Invert ? 1 - g : g);
        }
    }

    /// <summary>Heights of meshes, breps or SubDs over the workbench: the highest surface above each node.</summary>
    public partial class GeometryOperation : ReliefOperation
    {
        public List<GeometryBase> Geometry { get; } = new List<GeometryBase>();
        public double Feather { get; set; }
        private float[] _top;
        private ReliefProject _project;

        protected override bool Prepare(ReliefProject project)
        {
            _project = project;
            int gw = project.GridWidth, gh = project.GridHeight;
            _top = Enumerable.Repeat(float.NaN, project.NodeCount).ToArray();
            foreach (var g in Geometry)
            {
                var mesh = g as Mesh ?? (g as Brep)?.Mesh ?? (g as SubD)?.Mesh ?? (g as Extrusion)?.Mesh;
                if (mesh == null) continue;
                var v = mesh.Vertices.Select(p => { project.Workbench.RemapToPlaneSpace(new Point3d(p.X, p.Y, p.Z), out Point3d l); return l; }).ToList();
                foreach (var f in mesh.Faces)
                    foreach (var (a, b, c) in f.IsTriangle ? new[] { (v[f.A], v[f.B], v[f.C]) } : new[] { (v[f.A], v[f.B], v[f.C]), (v[f.A], v[f.C], v[f.D]) })
                    {
                        double det = (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
                        if (Math.Abs(det) < 1e-12) continue;
                        int i0 = Math.Max(0, (int)Math.Ceiling((Math.Min(a.X, Math.Min(b.X, c.X)) + project.WorldWidth / 2) / project.CellX));
                        int i1 = Math.Min(gw - 1, (int)Math.Floor((Math.Max(a.X, Math.Max(b.X, c.X)) + project.WorldWidth / 2) / project.CellX));
                        int j0 = Math.Max(0, (int)Math.Ceiling((Math.Min(a.Y, Math.Min(b.Y, c.Y)) + project.WorldHeight / 2) / project.CellY));
                        int j1 = Math.Min(gh - 1, (int)Math.Floor((Math.Max(a.Y, Math.Max(b.Y, c.Y)) + project.WorldHeight / 2) / project.CellY));
                        for (int j = j0; j <= j1; j++)
                            for (int i = i0; i <= i1; i++)
                            {
                                double x = project.X(i), y = project.Y(j);
                                double s = ((x - a.X) * (c.Y - a.Y) - (c.X - a.X) * (y - a.Y)) / det;
                                double t = ((b.X - a.X) * (y - a.Y) - (x - a.X) * (b.Y - a.Y)) / det;
                                if (s < -1e-9 || t < -1e-9 || s + t > 1 + 1e-9) continue;
                                float z = (float)(a.Z + s * (b.Z - a.Z) + t * (c.Z - a.Z));
                                int k = i + j * gw;
                                if (float.IsNaN(_top[k]) || z > _top[k]) _top[k] = z;
                            }
                    }
            }
            return _top.Any(z => !float.IsNaN(z));
        }

        protected override double Sample(ReliefProject project, double x, double y)
        {
            int i = (int)Math.Round((x + project.WorldWidth / 2) / project.CellX), j = (int)Math.Round((y + project.WorldHeight / 2) / project.CellY);
            if (i < 0 || j < 0 || i >= project.GridWidth || j >= project.GridHeight || float.IsNaN(_top[i + j * project.GridWidth])) return double.NaN;
            return _top[i + j * project.GridWidth] * Blend(EdgeDistance(i, j), Feather);
        }

        /// <summary>Distance from a node to the nearest node outside the geometry, searched within the feather.</summary>
        private double EdgeDistance(int i, int j)
        {
            var p = _project;
            double best = Feather;
            int ri = (int)Math.Ceiling(Feather / p.CellX), rj = (int)Math.Ceiling(Feather / p.CellY);
            for (int b = j - rj; b <= j + rj; b++)
                for (int a = i - ri; a <= i + ri; a++)
                {
                    bool outside = a < 0 || b < 0 || a >= p.GridWidth || b >= p.GridHeight || float.IsNaN(_top[a + b * p.GridWidth]);
                    if (outside) best = Math.Min(best, Math.Sqrt(Math.Pow((a - i) * p.CellX, 2) + Math.Pow((b - j) * p.CellY, 2)));
                }
            return best;
        }
    }

    /// <summary>Blurs the field as the operations before it left it, weighted by a mask over the nodes
    /// (the whole relief when no mask was built).</summary>
    public partial class SmoothOperation : ReliefOperation
    {
        public double BlurRadius { get; set; } = 1;
        public float[] Values { get; private set; } = new float[0];

        /// <summary>A cleared mask of the project's node count.</summary>
        protected void EnsureGrid(ReliefProject project) => Values = new float[project.NodeCount];

        /// <summary>Raises the mask around (u, v) (0-1 across the workbench) to strength, fading to the radius.</summary>
        protected void Dab(ReliefProject project, double u, double v, double radius, float strength)
        {
            double cx = -project.WorldWidth / 2 + u * project.WorldWidth, cy = -project.WorldHeight / 2 + v * project.WorldHeight;
            for (int k = 0; k < Values.Length && radius > 0; k++)
            {
                double d = Math.Sqrt(Math.Pow(project.X(k % project.GridWidth) - cx, 2) + Math.Pow(project.Y(k / project.GridWidth) - cy, 2));
                if (d < radius) Values[k] = Math.Max(Values[k], strength * (float)(1 - Blend(d, radius)));
            }
        }

        public override void Apply(ReliefProject project)
        {
            IsBroken = false;
            var blurred = project.Blur(project.Heights, BlurRadius, null);
            bool masked = Values.Length == project.NodeCount;
            for (int k = 0; k < blurred.Length; k++)
                project.Heights[k] += (blurred[k] - project.Heights[k]) * (masked ? Values[k] : 1f);
        }
    }
}
