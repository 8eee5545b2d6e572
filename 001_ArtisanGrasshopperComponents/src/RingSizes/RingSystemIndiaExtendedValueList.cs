/*
 * Defines a Grasshopper drop-down value list of ring sizes labelled 3 to 23, each emitting a
 * one-decimal value from 13.7 to 20.0. The constructor places the list on the Shanks tab, fills it
 * in ascending order and picks a default entry. The overridden properties then give Grasshopper
 * the list's fixed identity, its flag icon and its exposure level.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemIndiaExtendedValueList : GH_ValueList
    {
        public RingSystemIndiaExtendedValueList()
        {
            NickName = "India Extended";
            Name = "Ring Sizes - India Extended";
            Description = "Predefined list of extended Indian ring sizes.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            // Empties the list before adding entries, so the drop-down holds only these twenty-one
            // items.
            ListItems.Clear();
            ListItems.Add(new GH_ValueListItem("3", "13.7"));
            ListItems.Add(new GH_ValueListItem("4", "14.0"));
            ListItems.Add(new GH_ValueListItem("5", "14.3"));
            ListItems.Add(new GH_ValueListItem("6", "14.6"));
            ListItems.Add(new GH_ValueListItem("7", "15.0"));
            ListItems.Add(new GH_ValueListItem("8", "15.3"));
            ListItems.Add(new GH_ValueListItem("9", "15.6"));
            ListItems.Add(new GH_ValueListItem("10", "15.9"));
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
            // The default is chosen by position, not by label. Index 12 is the thirteenth item,
            // label 15 with value 17.5, so adding or removing entries above it shifts the default.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("d7ef77a9-59d2-43cf-8f5b-91c3783d43c2"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_INDIA; }
        }
        public override GH_Exposure Exposure
        {
            // Obscure keeps this list off the regular ribbon panels, so users reach it through
            // component search.
            get { return GH_Exposure.obscure; }
        }
    }
}
