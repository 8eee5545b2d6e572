/*
 * Supplies a Grasshopper drop-down value list of Canadian ring sizes. Each entry pairs a shown
 * label, written as a whole number plus a fraction, with the numeric expression the list outputs
 * when that entry is picked. The constructor sets the names and the Shanks > Sizes placement,
 * empties the inherited items, adds 70 entries in table order and preselects one of them. The
 * overridden properties give the object its fixed identifier, a flag icon and an exposure that
 * keeps it off the toolbar.
 */
namespace ArtisanGrasshopper.Components.RingSizes

{
    using Grasshopper.Kernel;
    using System;
    using Grasshopper.Kernel.Special;
    using ArtisanGrasshopper.Properties;

    public class RingSystemCanadaValueList : GH_ValueList
    {
        public RingSystemCanadaValueList()
        {
            this.NickName = "Canada";
            this.Name = "Ring Sizes - Canada";
            this.Description = "Predefined list of Canadian ring sizes.";
            // Category and SubCategory are assigned here rather than overridden, which still puts
            // the object in the same Shanks > Sizes panel as the other size lists.
            this.Category = "Shanks";
            this.SubCategory = "Sizes";
            // DropDown mode shows the entries as a collapsed menu on the canvas instead of an
            // expanded list, which keeps a 70-entry table compact.
            this.ListMode = GH_ValueListMode.DropDown;

            // Removing any items the base constructor created leaves only the entries added below,
            // so ListItems indexes match their order here.
            this.ListItems.Clear();

            // Each call adds the label and then the output expression. Labels step by quarters,
            // with eighths added in places from 3 upward, and outputs never decrease from one
            // entry to the next.
            this.ListItems.Add(new GH_ValueListItem("0", "11.95"));
            this.ListItems.Add(new GH_ValueListItem("1/2", "11.95"));
            this.ListItems.Add(new GH_ValueListItem("3/4", "12.18"));
            this.ListItems.Add(new GH_ValueListItem("1", "12.37"));
            this.ListItems.Add(new GH_ValueListItem("1 1/4", "12.6"));
            this.ListItems.Add(new GH_ValueListItem("1 1/2", "12.78"));
            this.ListItems.Add(new GH_ValueListItem("1 3/4", "13.0"));
            this.ListItems.Add(new GH_ValueListItem("2", "13.21"));
            this.ListItems.Add(new GH_ValueListItem("2 1/4", "13.41"));
            this.ListItems.Add(new GH_ValueListItem("2 1/2", "13.61"));
            this.ListItems.Add(new GH_ValueListItem("2 3/4", "13.83"));
            this.ListItems.Add(new GH_ValueListItem("3", "14.05"));
            this.ListItems.Add(new GH_ValueListItem("3 1/8", "14.15"));
            this.ListItems.Add(new GH_ValueListItem("3 1/4", "14.25"));
            this.ListItems.Add(new GH_ValueListItem("3 3/8", "14.36"));
            this.ListItems.Add(new GH_ValueListItem("3 1/2", "14.45"));
            this.ListItems.Add(new GH_ValueListItem("3 5/8", "14.56"));
            this.ListItems.Add(new GH_ValueListItem("3 3/4", "14.65"));
            this.ListItems.Add(new GH_ValueListItem("4", "14.86"));
            this.ListItems.Add(new GH_ValueListItem("4 1/4", "15.04"));
            this.ListItems.Add(new GH_ValueListItem("4 1/2", "15.27"));
            this.ListItems.Add(new GH_ValueListItem("4 5/8", "15.4"));
            this.ListItems.Add(new GH_ValueListItem("4 3/4", "15.53"));
            this.ListItems.Add(new GH_ValueListItem("5", "15.7"));
            this.ListItems.Add(new GH_ValueListItem("5 1/8", "15.8"));
            this.ListItems.Add(new GH_ValueListItem("5 1/4", "15.9"));
            this.ListItems.Add(new GH_ValueListItem("5 3/8", "16.0"));
            this.ListItems.Add(new GH_ValueListItem("5 1/2", "16.1"));
            this.ListItems.Add(new GH_ValueListItem("5 3/4", "16.3"));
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
            this.ListItems.Add(new GH_ValueListItem("8 7/8", "18.8"));
            this.ListItems.Add(new GH_ValueListItem("9", "18.89"));
            this.ListItems.Add(new GH_ValueListItem("9 1/8", "19.1"));
            this.ListItems.Add(new GH_ValueListItem("9 1/4", "19.22"));
            this.ListItems.Add(new GH_ValueListItem("9 3/8", "19.31"));
            this.ListItems.Add(new GH_ValueListItem("9 1/2", "19.41"));
            this.ListItems.Add(new GH_ValueListItem("9 5/8", "19.51"));
            this.ListItems.Add(new GH_ValueListItem("9 3/4", "19.62"));
            this.ListItems.Add(new GH_ValueListItem("10", "19.84"));
            this.ListItems.Add(new GH_ValueListItem("10 1/4", "20.02"));
            this.ListItems.Add(new GH_ValueListItem("10 1/2", "20.2"));
            this.ListItems.Add(new GH_ValueListItem("10 5/8", "20.32"));
            this.ListItems.Add(new GH_ValueListItem("10 3/4", "20.44"));
            this.ListItems.Add(new GH_ValueListItem("11", "20.68"));
            this.ListItems.Add(new GH_ValueListItem("11 1/8", "20.76"));
            this.ListItems.Add(new GH_ValueListItem("11 1/4", "20.85"));
            this.ListItems.Add(new GH_ValueListItem("11 3/8", "20.94"));
            this.ListItems.Add(new GH_ValueListItem("11 1/2", "21.08"));
            this.ListItems.Add(new GH_ValueListItem("11 5/8", "21.18"));
            this.ListItems.Add(new GH_ValueListItem("11 3/4", "21.24"));
            this.ListItems.Add(new GH_ValueListItem("11 7/8", "21.3"));
            this.ListItems.Add(new GH_ValueListItem("12", "21.49"));
            this.ListItems.Add(new GH_ValueListItem("12 1/4", "21.69"));
            this.ListItems.Add(new GH_ValueListItem("12 1/2", "21.89"));
            this.ListItems.Add(new GH_ValueListItem("12 3/4", "22.1"));
            this.ListItems.Add(new GH_ValueListItem("13", "22.33"));
            this.ListItems.Add(new GH_ValueListItem("13.5", "22.6"));

            // Counting from zero the entries run 0, 1/2, 3/4, 1, 1 1/4, 1 1/2, 1 3/4, 2, 2 1/4, 2
            // 1/2, 2 3/4, 3, then 3 1/8 with output 14.15, which becomes the default choice.
            // Inserting or removing entries above it shifts that default.
            this.ListItems[12].Selected = true;
        }


        /// <summary>
        /// Saved definitions refer to the object by this identifier, so changing it stops existing
        /// files from finding this list.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5f4a9b2a-d5f3-4f49-bbc6-73a851e1b752");

        /// <summary>
        /// The icon comes from the project's embedded resources.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.FLAG_CANADA;

        /// <summary>
        /// Obscure exposure hides the object from the toolbar panels, though it can still be found
        /// through search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }

}
