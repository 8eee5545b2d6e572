/*
 * Collects a cathedral's gem inputs into a sparse dictionary. Most inputs go through the base
 * helpers, but Distribution and Number of gems are read by hand so they can be normalised or
 * filtered before they are stored. Only wired inputs that give a usable value become keys.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Shanks.Cathedral
{
    /// <summary>
    /// The gems of a cathedral: on or off, sizes, spacing and placement. One section per gem group,
    /// wired into the Gems or the Bridge Gems input of a cathedral.
    /// </summary>
    public class CathedralGemsSectionComponent : CathedralGemSectionComponent
    {
        public CathedralGemsSectionComponent()
            : base("Cathedral - Gems", "Cathedral Gems",
                  "The stones of a Cathedral: on, size, spacing, shape and how they are distributed.")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Gems on or off.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems (mm).", GH_ParamAccess.item);
            pManager.AddTextParameter("Gem Shape", "Gem Shape", "Gem shape: ROUND or SQUARE.", GH_ParamAccess.item);
            pManager.AddTextParameter("Distribution", "Distribution", "ANGLE (the gems cover Angle, the count follows) or COUNT (exactly Number of gems per side, the angle follows). On the bridge ANGLE fills the face.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Angle the gems cover with ANGLE distribution. Not used on the bridge.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of gems", "Number of gems", "Gems per side with COUNT distribution.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Margin", "Margin", "Margin at the ends of the row (mm).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Vertical", "Vertical", "How deep the gems sit (mm).", GH_ParamAccess.item);
            // This comes after the last Add so that all nine inputs become optional.
            Optional(pManager);
        }

        protected override void Fill(IGH_DataAccess DA, Dictionary<string, object> dict)
        {
            Bool(0, "enable");
            Num(1, "gemSize");
            Num(2, "minDistance");
            // Text keeps the case as typed, so "round" is sent as round; only Distribution below
            // is upper-cased.
            Text(3, "gemShape");
            string mode = null;
            if (Wired(4) && DA.GetData(4, ref mode) && !string.IsNullOrWhiteSpace(mode))
                dict["mode"] = mode.Trim().ToUpperInvariant();
            Num(5, "angle");
            int count = 0;
            // A count of 0 or below is dropped without a warning, so the count key is left out and
            // keeps the JSON or default value.
            if (Wired(6) && DA.GetData(6, ref count) && count > 0) dict["count"] = count;
            Num(7, "margin");
            Num(8, "vertical");
        }

        public override Guid ComponentGuid => new Guid("95BD17EF-7A8D-4C02-A6D3-A7B589DA6637");
    }
}
