/*
 * Picks how a background tile repeats: None 0, Horizontal 1, Vertical 2, Both 3.
 */
namespace Bleed_II
{
    public enum BGTileSettings
    {
        None = 0,
        Horizontal,
        Vertical,
        Both,
    }
}
