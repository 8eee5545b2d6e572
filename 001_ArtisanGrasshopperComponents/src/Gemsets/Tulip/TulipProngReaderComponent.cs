/*
 * Unpacks a tulip prong dictionary into separate typed outputs and a connector dictionary.
 * SolveInstance turns the incoming Dictionary<string, object> into a JObject and sets each output
 * only when its tulip_prong_ key is present. It then calls BuildConnector, which renames the same
 * keys to the camelCase names written by TulipProngParametersComponent. The connector is set on
 * every licensed solve, so an empty or unreadable input still yields an empty dictionary there
 * while every other output stays empty.
 */
using Grasshopper.Kernel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ArtisanGrasshopper.Components.Gemsets.Tulip
{
    /// <summary>
    /// The input keys use the tulip_prong_ form, while the Connector output uses the camelCase
    /// form.
    /// </summary>
    public class TulipProngReaderComponent : GH_Component
    {
        public TulipProngReaderComponent()
            : base("Tulip Prong Reader", "TulipProngReader", "Reads a Tulip prong dictionary and outputs its standard values.", "Readers", "Gemsets") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This is a generic input: only a wrapped Dictionary<string, object> is used, and any
            // other value is ignored.
            pManager.AddGenericParameter("Tulip Dictionary", "TulipDict", "Dictionary with tulip parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Output indices follow registration order: the eighteen values take slots 0 to 17,
            // Connector takes 18, and Pipe Diameter Top, added last, takes 19.
            pManager.AddIntegerParameter("Number", "Number", "Number of petal pairs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Pipe Diameter", "Pipe Diameter", "SubD pipe section diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Depth Bulge", "Depth Bulge", "Bulge width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Vertical scale factor.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial offset from the stone curve.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Inside", "Bulge Inside", "Smooth radial bulge.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Position", "Bulge Position", "Height fraction of the bulge belly.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Spread", "Bulge Spread", "Bulge reach up/down.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Close Bottom", "Bulge Close Bottom", "Bulge close at bottom.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Close Top", "Bulge Close Top", "Bulge close at top.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Vertical offset of the setting.", GH_ParamAccess.item);
            pManager.AddTextParameter("Mode", "Mode", "Prong tip mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Cap", "Tip Cap", "Claw tip extension length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Distance To Center", "Cap Distance To Center", "Claw tip toward centre.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Cap Height", "Cap Height", "Claw tip up/down.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Smoothness", "Tip Smoothness", "Claw blend smoothness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Width", "Tip Width", "Claw tip width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extension for manufacturing.", GH_ParamAccess.item);
            // Because Connector sits at slot 18, any output registered after it shifts to slot 19
            // or later.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Pipe Diameter Top", "Pipe Diameter Top", "SubD pipe section diameter at the tip (top).", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!ArtisanLicense.Require(this)) return;

            // It starts empty so that the key lookups below find nothing when no dictionary
            // arrives.
            JObject obj = new JObject();

            Grasshopper.Kernel.Types.GH_ObjectWrapper w = null;
            // w?.Value guards against a null wrapper, and a value of another type makes the cast
            // give null, so obj stays empty.
            if (DA.GetData(0, ref w)) {
                var dict = w?.Value as Dictionary<string, object>;
                if (dict != null)
                {
                    // JObject.FromObject serialises the dictionary into JSON tokens so each value
                    // can be converted by Value<T>; a token that can't convert to the requested
                    // type makes that call throw.
                    obj = JObject.FromObject(dict);
                }
            }

            // obj[key] is null only when the key is absent, and each present key goes to its own
            // slot. Example: a dictionary holding only tulip_prong_height = 1.2 sets output 3 to
            // 1.2 and leaves the rest empty.
            if (obj["tulip_prong_number"] != null) DA.SetData(0, obj.Value<int>("tulip_prong_number"));
            if (obj["tulip_prong_pipe_diameter"] != null) DA.SetData(1, obj.Value<double>("tulip_prong_pipe_diameter"));
            // Read second here, but it goes to slot 19 because that output was registered last.
            if (obj["tulip_prong_pipe_diameter_top"] != null) DA.SetData(19, obj.Value<double>("tulip_prong_pipe_diameter_top"));
            if (obj["tulip_prong_depth_bulge"] != null) DA.SetData(2, obj.Value<double>("tulip_prong_depth_bulge"));
            if (obj["tulip_prong_height"] != null) DA.SetData(3, obj.Value<double>("tulip_prong_height"));
            if (obj["tulip_prong_gem_inside"] != null) DA.SetData(4, obj.Value<double>("tulip_prong_gem_inside"));
            if (obj["tulip_prong_bulge_inside"] != null) DA.SetData(5, obj.Value<double>("tulip_prong_bulge_inside"));
            if (obj["tulip_prong_bulge_position"] != null) DA.SetData(6, obj.Value<double>("tulip_prong_bulge_position"));
            if (obj["tulip_prong_bulge_spread"] != null) DA.SetData(7, obj.Value<double>("tulip_prong_bulge_spread"));
            if (obj["tulip_prong_bulge_close_bottom"] != null) DA.SetData(8, obj.Value<double>("tulip_prong_bulge_close_bottom"));
            if (obj["tulip_prong_bulge_close_top"] != null) DA.SetData(9, obj.Value<double>("tulip_prong_bulge_close_top"));
            if (obj["tulip_prong_move_in_z"] != null) DA.SetData(10, obj.Value<double>("tulip_prong_move_in_z"));
            // The mode text is passed on as stored, with no check against ROUND or CLAW.
            if (obj["tulip_prong_mode"] != null) DA.SetData(11, obj.Value<string>("tulip_prong_mode"));
            if (obj["tulip_prong_tip_cap"] != null) DA.SetData(12, obj.Value<double>("tulip_prong_tip_cap"));
            if (obj["tulip_prong_cap_distance_to_center"] != null) DA.SetData(13, obj.Value<double>("tulip_prong_cap_distance_to_center"));
            if (obj["tulip_prong_cap_height"] != null) DA.SetData(14, obj.Value<double>("tulip_prong_cap_height"));
            if (obj["tulip_prong_tip_smoothness"] != null) DA.SetData(15, obj.Value<double>("tulip_prong_tip_smoothness"));
            if (obj["tulip_prong_tip_width"] != null) DA.SetData(16, obj.Value<double>("tulip_prong_tip_width"));
            if (obj["tulip_prong_extension_for_manufacturing"] != null) DA.SetData(17, obj.Value<double>("tulip_prong_extension_for_manufacturing"));

            // The connector is built from the same JObject, so it holds exactly the keys that
            // produced outputs above.
            DA.SetData(18, BuildConnector(obj, this));
        }

        /// <summary>Builds a dictionary of all prong values for the params component (shared with Tulip).</summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Each tulip_prong_ key is renamed to the camelCase key that
            // TulipProngParametersComponent writes. A missing key leaves its entry out, so the
            // result holds at most 19 entries and the same key names as that component's output.
            var dict = new Dictionary<string, object>();

            // Value<int> and Value<double> convert the JSON token to the target type, so a number
            // stored in another numeric form still comes out as int or double.
            if (obj["tulip_prong_number"] != null) dict["number"] = obj.Value<int>("tulip_prong_number");
            if (obj["tulip_prong_pipe_diameter"] != null) dict["pipeDiameter"] = obj.Value<double>("tulip_prong_pipe_diameter");
            if (obj["tulip_prong_pipe_diameter_top"] != null) dict["pipeDiameterTop"] = obj.Value<double>("tulip_prong_pipe_diameter_top");
            if (obj["tulip_prong_depth_bulge"] != null) dict["depthBulge"] = obj.Value<double>("tulip_prong_depth_bulge");
            if (obj["tulip_prong_height"] != null) dict["height"] = obj.Value<double>("tulip_prong_height");
            if (obj["tulip_prong_gem_inside"] != null) dict["gemInside"] = obj.Value<double>("tulip_prong_gem_inside");
            if (obj["tulip_prong_bulge_inside"] != null) dict["bulgeInside"] = obj.Value<double>("tulip_prong_bulge_inside");
            if (obj["tulip_prong_bulge_position"] != null) dict["bulgePosition"] = obj.Value<double>("tulip_prong_bulge_position");
            if (obj["tulip_prong_bulge_spread"] != null) dict["bulgeSpread"] = obj.Value<double>("tulip_prong_bulge_spread");
            if (obj["tulip_prong_bulge_close_bottom"] != null) dict["bulgeCloseBottom"] = obj.Value<double>("tulip_prong_bulge_close_bottom");
            if (obj["tulip_prong_bulge_close_top"] != null) dict["bulgeCloseTop"] = obj.Value<double>("tulip_prong_bulge_close_top");
            if (obj["tulip_prong_move_in_z"] != null) dict["moveInZ"] = obj.Value<double>("tulip_prong_move_in_z");
            // The mode string is copied as is, so the connector keeps the text the input
            // dictionary held.
            if (obj["tulip_prong_mode"] != null) dict["mode"] = obj.Value<string>("tulip_prong_mode");
            if (obj["tulip_prong_tip_cap"] != null) dict["tipCap"] = obj.Value<double>("tulip_prong_tip_cap");
            if (obj["tulip_prong_cap_distance_to_center"] != null) dict["capDistanceToCenter"] = obj.Value<double>("tulip_prong_cap_distance_to_center");
            if (obj["tulip_prong_cap_height"] != null) dict["capHeight"] = obj.Value<double>("tulip_prong_cap_height");
            if (obj["tulip_prong_tip_smoothness"] != null) dict["tipSmoothness"] = obj.Value<double>("tulip_prong_tip_smoothness");
            if (obj["tulip_prong_tip_width"] != null) dict["tipWidth"] = obj.Value<double>("tulip_prong_tip_width");
            if (obj["tulip_prong_extension_for_manufacturing"] != null) dict["extensionForManufacturing"] = obj.Value<double>("tulip_prong_extension_for_manufacturing");

            // The dictionary is returned unwrapped, and SolveInstance passes it to SetData
            // unchanged.
            return dict;
        }

        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETING_TULIP;
        /// <summary>
        /// Saved definitions find the component by this GUID, so it must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b1c2d3e4-0003-4b03-9e03-200000000003");
    }
}
