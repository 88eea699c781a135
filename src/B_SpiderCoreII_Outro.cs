/*
 * Plays the spider-core boss's scripted death as a standalone entity. A caller hands it the boss's
 * current pose through SetAnimations. Update then runs a three-phase timeline: a 3-second spin-up
 * with growing shake, knee explosions, one second of fast spinning, hip explosions, and finally an
 * accelerating fall that ends with alive set to false once the limbs are below the room. The pose
 * fields are shared state: Update changes them each frame, a chain of computed joint positions
 * turns them into hip, knee and foot points, and Draw renders every part from one sprite sheet at
 * those points. The drawLegs and drawThighs flags connect the phase changes to the limb tint and
 * to the second spin sound.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Holds no attacks; every member here either moves the pose, derives a joint position from it,
    /// or draws it.
    /// </summary>
    public class B_SpiderCoreII_Outro : Boss
    {
        /// <summary>
        /// One sheet holds every body part; Draw picks pieces out with source rectangles written in
        /// four-times coordinates and divided by 4.
        /// </summary>
        Texture2D spriteSheet;
        /// <summary>
        /// Audible only while both limb flags are false, which first happens in the final falling
        /// phase.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_deathSpin;
        /// <summary>
        /// Louder while the root turns quickly between frames and fading out when it turns slowly;
        /// see the top of Update.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_rootSpin;

        /// <summary>
        /// 0 = spin-up, 1 = knees gone, any other value = falling; Update increments it and never
        /// resets it.
        /// </summary>
        int outroPhase;
        /// <summary>
        /// Milliseconds spent in the current phase; it is set back to 0 at each phase change.
        /// </summary>
        float outroTimer;

        /// <summary>
        /// Collisions are switched off so the falling body can leave the room through any tiles in
        /// its path.
        /// </summary>
        public B_SpiderCoreII_Outro()
        {
            this.Width = 128;
            this.Height = 128;
            this.weight = 0;  //meaningless weight, will not be affected by gravity.
            this.maxHealth = 9999;
            this.ignoreAllCollisions = true;  //will not be affected by scenery collisions.
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
        }

        /// <summary>
        /// The sheet must be loaded before Draw runs, because every part is cut from it.
        /// </summary>
        protected override void loadContent()
        {
            //load the textures into memory.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }

        /// <summary>
        /// Only the MAX value is read, as the death line in phase 2: 750 px below the room's lower
        /// bound.
        /// </summary>
        private float OFFSCREEN_Y_POSITION_MIN => this.BossRoom_MinY - 750;
        private float OFFSCREEN_Y_POSITION_MAX => this.BossRoom_MaxY + 750;

        private float IDLE_Y_POSITION_MIN => this.BossRoom_MinY;
        private float IDLE_Y_POSITION_MAX => this.BossRoom_MaxY;

        /// <summary>
        /// Root angle at the start of the previous Update, used to measure how far the root turned
        /// between frames.
        /// </summary>
        private float previousRootRotationRad = 0;

        /// <summary>
        /// Copies a full pose in one call so the outro can start from whatever pose the caller had.
        /// The values go through the clamping percent properties, so out-of-range loaded values end
        /// up in 0..1.
        /// </summary>
        public void SetAnimations(Vector2 center,
            float thighRotRadL, float thighRotRadR, float legRotRadL, float legRotRadR,
            float rootRotRad, float bodyRotRad,
            float flapRotRadF, float flapRotRadM, float flapRotRadB,
            float nukeLoadedPercent, float grenadeLoadedPercent, float turretLoadedPercent,
            float rootOffsetX, float rootOffsetY,
            bool isFacingUp)
        {
            this.center = center;
            this.thighRotationRadL = thighRotRadL;
            this.thighRotationRadR = thighRotRadR;
            this.legRotationRadL = legRotRadL;
            this.legRotationRadR = legRotRadR;
            this.rootRotationRad = rootRotRad;
            this.bodyRotationRad = bodyRotRad;
            this.flapRotationRadB = flapRotRadB;
            this.flapRotationRadM = flapRotRadM;
            this.flapRotationRadF = flapRotRadF;
            this.NukeLoadedPercent = nukeLoadedPercent;
            this.GrenadeLoadedPercent = grenadeLoadedPercent;
            this.TurretLoadedPercent = turretLoadedPercent;
            this.rootOffsetX = rootOffsetX;
            this.rootOffsetY = rootOffsetY;
            this.isFacingUp = isFacingUp;
            // Wraps the root angle by whole turns and keeps its sign, because C# % follows the
            // dividend: 725° becomes 5°, and -370° becomes -10°.
            float degrees = MathHelper.ToDegrees(rootRotationRad);
            degrees %= 360;
            this.rootRotationRad = MathHelper.ToRadians(degrees);
        }

        /// <summary>
        /// Update dereferences both cues without a null check, so Initialize has to run before the
        /// first Update.
        /// </summary>
        public override void Initialize()
        {
            // The phase, timer and limb flags are reset here, but the pose fields are not, so a
            // pose set through SetAnimations survives this call.
            loopingCue_deathSpin = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Additional Death Spin Loop", 0, 0);
            loopingCue_rootSpin = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Body Spin Loop", 0, 0);
            drawThighs = true;
            drawLegs = true;
            outroPhase = 0;
            outroTimer = 0;
            base.Initialize();
        }

        /// <summary>
        /// Pose state in radians. The thigh angles are relative to the root, and the leg angles are
        /// relative to their thigh; see the *_ROT_RAD_FINAL properties.
        /// </summary>
        bool isFacingUp = true;
        float rootRotationRad = MathHelper.ToRadians(0);
        float thighRotationRadL = MathHelper.ToRadians(0);
        float thighRotationRadR = MathHelper.ToRadians(0);
        float legRotationRadL = MathHelper.ToRadians(0);
        float legRotationRadR = MathHelper.ToRadians(0);
        /// <summary>
        /// Blend factor for all_snapPosition_idle: 0 selects its first pose and 1 its second.
        /// </summary>
        float idlePosePercent = 0.5f;

        float rootOffsetX = 0;
        float rootOffsetY = 0;
        float bodyRotationRad = MathHelper.ToRadians(0);
        float turretLoadedPercent = 0;
        /// <summary>
        /// Draw adds this to the body angle for the left turret and subtracts it for the right one,
        /// so the two turrets mirror each other.
        /// </summary>
        float turretRotationDeg;
        ReflectType turretColourL = ReflectType.Unreflectable;
        ReflectType turretColourR = ReflectType.Unreflectable;
        float nukeLoadedPercent = 0;
        float grenadeLoadedPercent = 0;
        ReflectType grenadeColour = ReflectType.Unreflectable;
        float flapRotationRadB = 0;
        float flapRotationRadM = 0;
        float flapRotationRadF = 0;
        ReflectType Laser_ReflectType = ReflectType.Unreflectable;

        /// <summary>
        /// Clearing these does not hide the limbs. They are still drawn, tinted gray, and clearing
        /// both turns on the death-spin loop.
        /// </summary>
        bool drawThighs = true;
        bool drawLegs = true;

        /// <summary>
        /// Each frame the sounds follow the pose first, then loaded parts, flaps, legs and offsets
        /// ease toward rest, then the phase logic runs, and last the body is turned after the root.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The gap between last frame's root angle and this one. The phase code below changes
            // the angle after the previous value is stored, so this gap is the previous frame's
            // spin.
            var subRootRotationRad = Math.Abs(previousRootRotationRad - rootRotationRad);
            // The threshold is 4° scaled by TimeSpeed. Phase 0 turns at most 2.5° per frame, so
            // its spin alone never trips it; phases 1 and 2 turn 8° and 20° and keep the volume at
            // 1.
            if (subRootRotationRad > MathHelper.ToRadians(4) * MIRIZOTimeEngine.TimeSpeed)
            {
                loopingCue_rootSpin.Volume = 1;
            }
            else
            {
                // Below the threshold the volume eases out by 7.5% of its remaining level per
                // frame instead of cutting off: 1, then 0.925, then about 0.856.
                loopingCue_rootSpin.Volume = MathHelper.Lerp(loopingCue_rootSpin.Volume, 0, 0.075f);
            }
            // The second argument is five times the degrees turned this frame, so 8° per frame
            // passes 40.
            loopingCue_rootSpin.Update(this.Center, MathHelper.ToDegrees(subRootRotationRad) * 5, loopingCue_rootSpin.Volume, 15f);
            // This is stored before the phase logic rotates the root, which is why the gap
            // measured on the next frame equals this frame's spin.
            previousRootRotationRad = rootRotationRad;

            // Both flags are false only after the hip explosions at the end of phase 1.
            if (drawLegs == false && drawThighs == false)
            {
                loopingCue_deathSpin.Volume = 1;
            }
            else
            {
                loopingCue_deathSpin.Volume = 0;
            }
            loopingCue_deathSpin.Update(this.Center, MathHelper.ToDegrees(subRootRotationRad) * 5, loopingCue_deathSpin.Volume, 15f);


            MIRIZOStyleEngine.Persist();
            // Each loaded part slides back into the body by 10% of its remaining amount per frame.
            // At TimeSpeed 1 a value of 1 goes to 0.9, then 0.81, and so on, so it nears 0 without
            // reaching it.
            GrenadeLoadedPercent = MathHelper.Lerp(GrenadeLoadedPercent, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            NukeLoadedPercent = MathHelper.Lerp(NukeLoadedPercent, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            TurretLoadedPercent = MathHelper.Lerp(TurretLoadedPercent, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            // The bool this returns is ignored; the flaps simply keep easing toward -3°.
            flaps_assumePosition_default(0.1f * MIRIZOTimeEngine.TimeSpeed);

            // The slow 2% rate lets the limbs fold gradually from the pose given to SetAnimations
            // into the falling stance.
            legs_assumePosition_fallingStanceAntiClockwise(0.02f * MIRIZOTimeEngine.TimeSpeed);

            // Any root offset left over from the given pose decays to 0, which brings the hips and
            // body back onto Center.
            rootOffsetX = MathHelper.Lerp(rootOffsetX, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            rootOffsetY = MathHelper.Lerp(rootOffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            // Phase 0: for 3000 ms the spin and the shake both grow in proportion to the elapsed
            // time.
            if (outroPhase == 0)
            {
                var MAX_TIME = 3000;

                // Rises linearly from 0 to 48 over the phase; at 1500 ms it is 24.
                ShakeIntensity = (outroTimer / MAX_TIME) * 48;

                // Per-frame spin grows from 0° to 2.5°. At 1500 ms the root turns 1.25° per frame,
                // scaled by TimeSpeed. The minus sign turns it anticlockwise.
                var rotateAmountRad = MathHelper.Lerp(0, MathHelper.ToRadians(2.5f), outroTimer / MAX_TIME);
                this.rootRotationRad -= rotateAmountRad * MIRIZOTimeEngine.TimeSpeed;

                // Lerp minus the current value is 7.5% of the remaining distance to 384 px above
                // the room centre. The clamp caps the step at 6 px: 200 px away gives 15, clamped
                // to 6; 40 px away gives 3.
                var y = MathHelper.Lerp(this.Center.Y, this.BossRoom_CenterY - 384, 0.075f) - this.Center.Y;
                this.center.Y += MathHelper.Clamp(y, -6, 6) * MIRIZOTimeEngine.TimeSpeed;

                outroTimer += elapsedTimeMilliseconds;
                // The timer can overshoot 3000 by part of a frame; that spare time is dropped
                // because the timer is set to 0, not reduced by 3000.
                if (outroTimer >= MAX_TIME)
                {
                    // The knees are the points that explode, because the knee joints are
                    // legPositionL and legPositionR.
                    drawLegs = false;
                    Game1.Camera.Shake(128, 0.96f);
                    // Same size and settings on both sides; the two calls differ only in their
                    // sixth argument.
                    Boss.MakeParticle_FinalExplosion(legPositionL, false, 256, true, 0, false, false);
                    Boss.MakeParticle_FinalExplosion(legPositionR, false, 256, true, 0, true, false);

                    // The metal bursts use identical settings on both knees. Phase 1 repeats them
                    // at the hips with 14 in place of 10.
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(legPositionL,
                                                                            10, 1,
                                                                            0, 360, 8, 20,
                                                                            0, 125,
                                                                            600, 1000,
                                                                            true, 32, 192);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(legPositionR,
                                                                            10, 1,
                                                                            0, 360, 8, 20,
                                                                            0, 125,
                                                                            600, 1000,
                                                                            true, 32, 192);
                    MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(this.Center);
                    // Moving to the next phase and zeroing the timer together keep the next
                    // phase's one-second timer clean.
                    outroPhase += 1;
                    outroTimer = 0;
                }
            }
            else if (outroPhase == 1)
            {
                // Phase 1: full shake and a constant 8° per frame spin for one second.
                ShakeIntensity = 48;
                var rotateAmountRad = MathHelper.ToRadians(8);
                this.rootRotationRad -= rotateAmountRad * MIRIZOTimeEngine.TimeSpeed;

                // The target is 128 px lower than in phase 0, and the maximum step per frame comes
                // from the difficulty setting instead of the fixed 6 px.
                var y = MathHelper.Lerp(this.Center.Y, this.BossRoom_CenterY - 384 + 128, 0.075f) - this.Center.Y;
                this.center.Y += MathHelper.Clamp(y, -MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed), MIRIZODifficultyEngine.GetValue(B_SpiderCoreII._idleSlideSpeed)) * MIRIZOTimeEngine.TimeSpeed;

                outroTimer += elapsedTimeMilliseconds;
                // After 1000 ms the hips explode and the fall starts.
                if (outroTimer >= 1 * 1000)
                {
                    // Both flags are now false, so from the next Update the death-spin loop plays
                    // at full volume.
                    drawThighs = false;
                    Game1.Camera.Shake(150, 0.96f);
                    Boss.MakeParticle_FinalExplosion(thighPositionL, false, 256, true, 0, false, false);
                    Boss.MakeParticle_FinalExplosion(thighPositionR, false, 256, true, 0, true, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(thighPositionL,
                                                                            14, 1,
                                                                            0, 360, 8, 20,
                                                                            0, 125,
                                                                            600, 1000,
                                                                            true, 32, 192);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(thighPositionR,
                                                                            14, 1,
                                                                            0, 360, 8, 20,
                                                                            0, 125,
                                                                            600, 1000,
                                                                            true, 32, 192);
                    // Starts the fall at 12 px per frame of downward speed; phase 2 only ever adds
                    // to this.
                    this.velocity.Y = 12;
                    outroTimer = 0;
                    outroPhase += 1;
                }
            }
            else
            {
                // Phase 2: the fastest spin, 20° per frame, while falling.
                ShakeIntensity = 48;
                var rotateAmountRad = MathHelper.ToRadians(20);
                this.rootRotationRad -= rotateAmountRad * MIRIZOTimeEngine.TimeSpeed;

                // Gravity by hand, since weight is 0. At TimeSpeed 1 the fall speed grows by 0.1
                // each frame: from 12 to 18 after 60 frames.
                this.velocity.Y += 0.1f * MIRIZOTimeEngine.TimeSpeed;

                // Screen Y grows downward, so the smaller Y is the higher foot. The sequence ends
                // only when even that foot is more than 750 px below the room.
                if (Math.Min(legEndPointL.Y, legEndPointR.Y) > OFFSCREEN_Y_POSITION_MAX)
                {
                    // Both cues are silenced before the entity is marked dead, so neither loop
                    // keeps sounding.
                    loopingCue_deathSpin.Volume = 0;
                    loopingCue_rootSpin.Volume = 0;
                    this.alive = false;
                }
            }

            // Small explosions are requested every frame in all phases, inside a 600 × 600 px
            // square centred on the boss.
            makeParticles_RandomExplosions(elapsedTimeMilliseconds, (int)Center.X - 300, (int)Center.X + 300, (int)Center.Y - 300, (int)Center.Y + 300, "Explosion Small");

            // The body turns after the root through unit direction vectors instead of angles.
            // Mixing two directions always takes the short way round, so the body does not sweep
            // the long way when the root wraps past ±360° or spins many turns.
            var vector_body = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.bodyRotationRad));
            float rotationDifference_Base = 0;
            // A body that faces down aims 180° away from the root's up direction.
            if (isFacingUp == false) rotationDifference_Base = MathHelper.ToRadians(180f);
            var vector_desired = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.rootRotationRad + rotationDifference_Base));
            // Covers 30% of the gap between the directions each frame, so the body lags a little
            // behind the fast spin in phases 1 and 2.
            this.bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(vector_body, vector_desired, 0.3f * MIRIZOTimeEngine.TimeSpeed));

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Hip-to-knee distance: 134 source pixels at the 4× draw scale, so 536 px.
        /// </summary>
        int THIGH_LENGTH { get { return (int)(134 * 4); } }
        /// <summary>
        /// The hip is 300 px left of the root, along the root's rotated X axis. The flinch offset
        /// is not included, unlike bodyPosition. With root 0 and no offsets, the hip is at Center.X
        /// - 300 plus the shake.
        /// </summary>
        Vector2 thighPositionL => this.Center + this.ShakeVector +
            new Vector2(this.rootOffsetX, this.rootOffsetY) +
            Vector2.Transform(new Vector2(-75, 0) * 4, Matrix.CreateRotationZ(this.rootRotationRad));

        Vector2 thighPositionR => this.Center + this.ShakeVector +
            new Vector2(this.rootOffsetX, this.rootOffsetY) +
            Vector2.Transform(new Vector2(75, 0) * 4, Matrix.CreateRotationZ(this.rootRotationRad));

        /// <summary>
        /// The knee is one thigh length out from the hip along the thigh's final angle. With root
        /// and thigh angles 0, turning (0, -536) by -90° gives (-536, 0), so the knee is 536 px
        /// further left and the thigh points straight out.
        /// </summary>
        Vector2 legPositionL => this.thighPositionL +
                   Vector2.Transform(new Vector2(0, -THIGH_LENGTH), Matrix.CreateRotationZ(this.rootRotationRad - MathHelper.ToRadians(90) + this.thighRotationRadL));

        Vector2 legPositionR => this.thighPositionR +
            Vector2.Transform(new Vector2(0, -THIGH_LENGTH), Matrix.CreateRotationZ(this.rootRotationRad + MathHelper.ToRadians(90) + this.thighRotationRadR));

        int LEG_LENGTH { get { return (int)(145 * 4); } }
        /// <summary>
        /// The foot is 580 px (145 × 4) out from the knee along the leg's final angle. Phase 2
        /// checks it against the death line.
        /// </summary>
        Vector2 legEndPointL => this.legPositionL +
                                Vector2.Transform(new Vector2(0, -LEG_LENGTH), Matrix.CreateRotationZ(this.LEG_L_ROT_RAD_FINAL));

        Vector2 legEndPointR => this.legPositionR +
                                Vector2.Transform(new Vector2(0, -LEG_LENGTH), Matrix.CreateRotationZ(this.LEG_R_ROT_RAD_FINAL));

        /// <summary>
        /// Sets the pose outright instead of easing toward it, blending between two fixed poses. At
        /// 0.5: root offset 40, root -4°, left thigh 15°, left leg -47°, right thigh -30°, right
        /// leg 74°.
        /// </summary>
        private void all_snapPosition_idle(float lerpStanceB)
        {
            lerpStanceB = MathHelper.Clamp(lerpStanceB, 0, 1);

            this.rootOffsetX = MathHelper.Lerp(80, 0, lerpStanceB);
            this.rootRotationRad = MathHelper.ToRadians(MathHelper.Lerp(-8, 0, lerpStanceB));

            this.thighRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(14, 16, lerpStanceB));
            this.legRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(-38, -56, lerpStanceB));
            this.thighRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(-32, -28, lerpStanceB));
            this.legRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(82, 66, lerpStanceB));
        }

        /// <summary>
        /// Moves the blend factor 0.05 × TimeSpeed up or down at random each call, clamps it to
        /// 0..1, and snaps the pose to it. It also sets a light body shake and a small camera
        /// shake.
        /// </summary>
        private void playIdleAnimation(float elapsedTimeMilliseconds)
        {
            if (MIRIZOUtility.GetRandomBool())
            {
                this.idlePosePercent += 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.idlePosePercent -= 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            this.idlePosePercent = MathHelper.Clamp(this.idlePosePercent, 0, 1);

            this.all_snapPosition_idle(this.idlePosePercent);

            ShakeIntensity = 8;
            Game1.Camera.Shake(12, 0.925f);
        }

        /// <summary>
        /// Eases both thighs toward -45° and both legs toward 70°, relative to their parents, by
        /// lerpAmount of the remaining gap.
        /// </summary>
        private void legs_assumePosition_fallingStanceClockwise(float lerpAmount)
        {
            this.thighRotationRadL = MathHelper.Lerp(this.thighRotationRadL, MathHelper.ToRadians(-45), lerpAmount);
            this.legRotationRadL = MathHelper.Lerp(this.legRotationRadL, MathHelper.ToRadians(70), lerpAmount);

            this.thighRotationRadR = MathHelper.Lerp(this.thighRotationRadR, MathHelper.ToRadians(-45), lerpAmount);
            this.legRotationRadR = MathHelper.Lerp(this.legRotationRadR, MathHelper.ToRadians(70), lerpAmount);
        }

        /// <summary>
        /// Targets 125° (45 + 180 - 100) for both thighs and 90° for both legs. Update calls this
        /// every frame at 2% × TimeSpeed.
        /// </summary>
        private void legs_assumePosition_fallingStanceAntiClockwise(float lerpAmount)
        {
            this.thighRotationRadL = MathHelper.Lerp(this.thighRotationRadL, MathHelper.ToRadians(45 + 180 - 100), lerpAmount);
            this.legRotationRadL = MathHelper.Lerp(this.legRotationRadL, MathHelper.ToRadians(90), lerpAmount);

            this.thighRotationRadR = MathHelper.Lerp(this.thighRotationRadR, MathHelper.ToRadians(45 + 180 - 100), lerpAmount);
            this.legRotationRadR = MathHelper.Lerp(this.legRotationRadR, MathHelper.ToRadians(90), lerpAmount);
        }

        /// <summary>
        /// Absolute angles. The left thigh starts from the root rotated -90° and the right from
        /// +90°, so a thigh angle of 0 points straight out from either hip. Each leg angle builds
        /// on its thigh's final angle.
        /// </summary>
        float THIGH_L_ROT_RAD_FINAL => rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL;
        float THIGH_R_ROT_RAD_FINAL => rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR;
        float LEG_L_ROT_RAD_FINAL => THIGH_L_ROT_RAD_FINAL + legRotationRadL;
        float LEG_R_ROT_RAD_FINAL => THIGH_R_ROT_RAD_FINAL + legRotationRadR;

        /// <summary>
        /// The hub for the body, turrets, grenades, nuke and wings. Only these parts include
        /// FlinchVector, so a flinch moves the body but not the limb joints.
        /// </summary>
        Vector2 bodyPosition => this.Center + this.FlinchVector + this.ShakeVector + new Vector2(this.rootOffsetX, this.rootOffsetY);
        /// <summary>
        /// The cover sits 64 px along the body's rotated +Y axis, which is downward when the body
        /// is upright.
        /// </summary>
        Vector2 bodyCoverPosition => this.bodyPosition + Vector2.Transform(new Vector2(0, 16) * 4, Matrix.CreateRotationZ(this.bodyRotationRad));

        /// <summary>
        /// Distance of the turrets from the body centre along their axes: 180 px retracted and 296
        /// px extended. Negative values point up in the body's frame.
        /// </summary>
        float TURRET_Y_LOADED => (-74f * 4);
        float TURRET_Y_UNLOADED => -45f * 4;

        /// <summary>
        /// The setter clamps to 0..1, so the decay in Update and any value from SetAnimations can
        /// never push a turret past either end.
        /// </summary>
        float TurretLoadedPercent { get { return this.turretLoadedPercent; } set { this.turretLoadedPercent = MathHelper.Clamp(value, 0, 1); } }
        /// <summary>
        /// Each turret moves along an axis tilted 58.5° to its side of the body's up direction. At
        /// half loaded it sits 238 px from the body centre.
        /// </summary>
        Vector2 turretPositionL => this.bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(TURRET_Y_UNLOADED, TURRET_Y_LOADED, this.TurretLoadedPercent)), Matrix.CreateRotationZ(this.bodyRotationRad - MathHelper.ToRadians(58.5f)));
        Vector2 turretPositionR => this.bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(TURRET_Y_UNLOADED, TURRET_Y_LOADED, this.TurretLoadedPercent)), Matrix.CreateRotationZ(this.bodyRotationRad + MathHelper.ToRadians(58.5f)));
        /// <summary>
        /// Yellow turrets use the sprite 54 px (source units) to the right of the default one.
        /// </summary>
        int getTurretTextureOffsetX(ReflectType turretColour) => turretColour == ReflectType.Yellow ? (54) : 0;

        /// <summary>
        /// The nuke travels along the body's up axis, from 32 px out when retracted to 224 px when
        /// loaded.
        /// </summary>
        float NUKE_Y_LOADED => (-56 * 4);
        float NUKE_Y_UNLOADED => (-8 * 4);
        float NukeLoadedPercent { get { return this.nukeLoadedPercent; } set { this.nukeLoadedPercent = MathHelper.Clamp(value, 0, 1); } }
        Vector2 nukePosition => this.bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(NUKE_Y_UNLOADED, NUKE_Y_LOADED, this.NukeLoadedPercent)), Matrix.CreateRotationZ(this.bodyRotationRad));
        Vector2 nukeCoverPosition => this.bodyPosition + Vector2.Transform(new Vector2(0, -42) * 4, Matrix.CreateRotationZ(this.bodyRotationRad));

        /// <summary>
        /// Clamped to 0..1 like the other loaded percentages.
        /// </summary>
        float GrenadeLoadedPercent { get { return this.grenadeLoadedPercent; } set { this.grenadeLoadedPercent = MathHelper.Clamp(value, 0, 1); } }
        float GRENADE_Y_LOADED => (-64 * 4);
        float GRENADE_Y_UNLOADED => -40 * 4;
        /// <summary>
        /// The side grenades sit 72 px left or right in the body's frame. The middle one scales the
        /// percent by 1.3 and the right one by 0.9, and Lerp does not clamp. At full load: base
        /// -160, left -256, middle -284.8, right -246.4.
        /// </summary>
        Vector2 grenadePositionL => this.bodyPosition + Vector2.Transform(new Vector2(-72, MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, this.GrenadeLoadedPercent)), Matrix.CreateRotationZ(this.bodyRotationRad));
        Vector2 grenadePositionM => this.bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, this.GrenadeLoadedPercent * 1.3f)), Matrix.CreateRotationZ(this.bodyRotationRad));
        Vector2 grenadePositionR => this.bodyPosition + Vector2.Transform(new Vector2(72, MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, this.GrenadeLoadedPercent * 0.9f)), Matrix.CreateRotationZ(this.bodyRotationRad));
        /// <summary>
        /// Yellow grenades use the sprite 34 source pixels to the right.
        /// </summary>
        int grenadeTextureOffsetX => this.grenadeColour == ReflectType.Yellow ? (34) : 0;

        /// <summary>
        /// Eases all three flaps toward -3° and reports whether the front flap has arrived. The
        /// back and middle flaps are not checked.
        /// </summary>
        bool flaps_assumePosition_default(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(-3), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(-3), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(-3), lerpAmount);

            // The tolerance grows with TimeSpeed: 1.5° at speed 1 and 3° at speed 2.
            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(-3)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Spreads the flaps out by increasing amounts from back to front (-4°, -9°, -14°). As in
        /// the other flap methods, only the front flap decides the result.
        /// </summary>
        bool flaps_assumePosition_grenadesReady(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(-4), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(-9), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(-14), lerpAmount);

            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(-10)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A wider spread than grenadesReady, reaching -22° at the front.
        /// </summary>
        bool flaps_assumePosition_grenadesFired(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(-5), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(-14), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(-22), lerpAmount);

            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(-10)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the flaps the other way (0°, 6°, 11°) and is done once the front flap is within
        /// tolerance of 11°.
        /// </summary>
        bool flaps_assumePosition_laserClosed(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(0), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(6), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(11f), lerpAmount);

            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(11f)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The widest opening (-8°, -20°, -38°); the front flap must reach -38° within tolerance.
        /// </summary>
        bool flaps_assumePosition_laserOpen(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(-8), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(-20), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(-38), lerpAmount);

            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(-38)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the back flap furthest (39°, 29°, 11°); it is done when the front flap reaches
        /// 11°.
        /// </summary>
        bool flaps_assumePosition_turrets(float lerpAmount)
        {
            this.flapRotationRadB = MathHelper.Lerp(this.flapRotationRadB, MathHelper.ToRadians(39), lerpAmount);
            this.flapRotationRadM = MathHelper.Lerp(this.flapRotationRadM, MathHelper.ToRadians(29), lerpAmount);
            this.flapRotationRadF = MathHelper.Lerp(this.flapRotationRadF, MathHelper.ToRadians(11), lerpAmount);

            if (Math.Abs(this.flapRotationRadF - MathHelper.ToRadians(11)) <= MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)
            {
                return true;
            }
            return false;
        }

        float laser_reflectAlpha = 0;
        /// <summary>
        /// The stored value is a float so the fades in updateFakeReflectOverlays can hold
        /// fractions. The getter clamps it to 0..255 before converting to a byte.
        /// </summary>
        public byte Laser_ReflectAlpha { get { return (byte)MathHelper.Clamp(this.laser_reflectAlpha, 0, 255); } set { this.laser_reflectAlpha = value; } }
        /// <summary>
        /// White with the reflect alpha, so the overlay keeps its texture colours and only fades.
        /// </summary>
        public Color Laser_ReflectColour => new Color(255, 255, 255, (int)this.Laser_ReflectAlpha);
        int laser_reflectTextureOffset;
        public int Laser_ReflectTextureOffset => laser_reflectTextureOffset;

        /// <summary>
        /// Fades the laser overlay in at 20% of the remaining gap per frame when a reflect type is
        /// set, and out at a faster 40% when it is Unreflectable. The texture offset is left alone
        /// while fading out, so the overlay fades with its last variant.
        /// </summary>
        protected void updateFakeReflectOverlays()
        {
            if (Laser_ReflectType == ReflectType.Unreflectable)
            {
                this.laser_reflectAlpha = MathHelper.Lerp(this.laser_reflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                this.laser_reflectAlpha = MathHelper.Lerp(this.laser_reflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                if (Laser_ReflectType == ReflectType.Yellow)
                {
                    // Yellow selects variant 0, and any other reflectable type selects variant 1.
                    this.laser_reflectTextureOffset = 0;
                }
                else
                {
                    this.laser_reflectTextureOffset = 1;
                }
            }
        }

        /// <summary>
        /// Limbs whose flag is cleared keep being drawn, in gray. A maintainer who wants them gone
        /// must skip their draw calls.
        /// </summary>
        private Color LegsColour => drawLegs ? Color.White : Color.Gray;
        private Color ThighsColour => drawThighs ? Color.White : Color.Gray;

        /// <summary>
        /// All parts use layer depth 0, so in SpriteBatch's default deferred mode later calls cover
        /// earlier ones. The order is legs, thighs, turrets, body, grenades, nuke, nuke cover,
        /// wings, body cover, core. The mirrored wing pieces use origin X values that add up to the
        /// 58 px source width with their left twins (75/-17, 73/-15, 54/4), so each pair hinges at
        /// mirrored points.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The 50 × 192 source leg, scaled 4×, has its pivot near the bottom, at (25, 166). It
            // therefore extends along its rotated -Y axis, the same direction legEndPointL uses.
            spriteBatch.Draw(spriteSheet,
                            legPositionL,
                            new Rectangle(1144 / 4, 0, 200 / 4, 192),
                            LegsColour,
                            LEG_L_ROT_RAD_FINAL,
                            new Vector2(100 / 4, 166),
                            4, SpriteEffects.None, 0);

            // Same sprite as the left leg, flipped horizontally for the right side.
            spriteBatch.Draw(spriteSheet,
                            legPositionR,
                            new Rectangle(1144 / 4, 0, 200 / 4, 192),
                            LegsColour,
                            LEG_R_ROT_RAD_FINAL,
                            new Vector2(100 / 4, 166),
                            4, SpriteEffects.FlipHorizontally, 0);

            // Thighs are drawn after legs so the knee end of each thigh covers the top of its leg.
            spriteBatch.Draw(spriteSheet,
                            thighPositionL,
                            new Rectangle(864 / 4, 0, 280 / 4, 192),
                            ThighsColour,
                            THIGH_L_ROT_RAD_FINAL,
                            new Vector2(144 / 4, 163),
                            4, SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet,
                            thighPositionR,
                            new Rectangle(864 / 4, 0, 280 / 4, 192),
                            ThighsColour,
                            THIGH_R_ROT_RAD_FINAL,
                            new Vector2(144 / 4, 163),
                            4, SpriteEffects.FlipHorizontally, 0);

            // Turrets are drawn before the body, so the body hides them when they are retracted.
            spriteBatch.Draw(spriteSheet,
                            turretPositionL,
                            new Rectangle(792 / 4 + this.getTurretTextureOffsetX(turretColourL), 1408 / 4, 216 / 4, 216 / 4),
                            Color.White,
                            this.bodyRotationRad + MathHelper.ToRadians(this.turretRotationDeg),
                            new Vector2(108 / 4, 108 / 4),
                            4, SpriteEffects.None, 0);

            // Mirrors the left turret: its extra rotation is subtracted instead of added.
            spriteBatch.Draw(spriteSheet,
                            turretPositionR,
                            new Rectangle(792 / 4 + this.getTurretTextureOffsetX(turretColourR), 1408 / 4, 216 / 4, 216 / 4),
                            Color.White,
                            this.bodyRotationRad - MathHelper.ToRadians(this.turretRotationDeg),
                            new Vector2(108 / 4, 108 / 4),
                            4, SpriteEffects.None, 0);

            // The body pivot is (79, 113) in source pixels; 317 / 4 uses integer division.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(0, 0, 632 / 4, 192),
                            Color.White,
                            bodyRotationRad,
                            new Vector2(317 / 4, 113),
                            4,
                            SpriteEffects.None, 0);

            // The 128 gray tint halves every colour channel. The middle grenade uses a different
            // source column from the two side grenades.
            spriteBatch.Draw(spriteSheet,
                            this.grenadePositionM,
                            new Rectangle(792 / 4, 1840 / 4, 136 / 4, 184 / 4),
                            new Color(128, 128, 128),
                            bodyRotationRad,
                            new Vector2(17, 17),
                            4,
                            SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet,
                            this.grenadePositionL,
                            new Rectangle(928 / 4, 1840 / 4, 136 / 4, 184 / 4),
                            new Color(128, 128, 128),
                            bodyRotationRad,
                            new Vector2(17, 17),
                            4,
                            SpriteEffects.None, 0);

            spriteBatch.Draw(spriteSheet,
                            this.grenadePositionR,
                            new Rectangle(928 / 4, 1840 / 4, 136 / 4, 184 / 4),
                            new Color(128, 128, 128),
                            bodyRotationRad,
                            new Vector2(17, 17),
                            4,
                            SpriteEffects.None, 0);

            // Drawn before its cover, so the cover hides the nuke when it is retracted.
            spriteBatch.Draw(spriteSheet,
                            this.nukePosition,
                            new Rectangle(0, 768 / 4, 264 / 4, 240 / 4),
                            Color.White,
                            bodyRotationRad,
                            new Vector2(33, 51),
                            4,
                            SpriteEffects.None, 0);

            // The cover's source image is stored rotated, so 90° is taken off the body angle.
            spriteBatch.Draw(spriteSheet,
                            this.nukeCoverPosition,
                            new Rectangle(1224 / 4, 1408 / 4, 208 / 4, 312 / 4),
                            Color.White,
                            bodyRotationRad - MathHelper.ToRadians(90),
                            new Vector2(26, 39),
                            4,
                            SpriteEffects.None, 0);

            //Wings Animation, bottom, first backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 0, 232 / 4, 160 / 4),
                            Color.White,
                            this.bodyRotationRad + this.flapRotationRadB,
                            new Vector2(75, 180L / 4),
                            4,
                            SpriteEffects.None, 0);

            //Wings Animation, middle, second backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 160 / 4, 232 / 4, 264 / 4),
                            Color.White,
                            this.bodyRotationRad + this.flapRotationRadM,
                            new Vector2(73, 288L / 4),
                            4,
                            SpriteEffects.None, 0);

            //Wings Animation, top, first backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 424 / 4, 232 / 4, 344 / 4),
                            Color.White,
                            this.bodyRotationRad + this.flapRotationRadF,
                            new Vector2(54, 380L / 4),
                            4,
                            SpriteEffects.None, 0);

            //Wings Animation, bottom, first backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 0, 232 / 4, 160 / 4),
                            Color.White,
                            this.bodyRotationRad - this.flapRotationRadB,
                            new Vector2(-17, 180L / 4),
                            4,
                            SpriteEffects.FlipHorizontally, 0);

            //Wings Animation, middle, second backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 160 / 4, 232 / 4, 264 / 4),
                            Color.White,
                            this.bodyRotationRad - this.flapRotationRadM,
                            new Vector2(-15, 288L / 4),
                            4,
                            SpriteEffects.FlipHorizontally, 0);

            //Wings Animation, top, first backdrop.
            spriteBatch.Draw(spriteSheet,
                            bodyPosition,
                            new Rectangle(632 / 4, 424 / 4, 232 / 4, 344 / 4),
                            Color.White,
                            this.bodyRotationRad - this.flapRotationRadF,
                            new Vector2(4, 380L / 4),
                            4,
                            SpriteEffects.FlipHorizontally, 0);

            // Drawn after all six wing pieces so it covers their hinges.
            spriteBatch.Draw(spriteSheet,
                            bodyCoverPosition,
                            new Rectangle(1344 / 4, 0, 440 / 4, 432 / 4),
                            Color.White,
                            bodyRotationRad,
                            new Vector2(55, 59),
                            4,
                            SpriteEffects.None, 0);

            // The only part drawn at angle 0, centred on its own 40 × 40 source square, so it does
            // not spin with the body.
            spriteBatch.Draw(spriteSheet,
                            bodyCoverPosition,
                            new Rectangle(1608 / 4, 888 / 4, 160 / 4, 160 / 4),
                            Color.White,
                            0,
                            new Vector2(160 / 8, 160 / 8),
                            4,
                            SpriteEffects.None, 0);

            base.Draw(spriteBatch);
        }
    }
}
