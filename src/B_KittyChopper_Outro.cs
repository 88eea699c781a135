/*
 * Plays the defeated chopper's crash as a phase machine in introPhase. Phase 0 fires one explosion
 * at the dangling kitty. Phase 1 flies to a point in the room while dropping kitty entities. Phase
 * 2 waits 50 ms, and phase 3 dives until it bounces off near the floor with impact effects. The
 * last phase spins under weight until die sets off the final explosion and seven more kitties.
 * Through phase 3 the drawn body jitters through offsetVector and rotation; every part is placed
 * by rotating its offset around DrawCenter. Initialize creates the looping cue that Update uses,
 * so it must run before Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_KittyChopper_Outro : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Created in Initialize and fed position and speed on every update. die silences it by
        /// setting Volume to 0.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_deathRotor;

        private int corpseCounter;
        private float corpseTimer;

        /// <summary>
        /// Both in radians. Until the crash, desiredRotation is rerolled each update to 0.90–1.69
        /// rad (Next(90,170) gives 90–169, times 0.01).
        /// </summary>
        private float rotation, desiredRotation;
        /// <summary>
        /// Moves only where parts are drawn and where kitties spawn; center stays unchanged.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        private Vector2 targetOffsetVector = Vector2.Zero;

        private float introTimer;
        private int introPhase;

        private float danglingKittyAnimTimer;
        private int danglingKittyAnimFrameY;

        private float tailRotorRotationDeg;

        private float rotorAnimTimer;
        private int rotorAnimFrameX;

        private float cockpitAnimTimer;
        private int cockpitAnimFrameY;

        public B_KittyChopper_Outro() : base()
        {
            Width = 200;
            Height = 200;

            weight = 0;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;

            ignoreAllCollisions = true;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_kittyChopper");

            base.loadContent();
        }

        public override void Initialize()
        {
            introTimer = 0;
            introPhase = 0;
            rotation = MathHelper.ToRadians(75);
            loopingCue_deathRotor = MIRIZOAudioEngine.CreateLoopingCue("Kitty Chopper Death Loop", 1f, 0f);
            // Up to 12 kitties can drop in phase 1, the first after 100 ms.
            corpseCounter = 12;
            corpseTimer = 100;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            // Both reset on every update; only the final phase sets them to 1.
            weight = 0;
            extraUpdates = 0;

            loopingCue_deathRotor.Update(Center, Velocity.Length(), 1f, 15f);
            // Explosions fill a box off-centre from center: 128 px left to 320 px right, and 80 px
            // above to 256 px below.
            makeParticles_RandomExplosions(elapsedTimeMilliseconds, (int)Center.X - 128, (int)Center.X + 320, (int)Center.Y - 80, (int)Center.Y + 256, "Explosion Small");

            if (introPhase <= 3)
            {
                Vector2 offset = offsetVector - targetOffsetVector;

                // Once the jitter is within 48 px of its target, it picks a new target at
                // GetRandomVector2() times 96.
                if (offset.Length() < 48f)
                    targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 96f;

                // Eases 5% of the gap per update at TimeSpeed 1, so the body drifts rather than
                // snaps.
                offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                rotation = MathHelper.Lerp(rotation, desiredRotation, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                // The new angle is picked after the lerp, so rotation always chases the previous
                // update's pick.
                desiredRotation = Game1.RandomNumber.Next(90, 170) * 0.01f;
            }
            else
                offsetVector = Vector2.Lerp(offsetVector, Vector2.Zero, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            if (introPhase == 0)
            {
                // Runs for a single update, then phase 1 begins at once.
                MakeParticle_FinalExplosion(DanglingKittyPosition, false, 256, true, 0f, true, false);

                introTimer = 0;
                introPhase++;
            }
            else if (introPhase == 1)
            {
                // Aims 75% of the way across the room and 35% of the way down.
                Vector2 targetPos = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.75f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f));
                int maxPixelsPerGameTick = 20;

                // Steps 10% of the remaining distance, capped at 20 px. At 500 px away the 50 px
                // step is cut to 20; at 100 px away it moves 10. The step is then scaled by
                // TimeSpeed.
                Vector2 vector = (Vector2.Lerp(Center, targetPos, 0.1f) - Center);

                if (vector.Length() > maxPixelsPerGameTick)
                {
                    vector = MIRIZOUtility.SafeNormalize(vector) * maxPixelsPerGameTick;
                }

                center += vector * MIRIZOTimeEngine.TimeSpeed;

                // Drop an outro kitty every so often
                if (corpseCounter > 0)
                {
                    // After each drop the countdown restarts at 50–399 ms.
                    corpseTimer -= elapsedTimeMilliseconds;
                    if (corpseTimer <= 0)
                    {
                        // The kitty's velocity is a random vector times 4–15, with a random
                        // starting angle in degrees.
                        MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(DanglingKittyPosition, MIRIZOUtility.GetRandomVector2(-80, -45) * Game1.RandomNumber.Next(4, 16)).RotationDeg = Game1.RandomNumber.Next(0, 360);
                        MIRIZOAudioEngine.PlaySound("Kitty Death", Center, 0.85f, -99f, false);
                        corpseTimer = Game1.RandomNumber.Next(50, 400);

                        corpseCounter--;
                    }
                }

                Vector2 offset = Center - targetPos;

                // Arrival is within 4 * TimeSpeed px. Any kitties not yet dropped by then are
                // never dropped, because only phase 1 spends corpseCounter.
                if (offset.Length() < 4f * MIRIZOTimeEngine.TimeSpeed)
                {
                    introTimer = 0;
                    introPhase++;
                }
            }
            else if (introPhase == 2)
            {
                // A 50 ms pause before the dive.
                introTimer += elapsedTimeMilliseconds;

                if (introTimer >= 50f)
                {
                    introTimer = 0;
                    introPhase++;
                }
            }
            else if (introPhase == 3)
            {
                // Moves center directly, 4 px right and 12 px down per TimeSpeed unit.
                center += new Vector2(4f, 12f) * MIRIZOTimeEngine.TimeSpeed;

                // When center goes past 256 px above the room bottom, the chopper is thrown up at
                // -24 and tilted another 30 degrees.
                if (center.Y > BossRoom_MaxY - 256)
                {
                    velocity = new Vector2(-3f, -24f);
                    rotation += MathHelper.ToRadians(30);

                    MIRIZOAudioEngine.PlaySound("Kitty Chopper Death Hit Ground", Center, 1f, -99f, true);

                    GameState_Playing.GetInstance().AddLagFrames(2);
                    Game1.Camera.Shake(160f, 0.9f);

                    // The metal burst is placed at the center's X, 128 px above the room bottom.
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(Center.X, BossRoom_MaxY - 128), 12, 2, -30, 80, 16, 24, 0, 8, 400, 800, false, 32, 192, false);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // weight and extraUpdates go to 1 only in this phase.
                weight = 1;
                extraUpdates = 1;

                rotation += MathHelper.ToRadians(5) * MIRIZOTimeEngine.TimeSpeed;

                // die fires on the first update where Velocity.Y is above 12, so the -24 from the
                // impact must first turn around.
                if (Velocity.Y > 12f)
                    die(false);
            }

            // Update Parent
            base.Update(elapsedTimeMilliseconds);

            // Anims
            // Rotor
            rotorAnimTimer += elapsedTimeMilliseconds;

            // Main rotor cycles four frames, one every 15 ms.
            if (rotorAnimTimer >= 15)
            {
                rotorAnimTimer = 0;
                rotorAnimFrameX++;

                if (rotorAnimFrameX > 3)
                    rotorAnimFrameX = 0;
            }

            // The timer runs at 1.5x, so the cockpit frame changes about every 133 ms.
            cockpitAnimTimer += elapsedTimeMilliseconds * 1.5f;

            if (cockpitAnimTimer >= 200)
            {
                int startFrame = cockpitAnimFrameY;

                // Keeps rolling 0–2 until it gets a frame different from the current one, so each
                // change is visible.
                while (startFrame == cockpitAnimFrameY)
                    cockpitAnimFrameY = Game1.RandomNumber.Next(0, 3);

                cockpitAnimTimer = 0;
            }

            // Hanging Kitty
            danglingKittyAnimTimer += elapsedTimeMilliseconds;

            // Dangling kitty cycles three frames, one every 80 ms.
            if (danglingKittyAnimTimer >= 80)
            {
                danglingKittyAnimFrameY++;

                if (danglingKittyAnimFrameY > 2)
                    danglingKittyAnimFrameY = 0;

                danglingKittyAnimTimer = 0;
            }

            // Tail Rotor
            tailRotorRotationDeg += 45f * MIRIZOTimeEngine.TimeSpeed;

            if (tailRotorRotationDeg >= 360)
                tailRotorRotationDeg -= 360;
        }

        protected override void die(bool killedByPlayer = true)
        {
            // Mutes the loop by setting its volume to 0 rather than stopping it.
            loopingCue_deathRotor.Volume = 0;

            MakeParticle_FinalExplosion(Center, true, 256, true, 0f, false, false);
            MIRIZOAudioEngine.PlaySound("Kitty Chopper DEATH EXPLOSION STEREO", null, 1f, -99f, true);
            Game1.Camera.Shake(160f, 0.975f);

            Vector2 vector = Vector2.Zero;

            // Seven kitties, each placed at center plus vector times 64–159 and launched with the
            // same vector times 15–21, so each flies outward along its offset.
            for (int i = 0; i < 7; i++)
            {
                vector = MIRIZOUtility.GetRandomVector2(-20, 80);

                E_Kitty_Outro cat = MIRIZOEntityEngine.MakeGenericEntity<E_Kitty_Outro>(Center + vector * Game1.RandomNumber.Next(64, 160), vector * Game1.RandomNumber.Next(15, 22));
                cat.RotationDeg = Game1.RandomNumber.Next(0, 360);
                cat.ExtendOutro();
            }

            MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 24, 2, -40, 120, 12, 24, 0, 8, 400, 800, false, 32, 192, false);

            base.die(killedByPlayer);
        }

        private Vector2 DrawCenter => center + offsetVector;
        /// <summary>
        /// Part offsets are sprite pixels times the draw scale of 4, rotated with the body so parts
        /// stay attached as it tilts. At rotation 0 the dangling kitty sits at DrawCenter + (244,
        /// 184).
        /// </summary>
        private Vector2 DanglingKittyPosition => DrawCenter + Vector2.Transform(new Vector2(61, 46) * 4f, Matrix.CreateRotationZ(rotation));
        private Vector2 TailRotorPosition => DrawCenter + Vector2.Transform(new Vector2(10, 127) * 4f, Matrix.CreateRotationZ(rotation));
        private Vector2 RotorPosition => DrawCenter + Vector2.Transform(new Vector2(-33, -3) * 4f, Matrix.CreateRotationZ(rotation));
        private Vector2 CockpitPosition => DrawCenter + Vector2.Transform(new Vector2(16, -69) * 4f, Matrix.CreateRotationZ(rotation));
        private Vector2 MissileBayBGPosition => DrawCenter + Vector2.Transform(new Vector2(75, -80) * 4f, Matrix.CreateRotationZ(rotation));
        private Vector2 MisslePosition => DrawCenter + Vector2.Transform(new Vector2(76, -76) * 4f, Matrix.CreateRotationZ(rotation));

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Parts are drawn in this call order: missile bay background, missile, tail rotor,
            // body, kitty, cockpit, main rotor. Only the first two leave out FlinchVector.
            spriteBatch.Draw(spriteSheet, MissileBayBGPosition, new Rectangle(707, 422, 22, 20), Color.White, rotation, new Vector2(11, 10), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, MisslePosition, new Rectangle(224, 258, 22, 32), Color.White, rotation, new Vector2(11, 27), 4f, SpriteEffects.None, 0);
            // Uses the tail rotor's own spin angle instead of the body rotation.
            spriteBatch.Draw(spriteSheet, TailRotorPosition + FlinchVector, new Rectangle(114, 214, 48, 48), Color.White, MathHelper.ToRadians(tailRotorRotationDeg), new Vector2(24, 24), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, DrawCenter + FlinchVector, new Rectangle(268, 0, 130, 280), Color.White, rotation, new Vector2(36, 124), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, DanglingKittyPosition + FlinchVector, new Rectangle(562, danglingKittyAnimFrameY * 64, 64, 64), Color.White, rotation, new Vector2(32, 32), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, CockpitPosition + FlinchVector, new Rectangle(480, cockpitAnimFrameY * 92, 82, 92), Color.White, rotation, new Vector2(41, 46), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, RotorPosition + FlinchVector, new Rectangle(212 + rotorAnimFrameX * 14, 0, 14, 258), Color.White, rotation, new Vector2(10, 129), 4f, SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
