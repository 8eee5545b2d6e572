using System.Collections.Generic;
using Grasshopper.Kernel;
using ArtisanGrasshopper.Properties;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Rhino.Geometry;
using ShapesKernel.Gems;
using Grasshopper.Kernel.Types;
using ShapesKernel.Enums;
using ShapesKernel.Models;

namespace ArtisanGrasshopper.Components.Selectors
{
    // Public class to handle both name and sku for each selector item
    public class SelectorItem
    {
        /// <summary>
        /// The lower-case property names are kept as they are because they match the data contract
        /// keys.
        /// </summary>
        public string value { get; set; }      // This will be sent to datacontract
        public string sku { get; set; }        // For display in UI sku
        public string name { get; set; }        // For display in UI block
    }

    // Public class to handle all data for a selector
    public class SelectorData
    {
        /// <summary>
        /// -1 means no item is selected yet.
        /// </summary>
        public int ui_index { get; set; } = -1;    // This will be used to store the selected item index
        public int sku_index { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The first page is zero.
        /// </summary>
        public int page_index { get; set; } = 0;
        public List<SelectorItem> items { get; set; }
    }
}
