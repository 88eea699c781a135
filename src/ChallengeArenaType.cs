/*
 * Challenge arenas numbered 0 to 7; EndOf is 8, the arena count.
 */
namespace Bleed_II
{
    public enum ChallengeArenaType
    {
        Virtual = 0,
        City,
        Highway,
        Lava,
        Launch,
        Space,
        Stadium,
        Security,
        EndOf
    };
}
