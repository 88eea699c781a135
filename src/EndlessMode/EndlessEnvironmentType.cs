/*
 * Endless environments numbered 0 to 5; SizeOf is 6, their count.
 */
namespace Bleed_II.EndlessMode
{
    public enum EndlessEnvironmentType
    {
        Manor = 0,
        Lava,
        Security,
        Lab,
        Tumble,
        Organic,
        SizeOf,
    }
}
