/*
 * Provides a drop-down Grasshopper value list, under Artisan > Values, that offers a fixed set of
 * gem compounds. The constructor does all the work in order: it sets the display metadata, removes
 * any items the base list already holds, adds each compound, and selects the first one. Each item
 * pairs a readable label with a quoted upper-case identifier. Because the identifier is quoted,
 * the item's expression evaluates to text, so a downstream input receives a string such as DIAMOND
 * rather than a number.
 */
using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

namespace ArtisanGrasshopper.Components.Lists
{
    /// <summary>
    /// A value list with the predefined gem compounds.
    /// </summary>
    public class CompoundValueList : GH_ValueList
    {
        /// <summary>
        /// Builds the list in full at construction. ListMode, Clear, the adds and the selection
        /// must stay in this order so that the selected index points at a compound.
        /// </summary>
        public CompoundValueList()
        {
            NickName = "Compound";
            Name = "Gem Compound";
            Description = "Predefined list of gem compounds.";
            Category = "Artisan";
            SubCategory = "Values";

            ListMode = GH_ValueListMode.DropDown;

            // Clearing first removes any items the base constructor placed in the list, so only
            // the compounds added below appear.
            ListItems.Clear();

            // The first argument is the label shown in the drop-down, and the second is the
            // expression that is output. The escaped quotes make the expression a string literal.
            // Multi-word labels map to upper-case identifiers joined by underscores; for example,
            // Citrine Orange Yellow outputs CITRINE_ORANGE_YELLOW.
            ListItems.Add(new GH_ValueListItem("Diamond", "\"DIAMOND\""));
            ListItems.Add(new GH_ValueListItem("Ruby", "\"RUBY\""));
            ListItems.Add(new GH_ValueListItem("Emerald", "\"EMERALD\""));
            ListItems.Add(new GH_ValueListItem("Sapphire", "\"SAPPHIRE\""));
            ListItems.Add(new GH_ValueListItem("Amethyst", "\"AMETHYST\""));
            ListItems.Add(new GH_ValueListItem("Aquamarine", "\"AQUAMARINE\""));
            ListItems.Add(new GH_ValueListItem("Morganite", "\"MORGANITE\""));
            ListItems.Add(new GH_ValueListItem("Chalcedony", "\"CHALCEDONY\""));
            ListItems.Add(new GH_ValueListItem("Citrine", "\"CITRINE\""));
            ListItems.Add(new GH_ValueListItem("Citrine Yellow", "\"CITRINE_YELLOW\""));
            ListItems.Add(new GH_ValueListItem("Citrine Orange Yellow", "\"CITRINE_ORANGE_YELLOW\""));
            ListItems.Add(new GH_ValueListItem("Diamond Champagne", "\"DIAMOND_CHAMPAGNE\""));
            ListItems.Add(new GH_ValueListItem("Peridot Yellow Green", "\"PERIDOT_YELLOW_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Peridot Green", "\"PERIDOT_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Emerald Yellow Green", "\"EMERALD_YELLOW_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Topaz Red", "\"TOPAZ_RED\""));
            ListItems.Add(new GH_ValueListItem("Topaz Violet", "\"TOPAZ_VIOLET\""));
            ListItems.Add(new GH_ValueListItem("Topaz Pink", "\"TOPAZ_PINK\""));
            ListItems.Add(new GH_ValueListItem("Topaz Blue", "\"TOPAZ_BLUE\""));
            ListItems.Add(new GH_ValueListItem("Topaz Green", "\"TOPAZ_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Topaz Brown", "\"TOPAZ_BROWN\""));
            ListItems.Add(new GH_ValueListItem("Tourmaline Black", "\"TOURMALINE_BLACK\""));
            ListItems.Add(new GH_ValueListItem("Tourmaline Pink", "\"TOURMALINE_PINK\""));
            ListItems.Add(new GH_ValueListItem("Tourmaline Blue", "\"TOURMALINE_BLUE\""));
            ListItems.Add(new GH_ValueListItem("Tourmaline Green", "\"TOURMALINE_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Tanzanite", "\"TANZANITE\""));
            ListItems.Add(new GH_ValueListItem("Tanzanite Purple", "\"TANZANITE_PURPLE\""));
            ListItems.Add(new GH_ValueListItem("Tanzanite Green", "\"TANZANITE_GREEN\""));
            ListItems.Add(new GH_ValueListItem("Spessartite", "\"SPESSARTITE\""));
            ListItems.Add(new GH_ValueListItem("Spessartite Blue", "\"SPESSARTITE_BLUE\""));
            ListItems.Add(new GH_ValueListItem("Quartz", "\"QUARTZ\""));
            ListItems.Add(new GH_ValueListItem("Quartz Rose", "\"QUARTZ_ROSE\""));
            ListItems.Add(new GH_ValueListItem("Quartz Smoky Gray", "\"QUARTZ_SMOKY_GRAY\""));
            ListItems.Add(new GH_ValueListItem("Quartz Smoky Brown", "\"QUARTZ_SMOKY_BROWN\""));
            ListItems.Add(new GH_ValueListItem("Moissanite", "\"MOISSANITE\""));
            ListItems.Add(new GH_ValueListItem("Peridot", "\"PERIDOT\""));

            // Index 0 is Diamond, so a newly placed list has a defined output. The list is never
            // empty here, because the adds above always run first.
            ListItems[0].Selected = true;
        }

        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component type in saved definitions.
        /// Changing it would stop existing files from finding this list.
        /// </summary>
        public override Guid ComponentGuid
            => new Guid("6396CD04-EF63-4B84-94BB-B15ACF08EB7A");

        protected override Bitmap Icon => Properties.Resources.COMPOUND;

        /// <summary>
        /// Secondary exposure places the list in the second group of the Values subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
