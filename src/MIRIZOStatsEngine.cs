using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using Bleed_II.EndlessMode;

namespace Bleed_II
{
    /// <summary>
    /// Keeps the numbers of a run: play time, damage taken, points, deaths and the style held,
    /// for the current level and for the whole run. At a level clear they give one rank each for
    /// time, damage and style (1 to 5, D to S) and an overall rank (1 to 6, 6 being SSS), and a
    /// score multiplier per rank. Arcade and endless runs bank each level's overall rank and
    /// score.
    /// </summary>
    public class MIRIZOStatsEngine
    {
        #region Declarations

        private static MIRIZOStatsEngine instance;

        // Whole run, cleared by Reset.
        private static int playTime_Total = 0;
        private static int arcade_FinalScore = 0;
        private static int[] arcadeRanks = new int[7];

        // Current level, cleared by Reset and by Alert_ArcadeMode_BeginLevel.
        private static int playTime_ThisLevel = 0;
        private static int damageTaken_ThisLevel = 0;
        private static int points_ThisLevel = 0;
        private static int points_AtCheckpoint = 0;
        private static int deathCount = 0;
        /// <summary>
        /// StyleRank summed over every millisecond played, so dividing by the play time gives the
        /// average style rank held through the level.
        /// </summary>
        private static float styleRankTime_ThisLevel = 0;

        /// <summary>
        /// The target for a story or arcade level, all its parts together. Endless environments
        /// have their own target from their chunks.
        /// </summary>
        private const int LEVEL_TARGET_CLEAR_TIME = 300000;

        private const int MIN_RANK = 1;
        private const int MAX_CATEGORY_RANK = 5;
        private const int MAX_OVERALL_RANK = 6;

        private MIRIZOStatsEngine()
        {
        }

        public static MIRIZOStatsEngine GetInstance()
        {
            if (instance == null)
            {
                instance = new MIRIZOStatsEngine();
            }

            return instance;
        }

        #endregion

        #region Reset & Update

        /// <summary>
        /// Starts a new run: everything is cleared, including the banked arcade ranks and score.
        /// </summary>
        public static void Reset()
        {
            playTime_Total = 0;
            arcade_FinalScore = 0;
            arcadeRanks = new int[7];

            resetLevel();
        }

        private static void resetLevel()
        {
            playTime_ThisLevel = 0;
            damageTaken_ThisLevel = 0;
            points_ThisLevel = 0;
            points_AtCheckpoint = 0;
            deathCount = 0;
            styleRankTime_ThisLevel = 0;
        }

        /// <summary>
        /// Runs on every gameplay update, replays included, so a replay reproduces the same
        /// results.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            int elapsed = gameTime.ElapsedGameTime.Milliseconds;

            playTime_Total += elapsed;
            playTime_ThisLevel += elapsed;
            styleRankTime_ThisLevel += MIRIZOStyleEngine.StyleRank * elapsed;
        }

        #endregion

        #region Alerts

        public static void AddPoints(int points)
        {
            points_ThisLevel += points;
        }

        public static void Alert_PlayerTookDamage(int damage)
        {
            damageTaken_ThisLevel += damage;
        }

        /// <summary>
        /// The level restarts from its last checkpoint, so points earned since then are taken
        /// back: the enemies they came from come back too.
        /// </summary>
        public static void Alert_PlayerDied()
        {
            deathCount++;
            points_ThisLevel = points_AtCheckpoint;
        }

        /// <summary>
        /// Called each time play (re)starts at a checkpoint or level part: points up to here are
        /// kept if the player dies later.
        /// </summary>
        public static void Alert_ReachedCheckpoint()
        {
            points_AtCheckpoint = points_ThisLevel;
        }

        /// <summary>
        /// The next arcade level or endless environment starts with fresh level stats; the run
        /// totals carry on.
        /// </summary>
        public static void Alert_ArcadeMode_BeginLevel()
        {
            resetLevel();
        }

        /// <summary>
        /// Banks the cleared level's overall rank and final score into the run.
        /// </summary>
        public static void Alert_ArcadeMode_LevelClear(int levelCleared)
        {
            if (levelCleared >= 0 && levelCleared < arcadeRanks.Length)
            {
                arcadeRanks[levelCleared] = LevelEndRank_Overall;
            }

            arcade_FinalScore += PointsEarned_AfterBonus;
        }

        #endregion

        #region Run Stats

        /// <summary>
        /// Milliseconds played since the run began.
        /// </summary>
        public static int PlayTime_Total
        {
            get { return playTime_Total; }
        }

        /// <summary>
        /// Milliseconds played in the current level, deaths included.
        /// </summary>
        public static int PlayTime_ThisLevel
        {
            get { return playTime_ThisLevel; }
        }

        public static int DeathCount
        {
            get { return deathCount; }
        }

        /// <summary>
        /// Overall rank of each arcade level (or endless environment) by index; 0 until cleared.
        /// </summary>
        public static int[] ArcadeRanks
        {
            get { return arcadeRanks; }
        }

        /// <summary>
        /// The cleared levels' scores added up.
        /// </summary>
        public static int Arcade_FinalScore
        {
            get { return arcade_FinalScore; }
        }

        /// <summary>
        /// 1 to 6: the rounded average of the seven level ranks, held to 1 to 5; only a 6 on every
        /// level gives 6. Uncleared levels count as 0.
        /// </summary>
        public static int Arcade_FinalRank
        {
            get
            {
                int rankSum = 0;
                for (int i = 0; i < arcadeRanks.Length; i++)
                {
                    if (arcadeRanks[i] > 0)
                    {
                        rankSum += arcadeRanks[i];
                    }
                }

                if (rankSum >= MAX_OVERALL_RANK * arcadeRanks.Length)
                {
                    return MAX_OVERALL_RANK;
                }

                return (int)MathHelper.Clamp((float)Math.Round((float)rankSum / arcadeRanks.Length), MIN_RANK, MAX_CATEGORY_RANK);
            }
        }

        #endregion

        #region Level End Results

        public static int PointsEarned_BeforeBonus
        {
            get { return points_ThisLevel; }
        }

        /// <summary>
        /// The level's points times the time, damage and style multipliers.
        /// </summary>
        public static int PointsEarned_AfterBonus
        {
            get
            {
                return (int)(points_ThisLevel
                    * getMultiplier(LevelEndRank_Time)
                    * getMultiplier(LevelEndRank_Damage)
                    * getMultiplier(LevelEndRank_Style));
            }
        }

        /// <summary>
        /// Against the level's target time: within it 5, within 1.25x 4, 1.5x 3, 2x 2, slower 1.
        /// </summary>
        public static int LevelEndRank_Time
        {
            get
            {
                float targetTime = LEVEL_TARGET_CLEAR_TIME;
                if (GameState_Playing.IsEndlessMode)
                {
                    targetTime = MIRIZOEndlessModeEngine.CurrentEnvironmentTargetClearTime;
                }

                float ratio = playTime_ThisLevel / targetTime;
                if (ratio <= 1f) { return 5; }
                if (ratio <= 1.25f) { return 4; }
                if (ratio <= 1.5f) { return 3; }
                if (ratio <= 2f) { return 2; }
                return 1;
            }
        }

        /// <summary>
        /// By health lost in the level: none 5, up to a bar 4, up to half of full health 3, up to
        /// full health 2, more 1.
        /// </summary>
        public static int LevelEndRank_Damage
        {
            get
            {
                int healthPerBar = Player.MaxHealth / Player.HealthBars;
                if (damageTaken_ThisLevel <= 0) { return 5; }
                if (damageTaken_ThisLevel <= healthPerBar) { return 4; }
                if (damageTaken_ThisLevel <= Player.MaxHealth / 2) { return 3; }
                if (damageTaken_ThisLevel <= Player.MaxHealth) { return 2; }
                return 1;
            }
        }

        /// <summary>
        /// By the average style rank held through the level (0 to 5): 3 or more gives 5, 2 gives
        /// 4, 1.25 gives 3, 0.5 gives 2, less 1.
        /// </summary>
        public static int LevelEndRank_Style
        {
            get
            {
                float averageStyleRank = 0;
                if (playTime_ThisLevel > 0)
                {
                    averageStyleRank = styleRankTime_ThisLevel / playTime_ThisLevel;
                }

                if (averageStyleRank >= 3f) { return 5; }
                if (averageStyleRank >= 2f) { return 4; }
                if (averageStyleRank >= 1.25f) { return 3; }
                if (averageStyleRank >= 0.5f) { return 2; }
                return 1;
            }
        }

        /// <summary>
        /// 1 to 6: the rounded average of the three ranks, held to 1 to 5; 5 in all three gives 6.
        /// </summary>
        public static int LevelEndRank_Overall
        {
            get
            {
                int rankSum = LevelEndRank_Time + LevelEndRank_Damage + LevelEndRank_Style;
                if (rankSum >= MAX_CATEGORY_RANK * 3)
                {
                    return MAX_OVERALL_RANK;
                }

                return (int)MathHelper.Clamp((float)Math.Round(rankSum / 3f), MIN_RANK, MAX_CATEGORY_RANK);
            }
        }

        public static string LevelEndMultiplier_Time_AsString
        {
            get { return getMultiplierString(LevelEndRank_Time); }
        }

        public static string LevelEndMultiplier_Damage_AsString
        {
            get { return getMultiplierString(LevelEndRank_Damage); }
        }

        public static string LevelEndMultiplier_Style_AsString
        {
            get { return getMultiplierString(LevelEndRank_Style); }
        }

        /// <summary>
        /// 1.00 at rank 1, 0.25 more per rank, 2.00 at rank 5.
        /// </summary>
        private static float getMultiplier(int rank)
        {
            return 1f + (rank - 1) * 0.25f;
        }

        private static string getMultiplierString(int rank)
        {
            return getMultiplier(rank).ToString("0.00", CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
