/*
 * Animates a warship below the clouds: a hull and a three-frame thruster that drift toward random
 * targets and jitter every update, plus a pool of three exhaust puffs. Update runs the launch
 * timer, the live puffs, the drift, the thruster frame and the shake in turn, and Draw reads that
 * state. Puffs are recycled rather than created after construction, and Initialize marks them all
 * free.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II {
    public class BE_3_WarshipBG_BelowClouds : BackgroundEntity {

        float exhaustParticleTimer = 0;
        /// <summary>
        /// Pooled exhaust puff; animFrameX of -1 marks it free, and frames 0 to 4 are the visible
        /// animation.
        /// </summary>
        private class exhaustParticle {
            float animTimer = 0;
            Vector2 particleOffset = Vector2.Zero;
            Vector2 velocity = Vector2.Zero;
            int animFrameX = -1;

            public exhaustParticle() { }
            public bool IsActive { get { if (animFrameX < 0) { return false; } return true; } }
            public void Initialize() {
                animFrameX = -1;
            }
            public void Launch(Vector2 relativePosition, Vector2 velocity) {
                this.particleOffset = relativePosition;
                this.velocity = velocity;
                animFrameX = 0;
                animTimer = 0;
            }
            /// <summary>
            /// Moves per call by velocity times TimeSpeed, while frames advance every 31 ms of
            /// elapsed time; after frame 4 it drops to -1, so a puff lives about 155 ms.
            /// </summary>
            public void Update(float elapsedTimeMilliseconds) {
                particleOffset += velocity * MIRIZOTimeEngine.TimeSpeed;
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 31) {
                    animFrameX++;
                    animTimer = 0;
                }
                if (animFrameX > 4) {
                    animFrameX = -1;
                }
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 warshipPosition) {
                if (!IsActive) { return; }
                // Frames sit in 18-pixel cells stacked from y 44, so frame 2 reads y 80; origin
                // (9,9) centres the cell and scale 3 draws it 54 pixels wide.
                spriteBatch.Draw(texture, warshipPosition + particleOffset, new Rectangle(604, 44 + 18 * animFrameX, 18, 18), Color.White, 0, new Vector2(9, 9), 3, SpriteEffects.None, 0f);
            }
        }
        List<exhaustParticle> exhaustParticleList = new List<exhaustParticle>();
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;
        private Vector2 shakeVector = Vector2.Zero;

        private float thrustersAnimTimer = 0;
        private int thrustersAnimFrameX = 0;

        public BE_3_WarshipBG_BelowClouds() : base("Sprites/Levels/3_airship_entities", new Vector2(-9999), 0.90f, 4, BGTileSettings.None, Vector2.Zero) {
            for (int i = 0; i < 3; i++) {
                exhaustParticleList.Add(new exhaustParticle());
            }
        }
        /// <summary>
        /// Uses the first free puff, and with all three active the launch is dropped. Offsets come
        /// out at about -540 to -460 in X and 24 to 124 in Y from CenterFinal.
        /// </summary>
        public void LaunchExhaustParticle() {
            exhaustParticle openParticle = null;
            foreach (exhaustParticle particle in exhaustParticleList) {
                if (!particle.IsActive) {
                    openParticle = particle;
                    break;
                }
            }
            if (openParticle != null) {
                openParticle.Launch(new Vector2(Game1.RandomNumber.Next(-135, -115) * (int)4, Game1.RandomNumber.Next(6, 32) * (int)4), MIRIZOUtility.GetRandomVector2(-115, -65) * (float)Game1.RandomNumber.Next(8, 24));
            }
        }
        public void Initialize() {
            foreach (exhaustParticle particle in exhaustParticleList) {
                particle.Initialize();
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            exhaustParticleTimer += elapsedTimeMilliseconds;
            // One launch per 62 ms against a life of about 155 ms keeps up to three puffs alive,
            // which matches the pool size.
            if (exhaustParticleTimer >= 62) {
                LaunchExhaustParticle();
                exhaustParticleTimer = 0;
            }
            foreach (exhaustParticle particle in exhaustParticleList) {
                if (particle.IsActive) {
                    particle.Update(elapsedTimeMilliseconds);
                }
            }

            // Within 8 units of the target a new one is picked, 4 to 24 times a random vector, and
            // negated while the hull sits above rest (negative Y).
            if ((offsetVector - targetOffsetVector).Length() < 8) {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next(4, 24);
                if (offsetVector.Y < 0) {
                    targetOffsetVector *= -1f;
                }
            }
            // Eases 5 percent of the remaining gap per update, scaled by TimeSpeed, so the hull
            // glides instead of snapping.
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            thrustersAnimTimer += elapsedTimeMilliseconds;
            // Thruster cycles frames 0, 1, 2, stepping every 41 ms.
            if (thrustersAnimTimer >= 41f) {
                thrustersAnimFrameX++;
                if (thrustersAnimFrameX > 2) {
                    thrustersAnimFrameX = 0;
                }
                thrustersAnimTimer = 0;
            }

            // Each component is centred on zero and scaled by 8, so a NextFloat of 0.75 gives 2.
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector *= 8f;
        }
        public override void Draw(SpriteBatch spriteBatch) {
            spriteBatch.Draw(BackgroundTexture, CenterFinal + offsetVector + shakeVector, new Rectangle(156, 0, 224, 134), Color.White, 0f, new Vector2(112, 67), 4f, SpriteEffects.None, 0f);
            // Anchor (-149,19) times scale 4 is (-596,76) from the centre, and each thruster frame
            // steps the source 100 pixels right.
            spriteBatch.Draw(BackgroundTexture, CenterFinal + new Vector2(-149, 19) * (4) + offsetVector + shakeVector, new Rectangle(156 + (thrustersAnimFrameX * 100), 134, 100, 74), Color.White, 0f, new Vector2(50, 37), 4f, SpriteEffects.None, 0f);
            foreach (exhaustParticle particle in exhaustParticleList) {
                // Puffs are placed from CenterFinal alone, so they ignore the hull's drift and
                // shake.
                particle.Draw(spriteBatch, BackgroundTexture, this.CenterFinal);
            }
        }

    }
}
