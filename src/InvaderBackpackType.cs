/*
 * Invader backpacks: None 0, then Shield, Jetpack and AirTank 1 to 3.
 */
namespace Bleed_II
{
    public enum InvaderBackpackType
    {
        None = 0,
        Shield,
        Jetpack,
        AirTank
    }
}
