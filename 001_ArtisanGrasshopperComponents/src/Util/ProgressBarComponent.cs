/*
 * Turns a current index and a maximum into a percentage. It sends the percentage to the output and
 * shows it in the component's Message as a twenty-cell text bar.
 */
using Grasshopper.Kernel;
using System;
using ArtisanGrasshopper.Properties;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Util
{
    public class ProgressBarComponent : GH_Component
    {
        public ProgressBarComponent()
            : base("Progress Bar", "Progress", "Displays progress as a percentage", "Artisan", "Utils")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Current", "Current", "Current index (0-based)", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Max", "Max", "Maximum index", GH_ParamAccess.item, 100);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Percentage", "%", "Progress percentage (0-100)", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            int current = 0, max = 100;
            DA.GetData(0, ref current);
            DA.GetData(1, ref max);

            // A Max of zero or less would divide by zero or flip the sign. It is warned about and
            // replaced by 1, which then clamps Current to 0 or 1.
            if (max <= 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Max must be greater than 0.");
                max = 1;
            }

            // Clamping keeps the percentage within 0 to 100 and keeps the bar's count of empty
            // cells from going negative.
            if (current < 0) current = 0;
            if (current > max) current = max;

            // Example: Current 7 and Max 20 give 35.0%, then 20 × 35 / 100 = 7 filled cells and 13
            // empty ones.
            double percentage = Math.Round((double)current / max * 100.0, 1);

            int barLength = 20;
            // Math.Round rounds halves to even by default, so 12.5% gives 2.5 cells, which rounds
            // to 2.
            int filled = (int)Math.Round(barLength * percentage / 100.0);
            string bar = new string('█', filled) + new string('░', barLength - filled);

            Message = $"{bar} {percentage}%  ({current}/{max})";
            DA.SetData(0, percentage);
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;


        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.progress;
        public override Guid ComponentGuid => new Guid("F4A3B2C1-5D6E-4F07-A8B9-0C1D2E3F4A5B");
    }
}
