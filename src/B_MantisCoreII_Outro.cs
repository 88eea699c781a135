/*
 * Plays a scripted death sequence for a boss made of a head, two shoulders, jointed arms, and
 * hands with blades and cores, plus a separate body entity. Update moves a phase counter through a
 * fixed series: shake build-up, slamming both hands down, a hold, blowing up the arm joints one by
 * one from the hand end, a burst at shoulders and hands, then shrinking and falling off screen
 * until the entity dies. After each Update, positionArmJoints spaces the joints evenly between
 * each shoulder and hand and pushes position, colour and scale to the body entity.
 * positionArmJoints indexes the joint lists and uses the body, so Initialize must run before
 * SetBossRoomDimensions or SetAnimations.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Bleed_II
{
    public class B_MantisCoreII_Outro : Boss
    {
        #region Integrated entities

        /// <summary>
        /// Body entity owned by the outro. It has no collisions and cannot be hurt, and it does not
        /// move on its own: each frame the outro teleports it and copies the outro's colour and
        /// scale into it.
        /// </summary>
        private class B_MantisCoreBody : Boss
        {
            Texture2D spriteSheet;

            /// <summary>
            /// Cleared in Initialize and set through SetParent; while it is null or its parent is
            /// no longer alive, Update marks this body dead.
            /// </summary>
            B_MantisCoreII_Outro parent;

            public Color DrawColor = Color.White;
            public float Scale = 4.0f;

            public B_MantisCoreBody() : base()
            {
                Width = 128;
                Height = 128;

                weight = 0;
                maxHealth = 9999;
                damage = 1;
                collidesWithEntities = false;
                collidesWithTiles = false;
                ignoreAllCollisions = true;

                invincible = true;
            }

            public override int GetDrawOrder()
            {
                return -7500;
            }

            protected override void loadContent()
            {
                spriteSheet = Game1.Instance.Content.Load <Texture2D>("Sprites/Bosses/7_mantisCore");

                base.loadContent();
            }

            public void SetParent(B_MantisCoreII_Outro parent)
            {
                this.parent = parent;
            }

            public override void Initialize()
            {
                parent = null;

                base.Initialize();
            }

            public override void Update(float elapsedTimeMilliseconds)
            {
                // The body has no death logic of its own, so it ends as soon as the outro ends.
                if (parent == null || parent.Alive == false)
                {
                    alive = false;
                    return;
                }

                base.Update(elapsedTimeMilliseconds);
            }

            public override void Draw(SpriteBatch spriteBatch)
            {
                // Each channel of the shared DrawColor is cut to 62.5% so the body draws darker
                // than the rest; white 255 gives (byte)159.375 = 159. The origin (55,72) is the
                // middle of the 110x144 source rectangle, so Center is the sprite's centre.
                spriteBatch.Draw(spriteSheet, Center, new Rectangle(192, 192, 110, 144), new Color((byte)((float)DrawColor.R * 0.625f), (byte)((float)DrawColor.G * 0.625f), (byte)((float)DrawColor.B * 0.625f)), 0, new Vector2(55, 72), Scale, SpriteEffects.None, 0f);

                base.Draw(spriteBatch);
            }
        }
        #endregion //Integrated entities

        Texture2D spriteSheet;

        /// <summary>
        /// Draw adds another 180 degrees, so this default of 180 draws the head at a full turn,
        /// which looks unrotated.
        /// </summary>
        private float headRotation_Rad = MathHelper.ToRadians(180);

        /// <summary>
        /// One point per joint for each arm, going from the shoulder toward the hand.
        /// positionArmJoints rewrites them every frame and phase 3 uses them as explosion points.
        /// </summary>
        private List<Vector2> hbJointListL = new List<Vector2>();
        private List<Vector2> hbJointListR = new List<Vector2>();

        /// <summary>
        /// Draw shows joints with index 1 up to this value; phase 3 counts it down to 0, hiding the
        /// arms from the hand end.
        /// </summary>
        private int armJointDrawCount = 0;

        /// <summary>
        /// outroTimer is reused per phase: as elapsed milliseconds in phases 0, 2, 3 and 4, and as
        /// a per-frame speed in phase 1 and the final fall.
        /// </summary>
        private int outroPhase = 0;
        private float outroTimer = 0f;

        private Vector2 handPositionL = Vector2.Zero;
        private Vector2 handPositionR = Vector2.Zero;

        private bool drawShouldersAndHands = true;

        private float scale = 4;

        private B_MantisCoreBody mantisCoreBody = null;

        private float headBobOffsetY = 0;
        private float shoulderOffsetY = 0;

        public B_MantisCoreII_Outro() : base()
        {
            Width = 256;
            Height = 256;

            weight = 0;
            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;

            invincible = true;
        }

        public override int GetDrawOrder()
        {
            // Scale starts at 4 and only the final falling phase lowers it, so the draw order
            // switches to -7000 only once the boss has shrunk partway through its fall.
            if (Scale <= 3.75f)
            {
                return -7000;
            }
            else
            {
                return base.GetDrawOrder();
            }
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load <Texture2D>("Sprites/Bosses/7_mantisCore");

            base.loadContent();
        }

        private float HEAD_DEFAULT_POSITION_Y
        {
            get
            {
                // The head's resting height is 45% of the way from the room's top to its bottom;
                // with MinY 0 and MaxY 1000 that is 450.
                return (float)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.45f);
            }
        }

        private float SCYTHE_DEFAULT_POSITION_Y
        {
            get
            {
                // The hands rest lower than the head, at 55% of the room height (550 in the same
                // example).
                return (float)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.55f);
            }
        }

        private float SCYTHE_L_DEFAULT_POSITION_X
        {
            get
            {
                // The left hand sits 5% in from the room's left edge and the right hand 5% in from
                // the right edge.
                return (float)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f);
            }
        }

        private float SCYTHE_R_DEFAULT_POSITION_X
        {
            get
            {
                return (float)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.95f);
            }
        }

        /// <summary>
        /// Puts the head at the room's horizontal centre and both hands at their default spots,
        /// then rebuilds the arm joints so they match the new pose.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            center = new Vector2(BossRoom_CenterX, HEAD_DEFAULT_POSITION_Y);

            handPositionL.X = SCYTHE_L_DEFAULT_POSITION_X;
            handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y;

            handPositionR.X = SCYTHE_R_DEFAULT_POSITION_X;
            handPositionR.Y = SCYTHE_DEFAULT_POSITION_Y;

            positionArmJoints();
        }

        /// <summary>
        /// Copies a full pose in from the caller so the outro continues from it. The head rotation
        /// is the stored value, before Draw adds its extra 180 degrees.
        /// </summary>
        public void SetAnimations(Vector2 center, float headRotationRad, Vector2 handPositionL, Vector2 handPositionR, float shoulderOffsetY)
        {
            this.center = center;
            this.headRotation_Rad = headRotationRad;
            this.handPositionL = handPositionL;
            this.handPositionR = handPositionR;
            this.shoulderOffsetY = shoulderOffsetY;

            positionArmJoints();
        }

        public override void Initialize()
        {
            hbJointListL.Clear();
            hbJointListR.Clear();
            // The lists are filled with placeholder points because positionArmJoints writes to
            // them by index and cannot add to them.
            for (int i = 0; i < B_MantisCoreII.JOINTS_PER_ARM; i++)
            {
                hbJointListL.Add(Vector2.One);
                hbJointListR.Add(Vector2.One);
            }

            headRotation_Rad = MathHelper.ToRadians(180);
            armJointDrawCount = B_MantisCoreII.JOINTS_PER_ARM;
            drawShouldersAndHands = true;

            // The body is spawned far off at -9999; the next positionArmJoints call teleports it
            // under the head.
            mantisCoreBody = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII_Outro.B_MantisCoreBody>(new Vector2(-9999), Vector2.Zero);
            mantisCoreBody.SetParent(this);

            outroPhase = 0;
            outroTimer = 0f;

            base.Initialize();
        }

        private Vector2 HeadBobOffsetVector
        {
            get
            {
                return new Vector2(0, headBobOffsetY);
            }
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            MIRIZOStyleEngine.Persist();

            #region Outro

            if (outroPhase == 0)
            {
                // Eases the shoulder tilt toward level by 10% of what remains per frame, scaled by
                // TimeSpeed; at TimeSpeed 1 a value of 40 becomes 36.
                shoulderOffsetY = MathHelper.Lerp(shoulderOffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                // The head is only pulled up to its resting height when it sits lower (greater Y);
                // a head above it is left where it is.
                if (Center.Y > HEAD_DEFAULT_POSITION_Y)
                {
                    center.Y = MathHelper.Lerp(Center.Y, HEAD_DEFAULT_POSITION_Y, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                }

                float durationMS = 750;

                outroTimer += elapsedTimeMilliseconds;

                // The shake grows linearly from 0 to 32 over 750 ms; at 375 ms it is 16.
                ShakeIntensity = (outroTimer / durationMS) * 32;

                if (outroTimer >= durationMS)
                {
                    outroTimer = 0f;
                    outroPhase++;
                }
            }
            else if (outroPhase == 1)
            {
                shoulderOffsetY = MathHelper.Lerp(shoulderOffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                if (Center.Y > HEAD_DEFAULT_POSITION_Y)
                {
                    center.Y = MathHelper.Lerp(Center.Y, HEAD_DEFAULT_POSITION_Y, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                }

                // Phase 1 ends once both hands reach their resting height. The timer entered as 0,
                // so here it acts as a fall speed that grows by 2.5 per frame up to 150: at
                // TimeSpeed 1 a hand moves 2.5, then 5, then 7.5 pixels.
                if (handPositionL.Y >= SCYTHE_DEFAULT_POSITION_Y && handPositionR.Y >= SCYTHE_DEFAULT_POSITION_Y)
                {
                    outroTimer = 0f;
                    outroPhase++;
                }
                else
                {
                    outroTimer = MathHelper.Clamp(outroTimer + (2.5f * MIRIZOTimeEngine.TimeSpeed), 0f, 150f);

                    // Each hand stops 16 pixels below its resting height and shakes the camera
                    // once, on the frame it lands; the landing spot also meets the end test on the
                    // next frame.
                    if (handPositionL.Y < SCYTHE_DEFAULT_POSITION_Y + 16)
                    {
                        handPositionL.Y += outroTimer * MIRIZOTimeEngine.TimeSpeed;

                        if (handPositionL.Y >= SCYTHE_DEFAULT_POSITION_Y + 16)
                        {
                            handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y + 16;
                            Game1.Camera.Shake(80, 0.95f);
                        }
                    }

                    if (handPositionR.Y < SCYTHE_DEFAULT_POSITION_Y + 16)
                    {
                        handPositionR.Y += outroTimer * MIRIZOTimeEngine.TimeSpeed;

                        if (handPositionR.Y >= SCYTHE_DEFAULT_POSITION_Y + 16)
                        {
                            handPositionR.Y = SCYTHE_DEFAULT_POSITION_Y + 16;
                            Game1.Camera.Shake(80, 0.95f);
                        }
                    }
                }
            }
            else if (outroPhase == 2)
            {
                // Holds full shake for one second. Setting the timer to 9999 makes phase 3 act on
                // its first frame instead of waiting 125 ms.
                ShakeIntensity = 32;

                outroTimer += elapsedTimeMilliseconds;

                if (outroTimer >= 1000)
                {
                    outroPhase++;
                    outroTimer = 9999;
                }
            }
            else if (outroPhase == 3)
            {
                ShakeIntensity = 32;

                outroTimer += elapsedTimeMilliseconds;

                // Acts once every 125 ms.
                if (outroTimer >= 125)
                {
                    // The count starts equal to the list length, so the first tick only decrements
                    // it. Index 0, the shoulder point, is never exploded. With 6 joints per arm
                    // the ticks explode indices 5 down to 1, then the count reaches 0.
                    if (armJointDrawCount < hbJointListL.Count && armJointDrawCount > 0)
                    {
                        Vector2 explodePosition = hbJointListL[armJointDrawCount];

                        // Only the sound alternates between arms: even indices play at the right
                        // arm and odd indices at the left. Particles appear on both arms every
                        // tick.
                        if ((armJointDrawCount % 2) == 0)
                        {
                            explodePosition = hbJointListR[armJointDrawCount];
                        }

                        MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(explodePosition);

                        MIRIZOParticleEngine.GetInstance().Make_Explosion(hbJointListL[armJointDrawCount], 7, 6, false);
                        MIRIZOParticleEngine.GetInstance().Make_Explosion(hbJointListR[armJointDrawCount], 7, 6, false);

                        Game1.Camera.Shake(64, 0.925f);

                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(hbJointListL[armJointDrawCount], 4, 1, -80, 80, 8, 18, 0, 8, 200, 500, false, 32, 192, false);
                        MIRIZOParticleEngine.GetInstance().Make_MetalBurst(hbJointListR[armJointDrawCount], 4, 1, -80, 80, 8, 18, 0, 8, 200, 500, false, 32, 192, false);
                    }

                    armJointDrawCount--;
                    outroTimer = 0f;
                }

                // This is tested every frame rather than only on a tick, so the phase advances on
                // the same frame as the last decrement.
                if (armJointDrawCount <= 0)
                {
                    outroTimer = 0f;
                    outroPhase++;
                }
            }
            else if (outroPhase == 4)
            {
                ShakeIntensity = 32;

                outroTimer += elapsedTimeMilliseconds;

                // After 400 ms, both shoulders and hands blow up. Extra bursts at 320 and 640
                // pixels below each hand spread the effect down the tall hand sprite. After that,
                // only the head and body are drawn.
                if (outroTimer >= 400)
                {
                    Boss.MakeParticle_FinalExplosion(ShoulderL_Position);
                    Boss.MakeParticle_FinalExplosion(ShoulderR_Position);
                    Boss.MakeParticle_FinalExplosion(handPositionL);
                    Boss.MakeParticle_FinalExplosion(handPositionR);

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(ShoulderL_Position, 8, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(ShoulderR_Position, 8, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionL + new Vector2(0, 0), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionL + new Vector2(0, 320), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionL + new Vector2(0, 640), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionR + new Vector2(0, 0), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionR + new Vector2(0, 320), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(handPositionR + new Vector2(0, 640), 5, 1, -70, 70, 8, 32, 0, 125, 400, 900, false, 64, 256, false);

                    drawShouldersAndHands = false;

                    outroPhase++;
                    // A negative value starts the fall with a small upward motion. Adding 0.75 per
                    // frame, the head rises for about 27 frames, then drops faster and faster up
                    // to 80 pixels per frame.
                    outroTimer = -20;
                }
            }
            else
            {
                ShakeIntensity = 32;
                // The Scale setter clamps this at 3, so at TimeSpeed 1 the shrink from 4 takes 25
                // frames. Brightness falls with it from 255 to 128.
                Scale -= 0.04f * MIRIZOTimeEngine.TimeSpeed;

                outroTimer = MathHelper.Clamp(outroTimer + (0.75f * MIRIZOTimeEngine.TimeSpeed), -20f, 80f);
                center.Y += outroTimer * MIRIZOTimeEngine.TimeSpeed;

                // The boss dies only once its head is more than 1024 pixels below the visible
                // area. The final bursts are placed along the room floor, so they do not depend on
                // where the head ended up.
                if (Center.Y > Game1.Camera.ViewArea.Bottom + 1024)
                {
                    Game1.Camera.Shake(128, 0.95f);
                    GameState_Playing.GetInstance().FlashScreen();
                    MIRIZOAudioEngine.PlaySound("Mantis Core MK2 DEATH STEREO");

                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(BossRoom_CenterX - 512, BossRoom_MaxY + 128), 12, 1, -10, 50, 12, 32, 0, 125, 800, 1250, false, 64, 256, true);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(BossRoom_CenterX, BossRoom_MaxY + 128), 12, 1, -60, 60, 12, 32, 0, 125, 800, 1250, false, 64, 256, true);
                    MIRIZOParticleEngine.GetInstance().Make_MetalBurst(new Vector2(BossRoom_CenterX + 512, BossRoom_MaxY + 128), 12, 1, -50, 10, 12, 32, 0, 125, 800, 1250, false, 64, 256, true);

                    alive = false;
                }
            }

            #endregion //Outro

            // Small random explosions go off around the head and upper body in every phase.
            makeParticles_RandomExplosions(elapsedTimeMilliseconds, (int)Center.X - 192, (int)(Center.X + 180), (int)(Center.Y - 128), (int)(Center.Y + 512), "Explosion Small");

            base.Update(elapsedTimeMilliseconds);
            // Runs after the phase logic and base.Update, so the joints and body match this
            // frame's head and hand positions before Draw.
            positionArmJoints();
        }

        private void positionArmJoints()
        {
            // Joint i sits i/N of the way from the shoulder to the hand. With the shoulder at
            // (0,0), the hand at (0,600) and 6 joints, the joints fall at Y 0, 100 and so on up to
            // 500, one step short of the hand.
            Vector2 normalTo_hbV2 = MIRIZOUtility.NormalizedVectorFacingTarget(ShoulderL_Position, handPositionL);
            Vector2 startPosition_hbV2 = ShoulderL_Position;
            float incrementDistance = (startPosition_hbV2 - (handPositionL)).Length() / B_MantisCoreII.JOINTS_PER_ARM;

            for (int jointIndex = 0; jointIndex < B_MantisCoreII.JOINTS_PER_ARM; jointIndex++)
            {
                hbJointListL[jointIndex] = startPosition_hbV2 + (normalTo_hbV2 * (incrementDistance * jointIndex));
            }

            normalTo_hbV2 = MIRIZOUtility.NormalizedVectorFacingTarget(ShoulderR_Position, handPositionR);
            startPosition_hbV2 = ShoulderR_Position;
            incrementDistance = (startPosition_hbV2 - (handPositionR)).Length() / B_MantisCoreII.JOINTS_PER_ARM;

            for (int jointIndex = 0; jointIndex < B_MantisCoreII.JOINTS_PER_ARM; jointIndex++)
            {
                hbJointListR[jointIndex] = startPosition_hbV2 + (normalTo_hbV2 * (incrementDistance * jointIndex));
            }

            // The body gets the same bob and shake offsets as the head, and copies its colour and
            // scale, so it dims and shrinks in step.
            mantisCoreBody.Teleport(BodyPosition + HeadBobOffsetVector + ShakeVector);
            mantisCoreBody.DrawColor = DrawColor;
            mantisCoreBody.Scale = Scale;
        }

        private float SCALE_MIN { get { return 3.0f; } }
        private float SCALE_MAX { get { return 4.0f; } }

        private float BRIGHTNESS_MIN { get { return 128; } }
        private float BRIGHTNESS_MAX { get { return 255; } }

        private float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                // Every write to Scale is clamped to 3..4, which keeps ScaledAmount between 0 and
                // 1.
                scale = MathHelper.Clamp(value, SCALE_MIN, SCALE_MAX);
            }
        }

        private float ScaledAmount
        {
            get
            {
                return (Scale - SCALE_MIN) / (SCALE_MAX - SCALE_MIN);
            }
        }

        private float drawBrightness
        {
            get
            {
                // Brightness follows scale: Scale 3.5 gives ScaledAmount 0.5, which gives 191.5,
                // drawn as byte 191.
                return MathHelper.Lerp(BRIGHTNESS_MIN, BRIGHTNESS_MAX, MathHelper.Clamp(ScaledAmount, 0f, 1f));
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
        /// Sets how much of the bob and flinch offset a joint takes. Joints 0 and 1 take all of it,
        /// the share drops 0.2 per index down to 0.2 at index 5, and later joints take none. The
        /// result is scaled by Scale/4, so index 3 at Scale 3 gives 0.6 * 0.75 = 0.45.
        /// </summary>
        private float getArmJointOffsetModifier(int index)
        {
            float value = 0f;

            if (index <= 1)
            {
                value = 1f;
            }
            else if (index == 2)
            {
                value = 0.8f;
            }
            else if (index == 3)
            {
                value = 0.6f;
            }
            else if (index == 4)
            {
                value = 0.4f;
            }
            else if (index == 5)
            {
                value = 0.2f;
            }

            return value * (Scale / 4f);
        }

        private Vector2 BodyPosition
        {
            get
            {
                // Every part offset below is multiplied by Scale/4, so the parts pull in toward
                // the head as it shrinks. At Scale 3 the body sits 192 pixels below the head
                // instead of 256, before adding half the shoulder tilt.
                return Center + new Vector2(0, 256 + (shoulderOffsetY * 0.5f)) * (Scale / 4f);
            }
        }

        private Vector2 ShoulderL_Position
        {
            get
            {
                // The two shoulders use shoulderOffsetY with opposite signs, so a non-zero value
                // tilts them: one lowers while the other rises.
                return Center + new Vector2(-256, -64 + shoulderOffsetY) * (Scale / 4f);
            }
        }

        private Vector2 ShoulderR_Position
        {
            get
            {
                return Center + new Vector2(256, -64 - shoulderOffsetY) * (Scale / 4f);
            }
        }

        private Vector2 ScytheL_Position
        {
            get
            {
                return handPositionL + new Vector2(0, 448) * (Scale / 4f);
            }
        }

        private Vector2 ScytheR_Position
        {
            get
            {
                return handPositionR + new Vector2(0, 448) * (Scale / 4f);
            }
        }

        private Vector2 CoreL_Position
        {
            get
            {
                // Each core sits 48 pixels above its hand at full scale.
                return handPositionL + new Vector2(0, -48) * (Scale / 4f);
            }
        }

        private Vector2 CoreR_Position
        {
            get
            {
                return handPositionR + new Vector2(0, -48) * (Scale / 4f);
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            #region Draw the shoulders

            if (drawShouldersAndHands)
            {
                // Both shoulders use the same source rectangle; the right one is mirrored.
                spriteBatch.Draw(spriteSheet, ShoulderL_Position + HeadBobOffsetVector + ShakeVector, new Rectangle(192, 0, 112, 112), DrawColor, 0, new Vector2(56, 56), Scale, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, ShoulderR_Position + HeadBobOffsetVector + ShakeVector, new Rectangle(192, 0, 112, 112), DrawColor, 0, new Vector2(56, 56), Scale, SpriteEffects.FlipHorizontally, 0);
            }

            #endregion //Draw the shoulders

            #region Draw the head

            spriteBatch.Draw(spriteSheet, Center + HeadBobOffsetVector + ShakeVector, new Rectangle(0, 0, 112, 112), DrawColor, headRotation_Rad + MathHelper.ToRadians(180), new Vector2(56, 56), Scale, SpriteEffects.None, 0f);

            #endregion //Draw the head

            if (drawShouldersAndHands)
            {
                #region Draw the clockwork arm joints

                // The loop starts at 1 so the joint sitting on the shoulder is not drawn. The
                // break hides every joint past armJointDrawCount, which is how phase 3 removes the
                // arms from the hand end.
                for (int i = 1; i < hbJointListL.Count; i++)
                {
                    if (i > armJointDrawCount)
                    {
                        break;
                    }

                    // Joints near the shoulder follow the bob and flinch fully while those near
                    // the hand barely move. Joints are drawn at 0.875 of the boss scale.
                    spriteBatch.Draw(spriteSheet, hbJointListL[i] + ((HeadBobOffsetVector + FlinchVector) * getArmJointOffsetModifier(i)) + ShakeVector, new Rectangle(192, 112, 70, 70), DrawColor, 0, new Vector2(35, 35), Scale * 0.875f, SpriteEffects.None, 0);
                    spriteBatch.Draw(spriteSheet, hbJointListR[i] + ((HeadBobOffsetVector + FlinchVector) * getArmJointOffsetModifier(i)) + ShakeVector, new Rectangle(192, 112, 70, 70), DrawColor, 0, new Vector2(35, 35), Scale * 0.875f, SpriteEffects.None, 0);
                }

                #endregion //Draw the clockwork arm joints

                #region Draw the hands, blades, & cores

                // Hands get shake but no bob. The origin (40,40) sits near the top of the 80x300
                // source, so handPosition marks the top of the hand and the blade hangs below it.
                spriteBatch.Draw(spriteSheet, handPositionL + ShakeVector, new Rectangle(112, 0, 80, 300), DrawColor, 0, new Vector2(40, 40), Scale, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, handPositionR + ShakeVector, new Rectangle(112, 0, 80, 300), DrawColor, 0, new Vector2(40, 40), Scale, SpriteEffects.FlipHorizontally, 0);

                spriteBatch.Draw(spriteSheet, CoreL_Position + ShakeVector, new Rectangle(262, 152, 40, 40), DrawColor, 0, new Vector2(20, 20), Scale, SpriteEffects.None, 0);
                spriteBatch.Draw(spriteSheet, CoreR_Position + ShakeVector, new Rectangle(262, 152, 40, 40), DrawColor, 0, new Vector2(20, 20), Scale, SpriteEffects.None, 0);

                #endregion //Draw the hands, blades, & cores
            }

            base.Draw(spriteBatch);
        }
    }
}
