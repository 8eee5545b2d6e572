/*
 * Supplies a Grasshopper drop-down of ring sizes in half steps from 15 to 28, each mapped to a
 * one-decimal value from 14.4 to 25.1. The constructor sets placement and mode, rebuilds the
 * twenty-seven items and selects a default by position. The property overrides return the Guid
 * Grasshopper saves, the Russia flag icon and obscure exposure.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemRussia : GH_ValueList
    {
        public RingSystemRussia()
        {
            NickName = "Russia";
            Name = "Ring Sizes - Russia";
            Description = "Predefined list of ring size system: Russia.";
            Category = "Shanks";
            SubCategory = "Sizes";
            ListMode = GH_ValueListMode.DropDown;
            // Ensures only the twenty-seven entries below make up the drop-down.
            ListItems.Clear();
            // Labels such as "15.5" are display text only; the second string is what gets output.
            // Values mostly rise by 0.4, with 0.5 steps at 16.0→16.5, 17.7→18.2 and 21.8→22.3.
            ListItems.Add(new GH_ValueListItem("15", "14.4"));
            ListItems.Add(new GH_ValueListItem("15.5", "14.8"));
            ListItems.Add(new GH_ValueListItem("16", "15.2"));
            ListItems.Add(new GH_ValueListItem("16.5", "15.6"));
            ListItems.Add(new GH_ValueListItem("17", "16.0"));
            ListItems.Add(new GH_ValueListItem("17.5", "16.5"));
            ListItems.Add(new GH_ValueListItem("18", "16.9"));
            ListItems.Add(new GH_ValueListItem("18.5", "17.3"));
            ListItems.Add(new GH_ValueListItem("19", "17.7"));
            ListItems.Add(new GH_ValueListItem("19.5", "18.2"));
            ListItems.Add(new GH_ValueListItem("20", "18.6"));
            ListItems.Add(new GH_ValueListItem("20.5", "19.0"));
            ListItems.Add(new GH_ValueListItem("21", "19.4"));
            ListItems.Add(new GH_ValueListItem("21.5", "19.8"));
            ListItems.Add(new GH_ValueListItem("22", "20.2"));
            ListItems.Add(new GH_ValueListItem("22.5", "20.6"));
            ListItems.Add(new GH_ValueListItem("23", "21.0"));
            ListItems.Add(new GH_ValueListItem("23.5", "21.4"));
            ListItems.Add(new GH_ValueListItem("24", "21.8"));
            ListItems.Add(new GH_ValueListItem("24.5", "22.3"));
            ListItems.Add(new GH_ValueListItem("25", "22.7"));
            ListItems.Add(new GH_ValueListItem("25.5", "23.1"));
            ListItems.Add(new GH_ValueListItem("26", "23.5"));
            ListItems.Add(new GH_ValueListItem("26.5", "23.9"));
            ListItems.Add(new GH_ValueListItem("27", "24.3"));
            ListItems.Add(new GH_ValueListItem("27.5", "24.7"));
            ListItems.Add(new GH_ValueListItem("28", "25.1"));
            // With half-step labels, index 12 lands on label 21 (value 19.4), six whole sizes
            // above the first label of 15.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Saved documents locate this list by its Guid, so it must remain unchanged.
            get { return new Guid("c8e9b7e2-4f9e-4db1-8898-3a6fcb72f0f2"); }
        }
        protected override Bitmap Icon
        {
            get { return Resources.FLAG_RUSSIA; }
        }
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.obscure; }
        }
    }
}
