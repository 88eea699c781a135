/*
 * Runs a boss fight as a state machine in Update: Idle leads to Bullets, which picks a further
 * attack from a pool set by the player type, then AttackOver waits for projectiles to clear and
 * branches on whether the semi-core is ready. Each state tracks its sub-steps in attackPhase and
 * its time in attackTimer, and the BossState setter zeroes both on a real change.
 * Alert_PlayerBrokeShield winds down the current attack and enters ShieldBreak, the only state
 * that clears invincible. Hitboxes, the laser and the blockers made in Initialize are parked at
 * -9999 when idle, and a test of X > -7777 tells a placed one.
 */
using Bleed_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

//a boss. fires a laser, shoots homing bullets, big singular beefy bullets, throws cars and summons a truck which explodes into wreckage.
//The boss begins its fight invincible.

//behaves by cycling through random attacks. once its shield is broken it can be damaged for a short while
//before the shield comes back.

namespace Bleed_II
{
    /// <summary>
    /// Boss subclass that overrides the update, draw, damage and lifecycle hooks. Its long-lived
    /// helpers (semi-core, shield and truck hitboxes, laser, laser blockers) are made once in
    /// Initialize and held in fields. Bullets, cars and wreckage are spawned as needed and later
    /// found again through MIRIZOEntityEngine.FindAllActive.
    /// </summary>
    public class B_Coop_PII : Boss
    {
        /// <summary>
        /// HEALTH is written into maxHealth in both the constructor and Initialize, and through
        /// MaxDamageSufferedPerRound it also sets how much damage cuts a shield-break window short.
        /// </summary>
        public const int HEALTH = 600, INTRO_MIN_HEALTH = 500;
        /// <summary>
        /// Used both as the boss's own damage and as the damage argument passed to laser.Fire.
        /// </summary>
        public const int DAMAGE = 10;
        /// <summary>
        /// Top hover speed for the steering states, the per-frame step cap when the boss walks
        /// itself into position with Move, and half the arrival radius: a goal counts as reached
        /// within 2 * 20 = 40 units at TimeSpeed 1. The constructor also reuses it as knockback.
        /// </summary>
        private const int MOVE_SPEED = 20;

        public const int MIN_ROUNDS_BEFORE_DEATH = 3;

        /// <summary>
        /// The single texture behind every sprite that Draw issues; each piece is picked out by a
        /// source rectangle.
        /// </summary>
        Texture2D spriteSheet;


        #region Valentine States
        /// <summary>
        /// The numeric order matters: GetRandomBossState draws integers between two members, so
        /// BigBullets..Laser means values 2 to 4 and ExplodingTruck..CarThrow means 3 to 5.
        /// Inserting or moving a member changes which attacks those pools can yield.
        /// </summary>
        private enum ValentineState
        {
            Idle,           //endlessly flies in a random direction
            Bullets,        //fires a swarm of homing missiles
            BigBullets,     //fires slow moving but large bullets
            ExplodingTruck, //summons a truck which explodes
            Laser,          //charges up, then focusses into a sniper-like laser beam
            CarThrow,       //summons cars and lobs them at the player
            AttackOver,     //waits for the attack's projectiles to clear
            AttackSuccessful,
            AttackFailed,
            ShieldBreak     //the shield breaks and becomes attackable
        };

        /// <summary>
        /// Backing field that Update switches on every frame; every write apart from this
        /// initializer goes through BossState.
        /// </summary>
        private ValentineState bossState = ValentineState.Idle;
        private ValentineState BossState
        {
            get { return bossState; }
            // Zeroes attackTimer and attackPhase only when the state really changes, so each state
            // starts its own sequence from phase 0 with a fresh clock. Assigning the state it
            // already has keeps both, which is why Command_BreakShield resets them itself
            // afterwards.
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
        #endregion


        #region Attack states

        /// <summary>
        /// Tables like this one hold one entry per difficulty and are read through
        /// MIRIZODifficultyEngine.GetValue. Every table needs the same number of entries as the
        /// difficulty levels it can return.
        /// </summary>
        public static int[] _shieldBreakDamageWindow = new int[] { 5000, 4500, 4000, 4000 };


        //idle
        int[] _idleWaitTime = new int[] { 250, 250, 250, 250 };
        //bullets
        public static int[] _bulletsMoveSpeedInitial = new int[] { 8, 9, 10, 11 };
        public static int[] _bulletsMoveSpeedMax = new int[] { 18, 20, 22, 24 };
        public static float[] _bulletsTurnSpeed = new float[] { 1.65f, 1.70f, 1.75f, 1.75f };
        /// <summary>
        /// Milliseconds Bullets waits in phase 0 before its first volley, measured against
        /// attackTimer, which counts up by elapsed milliseconds; the boss must also be near its
        /// firing spot before the volley starts.
        /// </summary>
        public static int[] _bulletsWarmup = new int[] { 50, 600, 500, 400 };
        /// <summary>
        /// Number of firing phases in Bullets: phases 1 up to this value each fire one volley, and
        /// any phase past it is the post cooldown. The same value gates the hand glow and aiming at
        /// the top of that state.
        /// </summary>
        public static int[] _bulletsVolleyCount = new int[4];
        /// <summary>
        /// Shots per volley are drawn with Next(min, max), whose upper bound is never returned, so
        /// the first entries give 5, 6 or 7 shots.
        /// </summary>
        public static int[] _bulletsPerVolleyMin = new int[] { 5, 6, 7, 8 }, _bulletsPerVolleyMax = new int[] {8, 9, 10, 11 };
        /// <summary>
        /// Milliseconds between shots inside a volley, drawn per shot from [min, max); at the first
        /// difficulty that is 96 to 159.
        /// </summary>
        public static int[] _bulletsShotCooldownMin = new int[] { 96, 80, 72, 64 };
        public static int[] _bulletsShotCooldownMax = new int[] { 160, 144, 128, 112 };
        /// <summary>
        /// Loaded into shotTimer when a volley ends, so the next volley's first shot waits this
        /// many milliseconds.
        /// </summary>
        public static int[] _bulletsVolleyCooldown = new int[] { 50, 1400, 1300, 1200 };
        /// <summary>
        /// Milliseconds after the last volley before the next attack is chosen.
        /// </summary>
        public static int[] _bulletsPostCooldown = new int[] { 50, 750, 500, 400 };
        //bigBullets
        int[] _bigBulletsWarmup = new int[] { 900, 800, 500, 250 };
        /// <summary>
        /// Big bullets fired per BigBullets attack; loaded into shotCounter and counted down after
        /// each shot.
        /// </summary>
        int[] _bigBulletsShotCount = new int[] { 2, 3, 4, 4 };
        /// <summary>
        /// Multiplies the unit firing direction, so it is the launch speed handed to each
        /// B_Coop_BigBullet.
        /// </summary>
        int[] _bigBulletsShotHalfSpeed = new int[] { 16, 18, 20, 24 };
        /// <summary>
        /// attackTimer is set to this and counted down before the first big bullet;
        /// _bigBulletsOtherShotWarning does the same before each later shot.
        /// </summary>
        int[] _bigBulletsFirstShotWarning = new int[] { 1250, 1200, 1100, 1000 };
        int[] _bigBulletsOtherShotWarning = new int[] { 750, 675, 600, 525 };
        /// <summary>
        /// Milliseconds after the last big bullet before moving to AttackOver.
        /// </summary>
        int[] _bigBulletsCooldown = new int[] { 250, 250, 250, 250 };
        //truck
        public static int[] _truckExplosionWarning = new int[] { 800, 500, 300, 100 };
        /// <summary>
        /// Number of E_Coop_TruckWreckage pieces that explodeTruck spawns.
        /// </summary>
        public static int[] _truckDebrisCount = new int[] { 4, 5, 6, 8 };
        /// <summary>
        /// Milliseconds after the explosion before moving to AttackOver.
        /// </summary>
        public static int[] _truckCooldown = new int[] { 500, 500, 500, 400 };
        //laser
        public static int[] _laserPreAttackWarmup = new int[] { 700, 600, 450, 300 };
        /// <summary>
        /// When true the laser tracks PlayerTarget; when false it aims at the container blocker's
        /// position unless invincibleHitCounter has passed 3.
        /// </summary>
        public static bool[] _laserAlwaysTargetPlayer= new bool[] { true, true, true, true };
        /// <summary>
        /// Passed to laser.Fire as its warm-up and also ends laser phase 1 at this value minus 200
        /// ms; phase 2 then waits the remaining 200 ms, so the two phases together last exactly
        /// this long.
        /// </summary>
        public static int[] _laserWarmup = new int[] { 1800, 1700, 1600, 1100 };
        /// <summary>
        /// During laser phase 1, shotTarget keeps following the aim point until attackTimer passes
        /// this many milliseconds; after that the aim is locked.
        /// </summary>
        public static int[] _laserWarmupTrackPlayerTime = new int[] { 1300, 1300, 1200, 800 };
        /// <summary>
        /// Milliseconds the beam stays at full power in laser phase 3.
        /// </summary>
        public static int[] _laserFireTime = new int[] { 400, 500, 600, 500 };
        /// <summary>
        /// Passed to laser.Stop, and the final laser phase waits this value plus 250 ms before
        /// AttackOver.
        /// </summary>
        public static int[] _laserCooldown = new int[] { 250, 250, 250, 250 };
        //car throw
        int[] _carThrowCarCount = new int[] { 2, 2, 3, 3};
        /// <summary>
        /// Milliseconds of build-up between summoning the cars and the first throw.
        /// </summary>
        int[] _carThrowWarning = new int[] { 1000, 900, 700, 400};
        /// <summary>
        /// Minimum milliseconds between consecutive throws; a random extra delay of up to 250 ms is
        /// added after each throw.
        /// </summary>
        int[] _carThrowThrowCooldown = new int[] { 600, 525, 450, 350 };
        /// <summary>
        /// Milliseconds after the last car is thrown before AttackOver.
        /// </summary>
        int[] _carThrowAttackCooldown = new int[] { 500, 500, 500, 400 };

        //tracks which attacks were last used. allows boss to avoid using the same thing twice
        int[] pastBossStates = new int[2] { 0, 0 };
        /// <summary>
        /// Colour of the next big bullet; also copied into ReflectType so the boss's reflect
        /// overlays match it. Reset to Unreflectable after a series and when the shield breaks.
        /// </summary>
        ReflectType bigBulletColour = ReflectType.Unreflectable;

        /// <summary>
        /// The state to avoid in GetRandomBossState's repeat-allowing mode: the recorded attack
        /// when the last two picks were the same, else Idle. With history {3, 3} it returns 3; with
        /// {3, 4} it returns 0 (Idle), which no attack range includes, so nothing is rejected.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                return (int)ValentineState.Idle;
            }
        }
        /// <summary>
        /// Slot 0 of pastBossStates, the most recent pick. Only GetRandomBossState writes the
        /// history, so the fixed Idle to Bullets step never changes it.
        /// </summary>
        private ValentineState LastBossState
        {
            get
            {
                return (ValentineState)pastBossStates[0];
            }
        }

        /// <summary>
        /// Picks a state between minState and maxState inclusive and pushes it into the two-slot
        /// history. With allowRepeats it rejects only a state picked on both of the last two calls,
        /// so one repeat is allowed; without it, it rejects the last pick outright but gives up
        /// after 32 draws.
        /// </summary>
        private ValentineState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            ValentineState newState = LastBossState;
            // Next's upper bound is exclusive, hence maxState + 1 so that maxState itself can be
            // drawn.
            if (allowRepeats)
            {
                //choose a state
                newState = (ValentineState)Game1.RandomNumber.Next(minState, maxState+1);

                //as long as the state we got is one we just did, choose again
                while (((int)newState) == StaleBossState)
                {
                    newState = (ValentineState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Caps the redraws. Seeding newState with LastBossState forces at least one draw;
                // if all 32 draws repeat the last state, that repeat is kept. In a three-state
                // pool each draw repeats with chance 1/3, so falling through takes 32 misses in a
                // row.
                int x = 32;
                
                //as long as the state we got is one we just did, or we've done it 32 times, choose again
                while (newState == LastBossState && x > 0)
                {
                    newState = (ValentineState)Game1.RandomNumber.Next(minState, maxState + 1);
                    x--;
                }
            }

            // The history is shifted after choosing, so slot 1 holds the previous pick and slot 0
            // the new one.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;

            return newState;
        }
        #endregion

        #region Destination state

        /// <summary>
        /// Steering goal shared by the hover movement of Idle, Bullets, BigBullets, Laser,
        /// AttackOver, AttackSuccessful and AttackFailed; each state picks new goals from its own
        /// area of the room.
        /// </summary>
        Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Aim point for the big bullets and the laser; on each frame of those states
        /// hand_rotationRad is turned toward it, and hand_Direction and hand_Position follow from
        /// that angle.
        /// </summary>
        Vector2 shotTarget = Vector2.Zero;
        /// <summary>
        /// floatOffset eases toward targetFloatOffset at the end of each Update and is added to
        /// drawCenter, giving a drift within 16 units that affects only drawing.
        /// </summary>
        Vector2 floatOffset = Vector2.Zero, targetFloatOffset = Vector2.Zero;
        /// <summary>
        /// Runs the base first and then reads SemiCore_Position, which is built from the room
        /// bounds; it also centres the shield hitbox and the hover goal on the boss.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            semiCore.SetSemiCoreTarget(SemiCore_Position);

            hb_shield.Teleport(center);
            targetPosition = center;
        }
        /// <summary>
        /// Writes health directly, with no clamp against maxHealth.
        /// </summary>
        public void AssignHealth(int healthAmount)
        {
            health = healthAmount;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Damage that ends a shield-break window early; with MaxHealth at HEALTH it is 600 / 3 +
        /// 16 = 216.
        /// </summary>
        float MaxDamageSufferedPerRound { get { return (MaxHealth / 3.0f) + 16; } }

        bool FireBulletsBeforeAttacking { get { return true; } }

        /// <summary>
        /// Semi-core home point: 256 left of the room's centre X and 128 above its bottom edge.
        /// </summary>
        Vector2 SemiCore_Position { get { return new Vector2(BossRoom_CenterX - 256, BossRoom_MaxY - 128); } }
        /// <summary>
        /// Laser blocker centres are offsets from the semi-core centre written in sprite pixels and
        /// scaled by 4; the container sits at centre + (-804, -244) and the cockpit at centre +
        /// (32, -212).
        /// </summary>
        Vector2 laserBlocker_semiCoreContainer_Position { get { return semiCore.Center + (new Vector2(-201, -61) * 4); } }
        Vector2 laserBlocker_semiCoreCockpit_Position { get { return semiCore.Center + (new Vector2(8, -53) * 4); } }

        #endregion

        /// <summary>
        /// Sets size, weight, damage and flags; maxHealth and damage are set again in Initialize
        /// before the base call.
        /// </summary>
        public B_Coop_PII()
        {
            Width = 40;
            Height = 176;
            weight = 0;
            maxHealth = HEALTH;
            damage = DAMAGE;
            knockback = MOVE_SPEED;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = PointWorth_Boss;
        }

        /// <summary>
        /// Loads the sprite sheet before handing on to the base.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");

            base.loadContent();
        }





        /// <summary>
        /// Deactivates the shield and the three truck hitboxes together with the boss; the
        /// semi-core, laser and blockers are not touched here.
        /// </summary>
        public override void Deactivate()
        {
            hb_shield.Deactivate();

            truckHB_front.Deactivate();
            truckHB_middle.Deactivate();
            truckHB_back.Deactivate();
            base.Deactivate();
        }
        /// <summary>
        /// Mirrors Deactivate for the same four hitboxes.
        /// </summary>
        public override void Activate()
        {
            hb_shield.Activate();

            truckHB_front.Activate();
            truckHB_middle.Activate();
            truckHB_back.Activate();
            base.Activate();
        }

        /// <summary>
        /// Builds every helper the fight uses, parks them at (-9999, -9999), runs the base, and
        /// then puts the boss into Idle with timers and counters cleared and invincible set.
        /// </summary>
        public override void Initialize()
        {
            // Audio loops are created here and driven every Update by position and volume; die
            // silences them by zeroing their volumes.
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1", 1, 0);
            loopingCue_reticle = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Aim Loop", 0, 0);
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP", 1, 0);
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop", 1, 0);
            loopingCue_controlField = MIRIZOAudioEngine.CreateLoopingCue("Valentine ControlFieldLoop-1", 0, 0);

            // The semi-core is made a child of the boss; SetBossRoomDimensions gives it its target
            // point, and Idle, AttackFailed and Alert_PlayerBrokeShield send it commands.
            semiCore = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_SemiCore>(Vector2.Zero, Vector2.Zero);
            semiCore.SetParent(this);

            // Shield hitbox is 28 * 4 * 2 = 224 units square. It is moved onto the boss at the
            // start of every Update and parked only in ShieldBreak phases 3 and 4.
            hb_shield = MIRIZOEntityEngine.Make_EnemyHitbox(28 * 4 * 2, 28 * 4 * 2, this, true);
            hb_shield.Teleport(new Vector2(-9999));

            // The truck front box is 192 square, the middle and back are 70 * 4 = 280 square; only
            // the middle box is driven by the truck attack, and the other two follow it at rotated
            // offsets every frame.
            truckHB_front = MIRIZOEntityEngine.Make_EnemyHitbox(192, 192, this, true);
            truckHB_front.Teleport(new Vector2(-9999));
            truckHB_middle = MIRIZOEntityEngine.Make_EnemyHitbox(70 * 4, 70 * 4, this, true);
            truckHB_middle.Teleport(new Vector2(-9999));
            truckHB_back = MIRIZOEntityEngine.Make_EnemyHitbox(70 * 4, 70 * 4, this, true);
            truckHB_back.Teleport(new Vector2(-9999));

            // One reusable laser entity that the Laser state fires, steers and stops.
            laser = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            laserBlocker_semiCoreContainer = MIRIZOEntityEngine.MakeGenericEntity<WE_LaserBlocker>(new Vector2(-9999), Vector2.Zero);
            // Container blocker is 4 * 354 = 1416 wide and 4 * 170 = 680 tall; the cockpit blocker
            // is 256 by 4 * 154 = 616. Both sit at -9999 except during the Laser state.
            laserBlocker_semiCoreContainer.Width = 4 * (201 + 153);
            laserBlocker_semiCoreContainer.Height = 4 * (31 + 139);
            laserBlocker_semiCoreCockpit = MIRIZOEntityEngine.MakeGenericEntity<WE_LaserBlocker>(new Vector2(-9999), Vector2.Zero);
            laserBlocker_semiCoreCockpit.Width = 4 * 64;
            laserBlocker_semiCoreCockpit.Height = 4 * (83 + 71);

            laser.SetAudio("Valentine Lazer Charge Loop-1", "Valentine Lazer Loop-1");


            maxHealth = HEALTH;
            damage = B_Coop_PII.DAMAGE;

            base.Initialize();


            // These resets follow base.Initialize, so the boss starts Idle and invincible with no
            // shield overlay and no reflect colour.
            inTaunt = false;
            shotTimer = 0;
            shotCounter = 0;
            shieldOverlayAlpha = 0;
            BossState = ValentineState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            invincible = true;
            ReflectType = ReflectType.Unreflectable;
            bigBulletColour = ReflectType.Unreflectable;
        }

        /// <summary>
        /// Called from outside when the shield is broken. It winds down whatever the current attack
        /// left in the room, returns the semi-core to idle and enters ShieldBreak through
        /// Command_BreakShield.
        /// </summary>
        public void Alert_PlayerBrokeShield()
        {
            // Once ShieldBreak is past phase 0, further alerts are ignored, so a repeat cannot
            // restart the break sequence. An alert during phase 0 still falls through and restarts
            // that phase's wait.
            if (BossState == ValentineState.ShieldBreak && attackPhase > 0) { return; }

            if (BossState != ValentineState.ShieldBreak)
            {
                // Entering from another state sets damageTaken to -9999; Command_BreakShield only
                // zeroes positive values, so it stays there, and the damage cap in phase 3 is
                // reached only after 216 - (-9999) = 10215 damage.
                damageTaken = -9999;
                shieldOverlayAlpha = 0;
            }




            ReflectType = ReflectType.Unreflectable;
            bigBulletColour = ReflectType.Unreflectable;
            #region kill all the bullets fired by BossState
            // Only the truck, laser and car attacks have cases here; Bullets and BigBullets have
            // none.
            switch (BossState)
            {
                case ValentineState.ExplodingTruck:
                    {
                        // A middle truck box X above -7777 means the truck has been summoned and
                        // not yet exploded, since explodeTruck and Idle park it at -9999.
                        if (truckHB_middle.Center.X > -7777)
                        {
                            explodeTruck();
                        }
                    }
                    break;

                case ValentineState.Laser:
                    {
                        // Stops the beam at once rather than through the timed laser.Stop used at
                        // the end of a normal firing phase.
                        laser.ForceStopImmediate();
                    }
                    break;

                case ValentineState.CarThrow:
                    {
                        // Only the first car destroyed in this pass gets true for the last
                        // particle argument; later ones get false.
                        bool makeParticle = true;
                        List<B_Coop_CarProjectile> cars = MIRIZOEntityEngine.FindAllActive<B_Coop_CarProjectile>();
                        foreach (B_Coop_CarProjectile c in cars)
                        {
                            // Launched cars are left alone; a ready car is thrown now, and one not
                            // yet ready is blown up and removed.
                            if (!c.HasBeenLaunched)
                            {
                                if (c.IsReady)
                                {
                                    c.Launch();
                                    MIRIZOAudioEngine.PlaySound("Valentine Throw Car-1", Center);
                                    Game1.Camera.Shake(24, 0.95f);
                                }
                                else
                                {
                                    MakeParticle_FinalExplosion(c.Center, false, 256, false, 0, makeParticle);
                                    makeParticle = false;

                                    c.KillMe();
                                }
                            }
                        }
                    }
                    break;
            }
            #endregion

            // Forces the semi-core idle, since the state being left may have ordered it to attack.
            semiCore.Command_ForceIdle();

            Command_BreakShield();
        }
        /// <summary>
        /// Puts the boss into ShieldBreak phase 0. Positive damageTaken is cleared so a new window
        /// counts from zero, while a negative value is kept.
        /// </summary>
        public void Command_BreakShield()
        {
            if (damageTaken > 0)
            {
                damageTaken = 0;
            }
            BossState = ValentineState.ShieldBreak;
            // Set explicitly because the BossState setter does nothing when the state is already
            // ShieldBreak.
            attackPhase = 0;
            attackTimer = 0;

            // attackPhase was just set to 0, so this block runs on every call; it flips
            // body_animFrameX between 4 and 5, and any other column becomes 4.
            if (attackPhase == 0)
            {
                body_animFrameY = 1;
                if (body_animFrameX == 4)
                {
                    body_animFrameX = 5;
                }
                else
                {
                    body_animFrameX = 4;
                }

                attackTimer = 0;
            }
        }
        /// <summary>
        /// Random hover goal in the right part of the room: 70% to 90% across and 15% to 50% down,
        /// both from Lerp over the room bounds. With X bounds 0..2000 that is X 1400 to 1799.
        /// </summary>
        private void getNewTargetPosition()
        {
            targetPosition = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)), Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.15f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f)));
        }
        /// <summary>
        /// Same as above with the band given as fractions of the room; each lower bound must not
        /// exceed its upper one once cast to int, or Next receives min above max.
        /// </summary>
        private void getNewTargetPosition(float minXPercent, float maxXPercent, float minYPercent, float maxYPercent)
        {
            targetPosition = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, minXPercent), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, maxXPercent)), Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, minYPercent), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, maxYPercent)));
        }

        /// <summary>
        /// Blows up the summoned truck at the middle box's centre, scatters wreckage, then parks
        /// the box at -9999 so later presence checks (X &gt; -7777) see it as gone.
        /// </summary>
        private void explodeTruck()
        {
            MakeParticle_FinalExplosion(truckHB_middle.Center, false, 384, false, 0, true, false);
            Game1.Camera.Shake(64, 0.975f);

            // GetValue is reread on each pass; 4 to 8 pieces depending on difficulty.
            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_truckDebrisCount); i++)
            {
                // Each piece starts up to 320 units off the truck centre on each axis, with
                // velocity from GetRandomVector2(-37, -21) scaled by a random 19 to 24.
                MIRIZOEntityEngine.MakeGenericEntity<E_Coop_TruckWreckage>(truckHB_middle.Center + new Vector2(Game1.RandomNumber.Next(-320, 320), Game1.RandomNumber.Next(-320, 320)), MIRIZOUtility.GetRandomVector2(-37, -21) * Game1.RandomNumber.Next(19, 25));
            }

            truckHB_middle.Teleport(new Vector2(-9999));
            MIRIZOAudioEngine.PlaySound("Valentine Summon Van Explode", Center);
            MIRIZOAudioEngine.PlaySound("Explosion Large", Center, 0.9f, -99f, true);
        }




        #region static particles
        /// <summary>
        /// Twelve shell pieces, each with a fixed offset from the centre in sprite pixels times 4;
        /// the piece index picks its source cell.
        /// </summary>
        public static void makeShieldExplodeParticles(Vector2 center)
        {
            makeShieldBit(0, center, new Vector2(-11, -31) * 4);
            makeShieldBit(1, center, new Vector2(15, -26) * 4);
            makeShieldBit(2, center, new Vector2(37, -14) * 4);
            makeShieldBit(3, center, new Vector2(32, 13) * 4);
            makeShieldBit(4, center, new Vector2(18, 29) * 4);
            makeShieldBit(5, center, new Vector2(-6, 32) * 4);
            makeShieldBit(6, center, new Vector2(-30, 10) * 4);
            makeShieldBit(7, center, new Vector2(-30, -17) * 4);
            makeShieldBit(8, center, new Vector2(-18, -9) * 4);
            makeShieldBit(9, center, new Vector2(5, -14) * 4);
            makeShieldBit(10, center, new Vector2(-1, 13) * 4);
            makeShieldBit(11, center, new Vector2(23, 3) * 4);
        }
        /// <summary>
        /// Each piece flies outward along its offset at speed (length / 128) * 6, so farther pieces
        /// move faster; bit 0 at (-44, -124) is about 131.6 away and starts near 6.2. Source cells
        /// are 44 by 36 on row 524, one per bitIndex.
        /// </summary>
        private static void makeShieldBit(int bitIndex, Vector2 center, Vector2 bitOffsetFromCenter)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center + bitOffsetFromCenter,
                MIRIZOUtility.SafeNormalize(bitOffsetFromCenter) * ((bitOffsetFromCenter.Length() / 128) * 6),
                0,
                new Rectangle(44 * bitIndex, 524, 44, 36),
                null,
                Color.White,
                255,
                0,
                0, 0, 4, 0.875f, 1, 0, false, 0, -1, true, false);
        }

        /// <summary>
        /// Emits two particles sharing position, velocity and a random rotation: a tinted base from
        /// one sprite cell and a white layer from another. A negative speed sends them toward
        /// -direction, which ShieldBreak uses to pull smoke inward.
        /// </summary>
        public static void MakeBlueSmoke(Vector2 center, Vector2 direction, float speed)
        {
            float smokeRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

            MIRIZOParticleEngine.GetInstance().MakeParticle(
            center,
            MIRIZOUtility.SafeNormalize(direction) * speed,
            0,
            new Rectangle(52, 0, 26, 26),
            null,
            new Color(34, 136, 191),
            255,
             0,
             smokeRotation,
             0,
             3.5f,
             1,
             16, 6, true, 0, -1, false, false);

            MIRIZOParticleEngine.GetInstance().MakeParticle(
           center,
           MIRIZOUtility.SafeNormalize(direction) * speed,
           0,
           new Rectangle(52, 174, 26, 26),
           null,
           Color.White,
           255,
            0,
            smokeRotation,
            0,
            3.5f,
            1,
            16, 3, true, 0, -1, false, false);
        }
        #endregion




        #region methods
        /// <summary>
        /// attackTimer is milliseconds in the current phase, counting up in most phases; BigBullets
        /// phase 1 counts it down and car-throw phase 3 may set it negative. attackPhase indexes
        /// the steps of the current state; both are zeroed on a state change.
        /// </summary>
        float attackTimer; int attackPhase;
        WE_Coop_SemiCore semiCore;
        /// <summary>
        /// Per-attack shot bookkeeping: shotTimer paces shots and effects, counting up or down
        /// depending on the state, and shotCounter holds the shots or cars still to come.
        /// </summary>
        float shotTimer = 0; int shotCounter = 0;
        EnemyBullet_Laser laser;
        WE_LaserBlocker laserBlocker_semiCoreContainer;
        WE_LaserBlocker laserBlocker_semiCoreCockpit;

        /// <summary>
        /// Large hitbox around the boss; the shield sprite is drawn at its centre, so the sprite
        /// vanishes whenever the box is parked.
        /// </summary>
        EnemyHitbox hb_shield;
        MIRIZOAudioEngine.LoopingCue loopingCue_shield, loopingCue_controlField, loopingCue_reticle, loopingCue_engine, loopingCue_wheels;
        /// <summary>
        /// Alpha 0..255 of the white overlay drawn over the shield; ShieldBreak ramps it up before
        /// the shield bursts.
        /// </summary>
        float shieldOverlayAlpha;
        float shieldFXTimer;
        /// <summary>
        /// Damage received since the last reset; Idle zeroes it every frame, onTakeDamage adds to
        /// it, and ShieldBreak phase 3 compares it with MaxDamageSufferedPerRound.
        /// </summary>
        int damageTaken;
        /// <summary>
        /// Counts hits landed while invincible; Idle and laser phase 0 reset it, and above 3 it
        /// makes the laser aim at the player.
        /// </summary>
        int invincibleHitCounter;
        #endregion

        #region animation
        //head
        private int head_animFrameX = 3;

        //body
        float body_animTimer;
        /// <summary>
        /// body_animFrameX picks the column and body_animFrameY the row of the body sprite; only
        /// row 0 draws the head, hand and reflect overlays.
        /// </summary>
        int body_animFrameX, body_animFrameY;

        //scarf
        float scarf_animTimer;
        /// <summary>
        /// Scarf frame 0..5, advanced every 31 ms in Update.
        /// </summary>
        int scarf_animFrameX;

        //hand
        int hand_animFrameX = 1;
        /// <summary>
        /// Hand angle in radians; hand_Direction is (0, -1) rotated by it, and hand_Position and
        /// hand_GlowPosition lie along that direction.
        /// </summary>
        float hand_rotationRad;
        /// <summary>
        /// Glow scale grows by 0.25 per frame up to 4 while glowing and drops to 0 at once
        /// otherwise.
        /// </summary>
        float hand_glowScale;
        float hand_glowAnimTimer;
        int hand_glowAnimFrameX;
        /// <summary>
        /// Cleared at the start of every Update; only Bullets (when it has volleys) and CarThrow
        /// set it, so the glow and the control-field loop fade as soon as a state stops setting it.
        /// </summary>
        bool hand_showGlow;

        //truck - origin rotation for truck is with origin at middle but it rotates in the hitbox, so truck rotation is separate

        Vector2 truck_offsetVector = Vector2.Zero, truck_targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Truck angle in degrees, read by the truck sprites and by the rotated offsets of the
        /// front and back hitboxes and wheels.
        /// </summary>
        float truck_rotationDeg;
        /// <summary>
        /// Wraps by adding or subtracting a single 360, so -0.75 becomes 359.25.
        /// </summary>
        float Truck_RotationDeg
        {
            get { return truck_rotationDeg; }
            set
            {
                truck_rotationDeg = value;
                if (truck_rotationDeg < 0)
                {
                    truck_rotationDeg += 360;
                }
                if (truck_rotationDeg > 360)
                {
                    truck_rotationDeg -= 360;
                }
            }
        }
        /// <summary>
        /// The middle box is the truck itself and carries its position; front and back are
        /// re-placed from it every Update.
        /// </summary>
        EnemyHitbox truckHB_front, truckHB_middle, truckHB_back;
        /// <summary>
        /// Wheel frame 0..2, advanced every 31 ms.
        /// </summary>
        float truck_WheelAnimTimer;
        int truck_WheelFrameX;

        //shield
        float shiledAnimTimer;
        /// <summary>
        /// Shield frame 0..2, advanced every 41 ms; it chooses both the shield cell and the overlay
        /// cell.
        /// </summary>
        int shieldAnimFrameY;

        /// <summary>
        /// When true, Draw uses the taunt row for the body instead of the normal layers; Initialize
        /// and Idle clear it.
        /// </summary>
        bool inTaunt;
        #endregion







        /// <summary>
        /// Per frame: audio follows positions, the shield box snaps to the boss, laser blockers are
        /// parked, the current state runs, then the base update and the always-running animation
        /// timers.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Read before the shield box is moved this frame, so it reflects where last frame left
            // it: a box parked during ShieldBreak phases 3 and 4 mutes the loop.
            Vector2 shieldCenter = hb_shield.Center;
            if (shieldCenter.X > -7777)
            {
                loopingCue_shield.Volume = 1;
            }
            else
            {
                loopingCue_shield.Volume = 0;
            }
            loopingCue_shield.Update(center, Velocity.Length(), loopingCue_shield.Volume);

            // The control-field loop eases 10% per frame toward full volume while the hand glows
            // and toward silence otherwise.
            if (hand_showGlow)
            {
                loopingCue_controlField.Volume = MathHelper.Lerp(loopingCue_controlField.Volume, 1, 0.1f);
            }
            else {
                loopingCue_controlField.Volume = MathHelper.Lerp(loopingCue_controlField.Volume, 0.0f, 0.1f);
            }
            loopingCue_controlField.Update(Center, Velocity.Length(), loopingCue_controlField.Volume);

            // Reticle, wheel and engine loops follow the semi-core, not the boss.
            loopingCue_reticle.Update(semiCore.ReticlePosition, 0, 1);
            loopingCue_wheels.Update(semiCore.Center, 0, 1);
            loopingCue_engine.Update(semiCore.Center, 0, 0.95f);

            #region Fix constantly moving hitboxes

            // The shield box is re-centred every frame; a state that wants it hidden must park it
            // again after this.
            hb_shield.Teleport(Center);

            #endregion
            #region laser

            // Blockers are parked every frame and only the Laser state puts them back, so they
            // stand in place only while that state runs.
            laserBlocker_semiCoreContainer.Teleport(new Vector2(-9999));
            laserBlocker_semiCoreCockpit.Teleport(new Vector2(-9999));

            #endregion

            // Cleared here so only states that set it this frame show the glow.
            hand_showGlow = false;
            switch (BossState)
            {
                #region no attack
                // Rest state between rounds: clears damage and hit counts, restores invincibility
                // and reflect type, keeps the truck box parked, and after _idleWaitTime moves on
                // to Bullets.
                case ValentineState.Idle:
                    {
                        MIRIZOStyleEngine.Persist();

                        damageTaken = 0;
                        invincibleHitCounter = 0;

                        invincible = true;
                        inTaunt = false;
                        shieldOverlayAlpha = 0;

                        hand_rotationRad = 0;


                        truckHB_middle.Teleport(new Vector2(-9999));

                        ReflectType = ReflectType.Unreflectable;

                        // Phase 0 lasts one frame: it tells the semi-core to start targeting and
                        // starts the wait.
                        if (attackPhase == 0)
                        {
                            semiCore.Command_BeginTargeting();

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWaitTime))
                            {
                                BossState = ValentineState.Bullets;
                            }
                        }

                        #region do floating movement
                        // Steering: velocity eases 2.5% per frame, scaled by TimeSpeed, toward a
                        // speed-20 vector pointing at the goal, so turns are gradual.
                        Vector2 itsDestiny = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, itsDestiny, 0.025f * MIRIZOTimeEngine.TimeSpeed);

                        // Within 40 units of the goal at TimeSpeed 1 a new goal is picked, so the
                        // boss keeps drifting.
                        if ((Center - targetPosition).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition();
                        }
                        #endregion

                        // Row 0 cycles columns 0 to 3, one every 62 ms, written inline rather than
                        // through animate_Body.
                        body_animFrameY = 0;
                        #region do body
                        body_animTimer += elapsedTimeMilliseconds;
                        if (body_animTimer >= 62)
                        {
                            body_animFrameX++;
                            if (body_animFrameX > 3)
                            {
                                body_animFrameX = 0;
                            }

                            body_animTimer = 0;
                        }
                        #endregion
                    }
                    break;
                #endregion

                #region bullets
                // First attack of every round: hover near a firing spot, run the volleys, cool
                // down, then pick the next attack by player type.
                case ValentineState.Bullets:
                    {
                        // Firing spot at 80% across and 35% down; the goal is re-rolled within 128
                        // units of it whenever the boss comes near the spot or strays beyond 128,
                        // keeping it circling there.
                        Vector2 itsDestiny = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f));
                        float itsRange = 128;
                        Vector2 moveDirection = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, moveDirection, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                        // Both distances are measured from the firing spot, not from
                        // targetPosition, so reaching the goal itself does not trigger a re-roll.
                        if ((Center - itsDestiny).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed || (Center - itsDestiny).Length() > itsRange)
                        {
                            targetPosition = itsDestiny + MIRIZOUtility.GetRandomVector2() * itsRange;
                        }

                        // Hand glow and aim at the player only when the difficulty has any
                        // volleys.
                        if (MIRIZODifficultyEngine.GetValue(_bulletsVolleyCount) > 0)
                        {
                            hand_showGlow = true;
                            hand_animFrameX = 1;
                            hand_rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
                        }
                        
                        animate_Body(elapsedTimeMilliseconds, 0, 3, 0);
                        animation_LookAtWryn();

                        #region attack
                        // Phase 0: pick a player target once (attackTimer goes from 0 to 1 as a
                        // marker), then wait for both the warm-up and the boss being within 128 *
                        // 1.25 = 160 units of the firing spot at TimeSpeed 1.
                        if (attackPhase == 0)
                        {
                            if (attackTimer <= 0)
                            {
                                GetNewPlayerTarget();
                                attackTimer = 1;
                            }
                            attackTimer += elapsedTimeMilliseconds;

                            if ((center - itsDestiny).Length() < itsRange * 1.25f * MIRIZOTimeEngine.TimeSpeed && attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsWarmup))
                            {
                                shotTimer = 0;
                                // First volley size; shotTimer starts at 0 so the first shot fires
                                // on the next frame.
                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_bulletsPerVolleyMin), MIRIZODifficultyEngine.GetValue(_bulletsPerVolleyMax));
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase <= MIRIZODifficultyEngine.GetValue(_bulletsVolleyCount))
                        {
                            // Phases 1 up to the volley count: shotTimer counts down and each
                            // expiry fires one homing bullet.
                            shotTimer -= elapsedTimeMilliseconds;

                            if (shotTimer <= 0)
                            {
                                // Bullets normally match the player's reflect type; with the
                                // engine's unreflectable chance they take the opposite type
                                // instead.
                                ReflectType reflectType;
                                reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }

                                // Each shot leaves 70 to 99 degrees to one side of the line from
                                // the hand to the player, the side chosen at random, and is handed
                                // PlayerTarget to home on.
                                int shotDirectionDeg = Game1.RandomNumber.Next(70, 100);
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    shotDirectionDeg *= -1;
                                }

                                Vector2 shotDirection = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(hand_Position, PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(shotDirectionDeg)));
                                // Spawned 64 units out from the hand along its own direction.
                                Vector2 shotPosition = hand_Position + (shotDirection * 64);

                                EB_Valentine_HomingBullet b = MIRIZOEntityEngine.MakeGenericEntity<EB_Valentine_HomingBullet>(shotPosition, Vector2.Zero);
                                b.SetParameters(PlayerTarget, reflectType, shotDirection);

                                Rectangle smokePiece = new Rectangle(0, 404, 40, 16);
                                float smokeScale = 4;
                                // Smoke strips are stacked 16 pixels apart by reflect type, so the
                                // cast enum value picks the row.
                                smokePiece.Y += smokePiece.Height * ((int)reflectType);
                                
                                MIRIZOParticleEngine.GetInstance().MakeParticle(hand_Position + (hand_Direction * 48),
                                    MIRIZOUtility.SafeNormalize(hand_Direction) * -4,
                                    0,
                                    smokePiece,
                                    null,
                                    Color.White,
                                    255,
                                    0,
                                    MIRIZOUtility.Vector2ToRadians(hand_Direction),
                                    0,
                                    smokeScale,
                                    1,
                                    24, 4, true, 0);
                                
                                // Next shot in [min, max) milliseconds.
                                shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_bulletsShotCooldownMin), MIRIZODifficultyEngine.GetValue(_bulletsShotCooldownMax));
                                shotCounter--;
                            }

                            // When the volley's shots are spent, shotTimer is loaded with the
                            // volley cooldown and a new count is drawn before moving to the next
                            // phase.
                            if (shotCounter <= 0)
                            {
                                shotTimer = MIRIZODifficultyEngine.GetValue(_bulletsVolleyCooldown);

                                shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_bulletsPerVolleyMin), MIRIZODifficultyEngine.GetValue(_bulletsPerVolleyMax));

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            // Post-cooldown branch, reached once attackPhase passes the volley
                            // count.
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bulletsPostCooldown))
                            {
                                // Just somethig to separate players from beastly wrynbots.
                                if (Game1.Player is Player_White || Game1.Player is Player_Valentine)
                                {
                                    // Player_White and Player_Valentine draw from BigBullets,
                                    // ExplodingTruck and Laser; everyone else from ExplodingTruck,
                                    // Laser and CarThrow. A repeat of the previous pick is
                                    // redrawn.
                                    BossState = GetRandomBossState( (int)ValentineState.BigBullets, (int)ValentineState.Laser, false );
                                }
                                else
                                {
                                    BossState = GetRandomBossState( (int)ValentineState.ExplodingTruck, (int)ValentineState.CarThrow, false);
                                }
                            }
                        }
                        #endregion
                    }
                    break;
                #endregion

                #region big bullets
                // Slow hover near 75–85% across and 17.5–20% down while a colour is chosen, the
                // hand charges and a short series of large bullets is fired along the hand.
                case ValentineState.BigBullets:
                    {
                        Vector2 itsDestiny = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, itsDestiny, 0.025f * MIRIZOTimeEngine.TimeSpeed);

                        if ((Center - targetPosition).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition(0.75f, 0.85f, 0.175f, 0.2f);
                        }

                        #region attack
                        if (attackPhase == 0)
                        {
                            MIRIZOStyleEngine.Persist();
                            attackTimer += elapsedTimeMilliseconds;

                            // After the warm-up: load the shot count, choose the first colour,
                            // flag it at the head and pick a player target whose reflect type
                            // matches.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bigBulletsWarmup))
                            {
                                shotCounter = MIRIZODifficultyEngine.GetValue(_bigBulletsShotCount);
                                shotTimer = 0;

                                // Match the player or, half the time, oppose them; the
                                // unreflectable-bullets cheat overrides both.
                                bigBulletColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    bigBulletColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                if (MIRIZOCheatEngine.UnreflectableBullets)
                                {
                                    bigBulletColour = ReflectType.Unreflectable;
                                }
                                ReflectType = bigBulletColour;
                                makeParticle_ReflectWarning(head_Position, 3, ReflectType);

                                GetNewPlayerTarget_MatchingReflectType(ReflectType);
                                MIRIZOAudioEngine.PlaySound("Valentine Summon Car-1", Center);

                                attackPhase++;
                                // From here attackTimer counts down, starting from the first-shot
                                // warning.
                                attackTimer = MIRIZODifficultyEngine.GetValue(_bigBulletsFirstShotWarning);
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Aim eases toward a fixed point 880 left of and 600 above the
                            // semi-core centre, not toward the player; the hand rotation set after
                            // the phase logic follows shotTarget.
                            shotTarget = Vector2.Lerp(shotTarget, semiCore.Center + new Vector2(-220, -150) * 4, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            shotTimer += elapsedTimeMilliseconds;
                            // Every 83 ms two charge particles (tinted and white) start 160 units
                            // from the hand on a random side and move back toward it at speed 6.
                            if (shotTimer >= 83)
                            {
                                // Tint follows the colour: pink by default, yellow for Yellow,
                                // cyan for Unreflectable.
                                Color particleColour = new Color(255, 128, 255);
                                if (bigBulletColour == ReflectType.Yellow) { particleColour = new Color(255, 255, 80); }
                                if (bigBulletColour == ReflectType.Unreflectable) { particleColour = new Color(80, 255, 255); }

                                float particleRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));

                                Vector2 particleDirection = MIRIZOUtility.GetRandomVector2();

                                MIRIZOParticleEngine.GetInstance().MakeParticle(
                                    hand_Position - (particleDirection * 160),
                                    particleDirection * 6,
                                    0,
                                    new Rectangle(52, 0, 26, 26),
                                    null,
                                    particleColour,
                                    255,
                                     0,
                                     particleRotation,
                                     0,
                                     4,
                                     1,
                                     16, 6, true, 0);

                                MIRIZOParticleEngine.GetInstance().MakeParticle(
                                    hand_Position - (particleDirection * 160),
                                    particleDirection * 6,
                                    0,
                                    new Rectangle(52, 174, 26, 26),
                                    null,
                                    Color.White,
                                    255,
                                     0,
                                     particleRotation,
                                     0,
                                     4,
                                     1,
                                     16, 3, true, 0);

                                shotTimer = 0;
                            }

                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                // Fired from the hand along hand_Direction, rotated by Next(-50,
                                // 50) * 0.1 degrees, that is -5.0 to 4.9.
                                B_Coop_BigBullet b = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_BigBullet>(hand_Position, Vector2.Transform(hand_Direction, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-50, 50) * 0.1f))) * MIRIZODifficultyEngine.GetValue(_bigBulletsShotHalfSpeed));
                                b.ReflectType = bigBulletColour;
                                MIRIZOAudioEngine.PlaySound("Generic Shoot Big Bullet", Center, 1f, -99f, true);

                                // After each shot either the series ends or the next colour is
                                // chosen and the warning countdown restarts.
                                shotCounter--;
                                if (shotCounter <= 0)
                                {
                                    // Colour and ReflectType return to Unreflectable as the series
                                    // ends.
                                    bigBulletColour = ReflectType.Unreflectable;

                                    ReflectType = ReflectType.Unreflectable;

                                    attackTimer = 0;
                                    attackPhase++;
                                }
                                else
                                {
                                    // The last two shots alternate: Purple becomes Yellow and
                                    // anything else becomes Purple. With four shots, the first two
                                    // colours are random and the third and fourth alternate.
                                    if (shotCounter <= 2)
                                    {
                                        if (bigBulletColour == ReflectType.Purple)
                                        {
                                            bigBulletColour = ReflectType.Yellow;
                                        }
                                        else
                                        {
                                            bigBulletColour = ReflectType.Purple;
                                        }
                                    }
                                    else
                                    {
                                        bigBulletColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                        if (MIRIZOUtility.GetRandomBool())
                                        {
                                            bigBulletColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                        }
                                    }
                                    if (MIRIZOCheatEngine.UnreflectableBullets)
                                    {
                                        bigBulletColour = ReflectType.Unreflectable;
                                    }
                                    ReflectType = bigBulletColour;

                                    GetNewPlayerTarget_MatchingReflectType(ReflectType);
                                    // Later shots use the shorter warning.
                                    attackTimer = MIRIZODifficultyEngine.GetValue(_bigBulletsOtherShotWarning);
                                }
                            }
                        }
                        else
                        {
                            // Phase 2: cooldown before AttackOver.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bigBulletsCooldown))
                            {
                                BossState = ValentineState.AttackOver;
                            }
                        }
                        #endregion

                        animation_LookAtWryn();
                        animate_Body(elapsedTimeMilliseconds, 0, 3, 0);
                        // Set after the phase logic every frame, so the hand points at whatever
                        // shotTarget holds, including during phase 0.
                        hand_rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, shotTarget));

                        hand_animFrameX = 1;
                        // Head frames 1 and 6 mean the player is almost straight above or below in
                        // animation_LookAtWryn; the hand uses its second frame then, and Draw
                        // repeats the hand in front of the head.
                        if (head_animFrameX == 1 || head_animFrameX == 6)
                        {
                            hand_animFrameX = 2;
                        }
                    }
                    break;
                #endregion

                #region truck
                // Summon a truck above the boss, shake it and explode it into wreckage.
                // newPosition is recomputed from the boss centre every frame, 400 units above it.
                case ValentineState.ExplodingTruck:
                    {
                        Vector2 newPosition = Center + new Vector2(0, -16 * 25);
                        // Boss anchor for this attack: 80% across and 65% down.
                        Vector2 itsDestiny = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f));

                        if (attackPhase == 0)
                        {
                            #region move to truck position
                            MIRIZOStyleEngine.Persist();
                            // Phase 0 keeps the truck box parked to the right of the room (640
                            // past the right edge, 256 above the bottom) and level, ready to slide
                            // in.
                            truckHB_middle.Teleport(new Vector2(BossRoom_MaxX + 160 * 4, BossRoom_MaxY - 64 * 4));
                            
                            Truck_RotationDeg = 0;

                            hand_rotationRad = MathHelper.ToRadians(180);

                            //move towards truck position
                            velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            // Approach step is 10% of the remaining distance, capped at
                            // MOVE_SPEED; from 300 away that is 30, capped to 20. Velocity is
                            // eased to zero so only Move drives the boss.
                            Vector2 newDirection = Vector2.Lerp(center, itsDestiny, 0.1f) - center;
                            if (newDirection.Length() > MOVE_SPEED)
                            {
                                newDirection = MIRIZOUtility.SafeNormalize(newDirection) * MOVE_SPEED;
                            }
                            Move(newDirection);


                            Vector2 droppyWhy = center - itsDestiny;
                            // Within 8 units at TimeSpeed 1 the boss snaps onto the anchor and the
                            // truck is summoned.
                            if (droppyWhy.Length() < 8 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                center = itsDestiny;
                                velocity = Vector2.Zero;

                                MIRIZOAudioEngine.PlaySound("Valentine Summon Van", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();

                            #region summon truck
                            // Phase 1: the truck box slides toward newPosition with the same 10%
                            // step capped at 40, and snaps in once within 40 / 2.5 = 16 units at
                            // TimeSpeed 1.
                            int maxTruckSpeed = 40;

                            Vector2 newDirection = Vector2.Lerp(truckHB_middle.Center, newPosition, 0.1f) - truckHB_middle.Center;
                            if (newDirection.Length() > maxTruckSpeed)
                            {
                                newDirection = MIRIZOUtility.SafeNormalize(newDirection) * maxTruckSpeed;
                            }
                            truckHB_middle.Move(newDirection);


                            Vector2 droppyWhy = truckHB_middle.Center - newPosition;
                            if (droppyWhy.Length() < maxTruckSpeed/2.5f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                truckHB_middle.Teleport(newPosition);

                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();

                            #region wait for it to appear

                            // Phase 2 pins the truck in place for 32 ms.
                            truckHB_middle.Teleport(newPosition);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 32)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 3)
                        {
                            MIRIZOStyleEngine.Persist();

                            #region shoot warning
                            // Phase 3: shake grows with time, (attackTimer / 1000) * 24 capped at
                            // 24, so 500 ms in it is 12; small explosions pop inside the truck box
                            // every 62 ms until the difficulty's warning time runs out.
                            ShakeIntensity = MathHelper.Clamp((attackTimer / 1000) * 24, 0, 24);
                            Game1.Camera.Shake(ShakeIntensity, 0.95f);

                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= 62)
                            {
                                MakeParticle_LittleExplosion((int)truckHB_middle.MinX, (int)truckHB_middle.MaxX, (int)truckHB_middle.MinY, (int)truckHB_middle.MaxY);
                                shotTimer = 0;
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_truckExplosionWarning))
                            {
                                explodeTruck();

                                ShakeIntensity = 32;

                                attackPhase++;
                                attackTimer = 0;
                            }

                            #endregion
                        }
                        else if (attackPhase == 4)
                        {
                            // Phase 4: cooldown before AttackOver.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_truckCooldown))
                            {
                                BossState = ValentineState.AttackOver;
                            }
                        }

                        #region hand

                        // Body uses row 2: columns 0–1 while the truck is out and column 2 after
                        // it blows; during the approach the row-0 cycle and head tracking run.
                        if (attackPhase >= 1 && attackPhase <= 3)
                        {
                            animate_Body(elapsedTimeMilliseconds, 0, 1, 2);
                        }
                        else if (attackPhase == 4)
                        {
                            animate_Body(elapsedTimeMilliseconds, 2, 2, 2);
                        }
                        else
                        {
                            animation_LookAtWryn();
                            animate_Body(elapsedTimeMilliseconds, 0, 3, 0);
                        }
                        #endregion
                    }
                    break;
                #endregion

                #region laser
                // Laser attack: blockers go in front of the semi-core, the hand aims, the beam
                // charges, fires for a while and cools down.
                case ValentineState.Laser:
                    {
                        MIRIZOStyleEngine.Persist();

                        //block lazer
                        laserBlocker_semiCoreContainer.Teleport(laserBlocker_semiCoreContainer_Position);
                        // Blockers are placed on every frame of this state because the top of
                        // Update parks them every frame.
                        laserBlocker_semiCoreCockpit.Teleport(laserBlocker_semiCoreCockpit_Position);

                        Vector2 itsDestiny = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, itsDestiny, 0.025f * MIRIZOTimeEngine.TimeSpeed);

                        if ((Center - targetPosition).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition(0.75f, 0.85f, 0.15f, 0.225f);
                        }

                        // Default aim is the container blocker's position; it switches to the
                        // player when the table says so or after more than 3 invincible hits.
                        Vector2 aimElsewhereBecauseOfBadLaserCollisionShit = laserBlocker_semiCoreContainer_Position;
                        if ( MIRIZODifficultyEngine.GetValue(_laserAlwaysTargetPlayer) || invincibleHitCounter > 3)
                        {
                            aimElsewhereBecauseOfBadLaserCollisionShit = PlayerTarget.Center;
                        }

                        if (attackPhase == 0)
                        {
                            // invincibleHitCounter is zeroed on every phase-0 frame, so hits can
                            // only tip the aim toward the player from phase 1 on.
                            invincibleHitCounter = 0;

                            // First frame: pick a player target and jump shotTarget straight onto
                            // the aim point; attackTimer = 1 marks this as done.
                            if (attackTimer <= 0)
                            {
                                GetNewPlayerTarget();
                                shotTarget = aimElsewhereBecauseOfBadLaserCollisionShit;
                                attackTimer = 1;
                            }

                            // Aim eases 20% per frame toward the aim point.
                            shotTarget = Vector2.Lerp(shotTarget, aimElsewhereBecauseOfBadLaserCollisionShit, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserPreAttackWarmup))
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Lazer Yell", Center);
                                // The beam starts at the hand with the difficulty's warm-up; its
                                // origin and direction are kept on the hand at the end of this
                                // state each frame.
                                laser.Fire(hand_Position, hand_Direction, ReflectType.Purple, MIRIZODifficultyEngine.GetValue(_laserWarmup), 0, 0, B_Coop_PII.DAMAGE);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Phase 1: aim tracks until the track-time limit; the lock sound plays
                            // on the one frame attackTimer crosses that limit, because playAudio
                            // records that the timer was still under it before this frame's time
                            // was added.
                            bool playAudio = false;
                            if (attackTimer <= MIRIZODifficultyEngine.GetValue(_laserWarmupTrackPlayerTime))
                            {
                                playAudio = true;
                                shotTarget = Vector2.Lerp(shotTarget, aimElsewhereBecauseOfBadLaserCollisionShit, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            }

                            // Shake rises toward 8 over the warm-up: at 900 ms of an 1800 ms
                            // warm-up it is 4.
                            ShakeIntensity = MathHelper.Clamp((attackTimer / MIRIZODifficultyEngine.GetValue(_laserWarmup)) * 8, 0, 8);
                            attackTimer += elapsedTimeMilliseconds;

                            if (playAudio && attackTimer > MIRIZODifficultyEngine.GetValue(_laserWarmupTrackPlayerTime))
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Lazer Locked", Center);
                            }

                            //play extra longer version of charge up before becomes huge
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserWarmup) - 200)
                            {
                                // At warm-up minus 200 ms the final charge sound plays and phase 2
                                // covers the last 200 ms.
                                MIRIZOAudioEngine.PlaySound("Valentine Lazer Load just before it becomes huge-1", Center);
                                
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // Phase 2: full shake while the last 200 ms of warm-up pass.
                            ShakeIntensity = 8;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 200)
                            {
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // Phase 3: the boss drifts backward against the beam at speed 8.
                            velocity = Vector2.Lerp(velocity, -hand_Direction * 8, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                            ShakeIntensity = 16;
                            Game1.Camera.Shake(40, 0.95f);

                            shotTimer += elapsedTimeMilliseconds;
                            // Every 64 ms an E_Coop_ValentineAttack is spawned at the beam's end
                            // point.
                            if (shotTimer >= 64)
                            {
                                MIRIZOEntityEngine.MakeGenericEntity<E_Coop_ValentineAttack>(laser.EndPoint, Vector2.Zero);

                                shotTimer = 0;
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            // After the fire time the beam is stopped with the cooldown.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserFireTime))
                            {
                                laser.Stop(MIRIZODifficultyEngine.GetValue(_laserCooldown));
                                MIRIZOAudioEngine.PlaySound("Valentine Lazer cool down-1", Center);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // Waits the laser cooldown plus 250 ms; with the table's 250 that is
                            // 500 ms at every difficulty.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserCooldown) + 250)
                            {
                                BossState = ValentineState.AttackOver;
                            }
                        }
                        
                        animate_Body(elapsedTimeMilliseconds, 0, 3, 0);
                        hand_rotationRad = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, shotTarget));

                        hand_animFrameX = 1;
                        if (head_animFrameX == 1 || head_animFrameX == 6)
                        {
                            hand_animFrameX = 2;
                        }

                        // Beam origin and direction follow the hand on every frame of the state,
                        // including while charging.
                        laser.LaserOrigin = hand_Position;
                        laser.LaserDirection = hand_Direction;
                    }
                    break;
                #endregion

                #region car throw
                // Car throw: move to a low anchor, summon up to three cars, wait, then throw them
                // one by one until none is left unlaunched. The hand glows for the whole state.
                case ValentineState.CarThrow:
                    {
                        hand_showGlow = true;
                        Vector2 centerBoss = Center + new Vector2(0, -16 * 25);
                        // Anchor at 85% across and 67.5% down.
                        Vector2 itsDestinyBecauseItsComingDown = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.675f));

                        if (attackPhase == 0)
                        {
                            #region move to truck position
                            MIRIZOStyleEngine.Persist();

                            //move towards truck position
                            velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            Vector2 newDirection = Vector2.Lerp(center, itsDestinyBecauseItsComingDown, 0.1f) - center;
                            if (newDirection.Length() > MOVE_SPEED)
                            {
                                newDirection = MIRIZOUtility.SafeNormalize(newDirection) * MOVE_SPEED;
                            }
                            Move(newDirection);


                            Vector2 droppyWhy = center - itsDestinyBecauseItsComingDown;
                            // Tighter snap than the truck approach: within 2 units at TimeSpeed 1.
                            if (droppyWhy.Length() < 2 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                //set up car throw action number...
                                shotCounter = (int)MathHelper.Clamp(MIRIZODifficultyEngine.GetValue(_carThrowCarCount), 1, 3);
                                // Player_Plucky faces a single car.
                                if (Game1.Player is Player_Plucky && shotCounter > 1)
                                {
                                    shotCounter = 1;
                                }

                                //get into position
                                center = itsDestinyBecauseItsComingDown;
                                velocity = Vector2.Zero;

                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();

                            #region summon car
                            // Phase 1: the hand eases toward 10 degrees while cars are summoned.
                            hand_rotationRad = MathHelper.Lerp(hand_rotationRad, MathHelper.ToRadians(10), 0.25f * MIRIZOTimeEngine.TimeSpeed);

                            hand_animFrameX = 1;
                            if (head_animFrameX == 1 || head_animFrameX == 6)
                            {
                                hand_animFrameX = 2;
                            }

                            Game1.Camera.Shake(16, 0.95f);

                            shotTimer += elapsedTimeMilliseconds;
                            // Each summon needs shotTimer to reach 50 ms; it is then reset to
                            // -100..-1, so the next car comes 51 to 150 ms later.
                            if (shotTimer >= 50)
                            {
                                // The remaining count picks the slot: 3 uses Position3, 2 uses
                                // Position2, 1 uses Position1, so the slots fill in that order.
                                Vector2 newPosition = carThrow_Position1;
                                if (shotCounter == 2)
                                {
                                    newPosition = carThrow_Position2;
                                }
                                if (shotCounter == 3)
                                {
                                    newPosition = carThrow_Position3;
                                }

                                // Cars appear 500 past the right edge and 250 above the bottom;
                                // SetProperties gives each its slot and a velocity from
                                // GetRandomVector2(-44, -34) scaled by 20 to 23.
                                B_Coop_CarProjectile use_me = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_CarProjectile>(new Vector2(BossRoom_MaxX + 500, BossRoom_MaxY-250), Vector2.Zero);
                                use_me.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                use_me.SetProperties(newPosition, MIRIZOUtility.GetRandomVector2(-44, -34) * Game1.RandomNumber.Next(20, 24));
                                MIRIZOAudioEngine.PlaySound("Valentine Summon Car-1", Center);

                                shotCounter--;
                                shotTimer = Game1.RandomNumber.Next(-100, 0);
                            }

                            // All cars summoned; shotCounter is not read again by this state.
                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();

                            #region shoot warning
                            hand_rotationRad = MathHelper.Lerp(hand_rotationRad, MathHelper.ToRadians(10), 0.5f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_carThrowWarning))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }

                            // Shake ramps with the warning time, (attackTimer / 1000) * 16 up to
                            // 16; on the frame the phase advances it is computed from the reset
                            // timer and is 0.
                            Game1.Camera.Shake(MathHelper.Clamp((attackTimer / 1000) * 16, 0, 16), 0.95f);

                            #endregion
                        }
                        else if (attackPhase == 3)
                        {
                            // Phase 3: the hand swings toward -90 degrees for the throws.
                            hand_rotationRad = MathHelper.Lerp(hand_rotationRad, MathHelper.ToRadians(-90), 0.75f * MIRIZOTimeEngine.TimeSpeed);

                            attackTimer += elapsedTimeMilliseconds;
                            // Once the throw cooldown passes, the first unlaunched car that
                            // reports ready is thrown and the timer reset to -250..-1, spacing
                            // throws by the cooldown plus up to 250 ms. If none is ready the timer
                            // keeps running and the next ready car goes at once.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_carThrowThrowCooldown))
                            {
                                List<B_Coop_CarProjectile> cars = MIRIZOEntityEngine.FindAllActive<B_Coop_CarProjectile>();
                                foreach (B_Coop_CarProjectile c in cars)
                                {
                                    if (!c.HasBeenLaunched && c.IsReady)
                                    {
                                        c.Launch();
                                        MIRIZOAudioEngine.PlaySound("Valentine Throw Car-1", Center);
                                        Game1.Camera.Shake(24, 0.95f); attackTimer = Game1.RandomNumber.Next(-250, 0);
                                        break;
                                    }
                                }
                            }

                            {
                                // Counts unlaunched cars, ready or not; at zero the state moves to
                                // its cooldown.
                                int numberOfCars = 0;

                                List<B_Coop_CarProjectile> cars = MIRIZOEntityEngine.FindAllActive<B_Coop_CarProjectile>();
                                foreach (B_Coop_CarProjectile c in cars)
                                {
                                    if (c.HasBeenLaunched) { continue; }

                                    numberOfCars++;
                                }

                                if (numberOfCars <= 0)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else
                        {
                            // Phase 4: cooldown before AttackOver.
                            MIRIZOStyleEngine.Persist();
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_carThrowAttackCooldown))
                            {
                                BossState = ValentineState.AttackOver;
                            }
                        }

                        animate_Body(elapsedTimeMilliseconds, 0, 3, 0);
                        animation_LookAtWryn();
                    }
                    break;
                #endregion

                #region Attack ended
                // Hover near 80% across and 27.5% down until no car, wreckage,
                // EB_Coop_ValentineBullet or big bullet is active, then branch on the semi-core.
                case ValentineState.AttackOver:
                    {
                        MIRIZOStyleEngine.Persist();

                        Vector2 itsDestiny = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.275f));
                        float itsRange = 128;
                        Vector2 moveDirection = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, moveDirection, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                        if ((Center - itsDestiny).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed || (Center - itsDestiny).Length() > itsRange)
                        {
                            targetPosition = itsDestiny + MIRIZOUtility.GetRandomVector2() * itsRange;
                        }

                        animate_Body(elapsedTimeMilliseconds, 0, 3, 1);

                        // Phase 0 sets one goal in the 70–80% across, 45–55% down band; after that
                        // the range check above re-rolls goals near the hover spot whenever the
                        // boss is more than 128 away from it.
                        if (attackPhase == 0)
                            {
                            getNewTargetPosition(0.7f, 0.8f, 0.45f, 0.55f);
                            attackPhase++;
                            attackTimer = 0;
                        }

                        // Only these four entity types are counted.
                        int numberOfBulletsInScene = 0;
                        numberOfBulletsInScene += MIRIZOEntityEngine.FindAllActive<B_Coop_CarProjectile>().Count;
                        numberOfBulletsInScene += MIRIZOEntityEngine.FindAllActive<E_Coop_TruckWreckage>().Count;
                        numberOfBulletsInScene += MIRIZOEntityEngine.FindAllActive<EB_Coop_ValentineBullet>().Count;
                        numberOfBulletsInScene += MIRIZOEntityEngine.FindAllActive<B_Coop_BigBullet>().Count;

                        if (numberOfBulletsInScene == 0)
                        {
                            // A ready semi-core leads to AttackFailed, where it is sent to attack;
                            // otherwise AttackSuccessful and a short pause before Idle.
                            if (semiCore.ReadyToAttack)
                            {
                                BossState = ValentineState.AttackFailed;
                            }
                            else
                            {
                                BossState = ValentineState.AttackSuccessful;
                            }
                        }
                    }
                    break;
                #endregion

                #region semi core success
                // Drifts toward goals from the default Idle band for 400 ms and then returns to
                // Idle.
                case ValentineState.AttackSuccessful:
                    {
                        //gotta destroy it now! it should be revealing its core

                        Vector2 itsDestiny = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, itsDestiny, 0.025f * MIRIZOTimeEngine.TimeSpeed);

                        if ((Center - targetPosition).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition();
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400)
                        {
                            BossState = ValentineState.Idle;
                        }
                    }
                    break;
                #endregion

                #region semi core failure
                // Hover, wait 500 ms, order the semi-core to attack once, then give it up to 10000
                // ms before forcing it idle and returning to Idle.
                case ValentineState.AttackFailed:
                    {
                        MIRIZOStyleEngine.Persist();

                        Vector2 itsDestiny = new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.275f));
                        float itsRange = 128;
                        Vector2 moveDirection = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;

                        velocity = Vector2.Lerp(velocity, moveDirection, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                        if ((Center - itsDestiny).Length() <= MOVE_SPEED * 2 * MIRIZOTimeEngine.TimeSpeed || (Center - itsDestiny).Length() > itsRange)
                        {
                            targetPosition = itsDestiny + MIRIZOUtility.GetRandomVector2() * itsRange;
                        }


                        animate_Body(elapsedTimeMilliseconds, 0, 3, 1);

                        if (attackPhase == 0)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Phase 1 lasts one frame, so Command_BeginAttack is issued once.
                            semiCore.Command_BeginAttack();

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            // Only this timer ends the phase from inside the state;
                            // Alert_PlayerBrokeShield can leave it earlier.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 10000)
                            {
                                semiCore.Command_ForceIdle();

                                BossState = ValentineState.Idle;
                            }
                        }


                    }
                    break;
                #endregion

                #region shield being broken
                // Shield-break sequence: brace, overlay fades in, shield bursts, damage window,
                // shield regrows, smoke burst, recovery, then Idle.
                case ValentineState.ShieldBreak:
                    {
                        // The shield box was re-centred on the boss at the top of Update, so this
                        // test reads the boss's own X at this point.
                        if (hb_shield != null)
                        {
                            Vector2 currentShieldCenter = hb_shield.Center;
                            if (currentShieldCenter.X > 0)
                            {
                                MIRIZOStyleEngine.Persist();
                            }
                        }

                        // The boss coasts to a stop and is clamped to no farther right than 256
                        // inside the right edge and no lower than 384 above the bottom.
                        velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        Vector2 itsposition = Center;
                        //move to base
                        if (itsposition.X > BossRoom_MaxX - 256)
                        {
                            center.X = BossRoom_MaxX - 256;
                        }
                        if (itsposition.Y > BossRoom_MaxY - 384)
                        {
                            center.Y = BossRoom_MaxY - 384;
                        }

                        // Phase 0: 750 ms braced on body row 1 with no overlay, then the groan.
                        if (attackPhase == 0)
                        {
                            body_animFrameY = 1;
                            shieldOverlayAlpha = 0;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 750)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Break Groan", Center);

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Phase 1: overlay alpha rises 10 per frame at TimeSpeed 1, reaching
                            // 255 after 26 frames, and the shake grows with it to 32.
                            shieldOverlayAlpha += 10 * MIRIZOTimeEngine.TimeSpeed;
                            if (shieldOverlayAlpha >= 255)
                            {
                                shieldOverlayAlpha = 255;
                                attackPhase++;
                                attackTimer = 0;
                            }

                            ShakeIntensity = (shieldOverlayAlpha / 255) * 32;
                        }
                        else if (attackPhase == 2)
                        {
                            // Phase 2: hold the full overlay and shake for 200 ms, then burst the
                            // shield into particles.
                            shieldOverlayAlpha = 255;

                            ShakeIntensity = 32;

                            attackTimer += elapsedTimeMilliseconds;

                            if (attackTimer >= 200)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Break", Center, 1f, -99f, true);
                                Game1.Camera.Shake(80, 0.925f);
                                ShakeIntensity = 12;

                                makeShieldExplodeParticles(Center);
                                shieldOverlayAlpha = 0;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // Phase 3: the shield box is parked after the top-of-Update
                            // re-centring, and invincible is cleared, the only place in this class
                            // that does so.
                            hb_shield.Teleport(new Vector2(-9999));

                            invincible = false;

                            attackTimer += elapsedTimeMilliseconds;
                            // The window ends when the difficulty's time runs out or damageTaken
                            // reaches the round cap, 216 with HEALTH.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_shieldBreakDamageWindow) || damageTaken >= MaxDamageSufferedPerRound)
                            {
                                MIRIZOAudioEngine.PlaySound("Valentine Shield Summon", Center);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            // Phase 4: invincible again while the shield regrows; smoke spawned
                            // every 62 ms at 160 units out flows inward because MakeBlueSmoke gets
                            // a negative speed.
                            invincible = true;
                            hb_shield.Teleport(new Vector2(-9999));
                            shieldFXTimer += elapsedTimeMilliseconds;
                            if (shieldFXTimer >= 62)
                            {
                                Vector2 moveDir = MIRIZOUtility.GetRandomVector2();

                                MakeBlueSmoke(Center + moveDir * 160, moveDir, -6);
                                shieldFXTimer = 0;
                            }

                            // Body alternates columns 0 and 1 on row 2; a column left over from
                            // earlier phases, such as 4 or 5, is pulled back to 0.
                            body_animFrameY = 2;
                            body_animTimer += elapsedTimeMilliseconds;
                            if (body_animTimer >= 62)
                            {
                                body_animFrameX++;
                                body_animTimer = 0;
                            }
                            if (body_animFrameX < 0 || body_animFrameX > 1)
                            {
                                body_animFrameX = 0;
                            }

                            Game1.Camera.Shake(20, 0.975f);

                            attackTimer += elapsedTimeMilliseconds;
                            // Regrowth lasts 750 ms.
                            if (attackTimer >= 750)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 5)
                        {
                            // Phase 5 runs for one frame: screen flash, heavy shake and eleven
                            // smoke puffs in a ring.
                            GameState_Playing.GetInstance().FlashScreen();
                            GameState_Playing.Camera.Shake(80, 0.975f);

                            int numSmokeClouds = 11;
                            Vector2 smokeDirection = Vector2.Zero;
                            for (int n = 0; n < numSmokeClouds; n++)
                            {
                                // Ring spacing is 360 / 11, about 32.7 degrees, starting straight
                                // up; each puff starts 48 units out at speed 12 to 19.
                                smokeDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / numSmokeClouds * n)));

                                MakeBlueSmoke(Center + smokeDirection * 48, smokeDirection, Game1.RandomNumber.Next(12, 20));
                            }

                            body_animFrameX = 2;
                            body_animFrameY = 2;

                            ShakeIntensity = 20;
                            MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1f, -99f, true);
                            MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99f, true);

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            // Last phase holds the recovered pose for 1000 ms before Idle; the
                            // shield box is no longer parked, so it is back around the boss.
                            body_animFrameX = 2;
                            body_animFrameY = 2;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 1000)
                            {
                                BossState = ValentineState.Idle;
                            }
                        }


                    }
                    break;
                    #endregion
            }
            

            // The base update runs after the state logic and before the cosmetic timers.
            base.Update(elapsedTimeMilliseconds);

            // Float drift: once within 8 units of its goal, a new goal is picked within 16 units
            // of zero.
            floatOffset = Vector2.Lerp(floatOffset, targetFloatOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            if ((floatOffset - targetFloatOffset).Length() <= 8)
            {
                targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 16;
            }

            #region hand animation
            // Glow frame cycles 0..3 every 50 ms, only while glowing.
            if (hand_showGlow)
            {
                hand_glowScale = MathHelper.Clamp(hand_glowScale + 0.25f * MIRIZOTimeEngine.TimeSpeed, 0, 4);
                hand_glowAnimTimer += elapsedTimeMilliseconds;
                if (hand_glowAnimTimer >= 50)
                {
                    hand_glowAnimFrameX++;
                    if (hand_glowAnimFrameX > 3)
                    {
                        hand_glowAnimFrameX = 0;
                    }

                    hand_glowAnimTimer = 0;
                }
            }
            else
            {
                hand_glowScale = 0;
            }
            #endregion
            #region scarf animation
            scarf_animTimer += elapsedTimeMilliseconds;
            if (scarf_animTimer >= 31)
            {
                scarf_animFrameX++;
                if (scarf_animFrameX > 5)
                {
                    scarf_animFrameX = 0;
                }

                scarf_animTimer = 0;
            }
            #endregion
            #region shield animation
            shiledAnimTimer += elapsedTimeMilliseconds;
            if (shiledAnimTimer >= 41)
            {
                shieldAnimFrameY++;
                if (shieldAnimFrameY > 2)
                {
                    shieldAnimFrameY = 0;
                }

                shiledAnimTimer = 0;
            }
            #endregion
            #region truck animation
            // Truck wobble: the offset eases 10% per frame toward a random point within 16 units
            // and re-rolls once within 1.
            if ((truck_offsetVector - truck_targetOffsetVector).Length() < 1)
            {
                truck_targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 16;
            }
            truck_offsetVector = Vector2.Lerp(truck_offsetVector, truck_targetOffsetVector, 0.1f * MIRIZOTimeEngine.TimeSpeed);

            // The truck keeps spinning 0.75 degrees per frame; ExplodingTruck phase 0 resets it to
            // 0 on each frame while the truck is parked.
            Truck_RotationDeg -= 0.75f * MIRIZOTimeEngine.TimeSpeed;

            // Front and back boxes follow the middle box's position and angle, so parking the
            // middle box carries them off-screen too.
            truckHB_back.Teleport(truckHB_back_Position);
            truckHB_front.Teleport(truckHB_front_Position);

            truck_WheelAnimTimer += elapsedTimeMilliseconds;
            if (truck_WheelAnimTimer >= 31)
            {
                truck_WheelFrameX++;
                if (truck_WheelFrameX > 2)
                {
                    truck_WheelFrameX = 0;
                }

                truck_WheelAnimTimer = 0;
            }

            // Pulse for the truck's outer layer: the scale eases toward 4 and jumps back to 4.5
            // once at or below 4.1, about every ten frames at TimeSpeed 1 (0.5 * 0.85^10 is about
            // 0.098).
            posessedEffectScale = MathHelper.Lerp(posessedEffectScale, 4, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            if (posessedEffectScale <= 4.1f)
            {
                posessedEffectScale = 4.5f;
            }
            #endregion
        }

        /// <summary>
        /// Car slots are offsets from a point at 85% across and 65% down, raised by 400; slot 1 is
        /// (-192, -48) from it, slot 2 (160, 24), slot 3 (32, -160).
        /// </summary>
        private Vector2 carThrow_BasePosition { get { return new Vector2(MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.85f), MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f)) + new Vector2(0, -16 * 25); } }
        private Vector2 carThrow_Position1 { get { return carThrow_BasePosition + new Vector2(-8, -2) * 24; } }
        private Vector2 carThrow_Position2 { get { return carThrow_BasePosition + new Vector2(160, 24); } }
        private Vector2 carThrow_Position3 { get { return carThrow_BasePosition + new Vector2(32, -160); } }
        /// <summary>
        /// Sets the body row, then every 62 ms steps the column and wraps it to minFrameX once past
        /// maxFrameX. A column outside the range from another animation is corrected on the next
        /// step: from 3 with range 0..1, 4 becomes 0.
        /// </summary>
        private void animate_Body(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY)
        {
            body_animFrameY = frameY;

            #region do body
            body_animTimer += elapsedTimeMilliseconds;
            if (body_animTimer >= 62)
            {
                body_animFrameX++;
                if (body_animFrameX > maxFrameX || body_animFrameX < minFrameX)
                {
                    body_animFrameX = minFrameX;
                }

                body_animTimer = 0;
            }
            #endregion
        }

        /// <summary>
        /// Picks a head frame from how closely the direction to the player matches straight up,
        /// using the dot product with (0, -1).
        /// </summary>
        private void animation_LookAtWryn()
        {
            float itsScalarSimilarity = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
            // Above 0.925 (within about 22 degrees of straight up) frame 1; below -0.925 frame 6.
            // Otherwise the player's side picks 0, 5 or 3 on the left and 2, 7 or 4 on the right,
            // split at ±0.3. A player up and to the left at 45 degrees gives 0.707, so frame 0.
            if (itsScalarSimilarity > 0.925f)
            {
                head_animFrameX = 1;
            }
            else if (itsScalarSimilarity < -0.925f)
            {
                head_animFrameX = 6;
            }
            else
            {
                Vector2 itsPositionBecauseIDoNotHaveTheTime = PlayerTarget.Center;
                if (itsPositionBecauseIDoNotHaveTheTime.X < Center.X)
                {
                    if (itsScalarSimilarity > 0.3f)
                    {
                        head_animFrameX = 0;
                    }
                    else if (itsScalarSimilarity < -0.3f)
                    {
                        head_animFrameX = 5;
                    }
                    else
                    {
                        head_animFrameX = 3;
                    }
                }
                else
                {
                    if (itsScalarSimilarity > 0.3f)
                    {
                        head_animFrameX = 2;
                    }
                    else if (itsScalarSimilarity < -0.3f)
                    {
                        head_animFrameX = 7;
                    }
                    else
                    {
                        head_animFrameX = 4;
                    }
                }
            }
        }

        #region behaviours

        /// <summary>
        /// Plays the hit sound, lets the base apply the damage, then adds the amount to damageTaken
        /// for the shield-window cap.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
            damageTaken += damageAmount;
        }

        /// <summary>
        /// Counts hits taken while invincible; the laser uses the count to switch its aim.
        /// </summary>
        protected override void invincibleHitBehaviour(Vector2 bulletDirection)
        {
            base.invincibleHitBehaviour(bulletDirection);
            invincibleHitCounter++;
        }

        /// <summary>
        /// A perfect reflect clears the boss's reflect colour before the base handles it.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            ReflectType = ReflectType.Unreflectable;

            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Silences the loops, spawns the outro entity with the current body column, clears enemy
        /// bullets, fires a death burst only for a player kill, then after the base die removes
        /// leftover cars and absorbs big bullets.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_shield.Volume = 0;
            loopingCue_reticle.Volume = 0;
            loopingCue_engine.Volume = 0;
            loopingCue_wheels.Volume = 0;
            loopingCue_controlField.Volume = 0.0f;

            B_Coop_PII_Outro bossOutro = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PII_Outro>(center, Vector2.Zero);
            bossOutro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            bossOutro.SetAnimations(body_animFrameX);
            MIRIZOAudioEngine.PlaySound("Valentine HP 0 STEREO-1", null, 1f, -99f, true);

            DismissEnemyBullets();
            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            base.die(killedByPlayer);

            List<B_Coop_CarProjectile> cars = MIRIZOEntityEngine.FindAllActive<B_Coop_CarProjectile>();
            foreach (B_Coop_CarProjectile c in cars)
            {
                c.KillMe();
            }

            List<B_Coop_BigBullet> huge = MIRIZOEntityEngine.FindAllActive<B_Coop_BigBullet>();
            foreach (B_Coop_BigBullet h in huge)
            {
                h.WasAbsorbed();
            }
        }
        /// <summary>
        /// Fires one EB_Coop_ValentineBullet from origin toward target. A spread of -4.0 to 3.9
        /// degrees is added only when variance is set and the target is at least 320 away; speed is
        /// capped at 30, so shotSpeed 40 still gives 30.
        /// </summary>
        private void fireValentineBullet(Vector2 shotOrigin, Vector2 shotTarget, bool variance, int shotSpeed, BulletStyle bulletStyle, ReflectType reflectType, int extraUpdates = 0)
        {
            Vector2 directionVector = MIRIZOUtility.NormalizedVectorFacingTarget(shotOrigin, shotTarget);

            if (variance && (shotOrigin - shotTarget).Length() >= 8 * 4 * 10)
            {
                directionVector = Vector2.Transform(directionVector, Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-40, 40) * 0.1f)));
            }

            directionVector *= shotSpeed;
            if (directionVector.Length() > 30)
            {
                directionVector = MIRIZOUtility.SafeNormalize(directionVector) * 30;
            }

            EB_Coop_ValentineBullet b = MIRIZOEntityEngine.MakeGenericEntity<EB_Coop_ValentineBullet>(shotOrigin, directionVector);
            b.SetProperties(bulletStyle, reflectType, extraUpdates);
        }

        #endregion

        #region draw

        /// <summary>
        /// Shared anchor for the body, head, scarf and hand: boss centre plus shake, drift and
        /// flinch.
        /// </summary>
        private Vector2 drawCenter { get { return Center + ShakeVector + floatOffset + FlinchVector; } }
        
        /// <summary>
        /// The head sits 44 above; body columns above 1 lower it by 4.
        /// </summary>
        private Vector2 head_Position { get { Vector2 returnVector = drawCenter + new Vector2(0, -44); if (body_animFrameX > 1) { returnVector.Y += 4; } return returnVector; } }

        private Vector2 hand_Pivot { get { Vector2 returnVector = drawCenter + new Vector2(-12, -4); return returnVector; } }
        /// <summary>
        /// (0, -1) rotated by hand_rotationRad; the hand point is 60 along it from the pivot and
        /// the glow 48 along.
        /// </summary>
        private Vector2 hand_Direction { get { Vector2 returnVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(hand_rotationRad)); return returnVector; } }
        private Vector2 hand_Position { get { Vector2 returnVector = hand_Pivot + hand_Direction * 60; return returnVector; } }
        private Vector2 hand_GlowPosition { get { Vector2 returnVector = hand_Pivot + hand_Direction * 48; return returnVector; } }


        /// <summary>
        /// Truck parts are sprite-pixel offsets times 4, rotated by the truck angle about the
        /// middle box; at 0 degrees the front box is at (72, -272) and the back at (0, 264).
        /// </summary>
        Vector2 truckHB_front_Position { get { return truckHB_middle.Center + Vector2.Transform(new Vector2(18, -68) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Truck_RotationDeg))); } }
        Vector2 truckHB_back_Position { get { return truckHB_middle.Center + Vector2.Transform(new Vector2(0, 66) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Truck_RotationDeg))); } }
        Vector2 truckWheelFront_Position { get { return truckHB_middle.Center + Vector2.Transform(new Vector2(42, -75) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Truck_RotationDeg))); } }
        Vector2 truckWheelBack_Position { get { return truckHB_middle.Center + Vector2.Transform(new Vector2(42, 53) * 4, Matrix.CreateRotationZ(MathHelper.ToRadians(Truck_RotationDeg))); } }
        /// <summary>
        /// Scale of the truck's outer layer, pulsed between about 4.1 and 4.5 in Update.
        /// </summary>
        float posessedEffectScale = 4;


        /// <summary>
        /// Draw order: shield and overlay, reticle, truck layers and wheels, scarf, then either the
        /// taunt body or hand, body, head and reflect overlays; the reticle can be drawn again on
        /// top, then the base draw and optional hitbox outlines.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region shield
            // The shield is drawn at the shield box, so parking the box hides it; half the float
            // drift is added and the shake subtracted.
            spriteBatch.Draw(spriteSheet, hb_shield.Center + floatOffset * 0.5f - ShakeVector,
                            new Rectangle(400, shieldAnimFrameY * 100, 100, 100),
                            Color.White,
                            0,
                            new Vector2(50, 50),
                            4,
                            SpriteEffects.None,
                            0);

            // The two ShakeVector terms cancel, so the overlay sits at the box centre plus half
            // the drift; its alpha is shieldOverlayAlpha.
            spriteBatch.Draw(spriteSheet, hb_shield.Center + floatOffset * 0.5f - ShakeVector + ShakeVector,
                            new Rectangle(shieldAnimFrameY * 100, 526, 100, 100),
                            new Color(255, 255, 255, (int)shieldOverlayAlpha),
                            0,
                            new Vector2(50, 50),
                            4,
                            SpriteEffects.None,
                            0);
            #endregion



            //reticle
            semiCore.DrawReticle(spriteBatch);
            #region truck
            //truck
            spriteBatch.Draw(spriteSheet, truckHB_middle.Center + truck_offsetVector - ShakeVector,
                            new Rectangle(500, 0, 114, 216),
                            Color.White,
                            MathHelper.ToRadians(Truck_RotationDeg),
                            new Vector2(25 * 2, 27 * 4),
                            posessedEffectScale,
                            SpriteEffects.None,
                            0);

            // Second truck layer at a fixed scale of 4 over the pulsing outer layer.
            spriteBatch.Draw(spriteSheet, truckHB_middle.Center + truck_offsetVector - ShakeVector,
                            new Rectangle(508, 400, 114, 216),
                            Color.White,
                            MathHelper.ToRadians(Truck_RotationDeg),
                            new Vector2(25 * 2, 27 * 4),
                            4,
                            SpriteEffects.None,
                            0);

            //wheel front
            spriteBatch.Draw(spriteSheet, truckWheelFront_Position + truck_offsetVector - ShakeVector,
                            new Rectangle((int)truck_WheelFrameX * 42, 424, 42, 42),
                            Color.White,
                            MathHelper.ToRadians(Truck_RotationDeg),
                            new Vector2(21, 21),
                            4,
                            SpriteEffects.None,
                            0);
            //back
            spriteBatch.Draw(spriteSheet, truckWheelBack_Position + truck_offsetVector - ShakeVector,
                            new Rectangle((int)truck_WheelFrameX * 42, 424, 42, 42),
                            Color.White,
                            MathHelper.ToRadians(Truck_RotationDeg),
                            new Vector2(21, 21),
                            4,
                            SpriteEffects.None,
                            0);

            #endregion
            #region character

            #region scarf
            // The scarf is drawn first so the body covers it.
            spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(scarf_animFrameX * 32, 224, 32, 16), //HACK: Boss position must reflect sprite origin.
                            Color.White,
                            0f,
                            new Vector2(13 * 2, 8),
                            4,
                            SpriteEffects.None,
                            0);
            #endregion

            // The taunt row replaces the normal layers entirely.
            if (inTaunt)
            {
                spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(body_animFrameX * 50, 466, 50, 60), //HACK: Boss position must reflect sprite origin.
                                    Color.White,
                                    0f,
                                    new Vector2(25, 30),
                                    4,
                                    SpriteEffects.None,
                                    0);
            }
            else
            {
                // Hand glow and hand are drawn behind the body only on row 0; the shield-break
                // rows show the body alone.
                if (body_animFrameY == 0)
                {
                    #region hand glow
                    spriteBatch.Draw(spriteSheet, hand_GlowPosition, new Rectangle(300 + hand_glowAnimFrameX * 13 * 4, 526, 13 * 4, 13 * 4),
                                Color.White,
                                0f,
                                new Vector2(13 * 2, 13 * 2),
                                hand_glowScale,
                                SpriteEffects.None,
                                0);
                    #endregion
                    #region hand defaults
                    spriteBatch.Draw(spriteSheet, hand_Pivot, new Rectangle(352 + hand_animFrameX * 4 * 4, 0, 16, 44),
                                    Color.White,
                                    hand_rotationRad,
                                    new Vector2(8, 38),
                                    4,
                                    SpriteEffects.None,
                                    0);
                    #endregion
                    #region hand reflect
                    // Reflect overlays appear only while the boss carries a reflect colour, which
                    // BigBullets sets; ReflectTextureOffset shifts the source cell per colour.
                    if (ReflectType != ReflectType.Unreflectable && body_animFrameY == 0)
                    {
                        spriteBatch.Draw(spriteSheet, hand_Pivot, new Rectangle(352 + ReflectTextureOffset * 44 + hand_animFrameX * 4 * 4, 633, 16, 44),
                                        ReflectColour,
                                        hand_rotationRad,
                                        new Vector2(8, 38),
                                        4,
                                        SpriteEffects.None,
                                        0);
                    }
                    #endregion
                }
                #region body defaults
                // Source row is 44 + body_animFrameY * 60, so row 1 starts at 104 and row 2 at
                // 164.
                spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(body_animFrameX * 50, 44 + body_animFrameY * 60, 50, 60), //HACK: Boss position must reflect sprite origin.
                                    Color.White,
                                    0f,
                                    new Vector2(25, 30),
                                    4,
                                    SpriteEffects.None,
                                    0);
                #endregion
                #region body reflect
                if (ReflectType != ReflectType.Unreflectable && body_animFrameY == 0)
                {
                    spriteBatch.Draw(spriteSheet, drawCenter, new Rectangle(400 + body_animFrameX * 50, 617 + ReflectTextureOffset * 60 + body_animFrameY * 60, 50, 60), //HACK: Boss position must reflect sprite origin.
                                        Color.White,
                                        0f,
                                        new Vector2(25, 30),
                                        4,
                                        SpriteEffects.None,
                                        0);
                }
                #endregion
                // Head and front hand are drawn only on row 0.
                if (body_animFrameY == 0)
                {
                    #region head defaults
                    spriteBatch.Draw(spriteSheet, head_Position, new Rectangle(head_animFrameX * 44, 0, 44, 44), //HACK: Boss position must reflect sprite origin.
                                        Color.White,
                                        0f,
                                        new Vector2(22, 22),
                                        4,
                                        SpriteEffects.None,
                                        0);
                    #endregion
                    #region head reflect
                    if (ReflectType != ReflectType.Unreflectable && body_animFrameY == 0)
                    {
                        spriteBatch.Draw(spriteSheet, head_Position, new Rectangle(head_animFrameX * 44, 633 + ReflectTextureOffset * 44, 44, 44), //HACK: Boss position must reflect sprite origin.
                                            ReflectColour,
                                            0f,
                                            new Vector2(22, 22),
                                            4,
                                            SpriteEffects.None,
                                            0);
                    }
                    #endregion

                    #region hand defaults
                    // When the head faces straight up or down, the hand is drawn again over the
                    // head.
                    if (head_animFrameX == 1 || head_animFrameX == 6)
                    {
                        spriteBatch.Draw(spriteSheet, hand_Pivot, new Rectangle(352 + hand_animFrameX * 4 * 4, 0, 16, 44),
                                        Color.White,
                                        hand_rotationRad,
                                        new Vector2(8, 38),
                                        4,
                                        SpriteEffects.None,
                                        0);
                    }
                    #endregion
                    #region hand reflect
                    if (ReflectType != ReflectType.Unreflectable && body_animFrameY == 0)
                    {
                        spriteBatch.Draw(spriteSheet, hand_Pivot, new Rectangle(352 + hand_animFrameX * 4 * 4, 633 + ReflectTextureOffset * 44, 16, 44),
                                        ReflectColour,
                                        hand_rotationRad,
                                        new Vector2(8, 38),
                                        4,
                                        SpriteEffects.None,
                                        0);
                    }
                    #endregion
                }
            }
            #endregion
            // The reticle can be drawn again above the boss when the semi-core asks for it.
            if (semiCore.DrawReticleAgain)
            {
                semiCore.DrawReticle(spriteBatch);
            }

            base.Draw(spriteBatch);

            // Debug outlines for the truck and shield boxes.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                truckHB_front.Draw(spriteBatch);
                truckHB_middle.Draw(spriteBatch);
                truckHB_back.Draw(spriteBatch);

                hb_shield.Draw(spriteBatch);
            }
        }
        #endregion
    }
}
