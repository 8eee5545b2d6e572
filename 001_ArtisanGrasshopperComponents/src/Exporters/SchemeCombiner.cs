/*
 * Merges the global scheme and a list of scheme dictionaries into per-section JSON objects and one
 * flat combined JSON whose keys are <section>.<key>. Combine pulls the wrappers from a component's
 * inputs and turns them into dictionaries. CombineSchemes picks each scheme's section with
 * InferSection and, when TakeId finds an id, nests it under that option. It then flattens the
 * scheme with Flatten and merges it with Merge, so later schemes overwrite earlier values for the
 * same key. Main sections give a section JSON and combined keys; accessory sections give combined
 * keys only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Exporters
{
    /// <summary>
    /// Merges the GH_ObjectWrapper dictionaries produced by the scheme-capable components (the global scheme plus
    /// any number of center stone / gemset / shank / eternity schemes) into one flat JSON
    /// ("section.key": value, no nesting) plus one flat JSON per section ({ "key": value }).
    /// Each connected scheme is routed to the section its own keys belong to (explicit __section, key prefix,
    /// or shape/metal heuristic).
    /// </summary>
    internal static class SchemeCombiner
    {
        /// <summary>Section keys in the order the outputs are exposed: global, center_stone, gemset, shank, eternity, wedding.</summary>
        public static readonly string[] Sections = { "global", "center_stone", "gemset", "shank", "eternity", "wedding" };

        /// <summary>Accessory sections, only present in the combined JSON.</summary>
        public static readonly string[] AccessorySections = { "bail", "bead", "charm", "milgrain", "rope", "custom" };

        /// <summary>Key-name prefixes (longest first) used to infer a scheme's section.</summary>
        private static readonly KeyValuePair<string, string>[] SectionPrefixes =
        {
            new("advanced_cathedral_", "shank"), new("advanced_signet_", "shank"), new("plain_band_", "shank"), new("signet_", "shank"),
            new("milgrain_", "milgrain"), new("charm_", "charm"), new("bail_", "bail"), new("bead_", "bead"), new("rope_", "rope"),
            new("advanced_basket_", "gemset"), new("advanced_bezel_", "gemset"), new("tapered_baguettes_", "gemset"),
            new("trilogy_trellis_", "gemset"), new("trilogy_bezel_set_", "gemset"), new("trilogy_east_west_", "gemset"),
            new("trilogy_halo_", "gemset"), new("trilogy_individual_", "gemset"), new("hidden_halo_", "gemset"),
            new("contour_band_", "shank"), new("split_shank_", "shank"), new("graduated_", "shank"),
            new("two_rows_shank_", "shank"), new("multi_row_shank_", "shank"), new("twisted_shank_", "shank"), new("anniversary_", "shank"),
            new("pave_shank_", "shank"), new("class_ring_", "shank"), new("engraving_", "shank"),
            new("cathedral_", "shank"), new("classic_", "shank"), new("bypass_", "shank"),
            new("basket_", "gemset"), new("bezel_", "gemset"), new("halo_", "gemset"), new("trellis_", "gemset"), new("tulip_", "gemset"), new("cluster_", "gemset"), new("peghead_", "gemset"), new("martini_", "gemset"), new("channel_", "gemset"),
            new("ring1_", "wedding"), new("ring2_", "wedding"),
            new("bezels_", "eternity"), new("prongs_", "eternity"), new("gems_", "eternity"),
            new("center_", "center_stone"), new("side_", "center_stone"),
        };

        /// <summary>
        /// Key under which a scheme may declare its section explicitly (e.g. { "__section": "shank", "x": 5 }).
        /// Takes precedence over prefix/heuristic inference.
        /// </summary>
        public const string SectionKey = "__section";

        /// <summary>
        /// Key under which a scheme may name an option: its remaining keys are nested under that id inside the
        /// section, and flattened as "&lt;section&gt;.&lt;id&gt;.&lt;key&gt;" in the combined JSON.
        /// </summary>
        public const string IdKey = "id";

        /// <summary>
        /// Holds one solve's output: SectionJson[i] belongs to Sections[i], and CombinedJson also
        /// includes the accessory sections.
        /// </summary>
        public sealed class Result
        {
            public string CombinedJson;
            public string[] SectionJson = new string[Sections.Length];
        }

        /// <summary>
        /// Writes the combined JSON at firstIndex and the section JSONs at the indices that
        /// directly follow it. ExportSchemeComponent has File Paths between Eternity and Wedding,
        /// so it sets its outputs with its own loop instead.
        /// </summary>
        public static void SetOutputs(IGH_DataAccess DA, Result result, int firstIndex = 0)
        {
            DA.SetData(firstIndex, result.CombinedJson);
            for (int i = 0; i < Sections.Length; i++)
                DA.SetData(firstIndex + 1 + i, result.SectionJson[i]);
        }

        /// <summary>
        /// A missing Global input leaves the global section empty. A non-dictionary entry in
        /// Schemes becomes null after AsDictionary warns about it, and CombineSchemes then skips
        /// it.
        /// </summary>
        public static Result Combine(GH_Component component, IGH_DataAccess DA, int globalIndex, int schemesIndex)
        {
            GH_ObjectWrapper globalWrapper = new GH_ObjectWrapper();
            Dictionary<string, object> globalDict = DA.GetData(globalIndex, ref globalWrapper)
                ? AsDictionary(component, globalWrapper, "Global")
                : null;

            var schemeList = new List<GH_ObjectWrapper>();
            DA.GetDataList(schemesIndex, schemeList);
            var dicts = new List<Dictionary<string, object>>();
            for (int i = 0; i < schemeList.Count; i++)
                dicts.Add(AsDictionary(component, schemeList[i], $"Schemes[{i}]"));

            return CombineSchemes(component, globalDict, dicts);
        }

        public static Result CombineSchemes(GH_Component component, Dictionary<string, object> globalScheme, IList<Dictionary<string, object>> schemeList)
        {
            try
            {
                // section -> flat object
                var sections = new Dictionary<string, JObject>();
                // All twelve sections start as empty objects, so a section with no scheme still
                // yields "{}" as its section JSON and adds no combined keys.
                foreach (string s in Sections) sections[s] = new JObject();
                foreach (string s in AccessorySections) sections[s] = new JObject();
                // section -> option ids nested in it
                var idKeys = new Dictionary<string, HashSet<string>>();

                // The global scheme skips section inference and always lands in global, even if
                // its keys carry a section prefix.
                if (globalScheme != null) Merge(sections["global"], Flatten(globalScheme, ""));

                for (int i = 0; i < schemeList.Count; i++)
                {
                    var dict = schemeList[i];
                    if (dict == null) continue;

                    // TakeId and the __section removal each work on a copy, so the dictionary held
                    // by the upstream wrapper is never changed. InferSection still needs
                    // __section, so it runs before that key is dropped.
                    string id = TakeId(ref dict);
                    string section = InferSection(dict);
                    if (dict.ContainsKey(SectionKey))
                    {
                        dict = new Dictionary<string, object>(dict);
                        dict.Remove(SectionKey);
                    }

                    // An explicit __section that names no known section is ignored here, the same
                    // way as a scheme with no recognisable keys.
                    if (section == null || !sections.ContainsKey(section))
                    {
                        component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                            $"Schemes[{i}]: could not tell its section from its keys ({string.Join(", ", dict.Keys.Take(3))}...); ignored.");
                        continue;
                    }

                    JObject target = sections[section];
                    if (id != null)
                    {
                        // Schemes that share an id within a section merge into one option object.
                        // A plain value already stored under that name is replaced by the new
                        // object.
                        if (!(target[id] is JObject option))
                        {
                            option = new JObject();
                            target[id] = option;
                        }
                        target = option;

                        // Recording the id tells the output pass to expand this property one level
                        // deeper in the combined JSON.
                        if (!idKeys.TryGetValue(section, out var ids)) idKeys[section] = ids = new HashSet<string>();
                        ids.Add(id);
                    }
                    Merge(target, Flatten(dict, ""));
                }

                // flattened output with "<section>.<key>" keys, plus one flat JSON per section
                var result = new Result();
                var combined = new JObject();
                for (int i = 0; i < Sections.Length; i++)
                {
                    JObject sub = sections[Sections[i]];
                    idKeys.TryGetValue(Sections[i], out var ids);
                    // Example: gemset schemes {"id":"opt1","basket_height":2} and
                    // {"basket_width":3} give the combined keys "gemset.opt1.basket_height" and
                    // "gemset.basket_width". The gemset section JSON keeps opt1 as a nested
                    // object.
                    foreach (var p in sub.Properties())
                    {
                        if (ids != null && ids.Contains(p.Name) && p.Value is JObject option)
                            foreach (var prop in option.Properties()) combined[Sections[i] + "." + p.Name + "." + prop.Name] = prop.Value;
                        else
                            combined[Sections[i] + "." + p.Name] = p.Value;
                    }
                    result.SectionJson[i] = sub.ToString(Formatting.Indented);
                }
                // Accessory sections are appended after all main sections and have no section
                // output of their own.
                foreach (string s in AccessorySections)
                {
                    idKeys.TryGetValue(s, out var ids);
                    foreach (var p in sections[s].Properties())
                    {
                        if (ids != null && ids.Contains(p.Name) && p.Value is JObject a)
                            foreach (var prop in a.Properties()) combined[s + "." + p.Name + "." + prop.Name] = prop.Value;
                        else
                            combined[s + "." + p.Name] = p.Value;
                    }
                }
                result.CombinedJson = combined.ToString(Formatting.Indented);
                return result;
            }
            catch (Exception ex)
            {
                // Any exception, such as a value JToken.FromObject cannot convert, becomes an
                // error message and a null result; the calling components then set no outputs.
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Determines which section a scheme belongs to: explicit __section, then key-name
        /// prefixes, then a shape -> center_stone / metal -> eternity fallback.
        /// </summary>
        internal static string InferSection(Dictionary<string, object> dict)
        {
            // A non-blank __section wins outright and is returned trimmed but otherwise unchecked.
            // A blank or null one falls through to prefix matching.
            if (dict.TryGetValue(SectionKey, out object section) && !string.IsNullOrWhiteSpace(section?.ToString()))
                return section.ToString().Trim();

            // Keys are tried in the dictionary's enumeration order, and for each key the prefixes
            // are tried in array order; the first match decides the whole scheme. A longer prefix
            // that maps to a different section must therefore be listed before any shorter prefix
            // it begins with. Example: {"cathedral_height": 2} matches cathedral_ and goes to
            // shank.
            foreach (var key in dict.Keys)
                foreach (var prefix in SectionPrefixes)
                    if (key.StartsWith(prefix.Key, StringComparison.Ordinal)) return prefix.Value;

            // Fallback for schemes without prefixed keys: shape or size_ct means center stone,
            // checked before metal, so a scheme with both shape and metal goes to center stone.
            if (dict.ContainsKey("shape") || dict.ContainsKey("size_ct")) return "center_stone";
            if (dict.ContainsKey("metal")) return "eternity";
            return null;
        }

        private static string TakeId(ref Dictionary<string, object> dict)
        {
            // Example: {"id":" opt1 ","x":1} returns "opt1" and leaves dict as {"x":1}. A blank id
            // is still removed from the copy but returns null, so that scheme is merged without
            // nesting.
            if (!dict.TryGetValue(IdKey, out object value)) return null;
            var rest = new Dictionary<string, object>(dict);
            rest.Remove(IdKey);
            dict = rest;
            string name = value?.ToString();
            return string.IsNullOrWhiteSpace(name) ? null : name.Trim();
        }

        private static void Merge(JObject target, JObject source)
        {
            // Assignment replaces existing keys wholesale, so the later source wins and nothing
            // merges below the top level.
            foreach (var p in source.Properties()) target[p.Name] = p.Value;
        }

        private static JObject Flatten(Dictionary<string, object> dict, string prefix)
        {
            var result = new JObject();
            if (dict == null) return result;

            foreach (var kvp in dict)
            {
                string key = prefix + kvp.Key;
                // Only Dictionary<string, object> values are recursed into, so {"a":{"b":1}}
                // becomes {"a.b":1}. Any other value, including other dictionary types, is
                // converted as a single token.
                if (kvp.Value is Dictionary<string, object> nested)
                {
                    foreach (var p in Flatten(nested, key + ".").Properties())
                        result[p.Name] = p.Value;
                }
                else
                {
                    result[key] = kvp.Value == null ? JValue.CreateNull() : JToken.FromObject(kvp.Value);
                }
            }
            return result;
        }

        private static Dictionary<string, object> AsDictionary(GH_Component component, GH_ObjectWrapper wrapper, string label)
        {
            // A wrapper with no value returns null without a message. A value of any other type
            // also returns null, but with a warning that names the input, such as Schemes[2].
            if (wrapper?.Value is Dictionary<string, object> dict) return dict;
            if (wrapper?.Value != null) component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{label} is not a dictionary and was ignored.");
            return null;
        }
    }
}
