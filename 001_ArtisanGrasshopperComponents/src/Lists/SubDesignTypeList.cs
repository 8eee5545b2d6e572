/*
 * A drop-down value list of jewelry sub-design types, built the same way as the gem setting list
 * but hidden from the toolbar. Each item outputs its own display name as quoted text, so
 * downstream inputs receive the exact spelling and spacing shown in the menu.
 */
namespace ArtisanGrasshopper.Components.Lists
{
    public class SubDesignTypeList : Grasshopper.Kernel.Special.GH_ValueList
    {
        public SubDesignTypeList()
        {
            // Name and NickName are the same text, so the canvas shows the full name even when
            // nicknames are displayed.
            NickName = "Sub-Design Type";
            Name = "Sub-Design Type";
            Description = "Predefined list of sub-design types.";
            Category = "Artisan";
            SubCategory = "Values";
            ListMode = Grasshopper.Kernel.Special.GH_ValueListMode.DropDown;
            
            // The list is cleared first, so it holds only the entries added below, whatever the
            // base constructor set.
            ListItems.Clear();
            // Unlike the setting-type list, each expression is the display name itself in quotes,
            // so the output keeps its spaces and mixed case, e.g. "Bracelet Bangle" rather than an
            // upper-case code.
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Bracelet Bangle", "\"Bracelet Bangle\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Bracelet", "\"Bracelet\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Bracelet Tennis", "\"Bracelet Tennis\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Cluster", "\"Earring Cluster\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Drop", "\"Earring Drop\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Fantasy", "\"Earring Fantasy\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Halo", "\"Earring Halo\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Hoop", "\"Earring Hoop\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Pave", "\"Earring Pave\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Earring Stud", "\"Earring Stud\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Eternity Band", "\"Eternity Band\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Nameplate", "\"Nameplate\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Necklace Fantasy", "\"Necklace Fantasy\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Necklace Tennis", "\"Necklace Tennis\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Circle", "\"Pendant Circle\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Cluster", "\"Pendant Cluster\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Cross", "\"Pendant Cross\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Drop", "\"Pendant Drop\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Fantasy", "\"Pendant Fantasy\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Halo", "\"Pendant Halo\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Heart", "\"Pendant Heart\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Pave", "\"Pendant Pave\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Pendant Solitaire", "\"Pendant Solitaire\""));
            // The stone counts are part of the text, so "Ring 3 Stones" and "Ring 5 Stones" are
            // separate strings, and any code that reads these values must match them exactly,
            // spaces included.
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring 3 Stones", "\"Ring 3 Stones\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring 5 Stones", "\"Ring 5 Stones\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring 7 Stones", "\"Ring 7 Stones\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Bezel", "\"Ring Bezel\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Cluster", "\"Ring Cluster\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Fantasy", "\"Ring Fantasy\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Halo", "\"Ring Halo\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Pave", "\"Ring Pave\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Solitaire", "\"Ring Solitaire\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Tension", "\"Ring Tension\""));
            // "Ring Trilogy" and "Ring 3 Stones" are separate entries with different output text,
            // even though both are ring types.
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Trilogy", "\"Ring Trilogy\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Ring Vintage", "\"Ring Vintage\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Signet Ring", "\"Signet Ring\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Wedding Band", "\"Wedding Band\""));
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Wedding Band Plain", "\"Wedding Band Plain\""));
            // The last entry keeps a lower-case word, and its output copies that casing exactly.
            ListItems.Add(new Grasshopper.Kernel.Special.GH_ValueListItem("Wedding Band with diamonds", "\"Wedding Band with diamonds\""));
            
            // Bracelet Bangle, the first item added, is the initial selection and so the default
            // output.
            ListItems[0].Selected = true;
        }

        /// <summary>
        /// Saved definitions refer to the list by this GUID, so it must stay unchanged.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("D4E5F6A7-B8C9-4D0E-A1B2-C3D4E5F6A7B8");

        protected override System.Drawing.Bitmap Icon => Properties.Resources.design_type;

        /// <summary>
        /// Hidden exposure keeps the list out of the toolbar tabs, while definitions that already
        /// contain it still load it by its GUID.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.hidden;
    }
}
