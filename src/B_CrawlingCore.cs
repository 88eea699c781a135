/*
 * Runs a boss that crawls across a horizontal arena on two feet, firing six lasers and crushing
 * block entities, as a per-frame state machine over Idle, Run, Aimed, Boost, Blast and Reflected.
 * Update first drives the looping sounds from laser and movement state, then advances the current
 * state's attackPhase and attackTimer. It then lets the base class move the Core and finally
 * re-aligns the body entity, the lasers and nine hitboxes to positions derived from the centre,
 * two foot offsets and a body rotation. Initialize must run before Update, Activate, Deactivate or
 * SetAnimations, because it creates the hitboxes, lasers, body and sound cues those members use.
 * Tuning comes from four-entry arrays read through MIRIZODifficultyEngine.GetValue, and most
 * timers compare elapsed milliseconds against those values.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_CrawlingCore : Boss
    {
        /// <summary>
        /// Sprite sheet for every part this class draws; the body entity loads the same asset into
        /// its own field.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// Run, Aimed and Boost (values 1 to 3) are the states GetRandomBossState picks after Idle;
        /// Blast is reached only from Run's cooldown, and Reflected only from WasReflected_Perfect
        /// during a Boost rush.
        /// </summary>
        private enum CrawlingState { Idle, Run, Aimed, Boost, Blast, Reflected }
        private CrawlingState bossState;
        /// <summary>
        /// Every state handler starts reading attackPhase and attackTimer from zero, so assigning a
        /// different state restarts its sequence. Assigning the current state again leaves both
        /// untouched, which is why Initialize zeroes them explicitly after setting Idle.
        /// </summary>
        private CrawlingState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value) // Prepare for a new state
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        /// <summary>
        /// Milliseconds spent in the current attackPhase; each phase advance in Update sets it back
        /// to zero alongside the increment.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current state's sequence; its meaning differs per state and it only
        /// grows until the state changes.
        /// </summary>
        private int attackPhase;

        /// <summary>
        /// Separate invincible entity that draws the torso; Update teleports it to BodyPosition
        /// every frame, and it clears its own alive flag once this boss is no longer alive.
        /// </summary>
        private B_CrawlingCoreBody crawlingCoreBody;
        /// <summary>
        /// Head hitbox; its ReflectType changes during Aimed and Boost, and the body entity reads
        /// its reflect tint through HeadHitbox.
        /// </summary>
        private EnemyHitbox hb_head;
        private EnemyHitbox hb_topFootT;
        private EnemyHitbox hb_topFootB;
        private EnemyHitbox hb_bottomFootT;
        private EnemyHitbox hb_bottomFootB;
        /// <summary>
        /// These four reflect hitboxes, together with hb_head, are the ones setReflectType changes;
        /// the four plain foot hitboxes above keep the type they were created with.
        /// </summary>
        private EnemyHitbox hb_topFootReflectT;
        private EnemyHitbox hb_topFootReflectB;
        private EnemyHitbox hb_bottomFootReflectT;
        private EnemyHitbox hb_bottomFootReflectB;

        // Sound Cues
        private MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;
        /// <summary>
        /// Cues are created in Initialize and given a volume and position every frame in Update;
        /// die silences them by zeroing each volume.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_moveLoop;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laserA;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laserB;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laserC;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laserWarmupA;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laserWarmupB;

        /// <summary>
        /// Lasers still to fire in Idle phase 1, loaded from _idleLaserCount when the Core reaches
        /// its idle spot.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Milliseconds since the last Idle laser; it is set to 9999 on arrival so the first laser
        /// fires on the very next frame.
        /// </summary>
        private float shotTimer;
        /// <summary>
        /// Center.X from the previous frame, compared in Update to decide whether the movement loop
        /// plays.
        /// </summary>
        private float previousCenterX;

        /// <summary>
        /// Public so other classes can read them; like every tuning array in this class each holds
        /// four entries for MIRIZODifficultyEngine.GetValue.
        /// </summary>
        public static int[] _blockHealthNormal = { 23, 23, 23, 23 };
        public static int[] _blockHealthTough = { 150, 150, 160, 200 };
        public static int[] _maxToughBlocksPerColumn = { 2, 2, 2, 3 };
        public static int[] _toughColumnFreqNormal = { 3, 3, 3, 3 };
        public static int[] _toughColumnFreqDense = { 1, 1, 1, 1 };

        /// <summary>
        /// _damagePerBlock is the health the Core loses for each block it crushes; the two laser
        /// arrays set how often, in milliseconds, a firing laser hurts blocks at its end point and
        /// by how much.
        /// </summary>
        private int[] _damagePerBlock = { 2, 2, 3, 3 };
        private int[] _lasersHurtBlocksEvery = { 70, 60, 50, 50 };
        private int[] _lasersHurtBlocksAmount = { 5, 5, 5, 5 };

        /// <summary>
        /// _health is multiplied by BossHealthModifier and truncated to give maxHealth; for example
        /// 4000 with a modifier of 1.5 gives 6000.
        /// </summary>
        private int[] _health = { 3500, 3750, 4000, 4250 };
        private int[] _damage = { 10, 10, 10, 10 };

        // Idle Values
        public static int[] _idleAutoScrollSpeed = { 3, 3, 4, 4 };
        /// <summary>
        /// The field initializer reads the idle speed once at construction; Initialize assigns it
        /// again through the clamped AutoScrollSpeed property.
        /// </summary>
        private float autoScrollSpeed = MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed);
        /// <summary>
        /// Passed to GetRandomBool to decide whether an idle laser is chosen by the player's height
        /// rather than at random.
        /// </summary>
        private int[] _idleChanceOfTargetingPlayer = { 40, 50, 60, 80 };
        private int[] _idleNoRepeatsWithin = { 2, 2, 1, 1 }; // 1 - lasers can repeat on the same index; 2 - lasers cannot be the same index twice in a row; 3 - lasers cannot be the same index three times in a row
        /// <summary>
        /// Warmup, duration and cooldown are handed to each idle laser's Fire call;
        /// _idleTimeBetweenLasers spaces the shots and _idleCooldown is the wait after every laser
        /// has returned to Idle.
        /// </summary>
        private int[] _idleLaserWarmup = { 1500, 1400, 1200, 1100 };
        private int[] _idleLaserDuration = { 700, 800, 900, 1000 };
        private int[] _idleLaserCooldown = { 250, 250, 250, 250 };
        private int[] _idleTimeBetweenLasers = { 1800, 1700, 1600, 1500 };
        private int[] _idleLaserCount = { 3, 3, 4, 4 };
        private int[] _idleCooldown = { 800, 500, 300, 150 };

        // Run Values
        private int[] _runAutoScrollSpeed = { 10, 12, 14, 16 };
        /// <summary>
        /// Run timings: warmup before speeding up, time spent at the higher scroll speed, slowdown
        /// time, then the chance that a Blast follows.
        /// </summary>
        private int[] _runWarmup = { 750, 700, 500, 300 };
        private int[] _runDuration = { 4000, 4250, 4500, 5000 };
        private int[] _runCooldown = { 800, 700, 500, 250 };
        private int[] _runChanceOfBlast = { 0, 0, 75, 100 };

        // Run-Blast Values
        private int[] _blastWarmup = { 800, 700, 500, 250 };
        /// <summary>
        /// _blastWarmup is the charge before all six lasers fire together; the state then waits the
        /// three laser timings plus _blastCooldown before returning to Idle.
        /// </summary>
        private int[] _blastLaserWarmup = { 2000, 2000, 2000, 2000 };
        private int[] _blastLaserDuration = { 500, 600, 700, 800 };
        private int[] _blastLaserCooldown = { 250, 250, 250, 250 };
        private int[] _blastCooldown = { 800, 700, 500, 250 };

        // Aimed Values
        private int[] _aimedAutoScrollSpeed = { 1, 1, 2, 2 };
        /// <summary>
        /// _aimedTrackingLerp is the per-frame fraction the head turns toward the target during
        /// _aimedTrackingTime; _aimedAutoScrollSpeed is both the threshold that ends braking and
        /// the speed kept while aiming.
        /// </summary>
        private float[] _aimedTrackingLerp = { 0.02f, 0.02f, 0.03f, 0.04f };
        private int[] _aimedTrackingTime = { 1000, 900, 800, 750 };
        private int[] _aimedLaserWarmup = { 1500, 1400, 1300, 1250 };
        private int[] _aimedLaserDuration = { 1000, 1100, 1200, 1400 };
        private int[] _aimedLaserCooldown = { 250, 250, 250, 250 };
        private int[] _aimedCooldown = { 800, 700, 400, 200 };

        // Boost Values
        private int[] _boostWarmup = { 800, 600, 400, 250 };
        /// <summary>
        /// _boostRushIntroArenaPercent places the rush target as a percent across the room, clamped
        /// to 50 to 150; _boostRushSpeed caps the per-frame step of the rush and scales the
        /// Reflected flight.
        /// </summary>
        private int[] _boostWaitOffscreen = { 500, 300, 250, 250 };
        private int[] _boostRushSpeed = { 40, 44, 48, 52 };
        private int[] _boostRushIntroArenaPercent = { 70, 70, 80, 125 };
        private int[] _boostPauseBeforeRetreat = { 500, 400, 250, 150 };
        private int[] _boostCooldown = { 500, 400, 300, 200 };

        // Boost-Reflected Values
        private int[] _boostReflectedOffscreenTime = { 500, 500, 400, 400 };

        /// <summary>
        /// Last two states picked by GetRandomBossState, newest first; both start as Idle, the
        /// enum's zero value. States entered by direct assignment are not recorded here.
        /// </summary>
        private CrawlingState[] pastBossStates = new CrawlingState[2];

        /// <summary>
        /// Sets size, damage and difficulty-scaled maxHealth and turns off tile and entity
        /// collisions; Initialize recomputes maxHealth and damage, so the difficulty at
        /// initialization is what finally applies.
        /// </summary>
        public B_CrawlingCore()
        {
            Width = 64;
            Height = 64;

            weight = 0;
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = 1500;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");

            base.loadContent();
        }

        /// <summary>
        /// Passes deactivation to all nine hitboxes and the body before the base, so the parts stop
        /// with the boss; the parts must already exist from Initialize.
        /// </summary>
        public override void Deactivate()
        {
            hb_head.Deactivate();
            hb_topFootT.Deactivate();
            hb_topFootB.Deactivate();
            hb_bottomFootT.Deactivate();
            hb_bottomFootB.Deactivate();
            hb_topFootReflectT.Deactivate();
            hb_topFootReflectB.Deactivate();
            hb_bottomFootReflectT.Deactivate();
            hb_bottomFootReflectB.Deactivate();
            crawlingCoreBody.Deactivate();

            base.Deactivate();
        }

        /// <summary>
        /// Mirror of Deactivate: reactivates the nine hitboxes and the body before the base, again
        /// relying on Initialize having created them.
        /// </summary>
        public override void Activate()
        {
            hb_head.Activate();
            hb_topFootT.Activate();
            hb_topFootB.Activate();
            hb_bottomFootT.Activate();
            hb_bottomFootB.Activate();
            hb_topFootReflectT.Activate();
            hb_topFootReflectB.Activate();
            hb_bottomFootReflectT.Activate();
            hb_bottomFootReflectB.Activate();
            crawlingCoreBody.Activate();

            base.Activate();
        }

        /// <summary>
        /// The setter clamps between zero and the Run speed for the current difficulty, so no state
        /// can scroll backwards or faster than a run; with a run speed of 10, assigning 12 stores
        /// 10.
        /// </summary>
        public float AutoScrollSpeed
        {
            get { return autoScrollSpeed; }
            set { autoScrollSpeed = MathHelper.Clamp(value, 0, MIRIZODifficultyEngine.GetValue(_runAutoScrollSpeed)); }
        }
        /// <summary>
        /// Largest per-frame change for most speed approaches; Run cooldown, Aimed braking and
        /// Blast use twice this. In Idle each frame adds clamp(0.1 × (target − speed), ±0.05) ×
        /// TimeSpeed, so rising from 0 to 3 climbs 0.05 per frame until within 0.5 of the target,
        /// then closes 10% of the gap per frame.
        /// </summary>
        float AUTO_SCROLL_ACCEL { get { return 0.05f; } }

        /// <summary>
        /// Returns the repeated state when the last two picks match, otherwise Idle; with
        /// allowRepeats this is the one value the draw rejects, so a state may come up twice
        /// running but not three times.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                    return (int)pastBossStates[0];
                return (int)CrawlingState.Idle;
            }
        }
        private CrawlingState LastBossState { get { return pastBossStates[0]; } }
        /// <summary>
        /// Draws uniformly from minState to maxState inclusive, hence the +1 on Next's exclusive
        /// upper bound. Without repeats the draw starts equal to the previous pick, so at least one
        /// draw happens, and it retries up to 32 times while it still matches; Update's 1 to 3
        /// range therefore returns Run, Aimed or Boost, different from last time unless all 32
        /// draws repeat.
        /// </summary>
        private CrawlingState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            // Don't need to choose CrawlingState.Reflected!
            CrawlingState newState = LastBossState;
            if (allowRepeats)
            {
                newState = (CrawlingState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)newState == StaleBossState)
                    newState = (CrawlingState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
            {
                int tempSafetyNet = 32;
                while (newState == LastBossState && tempSafetyNet > 0)
                {
                    newState = (CrawlingState)Game1.RandomNumber.Next(minState, maxState + 1);
                    tempSafetyNet--;
                }
            }
            // Shift the history: the previous newest becomes the older entry and the new pick
            // becomes the newest.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = newState;
            return newState;
        }

        /// <summary>
        /// Idle resting X, 5% of the way across the room; a room from 0 to 4000 gives 200.
        /// </summary>
        float IDLE_TARGET_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f); } }

        /// <summary>
        /// Has to follow the base call, because IDLE_TARGET_X, BossRoom_CenterY and the foot Y
        /// limits used by resetFeet all come from the stored room. Leaves the Core at its idle spot
        /// with both feet planted.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            center.X = IDLE_TARGET_X;
            center.Y = BossRoom_CenterY;
            resetFeet();
        }

        /// <summary>
        /// Exposed so the body entity can tint itself with the head's reflect state.
        /// </summary>
        public EnemyHitbox HeadHitbox { get { return hb_head; } }

        /// <summary>
        /// Called after movement in Update and from SetAnimations, so every hitbox follows this
        /// frame's final foot, head and shake positions.
        /// </summary>
        void positionHitboxes()
        {
            hb_head.Teleport(headPosition);
            hb_topFootT.Teleport(hb_topFootT_Position);
            hb_topFootB.Teleport(hb_topFootB_Position);
            hb_bottomFootT.Teleport(hb_bottomFootT_Position);
            hb_bottomFootB.Teleport(hb_bottomFootB_Position);
            hb_topFootReflectT.Teleport(hb_topFootReflectT_Position);
            hb_topFootReflectB.Teleport(hb_topFootReflectB_Position);
            hb_bottomFootReflectT.Teleport(hb_bottomFootReflectT_Position);
            hb_bottomFootReflectB.Teleport(hb_bottomFootReflectB_Position);
        }

        /// <summary>
        /// Applies one reflect type to the head and the four reflect hitboxes only; the four plain
        /// foot hitboxes are never touched here.
        /// </summary>
        void setReflectType(ReflectType reflectType)
        {
            hb_head.ReflectType = reflectType;
            hb_topFootReflectT.ReflectType = reflectType;
            hb_topFootReflectB.ReflectType = reflectType;
            hb_bottomFootReflectT.ReflectType = reflectType;
            hb_bottomFootReflectB.ReflectType = reflectType;
        }

        /// <summary>
        /// Builds all per-fight parts: sound cues, the body entity, six lasers with their per-laser
        /// state lists, the laser history and nine hitboxes. The lists are cleared first so a
        /// repeated Initialize does not grow them past LASER_COUNT, which updateLasers requires
        /// exactly.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Jet Booster Loop");
            loopingCue_moveLoop = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Move Loop");
            loopingCue_laserA = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Laser Loop A");
            loopingCue_laserB = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Laser Loop B");
            loopingCue_laserC = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Laser Loop C");
            loopingCue_laserWarmupA = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Lazer Load Loop");
            loopingCue_laserWarmupB = MIRIZOAudioEngine.CreateLoopingCue("Valentine Lazer Charge Loop-1");

            // Recomputed as in the constructor so the current difficulty and health modifier apply
            // to this fight.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            AutoScrollSpeed = MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed);
            // At 90 degrees the head's base facing (0,−1) rotates to (1,0), the neutral direction
            // that Idle and Aimed steer back to.
            bodyRotationRad = MathHelper.ToRadians(90);

            // Parented straight away; the body's Update clears its alive flag whenever the parent
            // is null or dead.
            crawlingCoreBody = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCoreBody>(BodyPosition, Vector2.Zero);
            crawlingCoreBody.SetParent(this);

            laserList.Clear();
            laserBlockAttackTimerList.Clear();
            laserReflectTextureOffsetList.Clear();
            laserReflectAlphaList.Clear();
            // Index order matters: updateLasers binds 0 and 1 to the top foot, 2 and 3 to the head
            // and 4 and 5 to the bottom foot, and the states fire lasers by those indices.
            for (int laser = 0; laser < LASER_COUNT; laser++)
            {
                laserList.Add(MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero, Vector2.Zero));
                laserReflectTextureOffsetList.Add(0);
                laserReflectAlphaList.Add(0);
                laserBlockAttackTimerList.Add(0);
            }

            // History length is the clamped _idleNoRepeatsWithin value, 1 to 3, read once here;
            // getNewLaserIndex keeps the list at this length by removing one entry for each one it
            // adds.
            laserHistoryList.Clear();
            for (int i = 0; i < REMEMBER_LASER_HISTORY; i++)
                laserHistoryList.Add(-1); // Randomized index limit is laser.Count-1, so "-1" is safe!
            // Seeds the history with laser indices 5 and 4 so the first idle pick steers away from
            // them; with a length of 1 only the 5 is stored.
            if (laserHistoryList.Count > 0)
                laserHistoryList[0] = 5;
            if (laserHistoryList.Count > 1)
                laserHistoryList[1] = 4;

            // Assigning Idle does not reset phase and timer when the state is already Idle, so
            // both are zeroed explicitly below.
            BossState = CrawlingState.Idle;
            attackPhase = 0;
            attackTimer = 0;

            shotCounter = 0;
            shotTimer = 0;

            // Flames are drawn scaled by BoosterScale, so starting at zero shows none.
            BoosterScale = 0;

            // Plants both feet at their extreme Y before the hitboxes are first positioned.
            resetFeet();

            // The foot hitboxes come in mirrored size pairs: top T matches bottom B and top B
            // matches bottom T.
            hb_head = MIRIZOEntityEngine.Make_EnemyHitbox(192, 192, this, false);
            hb_topFootT = MIRIZOEntityEngine.Make_EnemyHitbox(672, 128, this, true);
            hb_topFootB = MIRIZOEntityEngine.Make_EnemyHitbox(408, 136, this, true);
            hb_bottomFootT = MIRIZOEntityEngine.Make_EnemyHitbox(408, 136, this, true);
            hb_bottomFootB = MIRIZOEntityEngine.Make_EnemyHitbox(672, 128, this, true);
            hb_topFootReflectT = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, true);
            hb_topFootReflectB = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, true);
            hb_bottomFootReflectT = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, true);
            hb_bottomFootReflectB = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, true);
            // Starts unreflectable; Aimed and Boost open reflection only for part of their
            // sequence.
            setReflectType(ReflectType.Unreflectable);

            base.Initialize();
        }

        /// <summary>
        /// Per frame: sounds and ambient shake, then the current state's step, then base movement,
        /// then body, lasers and hitboxes are snapped to the new positions before blocks are tested
        /// against them, and finally the booster animation advances.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Every looping cue is positioned at the Core's centre.
            Vector2 soundOrigin = Center;

            // Boosters create ambient thruster sound
            loopingCue_thrusters.Volume = MathHelper.Clamp(BoosterScale / 3f, 0, 1);
            // Thruster volume follows BoosterScale and is full at 3 and above; a scale of 1.5
            // gives half volume.
            loopingCue_thrusters.Update(soundOrigin, Velocity.Length(), loopingCue_thrusters.Volume, 15);

            // Moving legs forward create a stomping sound
            loopingCue_moveLoop.Volume = (previousCenterX > Center.X + 4 * MIRIZOTimeEngine.TimeSpeed ? 1 : MathHelper.Lerp(loopingCue_moveLoop.Volume, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed));
            // The move loop's volume, set just above, jumps to 1 on any frame where Center.X fell
            // by more than 4 × TimeSpeed since the previous frame, and otherwise decays 10% toward
            // silence per frame, scaled by TimeSpeed.
            loopingCue_moveLoop.Update(soundOrigin, 0, loopingCue_moveLoop.Volume, 15);
            // Stored after the comparison so the next frame measures this frame's movement.
            previousCenterX = Center.X;

            // Count how many lasers are firing
            int lasersAreFiring = 0;
            // Counted once and reused for the three hum layers and the camera shake.
            foreach (var laser in laserList)
                if (laser.State == EnemyBullet_Laser.LaserState.Firing)
                    lasersAreFiring++;

            // Lasers create laser-hum sound
            if (lasersAreFiring >= 1) loopingCue_laserA.Volume = 1;
            else loopingCue_laserA.Volume = MathHelper.Lerp(loopingCue_laserA.Volume, 0, 0.1f);
            // Hum layers stack: A plays with one firing laser, B with two and C with three or
            // more; a layer that is not needed fades 10% per frame without TimeSpeed scaling.
            if (lasersAreFiring >= 2) loopingCue_laserB.Volume = 1;
            else loopingCue_laserB.Volume = MathHelper.Lerp(loopingCue_laserB.Volume, 0, 0.1f);
            if (lasersAreFiring >= 3) loopingCue_laserC.Volume = 1;
            else loopingCue_laserC.Volume = MathHelper.Lerp(loopingCue_laserC.Volume, 0, 0.1f);
            loopingCue_laserA.Update(soundOrigin, 0, loopingCue_laserA.Volume, 15);
            loopingCue_laserB.Update(soundOrigin, 0, loopingCue_laserB.Volume, 15);
            loopingCue_laserC.Update(soundOrigin, 0, loopingCue_laserC.Volume, 15);

            // Lasers on Head create an alternative warmup hum
            if ((BossState == CrawlingState.Aimed && laserList[2].State == EnemyBullet_Laser.LaserState.Warmup) ||
                (BossState == CrawlingState.Blast && laserList[2].State == EnemyBullet_Laser.LaserState.Warmup))
                loopingCue_laserWarmupA.Volume = 1;
            else loopingCue_laserWarmupA.Volume = 0;
            // Falls back to scanning every laser, so any laser in Warmup also switches warmup hum
            // A on.
            if (loopingCue_laserWarmupA.Volume < 1)
                foreach (var laser in laserList)
                    if (laser.State == EnemyBullet_Laser.LaserState.Warmup)
                    {
                        loopingCue_laserWarmupA.Volume = 1;
                        break;
                    }
            loopingCue_laserWarmupA.Update(soundOrigin, 0, loopingCue_laserWarmupA.Volume, 15);

            // Warmup hum B plays only while the head laser charges during Blast.
            if (BossState == CrawlingState.Blast && laserList[2].State == EnemyBullet_Laser.LaserState.Warmup)
                loopingCue_laserWarmupB.Volume = 1;
            else loopingCue_laserWarmupB.Volume = 0;
            loopingCue_laserWarmupB.Update(soundOrigin, 0, loopingCue_laserWarmupB.Volume, 15);

            // Any lasers gives the camera some shake
            if (lasersAreFiring > 0)
                Game1.Camera.Shake(30, 0.95f);

            // Each case advances only its own attackPhase; every exit from a state is an
            // assignment to BossState, which resets phase and timer.
            switch (BossState)
            {
                // Every Idle frame eases the speed toward the idle scroll speed, turns the body
                // 12.5% of the way back to facing right and shrinks the boosters by 0.2, before
                // the phase logic runs.
                case CrawlingState.Idle: // Idle
                    // Accelerate when moving towards the Auto-Scroll direction
                    AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed), 0.1f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL, AUTO_SCROLL_ACCEL) * MIRIZOTimeEngine.TimeSpeed;

                    // Rotate body towards a neutral position (90 degrees)
                    {
                        // The facing vector is (0,−1) rotated by the body angle, which is (1,0) at
                        // 90 degrees; it is interpolated as a vector and converted back to an
                        // angle.
                        Vector2 facing = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(BodyRotationRad));
                        Vector2 targetFacing = new Vector2(1, 0);
                        facing = Vector2.Lerp(facing, targetFacing, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(facing);
                    }

                    // Booster Scale lower
                    BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;

                    // Phase 0 drives toward IDLE_TARGET_X with a velocity of 10% of the remaining
                    // gap, capped at 30, while both feet slide toward their minimum X by up to 25
                    // per frame. Within 8 × TimeSpeed of the target the Core snaps there, stops,
                    // closes reflection and loads the laser salvo.
                    if (attackPhase == 0)
                    {
                        if (Math.Abs(Center.X - IDLE_TARGET_X) < 8 * MIRIZOTimeEngine.TimeSpeed)
                        { // When close to targetting position, begin attack
                            Velocity = Vector2.Zero;
                            center.X = IDLE_TARGET_X;
                            setReflectType(ReflectType.Unreflectable);
                            attackPhase++;
                            attackTimer = 0;
                            shotCounter = MIRIZODifficultyEngine.GetValue(_idleLaserCount);
                            shotTimer = 9999; // Bypass first shot warmup delay
                        }
                        else
                        {
                            // Slowly drive in the direction of the targetting position
                            velocity.X = MathHelper.Clamp(MathHelper.Lerp(Center.X, IDLE_TARGET_X, 0.1f) - Center.X, -30, 30);
                            // Reset feet position
                            topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f) - topFootOffset.X, -25, 25) * MIRIZOTimeEngine.TimeSpeed;
                            bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f) - bottomFootOffset.X, -25, 25) * MIRIZOTimeEngine.TimeSpeed;
                        }
                    }
                    else
                    {
                        // Once settled the walk cycle continues with velocity held at zero, so
                        // only the auto-scroll speed moves the planted feet.
                        animateFeet_Walking(elapsedTimeMilliseconds);
                        Velocity = Vector2.Zero;
                        if (attackPhase == 1) // Lasers will target random areas below the Core
                        {
                            // One laser per _idleTimeBetweenLasers; three lasers at 1800 ms fire
                            // at 0, 1800 and 3600 ms after arrival, the first immediately because
                            // shotTimer starts at 9999.
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenLasers))
                            {
                                // Yellow by default; against Player_Valentine a coin flip makes it
                                // Purple instead.
                                ReflectType reflectType = ReflectType.Yellow;
                                if (Game1.Player is Player_Valentine && MIRIZOUtility.GetRandomBool())
                                    reflectType = ReflectType.Purple;
                                // GetRandomBool with the targeting chance decides whether
                                // getNewLaserIndex prefers the lane at the player's height.
                                // updateLasers sets the laser's origin and direction later in this
                                // same frame.
                                laserList[getNewLaserIndex(MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_idleChanceOfTargetingPlayer)))]
                                    .Fire(Vector2.Zero, Vector2.Zero, reflectType,
                                        MIRIZODifficultyEngine.GetValue(_idleLaserWarmup),
                                        MIRIZODifficultyEngine.GetValue(_idleLaserDuration),
                                        MIRIZODifficultyEngine.GetValue(_idleLaserCooldown));
                                shotCounter--;
                                shotTimer = 0;
                            }
                            // Checked in the same frame as the last shot, so the phase ends as
                            // soon as the counter reaches zero instead of after another interval.
                            if (shotCounter <= 0)
                            {
                                attackTimer = 0;
                                attackPhase++;
                                shotCounter = 0;
                                shotTimer = 0;
                            }
                        }
                        else if (attackPhase == 2) // Wait for all lasers to become idle
                        {
                            // Phase 2 holds until all six lasers report Idle, which covers their
                            // warmup, firing and cooldown.
                            bool lasersCooledDown = true;
                            foreach (var laser in laserList)
                                if (laser.State != EnemyBullet_Laser.LaserState.Idle)
                                {
                                    lasersCooledDown = false;
                                    break;
                                }
                            if (lasersCooledDown)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else // Cooldown
                        {
                            // Phase 3: after _idleCooldown ms pick Run, Aimed or Boost, differing
                            // from the previous pick unless 32 draws in a row repeat it.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                            {
                                BossState = GetRandomBossState(1, 3, false);
                            }
                        }
                    }
                    break;
                // The feet walk throughout Run, so the stride follows the rising and falling
                // scroll speed.
                case CrawlingState.Run: // Run
                    animateFeet_Walking(elapsedTimeMilliseconds);
                    // Phase 0 lasts one frame: shake and yell, then warmup.
                    if (attackPhase == 0) // Yell
                    {
                        Game1.Camera.Shake(48, 0.975f);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Pre-Appear Yell", Center, 1, -99, true);
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1) // Warmup: Initial Hesitance + Mark BlockField Dense
                    {
                        // One block field is "dense", forcing the player to go through tight gaps.
                        if (MIRIZOEntityEngine.FindAllActive<B_CrawlingCore_BlockField>().Count > 0)
                            MIRIZOEntityEngine.FindAllActive<B_CrawlingCore_BlockField>()[0].MarkDense();
                        // The first active block field is marked dense on every warmup frame; if
                        // none is active nothing is marked and the warmup still runs to its end.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_runWarmup))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2) // Intro: Auto-Scroll + Move BlockField Dense
                    {
                        // Marking continues until 600 ms before the run phase ends; with a 4000 ms
                        // run it stops at 3400 ms.
                        if ((attackTimer < MIRIZODifficultyEngine.GetValue(_runDuration) - 600) && MIRIZOEntityEngine.FindAllActive<B_CrawlingCore_BlockField>().Count > 0)
                            MIRIZOEntityEngine.FindAllActive<B_CrawlingCore_BlockField>()[0].MarkDense();
                        // Run speed target, held to 14 at most against Player_Valentine; the
                        // setter also caps it at the difficulty's run speed.
                        int targetAutoScroll = MIRIZODifficultyEngine.GetValue(_runAutoScrollSpeed);
                        if (Game1.Player is Player_Valentine && targetAutoScroll > 14)
                            targetAutoScroll = 14;
                        AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, targetAutoScroll, 0.1f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL, AUTO_SCROLL_ACCEL) * MIRIZOTimeEngine.TimeSpeed;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_runDuration))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else // Cooldown: Return to base speed
                    {
                        // Slows toward the idle speed at up to 0.1 per frame, double the usual
                        // step.
                        AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed), 0.125f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL * 2, AUTO_SCROLL_ACCEL * 2) * MIRIZOTimeEngine.TimeSpeed;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_runCooldown))
                        {
                            // Run ends in Blast with the difficulty's chance, otherwise Idle;
                            // neither is recorded in pastBossStates.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_runChanceOfBlast)))
                                BossState = CrawlingState.Blast;
                            else
                                BossState = CrawlingState.Idle;
                        }
                    }
                    break;
                case CrawlingState.Aimed: // Aimed
                    animateFeet_Walking(elapsedTimeMilliseconds);
                    // Phase 0 brakes by 12.5% of the speed per frame, capped at 0.1; from 3 it
                    // drops 0.1 per frame down to 0.8, then 12.5% per frame, and moves on once
                    // below the aimed speed × TimeSpeed.
                    if (attackPhase == 0) // Focus on the Player
                    {
                        // Decelerate fast into Idle or On-Screen Movement
                        AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, 0, 0.125f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL * 2, AUTO_SCROLL_ACCEL * 2) * MIRIZOTimeEngine.TimeSpeed;

                        // When slow enough, enter next phase (tracking)
                        if (Math.Abs(AutoScrollSpeed) < MIRIZODifficultyEngine.GetValue(_aimedAutoScrollSpeed) * MIRIZOTimeEngine.TimeSpeed)
                        {
                            // The target is chosen once here and tracked for the rest of the
                            // state; both head lasers fire together with one shared reflect type,
                            // Purple unless a coin flip against Player_Valentine makes it Yellow.
                            GetNewPlayerTarget();
                            ReflectType reflectType = ReflectType.Purple;
                            if (Game1.Player is Player_Valentine && MIRIZOUtility.GetRandomBool())
                                reflectType = ReflectType.Yellow;
                            laserList[2].Fire(Vector2.Zero, Vector2.Zero, reflectType,
                                MIRIZODifficultyEngine.GetValue(_aimedLaserWarmup),
                                MIRIZODifficultyEngine.GetValue(_aimedLaserDuration),
                                MIRIZODifficultyEngine.GetValue(_aimedLaserCooldown));
                            laserList[3].Fire(Vector2.Zero, Vector2.Zero, reflectType,
                                MIRIZODifficultyEngine.GetValue(_aimedLaserWarmup),
                                MIRIZODifficultyEngine.GetValue(_aimedLaserDuration),
                                MIRIZODifficultyEngine.GetValue(_aimedLaserCooldown));
                            // Only the head opens to reflection here; the foot reflect hitboxes
                            // keep their type.
                            hb_head.ReflectType = ReflectType.Purple;
                            // After braking, the speed is set straight to the aimed value through
                            // the clamped setter.
                            AutoScrollSpeed = MIRIZODifficultyEngine.GetValue(_aimedAutoScrollSpeed);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1) // Track player
                    {
                        // Rotate body slowly towards a positional target
                        Vector2 facing = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(BodyRotationRad));
                        // Each frame the facing moves a fraction of the way toward the direction
                        // from the head to the target, so the aim lags a moving player; 0.02
                        // closes 2% of the vector difference per frame.
                        Vector2 targetFacing = MIRIZOUtility.NormalizedVectorFacingTarget(headPosition, PlayerTarget.Center);
                        facing = Vector2.Lerp(facing, targetFacing, MIRIZODifficultyEngine.GetValue(_aimedTrackingLerp) * MIRIZOTimeEngine.TimeSpeed);
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(facing);

                        // Tracking stops after _aimedTrackingTime, and the head lasers keep the
                        // last aim while they finish.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_aimedTrackingTime))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        // Extra shake while either head laser fires, on top of the general laser
                        // shake.
                        if (laserList[2].State == EnemyBullet_Laser.LaserState.Firing || laserList[3].State == EnemyBullet_Laser.LaserState.Firing)
                            Game1.Camera.Shake(20, 0.95f);
                    }
                    else if (attackPhase == 2) // Wait for lasers to finish shooting
                    {
                        // Phase 2 closes the head's reflection only when both head lasers are
                        // fully Idle.
                        if (laserList[2].State == EnemyBullet_Laser.LaserState.Idle && laserList[3].State == EnemyBullet_Laser.LaserState.Idle)
                        {
                            hb_head.ReflectType = ReflectType.Unreflectable;
                            attackPhase++;
                            attackTimer = 0;
                        }

                        if (laserList[2].State == EnemyBullet_Laser.LaserState.Firing || laserList[3].State == EnemyBullet_Laser.LaserState.Firing)
                            Game1.Camera.Shake(20, 0.95f);
                    }
                    else // Cooldown
                    {
                        // Cooldown eases back to idle speed and turns 10% per frame toward facing
                        // right; the state ends only when the cooldown has passed and the angle is
                        // within 2.5 degrees × TimeSpeed of 90, then snaps to exactly 90.
                        AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed), 0.1f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL, AUTO_SCROLL_ACCEL) * MIRIZOTimeEngine.TimeSpeed;

                        // Rotate body towards a neutral position (90 degrees)
                        Vector2 facing = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(BodyRotationRad));
                        Vector2 targetFacing = new Vector2(1, 0);
                        facing = Vector2.Lerp(facing, targetFacing, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(facing);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_aimedCooldown) &&
                                Math.Abs(bodyRotationRad - MathHelper.ToRadians(90)) < MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed)
                        {
                            bodyRotationRad = MathHelper.ToRadians(90);
                            BossState = CrawlingState.Idle;
                        }
                    }
                    break;
                case CrawlingState.Boost: // Boost
                    // Per-frame speed unit for the retreat: phases 5 and 6 limit movement to twice
                    // this, 40.
                    int HORZIZONTAL_RETREAT_SPEED = 20;
                    // Charge and Boost Backward
                    // Feet Movement
                    if (attackPhase <= 2) // Charge
                    {
                        // Through phase 2 the feet spread to their planted Y at FOOT_STOMP_SPEED
                        // per frame and are clamped; from phase 3 the neutral stance spreads them
                        // and then slides both to minimum X.
                        if (topFootOffset.Y > TOP_FOOT_OFFSET_MIN_Y || bottomFootOffset.Y < BOTTOM_FOOT_OFFSET_MAX_Y)
                        {
                            topFootOffset.Y -= FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                            bottomFootOffset.Y += FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                        }
                        restrictFootOffsets();
                    }
                    else
                        animateFeet_NeutralStance();
                    // Arm Movement + etc
                    if (attackPhase == 0) // Charge + Warn
                    {
                        // Determine Reflection
                        ReflectType reflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                        // Reflect type is DetermineReflectType with MatchingPlayer, swapped for
                        // OppositePlayer when the unreflectable-chance roll succeeds; it goes to
                        // the head and all four foot reflect hitboxes.
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            reflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        setReflectType(reflectType);

                        // A warning particle at the head and a sound mark the start; phase 0 lasts
                        // one frame.
                        makeParticle_ReflectWarning(headPosition, 3);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Charge Attack Warn", Center, 1, -99, true);
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1) // Charge + Warn
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // Shake ramps linearly from 0 to 8 over the warmup; halfway through a 600
                        // ms warmup it is 4.
                        ShakeIntensity = 8 * (attackTimer / MIRIZODifficultyEngine.GetValue(_boostWarmup));
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_boostWarmup))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2) // Boost Backwards
                    {
                        ShakeIntensity = 8;
                        // Accelerates left by 0.5 per frame until the top foot's X plus 512 is
                        // left of the camera's view, then stops.
                        velocity.X -= 0.5f * MIRIZOTimeEngine.TimeSpeed;
                        if (TopFootFinalPosition.X + 512 < Game1.Camera.ViewArea.Left)
                        {
                            Velocity = Vector2.Zero;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3) // Wait and Shake Harder (shake range off camera scales upward)
                    {
                        // Persist is called every frame of the off-screen wait, while camera shake
                        // grows from 0 to 40 over _boostWaitOffscreen.
                        MIRIZOStyleEngine.Persist();
                        attackTimer += elapsedTimeMilliseconds;
                        Game1.Camera.Shake(40 * (attackTimer / MIRIZODifficultyEngine.GetValue(_boostWaitOffscreen)), 0.95f);
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_boostWaitOffscreen))
                        {
                            MIRIZOAudioEngine.PlaySound("Crawling Core Jet Booster Ignite", Center, 1, -99, true);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4) // Boost Forwards
                    {
                        // Caps the rush's per-frame step; against Player_Valentine it is held to
                        // 40 at most.
                        int rushSpeed = MIRIZODifficultyEngine.GetValue(_boostRushSpeed);
                        if (Game1.Player is Player_Valentine && rushSpeed > 40)
                            rushSpeed = 40;
                        BoosterScale = 4.0f;
                        // The percent is clamped to 0.5 to 1.5 of the room width; in a room from 0
                        // to 4000, 80% targets 3200 and 125% targets 5000, beyond the right edge.
                        float targetX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, MathHelper.Clamp(MIRIZODifficultyEngine.GetValue(_boostRushIntroArenaPercent) * 0.01f, 0.5f, 1.5f));
                        // Each frame covers 12.5% of the remaining distance, capped at rushSpeed;
                        // 3000 units away with a cap of 40 moves 40, and the step only falls below
                        // 40 within 320 units.
                        float dX = MathHelper.Clamp(MathHelper.Lerp(Center.X, targetX, 0.125f) - Center.X, -rushSpeed, rushSpeed);
                        center.X += dX * MIRIZOTimeEngine.TimeSpeed;
                        // While the step exceeds 8 × TimeSpeed the Core shakes hard and stays
                        // reflectable; once slower, the reflect hitboxes close, so reflection is
                        // open only during the fast part of the rush.
                        if (Math.Abs(dX) > 8 * MIRIZOTimeEngine.TimeSpeed)
                            ShakeIntensity = 16;
                        else if (hb_head.ReflectType != ReflectType.Unreflectable)
                            setReflectType(ReflectType.Unreflectable);
                        // Only near-stationary frames, with a step under 2 × TimeSpeed, count
                        // toward the pause; the leftover step becomes the starting velocity for
                        // the retreat.
                        if (Math.Abs(dX) < 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_boostPauseBeforeRetreat))
                            {
                                velocity.X = dX;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        // Shake scales with the step relative to the cap, reaching 40 at full
                        // speed.
                        Game1.Camera.Shake(40 * (dX / rushSpeed), 0.96f);
                    }
                    else if (attackPhase == 5) // Boost Backwards
                    {
                        // Retreat: boosters shrink and velocity drops by 0.3 per frame; it ends
                        // once velocity passes −40 or Center.X minus one scaled velocity step is
                        // left of IDLE_TARGET_X.
                        BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                        velocity.X -= 0.3f * MIRIZOTimeEngine.TimeSpeed;
                        if (velocity.X < -HORZIZONTAL_RETREAT_SPEED * 2 || Center.X - (Velocity.X * MIRIZOTimeEngine.TimeSpeed) < IDLE_TARGET_X)
                        {
                            Velocity = Vector2.Zero;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6) // Auto-Scroll back to normal (slowly move to IDLE_TARGET_X)
                    {
                        // Glides to IDLE_TARGET_X at 20% of the gap per frame, capped at 40, and
                        // snaps when within 4 × TimeSpeed.
                        center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, IDLE_TARGET_X, 0.2f) - Center.X, -HORZIZONTAL_RETREAT_SPEED * 2, HORZIZONTAL_RETREAT_SPEED * 2) * MIRIZOTimeEngine.TimeSpeed;
                        if (Math.Abs(Center.X - IDLE_TARGET_X) < 4 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            center.X = IDLE_TARGET_X;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Final wait, then Idle, whose phase 0 finds the Core already at its idle
                        // spot and starts the lasers at once.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_boostCooldown))
                        {
                            BossState = CrawlingState.Idle;
                        }
                    }
                    break;
                // Blast keeps walking and eases to idle speed at double the usual step, which also
                // completes a Run's slowdown.
                case CrawlingState.Blast: // Blast
                    animateFeet_Walking(elapsedTimeMilliseconds);
                    AutoScrollSpeed += MathHelper.Clamp(MathHelper.Lerp(AutoScrollSpeed, MIRIZODifficultyEngine.GetValue(_idleAutoScrollSpeed), 0.125f) - AutoScrollSpeed, -AUTO_SCROLL_ACCEL * 2, AUTO_SCROLL_ACCEL * 2) * MIRIZOTimeEngine.TimeSpeed;

                    if (attackPhase == 0) // Charge
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // Charge shake ramps to 24 over _blastWarmup; at the end all six lasers
                        // fire at once, each with its own reflect roll.
                        Game1.Camera.Shake((attackTimer / MIRIZODifficultyEngine.GetValue(_blastWarmup)) * 24, 0.95f);
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_blastWarmup))
                        {
                            ReflectType reflectType = ReflectType.Purple;
                            for (int x = 0; x < laserList.Count; x++)
                            {
                                reflectType = ReflectType.Purple;
                                if (Game1.Player is Player_Valentine && MIRIZOUtility.GetRandomBool())
                                    reflectType = ReflectType.Yellow;
                                laserList[x].Fire(Vector2.Zero, Vector2.Zero, reflectType,
                                    MIRIZODifficultyEngine.GetValue(_blastLaserWarmup),
                                    MIRIZODifficultyEngine.GetValue(_blastLaserDuration),
                                    MIRIZODifficultyEngine.GetValue(_blastLaserCooldown));
                            }
                            // The timer restarts at the moment of firing, so the next phase
                            // measures from the volley.
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else // Lasers, Cooldown
                    {
                        // Only laser 0 is checked for the extra shake; all six fire with the same
                        // timings.
                        if (laserList[0].State == EnemyBullet_Laser.LaserState.Firing)
                            Game1.Camera.Shake(48, 0.95f);
                        attackTimer += elapsedTimeMilliseconds;
                        // Leaves after laser warmup + duration + laser cooldown + blast cooldown;
                        // 2000 + 500 + 250 + 800 gives 3550 ms.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_blastLaserWarmup) + MIRIZODifficultyEngine.GetValue(_blastLaserDuration) + MIRIZODifficultyEngine.GetValue(_blastLaserCooldown) + MIRIZODifficultyEngine.GetValue(_blastCooldown))
                        {
                            BossState = CrawlingState.Idle;
                        }
                    }

                    break;
                // Entered only from a perfect reflect during the Boost rush; the boosters keep
                // shrinking throughout.
                case CrawlingState.Reflected: // Reflected
                    // Booster scale down
                    BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;
                    if (attackPhase == 0) // Move to Screen Left
                    {
                        // Phase 0 flies toward 600 units past the room's left edge; the upper
                        // clamp of 0 stops it ever moving right, and the step is at most 1.25 ×
                        // the rush speed, so 52 allows 65 per frame.
                        ShakeIntensity = 16;
                        float reflectedTargetX = BossRoom_MinX - 600;
                        center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, reflectedTargetX, 0.1f) - Center.X, -MIRIZODifficultyEngine.GetValue(_boostRushSpeed) * 1.25f, 0) * MIRIZOTimeEngine.TimeSpeed;
                        // On arrival: explosion, heavy shake and reflected damage of 11% of max
                        // health, 440 for a 4000 maximum.
                        if (Math.Abs(Center.X - reflectedTargetX) < 8 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            // Particle direction is 90 degrees when the Core is left of the room
                            // centre, otherwise −90.
                            float particleDirection = MathHelper.ToRadians(-90);
                            if (Center.X < BossRoom_CenterX)
                                particleDirection = MathHelper.ToRadians(90);
                            // The explosion X is clamped to at most 256 units outside the room, so
                            // it sits closer in than the Core, which is about 600 units out.
                            MakeParticle_FinalExplosion(new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX - 256, BossRoom_MaxX + 256), Center.Y), true, 256, true, particleDirection, true, false);
                            Game1.Camera.Shake(128, 0.95f);
                            TakeReflectedDamage((int)(MaxHealth * 0.11f), true);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1) // Cooldown
                    {
                        // Off-screen wait with Persist called each frame, then Idle, whose phase 0
                        // drives the Core back to its spot.
                        MIRIZOStyleEngine.Persist();
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_boostReflectedOffscreenTime))
                        {
                            BossState = CrawlingState.Idle;
                        }
                    }
                    break;
            }

            // Update base movement
            base.Update(elapsedTimeMilliseconds);

            // Update reference to body
            crawlingCoreBody.Teleport(BodyPosition);

            // Update Lasers
            updateLasers(elapsedTimeMilliseconds);

            // Rearrange hitboxes
            positionHitboxes();

            // Blocks
            foreach (var unit in MIRIZOEntityEngine.FindAllActive<WE_CrawlingCore_Block>())
            {
                // A block is crushed when within 512 units of either foot or when its MinX is left
                // of the head hitbox's MaxX, and each crush costs the Core _damagePerBlock.
                // Hitboxes are repositioned just before, so the head edge is this frame's.
                if ((TopFootFinalPosition - unit.Center).Length() < 512 || (BottomFootFinalPosition - unit.Center).Length() < 512
                    || unit.MinX < hb_head.MaxX)
                {
                    unit.GotCrushed();
                    TakeDamage(MIRIZODifficultyEngine.GetValue(_damagePerBlock), -1);
                }

            }

            // Booster animation
            boosterAnimTimer += elapsedTimeMilliseconds;
            // Booster frames step through 0, 1 and 2 once 20 ms have built up; the timer resets to
            // zero and drops any overshoot.
            if (boosterAnimTimer >= 20)
            {
                BoosterAnimFrameX++;
                if (BoosterAnimFrameX > 2)
                {
                    BoosterAnimFrameX = 0;
                }
                // Only a full boost, scale above 3, adds four small explosions, one per booster,
                // on each animation tick.
                if (BoosterScale > 3) // Make some extra small particles pour out for no reason
                {
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(TopFootBoosterPosition + MIRIZOUtility.GetRandomVector2() * 48, (MIRIZOUtility.GetRandomVector2(-100, -80) * 16));
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(BodyTopBoosterPosition + MIRIZOUtility.GetRandomVector2() * 48, (MIRIZOUtility.GetRandomVector2(-100, -80) * 16));
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(BodyBottomBoosterPosition + MIRIZOUtility.GetRandomVector2() * 48, (MIRIZOUtility.GetRandomVector2(-100, -80) * 16));
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(BottomFootBoosterPosition + MIRIZOUtility.GetRandomVector2() * 48, (MIRIZOUtility.GetRandomVector2(-100, -80) * 16));
                }
                boosterAnimTimer = 0;
            }
        }

        // Special Reflection Stuff
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Any perfect reflect first closes the head and foot reflect hitboxes. Only one during
            // the Boost rush (phase 4) that IsReflectAccurate judges along +X switches to
            // Reflected, adds 8 lag frames, plays the deflect sound and runs the base handling.
            setReflectType(ReflectType.Unreflectable);
            if (BossState == CrawlingState.Boost && attackPhase == 4 && MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, new Vector2(1, 0))) // Reflect in the direction exactly opposite
            {
                GameState_Playing.GetInstance().AddLagFrames(8);
                BossState = CrawlingState.Reflected;

                MIRIZOAudioEngine.PlaySound("Crawling Core Charge Deflected", Center, 1, -99, true);
                base.WasReflected_Perfect(reflectDirection, player);

            }
        }

        // Boss got destroyed
        protected override void die(bool killedByPlayer = true)
        {
            // Death sfx
            MIRIZOAudioEngine.PlaySound("Crawling Core HP0", Center, 1, -99, true);

            // Kill loops
            loopingCue_laserA.Volume = 0;
            loopingCue_laserB.Volume = 0;
            loopingCue_laserC.Volume = 0;
            loopingCue_laserWarmupA.Volume = 0;
            loopingCue_laserWarmupB.Volume = 0;
            loopingCue_moveLoop.Volume = 0;
            loopingCue_thrusters.Volume = 0;

            Boss.DismissEnemyBullets();

            // Giant Burst
            if (killedByPlayer)
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable, corePosition);

            // Take out lasers
            foreach (var laser in laserList)
                laser.KillMe();

            // Create Outro Object
            B_CrawlingCore_Outro boss = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCore_Outro>(Center, Vector2.Zero);
            // The outro entity gets the room and the current foot animation state, so it continues
            // from the Core's final pose.
            boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            boss.SetAnimations(Center, topFootOffset, bottomFootOffset, topFootPhase, bottomFootPhase, topFootTimer, bottomFootTimer, BodyRotationRad);

            // Death Function
            base.die(killedByPlayer);
        }
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // Hit sfx
            MIRIZOAudioEngine.PlaySound("Crawling Core Get Hit", Center, 1, -99, false);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }


        /// <summary>
        /// Midpoint of the two feet plus shake and flinch; the body, head, core and body boosters
        /// all hang from this point.
        /// </summary>
        public Vector2 BodyPosition
        {
            // A position in the middle of the feet has been set
            get { return Vector2.Lerp(TopFootFinalPosition, BottomFootFinalPosition, 0.5f) + ShakeVector + FlinchVector; }
        }
        /// <summary>
        /// Body and head angle in radians; 90 degrees is the neutral pose facing right, written by
        /// Initialize, Idle and Aimed.
        /// </summary>
        float bodyRotationRad = MathHelper.ToRadians(90);
        public float BodyRotationRad { get { return bodyRotationRad; } }
        /// <summary>
        /// Offsets are sheet pixels multiplied by 4, the draw scale, then rotated with the body;
        /// (0,51) × 4 gives (0,204) before rotation.
        /// </summary>
        public Vector2 BodyVentPosition { get { return BodyPosition + Vector2.Transform(new Vector2(0, 51) * 4, Matrix.CreateRotationZ(BodyRotationRad)); } }
        public Vector2 BodyTopBoosterPosition { get { return BodyPosition + Vector2.Transform(new Vector2(-46, 34) * 4, Matrix.CreateRotationZ(BodyRotationRad)); } }
        public Vector2 BodyBottomBoosterPosition { get { return BodyPosition + Vector2.Transform(new Vector2(46, 34) * 4, Matrix.CreateRotationZ(BodyRotationRad)); } }
        
        /// <summary>
        /// The head sits 148 units forward of BodyPosition, (0,−37) × 4 rotated; at 90 degrees that
        /// is 148 units to the right.
        /// </summary>
        Vector2 headPosition
        {
            get
            {
                return BodyPosition + Vector2.Transform((new Vector2(0, -37) * 4), Matrix.CreateRotationZ(BodyRotationRad));
            }
        }
        /// <summary>
        /// The core sits a further 32 units forward of the head; death bullets and the red core
        /// sprite use this point.
        /// </summary>
        Vector2 corePosition
        {
            get { return headPosition + Vector2.Transform((new Vector2(0, -8) * 4), Matrix.CreateRotationZ(BodyRotationRad)); }
        }


        /// <summary>
        /// Copies the walking state from outside and repositions the hitboxes, which must already
        /// exist; the body rotation is left unchanged.
        /// </summary>
        public void SetAnimations(Vector2 center, Vector2 topFootOffset, Vector2 bottomFootOffset, int topFootPhase, int bottomFootPhase, float topFootTimer, float bottomFootTimer)
        {
            this.center = center;
            this.topFootOffset = topFootOffset;
            this.bottomFootOffset = bottomFootOffset;
            this.topFootPhase = topFootPhase;
            this.bottomFootPhase = bottomFootPhase;
            this.topFootTimer = topFootTimer;
            this.bottomFootTimer = bottomFootTimer;

            positionHitboxes();
        }


        /// <summary>
        /// Foot geometry in world units relative to Center: feet lift 80 off their planted Y and
        /// travel in X between −320 and 256.
        /// </summary>
        float BOTH_FEET_RAISED_OFFSET_Y { get { return 80f; } }
        float BOTH_FEET_OFFSET_MIN_X { get { return -320f; } }
        float BOTH_FEET_OFFSET_MAX_X { get { return 256f; } }
        /// <summary>
        /// Per-frame speeds: stomp 25 in Y, stride acceleration 2, and a stride cap of 80 used in
        /// maxStep.
        /// </summary>
        public static int FOOT_STOMP_SPEED { get { return 25; } }
        public static float FOOT_ACCEL_SPEED { get { return 2; } }
        public static float FOOT_STEP_SPEED { get { return 80; } }

        // Offset is when doing animation, DO NOT USE TOP/BOTTOM FOOT FINAL POSITION
        Vector2 topFootOffset = Vector2.Zero;
        float topFootRotationRad { get { return 0; } }
        /// <summary>
        /// The top foot plants at −H/2 and lifts to −H/2 + 80; a 1200-high room gives −600 and
        /// −520.
        /// </summary>
        float TOP_FOOT_OFFSET_MIN_Y { get { return -(BossRoom_Height / 2); } }
        float TOP_FOOT_OFFSET_MAX_Y { get { return TOP_FOOT_OFFSET_MIN_Y + BOTH_FEET_RAISED_OFFSET_Y; } }
        /// <summary>
        /// Final positions add Center, the animated offset and shake; hitboxes, lasers, sprites and
        /// the body all derive from these.
        /// </summary>
        Vector2 TopFootFinalPosition { get { return Center + topFootOffset + ShakeVector; } }
        Vector2 TopFootVentPosition { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(-65, 19) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        Vector2 TopFootBoosterPosition { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(-53, 17) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        int topFootPhase = 0;
        float topFootTimer = 0;

        Vector2 bottomFootOffset = Vector2.Zero;
        float bottomFootRotationRad { get { return 0; } }
        /// <summary>
        /// The bottom foot mirrors the top: it plants at +H/2 and lifts to H/2 − 80, giving 600 and
        /// 520 for a 1200-high room.
        /// </summary>
        float BOTTOM_FOOT_OFFSET_MIN_Y { get { return BOTTOM_FOOT_OFFSET_MAX_Y - BOTH_FEET_RAISED_OFFSET_Y; } }
        float BOTTOM_FOOT_OFFSET_MAX_Y { get { return BossRoom_Height / 2; } }
        Vector2 BottomFootFinalPosition { get { return Center + bottomFootOffset + ShakeVector; } }
        Vector2 BottomFootVentPosition { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(-65, -19) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
        Vector2 BottomFootBoosterPosition { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(-53, -17) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
        int bottomFootPhase = 0;
        float bottomFootTimer = 0;

        /// <summary>
        /// Each call picks a random rotation of 0 to 359 degrees and a spin from −5 to 5; landings
        /// call it six times along the foot.
        /// </summary>
        public static void MakeDustParticle(Vector2 pCenter, Vector2 pVelocity)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(pCenter, pVelocity, 0, new Rectangle(544, 261, 26, 26), null, Color.White, 192, 3, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-5, 5 + 1), 5, 1, 28, 5);
        }

        /// <summary>
        /// Two-phase step cycle per foot. A planted foot slides back and lifts only when the other
        /// foot is planted at or behind −32, the middle of the X range, and it has reached −320
        /// itself; the top foot is tested first, so both cannot lift in one frame. A lifted foot
        /// speeds forward to X 128, eases to 256, then stomps down at 25 per frame, shaking and
        /// raising dust on landing.
        /// </summary>
        void animateFeet_Walking(float elapsedTimeMilliseconds)
        {
            // No reversing allowed so far
            float maxStep = FOOT_STEP_SPEED - Velocity.X;
            // Planted feet slide back by the scroll speed plus the Core's own velocity; at speed 3
            // with no velocity, a foot goes from 256 to −320 in 192 frames.
            float backSpeed = -Math.Abs(AutoScrollSpeed) - Velocity.X;
            if (topFootPhase == 0) // Return to start
            {
                topFootOffset.X += backSpeed * MIRIZOTimeEngine.TimeSpeed;
                topFootOffset.Y = TOP_FOOT_OFFSET_MIN_Y;
                if (bottomFootPhase == 0
                    && bottomFootOffset.X <= MathHelper.Lerp(BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X, 0.5f) && topFootOffset.X <= BOTH_FEET_OFFSET_MIN_X)
                {
                    MIRIZOAudioEngine.PlaySound("Crawling Core Move Top Arm", TopFootFinalPosition, 1, -99, false);
                    topFootPhase++;
                    topFootTimer = 0;
                }
            }
            else if (topFootOffset.X < BOTH_FEET_OFFSET_MAX_X - 128)
            {
                // Stride speed grows by 2 per frame up to maxStep while the foot rises up to 6 per
                // frame toward its lifted Y.
                topFootTimer = MathHelper.Clamp(topFootTimer + FOOT_ACCEL_SPEED * MIRIZOTimeEngine.TimeSpeed, 0, maxStep);
                topFootOffset.X += topFootTimer * MIRIZOTimeEngine.TimeSpeed;
                topFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.Y, TOP_FOOT_OFFSET_MAX_Y, 0.075f) - topFootOffset.Y, -6, 6) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                // Final approach covers 12.5% of the gap to 256 per frame and never moves back;
                // stomping starts within 64 × TimeSpeed of the end.
                topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MAX_X, 0.125f) - topFootOffset.X, 0, maxStep) * MIRIZOTimeEngine.TimeSpeed;
                if (Math.Abs(topFootOffset.X - BOTH_FEET_OFFSET_MAX_X) <= 64 * MIRIZOTimeEngine.TimeSpeed)
                {
                    topFootOffset.Y -= FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                    if (topFootOffset.Y <= TOP_FOOT_OFFSET_MIN_Y)
                    {
                        Game1.Camera.Shake(32, 0.9f);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Top Arm Step", TopFootFinalPosition, 1, -99, true);
                        MakeDustParticle(TopFootFinalPosition + new Vector2(-192, 0), new Vector2(-12, 2));
                        MakeDustParticle(TopFootFinalPosition + new Vector2(-96, 0), new Vector2(-6, 2));
                        MakeDustParticle(TopFootFinalPosition + new Vector2(0, 0), new Vector2(0, 2));
                        MakeDustParticle(TopFootFinalPosition + new Vector2(96, 0), new Vector2(6, 2));
                        MakeDustParticle(TopFootFinalPosition + new Vector2(192, 0), new Vector2(12, 2));
                        MakeDustParticle(TopFootFinalPosition + new Vector2(288, 0), new Vector2(18, 2));
                        topFootTimer = 0;
                        topFootPhase = 0;
                    }
                }
            }

            // The bottom foot runs the same cycle with Y mirrored, stomping in +Y.
            if (bottomFootPhase == 0) // Return to start
            {
                bottomFootOffset.X += backSpeed * MIRIZOTimeEngine.TimeSpeed;
                bottomFootOffset.Y = BOTTOM_FOOT_OFFSET_MAX_Y;
                if (topFootPhase == 0
                    && topFootOffset.X <= MathHelper.Lerp(BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X, 0.5f) && bottomFootOffset.X <= BOTH_FEET_OFFSET_MIN_X)
                {
                    MIRIZOAudioEngine.PlaySound("Crawling Core Move Bottom Arm", BottomFootFinalPosition, 1, -99, false);
                    bottomFootPhase++;
                    bottomFootTimer = 0;
                }
            }
            else if (bottomFootOffset.X < BOTH_FEET_OFFSET_MAX_X - 128)
            {
                bottomFootTimer = MathHelper.Clamp(bottomFootTimer + FOOT_ACCEL_SPEED*MIRIZOTimeEngine.TimeSpeed, 0, maxStep);
                bottomFootOffset.X += bottomFootTimer * MIRIZOTimeEngine.TimeSpeed;
                bottomFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.Y, BOTTOM_FOOT_OFFSET_MIN_Y, 0.075f) - bottomFootOffset.Y, -6, 6) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MAX_X, 0.125f) - bottomFootOffset.X, 0, maxStep)*MIRIZOTimeEngine.TimeSpeed;
                if (Math.Abs(bottomFootOffset.X - BOTH_FEET_OFFSET_MAX_X) <= 64 * MIRIZOTimeEngine.TimeSpeed)
                {
                    bottomFootOffset.Y += FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                    if (bottomFootOffset.Y >= BOTTOM_FOOT_OFFSET_MAX_Y)
                    {
                        Game1.Camera.Shake(32, 0.9f);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Bottom Arm Step", BottomFootFinalPosition, 1, -99, true);
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(-192, 0), new Vector2(-12, -2));
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(-96, 0), new Vector2(-6, -2));
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(0, 0), new Vector2(0, -2));
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(96, 0), new Vector2(6, -2));
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(192, 0), new Vector2(12, -2));
                        MakeDustParticle(BottomFootFinalPosition + new Vector2(288, 0), new Vector2(18, -2));
                        bottomFootTimer = 0;
                        bottomFootPhase = 0;
                    }
                }
            }

            // Clamps both feet into their X and Y ranges after the step.
            restrictFootOffsets();
        }
        /// <summary>
        /// Used from Boost phase 3 on: first spreads both feet to their planted Y, then clears the
        /// walk cycle and slides both feet toward −320 by up to 20 per frame.
        /// </summary>
        void animateFeet_NeutralStance()
        {
            if (topFootOffset.Y > TOP_FOOT_OFFSET_MIN_Y || bottomFootOffset.Y < BOTTOM_FOOT_OFFSET_MAX_Y)
            {
                topFootOffset.Y -= FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                bottomFootOffset.Y += FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                // Reset walk animation timers
                topFootPhase = 0;
                topFootTimer = 0;
                bottomFootPhase = 0;
                bottomFootTimer = 0;

                topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - topFootOffset.X, -20, 20) * MIRIZOTimeEngine.TimeSpeed;
                bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - bottomFootOffset.X, -20, 20) * MIRIZOTimeEngine.TimeSpeed;
            }
            restrictFootOffsets();
        }
        /// <summary>
        /// The Y ranges depend on room height, so these limits follow SetBossRoomDimensions.
        /// </summary>
        void restrictFootOffsets()
        {
            topFootOffset.X = MathHelper.Clamp(topFootOffset.X, BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X);
            topFootOffset.Y = MathHelper.Clamp(topFootOffset.Y, TOP_FOOT_OFFSET_MIN_Y, TOP_FOOT_OFFSET_MAX_Y);
            bottomFootOffset.X = MathHelper.Clamp(bottomFootOffset.X, BOTH_FEET_OFFSET_MIN_X, BOTH_FEET_OFFSET_MAX_X);
            bottomFootOffset.Y = MathHelper.Clamp(bottomFootOffset.Y, BOTTOM_FOOT_OFFSET_MIN_Y, BOTTOM_FOOT_OFFSET_MAX_Y);
        }
        /// <summary>
        /// Both feet centred at X 0 and planted, with their cycles cleared.
        /// </summary>
        void resetFeet()
        {
            topFootOffset.X = 0;
            topFootOffset.Y = TOP_FOOT_OFFSET_MIN_Y;
            topFootPhase = 0;
            topFootTimer = 0;

            bottomFootOffset.X = 0;
            bottomFootOffset.Y = BOTTOM_FOOT_OFFSET_MAX_Y;
            bottomFootPhase = 0;
            bottomFootTimer = 0;
        }

        /// <summary>
        /// Hitbox offsets are sheet pixels × 4 from the foot; every bottom-foot offset is a
        /// top-foot one with Y negated.
        /// </summary>
        Vector2 hb_topFootT_Position
        {
            get { return TopFootFinalPosition + Vector2.Transform((new Vector2(22, 16) * 4), Matrix.CreateRotationZ(topFootRotationRad)); }
        }
        Vector2 hb_topFootB_Position
        {
            get { return TopFootFinalPosition + Vector2.Transform((new Vector2(9, 50) * 4), Matrix.CreateRotationZ(topFootRotationRad)); }
        }
        Vector2 hb_bottomFootT_Position
        {
            get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(9, -50) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); }
        }
        Vector2 hb_bottomFootB_Position
        {
            get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(22, -16) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); }
        }
        Vector2 hb_topFootReflectT_Position
        {
            get { return TopFootFinalPosition + Vector2.Transform((new Vector2(99, 14) * 4), Matrix.CreateRotationZ(topFootRotationRad)); }
        }
        Vector2 hb_topFootReflectB_Position
        {
            get { return TopFootFinalPosition + Vector2.Transform((new Vector2(56, 49) * 4), Matrix.CreateRotationZ(topFootRotationRad)); }
        }
        Vector2 hb_bottomFootReflectT_Position
        {
            get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(56, -49) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); }
        }
        Vector2 hb_bottomFootReflectB_Position
        {
            get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(99, -14) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); }
        }

        // For now, six fixed lasers to manage
        List<EnemyBullet_Laser> laserList = new List<EnemyBullet_Laser>();
        /// <summary>
        /// Parallel to laserList by index: history holds recent idle picks, block timers pace laser
        /// damage to blocks, and reflect alpha and texture offset drive the lens overlays.
        /// </summary>
        List<int> laserHistoryList = new List<int>();
        List<float> laserBlockAttackTimerList = new List<float>();
        List<float> laserReflectAlphaList = new List<float>();
        List<int> laserReflectTextureOffsetList = new List<int>();
        int LASER_COUNT // Always: topFootT,topFootB,headT,headB,bottomFootT,bottomFootB
        { get { return 6; } }
        /// <summary>
        /// Foot lasers always fire along +X; the head lasers fire along the body's facing, so they
        /// follow the aim during Aimed.
        /// </summary>
        Vector2 feetLaserDirection { get { return new Vector2(1, 0); } }
        Vector2 headLaserDirection { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(BodyRotationRad)); } }
        Vector2 laser_topFootT_Origin
        { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(128, 23) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        Vector2 laser_topFootB_Origin
        { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(83, 72) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        Vector2 laser_headT_Origin
        { get { return headPosition + Vector2.Transform((new Vector2(-22, -32) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
        Vector2 laser_headB_Origin
        { get { return headPosition + Vector2.Transform((new Vector2(22, -32) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
        Vector2 laser_bottomFootT_Origin
        { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(83, -72) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
        Vector2 laser_bottomFootB_Origin
        { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(128, -23) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
        /// <summary>
        /// History length from difficulty, clamped to 1 to 3; laserHistoryList was sized with the
        /// value read at Initialize.
        /// </summary>
        int REMEMBER_LASER_HISTORY
        { get { return (int)MathHelper.Clamp(MIRIZODifficultyEngine.GetValue(_idleNoRepeatsWithin), 1, 3); } }
        /// <summary>
        /// Starts from the newest history entry, which is always in the history, so at least one
        /// new pick is made. Each try uses the player's lane when targeting, or a random index 0 to
        /// 5 when not targeting or when that lane is already in the history; after 16 tries the
        /// last pick stands. The pick is then appended and the oldest entry dropped.
        /// </summary>
        int getNewLaserIndex(bool targetPlayer)
        {
            int newLaser = laserHistoryList[REMEMBER_LASER_HISTORY - 1];
            int tempSafetyNetSteps = 16;
            while (laserHistoryList.Contains(newLaser) && tempSafetyNetSteps > 0) // Method will fail if there are less lasers than history size!
            {
                if (targetPlayer) // Target a Laser that is Y-Aligned with the target player
                {
                    // Lane = (player Y − room top) / (height / 6), clamped to 0 to 5 and
                    // truncated; with height 1200 and a player 450 below the top that is 2.25,
                    // lane 2. In co-op a coin flip uses player two instead.
                    newLaser = (int)MathHelper.Clamp(((Game1.Player).Center.Y - BossRoom_MinY) / (BossRoom_Height / LASER_COUNT), 0, LASER_COUNT - 1);
                    if (Game1.IsCoop && MIRIZOUtility.GetRandomBool())
                        newLaser = (int)MathHelper.Clamp(((Game1.PlayerTwo).Center.Y - BossRoom_MinY) / (BossRoom_Height / LASER_COUNT), 0, LASER_COUNT - 1);
                }
                if (laserHistoryList.Contains(newLaser))
                    newLaser = Game1.RandomNumber.Next(0, LASER_COUNT);
                tempSafetyNetSteps--;
            }
            // Oldest out, newest in, so the list keeps its length.
            laserHistoryList.RemoveAt(0);
            laserHistoryList.Add(newLaser);
            return newLaser;
        }

        /// <summary>
        /// White tint whose alpha is the laser's reflect alpha clamped to 0 to 255.
        /// </summary>
        Color GetReflectColourFromIndex(int index)
        {
            return new Color(255, 255, 255, (int)(byte)MathHelper.Clamp(laserReflectAlphaList[index], 0, 255));
        }
        /// <summary>
        /// Lens overlay positions, in sheet pixels × 4 from the same anchors as the laser origins.
        /// </summary>
        Vector2 laser_topFootT_OverlayPosition
        { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(116, 18) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        Vector2 laser_topFootB_OverlayPosition
        { get { return TopFootFinalPosition + Vector2.Transform((new Vector2(71, 65) * 4), Matrix.CreateRotationZ(topFootRotationRad)); } }
        Vector2 laser_headT_OverlayPosition
        { get { return headPosition + Vector2.Transform((new Vector2(-22, -22) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
        Vector2 laser_headB_OverlayPosition
        { get { return headPosition + Vector2.Transform((new Vector2(22, -22) * 4), Matrix.CreateRotationZ(BodyRotationRad)); } }
        Vector2 laser_bottomFootT_OverlayPosition
        { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(71, -65) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }
        Vector2 laser_bottomFootB_OverlayPosition
        { get { return BottomFootFinalPosition + Vector2.Transform((new Vector2(116, -18) * 4), Matrix.CreateRotationZ(bottomFootRotationRad)); } }

        /// <summary>
        /// Runs after base movement each frame: places all six lasers on their emitters, fades the
        /// lens overlays and applies laser damage to blocks.
        /// </summary>
        void updateLasers(float elapsedTimeMilliseconds)
        {
            // Does nothing unless all three lists hold exactly six entries, as Initialize builds
            // them.
            if (laserList.Count != LASER_COUNT || laserReflectAlphaList.Count != LASER_COUNT || laserReflectTextureOffsetList.Count != LASER_COUNT)
                return;

            laserList[0].Teleport(laser_topFootT_Origin);
            laserList[0].LaserOrigin = laser_topFootT_Origin;
            laserList[0].LaserDirection = feetLaserDirection;
            laserList[1].Teleport(laser_topFootB_Origin);
            laserList[1].LaserOrigin = laser_topFootB_Origin;
            laserList[1].LaserDirection = feetLaserDirection;
            laserList[2].Teleport(laser_headT_Origin);
            laserList[2].LaserOrigin = laser_headT_Origin;
            laserList[2].LaserDirection = headLaserDirection;
            laserList[3].Teleport(laser_headB_Origin);
            laserList[3].LaserOrigin = laser_headB_Origin;
            laserList[3].LaserDirection = headLaserDirection;
            laserList[4].Teleport(laser_bottomFootT_Origin);
            laserList[4].LaserOrigin = laser_bottomFootT_Origin;
            laserList[4].LaserDirection = feetLaserDirection;
            laserList[5].Teleport(laser_bottomFootB_Origin);
            laserList[5].LaserOrigin = laser_bottomFootB_Origin;
            laserList[5].LaserDirection = feetLaserDirection;

            for (int x = 0; x < LASER_COUNT; x++)
            {
                // Idle or cooling lasers fade their overlay 40% per frame toward 0; warming or
                // firing ones rise 20% toward 255 and pick the yellow (0) or purple (1) texture
                // column.
                if (laserList[x].State == EnemyBullet_Laser.LaserState.Cooldown || laserList[x].State == EnemyBullet_Laser.LaserState.Idle)
                {
                    laserReflectAlphaList[x] = MathHelper.Lerp(laserReflectAlphaList[x], 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                }
                else // Warmup or Firing
                {
                    laserReflectAlphaList[x] = MathHelper.Lerp(laserReflectAlphaList[x], 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                    if (laserList[x].ReflectType == ReflectType.Yellow) laserReflectTextureOffsetList[x] = 0;
                    else laserReflectTextureOffsetList[x] = 1; // Considered purple
                }
            }

            for (int x = 0; x < LASER_COUNT; x++)
            {
                // Non-firing lasers hold 999 ms on their timer, so a laser hurts blocks on its
                // first firing frame and then every _lasersHurtBlocksEvery ms.
                if (laserList[x].State != EnemyBullet_Laser.LaserState.Firing)
                    laserBlockAttackTimerList[x] = 999;
                else
                {
                    laserBlockAttackTimerList[x] += elapsedTimeMilliseconds;
                    if (laserBlockAttackTimerList[x] >= MIRIZODifficultyEngine.GetValue(_lasersHurtBlocksEvery))
                    {
                        foreach (var unit in MIRIZOEntityEngine.FindAllActive<WE_CrawlingCore_Block>())
                        {
                            // A block is hit when the laser's end point lies within its radius
                            // plus 32.
                            if ((unit.Center - laserList[x].EndPoint).Length() < unit.Radius + 32)
                            {
                                unit.WasHit(MIRIZODifficultyEngine.GetValue(_lasersHurtBlocksAmount), -1, Vector2.Zero);
                            }
                        }
                        laserBlockAttackTimerList[x] = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Flame sprite scale clamped to 0 to 4; 4 is the full boost, and the thruster cue's volume
        /// reads it too.
        /// </summary>
        float boosterScale = 4.0f;
        public float BoosterScale
        {
            get { return boosterScale; }
            set { boosterScale = MathHelper.Clamp(value, 0, 4); }
        }
        /// <summary>
        /// Current booster frame, 0 to 2, shared with the body entity's draw.
        /// </summary>
        public int BoosterAnimFrameX;
        float boosterAnimTimer;
        /// <summary>
        /// Red core alpha rises as health falls: (1 − health/max) × 255, so 3000 of 4000 gives
        /// 63.75, cast to 63.
        /// </summary>
        byte RedCoreAlpha { get { return (byte)((1 - ((float)Health / (float)MaxHealth)) * 255); } }
        /// <summary>
        /// Draws the head, core and both feet, each base sprite followed by its lens and reflect
        /// overlays, at scale 4 around the derived positions; the body entity draws the torso
        /// separately.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw head + core
            spriteBatch.Draw(spriteSheet, headPosition, new Rectangle(416, 64, 70, 70), Color.White, BodyRotationRad, new Vector2(35, 37), 4, 0, 0);

            // Draw head's laser lense reflect colour
            spriteBatch.Draw(spriteSheet, laser_headT_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[2] * 28, 176, 28, 28), GetReflectColourFromIndex(2), BodyRotationRad, new Vector2(14, 14), 4, 0, 0);
            // Head lens overlays use lasers 2 and 3; the source X moves 28 pixels for the purple
            // column.
            spriteBatch.Draw(spriteSheet, laser_headB_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[3] * 28, 204, 28, 28), GetReflectColourFromIndex(3), BodyRotationRad, new Vector2(14, 14), 4, 0, 0);

            // Draw head
            spriteBatch.Draw(spriteSheet, headPosition, new Rectangle(360 + hb_head.ReflectTextureOffset * 70, 424, 70, 70), hb_head.ReflectColour, BodyRotationRad, new Vector2(35, 37), 4, 0, 0);

            // Draw red core
            spriteBatch.Draw(spriteSheet, corePosition, new Rectangle(416, 134, 40, 40), Color.White, BodyRotationRad, new Vector2(20, 20), 4, 0, 0);
            // The red core is drawn over the plain core with RedCoreAlpha, so it shows more as
            // damage builds.
            spriteBatch.Draw(spriteSheet, corePosition, new Rectangle(416, 174, 40, 40), new Color(255, 255, 255, (int)(byte)RedCoreAlpha), BodyRotationRad, new Vector2(20, 20), 4, 0, 0);

            // Draw top foot
            spriteBatch.Draw(spriteSheet, TopFootVentPosition, new Rectangle(146, 400, 32, 48), Color.White, topFootRotationRad, new Vector2(16, 24), 4, 0, 0);
            // Booster frame column is frame × 48, drawn at BoosterScale, so a scale of 0 hides the
            // flame.
            Rectangle boosterTopFootSource = new Rectangle(0, 400, 48, 72);
            boosterTopFootSource.X = BoosterAnimFrameX * boosterTopFootSource.Width;
            spriteBatch.Draw(spriteSheet, TopFootBoosterPosition, boosterTopFootSource, Color.White, topFootRotationRad - MathHelper.ToRadians(90), new Vector2(24, 70), BoosterScale, 0, 0);
            spriteBatch.Draw(spriteSheet, TopFootFinalPosition, new Rectangle(0, 64, 210, 84), Color.White, topFootRotationRad, new Vector2(81, 5), 4, 0, 0);

            // Draw top foot's laser lense + reflect colours
            spriteBatch.Draw(spriteSheet, laser_topFootT_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[0] * 28, 64, 28, 28), GetReflectColourFromIndex(0), topFootRotationRad, new Vector2(14, 14), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, laser_topFootB_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[1] * 28, 92, 28, 28), GetReflectColourFromIndex(1), topFootRotationRad, new Vector2(14, 14), 4, 0, 0);

            // Draw reflect colour for top foot
            spriteBatch.Draw(spriteSheet, TopFootFinalPosition, new Rectangle(0, 232 + hb_topFootReflectT.ReflectTextureOffset * 84, 210, 84), hb_topFootReflectT.ReflectColour, topFootRotationRad, new Vector2(81, 5), 4, 0, 0);

            // Draw bottom foot
            spriteBatch.Draw(spriteSheet, BottomFootVentPosition, new Rectangle(178, 400, 32, 48), Color.White, bottomFootRotationRad, new Vector2(16, 24), 4, 0, 0);
            Rectangle boosterBottomFootSource = new Rectangle(0, 400, 48, 72);
            boosterBottomFootSource.X = BoosterAnimFrameX * boosterBottomFootSource.Width;
            spriteBatch.Draw(spriteSheet, BottomFootBoosterPosition, boosterBottomFootSource, Color.White, bottomFootRotationRad - MathHelper.ToRadians(90), new Vector2(24, 70), BoosterScale, 0, 0);
            // The bottom foot has its own sprite row; its reflect tint reuses the top foot's
            // reflect rows flipped vertically and tinted by the bottom reflect hitbox.
            spriteBatch.Draw(spriteSheet, BottomFootFinalPosition, new Rectangle(0, 148, 210, 84), Color.White, bottomFootRotationRad, new Vector2(81, 79), 4, 0, 0);

            // Draw bottom foot's laser lense + reflect colours
            spriteBatch.Draw(spriteSheet, laser_bottomFootT_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[4] * 28, 120, 28, 28), GetReflectColourFromIndex(4), topFootRotationRad, new Vector2(14, 14), 4, 0, 0);
            spriteBatch.Draw(spriteSheet, laser_bottomFootB_OverlayPosition, new Rectangle(360 + laserReflectTextureOffsetList[5] * 28, 148, 28, 28), GetReflectColourFromIndex(5), topFootRotationRad, new Vector2(14, 14), 4, 0, 0);

            // Draw reflect colour for bottom foot
            spriteBatch.Draw(spriteSheet, BottomFootFinalPosition, new Rectangle(0, 232 + hb_bottomFootReflectT.ReflectTextureOffset * 84, 210, 84), hb_bottomFootReflectT.ReflectColour, bottomFootRotationRad, new Vector2(81, 79), 4, SpriteEffects.FlipVertically, 0);


            base.Draw(spriteBatch);

            // Draws all nine hitboxes when the cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_head.Draw(spriteBatch);
                hb_topFootT.Draw(spriteBatch);
                hb_topFootB.Draw(spriteBatch);
                hb_bottomFootT.Draw(spriteBatch);
                hb_bottomFootB.Draw(spriteBatch);
                hb_topFootReflectT.Draw(spriteBatch);
                hb_topFootReflectB.Draw(spriteBatch);
                hb_bottomFootReflectT.Draw(spriteBatch);
                hb_bottomFootReflectB.Draw(spriteBatch);
            }
        }

        #region Body Class_SEPARATE FROM BOSS!
        /// <summary>
        /// Torso entity that is invincible, ignores collisions and reads the parent's positions,
        /// rotation, booster state and head reflect state at draw time; the parent teleports it
        /// into place each frame.
        /// </summary>
        private class B_CrawlingCoreBody : Boss
        {
            Texture2D spriteSheet;

            private B_CrawlingCore parent;

            public B_CrawlingCoreBody()
            {
                Width = 128;
                Height = 128;

                weight = 0;
                maxHealth = 9999;
                damage = 1;

                collidesWithEntities = false;
                collidesWithTiles = false;
                ignoreAllCollisions = true;

                invincible = true;
            }
            public override int GetDrawOrder()
            { return -7500; }

            protected override void loadContent()
            {
                spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
                base.loadContent();
            }

            public void SetParent(B_CrawlingCore parent)
            {
                this.parent = parent;
            }

            /// <summary>
            /// Clears the parent, so SetParent must come after this; until it does, the next Update
            /// clears the body's alive flag.
            /// </summary>
            public override void Initialize()
            {
                parent = null;
                base.Initialize();
            }


            public override void Update(float elapsedTimeMilliseconds)
            {
                // Removes itself by clearing alive once the parent is missing or dead.
                if (parent == null || !parent.Alive)
                {
                    alive = false;
                    return;
                }

                base.Update(elapsedTimeMilliseconds);
            }
            /// <summary>
            /// Grey tint of 112 on every channel, darkening all torso sprites.
            /// </summary>
            byte DrawBrightness { get { return 112; } }
            Color DrawColour { get { return new Color((int)DrawBrightness, (int)DrawBrightness, (int)DrawBrightness); } }
            public override void Draw(SpriteBatch spriteBatch)
            {
                spriteBatch.Draw(spriteSheet, parent.BodyVentPosition, new Rectangle(210, 424, 150, 48), DrawColour, parent.BodyRotationRad, new Vector2(75, 24), 4, 0, 0);
                Rectangle boosterBodyTopSource = new Rectangle(0, 400, 48, 72);
                boosterBodyTopSource.X = parent.BoosterAnimFrameX * boosterBodyTopSource.Width;
                // Body boosters use the parent's frame and scale, rotated 180 degrees from the
                // body.
                spriteBatch.Draw(spriteSheet, parent.BodyTopBoosterPosition, boosterBodyTopSource, DrawColour, parent.BodyRotationRad + MathHelper.ToRadians(180), new Vector2(24, 70), parent.BoosterScale, 0, 0);
                spriteBatch.Draw(spriteSheet, parent.BodyBottomBoosterPosition, boosterBodyTopSource, DrawColour, parent.BodyRotationRad + MathHelper.ToRadians(180), new Vector2(24, 70), parent.BoosterScale, 0, 0);
                spriteBatch.Draw(spriteSheet, parent.BodyPosition, new Rectangle(210, 64, 150, 180), DrawColour, parent.BodyRotationRad, new Vector2(75, 105), 4, 0, 0);
                // Reflect overlay alpha comes from the head hitbox, so the torso takes on the
                // head's reflect tint together with it.
                spriteBatch.Draw(spriteSheet, parent.BodyPosition, new Rectangle(210 + parent.HeadHitbox.ReflectTextureOffset * 150, 244, 150, 180), new Color((int)DrawBrightness, (int)DrawBrightness, (int)DrawBrightness, (int)parent.HeadHitbox.ReflectAlpha), parent.BodyRotationRad, new Vector2(75, 105), 4, 0, 0);
                base.Draw(spriteBatch);
            }
        }
        #endregion
    }
}
