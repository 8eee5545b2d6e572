/*
 * Reads a dictionary of Martini upper-rail values and outputs each one typed, plus a connector
 * dictionary with short camel-case keys. SolveInstance turns the wired dictionary into a JObject
 * and sets an output only for a key that is present. BuildConnector applies the same key test to
 * produce the connector, so an empty or missing input yields unset outputs and an empty connector.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using ArtisanGrasshopper.Objects;

namespace ArtisanGrasshopper.Components.Gemsets.Martini
{
    public class MartiniUpperRailReaderComponent : GH_Component
    {
        public MartiniUpperRailReaderComponent()
          : base("Martini Upper Rail Reader", "MartiniUpperRailReader",
              "Reads a Martini upper rail dictionary and outputs its standard values.",
              "Readers", "Gemsets")
        { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Only a Dictionary<string, object> is accepted; any other wrapped value only warns.
            pManager.AddGenericParameter("Martini Dictionary", "MartiniDict", "Dictionary with martini parameters.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enable", "Enable", "Enable upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height of the upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width of the upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height Under Girdle", "Height Under Girdle", "Height under girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter Percentage", "Diameter Percentage", "Diameter percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation angle.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Chamfer", "Chamfer", "Chamfer enabled.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Chamfer Offset", "Chamfer Offset", "Chamfer offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("External Y", "External Y", "External Y.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset Y", "Offset Y", "Offset Y.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // When the licence check fails, every output stays empty, including the connector.
            if (!ArtisanLicense.Require(this)) return;

            // obj starts empty, so the key checks below simply fail when the input is missing or
            // is not a dictionary.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            if (DA.GetData(0, ref wrapper) && wrapper?.Value != null)
            {
                // JObject.FromObject copies the dictionary into JSON tokens, which Value<T> then
                // converts to the output's type.
                if (wrapper.Value is Dictionary<string, object> dict) obj = JObject.FromObject(dict);
                else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input is not a dictionary.");
            }
            else
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No martini dictionary provided.");
            }

            // Each output is set only when its key exists, so an absent value leaves that output
            // empty rather than at a default such as false or 0.
            if (obj["martini_upper_rail_enable"] != null) DA.SetData(0, obj.Value<bool>("martini_upper_rail_enable"));
            if (obj["martini_upper_rail_height"] != null) DA.SetData(1, obj.Value<double>("martini_upper_rail_height"));
            if (obj["martini_upper_rail_width"] != null) DA.SetData(2, obj.Value<double>("martini_upper_rail_width"));
            if (obj["martini_upper_rail_height_under_girdle"] != null) DA.SetData(3, obj.Value<double>("martini_upper_rail_height_under_girdle"));
            if (obj["martini_upper_rail_diameter_percentage"] != null) DA.SetData(4, obj.Value<double>("martini_upper_rail_diameter_percentage"));
            if (obj["martini_upper_rail_rotation"] != null) DA.SetData(5, obj.Value<double>("martini_upper_rail_rotation"));
            if (obj["martini_upper_rail_chamfer"] != null) DA.SetData(6, obj.Value<bool>("martini_upper_rail_chamfer"));
            if (obj["martini_upper_rail_chamfer_offset"] != null) DA.SetData(7, obj.Value<double>("martini_upper_rail_chamfer_offset"));
            if (obj["martini_upper_rail_external_y"] != null) DA.SetData(8, obj.Value<double>("martini_upper_rail_external_y"));
            if (obj["martini_upper_rail_offset_y"] != null) DA.SetData(9, obj.Value<double>("martini_upper_rail_offset_y"));
            // The connector is always set, even when empty, because BuildConnector returns a
            // dictionary in every case.
            DA.SetData(10, BuildConnector(obj, this));
        }

        /// <summary>Standardised dictionary for the Martini component's Params input (typed values).</summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            // Each key is renamed by dropping the prefix and switching to camel case. For example,
            // {"martini_upper_rail_height_under_girdle": 0.3} becomes {"heightUnderGirdle": 0.3}.
            // Keys outside these ten are not carried over.
            var d = new Dictionary<string, object>();
            if (obj["martini_upper_rail_enable"] != null) d["enable"] = obj.Value<bool>("martini_upper_rail_enable");
            if (obj["martini_upper_rail_height"] != null) d["height"] = obj.Value<double>("martini_upper_rail_height");
            if (obj["martini_upper_rail_width"] != null) d["width"] = obj.Value<double>("martini_upper_rail_width");
            if (obj["martini_upper_rail_height_under_girdle"] != null) d["heightUnderGirdle"] = obj.Value<double>("martini_upper_rail_height_under_girdle");
            if (obj["martini_upper_rail_diameter_percentage"] != null) d["diameterPercentage"] = obj.Value<double>("martini_upper_rail_diameter_percentage");
            if (obj["martini_upper_rail_rotation"] != null) d["rotation"] = obj.Value<double>("martini_upper_rail_rotation");
            if (obj["martini_upper_rail_chamfer"] != null) d["chamfer"] = obj.Value<bool>("martini_upper_rail_chamfer");
            if (obj["martini_upper_rail_chamfer_offset"] != null) d["chamferOffset"] = obj.Value<double>("martini_upper_rail_chamfer_offset");
            if (obj["martini_upper_rail_external_y"] != null) d["externalY"] = obj.Value<double>("martini_upper_rail_external_y");
            if (obj["martini_upper_rail_offset_y"] != null) d["offsetY"] = obj.Value<double>("martini_upper_rail_offset_y");
            return d;
        }

        /// <summary>
        /// Hidden exposure keeps the reader off the toolbar, though it still exists as a component.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.GEMSETTING_MARTINI;
        public override Guid ComponentGuid => new Guid("a1b2c3d4-0004-4a04-9e04-100000000004");
    }
}
