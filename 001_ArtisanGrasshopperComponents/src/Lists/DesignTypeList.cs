/*
 * Provides a drop-down value list, under Artisan > Values, with six jewellery design types. Each
 * type is output as a quoted upper-case string, such as RING or OTHER. The constructor sets the
 * metadata, clears the base list's items, adds the six types and preselects Bracelet.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.Lists
{
    /// <summary>
    /// A value list with the predefined design types.
    /// </summary>
    public class DesignTypeList : GH_ValueList
    {
        public DesignTypeList()
        {
            NickName = "Design Type";
            Name = "Design Type";
            Description = "Predefined list of design types.";
            Category = "Artisan";
            SubCategory = "Values";

            ListMode = GH_ValueListMode.DropDown;

            ListItems.Clear();

            // Bracelet is added first, so it becomes index 0, which is the selection made at the
            // end of the constructor.
            ListItems.Add(new GH_ValueListItem("Bracelet", "\"BRACELET\""));
            ListItems.Add(new GH_ValueListItem("Earring", "\"EARRING\""));
            ListItems.Add(new GH_ValueListItem("Necklace", "\"NECKLACE\""));
            ListItems.Add(new GH_ValueListItem("Pendant", "\"PENDANT\""));
            ListItems.Add(new GH_ValueListItem("Ring", "\"RING\""));
            ListItems.Add(new GH_ValueListItem("Other", "\"OTHER\""));

            ListItems[0].Selected = true;
        }

        /// <summary>
        /// This fixed GUID identifies the component in saved definitions and must not change once
        /// files use it.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("c7a331cc-119b-485e-a6ba-c6309a6eaa26");

        protected override Bitmap Icon => Properties.Resources.design_type;

        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
