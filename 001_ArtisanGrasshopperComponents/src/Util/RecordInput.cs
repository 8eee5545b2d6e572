using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Util
{
    /// <summary>
    /// How a section's JSON pin is read: either the whole section record every reader now emits on
    /// it (recognised by its key prefix), or the legacy per-section JSON string the readers still
    /// accept on the same pin.
    /// </summary>
    internal static class RecordInput
    {
        /// <summary>
        /// Reads the JSON pin as either whole section records or legacy per-section JSON strings,
        /// accepting several wires at once. Records are merged with their first-class dictionaries;
        /// legacy strings are returned so each reader applies them onto its own scheme. Returns false
        /// (with a runtime message) when a string is not valid JSON.
        /// </summary>
        public static bool Read(
            GH_Component host,
            IGH_DataAccess DA,
            int index,
            string recordPrefix,
            out JObject record,
            out string legacyJson)
        {
            record = null;
            legacyJson = null;

            var items = new List<IGH_Goo>();

            // Both list and item access are handled, so the same helper serves readers that
            // register the pin either way.
            if (host.Params.Input[index].Access == GH_ParamAccess.list)
            {
                DA.GetDataList(index, items);
            }
            else
            {
                IGH_Goo single = null;
                if (DA.GetData(index, ref single) && single != null) items.Add(single);
            }

            foreach (var goo in items)
            {
                if (goo == null) continue;

                // A wrapper's object is used directly. Other goo goes through ScriptVariable, so
                // GH_String arrives here as a plain string.
                object data = goo is GH_ObjectWrapper wrapper ? wrapper.Value : goo.ScriptVariable();

                // A record already carried as a dictionary: first-class typed values pass through
                // without serializing.
                if (data is System.Collections.Generic.Dictionary<string, object> dictionary)
                {
                    record = MergeRecord(record, ToJObject(dictionary));
                    continue;
                }

                var text = data as string ?? data?.ToString();
                if (string.IsNullOrWhiteSpace(text))
                {
                    continue;
                }

                try
                {
                    // JSON that is not an object, or an object with no key starting with the
                    // prefix, is kept as legacy text. With several legacy wires, only the last one
                    // is kept.
                    if (JToken.Parse(text) is JObject json && IsRecord(json, recordPrefix))
                    {
                        record = MergeRecord(record, json);
                    }
                    else
                    {
                        legacyJson = text;
                    }
                }
                catch (Exception ex)
                {
                    // The first invalid string stops the read with an error. Records merged before
                    // it stay in the out parameter, but the caller gets false.
                    host.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "JSON is not valid: " + ex.Message);
                    return false;
                }
            }

            return true;
        }

        private static JObject MergeRecord(JObject current, JObject next)
        {
            // The first record is adopted as is, and later ones merge into it. A key in a later
            // wire overwrites the earlier one, and its arrays replace the earlier arrays rather
            // than joining them.
            if (current == null) return next;

            current.Merge(next, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return current;
        }

        public static bool IsRecord(JObject json, string recordPrefix)
        {
            // An empty or null prefix accepts any object as a record.
            if (string.IsNullOrEmpty(recordPrefix)) return true;

            foreach (var property in json.Properties())
            {
                if (property.Name.StartsWith(recordPrefix, StringComparison.Ordinal)) return true;
            }

            return false;
        }

        public static System.Collections.Generic.Dictionary<string, object> Sections(GH_Component host, IGH_DataAccess DA, int index)
        {
            var items = new List<IGH_Goo>();
            // Only wrapped dictionaries count. Anything else on the pin is skipped, and when no
            // wire holds one the result is null, not an empty dictionary.
            if (host.Params.Input[index].Access == GH_ParamAccess.list) DA.GetDataList(index, items);
            else
            {
                IGH_Goo single = null;
                if (DA.GetData(index, ref single) && single != null) items.Add(single);
            }

            System.Collections.Generic.Dictionary<string, object> merged = null;

            foreach (var goo in items)
            {
                if (goo is not GH_ObjectWrapper wrapper
                    || wrapper.Value is not System.Collections.Generic.Dictionary<string, object> dictionary)
                {
                    continue;
                }

                merged ??= new System.Collections.Generic.Dictionary<string, object>();
                // Later wires overwrite keys from earlier ones.
                foreach (var pair in dictionary) merged[pair.Key] = pair.Value;
            }

            return merged;
        }

        /// <summary>
        /// A part-level scheme over its Type's: entries from the input wires override the record's
        /// one by one.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> Over(
            System.Collections.Generic.Dictionary<string, object> fromRecord,
            System.Collections.Generic.Dictionary<string, object> fromInput)
        {
            // When one side is null the other is returned as is, not copied, so callers may get
            // the same instance they passed in.
            if (fromInput == null) return fromRecord;
            if (fromRecord == null) return fromInput;

            var merged = new System.Collections.Generic.Dictionary<string, object>(fromRecord);
            foreach (var pair in fromInput) merged[pair.Key] = pair.Value;

            return merged;
        }

        /// <summary>
        /// The same merge with the record side possibly not a Dictionary (a legacy reader's result,
        /// which keeps its values in JToken): then the input wins when there is one.
        /// </summary>
        public static object Over(object fromRecord, System.Collections.Generic.Dictionary<string, object> fromInput)
        {
            return fromRecord is System.Collections.Generic.Dictionary<string, object> record
                ? Over(record, fromInput)
                : fromInput ?? fromRecord;
        }

        /// <summary>
        /// The PartKind ids a section is instanced with: a part id is "&lt;Group&gt;.&lt;Type&gt;"
        /// where the Type may itself hold dots, so the first dot delimits the two.
        /// </summary>
        public static string InstanceOf(string partId)
        {
            if (string.IsNullOrWhiteSpace(partId)) return null;

            var id = partId.Trim();
            var dot = id.IndexOf('.');

            // A missing dot or a trailing dot gives null. For "Ring.Shank.Low" the dot after Ring
            // splits the id, which gives "Shank.Low".
            return dot < 0 || dot == id.Length - 1 ? null : id.Substring(dot + 1);
        }

        public static string Scheme(string schemeJson, string section, string partId)
        {
            return ArtisanGrasshopper.Components.Readers.Primary.ReaderJson.SchemeForId(schemeJson, section, InstanceOf(partId));
        }

        /// <summary>
        /// Reads a record's dictionary, skipping JSON nulls. Without a prefix every property is
        /// read; with one, only the properties whose names start with it.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, object> ToDictionary(JToken token, string prefix = null)
        {
            var dictionary = new System.Collections.Generic.Dictionary<string, object>();

            if (token is not JObject root) return dictionary;

            foreach (var property in root.Properties())
            {
                if (prefix != null && !property.Name.StartsWith(prefix, StringComparison.Ordinal)) continue;

                // First-class typed values keep their type so downstream instantiation needs no JSON
                // parse; every other shape (object, array) carries as the JToken.
                if (property.Value is JValue value)
                {
                    // JSON null is left out entirely, so a lookup on the key misses instead of
                    // returning null.
                    if (value.Type != JTokenType.Null) dictionary[property.Name] = value.Value;
                }
                else if (property.Value is not null)
                {
                    // The deep clone keeps later edits to the source JObject out of the
                    // dictionary, and the reverse.
                    dictionary[property.Name] = property.Value.DeepClone();
                }
            }

            return dictionary;
        }

        public static JObject ToJObject(System.Collections.Generic.Dictionary<string, object> dictionary)
        {
            var json = new JObject();

            foreach (var pair in dictionary)
            {
                // A null value becomes JSON null, and an existing token is cloned so it is not
                // re-parented out of another tree.
                json[pair.Key] = pair.Value is JToken token ? token.DeepClone() : pair.Value == null ? JValue.CreateNull() : JToken.FromObject(pair.Value);
            }

            return json;
        }
    }
}
