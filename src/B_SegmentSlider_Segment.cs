/*
 * Runs one piece of a segmented boss whose B_SegmentSlider parent supplies its index, facing, rest
 * offset and vertical position. The piece is a state machine: Command_ methods start a move only
 * from the state they accept, and Update advances that move through attackPhase and attackTimer.
 * Slide charges, flies out of the room and parks far off to the left until Command_Return brings
 * it in from the far side to its rest spot. Lunge charges, dashes, stops and backs home; a perfect
 * reflect during Lunge switches to Reflected, which drives it back into the parent and reports the
 * reflect type to the parent. A second hitbox carries the reflect type shown to the player and is
 * moved to the segment's leading end on every update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Steamworks;

namespace Bleed_II
{
    public class B_SegmentSlider_Segment : Boss
    {
        protected Texture2D spriteSheet;

        /// <summary>
        /// Created in Initialize, so Initialize must run before SetBossRoomDimensions resizes it;
        /// it holds the reflect type the player has to match, and its colour and texture offset
        /// pick the overlay drawn over the segment.
        /// </summary>
        private EnemyHitbox hb_reflectHelper;
        public bool IsGlowing = true;
        private bool isSlowed;

        /// <summary>
        /// Reset to MOVE_SPEED_MIN while idle and rerolled between the difficulty minimum and
        /// maximum by each Command_Slide.
        /// </summary>
        private int MOVE_SPEED = 28; //will be randomly re-rolled each time around
        /// <summary>
        /// True means the fly-by sound is already used up; Command_Slide and Command_Return clear
        /// it so the sound plays once per pass, and Idle sets it back.
        /// </summary>
        private bool playedSFX = true;

        private int attackPhase;
        private float attackTimer;
        private B_SegmentSlider parent;

        /// <summary>
        /// Keeps the hitbox's reflect type from the moment of a reflect, because that type is
        /// cleared at once; it is handed to the parent when the reflected segment reaches home.
        /// </summary>
        private ReflectType preservedReflectType = ReflectType.Unreflectable;

        public B_SegmentSlider_Segment()
        {
            Width = 64; //default, but adjusted when placed
            Height = 64; //default, but adjusted when placed

            maxHealth = 9999;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            alwaysDraw = true;
            blocksBigShots = false;

            invincible = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }

        public override int GetDrawOrder()
        {
            return 150;
        }

        public Texture2D SpriteSheet
        {
            get { return spriteSheet; }
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
            base.loadContent();
        }

        /// <summary>
        /// Sizes the piece by index: 0, 6 and any index outside that range (including -1 with no
        /// live parent) get 640 by 160 with a 160 hitbox, index 3 gets 600 by 120 with 128, and 1,
        /// 2, 4 and 5 get 544 by 112 with 96. The parent must be set and alive first, or the index
        /// is -1 and head size is used.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            if (segmentIndex <= 0 || segmentIndex >= 6)
            {
                Width = 640;
                Height = 160;

                hb_reflectHelper.Width = 160;
                hb_reflectHelper.Height = 160;
            }
            else if (segmentIndex == 3)
            {
                Width = 600;
                Height = 120;

                hb_reflectHelper.Width = 128;
                hb_reflectHelper.Height = 128;
            }
            else
            {
                Width = 544;
                Height = 112;

                hb_reflectHelper.Width = 96;
                hb_reflectHelper.Height = 96;
            }
        }

        public override void Initialize()
        {
            // A fresh hitbox is made here on each Initialize, and every state field is reset so
            // the piece starts idle and not reflectable.
            hb_reflectHelper = MIRIZOEntityEngine.Make_EnemyHitbox(64, 64, this, true);
            ReflectType = ReflectType.Unreflectable;
            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;

            attackPhase = 0;
            attackTimer = 0;

            segmentState = SegmentState.Idle;
            IsGlowing = false;
            MOVE_SPEED = MOVE_SPEED_MIN;

            isSlowed = false;

            preservedReflectType = ReflectType.Unreflectable;

            base.Initialize();
        }

        //===============================================================//
        //                        Miscellaneous                          //
        //===============================================================//
        protected int segmentIndex
        {
            // Asked of the parent on every read rather than stored; with no parent or a dead one
            // it is -1, which the range checks below treat like the head and tail.
            get
            {
                if (parent != null && parent.Alive == true)
                    return parent.FindIndexOfSegment(this);
                return -1;
            }
        }
        public void SetParent(B_SegmentSlider parent)
        {
            this.parent = parent;
        }
        private enum SegmentState { Idle, Slide, Lunge, Reflected, Return }
        private SegmentState segmentState;

        //===============================================================//
        //                               Commands                        //
        //===============================================================//

        public void Command_ForceIdle()
        {
            // Works from any state and leaves the piece where it is; the next Idle update then
            // clears its own reflect type, glow, speed and slow flag.
            attackTimer = 0;
            attackPhase = 0;
            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;

            Velocity = Vector2.Zero;

            segmentState = SegmentState.Idle;
        }

        /// <summary>
        /// Both bounds are read from the difficulty engine on each access, so a difficulty change
        /// applies to the next slide.
        /// </summary>
        private int MOVE_SPEED_MIN { get { return MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentHalfSpeedMin); } }
        private int MOVE_SPEED_MAX { get { return MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentHalfSpeedMax); } }

        public void Command_Slide(bool isSlowed = false)
        {
            if (segmentState != SegmentState.Idle) //can only slide from IDLE
                return;

            playedSFX = false;
            attackTimer = 0;
            attackPhase = 0;
            segmentState = SegmentState.Slide;
            this.isSlowed = isSlowed;
            // Rolled once per slide so pieces sent out together can travel at different speeds.
            MOVE_SPEED = Game1.RandomNumber.Next(MOVE_SPEED_MIN, MOVE_SPEED_MAX);
        }
        /// <summary>
        /// A piece only counts as off screen after Slide's last phase has parked it at x -9999, so
        /// Return is refused while it is still flying out.
        /// </summary>
        public void Command_Return()
        {
            if (segmentState != SegmentState.Slide) //can only return from SLIDE
                return;
            if (!IsOffScreen) //can only return when off-screen
                return;

            playedSFX = false;
            attackTimer = 0;
            attackPhase = 0;
            segmentState = SegmentState.Return;
        }

        /// <summary>
        /// attackTimer starts at -extraWarning, so the charge lasts the warm-up plus extraWarning
        /// milliseconds; for example, a warning of 300 adds 300 ms before the dash.
        /// </summary>
        public void Command_Lunge(ReflectType reflectType, int extraWarning = 0)
        {
            if (segmentState != SegmentState.Idle) //can only lunge from IDLE
                return;

            if (reflectType == ReflectType.Unreflectable) //can only lunge with a reflectable type, because this shows you what needs to be reflected.
            {
                return;
            }

            attackTimer = -extraWarning;
            attackPhase = 0;
            hb_reflectHelper.ReflectType = reflectType;
            segmentState = SegmentState.Lunge;
        }

        /// <summary>
        /// Phase 999 falls into the last Lunge branch, so the piece heads home from the next tick;
        /// the hitbox is cleared so it can no longer be reflected and it is set moving backward at
        /// once.
        /// </summary>
        public void Command_TurnAround()
        {
            if (segmentState != SegmentState.Lunge) //can only handle turning around when in this state
                return;

            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;
            velocity.X = transformVector.X * -30;
            attackPhase = 999;
        }

        public bool IsIdle
        {
            get
            {
                if (segmentState == SegmentState.Idle)
                    return true;
                return false;
            }
        }
        public bool IsOffScreen
        {
            get
            {
                // -8888 sits above the parking value of -9999, so only a parked piece passes this
                // test.
                if (Center.X < -8888)
                    return true;
                return false;
            }
        }
        public bool IsReflected
        {
            get
            {
                if (segmentState == SegmentState.Reflected)
                    return true;
                return false;
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Cleared every tick so only the moving states below set it to 1 for this tick.
            extraUpdates = 0;

            switch (segmentState)
            {
                case SegmentState.Idle:

                    // Idle enforces its resting values on every tick, so whatever a command or
                    // reflect left behind is reset once the piece settles.
                    playedSFX = true;

                    if (ReflectType != ReflectType.Unreflectable)
                        ReflectType = ReflectType.Unreflectable;
                    if (hb_reflectHelper.ReflectType != ReflectType.Unreflectable)
                        hb_reflectHelper.ReflectType = ReflectType.Unreflectable;
                    preservedReflectType = ReflectType.Unreflectable;
                    IsGlowing = false;
                    MOVE_SPEED = MOVE_SPEED_MIN;
                    isSlowed = false;

                    Velocity = Vector2.Zero;
                    break;
                case SegmentState.Slide:
                    {
                        extraUpdates = 1;

                        if (attackPhase == 0)
                        {
                            IsGlowing = true;
                            // The shake ramps with the charge: with a warm-up of 1000 ms it is 12
                            // at 500 ms and reaches 24 as the piece is released.
                            ShakeIntensity = 24 * (attackTimer / MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentSlideWarmup));

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentSlideWarmup))
                            {
                                MIRIZOAudioEngine.PlaySound("Segment Slider Release Part", Center);
                                Game1.Camera.Shake(16, 0.85f);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            IsGlowing = true;

                            // Facing right gives +MOVE_SPEED, facing left gives -MOVE_SPEED;
                            // slowed, a speed of 28 becomes 20.3, and the Lerp closes that
                            // fraction of the gap each tick, scaled by time speed.
                            var targetSpeedX = transformVector.X * MOVE_SPEED;
                            if (isSlowed)
                                targetSpeedX *= 0.725f;
                            velocity.X = MathHelper.Lerp(Velocity.X, targetSpeedX, (MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentSlideSpeedLerp) * MIRIZOTimeEngine.TimeSpeed));

                            if (playedSFX == false)
                            {
                                // The fly-by sound fires once, when the centre passes 80% across
                                // the room going left or 20% across going right.
                                if ((Velocity.X < 0 && Center.X < MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f)) ||
                                    (Velocity.X > 0 && Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f)))
                                {
                                    MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by", Center);
                                    playedSFX = true;
                                }
                            }

                            // The pass ends only when the whole piece is more than four tiles
                            // beyond the room edge it is heading for.
                            if ((Velocity.X < 0 && MaxX < BossRoom_MinX - 4 * Game1.TileSize) ||
                                (Velocity.X > 0 && MinX > BossRoom_MaxX + 4 * Game1.TileSize))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            IsGlowing = false;
                            isSlowed = false;

                            Velocity = Vector2.Zero;
                            // The piece stays parked in this phase until Command_Return; Y is
                            // still pinned to the parent row at the end of Update.
                            center.X = -9999; //hide it from the world
                        }

                        break;
                    }
                case SegmentState.Lunge:
                    if (attackPhase == 0)
                    {
                        IsGlowing = true;
                        // Same ramp as the slide but up to 40, growing with the charge.
                        ShakeIntensity = 40 * (attackTimer / MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentLungeWarmup));

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentLungeWarmup))
                        {
                            MIRIZOAudioEngine.PlaySound("Segment Slider Release Part", Center, 1f, -99, true);
                            Game1.Camera.Shake(32, 0.95f);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        extraUpdates = 1;
                        IsGlowing = true;

                        // Set outright each tick rather than eased, so the dash starts at full
                        // speed.
                        velocity.X = transformVector.X * MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentLungeHalfSpeed);

                        // The dash stops when the leading edge crosses 30% of the room going left
                        // or 70% going right; in a room from 0 to 1000 those lines are 300 and
                        // 700.
                        var window_MinX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.3f);
                        var window_MaxX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f);
                        if ((Velocity.X < 0 && MinX < window_MinX) || (Velocity.X > 0 && MaxX > window_MaxX))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        extraUpdates = 1;
                        IsGlowing = false;

                        // Closes 25% of the gap to zero each tick at time speed 1, so 40 becomes
                        // 30, then 22.5; below 10 the hitbox stops being reflectable, and below
                        // 0.1 times time speed the piece is stopped and moves to the next phase.
                        velocity.X = MathHelper.Lerp(Velocity.X, transformVector.X * 0, 0.25f * MIRIZOTimeEngine.TimeSpeed);

                        if (Math.Abs(Velocity.X) < 10)
                            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;

                        if (Math.Abs(Velocity.X) < 0.1f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            velocity.X = 0;
                            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        extraUpdates = 1;
                        IsGlowing = false;

                        // Also reached from Command_TurnAround's phase 999: speed eases toward 30
                        // backward by 15% of the gap per tick, so 0 becomes 4.5, then about 8.3,
                        // and the piece snaps to its rest X once it reaches or passes it in its
                        // direction of travel.
                        velocity.X = MathHelper.Lerp(Velocity.X, transformVector.X * -30, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                        if ((Velocity.X > 0 && Center.X >= parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X) ||
                            (Velocity.X < 0 && Center.X <= parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X))
                        {
                            Game1.Camera.Shake(18, 0.975f);

                            center.X = parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X;
                            Velocity = Vector2.Zero;
                            MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", this.Center, 1f, -99, true);

                            segmentState = SegmentState.Idle;
                            attackPhase = 0;
                            attackTimer = 0;
                        }
                    }
                    break;
                case SegmentState.Reflected:
                    {
                        extraUpdates = 1;
                        IsGlowing = false;

                        // The piece moves back at a fixed 30 in the direction opposite its facing,
                        // with no easing.
                        velocity.X = transformVector.X * -30;

                        if ((Velocity.X > 0 && Center.X >= parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X) ||
                            (Velocity.X < 0 && Center.X <= parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X))
                        {
                            Game1.Camera.Shake(16, 0.975f);

                            center.X = parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).X;
                            Velocity = Vector2.Zero;

                            // The parent learns of the hit only when the piece lands, and receives
                            // the type saved at the moment of the reflect.
                            parent.WasHitByReflectedSegment(preservedReflectType);

                            segmentState = SegmentState.Idle;
                            attackPhase = 0;
                            attackTimer = 0;
                        }

                        break;
                    }
                case SegmentState.Return:
                    {
                        extraUpdates = 1;

                        if (attackPhase == 0)
                        {
                            // Starts at the rest spot, then X is moved five tiles plus half the
                            // width beyond the room side opposite the parent; a parent in the left
                            // half sends the piece to the right of BossRoom_MaxX.
                            center = parent.Center + parent.GetSegmentDefaultOffsetFromCenter(parent.FindIndexOfSegment(this));

                            IsGlowing = true;

                            if (parent.Center.X < BossRoom_CenterX)
                                center.X = BossRoom_MaxX + (5 * Game1.TileSize) + Width / 2;
                            else
                                center.X = BossRoom_MinX - (5 * Game1.TileSize) - Width / 2;

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            // The piece waits 500 ms off screen, glowing, and is re-pinned to that
                            // spot on every tick in case the parent moves.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }

                            IsGlowing = true;

                            if (parent.Center.X < BossRoom_CenterX)
                                center.X = BossRoom_MaxX + (5 * Game1.TileSize) + Width / 2;
                            else
                                center.X = BossRoom_MinX - (5 * Game1.TileSize) - Width / 2;
                        }
                        else
                        {
                            // The speed is fixed rather than eased and points toward the parent's
                            // side: negative when the parent is in the left half.
                            int _segmentReturnHalfSpeed = MIRIZODifficultyEngine.GetValue(B_SegmentSlider._segmentReturnHalfSpeed);
                            velocity.X = _segmentReturnHalfSpeed;
                            if (parent.Center.X < BossRoom_CenterX)
                                velocity.X *= -1;

                            if (playedSFX == false)
                            {
                                if ((Velocity.X < 0 && Center.X < MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f)) ||
                                    (Velocity.X > 0 && Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f)))
                                {
                                    MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by", Center);
                                    playedSFX = true;
                                }
                            }

                            var target_X = parent.Center.X + parent.GetSegmentDefaultOffsetFromCenter(parent.FindIndexOfSegment(this)).X;
                            // Arrival is tested by the parent's side rather than by velocity,
                            // matching the direction chosen above, and the piece snaps exactly
                            // onto the target.
                            if ((parent.Center.X < BossRoom_CenterX && Center.X < target_X) ||
                                (parent.Center.X >= BossRoom_CenterX && Center.X > target_X))
                            {
                                Game1.Camera.Shake(30, 0.975f);

                                center.X = target_X;
                                Velocity = Vector2.Zero;
                                MIRIZOAudioEngine.PlaySound("Segment Slider Part lock into place", this.Center, 1f, -99, true);

                                segmentState = SegmentState.Idle;
                                attackPhase = 0;
                                attackTimer = 0;
                            }
                        }

                        break;
                    }
            }

            base.Update(elapsedTimeMilliseconds);
            // Runs after every state, so Y always follows the parent's row and only X is moved by
            // the states; parent must be set before the first Update, because it is read here
            // without a check.
            center.Y = parent.Center.Y + parent.GetSegmentDefaultOffsetFromCenter(segmentIndex).Y;
            // Moved after the segment's own movement so the reflect hitbox matches this tick's
            // position.
            hb_reflectHelper.Teleport(hitboxPosition);
        }
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // The type is saved and cleared before the checks, so even a reflect that is turned
            // down removes the hitbox's reflect type.
            preservedReflectType = hb_reflectHelper.ReflectType;
            hb_reflectHelper.ReflectType = ReflectType.Unreflectable;

            if (segmentState != SegmentState.Lunge)
                return;

            // A reflect only counts during Lunge and when the difficulty engine judges its
            // direction accurate against the current velocity.
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
                return;

            // Four lag frames give a short hit pause before the piece is sent back at speed 30.
            GameState_Playing.GetInstance().AddLagFrames(4);
            MIRIZOAudioEngine.PlaySound("Segment Slider Big Attack Deflected", Center, 1f, -99, true);

            attackPhase = 0;
            attackTimer = 0;
            segmentState = SegmentState.Reflected;
            velocity.X = transformVector.X * -30;

            base.WasReflected_Perfect(reflectDirection, player);
        }


        /// <summary>
        /// With no live parent this falls back to left, which also sets the sign used by
        /// transformVector.
        /// </summary>
        private bool isFacingRight
        {
            get
            {
                if (parent != null && parent.Alive)
                    return parent.IsFacingRight;
                return false; //default to facing left
            }
        }
        /// <summary>
        /// Only X changes sign, so multiplying speeds and offsets by this mirrors them for the
        /// facing while keeping Y.
        /// </summary>
        private Vector2 transformVector
        {
            get
            {
                if (isFacingRight)
                    return Vector2.One;
                return new Vector2(-1, 1);
            }
        }
        /// <summary>
        /// Offsets are at half scale, so times 4: the head and tail put the hitbox 332 px ahead of
        /// centre in the facing direction, the bends 264, the flat pieces 280 and the middle 292.
        /// </summary>
        private Vector2 hitboxPosition
        {
            get
            {
                if (segmentIndex <= 0 || segmentIndex >= 6)
                    return Center + (new Vector2(83, 0) * 4) * transformVector; //offsets are halfScales, so multiply by 4 for full
                if (segmentIndex == 1 || segmentIndex == 5)
                    return Center + (new Vector2(66, 0) * 4) * transformVector;
                if (segmentIndex == 2 || segmentIndex == 4)
                    return Center + (new Vector2(70, 0) * 4) * transformVector;
                return Center + (new Vector2(73, 0) * 4) * transformVector;
            }
        }
        /// <summary>
        /// animFrameY picks the glowing row; for example, a glowing head reads from y 168 + 70 =
        /// 238.
        /// </summary>
        private Rectangle drawRectangle
        {
            get
            {
                if (segmentIndex <= 0 || segmentIndex >= 6) //head and tail
                    return new Rectangle(0, 168 + (70 * animFrameY), 220, 70);
                if (segmentIndex == 1 || segmentIndex == 5) //bend section
                    return new Rectangle(220, 168 + (40 * animFrameY), 180, 40);
                if (segmentIndex == 2 || segmentIndex == 4) //flat sections
                    return new Rectangle(220, 328 + (40 * animFrameY), 180, 40);

                return new Rectangle(400, 168 + (50 * animFrameY), 192, 50);
            }
        }
        /// <summary>
        /// Uses the same widths and heights as drawRectangle, so the overlay fits the same origin;
        /// the row comes from the hitbox's reflect texture offset.
        /// </summary>
        private Rectangle drawRectangle_reflectOverlay
        {
            get
            {
                if (segmentIndex <= 0 || segmentIndex >= 6) //head and tail
                    return new Rectangle(0, 308 + (70 * hb_reflectHelper.ReflectTextureOffset), 220, 70);
                if (segmentIndex == 1 || segmentIndex == 5) //bend section
                    return new Rectangle(220, 248 + (40 * hb_reflectHelper.ReflectTextureOffset), 180, 40);
                if (segmentIndex == 2 || segmentIndex == 4) //flat segment
                    return new Rectangle(220, 408 + (40 * hb_reflectHelper.ReflectTextureOffset), 180, 40);

                return new Rectangle(400, 268 + (50 * hb_reflectHelper.ReflectTextureOffset), 192, 50);
            }
        }
        /// <summary>
        /// Pieces with index above 3 are turned 180 degrees, and spriteEffects below uses the
        /// opposite flip rule for them.
        /// </summary>
        private float rotationRad
        {
            get
            {
                if (segmentIndex > 3) //right side of the dice
                    return MathHelper.ToRadians(180);
                return 0f; //fall back to default
            }
        }
        private SpriteEffects spriteEffects
        {
            get
            {
                if (segmentIndex > 3) //right side of the dice
                {
                    if (isFacingRight)
                        return SpriteEffects.FlipHorizontally;
                    return SpriteEffects.None;
                }

                if (isFacingRight) //left side of the dice
                    return SpriteEffects.None;
                return SpriteEffects.FlipHorizontally;

            }
        }
        private int animFrameY
        {
            get
            {
                if (IsGlowing)
                    return 1;
                return 0;
            }
        }

        public void SetShakeIntensity(float shakeAmount)
        {
            ShakeIntensity = shakeAmount;
        }

        protected Vector2 drawCenter
        {
            // The vertical part of the shake is multiplied by zero, so pieces shake only sideways
            // plus any flinch offset.
            get { return Center + FlinchVector + new Vector2(ShakeVector.X, ShakeVector.Y * 0); }
        }
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Both layers use drawRectangle's centre as origin and scale 4, so the overlay lines
            // up with the base sprite.
            spriteBatch.Draw(spriteSheet, drawCenter, drawRectangle, Color.White,
                rotationRad, new Vector2(drawRectangle.Width / 2, drawRectangle.Height / 2), 4f, spriteEffects, 0f);
            spriteBatch.Draw(spriteSheet, drawCenter, drawRectangle_reflectOverlay, hb_reflectHelper.ReflectColour,
                rotationRad, new Vector2(drawRectangle.Width / 2, drawRectangle.Height / 2), 4f, spriteEffects, 0f);

            base.Draw(spriteBatch);

            // The reflect hitbox is drawn only while the hitbox cheat flag is set.
            if (MIRIZOCheatEngine.DrawHitboxes)
                hb_reflectHelper.Draw(spriteBatch);
        }

        public void KillMe()
        {
            die(false);
        }
    }
}
