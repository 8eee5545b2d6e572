/*
 * Reads the twist values back from a scheme dictionary or JSON under the "twisted_shank_twist_"
 * prefix. It takes the twist component's SpecList as its key set, so the two share one list.
 * Alternative keys and asset lookup are not overridden, because no twist spec is an asset.
 */
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using System;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    public class TwistedShankTwistReaderComponent : ParamsDictionaryReaderComponent
    {
        public TwistedShankTwistReaderComponent()
          : base("Twisted Shank Twist Reader", "TwistedTwistReader",
                "Reads the strands of a twisted shank from a scheme dictionary or JSON.",
                "Readers", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankTwistParamsComponent.SpecList;
        protected override string SchemePrefix => "twisted_shank_twist_";
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A22");
    }
}
