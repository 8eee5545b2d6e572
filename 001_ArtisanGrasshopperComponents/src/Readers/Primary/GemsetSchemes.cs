/*
 * Holds fixed maps from node key to a value type name ("string", "double", "integer" or
 * "boolean"), one map per gemset type plus a small shared map, and turns them into indented JSON
 * objects whose keys carry the "gemset." prefix. ByType picks one type's map from the enum.
 * ForType writes the shared material entry plus that one map. Full writes style, material and all
 * nine type maps into a single object. Both JSON paths go through ToJson, which writes the chosen
 * shared entries first and then each group in argument order. The maps are static readonly fields
 * that no method changes, and no initializer refers to another field, so their textual order in
 * the class has no effect.
 */
using System;
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Readers.Primary;

// Per-gemset-type info-node schemes, grouped by the type enum.
// Self-contained static IReadOnlyDictionary<string,string> — Common
// (style + material) + the choice group for the enum's model type.
internal static class GemsetSchemes
{
  /// <summary>
  /// ToJson adds this prefix to every key it writes, so a map key "bezel_height" comes out as
  /// "gemset.bezel_height". The dictionaries themselves hold bare keys, so callers of ByType get
  /// unprefixed keys and must add the prefix themselves if they compare against JSON produced here.
  /// </summary>
  public const string Prefix = "gemset.";

  /// <summary>
  /// Holds the entries that belong to no single gemset type. ToJson reads them through the indexer,
  /// so every key passed in its commonKeys argument must exist here, or the lookup throws
  /// KeyNotFoundException. The two callers pass only "style" and "material", both present.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Common = new Dictionary<string, string>
  {
    ["style"] = "string",
    ["material"] = "string",
  };

  /// <summary>
  /// Maps an enum value to its static dictionary and returns the shared instance, not a new one, on
  /// every call. Each of the nine members listed in the switch has its own arm. Any other value,
  /// such as an integer cast to GemsetType with no arm, reaches the discard and throws
  /// ArgumentOutOfRangeException carrying that value. A new gemset type therefore needs a new arm
  /// here as well as its own dictionary, or ByType and ForType throw for it.
  /// </summary>
  public static IReadOnlyDictionary<string, string> ByType(GemsetType type)
  {
    return type switch
    {
      GemsetType.Bezel => Bezel,
      GemsetType.Halo => Halo,
      GemsetType.Trellis => Trellis,
      GemsetType.Tulip => Tulip,
      GemsetType.Basket => Basket,
      GemsetType.Cluster => Cluster,
      GemsetType.Peghead => Peghead,
      GemsetType.Martini => Martini,
      GemsetType.HiddenHalo => HiddenHalo,
      _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
    };
  }

  /// <summary>
  /// Builds the JSON for one gemset type: the material entry from Common, then that type's own map.
  /// Style is not written here; only Full includes it. For GemsetType.Peghead the object starts
  /// with "gemset.material": "string" and then holds the Peghead entries, such as
  /// "gemset.peghead_enable": "boolean" and "gemset.peghead_number_of_prongs": "integer". For a
  /// value with no switch arm, ByType throws before any JSON is built.
  /// </summary>
  public static string ForType(GemsetType type)
  {
    // ByType runs first, and its map becomes the only element of ToJson's params array. The result
    // therefore holds exactly one shared entry plus one group.
    return ToJson(new[] { "material" }, ByType(type));
  }

  /// <summary>
  /// Builds one JSON object holding style, material and every group that ByType can return. Each
  /// group's keys begin with their own leading word (bezel_, halo_, trellis_, tulip_, basket_,
  /// cluster_, peghead_, martini_, hidden_halo_), so no later group overwrites an entry from an
  /// earlier one. Halo's "halo_channel_height" and HiddenHalo's "hidden_halo_channel_height" stay
  /// two separate properties.
  /// </summary>
  public static string Full()
  {
    // The groups are passed directly, not through ByType. A group added to the switch must also be
    // added to this list, or Full silently leaves its keys out. The argument order decides the
    // order of properties in the output, because ToJson writes the groups in sequence into a
    // JObject that keeps properties in the order they were added.
    return ToJson(new[] { "style", "material" },
      Bezel, Halo, Trellis, Tulip, Basket, Cluster, Peghead, Martini, HiddenHalo);
  }

  /// <summary>
  /// Flattens the chosen shared entries and any number of groups into a single JSON object mapping
  /// prefixed key to type name. Properties are written through the JObject indexer, which replaces
  /// an existing property instead of throwing. If two groups ever shared a key, the later group's
  /// type name would win with no error, and the property would keep the position where it was first
  /// written. With no groups the result holds only the shared entries. With an empty commonKeys and
  /// no groups the result is an empty object, "{}".
  /// </summary>
  static string ToJson(
    IEnumerable<string> commonKeys, params IReadOnlyDictionary<string, string>[] groups)
  {
    // JObject comes from Newtonsoft.Json.Linq and keeps properties in insertion order. That order
    // is what puts the shared entries ahead of the group entries in the text.
    var o = new Newtonsoft.Json.Linq.JObject();
    // Shared entries go in first so they head the output. A key that Common lacks throws here
    // before any group is written. Each string value is stored as a JSON string token through
    // Json.NET's implicit conversion.
    foreach (var k in commonKeys) o[Prefix + k] = Common[k];
    // Groups are written in params order, and each group's entries in the order its dictionary
    // enumerates them. The "gemset." prefix is added at this point rather than stored in the maps.
    // For example, Trellis's "trellis_rotate_90" becomes the property "gemset.trellis_rotate_90"
    // with the value "boolean".
    foreach (var g in groups)
      foreach (var kv in g) o[Prefix + kv.Key] = kv.Value;
    // Indented formatting puts each property on its own line inside the braces, so the returned
    // text spans several lines, not one. The method returns a string, not the JObject, so ForType
    // and Full each give their callers plain JSON text.
    return o.ToString(Newtonsoft.Json.Formatting.Indented);
  }

  /// <summary>
  /// Keys in this map all start with "bezel_" and stay distinct from every other group once
  /// prefixed. Each map is filled with indexer initializers, so a key repeated inside one
  /// initializer replaces the earlier entry instead of throwing, as Add would. When editing any of
  /// these maps, check that a new key is not already listed, or an earlier type name is lost
  /// without warning. The integer entries here are bezel_airgap_number, bezel_cutter_number and
  /// bezel_support.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Bezel = new Dictionary<string, string>
  {
    ["bezel_airgap_enable"] = "boolean",
    ["bezel_airgap_height"] = "double",
    ["bezel_airgap_move_in_vertical"] = "double",
    ["bezel_airgap_number"] = "integer",
    ["bezel_airgap_profile"] = "string",
    ["bezel_airgap_profile_asset"] = "string",
    ["bezel_airgap_rotation"] = "double",
    ["bezel_airgap_rotation_global"] = "double",
    ["bezel_airgap_rotation_v"] = "double",
    ["bezel_airgap_width"] = "double",
    ["bezel_bottom_width"] = "double",
    ["bezel_cutter_enable"] = "boolean",
    ["bezel_cutter_height"] = "double",
    ["bezel_cutter_move_in_vertical"] = "double",
    ["bezel_cutter_number"] = "integer",
    ["bezel_cutter_profile"] = "string",
    ["bezel_cutter_profile_asset"] = "string",
    ["bezel_cutter_rotation"] = "double",
    ["bezel_cutter_rotation_global"] = "double",
    ["bezel_cutter_rotation_v"] = "double",
    ["bezel_cutter_width"] = "double",
    ["bezel_gem_inside"] = "double",
    ["bezel_girdle_height"] = "double",
    ["bezel_girdle_width"] = "double",
    ["bezel_height"] = "double",
    ["bezel_profile"] = "string",
    ["bezel_profile_asset"] = "string",
    ["bezel_seat_width"] = "double",
    ["bezel_support"] = "integer",
    ["bezel_support_thickness"] = "double",
    ["bezel_support_width"] = "double",
    ["bezel_wall_angle"] = "double",
    ["bezel_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Halo. Its keys start with "halo_", a different leading
  /// string from HiddenHalo's "hidden_halo_", so the two groups never collide in Full even where
  /// the rest of a name matches. The integer entries are halo_prongs_cap_claw_on_curve and
  /// halo_prongs_number_of_prongs. All others are double, string or boolean.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Halo = new Dictionary<string, string>
  {
    ["halo_channel_bright_cut"] = "double",
    ["halo_channel_distance_to_gem"] = "double",
    ["halo_channel_fillet_factor"] = "double",
    ["halo_channel_height"] = "double",
    ["halo_channel_inner_height"] = "double",
    ["halo_channel_inner_width"] = "double",
    ["halo_channel_position_z"] = "double",
    ["halo_channel_profile"] = "string",
    ["halo_channel_profile_asset"] = "string",
    ["halo_channel_rotation"] = "double",
    ["halo_channel_width"] = "double",
    ["halo_gems_automatic_prong_size"] = "boolean",
    ["halo_gems_boolean_cutters"] = "boolean",
    ["halo_gems_cutters_enable"] = "boolean",
    ["halo_gems_cutters_end_height"] = "double",
    ["halo_gems_cutters_end_width"] = "double",
    ["halo_gems_cutters_keep"] = "boolean",
    ["halo_gems_cutters_length"] = "double",
    ["halo_gems_cutters_over_girdle"] = "double",
    ["halo_gems_cutters_over_girdle_middle"] = "double",
    ["halo_gems_cutters_shape"] = "string",
    ["halo_gems_cutters_shape_factor"] = "double",
    ["halo_gems_cutters_start_height"] = "double",
    ["halo_gems_cutters_start_width"] = "double",
    ["halo_gems_drill_enable"] = "boolean",
    ["halo_gems_drill_height"] = "double",
    ["halo_gems_drill_type"] = "string",
    ["halo_gems_drill_width"] = "double",
    ["halo_gems_enable_double_prong_setting"] = "boolean",
    ["halo_gems_enable_scallop_remove_channel"] = "boolean",
    ["halo_gems_extension_for_manufacturing"] = "double",
    ["halo_gems_fillet_factor"] = "double",
    ["halo_gems_gem_inside"] = "double",
    ["halo_gems_gem_size"] = "double",
    ["halo_gems_height_gem"] = "double",
    ["halo_gems_height_prong"] = "double",
    ["halo_gems_min_distance"] = "double",
    ["halo_gems_prong_external_diameter"] = "double",
    ["halo_gems_prong_height"] = "double",
    ["halo_gems_prong_internal_diameter"] = "double",
    ["halo_gems_rail_height"] = "double",
    ["halo_gems_rail_width"] = "double",
    ["halo_gems_setting_mode"] = "string",
    ["halo_gems_vcutters_enable"] = "boolean",
    ["halo_gems_vcutters_end_height"] = "double",
    ["halo_gems_vcutters_end_width"] = "double",
    ["halo_gems_vcutters_keep"] = "boolean",
    ["halo_gems_vcutters_length"] = "double",
    ["halo_gems_vcutters_over_girdle"] = "double",
    ["halo_gems_vcutters_start_height"] = "double",
    ["halo_gems_vcutters_start_width"] = "double",
    ["halo_gems_vertical"] = "double",
    ["halo_gems_width_gem"] = "double",
    ["halo_gems_width_prong"] = "double",
    ["halo_prongs_cap_bump"] = "double",
    ["halo_prongs_cap_claw_height"] = "double",
    ["halo_prongs_cap_claw_inside"] = "double",
    ["halo_prongs_cap_claw_on_curve"] = "integer",
    ["halo_prongs_cap_claw_tension"] = "double",
    ["halo_prongs_cap_claw_tip_distance"] = "double",
    ["halo_prongs_cap_claw_tip_height"] = "double",
    ["halo_prongs_cap_claw_tip_width"] = "double",
    ["halo_prongs_cap_mode"] = "string",
    ["halo_prongs_diameter"] = "double",
    ["halo_prongs_extend_to_bridge"] = "boolean",
    ["halo_prongs_extension_for_manufacturing"] = "double",
    ["halo_prongs_external_diameter"] = "double",
    ["halo_prongs_gem_inside"] = "double",
    ["halo_prongs_height_over_girdle"] = "double",
    ["halo_prongs_height_to_bridge"] = "double",
    ["halo_prongs_internal_diameter"] = "double",
    ["halo_prongs_mode"] = "string",
    ["halo_prongs_move_in_z"] = "double",
    ["halo_prongs_number_of_prongs"] = "integer",
    ["halo_prongs_rotation"] = "double",
    ["halo_prongs_straight_bridge"] = "boolean",
    ["halo_prongs_type"] = "string",
    ["halo_prongs_overlap"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Trellis. Every key starts with "trellis_". It holds no
  /// integer entries, only double, string and boolean, so code that switches on the type name never
  /// sees "integer" for a trellis key.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Trellis = new Dictionary<string, string>
  {
    ["trellis_curve_vertical_separation"] = "double",
    ["trellis_prongs_bend_inside"] = "double",
    ["trellis_prongs_birth_separation_y"] = "double",
    ["trellis_prongs_bottom_height"] = "double",
    ["trellis_prongs_bottom_profile"] = "string",
    ["trellis_prongs_bottom_width"] = "double",
    ["trellis_prongs_bulge_end_1"] = "double",
    ["trellis_prongs_bulge_end_2"] = "double",
    ["trellis_prongs_bulge_start_1"] = "double",
    ["trellis_prongs_bulge_start_2"] = "double",
    ["trellis_prongs_claw_cap_distance"] = "double",
    ["trellis_prongs_claw_cap_height"] = "double",
    ["trellis_prongs_claw_tip_smoothness"] = "double",
    ["trellis_prongs_claw_tip_width"] = "double",
    ["trellis_prongs_diameter"] = "double",
    ["trellis_prongs_diameter_top"] = "double",
    ["trellis_prongs_extension_for_manufacturing"] = "double",
    ["trellis_prongs_face_tangent"] = "boolean",
    ["trellis_prongs_gem_inside"] = "double",
    ["trellis_prongs_middle_offset_1"] = "double",
    ["trellis_prongs_middle_offset_2"] = "double",
    ["trellis_prongs_mode"] = "string",
    ["trellis_prongs_opening_angle"] = "double",
    ["trellis_prongs_over_girdle"] = "double",
    ["trellis_prongs_ring_separation_y"] = "double",
    ["trellis_prongs_top_vertical"] = "double",
    ["trellis_rotate_90"] = "boolean",
    ["trellis_top_profile"] = "string",
    ["trellis_top_profile_gem_inside"] = "boolean",
    ["trellis_top_profile_height"] = "double",
    ["trellis_top_profile_width"] = "double",
    ["trellis_upper_rail_chamfer"] = "boolean",
    ["trellis_upper_rail_chamfer_offset"] = "double",
    ["trellis_upper_rail_enable"] = "boolean",
    ["trellis_upper_rail_external_x"] = "double",
    ["trellis_upper_rail_external_y"] = "double",
    ["trellis_upper_rail_height"] = "double",
    ["trellis_upper_rail_height_under_girdle"] = "double",
    ["trellis_upper_rail_mode"] = "string",
    ["trellis_upper_rail_offset_y"] = "double",
    ["trellis_upper_rail_rotation"] = "double",
    ["trellis_upper_rail_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Tulip. Keys split into "tulip_ornament_" and
  /// "tulip_prong_" entries. Within the ornament entries, the "tulip_ornament_leaf_y_" names repeat
  /// many suffixes of the plain ornament names, such as length, opening and smooth, under their own
  /// keys. tulip_prong_number is the only integer entry here.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Tulip = new Dictionary<string, string>
  {
    ["tulip_ornament_arch_height"] = "double",
    ["tulip_ornament_attach_param"] = "double",
    ["tulip_ornament_bottom_gem_inside"] = "double",
    ["tulip_ornament_bottom_z"] = "double",
    ["tulip_ornament_curvature_position"] = "double",
    ["tulip_ornament_diameter"] = "double",
    ["tulip_ornament_leaf_per_axis"] = "boolean",
    ["tulip_ornament_leaf_y_bottom_gem_inside"] = "double",
    ["tulip_ornament_leaf_y_bottom_z"] = "double",
    ["tulip_ornament_leaf_y_curvature_position"] = "double",
    ["tulip_ornament_leaf_y_length"] = "double",
    ["tulip_ornament_leaf_y_middle_inside"] = "double",
    ["tulip_ornament_leaf_y_move_in_z"] = "double",
    ["tulip_ornament_leaf_y_opening"] = "double",
    ["tulip_ornament_leaf_y_smooth"] = "double",
    ["tulip_ornament_leaf_y_top_bottom_width"] = "double",
    ["tulip_ornament_leaf_y_top_gem_inside"] = "double",
    ["tulip_ornament_leaf_y_top_z"] = "double",
    ["tulip_ornament_length"] = "double",
    ["tulip_ornament_middle_inside"] = "double",
    ["tulip_ornament_move_in_z"] = "double",
    ["tulip_ornament_opening"] = "double",
    ["tulip_ornament_placement"] = "string",
    ["tulip_ornament_smooth"] = "double",
    ["tulip_ornament_tip_inside"] = "double",
    ["tulip_ornament_top_bottom_width"] = "double",
    ["tulip_ornament_top_gem_inside"] = "double",
    ["tulip_ornament_top_z"] = "double",
    ["tulip_ornament_type"] = "string",
    ["tulip_prong_bulge_close_bottom"] = "double",
    ["tulip_prong_bulge_close_top"] = "double",
    ["tulip_prong_bulge_inside"] = "double",
    ["tulip_prong_bulge_position"] = "double",
    ["tulip_prong_bulge_spread"] = "double",
    ["tulip_prong_cap_distance_to_center"] = "double",
    ["tulip_prong_cap_height"] = "double",
    ["tulip_prong_depth_bulge"] = "double",
    ["tulip_prong_extension_for_manufacturing"] = "double",
    ["tulip_prong_gem_inside"] = "double",
    ["tulip_prong_height"] = "double",
    ["tulip_prong_mode"] = "string",
    ["tulip_prong_move_in_z"] = "double",
    ["tulip_prong_number"] = "integer",
    ["tulip_prong_pipe_diameter"] = "double",
    ["tulip_prong_pipe_diameter_top"] = "double",
    ["tulip_prong_tip_cap"] = "double",
    ["tulip_prong_tip_smoothness"] = "double",
    ["tulip_prong_tip_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Basket. Many entries appear under both
  /// "basket_base_rail_" and "basket_upper_rail_" with the same suffix, such as gems_count,
  /// gems_drill_shape and rotation. The two sets are not identical: flush_fit entries and move_in_z
  /// exist only for the base rail, while chamfer entries and height_under_girdle exist only for the
  /// upper rail. A key added to one side is not added to the other.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Basket = new Dictionary<string, string>
  {
    ["basket_base_rail_diameter_percentage"] = "double",
    ["basket_base_rail_enable"] = "boolean",
    ["basket_base_rail_flush_fit"] = "boolean",
    ["basket_base_rail_flush_fit_angle"] = "double",
    ["basket_base_rail_flush_fit_bend"] = "double",
    ["basket_base_rail_flush_fit_offset"] = "double",
    ["basket_base_rail_flush_fit_round_foot"] = "boolean",
    ["basket_base_rail_gems_bright_cut"] = "double",
    ["basket_base_rail_gems_count"] = "integer",
    ["basket_base_rail_gems_drill_allow_intersection"] = "boolean",
    ["basket_base_rail_gems_drill_enable"] = "boolean",
    ["basket_base_rail_gems_drill_height"] = "double",
    ["basket_base_rail_gems_drill_shape"] = "string",
    ["basket_base_rail_gems_drill_width"] = "double",
    ["basket_base_rail_gems_enable"] = "boolean",
    ["basket_base_rail_gems_gem_shape"] = "string",
    ["basket_base_rail_gems_gem_size"] = "double",
    ["basket_base_rail_gems_gem_vertical"] = "double",
    ["basket_base_rail_gems_inner_depth"] = "double",
    ["basket_base_rail_gems_inner_width"] = "double",
    ["basket_base_rail_gems_margin"] = "double",
    ["basket_base_rail_gems_min_distance"] = "double",
    ["basket_base_rail_gems_mode"] = "string",
    ["basket_base_rail_gems_prong_automatic_diameter"] = "boolean",
    ["basket_base_rail_gems_prong_automatic_distance"] = "boolean",
    ["basket_base_rail_gems_prong_diameter"] = "double",
    ["basket_base_rail_gems_prong_distance"] = "double",
    ["basket_base_rail_gems_prong_extension_for_mfg"] = "double",
    ["basket_base_rail_gems_prong_gem_inside"] = "double",
    ["basket_base_rail_gems_prong_height"] = "double",
    ["basket_base_rail_gems_remove_channel"] = "boolean",
    ["basket_base_rail_gems_setting_mode"] = "string",
    ["basket_base_rail_height"] = "double",
    ["basket_base_rail_move_in_z"] = "double",
    ["basket_base_rail_profile"] = "string",
    ["basket_base_rail_rotation"] = "double",
    ["basket_base_rail_width"] = "double",
    ["basket_prong_cap_bump"] = "double",
    ["basket_prong_claw_gem_inside"] = "double",
    ["basket_prong_claw_height"] = "double",
    ["basket_prong_claw_on_curve"] = "integer",
    ["basket_prong_claw_tension"] = "double",
    ["basket_prong_diameter_bottom"] = "double",
    ["basket_prong_diameter_girdle"] = "double",
    ["basket_prong_diameter_top"] = "double",
    ["basket_prong_height"] = "double",
    ["basket_prong_height_over_girdle"] = "double",
    ["basket_prong_number"] = "integer",
    ["basket_prong_overlap"] = "double",
    ["basket_prong_profile"] = "string",
    ["basket_prong_profile_asset"] = "string",
    ["basket_prong_rotation"] = "double",
    ["basket_prong_straight"] = "boolean",
    ["basket_prong_type"] = "string",
    ["basket_prong_v_arm_length"] = "double",
    ["basket_prong_v_prongs"] = "boolean",
    ["basket_prong_v_thickness"] = "double",
    ["basket_upper_rail_chamfer"] = "boolean",
    ["basket_upper_rail_chamfer_offset"] = "double",
    ["basket_upper_rail_diameter_percentage"] = "double",
    ["basket_upper_rail_enable"] = "boolean",
    ["basket_upper_rail_gems_bright_cut"] = "double",
    ["basket_upper_rail_gems_count"] = "integer",
    ["basket_upper_rail_gems_drill_allow_intersection"] = "boolean",
    ["basket_upper_rail_gems_drill_enable"] = "boolean",
    ["basket_upper_rail_gems_drill_height"] = "double",
    ["basket_upper_rail_gems_drill_shape"] = "string",
    ["basket_upper_rail_gems_drill_width"] = "double",
    ["basket_upper_rail_gems_enable"] = "boolean",
    ["basket_upper_rail_gems_gem_shape"] = "string",
    ["basket_upper_rail_gems_gem_size"] = "double",
    ["basket_upper_rail_gems_gem_vertical"] = "double",
    ["basket_upper_rail_gems_inner_depth"] = "double",
    ["basket_upper_rail_gems_inner_width"] = "double",
    ["basket_upper_rail_gems_margin"] = "double",
    ["basket_upper_rail_gems_min_distance"] = "double",
    ["basket_upper_rail_gems_mode"] = "string",
    ["basket_upper_rail_gems_prong_automatic_diameter"] = "boolean",
    ["basket_upper_rail_gems_prong_automatic_distance"] = "boolean",
    ["basket_upper_rail_gems_prong_diameter"] = "double",
    ["basket_upper_rail_gems_prong_distance"] = "double",
    ["basket_upper_rail_gems_prong_extension_for_mfg"] = "double",
    ["basket_upper_rail_gems_prong_gem_inside"] = "double",
    ["basket_upper_rail_gems_prong_height"] = "double",
    ["basket_upper_rail_gems_remove_channel"] = "boolean",
    ["basket_upper_rail_gems_setting_mode"] = "string",
    ["basket_upper_rail_height"] = "double",
    ["basket_upper_rail_height_under_girdle"] = "double",
    ["basket_upper_rail_profile"] = "string",
    ["basket_upper_rail_rotation"] = "double",
    ["basket_upper_rail_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Cluster. The entries are not in alphabetical order: the
  /// cluster_center_prongs_ block sits between the cluster_main_gem_rail_bend_ entries and the rest
  /// of the cluster_main_gem_rail_ entries. Lookup by key does not depend on this order. The
  /// integer entries are cluster_center_prongs_number_of_prongs,
  /// cluster_center_prongs_cap_claw_on_curve and cluster_prongs_number.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Cluster = new Dictionary<string, string>
  {
    ["cluster_gems_distance_to_gem"] = "double",
    ["cluster_gems_fillet_factor"] = "double",
    ["cluster_gems_gem_size"] = "double",
    ["cluster_gems_lower_rail_diameter"] = "double",
    ["cluster_gems_lower_rail_enable"] = "boolean",
    ["cluster_gems_lower_rail_move_in_z"] = "double",
    ["cluster_gems_lower_rail_thread_diameter"] = "double",
    ["cluster_gems_min_distance"] = "double",
    ["cluster_gems_rotation"] = "double",
    ["cluster_gems_upper_rail_diameter"] = "double",
    ["cluster_gems_upper_rail_move_in_z"] = "double",
    ["cluster_gems_upper_rail_thread_diameter"] = "double",
    ["cluster_gems_z_position"] = "double",
    ["cluster_main_gem_rail_bend_height"] = "double",
    ["cluster_main_gem_rail_bend_rotation"] = "double",
    ["cluster_center_prongs_enable"] = "boolean",
    ["cluster_center_prongs_mode"] = "string",
    ["cluster_center_prongs_cap_mode"] = "string",
    ["cluster_center_prongs_prong_type"] = "string",
    ["cluster_center_prongs_number_of_prongs"] = "integer",
    ["cluster_center_prongs_diameter"] = "double",
    ["cluster_center_prongs_height_over_girdle"] = "double",
    ["cluster_center_prongs_gem_inside"] = "double",
    ["cluster_center_prongs_move_in_z"] = "double",
    ["cluster_center_prongs_rotation"] = "double",
    ["cluster_center_prongs_overlap"] = "double",
    ["cluster_center_prongs_cap_bump"] = "double",
    ["cluster_center_prongs_profile"] = "string",
    ["cluster_center_prongs_cap_claw_inside"] = "double",
    ["cluster_center_prongs_cap_claw_height"] = "double",
    ["cluster_center_prongs_cap_claw_tension"] = "double",
    ["cluster_center_prongs_cap_claw_on_curve"] = "integer",
    ["cluster_center_prongs_straight_bridge"] = "boolean",
    ["cluster_center_prongs_extension_for_manufacturing"] = "double",
    ["cluster_main_gem_rail_enable"] = "boolean",
    ["cluster_main_gem_rail_height"] = "double",
    ["cluster_main_gem_rail_move_in_z"] = "double",
    ["cluster_main_gem_rail_rail_inside_gem_percentage"] = "double",
    ["cluster_main_gem_rail_rotation"] = "double",
    ["cluster_main_gem_rail_thread_diameter"] = "double",
    ["cluster_main_gem_rail_width"] = "double",
    ["cluster_prongs_cen_diameter"] = "double",
    ["cluster_prongs_cen_gem_inside"] = "double",
    ["cluster_prongs_cen_gems_extension"] = "double",
    ["cluster_prongs_cen_height_over_girdle"] = "double",
    ["cluster_prongs_cen_move_in_z"] = "double",
    ["cluster_prongs_ext_diameter"] = "double",
    ["cluster_prongs_ext_distance"] = "double",
    ["cluster_prongs_ext_gems_extension"] = "double",
    ["cluster_prongs_ext_height_over_girdle"] = "double",
    ["cluster_prongs_ext_move_in_z"] = "double",
    ["cluster_prongs_int_diameter"] = "double",
    ["cluster_prongs_int_distance"] = "double",
    ["cluster_prongs_int_gems_extension"] = "double",
    ["cluster_prongs_int_height_over_girdle"] = "double",
    ["cluster_prongs_int_height_under_girdle"] = "double",
    ["cluster_prongs_int_move_in_z"] = "double",
    ["cluster_prongs_number"] = "integer",
    ["cluster_prongs_type"] = "string",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Peghead. Every key starts with "peghead_", and
  /// peghead_number_of_prongs is its only integer entry. The profile and profile_asset pair is
  /// stored as two separate string entries, as in the Bezel group.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Peghead = new Dictionary<string, string>
  {
    ["peghead_enable"] = "boolean",
    ["peghead_gallery_height"] = "double",
    ["peghead_gallery_position"] = "double",
    ["peghead_gallery_rail"] = "boolean",
    ["peghead_gallery_width"] = "double",
    ["peghead_gem_inside"] = "double",
    ["peghead_girdle_width"] = "double",
    ["peghead_height"] = "double",
    ["peghead_number_of_prongs"] = "integer",
    ["peghead_over_girdle_height"] = "double",
    ["peghead_profile"] = "string",
    ["peghead_profile_asset"] = "string",
    ["peghead_prong_rotation"] = "double",
    ["peghead_seat"] = "boolean",
    ["peghead_seat_angle"] = "double",
    ["peghead_thickness"] = "double",
    ["peghead_thickness_bottom"] = "double",
    ["peghead_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.Martini. Its "martini_side_bezel_" entries do not clash
  /// with the Bezel group's "bezel_" keys after prefixing, because the full key strings differ. The
  /// map holds no integer entries.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> Martini = new Dictionary<string, string>
  {
    ["martini_prong_angle"] = "double",
    ["martini_prong_birth_separation"] = "double",
    ["martini_prong_claw_cap_distance"] = "double",
    ["martini_prong_claw_cap_height"] = "double",
    ["martini_prong_claw_tip_smoothness"] = "double",
    ["martini_prong_claw_tip_width"] = "double",
    ["martini_prong_diameter_bottom"] = "double",
    ["martini_prong_diameter_top"] = "double",
    ["martini_prong_extension_for_manufacturing"] = "double",
    ["martini_prong_face_tangent"] = "boolean",
    ["martini_prong_gem_inside"] = "double",
    ["martini_prong_girdle_depth"] = "double",
    ["martini_prong_girdle_inside"] = "double",
    ["martini_prong_girdle_z"] = "double",
    ["martini_prong_height"] = "double",
    ["martini_prong_height_over_girdle"] = "double",
    ["martini_prong_mode"] = "string",
    ["martini_prong_rotation"] = "double",
    ["martini_side_bezel_distance"] = "double",
    ["martini_side_bezel_enable"] = "boolean",
    ["martini_side_bezel_fillet_edge"] = "double",
    ["martini_side_bezel_gem_shape"] = "string",
    ["martini_side_bezel_gem_size"] = "double",
    ["martini_side_bezel_move_in_z"] = "double",
    ["martini_side_bezel_over_girdle"] = "double",
    ["martini_side_bezel_scallop_cutter_apply_boolean"] = "boolean",
    ["martini_side_bezel_scallop_cutter_enable"] = "boolean",
    ["martini_side_bezel_width"] = "double",
    ["martini_upper_rail_chamfer"] = "boolean",
    ["martini_upper_rail_chamfer_offset"] = "double",
    ["martini_upper_rail_diameter_percentage"] = "double",
    ["martini_upper_rail_enable"] = "boolean",
    ["martini_upper_rail_external_y"] = "double",
    ["martini_upper_rail_height"] = "double",
    ["martini_upper_rail_height_under_girdle"] = "double",
    ["martini_upper_rail_offset_y"] = "double",
    ["martini_upper_rail_rotation"] = "double",
    ["martini_upper_rail_width"] = "double",
  };

  /// <summary>
  /// ByType returns this map for GemsetType.HiddenHalo, and it is also the last group passed by
  /// Full, so its properties come last in that output. The "hidden_halo_channel2_" entries repeat
  /// the "hidden_halo_channel_" suffixes and add channel2_enable. The integer entries are
  /// hidden_halo_prongs_number and hidden_halo_prongs_cap_claw_on_curve.
  /// </summary>
  public static readonly IReadOnlyDictionary<string, string> HiddenHalo = new Dictionary<string, string>
  {
    ["hidden_halo_rail_shape"] = "string",
    ["hidden_halo_rail_x_length"] = "double",
    ["hidden_halo_rail_y_length"] = "double",
    ["hidden_halo_channel_profile"] = "string",
    ["hidden_halo_channel_height"] = "double",
    ["hidden_halo_channel_width"] = "double",
    ["hidden_halo_channel_inner_height"] = "double",
    ["hidden_halo_channel_inner_width"] = "double",
    ["hidden_halo_channel_bright_cut"] = "double",
    ["hidden_halo_channel_distance_to_gem"] = "double",
    ["hidden_halo_channel_rotation"] = "double",
    ["hidden_halo_channel_position_z"] = "double",
    ["hidden_halo_channel_fillet_factor"] = "double",
    ["hidden_halo_channel2_enable"] = "boolean",
    ["hidden_halo_channel2_profile"] = "string",
    ["hidden_halo_channel2_height"] = "double",
    ["hidden_halo_channel2_width"] = "double",
    ["hidden_halo_channel2_inner_height"] = "double",
    ["hidden_halo_channel2_inner_width"] = "double",
    ["hidden_halo_channel2_bright_cut"] = "double",
    ["hidden_halo_channel2_distance_to_gem"] = "double",
    ["hidden_halo_channel2_rotation"] = "double",
    ["hidden_halo_channel2_position_z"] = "double",
    ["hidden_halo_channel2_fillet_factor"] = "double",
    ["hidden_halo_gems_shape"] = "string",
    ["hidden_halo_gems_gem_size"] = "double",
    ["hidden_halo_gems_min_distance"] = "double",
    ["hidden_halo_gems_vertical"] = "double",
    ["hidden_halo_gems_force_even_number"] = "boolean",
    ["hidden_halo_gems_remove_gems_on_prongs"] = "boolean",
    ["hidden_halo_gems_type_prong"] = "string",
    ["hidden_halo_gems_gem_inside"] = "double",
    ["hidden_halo_gems_prong_height"] = "double",
    ["hidden_halo_gems_extension_for_manufacturing"] = "double",
    ["hidden_halo_gems_prong_distance"] = "double",
    ["hidden_halo_gems_automatic_prong_size"] = "boolean",
    ["hidden_halo_gems_prong_external_diameter"] = "double",
    ["hidden_halo_gems_prong_internal_diameter"] = "double",
    ["hidden_halo_gems_boolean_cutters"] = "boolean",
    ["hidden_halo_gems_enable_scallop_remove_channel"] = "boolean",
    ["hidden_halo_gems_cutters_start_height"] = "double",
    ["hidden_halo_gems_cutters_start_width"] = "double",
    ["hidden_halo_gems_cutters_end_height"] = "double",
    ["hidden_halo_gems_cutters_end_width"] = "double",
    ["hidden_halo_gems_cutters_length"] = "double",
    ["hidden_halo_gems_cutters_over_girdle"] = "double",
    ["hidden_halo_gems_cutters_over_girdle_middle"] = "double",
    ["hidden_halo_gems_cutters_shape"] = "string",
    ["hidden_halo_gems_cutters_shape_factor"] = "double",
    ["hidden_halo_gems_vcutters_enable"] = "boolean",
    ["hidden_halo_gems_vcutters_start_height"] = "double",
    ["hidden_halo_gems_vcutters_start_width"] = "double",
    ["hidden_halo_gems_vcutters_end_height"] = "double",
    ["hidden_halo_gems_vcutters_end_width"] = "double",
    ["hidden_halo_gems_vcutters_length"] = "double",
    ["hidden_halo_gems_vcutters_over_girdle"] = "double",
    ["hidden_halo_prongs_number"] = "integer",
    ["hidden_halo_prongs_mode"] = "string",
    ["hidden_halo_prongs_diameter_top"] = "double",
    ["hidden_halo_prongs_diameter_bottom"] = "double",
    ["hidden_halo_prongs_height"] = "double",
    ["hidden_halo_prongs_height_over_girdle"] = "double",
    ["hidden_halo_prongs_gem_inside"] = "double",
    ["hidden_halo_prongs_offset"] = "double",
    ["hidden_halo_prongs_rotation"] = "double",
    ["hidden_halo_prongs_cap_bump"] = "double",
    ["hidden_halo_prongs_extension_for_manufacturing"] = "double",
    ["hidden_halo_prongs_style"] = "string",
    ["hidden_halo_prongs_step_depth"] = "double",
    ["hidden_halo_prongs_step_smoothness"] = "double",
    ["hidden_halo_prongs_cap_claw_gem_inside"] = "double",
    ["hidden_halo_prongs_cap_claw_height"] = "double",
    ["hidden_halo_prongs_cap_claw_tension"] = "double",
    ["hidden_halo_prongs_cap_claw_on_curve"] = "integer",
    ["hidden_halo_prongs_support"] = "string",
    ["hidden_halo_prongs_support_width"] = "double",
    ["hidden_halo_prongs_support_thickness"] = "double",
  };
}
