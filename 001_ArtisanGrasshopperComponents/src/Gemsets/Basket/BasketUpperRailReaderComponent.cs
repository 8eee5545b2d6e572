/*
 * Splits the basket_upper_rail_* values of a flat basket dictionary into separate outputs,
 * rebuilds them as a connector dictionary with bare keys, and passes on the upper rail's gems.
 * SolveInstance converts the input dictionary to a JObject, then sets each value output only when
 * its key is present, so an absent value leaves that output empty. BuildConnector does the key
 * translation and hands the profile to ResolveRailProfileInto, which turns ROUND into mode Default
 * and SQUARE into mode Custom with the asset found by ResolveClosedProfile. Messages from that
 * step go to the host component passed in.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Shanks.Cathedral;
using ArtisanGrasshopper.Objects;
using ShapesKernel.Models;
using System;

namespace ArtisanGrasshopper.Components.Gemsets.Basket
{
    /// <summary>
    /// Reads the basket_upper_rail_* values of a basket dictionary into separate outputs, a connector
    /// dictionary and the gems of the upper rail.
    /// </summary>
    public class BasketUpperRailReaderComponent : GH_Component
    {
        public BasketUpperRailReaderComponent()
            : base(
                name: "Basket Upper Rail Reader",
                nickname: "BasketUpperRailReader",
                description: "Reads a Basket upper rail dictionary and outputs its standard values.",
                category: "Readers",
                subCategory: "Gemsets"
            ) { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter(
                "Basket Dictionary",
                "BasketDict",
                "Dictionary with basket parameters.",
                GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "Enabled", "Enable upper rail.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Rail section profile: ROUND or SQUARE.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of the upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "Height Under Girdle", "Height under girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter %", "Diameter %", "Diameter percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation angle.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Chamfer enabled.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer offset.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            // The gems of the upper rail, as a gems dictionary, the shape the Upper Rail Gems input
            // of the Basket takes.
            pManager.AddGenericParameter("Gems", "Gems", "The gems of the upper rail as a gems dictionary, for the Upper Rail Gems input of the Basket component. Disabled when the record has none.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // Starting from an empty JObject means that after an input error the lookups below
            // find no keys, yet the connector and gems outputs are still set, from an empty
            // record.
            JObject basket = new JObject();

            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                // Only a wrapped Dictionary<string, object> is read; any other wrapped type raises
                // an error and the record stays empty.
                if (wrapper.Value is System.Collections.Generic.Dictionary<string, object> dict)
                {
                    // JObject.FromObject turns the dictionary into JSON tokens; Value<T> below
                    // then converts each token to the output's type.
                    basket = JObject.FromObject(dict);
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

            // The key check matters because Value<bool> on a missing key yields false, which would
            // send false instead of leaving Enabled empty; the same holds for the zero a missing
            // number would give.
            if (basket["basket_upper_rail_enable"] != null) DA.SetData(0, basket.Value<bool>("basket_upper_rail_enable"));
            // Profile is passed on as the stored text, not resolved; only the connector turns it
            // into a mode and an asset.
            if (basket["basket_upper_rail_profile"] != null) DA.SetData(1, basket.Value<string>("basket_upper_rail_profile"));
            if (basket["basket_upper_rail_height"] != null) DA.SetData(2, basket.Value<double>("basket_upper_rail_height"));
            if (basket["basket_upper_rail_width"] != null) DA.SetData(3, basket.Value<double>("basket_upper_rail_width"));
            if (basket["basket_upper_rail_height_under_girdle"] != null) DA.SetData(4, basket.Value<double>("basket_upper_rail_height_under_girdle"));
            if (basket["basket_upper_rail_diameter_percentage"] != null) DA.SetData(5, basket.Value<double>("basket_upper_rail_diameter_percentage"));
            if (basket["basket_upper_rail_rotation"] != null) DA.SetData(6, basket.Value<double>("basket_upper_rail_rotation"));
            if (basket["basket_upper_rail_chamfer"] != null) DA.SetData(7, basket.Value<bool>("basket_upper_rail_chamfer"));
            if (basket["basket_upper_rail_chamfer_offset"] != null) DA.SetData(8, basket.Value<double>("basket_upper_rail_chamfer_offset"));
            // The connector is always set, even when the record is empty or the input failed, in
            // which case it is an empty dictionary.
            DA.SetData(9, BuildConnector(basket, this));
            // Output 10 is written only when the component has more than ten outputs; the record
            // and the upper rail's gem key prefix are handed to the Cathedral gems reader's
            // builder.
            if (Params.Output.Count > 10)
                DA.SetData(10, CathedralGemsReaderComponent.BuildBridgeConnector(basket, "basket_upper_rail_gems_"));
        }

        /// <summary>
        /// Same translation as the Upper Rail Parameters component, writing into the given
        /// connector and reporting on the given host, so a caller's messages land on its own
        /// component.
        /// </summary>
        private static void ResolveRailProfileInto(GH_Component host, System.Collections.Generic.Dictionary<string, object> connector, string profileName)
        {
            // A missing or blank profile returns early, adding no mode key and no message.
            if (string.IsNullOrWhiteSpace(profileName)) return;
            var normalized = profileName.Trim().ToUpperInvariant().Replace(" ", "_").Replace("-", "_");
            switch (normalized)
            {
                case "ROUND":
                    connector["mode"] = "Default";
                    break;
                case "SQUARE":
                    // A missing id 232 asset raises an error on the host and writes neither mode
                    // nor profile, leaving the rest of the connector intact.
                    var squareAsset = ResolveClosedProfile(232);
                    if (squareAsset == null)
                    {
                        host.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SQUARE profile asset (id 232) not found.");
                        break;
                    }
                    connector["mode"] = "Custom";
                    connector["profile"] = squareAsset;
                    break;
                default:
                    host.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unknown rail profile: {profileName}. Use ROUND or SQUARE.");
                    break;
            }
        }

        /// <summary>
        /// Linear search of the local assets by Id, first match wins; null when the service returns
        /// no list or nothing matches.
        /// </summary>
        private static Asset ResolveClosedProfile(int id)
        {
            var all = Components.Assets.AssetsLocalService.GetAssets();
            if (all is null) return null;
            foreach (var a in all)
                if (a.Id == id) return a;
            return null;
        }

        /// <summary>
        /// The flat basket dictionary of the record as one connector dictionary: the basket_upper_rail_* keys
        /// translated to the bare keys (enable, height, width, heightUnderGirdle, diameterPercentage, rotation,
        /// chamfer, chamferOffset), and the profile resolved to a mode and, for SQUARE, its asset.
        /// </summary>
        internal static System.Collections.Generic.Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Only keys present in the record are copied, under the bare names the Basket's upper
            // rail input takes; for example basket_upper_rail_height_under_girdle becomes
            // heightUnderGirdle.
            var d = new System.Collections.Generic.Dictionary<string, object>();
            if (obj["basket_upper_rail_enable"] != null) d["enable"] = obj.Value<bool>("basket_upper_rail_enable");
            if (obj["basket_upper_rail_height"] != null) d["height"] = obj.Value<double>("basket_upper_rail_height");
            if (obj["basket_upper_rail_width"] != null) d["width"] = obj.Value<double>("basket_upper_rail_width");
            if (obj["basket_upper_rail_height_under_girdle"] != null) d["heightUnderGirdle"] = obj.Value<double>("basket_upper_rail_height_under_girdle");
            if (obj["basket_upper_rail_diameter_percentage"] != null) d["diameterPercentage"] = obj.Value<double>("basket_upper_rail_diameter_percentage");
            if (obj["basket_upper_rail_rotation"] != null) d["rotation"] = obj.Value<double>("basket_upper_rail_rotation");
            if (obj["basket_upper_rail_chamfer"] != null) d["chamfer"] = obj.Value<bool>("basket_upper_rail_chamfer");
            if (obj["basket_upper_rail_chamfer_offset"] != null) d["chamferOffset"] = obj.Value<double>("basket_upper_rail_chamfer_offset");

            // The profile goes last and may add mode and profile. A missing profile key makes
            // Value<string> return null, which ResolveRailProfileInto skips.
            ResolveRailProfileInto(host, d, obj.Value<string>("basket_upper_rail_profile"));
            return d;
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.BASKET_UP_RAIL;

        public override Guid ComponentGuid => new Guid("c30217ae-2b19-4cbe-a44a-94a0d102a293");

        public override bool Read(GH_IO.Serialization.GH_IReader reader) => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);
    }
}
