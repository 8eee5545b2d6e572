/*
 * Declares the hidden halo gemset reader, the only one whose key prefix and display name differ
 * from the enum name. Records use 'hidden_halo_' keys, and the component is titled 'Hidden Halo
 * Reader'. Its sections mix four generic dictionary connectors with three scalar entries for rail
 * settings.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.HiddenHalo;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetHiddenHaloReaderComponent : GemsetTypeReaderComponent
    {
        /// <summary>
        /// Without the Prefix override, the base default would lower-case the enum name to
        /// 'hiddenhalo_'. That prefix would not match keys such as 'hidden_halo_rail_shape'.
        /// </summary>
        public GemsetHiddenHaloReaderComponent() : base(GemsetType.HiddenHalo) { }
        protected override GemsetType Type => GemsetType.HiddenHalo;

        /// <summary>
        /// Four entries use ParamsDictionaryReaderComponent.Connector for a section reader type.
        /// The last three use SectionConnector.Scalar, which names one full record key, already
        /// prefixed with 'hidden_halo_', instead of a builder.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Channel Params", "Builds the Channel input of the component from the record.", ParamsDictionaryReaderComponent.Connector<HiddenHaloChannelReaderComponent>),
            new SectionConnector("Gems Params", "Builds the Gems input of the component from the record.", ParamsDictionaryReaderComponent.Connector<HiddenHaloGemsReaderComponent>),
            new SectionConnector("Prongs Params", "Builds the Prongs input of the component from the record.", ParamsDictionaryReaderComponent.Connector<HiddenHaloProngsReaderComponent>),
            new SectionConnector("Channel 2 Params", "Builds the Channel 2 input of the component from the record.", ParamsDictionaryReaderComponent.Connector<HiddenHaloChannel2ReaderComponent>),
            SectionConnector.Scalar("Rail Shape", "Rail Shape of the record (hidden_halo_rail_shape): the Rail Shape input of the component takes it when not wired.", "hidden_halo_rail_shape"),
            SectionConnector.Scalar("Rail X Length", "Rail X Length of the record (hidden_halo_rail_x_length): the Rail X Length input of the component takes it when not wired.", "hidden_halo_rail_x_length"),
            SectionConnector.Scalar("Rail Y Length", "Rail Y Length of the record (hidden_halo_rail_y_length): the Rail Y Length input of the component takes it when not wired.", "hidden_halo_rail_y_length"),
        };

        // The record keys of this type are under the 'hidden_halo_' prefix.
        protected override string Prefix => "hidden_halo_";

        protected override Bitmap Icon => Resources.GEMSET_HIDDEN_HALO;
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E1B");
    }
}
