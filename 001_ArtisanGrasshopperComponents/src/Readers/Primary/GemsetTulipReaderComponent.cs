/*
 * Declares the tulip gemset reader. Tulip gives the 'tulip_' key prefix, and the prong and
 * ornament sections are listed with their section readers' builders.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Tulip;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetTulipReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetTulipReaderComponent() : base(GemsetType.Tulip) { }
        protected override GemsetType Type => GemsetType.Tulip;

        /// <summary>
        /// Built anew on each access, so each caller gets its own array.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Prong Params", "Builds the Prong input of the component from the record.", TulipProngReaderComponent.BuildConnector),
            new SectionConnector("Ornament Params", "Builds the Ornament input of the component from the record.", TulipOrnamentReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Resources.GEMSETING_TULIP;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E16");
    }
}
