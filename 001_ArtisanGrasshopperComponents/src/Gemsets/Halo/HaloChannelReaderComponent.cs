/*
 * Reads a halo channel dictionary from its single input and sends each known `halo_channel_*`
 * value to its own output, then builds a connector dictionary from the same data. The input
 * dictionary is turned into a JObject. `SolveInstance` then reads each key from that JObject by
 * name, and `BuildConnector` reads the same keys again, renaming them to camelCase and adding a
 * resolved profile asset. A key absent from the input leaves its output empty and is left out of
 * the connector. The output indices set in `SolveInstance` must match the order in
 * `RegisterOutputParams`.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using GH_IO.Serialization;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Halo
{
    public class HaloChannelReaderComponent : GH_Component
    {
        /// <summary>
        /// The base arguments are name, nickname, description, category "Readers" and subcategory
        /// "Gemsets".
        /// </summary>
        public HaloChannelReaderComponent()
          : base("Halo Channel Reader", "HaloChannelReader", "Reads a Halo channel dictionary and outputs its standard values.", "Readers",
                 "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Halo Dictionary", "HaloDict", "Dictionary with halo parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registration order fixes the output indices: Profile is 0, the nine numbers are 1 to 9,
        /// and Connector is 10. `SolveInstance` writes by these indices, so reordering here means
        /// renumbering there.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Channel profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Channel height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Channel width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Height", "Inner Height", "Inner channel height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Inner Width", "Inner Width", "Inner channel width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bright Cut", "Bright Cut", "Bright cut value.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance To Gem", "Distance To Gem", "Distance from channel to gem.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Channel rotation (degrees).", GH_ParamAccess.item);
            pManager.AddNumberParameter("Position Z", "Position Z", "Z position of channel.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When `ArtisanLicense.Require` returns false, the solve stops before any output is
            // set.
            if (!ArtisanLicense.Require(this)) return;
            // Starting from an empty JObject lets the key lookups below run even when the input is
            // missing or invalid. In that case every lookup finds nothing and only the connector
            // is sent.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                // The `as` cast only accepts a `Dictionary<string, object>`. Any other type,
                // including dictionaries with other value types, gives null and raises the warning
                // below.
                var dict = wrapper.Value as Dictionary<string, object>;
                if (dict != null)
                    obj = JObject.FromObject(dict);
                else
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No halo dictionary provided.");
            }

            // Each value is sent only when its key exists, so an absent key leaves that output
            // without data rather than a default of zero.
            if (obj["halo_channel_profile"] != null) DA.SetData(0, obj.Value<string>("halo_channel_profile"));
            if (obj["halo_channel_height"] != null) DA.SetData(1, obj.Value<double>("halo_channel_height"));
            if (obj["halo_channel_width"] != null) DA.SetData(2, obj.Value<double>("halo_channel_width"));
            if (obj["halo_channel_inner_height"] != null) DA.SetData(3, obj.Value<double>("halo_channel_inner_height"));
            if (obj["halo_channel_inner_width"] != null) DA.SetData(4, obj.Value<double>("halo_channel_inner_width"));
            if (obj["halo_channel_bright_cut"] != null) DA.SetData(5, obj.Value<double>("halo_channel_bright_cut"));
            if (obj["halo_channel_distance_to_gem"] != null) DA.SetData(6, obj.Value<double>("halo_channel_distance_to_gem"));
            if (obj["halo_channel_rotation"] != null) DA.SetData(7, obj.Value<double>("halo_channel_rotation"));
            if (obj["halo_channel_position_z"] != null) DA.SetData(8, obj.Value<double>("halo_channel_position_z"));
            if (obj["halo_channel_fillet_factor"] != null) DA.SetData(9, obj.Value<double>("halo_channel_fillet_factor"));
            // The connector is sent on every solve that passes the licence check, even when the
            // input gave no values.
            DA.SetData(10, BuildConnector(obj, this));
        }

        /// <summary>
        /// Resolves a channel profile asset by passing the profile name and an optional inline
        /// asset string to `AssetResolver.Resolve`, together with the channel profile asset type
        /// and record set.
        /// </summary>
        private static ShapesKernel.Models.Asset ResolveChannelProfile(string name, string inline = null)
            => ArtisanGrasshopper.Components.Assets.AssetResolver.Resolve(
                ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.CHANNEL_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.ChannelProfiles);

        /// <summary>
        /// Builds the connector dictionary from the same JObject as the outputs. The profile name
        /// is not copied as text: it is only used, with `halo_channel_profile_asset`, to look up an
        /// asset. For example, `halo_channel_inner_width` becomes `innerWidth`, and a missing
        /// `halo_channel_rotation` leaves no `rotation` key.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();

            var asset = ResolveChannelProfile(obj.Value<string>("halo_channel_profile"), obj.Value<string>("halo_channel_profile_asset"));
            // The asset key is added only when resolution returns an object.
            if (asset != null) connector["asset"] = asset;

            if (obj["halo_channel_height"] != null) connector["height"] = obj.Value<double>("halo_channel_height");
            if (obj["halo_channel_width"] != null) connector["width"] = obj.Value<double>("halo_channel_width");
            if (obj["halo_channel_inner_height"] != null) connector["innerHeight"] = obj.Value<double>("halo_channel_inner_height");
            if (obj["halo_channel_inner_width"] != null) connector["innerWidth"] = obj.Value<double>("halo_channel_inner_width");
            if (obj["halo_channel_bright_cut"] != null) connector["brightCut"] = obj.Value<double>("halo_channel_bright_cut");
            if (obj["halo_channel_distance_to_gem"] != null) connector["distanceToGem"] = obj.Value<double>("halo_channel_distance_to_gem");
            if (obj["halo_channel_rotation"] != null) connector["rotation"] = obj.Value<double>("halo_channel_rotation");
            if (obj["halo_channel_position_z"] != null) connector["positionZ"] = obj.Value<double>("halo_channel_position_z");
            if (obj["halo_channel_fillet_factor"] != null) connector["filletFactor"] = obj.Value<double>("halo_channel_fillet_factor");
            return connector;
        }

        /// <summary>
        /// A hidden exposure keeps the component off the Grasshopper toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.HALO_METAL;

        /// <summary>
        /// This GUID identifies the component in saved Grasshopper files, so changing it stops
        /// existing definitions from finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("35dc4795-f746-4d69-91e3-88996a0447e3");
    }
}
