/*
 * A fixed drop-down value list of gem setting types in the Artisan Values subcategory, with the
 * first entry selected when it is created.
 */
namespace ArtisanGrasshopper.Components.Lists
{
    public class GemSettingTypeValueList : Grasshopper.Kernel.Special.GH_ValueList
    {
        public GemSettingTypeValueList()
        {
            NickName = "Setting";
            Name = "Gem Setting Type";
            Description = "Predefined list of gem setting types.";
            Category = "Artisan";
            SubCategory = "Values";
            ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
            
            // The list is cleared first, so it holds only the eight entries added below.
            ListItems.Clear();
            // Each item shows a readable name but outputs a quoted upper-case string, so
            // downstream inputs receive text such as PRONGS rather than the display name.
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Prongs", "\"PRONGS\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pave", "\"PAVE\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Channel", "\"CHANNEL\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Flush", "\"FLUSH\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Bezel", "\"BEZEL\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pressure", "\"PRESSURE\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Wax", "\"WAX\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Other", "\"OTHER\""));
            
            // Selecting the first item makes Prongs the default output.
            ListItems[0].Selected = true;
        }

        public override System.Guid ComponentGuid => new System.Guid("fdc698f3-38ea-4545-b3a7-b5baa824535b");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEM_SETTING_TYPE;

        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.secondary;
    }
}
