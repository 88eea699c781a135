/*
 * Defines one breakable block of the scrolling field. Each block owns a laser-blocking companion
 * entity, which it recreates in Initialize, keeps on its center every update and removes when it
 * dies. Hits reduce health, with some weapon codes forced up to 14 damage, and set off a short
 * random shake. Health measured against the current difficulty maximum picks one of four damage
 * frames. A tough block uses a second sprite set, has different health and also blocks big shots.
 * Dying plays a sound and spawns debris unless the block is killed silently.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class WE_CrawlingCore_Block : WorldEntity {
        private int health = 99;
        private Texture2D spriteSheet;
        private Vector2 flinchVector = Vector2.Zero;
        private bool isTough;
        public bool IsOffset;
        private WE_LaserBlocker laserBlocker;
        private float flinchAmount;

        public WE_CrawlingCore_Block() {
            collidesWithEntities = false;
            collidesWithTiles = false;
            // The collision box is 176 by 160, while the 64-pixel sprite is drawn at scale 4, so
            // the picture is 256 wide and larger than the box.
            Width = 176;
            Height = 160;
            wallJumpable = true;
            blocksBigShots = false;
            alwaysUpdate = true;
            blocksPlayer = true;
            ignoreAllCollisions = false;
        }

        private static int BlockDimensions {
            get { return 160; }
        }

        private static int BlockSpacing {
            get { return 32; }
        }

        /// <summary>
        /// Pitch between neighbouring blocks: 160 of block plus 32 of spacing gives 192. Columns
        /// use it for vertical layout and the field uses it for horizontal layout.
        /// </summary>
        public static int BLOCK_DIMENSIONS_FINAL {
            get { return BlockDimensions + BlockSpacing; }
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
            base.loadContent();
        }

        public bool IsTough {
            get { return isTough; }
        }

        private int BLOCK_HEALTH {
            get {
                if (isTough) {
                    return MIRIZODifficultyEngine.GetValue(B_CrawlingCore._blockHealthTough);
                }
                return MIRIZODifficultyEngine.GetValue(B_CrawlingCore._blockHealthNormal);
            }
        }

        /// <summary>
        /// isTough is set before health is read, so BLOCK_HEALTH returns the tough value.
        /// </summary>
        public void MarkTough() {
            isTough = true;
            blocksBigShots = true;
            health = BLOCK_HEALTH;
        }

        public float BlockOffsetX {
            get {
                if (IsOffset) {
                    // Half a pitch, 96, which the column subtracts from its X for every other
                    // block.
                    return (BLOCK_DIMENSIONS_FINAL / 2);
                }
                return 0;
            }
        }

        public override void Initialize() {
            blocksPlayer = true;
            isTough = false;
            // Resets to the normal value; MarkTough raises it afterwards when needed.
            health = MIRIZODifficultyEngine.GetValue(B_CrawlingCore._blockHealthNormal);
            flinchVector = Vector2.Zero;
            flinchAmount = 0;
            blocksBigShots = false;
            // The old blocker is killed before a new one is made, so repeated respawns leave one
            // blocker per block.
            if (laserBlocker != null) {
                laserBlocker.KillMe();
                laserBlocker = null;
            }
            // Spawned far away at (-99999, -99999) and moved onto the block by the next Update.
            laserBlocker = MIRIZOEntityEngine.MakeGenericEntity<WE_LaserBlocker>(new Vector2(-99999), Vector2.Zero);
            laserBlocker.Width = 224;
            laserBlocker.Height = 224;
            // Clears the stagger flag; the column restores it after calling Initialize.
            IsOffset = false;
            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds) {
            base.Update(elapsedTimeMilliseconds);
            if (laserBlocker != null) {
                laserBlocker.Teleport(Center);
            }
            // The shake direction is redrawn at random every frame, and its length is the current
            // flinchAmount.
            flinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector = MIRIZOUtility.SafeNormalize(flinchVector);
            flinchVector *= flinchAmount;
            // The amount eases toward zero by 12.5% per frame at time speed 1. A hit sets 6,
            // giving shakes of 6, then 5.25, then about 4.59.
            flinchAmount = MathHelper.Lerp(flinchAmount, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
        }

        protected override void wasHit(int damageAmount, int weaponCode, Vector2 bulletDirection) {
            // These two codes always deal exactly 14, even when the hit was stronger, while code
            // 11 is only raised to at least 14.
            if (weaponCode == 77777 || weaponCode == 88888) {
                damageAmount = 14;
            }
            if (weaponCode == 11 && damageAmount < 14) {
                damageAmount = 14;
            }
            // Base hit handling receives the adjusted amount.
            base.wasHit(damageAmount, weaponCode, bulletDirection);
            flinchAmount = 6;
            health -= damageAmount;
            // Health can go below zero. Any hit that brings it to zero or less kills the block
            // with sound and debris.
            if (health <= 0) {
                die(false);
            }
        }

        public void GotCrushed() {
            Game1.Camera.Shake(16, .925f);
            die(false);
        }

        /// <summary>
        /// Removes the block without sound or particles, while still releasing its laser blocker.
        /// </summary>
        public void KillMe() {
            die(true);
        }

        private void die(bool dieSilent) {
            if (!dieSilent) {
                MIRIZOAudioEngine.PlaySound("Crawling Core Dirt Block Break", Center, 1, -99);
                int xOffset = 0;
                // xOffset picks the tough variant of each debris sprite by shifting its source
                // rectangle.
                if (IsTough) {
                    xOffset = 1;
                }
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(544, 261 - 26 * xOffset, 26, 26), null, Color.White, 224, 4, 0, 0, 6, 1f, 16, 5, true, 0, -1, false);
                for (int i = 0; i < 2; i++) {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(Center + MIRIZOUtility.GetRandomVector2() * (64 * (i + 1)), Vector2.Zero, 0, new Rectangle(544, 261 - 26 * xOffset, 26, 26), null, Color.White, 224, 4, 0, 0, 5, 1f, 17 + i, 5, true, 0, -1, true);
                }

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(-11, -15) * 4, MIRIZOUtility.GetRandomVector2(-50, -40) * 5, 1f + 1, new Rectangle(706 + 30 * xOffset, 208, 30, 26), null, Color.White, 255, 0, 0, -4f, 4f, 1f, 1, 0, false, 0, 80, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(5, -13) * 4, MIRIZOUtility.GetRandomVector2(70, 80) * 6, 1f, new Rectangle(748 + 16 * xOffset, 234, 16, 26), null, Color.White, 255, 0, 0, 4f, 4f, 1f, 1, 0, false, 0, 80, true);

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(1, 17) * 4, MIRIZOUtility.GetRandomVector2(-5, 5) * 6, 1f + 1, new Rectangle(700 + 18 * xOffset, 262, 18, 22), null, Color.White, 255, 0, 0, -2f, 4f, 1f, 1, 0, false, 0, 80, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(15, 14) * 4, MIRIZOUtility.GetRandomVector2(120, 130) * 6, 1f + 1, new Rectangle(700 + 24 * xOffset, 234, 24, 28),
                    null, Color.White, 255, 0, 0, 2f, 4f, 1f, 1, 0, false, 0, 80, true);

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(-16, 4) * 4, MIRIZOUtility.GetRandomVector2(-100, -90) * 7, 1f, new Rectangle(736 + 20 * xOffset, 262, 20, 18), null, Color.White, 255, 0, 0, -4f, 4f, 1f, 1, 0, false, 0, 80, false);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(17, -17) * 4, MIRIZOUtility.GetRandomVector2(40, 50) * 7, 1f, new Rectangle(736 + 20 * xOffset, 262, 20, 18), null, Color.White, 255, 0, 0, -2f, 4f, 1f, 1, 0, false, 0, 80, false);

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(-13, 15) * 4, MIRIZOUtility.GetRandomVector2(-130, -120) * 5, 1f + 1, new Rectangle(754 + 18 * xOffset, 184, 18, 18), null, Color.White, 255, 0, 0, 2f, 4f, 1f, 1, 0, false, 0, 80, true);
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + new Vector2(17, -3) * 4, MIRIZOUtility.GetRandomVector2(70, 80) * 7, 1f, new Rectangle(754 + 18 * xOffset, 184, 18, 18), null, Color.White, 255, 0, 0, 4f, 4f, 1f, 1, 0, false, 0, 80, false);
            }

            // Marking the block dead and dropping its blocker happen for silent and noisy deaths
            // alike.
            alive = false;
            if (laserBlocker != null) {
                laserBlocker.KillMe();
                laserBlocker = null;
            }
        }

        private int textureOffsetX {
            get {
                if (isTough) {
                    // Skips past the four normal frames (4 * 64 = 256) to the tough set.
                    return 256;
                }
                return 0;
            }
        }

        private int animFrameX {
            get {
                // Thresholds scale with the current maximum. With BLOCK_HEALTH 40, health 31 to 40
                // shows frame 0, 21 to 30 frame 1, 11 to 20 frame 2, and 10 or less frame 3.
                if (health <= BLOCK_HEALTH * 0.25f) {
                    return 3;
                } else if (health <= BLOCK_HEALTH * 0.5f) {
                    return 2;
                } else if (health <= BLOCK_HEALTH * 0.75f) {
                    return 1;
                }
                return 0;
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // The 64-pixel frame is centered by its origin (32, 32) on Center plus the shake
            // offset and scaled by 4.
            spriteBatch.Draw(spriteSheet, Center + flinchVector, new Rectangle(textureOffsetX + animFrameX * 64, 0, 64, 64), Color.White, 0, new Vector2(32, 32), 4, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
