/*
 * Supplies a Grasshopper drop-down value list of Chinese ring sizes, pairing each shown label from
 * 2 to 27 with the numeric expression output when that entry is picked. The constructor sets names
 * and placement, replaces the inherited items with 25 ascending entries and preselects one. The
 * overrides add a fixed identifier, a flag icon and the toolbar exposure.
 */
namespace ArtisanGrasshopper.Components.RingSizes

{
    using Grasshopper.Kernel;
    using System;
    using Grasshopper.Kernel.Special;
    using ArtisanGrasshopper.Properties;

    public class RingSystemChinaValueList : GH_ValueList
    {
        public RingSystemChinaValueList()
        {
            this.NickName = "China";
            this.Name = "Ring Sizes - China";
            this.Description = "Predefined list of Chinese ring sizes.";
            this.Category = "Shanks";
            this.SubCategory = "Sizes";
            this.ListMode = GH_ValueListMode.DropDown;

            this.ListItems.Clear();

            // Every output expression in this table also appears in the Canada table, so the two
            // lists can yield identical numbers for different labels.
            this.ListItems.Add(new GH_ValueListItem("2", "13.21"));
            this.ListItems.Add(new GH_ValueListItem("3", "13.61"));
            this.ListItems.Add(new GH_ValueListItem("4", "14.05"));
            this.ListItems.Add(new GH_ValueListItem("5", "14.36"));
            this.ListItems.Add(new GH_ValueListItem("6", "14.56"));
            this.ListItems.Add(new GH_ValueListItem("7", "14.86"));
            this.ListItems.Add(new GH_ValueListItem("8", "15.27"));
            this.ListItems.Add(new GH_ValueListItem("9", "15.7"));
            this.ListItems.Add(new GH_ValueListItem("10", "16.0"));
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

            // Index 12 is the thirteenth entry, label "15" with output 17.75; a table with fewer
            // than 13 entries would make this line throw.
            this.ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid => new Guid("4d2c2e94-5e6d-48f7-a7b7-bdbf9b8c3319");

        protected override System.Drawing.Bitmap Icon => Resources.FLAG_CHINA;

        /// <summary>
        /// Primary exposure shows the object in the first section of its toolbar panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }

}
