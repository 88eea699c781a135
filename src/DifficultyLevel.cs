namespace Bleed_II
{
    /// <summary>
    /// Values are explicit so they stay put if names are reordered.
    /// </summary>
    public enum DifficultyLevel
    {
        Easy = 0,
        Normal = 1,
        Hard = 2,
        VeryHard = 3,
        // The two middle steps, for thresholds that rise one step from Easy and another from
        // Normal.
        Medium_1 = Normal,
        Medium_2 = Hard
    }
}
