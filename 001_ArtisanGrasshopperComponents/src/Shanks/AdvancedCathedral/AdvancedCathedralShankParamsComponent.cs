/*
 * Collects the Advanced Cathedral shank settings from up to 28 optional inputs into a string-keyed
 * dictionary and emits it as one GH_ParamsDictionary item. RegisterInputParams fixes each input's
 * index by call order, and SolveInstance reads the same indexes, so the two lists must stay in
 * step. A value reaches the dictionary only when its input has a wired source. This lets
 * downstream code tell an unset setting from one set to zero or false. The camelCase keys match
 * the ones BuildConnector in the reader component derives from snake_case JSON, so both routes
 * give the same dictionary shape.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.AdvancedCathedral
{
    /// <summary>
    /// Has no fields; all of its work happens once per solve in SolveInstance.
    /// </summary>
    public class AdvancedCathedralShankParamsComponent : GH_Component
    {
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Resources.CATHEDRAL_SHANK;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// breaks existing files that use the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e2f3a4b5-0002-4e02-9a02-a00000000002");

        /// <summary>
        /// Passes the name, nickname, description, category and subcategory to GH_Component, which
        /// lists the component under Shanks &gt; Shanks.
        /// </summary>
        public AdvancedCathedralShankParamsComponent()
          : base("Advanced Cathedral - Shank Params", "Adv Cathedral Shank Params",
              "Parameters for the Advanced Cathedral shank", "Shanks", "Shanks") { }

        /// <summary>
        /// Each Add call appends an input whose index is its call position, 0 through 27. The
        /// pManager[n] line after it marks that same input optional, so the component still solves
        /// with nothing wired. Inserting or reordering an input shifts every later index used in
        /// SolveInstance.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Indexes 0 to 23 map one-to-one, in the same order, onto the reader component's 24
            // outputs.
            pManager.AddNumberParameter("Arm Height", "Arm Height", "Arm height", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Arm Opening", "Arm Opening", "Arm opening", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Tip Inclination", "Tip Inclination", "Tip inclination", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Tangent Point", "Tangent Point", "Tangent point", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Tip Round", "Tip Round", "Tip round", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddBooleanParameter("Bridge Enable", "Bridge Enable", "Enable/disable bridge", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Bridge Width", "Bridge Width", "Bridge width", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddNumberParameter("Bridge Thickness", "Bridge Thickness", "Bridge thickness", GH_ParamAccess.item);
            pManager[7].Optional = true;
            pManager.AddNumberParameter("Bridge Fillet", "Bridge Fillet", "Bridge fillet", GH_ParamAccess.item);
            pManager[8].Optional = true;
            pManager.AddNumberParameter("Bridge Angle", "Bridge Angle", "Bridge angle", GH_ParamAccess.item);
            pManager[9].Optional = true;
            pManager.AddNumberParameter("Bridge Diameter", "Bridge Diameter", "Bridge diameter", GH_ParamAccess.item);
            pManager[10].Optional = true;
            pManager.AddNumberParameter("Bridge Open Angle", "Bridge Open Angle", "Bridge open angle", GH_ParamAccess.item);
            pManager[11].Optional = true;
            pManager.AddBooleanParameter("Shared Profile", "Shared Profile", "Shared profile", GH_ParamAccess.item);
            pManager[12].Optional = true;
            pManager.AddBooleanParameter("Gem Gradient", "Gem Gradient", "Gem gradient", GH_ParamAccess.item);
            pManager[13].Optional = true;
            // The two integer inputs, here and End Prong Count, are stored as int values rather
            // than double.
            pManager.AddIntegerParameter("Gem Gradient Points", "Gem Gradient Points", "Gem gradient points", GH_ParamAccess.item);
            pManager[14].Optional = true;
            pManager.AddNumberParameter("Gem Size Middle Position", "Gem Size Middle Position", "Gem size middle position", GH_ParamAccess.item);
            pManager[15].Optional = true;
            pManager.AddNumberParameter("Gem Size Start", "Gem Size Start", "Gem size start", GH_ParamAccess.item);
            pManager[16].Optional = true;
            pManager.AddNumberParameter("Gem Size Middle", "Gem Size Middle", "Gem size middle", GH_ParamAccess.item);
            pManager[17].Optional = true;
            pManager.AddNumberParameter("Gem Size End", "Gem Size End", "Gem size end", GH_ParamAccess.item);
            pManager[18].Optional = true;
            pManager.AddNumberParameter("Prong Grow", "Prong Grow", "Prong grow", GH_ParamAccess.item);
            pManager[19].Optional = true;
            pManager.AddNumberParameter("Prong Min Diameter", "Prong Min Diameter", "Prong minimum diameter", GH_ParamAccess.item);
            pManager[20].Optional = true;
            pManager.AddIntegerParameter("End Prong Count", "End Prong Count", "End prong count", GH_ParamAccess.item);
            pManager[21].Optional = true;
            pManager.AddNumberParameter("Prong Spacing", "Prong Spacing", "Prong spacing", GH_ParamAccess.item);
            pManager[22].Optional = true;
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Prong distance", GH_ParamAccess.item);
            pManager[23].Optional = true;
            // The three station inputs use list access, and their lengths are not compared here,
            // so positions, widths and heights may arrive with different counts.
            pManager.AddNumberParameter("Station Positions", "Station Positions", "Station positions", GH_ParamAccess.list);
            pManager[24].Optional = true;
            pManager.AddNumberParameter("Station Widths", "Station Widths", "Station widths", GH_ParamAccess.list);
            pManager[25].Optional = true;
            pManager.AddNumberParameter("Station Heights", "Station Heights", "Station heights", GH_ParamAccess.list);
            pManager[26].Optional = true;
            // Generic input for the station profile; SolveInstance expects the wired item to
            // unwrap to an Asset.
            pManager.AddGenericParameter("Station Profile", "Station Profile", "Station profile asset", GH_ParamAccess.item);
            pManager[27].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // The single output carries the whole dictionary as one item.
            pManager.AddGenericParameter("Shank Params", "Shank Params", "Dictionary of shank parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method stops before any output is set, so the
            // output stays empty for this solve.
            if (!ArtisanLicense.Require(this)) return;

            // Starts empty on each solve and only wired inputs add keys, so with nothing connected
            // the output is an empty dictionary.
            var dict = new Dictionary<string, object>();

            // Every scalar input follows this rule: GetData must succeed and the input must have
            // at least one wire. A persistent value stored on the input itself has no source, so
            // it is not written. Example: leaving Arm Height unwired leaves no "armHeight" key
            // instead of storing the 0.0 default.
            double armHeight = 0.0;
            if (DA.GetData(0, ref armHeight) && Params.Input[0].SourceCount > 0) dict["armHeight"] = armHeight;
            double armOpening = 0.0;
            if (DA.GetData(1, ref armOpening) && Params.Input[1].SourceCount > 0) dict["armOpening"] = armOpening;
            double tipInclination = 0.0;
            if (DA.GetData(2, ref tipInclination) && Params.Input[2].SourceCount > 0) dict["tipInclination"] = tipInclination;
            double tangentPoint = 0.0;
            if (DA.GetData(3, ref tangentPoint) && Params.Input[3].SourceCount > 0) dict["tangentPoint"] = tangentPoint;
            double tipRound = 0.0;
            if (DA.GetData(4, ref tipRound) && Params.Input[4].SourceCount > 0) dict["tipRound"] = tipRound;
            // Booleans follow the same rule, so a wired false is stored explicitly while an
            // unwired input leaves no key.
            bool bridgeEnable = false;
            if (DA.GetData(5, ref bridgeEnable) && Params.Input[5].SourceCount > 0) dict["bridgeEnable"] = bridgeEnable;
            double bridgeWidth = 0.0;
            if (DA.GetData(6, ref bridgeWidth) && Params.Input[6].SourceCount > 0) dict["bridgeWidth"] = bridgeWidth;
            double bridgeThickness = 0.0;
            if (DA.GetData(7, ref bridgeThickness) && Params.Input[7].SourceCount > 0) dict["bridgeThickness"] = bridgeThickness;
            double bridgeFillet = 0.0;
            if (DA.GetData(8, ref bridgeFillet) && Params.Input[8].SourceCount > 0) dict["bridgeFillet"] = bridgeFillet;
            double bridgeAngle = 0.0;
            if (DA.GetData(9, ref bridgeAngle) && Params.Input[9].SourceCount > 0) dict["bridgeAngle"] = bridgeAngle;
            double bridgeDiameter = 0.0;
            if (DA.GetData(10, ref bridgeDiameter) && Params.Input[10].SourceCount > 0) dict["bridgeDiameter"] = bridgeDiameter;
            double bridgeOpenAngle = 0.0;
            if (DA.GetData(11, ref bridgeOpenAngle) && Params.Input[11].SourceCount > 0) dict["bridgeOpenAngle"] = bridgeOpenAngle;
            bool sharedProfile = false;
            if (DA.GetData(12, ref sharedProfile) && Params.Input[12].SourceCount > 0) dict["sharedProfile"] = sharedProfile;
            bool gemGradient = false;
            if (DA.GetData(13, ref gemGradient) && Params.Input[13].SourceCount > 0) dict["gemGradient"] = gemGradient;
            int gemGradientPoints = 0;
            if (DA.GetData(14, ref gemGradientPoints) && Params.Input[14].SourceCount > 0) dict["gemGradientPoints"] = gemGradientPoints;
            double gemSizeMiddlePosition = 0.0;
            if (DA.GetData(15, ref gemSizeMiddlePosition) && Params.Input[15].SourceCount > 0) dict["gemSizeMiddlePosition"] = gemSizeMiddlePosition;
            double gemSizeStart = 0.0;
            if (DA.GetData(16, ref gemSizeStart) && Params.Input[16].SourceCount > 0) dict["gemSizeStart"] = gemSizeStart;
            double gemSizeMiddle = 0.0;
            if (DA.GetData(17, ref gemSizeMiddle) && Params.Input[17].SourceCount > 0) dict["gemSizeMiddle"] = gemSizeMiddle;
            double gemSizeEnd = 0.0;
            if (DA.GetData(18, ref gemSizeEnd) && Params.Input[18].SourceCount > 0) dict["gemSizeEnd"] = gemSizeEnd;
            double prongGrow = 0.0;
            if (DA.GetData(19, ref prongGrow) && Params.Input[19].SourceCount > 0) dict["prongGrow"] = prongGrow;
            double prongMinDiameter = 0.0;
            if (DA.GetData(20, ref prongMinDiameter) && Params.Input[20].SourceCount > 0) dict["prongMinDiameter"] = prongMinDiameter;
            int endProngCount = 0;
            if (DA.GetData(21, ref endProngCount) && Params.Input[21].SourceCount > 0) dict["endProngCount"] = endProngCount;
            double prongSpacing = 0.0;
            if (DA.GetData(22, ref prongSpacing) && Params.Input[22].SourceCount > 0) dict["prongSpacing"] = prongSpacing;
            double prongDistance = 0.0;
            if (DA.GetData(23, ref prongDistance) && Params.Input[23].SourceCount > 0) dict["prongDistance"] = prongDistance;
            var stationPositions = new List<double>();
            // List inputs also need at least one element, so a wired but empty list adds no key.
            // The local list object itself is stored in the dictionary.
            if (DA.GetDataList(24, stationPositions) && Params.Input[24].SourceCount > 0 && stationPositions.Count > 0) dict["stationPositions"] = stationPositions;
            var stationWidths = new List<double>();
            if (DA.GetDataList(25, stationWidths) && Params.Input[25].SourceCount > 0 && stationWidths.Count > 0) dict["stationWidths"] = stationWidths;
            var stationHeights = new List<double>();
            if (DA.GetDataList(26, stationHeights) && Params.Input[26].SourceCount > 0 && stationHeights.Count > 0) dict["stationHeights"] = stationHeights;

            // The wrapper's Value is cast with as, so an item that is not an Asset is stored under
            // "stationProfile" as null rather than left out.
            GH_ObjectWrapper stationProfileWrapper = null;
            if (DA.GetData(27, ref stationProfileWrapper) && Params.Input[27].SourceCount > 0)
                dict["stationProfile"] = stationProfileWrapper.Value as Asset;

            // The output is set even when the dictionary is empty.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }
    }
}
