/*
 * Builds one table per ring style that maps each shank key to a type name: "double", "integer",
 * "boolean" or "string". These tables are turned into JSON, or used to filter a shank object down
 * to one style. Classic, Cathedral, AdvancedCathedral, TwoRows, MultiRow and Signet are literal
 * dictionaries. Graduated, SplitShank, TwistedShank, Anniversary, Bypass, PlainBand and
 * AdvancedSignet are computed once during static initialization from other components' spec lists
 * and field tables, from WeddingSchemes.Fields, or from the Signet table. KeyPrefix and ByStyle
 * map a ShankStyle to its key prefix and its table; ToJson writes the shared Common fields first,
 * then the style keys, each under "shank.". Because static fields initialize in textual order, a
 * table computed from another table here must be declared after it.
 */
using System;
using System.Collections.Generic;
using ArtisanGrasshopper.Components.Shanks;
using ArtisanGrasshopper.Components.Shanks.Anniversary;
using ArtisanGrasshopper.Components.Shanks.Bypass;
using ArtisanGrasshopper.Components.Shanks.Graduated;
using ArtisanGrasshopper.Components.Shanks.SplitShank;
using ArtisanGrasshopper.Components.Shanks.TwistedShank;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
    /// <summary>Per-stil nyckel→typ-schema för Dictionary-strängens shank-nycklar: varje stil har sitt
    /// nyckelprefix, och schemat kan skrivas ut som JSON (under "shank."-prefixet) eller användas för att
    /// plocka ut en stils nycklar ur ett shank-objekt.</summary>
    internal static class ShankSchemes
    {
        /// <summary>
        /// ToJson puts this in front of every key it emits, so signet_height is written as
        /// shank.signet_height. ExtractText does not use it: it matches properties by the bare
        /// style prefix such as signet_, so the object it filters is matched on keys without shank.
        /// </summary>
        public const string Prefix = "shank.";

        // Advanced Signet = Signet-fälten under `advanced_signet_`-prefixet + två egna fält.
        private static IReadOnlyDictionary<string, string> BuildAdvancedSignet()
        {
            // Starts with the two fields that Signet lacks, then adds one entry per Signet key.
            // The result is 2 + 14 = 16 entries, with no overwrites, because neither
            // bottom_cut_angle nor lateral_profile is a Signet suffix.
            var s = new Dictionary<string, string> { { "advanced_signet_bottom_cut_angle", "double" }, { "advanced_signet_lateral_profile", "string" } };
            // Reading Signet here works only because Signet is declared above AdvancedSignet;
            // static initializers run in textual order, and Signet would otherwise still be null
            // and type initialization would fail. Each key loses its 7-character signet_ and gains
            // advanced_signet_, e.g. signet_height_position becomes
            // advanced_signet_height_position. Substring relies on every Signet key starting with
            // signet_, which all listed keys do.
            foreach (KeyValuePair<string, string> kv in Signet)
                s["advanced_signet_" + kv.Key.Substring("signet_".Length)] = kv.Value;
            // Stored once in AdvancedSignet, so ByStyle hands this same instance to every caller.
            return s;
        }

        /// <summary>
        /// Derives the Plain Band keys from the wedding scheme instead of listing them. Each
        /// matching ring1_ field is carried over under plain_band_ with its type string unchanged,
        /// so a type changed in WeddingSchemes.Fields changes here too.
        /// </summary>
        private static IReadOnlyDictionary<string, string> BuildPlainBand()
        {
            // If WeddingSchemes.Fields has no ring1_ keys other than material and diameter, the
            // table stays empty and ForStyle(PlainBand) yields just the two common fields.
            var s = new Dictionary<string, string>();
            // This reads another class's static field while this class is still initializing,
            // which triggers that class's own static initialization first if it has not already
            // run.
            foreach (KeyValuePair<string, string> kv in WeddingSchemes.Fields)
            {
                // Ordinal, case-sensitive match: only keys that begin exactly with ring1_ are
                // used, and keys with any other beginning are skipped.
                if (!kv.Key.StartsWith("ring1_", StringComparison.Ordinal)) continue;
                // Cuts the 6-character ring1_ prefix; for example, a key ring1_width would leave
                // width.
                string rest = kv.Key.Substring("ring1_".Length);
                // ForStyle already writes material and diameter from Common as shank.material and
                // shank.diameter. Keeping them here would add plain_band_material and
                // plain_band_diameter beside those fields.
                if (rest == "material" || rest == "diameter") continue;
                // The indexer is used, so a repeated suffix overwrites instead of throwing. The
                // example above becomes plain_band_width with the source entry's type name.
                s["plain_band_" + rest] = kv.Value;
            }
            return s;
        }

        /// <summary>
        /// Merges four field lists into one table keyed by each field's JsonKey, with its
        /// SchemeType as the type name. No prefix is added, so the keys must already begin with
        /// bypass_ for ExtractText to find them with KeyPrefix(Bypass).
        /// </summary>
        private static IReadOnlyDictionary<string, string> BuildBypass()
        {
            var s = new Dictionary<string, string>();
            // The shank table comes first, then its trailing fields, then the gems table and its
            // trailing fields. Because the indexer overwrites, a JsonKey that occurs in more than
            // one list keeps the SchemeType from the last list holding it, so this order decides
            // the type on a clash.
            foreach (BypassField f in BypassShankReaderComponent.Table) s[f.JsonKey] = f.SchemeType;
            foreach (BypassField f in BypassShankReaderComponent.Trailing) s[f.JsonKey] = f.SchemeType;
            foreach (BypassField f in BypassGemsReaderComponent.Table) s[f.JsonKey] = f.SchemeType;
            foreach (BypassField f in BypassGemsReaderComponent.Trailing) s[f.JsonKey] = f.SchemeType;
            return s;
        }

        /// <summary>
        /// Builds a table from (prefix, spec list) sections, taken in argument order. Each spec's
        /// key is passed through ShankDictionary.Snake and given the section prefix, and its Kind
        /// is turned into a type name by TypeName.
        /// </summary>
        private static IReadOnlyDictionary<string, string> BuildFromSpecs(params (string Prefix, ParamSpec[] Specs)[] sections)
        {
            var s = new Dictionary<string, string>();
            // Sections are processed in the order they are passed. If two sections produced the
            // same prefixed key, the later section's type would overwrite the earlier one.
            foreach ((string prefix, ParamSpec[] specs) in sections)
                foreach (ParamSpec p in specs)
                {
                    // Bandets externa profil (twisted_shank_ / anniversary_) skrivs som topp-/bottenprofil.
                    if (p.Type == ParamSpec.Kind.Asset && p.Key == "profile" && (prefix == "twisted_shank_" || prefix == "anniversary_"))
                    {
                        // An Asset spec keyed profile in the twisted_shank_ or anniversary_
                        // section is replaced by two string keys; e.g. anniversary_ plus profile
                        // gives anniversary_top_profile_profile and
                        // anniversary_bottom_profile_profile, and no anniversary_profile entry is
                        // written. The test compares the whole section prefix, so the same spec
                        // under twisted_shank_twist_ or split_shank_ falls through to the general
                        // mapping.
                        s[prefix + "top_profile_profile"] = "string";
                        s[prefix + "bottom_profile_profile"] = "string";
                        // Skips the general line below, which would otherwise also add an entry
                        // for the prefix plus the snaked profile key.
                        continue;
                    }
                    // Every other spec gets exactly one entry, including Asset specs with other
                    // keys, which TypeName maps to string. For example, a Number spec in the
                    // split_shank_gems_ section becomes split_shank_gems_ plus its snaked key,
                    // with type double.
                    s[prefix + ShankDictionary.Snake(p.Key)] = TypeName(p.Type);
                }
            return s;
        }

        /// <summary>
        /// Works like BuildFromSpecs with the sections graduated_ and graduated_gems_, with one
        /// difference. In the shank spec list every Asset spec, whatever its key, is turned into
        /// the two fixed profile keys.
        /// </summary>
        private static IReadOnlyDictionary<string, string> BuildGraduated()
        {
            var s = new Dictionary<string, string>();
            // GraduatedShankParamsComponent.SpecList is read while this class initializes, so the
            // Graduated table reflects that list as it stands at that moment.
            foreach (ParamSpec p in GraduatedShankParamsComponent.SpecList)
            {
                // Only the kind is checked, not the key. Several Asset specs would all write the
                // same two keys, leaving just those two entries and no graduated_ entry named
                // after any of them.
                if (p.Type == ParamSpec.Kind.Asset)
                {
                    // Graduated-bandets externa profil skrivs som topp-/bottenprofil.
                    s["graduated_top_profile_profile"] = "string";
                    s["graduated_bottom_profile_profile"] = "string";
                }
                else s["graduated_" + ShankDictionary.Snake(p.Key)] = TypeName(p.Type);
            }
            // The gems list has no Asset special case, so an Asset spec here is written under
            // graduated_gems_ with type string, as TypeName gives.
            foreach (ParamSpec p in GraduatedGemsParamsComponent.SpecList)
                s["graduated_gems_" + ShankDictionary.Snake(p.Key)] = TypeName(p.Type);
            return s;
        }

        /// <summary>
        /// Maps a spec kind to the type names used in the literal tables: Number to double, Integer
        /// to integer and Boolean to boolean.
        /// </summary>
        private static string TypeName(ParamSpec.Kind kind)
        {
            switch (kind)
            {
                case ParamSpec.Kind.Number: return "double";
                case ParamSpec.Kind.Integer: return "integer";
                case ParamSpec.Kind.Boolean: return "boolean";
                // Any kind without its own case, Asset included, yields string rather than an
                // error.
                default: return "string";
            }
        }

        /// <summary>Nyckelprefixet (i den schematiserade Dictionary-strängen) för en stil.</summary>
        public static string KeyPrefix(ShankStyle style)
        {
            // Each prefix must equal the one the style's table keys were written with, since
            // ExtractText copies only properties starting with it. No prefix is the leading part
            // of another: cathedral_ does not match advanced_cathedral_ keys, and signet_ does not
            // match advanced_signet_ keys.
            switch (style)
            {
                case ShankStyle.Classic: return "classic_";
                case ShankStyle.Cathedral: return "cathedral_";
                case ShankStyle.AdvancedCathedral: return "advanced_cathedral_";
                case ShankStyle.TwoRows: return "two_rows_";
                // The Graduated table's graduated_gems_ keys and its two profile keys also start
                // with this prefix, so ExtractText returns band and gems fields together.
                case ShankStyle.Graduated: return "graduated_";
                case ShankStyle.MultiRow: return "multi_row_";
                // Both section prefixes used for SplitShank, split_shank_ and split_shank_gems_,
                // begin with this, so curve and gems fields are extracted together.
                case ShankStyle.SplitShank: return "split_shank_";
                // The twisted_shank_twist_ and twisted_shank_opening_ sections, and the two
                // expanded profile keys, all begin with this prefix.
                case ShankStyle.TwistedShank: return "twisted_shank_";
                // Covers the anniversary_stones_ and anniversary_bezels_ sections as well as the
                // band fields.
                case ShankStyle.Anniversary: return "anniversary_";
                // Matches the Bypass table only as far as each field's JsonKey starts with
                // bypass_, because BuildBypass adds no prefix of its own.
                case ShankStyle.Bypass: return "bypass_";
                // Matches the prefix BuildPlainBand gives to every ring1_ suffix it copies.
                case ShankStyle.PlainBand: return "plain_band_";
                case ShankStyle.Signet: return "signet_";
                // Matches the renaming in BuildAdvancedSignet, which moves every Signet suffix
                // under this prefix.
                case ShankStyle.AdvancedSignet: return "advanced_signet_";
                // Any value outside the thirteen named styles, such as an integer cast to
                // ShankStyle, throws. ExtractText inherits this because it calls this method
                // first.
                default: throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }

        /// <summary>Stilens visningsnamn.</summary>
        public static string Label(ShankStyle style) => style switch
        {
            ShankStyle.AdvancedCathedral => "Advanced Cathedral",
            ShankStyle.TwoRows => "Two Rows",
            ShankStyle.MultiRow => "Pave",
            ShankStyle.SplitShank => "Split",
            ShankStyle.TwistedShank => "Twisted",
            ShankStyle.PlainBand => "Plain Band",
            ShankStyle.Signet => "Signet",
            ShankStyle.AdvancedSignet => "Advanced Signet",
            _ => style.ToString(),
        };

        public static IReadOnlyDictionary<string, string> ByStyle(ShankStyle style)
        {
            // Returns the shared static table itself, not a new dictionary. Six styles get literal
            // tables; the other seven get tables computed at type initialization, whose contents
            // depend on the other components' lists.
            switch (style)
            {
                case ShankStyle.Classic: return Classic;
                case ShankStyle.Cathedral: return Cathedral;
                case ShankStyle.AdvancedCathedral: return AdvancedCathedral;
                case ShankStyle.TwoRows: return TwoRows;
                case ShankStyle.Graduated: return Graduated;
                case ShankStyle.MultiRow: return MultiRow;
                case ShankStyle.SplitShank: return SplitShank;
                case ShankStyle.TwistedShank: return TwistedShank;
                case ShankStyle.Anniversary: return Anniversary;
                case ShankStyle.Bypass: return Bypass;
                case ShankStyle.PlainBand: return PlainBand;
                case ShankStyle.Signet: return Signet;
                case ShankStyle.AdvancedSignet: return AdvancedSignet;
                // Throws the same ArgumentOutOfRangeException as KeyPrefix, so ForStyle fails for
                // an unknown style before any JSON is built.
                default: throw new ArgumentOutOfRangeException(nameof(style), style, null);
            }
        }

        /// <summary>Färdig JSON för en stil: `material`, `diameter` och stilens alla nycklar
        /// (utan strukturfältet `style`).</summary>
        public static string ForStyle(ShankStyle style) => ToJson(new[] { "material", "diameter" }, ByStyle(style));

        /// <summary>Kombinerad JSON med strukturfälten och nycklarna för Classic, Cathedral och
        /// Advanced Cathedral.</summary>
        public static string Full() => ToJson(new[] { "style", "material", "diameter" }, Classic, Cathedral, AdvancedCathedral);

        /// <summary>
        /// Builds one JObject whose values are type-name strings. First comes each common key from
        /// Common, then every entry of each group in argument order, with shank. in front of every
        /// key. For example, ForStyle(Signet) yields shank.material: string, then shank.diameter:
        /// double, then shank.signet_height: double and the rest of the Signet keys.
        /// </summary>
        private static string ToJson(IEnumerable<string> commonKeys, params IReadOnlyDictionary<string, string>[] groups)
        {
            // JObject keeps properties in insertion order, so the common fields appear ahead of
            // the style keys in the text.
            var obj = new JObject();
            // Common[key] throws KeyNotFoundException for a name not in Common. ForStyle and Full
            // pass only style, material and diameter, which are all present.
            foreach (string key in commonKeys) obj[Prefix + key] = Common[key];
            // Assigning through the JObject indexer replaces an existing property instead of
            // throwing. If two groups shared a key, the later group's type would be the one
            // written.
            foreach (IReadOnlyDictionary<string, string> g in groups)
                foreach (KeyValuePair<string, string> kv in g) obj[Prefix + kv.Key] = kv.Value;
            // Indented output, whereas ExtractText produces compact text.
            return obj.ToString(Formatting.Indented);
        }

        /// <summary>Shank-objekt → kompakt JSON med endast den stilens nycklar (originalvärdena i ordning);
        /// tom `{}` om shank inte är ett objekt.</summary>
        public static string ExtractText(JToken? shank, ShankStyle style)
        {
            // The prefix is looked up before the type check, so an unknown style throws even when
            // shank is null.
            string prefix = KeyPrefix(style);
            var obj = new JObject();
            // Null, arrays and plain values fail this pattern and leave the new object empty,
            // giving {}. Otherwise the properties are visited in their source order, and only
            // names that start with the prefix under an ordinal, case-sensitive test are copied.
            // With Signet, signet_width is kept, while advanced_signet_width and Signet_width are
            // not.
            if (shank is JObject o)
                foreach (JProperty p in o.Properties())
                    if (p.Name.StartsWith(prefix, StringComparison.Ordinal)) obj[p.Name] = p.Value;
            // Formatting.None writes the object on one line without indentation, so the result
            // differs in layout from ToJson's output.
            return obj.ToString(Formatting.None);
        }

        /// Strukturfälten som delas av alla stilar.
        public static readonly IReadOnlyDictionary<string, string> Common = new Dictionary<string, string>
        {
            { "style", "string" }, { "material", "string" }, { "diameter", "double" },
        };
        /// Classic-stilens nyckelschema (`classic_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> Classic = new Dictionary<string, string>
        {
            { "classic_adv_cut_bumping", "double" },
            { "classic_adv_cut_length", "double" },
            { "classic_adv_opening_type", "string" },
            { "classic_adv_strangle_base_x", "double" },
            { "classic_adv_strangle_base_y", "double" },
            { "classic_adv_strangle_base_z", "double" },
            { "classic_adv_strangle_opening", "double" },
            { "classic_bottom_comfort", "double" },
            { "classic_bottom_displacement", "double" },
            { "classic_bottom_enable", "boolean" },
            { "classic_bottom_height", "double" },
            { "classic_bottom_profile", "string" },
            { "classic_bottom_profile_asset", "string" },
            { "classic_bottom_rotation", "double" },
            { "classic_bottom_thickness", "double" },
            { "classic_bottom_type", "string" },
            { "classic_bottom_width", "double" },
            { "classic_external_bot", "double" },
            { "classic_external_enable", "boolean" },
            { "classic_external_mid", "double" },
            { "classic_external_profile", "string" },
            { "classic_external_profile_asset", "string" },
            { "classic_external_top", "double" },
            { "classic_gems_angle", "double" },
            { "classic_gems_count", "integer" },
            { "classic_gems_mode", "string" },
            { "classic_gems_bright_cut", "double" },
            { "classic_gems_cutters_end_height", "double" },
            { "classic_gems_cutters_end_width", "double" },
            { "classic_gems_cutters_enable", "boolean" },
            { "classic_gems_cutters_length", "double" },
            { "classic_gems_cutters_move_in_z", "double" },
            { "classic_gems_cutters_move_middle_in_z", "double" },
            { "classic_gems_cutters_shape", "string" },
            { "classic_gems_cutters_shape_scale", "double" },
            { "classic_gems_cutters_start_height", "double" },
            { "classic_gems_cutters_start_width", "double" },
            { "classic_gems_drill_allow_intersection", "boolean" },
            { "classic_gems_drill_cutter_drill_type", "integer" },
            { "classic_gems_drill_cutter_gem_inside", "double" },
            { "classic_gems_drill_cutter_height_crown", "double" },
            { "classic_gems_drill_cutter_height_drill", "double" },
            { "classic_gems_drill_cutter_height_girdle", "double" },
            { "classic_gems_drill_cutter_height_pavilion", "double" },
            { "classic_gems_drill_cutter_height_top", "double" },
            { "classic_gems_drill_cutter_size_bottom", "double" },
            { "classic_gems_drill_cutter_size_drill", "double" },
            { "classic_gems_drill_cutter_size_top", "double" },
            { "classic_gems_drill_enable", "boolean" },
            { "classic_gems_drill_height", "double" },
            { "classic_gems_drill_shape", "string" },
            { "classic_gems_drill_width", "double" },
            { "classic_gems_enable", "boolean" },
            { "classic_gems_gem_shape", "string" },
            { "classic_gems_gem_size", "double" },
            { "classic_gems_gem_vertical", "double" },
            { "classic_gems_inner_depth", "double" },
            { "classic_gems_inner_width", "double" },
            { "classic_gems_margin", "double" },
            { "classic_gems_min_distance", "double" },
            { "classic_gems_prong_automatic_diameter", "boolean" },
            { "classic_gems_prong_automatic_distance", "boolean" },
            { "classic_gems_prong_diameter", "double" },
            { "classic_gems_prong_distance", "double" },
            { "classic_gems_prong_extension_for_mfg", "double" },
            { "classic_gems_prong_gem_inside", "double" },
            { "classic_gems_prong_height", "double" },
            { "classic_gems_prong_move_in_z", "double" },
            { "classic_gems_setting_mode", "string" },
            { "classic_gems_show_drill_cutters", "boolean" },
            { "classic_gems_split_run_at_top", "boolean" },
            { "classic_gems_vcutters_enable", "boolean" },
            { "classic_gems_vcutters_end_height", "double" },
            { "classic_gems_vcutters_end_width", "double" },
            { "classic_gems_vcutters_length", "double" },
            { "classic_gems_vcutters_move_in_z", "double" },
            { "classic_gems_vcutters_start_height", "double" },
            { "classic_gems_vcutters_start_width", "double" },
            { "classic_mounting_depth", "double" },
            { "classic_mounting_diameter", "double" },
            { "classic_mounting_distance", "double" },
            { "classic_mounting_flat_seat", "boolean" },
            { "classic_mounting_mode", "string" },
            { "classic_mounting_offset", "double" },
            { "classic_mounting_seat_length", "double" },
            { "classic_mounting_through", "boolean" },
            { "classic_mid_comfort", "double" },
            { "classic_mid_displacement", "double" },
            { "classic_mid_enable", "boolean" },
            { "classic_mid_height", "double" },
            { "classic_mid_profile", "string" },
            { "classic_mid_profile_asset", "string" },
            { "classic_mid_rotation", "double" },
            { "classic_mid_thickness", "double" },
            { "classic_mid_type", "string" },
            { "classic_mid_width", "double" },
            { "classic_top_comfort", "double" },
            { "classic_top_displacement", "double" },
            { "classic_top_enable", "boolean" },
            { "classic_top_height", "double" },
            { "classic_top_profile", "string" },
            { "classic_top_profile_asset", "string" },
            { "classic_top_rotation", "double" },
            { "classic_top_thickness", "double" },
            { "classic_top_type", "string" },
            { "classic_top_width", "double" },
        };

        /// Cathedral-stilens nyckelschema (`cathedral_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> Cathedral = new Dictionary<string, string>
        {
            { "cathedral_arm_angle", "double" },
            { "cathedral_arm_height", "double" },
            { "cathedral_arm_tangent", "double" },
            { "cathedral_arm_width", "double" },
            { "cathedral_bottom_height", "double" },
            { "cathedral_bottom_width", "double" },
            { "cathedral_bridge_disk_diameter", "double" },
            { "cathedral_bridge_enable", "boolean" },
            { "cathedral_bridge_fillet", "double" },
            { "cathedral_bridge_gems_bright_cut", "double" },
            { "cathedral_bridge_gems_count", "integer" },
            { "cathedral_bridge_gems_drill_allow_intersection", "boolean" },
            { "cathedral_bridge_gems_drill_enable", "boolean" },
            { "cathedral_bridge_gems_drill_height", "double" },
            { "cathedral_bridge_gems_drill_shape", "string" },
            { "cathedral_bridge_gems_drill_width", "double" },
            { "cathedral_bridge_gems_enable", "boolean" },
            { "cathedral_bridge_gems_gem_shape", "string" },
            { "cathedral_bridge_gems_gem_size", "double" },
            { "cathedral_bridge_gems_gem_vertical", "double" },
            { "cathedral_bridge_gems_inner_depth", "double" },
            { "cathedral_bridge_gems_inner_width", "double" },
            { "cathedral_bridge_gems_margin", "double" },
            { "cathedral_bridge_gems_min_distance", "double" },
            { "cathedral_bridge_gems_mode", "string" },
            { "cathedral_bridge_gems_prong_automatic_diameter", "boolean" },
            { "cathedral_bridge_gems_prong_automatic_distance", "boolean" },
            { "cathedral_bridge_gems_prong_diameter", "double" },
            { "cathedral_bridge_gems_prong_distance", "double" },
            { "cathedral_bridge_gems_prong_extension_for_mfg", "double" },
            { "cathedral_bridge_gems_prong_gem_inside", "double" },
            { "cathedral_bridge_gems_prong_height", "double" },
            { "cathedral_bridge_gems_remove_channel", "boolean" },
            { "cathedral_bridge_gems_setting_mode", "string" },
            { "cathedral_bridge_thickness", "double" },
            { "cathedral_bridge_width", "double" },
            { "cathedral_cap_distance", "double" },
            { "cathedral_gems_angle", "double" },
            { "cathedral_gems_count", "integer" },
            { "cathedral_gems_mode", "string" },
            { "cathedral_gems_bright_cut", "double" },
            { "cathedral_gems_cutters_enable", "boolean" },
            { "cathedral_gems_cutters_end_height", "double" },
            { "cathedral_gems_cutters_end_width", "double" },
            { "cathedral_gems_cutters_length", "double" },
            { "cathedral_gems_cutters_move_in_z", "double" },
            { "cathedral_gems_cutters_move_middle_in_z", "double" },
            { "cathedral_gems_cutters_shape", "string" },
            { "cathedral_gems_cutters_shape_scale", "double" },
            { "cathedral_gems_cutters_start_height", "double" },
            { "cathedral_gems_cutters_start_width", "double" },
            { "cathedral_gems_drill_allow_intersection", "boolean" },
            { "cathedral_gems_drill_enable", "boolean" },
            { "cathedral_gems_drill_height", "double" },
            { "cathedral_gems_drill_shape", "string" },
            { "cathedral_gems_drill_width", "double" },
            { "cathedral_gems_enable", "boolean" },
            { "cathedral_gems_gem_shape", "string" },
            { "cathedral_gems_gem_size_initial", "double" },
            { "cathedral_gems_gem_vertical", "double" },
            { "cathedral_gems_inner_depth", "double" },
            { "cathedral_gems_inner_width", "double" },
            { "cathedral_gems_margin", "double" },
            { "cathedral_gems_min_distance", "double" },
            { "cathedral_gems_prong_automatic_diameter", "boolean" },
            { "cathedral_gems_prong_automatic_distance", "boolean" },
            { "cathedral_gems_prong_diameter", "double" },
            { "cathedral_gems_prong_distance", "double" },
            { "cathedral_gems_prong_extension_for_mfg", "double" },
            { "cathedral_gems_prong_gem_inside", "double" },
            { "cathedral_gems_prong_height", "double" },
            { "cathedral_gems_setting_mode", "string" },
            { "cathedral_gems_remove_channel", "boolean" },
            { "cathedral_gems_vcutters_enable", "boolean" },
            { "cathedral_gems_vcutters_end_height", "double" },
            { "cathedral_gems_vcutters_end_width", "double" },
            { "cathedral_gems_vcutters_length", "double" },
            { "cathedral_gems_vcutters_move_in_z", "double" },
            { "cathedral_gems_vcutters_start_height", "double" },
            { "cathedral_gems_vcutters_start_width", "double" },
            { "cathedral_profile", "string" },
            { "cathedral_profile_asset", "string" },
            { "cathedral_top_height", "double" },
            { "cathedral_top_width", "double" },
        };

        /// Advanced Cathedral-stilens nyckelschema (`advanced_cathedral_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> AdvancedCathedral = new Dictionary<string, string>
        {
            { "advanced_cathedral_arm_height", "double" },
            { "advanced_cathedral_arm_opening", "double" },
            { "advanced_cathedral_profile", "string" },
            { "advanced_cathedral_profile_asset", "string" },
            { "advanced_cathedral_bridge_angle", "double" },
            { "advanced_cathedral_bridge_diameter", "double" },
            { "advanced_cathedral_bridge_enable", "boolean" },
            { "advanced_cathedral_bridge_fillet", "double" },
            { "advanced_cathedral_bridge_gems_bright_cut", "double" },
            { "advanced_cathedral_bridge_gems_count", "integer" },
            { "advanced_cathedral_bridge_gems_drill_allow_intersection", "boolean" },
            { "advanced_cathedral_bridge_gems_drill_enable", "boolean" },
            { "advanced_cathedral_bridge_gems_drill_height", "double" },
            { "advanced_cathedral_bridge_gems_drill_shape", "string" },
            { "advanced_cathedral_bridge_gems_drill_width", "double" },
            { "advanced_cathedral_bridge_gems_enable", "boolean" },
            { "advanced_cathedral_bridge_gems_gem_shape", "string" },
            { "advanced_cathedral_bridge_gems_gem_size", "double" },
            { "advanced_cathedral_bridge_gems_gem_vertical", "double" },
            { "advanced_cathedral_bridge_gems_inner_depth", "double" },
            { "advanced_cathedral_bridge_gems_inner_width", "double" },
            { "advanced_cathedral_bridge_gems_margin", "double" },
            { "advanced_cathedral_bridge_gems_min_distance", "double" },
            { "advanced_cathedral_bridge_gems_mode", "string" },
            { "advanced_cathedral_bridge_gems_prong_automatic_diameter", "boolean" },
            { "advanced_cathedral_bridge_gems_prong_automatic_distance", "boolean" },
            { "advanced_cathedral_bridge_gems_prong_diameter", "double" },
            { "advanced_cathedral_bridge_gems_prong_distance", "double" },
            { "advanced_cathedral_bridge_gems_prong_extension_for_mfg", "double" },
            { "advanced_cathedral_bridge_gems_prong_gem_inside", "double" },
            { "advanced_cathedral_bridge_gems_prong_height", "double" },
            { "advanced_cathedral_bridge_gems_remove_channel", "boolean" },
            { "advanced_cathedral_bridge_gems_setting_mode", "string" },
            { "advanced_cathedral_bridge_open_angle", "double" },
            { "advanced_cathedral_bridge_thickness", "double" },
            { "advanced_cathedral_bridge_width", "double" },
            { "advanced_cathedral_end_prong_count", "integer" },
            { "advanced_cathedral_gem_gradient", "boolean" },
            { "advanced_cathedral_gem_gradient_points", "integer" },
            { "advanced_cathedral_gem_size_end", "double" },
            { "advanced_cathedral_gem_size_middle", "double" },
            { "advanced_cathedral_gem_size_middle_position", "double" },
            { "advanced_cathedral_gem_size_start", "double" },
            { "advanced_cathedral_gems_angle", "double" },
            { "advanced_cathedral_gems_count", "integer" },
            { "advanced_cathedral_gems_mode", "string" },
            { "advanced_cathedral_gems_bright_cut", "double" },
            { "advanced_cathedral_gems_cutters_enable", "boolean" },
            { "advanced_cathedral_gems_cutters_end_height", "double" },
            { "advanced_cathedral_gems_cutters_end_width", "double" },
            { "advanced_cathedral_gems_cutters_length", "double" },
            { "advanced_cathedral_gems_cutters_mode", "string" },
            { "advanced_cathedral_gems_cutters_move_in_z", "double" },
            { "advanced_cathedral_gems_cutters_move_middle_in_z", "double" },
            { "advanced_cathedral_gems_cutters_shape", "string" },
            { "advanced_cathedral_gems_cutters_shape_scale", "double" },
            { "advanced_cathedral_gems_cutters_start_height", "double" },
            { "advanced_cathedral_gems_cutters_start_width", "double" },
            { "advanced_cathedral_gems_drill_allow_intersection", "boolean" },
            { "advanced_cathedral_gems_drill_enable", "boolean" },
            { "advanced_cathedral_gems_drill_height", "double" },
            { "advanced_cathedral_gems_drill_shape", "string" },
            { "advanced_cathedral_gems_drill_width", "double" },
            { "advanced_cathedral_gems_enable", "boolean" },
            { "advanced_cathedral_gems_gem_shape", "string" },
            { "advanced_cathedral_gems_gem_size_initial", "double" },
            { "advanced_cathedral_gems_gem_vertical", "double" },
            { "advanced_cathedral_gems_inner_depth", "double" },
            { "advanced_cathedral_gems_inner_width", "double" },
            { "advanced_cathedral_gems_margin", "double" },
            { "advanced_cathedral_gems_min_distance", "double" },
            { "advanced_cathedral_gems_prong_automatic_diameter", "boolean" },
            { "advanced_cathedral_gems_prong_diameter", "double" },
            { "advanced_cathedral_gems_prong_extension_for_mfg", "double" },
            { "advanced_cathedral_gems_prong_gem_inside", "double" },
            { "advanced_cathedral_gems_prong_height", "double" },
            { "advanced_cathedral_gems_setting_mode", "string" },
            { "advanced_cathedral_gems_remove_channel", "boolean" },
            { "advanced_cathedral_gems_vcutters_enable", "boolean" },
            { "advanced_cathedral_gems_vcutters_end_height", "double" },
            { "advanced_cathedral_gems_vcutters_end_width", "double" },
            { "advanced_cathedral_gems_vcutters_length", "double" },
            { "advanced_cathedral_gems_vcutters_mode", "string" },
            { "advanced_cathedral_gems_vcutters_move_in_z", "double" },
            { "advanced_cathedral_gems_vcutters_start_height", "double" },
            { "advanced_cathedral_gems_vcutters_start_width", "double" },
            { "advanced_cathedral_prong_distance", "double" },
            { "advanced_cathedral_prong_grow", "double" },
            { "advanced_cathedral_prong_min_diameter", "double" },
            { "advanced_cathedral_prong_spacing", "double" },
            { "advanced_cathedral_shared_profile", "boolean" },
            { "advanced_cathedral_tangent_point", "double" },
            { "advanced_cathedral_tip_inclination", "double" },
            { "advanced_cathedral_tip_round", "double" },
        };

        /// Two-Rows-stilens nyckelschema (`two_rows_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> TwoRows = new Dictionary<string, string>
        {
            { "two_rows_cutters_drill_type", "integer" },
            { "two_rows_cutters_enable", "boolean" },
            { "two_rows_cutters_gem_inside", "double" },
            { "two_rows_cutters_height_crown", "double" },
            { "two_rows_cutters_height_drill", "double" },
            { "two_rows_cutters_height_girdle", "double" },
            { "two_rows_cutters_height_pavilion", "double" },
            { "two_rows_cutters_height_top", "double" },
            { "two_rows_cutters_size_bottom", "double" },
            { "two_rows_cutters_size_drill", "double" },
            { "two_rows_cutters_size_top", "double" },
            { "two_rows_gems_enable", "boolean" },
            { "two_rows_gems_gem_shape", "string" },
            { "two_rows_gems_gem_size", "double" },
            { "two_rows_gems_min_distance", "double" },
            { "two_rows_gems_move_z", "double" },
            { "two_rows_prongs_automatic_diameter", "boolean" },
            { "two_rows_prongs_distance", "double" },
            { "two_rows_prongs_end_count", "integer" },
            { "two_rows_prongs_extension_for_mfg", "double" },
            { "two_rows_prongs_external_diameter", "double" },
            { "two_rows_prongs_gem_inside", "double" },
            { "two_rows_prongs_height", "double" },
            { "two_rows_prongs_internal_diameter", "double" },
            { "two_rows_prongs_move_in_z", "double" },
            { "two_rows_prongs_setting_mode", "string" },
            { "two_rows_rail_central_wall", "double" },
            { "two_rows_rail_cut_orientation", "string" },
            { "two_rows_rail_end_angle", "double" },
            { "two_rows_rail_end_margin", "double" },
            { "two_rows_rail_fit_tolerance", "double" },
            { "two_rows_rail_layout_mode", "string" },
            { "two_rows_rail_mode", "string" },
            { "two_rows_rail_offset", "double" },
            { "two_rows_rail_outer_border", "double" },
            { "two_rows_rail_rotation", "double" },
            { "two_rows_rail_row_spacing", "double" },
            { "two_rows_rail_start_angle", "double" },
            { "two_rows_rail_top_angle", "double" },
            { "two_rows_rail_width", "double" },
            { "two_rows_shank_bottom_comfort", "double" },
            { "two_rows_shank_bottom_displacement", "double" },
            { "two_rows_shank_bottom_enable", "boolean" },
            { "two_rows_shank_bottom_height", "double" },
            { "two_rows_shank_bottom_profile", "string" },
            { "two_rows_shank_bottom_profile_asset", "string" },
            { "two_rows_shank_bottom_rotation", "double" },
            { "two_rows_shank_bottom_thickness", "double" },
            { "two_rows_shank_bottom_type", "string" },
            { "two_rows_shank_bottom_width", "double" },
            { "two_rows_shank_cut_bumping", "double" },
            { "two_rows_shank_cut_length", "double" },
            { "two_rows_shank_external_bot", "double" },
            { "two_rows_shank_external_enable", "boolean" },
            { "two_rows_shank_external_mid", "double" },
            { "two_rows_shank_external_profile", "string" },
            { "two_rows_shank_external_profile_asset", "string" },
            { "two_rows_shank_external_top", "double" },
            { "two_rows_shank_mid_comfort", "double" },
            { "two_rows_shank_mid_displacement", "double" },
            { "two_rows_shank_mid_enable", "boolean" },
            { "two_rows_shank_mid_height", "double" },
            { "two_rows_shank_mid_profile", "string" },
            { "two_rows_shank_mid_profile_asset", "string" },
            { "two_rows_shank_mid_rotation", "double" },
            { "two_rows_shank_mid_thickness", "double" },
            { "two_rows_shank_mid_type", "string" },
            { "two_rows_shank_mid_width", "double" },
            { "two_rows_shank_opening_type", "string" },
            { "two_rows_shank_strangle_base_x", "double" },
            { "two_rows_shank_strangle_base_y", "double" },
            { "two_rows_shank_strangle_base_z", "double" },
            { "two_rows_shank_strangle_opening", "double" },
            { "two_rows_shank_top_comfort", "double" },
            { "two_rows_shank_top_displacement", "double" },
            { "two_rows_shank_top_height", "double" },
            { "two_rows_shank_top_profile", "string" },
            { "two_rows_shank_top_profile_asset", "string" },
            { "two_rows_shank_top_rotation", "double" },
            { "two_rows_shank_top_thickness", "double" },
            { "two_rows_shank_top_type", "string" },
            { "two_rows_shank_top_width", "double" },
        };

        /// Graduated-stilens nyckelschema: bandets (`graduated_`) och gems:ens (`graduated_gems_`)
        /// fältspecifikationer; externa profilen som `graduated_top_profile_profile` och
        /// `graduated_bottom_profile_profile`.
        public static readonly IReadOnlyDictionary<string, string> Graduated = BuildGraduated();

        /// Multi-Row-stilens (Pave) nyckelschema (`multi_row_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> MultiRow = new Dictionary<string, string>
        {
            { "multi_row_cutters_drill_type", "integer" },
            { "multi_row_cutters_enable", "boolean" },
            { "multi_row_cutters_gem_inside", "double" },
            { "multi_row_cutters_height_crown", "double" },
            { "multi_row_cutters_height_drill", "double" },
            { "multi_row_cutters_height_girdle", "double" },
            { "multi_row_cutters_height_pavilion", "double" },
            { "multi_row_cutters_height_top", "double" },
            { "multi_row_cutters_size_bottom", "double" },
            { "multi_row_cutters_size_drill", "double" },
            { "multi_row_cutters_size_top", "double" },
            { "multi_row_gems_enable", "boolean" },
            { "multi_row_gems_gem_shape", "string" },
            { "multi_row_gems_gem_size", "double" },
            { "multi_row_gems_min_distance", "double" },
            { "multi_row_gems_move_z", "double" },
            { "multi_row_prongs_diameter", "double" },
            { "multi_row_prongs_edge_offset", "double" },
            { "multi_row_prongs_end_offset", "double" },
            { "multi_row_prongs_extension_for_mfg", "double" },
            { "multi_row_prongs_gem_inside", "double" },
            { "multi_row_prongs_height", "double" },
            { "multi_row_prongs_move_in_z", "double" },
            { "multi_row_prongs_setting_mode", "string" },
            { "multi_row_rows_count", "integer" },
            { "multi_row_rows_distance", "double" },
            { "multi_row_rows_end_angle", "double" },
            { "multi_row_rows_lateral_gem_size", "double" },
            { "multi_row_rows_layout_mode", "string" },
            { "multi_row_rows_start_angle", "double" },
            { "multi_row_rows_top_angle", "double" },
            { "multi_row_shank_cut_bumping", "double" },
            { "multi_row_shank_cut_length", "double" },
            { "multi_row_shank_opening_type", "string" },
            { "multi_row_shank_strangle_base_x", "double" },
            { "multi_row_shank_strangle_base_y", "double" },
            { "multi_row_shank_strangle_base_z", "double" },
            { "multi_row_shank_strangle_opening", "double" },
            { "multi_row_shank_top_comfort", "double" },
            { "multi_row_shank_top_displacement", "double" },
            { "multi_row_shank_top_height", "double" },
            { "multi_row_shank_top_profile", "string" },
            { "multi_row_shank_top_profile_asset", "string" },
            { "multi_row_shank_top_rotation", "double" },
            { "multi_row_shank_top_thickness", "double" },
            { "multi_row_shank_top_type", "string" },
            { "multi_row_shank_top_width", "double" },
        };

        /// Split-Shank-stilens nyckelschema: kurvfälten (`split_shank_`) och gems:en (`split_shank_gems_`).
        public static readonly IReadOnlyDictionary<string, string> SplitShank = BuildFromSpecs(
            ("split_shank_", SplitShankCurveParamsComponent.SpecList),
            ("split_shank_gems_", SplitShankGemsParamsComponent.SpecList));

        /// Twisted-Shank-stilens nyckelschema: banddelens (`twisted_shank_`), vridningens
        /// (`twisted_shank_twist_`) och öppningens (`twisted_shank_opening_`) fältspecifikationer.
        /// Banddelens externa profil skrivs som `twisted_shank_top_profile_profile` och
        /// `twisted_shank_bottom_profile_profile`.
        public static readonly IReadOnlyDictionary<string, string> TwistedShank = BuildFromSpecs(
            ("twisted_shank_", TwistedShankBandParamsComponent.SpecList),
            ("twisted_shank_twist_", TwistedShankTwistParamsComponent.SpecList),
            ("twisted_shank_opening_", TwistedShankOpeningParamsComponent.SpecList));

        /// Anniversary-stilens nyckelschema: banddelens (`anniversary_`), stenarnas (`anniversary_stones_`)
        /// och bezlarnas (`anniversary_bezels_`) fältspecifikationer; den externa profilen skrivs som
        /// `anniversary_top_profile_profile` och `anniversary_bottom_profile_profile`.
        public static readonly IReadOnlyDictionary<string, string> Anniversary = BuildFromSpecs(
            ("anniversary_", AnniversaryBandParamsComponent.SpecList),
            ("anniversary_stones_", AnniversaryStonesParamsComponent.SpecList),
            ("anniversary_bezels_", AnniversaryBezelsParamsComponent.SpecList));

        /// Bypass-stilens nyckelschema: tabell- och gems-fältens JSON-nycklar och schematyper.
        public static readonly IReadOnlyDictionary<string, string> Bypass = BuildBypass();

        /// Plain-Band-stilens nyckelschema: vigselringens `ring1_`-fält (utom material och diameter)
        /// under `plain_band_`-prefixet.
        public static readonly IReadOnlyDictionary<string, string> PlainBand = BuildPlainBand();

        /// Signet-stilens nyckelschema (`signet_`-prefixet).
        public static readonly IReadOnlyDictionary<string, string> Signet = new Dictionary<string, string>
        {
            { "signet_height", "double" },
            { "signet_height_bottom_profile", "double" },
            { "signet_height_middle_profile", "double" },
            { "signet_height_position", "double" },
            { "signet_inner_height", "double" },
            { "signet_profile", "string" },
            { "signet_recess", "boolean" },
            { "signet_rotation", "double" },
            { "signet_shape_mode", "string" },
            { "signet_tangent", "double" },
            { "signet_thickness", "double" },
            { "signet_width", "double" },
            { "signet_width_bottom_profile", "double" },
            { "signet_width_middle_profile", "double" },
        };

        /// Advanced Signet-stilens nyckelschema: Signet-fälten under `advanced_signet_`-prefixet +
        /// `advanced_signet_bottom_cut_angle` och `advanced_signet_lateral_profile`.
        public static readonly IReadOnlyDictionary<string, string> AdvancedSignet = BuildAdvancedSignet();
    }
}
