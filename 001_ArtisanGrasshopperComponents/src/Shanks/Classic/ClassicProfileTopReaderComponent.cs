/*
 * Unpacks a JSON object of classic top-profile settings into separate Grasshopper outputs and one
 * connector dictionary. SolveInstance checks the license, parses the text input, and copies each
 * classic_top_* key that is present to its matching output, leaving the outputs for absent keys
 * empty. BuildConnector rebuilds the same values under short keys (enable, asset, height and so
 * on). It also turns the profile name and the optional asset field into an Asset through
 * AssetResolver. This gives the same key set that ClassicProfileWithEnableComponent emits.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Components.Readers.Primary;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.Classic
{
    public class ClassicProfileTopReaderComponent : GH_Component
    {
        public ClassicProfileTopReaderComponent()
            : base("Classic Top Reader", "ClassicTop",
                "Reads classic top profile parameters from a Classic dictionary.",
                "Readers", "Shanks")
        {
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The input carries serialized JSON text, not a dictionary object, so SolveInstance
            // parses it itself.
            pManager.AddTextParameter("Classic", "Classic", "Classic parameters JSON dictionary.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Output order matters because SolveInstance addresses outputs by index: Profile 0 through
        /// Comfort 7, Connector 8, Enable 9. Inserting or reordering a parameter here shifts every
        /// SetData index.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Top profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Top height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Top width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Top rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Displacement", "Displacement", "Top displacement.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Top type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Top thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Top comfort.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector",
                "All values as dictionary for direct connection to the Profile Params component.",
                GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enable", "Enable", "Top profile enabled.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // cls stays null when nothing arrives, so the whitespace check below treats an
            // unconnected input like an empty one.
            string cls = null;
            DA.GetData(0, ref cls);

            // Starting from an empty object lets a blank input run to the end: every key lookup
            // misses and only the connector output is set.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(cls))
            {
                // Malformed JSON reports an error and returns before any output is set, the
                // connector included.
                try { obj = JObject.Parse(cls); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message); return; }
            }

            // Each output is set only when its key exists, so a missing key leaves that output
            // without data rather than a default. Enable is checked second but goes to index 9.
            if (obj["classic_top_profile"] != null) DA.SetData(0, obj.Value<string>("classic_top_profile"));
            if (obj["classic_top_enable"]  != null) DA.SetData(9, obj.Value<bool>("classic_top_enable"));
            if (obj["classic_top_height"]       != null) DA.SetData(1, obj.Value<double>("classic_top_height"));
            if (obj["classic_top_width"]        != null) DA.SetData(2, obj.Value<double>("classic_top_width"));
            if (obj["classic_top_rotation"]     != null) DA.SetData(3, obj.Value<double>("classic_top_rotation"));
            if (obj["classic_top_displacement"] != null) DA.SetData(4, obj.Value<double>("classic_top_displacement"));
            if (obj["classic_top_type"]         != null) DA.SetData(5, obj.Value<string>("classic_top_type"));
            if (obj["classic_top_thickness"]    != null) DA.SetData(6, obj.Value<double>("classic_top_thickness"));
            if (obj["classic_top_comfort"]      != null) DA.SetData(7, obj.Value<double>("classic_top_comfort"));

            // After a successful parse the connector is always set, even when it ends up empty.
            DA.SetData(8, BuildConnector(obj, this));
        }

        /// <summary>
        /// Passes both the profile name and the optional classic_top_profile_asset field to the
        /// resolver, limited to ring profiles. Either argument is null when its key is absent.
        /// </summary>
        private static Asset ResolveClassicProfile(JObject obj) => AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, obj.Value<string>("classic_top_profile"), obj.Value<string>("classic_top_profile_asset"), AssetRecord.RingProfiles);

        /// <summary>
        /// Only keys present in obj are copied, and asset is added only when resolution yields a
        /// non-null Asset. Example: {"classic_top_height": 2.5} gives {height: 2.5}, plus asset if
        /// the resolver returns one.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            if (obj["classic_top_enable"] != null) dict["enable"] = obj.Value<bool>("classic_top_enable");
            Asset assetClassicTop = ResolveClassicProfile(obj);
            if (assetClassicTop != null) dict["asset"] = assetClassicTop;
            if (obj["classic_top_height"] != null) dict["height"] = obj.Value<double>("classic_top_height");
            if (obj["classic_top_width"] != null) dict["width"] = obj.Value<double>("classic_top_width");
            if (obj["classic_top_rotation"] != null) dict["rotation"] = obj.Value<double>("classic_top_rotation");
            if (obj["classic_top_displacement"] != null) dict["displacement"] = obj.Value<double>("classic_top_displacement");
            if (obj["classic_top_type"] != null) dict["type"] = obj.Value<string>("classic_top_type");
            if (obj["classic_top_thickness"] != null) dict["thickness"] = obj.Value<double>("classic_top_thickness");
            if (obj["classic_top_comfort"] != null) dict["comfort"] = obj.Value<double>("classic_top_comfort");
            return dict;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar while still letting existing
        /// definitions load it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Deserialization goes through ReaderIO.Read, which receives base.Read as a delegate.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ReaderIO.Read(this, reader, base.Read);

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.CLASSIC_PROFILE;

        /// <summary>
        /// Grasshopper matches saved components by this GUID, so changing it breaks loading of
        /// existing definitions.
        /// </summary>
        public override Guid ComponentGuid => new Guid("d4e5f6a7-8b9c-0d1e-2f3a-4b5c6d7e8f90");
    }

}
