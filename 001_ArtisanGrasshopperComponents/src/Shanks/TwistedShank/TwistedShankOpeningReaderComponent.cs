/*
 * Reads the opening values back from a scheme dictionary or JSON under the
 * "twisted_shank_opening_" prefix, with the opening component's SpecList as its key set. Unlike
 * the band reader, it overrides neither alternative keys nor asset lookup, since no opening spec
 * is an asset.
 */
using ArtisanGrasshopper.Components.Readers.Primary;
using Grasshopper.Kernel;
using System;

namespace ArtisanGrasshopper.Components.Shanks.TwistedShank
{
    public class TwistedShankOpeningReaderComponent : ParamsDictionaryReaderComponent
    {
        public TwistedShankOpeningReaderComponent()
          : base("Twisted Shank Opening Reader", "TwistedOpeningReader",
                "Reads the opening of a twisted shank from a scheme dictionary or JSON.",
                "Readers", "Shanks")
        {
        }
        internal override ParamSpec[] Specs => ArtisanGrasshopper.Components.Shanks.TwistedShank.TwistedShankOpeningParamsComponent.SpecList;
        protected override string SchemePrefix => "twisted_shank_opening_";
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.RING_TWISTED;

        public override Guid ComponentGuid =>
            new Guid("9B2E7C41-5D3A-4F86-A1C8-2E6D9F4B7A23");
    }
}
