// Stands in for the maker's jewelry geometry kernel (no registry serves it): the trilogy trellis (prongs
// from three gems down to the ring curve, cross prongs between them, rails under them) and the azure
// (a tapered hole under each gem, the thinnest wall between holes, the holes taken from the solid).
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class TrilogyTrellisObject
    {
        private readonly TrilogyTrellis _trellis;
        private readonly (GemObject Gem, Plane Plane)[] _gems;
        private readonly Curve _curve;

        public TrilogyTrellisObject(TrilogyTrellis trellis, GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane,
            GemObject sideB, Plane sideBPlane, Curve curve)
        {
            _trellis = trellis;
            _gems = new[] { (center, centerPlane), (sideA, sideAPlane), (sideB, sideBPlane) };
            _curve = curve;
        }

        /// <summary>On the centre gem, X from side A towards side B, Z the centre gem's up.</summary>
        public static Plane ComputeConstructionPlane(Plane center, Plane sideA, Plane sideB)
        {
            var x = sideB.Origin - sideA.Origin;
            if (!x.Unitize()) x = center.XAxis;
            return new Plane(center.Origin, x, Vector3d.CrossProduct(center.ZAxis, x));
        }

        /// <summary>Per gem four shank prongs from over the girdle down to the ring curve (opening by OpeningAngle), a cross
        /// prong joining each side gem's girdle to the centre one's, and an upper rail under the centre and the sides.</summary>
        public bool Compute(ComputationMode mode, out Brep[] breps, out string message)
        {
            var t = _trellis;
            var result = new List<Brep>();
            message = null;
            double ext = mode == ComputationMode.MANUFACTURING ? t.ShankProngs.ExtensionForManufacturing : 0;
            for (int g = 0; g < 3; g++)
            {
                var (gem, plane) = _gems[g];
                var girdle = AroundGem.Girdle(gem.Gem);
                foreach (var m in AroundGem.Prongs(girdle, 4, t.ShankProngs.ProngsDiameter, t.ShankProngs.GemInside, 45, 0, t.ShankProngs.OverGirdle + ext))
                    result.Add(SettingShapes.ToBrep(m, plane));
                if (_curve != null)
                    for (int i = 0; i < 4; i++)
                    {
                        var top = SettingShapes.Towards(girdle, Math.PI / 4 + Math.PI / 2 * i);
                        top.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
                        var spread = plane.XAxis * (Math.Sign(Math.Cos(Math.PI / 4 + Math.PI / 2 * i)) * Math.Tan(Rhino.RhinoMath.ToRadians(t.ShankProngs.OpeningAngle)));
                        _curve.ClosestPoint(top + spread, out double at);
                        result.Add(new Brep { Mesh = SettingShapes.Rod(top, _curve.PointAt(at), t.ShankProngs.ProngsDiameter) });
                    }
                bool rail = g == 0 ? t.UpperRail.EnableCenter : t.UpperRail.EnableSides;
                if (rail)
                    result.Add(SettingShapes.ToBrep(SettingShapes.Pipe(SettingShapes.Lift(girdle, -t.UpperRail.HeightUnderGirdle), t.UpperRail.Width), plane));
            }
            for (int s = 1; s < 3; s++)
                result.Add(new Brep { Mesh = SettingShapes.Rod(_gems[0].Plane.Origin + _gems[0].Plane.ZAxis * t.CrossProngs.OverGirdle,
                    _gems[s].Plane.Origin + _gems[s].Plane.ZAxis * t.CrossProngs.SideOverGirdle, t.CrossProngs.ProngsDiameter) });
            if (_curve == null) message = "No ring curve: the shank prongs stop at the gems.";
            breps = result.ToArray();
            return _curve != null;
        }
    }

    public partial class AzureObject
    {
        private readonly Azure _azure;
        private readonly Brep _solid;
        private readonly GemObject[] _gems;
        private List<Brep> _cutters;

        public AzureObject(Azure azure, Brep solid, GemObject[] gems) { _azure = azure; _solid = solid; _gems = gems; }

        public Brep Result { get; private set; }

        /// <summary>Per gem a hole starting Height under its girdle, Depth deep, as wide as the gem less Thickness each side,
        /// opening by Angle on the way down and turned by Rotation.</summary>
        public List<Brep> GenerateCutters()
        {
            var a = _azure;
            _cutters = new List<Brep>();
            foreach (var gem in _gems)
            {
                double sx = gem.Gem.SizeX - 2 * a.Thickness, sy = gem.Gem.SizeY - 2 * a.Thickness;
                if (sx <= 0 || sy <= 0 || a.Depth <= 0) continue;
                var outline = MeshShapes.Outline(GemTemplate.For(gem.Gem.Shape).Outline, sx, sy);
                double grow = 2 * a.Depth * Math.Tan(Rhino.RhinoMath.ToRadians(a.Angle));
                var mesh = MeshShapes.Loft(new IList<Point3d>[]
                {
                    new[] { new Point3d(0, 0, -a.Height - a.Depth) },
                    MeshShapes.Scale(outline, (sx + grow) / sx, (sy + grow) / sy, -a.Height - a.Depth),
                    MeshShapes.Scale(outline, 1, 1, -a.Height), new[] { new Point3d(0, 0, -a.Height) },
                });
                mesh.Transform(Transform.Rotation(Rhino.RhinoMath.ToRadians(a.Rotation), Vector3d.ZAxis, Point3d.Origin));
                _cutters.Add(SettingShapes.ToBrep(mesh, gem.Plane));
            }
            return _cutters;
        }

        /// <summary>The shortest distance between two holes' vertices (-1 with fewer than two holes) and where it is.</summary>
        public double GetMinimumCutterDistance(out Point3d a, out Point3d b)
        {
            a = b = Point3d.Unset;
            double best = -1;
            var cutters = _cutters ?? GenerateCutters();
            for (int i = 0; i < cutters.Count; i++)
                for (int j = i + 1; j < cutters.Count; j++)
                    foreach (var p in cutters[i].Mesh.Vertices.Select(v => new Point3d(v.X, v.Y, v.Z)))
                        foreach (var q in cutters[j].Mesh.Vertices.Select(v => new Point3d(v.X, v.Y, v.Z)))
                        {
                            double d = p.DistanceTo(q);
                            if (best < 0 || d < best) { best = d; a = p; b = q; }
                        }
            return best;
        }

        /// <summary>The solid with the holes: its mesh, and each hole's faces turned inwards appended.</summary>
        public void ComputeBoolean()
        {
            var mesh = _solid.Mesh.DuplicateMesh();
            foreach (var c in _cutters ?? GenerateCutters())
            {
                var hole = c.Mesh.DuplicateMesh();
                hole.Flip(true, true, true);
                mesh.Append(hole);
            }
            Result = new Brep { Mesh = mesh };
        }
    }
}
