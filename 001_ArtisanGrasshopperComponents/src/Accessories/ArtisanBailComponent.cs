/*
 * Builds a pendant bail from layered inputs and reports it in several forms. SolveInstance first
 * emits the record scheme for the Part ID. It then starts from a default bail, or from one
 * deserialized from the JSON input, and applies overrides merged from the reader record and the
 * Bail input dictionary. BailObject places the result on the input plane and yields a bail brep
 * and an optional o-ring brep. The same bail object is then serialized back to a record, described
 * as semantic text, and wrapped as a metal part at the Part ID path.
 */
namespace ArtisanGrasshopper.Components.Accessories;

using System;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Objects;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using Readers.Primary;
using Rhino.Geometry;
using Util;

/// <summary>
/// Backend of the <i>Bail</i> model — the loop for hanging a pendant.
/// Reads a <c>Bail Reader</c> (<see cref="AccessorySchemes.Bail"/>).
/// </summary>
public class ArtisanBailComponent : GH_Component
{
    /// <summary>
    /// Input slot indices: DA.GetData looks inputs up by position, so these must follow the order
    /// of the Add...Parameter calls in RegisterInputParams.
    /// </summary>
    const int InPlane = 0;
    const int InBail = 1;
    const int InJson = 2;
    const int InMaterial = 3;
    const int InPartId = 4;

    /// <summary>
    /// Output slot indices, matched by position to the calls in RegisterOutputParams in the same
    /// way.
    /// </summary>
    const int OutBreps = 0;
    const int OutJson = 1;
    const int OutSemantic = 2;
    const int OutScheme = 3;
    const int OutParts = 4;

    public ArtisanBailComponent()
      : base("Bail", "Bail",
          "Creates a Bail accessory",
          "Accessories", "Accessories")
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
        pManager.AddPlaneParameter("Plane", "Plane",
            "Base plane for the bail",
            GH_ParamAccess.item,
            Plane.WorldXY);
        pManager.AddGenericParameter("Bail", "Bail",
            "Bail parameters (a Bail Parameters). They go on top of the JSON input: only the values they carry change.",
            GH_ParamAccess.item);
        pManager.AddGenericParameter("JSON", "JSON",
            "The bail record of the design: wire the JSON output of the Bail Reader. It sets the bail; the Bail input then changes only the values it carries. The JSON of a whole Bail model is also accepted, alone or together with the record: the model is the base (it carries the profiles) and the record goes on top.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Material", "Material",
            "Metal token of the bail (the Material output of the reader). Empty = GOLD_WHITE_18.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Part ID", "Part ID",
            "Where this component's parts go in the design (for example bail, or bail.side). Wire the Part ID output of the reader; leave it empty when the design has a single one (bail.main is used).",
            GH_ParamAccess.item);
        // Indices 1 to 4 cover every input except Plane. Plane stays required, but it falls back
        // to its WorldXY default when unwired.
        for (var i = 1; i <= 4; i++)
            pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Breps", "Breps",
            "Brep parts of the bail: the bail and, when it has one, the o-ring",
            GH_ParamAccess.list);
        pManager.AddGenericParameter("JSON", "JSON",
            "The bail record as built: every value of the bail, with the same keys as the JSON input (bail_...). A Panel shows it as JSON.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Semantic", "Semantic",
            "Semantic text description of the bail",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Scheme", "Scheme",
            "JSON describing every field a bail record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (bail.side) the keys move under it.",
            GH_ParamAccess.item);
        pManager.AddParameter(new Param_Part(), "Parts", "Parts",
            "The bail as a part for Capsule Output (<path>).",
            GH_ParamAccess.list);
    }

    /// <summary>
    /// Loading a saved document goes through ReaderIO.Read, which receives base.Read as a callback.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader)
        => ReaderIO.Read(this, reader, base.Read);

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // Without a license the solve stops here and every output stays empty.
        if (!ArtisanLicense.Require(this)) return;

        // The scheme — every field a bail record takes and its type — a Panel on the Scheme output shows it as JSON.
        string? partId = null;
        // An unwired Part ID leaves partId null. The same value is reused for the parts path
        // further down, so the scheme and the parts use one path.
        DA.GetData(InPartId, ref partId);
        // The scheme is set before the plane and JSON checks, so it still appears when a later
        // step returns early.
        DA.SetData(OutScheme, AccessorySchemes.Bail.Scheme(partId));

        // This ring-profile asset seeds the bail only when no JSON input replaces it.
        var assetBail = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.RING_PROFILE);

        Plane plane = Plane.WorldXY;
        // If no plane can be read the method returns, and only the Scheme output carries data.
        if (!DA.GetData(InPlane, ref plane)) return;

        Dictionary<string, object>? values = null;
        GH_ObjectWrapper? goo = null;
        // A wrapped value that is not a Dictionary<string, object> leaves values null, so the Bail
        // input then changes nothing.
        if (DA.GetData(InBail, ref goo))
            values = (goo!.Value as Dictionary<string, object>);

        // The JSON input — the bail record of the "Bail Reader" — sets the bail; the Bail parameters below change
        // only the values they carry. Nothing wired: null, and the bail comes whole from the Bail parameters.
        if (!RecordInput.Read(this, DA, InJson, AccessorySchemes.Bail.Prefix, out var record, out var jsonInput)) return;
        // With a record, values becomes the merge of the record's connector values with the
        // parameter dictionary. Without one, values stays whatever the Bail input gave, possibly
        // null.
        if (record != null) values = RecordInput.Over(AccessorySchemes.Bail.Connector(record), values);

        // JSON
        Bail bail = new Bail(assetBail);
        if (!string.IsNullOrWhiteSpace(jsonInput))
        {
            try
            {
                // A whole Bail model in JSON replaces the asset-seeded default entirely; the
                // overrides below still apply on top of it.
                bail = JsonConvert.DeserializeObject<Bail>(jsonInput)!;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                // A parse failure ends the solve, so no breps, record, semantic text or parts are
                // output.
                return;
            }
        }

        // Deserializing a literal null yields a null bail. This fallback uses the parameterless
        // constructor, not the ring-profile asset used above.
        if (bail == null) bail = new Bail();

        if (values != null)
        {
            // Each key is applied only when present, so absent keys keep the value from the JSON
            // or the default. Present values go through Convert, so a boxed int 2 becomes the
            // double 2.0.
            if (values.ContainsKey("diameterTop")) bail.DiameterTop = Convert.ToDouble(values["diameterTop"]);
            if (values.ContainsKey("diameterBottom")) bail.DiameterBottom = Convert.ToDouble(values["diameterBottom"]);
            if (values.ContainsKey("distance")) bail.Distance = Convert.ToDouble(values["distance"]);
            if (values.ContainsKey("torusEnable")) bail.TorusEnable = Convert.ToBoolean(values["torusEnable"]);
            if (values.ContainsKey("torusThickness")) bail.TorusThickness = Convert.ToDouble(values["torusThickness"]);
            if (values.ContainsKey("torusDiameter")) bail.TorusDiameter = Convert.ToDouble(values["torusDiameter"]);
            if (values.ContainsKey("torusOverlappingDistance")) bail.TorusOverlappingDistance = Convert.ToDouble(values["torusOverlappingDistance"]);
            if (values.ContainsKey("torusRotation")) bail.TorusRotation = Convert.ToDouble(values["torusRotation"]);
            if (values.ContainsKey("startingOnTop")) bail.StartingOnTop = Convert.ToDouble(values["startingOnTop"]);
            if (values.ContainsKey("startingOnBottom")) bail.StartingOnBottom = Convert.ToDouble(values["startingOnBottom"]);
            if (values.ContainsKey("curveTension")) bail.CurveTension = Convert.ToDouble(values["curveTension"]);
            // The top profile changes only when the value is already a BailProfile instance; any
            // other value under this key is ignored.
            if (values.ContainsKey("topProfile") && values["topProfile"] is BailProfile profile) bail.TopProfile = profile;
        }

        // The plane is handed to BailObject here, so the geometry is built in place and no
        // transform follows.
        BailObject bailObject = new BailObject(bail, plane);
        Brep? breps = null, oRings = null;
        // Compute fills both references, and either may come back null.
        bailObject.Compute(ref breps, ref oRings);

        var outBreps = new List<Brep>();
        // The bail brep goes first and the o-ring second. A missing bail adds an error but does
        // not stop the solve, so an o-ring alone can still be output together with the record and
        // parts.
        if (breps != null)
            outBreps.Add(breps);
        else
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the bail with these values");
        if (oRings != null)
            outBreps.Add(oRings);

        DA.SetDataList(OutBreps, outBreps);

        // The record of the bail as it was built, with the same keys the JSON input reads.
        Dictionary<string, object> paramsDictionary = BailBackendSerializer.ToDictionary(bail);
        // The record is taken from the bail after all overrides, so it shows the values actually
        // used rather than the raw inputs.
        DA.SetData(OutJson, new GH_ParamsDictionary(paramsDictionary));

        // Semantic
        string semantic = Semantics.GetSemantics(bail);
        DA.SetData(OutSemantic, semantic);

        // The parts it contributes to the design, at the Part ID path.
        string? material = null;
        // Material is read only here because only the part uses it. An unwired input passes null
        // on.
        DA.GetData(InMaterial, ref material);
        // partId and material are passed as read, null included, together with the scheme's
        // default path.
        var part = new PartsBuilder(this, partId, AccessorySchemes.Bail.DefaultPath, material);
        // The same breps list and record dictionary that fed the other outputs go into the part,
        // so Parts matches Breps and JSON.
        part.Metal(null, null, outBreps, paramsDictionary);
        DA.SetDataList(OutParts, part.Parts);
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon
    {
        get
        {
            var resizedBitmap = Properties.Resources.BAIL;
            // Each call creates a new 24×24 bitmap scaled from the embedded resource.
            return new System.Drawing.Bitmap(resizedBitmap, new System.Drawing.Size(24, 24));
        }
    }

    /// <summary>
    /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
    /// breaks existing files.
    /// </summary>
    public override Guid ComponentGuid => new Guid("a8f9d2ab-1234-4c4e-9f37-9e3d49e1e8b1");

}
