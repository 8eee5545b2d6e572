/*
 * Reads the bezel values of an anniversary band. It gives the ParamsDictionaryReaderComponent base
 * the bezels params spec array, the "anniversary_bezels_" key prefix and a lookup of asset names
 * among bezel profiles, keeping keys and defaults in step with the bezels params component.
 */
#nullable disable
using System;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.Anniversary
{
    public class AnniversaryBezelsReaderComponent : ParamsDictionaryReaderComponent
    {
        public AnniversaryBezelsReaderComponent()
            : base("Anniversary Bezels Reader", "AnniversaryBezelsReader",
                "Reads the bezels of an anniversary band from a scheme dictionary or JSON.",
                "Readers", "Shanks") { }

        internal override ParamSpec[] Specs => AnniversaryBezelsParamsComponent.SpecList;
        protected override string SchemePrefix => "anniversary_bezels_";

        /// <summary>
        /// The key is ignored: any asset name resolves among BEZEL_PROFILE assets, not ring
        /// profiles.
        /// </summary>
        protected override ShapesKernel.Models.Asset ResolveAsset(string key, string name)
            => AssetByName(Assets.AssetsLocalService.GetAssetByType(Assets.TypeOfAssetBackend.BEZEL_PROFILE), name);
        
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B23");
    }
}
