/*
 * Supplies a Grasshopper drop-down value list of 36 Brazilian ring sizes, labelled 1 to 36, each
 * giving an inner diameter in millimetres. The constructor does all of the set-up. It sets the
 * names and the Shanks/Sizes placement, clears the list, adds the sizes in rising order and
 * preselects one by its position, so the default output depends on that order.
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
    public class RingSystemBrazilValueList : GH_ValueList
    {
        public RingSystemBrazilValueList()
        {
            NickName = "Brazil";
            Name = "Ring Sizes - Brazil";
            Description = "Predefined list of Brazilian ring sizes.";
            // Category and SubCategory choose the ribbon tab and panel where the list appears.
            Category = "Shanks";          
            SubCategory = "Sizes";


            // Set the ValueList type and add entries
            ListMode = GH_ValueListMode.DropDown;
            // Clearing first removes any items already held, so the indices used below count from
            // the first size added here.
            ListItems.Clear();
            // value is inner diameter in millimeters
            ListItems.Add(new GH_ValueListItem("1", "13.05"));
            ListItems.Add(new GH_ValueListItem("2", "13.37"));
            ListItems.Add(new GH_ValueListItem("3", "13.69"));
            ListItems.Add(new GH_ValueListItem("4", "14.01"));
            ListItems.Add(new GH_ValueListItem("5", "14.32"));
            ListItems.Add(new GH_ValueListItem("6", "14.64"));
            ListItems.Add(new GH_ValueListItem("7", "14.96"));
            ListItems.Add(new GH_ValueListItem("8", "15.28"));
            ListItems.Add(new GH_ValueListItem("9", "15.60"));
            ListItems.Add(new GH_ValueListItem("10", "15.92"));
            ListItems.Add(new GH_ValueListItem("11", "16.23"));
            ListItems.Add(new GH_ValueListItem("12", "16.55"));
            ListItems.Add(new GH_ValueListItem("13", "16.87"));
            ListItems.Add(new GH_ValueListItem("14", "17.19"));
            ListItems.Add(new GH_ValueListItem("15", "17.51"));
            ListItems.Add(new GH_ValueListItem("16", "17.83"));
            ListItems.Add(new GH_ValueListItem("17", "18.14"));
            ListItems.Add(new GH_ValueListItem("18", "18.46"));
            ListItems.Add(new GH_ValueListItem("19", "18.78"));
            ListItems.Add(new GH_ValueListItem("20", "19.10"));
            ListItems.Add(new GH_ValueListItem("21", "19.42"));
            ListItems.Add(new GH_ValueListItem("22", "19.74"));
            ListItems.Add(new GH_ValueListItem("23", "20.05"));
            ListItems.Add(new GH_ValueListItem("24", "20.37"));
            ListItems.Add(new GH_ValueListItem("25", "20.69"));
            ListItems.Add(new GH_ValueListItem("26", "21.01"));
            ListItems.Add(new GH_ValueListItem("27", "21.33"));
            ListItems.Add(new GH_ValueListItem("28", "21.65"));
            ListItems.Add(new GH_ValueListItem("29", "21.96"));
            ListItems.Add(new GH_ValueListItem("30", "22.28"));
            ListItems.Add(new GH_ValueListItem("31", "22.60"));
            ListItems.Add(new GH_ValueListItem("32", "22.92"));
            ListItems.Add(new GH_ValueListItem("33", "23.24"));
            ListItems.Add(new GH_ValueListItem("34", "23.55"));
            ListItems.Add(new GH_ValueListItem("35", "23.87"));
            ListItems.Add(new GH_ValueListItem("36", "24.19"));            
            // Index 12 is the thirteenth entry added, size 13 at 16.87 mm. Adding or removing an
            // earlier size moves this default.
            ListItems[12].Selected = true;
        }

        public override Guid ComponentGuid
        {
            // Grasshopper matches saved definitions to this class by this GUID, so changing it
            // stops existing files from finding the list.
            get { return new Guid("e88fa368-8c12-44c6-9d19-3ecf84745fd8"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get { return Properties.Resources.FLAG_BRAZIL; }
        }

        /// <summary>
        /// Obscure is the lowest-visibility exposure tier on the toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
