/*
 * Plays the segment slider's death sequence as a phase machine driven by cinePhase and cineTimer,
 * one branch per Update. Each frame the slider's and core's velocities decay toward zero. The core
 * cracks in two steps, shakes and spins up, and then bursts away, after which all segments shake
 * harder and explode together. The last phase waits until every segment has left the room's sides
 * or bottom, or 2000 ms have passed, and then removes this entity. Random small explosions and
 * base.Update follow every branch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_SegmentSlider_Outro : B_SegmentSlider_Cinematic
    {
        #region Initialize

        public B_SegmentSlider_Outro() : base() { }

        #endregion Initialize

        #region Logic

        public override void Update(Single elapsedTimeMilliseconds)
        {
            // Always persist entity style
            MIRIZOStyleEngine.Persist();


            // Brake
            this.Velocity = Vector2.Lerp(this.Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
            // Both velocities lose 7.5% per frame at normal time speed, e.g. 100 becomes 92.5.
            this.core.Velocity = Vector2.Lerp(this.core.Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);

            // Initial cracks
            if (this.cinePhase == 0)
            {
                // Phase 0 lasts a single frame: it sets the core's first crack frame, throws nine
                // shards and adds 2 degrees to the core's spin.
                this.core.AnimFrameX = 0;
                this.core.AnimFrameY = 1;

                Game1.Camera.Shake(32f, 0.925f);

                // Death interjection!
                MIRIZOAudioEngine.PlaySound("Segment Slider Glass Break", this.Center);

                // Little shards fly
                for (Int32 i = 0; i < 9; i++)
                {
                    // Each shard starts 32 to 127 px from the core along GetRandomVector2, with
                    // speed 16 to 23, and uses one of five 22 px tiles from the sheet row.
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        this.core.Center + (MIRIZOUtility.GetRandomVector2() * (float)(Game1.RandomNumber.Next(32, 128))), MIRIZOUtility.GetRandomVector2() * (float)(Game1.RandomNumber.Next(16, 24)),
                        2f, new Rectangle(780 + Game1.RandomNumber.Next(0, 5) * 22, 411, 22, 22), // SpriteTileSet
                        null, Color.White, 255, 0, 0, -8, 4, 1, 1, 0, false, 0, 500, false, true);
                }
                this.core.RotationSpeedDeg += 2f;

                // Phase change
                this.cinePhase++;
                this.cineTimer = 0f;
            }
            // Crack further
            else if (this.cinePhase == 1)
            {
                Int32 drawCrackTime = 1500;
                this.cineTimer += elapsedTimeMilliseconds;

                // The fraction of the crack time that has passed. The core, segments and slider
                // shake at 20, 24 and 32 times it, so 0.5 gives 10, 12 and 16.
                Single shakeIntensity = (this.cineTimer / drawCrackTime);

                this.core.SetShakeIntensity(shakeIntensity * 20f);
                foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                {
                    segment.SetShakeIntensity(shakeIntensity * 24f);
                }
                this.ShakeIntensity = shakeIntensity * 32f;

                this.cineTimer += elapsedTimeMilliseconds;

                if (this.cineTimer >= drawCrackTime)
                {
                    // The second crack frame, with the same shake, sound and shards as phase 0.
                    this.core.AnimFrameX = 1;
                    this.core.AnimFrameY = 1;

                    Game1.Camera.Shake(32f, 0.925f);

                    // Death interjection!
                    MIRIZOAudioEngine.PlaySound("Segment Slider Glass Break", this.Center);

                    // Little shards fly
                    for (Int32 i = 0; i < 9; i++)
                    {
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            this.core.Center + (MIRIZOUtility.GetRandomVector2() * (float)(Game1.RandomNumber.Next(32, 128))), MIRIZOUtility.GetRandomVector2() * (float)(Game1.RandomNumber.Next(16, 24)),
                            2f, new Rectangle(780 + Game1.RandomNumber.Next(0, 5) * 22, 411, 22, 22), // SpriteTileSet
                            null, Color.White, 255, 0, 0, -8, 4, 1, 1, 0, false, 0, 500, false, true);
                    }

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Wait for it!
            else if (this.cinePhase == 2)
            {
                // Holds the shakes at the phase 1 maxima while the core's spin keeps rising by
                // 0.125 degrees per frame at normal speed.
                this.core.SetShakeIntensity(20f);
                this.core.RotationSpeedDeg += 0.125f * MIRIZOTimeEngine.TimeSpeed;
                
                foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                {
                    segment.SetShakeIntensity(24f);
                }
                this.ShakeIntensity = 32f;

                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= 600f)
                {
                    Boss.MakeParticle_FinalExplosion(this.core.Center, false, 256, true, 0f, true, false);
                    // After the final burst, the core is moved to (-9999, -9999), out of view.
                    this.core.Teleport(new Vector2(-9999f));
                    Game1.Camera.Shake(50f, 0.925f);

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Scare till death
            else if (this.cinePhase == 3)
            {
                // Shake it up
                Int32 punchTime = 1250;
                this.cineTimer += elapsedTimeMilliseconds;

                foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                {
                    // Over 1250 ms the segment shake ramps from 24 to 40, the slider's from 32 to
                    // 40 and the camera's from 0 to 50; at 625 ms these are 32, 36 and 25.
                    segment.SetShakeIntensity(MathHelper.Lerp(24f, 40f, this.cineTimer / punchTime));
                }
                this.ShakeIntensity = MathHelper.Lerp(32f, 40f, this.cineTimer / punchTime);
                Game1.Camera.Shake((this.cineTimer / punchTime) * 50f, 0.95f);

                // Die!
                if (this.cineTimer >= punchTime)
                {
                    foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                    {
                        segment.Explode();
                    }
                    MIRIZOAudioEngine.PlaySound("Segment Slider DEATH STEREO", null, 1f, -99, true);

                    // Two final explosions, a quarter of the room height above and below the
                    // centre.
                    Boss.MakeParticle_FinalExplosion(new Vector2(this.Center.X, this.Center.Y - (this.BossRoom_Height / 4)), true, 256, true, MathHelper.ToRadians(-90f), false, false);
                    Boss.MakeParticle_FinalExplosion(new Vector2(this.Center.X, this.Center.Y + (this.BossRoom_Height / 4)), false, 256, true, MathHelper.ToRadians(-90f), false, false);
                    Game1.Camera.Shake(128f, 0.975f);

                    // The eject range passed to the metal bursts is 25 to 80, and flips to -80 to
                    // -25 when the slider is right of the room centre. The three bursts sit at
                    // -320, 0 and +320 px from the centre.
                    Int32 xEjectRate = 25;
                    Int32 xEjectRate2 = 80;
                    if (this.Center.X > this.BossRoom_CenterX)
                    {
                        xEjectRate = -80;
                        xEjectRate2 = -25;
                    }

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.Center + new Vector2(0f, -320f),
                        16, 0, xEjectRate, xEjectRate2,
                        8, 48, 0, 125, 400, 900, true, 64, 256, false);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.Center + new Vector2(0f, 0f),
                        16, 0, xEjectRate, xEjectRate2,
                        8, 48, 0, 125, 400, 900, true, 64, 256, false);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(this.Center + new Vector2(0f, 320f),
                        16, 0, xEjectRate, xEjectRate2,
                        8, 48, 0, 125, 400, 900, true, 64, 256, false);

                    // Done
                    this.drawBackground = false;

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Course out
            else
            {
                this.cineTimer += elapsedTimeMilliseconds;

                Boolean exitTime = true;

                // A segment holds the exit back while it is no more than 512 px below the room's
                // bottom and has not passed 512 px beyond the side it moves toward. A segment with
                // zero horizontal speed clears only by falling. Example: with MaxX = 2000, a
                // segment moving right at X = 2600 counts as gone.
                foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                {
                    // Not yet below the room, so check whether it has left sideways
                    if (segment.Center.Y <= (BossRoom_MaxY + 512))
                    {
                        if (segment.Velocity.X < 0)
                        {
                            if (segment.Center.X < (BossRoom_MinX - 512))
                            {
                                continue;
                            }
                        }
                        else if (segment.Velocity.X > 0)
                        {
                            if (segment.Center.X > (BossRoom_MaxX + 512))
                            {
                                continue;
                            }
                        }

                        exitTime = false;
                        break;
                    }
                }

                // The 2000 ms cap ends the sequence even if a segment never leaves.
                if (exitTime || cineTimer > 2000f)
                {
                    this.die(killedByPlayer: false);
                }
            }

            // Random sprin explosions
            this.makeParticles_RandomExplosions(elapsedTimeMilliseconds * 1.25f, (int)(this.Center.X - 256), (int)(this.Center.X + 256), (int)(this.Center.Y - 600), (int)(this.Center.Y + 600), "Explosion Small");

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion Logic
    }
}
