/*
 * Reports as text whether the license check passes; the component takes no inputs.
 */
using Grasshopper.Kernel;
using System;
using ArtisanGrasshopper.Properties;
using System.Drawing;


namespace ArtisanGrasshopper.Components.Util
{
    public class TorteLorSettingsComponent : GH_Component
    {
        public TorteLorSettingsComponent()
            : base("TorteLor Settings", "Settings", "Control global settings for TorteLor plugin", "Artisan", "Utils")
        {
        }

        public override Guid ComponentGuid => new Guid("A31FA940-DB0E-4A6E-9132-1F2C3B1E9001");

        protected override Bitmap Icon => Resources.UTILS_SETTINGS;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("License Type", "License", "Current license type", GH_ParamAccess.item);
        }

        /// <summary>
        /// It does not call ArtisanLicense.Require, unlike the other components here, so it still
        /// solves and reports when no valid license is found.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var isValid = ArtisanLicense.IsValid();
            DA.SetData(0, isValid ? "TorteLor license: valid" : "TorteLor license: not found or invalid");
        }
    }
}
