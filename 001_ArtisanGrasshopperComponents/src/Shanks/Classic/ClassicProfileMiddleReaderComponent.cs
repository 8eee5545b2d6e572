/*
 * Takes a Classic ring's JSON text and pulls out the middle-profile fields, reading each key with
 * the classic_mid_ prefix. Every field that is present goes to its typed output. The same parsed
 * JObject then feeds BuildConnector. BuildConnector builds a dictionary with the Classic - Profile
 * component's short keys, and the profile there is an Asset resolved by ResolveClassicProfile.
 * Fields missing from the JSON produce neither an output value nor a connector key.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ArtisanGrasshopper.Properties;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    public class ClassicProfileMiddleReaderComponent : GH_Component
    {
        public ClassicProfileMiddleReaderComponent()
            : base("Classic Mid Reader", "ClassicMid", "Reads classic mid profile parameters from a Classic dictionary.", "Readers", "Shanks") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Saved-file reading is routed through ReaderIO.Read, with base.Read passed in.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Mid enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Mid profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Mid height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Mid width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Mid rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Mid displacement.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Mid type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Mid thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Mid comfort.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Profile Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string classicString = null;
            // The result of GetData is not checked; a null string counts as blank below.
            DA.GetData(0, ref classicString);

            // Starting from an empty JObject lets blank input flow through as "no fields", not as
            // an error.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(classicString))
            {
                // Malformed JSON produces an error and stops before any output is set.
                try { obj = JObject.Parse(classicString); }
                catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {e.Message}"); return; }
            }

            // Outputs 0–8 follow the registration order of the outputs. For example,
            // classic_mid_width goes to index 3.
            if (obj["classic_mid_enable"] != null) DA.SetData(0, obj.Value<bool>("classic_mid_enable"));
            if (obj["classic_mid_profile"] != null) DA.SetData(1, obj.Value<string>("classic_mid_profile"));
            if (obj["classic_mid_height"] != null) DA.SetData(2, obj.Value<double>("classic_mid_height"));
            if (obj["classic_mid_width"] != null) DA.SetData(3, obj.Value<double>("classic_mid_width"));
            if (obj["classic_mid_rotation"] != null) DA.SetData(4, obj.Value<double>("classic_mid_rotation"));
            if (obj["classic_mid_displacement"] != null) DA.SetData(5, obj.Value<double>("classic_mid_displacement"));
            if (obj["classic_mid_type"] != null) DA.SetData(6, obj.Value<string>("classic_mid_type"));
            if (obj["classic_mid_thickness"] != null) DA.SetData(7, obj.Value<double>("classic_mid_thickness"));
            if (obj["classic_mid_comfort"] != null) DA.SetData(8, obj.Value<double>("classic_mid_comfort"));

            // Index 9 is the Connector output, filled even when the JSON has no mid fields, in
            // which case it is empty.
            DA.SetData(9, BuildConnector(obj, this));
        }

        // The ring profile asset of the mid ClassicProfile, resolved from `classic_mid_profile`
        // and `classic_mid_profile_asset`. Null when nothing resolvable was picked.
        private static Asset ResolveClassicProfile(JObject obj) =>
            AssetResolver.Resolve(
                TypeOfAssetBackend.RING_PROFILE,
                obj.Value<string>("classic_mid_profile"),
                obj.Value<string>("classic_mid_profile_asset"),
                AssetRecord.RingProfiles);

        // The ClassicProfile (Classic - Profile component) connector, shaped for its own input names.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Keys drop the classic_mid_ prefix, so classic_mid_displacement becomes displacement,
            // to match the Classic - Profile inputs.
            var ghDict = new Dictionary<string, object>();
            if (obj["classic_mid_enable"] != null) ghDict["enable"] = obj.Value<bool>("classic_mid_enable");
            // A profile that does not resolve to an asset leaves no asset key, so the name alone
            // is never passed on.
            var cpMid = ResolveClassicProfile(obj);
            if (cpMid != null) ghDict["asset"] = cpMid;
            if (obj["classic_mid_height"] != null) ghDict["height"] = obj.Value<double>("classic_mid_height");
            if (obj["classic_mid_width"] != null) ghDict["width"] = obj.Value<double>("classic_mid_width");
            if (obj["classic_mid_rotation"] != null) ghDict["rotation"] = obj.Value<double>("classic_mid_rotation");
            if (obj["classic_mid_displacement"] != null) ghDict["displacement"] = obj.Value<double>("classic_mid_displacement");
            // Type is passed as it appears in the JSON, with no case change.
            if (obj["classic_mid_type"] != null) ghDict["type"] = obj.Value<string>("classic_mid_type");
            if (obj["classic_mid_thickness"] != null) ghDict["thickness"] = obj.Value<double>("classic_mid_thickness");
            if (obj["classic_mid_comfort"] != null) ghDict["comfort"] = obj.Value<double>("classic_mid_comfort");
            return ghDict;
        }

        protected override System.Drawing.Bitmap Icon => Resources.CLASSIC_PROFILE;
        /// <summary>
        /// Saved definitions find this component by its Guid, so keep it unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e5f6a7b8-9c0d-1e2f-3a4b-5c6d7e8f9001");
    }
}
