/*
 * Gives Grasshopper a drop-down of Swiss ring size names "1" to "40", where each name outputs a
 * paired number. The constructor names the object, places it on the "Shanks" tab in the "Sizes"
 * panel, clears the list, fills it with 40 entries and preselects one. The overrides return a
 * fixed GUID for saved files, a flag icon and the obscure exposure, so the list is found by search
 * rather than on the panel.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemSwitzerlandValueList : GH_ValueList
    {
        public RingSystemSwitzerlandValueList()
        {
            // Set the component's attributes
            this.NickName = "Switzerland";
            this.Name = "Ring Sizes - Switzerland";
            this.Description = "Predefined list of ring size system: Switzerland.";
            Category = "Shanks";
            // The tab and panel are shared by all the ring size lists, so changing them here
            // separates this list from the others.
            SubCategory = "Sizes";
            // Add predefined values
            this.ListMode = GH_ValueListMode.DropDown; // Set list mode as DropDown
            // The list is emptied so that the 40 Adds below fully define its contents and the
            // default index counts from the "1" entry.
            this.ListItems.Clear(); // Clear any default items
            // The name is display text, and the second string is the expression the list outputs
            // when the entry is picked. Values rise in steps of 0.3, with a 0.4 step in some
            // places, such as "4" at 13.6 to "5" at 14.0, and "14" at 16.8 to "15" at 17.2.
            this.ListItems.Add(new GH_ValueListItem("1", "12.7"));
            this.ListItems.Add(new GH_ValueListItem("2", "13.0"));
            this.ListItems.Add(new GH_ValueListItem("3", "13.3"));
            this.ListItems.Add(new GH_ValueListItem("4", "13.6"));
            this.ListItems.Add(new GH_ValueListItem("5", "14.0"));
            this.ListItems.Add(new GH_ValueListItem("6", "14.3"));
            this.ListItems.Add(new GH_ValueListItem("7", "14.6"));
            this.ListItems.Add(new GH_ValueListItem("8", "15.0"));
            this.ListItems.Add(new GH_ValueListItem("9", "15.3"));
            this.ListItems.Add(new GH_ValueListItem("10", "15.6"));
            this.ListItems.Add(new GH_ValueListItem("11", "15.9"));
            this.ListItems.Add(new GH_ValueListItem("12", "16.2"));
            this.ListItems.Add(new GH_ValueListItem("13", "16.5"));
            this.ListItems.Add(new GH_ValueListItem("14", "16.8"));
            this.ListItems.Add(new GH_ValueListItem("15", "17.2"));
            this.ListItems.Add(new GH_ValueListItem("16", "17.5"));
            this.ListItems.Add(new GH_ValueListItem("17", "17.8"));
            this.ListItems.Add(new GH_ValueListItem("18", "18.1"));
            this.ListItems.Add(new GH_ValueListItem("19", "18.4"));
            this.ListItems.Add(new GH_ValueListItem("20", "18.8"));
            this.ListItems.Add(new GH_ValueListItem("21", "19.1"));
            this.ListItems.Add(new GH_ValueListItem("22", "19.4"));
            this.ListItems.Add(new GH_ValueListItem("23", "19.7"));
            this.ListItems.Add(new GH_ValueListItem("24", "20.0"));
            this.ListItems.Add(new GH_ValueListItem("25", "20.3"));
            this.ListItems.Add(new GH_ValueListItem("26", "20.6"));
            this.ListItems.Add(new GH_ValueListItem("27", "21.0"));
            this.ListItems.Add(new GH_ValueListItem("28", "21.3"));
            this.ListItems.Add(new GH_ValueListItem("29", "21.6"));
            this.ListItems.Add(new GH_ValueListItem("30", "22.0"));
            this.ListItems.Add(new GH_ValueListItem("31", "22.3"));
            this.ListItems.Add(new GH_ValueListItem("32", "22.6"));
            this.ListItems.Add(new GH_ValueListItem("33", "22.9"));
            this.ListItems.Add(new GH_ValueListItem("34", "23.2"));
            this.ListItems.Add(new GH_ValueListItem("35", "23.5"));
            this.ListItems.Add(new GH_ValueListItem("36", "23.8"));
            this.ListItems.Add(new GH_ValueListItem("37", "24.2"));
            this.ListItems.Add(new GH_ValueListItem("38", "24.5"));
            this.ListItems.Add(new GH_ValueListItem("39", "24.8"));
            // The last entry, "40" with value "25.1", closes the range. Entries are kept in rising
            // order so the drop-down reads from smallest to largest.
            this.ListItems.Add(new GH_ValueListItem("40", "25.1"));
            
            // Index 12 holds the entry named "13" with value "16.5", which becomes the starting
            // selection. Removing entries before it changes the default, and an index past the end
            // throws.
            ListItems[12].Selected = true;
        }

        /// <summary>
        /// Saved definitions use this GUID to identify the object type. It must remain unchanged
        /// and unique among the plugin's components.
        /// </summary>
        private static readonly Guid _id = new Guid("6a8c9302-95d4-4f11-9887-14a7b11b37b4");
        public override Guid ComponentGuid => _id;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.FLAG_SWITZERLAND;

        /// <summary>
        /// Exposure level obscure means the list does not appear on the toolbar panel and is opened
        /// through search instead.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
