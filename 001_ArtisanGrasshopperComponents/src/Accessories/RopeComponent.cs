/*
 * Builds a rope solid along an input curve and reports it as geometry, end points, a record, a
 * text description and parts. The Scheme output is written first, right after the license check,
 * so it comes out even when no curve is wired. After that the rope is assembled in layers:
 * defaults from `new Rope()`, then the JSON text deserialized over them, then any keys in the
 * merged parameter dictionary. The finished `Rope` feeds `RopeObject.Compute`,
 * `RopeBackendSerializer`, `Semantics` and `PartsBuilder`, so every output describes the same
 * values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using ShapesKernel.Objects;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class RopeComponent : GH_Component
    {
        /// <summary>
        /// These indices must follow the order of the Add calls in RegisterInputParams: Curve 0,
        /// Rope 1, JSON 2, Material 3, Part ID 4.
        /// </summary>
        private const int InCurve = 0; private const int InRope = 1; private const int InJson = 2; private const int InMaterial = 3; private const int InPartId = 4;
        private const int OutBreps = 0; private const int OutMagnetStart = 1; private const int OutMagnetEnd = 2; private const int OutJson = 3;
        private const int OutSemantic = 4; private const int OutScheme = 5; private const int OutParts = 6;

        public RopeComponent() : base("Rope", "Rope", "Creates a Rope accessory", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curve", "Curve", "Base curve for the rope", GH_ParamAccess.item);
            pManager.AddGenericParameter("Rope", "Rope", "Rope parameters (a Rope Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The rope record of the design: wire the JSON output of the Rope Reader. It sets the rope; the Rope input then changes only the values it carries. The JSON of a whole Rope model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the rope (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design (for example rope, or rope.side). Wire the Part ID output of the reader; leave it empty when the design has a single one (rope.main is used).", GH_ParamAccess.item);
            // The loop makes inputs 1 through 4 optional, so only Curve is required; this relies
            // on InRope through InPartId being consecutive.
            for (int i = InRope; i <= InPartId; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the rope", GH_ParamAccess.list);
            pManager.AddPointParameter("Magnet Start", "Magnet Start", "Start point of the curve", GH_ParamAccess.item);
            pManager.AddPointParameter("Magnet End", "Magnet End", "End point of the curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The rope record as built: every value of the rope, with the same keys as the JSON input (rope_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the rope", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a rope record takes and its type (no values): wire into Capsule Info. It comes out even with no curve connected. With a Part ID that carries an instance (rope.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The rope as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        public override bool Read(GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string partId = null;
            DA.GetData(InPartId, ref partId);
            // Written before the curve check, so the Scheme output is set even when the solve
            // stops at the next step.
            DA.SetData(OutScheme, AccessorySchemes.Rope.Scheme(partId));

            Curve curve = null;
            // With no curve the solve ends here and every output except Scheme stays empty.
            if (!DA.GetData(InCurve, ref curve) || curve == null) return;

            Dictionary<string, object> dict = null;
            GH_ObjectWrapper dictWrapped = null;
            // The `as` casts give null instead of throwing, so a value that is not a
            // `Dictionary<string, object>` leaves dict null.
            if (DA.GetData(InRope, ref dictWrapped)) dict = (dictWrapped as GH_ObjectWrapper)?.Value as Dictionary<string, object>;

            // A false return stops the solve; otherwise record and jsonText carry whatever the
            // JSON input provided, possibly nothing.
            if (!RecordInput.Read(this, DA, InJson, AccessorySchemes.Rope.Prefix, out JObject record, out string jsonText)) return;
            // The merge runs only when a record was read; without one, dict stays exactly what the
            // Rope input gave.
            if (record != null) dict = RecordInput.Over(AccessorySchemes.Rope.Connector(record), dict);

            /* The base: the rope the JSON record describes, the parameters over it. */
            Rope rope = new Rope();
            if (!string.IsNullOrWhiteSpace(jsonText))
            {
                try
                {
                    // Deserializing the text "null" returns null, so the `??` falls back to a
                    // default rope instead of leaving rope null.
                    rope = JsonConvert.DeserializeObject<Rope>(jsonText) ?? new Rope();
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    // A parse error ends the solve, so no geometry or record is output for
                    // malformed JSON.
                    return;
                }
            }
            if (dict != null)
            {
                // These keys match those written by RopeParametersComponent. Convert.ToInt32
                // rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4; a value that cannot
                // convert throws.
                if (dict.ContainsKey("numberOfThreads")) rope.Threads = Convert.ToInt32(dict["numberOfThreads"]);
                if (dict.ContainsKey("diameter")) rope.Diameter = Convert.ToDouble(dict["diameter"]);
                if (dict.ContainsKey("width")) rope.Width = Convert.ToDouble(dict["width"]);
                if (dict.ContainsKey("turns")) rope.Turns = Convert.ToInt32(dict["turns"]);
                if (dict.ContainsKey("infinite")) rope.Infinite = Convert.ToBoolean(dict["infinite"]);
            }

            var ropeObj = new RopeObject(curve, rope);
            Brep ropeBrep;
            // ropeBrep comes back through the out parameter, and null means the rope could not be
            // built.
            ropeObj.Compute(out ropeBrep);

            var breps = new List<Brep>();
            if (ropeBrep != null) breps.Add(ropeBrep);
            else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to compute the rope with these values");
            DA.SetDataList(OutBreps, breps);

            // The magnets are the curve's own end points, so they do not depend on whether the
            // rope geometry succeeded.
            DA.SetData(OutMagnetStart, curve.PointAtStart);
            DA.SetData(OutMagnetEnd, curve.PointAtEnd);

            /* The rope record: the rope the input JSON describes plus the inputs, which beat it. */
            Dictionary<string, object> outDict = RopeBackendSerializer.ToDictionary(rope);
            // outDict is built from the final rope, after parameter overrides, and the same
            // dictionary is later handed to the parts builder.
            DA.SetData(OutJson, new GH_ParamsDictionary(outDict));

            string semantic = Semantics.GetSemantics(rope);
            DA.SetData(OutSemantic, semantic);

            string material = null;
            DA.GetData(InMaterial, ref material);
            // material stays null when the input is empty. The same partId that shaped the Scheme
            // places the parts here.
            var parts = new PartsBuilder(this, partId, AccessorySchemes.Rope.DefaultPath, material);
            parts.Metal(null, null, breps, outDict);
            DA.SetDataList(OutParts, parts.Parts);
        }

        /// <summary>
        /// Each read of Icon creates a new 24×24 bitmap from the resource.
        /// </summary>
        protected override Bitmap Icon => new Bitmap(Properties.Resources.ROPE, new Size(24, 24));
        /// <summary>
        /// Grasshopper matches saved components by this GUID, so changing it breaks existing
        /// definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("ABF54B3A-8129-4DA5-A0C8-71DA8C6F5E12");
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
