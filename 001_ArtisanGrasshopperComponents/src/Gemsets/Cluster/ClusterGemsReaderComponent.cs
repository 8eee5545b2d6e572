/*
 * Unpacks a cluster gems dictionary, whose keys all start with cluster_gems_, into thirteen typed
 * outputs and one connector dictionary. SolveInstance turns the incoming Dictionary<string,
 * object> into a JObject and sets each output only when its key is present. BuildConnector then
 * re-keys the same values under the short names that ClusterGemsParamComponent writes, so the
 * connector has the same key set as that component's output. An absent or non-dictionary input
 * gives empty value outputs and an empty connector.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    public class ClusterGemsReaderComponent : GH_Component
    {
        public ClusterGemsReaderComponent()
            : base("Cluster Gems Reader", "ClusterGemsReader", "Reads a Cluster gems dictionary and outputs its standard values.", "Readers", "Gemsets") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Item access means SolveInstance runs once per dictionary in the incoming data tree.
            pManager.AddGenericParameter("Cluster Dictionary", "ClusterDict", "Dictionary with cluster parameters.", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Registration order fixes the output indices. The SetData calls use 0 to 12 for these
            // values and 13 for Connector, so any reordering here must be matched in
            // SolveInstance.
            pManager.AddNumberParameter("Gem Size", "Gem Size", "Gem size.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Distance", "Min Distance", "Minimum distance between gems.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Distance To Gem", "Distance To Gem", "Distance to central gem.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Z Position", "Z Position", "Z position of gems.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation", "Rotation", "Rotation.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Fillet Factor", "Fillet Factor", "Fillet factor.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Diameter", "Upper Rail Diameter", "Upper rail diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Move In Z", "Upper Rail Move In Z", "Z offset for upper rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Upper Rail Thread Diameter", "Upper Rail Thread Diameter", "Thread diameter upper rail.", GH_ParamAccess.item);
            // Lower Rail Enable is the only boolean output, and it is read with Value<bool>() to
            // match.
            pManager.AddBooleanParameter("Lower Rail Enable", "Lower Rail Enable", "Enable lower rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Diameter", "Lower Rail Diameter", "Lower rail diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Move In Z", "Lower Rail Move In Z", "Z offset for lower rail.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Lower Rail Thread Diameter", "Lower Rail Thread Diameter", "Thread diameter lower rail.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector", "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a license the method returns before any SetData call, so all fourteen
            // outputs stay empty.
            if (!ArtisanLicense.Require(this)) return;
            // Starting from an empty JObject keeps the lookups below valid when no dictionary
            // arrives. Every indexer then returns null, and only the connector is set, as an empty
            // dictionary.
            var obj = new JObject();
            GH_ObjectWrapper wrapper = null;
            // A failed fetch, a null wrapper or a wrapped value that is not a Dictionary<string,
            // object> all leave obj empty without an error.
            if (DA.GetData(0, ref wrapper) && wrapper?.Value is Dictionary<string, object> inDict)
            {
                // Going through JObject lets Value<T>() convert each stored value, so an integer 3
                // under cluster_gems_rotation comes out as the double 3.0.
                obj = JObject.FromObject(inDict);
            }
            // The null check is needed because the JObject indexer returns null for an absent key.
            // For example, {"cluster_gems_gem_size": 1.5, "cluster_gems_lower_rail_enable": true}
            // sets only Gem Size to 1.5 and Lower Rail Enable to true; the other outputs stay
            // empty.
            if (obj["cluster_gems_gem_size"] != null) DA.SetData(0, obj["cluster_gems_gem_size"].Value<double>());
            if (obj["cluster_gems_min_distance"] != null) DA.SetData(1, obj["cluster_gems_min_distance"].Value<double>());
            if (obj["cluster_gems_distance_to_gem"] != null) DA.SetData(2, obj["cluster_gems_distance_to_gem"].Value<double>());
            if (obj["cluster_gems_z_position"] != null) DA.SetData(3, obj["cluster_gems_z_position"].Value<double>());
            if (obj["cluster_gems_rotation"] != null) DA.SetData(4, obj["cluster_gems_rotation"].Value<double>());
            if (obj["cluster_gems_fillet_factor"] != null) DA.SetData(5, obj["cluster_gems_fillet_factor"].Value<double>());
            if (obj["cluster_gems_upper_rail_diameter"] != null) DA.SetData(6, obj["cluster_gems_upper_rail_diameter"].Value<double>());
            if (obj["cluster_gems_upper_rail_move_in_z"] != null) DA.SetData(7, obj["cluster_gems_upper_rail_move_in_z"].Value<double>());
            if (obj["cluster_gems_upper_rail_thread_diameter"] != null) DA.SetData(8, obj["cluster_gems_upper_rail_thread_diameter"].Value<double>());
            if (obj["cluster_gems_lower_rail_enable"] != null) DA.SetData(9, obj["cluster_gems_lower_rail_enable"].Value<bool>());
            if (obj["cluster_gems_lower_rail_diameter"] != null) DA.SetData(10, obj["cluster_gems_lower_rail_diameter"].Value<double>());
            if (obj["cluster_gems_lower_rail_move_in_z"] != null) DA.SetData(11, obj["cluster_gems_lower_rail_move_in_z"].Value<double>());
            if (obj["cluster_gems_lower_rail_thread_diameter"] != null) DA.SetData(12, obj["cluster_gems_lower_rail_thread_diameter"].Value<double>());
            // The connector is output on every licensed run, even when it is empty, so a
            // dictionary is always available downstream.
            DA.SetData(13, BuildConnector(obj, this));
        }

        /// <summary>
        /// Renames each cluster_gems_ key that is present to the short key used by
        /// ClusterGemsParamComponent. The upper rail maps to suffix 1
        /// (cluster_gems_upper_rail_diameter becomes diameter1) and the lower rail to suffix 2
        /// (cluster_gems_lower_rail_enable becomes enable2). Absent keys are left out, not given
        /// defaults, so the earlier example gives {"gemSize": 1.5, "enable2": true}. The method
        /// reads only obj.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var d = new Dictionary<string, object>();
            if (obj["cluster_gems_gem_size"] != null) d["gemSize"] = obj["cluster_gems_gem_size"].Value<double>();
            if (obj["cluster_gems_min_distance"] != null) d["minDistance"] = obj["cluster_gems_min_distance"].Value<double>();
            if (obj["cluster_gems_distance_to_gem"] != null) d["distanceToGem"] = obj["cluster_gems_distance_to_gem"].Value<double>();
            if (obj["cluster_gems_z_position"] != null) d["zPosition"] = obj["cluster_gems_z_position"].Value<double>();
            if (obj["cluster_gems_rotation"] != null) d["rotation"] = obj["cluster_gems_rotation"].Value<double>();
            if (obj["cluster_gems_fillet_factor"] != null) d["filletFactor"] = obj["cluster_gems_fillet_factor"].Value<double>();
            if (obj["cluster_gems_upper_rail_diameter"] != null) d["diameter1"] = obj["cluster_gems_upper_rail_diameter"].Value<double>();
            if (obj["cluster_gems_upper_rail_move_in_z"] != null) d["moveInZ1"] = obj["cluster_gems_upper_rail_move_in_z"].Value<double>();
            if (obj["cluster_gems_upper_rail_thread_diameter"] != null) d["threadDiameter1"] = obj["cluster_gems_upper_rail_thread_diameter"].Value<double>();
            if (obj["cluster_gems_lower_rail_enable"] != null) d["enable2"] = obj["cluster_gems_lower_rail_enable"].Value<bool>();
            if (obj["cluster_gems_lower_rail_diameter"] != null) d["diameter2"] = obj["cluster_gems_lower_rail_diameter"].Value<double>();
            if (obj["cluster_gems_lower_rail_move_in_z"] != null) d["moveInZ2"] = obj["cluster_gems_lower_rail_move_in_z"].Value<double>();
            if (obj["cluster_gems_lower_rail_thread_diameter"] != null) d["threadDiameter2"] = obj["cluster_gems_lower_rail_thread_diameter"].Value<double>();
            return d;
        }
        /// <summary>
        /// Hidden exposure keeps this reader off the toolbar panels.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLUSTER_GEMS_RAILS;
        /// <summary>
        /// Saved documents identify the component by this GUID, so if it changes, existing files no
        /// longer find it.
        /// </summary>
        public override System.Guid ComponentGuid => new System.Guid("a9de1013-73f6-4315-905e-be95e8accbac");
    }
}
