/*
 * Builds the base curve for a ring shank from three optional inputs: a ring diameter, a parameter
 * dictionary, and JSON text. SolveInstance starts from a RingCurve model deserialized from the
 * JSON, or from a new one built around the finger size when the JSON is empty. It then writes over
 * the model only the dictionary keys that are present and settles which finger size wins.
 * RingCurveObject computes the geometry on the world XY plane, and the outputs are the curve, the
 * wrapped model and a key/value dictionary made by RingCurveSerializer. Param_RingCurve is the
 * hidden parameter type for the model output, and saved definitions are read through ReaderIO.Read
 * with base.Read handed to it.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using Newtonsoft.Json;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.RingCurve
{
    public class RingCurveComponent : GH_Component
    {
        // Inputs
        private const int InDiameter = 0;
        private const int InParameters = 1;
        private const int InJson = 2;

        // Outputs
        private const int OutCurve = 0;
        private const int OutRingCurve = 1;
        private const int OutJson = 2;

        public RingCurveComponent()
            : base("Ring Curve", "RingCurve", "Create a base curve for shanks using FingerSize, Parameters, and Profile", "Shanks", "Tools") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger size diameter", GH_ParamAccess.item);
            pManager.AddGenericParameter("Parameters", "Parameters", "RingCurve parameters (a Ring Curve - Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddTextParameter("JSON", "JSON", "JSON definition of RingCurve", GH_ParamAccess.item);

            // Because every input is optional, the solve runs with nothing connected. In that case
            // it builds a model from a finger size that carries only its region.
            for (int i = 0; i <= 2; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Ring Curve", "Curve", "Resulting shank curve", GH_ParamAccess.item);
            pManager.AddParameter(new Param_RingCurve(), "RingCurve", "RingCurve", "RingCurve object", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The values of the ring curve as built (key/value pairs). A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Reading is delegated to ReaderIO.Read, which receives the standard base.Read as a
        /// delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the component returns before reading any input, so
            // every output stays empty.
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> parameters = null;
            string json = null;

            // The value 20.0 is only a placeholder for GetData. It never reaches the size unless
            // the diameter input has a wire.
            double d = 20.0;
            Grasshopper.Kernel.Types.GH_ObjectWrapper wrapper = null;
            if (DA.GetData(InParameters, ref wrapper))
            {
                // A value that is not a Dictionary<string, object> becomes null, so the merge step
                // is skipped rather than failing.
                parameters = wrapper?.Value as Dictionary<string, object>;
            }
            DA.GetData(InJson, ref json);

            // The size is built before the model because it does two jobs. It seeds a new model
            // when there is no JSON, and at the final step it replaces the model's finger size
            // when the diameter is wired or the model has none. For example, with 18 wired and
            // JSON carrying another size, 18 wins; with nothing wired, the JSON's size stays.
            FingerSize size = new FingerSize { RegionId = "CUSTOM" };
            // The diameter counts only when a wire feeds it; with no source, the size keeps only
            // its region and the curve is built from that unless the JSON carries a finger size.
            if (DA.GetData(InDiameter, ref d) && Params.Input[InDiameter].SourceCount > 0)
            {
                size.Diameter = d;
                // Length is the circumference: a diameter of 17 gives about 53.41. Size is the
                // number as text in the current culture, so 17.5 may appear as "17.5" or "17,5".
                size.Length = d * Math.PI;
                size.Size = d.ToString();
            }

            ShapesKernel.Models.RingCurve ringCurveObj = null;

            if (!string.IsNullOrWhiteSpace(json))
            {
                // A parse failure reports an error and returns, so no output is set.
                try { ringCurveObj = JsonConvert.DeserializeObject<ShapesKernel.Models.RingCurve>(json); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "JSON parse failed: " + ex.Message); return; }
            }
            else
            {
                // Without JSON text, the model starts from the finger size alone, whether or not
                // the diameter is wired.
                if (ringCurveObj == null) ringCurveObj = new ShapesKernel.Models.RingCurve(size);
            }

            // Merge parameters — only the values the incoming dictionary carries are
            // written. The component's defaults must not replace values that came through
            // `Parameters` or `JSON`, so each key is tested with ContainsKey.
            if (parameters != null)
            {
                // Each value goes through Convert. A number sent as text is parsed with the
                // current culture, and a value that cannot be converted throws out of
                // SolveInstance instead of producing a runtime message.
                if (parameters.ContainsKey("type"))                   ringCurveObj.Parameters.Type = Convert.ToString(parameters["type"]);
                if (parameters.ContainsKey("openingLength"))          ringCurveObj.Parameters.OpeningLength = Convert.ToDouble(parameters["openingLength"]);
                if (parameters.ContainsKey("bypassOpeningLength"))    ringCurveObj.Parameters.BypassOpeningLength = Convert.ToDouble(parameters["bypassOpeningLength"]);
                if (parameters.ContainsKey("bypassAngle"))            ringCurveObj.Parameters.BypassAngle = Convert.ToDouble(parameters["bypassAngle"]);
                if (parameters.ContainsKey("bypassOffsetInX"))        ringCurveObj.Parameters.BypassOffsetInX = Convert.ToDouble(parameters["bypassOffsetInX"]);
                if (parameters.ContainsKey("bypassOffsetInY"))        ringCurveObj.Parameters.BypassOffsetInY = Convert.ToDouble(parameters["bypassOffsetInY"]);
                if (parameters.ContainsKey("bypassTangent"))          ringCurveObj.Parameters.BypassTangent = Convert.ToDouble(parameters["bypassTangent"]);
                if (parameters.ContainsKey("shapeType"))              ringCurveObj.Parameters.ShapeType = Convert.ToString(parameters["shapeType"]);
                if (parameters.ContainsKey("shapeWidth"))             ringCurveObj.Parameters.ShapeWidth = Convert.ToDouble(parameters["shapeWidth"]);
                if (parameters.ContainsKey("shapeHeight"))            ringCurveObj.Parameters.ShapeHeight = Convert.ToDouble(parameters["shapeHeight"]);
                if (parameters.ContainsKey("shapeDiameter"))          ringCurveObj.Parameters.ShapeDiameter = Convert.ToDouble(parameters["shapeDiameter"]);
                if (parameters.ContainsKey("shapeOffset"))            ringCurveObj.Parameters.ShapeOffset = Convert.ToDouble(parameters["shapeOffset"]);
                if (parameters.ContainsKey("shapeMoveInZ"))           ringCurveObj.Parameters.ShapeMoveInZ = Convert.ToDouble(parameters["shapeMoveInZ"]);
                if (parameters.ContainsKey("shapeOpeningLength"))     ringCurveObj.Parameters.ShapeOpeningLength = Convert.ToDouble(parameters["shapeOpeningLength"]);
                if (parameters.ContainsKey("shapeStartOnCircle"))     ringCurveObj.Parameters.ShapeStartOnCircle = Convert.ToDouble(parameters["shapeStartOnCircle"]);
                if (parameters.ContainsKey("shapeEndOnCircle"))       ringCurveObj.Parameters.ShapeEndOnCircle = Convert.ToDouble(parameters["shapeEndOnCircle"]);
            }

            // Final enforce
            if (Params.Input[InDiameter].SourceCount > 0 || ringCurveObj.FingerSize == null) ringCurveObj.FingerSize = size;

            // Compute curve and pass along
            RingCurveObject ringCurveNode = new RingCurveObject(ringCurveObj, Plane.WorldXY);
            ringCurveNode.Compute(out Curve curveOut, out Curve ringCircleOut);

            DA.SetData(OutCurve, curveOut);
            // The wrapped model is the same object after the merge and the finger-size step, so
            // downstream components see the merged values.
            DA.SetData(OutRingCurve, new Objects.GH_RingCurve(ringCurveObj));

            // A Panel reads this output as JSON.
            var panel = RingCurveSerializer.ToDictionary(ringCurveObj);
            DA.SetData(OutJson, new Objects.GH_ParamsDictionary(panel));
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.SHANK_CURVE;
        /// <summary>
        /// Saved definitions find this component by its GUID, so changing it stops existing files
        /// from loading it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("71D17888-8B6E-4F47-A9A5-9F5E109D5F81");
    }

    // Parameter Class
    public class Param_RingCurve : Grasshopper.Kernel.GH_Param<ArtisanGrasshopper.Objects.GH_RingCurve>
    {
        public Param_RingCurve() : base(new GH_InstanceDescription("RingCurve", "RingCurve", "RingCurve parameter", "Artisan", "Params")) { }
        public override Guid ComponentGuid => new Guid("5C94AB18-04E9-4749-9BB6-8E61AD7F5FC4");
        protected override System.Drawing.Bitmap Icon => null;
        public override GH_Exposure Exposure => GH_Exposure.hidden; // keep internal only
    }

}
