/*
 * Reads the lower-shank fields of an Eternity JSON object. Each value found goes to its own output
 * and, under the shorter key the Shank Params input expects, into a connector dictionary. Each key
 * is handled on its own: a missing key leaves its output empty and adds no connector entry. The
 * profile name goes to the Profile output as text, but the connector only gets the matching
 * ring-profile asset from the local asset store. BuildConnector performs the same mapping without
 * touching outputs, for callers that hold a parsed JObject.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using ArtisanGrasshopper.Objects;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Assets;
using ShapesKernel.Models;
using ShapesKernel.Objects;

namespace ArtisanGrasshopper.Components.Shanks.Eternity
{
    public class EternityShankLowerReaderComponent : GH_Component
    {
        public EternityShankLowerReaderComponent()
            : base("Eternity Shank Lower Reader", "Eternity Shank Lower Reader",
                  "Reads eternity lower shank parameters from an Eternity JSON dictionary.",
                  "Readers", "Shanks")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Eternity", "Eternity", "Eternity parameters JSON dictionary.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Outputs are set by name in SolveInstance, except the profile type index. It shares
            // the name "Type" with the shank-type output, so it is set by position 4, and
            // reordering these outputs would misroute it.
            pManager.AddGenericParameter("Profile", "Profile", "Profile asset.", GH_ParamAccess.item);
            pManager.AddTextParameter("Type", "Type", "Shank type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Shank width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Shank height.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Type", "Type", "Profile type index.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Profile thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Comfort", "Comfort", "Comfort rounding.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Orientation", "Orientation", "Profile orientation index.", GH_ParamAccess.item);
            // Single ready-to-use output for the Eternity Shank Params component's "Lower Shank Params" input.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Shank Params component.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ending Cap", "Ending Cap", "Cap at the end of the band, mm.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            string eternityJson = null;
            // An unwired input leaves eternityJson null and falls through to the empty object
            // below.
            DA.GetData(0, ref eternityJson);

            // Starting from an empty JObject means blank input produces an empty connector instead
            // of an error.
            JObject obj = new JObject();
            if (!string.IsNullOrWhiteSpace(eternityJson))
            {
                // A parse failure reports an error and returns before any output, including the
                // connector, is set.
                try { obj = JObject.Parse(eternityJson); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to parse JSON: " + ex.Message); return; }
            }

            var connector = new Dictionary<string, object>();

            // The indexer returns null only when the key is missing, so a missing key skips both
            // the output and the connector entry.
            if (obj["shank_lower_profile"] != null)
            {
                string profileName = obj.Value<string>("shank_lower_profile");
                DA.SetData("Profile", profileName);
                // The ring-profile assets are looked up again on every solve. When no asset
                // matches the name, the Profile output still carries the name but the connector
                // gets no "profile" entry.
                var assets = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
                var asset = ParamsDictionaryReaderComponent.AssetByName(assets, profileName);
                if (asset != null) connector["profile"] = asset;
            }
            if (obj["shank_lower_type"] != null)
            {
                string type = obj.Value<string>("shank_lower_type");
                DA.SetData("Type", type);
                connector["type"] = type;
            }
            if (obj["shank_lower_width"] != null)
            {
                double width = obj.Value<double>("shank_lower_width");
                DA.SetData("Width", width);
                connector["width"] = width;
            }
            if (obj["shank_lower_height"] != null)
            {
                double height = obj.Value<double>("shank_lower_height");
                DA.SetData("Height", height);
                connector["height"] = height;
            }
            if (obj["shank_lower_profile_type"] != null)
            {
                int profileType = obj.Value<int>("shank_lower_profile_type");
                // Set by position because the name "Type" also belongs to the shank-type output.
                DA.SetData(4, profileType);
                connector["profileType"] = profileType;
            }
            if (obj["shank_lower_thickness"] != null)
            {
                double thickness = obj.Value<double>("shank_lower_thickness");
                DA.SetData("Thickness", thickness);
                // Connector keys are renamed for the Shank Params input: thickness becomes
                // profileThickness, comfort becomes heightComfort and orientation becomes
                // profileOrientation, while width and height keep their names.
                connector["profileThickness"] = thickness;
            }
            if (obj["shank_lower_comfort"] != null)
            {
                double comfort = obj.Value<double>("shank_lower_comfort");
                DA.SetData("Comfort", comfort);
                connector["heightComfort"] = comfort;
            }
            if (obj["shank_lower_orientation"] != null)
            {
                int orientation = obj.Value<int>("shank_lower_orientation");
                DA.SetData("Orientation", orientation);
                connector["profileOrientation"] = orientation;
            }
            // The ending cap key has no "lower" infix, unlike the other lower-shank keys.
            if (obj["shank_ending_cap"] != null)
            {
                double endingCap = obj.Value<double>("shank_ending_cap");
                DA.SetData("Ending Cap", endingCap);
                connector["endingCap"] = endingCap;
            }

            // After a successful parse the connector is always sent, even when empty, wrapped in
            // GH_ObjectWrapper.
            DA.SetData("Connector", new GH_ObjectWrapper(connector));
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) =>
            ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, r => base.Read(r));

        /// <summary>
        /// Converts an Eternity JSON object into the typed connector dictionary,
        /// skipping every key that is missing.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // The key names and renames here must be kept in step with SolveInstance above, since
            // both build the same connector.
            var connector = new Dictionary<string, object>();
            if (obj["shank_lower_profile"] != null)
            {
                string profileName = obj.Value<string>("shank_lower_profile");
                var assets = AssetsLocalService.GetAssetByType(TypeOfAssetBackend.RING_PROFILE);
                var asset = ParamsDictionaryReaderComponent.AssetByName(assets, profileName);
                // An unmatched profile name leaves no trace here, because this method has no
                // Profile output to carry the raw name.
                if (asset != null) connector["profile"] = asset;
            }
            if (obj["shank_lower_type"] != null)
            {
                string type = obj.Value<string>("shank_lower_type");
                connector["type"] = type;
            }
            if (obj["shank_lower_width"] != null)
            {
                double width = obj.Value<double>("shank_lower_width");
                connector["width"] = width;
            }
            if (obj["shank_lower_height"] != null)
            {
                double height = obj.Value<double>("shank_lower_height");
                connector["height"] = height;
            }
            if (obj["shank_lower_profile_type"] != null)
            {
                int profileType = obj.Value<int>("shank_lower_profile_type");
                connector["profileType"] = profileType;
            }
            if (obj["shank_lower_thickness"] != null)
            {
                double thickness = obj.Value<double>("shank_lower_thickness");
                connector["profileThickness"] = thickness;
            }
            if (obj["shank_lower_comfort"] != null)
            {
                double comfort = obj.Value<double>("shank_lower_comfort");
                connector["heightComfort"] = comfort;
            }
            if (obj["shank_lower_orientation"] != null)
            {
                int orientation = obj.Value<int>("shank_lower_orientation");
                connector["profileOrientation"] = orientation;
            }
            if (obj["shank_ending_cap"] != null)
            {
                double endingCap = obj.Value<double>("shank_ending_cap");
                connector["endingCap"] = endingCap;
            }
            // JSON with none of the keys returns an empty dictionary, not null.
            return connector;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar; it can still be found by search or
        /// opened from existing definitions.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.SHANK_ETERNITY;
        /// <summary>
        /// The GUID must stay distinct from the upper reader's, which differs only in its last
        /// digit.
        /// </summary>
        public override Guid ComponentGuid => new Guid("D7A1E6B0-1F2C-4A1A-8B41-7C5D0E2A1105");
    }
}
