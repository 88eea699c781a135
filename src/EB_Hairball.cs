/*
 * An enemy bullet that swells as it flies. Each Update eases growAmount toward 1 and resizes the
 * hitbox from it, while Draw scales a 66 px sprite frame by the same amount and turns it to face
 * along Velocity. It ends in one of three ways: hitting a tile pushes it 40 px back from the
 * surface and calls die, which leaves a 256 by 256 explosion; being absorbed spawns a particle and
 * removes it with no explosion; a perfect reflection spawns a player bullet whose size depends on
 * how far it had grown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EB_Hairball : EnemyBullet
    {
        #region Virtual Property Overrides

        public override int GetDrawOrder()
        {
            return 510;
        }

        #endregion

        #region Accessors and Mutators

        /// <summary>
        /// Growth progress from 0 (just spawned) to 1 (full size); it is written through
        /// GrowAmount, which clamps it, and read by dimensions and scale.
        /// </summary>
        private float growAmount;
        /// <summary>
        /// Hitbox side length for the current growth, truncated to int: 48 at 0, 108 at 0.5 and 168
        /// at 1.
        /// </summary>
        private int dimensions {
            get {
                return (int)MathHelper.Lerp(48, 168, this.growAmount);    // range 48-168 
            }
        }
        /// <summary>
        /// Draw scale for the 66 px frame, from 1 at 0 to 4 at 1, so the drawn sprite goes from 66
        /// to 264 px across.
        /// </summary>
        private float scale {
            get {
                return MathHelper.Lerp(1f, 4f, this.growAmount);
            }
        }
        private float GrowAmount 
        { 
            get 
            {
                return this.growAmount;
            }
            set 
            {
                this.growAmount = MathHelper.Clamp(value, 0f, 1f);
            } 
        }

        #endregion

        #region Constructor and Initializers

        public EB_Hairball()
        {
            this.Width = 48;
            this.Height = 48;
            this.weight = 2.75f;
        }

        public override void Initialize()
        {
            // Growth restarts at 0, so the hitbox set just below is 48 by 48, matching the
            // constructor.
            this.GrowAmount = 0f;

            this.Width = this.dimensions;
            this.Height = this.dimensions;

            this.absorbHealAmount = 10;
            base.Initialize();
        }



        #endregion

        #region Logic and Movement

        private float animTimer;
        private int animFrameX;

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Closes 8% of the remaining gap per update at TimeSpeed 1, giving 0, 0.08, 0.1536 and
            // so on toward 1. Seven updates at that speed take it past 0.40 (about 0.44), the
            // threshold WasReflected_Perfect uses.
            this.GrowAmount = MathHelper.Lerp(this.GrowAmount, 1f, 0.08f * MIRIZOTimeEngine.TimeSpeed);

            this.Width = this.dimensions;
            this.Height = this.dimensions;

            base.Update(elapsedTimeMilliseconds);

            this.animTimer += elapsedTimeMilliseconds;
            // Alternates animFrameX between 0 and 1 once more than 50 ms have built up; the timer
            // is reset to 0, so any time past 50 ms is dropped.
            if (this.animTimer > 50)
            {
                this.animTimer = 0f;
                this.animFrameX++;
                if (this.animFrameX > 1)
                    this.animFrameX = 0;
            }
        }

        #endregion

        #region Drawing

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Sprite frame group: Yellow uses 0, Unreflectable uses 2 and every other type uses 1.
            // Each group holds two 66 px frames, so Unreflectable on frame 1 reads x = 242 + 264 +
            // 66 = 572.
            int typeRow = 1;
            if (this.ReflectType == ReflectType.Yellow)
                typeRow = 0;
            if (this.ReflectType == ReflectType.Unreflectable)
                typeRow = 2;

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(242 + (typeRow * 132) + (this.animFrameX * 66), 674, 66, 66), Color.White, MIRIZOUtility.Vector2ToRadians(this.Velocity), new Vector2(33f, 33f), this.scale, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        } 

        #endregion

        #region Death and Related


        public override void WasAbsorbed()
        {
            int typeRow = 1;
            if (this.ReflectType == ReflectType.Yellow)
                typeRow = 0;
            if (this.ReflectType == ReflectType.Unreflectable)
                typeRow = 2;

            // The particle is placed 32 px ahead along the direction of travel. This path sets
            // alive false directly rather than calling die, so no explosion is made.
            MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + (MIRIZOUtility.SafeNormalize(this.Velocity) * 32f), MIRIZOUtility.SafeNormalize(this.Velocity), 0f, new Rectangle(790, 88 + (typeRow * 58), 58, 58), new Vector2(29), Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(this.Velocity), 0f, 4f, 1f, 24, 3, true, 0, -1, false, false);
            this.alive = false;
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Each tile handler moves the centre 40 px away from the surface it hit before die, so
            // the explosion spawned there is centred off the tile.
            this.center.Y += 40f;
            this.die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            this.center.Y -= 40f;
            this.die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            this.center.X += 40f;
            this.die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            this.center.X -= 40f;
            this.die();
        }

        protected override void die()
        {
            EnemyBullet_Explosion bExplode = Bleed_II.MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(this.Center, Vector2.Zero);
            // The explosion is 256 by 256 whatever the current growth, and carries this bullet's
            // Damage.
            bExplode.SetParameters(256, 256, this.Damage, true, 1f);
            base.die();
        }

        /// <summary>
        /// Creates either a special large-style reflection if this has grown to at least 40% of its full size, or a standard 128px bullet if not.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            if (this.growAmount >= 0.40f)
            {
                PlayerBullet_ReflectedBullet_Large bullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet_Large>(this.Center, reflectDirection * 15f);
                bullet.SetProperties(BulletStyle.Ball256, this.reflectType);
                bullet.SetOwner(player);
            }
            else
            {
                PlayerBullet_ReflectedBullet bullet = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(this.Center, reflectDirection * 15f);
                bullet.SetProperties(BulletStyle.Ball128, this.reflectType);
                bullet.SetOwner(player);
            }

            base.WasReflected_Perfect(reflectDirection, player);
        }

        #endregion
    }
}
