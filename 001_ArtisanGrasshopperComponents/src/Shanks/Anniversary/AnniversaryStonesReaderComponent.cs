/*
 * Reads the stone values of an anniversary band. It gives the ParamsDictionaryReaderComponent base
 * the stones params spec array and the "anniversary_stones_" key prefix, and it needs no asset
 * lookup because none of those specs is an asset.
 */
#nullable disable
using System;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;

namespace ArtisanGrasshopper.Components.Shanks.Anniversary
{
    public class AnniversaryStonesReaderComponent : ParamsDictionaryReaderComponent
    {
        public AnniversaryStonesReaderComponent()
            : base("Anniversary Stones Reader", "AnniversaryStonesReader",
                "Reads the stones of an anniversary band from a scheme dictionary or JSON.",
                "Readers", "Shanks") { }

        internal override ParamSpec[] Specs => AnniversaryStonesParamsComponent.SpecList;
        protected override string SchemePrefix => "anniversary_stones_";
        
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.RING_ANNIVERSARY;
        /// <summary>
        /// Grasshopper keys saved components on this value, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5C1F8A27-3E94-4B6D-9A72-1D8E4F6C2B22");
    }
}
