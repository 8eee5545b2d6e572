/*
 * Provides a Grasshopper drop-down of ring sizes labelled 1 to 40, mapping each label to a
 * one-decimal value from 13.0 to 25.4. The constructor sets the tab, panel and drop-down mode,
 * rebuilds the item list in ascending order and marks one entry as the default. The three property
 * overrides give Grasshopper the identity it saves in documents, the Italy flag icon and obscure
 * exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemItalyValueList : GH_ValueList
    {
        public RingSystemItalyValueList()
        {
            NickName = "Italy";
            Name = "Ring Sizes - Italy";
            Description = "Predefined list of ring size system: Italy.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            // Removes whatever the list held before, so exactly these forty entries are offered.
            ListItems.Clear();
            // Labels match list positions plus one throughout. Values step by 0.2 to 0.4, for
            // example 13.6 to 14.0 between labels 3 and 4, and 16.0 to 16.2 between labels 10 and
            // 11. The selected item's expression text becomes the output value.
            ListItems.Add(new GH_ValueListItem("1", "13.0"));
            ListItems.Add(new GH_ValueListItem("2", "13.3"));
            ListItems.Add(new GH_ValueListItem("3", "13.6"));
            ListItems.Add(new GH_ValueListItem("4", "14.0"));
            ListItems.Add(new GH_ValueListItem("5", "14.3"));
            ListItems.Add(new GH_ValueListItem("6", "14.6"));
            ListItems.Add(new GH_ValueListItem("7", "15.0"));
            ListItems.Add(new GH_ValueListItem("8", "15.3"));
            ListItems.Add(new GH_ValueListItem("9", "15.6"));
            ListItems.Add(new GH_ValueListItem("10", "16.0"));
            ListItems.Add(new GH_ValueListItem("11", "16.2"));
            ListItems.Add(new GH_ValueListItem("12", "16.5"));
            ListItems.Add(new GH_ValueListItem("13", "16.8"));
            ListItems.Add(new GH_ValueListItem("14", "17.2"));
            ListItems.Add(new GH_ValueListItem("15", "17.5"));
            ListItems.Add(new GH_ValueListItem("16", "17.8"));
            ListItems.Add(new GH_ValueListItem("17", "18.1"));
            ListItems.Add(new GH_ValueListItem("18", "18.4"));
            ListItems.Add(new GH_ValueListItem("19", "18.8"));
            ListItems.Add(new GH_ValueListItem("20", "19.1"));
            ListItems.Add(new GH_ValueListItem("21", "19.4"));
            ListItems.Add(new GH_ValueListItem("22", "19.7"));
            ListItems.Add(new GH_ValueListItem("23", "20.0"));
            ListItems.Add(new GH_ValueListItem("24", "20.3"));
            ListItems.Add(new GH_ValueListItem("25", "20.6"));
            ListItems.Add(new GH_ValueListItem("26", "21.0"));
            ListItems.Add(new GH_ValueListItem("27", "21.3"));
            ListItems.Add(new GH_ValueListItem("28", "21.6"));
            ListItems.Add(new GH_ValueListItem("29", "22.0"));
            ListItems.Add(new GH_ValueListItem("30", "22.3"));
            ListItems.Add(new GH_ValueListItem("31", "22.6"));
            ListItems.Add(new GH_ValueListItem("32", "22.9"));
            ListItems.Add(new GH_ValueListItem("33", "23.2"));
            ListItems.Add(new GH_ValueListItem("34", "23.5"));
            ListItems.Add(new GH_ValueListItem("35", "23.8"));
            ListItems.Add(new GH_ValueListItem("36", "24.2"));
            ListItems.Add(new GH_ValueListItem("37", "24.5"));
            ListItems.Add(new GH_ValueListItem("38", "24.8"));
            ListItems.Add(new GH_ValueListItem("39", "25.1"));
            ListItems.Add(new GH_ValueListItem("40", "25.4"));
            // Index 12 is label 13, value 16.8. Inserting entries before it would change which
            // size is the default.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Documents reference the component by this Guid, so changing it would stop saved
            // files from resolving it.
            get { return new Guid("d3a4c4de-7f7e-42af-9118-7cc1c5ec1a45"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_ITALY; }
        }
        public override GH_Exposure Exposure
        {
            // Obscure hides the list from the main ribbon panels; it stays reachable through
            // search.
            get { return GH_Exposure.obscure; }
        }
    }
}
