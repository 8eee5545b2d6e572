/*
 * Splits a peghead dictionary back into separate outputs and into a Connector dictionary for
 * PegheadParametersComponent. The input must hold a Dictionary<string, object>, which is turned
 * into a JObject; the outputs read its snake_case keys with the peghead_ prefix. Outputs 0 to 8
 * are set only for keys that are present, while the Connector is set on every solve.
 * BuildConnector maps the same keys, plus eight more that have no outputs of their own, onto the
 * camelCase keys that PegheadParametersComponent writes, and resolves the profile to an Asset
 * along the way.
 */
using ArtisanGrasshopper.Properties;
using ArtisanGrasshopper.Components.Assets;
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace ArtisanGrasshopper.Components.Gemsets.Peghead
{
    /// <summary>
    /// Reverse of PegheadParametersComponent. Takes a peghead dictionary
    /// and breaks it back into the standard peghead values — and a Connector
    /// output that feeds them straight back into a PegheadParametersComponent.
    ///
    /// Only the keys present in the dict are emitted. Absent key → the output
    /// is left without data.
    /// </summary>
    public class PegheadReaderComponent : GH_Component
    {
        public PegheadReaderComponent()
            : base(
                  "Peghead Reader",
                  "PegheadReader",
                  "Reads a Peghead dictionary and outputs its standard values.",
                  "Readers", "Gemsets")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // A generic item; SolveInstance uses it only when the wrapped value is a
            // Dictionary<string, object>.
            pManager.AddGenericParameter("Peghead Dictionary", "PegheadDict", "Dictionary with peghead parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // SolveInstance sets outputs 0 to 8 by number in this order; Connector is index 9.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable peghead.", GH_ParamAccess.item);
            pManager.AddTextParameter("Profile", "Profile", "Peghead profile.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Number of Prongs", "Number of Prongs", "Number of prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Peghead height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Peghead width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "Thickness", "Peghead thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Width", "Girdle Width", "Girdle width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle Height", "Over Girdle Height", "Height over girdle.", GH_ParamAccess.item);
            // Carries the camelCase dictionary from BuildConnector, not the peghead_ keys read
            // here.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // Starts empty, so a missing or wrong input still runs through to the Connector, just
            // with no keys to read.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                if (wrapper.Value is Dictionary<string, object> dict)
                {
                    // JObject.FromObject turns the dictionary values into JSON tokens, so each
                    // Value<T> below converts from a token; an int 4 under peghead_height, for
                    // example, comes back as 4.0.
                    obj = JObject.FromObject(dict);
                }
                else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No peghead dictionary provided.");
            }

            // The indexer gives null for a missing key; that null test decides whether an output
            // gets data.
            if (obj["peghead_enable"] != null)
                DA.SetData(0, obj.Value<bool>("peghead_enable"));
            // The profile goes out as the raw stored text; only the Connector resolves it to an
            // asset.
            if (obj["peghead_profile"] != null)
                DA.SetData(1, obj.Value<string>("peghead_profile"));
            if (obj["peghead_number_of_prongs"] != null)
                DA.SetData(2, obj.Value<int>("peghead_number_of_prongs"));
            if (obj["peghead_height"] != null)
                DA.SetData(3, obj.Value<double>("peghead_height"));
            if (obj["peghead_width"] != null)
                DA.SetData(4, obj.Value<double>("peghead_width"));
            if (obj["peghead_thickness"] != null)
                DA.SetData(5, obj.Value<double>("peghead_thickness"));
            if (obj["peghead_gem_inside"] != null)
                DA.SetData(6, obj.Value<double>("peghead_gem_inside"));
            if (obj["peghead_girdle_width"] != null)
                DA.SetData(7, obj.Value<double>("peghead_girdle_width"));
            if (obj["peghead_over_girdle_height"] != null)
                DA.SetData(8, obj.Value<double>("peghead_over_girdle_height"));
            // Set on every solve from the same obj, even when obj is empty.
            DA.SetData(9, BuildConnector(obj, this));
        }

        /// <summary>
        /// Same lookup as in PegheadParametersComponent, but here it is also given the inline asset
        /// text.
        /// </summary>
        private static Asset ResolvePegheadProfile(string name, string inline = null) =>
            AssetResolver.Resolve(
                TypeOfAssetBackend.PEGHEAD_PROFILE,
                name,
                inline,
                AssetRecord.PegheadProfiles);

        /// <summary>
        /// Each key present in obj becomes the matching camelCase entry, and absent keys add
        /// nothing. The result is returned as a plain dictionary, not wrapped in
        /// GH_ParamsDictionary.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();
            if (obj["peghead_enable"] != null)
                connector["enable"] = obj.Value<bool>("peghead_enable");
            // Value<string> yields null for a missing key, so resolution runs on every call with
            // whatever name and inline text exist; asset is added only when the resolver returns
            // an Asset.
            var profileAsset = ResolvePegheadProfile(
                obj.Value<string>("peghead_profile"),
                obj.Value<string>("peghead_profile_asset"));
            if (profileAsset != null)
                connector["asset"] = profileAsset;
            if (obj["peghead_number_of_prongs"] != null)
                connector["numberOfProngs"] = obj.Value<int>("peghead_number_of_prongs");
            if (obj["peghead_height"] != null)
                connector["height"] = obj.Value<double>("peghead_height");
            if (obj["peghead_width"] != null)
                connector["width"] = obj.Value<double>("peghead_width");
            if (obj["peghead_thickness"] != null)
                connector["thickness"] = obj.Value<double>("peghead_thickness");
            if (obj["peghead_gem_inside"] != null)
                connector["gemInside"] = obj.Value<double>("peghead_gem_inside");
            if (obj["peghead_girdle_width"] != null)
                connector["girdleWidth"] = obj.Value<double>("peghead_girdle_width");
            if (obj["peghead_over_girdle_height"] != null)
                connector["overGirdleHeight"] = obj.Value<double>("peghead_over_girdle_height");
            // This and the seven keys after it have no outputs of their own and reach only the
            // Connector.
            if (obj["peghead_thickness_bottom"] != null)
                connector["thicknessBottom"] = obj.Value<double>("peghead_thickness_bottom");
            if (obj["peghead_prong_rotation"] != null)
                connector["prongRotation"] = obj.Value<double>("peghead_prong_rotation");
            if (obj["peghead_seat"] != null)
                connector["seat"] = obj.Value<bool>("peghead_seat");
            if (obj["peghead_seat_angle"] != null)
                connector["seatAngle"] = obj.Value<double>("peghead_seat_angle");
            if (obj["peghead_gallery_rail"] != null)
                connector["galleryRail"] = obj.Value<bool>("peghead_gallery_rail");
            if (obj["peghead_gallery_position"] != null)
                connector["galleryPosition"] = obj.Value<double>("peghead_gallery_position");
            if (obj["peghead_gallery_height"] != null)
                connector["galleryHeight"] = obj.Value<double>("peghead_gallery_height");
            if (obj["peghead_gallery_width"] != null)
                connector["galleryWidth"] = obj.Value<double>("peghead_gallery_width");
            return connector;
        }

        /// <summary>
        /// Hidden exposure keeps the component off the toolbar tabs.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override Bitmap Icon => Resources.PEGHEAD_PROFILE;
        public override Guid ComponentGuid => new("de225000-64f0-4107-8ab7-f5bddd7a3331");
    }
}
