/*
 * Collects the wired upper rail inputs of a trellis gemset into a dictionary and outputs it
 * wrapped in GH_ParamsDictionary. Every input is optional, and a value is added only when its
 * input has a connected source, so unwired inputs are omitted rather than filled with defaults.
 * The keys are the same camelCase names that TrellisUpperRailReaderComponent.BuildConnector
 * produces.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Trellis
{
    public class TrellisUpperRailParametersComponent : GH_Component
    {
        public TrellisUpperRailParametersComponent()
            : base("Trellis - Upper Rail Parameters", "Trellis Upper Rail",
                  "Define the upper rail parameters for a trellis gemset", "Diamonds", "Gemsets")
        { }

        /// <summary>
        /// GH_Exposure.obscure places the component in the panel's dropdown rather than in the
        /// visible row of icons.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable the upper rail", GH_ParamAccess.item);
            pManager.AddTextParameter("Mode", "Mode", "Rail mode: CIRCLE or CUSTOM", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Rail width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Rail height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "Height Under Girdle", "Rail height under the girdle", GH_ParamAccess.item);
            pManager.AddNumberParameter("External X", "External X", "Outer X dimension of the rail (mm)", GH_ParamAccess.item);
            pManager.AddNumberParameter("External Y", "External Y", "Outer Y dimension (0 = uniform with X)", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset Y", "Offset Y", "Shift the rail centerline along Y", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rail rotation", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Apply a chamfer to the rail", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer offset", GH_ParamAccess.item);

            // The loop bound of 10 matches the eleven inputs registered above. Adding an input
            // means raising the bound, or the new input stays required.
            for (int i = 0; i <= 10; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Upper Rail Parameters", "Upper Rail", "Upper rail parameters for a trellis gemset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            var dict = new Dictionary<string, object>();
            // These locals only receive values from GetData. Their initial values never reach the
            // dictionary, because each key is written only after a successful read.
            double width = 0, height = 0, heightUnderGirdle = 0, externalX = 0, externalY = 0, offsetY = 0, rotation = 0, chamferOffset = 0;
            bool enable = false, chamfer = false;
            string mode = null;

            // Both conditions are needed: GetData can also succeed on a value stored in the input
            // itself, and the SourceCount check drops those, so only wired inputs appear. Example:
            // with only Width wired to 1.5, the output dictionary is {width: 1.5}.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) dict["enable"] = enable;
            if (DA.GetData(1, ref mode) && Params.Input[1].SourceCount > 0) dict["mode"] = mode;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict["width"] = width;
            if (DA.GetData(3, ref height) && Params.Input[3].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(4, ref heightUnderGirdle) && Params.Input[4].SourceCount > 0) dict["heightUnderGirdle"] = heightUnderGirdle;
            if (DA.GetData(5, ref externalX) && Params.Input[5].SourceCount > 0) dict["externalX"] = externalX;
            if (DA.GetData(6, ref externalY) && Params.Input[6].SourceCount > 0) dict["externalY"] = externalY;
            if (DA.GetData(7, ref offsetY) && Params.Input[7].SourceCount > 0) dict["offsetY"] = offsetY;
            if (DA.GetData(8, ref rotation) && Params.Input[8].SourceCount > 0) dict["rotation"] = rotation;
            if (DA.GetData(9, ref chamfer) && Params.Input[9].SourceCount > 0) dict["chamfer"] = chamfer;
            if (DA.GetData(10, ref chamferOffset) && Params.Input[10].SourceCount > 0) dict["chamferOffset"] = chamferOffset;

            // The wrapped dictionary is output on every licensed solution and is empty when
            // nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETING_TRELLIS;

        /// <summary>
        /// Identifies this component in saved definitions; it differs from the reader GUIDs and
        /// must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d2e3f4-0004-4c04-9f04-300000000004");
    }
}
