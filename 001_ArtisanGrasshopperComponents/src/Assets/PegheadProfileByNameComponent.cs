/*
 * Looks up a peghead profile Asset by name through AssetResolver, searching the peghead profile
 * type and the PegheadProfiles record, and outputs the match. A blank name produces no output, and
 * a name that resolves to null produces an error that lists the built-in names.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Assets
{
    public class PegheadProfileByNameComponent : GH_Component
    {
        public PegheadProfileByNameComponent()
            : base("Peghead Profile by Name", "PegheadProfile",
                "Gets a peghead profile Asset by name (STRAIGHT, CONCAVE, CONVEX or any profile of your library)",
                "Artisan", "Assets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // STRAIGHT is the default, so an unconnected component still resolves a profile.
            pManager.AddTextParameter("Profile Name", "Profile",
                "Profile name: STRAIGHT, CONCAVE, CONVEX or the name of a profile of your library",
                GH_ParamAccess.item, "STRAIGHT");
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Asset", "A", "Profile Asset", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string name = null;
            // A missing or blank name returns with no message and no output.
            if (!DA.GetData(0, ref name) || string.IsNullOrWhiteSpace(name)) return;

            // Resolve gets the asset type, the name and the PegheadProfiles collection; a null
            // return means nothing matched.
            var asset = AssetResolver.Resolve(TypeOfAssetBackend.PEGHEAD_PROFILE, name, null, AssetRecord.PegheadProfiles);
            if (asset == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "Unknown profile name: " + name +
                    ". Use STRAIGHT, CONCAVE, CONVEX or the name of a profile of your library.");
                return;
            }

            DA.SetData(0, asset);
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override Bitmap Icon => Properties.Resources.JEW_PEG_HEAD;
        /// <summary>
        /// Grasshopper uses this fixed GUID to recognise the component in saved definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a0b1c2d3-4e5f-6a7b-8c9d-0e1f20314253");
    }
}
