// Stands in for the maker's jewelry geometry kernel (no registry serves it): the trilogy settings built
// on the three gems of a three stones set (bezels, east west baskets, halos, one chosen setting each).
// Each gem gets the single-stone setting of its model on its own plane: the centre gem the centre model,
// the two side gems the sides' (the centre's again without side edition).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Gems;
using ShapesKernel.Models;

namespace ShapesKernel.Models
{
    public partial class TrilogyBezelSet
    {
        public TrilogyBezelSet() { }
        public TrilogyBezelSet(Asset profile, Asset cutterProfile, Asset airgapProfile)
        {
            Center = new Bezel(profile, cutterProfile, airgapProfile);
            Sides = new Bezel(profile, cutterProfile, airgapProfile);
        }

        public Bezel Center { get; set; } = new Bezel();
        public Bezel Sides { get; set; } = new Bezel();
        public bool SideEdition { get; set; }
        public bool CutByRingSize { get; set; }
        public bool CutByRingSizeSides { get; set; }
        [JsonIgnore] public Bezel EffectiveSides => SideEdition ? Sides : Center;
        [JsonIgnore] public bool EffectiveCutByRingSides => SideEdition ? CutByRingSizeSides : CutByRingSize;
    }

    public partial class TrilogyEastWest
    {
        public AdvancedBasket Center { get; set; } = DefaultBasket();
        public AdvancedBasket Sides { get; set; } = DefaultBasket();
        public bool SideEdition { get; set; }
        [JsonIgnore] public AdvancedBasket EffectiveSides => SideEdition ? Sides : Center;

        /// <summary>Four prongs on the diagonals and one rail.</summary>
        public static AdvancedBasket DefaultBasket() => new AdvancedBasket
        {
            Prongs = Enumerable.Range(0, 4).Select(i => new AdvancedBasketProng { Position = 0.125 + 0.25 * i }).ToArray(),
            Rails = new[] { new AdvancedBasketRail() },
        };
    }

    public partial class TrilogyHalo
    {
        public TrilogyHalo() { }
        public TrilogyHalo(Asset channelProfile, Asset prongProfile)
        {
            Center = new Halo(channelProfile, prongProfile);
            Sides = new Halo(channelProfile, prongProfile);
        }

        public Halo Center { get; set; } = new Halo();
        public Halo Sides { get; set; } = new Halo();
        public bool SideEdition { get; set; }
        [JsonIgnore] public Halo EffectiveSides => SideEdition ? Sides : Center;
    }

    public enum TrilogyIndividualSetting { Tulip, Martini, AdvancedBasket }

    /// <summary>The setting of the centre or of the sides, with the model of each choice.</summary>
    public partial class TrilogyIndividualSlot
    {
        public TrilogyIndividualSetting Setting { get; set; }
        public double RotationZ { get; set; }
        public Tulip Tulip { get; set; } = new Tulip();
        public Martini Martini { get; set; } = new Martini();
        public AdvancedBasket AdvancedBasket { get; set; } = TrilogyEastWest.DefaultBasket();
    }

    public partial class TrilogyIndividual
    {
        public TrilogyIndividual() { }
        public TrilogyIndividual(Asset railProfile)
        {
            foreach (var slot in new[] { Center, Sides })
            {
                slot.Martini.UpperRail.Profile = railProfile ?? new Asset();
                foreach (var rail in slot.AdvancedBasket.Rails) rail.Profile = railProfile;
            }
        }

        public TrilogyIndividualSlot Center { get; set; } = new TrilogyIndividualSlot { Setting = TrilogyIndividualSetting.Tulip, RotationZ = 45 };
        public TrilogyIndividualSlot Sides { get; set; } = new TrilogyIndividualSlot { Setting = TrilogyIndividualSetting.AdvancedBasket };
        public bool ScaleSettingToGem { get; set; }
    }
}

namespace ShapesKernel.Objects
{
    /// <summary>The three gems of a trilogy with their planes; index 0 is the centre.</summary>
    internal static class TrilogyGems
    {
        public static (GemObject Gem, Plane Plane)[] Of(GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane, GemObject sideB, Plane sideBPlane) =>
            new[] { (center, centerPlane), (sideA, sideAPlane), (sideB, sideBPlane) };

        /// <summary>The plane turned about its own Z by the angle (degrees).</summary>
        public static Plane Turned(Plane plane, double degrees)
        {
            plane.Rotate(Rhino.RhinoMath.ToRadians(degrees), plane.ZAxis, plane.Origin);
            return plane;
        }

        /// <summary>A round cutter as wide as the gem, from its depth under the girdle to half that over it.</summary>
        public static Brep Cutter(Gem gem, Plane plane) =>
            new Brep { Mesh = SettingShapes.Rod(plane.Origin - plane.ZAxis * gem.SizeZ, plane.Origin + plane.ZAxis * (gem.SizeZ / 2), gem.SizeX) };
    }

    public partial class TrilogyBezelSetObject
    {
        private readonly TrilogyBezelSet _set;
        private readonly (GemObject Gem, Plane Plane)[] _gems;
        public TrilogyBezelSetObject(TrilogyBezelSet set, GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane, GemObject sideB, Plane sideBPlane)
        {
            _set = set;
            _gems = TrilogyGems.Of(center, centerPlane, sideA, sideAPlane, sideB, sideBPlane);
        }

        /// <summary>A bezel wall round each gem (the centre's model, the sides' on the side gems); the gems as given.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems, ref string error)
        {
            var result = new List<Brep>();
            for (int i = 0; i < 3; i++)
            {
                var bezel = i == 0 ? _set.Center : _set.EffectiveSides;
                bezel.SetGem(_gems[i].Gem.Gem, false, true);
                Brep brep = null;
                Brep[] others = null;
                if (!new BezelObject(bezel, _gems[i].Plane).Compute(mode, ref brep, ref others, ref error)) return false;
                result.Add(brep);
                result.AddRange(others);
            }
            breps = result.ToArray();
            gems = _gems.Select(g => g.Gem).ToArray();
            return true;
        }
    }

    public partial class TrilogyEastWestObject
    {
        private readonly TrilogyEastWest _set;
        private readonly (GemObject Gem, Plane Plane)[] _gems;
        public TrilogyEastWestObject(TrilogyEastWest set, GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane, GemObject sideB, Plane sideBPlane)
        {
            _set = set;
            _gems = TrilogyGems.Of(center, centerPlane, sideA, sideAPlane, sideB, sideBPlane);
        }

        /// <summary>An advanced basket under each gem; the gems, then the stones of the rails.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems, ref string error)
        {
            var result = new List<Brep>();
            var stones = _gems.Select(g => g.Gem).ToList();
            for (int i = 0; i < 3; i++)
            {
                var basket = i == 0 ? _set.Center : _set.EffectiveSides;
                basket.Gem = _gems[i].Gem.Gem;
                var obj = new AdvancedBasketObject(basket, _gems[i].Plane);
                Brep[] part = null;
                if (!obj.Compute(mode, ref part)) { error = "A basket has no prongs or rails"; return false; }
                result.AddRange(part);
                stones.AddRange(obj.RailGems());
            }
            breps = result.ToArray();
            gems = stones.ToArray();
            return true;
        }
    }

    public partial class TrilogyHaloObject
    {
        private readonly TrilogyHalo _set;
        private readonly (GemObject Gem, Plane Plane)[] _gems;
        public TrilogyHaloObject(TrilogyHalo set, GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane, GemObject sideB, Plane sideBPlane)
        {
            _set = set;
            _gems = TrilogyGems.Of(center, centerPlane, sideA, sideAPlane, sideB, sideBPlane);
        }

        /// <summary>A halo round each gem. The side halos move SideSeparation away from the centre gem and SideDistanceAbove
        /// up, tilted by SideRotationY about their plane's Y. A cutter goes under each halo stone.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref GemObject[] gems, ref Brep[] cutters)
        {
            var result = new List<Brep>();
            var stones = new List<GemObject>();
            bool ok = true;
            for (int i = 0; i < 3; i++)
            {
                var halo = i == 0 ? _set.Center : _set.EffectiveSides;
                var plane = _gems[i].Plane;
                if (i > 0)
                {
                    var away = plane.Origin - _gems[0].Plane.Origin;
                    away.Unitize();
                    plane.Translate(away * _set.SideSeparation + plane.ZAxis * _set.SideDistanceAbove);
                    plane.Rotate(Rhino.RhinoMath.ToRadians(_set.SideRotationY), plane.YAxis, plane.Origin);
                }
                halo.SetGem(_gems[i].Gem.Gem);
                Brep[] part = null, gemBreps = null;
                GemObject[] haloGems = null;
                ok &= new HaloObject(halo, plane).Compute(mode, ref part, ref haloGems, ref gemBreps);
                result.AddRange(part);
                stones.AddRange(haloGems);
            }
            breps = result.ToArray();
            gems = stones.ToArray();
            cutters = stones.Select(s => TrilogyGems.Cutter(s.Gem, s.Plane)).ToArray();
            return ok;
        }
    }

    public partial class TrilogyIndividualObject
    {
        private readonly TrilogyIndividual _set;
        private readonly (GemObject Gem, Plane Plane)[] _gems;
        public TrilogyIndividualObject(TrilogyIndividual set, GemObject center, Plane centerPlane, GemObject sideA, Plane sideAPlane, GemObject sideB, Plane sideBPlane)
        {
            _set = set;
            _gems = TrilogyGems.Of(center, centerPlane, sideA, sideAPlane, sideB, sideBPlane);
        }

        /// <summary>The slot's setting under each gem (a tulip, a martini or an advanced basket) on its plane turned by the
        /// slot's RotationZ; the gems with the stones the settings add; a cutter under each gem.</summary>
        public bool Compute(ComputationMode mode, ref Brep[] breps, ref SubD[] subDs, ref GemObject[] gems, ref Brep[] cutters, ref string message)
        {
            var b = new List<Brep>();
            var s = new List<SubD>();
            var stones = _gems.Select(g => g.Gem).ToList();
            for (int i = 0; i < 3; i++)
            {
                var slot = i == 0 ? _set.Center : _set.Sides;
                var gem = _gems[i].Gem.Gem;
                var plane = TrilogyGems.Turned(_gems[i].Plane, slot.RotationZ);
                Brep[] part = null;
                SubD[] subs = null;
                bool ok;
                switch (slot.Setting)
                {
                    case TrilogyIndividualSetting.Tulip:
                        slot.Tulip.SetGem(gem, false);
                        var tulip = new TulipObject(slot.Tulip, plane);
                        ok = tulip.Compute(mode, ref part, ref subs, ref message);
                        s.AddRange(subs ?? new SubD[0]);
                        s.AddRange(tulip.OrnamentSubDs);
                        break;
                    case TrilogyIndividualSetting.Martini:
                        slot.Martini.SetGem(gem, false, true);
                        var martini = new MartiniObject(slot.Martini, plane);
                        ok = martini.Compute(mode, ref part, ref message);
                        stones.AddRange(martini.Gems());
                        break;
                    default:
                        slot.AdvancedBasket.Gem = gem;
                        var basket = new AdvancedBasketObject(slot.AdvancedBasket, plane);
                        ok = basket.Compute(mode, ref part);
                        stones.AddRange(basket.RailGems());
                        break;
                }
                if (!ok) { message ??= $"The {slot.Setting} setting could not be built"; return false; }
                b.AddRange(part ?? new Brep[0]);
            }
            breps = b.ToArray();
            subDs = s.ToArray();
            gems = stones.ToArray();
            cutters = _gems.Select(g => TrilogyGems.Cutter(g.Gem.Gem, g.Plane)).ToArray();
            return true;
        }
    }
}
