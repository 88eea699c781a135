/*
 * A large blinking arrow sign, drawn with a strongly negative draw order, that alternates between
 * two frames and can point either way or be hidden. Active and PointingRight are public so callers
 * can hide or turn the sign. Initialize puts both back to true. Update flips the blink frame every
 * 150 of elapsed time, and Draw picks the matching cell from the shared enemy texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class WE_GoSign : WorldEntity
    {
        private int animFrameY = 0;
        private float animTimer = 0;
        public bool Active = true;
        public bool PointingRight = true;

        public WE_GoSign()
        {
            this.Width = 128;
            this.Height = 128;
            this.ignoreAllCollisions = true;
        }

        public override int GetDrawOrder()
        {
            return -4500;
        }

        public override void Initialize()
        {
            this.Active = true;
            this.PointingRight = true;
            base.Initialize();
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            this.animTimer += elapsedTimeMilliseconds;
            // The timer is reset to 0 rather than reduced, so any overshoot past 150 is discarded
            // on each flip.
            if( this.animTimer >= 150 )
            {
                this.animTimer = 0;
                if( this.animFrameY == 0 )
                    this.animFrameY = 1;
                else
                    this.animFrameY = 0;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw( SpriteBatch spriteBatch )
        {
            if( !this.Active )
                return;

            // Left-pointing frames sit 68 below the right-pointing pair, and each blink frame is
            // 34 tall. The four cells therefore stack at y 736 and 770 for right, and 804 and 838
            // for left.
            int sourceRectYOffset = 0;
            if( !this.PointingRight )
                sourceRectYOffset = 34 * 2;

            // Source coordinates are half-size values doubled. The 102x34 cell is anchored at
            // (51,17), its exact centre, so the 4x sign is centred on Center.
            spriteBatch.Draw( MIRIZOResource.TextureEnemy,
                              this.Center,
                              new Rectangle( 461*2,
                                             368*2 + sourceRectYOffset + ( this.animFrameY * 17*2 ),
                                             51*2,
                                             17*2 ),
                              Color.White,
                              0f,
                              new Vector2( 51, 17 ),
                              4f,
                              SpriteEffects.None,
                              0f );

            base.Draw( spriteBatch );
        }
    }
}
