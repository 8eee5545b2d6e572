// Stands in for the maker's jewelry geometry kernel (no registry serves it): flat records of models and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using ShapesKernel.Models;

namespace ShapesKernel.Serializers.Backend
{
    public static partial class ModelRecord
    {
        // prefix + snake_case property path -> value; an Asset gives its name and, under "_asset", its JSON.
        public static Dictionary<string, object> Flatten(object model, string prefix)
        {
            var result = new Dictionary<string, object>();
            if (model != null) Add(result, model, prefix ?? string.Empty);
            return result;
        }

        private static void Add(Dictionary<string, object> result, object model, string prefix)
        {
            foreach (var p in model.GetType().GetProperties())
            {
                if (!p.CanRead || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                var key = prefix + Snake(p.Name);
                var value = p.GetValue(model);
                var t = p.PropertyType;
                if (t == typeof(Asset))
                {
                    result[key] = (value as Asset)?.Name;
                    result[key + "_asset"] = value == null ? null : JsonConvert.SerializeObject(value);
                }
                else if (value == null || t.IsPrimitive || t == typeof(string) || t == typeof(decimal) || value is IEnumerable)
                    result[key] = value;
                else if (t.IsEnum)
                    result[key] = value.ToString();
                else if (t.IsClass)
                    Add(result, value, key + "_");
                else
                    result[key] = value;
            }
        }

        // "topProfileWidth" / "TopProfileWidth" -> "top_profile_width"; "VCutters" -> "v_cutters".
        public static string Snake(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            var sb = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (i > 0 && char.IsUpper(c) && (!char.IsUpper(name[i - 1]) || i + 1 < name.Length && char.IsLower(name[i + 1])))
                    sb.Append('_');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }
    }

    public static partial class AssetRecord
    {
        // Legacy ids of the catalog's curated profiles, per kind: id -> curated name.
        public static readonly IReadOnlyDictionary<int, string> RingProfiles = new Dictionary<int, string>
        { [1223] = "HALF_ROUND", [155] = "OVAL", [1175] = "RECTANGLE", [1210] = "ROUNDED_TRAPEZOID" };
        public static readonly IReadOnlyDictionary<int, string> ExternalProfiles = new Dictionary<int, string>
        { [2101] = "SQUARE_DOOM_SIDES", [2102] = "CUTTED_OVAL", [2103] = "OVAL_FLATTENED_TOP", [2104] = "OVAL_FLATTENED_BOTTOM" };
        public static readonly IReadOnlyDictionary<int, string> ClosedCutterProfiles = new Dictionary<int, string>
        { [2201] = "ROUNDED", [232] = "SQUARE", [2202] = "SHARP" };
        public static readonly IReadOnlyDictionary<int, string> ClosedAirgapProfiles = new Dictionary<int, string>
        { [2203] = "HEART", [232] = "SQUARE", [2204] = "ROUNDED_SQUARE" };
        public static readonly IReadOnlyDictionary<int, string> BasketProngProfiles = new Dictionary<int, string>
        { [232] = "SQUARE", [2203] = "HEART", [2205] = "TRAPEZOID" };
        public static readonly IReadOnlyDictionary<int, string> BezelProfiles = new Dictionary<int, string>
        { [2301] = "CONCAVE", [2302] = "STRAIGHT", [2303] = "CONVEX" };
        public static readonly IReadOnlyDictionary<int, string> PegheadProfiles = new Dictionary<int, string>
        { [2401] = "STRAIGHT", [2402] = "CONCAVE", [2403] = "CONVEX" };
        public static readonly IReadOnlyDictionary<int, string> ChannelProfiles = new Dictionary<int, string>
        { [2501] = "SOFT_DOOM", [2502] = "DOMMED_RECTANGLE", [2503] = "FLAT_ROUNDED_CORNERS" };

        // " half-round " -> "HALF_ROUND"; null -> "".
        public static string Normalize(string name) =>
            (name ?? string.Empty).Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_");

        // A legacy id given as its number, or a curated name of the kind.
        public static bool TryLegacyId(IReadOnlyDictionary<int, string> legacy, string wanted, out int id)
        {
            id = 0;
            if (legacy == null || string.IsNullOrWhiteSpace(wanted)) return false;
            if (int.TryParse(wanted.Trim(), out var n) && legacy.ContainsKey(n)) { id = n; return true; }
            var key = Normalize(wanted);
            foreach (var kv in legacy)
                if (Normalize(kv.Value) == key) { id = kv.Key; return true; }
            return false;
        }

        // The asset a record carries inline (its JSON), when it parses into a profile of the kind.
        public static Asset FromInline(string json, string type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            Asset asset;
            try { asset = JsonConvert.DeserializeObject<Asset>(json); }
            catch (JsonException) { return null; }
            if (asset?.Parameters == null || asset.Parameters.Length == 0) return null;
            if (string.IsNullOrEmpty(asset.Type)) asset.Type = type;
            return type == null || string.Equals(asset.Type, type, StringComparison.OrdinalIgnoreCase) ? asset : null;
        }
    }
}
