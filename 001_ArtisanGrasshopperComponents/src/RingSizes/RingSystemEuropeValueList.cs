/*
 * Supplies a Grasshopper drop-down value list of European ring sizes, pairing labels 40 to 76 with
 * the numeric expression the list outputs for the chosen entry. The constructor names the object,
 * files it under Shanks > Sizes, swaps the inherited items for 37 ascending entries and preselects
 * one. The overrides supply its identifier, icon and exposure.
 */
namespace ArtisanGrasshopper.Components.RingSizes

{
    using Grasshopper.Kernel;
    using System;
    using Grasshopper.Kernel.Special;
    using ArtisanGrasshopper.Properties;

    public class RingSystemEuropeValueList : GH_ValueList
    {
        public RingSystemEuropeValueList()
        {
            this.NickName = "Europe";
            this.Name = "Ring Sizes - Europe";
            this.Description = "Predefined list of European ring sizes.";
            this.Category = "Shanks";
            this.SubCategory = "Sizes";
            // Drop-down mode collapses the list to one visible entry on the canvas, with the rest
            // in a menu.
            this.ListMode = GH_ValueListMode.DropDown;

            // Clearing first means only the entries below exist, in this order, and the index used
            // for the default relies on that order.
            this.ListItems.Clear();

            // Each call adds the label and then the expression. The numbers equal the France and
            // Germany tables, with a trailing .0 written on whole values here.
            this.ListItems.Add(new GH_ValueListItem("40", "12.7"));
            this.ListItems.Add(new GH_ValueListItem("41", "13.0"));
            this.ListItems.Add(new GH_ValueListItem("42", "13.3"));
            this.ListItems.Add(new GH_ValueListItem("43", "13.6"));
            this.ListItems.Add(new GH_ValueListItem("44", "14.0"));
            this.ListItems.Add(new GH_ValueListItem("45", "14.3"));
            this.ListItems.Add(new GH_ValueListItem("46", "14.6"));
            this.ListItems.Add(new GH_ValueListItem("47", "15.0"));
            this.ListItems.Add(new GH_ValueListItem("48", "15.3"));
            this.ListItems.Add(new GH_ValueListItem("49", "15.6"));
            this.ListItems.Add(new GH_ValueListItem("50", "15.9"));
            this.ListItems.Add(new GH_ValueListItem("51", "16.2"));
            this.ListItems.Add(new GH_ValueListItem("52", "16.5"));
            this.ListItems.Add(new GH_ValueListItem("53", "16.8"));
            this.ListItems.Add(new GH_ValueListItem("54", "17.2"));
            this.ListItems.Add(new GH_ValueListItem("55", "17.5"));
            this.ListItems.Add(new GH_ValueListItem("56", "17.8"));
            this.ListItems.Add(new GH_ValueListItem("57", "18.1"));
            this.ListItems.Add(new GH_ValueListItem("58", "18.4"));
            this.ListItems.Add(new GH_ValueListItem("59", "18.8"));
            this.ListItems.Add(new GH_ValueListItem("60", "19.1"));
            this.ListItems.Add(new GH_ValueListItem("61", "19.4"));
            this.ListItems.Add(new GH_ValueListItem("62", "19.7"));
            this.ListItems.Add(new GH_ValueListItem("63", "20.0"));
            this.ListItems.Add(new GH_ValueListItem("64", "20.3"));
            this.ListItems.Add(new GH_ValueListItem("65", "20.6"));
            this.ListItems.Add(new GH_ValueListItem("66", "21.0"));
            this.ListItems.Add(new GH_ValueListItem("67", "21.3"));
            this.ListItems.Add(new GH_ValueListItem("68", "21.6"));
            this.ListItems.Add(new GH_ValueListItem("69", "22.0"));
            this.ListItems.Add(new GH_ValueListItem("70", "22.3"));
            this.ListItems.Add(new GH_ValueListItem("71", "22.6"));
            this.ListItems.Add(new GH_ValueListItem("72", "22.9"));
            this.ListItems.Add(new GH_ValueListItem("73", "23.2"));
            this.ListItems.Add(new GH_ValueListItem("74", "23.5"));
            this.ListItems.Add(new GH_ValueListItem("75", "23.8"));
            this.ListItems.Add(new GH_ValueListItem("76", "24.2"));

            // Zero-based index 12 selects label "52", output 16.5, as the default.
            this.ListItems[12].Selected = true;
        }

        /// <summary>
        /// This fixed identifier is stored in saved definitions, so it must not change or collide
        /// with another component's.
        /// </summary>
        public override Guid ComponentGuid => new Guid("ac0cbbe1-423f-49d3-b7a1-2c68c4c5b1e9");
        protected override System.Drawing.Bitmap Icon => Resources.FLAG_EUROPEAN;

        /// <summary>
        /// Primary exposure places this list in the first toolbar section, unlike the France and
        /// Germany lists that hold the same values.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }

}
