/*
 * A boss enemy driven by a per-frame state machine. In Idle it swipes at nearby players and
 * reflects their bullets, then picks one of three attacks (Rush, OverheadSlam, Uppercut), each
 * stepped through numbered phases by attackPhase and attackTimer. Update clears per-frame values,
 * runs the current state, then calls base.Update, moves three body hitboxes along the dash
 * rotation and advances the sword animations. A perfect reflect of the sword sets wasReflected,
 * which replaces the state machine with a knockback-and-recover sequence until the boss lands and
 * waits 600 ms. Draw picks sprite-sheet cells from the animation frames, idleAnimation and the
 * sword's reflect type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_Ninja_PII : Boss
    {
        /// <summary>
        /// Each table holds four entries that MIRIZODifficultyEngine.GetValue reduces to one value.
        /// The health entry is multiplied by BossHealthModifier in both the constructor and
        /// Initialize.
        /// </summary>
        int[] _health = new int[] {1000, 1000, 1100, 1200};
        int[] _damage = new int[] {10, 10, 10, 10};

        /// <summary>
        /// When the chosen entry is false (only the last one), every attack skips its post-attack
        /// leap and goes straight to its final cooldown phase.
        /// </summary>
        bool[] _stayNearArenaEdges = new bool[] { true, true, true, false };
        /// <summary>
        /// Pose time is how many milliseconds each attack holds its opening pose, and it passes
        /// twice as fast while FlinchVector is nonzero. Cooldown is the final standing time before
        /// returning to Idle. Leap power scales the random vector from GetRandomVector2(40, 50)
        /// used for the hop after an attack.
        /// </summary>
        int[] _poseDuration = new int[] {500, 450, 410, 375};
        int[] _postAttackCooldown = new int[] {300, 250, 200, 200};
        int[] _postAttackLeapPower = new int[] {25, 25, 25, 25};


        /// <summary>
        /// Idle waits a random number of milliseconds in [min, max) before picking an attack. A
        /// larger max widens the spread; it does not raise the floor.
        /// </summary>
        int[] _idleDefendTimeMin = new int[] { 500, 500, 500, 400 };
        int[] _idleDefendTimeMax = new int[] { 1000, 1000, 1100, 1200 };
        /// <summary>
        /// This is the percentage passed to GetRandomBool in reflectAttack to decide whether a
        /// reflected shot is mirrored. Only the last entry is nonzero, so mirroring happens only at
        /// that level.
        /// </summary>
        int[] _idleChanceOfReflectBackAtPlayer = new int[] { 0, 0, 0, 20 };


        /// <summary>
        /// These properties return B_Ninja_PI's static arrays instead of holding copies, so editing
        /// those tables changes both bosses.
        /// </summary>
        int[] _rushWarning { get { return B_Ninja_PI._idleRushWarning; } }
        int[] _rushHalfSpeed { get { return B_Ninja_PI._idleRushHalfSpeed; } }

        int[] _rushGroundPauseTime { get { return B_Ninja_PI._idleGroundPauseTime; } }
        /// <summary>
        /// This is the dash speed of OverheadSlam phase 1, which also runs with extraUpdates = 2.
        /// </summary>
        int[] _slamRushThirdSpeed = new int[] { 25, 27, 29, 30 };


        int[] _slamWarningTime { get { return B_Ninja_PI._slamWarningTime; } }


        int[] _slamFallHalfSpeed { get { return B_Ninja_PI._slamFallHalfSpeed; } }
        int[] _slamNumberOfBullets { get { return B_Ninja_PI._slamNumberOfBullets; } }
        int[] _slamBulletSpeed { get { return B_Ninja_PI._slamBulletSpeed; } }


        int[] _slamGroundPauseTime { get { return B_Ninja_PI._slamGroundPauseTime; } }


        /// <summary>
        /// Uppercut speeds for the ground dash (phase 1) and the rise (phase 3, applied negated as
        /// upward Y), plus the phase 5 pause in milliseconds.
        /// </summary>
        int[] _uppercutRushHalfSpeed = new int[] { 25, 27, 29, 30 };
        int[] _uppercutRiseHalfSpeed = new int[] { 22, 24, 25, 26 };
        int[] _uppercutGroundPauseTime = new int[] {150, 125, 100, 75};


        Texture2D spriteSheet;
        /// <summary>
        /// Every source rectangle in Draw indexes into this one sheet.
        /// </summary>
        protected override void loadContent() { spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja"); base.loadContent(); }


        /// <summary>
        /// attackTimer counts milliseconds inside a phase and counts down only in Idle phase 1.
        /// attackPhase is the step within the current state. The BossState setter resets both
        /// whenever the state actually changes.
        /// </summary>
        NinjaState bossState;
        float attackTimer;
        int attackPhase;
        /// <summary>
        /// This is updated only in Idle. reflectAttack reads it to choose which side reflected
        /// shots fly toward.
        /// </summary>
        bool isFacingRight;
        /// <summary>
        /// rushVector is cleared at the start of each Update and set only during dashes, so the
        /// body sprite and hitboxes tilt only while dashing. targetPosition is the destination of
        /// the current move.
        /// </summary>
        Vector2 rushVector = Vector2.Zero;
        Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// Outside Idle these select a 68x90 cell (column animFrameX, row animFrameY). In Idle,
        /// animFrameX indexes the idle or swipe strip instead.
        /// </summary>
        float animTimer;
        int animFrameX;
        int animFrameY;

        /// <summary>
        /// Three 64x64 body hitboxes are laid along the body's axis, and a 150x150 sword hitbox is
        /// parked far off-screen every frame unless an attack phase places it.
        /// </summary>
        EnemyHitbox hb_T;
        EnemyHitbox hb_M;
        EnemyHitbox hb_B;
        EnemyHitbox hb_sword;
        /// <summary>
        /// This toggles between 0 and 1 every 20 ms to flicker the sword sprite.
        /// </summary>
        int swordAnimFrameX;
        float swordAnimTimer;

        /// <summary>
        /// Damage received since the last reset. In Idle, going over a tenth of the _health entry
        /// forces an attack immediately.
        /// </summary>
        int damageTaken;

        /// <summary>
        /// This loop is raised to full volume when the slam's charge starts and silenced by the
        /// fall, Idle, a reflect and death.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_electricity;

        /// <summary>
        /// These are the last two attacks chosen, with [0] the most recent. GetRandomBossState
        /// shifts them on every pick.
        /// </summary>
        int[] pastBossStates = new int[2];

        /// <summary>
        /// This is set by onTileCollision_Ceiling during base.Update and cleared just before it.
        /// The Rush phase 3 stop check therefore sees ceiling hits from the previous frame's
        /// physics.
        /// </summary>
        bool onCeiling;

        /// <summary>
        /// While this is true, Update runs the knockback sequence instead of the state switch.
        /// </summary>
        bool wasReflected;

        /// <summary>
        /// Players within BULLET_REFLECT_RADIUS trigger a swipe at most once every 100 ms.
        /// WasReflected_Perfect also passes this value (100) as Rush's reflected damage.
        /// </summary>
        float playerSwipeCooldownTimer;
        const int PLAYER_SWIPE_COOLDOWN = 100;

        /// <summary>
        /// reflectAttack resets this timer to 32 ms, and checkForAttacks_toReflect counts it down.
        /// </summary>
        float bulletSwipeCooldownTimer;
        const int BULLET_SWIPE_COOLDOWN = 32;

        /// <summary>
        /// Players and bullets closer than 400 px are swiped at. Bullet blockers spawn at half this
        /// distance, and reflected shots originate at this distance. SWIPE_OFFSET (200) is the
        /// damage a reflected OverheadSlam takes.
        /// </summary>
        const int BULLET_REFLECT_RADIUS = 400;
        const int SWIPE_OFFSET = 200;


        /// <summary>
        /// This is zeroed each frame and set only when the sword hitbox is placed. It drives
        /// swordRotationRad for drawing the sword.
        /// </summary>
        Vector2 hitboxDirection_sword = Vector2.Zero;

        /// <summary>
        /// None is used when the target or motion is to the right and FlipHorizontally when it is
        /// to the left, both for facing and movement.
        /// </summary>
        SpriteEffects spriteEffects;

        /// <summary>
        /// The lightning overlay cycles rows 0 to 2, one every 41 ms.
        /// </summary>
        int swordLightningAnimFrameY;
        float swordLightningAnimTimer;

        /// <summary>
        /// Health and damage set here are computed again in Initialize. Collision flags and size
        /// apply from construction.
        /// </summary>
        public B_Ninja_PII()
        {
            Width = 50;
            Height = 192;

            weight = 2f;

            maxHealth = (int) ( MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier );
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 20;

            ignoreAllCollisions = true;
            alwaysUpdate = true;
            collidesWithEntities = true;
            collidesWithTiles = true;

            pointWorth = Enemy.PointWorth_Boss;
        }


        /// <summary>
        /// Assigning the same state leaves the timer and phase untouched. Code that re-enters Idle
        /// while already in Idle must reset them by hand.
        /// </summary>
        NinjaState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value) { attackTimer = 0; attackPhase = 0; }
                bossState = value;
            }
        }

        /// <summary>
        /// This returns an attack only when the last two picks were the same attack, otherwise 0
        /// (Idle). Idle is outside the 1 to 3 draw range, so 0 excludes nothing.
        /// </summary>
        int StaleBossState { get { if (pastBossStates[0] == pastBossStates[1]) return pastBossStates[0]; else return 0; } }
        NinjaState LastBossState { get { return (NinjaState)pastBossStates[0]; } }

        /// <summary>
        /// Random.Next's upper bound is exclusive, so maxState + 1 makes the range inclusive. With
        /// repeats allowed, a draw equal to StaleBossState is rerolled: history [Rush, Rush]
        /// forbids Rush, while [Rush, Slam] forbids nothing. So one attack can come up at most
        /// twice in a row. Without repeats, it makes up to 32 draws to differ from the last pick
        /// and keeps the last draw even if all 32 match.
        /// </summary>
        NinjaState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            NinjaState ninjaState = LastBossState;

            if (allowRepeats)
            {
                ninjaState = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)ninjaState == StaleBossState) ninjaState = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
                for (int i = 32; ninjaState == LastBossState && i > 0; i--) ninjaState = (NinjaState)Game1.RandomNumber.Next(minState, maxState + 1);

            // The history is shifted so [1] keeps the previous pick before [0] records the new
            // one.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int) ninjaState;
            return ninjaState;
        }


        /// <summary>
        /// This is the angle of the dash vector, or zero when not dashing. Both the body sprite and
        /// the hitbox offsets rotate by it.
        /// </summary>
        float rotationRad { get { if (rushVector == Vector2.Zero) return 0; else return MIRIZOUtility.Vector2ToRadians(rushVector); } }

        /// <summary>
        /// The top and bottom hitboxes sit 64 px either side of Center along the rotated vertical
        /// axis. With no rotation they are 64 px above and below, spanning the 192-px-tall body.
        /// </summary>
        Vector2 hitboxPosition_T { get { return this.Center - Vector2.Transform(new Vector2(0, 64), Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 hitboxPosition_M { get { return this.Center; } }
        Vector2 hitboxPosition_B { get { return this.Center + Vector2.Transform(new Vector2(0, 64), Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// This rotates the sword sprite in Draw. It is zero whenever the sword hitbox was not
        /// placed this frame.
        /// </summary>
        float swordRotationRad { get { if (hitboxDirection_sword == Vector2.Zero) return 0; else return MIRIZOUtility.Vector2ToRadians(hitboxDirection_sword); } }


        /// <summary>
        /// These forward activation to the four hitboxes created in Initialize, so they assume
        /// Initialize has already run.
        /// </summary>
        public override void Deactivate() { hb_T.Deactivate(); hb_M.Deactivate(); hb_B.Deactivate(); hb_sword.Deactivate(); base.Deactivate(); }
        public override void Activate() { hb_T.Activate(); hb_M.Activate(); hb_B.Activate(); hb_sword.Activate(); base.Activate(); }
        /// <summary>
        /// The state field defaults to Idle, so the setter does not reset anything here. That is
        /// why attackPhase is cleared explicitly on the next line.
        /// </summary>
        public override void Initialize()
        {
            // The charge loop is created silent and only turned up during the slam wind-up.
            loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Ninja Electric Attack Charge Loop", 0f, 0f);

            BossState = NinjaState.Idle;
            attackPhase = 0;
            attackTimer = MathHelper.Lerp( MIRIZODifficultyEngine.GetValue(_idleDefendTimeMin), MIRIZODifficultyEngine.GetValue(_idleDefendTimeMax), 0.5f );
            idleAnimation = IdleAnimation.Idle;

            // Activate, Deactivate and Update dereference these hitboxes, and they are assigned
            // only here.
            hb_T = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);
            hb_M = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);
            hb_B = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this);
            hb_sword = MIRIZOEntityEngine.Make_EnemyHitbox(150, 150, this);
            // The sword hitbox keeps updating even when parked far away.
            hb_sword.MarkAlwaysUpdate();

            animFrameX = 7;
            animFrameY = 1;

            // The boss and sword start unreflectable. Each attack sets a reflectable type only for
            // the window in which it may be reflected.
            this.ReflectType = ReflectType.Unreflectable;
            hb_sword.ReflectType = ReflectType.Unreflectable;

            wasReflected = false;

            // Health and damage are recomputed from the current difficulty each time Initialize
            // runs.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            damageTaken = 0;

            base.Initialize();

            onCeiling = false;
        }

        /// <summary>
        /// The arena bounds are inset 5% from each side of the boss room. For example, a room
        /// spanning 0 to 2000 gives 100 to 1900.
        /// </summary>
        float ARENA_MIN_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f); } }
        float ARENA_MAX_X { get { return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.95f); } }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Per-frame defaults: normal weight, no extra updates and no rotation. The sword is
            // parked at (-9999, -9999) so it only hits on frames where a phase teleports it.
            weight = 2;
            extraUpdates = 0;

            rushVector = Vector2.Zero;

            hb_sword.Teleport(new Vector2(-9999));
            hitboxDirection_sword = Vector2.Zero;

            // Leaving Idle, or being knocked back, cancels any swipe animation so it cannot resume
            // later mid-strip.
            if (wasReflected || BossState != NinjaState.Idle) idleAnimation = IdleAnimation.Idle;

            // Knockback sequence. Phase 0 flies on the velocity set in WasReflected_Perfect, with
            // X kept inside the arena, until it lands. Phase 1 stands still for 600 ms and then
            // returns to Idle.
            if (wasReflected)
            {
                loopingCue_electricity.Volume = 0;

                if (attackPhase == 0)
                {
                    // The extra update makes the knockback flight cover more ground per frame.
                    extraUpdates = 1;
                    hb_sword.ReflectType = ReflectType.Unreflectable;

                    // The sprite faces against the knockback motion, looking back toward where the
                    // boss came from.
                    if (velocity.X < 0) spriteEffects = SpriteEffects.None;
                    if (velocity.X > 0) spriteEffects = SpriteEffects.FlipHorizontally;

                    animFrameX = 6;
                    animFrameY = 1;
                    
                    // Clamping X keeps the knockback from carrying the boss past the arena bounds.
                    center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);

                    // Landing resets the timer so phase 1 measures its 600 ms from touchdown.
                    if ( OnGround ) { attackPhase++; attackTimer = 0; }
                }
                else
                {
                    animFrameX = 3;
                    animFrameY = 0;

                    velocity = Vector2.Zero;

                    attackTimer += elapsedTimeMilliseconds;
                    if ( attackTimer >= 600)
                    {
                        wasReflected = false;
                        damageTaken = 0;
                        // If the attack state was already Idle, the setter would not reset
                        // anything, so phase and timer are cleared explicitly.
                        BossState = NinjaState.Idle; attackPhase = 0; attackTimer = 0;
                    }
                }
            }
            else
            // allowed to do things
            {
                switch (BossState)
                {
                    // Every Idle frame silences the charge loop and makes the sword and top hitbox
                    // unreflectable, so nothing carries over from an attack.
                    case NinjaState.Idle: loopingCue_electricity.Volume = 0; wasReflected = false; hb_sword.ReflectType = ReflectType.Unreflectable; hb_T.ReflectType = ReflectType.Unreflectable;

                        // Attack states leave animFrameX as high as 8 (slam landing), which is
                        // outside the idle strips, so it is pulled back into 0 to 7.
                        animFrameX = (int) MathHelper.Clamp(animFrameX, 0, 7);
                        // This may switch idleAnimation to a swipe and reset animFrameX and
                        // animTimer before the animation code below runs.
                        checkForAttacks_toReflect(elapsedTimeMilliseconds);

                        // The idle strip advances every 83 ms and wraps from 7 back to 4. Frames 0
                        // to 3 play once after the sword is put away, then 4 to 7 loop.
                        if (idleAnimation == IdleAnimation.Idle)
                        {
                            animTimer += elapsedTimeMilliseconds;
                            if (animTimer >= 83)
                            {
                                animFrameX++;
                                if (animFrameX > 7) animFrameX = 4;
                                animTimer = 0;
                            }
                        }
                        else
                        {
                            // A swipe steps a frame every 17 ms up to frame 3. animTimer is then
                            // set to -400 as a hold. When it climbs back to 0, the put-away sound
                            // plays and the idle strip restarts at frame 0. That is roughly 51 ms
                            // of swing and a 400 ms hold.
                            if (animTimer >= 0)
                            {
                                animTimer += elapsedTimeMilliseconds;
                                if (animTimer >= 17)
                                {
                                    animFrameX++;
                                    animTimer = 0;
                                    if (animFrameX >= 3)
                                    {
                                        animFrameX = 3;
                                        animTimer = -400;
                                    }
                                }
                            }
                            else
                            {
                                animTimer += elapsedTimeMilliseconds;
                                if (animTimer >= 0)
                                {
                                    MIRIZOAudioEngine.PlaySound("Ninja Put Away Sword", this.Center); idleAnimation = IdleAnimation.Idle;
                                    animTimer = 0; animFrameX = 0;
                                }
                            }
                        }


                        // Swiping restarts the attack countdown, so phase 0 draws a fresh wait
                        // once the swipe ends.
                        if (idleAnimation != IdleAnimation.Idle) { attackPhase = 0; attackTimer = 0; }

                        // While Player_Valentine is below the room's MaxY, the countdown is also
                        // held at phase 0.
                        if ( Game1.Player is Player_Valentine && Game1.Player.Center.Y > this.BossRoom_MaxY)
                        { attackPhase = 0; attackTimer = 0; }


                        // The threshold uses the raw _health entry, not maxHealth. With an entry
                        // of 1000, taking more than 100 damage skips the remaining wait and
                        // attacks at once.
                        if (damageTaken > MIRIZODifficultyEngine.GetValue(_health) / 10 && attackPhase <= 1)
                        {
                            attackPhase = 2;
                            attackTimer = 0;
                        }


                        // Phase 0 draws the wait, phase 1 counts it down, and any later phase
                        // picks an attack. The put-away and take-out sounds frame that wait.
                        if (attackPhase == 0) { attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleDefendTimeMin), MIRIZODifficultyEngine.GetValue(_idleDefendTimeMax)); attackPhase++; }
                        else if (attackPhase == 1) { MIRIZOStyleEngine.Persist();
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0) { MIRIZOAudioEngine.PlaySound("Ninja Take Sword Out", this.Center); attackTimer = 0; attackPhase++; }
                        }
                        else
                        {
                            // This draws an attack from 1 to 3. It always differs from Idle, so
                            // the setter resets phase and timer, and the starting frames below
                            // match each attack's opening pose.
                            BossState = GetRandomBossState(1, 3, true);

                            if (BossState == NinjaState.Rush) { animFrameX = 0; animFrameY = 0; }
                            if (BossState == NinjaState.OverheadSlam) { animFrameX = 3; animFrameY = 0; }
                            if (BossState == NinjaState.Uppercut) { animFrameX = 0; animFrameY = 1; }
                        }

                        // Facing flips only once the target's center is fully past the boss's left
                        // or right edge, so it does not flicker while they overlap.
                        if (PlayerTarget.Center.X > this.MaxX) { isFacingRight = true; spriteEffects = SpriteEffects.None; }
                        if (PlayerTarget.Center.X < this.MinX) { isFacingRight = false; spriteEffects = SpriteEffects.FlipHorizontally; }
                        break;

                    case NinjaState.Rush:

                        // Phase 0 poses facing the target. The flinch check doubles the timer's
                        // rate, so being hit shortens the pose.
                        if (attackPhase == 0)
                        {
                            velocity = Vector2.Zero;
                            animFrameX = 0; animFrameY = 0;
                            if (PlayerTarget.Center.X > Center.X) spriteEffects = SpriteEffects.None;
                            else spriteEffects = SpriteEffects.FlipHorizontally;

                            attackTimer += elapsedTimeMilliseconds;
                            if (FlinchVector != Vector2.Zero) attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_poseDuration) )
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Jump", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null);
                                // The hover point keeps the current X and takes a random Y between
                                // 40% and 50% of the way down the room.
                                targetPosition = new Vector2(this.Center.X, (float) Game1.RandomNumber.Next( (int) MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f), (int) MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f)));

                                // The sword becomes purple-reflectable, or in co-op yellow half
                                // the time. The matching player is then chosen as target.
                                hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Purple); if (Game1.IsCoop && MIRIZOUtility.GetRandomBool()) hb_sword.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.Yellow);
                                GetNewPlayerTarget_MatchingReflectType(hb_sword.ReflectType);

                                attackPhase++; attackTimer = 0;
                            }

                        }
                        else if (attackPhase == 1)
                        {
                            // Phases 1 and 2 float with weight 0 and cover 15% of the remaining
                            // distance per frame, scaled by TimeSpeed: 400 px away moves 60 px at
                            // normal speed.
                            animFrameX = 1; animFrameY = 0;
                            weight = 0;
                            center = Vector2.Lerp(center, targetPosition, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (GameState_Playing.IsEndlessMode || GameState_Playing.IsChallengeMode) velocity.Y = 0;

                            attackTimer += elapsedTimeMilliseconds;

                            // Within 128 px (scaled by TimeSpeed) of the hover point, the boss
                            // shows the reflect warning and moves to the wind-up.
                            if ((Center - targetPosition).Length() < 128 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                makeParticle_ReflectWarning(this.Center + new Vector2(0, -80), 3, hb_sword.ReflectType);
                                MIRIZOAudioEngine.PlaySound("Ninja Charge Warning", this.Center, 1, duckSound: true);
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // The boss keeps hovering through the warning time. When it ends, the
                            // target point is fixed 2560 px past the target's current center, so
                            // the dash line does not track later movement.
                            animFrameX = 1; animFrameY = 0;
                            weight = 0;
                            center = Vector2.Lerp(center, targetPosition, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWarning))
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Charge STEREO", null);
                                targetPosition = this.Center + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, PlayerTarget.Center) * 2560;
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // The dash runs with one extra update. Against Plucky or Valentine the
                            // speed is capped at 25.
                            extraUpdates = 1;
                            int rushSpeed = MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);
                            if (Game1.Player is Player_Plucky || Game1.Player is Player_Valentine) if (rushSpeed > 25) rushSpeed = 25;

                            // Velocity is recomputed each frame toward the fixed target point.
                            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, targetPosition) * rushSpeed;

                            // Copying the velocity into rushVector tilts the body sprite and the
                            // body hitboxes along the dash.
                            rushVector = Velocity;
                            animFrameX = 3; animFrameY = 1;
                            if (velocity.X > 0) spriteEffects = SpriteEffects.None;
                            if (velocity.X < 0) spriteEffects = SpriteEffects.FlipHorizontally;

                            // Hitting the ground goes to phase 4 with a camera shake. Any other
                            // stop goes to phase 5, an unarmed fall with the sprite turned to face
                            // back. Ground contact is checked first.
                            if (OnGround)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", this.Center);
                                Game1.Camera.Shake(20f, 0.95f);
                                attackPhase = 4;
                                attackTimer = 0;
                            }
                            else if ((Center - targetPosition).Length() < 128 || (Velocity.X < 0 && Center.X < ARENA_MIN_X) || (Velocity.X > 0 && Center.X > ARENA_MAX_X) || (Velocity.Y < 0 && Center.Y < BossRoom_MinY) || OnWall || onCeiling)
                            {
                                if (velocity.X > 0) spriteEffects = SpriteEffects.FlipHorizontally;
                                if (velocity.X < 0) spriteEffects = SpriteEffects.None;
                                hb_sword.ReflectType = ReflectType.Unreflectable;
                                hb_T.ReflectType = ReflectType.Unreflectable;
                                attackPhase = 5;
                                attackTimer = 0;
                            }


                            // The sword is placed at the offset (0, -150) rotated by the dash
                            // angle. The top hitbox shares the sword's reflect type so it can be
                            // reflected during the dash too.
                            hitboxDirection_sword = MIRIZOUtility.SafeNormalize(Velocity);
                            hb_sword.Teleport(this.Center + Vector2.Transform(new Vector2(0, -150), Matrix.CreateRotationZ(swordRotationRad)));
                            hb_T.ReflectType = hb_sword.ReflectType;
                        }
                        else if (attackPhase == 4)
                        {
                            // After the ground impact, the boss is unreflectable, turns to the
                            // target, lets X slide off at 5% per frame, and holds Y at 5 to stay
                            // pressed down.
                            hb_sword.ReflectType = ReflectType.Unreflectable;
                            hb_T.ReflectType = ReflectType.Unreflectable;

                            animFrameX = 3; animFrameY = 0;

                            if (PlayerTarget.Center.X > Center.X) spriteEffects = SpriteEffects.None;
                            else spriteEffects = SpriteEffects.FlipHorizontally;

                            velocity.X = MathHelper.Lerp( this.Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                            velocity.Y = 5;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushGroundPauseTime))
                            {
                                // The leap vector is scaled by leap power, and its X component is
                                // flipped when the target is to the right.
                                velocity = MIRIZOUtility.GetRandomVector2(40, 50) * MIRIZODifficultyEngine.GetValue(_postAttackLeapPower);
                                if (PlayerTarget.Center.X > Center.X) velocity.X *= -1;

                                MIRIZOAudioEngine.PlaySound("Ninja Jump", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null);
                                attackPhase++;
                                attackTimer = 0;
                            }

                            // When the stay-near-edges entry is false, this sends the first
                            // phase-4 frame straight to phase 6 in the same frame.
                            if (!MIRIZODifficultyEngine.GetValue(_stayNearArenaEdges)) { attackPhase = 6; attackTimer = 0; }

                            // At the arena bounds or against a wall there is no leap. X stops and
                            // the cooldown starts.
                            if (Center.X < ARENA_MIN_X || Center.X > ARENA_MAX_X || OnWall)
                            {
                                velocity.X = 0;
                                attackPhase = 6;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // This is the airborne fall after a stopped dash or a leap, with X
                            // kept inside the arena. Landing starts the cooldown.
                            extraUpdates = 1;
                            animFrameX = 2; animFrameY = 1;

                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            if (OnGround)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", this.Center, 0.8f);
                                Player.PlayEnvironmentalSound_Land(this.Center);

                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else
                        {
                            // In the final phase, X decays 10% per frame. Y is held at 0, or at 8
                            // in challenge and endless modes. Idle resumes only once the cooldown
                            // has elapsed and the boss is on the ground.
                            hb_sword.ReflectType = ReflectType.Unreflectable;
                            hb_T.ReflectType = ReflectType.Unreflectable;
                            extraUpdates = 0;
                            animFrameX = 3; animFrameY = 0;

                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            velocity.Y = 0;
                            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode) velocity.Y = 8;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_postAttackCooldown) && OnGround)
                            {
                                this.Velocity = Vector2.Zero;
                                MIRIZOAudioEngine.PlaySound("Ninja Put Away Sword", this.Center);
                                animFrameX = 0;
                                damageTaken = 0;
                                BossState = NinjaState.Idle;
                            }
                        }

                        break;


                    case NinjaState.OverheadSlam:

                        // Phase 0 poses facing the target, with the same flinch speed-up as Rush.
                        if (attackPhase == 0)
                        {
                            velocity = Vector2.Zero;

                            animFrameX = 3; animFrameY = 0;
                            if (PlayerTarget.Center.X > Center.X) spriteEffects = SpriteEffects.None;
                            else spriteEffects = SpriteEffects.FlipHorizontally;

                            attackTimer += elapsedTimeMilliseconds;

                            if (FlinchVector != Vector2.Zero) attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_poseDuration) )
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Jump", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null);

                                // The target is chosen to match yellow, the type the sword takes
                                // at the end of the dash.
                                GetNewPlayerTarget_MatchingReflectType(ReflectType.Yellow);

                                // The dash heads for the room's side toward the target, at half
                                // the room's height, or a quarter of the way down in challenge and
                                // endless modes.
                                if (PlayerTarget.Center.X > Center.X) targetPosition.X = this.BossRoom_MaxX; else targetPosition.X = this.BossRoom_MinX;
                                targetPosition.Y = MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f);
                                if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode) targetPosition.Y = MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.25f);


                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // The dash runs with two extra updates. attackTimer grows only while
                            // touching a wall, so a wall stops the dash after 400 ms of contact.
                            extraUpdates = 2;

                            if (OnWall) attackTimer += elapsedTimeMilliseconds;
                            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, targetPosition) * MIRIZODifficultyEngine.GetValue(_slamRushThirdSpeed);

                            rushVector = Velocity;
                            animFrameX = 3; animFrameY = 1;
                            if (velocity.X > 0) spriteEffects = SpriteEffects.None;
                            if (velocity.X < 0) spriteEffects = SpriteEffects.FlipHorizontally;

                            // The dash ends when the boss is within 64 px horizontally of a target
                            // whose center is below the boss's top edge, on passing an arena
                            // bound, or after the wall timeout.
                            if ((Math.Abs(Center.X - PlayerTarget.Center.X) < 64 && PlayerTarget.Center.Y > this.MinY) || (Velocity.X < 0 && Center.X < ARENA_MIN_X) || (Velocity.X > 0 && Center.X > ARENA_MAX_X) || (OnWall && attackTimer > 400 ) )
                            {
                                Velocity = Vector2.Zero;

                                // The charge rises 160 px above where the dash stopped, and the
                                // sword turns yellow with a warning marker.
                                targetPosition = this.Center + new Vector2(0, -160);

                                hb_sword.ReflectType = ReflectType.Yellow;
                                makeParticle_ReflectWarning(this.Center + new Vector2(0, -192), 2, hb_sword.ReflectType);

                                center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);

                                // The level-specific lightning effect fires only when the current
                                // level is Level_3_airship_2.
                                if (GameState_Playing.CurrentLevel != null && GameState_Playing.CurrentLevel is Level_3_airship_2)
                                    ((Level_3_airship_2)GameState_Playing.CurrentLevel).LightningStrike();
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Charge Appear", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Charge Appear STEREO", null);

                                loopingCue_electricity.Volume = 1f;

                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // During the charge, velocity is zeroed and the boss eases 10% per
                            // frame toward the spot above. Shake intensity follows the timer,
                            // clamped to 12 to 32.
                            animFrameX = 4; animFrameY = 0;

                            velocity = Vector2.Zero;
                            center = Vector2.Lerp(center, targetPosition, 0.1f * MIRIZOTimeEngine.TimeSpeed); center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            attackTimer += elapsedTimeMilliseconds;

                            this.ShakeIntensity = MathHelper.Clamp(attackTimer / (float)(MIRIZODifficultyEngine.GetValue(_slamWarningTime) * BULLET_SWIPE_COOLDOWN * 0.75f), 12, 32);
                            // The charge lasts 75% of the warning time before the downward strike.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_slamWarningTime) * 0.75f)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Towards Ground", this.Center);
                                MIRIZOAudioEngine.PlaySound ("Ninja Electric Attack Towards Ground STEREO", null);

                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // The fall descends at the difficulty speed with one extra update and
                            // drifts 5 px per frame toward the target's side. The sword is placed
                            // 64 px below the center, pointing down.
                            animFrameX = 6; animFrameY = 0;

                            extraUpdates = 1;
                            velocity.Y = MIRIZODifficultyEngine.GetValue(_slamFallHalfSpeed);

                            if (PlayerTarget.Center.X < Center.X) velocity.X = -5;
                            if (PlayerTarget.Center.X > Center.X) velocity.X = 5;


                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);

                            hitboxDirection_sword = new Vector2(0, 1);
                            hb_sword.Teleport(this.Center + new Vector2(0, 64));

                            if (OnGround)
                            {

                                Game1.Camera.Shake(64f, 0.975f);
                                MIRIZOAudioEngine.PlaySound("Ninja Electric Attack Bullet SLAM", null, duckSound: true);
                                loopingCue_electricity.Volume = 0;

                                // A fan needs at least two bullets because the spread divides by
                                // count minus one. With five bullets, the angles are -90, -45, 0,
                                // 45 and 90 degrees from straight up, which runs from pointing
                                // left, through up, to pointing right. Each bullet starts 80 px
                                // out from a point 48 px above the boss's bottom edge.
                                if (MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets) >= 2)
                                {
                                    for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets); i++)
                                    {
                                        Vector2 direction = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MathHelper.Lerp(-90, 90, (float) i / (MIRIZODifficultyEngine.GetValue(_slamNumberOfBullets) - 1)))));
                                        EB_Ninja_ElectricBullet newBullet = MIRIZOEntityEngine.MakeGenericEntity<EB_Ninja_ElectricBullet>(new Vector2(Center.X, MaxY - 48) + direction * 80, direction * MIRIZODifficultyEngine.GetValue(_slamBulletSpeed));
                                        // Bullets take the sword's reflect type unless the
                                        // unreflectable-bullets cheat is on.
                                        newBullet.ReflectType = hb_sword.ReflectType;
                                        if (MIRIZOCheatEngine.UnreflectableBullets) newBullet.ReflectType = ReflectType.Unreflectable;
                                    }
                                }
                            

                                velocity = Vector2.Zero;
                                attackPhase++; attackTimer = 0;
                            }

                            // During the fall, the middle and bottom hitboxes take the sword's
                            // type as well, so the whole lower body can be reflected.
                            hb_M.ReflectType = hb_sword.ReflectType;
                            hb_B.ReflectType = hb_sword.ReflectType;

                            animFrameX = 6; animFrameY = 0;
                        }
                        else if (attackPhase == 4)
                        {
                            // On landing, every hitbox becomes unreflectable again. After 60% of
                            // the ground pause, the boss stays put if it is at an arena bound or
                            // the flag is off, and leaps otherwise.
                            animFrameX = 8; animFrameY = 0;

                            hb_sword.ReflectType = ReflectType.Unreflectable;
                            hb_M.ReflectType = ReflectType.Unreflectable;
                            hb_B.ReflectType = ReflectType.Unreflectable;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_slamGroundPauseTime) * 0.6f)
                            {
                                if (Center.X >= ARENA_MAX_X || Center.X <= ARENA_MIN_X || !MIRIZODifficultyEngine.GetValue(_stayNearArenaEdges))
                                {
                                    attackPhase = 6; attackTimer = 0;
                                }
                                else
                                {
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump", this.Center);
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null);
                                    velocity = MIRIZOUtility.GetRandomVector2(40, 50) * MIRIZODifficultyEngine.GetValue(_postAttackLeapPower);
                                    if (PlayerTarget.Center.X > Center.X) velocity.X *= -1;
                                    attackPhase = 5;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // This is the airborne leap, facing against its horizontal motion.
                            // Landing starts the cooldown.
                            extraUpdates = 1;
                            animFrameX = 2; animFrameY = 1;
                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            if (Velocity.X < 0) spriteEffects = SpriteEffects.None; else spriteEffects = SpriteEffects.FlipHorizontally;
                            if (OnGround)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", this.Center, 0.8f, duckSound: true);
                                Player.PlayEnvironmentalSound_Land(this.Center);

                                animFrameX = 3; animFrameY = 0;
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else
                        {
                            // The boss stands still facing the target for the cooldown, then
                            // returns to Idle with damageTaken cleared.
                            if (PlayerTarget.Center.X > Center.X) spriteEffects = SpriteEffects.None;
                            else spriteEffects = SpriteEffects.FlipHorizontally;

                            velocity = Vector2.Zero;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_postAttackCooldown))
                            {

                                MIRIZOAudioEngine.PlaySound("Ninja Put Away Sword", this.Center);
                                animFrameX = 0;
                                damageTaken = 0;
                                BossState = NinjaState.Idle;
                            }
                        }

                        break;


                    case NinjaState.Uppercut:

                        // Phase 0 poses. The dash target is the room's side toward the target, at
                        // the boss's current height, which gives a run along the floor.
                        if (attackPhase == 0)
                        {
                            velocity = Vector2.Zero;
                            animFrameX = 0; animFrameY = 1;
                            if (PlayerTarget.Center.X > Center.X) spriteEffects = SpriteEffects.None;
                            else spriteEffects = SpriteEffects.FlipHorizontally;

                            attackTimer += elapsedTimeMilliseconds;
                            if (FlinchVector != Vector2.Zero) attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_poseDuration) )
                            {
                                if (PlayerTarget.Center.X > Center.X) targetPosition.X = this.BossRoom_MaxX; else targetPosition.X = this.BossRoom_MinX;
                                targetPosition.Y = this.Center.Y;

                                MIRIZOAudioEngine.PlaySound("Ninja Ground Charge", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Ground Charge Attack STEREO", null);
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // In challenge and endless modes, wall contact accumulates
                            // attackTimer, cancels any downward speed and pushes up by 8 each
                            // frame.
                            extraUpdates = 1;
                            Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, targetPosition) * MIRIZODifficultyEngine.GetValue(_uppercutRushHalfSpeed);

                            rushVector = Velocity;

                            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode) { if (OnWall) { attackTimer += elapsedTimeMilliseconds; if (Velocity.Y > 0) velocity.Y = 0; velocity.Y -= 8; } }

                            animFrameX = 3; animFrameY = 1;
                            if (velocity.X > 0) spriteEffects = SpriteEffects.None;
                            if (velocity.X < 0) spriteEffects = SpriteEffects.FlipHorizontally;

                            // Unlike the slam, this stops within 64 px horizontally of the target
                            // at any height. attackTimer only grows on walls in challenge or
                            // endless mode, so only there can the 400 ms wall timeout fire.
                            if ( Math.Abs(Center.X - PlayerTarget.Center.X) < 64 || (Velocity.X < 0 && Center.X < ARENA_MIN_X) || (Velocity.X > 0 && Center.X > ARENA_MAX_X) || (OnWall && attackTimer > 400) )
                            {
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // The boss brakes for 50 ms, decaying X by 15% per frame and holding Y
                            // at 5.
                            animFrameX = 0; animFrameY = 1;
                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);

                            velocity.X = MathHelper.Lerp(this.Velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            velocity.Y = 5;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 50)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Ground Charge Jump", this.Center);
                                MIRIZOAudioEngine.PlaySound("Ninja Ground Charge Attack Jump STEREO", this.Center);
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // The boss rises at the difficulty speed until its center is above the
                            // point 70% of the way down the room.
                            animFrameX = 1; animFrameY = 1;
                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);

                            extraUpdates = 1;

                            velocity.X = MathHelper.Lerp(this.Velocity.X, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            velocity.Y = -MIRIZODifficultyEngine.GetValue(_uppercutRiseHalfSpeed);

                            if (Center.Y < MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.7f)) { attackPhase++; attackTimer = 0; }
                        }
                        else if (attackPhase == 4)
                        {
                            // While still rising faster than 5, the rising frame stays. After that
                            // the falling frame shows, facing the room's center.
                            if (Velocity.Y < -5) { animFrameX = 1; animFrameY = 1; }
                            else { animFrameX = 2; animFrameY = 1; if (Center.X > this.BossRoom_CenterX) spriteEffects = SpriteEffects.FlipHorizontally; else spriteEffects = SpriteEffects.None; }

                            velocity.X = MathHelper.Lerp(this.Velocity.X, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            extraUpdates = 1;

                            if (OnGround)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", this.Center, 0.8f);
                                Player.PlayEnvironmentalSound_Land(this.Center);

                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // After the ground pause, the boss either skips to the cooldown (phase
                            // 7) at the arena bounds or when the flag is off, or leaps and lands
                            // in phase 6.
                            animFrameX = 3; animFrameY = 0;
                            this.velocity.X = 0;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_uppercutGroundPauseTime) )
                            {
                                if (Center.X >= ARENA_MAX_X || Center.X <= ARENA_MIN_X || !MIRIZODifficultyEngine.GetValue(_stayNearArenaEdges))
                                {
                                    attackPhase = 7; attackTimer = 0;
                                }
                                else
                                {
                                    velocity = MIRIZOUtility.GetRandomVector2(40, 50) * MIRIZODifficultyEngine.GetValue(_postAttackLeapPower);
                                    if (PlayerTarget.Center.X > Center.X) velocity.X *= -1;

                                    MIRIZOAudioEngine.PlaySound("Ninja Jump", this.Center);
                                    MIRIZOAudioEngine.PlaySound("Ninja Jump STEREO", null);
                                    attackPhase = 6;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 6)
                        {
                            extraUpdates = 1;
                            animFrameX = 2; animFrameY = 1;
                            center.X = MathHelper.Clamp(center.X, ARENA_MIN_X, ARENA_MAX_X);
                            if (Velocity.X < 0) spriteEffects = SpriteEffects.None; else spriteEffects = SpriteEffects.FlipHorizontally;
                            if (OnGround)
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Charge hits ground", this.Center, 0.8f);
                                Player.PlayEnvironmentalSound_Land(this.Center);

                                animFrameX = 3; animFrameY = 0;
                                attackPhase++; attackTimer = 0;
                            }
                        }
                        else
                        {
                            // The boss holds still for the cooldown, then returns to Idle. It does
                            // not turn to face the target, unlike the slam's cooldown.
                            velocity = Vector2.Zero;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_postAttackCooldown))
                            {
                                MIRIZOAudioEngine.PlaySound("Ninja Put Away Sword", this.Center);
                                animFrameX = 0;
                                damageTaken = 0;
                                BossState = NinjaState.Idle;
                            }
                        }

                        break;
                }
            }



            // The ceiling flag is cleared before base.Update so it reflects only collisions from
            // this frame's physics.
            onCeiling = false;
            base.Update(elapsedTimeMilliseconds);

            // The hitboxes are placed after base.Update so they match the boss's position after
            // this frame's movement.
            hb_T.Teleport(hitboxPosition_T);
            hb_M.Teleport(hitboxPosition_M);
            hb_B.Teleport(hitboxPosition_B);


            // The lightning and sword flicker timers run every frame in every state.
            swordLightningAnimTimer += elapsedTimeMilliseconds;
            if (swordLightningAnimTimer >= 41)
            {
                swordLightningAnimFrameY++;
                if (swordLightningAnimFrameY > 2) swordLightningAnimFrameY = 0;
                swordLightningAnimTimer = 0;
            }

            swordAnimTimer += elapsedTimeMilliseconds;
            if (swordAnimTimer >= 20)
            {
                swordAnimFrameX++;
                if (swordAnimFrameX > 1) swordAnimFrameX = 0;
                swordAnimTimer = 0;
            }
        }

        /// <summary>
        /// This records the ceiling hit for the Rush dash's stop check on the next Update.
        /// </summary>
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            onCeiling = true;
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }


        /// <summary>
        /// Every hitbox is made unreflectable before the accuracy check. Any perfect reflect
        /// disarms the current attack, but only an accurate one knocks the boss back.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType reflectedswordType = hb_sword.ReflectType;

            hb_sword.ReflectType = ReflectType.Unreflectable;
            hb_T.ReflectType = ReflectType.Unreflectable;
            hb_M.ReflectType = ReflectType.Unreflectable;
            hb_B.ReflectType = ReflectType.Unreflectable;

            // Accuracy is judged by comparing the reflect direction with the boss's current
            // velocity.
            if ( !MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity) )
            {
                return;
            }

            wasReflected = true;

            // Damage depends on the attack: OverheadSlam takes 200 and Rush takes 100. No damage
            // is applied in other states, though the knockback still happens.
            if (BossState == NinjaState.OverheadSlam) TakeReflectedDamage(SWIPE_OFFSET);
            if (BossState == NinjaState.Rush) TakeReflectedDamage(PLAYER_SWIPE_COOLDOWN);

            GameState_Playing.GetInstance().AddLagFrames(4);
            // The knockback velocity is a random vector scaled by 25, with X flipped when the
            // reflect points left. Phase and timer are reset so Update starts the knockback
            // sequence at phase 0.
            velocity = MIRIZOUtility.GetRandomVector2(30, 60) * 25;
            if (reflectDirection.X < 0) velocity.X *= -1;

            MIRIZOAudioEngine.PlaySound("Ninja Deflected", this.Center, duckSound: true);
            MIRIZOAudioEngine.PlaySound("Ninja Deflected STEREO", null, duckSound: true);

            attackPhase = 0;
            attackTimer = 0;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Each hit adds to damageTaken, which Idle compares with a tenth of the _health entry to
        /// start an attack early.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Ninja Get Hit", this.Center);

            damageTaken += damageAmount;
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }


        /// <summary>
        /// On death the charge loop is silenced and enemy bullets are dismissed. A giant burst
        /// fires only when the player made the kill, and an outro entity spawns with the same room
        /// bounds.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_electricity.Volume = 0;

            DismissEnemyBullets();
            if (killedByPlayer) fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable );

            MIRIZOEntityEngine.MakeGenericEntity<B_Ninja_PII_Outro>(center).SetBossRoomDimensions( this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            base.die(killedByPlayer);
        }


        /// <summary>
        /// Entity collisions are narrowed to PTF_3_WhaleCore instances that the base class also
        /// accepts.
        /// </summary>
        protected override bool isRelevant(Entity entity) { return (entity is PTF_3_WhaleCore && base.isRelevant(entity)); }
        protected override void onCollision(Entity other, Vector2 adjVector)
        {
            // Touching the core during the slam's fall plays its animation 1.
            if (BossState == NinjaState.OverheadSlam && attackPhase == 3 && other is PTF_3_WhaleCore)
            {
                ((PTF_3_WhaleCore)other).PlayAnimation(1, 2000f);
            }
            base.onCollision(other, adjVector);
        }


        /// <summary>
        /// This runs only in Idle. Player proximity swipes are rate-limited to one every 100 ms and
        /// take priority. Returning after one skips the bullet scan for that frame.
        /// </summary>
        void checkForAttacks_toReflect(float elapsedTimeMilliseconds)
        {
            if (BossState != NinjaState.Idle) return;


            if ( playerSwipeCooldownTimer > 0 )
            {
                playerSwipeCooldownTimer -= elapsedTimeMilliseconds;
            }
            else
            {
                // Player one within 400 px is checked first. In co-op, player two is checked only
                // if player one is out of range.
                if ( (Game1.Player.Center - Center).Length() < BULLET_REFLECT_RADIUS )
                {
                    swingSwordAtThis(Game1.Player.Center);
                    playerSwipeCooldownTimer = PLAYER_SWIPE_COOLDOWN;
                    return;
                }

                if (Game1.IsCoop && (Game1.PlayerTwo.Center - Center).Length() < BULLET_REFLECT_RADIUS)
                {
                    swingSwordAtThis(Game1.PlayerTwo.Center);
                    playerSwipeCooldownTimer = PLAYER_SWIPE_COOLDOWN;
                    return;
                }
            }



            // This timer counts down every Idle frame regardless of bullet activity.
            if (bulletSwipeCooldownTimer > 0) bulletSwipeCooldownTimer -= elapsedTimeMilliseconds;


            // Lasers below strength 3 that have not fired yet are swiped if they point at the boss
            // with a dot product of at least 0.80 (within about 37 degrees). reflectAttack returns
            // early for lasers, so this only swings the sword and spawns a blocker.
            foreach (PlayerBullet playerBullet in MIRIZOEntityEngine.FindAllActive<PlayerBullet>())
            {
                if (playerBullet is PlayerBullet_Laser && (((PlayerBullet_Laser)playerBullet).LaserStrength < 3 && ((PlayerBullet_Laser)playerBullet).StillNeedsToFire) && (Vector2.Dot(MIRIZOUtility.SafeNormalize(((PlayerBullet_Laser)playerBullet).LaserDirection), MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, this.Center)) >= 0.80f)) { reflectAttack(playerBullet); SetPlayerTarget(playerBullet.Owner); continue; }

                // Only pistols, rockets, white bullets, Valentine specials and powerful Plucky
                // specials are considered. Every other bullet type is ignored.
                if (!(playerBullet is PlayerBullet_Pistols) && !(playerBullet is PlayerBullet_Rocket) && !(playerBullet is PlayerBullet_White) && !(playerBullet is SpecialPlayerBullet_Valentine) && !(playerBullet is SpecialPlayerBullet_Plucky && ((SpecialPlayerBullet_Plucky)playerBullet).IsPowerful)) continue;

                float distance = (playerBullet.Center - Center).Length();
                // Bullets beyond 400 px still count if they could cover the gap this frame. With
                // speed 30, two extra updates and time speed 1, the cutoff becomes 460 px. With
                // zero extra updates the margin is zero.
                if (distance > BULLET_REFLECT_RADIUS) { float possibleDistanceSpeed = playerBullet.Velocity.Length() * playerBullet.ExtraUpdates * MIRIZOTimeEngine.TimeSpeed; if (distance > BULLET_REFLECT_RADIUS + possibleDistanceSpeed) continue; }
                // The bullet must head toward the boss with a dot product of at least 0.75 (within
                // about 41 degrees).
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, this.Center), MIRIZOUtility.SafeNormalize(playerBullet.Velocity)) < 0.75f) continue;

                // The bullet's owner becomes the target, so the next attack goes after whoever
                // fired.
                reflectAttack(playerBullet); SetPlayerTarget(playerBullet.Owner); continue;
            }

        }

        /// <summary>
        /// This rerolls a swipe animation from 1 to 3 until it differs from the current one. From
        /// Idle, the first draw always ends the loop.
        /// </summary>
        void swingSwordAtThis(Vector2 swordTarget)
        {
            if (BossState != NinjaState.Idle) return;

            this.animTimer = 0; this.animFrameX = 0;
            var oldIdle = idleAnimation;
            while (idleAnimation == oldIdle) idleAnimation = (IdleAnimation)Game1.RandomNumber.Next(1, 3 + 1);


            MIRIZOAudioEngine.PlaySound("Ninja Deflect Player Bullet", this.Center);
            // A bullet blocker spawns halfway to the swipe radius (200 px) toward the target,
            // drifting outward at speed 2.
            MIRIZOEntityEngine.MakeGenericEntity<E_Ninja_BulletBlocker>(this.Center + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, swordTarget) * BULLET_REFLECT_RADIUS * 0.5f, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, swordTarget) * 2);
        }

        /// <summary>
        /// Lasers get only the swing. Other bullets are answered with reflected shots from a point
        /// 400 px toward the bullet.
        /// </summary>
        void reflectAttack(PlayerBullet playerBullet)
        {            
            swingSwordAtThis(playerBullet.Center);
            bulletSwipeCooldownTimer = BULLET_SWIPE_COOLDOWN;

            if (playerBullet is PlayerBullet_Laser) return;


            Vector2 attackPoint = this.Center + MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, playerBullet.Center) * BULLET_REFLECT_RADIUS;
            // The shot direction is a random vector whose X is flipped when the boss faces left.
            Vector2 attackDirection = MIRIZOUtility.GetRandomVector2(-100, -35); if (!isFacingRight) attackDirection.X *= -1;
            ReflectType attackType = ReflectType.Purple;

            // Rockets and powerful Plucky shots also explode and release four yellow Blast64
            // bullets. Each starts 8 to 31 units along its own random direction from the attack
            // point, with speed 20 to 29.
            if (playerBullet is PlayerBullet_Rocket || (playerBullet is SpecialPlayerBullet_Plucky && ((SpecialPlayerBullet_Plucky)playerBullet).IsPowerful))
            {
                MIRIZOParticleEngine.GetInstance().Make_Explosion(playerBullet.Center, 4, 5, false);
                attackDirection = Vector2.Zero;
                for (int i = 0; i < 4; i++)
                {
                    attackDirection = MIRIZOUtility.GetRandomVector2(-100, -35); if (!isFacingRight) attackDirection.X *= -1;
                    attackType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer); if (MIRIZOUtility.GetRandomBool()) attackType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                    attackType = ReflectType.Yellow;
                    Enemy.FireBullet(attackPoint + attackDirection * Game1.RandomNumber.Next(8, BULLET_SWIPE_COOLDOWN), attackPoint + attackDirection * 512, true, Game1.RandomNumber.Next(20, 30), BulletStyle.Blast64, attackType);
                }
            }

            // When mirrored, X is flipped and the start point is pulled back 128 px along the new
            // direction. The later 128 px push cancels this, so mirrored shots start exactly at
            // the 400-px point.
            bool mirrorDirection = MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_idleChanceOfReflectBackAtPlayer));
            if (mirrorDirection)
            {
                attackDirection.X *= -1;
                attackPoint -= attackDirection * 128;
            }


            // If an unmirrored direction points toward the target with a dot product of at least
            // 0.25, the bullet is teleported away and no shot is fired.
            if ( !mirrorDirection && Vector2.Dot(attackDirection, MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center)) >= 0.25f )
            {
                playerBullet.Teleport(new Vector2(9999));
                return;
            }


            // The answering shot is a single yellow Blast64 at speed 20 to 29, started 128 px
            // along its direction. The player's bullet is then teleported to (9999, 9999).
            Game1.Camera.Shake( 10, 0.8f );

            attackPoint += attackDirection * 128;
            attackType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer); if (MIRIZOUtility.GetRandomBool()) attackType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
            attackType = ReflectType.Yellow;
            Enemy.FireBullet(attackPoint, attackPoint + attackDirection, false, Game1.RandomNumber.Next (20, 30), BulletStyle.Blast64, attackType);


            playerBullet.Teleport(new Vector2(9999));
        }


        /// <summary>
        /// The values 1 to 3 are the swipes swingSwordAtThis chooses among, and Idle is 0.
        /// </summary>
        enum IdleAnimation { Idle, Swipe1, Swipe2, Swipe3 }
        public SpriteEffects SpriteEffects { get { return spriteEffects; } set { spriteEffects = value; } }
        IdleAnimation idleAnimation;

        /// <summary>
        /// Each swipe strip has its own horizontal origin per facing so the body lines up when
        /// flipped. Idle draws with a fixed origin of 32 instead.
        /// </summary>
        int reflectAnimOriginX { get { if (spriteEffects == SpriteEffects.None) { if (idleAnimation == IdleAnimation.Swipe1) return 64; if (idleAnimation == IdleAnimation.Swipe2) return 33; return 25; } if (idleAnimation == IdleAnimation.Swipe1) return 22; if (idleAnimation == IdleAnimation.Swipe2) return 31; return 49; } }

        /// <summary>
        /// Idle draws one 4x-scaled cell from the idle or swipe strips. Other states draw the
        /// sword, then the lightning, the body cell and the tinted overlays, in that order.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            if (BossState == NinjaState.Idle)
            {
                if (idleAnimation == IdleAnimation.Swipe1)
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 86, 0, 86, 72), Color.White, 0, new Vector2(reflectAnimOriginX, 47), 4, spriteEffects, 0);
                else if (idleAnimation == IdleAnimation.Swipe2)
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 64, 72, 64, 72), Color.White, 0, new Vector2(reflectAnimOriginX, 47), 4, spriteEffects, 0);
                else if (idleAnimation == IdleAnimation.Swipe3)
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(344 + animFrameX * 74, 0, 74, 72), Color.White, 0, new Vector2(reflectAnimOriginX, 47), 4, spriteEffects, 0);
                else
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(256 + animFrameX * 64, 72, 64, 72), Color.White, 0, new Vector2(32, 47), 4, spriteEffects, 0);
            }
            else
            {
                // The sword row depends on its reflect type. It is drawn at the hitbox position,
                // so when parked it lands off-screen.
                if (hb_sword.ReflectType == ReflectType.Unreflectable)
                    spriteBatch.Draw(spriteSheet, hb_sword.Center + ShakeVector + FlinchVector, new Rectangle(768, swordAnimFrameX * 58, 58, 58), Color.White, swordRotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(spriteSheet, hb_sword.Center + ShakeVector + FlinchVector, new Rectangle(768, 116 + hb_sword.ReflectTextureOffset * 116 + swordAnimFrameX * 58, 58, 58), Color.White, swordRotationRad, new Vector2(29, 29), 4, SpriteEffects.None, 0);




                // Frame (4, 0) is the slam's charge pose. The lightning is drawn 160 px above the
                // center, with a tinted copy when the sword is yellow.
                if (animFrameX == 4 && animFrameY == 0)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + FlinchVector + ShakeVector + new Vector2(0, -40) * 4, new Rectangle(826, swordLightningAnimFrameY * 60, 28, 60), Color.White, 0, new Vector2(14, 30), 4, spriteEffects, 0);
                    if (hb_sword.ReflectType == ReflectType.Yellow) 
                        spriteBatch.Draw(spriteSheet, this.Center + FlinchVector + ShakeVector + new Vector2(0, -40) * 4, new Rectangle(826, 180 + swordLightningAnimFrameY * 60, 28, 60), hb_sword.ReflectColour, 0, new Vector2(14, 30), 4, spriteEffects, 0);
                }

                // The body cell is rotated by the dash angle about an origin near the character's
                // chest.
                spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 68, 144 + animFrameY * 90, 68, 90), Color.White, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);

                // Overlays for specific attack frames are tinted by the sword's reflect colour to
                // show when the sword can be reflected.
                if (animFrameX == 1 && animFrameY == 0)
                {
                    if (hb_sword.ReflectType == ReflectType.Yellow)
                        spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(900, 0, 68, 90), hb_sword.ReflectColour, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);
                    else
                        spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(136, 144, 68, 90), hb_sword.ReflectColour, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);
                }
                if (animFrameX == 4 && animFrameY == 0)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(340, 144, 68, 90), hb_sword.ReflectColour, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);
                }
                if (animFrameX == 6 && animFrameY == 0)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(476, 144, 68, 90), hb_sword.ReflectColour, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);
                }
                if (animFrameX == 3 && animFrameY == 1)
                {
                    spriteBatch.Draw(spriteSheet, this.Center + ShakeVector + FlinchVector, new Rectangle(272 + hb_sword.ReflectTextureOffset * 68, 234, 68, 90), hb_sword.ReflectColour, rotationRad, new Vector2(34, 60), 4, spriteEffects, 0);
                }
            }

            // base.Draw runs after the boss's own sprites so its drawing is layered on top.
            base.Draw(spriteBatch);
        }


        /// <summary>
        /// Rush, OverheadSlam and Uppercut are the values 1 to 3 that GetRandomBossState draws.
        /// Idle (0) doubles as StaleBossState's "nothing excluded" value.
        /// </summary>
        enum NinjaState { Idle, Rush, OverheadSlam, Uppercut }
    }
}
