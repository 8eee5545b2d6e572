/*
 * Reads the band-section values of an anniversary band. It gives the
 * ParamsDictionaryReaderComponent base the band params spec array, the "anniversary_" key prefix,
 * fallback keys for the profile and a lookup that turns an asset name into a ring profile asset.
 * Sharing SpecList keeps keys and defaults in step with the band params component.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.Anniversary
{
    public class AnniversaryBandReaderComponent : ParamsDictionaryReaderComponent
    {
        public AnniversaryBandReaderComponent()
            : base("Anniversary Band Reader", "AnniversaryBandReader",
                "Reads the band sections of an anniversary band from a scheme dictionary or JSON.",
                "Readers", "Shanks") { }

        internal override ParamSpec[] Specs => AnniversaryBandParamsComponent.SpecList;
        protected override string SchemePrefix => "anniversary_";

        /// <summary>
        /// Only "profile" has fallbacks, the top and bottom profile keys of the record; every other
        /// key gets an empty sequence.
        /// </summary>
        protected override IEnumerable<string> AlternativeKeys(string key) => key == "profile"
            ? new[] { "anniversary_top_profile_profile", "anniversary_bottom_profile_profile" }
            : Array.Empty<string>();
        
        /// <summary>
        /// The key is ignored: every asset name is looked up among RING_PROFILE assets.
        /// </summary>
        protected override ShapesKernel.Models.Asset ResolveAsset(string key, string name)
            => AssetByName(Assets.AssetsLocalService.GetAssetByType(Assets.TypeOfAssetBackend.RING_PROFILE), name);

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B21");
    }
}
