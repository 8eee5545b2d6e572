/*
 * Builds a bead solid from layered inputs. The flow matches the bail: scheme first, then a default
 * or JSON-deserialized Bead, then overrides merged from the reader record and the Bead input
 * dictionary. BeadObject computes the solid on WorldXY, and the result is then moved onto the
 * input plane. The moved brep feeds the Breps output and the metal part, while the bead's values
 * feed the record, the semantic text and the part.
 */
namespace ArtisanGrasshopper.Components.Accessories;

using System;
using System.Collections.Generic;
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
/// Backend of the <i>Bead</i> model — a small solid part added to the design.
/// Reads a <c>Bead Reader</c> (<see cref="AccessorySchemes.Bead"/>).
/// </summary>
public class BeadComponent : GH_Component
{
    /// <summary>
    /// Input slot indices, matched by position to RegisterInputParams for DA.GetData.
    /// </summary>
    const int InPlane = 0;
    const int InBead = 1;
    const int InJson = 2;
    const int InMaterial = 3;
    const int InPartId = 4;

    /// <summary>
    /// Output slot indices, matched by position to RegisterOutputParams.
    /// </summary>
    const int OutBreps = 0;
    const int OutJson = 1;
    const int OutSemantic = 2;
    const int OutScheme = 3;
    const int OutParts = 4;

    public BeadComponent()
      : base("Bead", "Bead",
          "Creates a Bead accessory",
          "Accessories", "Accessories")
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
        pManager.AddPlaneParameter("Plane", "Plane",
            "Base plane for the bead",
            GH_ParamAccess.item,
            Plane.WorldXY);
        pManager.AddGenericParameter("Bead", "Bead",
            "Bead parameters (a Bead Parameters). They go on top of the JSON input: only the values they carry change.",
            GH_ParamAccess.item);
        pManager.AddGenericParameter("JSON", "JSON",
            "The bead record of the design: wire the JSON output of the Bead Reader. It sets the bead; the Bead input then changes only the values it carries. The JSON of a whole Bead model is also accepted.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Material", "Material",
            "Metal token of the bead (the Material output of the reader). Empty = GOLD_WHITE_18.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Part ID", "Part ID",
            "Where this component's parts go in the design (for example bead, or bead.side). Wire the Part ID output of the reader; leave it empty when the design has a single one (bead.main is used).",
            GH_ParamAccess.item);
        // Every input except Plane is optional, and Plane falls back to WorldXY when unwired.
        for (var i = 1; i <= 4; i++)
            pManager[i].Optional = true;
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
        pManager.AddBrepParameter("Breps", "Breps",
            "Brep parts of the bead",
            GH_ParamAccess.list);
        pManager.AddGenericParameter("JSON", "JSON",
            "The bead record as built: every value of the bead, with the same keys as the JSON input (bead_...). A Panel shows it as JSON.",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Semantic", "Semantic",
            "Semantic text description of the bead",
            GH_ParamAccess.item);
        pManager.AddTextParameter("Scheme", "Scheme",
            "JSON describing every field a bead record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (bead.side) the keys move under it.",
            GH_ParamAccess.item);
        pManager.AddParameter(new Param_Part(), "Parts", "Parts",
            "The bead as a part for Capsule Output (<path>).",
            GH_ParamAccess.list);
    }

    /// <summary>
    /// Document loading goes through ReaderIO.Read with base.Read passed as a callback.
    /// </summary>
    public override bool Read(GH_IO.Serialization.GH_IReader reader)
        => ReaderIO.Read(this, reader, base.Read);

    protected override void SolveInstance(IGH_DataAccess DA)
    {
        // Without a license all outputs stay empty.
        if (!ArtisanLicense.Require(this)) return;

        // The scheme — every field a bead record takes and its type — a Panel on the Scheme output shows it as JSON.
        string? partId = null;
        DA.GetData(InPartId, ref partId);
        // The scheme is output before any early return, so it appears even if the plane or JSON
        // step fails.
        DA.SetData(OutScheme, AccessorySchemes.Bead.Scheme(partId));

        Plane plane = Plane.WorldXY;
        // Failing to read a plane ends the solve with only Scheme set.
        if (!DA.GetData(InPlane, ref plane)) return;

        Dictionary<string, object>? values = null;
        GH_ObjectWrapper? goo = null;
        // A wrapped value that is not a Dictionary<string, object> leaves values null, so the Bead
        // input then changes nothing.
        if (DA.GetData(InBead, ref goo))
            values = (goo!.Value as Dictionary<string, object>);

        // The JSON input — the bead record of the "Bead Reader" — sets the bead; the Bead parameters below change
        // only the values they carry. Nothing wired: null.
        if (!RecordInput.Read(this, DA, InJson, AccessorySchemes.Bead.Prefix, out var record, out var jsonInput)) return;
        // With a record, values becomes the merge of its connector values with the parameter
        // dictionary.
        if (record != null) values = RecordInput.Over(AccessorySchemes.Bead.Connector(record), values);

        // JSON
        Bead bead = new Bead();
        if (!string.IsNullOrWhiteSpace(jsonInput))
        {
            try
            {
                // A null result falls back to a default Bead, so bead is never null past this
                // point.
                bead = JsonConvert.DeserializeObject<Bead>(jsonInput) ?? new Bead();
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                // A parse failure ends the solve before any geometry, record or part is output.
                return;
            }
        }

        if (values != null)
        {
            if (values.ContainsKey("profile")) bead.Profile = values["profile"].ToString()!;
            if (values.ContainsKey("width")) bead.Width = Convert.ToDouble(values["width"]);
            if (values.ContainsKey("length")) bead.Length = Convert.ToDouble(values["length"]);
            if (values.ContainsKey("height")) bead.Height = Convert.ToDouble(values["height"]);
            if (values.ContainsKey("wallDistance")) bead.WallDistance = Convert.ToDouble(values["wallDistance"]);
            if (values.ContainsKey("holeDiameter")) bead.HoleDiameter = Convert.ToDouble(values["holeDiameter"]);
            if (values.ContainsKey("radius")) bead.Radius = Convert.ToDouble(values["radius"]);
        }

        // The bead is always built on WorldXY whatever the input plane; placement happens after
        // Compute.
        BeadObject beadObject = new BeadObject(bead, Plane.WorldXY);
        Brep? breps = null;
        string? error = null;
        // Compute reports failure through both a null brep and the error text.
        beadObject.Compute(ref breps, ref error);

        var outBreps = new List<Brep>();
        if (breps != null)
        {
            // PlaneToPlane maps WorldXY onto the input plane: a plane with origin (0,0,5) and
            // world axes lifts the bead 5 units along Z. The brep is changed in place before it is
            // listed, so Breps and Parts both carry the moved geometry.
            breps.Transform(Transform.PlaneToPlane(Plane.WorldXY, plane));
            outBreps.Add(breps);
        }
        else
        {
            // The text from Compute is shown, and the solve goes on with an empty breps list, so
            // the record, semantic text and parts are still produced.
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to compute the bead: {error}");
        }
        DA.SetDataList(OutBreps, outBreps);

        // The record of the bead as it was built, with the same keys the JSON input reads.
        Dictionary<string, object> paramsDictionary = BeadBackendSerializer.ToDictionary(bead);
        // The record comes from the bead after overrides, with the keys the JSON input reads.
        DA.SetData(OutJson, new GH_ParamsDictionary(paramsDictionary));

        // Semantic
        string semantic = Semantics.GetSemantics(bead);
        DA.SetData(OutSemantic, semantic);

        // The parts it contributes to the design, at the Part ID path.
        string? material = null;
        DA.GetData(InMaterial, ref material);
        // partId and material are passed as read, null included, together with the scheme's
        // default path.
        var part = new PartsBuilder(this, partId, AccessorySchemes.Bead.DefaultPath, material);
        // The part is built from the same breps list and dictionary as the Breps and JSON outputs.
        part.Metal(null, null, outBreps, paramsDictionary);
        DA.SetDataList(OutParts, part.Parts);
    }

    public override GH_Exposure Exposure => GH_Exposure.primary;

    protected override System.Drawing.Bitmap Icon
    {
        get
        {
            var resizedBitmap = Properties.Resources.BEAD;
            // A new 24×24 bitmap is scaled from the resource on each call.
            return new System.Drawing.Bitmap(resizedBitmap, new System.Drawing.Size(24, 24));
        }
    }

    /// <summary>
    /// Saved definitions find this component by its GUID, so it must stay fixed.
    /// </summary>
    public override Guid ComponentGuid => new Guid("F6A1E7D9-34B4-4D42-8D2A-9AF88BB0E021");

}
