using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using System;
using System.Drawing;

namespace ArtisanGrasshopper.Components
{
    /// <summary>
    /// A simple timer-like counter that ticks repeatedly while running.
    /// Inputs:
    ///  - Run (boolean): when true, the timer runs and fires repeatedly
    ///  - Reset (boolean): when true, resets the counter to 0
    ///  - Max (int): maximum count before stopping (0 = no limit)
    ///  - Interval (int): milliseconds between ticks
    ///  - Increment (boolean): each press adds one to the counter
    /// Output:
    ///  - Count (int): current tick count
    /// </summary>
	public class TimerCounterComponent : GH_Component
	{
		/// <summary>
		/// Persists across solutions; only Reset sets it back to 0, and each solution with Run true
		/// adds one.
		/// </summary>
		private int count = 0;
		/// <summary>
		/// The Increment value from the previous solution, so a held button counts once rather than
		/// on every solution.
		/// </summary>
		private bool lastIncrement = false;

		public TimerCounterComponent()
			: base("Counter", "Counter", "Counts ticks using a timer-like behaviour", "Artisan", "Utils") { }

		public override GH_Exposure Exposure => GH_Exposure.obscure;

		protected override void RegisterInputParams(GH_InputParamManager pManager) {
			pManager.AddBooleanParameter("Run", "Run", "Start or stop the timer", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Reset", "Reset", "Reset the counter", GH_ParamAccess.item, false);
			pManager.AddIntegerParameter("Max", "Max", "Maximum count before stopping (0 = no limit)", GH_ParamAccess.item, 0);
			pManager.AddIntegerParameter("Interval", "I", "Milliseconds between ticks", GH_ParamAccess.item, 1000);
			pManager.AddBooleanParameter("Increment", "Increment", "Connect a button: each press increments the counter by one", GH_ParamAccess.item, false);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
			pManager.AddIntegerParameter("Count", "Count", "Current tick count", GH_ParamAccess.item);
		}

		protected override void SolveInstance(IGH_DataAccess DA) {
            if (!ArtisanLicense.Require(this)) return;

            bool run = false;
			bool reset = false;
			int max = 0;
			int interval = 1000;

            // A missing Run, Reset, Max or Interval aborts the solution without output or
            // rescheduling, which stops the timer.
            if (!DA.GetData(0, ref run)) return;
            if (!DA.GetData(1, ref reset)) return;
            if (!DA.GetData(2, ref max)) return;
            if (!DA.GetData(3, ref interval)) return;

            bool increment = false;
            DA.GetData(4, ref increment);

			// Reset runs before the increments, so a solution with both Reset and Run true outputs
			// 1, not 0.
			if (reset) count = 0;

			// A rising edge on the Increment button toggle adds one to the counter.
			if (increment && !lastIncrement) count++;
			lastIncrement = increment;

			if (run)
			{
				count++;
				// The count is incremented before this check, so with Max 5 the fifth tick outputs
				// 5 and schedules nothing further.
				if (max <= 0 || count < max)
				{
					// Expiring without recompute lets the scheduled solution re-run this component
					// after the interval; that re-run increments and reschedules again while Run
					// stays true.
					OnPingDocument()?.ScheduleSolution(interval, delegate (GH_Document d) { ExpireSolution(false); });
				}
			}

			DA.SetData(0, count);
		}

        protected override Bitmap Icon => Properties.Resources.UTIL_COUNTER;

        public override Guid ComponentGuid => new Guid("2d9b24a1-2f1a-4e4c-9f43-7a30d04b1b1a");
	}
}
