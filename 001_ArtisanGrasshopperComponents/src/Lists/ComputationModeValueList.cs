/*
 * Provides a drop-down value list, under Artisan > Values, with two computation modes. Render
 * outputs the quoted text RENDER and Manufacturing outputs MANUFACTURING. The constructor clears
 * the base items before adding both modes, then preselects Render.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.Lists
{
    /// <summary>
    /// A value list with the two computation modes: render and manufacturing.
    /// </summary>
    public class ComputationModeValueList : GH_ValueList
    {
        public ComputationModeValueList()
        {
            NickName = "Computation Mode";
            Name = "Computation Mode";
            Description = "Predefined list of computation modes (Render / Manufacturing).";
            Category = "Artisan";
            SubCategory = "Values";

            ListMode = GH_ValueListMode.DropDown;

            ListItems.Clear();

            ListItems.Add(new GH_ValueListItem("Render", "\"RENDER\""));
            ListItems.Add(new GH_ValueListItem("Manufacturing", "\"MANUFACTURING\""));

            // Render sits at index 0, so it is the default output until the user picks another
            // mode.
            ListItems[0].Selected = true;
        }

        public override Guid ComponentGuid
            => new Guid("b7e4c1a2-6d39-4f8c-9a51-2e8b7d3c4f06");

        protected override Bitmap Icon => Properties.Resources.GLOBAL_JSON;

        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
