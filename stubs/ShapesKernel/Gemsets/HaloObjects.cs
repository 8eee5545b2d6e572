// Stands in for the maker's jewelry geometry kernel (no registry serves it): the halo, hidden halo and
// cluster built around their centre gem. The centre gem's girdle sits on z = 0 of the plane; the small
// stones go round a rail offset from that girdle, as many as fit their size and the minimum gap.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Objects
{
    internal static class AroundGem
    {
        public static Gem Centre(Gem gem) => gem ?? Gem.GetGemProportionByX(GemShape.Round, GemCompound.Diamond, 6);

        public static List<Point3d> Girdle(Gem gem) => MeshShapes.Outline(GemTemplate.For(gem.Shape).Outline, gem.SizeX, gem.SizeY);

        /// <summary>Round stones of the size spread round the ring, their girdle at z; placed with the plane.</summary>
        public static GemObject[] Stones(IList<Point3d> ring, int count, double size, double z, Plane plane)
        {
            var generator = new GemGenerator();
            return SettingShapes.Spread(ring, count).Select(s =>
            {
                var gem = generator.GetGemObject(GemShape.Round, GemCompound.Diamond, size);
                gem.Plane = SettingShapes.Frame(plane, new Point3d(s.Point.X, s.Point.Y, z), s.Tangent);
                gem.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, gem.Plane);
                return gem;
            }).ToArray();
        }

        /// <summary>Prongs at the girdle, evenly round from the start angle (degrees), from bottom to top.</summary>
        public static List<Mesh> Prongs(IList<Point3d> girdle, int number, double diameter, double gemInside, double startDegrees, double bottom, double top) =>
            ProngAxes(girdle, number, diameter, gemInside, startDegrees)
                .Select(p => SettingShapes.Rod(new Point3d(p.X, p.Y, bottom), new Point3d(p.X, p.Y, top), diameter)).ToList();

        /// <summary>Where those prongs stand: GemInside into the girdle, evenly round from the start angle (degrees).</summary>
        public static List<Point3d> ProngAxes(IList<Point3d> girdle, int number, double diameter, double gemInside, double startDegrees)
        {
            var result = new List<Point3d>();
            int n = Math.Abs(number);
            for (int i = 0; i < n; i++)
            {
                double a = Rhino.RhinoMath.ToRadians(startDegrees) + 2 * Math.PI * i / n;
                var p = SettingShapes.Towards(girdle, a);
                var outwards = new Vector3d(p.X, p.Y, 0);
                outwards.Unitize();
                result.Add(p + outwards * (diameter / 2 - gemInside));
            }
            return result;
        }
    }

    public partial class HaloObject
    {
        private readonly Halo _halo;
        private readonly Plane _plane;
        public HaloObject(Halo halo, Plane plane) { _halo = halo; _plane = plane; }

        /// <summary>The centre stone's prongs (the same instances as in the breps).</summary>
        public Brep[] CenterStoneProngs { get; private set; }

        /// <summary>The channel round the girdle (DistanceToGem out, Width wide, Height high, its top PositionZ under the
        /// girdle), the stones along its middle and the centre prongs.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems, ref Brep[] gemBreps)
        {
            var h = _halo;
            if (h.Gems.GemSize <= 0 || h.Channel.Width <= 0) throw new ArgumentException("the gem size and the channel width must be positive");
            var gem = AroundGem.Centre(h.CentreGem);
            var girdle = AroundGem.Girdle(gem);
            double top = -h.Channel.PositionZ;
            var inner = SettingShapes.Offset(girdle, h.Channel.DistanceToGem);
            var channel = SettingShapes.ToBrep(MeshShapes.Tube(inner, h.Channel.Width, top - h.Channel.Height, top), _plane);
            var rail = SettingShapes.Offset(girdle, h.Channel.DistanceToGem + h.Channel.Width / 2);
            int count = SettingShapes.CountAround(rail, h.Gems.GemSize, h.Gems.MinDistance);
            double z = top + h.Gems.Vertical - h.Gems.GemInside;
            gems = AroundGem.Stones(rail, count, h.Gems.GemSize, z, _plane);
            gemBreps = gems.Select(g => new Brep { Mesh = g.GetMesh() }).ToArray();
            double extension = mode == ComputationMode.MANUFACTURING ? h.Prongs.ExtensionForManufacturing : 0;
            CenterStoneProngs = AroundGem.Prongs(girdle, h.Prongs.NumberOfProngs, h.Prongs.Diameter, h.Prongs.GemInside, 45 + h.Prongs.Rotation,
                    top - h.Channel.Height + h.Prongs.MoveInZ, h.Prongs.HeightOverGirdle + h.Prongs.MoveInZ + extension)
                .Select(m => SettingShapes.ToBrep(m, _plane)).ToArray();
            breps = new[] { channel }.Concat(CenterStoneProngs).ToArray();
            return count > 0;
        }
    }

    public partial class HiddenHaloObject
    {
        private readonly HiddenHalo _halo;
        private readonly Plane _plane;
        public HiddenHaloObject(HiddenHalo halo, Plane plane) { _halo = halo; _plane = plane; }

        public Brep[] ChannelBreps { get; private set; }
        public Brep[] ProngBreps { get; private set; }

        /// <summary>The rail under the girdle (CIRCLE, OVAL or SQUARE, PositionZ down), a channel round it (and the second one),
        /// the stones along it (an even count when asked) with a cutter under each, and the centre prongs down to the channel.</summary>
        public bool Compute(ComputationMode mode, out Brep[] breps, out GemObject[] gems, out Brep[] cutters)
        {
            var h = _halo;
            if (h.Gems.GemSize <= 0) throw new ArgumentException("the gem size must be positive");
            var gem = AroundGem.Centre(h.CentreGem);
            string shape = (h.RailShape ?? "CIRCLE").Trim().ToUpperInvariant();
            double x = gem.SizeX, y = gem.SizeY;
            if (shape == "SQUARE") { if (h.SquareXLength > 0) x = h.SquareXLength; if (h.SquareYLength > 0) y = h.SquareYLength; }
            if (shape == "OVAL") { if (h.OvalXLength > 0) x = h.OvalXLength; if (h.OvalYLength > 0) y = h.OvalYLength; }
            if (shape == "CIRCLE") x = y = Math.Max(x, y);
            var outline = MeshShapes.Outline(shape == "SQUARE" ? OutlineKind.Rectangle : OutlineKind.Ellipse, x, y);
            var channels = new List<Brep>();
            foreach (var c in new[] { h.Channel, h.HasSecondChannel() ? h.SecondChannel : null })
            {
                if (c == null) continue;
                var inner = SettingShapes.Offset(outline, c.DistanceToGem - c.Width / 2);
                channels.Add(SettingShapes.ToBrep(MeshShapes.Tube(inner, c.Width, -c.PositionZ - c.Height, -c.PositionZ), _plane));
            }
            var rail = SettingShapes.Offset(outline, h.Channel.DistanceToGem);
            int count = SettingShapes.CountAround(rail, h.Gems.GemSize, h.Gems.MinDistance);
            if (h.Gems.ForceEvenNumber && count % 2 == 1) count--;
            double z = -h.Channel.PositionZ + h.Gems.Vertical;
            var p = h.Prong ?? HiddenHalo.DefaultProng(null);
            // RemoveGemsOnProngs: a stone a centre prong runs through is dropped (its slot stays solid).
            var axes = AroundGem.ProngAxes(AroundGem.Girdle(gem), p.Number, p.DiameterTop, p.GemInside, 45 + p.Rotation);
            var spots = SettingShapes.Spread(rail, count);
            var keep = Enumerable.Range(0, spots.Count).Where(i => !h.Gems.RemoveGemsOnProngs ||
                axes.All(a => new Vector3d(a.X - spots[i].Point.X, a.Y - spots[i].Point.Y, 0).Length >= (p.DiameterTop + h.Gems.GemSize) / 2)).ToList();
            var all = AroundGem.Stones(rail, count, h.Gems.GemSize, z, _plane);
            gems = keep.Select(i => all[i]).ToArray();
            h.Info.GemsNum = gems.Length;
            cutters = keep.Select(i => spots[i].Point).Select(s => SettingShapes.ToBrep(
                SettingShapes.Rod(new Point3d(s.X, s.Y, z - h.Channel.Height - 1), new Point3d(s.X, s.Y, z + 1), h.Gems.GemSize * 0.6), _plane)).ToArray();
            double extension = mode == ComputationMode.MANUFACTURING ? p.ExtensionForManufacturing : 0;
            ProngBreps = AroundGem.Prongs(AroundGem.Girdle(gem), p.Number, p.DiameterTop, p.GemInside, 45 + p.Rotation,
                -h.Channel.PositionZ - h.Channel.Height, p.HeightOverGirdle + extension).Select(m => SettingShapes.ToBrep(m, _plane)).ToArray();
            ChannelBreps = channels.ToArray();
            breps = ChannelBreps.Concat(ProngBreps).ToArray();
            return count > 0;
        }
    }

    public partial class ClusterObject
    {
        private readonly Cluster _cluster;
        private readonly Plane _plane;
        public ClusterObject(Cluster cluster, Plane plane) { _cluster = cluster; _plane = plane; }

        /// <summary>The centre stone's prongs: the internal ones and, when enabled, the centre prong set.</summary>
        public Brep[] CenterStoneProngs { get; private set; }

        /// <summary>The stones round the girdle (DistanceToGem out, ZPosition up), their rails (the upper one and, with Enable2,
        /// the lower one), external prongs between the stones, internal prongs on the girdle and the main gem rail under it.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems)
        {
            var c = _cluster;
            if (c.Gems.GemSize <= 0) throw new ArgumentException("the gem size must be positive");
            var gem = AroundGem.Centre(c.CentreGem);
            var girdle = AroundGem.Girdle(gem);
            var rail = SettingShapes.Offset(girdle, c.Gems.DistanceToGem + c.Gems.GemSize / 2);
            int count = SettingShapes.CountAround(rail, c.Gems.GemSize, c.Gems.MinDistance);
            double z = c.Gems.ZPosition;
            gems = AroundGem.Stones(rail, count, c.Gems.GemSize, z, _plane);
            double depth = c.Gems.GemSize * 0.6;
            var metal = new List<Mesh> { SettingShapes.Pipe(SettingShapes.Lift(rail, z - depth + c.GemsRail.MoveInZ1), c.GemsRail.Diameter1) };
            if (c.GemsRail.Enable2)
                metal.Add(SettingShapes.Pipe(SettingShapes.Lift(rail, z - depth + c.GemsRail.MoveInZ2), c.GemsRail.Diameter2));
            double extension = mode == ComputationMode.MANUFACTURING ? c.Prongs.ExtGemsExtensionForManufacturing : 0;
            var outer = SettingShapes.Offset(girdle, c.Gems.DistanceToGem + c.Gems.GemSize + c.Prongs.ExtDistance);
            metal.AddRange(AroundGem.Prongs(outer, c.Prongs.Number, c.Prongs.ExtDiameter, 0, c.Gems.Rotation,
                z - depth + c.Prongs.ExtMoveInZ, z + c.Prongs.ExtHeightOverGirdle + c.Prongs.ExtMoveInZ + extension));
            if (c.GemBase.Enable)
            {
                var under = SettingShapes.Offset(girdle, -Math.Min(gem.SizeX, gem.SizeY) / 2 * c.GemBase.RailInsideGemPercentage / 100);
                metal.Add(MeshShapes.Tube(under, c.GemBase.Width, -gem.SizeZ / 2 - c.GemBase.Height + c.GemBase.MoveInZ, -gem.SizeZ / 2 + c.GemBase.MoveInZ));
            }
            var centre = AroundGem.Prongs(SettingShapes.Offset(girdle, c.Prongs.IntDistance), c.Prongs.Number, c.Prongs.IntDiameter, 0, 45 + c.Gems.Rotation,
                -c.Prongs.IntHeightUnderGirdle + c.Prongs.IntMoveInZ, c.Prongs.IntHeightOverGirdle + c.Prongs.IntMoveInZ);
            if (c.CenterProngsEnabled && c.CenterProngs != null)
            {
                var p = c.CenterProngs;
                centre.AddRange(AroundGem.Prongs(girdle, p.NumberOfProngs, p.Diameter, p.GemInside, p.Rotation,
                    -gem.SizeZ / 2 + p.MoveInZ, p.HeightOverGirdle + p.MoveInZ));
            }
            CenterStoneProngs = centre.Select(m => SettingShapes.ToBrep(m, _plane)).ToArray();
            breps = metal.Select(m => SettingShapes.ToBrep(m, _plane)).Concat(CenterStoneProngs).ToArray();
            return count > 0;
        }
    }
}
