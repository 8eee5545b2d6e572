/*
 * Resolves a channel profile Asset by the name given on its single text input and outputs it. The
 * name defaults to SOFT_DOOM when nothing is wired. AssetResolver.Resolve does the lookup with the
 * CHANNEL_PROFILE type and the ChannelProfiles record, and a null result becomes an error with no
 * output.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using ArtisanGrasshopper.Components.Assets;

namespace ArtisanGrasshopper.Components.Util
{
    /// <summary>
    /// Outputs a halo channel profile Asset given its name, looked up among the channel profiles (SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or any profile of the library). Feed it to the CHANNEL PROFILE input of "Halo" channel, with COMPOSITION = CUSTOM.
    /// </summary>
    public class HaloChannelProfileByNameComponent : GH_Component
    {
        public HaloChannelProfileByNameComponent() : base("Halo Channel Profile by Name", "HaloChProfile", "Gets a halo channel profile Asset by name (SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or any profile of your library)", "Artisan", "Assets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Profile Name", "Name",
                "Profile name: SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or the name of a profile of your library",
                GH_ParamAccess.item, "SOFT_DOOM");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string name = null;
            // A blank or whitespace name returns with no output and no message, unlike an unknown
            // name, which raises an error.
            if (!DA.GetData(0, ref name) || string.IsNullOrWhiteSpace(name)) return;

            // The name is passed untrimmed, exactly as entered.
            var asset = AssetResolver.Resolve(TypeOfAssetBackend.CHANNEL_PROFILE, name,
                null,
                ShapesKernel.Serializers.Backend.AssetRecord.ChannelProfiles);
            // A null asset leaves the output unset, so components fed by it receive nothing for
            // this solve.
            if (asset == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Unknown profile name: " + name + ". Use SOFT_DOOM, DOMMED_RECTANGLE, FLAT_ROUNDED_CORNERS or the name of a profile of your library.");
                return;
            }
            DA.SetData(0, asset);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.ASSETS;
        /// <summary>
        /// Grasshopper identifies the component in saved definitions by this GUID, so it has to
        /// stay stable.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c6d7e8f9-0a1b-2c3d-4e5f-6a7b8c9d0e1f");
    }
}
