/*
 * Collects the settings that control how the Matching Shank band seats against the mother ring and
 * publishes them as one string-keyed dictionary. Values come from three layers applied in order.
 * First come the built-in defaults, then the entries of an optional Connector dictionary, then any
 * individual input that actually carries data. A later layer overwrites a key from an earlier one,
 * and an input left unwired leaves the earlier value in place. For example, a connector holding
 * clearance 0.5 together with a wired Clearance of 0.2 gives clearance 0.2, distance 0.0 and
 * numberOfPoints 8.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.MatchingShank
{
    public class MatchingShankFitParamsComponent : GH_Component
    {
        public MatchingShankFitParamsComponent()
          : base("Matching Shank - Fit Params", "Matching Shank - Fit Params",
              "Fit parameters for Matching Shank: how the band seats against the mother ring",
              "Shanks", "Matching Shank")
        {
        }

        /// <summary>
        /// Input order fixes the indices that SolveInstance reads, so inserting or reordering
        /// inputs means renumbering every pManager[i] and DA.GetData call.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Clearance", "Clearance", "Radial offset used to probe outside the rail and seat the band against the ring", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Distance", "Distance", "Axial gap between the band and the original ring (negative = press into it)", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Top Distance", "Top Distance", "Extra axial gap at the ring top (mm), fading to zero at 90 degrees", GH_ParamAccess.item);
            pManager[2].Optional = true;
            // SolveInstance stores this integer exactly as it arrives, without rounding it to an
            // even number or raising it to a minimum.
            pManager.AddIntegerParameter("Precision", "Precision", "Number of profile sections around the ring (always even; minimum 2)", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddBooleanParameter("Flip Side", "Flip Side", "Places the band on the other side of the original ring", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddBooleanParameter("Both Sides", "Both Sides", "Build the band on both sides of the mother ring (mirrored pair)", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddGenericParameter("Connector", "Connector", "Dictionary from a Reader Connector output. Individual inputs override.", GH_ParamAccess.item);
            pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Fit Params", "Fit Params", "Dictionary of fit parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // Only these three keys have defaults; topDistance, flipSide and bothSides are present
            // only when the connector or an input supplies them.
            var dict = new Dictionary<string, object>
            {
                { "clearance", 0.3 },
                { "distance", 0.0 },
                { "numberOfPoints", 8 }
            };

            GH_ObjectWrapper conn = null;
            // A Connector whose wrapped value is not a Dictionary<string, object> casts to null
            // and is skipped, so only the defaults and the direct inputs count.
            if (DA.GetData(6, ref conn)
                && (conn?.Value as Dictionary<string, object>) is var cd && cd != null)
            {
                // Entries are copied into the new dictionary, so the connector's own dictionary is
                // not modified, and keys it has that are not defaults pass straight through to the
                // output.
                foreach (var kv in cd) dict[kv.Key] = kv.Value;
            }

            double temp = 0; int inputInt = 0; bool inputBool = false;

            // GetData returns false for an empty optional input, so the key keeps its default or
            // connector value; the shared temp variable is only read after a successful call.
            if (DA.GetData(0, ref temp)) dict["clearance"] = temp;
            if (DA.GetData(1, ref temp)) dict["distance"] = temp;
            if (DA.GetData(2, ref temp)) dict["topDistance"] = temp;
            if (DA.GetData(3, ref inputInt)) dict["numberOfPoints"] = inputInt;
            if (DA.GetData(4, ref inputBool)) dict["flipSide"] = inputBool;
            if (DA.GetData(5, ref inputBool)) dict["bothSides"] = inputBool;

            DA.SetData(0, dict);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_MATCHING;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so changing it
        /// stops existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("819746D6-59F1-43A9-9A0E-B7D9CAEE66CD");
    }
}
