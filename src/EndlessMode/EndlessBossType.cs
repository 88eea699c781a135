/*
 * Endless bosses: None is 0, bosses 1 to 16, matching ChallengeBossType's values one for one.
 */
namespace Bleed_II.EndlessMode
{
    public enum EndlessBossType
    {
        None = 0,
        BlastJumper,
        KittyChopper,
        RedSprite,
        Ninja,
        ChaffSpammer,
        RoboGuppy,
        RoboWorms,
        RoboWhite,
        RoboBunny,
        Battalion,
        ValentineA,
        ValentineB,
        ValentineC,
        MantisCore,
        WhaleCore,
        Rival,
        /// <summary>
        /// SizeOf is 17, one past Rival, with no Random entry.
        /// </summary>
        SizeOf
    }
}
