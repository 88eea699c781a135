/*
 * Runs a boss body that hovers near the top of the boss room, fires missiles on a timer and
 * periodically sweeps a laser. It stops attacking and flies off upward once Dismiss is called.
 * Update drives a state machine on BossState: Idle counts up to the laser interval, Laser walks
 * through four phases and returns to Idle, and Dismissed rises until the body is off the room top
 * and then dies. Every part position is a sprite-pixel offset scaled by 4, mirrored by
 * transformVector and rotated by rotationRad around drawOrigin. Draw, the laser, the two hitboxes
 * and the particles all use these positions. Initialize must run before Update, Activate or
 * Deactivate, because it creates the laser, the hitboxes and the thruster cue that those methods
 * use.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// The body hovers at a camera-relative height, and its timings come from difficulty values
    /// stored on B_WhaleCore.
    /// </summary>
    public class B_WhaleCore_PreBoss : Boss
    {

        //CONSTANTS
        private Texture2D spriteSheet;


        //STATE
        private enum WhaleCoreState { Idle, Laser, Dismissed };
        /// <summary>
        /// Backing field for BossState. Writes go through the property so that a real state change
        /// also clears the phase and the timer.
        /// </summary>
        WhaleCoreState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase. It can be set negative to add a random delay
        /// before the next threshold is reached.
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Counts up in every state except Dismissed. After each launch it restarts from a negative
        /// random value, so the gap between missiles varies.
        /// </summary>
        float missileLaunchTimer; //constant part of the attack cycle
        /// <summary>
        /// Step index used by the Laser state (0 to 3) and the Dismissed state (0, then 1).
        /// </summary>
        int attakPhase; //phased attakc cycle



        //OFFSET THINGS ACROSS
        float rotationRad = MathHelper.ToRadians(0);
        /// <summary>
        /// The hitboxes created in Initialize receive the invincible flag set here, so it must hold
        /// its value before Initialize runs.
        /// </summary>
        public B_WhaleCore_PreBoss() : base()
        {
            Width = 1480;
            Height = 300;

            // Tile collision is off because Update places the centre directly each frame.
            ignoreAllCollisions = false;
            collidesWithTiles = false;

            // Read in Initialize and passed to Make_EnemyHitbox for both jet hitboxes.
            invincible = true;
        }

        protected override void loadContent()
        {

            // Every source rectangle in Draw indexes into this one sheet.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }

        //AUDIO
        MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;

        /// <summary>
        /// The two hitboxes are separate entities, so they are switched off together with the boss.
        /// They exist only after Initialize.
        /// </summary>
        public override void Deactivate()
        {
            //we need to get rid of the hitboxes!

            hb_jetF.Deactivate();
            hb_jetFM.Deactivate();
  

            base.Deactivate();
        }
        /// <summary>
        /// Re-enables the same two hitboxes that Deactivate turns off.
        /// </summary>
        public override void Activate()
        {
            //just A hitboxes
            hb_jetF.Activate();
            hb_jetFM.Activate();

            base.Activate();
        }

        //POSITION
        Vector2 offsetVector = Vector2.Zero;
        /// <summary>
        /// offsetVector eases toward targetOffsetVector to give a slow wobble. It is added into
        /// drawOrigin, so every part, hitbox and the laser move with it.
        /// </summary>
        Vector2 targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// X is fixed at 42 tiles right of the room's left edge. Y sits 40% of the way down the
        /// current camera view, so the target follows the camera vertically. For example, a view
        /// spanning 0 to 1000 gives Y = 400.
        /// </summary>
        private Vector2 TargetPosition { // screen <-> real position
            get
            {

                return new Vector2(BossRoom_MinX + 42*Game1.TileSize, MathHelper.Lerp(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Bottom, 0.4f));
            }
        }


        /// <summary>
        /// Upper limit for the centre, 12 tiles below the room top. Smaller Y is higher on screen.
        /// </summary>
        int MIN_Y
        {
            get
            {

                return BossRoom_MinY + 12*Game1.TileSize;


            }
        }
        //height
        int MAX_Y
        {
            get
            {
                // Lower limit for the centre, 15 tiles above the room bottom.
                return BossRoom_MaxY - 15 * Game1.TileSize;;
               


            }
        }
        /// <summary>
        /// Once the room bounds are known, the body is placed at the target X and at its lowest
        /// allowed height, then eases up toward TargetPosition.Y during Update.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            center.X = TargetPosition.X;
            center.Y = MAX_Y;

        }
        /// <summary>
        /// Clears the phase and the timer only when the value actually changes. Assigning the
        /// current state again keeps any progress.
        /// </summary>
        WhaleCoreState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value)
                {
                    //attack state has changed, so reset some stuff
                    attakPhase = 0;
                    attackTimer = 0;

                }
                bossState = value;
            }
        }

        #region DISMISS
        /// <summary>
        /// True only in the Dismissed state. No code in this class leaves that state.
        /// </summary>
        public bool IsDismissed
        {
            get
            {
                if (BossState == WhaleCoreState.Dismissed)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Calling this again while already dismissed does nothing, so the fly-by sound plays only
        /// once.
        /// </summary>
        public void Dismiss() //public method to start dismissal
        {
            if (IsDismissed)
            {
                return;
            }
           
            MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by", null, 1, -99, false);

            BossState = WhaleCoreState.Dismissed;
            attackTimer = 0;

            attakPhase = 0;
        }
        #endregion
        /// <summary>
        /// Creates the looping cue, the two hitboxes and the laser, then resets the cannon angle,
        /// the timers and the state before calling the base.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", 1, 0);
 

            // Both hitboxes are 128×128. Update teleports them each frame to jetFM_Position and
            // jetF_Position.
            hb_jetFM = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, invincible);
            hb_jetF = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, invincible);



            // Spawned at the zero vector. Its origin and direction are overwritten after every
            // base.Update call.
            laser = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero, Vector2.Zero);
            laser.SetAudio("Semi Core Lazer Load Loop", "Semi Core Lazer Shoot Loop", "Semi Core Lazer cool down loop");


            cockpitAnimation = RivalCockpitAnimation.Idle;

     
            // 225° is the resting angle that both Idle and Dismissed ease the cannon back toward.
            LaserCannon_RotationDeg = 225;

            //misc stuff

            missileLaunchTimer = 0;

            //states

            BossState = WhaleCoreState.Idle;
            attackTimer = 0;
            attakPhase = 0;

            base.Initialize();
        }

        /// <summary>
        /// The wait in milliseconds between missile launches, read from the difficulty engine on
        /// every access.
        /// </summary>
        public static int MISSILE_COOLDOWN {get { return MIRIZODifficultyEngine.GetValue(B_WhaleCore._preBossMissileCooldown); }}
        /// <summary>
        /// Upper bound (exclusive) of the random extra delay added after each missile.
        /// </summary>
        public static int MISSILE_COOLDOWN_VARIANCE {get { return MIRIZODifficultyEngine.GetValue(B_WhaleCore._preBossMissileCooldownVar); }}
        bool playedDeathSound;


        float jetParticleTimer;
        float cockpit_animTimer;
        /// <summary>
        /// Column and row into the 64×64 cockpit frames, which start at y = 116 on the sheet.
        /// </summary>
        int cockpit_animFrameX, cockpit_animFrameY;
        enum RivalCockpitAnimation { Idle, Damaged, Laughing, Fiddling, Shooting };
        RivalCockpitAnimation cockpitAnimation;

        int rival_headFrameY;
        float rival_armAnimTimer;
        Vector2 rival_armDirectionVector = Vector2.Zero;

        public override void Update(float elapsedTimeMilliseconds)
        {
            // Each frame the thruster loop receives the body centre and five times its current
            // speed.
            loopingCue_thrusters.Update(Center, Velocity.Length() * 5, 1, 15);

            MIRIZOStyleEngine.Persist();

            // Cleared every frame, so only the Dismissed branch leaves it at 1 for the rest of
            // this update.
            extraUpdates = 0;
            switch (BossState)
            {
                case WhaleCoreState.Idle: //target player, try to maneuver, then once counter expires, go to laser
                    {
                        cockpitAnimation = RivalCockpitAnimation.Idle;

                        // The easing fraction is scaled by TimeSpeed. At speed 1 and a cannon at
                        // 135°, the first step closes 7.5% of the 90° gap, which is 6.75°.
                        LaserCannon_RotationDeg = MathHelper.Lerp(LaserCannon_RotationDeg, 225, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        // The timer may start negative after a laser, which pushes this threshold
                        // further out. Crossing it switches state, and the setter zeroes the timer
                        // and the phase.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(B_WhaleCore._preBossLaserEvery))
                        {
                            BossState = WhaleCoreState.Laser;
                        }

                        break;
                    }
                case WhaleCoreState.Laser: //conducts lasr attack: preps for a long time, sweeps across, then goes back to idle once done
                    {
                        int laserCharge_WarmupMilliseconds = MIRIZODifficultyEngine.GetValue(B_WhaleCore._preBossLaserWarmup);
                        float laserSweepSpeed = MIRIZODifficultyEngine.GetValue(B_WhaleCore._preBossLaserSweepSpeedDeg);


                        // The sweep ends at 325° and is followed by a fixed 500 ms cooldown.
                        int targetAngle = 325;
                        int laserSweep_CooldownMilliseconds = 500;

                        cockpitAnimation = RivalCockpitAnimation.Fiddling;

                        if (attakPhase == 0) //prep time
                        {
                            // Runs once per attack, because the phase advances immediately. It
                            // starts the laser with the difficulty warm-up length while the cannon
                            // is still turning.
                            laser.Fire(Laser_Origin, 
                                Laser_DirectionVector, Bleed_II.ReflectType.Yellow, laserCharge_WarmupMilliseconds, 
                                0, 0, 10, -1);
                            attakPhase++;
                            attackTimer = 0;
                        }
                        else if (attakPhase == 1) //wait for them to load before aiming laser cannon downwards
                        {
                            LaserCannon_RotationDeg = MathHelper.Lerp(LaserCannon_RotationDeg, 135, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            
                            if (attackTimer >= laserCharge_WarmupMilliseconds)
                            {
                                LaserCannon_RotationDeg = 135;
                                attakPhase++;
                                attackTimer = 0;
                            }


                        }
                        else if (attakPhase == 2 ) //sweep across, then stop
                        {
                            // Each step is 5% of the remaining gap, clamped to ±laserSweepSpeed
                            // and then scaled by TimeSpeed. Starting at 135° with a sweep speed of
                            // 2, the 9.5° step is clamped to 2°. Near the end the step shrinks
                            // below the clamp. Going from 135 to 325 never crosses 0° or 360°, so
                            // the wrap in LaserCannon_RotationDeg never triggers.
                            LaserCannon_RotationDeg += MathHelper.Clamp(MathHelper.Lerp(LaserCannon_RotationDeg, targetAngle, 0.05f) - LaserCannon_RotationDeg, -laserSweepSpeed, laserSweepSpeed)*MIRIZOTimeEngine.TimeSpeed;


                            // The camera shakes only while the beam is in its Firing state, not
                            // while it is loading.
                            if (laser.State == EnemyBullet_Laser.LaserState.Firing)
                            {
                                Game1.Camera.Shake(32, 0.975f);
                            }

                            // The eased step gets very small near the target (only 0.1° at a 2°
                            // gap), so the sweep finishes within a 2° tolerance scaled by
                            // TimeSpeed instead of waiting for an exact match.
                            if (Math.Abs(LaserCannon_RotationDeg - targetAngle) <= (2)*MIRIZOTimeEngine.TimeSpeed)
                            {
                                // Starts the laser's 500 ms wind-down. Phase 3 keeps turning the
                                // cannon for that same time.
                                laser.Stop(laserSweep_CooldownMilliseconds);
                                attakPhase++;
                                attackTimer = 0;
                            }

                        }
                        else //do nothing and go back to idle once cooldown done
                        {
                            
                            //rotate laser cannon 
                            LaserCannon_RotationDeg += MathHelper.Clamp(MathHelper.Lerp(LaserCannon_RotationDeg, targetAngle, 0.05f) - LaserCannon_RotationDeg, -laserSweepSpeed, laserSweepSpeed) * MIRIZOTimeEngine.TimeSpeed;
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= laserSweep_CooldownMilliseconds)
                            {
                                // The setter zeroes attackTimer here, and the next line then
                                // overwrites it. The order matters: reversed, the random delay
                                // would be lost.
                                BossState = WhaleCoreState.Idle;
                                // Starts Idle between −799 and 0 ms, so the next laser comes up to
                                // 0.8 s later than the base interval.
                                attackTimer = -Game1.RandomNumber.Next(0, 800);
                            }
                        }

                        break;
                    }
                // Phase 0 resets the laser through its Initialize once. Later frames turn the
                // cannon back to 225° and accelerate the body upward.
                case WhaleCoreState.Dismissed: // ov deac;  dismiss and escape screen top, then IM DEAD!
                    {
                        extraUpdates = 1;
                        if (attakPhase == 0) //prep time
                        {
                            laser.Initialize();
    
                            attakPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            LaserCannon_RotationDeg = MathHelper.Lerp(LaserCannon_RotationDeg, 225, 0.075f * MIRIZOTimeEngine.TimeSpeed);


                            // Vertical velocity drops by 1.1 per frame times TimeSpeed and is
                            // clamped to ±30. From rest it reaches −30 after 28 frames at speed 1.
                            velocity.Y = MathHelper.Clamp(Velocity.Y - 1.1f*MIRIZOTimeEngine.TimeSpeed, -30, 30);

                            // Dies without player credit once the centre is 256 px above the room
                            // top.
                            if (Center.Y < BossRoom_MinY - 256)
                            {
                                die(false);
                            }
                            

                        }

                        break;
                    }
            }
            // Missiles and position easing are skipped while dismissed, so they cannot pull the
            // body back against its upward velocity.
            if (BossState != WhaleCoreState.Dismissed)
            {
                missileLaunchTimer += elapsedTimeMilliseconds;
                if (missileLaunchTimer >= MISSILE_COOLDOWN)
                {
                    launchMissile();
                    // Because the timer restarts negative, the next launch comes after
                    // MISSILE_COOLDOWN plus 0 to MISSILE_COOLDOWN_VARIANCE−1 ms.
                    missileLaunchTimer = -Game1.RandomNumber.Next(0, MISSILE_COOLDOWN_VARIANCE);
                }



                //GET TO SCREEN TOP
                int RT_MAX_SPEED_X = 30;
                // X moves 20% of the gap to the target each frame, capped at 30 px and scaled by
                // TimeSpeed. A 400 px gap gives an 80 px step, which is clamped to 30.
                center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, TargetPosition.X, 0.2f) - Center.X, -RT_MAX_SPEED_X, RT_MAX_SPEED_X) * MIRIZOTimeEngine.TimeSpeed;

                int RT_MAX_SPEED = 30;
                // The Y step is 7.5% of the gap, capped at 30 px. A 200 px gap gives a 15 px step.
                float speedY = MathHelper.Clamp(MathHelper.Lerp(Center.Y, TargetPosition.Y, 0.075f) - Center.Y, -RT_MAX_SPEED, RT_MAX_SPEED_X);


                // The result is held between MIN_Y and the lower of MAX_Y and the camera's bottom
                // edge, so the body never sinks below the visible area.
                center.Y = MathHelper.Clamp(Center.Y + speedY * MIRIZOTimeEngine.TimeSpeed, MIN_Y, Math.Min(MAX_Y, Game1.Camera.ViewArea.Bottom));
                    
            }


            // The laser and hitbox syncing below runs after base.Update, so they use this frame's
            // final position.
            base.Update(elapsedTimeMilliseconds);


            // Re-aims the beam every frame so it follows the cannon angle and the body's wobble.
            laser.LaserOrigin = Laser_Origin;
            laser.LaserDirection = Laser_DirectionVector;


            // Only two of the four jets carry hitboxes.
            hb_jetFM.Teleport(jetFM_Position);
            hb_jetF.Teleport(jetF_Position);

            // Frames step every 125 ms of accumulated time. The Damaged animation adds another
            // half of the elapsed time, so it steps every ~83 ms.
            cockpit_animTimer += elapsedTimeMilliseconds;

            if(cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;
            }
            // Counts down toward zero. While it is positive, rival_ArmFrameY uses the next frame
            // row.
            if (rival_armAnimTimer > 0)
            {
                rival_armAnimTimer -= elapsedTimeMilliseconds;

            }
            if (cockpit_animTimer >= 125)
            {

                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        {
                            cockpit_animFrameY = 0;

                            // Idle loops through columns 0–3 in row 0.
                            cockpit_animFrameX++;
                            if(cockpit_animFrameX > 3)
                            {
                                cockpit_animFrameX = 0;
                            }

                            break;
                        }
                    case RivalCockpitAnimation.Damaged:
                        {
                            cockpit_animFrameY = 1;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                            {
                                cockpit_animFrameX = 0;
                            }
                           
                            break;
                        }
                    case RivalCockpitAnimation.Laughing:
                        {
                            cockpit_animFrameY = 2;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                            {
                                cockpit_animFrameX = 0;
                            }
                            break;

                        }
                    case RivalCockpitAnimation.Fiddling:
                        {
                            cockpit_animFrameY = 0;


                            //frames 1 -> 4 are lesser likely and a lil different to frame 0 and 5
                            cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                            if(cockpit_animFrameX >= 3)
                            {
                                cockpit_animFrameX = 3;
                                cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                            }



                            break;
                        }
                    case RivalCockpitAnimation.Shooting:
                        {
                            cockpit_animFrameY = 3;

                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 1)
                            {
                                cockpit_animFrameX = 0;
                            }
                            break;

                        }
                }
                // The timer resets to zero rather than subtracting 125, so any overshoot is
                // dropped.
                cockpit_animTimer = 0;
            }



            // These clamps keep the frame indices inside the current animation's range when it
            // changes between steps. For example, Fiddling can leave column 3, but Damaged allows
            // only 0–2.
            if(cockpitAnimation == RivalCockpitAnimation.Idle)
            {

                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);

                cockpit_animFrameY = 0;

            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);

                cockpit_animFrameY = 1;

            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);

                cockpit_animFrameY = 2;

            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
               cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);

               cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
            }

            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                    cockpit_animFrameY = 3;
  

            }



            // Lerp from the player direction toward the old vector by 0.15, so each frame keeps
            // 15% of the previous arm direction and 85% of the new aim.
            rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, PlayerTarget.Center), rival_armDirectionVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            // The dot product with straight up (0, −1) is above 0.9 when the arm points nearly up
            // (head row 1) and below −0.9 when it points nearly down (row 6).
            float dot = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));
            if (dot > 0.9f)
            {
                rival_headFrameY = 1;
            }
            else if (dot < -0.9f)
            {
                rival_headFrameY = 6;

            }
            else //angled!
            {

                //facing right
                if (rival_armDirectionVector.X < 0)
                {
                
                    // |dot| under 0.4 means the arm is near horizontal. Otherwise the sign of dot
                    // picks the upper or lower diagonal row. The X < 0 side uses rows 3/0/5 and
                    // the other side uses 4/2/7.
                    if(Math.Abs(dot) < 0.4f)
                    {
                        rival_headFrameY = 3;
                    }
                    else if (dot > 0)
                    {
                        rival_headFrameY = 0;
                    }
                    else
                    {
                        rival_headFrameY = 5;
                    }
                }
                else //left
                {
                    
                    if (Math.Abs(dot) < 0.4f)
                    {
                        rival_headFrameY = 4;
                    }
                    else if (dot > 0)
                    {
                        rival_headFrameY = 2;
                    }
                    else
                    {
                        rival_headFrameY = 7;
                    }
                }
            }

            //jet eng anim
            jet_animTimer += elapsedTimeMilliseconds;
            // Jet flames cycle through columns 0–2, one step every 20 ms.
            if (jet_animTimer >= 20)
            {
                jet_animFrameX++;
                if(jet_animFrameX > 2)
                {
                    jet_animFrameX = 0;
                }

                jet_animTimer = 0;
            }


            // A new wobble target is picked when the offset gets within 12 px of the current one.
            // The offset then eases 4% of the way per frame, scaled by TimeSpeed.
            if ((offsetVector - targetOffsetVector).Length() < 12)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 40;
            }

            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector, 0.04f * MIRIZOTimeEngine.TimeSpeed);





            makeJetParticles(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Every 66 ms, puffs one small explosion at each of the four jets. Each puff sits 96 px
        /// along the jet direction, shifted by one random offset of 32–63 px scale that all four
        /// jets share.
        /// </summary>
        void makeJetParticles(float elapsedTimeMilliseconds)
        {

            jetParticleTimer += elapsedTimeMilliseconds;
            if (jetParticleTimer >= 66)
            {
                
                // With jet_rotationRad at 180° and rotationRad at 0, rotating (0, −1) gives (0,
                // 1), so the puffs point straight down.
                Vector2 jetDir = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ((jet_rotationRad+rotationRad)));
                Vector2 smallRandVector = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 64);


                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetB_Position + jetDir * 96 + smallRandVector, jetDir * Game1.RandomNumber.Next(8, 16), false);

                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetBM_Position + jetDir * 96 + smallRandVector, jetDir * Game1.RandomNumber.Next(8, 16), false);

                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetFM_Position + jetDir * 96 + smallRandVector, jetDir * Game1.RandomNumber.Next(8, 16), false);

                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(jetF_Position + jetDir * 96 + smallRandVector, jetDir * Game1.RandomNumber.Next(8, 16), false);



                jetParticleTimer = 0;
            }
        }

        /// <summary>
        /// Silences the thrusters and kills the laser before the base death handling runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_thrusters.Volume = 0;
            laser.KillMe();
            base.die(killedByPlayer);
        }
        void launchMissile()
        {
            // The sound is placed 75% of the way from the middle missile cannon toward the camera
            // centre. Its last argument is a random factor from 0.80 to 0.94.
            MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Vector2.Lerp(missileCannonM_Position, Game1.Camera.Center, 0.75f), Game1.RandomNumber.Next(80, 95) * 0.01f);


            // Missiles spawn 80 px right of the room's right edge, at a random Y from 320 px above
            // the view top up to just under 320 px above the view bottom.
            B_WhaleCore_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Missile>(new Vector2(BossRoom_MaxX + 80, Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top - 320, Game1.Camera.ViewArea.Bottom - 320)), Vector2.Zero);
            // The missile gets the same room bounds as this boss.
            missile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            // Caps leftward speed at 20 and keeps the vertical speed unchanged.
            if (missile.Velocity.X < -20)
            {
                missile.Velocity = new Vector2(-20, missile.Velocity.Y);
            }
            

        }


        #region DRAWING AND DRAWING RELATED 

        SpriteEffects spriteEffects
        {
            get
            {
                // The sprite is always mirrored, which makes transformVector (−1, 1), so every
                // pivot offset's X is negated.
                return SpriteEffects.FlipHorizontally;
            }
        }

        Vector2 drawOrigin
        {
            get
            {
                // Combines the centre with shake, flinch and wobble, so gameplay positions derived
                // from it shake together with the art.
                return Center + ShakeVector + FlinchVector + offsetVector;
            }
        }

        Vector2 transformVector
        {
            get
            {
                if (spriteEffects == SpriteEffects.FlipHorizontally)
                {
                    return new Vector2(-1, 1);
                }
                return new Vector2(1, 1);
            }
        }


        //PIVOTS

        Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(160, -10) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Example pivot: jetF's (39, 45)·4 = (156, 180). Mirrored it becomes (−156, 180), and with
        /// zero rotation it lies that far from drawOrigin.
        /// </summary>
        Vector2 rival_HeadPosition { get { return cockpit_Position; } }
        Vector2 rival_ArmPivot { get { return (drawOrigin + Vector2.Transform(new Vector2(158, -1) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        SpriteEffects rival_ArmSpriteEffects
        {
            get
            {
                if (rival_armDirectionVector.X < 0)
                {
                    return SpriteEffects.FlipHorizontally;
                }


                return SpriteEffects.None;
            }
        }
        /// <summary>
        /// The muzzle is 128 px out along the arm's normalized direction from its pivot.
        /// </summary>
        Vector2 rival_MuzzlePosition { get { return rival_ArmPivot + MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128; } }
        int rival_ArmFrameY
        {
            get
            {
                // Row 0 is the default. When |X| < 0.4 the arm is near vertical and uses row 2 (Y
                // < 0) or row 4. For example, direction (0.1, −0.99) gives 2, or 3 while
                // rival_armAnimTimer is positive.
                int toReturn = 0; //b

                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if (rival_armDirectionVector.Y < 0)
                    {
                        toReturn = 2; //b up
                    }
                    else
                    {
                        toReturn = 4; //b down
                    }
                }


                if (rival_armAnimTimer > 0) //if firing anim -> add one
                {
                    toReturn++;
                }


                return toReturn;
            }
        }







        /// <summary>
        /// The top missile cannon is 214 sprite pixels behind drawOrigin before mirroring. The
        /// middle one is used only as the launch sound position.
        /// </summary>
        Vector2 missileCannonT_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-214, -27) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }



        Vector2 missileCannonM_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-214, -5) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }

       
        Vector2 missileCannonB_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-214, 17) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }




        /// <summary>
        /// Blends between the closed and open flap positions by nukeFlap_Lerp, where 0 gives the
        /// closed position.
        /// </summary>
        Vector2 nukeFlap_Position { get { return Vector2.Lerp(nukeFlap_Position_CLOSED, nukeFlap_Position_OPEN, nukeFlap_Lerp); } }

        float nukeFlap_Lerp;


        Vector2 nukeFlap_Position_CLOSED { get { return (drawOrigin + Vector2.Transform(new Vector2(-18, -42) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 nukeFlap_Position_OPEN { get { return (drawOrigin + Vector2.Transform(new Vector2(-18, -34) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }

        Vector2 nukeSilo_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-18, -37) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }

        /// <summary>
        /// 180° makes jet particles point downward. The flame sprites add another 180°.
        /// </summary>
        float jet_rotationRad = MathHelper.ToRadians(180);
        float jet_animTimer;
        int jet_animFrameX;


        Vector2 jetB_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-141, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 jetBM_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-89, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 jetFM_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-13, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 jetF_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(39, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }



        /// <summary>
        /// Created in Initialize and toggled in Activate/Deactivate. Update teleports them to their
        /// jets each frame.
        /// </summary>
        EnemyHitbox hb_jetFM, hb_jetF;

        /// <summary>
        /// Starts at the same 225° rest angle that Initialize sets.
        /// </summary>
        float laserCannon_RotationDeg = 225; //in deg for easier maneuvering of leaser cannon


        float LaserCannon_RotationDeg
        {
            get { return laserCannon_RotationDeg; }
            // A single add or subtract of 360, so any value from −360 to 720 lands in 0–360. For
            // example, −10 becomes 350 and 370 becomes 10. Exactly 360 stays 360.
            set { laserCannon_RotationDeg = value; 

                if(laserCannon_RotationDeg < 0)
                {
                    laserCannon_RotationDeg += 360;
                }
                if (laserCannon_RotationDeg > 360)
                {
                    laserCannon_RotationDeg -= 360;

                }
            }
        }

        float LaserCannon_RotationRad
        {
            get { return MathHelper.ToRadians(LaserCannon_RotationDeg); }
        }
        /// <summary>
        /// Pivot of the cannon orb. The beam origin is 112 px further out along the firing
        /// direction.
        /// </summary>
        Vector2 laser_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(95, 15) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        /// <summary>
        /// Rotating (0, −1) by θ gives (sin θ, −cos θ). At 135° that is (0.707, 0.707), pointing
        /// down and right with Y growing downward, and 325° points up and left.
        /// </summary>
        Vector2 Laser_DirectionVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(LaserCannon_RotationRad)); } }
        Vector2 Laser_Origin { get { return (laser_Position + Laser_DirectionVector * 112); } }

        /// <summary>
        /// One laser entity is reused for every attack. Dismissal resets it and death kills it.
        /// </summary>
        EnemyBullet_Laser laser;

        Vector2 finB_Position{ get { return (drawOrigin + Vector2.Transform(new Vector2(-139, -52) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }
        Vector2 finM_Position { get { return (drawOrigin + Vector2.Transform(new Vector2(-22, -61) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad))); } }


        /// <summary>
        /// One fixed tint is applied to every sprite this class draws.
        /// </summary>
        Color DrawColour
        {
            get
            {
                
                return new Color(192, 224, 255);
            }
        }
        #endregion
        /// <summary>
        /// Parts are drawn in a fixed order: fins, hull, flap and silo, flames, jet housings,
        /// cockpit, orb, then the base draw and the debug hitboxes.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {

            //b stuff
            spriteBatch.Draw(spriteSheet, finB_Position, new Rectangle(138*1, 383*1, 81, 54), DrawColour, rotationRad, new Vector2(40, 40), 4f, spriteEffects, 0);
            // Mirrored like the hull and rotated by rotationRad about a 31×31 origin.
            spriteBatch.Draw(spriteSheet, finM_Position, new Rectangle(219*1, 383*1, 62, 54), DrawColour, rotationRad, new Vector2(31, 31), 4f, spriteEffects, 0);


            //m

            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 408, 116), DrawColour, rotationRad, new Vector2(204, 52), 4f, spriteEffects, 0);


            // The flap and the silo are centred on their own frames, so their pivots sit at each
            // sprite's middle.
            spriteBatch.Draw(spriteSheet, nukeFlap_Position, new Rectangle(545, 372, 96, 14), DrawColour, rotationRad, new Vector2(96, 14)/2, 4f, spriteEffects, 0);
            spriteBatch.Draw(spriteSheet, nukeSilo_Position, new Rectangle(545, 312, 104, 20), DrawColour, rotationRad, new Vector2(104, 20) / 2, 4f, spriteEffects, 0);




            // The flame rotation is 180° + 180°, which is a full turn, so each 46×64 frame hangs
            // straight down from its top-centre origin at the jet pivot.
            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(jet_animFrameX*46, 374, 46, 64), DrawColour, (jet_rotationRad + MathHelper.ToRadians(180)) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, (jet_rotationRad + MathHelper.ToRadians(180)) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(jet_animFrameX*46, 374, 46, 64), DrawColour, (jet_rotationRad + MathHelper.ToRadians(180)) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(jet_animFrameX * 46, 374, 46, 64), DrawColour, (jet_rotationRad + MathHelper.ToRadians(180)) + rotationRad, new Vector2(23, 0), 4f, SpriteEffects.None, 0);

            // The jet housings are 58×58 and centred on their pivot, drawn over the flames.
            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(58, 58) / 2, 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(58, 58) / 2, 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(58, 58) / 2, 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(409, 58, 58, 58), DrawColour, jet_rotationRad + rotationRad, new Vector2(58, 58) / 2, 4f, SpriteEffects.None, 0);


            // The cockpit and the figure inside it are drawn only while Game1.IsRivalInUse is
            // false.
            if (!Game1.IsRivalInUse)
            {
                // The source rectangle uses the cockpit column and row stepped in Update.
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(cockpit_animFrameX*64, 116 + (cockpit_animFrameY * 64), 64, 64), DrawColour, rotationRad, new Vector2(64, 64) / 2, 4f, spriteEffects, 0);


                
                if (cockpitAnimation == RivalCockpitAnimation.Shooting)
                {
                
                    // Head and arm are drawn only during the Shooting animation. The arm rotates
                    // to its direction vector and pivots at (10, 37) in its frame.
                    spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(696, rival_headFrameY * 44, 44, 44), DrawColour, rotationRad, new Vector2(44, 44) / 2, 4f, spriteEffects, 0);
                    spriteBatch.Draw(spriteSheet,rival_ArmPivot, new Rectangle(536, rival_ArmFrameY * 44, 20, 44), DrawColour, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4f, rival_ArmSpriteEffects, 0);
                }
            }
            //draw orb

            spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(409, 0, 58, 58), DrawColour, LaserCannon_RotationRad, new Vector2(58, 66) / 2, 4f, SpriteEffects.None, 0);
            




            // Called after this class's own parts.
            base.Draw(spriteBatch);

            // Both jet hitboxes are drawn only when the hitbox display flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_jetFM.Draw(spriteBatch);
                hb_jetF.Draw(spriteBatch);
            }

        }
    }
}
