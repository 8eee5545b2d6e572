// Stands in for the maker's jewelry geometry kernel (no registry serves it): the single-stone settings
// built from their models around the gem (girdle on z = 0 of the gem's plane) with the shared shapes:
// bezel walls, prongs as round rods, rails as bands, side stones from GemGenerator.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    public partial class BezelObject
    {
        private readonly Bezel _bezel;
        private readonly Plane _plane;
        public BezelObject(Bezel bezel, Plane plane) { _bezel = bezel; _plane = plane; }

        /// <summary>The wall around the gem; the other breps stay empty.</summary>
        public bool Compute(ComputationMode mode, ref Brep brep, ref Brep[] otherBreps, ref string warning)
        {
            otherBreps = new Brep[0];
            if (_bezel?.Gem == null) { warning = "No gem set"; return false; }
            brep = SettingShapes.Join(new[] { SettingShapes.Wall(_bezel.Gem, _bezel.Parameters) }, _plane);
            return true;
        }
    }

    public partial class AdvancedBezelObject
    {
        private readonly AdvancedBezel _bezel;
        private readonly Plane _plane;
        public AdvancedBezelObject(AdvancedBezel bezel, Plane plane) { _bezel = bezel; _plane = plane; }

        public bool Compute(ComputationMode mode, out Brep brep, out Brep[] parts, out string error)
        {
            brep = null; parts = null; error = null;
            if (_bezel?.Gem == null) { error = "No gem set"; return false; }
            brep = SettingShapes.Join(new[] { SettingShapes.Wall(_bezel.Gem, _bezel.Parameters) }, _plane);
            parts = new[] { brep };
            return true;
        }
    }

    public partial class PegheadObject
    {
        private readonly Peghead _peghead;
        private readonly Plane _plane;
        public PegheadObject(Peghead peghead, Plane plane) { _peghead = peghead; _plane = plane; }

        public Peghead GetParameters() => _peghead;

        /// <summary>NumberOfProngs prongs from OverGirdleHeight over the girdle down Height, narrowing from Width to
        /// ThicknessBottom and leaning in to half the girdle; a base ring Thickness high under them; a gallery rail when asked.</summary>
        public bool Compute(ComputationMode mode, out Brep brep, out string message)
        {
            brep = null; message = null;
            var p = _peghead?.Parameters;
            if (_peghead?.Gem == null || p == null) { message = "No gem set"; return false; }
            if (p.NumberOfProngs < 2 || p.Height <= 0) { message = "A peghead needs 2 prongs or more and a height"; return false; }
            var gem = _peghead.Gem;
            double top = p.OverGirdleHeight, bottom = top - p.Height;
            var seat = SettingShapes.Girdle(gem, p.GemInside - p.Width / 2);
            var parts = new List<Mesh>();
            for (int i = 0; i < p.NumberOfProngs; i++)
            {
                var t = SettingShapes.OnOutline(seat, p.ProngRotation + 180.0 / p.NumberOfProngs + 360.0 * i / p.NumberOfProngs, top);
                parts.Add(SettingShapes.Rod(new[] { t, new Point3d(t.X / 2, t.Y / 2, bottom) }, p.Width, p.ThicknessBottom));
            }
            parts.Add(MeshShapes.Tube(MeshShapes.Scale(seat, 0.5, 0.5, 0), p.ThicknessBottom, bottom - p.Thickness, bottom));
            if (p.GalleryRail)
            {
                double f = 1 - 0.5 * Math.Max(0, Math.Min(1, p.GalleryPosition)), z = top - p.Height * Math.Max(0, Math.Min(1, p.GalleryPosition));
                parts.Add(MeshShapes.Tube(MeshShapes.Scale(seat, f, f, 0), p.GalleryWidth, z - p.GalleryHeight / 2, z + p.GalleryHeight / 2));
            }
            brep = SettingShapes.Join(parts, _plane);
            return true;
        }
    }

    public partial class MartiniObject
    {
        private readonly Martini _martini;
        private readonly Plane _plane;
        private GemObject[] _gems = new GemObject[0];
        public MartiniObject(Martini martini, Plane plane) { _martini = martini; _plane = plane; }

        /// <summary>The side stones of the side bezels (empty without them).</summary>
        public GemObject[] Gems() => _gems;

        /// <summary>Four prongs rising in a cone from BirthSeparation apart under the gem to HeightOverGirdle over its girdle,
        /// an upper rail band under the girdle, and two side bezels with their stones beside the gem along X.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref string message)
        {
            var m = _martini;
            if (m?.Gem == null) { message = "No gem set"; return false; }
            var gem = m.Gem;
            var parts = new List<Mesh>();
            var pr = m.Prong;
            double top = pr.HeightOverGirdle, bottom = top - pr.Height;
            var seat = SettingShapes.Girdle(gem, pr.GemInside - pr.DiameterTop / 2);
            for (int i = 0; i < 4; i++)
            {
                var t = SettingShapes.OnOutline(seat, 45 + pr.Rotation + 90 * i, top);
                var radial = new Vector3d(t.X, t.Y, 0); radial.Unitize();
                var b = Point3d.Origin + radial * (pr.BirthSeparation / 2) + new Vector3d(0, 0, bottom);
                double z = pr.GirdleZ != 0 ? pr.GirdleZ : (top + bottom) / 2, f = (z - bottom) / (top - bottom);
                var mid = new Point3d(b.X + (t.X - b.X) * f, b.Y + (t.Y - b.Y) * f, z) + radial * -pr.GirdleInside;
                parts.Add(SettingShapes.Rod(new[] { b, mid, t }, pr.DiameterBottom, pr.DiameterTop));
            }
            var rail = m.UpperRail;
            if (rail != null && rail.Enable)
            {
                double pct = rail.DiameterPercentage / 100, sy = m.UpperRailExternalY > 0 ? m.UpperRailExternalY - 2 * rail.Width : gem.SizeY * pct;
                var outline = MeshShapes.Outline(GemTemplate.For(gem.Shape).Outline, gem.SizeX * pct, Math.Max(sy, 0.01));
                parts.Add(MeshShapes.Tube(SettingShapes.Turn(outline, rail.Rotation, m.UpperRailOffsetY), rail.Width, -rail.HeightUnderGirdle - rail.Height, -rail.HeightUnderGirdle));
            }
            breps = SettingShapes.Breps(parts, _plane);
            var side = m.SideBezel;
            if (side != null && side.Enable && side.GemSize > 0)
            {
                var sideBreps = new List<Brep>();
                var gems = new List<GemObject>();
                foreach (int s in new[] { -1, 1 })
                {
                    var stone = new GemGenerator().GetGemObject(side.GemShape, GemCompound.Diamond, side.GemSize);
                    var plane = _plane;
                    plane.Translate(_plane.XAxis * (s * (gem.SizeX / 2 + side.Distance + side.Width + stone.Gem.SizeX / 2)) + _plane.ZAxis * side.MoveInZ);
                    stone.Plane = plane;
                    stone.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, plane);
                    gems.Add(stone);
                    var wall = MeshShapes.Tube(SettingShapes.Girdle(stone.Gem, 0.05), side.Width, -(stone.Gem.SizeZ - SettingShapes.Crown(stone.Gem)), side.OverGirdle);
                    sideBreps.Add(SettingShapes.Join(new[] { wall }, plane));
                }
                _gems = gems.ToArray();
                breps = breps.Concat(sideBreps).ToArray();
            }
            return true;
        }
    }

    public partial class TulipObject
    {
        private readonly Tulip _tulip;
        private readonly Plane _plane;
        public TulipObject(Tulip tulip, Plane plane) { _tulip = tulip; _plane = plane; }

        /// <summary>The ornaments made by the last Compute.</summary>
        public SubD[] OrnamentSubDs { get; private set; } = new SubD[0];

        /// <summary>Number petals (4, or 6 from 5 up) as pipes from under the gem, bulging out by DepthBulge at BulgePosition,
        /// up to the girdle's edge; a claw tip bends TipCap in over the stone. Union ornaments arch between neighbouring petals,
        /// leaf ornaments are loops in the gaps (Placement picks the gaps on X, on Y or both).</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref SubD[] subDs, ref string error)
        {
            breps = new Brep[0];
            var t = _tulip;
            if (t?.Gem == null) { error = "No gem set"; return false; }
            var pr = t.Prong;
            int n = pr.Number < 5 ? 4 : 6;
            double top = SettingShapes.Crown(t.Gem) / 2 + pr.MoveInZ, bottom = top - pr.Height;
            double dTop = pr.PipeDiameterTop > 0 ? pr.PipeDiameterTop : pr.PipeDiameter;
            var seat = SettingShapes.Girdle(t.Gem, pr.GemInside - dTop / 2);
            Point3d At(double angle, double f, double outwards)
            {
                var tip = SettingShapes.OnOutline(seat, angle, 0);
                double scale = 0.3 + 0.7 * f, len = Math.Sqrt(tip.X * tip.X + tip.Y * tip.Y) * scale + outwards;
                double a = angle * Math.PI / 180;
                return new Point3d(Math.Cos(a) * len, Math.Sin(a) * len, bottom + (top - bottom) * f);
            }
            var petals = new List<SubD>();
            for (int i = 0; i < n; i++)
            {
                double angle = 180.0 / n + 360.0 * i / n;
                var path = new List<Point3d> { At(angle, 0, 0), At(angle, pr.BulgePosition, pr.DepthBulge - pr.BulgeInside), At(angle, 1, 0) };
                if (pr.Mode == TulipProngMode.Claw) path.Add(At(angle, 1, -pr.TipCap - pr.CapDistanceToCenter) + new Vector3d(0, 0, pr.CapHeight + dTop / 2));
                petals.Add(new SubD { Mesh = SettingShapes.Rod(path, pr.PipeDiameter, pr.Mode == TulipProngMode.Claw ? Math.Min(dTop, pr.TipWidth + dTop / 2) : dTop) });
            }
            var o = t.Ornament;
            var ornaments = new List<Mesh>();
            if (o != null && o.Type != TulipOrnamentType.None)
            {
                for (int i = 0; i < n; i++)
                {
                    double a0 = 180.0 / n + 360.0 * i / n, a1 = a0 + 360.0 / n, mid = (a0 + a1) / 2, rad = mid * Math.PI / 180;
                    bool onX = Math.Abs(Math.Cos(rad)) >= Math.Abs(Math.Sin(rad));
                    if (o.Placement == TulipOrnamentPlacement.OnXAxis && !onX || o.Placement == TulipOrnamentPlacement.OnYAxis && onX) continue;
                    if (o.Type == TulipOrnamentType.Union)
                    {
                        double f = Math.Max(0, Math.Min(1, o.AttachParam));
                        var arch = At(mid, f, -o.TipInside) + new Vector3d(0, 0, o.ArchHeight + o.MoveInZ);
                        ornaments.Add(SettingShapes.Rod(new[] { At(a0, f, 0) + new Vector3d(0, 0, o.MoveInZ), arch, At(a1, f, 0) + new Vector3d(0, 0, o.MoveInZ) }, o.Diameter, o.Diameter));
                    }
                    else
                    {
                        var leaf = o.LeafPerAxis && !onX ? o.LeafY : new TulipLeaf
                        {
                            Length = o.Length, TopBottomWidth = o.TopBottomWidth, Opening = o.Opening, TopGemInside = o.TopGemInside, MiddleInside = o.MiddleInside,
                            BottomGemInside = o.BottomGemInside, CurvaturePosition = o.CurvaturePosition, MoveInZ = o.MoveInZ, TopZ = o.TopZ, BottomZ = o.BottomZ,
                        };
                        ornaments.Add(Leaf(seat, mid, (top + bottom) / 2, leaf, o.Diameter));
                    }
                }
            }
            OrnamentSubDs = ornaments.Select(m => new SubD { Mesh = MeshShapes.Place(m, _plane) }).ToArray();
            foreach (var petal in petals) MeshShapes.Place(petal, _plane);
            subDs = petals.ToArray();
            return true;
        }

        /// <summary>A loop in the gap at the angle: Length high around the height z, Opening wide at CurvaturePosition,
        /// TopBottomWidth wide at its ends, the depths measured in from the girdle's edge.</summary>
        private static Mesh Leaf(IList<Point3d> seat, double angle, double z, TulipLeaf l, double diameter)
        {
            double a = angle * Math.PI / 180;
            var radial = new Vector3d(Math.Cos(a), Math.Sin(a), 0);
            var side = new Vector3d(-radial.Y, radial.X, 0);
            double r = new Vector3d(SettingShapes.OnOutline(seat, angle, 0).X, SettingShapes.OnOutline(seat, angle, 0).Y, 0).Length;
            double zb = z - l.Length / 2 + l.BottomZ + l.MoveInZ, zt = z + l.Length / 2 + l.TopZ + l.MoveInZ, zm = zb + (zt - zb) * l.CurvaturePosition;
            Point3d P(double inside, double lateral, double h) => Point3d.Origin + radial * (r - inside) + side * lateral + new Vector3d(0, 0, h);
            return SettingShapes.Rod(new[]
            {
                P(l.BottomGemInside, 0, zb), P(l.BottomGemInside, l.TopBottomWidth / 2, zb), P(l.MiddleInside, l.Opening / 2, zm), P(l.TopGemInside, l.TopBottomWidth / 2, zt),
                P(l.TopGemInside, -l.TopBottomWidth / 2, zt), P(l.MiddleInside, -l.Opening / 2, zm), P(l.BottomGemInside, -l.TopBottomWidth / 2, zb), P(l.BottomGemInside, 0, zb),
            }, diameter, diameter);
        }
    }

    public partial class TrellisGemsetObject
    {
        private readonly TrellisGemset _trellis;
        private readonly GemObject _gem;
        private readonly Curve _ring;
        private readonly Plane _plane;
        public TrellisGemsetObject(TrellisGemset trellis, GemObject gem, Curve ringCurve, Plane plane, object options)
        {
            _trellis = trellis; _gem = gem; _ring = ringCurve; _plane = plane;
        }

        /// <summary>The upper rail made by the last Compute (empty without one).</summary>
        public Brep[] UpperRailBreps { get; private set; } = new Brep[0];

        /// <summary>The rail's outer size, when not set yet: the gem's plus the rail's width on each side.</summary>
        public static void SeedUpperRailFromGem(TrellisGemset trellis, GemObject gem)
        {
            var rail = trellis?.UpperRail;
            if (rail == null || gem?.Gem == null) return;
            if (rail.ExternalX <= 0) rail.ExternalX = gem.Gem.SizeX + 2 * rail.Width;
            if (rail.ExternalY <= 0) rail.ExternalY = gem.Gem.SizeY + 2 * rail.Width;
        }

        /// <summary>Four prongs from the gem's corners (OverGirdle over the girdle) crossing at CrossHeight under it down to
        /// the ring curve on the other side, OpeningAngle apart, their feet RingSeparationY apart along the finger;
        /// Rotate90 turns the gem a quarter on the ring. The upper rail is a band HeightUnderGirdle under the girdle.</summary>
        public bool Compute(ComputationMode mode, out Brep[] prongs, out string error)
        {
            prongs = new Brep[0]; error = null;
            var m = _trellis;
            var gem = _gem?.Gem;
            if (m == null || gem == null) { error = "No gem set"; return false; }
            var p = m.Prongs;
            var ring = (Curve)_ring?.Duplicate();
            ring?.Transform(Transform.PlaneToPlane(_plane, Plane.WorldXY));
            var seat = SettingShapes.Girdle(gem, p.GemInside - p.ProngsDiameterTop / 2, m.Rotate90);
            double reach = m.CurveVerticalSeparation * Math.Tan(p.OpeningAngle * Math.PI / 180);
            var parts = new List<Mesh>();
            for (int i = 0; i < 4; i++)
            {
                var t = SettingShapes.OnOutline(seat, 45 + 90 * i, p.OverGirdle);
                double side = Math.Sign(t.Y);
                var foot = new Point3d(-Math.Sign(t.X) * reach, 0, -m.CurveVerticalSeparation);
                if (ring != null && ring.ClosestPoint(foot, out double at)) foot = ring.PointAt(at);
                foot = foot + new Vector3d(0, side * p.RingSeparationY / 2, 0);
                double f = (p.OverGirdle + p.CrossHeight) / (p.OverGirdle - foot.Z);
                var cross = new Point3d(t.X + (foot.X - t.X) * f, t.Y + (foot.Y - t.Y) * f - side * p.BendInside, -p.CrossHeight);
                parts.Add(SettingShapes.Rod(new[] { t, cross, foot }, p.ProngsDiameterTop, p.ProngsDiameter));
            }
            prongs = SettingShapes.Breps(parts, _plane);
            var rail = m.UpperRail;
            if (rail != null && rail.Enable)
            {
                double ex = rail.ExternalX, ey = rail.ExternalY > 0 ? rail.ExternalY : rail.ExternalX;
                var outline = MeshShapes.Outline(GemTemplate.For(gem.Shape).Outline, Math.Max(ex - 2 * rail.Width, 0.01), Math.Max(ey - 2 * rail.Width, 0.01));
                UpperRailBreps = SettingShapes.Breps(new[] { MeshShapes.Tube(SettingShapes.Turn(outline, rail.Rotation, rail.OffsetY), rail.Width, -rail.HeightUnderGirdle - rail.Height, -rail.HeightUnderGirdle) }, _plane);
            }
            return true;
        }
    }
}
