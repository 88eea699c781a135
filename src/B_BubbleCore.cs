using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#if DEBUG
using Microsoft.Xna.Framework.Input;
#endif

namespace Bleed_II
{
    public class B_BubbleCore : Boss
    {
        /// <summary>
        /// Used to define where the Boss has moved to on the field.
        /// </summary>
        private enum BubbleState
        {
            Idle,
            Bounce,
            Perimeter
        }

        private BubbleState bossState;
        private BubbleState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value)
                {
                    // We're switching states, so reset the state-specific variables first
                    attackTimer = 0.0f;
                    attackPhase = 0;
                }

                // Finish setting state
                bossState = value;
            }
        }

        float attackTimer = 0.0f;
        int attackPhase = 0;

        const int BUBBLE_MIN_SPAWN_RATE = 80;
        const int BUBBLE_MAX_SPAWN_RATE = 320;

        int[] pastBossStates = new int[2];
        int StaleBossState
        {
            get
            {
                if(pastBossStates[0] == pastBossStates[1])
                    return pastBossStates[0];
                else
                    return 0;
            }
        }

        BubbleState LastBossState
        {
            get { return (BubbleState)pastBossStates[0]; }
        }


        BubbleState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            BubbleState newState = LastBossState;

            if (allowRepeats)
            {
                newState = (BubbleState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)newState == StaleBossState)
                    newState = (BubbleState)Game1.RandomNumber.Next(minState, maxState + 1);
            }
            else
            {
                for (int i = 32; newState == LastBossState && i > 0; i--)
                    newState = (BubbleState)Game1.RandomNumber.Next(minState, maxState + 1);
            }

            // Tweak the pastBossStates array
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;

            return newState;
        }


        bool IsOnRightSide
        {
            get
            {
                if (Center.X > BossRoom_CenterX)
                    return true;
                else
                    return false;
            }
        }

        const int BUBBLE_MIN_BURST_RATE = 1200;
        const int BUBBLE_MAX_BURST_RATE = 2400;

        const int MOVE_SPEED_MIN = 10;
        const int MOVE_SPEED_MAX = 20;

        const float MOVE_LERP_MIN = 0.1f;
        const float MOVE_LERP_MAX = 0.05f;

        /// <summary>
        /// In the constructor, the values of the object are set. This MUST be called by any subclasses.
        /// </summary>
        public B_BubbleCore()
            : base()
        {
            Width = 320;
            Height = 320;

            weight = 0;

            maxHealth = 2000;
            damage = 10;
            knockback = 20;

            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
        }


        Vector2 targetPosition = Vector2.Zero;

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            getNewTargetPosition();
        }

        void getNewTargetPosition()
        {
            if (IsOnRightSide)
            {
                targetPosition.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX,
                BossRoom_CenterX, 0.30f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_CenterX,
                0.75f));
            }
            else
            {
                targetPosition.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_CenterX,
                BossRoom_MaxX, 0.25f), (int)MathHelper.Lerp(BossRoom_CenterX, BossRoom_MaxX, 0.70f));
            }

            // Y position is identical
            targetPosition.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY,
                BossRoom_MaxY, 0.35f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));
        }

        // Linear difficulty system, it's the only one we have at the moment
        float DIFFICULTY_LIMITER = 0.10f;

        float BUBBLE_SPAWN_RATE
        {
            get
            {
                return MathHelper.Lerp(BUBBLE_MIN_SPAWN_RATE, BUBBLE_MAX_SPAWN_RATE, MathHelper.Clamp(
                    (float)Health / (float)MaxHealth, DIFFICULTY_LIMITER, 1.0f));
            }
        }

        float BUBBLE_BURST_RATE
        {
            get
            {
                return MathHelper.Lerp(BUBBLE_MIN_BURST_RATE, BUBBLE_MAX_BURST_RATE, MathHelper.Clamp(
                    (float)Health / (float)MaxHealth, DIFFICULTY_LIMITER, 1.0f));
            }
        }

        float MOVE_SPEED
        {
            get
            {
                return MathHelper.Lerp(MOVE_SPEED_MAX, MOVE_SPEED_MIN, MathHelper.Clamp(
                    (float)Health / (float)MaxHealth, DIFFICULTY_LIMITER, 1.0f));
            }
        }

        float MOVE_LERP_SPEED
        {
            get
            {
                return MathHelper.Lerp(MOVE_LERP_MIN, MOVE_LERP_MAX, MathHelper.Clamp(
                    (float)Health / (float)MaxHealth, DIFFICULTY_LIMITER, 1.0f));
            }
        }

        /// <summary>
        /// Bring the entity to it's default state. Subclasses should call this themselves.
        /// </summary>
        public override void Initialize()
        {
            bubbleSpawnTimer = 0;
            bubbleBurstTimer = 0;
            shotCounter = 0;

            BossState = BubbleState.Idle;
            attackPhase = 0;
            attackTimer = 0;

            base.Initialize();
        }

        int shotCounter = 0;
        float bubbleSpawnTimer = 0;
        float bubbleBurstTimer = 0;

        /// <summary>
        /// Update is called every frame. This is where you want to put any AI, movement checks, etc.
        /// </summary>
        /// <param name="elapsedTimeMilliseconds">How long has passed since the last update, in milliseconds.</param>
        public override void Update(float elapsedTimeMilliseconds)
        {
            bubbleSpawnTimer += elapsedTimeMilliseconds;
            if (bubbleSpawnTimer >= BUBBLE_SPAWN_RATE)
            {
                spawnBubble(0, 360);
                bubbleSpawnTimer = Game1.RandomNumber.Next(-40, 0); // Give some variance...
            }

            bubbleBurstTimer += elapsedTimeMilliseconds;
            if (bubbleBurstTimer > BUBBLE_BURST_RATE)
            {
                // What does bubble burst look like?
                var bubbles = MIRIZOEntityEngine.FindAllActive< E_BubbleCore_Bubble> ();
                foreach (var b in bubbles)
                    b.Burst();

                bubbleBurstTimer = Game1.RandomNumber.Next(-1000, 0); // 1 second variance

                MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(156, 52,
                    52, 52), null, Color.White, 128, 4.0f, 0f, 0, 7, 1.025f, 8, 1, true, 0, -1, false, false);
            }

            switch (BossState)
            {
                case BubbleState.Idle:
                    {
                        extraUpdates = 0;

                        #region Idle
                        if (attackPhase == 0)
                        {
                            shotCounter = Game1.RandomNumber.Next(3, 6);
                            attackPhase++;
                            attackTimer = 0.0f;
                        }
                        else if (attackPhase == 1)
                        {
                            // Move towards Target Position
                            velocity = Vector2.Lerp(center, targetPosition, MOVE_LERP_SPEED) - center;

                            if (velocity.Length() > 30)
                                velocity = MIRIZOUtility.SafeNormalize(velocity) * 30;

                            // Are we close enough to the target?
                            if ((center - targetPosition).Length() < 4)
                            {
                                // Get a new target position
                                getNewTargetPosition();
                                shotCounter--;
                            }

                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0.0f;
                            }

                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer > 250f)
                                BossState = GetRandomBossState(1, 2, true);
                        }

                        #endregion

                        break;
                    }
                case BubbleState.Bounce:
                    {
                        extraUpdates = 1;

                        #region Bounce Attack
                        if (attackPhase == 0)
                        {
                            Velocity = Vector2.Transform(MIRIZOUtility.GetRandomVector2(310, BUBBLE_MAX_SPAWN_RATE),
                                Matrix.CreateRotationZ(MathHelper.ToRadians(90) *
                                Game1.RandomNumber.Next(0, 2)));

                            Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MOVE_SPEED;

                            shotCounter = Game1.RandomNumber.Next(5, 9);
                            attackPhase++;
                            attackTimer = 0.0f;
                        }
                        else if (attackPhase == 1)
                        {
                            if ((Velocity.X < 0 && MinX < BossRoom_MinX) || (Velocity.X > 0 && MaxX > BossRoom_MaxX))
                            {
                                // Off in X direction, bounce it
                                
                                for (int i = 0; i < 4; i++)
                                {
                                    if(velocity.X < 0)
                                        spawnBubble(45, 135);
                                    else
                                        spawnBubble(225, 315);
                                }
                                
                                Game1.Camera.Shake(32f, 0.975f);
                                velocity.X *= -1;
                                shotCounter--;
                            }

                            if ((Velocity.Y < 0 && MinY < BossRoom_MinY) || (Velocity.Y > 0 && MaxY > BossRoom_MaxY))
                            {
                                // Off in Y direction, bounce it

                                for (int i = 0; i < 4; i++)
                                    if(velocity.Y < 0)
                                        spawnBubble(135, 225);
                                    else
                                        spawnBubble(315, 405);
                                
                                Game1.Camera.Shake(32f, 0.975f);
                                velocity.Y *= -1;
                                shotCounter--;
                            }

                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // Slow Down via Arbitrary Velocity Dampening

                            if ((Velocity.X < 0 && MinX < BossRoom_MinX) || (Velocity.X > 0 && MaxX > BossRoom_MaxX))
                            {
                                // Off in X direction, bounce it
           
                                Game1.Camera.Shake(32f, 0.975f);
                                velocity.X *= -1;
                            }

                            if ((Velocity.Y < 0 && MinY < BossRoom_MinY) || (Velocity.Y > 0 && MaxY > BossRoom_MaxY))
                            {
                                // Off in Y direction, bounce it

                                Game1.Camera.Shake(32f, 0.975f);
                                velocity.Y *= -1;
                            }

                            Velocity += ((Velocity * 0.95f) - Velocity) * MIRIZOTimeEngine.TimeSpeed;

                            if (Velocity.Length() < 4)
                            {
                                Velocity = Vector2.Zero;
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else
                        {
                            // Exhaust Cooldown
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer > 250)
                            {
                                BossState = BubbleState.Idle;
                            }
                        }

                        #endregion

                        break;
                    }

                case BubbleState.Perimeter:
                    {
                        #region Perimeter Attack

                        if (attackPhase == 0)
                        {
                            // Get the top-center of the room for reference
                            targetPosition = new Vector2(BossRoom_CenterX, BossRoom_MinY + Height / 2);

                            attackPhase++;
                            attackTimer = 0.0f;
                        }
                        else if (attackPhase == 1)
                        {
                            // Move towards Target Position
                            velocity = Vector2.Lerp(center, targetPosition, MOVE_LERP_SPEED) - center;

                            if (velocity.Length() > 30)
                                velocity = MIRIZOUtility.SafeNormalize(velocity) * 30;

                            // Are we close enough to the target?
                            if ((center - targetPosition).Length() < 4)
                            {
                                // Snap into position
                                center = targetPosition;

                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // Get Turning "Force"
                            shotCounter = Game1.RandomNumber.Next(0, 2);
                            attackPhase++;
                            attackTimer = 0.0f;
                        }
                        else if (attackPhase == 3)
                        {
                            // Slowly Begin Moving

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer > 500f)
                            {
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            // Move Right
                            extraUpdates = 1;

                            if (shotCounter == 0)
                                velocity.X = MOVE_SPEED;
                            else
                                velocity.X = -MOVE_SPEED;

                            velocity.Y = 0;

                            // Are we at the end of the room?
                            if ((Velocity.X < 0 && MinX < BossRoom_MinX) || (Velocity.X > 0 && MaxX > BossRoom_MaxX))
                            {
                                if (MinX < BossRoom_MinX)
                                    center.X = BossRoom_MinX + Width / 2;
                                if (MaxX > BossRoom_MaxX)
                                    center.X = BossRoom_MaxX - Width / 2;

                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // Move Right-Center
                            extraUpdates = 1;

                            velocity.X = 0;
                            velocity.Y = MOVE_SPEED;

                            if (MaxY > BossRoom_MaxY)
                            {
                                center.Y = BossRoom_MaxY - Height / 2;
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 6)
                        {
                            // Move Left
                            extraUpdates = 1;

                            if (shotCounter == 0)
                                velocity.X = -MOVE_SPEED;
                            else
                                velocity.X = MOVE_SPEED;

                            velocity.Y = 0;

                            // Are we at the end of the room?
                            if ((Velocity.X < 0 && MinX < BossRoom_MinX) || (Velocity.X > 0 && MaxX > BossRoom_MaxX))
                            {
                                if (MinX < BossRoom_MinX)
                                    center.X = BossRoom_MinX + Width / 2;
                                if (MaxX > BossRoom_MaxX)
                                    center.X = BossRoom_MaxX - Width / 2;

                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 7)
                        {
                            // Move Left-Center
                            extraUpdates = 1;

                            velocity.X = 0;
                            velocity.Y = -MOVE_SPEED;

                            if (MinY < BossRoom_MinY)
                            {
                                center.Y = BossRoom_MinY + Height / 2;
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else if (attackPhase == 8)
                        {
                            // Move Center
                            extraUpdates = 1;

                            if (shotCounter == 0)
                                velocity.X = MOVE_SPEED;
                            else
                                velocity.X = -MOVE_SPEED;

                            velocity.Y = 0;

                            // Are we at the center?
                            if (Math.Abs(Center.X - (BossRoom_CenterX)) < (MOVE_SPEED + 4))
                            {
                                // Snap To Center
                                center = new Vector2(BossRoom_CenterX, center.Y);

                                Velocity = Vector2.Zero;
                                attackPhase++;
                                attackTimer = 0.0f;
                            }
                        }
                        else
                        {
                            // Exhaust Cooldown
                            extraUpdates = 0;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer > 500)
                            {
                                BossState = BubbleState.Idle;
                            }
                        }

                        // Boost Bubble Spawning
                        if (attackPhase >= 4 && attackPhase <= 8)
                        {
                            bubbleSpawnTimer += elapsedTimeMilliseconds / 4;
                        }

                        #endregion

                        break;
                    }
            }


            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Kills the boss dead by setting HP to zero and calling damage.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            // Find all of the bullets from this boss and delete them all
            var bubbles = MIRIZOEntityEngine.FindAllActive< E_BubbleCore_Bubble> ();
            foreach (var b in bubbles)
                b.KillMe();
        

            base.die(killedByPlayer);
        }

        private void spawnBubble(int minDegrees, int maxDegrees)
        {
            // Plot a bubble
            var vDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(
                 MathHelper.ToRadians(Game1.RandomNumber.Next(minDegrees, maxDegrees))));

            var bubble = MIRIZOEntityEngine.MakeGenericEntity<E_BubbleCore_Bubble>(Center
                + vDirection * Radius, vDirection * 12);
            bubble.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

            if (MIRIZOUtility.GetRandomBool(20)) // Variety you know
                bubble.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
        }
    }
}
