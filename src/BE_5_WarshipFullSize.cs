/*
 * Draws a large tilted warship backdrop from pieces of one sprite sheet, with a pool of small
 * animated sprites over it. Every hull piece is placed by rotating a fixed offset, multiplied by
 * drawScale, through rotationRad about drawCenter. It is then drawn with that same rotation and
 * scale, so the pieces stay joined as one tilted image. Initialize fills the pool and must run
 * before Update or Draw, since spawnParticle finds nothing to launch in an empty list. Update
 * launches at most one pooled sprite per call, and Draw renders the live ones relative to
 * drawCenter after the hull.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_5_WarshipFullSize : BackgroundEntity
    {
        private float particle_spawnTimer;
        /// <summary>
        /// Pool size; spawning reuses only dead entries and never grows the list, so with all 96
        /// alive, new spawns are dropped.
        /// </summary>
        private int MAX_PARTICLE_COUNT = 96;
        public bool DrawParticles = true;
        List<fakeParticle> fakeParticleList = new List<fakeParticle>();

        public BE_5_WarshipFullSize() 
                                     : base( "Sprites/Levels/5_space_entities",
                                              new Vector2(-9999),
                                              0f,
                                              4f, BGTileSettings.None,
                                              Vector2.Zero )
        {
            
        }

        /// <summary>
        /// Shared by every piece position and draw call; changing it tilts the whole ship and all
        /// offsets with it.
        /// </summary>
        private float rotationRad { get { return MathHelper.ToRadians(-15f); } }
        private float drawScale { get { return 6f; } }
        private Vector2 drawCenter { get { return CenterFinal; } }

        /// <summary>
        /// Launch offsets relative to drawCenter, not rotated; these four bounds feed Next(min,
        /// max) for x and y.
        /// </summary>
        private int particleSpawn_MinX { get { return -2000; } }
        private int particleSpawn_MaxX { get { return  400; } }
        private int particleSpawn_MinY { get { return -1600; } }
        private int particleSpawn_MaxY { get { return  4000; } }
        /// <summary>
        /// Launches the first dead entry in list order, or does nothing when every entry is alive.
        /// </summary>
        private void spawnParticle()
        {
            fakeParticle p = null;
            for (int x = 0; x < fakeParticleList.Count; x++)
            {
                if (!fakeParticleList[x].Alive)
                {
                    p = fakeParticleList[x];
                    break;
                }
            }
            if (p == null)
            {
                return;
            }
            // The offset is stored in the particle rather than an absolute point, so live
            // particles keep following drawCenter if the entity moves.
            p.Launch(drawCenter, new Vector2(Game1.RandomNumber.Next(particleSpawn_MinX, particleSpawn_MaxX), Game1.RandomNumber.Next(particleSpawn_MinY, particleSpawn_MaxY)));
        }

        /// <summary>
        /// Rebuilds the pool from scratch, discarding any live particles, and pre-launches 16 so
        /// the effect is already showing on the first frame.
        /// </summary>
        public void Initialize()
        {
            fakeParticleList.Clear();
            for (int x = 0; x < MAX_PARTICLE_COUNT; x++)
            {
                fakeParticleList.Add(new fakeParticle());
            }
            DrawParticles = true;
            for (int x = 0; x < 16; x++)
            {
                spawnParticle();
            }
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            if (DrawParticles)
            {
                // Only the spawn rate is tied to elapsed time. At most one particle launches per
                // Update call, and resetting to zero rather than subtracting 10 drops the surplus,
                // so a 33 ms frame still launches one, not three.
                particle_spawnTimer += elapsedTimeMilliseconds;
                if (particle_spawnTimer >= 10f)
                {
                    spawnParticle();
                    particle_spawnTimer = 0f;
                }
                // While DrawParticles is false, live particles are neither advanced nor drawn, so
                // they resume where they stopped when it is turned back on.
                foreach (fakeParticle f in fakeParticleList)
                {
                    if (f.Alive)
                    {
                        f.Update(elapsedTimeMilliseconds);
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Offsets are in sprite-sheet pixels; e.g. (136, -248) times 6 is (816, -1488) before
        /// rotating by -15 degrees.
        /// </summary>
        private Vector2 topFront_Position { get { return drawCenter + Vector2.Transform( new Vector2(136f, -248f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 topBack_Position { get { return drawCenter + Vector2.Transform( new Vector2(45f, -248f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 bottomFront_Position { get { return drawCenter + Vector2.Transform( new Vector2(360f, 296f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 bottomFrontPadding_Position { get { return drawCenter + Vector2.Transform(new Vector2(300f, 296f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 bottomMiddle_Position { get { return drawCenter + Vector2.Transform(new Vector2(51f, 319f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 bottomMiddlePadding_Position { get { return drawCenter + Vector2.Transform(new Vector2(-19f, 319f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 bottomBack_Position { get { return drawCenter + Vector2.Transform(new Vector2(-51f, 545f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 bottomBackPadding_Position { get { return drawCenter + Vector2.Transform(new Vector2(-86f, 545f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }


        public override void Draw( SpriteBatch spriteBatch )
        {
            // Padding strips take a 1-pixel-wide column and stretch it horizontally, here to 1024
            // × 6 pixels. The origin sits at its right edge, x = 1, so the strip reaches backwards
            // from its anchor along the rotated axis.
            spriteBatch.Draw( BackgroundTexture,
                              topBack_Position,
                              new Rectangle(282, 517, 1, 336),
                              Color.White, rotationRad, new Vector2(1f, 168f), drawScale * new Vector2(1024f, 1), SpriteEffects.None, 0f );

            // Each strip is drawn just before the piece anchored beside it; with layer depth 0 on
            // every call, the piece lands over the strip's end in call order.
            spriteBatch.Draw( BackgroundTexture,
                              topFront_Position,
                              new Rectangle(278, 516, 192, 338),
                              Color.White, rotationRad, new Vector2(96f, 169f), drawScale,
                              SpriteEffects.None, 0f );

            spriteBatch.Draw( BackgroundTexture,
                              bottomFrontPadding_Position,
                              new Rectangle(2, 517, 1, 432),
                              Color.White, rotationRad, new Vector2(1f, 216f), drawScale * new Vector2(185f, 1), SpriteEffects.None, 0f );

            spriteBatch.Draw( BackgroundTexture,
                              bottomFront_Position,
                              new Rectangle(0, 516, 128, 434),
                              Color.White, rotationRad, new Vector2(64f, 217f), drawScale,
                              SpriteEffects.None, 0f );

            spriteBatch.Draw(BackgroundTexture,
                             bottomMiddlePadding_Position,
                             new Rectangle(130, 517, 1, 478),
                             Color.White, rotationRad, new Vector2(1f, 239f), drawScale * new Vector2(1024, 1), SpriteEffects.None, 0f);

            spriteBatch.Draw( BackgroundTexture,
                              bottomMiddle_Position,
                              new Rectangle(128, 516, 150, 480),
                              Color.White, rotationRad, new Vector2(75f, 240f), drawScale,
                              SpriteEffects.None, 0f );

            spriteBatch.Draw( BackgroundTexture,
                              bottomBackPadding_Position,
                              new Rectangle(279, 855, 1, 126),
                              Color.White, rotationRad, new Vector2(1f, 62f), drawScale * new Vector2(768, 1), SpriteEffects.None, 0f );

            spriteBatch.Draw( BackgroundTexture,
                              bottomBack_Position,
                              new Rectangle(278, 854, 80, 128),
                              Color.White, rotationRad, new Vector2(40f, 64f), drawScale,
                              SpriteEffects.None, 0f );

            // Particles use the current drawCenter as their base, so they shift with the hull.
            if (DrawParticles)
            {
                foreach (fakeParticle f in fakeParticleList)
                {
                    if (f.Alive)
                    {
                        f.Draw(spriteBatch, BackgroundTexture, drawCenter);
                    }
                }
            }
        }

        /// <summary>
        /// One pooled sprite: a short frame animation that drifts upward and marks itself dead when
        /// done.
        /// </summary>
        private class fakeParticle
        {
            private float animTimer;
            private int animFrameX;
            private bool alive;
            private float rotationRad;
            private Vector2 offset = Vector2.Zero;

            public fakeParticle()
            {
                alive = false;
                offset = new Vector2(-9999f);
            }

            public bool Alive { get { return alive; } }

            /// <summary>
            /// Restarts the animation and picks a random whole-degree rotation; parentCenter only
            /// places the sound, since just the offset is stored.
            /// </summary>
            public void Launch(Vector2 parentCenter, Vector2 offset)
            {
                alive = true;
                this.offset = offset;
                rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                animTimer = 0f;
                animFrameX = 0;

                // When GetRandomBool(40) returns true, a sound plays at the launch point; its
                // third argument runs from 0.9 down to 0.9 - 0.01 × 19 = 0.71.
                if (MIRIZOUtility.GetRandomBool(40))
                {
                    MIRIZOAudioEngine.PlaySound("Explosion Small", parentCenter + offset, 0.9f - (0.01f * Game1.RandomNumber.Next(0, 20)), -99f, false);
                }
            }

            /// <summary>
            /// Frames advance every 50 ms of elapsed time, but the upward drift of 6 × TimeSpeed is
            /// applied per call, so it depends on how often Update runs.
            /// </summary>
            public void Update(float elapsedTimeMilliseconds)
            {
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 50f)
                {
                    animFrameX++;
                    animTimer = 0f;
                }
                offset.Y -= 6 * MIRIZOTimeEngine.TimeSpeed;
                // The frame index reaches 9 and the particle is killed in the same call, so only
                // frames 0 to 8 are ever drawn, about 450 ms at 50 ms each.
                if (animFrameX > 8)
                {
                    offset = new Vector2(-9999);
                    alive = false;
                }
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Vector2 parentCenter)
            {
                // Frames sit side by side in 26-pixel cells starting at x = 620, so frame 8 reads
                // x = 828. Origin 13 centres the cell for rotation, and the scale is fixed at 4.
                spriteBatch.Draw(spriteSheet, parentCenter + offset,
                            new Rectangle(620 + (26 * animFrameX),
                                            782,
                                            26, 26),
                             Color.White, rotationRad, new Vector2(13f),
                             4f,
                             SpriteEffects.None, 0f);
            }
        }

    }
}
