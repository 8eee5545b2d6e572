/*
 * Declares the trellis gemset reader on the shared base, with the 'trellis_' key prefix. It lists
 * two builder sections, prongs and upper rail, plus two scalar entries that read flat record keys
 * directly.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Trellis;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetTrellisReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetTrellisReaderComponent() : base(GemsetType.Trellis) { }
        protected override GemsetType Type => GemsetType.Trellis;

        /// <summary>
        /// Scalar entries give the full record key with its prefix, e.g. 'trellis_rotate_90'. That
        /// key also passes the base 'trellis_' prefix filter, so the value appears in the JSON
        /// output as well.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Prongs Params", "Builds the Prongs input of the component from the record.", TrellisProngsReaderComponent.BuildConnector),
            new SectionConnector("Upper Rail Params", "Builds the Upper Rail input of the component from the record.", TrellisUpperRailReaderComponent.BuildConnector),
            SectionConnector.Scalar("Curve Vertical Separation", "Curve Vertical Separation of the record (trellis_curve_vertical_separation): the Curve Vertical Separation input of the component takes it when not wired.", "trellis_curve_vertical_separation"),
            SectionConnector.Scalar("Rotate 90", "Rotate 90 of the record (trellis_rotate_90): the Rotate 90 input of the component takes it when not wired.", "trellis_rotate_90"),
        };

        protected override Bitmap Icon => Resources.GEMSETING_TRELLIS;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E15");
    }
}
