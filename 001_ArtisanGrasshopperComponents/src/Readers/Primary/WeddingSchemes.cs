/*
 * Holds the flat schema of wedding-ring keys and their type names, with each ring's gem settings
 * flattened into ringN_gems_ keys, and renders it as JSON. Fields is the only data; Full just
 * prefixes and serialises it.
 */
using System.Collections.Generic;

namespace ArtisanGrasshopper.Components.Readers.Primary;

// ===========================================================
//  Reader schema for the wedding rings
//  (gem settings flattened into ringN_gems_* keys).
// ===========================================================
internal static class WeddingSchemes
{
    /// <summary>
    /// Prepended by Full to every key, giving names such as wedding.ring1_material.
    /// </summary>
    public const string Prefix = "wedding.";

    /// <summary>
    /// Maps each key to a type name among string, double, integer and boolean. ring1 and ring2 list
    /// the same suffixes in the same order, covering material, diameter, profile and gem settings.
    /// custom_distance is typed as a string, unlike the other distances.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Fields = new Dictionary<string, string>
    {
        ["ring1_material"] = "string",
        ["ring1_diameter"] = "double",
        ["ring1_profile_profile"] = "string",
        ["ring1_profile_width"] = "double",
        ["ring1_profile_height"] = "double",
        ["ring1_gems_enable"] = "boolean",
        ["ring1_gems_distribution"] = "string",
        ["ring1_gems_custom_distance"] = "string",
        ["ring1_gems_shape"] = "string",
        ["ring1_gems_number_of_gems"] = "integer",
        ["ring1_gems_gem_size"] = "double",
        ["ring1_gems_min_distance"] = "double",
        ["ring1_gems_vertical"] = "double",
        ["ring1_gems_inner_width"] = "double",
        ["ring1_gems_inner_height"] = "double",
        ["ring1_gems_gem_inside"] = "double",
        ["ring1_gems_prong_height"] = "double",
        ["ring1_gems_extension_manufacturing"] = "double",
        ["ring1_gems_prong_move_in_z"] = "double",
        ["ring1_gems_prong_diameter"] = "double",
        ["ring1_gems_prong_automatic_diameter"] = "boolean",
        ["ring1_gems_prong_type"] = "string",
        ["ring2_material"] = "string",
        ["ring2_diameter"] = "double",
        ["ring2_profile_profile"] = "string",
        ["ring2_profile_width"] = "double",
        ["ring2_profile_height"] = "double",
        ["ring2_gems_enable"] = "boolean",
        ["ring2_gems_distribution"] = "string",
        ["ring2_gems_custom_distance"] = "string",
        ["ring2_gems_shape"] = "string",
        ["ring2_gems_number_of_gems"] = "integer",
        ["ring2_gems_gem_size"] = "double",
        ["ring2_gems_min_distance"] = "double",
        ["ring2_gems_vertical"] = "double",
        ["ring2_gems_inner_width"] = "double",
        ["ring2_gems_inner_height"] = "double",
        ["ring2_gems_gem_inside"] = "double",
        ["ring2_gems_prong_height"] = "double",
        ["ring2_gems_extension_manufacturing"] = "double",
        ["ring2_gems_prong_move_in_z"] = "double",
        ["ring2_gems_prong_diameter"] = "double",
        ["ring2_gems_prong_automatic_diameter"] = "boolean",
        ["ring2_gems_prong_type"] = "string",
    };

    /// <summary>
    /// Builds a JObject whose values are the type names, for example "wedding.ring2_diameter":
    /// "double", and returns it as indented text. The key order follows the dictionary's
    /// enumeration.
    /// </summary>
    public static string Full()
    {
        var jo = new Newtonsoft.Json.Linq.JObject();
        foreach (var kv in Fields) jo[Prefix + kv.Key] = kv.Value;
        return jo.ToString(Newtonsoft.Json.Formatting.Indented);
    }
}
