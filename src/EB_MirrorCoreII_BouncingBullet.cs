/*
 * A boss bullet that flies freely and bounces off tile ceilings and floors, while side walls have
 * no effect on it. It flips between two animation frames. Its sprite column and death fragment
 * depend on its reflect type. A perfect reflection fires a ball back as a player bullet owned by
 * the reflecting player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class EB_MirrorCoreII_BouncingBullet : EnemyBullet{
        float animTimer;
        int animFrameX;

        public EB_MirrorCoreII_BouncingBullet() {
            Width = 60;
            Height = 60;

            damage = 10;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder() {
            return 550;
        }

        public override void Initialize() {
            absorbHealAmount = 6;
            ReflectType = ReflectType.Yellow;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);
            animTimer += elapsedTimeMilliseconds;

            if (animTimer > 50) {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 1) animFrameX = 0;
            }
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player) {

            // The returned bullet moves at 15 times the reflect direction and keeps this bullet's
            // reflect type.
            PlayerBullet_ReflectedBullet pb = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet>(Center, reflectDirection * 15);
            pb.SetProperties(BulletStyle.Ball128, reflectType);
            pb.SetOwner(player);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        void playBounceSFX() {
            MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Bullet Row Bounce", Center, 1, -99, false);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            // Flips Y only while moving into the ceiling, so repeated contact reports cannot send
            // it back into the tile. The sound still plays on each report.
            if (Velocity.Y < 0) velocity.Y *= -1;
            playBounceSFX();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            if (Velocity.Y > 0) velocity.Y *= -1;
            playBounceSFX();
        }

        /// <summary>
        /// Left and right hits are left empty, so the bullet keeps its horizontal speed and does
        /// not bounce off side walls.
        /// </summary>
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {

        }

        protected override void die() {
            // Fragment row 284 is used for the default type, with 40 added for Green and 80 for
            // Unreflectable.
            int fragMoveY = 284;
            if (ReflectType == ReflectType.Green) fragMoveY += 40;
            if (ReflectType == ReflectType.Unreflectable) fragMoveY += 80;

            // Random.Next excludes its upper bound, so the fragment lands -12 to 11 pixels from
            // the center. It is turned to face the direction of travel.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(Game1.RandomNumber.Next(-12, 12), Game1.RandomNumber.Next(-12, 12)), Vector2.Zero, 0, new Rectangle(0, fragMoveY, 40, 40), null, Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 1 * 4, 1, 24, 5, true);

            base.die();
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // Columns start at 90, 142 or 194 by reflect type, and the two frames are 26 pixels
            // apart. At scale 5, each 26-pixel frame shows as 130 pixels.
            int frameX = 90;
            if (ReflectType == ReflectType.Green) frameX += 52;
            if (ReflectType == ReflectType.Unreflectable) frameX += 104;

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(frameX + (animFrameX * 26), 950, 26, 26), Color.White, 0, new Vector2(13, 13), 5, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
