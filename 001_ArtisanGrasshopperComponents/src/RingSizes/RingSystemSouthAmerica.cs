/*
 * Puts a drop-down list of South American ring size names on the Grasshopper canvas and outputs
 * the number paired with the chosen name. The constructor does all the setup. It sets the labels
 * and toolbar placement, replaces the list with 37 fixed entries named "3" to "39", and then picks
 * one entry as the starting choice. The overrides give the object a fixed identity, an icon and a
 * toolbar visibility level.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemSouthAmerica : GH_ValueList
    {
        public RingSystemSouthAmerica()
        {
            // Set the component's attributes
            this.NickName = "South America";
            this.Name = "Ring Sizes - South America";
            this.Description = "Predefined list of South American ring sizes.";
            // Category chooses the toolbar tab and SubCategory the panel inside it. Every ring
            // size list here uses "Shanks" and "Sizes", so they all sit together.
            Category = "Shanks";
            SubCategory = "Sizes";
            // Add predefined values
            this.ListMode = GH_ValueListMode.DropDown; // Set list mode as DropDown
            // Clearing first makes the entries below the whole list, so the index used for the
            // default counts from the first Add.
            this.ListItems.Clear(); // Clear any default items
            // Each item pairs the name shown in the drop-down with an expression string. The list
            // evaluates that string and outputs the result when the item is selected, so picking
            // "3" sends 12.37 downstream. The values rise with every entry.
            this.ListItems.Add(new GH_ValueListItem("3", "12.37"));
            this.ListItems.Add(new GH_ValueListItem("4", "12.78"));
            this.ListItems.Add(new GH_ValueListItem("5", "13.21"));
            this.ListItems.Add(new GH_ValueListItem("6", "13.5"));
            this.ListItems.Add(new GH_ValueListItem("7", "14.0"));
            this.ListItems.Add(new GH_ValueListItem("8", "14.24"));
            this.ListItems.Add(new GH_ValueListItem("9", "14.45"));
            this.ListItems.Add(new GH_ValueListItem("10", "14.85"));
            this.ListItems.Add(new GH_ValueListItem("11", "15.27"));
            this.ListItems.Add(new GH_ValueListItem("12", "15.48"));
            this.ListItems.Add(new GH_ValueListItem("13", "15.7"));
            this.ListItems.Add(new GH_ValueListItem("14", "16.1"));
            this.ListItems.Add(new GH_ValueListItem("15", "16.51"));
            this.ListItems.Add(new GH_ValueListItem("16", "16.73"));
            this.ListItems.Add(new GH_ValueListItem("17", "17.14"));
            this.ListItems.Add(new GH_ValueListItem("18", "17.56"));
            this.ListItems.Add(new GH_ValueListItem("19", "17.75"));
            this.ListItems.Add(new GH_ValueListItem("20", "18.19"));
            this.ListItems.Add(new GH_ValueListItem("21", "18.59"));
            this.ListItems.Add(new GH_ValueListItem("22", "18.78"));
            this.ListItems.Add(new GH_ValueListItem("23", "19.22"));
            this.ListItems.Add(new GH_ValueListItem("24", "19.41"));
            this.ListItems.Add(new GH_ValueListItem("25", "19.84"));
            this.ListItems.Add(new GH_ValueListItem("26", "20.24"));
            this.ListItems.Add(new GH_ValueListItem("27", "20.46"));
            this.ListItems.Add(new GH_ValueListItem("28", "20.88"));
            this.ListItems.Add(new GH_ValueListItem("29", "21.3"));
            this.ListItems.Add(new GH_ValueListItem("30", "21.49"));
            this.ListItems.Add(new GH_ValueListItem("31", "21.89"));
            this.ListItems.Add(new GH_ValueListItem("32", "22.33"));
            this.ListItems.Add(new GH_ValueListItem("33", "22.54"));
            this.ListItems.Add(new GH_ValueListItem("34", "22.75"));
            this.ListItems.Add(new GH_ValueListItem("35", "22.92"));
            this.ListItems.Add(new GH_ValueListItem("36", "23.78"));
            this.ListItems.Add(new GH_ValueListItem("37", "24.0"));
            this.ListItems.Add(new GH_ValueListItem("38", "24.41"));
            this.ListItems.Add(new GH_ValueListItem("39", "24.83"));
            
            // This must run after the Adds, because the index needs its entry to exist. Index 12
            // is the thirteenth entry, named "15" with value "16.51". Inserting or removing
            // entries above it changes the default, and a list with fewer than 13 entries throws
            // here.
            ListItems[12].Selected = true;
        }

        /// <summary>
        /// Grasshopper writes this GUID into saved definitions to recognise the object type when a
        /// file is loaded. It must not change and must differ from every other component's GUID.
        /// </summary>
        private static readonly Guid _id = new Guid("fa9de2c3-ec6c-4cf4-9df1-9e417b2c4146");
        public override Guid ComponentGuid => _id;
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.FLAG_BRAZIL;

        /// <summary>
        /// obscure keeps this list off the visible toolbar panel, so users find it through search.
        /// Among these size lists only the USA one is primary.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
