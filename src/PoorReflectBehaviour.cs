namespace Bleed_II
{
    /// <summary>
    /// Reflect is zero, so the default behaviour is to reflect.
    /// </summary>
    public enum PoorReflectBehaviour
    {
        Reflect = 0,
        Kill,
        Nothing,

        // Other names the swipes use: a poor reflect still reflects, or is left alone.
        Normal = Reflect,
        Ignore = Reflect,
        Nullify = Nothing,
        Ghost = Nothing
    }
}
