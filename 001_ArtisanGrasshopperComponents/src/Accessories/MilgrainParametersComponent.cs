/*
 * Gathers optional milgrain values into a dictionary for the Milgrain component, adding diameter,
 * overlapping or fitToEnd only when that input is wired. An unwired input leaves the Milgrain
 * component's value untouched.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper;

namespace ArtisanGrasshopper.Components.Accessories
{
    public class MilgrainParametersComponent : GH_Component
    {
        public MilgrainParametersComponent() : base("Milgrain Parameters", "Milgrain Params", "Define parameters for a Milgrain accessory", "Accessories", "Accessories") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Diameter", "Dia", "Milgrain bead diameter", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Overlapping", "Overlap", "Overlap factor between beads", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddBooleanParameter("Fit To End", "FitEnd", "Whether beads should fit exactly to curve ends", GH_ParamAccess.item);
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Milgrain Params", "Params", "Parameters for Milgrain component", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var parameters = new Dictionary<string, object>();

            // These are local defaults only. They never reach the dictionary, because a key is
            // added only when a wired input supplied the value.
            double diameter = 0.3;
            double overlapping = 0.1;
            bool fitToEnd = true;

            // Because of the SourceCount > 0 check, values typed into the parameter without a wire
            // are skipped.
            if (DA.GetData(0, ref diameter) && Params.Input[0].SourceCount > 0)
                parameters.Add("diameter", diameter);

            if (DA.GetData(1, ref overlapping) && Params.Input[1].SourceCount > 0)
                parameters.Add("overlapping", overlapping);

            if (DA.GetData(2, ref fitToEnd) && Params.Input[2].SourceCount > 0)
                parameters.Add("fitToEnd", fitToEnd);

            // With nothing wired the dictionary is empty and changes nothing downstream.
            DA.SetData(0, new GH_ParamsDictionary(parameters));
        }

        protected override System.Drawing.Bitmap Icon => Resources.MILGRAIN__PARAMETERS;
        public override Guid ComponentGuid => new Guid("4B8EAD8D-9E34-43A2-9E17-0BFB7273B6D1");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
