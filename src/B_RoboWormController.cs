/*
 * Runs a two-worm boss as an invisible coordinator that owns a purple and a yellow B_RoboWorm. It
 * creates them in Initialize and passes room bounds, activation and deactivation on to them, so
 * Initialize must run before those calls. Each Update steps a state machine (Idle, TwoWay, Erupt),
 * with attackPhase as the step, attackTimer counting milliseconds and attackCounter counting
 * attacks. It issues Attack_* calls to the worms and waits on their IsReady before moving on. On
 * death it hands both worms to an outro controller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// Holds no body of its own: all attacks are made by the two worms it drives, and most tuning
    /// arrays are public static so the worms can read them too.
    /// </summary>
    public class B_RoboWormController : Boss
    {
        #region Tunable Constants
        /// <summary>
        /// Each tuning array holds four entries, one per difficulty level, read through
        /// MIRIZODifficultyEngine.GetValue. Times are in milliseconds, as they are compared
        /// against accumulated elapsedTimeMilliseconds.
        /// </summary>
        int[] _health = { 2250, 2400, 2600, 2750 };

        public static int[] _damage = { 10, 10, 10, 10 };

        public static int[] _bodySegmentFrameDelay = { 6, 6, 6, 6 };

        public static float[] _idleSpeedModifier = { 0.9f, 0.95f, 1.02f, 1.1f };
        /// <summary>
        /// Idle starts its counter from this value and adds one on a coin flip, so on the lowest
        /// level the worms make 3 or 4 leaps per idle.
        /// </summary>
        int[] _idleLeapsPerIdle = { 3, 4, 4, 5 };
        public static int[] _idleLeapWarningTime = { 600, 500, 500, 400 };
        int[] _idleTimeBetweenLeaps = { 1400, 1300, 1200, 900 };
        public static int[] _idleTimeBetweenShots = { 400, 250, 200, 150 };
        public static int[] _idleShotTimeVariance = { 350, 350, 300, 250 };
        public static int[] _idleShotSpeed = { 13, 15, 18, 23 };

        public static int[] _twoWayWarningTime = { 1000, 900, 650, 400 };
        public static int[] _twoWayWeight = { 6, 6, 6, 6 };
        public static int[] _twoWayLaunchSpeedHorizontal = { 22, 24, 26, 30 };
        public static int[] _twoWayLaunchSpeedVertical = { 15, 15, 15, 15 };
        /// <summary>
        /// Read through the bool overload of GetValue; on the two lower levels only one worm
        /// launches in the two-way attack.
        /// </summary>
        bool[] _twoWayLaunchBothWorms = { false, false, true, true };
        public static int[] _twoWayTimeBetweenShots = { 104, 96, 80, 70 };
        public static int[] _twoWayShotSpeed = { 13, 15, 17, 19 };

        public static int[] _eruptWarningTime = { 1000, 850, 600, 400 };
        public static int[] _eruptTimeBetweenShots = { 400, 300, 200, 150 };
        public static int[] _eruptShotTimeVariance = { 300, 300, 300, 200 };
        public static int[] _eruptShotSpeed = { 14, 15, 17, 19 };
        int[] _eruptNormalEruptCount = { 3, 3, 3, 4 };
        /// <summary>
        /// The erupt phase starts its timer at half this value, so the first erupt comes sooner,
        /// e.g. 1400 / 2 = 700 ms in.
        /// </summary>
        int[] _eruptTimeBetweenErupts = { 1400, 1200, 1000, 850 };
        /// <summary>
        /// Passed to GetRandomBool as the chance that the extra erupt slot after the normal erupts
        /// becomes a malfunction.
        /// </summary>
        int[] _eruptChanceOfEndingMalfunction = { 50, 75, 100, 100 };

        public static int[] _malfunctionWarningTime = { 1000, 950, 725, 400 };
        public static int[] _malfunctionSpamDuration = { 1500, 1500, 1500, 1500 };
        public static int[] _malfunctionTimeBetweenShots = { 96, 80, 64, 48 };
        public static int[] _malfunctionShotTimeVariance = { 72, 64, 48, 20 };
        public static int[] _malfunctionShotSpeedMin = { 10, 11, 12, 13 };
        public static int[] _malfunctionShotSpeedMax = { 18, 20, 22, 26 };
        #endregion

        public B_RoboWormController()
            : base()
        {
            Width = 128; Height = 128;

            weight = 0.0f;
            // Scaled by the global boss health modifier and truncated by the cast, e.g. 2250 * 1.5
            // = 3375.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            // The controller deals no contact damage and takes no part in collisions; it only
            // coordinates the worms.
            damage = 0;
            knockback = 0;

            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = 750;
        }

        #region Init & Set Up
        public override void Initialize()
        {
            // Computed again here, so health uses the difficulty values read at initialization
            // rather than at construction.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);

            // Both worms are created far off at (9999, 9999) with no velocity and are told this
            // controller is their owner.
            worm_purple = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorm>(new Vector2(9999), Vector2.Zero);
            worm_purple.AssignController(this);
            worm_purple.AssignColour(ReflectType.Purple);

            worm_yellow = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorm>(new Vector2(9999), Vector2.Zero);
            worm_yellow.AssignController(this);
            worm_yellow.AssignColour(ReflectType.Yellow);

            BossState = WormState.Idle;
            // The setter only resets phase and timer when the state changes, and the field already
            // defaults to Idle, so these explicit resets are needed.
            attackPhase = 0;
            attackTimer = 0;

            base.Initialize();
        }

        /// <summary>
        /// Uses both worm fields, so it needs Initialize to have created the worms first.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            worm_purple.SetBossRoomDimensions(minX, maxX, minY, maxY);
            worm_yellow.SetBossRoomDimensions(minX, maxX, minY, maxY);
            
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Midpoint of the room, e.g. minX 0 and maxX 1000 give 500.
            center = new Vector2(MathHelper.Lerp(minX, maxX, 0.5f), MathHelper.Lerp(minY, maxY, 0.5f));
        }

        public override void Activate()
        {
            worm_purple.Activate();
            worm_yellow.Activate();
            
            base.Activate();
        }

        public override void Deactivate()
        {
            worm_purple.Deactivate();
            worm_yellow.Deactivate();

            base.Deactivate();
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// The order fixes the int values Idle = 0, TwoWay = 1, Erupt = 2, which GetRandomBossState
        /// and pastBossStates rely on.
        /// </summary>
        private enum WormState { Idle, TwoWay, Erupt }

        WormState bossState;
        /// <summary>
        /// Assigning a different state restarts its phase and timer; assigning the same state keeps
        /// the current progress.
        /// </summary>
        WormState BossState
        {
            get
            {
                return bossState;
            }
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                
                bossState = value;
            }
        }

        /// <summary>
        /// History of picks made by GetRandomBossState: [0] is the latest and [1] the one before.
        /// Both start at 0 (Idle), and states set directly, like the return to Idle, are not
        /// recorded.
        /// </summary>
        int[] pastBossStates = new int[2];
        /// <summary>
        /// Returns a state only if it was picked twice in a row, otherwise 0. With picks limited to
        /// 1..2, a 0 result excludes nothing, e.g. TwoWay, TwoWay gives 1, which forces the next
        /// pick to be Erupt.
        /// </summary>
        int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                    return pastBossStates[0];

                return 0;
            }
        }

        WormState LastBossState
        {
            get
            {
                return (WormState)(pastBossStates[0]);
            }
        }

        /// <summary>
        /// Random.Next has an exclusive upper bound, hence the +1 to make maxState reachable. With
        /// repeats allowed, only a state picked twice in a row is rerolled, so no state comes up
        /// three times running. Without repeats, it rerolls until the result differs from the last
        /// pick, for at most 32 tries, after which the last state may be returned again.
        /// </summary>
        private WormState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            WormState result = LastBossState;
            if (allowRepeats)
            {
                result = (WormState)(Game1.RandomNumber.Next(minState, maxState + 1));
                while ((int)result == StaleBossState)
                {
                    result = (WormState)(Game1.RandomNumber.Next(minState, maxState + 1));
                }
            }
            else
            {
                int tempCounter = 32; // Saftey vale, to make sure you don't get stuck in the 'while' loop below
                while (result == LastBossState && tempCounter > 0)
                {
                    result = (WormState)(Game1.RandomNumber.Next(minState, maxState + 1));
                    tempCounter--;
                }
            }

            // Shift the history so StaleBossState and LastBossState see this pick next time.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)result;
            return result;
        }
        #endregion

        #region Update & Attacks
        /// <summary>
        /// Step within the current state; each state treats 0 as setup and its last step as waiting
        /// for both worms.
        /// </summary>
        int attackPhase;
        float attackTimer;
        /// <summary>
        /// Counts down remaining leaps in Idle and counts up finished erupts in Erupt.
        /// </summary>
        int attackCounter;

        B_RoboWorm worm_purple;
        B_RoboWorm worm_yellow;
        /// <summary>
        /// Alternates which worm acts next and carries over between states.
        /// </summary>
        bool purpleWormsTurn = true;

        /// <summary>
        /// Purple is given this value and yellow the opposite one, in both idle leaps and two-way
        /// launches.
        /// </summary>
        bool randomAttackBool = true;

        public override void Update(float elapsedTimeMilliseconds)
        {
            switch (BossState)
            {
                #region Idle State
                case WormState.Idle:
                    if (attackPhase == 0)
                    {
                        // Initialize idle state
                        randomAttackBool = MIRIZOUtility.GetRandomBool();
                        attackCounter = MIRIZODifficultyEngine.GetValue(_idleLeapsPerIdle);
                        if (MIRIZOUtility.GetRandomBool())
                            attackCounter++;
                        
                        attackPhase++;
                    }
                    else if (attackPhase == 1)
                    {
                        // Idle
                        attackTimer += elapsedTimeMilliseconds;
                        // If the worm whose turn it is is not ready yet, the timer keeps running
                        // and the leap fires on the first frame that worm is ready, so the gap can
                        // run longer than the tuned value.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenLeaps))
                        {
                            if (purpleWormsTurn && worm_purple.IsReady || !purpleWormsTurn && worm_yellow.IsReady)
                            {
                                if (purpleWormsTurn)
                                    worm_purple.Attack_IdleLeap(randomAttackBool);
                                else
                                    worm_yellow.Attack_IdleLeap(!randomAttackBool);

                                // Turn, timer and counter only change when a leap is actually
                                // made.
                                purpleWormsTurn = !purpleWormsTurn;
                                attackTimer = 0;
                                attackCounter--;
                            }
                        }

                        // Checked outside the timer block, so the phase advances on the same frame
                        // as the last leap.
                        if (attackCounter <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        if (worm_purple.IsReady && worm_yellow.IsReady)
                        {
                            // Waits for both worms to finish before picking TwoWay or Erupt, never
                            // Idle, at random.
                            BossState = GetRandomBossState(1, 2, true);
                        }
                    }
                    break;
                #endregion

                #region Erupt
                case WormState.Erupt:
                    // Declared here because case sections share one scope; only phase 2 uses it.
                    int randomPos;

                    if (attackPhase == 0)
                    {
                        attackTimer = MIRIZODifficultyEngine.GetValue(_eruptTimeBetweenErupts) / 2;
                        attackCounter = 0;
                    
                        attackPhase++;
                    }
                    else if (attackPhase == 1)
                    {
                        // This works based on there being two worm squads, which is strictly speaking not true anymore.
                        // The 'purpleWormsTurn' tells the script which squad to use next.
                        // However, we handle 'overlapping' periods where one squad's stomach is not ready with using the game's frame lag.
                        // What we consider to be "ready" is actually "ready in the next Update()".
                        GameState_Playing.Camera.OverrideZoom(0.55f);
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_eruptTimeBetweenErupts))
                        {
                            if (purpleWormsTurn && worm_purple.IsReady || !purpleWormsTurn && worm_yellow.IsReady)
                            {
                                if (purpleWormsTurn)
                                    worm_purple.Attack_Erupt();
                                else
                                    worm_yellow.Attack_Erupt();

                                purpleWormsTurn = !purpleWormsTurn;
                                attackTimer = 0;
                                attackCounter++;
                            }
                        }

                        // Erupts alternate between the worms until the count is reached, e.g. 3
                        // erupts on the lowest level.
                        if (attackCounter >= MIRIZODifficultyEngine.GetValue(_eruptNormalEruptCount))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        GameState_Playing.Camera.OverrideZoom(0.55f);
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_eruptTimeBetweenErupts))
                        {
                            if (purpleWormsTurn && worm_purple.IsReady || !purpleWormsTurn && worm_yellow.IsReady)
                            {
                                // Random x at least 100 inside each wall, e.g. a room from 0 to
                                // 1000 gives 100 to 899.
                                randomPos = Game1.RandomNumber.Next(BossRoom_MinX + 100, BossRoom_MaxX - 100);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_eruptChanceOfEndingMalfunction)))
                                {
                                    if (purpleWormsTurn)
                                        worm_purple.Attack_Malfunction(randomPos);
                                    else
                                        worm_yellow.Attack_Malfunction(randomPos);

                                    purpleWormsTurn = !purpleWormsTurn;
                                }

                                // The phase advances whether or not the malfunction roll
                                // succeeded; on a failed roll no attack is made and the turn does
                                // not flip.
                                attackTimer = 0;
                                attackPhase++;
                            }
                        }
                    }
                    else
                    {
                        if (worm_purple.IsReady && worm_yellow.IsReady)
                        {
                            // Erupt always returns to Idle once both worms are done.
                            BossState = WormState.Idle;
                        }
                    }

                    break;
                #endregion

                #region Two-Way
                case WormState.TwoWay:
                    // Called on every frame of this state, through all its phases.
                    GameState_Playing.Camera.OverrideZoom(0.45f);
                    
                    if (attackPhase == 0)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // A fixed 250 ms pause before the attack, not tied to difficulty.
                        if (attackTimer >= 250)
                        {
                            randomAttackBool = MIRIZOUtility.GetRandomBool();
                            
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        // Both worms must be ready even when only one will launch.
                        if (worm_purple.IsReady && worm_yellow.IsReady)
                        {
                            if (MIRIZODifficultyEngine.GetValue(_twoWayLaunchBothWorms))
                            {
                                worm_purple.Attack_TwoWay(randomAttackBool);
                                worm_yellow.Attack_TwoWay(!randomAttackBool);
                            }
                            else
                            {
                                // When only one worm launches, its colour follows the reflect
                                // type: it starts as the player's matching type and switches to
                                // the opposite type with the unreflectable chance. Yellow launches
                                // for yellow and purple for anything else.
                                ReflectType tempType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    tempType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);

                                if (tempType == ReflectType.Yellow)
                                    worm_yellow.Attack_TwoWay(randomAttackBool);
                                else
                                    worm_purple.Attack_TwoWay(randomAttackBool);
                            }

                            attackTimer = 0;
                            attackPhase++;
                        }
                    }

                    else
                    {
                        if (worm_purple.IsReady && worm_yellow.IsReady)
                        {
                            BossState = WormState.Idle;
                        }
                    }
                    break;
                #endregion
            }

            // Base update runs after the state logic on every frame.
            base.Update(elapsedTimeMilliseconds);
        }
        #endregion

        protected override void die(bool killedByPlayer = true)
        {
            // Enemy bullets are cleared first, then the outro takes over the worms before the base
            // death handling runs.
            DismissEnemyBullets();

            B_RoboWorms_OutroController outroController = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWorms_OutroController>(Vector2.Zero, Vector2.Zero);
            outroController.AssignWorms(worm_purple, worm_yellow);

            base.die(killedByPlayer);
        }
    }
}
