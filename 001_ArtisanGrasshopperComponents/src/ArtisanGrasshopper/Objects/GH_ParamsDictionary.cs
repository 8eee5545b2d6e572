namespace ArtisanGrasshopper.Objects
{
    using System.Collections.Generic;
    using Grasshopper.Kernel.Types;
    using Newtonsoft.Json;
    using ShapesKernel.Models;

    /// <summary>
    /// Dictionary of the parameters that were set. A panel goes through ToString
    /// and shows it as JSON. Asset values go out as their name, so the structure
    /// is readable and serializable.
    /// </summary>
    public class GH_ParamsDictionary : GH_ObjectWrapper
    {
        /// <summary>
        /// Parameterless constructor for Grasshopper, which creates the goo empty before it is
        /// filled.
        /// </summary>
        public GH_ParamsDictionary()
        {
        }

        public GH_ParamsDictionary(Dictionary<string, object>? value) : base(value)
        {
        }

        public override IGH_Goo Duplicate()
        {
            // The new wrapper holds the same dictionary instance, so the copy and the original
            // share their entries.
            return new GH_ParamsDictionary(this.Value as Dictionary<string, object>);
        }

        public override string TypeName => "Parameters";
        public override string TypeDescription => "Parameters dictionary: only the keys that were set";

        public override bool CastTo<Q>(ref Q target)
        {
            // A panel or text input asks for a GH_String, and it gets the indented JSON from
            // ToString rather than the wrapper's default text.
            if (typeof(Q) == typeof(GH_String))
            {
                target = (Q)(object)new GH_String(this.ToString());
                return true;
            }

            return base.CastTo(ref target);
        }

        public override string ToString()
        {
            var dict = this.Value as Dictionary<string, object>;
            // A null value or one that is not a string-keyed dictionary falls back to the base
            // text.
            if (dict == null)
                return base.ToString();

            try
            {
                // Asset values go out as their name, so the structure is readable
                // and serializable as a plain dictionary.
                return JsonConvert.SerializeObject(Readable(dict), Formatting.Indented);
            }
            catch
            {
                // If serialization throws, the panel still shows the base text and the solve keeps
                // going.
                return base.ToString();
            }
        }

        /// <summary>
        /// Works recursively. Nested dictionaries are rebuilt the same way, so an Asset at any
        /// depth goes out as its name.
        /// </summary>
        private static Dictionary<string, object?> Readable(Dictionary<string, object> dict)
        {
            Dictionary<string, object?> result = new();
            foreach (KeyValuePair<string, object> entry in dict)
            {
                if (entry.Value is Asset asset)
                    result[entry.Key] = asset.Name;
                else if (entry.Value is Dictionary<string, object> nested)
                    result[entry.Key] = Readable(nested);
                else
                    result[entry.Key] = entry.Value;
            }
            return result;
        }
    }
}
