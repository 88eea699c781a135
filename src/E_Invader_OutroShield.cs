/*
 * Runs a loose shield that falls with weight 3 and no collisions, spinning at a random rate while
 * it darkens toward half brightness. After 250 ms it fades, and it is removed when alpha reaches
 * 32 or it drops 128 pixels below the camera view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II {
    public class E_Invader_OutroShield : Enemy {
        public float RotationRad;
        private float rotationSpeedRad;

        public ReflectType ShieldColour;
        public bool IsFacingRight = true;

        private float drawBrightness = 255f;
        private float drawAlpha = 255f;
        private float lifeTimer;

        public E_Invader_OutroShield() : base() {
            this.Width = 64;
            this.Height = 64;
            this.weight = 3f;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = false;
            this.collidesWithPassThruTiles = false;
            this.collidesWithEntities = false;
        }

        public override int GetDrawOrder() {
            return 50;
        }

        /// <summary>
        /// Below 0.9 global speed it runs at half that speed.
        /// </summary>
        public override float GetEntityTimeSpeed() {
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f) {
                return MIRIZOTimeEngine.TimeSpeed;
            }

            return MIRIZOTimeEngine.TimeSpeed * 0.5f;
        }

        public override void Initialize() {
            // Colour and facing are reset here, so a spawner must set them after Initialize.
            this.ShieldColour = ReflectType.Purple;
            this.IsFacingRight = true;

            this.RotationRad = 0f;
            this.drawBrightness = 255f;
            this.drawAlpha = 255f;
            this.lifeTimer = 0f;
            // 1.00 to 6.99 degrees per frame, stored in radians.
            this.rotationSpeedRad = MathHelper.ToRadians(Game1.RandomNumber.Next(100, 700) * 0.01f);

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            float rotationVector = rotationSpeedRad;

            // Checked every frame, so the spin reverses whenever X velocity changes sign.
            if (this.Velocity.X < 0) {
                rotationVector *= -1;
            }

            this.RotationRad += rotationVector * MIRIZOTimeEngine.TimeSpeed;
            this.drawBrightness = MathHelper.Lerp(this.drawBrightness, 128, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            this.lifeTimer += elapsedTimeMilliseconds;
            if (this.lifeTimer >= 250) {
                // From 255 at 8 per frame, alpha reaches 31 after 28 frames at TimeSpeed 1.
                // Removal then returns before base.Update.
                this.drawAlpha -= 8f * MIRIZOTimeEngine.TimeSpeed;
                if (this.drawAlpha <= 32) {
                    this.alive = false;
                    return;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            if (this.Center.Y > Game1.Camera.ViewArea.Bottom + 128) {
                this.alive = false;
            }
        }

        protected Color drawColor {
            get {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness, (byte)drawAlpha);
            }
        }

        private int xOffset {
            get {
                // Yellow shields read 400 pixels to the right.
                if (this.ShieldColour == ReflectType.Yellow) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }

        private SpriteEffects spriteEffects {
            get {
                if (this.IsFacingRight) {
                    return SpriteEffects.None;
                }
                return SpriteEffects.FlipHorizontally;
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                this.Center,
                new Rectangle(212 + this.xOffset * 400, 328, 28, 52),
                this.drawColor,
                this.RotationRad,
                new Vector2(14, 26),
                4, this.spriteEffects, 0f);
            
            base.Draw(spriteBatch);
        }
    }
}
