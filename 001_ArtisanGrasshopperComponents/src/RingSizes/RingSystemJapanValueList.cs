/*
 * Offers a Grasshopper drop-down of ring sizes labelled 1 to 40 with one-decimal values from 12.0
 * to 25.0. The constructor configures placement and drop-down mode, swaps in the forty items and
 * selects a default by index. The overrides give Grasshopper a fixed Guid for saving and
 * reloading, the Japan flag icon and obscure exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemJapanValueList : GH_ValueList
    {
        public RingSystemJapanValueList()
        {
            NickName = "Japan";
            Name = "Ring Sizes - Japan";
            Description = "Predefined list of ring size system: Japan.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            // Clearing keeps the drop-down to the forty items added below, with no leftover
            // entries.
            ListItems.Clear();
            // Values follow a repeating +0.4, +0.3, +0.3 pattern, so every third label adds
            // exactly 1.0. Label 1 is 12.0, label 4 is 13.0 and label 40 is 12.0 + 13 × 1.0 =
            // 25.0. Editing one entry breaks that pattern for its neighbours.
            ListItems.Add(new GH_ValueListItem("1", "12.0"));
            ListItems.Add(new GH_ValueListItem("2", "12.4"));
            ListItems.Add(new GH_ValueListItem("3", "12.7"));
            ListItems.Add(new GH_ValueListItem("4", "13.0"));
            ListItems.Add(new GH_ValueListItem("5", "13.4"));
            ListItems.Add(new GH_ValueListItem("6", "13.7"));
            ListItems.Add(new GH_ValueListItem("7", "14.0"));
            ListItems.Add(new GH_ValueListItem("8", "14.4"));
            ListItems.Add(new GH_ValueListItem("9", "14.7"));
            ListItems.Add(new GH_ValueListItem("10", "15.0"));
            ListItems.Add(new GH_ValueListItem("11", "15.4"));
            ListItems.Add(new GH_ValueListItem("12", "15.7"));
            ListItems.Add(new GH_ValueListItem("13", "16.0"));
            ListItems.Add(new GH_ValueListItem("14", "16.4"));
            ListItems.Add(new GH_ValueListItem("15", "16.7"));
            ListItems.Add(new GH_ValueListItem("16", "17.0"));
            ListItems.Add(new GH_ValueListItem("17", "17.4"));
            ListItems.Add(new GH_ValueListItem("18", "17.7"));
            ListItems.Add(new GH_ValueListItem("19", "18.0"));
            ListItems.Add(new GH_ValueListItem("20", "18.4"));
            ListItems.Add(new GH_ValueListItem("21", "18.7"));
            ListItems.Add(new GH_ValueListItem("22", "19.0"));
            ListItems.Add(new GH_ValueListItem("23", "19.4"));
            ListItems.Add(new GH_ValueListItem("24", "19.7"));
            ListItems.Add(new GH_ValueListItem("25", "20.0"));
            ListItems.Add(new GH_ValueListItem("26", "20.4"));
            ListItems.Add(new GH_ValueListItem("27", "20.7"));
            ListItems.Add(new GH_ValueListItem("28", "21.0"));
            ListItems.Add(new GH_ValueListItem("29", "21.4"));
            ListItems.Add(new GH_ValueListItem("30", "21.7"));
            ListItems.Add(new GH_ValueListItem("31", "22.0"));
            ListItems.Add(new GH_ValueListItem("32", "22.4"));
            ListItems.Add(new GH_ValueListItem("33", "22.7"));
            ListItems.Add(new GH_ValueListItem("34", "23.0"));
            ListItems.Add(new GH_ValueListItem("35", "23.4"));
            ListItems.Add(new GH_ValueListItem("36", "23.7"));
            ListItems.Add(new GH_ValueListItem("37", "24.0"));
            ListItems.Add(new GH_ValueListItem("38", "24.4"));
            ListItems.Add(new GH_ValueListItem("39", "24.7"));
            ListItems.Add(new GH_ValueListItem("40", "25.0"));
            // Index 12 is label 13, value 16.0. The list must keep at least thirteen entries.
            ListItems[12].Selected = true;
        }
        public override Guid ComponentGuid
        {
            // This Guid identifies the list in saved documents and must not collide with the other
            // size lists' Guids.
            get { return new Guid("41e3b4c0-1f6a-45dc-9f1e-b0473f223c2a"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_JAPAN; }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.obscure; }
        }
    }
}
