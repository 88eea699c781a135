/*
 * A spinning boss hazard that falls each Update at a speed, and with extra updates, read from
 * difficulty values. After the base Update runs, it dies once its bottom passes the room's floor.
 * Two enemy hitboxes, made in Initialize, are moved every update to points that rotate with the
 * sprite. Dying spawns debris entities; KillMe ends it with an explosion but no debris.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class B_RoboBunny_Shuttle : Boss {

        private Texture2D spriteSheet;
        private EnemyHitbox hitboxF, hitboxB;
        private float rotation_Deg;
        private Vector2 debrisDirection = Vector2.Zero;

        public B_RoboBunny_Shuttle()
            : base() {
            Width = 320;
            Height = 320;
            weight = 0f;
            maxHealth = 999;
            damage = 10;
            knockback = 50;
            invincible = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboBunny");
            base.loadContent();
        }

        public override void Initialize() {
            hitboxF = MIRIZOEntityEngine.Make_EnemyHitbox(216, 216, this, true);
            hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox(240, 240, this, true);
            Rotation_Deg = Game1.RandomNumber.Next(0, 360);
            base.Initialize();
        }

        private float Rotation_Deg {
            get { return rotation_Deg; }
            set {
                rotation_Deg = value;
                if (rotation_Deg > 360)
                    rotation_Deg -= 360;
                if (rotation_Deg < 0)
                    rotation_Deg += 360;
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {

            Rotation_Deg -= 5f * MIRIZOTimeEngine.TimeSpeed;

            velocity.Y = MIRIZODifficultyEngine.GetValue(B_RoboBunny._malfShuttleFallSpeed);
            extraUpdates = MIRIZODifficultyEngine.GetValue(B_RoboBunny._malfShuttleExtraUpdates);

            base.Update(elapsedTimeMilliseconds);

            // This check comes after base.Update, so it uses the position from this update.
            if (MaxY > BossRoom_MaxY) {
                die();
            }
            
            // Offsets are rotated by the current angle. At 0 degrees, hitboxF sits 272 right of
            // and 36 below Center; at 90 degrees, the same offset becomes 36 left and 272 below.
            hitboxF.Teleport(Center +
                Vector2.Transform(new Vector2(256 + 16, 36), 
                Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))));
            hitboxB.Teleport(Center +
                Vector2.Transform(new Vector2(-256 - 20 - 8, -12), 
                Matrix.CreateRotationZ(MathHelper.ToRadians(Rotation_Deg))));

        }

        protected override void die(bool killedByPlayer = true) {
            MakeParticle_FinalExplosion(Center, false, 320, true, 0f, true, false);

            // The debris count is read from the difficulty table on each loop test. Each piece
            // starts 128 units along its direction from GetRandomVector2 and moves along it at 12
            // to 34 times that vector.
            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(B_RoboBunny._malfShuttleDebris); i++) {
                debrisDirection = MIRIZOUtility.GetRandomVector2(-35, 35);
                MIRIZOEntityEngine.MakeGenericEntity<E_RoboBunny_ShuttleDebris>(Center + debrisDirection * 128, debrisDirection * (float)Game1.RandomNumber.Next(12, 35));
            }

            alive = false;
        }

        /// <summary>
        /// Unlike die, this gives only the explosion and spawns no debris.
        /// </summary>
        public void KillMe() {
            MakeParticle_FinalExplosion(Center, false, 320, true, 0f, true, false);
            alive = false;
        }

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Rectangle(0, 192, 256, 128),
                             Color.White,
                             MathHelper.ToRadians(Rotation_Deg),
                             new Vector2(256/2, 128/2),
                             4,
                             SpriteEffects.None,
                             0f);
            
            base.Draw(spriteBatch);

            // Hitbox outlines are drawn only while the cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes) {
                hitboxF.Draw(spriteBatch);
                hitboxB.Draw(spriteBatch);
            }
        }

    }
}
