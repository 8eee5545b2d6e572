/*
 * Gathers a Classic ring's opening, cut and strangle settings into a dictionary, one key per wired
 * input. Opening Type is stored as the raw text, with no trimming or change of case, and the six
 * numbers are stored as given. Unwired inputs add no key, so with nothing wired the output is an
 * empty dictionary.
 */
namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Grasshopper.Kernel;

    using ArtisanGrasshopper.Objects;


    public class ClassicAdvancedComponent : GH_Component
    {
        public ClassicAdvancedComponent()
            : base("Classic - Advanced Parameters", "Classic - Advanced", "Define advanced parameters for a Classic ring", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Opening Type", "Opening Type", "Opening type (e.g. NONE, CUT, STRANGLE). Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Length", "Cut Length", "Cut length. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cut Bumping", "Cut Bumping", "Cut bumping. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Opening", "Strangle Opening", "Strangle opening. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base X", "Strangle Base X", "Strangle base X. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Y", "Strangle Base Y", "Strangle base Y. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Strangle Base Z", "Strangle Base Z", "Strangle base Z. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            // All seven inputs are optional; the bound 6 is the last input index and must follow
            // any added input.
            for (int i = 0; i <= 6; i++) pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Classic Advanced Params", "Advanced", "Advanced parameters for Classic ring", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            Dictionary<string, object> advDict = new Dictionary<string, object>();

            // Each input has its own local, so no value needs resetting between reads.
            string openingType = null;
            double cutLength = 0, cutBumping = 0, strangleOpening = 0, strangleBaseX = 0, strangleBaseY = 0, strangleBaseZ = 0;

            // Presence, not value, decides each key: Cut Length wired to 0 still writes cutLength
            // = 0, unlike leaving the input unwired. SourceCount > 0 keeps out values that come
            // from anywhere other than a wire.
            if (DA.GetData(0, ref openingType) && this.Params.Input[0].SourceCount > 0) advDict["openingType"] = openingType;
            if (DA.GetData(1, ref cutLength) && this.Params.Input[1].SourceCount > 0) advDict["cutLength"] = cutLength;
            if (DA.GetData(2, ref cutBumping) && this.Params.Input[2].SourceCount > 0) advDict["cutBumping"] = cutBumping;
            if (DA.GetData(3, ref strangleOpening) && this.Params.Input[3].SourceCount > 0) advDict["strangleOpening"] = strangleOpening;
            if (DA.GetData(4, ref strangleBaseX) && this.Params.Input[4].SourceCount > 0) advDict["strangleBaseX"] = strangleBaseX;
            if (DA.GetData(5, ref strangleBaseY) && this.Params.Input[5].SourceCount > 0) advDict["strangleBaseY"] = strangleBaseY;
            if (DA.GetData(6, ref strangleBaseZ) && this.Params.Input[6].SourceCount > 0) advDict["strangleBaseZ"] = strangleBaseZ;

            // The dictionary goes out wrapped in GH_ParamsDictionary as a single item.
            DA.SetData(0, new GH_ParamsDictionary(advDict));
        }

        protected override Bitmap Icon => Properties.Resources.CLASSIC_ADVANCED;

        /// <summary>
        /// This GUID identifies the component in saved definitions, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("B1387E53-9E36-4D86-9874-DF25E4AE9D52");

        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
