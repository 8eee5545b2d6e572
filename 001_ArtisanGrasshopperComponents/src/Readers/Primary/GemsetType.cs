/*
 * Lists nine gemset types; the default value is Bezel, the first member.
 */
namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public enum GemsetType
    {
        Bezel, Halo, Trellis, Tulip, Basket, Cluster, Peghead, Martini, HiddenHalo
    }
}
