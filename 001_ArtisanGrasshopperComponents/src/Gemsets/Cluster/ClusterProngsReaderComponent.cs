/*
 * Unpacks a cluster-prongs dictionary into eighteen separate Grasshopper value outputs plus one
 * connector dictionary. SolveInstance converts the wrapped Dictionary<string, object> to a JObject
 * and removes properties holding JSON null. It then sends each cluster_prongs_* key that is
 * present to its fixed output index, leaving outputs for absent keys unset. BuildConnector reads
 * the same keys from the same JObject and renames them to camelCase for the Params component, so
 * the individual outputs and the connector always agree on which values exist. Input that is not a
 * dictionary leaves the JObject empty: every value output stays unset and the connector is an
 * empty dictionary.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Gemsets.Cluster
{
    /// <summary>
    /// Reads a Cluster <c>cluster_prongs</c> sub-object and exposes its
    /// 18 scalar properties as individual output parameters. A 19th output
    /// re-packages the same values as a dictionary so it can be wired
    /// straight into the Params component.
    /// </summary>
    public class ClusterProngsReaderComponent : GH_Component
    {
        /// <summary>
        /// Registered under the Readers tab in the Gemsets panel.
        /// </summary>
        public ClusterProngsReaderComponent()
            : base(
               "Cluster Prongs Reader",
               "ClusterProngsReader",
               "Reads a Cluster prongs dictionary and outputs its standard values.",
               "Readers",
               "Gemsets"
            )
        { }

        /// <summary>
        /// The single input, read at index 0. Only a wrapped Dictionary&lt;string, object&gt; is
        /// used.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Cluster Dictionary", "ClusterDict",
                "Dictionary with cluster parameters.", GH_ParamAccess.item);
        }

        /// <summary>
        /// The order of these calls fixes indices 0 to 18 used by SetData in SolveInstance.
        /// Inserting or reordering an output means renumbering those calls. Number is the only
        /// integer output and Prongs Type the only text output.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Number", "Number", "Number of prongs.", GH_ParamAccess.item);
            pManager.AddTextParameter("Prongs Type", "Prongs Type", "Type of prongs.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Diameter", "Int Diameter", "Internal prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Distance", "Int Distance", "Internal prong distance.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Height Over Girdle", "Int Height Over Girdle", "Height over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Height Under Girdle", "Int Height Under Girdle", "Height under girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Move In Z", "Int Move In Z", "Z offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Int Gems Extension", "Int Gems Extension", "Extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Diameter", "Ext Diameter", "External prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Distance", "Ext Distance", "External prong distance.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Height Over Girdle", "Ext Height Over Girdle", "Height over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Move In Z", "Ext Move In Z", "Z offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ext Gems Extension", "Ext Gems Extension", "Extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Diameter", "Central Diameter", "Central prong diameter.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Gem Inside", "Central Gem Inside", "Gem inside percentage.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Height Over Girdle", "Central Height Over Girdle", "Height over girdle.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Move In Z", "Central Move In Z", "Z offset.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Central Gems Extension", "Central Gems Extension", "Extension for manufacturing.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Connector", "Connector",
                "All values as dictionary for direct connection to the Params component.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // If the license check fails, the solve stops with all outputs unset.
            if (!ArtisanLicense.Require(this)) return;
            // Starts empty, so a missing or non-dictionary input still runs every lookup and
            // yields an empty connector.
            JObject obj = new JObject();
            GH_ObjectWrapper wrapper = null;

            if (DA.GetData(0, ref wrapper) &&
                wrapper?.Value is Dictionary<string, object> dict)
            {
                // Properties() is copied into a list first, so prop.Remove() does not change the
                // sequence being enumerated. With JSON-null entries gone, the != null checks below
                // mean "key present with a value".
                obj = JObject.FromObject(dict);
                foreach (var prop in new List<JProperty>(obj.Properties()))
                    if (prop.Value.Type == JTokenType.Null) prop.Remove();
            }

            // The indexer returns null for a missing key, and keys holding JSON null were removed
            // above; a key holding a non-numeric string still reaches Value<int> and throws.
            if (obj["cluster_prongs_number"] != null)
                DA.SetData(0, obj.Value<int>("cluster_prongs_number"));
            // Passed through exactly as read, with no trimming or case change.
            if (obj["cluster_prongs_type"] != null)
                DA.SetData(1, obj.Value<string>("cluster_prongs_type"));
            // Double outputs also accept integer tokens, so a stored 2 comes out as 2.0.
            if (obj["cluster_prongs_int_diameter"] != null)
                DA.SetData(2, obj.Value<double>("cluster_prongs_int_diameter"));
            if (obj["cluster_prongs_int_distance"] != null)
                DA.SetData(3, obj.Value<double>("cluster_prongs_int_distance"));
            if (obj["cluster_prongs_int_height_over_girdle"] != null)
                DA.SetData(4, obj.Value<double>("cluster_prongs_int_height_over_girdle"));
            if (obj["cluster_prongs_int_height_under_girdle"] != null)
                DA.SetData(5, obj.Value<double>("cluster_prongs_int_height_under_girdle"));
            if (obj["cluster_prongs_int_move_in_z"] != null)
                DA.SetData(6, obj.Value<double>("cluster_prongs_int_move_in_z"));
            if (obj["cluster_prongs_int_gems_extension"] != null)
                DA.SetData(7, obj.Value<double>("cluster_prongs_int_gems_extension"));
            // Indices 8 to 12 hold the external prongs. This group has no height-under-girdle
            // value, unlike the internal group at 2 to 7.
            if (obj["cluster_prongs_ext_diameter"] != null)
                DA.SetData(8, obj.Value<double>("cluster_prongs_ext_diameter"));
            if (obj["cluster_prongs_ext_distance"] != null)
                DA.SetData(9, obj.Value<double>("cluster_prongs_ext_distance"));
            if (obj["cluster_prongs_ext_height_over_girdle"] != null)
                DA.SetData(10, obj.Value<double>("cluster_prongs_ext_height_over_girdle"));
            if (obj["cluster_prongs_ext_move_in_z"] != null)
                DA.SetData(11, obj.Value<double>("cluster_prongs_ext_move_in_z"));
            if (obj["cluster_prongs_ext_gems_extension"] != null)
                DA.SetData(12, obj.Value<double>("cluster_prongs_ext_gems_extension"));
            // Indices 13 to 17 hold the central prong. Gem-inside takes the place of the distance
            // value used by the other groups.
            if (obj["cluster_prongs_cen_diameter"] != null)
                DA.SetData(13, obj.Value<double>("cluster_prongs_cen_diameter"));
            if (obj["cluster_prongs_cen_gem_inside"] != null)
                DA.SetData(14, obj.Value<double>("cluster_prongs_cen_gem_inside"));
            if (obj["cluster_prongs_cen_height_over_girdle"] != null)
                DA.SetData(15, obj.Value<double>("cluster_prongs_cen_height_over_girdle"));
            if (obj["cluster_prongs_cen_move_in_z"] != null)
                DA.SetData(16, obj.Value<double>("cluster_prongs_cen_move_in_z"));
            if (obj["cluster_prongs_cen_gems_extension"] != null)
                DA.SetData(17, obj.Value<double>("cluster_prongs_cen_gems_extension"));

            // The connector is set on every solve, even when it is empty, so anything wired
            // downstream always receives a dictionary.
            DA.SetData(18, BuildConnector(obj, this));
        }

        /// <summary>
        /// Maps each present cluster_prongs_* key to a camelCase key: the prefix is dropped,
        /// underscores are removed, and "cen" becomes "central". For example,
        /// cluster_prongs_cen_gem_inside becomes centralGemInside and cluster_prongs_int_move_in_z
        /// becomes intMoveInZ. Absent keys are left out rather than filled with defaults. It relies
        /// on JSON-null properties already being removed, as SolveInstance does.
        /// </summary>
        internal static Dictionary<string, object> BuildConnector(JObject obj, GH_Component host)
        {
            var dict = new Dictionary<string, object>();
            // number is the only integer entry and prongsType the only string entry; every other
            // entry is a double.
            if (obj["cluster_prongs_number"] != null)
                dict["number"] = obj.Value<int>("cluster_prongs_number");
            if (obj["cluster_prongs_type"] != null)
                dict["prongsType"] = obj.Value<string>("cluster_prongs_type");
            if (obj["cluster_prongs_int_diameter"] != null)
                dict["intDiameter"] = obj.Value<double>("cluster_prongs_int_diameter");
            if (obj["cluster_prongs_int_distance"] != null)
                dict["intDistance"] = obj.Value<double>("cluster_prongs_int_distance");
            if (obj["cluster_prongs_int_height_over_girdle"] != null)
                dict["intHeightOverGirdle"] = obj.Value<double>("cluster_prongs_int_height_over_girdle");
            if (obj["cluster_prongs_int_height_under_girdle"] != null)
                dict["intHeightUnderGirdle"] = obj.Value<double>("cluster_prongs_int_height_under_girdle");
            if (obj["cluster_prongs_int_move_in_z"] != null)
                dict["intMoveInZ"] = obj.Value<double>("cluster_prongs_int_move_in_z");
            if (obj["cluster_prongs_int_gems_extension"] != null)
                dict["intGemsExtension"] = obj.Value<double>("cluster_prongs_int_gems_extension");
            if (obj["cluster_prongs_ext_diameter"] != null)
                dict["extDiameter"] = obj.Value<double>("cluster_prongs_ext_diameter");
            if (obj["cluster_prongs_ext_distance"] != null)
                dict["extDistance"] = obj.Value<double>("cluster_prongs_ext_distance");
            if (obj["cluster_prongs_ext_height_over_girdle"] != null)
                dict["extHeightOverGirdle"] = obj.Value<double>("cluster_prongs_ext_height_over_girdle");
            if (obj["cluster_prongs_ext_move_in_z"] != null)
                dict["extMoveInZ"] = obj.Value<double>("cluster_prongs_ext_move_in_z");
            if (obj["cluster_prongs_ext_gems_extension"] != null)
                dict["extGemsExtension"] = obj.Value<double>("cluster_prongs_ext_gems_extension");
            // Central keys use the "central" prefix here, even though the source keys use "cen".
            if (obj["cluster_prongs_cen_diameter"] != null)
                dict["centralDiameter"] = obj.Value<double>("cluster_prongs_cen_diameter");
            if (obj["cluster_prongs_cen_gem_inside"] != null)
                dict["centralGemInside"] = obj.Value<double>("cluster_prongs_cen_gem_inside");
            if (obj["cluster_prongs_cen_height_over_girdle"] != null)
                dict["centralHeightOverGirdle"] = obj.Value<double>("cluster_prongs_cen_height_over_girdle");
            if (obj["cluster_prongs_cen_move_in_z"] != null)
                dict["centralMoveInZ"] = obj.Value<double>("cluster_prongs_cen_move_in_z");
            if (obj["cluster_prongs_cen_gems_extension"] != null)
                dict["centralGemsExtension"] = obj.Value<double>("cluster_prongs_cen_gems_extension");
            // A new dictionary is built on each call, so no state is shared between solves.
            return dict;
        }

        /// <summary>
        /// Hidden from the toolbar, but still available to definitions that already contain it.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.hidden;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.CLUSTER_PRONGS;
        /// <summary>
        /// The GUID must stay constant, because saved definitions locate this component by it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("9d53d530-aa93-46ef-b33d-48d95eaf8820"); }
        }
    }
}
