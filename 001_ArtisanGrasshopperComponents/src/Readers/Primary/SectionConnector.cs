using System;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// One named reader output: its description and how to build its value from
    /// a parsed JSON section.
    /// </summary>
    public sealed class SectionConnector
    {
        public readonly string Name;
        public readonly string Description;
        public readonly Func<JObject, GH_Component, object> Build;

        public SectionConnector(string name, string description, Func<JObject, GH_Component, object> build)
        {
            Name = name;
            Description = description;
            Build = build;
        }

        /// <summary>A connector reading one scalar value: numbers as double,
        /// booleans as bool, anything else as text; missing or null gives null.</summary>
        public static SectionConnector Scalar(string name, string description, string key)
        {
            // The builder reads a single key from the section; a section that is null or has no
            // such key gives null.
            return new SectionConnector(name, description, (obj, host) =>
            {
                // A key holding an object or an array is not a JValue and therefore also gives
                // null.
                var value = obj?[key] as JValue;
                if (value == null || value.Type == JTokenType.Null) return null;
                switch (value.Type)
                {
                    case JTokenType.Integer:
                    case JTokenType.Float:
                        // Integer and float values are both returned as double, so for example 3
                        // comes out as 3.0.
                        return Convert.ToDouble(value.Value);
                    case JTokenType.Boolean:
                        return (bool)value.Value;
                    default:
                        // Strings, dates, guids and similar values are returned as their ToString
                        // text.
                        return value.Value?.ToString();
                }
            });
        }
    }
}
