/*
 * Drives an invader variant that hops away from nearby player attacks, sometimes dashes straight
 * at its target, and recovers from being reflected, on top of the shared behaviour run by
 * standardBehaviour and base.Update. Update first resets a few per-frame values, then runs one
 * branch chosen by EnemyState. Rush, Dodge and Reflected are multi-step sequences driven by
 * attackPhase and attackTimer, and each ends by setting Idle. Dodges can only begin from the
 * fall-through branch, and dodgeCooldownTimer spaces them out. A perfect, accurate reflect of the
 * dash kills the invader.
 */
using System;
using Microsoft.Xna.Framework;

namespace Bleed_II
{
    public class E_Invader_BlackOps : E_InvaderBase
    {
        #region Members & Self Methods

        /// <summary>
        /// Bullets farther than this from the center are ignored when looking for shots to dodge.
        /// </summary>
        private const int DODGE_RADIUS = 512;
        /// <summary>
        /// Milliseconds left before dodge checks resume. It counts down only in the fall-through
        /// branch of Update. It is refilled while reflected, on every Dodge frame and by
        /// PlayRecoilAnimation, so a new dodge can start no sooner than one full cooldown after the
        /// previous one ended.
        /// </summary>
        private float dodgeCooldownTimer;

        public E_Invader_BlackOps()
        {
            alwaysUpdate = true;
        }

        #endregion
        #region Game-loop methods

        /// <summary>
        /// Head, backpack and weapon are assigned before base.Initialize runs. Reflect type, state
        /// and phase counters are set after it, so the values here are the ones left when
        /// initialization finishes.
        /// </summary>
        public override void Initialize()
        {
            HeadType = InvaderHeadType.BlackOps;
            backpackType = InvaderBackpackType.None;
            WeaponType = InvaderWeaponType.Rifle;
            base.Initialize();

            // The hitbox stays unreflectable except during the Rush wind-up and dash, which give
            // it the invader's colour for a while.
            hb_T.ReflectType = ReflectType.Unreflectable;
            EnemyState = E_InvaderBase.InvaderState.Idle;
            attackPhase = 0;
            attackTimer = 0;
        }

        /// <summary>
        /// Looks for a reason to dodge, and only while standing on the ground. A player whose
        /// weapon cooldown is nonzero and who is within 320 units triggers a dodge at once. Player
        /// one is checked before player two in co-op. Otherwise, every active player bullet within
        /// DODGE_RADIUS that is heading at the invader triggers one.
        /// </summary>
        private void checkForAttacks_toDodge(float elapsedTimeMilliseconds)
        {
            if (OnGround == false)
                return;

            #region If player is attacking

            if (Game1.Player.WeaponEngine.CooldownTimer != 0)
            {
                float distance = (Game1.Player.Center - Center).Length();

                if (distance < 320)
                {
                    dodgeThisAttack(Game1.Player.Center, Game1.Player);
                    return;
                }
            }

            if (Game1.IsCoop && Game1.PlayerTwo.WeaponEngine.CooldownTimer != 0)
            {
                float distance = (Game1.PlayerTwo.Center - Center).Length();

                if (distance < 320)
                {
                    dodgeThisAttack(Game1.PlayerTwo.Center, Game1.PlayerTwo);
                    return;
                }
            }

            #endregion
            #region If player bullet is coming towards me

            foreach (PlayerBullet b in MIRIZOEntityEngine.FindAllActive<PlayerBullet>())
            {
                if ((b.Center - Center).Length() > DODGE_RADIUS)
                    continue;

                // Dot product of the direction from the bullet to this invader and the bullet's
                // unit velocity. At 0.85 or above, the bullet's path lies within about 32 degrees
                // (acos 0.85 ≈ 31.8°) of pointing straight at the invader, so bullets flying past
                // or away are skipped.
                if (Vector2.Dot
                        (MIRIZOUtility.NormalizedVectorFacingTarget(b.Center, Center),
                        MIRIZOUtility.SafeNormalize(b.Velocity)) < 0.85f)
                    continue;

                // The loop does not stop after a match. When several bullets qualify in one frame,
                // each call re-runs the dodge setup, including its random direction roll.
                dodgeThisAttack(b.Center, b.Owner);
            }

            #endregion  
        }

        /// <summary>
        /// Starts a dodge hop. It retargets the player who attacked (a null owner keeps the current
        /// target), picks a horizontal direction, sets the launch velocity and jump frame, and
        /// switches to Dodge, whose sequence in Update then fires and lands.
        /// </summary>
        private void dodgeThisAttack(Vector2 attackPosition, Player playerWhoAttacked)
        {
            if (playerWhoAttacked != null)
                SetPlayerTarget(playerWhoAttacked);

            // Facing changes only when the target's center lies beyond MinX or MaxX. When it is
            // inside that span, the current facing is kept.
            if (PlayerTarget.Center.X < MinX)
                isFacingRight = false;

            if (PlayerTarget.Center.X > MaxX)
                isFacingRight = true;

            // With the difficulty-scaled probability, the chosen direction is reversed.
            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_officerChanceOfOppositeDodge)))
                isFacingRight = !isFacingRight;

            // The horizontal speed takes its sign from facing, so the hop goes the way the invader
            // ends up facing. The vertical value is negated because upward is negative Y here, as
            // the -12 kick later in Update also shows.
            velocity.X = MIRIZODifficultyEngine.GetValue(_blackOpsDodgeSpeedX);

            if (!isFacingRight)
                velocity.X *= -1;

            velocity.Y = -MIRIZODifficultyEngine.GetValue(_blackOpsDodgeSpeedY);

            animFrameBodyX = 0;
            animFrameBodyY = 2;
            EnemyState = E_InvaderBase.InvaderState.Dodge;
        }

        /// <summary>
        /// Weight 2, no jet flame and no extra updates are restored every frame before
        /// standardBehaviour, so each state branch only sets what differs. The backpack is forced
        /// to AirTank here each frame, replacing the None set in Initialize.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            headType = InvaderHeadType.BlackOps;
            backpackType = InvaderBackpackType.AirTank;
            extraUpdates = 0;

            weight = 2;
            drawJetFlame = false;
            standardBehaviour(elapsedTimeMilliseconds);

            // Recovery after being reflected. The invader falls with a heavier weight until
            // landing, then sits for 750 ms while sliding to a stop, then is kicked up by 12 and
            // returns to Idle. Refilling the dodge cooldown every frame keeps it from dodging
            // straight out of this recovery.
            if (EnemyState == E_InvaderBase.InvaderState.Reflected)
            {
                weight = 2.5f;
                drawJetFlame = false;
                animFrameHeadX = 5;
                dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_officerDodgeCooldown);

                if (attackPhase == 0)
                {
                    genericAnimate(elapsedTimeMilliseconds, 4, 4, 5, 12);

                    // A landing counts only when on the ground and not moving upward, so touching
                    // the ground while rising does not end the fall.
                    if (OnGround && velocity.Y >= 0)
                    {
                        genericAnimate(elapsedTimeMilliseconds, 4, 6, 6, 12);

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else
                {
                    genericAnimate(elapsedTimeMilliseconds, 4, 6, 6, 12);

                    // A lerp factor of 0.075 per frame, scaled by TimeSpeed, bleeds off horizontal
                    // speed. At normal speed, an X velocity of 10 becomes 9.25 after one frame.
                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 750)
                    {
                        // attackPhase is not reset here. Once the kick lifts the invader off the
                        // ground, the fall-through branch's airborne path zeroes attackPhase and
                        // attackTimer.
                        velocity.Y = -12;
                        animFrameBodyY = 2;
                        animFrameBodyX = 0;
                        animate_head_lookForward();

                        EnemyState = E_InvaderBase.InvaderState.Idle;
                    }
                }

                animate_arm_defaultRotation();

                #region If below the map, die instantly

                // Falling more than four tiles past the first dimension of the collision grid
                // kills the invader. For example, 30 rows of 64-unit tiles give a limit of (30 +
                // 4) * 64 = 2176.
                if (Center.Y > (GameState_Playing.CurrentLevel.Grid_Collision.GetLength(0) + 4) * Game1.TileSize)
                    die(true);

                #endregion
            }
            #region Rush attack

            else if (EnemyState == E_InvaderBase.InvaderState.Rush)
            {
                // Phase 0 is a 50 ms hover facing the target, after which the hitbox takes the
                // invader's colour and becomes reflectable.
                if (attackPhase == 0)
                {
                    drawJetFlame = true;
                    genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);
                    if (PlayerTarget.Center.X > MaxX)
                        isFacingRight = true;
                    if (PlayerTarget.Center.X < MinX)
                        isFacingRight = false;

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 50)
                    {
                        hb_T.ReflectType = InvaderColour;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else if (attackPhase == 1)
                {
                    // Phase 1 is the warning window. The invader keeps turning toward its target
                    // until _blackOpsRushAttackWarning milliseconds pass, then launches.
                    drawJetFlame = true;
                    genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);
                    if (PlayerTarget.Center.X > MaxX)
                        isFacingRight = true;
                    if (PlayerTarget.Center.X < MinX)
                        isFacingRight = false;

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_blackOpsRushAttackWarning))
                    {
                        // The launch aims at the target's center as it is at this moment, and this
                        // code does not re-aim the dash afterwards.
                        velocity =
                            MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center);

                        // A near-flat aim gets a small downward Y of 0.05, so the dash is never
                        // exactly horizontal.
                        if (Math.Abs(velocity.Y) < 0.1f)
                            velocity.Y = 0.05f;

                        if (velocity == Vector2.Zero)
                        {
                            if (isFacingRight)
                                velocity.X = 1;
                            else
                                velocity.X = -1;
                        }

                        // Update resets weight to 2 every frame, so phase 2 sets it back to zero
                        // on each frame of the dash.
                        weight = 0;
                        // The unit direction is scaled by the difficulty speed, with the vertical
                        // part cut to 80%. For a 45-degree aim and a speed of 20, the velocity
                        // becomes about (14.1, 11.3).
                        velocity =
                            MIRIZOUtility.SafeNormalize(velocity)
                            * (float)MIRIZODifficultyEngine.GetValue(_blackOpsRushAttackHalfSpeed)
                            * new Vector2(1, 0.8f);

                        genericAnimate(elapsedTimeMilliseconds, 1, 8, 9, 12);

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else if (attackPhase == 2)
                {
                    // Phase 2 is the dash itself. extraUpdates is 1 only here, since the top of
                    // Update resets it to 0.
                    extraUpdates = 1;
                    weight = 0;
                    drawJetFlame = true;
                    genericAnimate(elapsedTimeMilliseconds, 1, 8, 9, 12);

                    // Facing follows the dash direction, and an X velocity of exactly 0 counts as
                    // facing right.
                    if (velocity.X < 0)
                        isFacingRight = false;
                    else
                        isFacingRight = true;

                    // Time runs 1.5 times as fast while airborne. With a 600 ms warning value, the
                    // dash lasts 600 ms on the ground but 400 ms entirely in the air; the same
                    // difficulty value sets both the warning and the dash length.
                    attackTimer += elapsedTimeMilliseconds;
                    if (!OnGround)
                        attackTimer += elapsedTimeMilliseconds * 0.5f;
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_blackOpsRushAttackWarning))
                    {
                        // Reflection is switched off as the dash ends.
                        hb_T.ReflectType = ReflectType.Unreflectable;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else if (attackPhase == 3)
                {
                    // Phase 3 is coasting after the dash, with friction of 0.05 on X. After 250 ms
                    // the invader re-faces its target, and the phase ends on the first grounded
                    // frame past 250 ms.
                    attackTimer += elapsedTimeMilliseconds;

                    if (OnGround)
                    {
                        genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 24);
                    }
                    else
                    {
                        animFrameBodyY = 2;

                        if (Math.Abs(Velocity.Y) < 3)
                            animFrameBodyX = 2;
                        else if (Velocity.Y < 0)
                            animFrameBodyX = 0;
                        else
                            animFrameBodyX = 1;

                        if (attackTimer > 250)
                        {
                            if (PlayerTarget.Center.X > MaxX)
                                isFacingRight = true;
                            if (PlayerTarget.Center.X < MinX)
                                isFacingRight = false;
                        }

                        // Only an upward speed faster than 4 is damped, so a strong rise is slowed
                        // while a fall is left alone.
                        if (velocity.Y < -4)
                            velocity.Y = MathHelper.Lerp(velocity.Y, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                    if (attackTimer >= 250 && OnGround)
                    {
                        if (PlayerTarget.Center.X > MaxX)
                            isFacingRight = true;
                        if (PlayerTarget.Center.X < MinX)
                            isFacingRight = false;

                        genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else if (attackPhase == 4)
                {
                    // Phase 4 is a 400 ms pause with stronger friction, after which the next frame
                    // sets Idle.
                    genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12);

                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 400)
                    {
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else
                    EnemyState = E_InvaderBase.InvaderState.Idle;

                // Head and arm return to their neutral pose on every Rush frame, whatever the
                // phase.
                animate_arm_defaultRotation();
                animate_head_lookForward();
            }

            #endregion
            #region Dodge backwards attack

            else if (EnemyState == E_InvaderBase.InvaderState.Dodge)
            {
                /// Fire at the player as we go off, randomly pick a direction.

                isActive = true;
                // The cooldown is refilled on every Dodge frame, so it only starts running down
                // once the dodge has ended.
                dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_officerDodgeCooldown);

                // Phase 0 is a 50 ms lift-off with the jet flame on, aiming head and arm at the
                // player.
                if (attackPhase == 0)
                {
                    ReflectType = ReflectType.Unreflectable;
                    drawJetFlame = true;
                    attackTimer += elapsedTimeMilliseconds;

                    if (attackTimer >= 50)
                    {
                        // Shots are loaded here. The first delay is three quarters of the weapon's
                        // warmup, so a 400 ms warmup gives the first shot 300 ms into phase 1.
                        shotCounter = getWeaponShotCount();
                        shotTimer = getWeaponWarmup() * 0.75f;

                        // Only with the rocket launcher does ReflectType take the invader's
                        // colour, and each shot fired resets it to Unreflectable.
                        if (WeaponType == InvaderWeaponType.RocketLauncher)
                            ReflectType = InvaderColour;

                        attackPhase++;
                        attackTimer = 0;
                    }

                    animate_head_lookAtPlayer();
                    animate_arm_aimAtPlayer();
                }
                else if (attackPhase == 1)
                {
                    // Phase 1 is the airborne firing stage. Frame column 2 shows for vertical
                    // speeds under 3, column 0 while rising faster, and column 1 while falling
                    // faster.
                    animFrameBodyY = 2;
                    if (Velocity.Y < 0)
                        drawJetFlame = true;
                    if (Math.Abs(Velocity.Y) < 3)
                        animFrameBodyX = 2;
                    else if (Velocity.Y < 0)
                        animFrameBodyX = 0;
                    else
                        animFrameBodyX = 1;

                    // Shots fire only in this phase, one per weapon cooldown, so any shots left
                    // when the invader lands are dropped.
                    if (shotCounter > 0)
                    {
                        shotTimer -= elapsedTimeMilliseconds;
                        if (shotTimer <= 0)
                        {
                            fireWeapon();
                            shotTimer = getWeaponCooldown();
                            ReflectType = ReflectType.Unreflectable;
                            shotCounter--;
                        }
                    }

                    if (OnGround)
                    {
                        animFrameBodyX = 5;
                        animFrameBodyY = 0;

                        attackPhase++;
                        attackTimer = 0;
                    }
                    animate_head_lookAtPlayer();
                    animate_arm_aimAtPlayer();
                }
                else if (attackPhase == 2)
                {
                    // Phase 2 is a 500 ms landing pose with friction, after which X velocity is
                    // zeroed and the sequence ends.
                    ReflectType = ReflectType.Unreflectable;
                    animFrameBodyX = 5;
                    animFrameBodyY = 0;

                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                    animate_head_lookForward();
                    animate_arm_defaultRotation();

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 500)
                    {
                        velocity.X = 0;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                else
                    EnemyState = E_InvaderBase.InvaderState.Idle;
            }

            #endregion
            #region Regular actions

            else
            {
                // The cooldown runs down only in this branch, so it is frozen during Rush. Once it
                // reaches zero, dodge checks run every frame.
                if (dodgeCooldownTimer > 0)
                    dodgeCooldownTimer -= elapsedTimeMilliseconds;
                else
                    checkForAttacks_toDodge(elapsedTimeMilliseconds);

                // Leaving the ground in any state but Patrol cancels that state to Idle, with
                // phase and timer zeroed and only slight friction (0.01) applied to X.
                if (OnGround == false)
                {
                    if (EnemyState != E_InvaderBase.InvaderState.Patrol)
                    {
                        velocity.X = MathHelper.Lerp(velocity.X, 0, 0.01f * MIRIZOTimeEngine.TimeSpeed);
                        EnemyState = E_InvaderBase.InvaderState.Idle;
                        attackPhase = 0;
                        attackTimer = 0;
                    }
                    animFrameBodyY = 2;

                    if (Math.Abs(Velocity.Y) < 3)
                        animFrameBodyX = 2;
                    else if (Velocity.Y < 0)
                        animFrameBodyX = 0;
                    else
                        animFrameBodyX = 1;

                    animate_arm_defaultRotation();
                }
            }

            #endregion

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Picks Rush with the difficulty-scaled chance, and the ordinary Attack state otherwise.
        /// </summary>
        protected override void beginAttack()
        {
            if (MIRIZOUtility.GetRandomBool(
                MIRIZODifficultyEngine.GetValue(_blackOpsChanceOfRushAttack)))
                EnemyState = E_InvaderBase.InvaderState.Rush;
            else
                EnemyState = E_InvaderBase.InvaderState.Attack;
        }

        /// <summary>
        /// Any perfect reflect makes the hitbox unreflectable. It kills the invader only from Rush
        /// phase 2 onward, and only when IsReflectAccurate accepts the reflect direction against
        /// the invader's own unit velocity. A perfect reflect during the wind-up ends
        /// reflectability without harm.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            hb_T.ReflectType = ReflectType.Unreflectable;
            if (EnemyState != E_InvaderBase.InvaderState.Rush || attackPhase < 2)
                return;

            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(Velocity)) == false)
                return;

            die(true);
        }

        #endregion
        #region Public Interface Methods

        /// <summary>
        /// Puts the invader into a Taunt pose facing the given way, with phases cleared and the
        /// dodge cooldown refilled. onGround is set so that the airborne check in Update does not
        /// at once turn the Taunt into Idle.
        /// </summary>
        public void PlayRecoilAnimation(bool isFacingRight)
        {
            Activate();
            this.isFacingRight = isFacingRight;

            EnemyState = E_InvaderBase.InvaderState.Taunt;
            attackPhase = 0;
            attackTimer = 0;

            animFrameBodyX = 0;
            animFrameBodyY = 3;
            animate_head_lookForward();
            animate_arm_defaultRotation();
            dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_officerDodgeCooldown);

            onGround = true;
        }

        #endregion
    }
}
