/*
 * Runs a boss body that moves around its room and controls a separate shield entity through a
 * three-state machine: Idle, Barrage and Fling. Initialize creates and links the shield, so it
 * must run before SetBossRoomDimensions, Activate, Deactivate or Draw, which all use the shield
 * without a null check. Each Update first eases the facing vector toward the player, then runs one
 * step of the current state, then advances the animation. Within a state, attackPhase chooses the
 * step and attackTimer and shotTimer carry progress between ticks. Assigning a different state
 * through BossState clears both counters. On death, the core removes its missiles and shield and
 * hands the shield's position and rotation to an outro entity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
namespace Bleed_II
{
    /// <summary>
    /// Boss whose difficulty tuning comes from the four-entry tables below, read through
    /// MIRIZODifficultyEngine.GetValue.
    /// </summary>
    public class B_RoboWhiteCore : Boss
    {
        /// <summary>
        /// Holds both the body animation frames (row 0) and the reflect-type overlay frames (row
        /// 198) that Draw cuts out of it.
        /// </summary>
        private Texture2D spriteSheet;

        /// <summary>
        /// The integer values matter: pastBossStates stores states as ints, and
        /// GetRandomBossState(1, 2) picks only Barrage or Fling by number.
        /// </summary>
        private enum WhiteState
        {
            Idle,
            Barrage,
            Fling
        }
        /// <summary>
        /// Backing field; write through BossState so that a change of state clears the phase
        /// counters.
        /// </summary>
        private WhiteState bossState = WhiteState.Idle;

        /// <summary>
        /// Milliseconds for the current phase; Idle counts it down as a pause, while the other
        /// states count it up toward a threshold.
        /// </summary>
        private float attackTimer = 0.0f;
        /// <summary>
        /// Step within the current state; each branch advances it and reads it back on later ticks.
        /// </summary>
        private int attackPhase = 0;

        /// <summary>
        /// Null until Initialize creates it.
        /// </summary>
        private B_RoboWhiteShield shield;

        /// <summary>
        /// Reused per state: milliseconds since the last missile in Idle (it can start negative),
        /// number of missiles fired in Barrage, and milliseconds since the last shot in Fling phase
        /// 4.
        /// </summary>
        private float shotTimer = 0f;
        /// <summary>
        /// In Idle, the number of move-and-pause cycles left before an attack is chosen (2 to 4).
        /// </summary>
        private int shotCounter = 0;

        private float animTimer = 0;
        private int animFrameX = 0;
        

        /// <summary>
        /// Each tuning table has four entries and is read through
        /// MIRIZODifficultyEngine.GetValue. Times are in milliseconds; speeds are per tick and
        /// scaled by TimeSpeed.
        /// </summary>
        private int[] _health = new int[] {1500, 1600, 1750, 1900 };
        private int[] _damage = new int[] { 10, 10, 10, 10 };
        private int[] _moveSpeed = new int[] { 20, 24, 26, 28 };
        private int[] _idleShieldRotSpeed = new int[] { 16, 19, 22, 24 };
        private int[] _idlePauseTime = new int[] { 175, 150, 125, 100 };
        private int[] _idleShotCooldown = new int[] { 700, 600, 500, 400 };
        private int[] _idleShotCooldownVariance = new int[] { 500, 450, 450, 300 };
        private int[] _barrageWarningTime = new int[] { 850, 800, 700, 500 };
        private int[] _barrageNumberOfShots = new int[] { 4, 5, 6, 7 };
        private int[] _barrageCooldownTime = new int[] { 1000, 900, 800, 600 };
        private int[] _flingWarningTime = new int[] { 1000, 850, 700, 400 };
        private int[] _flingShotFireDuration = new int[] {1000, 900, 900, 800 };
        private int[] _flingShotsPerSecond = new int[] { 6, 7, 8, 10 };

        /// <summary>
        /// Public and static, so these tables are shared by every instance and can be read without
        /// a core.
        /// </summary>
        public static int[] _missileHealth = new int[] { 8, 16, 25, 35 };
        public static int[] _missileDamage = new int[] { 5, 5, 5, 5 };
        public static int[] _missileMoveSpeed = new int[] { 13, 14, 15, 15 };
        public static int[] _missileTurnSpeed = new int[] { 21, 22, 23, 24 };
        public static int[] _flingHalfSpeed = new int[] { 18, 20, 23, 26 };


        /// <summary>
        /// Health is the difficulty value times BossHealthModifier, truncated by the int cast; for
        /// example 1750 with a modifier of 1.1 gives 1925. Weight 0 and disabled tile and entity
        /// collision leave movement entirely to the Velocity the states set.
        /// </summary>
        public B_RoboWhiteCore()
        {
            Width = 128;
            Height = 128;
            weight = 0f;

            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 50;
            collidesWithTiles = false;
            collidesWithEntities = false;
            pointWorth = 750;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboWhite");
            base.loadContent();
        }

        /// <summary>
        /// Clears attackTimer and attackPhase only when the state actually changes, so assigning
        /// the current state again keeps its progress.
        /// </summary>
        private WhiteState BossState
        {
            get
            {
                return bossState;
            }
            set
            {
                if(bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }

        /// <summary>
        /// Index 0 holds the most recent state picked by GetRandomBossState and index 1 the one
        /// before it; direct assignments such as returning to Idle do not update it.
        /// </summary>
        private int[] pastBossStates = new int[2] { 0, 0 };

        /// <summary>
        /// Returns the state picked twice in a row, or 0 (Idle) when the last two differ; for
        /// example {2,2} gives 2 and {1,2} gives 0.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if(pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                return 0;
            }
        }

        private WhiteState LastBossState
        {
            get
            {
                return (WhiteState)pastBossStates[0];
            }
        }

        /// <summary>
        /// With allowRepeats, it draws until the result is not the state picked twice in a row.
        /// After Fling, Fling, a 1 to 2 draw can therefore only accept Barrage. Without repeats, it
        /// makes up to 32 draws to differ from the last pick and keeps the last pick if they all
        /// match.
        /// </summary>
        private WhiteState GetRandomBossState(int minState, int maxState, bool allowRepeats = false)
        {
            WhiteState result = LastBossState;
            if (allowRepeats == true)
            {
                // The upper bound is maxState + 1 because Random.Next excludes its maximum.
                result = (WhiteState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)result == StaleBossState)
                {
                    result = (WhiteState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                int attempts = 32;
                while (result == LastBossState && attempts > 0)
                {
                    result = (WhiteState)Game1.RandomNumber.Next(minState, maxState + 1);
                    attempts--;
                }
            }
            // Shifts the history so the next call sees this pick as the most recent.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)result;
            return result;
        }

        /// <summary>
        /// Recomputes health and damage from the current difficulty, then creates the shield at the
        /// core's centre and links it back to this core.
        /// </summary>
        public override void Initialize()
        {
            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            shield = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhiteShield>(Center, Vector2.Zero);
            shield.AssignCore(this);

            extraUpdates = 0;
            // The setter resets only on a change, so the explicit resets below cover an Initialize
            // that runs while the state is already Idle.
            BossState = WhiteState.Idle;

            attackTimer = 0f;
            attackPhase = 0;
            shotTimer = 0f;
            shotCounter = 0;
            animTimer = 0f;
            animFrameX = 0;
            base.Initialize();

        }

        /// <summary>
        /// Passes the same bounds to the shield so both use one room.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            shield.SetBossRoomDimensions(minX, maxX, minY, maxY);
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
        }

        public override void Activate()
        {
            shield.Activate();
            base.Activate();
        }

        public override void Deactivate()
        {
            shield.Deactivate();
            base.Deactivate();
        }

        /// <summary>
        /// Makes up to 20 random picks inside the room, inset 200 from the sides and between 25%
        /// and 70% of the height. It keeps the first pick whose distance from the core is between
        /// 250 and 1000, or the last pick if none qualify. For example, with Y running from 0 to
        /// 1000, picks fall in [250, 700).
        /// </summary>
        private void getNewTargetPos()
        {
            float distanceToTarget = 0f;
            // The distance starts at 0, so the loop always runs at least once.
            for (int i = 0; (distanceToTarget <= 250.0f || distanceToTarget >= 1000.0) && i < 20; i++)
            {
                targetPosition = new Vector2(Game1.RandomNumber.Next(BossRoom_MinX + 200, BossRoom_MaxX - 200),
                                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.25f),
                                                            (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.7f)));
                distanceToTarget = (targetPosition - Center).Length();
            }
            MIRIZOAudioEngine.PlaySound("Robo-White Body Start Moving",Center);
        }

        private Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Degrees per tick for the Fling spin; it ramps up to 48 and later winds down to 0.
        /// </summary>
        private float shieldSpinSpeed = 1.5f;

        private Vector2 lookAtVector = Vector2.Zero;

        /// <summary>
        /// Adds 180 to the angle of the input, so for an angle in (-180, 180] the result lies in 0
        /// to 360. Called with core minus player, the added 180 turns it into the direction from
        /// the core toward the player.
        /// </summary>
        private float vector2ToDegrees_Special(Vector2 input)
        {//I need a method that determies a angle in degrees as 0-360
            float spinningAngleDegs = 0;
            spinningAngleDegs = Math.Abs(
                    MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180);
            return spinningAngleDegs;
        }

        public override void Update(float elapsedTimeMilliseconds)
        {
            const int frameCount = 2;

            //Sprite stuff
            lookAtVector = Vector2.Lerp(lookAtVector, 
                MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center), 0.15f * MIRIZOTimeEngine.TimeSpeed);

            float framesPerSecond = 3f;
            int firstFrame = 0;
            int lastFrame = frameCount - 1;

            switch (BossState)
            {
                case WhiteState.Idle:
                    extraUpdates = 0;

                    shield.Teleport(Center);
                    //Change rotation (Above 0.1f)
                    shield.Rotation_Deg += MIRIZODifficultyEngine.GetValue(_idleShieldRotSpeed) * MIRIZOTimeEngine.TimeSpeed * 0.1f;

                    //Change firing rate according to difficulty.
                    shotTimer += elapsedTimeMilliseconds;
                    if(shotTimer > MIRIZODifficultyEngine.GetValue(_idleShotCooldown))
                    {
                        // Restarts at a random value in [-variance, 0), so the next missile waits
                        // the cooldown plus up to the variance; with cooldown 600 and a draw of
                        // -300, the next shot comes after 900 ms.
                        shotTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_idleShotCooldownVariance), 0);
                        shield.FireMissile();
                    }

                    // Entry step: picks the first destination and a player target, and sets 2 to 4
                    // cycles (Next excludes 5).
                    if (attackPhase == 0)
                    {
                        animFrameX = 0;
                        getNewTargetPos();
                        shotTimer = 0;
                        attackTimer = 0;
                        attackPhase++;
                        GetNewPlayerTarget();
                        shotCounter = Game1.RandomNumber.Next(2, 5);
                    }
                    else
                    {
                        Vector2 distanceFromTarget = targetPosition - Center;
                        // Farther than 256 away, the velocity is lerped 5% per tick toward full
                        // speed at the target; closer in, the body brakes and then pauses.
                        if(distanceFromTarget.Length() > 256)
                        {
                            int moveSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            // Caps speed at 26 when the player is Player_Valentine.
                            if (Game1.Player is Player_Valentine && moveSpeed > 26)
                            {
                                moveSpeed = 26;
                            }
                            Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.SafeNormalize(MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition)) * moveSpeed,
                                                                    0.05f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                            if(attackTimer <= 0)
                            {
                                // Removes 10% of velocity per tick at TimeSpeed 1; a speed of 20
                                // falls below 1 after 29 ticks.
                                Vector2 addVelocity = ((Velocity * 0.9f - Velocity) * MIRIZOTimeEngine.TimeSpeed);
                                Velocity += addVelocity;
                                if (Velocity.Length() < 1)
                                {
                                    Velocity = Vector2.Zero;
                                    // A positive attackTimer sends later ticks to the pause branch
                                    // instead of braking.
                                    attackTimer = MIRIZODifficultyEngine.GetValue(_idlePauseTime);
                                }
                            }
                            else
                            {
                                attackTimer -= elapsedTimeMilliseconds;
                                if (attackTimer <= 0)
                                {
                                    getNewTargetPos();
                                    // Each finished pause starts a new move and uses up one cycle.
                                    shotCounter--;
                                }
                                if (shotCounter <= 0)
                                {
                                    // The counter check follows the decrement in the same tick, so
                                    // the attack begins as soon as the last pause ends; repeats
                                    // are allowed, but not a third time in a row.
                                    BossState = GetRandomBossState(1, 2, true);
                                }
                            }


                    }

                    break;
                case WhiteState.Barrage:
                        shield.Teleport(Center);

                        float shieldDegs = shield.Rotation_Deg;
                        // Direction from the core toward the player, in 0 to 360.
                        float targetDegs = vector2ToDegrees_Special(Center - PlayerTarget.Center);
                        float spinningDistance = Math.Abs(shieldDegs - targetDegs);
                        float spinningSpeed = 10 * MIRIZOTimeEngine.TimeSpeed;
                        // Snaps when the gap is smaller than one step, which prevents overshooting
                        // back and forth around the target.
                        if(Math.Abs(shieldDegs - targetDegs) < spinningSpeed - 0.1f) //added small margin
                        {
                            shield.Rotation_Deg = targetDegs;
                        }
                        else
                        {
                            // Turns the short way round: at shield 10 and target 350 the gap is
                            // 340, so the step becomes -10; at shield 100 and target 200 the gap
                            // is 100, so the step stays +10.
                            if (spinningDistance > 180 && shieldDegs < targetDegs || spinningDistance < 180 && shieldDegs > targetDegs)
                            {
                                spinningSpeed *= -1;
                            }
                            shield.Rotation_Deg += spinningSpeed;
                        }

                        if (attackPhase == 0)
                        {
                            if (attackTimer <= 0)
                            {
                                // Setting the timer to 1 makes the warning sound play once, on the
                                // first tick after the reset.
                                attackTimer = 1;
                                MIRIZOAudioEngine.PlaySound("Robo-White Lots Of Rockets Warning", Center, 1, -99, true);
                            }
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_barrageWarningTime))
                            {
                            
                                //Move on
                                shotTimer = 0;
                                attackTimer = 0f;
                                attackPhase++;

                            }
                        }
                        else if (attackPhase == 1)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // Fires one missile every 48 ms; here shotTimer counts missiles, and
                            // shotTimer % 6 cycles the index passed to FireMissile through 0 to 5.
                            if (attackTimer >= 48)
                            {
                                attackTimer = 0;
                                shield.FireMissile((int)(shotTimer % 6));
                                Game1.Camera.Shake(16f, 0.9f);
                                shotTimer++;
                            }
                            // For example, 6 shots take at least 6 × 48 = 288 ms before the
                            // cooldown starts.
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_barrageNumberOfShots))
                            {
                                attackTimer = 0;
                                attackPhase++;

                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_barrageCooldownTime))
                            {
                                // Returning through the property resets the phase, so Idle's entry
                                // step picks a new destination.
                                BossState = WhiteState.Idle;
                            }
                        }
                    break;
                case WhiteState.Fling:
                    // Setup tick: stops the body and gives the shield a reflect type matching the
                    // player, or the opposite type by the difficulty's unreflectable chance. The
                    // targeted player is then chosen to match that type.
                    if (attackPhase == 0)
                    {
                        Velocity = Vector2.Zero;
                        shield.Teleport(Center);
                        shieldSpinSpeed = 1.5f;
                        attackPhase++;
                        attackTimer = 0;
                        shield.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                        {
                            shield.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        }
                        GetNewPlayerTarget_MatchingReflectType(shield.ReflectType);
                        makeParticle_ReflectWarning(Center, 3f, shield.ReflectType);
                        MIRIZOAudioEngine.PlaySound("Robo-White Shield Attack Warn", Center, 1, -99, true);
                    }
                    else if (attackPhase == 1)
                    {//Spin up
                        shield.Teleport(Center);
                        shieldSpinSpeed += 1.5f * MIRIZOTimeEngine.TimeSpeed;
                        // Starting from 1.5 and adding 1.5 per tick at TimeSpeed 1, the spin
                        // reaches the 48 cap after 31 ticks.
                        if (shieldSpinSpeed >= 48)
                        {
                            shieldSpinSpeed = 48;
                        }
                        attackTimer += elapsedTimeMilliseconds;
                        // Shake grows in proportion to elapsed time; with a 700 ms warning it is
                        // 12 at 350 ms.
                        ShakeIntensity = MathHelper.Lerp(0, 24, attackTimer / MIRIZODifficultyEngine.GetValue(_flingWarningTime));
                        if (shield != null)
                        {
                            shield.SetShakeIntensity(ShakeIntensity);
                        }
                        int flingTime = MIRIZODifficultyEngine.GetValue(_flingWarningTime);
                        if(Game1.Player is Player_Valentine)
                        {
                            // For Player_Valentine the spin-up lasts at least 550 ms whatever the
                            // table says.
                            if(flingTime < 550)
                            {
                                flingTime = 550;
                            }
                        }
                        if (attackTimer >= flingTime)
                        {
                            attackTimer = 0f;
                            attackPhase++;
                        }
                        shield.Rotation_Deg += shieldSpinSpeed * MIRIZOTimeEngine.TimeSpeed;
                    }
                    else if (attackPhase == 2)
                    {
                        shield.Teleport(Center);
                        attackTimer += elapsedTimeMilliseconds;
                        ShakeIntensity = 24;
                        if (shield != null)
                        {
                            shield.SetShakeIntensity(ShakeIntensity);
                        }
                        // Holds full shake for 250 ms, then throws the shield at the targeted
                        // player.
                        if (attackTimer > 250)
                        {
                            shield.FlingAt(PlayerTarget.Center);
                            MIRIZOAudioEngine.PlaySound("Robo-White Shield Attack", Center, 1, -99, true);
                            Game1.Camera.Shake(32f, 0.97f);
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        // Spins the shield backwards until it reports that the fling has ended.
                        shield.Rotation_Deg -= shieldSpinSpeed * MIRIZOTimeEngine.TimeSpeed;
                        if (shield.IsFlinging == false)
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // Only a moving core takes this branch: 5% of its velocity is removed per
                        // tick, and the shield's hitboxes stay suppressed while speed is above
                        // 0.25. The centre is clamped 192 inside the room.
                        if (Velocity != Vector2.Zero)
                        {
                            Vector2 addVelocity = ((Velocity * 0.95f - Velocity) * MIRIZOTimeEngine.TimeSpeed);
                            Velocity += addVelocity;
                            if (Velocity.Length() > 0.25f)
                            {
                                shield.SuppressHitboxes();
                            }
                            shield.Teleport(Center);
                            center.X = MathHelper.Clamp(Center.X, BossRoom_MinX + 192, BossRoom_MaxX - 192);
                            center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY + 192, BossRoom_MaxY - 192);
                        }
                        shield.Rotation_Deg -= shieldSpinSpeed * MIRIZOTimeEngine.TimeSpeed;
                        //Fire shots across this time period
                        shotTimer += elapsedTimeMilliseconds;
                        // The interval uses integer division, so 8 shots per second gives 125 ms
                        // and 7 gives 142 ms.
                        if (shotTimer > 1000 / MIRIZODifficultyEngine.GetValue(_flingShotsPerSecond))
                        {
                            shotTimer = 0;
                            shield.FireMissile();
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_flingShotFireDuration))
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }

                    }
                    else if (attackPhase == 5) //Halt Engine Pods, Prepare to return to body
                    {
                        if (Velocity != Vector2.Zero)
                        {
                            Vector2 addVelocity = ((Velocity * 0.95f - Velocity) * MIRIZOTimeEngine.TimeSpeed);
                            Velocity += addVelocity;
                            if (Velocity.Length() > 0.25f)
                            {
                                shield.SuppressHitboxes();
                            }
                            shield.Teleport(Center);
                            center.X = MathHelper.Clamp(Center.X, BossRoom_MinX + 192, BossRoom_MaxX - 192);
                            center.Y = MathHelper.Clamp(Center.Y, BossRoom_MinY + 192, BossRoom_MaxY - 192);
                        }
                        // Slows the spin by 1.25 per tick; once it goes negative, the shield's
                        // current position becomes the body's destination.
                        shieldSpinSpeed -= 1.25f * MIRIZOTimeEngine.TimeSpeed;
                        shield.Rotation_Deg += shieldSpinSpeed * MIRIZOTimeEngine.TimeSpeed;

                        if (shieldSpinSpeed < 0)
                        {
                            shieldSpinSpeed = 0f;
                            targetPosition = shield.Center;
                            MIRIZOAudioEngine.PlaySound("Robo-White Body Start Moving", Center);
                            attackTimer = 0f;
                            attackPhase++;
                        }
                    }
                    else //Return Back to body
                    {

                        // Same movement as Idle, without the speed cap, and it ends on stopping
                        // rather than pausing; braking below speed 1 locks the body back into the
                        // shield and returns to Idle.
                        Vector2 distanceFromTarget = targetPosition - Center;
                        if (distanceFromTarget.Length() > 256)
                        {
                            Velocity = Vector2.Lerp(Velocity, MIRIZOUtility.SafeNormalize(MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition)) * MIRIZODifficultyEngine.GetValue(_moveSpeed),
                                                                    0.05f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            Vector2 addVelocity = ((Velocity * 0.9f - Velocity) * MIRIZOTimeEngine.TimeSpeed);
                            Velocity += addVelocity;
                            if (Velocity.Length() < 1)
                            {
                                MIRIZOAudioEngine.PlaySound("Robo-White Body locked into Shield", Center, 1, -99, true);
                                Velocity = Vector2.Zero;
                                BossState = WhiteState.Idle;
                            }
                        }


                    }

                    break;
            }

            
            animTimer += elapsedTimeMilliseconds;
            // At 3 frames per second a frame lasts about 333 ms; frames 0 and 1 alternate.
            if (animTimer >= 1000 / framesPerSecond)
            {
                animTimer = 0;
                animFrameX++;
                if (animFrameX > lastFrame)
                {
                    animFrameX = firstFrame;
                }

                if (animFrameX > 1)
                {
                    Vector2 rngVector = Vector2.Zero;
                    for (int counter = 0; counter < 2; counter++)
                    {
                        rngVector = MIRIZOUtility.GetRandomVector2();
                        MIRIZOParticleEngine.GetInstance().MakeParticle(Center + rngVector * Game1.RandomNumber.Next(96, 224), rngVector * (Game1.RandomNumber.Next(10, 20)),
                              0, new Rectangle(234, 0, 6, 17), new Vector2(2, 2), Color.White, 255,
                                0, Bleed_II.MIRIZOUtility.Vector2ToRadians(rngVector), 0, 4f, 1, Game1.RandomNumber.Next(20, 40), 3, true);
                    }
                    
                }

            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Spawns two particles 128 to 255 pixels out in random directions and moving outward,
        /// plays the hit sound, then passes the damage to the base.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            //Make Particles on Impacts
            for (int counter = 0; counter < 2; counter++)
            {
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(Center + particleDirection * Game1.RandomNumber.Next(128, 256), particleDirection * (Game1.RandomNumber.Next(10, 20)),
                      0, new Rectangle(234, 0, 6, 17), new Vector2(2, 2), Color.White, 255, 
                        0, Bleed_II.MIRIZOUtility.Vector2ToRadians(particleDirection), 0, 4f, 1, Game1.RandomNumber.Next(20, 40), 3, true);
            }
            MIRIZOAudioEngine.PlaySound("Robo-White Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        private Vector2 particleDirection = Vector2.Zero;


        /// <summary>
        /// Clears bullets, adds a burst only for a player kill, and kills every active missile. It
        /// then starts the outro with the room bounds and the shield's last position and rotation
        /// before removing the shield.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            DismissEnemyBullets();

            //Fire off a blast of bullets to be erased by the boss's death.
            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst);
            }

            IList<E_RoboWhite_Missile> remainingMissiles = MIRIZOEntityEngine.FindAllActive<E_RoboWhite_Missile>();
            foreach (E_RoboWhite_Missile b in remainingMissiles)
            {
                b.KillMe();
            }

            B_RoboWhite_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_RoboWhite_Outro>(Center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            if(shield != null)
            {
                outro.SetShieldProperties(shield.Center, shield.Rotation_Deg);
                shield.KillMe();
            }
            base.die(killedByPlayer);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Cuts an 88×88 frame at animFrameX × 88 in row 0. The origin (44, 44) centres it, and
            // scale 4 draws it 352 pixels across, rotated to face lookAtVector.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(animFrameX * 88, 0, 88, 88), Color.White, MIRIZOUtility.Vector2ToRadians(lookAtVector), new Vector2(44, 44), 4f, SpriteEffects.None, 0);
            // Overlays a frame from row 198, chosen by the shield's reflect texture offset and
            // tinted with its reflect colour, so the body shows the shield's current reflect type.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(220 + shield.GetReflectTextureOffset() * 88, 198, 88, 88), shield.GetReflectColour(), 
                MIRIZOUtility.Vector2ToRadians(lookAtVector), new Vector2(44, 44), 4f, SpriteEffects.None, 0);
            base.Draw(spriteBatch);
        }
    }
}
