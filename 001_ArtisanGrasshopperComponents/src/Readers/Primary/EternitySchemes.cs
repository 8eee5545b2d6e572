/*
 * Lists the field names and value types of the full eternity record. Full turns them into an
 * indented JSON object keyed by "eternity." plus each field name, so "metal" appears as
 * "eternity.metal": "string". The type strings used are "string", "double", "integer" and
 * "boolean". Full rebuilds the JSON on each call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
	/// <summary>
	/// The fields of the full eternity record: the key names after <see cref="Prefix"/> and what value
	/// type they hold (the same type strings the Scheme inputs use).
	/// </summary>
	internal static class EternitySchemes
	{
		public const string Prefix = "eternity.";
		/// <summary>
		/// Each call builds a new JObject from Fields. Adding an entry to Fields therefore changes
		/// the output with no other edit.
		/// </summary>
		public static string Full()
		{
			var o = new JObject();
			foreach (KeyValuePair<string, string> f in Fields) o[Prefix + f.Key] = f.Value;
			return o.ToString(Formatting.Indented);
		}
		/// <summary>
		/// Key names carry their group as a prefix (gems_, prongs_, bezels_, shank_upper_,
		/// shank_lower_), followed by the start and end caps.
		/// </summary>
		public static readonly IReadOnlyDictionary<string, string> Fields = new Dictionary<string, string>
		{
			["metal"]                             = "string",
			["diameter"]                          = "double",
			["gems_carat"]                        = "double",
			["gems_compound"]                     = "string",
			["gems_distribution"]                 = "string",
			["gems_min_distance"]                 = "double",
			["gems_move_in_z"]                    = "double",
			["gems_orientation"]                  = "string",
			["gems_shape"]                        = "string",
			["prongs_bottom_diameter"]            = "double",
			["prongs_bottom_distance"]            = "double",
			["prongs_expansion_manufacturing"]    = "double",
			["prongs_height_over_girdle"]         = "double",
			["prongs_individual_bottom_distance"] = "double",
			["prongs_individual_top_distance"]    = "double",
			["prongs_prong_mode"]                 = "string",
			["prongs_prongs_distribution"]        = "string",
			["prongs_top_diameter"]               = "double",
			["prongs_top_distance"]               = "double",
			["bezels_bezel_rail_mode"]            = "string",
			["bezels_bottom_rail_diameter"]       = "double",
			["bezels_bottom_rail_height"]         = "double",
			["bezels_bottom_rail_move_in_z"]      = "double",
			["bezels_bottom_rail_thread_diameter"] = "double",
			["bezels_bottom_rail_thread_x"]       = "double",
			["bezels_bottom_rail_thread_y"]       = "double",
			["bezels_bottom_rail_width"]          = "double",
			["bezels_profile"]                    = "string",
			["bezels_remove_finger"]              = "boolean",
			["bezels_shape"]                      = "string",
			["bezels_top_rail_diameter"]          = "double",
			["bezels_top_rail_height"]            = "double",
			["bezels_top_rail_move_in_z"]         = "double",
			["bezels_top_rail_thread_diameter"]   = "double",
			["bezels_top_rail_thread_x"]          = "double",
			["bezels_top_rail_thread_y"]          = "double",
			["bezels_top_rail_width"]             = "double",
			["shank_upper_comfort"]               = "double",
			["shank_upper_height"]                = "double",
			["shank_upper_orientation"]           = "integer",
			["shank_upper_profile"]               = "string",
			["shank_upper_profile_type"]          = "integer",
			["shank_upper_thickness"]             = "double",
			["shank_upper_type"]                  = "string",
			["shank_upper_width"]                 = "double",
			["shank_starting_cap"]                = "double",
			["shank_lower_comfort"]               = "double",
			["shank_lower_height"]                = "double",
			["shank_lower_orientation"]           = "integer",
			["shank_lower_profile"]               = "string",
			["shank_lower_profile_type"]          = "integer",
			["shank_lower_thickness"]             = "double",
			["shank_lower_type"]                  = "string",
			["shank_lower_width"]                 = "double",
			["shank_ending_cap"]                  = "double"
		};
	}
}
