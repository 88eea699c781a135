/*
 * Runs one multi-stage boss fight as a frame-driven state machine. Update reads the current
 * SemiCoreState and its attackPhase to move the boss, fire missiles, a laser and a nuke, and hold
 * the parts' open amounts in shared fields. It then applies rules for the players, animates, and
 * sets up the sprite positions that Draw reads later. Tuning values come from four-entry
 * difficulty arrays read through MIRIZODifficultyEngine.GetValue. Initialize must run before
 * SetBossRoomDimensions, Activate or Deactivate, because those use the blocker and nuke hitbox
 * that Initialize creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    /// <summary>
    /// Boss entity whose own box is small and ignores collisions. Its damage area is two child
    /// hurtboxes that follow it each frame, a nuke hitbox that is moved around the room, and a
    /// laser entity. The boss owns all of these and removes or hides them in die.
    /// </summary>
    public class B_SemiCore : Boss
    {
        /// <summary>
        /// Loaded in loadContent. Every Draw call takes its source rectangles from this sheet and
        /// scales them by 4.
        /// </summary>
        private Texture2D spriteSheet;

        /// <summary>
        /// Current attack, read and written through BossState so that a change of state also resets
        /// the phase and the timer.
        /// </summary>
        private SemiCoreState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase. Most phases add the frame's elapsed time, then
        /// zero it when they advance.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step index inside the current state. Each state runs its phases in order, and the last
        /// else branch of each state acts as its final phase.
        /// </summary>
        private int attackPhase;

        /// <summary>
        /// Sized 1456x680 in Initialize and moved to hbContainer_Position after each base.Update.
        /// Its MinX and MinY, with hb_cockpit.MaxX, mark the span used by the bumper, the roof
        /// blocker and the missile cleanup.
        /// </summary>
        private WE_SemiCore_Hurtbox hb_container;
        private WE_SemiCore_Hurtbox hb_cockpit;
        /// <summary>
        /// Hitbox for the nuke. It is parked at (-9999, -9999) except while the nuke rises or
        /// falls, and Draw places the nuke sprite at its centre.
        /// </summary>
        private EnemyHitbox hb_nuke;
        /// <summary>
        /// Blocking volume across the whole room width above the ceiling. Update moves it from
        /// frame to frame, depending on where the players stand.
        /// </summary>
        private BlockingVolume tunnelRoofBlocker;

        /// <summary>
        /// Used two ways. In the Missiles burst it counts down the missiles left to fire. In the
        /// Nuke explosion ring it counts up from 1 as the index of the next pair of explosions.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Milliseconds since the last burst shot or explosion pair. It is seeded with 9999 so that
        /// the first shot happens on the first frame it is checked.
        /// </summary>
        private float shotTimer;

        /// <summary>
        /// Looping sounds created in Initialize and updated every frame. Their Volume field doubles
        /// as the current fade level, and stopAllLoops zeroes it.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_engine;
        private MIRIZOAudioEngine.LoopingCue loopingCue_wheels;
        private MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;
        private MIRIZOAudioEngine.LoopingCue loopingCue_reticle;
        private MIRIZOAudioEngine.LoopingCue loopingCue_turret;
        /// <summary>
        /// The turret angle at the end of the last frame. The turret loop sound is driven by how
        /// much the angle changed since then.
        /// </summary>
        private float previousTurretRotationDeg;

        /// <summary>
        /// Countdown, in units of 16 per frame, before the cockpit starts shooting at a player who
        /// stands past the cockpit. Updated near the end of the state switch in Update.
        /// </summary>
        private int antiCheeseTimer;

        private EnemyBullet_Laser laser;

        /// <summary>
        /// Base boss health per difficulty index. It is multiplied by BossHealthModifier and
        /// truncated in the constructor and again in Initialize.
        /// </summary>
        private int[] _health = { 3250, 3250, 3500, 3750 };
        private int[] _damage = { 10, 10, 10, 10 };

        /// <summary>
        /// When the entry is false, fireMissile gives every missile ReflectType.Unreflectable.
        /// Otherwise the two tables below decide how often a missile can be reflected.
        /// </summary>
        private static bool[] _firesReflectableMissiles = new bool[4];
        /// <summary>
        /// Once unreflectableMissileCounter is above this value, the next missile is forced to be
        /// reflectable.
        /// </summary>
        private static int[] _maxConsecUnreflectMissiles = { 3, 3, 4, 4 };
        /// <summary>
        /// Percent chance, from 0 to 100, that a missile is reflectable even before the streak
        /// limit is reached.
        /// </summary>
        private static int[] _unreflectableMissileChance = { 30, 30, 25, 20 };

        /// <summary>
        /// Missiles fired in the background while the Nuke or Laser attack runs. The same flag also
        /// decides whether the missile hatch closes at the end of the Missiles state.
        /// </summary>
        private bool[] _passiveMissilesEnabled = { true, true, true, true };
        /// <summary>
        /// Milliseconds between background missiles. Update raises anything under 200 to 200.
        /// </summary>
        private int[] _passiveMissilesCooldown = { 800, 700, 500, 300 };
        /// <summary>
        /// Extra random delay range added after each background missile. Update raises anything
        /// under 175 to 175.
        /// </summary>
        private int[] _passiveMissilesCooldownVariance = { 700, 600, 450, 250 };

        /// <summary>
        /// Minimum milliseconds the missile hatch stays open before the burst starts. The hatch
        /// must also be fully open.
        /// </summary>
        private int[] _idleWarmup = { 500, 400, 200, 100 };
        /// <summary>
        /// Lower bound passed to Random.Next for the burst size. The upper bound is exclusive, so a
        /// pair 4 and 5 always gives 4.
        /// </summary>
        private int[] _idleNumberOfMissilesMin = { 4, 4, 5, 5 };
        private int[] _idleNumberOfMissilesMax = { 5, 6, 6, 7 };
        private int[] _idleCooldown = { 1000, 750, 500, 250 };
        /// <summary>
        /// Public and static, so other classes can read them directly.
        /// </summary>
        public static int[] _idleMissilesHealth = { 24, 40, 60, 75 };
        public static int[] _idleMissileSpeedMin = { 14, 14, 16, 18 };
        public static int[] _idleMissileSpeedMax = { 19, 19, 21, 24 };

        /// <summary>
        /// Starting and maximum value of antiCheeseTimer, read per difficulty.
        /// </summary>
        private int[] _antiCheeseTime = { 9999, 1000, 900, 750 };

        /// <summary>
        /// Milliseconds spent hovering before the thrust climb. This is replaced by 1000 when the
        /// player is Player_Valentine.
        /// </summary>
        private int[] _thrusterWarmup = { 1000, 900, 800, 600 };
        /// <summary>
        /// Upward speed set as velocity.Y during the climb, while extraUpdates is 2.
        /// </summary>
        private int[] _thrusterRiseSpeedOneThird = { 18, 21, 24, 27 };
        private int[] _thrusterCooldown = { 400, 300, 200, 100 };

        /// <summary>
        /// Milliseconds from the aim confirm to the nuke launch.
        /// </summary>
        private int[] _nukeWarmup = { 750, 750, 600, 400 };
        /// <summary>
        /// Distance the nuke hitbox rises each frame, scaled by TimeSpeed.
        /// </summary>
        private int[] _nukeRiseSpeed = { 26, 28, 30, 32 };
        private int[] _nukeCooldown = { 500, 350, 250, 100 };

        /// <summary>
        /// Milliseconds the reticle tracks the player before the laser fires. Warmup and fire
        /// duration are passed to laser.Fire and are also timed here, to sequence the phases.
        /// </summary>
        private int[] _laserTargetingDuration = { 1400, 1400, 1300, 900 };
        private int[] _laserWarmup = { 850, 700, 550, 400 };
        private int[] _laserFireDuration = { 500, 500, 600, 700 };
        private int[] _laserCooldown = { 500, 350, 200, 100 };

        /// <summary>
        /// Sets the base entity's fields. The boss's own box is left out of all collisions because
        /// the child hurtboxes stand in for its body.
        /// </summary>
        public B_SemiCore()
        {
            Width = 128;
            Height = 128;
            weight = 0;
            // Truncated after scaling, for example 3250 * 1.5 = 4875.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 20;
            alwaysUpdate = true;
            alwaysDraw = true;

            // All collision is turned off for the boss's own 128x128 box. Damage reaches it
            // through the hurtboxes parented in Initialize.
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            pointWorth = PointWorth_Boss;
        }
        /// <summary>
        /// Fixed draw order value returned to the engine for layering.
        /// </summary>
        public override int GetDrawOrder()
        {
            return 190;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        /// <summary>
        /// State property that resets attackTimer and attackPhase only when the state really
        /// changes. Assigning the same state again keeps the current phase running.
        /// </summary>
        private SemiCoreState BossState
        {
            get { return bossState; }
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
        /// History of the last two chosen states, stored as ints. Index 0 is the newest. Both start
        /// at 0, which is Missiles.
        /// </summary>
        private int[] pastBossStates = new int[2];
        /// <summary>
        /// Returns the repeated state when the last two picks were the same, and otherwise 0, so
        /// that callers can avoid a third repeat.
        /// </summary>
        private int StaleBossState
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
        private SemiCoreState LastBossState { get { return (SemiCoreState)pastBossStates[0]; } }
        /// <summary>
        /// Picks a state from the inclusive range minState to maxState by casting random ints to
        /// SemiCoreState, then records it in pastBossStates. Without repeats it redraws up to 32
        /// times while the pick equals the last state, and keeps the last state if every draw
        /// matched. With repeats it redraws only while the pick equals StaleBossState.
        /// </summary>
        private SemiCoreState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            SemiCoreState chosenState = LastBossState;

            if (allowRepeats)
            {
                // Random.Next has an exclusive upper bound, so the + 1 is needed to include
                // maxState. For (1, 3) this gives 1, 2 or 3, which are Thrusters, Nuke and Laser.
                chosenState = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                for (; (int)chosenState == StaleBossState; )
                {
                    chosenState = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                //32 attempts to get a different state than LastBossState, else that IS the new state
                for (int x = 32; chosenState == LastBossState && x > 0; x--)
                {
                    chosenState = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // The history is shifted only after the pick, so LastBossState and StaleBossState
            // above both saw the states from before this call.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)chosenState;
            return chosenState;
        }

        /// <summary>
        /// Sprite-pixel offsets times 4, the draw scale. The container box centre sits at Center
        /// plus (-816, -244).
        /// </summary>
        private Vector2 hbContainer_Position { get { return Center + new Vector2(-204, -61) * 4; } }
        private Vector2 hbCockpit_Position { get { return Center + new Vector2(8, -53) * 4; } }
        /// <summary>
        /// Sizes and places the roof blocker from the room bounds. With a height of 256 and a
        /// centre 128 above BossRoom_MinY, its bottom edge lies exactly on the room's top edge.
        /// This is also the resting height that Update returns the blocker to.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            tunnelRoofBlocker.Width = BossRoom_Width;
            tunnelRoofBlocker.Height = 256;
            tunnelRoofBlocker.Teleport(new Vector2(BossRoom_CenterX, BossRoom_MinY - 128));
        }

        /// <summary>
        /// The nuke hitbox is a separate entity, so it is turned on and off together with the boss.
        /// </summary>
        public override void Deactivate()
        {
            hb_nuke.Deactivate();
            base.Deactivate();
        }
        public override void Activate()
        {
            hb_nuke.Activate();
            base.Activate();
        }
        /// <summary>
        /// Silences the loops by setting volume to 0 instead of releasing them. die calls this.
        /// </summary>
        private void stopAllLoops()
        {
            loopingCue_engine.Volume = 0;
            loopingCue_wheels.Volume = 0;
            loopingCue_thrusters.Volume = 0;
            loopingCue_reticle.Volume = 0;
            loopingCue_turret.Volume = 0;
        }
        /// <summary>
        /// Creates the sounds, child entities and laser, then resets all state. It runs
        /// base.Initialize in the middle, and it has to run before SetBossRoomDimensions, which
        /// uses tunnelRoofBlocker.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP");
            loopingCue_engine.Volume = 1.0f;
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop");
            loopingCue_wheels.Volume = 1.0f;
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop");
            loopingCue_reticle = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Aim Loop");
            loopingCue_turret = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Lazer Turret Move Loop");

            // Created off-screen at -9999. SetBossRoomDimensions gives it its real size and
            // position.
            tunnelRoofBlocker = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(new Vector2(-9999), Vector2.Zero);
            tunnelRoofBlocker.BlocksBullets = true;

            hb_container = MIRIZOEntityEngine.MakeGenericEntity<WE_SemiCore_Hurtbox>(Center, Vector2.Zero);
            hb_container.Width = 1456;
            hb_container.Height = 680;
            // Parenting ties each hurtbox to this boss. Their positions are still set by hand each
            // frame, at the end of Update.
            hb_container.SetParent(this);
            hb_cockpit = MIRIZOEntityEngine.MakeGenericEntity<WE_SemiCore_Hurtbox>(Center, Vector2.Zero);
            hb_cockpit.Width = 256;
            hb_cockpit.Height = 616;
            hb_cockpit.SetParent(this);

            // 200x320 hitbox owned by this boss. It is marked to always update so that it keeps
            // working while it is far off-screen, and it is parked at -9999 until a launch.
            hb_nuke = MIRIZOEntityEngine.Make_EnemyHitbox(200, 320, this, true);
            hb_nuke.MarkAlwaysUpdate();
            hb_nuke.Teleport(new Vector2(-9999));

            laser = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero, Vector2.Zero);
            laser.SetAudio("Semi Core Lazer Load Loop", "Semi Core Lazer Shoot Loop", "Semi Core Lazer cool down loop");
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            // Starts the missile streak count fresh, so the first missiles follow the chance table
            // and do not carry over an old streak.
            unreflectableMissileCounter = 0;
            antiCheeseTimer = MIRIZODifficultyEngine.GetValue(_antiCheeseTime);

            base.Initialize();
            // Set after base.Initialize, so the idle nuke hitbox ends up unreflectable whatever
            // the base call does.
            hb_nuke.ReflectType = ReflectType.Unreflectable;
            flapLerp_jets = 0;
            flapLerp_laser = 0;
            flapLerp_missiles = 0;
            flapLerp_roof = 0;
            cockpitAnimation = RivalCockpitAnimation.Idle;
            cockpit_animFrameX = 0;
            cockpit_animFrameY = 0;
            // -1 means no warning animation. The warning block near the end of Update keeps it at
            // -1 and its timer at 0.
            nukeWarning_animFrameY = -1;

            // If the boss was already in Missiles, the setter would not reset anything, which is
            // why the phase and the timer are zeroed again by hand just below.
            BossState = SemiCoreState.Missiles;
            attackPhase = 0;
            attackTimer = 0;
            shotCounter = 0;
            shotTimer = 0;
        }
        /// <summary>
        /// Plays a medium explosion and takes a fixed 70 reflected damage. The false flag is passed
        /// on to TakeReflectedDamage.
        /// </summary>
        public void HitByReflectedMissile()
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);
            TakeReflectedDamage(70, false);
        }

        /// <summary>
        /// Open amounts from 0 (closed) to 1 (open). Each one blends its flap sprite between the
        /// CLOSED and OPEN positions. They move by FLAP_MOVE_SPEED times TimeSpeed per frame, so a
        /// full open takes about 34 frames at TimeSpeed 1.
        /// </summary>
        private float flapLerp_roof;
        private float flapLerp_missiles;
        private float flapLerp_laser;
        private float flapLerp_jets;
        private const float FLAP_MOVE_SPEED = 0.03f;

        /// <summary>
        /// Milliseconds toward the next background missile. It can go negative after a shot, which
        /// adds the random delay.
        /// </summary>
        private float passiveMissiles_shotTimer;

        /// <summary>
        /// Counts missiles since the last reflectable one, and resets when a reflectable missile is
        /// chosen.
        /// </summary>
        private int unreflectableMissileCounter;
        /// <summary>
        /// Body tilt in radians. Every part position below rotates its offset by this angle around
        /// drawOrigin, or around origin for the wheels.
        /// </summary>
        private float rotationRad;
        private float laserCannon_RotationDeg;
        private float cockpit_animTimer;
        private int cockpit_animFrameX;
        private int cockpit_animFrameY;
        private RivalCockpitAnimation cockpitAnimation;
        /// <summary>
        /// Cleared at the start of every Update. Only the Nuke and Laser states set it back to true
        /// during the frame.
        /// </summary>
        private bool passiveMissiles_okToFire = true;
        /// <summary>
        /// The target that shakeVectorMANUAL eases toward by half the gap each frame. Setting
        /// shakeVectorMANUAL directly, as the landings do with Y = 160, gives a jolt that then
        /// settles.
        /// </summary>
        private Vector2 desiredShakeVectorMANUAL = Vector2.Zero;
        private Vector2 shakeVectorMANUAL = Vector2.Zero;

        /// <summary>
        /// Head sprite row chosen from the arm direction in Update.
        /// </summary>
        private int rival_headFrameY;
        private Vector2 rival_armDirectionVector = Vector2.Zero;
        /// <summary>
        /// Counts down by elapsed time. While it is above 0, rival_ArmFrameX uses the next frame
        /// along.
        /// </summary>
        private float rival_armAnimTimer;

        private float nuke_animTimer;
        private float nukeWarning_animTimer;
        private int nuke_animFrameY;
        /// <summary>
        /// -1 stands for no warning animation. 0 to 3 are rows picked at random.
        /// </summary>
        private int nukeWarning_animFrameY = -1;

        private float jetFlame_animTimer;
        private int jetFlame_animFrameX;
        private float jetParticleTimer;

        private float wheels_animTimer;
        private int wheels_animFrameX;

        private int reticleAnimFrameX;
        private float reticleAnimTimer;
        private float reticleAlpha;
        private Vector2 reticlePosition = Vector2.Zero;
        /// <summary>
        /// Extra distance added to the reticle's draw origin, which spreads its four quarter
        /// sprites apart. It eases to 0 as the reticle locks.
        /// </summary>
        private float reticleOffset = 32;
        private float reticleRotationDeg;
        private ReticleState reticleState;

        /// <summary>
        /// Per-frame update. It first adjusts the sound loops and the shake target, then runs the
        /// current attack state, background missiles and the anti-cheese shot. It then calls
        /// base.Update, and after that handles roof, bumper, hurtbox placement and all animation
        /// counters. Hurtboxes and animation come after base.Update so they use the position moved
        /// this frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            float volume = 1.0f;
            // Wheels go silent once Center is more than 16 above the ground line at BossRoom_MaxY
            // minus two tiles, which is where the boss sits when at home.
            if (Center.Y + 16 < (BossRoom_MaxY - 2 * Game1.TileSize)) { volume = 0.0f; }
            loopingCue_wheels.Update(Center, 0, volume, 15);
            loopingCue_engine.Update(Center, 0, 0.95f, 15);

            // The thruster loop fades 12.5% of the way toward full or silent each frame, so it
            // does not cut in or out at once.
            if (DrawThrusterFlames)
            {
                loopingCue_thrusters.Volume = MathHelper.Lerp(loopingCue_thrusters.Volume, 1.0f, 0.125f);
            }
            else
            {
                loopingCue_thrusters.Volume = MathHelper.Lerp(loopingCue_thrusters.Volume, 0.0f, 0.125f);
            }
            loopingCue_thrusters.Update(Center, Velocity.Y, loopingCue_thrusters.Volume, 15);


            // The reticle loop fades in once the reticle alpha passes 32 out of 255.
            if (reticleAlpha > 32)
            {
                loopingCue_reticle.Volume = MathHelper.Lerp(loopingCue_reticle.Volume, 1.0f, 0.125f);
            }
            else
            {
                loopingCue_reticle.Volume = MathHelper.Lerp(loopingCue_reticle.Volume, 0.0f, 0.125f);
            }
            loopingCue_reticle.Update(reticlePosition, 0, loopingCue_reticle.Volume, 15);

            // Turret movement is the change in angle since last frame, clamped to 1 degree and
            // scaled by 15. For example, a turn of 0.5° gives 7.5, which is above 0.1, so the
            // loop's target volume becomes 1. A still turret fades out 10% per frame.
            float turretMovementEstimate = MathHelper.Clamp(Math.Abs(LaserCannon_RotationDeg - previousTurretRotationDeg), 0, 1) * 15.0f;
            float turretLoopTargetVolume = 0.0f;
            if (turretMovementEstimate > 0.1f) { turretLoopTargetVolume = 1.0f; }
            loopingCue_turret.Update(Laser_Origin, turretMovementEstimate, MathHelper.Lerp(loopingCue_turret.Volume, turretLoopTargetVolume, 0.1f), 15);
            previousTurretRotationDeg = LaserCannon_RotationDeg;

            // Default body bob: no sideways shake and a random vertical target of ±6. States below
            // override this target.
            desiredShakeVectorMANUAL.X = 0;
            desiredShakeVectorMANUAL.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12.0f;

            // Must be cleared before the switch. The background missile block after the switch
            // fires only if a state set it back to true this frame.
            passiveMissiles_okToFire = false;
            switch (BossState)
            {
                // Home state. The boss is pinned at its ground position, the other flaps and the
                // reticle are reset, and the nuke is parked. After that it opens the missile
                // hatch, fires a burst, waits, and picks the next attack.
                case SemiCoreState.Missiles:
                    flapLerp_jets = 0;
                    flapLerp_laser = 0;
                    flapLerp_roof = 0;
                    rotationRad = 0;

                    // Home position: nine tiles in from the right wall and two tiles above the
                    // floor. Thrusters and Reflected snap back here on landing.
                    center = new Vector2(BossRoom_MaxX - 9 * Game1.TileSize, BossRoom_MaxY - 2 * Game1.TileSize);
                    reticlePosition = new Vector2(-9999);
                    reticleState = ReticleState.Inactive;
                    reticleOffset = 32;
                    reticleAlpha = 0;
                    reticleAnimFrameX = 0;
                    reticleAnimTimer = 0;

                    hb_nuke.Teleport(new Vector2(-9999));
                    hb_nuke.ReflectType = ReflectType.Unreflectable;

                    cockpitAnimation = RivalCockpitAnimation.Idle;

                    if (attackPhase == 0)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        // The hatch-open sound plays only when the flap starts from fully closed,
                        // so it is not replayed while the flap is opening.
                        if(flapLerp_missiles <= 0)
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Back Missile Hatch Open", Center);
                        }
                        flapLerp_missiles = MathHelper.Clamp(flapLerp_missiles + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0.0f, 1.0f);
                        attackTimer += elapsedTimeMilliseconds;
                        // Both conditions are needed: the flap fully open and at least _idleWarmup
                        // milliseconds passed. The timer keeps counting from the first frame, so a
                        // long warmup hides the flap's opening time.
                        if (flapLerp_missiles >= 1.0f && attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmup))
                        {
                            flapLerp_missiles = 1.0f;
                            GetNewPlayerTarget();
                            unreflectableMissileCounter = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        // Rolled again every frame for the 50 ms this phase lasts, and only the
                        // last roll is kept. The upper bound is exclusive, so min 4 and max 6
                        // gives 4 or 5 missiles.
                        shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleNumberOfMissilesMin), MIRIZODifficultyEngine.GetValue(_idleNumberOfMissilesMax));
                        // 9999 makes the first missile of phase 2 fire at once.
                        shotTimer = 9999;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 50)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        shotTimer += elapsedTimeMilliseconds;
                        // After each shot the timer restarts between -128 and -1. With the 80 ms
                        // threshold, the next missile follows 81 to 208 ms later.
                        if (shotTimer >= 80)
                        {
                            fireMissile();
                            shotCounter--;
                            shotTimer = Game1.RandomNumber.Next(-128, 0);
                            // Sideways kick of 64 for the recoil. It is reset to 0 on the next
                            // frame at the top of Update.
                            desiredShakeVectorMANUAL.X = 64;
                        }
                        if (shotCounter <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                        {
                            // The close sound plays here only when background missiles are off,
                            // because only then does phase 4 close the hatch.
                            if (MIRIZODifficultyEngine.GetValue(_passiveMissilesEnabled) == false)
                            {
                                MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Close", Center);
                            }
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // With background missiles enabled, the missile flap stays open for the
                        // rest of the fight cycle. Otherwise it closes before the next attack.
                        if (MIRIZODifficultyEngine.GetValue(_passiveMissilesEnabled))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            flapLerp_missiles -= FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;
                            if (flapLerp_missiles <= 0)
                            {
                                flapLerp_missiles = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                    }
                    else
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            // Picks Thrusters, Nuke or Laser, trying to avoid repeating the last
                            // pick. Every attack state below ends by going back to Missiles.
                            BossState = GetRandomBossState(1, 3, false);
                        }
                    }
                    break;
                // Jet attack. The boss opens the jet flaps, shakes while hovering, rams the
                // ceiling, drops back to the floor, and closes the flaps. extraUpdates and weight
                // are reset every frame here and set again by the phases that need them.
                case SemiCoreState.Thrusters:
                    extraUpdates = 0;
                    weight = 0;
                    cockpitAnimation = RivalCockpitAnimation.Idle;

                    if (attackPhase == 0)
                    {
                        // attackTimer starts at 0 after the state change. Setting it to 1 makes
                        // the hatch sound play only on this phase's first frame.
                        if (attackTimer <= 0)
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Jet Hatch Open", Center);
                            attackTimer = 1;
                        }

                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        flapLerp_jets += FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;

                        // Shake grows with the flap opening, up to 24 when fully open.
                        ShakeIntensity = 24 * flapLerp_jets;
                        if (flapLerp_jets >= 1.0f)
                        {
                            flapLerp_jets = 1.0f;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;
                        // Tilts toward 1° while climbing 1 pixel per scaled frame, with strong
                        // random shake in both axes.
                        rotationRad = MathHelper.Lerp(rotationRad, MathHelper.ToRadians(1), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        center.Y -= 1 * MIRIZOTimeEngine.TimeSpeed;
                        desiredShakeVectorMANUAL.X = (Game1.RandomNumber.NextFloat() - 0.5f) * 32.0f;
                        desiredShakeVectorMANUAL.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 32.0f;
                        ShakeIntensity = 32;

                        int warmup = MIRIZODifficultyEngine.GetValue(_thrusterWarmup);
                        // This player type always gets a 1000 ms hover, whatever the difficulty.
                        if (Game1.Player is Player_Valentine) { warmup = 1000; }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > warmup)
                        {
                            // Snaps the tilt to 7.5° at liftoff. The next phase eases it back to
                            // 0.
                            rotationRad = MathHelper.ToRadians(7.5f);

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;
                        rotationRad = MathHelper.Lerp(rotationRad, MathHelper.ToRadians(0), 0.25f * MIRIZOTimeEngine.TimeSpeed);
                        // Upward speed from the table. With extraUpdates = 2, the base update
                        // appears to move the boss extra times each frame.
                        velocity.Y = -MIRIZODifficultyEngine.GetValue(_thrusterRiseSpeedOneThird);
                        extraUpdates = 2;

                        // The stop is triggered early by the distance the boss could still cover
                        // this frame. For example, a speed of 18 with 2 extra updates gives 18 * 2
                        // + 8 = 44, so the boss stops once the container top is within 44 of the
                        // ceiling.
                        if (hb_container.MinY < BossRoom_MinY + Math.Abs(velocity.Y) * extraUpdates + 8)
                        {
                            // Snaps Center so the container top sits exactly on BossRoom_MinY. The
                            // container's top-to-centre distance is kept, but the container's
                            // position is from last frame.
                            center.Y = BossRoom_MinY + Math.Abs(hb_container.MinY - Center.Y);
                            velocity = Vector2.Zero;
                            extraUpdates = 0;
                            rotationRad = 0;

                            MIRIZOAudioEngine.PlaySound("Semi Core Hit Ceiling", Center, 1.0f, -99, true);
                            MIRIZOAudioEngine.PlaySound("Kitty Chopper Car Hit Ground", Center, 1.0f, -99, true);
                            Game1.Camera.Shake(100, 0.975f);

                            attackPhase++;
                            attackTimer = 0;
                        }

                        // Every active missile above the container top (with 32 of margin) and
                        // inside the body's horizontal span is exploded. This clears missiles from
                        // the path of the rising body.
                        foreach (B_SemiCore_Missile missile in MIRIZOEntityEngine.FindAllActive<B_SemiCore_Missile>())
                        {
                            if (missile.Center.X > hb_container.MinX && missile.Center.X < hb_cockpit.MaxX && missile.Center.Y > hb_container.MinY - 32)
                            {
                                MIRIZOAudioEngine.PlaySound("Explosion Medium", missile.Center, 0.8f);
                                missile.KillMe();
                            }
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250)
                        {
                            // Sets the flaps just below the 0.95 flame threshold, so the flames
                            // and jet particles stop while the flaps still look open during the
                            // fall.
                            flapLerp_jets = 0.925f;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // Weight 3 lets the base update pull the boss down, and no extra updates
                        // are used while falling.
                        weight = 3;
                        extraUpdates = 0;

                        // Landing is detected once Center passes the home ground line. The boss is
                        // then stopped, jolted down by 160 of manual shake, and snapped back to
                        // its home position.
                        if (Center.Y > BossRoom_MaxY - 2 * Game1.TileSize)
                        {
                            velocity = Vector2.Zero;
                            extraUpdates = 0;
                            weight = 0;
                            Game1.Camera.Shake(64, 0.95f);
                            shakeVectorMANUAL.Y = 160;
                            MIRIZOAudioEngine.PlaySound("Semi Core Wheels land on ground", Center, 1.0f, -99, true);
                            center = new Vector2(BossRoom_MaxX - 9 * Game1.TileSize, BossRoom_MaxY - 2 * Game1.TileSize);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_thrusterCooldown))
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Jet Hatch Close", Center);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        // Closes the jet flaps. The state changes only after they are fully shut
                        // and after another 100 ms.
                        flapLerp_jets -= FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;
                        if (flapLerp_jets <= 0)
                        {
                            flapLerp_jets = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            BossState = SemiCoreState.Missiles;
                        }
                    }
                    break;
                // Nuke attack. The roof hatch opens and a reticle aims above a point 800 left of
                // the body. After a warmup the nuke hitbox rises through the ceiling, and a row of
                // explosions then spreads outward from the room centre. Background missiles may
                // fire during the whole state.
                case SemiCoreState.Nuke:
                    cockpitAnimation = RivalCockpitAnimation.Idle;
                    // Allows background missiles for every frame spent in this state.
                    passiveMissiles_okToFire = true;

                    if (attackPhase == 0)
                    {
                        if (attackTimer <= 0)
                        {
                            attackTimer = 1;
                            MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Hatch Open", Center);

                            // The laugh is skipped when Game1.IsRivalInUse, which also hides the
                            // cockpit sprite in Draw.
                            if (!Game1.IsRivalInUse)
                            {
                                MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                            }                            
                        }

                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        desiredShakeVectorMANUAL.X = (Game1.RandomNumber.NextFloat() - 0.5f) * 16.0f;
                        desiredShakeVectorMANUAL.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 16.0f;

                        // Seeds the explosion ring for phase 4: the first pair at ±224 from
                        // centre, with the first pair due at once.
                        shotCounter = 1;
                        shotTimer = 9999;
                        flapLerp_roof = MathHelper.Clamp(flapLerp_roof + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0.0f, 1.0f);
                        attackTimer += elapsedTimeMilliseconds;

                        // The reticle starts to fade in 250 ms into the phase. Its alpha goes up
                        // by 16 per scaled frame, and its spread eases to 0 at 15% per frame.
                        if (attackTimer > 250)
                        {
                            if (reticleAlpha <= 0)
                            {
                                reticleAlpha = 1;
                                MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear");
                            }
                            reticleAlpha = MathHelper.Clamp(reticleAlpha + 16 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                            reticleOffset = MathHelper.Lerp(reticleOffset, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        // While the hatch opens, the reticle sits on the closed roof flap
                        // position. Phase 1 then moves it from there.
                        reticlePosition = flapRoof_Position_CLOSED;
                        reticleState = ReticleState.Inactive;

                        // Moves on only when the roof flap is fully open and the reticle spread is
                        // nearly closed. From 32, easing at 15% per frame reaches 0.2 after about
                        // 32 frames, and the flap needs about 34.
                        if (flapLerp_roof >= 1.0f && reticleOffset <= 0.2f)
                        {
                            flapLerp_roof = 1.0f;
                            reticleOffset = 0;

                            // The nuke uses the player's matching colour by default. With the
                            // engine's unreflectable chance it uses the opposite colour instead,
                            // which decides whether a perfect reflect can work. The warning
                            // particle and blink sound show the choice.
                            ReflectType chosenReflectibility = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                chosenReflectibility = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            hb_nuke.ReflectType = chosenReflectibility;
                            makeParticle_ReflectWarning(flapRoof_Position, 3, hb_nuke.ReflectType);
                            MIRIZOAudioEngine.PlaySound("Semi Core Warning Blink", Center, 1.0f, -99, true);

                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        desiredShakeVectorMANUAL.X = (Game1.RandomNumber.NextFloat() - 0.5f) * 24.0f;
                        desiredShakeVectorMANUAL.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 24.0f;

                        // The reticle aims at the ceiling, 800 left of the shaken body centre.
                        // That is the same X the nuke hitbox is later placed at, so the reticle
                        // marks where the nuke will leave.
                        float reticleTargetingSpeed = 24;
                        Vector2 offsetTarget = new Vector2(drawOrigin.X - 800, BossRoom_MinY);
                        Vector2 vectorFromTarget = reticlePosition - offsetTarget;
                        // The reticle moves 24 per scaled frame. It snaps onto the target once it
                        // is within twice that step, so it cannot overshoot back and forth.
                        if (vectorFromTarget.Length() > reticleTargetingSpeed * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            reticlePosition += MIRIZOUtility.NormalizedVectorFacingTarget(reticlePosition, offsetTarget) * reticleTargetingSpeed * MIRIZOTimeEngine.TimeSpeed;
                            ReticleRotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            // The 200 ms settle time starts only once the reticle has arrived,
                            // because the timer runs only in this branch.
                            reticlePosition = offsetTarget;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 200)
                            {
                                MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm");
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;
                        reticleState = ReticleState.Active;

                        attackTimer += elapsedTimeMilliseconds;
                        // At launch the nuke hitbox appears 320 above the body's draw origin, and
                        // the body gets a downward jolt of 96.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeWarmup))
                        {
                            shakeVectorMANUAL.Y = 96;
                            hb_nuke.Teleport(new Vector2(drawOrigin.X - 800, drawOrigin.Y - 320));
                            MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Launch", Center,  1.0f, -99, true);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;
                        reticlePosition = new Vector2(-9999);
                        reticleState = ReticleState.Inactive;

                        // The nuke rises straight up at a fixed X. Its Y is read back from the
                        // hitbox each frame.
                        hb_nuke.Teleport(new Vector2(drawOrigin.X - 800, hb_nuke.Center.Y - MIRIZODifficultyEngine.GetValue(_nukeRiseSpeed) * MIRIZOTimeEngine.TimeSpeed));
                        // Counts as through the ceiling once the nuke top is 64 above
                        // BossRoom_MinY. It then explodes at ceiling height, is parked, and is
                        // made unreflectable again.
                        if (hb_nuke.MinY < BossRoom_MinY - 64)
                        {
                            MakeParticle_FinalExplosion(new Vector2(hb_nuke.Center.X, BossRoom_MinY), false, 256, true);
                            hb_nuke.Teleport(new Vector2(-9999));
                            hb_nuke.ReflectType = ReflectType.Unreflectable;
                            Game1.Camera.Shake(128, 0.975f);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        shotTimer += elapsedTimeMilliseconds;
                        if (shotTimer >= 64)
                        {
                            // Each 64 ms tick spawns two explosions at BossRoom_MinY + 64, placed
                            // symmetrically at shotCounter * 224 to the left and right of the room
                            // centre.
                            EnemyBullet_Explosion newShot = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(BossRoom_CenterX + (shotCounter) * (224), BossRoom_MinY + 64), Vector2.Zero);
                            newShot.SetParameters(256, 256, 10, true);
                            newShot = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(BossRoom_CenterX - (shotCounter) * (224), BossRoom_MinY + 64), Vector2.Zero);
                            newShot.SetParameters(256, 256, 10, true);
                            shotTimer = 0;
                            shotCounter++;
                        }
                        // Integer division. For a room 2240 wide: 2240 / 2 / 224 + 1 = 6. So pairs
                        // 1 through 6 are spawned, and the phase ends when the counter reaches 7,
                        // about 384 ms later.
                        int maxShotCounter = BossRoom_Width / 2 / (224) + 1;
                        if (shotCounter > maxShotCounter)
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Hatch Close", Center);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        // Closes the roof flap, then the last phase waits _nukeCooldown before
                        // going back to Missiles.
                        flapLerp_roof -= FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;
                        if (flapLerp_roof <= 0)
                        {
                            flapLerp_roof = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeCooldown))
                        {
                            BossState = SemiCoreState.Missiles;
                        }
                    }
                    break;
                // Laser attack. The laser flap opens with the turret at a fixed angle. Then the
                // reticle tracks the player while the turret follows it. The laser then fires, the
                // boss waits through warmup, fire time and cooldown, and the flap closes.
                // Background missiles may fire throughout.
                case SemiCoreState.Laser:
                    cockpitAnimation = RivalCockpitAnimation.Idle;
                    passiveMissiles_okToFire = true;

                    if (attackPhase == 0)
                    {
                        if (attackTimer <= 0)
                        {
                            // Because this sets 0 again instead of 1, the sound check relies on
                            // the timer increase further down to stop the sound from replaying on
                            // later frames.
                            attackTimer = 0;
                            MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Open", Center);
                        }

                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        // Starting turret angle. Laser_DirectionVector rotates (0, -1) by this
                        // angle, so 140° points down and to the right.
                        LaserCannon_RotationDeg = 140;
                        flapLerp_laser = MathHelper.Clamp(flapLerp_laser + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0.0f, 1.0f);
                        attackTimer += elapsedTimeMilliseconds;

                        if (attackTimer > 250)
                        {
                            if (reticleAlpha <= 0)
                            {
                                reticleAlpha = 1;
                                MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear");
                            }
                            reticleAlpha = MathHelper.Clamp(reticleAlpha + 16 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                            reticleOffset = MathHelper.Lerp(reticleOffset, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        reticlePosition = laser_Position;
                        reticleState = ReticleState.Inactive;

                        // Same gate as the Nuke opening: the flap fully open and the reticle
                        // spread under 0.2. Then a new player target is picked for tracking.
                        if (flapLerp_laser >= 1.0f && reticleOffset <= 0.2f)
                        {
                            flapLerp_laser = 1.0f;
                            reticleOffset = 0;
                            GetNewPlayerTarget();
                            attackTimer = 0;
                            attackPhase++;
                        }

                    }
                    else if (attackPhase == 1)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        float reticleTargetingSpeed = 24;
                        // Same approach-and-snap as the nuke reticle, but the target is
                        // PlayerTarget.Center, which moves. The reticle chases the player for the
                        // whole targeting time.
                        Vector2 vectorFromTarget = reticlePosition - PlayerTarget.Center;
                        if (vectorFromTarget.Length() > reticleTargetingSpeed * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            reticlePosition += MIRIZOUtility.NormalizedVectorFacingTarget(reticlePosition, PlayerTarget.Center) * reticleTargetingSpeed * MIRIZOTimeEngine.TimeSpeed;
                            ReticleRotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            reticlePosition = PlayerTarget.Center;
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // After targeting, the laser is fired from the turret tip in the current
                        // direction with ReflectType.Yellow. The laser entity gets the warmup and
                        // fire durations plus a 500 value.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserTargetingDuration))
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm");
                            laser.Fire(Laser_Origin, Laser_DirectionVector, ReflectType.Yellow, MIRIZODifficultyEngine.GetValue(_laserWarmup), MIRIZODifficultyEngine.GetValue(_laserFireDuration), 500);
                            attackPhase++;
                            attackTimer = 0;
                        }

                        // The turret turns to face from its pivot to the reticle, not straight at
                        // the player. So it lags by the reticle's speed limit.
                        LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, reticlePosition)));
                    }
                    else if (attackPhase == 2)
                    {
                        reticleState = ReticleState.Active;

                        attackTimer += elapsedTimeMilliseconds;
                        // The reticle goes active and animates faster during warmup, then is moved
                        // off-screen when the warmup ends.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserWarmup))
                        {
                            reticlePosition = new Vector2(-9999);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        reticlePosition = new Vector2(-9999);

                        attackTimer += elapsedTimeMilliseconds;
                        // Waits through the fire time plus the cooldown. The camera shakes only
                        // during the first _laserFireDuration milliseconds, while the beam is
                        // firing.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserFireDuration) + MIRIZODifficultyEngine.GetValue(_laserCooldown))
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Close", Center);
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackTimer < MIRIZODifficultyEngine.GetValue(_laserFireDuration))
                        {
                            Game1.Camera.Shake(48, 0.95f);
                        }
                    }
                    else
                    {
                        // Closes the laser flap and returns to Missiles as soon as it is shut,
                        // with no extra wait.
                        flapLerp_laser -= FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;
                        if (flapLerp_laser <= 0)
                        {
                            flapLerp_laser = 0;
                            BossState = SemiCoreState.Missiles;
                        }
                    }

                    // Runs on every Laser frame after the phase logic, so the beam's origin and
                    // direction follow the turret's rotation and the body's shake and tilt.
                    laser.LaserOrigin = Laser_Origin;
                    laser.LaserDirection = Laser_DirectionVector;
                    break;
                // Runs after a successful perfect reflect of the nuke. The nuke falls back onto
                // the boss, deals 10% of max health, knocks the boss up, clears missiles, and the
                // boss falls back to the ground.
                case SemiCoreState.Reflected:
                    cockpitAnimation = RivalCockpitAnimation.Damaged;
                    weight = 0;

                    if (attackPhase == 0)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        // The nuke falls at 50 per scaled frame at the same X it was launched
                        // from. Impact is when its top passes the launch height of 320 above the
                        // draw origin.
                        hb_nuke.Teleport(new Vector2(drawOrigin.X - 800, hb_nuke.Center.Y + 50 * MIRIZOTimeEngine.TimeSpeed));
                        if (hb_nuke.MinY > drawOrigin.Y - 320)
                        {
                            hb_nuke.Teleport(new Vector2(-9999));
                            weight = 3;
                            // Weight 3 with an upward speed of 30 gives a hop. Phase 1 then uses
                            // weight 4 for the fall.
                            velocity.Y = -30;

                            // Damage is a tenth of max health, truncated, for example 3250 gives
                            // 325. The true flag is passed on to TakeReflectedDamage.
                            TakeReflectedDamage((int)(MaxHealth * 0.1f), true);

                            if (!Game1.IsRivalInUse)
                            {
                                MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", Center);
                            }
                            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Center);

                            // Goes through all missiles, including inactive ones, and explodes
                            // only those still alive.
                            foreach (B_SemiCore_Missile missile in MIRIZOEntityEngine.FindAll<B_SemiCore_Missile>())
                            {
                                if (missile.Alive)
                                {
                                    missile.KillMe();
                                }
                            }

                            rotationRad = MathHelper.ToRadians(7.5f);
                            Game1.Camera.Shake(128, 0.975f);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        // Falling with weight 4 while the 7.5° tilt eases back toward 0.
                        weight = 4;
                        extraUpdates = 0;

                        rotationRad = MathHelper.Lerp(rotationRad, MathHelper.ToRadians(0), 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // Same landing rule as the Thrusters drop: stop, jolt, sound, and snap to
                        // the home position.
                        if (Center.Y > BossRoom_MaxY - 2 * Game1.TileSize)
                        {
                            velocity = Vector2.Zero;
                            weight = 0;
                            Game1.Camera.Shake(64, 0.95f);
                            MIRIZOAudioEngine.PlaySound("Semi Core Wheels land on ground", Center, 1.0f, -99, true);
                            shakeVectorMANUAL.Y = 160;
                            rotationRad = 0;
                            center = new Vector2(BossRoom_MaxX - 9 * Game1.TileSize, BossRoom_MaxY - 2 * Game1.TileSize);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        // The roof flap is still open from the Nuke state and closes here.
                        flapLerp_roof -= FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed;
                        if (flapLerp_roof <= 0)
                        {
                            flapLerp_roof = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            BossState = SemiCoreState.Missiles;
                        }
                    }
                    break;
            }

            // Background missiles fire only while the difficulty enables them and the current
            // state allowed them this frame. The cooldown is at least 200 ms and the variance at
            // least 175.
            if (MIRIZODifficultyEngine.GetValue(_passiveMissilesEnabled) && passiveMissiles_okToFire)
            {
                int missileCooldown = MIRIZODifficultyEngine.GetValue(_passiveMissilesCooldown);
                // For example, at index 3 the cooldown is 300 and the variance 250. After a shot
                // the timer restarts at -250 to -1, so the next shot comes 301 to 550 ms later.
                if (missileCooldown < 200) { missileCooldown = 200; }
                int variance = MIRIZODifficultyEngine.GetValue(_passiveMissilesCooldownVariance);
                if (variance < 175) { variance = 175; }

                passiveMissiles_shotTimer += elapsedTimeMilliseconds;
                if (passiveMissiles_shotTimer >= missileCooldown)
                {
                    fireMissile();
                    passiveMissiles_shotTimer = Game1.RandomNumber.Next(-variance, 0);
                }
            }
            else
            {
                // While blocked, the timer is held at 9999, so the first frame that allows
                // missiles fires one at once.
                passiveMissiles_shotTimer = 9999;
            }

            // Anti-cheese shot. In Missiles, Laser or Nuke, a player of the two listed types who
            // stands right of hb_cockpit.MaxX - 64 drains the timer. The cockpit switches to
            // Shooting and fires blasts once the timer runs out. In every other case the timer
            // refills by 4 per frame, up to _antiCheeseTime.
            if (BossState == SemiCoreState.Missiles || BossState == SemiCoreState.Laser || BossState == SemiCoreState.Nuke)
            {
                if (Game1.Player is Player_Valentine || Game1.Player is Player_ClawedGirl)
                {
                    if (Game1.Player.Center.X > hb_cockpit.MaxX - 64)
                    {
                        cockpitAnimation = RivalCockpitAnimation.Shooting;

                        // Drains 16 per frame whatever the frame time. From 1000 it takes 63
                        // frames to reach 0.
                        antiCheeseTimer -= 16;
                        if (antiCheeseTimer <= 0)
                        {
                            // Blasts are usually the opposite colour to the player, with a 25%
                            // chance of the matching colour.
                            ReflectType chosenReflectibility = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            if (MIRIZOUtility.GetRandomBool(25))
                            {
                                chosenReflectibility = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            }
                            // Fired from the muzzle along the arm direction, spread randomly by
                            // -15° to +15°.
                            Enemy.FireBullet(rival_MuzzlePosition, rival_MuzzlePosition + Vector2.Transform(rival_armDirectionVector, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-15, 16)))), false, 20, BulletStyle.Blast96, chosenReflectibility, 0, "AUTO", true);
                            // Random.Next upper bound is exclusive, so this restarts at 96 to 191.
                            // At 16 per frame, the next blast comes 6 to 12 frames later.
                            antiCheeseTimer = Game1.RandomNumber.Next(96, 192);
                        }
                    }
                    else
                    {
                        antiCheeseTimer = (int)MathHelper.Clamp(antiCheeseTimer + 4, 0, MIRIZODifficultyEngine.GetValue(_antiCheeseTime));
                    }
                }
                else
                {
                    antiCheeseTimer = (int)MathHelper.Clamp(antiCheeseTimer + 4, 0, MIRIZODifficultyEngine.GetValue(_antiCheeseTime));
                }
            }
            else
            {
                antiCheeseTimer = (int)MathHelper.Clamp(antiCheeseTimer + 4, 0, MIRIZODifficultyEngine.GetValue(_antiCheeseTime));
            }

            // The base update runs here, after the states have set velocity, weight and
            // extraUpdates, and before the hurtboxes are moved to the new Center.
            base.Update(elapsedTimeMilliseconds);

            //ROOF BLOCKER
            int restingRoofHeight = BossRoom_MinY - 128;
            // Player one is checked first, and player two only when player one is not under the
            // body's span. The blocker sits 152 above the container top, at the height where its
            // bottom edge is 24 above the container top. It is kept between BossRoom_MinY - 320
            // and its resting height.
            if (Game1.Player.Center.X > hb_container.MinX && Game1.Player.Center.X < hb_cockpit.MaxX)
            {
                // The clamp keeps it at rest until the container top is within 152 of the ceiling.
                // From then on it lifts with the body, up to 320 above the ceiling.
                tunnelRoofBlocker.Teleport(new Vector2(BossRoom_CenterX, MathHelper.Clamp(hb_container.MinY - tunnelRoofBlocker.Height / 2 - 144 - 8, BossRoom_MinY - 320, restingRoofHeight)));
                // Environmental damage needs all of these at once: the body not falling, the
                // blocker lifted more than 64 above rest (the container top within 88 of the
                // ceiling), and the player above the cockpit inside the body's span or fully above
                // the room.
                if (Velocity.Y <= 0 && tunnelRoofBlocker.Center.Y < restingRoofHeight - 64 && ((Game1.Player.Center.Y < hb_cockpit.MinY && Game1.Player.Center.X > hb_container.MinX && Game1.Player.Center.X < hb_cockpit.MaxX) || Game1.Player.MaxY < BossRoom_MinY))
                {
                    Game1.Player.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, Vector2.Zero);
                }
            }
            else if (Game1.IsCoop && Game1.PlayerTwo.Center.X > hb_container.MinX && Game1.PlayerTwo.Center.X < hb_cockpit.MaxX)
            {
                tunnelRoofBlocker.Teleport(new Vector2(BossRoom_CenterX, MathHelper.Clamp(hb_container.MinY - tunnelRoofBlocker.Height / 2 - 144 - 8, BossRoom_MinY - 320, restingRoofHeight)));
                if (Velocity.Y <= 0 && tunnelRoofBlocker.Center.Y < restingRoofHeight - 64 && ((Game1.PlayerTwo.Center.Y < hb_cockpit.MinY && Game1.PlayerTwo.Center.X > hb_container.MinX && Game1.PlayerTwo.Center.X < hb_cockpit.MaxX) || Game1.PlayerTwo.MaxY < BossRoom_MinY))
                {
                    Game1.PlayerTwo.TakeDamage(MIRIZODifficultyEngine.GetValue(DifficultyValue.EnvironmentalDamage), 16, Vector2.Zero);
                }
            }
            else
            {
                tunnelRoofBlocker.Teleport(new Vector2(BossRoom_CenterX, restingRoofHeight));
            }

            // Bumper: a player whose bottom is below the container bottom and who overlaps the
            // body's horizontal span is pushed out on the nearer side. The midpoint between
            // container.MinX and cockpit.MaxX decides which side.
            if (Game1.Player.MaxY > hb_container.MaxY)
            {
                if (Game1.Player.MaxX > hb_container.MinX && Game1.Player.MinX < hb_cockpit.MaxX)
                {
                    float midpointOfBumper = MathHelper.Lerp(hb_container.MinX, hb_cockpit.MaxX, 0.5f);
                    if (Game1.Player.Center.X < midpointOfBumper)
                    {
                        Game1.Player.Teleport(new Vector2(hb_container.MinX - Game1.Player.Width / 2, Game1.Player.Center.Y));
                    }
                    else
                    {
                        Game1.Player.Teleport(new Vector2(hb_cockpit.MaxX + Game1.Player.Width / 2, Game1.Player.Center.Y));
                    }
                }
            }
            if (Game1.PlayerTwo.MaxY > hb_container.MaxY)
            {
                if (Game1.PlayerTwo.MaxX > hb_container.MinX && Game1.PlayerTwo.MinX < hb_cockpit.MaxX)
                {
                    float midpointOfBumper = MathHelper.Lerp(hb_container.MinX, hb_cockpit.MaxX, 0.5f);
                    if (Game1.PlayerTwo.Center.X < midpointOfBumper)
                    {
                        Game1.PlayerTwo.Teleport(new Vector2(hb_container.MinX - Game1.PlayerTwo.Width / 2, Game1.PlayerTwo.Center.Y));
                    }
                    else
                    {
                        Game1.PlayerTwo.Teleport(new Vector2(hb_cockpit.MaxX + Game1.PlayerTwo.Width / 2, Game1.PlayerTwo.Center.Y));
                    }
                }
            }

            // Hurtboxes are moved only after base.Update has moved Center, so their boxes match
            // the boss's position at the end of this frame.
            hb_container.Teleport(hbContainer_Position);
            hb_cockpit.Teleport(hbCockpit_Position);
            // Damaged adds half the frame time again, so it steps every about 83 ms instead of
            // every 125.
            cockpit_animTimer += elapsedTimeMilliseconds;
            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;
            }

            if (rival_armAnimTimer > 0)
            {
                rival_armAnimTimer -= elapsedTimeMilliseconds;
            }

            // Every 125 ms the current animation moves to its next frame. Idle uses 4 frames in
            // row 0, Damaged 3 in row 1, Laughing 3 in row 2, and Shooting 2 in row 3.
            if (cockpit_animTimer >= 125)
            {
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 3)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        cockpit_animFrameY = 1;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Laughing:
                        cockpit_animFrameY = 2;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    // Fiddling picks a random frame. 0 to 2 are used directly from row 0. 3 to 5
                    // become column 3 with row 1 or 2. So half the ticks show one of the last two.
                    case RivalCockpitAnimation.Fiddling:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if (cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        cockpit_animFrameY = 3;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 1)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                }
                cockpit_animTimer = 0;
            }
            // Clamped every frame, not only on ticks. A frame left over from another animation,
            // such as row 3 from Shooting, could otherwise point outside the new animation's range
            // until the next tick.
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = 0;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 1;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                cockpit_animFrameY = 3;
            }

            // Lerp weighted 0.15 toward the current direction, so the arm moves 85% of the way
            // toward the player each frame at TimeSpeed 1. The direction is not normalized here,
            // so SafeNormalize is used where a unit vector is needed.
            rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, PlayerTarget.Center), rival_armDirectionVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            // The head row comes from the dot product of the arm direction with straight up (0,
            // -1). Above 0.9 is near up and below -0.9 is near down. Otherwise the arm's X sign
            // picks left or right, |dot| < 0.4 means level, and the dot's sign splits up-angled
            // from down-angled.
            float rival_dot = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));
            if (rival_dot > 0.9f)
            {
                rival_headFrameY = 1;
            }
            else if (rival_dot < -0.9)
            {
                rival_headFrameY = 6;
            }
            else if (rival_armDirectionVector.X < 0)
            {
                if (Math.Abs(rival_dot) < 0.4f)
                {
                    rival_headFrameY = 3;
                }
                else if (rival_dot > 0)
                {
                    rival_headFrameY = 0;
                }
                else
                {
                    rival_headFrameY = 5;
                }
            }
            else
            {
                if (Math.Abs(rival_dot) < 0.4f)
                {
                    rival_headFrameY = 4;
                }
                else if (rival_dot > 0)
                {
                    rival_headFrameY = 2;
                }
                else
                {
                    rival_headFrameY = 7;
                }
            }
            // The reticle advances every 200 ms, three times faster while active. Active cycles
            // frames 2 and 3, inactive cycles frames 0 and 1, and an out-of-range frame resets to
            // the first frame of its pair.
            reticleAnimTimer += elapsedTimeMilliseconds;
            if (reticleState == ReticleState.Active)
            {
                reticleAnimTimer += elapsedTimeMilliseconds * 2.0f;
            }
            if (reticleAnimTimer >= 200)
            {
                reticleAnimFrameX++;
                reticleAnimTimer = 0;
            }
            if (reticleState == ReticleState.Active)
            {
                if (reticleAnimFrameX < 2) { reticleAnimFrameX = 2; }
                if (reticleAnimFrameX > 3) { reticleAnimFrameX = 2; }
            }
            else
            {
                if (reticleAnimFrameX < 0) { reticleAnimFrameX = 0; }
                if (reticleAnimFrameX > 1) { reticleAnimFrameX = 0; }
            }

            // Constant slow spin of 1.5° per scaled frame, added to any faster spin from the
            // tracking phases.
            ReticleRotationDeg += 1.5f * MIRIZOTimeEngine.TimeSpeed;
            // Eases the manual shake half the way toward its target each frame. The target is
            // reset at the top of Update, so spikes such as 160 on landing settle over a few
            // frames.
            shakeVectorMANUAL = Vector2.Lerp(shakeVectorMANUAL, desiredShakeVectorMANUAL, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            // The wheels alternate between 2 frames every ~31 ms, and the jet flames cycle 3
            // frames every 20 ms.
            wheels_animTimer += elapsedTimeMilliseconds;
            if (wheels_animTimer > 31)
            {
                wheels_animFrameX++;
                if (wheels_animFrameX > 1)
                {
                    wheels_animFrameX = 0;
                }
                wheels_animTimer = 0;
            }

            jetFlame_animTimer += elapsedTimeMilliseconds;
            if (jetFlame_animTimer >= 20)
            {
                jetFlame_animFrameX++;
                if (jetFlame_animFrameX > 2)
                {
                    jetFlame_animFrameX = 0;
                }
                jetFlame_animTimer = 0;
            }

            // Jet particles are spawned only while the flames are drawn, with the flap at 0.95 or
            // more.
            if (DrawThrusterFlames)
            {
                makeJetParticles(elapsedTimeMilliseconds);
            }
            
            // Cycles the 3 nuke sprite rows. While the nuke is above the container top, each tick
            // also leaves a fire-trail particle at its bottom edge, up to 96 to either side of its
            // centre.
            nuke_animTimer += elapsedTimeMilliseconds;
            if (nuke_animTimer > 31)
            {
                nuke_animFrameY++;
                if (nuke_animFrameY > 2)
                {
                    nuke_animFrameY = 0;
                }
                if (hb_nuke.MaxY < hb_container.MinY)
                {
                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(new Vector2(hb_nuke.Center.X + Game1.RandomNumber.Next(-96, 96), hb_nuke.MaxY), new Vector2(0, 16), false, true);
                }
                nuke_animTimer = 0;
            }

            // Warning animation. Any negative value is normalized to -1 with the timer held at 0.
            // From 0 to 3, every 64 ms it draws a new random row that differs from the current
            // one.
            if (nukeWarning_animFrameY < 0)
            {
                nukeWarning_animFrameY = -1;
                nukeWarning_animTimer = 0;
            }
            else
            {
                nukeWarning_animTimer += elapsedTimeMilliseconds;
                if (nukeWarning_animTimer >= 64)
                {
                    int lastFrame = nukeWarning_animFrameY;
                    for (; lastFrame == nukeWarning_animFrameY; )
                    {
                        nukeWarning_animFrameY = Game1.RandomNumber.Next(0, 4);
                    }
                    nukeWarning_animTimer = 0;
                }
            }
        }
        /// <summary>
        /// Spawns one boss missile at one of three cannon mouths, chosen at random, with a reflect
        /// type, then plays the spawn effect and the launch sound. When reflectable missiles are
        /// off for the difficulty, the missile stays Unreflectable. Otherwise it becomes
        /// reflectable by chance or once the streak limit is passed, and uses the player's matching
        /// or opposite colour.
        /// </summary>
        private void fireMissile()
        {
            ReflectType reflectType = ReflectType.Unreflectable;
            if (MIRIZODifficultyEngine.GetValue(_firesReflectableMissiles))
            {
                unreflectableMissileCounter++;
                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_unreflectableMissileChance)) || unreflectableMissileCounter > MIRIZODifficultyEngine.GetValue(_maxConsecUnreflectMissiles))
                {
                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                    {
                        reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                    }
                    // Starts counting a new streak after a reflectable missile.
                    unreflectableMissileCounter = 0;
                }
            }
            B_SemiCore_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<B_SemiCore_Missile>(Vector2.Zero, Vector2.Zero);
            // The missile gets the room bounds, just as the boss has them.
            missile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            missile.MakeReflectable(reflectType);
            // Random.Next(0, 3) gives 0, 1 or 2 for the top, middle and bottom cannons, with equal
            // odds.
            int shotNum = Game1.RandomNumber.Next(0, 3);
            if (shotNum == 0)
            {
                missile.Teleport(missileCannonT_Position);
            }
            else if (shotNum == 1)
            {
                missile.Teleport(missileCannonM_Position);
            }
            else
            {
                missile.Teleport(missileCannonB_Position);
            }

            MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(missile.Center, Vector2.Zero);
            // The sound always plays at the middle cannon, whichever cannon was used.
            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", missileCannonM_Position, 0.9f);
            unreflectableMissileCounter++;
        }
        /// <summary>
        /// Handles a perfect reflect. The nuke becomes unreflectable first, so it cannot be
        /// reflected twice. If the reflect direction is not accurate enough against straight up, it
        /// returns with no further effect. Otherwise it adds 4 lag frames and switches to
        /// Reflected, whose phase 0 brings the nuke back down onto the boss.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            hb_nuke.ReflectType = ReflectType.Unreflectable;

            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, new Vector2(0, -1)))
            {
                return;
            }

            GameState_Playing.GetInstance().AddLagFrames(4);

            BossState = SemiCoreState.Reflected;
            base.WasReflected_Perfect(reflectDirection, player);
        }
        /// <summary>
        /// Plays the hit sound, then passes the damage on to the base handling.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Semi Core Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// Death cleanup. It removes the hurtboxes and laser, parks the nuke, dismisses enemy
        /// bullets, explodes live missiles and silences the loops before base.die. Only then does
        /// it spawn the outro entity at the boss centre with the same room bounds.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            hb_container.KillMe();
            hb_cockpit.KillMe();
            hb_nuke.Teleport(new Vector2(-9999));
            laser.KillMe();
            Boss.DismissEnemyBullets();
            foreach (B_SemiCore_Missile missile in MIRIZOEntityEngine.FindAll<B_SemiCore_Missile>())
            {
                if (missile.Alive)
                {
                    missile.KillMe();
                }
            }
            Game1.Camera.Shake(80, 0.95f);
            if (!Game1.IsRivalInUse)
            {
                MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", Center);
            }

            stopAllLoops();
            base.die(killedByPlayer);
            var outro = MIRIZOEntityEngine.MakeGenericEntity<B_SemiCore_Outro>(this.center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
        }

        /// <summary>
        /// origin is the true centre. drawOrigin adds all three shake offsets, so parts placed from
        /// drawOrigin shake with the body.
        /// </summary>
        private Vector2 origin { get { return Center; } }
        private Vector2 drawOrigin { get { return Center + shakeVectorMANUAL + FlinchVector + ShakeVector; } }
        /// <summary>
        /// Each part position takes an offset in sprite pixels, scales it by 4 to the draw scale,
        /// rotates it by the body tilt, and adds it to drawOrigin. This keeps parts attached while
        /// the body tilts.
        /// </summary>
        private Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(7, -99) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 rival_HeadPosition { get { return cockpit_Position; } }
        private Vector2 rival_ArmPivot { get { return drawOrigin + Vector2.Transform(new Vector2(5, -90) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        /// <summary>
        /// The arm sprite is mirrored when it points left.
        /// </summary>
        private SpriteEffects rival_ArmSpriteEffects { get { if (rival_armDirectionVector.X < 0) { return SpriteEffects.FlipHorizontally; } return SpriteEffects.None; } }
        /// <summary>
        /// The muzzle lies 128 along the unit arm direction from the pivot. SafeNormalize is used
        /// because the stored direction is a lerp result and may not have unit length.
        /// </summary>
        private Vector2 rival_MuzzlePosition { get { return rival_ArmPivot + MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128; } }

        /// <summary>
        /// The arm column is 0 for mostly sideways aim. When |X| &lt; 0.4 it is 2 for pointing up
        /// or 4 for pointing down. Each is one higher while rival_armAnimTimer is above 0.
        /// </summary>
        private int rival_ArmFrameX
        {
            get
            {
                int x = 0;
                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if (rival_armDirectionVector.Y < 0)
                    {
                        x = 2;
                    }
                    else
                    {
                        x = 4;
                    }
                }
                if (rival_armAnimTimer > 0)
                {
                    x++;
                }
                return x;
            }
        }

        /// <summary>
        /// The nuke sprite is flipped vertically except in Reflected, so it points the other way
        /// while it falls back.
        /// </summary>
        private SpriteEffects nuke_SpriteEffects { get { if (BossState == SemiCoreState.Reflected) { return SpriteEffects.None; } return SpriteEffects.FlipVertically; } }

        /// <summary>
        /// Flap positions blend between their CLOSED and OPEN points by their flapLerp value. At
        /// 0.5, the roof flap sits halfway between offsets -143 and -135.
        /// </summary>
        private Vector2 flapRoof_Position { get { return Vector2.Lerp(flapRoof_Position_CLOSED, flapRoof_Position_OPEN, flapLerp_roof); } }
        private Vector2 flapRoof_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-201, -143) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapRoof_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-201, -135) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 flapMissiles_Position { get { return Vector2.Lerp(flapMissiles_Position_CLOSED, flapMissiles_Position_OPEN, flapLerp_missiles); } }
        private Vector2 flapMissiles_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-326, -86) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapMissiles_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-286, -46) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 missileCannonT_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -105) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 missileCannonM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -83) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 missileCannonB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -61) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 laser_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-70, -92) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 flapLaser_Position { get { return Vector2.Lerp(flapLaser_Position_CLOSED, flapLaser_Position_OPEN, flapLerp_laser); } }
        private Vector2 flapLaser_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-76, -86) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapLaser_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-116, -46) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Turret angle in degrees. The setter wraps it by a single add or subtract of 360, so
        /// inputs from -360 to 720 end up between 0 and 360.
        /// </summary>
        private float LaserCannon_RotationDeg
        {
            get
            {
                return laserCannon_RotationDeg;
            }
            set
            {
                laserCannon_RotationDeg = value;
                if (laserCannon_RotationDeg < 0)
                {
                    laserCannon_RotationDeg += 360;
                }
                if (laserCannon_RotationDeg > 360)
                {
                    laserCannon_RotationDeg -= 360;
                }
            }
        }
        private float LaserCannon_RotationRad { get { return MathHelper.ToRadians(LaserCannon_RotationDeg); } }
        /// <summary>
        /// Rotates straight up (0, -1) by the turret angle. Under XNA's rotation, 0° points up and
        /// 90° gives (1, 0), pointing right.
        /// </summary>
        private Vector2 Laser_DirectionVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(LaserCannon_RotationRad)); } }
        /// <summary>
        /// The beam starts 112 out from the turret pivot along its direction, which puts it at the
        /// barrel tip.
        /// </summary>
        private Vector2 Laser_Origin { get { return laser_Position + Laser_DirectionVector * 112; } }

        /// <summary>
        /// Flames, the thruster sound and jet particles need the jet flaps at 0.95 or more. The
        /// Thrusters drop sets 0.925 to turn them off while the flaps stay open.
        /// </summary>
        private bool DrawThrusterFlames { get { if (flapLerp_jets >= 0.95f) { return true; } return false; } }
        private Vector2 jetB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-292, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 jetBM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-240, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 jetFM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-162, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 jetF_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-110, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 flapJetL_Position { get { return Vector2.Lerp(flapJetL_Position_CLOSED, flapJetL_Position_OPEN, flapLerp_jets); } }
        private Vector2 flapJetL_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-266, -48) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapJetL_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-266, -100) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 flapJetR_Position { get { return Vector2.Lerp(flapJetR_Position_CLOSED, flapJetR_Position_OPEN, flapLerp_jets); } }
        private Vector2 flapJetR_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-136, -48) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 flapJetR_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-136, -100) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Every 66 ms, spawns one small explosion near each of the four jets. Each uses a random
        /// direction from GetRandomVector2(150, 210), placed 96 to 127 along it, with a speed of 8
        /// to 15 times it.
        /// </summary>
        private void makeJetParticles(float elapsedTimeMilliseconds)
        {
            jetParticleTimer += elapsedTimeMilliseconds;
            if (jetParticleTimer >= 66)
            {
                Vector2 vectorOffset = Vector2.Zero;
                vectorOffset = MIRIZOUtility.GetRandomVector2(150, 210);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetB_Position + vectorOffset * Game1.RandomNumber.Next(96, 128), vectorOffset * Game1.RandomNumber.Next(8, 16));
                vectorOffset = MIRIZOUtility.GetRandomVector2(150, 210);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetBM_Position + vectorOffset * Game1.RandomNumber.Next(96, 128), vectorOffset * Game1.RandomNumber.Next(8, 16));
                vectorOffset = MIRIZOUtility.GetRandomVector2(150, 210);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetFM_Position + vectorOffset * Game1.RandomNumber.Next(96, 128), vectorOffset * Game1.RandomNumber.Next(8, 16));
                vectorOffset = MIRIZOUtility.GetRandomVector2(150, 210);
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetF_Position + vectorOffset * Game1.RandomNumber.Next(96, 128), vectorOffset * Game1.RandomNumber.Next(8, 16));

                jetParticleTimer = 0;
            }
        }
        /// <summary>
        /// Wheels use origin plus FlinchVector instead of drawOrigin. They leave out the manual and
        /// base shake, so they stay put on the ground while the body above them bobs.
        /// </summary>
        private Vector2 smallWheelB_Position { get { return origin + Vector2.Transform(new Vector2(-336, 7) * 4 + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelBM_Position { get { return origin + Vector2.Transform(new Vector2(-284, 7) * 4 + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelFM_Position { get { return origin + Vector2.Transform(new Vector2(-172, 7) * 4 + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 smallWheelF_Position { get { return origin + Vector2.Transform(new Vector2(-120, 7) * 4 + FlinchVector, Matrix.CreateRotationZ(rotationRad)); } }

        private Vector2 bigWheel_Position { get { return origin + FlinchVector; } }

        /// <summary>
        /// Draws back to front: back body, roof flap, nuke with its colour overlay, turret, flaps,
        /// jets, the front body layer, the roof warning light, cockpit, wheels, flames, the rival's
        /// head and arm, then laser, reticle and base. The order sets what overlaps what, so
        /// reordering changes the layering.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //MAIN BODY
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 422, 174), Color.White, rotationRad, new Vector2(379, 148), 4, SpriteEffects.None, 0);

            //ROOF FLAP
            spriteBatch.Draw(spriteSheet, flapRoof_Position, new Rectangle(634, 322, 108, 14), Color.White, rotationRad, new Vector2(54, 7), 4, SpriteEffects.None, 0);

            //NUKE
            spriteBatch.Draw(spriteSheet, hb_nuke.Center - shakeVectorMANUAL, new Rectangle(682, 104 * nuke_animFrameY, 70, 104), Color.White, rotationRad, new Vector2(35, 52), 4, nuke_SpriteEffects, 0);
            // Colour overlay for the nuke. The column block is chosen by the hitbox's
            // ReflectTextureOffset (210 wide per colour) plus the animation frame, and is tinted
            // with ReflectColour.
            spriteBatch.Draw(spriteSheet, hb_nuke.Center - shakeVectorMANUAL, new Rectangle((hb_nuke.ReflectTextureOffset * 210) + (nuke_animFrameY * 70), 412, 70, 104), hb_nuke.ReflectColour, rotationRad, new Vector2(35, 52), 4, nuke_SpriteEffects, 0);

            //TURRET
            spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(360, 236, 62, 66), Color.White, LaserCannon_RotationRad, new Vector2(31, 39), 4, SpriteEffects.None, 0);

            //FLAPS
            spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4, SpriteEffects.FlipHorizontally, 0);

            //THRUSTERS 1
            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);

            //FLAPS JET
            spriteBatch.Draw(spriteSheet, flapJetL_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, flapJetR_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4, SpriteEffects.FlipHorizontally, 0);

            // While the jet flaps are open at all, the laser flap is drawn again above the jets.
            // The missile area is drawn again too: a fixed open-hatch sprite when background
            // missiles are enabled, otherwise the moving missile flap.
            if (flapLerp_jets > 0)
            {
                spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4, SpriteEffects.FlipHorizontally, 0);
                if (MIRIZODifficultyEngine.GetValue(_passiveMissilesEnabled))
                {
                    spriteBatch.Draw(spriteSheet, drawOrigin + Vector2.Transform(new Vector2(-324, -86) * 4, Matrix.CreateRotationZ(rotationRad)), new Rectangle(729, 486, 70, 76), Color.White, rotationRad, new Vector2(35, 38), 4, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4, SpriteEffects.None, 0);
                }
            }

            // Front body layer, drawn after the flaps and jets so it covers their inner edges.
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 174, 360, 172), Color.White, rotationRad, new Vector2(380, 148), 4, SpriteEffects.None, 0);


            // Roof warning light at the closed roof flap position, tinted and offset by the nuke
            // hitbox's reflect type so it shows the nuke's colour.
            spriteBatch.Draw(spriteSheet, flapRoof_Position_CLOSED, new Rectangle(420, 408 + (hb_nuke.ReflectTextureOffset * 52), 102, 52), hb_nuke.ReflectColour, rotationRad, new Vector2(51, 5), 4, SpriteEffects.None, 0);

            //COCKPIT
            if (!Game1.IsRivalInUse)
            {
                // The column is 422 + 64 × frame X and the row is 64 × frame Y. This relies on the
                // clamps in Update to stay inside the cockpit block.
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(422 + (cockpit_animFrameX * 64), cockpit_animFrameY * 64, 64, 64), Color.White, rotationRad, new Vector2(32, 32), 4, SpriteEffects.None, 0);
            }

            //SMALL WHEELS
            spriteBatch.Draw(spriteSheet, smallWheelB_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelBM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelFM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, smallWheelF_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(550 + (wheels_animFrameX * 66), 192, 66, 66), Color.White, rotationRad, new Vector2(33, 33), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(264, 346, 38, 38), Color.White, rotationRad, new Vector2(19, 19), 4, SpriteEffects.None, 0);

            //THRUSTER FLAMES
            if (DrawThrusterFlames)
            {
                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4, SpriteEffects.None, 0);
            }

            // The rival's head and arm are drawn only while the anti-cheese shot is active. The
            // arm rotates to the arm direction around its shoulder pivot at (10, 37).
            if (!Game1.IsRivalInUse && cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(752, rival_headFrameY * 44, 44, 44), Color.White, rotationRad, new Vector2(22, 22), 4, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, rival_ArmPivot, new Rectangle(634 + rival_ArmFrameX * 20, 336, 20, 44), Color.White, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4, rival_ArmSpriteEffects, 0);
            }

            laser.Draw(spriteBatch);
            DrawReticle(spriteBatch);
            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_cockpit.Draw(spriteBatch);
                hb_container.Draw(spriteBatch);
                hb_nuke.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Reticle spin in degrees, wrapped by one add or subtract of 360, as for the turret angle.
        /// </summary>
        public float ReticleRotationDeg
        {
            get { return reticleRotationDeg; }
            set
            {
                reticleRotationDeg = value;
                if (reticleRotationDeg < 0)
                {
                    reticleRotationDeg += 360;
                }
                if (reticleRotationDeg > 360)
                {
                    reticleRotationDeg -= 360;
                }
            }
        }

        /// <summary>
        /// Draws the same reticle quarter four times, rotated 0°, 90°, 180° and 270°. Each uses an
        /// origin of 32 + reticleOffset, so a larger offset pushes the quarters outward from
        /// reticlePosition and 0 closes them into one sight. Alpha comes from reticleAlpha, cast to
        /// a byte.
        /// </summary>
        public void DrawReticle(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, reticlePosition, new Rectangle(346 + reticleAnimFrameX * 32, 376, 32, 32), new Color(Color.White, (byte)reticleAlpha), MathHelper.ToRadians(ReticleRotationDeg), new Vector2(32 + reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, reticlePosition, new Rectangle(346 + reticleAnimFrameX * 32, 376, 32, 32), new Color(Color.White, (byte)reticleAlpha), MathHelper.ToRadians(ReticleRotationDeg) + MathHelper.ToRadians(90), new Vector2(32 + reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, reticlePosition, new Rectangle(346 + reticleAnimFrameX * 32, 376, 32, 32), new Color(Color.White, (byte)reticleAlpha), MathHelper.ToRadians(ReticleRotationDeg) + MathHelper.ToRadians(180), new Vector2(32 + reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, reticlePosition, new Rectangle(346 + reticleAnimFrameX * 32, 376, 32, 32), new Color(Color.White, (byte)reticleAlpha), MathHelper.ToRadians(ReticleRotationDeg) + MathHelper.ToRadians(270), new Vector2(32 + reticleOffset), 4, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The numeric order matters: GetRandomBossState(1, 3, ...) casts 1 to 3 to Thrusters, Nuke
        /// and Laser, and pastBossStates starts at 0, which is Missiles.
        /// </summary>
        private enum SemiCoreState
        {
            Missiles,
            Thrusters,
            Nuke,
            Laser,
            Reflected
        }
        /// <summary>
        /// Active speeds up the reticle animation and switches it to frames 2 and 3.
        /// </summary>
        private enum ReticleState
        {
            Inactive,
            Active
        }
        /// <summary>
        /// Picks the cockpit sprite row and frame count in Update. Shooting also enables drawing
        /// the rival's head and arm.
        /// </summary>
        private enum RivalCockpitAnimation
        {
            Idle,
            Damaged,
            Laughing,
            Fiddling,
            Shooting
        }
    }
}
