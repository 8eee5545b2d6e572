using System;
using System.Drawing;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    // No section connectors: SolveInstance outputs every record field under the 'basket_' prefix.
    public class GemsetBasketReaderComponent : GemsetTypeReaderComponent
    {
        /// <summary>
        /// Outputs all "basket_" record keys from the JSON output, with no section connectors.
        /// </summary>
        public GemsetBasketReaderComponent() : base(GemsetType.Basket) { }
        protected override GemsetType Type => GemsetType.Basket;
        protected override Bitmap Icon => Resources.G4_05_DIAMOND_BASKET;
        /// <summary>
        /// Fixed identity for saved definitions; must not change or repeat another reader's.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E17");
    }
}
