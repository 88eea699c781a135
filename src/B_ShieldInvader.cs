/*
 * Runs a boss enemy as a state machine in Update: Idle counts down, Rush makes one or more jumps
 * toward the room centre, Attack fires one huge bullet, and Taunt plays a short animation before
 * returning to Idle. The states share the base class's attackPhase, attackTimer, shotTimer and
 * shotCounter fields, and each state resets them as it hands over. After base.Update,
 * checkForAttacks_toShield looks for nearby firing players and incoming bullets. Each threat it
 * finds calls shieldThisAttack, which sets a target aim and refills shieldCooldownTimer. While
 * that timer is positive, the shield arm eases toward the aim, ground movement stops and the boss
 * can become invincible. Three hitboxes follow the rotated shield every frame, and the room bounds
 * from SetBossRoomDimensions clamp the rush and are passed on to the corpse.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_ShieldInvader : E_InvaderBase
    {
        // Gets set by SetBossRoomDimensions(), depending on the overworld the invader is being used in.
        private int bossRoom_MinX;
        /// <summary>
        /// Until SetBossRoomDimensions is called, the room spans 0 to 9999 on each axis, so
        /// BossRoom_CenterX is (int)4999.5 = 4999.
        /// </summary>
        private int bossRoom_MaxX = 9999;
        private int bossRoom_MinY;
        private int bossRoom_MaxY = 9999;

        /// <summary>
        /// The three shield hitboxes are created in Initialize, so Initialize must run before
        /// Update, WasHitByExplosion or Draw touch them.
        /// </summary>
        private EnemyHitbox hb_shieldT;
        private EnemyHitbox hb_shieldM;
        private EnemyHitbox hb_shieldB;

        /// <summary>
        /// Only incoming bullets are checked against this radius; nearby firing players use a
        /// separate 640-unit check.
        /// </summary>
        private const int SHIELD_RADIUS = 1024;
        /// <summary>
        /// Milliseconds the shield stays raised after the latest detected threat. Each detection
        /// resets the timer to this value, so a steady stream of shots keeps the shield up.
        /// </summary>
        private const int SHIELD_COOLDOWN = 500;

        /// <summary>
        /// A value above zero means the boss is shielding. It also controls whether
        /// shieldShoulderPosition returns a real point or the far-away parking spot.
        /// </summary>
        private float shieldCooldownTimer;
        private Vector2 desiredShieldAimVector = Vector2.Zero;
        /// <summary>
        /// Rotating (0,-1) by this angle, as Update does, gives (1,0) until the first threat sets a
        /// new angle.
        /// </summary>
        private float shieldArmRotationRad = MathHelper.ToRadians(90f);
        private SpriteEffects spriteEffectsShield;

        /// <summary>
        /// Each tuning table holds four entries, and every read goes through
        /// MIRIZODifficultyEngine.GetValue.
        /// </summary>
        private int[] _health = { 80, 80, 80, 80 };
        private int[] _damage = { 10, 10, 10, 10 };
        /// <summary>
        /// A value of -1 means no override, because the firing code only replaces the rocket speed
        /// when this value is above zero.
        /// </summary>
        private int[] _overrideShotSpeed = { -1, -1, -1, 26 };
        private bool[] _fireDuringJump = { false, false, false, true };
        /// <summary>
        /// Random.Next treats the upper bound as exclusive, so the first entry gives idle times
        /// from 1250 to 1499 ms.
        /// </summary>
        private int[] _idleTimeMin = { 1250, 750, 250, 50 };
        private int[] _idleTimeMax = { 1500, 1000, 500, 150 };
        private int[] _jumpWarmUp = { 250, 200, 175, 80 };
        private int[] _jumpCountMin = { 1, 1, 1, 1 };
        /// <summary>
        /// Jump counts are drawn with max + 1, so this range is inclusive; the last entry gives 1
        /// to 3 jumps.
        /// </summary>
        private int[] _jumpCountMax = { 1, 1, 2, 3 };
        private int[] _jumpCooldown = { 500, 400, 250, 50 };

        public B_ShieldInvader()
            : base()
        {
            // Health and damage are computed here and again in Initialize, so both are set even if
            // Initialize is never called.
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(this._damage);

            this.alwaysUpdate = true;
        }

        /// <summary>
        /// Index 0 holds the most recently picked state and index 1 the one before it;
        /// GetRandomEnemyState shifts them on every pick.
        /// </summary>
        int[] pastEnemyStates = new int[2];
        private int StaleEnemyState
        {
            // Returns the state only when the same state was picked twice in a row, for example
            // [3,3] gives 3; otherwise it returns 0.
            get
            {
                if (this.pastEnemyStates[0] == this.pastEnemyStates[1])
                { return this.pastEnemyStates[0]; }
                return 0;
            }
        }
        private InvaderState LastEnemyState
        { get { return (InvaderState)this.pastEnemyStates[0]; } }

        // Gets a random "EnemyState" (InvaderState) from the provided state indeces.
        private InvaderState GetRandomEnemyState(int minState, int maxState, bool allowRepeats)
        {
            // If no new pick is made, the result starts as the last state.
            InvaderState returnState = this.LastEnemyState;
            if (allowRepeats)
            {
                // The bounds are inclusive because maxState + 1 is passed. This branch allows one
                // repeat but rerolls until the pick differs from a state that has already appeared
                // twice in a row.
                returnState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)returnState == StaleEnemyState) // Avoid repeated states.
                { returnState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1); }
            }
            else
            {
                // This branch tries at most 32 times to differ from the last state. After that it
                // keeps the final roll, which may still equal the last state, for example when
                // minState equals maxState.
                for (int x = 32; returnState == this.LastEnemyState && x > 0; x--)
                { returnState = (InvaderState)Game1.RandomNumber.Next(minState, maxState + 1); }
            }
            // The history is recorded whichever branch ran, so the next call compares against this
            // result.
            this.pastEnemyStates[1] = this.pastEnemyStates[0];
            this.pastEnemyStates[0] = (int)returnState;
            return returnState;
        }

        public int BossRoom_MinX { get { return this.bossRoom_MinX; } }
        public int BossRoom_MaxX { get { return this.bossRoom_MaxX; } }
        public int BossRoom_MinY { get { return this.bossRoom_MinY; } }
        public int BossRoom_MaxY { get { return this.bossRoom_MaxY; } }
        /// <summary>
        /// The centre is the midpoint, truncated to an int; a room from 0 to 1000 gives 500.
        /// </summary>
        public int BossRoom_CenterX { get { return (int)(MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.5f)); } }
        public int BossRoom_CenterY { get { return (int)(MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.5f)); } }
        /// <summary>
        /// Width and height come straight from the stored bounds, with no check that max exceeds
        /// min.
        /// </summary>
        public int BossRoom_Width { get { return this.BossRoom_MaxX - this.BossRoom_MinX; } }
        public int BossRoom_Height { get { return this.BossRoom_MaxY - this.BossRoom_MinY; } }

        // Used when the Shield Invader boss NPC is created. Different overworlds have different boss room dimensions.
        public virtual void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            // The values are stored as given, and the room-dependent logic in Update and
            // spawnCorpse reads them every frame from then on.
            this.bossRoom_MinX = minX;
            this.bossRoom_MaxX = maxX;
            this.bossRoom_MinY = minY;
            this.bossRoom_MaxY = maxY;
        }

        /// <summary>
        /// Equipment types are assigned before base.Initialize runs; the starting state, timer and
        /// phase are assigned after it.
        /// </summary>
        public override void Initialize()
        {
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(this._damage);

            // Each shield hitbox is 80 by 80. Update moves all three every frame to points along
            // the shield face.
            this.hb_shieldT = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            this.hb_shieldM = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            this.hb_shieldB = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);

            this.HeadType = InvaderHeadType.Default;
            this.backpackType = InvaderBackpackType.Shield;
            this.WeaponType = InvaderWeaponType.RocketLauncher;

            base.Initialize();

            // Starting in Idle phase 1 with a 250 ms timer skips the random idle wait, so the
            // first rush begins about 250 ms after spawning.
            this.EnemyState = InvaderState.Idle;
            this.attackTimer = 250f;
            this.attackPhase = 1;

            this.pointWorth = 250;
        }


        #region ENEMY HITBOX METHODS

        private void checkForAttacks_toShield(float elapsedTimeMilliseconds)
        {
            // Once an explosion has removed the shield (backpackType becomes None), this scan
            // stops and the boss can no longer shield.
            if (this.backpackType != InvaderBackpackType.Shield) { return; }

            /// Check "shield" hitboxes.
            // PlayerOne:
            if (Game1.Player.WeaponEngine.CooldownTimer != 0)
            {
                // A player whose weapon cooldown is running counts as a threat within 640 units.
                // The attack direction runs from the player to the boss, and the early return
                // skips every other check for this frame.
                if ((Game1.Player.Center - this.Center).Length() < 640)
                {
                    this.shieldThisAttack(MIRIZOUtility.NormalizedVectorFacingTarget(Game1.Player.Center, this.Center), Game1.Player);
                    return;
                }
            }

            // PlayerTwo:
            if (Game1.IsCoop && Game1.PlayerTwo.WeaponEngine.CooldownTimer != 0)
            {
                // Player two is only checked when player one did not trigger the shield this
                // frame.
                if ((Game1.PlayerTwo.Center - this.Center).Length() < 640)
                {
                    this.shieldThisAttack(MIRIZOUtility.NormalizedVectorFacingTarget(Game1.PlayerTwo.Center, this.Center), Game1.PlayerTwo);
                    return;
                }
            }

            /// Check active PlayerBullets.
            // Let's get the active bullets in the scene.
            List<PlayerBullet> activePlayerBullets = MIRIZOEntityEngine.FindAllActive<PlayerBullet>();
            foreach (PlayerBullet thisBullet in activePlayerBullets)
            {
                // A laser weaker than strength 3 whose direction lies within about 32 degrees (dot
                // ≥ 0.85) of the line to the boss triggers the shield at any distance. The break
                // then ends the bullet scan.
                if (thisBullet is PlayerBullet_Laser &&
                    ((PlayerBullet_Laser)thisBullet).LaserStrength < 3 && // Laser strength factor.
                    Vector2.Dot(MIRIZOUtility.SafeNormalize(((PlayerBullet_Laser)thisBullet).LaserDirection), MIRIZOUtility.NormalizedVectorFacingTarget(thisBullet.Center, this.Center)) >= 0.85f)
                {
                    this.shieldThisAttack(MIRIZOUtility.SafeNormalize(((PlayerBullet_Laser)thisBullet).LaserDirection), thisBullet.Owner);
                    break;
                }

                if ((thisBullet.Center - this.Center).Length() > SHIELD_RADIUS) { continue; } // Short-circeut for RADIAL distance differences.
                // Ensure this bullet is heading towards the invader.
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(thisBullet.Center, this.Center), MIRIZOUtility.SafeNormalize(thisBullet.Velocity)) < 0.85f) { continue; } // Angle factor.

                // Unlike the laser branch, this does not break. Several bullets can call
                // shieldThisAttack in one frame, and the last one's direction sets the aim.
                this.shieldThisAttack(MIRIZOUtility.SafeNormalize(thisBullet.Velocity), thisBullet.Owner);
            }
        }

        /// <summary>
        /// Turns a detected attack into a shield aim and restarts the shield timer; the per-frame
        /// easing and hitbox moves happen later in Update.
        /// </summary>
        private void shieldThisAttack(Vector2 attackDirection, Player playerWhoAttacked)
        {
            // The attacker becomes the player target, which the invincibility check in Update
            // measures against.
            if (playerWhoAttacked != null)
            { this.SetPlayerTarget(playerWhoAttacked); }

            // When grounded near the floor (MaxY within 64 of BossRoom_MaxY) and the attack is
            // almost horizontal (|X| > 0.95), the vertical part is dropped so the shield points
            // straight across.
            if (this.OnGround && this.MaxY > this.BossRoom_MaxY - 64 && Math.Abs(attackDirection.X) > 0.95f)
            {
                attackDirection.Y = 0f;
                attackDirection = MIRIZOUtility.SafeNormalize(attackDirection);
            }

            // The aim points from the shoulder back against the attack, so it equals
            // -attackDirection; an attack moving (1,0) gives an aim of (-1,0). The shoulder term
            // cancels out, so even the (-9999,-9999) parking value gives the right direction.
            this.desiredShieldAimVector = MIRIZOUtility.NormalizedVectorFacingTarget(this.shieldShoulderPosition, this.shieldShoulderPosition - attackDirection * 512f);
            // A shield raised from rest snaps straight to the aim. While it is already up, only
            // the desired aim changes and Update eases toward it.
            if (this.shieldCooldownTimer <= 0) // If the invader JUST started "shielding" this attack...
                { this.shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(this.desiredShieldAimVector); }
            this.shieldCooldownTimer = SHIELD_COOLDOWN;
        }

        // Shoulders aren't always in the same position, so this depends on the body animation frame.
        private Vector2 shieldShoulderPosition
        {
            get
            {
                // Not shielding: move the shield far out of the way.
                if (this.shieldCooldownTimer <= 0) { return new Vector2(-9999); }

                // (animFrameBodyY == 2) is the airborne animations.
                if (this.animFrameBodyY == 2)
                {
                    // In the airborne row, frame 1 uses (-4,-5) and any other frame uses (-4,-4).
                    // Shielding airborne frames have 7 added in Update, so they take the (-4,-4)
                    // branch.
                    if (this.animFrameBodyX == 1) // Falling
                        { return this.bodyPosition + new Vector2(-4, -5) * 4 * this.transformVector; }
                    return this.bodyPosition + new Vector2(-4, -4) * 4 * this.transformVector;
                }

                // Row 0 frame 5 is the crouch used while preparing a rush jump, and it places the
                // shoulder lower, at (1,4).
                if (this.animFrameBodyY == 0 && this.animFrameBodyX == 5)
                    { return this.bodyPosition + new Vector2(1, 4) * 4 * this.transformVector; }

                return this.bodyPosition + new Vector2(-3, 0) * 4 * this.transformVector;
            }
        }

        private Vector2 hitboxPosition_shieldT
        {
            get
            {
                return this.shieldShoulderPosition +
                    Vector2.Transform(new Vector2(-14, -16) * 4 * this.transformVector,
                    Matrix.CreateRotationZ(this.shieldArmRotationRad));
            }
        }
        private Vector2 hitboxPosition_shieldM
        {
            get
            {
                return this.shieldShoulderPosition +
                    Vector2.Transform(new Vector2(-2, -16) * 4 * this.transformVector,
                    Matrix.CreateRotationZ(this.shieldArmRotationRad));
            }
        }
        private Vector2 hitboxPosition_shieldB
        {
            get
            {
                return this.shieldShoulderPosition +
                    Vector2.Transform(new Vector2(10, -16) * 4 * this.transformVector,
                    Matrix.CreateRotationZ(this.shieldArmRotationRad));
            }
        }

        #endregion ENEMY HITBOX METHODS



        /// <summary>
        /// The state machine runs first, then base.Update, then the shield logic. Because of that
        /// order, the shield can override a state's velocity, animation frame or facing in the same
        /// frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Weight, head and weapon are forced back every frame; the Rush case raises weight to
            // 3 for that frame.
            this.weight = 2;
            this.headType = InvaderHeadType.Default;
            this.weaponType = InvaderWeaponType.RocketLauncher;

            switch (this.EnemyState)
            {
                case InvaderState.Idle:
                    /// Invader Overrides
                    if (this.PlayerTarget.Center.X < this.MinX) { this.isFacingRight = false; }
                    if (this.PlayerTarget.Center.X > this.MaxX) { this.isFacingRight = true; }

                    this.ReflectType = ReflectType.Unreflectable;

                    this.genericAnimate(elapsedTimeMilliseconds, 0, 0, 4, 12f);
                    this.velocity.X = 0f;

                    if (this.attackPhase == 0) // Idle.
                    {
                        if (this.attackTimer > 0)
                        { this.attackTimer -= elapsedTimeMilliseconds; }
                        else
                        {
                            // Once the idle wait runs out, a new warning time is drawn from the
                            // idle range, and Warning counts it down before phase 2 switches to
                            // Rush.
                            this.attackTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._idleTimeMin), MIRIZODifficultyEngine.GetValue(this._idleTimeMax));
                            this.attackPhase++;
                        }
                    }
                    else if (this.attackPhase == 1) // Warning.
                    {
                        this.attackTimer -= elapsedTimeMilliseconds;
                        if (this.attackTimer <= 0)
                        {
                            // The timer is clamped to 0 so Rush starts with a clean timer, because
                            // its warm-up counts up from here.
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else
                    {
                        // Prepare for jump (rush).
                        this.EnemyState = InvaderState.Rush;
                    }

                    this.animate_arm_defaultRotation();
                    this.animate_head_lookAtPlayer();
                    break;
                case InvaderState.Rush:
                    /// Invader Overrides
                    if (this.PlayerTarget.Center.X < this.MinX) { this.isFacingRight = false; }
                    if (this.PlayerTarget.Center.X > this.MaxX) { this.isFacingRight = true; }
                    this.weight = 3;

                    // The boss's centre is kept at least 256 units inside each wall, and any
                    // horizontal speed is cancelled outside that band. In a room from 0 to 2048, X
                    // stays between 256 and 1792.
                    int bossRoom_Margin = 256;
                    if (this.center.X < this.BossRoom_MinX + bossRoom_Margin || this.center.X > this.BossRoom_MaxX - bossRoom_Margin)
                        // (Just to be safe.)
                        { this.velocity.X = 0; }
                    this.center.X = MathHelper.Clamp(this.center.X, this.BossRoom_MinX + bossRoom_Margin, this.BossRoom_MaxX - bossRoom_Margin);
                    
                    if (this.attackPhase == 0) // Prepare to leap.
                    {
                        this.ReflectType = ReflectType.Unreflectable;
                        // Used in case they are being knocked around by bullets or something.
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * (float)MIRIZOTimeEngine.TimeSpeed);
                        this.genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                        this.attackTimer += elapsedTimeMilliseconds;
                        // When the warm-up is done, shotTimer is reused as a direction sign. It is
                        // +999 when the boss is left of centre and -999 when right of centre, so
                        // every jump in this rush heads toward the middle.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._jumpWarmUp))
                        {
                            this.shotTimer = 999; // Jump direction factor.
                            if (this.Center.X > this.BossRoom_CenterX) { this.shotTimer = this.shotTimer * -1; }
                            // The number of jumps left for this rush is stored in shotCounter.
                            this.shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._jumpCountMin), MIRIZODifficultyEngine.GetValue(this._jumpCountMax) + 1); // Total jump count.

                            // The boss can only be reflected during its jumps at levels whose
                            // table allows a mid-air shot.
                            if (MIRIZODifficultyEngine.GetValue(this._fireDuringJump)) { this.ReflectType = this.InvaderColour; } // Available reflectability.

                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 1) // Prejump to max height, across X.
                    {
                        // Used in case they are being knocked around by bullets or something.
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * (float)MIRIZOTimeEngine.TimeSpeed);
                        this.genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                        this.attackTimer += elapsedTimeMilliseconds;
                        // After a 50 ms crouch the boss launches. The direction sign in shotTimer
                        // survives the earlier jumps, because only the final jump overwrites it.
                        if (this.attackTimer >= 50)
                        {
                            if (this.shotCounter <= 1) // (Final ShotCount lunge gets you up high, so you can land on the platforms.)
                            {
                                // The final jump is stronger: X speed 12 to 19 and Y speed -30.
                                // Setting shotTimer to a positive 175 arms the single mid-air
                                // shot.
                                this.velocity = new Vector2(Game1.RandomNumber.Next(12, 20), -30);
                                if (this.shotTimer < 0) { this.velocity.X *= -1; }
                                this.shotTimer = 175;
                            }
                            else
                            {
                                // Earlier jumps are short hops: X speed 4 to 9 and Y speed -8 to
                                // -14.
                                this.velocity = new Vector2(Game1.RandomNumber.Next(4, 10), -Game1.RandomNumber.Next(8, 15));
                                if (this.shotTimer < 0) { this.velocity.X *= -1; }
                            }

                            MIRIZOAudioEngine.PlaySound("Invader Jump", this.Center);

                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 2) // Wait until you're back on the ground.
                    {
                        if (this.OnGround)
                        {
                            // Each landing uses up one jump before phase 3 decides whether to jump
                            // again.
                            this.shotCounter--;
                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                        else if (this.shotCounter <= 1 && MIRIZODifficultyEngine.GetValue(this._fireDuringJump))
                        {
                            // Last jump when you are in the air, you may fire at the player.
                            this.animate_arm_aimAtPlayer();
                            this.animate_head_lookAtPlayer();
                            if (this.shotTimer > 0)
                            {
                                // The shot fires once upward speed drops below 1, near the top of
                                // the arc. Setting shotTimer to -9999 afterwards stops it from
                                // firing again on the same jump.
                                if (this.Velocity.Y > -1f) // (Y axis velocity is negative when moving upwards; positive when falling.)
                                {
                                    this.ReflectType = ReflectType.Unreflectable;
                                    int rocketSpeed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(E_InvaderBase._rocketShotSpeedMin), MIRIZODifficultyEngine.GetValue(E_InvaderBase._rocketShotSpeedMax));
                                    // An override replaces the random speed with the override plus
                                    // 0 to 3, so an override of 26 gives 26 to 29.
                                    if (MIRIZODifficultyEngine.GetValue(this._overrideShotSpeed) > 0) // Override instead of stackadd.
                                        { rocketSpeed = MIRIZODifficultyEngine.GetValue(this._overrideShotSpeed) + Game1.RandomNumber.Next(0, 4); }
                                    EB_ShieldInvader_SpecialHugeBullet yBullet = MIRIZOEntityEngine.MakeGenericEntity<EB_ShieldInvader_SpecialHugeBullet>(this.muzzlePosition, this.armForwardVector * (float)(rocketSpeed));
                                    yBullet.ReflectType = this.InvaderColour;
                                    MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", this.Center, 1f, -99f, true);
                                    Enemy.MakeBulletParticle(this.muzzlePosition, this.armForwardVector, BulletStyle.Ball256, InvaderColour);

                                    this.shotTimer = -9999;
                                }
                            }
                        }
                    }
                    else if (this.attackPhase == 3) // Landed: slow down, then jump again or finish.
                    {
                        if (this.OnGround)
                        {
                            this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * (float)MIRIZOTimeEngine.TimeSpeed);
                            this.genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                            this.attackPhase++;
                            this.attackTimer = 0f;
                            // If jumps remain and the invader is away from the room's edges, jump again.
                            if (this.shotCounter > 0 &&
                                this.Center.X > this.BossRoom_MinX + (bossRoom_Margin * 1.5f) &&
                                this.Center.X < this.BossRoom_MaxX - (bossRoom_Margin * 1.5f))
                                { this.attackPhase = 1; }
                        }
                    }
                    else
                    {
                        this.ReflectType = ReflectType.Unreflectable;
                        // Used in case they are being knocked around by bullets or something.
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.1f * (float)MIRIZOTimeEngine.TimeSpeed);
                        this.genericAnimate(elapsedTimeMilliseconds, 0, 5, 5, 12f);

                        this.attackTimer += elapsedTimeMilliseconds;
                        // After the jump cool-down, the rush always leads into Attack.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._jumpCooldown))
                        {
                            this.EnemyState = InvaderState.Attack;
                        }
                    }

                    this.animate_arm_defaultRotation();
                    this.animate_head_lookAtPlayer();
                    break;
                case InvaderState.Attack:
                    /// Axis/Weapon Overrides
                    this.velocity.X = 0; // They don't move when they fire their gun.
                    this.animFrameBodyX = 6;
                    this.animFrameBodyY = 0;

                    if (this.attackPhase == 0)
                    {
                        this.velocity.X = 0f;
                        // The warm-up is at least 650 ms. shotCounter gets the weapon's shot
                        // count, but phase 2 fires a single shot and then leaves the state.
                        this.shotCounter = 0;
                        this.shotTimer = 0f;

                        this.attackTimer = this.getWeaponWarmup();
                        this.shotCounter = this.getWeaponShotCount();
                        if (this.attackTimer < 650f)
                            { this.attackTimer = 650f; }

                        // The boss can be reflected only during this warning, and the target
                        // switches to a player whose reflect type matches the boss's colour.
                        this.ReflectType = this.InvaderColour;
                        this.GetNewPlayerTarget_MatchingReflectType(this.InvaderColour);
                        MIRIZOAudioEngine.PlaySound("Invader Attack Warning", this.Center);
                        this.shotTimer = 0f;
                        this.attackPhase++;
                    }
                    else if (this.attackPhase == 1)
                    {
                        this.animate_arm_aimAtPlayer();
                        this.animate_head_lookAtPlayer();

                        this.attackTimer -= elapsedTimeMilliseconds;
                        if (this.attackTimer <= 0) { this.attackPhase++; this.attackTimer = 0f; }
                    }
                    else
                    {
                        this.animate_arm_aimAtPlayer();
                        this.animate_head_lookAtPlayer();
                        this.ReflectType = ReflectType.Unreflectable;

                        // shotTimer was set to 0 in phase 0, so the shot fires on the first frame
                        // of this phase.
                        this.shotTimer -= elapsedTimeMilliseconds;
                        if (this.shotTimer <= 0)
                        {
                            int rocketSpeed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(E_InvaderBase._rocketShotSpeedMin), MIRIZODifficultyEngine.GetValue(E_InvaderBase._rocketShotSpeedMax));
                            if (MIRIZODifficultyEngine.GetValue(this._overrideShotSpeed) > 0) // Override instead of stackadd.
                                { rocketSpeed = MIRIZODifficultyEngine.GetValue(this._overrideShotSpeed) + Game1.RandomNumber.Next(0, 4); }

                            EB_ShieldInvader_SpecialHugeBullet yBullet = MIRIZOEntityEngine.MakeGenericEntity<EB_ShieldInvader_SpecialHugeBullet>(this.muzzlePosition, this.armForwardVector * (float)(rocketSpeed));
                            yBullet.ReflectType = this.InvaderColour;
                            MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", this.Center, 1f, -99f, true);
                            Enemy.MakeBulletParticle(this.muzzlePosition, this.armForwardVector, BulletStyle.Ball256, InvaderColour);

                            // After firing, a grounded boss taunts; an airborne one goes straight
                            // back to Idle.
                            if (this.OnGround) { this.EnemyState = InvaderState.Taunt; }
                            else
                                { this.EnemyState = InvaderState.Idle; }

                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    break;
                case InvaderState.Taunt:
                    // The taunt uses body row 3. It steps forward one frame every 41 ms to frame 3
                    // (about 123 ms), holds for 75 ms, then steps back to frame 0 and returns to
                    // Idle.
                    this.animFrameBodyY = 3;

                    if (this.attackPhase == 0)
                    {
                        this.animFrameBodyX = 0;
                        this.animTimerBody = 0f;

                        this.attackPhase++;
                        this.attackTimer = 0f;
                    }
                    else if (this.attackPhase == 1)
                    {
                        this.animTimerBody += elapsedTimeMilliseconds;
                        if (this.animTimerBody >= 41f) { this.animFrameBodyX++; this.animTimerBody = 0f; }

                        if (this.animFrameBodyX >= 3)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    else if (this.attackPhase == 2) // Taunt held for the specified duration.
                    {
                        this.animFrameBodyX = 3;

                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= 75f)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    else // Animate back towards the Idle animation (final frame).
                    {
                        this.animTimerBody += elapsedTimeMilliseconds;
                        if (this.animTimerBody >= 41f) { this.animFrameBodyX--; this.animTimerBody = 0f; }

                        // The loop ends when the frame drops below zero; it is reset to 0 so Idle
                        // starts on a valid frame.
                        if (this.animFrameBodyX < 0)
                        {
                            this.animFrameBodyX = 0;
                            this.EnemyState = InvaderState.Idle;
                        }
                    }

                    this.animate_arm_defaultRotation();
                    this.animate_head_lookForward();
                    break;
                // Any state this switch does not handle is sent back to Idle on the next frame.
                default: // InvaderState.Null and such.
                    this.EnemyState = InvaderState.Idle;
                    break;
            }

            base.Update(elapsedTimeMilliseconds);

            // Both flags are cleared every frame and only set again further down while the shield
            // is up, so protection ends as soon as the timer runs out.
            this.invincible = false;
            this.blocksBigShots = false;

            this.checkForAttacks_toShield(elapsedTimeMilliseconds);
            if (this.shieldCooldownTimer > 0)
            {
                // The boss is kept active while shielding.
                this.isActive = true;

                // A threat cuts a taunt short, sending the boss to Idle's warning phase with a
                // random 500 to 1499 ms countdown.
                if (this.EnemyState == InvaderState.Taunt) { this.EnemyState = InvaderState.Idle; this.attackPhase = 1; this.attackTimer = Game1.RandomNumber.Next(SHIELD_COOLDOWN, 1500); }
                // On the ground the boss stops and takes the standing shield pose (frame 6),
                // unless it is in the jump crouch (row 0 frame 5).
                if (this.OnGround && (this.animFrameBodyX != 5 || this.animFrameBodyY != 0))
                {
                    this.velocity.X = 0f;
                    this.animFrameBodyX = 6;
                    this.animFrameBodyY = 0;
                }

                this.shieldCooldownTimer -= elapsedTimeMilliseconds;

                // The current angle is turned back into a vector and moved 12.5% of the way toward
                // the desired aim, or 20% in the air, scaled by time speed. Storing the result as
                // an angle makes the shield swing smoothly instead of snapping.
                Vector2 computedAimVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.shieldArmRotationRad));
                Vector2 targetVector = Vector2.Lerp(computedAimVector, this.desiredShieldAimVector, 0.125f * (float)MIRIZOTimeEngine.TimeSpeed);
                if (!this.OnGround)
                    { targetVector = Vector2.Lerp(computedAimVector, this.desiredShieldAimVector, 0.2f * (float)MIRIZOTimeEngine.TimeSpeed); }
                this.shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(targetVector);

                // Between -0.1 and 0.1 on X the previous flip is kept, so a nearly vertical shield
                // does not flicker. Body facing follows the shield.
                if (targetVector.X > 0.1f) { this.spriteEffectsShield = SpriteEffects.None; }
                if (targetVector.X < -0.1f) { this.spriteEffectsShield = SpriteEffects.FlipHorizontally; }
                if (this.spriteEffectsShield == SpriteEffects.None) { this.isFacingRight = true; }
                else { this.isFacingRight = false; }
                this.animate_head_lookAtPlayer();

                // The weapon arm copies the shield's angle and flip; spawnCorpse and
                // WasHitByExplosion later read armRotationRad.
                this.armRotationRad = this.shieldArmRotationRad;
                this.spriteEffectsArm = this.spriteEffectsShield;

                this.blocksBigShots = true;
                // The boss is invincible only while the shield faces within about 75 degrees (dot
                // > 0.25) of the direction to the current target player; shots from elsewhere
                // still land.
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center), MIRIZOUtility.SafeNormalize(targetVector)) > 0.25f)
                    { this.invincible = true; }
            }

            // This only ever sets the flag; nothing in this class clears it.
            if (this.shieldCooldownTimer > 0) { this.suppressBackpackDrawing = true; }

            // The hitboxes are moved every frame, even when the shield is down; they then follow
            // the far-away parking point from shieldShoulderPosition.
            this.hb_shieldT.Teleport(this.hitboxPosition_shieldT);
            this.hb_shieldM.Teleport(this.hitboxPosition_shieldM);
            this.hb_shieldB.Teleport(this.hitboxPosition_shieldB);

            if (!this.OnGround)
            {
                // Outside Rush, being airborne slowly damps X speed and resets the phase and timer
                // each frame, so the current state restarts from phase 0 after landing.
                if (this.EnemyState != InvaderState.Rush)
                {
                    this.velocity.X = MathHelper.Lerp(this.velocity.X, 0f, 0.01f * (float)MIRIZOTimeEngine.TimeSpeed);
                    this.attackPhase = 0;
                    this.attackTimer = 0f;
                }

                this.animFrameBodyY = 2;
                // Body row 2 frame 2 is shown below 3 units of vertical speed, frame 0 when rising
                // and frame 1 when falling. Adding 7 picks the matching shielding frame.
                if (Math.Abs(this.Velocity.Y) < 3) // Little vertical speed.
                    { this.animFrameBodyX = 2; }
                else if (this.Velocity.Y < 0) // Moving upwards.
                    { this.animFrameBodyX = 0; }
                else // Moving downwards.
                    { this.animFrameBodyX = 1; }

                if (this.shieldCooldownTimer > 0)
                    { this.animFrameBodyX += 7; }

                this.animate_arm_defaultRotation();
            }
        }

        /// <summary>
        /// An attack requested through the base class skips Idle and Rush and goes straight to the
        /// warning phase.
        /// </summary>
        protected override void beginAttack() { this.EnemyState = InvaderState.Attack; }

        protected override void die(bool killedByPlayer = true)
        {
            // Enemy bullets are cleared before the death burst is fired, so the burst itself is
            // not removed.
            Boss.DismissEnemyBullets();

            if (killedByPlayer)
            {
                // The burst and the recorded message happen only when a player made the kill.
                this.fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            base.die(killedByPlayer);

            if (killedByPlayer)
            { GALVEVIAMessageRecorder.Record_Exhibition("Defeated " + this.ToString() + "!", true); }
        }

        protected override Enemy spawnCorpse()
        {
            // The corpse flies away from the target player at 8 to 12 units per axis, upward, and
            // is set to face back the way it came.
            Vector2 corpseVelocity = new Vector2(Game1.RandomNumber.Next(8, 13), -Game1.RandomNumber.Next(8, 13));
            if (this.PlayerTarget.Center.X > this.Center.X)
                { corpseVelocity.X *= -1f; }
            if (corpseVelocity.X > 0) { this.isFacingRight = false; }
            else { this.isFacingRight = true; }
            
            B_ShieldInvader_Outro invaderCorpse = MIRIZOEntityEngine.MakeGenericEntity<B_ShieldInvader_Outro>(this.Center, corpseVelocity);
            // The corpse gets the room's X bounds pulled in by 128 on each side.
            invaderCorpse.SetBossRoomDimensions(this.BossRoom_MinX + 128, this.BossRoom_MaxX - 128);

            // We need to set this variables any time we make an NPC.
            invaderCorpse.HeadType = this.HeadType;
            invaderCorpse.BackpackType = this.BackpackType;
            invaderCorpse.IsFacingRight = this.isFacingRight;
            invaderCorpse.InvaderColour = this.InvaderColour;

            // The dropped weapon flies off in a random direction at 6 to 15 times the random
            // vector.
            corpseVelocity = MIRIZOUtility.GetRandomVector2(-20, 20) * (float)Game1.RandomNumber.Next(6, 16);
            E_Invader_OutroWeapon weaponItem = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroWeapon>(this.corpseWeaponSpawnPos, corpseVelocity);
            weaponItem.RotationRad = this.armRotationRad;
            weaponItem.WeaponColour = InvaderColour;
            weaponItem.IsFacingRight = this.IsFacingRight;
            weaponItem.WeaponType = this.WeaponType;

            return invaderCorpse;
        }

        private Vector2 corpseWeaponSpawnPos
        {
            get
            {
                Vector2 muzzlePositionOffset = new Vector2(-5, -16);
                // Because the weapon type is set to RocketLauncher in Initialize and every Update,
                // the (-10,-1) offset is the one used here. It is rotated with the arm from the
                // base shoulder, not the shield shoulder.
                if (this.WeaponType == InvaderWeaponType.RocketLauncher) { muzzlePositionOffset = new Vector2(-10, -1); }

                return this.shoulderPosition +
                    Vector2.Transform(muzzlePositionOffset * 4 * this.transformVector,
                    Matrix.CreateRotationZ(this.armRotationRad));
            }
        }

        public override void WasHitByExplosion(Vector2 attackPosition)
        {
            // Explosions knock the shield off.
            if (this.BackpackType != InvaderBackpackType.Shield) { return; }

            // The boss turns toward the explosion only when it lands fully past one of its edges.
            if (attackPosition.X < this.MinX) { this.isFacingRight = false; }
            if (attackPosition.X > this.MaxX) { this.isFacingRight = true; }
            // The shield piece flies at 20 to 29 times a random vector, with X flipped when the
            // boss faces right. It spawns at the middle shield hitbox.
            Vector2 corpseVelocity = MIRIZOUtility.GetRandomVector2(10, 20) * (float)Game1.RandomNumber.Next(20, 30);
            if (this.IsFacingRight)
                { corpseVelocity.X *= -1; }

            E_Invader_OutroShield constructObject = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroShield>(this.hb_shieldM.Center, corpseVelocity);
            constructObject.RotationRad = this.armRotationRad;
            constructObject.ShieldColour = this.InvaderColour;
            constructObject.IsFacingRight = this.IsFacingRight;
            MIRIZOAudioEngine.PlaySound("Invader Death", this.Center);

            // With the backpack set to None, checkForAttacks_toShield returns at once from now on,
            // so the boss cannot shield again.
            this.BackpackType = InvaderBackpackType.None;

            // Go into Taunt State - seems right for a boss fight.
            this.EnemyState = InvaderState.Taunt;

            // Clearing the timer drops the shield in this frame, without waiting out the
            // cool-down.
            this.shieldCooldownTimer = 0;
            if (E_InvaderBase.SHIELD_INVADERS_DIE_WITHOUT_SHIELD)
            {
                this.invincible = false; // Can be exploded to death...
                // When the shared flag is set, losing the shield is fatal: invincibility is
                // cleared first so the 9999 damage lands.
                this.TakeDamage(9999, -1, Vector2.Zero);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // The shield is drawn over the body at the shield shoulder, scaled by 4 around origin
            // (26,31) near the bottom of its 52 by 34 frame. When not shielding, that shoulder
            // point is (-9999,-9999), so the shield is drawn out of view.
            base.Draw(spriteBatch);

            // The glow frame sits in the next 34-pixel row (362 = 328 + 34) and is tinted with
            // WeaponReflectColor, using the same angle and flip so it overlays the shield exactly.
            spriteBatch.Draw(this.spriteSheet, this.shieldShoulderPosition, new Rectangle(this.TEXTURE_X_OFFSET + 256, 328, 52, 34), Color.White, this.shieldArmRotationRad, new Vector2(26, 31), 4f, this.spriteEffectsShield, 0f);
            // Colored glow:
            spriteBatch.Draw(this.spriteSheet, this.shieldShoulderPosition, new Rectangle(this.TEXTURE_X_OFFSET + 256, 362, 52, 34), this.WeaponReflectColor, this.shieldArmRotationRad, new Vector2(26, 31), 4f, this.spriteEffectsShield, 0f);

            // The three shield hitboxes are drawn only when the hitbox-drawing cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_shieldT.Draw(spriteBatch);
                hb_shieldM.Draw(spriteBatch);
                hb_shieldB.Draw(spriteBatch);
            }
        }
    }
}
