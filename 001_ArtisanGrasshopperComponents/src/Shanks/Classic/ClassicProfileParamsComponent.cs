/*
 * Builds the profile dictionary for one part of a Classic ring's profile from eight optional
 * inputs. Only wired inputs become keys. An unwired input leaves the shank's own value in place,
 * as the input descriptions say. The profile name is not stored as text. It is resolved into a
 * ring-profile Asset and stored under asset, and only when resolution returns one. The keys match
 * those that the Classic bottom and mid readers emit in their connectors.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    public class ClassicProfileParamsComponent : GH_Component
    {
        public ClassicProfileParamsComponent()
            : base(
                "Classic - Profile",
                "Classic - Profile",
                "Define a ClassicProfile for a Classic Ring",
                "Shanks",
                "Shanks"
            )
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The four named shapes and any library profile name all go through the same resolver
            // in ResolveRingProfile.
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or the name of any ring profile of your library. Not wired = the shank keeps its own profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Profile height. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Profile width. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Profile rotation in degrees. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Profile displacement. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Profile type SOLID, COMFORT OR THICKNESS. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Profile thickness. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort value. Not wired = the shank keeps its own value.", GH_ParamAccess.item);

            // Making all eight inputs optional lets the component run when only some of them are
            // wired.
            for (var i = 0; i <= 7; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Classic Profile Params", "P", "Classic profile parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var ghDict = new Dictionary<string, object>();

            // Default values
            string profileName = null;
            // These zeros and nulls only give GetData a variable to write into; an unwired input
            // never adds them to the dictionary.
            var height = 0.0;
            var width = 0.0;
            var rotation = 0.0;
            var displacement = 0.0;
            var thickness = 0.0;
            var comfort = 0.0;
            string type = null;

            // Try to get inputs - only add to dictionary if provided
            if (DA.GetData(0, ref profileName) && Params.Input[0].SourceCount > 0)
            {
                var asset = ResolveRingProfile(profileName);
                // If the name does not resolve, no asset key is written, so the shank keeps its
                // own profile, the same as when nothing is wired.
                if (asset != null) ghDict["asset"] = asset;
            }

            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0)
                ghDict["height"] = height;

            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0)
                ghDict["width"] = width;

            if (DA.GetData(3, ref rotation) && Params.Input[3].SourceCount > 0)
                ghDict["rotation"] = rotation;

            if (DA.GetData(4, ref displacement) && Params.Input[4].SourceCount > 0)
                ghDict["displacement"] = displacement;

            // Type is stored exactly as given, with no trimming or upper-casing, so a mixed-case
            // entry such as "comfort" is passed on as written.
            if (DA.GetData(5, ref type) && Params.Input[5].SourceCount > 0)
                ghDict["type"] = type;

            if (DA.GetData(6, ref thickness) && Params.Input[6].SourceCount > 0)
                ghDict["thickness"] = thickness;

            if (DA.GetData(7, ref comfort) && Params.Input[7].SourceCount > 0)
                ghDict["comfort"] = comfort;

            // The dictionary may be empty when nothing is wired; it is still sent as one
            // GH_ParamsDictionary item.
            DA.SetData(0, new GH_ParamsDictionary(ghDict));
        }

        /// <summary>
        /// Resolution passes this component as host, the name as given and null for the asset
        /// argument, and searches the ring-profile records.
        /// </summary>
        private Asset ResolveRingProfile(string name) => Assets.AssetResolver.ResolveOrWarn(this, Assets.TypeOfAssetBackend.RING_PROFILE, name, null, AssetRecord.RingProfiles);

        protected override System.Drawing.Bitmap Icon => Resources.CLASSIC_PROFILE;
        /// <summary>
        /// This Guid ties existing Grasshopper files to the component and must stay the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("E22D90FE-9BF5-492D-A890-AB7BD0B37130");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
