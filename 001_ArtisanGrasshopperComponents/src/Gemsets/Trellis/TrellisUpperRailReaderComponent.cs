/*
 * Unpacks a trellis upper rail dictionary into eleven typed outputs plus a connector dictionary.
 * SolveInstance converts the generic input to a JObject when it is a Dictionary<string, object>.
 * It sets each output whose trellis_upper_rail_* key is present, then passes the same JObject to
 * BuildConnector. The connector keys match those written by TrellisUpperRailParametersComponent,
 * so this reader's Connector output uses the same key names as that component's dictionary.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Trellis
{
    public class TrellisUpperRailReaderComponent : GH_Component
    {
        public TrellisUpperRailReaderComponent()
            : base("Trellis Upper Rail Reader", "TrellisUpperRailReader",
                  "Reads a Trellis upper rail dictionary and outputs its standard values.",
                  "Readers", "Gemsets")
        { }

        /// <summary>
        /// Hidden from the toolbar, like the prongs reader.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Trellis Dictionary", "TrellisDict", "Dictionary with trellis parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// SolveInstance writes these by position: indices 0 to 10 in this order, then Connector at
        /// 11. Reordering them requires changing the literal indices.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Upper rail enabled.", GH_ParamAccess.item);
            pManager.AddTextParameter("Mode", "Mode", "Rail mode.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Rail width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Rail height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "Height Under Girdle", "Rail height under the girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("External X", "External X", "Outer X dimension of the rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("External Y", "External Y", "Outer Y dimension.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset Y", "Offset Y", "Rail centerline Y shift.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rail rotation.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Chamfer applied.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer offset.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A failed licence check returns before any output is set.
            if (!ArtisanLicense.Require(this)) return;
            GH_ObjectWrapper wrapper = null;
            DA.GetData(0, ref wrapper);

            JObject obj = new JObject();
            // Any input that is not a Dictionary<string, object>, including no input at all,
            // leaves obj empty. Only the Connector output is then set, with an empty dictionary.
            if (wrapper?.Value is Dictionary<string, object> dict)
                obj = JObject.FromObject(dict);

            // A key is read only when present, so missing keys leave their outputs empty. Enable
            // and Chamfer are read as bool, Mode as string, and the rest as double.
            if (obj["trellis_upper_rail_enable"] != null) DA.SetData(0, obj.Value<bool>("trellis_upper_rail_enable"));
            if (obj["trellis_upper_rail_mode"] != null) DA.SetData(1, obj.Value<string>("trellis_upper_rail_mode"));
            if (obj["trellis_upper_rail_width"] != null) DA.SetData(2, obj.Value<double>("trellis_upper_rail_width"));
            if (obj["trellis_upper_rail_height"] != null) DA.SetData(3, obj.Value<double>("trellis_upper_rail_height"));
            if (obj["trellis_upper_rail_height_under_girdle"] != null) DA.SetData(4, obj.Value<double>("trellis_upper_rail_height_under_girdle"));
            if (obj["trellis_upper_rail_external_x"] != null) DA.SetData(5, obj.Value<double>("trellis_upper_rail_external_x"));
            if (obj["trellis_upper_rail_external_y"] != null) DA.SetData(6, obj.Value<double>("trellis_upper_rail_external_y"));
            if (obj["trellis_upper_rail_offset_y"] != null) DA.SetData(7, obj.Value<double>("trellis_upper_rail_offset_y"));
            if (obj["trellis_upper_rail_rotation"] != null) DA.SetData(8, obj.Value<double>("trellis_upper_rail_rotation"));
            if (obj["trellis_upper_rail_chamfer"] != null) DA.SetData(9, obj.Value<bool>("trellis_upper_rail_chamfer"));
            if (obj["trellis_upper_rail_chamfer_offset"] != null) DA.SetData(10, obj.Value<double>("trellis_upper_rail_chamfer_offset"));

            // The connector is built from the same JObject with the same presence checks, so it
            // and the typed outputs hold exactly the same set of values.
            DA.SetData(11, BuildConnector(obj, this));
        }

        /// <summary>
        /// Renames each present trellis_upper_rail_* key by dropping the prefix and switching to
        /// camelCase; for example, trellis_upper_rail_height_under_girdle becomes
        /// heightUnderGirdle. For {trellis_upper_rail_enable: true, trellis_upper_rail_width: 2},
        /// the result is {enable: true, width: 2.0}. Absent keys are skipped, so the result may be
        /// empty but is not null.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            if (obj["trellis_upper_rail_enable"] != null) dict["enable"] = obj.Value<bool>("trellis_upper_rail_enable");
            if (obj["trellis_upper_rail_mode"] != null) dict["mode"] = obj.Value<string>("trellis_upper_rail_mode");
            if (obj["trellis_upper_rail_width"] != null) dict["width"] = obj.Value<double>("trellis_upper_rail_width");
            if (obj["trellis_upper_rail_height"] != null) dict["height"] = obj.Value<double>("trellis_upper_rail_height");
            if (obj["trellis_upper_rail_height_under_girdle"] != null) dict["heightUnderGirdle"] = obj.Value<double>("trellis_upper_rail_height_under_girdle");
            if (obj["trellis_upper_rail_external_x"] != null) dict["externalX"] = obj.Value<double>("trellis_upper_rail_external_x");
            if (obj["trellis_upper_rail_external_y"] != null) dict["externalY"] = obj.Value<double>("trellis_upper_rail_external_y");
            if (obj["trellis_upper_rail_offset_y"] != null) dict["offsetY"] = obj.Value<double>("trellis_upper_rail_offset_y");
            if (obj["trellis_upper_rail_rotation"] != null) dict["rotation"] = obj.Value<double>("trellis_upper_rail_rotation");
            if (obj["trellis_upper_rail_chamfer"] != null) dict["chamfer"] = obj.Value<bool>("trellis_upper_rail_chamfer");
            if (obj["trellis_upper_rail_chamfer_offset"] != null) dict["chamferOffset"] = obj.Value<double>("trellis_upper_rail_chamfer_offset");
            return dict;
        }

        protected override System.Drawing.Bitmap Icon => ArtisanGrasshopper.Properties.Resources.GEMSETING_TRELLIS;

        /// <summary>
        /// Ties saved instances to this class, so changing it stops existing documents from finding
        /// the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("c1d2e3f4-0005-4c05-9f05-300000000005");
    }
}
