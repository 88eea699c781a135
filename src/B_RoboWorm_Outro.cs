/*
 * Plays the worm boss's closing sequence. Launch places the head and body just outside one side of
 * the boss room and sets it flying, and Update then steps through timed phases: it shakes the
 * camera, waits for the head to reach the middle of the room, blows up the four trailing segments
 * one at a time, and finally calls die. Each body segment follows the head through an
 * OutroWormBodyInfo queue that Update feeds with the position of the segment in front of it.
 * Update advances drawTo and Draw reads it to hide segments that have already exploded. startFX
 * and stopFX switch the debris spray and rumble that Update runs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    public class B_RoboWorm_Outro : Boss
    {
        #region Member Variables
        Texture2D spriteSheet;
        /// <summary>
        /// Created as the pink rumble in Initialize and replaced by the yellow one when Launch
        /// comes from the right; Update sets its volume every frame.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_rumble;

        /// <summary>
        /// Chooses the yell sounds, which segments get an extra explosion sound, and the colour
        /// flag passed to the final explosion.
        /// </summary>
        bool isYellow = false;
        /// <summary>
        /// Reused as the clock for whichever phase is active and reset at each phase change.
        /// </summary>
        float outroTimer = 0f;
        int outroPhase = 0;

        /// <summary>
        /// Chain order is head, top, middle, bottom, tail; each segment is fed the current position
        /// of the one before it.
        /// </summary>
        OutroWormBodyInfo bodyInfo_top, bodyInfo_middle, bodyInfo_bottom, bodyInfo_tail;

        /// <summary>
        /// Counts milliseconds toward the next queue feed; ForceBodyPositions sets it negative to
        /// delay feeding.
        /// </summary>
        float bodyAndTailTimer = 0f;
        /// <summary>
        /// Length of each segment's position queue. At about 16.7 ms per frame, every frame passes
        /// the 10 ms feed threshold, so each segment trails its leader by 9 frames.
        /// </summary>
        const int BODY_SEGMENT_DELAY_IN_FRAMES = 9;

        float particleTimer = 0f;

        Vector2 shakeOffset = Vector2.Zero;

        /// <summary>
        /// Parked at -9999 whenever the effect is off, so the rumble cue is positioned far from the
        /// room.
        /// </summary>
        Vector2 fxPosition = Vector2.Zero;
        /// <summary>
        /// A zero vector means the debris spray is off; startFX stores it normalised.
        /// </summary>
        Vector2 fxDirection = Vector2.Zero;

        float fxTimer = 0f;
        const int READINESS_ARENA_PADDING = 800;

        /// <summary>
        /// Row of the sprite sheet: 0 for the pink worm, 110 for the yellow one.
        /// </summary>
        int textureCoordY;
        float animTimerMouth;
        int headFrameX;
        SpriteEffects spriteEffects;
        float HeadRotation_Rad = MathHelper.ToRadians(90f);
        int mouthFrameX = 1;

        DrawTo drawTo = DrawTo.Tail;
        #endregion

        /// <summary>
        /// Collisions are all disabled so the worm can start outside the room and fly through it
        /// without touching tiles or entities.
        /// </summary>
        public B_RoboWorm_Outro() : base()
        {
            Width = Height = 192;
            weight = 1.5f;

            alwaysUpdate = true;
            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWorms");
            base.loadContent();
        }

        public override void Initialize()
        {
            loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Pink Rumble Loop");
            isYellow = false;

            bodyInfo_top = new OutroWormBodyInfo(BODY_SEGMENT_DELAY_IN_FRAMES);
            bodyInfo_middle = new OutroWormBodyInfo(BODY_SEGMENT_DELAY_IN_FRAMES);
            bodyInfo_bottom = new OutroWormBodyInfo(BODY_SEGMENT_DELAY_IN_FRAMES);
            bodyInfo_tail = new OutroWormBodyInfo(BODY_SEGMENT_DELAY_IN_FRAMES);
            // Stacks every segment on the head so that none of them starts at the 9999 fill value
            // set by the constructor.
            bodyInfo_top.Reset(Center);
            bodyInfo_middle.Reset(Center);
            bodyInfo_bottom.Reset(Center);
            bodyInfo_tail.Reset(Center);

            drawTo = DrawTo.All;
            outroTimer = 0f;
            outroPhase = 0;
            stopFX();
            base.Initialize();
        }

        /// <summary>
        /// Feeds each segment's delay queue on a 10 ms tick, then eases every segment toward the
        /// oldest entry in its queue.
        /// </summary>
        void updateBodyAndTail(float elapsedTimeMilliseconds)
        {
            bodyAndTailTimer += elapsedTimeMilliseconds;
            if (bodyAndTailTimer >= 10f)
            {
                // Setting the timer to zero discards any leftover time, so each call adds at most
                // one entry per segment.
                bodyAndTailTimer = 0f;

                // Each segment receives the already delayed position of its leader, so the lag
                // adds up: the tail trails the head by about 4 × 9 feeds.
                bodyInfo_tail.AddEntry(bodyInfo_bottom.CurrentCenter);
                bodyInfo_bottom.AddEntry(bodyInfo_middle.CurrentCenter);
                bodyInfo_middle.AddEntry(bodyInfo_top.CurrentCenter);
                bodyInfo_top.AddEntry(Center);
            }

            bodyInfo_tail.Update(elapsedTimeMilliseconds);
            bodyInfo_bottom.Update(elapsedTimeMilliseconds);
            bodyInfo_middle.Update(elapsedTimeMilliseconds);
            bodyInfo_top.Update(elapsedTimeMilliseconds);
        }

        public void ForceBodyPositions(Vector2 forcedTop, Vector2 forcedMiddle, Vector2 forcedBottom, Vector2 forcedTail)
        {
            // Starting at -32 means 42 ms must pass before the next feed (about three frames at
            // 16.7 ms), so the flooded positions are not pushed out right away.
            bodyAndTailTimer = -32f;

            // CurrentCenter is left alone, so each segment moves to its forced spot on its next
            // Update; it gets there in one step when TimeSpeed is 1.
            bodyInfo_top.FloodEntries(forcedTop);
            bodyInfo_middle.FloodEntries(forcedMiddle);
            bodyInfo_bottom.FloodEntries(forcedBottom);
            bodyInfo_tail.FloodEntries(forcedTail);
        }

        /// <summary>
        /// Each override lasts only until that segment's next Update clears it. A negative angle is
        /// treated the same as no override.
        /// </summary>
        public void ForceRotations(float forcedTopRad, float forcedMiddleRad, float forcedBottomRad, float forcedTailRad)
        {
            bodyInfo_top.ForceRotation(forcedTopRad);
            bodyInfo_middle.ForceRotation(forcedMiddleRad);
            bodyInfo_bottom.ForceRotation(forcedBottomRad);
            bodyInfo_tail.ForceRotation(forcedTailRad);
        }

        /// <summary>
        /// CurrentCenter is also set, so the segments jump straight to the new spot instead of
        /// trailing in from their old positions.
        /// </summary>
        public void TeleportHeadBodyAndTail(Vector2 position)
        {
            center = position;

            bodyInfo_top.FloodEntries(position);
            bodyInfo_top.CurrentCenter = position;

            bodyInfo_middle.FloodEntries(position);
            bodyInfo_middle.CurrentCenter = position;

            bodyInfo_bottom.FloodEntries(position);
            bodyInfo_bottom.CurrentCenter = position;

            bodyInfo_tail.FloodEntries(position);
            bodyInfo_tail.CurrentCenter = position;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // A random direction scaled to a length of 8, drawn fresh each frame to jitter the
            // head and mouth.
            shakeOffset = new Vector2(Game1.RandomNumber.NextFloat() - 0.5f, Game1.RandomNumber.NextFloat() - 0.5f);
            shakeOffset = MIRIZOUtility.SafeNormalize(shakeOffset) * 8f;

            updateBodyAndTail(elapsedTimeMilliseconds);

            particleTimer += elapsedTimeMilliseconds;
            if (particleTimer > 62f)
            {
                particleTimer = 0f;
                // Scatters small explosions over a 128 × 128 box centred on the head, about every
                // 62 ms.
                MakeParticle_LittleExplosion((int)Center.X - 32 * 2, (int)Center.X + 32 * 2,
                    (int)Center.Y - 32 * 2, (int)Center.Y + 32 * 2);
            }

            animTimerMouth += elapsedTimeMilliseconds;
            // Steps the mouth frame every 50 ms. It starts at 1 and cycles 1, 2, 3, 0, 1 …
            if (animTimerMouth >= 50f)
            {
                animTimerMouth = 0f;
                mouthFrameX++;
                if (mouthFrameX > 3)
                    mouthFrameX = 0;
            }

            if (fxDirection.Length() > 0f)
            {
                // Moves the volume one eighth of the remaining gap toward 1 each frame: 0, then
                // 0.125, then about 0.234.
                loopingCue_rumble.Volume = MathHelper.Lerp(loopingCue_rumble.Volume, 1f, 0.125f);
                fxTimer += elapsedTimeMilliseconds;
                if (fxTimer >= 66f)
                {
                    // Spawns one debris particle every 66 ms. It is offset 32–95 px from
                    // fxPosition, aimed within -16° to 15° of fxDirection at speed 16–23, and uses
                    // one of four 44 px frames at x = 566.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(fxPosition + MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next(32, 96),
                        Vector2.Transform(fxDirection, Matrix.CreateRotationZ(MathHelper.ToRadians((float)Game1.RandomNumber.Next(-16, 16)))) * (float)Game1.RandomNumber.Next(16, 24),
                        Weight, new Rectangle(566, Game1.RandomNumber.Next(0, 4) * 44, 44, 44), null, Color.White, 224, 2f,
                        MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360)), (float)Game1.RandomNumber.Next(-4, 4 + 1), 4f, 1f, 1, 0, false, 0, Game1.RandomNumber.Next(250, 400),
                        true, true);

                    fxTimer = 0f;
                }
            }
            else
            {
                loopingCue_rumble.Volume = 0f;
                fxPosition = new Vector2(-9999f);
                fxTimer = 0f;
            }
            // The cue plays from fxPosition, which is the parked -9999 point while the effect is
            // off.
            loopingCue_rumble.Update(fxPosition, 0f, loopingCue_rumble.Volume);

            // Phase 0 shakes the camera for 600 ms, then cuts the debris and plays the crash
            // sound.
            if (outroPhase == 0)
            {
                GameState_Playing.Camera.Shake(8f, 0.95f);

                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 600f)
                {
                    stopFX();

                    MIRIZOAudioEngine.PlaySound("Robo-Worms Crash through ground and wall", Center);

                    outroTimer = 0f;
                    outroPhase++;
                }
                // Returning here skips base.Update for the whole of phase 0.
                return;
            }
            else if (outroPhase == 1)
            {
                stopFX();

                // Waits until the head is in the middle 40% of the room. For example, with MinX 0
                // and MaxX 1000, Center.X must be between 300 and 700.
                if (Center.X >= MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.3f) &&
                    Center.X <= MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f))
                {
                    outroPhase++;
                    outroTimer = 0f;
                }
            }
            else if (outroPhase == 2)
            {
                outroTimer += elapsedTimeMilliseconds;
                if (outroTimer >= 100f)
                {
                    outroTimer = 0f;

                    // Advances one segment every 100 ms: Tail (1), Bottom (2), Middle (3), Top
                    // (4). Draw stops drawing each segment once it is reached.
                    drawTo++;

                    Vector2 someCenter = Vector2.Zero;
                    if (drawTo == DrawTo.Tail)
                        someCenter = bodyInfo_tail.CurrentCenter;
                    else if (drawTo == DrawTo.Bottom)
                        someCenter = bodyInfo_bottom.CurrentCenter;
                    else if (drawTo == DrawTo.Middle)
                        someCenter = bodyInfo_middle.CurrentCenter;
                    else if (drawTo == DrawTo.Top)
                        someCenter = bodyInfo_top.CurrentCenter;

                    // Explodes at the segment that was just hidden. Any other drawTo value would
                    // leave the position at zero.
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(someCenter, 5, Radius / 160f * 6f, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(someCenter, 5, 3, -60, 60, 4, 16, 0, 64, 200, 400, true, 32, 192, false);

                    if (isYellow)
                        MIRIZOAudioEngine.PlaySound("Robo-Worms Death Yell Yellow", Center);
                    else
                        MIRIZOAudioEngine.PlaySound("Robo-Worms Death Yell Pink", Center);

                    // Yellow gets the extra explosion sound on the even steps (Bottom, Top) and
                    // pink on the odd steps (Tail, Middle), so the two worms alternate.
                    if ((int)drawTo % 2 == 0 && isYellow)
                        MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);
                    else if ((int)drawTo % 2 != 0 && !isYellow)
                        MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);

                    GameState_Playing.Camera.Shake(32f, 0.95f);
                }

                // Checked in the same frame as the increment, so phase 3 starts as soon as Top is
                // reached, 400 ms into phase 2.
                if (drawTo >= DrawTo.Top)
                {
                    outroTimer = 0f;
                    outroPhase++;
                }
            }
            else
            {
                outroTimer += elapsedTimeMilliseconds;
                // Phase 3 waits 150 ms after the last segment, then bursts metal from the head and
                // calls die.
                if (outroTimer >= 150f)
                {
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(Center, 16, 3, -60, 60, 8, 32, 0, 125, 400, 800, true, 32, 192, false);

                    die(true);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// The parameters hide the fields of the same names, so this. is needed. The direction is
        /// normalised so that particle speed depends only on the random factor in Update.
        /// </summary>
        private void startFX(Vector2 fxPosition, Vector2 fxDirection)
        {
            this.fxPosition = fxPosition;
            this.fxDirection = MIRIZOUtility.SafeNormalize(fxDirection);
        }
        private void stopFX()
        {
            fxDirection = Vector2.Zero;
            fxPosition = new Vector2(-9999f);
            fxTimer = 0f;
        }

        /// <summary>
        /// The final explosion flag is true for pink and false for yellow. Death bullets fire only
        /// when killedByPlayer is true.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            bool isPinkOrYellow = true;
            if (isYellow)
                isPinkOrYellow = false;
            MakeParticle_FinalExplosion(Center, true, 128, true, 0f, isPinkOrYellow, false);

            if (killedByPlayer)
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);

            loopingCue_rumble.Volume = 0f;
            alive = false;
        }

        /// <summary>
        /// Restarts the sequence at phase 0, so Update's 600 ms countdown begins again. A left
        /// launch gives the pink worm, a right launch the yellow one, mirrored in sprite row, flip,
        /// head angle, start height and the sign of the horizontal velocity.
        /// </summary>
        public void Launch(bool leapFromLeft)
        {
            weight = 0.5f;

            GameState_Playing.Camera.Shake(40f, 0.975f);

            outroTimer = 0f;
            outroPhase = 0;

            Vector2 vel = new Vector2(20f, -12f);
            if (leapFromLeft)
            {
                spriteEffects = SpriteEffects.None;
                textureCoordY = 0;

                HeadRotation_Rad = MathHelper.ToRadians(90f);
                // Starts 400 px left of the room at 60% of its height, with the whole body stacked
                // on that point.
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MinX - 400f, (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f)));
            }
            else
            {
                loopingCue_rumble = MIRIZOAudioEngine.CreateLoopingCue("Robo-Worms Yellow Rumble Loop");
                isYellow = true;

                vel.X *= -1f;
                textureCoordY = 110;
                spriteEffects = SpriteEffects.FlipHorizontally;

                HeadRotation_Rad = MathHelper.ToRadians(270f);
                // Starts 400 px right of the room at 85% of its height.
                TeleportHeadBodyAndTail(new Vector2(BossRoom_MaxX + 400f, (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.85f)));
            }

            velocity = vel;
            // Clamping keeps the debris source at the room edge. For example, from the left
            // Center.X is MinX − 400, which clamps to MinX − TileSize, and Y sits 60 px above the
            // head (Velocity.Y −12 × 5).
            startFX(new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX - Game1.TileSize, BossRoom_MaxX + Game1.TileSize),
                Center.Y + Velocity.Y * 5f), Velocity);
        }

        /// <summary>
        /// Mirrors X only when the sprite is flipped, so offsets measured on the unflipped art stay
        /// correct.
        /// </summary>
        Vector2 GetTransformVector(SpriteEffects spriteEffects)
        {
            if (spriteEffects == SpriteEffects.FlipHorizontally)
                return new Vector2(-1f, 1f);

            return Vector2.One;
        }
        Vector2 MouthCenter
        {
            get
            {
                // The art offset (11, −28) scaled by 4 gives (44, −112). Rotated 90° for the pink
                // worm this becomes (112, 44); mirrored and rotated 270° for the yellow worm it
                // becomes (−112, 44).
                return Center + Vector2.Transform(new Vector2(11f, -28f) * 4f * GetTransformVector(spriteEffects), Matrix.CreateRotationZ(HeadRotation_Rad));
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Each segment is drawn only while drawTo is below its enum value, so the tail
            // disappears first and the top last.
            if (drawTo < DrawTo.Tail)
                spriteBatch.Draw(spriteSheet, bodyInfo_tail.CurrentCenter + FlinchVector * 0.5f, new Rectangle(440, 0, 64, 86),
                    Color.White, bodyInfo_tail.Rotation_Rad, new Vector2(32f, 43f), 4f, spriteEffects, 0f);

            // The flinch offset alternates in sign from segment to segment, so the body wobbles in
            // opposite directions at each joint.
            if (drawTo < DrawTo.Bottom)
                spriteBatch.Draw(spriteSheet, bodyInfo_bottom.CurrentCenter - FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64),
                    Color.White, bodyInfo_bottom.Rotation_Rad, new Vector2(43f, 32f), 4f, spriteEffects, 0f);
            if (drawTo < DrawTo.Middle)
                spriteBatch.Draw(spriteSheet, bodyInfo_middle.CurrentCenter + FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64),
                    Color.White, bodyInfo_middle.Rotation_Rad, new Vector2(43f, 32f), 4f, spriteEffects, 0f);
            if (drawTo < DrawTo.Top)
                spriteBatch.Draw(spriteSheet, bodyInfo_top.CurrentCenter - FlinchVector * 0.5f, new Rectangle(0, 220, 86, 64),
                    Color.White, bodyInfo_top.Rotation_Rad, new Vector2(43f, 32f), 4f, spriteEffects, 0f);

            // Origin (55, 55) is the centre of a 110 px frame, so the head turns about Center;
            // scale 4 makes it 440 px wide.
            spriteBatch.Draw(spriteSheet, Center + shakeOffset, new Rectangle(headFrameX * 110, textureCoordY, 110, 110),
                Color.White, HeadRotation_Rad, new Vector2(55f, 55f), 4f, spriteEffects, 0f);

            // Mouth frames are 48 px apart starting at x = 258, selected by mouthFrameX from 0 to
            // 3.
            spriteBatch.Draw(spriteSheet,
                MouthCenter + shakeOffset, new Rectangle(258 + mouthFrameX * 48, 220, 48, 60), Color.White, HeadRotation_Rad,
                new Vector2(24f, 30f), 4f, spriteEffects, 0f);

            base.Draw(spriteBatch);
        }

        #region Inner Classes
        /// <summary>
        /// A fixed-length queue of past leader positions. CurrentCenter eases toward the oldest
        /// entry, and the heading comes from the last step taken.
        /// </summary>
        class OutroWormBodyInfo
        {
            List<Vector2> centerList = new List<Vector2>();
            /// <summary>
            /// -1 means no override. Any negative value counts as none.
            /// </summary>
            float overrideRotation = -1f;
            Vector2 previousCenter = Vector2.Zero;
            public Vector2 CurrentCenter = Vector2.Zero;

            /// <summary>
            /// Fills the queue with 9999 entries; the owner overwrites them with Reset or
            /// FloodEntries.
            /// </summary>
            public OutroWormBodyInfo(int frameDelay)
            {
                for (int i = 0; i < frameDelay; i++)
                {
                    centerList.Add(new Vector2(9999f));
                }
            }

            public void ForceRotation(float forcedRotationRad)
            {
                overrideRotation = forcedRotationRad;
            }

            public float Rotation_Rad
            {
                get
                {
                    // When there is no override, the heading points from where the segment was
                    // before its last Update to where it is now.
                    if (overrideRotation >= 0f)
                        return overrideRotation;

                    return MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(previousCenter, CurrentCenter));
                }
            }

            public void Reset(Vector2 resetCenter)
            {
                for (int i = 0; i < centerList.Count; i++)
                {
                    centerList[i] = resetCenter;
                }
            }

            public void AddEntry(Vector2 newEntry)
            {
                // Appending one entry and dropping the oldest keeps the queue length equal to
                // frameDelay.
                centerList.Add(newEntry);
                centerList.RemoveAt(0);
            }

            public void FloodEntries(Vector2 floodEntry)
            {
                for (int i = 0; i < centerList.Count; i++)
                {
                    centerList[i] = floodEntry;
                }
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                overrideRotation = -1f;
                previousCenter = CurrentCenter;
                // Interpolating by TimeSpeed moves the segment the whole way to the oldest entry
                // at speed 1, and half the way at speed 0.5.
                CurrentCenter = Vector2.Lerp(CurrentCenter, centerList[0], 1f * MIRIZOTimeEngine.TimeSpeed);
            }
        }

        /// <summary>
        /// Numeric order matters: Draw compares against it, and Update counts through it and uses
        /// its parity.
        /// </summary>
        enum DrawTo
        {
            All, Tail, Bottom, Middle, Top
        }
        #endregion
    }
}
