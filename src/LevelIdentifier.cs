/*
 * Identifies a level or screen; values run 0 to 54 in declaration order with no gaps.
 */
namespace Bleed_II
{
    public enum LevelIdentifier
    {
        /// <summary>
        /// The groups differ in length, so a value comes from how many members precede it, not from
        /// its name: L21 is 8, L31 is 15 and L71 is 41.
        /// </summary>
        L11,
        L12,
        L13,
        L14,
        L15,
        L16,
        L17,
        L18,
        L21,
        L22,
        L23,
        L24,
        L25,
        L26,
        L27,
        L31,
        L32,
        L33,
        L34,
        L35,
        L36,
        L37,
        L41,
        L42,
        L43,
        L44,
        L45,
        L46,
        L47,
        L48,
        L51,
        L52,
        L53,
        L54,
        L55,
        L56,
        L57,
        L61,
        L62,
        L63,
        L64,
        L71,
        L72,
        L73,
        L74,
        L75,
        L76,
        L77,
        /// <summary>
        /// World1 to World5 are 48 to 52, GameClear 53, Unknown 54.
        /// </summary>
        World1,
        World2,
        World3,
        World4,
        World5,
        GameClear,
        Unknown
    }
}
