using System;
using System.Collections.Generic;
using System.Linq;
using ArtisanGrasshopper.Components.Gems;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Enums;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// The technical chart of a jewel for the Web-Artisan: metal parts with the volume, area
    /// and weight of each material, gems with the carats of each stone, and the total metal
    /// weight. It is one JSON with these keys:
    ///
    ///   {timestamp, design_type, totalMetalWeightG, totalCarats, totalGemCount,
    ///    metals: [{part, label, alloy, volume, area, weight, density, piece_count,
    ///              bbox_x, bbox_y, bbox_z}],
    ///    gems_certified: [{part, shape, sizeX, sizeY, sizeZ, carat, compound,
    ///                      setting_type}],
    ///    gems_melee: [...],
    ///    parts: [the parts, section by section, every piece and stone with its own path]}
    ///
    /// gems_certified lists the stones of 0.30 ct or more, gems_melee the smaller ones.
    /// </summary>
    internal static class TechChart
    {
        /// <summary>Carats of the certified / melee split.</summary>
        private const double CertifiedThreshold = 0.3;

        internal sealed class Result
        {
            public string Json;
            public double MetalWeight;
            public double Carats;
            public int GemCount;
        }

        /// <summary>
        /// Metal and gem parts are filtered by Kind; a part of any other kind adds no rows but
        /// still shows in "parts".
        /// </summary>
        public static Result Build(IList<Part> parts, string designType)
        {
            designType = string.IsNullOrWhiteSpace(designType) ? string.Empty : designType.Trim().ToUpperInvariant();

            var metals = new List<Dictionary<string, object>>();
            double metalWeight = 0;
            foreach (var part in parts.Where(p => p.Kind == PartKind.Metal))
            {
                double volume = 0, area = 0;
                var bounds = BoundingBox.Empty;
                foreach (var geometry in part.Metal)
                {
                    if (geometry == null) continue;
                    MetalInfoComponent.ComputeVolumeArea(geometry, ref volume, ref area, ref bounds);
                }
                // Parts whose volume sums to zero or less get no metal row and add nothing to the
                // total weight.
                if (volume <= 0) continue;  // a part with no metal volume of its own
                // Weight is computed from the rounded volume, so the weight matches the volume
                // shown in the JSON.
                volume = Math.Round(volume, 4);

                // Unknown material tokens fall back to GOLD_WHITE_18 via ParseMetal, not an error.
                var alloy = ParseMetal(part.MaterialOrDefault);
                double weight = ShapesKernel.Tools.WeightTools.GetMetalGetWeight(alloy, volume);
                metalWeight += weight;
                // An empty box gives a 0 × 0 × 0 size rather than the span of an invalid box.
                var size = bounds.IsValid ? bounds.Max - bounds.Min : Vector3d.Zero;
                metals.Add(new Dictionary<string, object>
                {
                    ["part"] = part.Path,
                    ["label"] = part.LabelOrPath,
                    ["alloy"] = alloy.ToString(),
                    ["volume"] = Math.Round(volume, 4),
                    ["area"] = Math.Round(area, 4),
                    ["weight"] = Math.Round(weight, 4),
                    ["density"] = ShapesKernel.Tools.WeightTools.GetDensity(alloy),
                    ["piece_count"] = part.Metal.Count,
                    ["bbox_x"] = Math.Round(size.X, 4),
                    ["bbox_y"] = Math.Round(size.Y, 4),
                    ["bbox_z"] = Math.Round(size.Z, 4),
                });
            }

            var gems = new List<Dictionary<string, object>>();
            double carats = 0;
            foreach (var part in parts.Where(p => p.Kind == PartKind.Gem))
            {
                foreach (var gemObject in part.Gems)
                {
                    var gem = gemObject?.Gem;
                    if (gem == null) continue;
                    carats += gem.Carat;
                    gems.Add(new Dictionary<string, object>
                    {
                        ["part"] = part.Path,
                        ["shape"] = gem.Shape.ToString(),
                        ["sizeX"] = gem.SizeX,
                        ["sizeY"] = gem.SizeY,
                        ["sizeZ"] = gem.SizeZ,
                        ["carat"] = gem.Carat,
                        ["compound"] = part.MaterialOrDefault,
                        ["setting_type"] = part.SettingOrDefault,
                    });
                }
            }

            // A stone of exactly 0.30 ct counts as certified; 0.29 ct goes to melee.
            var certified = gems.Where(g => Convert.ToDouble(g["carat"]) >= CertifiedThreshold).ToList();
            var melee = gems.Where(g => Convert.ToDouble(g["carat"]) < CertifiedThreshold).ToList();

            var root = new Dictionary<string, object>
            {
                ["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["design_type"] = designType,
                ["totalMetalWeightG"] = metalWeight,
                ["totalCarats"] = carats,
                ["totalGemCount"] = gems.Count,
                ["metals"] = metals,
                ["gems_certified"] = certified,
                ["gems_melee"] = melee,
                ["parts"] = parts.Select(p => p.Describe()).ToList(),
            };
            return new Result
            {
                Json = JsonConvert.SerializeObject(root, Formatting.Indented),
                MetalWeight = metalWeight,
                Carats = carats,
                GemCount = gems.Count,
            };
        }

        private static Metal ParseMetal(string s)
        {
            // "gold white 18" becomes "GOLD_WHITE_18" before parsing; null or unmatched text
            // returns GOLD_WHITE_18.
            if (Enum.TryParse<Metal>(s?.Trim().Replace(" ", "_").ToUpperInvariant(), true, out var value)) return value;
            return Metal.GOLD_WHITE_18;
        }
    }
}
