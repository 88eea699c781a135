/*
 * Plays the closing death sequence of a blob-based boss as a scripted series of numbered phases
 * instead of a fight. The constructor and Initialize build the boss and a fresh set of blobs, and
 * SetAnimations then copies the pose and per-blob state handed over from B_BattalionII. Each
 * Update steps every blob, advances the single attackPhase counter (0 to 6) with attackTimer
 * timing each phase, and finally calls die. Draw renders the current form and then the blobs, all
 * from one sprite sheet loaded in loadContent. The private BlobInfo class holds each blob's own
 * steering, animation and fade state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_BattalionII_Outro : Boss
    {
        #region Sprite Sheet
        private Texture2D spriteSheet;
        public Texture2D SpriteSheet
        {
            get { return spriteSheet; }
        }
        protected override void loadContent()
        {
            // The sheet is loaded before base.loadContent runs, so every Draw call below can use
            // spriteSheet.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");

            base.loadContent();
        }
        #endregion

        #region Set Animations
        /// <summary>
        /// Created in Initialize and updated every frame in Update; its Volume rises during the
        /// early phases and is set to 0 at the final death.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_deathSound;
        /// <summary>
        /// Copies the hand-off state from the fighting boss: form, frame, scale, rotation and flip
        /// are always taken, but blob state is copied only when the position list, the velocity
        /// list and blobList all hold at least BLOB_COUNT entries. Initialize must run first,
        /// because it fills blobList; if it has not, the early return leaves the blobs where they
        /// were.
        /// </summary>
        public void SetAnimations(B_BattalionII.BattalionState activeForm, int animFrameX, 
            float drawScale, float rotationRad, float rotationSpeedRad,
            List<Vector2> positionList, List<Vector2> velocityList, List<Vector2> targetCenterList, List<float> alphaList,
            SpriteEffects spriteEffects)
        {
            ActiveForm = activeForm;

            this.animFrameX = animFrameX;
            this.drawScale = drawScale;
            this.rotationRad = rotationRad;
            this.rotationSpeedRad = rotationSpeedRad;
            this.spriteEffects = spriteEffects;

            //Get blob positions
            if (positionList.Count < B_BattalionII.BLOB_COUNT ||
                velocityList.Count < B_BattalionII.BLOB_COUNT ||
                blobList.Count < B_BattalionII.BLOB_COUNT)
                return;
            
            for (int i = 0; i < B_BattalionII.BLOB_COUNT; i++)
            {
                blobList[i].Center = positionList[i];
                blobList[i].Velocity = velocityList[i];
                blobList[i].TargetCenter = targetCenterList[i];
                blobList[i].Alpha = alphaList[i];
            }
        }

        /// <summary>
        /// Only sets each blob's TargetRadius; BlobInfo.Update then steers each blob toward a point
        /// on a ring of this radius.
        /// </summary>
        private void allBlobs_SetRadius(float blobRadius)
        {
            foreach (BlobInfo b in blobList)
            {
                b.TargetRadius = blobRadius;
            }
        }
        /// <summary>
        /// Takes the boss Center at the moment of the call, so blobs do not follow later moves;
        /// phase 2 calls it again after it moves the boss.
        /// </summary>
        private void allBlobs_FollowMe()
        {
            foreach (BlobInfo b in blobList)
            {
                b.TargetCenter = Center;
            }
        }
        #endregion

        #region Blob Info


        /// <summary>
        /// One orbiting blob. Each blob steers toward a point on a ring around targetCenter, picks
        /// a new point on the far side whenever it gets close, fades through Alpha and draws a
        /// 4-frame animation with its own random size and grey tint.
        /// </summary>
        private class BlobInfo
        {
            Vector2 targetCenter = Vector2.Zero;
            Vector2 center = Vector2.Zero;
            Vector2 velocity = Vector2.Zero;

            /// <summary>
            /// Angle of the ring point in degrees; at 0 the point lies straight above targetCenter.
            /// </summary>
            float targetPosition_RotDeg;
            float targetRadius;
            float animTimer;
            int animFrameX;
            float lerpSpeed = 1;
            float scale = 4;
            float alpha = 255;

            Color drawColour = Color.White;

            #region Init
            public BlobInfo()
            {
                // Random values keep blobs out of step: scale comes out between 3.50 and 4.09, and
                // the tint grey between 192 and 254 on each channel.
                lerpSpeed = (float)Game1.RandomNumber.Next(40, 100) * 0.001f;

                targetPosition_RotDeg = (float)Game1.RandomNumber.Next((int)0, 360);
                targetRadius = 256;
                
                animTimer = (float)Game1.RandomNumber.Next(0, 100);
                animFrameX = Game1.RandomNumber.Next(0, 4);

                scale = (float)Game1.RandomNumber.Next(350, 410) * 0.01f;

                int c = Game1.RandomNumber.Next(192, 255);
                drawColour = new Color(c, c, c);
            }

            public Vector2 TargetCenter
            {
                get { return targetCenter; }
                set { targetCenter = value; }
            }
            public float TargetRadius
            {
                get { return targetRadius; }
                set { targetRadius = value; }
            }
            private Vector2 TargetPosition
            {
                get
                {
                    // Rotates (0, -TargetRadius) about the Z axis by the angle and adds it to
                    // targetCenter. With radius 256 at 90 degrees this gives targetCenter + (256,
                    // 0), a point directly to the right.
                    return targetCenter + Vector2.Transform(new Vector2(0, -TargetRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(targetPosition_RotDeg)));
                }
            }
            /// <summary>
            /// Adds 180 to 224 degrees so the new point is roughly across the ring. For example,
            /// 300 + 200 = 500, which wraps to 140. One wrap is enough because the angle starts
            /// inside 0 to 360.
            /// </summary>
            private void getNewTargetPosition()
            {
                targetPosition_RotDeg += 180 + Game1.RandomNumber.Next(0, 45);

                if (targetPosition_RotDeg > 360)
                    targetPosition_RotDeg -= 360;
                if (targetPosition_RotDeg < 0)
                    targetPosition_RotDeg += 360;
            }

            /// <summary>
            /// Top speed per axis, used by the velocity clamps in Update and the burst speed.
            /// </summary>
            public int MOVE_SPEED { get { return 20; } }
            public Vector2 Center { get { return center; } set { center = value; } }
            public Vector2 Velocity { get { return velocity; } set { velocity = value; } }

            /// <summary>
            /// Places the blob at a random offset of up to TargetRadius from the given centre, with
            /// a random velocity, and makes it fully visible.
            /// </summary>
            public void Initialize(Vector2 targetCenter)
            {
                targetPosition_RotDeg = (float)Game1.RandomNumber.Next((int)0, 360);
                this.TargetCenter = targetCenter;
                center = this.TargetCenter + MIRIZOUtility.GetRandomVector2() * (float)Game1.RandomNumber.Next((int)0, (int)TargetRadius);
                Velocity = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(-MOVE_SPEED, MOVE_SPEED);

                Alpha = 255;
            }
            #endregion
            #region Bursting
            /// <summary>
            /// Sets Alpha to 255, which marks the blob as already burst for the checks in the outro
            /// phases. The blob restarts at burstFrom and heads toward a new random ring point at
            /// 1.25 × 20 = 25, but the next Update clamps each axis back to ±20.
            /// </summary>
            public void Burst(Vector2 burstFrom)
            {
                Alpha = 255;
                targetPosition_RotDeg = (float)Game1.RandomNumber.Next((int)0, 360);
                targetCenter = burstFrom;
                center = TargetCenter;

                Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetPosition) * (float)MOVE_SPEED * 1.25f;
            }

            /// <summary>
            /// Blends the velocity 10 percent of the way toward a speed-20 velocity aimed at
            /// TargetCenter.
            /// </summary>
            public void PullIn()
            {
                Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.NormalizedVectorFacingTarget(Center, TargetCenter) * (float)MOVE_SPEED, 0.10f);
            }
            #endregion

            #region Update

            /// <summary>
            /// Steering changes each axis by 3 per frame toward the ring point and clamps it to
            /// ±20, so a reversal takes several frames and the blob swings past its target.
            /// Movement is scaled by the global TimeSpeed, but elapsedTimeMilliseconds drives only
            /// the animation.
            /// </summary>
            public void Update(float elapsedTimeMilliseconds)
            {
                if (Center.X < TargetPosition.X)
                    velocity.X = MathHelper.Clamp(Velocity.X + 3, -MOVE_SPEED, MOVE_SPEED);
                else
                    velocity.X = MathHelper.Clamp(Velocity.X - 3, -MOVE_SPEED, MOVE_SPEED);

                if (Center.Y < TargetPosition.Y)
                    velocity.Y = MathHelper.Clamp(Velocity.Y + 3, -MOVE_SPEED, MOVE_SPEED);
                else
                    velocity.Y = MathHelper.Clamp(Velocity.Y - 3, -MOVE_SPEED, MOVE_SPEED);

                center += velocity * MIRIZOTimeEngine.TimeSpeed;

                // Once the blob is within 20 units of its ring point it picks a new point across
                // the ring, which keeps blobs crossing back and forth.
                if ((center - TargetPosition).Length() < MOVE_SPEED)
                {
                    getNewTargetPosition();
                }

                //Animate
                animTimer += elapsedTimeMilliseconds;
                // Integer division gives a frame every 62 ms. The four frames 0 to 3 then wrap,
                // and the leftover time is dropped when the timer resets.
                if (animTimer >= 1000/16)
                {
                    animFrameX++;
                    if (animFrameX > 3)
                        animFrameX = 0;

                    animTimer = 0;
                }
            }

            public float Alpha
            {
                get { return alpha; }
                // Clamped so that the byte cast in Draw never wraps.
                set { alpha = MathHelper.Clamp(value, 0, 255); }
            }

            /// <summary>
            /// The sprite faces right only while moving right; zero or negative X velocity flips
            /// it.
            /// </summary>
            private SpriteEffects spriteEffects
            {
                get
                {
                    if (velocity.X > 0)
                        return SpriteEffects.None;

                    return SpriteEffects.FlipHorizontally;
                }
            }
            #endregion

            #region Draw

            /// <summary>
            /// Fully faded blobs are skipped. Frames are 40×40 cells from x = 400 on row 372, drawn
            /// around their centre at the blob's own scale.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet, Vector2 offsetVector)
            {
                if (Alpha <= 0)
        return;

                spriteBatch.Draw(spriteSheet,
                    Center + offsetVector,
                    new Rectangle(400 + animFrameX * 40, 372, 40, 40),
                    new Color((int)drawColour.R, (int)drawColour.G, (int)drawColour.B, (int)(byte)Alpha),
                    0,
                    new Vector2(20, 20),
                    scale,
                    spriteEffects,
                    0f);
            }
            #endregion
        }
        #endregion

        #region Vars, Constants and Accessors
        /// <summary>
        /// Which body sprite DrawActiveForm draws and how the idle animation behaves; set only
        /// through SetAnimations.
        /// </summary>
        private B_BattalionII.BattalionState activeForm = B_BattalionII.BattalionState.Transition;

        List<BlobInfo> blobList = new List<BlobInfo>();

        private int animFrameX = 0;
        private int blinkFrameX = 0;

        private float animTimer = 0;
        private float blinkAnimTimer = 0;

        private float drawScale = 4;
        private float particleTimer = 0;
        float rotationRad = 0;
        SpriteEffects spriteEffects = SpriteEffects.None;

        /// <summary>
        /// Body draw position. It includes the flinch and shake offsets, while the blobs receive
        /// only ShakeVector.
        /// </summary>
        private Vector2 drawCenter
        {
            get
            {
                return Center + FlinchVector + ShakeVector;
            }
        }
        private B_BattalionII.BattalionState ActiveForm
        {
            get { return activeForm; }
            set { activeForm = value; }
        }
        #endregion
        #region Animation
        private float rotationSpeedRad;
        /// <summary>
        /// Moves to the next frame once per 1000 / FPS ms, using integer division: 50 ms at 20 FPS
        /// and 62 ms at 16. Any frame outside minFrame..maxFrame snaps back to minFrame, so 0..4
        /// loops as 0,1,2,3,4,0.
        /// </summary>
        private void genericAnimate(float elapsedTimeMilliseconds, int minFrame, int maxFrame, int FPS)
        {
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 1000 / FPS)
            {
                animFrameX++;

                animTimer = 0;
            }

            //Size check
            if (animFrameX < minFrame || animFrameX > maxFrame)
                animFrameX = minFrame;
        }
        #endregion

        /// <summary>
        /// attackPhase selects the outro step; attackTimer counts up in most phases, counts down in
        /// phase 1, and can start negative in phase 5; shotCounter counts the phase-5 shots.
        /// </summary>
        private int attackPhase = 0;
        private float attackTimer = 0;
        private int shotCounter = 0;

        #region Init
        /// <summary>
        /// Sets a 256×256 body with 9999 max health that always updates and ignores every
        /// collision, so nothing in the level can push or hit it during the outro.
        /// </summary>
        public B_BattalionII_Outro()
        {
            Width = 256;
            Height = 256;
            maxHealth = 9999;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }
        /// <summary>
        /// Recreates all blobs with fresh random traits and resets the phase state, so the outro
        /// always starts at phase 0. SetAnimations should follow so the blobs take over the
        /// handed-off positions.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_deathSound = MIRIZOAudioEngine.CreateLoopingCue("Anti-Battalion Death Sad Loop", 0, 0);

            blobList.Clear();
            for (int i = 0; i < B_BattalionII.BLOB_COUNT; i++)
            {
                blobList.Add(new BlobInfo());
            }

            rotationRad = 0;

            attackPhase = 0;
            attackTimer = 0;
            shotCounter = 0;

            base.Initialize();
        }
        #endregion


        #region Update
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Blobs are stepped before the phase logic, so target changes made below take effect
            // on the next frame.
            MIRIZOStyleEngine.Persist();
            foreach (BlobInfo b in blobList)
            {
                b.Update(elapsedTimeMilliseconds);
            }

            #region Always Update
            loopingCue_deathSound.Update(Center, 0, loopingCue_deathSound.Volume, 15);
            #endregion

            #region One
            // Phases 0 to 2 shrink the body and release the blobs; the shared setup below runs on
            // each of their frames, raising the death cue about 7.5 percent of the way to full
            // volume per frame and holding the boss still.
            if (attackPhase <= 2)
            {
                #region Setup
                loopingCue_deathSound.Volume = MathHelper.Lerp(loopingCue_deathSound.Volume, 1, 0.075f);

                float shrinkSpeed = 0.125f;
                Velocity = Vector2.Zero;
                ReflectType = ReflectType.Unreflectable;

                #region Idle Animation

                switch (ActiveForm)
                {
                    case B_BattalionII.BattalionState.Chomp:
                        // A negative frame is the Chomp special pose, drawn with its own sprite.
                        // It is held at -1 here because genericAnimate would snap it back to frame
                        // 0.
                        if (animFrameX < 0)
                        {
                            animFrameX = -1;
                            animTimer = 0;
                        }
                        else
                        {
                            this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 20);
                        }
                        break;
                    case B_BattalionII.BattalionState.Shark:
                        this.genericAnimate(elapsedTimeMilliseconds, 0, 4, 16);
                        break;
                    case B_BattalionII.BattalionState.Sawblade:
                        rotationSpeedRad = MathHelper.Lerp(rotationSpeedRad, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        rotationRad += rotationSpeedRad * MIRIZOTimeEngine.TimeSpeed;
                        break;
                    case B_BattalionII.BattalionState.Missiles:
                        break;
                }

                // Swarm and Transition have no body sprite, so they shed no particles; the other
                // forms shed one large blob particle every 41 ms (1000 / 24 with integer
                // division).
                if (ActiveForm != B_BattalionII.BattalionState.Swarm && ActiveForm != B_BattalionII.BattalionState.Transition)
                {
                    particleTimer += elapsedTimeMilliseconds;
                    if (particleTimer >= (1000 / 24))
                    {
                        Vector2 dirV = MIRIZOUtility.GetRandomVector2();
                        makeParticle_BlobLarge(
                            Center + dirV * Game1.RandomNumber.Next(32, 64),
                            dirV * Game1.RandomNumber.Next(12, 20));

                        particleTimer = 0;
                    }
                }
                #endregion


                #endregion

                #region Attack One
                // Phase 0 runs for 500 ms while shake ramps linearly from 0 to 40, for example 20
                // at 250 ms; then all blobs gather on the boss at radius 256.
                if (attackPhase == 0)
                {
                    float time = 500;

                    attackTimer += elapsedTimeMilliseconds;

                    ShakeIntensity = (attackTimer / time) * 40;

                    if (attackTimer >= time)
                    {
                        allBlobs_FollowMe();
                        allBlobs_SetRadius(256);

                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Crying Deah Faces Loop", Center);

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                #endregion

                #region Attack Two
                else if (attackPhase == 1)
                {
                    // Shrinks by 0.125 per frame at TimeSpeed 1, so the body goes from 4 down to 1
                    // in 24 frames.
                    drawScale = MathHelper.Clamp(drawScale - shrinkSpeed * MIRIZOTimeEngine.TimeSpeed, 0, 4);

                    ShakeIntensity = 32;

                    //Every 15f, one blob (if not deployed) will burst
                    attackTimer -= elapsedTimeMilliseconds;
                    if (attackTimer <= 0)
                    {
                        //Get the first blob that needs to be ejected
                        foreach (BlobInfo b in blobList)
                        {
                            // An Alpha below 255 means the blob has not yet been burst, since
                            // Burst sets it to 255. The loop releases only the first such blob and
                            // restarts the countdown at 15 ms.
                            if (b.Alpha < 255)
                            {
                                MIRIZOAudioEngine.PlaySound("Anti-Battalion Bubble Projectile Appear", Center, 0.95f);
                                attackTimer = 15;
                                b.Burst(Center);
                                break;
                            }
                        }
                    }

                    // Once the body reaches scale 1, any blobs the timed bursts missed are
                    // released together, so each blob is out before phase 2.
                    if (drawScale <= 1)
                    {
                        //Burst all remaining
                        foreach (BlobInfo b in blobList)
                        {
                            if (b.Alpha < 255)
                            {
                                b.Burst(Center);
                            }
                        }

                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                #endregion

                #region Attack Three
                else
                {
                    // Shrinking continues from 1 to 0.5, which takes 4 more frames at TimeSpeed 1.
                    drawScale = MathHelper.Clamp(drawScale - shrinkSpeed * MIRIZOTimeEngine.TimeSpeed, 0, 4);

                    if (drawScale <= 0.5f)
                    {
                        // The boss is pulled into the middle 40 percent of the room width (30 to
                        // 70 percent) and onto its vertical centre, and the blobs retarget there.
                        // This keeps the finale visible even if the boss ended near a wall.
                        center.X = MathHelper.Clamp(
                            Center.X,
                            MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.30f),
                            MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.70f)
                            );
                        center.Y = BossRoom_CenterY;

                        allBlobs_FollowMe();

                        drawScale = 0;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                #endregion
            }
            #endregion
            #region Final Death
            else
            {
                #region Init
                // Phase 3 waits 600 ms while the cue keeps fading in, then sets it to full volume.
                if (attackPhase == 3)
                {
                    loopingCue_deathSound.Volume = MathHelper.Lerp(loopingCue_deathSound.Volume, 1, 0.075f);

                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= 600)
                    {
                        loopingCue_deathSound.Volume = 1;
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                #endregion
                #region Start
                else if (attackPhase == 4)
                {
                    float time = 1000;

                    attackTimer += elapsedTimeMilliseconds;

                    // Over 1000 ms the ring shrinks from 320 to 96 while body shake rises to 32
                    // and camera shake to 16; at 500 ms the values are 208, 16 and 8. The end of
                    // this phase loads eight shots for phase 5.
                    allBlobs_SetRadius(
                        MathHelper.Lerp(320, 96, MathHelper.Clamp(attackTimer / time, 0, 1))
                        );
                    ShakeIntensity = MathHelper.Lerp(0, 32, MathHelper.Clamp(attackTimer / time, 0, 1));
                    Game1.Camera.Shake(MathHelper.Lerp(0, 16, MathHelper.Clamp(attackTimer / time, 0, 1)), 0.95f);

                    if (attackTimer >= time)
                    {
                        attackPhase++;
                        attackTimer = 0;
                        shotCounter = 8;
                    }
                }
                #endregion

                #region Ending
                else if (attackPhase == 5)
                {
                    allBlobs_SetRadius(96);
                    ShakeIntensity = 32;
                    Game1.Camera.Shake(16f, 0.95f);

                    attackTimer += elapsedTimeMilliseconds;
                    // A shot fires when the timer reaches 125 ms. Each shot throws a heavy fake
                    // blob particle from a random blob with a random X direction, and the timer
                    // restarts at a random value from -25 to 24, so shots come 101 to 150 ms
                    // apart.
                    if (attackTimer >= 1000f/8)
                    {
                        int blobToShootFrom = Game1.RandomNumber.Next(0, blobList.Count);
                        Vector2 dirV = MIRIZOUtility.GetRandomVector2(20, 40);
                        if (MIRIZOUtility.GetRandomBool())
                            dirV.X *= -1;
                        makeParticle_FakeBlob(blobList[blobToShootFrom].Center, dirV * Game1.RandomNumber.Next(12, 18), 2f);
                        
                        Game1.Camera.Shake(32f, 0.925f);
                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Drop Ball upon death", blobList[blobToShootFrom].Center, 1, -99, true);

                        attackTimer = Game1.RandomNumber.Next(-25, 25);
                        shotCounter--;
                    }

                    // After eight shots, phase 6 begins.
                    if (shotCounter <= 0)
                    {
                        attackPhase++;
                        attackTimer = 0;
                    }
                }
                #endregion
                #region Die
                else
                {
                    allBlobs_SetRadius(96);
                    ShakeIntensity = 32;
                    Game1.Camera.Shake(16f, 0.95f);

                    attackTimer += elapsedTimeMilliseconds;
                    // After one more second every still-visible blob is hidden and replaced by a
                    // weightless fake blob particle thrown straight outward from the boss at speed
                    // 30 to 49, and 12 large particles burst from the body. Then the cue is
                    // silenced and die is called.
                    if (attackTimer >= 1000)
                    {
                        foreach (BlobInfo b in blobList)
                        {
                            if (b.Alpha > 0)
                            {
                                b.Alpha = 0;
                                makeParticle_FakeBlob(
                                    b.Center,
                                    MIRIZOUtility.NormalizedVectorFacingTarget(Center, b.Center) * Game1.RandomNumber.Next(30, 50),
                                    0f);
                            }
                        }

                        for (int i = 0; i < 12; i++)
                        {
                            Vector2 dirV = MIRIZOUtility.GetRandomVector2();
                            makeParticle_BlobLarge(
                                Center + dirV * Game1.RandomNumber.Next(32, 64),
                                dirV * Game1.RandomNumber.Next(12, 20));
                        }

                        MIRIZOAudioEngine.PlaySound("Anti-Battalion Final Death", Center, 1, -99, true);
                        loopingCue_deathSound.Volume = 0;
                        Game1.Camera.Shake(80, 0.95f);

                        die(false);
                    }
                }
                #endregion
            }
            #endregion
            // Runs after the phase logic, so this frame's Velocity and position changes are what
            // the base update sees.
            base.Update(elapsedTimeMilliseconds);

            #region Animate Blinking
            // Blink cycle: from frame 0, the blink starts at frame 4 and steps down through 3, 2
            // and 1 every 20 ms back to 0. Frame 0 is then held for a random 1000 to 2999 ms.
            blinkAnimTimer -= elapsedTimeMilliseconds;
            if (blinkAnimTimer <= 0)
            {
                if (blinkFrameX > 0)
                {
                    blinkFrameX--;

                    if (blinkFrameX <= 0)
                        blinkAnimTimer = Game1.RandomNumber.Next(1000, 3000);
                    else
                        blinkAnimTimer = 20;
                }
                else
                {
                    blinkFrameX = 4;
                    blinkAnimTimer = 20;
                }
            }
            #endregion
        }

       
        #region Draw
        /// <summary>
        /// Draws the body for the current form at drawScale. Chomp and Sawblade add a second layer
        /// on top, and forms without a case (Missiles, Swarm and Transition) draw nothing.
        /// </summary>
        private void DrawActiveForm(SpriteBatch spriteBatch)
        {
            switch (ActiveForm)
            {
                case B_BattalionII.BattalionState.Chomp:
                    if (animFrameX < 0)
                    {
                        // The closed-mouth Chomp pose is a 140×120 cell drawn unrotated and never
                        // flipped. A reflect-tinted copy from the row that ReflectTextureOffset
                        // selects, each row 120 high below y = 452, is drawn over it.
                        spriteBatch.Draw(spriteSheet,
                            drawCenter,
                            new Rectangle(480, 0, 140, 120),
                            Color.White,
                            0f,
                            new Vector2(70, 60),
                            drawScale,
                            SpriteEffects.None,
                            0f);


                        //Reflect
                        spriteBatch.Draw(spriteSheet,
                            drawCenter,
                            new Rectangle(480, 452 + ReflectTextureOffset * 120, 140, 120),
                            ReflectColour,
                            0f,
                            new Vector2(70, 60),
                            drawScale,
                            SpriteEffects.None,
                            0f);
                    }
                    else
                    {
                        // Open Chomp frames are 96×96 cells along the top row, rotated and flipped
                        // like the body, with a matching reflect overlay starting at y = 458.
                        spriteBatch.Draw(spriteSheet,
                            drawCenter,
                            new Rectangle(animFrameX * 96, 0, 96, 96),
                            Color.White,
                            rotationRad,
                            new Vector2(48, 48),
                            drawScale,
                            spriteEffects,
                            0f);

                        //Reflect
                        spriteBatch.Draw(spriteSheet,
                            drawCenter,
                            new Rectangle(animFrameX * 96, 458 + ReflectTextureOffset * 96, 96, 96),
                            ReflectColour,
                            rotationRad,
                            new Vector2(48, 48),
                            drawScale,
                            spriteEffects,
                            0f);
                    }
                    break;
                case B_BattalionII.BattalionState.Shark:
                    // Shark frames are 90×140 cells on row 192, pivoting at (45, 75), which lies
                    // below the cell's vertical middle.
                    spriteBatch.Draw(spriteSheet,
                        drawCenter,
                        new Rectangle(animFrameX * 90, 192, 90, 140),
                        Color.White,
                        rotationRad,
                        new Vector2(45, 75),
                        drawScale,
                        spriteEffects,
                        0f);
                    break;
                case B_BattalionII.BattalionState.Sawblade:
                    spriteBatch.Draw(spriteSheet,
                        drawCenter,
                        new Rectangle(480, 120, 140, 140),
                        Color.White,
                        rotationRad,
                        new Vector2(70, 70),
                        drawScale,
                        SpriteEffects.None,
                        0f);

                    // The eye is drawn unrotated over the spinning blade, with its cell picked by
                    // blinkFrameX from x = 450 in 32-pixel steps.
                    spriteBatch.Draw(spriteSheet,
                        drawCenter,
                        new Rectangle(450 + blinkFrameX * 32, 260, 32, 32),
                        Color.White,
                        0f,
                        new Vector2(16, 16),
                        drawScale,
                        SpriteEffects.None,
                        0f);
                    break;
                case B_BattalionII.BattalionState.Missiles:
                    break;
            }
        }

        /// <summary>
        /// Small blob particle from the cell at (670, 0). Its size argument is random between 3.0
        /// and 3.9, and its lifetime argument is random from 22 to 26.
        /// </summary>
        private void makeParticle_BlobSmall(Vector2 pCenter, Vector2 pDirection)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,
                pDirection,
                0,
                new Rectangle(670, 0, 30, 30), null,
                Color.White, Byte.MaxValue, 0, 0, 0, (float)Game1.RandomNumber.Next(30, 40) * 0.1f, 1, Game1.RandomNumber.Next(22, 27),
                3,
                true, 0, -1, false, false);
        }
        /// <summary>
        /// Same as the small particle but uses the cell at (610, 0) and a random size argument of
        /// 3.0 to 4.9; this is the particle shed by the body and released at the final death.
        /// </summary>
        private void makeParticle_BlobLarge(Vector2 pCenter, Vector2 pDirection)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,
                pDirection,
                0,
                new Rectangle(610, 0, 30, 30), null,
                Color.White, Byte.MaxValue, 0, 0, 0, (float)Game1.RandomNumber.Next(30, 50) * 0.1f, 1, Game1.RandomNumber.Next(22, 27),
                5,
                true, 0, -1, false, false);
        }
        /// <summary>
        /// Fake blob particle matching the blob sprite size. It takes a caller-given weight: phase
        /// 5 passes 2 so shots arc, and the final burst passes 0.
        /// </summary>
        private void makeParticle_FakeBlob(Vector2 pCenter, Vector2 pDirection, float weight)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                pCenter,
                pDirection,
                weight,
                new Rectangle(610, 60, 40, 40), null,
                Color.White, Byte.MaxValue, 0, 0, 0, 4, 1, 16,
                3,
                false, 0, -1, false, false);
        }

        /// <summary>
        /// The body is drawn before the blobs so the blobs appear over it. Blobs get only
        /// ShakeVector as an offset because their centres are already world positions.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawActiveForm(spriteBatch);

            foreach (BlobInfo b in blobList)
            {
                b.Draw(spriteBatch, spriteSheet, ShakeVector);
            }

            base.Draw(spriteBatch);
        }
        #endregion
        #endregion
    }
}
