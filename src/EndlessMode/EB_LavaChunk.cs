/*
 * A spinning lava projectile that passes through entities but hits tiles, and removes itself once
 * it drifts far from the camera. Its reflect type sets both its sprite in Draw and the particle
 * row used when it dies, and a perfect reflection turns it into a player bullet of the same
 * colour. Initialize resets the colour to Yellow, so SetParameters has to run after Initialize for
 * a chosen colour to stick.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II.EndlessMode
{
    public class EB_LavaChunk : EnemyBullet
    {
        public EB_LavaChunk()
            : base()
        {
            this.Width = 60;
            this.Height = 60;

            this.weight = 1.5F;
            this.damage = 10;

            this.alwaysUpdate = true;

            this.collidesWithEntities = false;
            this.collidesWithTiles = true;
        }

        /// <summary>
        /// Accumulated spin angle in radians; it grows without wrapping and is only read as the
        /// draw rotation.
        /// </summary>
        private float rotationRad;

        public override int GetDrawOrder()
        {
            return 550;
        }

        public override void Initialize()
        {
            this.reflectType = ReflectType.Yellow;

            base.Initialize();
        }

        public void SetParameters(ReflectType bulletColour)
        {
            this.reflectType = bulletColour;
            // Weight is rerolled in tenths from 1.5 upward, so chunks created together do not all
            // share one weight.
            this.weight = Game1.RandomNumber.Next(15, 21) * 0.1F;
        }
        
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Spin is a fixed 16 degrees per update scaled by TimeSpeed rather than by elapsed
            // milliseconds, so its rate follows the update rate.
            this.rotationRad += MathHelper.ToRadians(16) * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);

            // Removed once its centre is more than 1.5 view widths from the camera centre in any
            // direction; with a 1280 px wide view that is 1920 px.
            if ((this.Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width * 1.5F)
            {
                this.alive = false;
            }
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            var bullet =
                MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(
                    this.Center,
                    reflectDirection * 15
                );

            // The reflected shot keeps this chunk's colour.
            bullet.SetProperties(BulletStyle.Ball96, reflectType);
            bullet.SetOwner(player);
            
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void die()
        {
            MIRIZOAudioEngine.PlaySound(
                "Geyser Chunk Hit Something",
                this.Center,
                1F,
                -99F,
                false
            );

            // Selects the 40 px particle row: Yellow and any other type keep offset 0 (y 284),
            // Reflectable uses y 324, and Unreflectable uses y 364.
            int offset = 0;
            if (this.ReflectType == ReflectType.Reflectable)
            {
                offset = 1;
            }
            else if (this.ReflectType == ReflectType.Unreflectable)
            {
                offset = 2;
            }

            MIRIZOParticleEngine.GetInstance().MakeParticle(
                this.Center + new Vector2(
                    Game1.RandomNumber.Next(-12, 12),
                    Game1.RandomNumber.Next(-12, 12)
                ),
                Vector2.Zero,
                0F,
                new Rectangle(
                    0, 284 + offset * 40,
                    40, 40
                ),
                default(Vector2?),
                Color.White,
                255,
                0F,
                MIRIZOUtility.Vector2ToRadians(this.Velocity),
                0F,
                4F,
                1.0F,
                24,
                5,
                true,
                0,
                -1,
                false,
                false
            );

            base.die();
        }

        /// <summary>
        /// Source frame by colour: Yellow at x 90, Reflectable at x 142, and every other type at x
        /// 194, each 26 by 26 on row 950, drawn at 4 times scale around the origin (11, 11).
        /// </summary>
        private Rectangle DRAW_RECTANGLE
        {
            get
            {
                if (this.ReflectType == ReflectType.Yellow)
                {
                    return new Rectangle(
                        5 * 18, 950,
                        26, 26
                    );
                }
                else if (this.ReflectType == ReflectType.Reflectable)
                {
                    return new Rectangle(
                        5 * 18 + 52, 950,
                        26, 26
                    );
                }
                else
                {
                    return new Rectangle(
                        5 * 18 + 104, 950,
                        26, 26
                    );
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                MIRIZOResource.TextureEnemy,
                this.Center,
                this.DRAW_RECTANGLE,
                Color.White,
                this.rotationRad,
                new Vector2(11, 11),
                4,
                SpriteEffects.None,
                0
            );

            base.Draw(spriteBatch);
        }
    }
}
