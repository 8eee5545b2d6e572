// Stands in for the maker's jewelry geometry kernel (no registry serves it): micro-setting on gems
// baked in a document. Per gem a cutter under it, between neighbours a V-cutter and row prongs, and a
// channel swept through the gem centres; sizes follow the model, shapes pick the section outline.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.CustomObjects;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public enum MicroSettingCutterShape { U_SHAPE, V_SHAPE, SQUARE_SHAPE, TRAPEZOIDAL_SHAPE, FRENCH_SETTING_SHAPE }
    public enum MicroSettingChannelShape { UShape, VShape, SquareShape, TrapezoidalShape, ChannelShape }

    public partial class MicroSettingCutters
    {
        public bool Enable { get; set; } = true;
        public MicroSettingCutterShape Shape { get; set; } = MicroSettingCutterShape.U_SHAPE;
        public double StartWidth { get; set; } = 1;
        public double StartHeight { get; set; } = 2;
        public double EndWidth { get; set; } = 1;
        public double EndHeight { get; set; } = 2;
        public double Length { get; set; } = 5;
        public double OverGirdle { get; set; }
        public double OverGirdleMiddle { get; set; }
        public double ShapeFactor { get; set; } = 1;
        public bool Keep { get; set; } = true;
        public bool WidthByPercentage { get; set; }
        public double WidthPercentage { get; set; } = 50;
    }

    public partial class MicroSettingVCutters
    {
        public bool Enable { get; set; }
        public double StartWidth { get; set; } = 1;
        public double StartHeight { get; set; } = 2;
        public double EndWidth { get; set; } = 1;
        public double EndHeight { get; set; } = 2;
        public double Length { get; set; } = 5;
        public double OverGirdle { get; set; }
        public bool Keep { get; set; } = true;
        public bool WidthByPercentage { get; set; }
        public double WidthPercentage { get; set; } = 50;
    }

    public partial class MicroSettingChannel
    {
        public bool Enable { get; set; }
        public MicroSettingChannelShape Shape { get; set; } = MicroSettingChannelShape.UShape;
        public double StartWidth { get; set; } = 2;
        public double StartHeight { get; set; } = 3;
        public double EndWidth { get; set; } = 2;
        public double EndHeight { get; set; } = 3;
        public double StartOverGirdle { get; set; }
        public double EndOverGirdle { get; set; }
        public double StartExtension { get; set; }
        public double EndExtension { get; set; }
        public double StartBend { get; set; }
        public double EndBend { get; set; }
        public double ShapeFactor { get; set; } = 1;
        public bool Close { get; set; }
        public bool Precise { get; set; }
        public bool FlatEnds { get; set; }
        public bool FlipStart { get; set; }
        public bool FlipEnd { get; set; }
        public bool FlipCapStart { get; set; }
        public bool FlipCapEnd { get; set; }
        public bool Keep { get; set; } = true;
        public bool WidthByPercentage { get; set; }
        public double WidthPercentage { get; set; } = 100;
    }

    public partial class MicroSettingRowProng
    {
        public bool Enable { get; set; }
        public double Diameter { get; set; } = 0.6;
        public double HeightOverGirdle { get; set; } = 0.6;
        public double HeightUnderGirdle { get; set; } = 1;
        public double XCenterProngs { get; set; }
        public double YCenterProngs { get; set; }
        public bool AllowCollisions { get; set; }
        public bool Close { get; set; }
        public bool SmartAdapt { get; set; }
    }

    public partial class MicroSetting
    {
        public MicroSettingCutters Cutters { get; set; } = new MicroSettingCutters();
        public MicroSettingVCutters VCutters { get; set; } = new MicroSettingVCutters();
        public MicroSettingChannel Channel { get; set; } = new MicroSettingChannel();
        public MicroSettingRowProng RowProngs { get; set; } = new MicroSettingRowProng();
    }
}

namespace ShapesKernel.Objects
{
    public partial class MicroSettingObject
    {
        private readonly RhinoDoc _doc;
        private readonly Guid[] _gemIds;
        private readonly MicroSetting _model;

        public MicroSettingObject(RhinoDoc doc, Guid[] gemIds, MicroSetting model) { _doc = doc; _gemIds = gemIds; _model = model ?? new MicroSetting(); }

        internal static OutlineKind Outline(MicroSettingCutterShape shape) => shape switch
        {
            MicroSettingCutterShape.V_SHAPE => OutlineKind.Rhombus,
            MicroSettingCutterShape.SQUARE_SHAPE => OutlineKind.Rectangle,
            MicroSettingCutterShape.TRAPEZOIDAL_SHAPE => OutlineKind.Trapezoid,
            MicroSettingCutterShape.FRENCH_SETTING_SHAPE => OutlineKind.Triangle,
            _ => OutlineKind.Ellipse,
        };

        /// <summary>A cutter under a gem plane: the shape's outline, width across the row (the plane's Y) and length along it,
        /// from over the girdle down through start height (start width) and end height (end width).</summary>
        internal static Brep Cutter(OutlineKind kind, Plane plane, double startWidth, double endWidth, double length, double startHeight, double endHeight, double overGirdle, double overMiddle)
        {
            var mesh = CurveRow.Stack(kind, plane,
                (length, endWidth, overMiddle - startHeight - endHeight),
                (length, startWidth, overMiddle - startHeight),
                (length, startWidth, overGirdle));
            return CurveRow.Brep(mesh);
        }

        /// <summary>The gems (found by their ids), their planes, the cutters (one per gem, their union, their outlines), the V-cutters
        /// (between neighbours, and their union), the channel, the row prongs (between neighbours, both sides) and their points.</summary>
        public bool Compute(out GemObject[] gems, out Plane[] planes, out Brep[] cutters, out Brep cuttersUnion, out Curve[] cutterOutlines,
            out Brep[] vCutters, out Brep vCuttersUnion, out Brep channel, out Brep[] rowProngs, out Point3d[] prongPoints, out string error)
        {
            gems = _gemIds.Select(id => (_doc.Objects.FindId(id) as GemstoneUnlistedCustomObject)?.GemObject).Where(g => g != null).ToArray();
            planes = gems.Select(g => g.Plane).ToArray();
            cutters = vCutters = rowProngs = new Brep[0];
            cuttersUnion = vCuttersUnion = channel = null;
            cutterOutlines = new Curve[0];
            prongPoints = new Point3d[0];
            error = null;
            if (gems.Length == 0) { error = "No gems"; return false; }

            var c = _model.Cutters;
            var sizes = gems.Select(g => g.Gem.SizeX).ToArray();
            var ps = planes;
            var placed = gems;
            if (c.Enable)
            {
                cutters = gems.Select((g, i) =>
                {
                    double w = c.WidthByPercentage ? sizes[i] * c.WidthPercentage / 100 : c.StartWidth;
                    double we = c.WidthByPercentage ? w * c.EndWidth / Math.Max(c.StartWidth, 1e-9) : c.EndWidth;
                    return Cutter(Outline(c.Shape), ps[i], w, we, c.Length, c.StartHeight, c.EndHeight, c.OverGirdle, c.OverGirdleMiddle);
                }).ToArray();
                cuttersUnion = Union(cutters);
                cutterOutlines = gems.Select(g => { var curve = g.GetCurve(); curve.Transform(g.GemTransform); return curve; }).ToArray();
            }

            // Between each gem and the next (the last and the first too when the row closes).
            bool close = _model.RowProngs.Close || _model.Channel.Close;
            var gaps = Enumerable.Range(0, close && gems.Length > 2 ? gems.Length : gems.Length - 1).Select(i => (a: i, b: (i + 1) % placed.Length)).ToList();
            Plane Between((int a, int b) gap)
            {
                var o = ps[gap.a].Origin + (ps[gap.b].Origin - ps[gap.a].Origin) * 0.5;
                var x = ps[gap.b].Origin - ps[gap.a].Origin;
                if (!x.Unitize()) x = ps[gap.a].XAxis;
                var y = Vector3d.CrossProduct(ps[gap.a].ZAxis, x);
                y.Unitize();
                return new Plane(o, x, y);
            }

            var v = _model.VCutters;
            if (v.Enable)
            {
                vCutters = gaps.Select(gap =>
                {
                    double w = v.WidthByPercentage ? Math.Min(sizes[gap.a], sizes[gap.b]) * v.WidthPercentage / 100 : v.StartWidth;
                    return Cutter(OutlineKind.Rhombus, Between(gap), w, v.EndWidth, v.Length, v.StartHeight, v.EndHeight, v.OverGirdle, v.OverGirdle);
                }).ToArray();
                vCuttersUnion = Union(vCutters);
            }

            var ch = _model.Channel;
            if (ch.Enable && gems.Length > 1)
            {
                // A section per gem, from the start sizes at the first gem to the end sizes at the last, extended at the open ends.
                var frames = new List<Plane>();
                var sections = new List<IList<Point3d>>();
                var kind = ch.Shape switch
                {
                    MicroSettingChannelShape.VShape => OutlineKind.Triangle, MicroSettingChannelShape.SquareShape => OutlineKind.Rectangle,
                    MicroSettingChannelShape.TrapezoidalShape => OutlineKind.Trapezoid, MicroSettingChannelShape.ChannelShape => OutlineKind.Octagon,
                    _ => OutlineKind.Ellipse,
                };
                for (int i = 0; i < gems.Length; i++)
                {
                    double f = (double)i / (gems.Length - 1);
                    double width = ch.WidthByPercentage ? sizes[i] * ch.WidthPercentage / 100 : ch.StartWidth + (ch.EndWidth - ch.StartWidth) * f;
                    double height = ch.StartHeight + (ch.EndHeight - ch.StartHeight) * f;
                    double over = ch.StartOverGirdle + (ch.EndOverGirdle - ch.StartOverGirdle) * f;
                    var next = i < gems.Length - 1 ? ps[i + 1].Origin - ps[i].Origin : ps[i].Origin - ps[i - 1].Origin;
                    next.Unitize();
                    var y = Vector3d.CrossProduct(ps[i].ZAxis, next);
                    y.Unitize();
                    var origin = ps[i].Origin;
                    if (!ch.Close && i == 0) origin = origin - next * ch.StartExtension;
                    if (!ch.Close && i == gems.Length - 1) origin = origin + next * ch.EndExtension;
                    frames.Add(new Plane(origin, next, y));
                    sections.Add(MeshShapes.Outline(kind, width, height).Select(p => new Point3d(p.X, p.Y - height / 2 + over, 0)).ToList());
                }
                channel = CurveRow.Brep(CurveRow.Sweep(frames, sections, ch.Close && gems.Length > 2));
            }

            var r = _model.RowProngs;
            if (r.Enable)
            {
                var prongs = new List<Brep>();
                var points = new List<Point3d>();
                foreach (var gap in gaps)
                {
                    var between = Between(gap);
                    double half = Math.Min(sizes[gap.a], sizes[gap.b]) / 2;
                    foreach (int side in new[] { -1, 1 })
                    {
                        var p = between.Origin + between.XAxis * r.XCenterProngs + between.YAxis * (side * (half * 0.7 + r.YCenterProngs));
                        var plane = new Plane(p, between.XAxis, between.YAxis);
                        double radius = r.SmartAdapt ? Math.Min(r.Diameter, half) / 2 : r.Diameter / 2;
                        prongs.Add(CurveRow.Brep(CurveRow.Cylinder(plane, radius, radius, -r.HeightUnderGirdle, r.HeightOverGirdle)));
                        points.Add(p);
                    }
                }
                rowProngs = prongs.ToArray();
                prongPoints = points.ToArray();
            }
            return true;
        }

        /// <summary>The breps joined into one (their meshes appended).</summary>
        internal static Brep Union(IEnumerable<Brep> breps)
        {
            var mesh = new Mesh();
            foreach (var b in breps) mesh.Append(b.Mesh);
            return CurveRow.Brep(mesh);
        }
    }
}
