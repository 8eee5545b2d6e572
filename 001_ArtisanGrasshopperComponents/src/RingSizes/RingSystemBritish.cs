/*
 * Supplies a Grasshopper drop-down value list of 77 British ring sizes whose values are inner
 * diameters in millimetres, ascending from A at 11.95 to Z+6 at 24.27. Only the constructor builds
 * the list: it sets the names and the Shanks/Sizes placement, clears the items, adds every size in
 * ascending order and marks one entry selected by its index. Because the default is chosen by
 * position, reordering or inserting sizes changes which diameter a newly placed list outputs. The
 * GUID binds saved definitions to this class, a flag bitmap serves as its icon, and primary
 * exposure puts it in the first toolbar section.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper;
using Rhino;
using System.Runtime.InteropServices;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Types;
using static Grasshopper.Kernel.Special.GH_ValueList;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSystemBritish : GH_ValueList
    {
        public RingSystemBritish()
        {
            NickName = "British";
            Name = "Ring Sizes - British";
            Description = "Predefined list of ring size systems.";
            // Category and SubCategory pick the ribbon tab and panel, which are shared with the
            // other ring-size lists.
            Category = "Shanks";
            SubCategory = "Sizes";

            // Set the ValueList type and add entries
            ListMode = GH_ValueListMode.DropDown;
            // Clearing before the Adds means that ListItems holds exactly these sizes and that
            // index 0 is A.
            ListItems.Clear();
            // value is inner diameter in millimeters
            ListItems.Add(new GH_ValueListItem("A", "11.95"));
            ListItems.Add(new GH_ValueListItem("A 1/2", "12.18"));
            ListItems.Add(new GH_ValueListItem("B", "12.37"));
            ListItems.Add(new GH_ValueListItem("B 1/2", "12.60"));
            ListItems.Add(new GH_ValueListItem("C", "12.78"));
            ListItems.Add(new GH_ValueListItem("C 1/2", "13.00"));
            ListItems.Add(new GH_ValueListItem("D", "13.21"));
            ListItems.Add(new GH_ValueListItem("D 1/2", "13.41"));
            ListItems.Add(new GH_ValueListItem("E", "13.61"));
            ListItems.Add(new GH_ValueListItem("E 1/2", "13.83"));
            ListItems.Add(new GH_ValueListItem("F", "14.05"));
            ListItems.Add(new GH_ValueListItem("F 1/2", "14.15"));
            // Only some letters have quarter or three-quarter sizes, so the gaps are uneven. They
            // range from 0.06 mm (X at 21.18 to X 1/4 at 21.24) to 0.30 mm (O 1/2 at 17.45 to P at
            // 17.75).
            ListItems.Add(new GH_ValueListItem("F 3/4", "14.25"));
            ListItems.Add(new GH_ValueListItem("G", "14.36"));
            ListItems.Add(new GH_ValueListItem("G 1/4", "14.45"));
            ListItems.Add(new GH_ValueListItem("G 1/2", "14.56"));
            ListItems.Add(new GH_ValueListItem("H", "14.65"));
            ListItems.Add(new GH_ValueListItem("H 1/2", "14.86"));
            ListItems.Add(new GH_ValueListItem("I", "15.04"));
            ListItems.Add(new GH_ValueListItem("I 1/2", "15.27"));
            ListItems.Add(new GH_ValueListItem("J", "15.40"));
            ListItems.Add(new GH_ValueListItem("J 1/4", "15.53"));
            ListItems.Add(new GH_ValueListItem("J 1/2", "15.70"));
            ListItems.Add(new GH_ValueListItem("K", "15.80"));
            ListItems.Add(new GH_ValueListItem("K 1/4", "15.90"));
            ListItems.Add(new GH_ValueListItem("K 1/2", "16.00"));
            ListItems.Add(new GH_ValueListItem("L", "16.10"));
            ListItems.Add(new GH_ValueListItem("L 1/4", "16.30"));
            ListItems.Add(new GH_ValueListItem("L 1/2", "16.41"));
            ListItems.Add(new GH_ValueListItem("M", "16.51"));
            ListItems.Add(new GH_ValueListItem("M 1/2", "16.71"));
            ListItems.Add(new GH_ValueListItem("N", "16.92"));
            ListItems.Add(new GH_ValueListItem("N 1/2", "17.13"));
            ListItems.Add(new GH_ValueListItem("O", "17.35"));
            ListItems.Add(new GH_ValueListItem("O 1/2", "17.45"));
            ListItems.Add(new GH_ValueListItem("P", "17.75"));
            ListItems.Add(new GH_ValueListItem("P 1/2", "17.97"));
            ListItems.Add(new GH_ValueListItem("Q", "18.19"));
            ListItems.Add(new GH_ValueListItem("Q 1/2", "18.35"));
            ListItems.Add(new GH_ValueListItem("Q 3/4", "18.53"));
            ListItems.Add(new GH_ValueListItem("R", "18.61"));
            ListItems.Add(new GH_ValueListItem("R 1/4", "18.69"));
            ListItems.Add(new GH_ValueListItem("R 1/2", "18.80"));
            ListItems.Add(new GH_ValueListItem("R 3/4", "18.89"));
            ListItems.Add(new GH_ValueListItem("S", "19.10"));
            ListItems.Add(new GH_ValueListItem("S 1/4", "19.22"));
            ListItems.Add(new GH_ValueListItem("S 1/2", "19.31"));
            ListItems.Add(new GH_ValueListItem("S 3/4", "19.41"));
            ListItems.Add(new GH_ValueListItem("T", "19.51"));
            ListItems.Add(new GH_ValueListItem("T 1/4", "19.62"));
            ListItems.Add(new GH_ValueListItem("T 1/2", "19.84"));
            ListItems.Add(new GH_ValueListItem("U", "20.02"));
            ListItems.Add(new GH_ValueListItem("U 1/2", "20.20"));
            ListItems.Add(new GH_ValueListItem("V", "20.32"));
            ListItems.Add(new GH_ValueListItem("V 1/4", "20.44"));
            ListItems.Add(new GH_ValueListItem("V 1/2", "20.68"));
            ListItems.Add(new GH_ValueListItem("W", "20.76"));
            ListItems.Add(new GH_ValueListItem("W 1/4", "20.85"));
            ListItems.Add(new GH_ValueListItem("W 1/2", "20.94"));
            ListItems.Add(new GH_ValueListItem("W 3/4", "21.08"));
            ListItems.Add(new GH_ValueListItem("X", "21.18"));
            ListItems.Add(new GH_ValueListItem("X 1/4", "21.24"));
            ListItems.Add(new GH_ValueListItem("X 1/2", "21.30"));
            ListItems.Add(new GH_ValueListItem("Y", "21.49"));
            ListItems.Add(new GH_ValueListItem("Y 1/2", "21.69"));            
            ListItems.Add(new GH_ValueListItem("Z", "21.89"));
            // Past Z the labels become Z+ offsets. These are written first as a fraction (Z+1/2)
            // and then as decimals (Z+1.5, Z+2.5 and so on). The last step, Z+5 to Z+6, spans 0.40
            // mm.
            ListItems.Add(new GH_ValueListItem("Z+1/2", "22.10"));
            ListItems.Add(new GH_ValueListItem("Z+1", "22.33"));
            ListItems.Add(new GH_ValueListItem("Z+1.5", "22.60"));
            ListItems.Add(new GH_ValueListItem("Z+2", "22.69"));
            ListItems.Add(new GH_ValueListItem("Z+2.5", "22.92"));
            ListItems.Add(new GH_ValueListItem("Z+3", "23.06"));
            ListItems.Add(new GH_ValueListItem("Z+3.5", "23.24"));
            ListItems.Add(new GH_ValueListItem("Z+4", "23.47"));
            ListItems.Add(new GH_ValueListItem("Z+4.5", "23.55"));
            ListItems.Add(new GH_ValueListItem("Z+5", "23.87"));
            ListItems.Add(new GH_ValueListItem("Z+6", "24.27"));
            // Index 32 is the thirty-third entry added, N 1/2 at 17.13 mm, which becomes the
            // preselected output. Inserting any size above it shifts the default to a different
            // diameter.
            ListItems[32].Selected = true;
        }
        public override Guid ComponentGuid          {
            // Grasshopper identifies this list in saved definitions by this GUID. Changing it
            // breaks existing files that use the list, and it must differ from the GUIDs of the
            // other ring-size lists.
            get { return new Guid("d3e02326-12e5-48cf-9c1f-9c56b4c8a111"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            // The icon is read from the project's embedded resources.
            get { return Properties.Resources.FLAG_UNITED_KINGDOM; }
        }
        /// <summary>
        /// Primary exposure places this list in the first section of its toolbar panel, ahead of
        /// the obscure Brazil and Australia lists.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
