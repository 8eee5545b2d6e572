/*
 * Turns a Martini prong dictionary into separate Grasshopper outputs plus a renamed connector
 * dictionary. SolveInstance checks the license and converts the one generic input into a Json.NET
 * JObject. It then copies each known martini_prong_* key to the output at the matching index,
 * skipping keys that are absent. BuildConnector reads the same JObject and maps each snake_case
 * key to a camelCase key, which fills the last output. The indices used in SolveInstance depend on
 * the registration order in RegisterOutputParams, so the two lists must change together.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    /// <summary>
    /// Reads a Martini prong dictionary and outputs its standard values.
    /// </summary>
    public class MartiniProngReaderComponent : GH_Component
    {
        /// <summary>
        /// Passes the name, nickname and description, then the ribbon tab "Readers" and the panel
        /// "Gemsets", to GH_Component.
        /// </summary>
        public MartiniProngReaderComponent()
        : base(
            "Martini Prong Reader",
            "MartiniProngReader",
            "Reads a Martini prong dictionary and outputs its standard values.",
            "Readers",
            "Gemsets"
        )
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // This is the only input and is read at index 0. It is generic so any object can be
            // wired, and its type is checked at solve time.
            pManager.AddGenericParameter("Martini Dictionary", "MartiniDict", "Dictionary with martini parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // SolveInstance writes indices 0 through 17 in this exact sequence and the connector
            // at 18, so inserting or reordering a parameter here shifts every later index there.
            pManager.AddNumberParameter("Diameter Top", "Diameter Top", "Diameter at the top.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter Bottom", "Diameter Bottom", "Diameter at the bottom.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Over Girdle", "Height Over Girdle", "Height over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gem Inside", "Gem Inside", "Gem inside amount.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Depth", "Girdle Depth", "Girdle depth.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Inside", "Girdle Inside", "Girdle inside amount.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "Angle", "Angle of prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation of prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Extension For Manufacturing", "Extension For Manufacturing", "Extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Distance", "Claw Cap Distance", "Claw cap distance.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Cap Height", "Claw Cap Height", "Claw cap height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Width", "Claw Tip Width", "Claw tip width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Claw Tip Smoothness", "Claw Tip Smoothness", "Claw tip smoothness.", GH_ParamAccess.item);
            // This is the only boolean output among the prong values, and its key is read with
            // Value<bool> rather than Value<double>.
            pManager.AddBooleanParameter("Face Tangent", "Face Tangent", "Face tangent?", GH_ParamAccess.item);
            pManager.AddNumberParameter("Birth Separation", "Birth Separation", "Birth separation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Girdle Z", "Girdle Z", "Height of the prong bow.", GH_ParamAccess.item);
            // The raw text is passed through; nothing checks that it is one of the three listed
            // modes.
            pManager.AddTextParameter("Mode", "Mode", "Prong mode: DEFAULT, CUSTOM or CLAW.", GH_ParamAccess.item);
            // This output is always set, even when the input is missing; in that case it holds an
            // empty dictionary.
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the license check fails, the method returns before any output is touched, so
            // all nineteen outputs stay empty for this solve.
            if (!ArtisanLicense.Require(this)) return;
            // The JObject starts empty so that every key lookup below still runs, finding nothing,
            // when the input is missing or of the wrong type.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;

            // GetData fails when nothing is wired, and the null-conditional catches a wrapper
            // whose Value is null; both cases lead to the "No martini dictionary provided."
            // warning.
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                // Only a Dictionary<string, object> or a subclass of it passes this test. Any
                // other type, including other dictionary types, gets the warning and leaves obj
                // empty.
                if (wrapper.Value is Dictionary<string, object> dict)
                {
                    // FromObject turns the dictionary into JSON tokens, so a number stored as an
                    // int, for example 2, is later read back by Value<double> as 2.0.
                    obj = JObject.FromObject(dict);
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
                }
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No martini dictionary provided.");
            }

            // Each line writes only when its key exists, so a missing key leaves that output
            // without data rather than 0. For example, a dictionary holding only
            // martini_prong_height fills output 2 and nothing else up to 17.
            if (obj["martini_prong_diameter_top"] != null) DA.SetData(0, obj.Value<double>("martini_prong_diameter_top"));
            if (obj["martini_prong_diameter_bottom"] != null) DA.SetData(1, obj.Value<double>("martini_prong_diameter_bottom"));
            if (obj["martini_prong_height"] != null) DA.SetData(2, obj.Value<double>("martini_prong_height"));
            if (obj["martini_prong_height_over_girdle"] != null) DA.SetData(3, obj.Value<double>("martini_prong_height_over_girdle"));
            if (obj["martini_prong_gem_inside"] != null) DA.SetData(4, obj.Value<double>("martini_prong_gem_inside"));
            if (obj["martini_prong_girdle_depth"] != null) DA.SetData(5, obj.Value<double>("martini_prong_girdle_depth"));
            if (obj["martini_prong_girdle_inside"] != null) DA.SetData(6, obj.Value<double>("martini_prong_girdle_inside"));
            if (obj["martini_prong_angle"] != null) DA.SetData(7, obj.Value<double>("martini_prong_angle"));
            if (obj["martini_prong_rotation"] != null) DA.SetData(8, obj.Value<double>("martini_prong_rotation"));
            if (obj["martini_prong_extension_for_manufacturing"] != null) DA.SetData(9, obj.Value<double>("martini_prong_extension_for_manufacturing"));
            if (obj["martini_prong_claw_cap_distance"] != null) DA.SetData(10, obj.Value<double>("martini_prong_claw_cap_distance"));
            if (obj["martini_prong_claw_cap_height"] != null) DA.SetData(11, obj.Value<double>("martini_prong_claw_cap_height"));
            if (obj["martini_prong_claw_tip_width"] != null) DA.SetData(12, obj.Value<double>("martini_prong_claw_tip_width"));
            if (obj["martini_prong_claw_tip_smoothness"] != null) DA.SetData(13, obj.Value<double>("martini_prong_claw_tip_smoothness"));
            if (obj["martini_prong_face_tangent"] != null) DA.SetData(14, obj.Value<bool>("martini_prong_face_tangent"));
            if (obj["martini_prong_birth_separation"] != null) DA.SetData(15, obj.Value<double>("martini_prong_birth_separation"));
            if (obj["martini_prong_girdle_z"] != null) DA.SetData(16, obj.Value<double>("martini_prong_girdle_z"));
            // Mode is read as text with Value<string>, unlike the numeric reads above.
            if (obj["martini_prong_mode"] != null) DA.SetData(17, obj.Value<string>("martini_prong_mode"));

            // The connector is built from the same JObject, so it carries the same values as
            // outputs 0 to 17, under camelCase names.
            DA.SetData(18, BuildConnector(obj, this));
        }

        /// <summary>
        /// Builds a connector dictionary from a Martini prong JSON object
        /// ("Connector" param on the Martini Prong Reader component).
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // A new dictionary is built on each call, and keys absent from obj are left out, so an
            // empty obj gives an empty dictionary.
            Dictionary<string, object> connector = new Dictionary<string, object>();
            // Each line renames one key, for example martini_prong_diameter_top becomes
            // diameterTop. The value is converted to the same type (double, bool or string) as the
            // matching separate output.
            if (obj["martini_prong_diameter_top"] != null) connector["diameterTop"] = obj.Value<double>("martini_prong_diameter_top");
            if (obj["martini_prong_diameter_bottom"] != null) connector["diameterBottom"] = obj.Value<double>("martini_prong_diameter_bottom");
            if (obj["martini_prong_height"] != null) connector["height"] = obj.Value<double>("martini_prong_height");
            if (obj["martini_prong_height_over_girdle"] != null) connector["heightOverGirdle"] = obj.Value<double>("martini_prong_height_over_girdle");
            if (obj["martini_prong_gem_inside"] != null) connector["gemInside"] = obj.Value<double>("martini_prong_gem_inside");
            if (obj["martini_prong_girdle_depth"] != null) connector["girdleDepth"] = obj.Value<double>("martini_prong_girdle_depth");
            if (obj["martini_prong_girdle_inside"] != null) connector["girdleInside"] = obj.Value<double>("martini_prong_girdle_inside");
            if (obj["martini_prong_angle"] != null) connector["angle"] = obj.Value<double>("martini_prong_angle");
            if (obj["martini_prong_rotation"] != null) connector["rotation"] = obj.Value<double>("martini_prong_rotation");
            if (obj["martini_prong_extension_for_manufacturing"] != null) connector["extensionForManufacturing"] = obj.Value<double>("martini_prong_extension_for_manufacturing");
            if (obj["martini_prong_claw_cap_distance"] != null) connector["clawCapDistance"] = obj.Value<double>("martini_prong_claw_cap_distance");
            if (obj["martini_prong_claw_cap_height"] != null) connector["clawCapHeight"] = obj.Value<double>("martini_prong_claw_cap_height");
            if (obj["martini_prong_claw_tip_width"] != null) connector["clawTipWidth"] = obj.Value<double>("martini_prong_claw_tip_width");
            if (obj["martini_prong_claw_tip_smoothness"] != null) connector["clawTipSmoothness"] = obj.Value<double>("martini_prong_claw_tip_smoothness");
            if (obj["martini_prong_face_tangent"] != null) connector["faceTangent"] = obj.Value<bool>("martini_prong_face_tangent");
            if (obj["martini_prong_birth_separation"] != null) connector["birthSeparation"] = obj.Value<double>("martini_prong_birth_separation");
            if (obj["martini_prong_girdle_z"] != null) connector["girdleZ"] = obj.Value<double>("martini_prong_girdle_z");
            if (obj["martini_prong_mode"] != null) connector["mode"] = obj.Value<string>("martini_prong_mode");
            return connector;
        }

        /// <summary>
        /// Hidden keeps this component out of the ribbon panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        /// <summary>
        /// This icon resource is shared by all four Martini components here.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETTING_MARTINI;
        /// <summary>
        /// Grasshopper identifies the component by this GUID when saving and loading definitions,
        /// so changing it breaks existing files that contain it.
        /// </summary>
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0002-4a02-9e02-100000000002");
    }
}
