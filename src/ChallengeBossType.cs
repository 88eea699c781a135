/*
 * Challenge bosses: None is 0, the bosses run 1 to 16, then Random is 17.
 */
namespace Bleed_II
{
    public enum ChallengeBossType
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
        AntiBattalion,
        Valentine1,
        Valentine2,
        Valentine3,
        MantisCore,
        WhaleCore,
        Rival,
        Random,
        /// <summary>
        /// EndOf is 18, one past the last real value, and comes after Random.
        /// </summary>
        EndOf
    }
}
