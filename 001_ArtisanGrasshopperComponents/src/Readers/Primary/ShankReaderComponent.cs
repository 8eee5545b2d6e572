/*
 * Grasshopper component that splits a shank JSON record into separate outputs. SolveInstance
 * checks the license and reads the optional instance id. It sets the Scheme and Part ID outputs
 * before the JSON is read, so those two are filled even if parsing stops the run. It then takes
 * the shank section (or shank.<id>) and outputs style, material and diameter, plus one parameter
 * dictionary per style, built by ShankSchemes.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary;

/// <summary>
/// Reads a shank JSON record into its style, material, diameter and the
/// per-style (classic, cathedral, advanced cathedral) parameter dictionaries.
/// </summary>
public class ShankReaderComponent : GH_Component
{
    /// <summary>
    /// Built once for the type and shared by every instance; SchemeForId adapts it to each
    /// instance's id when solving.
    /// </summary>
    private static readonly string Scheme = ShankSchemes.Full();

    public ShankReaderComponent()
        : base(
            "Shank Reader",
            "ShankReader",
            "Reads a shank JSON (style, material, diameter, classic_/cathedral_/advanced_cathedral_ fields) and outputs style, material, diameter, the per-style dictionaries and the scheme.",
            "Readers",
            "Global")
    {
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
        pManager.AddTextParameter(
            "JSON",
            "JSON",
            "Shank JSON: a flat record with style, material, diameter... (a legacy 'shank' wrapper is also accepted).",
            GH_ParamAccess.item);
        // Optional, so the Scheme and Part ID outputs can still be produced when nothing is wired
        // here.
        pManager[0].Optional = true;
        pManager.AddTextParameter("ID", "ID", "Instance id when the record holds several of this section (gemset.center, gemset.side): the reader then takes <section>.<id> and its Scheme keys move under it. Empty for the single, default instance.", GH_ParamAccess.item);
        pManager[1].Optional = true;
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
        pManager.AddTextParameter("Style", "Style", "Shank style (e.g. CLASSIC, CATHEDRAL).", GH_ParamAccess.item);
        pManager.AddTextParameter("Material", "Material", "Shank material.", GH_ParamAccess.item);
        pManager.AddNumberParameter("Diameter", "Diameter", "Ring diameter.", GH_ParamAccess.item);
        pManager.AddTextParameter("Classic", "Classic", "Classic parameters as JSON dictionary.", GH_ParamAccess.item);
        pManager.AddTextParameter("Cathedral", "Cathedral", "Cathedral parameters as JSON dictionary.", GH_ParamAccess.item);
        pManager.AddTextParameter("Advanced Cathedral", "Adv Cathedral", "Advanced Cathedral parameters as JSON dictionary.", GH_ParamAccess.item);
        pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field this reader understands and its type.", GH_ParamAccess.item);
        pManager.AddTextParameter("Part ID", "Part ID", "This reader's record prefix (<section> or <section>.<id>), to wire into the Part ID input of the component that builds it (or of a Part component).", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        if (!ArtisanLicense.Require(this)) return;
        // If the id can't be read, the run stops and no output is set.
        if (!ReaderJson.TryReadId(this, DA, 1, out var part)) return;
        // The scheme of this instance, its file section and its prefix in the record (Part ID input pass-through).
        DA.SetData(6, ReaderJson.SchemeForId(Scheme, "shank", part));
        DA.SetData(7, ReaderJson.Path("shank", part));
        // Read as an object so TryParse receives whatever was wired, not only a string.
        object? raw = null;
        DA.GetData(0, ref raw);
        if (!ReaderJson.TryParse(this, raw, out var wrapper)) return;
        var shank = ReaderJson.Section(wrapper, "shank", part);

        // Style has no fallback: if the key is absent, output 0 is left empty.
        if (shank["style"] != null) DA.SetData(0, shank.Value<string>("style"));
        // When the keys are absent, material falls back to GOLD_WHITE_18 and diameter to 16.92.
        DA.SetData(1, shank["material"] != null ? shank.Value<string>("material") : "GOLD_WHITE_18");
        DA.SetData(2, shank["diameter"] != null ? shank.Value<double>("diameter") : 16.92);
        // Each style's dictionary is extracted separately from the same section, so all three
        // outputs are set whatever the style is.
        DA.SetData(3, ShankSchemes.ExtractText(shank, ShankStyle.Classic));
        DA.SetData(4, ShankSchemes.ExtractText(shank, ShankStyle.Cathedral));
        DA.SetData(5, ShankSchemes.ExtractText(shank, ShankStyle.AdvancedCathedral));
    }

    /// <summary>
    /// Loading is handed to ReaderIO, with base.Read passed in for the default handling.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

    public override GH_Exposure Exposure => GH_Exposure.primary;
    protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_JSON;

    /// <summary>
    /// Grasshopper identifies saved components by this GUID, so changing it orphans existing
    /// definitions.
    /// </summary>
    public override Guid ComponentGuid => new("c3d4e5f6-7a8b-9c0d-1e2f-3a4b5c6d7e8f");
}
