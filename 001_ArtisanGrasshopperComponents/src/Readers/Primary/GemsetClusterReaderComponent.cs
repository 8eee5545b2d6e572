/*
 * Declares the cluster gemset reader on the shared base, with Cluster giving the 'cluster_' key
 * prefix. It lists four parameter sections: gems, prongs, main gem rail and center prongs.
 */
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Gemsets.Cluster;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public class GemsetClusterReaderComponent : GemsetTypeReaderComponent
    {
        public GemsetClusterReaderComponent() : base(GemsetType.Cluster) { }
        protected override GemsetType Type => GemsetType.Cluster;

        /// <summary>
        /// The first three entries pass a BuildConnector method of their section reader. The center
        /// prongs entry instead passes the generic ParamsDictionaryReaderComponent.Connector,
        /// instantiated for its reader type.
        /// </summary>
        internal static SectionConnector[] Sections => new[] {
            new SectionConnector("Gems Params", "Builds the Gems input of the component from the record.", ClusterGemsReaderComponent.BuildConnector),
            new SectionConnector("Prongs Params", "Builds the Prongs input of the component from the record.", ClusterProngsReaderComponent.BuildConnector),
            new SectionConnector("Main Gem Rail Params", "Builds the Main Gem Rail input of the component from the record.", ClusterGemRailReaderComponent.BuildConnector),
            new SectionConnector("Center Prongs Params", "Builds the Center Prongs input of the component from the record.", ParamsDictionaryReaderComponent.Connector<ClusterCenterProngsReaderComponent>),
        };

        protected override Bitmap Icon => Resources.G4_03_DIAMOND__CLUSTER;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this value, so it must stay
        /// fixed. It differs from its sibling readers only in its last digits.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7A0C3F51-9B2E-4D6A-8E1F-2C4B6D8A0E18");
    }
}
