/*
 * Provides Turkish ring sizes as a Grasshopper drop-down value list. The 25 entries are named "2"
 * to "27" with no entry named "11", and each outputs its paired number. The constructor sets up
 * the labels and placement, clears the list, adds the entries and marks a default. The overrides
 * supply a fixed GUID, a flag icon and obscure exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemTurkey : GH_ValueList
    {
        public RingSystemTurkey()
        {
            // Set the component's attributes
            this.NickName = "Türkiye";
            this.Name = "Ring Sizes - Türkiye";
            this.Description = "Predefined list of Turkish ring sizes.";
            Category = "Shanks";
            // Same tab and panel as the other ring size lists, so the lists appear side by side.
            SubCategory = "Sizes";
            // Add predefined values
            this.ListMode = GH_ValueListMode.DropDown; // Set list mode as DropDown
            // Clearing ensures that only the entries below exist, so the default index points
            // where intended.
            this.ListItems.Clear(); // Clear any default items
            // The label "2" is shown, and the expression "13.21" is evaluated and output when it
            // is selected. Values rise with each entry.
            this.ListItems.Add(new GH_ValueListItem("2", "13.21"));
            this.ListItems.Add(new GH_ValueListItem("3", "13.61"));
            this.ListItems.Add(new GH_ValueListItem("4", "14.05"));
            this.ListItems.Add(new GH_ValueListItem("5", "14.36"));
            this.ListItems.Add(new GH_ValueListItem("6", "14.56"));
            this.ListItems.Add(new GH_ValueListItem("7", "14.86"));
            this.ListItems.Add(new GH_ValueListItem("8", "15.27"));
            this.ListItems.Add(new GH_ValueListItem("9", "15.7"));
            this.ListItems.Add(new GH_ValueListItem("10", "16.0"));
            // Names go from "10" straight to "12" at this point, so a name and its index are not
            // related by a fixed offset anywhere past "10".
            this.ListItems.Add(new GH_ValueListItem("12", "16.51"));
            this.ListItems.Add(new GH_ValueListItem("13", "16.92"));
            this.ListItems.Add(new GH_ValueListItem("14", "17.35"));
            this.ListItems.Add(new GH_ValueListItem("15", "17.75"));
            this.ListItems.Add(new GH_ValueListItem("16", "18.19"));
            this.ListItems.Add(new GH_ValueListItem("17", "18.53"));
            this.ListItems.Add(new GH_ValueListItem("18", "18.89"));
            this.ListItems.Add(new GH_ValueListItem("19", "19.41"));
            this.ListItems.Add(new GH_ValueListItem("20", "19.84"));
            this.ListItems.Add(new GH_ValueListItem("21", "20.02"));
            this.ListItems.Add(new GH_ValueListItem("22", "20.2"));
            this.ListItems.Add(new GH_ValueListItem("23", "20.68"));
            this.ListItems.Add(new GH_ValueListItem("24", "21.08"));
            this.ListItems.Add(new GH_ValueListItem("25", "21.49"));
            this.ListItems.Add(new GH_ValueListItem("26", "21.89"));
            this.ListItems.Add(new GH_ValueListItem("27", "22.33"));
            
            // Counting from zero past that jump, index 12 is the entry named "15" with value
            // "17.75", which becomes the initial choice.
            ListItems[12].Selected = true;
        }

        /// <summary>
        /// The GUID identifies this list type in saved definitions and must stay unchanged.
        /// </summary>
        private static readonly Guid _id = new Guid("dce40c93-f02f-4c40-a2a2-38e82afee27b");
        public override Guid ComponentGuid => _id;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.FLAG_TURKEY;

        /// <summary>
        /// Hidden from the toolbar panel, so users reach it through search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
