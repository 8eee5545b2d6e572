/*
 * Collects nine optional global ring settings (flip flags, cap distances and arm values) and
 * outputs them as a GH_ParamsDictionary that contains only inputs fed by a wire. It follows the
 * same pattern as the gems parameter component: a license gate first, then positional inputs read
 * in registration order, with one dictionary key for each wired input.
 */
using System;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper
{
    public class AdvancedRingGlobalParamsComponent : GH_Component
    {
        public AdvancedRingGlobalParamsComponent()
            : base(
                  "Advanced - Global Parameters",
                  "Advanced Global",
                  "Global parameters for RingBySection",
                  "Shanks",
                  "Shanks")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Start Flip", "StFlip", "Flip start profile", GH_ParamAccess.item);
            pManager.AddBooleanParameter("End Flip", "EnFlip", "Flip end profile", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start Cap Distance", "StCap", "Cap distance at start", GH_ParamAccess.item);
            pManager.AddNumberParameter("End Cap Distance", "EnCap", "Cap distance at end", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Arm Enable", "ArmEn", "Enable arms", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Angle", "ArmAng", "Angle of arms", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Width", "ArmW", "Width of arms", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Thickness", "ArmThk", "Thickness of arms", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Diameter", "ArmDia", "Diameter of arms", GH_ParamAccess.item);
            // Every input is optional so any subset can be wired without blocking the solve.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Global Params", "Params", "Dictionary of global params: only the wired inputs, for the Global input of the Advanced component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the method returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new System.Collections.Generic.Dictionary<string, object>();

            // These defaults are placeholders only; a key is written only after GetData succeeds.
            bool startFlip = false, endFlip = false, armEnable = false;
            double startCap = 0.0, endCap = 0.0, armAngle = 0.0, armWidth = 0.0, armThickness = 0.0, armDiameter = 0.0;

            // SourceCount > 0 excludes values stored inside the parameter without a wire, so only
            // wired inputs appear in the output.
            if (DA.GetData(0, ref startFlip) && Params.Input[0].SourceCount > 0)
            {
                dict["startFlip"] = startFlip;
            }
            if (DA.GetData(1, ref endFlip) && Params.Input[1].SourceCount > 0)
            {
                dict["endFlip"] = endFlip;
            }
            if (DA.GetData(2, ref startCap) && Params.Input[2].SourceCount > 0)
            {
                // The key is startCapDistance, not the variable name startCap; the end cap below
                // likewise uses endCapDistance.
                dict["startCapDistance"] = startCap;
            }
            if (DA.GetData(3, ref endCap) && Params.Input[3].SourceCount > 0)
            {
                dict["endCapDistance"] = endCap;
            }
            if (DA.GetData(4, ref armEnable) && Params.Input[4].SourceCount > 0)
            {
                // armEnable is stored only when wired, so false means an explicit wired false,
                // while a missing key means unset.
                dict["armEnable"] = armEnable;
            }
            if (DA.GetData(5, ref armAngle) && Params.Input[5].SourceCount > 0)
            {
                dict["armAngle"] = armAngle;
            }
            if (DA.GetData(6, ref armWidth) && Params.Input[6].SourceCount > 0)
            {
                dict["armWidth"] = armWidth;
            }
            if (DA.GetData(7, ref armThickness) && Params.Input[7].SourceCount > 0)
            {
                dict["armThickness"] = armThickness;
            }
            if (DA.GetData(8, ref armDiameter) && Params.Input[8].SourceCount > 0)
            {
                dict["armDiameter"] = armDiameter;
            }

            // An empty dictionary is still emitted when nothing is wired.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.ADVANCED_GLOBAL;
        /// <summary>
        /// Saved definitions find this component by its GUID, so the GUID has to stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("C64C734F-1B7D-4DA5-B8A1-1D1BCE7846D1");
    }
}
