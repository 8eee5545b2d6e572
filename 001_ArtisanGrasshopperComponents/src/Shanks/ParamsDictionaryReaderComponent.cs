using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ArtisanGrasshopper.Components.Shanks
{
    /// <summary>
    /// Base of every "Deconstruct a Params Dictionary" component — the reader counterpart of
    /// <c>ParamsDictionaryComponent</c>.
    ///
    /// Its single input accepts what a params component emits and what a Scheme emits, so either can feed it
    /// directly:
    /// <list type="bullet">
    /// <item>a dictionary (the params component's output, or a Scheme's);</item>
    /// <item>JSON text (a Scheme's output, or a Panel holding one).</item>
    /// </list>
    /// <see cref="TryFind"/> matches a parameter by its key, its snake_case form, the prefixed snake_case
    /// form, or an alternative key. A parameter with no match, or whose value does not convert to its type,
    /// is skipped — so an output stays empty unless its dictionary entry exists and holds that type.
    ///
    /// <see cref="AssetByName"/> resolves a Scheme's upper-case value (e.g. "ANCHOR_PILE") to a stored asset
    /// name ("Anchor Pile").
    ///
    /// Every read value is also gathered into one <em>connector</em> dictionary (its last output) —
    /// the same key/value shape as the params component's output, so a single wire carries the whole
    /// reading — see <see cref="BuildConnector(JObject)"/>.
    /// </summary>
    public abstract class ParamsDictionaryReaderComponent : GH_Component
    {
        internal abstract ParamSpec[] Specs { get; }
        /// <summary>
        /// Empty or null disables the prefixed lookup in TryFind.
        /// </summary>
        protected abstract string SchemePrefix { get; }

        /// <summary>
        /// One shared prototype per reader type, used by <see cref="Connector{T}"/> to reach a reader's specs.
        /// </summary>
        private static readonly Dictionary<Type, ParamsDictionaryReaderComponent> Prototypes =
            new Dictionary<Type, ParamsDictionaryReaderComponent>();

        protected ParamsDictionaryReaderComponent(string name, string nick, string description,
            string category, string subCategory) : base(name, nick, description, category, subCategory)
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Untyped at the wire level: a dictionary or JSON text.
            pManager.AddGenericParameter("Dictionary", "Dict",
                "Dictionary (Scheme output or params dictionary) or JSON text",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            foreach (var spec in Specs)
            {
                switch (spec.Type)
                {
                    case ParamSpec.Kind.Number: pManager.AddNumberParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Integer: pManager.AddIntegerParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Boolean: pManager.AddBooleanParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Text: pManager.AddTextParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    // An Asset is emitted as-is.
                    case ParamSpec.Kind.Asset: pManager.AddGenericParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                }
            }

            // All together, in the shape of a params dictionary — one wire carries the whole reading.
            pManager.AddGenericParameter("Connector", "Connector",
                "Every value found as a dictionary, for a one-wire connection to the matching Params component.",
                GH_ParamAccess.item);
        }

        /// <summary>
        /// Additional keys (besides the key, its snake_case and prefixed forms) a reader recognises.
        /// </summary>
        protected virtual IEnumerable<string> AlternativeKeys(string key) => Array.Empty<string>();

        /// <summary>
        /// Resolves an Asset value that did not arrive as an Asset, by name, among the locally stored assets.
        /// </summary>
        protected virtual Asset ResolveAsset(string key, string name) =>
            AssetByName(AssetsLocalService.GetAssets(), name);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            GH_ObjectWrapper wrapper = null;
            // A missing or null input leaves every output, the connector included, empty with no
            // message.
            if (!DA.GetData(0, ref wrapper) || wrapper?.Value == null) return; // .Value is the Goo's value

            object input = wrapper.Value;
            // Panel text is unwrapped to a plain string; other Goo are unwrapped to their script
            // value, which may itself be a dictionary.
            if (input is GH_String gs) input = gs.Value;          // a panel holds text
            else if (input is IGH_Goo goo) input = goo.ScriptVariable();

            // Resolve the input to a key/value map — either a dictionary as-is, or JSON text parsed into one.
            var src = input as Dictionary<string, object>;
            if (src == null && input is string json && !string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    // Only a JSON object is accepted; an array or scalar throws and is reported as
                    // invalid JSON.
                    var obj = JObject.Parse(json);
                    src = new Dictionary<string, object>();
                    foreach (var p in obj.Properties())
                        src[p.Name] = p.Value is JValue jv ? jv.Value : p.Value.ToString();
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Invalid JSON: {e.Message}");
                    return;
                }
            }

            if (src == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary or JSON text.");
                return;
            }

            // Copied into a case-insensitive map so that "Height", "height" and "HEIGHT" all
            // match; when two keys differ only by case, the later one wins.
            var lookup = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var kv in src) lookup[kv.Key] = kv.Value;

            var specs = Specs;
            var connector = new Dictionary<string, object>();
            int matched = 0;

            for (int i = 0; i < specs.Length; i++)
            {
                // A key present with a null value counts as missing and does not raise the matched
                // count.
                if (!TryFind(lookup, specs[i].Key, out object raw) || raw == null) continue;
                // Counted before conversion, so a value that fails to convert still counts in
                // Message, for example 3/5 with only two outputs set.
                matched++;
                try
                {
                    switch (specs[i].Type)
                    {
                        case ParamSpec.Kind.Number: { double v = Convert.ToDouble(raw, CultureInfo.InvariantCulture); DA.SetData(i, v); connector[specs[i].Key] = v; break; }
                        // Going through double lets "2.7" or 2.7 convert; Convert.ToInt32 rounds
                        // half to even, so 2.5 gives 2 and 3.5 gives 4.
                        case ParamSpec.Kind.Integer: { int v = Convert.ToInt32(Convert.ToDouble(raw, CultureInfo.InvariantCulture)); DA.SetData(i, v); connector[specs[i].Key] = v; break; }
                        // Numeric values convert as non-zero equals true; text must read "true" or
                        // "false", so "1" fails and is skipped.
                        case ParamSpec.Kind.Boolean: { bool v = Convert.ToBoolean(raw); DA.SetData(i, v); connector[specs[i].Key] = v; break; }
                        case ParamSpec.Kind.Text: { string v = raw.ToString(); DA.SetData(i, v); connector[specs[i].Key] = v; break; }
                        case ParamSpec.Kind.Asset:
                            // An Asset arrives directly (a params component's output), or resolves by name
                            // through ResolveAsset, the derived reader's extension point.
                            var asset = (raw as ShapesKernel.Models.Asset) ?? ResolveAsset(specs[i].Key, raw.ToString());
                            if (asset != null) { DA.SetData(i, new GH_ObjectWrapper(asset)); connector[specs[i].Key] = asset; }
                            break;
                    }
                }
                catch { /* value did not convert to this parameter's type — leave it unset */ }
            }

            // The connector is output index Specs.Length, the extra output registered after every
            // spec.
            DA.SetData(specs.Length, new GH_ObjectWrapper(connector));
            // Shown on the component as matched entries against declared parameters, for example
            // 4/6.
            Message = $"{matched}/{specs.Length}";
        }

        /// <summary>
        /// The connector one read dictionary becomes, built the same way <see cref="SolveInstance"/> does it:
        /// every value that is found and converts to its parameter, keyed by the parameter's input key.
        /// </summary>
        internal Dictionary<string, object> BuildConnector(JObject obj)
        {
            // Case-insensitive like SolveInstance's lookup, so both match keys in the same way.
            var src = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // A null object yields an empty connector rather than an error.
            if (obj != null)
                foreach (var p in obj.Properties())
                    src[p.Name] = p.Value is JValue jv ? jv.Value : p.Value.ToString();

            var connector = new Dictionary<string, object>();
            foreach (var spec in Specs)
            {
                if (!TryFind(src, spec.Key, out object raw) || raw == null) continue;
                try
                {
                    switch (spec.Type)
                    {
                        case ParamSpec.Kind.Number: connector[spec.Key] = Convert.ToDouble(raw, CultureInfo.InvariantCulture); break;
                        case ParamSpec.Kind.Integer: connector[spec.Key] = Convert.ToInt32(Convert.ToDouble(raw, CultureInfo.InvariantCulture)); break;
                        case ParamSpec.Kind.Boolean: connector[spec.Key] = Convert.ToBoolean(raw); break;
                        case ParamSpec.Kind.Text: connector[spec.Key] = raw.ToString(); break;
                        case ParamSpec.Kind.Asset:
                            var asset = (raw as ShapesKernel.Models.Asset) ?? ResolveAsset(spec.Key, raw.ToString());
                            if (asset != null) connector[spec.Key] = asset;
                            break;
                    }
                }
                catch { /* value did not convert to this parameter's type — leave it unset */ }
            }
            return connector;
        }

        /// <summary>
        /// The connector dictionary for the given reader type and dictionary: the reader component is created
        /// once per type, kept in <see cref="Prototypes"/>, and used to reach its spec list.
        /// </summary>
        internal static Dictionary<string, object> Connector<T>(JObject obj, GH_Component host)
            where T : ParamsDictionaryReaderComponent, new()
        {
            ParamsDictionaryReaderComponent reader;
            // The lock guards the shared cache only; BuildConnector runs outside it on a shared
            // instance.
            lock (Prototypes)
            {
                if (!Prototypes.TryGetValue(typeof(T), out reader))
                    Prototypes[typeof(T)] = reader = new T();
            }
            return reader.BuildConnector(obj);
        }

        /// <summary>
        /// Matches an entry by the key itself, its snake_case form, the Scheme's prefixed snake_case form,
        /// and finally any of the reader's alternative keys.
        /// </summary>
        private bool TryFind(Dictionary<string, object> lookup, string key, out object value)
        {
            var snake = ToSnake(key);
            // Order sets precedence: when several forms exist, the exact key wins over snake_case,
            // prefixed and alternative keys.
            if (lookup.TryGetValue(key, out value)) return true;       // dictionary's own key
            if (lookup.TryGetValue(snake, out value)) return true;     // snake_case
            // The prefix is joined with no separator, so it must carry its own trailing underscore
            // if one is wanted.
            if (!string.IsNullOrEmpty(SchemePrefix) && lookup.TryGetValue(SchemePrefix + snake, out value)) return true; // a Scheme's prefixed label
            foreach (var alt in AlternativeKeys(key))                  // the reader's alternative keys
                if (lookup.TryGetValue(alt, out value)) return true;
            value = null;
            return false;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Matches an Asset by name against an upper-case normalisation with spaces replaced by underscores
        /// ("ANCHOR_PILE" for an asset named "Anchor Pile").
        /// </summary>
        internal static Asset AssetByName(Asset[] pool, string name)
        {
            if (pool == null || string.IsNullOrWhiteSpace(name)) return null;
            var want = NormalizeName(name);
            // Comparison is exact after normalising, so "anchor  pile" with two spaces does not
            // match "Anchor Pile".
            foreach (var a in pool) if (a != null && NormalizeName(a.Name) == want) return a;
            return null;
        }

        private static string NormalizeName(string s) =>
            string.IsNullOrWhiteSpace(s) ? string.Empty : s.Trim().ToUpperInvariant().Replace(" ", "_");

        protected static string ToSnake(string name)
        {
            var sb = new StringBuilder();
            for (int c = 0; c < name.Length; c++)
            {
                char ch = name[c];
                // Each capital starts a new segment, so "HTMLSize" becomes "h_t_m_l_size", with no
                // grouping of acronyms.
                if (char.IsUpper(ch) && c > 0) sb.Append('_');
                sb.Append(char.ToLowerInvariant(ch));
            }
            return sb.ToString();
        }
    }
}
