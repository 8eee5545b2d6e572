// Stands in for the maker's jewelry geometry kernel (no registry serves it): the halo, hidden halo,
// cluster and trilogy trellis records: ModelRecord.Flatten with the few keys the schemes name otherwise.
using System.Collections.Generic;
using System.Linq;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Models
{
    internal static class RecordKeys
    {
        /// <summary>Keys starting with a "from" prefix start with its "to" instead (pairs in order; a "to" of null drops the key).</summary>
        public static Dictionary<string, object> Rename(Dictionary<string, object> record, params string[] pairs)
        {
            var result = new Dictionary<string, object>();
            foreach (var kv in record)
            {
                string key = kv.Key;
                bool drop = false;
                for (int i = 0; i + 1 < pairs.Length; i += 2)
                    if (key.StartsWith(pairs[i]))
                    {
                        if (pairs[i + 1] == null) drop = true;
                        else key = pairs[i + 1] + key.Substring(pairs[i].Length);
                        break;
                    }
                if (!drop) result[key] = kv.Value;
            }
            return result;
        }
    }

    public static partial class HaloBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Halo halo)
        {
            var r = RecordKeys.Rename(ModelRecord.Flatten(halo, "halo_"),
                "halo_gems_type_prong", "halo_gems_setting_mode", "halo_gems_v_cutters_", "halo_gems_vcutters_",
                "halo_prongs_prong_type", "halo_prongs_type");
            r["halo_gems_drill_enable"] = halo.Gems.DrillType != "NONE";
            return r;
        }
    }

    public static partial class HiddenHaloBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(HiddenHalo halo)
        {
            var r = RecordKeys.Rename(ModelRecord.Flatten(halo, "hidden_halo_"),
                "hidden_halo_prongs_", null, "hidden_halo_second_channel_", "hidden_halo_channel2_", "hidden_halo_gems_v_cutters_", "hidden_halo_gems_vcutters_",
                "hidden_halo_prong_", "hidden_halo_prongs_");
            bool square = (halo.RailShape ?? string.Empty).ToUpperInvariant() == "SQUARE";
            r["hidden_halo_rail_x_length"] = square ? halo.SquareXLength : halo.OvalXLength;
            r["hidden_halo_rail_y_length"] = square ? halo.SquareYLength : halo.OvalYLength;
            if (halo.Prong != null)
            {
                r["hidden_halo_prongs_mode"] = halo.Prong.Mode == BasketProngMode.Claw ? "CLAW" : "CIRCLE";
                r["hidden_halo_prongs_style"] = halo.Prong.SteppedProng ? "STEPPED" : halo.Prong.StraightProng ? "STRAIGHT" : "BEND";
            }
            r["hidden_halo_prongs_offset"] = halo.ProngOffset;
            return r;
        }
    }

    public static partial class ClusterBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Cluster cluster) =>
            RecordKeys.Rename(ModelRecord.Flatten(cluster, "cluster_"),
                "cluster_gems_rail_diameter1", "cluster_gems_upper_rail_diameter", "cluster_gems_rail_move_in_z1", "cluster_gems_upper_rail_move_in_z",
                "cluster_gems_rail_thread_diameter1", "cluster_gems_upper_rail_thread_diameter", "cluster_gems_rail_enable2", "cluster_gems_lower_rail_enable",
                "cluster_gems_rail_diameter2", "cluster_gems_lower_rail_diameter", "cluster_gems_rail_move_in_z2", "cluster_gems_lower_rail_move_in_z",
                "cluster_gems_rail_thread_diameter2", "cluster_gems_lower_rail_thread_diameter", "cluster_prongs_prongs_type", "cluster_prongs_type",
                "cluster_prongs_int_gems_extension_for_manufacturing", "cluster_prongs_int_gems_extension",
                "cluster_prongs_ext_gems_extension_for_manufacturing", "cluster_prongs_ext_gems_extension",
                "cluster_prongs_central_gems_extension_for_manufacturing", "cluster_prongs_cen_gems_extension",
                "cluster_prongs_central_", "cluster_prongs_cen_", "cluster_gem_base_", "cluster_main_gem_rail_",
                "cluster_center_prongs_enabled", "cluster_center_prongs_enable");
    }

    public static partial class TrilogyTrellisBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(TrilogyTrellis trellis) => ModelRecord.Flatten(trellis, "trilogy_trellis_");
    }
}
