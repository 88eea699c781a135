/*
 * Plays a scripted entrance for a large boss body and then replaces itself with a B_MantisCoreII
 * entity. SetBossRoomDimensions places the body below the room at minimum size. Initialize must
 * run before Update, because it creates the two hand sounds and fills the joint lists. Each Update
 * drives the scrape effects and head bob, then one step of introPhase: a growing camera shake, a
 * rise above the room, growth with a descent that lands the hands, an outward hand slide, and a
 * short delay before spawning the successor and clearing alive. The arm joints are then rebuilt
 * for Draw, and Scale, kept between 3 and 4, sets size, hand spread and brightness.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
    public class B_MantisCoreII_Intro : Boss
    {
        //Graphics objects
        Texture2D spriteSheet;     
        /// <summary>
        /// Looping hand scrape sounds, one per hand. Initialize creates them silent, and every
        /// Update feeds each one its hand's position and movement.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_handMoveL;
        MIRIZOAudioEngine.LoopingCue loopingCue_handMoveR;

        /// <summary>
        /// Current entrance stage, from 0 to 4. Each stage advances it by one and the last stage
        /// removes this entity. introTimer counts milliseconds within a stage and is reset to zero
        /// at every advance.
        /// </summary>
        int introPhase;
        float introTimer;



        /// <summary>
        /// Sized 256 by 256, weightless, and ignoring tiles, entities and all collisions while
        /// invincible, so nothing can push or hurt the body during the entrance.
        /// </summary>
        public B_MantisCoreII_Intro()
            : base()
        {
            Width = 256;
            Height = 256;

            weight = 0.0f;
            collidesWithEntities = false;
            collidesWithTiles = false;

            ignoreAllCollisions = true;
            invincible = true;
        }

        protected override void loadContent()
        {
            // Every Draw call cuts its rectangles from this sheet.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_mantisCore");

            base.loadContent();
        }


        /// <summary>
        /// Rotation of the centre Y sprite. Draw adds another 180 degrees, so this starting value
        /// draws at a full turn.
        /// </summary>
        private float headRotation_Rad = MathHelper.ToRadians(180.0f);

        /// <summary>
        /// Evenly spaced points from each shoulder toward its hand, one per arm joint, rebuilt at
        /// the end of every Update. Draw skips index 0, which lies on the shoulder.
        /// </summary>
        private List<Vector2> hbJointListL = new List<Vector2>();
        private List<Vector2> hbJointListR = new List<Vector2>();

        /// <summary>
        /// Hand centres in world coordinates. Scythes and cores are drawn from them, and the joint
        /// lines run from the shoulders to them.
        /// </summary>
        private Vector2 handPositionL = Vector2.Zero;
        private Vector2 handPositionR = Vector2.Zero;

        /// <summary>
        /// Backing value of Scale. Assign it only through the Scale setter, which keeps it between
        /// 3 and 4.
        /// </summary>
        private Single scale = 4.0f;


        /// <summary>
        /// Resting head height, 45 percent of the way from BossRoom_MinY to BossRoom_MaxY. A room
        /// from 0 to 1000 gives 450.
        /// </summary>
        private float HEAD_DEFAULT_POSITION_Y
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.45f);
            }
        }
        /// <summary>
        /// Resting hand height at 55 percent, which is 550 in the same room. A hand at or beyond it
        /// counts as grounded for the scrape effects, and reaching it ends the descent.
        /// </summary>
        private float SCYTHE_DEFAULT_POSITION_Y
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.55f);
            }
        }

        /// <summary>
        /// Final hand X positions at 5 and 95 percent of the room width. A room from 0 to 2000
        /// gives 100 and 1900.
        /// </summary>
        private float SCYTHE_L_DEFAULT_POSITION_X
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f);
            }
        }
        private float SCYTHE_R_DEFAULT_POSITION_X
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.95f);
            }
        }




        /// <summary>
        /// Puts the body 640 beyond the room's bottom edge at minimum scale, with the hands 500 to
        /// each side and 250 lower. Phase 0 of Update repeats this placement every frame until its
        /// shake ends.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            Scale = SCALE_MIN;
            center = new Vector2(BossRoom_CenterX, BossRoom_MaxY + 640);

            //Set default hand positions
            handPositionL.X = Center.X - 500;
            handPositionL.Y = Center.Y + 250;
            handPositionR.X = Center.X + 500;
            handPositionR.Y = Center.Y + 250;
        }

        /// <summary>
        /// Update writes the joints by index, so the lists must already hold JOINTS_PER_ARM
        /// entries; an empty list would throw. Clearing first keeps the count fixed if Initialize
        /// runs again.
        /// </summary>
        public override void Initialize()
        {
            //Instantiate 3D audio tracking sounds
            loopingCue_handMoveL = MIRIZOAudioEngine.CreateLoopingCue(
                "Mantis Core MK2 Left Hand Loop", 0.0f, 0.0f);
            loopingCue_handMoveR = MIRIZOAudioEngine.CreateLoopingCue(
                "Mantis Core MK2 Right Hand Move Loop", 0.0f, 0.0f);

   
            hbJointListL.Clear();
            hbJointListR.Clear();
            for (int n = 0; n < B_MantisCoreII.JOINTS_PER_ARM; n++)
            {
                hbJointListL.Add(Vector2.One);
                hbJointListR.Add(Vector2.One);
            }

            // Stage and timer are reset so a repeated Initialize replays the entrance. Phase 0
            // re-pins the body and hands itself, so their positions need no reset here.
            headRotation_Rad = MathHelper.ToRadians(180.0f);

            introPhase = 0;
            introTimer = 0.0f;

            base.Initialize();
        }




        /// <summary>
        /// Milliseconds of scraping since each hand's last debris particle, and each hand's X from
        /// the previous Update, used to measure its horizontal travel per frame.
        /// </summary>
        private float fxTimerL;
        private float fxTimerR;
        private float previousLeftHandX;
        private float previousRightHandX;

        /// <summary>
        /// Vertical bob offset and its velocity. Draw adds the offset to the body, heads and
        /// weighted arm joints.
        /// </summary>
        private float headBobOffsetY = 0.0f;
        private float headBobVelocityY = 0.0f;

        private Vector2 HeadBobOffsetVector
        {
            get
            {
                return new Vector2(0.0f, headBobOffsetY);
            }
        }
        /// <summary>
        /// Runs the scrape effects, head bob and current stage, then base.Update, then rebuilds the
        /// arm joints. The joints are built last so Draw sees shoulders and hands from this frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {

            //Left
            float leftHandMovementInNegativeXDir = Math.Abs(previousLeftHandX - handPositionL.X);
            // A hand scrapes only when it is at ground height and has moved more than 4 pixels,
            // scaled by time speed, since the last frame. This mostly happens while the landed
            // hands slide outward in phase 3. While scraping, the cue plays at full volume and a
            // debris particle spawns on the floor under the hand every 48 ms of accumulated time.
            if (handPositionL.Y >= SCYTHE_DEFAULT_POSITION_Y &&
                leftHandMovementInNegativeXDir > 4.0f * MIRIZOTimeEngine.TimeSpeed)
            {
                //Sound
                loopingCue_handMoveL.Volume = 1.0f;

                //Particles
                fxTimerL += elapsedTimeMilliseconds;
                if (fxTimerL >= 48.0f)
                {
                    B_MantisCoreII.MakeParticle_Debris(new Vector2(handPositionL.X, BossRoom_MaxY));
                    fxTimerL = 0.0f;
                }
            }
            else
            {
                //Sound
                loopingCue_handMoveL.Volume = MathHelper.Lerp(loopingCue_handMoveL.Volume, 0.0f, 0.075f);
                // Once scraping stops, the volume eases 7.5 percent toward zero each frame, so the
                // sound fades out rather than cutting off. Resetting the timer makes a new scrape
                // wait a full 48 ms before its first particle.
                fxTimerL = 0.0f;
            }
            // The cue tracks the hand every frame, loud or fading. The second argument is four
            // times this frame's horizontal travel.
            loopingCue_handMoveL.Update(handPositionL, leftHandMovementInNegativeXDir * 4.0f, loopingCue_handMoveL.Volume, 15.0f);
            // Stored after the check so the next frame measures movement since this one.
            previousLeftHandX = handPositionL.X;


            //Right
            float rightHandMovementInPositiveXDir = Math.Abs(previousRightHandX - handPositionR.X);
            // Same rules and numbers as the left hand.
            if (handPositionR.Y >= SCYTHE_DEFAULT_POSITION_Y &&
                rightHandMovementInPositiveXDir > 4.0f * MIRIZOTimeEngine.TimeSpeed)
            {
                //Sound
                loopingCue_handMoveR.Volume = 1.0f;

                //Particles
                fxTimerR += elapsedTimeMilliseconds;
                if (fxTimerR >= 48.0f)
                {
                    B_MantisCoreII.MakeParticle_Debris(new Vector2(handPositionR.X, BossRoom_MaxY));
                    fxTimerR = 0.0f;
                }
            }
            else
            {
                //Sound
                loopingCue_handMoveR.Volume = MathHelper.Lerp(loopingCue_handMoveR.Volume, 0.0f, 0.075f);
                fxTimerR = 0.0f;
            }
            loopingCue_handMoveR.Update(handPositionR, rightHandMovementInPositiveXDir * 4.0f, loopingCue_handMoveR.Volume, 15.0f);
            previousRightHandX = handPositionR.X;




            //Head bob

            MIRIZOStyleEngine.Persist();

            // Velocity gains 1.25 per frame, clamped to ±10. Whenever the offset reaches zero or
            // more, velocity is kicked back to -3.5. At time speed 1 from rest, the offset goes
            // 1.25 (kick), then -1.0, -2.0, -1.75, -0.25, then 2.5 (kick again). The result is a
            // cycle of about five frames between roughly -2 and 2.5.
            headBobVelocityY = MathHelper.Clamp(headBobVelocityY += 1.25f * MIRIZOTimeEngine.TimeSpeed, -10.0f, 10.0f);
            headBobOffsetY += headBobVelocityY * MIRIZOTimeEngine.TimeSpeed;
            if (headBobOffsetY >= 0.0f)
            {
                headBobVelocityY = -3.5f;
            }


            //INTRO PHASES
            if (introPhase == 0)
            {
                //Initial state set
                Scale = SCALE_MIN;
                // Phase 0 re-pins the body and hands to the start spot every frame, so nothing
                // moves until the shake ends.
                center = new Vector2(BossRoom_CenterX, BossRoom_MaxY + 640);                            //Start at bottom-center
                handPositionL.X = Center.X - 500;
                handPositionL.Y = Center.Y + 250;
                handPositionR.X = Center.X + 500;
                handPositionR.Y = Center.Y + 250;

                //Shake screen and play audio
                float introLength = 1000.0f;                                                            //Easily change intro length (in milliseconds) by altering this variable.
                introTimer += elapsedTimeMilliseconds;
                // Shake strength rises with the timer from 0 toward 32 at introLength; at 500 ms
                // it is 16.
                Game1.Camera.Shake((introTimer / introLength) * 32.0f, 0.95f);

                // On advancing, the timer resets to zero and any time past introLength is dropped.
                if (introTimer >= introLength)
                {
                    //Play audio
                    MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Appear Yell STEREO");

                    //Proceed
                    introTimer = 0.0f;
                    introPhase++;
                }
            }
            else if (introPhase == 1)
            {
                // approxX lies 1200 less than BossRoom_MaxY and is where the head heads. hyX is
                // 900 less again and is the hands' target.
                float approxX = BossRoom_MaxY - 1200;                                                   //Go to this Y coordinate
                float hyX = approxX - 900.0f;                                                           //Hover at this Y coordinate
                // Each frame the head closes 10 percent of its gap and the hands 20 percent,
                // capped at 64 and 80 before the time-speed factor. Starting from BossRoom_MaxY +
                // 640, the head is 1840 away, so its 184 step is capped and it climbs 64 per frame
                // until it is within 640.
                float movementClampAmount = 64.0f;                                                      //Towards Hover Y (bobbing motion)

                //Head position judgment
                center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, approxX, 0.1f) - Center.Y, -movementClampAmount, movementClampAmount) * MIRIZOTimeEngine.TimeSpeed;

                //Hand position judgment
                handPositionL.Y += MathHelper.Clamp(MathHelper.Lerp(handPositionL.Y, hyX, 0.2f) - handPositionL.Y, -movementClampAmount * 1.25f, movementClampAmount * 1.25f) * MIRIZOTimeEngine.TimeSpeed;
                handPositionR.Y += MathHelper.Clamp(MathHelper.Lerp(handPositionR.Y, hyX, 0.2f) - handPositionR.Y, -movementClampAmount * 1.25f, movementClampAmount * 1.25f) * MIRIZOTimeEngine.TimeSpeed;

                //Scale up as necessary
                if (Math.Abs(Center.Y - approxX) <= 128.0f * MIRIZOTimeEngine.TimeSpeed)
                {
                    //Scale up
                    Scale += 0.025f * MIRIZOTimeEngine.TimeSpeed;

                    //Set hand positions
                    handPositionL.X = MathHelper.Lerp(Center.X - 500, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f), ScaledAmount);
                    // Within 128 of the target, the body grows 0.025 per frame. The hands spread
                    // from 500 beside the centre toward 20 and 80 percent of the room width, in
                    // step with ScaledAmount; at Scale 3.5 each hand sits halfway between.
                    handPositionR.X = MathHelper.Lerp(Center.X + 500, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), ScaledAmount);

                    // Phase 2 starts once the head is within 8 of its target. Scale need not have
                    // reached 4 by then, so growth continues there.
                    if (Math.Abs(Center.Y - approxX) <= 8.0f * MIRIZOTimeEngine.TimeSpeed)
                    {
                        //Hover above the whole room

                        //Proceed
                        introPhase++;
                        introTimer = 0.0f;
                    }
                }
            }
            else if (introPhase == 2)
            {
                //Scale up to max
                Scale += 0.05f * MIRIZOTimeEngine.TimeSpeed;
                // Growth runs at twice the previous rate, capped at 4 by the Scale setter. The
                // hands' X stays tied to ScaledAmount, so they end at 20 and 80 percent of the
                // width.
                handPositionL.X = MathHelper.Lerp(Center.X - 500, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f), ScaledAmount);
                handPositionR.X = MathHelper.Lerp(Center.X + 500, MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), ScaledAmount);


                //Descend downward
                float descentSpeed = 160.0f;
                // The head eases toward its resting height while both hands fall 176 per frame
                // (160 × 1.1). Each fall is capped 16 past the ground line.
                center.Y = MathHelper.Lerp(Center.Y, HEAD_DEFAULT_POSITION_Y, 0.2f * MIRIZOTimeEngine.TimeSpeed);//All the way to middle
                handPositionL.Y = MathHelper.Clamp(handPositionL.Y + descentSpeed * 1.1f * MIRIZOTimeEngine.TimeSpeed, -999.0f, SCYTHE_DEFAULT_POSITION_Y + 16.0f);
                handPositionR.Y = MathHelper.Clamp(handPositionR.Y + descentSpeed * 1.1f * MIRIZOTimeEngine.TimeSpeed, -999.0f, SCYTHE_DEFAULT_POSITION_Y + 16.0f);

                // Landing fires when either hand reaches the ground line. Both hands are snapped
                // to it and Scale to 4, so the landing pose is exact even if the drop overshot or
                // growth was unfinished. Debris bursts spawn on the floor under each hand, with a
                // sound and a shake of 96.
                if (handPositionL.Y >= SCYTHE_DEFAULT_POSITION_Y ||
                    handPositionR.Y >= SCYTHE_DEFAULT_POSITION_Y)
                {
                    //Limit scale
                    Scale = 4.0f;

                    //Limit hands
                    handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y;
                    handPositionR.Y = SCYTHE_DEFAULT_POSITION_Y;

                    //Land!

                    //Particles
                    B_MantisCoreII.MakeParticle_DebrisBurst(new Vector2(handPositionL.X, BossRoom_MaxY));
                    B_MantisCoreII.MakeParticle_DebrisBurst(new Vector2(handPositionR.X, BossRoom_MaxY));

                    //Play impact sound
                    MIRIZOAudioEngine.PlaySound("Mantis Core MK2 LAND STEREO");

                    //Big shake
                    Game1.Camera.Shake(96.0f, 0.96f);


                    //Proceed
                    introPhase++;
                    introTimer = 0.0f;
                }
            }
            else if (introPhase == 3)
            {
                //Head position judgment
                center.Y = MathHelper.Lerp(Center.Y, HEAD_DEFAULT_POSITION_Y, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                //Hand position judgment
                handPositionL.X = MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                // Phase 3 slides the landed hands toward 5 and 95 percent of the width, closing 10
                // percent of the gap per frame. Since they sit on the ground line and move
                // quickly, the scrape sound and debris above run during this slide.
                handPositionR.X = MathHelper.Lerp(handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // Only the left hand's gap is tested. When it falls under 4, both hands are
                // snapped to their final X and the stage advances.
                if (Math.Abs(handPositionL.X - SCYTHE_L_DEFAULT_POSITION_X) < 4.0f * MIRIZOTimeEngine.TimeSpeed)
                {
                    //Limit handpositions
                    handPositionL.X = SCYTHE_L_DEFAULT_POSITION_X;
                    handPositionR.X = SCYTHE_R_DEFAULT_POSITION_X;

                    //Proceed
                    introPhase++;
                    introTimer = 0.0f;
                }
            }
            else
            {
                //Head position judgment
                center.Y = MathHelper.Lerp(Center.Y, HEAD_DEFAULT_POSITION_Y, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                //Delay, then proceed to real boss fight
                introTimer += elapsedTimeMilliseconds;

                // In the last stage the head keeps settling, and the successor is created after
                // 800 ms.
                if (introTimer >= 800.0f)
                {
                    //Mute hand move audio, in case they were still audible
                    loopingCue_handMoveL.Volume = 0.0f;
                    // Both scrape cues are silenced before this entity is removed, so no scrape
                    // carries across the handover.
                    loopingCue_handMoveR.Volume = 0.0f;

                    //Proceed to next Boss!
                    B_MantisCoreII newB = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII>(Center, Vector2.Zero);
                    newB.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(newB);

                    //Play HP bar sound
                    MIRIZOAudioEngine.PlaySound("Mantis Core MK2 HP bar appear");

                    //Delete this boss!
                    alive = false;
                }
            }





            // base.Update runs after the stage logic and before the joints are rebuilt.
            base.Update(elapsedTimeMilliseconds);

            //Shader point calculation
            {
                // Joint j lies j steps along the straight line from shoulder to hand, where a step
                // is the span divided by JOINTS_PER_ARM. Index 0 is the shoulder, and the last
                // joint stops one step short of the hand. With a count of 5 and a 500-pixel span,
                // the joints sit at 0, 100, 200, 300 and 400.
                Vector2 normalPointL = MIRIZOUtility.NormalizedVectorFacingTarget(ShoulderL_Position, handPositionL);
                {
                    Vector2 startPoint = ShoulderL_Position;
                    {
                        float distanceBetweenPoints_between_startAndEnd = (startPoint - handPositionL).Length() / B_MantisCoreII.JOINTS_PER_ARM;
                        for (int j = 0; j < B_MantisCoreII.JOINTS_PER_ARM; j++)
                        {
                            hbJointListL[j] = startPoint + (normalPointL * distanceBetweenPoints_between_startAndEnd * (float)j);
                        }


                        // The left arm's direction variable is reused for the right arm.
                        normalPointL = MIRIZOUtility.NormalizedVectorFacingTarget(ShoulderR_Position, handPositionR);
                        startPoint = ShoulderR_Position;
                        distanceBetweenPoints_between_startAndEnd = (startPoint - handPositionR).Length() / B_MantisCoreII.JOINTS_PER_ARM;
                        for (int j = 0; j < B_MantisCoreII.JOINTS_PER_ARM; j++)
                        {
                            hbJointListR[j] = startPoint + (normalPointL * distanceBetweenPoints_between_startAndEnd * (float)j);
                        }
                    }
                }
            }
        }





        /// <summary>
        /// Scale stays between these bounds, and ScaledAmount maps that range onto 0 to 1.
        /// </summary>
        private float SCALE_MIN
        {
            get
            {
                return 3.0f;
            }
        }
        private float SCALE_MAX
        {
            get
            {
                return 4.0f;
            }
        }
        /// <summary>
        /// Grey level range for DrawColor: dimmer at small scale, full at largest.
        /// </summary>
        private float BRIGHTNESS_MIN
        {
            get
            {
                return 128.0f;
            }
        }
        private float BRIGHTNESS_MAX
        {
            get
            {
                return 255.0f;
            }
        }

        private float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }
        /// <summary>
        /// Scale 3.5 gives 0.5.
        /// </summary>
        private float ScaledAmount
        {
            get
            {
                //Reverse lerp = how far are we from point A to B!
                return (Scale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }
        /// <summary>
        /// Brightness runs from 128 at Scale 3 to 255 at Scale 4. Scale 3.5 gives 191.5, which
        /// DrawColor's byte cast truncates to 191.
        /// </summary>
        private float drawBrightness
        {
            get
            {
                return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0.0f, 1.0f));
            }
        }
        protected Color DrawColor
        {
            get
            {
                return new Color((byte)drawBrightness, (byte)drawBrightness, (byte)drawBrightness);
            }
        }


        /// <summary>
        /// Sets how much of the bob and flinch a joint follows. Indices 0 and 1 take all of it, 2
        /// to 5 fall off by 0.2 each, and higher indices take none. The weight is then multiplied
        /// by Scale / 4, so at Scale 3 index 3 gives 0.6 × 0.75 = 0.45.
        /// </summary>
        private float getArmJointOffsetModifier(int index)
        {
            float baseOffset = 0.0f;

            if (index <= 1)
            {
                baseOffset = 1.0f;
            }
            else if (index == 2)
            {
                baseOffset = 0.8f;
            }
            else if (index == 3)
            {
                baseOffset = 0.6f;
            }
            else if (index == 4)
            {
                baseOffset = 0.4f;
            }
            else if (index == 5)
            {
                baseOffset = 0.2f;
            }


            return (baseOffset * (Scale / 4.0f));
        }


        //Sprite point definitions
        private Vector2 BodyPosition
        {
            // Sprite anchor points are full-size (Scale 4) pixel offsets multiplied by Scale / 4.
            // At Scale 3 the body sits 192 from Center instead of 256.
            get
            {
                return Center + (new Vector2(0, 256) * (Scale / 4.0f));
            }
        }


        /// <summary>
        /// Shoulders hold the two head sprites and start each arm's joint line, 256 to each side
        /// and 64 up at full size.
        /// </summary>
        private Vector2 ShoulderL_Position
        {
            get
            {
                return Center + (new Vector2(-256, -64) * (Scale / 4.0f));
            }
        }
        private Vector2 ShoulderR_Position
        {
            get
            {
                return Center + (new Vector2(256, -64) * (Scale / 4.0f));
            }
        }


        private Vector2 ScytheL_Position
        {
            get
            {
                return handPositionL + (new Vector2(0, 448) * (Scale / 4.0f));
            }
        }
        private Vector2 ScytheR_Position
        {
            get
            {
                return handPositionR + (new Vector2(0, 448) * (Scale / 4.0f));
            }
        }
        /// <summary>
        /// Cores sit 48 above each hand at full size.
        /// </summary>
        private Vector2 CoreL_Position
        {
            get
            {
                return handPositionL + (new Vector2(0, -48) * (Scale / 4.0f));
            }
        }
        private Vector2 CoreR_Position
        {
            get
            {
                return handPositionR + (new Vector2(0, -48) * (Scale / 4.0f));
            }
        }



        /// <summary>
        /// Draws the body at 62.5 percent of DrawColor, a head at each shoulder, and the centre Y
        /// piece. It then draws the arm joints, scythes and cores from the state Update left,
        /// followed by the base draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Main body pieces
            {
                //Sprite 8 bodyAlt
                spriteBatch.Draw(spriteSheet,
                    BodyPosition + HeadBobOffsetVector, new Rectangle(192, 192, 110, 144), new Color((byte)(DrawColor.R * 0.625f), (byte)(DrawColor.G * 0.625f), (byte)(DrawColor.B * 0.625f)), 0.0f, new Vector2(55, 72), Scale, SpriteEffects.None, 0.0f);



                //Sprite 0 main head
                spriteBatch.Draw(spriteSheet, ShoulderL_Position + HeadBobOffsetVector, new Rectangle(192, 0, 112, 112),
                    DrawColor, 0.0f, new Vector2(56, 56), Scale, SpriteEffects.None, 0.0f);
                // The right head is the same sprite flipped horizontally.
                spriteBatch.Draw(spriteSheet, ShoulderR_Position + HeadBobOffsetVector, new Rectangle(192, 0, 112, 112),
                    DrawColor, 0.0f, new Vector2(56, 56), Scale, SpriteEffects.FlipHorizontally, 0.0f);


                //Sprite 1 Y Shape
                spriteBatch.Draw(spriteSheet, Center + HeadBobOffsetVector, new Rectangle(0, 0, 112, 112), DrawColor,
                    headRotation_Rad + MathHelper.ToRadians(180.0f), new Vector2(56, 56), Scale, SpriteEffects.None, 0.0f);
            }



            //Arm pieces
            {
                //Sprite 7 handFrame
                for (int i = 1; i < hbJointListL.Count; i++)
                {
                    // Joint 0 is skipped because it sits on the shoulder. Each other joint is
                    // offset by the bob and flinch times getArmJointOffsetModifier, so joints near
                    // the shoulder sway with the body and those nearer the hand barely move.
                    // Joints are drawn at 87.5 percent of Scale.
                    spriteBatch.Draw(spriteSheet,
                        hbJointListL[i] + ((HeadBobOffsetVector + FlinchVector) * getArmJointOffsetModifier(i)), new Rectangle(192, 112, 70, 70), DrawColor, 0.0f, new Vector2(35, 35), Scale * 0.875f, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(spriteSheet,
                        hbJointListR[i] + ((HeadBobOffsetVector + FlinchVector) * getArmJointOffsetModifier(i)), new Rectangle(192, 112, 70, 70), DrawColor, 0.0f, new Vector2(35, 35), Scale * 0.875f, SpriteEffects.None, 0.0f);
                }


                //Sprite 2 scythe
                spriteBatch.Draw(spriteSheet, handPositionL, new Rectangle(112, 0, 80, 300), DrawColor, 0.0f, new Vector2(40.0f, 40.0f), Scale, SpriteEffects.None, 0.0f);
                // The scythe origin (40, 40) is near the top of its 80 by 300 region, so most of
                // the blade lies below the hand point in sprite space. The right scythe is
                // mirrored.
                spriteBatch.Draw(spriteSheet, handPositionR, new Rectangle(112, 0, 80, 300), DrawColor, 0.0f, new Vector2(40.0f, 40.0f), Scale, SpriteEffects.FlipHorizontally, 0.0f);

                //Sprite 6 core
                spriteBatch.Draw(spriteSheet,
                    CoreL_Position, new Rectangle(262, 112, 40, 40), DrawColor, 0.0f, new Vector2(20, 20), Scale, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(spriteSheet,
                    CoreR_Position, new Rectangle(262, 112, 40, 40), DrawColor, 0.0f, new Vector2(20, 20), Scale, SpriteEffects.None, 0.0f);



            }

            // Base drawing runs after all boss pieces.
            base.Draw(spriteBatch);
        }
    }
}
