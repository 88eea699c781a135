namespace Bleed_II
{
    /// <summary>
    /// Reflect is zero, so the default behaviour is to reflect.
    /// </summary>
    public enum PoorReflectBehaviour
    {
        Reflect = 0,
        Kill,
        Nothing
    }
}
