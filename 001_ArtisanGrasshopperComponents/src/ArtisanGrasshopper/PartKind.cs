/*
 * Names two part kinds, Metal and Gem; the default value is Metal.
 */
namespace ArtisanGrasshopper
{
    public enum PartKind { Metal, Gem }
}
