/*
 * Declares the halo gemset reader. Halo sets the 'halo_' key prefix through the base default, and
 * three sections are listed with their section readers' builders: channel, gems and prongs.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Halo;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetHaloReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetHaloReaderComponent() : base(GemsetType.Halo) { }
        protected override GemsetType Type => GemsetType.Halo;

        /// <summary>
        /// The prongs entry takes its builder from HaloProngsDictReaderComponent, while channel and
        /// gems use their matching section readers. The array is built anew on each access.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Channel Params", "Builds the Channel input of the component from the record.", HaloChannelReaderComponent.BuildConnector),
            new SectionConnector("Gems Params", "Builds the Gems input of the component from the record.", HaloGemsReaderComponent.BuildConnector),
            new SectionConnector("Prongs Params", "Builds the Prongs input of the component from the record.", HaloProngsDictReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Resources.G4_06_DIAMOND_HALO;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E14");
    }
}
