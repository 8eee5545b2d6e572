// Stands in for the maker's jewelry geometry kernel (no registry serves it): the sprues built from a
// base point and contacts (single, inner tree and branches, external tree, multiple copies) and the
// frames (curve, external frame). Meshes come from SprueShapes.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    // A rod from the point up Height + InsideRing, Bottom sections at the point, Top sections at the end.
    public partial class SprueSingleObject
    {
        private readonly Mesh _piece;
        private readonly Point3d _point;
        private readonly SprueSingle _model;

        public SprueSingleObject(Mesh piece, Point3d point, SprueSingle model) { _piece = piece; _point = point; _model = model; }

        public bool Compute(out Mesh mesh, out Brep brep)
        {
            mesh = null; brep = null;
            double length = _model.Height + _model.InsideRing;
            if (!_point.IsValid || length <= 0) return false;
            var m = _model;
            mesh = SprueShapes.Rod(_point, SprueShapes.At(_point, 0, 0, length), m.BottomX / 2, m.BottomY / 2, m.TopX / 2, m.TopY / 2);
            brep = Brep.CreateFromMesh(mesh, true);
            return true;
        }
    }

    // A trunk rising Height from the base (Bottom to Top diameter) and, from its top, a branch to each
    // contact (after symmetry) ending at the contact diameter. No base point: under the contacts' centre.
    public partial class SprueBranchingObject
    {
        protected readonly Mesh Base;
        protected readonly Point3d BasePoint;
        protected readonly Point3d[] Contacts;
        protected readonly SprueBranching Model;

        protected SprueBranchingObject(Mesh baseMesh, Point3d basePoint, Point3d[] contacts, SprueBranching model)
        { Base = baseMesh; BasePoint = basePoint; Contacts = contacts ?? new Point3d[0]; Model = model; }

        protected virtual double BranchStartDiameter => Model.BranchTrunkDiameter;

        public bool Compute(out Mesh[] meshes)
        {
            meshes = null;
            if (Contacts.Length == 0) return false;
            var centre = MeshShapes.Centre(Contacts);
            var start = BasePoint.IsValid ? BasePoint
                : Base != null && Base.Vertices.Count > 0 ? new Point3d(Base.Vertices[0].X, Base.Vertices[0].Y, Base.Vertices[0].Z)
                : new Point3d(centre.X, centre.Y, Contacts.Min(p => p.Z) - Model.Height);
            var top = SprueShapes.At(start, 0, 0, Model.Height);
            var list = new List<Mesh>();
            list.Add(Model.Height > 0
                ? SprueShapes.Rod(start, top, Model.BottomDiameter, Model.TopDiameter)
                : SprueShapes.Ball(start, Model.TopDiameter));
            foreach (var c in SprueShapes.Mirror(Contacts, start, Model.Symmetry))
                list.Add(SprueShapes.Rod(top, c, BranchStartDiameter, Model.BranchContactDiameter));
            meshes = list.ToArray();
            return true;
        }
    }

    public partial class SprueInnerTreeObject : SprueBranchingObject
    {
        public SprueInnerTreeObject(Mesh baseMesh, Point3d basePoint, Point3d[] contacts, SprueInnerTree model) : base(baseMesh, basePoint, contacts, model) { }
        protected override double BranchStartDiameter => Model.TopDiameter;
    }

    // Height 0: a hub ball of the centre (top) diameter with the branches leaving it.
    public partial class SprueInnerBranchObject : SprueBranchingObject
    {
        public SprueInnerBranchObject(Mesh baseMesh, Point3d basePoint, Point3d[] contacts, SprueInnerBranches model) : base(baseMesh, basePoint, contacts, model) { }
        protected override double BranchStartDiameter => Model.TopDiameter;
    }

    public partial class SprueExternalTreeObject : SprueBranchingObject
    {
        public SprueExternalTreeObject(Mesh baseMesh, Point3d basePoint, Point3d[] contacts, SprueExternalTree model) : base(baseMesh, basePoint, contacts, model) { }
    }

    // A trunk from pt1 to pt2 and a branch from the trunk, at each contact's parameter (held on the
    // trunk), to the contact. A contact off the pieces' box (grown by the contact diameter) fails.
    public partial class SprueMultipleCopiesObject
    {
        private readonly Mesh _pieces;
        private readonly Point3d _pt1, _pt2;
        private readonly IDictionary<Point3d, double> _contacts;
        private readonly SprueMultipleCopies _model;

        public SprueMultipleCopiesObject(Mesh pieces, Point3d pt1, Point3d pt2, IDictionary<Point3d, double> contactParameters, SprueMultipleCopies model)
        { _pieces = pieces; _pt1 = pt1; _pt2 = pt2; _contacts = contactParameters; _model = model; }

        public bool Compute(out Mesh[] meshes)
        {
            meshes = null;
            var box = _pieces.GetBoundingBox(true);
            double g = _model.BranchContactDiameter;
            if (_contacts.Keys.Any(p => p.X < box.Min.X - g || p.Y < box.Min.Y - g || p.Z < box.Min.Z - g
                                      || p.X > box.Max.X + g || p.Y > box.Max.Y + g || p.Z > box.Max.Z + g)) return false;
            var list = new List<Mesh> { SprueShapes.Rod(_pt1, _pt2, _model.BottomDiameter, _model.TopDiameter) };
            foreach (var kv in _contacts)
            {
                var on = _pt1 + (_pt2 - _pt1) * Math.Max(0, Math.Min(1, kv.Value));
                list.Add(SprueShapes.Rod(on, kv.Key, _model.BranchTrunkDiameter, _model.BranchContactDiameter));
            }
            meshes = list.ToArray();
            return true;
        }
    }

    // A frame (Width x Height section) along the perimeter, connections from the perimeter into the
    // piece (at given parameters or points, else evenly spread; mirrored by the symmetry), and an
    // injection pipe leaving the frame outwards.
    public partial class SprueCurveObject
    {
        private readonly Curve _perimeter;
        private readonly Mesh _piece;
        private readonly SprueCurve _model;
        private readonly IList<double> _parameters;
        private readonly IList<Point3d> _points;

        public SprueCurveObject(Curve perimeter, Mesh piece, SprueCurve model, IList<double> parameters, IList<Point3d> points)
        { _perimeter = perimeter; _piece = piece; _model = model; _parameters = parameters; _points = points; }

        // The piece's box, grown by offset, at its mid height; each smoothing pass cuts the corners.
        public static Curve SilhouetteCurve(Mesh piece, double offset, int smooth, double height)
        {
            var box = piece.GetBoundingBox(true);
            if (!box.IsValid) return null;
            double z = box.Center.Z;
            var pts = new List<Point3d>
            {
                new Point3d(box.Min.X - offset, box.Min.Y - offset, z), new Point3d(box.Max.X + offset, box.Min.Y - offset, z),
                new Point3d(box.Max.X + offset, box.Max.Y + offset, z), new Point3d(box.Min.X - offset, box.Max.Y + offset, z)
            };
            for (int s = 0; s < smooth; s++)
                pts = pts.SelectMany((p, i) =>
                {
                    var q = pts[(i + 1) % pts.Count];
                    return new[] { p + (q - p) * 0.25, p + (q - p) * 0.75 };
                }).ToList();
            pts.Add(pts[0]);
            return new PolylineCurve(pts);
        }

        public bool Compute(out Mesh[] meshes)
        {
            meshes = null;
            if (!(_perimeter is PolylineCurve curve) || curve.PointCount < 2) return false;
            var path = Enumerable.Range(0, curve.PointCount).Select(curve.Point).ToList();
            var centre = _piece.GetBoundingBox(true).Center;
            var list = new List<Mesh>();
            var frame = new Mesh();
            for (int i = 0; i + 1 < path.Count; i++)
                frame.Append(SprueShapes.Rod(path[i], path[i + 1], _model.Width / 2, _model.Height / 2, _model.Width / 2, _model.Height / 2));
            list.Add(frame);

            double length = Enumerable.Range(0, path.Count - 1).Sum(i => (path[i + 1] - path[i]).Length);
            Point3d AtLength(double t) => SprueShapes.Along(path, Math.Max(0, Math.Min(1, t)) * length, 2, centre).Last().At;
            var starts = _points?.ToList()
                ?? (_parameters ?? Enumerable.Range(0, Math.Max(0, _model.ConnectionCount)).Select(i => (double)i / _model.ConnectionCount).ToList()).Select(AtLength).ToList();
            foreach (var s in SprueShapes.Mirror(starts, centre, _model.Symmetry))
            {
                var into = centre - s;
                into.Unitize();
                var end = ClosestOnBox(s) + into * _model.ConnectionInside;
                list.Add(SprueShapes.Rod(s, end, _model.ConnectionObjectDiameter, _model.ConnectionObjectDiameter));
            }

            var at = AtLength(_model.InjectionPosition);
            var outward = at - centre;
            double r = _model.InjectionRotation * Math.PI / 180;
            outward = new Vector3d(outward.X * Math.Cos(r) - outward.Y * Math.Sin(r), outward.X * Math.Sin(r) + outward.Y * Math.Cos(r), 0);
            if (!outward.Unitize()) outward = Vector3d.XAxis;
            list.Add(SprueShapes.Rod(at - outward * _model.InjectionInside, at + outward * _model.InjectionLength,
                _model.InjectionExternalDiameter, _model.InjectionExternalDiameter));
            meshes = list.ToArray();
            return true;
        }

        private Point3d ClosestOnBox(Point3d p)
        {
            var b = _piece.GetBoundingBox(true);
            return new Point3d(Math.Max(b.Min.X, Math.Min(b.Max.X, p.X)), Math.Max(b.Min.Y, Math.Min(b.Max.Y, p.Y)), Math.Max(b.Min.Z, Math.Min(b.Max.Z, p.Z)));
        }
    }

    // A rounded rectangle around the box (grown by Margin) at its mid height + MoveZ; the long side
    // runs along X or Y, whichever is longer. ConnectorCount connectors on each long side, spaced by
    // ConnectorSeparation about the middle (shifted by the side offsets), pointing inwards; one more
    // at each end when EndConnectors.
    public partial class SprueExternalFrameObject
    {
        private readonly BoundingBox _box;
        private readonly SprueExternalFrame _model;

        public SprueExternalFrameObject(BoundingBox box, SprueExternalFrame model) { _box = box; _model = model; }

        public Curve PerimeterCurve { get; private set; }

        public bool Compute(out Mesh[] meshes)
        {
            meshes = null;
            if (!_box.IsValid) return false;
            var m = _model;
            bool alongX = _box.Diagonal.X >= _box.Diagonal.Y;
            // Work in (long, short) coordinates, then map back to X/Y.
            var c = _box.Center;
            double z = c.Z + m.MoveZ;
            double hl = (alongX ? _box.Diagonal.X : _box.Diagonal.Y) / 2 + m.Margin, hs = (alongX ? _box.Diagonal.Y : _box.Diagonal.X) / 2 + m.Margin;
            Point3d P(double l, double s) => alongX ? new Point3d(c.X + l, c.Y + s, z) : new Point3d(c.X + s, c.Y + l, z);
            double r = Math.Max(0, Math.Min(m.CornerRadius, Math.Min(hl, hs)));
            var pts = new List<Point3d>();
            var corners = new[] { (hl, hs, 0.0), (-hl, hs, 90.0), (-hl, -hs, 180.0), (hl, -hs, 270.0) };
            foreach (var (l, s, a0) in corners)
                for (int k = 0; k <= 4; k++)
                {
                    double a = (a0 + 22.5 * k) * Math.PI / 180;
                    pts.Add(P(l - Math.Sign(l) * r + r * Math.Cos(a), s - Math.Sign(s) * r + r * Math.Sin(a)));
                }
            pts.Add(pts[0]);
            PerimeterCurve = new PolylineCurve(pts);

            var list = new List<Mesh> { SprueShapes.Wire(pts, m.FrameDiameter) };
            for (int side = 0; side < 2; side++)
            {
                double s = side == 0 ? hs : -hs, shift = side == 0 ? m.SideOffsetA : m.SideOffsetB;
                for (int i = 0; i < m.ConnectorCount; i++)
                {
                    double l = (i - (m.ConnectorCount - 1) / 2.0) * m.ConnectorSeparation + shift;
                    list.Add(SprueShapes.Rod(P(l, s), P(l, s - Math.Sign(s) * m.ConnectorLength), m.ConnectorDiameter, m.ConnectorDiameter));
                }
            }
            if (m.EndConnectors)
            {
                list.Add(SprueShapes.Rod(P(hl, m.EndOffsetA), P(hl - m.EndConnectorLength, m.EndOffsetA), m.ConnectorDiameter, m.ConnectorDiameter));
                list.Add(SprueShapes.Rod(P(-hl, m.EndOffsetB), P(-hl + m.EndConnectorLength, m.EndOffsetB), m.ConnectorDiameter, m.ConnectorDiameter));
            }
            meshes = list.ToArray();
            return true;
        }
    }
}
