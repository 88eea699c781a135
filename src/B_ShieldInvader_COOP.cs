/*
 * Runs a co-op shield invader boss as a per-frame state machine with four states: idle, rush
 * (hopping across the boss room), attack (one huge bullet) and taunt. EnemyState selects the
 * state, while attackPhase and attackTimer serve as each state's shared step counter and clock.
 * Update picks a target player by reflect colour, runs the current state and lets the base class
 * move the body. It then scans for the target's recent fire and incoming player bullets and swings
 * a shield arm toward them. Three shield hitboxes follow points along that rotated arm, and Draw
 * renders the arm in two layers over the base body.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Adds a second, shield-holding arm with three hitboxes of its own on top of the invader body,
    /// arm and hitboxes inherited from E_InvaderBase.
    /// </summary>
    public class B_ShieldInvader_COOP : E_InvaderBase
    {
        /// <summary>
        /// Per-difficulty tables, indexed by MIRIZODifficultyEngine.GetValue. The last column
        /// idles far shorter (100–250 ms against 1500–2100 ms).
        /// </summary>
        private int[] _health = new int[] { 80, 80, 80, 80, };
        /// <summary>
        /// Contact damage per difficulty, read once in the constructor and again in Initialize.
        /// </summary>
        private int[] _damage = new int[] { 10, 10, 10, 10, };
        /// <summary>
        /// Random idle length bounds in milliseconds; Random.Next excludes the upper bound, so the
        /// first column yields 1500 to 2099 ms.
        /// </summary>
        private int[] _idleTimeMin = new int[] { 1500, 1500, 1500, 100, };
        private int[] _idleTimeMax = new int[] { 2100, 2100, 2100, 250, };
        /// <summary>
        /// Shield hitboxes are created in Initialize and moved onto the shield arm at the end of
        /// every Update.
        /// </summary>
        private EnemyHitbox hb_shieldT = null;
        private EnemyHitbox hb_shieldM = null;
        private EnemyHitbox hb_shieldB = null;
        /// <summary>
        /// Boss room bounds default to 0..9999 until SetBossRoomDimensions supplies the real room.
        /// </summary>
        private int bossRoom_MinX = 0, bossRoom_MinY = 0;
        private int bossRoom_MaxX = 9999, bossRoom_MaxY = 9999;
        /// <summary>
        /// Rush tables: crouch time before the first hop, inclusive range of hops per rush, and the
        /// pause after landing before the rush turns into an attack.
        /// </summary>
        private int[] _jumpWarmUp = new int[] { 250, 200, 175, 150, };
        private int[] _jumpCountMin = new int[] { 1, 1, 1, 1, };
        private int[] _jumpCountMax = new int[] { 1, 1, 2, 3, };
        private int[] _jumpCooldown = new int[] { 500, 400, 250, 150, };
        /// <summary>
        /// Bullets farther than this many pixels are ignored, and half of it sets the length of the
        /// aim vector in shieldThisAttack.
        /// </summary>
        private const int SHIELD_RADIUS = 1024;
        private const int SHIELD_COOLDOWN = 500;
        /// <summary>
        /// Above zero while the shield is raised; Update counts it down and it switches the
        /// shoulder position, backpack drawing and airborne frames.
        /// </summary>
        private float shieldCooldownTimer = 0f;
        private Vector2 desiredShieldAimVector = Vector2.Zero;
        private float shieldArmRotationRad = MathHelper.ToRadians(90f);
        private SpriteEffects spriteEffectsShield = SpriteEffects.None;
        /// <summary>
        /// The two most recent results of GetRandomEnemyState, newest first, stored as ints; both
        /// start at 0.
        /// </summary>
        private int[] pastEnemyStates = new int[2];
        public B_ShieldInvader_COOP() : base()
        {
            // Boss health is the difficulty value scaled by the global boss modifier, e.g. 80 ×
            // 1.5 gives 120; the cast truncates any fraction.
            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            alwaysUpdate = true;
        }

        /// <summary>
        /// Reports a state only when the last two picks were the same state; otherwise it reports
        /// 0.
        /// </summary>
        private int StaleEnemyState { get { if (pastEnemyStates[0] == pastEnemyStates[1]) { return pastEnemyStates[0]; } return 0; } }
        private InvaderState LastEnemyState { get { return (InvaderState)pastEnemyStates[0]; } }
        /// <summary>
        /// Picks a state in the inclusive range minState..maxState and pushes it onto the two-entry
        /// history.
        /// </summary>
        private InvaderState GetRandomEnemyState(int minState, int maxState, bool allowRepeats)
        {
            InvaderState newState = LastEnemyState;
            // With repeats allowed, a state may come up twice in a row but not a third time,
            // because a roll matching StaleEnemyState is redrawn; when the last two picks differ,
            // that value is 0.
            if (allowRepeats)
            {
                newState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)newState == StaleEnemyState)
                {
                    newState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Without repeats, it rerolls up to 32 times to move away from the last pick; if
                // every roll matches, the last state is returned again. newState starts equal to
                // the last pick, so at least one roll always happens.
                int i = 32;
                while (newState == LastEnemyState && i > 0)
                {
                    i--;
                    newState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            pastEnemyStates[1] = pastEnemyStates[0];
            pastEnemyStates[0] = (int)newState;
            return newState;
        }
        public int BossRoom_MinX { get { return bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return bossRoom_MaxY; } }
        /// <summary>
        /// Midpoint via Lerp at 0.5, truncated to int; with the default 0..9999 bounds this gives
        /// 4999.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)(MathHelper.Lerp(BossRoom_MinX, (float)BossRoom_MaxX, 0.5f)); } }
        public int BossRoom_CenterY { get { return (int)(MathHelper.Lerp(BossRoom_MinY, (float)BossRoom_MaxY, 0.5f)); } }
        public int BossRoom_Width { get { return (BossRoom_MaxX - BossRoom_MinX); } }
        public int BossRoom_Height { get { return (BossRoom_MaxY - BossRoom_MinY); } }
        /// <summary>
        /// Virtual so a derived boss can react to the bounds; the room centre and the rush wall
        /// margins are read from these values.
        /// </summary>
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            bossRoom_MinX = minX;
            bossRoom_MaxX = maxX;
            bossRoom_MinY = minY;
            bossRoom_MaxY = maxY;
        }
        public override void Initialize()
        {
            // Recomputed here as well as in the constructor so the difficulty in effect at
            // initialisation is the one applied.
            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            // Each shield hitbox is 80×80 and owned by this invader.
            hb_shieldT = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            hb_shieldM = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            hb_shieldB = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            HeadType = InvaderHeadType.Default;
            backpackType = InvaderBackpackType.Shield;
            WeaponType = InvaderWeaponType.RocketLauncher;
            // The base is initialised after head, backpack and weapon are chosen and before the
            // starting state is set.
            base.Initialize();
            // Starting in phase 1 with a 500 ms timer skips the random idle roll, so the first
            // attack comes after half a second.
            EnemyState = InvaderState.Idle;
            attackTimer = 500f;
            attackPhase = 1;
            pointWorth = 250;
        }
        /// <summary>
        /// Decides whether to raise the shield this frame, and does nothing once the shield has
        /// been knocked off.
        /// </summary>
        private void checkForAttacks_toShield(float elapsedTimeMilliseconds)
        {
            if (backpackType != InvaderBackpackType.Shield)
            {
                return;
            }
            if (PlayerTarget != null)
            {
                // A non-zero weapon cooldown on the target counts as recent fire; within 640 px
                // that alone raises the shield, and the return skips the bullet scan.
                if (PlayerTarget.WeaponEngine.CooldownTimer != 0f)
                {
                    Vector2 diff = PlayerTarget.Center - Center;
                    if (diff.Length() < 640f)
                    {
                        Vector2 attackDirection = MIRIZOUtility.NormalizedVectorFacingTarget(PlayerTarget.Center, Center);
                        shieldThisAttack(attackDirection, PlayerTarget);
                        return;
                    }
                }
            }
            List<PlayerBullet> activeBullets = MIRIZOEntityEngine.FindAllActive<PlayerBullet>();
            foreach (PlayerBullet b in activeBullets)
            {
                Vector2 diff = b.Center - Center;
                // Only bullets within SHIELD_RADIUS of the centre are considered.
                if (diff.Length() > SHIELD_RADIUS)
                {
                    continue;
                }
                // A dot product of at least 0.85 between the bullet's heading and the
                // bullet-to-invader direction keeps bullets within roughly 32° of a direct
                // approach.
                float angleThreshold = 0.85f;
                Vector2 desiredVector = MIRIZOUtility.NormalizedVectorFacingTarget(b.Center, Center);
                Vector2 actualVector = MIRIZOUtility.SafeNormalize(b.Velocity);
                float angle = Vector2.Dot(desiredVector, actualVector);
                if (angle < angleThreshold)
                {
                    continue;
                }
                // A bullet is skipped only when both it and the boss have a known player and the
                // two differ; ownerless bullets always count.
                if (b.Owner != null)
                {
                    if (PlayerTarget != null)
                    {
                        if (b.Owner != PlayerTarget)
                        {
                            continue;
                        }
                    }
                }
                // Every qualifying bullet calls shieldThisAttack, so the last one in the list sets
                // the final aim direction.
                shieldThisAttack(MIRIZOUtility.SafeNormalize(b.Velocity), b.Owner);
            }
        }
        private void shieldThisAttack(Vector2 attackDirection, Player playerWhoAttacked)
        {
            // Standing near the floor (bottom within 64 px of the room's lower bound), a mostly
            // horizontal attack (|X| > 0.95) has its Y dropped, so the shield is held level
            // instead of tilted.
            if (OnGround)
            {
                if (MaxY > BossRoom_MaxY - 64)
                {
                    if (Math.Abs(attackDirection.X) > 0.95f)
                    {
                        attackDirection.Y = 0;
                        attackDirection = MIRIZOUtility.SafeNormalize(attackDirection);
                    }
                }
            }
            
            // The two points differ only by attackDirection scaled to half of SHIELD_RADIUS (512
            // px), so this aim vector follows the attack direction.
            desiredShieldAimVector = MIRIZOUtility.NormalizedVectorFacingTarget(shieldShoulderPosition, shieldShoulderPosition - (attackDirection * SHIELD_RADIUS / 2f));
            // The arm snaps straight to the new aim only when the shield was down; otherwise
            // Update swings it there gradually.
            if (shieldCooldownTimer <= 0f)
            {
                shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(desiredShieldAimVector);
            }
            // Each detected attack restarts the 500 ms raise window.
            shieldCooldownTimer = 1f * SHIELD_COOLDOWN;
        }
        /// <summary>
        /// Shield shoulder point in world space; the sprite-pixel offsets are scaled ×4 to match
        /// the draw scale and multiplied by transformVector.
        /// </summary>
        private Vector2 shieldShoulderPosition
        {
            get
            {
                if (shieldCooldownTimer <= 0f)
                {
                    // With the shield down, this returns a point far off-screen, which also parks
                    // the three shield hitboxes there.
                    return new Vector2(-9999f);
                }
                // Row 2 is the airborne row set in Update; column 1 (falling) lifts the shoulder
                // one pixel higher than the other airborne frames.
                if (animFrameBodyY == 2)
                {
                    if (animFrameBodyX == 1)
                    {
                        return bodyPosition + (new Vector2(-4f, -5f) * 4f * transformVector);
                    }
                    return bodyPosition + (new Vector2(-4f, -4f) * 4f * transformVector);
                }
                // Frame (5,0) is the rush crouch, which shifts the shoulder down and forward.
                if (animFrameBodyY == 0)
                {
                    if (animFrameBodyX == 5)
                    {
                        return bodyPosition + (new Vector2(1f, 4f) * 4f * transformVector);
                    }
                }
                return bodyPosition + (new Vector2(-3f, 0f) * 4f * transformVector);
            }
        }
        /// <summary>
        /// The three shield hitboxes sit 12 sprite pixels (48 world px) apart along the shield, 16
        /// sprite pixels out from the shoulder, rotated with the arm; at zero rotation and
        /// transformVector (1,1), the middle one is at shoulder + (-8, -64).
        /// </summary>
        private Vector2 hitboxPosition_shieldT
        {
            get
            {
                return shieldShoulderPosition + Vector2.Transform(new Vector2(-14f, -16f) * 4f * transformVector, Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }
        private Vector2 hitboxPosition_shieldM
        {
            get
            {
                return shieldShoulderPosition + Vector2.Transform(new Vector2(-2f, -16f) * 4f * transformVector, Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }
        private Vector2 hitboxPosition_shieldB
        {
            get
            {
                return shieldShoulderPosition + Vector2.Transform(new Vector2(10f, -16f) * 4f * transformVector, Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Activity, weight, head and weapon are re-asserted every frame before the state logic
            // runs.
            isActive = true;
            weight = 2f;
            headType = InvaderHeadType.Default;
            weaponType = InvaderWeaponType.RocketLauncher;

            #region Consider identical attack types
            // In co-op, when both players share an attack type or either is unreflectable, colour
            // matching cannot separate them, so yellow invaders take player two and all others
            // take player one.
            if (Game1.IsCoop == true && (Game1.Player.AttackType == Game1.PlayerTwo.AttackType || Game1.Player.AttackType == ReflectType.Unreflectable || Game1.PlayerTwo.AttackType == ReflectType.Unreflectable))
            {
                if (InvaderColour == Bleed_II.ReflectType.Yellow)
                {
                    SetPlayerTarget(Game1.PlayerTwo);
                }
                else
                {
                    SetPlayerTarget(Game1.Player);
                }
            }
            else
            #endregion
            {
                GetNewPlayerTarget_MatchingReflectType(InvaderColour);
            }
            // Set before the state machine and again after base.Update.
            invincible = true;
            switch (EnemyState)
            {
                case (InvaderState.Idle):
                    {
                        #region InvaderState.Idle
                        // Turns to face the player only when the player is fully past one side of
                        // the body bounds, so small moves in front of it do not flip it.
                        if (PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }
                        ReflectType = ReflectType.Unreflectable;
                        genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12f);
                        velocity.X = 0;
                        // Phase 0 rolls a difficulty-based idle time, phase 1 counts it down and
                        // clamps it at zero, and phase 2 hands over to Attack.
                        if (attackPhase == 0)
                        {
                            attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleTimeMin), MIRIZODifficultyEngine.GetValue(_idleTimeMax));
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
                            EnemyState = InvaderState.Attack;
                        }
                        animate_arm_aimAtPlayer();
                        animate_head_lookAtPlayer();
                        #endregion
                        break;
                    }
                case (InvaderState.Rush):
                    {
                        #region InvaderState.Rush
                        if (PlayerTarget.Center.X < MinX)
                        {
                            isFacingRight = false;
                        }
                        if (PlayerTarget.Center.X > MaxX)
                        {
                            isFacingRight = true;
                        }
                        ReflectType = ReflectType.Unreflectable;
                        // Heavier while rushing than the weight of 2 set at the top of Update.
                        weight = 3f;

                        // Keeps the centre at least 256 px inside each room wall and cancels
                        // horizontal speed whenever the centre is inside that margin.
                        int bossRoomWallCheck = 256;
                        if (center.X < (BossRoom_MinX + bossRoomWallCheck) || center.X > (BossRoom_MaxX - bossRoomWallCheck))
                        {
                            velocity.X *= 0f;
                        }
                        center.X = MathHelper.Clamp(center.X, (BossRoom_MinX + bossRoomWallCheck), (BossRoom_MaxX - bossRoomWallCheck));
                        // Phase 0 crouches for the difficulty warm-up, then uses shotTimer as a
                        // direction flag: +999 hops right, and -999 (when right of the room
                        // centre) hops left, so the rush heads toward the middle.
                        if (attackPhase == 0)
                        {
                            velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_jumpWarmUp))
                            {
                                shotTimer = 999f;
                                if (Center.X > BossRoom_CenterX)
                                {
                                    shotTimer = -999f;
                                }
                                // Hop count is inclusive of the table maximum because of the +1,
                                // e.g. 1 to 3 on the last difficulty column.
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_jumpCountMin), MIRIZODifficultyEngine.GetValue(_jumpCountMax) + 1);
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);
                            attackTimer += elapsedTimeMilliseconds;
                            // After a 50 ms crouch, the final hop (shotCounter ≤ 1) is a big leap
                            // of 12–19 px X and -30 Y; earlier hops are small, with 4–9 px X and
                            // 8–14 px up.
                            if (attackTimer >= 50f)
                            {
                                if (shotCounter <= 1)
                                {
                                    velocity = new Vector2(Game1.RandomNumber.Next(12, 20), -30f);
                                    if (shotTimer < 0f)
                                    {
                                        velocity.X *= -1f;
                                    }
                                }
                                else
                                {
                                    velocity = new Vector2(Game1.RandomNumber.Next(4, 10), -Game1.RandomNumber.Next(8, 15));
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
                            // Phase 2 waits for landing and counts the hop as used.
                            if (OnGround == true)
                            {
                                shotCounter--;
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            if (OnGround == true)
                            {
                                velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                                genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);
                                attackPhase++;
                                attackTimer = 0f;

                                // Remaining hops loop back to phase 1 only while the centre is
                                // more than 384 px (1.5 × 256) from both walls; otherwise the rush
                                // ends early in phase 4.
                                if (shotCounter > 0)
                                {
                                    if (Center.X > BossRoom_MinX + (bossRoomWallCheck * 1.5f))
                                    {
                                        if (Center.X < BossRoom_MaxX - (bossRoomWallCheck * 1.5f))
                                        {
                                            attackPhase = 1;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Phase 4 slides to a stop and waits out the difficulty cooldown
                            // before attacking.
                            velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_jumpCooldown))
                            {
                                EnemyState = InvaderState.Attack;
                            }
                        }
                        animate_arm_defaultRotation();
                        animate_head_lookAtPlayer();
                        #endregion
                        break;
                    }

                case (InvaderState.Attack):
                    {
                        #region InvaderState.Attack
                        // The attack pose is body frame (6,0) with no horizontal movement.
                        velocity.X = 0f;
                        animFrameBodyX = 6;
                        animFrameBodyY = 0;
                        if (attackPhase == 0)
                        {
                            velocity.X = 0f;
                            shotCounter = 0;
                            shotTimer = 0f;
                            // The warm-up length and shot count come from the base weapon helpers.
                            attackTimer = getWeaponWarmup();
                            shotCounter = getWeaponShotCount();
                            // During the warm-up the invader takes its own colour as reflect type,
                            // so this is the only phase when it is not unreflectable.
                            ReflectType = InvaderColour;
                            MIRIZOAudioEngine.PlaySound("Invader Attack Warning", Center);
                            shotTimer = 0f;
                            attackPhase++;
                        }
                        else if (attackPhase == 1)
                        {
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();
                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0f)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            animate_arm_aimAtPlayer();
                            animate_head_lookAtPlayer();
                            ReflectType = ReflectType.Unreflectable;
                            // shotTimer was set to 0 in phase 0, so the single bullet fires on the
                            // first frame of this phase.
                            shotTimer -= elapsedTimeMilliseconds;
                            if (shotTimer <= 0f)
                            {
                                // The bullet leaves the muzzle at 11 px per frame along the arm's
                                // forward vector and carries the invader's colour, so the matching
                                // player can reflect it.
                                EB_ShieldInvader_SpecialHugeBullet b = MIRIZOEntityEngine.MakeGenericEntity<EB_ShieldInvader_SpecialHugeBullet>(muzzlePosition, armForwardVector * 11f);
                                b.ReflectType = InvaderColour;
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", Center, 1f, -99f, true);
                                Enemy.MakeBulletParticle(muzzlePosition, armForwardVector, BulletStyle.Ball256, InvaderColour);
                                // Firing on the ground leads into the taunt; firing in the air
                                // goes straight back to idle.
                                if (OnGround == true)
                                {
                                    EnemyState = InvaderState.Taunt;
                                }
                                else
                                {
                                    EnemyState = InvaderState.Idle;
                                }
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        #endregion
                        break;
                    }
                case (InvaderState.Taunt):
                    {
                        #region InvaderState.Taunt
                        // The taunt plays row 3: frames 0 to 3 at one step per 41 ms, a 75 ms hold
                        // on frame 3, then the same steps in reverse, about 360 ms in total.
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
                            // Stepping below frame 0 marks the end of the rewind; the frame is
                            // clamped back and control returns to Idle.
                            if (animFrameBodyX < 0)
                            {
                                animFrameBodyX = 0;
                                EnemyState = InvaderState.Idle;
                            }
                        }
                        animate_arm_defaultRotation();
                        animate_head_lookForward();
                        #endregion
                        break;
                    }
                default:
                    {
                        #region _
                        EnemyState = InvaderState.Idle;
                        break;
                        #endregion
                    }
            }
            base.Update(elapsedTimeMilliseconds);
            invincible = true;
            blocksBigShots = true;
            // Forcing the timer to 999 each frame keeps the guard block below running every frame;
            // a detected attack in the next call lowers it to 500 first.
            shieldCooldownTimer = 999f;
            checkForAttacks_toShield(elapsedTimeMilliseconds);
            if (shieldCooldownTimer > 0f)
            {
                isActive = true;
                // Raising the shield cuts a taunt short and returns to Idle in its countdown phase
                // with a random 500–1499 ms wait.
                if (EnemyState == InvaderState.Taunt)
                {
                    EnemyState = InvaderState.Idle;
                    attackPhase = 1;
                    attackTimer = Game1.RandomNumber.Next(SHIELD_COOLDOWN, 1500);
                }
                if (OnGround == true)
                {
                    // On the ground the guard pose (6,0) replaces any frame other than the rush
                    // crouch (5,0), and horizontal drift stops.
                    if (animFrameBodyX != 5 || animFrameBodyY != 0)
                    {
                        velocity.X = 0f;
                        animFrameBodyX = 6;
                        animFrameBodyY = 0;
                    }
                }
                shieldCooldownTimer -= elapsedTimeMilliseconds;
                #region Left Swing!
                // vec is the arm's current pointing direction; reach blends it toward the desired
                // aim by 12.5% per frame on the ground and 20% in the air, both scaled by game
                // speed.
                Vector2 vec = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotationRad));
                Vector2 reach = Vector2.Lerp(vec, desiredShieldAimVector, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                if (OnGround == false)
                {
                    reach = Vector2.Lerp(vec, desiredShieldAimVector, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                }
                shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(reach);
                shieldArmRotationRad = armRotationRad;
                // reach's horizontal sign, with a ±0.1 dead zone, picks the shield's mirroring and
                // the body's facing; inside the dead zone the previous mirroring stays.
                if (reach.X > 0.1f)
                {
                    spriteEffectsShield = SpriteEffects.None;
                }
                if (reach.X < -0.1f)
                {
                    spriteEffectsShield = SpriteEffects.FlipHorizontally;
                }
                if (spriteEffectsShield == SpriteEffects.None)
                {
                    isFacingRight = true;
                }
                else
                {
                    isFacingRight = false;
                }
                #endregion
                animate_head_lookAtPlayer();
                // The main arm copies the shield arm's rotation and mirroring, so both draw as one
                // raised arm.
                armRotationRad = shieldArmRotationRad;
                spriteEffectsArm = spriteEffectsShield;
                blocksBigShots = true;
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), MIRIZOUtility.SafeNormalize(reach)) > 0.25f)
                {
                    invincible = true;
                }
            }
            if (shieldCooldownTimer > 0f)
            {
                // With the shield raised, the backpack is hidden, because the shield is drawn on
                // the arm instead.
                suppressBackpackDrawing = true;
            }
            // The hitboxes are moved after all rotation changes this frame, so they match what
            // Draw will show.
            hb_shieldT.Teleport(hitboxPosition_shieldT);
            hb_shieldM.Teleport(hitboxPosition_shieldM);
            hb_shieldB.Teleport(hitboxPosition_shieldB);

            if (OnGround == false)
            {
                // Every state except Rush restarts from phase 0 with a cleared timer while
                // airborne; Rush keeps its phase because its hops rely on it across the jump.
                if (EnemyState != InvaderState.Rush)
                {
                    velocity.X = MathHelper.Lerp(velocity.X, 0f, 0.01f * MIRIZOTimeEngine.TimeSpeed);
                    attackPhase = 0;
                    attackTimer = 0f;
                }
                animFrameBodyY = 2;
                // Airborne column 2 is near the apex (|Y speed| < 3), 0 is rising and 1 is
                // falling; adding 7 selects the shield-holding variants.
                if (Math.Abs(Velocity.Y) < 3f)
                {
                    animFrameBodyX = 2;
                }
                else
                {
                    if (Velocity.Y < 0f)
                    {
                        animFrameBodyX = 0;
                    }
                    else
                    {
                        animFrameBodyX = 1;
                    }
                }
                if (shieldCooldownTimer > 0f)
                {
                    animFrameBodyX += 7;
                }
                animate_arm_defaultRotation();
            }
            // The body hitboxes are made invincible every frame.
            hb_B.Invincible = true;
            hb_M.Invincible = true;
            hb_T.Invincible = true;
        }
        protected override void beginAttack()
        {
            EnemyState = InvaderState.Attack;
        }
        /// <summary>
        /// When killed by a player, the invader fires a giant burst of unreflectable bullets before
        /// the base death runs, and records the defeat message after it.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            if (killedByPlayer == true)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            base.die(killedByPlayer);
            if (killedByPlayer == true)
            {
                GALVEVIAMessageRecorder.Record_Exhibition("Defeated " + ToString() + "!", true);
            }
        }
        protected override Enemy spawnCorpse()
        {
            // The corpse is flung 8–12 px up and 8–12 px sideways, away from the target player,
            // and faces the opposite way to its flight.
            Vector2 randomVec = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
            if (PlayerTarget.Center.X > Center.X)
            {
                randomVec.X *= -1f;
            }
            if (randomVec.X > 0f)
            {
                isFacingRight = false;
            }
            else
            {
                isFacingRight = true;
            }
            B_ShieldInvader_Outro b = MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_Outro>(Center, randomVec);
            // The corpse gets the room's X bounds inset by 128 px on each side.
            b.SetBossRoomDimensions(BossRoom_MinX + 128, BossRoom_MaxX - 128);
            b.HeadType = HeadType;
            b.BackpackType = BackpackType;
            b.IsFacingRight = isFacingRight;
            b.InvaderColour = InvaderColour;
            
            // The dropped weapon is thrown separately in a random direction scaled by 6–15 and
            // keeps the arm's rotation; only the body corpse is returned.
            randomVec = (MIRIZOUtility.GetRandomVector2(-20, 20) * (float)Game1.RandomNumber.Next(6, 16));
            E_Invader_OutroWeapon w = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(corpseWeaponSpawnPos, randomVec);
            w.RotationRad = armRotationRad;
            w.WeaponColour = InvaderColour;
            w.IsFacingRight = IsFacingRight;
            w.WeaponType = WeaponType;
            return b;
        }
        private Vector2 corpseWeaponSpawnPos
        {
            get
            {
                // Rocket launchers use a different grip offset; the offset is scaled ×4, mirrored
                // by transformVector and rotated with the arm around the main shoulder.
                Vector2 offset = new Vector2(-5f, -16f);
                if (WeaponType == InvaderWeaponType.RocketLauncher)
                {
                    offset = new Vector2(-10f, -1f);
                }
                return shoulderPosition + Vector2.Transform(offset * 4f * transformVector, Matrix.CreateRotationZ(armRotationRad));
            }
        }
        public override void WasHitByExplosion(Vector2 attackPosition)
        {
            // Only an invader still carrying its shield reacts; the explosion knocks the shield
            // off.
            if (BackpackType != InvaderBackpackType.Shield)
            {
                return;
            }
            // The body turns toward the blast when it lands fully past one side of the body.
            if (attackPosition.X < MinX)
            {
                isFacingRight = false;
            }
            if (attackPosition.X > MaxX)
            {
                isFacingRight = true;
            }
            Vector2 randomVec = MIRIZOUtility.GetRandomVector2(10, 20) * (float)Game1.RandomNumber.Next(20, 30);
            // The loose shield's X velocity is mirrored when the invader faces right.
            if (IsFacingRight)
            {
                randomVec.X *= -1f;
            }
            // The loose shield appears at the middle shield hitbox, keeps the arm rotation and
            // colour, and the invader drops its backpack, lowers the shield and starts a taunt.
            E_Invader_OutroShield w = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroShield>(hb_shieldM.Center, randomVec);
            w.RotationRad = armRotationRad;
            w.ShieldColour = InvaderColour;
            w.IsFacingRight = IsFacingRight;
            MIRIZOAudioEngine.PlaySound("Invader Death", Center);
            BackpackType = InvaderBackpackType.None;
            EnemyState = InvaderState.Taunt;
            shieldCooldownTimer = 0f;
            // When this flag is set, losing the shield is lethal: invincibility is dropped and
            // 9999 damage is applied.
            if (SHIELD_INVADERS_DIE_WITHOUT_SHIELD == true)
            {
                invincible = false;
                TakeDamage(9999, -1, Vector2.Zero);
            }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            // The shield arm is drawn from two 52×34 regions of the sheet: the first untinted, the
            // second tinted with the reflect colour. Both pivot at (26,31) and are scaled ×4
            // around the shield shoulder.
            spriteBatch.Draw(spriteSheet, shieldShoulderPosition, new Rectangle((TEXTURE_X_OFFSET + 256), 328, 52, 34), Color.White, shieldArmRotationRad, new Vector2(26f, 31f), 4f, spriteEffectsShield, 0f);
            spriteBatch.Draw(spriteSheet, shieldShoulderPosition, new Rectangle((TEXTURE_X_OFFSET + 256), 362, 52, 34), WeaponReflectColor, shieldArmRotationRad, new Vector2(26f, 31f), 4f, spriteEffectsShield, 0f);
            // The three shield hitboxes are drawn only when the hitbox cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes == true)
            {
                hb_shieldT.Draw(spriteBatch);
                hb_shieldM.Draw(spriteBatch);
                hb_shieldB.Draw(spriteBatch);
            }
        }
    }
}
