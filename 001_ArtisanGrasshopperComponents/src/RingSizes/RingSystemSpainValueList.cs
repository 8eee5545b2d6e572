/*
 * Offers the Spanish ring sizes "1" to "40" as a Grasshopper drop-down value list, and each name
 * outputs its paired number. Everything happens once in the constructor: it sets the labels, tab
 * and panel, empties the list, adds 40 entries in rising order and selects a default. The
 * remaining members give the object its fixed GUID, its flag icon and an exposure level that hides
 * it from the main toolbar.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemSpainValueList : GH_ValueList
    {
        public RingSystemSpainValueList()
        {
            // Set the component's attributes
            this.NickName = "Spain";
            this.Name = "Ring Sizes - Spain";
            this.Description = "Predefined list of ring size system: Spain.";
            Category = "Shanks";
            // The "Shanks" tab and "Sizes" panel group this list with the other ring size lists.
            SubCategory = "Sizes";
            // Add predefined values
            this.ListMode = GH_ValueListMode.DropDown; // Set list mode as DropDown
            // Without this Clear, any items the base list already holds would stay in front of the
            // added entries and shift the index used for the default selection.
            this.ListItems.Clear(); // Clear any default items
            // The first string is the label the user sees. The second is an expression the list
            // evaluates and outputs when the entry is chosen. Most steps add 0.4, for example "1"
            // gives 12.4 and "2" gives 12.8. The exceptions are "10" to "11" (16.0 to 16.5) and
            // "16" to "17" (18.5 to 19.0).
            this.ListItems.Add(new GH_ValueListItem("1", "12.4"));
            this.ListItems.Add(new GH_ValueListItem("2", "12.8"));
            this.ListItems.Add(new GH_ValueListItem("3", "13.2"));
            this.ListItems.Add(new GH_ValueListItem("4", "13.6"));
            this.ListItems.Add(new GH_ValueListItem("5", "14.0"));
            this.ListItems.Add(new GH_ValueListItem("6", "14.4"));
            this.ListItems.Add(new GH_ValueListItem("7", "14.8"));
            this.ListItems.Add(new GH_ValueListItem("8", "15.2"));
            this.ListItems.Add(new GH_ValueListItem("9", "15.6"));
            this.ListItems.Add(new GH_ValueListItem("10", "16.0"));
            this.ListItems.Add(new GH_ValueListItem("11", "16.5"));
            this.ListItems.Add(new GH_ValueListItem("12", "16.9"));
            this.ListItems.Add(new GH_ValueListItem("13", "17.3"));
            this.ListItems.Add(new GH_ValueListItem("14", "17.7"));
            this.ListItems.Add(new GH_ValueListItem("15", "18.1"));
            this.ListItems.Add(new GH_ValueListItem("16", "18.5"));
            this.ListItems.Add(new GH_ValueListItem("17", "19.0"));
            this.ListItems.Add(new GH_ValueListItem("18", "19.4"));
            this.ListItems.Add(new GH_ValueListItem("19", "19.8"));
            this.ListItems.Add(new GH_ValueListItem("20", "20.2"));
            this.ListItems.Add(new GH_ValueListItem("21", "20.6"));
            this.ListItems.Add(new GH_ValueListItem("22", "21.0"));
            this.ListItems.Add(new GH_ValueListItem("23", "21.4"));
            this.ListItems.Add(new GH_ValueListItem("24", "21.8"));
            this.ListItems.Add(new GH_ValueListItem("25", "22.2"));
            this.ListItems.Add(new GH_ValueListItem("26", "22.6"));
            this.ListItems.Add(new GH_ValueListItem("27", "23.0"));
            this.ListItems.Add(new GH_ValueListItem("28", "23.4"));
            this.ListItems.Add(new GH_ValueListItem("29", "23.8"));
            this.ListItems.Add(new GH_ValueListItem("30", "24.2"));
            this.ListItems.Add(new GH_ValueListItem("31", "24.6"));
            this.ListItems.Add(new GH_ValueListItem("32", "25.0"));
            this.ListItems.Add(new GH_ValueListItem("33", "25.4"));
            this.ListItems.Add(new GH_ValueListItem("34", "25.8"));
            this.ListItems.Add(new GH_ValueListItem("35", "26.2"));
            this.ListItems.Add(new GH_ValueListItem("36", "26.6"));
            this.ListItems.Add(new GH_ValueListItem("37", "27.0"));
            this.ListItems.Add(new GH_ValueListItem("38", "27.4"));
            this.ListItems.Add(new GH_ValueListItem("39", "27.8"));
            this.ListItems.Add(new GH_ValueListItem("40", "28.2"));
            
            // Counting from zero, index 12 is the entry named "13" with value "17.3", which
            // becomes the starting selection. Adding or removing entries before it moves the
            // default to a different size.
            ListItems[12].Selected = true;
        }

        /// <summary>
        /// Stored in saved definitions so Grasshopper can recreate this list when a file opens.
        /// Changing it would leave existing files unable to match the object.
        /// </summary>
        private static readonly Guid _id = new Guid("fa0f1f24-0c59-4f77-a03b-5c6d7f5878c7");
        public override Guid ComponentGuid => _id;
        /// <summary>
        /// A flag bitmap from the project's resources, drawn on the toolbar button and the canvas
        /// object.
        /// </summary>
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.FLAG_SPAIN;

        /// <summary>
        /// obscure hides the list from the visible panel, so users reach it by name through search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
