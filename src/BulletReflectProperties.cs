/*
 * MatchPlayer is a second name for 0; the others run 1 to 4.
 */
namespace Bleed_II
{
    public enum BulletReflectProperties
    {
        MatchingPlayer,
        MatchPlayer = MatchingPlayer,
        OppositePlayer,
        Purple,
        Yellow,
        Unreflectable
    }
}
