// Stands in for the maker's jewelry geometry kernel (no registry serves it): the flat records of the
// single-stone settings and of the cutter, through ModelRecord.Flatten, under the keys the readers and
// the gemset scheme read (a section's own prefix, a number after a letter as "_1").
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Objects
{
    internal static class SettingRecord
    {
        /// <summary>The sections flattened each under its prefix, then the renames (whole keys) applied.</summary>
        public static Dictionary<string, object> Of(IEnumerable<(object section, string prefix)> sections, params (string from, string to)[] renames)
        {
            var result = new Dictionary<string, object>();
            foreach (var (section, prefix) in sections)
                foreach (var kv in ModelRecord.Flatten(section, prefix))
                {
                    var key = Regex.Replace(kv.Key, "(?<=[a-z])(?=[0-9])", "_");
                    result[renames.FirstOrDefault(r => r.from == key).to ?? key] = kv.Value;
                }
            return result;
        }

        public static Dictionary<string, object> Bezel(BezelParameters parameters, BezelOpenings cutters, BezelOpenings airgaps) =>
            Of(new (object, string)[] { (parameters, "bezel_"), (cutters, "bezel_cutter_"), (airgaps, "bezel_airgap_") });
    }

    /// <summary>bezel_ (the parameters), bezel_cutter_ and bezel_airgap_ keys.</summary>
    public static partial class BezelBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Bezel bezel) => SettingRecord.Bezel(bezel.Parameters, bezel.Cutters, bezel.AirGaps);
    }

    /// <summary>The bezel's keys (which the bezel readers read), with the advanced wall's own values beside them.</summary>
    public static partial class AdvancedBezelGemsetBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(AdvancedBezel bezel) => SettingRecord.Bezel(bezel.Parameters, bezel.Cutters, bezel.AirGaps);
    }

    public static partial class PegheadBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Peghead peghead) => SettingRecord.Of(new (object, string)[] { (peghead.Parameters, "peghead_") });
    }

    public static partial class MartiniBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Martini martini) => SettingRecord.Of(new (object, string)[] { (martini, "martini_") });
    }

    public static partial class TulipBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(Tulip tulip) => SettingRecord.Of(new (object, string)[] { (tulip, "tulip_") });
    }

    public static partial class TrellisBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(TrellisGemset trellis) => SettingRecord.Of(new (object, string)[] { (trellis, "trellis_") },
            ("trellis_prongs_prongs_diameter", "trellis_prongs_diameter"),
            ("trellis_prongs_prongs_diameter_top", "trellis_prongs_diameter_top"),
            ("trellis_prongs_prong_mode", "trellis_prongs_mode"));
    }

    public static partial class CutterSerializer
    {
        public static Dictionary<string, object> ToDictionary(Cutter cutter) => SettingRecord.Of(new (object, string)[] { (cutter, "cutter_") });
    }
}
