/*
 * Invader weapons numbered 0 to 2: Rifle, RocketLauncher, Grenade.
 */
namespace Bleed_II
{
    public enum InvaderWeaponType
    {
        Rifle = 0,
        RocketLauncher,
        Grenade
    }
}
