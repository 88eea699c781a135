/*
 * Defines an enemy projectile that passes through entities but hits tiles and cycles a three-frame
 * animation. On a perfect reflect it spawns a reflected bullet owned by the player. On death it
 * bursts particles whose colour depends on its reflect type. Draw turns it to face its velocity
 * and adds an overlay for its reflect type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class EB_Ninja_ElectricBullet : EnemyBullet
    {
        #region Content + CTOR

        private Texture2D spriteSheet;
        public EB_Ninja_ElectricBullet()
            : base()
        {
            Width = 80;
            Height = 80;

            damage = 10;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder()
        {
            return 530;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_ninja");

            base.loadContent();
        }
        #endregion

        #region Initialize + Update

        public override void Initialize()
        {
            absorbHealAmount = 6;

            base.Initialize();
        }

        int animFrameY;
        float animTimer;
        public override void Update(float elapsedTimeMilliseconds)
        {
            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Every 41 ms the sheet row moves through 0, 1, 2 and wraps; resetting the timer to 0
            // drops any overshoot.
            if (animTimer >= 41f)
            {
                animFrameY++;
                if (animFrameY > 2)
                {
                    animFrameY = 0;
                }

                animTimer = 0f;
            }
        }
        #endregion

        #region Reflect

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            const float reflectVelocity = 15f;

            // The reflected bullet starts at this bullet's centre with speed 15 along
            // reflectDirection, so a unit direction (1, 0) gives velocity (15, 0). It keeps this
            // bullet's reflect type.
            PlayerBullet_ReflectedBullet reflect = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * reflectVelocity);
            reflect.SetProperties(BulletStyle.Ball128, reflectType);
            reflect.SetOwner(player);

            base.WasReflected_Perfect(reflectDirection, player);
        }

        #endregion

        #region Die

        protected override void die()
        {
            const int particleCount = 24;
            int colorRectY = 2;
            // The Yellow reflect type picks particle row 0 (y 284); every other type uses row 2 (y
            // 364).
            if (ReflectType == ReflectType.Yellow)
            {
                colorRectY = 0;
            }

            // The spawn offset is -12 to 11 on each axis because Next's upper bound is exclusive,
            // and the particle is angled along Velocity.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0f, new Rectangle(0, 284 + (colorRectY * 40), 40, 40), null, Color.White, 255, 0f, MIRIZOUtility.Vector2ToRadians(Velocity), 0f, 4f, 1f, particleCount, 5, true, 0, -1, false, false);

            base.die();
        }
        #endregion

        #region Draw 

        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, Center, new Rectangle(854, animFrameY * 64, 46, 64), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(23, 23), 4f, SpriteEffects.None, 0f);

            // The overlay column is 854 plus ReflectTextureOffset times 46, on rows starting at
            // 192 with the same animFrameY; unreflectable bullets draw only the base frame.
            if (ReflectType != ReflectType.Unreflectable)
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(854 + (ReflectTextureOffset * 46), 192 + animFrameY * 64, 46, 64), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity), new Vector2(23, 23), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
        }
        #endregion
    }
}
