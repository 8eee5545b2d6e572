/*
 * Declares the martini gemset reader on the shared base, with Martini giving the 'martini_' key
 * prefix. Three sections are listed with their section readers' builders: prong, upper rail and
 * side bezel.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Martini;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetMartiniReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetMartiniReaderComponent() : base(GemsetType.Martini) { }
        protected override GemsetType Type => GemsetType.Martini;

        /// <summary>
        /// All three entries pass a BuildConnector method. None names a flat scalar key directly,
        /// unlike the trellis and hidden halo readers.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Prong Params", "Builds the Prong input of the component from the record.", MartiniProngReaderComponent.BuildConnector),
            new SectionConnector("Upper Rail Params", "Builds the Upper Rail input of the component from the record.", MartiniUpperRailReaderComponent.BuildConnector),
            new SectionConnector("Side Bezel Params", "Builds the Side Bezel input of the component from the record.", MartiniSideBezelReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Resources.GEMSETTING_MARTINI;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E1A");
    }
}
