/*
 * Supplies a Grasshopper drop-down list of nine selector types. Each entry outputs a text key such
 * as GEM_SHAPE or METAL_1, and the first entry is preselected. The constructor does all the
 * set-up: names, the Artisan/Utils placement, clearing, adding the entries and choosing the
 * default.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper;
using Rhino;
using System.Runtime.InteropServices;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Types;
using static Grasshopper.Kernel.Special.GH_ValueList;

namespace ArtisanGrasshopper.Components.Selectors
{
    public class SelectorTypeValueList : GH_ValueList
    {

        public SelectorTypeValueList()
        {
            NickName = "Selector Types";
            Name = "Selector Types";
            Description = "Predefined list of selector types.";
            Category = "Artisan";
            SubCategory = "Utils";

            // Set the ValueList type and add entries
            ListMode = GH_ValueListMode.DropDown;
            ListItems.Clear();

            // Each value wraps its key in escaped quotes, so the evaluated expression yields the
            // key as text.
            ListItems.Add(new GH_ValueListItem("Gem Shape", "\"GEM_SHAPE\""));
            ListItems.Add(new GH_ValueListItem("Gem Size", "\"GEM_SIZE_CT\""));
            ListItems.Add(new GH_ValueListItem("Ring Size", "\"RING_SIZE\""));
            ListItems.Add(new GH_ValueListItem("Metal 1", "\"METAL_1\""));
            ListItems.Add(new GH_ValueListItem("Metal 2", "\"METAL_2\""));
            ListItems.Add(new GH_ValueListItem("Metal 3", "\"METAL_3\""));
            ListItems.Add(new GH_ValueListItem("Gem Compound 1", "\"GEM_1\""));
            ListItems.Add(new GH_ValueListItem("Gem Compound 2", "\"GEM_2\""));
            ListItems.Add(new GH_ValueListItem("Gem Compound 3", "\"GEM_3\""));

            // Index 0 makes Gem Shape the default output, and reordering the Adds changes that
            // default.
            ListItems[0].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Saved definitions find this list by this GUID, so it must stay fixed.
            get { return new Guid("6E35E1E0-2C31-4B2B-B5D2-57E3A888D421"); }
        }
        public override GH_Exposure Exposure
        {
            // Quinary exposure places the list in the fifth section of the Utils panel.
            get { return GH_Exposure.quinary; }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.UTIL_SELECTOR_TYPE;
            }
        }
    }
}
