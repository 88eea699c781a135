/*
 * Runs a giant missile in the rex-rocket boss fight, built on PassThruFloor. Unreflected, it
 * either lunges toward a target set by Launch or eases leftward toward a speed cap. MarkExplosive
 * attaches a private reflectable-tip entity that Update pins to the nose every frame. An explosive
 * missile shakes harder as it nears the room's left side, and bursts into bullets plus an
 * explosion entity once it passes one eighth of the room. A perfect reflect of the tip calls
 * WasReflected, which turns the missile into a spinning projectile that strikes any active rex
 * boss within 288 px. SetBossRoomDimensions feeds the shake, explosion and room-edge kill checks,
 * and the missile dies 640 px past the room edge it is heading toward.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    public class PTF_RexRocket_GiantMissile : PassThruFloor
    {
        private Texture2D spriteSheet;
        /// <summary>
        /// Vector2.Zero means no target, so Update uses the gentle leftward cruise instead of the
        /// lunge.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        private int maxMoveSpeed = 4;
        private ReflectType reflectType = ReflectType.Unreflectable;

        private WE_RexRocket_GiantMissile_ReflectableTip reflectableTip;
        private bool wasReflected;
        private float rotationDeg;

        /// <summary>
        /// Room edges stay 0 until SetBossRoomDimensions is called.
        /// </summary>
        private int BossRoom_MinX;
        private int BossRoom_MaxX;

        private bool isExplosive;

        private float rocketAnimTimer;
        private int rocketAnimFrameX;
        private float animTimer;
        private int animFrameY;

        /// <summary>
        /// The two offset vectors feed only drawCenter and never move the hitbox. The shake offset
        /// is used for explosive missiles, and the position offsets for a slow idle bob.
        /// </summary>
        private Vector2 shakeOffsetVector = Vector2.Zero;
        private Vector2 positionOffsetVector = Vector2.Zero;
        private Vector2 positionTargetOffsetVector = Vector2.Zero;

        public PTF_RexRocket_GiantMissile()
        {
            // The 512 × 96 box matches the 148 × 52 body frame at 4× scale, minus some margin.
            Width = 4 * 128;
            Height = 4 * 24;
            alwaysUpdate = true;
        }

        public override int GetDrawOrder() { return 45; }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_rexRocket");

            base.loadContent();
        }

        #region Properties

        private Vector2 reflectableTipPosition
        {
            get
            {
                // The nose sits 53 sprite pixels (212 screen px) left of centre, because the
                // missile faces left.
                return Center + (new Vector2(-53f, 0) * 4f);
            }
        }

        /// <summary>
        /// Wraps the angle with a single correction, so 365 becomes 5 and −10 becomes 350. Exactly
        /// 360 is left as is.
        /// </summary>
        private float RotationDeg
        {
            get
            {
                return rotationDeg;
            }
            set
            {
                rotationDeg = value;

                if (rotationDeg > 360f)
                { rotationDeg -= 360f; }

                if (rotationDeg < 0f)
                { rotationDeg += 360f; }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the tip's perfect-reflect handler calls this, and it does so while the tip still
        /// exists. Collisions are switched off and the tip is removed, so the missile cannot be
        /// reflected again. Then it is fired at a fixed 25 px per step along the reflect direction.
        /// </summary>
        public void WasReflected(Vector2 reflectDirection)
        {
            wasReflected = true;
            ignoreAllCollisions = true;

            reflectableTip.KillMe();
            reflectableTip = null;

            GameState_Playing.GetInstance().AddLagFrames(5);

            Velocity = MIRIZOUtility.SafeNormalize(reflectDirection) * 25f;
        }

        public void SetBossRoomDimensions(int minX, int maxX)
        {
            BossRoom_MinX = minX;
            BossRoom_MaxX = maxX;
        }

        public bool IsExplosive { get { return isExplosive; } }

        /// <summary>
        /// Sets a target 0.75 × 512 = 384 px to the left at the same height, which starts the lunge
        /// branch in Update.
        /// </summary>
        public void Launch()
        {
            targetPosition = Center + new Vector2(-Width * 0.75f, 0);
        }

        public void MarkSlow()
        {
            maxMoveSpeed = MIRIZODifficultyEngine.GetValue(B_RexRocket._idleMissileSpeedMin);
            isExplosive = false;
        }

        /// <summary>
        /// Clearing targetPosition switches Update to the cruise branch. The tip is spawned far
        /// off-screen and then teleported to the nose on the next Update.
        /// </summary>
        public void MarkExplosive()
        {
            isExplosive = true;

            if (velocity.X < 0)
            { velocity.X = -15f; }

            if (velocity.X > 0)
            { velocity.X = 15f; }

            maxMoveSpeed = MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileSpeed);
            targetPosition = Vector2.Zero;

            velocity.X = -maxMoveSpeed;

            // Start a new reflectable tip.
            reflectableTip = MIRIZOEntityEngine.MakeGenericEntity<WE_RexRocket_GiantMissile_ReflectableTip>(new Vector2(-9999), Vector2.Zero);
            reflectableTip.ReflectType = ReflectType;
            reflectableTip.SetParent(this);
        }

        public ReflectType ReflectType { get { return reflectType; } set { this.reflectType = value; } }

        public override void Initialize()
        {
            // The reflect colour is chosen once per spawn and shared with the tip and with the
            // bullets the missile fires.
            ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

            ignoreAllCollisions = false;
            RotationDeg = 0f;
            reflectableTip = null;
            wasReflected = false;
            isExplosive = false;
            targetPosition = Vector2.Zero;

            // Idle missiles get a random cruise speed, which MarkSlow or MarkExplosive can
            // replace.
            maxMoveSpeed = Game1.RandomNumber.Next(
                MIRIZODifficultyEngine.GetValue(B_RexRocket._idleMissileSpeedMin),
                MIRIZODifficultyEngine.GetValue(B_RexRocket._idleMissileSpeedMax));

            shakeOffsetVector = Vector2.Zero;

            targetPosition = Vector2.Zero;

            base.Initialize();
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            // A reflected missile moves its centre directly by velocity and spins 10° per step.
            if (wasReflected == true)
            {
                RotationDeg += (10f * MIRIZOTimeEngine.TimeSpeed);

                center += Velocity * MIRIZOTimeEngine.TimeSpeed;

                // Check for hits.
                foreach (B_RexRocket rexBoss in MIRIZOEntityEngine.FindAllActive<B_RexRocket>())
                {
                    float distance = (Center - rexBoss.Center).Length();

                    // Only the first rex boss within 288 px is hit. The explosion goes halfway
                    // between the two centres, and break stops any further checks.
                    if (distance < 288f)
                    {
                        rexBoss.WasHitByReflectedMissile(Velocity);
                        bigExplosion(Vector2.Lerp(Center, rexBoss.Center, 0.5f));

                        KillMe();
                        break;
                    }
                }

                // Check for entry into map-beyond-map.
                if (Center.Y < Game1.Camera.ViewArea.Top - 768 ||
                    Center.Y > Game1.Camera.ViewArea.Bottom + 768 ||
                    Center.X > Game1.Camera.ViewArea.Right + 768 ||
                    Center.X < Game1.Camera.ViewArea.Left - 768)
                {
                    KillMe();
                }
            }
            else {

                #region Fly

                // Cruise mode closes 2% of the gap to −maxMoveSpeed each step. From 0 with a cap
                // of 4, the first step gives −0.08. Vertical motion is cancelled.
                if (targetPosition == Vector2.Zero)
                {
                    velocity.X = MathHelper.Lerp(velocity.X, -maxMoveSpeed, 0.02f * MIRIZOTimeEngine.TimeSpeed);
                    velocity.Y = 0f;
                }
                else {
                    // Lunge mode sets the speed to 15% of the remaining gap, clamped to ±30. A
                    // fresh Launch gap of 384 px gives −57.6, which is clamped to −30. The target
                    // is dropped once the speed falls to 2 × TimeSpeed, which happens within about
                    // 13 px of the target at TimeSpeed 1.
                    float targetX_speed = MathHelper.Lerp(Center.X, targetPosition.X, 0.15f) - Center.X;
                    velocity.X = MathHelper.Clamp(targetX_speed, -30f, 30f);
                    center.Y = targetPosition.Y;

                    if (Math.Abs(Velocity.X) <= 2f * MIRIZOTimeEngine.TimeSpeed)
                    { targetPosition = Vector2.Zero; }
                }

                #endregion

                // Always shake, if this is an explosive missile.
                if (IsExplosive == true)
                {
                    // The detonation line is one eighth of the way into the room, so a room
                    // spanning 0 to 1600 gives x = 200.
                    float explosionX = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.125f);

                    shakeOffsetVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
                    shakeOffsetVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                    // Shake amplitude scales from 20 at the left edge down to 0 at the right edge,
                    // and it keeps growing past 20 once the missile is left of the room.
                    shakeOffsetVector *= MathHelper.Lerp(20f, 0f, (Center.X - BossRoom_MinX) / (BossRoom_MaxX - BossRoom_MinX));

                    // Explode.
                    if (Center.X < explosionX)
                    {
                        // With a bullet count of zero, only the explosion entity below fires.
                        if (MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileBulletCount) > 0)
                        {
                            float burstRand = Game1.RandomNumber.NextFloat();

                            Enemy.FireBulletBurst(
                                Center, 0,
                                MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileBulletCount),
                                MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileBulletSpeed),
                                0, 360, ReflectType, burstRand, BulletStyle.Ball96);

                            // The second ring uses the same random value plus 0.5 and 75% of the
                            // bullet speed, so it does not overlap the first ring exactly.
                            if (MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileMoreBullets) == true)
                            {
                                Enemy.FireBulletBurst(
                                    Center, 64,
                                    MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileBulletCount),
                                    (int)(MIRIZODifficultyEngine.GetValue(B_RexRocket._exMissileBulletSpeed) * 0.75f),
                                    0, 360, ReflectType, burstRand + 0.5f, BulletStyle.Ball96);
                            }
                        }

                        EnemyBullet_Explosion exp = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(Center, Vector2.Zero);
                        exp.SetParameters(384, 384, 10, true, 1f);

                        // KillMe only clears the alive flag and removes the tip, so bigExplosion
                        // can still run afterwards.
                        KillMe();
                        bigExplosion(Center);
                    }
                }
            }

            base.Update(elapsedTimeMilliseconds);

            #region Animation / Shake / Tip

            // Do idle shake.
            Vector2 posOffsetDelta = positionOffsetVector - positionTargetOffsetVector;

            // Once the bob is within 1 px of its target, a new random vertical target is picked,
            // which gives a continuous idle wobble.
            if (posOffsetDelta.Length() < 1)
            { positionTargetOffsetVector.Y = Game1.RandomNumber.Next(-6, 7); }

            positionOffsetVector = Vector2.Lerp(positionOffsetVector, positionTargetOffsetVector, 0.08f * MIRIZOTimeEngine.TimeSpeed);

            // Keeps the tip's hitbox on the nose after this step's movement.
            if (reflectableTip != null)
            { reflectableTip.Teleport(reflectableTipPosition); }

            // The body animates at 83 ms per frame across 3 frames. Any leftover time is dropped
            // when the timer resets.
            animTimer += elapsedTimeMilliseconds;
            if (animTimer >= 83)
            {
                animFrameY++;

                if (animFrameY > 2)
                { animFrameY = 0; }

                animTimer = 0;
            }

            #region Rocket's Exhaust Animation

            // Individual animation for the rocket FX.
            if ((Velocity.X < 0 && Center.X < BossRoom_MinX - 640) ||
                (Velocity.X > 0 && Center.X > BossRoom_MaxX + 640))
            { KillMe(); }

            // The exhaust cycles through its 3 frames about twice as fast as the body, at 41 ms
            // per frame.
            rocketAnimTimer += elapsedTimeMilliseconds;
            if (rocketAnimTimer >= 41)
            {
                rocketAnimFrameX++;

                if (rocketAnimFrameX > 2)
                { rocketAnimFrameX = 0; }

                rocketAnimTimer = 0;
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// The sound plays at the missile's own centre, while the particles use explosionCenter.
        /// There are four large puffs within 160 px, then a cross-shaped spray.
        /// </summary>
        private void bigExplosion(Vector2 explosionCenter)
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Center);

            int spread = 160;
            Vector2 moveVector = Vector2.Zero;

            Game1.Camera.Shake(64f, 0.95f);

            for (int expLoop = 0; expLoop < 4; expLoop++)
            {
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    explosionCenter + new Vector2(Game1.RandomNumber.Next(-spread, spread), Game1.RandomNumber.Next(-spread, spread)),
                    Vector2.Zero, 0f, new Rectangle(0, 104, 26 * 2, 26 * 2),
                    null, Color.White, 255, 0f, 0f, 0f, 3f * 2, 1f, (byte)24, 4, true, Game1.RandomNumber.Next(0, 5 * 32));
            }

            // A quick spread of 24px particles.
            int startRot = Game1.RandomNumber.Next(10, 80);
            // The four arms are 90° apart, starting at a random 10–80°. Each arm holds five
            // particles spaced 96 px apart, with scale shrinking from 6 by 0.25 per step.
            for (int j = 0; j < 4; j++)
            {
                moveVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(startRot + j * 90)));

                for (int i = 0; i < 5; i++)
                {
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        explosionCenter + moveVector * i * 96f,
                        Vector2.Zero, 0f, new Rectangle(0, 26, 26, 26),
                        null, Color.White, 255, 0f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), 0f, 6f - i * 0.25f, 1f, (byte)24, 8, true, i * 20);
                }
            }
        }

        /// <summary>
        /// Kills the tip as well, so no tip entity outlives its missile.
        /// </summary>
        public void KillMe()
        {
            if (reflectableTip != null)
            {
                reflectableTip.KillMe();
                reflectableTip = null;
            }

            alive = false;
        }

        #region Drawing

        /// <summary>
        /// Visual position only, combining the idle bob and the explosive shake.
        /// </summary>
        private Vector2 drawCenter
        { get { return Center + positionOffsetVector + shakeOffsetVector; } }

        /// <summary>
        /// The exhaust sits 280 px behind the centre and turns with the missile.
        /// </summary>
        private Vector2 exhaustPosition
        { get { return drawCenter + (Vector2.Transform(new Vector2(280f, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(RotationDeg)))); } }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Draw rocket exhaust FX
            int verticalBlockOffset = 0;
            // Yellow reflect types use the second block of rows on the sheet: 156 px lower for the
            // exhaust and 52 px lower for the body.
            if (ReflectType == Bleed_II.ReflectType.Yellow)
            { verticalBlockOffset = 1; }
            spriteBatch.Draw(spriteSheet, exhaustPosition,
                new Rectangle?(new Rectangle(444, verticalBlockOffset * (3 * 52) + (52 * rocketAnimFrameX), (int)(26 * 2), (int)(26 * 2))),
                Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(13 * 2, 13 * 2), 2.5f, SpriteEffects.None, 0.0f);

            // Draw missile body.
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle?(new Rectangle((int)(animFrameY * (37 * 4)), verticalBlockOffset * (13 * 4), (int)(37 * 4), (int)(13 * 4))),
                Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(18.5f * 4, 6.5f * 4), 4, SpriteEffects.None, 0.0f);

            // Draw ExPaint (if applicable)
            if (IsExplosive)
            {
                // The explosive paint overlay, two body rows down, is drawn only while a tip
                // exists and that tip can be reflected.
                if (reflectableTip != null && reflectableTip.ReflectType != Bleed_II.ReflectType.Unreflectable)
                {
                    spriteBatch.Draw(spriteSheet, drawCenter,
                        new Rectangle?(new Rectangle((int)(animFrameY * (37 * 4)), (2 * (13 * 4)) + verticalBlockOffset * (13 * 4), (int)(37 * 4), (int)(13 * 4))),
                        Color.White, MathHelper.ToRadians(RotationDeg), new Vector2(18.5f * 4, 6.5f * 4), 4, SpriteEffects.None, 0.0f);
                }
            }

            // Draw the reflectable tip if the player is in debug mode
            if (MIRIZOCheatEngine.DrawHitboxes == true && reflectableTip != null)
            { reflectableTip.Draw(spriteBatch); }
        }

        #endregion

        /// <summary>
        /// An 88 × 88 hit zone that stands in for the missile's nose when reflect checks run.
        /// </summary>
        private class WE_RexRocket_GiantMissile_ReflectableTip : WorldEntity
        {
            private PTF_RexRocket_GiantMissile parent;

            public WE_RexRocket_GiantMissile_ReflectableTip()
            {
                Width = 22 * 4;
                Height = 22 * 4;

                blocksPlayer = false;
            }

            public void SetParent(PTF_RexRocket_GiantMissile parent)
            {
                this.parent = parent;
            }

            /// <summary>
            /// Clearing the parent here means SetParent has to run after initialization, or the
            /// link is lost.
            /// </summary>
            public override void  Initialize()
            {
                parent = null;

 	            base.Initialize();
            }

            /// <summary>
            /// The tip is made unreflectable so that a second reflect cannot fire WasReflected
            /// again.
            /// </summary>
            public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
            {
                // Tell the parent missile to detach.
                if (parent != null && parent.Alive == true)
                { parent.WasReflected(reflectDirection); }

                ReflectType = ReflectType.Unreflectable;

                base.WasReflected_Perfect(reflectDirection, player);
            }

            public void KillMe()
            {
                alive = false;
            }
        }

        #endregion
    }
}
