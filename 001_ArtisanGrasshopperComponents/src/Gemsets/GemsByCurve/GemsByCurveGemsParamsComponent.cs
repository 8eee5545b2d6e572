/*
 * Collects optional gem settings into a named-value dictionary, wrapped in a GH_ParamsDictionary,
 * for the Gems input of the Gems on Curve component. A key is written only for inputs that have a
 * source and return data. The shape input accepts either a number or a name and is turned into a
 * GemShape here, because ApplyGemsDict only applies a shape that is already a GemShape. Text
 * settings are upper-cased before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Enums;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Gemsets.GemsByCurve
{
    public class GemsByCurveGemsParamsComponent : GH_Component
    {
        public GemsByCurveGemsParamsComponent()
            : base("Gems on Curve - Gem Params", "GemOnCrv Gems", 
                "Define gem parameters for the Gems on Curve component", "Diamonds", 
                "Gems on Curves")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Gem Size", "Size", 
                "Gem size in mm", GH_ParamAccess.item);
            pManager[0].Optional = true;
            
            pManager.AddNumberParameter("Distance", "Dist", 
                "Distance between gems", GH_ParamAccess.item);
            pManager[1].Optional = true;
            
            pManager.AddNumberParameter("Move By Z", "Z", 
                "Offset along Z axis", GH_ParamAccess.item);
            pManager[2].Optional = true;
            
            pManager.AddNumberParameter("Rotation On Curve", "Rot", 
                "Rotation angle on curve (degrees)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            
            // The shape input is generic so that it can take either an index or a name, both
            // resolved in SolveInstance.
            pManager.AddGenericParameter("Shape", "Shape", 
                "Gem shape (index or name, e.g. 0 or ROUND)", GH_ParamAccess.item);
            pManager[4].Optional = true;
            
            // The three text inputs are stored as text and parsed into enums later by
            // ApplyGemsDict, ignoring case.
            pManager.AddTextParameter("Alignment Vertical", "AlignV", 
                "Vertical alignment: ON_GIRDLE or TOP", GH_ParamAccess.item);
            pManager[5].Optional = true;
            
            pManager.AddTextParameter("Starting Point", "Start", 
                "Starting point: BOUNDARY or CENTER", GH_ParamAccess.item);
            pManager[6].Optional = true;
            
            pManager.AddTextParameter("Gem Orientation", "Orient", 
                "Gem orientation: NATURAL or UPSIDE_DOWN", GH_ParamAccess.item);
            pManager[7].Optional = true;
            
            pManager.AddBooleanParameter("Flip Curve", "Flip", 
                "Flip curve direction", GH_ParamAccess.item);
            pManager[8].Optional = true;
            
            pManager.AddBooleanParameter("Gem Rotate 90", "Rot90", 
                "Rotate gem 90 degrees", GH_ParamAccess.item);
            pManager[9].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Gem Params", "Gems", 
                "Gem parameters for Gems on Curve component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Starts empty, so unconnected inputs add no key and the kernel's own values stay in
            // place.
            var gemsDict = new Dictionary<string, object>();
            
            double gemSize = 1.5;
            double distance = 0.2;
            double moveByZ = 0.0;
            double rotationOnCurve = 0.0;
            bool flipCurve = false;
            bool gemRotate90 = false;
            string alignmentVertical = "ON_GIRDLE";
            string startingPoint = "BOUNDARY";
            string gemOrientation = "NATURAL";
            object shapeParam = null;

            // A key is added only when GetData succeeds and the input has a source; the same test
            // guards every input below.
            if (DA.GetData(0, ref gemSize) && Params.Input[0].SourceCount > 0)
                gemsDict["gemSize"] = gemSize;
            if (DA.GetData(1, ref distance) && Params.Input[1].SourceCount > 0)
                gemsDict["distance"] = distance;
            if (DA.GetData(2, ref moveByZ) && Params.Input[2].SourceCount > 0)
                gemsDict["moveByZ"] = moveByZ;
            if (DA.GetData(3, ref rotationOnCurve) && Params.Input[3].SourceCount > 0)
                gemsDict["rotationOnCurve"] = rotationOnCurve;

            if (DA.GetData(4, ref shapeParam) && Params.Input[4].SourceCount > 0)
            {
                // Every failed parse, and any input that is neither a number nor text, leaves this
                // at default(GemShape), which is what gets stored.
                GemShape parsedShape = default(GemShape);
                
                int? shapeIndex = null;
                string shapeName = null;
                
                // Integers are used directly and decimal numbers are rounded with Math.Round,
                // which rounds halves to even: 2.6 gives 3, while 2.5 gives 2.
                if (shapeParam is GH_Integer ghInt) shapeIndex = ghInt.Value;
                else if (shapeParam is GH_Number ghNum) shapeIndex = (int)Math.Round(ghNum.Value);
                else if (shapeParam is int intVal) shapeIndex = intVal;
                else if (shapeParam is double dblVal) shapeIndex = (int)Math.Round(dblVal);
                else if (shapeParam is GH_String ghStr) shapeName = ghStr.Value;
                else if (shapeParam is string strVal) shapeName = strVal;
                
                // A name takes precedence over an index; a blank or whitespace-only name with no
                // index falls through with no warning.
                if (!string.IsNullOrWhiteSpace(shapeName))
                {
                    // Hyphens and spaces become underscores, so "a b-c" turns into "a_b_c" before
                    // it is matched against the enum names, ignoring case.
                    var normalized = shapeName.Trim().Replace("-", "_").Replace(" ", "_");
                    if (!Enum.TryParse(normalized, true, out parsedShape))
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape: {shapeName}, using ROUND");
                }
                else if (shapeIndex.HasValue)
                {
                    // Only indices that match a defined GemShape value are cast; any other index
                    // keeps the default and raises a warning.
                    if (Enum.IsDefined(typeof(GemShape), shapeIndex.Value))
                        parsedShape = (GemShape)shapeIndex.Value;
                    else
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Invalid GemShape index: {shapeIndex.Value}, using ROUND");
                }
                
                // A shape key is written whenever the input is connected, even if parsing failed.
                gemsDict["shape"] = parsedShape;
            }

            // Upper-casing is not required for parsing, since ApplyGemsDict ignores case, but it
            // gives one spelling for each value in the dictionary.
            if (DA.GetData(5, ref alignmentVertical) && Params.Input[5].SourceCount > 0)
                gemsDict["alignmentVertical"] = alignmentVertical.ToUpperInvariant();
            if (DA.GetData(6, ref startingPoint) && Params.Input[6].SourceCount > 0)
                gemsDict["startingPoint"] = startingPoint.ToUpperInvariant();
            if (DA.GetData(7, ref gemOrientation) && Params.Input[7].SourceCount > 0)
                gemsDict["gemOrientation"] = gemOrientation.ToUpperInvariant();
            if (DA.GetData(8, ref flipCurve) && Params.Input[8].SourceCount > 0)
                gemsDict["flipCurve"] = flipCurve;
            if (DA.GetData(9, ref gemRotate90) && Params.Input[9].SourceCount > 0)
                gemsDict["gemRotate90"] = gemRotate90;

            // The dictionary is passed on wrapped; the main component reads it back as
            // Dictionary<string, object>.
            var wrapper = new GH_ParamsDictionary(gemsDict);
            DA.SetData(0, wrapper);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMS_CURVES_BY_GEM_PARAM;

        /// <summary>
        /// Grasshopper identifies saved instances of this component by this id, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("A1B2C3D4-E5F6-4A7B-8C9D-0E1F2A3B4C5D"); }
        }
    }
}
