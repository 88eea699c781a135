namespace Bleed_II
{
    /// <summary>
    /// Difficulty thresholds for MIRIZODifficultyEngine.GetConditionalBool, named by the
    /// challenge they add. The value is the lowest DifficultyLevel at which the challenge applies.
    /// </summary>
    public enum DidChallenges
    {
        _RedBulletsOppositeBlue = (int)DifficultyLevel.Hard
    }
}
