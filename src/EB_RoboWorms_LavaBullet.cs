/*
 * A spinning enemy projectile that deals 10 damage, hits tiles but not other entities, and
 * disappears once it strays far from the camera. Its reflect type picks both its sprite and its
 * death particle. A perfect reflect sends a player-owned 96 px ball back along the reflect
 * direction at speed 15.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    public class EB_RoboWorms_LavaBullet : EnemyBullet
    {
        public EB_RoboWorms_LavaBullet()
            : base()
        {
            this.Width = 60;
            this.Height = 60;
            damage = 10;
            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 550;
        }

        public override void Initialize()
        {
            absorbHealAmount = 5;
            base.Initialize();
        }

        private float rotationRad;
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Spin is 20° per update scaled by TimeSpeed rather than by elapsed milliseconds. It
            // slows in slow motion but follows the frame rate.
            rotationRad += MathHelper.ToRadians(20) * MIRIZOTimeEngine.TimeSpeed;

            base.Update(elapsedTimeMilliseconds);

            // The bullet is culled once its centre is more than 1.5 view widths from the camera
            // centre, for example beyond 2880 px with a 1920 px wide view.
            if ((Center - Game1.Camera.Center).Length() > Game1.Camera.ViewArea.Width * 1.5f)
            {
                alive = false;
            }
        }

        #region [Code]
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            PlayerBullet_ReflectedBullet bullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15);
            bullet.SetProperties(BulletStyle.Ball96, reflectType);
            bullet.SetOwner(player);

            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void die()
        {
            // Local row index for the death particle: 1 for red, 2 for unreflectable and 0 for
            // every other type. Each row is 40 texels lower, at y = 284, 324 or 364.
            int alive = 0;
            if (this.ReflectType == ReflectType.Red)
            {
                alive = 1;
            }
            else if (this.ReflectType == ReflectType.Unreflectable)
            {
                alive = 2;
            }

            // The particle is jittered by -12 to 11 px on each axis.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0.0f, new Rectangle(0, 284 + (40 * alive), 40, 40), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4f, 1f, 24, 5, true, 0, -1, false, false);

            base.die();
        }
        #endregion


        #region [Drawing]
        /// <summary>
        /// Yellow and red get their own frames, and unreflectable and any other type share the
        /// third one.
        /// </summary>
        private Rectangle DRAW_RECTANGLE { get { if (ReflectType == ReflectType.Yellow) return new Rectangle(90, 950, 26, 26); else if (ReflectType == ReflectType.Red) return new Rectangle(142, 950, 26, 26); return new Rectangle(194, 950, 26, 26); } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, DRAW_RECTANGLE, Color.White, rotationRad, new Vector2(11, 11), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
