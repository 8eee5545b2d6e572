/*
 * Builds a peghead mount around one gem and outputs its brep, the record as built, a text
 * description, a field scheme and a part entry for the design. SolveInstance first passes the
 * license check, then outputs the scheme, which needs only the Part ID, so it appears even with no
 * gem wired. The peghead model comes from the JSON input when it holds a whole model, and
 * otherwise from the default profile asset. The dictionary values are then written over it, where
 * the Peghead input is combined with the connector dictionary built from the JSON record.
 * PegheadObject then computes the geometry at the gem's plane in the chosen computation mode. Its
 * parameters feed the JSON output, and the same dictionary goes with the breps into the part
 * builder.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Util;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Peghead
{
    /// <summary>
    /// Gemset part wrapping PegheadObject. Inputs are partial overrides applied on top of the
    /// JSON input.
    /// </summary>
    public class ArtisanPegheadComponent : GH_Component
    {
        /// <summary>
        /// Output indices; they must follow the order in which RegisterOutputParams adds the
        /// outputs.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutJson = 1;
        private const int OutSemantic = 2;
        private const int OutScheme = 3;
        private const int OutParts = 4;

        /// <summary>
        /// Input indices; they must follow the order of registration, and the loop that marks
        /// inputs optional relies on InPeghead through InPartId being a contiguous range.
        /// </summary>
        private const int InGem = 0;
        private const int InPeghead = 1;
        private const int InComputationMode = 2;
        private const int InJson = 3;
        private const int InMaterial = 4;
        private const int InPartId = 5;

        public ArtisanPegheadComponent()
            : base("Peghead", "Peghead", "Creates a peghead from a GemObject", "Diamonds", "Gemsets")
        {
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.PEGHEAD;

        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// detaches existing instances.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B6B782C9-9A24-4740-97A5-7CDBA2C31C2F");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_GemObject(), "Gem", "Gem", "Gem object to create the peghead for", GH_ParamAccess.item);
            pManager.AddGenericParameter("Peghead", "Peghead", "Peghead parameters (a Peghead - Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddGenericParameter("JSON", "JSON", "The peghead record of the design: wire the JSON output of the Peghead Reader. It sets the peghead; the Peghead input then changes only the values it carries. The JSON of a whole Peghead model is also accepted.", GH_ParamAccess.item);
            pManager.AddTextParameter("Material", "Material", "Metal token of the metal parts (the Material output of the reader). Empty = GOLD_WHITE_18.", GH_ParamAccess.item);
            pManager.AddTextParameter("Part ID", "Part ID", "Where this component's parts go in the design, as section.id (for example gemset.main). Wire the Part ID output of the reader; leave it empty when the design has a single one (gemset.main is used).", GH_ParamAccess.item);
            // Only Gem stays required; the range stops at InPartId, so it must remain the last
            // input index.
            for (var i = InPeghead; i <= InPartId; i++) Params.Input[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Brep parts of the peghead", GH_ParamAccess.list);
            pManager.AddGenericParameter("JSON", "JSON", "The peghead record as built: every value of the peghead, with the same keys as the JSON input (peghead_...). A Panel shows it as JSON.", GH_ParamAccess.item);
            pManager.AddTextParameter("Semantic", "Semantic", "Semantic text description of the peghead", GH_ParamAccess.item);
            pManager.AddTextParameter("Scheme", "Scheme", "JSON describing every field a peghead record takes and its type (no values): wire into Capsule Info. It comes out even with no gem connected. With a Part ID that carries an instance (gemset.side) the keys move under it.", GH_ParamAccess.item);
            pManager.AddParameter(new Param_Part(), "Parts", "Parts", "The peghead as a part for Capsule Output (<path>).", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the solve returns before setting any output, including
            // the scheme.
            if (!ArtisanLicense.Require(this)) return;

            // Scheme depends on nothing but the Part ID: out first, even with no gem connected.
            var inId = (string)null;
            // inId stays null when Part ID is unwired; both the scheme and the part builder
            // receive it as is.
            DA.GetData(InPartId, ref inId);
            DA.SetData(OutScheme, RecordInput.Scheme(ArtisanGrasshopper.Components.Readers.Primary.GemsetSchemes.ForType(ArtisanGrasshopper.Components.Readers.Primary.GemsetType.Peghead), "gemset", inId));

            GH_GemObject gemGoo = null;
            // With no gem data the solve ends here, leaving every output except Scheme empty.
            if (!DA.GetData(InGem, ref gemGoo)) return;

            // A wrapper whose Value is not a ShapesKernel GemObject also ends up null and is
            // reported as invalid.
            var gem = gemGoo?.Value as ShapesKernel.Gems.GemObject;

            if (gem == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid GemObject");
                return;
            }

            Dictionary<string, object> dict = null;
            GH_ObjectWrapper dictGoo = null;
            // dict remains null when the Peghead input is unwired or carries something other than
            // a Dictionary<string, object>.
            if (DA.GetData(InPeghead, ref dictGoo))
                dict = dictGoo.Value as Dictionary<string, object>;

            // RecordInput.Read handles the JSON input with the "peghead_" key prefix; a false
            // result stops the solve, and its json and jsonString outputs drive the two later
            // steps.
            if (!RecordInput.Read(this, DA, InJson, "peghead_", out JObject json, out string jsonString)) return;

            // A JSON record is turned into a connector dictionary and combined with the Peghead
            // dictionary. The input descriptions place the Peghead values on top, so one
            // dictionary carries both from here on.
            if (json != null)
                dict = RecordInput.Over(PegheadReaderComponent.BuildConnector(json, this), dict);

            // The input gate: a record off turns the part off, plugged or not.
            if (dict != null && dict.ContainsKey("enable") && !Convert.ToBoolean(dict["enable"])) return;

            // The default profile serves both as the starting model and as the fallback when
            // deserialization yields no object.
            var profile = AssetsLocalService.GetDefaultAssetFor(TypeOfAssetBackend.PEGHEAD_PROFILE);

            var peghead = new ShapesKernel.Models.Peghead(profile);
            // A non-null jsonString is read as a whole Peghead model that replaces the default; a
            // parse failure reports an error and ends the solve.
            if (jsonString != null)
            {
                try
                {
                    peghead = Newtonsoft.Json.JsonConvert.DeserializeObject<ShapesKernel.Models.Peghead>(jsonString);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {ex.Message}");
                    return;
                }
            }

            // DeserializeObject returns null for the JSON literal null, so the default model is
            // rebuilt in that case.
            if (peghead == null)
                peghead = new ShapesKernel.Models.Peghead(profile);

            // The gem is set after the model is chosen, so it applies to both the default and the
            // deserialized peghead.
            peghead.SetGem(gem.Gem);

            // Each key that is present overwrites one parameter; absent keys keep the value from
            // the JSON model or the default.
            if (dict != null)
            {
                if (dict.ContainsKey("asset"))
                    peghead.Parameters.Profile = dict["asset"] as ShapesKernel.Models.Asset;
                if (dict.ContainsKey("numberOfProngs"))
                    peghead.Parameters.NumberOfProngs = Convert.ToInt32(dict["numberOfProngs"]);
                if (dict.ContainsKey("height"))
                    peghead.Parameters.Height = Convert.ToDouble(dict["height"]);
                if (dict.ContainsKey("width"))
                    peghead.Parameters.Width = Convert.ToDouble(dict["width"]);
                if (dict.ContainsKey("thickness"))
                    peghead.Parameters.Thickness = Convert.ToDouble(dict["thickness"]);
                if (dict.ContainsKey("gemInside"))
                    peghead.Parameters.GemInside = Convert.ToDouble(dict["gemInside"]);
                if (dict.ContainsKey("girdleWidth"))
                    peghead.Parameters.GirdleWidth = Convert.ToDouble(dict["girdleWidth"]);
                if (dict.ContainsKey("overGirdleHeight"))
                    peghead.Parameters.OverGirdleHeight = Convert.ToDouble(dict["overGirdleHeight"]);
                if (dict.ContainsKey("thicknessBottom"))
                    peghead.Parameters.ThicknessBottom = Convert.ToDouble(dict["thicknessBottom"]);
                if (dict.ContainsKey("prongRotation"))
                    peghead.Parameters.ProngRotation = Convert.ToDouble(dict["prongRotation"]);
                if (dict.ContainsKey("seat"))
                    peghead.Parameters.Seat = Convert.ToBoolean(dict["seat"]);
                // SeatAngle, GalleryHeight and GalleryWidth change only for values above zero. For
                // example, seatAngle 0 keeps the angle already on the model.
                if (dict.ContainsKey("seatAngle") && Convert.ToDouble(dict["seatAngle"]) > 0)
                    peghead.Parameters.SeatAngle = Convert.ToDouble(dict["seatAngle"]);
                if (dict.ContainsKey("galleryRail"))
                    peghead.Parameters.GalleryRail = Convert.ToBoolean(dict["galleryRail"]);
                if (dict.ContainsKey("galleryPosition"))
                    peghead.Parameters.GalleryPosition = Convert.ToDouble(dict["galleryPosition"]);
                if (dict.ContainsKey("galleryHeight") && Convert.ToDouble(dict["galleryHeight"]) > 0)
                    peghead.Parameters.GalleryHeight = Convert.ToDouble(dict["galleryHeight"]);
                if (dict.ContainsKey("galleryWidth") && Convert.ToDouble(dict["galleryWidth"]) > 0)
                    peghead.Parameters.GalleryWidth = Convert.ToDouble(dict["galleryWidth"]);
            }

            // The gem's plane is where the peghead is placed.
            var plane = gem.Plane;

            var obj = new PegheadObject(peghead, plane);

            // Trim plus the case-insensitive parse accept " manufacturing "; null, empty or
            // unknown text falls back to RENDER.
            var computationModeString = "RENDER";
            DA.GetData(InComputationMode, ref computationModeString);
            if (!Enum.TryParse(computationModeString?.Trim(), true, out ComputationMode computationMode))
            {
                computationMode = ComputationMode.RENDER;
            }

            // A null brep is reported with the tolerance text, but the solve continues, so the
            // Breps output is an empty list and the JSON, Semantic and Parts outputs are still
            // set.
            obj.Compute(computationMode, out var brep, out string toleranceString);
            var breps = new List<Rhino.Geometry.Brep>();
            if (brep != null)
                breps.Add(brep);
            else
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to compute peghead: {toleranceString}");

            DA.SetDataList(OutBreps, breps);
            // The JSON output is taken from the object's parameters after construction rather than
            // from the input dictionary.
            var pegheadOut = obj.GetParameters();
            var dictOut = PegheadBackendSerializer.ToDictionary(pegheadOut);
            DA.SetData(OutJson, new GH_ParamsDictionary(dictOut));

            // The description is built from the peghead model, not from the computed object.
            var semantic = ArtisanGrasshopper.Semantics.GetSemantics(peghead);
            DA.SetData(OutSemantic, semantic);

            var inMaterial = (string)null;
            DA.GetData(InMaterial, ref inMaterial);
            // "gemset.main" is passed for use when inId is empty, and inMaterial stays null when
            // the input is unwired.
            var builder = new PartsBuilder(this, inId, "gemset.main", inMaterial);
            // The part receives the same breps list, which may be empty, and the same dictionary
            // as the JSON output.
            builder.Metal(null, null, breps, dictOut);
            DA.SetDataList(OutParts, builder.Parts);
        }

        /// <summary>
        /// Reading a saved definition goes through ReaderIO.Read, which is given base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }
}
