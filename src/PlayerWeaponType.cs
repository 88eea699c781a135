/*
 * Player weapons numbered 0 to 6, with Unknown as 7.
 */
namespace Bleed_II
{
    public enum PlayerWeaponType
    {
        KatanaPistols = 0,
        Katana,
        Pistols,
        RocketLauncher,
        LaserRifle,
        Chainsaw,
        White,
        Unknown
    }
}
