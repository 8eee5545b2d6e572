/*
 * Grasshopper component that takes a basket parameter dictionary, converts it to a JObject, and
 * copies each "basket_base_rail_*" value to its own output. The same JObject goes to
 * BuildConnector, which renames the keys to the camelCase names of a standard connector.
 * BuildConnector also turns the profile name into a "mode" entry, and for SQUARE into a catalogue
 * asset found by ResolveClosedProfile. A gems dictionary is built from the
 * "basket_base_rail_gems_" keys. Read captures the current output names before loading and passes
 * them to ReaderIO.RestoreOutputsByName afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Shanks.Cathedral;

namespace ArtisanGrasshopper.Components.Gemsets.Basket
{
    public class BasketBaseRailReaderComponent : GH_Component
    {
        /// <summary>
        /// Registers the component under category "Readers", subcategory "Gemsets".
        /// </summary>
        public BasketBaseRailReaderComponent()
          : base("Basket Base Rail Reader", "BasketBaseRailReader",
                "Reads a Basket base rail dictionary and outputs its standard values.",
                "Readers", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Basket Dictionary", "BasketDict", "Dictionary with basket parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output order is the index contract used by DA.SetData in SolveInstance: Enabled is
            // 0, then through to Connector at 12 and Gems at 13. Reordering these lines means
            // changing those indices too.
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable base rail.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Rail section profile: ROUND or SQUARE.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of the base rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the base rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter %", "Diameter %", "Diameter percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation angle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move in Z", "Move in Z", "Vertical offset.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flush Fit", "Flush Fit", "Flush fit: no base rail, the prongs meet under the gem so the head sits flat on the shank.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Flush Fit Offset", "Flush Fit Offset", "Flush fit: radius (mm) the prong bottoms stop at around the gem centre; 0 = they meet at the centre.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Flush Fit Angle", "Flush Fit Angle", "Flush fit, bent prongs: angle from vertical (degrees, 0-75) the prongs meet the base at.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Flush Fit Bend", "Flush Fit Bend", "Flush fit, bent prongs: share of the drop (percent, 0-90) the prong goes straight down before turning in.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Flush Fit Round Foot", "Flush Fit Round Foot", "Flush fit: domed feet (half a foot, like the tips); off = flat feet.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Gems", "Gems", "The gems of the base rail as a gems dictionary, for the Base Rail Gems input of the Basket component. Disabled when the record has none.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails the method returns before setting any output, so
            // downstream components receive nothing.
            if (!ArtisanLicense.Require(this)) return;
            // Starts empty so that on missing or non-dictionary input every key check below fails.
            // Outputs 0–11 then stay unset and Connector is an empty dictionary.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                if (wrapper.Value is Dictionary<string, object> dict)
                {
                    // Serialising the dictionary into a JObject lets the same key lookups and
                    // Value<T> conversions serve both the outputs and BuildConnector. A value that
                    // cannot be converted to the requested type makes Value<T> throw.
                    obj = JObject.FromObject(dict);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a dictionary.");
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No basket dictionary provided.");
            }

            // Each output is written only when its key exists, so an absent key leaves that output
            // empty rather than giving it a default of false or 0.
            if (obj["basket_base_rail_enable"] != null) DA.SetData(0, obj.Value<bool>("basket_base_rail_enable"));
            if (obj["basket_base_rail_profile"] != null) DA.SetData(1, obj.Value<string>("basket_base_rail_profile"));
            if (obj["basket_base_rail_height"] != null) DA.SetData(2, obj.Value<double>("basket_base_rail_height"));
            if (obj["basket_base_rail_width"] != null) DA.SetData(3, obj.Value<double>("basket_base_rail_width"));
            if (obj["basket_base_rail_diameter_percentage"] != null) DA.SetData(4, obj.Value<double>("basket_base_rail_diameter_percentage"));
            if (obj["basket_base_rail_rotation"] != null) DA.SetData(5, obj.Value<double>("basket_base_rail_rotation"));
            if (obj["basket_base_rail_move_in_z"] != null) DA.SetData(6, obj.Value<double>("basket_base_rail_move_in_z"));
            if (obj["basket_base_rail_flush_fit"] != null) DA.SetData(7, obj.Value<bool>("basket_base_rail_flush_fit"));
            if (obj["basket_base_rail_flush_fit_offset"] != null) DA.SetData(8, obj.Value<double>("basket_base_rail_flush_fit_offset"));
            if (obj["basket_base_rail_flush_fit_angle"] != null) DA.SetData(9, obj.Value<double>("basket_base_rail_flush_fit_angle"));
            if (obj["basket_base_rail_flush_fit_bend"] != null) DA.SetData(10, obj.Value<double>("basket_base_rail_flush_fit_bend"));
            if (obj["basket_base_rail_flush_fit_round_foot"] != null) DA.SetData(11, obj.Value<bool>("basket_base_rail_flush_fit_round_foot"));
            // Always set, even when empty, so a connected Params component always gets a
            // dictionary.
            DA.SetData(12, BuildConnector(obj, this));
            // Written only when a 14th output exists, so an instance with 13 outputs never
            // receives an out-of-range index. The prefix selects the gem keys inside the same
            // record.
            if (Params.Output.Count > 13)
                DA.SetData(13, CathedralGemsReaderComponent.BuildBridgeConnector(obj, "basket_base_rail_gems_"));
        }

        // Turns the rail-profile name (ROUND/SQUARE) into the connector's "mode" entry and,
        // for SQUARE, the catalogue profile asset with id 232.
        private static void ResolveRailProfileInto(GH_Component host, Dictionary<string, object> connector, string profileName)
        {
            // A null or blank name adds no "mode" key and no message. BuildConnector passes null
            // when the record has no profile key.
            if (string.IsNullOrWhiteSpace(profileName)) return;
            // Normalises case, surrounding whitespace and separators. For example, " square "
            // becomes "SQUARE" and matches, but "round-" becomes "ROUND_" and falls to the
            // warning.
            var normalized = profileName.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_");
            ShapesKernel.Models.Asset profileAsset = null;
            switch (normalized)
            {
                case "ROUND":
                    connector["mode"] = "Default";
                    break;
                case "SQUARE":
                    // SQUARE needs the catalogue asset, so the result depends on what
                    // AssetsLocalService currently holds.
                    profileAsset = ResolveClosedProfile(232);
                    // If the asset is missing, the component reports an error and the connector
                    // gets neither "mode" nor "profile", not a partial Custom entry.
                    if (profileAsset == null) { host.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SQUARE profile asset (id 232) not found."); break; }
                    connector["mode"] = "Custom";
                    connector["profile"] = profileAsset;
                    break;
                default:
                    // Any other name only warns, and the connector is returned without a "mode"
                    // key.
                    host.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unknown rail profile: " + profileName + ". Use ROUND or SQUARE.");
                    break;
            }
        }

        // Returns the locally cached asset with the given id, or null.
        private static ShapesKernel.Models.Asset ResolveClosedProfile(int id)
        {
            // Scans the list linearly and returns the first asset whose Id matches. A null list or
            // no match gives null, which the SQUARE branch reports.
            var assets = ArtisanGrasshopper.Components.Assets.AssetsLocalService.GetAssets();
            if (assets == null) return null;
            foreach (var asset in assets)
                if (asset.Id == id) return asset;
            return null;
        }

        // Build the standard-connector dictionary from the "basket_base_rail_*" keys.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();
            // The output dictionary keeps only keys present in the record. The profile string is
            // not copied through; it is replaced by the mode/profile entries set below.
            if (obj["basket_base_rail_enable"] != null) connector["enable"] = obj.Value<bool>("basket_base_rail_enable");
            if (obj["basket_base_rail_height"] != null) connector["height"] = obj.Value<double>("basket_base_rail_height");
            if (obj["basket_base_rail_width"] != null) connector["width"] = obj.Value<double>("basket_base_rail_width");
            if (obj["basket_base_rail_diameter_percentage"] != null) connector["diameterPercentage"] = obj.Value<double>("basket_base_rail_diameter_percentage");
            if (obj["basket_base_rail_rotation"] != null) connector["rotation"] = obj.Value<double>("basket_base_rail_rotation");
            if (obj["basket_base_rail_move_in_z"] != null) connector["moveInZ"] = obj.Value<double>("basket_base_rail_move_in_z");
            if (obj["basket_base_rail_flush_fit"] != null) connector["flushFit"] = obj.Value<bool>("basket_base_rail_flush_fit");
            if (obj["basket_base_rail_flush_fit_offset"] != null) connector["flushFitOffset"] = obj.Value<double>("basket_base_rail_flush_fit_offset");
            if (obj["basket_base_rail_flush_fit_angle"] != null) connector["flushFitAngle"] = obj.Value<double>("basket_base_rail_flush_fit_angle");
            if (obj["basket_base_rail_flush_fit_bend"] != null) connector["flushFitBend"] = obj.Value<double>("basket_base_rail_flush_fit_bend");
            if (obj["basket_base_rail_flush_fit_round_foot"] != null) connector["flushFitRoundFoot"] = obj.Value<bool>("basket_base_rail_flush_fit_round_foot");
            // Value<string> yields null for a missing key, which ResolveRailProfileInto treats as
            // "no profile". Profile problems are reported on the passed host component.
            ResolveRailProfileInto(host, connector, obj.Value<string>("basket_base_rail_profile"));
            return connector;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, but existing instances still load
        /// and run.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.BASKET_BOTTOM_RAIL;

        /// <summary>
        /// Saved definitions identify the component by this GUID, so changing it stops existing
        /// files from finding it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("0388f13d-c5c9-4598-b48c-4ce2f6dd7052");

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Output names are taken before the file is read so that RestoreOutputsByName can
            // match them after base.Read has rebuilt the outputs.
            var savedOutputNames = ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.OutputNames(this);
            // base.Read is passed as a delegate, so ReaderIO decides when the standard
            // deserialisation runs. Its result is returned unchanged after the restore step.
            bool ok = ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
            ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.RestoreOutputsByName(this, savedOutputNames);
            return ok;
        }
    }
}
