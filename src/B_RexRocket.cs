/*
 * Runs a boss that hovers near the right side of its room. It alternates between an idle phase,
 * where it launches giant missiles, and one of three attacks: explosive giant missiles, aimed
 * gunfire, or fans of homing missiles. Update runs a state machine keyed by BossState and
 * attackPhase, with attackTimer counting elapsed milliseconds; the BossState setter zeroes both
 * counters whenever the state changes, so each attack starts at phase 0. Tuning values are
 * four-entry arrays read through MIRIZODifficultyEngine.GetValue. fireGiantMissile, the position
 * properties and Draw share nextMissileColour, nextMissileOffset and rocketLauncherRotationDeg,
 * and these also place a pass-through platform beside the loaded missile. Initialize must run
 * before Update, because it creates the looping cue, the platform and the target-row history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// All per-fight state lives in fields that Initialize resets. The constructor sets size and
    /// base stats, and Initialize repeats the health and damage lookup.
    /// </summary>
    public class B_RexRocket : Boss
    {
        /// <summary>
        /// One sheet holds the exhaust flame, the small missile, the loaded giant missile, the
        /// launcher and the body frames; Draw picks each piece by its source rectangle.
        /// </summary>
        Texture2D spriteSheet;

        public B_RexRocket()
        {
            // Sprite pixels are multiplied by a scale of 4, so 24×42 art gives a 96×168 box.
            Width = 24 * 4;
            Height = 42 * 4;
            weight = 0;
            // Maximum health is the _health entry for the current difficulty multiplied by the
            // global boss health modifier, then truncated to an int; the first setting starts from
            // 2500.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 50;

            // Collision with entities and tiles is switched off here; movement comes from the
            // velocity that Update steers toward targetPosition and from the direct position
            // writes in Idle.
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = Enemy.PointWorth_Boss;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_rexRocket");

            base.loadContent();
        }

        #region Boss State Properties

        /// <summary>
        /// The integer values matter: Idle is 0 and the three attacks are 1 to 3, so
        /// GetRandomBossState(1, 3, ...) draws only attacks, and pastBossStates stores these ints.
        /// </summary>
        private enum RexState
        {
            Idle,
            ExplodingMissiles,
            Gunfire,
            HomingMissiles,
        }

        /// <summary>
        /// Difficulty! (by boss max health)
        /// 2500, 2700, 2800, 3000
        /// </summary>
        int[] _health = new int[] { 2500, 2700, 2800, 3000 };
        /// <summary>
        /// Difficulty: 10, 10, 10, 10
        /// </summary>
        int[] _damage = new int[] { 10, 10, 10, 10 };

        /// <summary>
        /// The public static arrays can be read through the type without a boss instance; the
        /// arrays without a modifier are private and read only inside this class.
        /// </summary>
        public static bool[] _preBossFireExplodingMissiles = new bool[] { false, false, true, true };
        public static int[] _preBossExplodingMissileEvery = new int[] { 8, 7, 5, 4 };

        public static bool[] _preBossFireSmallMissiles = new bool[] { true, true, true, true };
        public static int[] _preBossSmallMissileCooldown = new int[] { 1000, 850, 700, 600 };
        public static int[] _preBossSmallMissileCooldownVariance = new int[] { 500, 450, 400, 350 };

        /// <summary>
        /// Idle tuning: homing missiles are thrown on their own timer while 2 to 4 giant missiles
        /// are fired, each interval being a base value plus up to its variance.
        /// </summary>
        bool[] _idleFireHomingMissiles = new bool[] { true, true, true, true };
        int[] _idleHomingMissileCooldown = new int[] { 1250, 1100, 900, 600 };
        int[] _idleHomingMissileCooldownVariance = new int[] { 750, 700, 550, 400 };
        int[] _idleMissilesMin = new int[] { 2, 2, 2, 2 };
        int[] _idleMissilesMax = new int[] { 4, 4, 4, 4 };
        public static int[] _idleHomingMisslesHealth = new int[] { 24, 32, 50, 68 };
        int[] _idleTimeBetweenMissiles = new int[] { 1000, 900, 800, 700 };
        int[] _idleTimeBetweenMissilesVariance = new int[] { 600, 500, 400, 350 };
        public static int[] _idleMissileSpeedMin = new int[] { 7, 8, 9, 10 };
        public static int[] _idleMissileSpeedMax = new int[] { 13, 14, 15, 16 };

        /// <summary>
        /// Number of slow giant missiles fired in phase 1 of every attack before that attack's main
        /// pattern starts.
        /// </summary>
        int[] _preAttackSafeMissiles = new int[] { 1, 1, 1, 1 };
        /// <summary>
        /// Explosive-missile attack: how many missiles, the warmup shake time in ms, and the
        /// spacing between shots; the static entries below it set missile speed and burst
        /// behaviour.
        /// </summary>
        int[] _exMissilesCount = new int[] { 1, 1, 2, 2 };
        int[] _exMissilesWarmup = new int[] { 600, 550, 500, 450 };
        int[] _exMissilesTimeBetweenMissiles = new int[] { 600, 500, 400, 300 };
        public static int[] _exMissileSpeed = new int[] { 16, 18, 22, 27 };
        public static int[] _exMissileBulletCount = new int[] { 0, 8, 8, 10 };
        public static int[] _exMissileBulletSpeed = new int[] { 9, 10, 11, 12 };
        public static bool[] _exMissileMoreBullets = new bool[] { false, false, true, true };

        /// <summary>
        /// Gunfire: warmup ms, shot-count range (the upper value is exclusive in Random.Next),
        /// angle spread in degrees, bullet speed range, per-shot cooldown and its variance, and the
        /// wait before returning to Idle.
        /// </summary>
        int[] _gunfireWarmup = new int[] { 1000, 900, 700, 400 };
        int[] _gunfireBulletsMin = new int[] { 5, 5, 5, 9 };
        int[] _gunfireBulletsMax = new int[] { 6, 7, 9, 12 };
        int[] _gunfireBulletVarianceDeg = new int[] { 0, 0, 8, 16 };
        int[] _gunfireBulletSpeedMin = new int[] { 15, 17, 19, 21 };
        int[] _gunfireBulletSpeedMax = new int[] { 18, 20, 22, 26 };
        int[] _gunfireShotCooldown = new int[] { 128, 96, 88, 48 };
        int[] _gunfireShotCooldownVariance = new int[] { 80, 72, 64, 16 };
        int[] _gunfireCooldown = new int[] { 250, 200, 150, 100 };

        /// <summary>
        /// Homing fan: warmup ms, a half-spread angle that is split into HalfCount steps, the
        /// per-volley cooldown and its variance, and the closing wait.
        /// </summary>
        int[] _homingMissileWarmup = new int[] { 800, 700, 500, 250 };
        public static int[] _homingMissileMoveSpeed = new int[] { 16, 17, 18, 21 };
        public static float[] _homingMissileTurnSpeed = new float[] { 0.6f, 0.6f, 0.6f, 0.62f };
        int[] _homingMissileHalfSpreadDegrees = new int[] { 25, 30, 35, 40 };
        int[] _homingMissileHalfCount = new int[] { 2, 2, 3, 3 };
        int[] _homingMissileShotCooldown = new int[] { 230, 210, 190, 150 };
        int[] _homingMissileShotCooldownVariance = new int[] { 125, 125, 125, 125 };
        int[] _homingMissileCooldown = new int[] { 250, 200, 150, 100 };

        /// <summary>
        /// Backing field for BossState; assign through the property so the phase and timer reset
        /// when the state changes.
        /// </summary>
        private RexState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase. It is sometimes set negative to add a random
        /// extra delay before the next threshold is reached.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current state. Each state's branches run in order, and its last else
        /// branch hands control back to Idle or on to an attack.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Platform entity kept beside the loaded giant missile while that missile is shown, and
        /// parked far off-screen otherwise.
        /// </summary>
        private PTF_RexRocket_LoadedMissileTip nextMissilePTF;
        MIRIZOAudioEngine.LoopingCue loopingCue_rexRocket;

        /// <summary>
        /// Cleared at the start of every Update. Only the gunfire phases set it; when it stays
        /// false, the launcher eases back toward 0.
        /// </summary>
        bool overrideRocketLauncherRotation;
        /// <summary>
        /// Shots left in the current phase. The homing fan instead counts up from a negative value
        /// to 0.
        /// </summary>
        int shotCounter;
        /// <summary>
        /// Idle homing-missile timer. It is kept separate from attackTimer so these throws run
        /// alongside the giant-missile volley.
        /// </summary>
        float shotTimer;

        float exhaustAnimTimer = 0;
        float bodyAnimTimer = 0;
        int exhaustAnimFrameX = 0;
        int bodyAnimFrameX = 0;

        /// <summary>
        /// Colour given to the next giant missile and to gunfire bullets. fireGiantMissile resets
        /// it to the player's matching colour after each launch.
        /// </summary>
        ReflectType nextMissileColour;
        /// <summary>
        /// How far the drawn loaded missile has slid along the launcher, from 0 to 176. Writing 999
        /// makes it clamp to 176, which keeps the platform parked until the offset drops under 128.
        /// </summary>
        float nextMissileOffset;

        /// <summary>
        /// The two most recent states chosen by GetRandomBossState, newest first, stored as enum
        /// ints.
        /// </summary>
        private int[] pastBossStates = new int[2] { 0, 0 };

        /// <summary>
        /// Recoil of the small missile drawn on the launcher, from -64 to 0. Writing -999 clamps to
        /// -64, and it recovers by 5 per frame.
        /// </summary>
        private float smallMissileOffset;

        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// The last three row indexes (0 to 4) used by getNewTargetPosition; Initialize seeds it
        /// with 0, 1 and 2 and the list stays at three entries.
        /// </summary>
        private List<int> previousRandomNumber = new List<int>();

        /// <summary>
        /// Random wobble added to drawPosition; each frame it eases toward targetOffsetVector.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;

        private float rocketLauncherRotationDeg;

        /// <summary>
        /// Changing the state zeroes attackTimer and attackPhase. Assigning the same state keeps
        /// them, which is why Initialize zeroes them again after assigning Idle.
        /// </summary>
        private RexState BossState
        {
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
            get { return bossState; }
        }

        private int StaleBossState
        {
            get
            {
                // Returns the repeated state only when the last two picks match, e.g. history {2,
                // 2} gives 2; otherwise it returns 0, the Idle value.
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return (int)pastBossStates[0];
                }
                return 0;
            }
        }

        private RexState LastBossState
        {
            get
            {
                return (RexState)pastBossStates[0];
            }
        }

        /// <summary>
        /// Picks a state from minState to maxState inclusive and pushes it onto the two-entry
        /// history before returning it.
        /// </summary>
        private RexState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            RexState newState = LastBossState;
            if (allowRepeats)
            {
                // With repeats allowed, the last state may come back, but a state that already ran
                // twice in a row is redrawn.
                newState = (RexState)Game1.RandomNumber.Next(minState, maxState + 1);

                while ((int)newState == StaleBossState)
                {
                    newState = (RexState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Without repeats, up to 32 draws try to differ from the last state, and the last
                // state is returned again only if every draw matches it. For the range 1 to 3,
                // each draw has a two-in-three chance to differ.
                for (int t = 32; newState == LastBossState && t > 0; t--)
                {
                    newState = (RexState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;

            return newState;
        }
        #endregion Boss State Properties

        #region Boss Instantiation

        /// <summary>
        /// Platform sized to the loaded missile tip: 20×12 art at scale 4, doubled, gives 160×96.
        /// </summary>
        class PTF_RexRocket_LoadedMissileTip : PassThruFloor
        {
            public PTF_RexRocket_LoadedMissileTip()
            {
                Width = 20 * 4 * 2;
                Height = 12 * 4 * 2;
            }
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Starting target: 80% across and halfway down the room, replacing the zero vector the
            // field starts with.
            targetPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));
        }

        private void getNewTargetPosition()
        {
            // Seeding the draw with the oldest entry, which is always in the list, forces at least
            // one draw. With three of the five rows excluded, only two are eligible, so the new
            // row differs from each of the last three.
            int randomRange = previousRandomNumber[0];
            while (previousRandomNumber.Contains(randomRange))
            {
                randomRange = Game1.RandomNumber.Next(0, 5);
            }
            previousRandomNumber.RemoveAt(0);
            previousRandomNumber.Add(randomRange);
            
            float minY = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f);
            float maxY = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.9f);

            // X is an int in [80%, 90%) of the room width. Y steps in quarters from 40% to 90% of
            // the height, e.g. row 2 gives 40% + 2 × 12.5% = 65%.
            targetPosition = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)), minY + (((maxY - minY) / 4 * randomRange)));
        }

        /// <summary>
        /// Steers rather than snaps: each call moves velocity 5% (scaled by TimeSpeed) toward a
        /// speed-20 vector aimed at targetPosition. Speeds under 2 are raised to 2 and speeds over
        /// 12 are damped by 2.5%, so the boss keeps drifting and overshoots bleed off. Callers
        /// invoke it once or twice per frame.
        /// </summary>
        private void moveToTargetPosition()
        {
            Vector2 toTarget = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * 20;
            velocity = Vector2.Lerp(velocity, toTarget, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            if (velocity.Length() < 2)
            {
                velocity = MIRIZOUtility.SafeNormalize(velocity) * 2;
            }

            if (velocity.Length() > 12)
            {
                velocity *= 0.975f;
            }
        }

        public override void Initialize()
        {
            loopingCue_rexRocket = MIRIZOAudioEngine.CreateLoopingCue("Rex Rocket Boss Loop");
            // Spawned far off-screen with no velocity; after base.Update, Update teleports it
            // beside the loaded missile or back to this spot.
            nextMissilePTF = MIRIZOEntityEngine.MakeGenericEntity<PTF_RexRocket_LoadedMissileTip>(new Vector2(-9999), Vector2.Zero);

            previousRandomNumber.Clear();
            previousRandomNumber.Add(0);
            previousRandomNumber.Add(1);
            previousRandomNumber.Add(2);

            BossState = RexState.Idle;
            // Zeroed directly because the BossState setter leaves these alone when the boss is
            // already Idle.
            attackPhase = 0;
            attackTimer = 0;
            shotCounter = 0;
            shotTimer = 0;

            // The first giant missile matches the player's colour.
            nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            nextMissileOffset = 0;

            overrideRocketLauncherRotation = false;

            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            
            // The boss body stays unreflectable until an attack gives it the colour of its
            // incoming missile.
            ReflectType = ReflectType.Unreflectable;

            base.Initialize();

            //Create a bunch of index directly after the mid boss room so they are always active to update & draw, but we don't know when they will be used by the boss
            for (int t = 0; t < 32; t++)
            {
                PTF_RexRocket_GiantMissile giantMissile = MIRIZOEntityEngine.MakeGenericEntity<PTF_RexRocket_GiantMissile>(new Vector2(-9999), Vector2.Zero);
                giantMissile.KillMe();
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Cue Updating

            // Feeds the looping cue the boss centre and speed every frame; die silences it by
            // zeroing its volume.
            loopingCue_rexRocket.Update(Center, Velocity.Length(), 1, 15);
            #endregion Cue Updating


            #region Attack Logic

            // Slides the loaded missile back by 6 per frame at normal time speed; starting from
            // the 176 set on launch, it reaches 0 in about 30 frames.
            if (nextMissileOffset > 0)
            {
                nextMissileOffset = MathHelper.Clamp(nextMissileOffset -= 6 * MIRIZOTimeEngine.TimeSpeed, 0, 176);
            }

            // The small missile returns by 5 per frame, so going from -64 to 0 takes about 13
            // frames.
            if (smallMissileOffset < 0)
            {
                smallMissileOffset = MathHelper.Clamp(smallMissileOffset += 5 * MIRIZOTimeEngine.TimeSpeed, -64, 0); 
            }

            overrideRocketLauncherRotation = false;
            switch (BossState)
            {
                case RexState.Idle:
                    #region Idle
                    {
                        // Two steering calls per frame make the boss reach its target faster
                        // during Idle than in the attacks.
                        moveToTargetPosition();
                        moveToTargetPosition();
                        if (attackPhase == 0)
                        {
                            // Random.Next excludes its upper bound, so the +1 gives 2 to 4
                            // missiles inclusive.
                            shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleMissilesMin), MIRIZODifficultyEngine.GetValue(_idleMissilesMax) + 1);
                            ReflectType = ReflectType.Unreflectable;
                            shotTimer = 0;
                            attackPhase++;
                            // Starting at half the interval makes the first shot come sooner, e.g.
                            // at 500 of 1000 ms on the first setting.
                            attackTimer = MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissiles) * 0.5f;
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            Vector2 toTarget = Center - targetPosition;
                            // Fires only once the boss is near its target; the radius grows with
                            // TimeSpeed, and inside it the centre is pulled 10% of the way toward
                            // the target each frame.
                            if (toTarget.Length() < 48 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                center = Vector2.Lerp(Center, targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissiles))
                                {
                                    PTF_RexRocket_GiantMissile giantMissile = fireGiantMissile();
                                    // The last missile of the volley is marked slow.
                                    if (shotCounter <= 1)
                                    {
                                        giantMissile.MarkSlow();
                                    }
                                    MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.95f);
                                    MIRIZOAudioEngine.PlaySound("Rex Rocket Launch Big Missile", Center);
                                    getNewTargetPosition();
                                    // A negative restart makes the next interval the base plus up
                                    // to the variance: -600 to -1 on the first setting means the
                                    // next shot waits 1001 to 1600 ms.
                                    attackTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissilesVariance), 0);
                                    shotCounter--;
                                }
                            }
                            // Checked every frame, so the phase ends as soon as the last missile
                            // has been fired.
                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            // Picks one of the three attacks, differing from the last one unless
                            // all 32 draws match it, and hides the loaded missile.
                            BossState = GetRandomBossState(1, 3, false);
                            nextMissileOffset = 999;
                        }

                        // Runs on every Idle frame whatever the phase, driven by its own
                        // shotTimer.
                        if (MIRIZODifficultyEngine.GetValue(_idleFireHomingMissiles))
                        {
                            shotTimer += elapsedTimeMilliseconds;

                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleHomingMissileCooldown))
                            {
                                // The range passed to GetRandomVector2 narrows with height: above
                                // the room's middle it becomes 100 to 110, below 60% of the height
                                // it becomes 70 to 80, and in between it stays 70 to 110.
                                int xVelMin = 70;
                                int xVelMax = 110;

                                if (Center.Y < MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f))
                                {
                                    xVelMin = 100;
                                }

                                if (Center.Y > MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f))
                                {
                                    xVelMax = 80;
                                }

                                // Spawns at the small missile on the launcher, with the random
                                // vector scaled by 24 as its velocity.
                                MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_HomingMissile>(SmallMissileCenter, MIRIZOUtility.GetRandomVector2(xVelMin, xVelMax) * 24);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Throw Small Missile", Center, 0.85f);
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.9f);
                                // Triggers the small missile's recoil; the clamp at the end of
                                // Update turns this into -64.
                                smallMissileOffset = -999;

                                // Same variance scheme: on the first setting the next throw comes
                                // after 1251 to 2000 ms.
                                shotTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_idleHomingMissileCooldownVariance), 0);
                            }
                        }
                    }
                    break;
                    #endregion Idle
                case RexState.ExplodingMissiles:
                    #region ExplodingMissiles
                    {
                        // Combined with the extra call in phases 1 and 3, the boss steers twice
                        // per frame in those phases.
                        moveToTargetPosition();
                        if (attackPhase == 0)
                        {
                            shotCounter = MIRIZODifficultyEngine.GetValue(_preAttackSafeMissiles);
                            nextMissileOffset = 999;
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            moveToTargetPosition();
                            attackTimer += elapsedTimeMilliseconds;
                            Vector2 toTarget = Center - targetPosition;
                            // Needs the boss within 16 of its target and at least 60% of the idle
                            // interval elapsed, e.g. 600 ms on the first setting.
                            if (toTarget.Length() < 16 && attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissiles) * 0.6f)
                            {
                                PTF_RexRocket_GiantMissile giantMissile = fireGiantMissile();
                                giantMissile.MarkSlow();
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Launch Big Missile", Center);

                                getNewTargetPosition();
                                attackTimer = 0;
                                shotCounter--;
                            }
                            if (shotCounter <= 0)
                            {
                                // Chooses the attack colour: it matches the player by default and
                                // switches to the opposite colour with the chance from
                                // GetUnreflectableChance. The boss body takes the same
                                // ReflectType, and a particle and sound give warning.
                                nextMissileOffset = 999;
                                nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                ReflectType = nextMissileColour;
                                // Warning particle appears (16, -40) from the drawn centre.
                                makeParticle_ReflectWarning(drawPosition + new Vector2(4, -10) * 4, 3, ReflectType);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Purple Warning", Center, 1, -99, true);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake ramps linearly from 0 toward 32 over the warmup, e.g. 300 of
                            // 600 ms gives 16.
                            ShakeIntensity = MathHelper.Lerp(0, 32, attackTimer / MIRIZODifficultyEngine.GetValue(_exMissilesWarmup));
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_exMissilesWarmup))
                            {
                                shotCounter = MIRIZODifficultyEngine.GetValue(_exMissilesCount);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            moveToTargetPosition();
                            attackTimer += elapsedTimeMilliseconds;
                            Vector2 toTarget = Center - targetPosition;
                            // The same proximity test as phase 1, but spaced by
                            // _exMissilesTimeBetweenMissiles.
                            if (toTarget.Length() < 16 && attackTimer >= MIRIZODifficultyEngine.GetValue(_exMissilesTimeBetweenMissiles))
                            {
                                PTF_RexRocket_GiantMissile giantMissile = fireGiantMissile();
                                giantMissile.MarkExplosive();

                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Purple Launch", Center, 1, -99, true);

                                getNewTargetPosition();
                                attackTimer = 0;
                                shotCounter--;
                                Game1.Camera.Shake(24, 0.95f);
                                // After the last explosive missile the body returns to
                                // unreflectable. Otherwise the colour is rolled again, because
                                // fireGiantMissile has just reset it to matching.
                                if (shotCounter <= 0)
                                {
                                    ReflectType = ReflectType.Unreflectable;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                                else
                                {
                                    nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }
                                    ReflectType = nextMissileColour;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else
                        {
                            // A 50 ms pause before returning to Idle.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 50)
                            {
                                BossState = RexState.Idle;
                            }
                        }
                    }
                    break;
                    #endregion ExplodingMissiles
                case RexState.Gunfire:
                    #region Gunfire
                    {
                        moveToTargetPosition();
                        if (attackPhase == 0)
                        {
                            shotCounter = MIRIZODifficultyEngine.GetValue(_preAttackSafeMissiles);
                            nextMissileOffset = 999;
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            moveToTargetPosition();
                            attackTimer += elapsedTimeMilliseconds;
                            Vector2 toTarget = Center - targetPosition;
                            // The threshold is 0.666 of the idle interval, e.g. 666 ms on the
                            // first setting.
                            if (toTarget.Length() < 16 && attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissiles) * 0.666f)
                            {
                                PTF_RexRocket_GiantMissile giantMissile = fireGiantMissile();
                                giantMissile.MarkSlow();

                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Launch Big Missile", Center);

                                getNewTargetPosition();
                                attackTimer = 0;
                                shotCounter--;
                            }
                            if (shotCounter <= 0)
                            {
                                nextMissileOffset = 999;
                                nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                // PlayerTarget, which the next two phases aim at, is read after
                                // this call with the chosen colour.
                                GetNewPlayerTarget_MatchingReflectType(nextMissileColour);
                                // Fixed firing spot at 85% across and 65% down the room.
                                targetPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Warn Bullets Incoming", Center, 1, -99, true);
                                ReflectType = nextMissileColour;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            nextMissileOffset = 999;
                            overrideRocketLauncherRotation = true;

                            // Aim angle in degrees from a point 52 above the centre to the
                            // player's centre, plus 90; the firing code subtracts the 90 again.
                            float rotation = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center + new Vector2(0, -13) * 4, PlayerTarget.Center))) + 90;

                            // If the player's right edge reaches past 32 units left of the boss's
                            // left edge, the launcher aims flat at 0 instead.
                            if (PlayerTarget.MaxX > MinX - 32)
                            {
                                rotation = 0;
                            }
                            // Eases 10% per frame toward the aim so the launcher turns smoothly.
                            rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, rotation, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            // Shake ramps from 0 to 24 over the warmup.
                            ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(_gunfireWarmup)) * 24;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_gunfireWarmup))
                            {
                                // Random.Next excludes the maximum: the first setting gives
                                // exactly 5 shots, the last 9 to 11.
                                shotCounter = (Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_gunfireBulletsMin), MIRIZODifficultyEngine.GetValue(_gunfireBulletsMax)));
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Start Shooting Bullets", Center);
                                attackPhase++;
                                // A large timer makes the first shot fire on the very next frame.
                                attackTimer = 9999;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            nextMissileOffset = 999;
                            overrideRocketLauncherRotation = true;

                            float rotation = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center + new Vector2(0, -13) * 4, PlayerTarget.Center))) + 90;
                            if (PlayerTarget.MaxX > MinX - 32)
                            {
                                rotation = 0;
                            }
                            rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, rotation, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_gunfireShotCooldown))
                            {
                                // The bullet heads toward a 512-unit offset rotated by the
                                // launcher angle minus 90 plus a random spread; at angle 0 with no
                                // spread the offset is (-512, 0), straight left. Speed is drawn
                                // from min to max minus 1.
                                Enemy.FireBullet(bulletSpawnPosition,
                                    bulletSpawnPosition + Vector2.Transform(new Vector2(0, -512), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg - 90 + Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_gunfireBulletVarianceDeg), MIRIZODifficultyEngine.GetValue(_gunfireBulletVarianceDeg) + 1)))),
                                    true, Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_gunfireBulletSpeedMin), MIRIZODifficultyEngine.GetValue(_gunfireBulletSpeedMax)), BulletStyle.Blast128, nextMissileColour);
                                Game1.Camera.Shake(16, 0.95f);

                                // Each shot pushes the boss right by 8 as recoil.
                                velocity.X += 8;
                                shotCounter--;
                                // The next shot waits the base plus up to the variance, e.g. 129
                                // to 208 ms on the first setting.
                                attackTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_gunfireShotCooldownVariance), 0);
                            }
                            if (shotCounter <= 0)
                            {
                                nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                ReflectType = ReflectType.Unreflectable;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            nextMissileOffset = 999;
                            overrideRocketLauncherRotation = true;
                            // The launcher returns to 0 more slowly here (3.5% per frame) while
                            // the cooldown runs.
                            rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, 0, 0.035f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_gunfireCooldown))
                            {
                                // A fresh target is chosen first, so the boss leaves the fixed
                                // firing spot once it is Idle.
                                getNewTargetPosition();
                                BossState = RexState.Idle;
                            }
                        }
                    }
                    break;
                    #endregion Gunfire
                case RexState.HomingMissiles:
                    #region Homing Missiles
                    {
                        moveToTargetPosition();
                        if (attackPhase == 0)
                        {
                            shotCounter = MIRIZODifficultyEngine.GetValue(_preAttackSafeMissiles);
                            nextMissileOffset = 999;
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            moveToTargetPosition();
                            attackTimer += elapsedTimeMilliseconds;
                            Vector2 toTarget = Center - targetPosition;
                            if (toTarget.Length() < 16 && attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenMissiles) * 0.666f)
                            {
                                PTF_RexRocket_GiantMissile giantMissile = fireGiantMissile();
                                giantMissile.MarkSlow();

                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Rex Rocket Launch Big Missile", Center);

                                getNewTargetPosition();
                                attackTimer = 0;
                                shotCounter--;
                            }
                            if (shotCounter <= 0)
                            {
                                nextMissileOffset = 999;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if(attackPhase == 2)
                        {
                            nextMissileOffset = 999;
                            // Fixed launch spot at 82.5% across and 65% down the room.
                            targetPosition = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.825f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));
                            // Counts up from minus the half count to 0, one volley per step.
                            shotCounter = -MIRIZODifficultyEngine.GetValue(_homingMissileHalfCount);
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 3)
                        {
                            moveToTargetPosition();
                            nextMissileOffset = 999;
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake only ramps from 0 to 1 here, far gentler than the other
                            // warmups.
                            ShakeIntensity = attackTimer / MIRIZODifficultyEngine.GetValue(_homingMissileWarmup);
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_homingMissileWarmup))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if(attackPhase == 4)
                        {
                            nextMissileOffset = 999;
                            // Angle step between volleys: 25 / 2 = 12.5° on the first setting, 40
                            // / 3 ≈ 13.3° on the last.
                            float yaw = (float)MIRIZODifficultyEngine.GetValue(_homingMissileHalfSpreadDegrees) / (float)MIRIZODifficultyEngine.GetValue(_homingMissileHalfCount);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_homingMissileShotCooldown))
                            {
                                 // Each volley fires a mirrored pair at ±shotCounter × yaw around
                                 // the +X axis, with speed 20 to 29. On the first setting, counts
                                 // -2 then -1 give ±25° then ±12.5°: four missiles fanning inward.
                                 MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_HomingMissile>(SmallMissileCenter, Vector2.Transform(new Vector2(Game1.RandomNumber.Next(20, 30), 0), Matrix.CreateRotationZ(MathHelper.ToRadians(shotCounter * yaw))));
                                 MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_HomingMissile>(SmallMissileCenter, Vector2.Transform(new Vector2(Game1.RandomNumber.Next(20, 30), 0), Matrix.CreateRotationZ(MathHelper.ToRadians(-shotCounter * yaw))));
                                 MIRIZOAudioEngine.PlaySound("Rex Rocket Throw Small Missile", Center);
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Center);
                                Game1.Camera.Shake(18, 0.98f);
                                // Each volley pushes the boss left by 10.
                                velocity.X -= 10;
                                smallMissileOffset = -999;

                                attackTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_homingMissileShotCooldownVariance), 0);
                                shotCounter++;
                            }
                            // Checked every frame; the fan ends once the counter reaches 0.
                            if (shotCounter >= 0)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_homingMissileCooldown))
                            {
                                getNewTargetPosition();
                                BossState = RexState.Idle;
                            }
                        }
                    }
                    break;
                    #endregion Homing Missiles
            }
            #endregion Attack Logic

            // The base update runs after the attack logic, and the platform below is then placed
            // from the updated position.
            base.Update(elapsedTimeMilliseconds);

            // The platform follows only while the loaded missile is near its seat (offset under
            // 128). It copies the boss velocity, with 6 less X while the missile is still sliding,
            // and is teleported 176 behind the drawn missile.
            if(nextMissileOffset < 128)
            {
                nextMissilePTF.Velocity = Velocity;
                if (nextMissileOffset > 0)
                {
                    nextMissilePTF.Velocity = new Vector2(nextMissilePTF.Velocity.X - 6, nextMissilePTF.Velocity.Y);
                }
                nextMissilePTF.Teleport(NextMissilePTFCenter);
            }
            else
            {
                nextMissilePTF.Velocity = Vector2.Zero;
                nextMissilePTF.Teleport(new Vector2(-9999));
            }

            #region Animation Logic

            // The exhaust cycles through three frames every 25 ms and emits one smoke puff per
            // frame step.
            exhaustAnimTimer += elapsedTimeMilliseconds;
            if (exhaustAnimTimer >= 25)
            {
                exhaustAnimFrameX++;
                if (exhaustAnimFrameX > 2)
                {
                    exhaustAnimFrameX = 0;
                }
                MIRIZOParticleEngine.GetInstance().Make_ColouredSmoke(RocketFlameCenter + (MIRIZOUtility.GetRandomVector2(0, 180) * Game1.RandomNumber.Next(32, 128)), MIRIZOUtility.GetRandomVector2(70, 110) * Game1.RandomNumber.Next(24, 32), ReflectType.Unreflectable);
                exhaustAnimTimer = 0;
            }

            // Without an aiming override, the launcher eases 25% toward 0 and, once within 0.5°,
            // jitters to a random angle between -1.2° and 1.1°.
            if (!overrideRocketLauncherRotation)
            {
                rocketLauncherRotationDeg = MathHelper.Lerp(rocketLauncherRotationDeg, 0, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                if (Math.Abs(rocketLauncherRotationDeg) < 0.5f)
                {
                    rocketLauncherRotationDeg = Game1.RandomNumber.Next(-12, 12) * 0.1f;
                }
            }
            // These clamps turn the 999 and -999 markers into 176 and -64, so each slide restarts
            // from its far end.
            nextMissileOffset = MathHelper.Clamp(nextMissileOffset, 0, 176);
            smallMissileOffset = MathHelper.Clamp(smallMissileOffset, -64, 0);

            // The body cycles through five frames every 62 ms.
            bodyAnimTimer += elapsedTimeMilliseconds;
            if (bodyAnimTimer >= 62)
            {
                bodyAnimFrameX++;
                if (bodyAnimFrameX > 4)
                {
                    bodyAnimFrameX = 0;
                }
                bodyAnimTimer = 0;
            }
            #endregion Animation Logic

            #region Body Movement

            // Picks a new wobble target once the offset is within 8 of the current one, and eases
            // 15% toward it each frame.
            if((offsetVector - targetOffsetVector).Length() < 8)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 32;
            }

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            #endregion Body Movement
        }

        #endregion Boss Instantiation


        #region Public Methods
        /// <summary>
        /// On a hit by a reflected missile, the boss is knocked at speed 30 along the missile's
        /// direction and its target is set 256 further on, so it drifts back afterwards. It takes
        /// 10% of maximum health, e.g. 250 when the maximum is 2500, and becomes unreflectable.
        /// </summary>
        public void WasHitByReflectedMissile(Vector2 missileVelocity)
        {
            MIRIZOAudioEngine.PlaySound("Rex Rocket Get Hit", Center);
            velocity = MIRIZOUtility.SafeNormalize(missileVelocity) * 30;
            targetPosition = Center + MIRIZOUtility.SafeNormalize(missileVelocity) * 256;
            TakeReflectedDamage((int)(MaxHealth * 0.1f));

            ReflectType = ReflectType.Unreflectable;
        }
        /// <summary>
        /// The body is made unreflectable before the base class handles the perfect reflect.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Spawns at MissileSpawnPosition, passes the room's X bounds and the current
        /// nextMissileColour, then launches; the colour must be read before it is reset below.
        /// </summary>
        private PTF_RexRocket_GiantMissile fireGiantMissile()
        {
            PTF_RexRocket_GiantMissile giantMissile = MIRIZOEntityEngine.MakeGenericEntity<PTF_RexRocket_GiantMissile>(MissileSpawnPosition, Vector2.Zero);
            giantMissile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX);
            giantMissile.ReflectType = nextMissileColour;
            giantMissile.Launch();
            Game1.Camera.Shake(20, 0.9f);
            // Kicks the launcher up to at least 32°, keeping any larger angle.
            if (rocketLauncherRotationDeg < 4 * 8)
            {
                rocketLauncherRotationDeg = 4 * 8;
            }
            // Recoil replaces the X velocity with 30 rather than adding to it.
            velocity.X = 30;
            // 176 puts the drawn missile at the far end of its slide and keeps the platform parked
            // until the offset drops under 128.
            nextMissileOffset = 22 * 8;
            nextMissileColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

            return giantMissile;
        }

        private Vector2 MissileSpawnPosition
        {
            get
            {
                // Launch point is (-168, -64) from the centre and does not turn with the launcher.
                return Center + new Vector2(-42, -16) * 4;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Rex Rocket Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// On death: silences the loop, dismisses enemy bullets, and clears every active giant
        /// missile (with two explosions a quarter width either side of each) and every homing
        /// missile. It then spawns the outro at the centre with the room bounds before running the
        /// base death.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_rexRocket.Volume = 0;
            Boss.DismissEnemyBullets();
            foreach (PTF_RexRocket_GiantMissile giantMissile in MIRIZOEntityEngine.FindAllActive<PTF_RexRocket_GiantMissile>())
            {
                MIRIZOParticleEngine.GetInstance().Make_Explosion(giantMissile.Center - new Vector2(giantMissile.Width / 4), 7, 6, false);
                MIRIZOParticleEngine.GetInstance().Make_Explosion(giantMissile.Center + new Vector2(giantMissile.Width / 4), 7, 6, false);
                giantMissile.KillMe();
            }
            foreach (B_RexRocket_HomingMissile homingMissile in MIRIZOEntityEngine.FindAllActive<B_RexRocket_HomingMissile>())
            {
                homingMissile.KillMe();
            }
            B_RexRocket_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_RexRocket_Outro>(center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            base.die(killedByPlayer);
        }

        private Vector2 bulletSpawnPosition
        {
            get
            {
                // Gun muzzle at (-280, -52) from RocketCenter, rotated with the launcher.
                return RocketCenter + Vector2.Transform(new Vector2(-70, -13) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg)));
            }
        }
        #endregion Private Methods

        #region Getting/Setting Position Vectors

        private Vector2 drawPosition
        {
            get
            {
                // Sums flinch, shake and wobble, so every sprite and spawn point shakes together.
                return Center + FlinchVector + ShakeVector + offsetVector;
            }
        }

        private Vector2 RocketCenter
        {
            get
            {
                // Launcher pivot sits 8 right and 32 up from the drawn centre.
                return drawPosition + new Vector2(8, -32);
            }
        }

        private Vector2 RocketFlameCenter
        {
            get
            {
                // Flame point at (192, -56) from the pivot, rotated with the launcher.
                return RocketCenter + Vector2.Transform(new Vector2(48, -14) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg)));
            }
        }

        private Vector2 NextMissileCenter
        {
            get
            {
                // Drawn missile x runs from -128 + 176 = 48 at full slide down to -128 when
                // seated, rotated with the launcher.
                return RocketCenter + Vector2.Transform(new Vector2(-128 + nextMissileOffset, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg)));
            }
        }

        private Vector2 NextMissilePTFCenter
        {
            get
            {
                // The platform sits 176 further back than the drawn missile, so at offset 0 it is
                // at x = -304.
                return RocketCenter + Vector2.Transform(new Vector2(-128 - 176 + nextMissileOffset, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg)));
            }
        }

        private Vector2 SmallMissileCenter
        {
            get
            {
                // Small missile x runs from 96 at full recoil to 160 at rest.
                return RocketCenter + Vector2.Transform(new Vector2(160 + smallMissileOffset, -52), Matrix.CreateRotationZ(MathHelper.ToRadians(rocketLauncherRotationDeg)));
            }
        }
        #endregion Getting/Setting Position Vectors

        #region Drawing Logic
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draws the flame, the small missile, the loaded missile and its tinted overlay, the
            // launcher and its overlay, then the body. Flame and body ignore the launcher angle;
            // the other pieces rotate with it.
            spriteBatch.Draw(spriteSheet, RocketFlameCenter, new Rectangle(260 + exhaustAnimFrameX * 52, 274, 52, 52), Color.White, 0, new Vector2(52 / 2, 52 / 2), 3.5f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, SmallMissileCenter, new Rectangle(260 + 0, 330, 24, 24), Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg + 90), new Vector2(24 / 2, 24 / 2), 4, SpriteEffects.None, 0);

            // A yellow missile uses the second 52-pixel row of the sheet, and every other colour
            // uses the first.
            if (nextMissileColour == ReflectType.Yellow)
            {
                spriteBatch.Draw(spriteSheet, NextMissileCenter, new Rectangle(0, 52, 82, 52), Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(74, 26), 4, SpriteEffects.None, 0);
            }
            else
            {
                spriteBatch.Draw(spriteSheet, NextMissileCenter, new Rectangle(0, 0, 82, 52), Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(74, 26), 4, SpriteEffects.None, 0);
            }

            // Overlay row 104 + ReflectTextureOffset × 52, tinted with ReflectColour.
            spriteBatch.Draw(spriteSheet, NextMissileCenter, new Rectangle(0, 104 + ReflectTextureOffset * 52, 82, 52), ReflectColour, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(74, 26), 4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet, RocketCenter, new Rectangle(0, 208, 116, 66), Color.White, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(66, 53), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, RocketCenter, new Rectangle(116 + 116 * ReflectTextureOffset, 208, 116, 66), ReflectColour, MathHelper.ToRadians(rocketLauncherRotationDeg), new Vector2(66, 53), 4, SpriteEffects.None, 0);

            // Body frames sit side by side, 52 pixels apart, in row 274.
            spriteBatch.Draw(spriteSheet, RocketCenter, new Rectangle(52 * bodyAnimFrameX, 274, 52, 56), Color.White, 0, new Vector2(30, 28), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);

            // With hitbox drawing on, the hidden platform is drawn too.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                nextMissilePTF.Draw(spriteBatch);
            }
        }
        #endregion Drawing Logic
    }
}
