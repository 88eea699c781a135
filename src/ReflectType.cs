namespace Bleed_II
{
    /// <summary>
    /// Purple is zero here, while it is two in BulletReflectProperties.
    /// </summary>
    public enum ReflectType
    {
        Purple = 0,
        Yellow,
        Unreflectable,

        // Other names the code uses for the one reflectable colour that is not Yellow.
        Reflectable = Purple,
        Enemy = Purple,
        Blue = Purple,
        Pink = Purple,
        Cousin = Purple,
        Monoreflective = Purple,
        White = Purple,
        Green = Purple,
        Red = Purple
    }
}
