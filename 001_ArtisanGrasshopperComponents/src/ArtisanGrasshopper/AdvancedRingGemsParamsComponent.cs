/*
 * Turns up to sixteen optional gem inputs into a GH_ParamsDictionary that holds only the values
 * arriving over a wire. RegisterInputParams fixes each input's position, and SolveInstance reads
 * the inputs by those same positions, so the two lists must stay in the same order. Each accepted
 * value is stored under a fixed camelCase key. An unwired input leaves its key out instead of
 * adding a default, so an empty dictionary is still output when nothing is wired.
 */
using System;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper
{
    public class AdvancedRingGemsParamsComponent : GH_Component
    {
        /// <summary>
        /// The base constructor takes the full name, nickname and description, then places the
        /// component under the Shanks tab and the Shanks panel.
        /// </summary>
        public AdvancedRingGemsParamsComponent()
            : base(
                  "Advanced - Gems Parameters",
                  "Advanced Gems",
                  "Parameters for gems in RingBySection",
                  "Shanks",
                  "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gems", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "GemSz", "Gem size", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Ang", "Angle", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "MinDist", "Minimum distance", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vert", "Vertical offset", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "BrtCut", "Bright cut", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "InH", "Inner height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "InW", "Inner width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Marg", "Margin", GH_ParamAccess.item);
            pManager.AddTextParameter("Type Prong", "PrType", "Type of prong", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Height", "PrH", "Prong height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "GemIn", "Gem inside depth", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Type", "DrType", "Drill type", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "DrW", "Drill width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "DrH", "Drill height", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "ExtMan", "Offset for manufacturing", GH_ParamAccess.item);
            // Every input is marked optional so the component solves with any subset wired;
            // otherwise Grasshopper would skip the solve whenever an input had no data.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Generic access carries the GH_ParamsDictionary wrapper as a single item.
            pManager.AddGenericParameter("Gems Params", "Params", "Dictionary of gems params: only the wired inputs, for the Gems input of the Advanced component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before SetData, so the output gets no
            // value for this solve.
            if (!ArtisanLicense.Require(this)) return;
            // Keys are added only for wired inputs, so a missing key means the input was not
            // wired, not that its value is zero or false.
            var dict = new System.Collections.Generic.Dictionary<string, object>();

            // These defaults are never output: a value reaches the dictionary only after GetData
            // overwrites it.
            bool enable = false;
            double gemSize = 0.0, angle = 0.0, minDistance = 0.0, vertical = 0.0, brightCut = 0.0;
            double innerHeight = 0.0, innerWidth = 0.0, margin = 0.0, prongHeight = 0.0, gemInside = 0.0;
            double drillWidth = 0.0, drillHeight = 0.0, extensionForManufacturing = 0.0;
            string typeProng = null, drillType = null;

            // Both tests are needed because SourceCount counts wires. A value typed into the
            // parameter itself passes GetData but is still left out. Example: a Gem Size of 1.5
            // set inside the parameter with no wire produces no gemSize key.
            if (DA.GetData(0, ref enable) && Params.Input[0].SourceCount > 0)
            {
                dict["enable"] = enable;
            }
            if (DA.GetData(1, ref gemSize) && Params.Input[1].SourceCount > 0)
            {
                dict["gemSize"] = gemSize;
            }
            if (DA.GetData(2, ref angle) && Params.Input[2].SourceCount > 0)
            {
                dict["angle"] = angle;
            }
            if (DA.GetData(3, ref minDistance) && Params.Input[3].SourceCount > 0)
            {
                dict["minDistance"] = minDistance;
            }
            if (DA.GetData(4, ref vertical) && Params.Input[4].SourceCount > 0)
            {
                dict["vertical"] = vertical;
            }
            if (DA.GetData(5, ref brightCut) && Params.Input[5].SourceCount > 0)
            {
                dict["brightCut"] = brightCut;
            }
            if (DA.GetData(6, ref innerHeight) && Params.Input[6].SourceCount > 0)
            {
                dict["innerHeight"] = innerHeight;
            }
            if (DA.GetData(7, ref innerWidth) && Params.Input[7].SourceCount > 0)
            {
                dict["innerWidth"] = innerWidth;
            }
            if (DA.GetData(8, ref margin) && Params.Input[8].SourceCount > 0)
            {
                dict["margin"] = margin;
            }
            // Prong type here, and drill type below, are read from text inputs and stored as
            // strings, not numbers.
            if (DA.GetData(9, ref typeProng) && Params.Input[9].SourceCount > 0)
            {
                dict["typeProng"] = typeProng;
            }
            if (DA.GetData(10, ref prongHeight) && Params.Input[10].SourceCount > 0)
            {
                dict["prongHeight"] = prongHeight;
            }
            if (DA.GetData(11, ref gemInside) && Params.Input[11].SourceCount > 0)
            {
                dict["gemInside"] = gemInside;
            }
            if (DA.GetData(12, ref drillType) && Params.Input[12].SourceCount > 0)
            {
                dict["drillType"] = drillType;
            }
            if (DA.GetData(13, ref drillWidth) && Params.Input[13].SourceCount > 0)
            {
                dict["drillWidth"] = drillWidth;
            }
            if (DA.GetData(14, ref drillHeight) && Params.Input[14].SourceCount > 0)
            {
                dict["drillHeight"] = drillHeight;
            }
            if (DA.GetData(15, ref extensionForManufacturing) && Params.Input[15].SourceCount > 0)
            {
                dict["extensionForManufacturing"] = extensionForManufacturing;
            }

            // The dictionary is wrapped once per solve, after all sixteen checks.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        public override Guid ComponentGuid
        {
            // Grasshopper identifies saved instances of the component by this GUID, so changing it
            // breaks existing definitions that use it.
            get { return new Guid("3B7BA8D5-62F7-45AA-B9F0-6E60AEE742AF"); }
        }

        /// <summary>
        /// Obscure exposure keeps the component off the main panel, though it can still be found
        /// through search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ADVANCED_GEMS;
    }
}
