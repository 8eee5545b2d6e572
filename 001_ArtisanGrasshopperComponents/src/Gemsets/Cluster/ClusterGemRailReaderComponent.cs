/*
 * Unpacks a cluster main gem rail dictionary, whose keys all start with cluster_main_gem_rail_,
 * into nine typed outputs and one connector dictionary. SolveInstance turns the incoming
 * Dictionary<string, object> into a JObject and sets each output only when its key is present. It
 * then hands the same JObject to BuildConnector, which re-keys the values under short camelCase
 * names. Missing keys leave their outputs empty, and a missing or non-dictionary input gives no
 * values and an empty connector.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    public class ClusterGemRailReaderComponent : GH_Component
    {
        public ClusterGemRailReaderComponent()
            : base("Cluster Main Gem Rail Reader", "ClusterMainGemRailReader", "Reads a Cluster main gem rail dictionary and outputs its standard values.", "Readers", "Gemsets") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access means SolveInstance runs once per dictionary in the incoming data tree.
            pManager.AddGenericParameter("Cluster Dictionary", "ClusterDict", "Dictionary with cluster parameters.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Registration order fixes the output indices. The SetData calls in SolveInstance use
            // 0 to 8 for these values and 9 for Connector, so any reordering here must be matched
            // there.
            pManager.AddBooleanParameter("Enable", "Enable", "Enable gem base.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Base width.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Base height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Base rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thread Diameter", "Thread Diameter", "Thread diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Move In Z", "Move In Z", "Z offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rail Inside Gem %", "Rail Inside Gem %", "Rail inside gem percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Height", "Bend Height", "Bend height.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Bend Rotation", "Bend Rotation", "Bend rotation.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before any SetData call, so every output stays
            // empty for this iteration.
            if (!ArtisanLicense.Require(this)) return;
            // Starting from an empty JObject lets the lookups below run even when no dictionary
            // arrives. In that case every indexer returns null, and only the connector is set, as
            // an empty dictionary.
            var obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            // Only a wrapped Dictionary<string, object> is accepted. A failed fetch, a null
            // wrapper or any other wrapped type keeps obj empty instead of raising an error.
            if (DA.GetData(0, ref wrapper) && wrapper?.Value is Dictionary<string, object> inDict)
            {
                // Going through JObject lets Value<T>() do the type conversion, so a stored
                // integer 2 is read out as the double 2.0.
                obj = JObject.FromObject(inDict);
            }
            // Each key is checked first because the JObject indexer returns null for an absent
            // key. For example, {"cluster_main_gem_rail_width": 2.5} on its own sets only Width to
            // 2.5 and leaves the other eight value outputs empty.
            if (obj["cluster_main_gem_rail_enable"] != null) DA.SetData(0, obj["cluster_main_gem_rail_enable"].Value<bool>());
            if (obj["cluster_main_gem_rail_width"] != null) DA.SetData(1, obj["cluster_main_gem_rail_width"].Value<double>());
            if (obj["cluster_main_gem_rail_height"] != null) DA.SetData(2, obj["cluster_main_gem_rail_height"].Value<double>());
            if (obj["cluster_main_gem_rail_rotation"] != null) DA.SetData(3, obj["cluster_main_gem_rail_rotation"].Value<double>());
            if (obj["cluster_main_gem_rail_thread_diameter"] != null) DA.SetData(4, obj["cluster_main_gem_rail_thread_diameter"].Value<double>());
            if (obj["cluster_main_gem_rail_move_in_z"] != null) DA.SetData(5, obj["cluster_main_gem_rail_move_in_z"].Value<double>());
            if (obj["cluster_main_gem_rail_rail_inside_gem_percentage"] != null) DA.SetData(6, obj["cluster_main_gem_rail_rail_inside_gem_percentage"].Value<double>());
            if (obj["cluster_main_gem_rail_bend_height"] != null) DA.SetData(7, obj["cluster_main_gem_rail_bend_height"].Value<double>());
            if (obj["cluster_main_gem_rail_bend_rotation"] != null) DA.SetData(8, obj["cluster_main_gem_rail_bend_rotation"].Value<double>());
            // The connector is written on every run that passes the license check, even when it is
            // empty, so downstream components always receive a dictionary.
            DA.SetData(9, BuildConnector(obj, this));
        }

        /// <summary>
        /// Copies each cluster_main_gem_rail_ key that is present to a short camelCase key; for
        /// example, cluster_main_gem_rail_thread_diameter becomes threadDiameter. Absent keys are
        /// left out instead of being given defaults, so the result holds exactly the keys that
        /// SolveInstance also output. The method reads only obj.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var d = new Dictionary<string, object>();
            if (obj["cluster_main_gem_rail_enable"] != null) d["enable"] = obj["cluster_main_gem_rail_enable"].Value<bool>();
            if (obj["cluster_main_gem_rail_width"] != null) d["width"] = obj["cluster_main_gem_rail_width"].Value<double>();
            if (obj["cluster_main_gem_rail_height"] != null) d["height"] = obj["cluster_main_gem_rail_height"].Value<double>();
            if (obj["cluster_main_gem_rail_rotation"] != null) d["rotation"] = obj["cluster_main_gem_rail_rotation"].Value<double>();
            if (obj["cluster_main_gem_rail_thread_diameter"] != null) d["threadDiameter"] = obj["cluster_main_gem_rail_thread_diameter"].Value<double>();
            if (obj["cluster_main_gem_rail_move_in_z"] != null) d["moveInZ"] = obj["cluster_main_gem_rail_move_in_z"].Value<double>();
            if (obj["cluster_main_gem_rail_rail_inside_gem_percentage"] != null) d["railInsideGemPercentage"] = obj["cluster_main_gem_rail_rail_inside_gem_percentage"].Value<double>();
            if (obj["cluster_main_gem_rail_bend_height"] != null) d["bendHeight"] = obj["cluster_main_gem_rail_bend_height"].Value<double>();
            if (obj["cluster_main_gem_rail_bend_rotation"] != null) d["bendRotation"] = obj["cluster_main_gem_rail_bend_rotation"].Value<double>();
            return d;
        }
        /// <summary>
        /// Hidden exposure keeps this reader off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLUSTER_GEM_BASE;
        /// <summary>
        /// Saved documents identify the component by this GUID, so if it changes, existing files no
        /// longer find it.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("c1d4f8a2-7b3e-4a6c-9e2d-5f8a1b3c6d7e");
    }
}
