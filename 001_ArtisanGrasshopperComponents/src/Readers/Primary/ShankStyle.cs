/*
 * Lists thirteen shank styles; the default value is Classic, the first member.
 */
namespace ArtisanGrasshopper.Components.Readers.Primary
{
    public enum ShankStyle
    {
        Classic, Cathedral, AdvancedCathedral, TwoRows, Graduated, MultiRow, SplitShank,
        TwistedShank, Anniversary, Bypass, PlainBand, Signet, AdvancedSignet
    }
}
