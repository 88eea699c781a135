using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// <para>An invader with a shield of sorts.</para>
    /// 
    /// <para>It functions as a defensive unit, primarily designed to defend against playerbullets larger than the
    /// rifle bullet. It may also be used to defend against multiple-hit attacks from normal-sized bullets (ie:
    /// bullets that only hit a player for 12hp per projectile, the rifle's hitbox). It does not shield against
    /// melee attack.</para>
    /// 
    /// <para>A successful defense performed using the shield results in the shield's built in timer activating;
    /// the shield lasts 0.5 seconds (500ms), giving a generous window in which damage may be stopped. The timer
    /// is reset each time it is activated. This means that the shield can essentially become an unbreakable wall,
    /// able to defend against entirely infinite amounts of fire. The wall will fall immediately if the timer is
    /// not repeatedly reset (due to a player standing within area of shield cover), or the timer will fall after
    /// depletion (500ms overall from initialization).</para>
    /// 
    /// <para>While the invader may be attacked by melee, weapon fire meeting their point-damage requirements will
    /// still bleed through the shield, as the shield covers only the .0x2 area of the sprite. In addition, large
    /// napalm explosions will destroy the invader's shield on impact. As with shield stoppage, it is visually
    /// declared to have occurred by the clanging material of the destroyed shield falling to the ground in its
    /// death animation.</para>
    /// </summary>
    public class E_Invader_Shield : E_InvaderBase
    {
        private EnemyHitbox hb_shieldT;
        private EnemyHitbox hb_shieldM;
        private EnemyHitbox hb_shieldB;

        private const int SHIELD_RADIUS = 1024;
        private const int SHIELD_COOLDOWN = 500;

        private float shieldCooldownTimer = 0;

        private Vector2 desiredShieldAimVector = Vector2.Zero;
        private float shieldArmRotationRad = MathHelper.ToRadians(90);

        private SpriteEffects spriteEffectsShield;

        public E_Invader_Shield()
            : base()
        {

        }

        public override void Initialize()
        {
            hb_shieldT = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            hb_shieldM = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);
            hb_shieldB = MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this, true);

            HeadType = InvaderHeadType.Default;
            backpackType = InvaderBackpackType.Shield;
            WeaponType = InvaderWeaponType.RocketLauncher;

            // The three shield hitboxes are created before base.Initialize so they already exist
            // whenever the base setup or the first Update touches them.
            base.Initialize();

            // Assigned after base.Initialize so the base setup cannot overwrite the doubled value.
            pointWorth = PointWorth_EnemyMajor * 2;
        }

        #region Behaviour Code
        /// <summary>
        /// Only one source is handled per frame: player one's cooldown, then player two's, and only
        /// when neither applies are live bullets scanned. A firing player within 640 units (40*16)
        /// therefore always takes priority over bullets already in flight.
        /// </summary>
        private void checkForAttacks_toShield(float elapsedTimeMilliseconds)
        {
            //Don't search for attacks if the master doesn't have a shield to block with
            if (this.backpackType != InvaderBackpackType.Shield)
                return;


            //Search if there's any bullets that could hit us from each player
            if ((Game1.Player.WeaponEngine.CooldownTimer != 0)
                && (Game1.Player.Center - this.Center).Length() < 40*16)
            {
                //Point my shield at it, if we found a bullet - it doesn't work like a standard weapon
                //as timing is VERY important, it's a matter of getting the shield IN the path of a bullet
                //as defined by the player's INTENTION to fire. That's what cooldown means.

                shieldThisAttack((MIRIZOUtility.NormalizedVectorFacingTarget(Game1.Player.Center, this.Center)), Game1.Player);
            }
            else if (Game1.IsCoop
                && (Game1.PlayerTwo.WeaponEngine.CooldownTimer != 0)
                && (Game1.PlayerTwo.Center - this.Center).Length() < 40*16)
            {
                shieldThisAttack((MIRIZOUtility.NormalizedVectorFacingTarget(Game1.PlayerTwo.Center, this.Center)), Game1.PlayerTwo);
            }
            else
            {
                //Scan for bullets we could shield against...
                //before I start it, I want to apologise, because holy shit do I not know WTF iss going on here
                //this is the zone of me throwing shit at the wall and seeing what sticks

                List<PlayerBullet> _PlayerBullets = MIRIZOEntityEngine.FindAllActive<PlayerBullet>();
                // Every bullet within SHIELD_RADIUS heading at us calls shieldThisAttack, so the
                // last match in list order decides the aim. The cooldown is reset on every hit, so
                // a steady stream keeps the shield up indefinitely.
                foreach (PlayerBullet playerBullet in _PlayerBullets)
                {
                    //Check the laser! (the shields only block small and medium lasers)
                    if (playerBullet is PlayerBullet_Laser
                        && ((PlayerBullet_Laser)playerBullet).LaserStrength < 3
                        && Vector2.Dot(MIRIZOUtility.SafeNormalize(((PlayerBullet_Laser)playerBullet).LaserDirection),
                                        MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, this.Center)) >= 0.85f)
                    {
                        // A qualifying laser with strength below 3 ends the scan at once. Its aim
                        // comes from the laser direction rather than a velocity, and no radius
                        // check is applied to it.
                        shieldThisAttack(MIRIZOUtility.SafeNormalize(((PlayerBullet_Laser)playerBullet).LaserDirection),
                                     playerBullet.Owner);
                        break; //Only do one!! (lasers are pretty busted anways)
                    }

                    //Check all other bullets!
                    //Is it close enough that we're to stop its path?
                    if ((playerBullet.Center - this.Center).Length() > SHIELD_RADIUS)
                        continue;

                    // A dot product of 0.85 or more means the bullet's heading is within roughly
                    // 32 degrees of the line pointing at us. Bullets moving away or passing wide
                    // are skipped.
                    if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, this.Center),
                                        MIRIZOUtility.SafeNormalize(playerBullet.Velocity)) < 0.85f)
                        continue;

                    shieldThisAttack(MIRIZOUtility.SafeNormalize(playerBullet.Velocity), playerBullet.Owner);
                }
            }
        }

        /// <summary>
        /// Aims the shield against attackDirection and restarts the 500 ms block window.
        /// attackDirection is expected to be normalized.
        /// </summary>
        private void shieldThisAttack(Vector2 attackDirection, Player playerWhoAttacked)
        {
            //Special edge case: If grounded, and attack direction is really close to horizontal
            //It violates my laws of vectors to crash the shield down into the ground, and it looks really abrupt
            if (OnGround && (PlayerTarget.MaxY < MaxY + 32)
                && Math.Abs(attackDirection.X) > 0.975f)
            {
                // When grounded, with the target not clearly below us, and the attack nearly
                // horizontal (|X| > 0.975, about 13 degrees from level), the aim is flattened.
                // This stops the shield arm from tilting into the floor.
                attackDirection.Y = 0;
                attackDirection = MIRIZOUtility.SafeNormalize(attackDirection);
            }

            // Aims at the point 512 units back along the attack. This turns to the opposite of the
            // attack direction, so the shield faces into the oncoming shot.
            desiredShieldAimVector = MIRIZOUtility.NormalizedVectorFacingTarget(this.shieldShoulderPosition, this.shieldShoulderPosition - attackDirection * 512);

            // When no block is running, the arm snaps straight to the new angle. During a block it
            // is only lerped toward it in Update.
            if (shieldCooldownTimer <= 0)
                shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(desiredShieldAimVector);

            shieldCooldownTimer = SHIELD_COOLDOWN;
        }
        #endregion

        /// <summary>
        /// While the shield is down this returns a far off-screen point (-9999, -9999). Both the
        /// hitboxes and the shield sprite are parked there, so they cannot collide and are not
        /// visible.
        /// </summary>
        private Vector2 shieldShoulderPosition
        {
            get
            {
                if (shieldCooldownTimer <= 0)
                    return new Vector2(-9999, -9999);

                // The shoulder sits 3 sprite pixels behind the body centre, which is 12 units at
                // 4x scale, mirrored by the facing.
                return bodyPosition + new Vector2(-3, 0) * 4 * transformVector;
            }
        }

        #region Shield Position
        //Hardcoded data. Aint' gonna fix it.
        private Vector2 hitboxPosition_shieldT
        {
            get
            {
                // Each offset is in sprite pixels, scaled 4x and mirrored, then rotated with the
                // arm. The top, middle and bottom boxes are spaced 12 pixels apart along the
                // shield face at 16 pixels out from the shoulder.
                return shieldShoulderPosition + Vector2.Transform(new Vector2(-14, -16) * 4 * transformVector,
                    Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }

        private Vector2 hitboxPosition_shieldM
        {
            get
            {
                return shieldShoulderPosition + Vector2.Transform(new Vector2(-2, -16) * 4 * transformVector,
                    Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }

        private Vector2 hitboxPosition_shieldB
        {
            get
            {
                return shieldShoulderPosition + Vector2.Transform(new Vector2(10, -16) * 4 * transformVector,
                    Matrix.CreateRotationZ(shieldArmRotationRad));
            }
        }
        #endregion

        #region Main Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The state is captured before AI runs so that entering Attack can be detected this
            // frame.
            InvaderState _initialState = EnemyState;
            #region Default AI
            standardBehaviour(elapsedTimeMilliseconds);

            //Custom overrides for how this bad boy acts (no dodging, no rushing)
            if (EnemyState == InvaderState.Rush || EnemyState == InvaderState.Dodge
                || EnemyState == InvaderState.Reflected)
                EnemyState = InvaderState.Idle;


            // The base update runs only after the forbidden states are cleared, so it never acts
            // on Rush, Dodge or Reflected.
            base.Update(elapsedTimeMilliseconds);

            //This invader won't match colours... so we give him a unique
            //(very local) version of this function!
            if (EnemyState == InvaderState.Attack && _initialState != InvaderState.Attack)
            {
                // Runs only on the transition into Attack, not on every frame spent attacking.
                GetNewPlayerTarget_MatchingReflectType(this.InvaderColour);
            }
            #endregion

            // Checked after the base update, so a block started this frame already drives the
            // forced movement below.
            checkForAttacks_toShield(elapsedTimeMilliseconds);

            //Shield Movement Code
            if (shieldCooldownTimer > 0)
            {
                //We need this guy to act like an inactive enemy, but instead of waiting to touch the player,
                //there will be an instance where the player attacks, then this guy raises his shield
#region Forced AI Movement
                if (!isActive) //INITIALIZED, but hasn't been disturbed before
                {
                    // Raising the shield wakes a dormant invader even though it was never touched.
                    Activate();

                    EnemyState = InvaderState.Taunt;
                }

                if (EnemyState == InvaderState.Patrol)
                {
                    EnemyState = InvaderState.Attack;
                    attackPhase = 0;
                    attackTimer = 0;
                }

                //Attention: Intentional cascading action: partial duplication of logic above: Bullets often
                //only hit the shield for a fraction of a second as the projectile zooms past, if he isn't
                //attacking, his shield won't counter incoming bullets because taunting doesn't happen
                //fast enough
                if (EnemyState == InvaderState.Taunt)
                {
                    // The taunt is skipped on the same frame it was set. attackPhase 1 together
                    // with a full weapon cooldown lets the counter-attack timer start at once.
                    EnemyState = InvaderState.Idle;
                    attackPhase = 1;
                    attackTimer = getWeaponCooldown();
                }

                //Don't wait out the attack timer!
                if (EnemyState == InvaderState.Idle && attackPhase == 1)
                {
                    // The attack timer counts down at 2.25x the normal rate in total: the base
                    // update's own decrement plus this extra 1.25x.
                    attackTimer -= elapsedTimeMilliseconds * 1.25f;
                }
#endregion

                #region Forced Animation Code
                //Body - Blocking and hiding behind a shield (FORCED so, melee weakness)
                velocity.X = 0;
                // Frame (6,0) is the bracing pose. With velocity.X forced to zero the invader
                // stands still while blocking.
                animFrameBodyX = 6;
                animFrameBodyY = 0;

                //Count down the amount of time needed to block with the shield
                shieldCooldownTimer -= elapsedTimeMilliseconds;

                //Shield arm defense position
                Vector2 _currentAimVector = Vector2.Transform(new Vector2(0, -1),
                   Matrix.CreateRotationZ(shieldArmRotationRad));

                //Lerp to the desired aim angle
                Vector2 _lerpVectorTotal = Vector2.Lerp(_currentAimVector, desiredShieldAimVector, 0.125f * MIRIZOTimeEngine.TimeSpeed);

                // Stepping 12.5% of the way per frame, scaled by TimeSpeed, eases the arm toward
                // the target. The lerped vector is not unit length, but only its angle is used.
                shieldArmRotationRad = MIRIZOUtility.Vector2ToRadians(_lerpVectorTotal);

                //Flip ourselves into that direction, perhaps flipping the shield, too
                if (_lerpVectorTotal.X > 0.1f)
                    spriteEffectsShield = SpriteEffects.None;
                // Both tests leave the previous flip unchanged inside the ±0.1 dead zone. This
                // stops the sprite flickering when the aim is near vertical.
                if (_lerpVectorTotal.X < -0.1f)
                    spriteEffectsShield = SpriteEffects.FlipHorizontally;

                // The body faces whichever way the shield faces, so the head and base drawing stay
                // consistent with it.
                if (spriteEffectsShield == SpriteEffects.None)
                    this.isFacingRight = true;
                else
                    this.isFacingRight = false;

                //Head - Always look at the target
                animate_head_lookAtPlayer();

                //Arm - IN FRONT OF US, SHIELDING TO KEEP US SAFE!
                this.armRotationRad = this.shieldArmRotationRad;
                // The base arm copies the shield rotation so the drawn arm holds the shield.
                this.spriteEffectsArm = this.spriteEffectsShield;
                #endregion

                // The flag is set for the whole frame whenever a block is active, even if the
                // timer runs out during this update.
                blocksBigShots = true;
            }
            else
            {
                //Gone for the whole frame
                blocksBigShots = false;
            }

            //Hide the backpack when the shield runs
            if (shieldCooldownTimer > 0)
                this.suppressBackpackDrawing = true;

            //We do cooperative/double hit calculations...
            hb_shieldT.Teleport(hitboxPosition_shieldT);
            // The hitboxes are moved every frame. When the shield is down they land at the
            // off-screen shoulder point.
            hb_shieldM.Teleport(hitboxPosition_shieldM);
            hb_shieldB.Teleport(hitboxPosition_shieldB);

            #region Aerial Animation Code
            // Airborne movement overrides any attack: it zeroes the attack phase and timer and
            // drifts horizontal speed toward zero by 1% per frame.
            if (!OnGround)
            {
                if (EnemyState != InvaderState.Patrol)
                {
                    velocity.X = MathHelper.Lerp(velocity.X, 0, 0.01f * MIRIZOTimeEngine.TimeSpeed);
                    attackPhase = 0;
                    attackTimer = 0;
                }

                //Body
#region Body Texture based on Velocity (last line)
                animFrameBodyY = 2;
                // Vertical speed under 3 uses the apex frame. Otherwise rising and falling each
                // pick their own frame.
                if (Math.Abs(Velocity.Y) < 3)
                    animFrameBodyX = 2;
                else if (Velocity.Y < 0)
                    animFrameBodyX = 0;
                else
                    animFrameBodyX = 1;
#endregion

                animate_arm_defaultRotation();
            }
#endregion
        } //Update
        #endregion
        protected override void beginAttack()
        {
            EnemyState = InvaderState.Attack;
        }

        #region Misc Behaviour
        public override void WasHitByExplosion(Vector2 attackPosition)
        {
            // Facing is set toward the blast side only when the blast lies outside our horizontal
            // bounds.
            if (attackPosition.X < this.MinX)
                isFacingRight = false;
            if (attackPosition.X > this.MaxX)
                isFacingRight = true;

            //To spawn the normal person
            this.BackpackType = InvaderBackpackType.None;

            //If we should die (no corpse for you), we just set our health to the negatives like we normally would
            if (E_InvaderBase.SHIELD_INVADERS_DIE_WITHOUT_SHIELD)
            {
                //actually just do that
                this.TakeDamage(9999, -1, Vector2.Zero);
            }
            else
            {
                // A random direction from GetRandomVector2(30, 40), scaled by 10 to 15 (Next's
                // upper bound of 16 is exclusive), then mirrored when facing left.
                Vector2 _RocketShieldVelocity =
                    MIRIZOUtility.GetRandomVector2(30, 40) * Game1.RandomNumber.Next(10, 16);

                if (!this.IsFacingRight)
                    _RocketShieldVelocity.X *= -1;

                //We spawn the shield instead
                E_Invader_OutroShield outroShield = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroShield>(corpseShieldSpawnPos,
                    _RocketShieldVelocity);

                outroShield.RotationRad = this.armRotationRad;
                outroShield.ShieldColour = this.InvaderColour;
                outroShield.IsFacingRight = this.IsFacingRight;

                // The shieldless invader replaces this one and inherits its health, pose and
                // facing. The -1 and -999 arguments are passed through as given.
                E_InvaderBase defaultInvader = MIRIZOEntityEngine.Make_Invader(Center, Velocity, InvaderColour, HeadType,
                    InvaderBackpackType.None, WeaponType, -1, -1, -999, -999);

                if (defaultInvader is E_Invader_Officer)
                    ((E_Invader_Officer)defaultInvader).PlayRecoilAnimation(this.isFacingRight);

                if (defaultInvader is E_Invader_Grunt)
                    ((E_Invader_Grunt)defaultInvader).PlayRecoilAnimation(this.isFacingRight);

                if (defaultInvader is E_Invader_BlackOps)
                    ((E_Invader_BlackOps)defaultInvader).PlayRecoilAnimation(this.isFacingRight);

                defaultInvader.SetHealth(this.Health);
                defaultInvader.AssumeAnimation(this.animFrameBodyX, this.animFrameBodyY, this.isFacingRight);
                // This instance is removed with die(false) so that only the replacement remains.
                this.die(false);
            }
        }
        #endregion

        #region Draw Code
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            #region Shield Drawing Code

            //Draw our shield!
            spriteBatch.Draw(spriteSheet, shieldShoulderPosition,
                new Rectangle(TEXTURE_X_OFFSET + 256, 328, 52, 34), Color.White,
                shieldArmRotationRad, new Vector2(26, 31), RENDER_SCALE,
                spriteEffectsShield, 0);
            // The second pass uses the same frame rectangle 34 pixels lower. It is tinted with the
            // reflect colour and layered over the white base pass.
            spriteBatch.Draw(spriteSheet, shieldShoulderPosition,
                new Rectangle(TEXTURE_X_OFFSET + 256, 362, 52, 34), this.WeaponReflectColor,
                shieldArmRotationRad, new Vector2(26, 31), RENDER_SCALE,
                spriteEffectsShield, 0);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_shieldT.Draw(spriteBatch);
                hb_shieldM.Draw(spriteBatch);
                hb_shieldB.Draw(spriteBatch);
            }
            #endregion
        }
        #endregion

        #region Death/Corpse
        /// <summary>
        /// The shield is thrown from the middle hitbox, and the backpack is cleared before the base
        /// builds the corpse, so the corpse carries no shield.
        /// </summary>
        protected override Enemy spawnCorpse()
        {
            Vector2 _RocketShieldVelocity =
                MIRIZOUtility.GetRandomVector2(30, 40) * Game1.RandomNumber.Next(10, 16);

            if (!this.IsFacingRight)
                _RocketShieldVelocity.X *= -1;

            //We spawn the shield instead
            E_Invader_OutroShield outroShield = MIRIZOEntityEngine.MakeGenericEntity<E_Invader_OutroShield>(corpseShieldSpawnPos,
                _RocketShieldVelocity);

            outroShield.RotationRad = this.armRotationRad;
            outroShield.ShieldColour = this.InvaderColour;
            outroShield.IsFacingRight = this.IsFacingRight;

            this.BackpackType = InvaderBackpackType.None;
            return base.spawnCorpse();
        }

        private Vector2 corpseShieldSpawnPos
        {
            get
            {
                // If the shield is down, hb_shieldM sits at the parked off-screen position, so the
                // spawn point is worked out from the body as if the shield were raised.
                if (shieldCooldownTimer <= 0)
                    return bodyPosition + new Vector2(-3, 0) * 4 * transformVector
                        + Vector2.Transform(new Vector2(-2, -16) * 4 * transformVector,
                            Matrix.CreateRotationZ(shieldArmRotationRad));

                return this.hb_shieldM.Center;
            }
        }
        #endregion
    }
}
