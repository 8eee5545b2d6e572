/*
 * Reads the bottom-profile fields of a Classic ring from a JSON text and exposes them as nine
 * typed outputs plus a connector dictionary. SolveInstance parses the text into a JObject, then
 * uses it twice: once to set each present field on its output, and once in BuildConnector.
 * BuildConnector renames the fields to short keys. It also replaces the profile name with an Asset
 * found through ResolveClassicProfile. All lookups use the classic_bottom_ prefix; only that
 * prefix and the outputs' descriptions set this reader apart from the mid reader.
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
    public class ClassicProfileBottomReaderComponent : GH_Component
    {
        public ClassicProfileBottomReaderComponent()
            : base("Classic Bottom Reader", "ClassicBottom", "Reads classic bottom profile parameters from a Classic dictionary.", "Readers", "Shanks") { }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// Deserialization is handed to ReaderIO.Read along with base.Read.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ReaderIO.Read(this, reader, base.Read);

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Bottom enable.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Bottom profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Bottom height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Bottom width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Bottom rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Bottom displacement.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Bottom type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Bottom thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Bottom comfort.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Profile Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string classicString = null;
            // A missing or blank input leaves the empty JObject below in place, so only the
            // connector is set, and it holds no keys.
            DA.GetData(0, ref classicString);

            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(classicString))
            {
                // When parsing fails, the error message is shown and no output is set.
                try { obj = JObject.Parse(classicString); }
                catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Failed to parse JSON: {e.Message}"); return; }
            }

            if (obj["classic_bottom_enable"] != null) DA.SetData(0, obj.Value<bool>("classic_bottom_enable"));
            // The Profile output gives the stored name as text; resolving it to an asset happens
            // only in the connector.
            if (obj["classic_bottom_profile"] != null) DA.SetData(1, obj.Value<string>("classic_bottom_profile"));
            if (obj["classic_bottom_height"] != null) DA.SetData(2, obj.Value<double>("classic_bottom_height"));
            if (obj["classic_bottom_width"] != null) DA.SetData(3, obj.Value<double>("classic_bottom_width"));
            if (obj["classic_bottom_rotation"] != null) DA.SetData(4, obj.Value<double>("classic_bottom_rotation"));
            if (obj["classic_bottom_displacement"] != null) DA.SetData(5, obj.Value<double>("classic_bottom_displacement"));
            if (obj["classic_bottom_type"] != null) DA.SetData(6, obj.Value<string>("classic_bottom_type"));
            if (obj["classic_bottom_thickness"] != null) DA.SetData(7, obj.Value<double>("classic_bottom_thickness"));
            if (obj["classic_bottom_comfort"] != null) DA.SetData(8, obj.Value<double>("classic_bottom_comfort"));

            // The connector is built from the same parsed object, so it matches the typed outputs
            // key for key, except that the profile name is swapped for an asset.
            DA.SetData(9, BuildConnector(obj, this));
        }

        // The ring profile asset of the bottom ClassicProfile, resolved from `classic_bottom_profile`
        // and `classic_bottom_profile_asset`. Null when nothing resolvable was picked.
        private static Asset ResolveClassicProfile(JObject obj) =>
            AssetResolver.Resolve(
                TypeOfAssetBackend.RING_PROFILE,
                obj.Value<string>("classic_bottom_profile"),
                obj.Value<string>("classic_bottom_profile_asset"),
                AssetRecord.RingProfiles);

        // The Classic Bottom connector, shaped for the Profile Params component's own input names.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // The keys mirror the Classic - Profile component's dictionary, for example
            // classic_bottom_height becomes height. The enable flag is carried under its own key.
            var ghDict = new Dictionary<string, object>();
            if (obj["classic_bottom_enable"] != null) ghDict["enable"] = obj.Value<bool>("classic_bottom_enable");
            // The profile appears in the connector only as a resolved Asset under asset. If
            // resolution yields null, the key is left out and the raw name is not put in its
            // place.
            var cpBottom = ResolveClassicProfile(obj);
            if (cpBottom != null) ghDict["asset"] = cpBottom;
            if (obj["classic_bottom_height"] != null) ghDict["height"] = obj.Value<double>("classic_bottom_height");
            if (obj["classic_bottom_width"] != null) ghDict["width"] = obj.Value<double>("classic_bottom_width");
            if (obj["classic_bottom_rotation"] != null) ghDict["rotation"] = obj.Value<double>("classic_bottom_rotation");
            if (obj["classic_bottom_displacement"] != null) ghDict["displacement"] = obj.Value<double>("classic_bottom_displacement");
            // Type is copied as stored text, with no case change.
            if (obj["classic_bottom_type"] != null) ghDict["type"] = obj.Value<string>("classic_bottom_type");
            if (obj["classic_bottom_thickness"] != null) ghDict["thickness"] = obj.Value<double>("classic_bottom_thickness");
            if (obj["classic_bottom_comfort"] != null) ghDict["comfort"] = obj.Value<double>("classic_bottom_comfort");
            return ghDict;
        }

        /// <summary>
        /// The same profile icon serves the mid reader and the Classic - Profile component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.CLASSIC_PROFILE;
        /// <summary>
        /// This Guid identifies the component in saved files and must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("f6a7b8c9-0d1e-2f3a-4b5c-6d7e8f900112");
    }
}
