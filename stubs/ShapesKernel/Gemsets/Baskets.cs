// Stands in for the maker's jewelry geometry kernel (no registry serves it): the basket and the
// advanced basket. Prongs are round rods from under the gem up over its girdle; rails are bands
// around the gem under its girdle; a rail's gems (GemGenerator stones) sit on its outer face in the
// stretches between the prongs.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ShapesKernel.Enums;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public partial class BasketProng
    {
        public double DiameterGirdle { get; set; } = 0.9;
        /// <summary>From the prong's top down to its foot.</summary>
        public double Height { get; set; } = 4;
        public double HeightOverGirdle { get; set; } = 0.8;
        public double CapBump { get; set; }
        public double Rotation { get; set; }
        public double CapClawGemInside { get; set; } = 0.1;
        public double CapClawHeight { get; set; } = 0.3;
        public double CapClawTension { get; set; } = 0.5;
        public int CapClawOnCurve { get; set; } = 50;
        public double VThickness { get; set; }
        public double VLength { get; set; }
        public double Overlap { get; set; }
    }

    public partial class BasketRail
    {
        public double Height { get; set; } = 0.8;
        public double Width { get; set; } = 0.8;
        /// <summary>The upper rail's top under the girdle.</summary>
        public double HeightUnderGirdle { get; set; } = 1;
        /// <summary>The rail's centre line as a percentage of the gem's size.</summary>
        public double DiameterPercentage { get; set; } = 80;
        public double Rotation { get; set; }
        public bool Chamfer { get; set; }
        public double ChamferOffset { get; set; } = 0.1;
        /// <summary>The base rail's shift up from the prongs' feet.</summary>
        public double MoveInZ { get; set; }
        public bool FlushFit { get; set; }
        public double FlushFitOffset { get; set; }
        public double FlushFitAngle { get; set; }
        public double FlushFitBend { get; set; }
        public bool FlushFitRoundFoot { get; set; }
        public CathedralGems Gems { get; set; }
    }

    public partial class Basket
    {
        internal Gem Gem { get; private set; }
        public void SetGem(Gem gem, bool adaptive, bool keepValues) => Gem = gem;
    }

    /// <summary>The gems of a basket rail: the shank gems' settings a rail starts from.</summary>
    public static partial class BasketRailGemsFit
    {
        public static CathedralGems Default() => new CathedralGems { Enable = false, GemSize = 1.2, MinDistance = 0.1, GemShape = "ROUND", Vertical = 0.2, Margin = 0.2, TypeProng = "SHARED" };
    }

    public enum AdvancedBasketProngMode { Round, Custom, Offset, Double, Claw, Triple, V }
    public enum AdvancedBasketRailMode { Round, Custom, Square }
    public enum RailCreationMode { Sweep, Revolve }
    public enum RailProfilePosition { Front, Side }
    public enum RailProfileMirror { None, Mirror }

    public partial class AdvancedBasketProng
    {
        public AdvancedBasketProngMode Mode { get; set; } = AdvancedBasketProngMode.Round;
        /// <summary>Where the prong sits along the girdle, 0-1 of its length from +X.</summary>
        public double Position { get; set; }
        public double Diameter { get; set; } = 1;
        public double BottomDiameter { get; set; } = 0.8;
        public double Height { get; set; } = 3;
        public double GemInside { get; set; } = 0.1;
        public double OverGirdle { get; set; } = 0.8;
        /// <summary>0 = the foot at the gem's centre, 1 = straight under the top.</summary>
        public double BottomRailInside { get; set; } = 0.6;
        public bool BottomToCenter { get; set; } = true;
        public double MiddleGemInside { get; set; }
        public double MiddleBottomInside { get; set; }
        public double Rotation { get; set; }
        public bool StraightProng { get; set; }
        public double Inclination { get; set; }
        public double InclinationZ { get; set; } = 0.5;
        public double Angle { get; set; } = 2;
        public bool Tangent { get; set; }
        public double ExtensionForManufacturing { get; set; }
        public Asset Profile { get; set; }
        public bool BottomUseCustomProfile { get; set; }
        public double OffsetThickness { get; set; }
        public double OffsetLength { get; set; }
        public double OffsetAngle { get; set; } = 90;
        public double OffsetFillet { get; set; }
        public double OffsetBottomThickness { get; set; }
        public double OffsetBottomLength { get; set; }
        public double OffsetBottomAngle { get; set; } = 90;
        public double OffsetBottomFillet { get; set; }
        public double VThickness { get; set; }
        public double VLength { get; set; }
        public double CapClawGemInside { get; set; }
        public double CapClawHeight { get; set; }
        public double CapClawTension { get; set; }
        public int CapClawOnCurve { get; set; }
        public double ClawCapDistance { get; set; }
        public double ClawCapHeight { get; set; }
        public double ClawTipWidth { get; set; }
        public double ClawTipSmoothness { get; set; }
    }

    public partial class AdvancedBasketRail
    {
        public AdvancedBasketRailMode Mode { get; set; } = AdvancedBasketRailMode.Round;
        public double Position { get; set; }
        public double Width { get; set; } = 0.8;
        public double Height { get; set; } = 0.8;
        /// <summary>The rail's top under the girdle.</summary>
        public double UnderGirdle { get; set; } = 1;
        public double Rotation { get; set; }
        public double BendHeight { get; set; }
        public double BendRotation { get; set; }
        /// <summary>The rail's centre line as a percentage of the gem's size.</summary>
        public double GemSizePercentage { get; set; } = 80;
        public double FilletRadius { get; set; }
        public double OffsetY { get; set; }
        public bool Chamfer { get; set; }
        public double ChamferOffset { get; set; }
        public RailCreationMode CreationMode { get; set; } = RailCreationMode.Sweep;
        public RailProfilePosition ProfilePosition { get; set; } = RailProfilePosition.Front;
        public RailProfileMirror ProfileMirror { get; set; } = RailProfileMirror.None;
        public Asset Profile { get; set; }
        public CathedralGems Gems { get; set; }
    }

    public partial class AdvancedBasket
    {
        public Gem Gem { get; set; }
        public AdvancedBasketProng[] Prongs { get; set; } = new AdvancedBasketProng[0];
        public AdvancedBasketRail[] Rails { get; set; } = new AdvancedBasketRail[0];
    }
}

namespace ShapesKernel
{
    /// <summary>The rails and rail gems the two baskets share.</summary>
    internal static class BasketShapes
    {
        /// <summary>A band of the width and height whose centre line is the gem's outline at the percentage, from z0 up, turned and moved along Y.</summary>
        public static Mesh Rail(Gem gem, double percentage, double width, double height, double z0, double rotation, double moveY = 0)
        {
            var kind = GemTemplate.For(gem.Shape).Outline;
            var inner = MeshShapes.Outline(kind, Math.Max(gem.SizeX * percentage / 100 - width, 0.01), Math.Max(gem.SizeY * percentage / 100 - width, 0.01));
            return MeshShapes.Tube(SettingShapes.Turn(inner, rotation, moveY), width, z0, z0 + height);
        }

        /// <summary>The stones on the rail's outer face (centre line at the percentage, face width/2 out, rows at mid height zMid),
        /// filling each stretch between the prongs' angles less the margin; GemSize wide, MinDistance apart, Vertical deep.
        /// The prongs of a SHARED setting stand between the stones, over and under the row.</summary>
        public static List<GemObject> Stones(Gem gem, CathedralGems g, double percentage, double width, double zMid, IList<double> prongAngles, Plane plane, List<Mesh> prongs)
        {
            var stones = new List<GemObject>();
            if (g == null || !g.Enable || g.GemSize <= 0 || prongAngles.Count == 0) return stones;
            var face = MeshShapes.Outline(GemTemplate.For(gem.Shape).Outline, gem.SizeX * percentage / 100 + width, gem.SizeY * percentage / 100 + width);
            var angles = prongAngles.OrderBy(a => a).ToList();
            var shape = string.Equals(g.GemShape?.Trim(), "SQUARE", StringComparison.OrdinalIgnoreCase) ? GemShape.Princess : GemShape.Round;
            for (int i = 0; i < angles.Count; i++)
            {
                double a0 = angles[i], a1 = i + 1 < angles.Count ? angles[i + 1] : angles[0] + 360;
                var arc = Enumerable.Range(0, 33).Select(k => SettingShapes.OnOutline(face, a0 + (a1 - a0) * k / 32, zMid)).ToList();
                var run = new List<double> { 0 };
                for (int k = 1; k < arc.Count; k++) run.Add(run[k - 1] + (arc[k] - arc[k - 1]).Length);
                double free = run[run.Count - 1] - 2 * g.Margin;
                int count = (int)Math.Floor((free + g.MinDistance) / (g.GemSize + g.MinDistance));
                if (count <= 0) continue;
                double used = count * g.GemSize + (count - 1) * g.MinDistance, start = g.Margin + (free - used) / 2;
                for (int s = 0; s < count; s++)
                {
                    double at = start + g.GemSize / 2 + s * (g.GemSize + g.MinDistance);
                    int k = Math.Max(1, run.FindIndex(r => r >= at));
                    var tangent = arc[k] - arc[k - 1]; tangent.Unitize();
                    double f = (at - run[k - 1]) / Math.Max(run[k] - run[k - 1], 1e-9);
                    var p = arc[k - 1] + (arc[k] - arc[k - 1]) * f;
                    var outwards = Vector3d.CrossProduct(tangent, Vector3d.ZAxis);
                    var local = new Plane(p + outwards * -g.Vertical, tangent, Vector3d.ZAxis);
                    var world = local; world.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
                    var stone = new GemGenerator().GetGemObject(shape, GemCompound.Diamond, g.GemSize);
                    stone.Plane = world;
                    stone.GemTransform = Transform.PlaneToPlane(Plane.WorldXY, world);
                    stones.Add(stone);
                    if (string.Equals(g.TypeProng, "SHARED", StringComparison.OrdinalIgnoreCase))
                        foreach (double side in new[] { -1.0, 1.0 })
                        {
                            var between = p + tangent * (side * (g.GemSize + g.MinDistance) / 2);
                            foreach (double up in new[] { -1.0, 1.0 })
                            {
                                var foot = between + new Vector3d(0, 0, up * g.GemSize * 0.45);
                                prongs.Add(SettingShapes.Rod(new[] { foot + outwards * -0.1, foot + outwards * (g.GemSize * 0.3) }, g.GemSize * 0.2, g.GemSize * 0.2, 8));
                            }
                        }
                }
            }
            return stones;
        }

        /// <summary>A rail that carries stones is square and grows to hold them: GemSize high at least, half of it wide.</summary>
        public static void Grow(CathedralGems g, Func<double> height, Action<double> setHeight, Func<double> width, Action<double> setWidth)
        {
            if (g == null || !g.Enable) return;
            if (height() < g.GemSize + 0.2) setHeight(g.GemSize + 0.2);
            if (width() < g.GemSize / 2) setWidth(g.GemSize / 2);
        }
    }
}

namespace ShapesKernel.Objects
{
    public partial class BasketObject
    {
        private readonly Basket _basket;
        private readonly Plane _plane;
        private Brep[] _prongs = new Brep[0], _upper = new Brep[0], _base = new Brep[0], _upperGemProngs = new Brep[0], _baseGemProngs = new Brep[0];
        private GemObject[] _upperGems = new GemObject[0], _baseGems = new GemObject[0];
        public BasketObject(Basket basket, Plane plane) { _basket = basket; _plane = plane; }

        public Brep[] ProngBreps() => _prongs;
        public Brep[] UpperRailBreps() => _upper;
        public Brep[] BaseRailBreps() => _base;
        public Brep[] UpperRailGemProngs() => _upperGemProngs;
        public Brep[] BaseRailGemProngs() => _baseGemProngs;
        public GemObject[] UpperRailGems() => _upperGems;
        public GemObject[] BaseRailGems() => _baseGems;
        public GemObject[] RailGems() => _upperGems.Concat(_baseGems).ToArray();

        /// <summary>Number prong positions around the girdle (Rotation turns them; a pair or a pair and a thinner middle one per
        /// position for Double and Triple), each from its foot Height under its top, through the girdle (DiameterGirdle), to
        /// HeightOverGirdle over it: straight down, or leaning in to 60% of the girdle. The upper rail's top is HeightUnderGirdle
        /// under the girdle; the base rail sits on the feet (MoveInZ up), none with Flush Fit. Rails carrying gems grow to hold
        /// them and turn square. The breps are the prongs, then the rails, then the rail gems' prongs.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref SubD[] subDs, ref string info)
        {
            subDs = new SubD[0];
            var b = _basket;
            if (b?.Gem == null) { info = "No gem set"; breps = new Brep[0]; return false; }
            var gem = b.Gem;
            var p = b.Prong;
            int n = Math.Max(p.Number, 1);
            double top = p.HeightOverGirdle, foot = top - p.Height;
            var seat = SettingShapes.Girdle(gem, 0.1 - p.DiameterGirdle / 2);
            var angles = Enumerable.Range(0, n).Select(i => p.Rotation + 180.0 / n + 360.0 * i / n).ToList();
            var prongs = new List<Mesh>();
            foreach (double angle in angles)
            {
                var offsets = p.ProngType == BasketProngType.Single ? new[] { 0.0 }
                    : p.ProngType == BasketProngType.Double ? new[] { -1.0, 1.0 } : new[] { -1.0, 0.0, 1.0 };
                foreach (double o in offsets)
                {
                    double spread = (p.DiameterGirdle - p.Overlap) / 2 * o;
                    var g = SettingShapes.OnOutline(seat, angle, 0);
                    var side = new Vector3d(-g.Y, g.X, 0); side.Unitize();
                    g = g + side * spread;
                    var t = new Point3d(g.X, g.Y, top);
                    var f = p.StraightProng ? new Point3d(g.X, g.Y, foot) : new Point3d(g.X * 0.6, g.Y * 0.6, foot);
                    double scale = o == 0 && offsets.Length == 3 ? 0.7 : 1;
                    prongs.Add(SettingShapes.Rod(new[] { f, g, t }, new[] { p.DiameterBottom * scale, p.DiameterGirdle * scale, p.DiameterTop * scale }));
                }
            }
            _prongs = SettingShapes.Breps(prongs, _plane);
            var gemProngs = new List<Mesh>();
            var up = b.UpperRail;
            if (up != null && up.Enable)
            {
                BasketShapes.Grow(up.Gems, () => up.Height, h => up.Height = h, () => up.Width, w => up.Width = w);
                double z0 = -up.HeightUnderGirdle - up.Height;
                _upper = SettingShapes.Breps(new[] { BasketShapes.Rail(gem, up.DiameterPercentage, up.Width, up.Height, z0, up.Rotation) }, _plane);
                _upperGems = BasketShapes.Stones(gem, up.Gems, up.DiameterPercentage, up.Width, z0 + up.Height / 2, angles, _plane, gemProngs).ToArray();
                _upperGemProngs = SettingShapes.Breps(gemProngs, _plane);
                Mark(up, _upperGems);
            }
            var bs = b.BaseRail;
            if (bs != null && bs.Enable && !bs.FlushFit)
            {
                gemProngs.Clear();
                BasketShapes.Grow(bs.Gems, () => bs.Height, h => bs.Height = h, () => bs.Width, w => bs.Width = w);
                double z0 = foot + bs.MoveInZ, percentage = bs.DiameterPercentage * (p.StraightProng ? 1 : 0.6);
                _base = SettingShapes.Breps(new[] { BasketShapes.Rail(gem, percentage, bs.Width, bs.Height, z0, bs.Rotation) }, _plane);
                _baseGems = BasketShapes.Stones(gem, bs.Gems, percentage, bs.Width, z0 + bs.Height / 2, angles, _plane, gemProngs).ToArray();
                _baseGemProngs = SettingShapes.Breps(gemProngs, _plane);
                Mark(bs, _baseGems);
            }
            breps = _prongs.Concat(_upper).Concat(_base).Concat(_upperGemProngs).Concat(_baseGemProngs).ToArray();
            return true;
        }

        private static void Mark(BasketRail rail, GemObject[] stones)
        {
            rail.HasGems = stones.Length > 0;
            if (rail.HasGems) rail.Mode = BasketProngMode.Square;
        }
    }

    public partial class AdvancedBasketObject
    {
        private readonly AdvancedBasket _basket;
        private readonly Plane _plane;
        private GemObject[] _railGems = new GemObject[0];
        public AdvancedBasketObject(AdvancedBasket basket, Plane plane) { _basket = basket; _plane = plane; }

        public GemObject[] RailGems() => _railGems;

        /// <summary>Each prong at its Position along the girdle, GemInside into the stone, from OverGirdle over the girdle down
        /// Height to a foot BottomRailInside of the way out from the centre (straight under the top without BottomToCenter);
        /// Double and Triple give a pair (Diameter / Angle apart) and a middle one. Each rail a band UnderGirdle under the girdle,
        /// its centre line GemSizePercentage of the gem, with its gems between the prongs. False when there is nothing to build.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps)
        {
            var m = _basket;
            var gem = m?.Gem;
            if (gem == null) { breps = new Brep[0]; return false; }
            var parts = new List<Mesh>();
            var angles = new List<double>();
            foreach (var p in m.Prongs ?? new AdvancedBasketProng[0])
            {
                var seat = SettingShapes.Girdle(gem, p.GemInside - p.Diameter / 2);
                var g = SettingShapes.AtLength(seat, p.Position, 0);
                angles.Add(Math.Atan2(g.Y, g.X) * 180 / Math.PI);
                var side = new Vector3d(-g.Y, g.X, 0); side.Unitize();
                var offsets = p.Mode == AdvancedBasketProngMode.Double ? new[] { -1.0, 1.0 } : p.Mode == AdvancedBasketProngMode.Triple ? new[] { -1.0, 0.0, 1.0 } : new[] { 0.0 };
                foreach (double o in offsets)
                {
                    var at = g + side * (o * p.Diameter / Math.Max(p.Angle, 0.1));
                    var t = new Point3d(at.X, at.Y, p.OverGirdle + p.ExtensionForManufacturing);
                    double inside = p.BottomToCenter ? Math.Max(0, Math.Min(1, o == 0 && offsets.Length == 3 ? p.MiddleBottomInside : p.BottomRailInside)) : 1;
                    var f = new Point3d(at.X * inside, at.Y * inside, p.OverGirdle - p.Height);
                    var mid = new Point3d((at.X + f.X) / 2, (at.Y + f.Y) / 2, f.Z + (0 - f.Z) * p.InclinationZ);
                    var bow = new Vector3d(mid.X, mid.Y, 0); bow.Unitize();
                    var path = p.StraightProng || p.Inclination == 0 ? new[] { f, t } : new[] { f, mid + bow * (Math.Tan(p.Inclination * Math.PI / 180) * p.Height / 2), t };
                    parts.Add(SettingShapes.Rod(path, p.BottomDiameter, p.Diameter));
                }
            }
            var stones = new List<GemObject>();
            foreach (var r in m.Rails ?? new AdvancedBasketRail[0])
            {
                BasketShapes.Grow(r.Gems, () => r.Height, h => r.Height = h, () => r.Width, w => r.Width = w);
                double z0 = -r.UnderGirdle - r.Height;
                parts.Add(BasketShapes.Rail(gem, r.GemSizePercentage, r.Width, r.Height, z0, r.Rotation, r.OffsetY));
                stones.AddRange(BasketShapes.Stones(gem, r.Gems, r.GemSizePercentage, r.Width, z0 + r.Height / 2, angles, _plane, parts));
            }
            _railGems = stones.ToArray();
            breps = SettingShapes.Breps(parts, _plane);
            return parts.Count > 0;
        }
    }

    /// <summary>basket_prong_, basket_upper_rail_, basket_base_rail_ and the rails' gems under _gems_ with the shank gems' keys.</summary>
    public static partial class BasketBackendSerializer
    {
        private static readonly (string from, string to)[] GemKeys =
        {
            ("vertical", "gem_vertical"), ("inner_height", "inner_depth"), ("type_prong", "setting_mode"), ("enable_scallop_remove_channel", "remove_channel"),
            ("gem_inside", "prong_gem_inside"), ("extension_for_manufacturing", "prong_extension_for_mfg"), ("automatic_prong_diameter", "prong_automatic_diameter"),
            ("automatic_prong_distance", "prong_automatic_distance"), ("enable_drill", "drill_enable"), ("drill_type", "drill_shape"),
        };

        public static Dictionary<string, object> ToDictionary(Basket basket)
        {
            var renames = new List<(string, string)>
            {
                ("basket_prong_cap_claw_gem_inside", "basket_prong_claw_gem_inside"), ("basket_prong_cap_claw_height", "basket_prong_claw_height"),
                ("basket_prong_cap_claw_tension", "basket_prong_claw_tension"), ("basket_prong_cap_claw_on_curve", "basket_prong_claw_on_curve"),
                ("basket_prong_straight_prong", "basket_prong_straight"), ("basket_prong_prong_type", "basket_prong_type"), ("basket_prong_v_length", "basket_prong_v_arm_length"),
            };
            foreach (var rail in new[] { "basket_upper_rail_gems_", "basket_base_rail_gems_" })
                renames.AddRange(GemKeys.Select(k => (rail + k.from, rail + k.to)));
            var record = SettingRecord.Of(new (object, string)[] { (basket, "basket_") }, renames.ToArray());
            foreach (var key in record.Where(kv => kv.Value == null && kv.Key.EndsWith("_gems")).Select(kv => kv.Key).ToList()) record.Remove(key);
            return record;
        }
    }

    /// <summary>The gem, then each prong under advanced_basket_prong_N_ and each rail under advanced_basket_rail_N_.</summary>
    public static partial class AdvancedBasketBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(AdvancedBasket basket)
        {
            var sections = new List<(object, string)> { (basket.Gem, "advanced_basket_gem_") };
            sections.AddRange((basket.Prongs ?? new AdvancedBasketProng[0]).Select((p, i) => ((object)p, $"advanced_basket_prong_{i + 1}_")));
            sections.AddRange((basket.Rails ?? new AdvancedBasketRail[0]).Select((r, i) => ((object)r, $"advanced_basket_rail_{i + 1}_")));
            var record = SettingRecord.Of(sections);
            record["advanced_basket_prong_count"] = basket.Prongs?.Length ?? 0;
            record["advanced_basket_rail_count"] = basket.Rails?.Length ?? 0;
            return record;
        }
    }
}
