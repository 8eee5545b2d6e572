/*
 * Declares the bezel gemset reader. It fixes the shared reader's type to Bezel, which gives the
 * 'bezel_' key prefix and the 'Bezel Reader' name. It lists three parameter sections (bezel,
 * cutter and airgap), each paired with the connector builder of its section reader.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Bezel;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetBezelReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetBezelReaderComponent() : base(GemsetType.Bezel) { }
        protected override GemsetType Type => GemsetType.Bezel;

        /// <summary>
        /// Built anew on each access. Each entry pairs a name and description with the
        /// BuildConnector method of one section reader.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Bezel Params", "Builds the Bezel input of the component from the record.", BezelParamsReaderComponent.BuildConnector),
            new SectionConnector("Cutter Params", "Builds the Cutter input of the component from the record.", BezelCutterReaderComponent.BuildConnector),
            new SectionConnector("Airgap Params", "Builds the Airgap input of the component from the record.", BezelAirgapReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Resources.G4_02_DIAMOND_BEZEL;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E13");
    }
}
