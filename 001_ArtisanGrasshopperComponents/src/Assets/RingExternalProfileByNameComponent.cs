/*
 * Resolves an external ring profile Asset from a name with AssetResolver, using the external ring
 * profile type and the ExternalProfiles record, and passes it to the single output. Names that are
 * blank stop the solve silently, and names that resolve to nothing raise an error that lists the
 * four built-in profiles.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets
{
    public class RingExternalProfileByNameComponent : GH_Component
    {
        public RingExternalProfileByNameComponent()
            : base("Ring External Profile by Name", "ExtProfileName",
                "Gets an external profile Asset by name (SQUARE_DOOM_SIDES, CUTTED_OVAL, OVAL_FLATTENED_TOP, OVAL_FLATTENED_BOTTOM)",
                "Artisan", "Assets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // SQUARE_DOOM_SIDES is the default, so the component resolves a profile even with
            // nothing connected.
            pManager.AddTextParameter("Profile Name", "Profile",
                "Profile name: SQUARE_DOOM_SIDES, CUTTED_OVAL, OVAL_FLATTENED_TOP, OVAL_FLATTENED_BOTTOM or the name of an external profile of your library",
                GH_ParamAccess.item, "SQUARE_DOOM_SIDES");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string name = null;
            // A missing or whitespace-only name ends the solve without any runtime message.
            if (!DA.GetData(0, ref name) || string.IsNullOrWhiteSpace(name)) return;

            // The ExternalProfiles record is the collection searched for this asset type; a null
            // result is treated as an unknown name.
            var asset = AssetResolver.Resolve(TypeOfAssetBackend.EXTERNAL_RING_PROFILE, name, null, AssetRecord.ExternalProfiles);
            if (asset == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Unknown profile name: " + name +
                    ". Use SQUARE_DOOM_SIDES, CUTTED_OVAL, OVAL_FLATTENED_TOP, OVAL_FLATTENED_BOTTOM or the name of a profile of your library.");
                return;
            }

            DA.SetData(0, asset);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.JEW_EXTERNAL;
        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component in saved files, so it must
        /// stay unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b5c6d7e8-f9a0-1b2c-3d4e-5f6a7b8c9d0e");
    }
}
