/*
 * Bullet sprite styles numbered 0 to 8, Ball 0 to 4, Blast 5 to 8.
 */
namespace Bleed_II
{
    public enum BulletStyle
    {
        Ball32,
        Ball64,
        Ball96,
        Ball128,
        Ball256,
        Blast32,
        Blast64,
        Blast96,
        Blast128
    }
}
