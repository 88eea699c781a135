/*
 * Plays the scripted entrance of a spider-core boss and then replaces itself with a B_SpiderCoreII
 * entity. Update moves introPhase through a drop-in, a spin-down, a leg reach-out, a wall grab and
 * a short idle. Each frame it moves center and blends the root, thigh, leg and body angles, while
 * two looping cues follow the spin speed and the phase. The position getters turn those angles
 * into joint positions, which Draw and the debris effects read, so Draw always shows the pose the
 * last Update left. Once the idle settles near BossRoom_MinY, the final pose and room bounds go to
 * the new boss and this entity sets alive to false.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Bleed_II
{
    public class B_SpiderCoreII_Intro : Boss
    {
        Texture2D spriteSheet;

        /// <summary>
        /// Volume is driven each frame from the change in rootRotationDeg between frames.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_bodySpin;
        /// <summary>
        /// Full volume only from phase 4 on, when the legs are braced on the walls; silent before
        /// that.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_grindingLegs;

        /// <summary>
        /// Runs from 0 to 3 through the scripted steps; any value of 4 or more is the final idle
        /// step that hands over to the real boss.
        /// </summary>
        int introPhase = 0;
        /// <summary>
        /// Milliseconds accumulated inside the current phase; every phase change resets it to 0 so
        /// the next phase starts counting fresh.
        /// </summary>
        float introTimer;
        /// <summary>
        /// Milliseconds since the last pair of wall-debris particles; it restarts at 0 after each
        /// spawn.
        /// </summary>
        float fxDebrisTimer;

        /// <summary>
        /// Last frame's rootRotationDeg, kept so Update can measure spin speed as a per-frame
        /// difference.
        /// </summary>
        float previousRotationDeg;

        /// <summary>
        /// Whole-rig angle in degrees; rootRotationRad converts it for every matrix and thigh angle
        /// below.
        /// </summary>
        float rootRotationDeg;
        /// <summary>
        /// Horizontal shift added to the thigh and body positions; the idle pose sets it between 80
        /// and 0.
        /// </summary>
        float rootOffsetX;
        float rootOffsetY;
        float bodyRotationRad;
        /// <summary>
        /// Angles of the back, middle and front flap sprites, added to the body angle in Draw and
        /// subtracted for the mirrored copies.
        /// </summary>
        float flapRotationRadB, flapRotationRadM, flapRotationRadF;

        /// <summary>
        /// Joint angles relative to their parent: thighs are measured from the root angle ±90°, and
        /// legs are measured from their thigh.
        /// </summary>
        float thighRotationRadL = MathHelper.ToRadians(0);
        float thighRotationRadR = MathHelper.ToRadians(0);
        float legRotationRadL = MathHelper.ToRadians(0);
        float legRotationRadR = MathHelper.ToRadians(0);

        /// <summary>
        /// Blend factor from 0 to 1 for all_snapPosition_idle; it starts halfway and is moved by a
        /// random walk in playIdleAnimation.
        /// </summary>
        float idlePosePercent = 0.5f;

        public B_SpiderCoreII_Intro() : base()
        {
            // Position is written directly by Update rather than by physics, so collisions are
            // switched off and weight is zero.
            Width = 128;
            Height = 128;

            weight = 0;
            maxHealth = 9999;

            ignoreAllCollisions = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }
        /// <summary>
        /// Spawn height 750 units outside the room's vertical bounds; phase 0 holds the boss here
        /// before it drops.
        /// </summary>
        float OFFSCREEN_Y_POSITION_MIN { get { return BossRoom_MinY - 750; } }
        float OFFSCREEN_Y_POSITION_MAX { get { return BossRoom_MaxY + 750; } }
        /// <summary>
        /// The idle height equals the room's minimum Y; phases 3 and 4 slide toward it, and the
        /// handover waits for it.
        /// </summary>
        float IDLE_Y_POSITION_MIN { get { return BossRoom_MinY; } }
        float IDLE_Y_POSITION_MAX { get { return BossRoom_MaxY; } }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            //We need to override this function and change 'center.Y' because... idk... there's a weird issue where the boss spawns elsewhere, so let's just force it to work
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            // center is placed at the room's horizontal centre and the offscreen Y, so the first
            // frame of phase 0 starts from a known point.
            center.X = BossRoom_CenterX;
            center.Y = OFFSCREEN_Y_POSITION_MIN;
        }

        public override void Initialize()
        {
            // Both loops are created at zero volume; Update raises them only when spin or wall
            // contact calls for it.
            loopingCue_bodySpin = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Body Spin Loop", 0, 0);
            loopingCue_grindingLegs = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Hands Grind on Walls", 0, 0);

            // Resetting the phase and timer here means a re-initialised intro replays from the
            // pre-appear yell.
            introPhase = 0;
            introTimer = 0;
            
            base.Initialize();
        }

        /// <summary>
        /// Tip of each leg: LEG_LENGTH is taken upward from the leg joint and rotated by the leg's
        /// full angle; the debris Y values are read from these.
        /// </summary>
        Vector2 legEndPointL { get { return legPositionL + Vector2.Transform(new Vector2(0, -B_SpiderCoreII.LEG_LENGTH), Matrix.CreateRotationZ(LEG_L_ROT_RAD_FINAL)); } }
        Vector2 legEndPointR { get { return legPositionR + Vector2.Transform(new Vector2(0, -B_SpiderCoreII.LEG_LENGTH), Matrix.CreateRotationZ(LEG_R_ROT_RAD_FINAL)); } }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Spin speed is the change in degrees since the last frame; for example, phase 1 adds
            // 14 × TimeSpeed degrees per frame, which is above the 4 × TimeSpeed threshold, so the
            // spin loop plays at full volume.
            float spinRate = Math.Abs(previousRotationDeg - rootRotationDeg);
            if (spinRate > (4 * MIRIZOTimeEngine.TimeSpeed))
            {
                loopingCue_bodySpin.Volume = 1;
            }
            else
            {
                // Below the threshold the volume eases 7.5% toward zero per frame, so 1 becomes
                // 0.925, then about 0.856, fading rather than cutting off.
                loopingCue_bodySpin.Volume = MathHelper.Lerp(loopingCue_bodySpin.Volume, 0, 0.075f);
            }

            // The second argument scales with the spin rate, so faster spinning changes the cue
            // along with its volume.
            loopingCue_bodySpin.Update(Center, spinRate * 4, loopingCue_bodySpin.Volume);
            // This must come after spinRate is measured and before the phase code changes
            // rootRotationDeg again, or the next frame's difference would be wrong.
            previousRotationDeg = rootRotationDeg;

            if (introPhase >= 4)
            {
                loopingCue_grindingLegs.Volume = 1;

                fxDebrisTimer += elapsedTimeMilliseconds;
                // Every 32 ms one debris particle spawns at each wall edge, 48 units below the
                // matching leg tip.
                if (fxDebrisTimer >= 32)
                {
                    B_SpiderCoreII.MakeParticle_Debris(new Vector2(BossRoom_MinX, legEndPointL.Y + 16 * 3), true);
                    B_SpiderCoreII.MakeParticle_Debris(new Vector2(BossRoom_MaxX, legEndPointR.Y + 16 * 3), false);
                    fxDebrisTimer = 0;
                }
            }
            else
            {
                loopingCue_grindingLegs.Volume = 0;
            }

            loopingCue_grindingLegs.Update(Center, 0, loopingCue_grindingLegs.Volume);

            MIRIZOStyleEngine.Persist();

            // Target height for the first drop, 35% of the way from min to max Y; for example,
            // bounds of 0 and 1000 give 350.
            float idleYPos = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f);
            float ySpeed = 32;
            float idleRotationSpeedMax = 14;
            float idleRotationDestDeg = -12;

            if (introPhase == 0)
            {
                if (introTimer <= 0)
                {
                    // Setting the timer to a positive value on the first frame makes the yell play
                    // once; the timer then counts up from there.
                    introTimer = 1000.0f / 1000.0f;
                    MIRIZOAudioEngine.PlaySound("Spider Core Pre-Appear Yell");
                }

                rootRotationDeg = 0;
                // The body starts turned 180° from the root; the facing blend at the end of Update
                // keeps it at that offset.
                bodyRotationRad = MathHelper.ToRadians(rootRotationDeg + 180);

                center.Y = OFFSCREEN_Y_POSITION_MIN;
                legs_assumePosition_introFalling(1);

                float timeLimit = 1000;
                introTimer += elapsedTimeMilliseconds;
                // Shake strength grows linearly with time: 0 at the start, 20 at 500 ms and 40
                // when the phase ends at 1000 ms.
                Game1.Camera.Shake((introTimer / timeLimit) * 40, 0.95f);
                if (introTimer >= timeLimit)
                {
                    introPhase++;
                    introTimer = 0;
                }
            }
            else if (introPhase == 1)
            {
                legs_assumePosition_introFalling(1);

                // The rig spins at a fixed rate while it falls; the total is not wrapped until the
                // landing check below.
                rootRotationDeg += idleRotationSpeedMax * MIRIZOTimeEngine.TimeSpeed;
                // The step is 3.5% of the remaining distance, clamped to 32 per frame; for
                // example, a gap of 1100 gives 38.5, clamped to 32, and a gap of 200 gives 7.
                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, idleYPos, 0.035f) - Center.Y, -ySpeed, ySpeed) * MIRIZOTimeEngine.TimeSpeed;

                Vector2 currentCenter = Center;
                if (Math.Abs(currentCenter.Y - idleYPos) < (80 * MIRIZOTimeEngine.TimeSpeed))
                {
                    // A positive total spin becomes a value from 0 up to 360 and is then shifted
                    // into -360 up to 0. That keeps it within one turn of the -12° target, so
                    // phase 2 settles without unwinding many laps.
                    rootRotationDeg %= 360;
                    rootRotationDeg -= 360;

                    MIRIZOAudioEngine.PlaySound("Spider Core Hands Come Out", Center, 1, -99, true);
                    introTimer = 0;

                    introPhase++;
                }
            }
            else if (introPhase == 2)
            {
                // Rotation eases 7.5% toward -12° per frame, capped at 14° per frame; from -300
                // the first step is about 21.6, so it is clamped to 14.
                rootRotationDeg += MathHelper.Clamp(MathHelper.Lerp(rootRotationDeg, idleRotationDestDeg, 0.075f) - rootRotationDeg, -idleRotationSpeedMax, idleRotationSpeedMax) * MIRIZOTimeEngine.TimeSpeed;
                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, idleYPos, 0.035f) - Center.Y, -ySpeed, ySpeed) * MIRIZOTimeEngine.TimeSpeed;

                // Only the pose change is wanted here; the returned bool does not gate the phase,
                // which instead waits on the rotation check below.
                legs_assumePosition_introIdleAntic(0.05f * MIRIZOTimeEngine.TimeSpeed);

                // The 400 ms wait only accumulates while the rotation is within 4° of its target,
                // so the pause begins after the spin has settled.
                if (Math.Abs(rootRotationDeg - idleRotationDestDeg) < 4 * MIRIZOTimeEngine.TimeSpeed)
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 400)
                    {
                        MIRIZOAudioEngine.PlaySound("Spider Core Hands Reach Out Before Hitting Wall", Center);
                        introPhase++;
                        introTimer = 0;
                    }
                }
            }
            else if (introPhase == 3)
            {
                // From here on the slide speed comes from the boss's difficulty table instead of
                // the fixed 32, and the target becomes the room's minimum Y.
                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, IDLE_Y_POSITION_MIN, 0.1f) - Center.Y, -MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed), MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed)) * MIRIZOTimeEngine.TimeSpeed;
                // Each call moves the legs and root 40% of the way; once the right leg is within
                // 2° of 66°, the call below snaps every joint exactly onto the pose.
                if (legs_assumePosition_introIdle(0.4f * MIRIZOTimeEngine.TimeSpeed))
                {
                    legs_assumePosition_introIdle(1);

                    MIRIZOAudioEngine.PlaySound("Spider Core Hands Hit Wall", Center, 1, -99, true);
                    // This is the hardest shake of the intro, timed with the wall-hit sound and
                    // the jump to phase 4, where the grinding loop and debris start.
                    Game1.Camera.Shake(80, 0.95f);

                    introPhase++;
                    introTimer = 0;
                }
            }
            else
            {
                // The idle jitter rewrites rootRotationDeg, rootOffsetX and all four joint angles
                // each frame, replacing whatever pose phase 3 left.
                playIdleAnimation(elapsedTimeMilliseconds);

                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, IDLE_Y_POSITION_MIN, 0.1f) - Center.Y, -MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed), MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed)) * MIRIZOTimeEngine.TimeSpeed;

                // The 500 ms countdown only runs while the boss is within 32 × TimeSpeed of the
                // idle height.
                if (Math.Abs(Center.Y - IDLE_Y_POSITION_MIN) < (32 * MIRIZOTimeEngine.TimeSpeed))
                {
                    introTimer += elapsedTimeMilliseconds;
                    if (introTimer >= 500)
                    {
                        // Zeroing both cues keeps them from playing on after this entity stops
                        // updating them.
                        loopingCue_bodySpin.Volume = 0;
                        loopingCue_grindingLegs.Volume = 0;

                        B_SpiderCoreII boss = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII>(Center, Vector2.Zero);
                        boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        // The new boss receives this entity's current centre, joint angles and
                        // root and body angles, so its first frame starts from the pose shown
                        // here.
                        boss.SetAnimations(Center, thighRotationRadL, thighRotationRadR, legRotationRadL, legRotationRadR, rootRotationRad, bodyRotationRad);
                        MIRIZOBossEngine.GetInstance().RegisterBoss(boss);

                        // Clearing alive is what ends this entity once the real boss has been
                        // registered.
                        alive = false;
                    }
                }
            }

            // The current facing is (0,-1) rotated by the body angle, and the ideal is (0,1)
            // rotated by the root, which is the root turned a half-turn. Moving 30% between the
            // vectors and converting back lets the angle wrap without an extra full turn.
            Vector2 currentBodyFace = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
            Vector2 idealBodyFace = Vector2.Transform(new Vector2(0, 1), Matrix.CreateRotationZ(rootRotationRad));
            bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(currentBodyFace, idealBodyFace, 0.3f * MIRIZOTimeEngine.TimeSpeed));

            base.Update(elapsedTimeMilliseconds);
        }

        float rootRotationRad { get { return MathHelper.ToRadians(rootRotationDeg); } }

        /// <summary>
        /// Thigh sockets sit 75 sprite pixels either side of the centre; the ×4 matches the scale
        /// of 4 used in Draw, so offsets line up with the drawn art.
        /// </summary>
        Vector2 thighPositionL { get { return Center + ShakeVector + new Vector2(rootOffsetX, 0) + Vector2.Transform(new Vector2(-75, 0) * 4, Matrix.CreateRotationZ(rootRotationRad)); } }
        Vector2 thighPositionR { get { return Center + ShakeVector + new Vector2(rootOffsetX, 0) + Vector2.Transform(new Vector2(75, 0) * 4, Matrix.CreateRotationZ(rootRotationRad)); } }

        /// <summary>
        /// Each leg joint is 132 sprite pixels (528 units) along its thigh, rotated by the same
        /// angle Draw uses for that thigh.
        /// </summary>
        Vector2 legPositionL { get { return thighPositionL + Vector2.Transform(new Vector2(0, -132) * 4, Matrix.CreateRotationZ(rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL)); } }
        Vector2 legPositionR { get { return thighPositionR + Vector2.Transform(new Vector2(0, -132) * 4, Matrix.CreateRotationZ(rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR)); } }

        /// <summary>
        /// Both sides use the same targets; a lerp of 1 snaps straight to the pose.
        /// </summary>
        void legs_assumePosition_introFalling(float lerpAmount)
        {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL, MathHelper.ToRadians(-130), lerpAmount);
            legRotationRadL = MathHelper.Lerp(legRotationRadL, MathHelper.ToRadians(-120), lerpAmount);

            thighRotationRadR = MathHelper.Lerp(thighRotationRadR, MathHelper.ToRadians(-130), lerpAmount);
            legRotationRadR = MathHelper.Lerp(legRotationRadR, MathHelper.ToRadians(-120), lerpAmount);
        }
        /// <summary>
        /// The left and right targets differ, so this reach pose is not mirrored; completion is
        /// judged by the left leg alone, within 1° × TimeSpeed.
        /// </summary>
        bool legs_assumePosition_introIdleAntic(float lerpAmount)
        {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL, MathHelper.ToRadians(100), lerpAmount);
            legRotationRadL = MathHelper.Lerp(legRotationRadL, MathHelper.ToRadians(-110), lerpAmount);

            thighRotationRadR = MathHelper.Lerp(thighRotationRadR, MathHelper.ToRadians(-110), lerpAmount);
            legRotationRadR = MathHelper.Lerp(legRotationRadR, MathHelper.ToRadians(140), lerpAmount);

            if (Math.Abs(legRotationRadL - MathHelper.ToRadians(-110)) <= MathHelper.ToRadians(1) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// This also pulls rootRotationDeg toward 0, so phase 3 levels the rig as the legs reach
        /// the walls.
        /// </summary>
        bool legs_assumePosition_introIdle(float lerpAmount)
        {
            rootRotationDeg = MathHelper.Lerp(rootRotationDeg, 0, lerpAmount);

            thighRotationRadL = MathHelper.Lerp(thighRotationRadL, MathHelper.ToRadians(16), lerpAmount);
            legRotationRadL = MathHelper.Lerp(legRotationRadL, MathHelper.ToRadians(-56), lerpAmount);

            thighRotationRadR = MathHelper.Lerp(thighRotationRadR, MathHelper.ToRadians(-28), lerpAmount);
            legRotationRadR = MathHelper.Lerp(legRotationRadR, MathHelper.ToRadians(66), lerpAmount);

            // Completion is judged by the right leg alone, within 2° × TimeSpeed of 66°.
            if (Math.Abs(legRotationRadR - MathHelper.ToRadians(66)) <= (MathHelper.ToRadians(2) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A stance of 0 gives offset 80, root -8° and leg angles -38°/82°. A stance of 1 gives
        /// offset 0 and root 0 with the same joint angles as legs_assumePosition_introIdle, and
        /// inputs outside 0 to 1 are clamped first.
        /// </summary>
        void all_snapPosition_idle(float lerpStanceB)
        {
            lerpStanceB = MathHelper.Clamp(lerpStanceB, 0, 1);
            rootOffsetX = MathHelper.Lerp(80, 0, lerpStanceB);
            rootRotationDeg = MathHelper.Lerp(-8, 0, lerpStanceB);

            thighRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(14, 16, lerpStanceB));
            legRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(-38, -56, lerpStanceB));

            thighRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(-32, -28, lerpStanceB));
            legRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(82, 66, lerpStanceB));
        }
        /// <summary>
        /// Each frame the pose factor steps 0.05 × TimeSpeed up or down at random and is clamped to
        /// 0 to 1; at TimeSpeed 1, twenty steps in one direction cross the whole range.
        /// </summary>
        void playIdleAnimation(float elapsedTimeMilliseconds)
        {
            //Show Menacing Pose
            if (MIRIZOUtility.GetRandomBool())
            {
                idlePosePercent += 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                idlePosePercent -= 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            idlePosePercent = MathHelper.Clamp(idlePosePercent, 0, 1);
            all_snapPosition_idle(idlePosePercent);

            //Wrapping things up!
            ShakeIntensity = 8;
            Game1.Camera.Shake(12, 0.925f);
        }

        /// <summary>
        /// Mirror pair with the anticlockwise pose below: the same targets with opposite signs,
        /// applied to both sides alike.
        /// </summary>
        void legs_assumePosition_fallingStanceClockwise(float lerpAmount)
        {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL, MathHelper.ToRadians(-45), lerpAmount);
            legRotationRadL = MathHelper.Lerp(legRotationRadL, MathHelper.ToRadians(70), lerpAmount);

            thighRotationRadR = MathHelper.Lerp(thighRotationRadR, MathHelper.ToRadians(-45), lerpAmount);
            legRotationRadR = MathHelper.Lerp(legRotationRadR, MathHelper.ToRadians(70), lerpAmount);
        }

        void legs_assumePosition_fallingStanceAntiClockwise(float lerpAmount)
        {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL, MathHelper.ToRadians(45), lerpAmount);
            legRotationRadL = MathHelper.Lerp(legRotationRadL, MathHelper.ToRadians(-70), lerpAmount);

            thighRotationRadR = MathHelper.Lerp(thighRotationRadR, MathHelper.ToRadians(45), lerpAmount);
            legRotationRadR = MathHelper.Lerp(legRotationRadR, MathHelper.ToRadians(-70), lerpAmount);
        }

        float THIGH_L_ROT_RAD_FINAL { get { return rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL; } }
        float THIGH_R_ROT_RAD_FINAL { get { return rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR; } }
        float LEG_L_ROT_RAD_FINAL { get { return THIGH_L_ROT_RAD_FINAL + legRotationRadL; } }
        float LEG_R_ROT_RAD_FINAL { get { return THIGH_R_ROT_RAD_FINAL + legRotationRadR; } }

        /// <summary>
        /// This is the body anchor used by the core, cover, flaps and nuke sprites; it adds
        /// FlinchVector and both root offsets, while the thigh positions add only the X offset.
        /// </summary>
        Vector2 bodyPosition { get { return Center + FlinchVector + ShakeVector + new Vector2(rootOffsetX, rootOffsetY); } }
        /// <summary>
        /// The cover sits 64 units along the body's rotated axis and the nuke launcher 168 units
        /// the other way, so both turn with the body.
        /// </summary>
        Vector2 bodyCoverPosition { get { return bodyPosition + Vector2.Transform(new Vector2(0, 16) * 4, Matrix.CreateRotationZ(bodyRotationRad)); } }
        Vector2 nukeCoverPosition { get { return bodyPosition + Vector2.Transform(new Vector2(0, -42) * 4, Matrix.CreateRotationZ(bodyRotationRad)); } }

        /// <summary>
        /// Each flap pose lerps all three flaps toward their own targets and reports completion
        /// from the front flap alone, within 1.5° × TimeSpeed of the value it tests.
        /// </summary>
        bool flaps_assumePosition_default(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-3), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-3), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-3), lerpAmount);

            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-3)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }
        bool flaps_assumePosition_grenadesReady(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-4), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-9), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-14), lerpAmount);

            // The test value here (-10°) differs from the front flap's target (-14°).
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-10)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }
        bool flaps_assumePosition_grenadesFired(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-5), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-14), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-22), lerpAmount);

            // The test value here (-10°) differs from the front flap's target (-22°).
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-10)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }

        bool flaps_assumePosition_laserClosed(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(0), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(6), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(11), lerpAmount);

            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(11)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }
        bool flaps_assumePosition_laserOpen(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-8), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-20), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-38), lerpAmount);

            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-38)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }
        bool flaps_assumePosition_turrets(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(39), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(29), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(11), lerpAmount);

            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(11)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) { return true; }
            return false;
        }

        /// <summary>
        /// Alpha grows as health falls: at full health it is 0, and at half health it is (1 - 0.5)
        /// × 255, which truncates to 127.
        /// </summary>
        byte RedCoreAlpha { get { return (byte)((1 - ((float)Health / MaxHealth)) * 255); } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            //Left Leg
            spriteBatch.Draw(spriteSheet, legPositionL, new Rectangle(286, 0, 50, 192), Color.White, LEG_L_ROT_RAD_FINAL, new Vector2(25, 166), 4, SpriteEffects.None, 0f);

            //Right Leg
            spriteBatch.Draw(spriteSheet, legPositionR, new Rectangle(286, 0, 50, 192), Color.White, LEG_R_ROT_RAD_FINAL, new Vector2(25, 166), 4, SpriteEffects.FlipHorizontally, 0f);

            //Left Thigh
            spriteBatch.Draw(spriteSheet, thighPositionL, new Rectangle(216, 0, 70, 192), Color.White, THIGH_L_ROT_RAD_FINAL, new Vector2(36, 163), 4, SpriteEffects.None, 0f);

            //Right Thigh
            spriteBatch.Draw(spriteSheet, thighPositionR, new Rectangle(216, 0, 70, 192), Color.White, THIGH_R_ROT_RAD_FINAL, new Vector2(36, 163), 4, SpriteEffects.FlipHorizontally, 0f);


            //Body Core
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(0, 0, 158, 192), Color.White, bodyRotationRad, new Vector2(79, 113), 4, SpriteEffects.None, 0f);

            //Nuke Launcher
            spriteBatch.Draw(spriteSheet, nukeCoverPosition, new Rectangle(306, 352, 52, 78), Color.White, bodyRotationRad - MathHelper.ToRadians(90), new Vector2(26, 39), 4, SpriteEffects.None, 0f);

            //Body Borders
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(198, 192 + (ReflectTextureOffset * 80), 156, 64), ReflectColour, bodyRotationRad, new Vector2(78, 74), 4, SpriteEffects.None, 0f);


            //Flaps
            {
                // The left flaps use origins past the 58-pixel frame edge, so each flap pivots on
                // a point outside its own art.
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 0, 58, 40), Color.White, bodyRotationRad + flapRotationRadB, new Vector2(75, 45), 4, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 40, 58, 66), Color.White, bodyRotationRad + flapRotationRadM, new Vector2(73, 72), 4, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 106, 58, 86), Color.White, bodyRotationRad + flapRotationRadF, new Vector2(54, 95), 4, SpriteEffects.None, 0f);

                // The mirrored copies negate the flap angle and use origin X equal to the frame
                // width minus the left origin: 58 - 75 = -17, 58 - 73 = -15 and 58 - 54 = 4.
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 0, 58, 40), Color.White, bodyRotationRad - flapRotationRadB, new Vector2(17 * -1, 45), 4, SpriteEffects.FlipHorizontally, 0f);
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 40, 58, 66), Color.White, bodyRotationRad - flapRotationRadM, new Vector2(15 * -1, 72), 4, SpriteEffects.FlipHorizontally, 0f);
                spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 106, 58, 86), Color.White, bodyRotationRad - flapRotationRadF, new Vector2(4, 95), 4, SpriteEffects.FlipHorizontally, 0f);
            }

            //Body Cover
            {
                //Body
                spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(336, 0, 110, 108), Color.White, bodyRotationRad, new Vector2(55, 59), 4, SpriteEffects.None, 0f);

                //Core
                spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(402, 182, 40, 40), Color.White, 0, new Vector2(20, 20), 4, SpriteEffects.None, 0);
                // The red core is drawn over the plain core at the same spot with zero rotation,
                // so it fades in through RedCoreAlpha as health drops.
                spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(402, 222, 40, 40), new Color(255, 255, 255, (int)RedCoreAlpha), 0, new Vector2(20, 20), 4, SpriteEffects.None, 0);
            }

            // The base draw runs after every body part has been queued.
            base.Draw(spriteBatch);
        }
    }
}
