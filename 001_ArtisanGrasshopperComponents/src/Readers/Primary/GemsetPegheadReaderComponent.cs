/*
 * Declares the peghead gemset reader. Peghead gives the 'peghead_' key prefix, and its single
 * section, Peghead Params, is built by the peghead section reader.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Peghead;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetPegheadReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetPegheadReaderComponent() : base(GemsetType.Peghead) { }
        protected override GemsetType Type => GemsetType.Peghead;

        /// <summary>
        /// A single-entry array, built anew on each access.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Peghead Params", "Builds the Peghead input of the component from the record.", PegheadReaderComponent.BuildConnector),
        };

        protected override Bitmap Icon => Resources.G4_01_DIAMOND_PEGHEAD;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E19");
    }
}
