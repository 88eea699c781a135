/*
 * Runs a boss enemy that idles, hops across its room, fires volleys of bullets, and rolls away
 * from player attacks, all through one state machine in Update. Each state advances through a
 * shared attackPhase counter, using attackTimer and shotTimer as timers. shotCounter counts
 * remaining jumps or shots, and in places also works as a direction or skip flag. The dodge check
 * runs only when the boss is outside the Dodge state and its dodge cooldown has run out. When time
 * is slowed, that check stores the attack and delays the dodge. On death, the boss dismisses
 * bullets and spawns a separate outro entity and a thrown weapon. Room bounds set through
 * SetBossRoomDimensions steer jump direction and keep dodges away from the walls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Boss variant of the invader. Its tuning comes from the per-difficulty tables at the end of
    /// the class.
    /// </summary>
    public class B_OfficerInvader : E_InvaderBase
    {
        /// <summary>
        /// Left edge of the boss room in world units. It starts at 0 and is overwritten by
        /// SetBossRoomDimensions.
        /// </summary>
        private int bossRoom_MinX;
        public int BossRoom_MinX
        {
            get
            {
                return this.bossRoom_MinX;
            }
        }

        /// <summary>
        /// Starts at 9999, so before SetBossRoomDimensions is called the room is effectively
        /// unbounded on the right.
        /// </summary>
        private int bossRoom_MaxX = 9999;
        public int BossRoom_MaxX
        {
            get
            {
                return this.bossRoom_MaxX;
            }
        }

        private int bossRoom_MinY = 0;
        public int BossRoom_MinY
        {
            get
            {
                return this.bossRoom_MinY;
            }
        }

        private int bossRoom_MaxY = 9999;
        public int BossRoom_MaxY
        {
            get
            {
                return this.bossRoom_MaxY;
            }
        }

        /// <summary>
        /// Midpoint found by lerping halfway and truncating to int. For example, MinX 100 and MaxX
        /// 351 give 225.5, which becomes 225. The Rush state compares against it to choose which
        /// way to hop.
        /// </summary>
        public int BossRoom_CenterX
        {
            get
            {
                return (int)MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.5f);
            }
        }

        public int BossRoom_CenterY
        {
            get
            {
                return (int)MathHelper.Lerp((float)BossRoom_MinY, (float)BossRoom_MaxY, 0.5f);
            }
        }

        /// <summary>
        /// Plain span between the bounds. It is negative if the bounds were passed in reversed
        /// order.
        /// </summary>
        public int BossRoom_Width
        {
            get
            {
                return BossRoom_MaxX - BossRoom_MinX;
            }
        }

        public int BossRoom_Height
        {
            get
            {
                return BossRoom_MaxY - BossRoom_MinY;
            }
        }

        /// <summary>
        /// Separate hitbox entity, 112 by 112, created in Initialize. Update keeps it on the boss
        /// only during certain frames while time is slowed; die kills it.
        /// </summary>
        private WE_OfficerInvader_Hurtbox hurtbox;

        /// <summary>
        /// Health is the difficulty value scaled by the shared boss modifier and truncated to int.
        /// Initialize runs the same two assignments again.
        /// </summary>
        public B_OfficerInvader()
        {
            base.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            base.damage = MIRIZODifficultyEngine.GetValue(this._damage);
            alwaysUpdate = true;
        }

        /// <summary>
        /// Turns on the three hb_ entities together with the alive flag. DeactivateBoss reverses
        /// exactly these four steps.
        /// </summary>
        public void ActivateBoss()
        {
            hb_B.Activate();
            hb_M.Activate();
            hb_T.Activate();
            alive = true;
        }
        public void DeactivateBoss()
        {
            hb_B.Deactivate();
            hb_M.Deactivate();
            hb_T.Deactivate();
            alive = false;
        }

        /// <summary>
        /// Bounds are stored as given, without ordering or validation. The centre, width and height
        /// properties are derived from them on each read.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            this.bossRoom_MinX = minX;
            this.bossRoom_MaxX = maxX;
            this.bossRoom_MinY = minY;
            this.bossRoom_MaxY = maxY;
        }

        /// <summary>
        /// Repeats the constructor's health and damage lookups, then fixes the look and weapon
        /// before base.Initialize runs.
        /// </summary>
        public override void Initialize()
        {
            base.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            base.damage = MIRIZODifficultyEngine.GetValue(this._damage);

            this.HeadType = InvaderHeadType.Beret;
            this.backpackType = InvaderBackpackType.None;
            this.WeaponType = InvaderWeaponType.Rifle;

            // The hurtbox is parented to this boss, and die kills it through the stored reference.
            hurtbox = MIRIZOEntityEngine.MakeGenericEntity<WE_OfficerInvader_Hurtbox>(this.Center, Vector2.Zero);
            hurtbox.Width = 112;
            hurtbox.Height = 112;
            hurtbox.SetParent(this);

            base.Initialize();
            // Set after base.Initialize so the base cannot overwrite it. Update sets weight to 3
            // on every frame, so this value only holds until the first update.
            weight = 1.8f;

            EnemyState = InvaderState.Idle;
            attackPhase = 0;
            // dodgeDelayTimer at -1 means no dodge is queued. The stored attack position and
            // player are cleared to match.
            attackTimer = -250;
            dodgeDelayTimer = -1f;

            storedAttackingPlayer = null;
            storedAttackPosition = Vector2.Zero;

            pointWorth = 250;
        }

        /// <summary>
        /// Dodge check, called only when the dodge cooldown has expired. It dodges immediately if a
        /// player whose weapon cooldown is nonzero stands within 320 units. Otherwise it looks at
        /// active player bullets within DODGE_RADIUS that are heading at the boss. Nothing happens
        /// while the boss is airborne.
        /// </summary>
        private void checkForAttacks_toDodge(float elapsedTimeMilliseconds)
        {
            if (OnGround == false)
            {
                return;
            }

            // A nonzero weapon cooldown is treated as a player having just attacked. Player one is
            // checked first, and a match returns before player two or any bullet is considered.
            if (Game1.Player.WeaponEngine.CooldownTimer != 0)
            {
                var v = Game1.Player.Center - Center;
                if (v.Length() < 320)
                {
                    dodgeThisAttack(Game1.Player.Center, Game1.Player);
                    return;
                }
            }
            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.WeaponEngine.CooldownTimer != 0)
                {
                    var v = Game1.PlayerTwo.Center - Center;
                    if (v.Length() < 320)
                    {
                        dodgeThisAttack(Game1.PlayerTwo.Center, Game1.PlayerTwo);
                        return;
                    }
                }
            }

            var pbList = MIRIZOEntityEngine.FindAllActive<PlayerBullet>();
            foreach (var pb in pbList)
            {
                // vec points from the bullet toward the boss. The dot product with the bullet's
                // own direction measures how straight at the boss it is flying.
                var vec = MIRIZOUtility.NormalizedVectorFacingTarget(pb.Center, Center);
                var dist = pb.Center - Center;
                if (dist.Length() > DODGE_RADIUS)
                {
                    continue;
                }

                var dT = MIRIZOUtility.SafeNormalize(pb.Velocity);
                var dot = Vector2.Dot(vec, dT);
                // A dot of at least 0.85 means the bullet's path is within roughly 32 degrees of
                // the line to the boss. Bullets flying sideways or away are ignored.
                if (dot < 0.85f)
                {
                    continue;
                }

                // The loop does not stop here, so every qualifying bullet makes this call. With
                // several bullets, the later calls overwrite the stored attack or re-run the
                // dodge.
                prepareToDodgeThisAttack(pb.Center, pb.Owner);
            }
        }
        /// <summary>
        /// Hold a dodge that was postponed during slowed time. Update replays them once
        /// dodgeDelayTimer runs down, and a zero position means nothing is stored.
        /// </summary>
        Player storedAttackingPlayer = null;
        Vector2 storedAttackPosition = Vector2.Zero;
        float dodgeDelayTimer = -1f;
        /// <summary>
        /// While time runs below 0.95 speed, the dodge is queued for 125 ms instead of starting at
        /// once. Update also cuts the delay short as soon as speed returns to normal.
        /// </summary>
        private void prepareToDodgeThisAttack(Vector2 attackPosition, Player playerWhoAttacked)
        {
            if (MIRIZOTimeEngine.TimeSpeed < 0.95f)
            {
                dodgeDelayTimer = 125f;
                storedAttackPosition = attackPosition;
                storedAttackingPlayer = playerWhoAttacked;
                return;
            }
            dodgeThisAttack(attackPosition, playerWhoAttacked);
        }
        /// <summary>
        /// Starts a roll. The boss first faces the attack, may flip at random, and is then forced
        /// away from any wall within 256 units. It moves at DODGE_SPEED in the final facing
        /// direction and enters the Dodge state.
        /// </summary>
        private void dodgeThisAttack(Vector2 attackPosition, Player playerWhoAttacked)
        {
            if (playerWhoAttacked != null)
            {
                // A bullet dodge passes the bullet's owner, and a null owner leaves the current
                // target unchanged.
                SetPlayerTarget(playerWhoAttacked);
            }

            // When the attack is inside the boss's own horizontal span, facing is left unchanged.
            if (attackPosition.X < MinX)
            {
                isFacingRight = false;
            }
            if (attackPosition.X > MaxX)
            {
                isFacingRight = true;
            }

            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(this._dodgeChanceOfOppositeDodge)))
            {
                isFacingRight = !isFacingRight;
            }

            // The wall checks come after the random flip, so they always win. For example, with
            // the room starting at 1000 and the boss centred at 1200, 1200 < 1256 forces a roll to
            // the right.
            if (Center.X < BossRoom_MinX + 256)
            {
                isFacingRight = true;
            }
            if (Center.X > BossRoom_MaxX - 256)
            {
                isFacingRight = false;
            }

            if (isFacingRight)
            {
                velocity.X = DODGE_SPEED;
            }
            else
            {
                velocity.X = -DODGE_SPEED;
            }

            // Frame 7 of row 0 is where the roll animation begins. Update keeps the hurtbox on the
            // boss for row 0 frames 7 to 9 while time is slowed.
            this.animFrameBodyX = 7;
            this.animFrameBodyY = 0;

            MIRIZOAudioEngine.PlaySound("Invader Roll", Center);
            EnemyState = InvaderState.Dodge;
        }

        /// <summary>
        /// Bullets farther than this from the boss's centre are ignored by the dodge check. The
        /// melee-range check uses its own 320.
        /// </summary>
        const int DODGE_RADIUS = 512;
        /// <summary>
        /// A roll ends after DODGE_TIME_MAX ms. It can end earlier only once DODGE_TIME_MIN ms have
        /// passed and the boss is 256 units past the player.
        /// </summary>
        const int DODGE_TIME_MIN = 200;
        const int DODGE_TIME_MAX = 550;
        const int DODGE_SPEED = 25;
        /// <summary>
        /// Counts down outside the Dodge state, and the dodge check waits until it reaches zero. It
        /// is reset to _dodgeCooldown on every Dodge frame, so the cooldown starts counting when
        /// the dodge ends.
        /// </summary>
        float dodgeCooldownTimer;
        /// <summary>
        /// The switch handles every state except Dodge, which has its own block after the switch.
        /// That block is followed by the queued-dodge, dodge-check and airborne handling for the
        /// other states. base.Update then applies movement, and the hitboxes are placed last.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Look and weight are set again on every frame, which overrides the 1.8 weight set in
            // Initialize.
            this.headType = InvaderHeadType.Beret;
            this.backpackType = InvaderBackpackType.None;
            this.weight = 3f;

            switch (EnemyState)
            {
                case InvaderState.Idle:
                    {
                        // Facing only turns when the target is fully outside the boss's horizontal
                        // span. A player standing within it keeps the current facing.
                        if (this.PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (this.PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }

                        ReflectType = ReflectType.Unreflectable;

                        genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12f);

                        velocity.X = 0f;
                        if (attackPhase == 0)
                        {
                            // Phase 0 rolls a random idle length from the difficulty range, for
                            // example 800 to 1600 ms at the lowest level. Phase 1 counts it down.
                            attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._idleTimeMin), MIRIZODifficultyEngine.GetValue(this._idleTimeMax));
                            attackPhase++;
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0f)
                            {
                                attackTimer = 0f;
                                attackPhase++;
                            }
                        }
                        else
                        {
                            // Once the idle time has run out, a roll weighted by _idleChanceOfJump
                            // chooses between the jumping Rush state and a standing Attack.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(this._idleChanceOfJump)))
                            {
                                EnemyState = InvaderState.Rush;
                            }
                            else
                            {
                                EnemyState = InvaderState.Attack;
                            }
                        }

                        animate_arm_defaultRotation();
                        animate_head_lookAtPlayer();
                    }
                    break;
                case InvaderState.Rush:
                    {
                        if (this.PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (this.PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }

                        this.weight = 3f;
                        // Walls within 1.5 times this value, 384 units, stop further hops in phase
                        // 3.
                        int dodgeEdgeConstant = 256;

                        if (attackPhase == 0)
                        {
                            this.ReflectType = ReflectType.Unreflectable;
                            // Lerping 10 percent of the way to zero each frame, scaled by time
                            // speed, bleeds off leftover horizontal speed.
                            this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(this._jumpWarmup))
                            {
                                // shotTimer is reused as a direction flag here. It is positive
                                // when the boss is left of the room centre and negative when
                                // right, and the hop in phase 1 goes toward the centre.
                                shotTimer = 999f;
                                if (Center.X > BossRoom_CenterX)
                                {
                                    shotTimer = -999f;
                                }

                                // The upper bound gets +1 so _jumpCountMax itself can be rolled.
                                // At the highest level this gives 1 to 3 hops.
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._jumpCountMin), MIRIZODifficultyEngine.GetValue(this._jumpCountMax) + 1);
                                if (MIRIZODifficultyEngine.GetValue(this._shootDuringJump))
                                {
                                    // When the boss will shoot in mid-air, it takes its colour as
                                    // ReflectType during the warmup. The shot in phase 2 sets it
                                    // back to Unreflectable.
                                    ReflectType = InvaderColour;
                                }
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 50)
                            {
                                // A count of 1 or less marks the final hop, which is a high leap
                                // of 12 to 23 units sideways at -30 upward. Earlier hops are
                                // small, 4 to 9 sideways and 8 to 14 up. The sign of shotTimer
                                // decides whether the X speed is flipped left.
                                if (shotCounter <= 1)
                                {
                                    velocity = new Vector2((float)Game1.RandomNumber.Next(12, 24), -30f);
                                    if (shotTimer < 0f)
                                    {
                                        velocity.X *= -1f;
                                    }

                                    // After the final leap, shotTimer stops being a direction flag
                                    // and becomes the 325 ms delay before the first mid-air shot.
                                    shotTimer = 325;
                                }
                                else
                                {
                                    velocity = new Vector2((float)Game1.RandomNumber.Next(4, 10), (float)-Game1.RandomNumber.Next(8, 15));
                                    if (shotTimer < 0f)
                                    {
                                        velocity.X *= -1f;
                                    }
                                }

                                MIRIZOAudioEngine.PlaySound("Invader Jump", Center);
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            if (OnGround)
                            {
                                // Each landing uses up one hop, and phase 3 checks what remains.
                                shotCounter--;
                                attackPhase++;
                                attackTimer = 0f;
                            }
                            else
                            {
                                // Mid-air shots fire only on the final leap and keep going while
                                // shotCounter stays above minus _customShotCount. At the highest
                                // level the counter starts at 1 and stops at -6, so up to 7 shots
                                // fit, if the boss is still airborne.
                                if (shotCounter <= 1 && MIRIZODifficultyEngine.GetValue(this._shootDuringJump) && shotCounter > -MIRIZODifficultyEngine.GetValue(this._customShotCount))
                                {
                                    animate_arm_aimAtPlayer();
                                    animate_head_lookAtPlayer();

                                    shotTimer -= elapsedTimeMilliseconds;
                                    if (shotTimer <= 0f)
                                    {
                                        ReflectType = ReflectType.Unreflectable;
                                        customFireWeapon();

                                        shotTimer = getWeaponCooldown();
                                        shotCounter--;

                                        // The custom cooldown applies only while the counter is
                                        // still positive after its decrement. Otherwise the
                                        // weapon's own cooldown sets the gap.
                                        if (shotCounter > 0 && MIRIZODifficultyEngine.GetValue(this._customShotCooldown) > 0)
                                        {
                                            shotTimer = MIRIZODifficultyEngine.GetValue(this._customShotCooldown) + Game1.RandomNumber.Next(0, 40);
                                        }
                                    }
                                }
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            if (OnGround)
                            {
                                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                                genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);
                                attackPhase++;
                                attackTimer = 0f;

                                // With hops left, the boss returns to phase 1 only if it is more
                                // than 384 units from both walls. Otherwise it stops hopping and
                                // moves on to the cooldown phase.
                                if (shotCounter > 0)
                                {
                                    if (Center.X > BossRoom_MinX + (dodgeEdgeConstant * 1.5f))
                                    {
                                        if (Center.X < BossRoom_MaxX - (dodgeEdgeConstant * 1.5f))
                                        {
                                            attackPhase = 1;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.ReflectType = ReflectType.Unreflectable;
                            this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                            attackTimer += elapsedTimeMilliseconds;
                            // After the _jumpCooldown pause on the ground, a Rush always continues
                            // into a standing Attack.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(this._jumpCooldown))
                            {
                                EnemyState = InvaderState.Attack;
                            }
                        }

                        animate_arm_defaultRotation();
                        animate_head_lookAtPlayer();
                    }
                    break;
                case InvaderState.Attack:
                    {
                        velocity.X = 0f;

                        animFrameBodyX = 6;
                        this.animFrameBodyY = 0;

                        if (attackPhase == 0)
                        {
                            velocity.X = 0f;
                            // shotCounter is cleared and then set to _customShotCount. The volley
                            // is 1 shot at the two lowest levels and 6 at the highest.
                            shotCounter = 0;
                            shotTimer = 0f;

                            attackTimer = getWeaponWarmup();

                            this.shotCounter = MIRIZODifficultyEngine.GetValue(this._customShotCount);
                            // During the warmup the boss takes its colour as ReflectType, and a
                            // warning sound plays. The first shot sets it back to Unreflectable.
                            this.ReflectType = InvaderColour;
                            MIRIZOAudioEngine.PlaySound("Invader Attack Warning", Center);

                            shotTimer = 0f;
                            attackPhase++;
                        }
                        else if (attackPhase == 1)
                        {
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();

                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();

                            ReflectType = ReflectType.Unreflectable;
                            shotTimer -= elapsedTimeMilliseconds;
                            if (shotTimer <= 0f)
                            {
                                customFireWeapon();

                                shotTimer = getWeaponCooldown();

                                // With a rocket launcher, a single shot switches to Taunt, and
                                // both counters are parked high so this volley loop does not go
                                // on.
                                if (this.WeaponType == InvaderWeaponType.RocketLauncher)
                                {
                                    EnemyState = InvaderState.Taunt;

                                    shotCounter = 999;
                                    shotTimer = 999;
                                }

                                shotCounter--;

                                // At the highest level, shots after the first are spaced 64 ms
                                // plus 0 to 39 ms of random jitter. At levels with -1 in the
                                // table, the weapon cooldown is used instead.
                                if (shotCounter > 0 && MIRIZODifficultyEngine.GetValue(this._customShotCooldown) > 0)
                                {
                                    shotTimer = MIRIZODifficultyEngine.GetValue(this._customShotCooldown) + Game1.RandomNumber.Next(0, 40);
                                }
                            }
                            // Checked on every frame, not only after a shot, so an empty volley
                            // moves straight on to the recovery phase.
                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Recovery eases the arm back toward its rest angle. After
                            // _shootCooldown ms the boss returns to Idle.
                            armRotationRad = MathHelper.Lerp(armRotationRad, armRotationRadDefault, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                            animate_head_lookForward();

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(this._shootCooldown))
                            {
                                EnemyState = InvaderState.Idle;
                            }
                        }
                    }
                    break;
                case InvaderState.Taunt:
                    {
                        // Row 3 plays frames 0 to 3, one step every 41 ms, holds frame 3 for 75
                        // ms, then plays back down. When the frame drops below 0 it is clamped to
                        // 0 and the boss returns to Idle.
                        animFrameBodyY = 3;
                        if (attackPhase == 0)
                        {
                            animFrameBodyX = 0;
                            animTimerBody = 0f;
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            animTimerBody += elapsedTimeMilliseconds;
                            if (animTimerBody >= 41f)
                            {
                                animFrameBodyX++;
                                animTimerBody = 0f;
                            }
                            if (animFrameBodyX >= 3)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            animFrameBodyX = 3;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 75f)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            animTimerBody += elapsedTimeMilliseconds;
                            if (animTimerBody >= 41f)
                            {
                                animFrameBodyX--;
                                animTimerBody = 0f;
                            }
                            if (animFrameBodyX < 0)
                            {
                                animFrameBodyX = 0;
                                this.EnemyState = InvaderState.Idle;
                            }
                        }

                        animate_arm_defaultRotation();
                        animate_head_lookForward();
                    }
                    break;
                // Dodge is handled after the switch so that its phases run in the same frame the
                // state is entered.
                case InvaderState.Dodge:
                    {
                    }
                    break;
                // Any state without a handler falls back to Idle.
                default:
                    EnemyState = InvaderState.Idle;
                    break;
            }

            if (EnemyState == InvaderState.Dodge)
            {
                // Kept active during the whole roll and jump, and the dodge cooldown is refreshed
                // on every frame of it.
                isActive = true;

                dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(this._dodgeCooldown);
                if (attackPhase == 0)
                {
                    genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                    ReflectType = ReflectType.Unreflectable;
                    // attackTimer counts down the longest roll time, while shotTimer counts up the
                    // elapsed roll time for the early-exit check.
                    attackTimer = DODGE_TIME_MAX;
                    shotTimer = 0f;

                    attackPhase++;
                }
                else if (attackPhase == 1)
                {
                    genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                    if (isFacingRight)
                    {
                        velocity.X = DODGE_SPEED;
                    }
                    else
                    {
                        velocity.X = -DODGE_SPEED;
                    }

                    attackTimer -= elapsedTimeMilliseconds;
                    shotTimer += elapsedTimeMilliseconds;
                    // Example: facing right with the target centred at 1000, once more than 200 ms
                    // have passed and the boss is past 1256, the roll ends early. Otherwise it
                    // ends when the 550 ms run out.
                    if (attackTimer < 0f || (shotTimer > DODGE_TIME_MIN && ((isFacingRight && Center.X > PlayerTarget.Center.X + 256) || (isFacingRight == false && Center.X < PlayerTarget.Center.X - 256))))
                    {
                        // The jump keeps 40 to 59 percent of the roll speed sideways. Upward speed
                        // is rolled from the dodge jump table, or fixed at 28 when shooting during
                        // jumps.
                        velocity.X *= Game1.RandomNumber.Next(40, 60) * 0.01f;

                        velocity.Y = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._dodgeJumpPowerMin), MIRIZODifficultyEngine.GetValue(this._dodgeJumpPowerMax));
                        if (MIRIZODifficultyEngine.GetValue(this._shootDuringJump))
                        {
                            velocity.Y = -28f;
                        }
                        // shotCounter marks the landing volley: 0 means the volley will be loaded,
                        // and -1 after a small jump means it will be skipped.
                        shotCounter = 0;

                        MIRIZOAudioEngine.PlaySound("Invader Jump", Center);

                        if (MIRIZODifficultyEngine.GetValue(this._shootDuringJump) == false)
                        {
                            // A small jump takes 75 percent of the upward speed. It is possible
                            // only when the boss does not shoot during jumps.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(this._dodgeChanceOfSmallJump)))
                            {
                                velocity.Y *= 0.75f;
                                shotCounter = -1;
                            }
                        }

                        if (this.PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (this.PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }

                        this.animTimerBody = 0;
                        this.animFrameBodyX = 2;
                        this.animFrameBodyY = 4;

                        attackPhase++;
                        attackTimer = 0f;
                    }
                }
                else if (attackPhase == 2)
                {
                    attackTimer += elapsedTimeMilliseconds;
                    // The rolling animation keeps playing until _dodgeUnfurlDelay ms after
                    // take-off. Then row 4 counts down from frame 2, one step every 41 ms.
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(this._dodgeUnfurlDelay))
                    {
                        animFrameBodyY = 4;
                        if (animFrameBodyX > 2)
                        {
                            animFrameBodyX = 2;
                        }

                        animTimerBody += elapsedTimeMilliseconds;
                        if (animTimerBody >= 41f)
                        {
                            animFrameBodyX--;
                            animTimerBody = 0f;
                        }
                    }
                    else
                    {
                        genericAnimate(elapsedTimeMilliseconds, 0, 7, 9, 32f);
                    }

                    if (animFrameBodyX < 0)
                    {
                        animFrameBodyX = 0;

                        // When the unfurl completes without a small jump, the volley is loaded.
                        // Its first shot waits half the weapon warmup, or 250 ms when shooting
                        // during jumps is on and the count is positive.
                        if (shotCounter >= 0)
                        {
                            shotCounter = MIRIZODifficultyEngine.GetValue(this._customShotCount);
                            shotTimer = getWeaponWarmup() / 2;
                            if (MIRIZODifficultyEngine.GetValue(this._shootDuringJump) && MIRIZODifficultyEngine.GetValue(this._customShotCount) > 0)
                            {
                                shotTimer = 250;
                            }

                            if (shotCounter > 0)
                            {
                                ReflectType = InvaderColour;
                            }
                            MIRIZOAudioEngine.PlaySound("Invader Attack Warning", Center);
                        }

                        attackPhase++;
                        attackTimer = 0f;
                    }
                    // Landing also advances the phase. If the unfurl finishes in the same frame,
                    // attackPhase moves up twice and goes straight to the landing slide.
                    if (OnGround)
                    {
                        this.animFrameBodyX = 5;
                        this.animFrameBodyY = 0;
                        attackPhase++;
                        attackTimer = 0f;
                    }

                    animate_head_lookAtPlayer();
                    animate_arm_defaultRotation();
                }
                else if (attackPhase == 3)
                {
                    animFrameBodyY = 2;
                    // Air frames on row 2 are picked by vertical speed: frame 2 near the apex
                    // (under 3), frame 0 while rising and frame 1 while falling.
                    if (Math.Abs(this.Velocity.Y) < 3f)
                    {
                        animFrameBodyX = 2;
                    }
                    else if (this.Velocity.Y < 0)
                    {
                        animFrameBodyX = 0;
                    }
                    else
                    {
                        animFrameBodyX = 1;
                    }

                    if (shotCounter > 0)
                    {
                        shotTimer -= elapsedTimeMilliseconds;
                        if (shotTimer <= 0f)
                        {
                            customFireWeapon();

                            shotTimer = getWeaponCooldown();
                            ReflectType = ReflectType.Unreflectable;

                            // Unlike the other volleys, this check runs before the decrement, so
                            // the custom cooldown also follows the last shot.
                            if (shotCounter > 0 && MIRIZODifficultyEngine.GetValue(this._customShotCooldown) > 0)
                            {
                                shotTimer = MIRIZODifficultyEngine.GetValue(this._customShotCooldown) + Game1.RandomNumber.Next(0, 40);
                            }

                            shotCounter--;
                        }
                    }
                    if (OnGround)
                    {
                        this.animFrameBodyX = 5;
                        this.animFrameBodyY = 0;
                        attackPhase++;
                        attackTimer = 0f;
                    }

                    animate_head_lookAtPlayer();
                    animate_arm_aimAtPlayer();
                }
                else if (attackPhase == 4)
                {
                    ReflectType = ReflectType.Unreflectable;
                    animFrameBodyX = 5;
                    animFrameBodyY = 0;
                    // The landing slide lerps 5 percent toward zero each frame for 200 ms, then
                    // stops dead. The next phase falls to the final branch, which returns to Idle.
                    velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                    animate_head_lookForward();
                    animate_arm_defaultRotation();

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 200)
                    {
                        velocity.X = 0f;

                        attackPhase++;
                        attackTimer = 0f;
                    }
                }
                else
                {
                    EnemyState = InvaderState.Idle;
                }
            }
            else
            {
                // A positive dodgeDelayTimer means a dodge was queued during slowed time. Dodge
                // checks are paused until it fires, and once speed is back to at least 0.95 it
                // fires on this frame.
                if (dodgeDelayTimer > 0f)
                {
                    if (MIRIZOTimeEngine.TimeSpeed >= 0.95f)
                    {
                        dodgeDelayTimer = 0f;
                    }

                    dodgeDelayTimer -= elapsedTimeMilliseconds;
                    if (dodgeDelayTimer <= 0f)
                    {
                        // The timer goes back to the -1 marker and the stored attack is cleared
                        // whether or not a dodge was made.
                        dodgeDelayTimer = -1f;

                        if (storedAttackPosition != Vector2.Zero)
                        {
                            dodgeThisAttack(storedAttackPosition, storedAttackingPlayer);
                        }
                        storedAttackPosition = Vector2.Zero;
                        storedAttackingPlayer = null;
                    }
                }
                else
                {
                    if (dodgeCooldownTimer > 0f)
                    {
                        dodgeCooldownTimer -= elapsedTimeMilliseconds;
                    }
                    else
                    {
                        checkForAttacks_toDodge(elapsedTimeMilliseconds);
                    }

                    // Being knocked or carried off the ground outside a Rush cancels the current
                    // state back to Idle phase 0. Air frames are then picked by vertical speed.
                    if (OnGround == false)
                    {
                        if (EnemyState != InvaderState.Rush)
                        {
                            velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.01f * MIRIZOTimeEngine.TimeSpeed);

                            EnemyState = InvaderState.Idle;
                            attackPhase = 0;
                            attackTimer = 0f;
                        }

                        this.animFrameBodyY = 2;
                        if (Math.Abs(this.Velocity.Y) < 3f)
                        {
                            animFrameBodyX = 2;
                        }
                        else if (this.Velocity.Y < 0)
                        {
                            animFrameBodyX = 0;
                        }
                        else
                        {
                            animFrameBodyX = 1;
                        }

                        animate_arm_defaultRotation();
                    }
                }
            }
            base.Update(elapsedTimeMilliseconds);

            // While row 4 frames are showing, the three hb_ entities are moved off to (-9999,
            // -9999).
            if (this.animFrameBodyY == 4)
            {
                hb_T.Teleport(new Vector2(-9999));
                hb_M.Teleport(new Vector2(-9999));
                hb_B.Teleport(new Vector2(-9999));
            }

            // The hurtbox follows the boss only while time is slowed and the roll frames (row 0,
            // frames 7 to 9) or row 4 frames are showing. Otherwise it is parked at (-9999,
            // -9999).
            if (MIRIZOTimeEngine.TimeSpeed < 1f && ((this.animFrameBodyY == 0 && this.animFrameBodyX >= 7 && this.animFrameBodyX <= 9) || this.animFrameBodyY == 4))
            {
                hurtbox.Teleport(Center);
                return;
            }
            else
            {
                hurtbox.Teleport(new Vector2(-9999));
                return;
            }
        }

        /// <summary>
        /// Speed is the difficulty value plus 0 to 4, for example 20 to 24 at the third level. A
        /// table value of 0 or less falls back to the shared rifle speed range. The bullet is aimed
        /// 512 units along the arm from the muzzle.
        /// </summary>
        private void customFireWeapon()
        {
            int bulSpd = MIRIZODifficultyEngine.GetValue(this._customOfficerShotSpeed) + Game1.RandomNumber.Next(0, 5);
            if (MIRIZODifficultyEngine.GetValue(this._customOfficerShotSpeed) <= 0)
            {
                bulSpd = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(E_InvaderBase._rifleShotSpeedMin), MIRIZODifficultyEngine.GetValue(E_InvaderBase._rifleShotSpeedMax));
            }
            Enemy.FireBullet(muzzlePosition, muzzlePosition + this.armForwardVector * 512, true, bulSpd, BulletStyle.Blast96, InvaderColour, 0, "AUTO", true);
            Enemy.MakeBulletParticle(muzzlePosition, this.armForwardVector, BulletStyle.Blast96, this.InvaderColour);
        }

        /// <summary>
        /// Enemy bullets are cleared first. Only a kill by the player adds the death burst and the
        /// exhibition message. The hurtbox is killed before base.die runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            Boss.DismissEnemyBullets();

            if (killedByPlayer)
            {
                this.fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }

            hurtbox.KillMe();

            base.die(killedByPlayer);

            if (killedByPlayer)
            {
                GALVEVIAMessageRecorder.Record_Exhibition("Defeated " + this.ToString() + "!", true);
            }
        }
        /// <summary>
        /// The outro entity is launched 8 to 12 units up and 8 to 12 sideways, away from the target
        /// player. The boss is set to face opposite to that sideways motion before the outro copies
        /// its facing. The weapon is thrown separately at a random scaled velocity.
        /// </summary>
        protected override Enemy spawnCorpse()
        {
            Vector2 vect = new Vector2((float)Game1.RandomNumber.Next(8, 13), (float)(-Game1.RandomNumber.Next(8, 13)));
            if (this.PlayerTarget.Center.X > this.Center.X)
            {
                vect.X *= -1f;
            }
            if (vect.X > 0f)
            {
                this.isFacingRight = false;
            }
            else
            {
                this.isFacingRight = true;
            }

            B_OfficerInvader_Outro inv = MIRIZOEntityEngine.MakeGenericEntity<B_OfficerInvader_Outro>(this.Center, vect);

            // The outro's room is narrowed by 128 units on each side.
            inv.SetBossRoomDimensions(this.BossRoom_MinX + 128, this.BossRoom_MaxX - 128);
            inv.HeadType = this.HeadType;
            inv.BackpackType = this.BackpackType;
            inv.IsFacingRight = this.isFacingRight;
            inv.InvaderColour = this.InvaderColour;

            vect = MIRIZOUtility.GetRandomVector2(-20, 20);
            vect *= (float)Game1.RandomNumber.Next(6, 16);
            E_Invader_OutroWeapon iow = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(this.corpseWeaponSpawnPos, vect);
            iow.RotationRad = this.armRotationRad;
            iow.WeaponColour = this.InvaderColour;
            iow.IsFacingRight = this.IsFacingRight;
            iow.WeaponType = this.WeaponType;
            
            return inv;
        }
        /// <summary>
        /// World position for the dropped weapon. A local offset, (-5, -16) for most weapons or
        /// (-10, -1) for the rocket launcher, is scaled by 4 and by transformVector, rotated by the
        /// arm angle, and added to the shoulder.
        /// </summary>
        private Vector2 corpseWeaponSpawnPos
        {
            get
            {
                Vector2 local_weaponSpawnPosition = new Vector2(-5f, -16f);
                if (this.WeaponType == InvaderWeaponType.RocketLauncher)
                {
                    local_weaponSpawnPosition = new Vector2(-10f, -1f);
                }
                return this.shoulderPosition + Vector2.Transform(local_weaponSpawnPosition * 4f * this.transformVector, Matrix.CreateRotationZ(this.armRotationRad));
            }
        }

        /// <summary>
        /// An external attack request skips the Rush roll and goes straight to a standing Attack.
        /// </summary>
        protected override void beginAttack()
        {
            EnemyState = InvaderState.Attack;
        }

        /// <summary>
        /// Forces the Taunt state from phase 0 with its first frame, facing the given way. The
        /// dodge cooldown is refreshed, and onGround is set so the airborne check in Update does
        /// not cancel the taunt.
        /// </summary>
        public void PlayRecoilAnimation(bool isFacingRight)
        {
            Activate();

            this.isFacingRight = isFacingRight;

            this.EnemyState = InvaderState.Taunt;
            attackPhase = 0;
            attackTimer = 0f;
            animFrameBodyX = 0;
            animFrameBodyY = 3;

            animate_head_lookForward();
            animate_arm_defaultRotation();

            this.dodgeCooldownTimer = MIRIZODifficultyEngine.GetValue(_dodgeCooldown);
            onGround = true;
        }

        /// <summary>
        /// Each table is indexed by difficulty through MIRIZODifficultyEngine.GetValue, with four
        /// entries from lowest to highest.
        /// </summary>
        int[] _health = new int[] { 210, 225, 250, 300 };

        int[] _damage = new int[] { 10, 10, 10, 10 };

        #region Rushing
        /// <summary>
        /// Lower and upper bounds, in ms, for the Idle wait rolled in Idle phase 0.
        /// </summary>
        int[] _idleTimeMin = new int[] { 800, 600, 400, 50 };

        int[] _idleTimeMax = new int[] { 1600, 1250, 1000, 250 };

        /// <summary>
        /// Weight for choosing Rush over a standing Attack when Idle ends.
        /// </summary>
        int[] _idleChanceOfJump = new int[] { 0, 10, 50, 50 };


        /// <summary>
        /// Sets the volley size for standing attacks and dodge landings. It also sets the limit on
        /// mid-air Rush shots, which run while shotCounter stays above its negative.
        /// </summary>
        int[] _customShotCount = new int[] { 1, 1, 3, 6 };

        /// <summary>
        /// Values of 0 or less leave the gap between shots to the weapon's own cooldown. Positive
        /// values are used with 0 to 39 ms of random jitter added.
        /// </summary>
        int[] _customShotCooldown = new int[] { -1, -1, -1, 64 };

        /// <summary>
        /// Values of 0 or less make customFireWeapon use the shared rifle speed range.
        /// </summary>
        int[] _customOfficerShotSpeed = new int[] { -1, -1, 20, 26 };


        int[] _jumpCountMin = new int[] { 1, 1, 1, 1 };

        /// <summary>
        /// The inclusive upper bound on Rush hops, because the roll adds 1 to it.
        /// </summary>
        int[] _jumpCountMax = new int[] { 1, 1, 2, 3 };

        /// <summary>
        /// Time in ms the boss crouches before the first Rush hop.
        /// </summary>
        int[] _jumpWarmup = new int[] { 250, 200, 175, 150 };

        int[] _jumpPowerMin = new int[] { 20, 20, 20, 20 };

        int[] _jumpPowerMax = new int[] { 30, 30, 25, 25 };

        /// <summary>
        /// Pause in ms on the ground after the last Rush landing, before the Attack state.
        /// </summary>
        int[] _jumpCooldown = new int[] { 50, 96, 125, 125 };


        /// <summary>
        /// Recovery time in ms after a standing volley, before Idle.
        /// </summary>
        int[] _shootCooldown = new int[] { 400, 400, 400, 400 };

        /// <summary>
        /// When true, the boss also shoots during the final Rush leap. Dodge jumps become a fixed
        /// height, with no small jumps, and the landing volley starts after 250 ms.
        /// </summary>
        bool[] _shootDuringJump = new bool[] { false, false, false, true };
        #endregion
        #region Dodging
        /// <summary>
        /// Weight for flipping the dodge direction after facing the attack. The wall checks still
        /// apply afterward.
        /// </summary>
        int[] _dodgeChanceOfOppositeDodge = new int[] { 40, 40, 40, 40 };

        /// <summary>
        /// Time in ms after the dodge take-off before the row 4 unfurl frames start counting down.
        /// </summary>
        int[] _dodgeUnfurlDelay = new int[] { 250, 250, 250, 250 };

        /// <summary>
        /// Minimum gap in ms after a dodge before the next dodge check.
        /// </summary>
        int[] _dodgeCooldown = new int[] { 50, 50, 50, 50 };


        /// <summary>
        /// Range of upward speed for the jump that ends a roll, unless shooting during jumps fixes
        /// it at 28.
        /// </summary>
        int[] _dodgeJumpPowerMin = new int[] { 24, 24, 25, 24 };

        int[] _dodgeJumpPowerMax = new int[] { 30, 30, 30, 30 };

        /// <summary>
        /// Weight for the 75 percent small jump that skips the landing volley. It is used only when
        /// the boss does not shoot during jumps.
        /// </summary>
        int[] _dodgeChanceOfSmallJump = new int[] { 80, 50, 25, 15 };
        #endregion
    }
}
