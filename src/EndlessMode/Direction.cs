namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// Quarter-turn directions in rotation order, 0 North, 1 West, 2 South, 3 East, as
    /// E_TumbleSpawner_PhysBlobs.SetParameters maps its rotation steps to them.
    /// </summary>
    public enum Direction
    {
        North = 0,
        West = 1,
        South = 2,
        East = 3
    }
}
