/*
 * Runs the procedural arcade run. All state is static: the RNG and seed, per-run cooldowns and
 * history lists, the current environment, and the daily-run flags. Reset rewrites all of it at the
 * start of a run. Generation code calls the Get... methods, which draw from EndlessRNG and update
 * counters or histories, so after a seeded Reset the order of those calls decides the level
 * produced. Daily runs turn the Steam server time into a day count, derive modifiers from it with
 * GetDailyModifiers_FromSeed, and pack scores or times with the day's phase into one leaderboard
 * int. The first GetInstance call runs loadContent, which fetches the time, asks for daily
 * availability and does a default Reset.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II.EndlessMode
{
    /// <summary>
    /// "Arcade Mode"
    /// </summary>
    public class MIRIZOEndlessModeEngine
    {
        /// <summary>
        /// Created lazily by GetInstance. Every other member is static, so the instance exists to
        /// run the constructor's setup once.
        /// </summary>
        private static MIRIZOEndlessModeEngine instance;
        /// <summary>
        /// Private, so loadContent runs only when GetInstance finds no instance yet.
        /// </summary>
        private MIRIZOEndlessModeEngine() { loadContent(); }


        #region "Daily Run"

        /// <summary>
        /// Daily runs need Steam. This is false on console builds and false whenever Steam has not
        /// initialized, and true only otherwise. CheckDailyAvailability returns early when it is
        /// false.
        /// </summary>
        public static bool DAILY_RUNS_ENABLED
        {
            get
            {
                if(Game1.IsConsoleVersion == true)
                {
                    return false;
                }
                else
                {
                    if(MIRIZOSteamHelper.IsSteamInitialized == false)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }


        /// <summary>
        /// Result of GetDailyModifiers_FromSeed. The character fields keep their defaults on days
        /// that draw no character. WeaponType and DodgeType stay -1 except on days that take the
        /// evening branch, which sets both to 0.
        /// </summary>
        public class DailyModifiers
        {
            public MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character PlayerOne;
            public MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character PlayerTwo;


            /// <summary>
            /// Starts as Hard, but the first switch overwrites it for every one of the seven
            /// weekdays.
            /// </summary>
            public DailyDifficulty Difficulty = DailyDifficulty.Hard;
            /// <summary>
            /// Only the Sunday case changes this; every other day leaves None.
            /// </summary>
            public DailyMutator Mutator = DailyMutator.None;


            public int WeaponType = -1;
            public int DodgeType = -1;


            public DailyModifiers()
            {
            }// constructor
        }//class

        /// <summary>
        /// The seed counts days from the Unix epoch in UTC, so the weekday alone decides the
        /// difficulty and the character rule. For example, seed 0 is 1 January 1970, a Thursday,
        /// which gives VeryHard and no character override. Character picks draw from EndlessRNG and
        /// read Game1.IsCoop, so the result also depends on the generator state and the co-op
        /// setting at the time of the call, not on the seed alone.
        /// </summary>
        public static DailyModifiers GetDailyModifiers_FromSeed( int seed )
        {
            /// Let's run the algorithm.
            /// IMPORTANT: ANY CHANGES HERE HAVE TO BE SYNCED TO ANY OTHER ALGORITHM THAT USES THIS
            /// (e.g. local/leaderboard info in the designer program)




            // using windows constructed datetime
            System.DateTime startOfTime = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );
            // AddDays turns the day count into a calendar date; only its DayOfWeek is read after
            // this.
            startOfTime = startOfTime.AddDays( seed );


            DailyModifiers result = new DailyModifiers();


            // isNoon marks Monday and Wednesday (random character family) and isEvening marks
            // Friday (fixed pair with gear set to 0). Both stay false on other days, which skips
            // step 3 entirely.
            bool isNoon = false;
            bool isEvening = false;



            // 1. pick a day of week. this is your difficulty.
            switch( startOfTime.DayOfWeek )
            {
                case DayOfWeek.Monday:
                    result.Difficulty = DailyDifficulty.Normal;
                    break;
                case DayOfWeek.Tuesday:
                    result.Difficulty = DailyDifficulty.Hard;
                    break;
                case DayOfWeek.Wednesday:
                    result.Difficulty = DailyDifficulty.Hard;
                    break;
                case DayOfWeek.Thursday:
                    result.Difficulty = DailyDifficulty.VeryHard;
                    break;
                case DayOfWeek.Friday:
                    result.Difficulty = DailyDifficulty.VeryHard;
                    break;
                case DayOfWeek.Saturday:
                    result.Difficulty = DailyDifficulty.TooHard;
                    break;
                case DayOfWeek.Sunday:
                    result.Difficulty = DailyDifficulty.Hard;
                    break;
            }//switch




            // 2. pick a mutator.
            switch( startOfTime.DayOfWeek )
            {
                case DayOfWeek.Monday: // random character
                    isNoon = true;
                    break;
                case DayOfWeek.Tuesday:
                    break;
                case DayOfWeek.Wednesday: // random character
                    isNoon = true;
                    break;
                case DayOfWeek.Thursday:
                    break;
                case DayOfWeek.Friday: // wretchized
                    isEvening = true;
                    break;
                case DayOfWeek.Saturday:
                    break;
                case DayOfWeek.Sunday: // multiboss
                    result.Mutator = DailyMutator.MultiBoss;
                    break;
            }//switch




            // 3. pick a random character.
            int chanceOfSwap = 35; // 100 = guaranteed
            if( isNoon == true )
            {
                // Picks one of five character families, one per case below. In co-op, player two
                // gets the partner variant of the same family.
                int i = EndlessRNG.Next( 0, 5 );

                switch( i )
                {
                    case 0: // clawed girl
                        result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl;
                        if( Game1.IsCoop == true )
                        {
                            result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2;
                        }
                        // With a 35 percent chance the two variants swap, so even in solo play
                        // player one may get the partner variant. Each case rolls once, consuming
                        // one more EndlessRNG draw.
                        if( GetRandomBool( chanceOfSwap ) == true )
                        {
                            result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl_P2;
                            if( Game1.IsCoop == true )
                            {
                                result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.ClawedGirl;
                            }
                        }
                        break;
                    case 1: // white
                        result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White;
                        if( Game1.IsCoop == true )
                        {
                            result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2;
                        }
                        if( GetRandomBool( chanceOfSwap ) == true )
                        {
                            result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White_P2;
                            if( Game1.IsCoop == true )
                            {
                                result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.White;
                            }
                        }
                        break;
                    case 2: // valentine
                        result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine;
                        if( Game1.IsCoop == true )
                        {
                            result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2;
                        }
                        if( GetRandomBool( chanceOfSwap ) == true )
                        {
                            result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine_P2;
                            if( Game1.IsCoop == true )
                            {
                                result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Valentine;
                            }
                        }
                        break;
                    case 3: // plucky
                        result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky;
                        if( Game1.IsCoop == true )
                        {
                            result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2;
                        }
                        if( GetRandomBool( chanceOfSwap ) == true )
                        {
                            result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky_P2;
                            if( Game1.IsCoop == true )
                            {
                                result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Plucky;
                            }
                        }
                        break;
                    case 4: // wretch
                        result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn;
                        if( Game1.IsCoop == true )
                        {
                            result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival;
                        }
                        if( GetRandomBool( chanceOfSwap ) == true )
                        {
                            result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival;
                            if( Game1.IsCoop == true )
                            {
                                result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn;
                            }
                        }
                        break;
                }//switch
            }//fi
            // Friday uses the same Wryn/Rival pairing and swap roll as case 4, then also forces
            // the gear values.
            if( isEvening == true )
            {
                result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn;
                if( Game1.IsCoop == true )
                {
                    result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival;
                }
                if( GetRandomBool( chanceOfSwap ) == true )
                {
                    result.PlayerOne = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Rival;
                    if( Game1.IsCoop == true )
                    {
                        result.PlayerTwo = MIRIZOSteamHelper.LBExtraDetails.LBDetails_Character.Wryn;
                    }
                }

                // This is the only place WeaponType and DodgeType change from -1.
                result.WeaponType = 0;
                result.DodgeType = 0;
            }//fi


            return result;
        }//func

        #region mutators

        /// <summary>
        /// MultiBoss and NoHealth read true only while endless mode and a daily run are both
        /// active, so they read false elsewhere even if set. Weightless and TooHard return their
        /// raw flags.
        /// </summary>
        public static bool DailyMutator_MultiBoss { get { return GameState_Playing.IsEndlessMode && IsDailyRun && dailyMutator_MultiBoss; } }
        private static bool dailyMutator_MultiBoss = false;
        /// <summary>
        /// Flags are set only by these Activate methods and cleared together by Reset through
        /// clearAllMutators. Any activation made before a Reset is therefore lost.
        /// </summary>
        public static void ActivateMutator_MultiBoss()
        {
            dailyMutator_MultiBoss = true;
        }


        public static bool DailyMutator_NoHealth { get { return GameState_Playing.IsEndlessMode && IsDailyRun && dailyMutator_NoHealth; } }
        private static bool dailyMutator_NoHealth = false;
        public static void ActivateMutator_NoHealth()
        {
            dailyMutator_NoHealth = true;
        }


        /// <summary>
        /// Unlike the two flags above, this has no mode check and returns the flag whenever it is
        /// set.
        /// </summary>
        public static bool DailyMutator_Weightless { get { return dailyMutator_Weightless; } }
        private static bool dailyMutator_Weightless = false;
        public static void ActivateMutator_Weightless()
        {
            dailyMutator_Weightless = true;
        }


        public static bool DailyMutator_TooHard { get { return dailyMutator_TooHard; } }
        private static bool dailyMutator_TooHard = false;
        public static void ActivateMutator_TooHard()
        {
            dailyMutator_TooHard = true;
        }


        /// <summary>
        /// Called first in Reset, so every run starts with all four mutators off.
        /// </summary>
        private static void clearAllMutators()
        {
            dailyMutator_MultiBoss = false;
            dailyMutator_NoHealth = false;
            dailyMutator_Weightless = false;
            dailyMutator_TooHard = false;
        }//func

        #endregion mutators


        /// <summary>
        /// Reverts to the default characters when player one is a limited daily character, or when
        /// either slot in co-op holds a character the save data marks as locked. The else-if chain
        /// stops at the first match, but every branch sets the same flag, so the order does not
        /// change the result.
        /// </summary>
        public static void ResetCharacters_AfterDaily()
        {
            bool setToDefault = false;

            if( Game1.Player is Player_WrynLimited || Game1.Player is Player_RivalLimited )
            {
                setToDefault = true;
            }
            else if( MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Rival == false &&
                     ( Game1.Player is Player_Rival ||
                     ( Game1.IsCoop == true && Game1.PlayerTwo is Player_Rival ) ) )
            {
                setToDefault = true;
            }
            else if( MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_ClawedGirl == false &&
                     ( Game1.Player is Player_ClawedGirl ||
                     ( Game1.IsCoop == true && Game1.PlayerTwo is Player_ClawedGirl ) ) )
            {
                setToDefault = true;
            }
            else if( MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_White == false &&
                     ( Game1.Player is Player_White ||
                     ( Game1.IsCoop == true && Game1.PlayerTwo is Player_White ) ) )
            {
                setToDefault = true;
            }
            else if( MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Valentine == false &&
                     ( Game1.Player is Player_Valentine ||
                     ( Game1.IsCoop == true && Game1.PlayerTwo is Player_Valentine ) ) )
            {
                setToDefault = true;
            }
            else if( MIRIZOSaveGameEngine.CurrentData.UnlockedCharacter_Plucky == false &&
                     ( Game1.Player is Player_Plucky ||
                     ( Game1.IsCoop == true && Game1.PlayerTwo is Player_Plucky ) ) )
            {
                setToDefault = true;
            }

            
            // Writes go to GameState_Playing. Co-op gets a fresh Player_Twyn, while solo play
            // clears player two and unregisters the co-op input.
            if( setToDefault == true )
            {
                GameState_Playing.PlayerOne = new Player_Wryn();
                if( Game1.IsCoop == true )
                {
                    GameState_Playing.PlayerTwo = new Player_Twyn();
                }
                else
                {
                    GameState_Playing.PlayerTwo = null;
                    MIRIZOInputEngine.UnregisterCoopPlayer();
                }
            }
        }//func


        /// <summary>
        /// Solo and co-op keep separate flags, so co-op availability says nothing about the solo
        /// daily.
        /// </summary>
        public static void MarkDaily_AsAvailable( bool coopDaily )
        {
            if( coopDaily == true )
            {
                isDailyAvailable_Coop = true;
            }
            else
            {
                isDailyAvailable_Solo = true;
            }
        }//func
        private static bool isDailyAvailable_Solo = false;
        private static bool isDailyAvailable_Coop = false;


        /// <summary>
        /// Reads the flag for the current co-op setting. Both flags start false until
        /// MarkDaily_AsAvailable sets one.
        /// </summary>
        public static bool IsDailyAvailable
        {
            get
            {
                if( Game1.IsCoop == true )
                {
                    return isDailyAvailable_Coop;
                }
                return isDailyAvailable_Solo;
            }
        }//get-prop


        /// <summary>
        /// Returns without asking Steam when daily runs are disabled, leaving both flags unchanged.
        /// </summary>
        public static void CheckDailyAvailability()
        {
            if( DAILY_RUNS_ENABLED == false )
                return;

            MIRIZOSteamHelper.MIRIZOCheckDailyAvailability();
        }//func

        /// <summary>
        /// Posts a zero-point entry to today's score board as soon as a daily starts, then clears
        /// the flag for the current mode. IsDailyAvailable then reads false until
        /// MarkDaily_AsAvailable runs again.
        /// </summary>
        public static void Alert_StartedDaily()
        {
            int entryNum = Daily_TodaysLeaderboardNumber;
            GameState_Leaderboards.LBPlayers lbPlayers;

            lbPlayers = GameState_Leaderboards.LBPlayers.Solo;
            if( Game1.IsCoop == true )
            {
                lbPlayers = GameState_Leaderboards.LBPlayers.Coop;
            }

            // Even with zero points, the entry still carries today's phase in its upper bits, as
            // built by CreateLeaderboardEntry_FromPoints.
            int entryScore = CreateLeaderboardEntry_FromPoints( 0 );
            MIRIZOSteamHelper.MIRIZOLeaderboards_UploadEntry(
                GameState_Leaderboards.GetInstance().GetLeaderboardName_Daily(
                    entryNum, lbPlayers, GameState_Leaderboards.LBCriteria.Score ),
                entryScore, string.Empty, 0, null );

            if( Game1.IsCoop == true )
            {
                isDailyAvailable_Coop = false;
            }
            else
            {
                isDailyAvailable_Solo = false;
            }
        }//func


        #region "Time/Leaderboard-Type/Score Logic"
        /// <summary>
        /// Seconds value that every daily calculation below reads. It stays 0 until
        /// UpdateServerTime runs.
        /// </summary>
        public static uint ServerTime { get { return serverTime; } } private static uint serverTime = 0;

        public static void UpdateServerTime()
        {
            // Subtracts a fixed offset from the Steam time before storing it. All day boundaries
            // below fall at multiples of 86400 of this adjusted value.
            serverTime = MIRIZOSteamHelper.GetServerTime() - 25200u;
        }//func


        /// <summary>
        /// Whole days in ServerTime at 86400 seconds per day; for example, 172800 gives 2.
        /// GetDailyModifiers_FromSeed treats such a value as days since 1970.
        /// </summary>
        public static int Daily_TodaysSeed
        {
            get
            {
                uint v = serverTime;

                // seconds to minutes
                v /= 60;
                // minutes to hours
                v /= 60;
                // hours to days
                v /= 24;

                return (int)v;
            }
        }//get-prop

        public static int Daily_NumberOfRollingLeaderboards { get { return 6; } }
        /// <summary>
        /// The same day count taken modulo Daily_NumberOfRollingLeaderboards + 1, which gives 0 to
        /// 6. For example, day 20000 gives 20000 % 7 = 1.
        /// </summary>
        public static int Daily_TodaysLeaderboardNumber
        {
            get
            {
                uint v = serverTime;

                // seconds to minutes
                v /= 60;
                // minutes to hours
                v /= 60;
                // hours to days
                v /= 24;

                v %= (uint)(Daily_NumberOfRollingLeaderboards + 1);
                
                return (int)v;
            }
        }//get-prop
        /// <summary>
        /// Day count modulo 2047, which gives 0 to 2046; for example, day 20000 gives 1577. This
        /// value fills the top bits of every packed entry.
        /// </summary>
        public static int Daily_TodaysLeaderboardEntryPhase
        {
            get
            {
                uint v = serverTime;

                // seconds to minutes
                v /= 60;
                // minutes to hours
                v /= 60;
                // hours to days
                v /= 24;

                v %= 2047; // fit into 11 bits (2048 total values)

                return (int)v;
            }
        }//get-prop

        /// <summary>
        /// Seconds left in the current day of ServerTime, from 1 to 86400. Exactly at a day
        /// boundary it reports the full 86400.
        /// </summary>
        public static int Daily_TimeUntilNextDaily_InSeconds
        {
            get
            {
                uint v = 86400 - ( serverTime % 86400 );

                return (int)v;
            }
        }//get-prop






        /// <summary>
        /// Puts the phase in bits 20 and up and the points in the low 20 bits, so a larger phase
        /// always compares greater whatever the points. For example, phase 1577 with 5000 points
        /// gives 1577 * 1048576 + 5000 = 1653609352. The phase tops out at 2046, and 2046 &lt;&lt;
        /// 20 still fits under int.MaxValue.
        /// </summary>
        public static int CreateLeaderboardEntry_FromPoints( int points )
        {
            int v = Daily_TodaysLeaderboardEntryPhase;

            // shift left: 20 bits to make room for points
            v <<= 20;

            // clamp value to max of fitting in points dedicated 20 bits
            points = (int)MathHelper.Clamp( points, 0, 1048575 );
            // Points are clamped before the OR, so negative values become 0 and nothing above
            // 1048575 can spill into the phase bits.
            v |= points;

            return v;
        }//func

        /// <summary>
        /// Same layout as CreateLeaderboardEntry_FromPoints, but stores 2047 minus the phase, so a
        /// later day gives a smaller upper part. That upper part ranges from 1 to 2047, and 2047
        /// &lt;&lt; 20 still fits in an int.
        /// </summary>
        public static int CreateLeaderboardEntry_FromTime( int timeInMilliseconds )
        {
            int v = 2047 - Daily_TodaysLeaderboardEntryPhase; // reverse phase

            // shift left: 20 bits to make room for time
            v <<= 20;


            timeInMilliseconds /= 10; // save a decimal place ( e.g. 1.01 seconds = 1010 / 10 = 101

            // cut time into max of fitting in remaining 20 bits
            timeInMilliseconds = (int)MathHelper.Clamp( timeInMilliseconds, 0, 1048575 );
            // Stored time is capped at 1048575 hundredths, about 10485.75 seconds. For example,
            // 61234 ms stores 6123, and GetTime_FromLeaderboardEntry returns 61230.
            v |= timeInMilliseconds;


            return v;
        }//func






        /// <summary>
        /// Returns the upper part unchanged. For entries built by CreateLeaderboardEntry_FromTime,
        /// this is 2047 minus the phase, not the phase itself.
        /// </summary>
        public static int GetPhase_FromLeaderboardEntry( int lbScore )
        {
            return ( lbScore >> 20 ); // most significant 11 bits
        }//func

        /// <summary>
        /// Masks out the low 20 bits that CreateLeaderboardEntry_FromPoints filled.
        /// </summary>
        public static int GetPoints_FromLeaderboardEntry( int lbScore )
        {
            return ( lbScore & 1048575 ); // 20 bits of raw power (2^20 - 1)
        }//func

        /// <summary>
        /// Recovers milliseconds only to ten-millisecond precision, since the packer dropped the
        /// last digit.
        /// </summary>
        public static int GetTime_FromLeaderboardEntry( int lbScore )
        {
            int v = lbScore & 1048575; // 20 bits of raw power (2^20 - 1)

            return v * 10; // because earlier we divided, we multiply right back.
        }//func
        #endregion "time/lbtype/score logic"


        #endregion "daily run"


        #region "Generation Chance Info"
        /// <summary>
        /// Each table holds one value per difficulty and is read through
        /// MIRIZODifficultyEngine.GetValue. All chances are percentages, where 100 is guaranteed.
        /// </summary>
        private static int[] _chanceOfNoEnemy = new int[]
        {
            25,
            20,
            15,
            10
        }; // 100 = guaranteed

        /// <summary>
        /// Number of GetNoGenericEnemy calls that return false after a success before it may roll
        /// again.
        /// </summary>
        private static int[] _noEnemyMinCooldown = new int[]
        {
            5,
            6,
            7,
            9
        };
        /// <summary>
        /// Counts down once per GetNoGenericEnemy call while positive; Reset sets it to 0.
        /// </summary>
        private static int removeEnemyCooldownCounter = 0;

        /// <summary>
        /// The hazard chance moves from this table's value at the first environment toward the max
        /// table's value at environment MaxLevel.
        /// </summary>
        private static int[] _hazardSpawnChanceMin = new int[]
        {
            0,
            0,
            0,
            20
        };
        private static int[] _hazardSpawnChanceMax = new int[]
        {
            0,
            25,
            50,
            75
        };

        /// <summary>
        /// Calls skipped after a hazard spawns. The 99 entry sits at the index whose min and max
        /// chances are both 0, so at that difficulty no hazard is rolled anyway.
        /// </summary>
        private static int[] _hazardSpawnMinCooldown = new int[]
        {
            99,
            4,
            3,
            2
        };
        /// <summary>
        /// Counts down once per GetSpawnEnvironmentalHazard call while positive; Reset sets it to
        /// 0.
        /// </summary>
        private static int hazardSpawnCooldownCounter = 0;

        private static int[] _chanceOfBossRush = new int[]
        {
            0,
            10,
            15,
            20
        }; // 100 = guaranteed

        /// <summary>
        /// Range for the number of extra bosses once a boss rush is rolled; the drawn count is
        /// clamped to 0..2 as well.
        /// </summary>
        private static int[] _numberOfExtraBossesMin = new int[]
        {
            0, // boss rush unavailable for first level
            1,
            1,
            1
        }; 

        private static int[] _numberOfExtraBossesMax = new int[]
        {
            0,
            1,
            2,
            2
        };

        /// <summary>
        /// Limits the boss rush to once per run. GetMakeExtraBosses sets it and Reset clears it.
        /// </summary>
        private static bool bossRushAppearedThisRun = false;

        /// <summary>
        /// While the cooldown runs, each call only decrements it and returns false. Otherwise it
        /// rolls the difficulty's chance and starts a new cooldown on success. For example, with a
        /// cooldown of 5, the five calls after a true return false and the sixth rolls again.
        /// </summary>
        public static bool GetNoGenericEnemy()
        {
            if( removeEnemyCooldownCounter > 0 )
            {
                removeEnemyCooldownCounter--;
                return false;
            }

            int chance = MIRIZODifficultyEngine.GetValue( _chanceOfNoEnemy ); // 100 = guaranteed

            // A zero chance returns before any RNG draw, so that call leaves the random sequence
            // untouched.
            if( chance <= 0 )
                return false;

            bool result = GetRandomBool( chance );

            if ( result == true )
            {
                removeEnemyCooldownCounter = MIRIZODifficultyEngine.GetValue( _noEnemyMinCooldown );
            }

            return result;
        }//func

        /// <summary>
        /// Uses the same cooldown pattern as GetNoGenericEnemy, but the chance grows with run
        /// progress.
        /// </summary>
        public static bool GetSpawnEnvironmentalHazard()
        {
            if( hazardSpawnCooldownCounter > 0 )
            {
                hazardSpawnCooldownCounter--;
                return false;
            }

            // Interpolates by CurrentEnvironmentNumber / MaxLevel. For example, min 0 and max 50
            // at environment 2 give a factor of 0.5 and a 25 percent chance. The int cast
            // truncates any fraction.
            int chance = (int)MathHelper.Lerp( MIRIZODifficultyEngine.GetValue( _hazardSpawnChanceMin ),
                                               MIRIZODifficultyEngine.GetValue( _hazardSpawnChanceMax ),
                                               (float)CurrentEnvironmentNumber / (float)MaxLevel );
            // 100 = guaranteed


            if( chance <= 0 )
                return false;


            bool result = GetRandomBool( chance );

            if( result == true )
            {
                hazardSpawnCooldownCounter = MIRIZODifficultyEngine.GetValue( _hazardSpawnMinCooldown );
            }


            return result;
        }//func

        /// <summary>
        /// Returns the count of extra bosses. It returns 0 on the first environment, while the
        /// MultiBoss mutator is active, once a boss rush has already happened this run, or when the
        /// roll fails.
        /// </summary>
        public static int GetMakeExtraBosses()
        {
            if( CurrentEnvironmentNumber <= 0 )
                return 0;


            if( DailyMutator_MultiBoss == true )
            {
                return 0;
            }


            if( bossRushAppearedThisRun == true )
            {
                return 0;
            }


            int chance = MIRIZODifficultyEngine.GetValue( _chanceOfBossRush );
            if( chance <= 0 )
                return 0;

            // The flag is set on any successful roll, before the count is drawn, so one success
            // ends boss rushes for the rest of the run.
            if( GetRandomBool( chance ) == true )
            {
                bossRushAppearedThisRun = true;

                // Max + 1 is passed as the upper bound, the same pattern as Next(0, 5) above,
                // which covers five cases.
                int result = EndlessRNG.Next( MIRIZODifficultyEngine.GetValue( _numberOfExtraBossesMin ),
                                              MIRIZODifficultyEngine.GetValue( _numberOfExtraBossesMax ) + 1 );
                return (int)MathHelper.Clamp( result, 0, 2 );
            }
            else
            {
                return 0;
            }
        }//func
        #endregion "Generation Chance Info"


        /// <summary>
        /// Lazily creates the single instance. Its constructor runs loadContent: server time, then
        /// availability check, then Reset.
        /// </summary>
        public static MIRIZOEndlessModeEngine GetInstance()
        {
            if( instance == null )
                instance = new MIRIZOEndlessModeEngine();

            return instance;
        }//func


        /// <summary>
        /// Server time is fetched before the availability check, and Reset runs last with its
        /// defaults: a random seed and not a daily.
        /// </summary>
        private static void loadContent()
        {
            UpdateServerTime();
            CheckDailyAvailability();    
            Reset();
        }//func


        /// <summary>
        /// Starts a fresh run by clearing mutators, cooldowns, the boss-rush flag, the three
        /// histories, the environment pool and the environment number, then reseeding. Any negative
        /// seed asks restartRNG for a random one. Any non-negative seed, including 0, marks a
        /// seeded run. Mutators cleared here must be activated again after this call.
        /// </summary>
        public static void Reset( int seed = -1, bool isDaily = false )
        {
            clearAllMutators();


            hazardSpawnCooldownCounter = 0;
            removeEnemyCooldownCounter = 0;


            bossRushAppearedThisRun = false;


            chunkHistoryList.Clear();
            bossHistoryList.Clear();
            musicHistoryList.Clear();


            initializeEnvironmentList();
            currentEnvironmentNumber = 0;


            isSeededRun = false;
            if( seed >= 0 )
            {
                isSeededRun = true;
            }


            isDailyRun = false;
            if( isDaily == true )
            {
                isDailyRun = true;
            }

            // Updates CurrentSeed, EndlessRNG and Game1.RandomNumber together from one seed.
            restartRNG( seed );
        }//func

        /// <summary>
        /// Pool of environment types not yet used this run; GetNewEnvironmentType removes each pick
        /// from it.
        /// </summary>
        private static List<EndlessEnvironmentType> availableEnvironmentList = new List<EndlessEnvironmentType>();
        /// <summary>
        /// Refills the pool with enum values 0 through 5, six types in enum order.
        /// </summary>
        private static void initializeEnvironmentList()
        {
            availableEnvironmentList.Clear();


            for( int i = 0; i < 6; i++ )
            {
                availableEnvironmentList.Add( (EndlessEnvironmentType)i );
            }//for
        }//func

        /// <summary>
        /// Gets a random unused environment type.
        /// </summary>
        /// <returns></returns>
        public static EndlessEnvironmentType GetNewEnvironmentType()
        {
            // Once all six types have been used, any type may repeat.
            if( availableEnvironmentList.Count <= 0 )
            {
                return (EndlessEnvironmentType)EndlessRNG.Next( 0, 6 );
            }


            EndlessEnvironmentType result;

            // Early levels choose by position among what remains, so the first environment is
            // always enum value 0 or 1, and the second comes from the first three still in the
            // pool. For example, if value 1 went first, the second is drawn from 0, 2 and 3.
            if( CurrentEnvironmentNumber <= 0 ) // lvl1 = one of the first two left
            {
                result = availableEnvironmentList[EndlessRNG.Next( 0, 2 )];
            } else if( CurrentEnvironmentNumber <= 1 ) // lvl2 = one of the first three left
            {
                result = availableEnvironmentList[EndlessRNG.Next( 0, 3 )];
            } else // later levels = anything that's left over
            {
                result = availableEnvironmentList[EndlessRNG.Next( 0, availableEnvironmentList.Count )];
            }


            // Removing the pick keeps it from returning until all six types are used.
            if( availableEnvironmentList.Contains( result ) == true )
            {
                availableEnvironmentList.Remove( result );
            }
            return result;
        }//func


        #region "Seeding"
        public static int CurrentEnvironmentNumber { get { return currentEnvironmentNumber; } }
        private static int currentEnvironmentNumber = 0;

        public static bool IsSeededRun { get { return isSeededRun; } }
        private static bool isSeededRun = false;

        public static bool IsDailyRun { get { return isDailyRun; } }
        private static bool isDailyRun = false;

        /// <summary>
        /// Sums a per-chunk budget in seconds and returns milliseconds. Standard, hazard, vertical
        /// and U-turn chunks add 10, cap and safe chunks add 5, boss chunks add 50, and other types
        /// add nothing. For example, five standard, one safe and one boss chunk give 105 seconds,
        /// or 105000 ms.
        /// </summary>
        public static int CurrentEnvironmentTargetClearTime
        {
            get
            {
                // With no environment or an empty chunk list, a fixed 300000 ms is returned
                // instead of a sum.
                if( CurrentEnvironment == null || CurrentEnvironment.ChunkList.Count <= 0 )
                {
                    return 300000; // safest max time for anyone with no idea what's going on
                }


                int targetTime = 0;
                foreach( EnvChunk c in CurrentEnvironment.ChunkList )
                {
                    if( c is EChunk_Standard )
                    {
                        targetTime += 10;
                    }
                    else if( c is EChunk_Hazard )
                    {
                        targetTime += 10;
                    }
                    else if( c is EChunk_Vertical )
                    {
                        targetTime += 10;
                    }
                    else if( c is EChunk_UTurn )
                    {
                        targetTime += 10;
                    }
                    else if( c is EChunk_Cap )
                    {
                        targetTime += 5;
                    }
                    else if( c is EChunk_Safe )
                    {
                        targetTime += 5;
                    }
                    else if( c is EChunk_Boss )
                    {
                        targetTime += 50;
                    }
                }
                return ( targetTime * 1000 );
            }
        }
        /// <summary>
        /// Chunk count passed to generation: 7 at the first environment, one more per environment,
        /// held at 14 from environment 7 onward.
        /// </summary>
        protected static int CurrentEnvironmentLength
        {
            get
            {
                return (int)MathHelper.Clamp( 7 + CurrentEnvironmentNumber, 7, 14 );
            }
        }
        public static EndlessEnvironment CurrentEnvironment { get { return currentEnvironment; } }
        private static EndlessEnvironment currentEnvironment = new EEnv_Template();

        /// <summary>
        /// Stores the environment first, because the next line reaches it through
        /// CurrentEnvironment.
        /// </summary>
        public static void GenerateLevel( EndlessEnvironment newEnvironment, bool isRightToLeft )
        {
            currentEnvironment = newEnvironment;

            CurrentEnvironment.GenerateLevel( CurrentEnvironmentLength, isRightToLeft );
        }//func


        public static int CurrentSeed { get { return currentSeed; } }
        private static int currentSeed = -1;
        /// <summary>
        /// Pads to nine digits and groups them by three, so 12345 becomes "000 012 345". Random
        /// seeds are drawn below 999999999, so they fit in nine digits.
        /// </summary>
        public static string CurrentSeedAsString
        {
            get
            {
                string s = CurrentSeed.ToString();
                s = s.PadLeft( 9, '0' );
                return s.Substring( 0, 3 ) + " " + s.Substring( 3, 3 ) + " " + s.Substring( 6, 3 );
            }
        }
        public static GALVEVIARandom EndlessRNG { get { return endlessRNG; } }
        private static GALVEVIARandom endlessRNG = new GALVEVIARandom();
        /// <summary>
        /// A negative seed is replaced by one drawn from a fresh generator after discarding eight
        /// values. The chosen seed is stored, so CurrentSeed reports it even for unseeded runs.
        /// </summary>
        private static void restartRNG( int seed )
        {
            if( seed < 0 )
            {
                // make a random level

                GALVEVIARandom tempRNG = new GALVEVIARandom();
                for( int i = 0; i < 8; i++ )
                {
                    tempRNG.Next( 0, 100 );
                }//for

                seed = tempRNG.Next( 0, 999999999 );
            }//fi


            currentSeed = seed; 

            // The endless generator and Game1.RandomNumber are both built from the same seed at
            // this point.
            endlessRNG = new GALVEVIARandom( CurrentSeed );

            Game1.RandomNumber = new GALVEVIARandom( CurrentSeed );
        }//func
        #endregion "seeding"


        #region "Randomization"
        /// <summary>
        /// Values at or below 0 and at or above 100 return without an RNG draw. Other values draw
        /// once with upper bound 101 and return true only when the draw is below the percentage;
        /// for example, 35 gives true for draws 0 through 34.
        /// </summary>
        public static bool GetRandomBool( int percentChanceOfTrue )
        {
            if( percentChanceOfTrue <= 0 )
            {
                return false;
            }
            else if( percentChanceOfTrue >= 100 )
            {
                return true;
            }

            int num = endlessRNG.Next( 0, 101 );
            if( num >= percentChanceOfTrue )
            {
                return false;
            }

            return true;
        }//func

        /// <summary>
        /// Returns true/false
        /// </summary>
        /// <returns></returns>
        public static bool GetRandomBool() 
        {
            return GetRandomBool( 50 ); // 50%
        }//func



        /// <summary>
        /// Rotates the upward vector (0, -1) by a random whole number of degrees about Z: 0 degrees
        /// gives (0, -1) and 90 gives (1, 0). When min is not below max, it returns the zero vector
        /// without drawing.
        /// </summary>
        public static Vector2 GetRandomVector2( int minDegrees, int maxDegrees )
        {
            if( minDegrees >= maxDegrees )
                return Vector2.Zero;

            Vector2 v = Vector2.Zero;

            v = Vector2.Transform( new Vector2( 0, -1 ),
                                   Matrix.CreateRotationZ( MathHelper.ToRadians( endlessRNG.Next( minDegrees, maxDegrees ) ) ) );
            v.Normalize();
            return v;
        }//func
        public static Vector2 GetRandomVector2()
        {
            return GetRandomVector2( 0, 360 );
        }//func
        #endregion "Randomization"






        #region "Level Progress"

        public static void Alert_LevelClear()
        {
        }//func

        /// <summary>
        /// Raising the counter first means the stats alert and the generation state read the new
        /// CurrentEnvironmentNumber.
        /// </summary>
        public static void GoToNextEnvironment()
        {
            currentEnvironmentNumber += 1;

            MIRIZOStatsEngine.Alert_ArcadeMode_BeginLevel();

            MIRIZOGameStateEngine.ChangeGameState( GameState_EndlessGeneration.GetInstance( false ) );
        }//func

        private static int NO_CHUNK_REPEATS_WITHIN { get { return 32; } }
        /// <summary>
        /// Holds the last 32 chunk keys, oldest first. Chunks are compared by ToString, so two
        /// chunks with the same text count as the same chunk.
        /// </summary>
        private static List<string> chunkHistoryList = new List<string>();
        public static void RegisterChunkInHistory( EnvChunk chunk )
        {
            chunkHistoryList.Add( chunk.ToString() );


            // Drops the oldest entry once the list passes 32, keeping a sliding window.
            if( chunkHistoryList.Count > NO_CHUNK_REPEATS_WITHIN )
            {
                chunkHistoryList.RemoveAt( 0 );
            }
        }//func
        /// <summary>
        /// Returns true if chunk is already in History (should avoid re-adding)
        /// </summary>
        /// <param name="chunk"></param>
        /// <returns></returns>
        public static bool IsChunkInHistory( EnvChunk chunk )
        {
            // Linear search of the window; a chunk registered more than 32 registrations ago is no
            // longer found.
            string c = chunk.ToString();


            foreach( string s in chunkHistoryList )
            {
                if( c == s )
                {
                    return true;
                }
            }//foreach


            return false;
        }//func




        private static int NO_BOSS_REPEATS_WITHIN { get { return 8; } }
        private static List<EndlessBossType> bossHistoryList = new List<EndlessBossType>();
        public static EndlessBossType GetRandomBossType()
        {
            // The upper bound is 6, 11 or 17 depending on the environment number, and the lower
            // bound 1 keeps value 0 out.
            int maxType = 17;
            if( CurrentEnvironmentNumber <= 0 )
            {
                maxType = 6;
            } else if( CurrentEnvironmentNumber <= 1 )
            {
                maxType = 11;
            }
            EndlessBossType result = (EndlessBossType)EndlessRNG.Next( 1, maxType ); // exclude void!

            // Up to 32 redraws try to avoid the last eight bosses. If every draw hits the history,
            // the last draw is used anyway, so a repeat can happen when the pool is small.
            int safety = 32;
            while( bossHistoryList.Contains( result ) == true && safety > 0 )
            {
                result = (EndlessBossType)EndlessRNG.Next( 1, maxType ); // exclude void!
                safety--;
            }//while

            // Every result enters the history, which is trimmed to the last eight.
            bossHistoryList.Add( result );
            if( bossHistoryList.Count > NO_BOSS_REPEATS_WITHIN )
            {
                bossHistoryList.RemoveAt( 0 );
            }
            return result;
        }//func



        /// <summary>
        /// Maps each environment type to a fixed track; any unmatched type falls back to the menu
        /// track.
        /// </summary>
        public static string GetMusicTrack( EndlessEnvironmentType envType )
        {
            switch( envType )
            {
                case EndlessEnvironmentType.Manor:
                    return "bgm_level1";
                case EndlessEnvironmentType.Lava:
                    return "bgm_level2";
                case EndlessEnvironmentType.Security:
                    return "bgm_level5";
                case EndlessEnvironmentType.Lab:
                    return "bgm_level4";
                case EndlessEnvironmentType.Organic:
                    return "bgm_level6";
                case EndlessEnvironmentType.Tumble:
                    return "bgm_level7";
            }//switch

            return "bgm_menu";
        }//func

        private static int NO_MUSIC_REPEATS_WITHIN { get { return 8; } }
        private static List<string> musicHistoryList = new List<string>();
        /// <summary>
        /// There are eight tracks and an eight-entry history, so once the history holds eight
        /// different tracks every draw repeats, and the loop ends after 32 tries using the last
        /// one. Each try consumes an EndlessRNG draw, which moves every later draw from the shared
        /// generator.
        /// </summary>
        public static string GetRandomMusicTrack()
        {
            string track = MIRIZOAudioEngine.NULL_MUSIC_CUE;
            if( musicHistoryList == null )
                return track;



            bool check = true;
            int safety = 32;
            while( check == true && safety > 0 )
            {
                int i = EndlessRNG.Next( 0, 8 );

                switch( i )
                {
                    case 0: track = "bgm_level1"; break;
                    case 1: track = "bgm_level2"; break;
                    case 2: track = "bgm_level3"; break;
                    case 3: track = "bgm_level4"; break;
                    case 4: track = "bgm_level5"; break;
                    case 5: track = "bgm_level6"; break;
                    case 6: track = "bgm_level7"; break;
                    case 7: track = "bgm_escape"; break;

                    default: track = "bgm_menu"; break;
                }//switch

                check = false;
                foreach( string s in musicHistoryList )
                {
                    if( s == track )
                    {
                        check = true;
                        break;
                    }
                }//foreach

                safety--;
            }//while
            musicHistoryList.Add( track );
            if( musicHistoryList.Count > NO_MUSIC_REPEATS_WITHIN )
            {
                musicHistoryList.RemoveAt( 0 );
            }
            return track;
        }//func

        /// <summary>
        /// Used as the divisor in hazard scaling and as the last ArcadeRanks index read by
        /// Endless_FinalRank.
        /// </summary>
        public static int MaxLevel { get { return 4; } }

        /// <summary>
        /// Returns a number between 1 - 6, basically the average of all previous arcade ranks.
        /// </summary>
        public static int Endless_FinalRank
        {
            get
            {
                // The loop includes numLevel, so five ranks are read, indices 0 to 4. Ranks of 0
                // or below add nothing but still count in the divisor.
                int numLevel = (int)MathHelper.Clamp( MaxLevel, 0, 6 );
                int rankSum = 0;
                int i;
                for( i = 0; i <= numLevel; i++ )
                {
                    if( MIRIZOStatsEngine.ArcadeRanks[i] > 0 )
                    {
                        rankSum += (int)( MIRIZOStatsEngine.ArcadeRanks[i] );
                    }
                }//for

                // Only a rank of 6 in all five slots returns 6. Otherwise the average is rounded
                // and clamped to 1..5. For example, ranks 5, 4, 5, 3 and 0 sum to 17, average 3.4
                // and give 3. Math.Round rounds halves to even, so an average of 2.5 gives 2.
                int possibleMax = 6 * ( numLevel + 1 );
                if( rankSum >= possibleMax )
                {
                    return 6;
                }


                return (int)MathHelper.Clamp( (float)Math.Round( ( (float)rankSum / ( numLevel + 1 ) ) ), 1, 5 );
            }//get-prop
        }//get-prop

        #endregion "level progress"






        // enum of difficulties
        public enum DailyDifficulty
        {
            /// <summary>
            /// GetDailyModifiers_FromSeed never assigns Easy.
            /// </summary>
            Easy,
            Normal,
            Hard,
            VeryHard,
            TooHard
        }

        public enum DailyMutator
        {
            Weightless,
            MultiBoss,
            NoHearts,
            None
        }
    }//class
}//namespace
