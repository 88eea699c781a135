/*
 * A lava geyser that stays active only while Alert_Activate is called every frame, because Update
 * clears the flag when it ends. While active it pulses its glow faster and puffs smoke every 62
 * ms. It also builds camera shake through a warning phase, then fires lava chunks at random
 * intervals, sometimes in the opposite colour. While idle it puffs thinner smoke every 333 ms and
 * resets its warning and shot timers. SetParameters fixes its facing and colour, which Draw, the
 * smoke and the chunks all use.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II.EndlessMode
{
    public class WE_LavaGeyser : WorldEntity
    {
        /// <summary>
        /// Per-difficulty tables read through MIRIZODifficultyEngine.GetValue, one entry per
        /// level, so every table here needs the same length.
        /// </summary>
        public static int[] _idleTime = new int[] { 7500, 7000, 6000, 5000 };

        /// <summary>
        /// Milliseconds of warning at each difficulty level before the first chunk; also the
        /// divisor for the camera shake.
        /// </summary>
        public static int[] _warningTime = new int[] { 1500, 1250, 1200, 1100 };
        public static int[] _activeTime = new int[] { 1600, 2000, 2500, 3200 };
        /// <summary>
        /// Random.Next excludes its upper bound, so cooldowns fall in 100 to 299 ms and shot speeds
        /// in 12 to 31.
        /// </summary>
        int[] _shotCooldownMin = new int[] { 100, 100, 100, 100 };
        int[] _shotCooldownMax = new int[] { 300, 300, 300, 300 };
        int[] _shotSpeedMin = new int[] { 12, 12, 12, 12 };
        int[] _shotSpeedMax = new int[] { 32, 32, 32, 32 };
        /// <summary>
        /// Chance, passed to GetRandomBool, that a chunk takes the other colour; zero on the two
        /// lowest levels.
        /// </summary>
        int[] _chanceOfOppositeChunk = new int[] { 0, 0, 10, 20 };

        bool isActive = false;
        float glowAlphaAngleDeg = 0;
        float warningTimer = 0;

        float shotTimer = 0;

        float rotationRad = 0;

        float fxTimer = 0;

        ReflectType geyserColour = ReflectType.Yellow;
        public WE_LavaGeyser()
        {
            Width = 128;
            Height = 128;
            alwaysUpdate = true;
            ignoreAllCollisions = true;
        }
        public override int GetDrawOrder()
        {
            return 60;
        }

        public bool IsActive
        {
            get { return isActive; }
        }

        public void Alert_Activate()
        {
            isActive = true;
        }


        public override void Initialize()
        {

            isActive = false;
            warningTimer = 0;
            shotTimer = 0;
            rotationRad = 0;
            fxTimer = 0;
            geyserColour = ReflectType.Yellow;
            base.Initialize();
        }

        public float GlowAlphaAngleDeg
        {
            get { return glowAlphaAngleDeg; }
            // Wraps by a single 360 step, which is enough for the small per-frame steps Update
            // adds.
            set
            {
                glowAlphaAngleDeg = value;
                if (glowAlphaAngleDeg < 0) glowAlphaAngleDeg += 360;
                if (glowAlphaAngleDeg > 360) glowAlphaAngleDeg -= 360;
            }
        }
        byte GlowAlpha
        {
            // Maps the sine from -1..1 to 0..1 and then to an alpha of 128..255: 90 degrees gives
            // 255, 270 gives 128 and 0 gives 191.
            get { return (byte)MathHelper.Lerp(128, 255, (float)(Math.Sin(MathHelper.ToRadians(GlowAlphaAngleDeg)) + 1) / 2); }
        }

        public void SetParameters(int newRotation, ReflectType geyserColour)
        {
            // Facing is a count of quarter turns clamped to 0..3, e.g. 5 becomes 3, which is 270
            // degrees.
            newRotation = (int)MathHelper.Clamp(newRotation, 0, 3);
            rotationRad = MathHelper.ToRadians(90) * newRotation;
            this.geyserColour = geyserColour;

        }

        void make_ColouredSmoke(Vector2 center, Vector2 velocity, ReflectType reflectType, bool ignoreCustomGravity = false, int fps = 25, byte alpha = 192)
        {
            float rotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2());

            // Any colour other than Yellow or Unreflectable keeps this default tint.
            Color colour = new Color(252, 54, 255);
            if (reflectType == ReflectType.Yellow)
            {
                colour = new Color(255, 201, 54);
            }
            else if (reflectType == ReflectType.Unreflectable)
            {
                colour = new Color(37, 174, 152);
            }

            MIRIZOParticleEngine.GetInstance().MakeParticle(center, velocity,
                -0.25f, new Rectangle(36, 156, 18, 18), null, colour,
                alpha, 0, rotation, 0, 5, 1, fps, 5, true, 0, -1, true, ignoreCustomGravity);

            // A white overlay at half the alpha, sharing the tinted puff's rotation.
            MIRIZOParticleEngine.GetInstance().MakeParticle(center, velocity,
                -0.25f, new Rectangle(192, 174, 18, 18), null, Color.White,
                (byte)(alpha / 2), 0, rotation, 0, 5, 1, fps, 3, true, 0, -1, true, ignoreCustomGravity);

        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            GlowAlphaAngleDeg += 6 * MIRIZOTimeEngine.TimeSpeed;

            fxTimer += elapsedTimeMilliseconds;

            // Smoke, chunks and the spit sound appear only within 1.5 view widths of the camera
            // centre; the timers run regardless.
            bool makeSmoke = (Center - Game1.Camera.Center).Length() < Game1.Camera.ViewArea.Width * 1.5f;

            if (isActive)
            {
                // Added on top of the step above, so the glow pulses twice as fast while active.
                GlowAlphaAngleDeg += 6 * MIRIZOTimeEngine.TimeSpeed;

                if (fxTimer >= 62)
                {
                    if (makeSmoke)
                        make_ColouredSmoke(
                        Center + Vector2.Transform(new Vector2(Game1.RandomNumber.Next(-17, 18), -12f) * 4, Matrix.CreateRotationZ(rotationRad)),
                        Vector2.Transform(MIRIZOUtility.GetRandomVector2(-10, 11), Matrix.CreateRotationZ(rotationRad)) * (Game1.RandomNumber.Next(16, 24)),
                        geyserColour, true, 25);

                    fxTimer = 0;
                }

                // warningTimer stops growing once it reaches the warning time, which ends the
                // warm-up and starts the firing.
                if (warningTimer < MIRIZODifficultyEngine.GetValue(_warningTime))
                {
                    warningTimer += elapsedTimeMilliseconds;
                }
                else
                {
                    shotTimer -= elapsedTimeMilliseconds;
                    if (shotTimer <= 0)
                    {

                        if (makeSmoke)
                        {
                            // spread runs from -1 to 1 in tenths. It tilts the shot up to 35
                            // degrees off straight up and shifts the spawn point sideways, e.g.
                            // 0.5 gives 17.5 degrees and 40 px. Both are then turned by the
                            // geyser's facing.
                            float spread = (Game1.RandomNumber.Next(-10, 11) * 0.1f);

                            Vector2 velocity = Vector2.Transform(Vector2.Transform
                                (new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(MathHelper.Lerp(0, 35, spread)))),
                                Matrix.CreateRotationZ(rotationRad));

                            Vector2 center = Center + Vector2.Transform(new Vector2(
                                MathHelper.Lerp(0, 20, spread), -20) * 4, Matrix.CreateRotationZ(rotationRad));


                            ReflectType chunkColour = geyserColour;
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chanceOfOppositeChunk)))
                            {
                                if (chunkColour == ReflectType.Yellow)
                                {
                                    chunkColour = ReflectType.Purple;
                                }
                                else { chunkColour = ReflectType.Yellow; }
                            }

                            // The cheat overrides the colour roll.
                            if (MIRIZOCheatEngine.UnreflectableBullets)
                            {
                                chunkColour = ReflectType.Unreflectable;
                            }


                            ((EB_LavaChunk)MIRIZOEntityEngine.MakeGenericEntity<EB_LavaChunk>(center,
                                velocity * (float)Game1.RandomNumber.Next(
                                    MIRIZODifficultyEngine.GetValue(_shotSpeedMin), MIRIZODifficultyEngine.GetValue(_shotSpeedMax))))
                                .SetParameters(chunkColour);
                            MIRIZOAudioEngine.PlaySound("Geyser Spit Out Chunk", Center);
                            
                        }

                        // The cooldown restarts even when no chunk was made because the geyser is
                        // far from the camera.
                        shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_shotCooldownMin), MIRIZODifficultyEngine.GetValue(_shotCooldownMax));
                    }
                }

                // Shake grows with warm-up progress, e.g. 600 of 1200 ms gives 8, and stays near
                // 16 once firing starts.
                Game1.Camera.Shake(16 * warningTimer / MIRIZODifficultyEngine.GetValue(_warningTime), 0.975f);
            }
            else
            {

                if (fxTimer >= 333)
                {
                    if (makeSmoke)
                        make_ColouredSmoke(
                        Center + Vector2.Transform(new Vector2(Game1.RandomNumber.Next(-17, 18), -12f) * 4, Matrix.CreateRotationZ(rotationRad)),
                        Vector2.Transform(MIRIZOUtility.GetRandomVector2(-10, 11), Matrix.CreateRotationZ(rotationRad)) * (Game1.RandomNumber.Next(4, 8)),
                        geyserColour, true, 12, 128);

                    fxTimer = 0;
                }
                // Clearing both timers means the next activation starts a new warning phase and
                // fires the moment it ends.
                warningTimer = 0;
                shotTimer = 0;
            }

            base.Update(elapsedTimeMilliseconds);

            // Cleared every frame, so whatever calls Alert_Activate must call it again before the
            // next Update to keep firing.
            isActive = false;
        }


        public void KillMe()
        {
            // Removes the geyser directly, with no sound or particles.
            alive = false;
            
        }



        public override void Draw(SpriteBatch spriteBatch)
        {
            // Default base frame; yellow geysers use the frame at (268, 898).
            int xPos = 888;
            int yPos = 160;
            if (geyserColour == ReflectType.Yellow)
            {
                xPos = 268;
                yPos = 898;
            }
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                Center, new Rectangle(xPos, yPos, 66, 34), Color.White, rotationRad, new Vector2(33, 17), 4, SpriteEffects.None, 0);

            // Update clears isActive when it ends, so the active glow row shows only if
            // Alert_Activate ran after this frame's Update.
            if (isActive)
            {
                yPos += 34;
            }

            // The glow layer sits one row below the base frame, or two rows when active, and
            // pulses with GlowAlpha.
            spriteBatch.Draw(MIRIZOResource.TextureEnemy,
                Center, new Rectangle(xPos, yPos + 34, 66, 34), new Color(255, 255, 255, (int)GlowAlpha), rotationRad, new Vector2(33, 17), 4, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
