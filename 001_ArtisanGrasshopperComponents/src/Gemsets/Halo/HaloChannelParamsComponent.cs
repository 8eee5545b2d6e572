/*
 * Builds a partial set of halo channel parameters for a halo component to consume, after a license
 * check. Each input is optional, and a key joins the dictionary only when that input is wired, so
 * the halo keeps its own value for every key left out. The profile text is resolved to a channel
 * profile asset under the "asset" key; a name that fails to resolve gives a warning and no key.
 * The dictionary is wrapped in a GH_ParamsDictionary as the single output.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Resources = ArtisanGrasshopper.Properties.Resources;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
    public class HaloChannelParamsComponent : GH_Component
    {
        public HaloChannelParamsComponent() : base("Halo - Channel Parameters", "Halo Channel", "Define the channel parameters for a halo", "Diamonds", "Gemsets") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Channel profile: SOFT_DOOM, DOMMED_RECTANGLE or FLAT_ROUNDED_CORNERS. Not wired = the halo keeps its own profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Channel height. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Channel width. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "Inner Height", "Inner channel height. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner channel width. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut value. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance To Gem", "Distance To Gem", "Distance from channel to gem. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Channel rotation (degrees). Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Position Z", "Position Z", "Z position of channel. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor. Not wired = the halo keeps its own value.", GH_ParamAccess.item);
            // Making every input optional lets the component solve with nothing wired; the output
            // is then an empty dictionary, which changes nothing on the halo.
            for (int i = 0; i < pManager.ParamCount; i++) pManager[i].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        { pManager.AddGenericParameter("Channel Parameters", "Channel", "Halo channel parameters", GH_ParamAccess.item); }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails the method returns before SetData, so the output
            // carries no dictionary at all.
            if (!ArtisanLicense.Require(this)) return;
            var dict = new System.Collections.Generic.Dictionary<string, object>();
            // These zeros are only read buffers; none reaches the dictionary unless its input
            // passed both checks below.
            string profile = null; double height = 0, width = 0, innerH = 0, innerW = 0, bright = 0, distance = 0, rot = 0, posZ = 0, fillet = 0;
            // GetData alone is also true for a value stored on the parameter itself, so
            // SourceCount > 0 restricts this to inputs with a wire; a stored value with no wire is
            // ignored.
            if (DA.GetData(0, ref profile) && Params.Input[0].SourceCount > 0)
            {
                // The profile is a named asset; it joins the dictionary as an Asset. A name that
                // resolves nowhere gives a warning.
                if (!string.IsNullOrWhiteSpace(profile))
                {
                    var a = ResolveChannelProfile(profile);
                    if (a != null) dict["asset"] = a;
                    else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Channel profile not found: {profile}.");
                }
            }
            // For example, with only Height wired to 1.2 and Rotation wired to 90, the dictionary
            // holds exactly {"height": 1.2, "rotation": 90.0}.
            if (DA.GetData(1, ref height) && Params.Input[1].SourceCount > 0) dict["height"] = height;
            if (DA.GetData(2, ref width) && Params.Input[2].SourceCount > 0) dict["width"] = width;
            if (DA.GetData(3, ref innerH) && Params.Input[3].SourceCount > 0) dict["innerHeight"] = innerH;
            if (DA.GetData(4, ref innerW) && Params.Input[4].SourceCount > 0) dict["innerWidth"] = innerW;
            if (DA.GetData(5, ref bright) && Params.Input[5].SourceCount > 0) dict["brightCut"] = bright;
            if (DA.GetData(6, ref distance) && Params.Input[6].SourceCount > 0) dict["distanceToGem"] = distance;
            if (DA.GetData(7, ref rot) && Params.Input[7].SourceCount > 0) dict["rotation"] = rot;
            if (DA.GetData(8, ref posZ) && Params.Input[8].SourceCount > 0) dict["positionZ"] = posZ;
            if (DA.GetData(9, ref fillet) && Params.Input[9].SourceCount > 0) dict["filletFactor"] = fillet;
            // The dictionary is sent even when empty, so downstream always receives a parameters
            // object once the license check passes.
            DA.SetData(0, new Objects.GH_ParamsDictionary(dict));
        }

        /// <summary>
        /// Looks the name up among CHANNEL_PROFILE assets through AssetResolver; the inline
        /// argument defaults to null and the call above passes only the name. A null result is what
        /// the caller turns into the not-found warning.
        /// </summary>
        private static ShapesKernel.Models.Asset ResolveChannelProfile(string name, string inline = null) =>
            ArtisanGrasshopper.Components.Assets.AssetResolver.Resolve(
                ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.CHANNEL_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.ChannelProfiles);
        /// <summary>
        /// Loading from a saved file goes through the shared ReaderIO, with base.Read passed in for
        /// it to call.
        /// </summary>
        public override bool Read(GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
        public override GH_Exposure Exposure { get => GH_Exposure.obscure; }
        protected override System.Drawing.Bitmap Icon => Resources.HALO_METAL;
        /// <summary>
        /// Grasshopper identifies this component in saved definitions by this GUID, so changing it
        /// stops existing files from finding the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("A0F23D15-5C77-4B4B-9E6D-3B1F24E918AA");
    }
}
