/*
 * A rocket launcher that uses only a front arm. Each shot spawns a slow rocket near the front hand
 * with a random sideways offset, plus two gray smoke puffs, a sound and a rumble, and sets the arm
 * to its strongest recoil frame. Update steps that frame back to rest, and DrawFrontArm draws it
 * rotated to the aim. The back arm is left undrawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class Weapon_RocketLauncher : Weapon
    {
        private float animTimer = 0;
        private int armFrameX = 0;
        private Vector2 shotPosition = Vector2.Zero;

        public Weapon_RocketLauncher()
        {
            base.friendlyName = "Weapons_Rockets_FriendlyName";
            // Shake is much stronger than the pistols' 6, with a lower degradation factor (0.75
            // against 0.9).
            base.shakeIntensity = 30;
            base.shakeDegredation = 0.75f;
            base.muzzlePosition = new Vector2( -12, -120 );
            base.cooldown = 250;
        }

        public override void Reset()
        {
            this.shotPosition = Vector2.Zero;
            this.animTimer = 0;
            this.armFrameX = 0;
        }

        public override void Fire_Primary( Vector2 shotDirection )
        {
            // Recoil starts at frame 3, and Update counts it down one frame per 33 of elapsed
            // time: 3, 2, 1, 0.
            this.armFrameX = 3;

            this.shotPosition = Owner.MuzzlePosition_FrontHand;
            
            // The spawn point is 32 along the aim plus a sideways shift. Rotating the aim by -90
            // degrees gives its perpendicular, which is scaled by Next(-32, 32); for example, aim
            // (1,0) gives (0,-1), so the rocket starts up to 32 above or below the line of fire.
            // The launch velocity is only twice the unit aim.
            PlayerBullet_Rocket newBullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_Rocket>( shotPosition + ( shotDirection * 32 ) + ( Vector2.Transform( shotDirection, Matrix.CreateRotationZ( MathHelper.ToRadians( -90 ) ) ) * Game1.RandomNumber.Next( -32, 32 ) ), shotDirection * 2 );
            newBullet.SetOwner( this.Owner );

            MIRIZOAudioEngine.PlaySound( "Rocket Launcher Shoot", Owner.Center );

            // Two smoke puffs: for i = 0 the puff has zero velocity at the muzzle, and for i = 1
            // it drifts 8 along the aim.
            for( int i = 0; i < 2; i++ )
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle( shotPosition,
                                                              ( shotDirection * i * 8 ),
                                                              0,
                                                              new Rectangle( 52, 0, 26, 26 ),
                                                              null,
                                                              Color.Gray,
                                                              255,
                                                              8,
                                                              MathHelper.ToRadians( Game1.RandomNumber.Next( 0, 360 ) ),
                                                              Game1.RandomNumber.Next( -5, 5 ),
                                                              4,
                                                              1.01f,
                                                              24,
                                                              4 );
            }

            MIRIZORumbleEngine.RumbleController( Owner.GetControllerIndex(), 25, 0.5f, new Vector2( 0.5f, 0.5f ) );
            base.Fire_Primary( shotDirection );
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            // The timer advances only while recoiling. It is reset at each step, so the next shot
            // always starts from a fresh count.
            if( this.armFrameX > 0 )
            {
                this.animTimer += elapsedTimeMilliseconds;
                if( this.animTimer >= 33 )
                {
                    this.animTimer = 0;
                    this.armFrameX --;
                    if( this.armFrameX < 0 )
                        this.armFrameX = 0;
                }
            }
            base.Update( elapsedTimeMilliseconds );
        }

        public override void DrawFrontArm( SpriteBatch spriteBatch, Vector2 frontShoulderCenter, SpriteEffects spriteEffects )
        {
            // Cells are 30x44 on row 0, starting at x 528 and stepping 32 per frame, so frame 3
            // reads x 624 and the rest frame reads x 528. The origin (16,33) is the rotation pivot
            // placed on the shoulder.
            spriteBatch.Draw( this.Owner.SpriteSheet,
                              frontShoulderCenter,
                              new Rectangle( 528 + ( this.armFrameX * 32 ), 0, 30, 44 ),
                              Color.White,
                              MIRIZOUtility.Vector2ToRadians( Owner.WeaponEngine.ShotDirection ),
                              new Vector2( 16, 33 ),
                              4,
                              spriteEffects,
                              0 );
        }
        public override void DrawBackArm( SpriteBatch spriteBatch, Vector2 backShoulderCenter, SpriteEffects spriteEffects )
        {
            // do nothing
        }
    }
}
