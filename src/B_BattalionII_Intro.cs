/*
 * Stages a boss intro as a timed phase machine driven by Update. First the camera shake ramps up,
 * then blobs are spawned one at a time from five vents around the boss room, then there is a pause
 * before every blob shows its face, and finally control is handed to a newly made B_BattalionII.
 * Vent positions come from SetBossRoomDimensions or SetAnimations, whichever ran last, and
 * otherwise stay at zero. Each nested BlobInfo runs its own state machine (Emerging, NoFace,
 * FaceAppear, Idle), steers toward points on a circle around the parent and draws from the
 * parent's sprite sheet. At the hand-off the blobs' centers and velocities are copied into the new
 * boss in spawn order, and this entity dies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class B_BattalionII_Intro : Boss
    {
        private Texture2D spriteSheet;
        private MIRIZOAudioEngine.LoopingCue loopingCue_introNoise;
        /// <summary>
        /// Current step of the intro: 0 is the shake ramp, 1 spawns blobs, 2 pauses before faces,
        /// and any higher value waits and then hands off.
        /// </summary>
        private int introPhase = 0;
        /// <summary>
        /// Milliseconds spent in the current phase or since the last spawn; reset to zero on each
        /// phase change and each spawn.
        /// </summary>
        private float introTimer = 0f;

        private Vector2 ventPosition_floorLeft = Vector2.Zero;
        private Vector2 ventPosition_floorRight = Vector2.Zero;

        private Vector2 ventPosition_wallLeft = Vector2.Zero;
        private Vector2 ventPosition_wallRight = Vector2.Zero;

        private Vector2 ventPosition_ceiling = Vector2.Zero;

        /// <summary>
        /// Blobs in spawn order; this order is kept when their state is passed to the boss.
        /// </summary>
        private List<BlobInfo> blobList = new List<BlobInfo>();
        /// <summary>
        /// Radius of the circle the blobs steer around, read by BlobInfo through SwarmRadius;
        /// Initialize sets it to 192, so 256 only holds before that.
        /// </summary>
        private int swarmRadius = 256;

        public B_BattalionII_Intro()
        {
            Width = 256;
            Height = 256;
            maxHealth = 9999;
            alwaysUpdate = true;

            // All collision flags are off, so the intro body takes part in no entity or tile
            // collision while the blobs play out.
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        public Texture2D SpriteSheet { get { return spriteSheet; } }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_battalion");
            base.loadContent();
        }

        /// <summary>
        /// Sets the five vent centers directly; a later SetBossRoomDimensions call replaces all of
        /// them.
        /// </summary>
        public void SetAnimations(Vector2 ventPos_floorLeft, Vector2 ventPos_floorRight, Vector2 ventPos_wallLeft, Vector2 ventPos_wallRight, Vector2 ventPos_ceiling)
        {
            ventPosition_floorLeft = ventPos_floorLeft;
            ventPosition_floorRight = ventPos_floorRight;
            ventPosition_wallLeft = ventPos_wallLeft;
            ventPosition_wallRight = ventPos_wallRight;
            ventPosition_ceiling = ventPos_ceiling;
        }

        /// <summary>
        /// Places the five vents on a circle of radius BossRoom_Height around the room center by
        /// rotating the straight-up vector (0, -height). In XNA's y-down space a positive angle
        /// turns it clockwise, so 75° lands right of center and 150° right and below. With a height
        /// of 400, wallRight is center + (386, -104) and floorRight is center + (200, 346); the
        /// negative angles mirror these to the left.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            // The vent math below reads the BossRoom_* values, so the base call comes first.
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            Vector2 bossRoomCenter = new Vector2(BossRoom_CenterX, BossRoom_CenterY);

            ventPosition_ceiling = bossRoomCenter + Vector2.Transform(new Vector2(0, -BossRoom_Height), Matrix.CreateRotationZ(0));
            ventPosition_wallLeft = bossRoomCenter + Vector2.Transform(new Vector2(0, -BossRoom_Height), Matrix.CreateRotationZ(MathHelper.ToRadians(-75f)));
            ventPosition_wallRight = bossRoomCenter + Vector2.Transform(new Vector2(0, -BossRoom_Height), Matrix.CreateRotationZ(MathHelper.ToRadians(75f)));
            ventPosition_floorLeft = bossRoomCenter + Vector2.Transform(new Vector2(0, -BossRoom_Height), Matrix.CreateRotationZ(MathHelper.ToRadians(-150f)));
            ventPosition_floorRight = bossRoomCenter + Vector2.Transform(new Vector2(0, -BossRoom_Height), Matrix.CreateRotationZ(MathHelper.ToRadians(150f)));
        }

        public int SwarmRadius { get { return swarmRadius; } }

        public override void Initialize()
        {
            // A fresh cue is made on each Initialize; phase 1 fades its Volume toward 1 and later
            // phases set it to 0.
            loopingCue_introNoise = MIRIZOAudioEngine.CreateLoopingCue("Anti-Battalion Intro Start Forming Loop", 0f, 0f);

            blobList.Clear();

            // Overrides the 256 field initializer, so blob targets lie 192 pixels from the intro's
            // center.
            swarmRadius = 192;

            introPhase = 0;
            introTimer = 0f;

            base.Initialize();
        }

        /// <summary>
        /// Runs one step of the current phase, then base.Update, then every blob, so a blob spawned
        /// this frame is also updated this frame. Timers reset to zero rather than carrying the
        /// remainder, so each wait lasts its length plus part of a frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();
            loopingCue_introNoise.Update(Center, 0f, loopingCue_introNoise.Volume, 15f);

            if (introPhase == 0)
            {
                // Screen shake, not too hard
                introTimer += elapsedTimeMilliseconds;

                float duration = 1000f;

                // Shake strength ramps linearly with time: 0 at the start, 10 at 500 ms and 20 at
                // 1000 ms, when phase 1 takes over at a steady 20.
                Game1.Camera.Shake(introTimer / duration * 20f, 0.95f);

                if (introTimer >= duration)
                {
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 1)
            {
                // Screen shake, continuous
                Game1.Camera.Shake(20f, 0.95f);
                // Eases Volume a tenth of the way to 1 each frame (0, 0.1, 0.19, 0.271, ...), so
                // the fade speed depends on frame rate.
                loopingCue_introNoise.Volume = MathHelper.Lerp(loopingCue_introNoise.Volume, 1f, 0.1f);

                // Spawn one every 64 ms, stop when they're all out
                introTimer += elapsedTimeMilliseconds;

                // At most one blob is spawned per Update; at about 16.7 ms a frame the timer
                // passes 64 after four frames, so a blob appears about every 67 ms.
                if (introTimer >= 64f)
                {
                    BlobInfo newBlob = new BlobInfo(this);
                    
                    Vector2 ventCenter = ventPosition_floorLeft;
                    float ventRotation = 0f;

                    // Next(0, 9) yields 0 to 8. Values 0–2 keep floorLeft and 3–5 choose
                    // floorRight, so each floor vent gets a third of the blobs and each wall and
                    // the ceiling get a ninth. The rotation turns the blob's local up toward the
                    // room: 90° for the left wall, -90° for the right wall and 180° for the
                    // ceiling.
                    int ventChoice = Game1.RandomNumber.Next(0, 9);
                    if (ventChoice == 3 || ventChoice == 4 || ventChoice == 5) { ventCenter = ventPosition_floorRight; }
                    else if (ventChoice == 6) { ventCenter = ventPosition_wallLeft; ventRotation = MathHelper.ToRadians(90f); }
                    else if (ventChoice == 7) { ventCenter = ventPosition_wallRight; ventRotation = MathHelper.ToRadians(-90f); }
                    else if (ventChoice == 8) { ventCenter = ventPosition_ceiling; ventRotation = MathHelper.ToRadians(180f); }

                    // Picks one of four slots along the vent's own x axis: -1.5 tiles plus 0–3
                    // tiles gives -1.5, -0.5, 0.5 or 1.5 tiles, centered on the vent. Rotating by
                    // ventRotation lays the slots along the wall for side vents.
                    int newOffset = Game1.RandomNumber.Next(0, 4);
                    ventCenter += Vector2.Transform(new Vector2(-1.5f * Game1.TileSize, 0f), Matrix.CreateRotationZ(ventRotation));
                    ventCenter += Vector2.Transform(new Vector2(newOffset * Game1.TileSize, 0f), Matrix.CreateRotationZ(ventRotation));

                    newBlob.SetAnimations(ventCenter, ventRotation);

                    blobList.Add(newBlob);

                    introTimer = 0f;
                }

                // Checked after the spawn, so reaching BLOB_COUNT ends phase 1 on the same frame;
                // the noise is cut and the completion sound plays once.
                if (blobList.Count >= B_BattalionII.BLOB_COUNT)
                {
                    loopingCue_introNoise.Volume = 0f;
                    MIRIZOAudioEngine.PlaySound("Anti-Battalion Shape Shift Complete per Shift", Center);

                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 2)
            {
                introTimer += elapsedTimeMilliseconds;

                // Until 600 ms pass the shake holds at 20; then every blob switches to FaceAppear
                // together, with one harder shake. A blob still Emerging at that moment skips its
                // launch and starts FaceAppear at its vent with zero velocity.
                if (introTimer >= 600f)
                {
                    foreach (BlobInfo blob in blobList)
                    {
                        blob.ShowFace();
                    }

                    Game1.Camera.Shake(48f, 0.975f);
                    MIRIZOAudioEngine.PlaySound("Anti-Battalion Normal State Faces Appear", Center);
                    introTimer = 0f;
                    introPhase++;
                }
                else
                {
                    Game1.Camera.Shake(20f, 0.95f);
                }
            }
            else
            {
                // Waits 1250 ms while the blobs finish FaceAppear and fly on in Idle before the
                // hand-off.
                introTimer += elapsedTimeMilliseconds;

                if (introTimer >= 1250f)
                {
                    // Create the actual boss, fill in its blobs with current info
                    B_BattalionII battallion = MIRIZOEntityEngine.MakeGenericEntity<B_BattalionII>(Center, Vector2.Zero);
                    // The new boss gets the same room bounds and is registered with the boss
                    // engine before its blobs are filled in.
                    battallion.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(battallion);

                    // Two parallel lists are built in one pass, so index i in both refers to the
                    // same blob in spawn order.
                    List<Vector2> blobCenterList = new List<Vector2>();
                    List<Vector2> blobVelocityList = new List<Vector2>();

                    foreach (BlobInfo blob in blobList)
                    {
                        blobCenterList.Add(blob.Center);
                        blobVelocityList.Add(blob.Velocity);
                    }

                    battallion.SetAnimations(blobCenterList, blobVelocityList);

                    // Set looping sounds off
                    loopingCue_introNoise.Volume = 0f;

                    // Die
                    die(false);
                }
            }

            // base.Update and the blob updates still run on the frame that calls die(false).
            base.Update(elapsedTimeMilliseconds);

            foreach (BlobInfo blob in blobList)
            {
                blob.Update(elapsedTimeMilliseconds);
            }
        }

        /// <summary>
        /// Blobs are submitted to the batch before base.Draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach (BlobInfo blob in blobList)
            {
                blob.Draw(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// One swarm member with its own position, velocity, state and animation. It reads the
        /// parent's Center, SwarmRadius and SpriteSheet on every use, so it follows the parent if
        /// the parent moves.
        /// </summary>
        private class BlobInfo
        {
            // Parent
            private B_BattalionII_Intro parent;

            // Position

            private Vector2 center = Vector2.Zero;
            private const int LERP_SPEED_MIN = 40;
            private const int LERP_SPEED_MAX = 100;
            private float lerpSpeed = 1f;

            // Movement
            public enum BlobInfoState { Emerging, NoFace, FaceAppear, Idle };
            /// <summary>
            /// Idle is the start value, but the intro calls SetAnimations right after construction,
            /// which switches the blob to Emerging.
            /// </summary>
            private BlobInfoState blobState = BlobInfoState.Idle;
            /// <summary>
            /// Angle in degrees of the current target on the swarm circle; getNewTargetPosition
            /// wraps it back into 0 to 360.
            /// </summary>
            private float targetPosition_RotationDeg = 0f;

            // Blob emerge
            private int blobPhase = 0;
            private float blobTimer = 0f;
            /// <summary>
            /// Vent rotation in radians; it turns the launch direction and the Emerging sprite and
            /// is not read once the blob flies.
            /// </summary>
            private float rotationRad = 0f;

            private Vector2 velocity = Vector2.Zero;
            private const int MOVE_SPEED = 20;

            // Animation
            private float scale = 4f;
            private Color drawColour = Color.White;
            private float animTimer = 0f;
            private int animFrameX = 0;

            public BlobInfo(B_BattalionII_Intro parent)
            {
                this.parent = parent;

                center = parent.Center;
                // Next(40, 100) * 0.001 gives 0.040 to 0.099.
                lerpSpeed = Game1.RandomNumber.Next(LERP_SPEED_MIN, LERP_SPEED_MAX) * 0.001f;
                targetPosition_RotationDeg = Game1.RandomNumber.Next(0, 360);

                // Start them at random points of their loop
                animFrameX = Game1.RandomNumber.Next(0, 4);
                // Random start frame and timer so blobs don't animate in lockstep; SetAnimations
                // resets both to 0.
                animTimer = Game1.RandomNumber.Next(0, LERP_SPEED_MAX);
                // Scale from 3.50 to 4.09, plus a grey tint of 192–254 on all three channels, so
                // blobs differ slightly in size and brightness.
                scale = Game1.RandomNumber.Next(350, 410) * 0.01f;

                // Colour duplicity
                int offset = Game1.RandomNumber.Next(192, 255);
                drawColour = new Color(offset, offset, offset);
            }

            public Vector2 Center { get { return center; } }
            private int RadiusFromParent { get { return parent.SwarmRadius; } }

            private Vector2 TargetPosition
            {
                get
                {
                    // Point on a circle of SwarmRadius around the parent's current center, where
                    // 0° is straight up; with radius 192 and 90° it is center + (192, 0).
                    // Recomputed on every read.
                    return parent.Center + Vector2.Transform(new Vector2(0, -RadiusFromParent), Matrix.CreateRotationZ(MathHelper.ToRadians(targetPosition_RotationDeg)));
                }
            }

            private void getNewTargetPosition()
            {
                // Jumps 180–224° ahead so the next target lies on the far side of the circle and
                // blobs cross the swarm. For example, 300 + 200 = 500, which wraps to 140.
                targetPosition_RotationDeg += 180 + Game1.RandomNumber.Next(0, 45);

                if (targetPosition_RotationDeg > 360f)
                {
                    targetPosition_RotationDeg -= 360f;
                }

                if (targetPosition_RotationDeg < 0f)
                {
                    targetPosition_RotationDeg += 360f;
                }
            }

            public void Reset()
            {
                targetPosition_RotationDeg = Game1.RandomNumber.Next(0, 360);

                // Places the blob a fifth of the way from the parent center to its target, 38.4
                // pixels out when the radius is 192.
                center = Vector2.Lerp(parent.Center, TargetPosition, 0.2f);

                velocity = Vector2.Zero;

                blobPhase = 0;
                blobTimer = 0f;

                blobState = BlobInfoState.Idle;
            }

            public void ForceOffscreen()
            {
                // Moves the blob to (-9999, -9999) without changing its state or velocity.
                center = new Vector2(-9999);
            }

            /// <summary>
            /// Puts the blob at its vent slot and starts Emerging from frame 0.
            /// </summary>
            public void SetAnimations(Vector2 ventLocation, float rotationRad)
            {
                center = ventLocation;
                this.rotationRad = rotationRad;

                animFrameX = 0;
                animTimer = 0f;

                blobState = BlobInfoState.Emerging;
            }

            /// <summary>
            /// Restarts the animation so the face sequence plays from its first frame; position and
            /// velocity carry on.
            /// </summary>
            public void ShowFace()
            {
                blobState = BlobInfoState.FaceAppear;
                animFrameX = 0;
                animTimer = 0f;
                blobPhase = 0;
                blobTimer = 0f;
            }

            public Vector2 Velocity { get { return velocity; } }

            public void Update(float elapsedTimeMilliseconds)
            {
                switch (blobState)
                {
                    case BlobInfoState.Emerging:
                        {
                            if (blobPhase == 0)
                            {
                                // Open the vent
                                animTimer += elapsedTimeMilliseconds;

                                // The vent opens one frame every 41 ms until frame 5, about 205
                                // ms, then holds frame 5 during the launch wait.
                                if (animTimer >= 41f)
                                {
                                    animFrameX++;
                                    animTimer = 0f;
                                }

                                if (animFrameX >= 5)
                                {
                                    blobPhase++;
                                    blobTimer = 0f;

                                    animFrameX = 5;
                                }
                            }
                            else
                            {
                                // Launch off
                                blobTimer += elapsedTimeMilliseconds;

                                // After 80 ms the blob jumps 48 pixels out along the vent's facing
                                // and leaves the same way at speed 6 (0.3 × MOVE_SPEED): up from
                                // floor vents, right from the left wall, left from the right wall
                                // and down from the ceiling.
                                if (blobTimer >= 80f)
                                {
                                    animFrameX = 0;

                                    center = Center + Vector2.Transform(new Vector2(0, -48f), Matrix.CreateRotationZ(rotationRad));
                                    velocity = Vector2.Transform(new Vector2(0, -MOVE_SPEED * 0.3f), Matrix.CreateRotationZ(rotationRad));

                                    blobPhase = 0;
                                    blobTimer = 0f;

                                    blobState = BlobInfoState.NoFace;
                                }
                            }
                        }
                        break;
                    case BlobInfoState.NoFace:
                        {
                            // Lerp towards target position; erratic
                            {
                                // Bang-bang steering: each axis gains 3 toward the target per
                                // frame and is clamped to ±20, so blobs overshoot and swing around
                                // the target; for example, X velocity 18 with the target to the
                                // left becomes 15. Position moves by velocity × TimeSpeed per
                                // frame, not per millisecond. The same block appears in FaceAppear
                                // and Idle, so any change must be made in all three.
                                if (Center.X < TargetPosition.X)
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                if (Center.Y < TargetPosition.Y)
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                center += velocity * MIRIZOTimeEngine.TimeSpeed;

                                // Coming within 20 pixels of the target counts as reaching it, and
                                // a new target is picked across the circle.
                                if ((Center - TargetPosition).Length() < MOVE_SPEED)
                                {
                                    getNewTargetPosition();
                                }
                            }

                            // Animate, loop only basic fly
                            animTimer += elapsedTimeMilliseconds;

                            // Cycles frames 0–3 of the faceless flight row every 62 ms.
                            if (animTimer >= 62f)
                            {
                                animFrameX++;

                                if (animFrameX > 3)
                                {
                                    animFrameX = 0;
                                }

                                animTimer = 0f;
                            }
                        }
                        break;
                    case BlobInfoState.FaceAppear:
                        {
                            // Lerp towards target position; erratic
                            {
                                if (Center.X < TargetPosition.X)
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                if (Center.Y < TargetPosition.Y)
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                center += velocity * MIRIZOTimeEngine.TimeSpeed;

                                if ((Center - TargetPosition).Length() < MOVE_SPEED)
                                {
                                    getNewTargetPosition();
                                }
                            }

                            // Reassemble from angry form
                            animTimer += elapsedTimeMilliseconds;

                            // Frames advance every 62 ms without looping; once past frame 5, after
                            // six frames and at least 372 ms, the blob turns Idle.
                            if (animTimer >= 62f)
                            {
                                animFrameX++;
                                animTimer = 0f;
                            }

                            if (animFrameX > 5)
                            {
                                animFrameX = 0;

                                blobPhase = 0;
                                blobTimer = 0f;

                                blobState = BlobInfoState.Idle;
                            }
                        }
                        break;
                    // Idle uses the same steering and loops frames 0–3 of the face row.
                    default:
                        {
                            // Lerp towards target position; erratic
                            {
                                if (Center.X < TargetPosition.X)
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.X = MathHelper.Clamp(Velocity.X - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                if (Center.Y < TargetPosition.Y)
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y + 3f, -MOVE_SPEED, MOVE_SPEED);
                                }
                                else
                                {
                                    velocity.Y = MathHelper.Clamp(Velocity.Y - 3f, -MOVE_SPEED, MOVE_SPEED);
                                }

                                center += velocity * MIRIZOTimeEngine.TimeSpeed;

                                if ((Center - TargetPosition).Length() < MOVE_SPEED)
                                {
                                    getNewTargetPosition();
                                }
                            }

                            // Animate, loop only basic fly
                            animTimer += elapsedTimeMilliseconds;

                            if (animTimer >= 62f)
                            {
                                animFrameX++;

                                if (animFrameX > 3)
                                {
                                    animFrameX = 0;
                                }

                                animTimer = 0f;
                            }
                        }
                        break;
                }
            }

            private SpriteEffects spriteEffects
            {
                get
                {
                    // Zero horizontal velocity counts as flipped, which includes every blob in
                    // Emerging.
                    if (velocity.X > 0)
                    {
                        return SpriteEffects.None;
                    }
                    return SpriteEffects.FlipHorizontally;
                }
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                switch (blobState)
                {
                    case BlobInfoState.Emerging:
                        {
                            // Vent frames are 32×26 cells starting at (288, 650), so frame 5 reads
                            // x = 448. The origin (16, 23) sits near the bottom middle, so
                            // rotation swings the sprite around the vent's base.
                            spriteBatch.Draw(parent.SpriteSheet, Center, new Rectangle(288 + animFrameX * 32, 0 * 26 + 650, 32, 26), drawColour, rotationRad, new Vector2(32 * 0.5f, 23), scale, spriteEffects, 0f);
                        }
                        break;
                    case BlobInfoState.NoFace:
                        {
                            // Flight frames are 40×40 cells starting at x 240 on the row at y 332
                            // (row 1 of 40-pixel rows from 292); they are centered at (20, 20) and
                            // never rotated.
                            spriteBatch.Draw(parent.SpriteSheet, Center, new Rectangle(240 + animFrameX * 40, 1 * 40 + 292, 40, 40), drawColour, 0f, new Vector2(20, 20), scale, spriteEffects, 0f);
                        }
                        break;
                    case BlobInfoState.FaceAppear:
                        {
                            // Face-appear frames share that row but start at x 400, so frame 5
                            // reads x 600.
                            spriteBatch.Draw(parent.SpriteSheet, Center, new Rectangle(400 + animFrameX * 40, 1 * 40 + 292, 40, 40), drawColour, 0f, new Vector2(20, 20), scale, spriteEffects, 0f);
                        }
                        break;
                    default:
                        {
                            // Idle uses row 2, at y 372.
                            spriteBatch.Draw(parent.SpriteSheet, Center, new Rectangle(240 + animFrameX * 40, 2 * 40 + 292, 40, 40), drawColour, 0f, new Vector2(20, 20), scale, spriteEffects, 0f);
                        }
                        break;
                }
            }
        }
    }
}
