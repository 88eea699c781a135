/*
 * Draws a smaller, grey-tinted tilted warship from sprite-sheet pieces that jitters every update,
 * with an optional pool of small animated sprites. Update first advances the particles when
 * DrawParticles is on, then moves shakeVector toward a new random target. drawCenter adds that
 * shake to CenterFinal, so every piece position and every spawn point built from it jitters
 * together. Draw paints the fins, the stretched padding strips and the three body sections in that
 * order, then the particles. Initialize fills the pool but leaves DrawParticles off, so nothing
 * spawns until it is set to true.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class BE_5_WarshipHalfSize : BackgroundEntity
    {
        private float particle_spawnTimer;
        private int MAX_PARTICLE_COUNT = 96;
        public bool DrawParticles = true;
        List<fakeParticle> fakeParticleList = new List<fakeParticle>();
        /// <summary>
        /// Current jitter applied to drawCenter; it eases toward desiredShakeVector rather than
        /// jumping to it.
        /// </summary>
        Vector2 shakeVector = Vector2.Zero;
        Vector2 desiredShakeVector = Vector2.Zero;

        public BE_5_WarshipHalfSize() 
                                     : base( "Sprites/Levels/5_space_entities",
                                              new Vector2(-9999),
                                              0f,
                                              4f, BGTileSettings.None,
                                              Vector2.Zero )
        {
            
        }

        /// <summary>
        /// Spawn area in unscaled pixels around drawCenter; the random point is rotated by
        /// rotationRad, so the area tilts with the hull.
        /// </summary>
        private int particleSpawn_MinX { get { return -500; } }
        private int particleSpawn_MaxX { get { return 1000; } }
        private int particleSpawn_MinY { get { return -500; } }
        private int particleSpawn_MaxY { get { return 650; } }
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
            // The absolute point, including the shake at that moment, is handed over. The particle
            // keeps it, so later shake or movement of the entity does not carry live particles
            // along.
            p.Launch(drawCenter + Vector2.Transform(new Vector2(Game1.RandomNumber.Next(particleSpawn_MinX, particleSpawn_MaxX), Game1.RandomNumber.Next(particleSpawn_MinY, particleSpawn_MaxY)), Matrix.CreateRotationZ(rotationRad)));
        }

        /// <summary>
        /// Replaces the pool with 96 dead entries and launches none. DrawParticles is switched off
        /// here, so callers must enable it afterwards to see any particles.
        /// </summary>
        public void Initialize()
        {
            fakeParticleList.Clear();
            for (int x = 0; x < MAX_PARTICLE_COUNT; x++)
            {
                fakeParticleList.Add(new fakeParticle());
            }
            DrawParticles = false;
        }

        public override void Update( float elapsedTimeMilliseconds )
        {
            if (DrawParticles)
            {
                // At most one launch per Update once 10 ms have built up; the timer restarts at
                // zero, so extra time in a long frame is dropped.
                particle_spawnTimer += elapsedTimeMilliseconds;
                if (particle_spawnTimer >= 10f)
                {
                    spawnParticle();
                    particle_spawnTimer = 0f;
                }
                foreach (fakeParticle f in fakeParticleList)
                {
                    if (f.Alive)
                    {
                        f.Update(elapsedTimeMilliseconds);
                    }
                }
            }

            // A new random target is drawn every call, from NextFloat minus 0.5 on each axis,
            // scaled by 32.
            desiredShakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            desiredShakeVector *= 32f;
            // A Lerp of 0.8 × TimeSpeed covers 80% of the gap per call at TimeSpeed 1; e.g. moving
            // from 0 toward 10 gives 8. This runs whether or not particles are on.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);

            base.Update(elapsedTimeMilliseconds);
        }

        private float rotationRad { get { return MathHelper.ToRadians(-20f); } }
        private float drawScale { get { return 2f; } }
        /// <summary>
        /// Every position below starts from here, so the shake moves the whole ship as one.
        /// </summary>
        private Vector2 drawCenter { get { return CenterFinal + shakeVector; } }

        /// <summary>
        /// Fin offsets: e.g. (87, -404) times 2 is (174, -808) before rotating by -20 degrees.
        /// </summary>
        private Vector2 finTL_Position { get { return drawCenter + Vector2.Transform( new Vector2(87f, -404f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 finTR_Position { get { return drawCenter + Vector2.Transform( new Vector2(279f, -404f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 finBL_Position { get { return drawCenter + Vector2.Transform( new Vector2(-73f, 420f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 finBR_Position { get { return drawCenter + Vector2.Transform( new Vector2(119f, 420f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        
        /// <summary>
        /// The width in source pixels that the 1-pixel padding columns are stretched to; times
        /// drawScale this gives 512 screen pixels.
        /// </summary>
        private float paddingAmount { get { return 256f; } }
        private Vector2 paddingTop_Position { get { return drawCenter + Vector2.Transform(new Vector2(-246f, -164f) * drawScale, Matrix.CreateRotationZ(rotationRad)); } }
        private Vector2 paddingMid_Position { get { return drawCenter + Vector2.Transform( new Vector2(-247f, 0f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        private Vector2 paddingBottom_Position { get { return drawCenter + Vector2.Transform( new Vector2(-259f, 172f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }

        private Vector2 bodyTop_Position { get { return drawCenter + Vector2.Transform( new Vector2(175f, -164f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }
        /// <summary>
        /// The middle body section is centred on drawCenter itself, so the other offsets are
        /// measured from it.
        /// </summary>
        private Vector2 bodyMid_Position { get { return drawCenter; } }
        private Vector2 bodyBottom_Position { get { return drawCenter + Vector2.Transform( new Vector2(216f, 172f) * drawScale, Matrix.CreateRotationZ(rotationRad) ); } }

        /// <summary>
        /// This mid grey tint is multiplied into every hull pixel and into the particles, darkening
        /// them evenly on all three channels.
        /// </summary>
        private Color drawColour { get { return new Color(160, 160, 160); } }

        public override void Draw( SpriteBatch spriteBatch )
        {
            // All four fins use the same source rectangle; the top pair is mirrored horizontally
            // and the bottom pair is not.
            spriteBatch.Draw(BackgroundTexture,
                             finTL_Position,
                             new Rectangle(850, 266, 162, 234),
                             drawColour, rotationRad, new Vector2(81f, 117f), drawScale,
                             SpriteEffects.FlipHorizontally, 0f);

            spriteBatch.Draw( BackgroundTexture,
                             finTR_Position,
                             new Rectangle(850, 266, 162, 234),
                             drawColour, rotationRad, new Vector2(81f, 117f), drawScale,
                             SpriteEffects.FlipHorizontally, 0f );

            spriteBatch.Draw(BackgroundTexture,
                             finBL_Position,
                             new Rectangle(850, 266, 162, 234),
                             drawColour, rotationRad, new Vector2(81f, 117f), drawScale,
                             SpriteEffects.None, 0f);

            spriteBatch.Draw(BackgroundTexture,
                             finBR_Position,
                             new Rectangle(850, 266, 162, 234),
                             drawColour, rotationRad, new Vector2(81f, 117f), drawScale,
                             SpriteEffects.None, 0f);

            // Origin x = 1 is the right edge of the 1-pixel column, so each stretched strip
            // extends backwards from its anchor along the rotated axis.
            spriteBatch.Draw(BackgroundTexture,
                             paddingTop_Position,
                             new Rectangle(4, 267, 1, 248),
                             drawColour, rotationRad, new Vector2(1f, 124f), drawScale * new Vector2(paddingAmount, 1f),
                             SpriteEffects.None, 0f);

            spriteBatch.Draw( BackgroundTexture,
                              paddingMid_Position,
                              new Rectangle(474, 517, 1, 84),
                              drawColour, rotationRad, new Vector2(1f, 42f), drawScale * new Vector2(paddingAmount, 1f),
                              SpriteEffects.None, 0f );

            spriteBatch.Draw(BackgroundTexture,
                             paddingBottom_Position,
                             new Rectangle(1, 1, 1, 264),
                             drawColour, rotationRad, new Vector2(1f, 132f), drawScale * new Vector2(paddingAmount, 1f),
                             SpriteEffects.None, 0f);

            // Body sections are drawn after the padding, so with layer depth 0 everywhere they
            // land over the strips' ends in call order.
            spriteBatch.Draw(BackgroundTexture,
                             bodyTop_Position,
                             new Rectangle(0, 266, 850, 250),
                             drawColour, rotationRad, new Vector2(425f, 125f), drawScale,
                             SpriteEffects.None, 0f);

            spriteBatch.Draw(BackgroundTexture,
                             bodyMid_Position,
                             new Rectangle(470, 516, 500, 86),
                             drawColour, rotationRad, new Vector2(250f, 43f), drawScale,
                             SpriteEffects.None, 0f);


            spriteBatch.Draw(BackgroundTexture,
                             bodyBottom_Position,
                             new Rectangle(0, 0, 960, 266),
                             drawColour, rotationRad, new Vector2(480f, 133f), drawScale,
                             SpriteEffects.None, 0f);

            // Particles are drawn at their stored absolute points with the hull tint.
            if (DrawParticles)
            {
                foreach (fakeParticle f in fakeParticleList)
                {
                    if (f.Alive)
                    {
                        f.Draw(spriteBatch, BackgroundTexture, drawColour);
                    }
                }
            }
        }

        /// <summary>
        /// One pooled sprite holding an absolute position; it drifts upward and expires after its
        /// frames run out.
        /// </summary>
        private class fakeParticle
        {
            private float animTimer;
            private int animFrameX;
            private bool alive;
            private Vector2 center = Vector2.Zero;
            private float rotationRad;

            public fakeParticle()
            {
                alive = false;
                center = new Vector2(-9999f);
            }

            public bool Alive { get { return alive; } }

            /// <summary>
            /// Stores the given point, picks a random whole-degree rotation and restarts the
            /// animation; no sound is played here.
            /// </summary>
            public void Launch(Vector2 center)
            {
                alive = true;
                this.center = center;
                rotationRad = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                animTimer = 0f;
                animFrameX = 0;
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                animTimer += elapsedTimeMilliseconds;
                if (animTimer >= 50f)
                {
                    animFrameX++;
                    animTimer = 0f;
                }
                // The rise is 2 × TimeSpeed per call, independent of elapsed time, while frames
                // advance every 50 ms.
                center.Y -= 2 * MIRIZOTimeEngine.TimeSpeed;
                // The particle dies in the same call that its frame index reaches 9, so only
                // frames 0 to 8 appear, about 450 ms in all.
                if (animFrameX > 8)
                {
                    center = new Vector2(-9999);
                    alive = false;
                }
            }

            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Color drawColour)
            {
                // Frames are 18-pixel cells from x = 854, so frame 8 reads x = 998. Origin 9
                // centres the cell for rotation, and the scale is 4.
                spriteBatch.Draw(spriteSheet, center,
                            new Rectangle(854 + (18 * animFrameX),
                                            782,
                                            18, 18),
                             drawColour, rotationRad, new Vector2(9f),
                             4f,
                             SpriteEffects.None, 0f);
            }
        }
    }
}
