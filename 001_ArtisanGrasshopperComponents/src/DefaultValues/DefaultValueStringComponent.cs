/*
 * Passes the String input through when it carries text and otherwise outputs Default String. When
 * both are empty the output is set to null.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.DefaultValues
{
    public class DefaultValueStringComponent : GH_Component
    {
        public DefaultValueStringComponent() : base("Default Value String", "DefaultString",
            "Outputs String when it has data; otherwise outputs Default String.",
            "Artisan", "Values") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("String", "String",
                "The text. If it has data, it is passed through.",
                GH_ParamAccess.item);
            // Both inputs are optional so an unconnected String wire still reaches SolveInstance
            // and the fallback can be used.
            pManager[0].Optional = true;

            pManager.AddTextParameter("Default String", "Default String",
                "Fallback text used when String has no data.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("String", "String", "String if present, otherwise Default String.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string inputValue = null;
            string defaultValue = null;

            // The success flag of GetData picks the branch, so an empty string that did arrive is
            // kept rather than replaced by the default.
            bool hasValue = DA.GetData(0, ref inputValue);
            DA.GetData(1, ref defaultValue);

            DA.SetData(0, hasValue ? inputValue : defaultValue);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.DEFAULT_VALUES;
        /// <summary>
        /// Grasshopper stores this GUID as the component's identity in saved definitions, so it
        /// must stay unique and unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("d4f1a2b3-1111-4c22-9a33-000000000003");
    }
}
