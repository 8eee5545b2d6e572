/*
 * Unpacks a bezel dictionary with snake_case bezel_ keys into separate outputs and rebuilds it as
 * a connector dictionary using the camelCase keys the Bezel - Parameters component writes.
 * SolveInstance converts the input dictionary to a JObject and sets each output whose key is
 * present. It then calls BuildConnector, which maps the same keys and resolves the profile name
 * into a catalog asset. Output indexes follow registration order, so Connector sits at 9 and the
 * three lower-cut values at 10 to 12.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Gemsets.Bezel
{
    public class BezelParamsReaderComponent : GH_Component
    {
        public BezelParamsReaderComponent()
            : base("Bezel Params Reader", "BezelParamsReader", "Reads a Bezel dictionary and outputs its standard values.", "Readers", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Bezel Dictionary", "BezelDict", "Dictionary with bezel parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Profile", "Profile", "Bezel profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Bezel height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Bezel width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Height", "Girdle Height", "Girdle height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Width", "Girdle Width", "Girdle width.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Support", "Support", "Support type.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Support Width", "Support Width", "Support width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Support Thickness", "Support Thickness", "Support thickness.", GH_ParamAccess.item);
            // Registered tenth, so it takes index 9; inserting outputs before it would shift the
            // indexes SolveInstance writes to.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            // Lower-cut (rondiste) shape: bottom width, wall angle, seat width.
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Width of the flat base of the wall.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Wall Angle", "Wall Angle", "Angle of the inner wall from the vertical, degrees.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Seat Width", "Seat Width", "Width of the gem seat.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;
            // Starts empty so that, when the input is missing or not a dictionary, every key
            // lookup below finds nothing and only the connector is set.
            JObject obj = new JObject();

            GH_ObjectWrapper dictWrapper = null;
            if (DA.GetData(0, ref dictWrapper) && dictWrapper?.Value != null)
            {
                // Only Dictionary<string, object> is accepted; any other wrapped value, including
                // other dictionary types, gives a warning and keeps the empty object.
                if (dictWrapper.Value is Dictionary<string, object> dict)
                {
                    // FromObject turns the entries into JSON tokens so Value<T> below can convert
                    // each one, e.g. an integer 2 stored under bezel_height comes out as 2.0.
                    obj = JObject.FromObject(dict);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No bezel dictionary provided.");
            }

            // Each output is set only when its key is present; an absent key leaves that output
            // without data instead of a zero.
            if (obj["bezel_profile"] != null) DA.SetData(0, obj.Value<string>("bezel_profile"));
            if (obj["bezel_height"] != null) DA.SetData(1, obj.Value<double>("bezel_height"));
            if (obj["bezel_width"] != null) DA.SetData(2, obj.Value<double>("bezel_width"));
            if (obj["bezel_gem_inside"] != null) DA.SetData(3, obj.Value<double>("bezel_gem_inside"));
            if (obj["bezel_girdle_height"] != null) DA.SetData(4, obj.Value<double>("bezel_girdle_height"));
            if (obj["bezel_girdle_width"] != null) DA.SetData(5, obj.Value<double>("bezel_girdle_width"));
            if (obj["bezel_support"] != null) DA.SetData(6, obj.Value<int>("bezel_support"));
            if (obj["bezel_support_width"] != null) DA.SetData(7, obj.Value<double>("bezel_support_width"));
            if (obj["bezel_support_thickness"] != null) DA.SetData(8, obj.Value<double>("bezel_support_thickness"));
            // Indexes jump from 8 to 10 because index 9 is the Connector output.
            if (obj["bezel_bottom_width"] != null) DA.SetData(10, obj.Value<double>("bezel_bottom_width"));
            if (obj["bezel_wall_angle"] != null) DA.SetData(11, obj.Value<double>("bezel_wall_angle"));
            if (obj["bezel_seat_width"] != null) DA.SetData(12, obj.Value<double>("bezel_seat_width"));

            // Runs even when the input was missing, so Connector receives a dictionary on every
            // solve that passes the license check; it then holds only an asset if the resolver
            // returns one for a null name.
            var connector = BuildConnector(obj, this);
            DA.SetData(9, connector);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
            => ArtisanGrasshopper.Components.Readers.Primary.ReaderIO.Read(this, reader, base.Read);

        /// <summary>
        /// Same catalog resolution as the Bezel - Parameters component: matches the bezel_profile name
        /// against the catalog.
        /// </summary>
        private static ShapesKernel.Models.Asset ResolveBezelProfile(string name, string inline = null)
            => ArtisanGrasshopper.Components.Assets.AssetResolver.Resolve(
                ArtisanGrasshopper.Components.Assets.TypeOfAssetBackend.BEZEL_PROFILE, name, inline,
                ShapesKernel.Serializers.Backend.AssetRecord.BezelProfiles);

        // Builds the Bezel connector from the parsed JSON and resolves the kernel asset.
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();

            // bezel_profile supplies the catalog name and bezel_profile_asset goes in as the
            // inline argument; either is null when its key is absent, and a null result just
            // leaves asset out.
            var resolved = ResolveBezelProfile(obj.Value<string>("bezel_profile"), obj.Value<string>("bezel_profile_asset"));
            if (resolved != null) connector["asset"] = resolved;

            // Each bezel_ key maps to the key the Bezel - Parameters component writes, e.g.
            // bezel_gem_inside to gemInside, so both dictionaries share one key set.
            if (obj["bezel_height"] != null) connector["height"] = obj.Value<double>("bezel_height");
            if (obj["bezel_width"] != null) connector["width"] = obj.Value<double>("bezel_width");
            if (obj["bezel_gem_inside"] != null) connector["gemInside"] = obj.Value<double>("bezel_gem_inside");
            if (obj["bezel_girdle_height"] != null) connector["girdleHeight"] = obj.Value<double>("bezel_girdle_height");
            if (obj["bezel_girdle_width"] != null) connector["girdleWidth"] = obj.Value<double>("bezel_girdle_width");
            if (obj["bezel_support"] != null) connector["support"] = obj.Value<int>("bezel_support");
            if (obj["bezel_support_width"] != null) connector["supportWidth"] = obj.Value<double>("bezel_support_width");
            if (obj["bezel_support_thickness"] != null) connector["supportThickness"] = obj.Value<double>("bezel_support_thickness");
            if (obj["bezel_bottom_width"] != null) connector["bottomWidth"] = obj.Value<double>("bezel_bottom_width");
            if (obj["bezel_wall_angle"] != null) connector["wallAngle"] = obj.Value<double>("bezel_wall_angle");
            if (obj["bezel_seat_width"] != null) connector["seatWidth"] = obj.Value<double>("bezel_seat_width");

            return connector;
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.BEZEL_PARAMETERS;
        /// <summary>
        /// The GUID identifies the component in saved definitions, so changing it stops existing
        /// files from finding this component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-e5f6-4a7b-8c9d-0e1f2a3b4b5e");
    }
}
