/*
 * Runs a dropped weapon that falls with weight 3 and lands on solid tiles. While airborne it spins
 * in the direction of its X velocity. Once grounded it lies at 90 degrees while its sliding slows.
 * Its airborne box size depends on WeaponType, brightness eases toward 128, and a landing plays a
 * sound. Draw picks the sprite from type and colour, and KillMe removes it with a small explosion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II {
    public class E_Invader_OutroWeapon : Enemy {
        public InvaderWeaponType WeaponType;
        public float RotationRad;
        private float rotationSpeedRad;

        public ReflectType WeaponColour;
        public bool IsFacingRight = true;

        private float drawBrightness = 255f;
        private float drawAlpha = 255f;
        private float lifeTimer;

        public E_Invader_OutroWeapon() : base() {
            this.Width = 64;
            this.Height = 64;
            this.weight = 3f;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.ignoreAllCollisions = true;
            this.collidesWithTiles = true;
            this.collidesWithPassThruTiles = false;
            this.collidesWithEntities = false;
        }

        public override int GetDrawOrder() {
            return 25;
        }

        public override float GetEntityTimeSpeed() {
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f) {
                return MIRIZOTimeEngine.TimeSpeed;
            }

            return MIRIZOTimeEngine.TimeSpeed * 0.5f;
        }

        public override void Initialize() {
            // Type, colour and facing are reset here, so a spawner must set them after Initialize.
            this.WeaponType = InvaderWeaponType.Rifle;
            this.WeaponColour = ReflectType.Purple;
            this.IsFacingRight = true;

            this.RotationRad = 0f;
            this.drawBrightness = 255f;
            this.drawAlpha = 255f;
            this.lifeTimer = 0f;
            this.alwaysUpdate = true;
            // 2.00 to 8.99 degrees per frame, stored in radians.
            this.rotationSpeedRad = MathHelper.ToRadians(Game1.RandomNumber.Next(200, 900) * 0.01f);

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            bool wasOnGround = this.onGround;
            if (OnGround) {
                // On the ground it stops asking for off-screen updates and loses 15% of its X
                // speed per frame. Unlike the body, it keeps its weight.
                this.alwaysUpdate = false;
                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                this.RotationRad = MathHelper.ToRadians(90);

            } else {
                if (this.WeaponType == default(InvaderWeaponType)) {
                    // The enum's zero value gets a 40 by 40 box and every other type 64 by 64. The
                    // size is set each airborne frame, before base.Update runs.
                    this.Width = 40;
                    this.Height = 40;
                } else {
                    this.Width = 64;
                    this.Height = 64;
                }

                float rotationVector = this.rotationSpeedRad;

                if (this.Velocity.X < 0) {
                    rotationVector *= -1;
                }

                this.RotationRad += rotationVector * MIRIZOTimeEngine.TimeSpeed;
            }

            this.drawBrightness = MathHelper.Lerp(this.drawBrightness, 128, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            if (this.lifeTimer > 0) {
                this.alwaysUpdate = true;
                this.lifeTimer += elapsedTimeMilliseconds;
                if (this.lifeTimer >= 250) {
                    this.drawAlpha -= 8f * MIRIZOTimeEngine.TimeSpeed;
                    if (this.drawAlpha <= 32) {
                        this.alive = false;
                        return;
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // wasOnGround was read before base.Update, so the sound plays only on the frame of
            // touchdown.
            if (!wasOnGround && this.onGround) {
                Player.PlayEnvironmentalSound_Land(this.Center, 0.4f);
            }
        }

        public void KillMe() {
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center, 2, 4, false);
            MIRIZOAudioEngine.PlaySound("Explosion Small", this.Center);
            this.alive = false;
        }

        protected Color drawColor {
            get {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness, (byte)drawAlpha);
            }
        }

        private int yOffset {
            get {
                if (this.WeaponColour == ReflectType.Yellow) {
                    return 1;
                } else {
                    return 0;
                }
            }
        }

        private Rectangle sourceRectangle {
            get {
                // The rocket launcher and the fallback sprite stay at column 242 and move down one
                // sprite height for Yellow. For example, a yellow rocket launcher reads (242, 804,
                // 24, 64). The grenade instead moves 400 to the right.
                if (this.WeaponType == InvaderWeaponType.RocketLauncher) {
                    return new Rectangle(242, 740 + this.yOffset * 64, 24, 64);
                }
                if (this.WeaponType == InvaderWeaponType.Grenade) {
                    return new Rectangle(324 + this.yOffset * 400, 373, 30, 50);
                }

                return new Rectangle(242, 868 + this.yOffset * 44, 24, 44);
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
            // The origin is half the source size, so every weapon spins about its centre.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                this.Center,
                this.sourceRectangle,
                this.drawColor,
                this.RotationRad,
                new Vector2(this.sourceRectangle.Width, this.sourceRectangle.Height) / 2f,
                4, this.spriteEffects, 0f);
            
            base.Draw(spriteBatch);
        }
    }
}
