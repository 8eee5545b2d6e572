using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Util
{
    /// <summary>
    /// Where a JSON source comes from: the Token of a section, which is already JSON, or any text or
    /// object standing for it.
    /// </summary>
    internal static class JsonSourceReader
    {
        /// <summary>
        /// Reference loops are skipped rather than thrown, so an object graph that points back at
        /// itself still serializes, with the looping members left out.
        /// </summary>
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

        /// <summary>
        /// Never returns null: a null or empty goo becomes a JSON null token. The label is set only
        /// when the text named a file, and then holds that file's name.
        /// </summary>
        public static JToken ToToken(IGH_Goo goo, out string label)
        {
            label = null;

            var value = Unwrap(goo);

            switch (value)
            {
                case null:
                    return JValue.CreateNull();

                case JToken token:
                    return token;

                case string text:
                    return FromText(text, out label);

                default:
                    try
                    {
                        // Any other object goes through the serializer. A failure is rethrown as
                        // InvalidOperationException with the type's name, so callers only ever see
                        // that exception type from this branch.
                        return JToken.FromObject(value, Serializer);
                    }
                    catch (Exception exception)
                    {
                        throw new InvalidOperationException("Cannot show a " + value.GetType().Name + " as JSON: " + exception.Message);
                    }
            }
        }

        private static object Unwrap(IGH_Goo goo)
        {
            switch (goo)
            {
                case null:
                    return null;
                case GH_ObjectWrapper wrapper:
                    return wrapper.Value;
                case GH_String text:
                    return text.Value;
                default:
                    // Goo that has no script value falls back to the goo object itself, so the
                    // switch in ToToken never sees a null from a non-null goo.
                    return goo.ScriptVariable() ?? goo;
            }
        }

        private static JToken FromText(string text, out string label)
        {
            label = null;
            var content = text?.Trim() ?? string.Empty;
            // Whitespace-only text is rejected here before LooksLikeFilePath runs, which relies on
            // there being a character at index 0.
            if (content.Length == 0) throw new InvalidOperationException("Source is empty.");

            // A path to a JSON file: what makes it a path rather than JSON's first character is that
            // JSON always opens with `{`, `[` or `"`, so a single line that does none of those and
            // names an existing file is the file.
            if (LooksLikeFilePath(content))
            {
                if (!File.Exists(content)) throw new FileNotFoundException("File not found: " + content);
                label = Path.GetFileName(content);
                content = File.ReadAllText(content).Trim();
            }

            try
            {
                return JToken.Parse(content);
            }
            catch (JsonException exception)
            {
                throw new InvalidOperationException("Invalid JSON: " + exception.Message);
            }
        }

        private static bool LooksLikeFilePath(string text)
        {
            // Text over 1024 characters is always treated as JSON, never as a path, so long
            // documents skip the file-system check.
            if (text.Length > 1024) return false;
            if (text[0] is '{' or '[' or '"') return false;
            if (text.IndexOf('\n') >= 0) return false;
            if (text.IndexOfAny(Path.GetInvalidPathChars()) >= 0) return false;
            // A ".json" suffix counts as a path even when the file is missing, so FromText reports
            // "File not found" instead of a JSON parse error.
            return text.EndsWith(".json", StringComparison.OrdinalIgnoreCase) || File.Exists(text);
        }

        /// <summary>
        /// Elements are returned rather than the JArray itself, as plain values instead of JTokens.
        /// </summary>
        public static List<object> ToOutputList(JToken token)
        {
            // A top-level array becomes one output item per element. Any other token becomes a
            // single-item list.
            return token is JArray array
                ? array.Select(ToPlain).ToList()
                : new List<object> { ToPlain(token) };
        }

        private static object ToPlain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in obj.Properties()) dictionary[property.Name] = ToPlain(property.Value);
                    return dictionary;

                case JArray array:
                    return array.Select(ToPlain).ToList();

                case JValue value:
                    // Newtonsoft parses a whole number too large for an int as Int64, which
                    // GH_ObjectWrapper does not convert on the wire.
                    if (value.Type == JTokenType.Integer)
                    {
                        var number = Convert.ToInt64(value.Value);
                        // Integers within int range come back as int. Larger ones come back as
                        // double and can lose precision: 2^53 + 1 becomes 2^53.
                        return number is >= int.MinValue and <= int.MaxValue ? (object)(int)number : (double)number;
                    }
                    return value.Value;

                default:
                    // A token that is not an object, array or value goes out as its compact JSON
                    // text.
                    return token.ToString(Formatting.None);
            }
        }
    }
}
