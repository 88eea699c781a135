/*
 * Runs one boss enemy as a state machine that Update advances each frame: Idle drifts between
 * random spots and fires volleys of homing bullets, Laser charges, tracks the player and fires one
 * reused laser entity, and ShieldBreak plays the shield break, opens a window where she can be
 * hurt, then restores the shield. Outside code enters ShieldBreak through WasHitByShieldBreaker,
 * and Idle follows once it finishes. BossState, attackPhase and attackTimer are shared by every
 * state: each state counts its own sub-steps in attackPhase and times them in attackTimer.
 * Initialize must create the shield hitbox, laser and audio cues before Update, Draw or
 * SetBossRoomDimensions touch them, and die hands the visuals over to an outro entity.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II {
    /// <summary>
    /// Boss whose shield hitbox follows her every frame and is parked at (-9999, -9999) when it
    /// should not exist. She stays invincible except while a shield-breaker hit lands and during
    /// ShieldBreak phase 3.
    /// </summary>
    public class B_Valentine_PIV : B_ValentineBase{
        /// <summary>
        /// Idle cycles into Laser, Laser returns to Idle, and ShieldBreak is only entered from
        /// WasHitByShieldBreaker and ends in Idle.
        /// </summary>
        private enum ValentineState { Idle, Laser, ShieldBreak }
        private ValentineState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase; each phase resets it to 0 when it advances.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Sub-step counter inside the current state; each state's branch chain is keyed on its
        /// value.
        /// </summary>
        private int attackPhase;

        private MIRIZOAudioEngine.LoopingCue loopingCue_shield;
        private MIRIZOAudioEngine.LoopingCue loopingCue_controlField;

        private EnemyHitbox hb_shield;
        /// <summary>
        /// Damage collected since the shield broke, used to end the vulnerable window early once it
        /// reaches MaxDamageSufferedPerRound.
        /// </summary>
        private int damageTaken;
        private float shiledAnimTimer;
        /// <summary>
        /// Alpha from 0 to 255 of the white overlay drawn over the shield, raised during the break
        /// build-up.
        /// </summary>
        private float shieldOverlayAlpha;
        /// <summary>
        /// Shield animation row, cycling 0, 1, 2 and used by Draw for both the shield and its
        /// overlay.
        /// </summary>
        private int shieldAnimFrameY;

        public B_Valentine_PIV(){
            this.maxHealth = 600;
            this.damage = 10;
            this.blocksBigShots = true;
            pointWorth = 2500;
        }

        /// <summary>
        /// Setting a different state resets the phase and timer so the new state starts at phase 0.
        /// Setting the same state leaves them alone, which is why WasHitByShieldBreaker resets them
        /// itself.
        /// </summary>
        private ValentineState BossState {
            get { return bossState; }
            set {
                if (bossState != value) {
                    attackTimer = 0f;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }

        /// <summary>
        /// Idle timings in milliseconds and volley counts, one entry per difficulty level as picked
        /// by MIRIZODifficultyEngine.GetValue: warmup before the first shot, number of volleys,
        /// pause between volleys, and pause after the last volley before the laser.
        /// </summary>
        private int[] _idleWarmup = new int[] { 1600, 1200, 800, 400 };
        private int[] _idleVolleyCount = new int[] { 2, 2, 3, 3 };
        private int[] _idleVolleyCooldown = new int[] { 1800, 1500, 1100, 500 };
        private int[] _idleCooldown = new int[] { 1250, 1000, 750, 500 };

        // laser attack constants, values per difficulty
        private int[] _laserPreAttackWarmup = new int[] { 1000, 750, 400, 250 };
        /// <summary>
        /// The laser's charge is split into a tracking part, where the arm still follows the
        /// player, and a static part, where the aim is locked. Fire receives their sum as its
        /// warmup.
        /// </summary>
        private int[] _laserWarmupTracking = new int[] { 1700, 1600, 1400, 1250 };
        private int[] _laserWarmupStatic = new int[] { 500, 400, 300, 200 };
        private int[] _laserFireDuration = new int[] { 400, 500, 600, 600 };
        private int[] _laserCooldown = new int[] { 250, 250, 200, 100 };

        /// <summary>
        /// Bullets left in the current volley. ShieldBreak phase 4 reuses shotTimer as its smoke
        /// timer.
        /// </summary>
        private int shotCounter;
        private float shotTimer;
        /// <summary>
        /// A single laser entity created in Initialize and fired again on every Laser attack. Its
        /// origin and direction are copied from the arm at the end of each Laser frame.
        /// </summary>
        private EnemyBullet_Laser laser;

        /// <summary>
        /// The last two states handed out by GetRandomBossState, newest first, stored as ints.
        /// </summary>
        private int[] pastBossStates = new int[2];
        /// <summary>
        /// Gives the state stored in both history slots when they match, and 0 otherwise.
        /// </summary>
        private int StaleBossState {
            get {
                if (pastBossStates[0] == pastBossStates[1]) {
                    return pastBossStates[0];
                }
                return 0;
            }
        }
        private ValentineState LastBossState {
            get { return (ValentineState)pastBossStates[0]; }
        }
        /// <summary>
        /// Picks a state in the inclusive range minState to maxState, since Random.Next excludes
        /// its upper bound and so gets maxState + 1. Then it pushes the pick into the two-slot
        /// history.
        /// </summary>
        private ValentineState GetRandomBossState(int minState, int maxState, bool allowRepeats) {
            var set = LastBossState;
            if (allowRepeats) {
                // With repeats allowed, the draw is retried while it equals StaleBossState.
                set = (ValentineState)(Game1.RandomNumber.Next(minState, maxState + 1));
                while ((int)set == StaleBossState)
                    set = (ValentineState)(Game1.RandomNumber.Next(minState, maxState + 1));
            }
            // if repeats must be avoided, the chance of it rising to a value about the bosses normal maxState value is low, unless theres a low boundary like 2-3
            else{
                // Redraws up to 32 times while the pick still equals the last state. After 32
                // failed draws the repeat is kept.
                for (int x = 32; set == LastBossState && x > 0; x--)
                    set = (ValentineState)(Game1.RandomNumber.Next(minState, maxState + 1));
            }
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)set;
            return set;
        }
        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Chooses targetPosition, the spot the boss glides toward. The first branch runs when no
        /// thrown garbage is active and the second steers away from the average garbage position.
        /// Every loop is capped by the shared maxTries budget of 32.
        /// </summary>
        private void getNewTargetPosition() {
            var avoidVector = Vector2.Zero;
            int garbageCount = 0;
            // Sums the centres of all active garbage so the average can be taken below.
            foreach (B_6_ThrownGarbage bt in MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>()) {
                avoidVector += bt.Center;
                garbageCount++;
            }

            // if there's no garbage the vector can be a bit random
            int maxTries = 32;
            if (garbageCount <= 0) {
                // Starts from the current target so the loop runs at least once and repeats until
                // the new point is 512 pixels or more from the old one.
                avoidVector = targetPosition;
                while (((avoidVector - targetPosition).Length() < 512) && maxTries > 0) {
                    // X is drawn from 20% to 80% of the room width and Y from 27.5% to 45% of the
                    // room height. In a room spanning X 0 to 2000, X falls in 400 to 1599 because
                    // Random.Next excludes its upper bound.
                    targetPosition.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f));
                    targetPosition.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.275f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.45f));
                    maxTries--;
                }
            }
            // else try to find a position at least 400 pixels away from the garbage's average position
            else{
                // avoidVector is now the average garbage position.
                avoidVector /= garbageCount;
                // angle doubles as the loop flag: the loop keeps going while it is positive, so a
                // candidate is accepted by driving it to 0 or below, and -1 ends the search
                // outright.
                float angle = 1f;
                while (angle > 0 && maxTries > 0) {
                    // When the boss is already within 400 pixels of the garbage, any point more
                    // than 400 pixels from it is taken without the direction test.
                    if ((Center - avoidVector).Length() <= 400) {
                        targetPosition = avoidVector;
                        while ((targetPosition - avoidVector).Length() <= 400 && maxTries > 0) {
                            // Candidates lie 512 to 1023 pixels from the garbage in a random
                            // direction and are then clamped into 15% to 85% of the room width and
                            // 30% to 65% of its height. The clamp can pull a point back inside 400
                            // pixels, which is why the distance is checked after clamping.
                            targetPosition = avoidVector + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(512, 1024);
                            targetPosition.X = MathHelper.Clamp(targetPosition.X, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.15f), MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f));
                            targetPosition.Y = MathHelper.Clamp(targetPosition.Y, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.30f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));
                            maxTries--;
                        }
                        angle = -1f;
                    }
                    else {
                        targetPosition = avoidVector + MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(512, 1024);
                        targetPosition.X = MathHelper.Clamp(targetPosition.X, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.15f), MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f));
                        targetPosition.Y = MathHelper.Clamp(targetPosition.Y, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.30f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));

                        // A positive dot product means the candidate is on the same side of the
                        // boss as the garbage, so the path may cross it.
                        angle = Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition), MIRIZOUtility.NormalizedVectorFacingTarget(Center, avoidVector));
                        // aside from the angle check, don't go to this spot if it's within 400 pixels of the avoid vector
                        if (angle > 0)
                        {
                            // Even on the garbage's side, the candidate passes if the direction
                            // from the boss to it and the direction from the garbage to it point
                            // apart, which leaves 0 or less. A candidate within 400 pixels of the
                            // garbage is forced to 1 and rejected.
                            angle = Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition), MIRIZOUtility.NormalizedVectorFacingTarget(avoidVector, targetPosition));
                            if ((targetPosition - avoidVector).Length() < 400)
                            {
                                angle = 1;
                            }
                        }
                    }
                    // Both the outer and inner loops draw on this budget. When the inner loop uses
                    // it up, this decrement takes it to -1 and the check below gives up by keeping
                    // the boss where she is.
                    maxTries--;
                    if (maxTries <= 0) {
                        targetPosition = Center;
                    }
                }
            }
        }

        /// <summary>
        /// Besides storing the room bounds, this moves the shield onto the boss and picks her first
        /// target. It relies on hb_shield having been created in Initialize, because calling
        /// Teleport on a null reference would throw.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            hb_shield.Teleport(Center);
            getNewTargetPosition();
        }

        #region // shield stuff
        public float ShieldRadius {
            get {
                // Falls back to a 256 radius before Initialize has made the hitbox.
                if (hb_shield == null) { return 256f; }
                return hb_shield.Radius;
            }
        }
        /// <summary>
        /// Damage cap for one vulnerable window: a third of MaxHealth plus 16, so 216 when
        /// MaxHealth is 600.
        /// </summary>
        private float MaxDamageSufferedPerRound {
            get { return MaxHealth / 3f + 16f; }
        }
        #endregion

        /// <summary>
        /// Creates the entities and cues the other methods use without null checks, then resets
        /// fight state. The control-field loop starts silent, and Update fades it in and out.
        /// </summary>
        public override void Initialize() {
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1", 1.0f, 0f);
            loopingCue_controlField = MIRIZOAudioEngine.CreateLoopingCue("Valentine ControlFieldLoop-1", 0f, 0f);

            this.maxHealth = 600;
            this.damage = 10;

            // The 224 by 224 shield hitbox starts parked at (-9999, -9999) until Update or
            // SetBossRoomDimensions moves it onto the boss.
            hb_shield = MIRIZOEntityEngine.Make_EnemyHitbox(224, 224, this, true);
            hb_shield.Teleport(new Vector2(-9999f));

            laser = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999f), Vector2.Zero);
            laser.SetAudio("Valentine Lazer Charge Loop-1", "Valentine Lazer Loop-1");

            shieldOverlayAlpha = 0f;
            damageTaken = 0;

            // The phase and timer are reset explicitly as well, because the BossState setter skips
            // its reset when the state is already Idle.
            BossState = ValentineState.Idle;
            attackPhase = 0;
            attackTimer = 0f;

            shotCounter = 0;
            shotTimer = 0f;
            base.Initialize();
        }
        /// <summary>
        /// Each frame it updates the audio cues and snaps the shield to the boss, then runs the
        /// branch for the current state and phase, calls the base update, and finally steps the
        /// shield animation.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds) {
            loopingCue_shield.Update(hb_shield.Center, this.Velocity.Length());
            // The control-field loop eases 20% of the way per frame toward full volume while the
            // hand glow scale is above 3, and toward silence otherwise.
            if (hand_glowScale > 3f) {
                loopingCue_controlField.Volume = MathHelper.Lerp(loopingCue_controlField.Volume, 1f, 0.2f);
            }
            else {
                loopingCue_controlField.Volume = MathHelper.Lerp(loopingCue_controlField.Volume, 0f, 0.2f);
            }
            loopingCue_controlField.Update(Center, this.Velocity.Length(), loopingCue_controlField.Volume);
            
            // This runs before the state switch, so ShieldBreak phases 3 and 4 can move the shield
            // back off-screen on the same frame, and it reappears on the boss as soon as those
            // phases end.
            hb_shield.Teleport(Center); // map chair doesn't automatically teleport its attachment
            float maxSpeed = 15f;
            switch (BossState){
                case ValentineState.Idle:
                    damageTaken = 0; // this helps when she's in shieldbreak mode and goes back to idle, to avoid extra text

                    armDrawType = ArmDrawType.Back;
                    hand_showGlow = true;
                    animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                    animate_lookAtPlayer();
                    animate_pointArmAtPlayer(0.25f);

                    // Each frame moves 7.5% of the remaining distance toward the target, capped at
                    // 15 pixels. At 400 pixels away that is 30, which is cut to 15, and at 100
                    // pixels away it is 7.5.
                    Vector2 dirVec = Vector2.Lerp(Center, targetPosition, 0.075f) - Center;
                    if (dirVec.Length() > maxSpeed)
                        dirVec = MIRIZOUtility.SafeNormalize(dirVec) * maxSpeed;
                    Velocity = dirVec;
                    // Arrival means being closer than 15 × 0.2 × TimeSpeed, so 3 pixels at normal
                    // speed. Reaching it plays a cue and picks the next spot.
                    if ((Center - targetPosition).Length() < maxSpeed * 0.2f * MIRIZOTimeEngine.TimeSpeed) {
                        MIRIZOAudioEngine.PlaySound("Valentine Start Moving", Center);
                        getNewTargetPosition();
                    }

                    // Phase 0 sets up the first volley, phases 1 to the difficulty's volley count
                    // fire one volley each, and the phase after that waits for the idle cooldown.
                    // With a volley count of 2, phases 1 and 2 shoot and phase 3 waits before the
                    // laser.
                    if (attackPhase == 0) {
                        GetNewPlayerTarget();
                        invincible = true;
                        shotTimer = MIRIZODifficultyEngine.GetValue(_idleWarmup);
                        // The volley size comes from B_Coop_PII's per-difficulty limits, and
                        // Random.Next excludes the upper limit.
                        shotCounter = Game1.RandomNumber.Next(
                            MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMin),
                            MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMax)
                        );
                        attackPhase++;
                        attackTimer = 0f;
                    }
                    else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_idleVolleyCount)) {
                        shotTimer -= elapsedTimeMilliseconds;
                        if (shotTimer <= 0f) {
                            // Bullets match the player's reflect type by default. Some switch to
                            // the opposite type by the difficulty's unreflectable chance, and the
                            // cheat makes them all unreflectable.
                            ReflectType rt = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                rt = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            if (MIRIZOCheatEngine.UnreflectableBullets)
                                rt = ReflectType.Unreflectable;

                            // Each bullet leaves 70 to 99 degrees to one side of the line from the
                            // hand to the player, on a random side, and starts 64 pixels out along
                            // that direction. It then homes on the player from there.
                            int offsetAngle = Game1.RandomNumber.Next(70, 100);
                            if (MIRIZOUtility.GetRandomBool())
                                offsetAngle *= -1;
                            Vector2 aimVec = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(armHandPosition, PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians((float)offsetAngle)));
                            Vector2 startPos = armHandPosition + aimVec * 64f;
                            var bll = MIRIZOEntityEngine.MakeGenericEntity<EB_Valentine_HomingBullet>(startPos, Vector2.Zero);
                            bll.SetParameters(PlayerTarget, rt, aimVec);
                            MIRIZOAudioEngine.PlaySound("Invader Shoot", Center);
                            Game1.Camera.Shake(10, 0.975f);
                            Rectangle flashTexture = new Rectangle(0, 404, 40, 16);
                            float particleScale = 4f;
                            // The muzzle-flash sprite is taken from the row for the bullet's
                            // reflect type: the 16-pixel rows start at Y 404, so type value 2 uses
                            // Y 436.
                            flashTexture.Y += flashTexture.Height * (int)rt;
                            MIRIZOParticleEngine.GetInstance().MakeParticle(
                                armHandPosition + armForwardVector * 48f,
                                MIRIZOUtility.SafeNormalize(armForwardVector) * -4f,
                                0f,
                                flashTexture,
                                null,
                                Color.White,
                                255,
                                0f,
                                MIRIZOUtility.Vector2ToRadians(armForwardVector),
                                0f,
                                particleScale,
                                1f,
                                24,
                                4,
                                true,
                                0,
                                -1,
                                false,
                                false
                            );

                            shotTimer = Game1.RandomNumber.Next(
                                MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsShotCooldownMin),
                                MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsShotCooldownMax)
                            );
                            shotCounter--;
                        }
                        // Once a volley is spent, the longer volley cooldown replaces the shot
                        // timer, a fresh count and player target are drawn, and the phase moves to
                        // the next volley or to the cooldown.
                        if (shotCounter <= 0) {
                            shotTimer = MIRIZODifficultyEngine.GetValue(_idleVolleyCooldown);
                            shotCounter = Game1.RandomNumber.Next(
                                MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMin),
                                MIRIZODifficultyEngine.GetValue(B_Coop_PII._bulletsPerVolleyMax)
                            );
                            GetNewPlayerTarget();
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else {
                        attackTimer += elapsedTimeMilliseconds;
                        // Leaving Idle through the setter resets the phase and timer for the Laser
                        // sequence.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown)) {
                            BossState = ValentineState.Laser;
                        }
                    }
                    break;

                case ValentineState.Laser:
                    MIRIZOStyleEngine.Persist();

                    // Laser runs as phases: 0 picks a target player and spot; 1 glides there; 2
                    // winds up; 3 holds the pose and fires; 4 is the charge; 5 is the firing time;
                    // 6 is the laser cooldown; and the last phase waits 750 ms before going back
                    // to Idle.
                    if (attackPhase == 0) {
                        armDrawType = ArmDrawType.NoDraw;
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        animate_pointArmAtPlayer(0.25f);

                        GetNewPlayerTarget();
                        getNewTargetPosition();

                        attackPhase++;
                        attackTimer = 0f;
                    }
                    else if (attackPhase == 1) {
                        armDrawType = ArmDrawType.NoDraw;
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        animate_pointArmAtPlayer(0.25f);

                        attackTimer += elapsedTimeMilliseconds;
                        Vector2 dVec = Vector2.Lerp(Center, targetPosition, 0.075f) - Center;
                        if (dVec.Length() > maxSpeed)
                            dVec = MIRIZOUtility.SafeNormalize(dVec) * maxSpeed;
                        Velocity = dVec;
                        // Moving on needs both arrival within 15 × 2 × TimeSpeed (30 pixels at
                        // normal speed) and the difficulty's pre-attack warmup having passed.
                        if ((Center - targetPosition).Length() < maxSpeed * 2 * MIRIZOTimeEngine.TimeSpeed && attackTimer > MIRIZODifficultyEngine.GetValue(_laserPreAttackWarmup)) {
                            makeAnnouncerSpeak();
                            // Zeroing animTimer starts the wind-up animation at a frame boundary.
                            // The phase then waits for animFrameX to reach 3.
                            animTimer = 0;
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    // lean arm back to get in position
                    else if (attackPhase == 2) {
                        armDrawType = ArmDrawType.NoDraw;
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 12);
                        animate_lookAtPlayer();
                        animate_pointArmAtPlayer(0.25f);

                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                        if (animFrameX >= 3) {
                            MIRIZOAudioEngine.PlaySound("Valentine Lazer Yell", Center);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    // animate back and wind up
                    else if (attackPhase == 3) {
                        armDrawType = ArmDrawType.NoDraw;
                        // The wind-up pose is held for 250 ms while the boss slows to a stop.
                        animFrameX = 3;
                        animFrameY = 3;
                        animTimer = 0f;

                        animate_lookAtPlayer();
                        animate_pointArmAtPlayer(0.25f);

                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250f) {
                            Velocity = Vector2.Zero;
                            attackPhase++;
                            attackTimer = 0f;

                            // The laser receives the same warmup, firing and cooldown values that
                            // phases 4, 5 and 6 count down here, so the boss's poses follow the
                            // laser's stages.
                            laser.Fire(
                                armHandPosition,
                                armForwardVector,
                                DetermineReflectType(BulletReflectProperties.MatchingPlayer),
                                MIRIZODifficultyEngine.GetValue(_laserWarmupTracking) + MIRIZODifficultyEngine.GetValue(_laserWarmupStatic),
                                MIRIZODifficultyEngine.GetValue(_laserFireDuration),
                                MIRIZODifficultyEngine.GetValue(_laserCooldown),
                                10,
                                -1
                            );
                        }
                    }
                    // fire away
                    else if (attackPhase == 4) {
                        armDrawType = ArmDrawType.Front;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        var warnSnd = false;
                        // During the tracking part of the charge the arm still follows the player.
                        // Since the laser's origin and direction are copied from the arm at the
                        // end of each frame, the beam stops moving once tracking ends.
                        if (attackTimer <= MIRIZODifficultyEngine.GetValue(_laserWarmupTracking)) {
                            warnSnd = true;
                            animate_lookAtPlayer();
                            animate_pointArmAtPlayer(0.25f);
                        }
                        attackTimer += elapsedTimeMilliseconds;
                        // The lock cue plays once, on the frame when the timer first passes the
                        // tracking time.
                        if (warnSnd && attackTimer > MIRIZODifficultyEngine.GetValue(_laserWarmupTracking))
                            MIRIZOAudioEngine.PlaySound("Valentine Lazer Locked", Center);
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserWarmupTracking) + MIRIZODifficultyEngine.GetValue(_laserWarmupStatic)) {
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 5) {
                        armDrawType = ArmDrawType.Front;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        // The camera shakes only while the laser entity reports that it is firing.
                        if (laser.State == EnemyBullet_Laser.LaserState.Firing) {
                            Game1.Camera.Shake(40f, 0.95f);
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserFireDuration)) {
                            MIRIZOAudioEngine.PlaySound("Valentine Lazer cool down-1", Center);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 6) {
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserCooldown)) {
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else{
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 750f) {
                            BossState = ValentineState.Idle;
                        }
                    }
                    // Copied every Laser frame, so the beam stays attached to the hand while the
                    // boss moves or aims.
                    laser.LaserOrigin = armHandPosition;
                    laser.LaserDirection = armForwardVector;
                    break;

                case ValentineState.ShieldBreak:
                    // The shield is parked at a negative X while hidden, so the style meter is
                    // kept going only while the shield is on screen.
                    if (hb_shield != null) {
                        if (hb_shield.Center.X > 0) {
                            MIRIZOStyleEngine.Persist();
                        }
                    }

                    armDrawType = ArmDrawType.NoDraw;
                    // Any charging or firing laser is cut off at once when the shield breaks.
                    if (laser.State != EnemyBullet_Laser.LaserState.Idle)
                        laser.ForceStopImmediate();
                    // ShieldBreak phases are: 0 a 750 ms stagger; 1 the overlay fading in; 2 a 200
                    // ms hold before the break; 3 the vulnerable window; 4 a 750 ms shield
                    // re-summon; 5 a single-frame burst; and the last a 425 ms pose before Idle.
                    if (attackPhase == 0) {
                        animFrameY = 1;
                        shieldOverlayAlpha = 0f;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 750f) {
                            MIRIZOAudioEngine.PlaySound("Valentine Shield Break Groan", Center);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 1) {
                        // Rises by 10 per frame at normal time speed, so it takes 26 frames to
                        // reach 255. The shake grows with it up to 32.
                        shieldOverlayAlpha += 10f * MIRIZOTimeEngine.TimeSpeed;
                        if (shieldOverlayAlpha >= 255f) {
                            shieldOverlayAlpha = 255f;

                            attackPhase++;
                            attackTimer = 0f;
                        }
                        ShakeIntensity = shieldOverlayAlpha / 255f * 32f;
                    }
                    else if (attackPhase == 2) {
                        shieldOverlayAlpha = 255f;
                        ShakeIntensity = 32f;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 200f) {
                            MIRIZOAudioEngine.PlaySound("Valentine Shield Break", Center, 1f, -99f, true);
                            Game1.Camera.Shake(80f, 0.925f);
                            ShakeIntensity = 12f;
                            B_Coop_PII.makeShieldExplodeParticles(Center);
                            shieldOverlayAlpha = 0f;
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 3) {
                        // The shield is moved away after the top-of-frame snap, so no shield
                        // hitbox exists while the boss can be damaged.
                        hb_shield.Teleport(new Vector2(-9999f));
                        invincible = false;

                        attackTimer += elapsedTimeMilliseconds;
                        // The window closes when the difficulty's time limit passes or once the
                        // damage taken reaches MaxDamageSufferedPerRound, 216 when MaxHealth is
                        // 600.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_Coop_PII._shieldBreakDamageWindow) || (damageTaken >= MaxDamageSufferedPerRound)) {
                            MIRIZOAudioEngine.PlaySound("Valentine Shield Summon", Center);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 4) {
                        invincible = true;
                        hb_shield.Teleport(new Vector2(-9999f));
                        animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 16);
                        shotTimer += elapsedTimeMilliseconds;
                        // Blue smoke appears about every 62 ms at a random point 160 pixels from
                        // the centre.
                        if (shotTimer >= 62f) {
                            var rv = MIRIZOUtility.GetRandomVector2();
                            B_Coop_PII.MakeBlueSmoke(Center + rv * 160f, rv, -6f);
                            shotTimer = 0f;
                        }
                        Game1.Camera.Shake(20f, 0.975f);
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 750f) {

                            attackPhase++;
                            attackTimer = 0f;
                        }
                    }
                    else if (attackPhase == 5) {
                        GameState_Playing.GetInstance().FlashScreen();
                        GameState_Playing.Camera.Shake(80f, 0.975f);

                        // Fires one burst of 11 smoke puffs, each placed 48 pixels out along its
                        // own direction from a rotated up vector and moving at 12 to 19.
                        int bCount = 11;
                        Vector2 bVec = Vector2.Zero;
                        for (int x = 0; x < bCount; x++) {
                            bVec = Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(360f / bCount * x));
                            B_Coop_PII.MakeBlueSmoke(Center + bVec * 48f, bVec, Game1.RandomNumber.Next(12, 20));
                        }

                        animFrameX = 5;
                        animFrameY = 2;
                        ShakeIntensity = 20f;
                        MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1f, -99f, true);
                        MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99f, true);

                        attackPhase++;
                        attackTimer = 0f;
                    }
                    else{
                        animFrameX = 5;
                        animFrameY = 2;

                        attackTimer += elapsedTimeMilliseconds;
                        // 17 × 25 = 425 ms of held pose before returning to Idle.
                        if (attackTimer >= 17 * 25f) {
                            BossState = ValentineState.Idle;
                        }
                    }
                    break;
            }

            // parent call must be at end for animations
            base.Update(elapsedTimeMilliseconds);

            // animate shield
            shiledAnimTimer += elapsedTimeMilliseconds;
            // Shield frames advance every 41 ms and loop through rows 0, 1 and 2.
            if (shiledAnimTimer >= 41f) {
                shieldAnimFrameY++;
                if (shieldAnimFrameY > 2)
                    shieldAnimFrameY = 0;
                shiledAnimTimer = 0f;
            }
        }

        #region // shield breaker flow
        public bool ShieldBroken {
            get {
                if (BossState == ValentineState.ShieldBreak) return true;
                return false;
            }
        }
        /// <summary>
        /// Called from outside when a shield-breaker hits her. Extra hits after phase 0 of a break
        /// are ignored apart from the camera shake, while hits during phase 0 restart the stagger.
        /// </summary>
        public void WasHitByShieldBreaker() {
            Game1.Camera.Shake(32, 0.95f);
            if (BossState == ValentineState.ShieldBreak && attackPhase > 0)
                return;
            // Only a fresh break clears the damage count and overlay, so repeat hits during the
            // stagger keep them.
            if (BossState != ValentineState.ShieldBreak) {
                damageTaken = 0;
                shieldOverlayAlpha = 0f;
            }
            GameState_Playing.GetInstance().AddLagFrames(1);
            // Invincibility is lifted just for this call so the 5 damage registers, then restored
            // at once.
            invincible = false;
            TakeDamage(
                5,
                9999,
                Vector2.Zero
            );
            invincible = true;
            // Repeat hits flip the stagger frame between 0 and 1 so each one shows. A first hit
            // picks frame 0 or 1 at random.
            if (animFrameY == 1) {
                if (animFrameX == 0)
                    animFrameX = 1;
                else
                    animFrameX = 0;
            }
            else {
                animFrameY = 1;
                animFrameX = Game1.RandomNumber.Next(0, 2);
            }
            Velocity = Vector2.Zero;
            // The phase and timer are reset by hand after the setter, because the setter does
            // nothing when the state is already ShieldBreak.
            BossState = ValentineState.ShieldBreak;
            attackPhase = 0;
            attackTimer = 0f;
        }
        #endregion
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode) {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
            // Every hit counts toward damageTaken, which Idle clears each frame and phase 3
            // compares with the cap.
            damageTaken += damageAmount;
        }
        /// <summary>
        /// Clears enemy bullets, fires an unreflectable burst only when the player made the kill,
        /// mutes both loops, and spawns the outro entity with the same room and animation state. It
        /// then removes the laser and lets the base class finish the death.
        /// </summary>
        protected override void die(bool killedByPlayer = true) {
            MIRIZOAudioEngine.PlaySound("Valentine FINAL HP0 PINKSCREEN", null, 1f, -99f, true);

            Boss.DismissEnemyBullets();

            // Unreflectable type great burst
            if (killedByPlayer) {
                fireDeathBullets(
                    DeathBulletStyle.GiantBurst,
                    ReflectType.Unreflectable
                );
            }

            loopingCue_controlField.Volume = 0f;
            loopingCue_shield.Volume = 0f;

            B_Valentine_PIV_Outro bli = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Outro>(Center, Vector2.Zero);
            bli.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            bli.MatchAnimations(this);

            laser.KillMe();

            base.die(killedByPlayer);
        }
        public override void Draw(SpriteBatch spriteBatch) {
            // Draw order sets the layers: shield, shield overlay, scarf, hand orb, back arm, body,
            // hit highlight, head, front arm. The shield sprites come from column X 700, with
            // frames at Y 0 to 200 and the overlay at Y 300 to 500, scaled 4 times to 400 pixels.
            spriteBatch.Draw(this.spriteSheet, hb_shield.Center - ShakeVector, new Rectangle(700, shieldAnimFrameY * 100, 100, 100), // rotation
            Color.White, 0f, new Vector2(50f, 50f), 4f, SpriteEffects.None, 0.0f);
            // The overlay's alpha is shieldOverlayAlpha, which ShieldBreak raises before the
            // break.
            spriteBatch.Draw(this.spriteSheet, hb_shield.Center - ShakeVector, new Rectangle(700, 300 + shieldAnimFrameY * 100, 100, 100), // rotation
            new Color(255, 255, 255, (int)shieldOverlayAlpha), 0f, new Vector2(50f, 50f), 4f, SpriteEffects.None, 0.0f);

            // scarf
            spriteBatch.Draw(this.spriteSheet, DrawCenter, new Rectangle(686 + animFrameScarfX * 16, 674, 16, 32), // rotation
            Color.White, scarfRotationRad, new Vector2(8f, 28f), 4f, spriteEffectsScarf, 0f);

            // hand-containing orb, positioned on arm hand
            spriteBatch.Draw(this.spriteSheet, armHandPosition, new Rectangle(142 + hand_glowAnimFrameX * 52, 388, 52, 52), // rotation
            Color.White, 0f, new Vector2(26f, 26f), hand_glowScale, SpriteEffects.None, 0.0f);

            // behind arm
            if (armDrawType == ArmDrawType.Back) {
                animate_drawArm(spriteBatch);
            }

            // body
            spriteBatch.Draw(this.spriteSheet, DrawCenter, new Rectangle(AnimFrameX * 50, 88 + animFrameY * 60, 50, 60), // rotation
                Color.White, bodyRotationRad, new Vector2(25f, 30f), 4f, spriteEffects, 0f);

            // body hit highlight if necessary
            if ((animFrameY == 4) && (animFrameX <= 5))
                spriteBatch.Draw(this.spriteSheet, DrawCenter, new Rectangle(350 + AnimFrameX * 50, 328 + hb_bodyT.ReflectTextureOffset * 60, 50, 60), // rotation
                hb_bodyT.ReflectColour, bodyRotationRad, new Vector2(25f, 30f), 4f, spriteEffects, 0f);

            // head
            if (DrawHead) {
                spriteBatch.Draw(this.spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44, 0, 44, 44), // rotation
                Color.White, HeadRotationRad, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0.0f);
                // The second head layer is tinted by the body hitbox's reflect colour and moves
                // 352 pixels across the sheet per reflect type.
                spriteBatch.Draw(this.spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44 + hb_bodyT.ReflectTextureOffset * 352, 44, 44, 44), // rotation
                hb_bodyT.ReflectColour, HeadRotationRad, new Vector2(22f, 22f), 4f, SpriteEffects.None, 0.0f);
            }

            // front arm
            if (armDrawType == ArmDrawType.Front) {
                // Drawn after the body and head so the arm sits in front during the laser phases
                // that set ArmDrawType.Front.
                animate_drawArm(spriteBatch);
            }

            base.Draw(spriteBatch); // animation as last thing
        }
    }

}
