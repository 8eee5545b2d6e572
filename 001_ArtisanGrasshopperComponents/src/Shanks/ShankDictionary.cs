using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ArtisanGrasshopper.Components.Shanks
{
    /// <summary>
    /// Writes a read parameter dictionary into a model instance.
    ///
    /// <para>A key names a property directly (case-insensitive), or starts with the name of a reference-type
    /// property, in which case the remainder is written into that property's instance — created when the
    /// target carries none.</para>
    ///
    /// <para>Only what is both present and recognised is written; an unknown key is reported and skipped.</para>
    /// </summary>
    internal static class ShankDictionary
    {
        public static void Apply(object target, Dictionary<string, object> dict, GH_Component component)
        {
            // A null target or dictionary writes nothing and reports nothing.
            if (target == null || dict == null) return;

            // Every entry is set by name; an unknown one is reported and skipped.
            foreach (var kv in dict)
                if (!Set(target, kv.Key, kv.Value))
                    component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown parameter '{kv.Key}' ignored.");
        }

        /// <summary>Sets targetPart.Prop (or a nested branch of it) from a key=value pair; false when unknown.</summary>
        private static bool Set(object target, string key, object value)
        {
            if (target == null || string.IsNullOrEmpty(key)) return false;

            var type = target.GetType();

            // Exact property first, before any prefix rule.
            var direct = type.GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // A read-only property with the exact name falls through to the prefix rule rather
            // than failing.
            if (direct is { CanWrite: true })
            {
                var converted = Convert(value, direct.PropertyType);
                // A value that does not convert reports as unknown; a null value is written as
                // null, which a value-type property will not accept.
                if (converted == null && value != null) return false;
                direct.SetValue(target, converted);
                return true;
            }

            // Otherwise the longest reference-type property (not a string or Asset) whose name prefixes the
            // key; its remainder is applied in place.
            PropertyInfo best = null;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Strings and Assets are written whole, so they are never split into branches.
                if (p.PropertyType.IsValueType || p.PropertyType == typeof(string) || p.PropertyType == typeof(ShapesKernel.Models.Asset)) continue;
                // Strict: the key must be longer than the name, leaving a non-empty remainder for
                // the recursive call.
                if (key.Length <= p.Name.Length) continue;
                if (!key.StartsWith(p.Name, StringComparison.OrdinalIgnoreCase)) continue;
                // The longest prefix wins, so with "Base" and "BaseRing" the key "BaseRingWidth"
                // goes into BaseRing.
                if (best == null || p.Name.Length > best.Name.Length) best = p;
            }
            if (best == null) return false;
            var propertyBase = best;

            // Create the branch when the target carries none, and keep writing into it.
            var branch = propertyBase.GetValue(target);
            if (branch == null)
            {
                try
                {
                    // Needs a public parameterless constructor; an abstract or interface property
                    // type fails here and the key reports as unknown.
                    branch = Activator.CreateInstance(propertyBase.PropertyType);
                    propertyBase.SetValue(target, branch);
                }
                catch { return false; }
            }
            // The remainder keeps its leading characters, for example "RingWidth" gives "Width",
            // which is then matched case-insensitively on the branch.
            return Set(branch, key.Substring(propertyBase.Name.Length), value);
        }

        private static object Convert(object value, Type to)
        {
            if (value == null) return null;
            // Values already of the target type pass through unchanged, including Assets and
            // nested objects.
            if (to.IsInstanceOfType(value)) return value;

            try
            {
                // Case-insensitive and trimmed; numeric text also parses as an enum value.
                if (to.IsEnum) return Enum.Parse(to, value.ToString().Trim(), ignoreCase: true);
                if (to == typeof(string)) return value.ToString();
                if (to == typeof(double)) return System.Convert.ToDouble(value);
                // Through double as in the reader, so 2.5 rounds to 2.
                if (to == typeof(int)) return System.Convert.ToInt32(System.Convert.ToDouble(value));
                if (to == typeof(bool)) return System.Convert.ToBoolean(value);
                if (to == typeof(float)) return System.Convert.ToSingle(value);
            }
            catch { }
            // Any unsupported target type or failed conversion gives null, which Set treats as not
            // written when the value was non-null.
            return null;
        }

        /// <summary>
        /// Flattens a model record into the params component's dictionary, through ModelRecord.
        /// </summary>
        public static Dictionary<string, object> Flatten(object model, string prefix) =>
            ShapesKernel.Serializers.Backend.ModelRecord.Flatten(model, prefix);

        /// <summary>The params component's key for a property name: snake_case over camel segments.</summary>
        internal static string Snake(string name) => ShapesKernel.Serializers.Backend.ModelRecord.Snake(name);
    }
}
