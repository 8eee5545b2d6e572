/*
 * Gathers optional Martini side bezel settings from wired inputs into one GH_ParamsDictionary
 * output. SolveInstance checks the license, then reads each input in turn. An input is stored
 * under a camelCase key only when GetData succeeds and the input has at least one wired source;
 * unwired inputs are left out rather than written as 0 or false. The keys match those the side
 * bezel reader's connector produces, except gemShape, which this component never sets.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    public class MartiniSideBezelParametersComponent : GH_Component
    {
        /// <summary>
        /// Places the component on the "Diamonds" tab in the "Gemsets" panel.
        /// </summary>
        public MartiniSideBezelParametersComponent()
          : base("Martini - Side Bezel Parameters", "Martini Side Bezel",
            "Define the side bezel parameters for a martini", "Diamonds", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable the side bezel", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the side bezel", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle", "Over girdle amount", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance", "Distance", "Distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Move in Z", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Edge", "Fillet Edge", "Fillet edge amount", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Scallop Cutter Enable", "Scallop Cutter Enable", "Enable the scallop cutter", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Scallop Cutter Apply Boolean", "Scallop Cutter Apply Boolean", "Apply the scallop cutter boolean", GH_ParamAccess.item);

            // Every input is optional, so the component solves with any subset wired instead of
            // reporting missing inputs.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Side Bezel Parameters", "Side Bezel", "Side bezel parameters for a martini", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();
            // These starting values only serve as ref targets for GetData, and none is stored
            // unless a wire supplies that input.
            double gemSize = 0, width = 0, overGirdle = 0, distance = 0, moveInZ = 0, filletEdge = 0;
            bool enable = false, scallopCutterEnable = false, scallopCutterApplyBoolean = false;

            // Because SourceCount must be above 0, a value typed into the input with no wire is
            // ignored. For example, wiring only Width with 1.2 yields {"width": 1.2}.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0) dict["enable"] = enable;
            if (DA.GetData(1, ref gemSize) && Params.Input[1].SourceCount > 0) dict["gemSize"] = gemSize;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict["width"] = width;
            if (DA.GetData(3, ref overGirdle) && Params.Input[3].SourceCount > 0) dict["overGirdle"] = overGirdle;
            if (DA.GetData(4, ref distance) && Params.Input[4].SourceCount > 0) dict["distance"] = distance;
            if (DA.GetData(5, ref moveInZ) && Params.Input[5].SourceCount > 0) dict["moveInZ"] = moveInZ;
            if (DA.GetData(6, ref filletEdge) && Params.Input[6].SourceCount > 0) dict["filletEdge"] = filletEdge;
            if (DA.GetData(7, ref scallopCutterEnable) && Params.Input[7].SourceCount > 0) dict["scallopCutterEnable"] = scallopCutterEnable;
            if (DA.GetData(8, ref scallopCutterApplyBoolean) && Params.Input[8].SourceCount > 0) dict["scallopCutterApplyBoolean"] = scallopCutterApplyBoolean;

            // With nothing wired, the output is an empty GH_ParamsDictionary rather than no data.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Obscure puts the component in the panel's secondary tier rather than its main rows.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETTING_MARTINI;
        /// <summary>
        /// Grasshopper uses this GUID to find the component in saved definitions, so it must stay
        /// unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0005-4a05-9e05-100000000005");
    }
}
