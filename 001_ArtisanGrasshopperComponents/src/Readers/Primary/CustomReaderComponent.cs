using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using ArtisanGrasshopper.Properties;
using Grasshopper.GUI.Base;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// The reader of the custom section, which holds the user's own values. Its value ports are
    /// added and removed with the + and - of the component; each value's key is the port's name,
    /// and the control wired into it (a slider, a toggle, a value list, a panel) gives its type,
    /// its range or options, and its default. The record's value wins over the default when it
    /// fits the type and the range.
    /// </summary>
    public class CustomReaderComponent : GH_Component, IGH_VariableParameterComponent
    {
        public const string Section = "custom";

        private const int InJson = 0, InId = 1, FirstField = 2;
        private const int OutJson = 0, OutMaterial = 1, OutPartId = 2, OutScheme = 3, OutConfigurator = 4, FirstValue = 5;

        private int _insertedAt = -1;

        public CustomReaderComponent() : base("Custom Reader", "CustomReader",
            "Reads the values of your own geometry from the design JSON. Add a value with the + of the"
            + " component, name it, and wire into it what sets it today (a slider, a toggle, a value"
            + " list, a panel): that is its default, and its type, range and options. The output of the"
            + " same name gives the value of the record, or the default.",
            "Readers", "Global")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON",
                "Design JSON: the record with a 'custom' section, or that section alone as a flat record"
                + " with your values.", GH_ParamAccess.item);
            pManager.AddTextParameter("ID", "ID", ReaderJson.IdDescription + " This one is for a custom"
                + " section declared several times (see Output Format of Capsule Info: center and side):"
                + " it then reads its 'custom.<ID>' section, and its Scheme keys move under the same ID.",
                GH_ParamAccess.item);
            pManager[InJson].Optional = true;
            pManager[InId].Optional = true;
            // The first value, so that a fresh component already has a port for one.
            pManager.AddParameter(NewValueParam("value"));
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("JSON", "JSON", "The values as used, by name: wire into the"
                + " Scheme input of the Part of your geometry, so they are in the RESOLVED of the capsule."
                + " A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Material of the record ('material' in the"
                + " custom section). A value called 'material' is its default. Wire into the Material"
                + " input of the Part. GOLD_WHITE_18 when neither gives one.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix"
                + " (<section> or <section>.<id>), to wire into the Part ID input of the component that"
                + " builds it (or of a Part component).", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every value and its type (no"
                + " values): wire into Capsule Info.", GH_ParamAccess.item);
            pManager.AddTextParameter("Configurator", "Configurator", "JSON describing how each value is"
                + " offered, under \"fields\": type, default, minimum, maximum and step of a number,"
                + " options of a list. Wire into the Configurator Scheme input of Capsule Info.",
                GH_ParamAccess.item);
            pManager.AddParameter(NewValueParam("value"));
        }

        /// <summary>
        /// One value port: a plain item, and optional, so that an unwired value does not stop the
        /// component from solving.
        /// </summary>
        private static Param_GenericObject NewValueParam(string name) => new Param_GenericObject
        {
            Name = name, NickName = name, Access = GH_ParamAccess.item, Optional = true,
            Description = "A value of your geometry. Rename it: its name is its key in the record."
        };

        /// <summary>
        /// One value as the wire into it says it is: its key is its name, and its type, range and
        /// options come from the control it is wired from.
        /// </summary>
        private static Field Describe(IGH_Param input)
        {
            var field = new Field { Key = KeyOf(input.NickName) };
            // Only the first wire is read; a port fed by several sources takes its type, range and
            // options from the first alone, and a port with no wire gets no type here.
            var origin = input.Sources.Count > 0 ? input.Sources[0] : null;
            switch (origin)
            {
                case GH_NumberSlider slider:
                {
                    bool integer = slider.Slider.Type != GH_SliderAccuracy.Float;
                    field.Type = integer ? "integer" : "double";
                    field.Minimum = (double)slider.Slider.Minimum;
                    field.Maximum = (double)slider.Slider.Maximum;
                    // A slider that is neither Float nor Integer steps by 2, as an even slider
                    // does. A Float slider with 3 decimal places steps by 10^-3 = 0.001.
                    field.Step = integer
                        ? (slider.Slider.Type == GH_SliderAccuracy.Integer ? 1.0 : 2.0)
                        : Math.Pow(10.0, -slider.Slider.DecimalPlaces);
                    break;
                }
                case GH_BooleanToggle _:
                    field.Type = "boolean";
                    break;
                case GH_ValueList list:
                    field.Type = "string";
                    // The options are the texts of the list's items, with any item that gives no
                    // text left out and repeats kept once. They are compared without case in
                    // Within.
                    field.Options = list.ListItems.Select(item => TextOf(item.Value)).Where(text => text != null).Distinct().ToList();
                    break;
                case GH_Panel _:
                    field.Type = "string";
                    break;
            }
            return field;
        }

        /// <summary>
        /// The name as a key: lower case letters and digits, every other run of characters made one
        /// '_', and 'value' when nothing is left.
        /// </summary>
        private static string KeyOf(string name)
        {
            var key = new StringBuilder();
            // A null nickname reads as empty, so it ends as 'value'. For example "  Ring Size (mm)
            // " gives "ring_size_mm", and "--" gives "value".
            foreach (char caractere in (name ?? string.Empty).Trim())
            {
                if (char.IsLetterOrDigit(caractere)) key.Append(char.ToLowerInvariant(caractere));
                else if (key.Length > 0 && key[key.Length - 1] != '_') key.Append('_');
            }
            // This trims the '_' left behind by a trailing separator, as in "size-" to "size".
            string result = key.ToString().Trim('_');
            return result.Length == 0 ? "value" : result;
        }

        /// <summary>
        /// The text of what a wire hands over: the content of a text, number, integer or boolean, the
        /// goo's own text for anything else, and null for nothing.
        /// </summary>
        private static string TextOf(IGH_Goo goo)
        {
            switch (goo)
            {
                case null: return null;
                case GH_String text: return text.Value;
                // "R" with the invariant culture writes a double that reads back as the same
                // number, with a '.' whatever the machine's culture.
                case GH_Number number: return number.Value.ToString("R", CultureInfo.InvariantCulture);
                case GH_Integer integer: return integer.Value.ToString(CultureInfo.InvariantCulture);
                case GH_Boolean boolean: return boolean.Value ? "true" : "false";
                default: return goo.ToString();
            }
        }

        /// <summary>The type a wire gives where its source says none: what it hands over.</summary>
        private static string TypeOf(IGH_Goo goo)
        {
            switch (goo)
            {
                case GH_Boolean _: return "boolean";
                case GH_Integer _: return "integer";
                case GH_Number _: return "double";
                default: return "string";
            }
        }

        /// <summary>
        /// One value converted to its declared type, or null when it cannot be.
        /// </summary>
        private static object Convert(object raw, string type)
        {
            if (raw is IGH_Goo goo)
            {
                switch (type)
                {
                    // GH_Conversion.Both lets the default accept a primary or a secondary
                    // conversion, so a text such as "3.5" wired into a double can still pass.
                    case "double": return GH_Convert.ToDouble(goo, out double d, GH_Conversion.Both) ? (object)d : null;
                    case "integer": return GH_Convert.ToInt32(goo, out int i, GH_Conversion.Both) ? (object)i : null;
                    case "boolean": return GH_Convert.ToBoolean(goo, out bool b, GH_Conversion.Both) ? (object)b : null;
                    default: return TextOf(goo);
                }
            }
            // A JSON null counts as no value. Objects and arrays are not JValue, so they give null
            // and the record's value is treated as wrong.
            if (!(raw is JValue token) || token.Type == JTokenType.Null) return null;
            try
            {
                switch (type)
                {
                    case "double":
                        // A number token is taken as it is. Only a text token is parsed, and that
                        // parse uses the invariant culture, so "2,5" fails rather than reading as
                        // 2.5.
                        return token.Type == JTokenType.Float || token.Type == JTokenType.Integer ? (object)token.Value<double>()
                            : double.TryParse(token.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : null;
                    case "integer":
                        // A float in the record is rounded for an integer field, so 2.5 gives 2 by
                        // banker's rounding and 3.7 gives 4. An integer token beyond the Int32
                        // range throws, and the catch turns it into null.
                        return token.Type == JTokenType.Integer ? (object)token.Value<int>() :
                               token.Type == JTokenType.Float ? (object)(int)Math.Round(token.Value<double>()) :
                               int.TryParse(token.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? (object)i : null;
                    case "boolean":
                        return token.Type == JTokenType.Boolean ? (object)token.Value<bool>() :
                            bool.TryParse(token.ToString(), out bool b) ? (object)b : null;
                    default:
                        return token.ToString();
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>One value taken as the GH_Goo a wire hands over, typed for the port's display.</summary>
        private static IGH_Goo GooOf(object value)
        {
            switch (value)
            {
                case double d: return new GH_Number(d);
                case int i: return new GH_Integer(i);
                case bool b: return new GH_Boolean(b);
                default: return new GH_String(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Before the solution, each value output takes the key of the input beside it as its name.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            // This covers only the pairs that exist on both sides, so it cannot index past either
            // list if their counts differ.
            int count = Math.Min(Params.Input.Count - FirstField, Params.Output.Count - FirstValue);
            for (int index = 0; index < count; index++)
            {
                string key = KeyOf(Params.Input[FirstField + index].NickName);
                var output = Params.Output[FirstValue + index];
                // The name is only set when it changed, which keeps the outputs as they are when
                // nothing moved.
                if (output.NickName == key) continue;
                output.NickName = key;
                output.Name = key;
            }
            base.BeforeSolveInstance();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            if (!ReaderJson.TryReadId(this, DA, InId, out string id)) return;
            DA.SetData(OutPartId, ReaderJson.Path(Section, id));

            object jsonInput = null;
            DA.GetData(InJson, ref jsonInput);
            // When there is no document, the JSON does not parse, or the section is missing or not
            // an object, an empty section is used. Every value then falls back to its wire.
            var section = (ReaderJson.TryParse(this, jsonInput, out JObject document)
                ? ReaderJson.Section(document, Section, id) : null) as JObject ?? new JObject();

            // The values as used, the type of each, and how each is offered.
            var resolved = new Dictionary<string, object>();
            // The material is always declared as a string, even when no value port is named
            // 'material'.
            var types = new JObject { ["custom.material"] = "string" };
            var offers = new JObject();
            var keys = new HashSet<string>();

            for (int index = 0; FirstField + index < Params.Input.Count; index++)
            {
                var input = Params.Input[FirstField + index];
                var field = Describe(input);
                string key = field.Key;
                // Two nicknames can give the same key, for example "Ring Size" and "ring-size".
                // The whole solution stops here, so no outputs are set past this point except Part
                // ID.
                if (!keys.Add(key))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Two values are called '" + key + "':"
                        + " give each one its own name.");
                    return;
                }

                IGH_Goo wire = null;
                DA.GetData(FirstField + index, ref wire);

                // The type: the control the wire comes from, then what the wire hands over.
                if (field.Type == null) field.Type = TypeOf(wire);
                string declared = field.Type;
                // The wire's value is the default. It also stands as the fallback for a record
                // value outside the options.
                object own = wire == null ? null : Convert(wire, declared);
                object value = own;
                if (section[key] != null && section[key].Type != JTokenType.Null)
                {
                    // The record's value is typed like the wire. A value of the wrong type keeps
                    // the default, and one of the right type is bounded by Within.
                    object read = Convert(section[key], declared);
                    if (read == null)
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{key}: the record gives '{section[key]}',"
                            + $" which is not a {declared}; the default is used.");
                    else
                        value = Within(field, read, own);
                }

                types["custom." + key] = declared;
                // The offer takes the wire's value as its default, never the record's, so the
                // configurator shows the control's own value.
                offers["custom." + key] = Offer(field, own);
                if (value == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, key + ": nothing is wired into it and the"
                        + " record does not set it; it has no value.");
                }
                else
                {
                    resolved[key] = value;
                    // A value port without an output beside it still counts in the JSON; only its
                    // output is skipped.
                    if (FirstValue + index < Params.Output.Count) DA.SetData(FirstValue + index, GooOf(value));
                }
            }

            // This is set after the loop, so a value port whose key is '__section' is overwritten
            // by the section name.
            resolved["__section"] = Section;
            DA.SetData(OutJson, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(resolved));

            // The order is a non-empty string 'material' value port, then the section's
            // 'material', then GOLD_WHITE_18. A non-string 'material' in the section would throw
            // in Value<string>.
            DA.SetData(OutMaterial, (resolved.TryGetValue("material", out object material) && material is string text && text.Length > 0)
                ? text : section.Value<string>("material") ?? "GOLD_WHITE_18");
            DA.SetData(OutScheme, ReaderJson.SchemeForId(new JObject(types).ToString(Formatting.Indented), Section, id));
            // The configurator's fields go through the same SchemeForId as the scheme, so their
            // keys move under the ID in the same way.
            var fields = JObject.Parse(ReaderJson.SchemeForId(offers.ToString(Formatting.Indented), Section, id));
            var configurator = new JObject { ["fields"] = fields };
            DA.SetData(OutConfigurator, configurator.ToString(Formatting.Indented));
        }

        /// <summary>The value within the bounds or options of its field, with a warning when it is not.</summary>
        private object Within(Field field, object value, object fallback)
        {
            if (value is double || value is int)
            {
                double number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
                double bounded = number;
                if (field.Minimum.HasValue && bounded < field.Minimum.Value) bounded = field.Minimum.Value;
                if (field.Maximum.HasValue && bounded > field.Maximum.Value) bounded = field.Maximum.Value;
                // A value inside the bounds comes back as it was, with its int or double type. A
                // field with no bounds always ends here for numbers.
                if (bounded == number) return value;

                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, FormattableString.Invariant(
                    $"{field.Key}: the record gives {number}, outside {field.Minimum}..{field.Maximum}; {bounded} is used."));
                // An int field stays an int after bounding. For example 12 with a maximum of 10.5
                // gives 10, since 10.5 rounds to even.
                return value is int ? (object)(int)Math.Round(bounded) : bounded;
            }
            // Only texts are checked against the options. A value that differs only in case passes
            // and is kept in the record's own case.
            if (field.Options != null && value is string text && !field.Options.Contains(text, StringComparer.OrdinalIgnoreCase))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"{field.Key}: the record gives '{text}',"
                    + $" which is not one of the options ({string.Join(", ", field.Options)}); the default is used.");
                return fallback;
            }
            return value;
        }

        /// <summary>What one field is offered to be: its type, default, range, step and options.</summary>
        private static JObject Offer(Field field, object fallback)
        {
            var offer = new JObject { ["type"] = field.Type };
            // JToken.FromObject keeps the type of the default, so an integer default is written as
            // 3, not 3.0.
            if (fallback != null) offer["default"] = JToken.FromObject(fallback);
            if (field.Minimum.HasValue) offer["min"] = field.Minimum.Value;
            if (field.Maximum.HasValue) offer["max"] = field.Maximum.Value;
            if (field.Step.HasValue) offer["step"] = field.Step.Value;
            if (field.Options != null) offer["options"] = new JArray(field.Options);
            return offer;
        }

        // ============================ The value ports ============================

        public bool CanInsertParameter(GH_ParameterSide side, int index) => side == GH_ParameterSide.Input && index >= FirstField;
        /// <summary>
        /// Only value ports can be added or removed; JSON and ID stay as they are. The outputs
        /// follow the inputs in VariableParameterMaintenance.
        /// </summary>
        public bool CanRemoveParameter(GH_ParameterSide side, int index) => side == GH_ParameterSide.Input && index >= FirstField;

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // The place of the new input is kept so that maintenance can put its output at the
            // matching place rather than at the end.
            if (side == GH_ParameterSide.Input) _insertedAt = index;
            // An input gets the first free name; an output is renamed after its input.
            return NewValueParam(side == GH_ParameterSide.Input ? FreeName() : "value");
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            if (side == GH_ParameterSide.Input)
            {
                // The output beside an input sits at the same offset: input FirstField + n pairs
                // with output FirstValue + n.
                int output = FirstValue + (index - FirstField);
                if (output >= FirstValue && output < Params.Output.Count) Params.UnregisterOutputParameter(Params.Output[output]);
            }
            return true;
        }

        public void VariableParameterMaintenance()
        {
            int count = Params.Input.Count - FirstField;

            while (Params.Output.Count - FirstValue < count)
            {
                // Once the first missing output has been placed at the insert position, the rest
                // are added at the end.
                int where = _insertedAt >= FirstField ? FirstValue + (_insertedAt - FirstField) : Params.Output.Count;
                Params.RegisterOutputParam(NewValueParam("value"), Math.Min(where, Params.Output.Count));
                _insertedAt = -1;
            }
            while (Params.Output.Count - FirstValue > count && Params.Output.Count > FirstValue)
                Params.UnregisterOutputParameter(Params.Output[Params.Output.Count - 1]);
            // The insert position is cleared even when no output was added, so a stale one is
            // never used by a later call.
            _insertedAt = -1;

            for (int index = 0; index < count; index++)
            {
                var input = Params.Input[FirstField + index];
                // Ports restored from a file or changed by hand are put back to optional items, so
                // an unwired value never stops the solution.
                input.Optional = true;
                input.Access = GH_ParamAccess.item;
                string key = KeyOf(input.NickName);

                // The port's name follows its nickname.
                input.Name = input.NickName;

                // The loop assumes the outputs now match the inputs one for one, which the two
                // while loops above make sure of.
                var output = Params.Output[FirstValue + index];
                output.Name = key;
                output.NickName = key;
            }
        }

        /// <summary>The first free name among the value ports: 'value', then 'value_2', 'value_3'...</summary>
        private string FreeName()
        {
            var taken = new HashSet<string>(Params.Input.Skip(FirstField).Select(p => KeyOf(p.NickName)));
            if (!taken.Contains("value")) return "value";
            // The loop always ends, because the set of names is finite.
            for (int number = 2; ; number++)
                if (!taken.Contains("value_" + number)) return "value_" + number;
        }

        public override bool IsPreviewCapable => false;
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Resources.CAPSULE_INFO;
        public override Guid ComponentGuid => new Guid("6E1F3B72-8C45-4D9A-B0E7-2A5C9F4D1E83");

        /// <summary>One value of the record, as the wires speak of it and as the configurator offers it.</summary>
        private sealed class Field
        {
            public string Key;
            public string Type;          // one of string, double, integer, boolean
            public double? Minimum;
            public double? Maximum;
            public double? Step;
            public List<string> Options; // what a value list says
        }
    }
}
