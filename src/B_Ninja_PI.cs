/*
 * Runs the first phase of a ninja boss fight as a timed state machine. Update alternates between
 * an Idle cycle of several rushes at the player and a Slam that drops from the room's middle and
 * fans out electric bullets, with attackPhase and attackTimer tracking progress inside each state.
 * Between moves the boss waits at a distant coordinate while a growing shadow marks where it will
 * reappear. Four enemy hitboxes follow it, three along the body and one for the sword, and their
 * reflect colours decide when a perfect reflect can knock it back and hurt it. Draw layers shadow,
 * sword, lightning and body from one sprite sheet, and dying spawns the next phase's intro entity.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_Ninja_PI : Boss
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Only two states exist; Idle is the first member, so it is also the default value of
        /// bossState before Initialize runs.
        /// </summary>
        enum NinjaState
        {
            Idle,
            Slam,
        }

        NinjaState bossState;

        /// <summary>
        /// Milliseconds spent in the current attackPhase; most phases add the frame's elapsed time
        /// and move on once it passes a threshold, then zero it again.
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Step index inside the current BossState; Update's if/else chains read it, and the final
        /// else of each chain covers every value past the last numbered step.
        /// </summary>
        int attackPhase;

        /// <summary>
        /// Each tuning array holds four values read through MIRIZODifficultyEngine.GetValue, so one
        /// setting yields one entry from every array the same way.
        /// </summary>
        int[] _health = { 1250, 1350, 1450, 1550 };
        int[] _damage = { 10, 10, 10, 10 };

        /// <summary>
        /// The min and max pair feed Random.Next, whose upper bound is exclusive: if GetValue picks
        /// the first entries, Next(2, 3) always yields 2 rushes; with the last entries, Next(2, 5)
        /// yields 2 to 4.
        /// </summary>
        int[] _idleAttacksMin = { 2, 2, 2, 2 };
        int[] _idleAttacksMax = { 3, 4, 5, 5 };
        int[] _idleTimeBetweenAttacksMin = { 200, 150, 100, 75 };
        int[] _idleTimeBetweenAttacksMax = { 500, 375, 200, 175 };

        /// <summary>
        /// Milliseconds the shadow takes to grow from SHADOW_MIN_SCALE to SHADOW_MAX_SCALE before
        /// the boss appears; used by both the Idle and the Slam cycles.
        /// </summary>
        public static int[] _shadowTime = { 300, 200, 125, 100 };

        public static int[] _idleRushWarning = { 500, 450, 375, 300 };
        public static int[] _idleRushHalfSpeed = { 21, 23, 26, 28 };
        public static int[] _idleGroundPauseTime = { 300, 250, 200, 150 };

        /// <summary>
        /// Slam tuning: warning time, fall speed, bullet count and speed, and the pause on the
        /// ground before jumping away.
        /// </summary>
        public static int[] _slamWarningTime = { 800, 700, 600, 500 };
        public static int[] _slamFallHalfSpeed = { 30, 30, 30, 30 };
        public static int[] _slamNumberOfBullets = { 5, 6, 7, 8 };
        public static int[] _slamBulletSpeed = { 12, 14, 15, 16 };
        public static int[] _slamGroundPauseTime = { 1000, 1000, 900, 600 };

        public B_Ninja_PI()
            : base()
        {
            Width = 50;
            Height = 192;

            weight = 2;

            // Health is the difficulty value scaled by the boss health modifier and truncated to
            // int; Initialize repeats both of these assignments.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            knockback = 20;

            // The flags here are inherited from the base class; the boss is moved by setting
            // center and velocity directly in Update rather than through normal collision
            // response.
            ignoreAllCollisions = true;
            alwaysUpdate = true;
            alwaysDraw = true;

            collidesWithEntities = true;
            collidesWithTiles = true;

            pointWorth = 250;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");
            base.loadContent();
        }

        /// <summary>
        /// Setting a different state zeroes attackTimer and attackPhase so the new state starts at
        /// its wind-up; assigning the current state again leaves both untouched, which is why
        /// Initialize sets them itself.
        /// </summary>
        private NinjaState BossState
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

        int[] pastBossStates = new int[2];
        int StaleBossState
        {
            get
            {
                // if these two numbers are the same, it's the same attack multiple times in a row!
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }

                return 0;
            }
        }

        private NinjaState LastBossState
        {
            get
            {
                return (NinjaState)pastBossStates[0];
            }
        }

        private NinjaState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            NinjaState newAttack = LastBossState;

            if (allowRepeats)
            {
                newAttack = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);

                // don't allow repeats
                while ((int)newAttack == StaleBossState)
                {
                    newAttack = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                for (int pickAttempts = 32; newAttack == LastBossState && pickAttempts > 0; pickAttempts--)
                {
                    newAttack = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newAttack;

            return newAttack;
        }

        /// <summary>
        /// The three body hitboxes sit 64 pixels apart along the body axis: with rotationRad 0, T
        /// is 64 above Center and B is 64 below, and during a rush the offset turns with
        /// rushVector.
        /// </summary>
        Vector2 hitboxPosition_T => this.Center - Vector2.Transform(new Vector2(0, 64), Matrix.CreateRotationZ(this.rotationRad));
        Vector2 hitboxPosition_M => this.Center;
        Vector2 hitboxPosition_B => this.Center + Vector2.Transform(new Vector2(0, 64), Matrix.CreateRotationZ(this.rotationRad));

        /// <summary>
        /// Angle for the sword hitbox and sprite; zero whenever hitboxDirection_sword is zero,
        /// which Update resets at the start of every frame.
        /// </summary>
        float swordRotationRad => this.hitboxDirection_sword == Vector2.Zero ? 0 : MIRIZOUtility.Vector2ToRadians(this.hitboxDirection_sword);

        public override void Deactivate()
        {
            // FORCIBLY deactivate the hitbox (like changing levels)
            hb_T.Deactivate();
            hb_M.Deactivate();
            hb_B.Deactivate();
            hb_sword.Deactivate();

            base.Deactivate();
        }

        /// <summary>
        /// The four hitboxes are separate entities, so they are switched on and off together with
        /// the boss in both Activate and Deactivate.
        /// </summary>
        public override void Activate()
        {
            hb_T.Activate();
            hb_M.Activate();
            hb_B.Activate();
            hb_sword.Activate();

            base.Activate();
        }

        EnemyHitbox hb_T;
        EnemyHitbox hb_M;
        EnemyHitbox hb_B;

        EnemyHitbox hb_sword;
        Vector2 hitboxDirection_sword = Vector2.Zero;

        int swordAnimFrameX;
        float swordAnimTimer;

        MIRIZOAudioEngine.LoopingCue loopingCue_electricity;

        public override void Initialize()
        {
            // The electricity loop is created once here and only ever turned up or down through
            // its Volume, so every path that ends the Slam charge must set it back to 0.
            loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Ninja Electric Attack Charge Loop");

            // bossState already holds Idle by default, so this assignment does not reset anything;
            // the next two lines do it, and the -500 start means phase 0 waits about 525 ms (until
            // the timer reaches 25) before the first rush.
            BossState = NinjaState.Idle;
            attackPhase = 0;
            attackTimer = -500;

            hb_T = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);
            hb_M = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);
            hb_B = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);

            // The sword hitbox is larger than the 64 by 64 body boxes and is marked to always
            // update, since Update teleports it away or into place on every frame.
            hb_sword = MIRIZOEntityEngine.Make_EnemyHitbox(150, 150, this);
            hb_sword.MarkAlwaysUpdate();

            // Everything starts unreflectable; only specific attack phases hand a reflect colour
            // to the sword and body hitboxes, and later phases set them back.
            this.ReflectType = ReflectType.Unreflectable;
            hb_sword.ReflectType = ReflectType.Unreflectable;

            wasReflected = false;

            // Recomputed here as well as in the constructor, so maxHealth and damage follow the
            // difficulty values read when Initialize runs.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            base.Initialize();

            shadowPosition = new Vector2(-9999); // higher than infinity
            onCeiling = false;
        }

        Vector2 rushVector = Vector2.Zero;

        /// <summary>
        /// Picks where the next shadow, and therefore the next rush start, appears: a random point
        /// at least a quarter of the room width from the targeted player.
        /// </summary>
        private Vector2 getNewRushPosition()
        {
            // Starting at the player's own centre gives distance 0, which forces at least one
            // random roll in the loop below.
            Vector2 newRushPosition = this.PlayerTarget.Center;

            // make sure it's far enough
            for (int x = 32; (newRushPosition - this.PlayerTarget.Center).Length() < this.BossRoom_Width * 0.25f && x > 0; x--)
            {
                // X is drawn from 10% to 90% of the room width and Y from 30% to 70% of its
                // height; e.g. a room from 0 to 4000 gives X in 400 to 3599. After 32 failed tries
                // the last roll is kept even if it is too close.
                newRushPosition = new Vector2(
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)),
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.3f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.7f))
                    );
            }

            // if he's in the middle pillars
            if (!(newRushPosition.X >= 1750 && newRushPosition.X <= 2500))
            {
                // Points whose X falls outside 1750 to 2500 have Y raised to at least 750; points
                // inside that band keep their rolled Y.
                if (newRushPosition.Y < 750)
                {
                    newRushPosition.Y = 750;
                }
            }

            return newRushPosition;
        }

        Vector2 targetPosition = Vector2.Zero;

        Vector2 shadowPosition = Vector2.Zero;
        float shadowScale = 1;

        const float SHADOW_MIN_SCALE = 1f;
        const float SHADOW_MAX_SCALE = 4f;

        /// <summary>
        /// Alpha ramps to full while the shadow is still small: scale 1 gives 0, scale 2.5 gives
        /// (1.5 * 2 / 3) = 1, so 255, and scale 4 gives 510, clamped to 255.
        /// </summary>
        float shadowAlpha => MathHelper.Clamp(MathHelper.Lerp(0, 255, (this.shadowScale - SHADOW_MIN_SCALE) * 2 / (SHADOW_MAX_SCALE - 1)), 0, 255);
        Color shadowColour => new Color(255, 255, 255, (int)this.shadowAlpha);

        float shadowAnimTimer;
        int shadowAnimFrameX;

        int swordLightningAnimFrameY;
        float swordLightningAnimTimer;

        SpriteEffects spriteEffects = SpriteEffects.None;

        int animFrameX = 3;
        int animFrameY = 1;

        bool onCeiling;
        bool wasReflected;

        /// <summary>
        /// Body tilt used for drawing and for the T and B hitbox offsets; rushVector is zeroed at
        /// the top of each Update and set only while rushing, so the body is upright in every other
        /// phase.
        /// </summary>
        private float rotationRad => rushVector == Vector2.Zero ? 0 : MIRIZOUtility.Vector2ToRadians(rushVector);

        /// <summary>
        /// Rushes left in the current Idle cycle; rolled in Idle phase 0, decremented in phase 9,
        /// and checked in the last Idle step to choose between another rush and the Slam.
        /// </summary>
        int attackCounter;

        public override void Update(float elapsedTimeMilliseconds)
        {
            // default weight
            this.weight = 0;
            // Per-frame defaults: weight, extraUpdates, rushVector, the sword position and its
            // direction are all reset here, so each phase below only has to set what it needs for
            // this frame.
            this.extraUpdates = 0;
            this.rushVector = Vector2.Zero;

            // The sword hitbox is sent to a distant coordinate every frame and only the rush and
            // slam-fall phases teleport it back next to the body, so it can only hit during those
            // attacks.
            this.hb_sword.Teleport(new Vector2(-9999));
            hitboxDirection_sword = Vector2.Zero;

            // After an accurate perfect reflect the boss tumbles under gravity for 200 ms, with
            // WasReflected_Perfect having zeroed attackTimer for this count; the normal state
            // machine is skipped meanwhile.
            if (wasReflected)
            {
                this.loopingCue_electricity.Volume = 0;

                weight = 2f;

                if (this.velocity.X < 0)
                {
                    spriteEffects = SpriteEffects.None;
                }
                if (this.velocity.X > 0)
                {
                    spriteEffects = SpriteEffects.FlipHorizontally;
                }

                this.animFrameX = 6;
                this.animFrameY = 1;

                this.extraUpdates = 0;

                attackTimer += elapsedTimeMilliseconds;
                if (attackTimer >= 200)
                {
                    wasReflected = false;
                    attackTimer = 0;
                    // Resumes at the step that makes the boss vanish: Idle phase 9 poofs
                    // immediately, while Slam phase 6 plays the short jump frames before its phase
                    // 7 poof.
                    if (BossState == NinjaState.Idle)
                        attackPhase = 9;
                    if (BossState == NinjaState.Slam)
                        attackPhase = 6;
                }
            }
            else
            {
                switch (BossState)
                {
                    // IDLE
                    // FIRST PHASE
                    // the general move is to rush to the player
                    case NinjaState.Idle:
                        {
                            loopingCue_electricity.Volume = 0;

                            // windup (repeatable)
                            if (attackPhase == 0)
                            {
                                // While waiting, the boss is held at a distant coordinate so it
                                // neither draws in the room nor touches the player.
                                wasReflected = false;
                                this.center = new Vector2(-9999);
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 25)
                                {
                                    attackCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleAttacksMin), MIRIZODifficultyEngine.GetValue(_idleAttacksMax));
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            // prepare rush (repeatable)
                            else if (attackPhase == 1)
                            {
                                this.hb_sword.ReflectType = ReflectType.Unreflectable;
                                this.center = new Vector2(-9999);
                                this.velocity = Vector2.Zero;
                                this.rushVector = Vector2.Zero;

                                base.GetNewPlayerTarget_MatchingReflectType(ReflectType.Purple);

                                placeShadow(this.getNewRushPosition());

                                // The shadow for the next rush is placed here and its scale reset,
                                // so phase 2 can grow it from zero alpha.
                                attackTimer = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleTimeBetweenAttacksMin), MIRIZODifficultyEngine.GetValue(_idleTimeBetweenAttacksMax));
                                attackPhase++;
                                attackTimer = 0;
                            }
                            // wait for shadow to grow (repeatable)
                            else if (attackPhase == 2)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                // shadowScale follows timer / shadowTime: with shadowTime 300, at
                                // 150 ms the scale is Lerp(1, 4, 0.5) = 2.5, at 300 ms it reaches
                                // 4 and the phase advances.
                                if (attackTimer >= 0)
                                {
                                    shadowScale = MathHelper.Lerp(SHADOW_MIN_SCALE, SHADOW_MAX_SCALE, attackTimer / MIRIZODifficultyEngine.GetValue(_shadowTime));
                                }
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_shadowTime))
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                                this.center = new Vector2(-9999);
                            }
                            // reappear (rush warning (repeatable))
                            else if (attackPhase == 3)
                            {
                                // appearAtShadow moves the boss onto the shadow and parks the
                                // shadow, so the shadow stops drawing once the boss is visible.
                                appearAtShadow();
                                MIRIZOAudioEngine.PlaySound("Ninja Charge Warning", Center, 1f, -99f, true);

                                animFrameX = 1;
                                animFrameY = 0;

                                this.targetPosition = this.center + new Vector2(0, -80);

                                // The sword colour is purple, or with co-op or a rival in use a
                                // coin flip makes it yellow; the player target is then re-chosen
                                // to match that colour, so the rush aims at the player who can
                                // reflect it.
                                this.hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Purple);
                                if (Game1.IsCoop || Game1.IsRivalInUse)
                                {
                                    if (MIRIZOUtility.GetRandomBool())
                                    {
                                        this.hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Yellow);
                                    }
                                }

                                base.GetNewPlayerTarget_MatchingReflectType(this.hb_sword.ReflectType);

                                this.makeParticle_ReflectWarning(Center + new Vector2(0, -80), 2f, this.hb_sword.ReflectType);

                                attackPhase++;
                                attackTimer = 0;
                            }
                            // move towards target
                            else if (attackPhase == 4)
                            {
                                // Eases 10% of the remaining gap toward a point 80 pixels above
                                // the appear spot each frame, scaled by TimeSpeed: a gap of 80
                                // shrinks to 72, then 64.8.
                                this.center = Vector2.Lerp(this.center, this.targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleRushWarning))
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            // real rush warning!
                            else if (attackPhase == 5)
                            {
                                // even more target
                                this.targetPosition = this.Center + (MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center) * 2560);
                                MIRIZOAudioEngine.PlaySound("Ninja Charge", Center, 1f);
                                MIRIZOAudioEngine.PlaySound("Ninja Charge STEREO", null, 1f);

                                attackPhase++;
                                attackTimer = 0;
                            }
                            // rush!
                            else if (attackPhase == 6)
                            {
                                // extraUpdates is only raised in the rush and the slam fall, and
                                // the top of Update puts it back to 0 on every frame.
                                this.extraUpdates = 1;

                                int moveSpeed = MIRIZODifficultyEngine.GetValue(_idleRushHalfSpeed);
                                // For these two player types the rush speed is capped at 25: a
                                // difficulty value of 26 or 28 becomes 25, while 21 or 23 pass
                                // unchanged.
                                if (Game1.Player is Player_Plucky || Game1.Player is Player_Valentine)
                                {
                                    if (moveSpeed > 25) { moveSpeed = 25; } // slowdown is required here
                                }

                                this.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.targetPosition) * moveSpeed;
                                rushVector = this.Velocity;

                                // Landing sends the rush to the ground cool-down, but the check
                                // below runs afterwards, so reaching the target, a wall or the
                                // ceiling in the same frame overrides it with phase 9.
                                if (OnGround)
                                {
                                    Game1.Camera.Shake(20, 0.95f);
                                    MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", Center, 1f);
                                    attackPhase = 7;
                                    attackTimer = 0;
                                }

                                Vector2 distanceVector = this.Center - this.targetPosition;

                                if (distanceVector.Length() < 128 || OnWall || onCeiling)
                                {
                                    attackPhase = 9;
                                    attackTimer = 0;
                                }

                                animFrameX = 3;
                                animFrameY = 1;

                                if (velocity.X > 0)
                                {
                                    spriteEffects = SpriteEffects.None;
                                }
                                if (velocity.X < 0)
                                {
                                    spriteEffects = SpriteEffects.FlipHorizontally;
                                }

                                // The sword hitbox leads the body by 150 pixels along the angle
                                // from the movement direction, and the top body hitbox takes the
                                // sword's colour so the front of the rush is reflectable too.
                                this.hitboxDirection_sword = MIRIZOUtility.SafeNormalize(Velocity);
                                this.hb_sword.Teleport(Center + Vector2.Transform(new Vector2(0, -150), Matrix.CreateRotationZ(this.swordRotationRad)));
                                this.hb_T.ReflectType = this.hb_sword.ReflectType;
                            }
                            // cool down from rush
                            else if (attackPhase == 7)
                            {
                                // Reflect colours are cleared as soon as the rush ends, so the
                                // grounded boss cannot be perfect-reflected.
                                this.hb_sword.ReflectType = ReflectType.Unreflectable;
                                this.hb_T.ReflectType = ReflectType.Unreflectable;

                                // X velocity decays by 5% per frame, scaled by TimeSpeed, while a
                                // constant downward 5 keeps the boss pressed against the ground;
                                // the jump fires after the pause or as soon as the boss leaves the
                                // ground.
                                velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                                velocity.Y = 5;

                                animFrameX = 3;
                                animFrameY = 0;

                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleGroundPauseTime) || !OnGround)
                                {
                                    velocity.Y = -30;

                                    MIRIZOAudioEngine.PlaySound("Ninja Jump", Center, 0.85f);
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null, 0.85f);

                                    attackPhase = 8;
                                    attackTimer = 0;
                                }
                            }
                            // move up from jump (quick little teleport)
                            else if (attackPhase == 8)
                            {
                                animFrameX = 2;
                                animFrameY = 1;

                                attackTimer += elapsedTimeMilliseconds;
                                // About 100 ms of the upward jump are shown before the boss
                                // vanishes in phase 9.
                                if (attackTimer >= 100)
                                {
                                    attackPhase = 9;
                                    attackTimer = 0;
                                }
                            }
                            // poof! (repeatable)
                            else if (attackPhase == 9)
                            {
                                // Every rush passes through this step exactly once, either after
                                // the jump or straight from phase 6, so attackCounter counts
                                // completed rushes: starting at 2 gives two rushes before the
                                // Slam.
                                attackCounter--;
                                playPoofEffect(1f);

                                this.hb_sword.ReflectType = ReflectType.Unreflectable;
                                this.hb_T.ReflectType = ReflectType.Unreflectable;

                                this.center = new Vector2(-9999);
                                velocity = Vector2.Zero;

                                attackPhase++;
                                attackTimer = 0;
                            }
                            // wait a beat
                            else
                            {
                                this.center = new Vector2(-9999);
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 50)
                                {
                                    // Entering Slam through the setter zeroes phase and timer;
                                    // otherwise the cycle jumps back to phase 1, skipping phase 0
                                    // so the remaining rush count is not rolled again.
                                    if (attackCounter <= 0)
                                    {
                                        BossState = NinjaState.Slam;
                                    }
                                    else
                                    {
                                        attackPhase = 1;
                                    }
                                }
                            }

                            break;
                        }

                    // Slam
                    // SECOND PHASE
                    case NinjaState.Slam:
                        {
                            // wind up
                            if (attackPhase == 0)
                            {
                                // The slam shadow is always placed at the room's horizontal centre
                                // and halfway down its height, and the target player is chosen
                                // among those matching yellow.
                                this.placeShadow(new Vector2(BossRoom_CenterX, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f)));
                                this.center = new Vector2(-9999);

                                base.GetNewPlayerTarget_MatchingReflectType(ReflectType.Yellow);

                                velocity = Vector2.Zero;
                                attackTimer = 0;

                                attackPhase++;
                            }
                            // grow shadow from lightning
                            else if (attackPhase == 1)
                            {
                                attackTimer += elapsedTimeMilliseconds;

                                // Same growth curve as the Idle shadow, without the Idle phase's
                                // check for a negative timer, since attackTimer was just zeroed in
                                // phase 0.
                                shadowScale = MathHelper.Lerp(SHADOW_MIN_SCALE, SHADOW_MAX_SCALE, attackTimer / MIRIZODifficultyEngine.GetValue(_shadowTime));

                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_shadowTime))
                                {
                                    attackTimer = 0;
                                    attackPhase++;
                                }
                            }
                            // appear (no targeting, lightning appears). reflect type finalised!
                            else if (attackPhase == 2)
                            {
                                this.appearAtShadow();
                                this.loopingCue_electricity.Volume = 1;
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Charge Appear", this.Center, 1);
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Charge Appear STEREO", null, 1);

                                // Only when the current level is the airship level type is its
                                // LightningStrike triggered; any other level, or none, skips it.
                                if (GameState_Playing.CurrentLevel != null)
                                {
                                    if (GameState_Playing.CurrentLevel is Level_3_airship_2)
                                    {
                                        (GameState_Playing.CurrentLevel as Level_3_airship_2).LightningStrike();
                                    }
                                }

                                this.velocity = Vector2.Zero;
                                this.playPoofEffect(0.8f);

                                // The slam is yellow by default; only in co-op does a coin flip
                                // switch it to purple, and this colour is copied to the bullets
                                // when they spawn.
                                this.hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Yellow);

                                // yellow OR purple
                                if (Game1.IsCoop)
                                {
                                    if (MIRIZOUtility.GetRandomBool())
                                    {
                                        this.hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Purple);
                                    }
                                }

                                this.makeParticle_ReflectWarning(Center + new Vector2(0, -192), 2f, this.hb_sword.ReflectType);

                                this.targetPosition = this.center + new Vector2(0, -160);

                                animFrameX = 4;
                                animFrameY = 0;

                                attackPhase++;

                                attackTimer = 0;
                            }
                            // move up for a few seconds
                            else if (attackPhase == 3)
                            {
                                this.center = Vector2.Lerp(this.center, this.targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                                attackTimer += elapsedTimeMilliseconds;

                                // Shake rises with the warning timer but never drops below 12:
                                // with an 800 ms warning, 400 ms gives 16 and 800 ms gives the cap
                                // of 32.
                                this.ShakeIntensity = MathHelper.Clamp(attackTimer / MIRIZODifficultyEngine.GetValue(_slamWarningTime) * 32, 12, 32);

                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_slamWarningTime))
                                {
                                    MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Towards Ground", this.Center, 1);
                                    MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Towards Ground STEREO", null, 1);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            // slam towards ground (ADJ SPEED)
                            else if (attackPhase == 4)
                            {
                                this.extraUpdates = 1;
                                // The fall speed is written every frame of this phase and the
                                // sword hitbox sits 64 pixels below the centre, pointing straight
                                // down.
                                velocity.Y = MIRIZODifficultyEngine.GetValue(_slamFallHalfSpeed);
                                this.ShakeIntensity = 0;

                                this.hitboxDirection_sword = new Vector2(0, 1);
                                this.hb_sword.Teleport(Center + new Vector2(0, 64));

                                if (OnGround)
                                {
                                    Game1.Camera.Shake(64, 0.975f);
                                    MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Bullet SLAM", null, 1, -99f, true);
                                    this.loopingCue_electricity.Volume = 0;

                                    // SPAWN BULLETS (ADJ AMOUNT)
                                    if (MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets) >= 2)
                                    {
                                        Vector2 relativeBulletPosition = Vector2.Zero;
                                        for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets); i++)
                                        {
                                            // Angles run evenly from -90 to 90 degrees, rotating
                                            // the upward unit vector from pointing left, through
                                            // straight up, to pointing right: 5 bullets use -90,
                                            // -45, 0, 45 and 90.
                                            relativeBulletPosition = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MathHelper.Lerp(-90, 90, (float)i / (MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets) - 1)))));

                                            // Each bullet starts 80 pixels out along its direction
                                            // from a point 48 above the boss's bottom edge, flies
                                            // at the slam bullet speed, and shares the sword
                                            // colour unless the unreflectable-bullets cheat is on.
                                            EB_Ninja_ElectricBullet bullet = MIRIZOEntityEngine.MakeGenericEntity<EB_Ninja_ElectricBullet>(new Vector2(Center.X, this.MaxY - 48) + (relativeBulletPosition * 80), relativeBulletPosition * (float)MIRIZODifficultyEngine.GetValue(_slamBulletSpeed));
                                            bullet.ReflectType = this.hb_sword.ReflectType;

                                            if (MIRIZOCheatEngine.UnreflectableBullets)
                                            {
                                                bullet.ReflectType = ReflectType.Unreflectable;
                                            }
                                        }
                                    }

                                    // next phase
                                    this.velocity = Vector2.Zero;
                                    attackPhase++;
                                    attackTimer = 0;
                                }

                                // During the fall the middle and bottom body hitboxes carry the
                                // sword's colour as well; phase 5 clears them again once the boss
                                // has landed.
                                this.hb_M.ReflectType = this.hb_sword.ReflectType;
                                this.hb_B.ReflectType = this.hb_sword.ReflectType;

                                this.animFrameX = 6;
                                this.animFrameY = 0;
                            }
                            // pause on ground x seconds
                            else if (attackPhase == 5)
                            {
                                this.animFrameX = 8;
                                this.animFrameY = 0;

                                this.hb_sword.ReflectType = ReflectType.Unreflectable;
                                this.hb_M.ReflectType = ReflectType.Unreflectable;
                                this.hb_B.ReflectType = ReflectType.Unreflectable;

                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_slamGroundPauseTime))
                                {
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump", Center, 1);
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null, 1);
                                    velocity.X = 0;
                                    velocity.Y = -30;

                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            // move up from jump slam (quick little teleport just like before)
                            else if (attackPhase == 6)
                            {
                                animFrameX = 2;
                                animFrameY = 1;

                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 100)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            // poof again! (back to patrol i guess)
                            else if (attackPhase == 7)
                            {
                                playPoofEffect(1);

                                center = new Vector2(-9999);
                                velocity = Vector2.Zero;

                                attackPhase++;
                                attackTimer = 0;
                            }
                            // wait a beat
                            else
                            {
                                this.center = new Vector2(-9999);
                                attackTimer += elapsedTimeMilliseconds;

                                // After the final poof the boss waits 200 ms off in the distance,
                                // then returns to Idle, whose phase 0 rolls a new rush count.
                                if (attackTimer >= 200)
                                {
                                    BossState = NinjaState.Idle;
                                }
                            }

                            break;
                        }
                }
            }

            // this is so he can still be hit by the ground after x seconds, and deliver damage
            onCeiling = false;

            base.Update(elapsedTimeMilliseconds);

            // Body hitboxes are moved after base.Update so they match the position and rotation
            // the boss ends the frame with.
            hb_T.Teleport(this.hitboxPosition_T);
            hb_M.Teleport(this.hitboxPosition_M);
            hb_B.Teleport(this.hitboxPosition_B);

            // Three independent animation clocks: lightning cycles frames 0 to 2 every 41 ms, the
            // shadow 0 to 3 every 31 ms, and the sword 0 to 1 every 20 ms; each timer resets to 0,
            // dropping any leftover time.
            swordLightningAnimTimer += elapsedTimeMilliseconds;
            if (swordLightningAnimTimer >= 41)
            {
                swordLightningAnimFrameY++;
                if (swordLightningAnimFrameY > 2)
                {
                    swordLightningAnimFrameY = 0;
                }

                swordLightningAnimTimer = 0;
            }

            shadowAnimTimer += elapsedTimeMilliseconds;
            if (shadowAnimTimer >= 31)
            {
                shadowAnimFrameX++;
                if (shadowAnimFrameX > 3)
                {
                    shadowAnimFrameX = 0;
                }

                shadowAnimTimer = 0;
            }

            swordAnimTimer += elapsedTimeMilliseconds;
            if (swordAnimTimer >= 20)
            {
                swordAnimFrameX++;
                if (swordAnimFrameX > 1)
                {
                    swordAnimFrameX = 0;
                }

                swordAnimTimer = 0;
            }
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Ninja Get Hit", Center, 1f);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        protected override void die(bool killedByPlayer = true)
        {
            this.loopingCue_electricity.Volume = 0;

            // Enemy bullets are dismissed on every death, while the giant burst of death bullets
            // only fires when the player made the kill.
            Boss.DismissEnemyBullets();

            // death effect
            if (killedByPlayer)
            {
                this.fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }

            // The next phase's intro entity is spawned at the boss's centre and given the room
            // bounds below.
            var x = MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PII_Intro>(this.center, Vector2.Zero);

            // set boundaries based on/in whale
            int minX = BossRoom_MinX;
            int maxX = BossRoom_MaxX;
            // With an active whale core, the next phase is limited to that core's X range inset by
            // 64 on each side: a core from 1000 to 3000 gives 1064 to 2936; otherwise the current
            // room's bounds are used.
            if (MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>().Count > 0)
            {
                minX = (int)MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>()[0].MinX + 64;
                maxX = (int)MIRIZOEntityEngine.FindAllActive<PTF_3_WhaleCore>()[0].MaxX - 64;
            }

            x.SetBossRoomDimensions(minX, maxX, BossRoom_MinY, BossRoom_MaxY);

            makeSmokeParticles();

            base.die(killedByPlayer);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Records ceiling contact for the rush phase, which ends the rush with a poof when the
            // flag is set.
            this.onCeiling = true;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // All four hitboxes lose their colour before the accuracy check, so even a reflect
            // that fails the check leaves the boss unreflectable until a later phase recolours it.
            ReflectType swordReflect = this.hb_sword.ReflectType;
            this.hb_sword.ReflectType = ReflectType.Unreflectable;
            this.hb_T.ReflectType = ReflectType.Unreflectable;
            this.hb_M.ReflectType = ReflectType.Unreflectable;
            this.hb_B.ReflectType = ReflectType.Unreflectable;

            // if it's not backing to reflect... otherwise it's deleted as a bullet
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
            {
                return;
            }

            wasReflected = true;

            // Only an accurate reflect hurts: 250 during the Slam and 100 during Idle, with four
            // lag frames added for impact.
            if (BossState == NinjaState.Slam)
            {
                this.TakeReflectedDamage(250, restoreFlinch: false);
            }
            if (BossState == NinjaState.Idle) { this.TakeReflectedDamage(100, restoreFlinch: false); }
            
            GameState_Playing.GetInstance().AddLagFrames(4);

            // The tumble velocity is a random vector scaled by 30, with X negated when the reflect
            // pointed left; zeroing phase and timer starts the 200 ms reflected branch of Update
            // from 0.
            velocity = MIRIZOUtility.GetRandomVector2(30, 60) * 30f;

            if (reflectDirection.X < 0)
            {
                velocity.X *= -1;
            }

            MIRIZOAudioEngine.PlaySound("Ninja Deflected", Center, 1f, -99f, true);
            MIRIZOAudioEngine.PlaySound("Ninja Deflected STEREO", null, 1f, -99f, true);

            attackPhase = 0;
            attackTimer = 0f;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override bool isRelevant(Entity entity)
        {
            // Only whale core entities count as relevant, and only if the base class agrees as
            // well.
            return entity is PTF_3_WhaleCore && base.isRelevant(entity);
        }

        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Only the slam fall makes the whale core play its animation 1, passing 2000 as the
            // second argument.
            if (BossState == NinjaState.Slam && attackPhase == 4)
            {
                if (other is PTF_3_WhaleCore)
                {
                    (other as PTF_3_WhaleCore).PlayAnimation(1, 2000);
                }
            }

            base.onCollision(other, adjVector);
        }

        private void playPoofEffect(float volumeMod)
        {
            Game1.Camera.Shake(16, 0.95f);
            MIRIZOAudioEngine.PlaySound("Ninja Smoke", Center, volumeMod);
            this.makeSmokeParticles();
        }

        /// <summary>
        /// Resetting the scale to the minimum makes the shadow start fully transparent and fade in
        /// as it grows.
        /// </summary>
        private void placeShadow(Vector2 shadowPosition)
        {
            this.shadowPosition = shadowPosition;
            this.shadowScale = SHADOW_MIN_SCALE;
        }

        private void appearAtShadow()
        {
            // The shadow position is parked after the boss takes it, so only one of shadow and
            // boss is shown at that spot.
            this.center = shadowPosition;
            this.playPoofEffect(0.8f);
            this.shadowPosition = new Vector2(-9999);
        }

        private void makeSmokeParticles()
        {
            // One smoke puff at the centre plus seven rays spaced 360 / 7, about 51.4 degrees
            // apart, turned by a random start offset; each ray puff is 16 to 79 pixels out and
            // drifts outward at 4 to 15 with its Y speed flattened to 60%.
            this.makeBigSmoke(this.Center, Vector2.Zero);

            float offset = (float)Game1.RandomNumber.Next(0, 90);
            offset = (float)Game1.RandomNumber.Next(0, 90);

            int particleRays = 7;
            for (int i = 0; i < particleRays; i++)
            {
                Vector2 newVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians((float)offset + (360f / particleRays) * i)));

                this.makeBigSmoke(Center + (newVector * (float)Game1.RandomNumber.Next(16, 80)), newVector * (float)Game1.RandomNumber.Next(4, 16) * new Vector2(1f, 0.6f));
            }
        }

        private void makeBigSmoke(Vector2 position, Vector2 velocity)
        {
            // Each puff uses one fixed sprite-sheet cell drawn at scale 4 with a random starting
            // angle and a lifespan of 24 to 39 frames.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                position,
                velocity,
                0,
                new Rectangle(192, 560, 26, 26), // source
                null,
                Color.White, // colour
                255, // alpha
                0, // rotation (rad per sec)
                MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)), // rotation (rad at birth)
                0, // scale (growth amount per sec)
                4, // scale (at birth)
                1, // frames per sec
                (int)Game1.RandomNumber.Next(24, 40), // lifespan frames
                5,
                true,
                0,
                -1,
                false,
                false);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // shadow
            spriteBatch.Draw(spriteSheet, shadowPosition, new Rectangle(512 + 64 * shadowAnimFrameX, 324, 64, 64), shadowColour, 0, new Vector2(32, 32), shadowScale, SpriteEffects.None, 0);

            // SWORD
            if (this.hb_sword.ReflectType == ReflectType.Unreflectable)
            {
                // The unreflectable sword uses the first two 58-pixel frames; a coloured sword
                // skips down 116 pixels plus 116 for each ReflectTextureOffset step, and both draw
                // at scale 4 around their centre.
                spriteBatch.Draw(spriteSheet, this.hb_sword.Center + ShakeVector + FlinchVector, new Rectangle(768, swordAnimFrameX * 58, 58, 58), Color.White, swordRotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0);
            }
            else
            {
                // the reflectable sword
                spriteBatch.Draw(spriteSheet, this.hb_sword.Center + ShakeVector + FlinchVector, new Rectangle(768, 116 + (this.hb_sword.ReflectTextureOffset * 116) + swordAnimFrameX * 58, 58, 58), Color.White, swordRotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0);
            }


            // LIGHTNING FOR SWORD
            if (animFrameX == 4 && animFrameY == 0)
            {
                // draw white
                spriteBatch.Draw(spriteSheet,
                    this.Center + FlinchVector + ShakeVector + new Vector2(0, -40) * 4,
                    new Rectangle(826, swordLightningAnimFrameY * 60, 28, 60),
                    Color.White, 0, new Vector2(14, 30), 4, this.spriteEffects, 0);

                // draw colour
                if (this.hb_sword.ReflectType == ReflectType.Yellow)
                {
                    spriteBatch.Draw(spriteSheet,
                        this.Center + FlinchVector + ShakeVector + new Vector2(0, -40) * 4,
                        new Rectangle(826, 180 + swordLightningAnimFrameY * 60, 28, 60),
                        this.hb_sword.ReflectColour, 0, new Vector2(14, 30), 4, this.spriteEffects, 0);
                }
                else if (this.hb_sword.ReflectType == ReflectType.Purple)
                {
                    spriteBatch.Draw(spriteSheet,
                        this.Center + FlinchVector + ShakeVector + new Vector2(0, -40) * 4,
                        new Rectangle(968, swordLightningAnimFrameY * 60, 28, 60),
                        this.hb_sword.ReflectColour, 0, new Vector2(14, 30), 4, this.spriteEffects, 0);
                }
            }

            // colour base
            spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 68, 16 * 9 + animFrameY * 90, 68, 90), Color.White, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);

            // base colour
            if (animFrameX == 1 && animFrameY == 0)
            {
                if (this.hb_sword.ReflectType == ReflectType.Yellow)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(900, 0, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(2 * 68, 16 * 9, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
            }
            // base colour
            if (animFrameX == 4 && animFrameY == 0)
            {
                if (this.hb_sword.ReflectType == ReflectType.Yellow)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(5 * 68, 16 * 9, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(900, 90, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
            }
            // base colour
            if (animFrameX == 6 && animFrameY == 0)
            {
                if (this.hb_sword.ReflectType == ReflectType.Yellow)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(7 * 68, 16 * 9, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
                else
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(946, 180, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
                }
            }

            // reflect colour for 3, 1
            if (animFrameX == 3 && animFrameY == 1)
            {
                spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(4 * 68 + this.hb_sword.ReflectTextureOffset * 68, 16 * 9 + 90, 68, 90), this.hb_sword.ReflectColour, this.rotationRad, new Vector2(34, 60), 4, this.spriteEffects, 0);
            }

            // The base class draws after the boss's own layers, so anything it draws appears on
            // top.
            base.Draw(spriteBatch);
        }
    }
}
