/*
 * Forwards the Double input to the output when it has a number and falls back to Default Double
 * when it is empty. If both are empty the output is 0.0.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.DefaultValues
{
    public class DefaultValueDoubleComponent : GH_Component
    {
        public DefaultValueDoubleComponent() : base("Default Value Double", "DefaultDouble",
            "Outputs Double when it has data; otherwise outputs Default Double.",
            "Artisan", "Values") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Double", "Double",
                "The number. If it has data, it is passed through.",
                GH_ParamAccess.item);
            // Marking both inputs optional keeps Grasshopper from stopping the solve over a
            // missing wire, and the fallback relies on that.
            pManager[0].Optional = true;

            pManager.AddNumberParameter("Default Double", "Default Double",
                "Fallback number used when Double has no data.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Double", "Double", "Double if present, otherwise Default Double.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            double inputValue = 0.0;
            double defaultValue = 0.0;

            // The branch tests whether data arrived, not the number. A real input of 0.0 is still
            // passed through instead of being replaced by the default.
            bool hasValue = DA.GetData(0, ref inputValue);
            DA.GetData(1, ref defaultValue);

            DA.SetData(0, hasValue ? inputValue : defaultValue);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.DEFAULT_VALUES;
        /// <summary>
        /// Grasshopper saves components in definitions by this GUID, so changing it unlinks
        /// existing copies.
        /// </summary>
        public override Guid ComponentGuid => new Guid("d4f1a2b3-1111-4c22-9a33-000000000002");
    }
}
