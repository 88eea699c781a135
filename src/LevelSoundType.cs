/*
 * Level sound types numbered 0 to 4, starting from Generic.
 */
namespace Bleed_II
{
    public enum LevelSoundType
    {
        Generic,
        Carpet,
        Metal,
        Vehicles,
        Grating
    }
}
