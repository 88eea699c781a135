/*
 * Player movement states: Normal 0, ForcedRun 1, FreeFall 2.
 */
namespace Bleed_II
{
    public enum PlayerState
    {
        Normal = 0,
        ForcedRun,
        FreeFall
    }
}
