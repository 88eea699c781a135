/*
 * Names the game's achievements as 33 values numbered 0 to 32 in declaration order, with no gaps.
 */
namespace Bleed_II
{
    public enum Bleed2Achievement
    {
        StoryClearEasy = 0,
        StoryClearNormal,
        StoryClearHard,
        StoryClearVeryHard,
        ArcadeClearEasy,
        ArcadeClearNormal,
        ArcadeClearHard,
        ArcadeClearVeryHard,
        /// <summary>
        /// The S ranks run from 8 to 14 and the SSS ranks from 15 to 21, so Level3SSS is 15 + 2 =
        /// 17.
        /// </summary>
        Level1S,
        Level2S,
        Level3S,
        Level4S,
        Level5S,
        Level6S,
        Level7S,
        Level1SSS,
        Level2SSS,
        Level3SSS,
        Level4SSS,
        Level5SSS,
        Level6SSS,
        Level7SSS,
        PluckyClear,
        Health,
        ChallengeOne,
        ChallengeThree,
        RivalClear,
        ClawedGirlClear,
        WhiteClear,
        ValentineClear,
        ArcadeNoHearts,
        EndlessClear,
        EndlessHatTrick
    }
}
