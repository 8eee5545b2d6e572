/*
 * Sends the settings of the drill under a cathedral's stones as a sparse dictionary. Each of the
 * five optional inputs is copied under its key only when wired, and a blank Drill Shape is left
 * out.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// The drill under a cathedral's stones.
    /// </summary>
    public class CathedralGemDrillComponent : CathedralGemSectionComponent
    {
        public CathedralGemDrillComponent()
            : base("Cathedral - Gem Drill", "Cathedral Gem Drill",
                  "The drill under each stone of a Cathedral.")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Drill Enable", "Drill Enable", "Drill on or off.", GH_ParamAccess.item);
            pManager.AddTextParameter("Drill Shape", "Drill Shape", "Drill shape.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Width", "Drill Width", "Drill width (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Drill Height", "Drill Height", "Drill height (mm).", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Drill Allow Intersection", "Drill Allow Intersection", "Let the drills intersect each other.", GH_ParamAccess.item);
            // This is called last so that all five inputs are marked optional.
            Optional(pManager);
        }

        protected override void Fill(IGH_DataAccess DA, Dictionary<string, object> dict)
        {
            // Indices 0 to 4 match the registration order above. A wired false for Drill Enable or
            // Drill Allow Intersection is sent as false, not dropped.
            Bool(0, "drillEnable"); Text(1, "drillShape"); Num(2, "drillWidth"); Num(3, "drillHeight");
            Bool(4, "drillAllowIntersection");
        }

        public override Guid ComponentGuid => new Guid("A11326E2-490E-4AF2-A6AA-40549D07929A");
    }
}
