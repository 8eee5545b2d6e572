/*
 * Gathers up to sixteen optional Ring Curve settings into a keyed dictionary, wrapped in a
 * GH_ParamsDictionary, for the Parameters input of the Ring Curve component. SolveInstance checks
 * each input by position, and only an input with at least one wire becomes an entry, so an absent
 * key leaves the receiving component's default in force. The two text inputs use their own string
 * locals, while all fourteen numeric inputs share one double that is copied into the dictionary as
 * each entry is stored. Input positions in SolveInstance must follow the order of registration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Shanks.RingCurve
{
    /// <summary>
    /// Returns a dictionary with RingCurve parameters. Connect only the required inputs;
    /// unconnected parameters are simply not included, so the Ring Curve component keeps its own defaults.
    /// </summary>
    public class RingCurveParametersParamsComponent : GH_Component
    {
        public RingCurveParametersParamsComponent()
            : base("Ring Curve - Parameters", "Ring Curve Params", "Parameters for RingCurve (Type, Bypass, Shape, etc.)",
                  "Shanks", "Tools")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Type", "Type", "Curve type (CLOSE, OPEN, BYPASS, SHAPE)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening Length", "OpenLen", "Opening length", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bypass Opening Length", "BypLen", "Bypass opening length", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bypass Angle", "BypAng", "Bypass angle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bypass Offset X", "BypX", "Bypass offset in X", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bypass Offset Y", "BypY", "Bypass offset in Y", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bypass Tangent", "BypTan", "Bypass tangent", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Opening Length", "ShpLen", "Shape opening length", GH_ParamAccess.item);
            pManager.AddTextParameter("Shape Type", "ShpType", "Shape type (ROUND, SQUARE, etc.)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Width", "ShpW", "Shape width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Height", "ShpH", "Shape height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Diameter", "ShpD", "Shape diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Offset", "ShpOff", "Shape offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Move Z", "ShpZ", "Shape move in Z", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape Start Circle", "ShpStart", "Shape start position on circle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Shape End Circle", "ShpEnd", "Shape end position on circle", GH_ParamAccess.item);

            // ParamCount covers every input registered above, sixteen here, so inputs added later
            // also become optional without editing this loop.
            for (int i = 0; i < pManager.ParamCount; i++)
            {
                pManager[i].Optional = true;
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("RingCurve Params", "Params", "Dictionary of RingCurve parameters: only the wired inputs, for the Parameters input of the Ring Curve component",
                GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check returns before SetData, leaving the output empty for this
            // solve.
            if (!ArtisanLicense.Require(this)) return;

            // Add only the connected inputs, so the Ring Curve component keeps its own defaults
            // wherever a key is absent. Unwired inputs are left out of the dictionary.
            var paramsDict = new Dictionary<string, object>();

            string type = null;
            string shapeType = null;
            // One variable serves every numeric input: storing it in the object dictionary boxes
            // the current double, so the next GetData overwrite does not change entries already
            // added. For example, wiring Bypass Angle 30 and Shape Width 2 gives bypassAngle =
            // 30.0 and shapeWidth = 2.0, not 2.0 twice.
            double value = 0.0;

            // SourceCount > 0 excludes values typed directly into an unwired parameter. If GetData
            // fails, the && skips the store, so a value left over in the shared variable is never
            // written under the wrong key.
            if (DA.GetData(0, ref type) && Params.Input[0].SourceCount > 0) paramsDict["type"] = type;
            if (DA.GetData(1, ref value) && Params.Input[1].SourceCount > 0) paramsDict["openingLength"] = value;
            if (DA.GetData(2, ref value) && Params.Input[2].SourceCount > 0) paramsDict["bypassOpeningLength"] = value;
            if (DA.GetData(3, ref value) && Params.Input[3].SourceCount > 0) paramsDict["bypassAngle"] = value;
            if (DA.GetData(4, ref value) && Params.Input[4].SourceCount > 0) paramsDict["bypassOffsetInX"] = value;
            if (DA.GetData(5, ref value) && Params.Input[5].SourceCount > 0) paramsDict["bypassOffsetInY"] = value;
            if (DA.GetData(6, ref value) && Params.Input[6].SourceCount > 0) paramsDict["bypassTangent"] = value;
            if (DA.GetData(7, ref value) && Params.Input[7].SourceCount > 0) paramsDict["shapeOpeningLength"] = value;
            // Shape Type, like Type, is stored as the raw string; values such as ROUND or CLOSE
            // are not checked against any list here.
            if (DA.GetData(8, ref shapeType) && Params.Input[8].SourceCount > 0) paramsDict["shapeType"] = shapeType;
            if (DA.GetData(9, ref value) && Params.Input[9].SourceCount > 0) paramsDict["shapeWidth"] = value;
            if (DA.GetData(10, ref value) && Params.Input[10].SourceCount > 0) paramsDict["shapeHeight"] = value;
            if (DA.GetData(11, ref value) && Params.Input[11].SourceCount > 0) paramsDict["shapeDiameter"] = value;
            if (DA.GetData(12, ref value) && Params.Input[12].SourceCount > 0) paramsDict["shapeOffset"] = value;
            if (DA.GetData(13, ref value) && Params.Input[13].SourceCount > 0) paramsDict["shapeMoveInZ"] = value;
            if (DA.GetData(14, ref value) && Params.Input[14].SourceCount > 0) paramsDict["shapeStartOnCircle"] = value;
            if (DA.GetData(15, ref value) && Params.Input[15].SourceCount > 0) paramsDict["shapeEndOnCircle"] = value;

            // When nothing is wired, the output is an empty dictionary, so every key is absent.
            DA.SetData(0, new GH_ParamsDictionary(paramsDict));
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.SHANK_CURVE_PARAMETERS;

        /// <summary>
        /// Grasshopper uses this GUID to identify the component in saved definitions, so it must
        /// stay fixed for existing files to keep loading it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("9B6B8F2C-7E6C-4E93-B012-7D5C411D6F3C");
    }
}
