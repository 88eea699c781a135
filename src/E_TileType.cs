namespace Bleed_II
{
    /// <summary>
    /// Values of the collision grid, as Entity's tile checks read them: 1 solid, 2 to 5 floor
    /// slopes (2 and 3 rise to the right, 4 and 5 to the left, lower half first), 6 the tile
    /// blobs float through, 10 the last one that blocks from the side and above, and 12 a floor
    /// only blobs stand on (above the 11 of pass-through platforms, so other entities ignore it).
    /// </summary>
    public enum E_TileType
    {
        Generic_Standard = 1,
        Generic_Slope_LeftDown = 2,
        Generic_Slope_LeftUp = 3,
        Generic_Slope_RightDown = 4,
        Generic_Slope_RightUp = 5,
        Generic_FlipyFloaty = 6,
        Generic_QinP = 10,
        Enemy_Blob = 12,
    }
}
