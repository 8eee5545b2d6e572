/*
 * Outputs the Int input when it has data and Default Int otherwise, using the success flag of
 * GetData as the only test. With both inputs empty the output is 0.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.DefaultValues
{
public class DefaultValueIntComponent : GH_Component
    {
        public DefaultValueIntComponent()
            : base("Default Value Int",
                   "DefaultInt",
                   "Outputs Value when it has data; otherwise outputs Default Value.",
                   "Artisan", "Values")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Int", "Int",
                "The integer. If it has data, it is passed through.",
                GH_ParamAccess.item);
            // Optional inputs let SolveInstance run with either wire unconnected. Without this the
            // component would not solve and could output no fallback.
            pManager[0].Optional = true;

            pManager.AddIntegerParameter("Default Int", "Default Int",
                "Fallback integer used when Int has no data.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter(
                "Int",
                "Int",
                "Int if present, otherwise Default Int.",
                GH_ParamAccess.item
            );
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When ArtisanLicense.Require returns false, the method returns before setting any
            // output.
            if (!ArtisanLicense.Require(this)) return;
            // Both locals start at zero, so a missing input and a missing default together produce
            // 0. An input of 0 is still passed through because hasValue picks the branch, not the
            // value.
            int inputValue = 0;
            int defaultValue = 0;

            // Store whether InputValue exists
            bool hasValue = DA.GetData(0, ref inputValue);

            // Always load default value (assigned but not used if original exists)
            DA.GetData(1, ref defaultValue);

            // If input had data → output it; otherwise output default
            if (hasValue)
                DA.SetData(0, inputValue);
            else
                DA.SetData(0, defaultValue);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => Properties.Resources.DEFAULT_VALUES;

        public override Guid ComponentGuid =>
            new Guid("d4f1a2b3-1111-4c22-9a33-000000000001");
    }

}
