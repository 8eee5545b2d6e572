using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Gems;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Trilogy
{
    /// <summary>
    /// Helpers shared by the Trilogy components: reading the gems and param inputs and
    /// applying them onto the settings.
    /// </summary>
    internal static class TrilogyShared
    {
        /// <summary>
        /// Key aliases applied before a dictionary is written onto a param object.
        /// </summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["asset"] = "profile",
            ["boolean1"] = "booleanCutters"
        };

        #region Gems

        /// <summary>
        /// Reads the three gems of the set — center, sideA, sideB: exactly three, in that
        /// order. False (with a runtime message) on a wrong count or a null gem.
        /// </summary>
        public static bool ReadGems(GH_Component component, IGH_DataAccess DA, int index,
            out GemObject center, out GemObject sideA, out GemObject sideB)
        {
            // The out values must be assigned on every path, including the early returns.
            center = sideA = sideB = null;

            var list = new List<GH_GemObject>();
            // GetDataList fails when the input has no data, and then no message is raised here.
            if (!DA.GetDataList(index, list)) return false;

            // Exactly three gems are required because positions 0, 1 and 2 mean center, side A and
            // side B. A fourth gem is rejected rather than ignored.
            if (list.Count != 3 || list[0]?.Value == null || list[1]?.Value == null || list[2]?.Value == null)
            {
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Exactly 3 valid gems are required: center, side A, side B (the Three Stones component outputs them in this order).");
                return false;
            }

            center = list[0].Value;
            sideA = list[1].Value;
            sideB = list[2].Value;
            return true;
        }

        #endregion

        #region Inputs

        /// <summary>Reads a single `Dictionary&lt;string, object&gt;` input (empty input → null, benign).</summary>
        public static Dictionary<string, object> ReadDict(IGH_DataAccess DA, int index)
        {
            var wrapper = (GH_ObjectWrapper)null;
            var dict = DA.GetData(index, ref wrapper) ? (wrapper?.Value as Dictionary<string, object>) : null;
            return dict;
        }

        /// <summary>Reads a list of `Dictionary&lt;string, object&gt;` inputs (empty → empty list, benign).</summary>
        public static List<Dictionary<string, object>> ReadDictList(IGH_DataAccess DA, int index)
        {
            var list = new List<GH_ObjectWrapper>();
            var output = new List<Dictionary<string, object>>();
            if (!DA.GetDataList(index, list)) return output;

            foreach (var item in list)
            {
                // Items that are not dictionaries are skipped silently, so a list of mixed items
                // keeps only its dictionaries.
                if (item?.Value is Dictionary<string, object> dict) output.Add(dict);
            }
            return output;
        }

        #endregion

        #region Apply

        /// <summary>
        /// Applies a param object's dictionary onto it, after normalizing its keys via the aliases.
        /// </summary>
        /// <param name="target">The param object to update, in place.</param>
        /// <param name="dict">The inbound dictionary; if null, no-op.</param>
        /// <param name="component">For runtime messages.</param>
        public static void Apply(object target, Dictionary<string, object> dict, GH_Component component)
        {
            if (target == null || dict == null) return;

            // Normalize keys via aliases (e.g., "asset" → "profile", "boolean1" → "booleanCutters").
            var normalized = new Dictionary<string, object>();
            foreach (var kvp in dict)
            {
                normalized[Aliases.TryGetValue(kvp.Key, out var alias) ? alias : kvp.Key] = kvp.Value;
            }

            Shanks.ShankDictionary.Apply(target, normalized, component);
        }

        /// <summary>
        /// Applies the advanced basket param inputs onto a basket, in place. Prongs replace
        /// the whole array and rails the whole list (empty list input keeps the current
        /// collection); both are sorted by Position, each element with its dictionary
        /// applied. Without rail inputs, existing rails that have no profile receive the
        /// rail profile.
        /// </summary>
        public static void ApplyBasket(ShapesKernel.Models.AdvancedBasket basket,
            List<Dictionary<string, object>> prongs,
            List<Dictionary<string, object>> rails,
            Asset railProfile)
        {
            if (basket == null) return;

            // A null or empty prong list keeps the existing prongs. A non-empty list replaces them
            // entirely, so any stored prong not given is dropped.
            if (prongs != null && prongs.Count > 0)
            {
                var built = new List<AdvancedBasketProng>();
                foreach (var dict in prongs)
                {
                    var prong = new AdvancedBasketProng();
                    Gemsets.AdvancedBasket.ArtisanAdvancedBasketComponent.ApplyProngDict(prong, dict);
                    built.Add(prong);
                }
                // List.Sort is not stable, so prongs with equal Position may come out in any
                // order.
                built.Sort((a, b) => a.Position.CompareTo(b.Position));
                basket.Prongs = built.ToArray();
            }

            if (rails != null && rails.Count > 0)
            {
                var built = new List<AdvancedBasketRail>();
                foreach (var dict in rails)
                {
                    var rail = new AdvancedBasketRail();
                    // The profile is set before the dictionary, so a profile carried in the
                    // dictionary takes precedence over it.
                    if (railProfile != null) rail.Profile = railProfile;
                    Gemsets.AdvancedBasket.ArtisanAdvancedBasketComponent.ApplyRailDict(rail, dict, null);
                    built.Add(rail);
                }
                built.Sort((a, b) => a.Position.CompareTo(b.Position));
                basket.Rails = built.ToArray();
            }
            else if (railProfile != null && basket.Rails != null)
            {
                foreach (var rail in basket.Rails)
                    if (rail != null && rail.Profile == null) rail.Profile = railProfile;
            }
        }

        /// <summary>
        /// The default closed profile for the rails and the martini: the asset named
        /// "Square rounded corners", else the default closed profile asset.
        /// </summary>
        public static Asset DefaultRailProfile()
        {
            var closedProfileAssets = Components.Assets.AssetsLocalService
                .GetAssetByType(Components.Assets.TypeOfAssetBackend.CLOSED_PROFILE);
            if (closedProfileAssets != null)
                foreach (var asset in closedProfileAssets)
                    if (asset != null && string.Equals(asset.Name?.Trim(), "Square rounded corners",
                            StringComparison.OrdinalIgnoreCase))
                        return asset;
            return Components.Assets.AssetsLocalService
                .GetDefaultAssetFor(Components.Assets.TypeOfAssetBackend.CLOSED_PROFILE);
        }

        #endregion

        #region Misc

        /// <summary>Reads the MANUFACTURING/RENDER mode input (defaults to RENDER).</summary>
        public static ComputationMode ReadMode(IGH_DataAccess DA, int index)
        {
            var modeText = "RENDER";
            DA.GetData(index, ref modeText);
            // Text that is null or unrecognized falls back to RENDER rather than raising a
            // message.
            return Enum.TryParse(modeText?.Trim(), ignoreCase: true, out ComputationMode mode) ? mode : ComputationMode.RENDER;
        }

        /// <summary>Wraps gems for Grasshopper output, dropping nulls.</summary>
        public static List<GH_GemObject> WrapGems(GemObject[] gems)
        {
            var list = new List<GH_GemObject>();
            // A null array gives an empty list, so SetDataList always receives a list.
            if (gems == null) return list;
            foreach (var gem in gems)
                if (gem != null) list.Add(new GH_GemObject(gem));
            return list;
        }

        #endregion
    }
}
