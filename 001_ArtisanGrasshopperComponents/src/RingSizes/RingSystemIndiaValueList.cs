/*
 * Supplies a Grasshopper drop-down of ring sizes labelled 1 to 35, whose values climb by a third
 * per label from 13.00 to 24.33. The constructor sets placement and list mode, replaces the item
 * list and marks a default selection. The property overrides give Grasshopper a fixed identity,
 * the same India flag icon as the extended list, and obscure exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemIndiaValueList : GH_ValueList
    {
        public RingSystemIndiaValueList()
        {
            NickName = "India";
            Name = "Ring Sizes - India";
            Description = "Predefined list of Indian ring sizes.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            // Clearing first ensures only the thirty-five entries below appear in the drop-down.
            ListItems.Clear();
            // Each item pairs a drop-down label with the expression text that becomes the output
            // when that item is chosen. Values are written to two decimals, so label 1 gives 13.00
            // and label 4 gives 14.00. The India Extended list writes shared labels with one
            // decimal, for example 14.3 instead of 14.33 for label 5.
            ListItems.Add(new GH_ValueListItem("1", "13.00"));
            ListItems.Add(new GH_ValueListItem("2", "13.33"));
            ListItems.Add(new GH_ValueListItem("3", "13.67"));
            ListItems.Add(new GH_ValueListItem("4", "14.00"));
            ListItems.Add(new GH_ValueListItem("5", "14.33"));
            ListItems.Add(new GH_ValueListItem("6", "14.67"));
            ListItems.Add(new GH_ValueListItem("7", "15.00"));
            ListItems.Add(new GH_ValueListItem("8", "15.33"));
            ListItems.Add(new GH_ValueListItem("9", "15.67"));
            ListItems.Add(new GH_ValueListItem("10", "16.00"));
            ListItems.Add(new GH_ValueListItem("11", "16.33"));
            ListItems.Add(new GH_ValueListItem("12", "16.67"));
            ListItems.Add(new GH_ValueListItem("13", "17.00"));
            ListItems.Add(new GH_ValueListItem("14", "17.33"));
            ListItems.Add(new GH_ValueListItem("15", "17.67"));
            ListItems.Add(new GH_ValueListItem("16", "18.00"));
            ListItems.Add(new GH_ValueListItem("17", "18.33"));
            ListItems.Add(new GH_ValueListItem("18", "18.67"));
            ListItems.Add(new GH_ValueListItem("19", "19.00"));
            ListItems.Add(new GH_ValueListItem("20", "19.33"));
            ListItems.Add(new GH_ValueListItem("21", "19.67"));
            ListItems.Add(new GH_ValueListItem("22", "20.00"));
            ListItems.Add(new GH_ValueListItem("23", "20.33"));
            ListItems.Add(new GH_ValueListItem("24", "20.67"));
            ListItems.Add(new GH_ValueListItem("25", "21.00"));
            ListItems.Add(new GH_ValueListItem("26", "21.33"));
            ListItems.Add(new GH_ValueListItem("27", "21.67"));
            ListItems.Add(new GH_ValueListItem("28", "22.00"));
            ListItems.Add(new GH_ValueListItem("29", "22.33"));
            ListItems.Add(new GH_ValueListItem("30", "22.67"));
            ListItems.Add(new GH_ValueListItem("31", "23.00"));
            ListItems.Add(new GH_ValueListItem("32", "23.33"));
            ListItems.Add(new GH_ValueListItem("33", "23.67"));
            ListItems.Add(new GH_ValueListItem("34", "24.00"));
            ListItems.Add(new GH_ValueListItem("35", "24.33"));
            // Index 12 is label 13, value 17.00. The list must keep at least thirteen entries for
            // this index to exist.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Grasshopper stores this Guid in saved documents to recreate the component. It must
            // stay unchanged and differ from every other component's Guid, including the India
            // Extended list's.
            get { return new Guid("2c7f2f45-6e8d-42f2-9317-11e5f83cfe62"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_INDIA; }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.obscure; }
        }
    }
}
