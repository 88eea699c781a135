namespace Bleed_II
{
    /// <summary>
    /// Difficulty thresholds for MIRIZODifficultyEngine.GetConditionalBool, named by what they
    /// switch on. The value is the lowest DifficultyLevel at which the condition holds.
    /// </summary>
    public enum ConditionalType
    {
        MoreColourfulDrones = (int)DifficultyLevel.Hard
    }
}
