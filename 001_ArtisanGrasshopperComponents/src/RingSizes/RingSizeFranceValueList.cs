/*
 * Supplies a Grasshopper value list of French ring sizes. Each entry pairs a shown label, 40 to
 * 76, with the numeric expression the list outputs when that entry is chosen. The constructor
 * empties the inherited items, adds the table in ascending order and preselects one entry. The
 * overridden properties file the object under Shanks > Sizes with a flag icon.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using System;
using System.Drawing;
using ArtisanGrasshopper.Properties;

namespace ArtisanGrasshopper.Components.RingSizes
{
    public class RingSizeFranceValueList : GH_ValueList
    {
        /// <summary>
        /// Grasshopper saves this identifier in definitions to recognise the object type, so it
        /// must stay fixed and unique.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E6B60E3B-0FC5-4B4E-BA12-6D3C8F321001");

        protected override Bitmap Icon => Resources.FLAG_FRANCE;

        public override string Category => "Shanks";

        public override string SubCategory => "Sizes";

        public RingSizeFranceValueList()
        {
            Name = "Ring Sizes - France";
            NickName = "France";
            Description = "Ring sizes for France system";
            // Clearing first leaves exactly the 37 entries below, so indexes into ListItems follow
            // this table's order.
            ListItems.Clear();
            // The label comes first and the output expression second; these pairs match the Europe
            // and Germany tables in both label and numeric value.
            ListItems.Add(new GH_ValueListItem("40", "12.7"));
            ListItems.Add(new GH_ValueListItem("41", "13"));
            ListItems.Add(new GH_ValueListItem("42", "13.3"));
            ListItems.Add(new GH_ValueListItem("43", "13.6"));
            ListItems.Add(new GH_ValueListItem("44", "14"));
            ListItems.Add(new GH_ValueListItem("45", "14.3"));
            ListItems.Add(new GH_ValueListItem("46", "14.6"));
            ListItems.Add(new GH_ValueListItem("47", "15"));
            ListItems.Add(new GH_ValueListItem("48", "15.3"));
            ListItems.Add(new GH_ValueListItem("49", "15.6"));
            ListItems.Add(new GH_ValueListItem("50", "15.9"));
            ListItems.Add(new GH_ValueListItem("51", "16.2"));
            ListItems.Add(new GH_ValueListItem("52", "16.5"));
            ListItems.Add(new GH_ValueListItem("53", "16.8"));
            ListItems.Add(new GH_ValueListItem("54", "17.2"));
            ListItems.Add(new GH_ValueListItem("55", "17.5"));
            ListItems.Add(new GH_ValueListItem("56", "17.8"));
            ListItems.Add(new GH_ValueListItem("57", "18.1"));
            ListItems.Add(new GH_ValueListItem("58", "18.4"));
            ListItems.Add(new GH_ValueListItem("59", "18.8"));
            ListItems.Add(new GH_ValueListItem("60", "19.1"));
            ListItems.Add(new GH_ValueListItem("61", "19.4"));
            ListItems.Add(new GH_ValueListItem("62", "19.7"));
            ListItems.Add(new GH_ValueListItem("63", "20"));
            ListItems.Add(new GH_ValueListItem("64", "20.3"));
            ListItems.Add(new GH_ValueListItem("65", "20.6"));
            ListItems.Add(new GH_ValueListItem("66", "21"));
            ListItems.Add(new GH_ValueListItem("67", "21.3"));
            ListItems.Add(new GH_ValueListItem("68", "21.6"));
            ListItems.Add(new GH_ValueListItem("69", "22"));
            ListItems.Add(new GH_ValueListItem("70", "22.3"));
            ListItems.Add(new GH_ValueListItem("71", "22.6"));
            ListItems.Add(new GH_ValueListItem("72", "22.9"));
            ListItems.Add(new GH_ValueListItem("73", "23.2"));
            ListItems.Add(new GH_ValueListItem("74", "23.5"));
            ListItems.Add(new GH_ValueListItem("75", "23.8"));
            ListItems.Add(new GH_ValueListItem("76", "24.2"));

            // Index 12 is the thirteenth entry, label "52" with output 16.5, which becomes the
            // default; the table needs at least 13 items or this line throws.
            ListItems[12].Selected = true;
        }

        /// <summary>
        /// Obscure exposure keeps the object off the toolbar panels, leaving it reachable through
        /// search.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
