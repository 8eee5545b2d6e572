/*
 * Lists nine asset types: eight profile kinds and RING_SIDE_CURVE. The default value is
 * RING_PROFILE, the first member.
 */
using Grasshopper.Kernel;
using ArtisanGrasshopper.Components.Util;

namespace ArtisanGrasshopper.Components.Assets
{
    public enum TypeOfAssetBackend
    {
        RING_PROFILE,
        EXTERNAL_RING_PROFILE,
        CLOSED_PROFILE,
        BEZEL_PROFILE,
        PEGHEAD_PROFILE,
        CHANNEL_PROFILE,
        CHARM_PROFILE,
        SIGNET_TOP_PROFILE,
        RING_SIDE_CURVE
    }
}
