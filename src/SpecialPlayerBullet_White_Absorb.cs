/*
 * A short-lived player bullet that advances one animation frame every 31 ms and dies after frame
 * 4. While its frame is 0 or 1, every reflectable enemy bullet it is tested against and found
 * within range is absorbed, and the style engine and a Player_White owner are notified. isRelevant
 * always returns false, so absorbing is a side effect of the relevance check and the bullet never
 * takes part in normal collisions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class SpecialPlayerBullet_White_Absorb : PlayerBullet
    {
        private const float ABSORB_SCALE = 1.15f;

        private float animTimer;
        public int animFrameX;
        /// <summary>
        /// The absorb radius is 40 × 1.84 = 73.6 units.
        /// </summary>
        private float ABSORB_RADIUS
        {
            get { return 40 * 1.84f; }
        }

        public SpecialPlayerBullet_White_Absorb() : base()
        {
            this.weaponCode = 0;
            this.Width = 100;
            this.Height = 100;
            this.damage = 1;
            this.collidesWithTiles = false;
        }

        public override void Initialize()
        {
            this.animTimer = 0;
            this.animFrameX = 0;

            base.Initialize();
        }

        private void checkCollision_EnemyBulletsOnly(EnemyBullet enemyBullet)
        {
            if (enemyBullet.ReflectType == ReflectType.Unreflectable) return;
            // For example, an enemy bullet with radius 10 is absorbed when the two centres are
            // less than 83.6 units apart.
            if ((this.Center - enemyBullet.Center).Length() < ABSORB_RADIUS + enemyBullet.Radius)
            {
                // collided with an enemy bullet! absorb it :)
                enemyBullet.WasAbsorbed();
                MIRIZOStyleEngine.Alert_AbsorbedBullet_WhiteOnly();
                if (this.Owner != null && this.Owner is Player_White)
                    ((Player_White)this.Owner).Alert_AbsorbedBullet(enemyBullet);
            }
        }

        protected override bool isRelevant(Entity entity)
        {
            // no more collisions if we're done animating
            if (this.animFrameX > 1) return false;
            
            if (!entity.Alive || entity.IgnoreAllCollisions || entity == this) return false;

            if (entity is EnemyBullet)
                checkCollision_EnemyBulletsOnly((EnemyBullet)entity);

            return false;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            this.animTimer += elapsedTimeMilliseconds;
            if (this.animTimer >= 31)
            {
                this.animTimer = 0;
                this.animFrameX++;
                // The bullet dies on the step that would move it to frame 5, about 155 ms after it
                // was created.
                if (this.animFrameX > 4) this.die(false);
            }

            base.Update(elapsedTimeMilliseconds);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Frames are read from the owner's sprite sheet starting at x = 352, 40 pixels apart.
            // Each frame is drawn at scale 4 × 1.15 = 4.6, rotated to the velocity and flipped
            // vertically.
            spriteBatch.Draw(this.OwnerSpriteSheet, this.Center, new Rectangle(352 + this.animFrameX * 40, 0, 40, 40), Color.White, MIRIZOUtility.Vector2ToRadians(this.Velocity), new Vector2(20, 20), 4 * ABSORB_SCALE, SpriteEffects.FlipVertically, 0);

            base.Draw(spriteBatch);
        }
    }
}
