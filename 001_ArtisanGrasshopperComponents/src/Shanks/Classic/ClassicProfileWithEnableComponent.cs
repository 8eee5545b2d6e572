/*
 * Collects optional classic profile settings into a GH_ParamsDictionary, adding a key only for
 * inputs that are actually wired so the receiving shank keeps its own value for everything else.
 * SolveInstance checks the license and reads each of the nine inputs in turn. It turns the profile
 * name into a ring profile Asset through AssetResolver and outputs the dictionary, which may be
 * empty.
 */
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using System;
using System.Collections.Generic;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    public class ClassicProfileWithEnableComponent : GH_Component
    {
        public ClassicProfileWithEnableComponent()
            : base("Classic - Profile With Enable", "Classic - Profile With Enable", "Define a ClassicProfile for a Classic Ring with an enable toggle", "Shanks", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Input order fixes the indices read in SolveInstance: Enable 0, Profile 1, Height to
            // Displacement 2 to 5, Type 6, Thickness 7, Comfort 8.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable the profile. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Ring profile: HALF_ROUND, OVAL, RECTANGLE, ROUNDED_TRAPEZOID or the name of any ring profile of your library. Not wired = the shank keeps its own profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Profile height. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Profile width. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Profile rotation in degrees. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Profile displacement. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Profile type SOLID, COMFORT OR THICKNESS. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Profile thickness. Not wired = the shank keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort value. Not wired = the shank keeps its own value.", GH_ParamAccess.item);

            // Marks all nine inputs optional so the component solves with any subset wired. The
            // bound 8 must track the last input index.
            for (int i = 0; i <= 8; i++)
                pManager[i].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Classic Profile Params", "P", "Classic profile parameters", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            var data = new Dictionary<string, object>();

            // The locals start at defaults, but a default is never stored, because each key is
            // gated on a successful read from a wired input.
            bool boolValue = false;
            string stringValue = null;
            double num1 = 0, num2 = 0, num3 = 0, num4 = 0, num5 = 0, num6 = 0;
            string typeValue = null;

            // Both conditions are needed. GetData can succeed from persistent data set on an
            // unwired input, and SourceCount > 0 excludes that case, so only a wire sets a key.
            if (DA.GetData(0, ref boolValue) && Params.Input[0].SourceCount > 0)
                data["enable"] = boolValue;
            if (DA.GetData(1, ref stringValue) && Params.Input[1].SourceCount > 0)
            {
                // An unresolved name leaves asset out of the dictionary instead of storing null.
                var assetRingProfile = ResolveRingProfile(stringValue);
                if (assetRingProfile != null) data["asset"] = assetRingProfile;
            }
            if (DA.GetData(2, ref num1) && Params.Input[2].SourceCount > 0)
                data["height"] = num1;
            if (DA.GetData(3, ref num2) && Params.Input[3].SourceCount > 0)
                data["width"] = num2;
            if (DA.GetData(4, ref num3) && Params.Input[4].SourceCount > 0)
                data["rotation"] = num3;
            if (DA.GetData(5, ref num4) && Params.Input[5].SourceCount > 0)
                data["displacement"] = num4;
            if (DA.GetData(6, ref typeValue) && Params.Input[6].SourceCount > 0)
                data["type"] = typeValue;
            if (DA.GetData(7, ref num5) && Params.Input[7].SourceCount > 0)
                data["thickness"] = num5;
            if (DA.GetData(8, ref num6) && Params.Input[8].SourceCount > 0)
                data["comfort"] = num6;
            

            // The output is always set, even with an empty dictionary when nothing is wired.
            DA.SetData(0, new GH_ParamsDictionary(data));
        }

        /// <summary>
        /// ResolveOrWarn receives this component as host and null as the second identifier, so only
        /// the typed name drives the lookup among ring profiles.
        /// </summary>
        private Asset ResolveRingProfile(string name) => AssetResolver.ResolveOrWarn(this, TypeOfAssetBackend.RING_PROFILE, name, null, AssetRecord.RingProfiles);
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLASSIC_PROFILE;


        /// <summary>
        /// Saved definitions find this component by its GUID, so it must stay unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5ddf8499-28d0-4bd2-9736-13c0d982b2bf");
        public override GH_Exposure Exposure => GH_Exposure.obscure;
    }
}
