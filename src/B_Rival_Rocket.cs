/*
 * Runs a missile that flies straight along its starting heading while speeding up.
 * SetBossRoomDimensions rescales the spawn velocity to the initial speed. Update adds acceleration
 * along the heading up to a difficulty-based maximum, trails smoke particles and cycles three
 * frames, and Draw rotates the sprite to the heading. The rocket is dropped silently past the room
 * margin. Tile contact ends it through die with a missile explosion, and KillMe removes it with
 * only a particle explosion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#pragma warning disable 1591

namespace Bleed_II {
    /// <summary>
    /// Missile fired by Rival.
    /// </summary>
    public class B_Rival_Rocket : Boss {

        Microsoft.Xna.Framework.Graphics.Texture2D spriteSheet;

        public B_Rival_Rocket() : base() {
            Width = Height = 40;

            // Health is read from the difficulty engine here and again in Initialize, so it is
            // refreshed each time Initialize runs.
            maxHealth = MIRIZODifficultyEngine.GetValue(B_Rival._rocketsHealth);
            damage = 10;
            knockback = 20;

            alwaysUpdate = true;
            blocksBigShots = false;

            collidesWithEntities = false;
            collidesWithTiles = true;
        }

        public override int GetDrawOrder() {
            return 250;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Sprites/Bosses/7_rival");

            base.loadContent();
        }

        float SPEED_INITIAL { get { return MIRIZODifficultyEngine.GetValue(B_Rival._rocketsSpeedInit); } }
        float SPEED_MAX { get { return MIRIZODifficultyEngine.GetValue(B_Rival._rocketsSpeedMax); } }
        float SPEED_ACCEL_FACTOR { get { return 1.15f; } }

        /// <summary>
        /// This also serves as the launch step: the caller's velocity only supplies a direction,
        /// which is rescaled to the initial speed. A rocket with no velocity is removed at once.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            if (Velocity == Vector2.Zero) {
                alive = false;
                return;
            }

            velocity = MIRIZOUtility.SafeNormalize(Velocity) * SPEED_INITIAL;
        }

        public override void Initialize() {
            maxHealth = MIRIZODifficultyEngine.GetValue(B_Rival._rocketsHealth);
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {

            //Accelerate
            Vector2 acceleration = MIRIZOUtility.SafeNormalize(Velocity) * SPEED_ACCEL_FACTOR;
            velocity += acceleration * MIRIZOTimeEngine.TimeSpeed;

            //Cap speed
            if (this.velocity.Length() > SPEED_MAX) {
                this.velocity = MIRIZOUtility.SafeNormalize(this.velocity) * SPEED_MAX;
            }

            base.Update(elapsedTimeMilliseconds);

            // Only the side the rocket is heading toward is checked, 320 pixels outside the room.
            if (Velocity.X < 0 && Center.X < BossRoom_MinX - 320) { this.alive = false; }
            if (Velocity.X > 0 && Center.X > BossRoom_MaxX + 320) { this.alive = false; }
            if (Velocity.Y < 0 && Center.Y < BossRoom_MinY - 320) { this.alive = false; }
            if (Velocity.Y > 0 && Center.Y > BossRoom_MaxY + 320) { this.alive = false; }


            fxTimer += elapsedTimeMilliseconds;
            // Emits a smoke particle every 31 ms, placed 48 pixels behind Center plus a random
            // offset scaled by 24. It drifts backward at speed 2, turned by a random angle from
            // -16 to 15 degrees.
            if (fxTimer > 31) {
                fxTimer = 0;
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        center: Center - MIRIZOUtility.SafeNormalize(Velocity) * 6 * 8 + MIRIZOUtility.GetRandomVector2() * 4 * 6,
                        velocity: Vector2.Transform(MIRIZOUtility.SafeNormalize(-Velocity) * 2, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))),
                        weight: -0.25f,
                        texCoords: new Rectangle(49 * 8, 72 * 8 + 2, 18, 18),
                        origin: null,
                        colour: Color.White,
                        alpha: 255,
                        fadeSpeed: 0,
                        rotation: MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                        rotationSpeed_inDeg: 0,
                        scale: 4,
                        scaleFactor: 1,
                        fps: 64,
                        animMaxFrame: 6,
                        dieOnAnimEnd: false
                    );
                }
            }

            animTimer += elapsedTimeMilliseconds;
            // Three frames cycle every 31 ms.
            if (animTimer >= 31f) {
                animFrameX++;
                animTimer = 0;
            }
            if (animFrameX > 2 || animFrameX < 0) { animFrameX = 0; }
        }

        float fxTimer;

        float animTimer;
        int animFrameX;

        /// <summary>
        /// Removes the rocket without calling die, so MakeMissileExplosion is skipped and only a
        /// particle explosion is shown.
        /// </summary>
        public void KillMe() {
            alive = false;

            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 7, 6, false);
        }

        protected override void onTileCollision_Ceiling(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_Floor(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_LeftSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        protected override void onTileCollision_RightSide(Microsoft.Xna.Framework.Vector2 adjVector, int tileNumber) {
            die(false);
        }
        /// <summary>
        /// Tile hits call die(false), so MakeMissileExplosion receives true for them.
        /// </summary>
        protected override void die(bool killedByPlayer = true) {
            Enemy.MakeMissileExplosion(Center, !killedByPlayer);

            base.die(killedByPlayer);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch) {
            // Drawn rotated to the heading from source x = 144 + animFrameX × 20, centred by the
            // (10, 22) origin.
            spriteBatch.Draw(spriteSheet,
                             Center,
                             new Microsoft.Xna.Framework.Rectangle(
                                 36 * 4 + animFrameX * 5 * 4,
                                 718,
                                 20, 44),
                             Microsoft.Xna.Framework.Color.White,
                             MIRIZOUtility.Vector2ToRadians(Velocity),
                             new Microsoft.Xna.Framework.Vector2(10, 22),
                             4,
                             SpriteEffects.None,
                             0);

            base.Draw(spriteBatch);
        }

    }
}
