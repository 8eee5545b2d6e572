// Stands in for the kernel's text on curve: the model, and TextOnCurveObject, which takes the glyph
// outlines from System.Drawing's GraphicsPath and sets each letter along the curve.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public partial class TextOnCurve
    {
        public string Text { get; set; } = "Text";
        public string Font { get; set; } = "Arial";
        public string FontStyle { get; set; } = "Regular";
        // Height of the letters' ascent, in model units.
        public double Height { get; set; } = 2;
        public double Spacing { get; set; }
        public double Thickness { get; set; }
        public double MoveZ { get; set; }
        public double Rotation { get; set; }
        public string HorizontalAlign { get; set; } = "LEFT";
        public string VerticalAlign { get; set; } = "BOTTOM";
        public bool TextFlipHorizontal { get; set; }
        public bool TextFlipVertical { get; set; }
        public Plane OrientationPlane { get; set; } = Plane.WorldXY;
        // Sub-domain of the curve (arc length); T1 <= T0 means the whole curve.
        public double T0 { get; set; }
        public double T1 { get; set; }
    }
}

namespace ShapesKernel.Objects
{
    public partial class TextOnCurveObject
    {
        private const float EmSize = 100f;
        private readonly Curve _curve;
        private readonly TextOnCurve _p;

        public TextOnCurveObject(Curve curve, TextOnCurve parameters) { _curve = curve; _p = parameters; }

        /// <summary>One closed curve per glyph outline and, with a thickness, one solid per letter.</summary>
        public bool Compute(ref Curve[] curves, ref Brep[] breps)
        {
            if (_curve == null || string.IsNullOrEmpty(_p.Text) || _p.Height <= 0) return false;
            if (!Enum.TryParse(_p.FontStyle ?? "Regular", true, out FontStyle style)) style = System.Drawing.FontStyle.Regular;
            FontFamily family;
            try { family = new FontFamily(_p.Font); }
            catch (ArgumentException) { return false; }
            if (!family.IsStyleAvailable(style)) style = System.Drawing.FontStyle.Regular;

            double scale = _p.Height / (EmSize * family.GetCellAscent(style) / family.GetEmHeight(style));
            var format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            var glyphs = new List<(double x, double width, List<List<Point3d>> loops)>();
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(family, EmSize, style, GraphicsUnit.Pixel))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                for (int i = 0; i < _p.Text.Length; i++)
                {
                    double x = i == 0 ? 0 : g.MeasureString(_p.Text.Substring(0, i), font, PointF.Empty, format).Width * scale;
                    double w = g.MeasureString(_p.Text.Substring(i, 1), font, PointF.Empty, format).Width * scale;
                    glyphs.Add((x + i * _p.Spacing, w, Outline(_p.Text[i].ToString(), family, style, format, scale)));
                }
            }

            double length = _curve.GetLength();
            double t0 = Math.Max(0, _p.T0), t1 = _p.T1 > _p.T0 ? Math.Min(length, _p.T1) : length;
            double width = glyphs.Last().x + glyphs.Last().width;
            string align = (_p.HorizontalAlign ?? "").ToUpperInvariant();
            double start = align == "CENTER" ? (t0 + t1 - width) / 2 : align == "RIGHT" ? t1 - width : t0;
            double extra = align == "JUSTIFY" && glyphs.Count > 1 ? (t1 - t0 - width) / (glyphs.Count - 1) : 0;
            string valign = (_p.VerticalAlign ?? "").ToUpperInvariant();
            double lift = valign == "TOP" ? -_p.Height : valign == "CENTER" ? -_p.Height / 2 : 0;
            double angle = _p.Rotation * Math.PI / 180;
            Vector3d z = _p.OrientationPlane.ZAxis;

            var outCurves = new List<Curve>();
            var outBreps = new List<Brep>();
            for (int i = 0; i < glyphs.Count; i++)
            {
                var (x, w, loops) = glyphs[i];
                if (loops.Count == 0) continue;
                double centre = x + w / 2;
                // Mirrored horizontally, the letters take each other's places and mirror themselves.
                double s = start + (_p.TextFlipHorizontal ? width - centre : centre) + extra * i;
                var local = loops.Select(l => l.Select(q =>
                {
                    double u = (q.X - w / 2) * (_p.TextFlipHorizontal ? -1 : 1);
                    double v = (_p.TextFlipVertical ? _p.Height - q.Y : q.Y) + lift;
                    return new Point3d(u * Math.Cos(angle) - v * Math.Sin(angle), u * Math.Sin(angle) + v * Math.Cos(angle), 0);
                }).ToList()).ToList();

                Vector3d tangent = _curve.PointAt(Math.Min(length, s + 1e-3)) - _curve.PointAt(Math.Max(0, s - 1e-3));
                var frame = new Plane(_curve.PointAt(Math.Max(0, Math.Min(length, s))) + z * _p.MoveZ, tangent, Vector3d.CrossProduct(z, tangent));
                var toWorld = Transform.PlaneToPlane(Plane.WorldXY, frame);
                foreach (var loop in local)
                {
                    var c = new Curve(loop.Concat(new[] { loop[0] }));
                    c.Transform(toWorld);
                    outCurves.Add(c);
                }
                if (_p.Thickness > 0)
                {
                    var solid = Planar.Extrude(local, 0, _p.Thickness);
                    solid.Transform(toWorld);
                    outBreps.Add(new Brep { Mesh = solid });
                }
            }
            curves = outCurves.ToArray();
            breps = outBreps.ToArray();
            return true;
        }

        /// <summary>The closed outlines of one character, flattened, in model units with y up from the baseline.</summary>
        private static List<List<Point3d>> Outline(string text, FontFamily family, FontStyle style, StringFormat format, double scale)
        {
            var loops = new List<List<Point3d>>();
            using (var path = new GraphicsPath())
            {
                path.AddString(text, family, (int)style, EmSize, PointF.Empty, format);
                if (path.PointCount == 0) return loops;
                path.Flatten(null, 0.25f);
                double ascent = EmSize * family.GetCellAscent(style) / family.GetEmHeight(style);
                var points = path.PathPoints;
                var types = path.PathTypes;
                List<Point3d> loop = null;
                for (int i = 0; i < points.Length; i++)
                {
                    if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start) loops.Add(loop = new List<Point3d>());
                    var p = new Point3d(points[i].X * scale, (ascent - points[i].Y) * scale, 0);
                    if (loop.Count == 0 || (loop[loop.Count - 1] - p).Length > 1e-9) loop.Add(p);
                }
            }
            loops.RemoveAll(l => l.Count < 3);
            foreach (var l in loops) if ((l[0] - l[l.Count - 1]).Length < 1e-9) l.RemoveAt(l.Count - 1);
            return loops;
        }
    }
}
