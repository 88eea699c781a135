namespace Bleed_II
{
    /// <summary>
    /// NoIgnore is zero, so a default value ignores nothing.
    /// </summary>
    public enum ParticleIgnoreCollisionStyle
    {
        NoIgnore = 0
    }
}
