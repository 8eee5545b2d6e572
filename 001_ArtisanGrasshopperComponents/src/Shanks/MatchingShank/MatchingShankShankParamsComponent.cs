/*
 * Builds the Matching Shank parameter dictionary in three layers. It starts from built-in
 * defaults, copies every entry of an optional Connector dictionary over them, and then lets each
 * connected input override its own key. A profile name is turned into an Asset object by matching
 * a fixed id against the list from AssetsLocalService. Only keys that are given end up in the
 * output, so bottomWidth and bottomHeight appear only when supplied by the connector or an input.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Shanks.MatchingShank
{
    public class MatchingShankShankParamsComponent : GH_Component
    {
        public MatchingShankShankParamsComponent()
            : base("Matching Shank - Shank Params", "Matching Shank - Shank Params", "Shank parameters for Matching Shank", "Shanks", "Matching Shank") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager.AddNumberParameter("Profile Width", "Profile Width", "Top profile width of the band", GH_ParamAccess.item);
            pManager[1].Optional = true;
            pManager.AddNumberParameter("Profile Height", "Profile Height", "Top profile height of the band", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Bottom profile width; 0 = same as top", GH_ParamAccess.item);
            pManager[3].Optional = true;
            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Bottom profile height; 0 = same as top", GH_ParamAccess.item);
            pManager[4].Optional = true;
            pManager.AddTextParameter("Interior Type", "Interior Type", "Inner face closure: SOLID or COMFORT", GH_ParamAccess.item);
            pManager[5].Optional = true;
            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort-fit dome depth (mm); used when Interior Type = COMFORT", GH_ParamAccess.item);
            pManager[6].Optional = true;
            pManager.AddGenericParameter("Connector", "Connector", "Dictionary from a Reader Connector output. Individual inputs override.", GH_ParamAccess.item);
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Shank Params", "Shank Params", "Dictionary of shank parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // Defaults that apply only when neither the connector nor an input sets the key.
            var result = new Dictionary<string, object>
            {
                ["profileWidth"] = 3.0,
                ["profileHeight"] = 2.0,
                ["interiorType"] = "SOLID",
                ["comfort"] = 0.3
            };

            GH_ObjectWrapper wrapper = null;
            // Only a wrapped Dictionary<string, object> is used; any other connector value is
            // ignored without a message, and its keys are copied as they are, including ones not
            // in the defaults.
            if (DA.GetData(7, ref wrapper) && wrapper?.Value is Dictionary<string, object> connectorParams)
                foreach (var kvp in connectorParams)
                    result[kvp.Key] = kvp.Value;

            string profile = null;
            string interior = null;
            double tmp = 0;

            if (DA.GetData(0, ref profile) && !string.IsNullOrWhiteSpace(profile))
            {
                // An unknown name and a known name whose asset is not in the local list both give
                // null, so both produce the same warning and leave any "asset" from the connector
                // in place.
                var asset = ResolveRingProfile(profile);
                if (asset != null)
                    result["asset"] = asset;
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown ring profile '{profile}'. Use HALF_ROUND, OVAL, RECTANGLE or ROUNDED_TRAPEZOID.");
            }

            // Each numeric input writes its key only when GetData returns true, so an unconnected
            // input keeps the connector or default value; explicit zeros for the bottom sizes are
            // stored as 0.
            if (DA.GetData(1, ref tmp)) result["profileWidth"] = tmp;
            tmp = 0; if (DA.GetData(2, ref tmp)) result["profileHeight"] = tmp;
            tmp = 0; if (DA.GetData(3, ref tmp)) result["bottomWidth"] = tmp;
            tmp = 0; if (DA.GetData(4, ref tmp)) result["bottomHeight"] = tmp;
            // The interior type is trimmed and upper-cased, so " comfort " becomes "COMFORT", but
            // it is not checked against SOLID or COMFORT.
            if (DA.GetData(5, ref interior) && !string.IsNullOrWhiteSpace(interior)) result["interiorType"] = interior.Trim().ToUpperInvariant();
            // Comfort is stored whenever it is supplied, whatever the interior type.
            tmp = 0; if (DA.GetData(6, ref tmp)) result["comfort"] = tmp;

            DA.SetData(0, result);
        }

        private static Asset ResolveRingProfile(string name)
        {
            int id;
            // Spaces and hyphens become underscores after upper-casing, so "half round" and
            // "Rounded-Trapezoid" resolve to HALF_ROUND and ROUNDED_TRAPEZOID.
            switch (name.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_"))
            {
                case "HALF_ROUND": id = 1223; break;
                case "OVAL": id = 155; break;
                case "RECTANGLE": id = 1175; break;
                case "ROUNDED_TRAPEZOID": id = 1210; break;
                default: return null;
            }
            // A null asset list or no asset with the matching id gives null, which the caller
            // reports as an unknown profile.
            var assets = AssetsLocalService.GetAssets();
            if (assets == null) return null;
            foreach (var a in assets)
                if (a.Id == id) return a;
            return null;
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.RING_MATCHING;
        public override Guid ComponentGuid => new Guid("17BD4E49-D82B-45D6-94E0-54D4688B02F6");
    }
}
