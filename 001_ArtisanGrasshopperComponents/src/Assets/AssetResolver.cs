using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets
{
    /// <summary>
    /// Turns the asset a bench record names into the Asset the step should use: the profile's own
    /// copy when the record carries one, the copy in the local Rhino library when this machine has
    /// the name, and null otherwise.
    /// </summary>
    public static class AssetResolver
    {
        /// <summary>
        /// `legacy` is the profile's `legacy_ids` for the kind: Assets created in older benches keep
        /// their numeric id, so a saved product still resolves after changing which Asset the bench
        /// defaults.
        /// </summary>
        public static Asset Resolve(TypeOfAssetBackend type, string name, string inlineJson = null, IReadOnlyDictionary<int, string> legacy = null)
        {
            // The profile's own copy travels in the record, and it wins over the machine's library.
            if (AssetRecord.FromInline(inlineJson, type.ToString()) is { } inline) return inline;

            if (string.IsNullOrWhiteSpace(name)) return null;

            var wanted = name.Trim();
            // "NONE" in any case means no profile is wanted, which is different from a name that
            // does not resolve.
            if (string.Equals(wanted, "NONE", StringComparison.OrdinalIgnoreCase)) return null;

            var assets = AssetsLocalService.GetAssets();
            if (assets == null) return null;

            var typeName = type.ToString();

            if (legacy != null
                && AssetRecord.TryLegacyId(legacy, wanted, out var legacyId))
            {
                // A legacy id match returns the asset without checking its Type against the one
                // requested.
                foreach (var asset in assets) if (asset.Id == legacyId) return asset;
            }

            var normalized = AssetRecord.Normalize(wanted);
            Asset standard = null;

            foreach (var asset in assets)
            {
                if (!string.Equals(asset.Type, typeName, StringComparison.OrdinalIgnoreCase)) continue;
                if (AssetRecord.Normalize(asset.Name) != normalized) continue;

                // Two library entries can share a normalized name: return the Standard one, never
                // whichever came first in the file.
                if (standard is null || asset.Standard && !standard.Standard) standard = asset;
            }

            return standard;
        }

        public static Asset ResolveOrWarn(GH_Component host, TypeOfAssetBackend type, string name, string inlineJson = null, IReadOnlyDictionary<int, string> legacy = null)
        {
            var asset = Resolve(type, name, inlineJson, legacy);

            // A warning is raised only for a real name that failed to resolve. Empty and "NONE"
            // stay silent because they ask for no profile.
            if (asset is null
                && !string.IsNullOrWhiteSpace(name)
                && !string.Equals(name.Trim(), "NONE", StringComparison.OrdinalIgnoreCase))
            {
                host?.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"Profile '{name.Trim()}' is not in the {type} library of this machine; the default profile is used.");
            }

            return asset;
        }
    }
}
