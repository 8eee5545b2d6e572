/*
 * Reads the band values back out of a scheme dictionary or JSON. It uses the band component's
 * SpecList as its key set and the "twisted_shank_" prefix, the same prefix the shank component
 * uses when it flattens its record. For the shared profile key it offers two per-section
 * alternatives. A profile name is turned back into an asset by looking it up among the ring
 * profile assets.
 */
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    /// <summary>
    /// Reads the band sections of a twisted shank back from a scheme dictionary, or from JSON. The
    /// key set is the one Twisted Shank - Band Params writes.
    /// </summary>
    public class TwistedShankBandReaderComponent : ParamsDictionaryReaderComponent
    {
        public TwistedShankBandReaderComponent()
          : base("Twisted Shank Band Reader", "TwistedBandReader",
                "Reads the band sections of a twisted shank from a scheme dictionary or JSON.",
                "Readers", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankBandParamsComponent.SpecList;
        protected override string SchemePrefix => "twisted_shank_";

        /// <summary>
        /// Only "profile" gets alternatives, namely the top and bottom per-section profile keys.
        /// Every other key returns an empty array.
        /// </summary>
        protected override IEnumerable<string> AlternativeKeys(string key) =>
            key == "profile" ? new[] { "twisted_shank_top_profile_profile", "twisted_shank_bottom_profile_profile" }
                             : Array.Empty<string>();
        /// <summary>
        /// The key is ignored here: every asset name is looked up among the ring profile assets.
        /// </summary>
        protected override ShapesKernel.Models.Asset ResolveAsset(string key, string name) =>
            AssetByName(AssetsLocalService.GetAssetByType(Assets.TypeOfAssetBackend.RING_PROFILE), name);

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A21");
    }
}
