/*
 * Unpacks a trellis prongs dictionary into separate Grasshopper outputs and into a renamed
 * connector dictionary. SolveInstance takes the generic input and converts it to a JObject when it
 * holds a Dictionary<string, object>. For each trellis_prongs_* key that is present, it sets the
 * matching typed output. BuildConnector walks the same keys, copies the present ones under
 * camelCase names, and its result goes to the Connector output. Absent keys leave their output
 * empty and are left out of the connector, so partial dictionaries pass through without defaults
 * being filled in.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Trellis
{
    public class TrellisProngsReaderComponent : GH_Component
    {
        public TrellisProngsReaderComponent()
            : base("Trellis Prongs Reader", "TrellisProngsReader",
                  "Reads a Trellis prongs dictionary and outputs its standard values.",
                  "Readers", "Gemsets")
        { }

        /// <summary>
        /// GH_Exposure.hidden keeps the component off the toolbar panels, but it still works when
        /// it is already on the canvas or loaded from a saved definition.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Trellis Dictionary", "TrellisDict", "Dictionary with trellis parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Outputs are addressed by position in SolveInstance: Connector is index 24, and Prongs
        /// Diameter Top, registered last, is index 25. Inserting or reordering outputs here means
        /// updating every DA.SetData index below.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("Prongs Diameter", "Prongs Diameter", "Prong tube diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Radial offset of the prong top.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Over Girdle", "Over Girdle", "Prong height over the girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Inside", "Bend Inside", "How far the prong bends inward.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start 1", "Bulge Start 1", "First bulge start.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End 1", "Bulge End 1", "First bulge end.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge Start 2", "Bulge Start 2", "Second bulge start.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bulge End 2", "Bulge End 2", "Second bulge end.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Birth Separation Y", "Birth Separation Y", "Y separation at the prong birth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Opening Angle", "Opening Angle", "Opening angle of the trellis.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Offset 1", "Middle Offset 1", "First middle control offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Middle Offset 2", "Middle Offset 2", "Second middle control offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Top Vertical", "Top Vertical", "Vertical offset of the prong top.", GH_ParamAccess.item);
            pManager.AddTextParameter("Mode", "Mode", "Prong mode.", GH_ParamAccess.item);
            pManager.AddTextParameter("Bottom Profile", "Bottom Profile", "Bottom section profile.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Width", "Bottom Width", "Bottom section width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bottom Height", "Bottom Height", "Bottom section height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ring Separation Y", "Ring Separation Y", "Symmetric Y separation of the prong landing points.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Face Tangent", "Face Tangent", "Prong faces the girdle tangent.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Distance", "Claw apex toward the gem centre.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height", "Claw apex along the gem axis.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width", "Claw apex thickness fraction.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smoothness", "Claw body to cap transition smoothness.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extra prong material above the gem.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
            // Registered after Connector, so it is the last output. SolveInstance addresses it as
            // Params.Output.Count - 1, which only holds while nothing is registered after it.
            pManager.AddNumberParameter("Prongs Diameter Top", "Prongs Diameter Top", "Prong tube diameter at the tip (gem side).", GH_ParamAccess.item);
        }

        /// <summary>
        /// When the input is missing or holds any type other than Dictionary&lt;string, object&gt;,
        /// obj stays empty. Every typed output then stays unset, and the Connector output receives
        /// an empty dictionary.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the licence check fails, the method returns before touching any output, so all
            // outputs stay empty for this solution.
            if (!ArtisanLicense.Require(this)) return;
            GH_ObjectWrapper wrapper = null;
            // The return value is ignored. If nothing is connected, wrapper stays null and the
            // null-conditional check below handles it.
            DA.GetData(0, ref wrapper);

            JObject obj = new JObject();
            // JObject.FromObject serializes the dictionary values into JSON tokens, so the
            // Value<T> calls below read converted tokens rather than the original objects.
            if (wrapper?.Value is Dictionary<string, object> dict)
                obj = JObject.FromObject(dict);

            // Each line checks that the key exists before reading it, so a missing key leaves its
            // output empty instead of setting a value. Example: a dictionary holding only
            // trellis_prongs_diameter = 1.2 sets output 0 to 1.2 and no other typed output.
            if (obj["trellis_prongs_diameter"] != null) DA.SetData(0, obj.Value<double>("trellis_prongs_diameter"));
            // Diameter top goes to the final output index rather than a literal, which with the
            // current registration is 25.
            if (obj["trellis_prongs_diameter_top"] != null) DA.SetData(Params.Output.Count - 1, obj.Value<double>("trellis_prongs_diameter_top"));
            if (obj["trellis_prongs_gem_inside"] != null) DA.SetData(1, obj.Value<double>("trellis_prongs_gem_inside"));
            if (obj["trellis_prongs_over_girdle"] != null) DA.SetData(2, obj.Value<double>("trellis_prongs_over_girdle"));
            if (obj["trellis_prongs_bend_inside"] != null) DA.SetData(3, obj.Value<double>("trellis_prongs_bend_inside"));
            if (obj["trellis_prongs_bulge_start_1"] != null) DA.SetData(4, obj.Value<double>("trellis_prongs_bulge_start_1"));
            if (obj["trellis_prongs_bulge_end_1"] != null) DA.SetData(5, obj.Value<double>("trellis_prongs_bulge_end_1"));
            if (obj["trellis_prongs_bulge_start_2"] != null) DA.SetData(6, obj.Value<double>("trellis_prongs_bulge_start_2"));
            if (obj["trellis_prongs_bulge_end_2"] != null) DA.SetData(7, obj.Value<double>("trellis_prongs_bulge_end_2"));
            if (obj["trellis_prongs_birth_separation_y"] != null) DA.SetData(8, obj.Value<double>("trellis_prongs_birth_separation_y"));
            if (obj["trellis_prongs_opening_angle"] != null) DA.SetData(9, obj.Value<double>("trellis_prongs_opening_angle"));
            if (obj["trellis_prongs_middle_offset_1"] != null) DA.SetData(10, obj.Value<double>("trellis_prongs_middle_offset_1"));
            if (obj["trellis_prongs_middle_offset_2"] != null) DA.SetData(11, obj.Value<double>("trellis_prongs_middle_offset_2"));
            if (obj["trellis_prongs_top_vertical"] != null) DA.SetData(12, obj.Value<double>("trellis_prongs_top_vertical"));
            // Mode and bottom profile are read as strings and face tangent below as a bool; every
            // other key is read as a double.
            if (obj["trellis_prongs_mode"] != null) DA.SetData(13, obj.Value<string>("trellis_prongs_mode"));
            if (obj["trellis_prongs_bottom_profile"] != null) DA.SetData(14, obj.Value<string>("trellis_prongs_bottom_profile"));
            if (obj["trellis_prongs_bottom_width"] != null) DA.SetData(15, obj.Value<double>("trellis_prongs_bottom_width"));
            if (obj["trellis_prongs_bottom_height"] != null) DA.SetData(16, obj.Value<double>("trellis_prongs_bottom_height"));
            if (obj["trellis_prongs_ring_separation_y"] != null) DA.SetData(17, obj.Value<double>("trellis_prongs_ring_separation_y"));
            if (obj["trellis_prongs_face_tangent"] != null) DA.SetData(18, obj.Value<bool>("trellis_prongs_face_tangent"));
            if (obj["trellis_prongs_claw_cap_distance"] != null) DA.SetData(19, obj.Value<double>("trellis_prongs_claw_cap_distance"));
            if (obj["trellis_prongs_claw_cap_height"] != null) DA.SetData(20, obj.Value<double>("trellis_prongs_claw_cap_height"));
            if (obj["trellis_prongs_claw_tip_width"] != null) DA.SetData(21, obj.Value<double>("trellis_prongs_claw_tip_width"));
            if (obj["trellis_prongs_claw_tip_smoothness"] != null) DA.SetData(22, obj.Value<double>("trellis_prongs_claw_tip_smoothness"));
            if (obj["trellis_prongs_extension_for_manufacturing"] != null) DA.SetData(23, obj.Value<double>("trellis_prongs_extension_for_manufacturing"));
            // Connector is set on every solution that passes the licence check, even when obj is
            // empty, so downstream components receive an empty dictionary rather than no data.
            DA.SetData(24, BuildConnector(obj, this));
        }

        /// <summary>
        /// Builds the Connector dictionary by renaming each present trellis_prongs_* key to a short
        /// camelCase key; the mode key becomes prongMode rather than mode. Example:
        /// {trellis_prongs_bend_inside: 0.3, trellis_prongs_mode: "X"} yields {bendInside: 0.3,
        /// prongMode: "X"}. Values are read with the same types as the matching typed outputs.
        /// Being internal static, it can be called from elsewhere in the assembly without an
        /// instance.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            if (obj["trellis_prongs_diameter"] != null) dict["prongsDiameter"] = obj.Value<double>("trellis_prongs_diameter");
            if (obj["trellis_prongs_diameter_top"] != null) dict["prongsDiameterTop"] = obj.Value<double>("trellis_prongs_diameter_top");
            if (obj["trellis_prongs_gem_inside"] != null) dict["gemInside"] = obj.Value<double>("trellis_prongs_gem_inside");
            if (obj["trellis_prongs_over_girdle"] != null) dict["overGirdle"] = obj.Value<double>("trellis_prongs_over_girdle");
            if (obj["trellis_prongs_bend_inside"] != null) dict["bendInside"] = obj.Value<double>("trellis_prongs_bend_inside");
            if (obj["trellis_prongs_bulge_start_1"] != null) dict["bulgeStart1"] = obj.Value<double>("trellis_prongs_bulge_start_1");
            if (obj["trellis_prongs_bulge_end_1"] != null) dict["bulgeEnd1"] = obj.Value<double>("trellis_prongs_bulge_end_1");
            if (obj["trellis_prongs_bulge_start_2"] != null) dict["bulgeStart2"] = obj.Value<double>("trellis_prongs_bulge_start_2");
            if (obj["trellis_prongs_bulge_end_2"] != null) dict["bulgeEnd2"] = obj.Value<double>("trellis_prongs_bulge_end_2");
            if (obj["trellis_prongs_birth_separation_y"] != null) dict["birthSeparationY"] = obj.Value<double>("trellis_prongs_birth_separation_y");
            if (obj["trellis_prongs_opening_angle"] != null) dict["openingAngle"] = obj.Value<double>("trellis_prongs_opening_angle");
            if (obj["trellis_prongs_middle_offset_1"] != null) dict["middleOffset1"] = obj.Value<double>("trellis_prongs_middle_offset_1");
            if (obj["trellis_prongs_middle_offset_2"] != null) dict["middleOffset2"] = obj.Value<double>("trellis_prongs_middle_offset_2");
            if (obj["trellis_prongs_top_vertical"] != null) dict["topVertical"] = obj.Value<double>("trellis_prongs_top_vertical");
            if (obj["trellis_prongs_mode"] != null) dict["prongMode"] = obj.Value<string>("trellis_prongs_mode");
            if (obj["trellis_prongs_bottom_profile"] != null) dict["bottomProfile"] = obj.Value<string>("trellis_prongs_bottom_profile");
            if (obj["trellis_prongs_bottom_width"] != null) dict["bottomWidth"] = obj.Value<double>("trellis_prongs_bottom_width");
            if (obj["trellis_prongs_bottom_height"] != null) dict["bottomHeight"] = obj.Value<double>("trellis_prongs_bottom_height");
            if (obj["trellis_prongs_ring_separation_y"] != null) dict["ringSeparationY"] = obj.Value<double>("trellis_prongs_ring_separation_y");
            if (obj["trellis_prongs_face_tangent"] != null) dict["faceTangent"] = obj.Value<bool>("trellis_prongs_face_tangent");
            if (obj["trellis_prongs_claw_cap_distance"] != null) dict["clawCapDistance"] = obj.Value<double>("trellis_prongs_claw_cap_distance");
            if (obj["trellis_prongs_claw_cap_height"] != null) dict["clawCapHeight"] = obj.Value<double>("trellis_prongs_claw_cap_height");
            if (obj["trellis_prongs_claw_tip_width"] != null) dict["clawTipWidth"] = obj.Value<double>("trellis_prongs_claw_tip_width");
            if (obj["trellis_prongs_claw_tip_smoothness"] != null) dict["clawTipSmoothness"] = obj.Value<double>("trellis_prongs_claw_tip_smoothness");
            if (obj["trellis_prongs_extension_for_manufacturing"] != null) dict["extensionForManufacturing"] = obj.Value<double>("trellis_prongs_extension_for_manufacturing");
            // Missing keys are skipped, so the returned dictionary can be empty but is never null.
            return dict;
        }

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETING_TRELLIS;

        /// <summary>
        /// Grasshopper uses this GUID to match saved component instances to this class, so it must
        /// stay unique and unchanged.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d2e3f4-0003-4c03-9f03-300000000003");
    }
}
