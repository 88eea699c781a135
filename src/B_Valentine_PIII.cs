/*
 * Runs a boss fight as a per-frame state machine. Update switches on BossState and then on
 * attackPhase, and moves to the next phase by adding to or counting down attackTimer and shotTimer
 * in milliseconds. Idle aims a tracking laser and teleports away after enough damage, then picks
 * Burst, PortalBullets or Rush while remembering the last two picks; on one level it may play a
 * Taunt before the pick. Every attack state ends by returning to Idle. The nested portalInfo
 * objects are shared by PortalBullets and Rush, updated after the state logic each frame and drawn
 * before the body. A perfect reflect during a rush switches to Reflected, which removes a tenth of
 * max health and then stuns the boss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// attackTimer, attackPhase, shotCounter and shotTimer are shared by every state, and each
    /// state gives them its own meaning. The BossState setter and each phase transition reset them
    /// before the next phase reads them. Every tuning array below holds four entries, read through
    /// MIRIZODifficultyEngine.GetValue.
    /// </summary>
    public class B_Valentine_PIII : B_ValentineBase
    {
        /// <summary>
        /// The constructor and Initialize both scale the chosen entry by BossHealthModifier. With a
        /// modifier of 1 and the first entry, max health is 2500, and a reflected rush later
        /// removes 250 of it.
        /// </summary>
        int[] _health = new int[]{2500, 2600, 2700, 2800};
        int[] _damage = new int[]{10, 10, 10, 10};

        #region IDLE

        /// <summary>
        /// Backing field for BossState. Assign through the property so that a real change of state
        /// clears attackTimer and attackPhase.
        /// </summary>
        private ValentineState bossState;
        private float attackTimer;
        /// <summary>
        /// Step within the current state. Each state's branches test it in ascending order and
        /// increment it, and a state's final else branch catches every value past the listed ones.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Teleports left in Idle, volleys left in Burst and rush passes left in Rush. Each state
        /// reloads it before using it.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Holds the off-screen countdown in Idle, the smoke interval in Burst and PortalBullets,
        /// and the shot interval in Rush. In Rush it can start negative, which delays the first
        /// shot.
        /// </summary>
        private float shotTimer;
        /// <summary>
        /// Created once in Initialize and reused for every laser shot. Idle rewrites its origin and
        /// direction every frame, and die kills it.
        /// </summary>
        EnemyBullet_Laser laser;
        /// <summary>
        /// Damage summed by onTakeDamage since the last laser fire or teleport. Idle phase 3
        /// compares it with _idleTeleportAfterDamage.
        /// </summary>
        private int damageTaken;

        readonly int[] _idleWarmup = {150, 150, 100, 50};
        readonly float[] _idleLaserTrackLerp = {0.06f, 0.06f, 0.07f, 0.07f};
        /// <summary>
        /// Warm-up passed to laser.Fire for the first laser of an Idle cycle. Refires after a
        /// teleport use _idleLaserWarmupTimeSubsequent instead.
        /// </summary>
        readonly int[] _idleLaserWarmupTimeInitial = {1250, 1000, 750, 500};
        readonly int[] _idleLaserWarmupTimeSubsequent = {900, 800, 600, 500};
        readonly int[] _idleLaserFireDuration = {2000, 2000, 2000, 2000};
        readonly int[] _idleTeleportAfterDamage = {20, 20, 20, 20};
        /// <summary>
        /// Time the boss spends at the parked point during an Idle teleport. Burst phase 1 reuses
        /// the same values as its time away.
        /// </summary>
        readonly int[] _idleTeleportOffscreenTime = {200, 170, 140, 120};
        /// <summary>
        /// Loaded into shotCounter at the start of the laser. With 3, the boss teleports three
        /// times, refires after the first two reappearances and leaves phase 3 after the third.
        /// </summary>
        readonly int[] _idleTeleportsBeforeGiveUp = {3, 4, 4, 5};
        readonly int[] _idleCooldown = {700, 600, 400, 200};
        #endregion
        #region Burst
        /// <summary>
        /// Countdown before the first volley. Later volleys restart the countdown from
        /// _burstTimeBetweenAttacks instead.
        /// </summary>
        readonly int[] _burstWarmup = {1000, 850, 725, 500};

        readonly int[] _burstAttackCount = {1, 2, 2, 3};
        /// <summary>
        /// Each volley fires _burstDensity rings of _burstBulletsPerBurst bullets. With the last
        /// entries, that is 5 × 12 = 60 bullets per volley, repeated for 3 volleys.
        /// </summary>
        readonly int[] _burstDensity = {4, 4, 5, 5};
        readonly int[] _burstBulletsPerBurst = {10, 12, 12, 12};
        readonly int[] _burstSpeed = {8, 10, 12, 14};
        readonly int[] _burstTimeBetweenAttacks = {900, 800, 700, 600};

        readonly int[] _burstCooldown = {1250, 1100, 900, 700};
        #endregion
        #region Bullets
        readonly int[] _bulletsTimeBeforeOpeningPortals = {400, 300, 200, 150};
        readonly int[] _bulletsFireWarmup = { 500, 400, 300, 200 };
        readonly int[] _bulletsFireCooldown = {110, 95, 80, 70};
        readonly int[] _bulletsFireDuration = {1500, 1500, 1750, 2000};
        /// <summary>
        /// Degrees subtracted from and added to 180 to give the two emitting portals their start
        /// rotation. At 35 they start at 145 and 215 degrees, angled apart.
        /// </summary>
        readonly int[] _bulletsPortalRotOffsetInitial = {0, 0, 15, 35};
        readonly int[] _bulletsPortalRotationDelay = {400, 400, 400, 400};
        readonly int[] _bulletsPortalChanceOfOppositeBullet = {0, 0, 15, 30};
        /// <summary>
        /// Degrees added to the emitters each frame, scaled by TimeSpeed rather than by elapsed
        /// milliseconds, once attackTimer passes _bulletsPortalRotationDelay.
        /// </summary>
        readonly float[] _bulletsPortalRotSpeedDeg = {0.4f, 0.5f, 0.75f, 1.0f};
        readonly int[] _bulletsTimeBeforeClosingPortals = {1000, 1000, 1100, 1250};
        readonly int[] _bulletsCooldown = {700, 600, 500, 300};
        /// <summary>
        /// Public static because the nested portalInfo has no reference to a boss instance, and its
        /// FireBullet reads this array directly.
        /// </summary>
        public static int[] _bulletsSpeed = {6, 7, 8, 9};
        #endregion
        #region Rush
        readonly int[] _rushWarmup = {500, 500, 300, 150};
        readonly int[] _rushAttackCount = {3, 3, 4, 4};

        /// <summary>
        /// Rush travel speed. Phase 6 multiplies it by 1.5 when the path is more horizontal than
        /// vertical, and the portal entry distance scales with it.
        /// </summary>
        readonly int[] _rushHalfSpeed = { 14, 14, 15, 16 };
        readonly int[] _rushWaitForSecondPortal = {300, 275, 250, 200};
        readonly int[] _rushTimeBeforeRush = {550, 450, 350, 250};
        /// <summary>
        /// Entries under 10 set freezeShootTimer to false. That leaves shotTimer starting at -9999
        /// against a threshold of -999, so 9000 ms of phase 6 would have to pass before a shot, and
        /// the arm is not drawn.
        /// </summary>
        readonly int[] _rushShotCooldown = {-999, 200, 125, 75};
        readonly int[] _rushShotSpeed = {8, 10, 12, 14};
        readonly int[] _rushChanceOfOppositeBullet = {0,0,15,30};
        /// <summary>
        /// Used in place of _rushTimeBeforeRush for the final pass, which is the pass whose portals
        /// show the reflect warning.
        /// </summary>
        readonly int[] _rushTimeBeforeReflectableRush = { 800, 700, 500, 350 };
        readonly int[] _rushTimeBetweenAttacks = {200, 150, 125, 100};
        readonly int[] _rushCooldown = {750, 600, 400, 200};
        /// <summary>
        /// Length of the stun that closes the Reflected state.
        /// </summary>
        readonly int[] _rushReflectedStunTime = {1250, 1200, 1000, 800};
        #endregion

        /// <summary>
        /// Health and damage are computed here and again in Initialize, so both hold the
        /// difficulty-scaled values even before Initialize runs.
        /// </summary>
        public B_Valentine_PIII() : base()
        {
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            blocksBigShots = true;

            pointWorth = 2000;
        }

        /// <summary>
        /// Fills both history slots with Taunt. GetRandomValentineState only draws from 1 to 3, so
        /// it never returns Taunt, and every attack is open for the first pick. Right after that
        /// pick, slot 1 still holds Taunt, which blocks a taunt from being inserted straight after
        /// the intro.
        /// </summary>
        public void IntroJustFinished()
        {
            pastBossStates[0] = (int)ValentineState.Taunt;
            pastBossStates[1] = (int)ValentineState.Taunt;
        }

        /// <summary>
        /// The setter resets the two timers only when the state actually differs. Reassigning the
        /// current state keeps the running phase.
        /// </summary>
        ValentineState BossState
        {
            get { return bossState; }
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }

                bossState = value;
            }
        }

        /// <summary>
        /// Index 0 is the latest pick and index 1 the one before, stored as enum ints. Taunt reads
        /// index 1 to resume the attack it was inserted in front of.
        /// </summary>
        private int[] pastBossStates = new int[2];

        /// <summary>
        /// Where the boss stood when it last left through a portal in Idle or Burst. Reappearance
        /// picks a point at least 400 units from it.
        /// </summary>
        private Vector2 rememberedPosition = Vector2.Zero;

        /// <summary>
        /// Initialize fills this with four portals. PortalBullets uses 0 and 1 as receivers and 2
        /// and 3 as emitters; Rush uses 0 as the entry and 1 as the exit.
        /// </summary>
        private List<portalInfo> portalInfoList = new List<portalInfo>();

        /// <summary>
        /// Returns the repeated state's int when both history slots match, and 0 (Idle's value)
        /// otherwise. For example, [Burst, Burst] gives 1, and [Burst, Rush] gives 0.
        /// </summary>
        int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                return 0;
            }
        }

        ValentineState LastBossState
        {
            get { return (ValentineState)pastBossStates[0]; }
        }

        /// <summary>
        /// Starts from the last pick, so the loop always runs at least once. It redraws up to 32
        /// times until the result matches neither history slot, then shifts the history. With
        /// history [Rush, Burst] and range 1–3, only PortalBullets can pass. If all 32 draws fail,
        /// the last draw is kept anyway.
        /// </summary>
        ValentineState GetRandomValentineState(int minState, int maxState)
        {
            ValentineState newState;
            newState = LastBossState;

            for (int i = 32; i > 0 && ((int)newState == pastBossStates[0] || (int)newState == pastBossStates[1]) ; i--)
            {
                newState = (ValentineState) Game1.RandomNumber.Next(minState, maxState+1);
            }

            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;

            return newState;
        }

        /// <summary>
        /// Draws random points inside 10–90% of the room's width and 30–70% of its height. A point
        /// within 320 of either player is reset to invalidPosition, which makes its distance 0 and
        /// keeps the loop going. The loop also continues while a point lies within 400 of
        /// invalidPosition. After 24 draws, the last point is returned whatever its distances.
        /// </summary>
        Vector2 getNewPosition(Vector2 invalidPosition)
        {
            var newPosition = invalidPosition;
            var tryCount = 24;

            while (tryCount > 0 && (newPosition - invalidPosition).Length() < 400)
            {
                newPosition = new Vector2(
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f),
                        (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)),
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.3f),
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.7f)));
                tryCount--;

                // The player check is skipped on the final draw, so that draw cannot be pushed
                // back to invalidPosition.
                if (tryCount > 0)
                {
                    var distToPlayer = (newPosition - Game1.Player.Center);
                    if (distToPlayer.Length() < 320)
                    {
                        newPosition = invalidPosition;
                    }
                    if (Game1.IsCoop)
                    {
                        var distToPlayer2 = (newPosition - Game1.PlayerTwo.Center);
                        if (distToPlayer2.Length() < 320)
                        {
                            newPosition = invalidPosition;
                        }
                    }
                }
            }

            return newPosition;
        }

        void positionPortalsForRushAttack(bool forcePlayerAttack = false)
        {
            // The target is normally the player. When the GetRandomBool(15) roll passes and
            // forcePlayerAttack is false, it is instead a random point in the lower 60–100% of the
            // room's height.
            var target = PlayerTarget.Center;

            if (!forcePlayerAttack && MIRIZOUtility.GetRandomBool(15))
            {
                target = new Vector2(
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f),
                        (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)),
                    Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.6f),
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 1f)));
            }

            // Horizontal layout: Min and Max push the two portals at least as far out as 96 units
            // inside each wall. For example, with X bounds 0 to 1920 and a target at X 800, the
            // portals sit at 96 and 1824. Vertical layout: one portal sits 32 above MaxY and the
            // other at most 384 below MinY, or 128 above the target if that is higher.
            if (MIRIZOUtility.GetRandomBool(40))
            {
                //Horizontal rush
                portalInfoList[0].Center.X = MathHelper.Min(target.X - 192, BossRoom_MinX + 96);
                portalInfoList[0].Center.Y = target.Y + Game1.RandomNumber.Next(-40, 40);
                portalInfoList[1].Center.X = MathHelper.Max(target.X + 192, BossRoom_MaxX - 96);
                portalInfoList[1].Center.Y = target.Y + Game1.RandomNumber.Next(-40, 40);
            }
            else
            {
                //Vertical rush
                portalInfoList[0].Center.X = target.X + Game1.RandomNumber.Next(-32, 32);
                portalInfoList[0].Center.Y = BossRoom_MaxY - 32;
                portalInfoList[1].Center.X = target.X + Game1.RandomNumber.Next(-80, 80);
                portalInfoList[1].Center.Y = MathHelper.Min(target.Y - 128, BossRoom_MinY + 384);
            }

            // A coin flip swaps the two ends, so the boss can enter from either side.
            if (MIRIZOUtility.GetRandomBool())
            {
                var temp = portalInfoList[0].Center;
                portalInfoList[0].Center = portalInfoList[1].Center;
                portalInfoList[1].Center = temp;
            }

            // Each portal is turned to face the other, so the rush path runs straight from portal
            // 0 to portal 1.
            portalInfoList[0].rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(portalInfoList[0].Center, portalInfoList[1].Center));
            portalInfoList[1].rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(portalInfoList[1].Center, portalInfoList[0].Center));
        }

        #region Initialize
        /// <summary>
        /// Resets everything a new fight reads. It rebuilds the four portals, creates the laser at
        /// a fixed far point and starts in Idle. base.Initialize runs last, after the boss's own
        /// values are set.
        /// </summary>
        public override void Initialize()
        {
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            portalInfoList.Clear();
            for (int i = 0; i < 4; i++)
            {
                portalInfoList.Add(new portalInfo());
            }

            laser = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            laser.SetAudio("Valentine Lazer Charge Loop-1", "Valentine Lazer Loop-1");

            BossState = ValentineState.Idle;
            attackPhase = 0;
            // Idle phase 0 counts up from -350, so the first warm-up lasts 350 ms longer. With
            // _idleWarmup at 150, it lasts 500 ms.
            attackTimer = -350;
            shotCounter = 0;
            shotTimer = 0;
            damageTaken = 0;

            // Any value at or below 3.95 makes the end of Update move both hitboxes to the parked
            // point and ignore collisions.
            DrawScale = 4; //during bullet attack, set to 3.9

            base.Initialize();
        }

        #endregion

        /// <summary>
        /// Runs one state step, then base.Update, then each portal's animation, then the collision
        /// rule tied to DrawScale.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
          // Cleared every frame, so only the Rush travel phases and Reflected, which set it to 1
          // each frame, keep a nonzero value.
          extraUpdates = 0;

          #region BOSS STATE BEHAVIOUR

          switch (BossState)
          {
              case ValentineState.Idle:
                  #region Idle

                  // Every frame of this phase resets all portals and the body's reflect colour.
                  // This clears whatever PortalBullets or Rush left behind before the warm-up
                  // timer runs out.
                  if (attackPhase == 0) //Lower head, warm up
                  {
                      armReflectType = ReflectType.Unreflectable;
                      DrawScale = 4;
                      foreach (var x in portalInfoList)
                      {
                          x.Reset();
                      }

                      bodyRotationRad = 0;
                      Velocity = Vector2.Zero;
                      hb_bodyT.ReflectType = ReflectType.Unreflectable;
                      armDrawType = ArmDrawType.NoDraw;

                      animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                      animate_lookAtPlayer();
                      animate_pointArmAtPlayer(0.25f);

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmup))
                      {
                          // A fresh target and a full teleport budget are picked as the warm-up
                          // ends, before the yell phase.
                          GetNewPlayerTarget();

                          shotCounter = MIRIZODifficultyEngine.GetValue(_idleTeleportsBeforeGiveUp);
                          shotTimer = 0;
                          attackTimer = 0;
                          attackPhase++;
                          animTimer = 0;
                      }
                  }
                  else if (attackPhase == 1) //Raise head, yell
                  {
                      armDrawType = ArmDrawType.NoDraw;

                      animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 12);
                      animate_lookAtPlayer();
                      animate_pointArmAtPlayer(0.25f);

                      // Waits on the animation reaching frame 3 rather than a timer, so the yell
                      // sound lines up with the raised head.
                      if (animFrameX >= 3)
                      {
                          MIRIZOAudioEngine.PlaySound("Valentine Lazer Yell", Center);

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 2) //Attack warning, leave arm drawn
                  {
                      armDrawType = ArmDrawType.NoDraw;

                      animFrameX = 3;
                      animFrameY = 3;
                      animTimer = 0;

                      animate_lookAtPlayer();
                      animate_pointArmAtPlayer(MIRIZODifficultyEngine.GetValue(_idleLaserTrackLerp));

                      attackTimer += elapsedTimeMilliseconds;
                      // After a fixed 250 ms of tracking, the laser is fired. armReflectType is
                      // set to the player's matching colour, or to the opposite colour when the
                      // GetUnreflectableChance roll passes.
                      if (attackTimer >= 250)
                      {
                          Velocity = Vector2.Zero;
                          attackPhase++;
                          attackTimer = 0;

                          armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

                          if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                          {
                              armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                          }

                          // Cleared at the moment of firing, so hits taken during the yell and
                          // warning do not count toward the teleport threshold.
                          damageTaken = 0;
                          laser.Fire(armHandPosition, armForwardVector, armReflectType, MIRIZODifficultyEngine.GetValue(_idleLaserWarmupTimeInitial), 
                          MIRIZODifficultyEngine.GetValue(_idleLaserFireDuration), 250, 10);
                      }
                  }
                  else if (attackPhase == 3) //Draw arm, fire laser
                  {
                      armDrawType = ArmDrawType.Front;

                      animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                      animate_lookAtPlayer();
                      animate_pointArmAtPlayer(MIRIZODifficultyEngine.GetValue(_idleLaserTrackLerp));

                      // The branch order matters: the laser reaching Cooldown ends the phase
                      // first. Otherwise a pending teleport countdown runs. Only when neither
                      // applies is the damage threshold checked.
                      if (laser.State == EnemyBullet_Laser.LaserState.Firing)
                      {
                          Game1.Camera.Shake(18, 0.95f);
                      }

                      if (laser.State == EnemyBullet_Laser.LaserState.Cooldown)
                      {
                          MIRIZOAudioEngine.PlaySound("Valentine Lazer cool down-1", Center);

                          attackPhase++; //created to use timers as conditions
                          attackTimer = 0;
                          shotTimer = 0;
                      }
                      else if (shotTimer > 0)
                      {
                          // While shotTimer is positive, the boss is held at the parked point
                          // every frame until the countdown ends.
                          center = new Vector2(-7777);

                          shotTimer -= elapsedTimeMilliseconds;
                          if (shotTimer <= 0)
                          {
                              // On reappearing, the boss gets a new target and a position at least
                              // 400 from where it vanished. armRotationRad is set toward the
                              // target before laser.Fire reads armHandPosition and
                              // armForwardVector.
                              GetNewPlayerTarget();

                              center = getNewPosition(rememberedPosition);

                              armRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, this.PlayerTarget.Center));

                              makeParticle_Teleport();
                              MIRIZOAudioEngine.PlaySound("Valentine Portal Exit Sound", Center);

                              // The budget is decremented when the boss vanishes, so a count of 0
                              // here means the last teleport has happened. That ends the attack
                              // instead of refiring.
                              if (shotCounter <= 0)
                              {
                                  attackPhase++;
                                  attackTimer = 0;
                                  shotTimer = 0;
                                  shotCounter = 0;
                              }
                              else
                              {
                                  laser.Fire(armHandPosition, armForwardVector, armReflectType, MIRIZODifficultyEngine.GetValue(_idleLaserWarmupTimeSubsequent), 
                                  MIRIZODifficultyEngine.GetValue(_idleLaserFireDuration), 250, 10);
                              }
                          }
                      }
                      else if (damageTaken >= MIRIZODifficultyEngine.GetValue(_idleTeleportAfterDamage))
                      {
                          // Stops the laser at once, stores the current spot, starts the
                          // off-screen countdown and spends one teleport. damageTaken restarts
                          // from 0 for the next laser.
                          makeParticle_Teleport();
                          laser.ForceStopImmediate();
                          MIRIZOAudioEngine.PlaySound("Valentine Enter Portal Vocal", Center);
                          MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);

                          rememberedPosition = Center;
                          damageTaken = 0;
                          shotTimer = MIRIZODifficultyEngine.GetValue(_idleTeleportOffscreenTime);
                          shotCounter--;
                      }
                  }
                  else if (attackPhase == 4) //Lower arm, wind down.
                  {
                      armDrawType = ArmDrawType.Front;

                      animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                      animate_lookAtPlayer();

                      attackTimer += elapsedTimeMilliseconds;
                      // Leaves only when the laser reports NeutralState and at least 100 ms have
                      // passed.
                      if (laser.State == EnemyBullet_Laser.LaserState.NeutralState && attackTimer >= 100)
                      {
                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else
                  {
                      // Cooldown phase: returns the arm to its hidden, unreflectable pose until
                      // _idleCooldown elapses, then chooses the next state.
                      armReflectType = ReflectType.Unreflectable;
                      armDrawType = ArmDrawType.NoDraw;

                      animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                      animate_lookAtPlayer();
                      animate_pointArmAtPlayer(0.25f);

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                      {
                          // Picks among Burst, PortalBullets and Rush, the enum values 1 to 3,
                          // avoiding both states in the history.
                          BossState = GetRandomValentineState(1, 3);

                          // Trace: a pick of Rush makes the history [Rush, previous]. The taunt
                          // branch then shifts it to [Taunt, Rush], and Taunt later resumes
                          // pastBossStates[1], which is Rush. A taunt is refused when either slot
                          // already holds Taunt, so two taunts never run back to back.
                          if (GameState_Playing.CurrentLevel is Level_6_arena_1 &&
                              pastBossStates[0] != (int)ValentineState.Taunt &&
                              pastBossStates[1] != (int)ValentineState.Taunt && 
                              MIRIZOUtility.GetRandomBool(B_ValentineBase.TAUNT_CHANCE))
                          {
                              pastBossStates[1] = pastBossStates[0];
                              pastBossStates[0] = (int)ValentineState.Taunt;
                              BossState = ValentineState.Taunt;
                          }
                          
                          // The announcer call is skipped for a taunt. It is not made later for
                          // the attack that follows the taunt either.
                          if(BossState != ValentineState.Taunt)
                            makeAnnouncerSpeak();
                      }
                  }

                  // Runs after every Idle phase, so the laser keeps following the hand even while
                  // it cools down or the boss is parked.
                  laser.LaserOrigin = armHandPosition;
                  laser.LaserDirection = armForwardVector;

                  #endregion
                  break;

              case ValentineState.Burst:

                  #region Burst     

                  // Burst phase 0 lasts a single frame. It plays the portal sound and particles,
                  // stores the spot and parks the boss.
                  if (attackPhase == 0) //Go into portal
                  {
                      MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);

                      makeParticle_Teleport();

                      rememberedPosition = Center;

                      center = new Vector2(-7777);
                      attackPhase++;
                      attackTimer = 0;
                  }
                  else if (attackPhase == 1) //Move to position of attack
                  {
                      center = new Vector2(-7777);
                      attackTimer += elapsedTimeMilliseconds;
                      // After the same off-screen time as an Idle teleport, the boss reappears on
                      // a random side. The left band covers 5–35% of the width and the right band
                      // 65–95%.
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTeleportOffscreenTime))
                      {
                          var lerpXmin = 0.05f;
                          var lerpXmax = 0.35f;
                          if (MIRIZOUtility.GetRandomBool())
                          {
                              lerpXmin = 0.65f;
                              lerpXmax = 0.95f;
                          }

                          var tempCenter = rememberedPosition;
                          var tryCount = 24;
                          // Same rules as getNewPosition, with the narrower X band. Points within
                          // 320 of a player are rejected, the loop repeats while within 400 of the
                          // old spot, and the 24th draw is kept regardless.
                          while (tryCount > 0 && (tempCenter - rememberedPosition).Length() < 400)
                          {
                              tempCenter = new Vector2(
                                  Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, lerpXmin),
                                      (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, lerpXmax)),
                                  Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.3f),
                                      (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.7f)));
                              tryCount--;

                              if (tryCount > 0)
                              {
                                  var distToPlayer = (tempCenter - Game1.Player.Center);
                                  if (distToPlayer.Length() < 320)
                                  {
                                      tempCenter = rememberedPosition;
                                  }
                                  if (Game1.IsCoop)
                                  {
                                      var distToPlayer2 = (tempCenter - Game1.PlayerTwo.Center);
                                      if (distToPlayer2.Length() < 320)
                                      {
                                          tempCenter = rememberedPosition;
                                      }
                                  }
                              }
                          }

                          this.center = tempCenter;

                          makeParticle_Teleport();
                          animate_turnToFacePlayer();

                          MIRIZOAudioEngine.PlaySound("Valentine Portal Exit Sound", Center, 1, -99, true);


                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 2) //Warning, then launch
                  {
                      // Phase 2 lasts a single frame. It loads the volley count and starts the
                      // warm-up countdown that phase 3 subtracts from.
                      animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 16);

                      MIRIZOAudioEngine.PlaySound("Valentine Summoning Zombie Squid Grunt", Center);

                      shotTimer = 0;
                      shotCounter = MIRIZODifficultyEngine.GetValue(_burstAttackCount);

                      attackPhase++;
                      attackTimer = MIRIZODifficultyEngine.GetValue(_burstWarmup);
                  }
                  else if (attackPhase == 3) //LAUNCH!!!
                  {
                      // shotCounter still equals the full count only before the first volley. That
                      // is when the warm-up shake and a smoke puff every 62 ms play. Between later
                      // volleys, the boss holds frame (5, 2) and shakes harder.
                      if (shotCounter >= MIRIZODifficultyEngine.GetValue(_burstAttackCount))
                      {
                          animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 16);
                          Game1.Camera.Shake(16, 0.975f);
                          ShakeIntensity = 14;

                          shotTimer += elapsedTimeMilliseconds;
                          if (shotTimer >= 62)
                          {
                              var lineVec = MIRIZOUtility.GetRandomVector2();
                              B_Coop_PII.MakeBlueSmoke(Center + (lineVec * 160), lineVec, -6);
                              shotTimer = 0;
                          }
                      }
                      else
                      {
                          animFrameX = 5;
                          animFrameY = 2;

                          ShakeIntensity = 20;
                      }

                      attackTimer -= elapsedTimeMilliseconds;
                      if (attackTimer <= 0)
                      {
                          var burstReflect = ReflectType.Unreflectable;

                          // Each ring gets its own reflect colour roll and a random start angle,
                          // so rings in one volley can mix colours.
                          for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_burstDensity); i++)
                          {
                              burstReflect = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                              if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                              {
                                  burstReflect = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                              }

                              FireBulletBurst(
                                  Center,
                                  128,
                                  MIRIZODifficultyEngine.GetValue(_burstBulletsPerBurst),
                                  MIRIZODifficultyEngine.GetValue(_burstSpeed),
                                  0,
                                  360,
                                  burstReflect,
                                  Game1.RandomNumber.NextFloat(),
                                  BulletStyle.Ball96);
                          }

                          Game1.Camera.Shake(32, 0.85f);
                          MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(104, 52, 52, 52), null, Color.White, 255, 0, 0, 0, 8f, 1f, 18, 2, true);

                          // Checked before the decrement, so the yell plays only with the first
                          // volley. The launch sound plays every time.
                          if (shotCounter >= MIRIZODifficultyEngine.GetValue(_burstAttackCount))
                          {
                              MIRIZOAudioEngine.PlaySound("Valentine Launch Multiple Bullets Yell", Center);
                          }
                          MIRIZOAudioEngine.PlaySound("Valentine Launch Multiple Bullets", Center, 1, -99, true);

                          shotCounter--;

                          // When volleys remain, the countdown reloads with the gap between
                          // volleys. Otherwise the attack moves to cooldown with attackTimer
                          // counting up from 0.
                          if (shotCounter <= 0)
                          {
                              attackPhase++;
                              attackTimer = 0;
                          }
                          else
                          {
                              attackTimer = MIRIZODifficultyEngine.GetValue(_burstTimeBetweenAttacks);
                          }
                      }
                  }
                  else //Cooldown
                  {
                      animFrameX = 5;
                      animFrameY = 2;

                      attackTimer += elapsedTimeMilliseconds;

                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_burstCooldown))
                      {
                          BossState = ValentineState.Idle;
                      }
                  }

                  #endregion

                  break;
              case ValentineState.PortalBullets:

                  #region PortialBullets

                  // Fixed rift point at the room's horizontal centre and 40% of its height. Phase
                  // 1 puts the boss there, and portals 0 and 1 take its Y.
                  Vector2 riftPositionShot = new Vector2(BossRoom_CenterX, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f));

                  if (attackPhase == 0) //Go into portal
                  {
                      MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);

                      makeParticle_Teleport();

                      rememberedPosition = Center;

                      center = new Vector2(-7777);
                      attackPhase++;
                      attackTimer = 0;
                  }
                  else if (attackPhase == 1)
                  {
                      //Warm up
                      DrawScale = 3.9f;

                      // With DrawScale at 3.9, the end of Update keeps the hitboxes at the parked
                      // point. The boss cannot be hit until phase 2 restores 4. Smoke puffs around
                      // the rift every 62 ms.
                      shotTimer += elapsedTimeMilliseconds;
                      if (shotTimer >= 62)
                      {
                          var lineVec = MIRIZOUtility.GetRandomVector2();
                          B_Coop_PII.MakeBlueSmoke(riftPositionShot + (lineVec * 144), lineVec, -5);
                          shotTimer = 0;
                      }

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsTimeBeforeOpeningPortals))
                      {
                          //Begin casting spell
                          animFrameX = 3;
                          animFrameY = 3;
                          center = riftPositionShot;
                          makeParticle_Teleport();

                          // The boss is forced to face right so the casting frame matches the
                          // symmetric left and right shots.
                          isFacingRight = true;

                          MIRIZOAudioEngine.PlaySound("Valentine Portal Exit Sound", Center, 1, -99, true);

                          //Set up portal
                          portalInfoList[0].PortalColour = ReflectType.Purple;
                          // Portals 0 and 2 always share a colour, as do 1 and 3. A bullet caught
                          // by a receiver is re-emitted by the emitter of the same colour.
                          portalInfoList[2].PortalColour = ReflectType.Purple;
                          portalInfoList[1].PortalColour = ReflectType.Yellow;
                          portalInfoList[3].PortalColour = ReflectType.Yellow;

                          // Receivers sit at 35% and 65% of the width at the boss's height, facing
                          // 90 and -90 degrees. Emitters sit at 85% and 15% of the width, a
                          // quarter of the way down, facing about 180 degrees, which
                          // NormalizedFacingDirection turns into +Y.
                          portalInfoList[0].Center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.35f), this.Center.Y);
                          portalInfoList[0].rotationRad = MathHelper.ToRadians(90);
                          portalInfoList[1].Center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.65f), this.Center.Y);
                          portalInfoList[1].rotationRad = MathHelper.ToRadians(-90);

                          portalInfoList[2].Center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.25f));
                          portalInfoList[2].rotationRad = MathHelper.ToRadians(180 - MIRIZODifficultyEngine.GetValue(_bulletsPortalRotOffsetInitial));
                          portalInfoList[3].Center = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.15f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.25f));
                          portalInfoList[3].rotationRad = MathHelper.ToRadians(180 + MIRIZODifficultyEngine.GetValue(_bulletsPortalRotOffsetInitial));

                          // A coin flip swaps the two colour pairs, so either side can be purple.
                          if (MIRIZOUtility.GetRandomBool(50))
                          {
                              portalInfoList[0].PortalColour = ReflectType.Yellow;
                              portalInfoList[2].PortalColour = ReflectType.Yellow;

                              portalInfoList[1].PortalColour = ReflectType.Purple;
                              portalInfoList[3].PortalColour = ReflectType.Purple;
                          }

                          //Open portal
                          foreach (var x in portalInfoList)
                          {
                              x.OpenPortal();
                          }

                          MIRIZOAudioEngine.PlaySound("Valentine Portal C Appear", Center);

                          shotTimer = 0;
                          shotCounter = 0;
                          attackTimer = 0;
                          attackPhase++;
                      }
                  }
                  else if (attackPhase == 2) //Cast bullets
                  {
                      animFrameX = 3;
                      animFrameY = 3;
                      DrawScale = 3.9f;

                      attackTimer += elapsedTimeMilliseconds;

                      // DrawScale returns to 4 here, so the hitboxes are back by the firing phase.
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsFireWarmup))
                      {
                          DrawScale = 4;
                          animFrameX = 6;
                          animFrameY = 4;
                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 3)
                  {
                      //Bullet behaviour
                      animTimer += elapsedTimeMilliseconds;
                      animFrameY = 4;
                      // Adding 7 every 50 ms steps the frame 6, 13, 20; 20 falls outside 6–13 and
                      // wraps to 6. The frame alternates between 6 and 13.
                      if (animTimer >= 50)
                      {
                          animFrameX += 7;
                          animTimer = 0;
                      }
                      if (animFrameX < 6 || animFrameX > 13)
                      {
                          animFrameX = 6;
                      }

                      shotTimer += elapsedTimeMilliseconds;
                      // Every _bulletsFireCooldown ms, one Blast96 bullet flies left and one flies
                      // right, each aimed 640 units out with a random vertical offset. Each is
                      // coloured like the receiver on its side.
                      if (shotTimer >= MIRIZODifficultyEngine.GetValue(_bulletsFireCooldown))
                      {
                          var leftType = portalInfoList[0].PortalColour;
                          var rightType = portalInfoList[1].PortalColour;

                          // When the roll passes, both colours are flipped together, so each
                          // bullet reaches a receiver of the other colour.
                          if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_bulletsPortalChanceOfOppositeBullet)))
                          {
                              if(leftType == ReflectType.Purple)
                              {
                                  leftType = ReflectType.Yellow;
                                  rightType = ReflectType.Purple;
                              }
                              else
                              {
                                  leftType = ReflectType.Purple;
                                  rightType = ReflectType.Yellow;
                              }
                          }

                          //Shoot left and right bullets.
                          MIRIZOAudioEngine.PlaySound("Generic Shoot", Center);
                          Enemy.FireBullet(Center - new Vector2(96,0),
                                           Center - new Vector2(640,Game1.RandomNumber.Next(-120,120)),
                                           false, 
                                           Game1.RandomNumber.Next(16,20),
                                           BulletStyle.Blast96, leftType, 0, string.Empty, true);

                          Enemy.FireBullet(Center + new Vector2(96,0),
                                           Center + new Vector2(640, Game1.RandomNumber.Next(-120, 120)),
                                           false,
                                           Game1.RandomNumber.Next(16, 20),
                                           BulletStyle.Blast96, rightType, 0, string.Empty, true);
                          Game1.Camera.Shake(12, 0.9f);

                          shotTimer = 0;
                      }

                      //Portal rotation
                      processPortalBullets();

                      // Compared before attackTimer is increased this frame. Emitter 2 turns one
                      // way and emitter 3 the other, fanning their shots across the room.
                      if (attackTimer > MIRIZODifficultyEngine.GetValue(_bulletsPortalRotationDelay))
                      {
                          portalInfoList[2].rotationRad += MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(_bulletsPortalRotSpeedDeg))*MIRIZOTimeEngine.TimeSpeed;
                          portalInfoList[3].rotationRad -= MathHelper.ToRadians(MIRIZODifficultyEngine.GetValue(_bulletsPortalRotSpeedDeg))*MIRIZOTimeEngine.TimeSpeed;
                      }

                      //Timers
                      attackTimer += elapsedTimeMilliseconds;

                      // After the firing window ends, phase 4 stops new shots but keeps
                      // redirecting bullets still in flight.
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsFireDuration))
                      {
                          attackTimer = 0;
                          attackPhase++;
                      }
                  }
                  else if (attackPhase == 4)
                  {
                      //Bullet behaviour

                      animFrameY = 4;
                      animFrameX = 6;

                      //Portal rotation
                      processPortalBullets();

                      //Timers
                      attackTimer += elapsedTimeMilliseconds;

                      // Once _bulletsTimeBeforeClosingPortals passes, all four portals start
                      // closing. The closing sound plays at each receiver.
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsTimeBeforeClosingPortals))
                      {
                          attackTimer = 0;
                          attackPhase++;

                          foreach (var x in portalInfoList)
                          {
                              x.ClosePortal();
                          }

                          MIRIZOAudioEngine.PlaySound("Valentine Portal B appear", portalInfoList[0].Center);
                          MIRIZOAudioEngine.PlaySound("Valentine Portal B appear", portalInfoList[1].Center);
                      }
                  }
                  else
                  {
                      // Cooldown. shotCounter is cleared, and the state returns to Idle after
                      // _bulletsCooldown.
                      shotCounter = 0;
                      attackTimer += elapsedTimeMilliseconds;

                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsCooldown))
                      {
                          BossState = ValentineState.Idle;
                      }
                  }

                  #endregion

                  break;
              case ValentineState.Rush:

                  #region Rush

                  // Recomputed every Rush frame from the tuning table. False only for entries
                  // under 10, which decides both the starting shotTimer in phase 4 and whether the
                  // arm is drawn in phase 6.
                  bool freezeShootTimer = true;
                  if (MIRIZODifficultyEngine.GetValue(_rushShotCooldown) < 10)
                  {
                      freezeShootTimer = false;
                  }

                  if (attackPhase == 0) //Open first portal above boss, prepare for attack, yell
                  {
                      animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 18);

                      // The first portal opens 512 above the boss, facing 180 degrees. If the boss
                      // is in the upper half, it opens 512 below instead, clamped between 0 and
                      // BossRoom_MaxY, facing 0 degrees.
                      portalInfoList[0].Center = new Vector2(Center.X, Center.Y - 512);
                      portalInfoList[0].rotationRad = MathHelper.ToRadians(180);
                      isFacingRight = true;

                      if (Center.Y < BossRoom_CenterY)
                      {
                          portalInfoList[0].Center.Y = MathHelper.Clamp(Center.Y + 512, 0, BossRoom_MaxY);
                          portalInfoList[0].rotationRad = MathHelper.ToRadians(0);
                          isFacingRight = true;
                      }

                      portalInfoList[0].OpenPortal();

                      MIRIZOAudioEngine.PlaySound("Valentine Portal A appear", portalInfoList[0].Center);

                      // The pass count is drawn once per Rush and counted down in phase 6. The
                      // final pass, at 1, is the reflectable one.
                      shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_rushAttackCount),
                          MIRIZODifficultyEngine.GetValue(_rushAttackCount) + 2);

                      attackPhase++;
                      attackTimer = 0;
                  }
                  else if (attackPhase == 1) //warm up
                  {
                      animate_genericAnimate(elapsedTimeMilliseconds, 3, 4, 2, 18);

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWarmup))
                      {
                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 2) //Launch towards portal
                  {
                      // Set every frame the boss travels. Update clears it at the start of each
                      // frame.
                      extraUpdates = 1;

                      animate_genericAnimate(elapsedTimeMilliseconds, 5, 5, 4, 1);

                      // Speed is recomputed toward the portal every frame, so the boss homes in on
                      // the portal's centre.
                      velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, portalInfoList[0].Center) *
                                 MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);

                      if (Velocity.X > 0) { isFacingRight = true; }
                      if (Velocity.X < 0) { isFacingRight = false; }
                      bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Velocity);
                      animate_lookForward();

                      //Enter portal
                      if ((Center - portalInfoList[0].Center).Length() <
                          MIRIZODifficultyEngine.GetValue(_rushHalfSpeed) * 2.5f * MIRIZOTimeEngine.TimeSpeed)
                      {
                          // The boss counts as entered within 2.5 frames of travel. At speed 14
                          // and TimeSpeed 1, that is 35 units. It then parks and closes portal 0.
                          MIRIZOAudioEngine.PlaySound("Valentine Enter Portal Vocal", Center);
                          MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);

                          MIRIZOAudioEngine.PlaySound("Valentine Portal B appear", portalInfoList[0].Center);

                          makeParticle_EnterOrLeavePortal();
                          center = new Vector2(-7777);
                          Velocity = Vector2.Zero;
                          portalInfoList[0].ClosePortal();

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 3) //Warm up next portal, prepare to attack if this is the last attack!
                  {
                      attackTimer += elapsedTimeMilliseconds;

                      var allWarmedUp = true;

                      // A new pass starts only after both portals finish closing and
                      // _rushTimeBetweenAttacks has passed. On the first pass, portal 1 is already
                      // Closed from Initialize or the Idle reset.
                      if (portalInfoList[0].State != portalInfo.PortalState.Closed ||
                          portalInfoList[1].State != portalInfo.PortalState.Closed)
                      {
                          allWarmedUp = false;
                      }

                      if (allWarmedUp && attackTimer >= MIRIZODifficultyEngine.GetValue(_rushTimeBetweenAttacks))
                      {
                          // A fresh target and portal layout are picked, and both portals are
                          // coloured with the rolled arm colour.
                          GetNewPlayerTarget();
                          positionPortalsForRushAttack();

                          portalInfoList[0].OpenPortal();
                          MIRIZOAudioEngine.PlaySound("Valentine Portal A appear", portalInfoList[0].Center);

                          armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);

                          if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                          {
                              armReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                          }

                          portalInfoList[0].PortalColour = armReflectType;
                          portalInfoList[1].PortalColour = armReflectType;

                          // On the last pass, the warning particle and sound play, and the body
                          // hitbox takes the portal colour. That makes the final rush reflectable
                          // through WasReflected_Perfect.
                          if (shotCounter <= 1)
                          {
                              makeParticle_ReflectWarning(portalInfoList[0].Center, 3.0f, armReflectType);
                              MIRIZOAudioEngine.PlaySound("Valentine Portal Pink Attack Warn", portalInfoList[0].Center, 1.0f, -99.0f, true);
                              hb_bodyT.ReflectType = armReflectType;
                          }

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 4) //Open second portal, prepare to attack!
                  {
                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWaitForSecondPortal))
                      {
                          portalInfoList[1].OpenPortal();
                          attackPhase++;
                          // attackTimer becomes a countdown that phase 5 subtracts from; the last
                          // pass uses the longer reflectable wait. shotTimer starts at -0.75 ×
                          // cooldown, so with cooldown 200 the first shot comes after 350 ms of
                          // travel.
                          attackTimer = MIRIZODifficultyEngine.GetValue(_rushTimeBeforeRush);
                          shotTimer = -9999;

                          if (freezeShootTimer)
                          {
                              shotTimer = -MIRIZODifficultyEngine.GetValue(_rushShotCooldown) * 0.75f;
                          }

                          if (shotCounter <= 1)
                          {
                              attackTimer = MIRIZODifficultyEngine.GetValue(_rushTimeBeforeReflectableRush);
                          }
                      }
                  }
                  else if (attackPhase == 5) //Launch towards second portal
                  {
                      extraUpdates = 1;

                      attackTimer -= elapsedTimeMilliseconds;

                      if (attackTimer <= 0)
                      {
                          // When the countdown ends, the boss appears at portal 0 and is launched
                          // at portal 1. Its facing, body, scarf and arm are all set on that same
                          // frame.
                          center = portalInfoList[0].Center;
                          makeParticle_EnterOrLeavePortal();

                          velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, portalInfoList[1].Center)*
                                     MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);
                          if (Velocity.X > 0) { isFacingRight = true; }
                          if (Velocity.X < 0) { isFacingRight = false; }
                          this.bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Velocity);
                          animate_lookForward();

                          this.scarfRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.SafeNormalize(-Velocity));
                          animTimerScarf += elapsedTimeMilliseconds*1.5f;

                          armRotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, this.PlayerTarget.Center));
                          this.animate_pickCorrectArmFrame();

                          MIRIZOAudioEngine.PlaySound("Valentine Portal Exit Sound", Center, 1, -99, true);
                          MIRIZOAudioEngine.PlaySound("Valentine Exit Portal Vocal", Center);

                          Game1.Camera.Shake(14, 0.975f);

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 6) //Shoot towards player, reappear at second portal
                  {
                      extraUpdates = 1;

                      // Direction is recomputed each frame and scaled by 1.5 when more horizontal
                      // than vertical. At base 14, that is 21 units per update.
                      velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, portalInfoList[1].Center); ;
                      float speed = MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);
                      if (Math.Abs(Velocity.X) > Math.Abs(Velocity.Y))
                      {
                          speed = speed * 1.5f;
                      }
                      velocity = velocity*speed;
                      if (Velocity.X >= 0) { isFacingRight = true; }
                      if (Velocity.X < 0) { isFacingRight = false; }
                      bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Velocity);
                      animate_lookForward();

                      armDrawType = ArmDrawType.Back;
                      animate_pointArmAtPlayer(0.25f);

                      // The arm is drawn behind the body only when shots are enabled for this
                      // difficulty.
                      if(!freezeShootTimer)
                      {
                          armDrawType = ArmDrawType.NoDraw;
                      }

                      // armDown and armLeft are two axes taken from the body rotation; armLeft's
                      // sign flips when moving left. Dot products of the player's direction with
                      // them choose one of eight head frames.
                      var armDown = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                      var armLeft = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad - MathHelper.ToRadians(90)));
                      if (Velocity.X < 0) { 
                          armLeft = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad + MathHelper.ToRadians(90)));
                      }

                      var playerPos = MIRIZOUtility.NormalizedVectorFacingTarget(Center, this.PlayerTarget.Center);
                      var dotLeft = Vector2.Dot(armLeft,playerPos);
                      var dotDown = Vector2.Dot(armDown,playerPos);

                      // A dot above 0.85 means the player lies within about 32 degrees of that
                      // axis. Otherwise the sign of each dot picks a quadrant frame, mirrored for
                      // leftward travel.
                      var minDot = 0.85f;
                      if (dotLeft > minDot) { animFrameHeadX = 1; }
                      else if (dotLeft < -minDot) { animFrameHeadX = 6; }
                      else if (Velocity.X >= 0)
                      {
                          if (dotDown > 0)
                          {
                              if (dotDown > minDot) { animFrameHeadX = 4; }
                              else if (dotLeft > 0) { animFrameHeadX = 2; }
                              else { animFrameHeadX = 7; }
                          }
                          else if (dotDown < -minDot) { animFrameHeadX = 3; }
                          else if (dotLeft > 0) { animFrameHeadX = 0; }
                          else { animFrameHeadX = 5; }
                      }
                      else
                      {
                          if (dotDown > 0)
                          {
                              if (dotDown > minDot) { animFrameHeadX = 3; }
                              else if (dotLeft > 0) { animFrameHeadX = 0; }
                              else { animFrameHeadX = 5; }
                          }
                          else if (dotDown < -minDot) { animFrameHeadX = 4; }
                          else if (dotLeft > 0) { animFrameHeadX = 2; }
                          else { animFrameHeadX = 7; }
                      }
 
                      
                      //Shoot towards player
                      shotTimer += elapsedTimeMilliseconds;
                      if (shotTimer >= MIRIZODifficultyEngine.GetValue(_rushShotCooldown))
                      {
                          ReflectType shotReflectType = armReflectType;

                          // The opposite-colour roll changes only purple or yellow shots. Any
                          // other type is fired unchanged.
                          if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_rushChanceOfOppositeBullet)))
                          {
                              if(shotReflectType == ReflectType.Purple)
                              {
                                  shotReflectType = ReflectType.Yellow;
                              }
                              else if(shotReflectType == ReflectType.Yellow)
                              {
                                  shotReflectType = ReflectType.Purple;
                              }
                          }

                          // Each shot leaves the hand along the arm, turned by a random -12 to 12
                          // degrees. Its speed is the base speed plus 0 to 2.
                          Enemy.FireBullet(armHandPosition,
                              armHandPosition + Vector2.Transform(armForwardVector, Matrix.CreateRotationZ(MathHelper.ToRadians((float)Game1.RandomNumber.Next(-12, 13)))),
                              false,
                              MIRIZODifficultyEngine.GetValue(_rushShotSpeed) + Game1.RandomNumber.Next(0, 3),
                              BulletStyle.Blast96,
                              shotReflectType, 0, "AUTO", true);

                          shotTimer = 0;
                      }
                      
                      //Enter portal
                      if ((Center - portalInfoList[1].Center).Length() < speed * 2.5f * MIRIZOTimeEngine.TimeSpeed)
                      {
                          // The entry distance uses this frame's speed, including the 1.5 factor,
                          // so horizontal rushes capture from farther out: 52.5 units at base 14.
                          MIRIZOAudioEngine.PlaySound("Valentine Enter Portal Vocal", Center);
                          MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);



                          makeParticle_EnterOrLeavePortal();
                          center = new Vector2(-7777);
                          Velocity = Vector2.Zero;
                          portalInfoList[0].ClosePortal();
                          portalInfoList[1].ClosePortal();

                          MIRIZOAudioEngine.PlaySound("Valentine Portal B appear", portalInfoList[0].Center);

                          this.shotCounter--;
                          this.armDrawType = ArmDrawType.NoDraw;
                          // Passes remaining send the rush back to phase 3 for a new portal pair.
                          // The last pass moves on to the reappear step.
                          if (shotCounter > 0)
                          {
                              attackPhase = 3;
                              attackTimer = 0;
                          }
                          else
                          {
                              attackPhase++;
                              attackTimer = 0;
                          }
                      }
                  }
                  else if (attackPhase == 7) //close portal, reappear #1
                  {
                      center = new Vector2(-7777);
                      Velocity = Vector2.Zero;
                      hb_bodyT.ReflectType = ReflectType.Unreflectable;
                      bodyRotationRad = 0;

                      attackTimer += elapsedTimeMilliseconds;

                      // The boss stays parked with its reflect colour cleared for twice the
                      // between-pass time, then reappears through getNewPosition.
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushTimeBetweenAttacks)*2)
                      {
                          // Center here is the parked point set on entering the portal, so the
                          // 400-unit rule is measured from that point and not from the exit
                          // portal.
                          center = getNewPosition(Center);
                          makeParticle_Teleport();

                          MIRIZOAudioEngine.PlaySound("Valentine Portal Exit Sound", Center);
                          MIRIZOAudioEngine.PlaySound("Valentine Exit Portal Vocal", Center, 1, -99, true);

                          armDrawType = ArmDrawType.NoDraw;
                          animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                          animate_lookAtPlayer();

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else //Cooldown
                  {
                      armDrawType = ArmDrawType.NoDraw;
                      animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                      animate_lookAtPlayer();

                      attackTimer += elapsedTimeMilliseconds;

                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushCooldown))
                      {
                          BossState = ValentineState.Idle;
                      }
                  }

                  #endregion

                  break;
              case ValentineState.Taunt:
                  
                  // Runs every Taunt frame. On entry, the setter has cleared attackTimer, which
                  // phase 0 relies on.
                  animate_turnToFacePlayer();

                  if (attackPhase == 0)
                  {
                      // attackTimer is 0 only on the first frame, so the laugh plays once. Setting
                      // it to 1 keeps it from replaying.
                      if (attackTimer <= 0)
                      {
                          MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", Center);
                          attackTimer = 1; //Just to get it to be > 0
                      }

                      animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);

                      attackTimer += elapsedTimeMilliseconds;
                      // Leaves only once the laugh time has passed and the loop sits on frame 2,
                      // so phase 1 starts from the frame it then holds.
                      if (attackTimer >= TAUNT_LAUGH_TIME && animFrameX == 2)
                      {
                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 1) //no animation, play sound
                  {
                      animFrameX = 2;
                      animTimer = 0;

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_tauntWarningTime))
                      {
                          MIRIZOAudioEngine.PlaySound("Valentine Taunt", Center);

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 2) //Throw rocks!
                  {
                      animate_genericAnimate(elapsedTimeMilliseconds, 3, 6, 0, 16);

                      // When the throw animation reaches frame 6, the arena level is told, and the
                      // boss waits in the final phase.
                      if (animFrameX == 6)
                      {
                          if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                          {
                              ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_TauntExecuted();
                          }

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else
                  {
                      animFrameX = 6;
                      animTimer = 0;

                      attackTimer += elapsedTimeMilliseconds;
                      // Ends when no thrown garbage remains active or the cooldown runs out,
                      // whichever comes first.
                      if (MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>().Count <= 0 ||
                          attackTimer >= MIRIZODifficultyEngine.GetValue(_tauntCooldownTime))
                      {
                          // Resumes the attack that the Idle taunt branch stored in slot 1,
                          // instead of drawing a new one.
                          BossState = (ValentineState)pastBossStates[1];
                      }
                  }

                  break;
              case ValentineState.Reflected:

                  #region Reflected

                  extraUpdates = 1;

                  int reflectVelocity = 24;
                  // Spin per frame while flying back: 10 degrees scaled by TimeSpeed. It is added
                  // when moving right and subtracted when moving left.
                  var ammo = MathHelper.ToRadians(10)*MIRIZOTimeEngine.TimeSpeed;

                  if (attackPhase == 0) //Move into portal
                  {
                      // Flies at a fixed 24 toward portal 0, the portal the rush came out of. It
                      // enters within 2.5 frames (60 units at TimeSpeed 1) and then closes both
                      // portals.
                      velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, portalInfoList[0].Center) * reflectVelocity;

                      animFrameX = 1;
                      animFrameY = 1;
                      armDrawType = ArmDrawType.NoDraw;

                      if (Velocity.X > 0)
                      {
                          isFacingRight = false;
                          this.bodyRotationRad += ammo;
                      }
                      else
                      {
                          isFacingRight = true;
                          this.bodyRotationRad -= ammo;
                      }

                      //Enter portal
                      if ((Center - portalInfoList[0].Center).Length() < reflectVelocity * 2.5f * MIRIZOTimeEngine.TimeSpeed)
                      {
                          MIRIZOAudioEngine.PlaySound("Valentine Portal Enter Sound", Center, 1, -99, true);
                          MIRIZOAudioEngine.PlaySound("Valentine Portal B appear", Center);

                          makeParticle_EnterOrLeavePortal();
                          center = new Vector2(-7777);
                          Velocity = Vector2.Zero;
                          portalInfoList[0].ClosePortal();
                          portalInfoList[1].ClosePortal();
                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else if (attackPhase == 1) //Spit bullets, launch back up!!!
                  {
                      MIRIZOStyleEngine.Persist();

                      center = new Vector2(-7777);
                      Velocity = Vector2.Zero;
                      this.bodyRotationRad = 0;

                      var centerOfCombat = new Vector2(BossRoom_CenterX, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f));

                      // While parked, smoke gathers around the same rift point PortalBullets uses.
                      // After 800 ms the boss reappears there, drifting downward at 8.
                      shotTimer += elapsedTimeMilliseconds;
                      if (shotTimer >= 62)
                      {
                          var lineVec = MIRIZOUtility.GetRandomVector2();
                          B_Coop_PII.MakeBlueSmoke(centerOfCombat + (lineVec * 144), lineVec, -5);
                          shotTimer = 0;
                      }

                      attackTimer += elapsedTimeMilliseconds;
                      if (attackTimer >= 800)
                      {
                          center = centerOfCombat;
                          makeParticle_Teleport();
                          Velocity = new Vector2(0, 8);

                          // Costs a tenth of MaxHealth, cut down to an int. With 2500 max health,
                          // that is 250.
                          this.TakeReflectedDamage((int)(this.MaxHealth * 0.1f), true);

                          armDrawType = ArmDrawType.NoDraw;
                          animFrameX = 0;
                          animFrameY = 1;

                          this.ShakeIntensity = 48;
                          MIRIZOAudioEngine.PlaySound("Valentine Appear After Portal Attack Phase", Center, 1, -99, true);

                          attackPhase++;
                          attackTimer = 0;
                      }
                  }
                  else //stun
                  {
                      animFrameX = 0;
                      animFrameY = 1;

                      // Each frame keeps about 90% of the velocity at TimeSpeed 1, so the initial
                      // (0, 8) becomes (0, 7.2) after one frame.
                      Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                      attackTimer += elapsedTimeMilliseconds;

                      if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushReflectedStunTime))
                      {
                          BossState = ValentineState.Idle;
                      }
                  }

                  #endregion

                  break;
          }

          #endregion

          // base.Update runs after the state code, so it sees this frame's velocity, center and
          // extraUpdates.
          base.Update(elapsedTimeMilliseconds);

          foreach (var x in portalInfoList)
          {
              x.Update(elapsedTimeMilliseconds);
          }

          // Recomputed every frame. Collisions are ignored, and hitboxes parked, only while
          // DrawScale is at or below 3.95, which happens during PortalBullets phases 1 and 2.
          ignoreAllCollisions = false;

          if (DrawScale <= 3.95f)
          {
              hb_bodyT.Teleport(new Vector2(-7777));
              hb_bodyB.Teleport(new Vector2(-7777));

              ignoreAllCollisions = true;
          }
        }

        /// <summary>
        /// Both reflect types are cleared first, even when the reflect is then ignored. A reflect
        /// counts only during Rush while portal 0 is Open and the direction check against the
        /// current velocity passes.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;
            hb_bodyT.ReflectType = ReflectType.Unreflectable;

            if (BossState != ValentineState.Rush || portalInfoList[0].State != portalInfo.PortalState.Open)
            {
                return;
            }

            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, Velocity))
            {
                return;
            }

            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
            {
                ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_WrynDidSomethingCool();
            }

            extraUpdates = 1;
            BossState = ValentineState.Reflected;
            // Sends the boss back toward portal 0 at the same 24 the Reflected state uses. It then
            // turns away from its travel and resets its rotation for the spin.
            velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, portalInfoList[0].Center) * 24;
            MIRIZOAudioEngine.PlaySound("Valentine Portal Strike Deflected", Center, 1, -99, true);
            animFrameX = 1;
            animFrameY = 1;
            bodyRotationRad = 0;
            if (Velocity.X > 0)
            {
                isFacingRight = false;
            }
            else
            {
                isFacingRight = true;
            }

            makeAnnouncerSpeak();

            // The base handler runs last, after the state switch.
            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Clears enemy bullets and, only for a player kill, fires a death burst. It spawns the
        /// phase IV outro in challenge and endless modes, or the phase III outro otherwise, copying
        /// room bounds and animation. It kills the laser before base.die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Valentine HP0 between phases", null, 1, -99, true);

            Boss.DismissEnemyBullets();
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst);
            }
            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
            {
                var newOutro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Outro>(Center, Vector2.Zero);
                newOutro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                newOutro.MatchAnimations(this);
            }
            else
            {
                var newOutro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIII_Outro>(Center, Vector2.Zero);
                newOutro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                newOutro.MatchAnimations(this);
            }
            laser.KillMe();

            base.die(killedByPlayer);
        }

        /// <summary>
        /// A four-state portal animation: Opening steps frames 0 to 3, Open loops 3 to 5, Closing
        /// steps down from 3, and Closed parks the portal and clears its colour. Center, rotation
        /// and colour are set directly by the boss.
        /// </summary>
        private class portalInfo
        {
            public float rotationRad;
            public Vector2 Center = Vector2.Zero;
            public ReflectType PortalColour = ReflectType.Unreflectable;
            public PortalState State = PortalState.Closed;

            private float animTimer;
            private int animFrameY;

            public portalInfo()
            {
                Center = new Vector2(-9999);
                rotationRad = 0;
                PortalColour = ReflectType.Unreflectable;
                State = PortalState.Closed;
            }
            /// <summary>
            /// Same values as the constructor, plus the animation counters. Idle calls it every
            /// warm-up frame.
            /// </summary>
            public void Reset()
            {
                PortalColour = ReflectType.Unreflectable;
                animFrameY = 0;
                animTimer = 0;
                Center = new Vector2(-9999);
                State = PortalState.Closed;
            }

            public enum PortalState
            {
                Opening,
                Open,
                Closing,
                Closed
            }

            /// <summary>
            /// Restarts the opening animation from frame 0 even if the portal is already open.
            /// </summary>
            public void OpenPortal()
            {
                animFrameY = 0;
                animTimer = 0;
                State = PortalState.Opening;
            }

            public void ClosePortal()
            {
                animFrameY = 3;
                animTimer = 0;
                State = PortalState.Closing;
            }

            public void Update(float elapsedTimeMilliseconds)
            {
                switch (State)
                {
                    case PortalState.Opening:
                        
                        animTimer += elapsedTimeMilliseconds;
                        // 1000 / FPS is integer division, so frames advance every 41 ms. Opening
                        // reaches Open after three steps, about 123 ms.
                        if (animTimer >= 1000/FPS)
                        {
                            animFrameY++;
                            animTimer = 0;
                        }

                        if (animFrameY >= 3)
                        {
                            State = PortalState.Open;
                        }
                        break;
                    case PortalState.Open:
                        animTimer += elapsedTimeMilliseconds;
                        if (animTimer >= 1000 / FPS)
                        {
                            animFrameY++;
                            animTimer = 0;
                        }
                        
                        if (animFrameY > 5)
                        {
                            animFrameY = 3;
                        }
                        break;
                    case PortalState.Closing:
                        animTimer += elapsedTimeMilliseconds;
                        if (animTimer >= 1000 / FPS)
                        {
                            animFrameY--;
                            animTimer = 0;
                        }

                        // Closing starts at frame 3 and finishes once the frame drops below 0,
                        // after four steps or about 164 ms. Only then do Center and colour reset,
                        // which Rush phase 3 waits for.
                        if (animFrameY < 0)
                        {
                            Center = new Vector2(-9999);
                            PortalColour = ReflectType.Unreflectable;
                            animFrameY = 0;
                            State = PortalState.Closed;
                        }
                        break;
                    default:
                        animFrameY = 0;
                        animTimer = 0;
                        break;
                }
            }

            int FPS
            {
                get { return 24; }
            }

            /// <summary>
            /// Sprite column by colour: 1 for purple, 2 for yellow and 0 for anything else.
            /// </summary>
            public int AnimFrameX
            {
                get
                {
                    if (PortalColour == ReflectType.Purple)
                    {
                        return 1;
                    }

                    if (PortalColour == ReflectType.Yellow)
                    {
                        return 2;
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Closed portals are skipped. Others draw a 100 × 20 cell chosen by colour and frame,
            /// scaled by 4 and rotated about its centre.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet)
            {
                if (State == PortalState.Closed)
                {
                    return;
                }

                spriteBatch.Draw(spriteSheet,
                Center,
                new Rectangle(400 + AnimFrameX * 100, 448 + animFrameY * 20, 100, 20),
                Color.White, rotationRad,
                new Vector2(50, 10),
                4, SpriteEffects.None, 0);
            }

            /// <summary>
            /// Turns (0, -1) by rotationRad. 0 gives (0, -1), 90 degrees gives (1, 0), and 180
            /// degrees gives (0, 1).
            /// </summary>
            public Vector2 NormalizedFacingDirection
            {
                get { return Vector2.Transform(new Vector2(0,-1), Matrix.CreateRotationZ(rotationRad)); }
            }

            /// <summary>
            /// The bullet takes the portal's colour, flipped between purple and yellow when
            /// swapBulletColour is set.
            /// </summary>
            public void FireBullet(bool swapBulletColour = false)
            {
                var localBulletType = this.PortalColour;

                if (swapBulletColour)
                {
                    if (localBulletType == ReflectType.Purple)
                    {
                        localBulletType = ReflectType.Yellow;
                    }
                    else if (localBulletType == ReflectType.Yellow)
                    {
                        localBulletType = ReflectType.Purple;
                    }
                }

                // The muzzle is a random point along the portal's width, from -180 to 180, pushed
                // 32 units in the facing direction after rotation.
                var muzzlePosition = (Center + Vector2.Transform(
                    new Vector2(Game1.RandomNumber.Next(-180, 180), - 32), Matrix.CreateRotationZ(rotationRad)));

                // The direction spreads by a random -32 to 32 degrees, and speed comes from the
                // static _bulletsSpeed.
                var shootVec = Vector2.Transform(NormalizedFacingDirection, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-32, 32))));

                Enemy.FireBullet(
                    muzzlePosition, 
                    muzzlePosition + shootVec*512,
                    false,
                    Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_bulletsSpeed), MIRIZODifficultyEngine.GetValue(_bulletsSpeed) + 3),
                    BulletStyle.Ball96,
                    localBulletType, 0, "AUTO", true);
            }
        }

        #region Processing Bullets

        /// <summary>
        /// Checks every active Blast96 generic bullet. A left-moving one whose left edge has passed
        /// receiver 0, and whose vertical extent overlaps 200 units either side of it, is killed
        /// and re-emitted from emitter 2. Right-moving bullets pass through receiver 1 and emitter
        /// 3.
        /// </summary>
        void processPortalBullets()
        {
            var enBullets = MIRIZOEntityEngine.FindAllActive<EnemyBullet_Generic>();

            foreach (var bullet in enBullets)
            {
                if (bullet.BulletStyle != BulletStyle.Blast96)
                {
                    continue;
                }

                if (bullet.Velocity.X < 0)
                {
                    if (bullet.MinX < portalInfoList[0].Center.X
                        && bullet.MinY < portalInfoList[0].Center.Y + 200
                        && bullet.MaxY > portalInfoList[0].Center.Y - 200)
                    {
                        var shouldSwapColour = false;
                        
                        // A bullet whose colour differs from the receiver is re-emitted swapped.
                        // Emitter 2 shares receiver 0's colour, so the bullet keeps its own colour
                        // through the portal.
                        if (bullet.ReflectType != portalInfoList[0].PortalColour)
                        {
                            shouldSwapColour = true;
                        }

                        bullet.KillMe();
                        portalInfoList[2].FireBullet(shouldSwapColour);
                    }
                    continue;
                }

                // Bullets with zero horizontal speed match neither branch and are left alone.
                if (bullet.Velocity.X > 0)
                {
                    if (bullet.MaxX > portalInfoList[1].Center.X
                        && bullet.MinY < portalInfoList[1].Center.Y + 200
                        && bullet.MaxY > portalInfoList[1].Center.Y - 200)
                    {
                        var shouldSwapColour = false;
                        
                        if (bullet.ReflectType != portalInfoList[1].PortalColour)
                        {
                            shouldSwapColour = true;
                        }

                        bullet.KillMe();
                        portalInfoList[3].FireBullet(shouldSwapColour);
                    }
                    continue;
                }
            }
        }

        #endregion

        #region Particles

        Color ParticleColour
        {
            get { return new Color(0, 176, 255); }
        }

        /// <summary>
        /// Two stacked particles at the boss centre: a tinted one and a white one.
        /// </summary>
        void makeParticle_Blast()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(0, 52, 52, 52), null, ParticleColour, 255, 0, 0, 0, 5, 1, 40, 4, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(Center, Vector2.Zero, 0, new Rectangle(0, 200, 52, 52), null, Color.White, 255, 0, 0, 0, 5, 1, 40, 4, true);
        }

        /// <summary>
        /// Both layers share one random rotation, so the tinted and white sprites stay aligned.
        /// </summary>
        void makeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, byte alpha = 255, float fadeSpeed = 0, float scaleFactor = 1)
        {
            var rot = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(52, 0, 26, 26), null, ParticleColour, alpha, fadeSpeed, rot, 0, 4, scaleFactor, 16, 6, true);
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(52, 174, 26, 26), null, Color.White, alpha, fadeSpeed, rot, 0, 4, scaleFactor, 16, 3, true);
        }

        /// <summary>
        /// The teleport effect adds a blast, five smoke puffs placed 12–48 units out moving at 4–8,
        /// and a camera shake.
        /// </summary>
        void makeParticle_Teleport()
        {
            makeParticle_Blast();
            
            var direction = Vector2.Zero;
            for (int i = 0; i < 5; i++)
            {
                var positionOffsetLength = Game1.RandomNumber.Next(12,48);
                var velocityLength = Game1.RandomNumber.Next(4,9);
                direction = MIRIZOUtility.GetRandomVector2();
                var rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0,360));

                makeParticle_ColouredSmoke(Center + (direction * positionOffsetLength), 
                    direction * velocityLength, 255, 0, 1);
            }

            Game1.Camera.Shake(15, 0.925f);
        }

        /// <summary>
        /// The lighter portal effect uses four smaller, slower puffs and no blast or shake.
        /// </summary>
        void makeParticle_EnterOrLeavePortal()
        {
            var direction = Vector2.Zero;
            for (int i = 0; i < 4; i++)
            {
                var positionOffsetLength = Game1.RandomNumber.Next(8,32);
                var velocityLength = Game1.RandomNumber.Next(3,6);
                direction = MIRIZOUtility.GetRandomVector2();
                var rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0,360));

                makeParticle_ColouredSmoke(Center + (direction*positionOffsetLength),
                    direction*velocityLength, 255, 0, 1);
            }
        }

        #endregion

        /// <summary>
        /// The base handler runs before the total is updated. The sum feeds Idle's teleport
        /// threshold.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center, 0.9f, -99, false);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);

            damageTaken += damageAmount;
        }
        
        /// <summary>
        /// Draw order sets layering: portals, scarf, hand glow, back arm, body, the tinted body
        /// overlay on row 4 frames up to 5, head and tinted head, front arm, then base.Draw on top.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach (var x in portalInfoList)
            {
                x.Draw(spriteBatch, spriteSheet);
            }

            //ScarfPosition
            spriteBatch.Draw(spriteSheet,
                DrawCenter,
                new Rectangle(686 + (animFrameScarfX) * 16, 674, 16, 32),
                Color.White,
                scarfRotationRad,
                new Vector2(8, 28),
                4,
                spriteEffectsScarf,
                0);

            //Glow
            spriteBatch.Draw(spriteSheet,
                armHandPosition,
                new Rectangle(142 + hand_glowAnimFrameX*52, 388, 52, 52),
                Color.White,
                0,
                new Vector2(26, 26),
                hand_glowScale,
                SpriteEffects.None,
                0);

            if (armDrawType == ArmDrawType.Back)
            {
                animate_drawArm(spriteBatch);
            }

            spriteBatch.Draw(spriteSheet,
                DrawCenter,
                new Rectangle(AnimFrameX*50, 88 + animFrameY*60, 50, 60),
                Color.White,
                bodyRotationRad,
                new Vector2(25,30),
                4,
                spriteEffects,
                0);

            if (animFrameY == 4 && animFrameX <= 5)
            {
                spriteBatch.Draw(spriteSheet,
                DrawCenter,
                new Rectangle(350 + AnimFrameX * 50, 328 + hb_bodyT.ReflectTextureOffset * 60, 50, 60),
                hb_bodyT.ReflectColour,
                bodyRotationRad,
                new Vector2(25, 30),
                4,
                spriteEffects,
                0);
            }

            if (DrawHead)
            {
                //Head
                spriteBatch.Draw(spriteSheet,
                                 HeadPosition,
                                 new Rectangle(animFrameHeadX*44, 0, 44, 44),
                                 Color.White,
                                 HeadRotationRad,
                                 new Vector2(22),
                                 4,
                                 SpriteEffects.None,
                                 0);


                //Head2
                spriteBatch.Draw(spriteSheet,
                                 HeadPosition,
                                 new Rectangle(animFrameHeadX * 44 + hb_bodyT.ReflectTextureOffset * 352, 0 + 44, 44, 44),
                                 hb_bodyT.ReflectColour,
                                 HeadRotationRad,
                                 new Vector2(22),
                                 4,
                                 SpriteEffects.None,
                                 0);
            }

            if (armDrawType == ArmDrawType.Front)
            {
                animate_drawArm(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// The numeric order matters. GetRandomValentineState(1, 3) covers Burst, PortalBullets and
        /// Rush, and pastBossStates stores these values as ints.
        /// </summary>
        private enum ValentineState
        {
            Idle,
            Burst,
            PortalBullets,
            Rush,
            Taunt,
            Reflected
        }
    }
}
