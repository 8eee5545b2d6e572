// Stands in for the maker's jewelry geometry kernel (no registry serves it): the signet records,
// the signet values under "signet_" (and, for the advanced signet, under "advanced_signet_" with its
// bottom cut angle and lateral profile), as the shank schemes list them: profiles by name only, so
// the record reads back into the components.
using System.Collections.Generic;
using System.Linq;
using ShapesKernel.Models;
using ShapesKernel.Serializers.Backend;

namespace ShapesKernel.Objects
{
    public static partial class SignetRingBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(SignetRing ring) => SchemeKeys(ModelRecord.Flatten(ring.SignetParameters, "signet_"));

        internal static Dictionary<string, object> SchemeKeys(Dictionary<string, object> record) =>
            record.Where(kv => !kv.Key.EndsWith("_asset")).ToDictionary(kv => kv.Key, kv => kv.Value);
    }

    public static partial class AdvancedSignetRingBackendSerializer
    {
        public static Dictionary<string, object> ToDictionary(AdvancedSignetRing ring)
        {
            const string prefix = "advanced_signet_";
            var record = ModelRecord.Flatten(ring.SignetParameters, prefix);
            foreach (var kv in ModelRecord.Flatten(ring, prefix).Where(kv => !kv.Key.StartsWith(prefix + "finger_size") && !kv.Key.StartsWith(prefix + "signet_parameters")))
                record[kv.Key] = kv.Value;
            return SignetRingBackendSerializer.SchemeKeys(record);
        }
    }
}
