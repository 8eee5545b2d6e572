/*
 * Turns an optional mode text into two opposite booleans, Render and Manufacturing, after a
 * license check. The text is trimmed and compared without regard to case. Only RENDER and
 * MANUFACTURING are recognised, and any other non-blank text raises a warning and falls back to
 * Render.
 */
using System;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class ComputationModeComponent : GH_Component
    {
        public ComputationModeComponent()
            : base("Computation Mode", "Mode",
                "Splits a RENDER / MANUFACTURING string into Render and Manufacturing booleans. Defaults to Render when no input is provided.",
                "Readers", "Global")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Computation Mode", "Computation Mode",
                "Computation mode: RENDER or MANUFACTURING.", GH_ParamAccess.item);
            // When the input is optional and unconnected, GetData leaves mode null, which counts
            // as Render with no warning.
            pManager[0].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Render", "Render",
                "True when the mode is RENDER (default when empty).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Manufacturing", "Manufacturing",
                "True when the mode is MANUFACTURING.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before either output is set.
            if (!ArtisanLicense.Require(this)) return;

            string mode = null;
            DA.GetData(0, ref mode);

            bool isManufacturing = false;
            if (!string.IsNullOrWhiteSpace(mode))
            {
                // " manufacturing " becomes MANUFACTURING. Unlike CapsuleModeParam.Normalize,
                // "MANUFACTURE" is not accepted here: it warns and gives Render.
                string normalized = mode.Trim().ToUpperInvariant();
                if (normalized == "MANUFACTURING")
                    isManufacturing = true;
                else if (normalized != "RENDER")
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning,
                        $"Unknown mode '{mode}'. Use RENDER or MANUFACTURING. Defaulting to RENDER.");
            }

            // The two outputs are always complementary: exactly one of them is true.
            DA.SetData(0, !isManufacturing);
            DA.SetData(1, isManufacturing);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.RENDER_BLACK;

        public override Guid ComponentGuid => new Guid("b7e4c1a2-9f3d-4e8a-bc21-5d6e7f801234");
    }
}
