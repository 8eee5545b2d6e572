/*
 * Turns a ring profile name into an Asset via AssetResolver, using the ring profile type and the
 * RingProfiles record, and outputs it. A blank name gives no output, while a name that resolves to
 * null shows an error naming the four built-in profiles.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets
{
    public class RingProfileByNameComponent : GH_Component
    {
        public RingProfileByNameComponent()
            : base("Ring Profile by Name", "RingProfileName",
                "Gets a ring profile Asset by name: HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or any ring profile of your library",
                "Artisan", "Assets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // HALF_ROUND is the default, so an unconnected component still outputs a profile.
            pManager.AddTextParameter("Profile Name", "Profile",
                "Profile name: HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or the name of a ring profile of your library",
                GH_ParamAccess.item, "HALF_ROUND");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string name = null;
            // Without a usable name the solve returns quietly, leaving the output empty.
            if (!DA.GetData(0, ref name) || string.IsNullOrWhiteSpace(name)) return;

            // The lookup searches RingProfiles for the ring profile type, and a null result is
            // reported as an unknown name.
            var asset = AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, null, AssetRecord.RingProfiles);
            if (asset == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Unknown profile name: " + name +
                    ". Use HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or the name of a profile of your library.");
                return;
            }

            DA.SetData(0, asset);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.JEW_RING_PROFILE;
        /// <summary>
        /// Grasshopper uses this fixed GUID to identify the component in saved definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a4b5c6d7-e8f9-0a1b-2c3d-4e5f6a7b8c9d");
    }
}
