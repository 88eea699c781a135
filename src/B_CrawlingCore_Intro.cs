/*
 * Plays the scripted entrance of the crawling boss, then hands control to a separate
 * B_CrawlingCore entity. Update steps through a five-phase state machine held in introPhase. The
 * phases are a timed rumble off-screen left of the room, a clamped dash to the room's middle, a
 * deceleration, a settle onto IDLE_TARGET_X, and one second of walking in place before the
 * replacement boss is spawned and this entity marks itself dead. The pose is two foot offsets from
 * Center, kept in range by restrictFootOffsets. The nested B_CrawlingCoreBody is teleported each
 * frame to the feet's midpoint and reads the parent's booster frame and scale when it draws. Every
 * frame also sets looping sound volumes from motion and booster size, crushes nearby wall blocks
 * and advances the booster animation.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Stays invincible and collision-free; its visible effects on the level are crushing
    /// WE_CrawlingCore_Block entities and spawning the fighting boss.
    /// </summary>
    public class B_CrawlingCore_Intro : Boss
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Both cues are created in Initialize and are used in Update without a null check, so
        /// Initialize must run before the first Update.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_thrusters = null;
        private MIRIZOAudioEngine.LoopingCue loopingCue_moveLoop = null;

        // Body Parts
        private B_CrawlingCoreBody crawlingCoreBody;
        /// <summary>
        /// Foot offsets are relative to Center: the top foot plants at a negative Y and the bottom
        /// foot at a positive Y, so they sit on either side of the body.
        /// </summary>
        private Vector2 topFootOffset = Vector2.Zero;
        private Vector2 bottomFootOffset = Vector2.Zero;

        // Animation Variables
        private int introPhase;
        /// <summary>
        /// Counts milliseconds inside the current intro phase and is reset to 0 on every phase
        /// change.
        /// </summary>
        private float introTimer;
        /// <summary>
        /// Holds Center.X from the previous Update so the move loop sound can detect leftward
        /// motion.
        /// </summary>
        private float previousCenterX;

            // Feet
            private int topFootPhase;
            /// <summary>
            /// While the foot is stepping, this holds the foot's current forward speed rather than
            /// a time. The value grows by FOOT_ACCEL_SPEED per tick up to the step speed and is
            /// reset to 0 when the foot plants.
            /// </summary>
            private float topFootTimer;

            /// <summary>
            /// Uses the same scheme as the top foot: 0 means planted and any other value means
            /// mid-step.
            /// </summary>
            private int bottomFootPhase;
            private float bottomFootTimer;

            // Boosters
            public int BoosterAnimFrameX;
            /// <summary>
            /// Milliseconds since BoosterAnimFrameX last advanced.
            /// </summary>
            private float boosterAnimTimer;
            /// <summary>
            /// Starts at 4, but Initialize sets the scale to 0, so the boosters stay hidden until
            /// phase 0 ends.
            /// </summary>
            private float boosterScale = 4f;

        // Constructor
        public B_CrawlingCore_Intro() : base()
        {
            // A 64 by 64 box that neither collides nor takes damage; the intro script moves Center
            // directly instead of relying on physics.
            Width = 64;
            Height = 64;

            weight = 0f;
            collidesWithEntities = false;
            collidesWithTiles = false;

            ignoreAllCollisions = true;
            invincible = true;
            return;
        }

        // Content
        protected override void loadContent()
        {
            // Loads the same sheet as the body part; every source rectangle in Draw indexes into
            // it.
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
            base.loadContent();
            return;
        }

        // Methods
        public override void Deactivate()
        {
            // The body part is its own entity, so it is deactivated and activated together with
            // this one.
            crawlingCoreBody.Deactivate();
            base.Deactivate();
            return;
        }

        public override void Activate()
        {
            crawlingCoreBody.Activate();
            base.Activate();
            return;
        }

        // ---- Initial Position ----
        private int INITIAL_X { get { return (this.BossRoom_MinX - 750); } }
        /// <summary>
        /// IDLE_TARGET_X lies 5% of the way across the room, and INITIAL_X sits 750 px left of
        /// MinX. For a room spanning 0 to 4000, the idle target is 200 and the start X is -750.
        /// </summary>
        private float IDLE_TARGET_X { get { return MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.05f); } }
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            // The base bounds are stored first because INITIAL_X, BossRoom_CenterY and the foot Y
            // limits are all derived from them.
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            this.center.X = this.INITIAL_X;
            this.center.Y = this.BossRoom_CenterY;
            // resetFeet reads BossRoom_Height, so the feet are planted again once the real room
            // size is known.
            this.resetFeet();
            return;
        }

        // ---- Basic Methods ----
        public override void Initialize()
        {
            // Creates the sound cues, restarts the intro at phase 0 and spawns the body part at
            // the current BodyPosition.
            this.loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Jet Booster Loop");
            this.loopingCue_moveLoop = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Move Loop");

            this.introPhase = 0;
            this.introTimer = 0f;

            // Make Body Parts
            this.crawlingCoreBody = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCoreBody>(this.BodyPosition, Vector2.Zero);
            // The body part's own Initialize clears its parent. Without a parent it marks itself
            // dead on its next Update, so SetParent must come after that reset.
            this.crawlingCoreBody.SetParent(this);

            // Boosters start hidden; phase 0 holds them at 0 and then jumps them to full scale
            // when it ends.
            this.BoosterScale = 0f;
            this.resetFeet();

            // END
            base.Initialize();
            return;
        }

        /// <summary>
        /// True once the dash to the room's middle has finished, which means from phase 2 onward.
        /// </summary>
        public bool HasEnteredArena { get { return (this.introPhase >= 2); } }
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Sound Effects
            this.loopingCue_thrusters.Volume = MathHelper.Clamp(this.BoosterScale / 3f, 0f, 1f);
            // Thruster volume is BoosterScale / 3, clamped to [0, 1]. The volume is full from
            // scale 3 upward; for example, a scale of 1.5 gives 0.5.
            this.loopingCue_thrusters.Update(this.Center, this.Velocity.Length(), this.loopingCue_thrusters.Volume);

            // The move loop is audible only when Center.X dropped by more than 4 * TimeSpeed since
            // the last frame. Leftward motion such as phase 3's settle plays it, while the
            // rightward dash of phase 1 does not.
            if ((this.previousCenterX > (this.Center.X + 4f*MIRIZOTimeEngine.TimeSpeed)))
            {
                this.loopingCue_moveLoop.Volume = 1f;
            }
            else
            {
                this.loopingCue_moveLoop.Volume = 0f;
            }
            this.loopingCue_moveLoop.Update(this.Center, 0f, this.loopingCue_moveLoop.Volume);
            this.previousCenterX = this.Center.X;

            // -------------------
            MIRIZOStyleEngine.Persist();

            // Animate
            float resultSpeedLimit = 30f;
            // Phase 0 holds the boss off-screen at INITIAL_X with both feet pulled fully back to
            // -320 and planted, while the camera rumble grows.
            if (this.introPhase == 0)
            {
                // introTimer is 0 on entry, so the yell plays exactly once. Setting the timer to 1
                // keeps this branch from firing again on later frames.
                if (this.introTimer <= 0f)
                {
                    this.introTimer = 1f;
                    MIRIZOAudioEngine.PlaySound("Crawling Core Pre-Appear Yell", this.Center, 1f, -99f, true);

                }
                this.center.X = this.INITIAL_X;
                topFootOffset = new Vector2(this.BOTH_FEET_OFFSET_MIN_X, TOP_FOOT_OFFSET_MIN_Y);
                bottomFootOffset = new Vector2(this.BOTH_FEET_OFFSET_MIN_X, BOTTOM_FOOT_OFFSET_MAX_Y);

                float timerRequirement = 1250f;
                this.introTimer += elapsedTimeMilliseconds;

                // The shake grows linearly with time: after 625 of 1250 ms it is 10, and it
                // reaches 20 at the end.
                Game1.Camera.Shake((this.introTimer / timerRequirement) * 20f, 0.95f);
                this.BoosterScale = 0f;

                if (this.introTimer >= timerRequirement)
                {
                    // Full booster scale also raises the thruster volume to 1 and enables the
                    // explosion particles for the dash.
                    this.BoosterScale = 4f;
                    this.introPhase++;
                    this.introTimer = 0f;
                }
            }
            else if (this.introPhase == 1)
            {
                // Phase 1 dashes toward the exact middle of the room.
                this.ShakeIntensity = 12f;
                float result_targetX = MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.5f);
                // Each tick covers 7.5% of the remaining gap, clamped to ±30. From 1000 px away
                // the raw step is 75 and is clamped to 30; from 200 px away it is 15. The dash
                // therefore runs at full speed until about 400 px out and then eases in.
                float result_velocityX = (
                    MathHelper.Clamp(MathHelper.Lerp(
                        this.Center.X, result_targetX, 0.075f) - this.Center.X, -resultSpeedLimit, resultSpeedLimit)
                );
                // The step is scaled by TimeSpeed so that slowed time also slows the dash.
                this.center.X += result_velocityX * MIRIZOTimeEngine.TimeSpeed;

                // On arrival, the last step becomes velocity.X, giving phase 2 momentum to bleed
                // off.
                if ((Math.Abs(this.Center.X - result_targetX)) < (16f * MIRIZOTimeEngine.TimeSpeed))
                {
                    this.velocity.X = result_velocityX;
                    this.introTimer = 0f;
                    this.introPhase++;
                }

                // The shake follows the dash speed: 32 at the full step of 30, and 16 at a step of
                // 15.
                Game1.Camera.Shake((32f * (result_velocityX / resultSpeedLimit)), 0.96f);
            }
            else if (this.introPhase == 2)
            {
                // Boosters shrink by 0.2 per tick. Starting from 4 they reach 0 after 20 ticks at
                // TimeSpeed 1, and the setter stops them at 0.
                this.BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;

                // This phase changes velocity only, never center directly. velocity.X falls by 0.3
                // per tick from the dash's last step toward negative values.
                this.velocity.X -= 0.3f * MIRIZOTimeEngine.TimeSpeed;
                // The phase ends when velocity drops below -20, or when Center.X minus one tick of
                // velocity would fall below IDLE_TARGET_X.
                if ((this.velocity.X < -20f)
                    || (((this.Center.X - (this.Velocity.X * MIRIZOTimeEngine.TimeSpeed)) < this.IDLE_TARGET_X)))
                {
                    // Velocity is zeroed so that phase 3, and the foot speeds that subtract
                    // Velocity.X, start from rest.
                    this.Velocity = Vector2.Zero;
                    this.introPhase++;
                    this.introTimer = 0f;
                }
            }
            else if (this.introPhase == 3)
            {
                this.BoosterScale -= 0.2f * MIRIZOTimeEngine.TimeSpeed;

                // Each tick moves 20% of the gap to IDLE_TARGET_X, clamped to ±20. From 300 px
                // away the step is 20; from 50 px away it is 10.
                this.center.X += MathHelper.Clamp(MathHelper.Lerp(
                    this.Center.X, this.IDLE_TARGET_X, 0.2f) - this.Center.X, -20f, 20f) * MIRIZOTimeEngine.TimeSpeed;

                // Within 4 * TimeSpeed of the target, the position snaps exactly onto it and the
                // boosters are hidden.
                if (Math.Abs(this.Center.X - this.IDLE_TARGET_X) < 4f * MIRIZOTimeEngine.TimeSpeed)
                {
                    this.BoosterScale = 0f;
                    this.center.X = this.IDLE_TARGET_X;
                    this.introPhase++;
                    this.introTimer = 0f;
                }
            }
            else
            {
                // Phase 4 walks the feet while Center stays pinned, so the step cycle is already
                // running when the fighting boss takes over.
                this.animateFeet_Walking(elapsedTimeMilliseconds);

                this.center.X = this.IDLE_TARGET_X;
                this.loopingCue_moveLoop.Volume = 0f;
                this.loopingCue_thrusters.Volume = 0f;
                this.introTimer += elapsedTimeMilliseconds;
                // After 1000 ms in this phase, the whole handoff happens within a single frame.
                if (this.introTimer >= 1000f)
                {
                    // The replacement spawns at this Center and gets the same room bounds. It also
                    // receives the current foot offsets, phases and timers, so it continues from
                    // the same pose.
                    B_CrawlingCore core = MIRIZOEntityEngine.MakeGenericEntity<B_CrawlingCore>(this.Center, Vector2.Zero);
                    core.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
                    core.SetAnimations(
                        this.Center, this.topFootOffset, this.bottomFootOffset,
                        this.topFootPhase, this.bottomFootPhase, this.topFootTimer, this.bottomFootTimer);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(core);

                    // Clearing alive also ends the body part, which checks its parent's Alive flag
                    // on every Update.
                    this.alive = false;
                }
            }

            // -------------------
            base.Update(elapsedTimeMilliseconds);

            // Runs after base.Update so the body part matches this frame's final foot positions.
            this.crawlingCoreBody.Teleport(this.BodyPosition);

            // Crush Walls
            foreach (WE_CrawlingCore_Block block in MIRIZOEntityEngine.FindAllActive<WE_CrawlingCore_Block>())
            {
                // A block is crushed if it lies within 512 px of either foot's position. It is
                // also crushed if its MinX is less than the head's X plus 128, which catches every
                // block left of that line at any distance.
                if (((block.Center - this.TopFootFinalPosition).Length() < 512f)
                    || ((block.Center - this.BottomFootFinalPosition).Length() < 512f)
                    || block.MinX < (headPosition.X + 128f))
                {
                    block.GotCrushed();
                }
            }

            // Countdown the Booster Animation Frame X
            this.boosterAnimTimer += elapsedTimeMilliseconds;
            // Every 20 ms the frame advances through 0, 1 and 2 and then wraps, which selects
            // source X offsets 0, 48 and 96 in both Draw methods.
            if (this.boosterAnimTimer >= 20f)
            {
                this.BoosterAnimFrameX++;
                if (this.BoosterAnimFrameX > 2)
                {
                    this.BoosterAnimFrameX = 0;
                }

                // Particles appear only while the scale is above 3. That holds mainly during the
                // dash, since phase 2 brings the scale down to 3 within about 5 ticks at TimeSpeed
                // 1.
                if (this.BoosterScale > 3f)
                {
                    // Each of the four booster points gets one small explosion, jittered within 48
                    // px. Its velocity comes from GetRandomVector2(-100, -80) scaled by 16.
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.TopFootBoosterPosition + (MIRIZOUtility.GetRandomVector2() * 48f), MIRIZOUtility.GetRandomVector2(-100, -80) * 16f, false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.BodyTopBoosterPosition + (MIRIZOUtility.GetRandomVector2() * 48f), MIRIZOUtility.GetRandomVector2(-100, -80) * 16f, false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.BodyBottomBoosterPosition + (MIRIZOUtility.GetRandomVector2() * 48f), MIRIZOUtility.GetRandomVector2(-100, -80) * 16f, false, 0);
                    MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(this.BottomFootBoosterPosition + (MIRIZOUtility.GetRandomVector2() * 48f), MIRIZOUtility.GetRandomVector2(-100, -80) * 16f, false, 0);
                }

                this.boosterAnimTimer = 0f;
            }
            return;
        }


        // ---- Animation Methods ----
        // Necessary Vectors
        public Vector2 BodyPosition { get { return (Vector2.Lerp(this.TopFootFinalPosition, this.BottomFootFinalPosition, 0.5f) + this.ShakeVector + this.FlinchVector); } }
        /// <summary>
        /// BodyPosition is the midpoint of the two foot positions plus shake and flinch. Body
        /// sprites are drawn rotated 90 degrees, so the offsets below are unrotated sprite pixels,
        /// multiplied by 4 for the draw scale, then rotated. Under XNA's Z rotation by 90 degrees,
        /// (x, y) becomes (-y, x). The head offset (0, -37) * 4 = (0, -148) therefore lands at
        /// (148, 0), to the right of the body.
        /// </summary>
        public float BodyRotationRad { get { return MathHelper.ToRadians(90f); } }
        public Vector2 BodyVentPosition { get { return (this.BodyPosition + Vector2.Transform(new Vector2(0f, 51f) * 4f, Matrix.CreateRotationZ(this.BodyRotationRad))); } }
        public Vector2 BodyTopBoosterPosition { get { return (this.BodyPosition + Vector2.Transform(new Vector2(-46f, 34f) * 4f, Matrix.CreateRotationZ(this.BodyRotationRad))); } }
        public Vector2 BodyBottomBoosterPosition { get { return (this.BodyPosition + Vector2.Transform(new Vector2(46f, 34f) * 4f, Matrix.CreateRotationZ(this.BodyRotationRad))); } }
        private Vector2 headPosition { get { return (this.BodyPosition + Vector2.Transform(new Vector2(0f, -37f) * 4f, Matrix.CreateRotationZ(this.BodyRotationRad))); } }
        /// <summary>
        /// The core sits a further (0, -8) * 4 from the head, which rotates to 32 px further right.
        /// </summary>
        private Vector2 corePosition { get { return (this.headPosition + Vector2.Transform(new Vector2(0f, -8f) * 4f, Matrix.CreateRotationZ(this.BodyRotationRad))); } }

        /// <summary>
        /// Lift height: a raised foot moves 80 px from its planted Y toward the body.
        /// </summary>
        private float BOTH_FEET_RAISED_OFFSET_Y { get { return 80f; } }
        /// <summary>
        /// The foot X range runs from -320 (fully back) to 256 (fully forward), relative to Center.
        /// Its midpoint, -32, gates when the opposite foot may lift.
        /// </summary>
        private float BOTH_FEET_OFFSET_MIN_X { get { return -320f; } }
        private float BOTH_FEET_OFFSET_MAX_X { get { return 256f; } }

            // ---- Top Foot ----
            private float topFootRotationRad { get { return 0f; } }
            /// <summary>
            /// The top foot plants at minus half the room height and lifts 80 px toward the body.
            /// For a height of 720, it plants at -360 and lifts to -280.
            /// </summary>
            private float TOP_FOOT_OFFSET_MIN_Y { get { return (-(this.BossRoom_Height / 2)); } }
            private float TOP_FOOT_OFFSET_MAX_Y { get { return (this.TOP_FOOT_OFFSET_MIN_Y + this.BOTH_FEET_RAISED_OFFSET_Y); } }

            // Necessary Vectors
            private Vector2 TopFootFinalPosition { get { return this.Center + this.topFootOffset + this.ShakeVector; } }
            /// <summary>
            /// The foot rotation is always 0, so these transforms leave the scaled offsets
            /// unchanged. For example, the top booster sits at (-212, 68) from the foot's position.
            /// </summary>
            private Vector2 TopFootVentPosition { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(-65f, +19f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }
            private Vector2 TopFootBoosterPosition { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(-53f, +17f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }

            // ---- Bottom Foot ----
            private float bottomFootRotationRad { get { return 0f; } }
            private float BOTTOM_FOOT_OFFSET_MIN_Y { get { return (this.BOTTOM_FOOT_OFFSET_MAX_Y - this.BOTH_FEET_RAISED_OFFSET_Y); } }
            /// <summary>
            /// The bottom foot mirrors the top foot: for a height of 720 it plants at 360 and lifts
            /// to 280.
            /// </summary>
            private float BOTTOM_FOOT_OFFSET_MAX_Y { get { return (this.BossRoom_Height / 2); } }

            // Necessary Vectors
            private Vector2 BottomFootFinalPosition { get { return this.Center + this.bottomFootOffset + this.ShakeVector; } }
            /// <summary>
            /// The bottom foot's vent and booster offsets are the top foot's with Y negated.
            /// </summary>
            private Vector2 BottomFootVentPosition { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(-65f, -19f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }
            private Vector2 BottomFootBoosterPosition { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(-53f, -17f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }

        // ---- Methods ----
        private void animateFeet_Walking(float elapsedTimeMilliseconds)
        {
            // Animate Feet
            float result_FootMoveSpeed = B_CrawlingCore.FOOT_STEP_SPEED - this.Velocity.X;
            // Planted feet slide backward at the drag speed, which is the difficulty engine's idle
            // auto-scroll speed made negative, minus Velocity.X. A stepping foot's top speed is
            // FOOT_STEP_SPEED minus Velocity.X. With Velocity zero, as in phase 4, both are just
            // the constants.
            float result_FeetDragSpeed = -Math.Abs(MIRIZODifficultyEngine.GetValue(B_CrawlingCore._idleAutoScrollSpeed)) - this.Velocity.X;

            // Each foot cycles between planted and stepping. The top foot runs first, and the
            // bottom foot follows the same logic with Y mirrored.
            if (this.topFootPhase == 0)
            {
                this.topFootOffset.X += result_FeetDragSpeed * MIRIZOTimeEngine.TimeSpeed;
                this.topFootOffset.Y = this.TOP_FOOT_OFFSET_MIN_Y;

                // A foot lifts only when it has slid back to -320 and the other foot is planted at
                // or behind -32. The top check runs first and sets topFootPhase, so the bottom
                // foot sees the change in the same frame and the two never lift together.
                if (this.bottomFootPhase == 0
                    && this.bottomFootOffset.X <= MathHelper.Lerp(this.BOTH_FEET_OFFSET_MIN_X, this.BOTH_FEET_OFFSET_MAX_X, 0.5f)
                    && this.topFootOffset.X <= this.BOTH_FEET_OFFSET_MIN_X)
                {
                    MIRIZOAudioEngine.PlaySound("Crawling Core Move Top Arm", this.TopFootFinalPosition, 1f, -99f, false);
                    this.topFootPhase++;
                    this.topFootTimer = 0f;
                }
            }
            else if (this.topFootOffset.X < (this.BOTH_FEET_OFFSET_MAX_X - 128f))
            {
                // During the swing, speed rises by FOOT_ACCEL_SPEED per tick, clamped between 0
                // and the step speed. Y meanwhile eases toward the raised height by at most 6 px
                // per tick.
                this.topFootTimer = (MathHelper.Clamp(this.topFootTimer + (B_CrawlingCore.FOOT_ACCEL_SPEED * MIRIZOTimeEngine.TimeSpeed), 0f, result_FootMoveSpeed));
                this.topFootOffset.X += this.topFootTimer * MIRIZOTimeEngine.TimeSpeed;
                this.topFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(this.topFootOffset.Y, this.TOP_FOOT_OFFSET_MAX_Y, 0.075f) - this.topFootOffset.Y, -6f, 6f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                // Within 128 px of 256, the foot eases forward by 12.5% of the remaining gap per
                // tick and never moves backward. For example, at 156 the step is 12.5.
                this.topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(this.topFootOffset.X, this.BOTH_FEET_OFFSET_MAX_X, 0.125f) - this.topFootOffset.X, 0f, result_FootMoveSpeed) * MIRIZOTimeEngine.TimeSpeed;
                // Once the foot is within 64 * TimeSpeed of 256, it stomps back toward its planted
                // Y at FOOT_STOMP_SPEED.
                if ((Math.Abs(this.topFootOffset.X - this.BOTH_FEET_OFFSET_MAX_X)) <= (64f * MIRIZOTimeEngine.TimeSpeed))
                {
                    this.topFootOffset.Y -= B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                    // Landing shakes the camera and plays the step sound. It then spawns six dust
                    // puffs spaced 96 px apart from -192 to 288, each moving outward faster the
                    // farther it sits from the foot. Finally the foot returns to the planted
                    // phase.
                    if (this.topFootOffset.Y <= this.TOP_FOOT_OFFSET_MIN_Y)
                    {
                        Game1.Camera.Shake(32f, 0.9f);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Top Arm Step", this.TopFootFinalPosition, 1f, -99f, true);
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(-192f, 0f), new Vector2(-12f, 2f));
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(-96f, 0f), new Vector2(-6f, 2f));
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(0f, 0f), new Vector2(0f, 2f));
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(96f, 0f), new Vector2(6f, 2f));
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(192f, 0f), new Vector2(12f, 2f));
                        B_CrawlingCore.MakeDustParticle(this.TopFootFinalPosition + new Vector2(288f, 0f), new Vector2(18f, 2f));
                        this.topFootTimer = 0f;
                        this.topFootPhase = 0;
                    }
                }
            }

            // The bottom foot plants at its maximum Y, lifts toward its minimum Y, and stomps by
            // adding to Y.
            if (this.bottomFootPhase == 0)
            {
                this.bottomFootOffset.X += result_FeetDragSpeed * MIRIZOTimeEngine.TimeSpeed;
                this.bottomFootOffset.Y = this.BOTTOM_FOOT_OFFSET_MAX_Y;

                if (this.topFootPhase == 0
                        && this.topFootOffset.X <= MathHelper.Lerp(this.BOTH_FEET_OFFSET_MIN_X, this.BOTH_FEET_OFFSET_MAX_X, 0.5f)
                        && this.bottomFootOffset.X <= this.BOTH_FEET_OFFSET_MIN_X)
                {
                    MIRIZOAudioEngine.PlaySound("Crawling Core Move Bottom Arm", this.BottomFootFinalPosition, 1f, -99f, false);
                    this.bottomFootPhase++;
                    this.bottomFootTimer = 0f;
                }
            }
            else if (this.bottomFootOffset.X < (this.BOTH_FEET_OFFSET_MAX_X - 128f))
            {
                this.bottomFootTimer = (MathHelper.Clamp(this.bottomFootTimer + (B_CrawlingCore.FOOT_ACCEL_SPEED * MIRIZOTimeEngine.TimeSpeed), 0f, result_FootMoveSpeed));
                this.bottomFootOffset.X += this.bottomFootTimer * MIRIZOTimeEngine.TimeSpeed;
                this.bottomFootOffset.Y += MathHelper.Clamp(MathHelper.Lerp(this.bottomFootOffset.Y, this.BOTTOM_FOOT_OFFSET_MIN_Y, 0.075f) - this.bottomFootOffset.Y, -6f, 6f) * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(this.bottomFootOffset.X, this.BOTH_FEET_OFFSET_MAX_X, 0.125f) - this.bottomFootOffset.X, 0f, result_FootMoveSpeed) * MIRIZOTimeEngine.TimeSpeed;
                if ((Math.Abs(this.bottomFootOffset.X - this.BOTH_FEET_OFFSET_MAX_X)) <= (64f * MIRIZOTimeEngine.TimeSpeed))
                {
                    // Stomping moves the bottom foot outward, increasing Y until it reaches the
                    // planted maximum.
                    this.bottomFootOffset.Y += B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                    if (this.bottomFootOffset.Y >= this.BOTTOM_FOOT_OFFSET_MAX_Y)
                    {
                        Game1.Camera.Shake(32f, 0.9f);
                        MIRIZOAudioEngine.PlaySound("Crawling Core Bottom Arm Step", this.BottomFootFinalPosition, 1f, -99f, true);
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(-192f, 0f), new Vector2(-12f, -2f));
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(-96f, 0f), new Vector2(-6f, -2f));
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(0f, 0f), new Vector2(0f, -2f));
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(96f, 0f), new Vector2(6f, -2f));
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(192f, 0f), new Vector2(12f, -2f));
                        B_CrawlingCore.MakeDustParticle(this.BottomFootFinalPosition + new Vector2(288f, 0f), new Vector2(18f, -2f));
                        this.bottomFootTimer = 0f;
                        this.bottomFootPhase = 0;
                    }
                }
            }

            // Final
            this.restrictFootOffsets();
            return;
        }

        /// <summary>
        /// Pushes both feet outward at stomp speed until both are planted. Only then does it clear
        /// step state and ease both feet back toward -320. Each tick covers 10% of the gap (the
        /// lerp amount is itself scaled by TimeSpeed), clamped to ±20.
        /// </summary>
        private void animateFeet_NeutralStance()
        {
            if (this.topFootOffset.Y > this.TOP_FOOT_OFFSET_MIN_Y
                || this.bottomFootOffset.Y < this.BOTTOM_FOOT_OFFSET_MAX_Y)
            {
                this.topFootOffset.Y -= B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
                this.bottomFootOffset.Y += B_CrawlingCore.FOOT_STOMP_SPEED * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                this.topFootPhase = 0;
                this.topFootTimer = 0f;

                this.bottomFootPhase = 0;
                this.bottomFootTimer = 0f;

                this.topFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(this.topFootOffset.X, this.BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - this.topFootOffset.X, -20f, 20f) * MIRIZOTimeEngine.TimeSpeed;
                this.bottomFootOffset.X += MathHelper.Clamp(MathHelper.Lerp(this.bottomFootOffset.X, this.BOTH_FEET_OFFSET_MIN_X, 0.1f * MIRIZOTimeEngine.TimeSpeed) - this.bottomFootOffset.X, -20f, 20f) * MIRIZOTimeEngine.TimeSpeed;
            }

            // Final
            this.restrictFootOffsets();
            return;
        }

        /// <summary>
        /// Clamps both feet into their X range and their own Y bands, so any per-tick overshoot,
        /// such as a stomp past planted Y, is cut back every frame.
        /// </summary>
        private void restrictFootOffsets()
        {
            // Top Foot
            this.topFootOffset.X = MathHelper.Clamp(this.topFootOffset.X, this.BOTH_FEET_OFFSET_MIN_X, this.BOTH_FEET_OFFSET_MAX_X);
            this.topFootOffset.Y = MathHelper.Clamp(this.topFootOffset.Y, this.TOP_FOOT_OFFSET_MIN_Y, this.TOP_FOOT_OFFSET_MAX_Y);

            // Bottom Foot
            this.bottomFootOffset.X = MathHelper.Clamp(this.bottomFootOffset.X, this.BOTH_FEET_OFFSET_MIN_X, this.BOTH_FEET_OFFSET_MAX_X);
            this.bottomFootOffset.Y = MathHelper.Clamp(this.bottomFootOffset.Y, this.BOTTOM_FOOT_OFFSET_MIN_Y, this.BOTTOM_FOOT_OFFSET_MAX_Y);
            return;
        }

        /// <summary>
        /// Centers both feet at X 0, plants them and clears their step state; the planted Y values
        /// depend on BossRoom_Height.
        /// </summary>
        private void resetFeet()
        {
            // Top Foot
            this.topFootOffset.X = 0f;
            this.topFootOffset.Y = this.TOP_FOOT_OFFSET_MIN_Y;
            this.topFootPhase = 0;
            this.topFootTimer = 0f;

            // Bottom Foot
            this.bottomFootOffset.X = 0f;
            this.bottomFootOffset.Y = this.BOTTOM_FOOT_OFFSET_MAX_Y;
            this.bottomFootPhase = 0;
            this.bottomFootTimer = 0f;
            return;
        }

        // ---- Hit Spots ----
        private Vector2 hb_topFootT_Position { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(22f, 16f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }
        /// <summary>
        /// These are fixed points relative to each foot, scaled by 4 like the sprites. Bottom-foot
        /// points mirror the top-foot points in Y with T and B swapped; for example, top T (22, 16)
        /// pairs with bottom B (22, -16).
        /// </summary>
        private Vector2 hb_topFootB_Position { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(9f, 50f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }
        
        private Vector2 hb_bottomFootT_Position { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(9f, -50f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }
        private Vector2 hb_bottomFootB_Position { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(22f, -16f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }

        private Vector2 hb_topFootReflectT_Position { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(99f, 14f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }
        private Vector2 hb_topFootReflectB_Position { get { return (this.TopFootFinalPosition + Vector2.Transform(new Vector2(56f, 49f) * 4f, Matrix.CreateRotationZ(this.topFootRotationRad))); } }
        
        private Vector2 hb_bottomFootReflectT_Position { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(56f, -49f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }
        private Vector2 hb_bottomFootReflectB_Position { get { return (this.BottomFootFinalPosition + Vector2.Transform(new Vector2(99f, -14f) * 4f, Matrix.CreateRotationZ(this.bottomFootRotationRad))); } }

        // Boosters
        public float BoosterScale
        {
            get
            {
                return this.boosterScale;
            }
            set
            {
                // Clamped to [0, 4]. 4 matches the full sprite scale, and the repeated subtraction
                // in phases 2 and 3 settles at 0 instead of going negative.
                this.boosterScale = MathHelper.Clamp(value, 0f, 4f);
                return;
            }
        }
        /// <summary>
        /// Red overlay opacity rises as health falls: full health gives 0, half health gives 127
        /// after truncating 127.5, and zero health gives 255.
        /// </summary>
        private byte RedCoreAlpha { get { return (byte)((1f - ((float)this.Health / (float)this.MaxHealth)) * 255); } }

        // ---- Draw ----
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Head and Core
            spriteBatch.Draw(this.spriteSheet, this.headPosition, new Rectangle(416, 64, 70, 70), Color.White,
                this.BodyRotationRad, new Vector2(35f, 37f), 4f, SpriteEffects.None, 0f);

            // The core base and its red layer share the core's position and origin; the red layer
            // uses RedCoreAlpha as its alpha.
            spriteBatch.Draw(this.spriteSheet, this.corePosition, new Rectangle(416, 134, 40, 40), Color.White,
                this.BodyRotationRad, new Vector2(20f, 20f), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(this.spriteSheet, this.corePosition, new Rectangle(416, 174, 40, 40),
                new Color(255, 255, 255, (int)this.RedCoreAlpha),
                this.BodyRotationRad, new Vector2(20f, 20f), 4f, SpriteEffects.None, 0f);

            // Top Foot
            spriteBatch.Draw(this.spriteSheet, this.TopFootVentPosition, new Rectangle(146, 400, 32, 48), Color.White,
                this.topFootRotationRad, new Vector2(16f, 24f), 4f, SpriteEffects.None, 0f);

            // The flame uses the animated frame column and is scaled by BoosterScale, so it
            // disappears at 0. Its origin (24, 70) lies near the bottom edge of the 72 px high
            // frame.
            spriteBatch.Draw(this.spriteSheet, this.TopFootBoosterPosition, new Rectangle(this.BoosterAnimFrameX * 48, 400, 48, 72), Color.White,
                this.topFootRotationRad - MathHelper.ToRadians(90f), new Vector2(24f, 70f), this.BoosterScale, SpriteEffects.None, 0f);

            // The top foot's origin (81, 5) sits near the top edge of its 84 px high sprite, while
            // the bottom foot uses (81, 79) near its bottom edge, mirroring the anchor.
            spriteBatch.Draw(this.spriteSheet, this.TopFootFinalPosition, new Rectangle(0, 64, 210, 84), Color.White,
                this.topFootRotationRad, new Vector2(81f, 5f), 4f, SpriteEffects.None, 0f);

            // Bottom Foot
            spriteBatch.Draw(this.spriteSheet, this.BottomFootVentPosition, new Rectangle(178, 400, 32, 48), Color.White,
                this.bottomFootRotationRad, new Vector2(16f, 24f), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(this.spriteSheet, this.BottomFootBoosterPosition, new Rectangle(this.BoosterAnimFrameX * 48, 400, 48, 72), Color.White,
                this.bottomFootRotationRad - MathHelper.ToRadians(90f), new Vector2(24f, 70f), this.BoosterScale, SpriteEffects.None, 0f);

            spriteBatch.Draw(this.spriteSheet, this.BottomFootFinalPosition, new Rectangle(0, 148, 210, 84), Color.White,
                this.bottomFootRotationRad, new Vector2(81f, 79f), 4f, SpriteEffects.None, 0f);

            base.Draw(spriteBatch);
            return;
        }

        // Classes
        private class B_CrawlingCoreBody : Boss
        {
            /// <summary>
            /// A body part that draws the parent's torso, vent and body boosters from the parent's
            /// computed positions; the parent moves it by teleporting it each frame.
            /// </summary>
            private Texture2D spriteSheet;

            private B_CrawlingCore_Intro parent = null;

            // Constructor
            public B_CrawlingCoreBody()
                : base()
            {
                this.Width = 128;
                this.Height = 128;

                this.weight = 0f;
                this.maxHealth = 9999;
                this.damage = 1;

                this.collidesWithEntities = false;
                this.collidesWithTiles = false;

                this.ignoreAllCollisions = true;
                this.invincible = true;
                return;
            }

            // Sorting
            public override int GetDrawOrder()
            {
                // A fixed draw order that does not depend on the parent's order.
                return -7500;
            }

            // Content
            protected override void loadContent()
            {
                this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_crawlingCore");
                base.loadContent();
                return;
            }


            // Methods
            public void SetParent(B_CrawlingCore_Intro parent)
            {
                this.parent = parent;
                return;
            }

            public override void Initialize()
            {
                // Clears any earlier parent, so a reused entity cannot follow a stale parent;
                // SetParent must be called after this.
                this.parent = null;
                base.Initialize();
                return;
            }

            public override void Update(float elapsedTimeMilliseconds)
            {
                // Without a live parent the body marks itself dead and skips base.Update, so it
                // disappears together with the intro.
                if (this.parent == null || this.parent.Alive == false)
                {
                    this.alive = false;
                    return;
                }

                base.Update(elapsedTimeMilliseconds);
                return;
            }

            /// <summary>
            /// Body sprites are tinted mid grey (112 of 255 per channel), darker than the parent's
            /// white-tinted parts.
            /// </summary>
            private byte DrawBrightness { get { return (112); } }
            private Color DrawColour { get { return new Color(this.DrawBrightness, this.DrawBrightness, this.DrawBrightness); } }
            public override void Draw(SpriteBatch spriteBatch)
            {
                // Ventilation
                spriteBatch.Draw(this.spriteSheet, this.parent.BodyVentPosition, new Rectangle(210, 424, 150, 48), this.DrawColour,
                    this.parent.BodyRotationRad, new Vector2(75f, 24f), 4f, SpriteEffects.None, 0f);

                // Boosters
                spriteBatch.Draw(this.spriteSheet, this.parent.BodyTopBoosterPosition, new Rectangle(this.parent.BoosterAnimFrameX * 48, 400, 48, 72), this.DrawColour,
                    this.parent.BodyRotationRad + MathHelper.ToRadians(180f), new Vector2(24f, 70f), this.parent.BoosterScale, SpriteEffects.None, 0f);
                // Both body boosters share the parent's frame and scale and are turned a further
                // 180 degrees from the body rotation.
                spriteBatch.Draw(this.spriteSheet, this.parent.BodyBottomBoosterPosition, new Rectangle(this.parent.BoosterAnimFrameX * 48, 400, 48, 72), this.DrawColour,
                    this.parent.BodyRotationRad + MathHelper.ToRadians(180f), new Vector2(24f, 70f), this.parent.BoosterScale, SpriteEffects.None, 0f);

                // Body
                spriteBatch.Draw(this.spriteSheet, this.parent.BodyPosition, new Rectangle(210, 64, 150, 180), this.DrawColour,
                    this.parent.BodyRotationRad, new Vector2(75f, 105f), 4f, SpriteEffects.None, 0f);

                // Final
                base.Draw(spriteBatch);
                return;
            }
        }
    }
}
