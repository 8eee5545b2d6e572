/*
 * Supplies the shared dictionary reader base with what is specific to the cluster's centre-stone
 * prongs. It takes its parameter specs straight from ClusterCenterProngsParamsComponent.SpecList
 * and its key prefix from SchemePrefix, and looks up asset-valued entries by name among
 * closed-profile assets.
 */
using System;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Shanks;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    /// <summary>
    /// Reads the cluster's centre-stone prongs back from a scheme dictionary
    /// (keys cluster_center_prongs_*) — the flat dictionary/JSON face of
    /// ClusterCenterProngsParamsComponent.
    /// </summary>
    public class ClusterCenterProngsReaderComponent : ParamsDictionaryReaderComponent
    {
        public ClusterCenterProngsReaderComponent()
            : base("Cluster Center Prongs Reader", "ClusterCenterProngsReader",
                   "Reads the centre stone prongs of a cluster from a scheme dictionary or JSON.",
                   "Readers", "Gemsets")
        {
        }

        /// <summary>
        /// Returns the params component's own spec list rather than a copy of its entries, so both
        /// components expose the same fields.
        /// </summary>
        internal override ParamSpec[] Specs => ClusterCenterProngsParamsComponent.SpecList;

        protected override string SchemePrefix => "cluster_center_prongs_";

        /// <summary>
        /// The key argument is not used: every lookup searches only the closed-profile assets for
        /// the given name.
        /// </summary>
        protected override Asset ResolveAsset(string key, string name) =>
            AssetByName(AssetsLocalService.GetAssetByType(TypeOfAssetBackend.CLOSED_PROFILE), name);

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLUSTER;
        public override Guid ComponentGuid => new Guid("3D8A1F62-7C4E-4B95-8E21-6A9C2D5F0B42");
    }
}
