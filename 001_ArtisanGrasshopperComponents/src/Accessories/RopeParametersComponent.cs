/*
 * Packs the rope values that are actually wired into a dictionary for the Rope component's Rope
 * input, under the keys that component reads. An input counts only when it has a source, so an
 * unwired input never overrides the JSON record. For example, with only Width wired to 4.0, the
 * output is {width: 4.0} and the Rope component changes only the width.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class RopeParametersComponent : GH_Component
    {
        public RopeParametersComponent() : base("Rope Parameters", "Rope Params", "Define parameters for a Rope accessory", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Threads", "Threads", "Number of threads", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Diameter", "Dia", "Thread diameter", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Width", "Width", "Rope width", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddIntegerParameter("Turns", "Turns", "Number of turns", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddBooleanParameter("Infinite", "Infinite", "Infinite rope", GH_ParamAccess.item);
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Rope Params", "Params", "Parameters for Rope component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var dict = new Dictionary<string, object>();

            // These starting values fill the locals only; a value reaches the dictionary only
            // through a wired input.
            int threads = 3;
            double diameter = 1.6;
            double width = 3.0;
            int turns = 5;
            bool infinite = true;

            // DA.GetData can succeed on an optional input without a wire, so SourceCount > 0 is
            // what decides whether the key is added.
            if (DA.GetData(0, ref threads) && Params.Input[0].SourceCount > 0) dict.Add("numberOfThreads", threads);
            if (DA.GetData(1, ref diameter) && Params.Input[1].SourceCount > 0) dict.Add("diameter", diameter);
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict.Add("width", width);
            if (DA.GetData(3, ref turns) && Params.Input[3].SourceCount > 0) dict.Add("turns", turns);
            if (DA.GetData(4, ref infinite) && Params.Input[4].SourceCount > 0) dict.Add("infinite", infinite);

            // When nothing is wired the dictionary is empty, and the Rope component then leaves
            // every rope value as the JSON or defaults set it.
            DA.SetData(0, new GH_ParamsDictionary(dict));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ROPE_PARAMETERS;
        public override System.Guid ComponentGuid => new System.Guid("D3F6E6C5-0D3B-4E3C-B71D-29B7A73E91A2");
        /// <summary>
        /// Obscure exposure puts this component in the least prominent panel section.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
