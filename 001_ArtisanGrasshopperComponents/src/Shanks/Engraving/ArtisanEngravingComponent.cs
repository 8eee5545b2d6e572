/*
 * Builds an engraved text band for a ring from a finger diameter, returning the text curves, the
 * text breps, the ring curve and the final parameter record. Settings are layered in a fixed
 * order. The JSON input is parsed first as the base record. Wired diameter, angle and plane inputs
 * then overwrite their fields, and keys present in the Text dictionary overwrite text fields last.
 * The merged record drives EngraveRingObject and is also sent out, with backend keys, on the JSON
 * output. A parse or computation failure reports an error and returns before any output is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using ShapesKernel.Models;
using ShapesKernel.Objects;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Engraving
{
    public class ArtisanEngravingComponent : GH_Component
    {
        /// <summary>
        /// Input positions read by SolveInstance; they must match the order of the Add calls in
        /// RegisterInputParams.
        /// </summary>
        private const int InDiameter = 0;
        private const int InText = 1;
        private const int InAngle = 2;
        private const int InPlane = 3;
        private const int InComputationMode = 4;
        private const int InJson = 5;

        /// <summary>
        /// Output positions; they must match the order of the Add calls in RegisterOutputParams.
        /// </summary>
        private const int OutBreps = 0;
        private const int OutCurves = 1;
        private const int OutRingCurve = 2;
        private const int OutJson = 3;

        public ArtisanEngravingComponent()
            : base("Engraving", "Engraving",
                  "Creates an engraved text ring flowing text along an implicit ring curve built from a finger diameter",
                  "Shanks", "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Ring Diameter", "Diameter", "Finger diameter used to build the implicit ring curve", GH_ParamAccess.item);
            pManager.AddGenericParameter("Text", "Text", "Text parameters (an Engraving - Text Parameters). They go on top of the JSON input: only the values they carry change.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation Angle", "Angle", "Rotation of the ring seam (and text) around the Y axis, in degrees", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Orientation Plane", "Plane", "Orientation plane applied to the flat text before flowing along the ring. Defaults to World XY.", GH_ParamAccess.item);
            pManager.AddTextParameter("Computation Mode", "Computation Mode", "Computation mode: RENDER or MANUFACTURING. Defaults to RENDER.", GH_ParamAccess.item, "RENDER");
            pManager.AddTextParameter("JSON", "JSON", "JSON representation of EngraveRingParams", GH_ParamAccess.item);
            // The loop marks every input from 0 to InJson as optional, so the component solves
            // with nothing wired; it relies on InJson being the last index.
            for (int i = 0; i <= InJson; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Breps", "Breps", "Engraved text Breps (only when Thickness > 0)", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curves", "Curves", "Engraved text curves flowed along the ring", GH_ParamAccess.list);
            pManager.AddCurveParameter("Ring Curve", "Ring Curve", "Implicit ring curve used as mother for the engraving", GH_ParamAccess.item);
            pManager.AddGenericParameter("JSON", "JSON", "The engraving record as built: every value of the engraving, with backend keys. A Panel shows it as JSON.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Document loading goes through the shared ReaderIO.Read, which receives base.Read as a
        /// callback.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, r => base.Read(r));

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, nothing is read and no output is set.
            if (!ArtisanLicense.Require(this)) return;
            // These locals only receive wired values; an unwired input is never copied into the
            // record, so the record's own value, from JSON or from a new object's defaults, wins.
            double diameter = 17.35;
            double angle = 0.0;
            Dictionary<string, object> textDict = null;
            var orientationPlane = Plane.WorldXY;
            string json = null;

            Grasshopper.Kernel.Types.GH_ObjectWrapper wTextParameters = null;

            // The Text input must wrap a Dictionary<string, object>; any other payload yields null
            // and all text overrides are skipped.
            if (DA.GetData(InText, ref wTextParameters))
                textDict = wTextParameters.Value as Dictionary<string, object>;

            DA.GetData(InJson, ref json);

            EngraveRingParams engravingParameters = null;
            // Blank or whitespace-only JSON counts as absent, not as an error.
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    engravingParameters = Newtonsoft.Json.JsonConvert.DeserializeObject<EngraveRingParams>(json);
                }
                catch (Exception ex)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message);
                    return;
                }
            }

            // When there is no JSON, or the JSON is the literal null, the code starts from a fresh
            // record with centred text.
            if (engravingParameters == null)
                engravingParameters = new EngraveRingParams { TextOnCurve = new TextOnCurve { HorizontalAlign = "CENTER" } };
            // Missing nested objects are created and written back into the record, so the
            // overrides, EngraveRingObject and the serializer all work on the same instances.
            var textOnCurve = engravingParameters.TextOnCurve ?? new TextOnCurve();
            var fingerSize = engravingParameters.FingerSize ?? new FingerSize();
            engravingParameters.TextOnCurve = textOnCurve;
            engravingParameters.FingerSize = fingerSize;

            // SourceCount > 0 limits the override to a wired input. A wired diameter switches the
            // region to CUSTOM and derives the length as the circumference: a diameter of 17.35
            // gives a length of about 54.51 and a Size of "17.35".
            if (DA.GetData(InDiameter, ref diameter) && Params.Input[InDiameter].SourceCount > 0)
            {
                fingerSize.RegionId = "CUSTOM";
                fingerSize.Diameter = diameter;
                fingerSize.Length = diameter * Math.PI;
                fingerSize.Size = diameter.ToString();
            }

            if (DA.GetData(InAngle, ref angle) && Params.Input[InAngle].SourceCount > 0)
                engravingParameters.AngleDeg = angle;

            if (DA.GetData(InPlane, ref orientationPlane) && Params.Input[InPlane].SourceCount > 0)
                textOnCurve.OrientationPlane = orientationPlane;

            // Only keys present in the dictionary change the record, so a partial dictionary edits
            // just those fields of the JSON base.
            if (textDict != null)
            {
                if (textDict.ContainsKey("text"))
                    textOnCurve.Text = Convert.ToString(textDict["text"]);
                if (textDict.ContainsKey("font"))
                    textOnCurve.Font = Convert.ToString(textDict["font"]);
                if (textDict.ContainsKey("fontStyle"))
                    textOnCurve.FontStyle = Convert.ToString(textDict["fontStyle"]);
                if (textDict.ContainsKey("height"))
                    textOnCurve.Height = Convert.ToDouble(textDict["height"]);
                if (textDict.ContainsKey("spacing"))
                    textOnCurve.Spacing = Convert.ToDouble(textDict["spacing"]);
                if (textDict.ContainsKey("thickness"))
                    textOnCurve.Thickness = Convert.ToDouble(textDict["thickness"]);
                if (textDict.ContainsKey("moveZ"))
                    textOnCurve.MoveZ = Convert.ToDouble(textDict["moveZ"]);
                if (textDict.ContainsKey("horizontalAlign"))
                    textOnCurve.HorizontalAlign = Convert.ToString(textDict["horizontalAlign"]);
                if (textDict.ContainsKey("verticalAlign"))
                    textOnCurve.VerticalAlign = Convert.ToString(textDict["verticalAlign"]);
                if (textDict.ContainsKey("textFlipHorizontal"))
                    textOnCurve.TextFlipHorizontal = Convert.ToBoolean(textDict["textFlipHorizontal"]);
                if (textDict.ContainsKey("textFlipVertical"))
                    textOnCurve.TextFlipVertical = Convert.ToBoolean(textDict["textFlipVertical"]);
            }

            // Unwired or unparseable mode text falls back to RENDER; Enum.TryParse ignores case
            // and the text is trimmed first.
            string modeText = "RENDER";
            DA.GetData(InComputationMode, ref modeText);
            if (!Enum.TryParse(modeText?.Trim(), true, out ComputationMode modeResult))
                modeResult = ComputationMode.RENDER;

            // The diameter is taken from fingerSize after the overrides, so either a wired
            // diameter or the JSON diameter drives the geometry.
            var engraving = new EngraveRingObject(fingerSize.Diameter, engravingParameters.AngleDeg, textOnCurve);

            Curve[] curves = null;
            Brep[] breps = null;
            try
            {
                // Compute fills curves and breps through ref. A false result is only a remark, and
                // the outputs below are still set.
                if (!engraving.Compute(ref curves, ref breps))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Engraving computation produced no geometry.");
            }
            catch (ArgumentException ex)
            {
                // ArgumentException messages are shown without a prefix; other exceptions get a
                // prefix. Both stop the solve.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
                return;
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Engraving generation failed: " + ex.Message);
                return;
            }

            DA.SetDataList(OutBreps, breps);
            DA.SetDataList(OutCurves, curves);
            DA.SetData(OutRingCurve, engraving.GetRingCurve());
            // The JSON output is a dictionary of the merged record wrapped in GH_ParamsDictionary,
            // not a JSON string.
            DA.SetData(OutJson, new GH_ParamsDictionary(EngraveRingBackendSerializer.ToDictionary(engravingParameters)));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.SHANK_ENGRAVING;
        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so it must stay
        /// fixed and unique.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7E4A1C0D-9F3B-4B62-8D15-6A2C4F8E9B37");
    }
}
