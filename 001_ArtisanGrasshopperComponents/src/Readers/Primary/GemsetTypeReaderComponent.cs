/*
 * A solve first checks the licence and the ID, and returns with no outputs set if either fails. It
 * then emits the Part ID and narrows the parsed JSON to the gemset section, or to the id's entry
 * in it. Finally it lays that record over the Defaults and outputs the prefixed fields and the
 * material. Subclasses supply Type, an icon, a GUID and, where needed, Prefix.
 */
using System;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    // Shared logic of the per-type gemset readers: reads the gemset section of the record, merges the defaults under it and
    // outputs the type's params, the material and the Part ID. A record with the legacy wrapping { "gemset": {...} } is accepted too.
    public abstract class GemsetTypeReaderComponent : GH_Component
    {
        protected abstract GemsetType Type { get; }

        // Flat record prefix of the type's keys: only these keys are carried over (e.g. "bezel_" from the bezel record).
        protected virtual string Prefix => Type.ToString().ToLowerInvariant() + "_";

        /// <summary>
        /// Only HiddenHalo gets a spaced name. The nickname drops the spaces, e.g.
        /// 'HiddenHaloReader'.
        /// </summary>
        internal static string DisplayName(GemsetType type) => type == GemsetType.HiddenHalo ? "Hidden Halo" : type.ToString();

        /// <summary>
        /// The type comes in as an argument because instance members such as Type cannot be used in
        /// the base constructor call. Subclasses must pass the same value their Type returns.
        /// </summary>
        protected GemsetTypeReaderComponent(GemsetType type)
            : base(
                $"{DisplayName(type)} Reader", $"{DisplayName(type).Replace(" ", "")}Reader",
                $"Reads a gemset JSON and outputs the {DisplayName(type).ToLowerInvariant()} record (JSON), the material and the Part ID, for the {DisplayName(type)} component.",
                "Readers", "Global")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("JSON", "JSON", $"Gemset JSON: a flat record with material and {Prefix}... fields (a legacy 'gemset' wrapper is also accepted).", GH_ParamAccess.item);
            // The indices follow the order in which inputs are added. SolveInstance reads JSON, ID
            // and Defaults at 0, 1 and 2.
            pManager[0].Optional = true;
            pManager.AddTextParameter("ID", "ID", ReaderJson.IdDescription, GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddTextParameter("Defaults", "Defaults", ReaderJson.DefaultsDescription, GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            string type = DisplayName(Type);
            pManager.AddGenericParameter("JSON", "JSON", $"The {type.ToLowerInvariant()} record of the design, whole: wire into the JSON input of the {type} component. A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Gemset material: wire into the Material input of the component.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", ReaderJson.PathDescription, GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            if (!ReaderJson.TryReadId(this, DA, 1, out string id)) return;
            // This is set before the JSON is read, so the path is output even when the JSON is
            // missing or bad. It is 'gemset.center' for id 'center', or 'gemset' with no id.
            DA.SetData(2, ReaderJson.Path("gemset", id));

            object jsonInput = null;
            DA.GetData(0, ref jsonInput);
            // An absent or unparseable input yields an empty section, so the outputs then come
            // from the Defaults alone.
            JToken section = ReaderJson.TryParse(this, jsonInput, out JObject json)
                ? ReaderJson.Section(json, "gemset", id) : new JObject();
            string defaultsJson = null;
            DA.GetData(2, ref defaultsJson);
            JObject section_o = ReaderJson.WithDefaults(this, section, defaultsJson, "gemset");

            // Only non-null scalar keys under Prefix go out, so material and other unprefixed keys
            // are dropped here.
            DA.SetData(0, new ArtisanGrasshopper.Objects.GH_ParamsDictionary(ReaderJson.ExtractByPrefix(section_o, Prefix)));
            // Falls back to 'GOLD_WHITE_18' when neither the record nor the Defaults set material.
            DA.SetData(1, section_o.Value<string>("material") ?? "GOLD_WHITE_18");
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        public override bool IsPreviewCapable => false;

        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
