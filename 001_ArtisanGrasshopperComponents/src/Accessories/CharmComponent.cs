/*
 * Builds a charm accessory in Grasshopper. The base model comes from a whole-model JSON or from
 * the default charm-profile asset. A record and the Charm parameter dictionary then overwrite its
 * fields, and CharmObject computes one Brep at world XY, which is then moved onto the input plane.
 * From the finished model the component outputs the Brep, a serialized record, a semantic text and
 * a part for Capsule Output. The scheme goes out first, before any geometry input is read. Inputs
 * and outputs are reached only through the index constants, so those must follow the registration
 * order.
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
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Util;
using GH_IO.Serialization;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class CharmComponent : GH_Component
    {
        /// <summary>
        /// Input slot indices. Each must equal the position at which RegisterInputParams adds that
        /// parameter, because DA reads and writes by index.
        /// </summary>
        const int InPlane = 0, InCharm = 1, InJson = 2, InMaterial = 3, InPartId = 4;
        /// <summary>
        /// Output slot indices, in the order RegisterOutputParams adds them.
        /// </summary>
        const int OutBreps = 0, OutJson = 1, OutSemantic = 2, OutScheme = 3, OutParts = 4;

        public CharmComponent() : base("Charm", "Charm", "Creates a Charm accessory", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "Plane", "Base plane for the charm", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddGenericParameter("Charm", "Charm", "Charm parameters (a Charm Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The charm record of the design: wire the JSON output of the Charm Reader. It sets the charm; the Charm input then changes only the values it carries. The JSON of a whole Charm model is also accepted, alone or together with the record: the model is the base (it carries the outline) and the record goes on top.", GH_ParamAccess.list);
            pManager.AddTextParameter("Material", "Material", "Metal token of the charm (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design (for example charm, or charm.side). Wire the Part ID output of the reader; leave it empty when the design has a single one (charm.main is used).", GH_ParamAccess.item);
            // Inputs 1 to 4 become optional, so a plane alone yields a charm with the default
            // asset's values.
            for (int i = InCharm; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the charm", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The charm record as built: every value of the charm, with the same keys as the JSON input (charm_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the charm", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a charm record takes and its type (no values): wire into Capsule Info. With a Part ID that carries an instance (charm.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The charm as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license every output stays empty, the scheme included.
            if (!ArtisanLicense.Require(this)) return;
            string material = null, partId = null; DA.GetData(InMaterial, ref material); DA.GetData(InPartId, ref partId);
            // The scheme depends only on the Part ID. It is set before the plane check, so it
            // still appears when later steps return early.
            DA.SetData(OutScheme, AccessorySchemes.Charm.Scheme(partId));

            // This is the fallback base model. It is used when no model JSON arrives or when the
            // model text deserializes to null.
            var backendAsset = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.CHARM_PROFILE);
            var position = Plane.WorldXY;
            // The plane has a WorldXY default, so this returns only when the input cannot yield a
            // plane.
            if (!DA.GetData(InPlane, ref position)) return;

            Dictionary<string, object> charmParams = null;
            var wrapper = default(GH_ObjectWrapper);
            // If the wrapped value is not a Dictionary<string, object>, charmParams stays null and
            // only the JSON decides the values.
            if (DA.GetData(InCharm, ref wrapper)) charmParams = wrapper.Value as Dictionary<string, object>;

            // JSON sets, the Charm input refines
            JObject rec; string model;
            // A false result stops the solve before Breps, JSON or parts are set. rec carries the
            // prefixed record and model the whole-model text, and either may be absent.
            if (!RecordInput.Read(this, DA, InJson, AccessorySchemes.Charm.Prefix, out rec, out model)) return;
            // The dictionary built from the record replaces charmParams. The Charm input's entries
            // are passed in second, as the layer on top.
            if (rec != null) charmParams = RecordInput.Over(AccessorySchemes.Charm.Connector(rec), charmParams);

            var charmModel = new ShapesKernel.Models.Charm(backendAsset);

            if (!string.IsNullOrWhiteSpace(model))
            {
                // JSON text of null deserializes to null, hence the fallback to a fresh default
                // model.
                try { charmModel = JsonConvert.DeserializeObject<ShapesKernel.Models.Charm>(model) ?? new ShapesKernel.Models.Charm(backendAsset); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}"); return; }
            }

            if (charmParams != null)
            {
                // Only keys that are present change the model, so a dictionary holding just width
                // = 12 leaves height, thickness and finish as the base model had them. A
                // charmCurve entry that is not an Asset is skipped.
                if (charmParams.ContainsKey("charmCurve") && charmParams["charmCurve"] is Asset curveAsset)
                    charmModel.CharmCurve = curveAsset;

                if (charmParams.ContainsKey("width"))
                    charmModel.Width = Convert.ToDouble(charmParams["width"]);
                if (charmParams.ContainsKey("height"))
                    charmModel.Height = Convert.ToDouble(charmParams["height"]);
                if (charmParams.ContainsKey("thickness"))
                    charmModel.Thickness = Convert.ToDouble(charmParams["thickness"]);
                if (charmParams.ContainsKey("topThickness"))
                    charmModel.TopThickness = Convert.ToDouble(charmParams["topThickness"]);
                if (charmParams.ContainsKey("bottomThickness"))
                    charmModel.BottomThickness = Convert.ToDouble(charmParams["bottomThickness"]);
                if (charmParams.ContainsKey("finishingType"))
                    charmModel.FinishingType = charmParams["finishingType"].ToString();
            }

            // The charm is computed at the world origin and only placed afterwards, so the plane
            // given here is WorldXY, not the input plane.
            var obj = new CharmObject(charmModel, Plane.WorldXY);
            Brep charmBrep = null;
            string message = null;
            obj.Compute(ref charmBrep, ref message);

            var charms = new List<Brep>();
            if (charmBrep != null)
            {
                // Maps the Brep from world XY onto the input plane. For a plane with origin
                // (5,0,0) and world axes this is a shift of 5 along X.
                charmBrep.Transform(Transform.PlaneToPlane(Plane.WorldXY, position));
                charms.Add(charmBrep);
            }
            else
            {
                // On failure the Brep list stays empty, but the record, semantic text and parts
                // below are still produced from the model.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to compute the charm: {message}");
            }

            DA.SetDataList(OutBreps, charms);

            // The record is serialized from the model after all overrides, so the JSON output
            // shows the values actually used.
            var serialized = CharmBackendSerializer.ToDictionary(charmModel);
            DA.SetData(OutJson, new GH_ParamsDictionary(serialized));

            var semanticDescription = Semantics.GetSemantics(charmModel);
            DA.SetData(OutSemantic, semanticDescription);

            // The part gets the Part ID, the charm's default path for when that ID is empty, and
            // the material. The serialized record travels with the Breps.
            var parts = new PartsBuilder(this, partId, AccessorySchemes.Charm.DefaultPath, material);
            parts.Metal(null, null, charms, serialized);
            DA.SetDataList(OutParts, parts.Parts);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => new System.Drawing.Bitmap(Resources.CHARM, new System.Drawing.Size(24, 24));
        public override Guid ComponentGuid => new Guid("E2B2A7F6-471C-4B88-9D5C-88F91C18A233");
    }
}
