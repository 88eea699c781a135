/*
 * A heavy enemy projectile that falls under weight, flickers between two sprite frames and sheds
 * tinted sparks as it flies. Hitting a tile on any side pushes its center back from the wall and
 * calls die, which leaves an explosion and a random-sized ring of smaller bullets of the same
 * reflect type. Being absorbed ends it with a single particle and no explosion, while a perfect
 * reflection sends a large player bullet back along the reflect direction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class EB_Valentine_PII_Grenade : EnemyBullet {

        private float animTimer, fxTimer;
        private int animFrameX;

        public EB_Valentine_PII_Grenade() {
            base.Width = 168;
            base.Height = 168;
            base.damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
            base.weight = 2.5f;
            base.alwaysUpdate = true;
            base.collidesWithEntities = false;
            base.collidesWithTiles = true;
        }

        public override int GetDrawOrder() {
            return 510;
        }

        public override void Initialize() {
            base.absorbHealAmount = 10;
            // Damage is read again here, so it matches the difficulty at the moment Initialize
            // runs rather than at construction.
            base.damage = MIRIZODifficultyEngine.GetValue(DifficultyValue.EnemyBulletDamage_Huge);
            base.ReflectType = ReflectType.Unreflectable;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);

            animTimer += elapsedTimeMilliseconds;
            // Only frames 0 and 1 are used, switched each time more than 50 ms has built up; any
            // overshoot is dropped when the timer resets.
            if (animTimer > 50) {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > 1)
                    animFrameX = 0;
            }

            fxTimer += elapsedTimeMilliseconds;
            if (fxTimer >= 100) {
                fxTimer = 0;
                // Trail direction is the flight direction turned by a random whole angle from -25
                // to 24 degrees, since Next excludes its upper bound.
                Vector2 scale = Vector2.Transform(MIRIZOUtility.SafeNormalize(base.Velocity), Matrix.CreateRotationZ(MathHelper.ToRadians((float)Game1.RandomNumber.Next(-25, 25))));
                Vector2 offset = MIRIZOUtility.GetRandomVector2() * Radius * .5f;
                // Two particles share one spawn point and motion: one tinted by reflect type and
                // one white, taken from a different sprite row.
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + offset, scale * 4, 0, new Rectangle(52, 0, 26, 26), null, particleColour, 255, 0, 0, 0, 4, 1, 16, 6);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + offset, scale * 4, 0, new Rectangle(52, 174, 26, 26), null, Color.White, 255, 0, 0, 0, 4, 1, 16, 3);
            }
        }

        Color particleColour {
            get {
                switch (base.ReflectType) {
                    case ReflectType.Purple: return new Color(255, 128, 255);
                    case ReflectType.Yellow: return new Color(255, 255, 80);
                    default: return new Color(0, 176, 255);
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // gt picks the sprite column group: Yellow is 0, Unreflectable is 2 and anything else
            // is 1. For Unreflectable on frame 1, x = 242 + 264 + 66 = 572. The 66-pixel cell is
            // drawn at four times size, centered and turned to face the velocity.
            int gt = 1;
            if (base.ReflectType == ReflectType.Yellow)
                gt = 0;
            if (base.ReflectType == ReflectType.Unreflectable)
                gt = 2;
            spriteBatch.Draw(MIRIZOResource.TextureEnemy, Center, new Rectangle(242 + gt * 132 + animFrameX * 66, 674, 66, 66), Color.White, MIRIZOUtility.Vector2ToRadians(Velocity),
                new Vector2(33, 33), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }

        public override void WasAbsorbed() {
            int gt = 1;
            if (base.ReflectType == ReflectType.Yellow)
                gt = 0;
            if (base.ReflectType == ReflectType.Unreflectable)
                gt = 2;
            // The same gt choice picks the absorb sprite row, for example 88 + 2 * 58 = 204 for
            // Unreflectable. The particle starts 32 units ahead along the velocity.
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center + MIRIZOUtility.SafeNormalize(Velocity) * 32, MIRIZOUtility.SafeNormalize(Velocity), 0,
                new Rectangle(790, 88 + gt * 58, 58, 58), new Vector2(29, 29), Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(Velocity), 0, 4, 1, 24, 3);
            base.alive = false;
        }

        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player) {
            PlayerBullet_ReflectedBullet_Large r = MIRIZOEntityEngine.MakeGenericEntity<PlayerBullet_ReflectedBullet_Large>(Center, reflectDirection * 15);
            r.SetProperties(BulletStyle.Ball256, reflectType);
            r.SetOwner(player);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber) {
            // The center moves 32 units away from the wall before die, so the explosion and the
            // burst are placed clear of the tile.
            center.Y += 32;
            die();
        }

        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber) {
            center.Y -= 32;
            die();
        }

        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber) {
            center.X += 32;
            die();
        }

        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber) {
            center.X -= 32;
            die();
        }

        protected override void die() {
            EnemyBullet_Explosion e = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
            e.SetParameters(256, 256, Damage, true);
            int count = MIRIZODifficultyEngine.GetValue(B_Valentine_PII._invaderGrenadeBulletCount);
            int speed = MIRIZODifficultyEngine.GetValue(B_Valentine_PII._invaderGrenadeBulletSpeed);
            // The burst adds 0 to 2 extra bullets to the difficulty count, so a count of 8 gives 8
            // to 10 bullets. It is also passed a random 0.0 to 0.9 in steps of 0.1.
            Enemy.FireBulletBurst(Center, 32, count + Game1.RandomNumber.Next(0, 3), speed, 
                0, 360, ReflectType, Game1.RandomNumber.Next(0, 10) * .1f, BulletStyle.Ball96);

            base.die();
        }
    }
}
