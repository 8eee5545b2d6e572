using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// Shared helpers of the reader components; every method reports its failures as runtime
    /// messages on the component passed in, never by throwing, except SchemeForId.
    /// </summary>
    internal static class ReaderJson
    {
        // Descriptions of the Reader's I/O shared by every reader component.
        public const string IdDescription = "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.";
        public const string PathDescription = "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).";
        public const string DefaultsDescription = "Capsule defaults for this section as flat JSON, e.g. {\"basket_prong_height\": 5.25}: the values used when the record does not set them. Wire a panel to keep them visible on the canvas. The record always wins.";

        /// <summary>
        /// Accepts a JSON object as it is, or any other input whose text is JSON (such as Grasshopper text data).
        /// Reports a runtime error when the text does not parse.
        /// </summary>
        public static bool TryParse(GH_Component component, object input, out JObject json)
        {
            json = null;
            if (input == null) return false;

            // A JObject already parsed upstream is passed through as the same instance, so callers
            // that change it change the upstream object too.
            if (input is JObject ready)
            {
                json = ready;
                return true;
            }

            // Any other input goes through ToString, so a Grasshopper text goo is parsed by its
            // text.
            string text = input.ToString();
            // Empty or blank text is not an error: it returns false without a message, the same as
            // no input.
            if (string.IsNullOrWhiteSpace(text)) return false;

            try
            {
                json = JObject.Parse(text);
                return true;
            }
            catch (Exception ex)
            {
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// The scalar properties of 'token' whose name starts with 'prefix' (all of them, prefix empty), with the values
        /// the JSON holds (a null value or an array is skipped).
        /// </summary>
        public static Dictionary<string, object> ExtractByPrefix(JToken token, string prefix)
        {
            var results = new Dictionary<string, object>();
            // A token that is not an object (an array or a scalar) yields an empty dictionary
            // rather than failing.
            if (!(token is JObject obj)) return results;

            foreach (var property in obj.Properties())
            {
                // Ordinal comparison keeps the prefix match case-sensitive: "Bezel_" does not
                // match "bezel_".
                if (!property.Name.StartsWith(prefix, StringComparison.Ordinal)) continue;
                // Nested objects are skipped as well, since only JValue entries pass this test.
                if (!(property.Value is JValue value) || value.Type == JTokenType.Null) continue;

                // Indexer assignment, so a repeated name keeps the last value instead of throwing.
                results[property.Name] = value.Value;
            }

            return results;
        }

        /// <summary>
        /// Reads a Part ID input (optional): returns true with 'id' null when empty (the single, default instance), or the
        /// trimmed id when valid (letters, digits, '_' or '-'). Returns false with a runtime error when
        /// the id has a character that breaks flat key concatenation (a '.' or a space).
        /// </summary>
        public static bool TryReadId(GH_Component component, IGH_DataAccess DA, int index, out string id)
        {
            id = null;
            string raw = null;
            // No id, or one that is only whitespace, means the single default instance and is not
            // an error.
            if (!DA.GetData(index, ref raw) || string.IsNullOrWhiteSpace(raw)) return true;     // optional: the single, default instance

            string trimmed = raw.Trim();
            // Only the trimmed text is checked, so leading or trailing spaces are accepted and
            // dropped.
            foreach (char character in trimmed)
            {
                // char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII.
                bool allowed = char.IsLetterOrDigit(character) || character == '_' || character == '-';
                if (allowed) continue;
                component.AddRuntimeMessage(
                    GH_RuntimeMessageLevel.Error,
                    $"ID '{trimmed}' is not valid: use letters, digits, '_' or '-' (no dots or spaces).");
                // Stops at the first bad character; the error quotes the whole id.
                return false;
            }

            id = trimmed;
            return true;
        }

        /// <summary>The section's record key: the section itself for the single instance, otherwise <section>.<id> (the Part ID flow).</summary>
        public static string Path(string section, string id) => id == null ? section : section + "." + id;

        /// <summary>
        /// The capsule defaults for a section: the flat Defaults JSON (a wrapping { "bezel": ... } object is unwrapped when it is the only
        /// key) with the record merged over it (the record always wins). Unparseable defaults are ignored with a
        /// runtime warning.
        /// </summary>
        public static JObject WithDefaults(GH_Component component, JToken section, string defaultsJson, string sectionName)
        {
            var merged = new JObject();

            if (!string.IsNullOrWhiteSpace(defaultsJson))
            {
                try
                {
                    var defaults = JObject.Parse(defaultsJson);
                    // The unwrap applies only when the section name is the sole key and its value
                    // is an object; { "gemset": {...}, "x": 1 } stays as written.
                    if (defaults.Count == 1
                        && defaults[sectionName] is JObject inner) defaults = inner;     // wrapping { "bezel": ... } -> flat
                    // The parsed defaults object becomes the merge target directly, so the record
                    // is merged into it.
                    merged = defaults;
                }
                catch (Exception ex)
                {
                    component.AddRuntimeMessage(
                        GH_RuntimeMessageLevel.Warning, $"Defaults is not valid JSON and was ignored: {ex.Message}");
                }
            }

            // Replace makes a record array override the default array whole, instead of being
            // merged element by element.
            if (section is JObject record) merged.Merge(record, new JsonMergeSettings {
                MergeArrayHandling = MergeArrayHandling.Replace });    // record scalars and arrays win
            return merged;
        }

        /// <summary>
        /// The section token from the record: the section object if it has one, otherwise the whole record; and when 'id' is given,
        /// the object under the id inside it (an empty object when there is none).
        /// </summary>
        public static JToken Section(JObject json, string section, string id)
        {
            // Without a section key the whole record is the section, so root keys such as
            // "material" are read as well.
            JToken result = json[section] ?? json;     // legacy capsule flat at the root
            if (id == null) return result;

            // A missing id entry, or one that is not an object, gives an empty object, so the
            // caller falls back to defaults only.
            return (result as JObject)?[id] as JObject ?? new JObject();
        }

        /// <summary>
        /// Re-keys a section Scheme to an id: keys starting with "section." get the prefix "section.id." instead, the
        /// other keys stay as they are. Without an id the Scheme is returned unchanged.
        /// </summary>
        public static string SchemeForId(string schemeJson, string section, string id)
        {
            if (id == null) return schemeJson;

            string prefix = section + ".";
            // Throws on an unparseable Scheme; no runtime message is added here.
            var scheme = JObject.Parse(schemeJson);
            var keyed = new JObject();
            foreach (var property in scheme.Properties())
            {
                // With section "gemset" and id "center", "gemset.bezel_x" becomes
                // "gemset.center.bezel_x".
                string key = property.Name.StartsWith(prefix, StringComparison.Ordinal)
                    ? prefix + id + "." + property.Name.Substring(prefix.Length)
                    : property.Name;
                keyed[key] = property.Value;
            }

            return keyed.ToString(Formatting.Indented);
        }
    }
}
