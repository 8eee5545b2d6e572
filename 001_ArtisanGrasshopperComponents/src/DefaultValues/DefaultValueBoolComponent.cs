/*
 * Passes the Bool input through to the single output when it carries data, and otherwise outputs
 * Default Bool. With neither input connected, the output is false, the initial value of both
 * locals.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components.DefaultValues
{
    public class DefaultValueBoolComponent : GH_Component
    {
        public DefaultValueBoolComponent() : base("Default Value Bool", "DefaultBool",
            "Outputs Bool when it has data; otherwise outputs Default Bool.",
            "Artisan", "Values") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Bool", "Bool",
                "The boolean. If it has data, it is passed through.",
                GH_ParamAccess.item);
            // Both inputs are optional so the component still solves when either wire is empty,
            // which lets the fallback take over.
            pManager[0].Optional = true;

            pManager.AddBooleanParameter("Default Bool", "Default Bool",
                "Fallback boolean used when Bool has no data.",
                GH_ParamAccess.item);
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Bool", "Bool", "Bool if present, otherwise Default Bool.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            bool valueInput = false;
            bool defaultInput = false;

            // GetData returns false when the input has no item, so hasValue decides the branch and
            // not the value itself. A connected false still wins over a true default.
            bool hasValue = DA.GetData(0, ref valueInput);
            DA.GetData(1, ref defaultInput);

            DA.SetData(0, hasValue ? valueInput : defaultInput);
        }

        public override GH_Exposure Exposure => GH_Exposure.obscure;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.DEFAULT_VALUES;
        public override Guid ComponentGuid => new Guid("d4f1a2b3-1111-4c22-9a33-000000000004");
    }
}
