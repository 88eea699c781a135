/*
 * Runs a body that falls with weight 3, darkens from full to half brightness, and while airborne
 * faces against its horizontal motion. After landing it slides to a stop and becomes weightless.
 * Each frame it is drawn from sprite-sheet pieces at scale 4: backpack (only while airborne), then
 * body, then head. Head and backpack offsets are mirrored by facing and rotated with the body. One
 * resting test, on the ground or zero velocity, is repeated in each geometry property and switches
 * every piece between an upright flying pose and a lying one. Initialize gives some bodies a 600
 * ms fuse that ends in KillMe.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II {
    public class E_Invader_Outro : Enemy {
        protected Texture2D spriteSheet;
        public ReflectType InvaderColour;
        public bool IsFacingRight;
        public InvaderHeadType HeadType;
        public InvaderBackpackType BackpackType;
        protected const int HEAD_FRAMES_END_AT_THIS_Y = 108;
        /// <summary>
        /// Added to Center to place the body; nothing in this class changes it from zero.
        /// </summary>
        protected Vector2 offsetVector = Vector2.Zero;

        private float drawBrightness = 255f;
        private float explosionTimer;

        public E_Invader_Outro() : base() {
            this.Width = 64;
            this.Height = 152;
            this.weight = this.WEIGHT;
            this.ignoreAllCollisions = true;
            this.invincible = true;
            this.alwaysUpdate = true;
            this.collidesWithTiles = true;
            this.collidesWithPassThruTiles = true;
        }

        private int WEIGHT {
            get { return 3; }
        }

        public override int GetDrawOrder() {
            return 50;
        }

        protected override void loadContent() {
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Enemies/enemies");
            base.loadContent();
        }

        /// <summary>
        /// At or above 0.9 this returns the global TimeSpeed; below it returns a quarter, so 0.5
        /// gives 0.125. The eases in Update use the global TimeSpeed directly, not this value.
        /// </summary>
        public override float GetEntityTimeSpeed() {
            if (MIRIZOTimeEngine.TimeSpeed >= 0.9f) {
                return MIRIZOTimeEngine.TimeSpeed;
            }

            return MIRIZOTimeEngine.TimeSpeed * 0.25f;
        }

        private int CHANCE_OF_EXPLOSION {
            get { return 25; }
        }

        public override void Initialize() {
            this.explosionTimer = 0f;
            // Only when the roll succeeds is the 600 ms fuse armed; otherwise the timer stays 0
            // and the body never explodes by itself.
            if (MIRIZOUtility.GetRandomBool(this.CHANCE_OF_EXPLOSION)) {
                this.explosionTimer = 600f;
            }

            this.alwaysUpdate = true;
            this.drawBrightness = 255f;
            // Starting airborne lets the first touchdown register as a landing.
            this.onGround = false;
            this.weight = this.WEIGHT;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            bool wasOnGround = this.onGround;
            // Brightness moves 10% of the gap toward 128 each frame: 255 becomes 242.3 after one
            // frame, and half the gap is gone after about 7 frames.
            this.drawBrightness = MathHelper.Lerp(this.drawBrightness, 128, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            if (this.onGround) {
                // A landed body stops asking for off-screen updates and loses 15% of its X speed
                // per frame. Once that speed is within 2, weight and velocity drop to zero, so it
                // lies still and skips the landing effects from then on.
                this.alwaysUpdate = false;
                this.velocity.X = MathHelper.Lerp(this.velocity.X, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                if (Math.Abs(this.Velocity.X) <= 2f) {
                    this.weight = 0f;
                    this.Velocity = Vector2.Zero;
                }
            } else {
                if (this.Weight > 0) {
                    // Facing is only retaken while weight is positive, so a resting body keeps its
                    // last facing.
                    if (this.Velocity.X < 0f) {
                        this.IsFacingRight = true;
                    } else {
                        this.IsFacingRight = false;
                    }
                }
            }

            // The fuse keeps alwaysUpdate on even after landing. On expiry the body returns before
            // base.Update.
            if (this.explosionTimer > 0) {
                this.alwaysUpdate = true;
                this.explosionTimer -= elapsedTimeMilliseconds;
                if (this.explosionTimer <= 0) {
                    this.KillMe();
                    return;
                }
            }

            base.Update(elapsedTimeMilliseconds);

            // wasOnGround was read before base.Update, so this catches only the frame of
            // touchdown.
            if (this.Weight > 0) {
                if (wasOnGround == false && this.onGround) {
                    Player.PlayEnvironmentalSound_Land(this.Center, 0.75f);
                    Game1.Camera.Shake(12, 0.95f);
                }
            }
        }

        public void KillMe() {
            // The blast is placed 50 below Center, on the lower part of the 152-tall box.
            MIRIZOParticleEngine.GetInstance().Make_Explosion(this.Center + new Vector2(0, 50), 7, 6, false);
            MIRIZOAudioEngine.PlaySound("Invader Explode", this.Center, 1f, -99f, true);
            Game1.Camera.Shake(20, 0.95f);
            this.alive = false;
        }

        protected int TEXTURE_X_OFFSET {
            get {
                if (this.InvaderColour == ReflectType.Yellow) {
                    // Yellow bodies read the same layout 400 pixels to the right; every other
                    // colour uses offset 0.
                    return 400; // 100 * 4
                } else {
                    return 0;
                }
            }
        }

        protected Vector2 transformVector {
            // Flips local X offsets when facing left, matching the FlipHorizontally used on the
            // sprites.
            get {
                if (this.IsFacingRight) {
                    return new Vector2(1f, 1f);
                }
                return new Vector2(-1f, 1f);
            }
        }

        protected Vector2 drawOrigin {
            get {
                return this.Center;
            }
        }

        protected Vector2 bodyPosition {
            get {
                return this.drawOrigin + this.offsetVector;
            }
        }

        private Vector2 headPosition {
            get {
                Vector2 position = Vector2.Zero;

                if (onGround || this.Velocity == Vector2.Zero) {
                    position = new Vector2(-19, 11);
                } else {
                    position = new Vector2(-4, -18);
                }

                // Sheet-pixel offsets are multiplied by the draw scale 4, mirrored, and rotated
                // with the body. At rest facing right, (-19,11) becomes (-76,44) with no rotation.
                // Airborne, (-4,-18) becomes (-16,-72) turned to the velocity angle.
                return this.bodyPosition + Vector2.Transform(position * 4 * transformVector, Matrix.CreateRotationZ(this.bodyRotationRad));
            }
        }

        private Vector2 backpackPosition {
            get {
                if (onGround || this.Velocity == Vector2.Zero) {
                    // The resting offset skips the rotation because body rotation is 0 in that
                    // pose.
                    return this.bodyPosition + new Vector2(-4, 15) * 4 * transformVector;
                } else {                    
                    return this.bodyPosition + Vector2.Transform(new Vector2(3, -3) * 4 * transformVector, Matrix.CreateRotationZ(this.bodyRotationRad));
                }
            }
        }

        private float headRotationRad {
            get {
                // At rest the head lies 90 degrees from the body: minus when facing right, plus
                // when facing left.
                if (onGround || this.Velocity == Vector2.Zero) {
                    if (this.IsFacingRight) {
                        return this.bodyRotationRad - MathHelper.ToRadians(90);
                    }
                    
                    return this.bodyRotationRad + MathHelper.ToRadians(90);
                } else {
                    return this.bodyRotationRad;
                }
            }
        }

        private float bodyRotationRad {
            get {
                if (onGround || this.Velocity == Vector2.Zero) {
                    return 0f;
                } else {
                    // Airborne, the body points along its velocity.
                    return MIRIZOUtility.Vector2ToRadians(this.Velocity);
                }
            }
        }

        private int animFrameBodyX {
            get {
                if (onGround || this.Velocity == Vector2.Zero) {
                    // Frame 6 is the resting pose and frame 5 the flying one; at 40 pixels per
                    // frame they start at x 240 and 200.
                    return 6;
                } else {
                    return 5;
                }
            }
        }

        private int animFrameHeadX {
            get {
                return 2;
            }
        }

        private int animFrameHeadY {
            get {
                return (int)this.HeadType;
            }
        }

        protected SpriteEffects spriteEffectsBody {
            get {
                if (this.IsFacingRight) {
                    return SpriteEffects.None;
                }
                return SpriteEffects.FlipHorizontally;
            }
        }

        protected Color drawColor {
            get {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // The backpack goes first so body and head cover it.
            if (this.onGround == false) {
                this.drawBackpack(spriteBatch);
            }

            spriteBatch.Draw(this.spriteSheet,
                this.bodyPosition,
                new Rectangle(this.TEXTURE_X_OFFSET + this.animFrameBodyX * 40, 284, 40, 44),
                this.drawColor,
                this.bodyRotationRad,
                new Vector2(20, 22),
                4, this.spriteEffectsBody, 0f);

            this.drawHead(spriteBatch);
            
            base.Draw(spriteBatch);
        }

        protected void drawHead(SpriteBatch spriteBatch) {
            int textureOffset = this.TEXTURE_X_OFFSET;
            // Any holiday moves the head source 220 pixels right. XMas, Halloween and Birthday
            // also force rows 0, 1 and 2, while other holidays keep HeadType's row. Without a
            // holiday, a non-yellow head reads x 72 (frame 2 times 36), y HeadType times 36.
            if (Game1.Instance.CurrentHolidayState != Game1.HolidayState.None) {
                textureOffset += 220;
            }

            int realHeadFrame = this.animFrameHeadY;
            if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.XMas) {
                realHeadFrame = 0;
            } else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Halloween) {
                realHeadFrame = 1;
            } else if (Game1.Instance.CurrentHolidayState == Game1.HolidayState.Birthday) {
                realHeadFrame = 2;
            }

            spriteBatch.Draw(this.spriteSheet,
                this.headPosition,
                new Rectangle(textureOffset + this.animFrameHeadX * 36, realHeadFrame * 36, 36, 36),
                this.drawColor,
                this.headRotationRad,
                new Vector2(18, 18),
                4, this.spriteEffectsBody, 0f);
        }

        private void drawBackpack(SpriteBatch spriteBatch) {
            // The backpack is only drawn off the ground, where headRotationRad equals the body
            // angle. Backpack types not listed draw nothing, and each origin is half its source
            // rectangle.
            switch (this.BackpackType) {
                case InvaderBackpackType.Shield: {
                        spriteBatch.Draw(this.spriteSheet,
                            this.backpackPosition,
                            new Rectangle(this.TEXTURE_X_OFFSET + 212, 328, 44, 52),
                            this.drawColor,
                            this.headRotationRad,
                            new Vector2(22, 26),
                            4, this.spriteEffectsBody, 0f);
                        break;
                    }

                case InvaderBackpackType.Jetpack: {
                        spriteBatch.Draw(this.spriteSheet,
                            this.backpackPosition,
                            new Rectangle(this.TEXTURE_X_OFFSET + 96, 328, 52, 34),
                            this.drawColor,
                            this.headRotationRad,
                            new Vector2(26, 17),
                            4, this.spriteEffectsBody, 0f);
                        break;
                    }

                case InvaderBackpackType.AirTank: {
                        spriteBatch.Draw(this.spriteSheet,
                            this.backpackPosition,
                            new Rectangle(this.TEXTURE_X_OFFSET + 148, 328, 32, 34),
                            this.drawColor,
                            this.headRotationRad,
                            new Vector2(16, 17),
                            4, this.spriteEffectsBody, 0f);
                        break;
                    }
            }
        }
    }
}
