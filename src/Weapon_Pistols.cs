/*
 * A twin-pistol weapon that fires alternately from the owner's front and back hands. In akimbo
 * mode, toggled by the alternate fire, the front-hand gun turns to face away from the aim and
 * locks onto the nearest suitable enemy in that direction. Fire_Primary chooses the hand and
 * direction, spawns the bullet, a stationary melee hitbox and two particles, then passes the final
 * direction to the base weapon. Update relaxes the recoil frames, clears the akimbo aim when it no
 * longer applies, and picks arm cells and muzzle offset for up, down or level aim. The draw
 * methods read the shared akimboShotDirection and frame fields, swapping the arms' slots when the
 * auto-aimed gun faces the owner's facing side.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class Weapon_Pistols : Weapon
    {
        /// <summary>
        /// Flipped by Fire_Alternate; cleared by Reset, and by Update whenever another weapon is
        /// current.
        /// </summary>
        private bool akimboEnabled;
        /// <summary>
        /// Records which hand fired last. Fire_Primary flips it before choosing a hand, so the
        /// initial true makes the first shot come from the back hand.
        /// </summary>
        private bool frontArm = true;
        /// <summary>
        /// Extra source-x shift for the arm cells, set by Update on every call: 0 for level aim, 40
        /// for aiming up, 80 for aiming down.
        /// </summary>
        private int armFrameXOffset;
        private int frontArmFrameX = 0;
        private int backArmFrameX = 0;
        /// <summary>
        /// These timers count down after a shot, and while one is positive the matching arm shows
        /// recoil frame 1.
        /// </summary>
        private float frontArmAnimTimer;
        private float backArmAnimTimer;
        private PlayerBullet_Melee meleeBullet;

        /// <summary>
        /// The direction of the auto-aimed front gun. Vector2.Zero means no auto-aim, and the draw
        /// code then falls back to the normal shot direction and arm order.
        /// </summary>
        private Vector2 akimboShotDirection = Vector2.Zero;
        /// <summary>
        /// The front gun's muzzle in world space under the akimbo aim. The muzzle offset is
        /// mirrored in X when the aim points left, rotated by the aim angle and added to the front
        /// shoulder. For example, with offset (-16,-112) and a leftward aim, X becomes 16 before
        /// rotation.
        /// </summary>
        private Vector2 akimboShotPosition
        {
            get
            {
                Vector2 position = this.MuzzlePosition;
                if( this.akimboShotDirection.X < 0 )
                    position.X *= -1;
                position = Vector2.Transform( position, Matrix.CreateRotationZ( MIRIZOUtility.Vector2ToRadians( this.akimboShotDirection ) ) );

                position += Owner.ShoulderPosFront;
                return position;
            }
        }
        /// <summary>
        /// World position of the hand that fired last. The bullet, hitbox and both particles are
        /// all placed relative to it.
        /// </summary>
        private Vector2 shotPosition = Vector2.Zero;

        public Weapon_Pistols()
        {
            base.friendlyName = "Weapons_Pistols_FriendlyName";
            base.shakeIntensity = 6;
            base.shakeDegredation = 0.9f;
            // Level-aim muzzle offset; Update replaces it with (0,-112) when aiming straight up or
            // down.
            base.muzzlePosition = new Vector2( -16, -112 );
            base.cooldown = Weapon_KatanaPistols.PISTOLS_COOLDOWN_TIME;
        }

        /// <summary>
        /// Returns every per-use field to its starting value, so after Reset the next shot again
        /// comes from the back hand with akimbo off.
        /// </summary>
        public override void Reset()
        {
            this.akimboShotDirection = Vector2.Zero;
            this.akimboEnabled = false;
            
            if( this.meleeBullet != null )
                this.meleeBullet = null;
            this.frontArm = true;
            this.armFrameXOffset = 0;
            this.frontArmFrameX = 0;
            this.backArmFrameX = 0;
            this.frontArmAnimTimer = 0;
            this.backArmAnimTimer = 0;
            this.shotPosition = Vector2.Zero;
        }

        public override void Fire_Primary( Vector2 shotDirection )
        {
            // The target search runs only in akimbo mode and only while frontArm is still false,
            // which is the shot the front hand fires after the flip below.
            if( this.akimboEnabled && !this.frontArm )
            {
                // The search looks opposite to the aim. Only targets within about 32 degrees of
                // the reversed direction (dot of 0.85 or more) qualify.
                shotDirection = MIRIZOUtility.SafeNormalize( shotDirection * -1 );
                // Starts far above any distance that can pass the half-view check, so the first
                // qualifying target always replaces it.
                float earlierShotDistFromCentre = 100000000f;
                this.akimboShotDirection = Vector2.Zero;
                // Skips entities that ignore collisions, anything that is neither an Enemy nor an
                // EnemyHitbox, and invincible ones of either kind.
                foreach( Entity entity in MIRIZOEntityEngine.ActiveEntities )
                {
                    if( entity.IgnoreAllCollisions )
                        continue;
                    if( !( entity is Enemy ) && !( entity is EnemyHitbox ) )
                        continue;
                    if( (entity is Enemy) && ( (Enemy)entity ).Invincible )
                        continue;
                    if( ( entity is EnemyHitbox ) && ( (EnemyHitbox)entity ).Invincible )
                        continue;

                    float length = ( akimboShotPosition - entity.Center ).Length();

                    // Only targets within half the camera view width of the gun are considered.
                    if( length > Game1.Camera.ViewArea.Width / 2 )
                        continue;

                    {
                        float dotP = Vector2.Dot( shotDirection, MIRIZOUtility.NormalizedVectorFacingTarget( akimboShotPosition, entity.Center ) );
                        if( dotP < 0.85f )
                            continue;
                        
                        // Keeps the closest qualifying target. Because the comparison is strict, a
                        // tie keeps the entity found first.
                        if( length < earlierShotDistFromCentre )
                        {
                            this.akimboShotDirection = MIRIZOUtility.NormalizedVectorFacingTarget( akimboShotPosition, entity.Center );
                            earlierShotDistFromCentre = length;
                        }
                    }
                }

                // If a target was found, the shot is redirected to it. Otherwise the reversed aim
                // is stored, so the front gun still turns round and fires backwards.
                if( this.akimboShotDirection != Vector2.Zero )
                    shotDirection = this.akimboShotDirection;
                else
                    this.akimboShotDirection = shotDirection;
            }

            // Nudges each axis by a few random steps of 1/125, then renormalizes. For example,
            // (1,0) nudged by +2 on both axes becomes (1.016, 0.016), which is about 0.9 degrees
            // off.
            shotDirection.X += Game1.RandomNumber.Next( -2, 3 ) / 125f;
            shotDirection.Y += Game1.RandomNumber.Next( -2, 3 ) / 125f;
            shotDirection.Normalize();

            // Hands alternate on every shot. The front hand uses the auto-aim muzzle while akimbo
            // is on, and otherwise each hand uses the owner's muzzle for that hand.
            this.frontArm = !this.frontArm;
            if( this.frontArm )
            {
                this.frontArmFrameX = 1;
                // Holds recoil frame 1 for 35 of elapsed time, counted down in Update.
                this.frontArmAnimTimer = 35;

                this.shotPosition = Owner.MuzzlePosition_FrontHand;
                if( this.akimboEnabled )
                    this.shotPosition = this.akimboShotPosition;
            }
            else
            {
                this.backArmFrameX = 1;
                this.backArmAnimTimer = 35;

                this.shotPosition = Owner.MuzzlePosition_BackHand;
            }

            {
                // The bullet spawns 64 ahead of the muzzle along the jittered direction, with a
                // speed drawn from Next(26, 31).
                PlayerBullet_Pistols newBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Pistols>( shotPosition + ( shotDirection * 64 ), shotDirection * Game1.RandomNumber.Next( 26, 31 ) );
                newBullet.SetOwner( this.Owner );

                MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 100, 0.5f, new Vector2( 0.1f, 0.1f ) );
                MIRIZOAudioEngine.PlaySound( "Pistol Shoot", Owner.Center );

                // Also spawns a stationary 128x128 PlayerBullet_Melee, placed 64 behind the
                // muzzle, that deals 10 damage.
                this.meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>( shotPosition - ( shotDirection * 64 ), Vector2.Zero );
                this.meleeBullet.Width = 128;
                this.meleeBullet.Height = 128;
                this.meleeBullet.SetDamage( 10 );
                this.meleeBullet.SetOwner( this.Owner );
                this.meleeBullet = null;

                // Muzzle flash particle aligned to the shot angle, using a randomly chosen cell
                // starting at x 610 in steps of 30.
                MIRIZOParticleEngine.GetInstance().MakeParticle( shotPosition,
                                                   shotDirection,
                                                   0,
                                                   new Rectangle( 610 + ( Game1.RandomNumber.Next( 0, 5 ) * 30 ), 100, 30 * 1, 21 * 2 ),
                                                   new Vector2( 15, 30 ),
                                                   Color.White,
                                                   Weapon_KatanaPistols.MuzzleFlashAlpha,
                                                   0,
                                                   MIRIZOUtility.Vector2ToRadians( shotDirection ),
                                                   0,
                                                   4,
                                                   1,
                                                   55 );

                // A second particle, thrown from 48 behind the muzzle with a random velocity and a
                // random starting rotation.
                MIRIZOParticleEngine.GetInstance().MakeParticle( shotPosition - ( shotDirection * 48 ),
                                                           MIRIZOUtility.GetRandomVector2( -35, 35 ) * 16f,
                                                           2,
                                                           new Rectangle( 192, 266, 14, 14 ),
                                                           null,
                                                           Color.White,
                                                           255,
                                                           0,
                                                           MathHelper.ToRadians( Game1.RandomNumber.Next( 0, 360 ) ),
                                                           0,
                                                           3.2f,
                                                           1f,
                                                           28,
                                                           3,
                                                           false,
                                                           0,
                                                           -1,
                                                           true );
                
                base.Fire_Primary( shotDirection );
            }
        }

        public override void Fire_Alternate()
        {
            // Each alternate fire turns akimbo mode on or off.
            this.akimboEnabled = !this.akimboEnabled;
        }
        
        public override void Update( float elapsedTimeMilliseconds )
        {
            // Akimbo mode does not carry over once another weapon is current.
            if( !( Owner.WeaponEngine.CurrentWeapon is Weapon_Pistols ) )
                this.akimboEnabled = false;

            // Clearing the auto-aim when akimbo is off or there is no aim input makes both draw
            // methods fall back to the normal direction and arm order.
            if( !this.akimboEnabled || Owner.WeaponEngine.ShotDirection == Vector2.Zero )
                this.akimboShotDirection = Vector2.Zero;
            
            // Each recoil timer counts down, and once it drops below zero the arm returns to frame
            // 0.
            if( this.frontArmAnimTimer > 0 )
            {
                this.frontArmAnimTimer -= elapsedTimeMilliseconds;
                if( this.frontArmAnimTimer < 0 )
                {
                    this.frontArmFrameX = 0;
                    this.frontArmAnimTimer = 0;
                }
            }
            if( this.backArmAnimTimer > 0 )
            {
                this.backArmAnimTimer -= elapsedTimeMilliseconds;
                if( this.backArmAnimTimer < 0 )
                {
                    this.backArmFrameX = 0;
                    this.backArmAnimTimer = 0;
                }
            }

            {
                // Aim within about 26 degrees of the owner's up direction (dot above 0.9) uses the
                // up cells at +40 with a centred muzzle. The same cone around down uses +80, and
                // anything else uses level cells with the muzzle at -16 in X.
                if( Vector2.Dot( Owner.WeaponEngine.ShotDirection, Owner.PlayerDirection_Up ) > 0.9f )
                {
                    this.armFrameXOffset = 40;
                    this.muzzlePosition = new Vector2( 0, -112 );
                }
                else if( Vector2.Dot( Owner.WeaponEngine.ShotDirection, -Owner.PlayerDirection_Up ) > 0.9f )
                {
                    this.armFrameXOffset = 40 * 2;
                    this.muzzlePosition = new Vector2( 0, -112 );
                }
                else
                {
                    this.armFrameXOffset = 0;
                    this.muzzlePosition = new Vector2( -16, -112 );
                }
            }


            base.Update( elapsedTimeMilliseconds );
        }


        /// <summary>
        /// Draws the front pistol arm rotated to the aim. While auto-aim is active it rotates to
        /// the auto-aim direction instead and inverts the horizontal flip, so the sprite is
        /// mirrored against the body's facing.
        /// </summary>
        private void special_DrawFrontArm( SpriteBatch spriteBatch,
                                           Vector2 frontShoulderCenter,
                                           SpriteEffects spriteEffects )
        {
            Vector2 drawDirection = Owner.WeaponEngine.ShotDirection;
            SpriteEffects usedEffects = spriteEffects;

            if( this.akimboEnabled && this.akimboShotDirection != Vector2.Zero )
            {
                drawDirection = this.akimboShotDirection;
                if( usedEffects == SpriteEffects.FlipHorizontally )
                    usedEffects = SpriteEffects.None;
                else
                    usedEffects = SpriteEffects.FlipHorizontally;
            }

            // Cells are 20x40 on row 492, starting at x 104. Recoil frame 1 moves 20 right, and
            // the aim offset adds 0, 40 or 80; for example, recoil while aiming up reads x 104 +
            // 20 + 40 = 164. The origin (10,35) is the rotation pivot placed on the shoulder.
            spriteBatch.Draw( this.Owner.SpriteSheet,
                              frontShoulderCenter,
                              new Rectangle( 104 + ( this.frontArmFrameX * 20 ) + this.armFrameXOffset, 492, 20, 40 ),
                              Color.White,
                              MIRIZOUtility.Vector2ToRadians( drawDirection ),
                              new Vector2( 10, 35 ),
                              4,
                              usedEffects,
                              0 );
        }
        private void special_DrawBackArm( SpriteBatch spriteBatch,
                                          Vector2 backShoulderCenter,
                                          SpriteEffects spriteEffects )
        {
            // The back arm has its own level-aim cells at offset 120, while up and down aim share
            // the front arm's cells. For example, level aim on frame 0 reads x 104 + 120 = 224.
            int frameOffset = this.armFrameXOffset;
            if( frameOffset == 0 )
                frameOffset = 120;

            spriteBatch.Draw( this.Owner.SpriteSheet,
                              backShoulderCenter,
                              new Rectangle( 104 + ( this.backArmFrameX * 20 ) + frameOffset, 492, 20, 40 ),
                              Color.White,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 10, 35 ),
                              4,
                              spriteEffects,
                              0 );
        }

        /// <summary>
        /// True only while auto-aim is active and its horizontal component points to the owner's
        /// facing side: right when facing right, left when facing left. An auto-aim with zero X
        /// never counts.
        /// </summary>
        private bool FlipGunSprites
        {
            get
            {
                if( this.akimboEnabled && this.akimboShotDirection != Vector2.Zero )
                {
                    if( this.Owner.FacingRight && this.akimboShotDirection.X > 0f )
                        return true;
                    else if( !this.Owner.FacingRight && this.akimboShotDirection.X < 0f )
                        return true;
                }

                return false;
            }
        }
        
        /// <summary>
        /// When FlipGunSprites holds, the two arms trade slots. This slot draws the back arm at the
        /// back shoulder, and DrawBackArm draws the auto-aimed front arm at the front shoulder.
        /// </summary>
        public override void DrawFrontArm( SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects )
        {
            if( this.FlipGunSprites )
                this.special_DrawBackArm( spriteBatch, Owner.ShoulderPosBack, spriteEffects );
            else
                this.special_DrawFrontArm( spriteBatch, frontShoulderCenter, spriteEffects );
        }
        public override void DrawBackArm( SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects )
        {
            if( this.FlipGunSprites )
                this.special_DrawFrontArm( spriteBatch, Owner.ShoulderPosFront, spriteEffects );
            else
                this.special_DrawBackArm( spriteBatch, backShoulderCenter, spriteEffects );
        }
    }
}
