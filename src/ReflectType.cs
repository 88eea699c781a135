namespace Bleed_II
{
    /// <summary>
    /// Purple is zero here, while it is two in BulletReflectProperties.
    /// </summary>
    public enum ReflectType
    {
        Purple = 0,
        Yellow,
        Unreflectable
    }
}
