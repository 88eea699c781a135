/*
 * Player dodge styles numbered 0 to 3, starting from Classic.
 */
namespace Bleed_II
{
    public enum PlayerDodgeType
    {
        Classic = 0,
        Kick,
        Teleport,
        EnergyBlast
    }
}
