/*
 * Builds a Grasshopper drop-down of ring sizes labelled 2 to 27 with two-decimal values from 13.21
 * to 22.33, placed on the same Shanks tab and Sizes panel as the other size lists. The constructor
 * replaces the list contents and selects a default by index. The overrides supply the component's
 * fixed Guid, its flag icon and obscure exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemIsraelValueList : GH_ValueList
    {
        public RingSystemIsraelValueList()
        {
            NickName = "Israel";
            Name = "Ring Sizes - Israel";
            Description = "Predefined list of Israeli ring sizes.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            ListItems.Clear();
            // Labels jump from 10 to 12, so list position and label number drift apart from index
            // 9 onward. Steps between values are uneven, ranging from 0.18 (label 20 to 21) to
            // 0.52 (label 18 to 19). Entries such as 15.7 or 16.0 carry fewer digits, but they
            // parse to the same kind of number.
            ListItems.Add(new GH_ValueListItem("2", "13.21"));
            ListItems.Add(new GH_ValueListItem("3", "13.61"));
            ListItems.Add(new GH_ValueListItem("4", "14.05"));
            ListItems.Add(new GH_ValueListItem("5", "14.36"));
            ListItems.Add(new GH_ValueListItem("6", "14.56"));
            ListItems.Add(new GH_ValueListItem("7", "14.86"));
            ListItems.Add(new GH_ValueListItem("8", "15.27"));
            ListItems.Add(new GH_ValueListItem("9", "15.7"));
            ListItems.Add(new GH_ValueListItem("10", "16.0"));
            ListItems.Add(new GH_ValueListItem("12", "16.51"));
            ListItems.Add(new GH_ValueListItem("13", "16.92"));
            ListItems.Add(new GH_ValueListItem("14", "17.35"));
            ListItems.Add(new GH_ValueListItem("15", "17.75"));
            ListItems.Add(new GH_ValueListItem("16", "18.19"));
            ListItems.Add(new GH_ValueListItem("17", "18.53"));
            ListItems.Add(new GH_ValueListItem("18", "18.89"));
            ListItems.Add(new GH_ValueListItem("19", "19.41"));
            ListItems.Add(new GH_ValueListItem("20", "19.84"));
            ListItems.Add(new GH_ValueListItem("21", "20.02"));
            ListItems.Add(new GH_ValueListItem("22", "20.2"));
            ListItems.Add(new GH_ValueListItem("23", "20.68"));
            ListItems.Add(new GH_ValueListItem("24", "21.08"));
            ListItems.Add(new GH_ValueListItem("25", "21.49"));
            ListItems.Add(new GH_ValueListItem("26", "21.89"));
            ListItems.Add(new GH_ValueListItem("27", "22.33"));
            // Because of the jump past 11, index 12 is label 15 (value 17.75), not label 13.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Must stay fixed and unique, since saved documents find this list by its Guid.
            get { return new Guid("c74b3b5a-5ec4-4f86-8c2d-48c00a4427e9"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_ISRAEL; }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.obscure; }
        }
    }
}
