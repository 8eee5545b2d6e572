/*
 * Describes each dictionary entry as a ParamSpec, and provides a component base that turns a
 * derived class's spec list into optional typed inputs plus one dictionary output.
 * RegisterInputParams and SolveInstance both walk Specs by position, so input i always belongs to
 * Specs[i]. Specs must therefore return the same entries in the same order on every call, or
 * inputs and keys fall out of step. On each solve, only inputs with at least one source are read,
 * and each value that arrives is stored under its spec's Key. The dictionary is then wrapped in a
 * GH_ParamsDictionary on the single output.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks
{
    /// <summary>
    /// The ParamsDictionaryBase pattern — one parameter per dictionary entry.
    ///
    /// A params builder turns its typed inputs into a dictionary; a reader turns that dictionary back into
    /// discrete outputs.
    ///
    /// Inputs are optional — only the connected ones are present in the dictionary, so a defaulted property
    /// is not overwritten downstream.
    /// </summary>
    internal sealed class ParamSpec
    {
        /// <summary>
        /// Chooses both the Grasshopper parameter type registered for an entry and how its value is
        /// read; the reader component switches on the same five kinds to rebuild typed outputs.
        /// </summary>
        public enum Kind { Number, Integer, Boolean, Text, Asset }

        /// <summary>
        /// Dictionary key the value is stored under. Two specs sharing a Key write to the same
        /// entry, so the later input in Specs wins.
        /// </summary>
        public string Key;
        public string Name;
        public string Nick;
        public string Description;
        public Kind Type;
        public object Default;

        public static ParamSpec Number(string key, string name, string nick, string description, double def) =>
            new ParamSpec { Key = key, Name = name, Nick = nick, Description = description, Type = Kind.Number, Default = def };

        public static ParamSpec Integer(string key, string name, string nick, string description, int def) =>
            new ParamSpec { Key = key, Name = name, Nick = nick, Description = description, Type = Kind.Integer, Default = def };

        public static ParamSpec Boolean(string key, string name, string nick, string description, bool def) =>
            new ParamSpec { Key = key, Name = name, Nick = nick, Description = description, Type = Kind.Boolean, Default = def };

        public static ParamSpec Text(string key, string name, string nick, string description, string def) =>
            new ParamSpec { Key = key, Name = name, Nick = nick, Description = description, Type = Kind.Text, Default = def };

        /// <summary>
        /// No default argument here, so Default stays null for every Asset spec.
        /// </summary>
        public static ParamSpec Asset(string key, string name, string nick, string description) =>
            new ParamSpec { Key = key, Name = name, Nick = nick, Description = description, Type = Kind.Asset };
    }

    /// <summary>
    /// Base of every "Invert a Params Dictionary" component. The derived class supplies its own fixed
    /// parameter list and output; reading is routed through ReaderIO.
    /// </summary>
    public abstract class ParamsDictionaryComponent : GH_Component
    {
        internal abstract ParamSpec[] Specs { get; }
        protected abstract string OutputName { get; }
        protected abstract string OutputNick { get; }

        protected ParamsDictionaryComponent(string name, string nick, string description,
            string category, string subCategory) : base(name, nick, description, category, subCategory)
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            foreach (var spec in Specs)
            {
                switch (spec.Type)
                {
                    case ParamSpec.Kind.Number: pManager.AddNumberParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Integer: pManager.AddIntegerParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Boolean: pManager.AddBooleanParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    case ParamSpec.Kind.Text: pManager.AddTextParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                    // An Asset arrives as any GH_Goo.
                    case ParamSpec.Kind.Asset: pManager.AddGenericParameter(spec.Name, spec.Nick, spec.Description, GH_ParamAccess.item); break;
                }
                // Set right after each Add so it targets the parameter just created; this lets the
                // component solve with any subset of inputs connected.
                pManager[pManager.ParamCount - 1].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(OutputName, OutputNick,
                "The connected inputs only, for the matching input of the component (a Panel shows it as JSON). " +
                "They go on top of its JSON input.", GH_ParamAccess.item);
        }

        // The dictionary only ever carries the inputs the user connected. An unconnected input is simply
        // absent, so a defaulted property is not overwritten downstream.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();
            var specs = this.Specs;

            for (int i = 0; i < specs.Length; i++)
            {
                // SourceCount counts wires, not data. An input wired to a source that supplies
                // nothing still reaches GetData, and a failed GetData then leaves the key out.
                if (Params.Input[i].SourceCount == 0) continue;

                switch (specs[i].Type)
                {
                    case ParamSpec.Kind.Number:
                        // A value is stored only when GetData succeeds, so this 0 never reaches
                        // the dictionary; the same holds for the int and bool locals below.
                        double d = 0;
                        if (DA.GetData(i, ref d)) dict[specs[i].Key] = d;
                        break;

                    case ParamSpec.Kind.Integer:
                        int v = 0;
                        if (DA.GetData(i, ref v)) dict[specs[i].Key] = v;
                        break;

                    case ParamSpec.Kind.Boolean:
                        bool b = false;
                        if (DA.GetData(i, ref b)) dict[specs[i].Key] = b;
                        break;

                    case ParamSpec.Kind.Text:
                        string s = null;
                        // An input can deliver a null string, which is dropped so the key stays
                        // absent rather than present with a null value.
                        if (DA.GetData(i, ref s) && s != null) dict[specs[i].Key] = s;
                        break;

                    // Keep the Asset itself.
                    case ParamSpec.Kind.Asset:
                        GH_ObjectWrapper wrapper = null;
                        ShapesKernel.Models.Asset asset = null;
                        // Only a wrapper whose Value is an Asset is kept. Any other goo, such as
                        // text naming an asset, leaves the key out, whereas the reader can resolve
                        // names.
                        if (DA.GetData(i, ref wrapper)) asset = (wrapper?.Value as ShapesKernel.Models.Asset);
                        if (asset != null) dict[specs[i].Key] = asset;
                        break;
                }
            }

            // A fresh dictionary is built on every solve, so an input disconnected since the last
            // solve simply disappears downstream.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);
    }
}
