/*
 * Two Grasshopper parameters each deliver one string on branch {0}: one carries a JSON design
 * record and the other a RENDER or MANUFACTURING mode, and each has a canvas box that shows where
 * its value came from. Compute pushes values through AssignContextualData or
 * AssignContextualDataTree, which store them and expire the solution. CollectVolatileData_Custom
 * then takes the first stored value. When wires are attached, OnVolatileDataCollected replaces the
 * collected data with the first non-blank wired text. Each parameter normalises its value before
 * output and writes a status string that its attributes class reads while drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>
    /// The input of a Knowledge Capsule: outputs the design record that arrives from Compute (or from a wired test
    /// panel; an empty record otherwise). It is a parameter rather than a component because Compute hands it values
    /// while injecting data (IGH_ContextualParameter).
    ///
    /// Contract: Compute names it by its fixed nickname (that is the name), RH_IN:100:GLOBAL, with no group needed.
    ///
    /// The record is normalised here too: dotted keys ("part.source.name.unit") are nested into a per-part shape.
    /// Nothing else in the record is touched.
    /// </summary>
    public class CapsuleInputParam : GH_Param<GH_String>, IGH_ContextualParameter
    {
        /// <summary>
        /// Used as both the constructor nickname and the nickname that Read forces back, so the
        /// name Compute looks up cannot drift.
        /// </summary>
        public const string ComputeName = "RH_IN:100:GLOBAL";

        /// <summary>
        /// Returned for blank, missing or unparsable input, so downstream readers always get an
        /// object text.
        /// </summary>
        private const string EmptyRecord = "{}";

        /// <summary>
        /// Null until Compute assigns data; only its first entry is ever read, and any others are
        /// ignored.
        /// </summary>
        private List<string> _contextual;

        /// <summary>
        /// Status text drawn in the lower half of the box by CapsuleInputAttributes; it is
        /// rewritten on every data collection.
        /// </summary>
        internal string RecordSource = "no record";

        public CapsuleInputParam()
            : base(new GH_InstanceDescription(
                "Capsule Input",
                ComputeName,
                "The input of a Knowledge Capsule: outputs the design record that arrives from Compute (or from a " +
                "wired test panel; an empty record otherwise). Wire it into the readers. Compute finds it by its " +
                "name, RH_IN:100:GLOBAL, with no group needed.",
                "Capsules",
                "Bespoke"))
        {
            // The nickname is the lookup key for Compute, so users are not allowed to rename it.
            this.MutableNickName = false;
        }

        public override void CreateAttributes()
        {
            m_attributes = new CapsuleInputAttributes(this);
        }

        protected override void CollectVolatileData_Custom()
        {
            // An empty contextual list counts the same as none: the record becomes null, and
            // Normalize turns it into "{}".
            var record = _contextual != null && _contextual.Count > 0 ? _contextual[0] : null;
            RecordSource = record != null ? "record from Compute" : "no record";
            // Exactly one item is always output, even when nothing arrived.
            m_data.Append(new GH_String(Normalize(record)), new GH_Path(0));
        }

        protected override void OnVolatileDataCollected()
        {
            base.OnVolatileDataCollected();
            // With no wires the contextual result from CollectVolatileData_Custom stays as it is.
            if (SourceCount == 0) return;

            // A wired panel overrides whatever Compute was supposed to inject.
            var texts = m_data.AllData(true).OfType<GH_String>()
                .Select(s => s.Value).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            // Only non-blank texts are counted, so two wires where one is blank raise no warning.
            if (texts.Count > 1)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    "Several records are wired: the first one is used.");
            RecordSource = texts.Count > 0 ? "wired record" : "no record";

            // Clearing first leaves only the single normalised record; if every wired text is
            // blank the output is "{}" and the status reads "no record".
            m_data.Clear();
            m_data.Append(new GH_String(Normalize(texts.Count == 0 ? null : texts[0])), new GH_Path(0));
        }

        public string Prompt => "Design record (JSON, nested by part)";
        /// <summary>
        /// The contextual metadata declares zero or one value, matching the single record read from
        /// _contextual.
        /// </summary>
        public int AtLeast => 0;
        public int AtMost => 1;
        public bool Immediate => false;

        public IEnumerable<object> ContextualData => _contextual;

        /// <summary>
        /// Returning false means data arrives only through the two Assign methods.
        /// </summary>
        public bool AutoAssignContextualData(GH_ParameterContext context) => false;

        /// <summary>
        /// GH_String items are unwrapped, other non-null items go through ToString, and nulls are
        /// dropped, so list order follows the input minus the nulls.
        /// </summary>
        public void AssignContextualData(IEnumerable data)
        {
            var list = new List<string>();
            if (data != null)
                foreach (var item in data)
                {
                    if (item is GH_String gh) list.Add(gh.Value);
                    else if (item != null) list.Add(item.ToString());
                }
            SetContextual(list);
        }

        /// <summary>
        /// Only non-null tree items are kept, in the order AllData yields them across branches.
        /// </summary>
        public void AssignContextualDataTree(DataTree<GH_String> tree)
        {
            var list = new List<string>();
            if (tree != null)
                foreach (var item in tree.AllData())
                    if (item != null) list.Add(item.Value);
            SetContextual(list);
        }

        /// <summary>
        /// The list is replaced, not appended, and the solution is expired so the next solve
        /// collects the new record.
        /// </summary>
        private void SetContextual(List<string> list)
        {
            _contextual = list;
            ExpireSolution(false);
        }

        // ---------------------------------------------------------------- normalisation

        private string Normalize(string record)
        {
            // Null, empty and whitespace records all map to "{}" without a warning.
            if (string.IsNullOrWhiteSpace(record)) return EmptyRecord;

            JObject parsed;
            try
            {
                parsed = JObject.Parse(record);
            }
            catch (JsonException e)
            {
                // Invalid JSON degrades to an empty record with a warning instead of failing the
                // solution.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                    $"The record is not valid JSON and was read as empty: {e.Message}");
                return EmptyRecord;
            }

            // Output is compact JSON with no indentation.
            return Nest(parsed).ToString(Formatting.None);
        }

        /// <summary>
        /// Nests dotted keys ("a.b.c": value) into the per-part shape ("a": {"b": {"c": value}}).
        /// A key that holds an object is nested recursively; if several keys name the same part and both values are
        /// objects they are merged, otherwise the later key wins.
        /// </summary>
        private static JObject Nest(JObject flat)
        {
            // Keys are processed in document order. For {"wall.left.height.mm": 3, "wall": {"x":
            // 1}} the first key builds wall→left→height with mm = 3. The second key nests {"x": 1}
            // and merges it into the existing wall object, giving {"wall": {"left": {...}, "x":
            // 1}}.
            var result = new JObject();
            foreach (var pair in flat.Properties())
            {
                // A key without dots yields one segment, so the loop below is skipped and the key
                // is set directly on the result.
                var path = pair.Name.Split('.');
                var parent = result;
                for (var i = 0; i < path.Length - 1; i++)
                {
                    // An intermediate segment that holds a non-object value, such as a scalar set
                    // by an earlier key "wall": 5, is replaced by a new object, and that earlier
                    // value is lost.
                    if (!(parent[path[i]] is JObject child))
                    {
                        child = new JObject();
                        parent[path[i]] = child;
                    }
                    parent = child;
                }

                var leaf = path[path.Length - 1];
                // Object values are nested recursively so their own dotted keys are expanded too;
                // other values are copied with DeepClone into the new tree.
                var value = pair.Value is JObject nested ? Nest(nested) : (JToken) pair.Value.DeepClone();

                // Merging keeps the properties of both objects; any other collision overwrites, so
                // the later key wins.
                if (parent[leaf] is JObject existing && value is JObject incoming)
                    existing.Merge(incoming);
                else
                    parent[leaf] = value;
            }
            return result;
        }

        public override bool Read(GH_IReader reader)
        {
            var result = base.Read(reader);
            // After loading a saved file the nickname is reset, so a file stored under another
            // nickname still answers to the Compute name.
            NickName = ComputeName;
            return result;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.GLOBAL_JSON;
        public override Guid ComponentGuid => new Guid("B5C2E8A1-4F7D-4C3B-9A6E-1D8F2C7B5E90");
    }

    /// <summary>
    /// String box drawing just "Capsule Input" and the record source.
    /// </summary>
    public class CapsuleInputAttributes : GH_FloatingParamAttributes
    {
        /// <summary>
        /// The fixed size replaces whatever size the base layout computed; only the position is
        /// kept.
        /// </summary>
        private const float BoxWidth = 170f;
        private const float BoxHeight = 44f;

        /// <summary>
        /// Typed reference used to read RecordSource, which the base Owner does not expose.
        /// </summary>
        private readonly CapsuleInputParam _owner;

        public CapsuleInputAttributes(CapsuleInputParam owner) : base(owner)
        {
            _owner = owner;
        }

        protected override void Layout()
        {
            base.Layout();
            Bounds = new RectangleF(Bounds.X, Bounds.Y, BoxWidth, BoxHeight);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            // Wires and every channel other than Objects are left to the base class.
            if (channel != GH_CanvasChannel.Objects)
            {
                base.Render(canvas, graphics, channel);
                return;
            }

            var palette = GH_CapsuleRenderEngine.GetImpliedPalette(Owner);
            // The text colour follows the selected and locked state through the implied style.
            var style = GH_CapsuleRenderEngine.GetImpliedStyle(palette, Selected, Owner.Locked, false);

            using (var capsule = GH_Capsule.CreateCapsule(Bounds, palette, 3, 6))
            {
                // This box draws only an output grip, while the mode box draws both input and
                // output grips.
                capsule.AddOutputGrip(OutputGrip.Y);
                capsule.Render(graphics, Selected, Owner.Locked, false);
            }

            var centred = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };

            using (var format = centred)
            using (var brush = new SolidBrush(style.Text))
            {
                // NoWrap with ellipsis trimming keeps a long status on one line and cuts it with
                // "…".
                format.FormatFlags |= StringFormatFlags.NoWrap;
                // Each text row is half the box minus a 3-pixel inset: for height 44 the top row
                // starts at Y+3 and the bottom at Y+22, each 19 high.
                var top = new RectangleF(Bounds.X, Bounds.Y + 3f, Bounds.Width, Bounds.Height / 2f - 3f);
                var bottom = new RectangleF(Bounds.X, Bounds.Y + Bounds.Height / 2f, Bounds.Width, Bounds.Height / 2f - 3f);
                graphics.DrawString("Capsule Input", GH_FontServer.StandardBold, brush, top, format);
                graphics.DrawString(_owner.RecordSource, GH_FontServer.Small, brush, bottom, format);
            }
        }
    }

    /// <summary>
    /// The computation mode of a Knowledge Capsule (RENDER or MANUFACTURING), declared as a parameter for the same
    /// reason as <see cref="CapsuleInputParam"/>: Compute resolves it by its name (RH_IN:000:MODE) while injecting
    /// values.
    ///
    /// Contract: Compute names it by its fixed nickname (that is the name), RH_IN:000:MODE, with no group needed.
    /// </summary>
    public class CapsuleModeParam : GH_Param<GH_String>, IGH_ContextualParameter
    {
        public const string ComputeName = "RH_IN:000:MODE";
        /// <summary>
        /// Normalize returns only these two values.
        /// </summary>
        public const string Render = "RENDER";
        public const string Manufacturing = "MANUFACTURING";

        private List<string> _contextual;

        /// <summary>
        /// Shows RENDER before the first collection, because RENDER is the default mode.
        /// </summary>
        internal string ModeSource = Render;

        public CapsuleModeParam()
            : base(new GH_InstanceDescription(
                "Capsule Mode",
                ComputeName,
                "The computation mode of a Knowledge Capsule: RENDER (default) or MANUFACTURING, as the backend sends " +
                "it (or a wired test panel). Wire it into the Computation Mode inputs and into Capsule Output. Compute " +
                "finds it by its name, RH_IN:000:MODE, with no group needed.",
                "Capsules",
                "Bespoke"))
        {
            this.MutableNickName = false;
        }

        public override void CreateAttributes()
        {
            m_attributes = new CapsuleModeAttributes(this);
        }

        protected override void CollectVolatileData_Custom()
        {
            var hasContextual = _contextual != null && _contextual.Count > 0;
            // A missing or empty contextual list gives Normalize(null), which yields RENDER.
            var mode = Normalize(hasContextual ? _contextual[0] : null);
            // The "(Compute)" suffix appears only when a contextual value existed; otherwise the
            // bare mode is shown.
            ModeSource = hasContextual ? $"{mode} (Compute)" : mode;
            m_data.Append(new GH_String(mode), new GH_Path(0));
        }

        protected override void OnVolatileDataCollected()
        {
            base.OnVolatileDataCollected();
            if (SourceCount == 0) return;

            // A wired panel overrides whatever Compute was supposed to inject.
            var texts = m_data.AllData(true).OfType<GH_String>()
                .Select(s => s.Value).Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
            // Unlike the record parameter, several wired values raise no warning; the first
            // non-blank one is used.
            var mode = Normalize(texts.Count == 0 ? null : texts[0]);
            ModeSource = $"{mode} (wired)";

            m_data.Clear();
            m_data.Append(new GH_String(mode), new GH_Path(0));
        }

        public static string Normalize(string text)
        {
            var t = (text ?? string.Empty).Trim().ToUpperInvariant();
            // Trimmed and upper-cased before comparison: " manufacture " and "Manufacturing" both
            // give MANUFACTURING, and anything else, including null, gives RENDER.
            return t == Manufacturing || t == "MANUFACTURE" ? Manufacturing : Render;
        }

        public string Prompt => "Computation mode (rendering or manufacturing)";
        public int AtLeast => 0;
        public int AtMost => 1;
        public bool Immediate => false;

        public IEnumerable<object> ContextualData => _contextual;

        public bool AutoAssignContextualData(GH_ParameterContext context) => false;

        /// <summary>
        /// Same conversion as in CapsuleInputParam: GH_String is unwrapped, ToString is used for
        /// other items, and nulls are dropped.
        /// </summary>
        public void AssignContextualData(IEnumerable data)
        {
            var list = new List<string>();
            if (data != null)
                foreach (var item in data)
                {
                    if (item is GH_String gh) list.Add(gh.Value);
                    else if (item != null) list.Add(item.ToString());
                }
            SetContextual(list);
        }

        public void AssignContextualDataTree(DataTree<GH_String> tree)
        {
            var list = new List<string>();
            if (tree != null)
                foreach (var item in tree.AllData())
                    if (item != null) list.Add(item.Value);
            SetContextual(list);
        }

        private void SetContextual(List<string> list)
        {
            // Replaces the stored values and expires the solution so the new mode is collected on
            // the next solve.
            _contextual = list;
            ExpireSolution(false);
        }

        public override bool Read(GH_IReader reader)
        {
            var result = base.Read(reader);
            // Restores the Compute lookup name after a file is loaded.
            NickName = ComputeName;
            return result;
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.GLOBAL_JSON;
        public override Guid ComponentGuid => new Guid("C7E3A9D1-5B2F-4E67-8A1D-9F4C2B6E3D75");
    }

    /// <summary>
    /// String box drawing just "Capsule Mode" and where the value comes from.
    /// </summary>
    public class CapsuleModeAttributes : GH_FloatingParamAttributes
    {
        /// <summary>
        /// Narrower than the record box; the layout uses the same fixed-size override.
        /// </summary>
        private const float BoxWidth = 150f;
        private const float BoxHeight = 44f;

        private readonly CapsuleModeParam _owner;

        public CapsuleModeAttributes(CapsuleModeParam owner) : base(owner)
        {
            _owner = owner;
        }

        protected override void Layout()
        {
            base.Layout();
            Bounds = new RectangleF(Bounds.X, Bounds.Y, BoxWidth, BoxHeight);
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel != GH_CanvasChannel.Objects)
            {
                base.Render(canvas, graphics, channel);
                return;
            }

            var palette = GH_CapsuleRenderEngine.GetImpliedPalette(Owner);
            var style = GH_CapsuleRenderEngine.GetImpliedStyle(palette, Selected, Owner.Locked, false);

            using (var capsule = GH_Capsule.CreateCapsule(Bounds, palette, 3, 6))
            {
                // Both grips are drawn, since this box is meant to accept a wired test value.
                capsule.AddInputGrip(InputGrip.Y);
                capsule.AddOutputGrip(OutputGrip.Y);
                capsule.Render(graphics, Selected, Owner.Locked, false);
            }

            var centred = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };

            using (var format = centred)
            using (var brush = new SolidBrush(style.Text))
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
                var top = new RectangleF(Bounds.X, Bounds.Y + 3f, Bounds.Width, Bounds.Height / 2f - 3f);
                var bottom = new RectangleF(Bounds.X, Bounds.Y + Bounds.Height / 2f, Bounds.Width, Bounds.Height / 2f - 3f);
                graphics.DrawString("Capsule Mode", GH_FontServer.StandardBold, brush, top, format);
                graphics.DrawString(_owner.ModeSource, GH_FontServer.Small, brush, bottom, format);
            }
        }
    }
}
