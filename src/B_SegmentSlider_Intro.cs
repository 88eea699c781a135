/*
 * Plays the scripted entrance of the segment slider boss as a phase machine and then replaces
 * itself with the fighting B_SegmentSlider. Initialize parks the core and every segment far off
 * screen. Update runs one cinePhase branch per frame and advances to the next phase once that
 * branch's timer or position test passes, resetting cineTimer on every change. The slider rumbles
 * off screen, slides in and calls its segments in one at a time, some of them chosen by
 * SelectRandomSegmentToMove. It then waits for them to settle and locks the core into its centre.
 * Three looping cues follow the slider, the core and the moving segments each frame until the
 * hand-over silences them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_SegmentSlider_Intro : B_SegmentSlider_Cinematic
    {
        #region Fields

        /// <summary>
        /// Created in Initialize and fed every Update: the main slider cue by its speed, the core
        /// cue by its rotation speed, the segment cue by the position of moving segments near the
        /// camera.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_mainSlider;
        private MIRIZOAudioEngine.LoopingCue loopingCue_core;
        private MIRIZOAudioEngine.LoopingCue loopingCue_segments;
        /// <summary>
        /// Index last sent into position, or -1 after no candidate was found; the picker avoids
        /// repeating it. It starts at 6 to match phase 2, which sends segment 6 in without going
        /// through the picker.
        /// </summary>
        private int lastSelectedSegment = 6;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Centre X, or halfway between segment 3 and the slider while segment 3 exists, kept
        /// within the room's X bounds. Example: segment 3 at 400 and the slider at 1000 give 700
        /// before the clamp.
        /// </summary>
        public float VisualFocusX
        {
            get
            {
                // Focus on center, unless the first side segment is still around
                float focusX = this.Center.X;
                if (this.segmentList[3] != null)
                {
                    focusX = MathHelper.Lerp(this.segmentList[3].Center.X, this.Center.X, 0.5f);
                }

                return MathHelper.Clamp(focusX, this.BossRoom_MinX, this.BossRoom_MaxX);
            }
        }

        #endregion Properties

        #region Initialize

        public B_SegmentSlider_Intro()
            : base()
        {
        }

        /// <summary>
        /// After base.Initialize, the picker memory is reset to 6, the slider faces left and starts
        /// 640 px left of the view, and the core and segments go to (-9999, -9999) until the phases
        /// place them. Segments become collidable only when the difficulty value says so.
        /// </summary>
        public override void Initialize()
        {
            this.loopingCue_mainSlider = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Move Loop");
            this.loopingCue_core = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Round Loop");
            this.loopingCue_segments = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Part Fly Loop");

            base.Initialize();
            this.lastSelectedSegment = 6;
            this.IsFacingRight = false;
            this.center.X = Game1.Camera.ViewArea.Left - 640;

            // Undo base teleport
            this.core.Teleport(new Vector2(-9999f));

            // Teleport all segments
            foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
            {
                // Just in case
                segment.Teleport(new Vector2(-9999f));

                if (MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introSegmentsCollidable))
                {
                    segment.MarkAs_Collidable();
                }
            }

        }

        #endregion Initialize

        #region Logic

        /// <summary>
        /// Picks an idle segment in the left half of the room. It makes up to 16 random draws in
        /// [INDEX_MIN, INDEX_MAX], and a rejected draw is turned back into lastSelectedSegment so
        /// the loop keeps going. If the draws give nothing, it takes the lowest idle index left of
        /// centre, or -1 when there is none.
        /// </summary>
        private int SelectRandomSegmentToMove(Int32 INDEX_MIN = 0, Int32 INDEX_MAX = 6)
        {
            int ctIndex = this.lastSelectedSegment;
            int ctLeftIdleSegments = 0;
            // Counts idle segments strictly left of centre; four or more of them switch on the
            // spacing rule further down.
            for (int i = 0; i <= 6; i++)
            {
                if (this.segmentList[i].IsIdle)
                {
                    Vector2 pos_i = this.segmentList[i].Center;
                    if (pos_i.X < this.BossRoom_CenterX)
                    {
                        ctLeftIdleSegments++;
                    }
                }
            }

            int triesLeft = 16;
            while (ctIndex == this.lastSelectedSegment && triesLeft > 0)
            {
                // Next's upper bound is exclusive, so +1 lets INDEX_MAX itself be drawn.
                ctIndex = Game1.RandomNumber.Next(INDEX_MIN, INDEX_MAX + 1);

                // Must be idle!
                Boolean isValid = false;
                if (this.segmentList[ctIndex].IsIdle)
                {
                    Vector2 pos_idx = this.segmentList[ctIndex].Center;
                    // Unlike the count above, a segment exactly on the centre line still
                    // qualifies.
                    if (pos_idx.X <= this.BossRoom_CenterX) { isValid = true; }
                }

                if (!isValid)
                {
                    ctIndex = this.lastSelectedSegment;
                }

                // Example: last = 6 with five idle left segments; a draw of 5 gives |6-5| = 1 and
                // is refused, while a draw of 2 is accepted and ends the loop. With fewer than
                // four, only an exact repeat is refused.
                if (ctLeftIdleSegments >= 4)
                {
                    if (Math.Abs(this.lastSelectedSegment - ctIndex) <= 1)
                    {
                        ctIndex = this.lastSelectedSegment;
                    }
                }

                triesLeft--;
            }

            // Randomly selected successfully?
            if (triesLeft > 0 && ctIndex >= 0)
            {
                this.lastSelectedSegment = ctIndex;
                return ctIndex;
            }
            else
            {
                for (int idx = 0; idx <= 6; idx++)
                {
                    if (this.segmentList[idx].IsIdle)
                    {
                        if (this.segmentList[idx].Center.X < this.BossRoom_CenterX)
                        {
                            this.lastSelectedSegment = idx;
                            return idx;
                        }
                    }
                }
            }

            // Storing -1 makes the next call start its loop from -1.
            this.lastSelectedSegment = -1;
            return -1;
        }

        /// <summary>
        /// Does the audio upkeep, then exactly one phase branch, then base.Update. Timed phases add
        /// elapsedTimeMilliseconds to cineTimer, so each phase measures from its own start.
        /// </summary>
        public override void Update(Single elapsedTimeMilliseconds)
        {
            // Always persist entity style
            MIRIZOStyleEngine.Persist();

            // Loop audio
            this.loopingCue_mainSlider.Update(this.Center, this.Velocity.Length(), 1f, 15f);
            this.loopingCue_core.Update(this.core.Center, Math.Abs(this.core.RotationSpeedDeg), 1f, 15f);

            // Holds the first moving segment within one view width of the camera centre;
            // Vector2.Zero doubles as the marker for none found.
            Vector2 idleSegmentPosition = Vector2.Zero;
            for (int i = 0; i < this.segmentList.Count; i++)
            {
                if (!this.segmentList[i].IsIdle)
                {
                    Vector2 viewAreaDistance = this.segmentList[i].Center - Game1.Camera.Center;
                    if (viewAreaDistance.Length() < Game1.Camera.ViewArea.Width)
                    {
                        idleSegmentPosition = this.segmentList[i].Center;
                        break;
                    }
                }
            }

            // Shutoff audio
            if (idleSegmentPosition == Vector2.Zero)
            {
                // Moves the volume 12.5% of the way to silence per frame, e.g. 0.8 becomes 0.7.
                this.loopingCue_segments.Volume = MathHelper.Lerp(this.loopingCue_segments.Volume, 0f, 0.125f);
            }
            else
            {
                // Loop segment audio
                for (int i = 0; i < this.segmentList.Count; i++)
                {
                    if (!this.segmentList[i].IsIdle)
                    {
                        Vector2 viewAreaDistance = this.segmentList[i].Center - Game1.Camera.Center;
                        if (viewAreaDistance.Length() < Game1.Camera.ViewArea.Width)
                        {
                            // A running halfway blend, so later segments weigh more: with A as the
                            // seed and then B and C, the result is A/4 + B/4 + C/2, since A
                            // blended with itself stays A.
                            idleSegmentPosition = Vector2.Lerp(idleSegmentPosition, this.segmentList[i].Center, 0.5f);
                        }
                    }
                }
                this.loopingCue_segments.Update(idleSegmentPosition, 0f, MathHelper.Lerp(this.loopingCue_segments.Volume, 1f, 0.125f), 15f);
            }

            // Always persist entity style
            MIRIZOStyleEngine.Persist();

            Int32 ShakeIntensityPerMillisecond = 64;

            // Slider stern intro
            if (this.cinePhase == 0)
            {
                Int32 warningTime = 600;
                this.cineTimer += elapsedTimeMilliseconds;
                // The shake grows linearly with the timer: at 300 ms it is 300/600 * 64 = 32.
                Game1.Camera.Shake((this.cineTimer / warningTime) * ShakeIntensityPerMillisecond, 0.95f);

                if (this.cineTimer >= warningTime)
                {
                    // Puts the slider 512 px left of the view at the room's vertical centre, ready
                    // for phase 1 to slide it in.
                    this.center.X = Game1.Camera.ViewArea.Left - 512;
                    this.center.Y = BossRoom_CenterY;
                    MIRIZOAudioEngine.PlaySound("Segment Slider Appear Warning");
                    MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by");

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Move to middle of screen
            else if (this.cinePhase == 1)
            {
                float distTotal = this.BossRoom_MaxX;
                Single moveDistance = 80f;
                // Eases toward BossRoom_MaxX by 7.5% of the remaining gap, capped at 80 px and
                // scaled by TimeSpeed. Example: X = 0 with a target of 2000 gives 150, clamped to
                // 80; at X = 1900 the step is 7.5. The camera shake is that step as a fraction of
                // 80.
                float diff = MathHelper.Clamp(MathHelper.Lerp(this.Center.X, distTotal, 0.075f) - this.Center.X, -moveDistance, moveDistance);
                this.center.X += (diff * MIRIZOTimeEngine.TimeSpeed);

                Game1.Camera.Shake((diff / moveDistance) * ShakeIntensityPerMillisecond, 0.925f);

                // No movement however due to speed adjust?
                if (Math.Abs(this.Center.X - distTotal) < 2f * MIRIZOTimeEngine.TimeSpeed)
                {
                    // Prepare every segment for flying slider movement
                    for (int i = 0; i <= 6; i++)
                    {
                        // Slider appears off screen to the backdoor!
                        this.segmentList[i].Teleport(new Vector2(Game1.Camera.ViewArea.Left - 512, this.Center.Y + this.GetSegmentDefaultOffsetFromCenter(i).Y));
                    }

                    // Yay we got here!
                    this.segmentList[0].GetInToPosition();

                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    // Snap for next phase
                    this.center.X = distTotal;

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Activate segments one by one
            else if (this.cinePhase == 2)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                // Phases 2 to 7 each wait one difficulty-based launch interval, offset by +64, 0,
                // -64, 0, +128 and 0 ms. Phase 2 always sends segment 6, and phases 3 to 6 use the
                // picker.
                if (this.cineTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery) + 64)
                {
                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.segmentList[6].GetInToPosition();

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            else if (this.cinePhase == 3)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery))
                {
                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.segmentList[this.SelectRandomSegmentToMove(0, 6)].GetInToPosition();

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            else if (this.cinePhase == 4)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= (MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery) - 64))
                {
                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.segmentList[this.SelectRandomSegmentToMove(0, 6)].GetInToPosition();

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            else if (this.cinePhase == 5)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery))
                {
                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.segmentList[this.SelectRandomSegmentToMove(0, 6)].GetInToPosition();

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            else if (this.cinePhase == 6)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery) + 128)
                {
                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.segmentList[this.SelectRandomSegmentToMove(0, 6)].GetInToPosition();

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            else if (this.cinePhase == 7)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._introLaunchSegmentEvery))
                {
                    // Calls GetInToPosition on every segment in the list, including those sent in
                    // earlier phases.
                    foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                    {
                        segment.GetInToPosition();
                    }

                    // Audio
                    MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);

                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Wait until all segments are in position
            else if (this.cinePhase == 8)
            {
                // Stays true unless some segment is still moving; an empty list counts as all in
                // place.
                Boolean allSegmentsInPlace = true;

                foreach (B_SegmentSlider_CineSegment segment in this.segmentList)
                {
                    if (!segment.IsIdle)
                    {
                        allSegmentsInPlace = false;
                        break;
                    }
                }

                if (allSegmentsInPlace)
                {
                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Wait a bit
            else if (this.cinePhase == 9)
            {
                this.cineTimer += elapsedTimeMilliseconds;
                if (this.cineTimer >= 400f)
                {
                    // The core starts 256 px right of the view at the slider's height, for the
                    // slide-in below.
                    this.core.Teleport(new Vector2(Game1.Camera.ViewArea.Right + 256, Center.Y));

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Lock core dice!
            else if (this.cinePhase == 10)
            {
                // Same easing as phase 1 but toward the slider: 10% of the gap, capped at 32 px.
                // Example: a 600 px gap gives 60, clamped to 32. The snap comes once the step
                // falls below TimeSpeed px.
                float posDiff = MathHelper.Clamp(MathHelper.Lerp(this.core.Center.X, this.Center.X, 0.1f) - this.core.Center.X, -32f, 32f);
                this.core.Teleport(new Vector2(this.core.Center.X + (posDiff * MIRIZOTimeEngine.TimeSpeed), this.core.Center.Y));

                // No movement however due to speed adjust?
                if (Math.Abs(posDiff) < 1f * MIRIZOTimeEngine.TimeSpeed)
                {
                    this.core.Teleport(this.Center);
                    MIRIZOAudioEngine.PlaySound("Segment Slider Round lock into place", this.Center, 1f, -99, true);

                    Game1.Camera.Shake(32f, 0.925f);

                    // Phase change
                    this.cinePhase++;
                    this.cineTimer = 0f;
                }
            }
            // Wind down
            else
            {
                this.cineTimer += elapsedTimeMilliseconds;

                if (cineTimer >= 250f)
                {
                    this.loopingCue_core.Volume = 0f;
                    this.loopingCue_mainSlider.Volume = 0f;
                    this.loopingCue_segments.Volume = 0f;

                    // Start Slider fight!
                    B_SegmentSlider sli = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider>(this.Center, Vector2.Zero);
                    sli.SetBossRoomDimensions(
                        this.BossRoom_MinX, this.BossRoom_MaxX,
                        this.BossRoom_MinY, this.BossRoom_MaxY);
                    sli.SetAnimations(this.core.CoverRotationDeg);

                    MIRIZOBossEngine.GetInstance().RegisterBoss(sli);
                    this.die(killedByPlayer: false);
                }
            }

            base.Update(elapsedTimeMilliseconds);
        }
        #endregion Logic

    }
}
