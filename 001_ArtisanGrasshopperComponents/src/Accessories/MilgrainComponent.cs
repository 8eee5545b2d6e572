/*
 * Builds a milgrain accessory along an input curve. The model comes from a whole-model JSON or
 * from a default Milgrain. A record and the Milgrain parameter dictionary then overwrite diameter,
 * overlap and fit-to-end, and MilgrainObject turns the model into one Brep. Besides the Brep, the
 * component outputs the curve's end points, the serialized record, a semantic text and a part for
 * Capsule Output. The scheme is set before the curve is read, and inputs and outputs are reached
 * only by the index constants, which must follow the registration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper;
using ArtisanGrasshopper.Components.Util;
using GH_IO.Serialization;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class MilgrainComponent : GH_Component
    {
        const int InCurve = 0, InMilgrain = 1, InJson = 2, InMaterial = 3, InPartId = 4;
        /// <summary>
        /// Magnet start and end sit between Breps and JSON, so these output indices differ from the
        /// Charm component's.
        /// </summary>
        const int OutBreps = 0, OutMagnetStart = 1, OutMagnetEnd = 2, OutJson = 3, OutSemantic = 4, OutScheme = 5, OutParts = 6;

        public MilgrainComponent() : base("Milgrain", "Milgrain", "Creates a Milgrain accessory along a curve", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Curve", "Base curve for the milgrain", GH_ParamAccess.item);
            pManager.AddGenericParameter("Milgrain", "Milgrain", "Milgrain parameters (a Milgrain Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The milgrain record of the design: wire the JSON output of the Milgrain Reader. It sets the milgrain; the Milgrain input then changes only the values it carries. The JSON of a whole Milgrain model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the milgrain (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design (for example milgrain, or milgrain.side). Wire the Part ID output of the reader; leave it empty when the design has a single one (milgrain.main is used).", GH_ParamAccess.item);
            // Only the curve is required. Inputs 1 to 4 are optional.
            for (int i = InMilgrain; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the milgrain", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Start", "Magnet Start", "Start point of the curve", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet End", "Magnet End", "End point of the curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The milgrain record as built: every value of the milgrain, with the same keys as the JSON input (milgrain_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the milgrain", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a milgrain record takes and its type (no values): wire into Capsule Info. It comes out even with no curve connected. With a Part ID that carries an instance (milgrain.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The milgrain as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string material = null, partId = null; DA.GetData(InMaterial, ref material); DA.GetData(InPartId, ref partId);
            // This is set before the curve check, so the scheme comes out even with no curve
            // wired.
            DA.SetData(OutScheme, AccessorySchemes.Milgrain.Scheme(partId));

            Curve curve = null;
            // Without a curve every other output stays empty.
            if (!DA.GetData(InCurve, ref curve) || curve == null) return;

            Dictionary<string, object> milgrain = null;
            var wrapper = default(GH_ObjectWrapper);
            // If the wrapped value is not a Dictionary<string, object>, milgrain stays null and
            // only the JSON sets the values.
            if (DA.GetData(InMilgrain, ref wrapper)) milgrain = wrapper.Value as Dictionary<string, object>;

            // JSON sets, the Milgrain input refines
            JObject rec; string model;
            // A false result ends the solve with no Breps, magnets or parts. rec and model may
            // each be absent.
            if (!RecordInput.Read(this, DA, InJson, AccessorySchemes.Milgrain.Prefix, out rec, out model)) return;
            // The record's dictionary becomes the base, and the Milgrain input's entries go on
            // top.
            if (rec != null) milgrain = RecordInput.Over(AccessorySchemes.Milgrain.Connector(rec), milgrain);

            // This base model is used when no whole-model JSON arrives, and again if that JSON
            // deserializes to null.
            Milgrain milgrainModel = new Milgrain();

            if (!string.IsNullOrWhiteSpace(model))
            {
                try { milgrainModel = JsonConvert.DeserializeObject<Milgrain>(model) ?? new Milgrain(); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }

            // Absent keys keep the base value. For example, a dictionary holding only overlapping
            // = 0.2 changes just Overlapping.
            if (milgrain != null)
            {
                if (milgrain.ContainsKey("diameter"))
                    milgrainModel.Diameter = Convert.ToDouble(milgrain["diameter"]);
                if (milgrain.ContainsKey("overlapping"))
                    milgrainModel.Overlapping = Convert.ToDouble(milgrain["overlapping"]);
                // Convert.ToBoolean takes a boxed bool or the text true/false. Other text throws,
                // and no catch surrounds this block.
                if (milgrain.ContainsKey("fitToEnd"))
                    milgrainModel.FitToEnd = Convert.ToBoolean(milgrain["fitToEnd"]);
            }

            // The curve is used in place: unlike the charm, no plane transform follows.
            var obj = new MilgrainObject(curve, milgrainModel);
            Brep milgrainBrep = null;
            // Compute returns no message, so a null Brep yields only a generic error.
            obj.Compute(ref milgrainBrep);

            var milgrains = new List<Brep>();
            if (milgrainBrep != null)
            {
                milgrains.Add(milgrainBrep);
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the milgrain with these values");
            }

            DA.SetDataList (OutBreps, milgrains);
            // The magnets come from the curve alone and are set even when the Brep failed.
            DA.SetData(OutMagnetStart, curve.PointAtStart);
            DA.SetData(OutMagnetEnd, curve.PointAtEnd);

            // The record is serialized from the final model, so it carries the values after all
            // overrides.
            var serialized = MilgrainBackendSerializer.ToDictionary(milgrainModel);
            DA.SetData(OutJson, new GH_ParamsDictionary(serialized));

            var semanticDescription = Semantics.GetSemantics(milgrainModel);
            DA.SetData(OutSemantic, semanticDescription);

            // The part gets the Part ID, the milgrain's default path for when that ID is empty,
            // and the material, with the serialized record attached.
            var parts = new PartsBuilder(this, partId, AccessorySchemes.Milgrain.DefaultPath, material);
            parts.Metal(null, null, milgrains, serialized);
            DA.SetDataList(OutParts, parts.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => new System.Drawing.Bitmap(Resources.MILGRAIN, new System.Drawing.Size(24, 24));
        public override Guid ComponentGuid => new Guid("9E2D6A4C-4F19-4A35-92B3-34D8E6C1A9F0");
    }
}
