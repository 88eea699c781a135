/*
 * Runs a four-state boss that sits near the top of a boss room. It has a central core and two
 * laser pods, one on each side, plus two spiked walls and a bullet-blocking ceiling that it spawns
 * around itself. Each frame Update dispatches on BossState: Idle fires alternating bullet waves
 * from the core, then hands off through GetRandomBossState to CloseWalls, Lasers or Mines, and
 * each of those returns to Idle after its cooldown. attackPhase and attackTimer are shared by
 * every state and are zeroed by the BossState setter on a state change, so each state starts at
 * phase 0. Rotations, flap angles, mine offsets and reflect alphas set in Update are read back by
 * the position properties and by Draw, and every timing or count comes from a four-entry array
 * read through MIRIZODifficultyEngine.GetValue.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_WarshipCore_PI : Boss
    {
        #region Sprites
        /// <summary>
        /// Single sheet holding the boss sprites; loaded in loadContent and sampled by source
        /// rectangle in Draw.
        /// </summary>
        Texture2D spriteSheet;
        #endregion

        #region Enums and properties

        // Difficulty settings

        int[] _health = new int[] { 2800, 3000, 3300, 3600 };
        /// <summary>
        /// Each difficulty array has four entries, one per difficulty level, read through
        /// MIRIZODifficultyEngine.GetValue. Adding a level means extending every array, including
        /// the public static ones.
        /// </summary>
        int[] _damage = new int[] { 10, 10, 10, 10 };

        #region IdleState
        /// <summary>
        /// Fraction of the remaining angle the core turns per frame in trackWryn_Core, before the 1
        /// degree per-frame cap is applied.
        /// </summary>
        float[] _coreTrackingLerp = new float[] { 0.05f, 0.05f, 0.05f, 0.05f };

        /// <summary>
        /// Milliseconds in Idle phase 0 before the first wave; the first Idle after Initialize
        /// waits 250 ms longer because attackTimer starts at -250.
        /// </summary>
        int[] _idleWarmup = new int[] { 300, 300, 250, 100 };
        /// <summary>
        /// Total fan width in degrees; Update divides it by _idleBulletsPerWave to get the gap
        /// between lines.
        /// </summary>
        int[] _idleWaveSpreadDeg = new int[] { 160, 170, 180, 210 };
        /// <summary>
        /// Bounds of the waves per Idle cycle; the max is inclusive because Update adds one before
        /// calling Random.Next.
        /// </summary>
        int[] _idleWaveCountMin = new int[] { 2, 2, 2, 4 };
        int[] _idleWaveCountMax = new int[] { 3, 4, 4, 6 };
        /// <summary>
        /// Lines per wave; Update bumps an even entry to the next odd count, but still computes the
        /// angular gap from this raw value.
        /// </summary>
        int[] _idleBulletsPerWave = new int[] { 5, 6, 7, 9 };
        int[] _idleBulletsSpeed = new int[] { 6, 7, 9, 11 };
        /// <summary>
        /// Milliseconds between waves in Idle phase 1.
        /// </summary>
        int[] _idleWaveCooldown = new int[] { 800, 700, 625, 400 };
        /// <summary>
        /// Milliseconds of the unreflectable pause after the last wave, before a new attack state
        /// is picked.
        /// </summary>
        int[] _idleCooldownTime = new int[] { 300, 800, 800, 700 };
        #endregion

        #region CloseWallsState
        /// <summary>
        /// Passed to each wall's Attack call and also waited out in CloseWalls phase 1, so the
        /// state and the walls share one warning length.
        /// </summary>
        int[] _spikedWallWarning = new int[] { 900, 750, 550, 400 };
        /// <summary>
        /// When the current entry is true, both walls launch and the second one gets the other
        /// colour.
        /// </summary>
        bool[] _spikedWallLaunchBothWalls = new bool[] { false, true, true, true };
        /// <summary>
        /// Public static, unlike most of these arrays, so it can be read without an instance of
        /// this boss.
        /// </summary>
        public static int[] _spikedWallMoveBack = new int[] { 20, 20, 17, 15 };
        int[] _spikedWallCooldown = new int[] { 400, 350, 300, 250 };
        public static int[] _spikedWallDamage = new int[] { 10, 10, 10, 10 };
        public static int[] _spikedWallHalfSpeed = new int[] { 15, 16, 18, 20 };
        #endregion

        #region LasersState

        /// <summary>
        /// Lerp fraction used by trackWryn_LeftPod and trackWryn_RightPod while a pod waits to
        /// fire, before the 1.5 degree per-frame cap.
        /// </summary>
        float[] _lasersPodTrackingLerp = new float[] { 0.07f, 0.07f, 0.08f, 0.12f };
        /// <summary>
        /// Used twice: it is part of the warmup handed to Fire, and it is also the countdown set
        /// right after a shot.
        /// </summary>
        int[] _lasersWarmupTrackingTime = new int[] { 600, 600, 550, 350 };
        /// <summary>
        /// Added to the tracking time to form the total warmup passed to EnemyBullet_Laser.Fire.
        /// </summary>
        int[] _lasersWarmupStaticTime = new int[] { 400, 300, 200, 125 };
        int[] _lasersBufferTime = new int[] { 300, 250, 200, 150 }; // Time each pod waits to fire as the other one charges.
        /// <summary>
        /// One budget shared by both pods, which fire alternately; 3 gives left, right, left.
        /// </summary>
        int[] _lasersShotCount = new int[] { 3, 3, 4, 4 };
        int[] _lasersAttackCooldown = new int[] { 200, 150, 100, 50 };

        #endregion

        #region MinesState

        /// <summary>
        /// Milliseconds the pods spend extending flaps and raising mines before the first launch.
        /// </summary>
        int[] _minesWarmup = new int[] { 300, 300, 250, 200 };
        /// <summary>
        /// Mines per attack; as shotCounter counts down, odd values launch from the right pod and
        /// even values from the left.
        /// </summary>
        int[] _minesCount = new int[] { 5, 6, 7, 9 };

        public static int[] _minesDamage = new int[] { 10, 10, 10, 10 };
        public static int[] _minesTargetedSpeed = new int[] { 8, 8, 8, 24 };

        /// <summary>
        /// Min and max for Random.Next, whose upper bound is exclusive, so the first entries give
        /// speeds 6 to 11.
        /// </summary>
        int[] _minesFireSpeedMin = new int[] { 6, 7, 8, 9 };
        int[] _minesFireSpeedMax = new int[] { 12, 12, 13, 13 };
        int[] _minesShotCooldown = new int[] { 350, 300, 250, 200 };
        /// <summary>
        /// Milliseconds between the last launch and the Detonate calls.
        /// </summary>
        int[] _minesWaitBeforeTriggering = new int[] { 800, 800, 700, 600 };
        /// <summary>
        /// Added to _minesCooldown to form the wait after detonation; the first entries hold the
        /// Mines state 1400 ms after triggering.
        /// </summary>
        public static int[] _minesDetonateWarning = new int[] { 1200, 1100, 1000, 900 };
        int[] _minesCooldown = new int[] { 200, 400, 300, 200 };
        #endregion

        #endregion

        #region States
        /// <summary>
        /// The integer values matter: pastBossStates stores them as ints, GetRandomBossState draws
        /// them with Random.Next, and Idle is 0.
        /// </summary>
        enum WarshipCoreState
        {
            Idle, CloseWalls, Lasers, Mines
        }

        /// <summary>
        /// Backing field; write through BossState so that a change resets the phase machinery.
        /// </summary>
        WarshipCoreState bossState;
        /// <summary>
        /// Milliseconds elapsed in the current phase; most phases count it up, and Mines phase 0
        /// also tests it for zero.
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Step within the current state; each case advances it and treats any value past its named
        /// phases as cooldown.
        /// </summary>
        int attackPhase;
        /// <summary>
        /// Assigning the same state again leaves attackTimer and attackPhase untouched; only a real
        /// change restarts the new state at phase 0.
        /// </summary>
        WarshipCoreState BossState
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
        #endregion

        #region StateEngine
        /// <summary>
        /// Last two states returned by GetRandomBossState, newest first; starts as {0, 0}.
        /// </summary>
        int[] pastBossStates = new int[2];
        /// <summary>
        /// Returns the state picked twice in a row, or 0 when the two history entries differ; 0 is
        /// Idle, so with a range of 1 to 3 nothing is excluded in that case.
        /// </summary>
        int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                return 0;
            }
        }
        /// <summary>
        /// Most recently picked state.
        /// </summary>
        WarshipCoreState LastBossState
        {
            get
            {
                return (WarshipCoreState)pastBossStates[0];
            }
        }
        /// <summary>
        /// Picks the next attack state in the inclusive range and pushes it onto the two-entry
        /// history. With repeats allowed, it rerolls only a state that was picked twice in a row.
        /// Without repeats, it first has a 20 percent chance to preselect CloseWalls, then rerolls
        /// up to 32 times while the choice equals the last state, so a repeat survives only if
        /// every roll lands on it.
        /// </summary>
        WarshipCoreState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            // Seeding with the last state makes the no-repeat loop roll at least once, unless
            // CloseWalls was preselected and differs from the last state.
            WarshipCoreState nextState = LastBossState;
            if (allowRepeats)
            {
                // The upper bound of Next is exclusive, hence the +1 to include maxState.
                nextState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)nextState == StaleBossState)
                {
                    nextState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else //no repeats, feel factor considered.
            {
                // This forced pick is still rerolled by the loop below if CloseWalls was also the
                // last state.
                if (MIRIZOUtility.GetRandomBool(20))
                {
                    nextState = WarshipCoreState.CloseWalls;
                }
                int debug_origRepeater = 32;
                for (int i = debug_origRepeater; nextState == LastBossState && i > 0; --i)
                {
                    nextState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            // Shifts the history so the older entry drops off and StaleBossState only ever
            // compares the last two picks.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)nextState;
            return nextState;
        }
        #endregion

        #region Init, Destroy, Setup

        /// <summary>
        /// Sets the size and the difficulty-scaled health and damage; the boss ignores tile and
        /// entity collision.
        /// </summary>
        public B_WarshipCore_PI()
        {
            Width = 320; Height = 288;

            weight = 0;
            // Health is the difficulty entry times the global boss modifier, truncated to int; for
            // example, 2800 with a modifier of 1.5 gives 4200.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = 500;
        }

        /// <summary>
        /// Loads the sheet before the base loads the rest.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
            base.loadContent();
        }
        /// <summary>
        /// The pod hitboxes are separate entities, so they are toggled along with the boss.
        /// </summary>
        public override void Deactivate()
        {
            hb_PodL.Deactivate(); hb_PodR.Deactivate();
            base.Deactivate();
        }
        public override void Activate()
        {
            hb_PodL.Activate(); hb_PodR.Activate();
            base.Activate();
        }
        /// <summary>
        /// Places the core vertically in the room, moves the pods beside it, and spawns the two
        /// walls and the ceiling volume. It calls Teleport on hb_PodL and hb_PodR, which Initialize
        /// creates, so those must exist before this runs.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Needs roomy room

            // Reposition arms
            center.Y = BossRoom_MaxY - 16.75f * Game1.TileSize;
            // The pods sit 868 px to either side of the core and 8 px lower; the line above puts
            // the core 16.75 tiles above the room's bottom edge.
            hb_PodL.Teleport(new Vector2(center.X - 868, center.Y + 8));
            hb_PodR.Teleport(new Vector2(center.X + 868, center.Y + 8));

            // Each wall starts at one of the room's horizontal edges, at core height with no
            // velocity, and gets the room bounds.
            wallL = MIRIZOEntityEngine.MakeGenericEntity
                <B_WarshipCore_SpikedWall>(
                    new Vector2(BossRoom_MinX, Center.Y),
                        Vector2.Zero);
            wallL.SetParent(this);
            wallL.SetBossRoomDimensions(minX, maxX, minY, maxY);

            wallR = MIRIZOEntityEngine.MakeGenericEntity
                <B_WarshipCore_SpikedWall>(
                    new Vector2(BossRoom_MaxX, Center.Y),
                        Vector2.Zero);
            wallR.SetParent(this);
            wallR.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // The ceiling is created four tiles above the core, is two tiles wider than the room
            // and 320 px tall, and stops bullets.
            ceiling = MIRIZOEntityEngine.MakeGenericEntity
                <BlockingVolume>(
                    Center + new Vector2(0, -4 * Game1.TileSize), // MinY (boss) - 4*Tile Size
                        Vector2.Zero);
            ceiling.Width = BossRoom_MaxX - BossRoom_MinX + Game1.TileSize * 2;
            ceiling.Height = 320;
            ceiling.BlocksBullets = true;
        }
        
        /// <summary>
        /// Creates the audio cues, pod hitboxes and lasers, faces every part downward, and resets
        /// the state and reflect visuals around base.Initialize.
        /// </summary>
        public override void Initialize()
        {
            // Both loops are created silent; Update fades their Volume up and down instead of
            // starting and stopping them.
            loopingCue_shootLoop = MIRIZOAudioEngine.CreateLoopingCue("Warship Core ShootmodeLoop",
                0, 0);
            loopingCue_handLoop = MIRIZOAudioEngine.CreateLoopingCue("Warship Core Hand Move Loop",
                0, 0);

            // 160 by 160 hitboxes owned by this boss; their Center is the pivot for each pod in
            // Draw and in the position properties.
            hb_PodL = MIRIZOEntityEngine.Make_EnemyHitbox(160, 160, this, true);
            hb_PodR = MIRIZOEntityEngine.Make_EnemyHitbox(160, 160, this, true);
            
            // One laser per pod, reused for every shot; Update re-aims them at the end of each
            // frame.
            laserL = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(
                Vector2.Zero,
                Vector2.Zero);
            laserL.SetAudio("Warship Core Lazer Load and Cool", null, "Warship Core Lazer Load and Cool");

            laserR = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(
                Vector2.Zero,
                Vector2.Zero);
            laserR.SetAudio("Warship Core Lazer Load and Cool", null, "Warship Core Lazer Load and Cool");

            // Face towards us            
            core_RotationRad = MathHelper.ToRadians(180);
            // 180 degrees turns the forward vector into (0, 1), pointing down the screen.
            podL_RotationRad = MathHelper.ToRadians(180);
            podR_RotationRad = MathHelper.ToRadians(180);
            
            // The setter resets only on a change, hence the explicit assignments that follow.
            BossState = WarshipCoreState.Idle;

            attackPhase = 0;
            // A negative start lengthens the first Idle warmup by 250 ms.
            attackTimer = -250;

            shotTimer = 0;
            shotCounter = 0;

            // Recomputed here so health and damage follow the difficulty in effect at Initialize.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            base.Initialize();

            // Set after base.Initialize so that all three parts start unreflectable with no glow.
            core_reflectType = ReflectType.Unreflectable;
            podL_reflectType = ReflectType.Unreflectable;
            podR_reflectType = ReflectType.Unreflectable;

            Core_ReflectAlpha = 0;
            PodL_ReflectAlpha = 0;
            PodR_ReflectAlpha = 0;
        }

        // Audio
        MIRIZOAudioEngine.LoopingCue loopingCue_shootLoop;
        /// <summary>
        /// Looping cues whose Volume is lerped by Update and zeroed in die.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_handLoop;
        #endregion
        
        #region Direction props

        /// <summary>
        /// Rotates (0, -1) by the angle, so 0 points up the screen and 180 degrees points down; the
        /// two pod versions below do the same with each pod's angle.
        /// </summary>
        Vector2 core_ForwardVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1),
                        Matrix.CreateRotationZ(core_RotationRad));
            }
        }

        Vector2 podL_ForwardVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1),
                        Matrix.CreateRotationZ(podL_RotationRad));
            }
        }

        Vector2 podR_ForwardVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1),
                        Matrix.CreateRotationZ(podR_RotationRad));
            }
        }

        #endregion

        #region Update

        #region Update vars
        /// <summary>
        /// Given an origin and direction at the end of every Update, and driven through Ready,
        /// Firing and Cooldown by Fire.
        /// </summary>
        EnemyBullet_Laser laserL;
        EnemyBullet_Laser laserR;

        /// <summary>
        /// shotTimer holds the milliseconds since the last wave or mine; shotCounter holds the
        /// waves, lasers or mines still to fire.
        /// </summary>
        float shotTimer;
        int shotCounter;

        // Stored variables
        float core_RotationRad;
        /// <summary>
        /// Pod angles in radians; Update compares them with the prev copies to drive the hand loop
        /// sound.
        /// </summary>
        float podL_RotationRad;
        float podR_RotationRad;
        /// <summary>
        /// Make each laser play its zap once per shot; they are cleared when a new shot is fired.
        /// </summary>
        bool playedLeftLaserSFX;
        bool playedRightLaserSFX;
        /// <summary>
        /// Per-pod countdowns in ms: the time before firing while Ready, and the buffer held during
        /// the laser's cooldown.
        /// </summary>
        float laserTimerL, laserTimerR;

        // Animated variables
        EnemyHitbox hb_PodL;
        /// <summary>
        /// Its Center is the pivot for the pod sprite, flaps, mine and laser.
        /// </summary>
        EnemyHitbox hb_PodR;
        B_WarshipCore_SpikedWall wallL;
        B_WarshipCore_SpikedWall wallR;
        /// <summary>
        /// Spawned in SetBossRoomDimensions and killed in die.
        /// </summary>
        BlockingVolume ceiling;

        // Reverse engineering vars:
        float podL_prevRotationRad;
        /// <summary>
        /// Previous frame's pod angles; Update infers pod motion from the difference.
        /// </summary>
        float podR_prevRotationRad;
        /// <summary>
        /// Extra angle each pod's flaps open by; Draw subtracts it for one flap and adds it for the
        /// other.
        /// </summary>
        float podFlapRotationRadL;
        float podFlapRotationRadR;

        /// <summary>
        /// Clamped to 0.6..1 every Update and scaled by 35 in eyelidDrawOffset.
        /// </summary>
        float eyelidClosedAmount;
        /// <summary>
        /// Backing fields; write through MineL_OffsetY and MineR_OffsetY so the clamp applies.
        /// </summary>
        float mineL_OffsetY;
        float mineR_OffsetY;
        #endregion

        /// <summary>
        /// Each frame this updates the hand and shoot sounds, runs the current state's phase logic,
        /// and calls base.Update. It then fades the reflect glows, clamps the eyelid and moves the
        /// lasers to the pods.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Update hand SFX by reverse engineering the rate it rotates, rather than piling 10 variables onto update to track the rotator states themselves.
            float podMaxRotationRateRad = Math.Max(
                Math.Abs(podL_RotationRad - podL_prevRotationRad),
                Math.Abs(podR_RotationRad - podR_prevRotationRad));

            // A pod turning more than 0.25 degrees this frame counts as moving. The volume then
            // rises by 25 percent of the gap, and otherwise falls by 10 percent, so the loop never
            // starts or stops abruptly.
            if (podMaxRotationRateRad > MathHelper.ToRadians(0.25f))
            {
                loopingCue_handLoop.Volume = MathHelper.Lerp(
                    loopingCue_handLoop.Volume, 1f, 0.25f);
            }
            else
            {
                // Enabling and disabling ideally shouldn't have to pop
                loopingCue_handLoop.Volume = MathHelper.Lerp(
                    loopingCue_handLoop.Volume, 0, 0.1f);
            }
            // Stored after the comparison, so the next frame measures this frame's motion.
            podL_prevRotationRad = podL_RotationRad;
            podR_prevRotationRad = podR_RotationRad;

            // The pitch argument is the faster pod's turn in degrees times four, so a 1.5 degree
            // step gives 6.
            loopingCue_handLoop.Update(Center, MathHelper.ToDegrees(podMaxRotationRateRad)*4, loopingCue_handLoop.Volume, 15);
            loopingCue_shootLoop.Update(Center, 0, loopingCue_shootLoop.Volume, 15);

            switch (BossState)
            {
                // Idle: the core tracks the player, the pods return to facing down, the flaps
                // close and the mines retract, while the phases run warmup, waves and an
                // unreflectable cooldown.
                case WarshipCoreState.Idle:

                    //Bullet SFX for idle
                    if (core_reflectType != ReflectType.Unreflectable)
                    {
                        // The shoot loop is audible only while the coming wave is reflectable,
                        // which ties the sound to the core glow.
                        loopingCue_shootLoop.Volume
                            = MathHelper.Lerp(loopingCue_shootLoop.Volume, 1, 0.1f);
                    }
                    else
                    {
                        loopingCue_shootLoop.Volume
                           = MathHelper.Lerp(loopingCue_shootLoop.Volume, 0, 0.1f);
                    }

                    trackWryn_Core();

                    // The lerp fraction scales with TimeSpeed, so slow motion slows the return.
                    podL_RotationRad = MathHelper.Lerp(podL_RotationRad, MathHelper.ToRadians(180), 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    podR_RotationRad = MathHelper.Lerp(podR_RotationRad, MathHelper.ToRadians(180), 0.075f * MIRIZOTimeEngine.TimeSpeed);

                    podL_reflectType = ReflectType.Unreflectable;
                    podR_reflectType = ReflectType.Unreflectable;

                    // The flaps close at 4 degrees per frame and snap to 0 once they pass it.
                    if (podFlapRotationRadL > 0)
                    {
                        podFlapRotationRadL -= MathHelper.ToRadians(4) * MIRIZOTimeEngine.TimeSpeed;
                    }
                    else podFlapRotationRadL = 0;

                    if (podFlapRotationRadR > 0)
                    {
                        podFlapRotationRadR -= MathHelper.ToRadians(4) * MIRIZOTimeEngine.TimeSpeed;
                    }
                    else podFlapRotationRadR = 0;

                    // Lerping toward 0 eases the mines back into the pods.
                    MineL_OffsetY = MathHelper.Lerp(MineL_OffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    MineR_OffsetY = MathHelper.Lerp(MineR_OffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                    if (attackPhase == 0) //Idle warmup//Wind up
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // When the warmup ends, this picks the wave count and the first wave's
                        // reflect type.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmup))
                        {
                            shotTimer = 0;
                            // An inclusive range; the first entries give 2 or 3 waves.
                            shotCounter = Game1.RandomNumber.Next(
                                MIRIZODifficultyEngine.GetValue(_idleWaveCountMin),
                                MIRIZODifficultyEngine.GetValue(_idleWaveCountMax) + 1);                            
                            // Decides the unreflectability of the first wave
                            if (shotCounter > 0) 
                            {
                                // Defaults to the player's matching colour, replaced by the
                                // opposite colour with the difficulty's unreflectable chance.
                                core_reflectType = Enemy.DetermineReflectType(
                                    BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    core_reflectType = Enemy.DetermineReflectType(
                                        BulletReflectProperties.OppositePlayer);
                                }
                            }
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1) //Bullet waves
                    {
                        // Forces the core straight down, so every wave is symmetric about the
                        // vertical whatever the tracking did.
                        core_RotationRad = MathHelper.ToRadians(180); // Only matters for spread.

                        shotTimer += elapsedTimeMilliseconds;
                        // Fires one wave per cooldown; the timer restarts below after firing.
                        if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleWaveCooldown))
                        {
                            //Handle odd numbers in case that's a thing in the future
                            int bulletCounter = MIRIZODifficultyEngine.GetValue(_idleBulletsPerWave);
                            // Forces an odd count so that there is a centre line; 6 becomes 7.
                            if (bulletCounter % 2 == 0)
                            {
                                bulletCounter++;
                            }
                            // rads holds the line angles in whole degrees, and halfwayOffset is
                            // half the odd count, so i runs symmetrically about zero. With the
                            // first entries, spread 160 and 5 bullets give a step of 32 and angles
                            // -64, -32, 0, 32, 64.
                            int[] rads = new int[bulletCounter];

                            // Odd numbers line up the "middle" and even numbers go to either side.
                            int halfwayOffset = bulletCounter / 2;
                            
                            for (int i = -halfwayOffset; i <= halfwayOffset; i++)
                            {
                                // The step uses the raw count, so an even entry spreads wider. For
                                // example, 170 and 6 give a step of 28.33 and, after truncation
                                // toward zero, -85, -56, -28, 0, 28, 56, 85. When shotCounter is
                                // odd, the wave drops one bullet and fires between neighbouring
                                // lines instead, e.g. -48, -16, 16, 48 in the 5-line case.
                                rads[i + halfwayOffset] = (int)((MIRIZODifficultyEngine.GetValue(_idleWaveSpreadDeg)
                                    / (float)MIRIZODifficultyEngine.GetValue(_idleBulletsPerWave)) * i);
                            }

                            // Every other wave fires one bullet fewer, in between the lines
                            int waveBulletCount = bulletCounter - (shotCounter % 2);

                            // Only the full waves read rads[j]; the reduced waves read rads[j +
                            // 1], which stays in range because they have one bullet fewer.
                            Vector2 wave_bulletDir = Vector2.Zero;

                            //Go through each bullet to fire, and create a bullet
                            for (int j = 0; j < waveBulletCount; j++)
                            {
                                // Shoot exactly along the line
                                if (waveBulletCount == bulletCounter)
                                {
                                    wave_bulletDir =
                                        Vector2.Transform(core_ForwardVector,
                                            Matrix.CreateRotationZ(
                                                MathHelper.ToRadians(rads[j])));
                                }
                                else
                                {
                                    // Shoot halfway between two lines
                                    wave_bulletDir =
                                        Vector2.Transform(core_ForwardVector,
                                            Matrix.CreateRotationZ(
                                                MathHelper.ToRadians(
                                                    MathHelper.Lerp(rads[j], rads[j + 1], 0.5f))));
                                }
                                // Bullets start 80 px out from the core and aim at a point 512 px
                                // out along the same line.
                                FireBullet(Center + wave_bulletDir * 80,
                                    Center + wave_bulletDir * 512,
                                    false,
                                    MIRIZODifficultyEngine.GetValue(_idleBulletsSpeed),
                                    BulletStyle.Blast96,
                                    core_reflectType,
                                    0, "AUTO", true
                                    );

                            }

                            // Unreflectability is decided for the next wave
                            core_reflectType = Enemy.DetermineReflectType(
                                BulletReflectProperties.MatchingPlayer);
                            // The next wave's colour is rolled now, so the glow can show it during
                            // the gap.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                core_reflectType = Enemy.DetermineReflectType(
                                    BulletReflectProperties.OppositePlayer);
                            }

                            Game1.Camera.Shake(12, 0.98f);
                            // shotCounter drops after each wave, so the parity test alternates
                            // full and reduced fans.
                            shotTimer = 0;

                            //Go until out of shots
                            shotCounter--;
                        }
                        //Move onto cooldown
                        if (shotCounter <= 0)
                        {
                            // This also catches a wave count of zero and moves straight to
                            // cooldown.
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else //Idle cooldown
                    {
                        // Cool down for an unreflectable duration
                        core_reflectType = ReflectType.Unreflectable;

                        // The comparison is strictly greater, so the pause ends on the first frame
                        // past the table value.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_idleCooldownTime))
                        {
                            // Cut off the looping sound, we're switching to an SFX that loops itself
                            loopingCue_shootLoop.Volume = 0;

                            // Picks from CloseWalls, Lasers and Mines, avoiding the last pick
                            // where the rerolls allow; the setter resets the phase and timer.
                            BossState = GetRandomBossState(1, 3, false);
                        }
                    }
                    break;

                // CloseWalls: launches one or both spiked walls in phase 0, waits out their
                // warning, then cools down and returns to Idle.
                case WarshipCoreState.CloseWalls:

                    trackWryn_Core();

                    podL_RotationRad = MathHelper.Lerp(podL_RotationRad, MathHelper.ToRadians(180), 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    podR_RotationRad = MathHelper.Lerp(podR_RotationRad, MathHelper.ToRadians(180), 0.075f * MIRIZOTimeEngine.TimeSpeed);

                    if (attackPhase == 0)      //Start
                    {
                        // Unreflectability is decided before it's launched
                        ReflectType spike_reflect = Enemy.DetermineReflectType(
                                BulletReflectProperties.MatchingPlayer);
                        // The same colour roll as the core waves: matching by default, opposite
                        // with the unreflectable chance.
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                        {
                            spike_reflect = Enemy.DetermineReflectType(
                                BulletReflectProperties.OppositePlayer);
                        }

                        // A coin flip decides which wall attacks first.
                        bool choseLeft = MIRIZOUtility.GetRandomBool(); // Determines which comes out first
                        if (choseLeft)
                        {
                            wallL.Attack(
                                MIRIZODifficultyEngine.GetValue(_spikedWallWarning),
                                    spike_reflect);
                        }
                        else
                        {
                            wallR.Attack(
                                MIRIZODifficultyEngine.GetValue(_spikedWallWarning),
                                spike_reflect);
                        }

                        // The second wall gets the other colour: Yellow becomes Purple, and any
                        // other value becomes Yellow.
                        if (MIRIZODifficultyEngine.GetValue(_spikedWallLaunchBothWalls))
                        {
                            // The opposite wall gets the other colour
                            if (spike_reflect == ReflectType.Yellow)
                                spike_reflect = ReflectType.Purple;
                            else spike_reflect = ReflectType.Yellow;
                            if (choseLeft)
                            {
                                wallR.Attack(
                                    MIRIZODifficultyEngine.GetValue(_spikedWallWarning),
                                        spike_reflect);
                            }
                            else
                            {
                                wallL.Attack(
                                    MIRIZODifficultyEngine.GetValue(_spikedWallWarning),
                                        spike_reflect);
                            }
                        }

                        // The warning sound plays once per attack, in phase 0.
                        MIRIZOAudioEngine.PlaySound("Warship Core Spike Attack Warn",
                            Center, 1, -99, true);
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)    //Wall warning for Spiked Wall        
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // Waits the same warning time the walls were given, then starts the
                        // cooldown.
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_spikedWallWarning))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else                        //Cooldown        
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_spikedWallCooldown))
                        {
                            BossState = WarshipCoreState.Idle;
                        }
                    }

                    break;
                // Lasers: the pods open their flaps, then fire aimed lasers in turn until the
                // shared shot count runs out and both lasers are back to Ready, then the state
                // cools down.
                case WarshipCoreState.Lasers:

                    {
                        // The flaps open by 2 degrees per frame up to 70 degrees, in every phase
                        // of this state.
                        if (podFlapRotationRadL < MathHelper.ToRadians(70))
                        {
                            podFlapRotationRadL += MathHelper.ToRadians(2) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else podFlapRotationRadL = MathHelper.ToRadians(70);

                        if (podFlapRotationRadR < MathHelper.ToRadians(70))
                        {
                            podFlapRotationRadR += MathHelper.ToRadians(2) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else podFlapRotationRadR = MathHelper.ToRadians(70);

                        // Fire duration and the interval passed to Fire, in ms; both also feed the
                        // right pod's start offset.
                        int fireTime = 100;
                        int minorInterval = 100;

                        if (attackPhase == 0)     //Start
                        {
                            // Chooses the player that both pods aim at for this attack.
                            GetNewPlayerTarget();
                            playedLeftLaserSFX = false;
                            playedRightLaserSFX = false;

                            // The left pod fires on its first Ready frame, while the right pod
                            // waits half a full shot cycle; with the first entries that is (600 +
                            // 400 + 100 + 100 + 300) / 2 = 750 ms.
                            laserTimerL = 0;
                            laserTimerR = (MIRIZODifficultyEngine.GetValue(_lasersWarmupTrackingTime)
                                + MIRIZODifficultyEngine.GetValue(_lasersWarmupStaticTime)
                                + fireTime + minorInterval
                                + MIRIZODifficultyEngine.GetValue(_lasersBufferTime)) / 2;

                            shotTimer = 0;
                            // One counter for both pods, decremented by whichever pod fires.
                            shotCounter = MIRIZODifficultyEngine.GetValue(_lasersShotCount);

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            // The zap and the shake happen on the first frame the laser is Firing;
                            // the flag is cleared on the next Fire.
                            if ((laserL.State == EnemyBullet_Laser.LaserState.Firing) 
                                && !playedLeftLaserSFX)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Lazer ZAP", laserL.LaserOrigin, 1, -99, true);
                                Game1.Camera.Shake(40, 0.95f);

                                playedLeftLaserSFX = true;
                            }

                            // Ready with shots left: keep aiming and count down, then roll the
                            // colour and fire when the timer reaches zero.
                            if (laserL.State == EnemyBullet_Laser.LaserState.Ready && shotCounter > 0)
                            {
                                trackWryn_LeftPod(MIRIZODifficultyEngine.GetValue(_lasersPodTrackingLerp));
                                laserTimerL -= elapsedTimeMilliseconds;
                                if (laserTimerL <= 0)
                                {
                                    podL_reflectType = Enemy.DetermineReflectType(
                                        BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        podL_reflectType = Enemy.DetermineReflectType(
                                            BulletReflectProperties.OppositePlayer);
                                    }

                                    // The warmup handed to the laser is tracking plus static time,
                                    // fired from the pod centre along the pod's current forward
                                    // vector.
                                    laserL.Fire(hb_PodL.Center, podL_ForwardVector,
                                        podL_reflectType,
                                        MIRIZODifficultyEngine.GetValue(_lasersWarmupTrackingTime)
                                        + MIRIZODifficultyEngine.GetValue(_lasersWarmupStaticTime),
                                        fireTime, minorInterval);
                                    // Resets the countdown, so the tracking branch below keeps the
                                    // pod aiming during the tracking part of the laser's warmup.
                                    laserTimerL = MIRIZODifficultyEngine.GetValue(_lasersWarmupTrackingTime);
                                    shotCounter--;

                                    playedLeftLaserSFX = false;
                                }
                            }
                            else if (laserL.State == EnemyBullet_Laser.LaserState.Cooldown) //Cooldown
                            {  
                                // While the laser cools down, the pod glow fades and the timer is
                                // held at the buffer time, so the pod waits that long once the
                                // laser is Ready again.
                                podL_reflectType = ReflectType.Unreflectable;
                                laserTimerL = MIRIZODifficultyEngine.GetValue(_lasersBufferTime);
                            }
                            else if (laserTimerL > 0)     //Timer to fire next laser (buffer time)
                            {
                                // Covers the laser's non-Ready, non-Cooldown states and a Ready
                                // laser with no shots left; the pod keeps aiming until the timer
                                // reaches zero, then holds still.
                                trackWryn_LeftPod(MIRIZODifficultyEngine.GetValue(_lasersPodTrackingLerp));
                                laserTimerL -= elapsedTimeMilliseconds;
                                if (laserTimerL <= 0)
                                {
                                    laserTimerL = 0;
                                }
                            }



                            // The right pod mirrors the left-pod logic above, with its own timer,
                            // flag and reflect type.
                            if ((laserR.State == EnemyBullet_Laser.LaserState.Firing) 
                                && !playedRightLaserSFX)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Lazer ZAP", laserR.LaserOrigin, 1, -99, true);
                                Game1.Camera.Shake(40, 0.95f);

                                playedRightLaserSFX = true;
                            }

                            if (laserR.State == EnemyBullet_Laser.LaserState.Ready && shotCounter > 0) //Ready to fire
                            {
                                trackWryn_RightPod(MIRIZODifficultyEngine.GetValue(_lasersPodTrackingLerp));
                                laserTimerR -= elapsedTimeMilliseconds;
                                if (laserTimerR <= 0)
                                {
                                    podR_reflectType = Enemy.DetermineReflectType(
                                        BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        podR_reflectType = Enemy.DetermineReflectType(
                                            BulletReflectProperties.OppositePlayer);
                                    }

                                    laserR.Fire(hb_PodR.Center, podR_ForwardVector, podR_reflectType,
                                        MIRIZODifficultyEngine.GetValue(_lasersWarmupTrackingTime) 
                                            + MIRIZODifficultyEngine.GetValue(_lasersWarmupStaticTime),
                                        fireTime, minorInterval);
                                    laserTimerR = MIRIZODifficultyEngine.GetValue(_lasersWarmupTrackingTime);
                                    shotCounter--;
                                    playedRightLaserSFX = false;
                                }
                            }
                            else if (laserR.State == EnemyBullet_Laser.LaserState.Cooldown) //Cooldown
                            {
                                podR_reflectType = ReflectType.Unreflectable;
                                laserTimerR = MIRIZODifficultyEngine.GetValue(_lasersBufferTime);
                            }
                            else if (laserTimerR > 0)         //Timer to fire next laser
                            {

                                trackWryn_RightPod(MIRIZODifficultyEngine.GetValue(_lasersPodTrackingLerp));
                                laserTimerR -= elapsedTimeMilliseconds;
                                if (laserTimerR <= 0)
                                {
                                    laserTimerR = 0;
                                }
                            }
                            // The phase ends only when no shots remain and both lasers are Ready,
                            // so the cooldown never overlaps a live shot.
                            if (shotCounter <= 0 && laserL.State == EnemyBullet_Laser.LaserState.Ready && laserR.State == EnemyBullet_Laser.LaserState.Ready)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else                  //Cooldown
                        {
                            // A laser may still be in its cooldown here, so the pod glow is
                            // cleared when it is.
                            if (laserL.State == EnemyBullet_Laser.LaserState.Cooldown)
                                podL_reflectType = ReflectType.Unreflectable;
                            if (laserR.State == EnemyBullet_Laser.LaserState.Cooldown)
                                podR_reflectType = ReflectType.Unreflectable;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_lasersAttackCooldown))
                            {
                                BossState = WarshipCoreState.Idle;
                            }
                        }
                        break;
                    }
                // Mines: the pods track the player, extend their flaps and raise mines, launch
                // them in turn, wait, detonate every active mine, then cool down.
                case WarshipCoreState.Mines:
                    {
                        // Resting flap angle for this state, 18 degrees.
                        float minePodFlapRotationMaxRad = MathHelper.ToRadians(18);

                        trackWryn_Core();
                        // Uses a fixed 0.075 lerp instead of the difficulty table, still with the
                        // 1.5 degree per-frame cap.
                        trackWryn_LeftPod(0.075f);
                        trackWryn_RightPod(0.075f);

                        if (attackPhase == 0) //Warning
                        {
                            // The setter zeroed attackTimer on entry, so the ready sound plays
                            // only on the state's first frame.
                            if (attackTimer <= 0)
                            {
                                attackTimer = 1;
                                MIRIZOAudioEngine.PlaySound("Warship Core Ready Bomb", Center, 1, -99, false);
                            }
                            shotTimer = 0;
                            // Reassigned every frame of phase 0, so the count is fixed when phase
                            // 1 begins.
                            shotCounter = MIRIZODifficultyEngine.GetValue(_minesCount);

                            if (attackTimer == 0)
                            {
                                GetNewPlayerTarget();
                                attackTimer = 1; // Random nonzero number
                            }

                            //Extend Mine Pod wings and squish the mines (even if they dont visually do anything)
                            podFlapRotationRadL = MathHelper.Lerp(podFlapRotationRadL, minePodFlapRotationMaxRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            // Each frame closes 10 percent of the gap toward 18 degrees.
                            podFlapRotationRadR = MathHelper.Lerp(podFlapRotationRadR, minePodFlapRotationMaxRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // The target of 192 exceeds the setter's cap of 128, so the offset
                            // reaches 128 instead of only approaching it.
                            MineL_OffsetY = MathHelper.Lerp(MineL_OffsetY, 192, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            MineR_OffsetY = MathHelper.Lerp(MineR_OffsetY, 192, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // Switch to Phase 1
                            attackTimer += elapsedTimeMilliseconds;
                            // attackTimer started at 1, so the warmup ends 1 ms before the table
                            // value.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_minesWarmup))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else //The flappy part with spawning the mines, then waiting until detonating.
                        {
                            // Flaps flicked to 50 degrees by a launch fall back by 2.5 degrees per
                            // frame to 18.
                            if (podFlapRotationRadL > minePodFlapRotationMaxRad)
                            {
                                podFlapRotationRadL -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else podFlapRotationRadL = minePodFlapRotationMaxRad;

                            if (podFlapRotationRadR > minePodFlapRotationMaxRad)
                            {
                                podFlapRotationRadR -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else podFlapRotationRadR = minePodFlapRotationMaxRad;

                            MineL_OffsetY = MathHelper.Lerp(MineL_OffsetY, 192, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            MineR_OffsetY = MathHelper.Lerp(MineR_OffsetY, 192, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // Launches one mine per shot cooldown until shotCounter reaches zero.
                            if (attackPhase == 1) //Create new mines phase
                            {
                                shotTimer += elapsedTimeMilliseconds;
                                if (shotTimer >= MIRIZODifficultyEngine.GetValue(_minesShotCooldown))
                                {
                                    // An odd shotCounter uses the right pod and an even one the
                                    // left, so 5 mines go right, left, right, left, right.
                                    Vector2 bombPos = Vector2.Zero;
                                    Vector2 force = Vector2.Zero;
                                    float flyDir = 0;

                                    // Shuffle between Left and Right pods
                                    if (shotCounter % 2 == 1)
                                    {
                                        bombPos = MineR_Position;
                                        force = podR_ForwardVector;
                                        flyDir = podR_RotationRad;

                                        // -999 is clamped to -40, which moves the mine sprite 40
                                        // px behind the pod centre so that it rises again through
                                        // the lerp above; the pod's flaps flick open to 50
                                        // degrees.
                                        MineR_OffsetY = -999; // Don't have a red orb comes up
                                        podFlapRotationRadR = MathHelper.ToRadians(50);
                                    }
                                    else
                                    {
                                        bombPos = MineL_Position;
                                        force = podL_ForwardVector;
                                        flyDir = podL_RotationRad;

                                        MineL_OffsetY = -999; // Don't have a red orb comes up
                                        podFlapRotationRadL = MathHelper.ToRadians(50);
                                    }

                                    // Add some variance
                                    force = Vector2.Transform(force, Matrix.CreateRotationZ(
                                        MathHelper.ToRadians(Game1.RandomNumber.Next(-10, 10))));

                                    // The launch direction is the pod's forward vector turned by a
                                    // random whole-degree offset from -10 to 9, and the speed is a
                                    // random integer from the difficulty's min up to one below its
                                    // max. The mine also takes the pod's angle.
                                    B_WarshipCore_Mine mine = MIRIZOEntityEngine.MakeGenericEntity
                                        <B_WarshipCore_Mine>(bombPos,
                                        force * Game1.RandomNumber.Next(
                                            MIRIZODifficultyEngine.GetValue(_minesFireSpeedMin),
                                            MIRIZODifficultyEngine.GetValue(_minesFireSpeedMax)));
                                    mine.SetRotationRad(flyDir);

                                    MIRIZOAudioEngine.PlaySound("Warship Core Release Bomb", bombPos, 1, -99, true);
                                    Game1.Camera.Shake(16, 0.95f);

                                    //Go until out of shots
                                    shotCounter--;
                                    shotTimer = 0;
                                }

                                // A zero count moves on at once.
                                if (shotCounter <= 0)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 2) //Buffer Timer    
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer > MIRIZODifficultyEngine.GetValue(_minesWaitBeforeTriggering))
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 3) //Detonate them
                            {
                                // Triggers every active mine of this type, including any not
                                // launched in this attack.
                                foreach (B_WarshipCore_Mine m in MIRIZOEntityEngine.FindAllActive
                                    <B_WarshipCore_Mine>())
                                {
                                    m.Detonate();
                                }

                                attackPhase++;
                                attackTimer = 0;
                            }
                            else              //Subsequent cooldown     
                            {
                                // Waits the detonation warning plus the cooldown before returning
                                // to Idle.
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_minesDetonateWarning) +
                                    MIRIZODifficultyEngine.GetValue(_minesCooldown))
                                {
                                    BossState = WarshipCoreState.Idle;
                                }
                            }
                        }
                        break;
                    }
                default:
                    break;

            }

            // The base update runs after the state logic, so it sees this frame's values.
            base.Update(elapsedTimeMilliseconds);

            // The glows fade toward the reflect types set above.
            updateReflectableElements();

            eyelidClosedAmount = MathHelper.Clamp(eyelidClosedAmount, 0.6f, 1);

            //Move Lasers
            laserL.LaserOrigin = hb_PodL.Center + laserL.LaserDirection * 128;
            // The direction follows the pod's forward vector; the origin on the line above sits
            // 128 px from the pod centre along the laser direction.
            laserL.LaserDirection = podL_ForwardVector;

            laserR.LaserOrigin = hb_PodR.Center + laserR.LaserDirection * 128;
            laserR.LaserDirection = podR_ForwardVector;
        }

        /// <summary>
        /// Turns the core toward a point 64 px above the player. The target angle is the direction
        /// from the core to that point plus 180 degrees, clamped to 1.56..4.72 rad. Each frame the
        /// core moves a lerp fraction of the gap, but at most 1 degree; for example, a gap of 0.86
        /// rad with lerp 0.05 gives 0.043 rad, which is capped to 0.0175.
        /// </summary>
        void trackWryn_Core()
        {
            float taretRad = MathHelper.Clamp(
                MIRIZOUtility.Vector2ToRadians(
                MIRIZOUtility.NormalizedVectorFacingTarget(
                    PlayerTarget.Center + new Vector2(0, -64),
                    Center))
                + MathHelper.ToRadians(180),
                1.56f,
                4.72f);

            // The lerp result minus the current angle gives the step, which is then capped in both
            // directions.
            core_RotationRad += MathHelper.Clamp(
                    MathHelper.Lerp(
                        core_RotationRad, taretRad, MIRIZODifficultyEngine.GetValue(_coreTrackingLerp) * MIRIZOTimeEngine.TimeSpeed) 
                        - core_RotationRad,
                    -MathHelper.ToRadians(1),
                    MathHelper.ToRadians(1));
        }

        /// <summary>
        /// Works like trackWryn_Core for the left pod, but aims 32 px above the player from the pod
        /// centre, takes the lerp from the caller and caps the step at 1.5 degrees.
        /// </summary>
        void trackWryn_LeftPod(float trackLerp)
        {
            float taretRad = MathHelper.Clamp(
                MIRIZOUtility.Vector2ToRadians(
                MIRIZOUtility.NormalizedVectorFacingTarget(
                    PlayerTarget.Center + new Vector2(0, -32),
                    hb_PodL.Center))
                + MathHelper.ToRadians(180),
                1.56f,
                4.72f);

            podL_RotationRad +=
                     MathHelper.Clamp(
                     MathHelper.Lerp(podL_RotationRad, taretRad, trackLerp * MIRIZOTimeEngine.TimeSpeed)
                         - podL_RotationRad,
                     -MathHelper.ToRadians(1.5f),
                     MathHelper.ToRadians(1.5f));
        }

        /// <summary>
        /// Mirror of trackWryn_LeftPod for the right pod.
        /// </summary>
        void trackWryn_RightPod(float trackLerp)
        {
            float taretRad = MathHelper.Clamp(
                MIRIZOUtility.Vector2ToRadians(
                MIRIZOUtility.NormalizedVectorFacingTarget(
                    PlayerTarget.Center + new Vector2(0, -32),
                    hb_PodR.Center))
                + MathHelper.ToRadians(180),
                1.56f,
                4.72f);

            podR_RotationRad +=
                     MathHelper.Clamp(
                     MathHelper.Lerp(podR_RotationRad, taretRad, trackLerp * MIRIZOTimeEngine.TimeSpeed)
                         - podR_RotationRad,
                     -MathHelper.ToRadians(1.5f),
                     MathHelper.ToRadians(1.5f));
        }

        /// <summary>
        /// Plays the hit sound on each damage event before the base handles it.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Warship Core Get Hit", Center, 1, -99, false);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        #endregion

        #region Death

        /// <summary>
        /// Spawns the outro with the final pod and wall poses, silences the loops and clears
        /// bullets. It fires death bullets only when the player made the kill, then removes the
        /// lasers, mines, walls and ceiling before base.die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            // Kill lasers and mines
            B_WarshipCore_PI_Outro newEnt = MIRIZOEntityEngine.MakeGenericEntity
                <B_WarshipCore_PI_Outro>(Center, Vector2.Zero);
            newEnt.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            // The wall positions are passed at each wall's DrawX, 224 px above the core.
            newEnt.SetAnimations(podL_RotationRad, podFlapRotationRadL, 
                podR_RotationRad, podFlapRotationRadR,
                new Vector2(wallL.DrawX, Center.Y - 7*32),
                new Vector2(wallR.DrawX, Center.Y - 7*32));

            loopingCue_handLoop.Volume = 0;
            loopingCue_shootLoop.Volume = 0;

            DismissEnemyBullets();
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst);
            }

            laserL.KillMe();
            laserR.KillMe();

            // Kills every active mine of this type, not only those from the current attack.
            foreach (B_WarshipCore_Mine mine in MIRIZOEntityEngine.FindAllActive
                <B_WarshipCore_Mine>())
            {
                mine.KillMe();
            }

            
            wallL.KillMe();
            wallR.KillMe();
            ceiling.KillMe();

            base.die(killedByPlayer);
        }
        #endregion

        #region Animations
        /// <summary>
        /// Flap pivots: the offset (±28, -9) times 4, rotated with the pod and added to the pod
        /// centre.
        /// </summary>
        Vector2 PodL_FlapL_Position 
        {
            get 
            {
                return hb_PodL.Center + Vector2.Transform(new Vector2(-28, -9) * 4,
                    Matrix.CreateRotationZ(podL_RotationRad));
            } 
        }
        Vector2 PodL_FlapR_Position
        {
            get
            {
                return hb_PodL.Center + Vector2.Transform( new Vector2(28, -9) * 4,
                    Matrix.CreateRotationZ(podL_RotationRad));
            }
        }
        Vector2 PodR_FlapL_Position
        {
            get
            {
                return hb_PodR.Center + Vector2.Transform(new Vector2(-28, -9) * 4, 
                    Matrix.CreateRotationZ(podR_RotationRad));
            }
        }
        Vector2 PodR_FlapR_Position
        {
            get
            {
                return hb_PodR.Center + Vector2.Transform(new Vector2(28, -9) * 4,
                    Matrix.CreateRotationZ(podR_RotationRad));
            }
        }

        /// <summary>
        /// 35 times the clamped amount, so 21 to 35 source pixels.
        /// </summary>
        int eyelidDrawOffset
        {
            get { return (int)(35 * eyelidClosedAmount); }
        }
        /// <summary>
        /// The eyelid corners sit 128 px from the core on each axis; the zero rotation leaves the
        /// offsets unchanged.
        /// </summary>
        Vector2 eyelidTL_Position
        {
            get
            {
                return Center + Vector2.Transform(
                    new Vector2(-32, -32) * 4, Matrix.CreateRotationZ(0));
            }
        }
        Vector2 eyelidTR_Position
        {
            get
            {
                return Center + Vector2.Transform(
                    new Vector2(32, -32) * 4, Matrix.CreateRotationZ(0));
            }
        }
        Vector2 eyelidBL_Position
        {
            get
            {
                return Center + Vector2.Transform(
                    new Vector2(-32, 32) * 4, Matrix.CreateRotationZ(0));
            }
        }
        Vector2 eyelidBR_Position
        {
            get
            {
                return Center + Vector2.Transform(
                    new Vector2(32, 32) * 4, Matrix.CreateRotationZ(0));
            }
        }

        /// <summary>
        /// Clamped to -40..128; the getter returns the clamped value.
        /// </summary>
        public float MineL_OffsetY
        {
            get { return mineL_OffsetY; }
            set { mineL_OffsetY = MathHelper.Clamp(
                value, - 10 * 4, 32 * 4); }
        }
        /// <summary>
        /// The mine sits along the pod's forward vector at the offset distance, so a positive
        /// offset pushes it out of the pod's face.
        /// </summary>
        Vector2 MineL_Position
        {
            get
            {
                return hb_PodL.Center + podL_ForwardVector * MineL_OffsetY;
            }
        }
        public float MineR_OffsetY
        {
            get { return mineR_OffsetY; }
            set
            {
                mineR_OffsetY = MathHelper.Clamp(
                    value, -10 * 4, 32 * 4);
            }
        }
        Vector2 MineR_Position
        {
            get
            {
                return hb_PodR.Center + podR_ForwardVector * MineR_OffsetY;
            }
        }

        /// <summary>
        /// Yellow selects the neighbouring frame in the sheet; every other type uses the base
        /// frame.
        /// </summary>
        int GetReflectTextureOffset(ReflectType reflectType)
        {
            if (reflectType == ReflectType.Yellow)
            {
                return 1;
            }
            else return 0;
        }
        #endregion

        #region Reflectable SFX and VFX
        /// <summary>
        /// Raw alphas, lerped as floats and clamped to 0..255 when read back as bytes.
        /// </summary>
        float podL_reflectAlpha;
        float podR_reflectAlpha;
        float core_reflectAlpha;
        
        // Reflectability variables
        ReflectType podL_reflectType = ReflectType.Unreflectable;
        ReflectType podR_reflectType = ReflectType.Unreflectable;
        ReflectType core_reflectType = ReflectType.Unreflectable;
        
        /// <summary>
        /// The setter takes a byte, so any assigned value is already in range.
        /// </summary>
        public byte PodL_ReflectAlpha
        {
            get { return (byte)MathHelper.Clamp(podL_reflectAlpha, 0, 255); }
            set { podL_reflectAlpha = value; }
        }
        /// <summary>
        /// A white tint carrying the glow's alpha.
        /// </summary>
        public Color PodL_ReflectColour
        {
            get
            {
                return new Color(255, 255, 255, (int)PodL_ReflectAlpha);
            }
        }
        public byte PodR_ReflectAlpha
        {
            get { return (byte)MathHelper.Clamp(podR_reflectAlpha, 0, 255); }
            set { podR_reflectAlpha = value; }
        }
        public Color PodR_ReflectColour
        {
            get
            {
                return new Color(255, 255, 255, (int)PodR_ReflectAlpha);
            }
        }
        public byte Core_ReflectAlpha
        {
            get { return (byte)MathHelper.Clamp(core_reflectAlpha, 0, 255); }
            set { core_reflectAlpha = value; }
        }
        public Color Core_ReflectColour
        {
            get
            {
                return new Color(255, 255, 255, (int)Core_ReflectAlpha);
            }
        }


        /// <summary>
        /// Fades each glow out by 40 percent of the gap per frame when unreflectable, and in by 10
        /// percent otherwise (7.5 for the core), so glows vanish faster than they appear.
        /// </summary>
        void updateReflectableElements()
        {
            if (podL_reflectType == ReflectType.Unreflectable)
            {
                podL_reflectAlpha = MathHelper.Lerp(podL_reflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                podL_reflectAlpha = MathHelper.Lerp(podL_reflectAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }
            //------
            if (podR_reflectType == ReflectType.Unreflectable)
            {
                podR_reflectAlpha = MathHelper.Lerp(podR_reflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                podR_reflectAlpha = MathHelper.Lerp(podR_reflectAlpha, 255, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            }
            //------
            if (core_reflectType == ReflectType.Unreflectable)
            {
                core_reflectAlpha = MathHelper.Lerp(core_reflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                core_reflectAlpha = MathHelper.Lerp(core_reflectAlpha, 255, 0.075f * MIRIZOTimeEngine.TimeSpeed);
            }
        }
        #endregion
        #region Draw
        /// <summary>
        /// Draws the walls, body, core eye and glow, the eyelids, and the pods with their mines,
        /// flaps and glows. It then draws the lasers and the top piece, all at scale 4 from the one
        /// sheet.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            
            // Draw the spiked wall before stuff so it will draw below
            wallL.ManualDraw(spriteBatch);
            wallR.ManualDraw(spriteBatch);

            //Body
            spriteBatch.Draw(spriteSheet, Center,
                new Rectangle(0, 0, 588, 192),
                Color.White, 0, new Vector2(293, 129), 4, 0, 0);
            // The core parts shake and flinch; the body sprite above does not.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector,
                new Rectangle(478, 316, 52, 52),
                Color.White, 0,
                new Vector2(52 * 0.5f, 52 * 0.5f), 4, 0, 0);
            // Glow layer: the frame is chosen by reflect type and the alpha comes from
            // Core_ReflectColour.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector,
                new Rectangle(530 + GetReflectTextureOffset(core_reflectType) * 52, 316, 52, 52),
                Core_ReflectColour, 0,
                new Vector2(52 * 0.5f, 52 * 0.5f), 4, 0, 0);
            // One source square, sized by eyelidDrawOffset and ending at (513, 403), is drawn at
            // four corners with rotations in 90 degree steps; at 0.6 it is the 21 by 21 rectangle
            // starting at (492, 382).
            spriteBatch.Draw(spriteSheet, eyelidTL_Position + ShakeVector + FlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(0), new Vector2(1, 1), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, eyelidTR_Position + ShakeVector + FlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(90), new Vector2(1, 1), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, eyelidBR_Position + ShakeVector + FlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(180), new Vector2(1, 1), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, eyelidBL_Position + ShakeVector + FlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(270), new Vector2(1, 1), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector,
                new Rectangle(0, 192, 124, 124),
                Color.White, 0,
                new Vector2(124 / 2, 124 / 2), 4, 0, 0);

            //Pod L
            spriteBatch.Draw(spriteSheet, hb_PodL.Center,
                new Rectangle(372, 192, 80, 80),
                Color.White, podL_RotationRad,
                new Vector2(40, 40), 4, 0, 0);
            // The mine is drawn after the pod body and before the pod's next layer and flaps, so
            // those overlap it.
            spriteBatch.Draw(spriteSheet, MineL_Position,
                new Rectangle(460, 272, 44, 44),
                Color.White, podL_RotationRad,
                new Vector2(22, 22), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, hb_PodL.Center,
                new Rectangle(390, 404, 80, 42),
                Color.White, podL_RotationRad,
                new Vector2(40, 10), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, hb_PodL.Center,
                new Rectangle(452 + GetReflectTextureOffset(podL_reflectType) * 80, 192, 80, 80),
                PodL_ReflectColour, podL_RotationRad,
                new Vector2(40, 40), 4, 0, 0);
            // The left flap subtracts the flap angle and the right flap adds it, so the two swing
            // apart symmetrically.
            spriteBatch.Draw(spriteSheet, PodL_FlapL_Position,
                new Rectangle(372, 272, 44, 44),
                Color.White, podL_RotationRad - podFlapRotationRadL,
                new Vector2(11, 33), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, PodL_FlapR_Position,
                new Rectangle(416, 272, 44, 44),
                Color.White, podL_RotationRad + podFlapRotationRadL,
                new Vector2(33, 33), 4, 0, 0);
            //Pod L Reflect
            //------
            spriteBatch.Draw(spriteSheet, PodL_FlapL_Position,
                new Rectangle(390, 316 + GetReflectTextureOffset(podL_reflectType) * 44, 44, 44),
                PodL_ReflectColour, podL_RotationRad - podFlapRotationRadL,
                new Vector2(11, 33), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, PodL_FlapR_Position,
                new Rectangle(434, 316 + GetReflectTextureOffset(podL_reflectType) * 44, 44, 44),
                PodL_ReflectColour, podL_RotationRad + podFlapRotationRadL,
                new Vector2(33, 33), 4, 0, 0);

            //Pod R
            spriteBatch.Draw(spriteSheet, hb_PodR.Center,
                new Rectangle(372, 192, 80, 80),
                Color.White, podR_RotationRad,
                new Vector2(40, 40), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, MineR_Position,
                new Rectangle(460, 272, 44, 44),
                Color.White, podR_RotationRad,
                new Vector2(22, 22), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, hb_PodR.Center,
                new Rectangle(390, 404, 80, 42),
                Color.White, podR_RotationRad,
                new Vector2(40, 10), 4, 0, 0);

            //Pod R Reflect
            spriteBatch.Draw(spriteSheet, hb_PodR.Center,
                new Rectangle(452 + GetReflectTextureOffset(podR_reflectType) * 80, 192, 80, 80),
                PodR_ReflectColour, podR_RotationRad,
                new Vector2(40, 40), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, PodR_FlapL_Position,
                new Rectangle(372, 272, 44, 44),
                Color.White, podR_RotationRad - podFlapRotationRadR,
                new Vector2(11, 33), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, PodR_FlapR_Position,
                new Rectangle(416, 272, 44, 44),
                Color.White, podR_RotationRad + podFlapRotationRadR,
                new Vector2(33, 33), 4, 0, 0);
            //------
            spriteBatch.Draw(spriteSheet, PodR_FlapL_Position,
                new Rectangle(390, 316 + GetReflectTextureOffset(podR_reflectType) * 44, 44, 44),
                PodR_ReflectColour, podR_RotationRad - podFlapRotationRadR,
                new Vector2(11, 33), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, PodR_FlapR_Position,
                new Rectangle(434, 316 + GetReflectTextureOffset(podR_reflectType) * 44, 44, 44),
                PodR_ReflectColour, podR_RotationRad + podFlapRotationRadR,
                new Vector2(33, 33), 4, 0, 0);

            laserL.Draw(spriteBatch);
            laserR.Draw(spriteBatch);

            // Top piece, 632 px above the core, drawn after the lasers so it overlaps them.
            spriteBatch.Draw(spriteSheet, Center + new Vector2(0, -79 * 8),
                new Rectangle(0, 446, 610, 98),
                Color.White, 0, new Vector2(305, 49), 4, 0, 0);

            // The base draw runs after all boss parts.
            base.Draw(spriteBatch);

            //Optionally debug hb
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // The pod hitboxes are drawn only while the hitbox debug flag is set.
                hb_PodL.Draw(spriteBatch);
                hb_PodR.Draw(spriteBatch);
            }
        }
        #endregion

    }
}
