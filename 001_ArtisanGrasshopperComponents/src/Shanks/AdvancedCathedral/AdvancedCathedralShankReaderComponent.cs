/*
 * Unpacks an Advanced Cathedral shank dictionary and sends each known value to its own output.
 * SolveInstance casts the input goo to Dictionary<string, object> and serializes it into a
 * Newtonsoft JObject. For each advanced_cathedral_ snake_case key that is present, it writes the
 * converted value to a fixed output index; absent keys leave their outputs without data.
 * BuildConnector, a static helper for other code in the assembly, reads the same JSON keys and
 * produces the camelCase dictionary the params component builds. It also adds a station profile
 * Asset resolved through ResolveProfile.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Components.Assets;
using ArtisanGrasshopper.Objects;
using ArtisanGrasshopper.Properties;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ArtisanGrasshopper.Components.Shanks.AdvancedCathedral
{
    /// <summary>
    /// Has no fields; each solve depends only on the wired dictionary.
    /// </summary>
    public class AdvancedCathedralShankReaderComponent : GH_Component
    {
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Resources.CATHEDRAL_SHANK;
        /// <summary>
        /// Gives the component a stable identity in saved definitions; it must differ from the
        /// params component's GUID and must not change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("e2f3a4b5-0004-4e04-9a04-a00000000004");

        /// <summary>
        /// Listed under the Readers category in the Shanks subcategory.
        /// </summary>
        public AdvancedCathedralShankReaderComponent()
          : base("Advanced Cathedral Shank Reader", "AdvCathedralShankReader",
              "Reads an Advanced Cathedral shank dictionary and outputs its standard values.",
              "Readers", "Shanks") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Uses item access, so each solve receives one dictionary and Grasshopper runs one
            // solve per item when several are wired.
            pManager.AddGenericParameter("Advanced Cathedral Dictionary", "Dict",
                "Dictionary with advanced cathedral parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Outputs 0 to 23 follow the same order as the params component's first 24 inputs.
            // SolveInstance writes them by these indexes, so adding or moving an output means
            // updating every later SetData index.
            pManager.AddNumberParameter("Arm Height", "Arm Height", "Advanced cathedral arm height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Arm Opening", "Arm Opening", "Advanced cathedral arm opening.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Inclination", "Tip Inclination", "Advanced cathedral tip inclination.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tangent Point", "Tangent Point", "Advanced cathedral tangent point.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Tip Round", "Tip Round", "Advanced cathedral tip round.", GH_ParamAccess.item);
            // The boolean and integer outputs (here and at 12, 13, 14 and 21) must be paired with
            // Value<bool> or Value<int> in SolveInstance; all the others take doubles.
            pManager.AddBooleanParameter("Bridge Enable", "Bridge Enable", "Advanced cathedral bridge enable.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Width", "Bridge Width", "Advanced cathedral bridge width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Thickness", "Bridge Thickness", "Advanced cathedral bridge thickness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Fillet", "Bridge Fillet", "Advanced cathedral bridge fillet.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Angle", "Bridge Angle", "Advanced cathedral bridge angle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Diameter", "Bridge Diameter", "Advanced cathedral bridge diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bridge Open Angle", "Bridge Open Angle", "Advanced cathedral bridge open angle.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Shared Profile", "Shared Profile", "Advanced cathedral shared profile.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Gem Gradient", "Gem Gradient", "Advanced cathedral gem gradient.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Gem Gradient Points", "Gem Gradient Points", "Advanced cathedral gem gradient points.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Middle Position", "Gem Size Middle Position", "Advanced cathedral gem size middle position.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Start", "Gem Size Start", "Advanced cathedral gem size start.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size Middle", "Gem Size Middle", "Advanced cathedral gem size middle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Size End", "Gem Size End", "Advanced cathedral gem size end.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Grow", "Prong Grow", "Advanced cathedral prong grow.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Min Diameter", "Prong Min Diameter", "Advanced cathedral prong min diameter.", GH_ParamAccess.item);
            pManager.AddIntegerParameter("End Prong Count", "End Prong Count", "Advanced cathedral end prong count.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Spacing", "Prong Spacing", "Advanced cathedral prong spacing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Prong Distance", "Prong Distance", "Advanced cathedral prong distance.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed license check returns before the input is read, leaving all outputs unset.
            if (!ArtisanLicense.Require(this)) return;

            // A failed read or a null item ends the solve with an error, and every output stays
            // empty.
            IGH_Goo dictGoo = null;
            if (!DA.GetData(0, ref dictGoo) || dictGoo is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No dictionary provided.");
                return;
            }

            // CastTo's success flag is not checked; the null test below is what catches an input
            // that does not convert to a dictionary.
            Dictionary<string, object> dict = null;
            dictGoo.CastTo(out dict);

            if (dict is null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Input is not a dictionary.");
                return;
            }

            // Serializing to a JObject lets each value be read by key through Newtonsoft's
            // conversion, so a key holding the integer 2 still comes out of Value<double> as 2.0.
            // Keys are looked up exactly as written, including the advanced_cathedral_ prefix. A
            // dictionary that uses the params component's camelCase keys therefore matches none of
            // them, and all outputs stay empty.
            var obj = JObject.FromObject(dict);

            // The indexer is checked first: a missing key returns null, and that output is skipped
            // rather than filled with a default.
            if (obj["advanced_cathedral_arm_height"] != null) DA.SetData(0, obj.Value<double>("advanced_cathedral_arm_height"));
            if (obj["advanced_cathedral_arm_opening"] != null) DA.SetData(1, obj.Value<double>("advanced_cathedral_arm_opening"));
            if (obj["advanced_cathedral_tip_inclination"] != null) DA.SetData(2, obj.Value<double>("advanced_cathedral_tip_inclination"));
            if (obj["advanced_cathedral_tangent_point"] != null) DA.SetData(3, obj.Value<double>("advanced_cathedral_tangent_point"));
            if (obj["advanced_cathedral_tip_round"] != null) DA.SetData(4, obj.Value<double>("advanced_cathedral_tip_round"));
            if (obj["advanced_cathedral_bridge_enable"] != null) DA.SetData(5, obj.Value<bool>("advanced_cathedral_bridge_enable"));
            if (obj["advanced_cathedral_bridge_width"] != null) DA.SetData(6, obj.Value<double>("advanced_cathedral_bridge_width"));
            if (obj["advanced_cathedral_bridge_thickness"] != null) DA.SetData(7, obj.Value<double>("advanced_cathedral_bridge_thickness"));
            if (obj["advanced_cathedral_bridge_fillet"] != null) DA.SetData(8, obj.Value<double>("advanced_cathedral_bridge_fillet"));
            if (obj["advanced_cathedral_bridge_angle"] != null) DA.SetData(9, obj.Value<double>("advanced_cathedral_bridge_angle"));
            if (obj["advanced_cathedral_bridge_diameter"] != null) DA.SetData(10, obj.Value<double>("advanced_cathedral_bridge_diameter"));
            if (obj["advanced_cathedral_bridge_open_angle"] != null) DA.SetData(11, obj.Value<double>("advanced_cathedral_bridge_open_angle"));
            if (obj["advanced_cathedral_shared_profile"] != null) DA.SetData(12, obj.Value<bool>("advanced_cathedral_shared_profile"));
            if (obj["advanced_cathedral_gem_gradient"] != null) DA.SetData(13, obj.Value<bool>("advanced_cathedral_gem_gradient"));
            // Read as int to match the integer output at index 14; the count at index 21 is
            // handled the same way.
            if (obj["advanced_cathedral_gem_gradient_points"] != null) DA.SetData(14, obj.Value<int>("advanced_cathedral_gem_gradient_points"));
            if (obj["advanced_cathedral_gem_size_middle_position"] != null) DA.SetData(15, obj.Value<double>("advanced_cathedral_gem_size_middle_position"));
            if (obj["advanced_cathedral_gem_size_start"] != null) DA.SetData(16, obj.Value<double>("advanced_cathedral_gem_size_start"));
            if (obj["advanced_cathedral_gem_size_middle"] != null) DA.SetData(17, obj.Value<double>("advanced_cathedral_gem_size_middle"));
            if (obj["advanced_cathedral_gem_size_end"] != null) DA.SetData(18, obj.Value<double>("advanced_cathedral_gem_size_end"));
            if (obj["advanced_cathedral_prong_grow"] != null) DA.SetData(19, obj.Value<double>("advanced_cathedral_prong_grow"));
            if (obj["advanced_cathedral_prong_min_diameter"] != null) DA.SetData(20, obj.Value<double>("advanced_cathedral_prong_min_diameter"));
            if (obj["advanced_cathedral_end_prong_count"] != null) DA.SetData(21, obj.Value<int>("advanced_cathedral_end_prong_count"));
            if (obj["advanced_cathedral_prong_spacing"] != null) DA.SetData(22, obj.Value<double>("advanced_cathedral_prong_spacing"));
            if (obj["advanced_cathedral_prong_distance"] != null) DA.SetData(23, obj.Value<double>("advanced_cathedral_prong_distance"));
        }

        /// <summary>
        /// Asks AssetResolver for a ring-profile asset, passing the profile name, an optional
        /// inline asset string and the AssetRecord.RingProfiles collection. BuildConnector treats a
        /// null result as no profile.
        /// </summary>
        private static Asset ResolveProfile(string name, string inline = null)
            => AssetResolver.Resolve(TypeOfAssetBackend.RING_PROFILE, name, inline, AssetRecord.RingProfiles);

        /// <summary>
        /// Maps snake_case JSON keys to the camelCase keys used in the params component's
        /// dictionary, adding a key only when its source key exists. With no matching keys the
        /// result holds at most the resolved station profile.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var connector = new Dictionary<string, object>();

            // The profile is resolved from two keys, a name and an inline asset. Value<string>
            // gives null for a missing key, so either or both may reach ResolveProfile as null.
            var stationProfile = ResolveProfile(obj.Value<string>("advanced_cathedral_profile"), obj.Value<string>("advanced_cathedral_profile_asset"));
            // Unlike the params component, a null profile leaves "stationProfile" out instead of
            // storing null.
            if (stationProfile is not null) connector["stationProfile"] = stationProfile;

            // Uses the same key checks and conversions as SolveInstance, so the two methods must
            // list the same 24 keys in step.
            if (obj["advanced_cathedral_arm_height"] != null) connector["armHeight"] = obj.Value<double>("advanced_cathedral_arm_height");
            if (obj["advanced_cathedral_arm_opening"] != null) connector["armOpening"] = obj.Value<double>("advanced_cathedral_arm_opening");
            if (obj["advanced_cathedral_tip_inclination"] != null) connector["tipInclination"] = obj.Value<double>("advanced_cathedral_tip_inclination");
            if (obj["advanced_cathedral_tangent_point"] != null) connector["tangentPoint"] = obj.Value<double>("advanced_cathedral_tangent_point");
            if (obj["advanced_cathedral_tip_round"] != null) connector["tipRound"] = obj.Value<double>("advanced_cathedral_tip_round");
            // Booleans and the two counts keep their bool and int types in the dictionary,
            // matching what the params component stores.
            if (obj["advanced_cathedral_bridge_enable"] != null) connector["bridgeEnable"] = obj.Value<bool>("advanced_cathedral_bridge_enable");
            if (obj["advanced_cathedral_bridge_width"] != null) connector["bridgeWidth"] = obj.Value<double>("advanced_cathedral_bridge_width");
            if (obj["advanced_cathedral_bridge_thickness"] != null) connector["bridgeThickness"] = obj.Value<double>("advanced_cathedral_bridge_thickness");
            if (obj["advanced_cathedral_bridge_fillet"] != null) connector["bridgeFillet"] = obj.Value<double>("advanced_cathedral_bridge_fillet");
            if (obj["advanced_cathedral_bridge_angle"] != null) connector["bridgeAngle"] = obj.Value<double>("advanced_cathedral_bridge_angle");
            if (obj["advanced_cathedral_bridge_diameter"] != null) connector["bridgeDiameter"] = obj.Value<double>("advanced_cathedral_bridge_diameter");
            if (obj["advanced_cathedral_bridge_open_angle"] != null) connector["bridgeOpenAngle"] = obj.Value<double>("advanced_cathedral_bridge_open_angle");
            if (obj["advanced_cathedral_shared_profile"] != null) connector["sharedProfile"] = obj.Value<bool>("advanced_cathedral_shared_profile");
            if (obj["advanced_cathedral_gem_gradient"] != null) connector["gemGradient"] = obj.Value<bool>("advanced_cathedral_gem_gradient");
            if (obj["advanced_cathedral_gem_gradient_points"] != null) connector["gemGradientPoints"] = obj.Value<int>("advanced_cathedral_gem_gradient_points");
            if (obj["advanced_cathedral_gem_size_middle_position"] != null) connector["gemSizeMiddlePosition"] = obj.Value<double>("advanced_cathedral_gem_size_middle_position");
            if (obj["advanced_cathedral_gem_size_start"] != null) connector["gemSizeStart"] = obj.Value<double>("advanced_cathedral_gem_size_start");
            if (obj["advanced_cathedral_gem_size_middle"] != null) connector["gemSizeMiddle"] = obj.Value<double>("advanced_cathedral_gem_size_middle");
            if (obj["advanced_cathedral_gem_size_end"] != null) connector["gemSizeEnd"] = obj.Value<double>("advanced_cathedral_gem_size_end");
            if (obj["advanced_cathedral_prong_grow"] != null) connector["prongGrow"] = obj.Value<double>("advanced_cathedral_prong_grow");
            if (obj["advanced_cathedral_prong_min_diameter"] != null) connector["prongMinDiameter"] = obj.Value<double>("advanced_cathedral_prong_min_diameter");
            if (obj["advanced_cathedral_end_prong_count"] != null) connector["endProngCount"] = obj.Value<int>("advanced_cathedral_end_prong_count");
            if (obj["advanced_cathedral_prong_spacing"] != null) connector["prongSpacing"] = obj.Value<double>("advanced_cathedral_prong_spacing");
            if (obj["advanced_cathedral_prong_distance"] != null) connector["prongDistance"] = obj.Value<double>("advanced_cathedral_prong_distance");

            // A new dictionary is built on each call and handed to the caller.
            return connector;
        }
    }
}
