/*
 * Presents USA ring sizes as a Grasshopper drop-down, with 81 entries from "0" to "16" in quarter
 * sizes and some eighth sizes, and outputs the number paired with the chosen name. The constructor
 * sets labels and placement, clears the list, adds every entry in rising order and then selects a
 * default. The overrides give a fixed GUID, a flag icon and the primary exposure. Unlike the other
 * size lists, which are obscure, this one appears directly on the toolbar panel.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class USARingSizeValueList : GH_ValueList
    {
        public USARingSizeValueList()
        {
            // Set the component's attributes
            this.NickName = "USA";
            this.Name = "Ring Sizes - USA";
            this.Description = "Predefined list of USA ring sizes.";
            Category = "Shanks";
            // "Shanks" is the toolbar tab and "Sizes" the panel within it. The other ring size
            // lists share both, so all the systems are grouped together.
            SubCategory = "Sizes";
            // Add predefined values
            this.ListMode = GH_ValueListMode.DropDown; // Set list mode as DropDown
            // The Clear leaves only the entries added below, so the index used for the default
            // counts from the "0" entry.
            this.ListItems.Clear(); // Clear any default items
            // Names such as "1 1/4" are plain display text and are never parsed as numbers. Only
            // the second string, the expression, is evaluated and output when the entry is
            // selected. The values never fall from one entry to the next.
            this.ListItems.Add(new GH_ValueListItem("0", "11.95"));
            this.ListItems.Add(new GH_ValueListItem("1/2", "11.95"));
            this.ListItems.Add(new GH_ValueListItem("3/4", "12.18"));
            this.ListItems.Add(new GH_ValueListItem("1", "12.37"));
            this.ListItems.Add(new GH_ValueListItem("1 1/4", "12.60"));
            this.ListItems.Add(new GH_ValueListItem("1 1/2", "12.78"));
            this.ListItems.Add(new GH_ValueListItem("1 3/4", "13.00"));
            this.ListItems.Add(new GH_ValueListItem("2", "13.21"));
            this.ListItems.Add(new GH_ValueListItem("2 1/4", "13.41"));
            this.ListItems.Add(new GH_ValueListItem("2 1/2", "13.61"));
            this.ListItems.Add(new GH_ValueListItem("2 3/4", "13.83"));
            this.ListItems.Add(new GH_ValueListItem("3", "14.05"));
            // From "3" onward, eighth sizes appear between some of the quarter sizes. For example,
            // "3 1/8" at 14.15 sits between "3" at 14.05 and "3 1/4" at 14.25.
            this.ListItems.Add(new GH_ValueListItem("3 1/8", "14.15"));
            this.ListItems.Add(new GH_ValueListItem("3 1/4", "14.25"));
            this.ListItems.Add(new GH_ValueListItem("3 3/8", "14.36"));
            this.ListItems.Add(new GH_ValueListItem("3 1/2", "14.45"));
            this.ListItems.Add(new GH_ValueListItem("3 5/8", "14.56"));
            this.ListItems.Add(new GH_ValueListItem("3 3/4", "14.65"));
            this.ListItems.Add(new GH_ValueListItem("4", "14.86"));
            this.ListItems.Add(new GH_ValueListItem("4 1/4", "15.04"));
            this.ListItems.Add(new GH_ValueListItem("4 1/2", "15.27"));
            this.ListItems.Add(new GH_ValueListItem("4 5/8", "15.40"));
            this.ListItems.Add(new GH_ValueListItem("4 3/4", "15.53"));
            this.ListItems.Add(new GH_ValueListItem("5", "15.70"));
            this.ListItems.Add(new GH_ValueListItem("5 1/8", "15.80"));
            this.ListItems.Add(new GH_ValueListItem("5 1/4", "15.90"));
            this.ListItems.Add(new GH_ValueListItem("5 3/8", "16.00"));
            this.ListItems.Add(new GH_ValueListItem("5 1/2", "16.10"));
            this.ListItems.Add(new GH_ValueListItem("5 3/4", "16.30"));
            this.ListItems.Add(new GH_ValueListItem("5 7/8", "16.41"));
            this.ListItems.Add(new GH_ValueListItem("6", "16.51"));
            this.ListItems.Add(new GH_ValueListItem("6 1/4", "16.71"));
            this.ListItems.Add(new GH_ValueListItem("6 1/2", "16.92"));
            this.ListItems.Add(new GH_ValueListItem("6 3/4", "17.13"));
            this.ListItems.Add(new GH_ValueListItem("7", "17.35"));
            this.ListItems.Add(new GH_ValueListItem("7 1/4", "17.45"));
            this.ListItems.Add(new GH_ValueListItem("7 1/2", "17.75"));
            this.ListItems.Add(new GH_ValueListItem("7 3/4", "17.97"));
            this.ListItems.Add(new GH_ValueListItem("8", "18.19"));
            this.ListItems.Add(new GH_ValueListItem("8 1/4", "18.35"));
            this.ListItems.Add(new GH_ValueListItem("8 1/2", "18.53"));
            this.ListItems.Add(new GH_ValueListItem("8 5/8", "18.61"));
            this.ListItems.Add(new GH_ValueListItem("8 3/4", "18.69"));
            this.ListItems.Add(new GH_ValueListItem("8 7/8", "18.80"));
            this.ListItems.Add(new GH_ValueListItem("9", "18.89"));
            // Another run of eighth sizes: "9 1/8" at 19.10 lies between "9" at 18.89 and "9 1/4"
            // at 19.22. Keeping the entries in this order keeps the drop-down reading from
            // smallest to largest.
            this.ListItems.Add(new GH_ValueListItem("9 1/8", "19.10"));
            this.ListItems.Add(new GH_ValueListItem("9 1/4", "19.22"));
            this.ListItems.Add(new GH_ValueListItem("9 3/8", "19.31"));
            this.ListItems.Add(new GH_ValueListItem("9 1/2", "19.41"));
            this.ListItems.Add(new GH_ValueListItem("9 5/8", "19.51"));
            this.ListItems.Add(new GH_ValueListItem("9 3/4", "19.62"));
            this.ListItems.Add(new GH_ValueListItem("10", "19.84"));
            this.ListItems.Add(new GH_ValueListItem("10 1/4", "20.02"));
            this.ListItems.Add(new GH_ValueListItem("10 1/2", "20.20"));
            this.ListItems.Add(new GH_ValueListItem("10 5/8", "20.32"));
            this.ListItems.Add(new GH_ValueListItem("10 3/4", "20.44"));
            this.ListItems.Add(new GH_ValueListItem("11", "20.68"));
            this.ListItems.Add(new GH_ValueListItem("11 1/8", "20.76"));
            this.ListItems.Add(new GH_ValueListItem("11 1/4", "20.85"));
            this.ListItems.Add(new GH_ValueListItem("11 3/8", "20.94"));
            this.ListItems.Add(new GH_ValueListItem("11 1/2", "21.08"));
            this.ListItems.Add(new GH_ValueListItem("11 5/8", "21.18"));
            this.ListItems.Add(new GH_ValueListItem("11 3/4", "21.24"));
            this.ListItems.Add(new GH_ValueListItem("11 7/8", "21.30"));
            // From "12" to the end, only quarter sizes remain, and each step adds roughly 0.2. For
            // example, "12" is 21.49, "12 1/4" is 21.69 and "12 1/2" is 21.89.
            this.ListItems.Add(new GH_ValueListItem("12", "21.49"));
            this.ListItems.Add(new GH_ValueListItem("12 1/4", "21.69"));
            this.ListItems.Add(new GH_ValueListItem("12 1/2", "21.89"));
            this.ListItems.Add(new GH_ValueListItem("12 3/4", "22.10"));
            this.ListItems.Add(new GH_ValueListItem("13", "22.20"));
            this.ListItems.Add(new GH_ValueListItem("13 1/4", "22.40"));
            this.ListItems.Add(new GH_ValueListItem("13 1/2", "22.61"));
            this.ListItems.Add(new GH_ValueListItem("13 3/4", "22.81"));
            this.ListItems.Add(new GH_ValueListItem("14", "23.01"));
            this.ListItems.Add(new GH_ValueListItem("14 1/4", "23.22"));
            this.ListItems.Add(new GH_ValueListItem("14 1/2", "23.42"));
            this.ListItems.Add(new GH_ValueListItem("14 3/4", "23.62"));
            this.ListItems.Add(new GH_ValueListItem("15", "23.83"));
            this.ListItems.Add(new GH_ValueListItem("15 1/4", "24.03"));
            this.ListItems.Add(new GH_ValueListItem("15 1/2", "24.23"));
            this.ListItems.Add(new GH_ValueListItem("15 3/4", "24.43"));
            // The last entry, "16" with value "24.64", closes the range. Any entry inserted before
            // index 32 would move the default selection below.
            this.ListItems.Add(new GH_ValueListItem("16", "24.64"));
            
            // Index 32 is the 33rd entry, named "6 1/2" with value "16.92", which becomes the
            // starting choice. This must come after all the Adds so that the entry exists.
            ListItems[32].Selected = true;
        }

        /// <summary>
        /// Grasshopper stores this GUID in every saved definition that uses the list and looks it
        /// up on load. Changing it would break those files, and it must differ from the other
        /// lists' GUIDs.
        /// </summary>
        private static readonly Guid _id = new Guid("f7b3a134-1983-4c11-86b7-77cbf9fda113");
        public override Guid ComponentGuid => _id;
        /// <summary>
        /// The flag bitmap comes from the project's resources and is drawn on the toolbar button
        /// and the canvas object.
        /// </summary>
        protected override Bitmap Icon => ArtisanGrasshopper.Properties.Resources.FLAG_UNITED_STATES_OF_AMERICA;

        /// <summary>
        /// primary places this list in the first, always-visible section of the "Sizes" panel. The
        /// other ring size lists use obscure and are reached through search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
