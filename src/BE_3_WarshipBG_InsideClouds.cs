/*
 * Draws a warship that sways, jitters and fades out as it is scaled up, with an animated thruster
 * and a pool of exhaust puffs. Each Update advances three clocks: a 62 ms puff launch timer, a 41
 * ms thruster frame timer and each puff's own frame timer. It also picks new sway targets and a
 * fresh random shake. Draw offsets the hull and thruster by sway and shake, but places the puffs
 * from CenterFinal alone. Initialize clears the puffs and restores full size and opacity.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class BE_3_WarshipBG_InsideClouds : BackgroundEntity
    {
        #region exhaustParticle

        /// <summary>
        /// Pooled exhaust puff: inactive while animFrameX is -1, it plays frames 0 to 4 once per
        /// Launch and then returns to the pool.
        /// </summary>
        private class exhaustParticle
        {
            private float animTimer;
            /// <summary>
            /// Relative to the position passed to Draw, not to the world.
            /// </summary>
            private Vector2 particleOffset = Vector2.Zero;
            private Vector2 velocity = Vector2.Zero;

            private int animFrameX = -1;

            public exhaustParticle()
            {
            }

            public bool IsActive { get { if (animFrameX < 0) return false; return true; } }

            public void Initialize()
            {
                animFrameX = -1;
            }

            public void Launch(Vector2 relativePosition, Vector2 velocity)
            {
                particleOffset = relativePosition;
                this.velocity = velocity;
                animFrameX = 0;
                animTimer = 0;
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                // Velocity is applied once per Update, scaled by TimeSpeed, not by elapsed
                // milliseconds.
                particleOffset += velocity * MIRIZOTimeEngine.TimeSpeed;

                animTimer += elapsedTimeMilliseconds;

                // Integer arithmetic: 30000 / 960 truncates to 31, so each frame lasts at least 31
                // ms and the five frames take about 155 ms.
                if (animTimer >= (60 * 500) / 960)
                {
                    animFrameX++;
                    animTimer = 0;
                }

                // Stepping past frame 4 marks the puff inactive, so LaunchExhaustParticle can
                // reuse it.
                if (animFrameX > 4)
                    animFrameX = -1;
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D texture, Vector2 warshipPosition)
            {
                if (!IsActive)
                    return;

                // Frames stack vertically 18 px apart from y 44; origin (9, 9) centers the 18 x 18
                // cell, and scale 3 makes it 54 px wide.
                spriteBatch.Draw(texture, warshipPosition + particleOffset, new Rectangle(622, 44 + (animFrameX * 18), 18, 18), Color.White, 0f, new Vector2(9, 9), 3f, SpriteEffects.None, 0);
            }
        }
        #endregion

        /// <summary>
        /// Fixed pool of three puffs, filled only by the constructor.
        /// </summary>
        private List<exhaustParticle> exhaustParticleList = new List<exhaustParticle>();

        private float exhaustParticleTimer = 0;

        /// <summary>
        /// Sway offset eased toward targetOffsetVector; shakeVector adds jitter on top of it.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;

        private Vector2 shakeVector = Vector2.Zero;

        private float thrustersAnimTimer;
        private int thrustersAnimFrameX;

        /// <summary>
        /// Kept within [4, 6] by the DrawScale setter; the alpha fade is measured across that
        /// range.
        /// </summary>
        private float drawScale = MIN_SCALE;
        private const float MIN_SCALE = 4f;
        public float MAX_SCALE { get { return MIN_SCALE + 2; } }

        public BE_3_WarshipBG_InsideClouds()
            : base(@"Sprites/Levels/3_airship_entities", new Vector2(-9999), 0.75f, MIN_SCALE, BGTileSettings.None, Vector2.Zero)
        {
            for (int i = 0; i < 3; i++)
            {
                exhaustParticleList.Add(new exhaustParticle());
            }
        }

        /// <summary>
        /// Takes the first inactive puff; if all three are active, the launch is dropped. Because
        /// Next's upper bound is exclusive, the spawn offset's X falls in -540..-464 and its Y in
        /// 24..124. The velocity from GetRandomVector2 is multiplied by 8..23.
        /// </summary>
        public void LaunchExhaustParticle()
        {
            exhaustParticle launchParticle = null;

            foreach (exhaustParticle p in exhaustParticleList)
            {
                if (!p.IsActive)
                {
                    launchParticle = p;
                    break;
                }
            }

            if (launchParticle != null)
            {
                launchParticle.Launch(new Vector2(Game1.RandomNumber.Next(-135, -115) * 4, Game1.RandomNumber.Next(6, 32) * 4),
                    MIRIZOUtility.GetRandomVector2(-115, -65) * Game1.RandomNumber.Next(8, 24));
            }
        }

        public void Initialize()
        {
            foreach (exhaustParticle p in exhaustParticleList)
            {
                p.Initialize();
            }

            // Goes through the clamping setter, restoring full opacity.
            DrawScale = MIN_SCALE;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            exhaustParticleTimer += elapsedTimeMilliseconds;

            // A 62 ms launch interval against a puff life of about 155 ms keeps roughly three
            // puffs alive, matching the pool size.
            if (exhaustParticleTimer >= 62)
            {
                LaunchExhaustParticle();
                exhaustParticleTimer = 0;
            }

            foreach (exhaustParticle p in exhaustParticleList)
            {
                if (p.IsActive)
                {
                    p.Update(elapsedTimeMilliseconds);
                }
            }

            // Once the sway comes within 16 px of its target, a new target 8..31 units out is
            // picked. It is reversed when the ship sits above its rest point.
            if ((offsetVector - targetOffsetVector).Length() < 16)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(8, 32);

                if (offsetVector.Y < 0)
                    targetOffsetVector *= -1;
            }

            // Moves 5% of the remaining distance per update at TimeSpeed 1, so the sway eases out
            // as it nears the target.
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            thrustersAnimTimer += elapsedTimeMilliseconds;
            // Cycles thruster frames 0, 1, 2, one every 41 ms, about 123 ms per loop.
            if (thrustersAnimTimer >= 41)
            {
                thrustersAnimFrameX++;
                if (thrustersAnimFrameX > 2)
                    thrustersAnimFrameX = 0;
                thrustersAnimTimer = 0;
            }

            // Regenerated each update rather than added, so the jitter never accumulates;
            // subtracting 0.5 centers it and the factor 8 sets its spread.
            shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            shakeVector *= 8f;
        }

        #region DrawStuff

        public float DrawScale { get { return drawScale; } set { drawScale = MathHelper.Clamp(value, MIN_SCALE, MAX_SCALE); } }

        /// <summary>
        /// Alpha runs from 255 at scale 4 to 0 at scale 6; for example, scale 5 gives t = 0.5, Lerp
        /// 127.5 and byte 127.
        /// </summary>
        private byte drawAlpha { get { return (byte)MathHelper.Lerp(255, 0, (drawScale - MIN_SCALE) / (MAX_SCALE - MIN_SCALE)); } }

        private Color drawColour { get { return new Color(255, 255, 255, (int)drawAlpha); } }

        private Vector2 drawCenter { get { return CenterFinal + offsetVector + shakeVector; } }

        /// <summary>
        /// The thruster anchor sits (-149, 19) texels from the hull center and scales with it: at
        /// scale 4 that is (-596, 76) px from drawCenter.
        /// </summary>
        private Vector2 exhaustPosition { get { return drawCenter + (new Vector2(-149, 19) * DrawScale); } }

        /// <summary>
        /// The hull uses a 224 x 134 source centered by origin (112, 67); hull and thruster share
        /// drawColour, so they fade together.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // airship hull
            spriteBatch.Draw(BackgroundTexture, drawCenter, new Rectangle(380, 0, 224, 134), drawColour, 0f, new Vector2(112, 67), DrawScale, SpriteEffects.None, 0);

            // thruster
            spriteBatch.Draw(BackgroundTexture, exhaustPosition, new Rectangle(456 + (thrustersAnimFrameX * 100), 134, 100, 74), drawColour, 0f, new Vector2(50, 37), drawScale, SpriteEffects.None, 0);

            // exhaust particles
            foreach (exhaustParticle p in exhaustParticleList)
            {
                // Puffs get CenterFinal rather than drawCenter, so sway and shake don't move them.
                p.Draw(spriteBatch, BackgroundTexture, CenterFinal);
            }
        }
        #endregion
    }
}
