/*
 * A weapon whose damage, spread, shake, rumble, sound, cooldown and arm tint all scale with
 * MIRIZOStyleEngine.StyleRank. Shots alternate hands. When absorbReady is set and the owner is a
 * Player_White, a shot instead launches one slow absorb projectile and clears the flag. Update
 * sets absorbReady again once the right stick drops below half length or another weapon is
 * current, and rewrites the cooldown on every call. Both arm draws paint a rank-tinted layer and
 * then an untinted layer on the same pivot.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class Weapon_White : Weapon
    {
        /// <summary>
        /// Installed as the cooldown whenever absorbReady is true; Update reapplies it on every
        /// call.
        /// </summary>
        private const int ABSORB_COOLDOWN = -90;

        private PlayerBullet_Melee meleeBullet;
        private float animTimer = 0;
        private int frontArmFrameX = 0;
        private int backArmFrameX = 0;
        /// <summary>
        /// Flipped before each shot, so the initial true makes the first shot come from the back
        /// hand.
        /// </summary>
        private bool frontArm = true;
        /// <summary>
        /// Set by Update, and cleared by an absorb shot and by Reset. While set, the next
        /// Fire_Primary from a Player_White owner becomes an absorb shot.
        /// </summary>
        private bool absorbReady = true;
        /// <summary>
        /// Scratch value reused for each particle spawned in Fire_Primary.
        /// </summary>
        private Vector2 particleDirection = Vector2.Zero;
        private Vector2 shotPosition = Vector2.Zero;

        public Weapon_White()
        {
            base.friendlyName = "Weapons_White_FriendlyName";
            base.shakeIntensity = 16;
            base.shakeDegredation = 0.75f;
            base.muzzlePosition = new Vector2( 0, -92 );
            base.cooldown = 100;
        }

        public override void Reset()
        {
            if( this.meleeBullet != null )
                this.meleeBullet = null;
            this.frontArm = true;
            this.absorbReady = false;
            this.particleDirection = Vector2.Zero;
            this.shotPosition = Vector2.Zero;
            // Puts back the constructor's cooldown, which lasts only until Update next rewrites
            // it.
            base.cooldown = 100;
            animTimer = 0;
            this.frontArmFrameX = 0;
            this.backArmFrameX = 0;
        }

        /// <summary>
        /// Falls by 8 per style rank from 136, so rank 0 gives 136 and rank 5 gives 96. Update
        /// clamps the result to 80..128, so ranks 0 and 1 both end up at 128.
        /// </summary>
        private int WHITE_COOLDOWN
        {
            get
            {
                return 136 - ( MIRIZOStyleEngine.StyleRank * 8 );
            }
        }

        public override void Fire_Primary( Vector2 shotDirection )
        {
            // Shake scales with rank, from 4 at rank 0 up to 24 at rank 5.
            base.shakeIntensity = ( MIRIZOStyleEngine.StyleRank + 1 ) * 4;

            this.frontArm = !this.frontArm;
            if( this.frontArm )
            {
                this.frontArmFrameX = 1;
                this.shotPosition = Owner.MuzzlePosition_FrontHand;
            }
            else
            {
                this.backArmFrameX = 1;
                this.shotPosition = Owner.MuzzlePosition_BackHand;
            }
            
            if( this.absorbReady && Owner is Player_White )
            {
                this.absorbReady = false;
                
                // The absorb projectile starts 128 along the aim from the neck. If the owner moves
                // at speed 5 or more, it is pushed 80 further along the velocity, vertically only
                // while airborne. For example, running right at (8,0) on the ground adds 80 to X
                // and nothing to Y.
                Vector2 position = Owner.NeckPos + (shotDirection * 128);

                Vector2 playerVel = Owner.Velocity;
                if( playerVel.Length() >= 5 )
                {
                    position.X += ( MIRIZOUtility.SafeNormalize( Owner.Velocity ) * 80 ).X;
                    if( !Owner.OnGround )
                        position.Y += ( MIRIZOUtility.SafeNormalize( Owner.Velocity ) * 80 ).Y;
                }

                Vector2 newVelocity = shotDirection * 4f;
                SpecialPlayerBullet_White_Absorb newWhiteAbsorb = MIRIZOEntityEngine.MakeGenericEntity<SpecialPlayerBullet_White_Absorb>( position, newVelocity );
                newWhiteAbsorb.SetOwner( Owner );

                MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 50, 0.5f, new Vector2( 0.5f, 0.5f ) );
                MIRIZOAudioEngine.PlaySound( "White Blob", Owner.Center );
                // Three particles start 100 out from the hand in random directions and move along
                // the negated direction, back toward the hand.
                for( int i = 0; i < 3; i ++ )
                {
                    this.particleDirection = MIRIZOUtility.GetRandomVector2();
                    MIRIZOParticleEngine.GetInstance().MakeParticle( shotPosition + ( this.particleDirection * 100 ),
                                                                  -this.particleDirection * Game1.RandomNumber.Next( 1, 5 ),
                                                                  0f,
                                                                  new Rectangle( 320, 138, 12, 12 ),
                                                                  null,
                                                                  Color.White,
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0,
                                                                  4,
                                                                  0.9f,
                                                                  4 );
                }
            }
            else
            {
                // Damage by rank is 10, 13, 16, 17, 22 and 23 for ranks 0 through 5 and above, and
                // any negative rank gets 10. Spread stays off (-1) below rank 3, and is 5, 15 and
                // 25 tenths of a degree for ranks 3, 4 and 5 and above.
                int bulletAccuracyOffset = -1;
                int bulletDamage = 10;
                if( MIRIZOStyleEngine.StyleRank >= 5 )
                {
                    bulletDamage = 23;
                    bulletAccuracyOffset = 25;
                }
                else if( MIRIZOStyleEngine.StyleRank >= 4 )
                {
                    bulletDamage = 22;
                    bulletAccuracyOffset = 15;
                }
                else if( MIRIZOStyleEngine.StyleRank >= 3 )
                {
                    bulletDamage = 17;
                    bulletAccuracyOffset = 5;
                }
                else if( MIRIZOStyleEngine.StyleRank >= 2 )
                {
                    bulletDamage = 16;
                }
                else if( MIRIZOStyleEngine.StyleRank >= 1 )
                {
                    bulletDamage = 13;
                }

                if( bulletAccuracyOffset > 0 )
                {
                    // Rotates the aim by a random whole count between minus and plus the offset,
                    // times 0.1 degrees. At rank 5 that is up to 2.5 degrees either way.
                    shotDirection = Vector2.Transform( shotDirection, Matrix.CreateRotationZ( MathHelper.ToRadians( Game1.RandomNumber.Next( -bulletAccuracyOffset, bulletAccuracyOffset + 1 ) * 0.1f ) ) );
                    shotDirection.Normalize();
                }

                // A normal bullet spawns 32 ahead at speed 12 and carries the rank and damage
                // chosen above.
                PlayerBullet_White newBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_White>( shotPosition + ( shotDirection * 32 ), shotDirection * 12 );
                newBullet.SetParameters( MIRIZOStyleEngine.StyleRank, bulletDamage );
                newBullet.SetOwner( Owner );

                // Rumble grows with rank, and any rank outside 1..5 gets the weakest setting.
                switch( MIRIZOStyleEngine.StyleRank )
                {
                    case 5:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 70, 0.4f, new Vector2( 0.5f, 0.5f ) );
                        break;
                    case 4:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 60, 0.3f, new Vector2( 0.4f, 0.4f ) );
                        break;
                    case 3:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 50, 0.25f, new Vector2( 0.3f, 0.3f ) );
                        break;
                    case 2:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 40, 0.2f, new Vector2( 0.2f, 0.2f ) );
                        break;
                    case 1:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 30, 0.15f, new Vector2( 0.15f, 0.15f ) );
                        break;
                    default:
                        MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 20, 0.1f, new Vector2( 0.1f, 0.1f ) );
                        break;
                }

                // The sound name is "White" followed by rank plus one; for example, rank 2 plays
                // "White3".
                MIRIZOAudioEngine.PlaySound( "White" + ( MIRIZOStyleEngine.StyleRank + 1 ), Owner.Center );
                for( int i = 0; i < 2; i ++ )
                {
                    this.particleDirection = MIRIZOUtility.GetRandomVector2();
                    // Two particles burst outward from 4 around the hand, tinted with the current
                    // rank's colour.
                    MIRIZOParticleEngine.GetInstance().MakeParticle( shotPosition + ( this.particleDirection * 4 ),
                                                                  this.particleDirection * Game1.RandomNumber.Next( 1, 5 ),
                                                                  0f,
                                                                  new Rectangle( 288, 150, 12, 12 ),
                                                                  null,
                                                                  Weapon_White.GetColourFromStyleRank( this.GetParticleBulletRank( MIRIZOStyleEngine.StyleRank ) ),
                                                                  255,
                                                                  0,
                                                                  0,
                                                                  0,
                                                                  4,
                                                                  1f,
                                                                  24,
                                                                  3 );
                }

                // A stationary 100x100 melee hitbox, 32 behind the muzzle, deals the same damage
                // as the bullet. The field keeps the reference until the next normal shot or
                // Reset.
                this.meleeBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Melee>( shotPosition - ( shotDirection * 32 ), Vector2.Zero );
                this.meleeBullet.Width = 100;
                this.meleeBullet.Height = 100;
                this.meleeBullet.SetDamage( bulletDamage );
                this.meleeBullet.SetOwner( this.Owner );
            }

            base.Fire_Primary( shotDirection );
        }

        /// <summary>
        /// Returns the rank unchanged. Both the particle tint and the arm tint take their rank
        /// through here.
        /// </summary>
        private int GetParticleBulletRank( int bulletRank )
        {
            int currentRank = bulletRank;
            return currentRank;
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            // Both arms share one timer, which runs while either arm shows frame 1. Every 41 of
            // elapsed time each frame drops by one and is clamped at 0.
            if( this.frontArmFrameX + this.backArmFrameX > 0 )
            {
                this.animTimer += elapsedTimeMilliseconds;
                if( this.animTimer >= 41 )
                {
                    this.animTimer = 0;
                    this.frontArmFrameX --;
                    this.backArmFrameX--;

                    if( this.frontArmFrameX < 0 )
                        this.frontArmFrameX = 0;
                    if( this.backArmFrameX < 0 )
                        this.backArmFrameX = 0;
                }
            }

            // Only a Player_White owner gets absorbReady set again. Because this requires the
            // right stick vector to fall below 0.5 or another weapon to be current, holding the
            // stick out keeps firing normal shots until it is released.
            if( this.Owner is Player_White )
            {
                if( Owner.CurrentReplayData.GetThumbstickVector_Right().Length() < 0.5f ||
                    !( Owner.WeaponEngine.CurrentWeapon is Weapon_White ) )
                    this.absorbReady = true;
            }

            // The cooldown is rewritten on every call, so values from the constructor or Reset
            // last only until the first Update.
            if( this.absorbReady )
                this.cooldown = Weapon_White.ABSORB_COOLDOWN;
            else
                this.cooldown = (int)MathHelper.Clamp( this.WHITE_COOLDOWN, 80, 128 );
            
            base.Update( elapsedTimeMilliseconds );
        }

        /// <summary>
        /// Maps ranks 0..5 to fixed colours. Any other rank keeps White, the same as rank 0.
        /// </summary>
        public static Color GetColourFromStyleRank( int styleRank )
        {
            Color colour = Color.White;
            switch( styleRank )
            {
                case 0:
                    colour = new Color( 255, 255, 255 );
                    break;
                case 1:
                    colour = new Color( 80, 80, 192 );
                    break;
                case 2:
                    colour = new Color( 50, 192, 50 );
                    break;
                case 3:
                    colour = new Color( 255, 200, 55 );
                    break;
                case 4:
                    colour = new Color( 255, 32, 32 );
                    break;
                case 5:
                    colour = new Color( 255, 55, 255 );
                    break;
            }

            return colour;
        }

        public override void DrawFrontArm( SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects )
        {
            // For a Player_White owner, the tinted layer's alpha follows that player's glow value.
            // Other owners keep the full alpha from the rank colour.
            Color waterColour = Weapon_White.GetColourFromStyleRank( this.GetParticleBulletRank( MIRIZOStyleEngine.StyleRank ) );
            if( this.Owner != null && this.Owner is Player_White )
                waterColour.A = ( (Player_White)this.Owner ).WhiteAlpha_TightGlow;

            // Row y 64 holds the tinted layer and row y 318 the untinted overlay. Both 18x38 cells
            // shift 18 per recoil frame, so frame 1 reads x 650, and both pivot at (9,29).
            spriteBatch.Draw( this.Owner.SpriteSheet,
                              frontShoulderCenter,
                              new Rectangle( 632 + ( this.frontArmFrameX * 18 ), 64, 18, 38 ),
                              waterColour,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 9, 29 ),
                              4,
                              spriteEffects,
                              0 ); 
            
            spriteBatch.Draw( this.Owner.SpriteSheet,
                              frontShoulderCenter,
                              new Rectangle( 632 + ( this.frontArmFrameX * 18 ), 318, 18, 38 ),
                              Color.White,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 9, 29 ),
                              4,
                              spriteEffects,
                              0 );
        }
        /// <summary>
        /// The same two-layer draw as the front arm, driven by backArmFrameX at the back shoulder.
        /// </summary>
        public override void DrawBackArm( SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects )
        {
            Color waterColour = Weapon_White.GetColourFromStyleRank( this.GetParticleBulletRank( MIRIZOStyleEngine.StyleRank ) );
            if (this.Owner != null && this.Owner is Player_White)
                waterColour.A = ( (Player_White)this.Owner ).WhiteAlpha_TightGlow;

            spriteBatch.Draw( this.Owner.SpriteSheet,
                              backShoulderCenter,
                              new Rectangle( 632 + ( this.backArmFrameX * 18 ), 64, 18, 38 ),
                              waterColour,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 9, 29 ),
                              4,
                              spriteEffects,
                              0 );

            spriteBatch.Draw( this.Owner.SpriteSheet,
                              backShoulderCenter,
                              new Rectangle( 632 + ( this.backArmFrameX * 18 ), 318, 18, 38 ),
                              Color.White,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 9, 29 ),
                              4,
                              spriteEffects,
                              0 );
        }
    }
}
