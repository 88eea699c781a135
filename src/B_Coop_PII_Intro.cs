/*
 * Runs a scripted boss intro as a numbered phase machine. A floating shielded character drifts
 * around the room, a reticle homes in on it, a missile volley strikes and its shield breaks. A
 * large multi-part vehicle then drives in from the left, wrecks the platform vehicles, re-summons
 * the shield and hands off to a new B_Coop_PII entity. Update advances introPhase and introTimer
 * and writes the shared state (positions, animation frames, alpha, shake vectors) that Draw and
 * its helpers read. Initialize must run before SetBossRoomDimensions, because the latter teleports
 * the shield hitbox that Initialize creates.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bleed_II
{
    /// <summary>
    /// After every base.Update, health is raised back to 500 if it fell lower and invincibility is
    /// switched on. Damage taken during the intro therefore never drops health below 500 before it
    /// is passed to the successor through AssignHealth.
    /// </summary>
    public class B_Coop_PII_Intro : Boss
    {
        /// <summary>
        /// Selects the cockpit sprite row and frame range in the two cockpit switches of Update.
        /// Update resets it to Idle every frame, so a value holds only for the frame in which a
        /// phase sets it; phases 13 and 14 set Laughing.
        /// </summary>
        private enum RivalCockpitAnimation
        {
            Idle,
            Damaged,
            Laughing,
            Fiddling,
            Shooting
        }

        /// <summary>
        /// Selects which sprite layout drawVehicle uses for a flying wreck. It is set from whether
        /// the wrecked platform was a WE_Coop_VehiclePlatform_Truck; any other platform type draws
        /// as Car.
        /// </summary>
        private enum VehicleDrawType
        {
            Car,
            Truck
        }
        #region Textures, Sounds & Behaviour
        /// <summary>
        /// Holds the floating character, its shield, the shield bits and the wreck sprites that
        /// drawVehicle uses.
        /// </summary>
        private Texture2D spriteSheet;
        /// <summary>
        /// Holds the large vehicle body and its parts, the reticle quarters and the missile
        /// sprites.
        /// </summary>
        private Texture2D semiCore_SpriteSheet;

        /// <summary>
        /// Collision against tiles and entities is off and alwaysUpdate is on, so the scripted
        /// movement is never blocked or paused by those checks. Initialize assigns maxHealth and
        /// damage again.
        /// </summary>
        public B_Coop_PII_Intro()
        {
            Width = 40;
            Height = 176;
            weight = 0f;
            maxHealth = 600;
            damage = 10;
            knockback = 20;
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;
        }
        /// <summary>
        /// Both sheets are loaded before base.loadContent runs, so they are available to anything
        /// the base class does at that point.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_coop");
            semiCore_SpriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }
        #endregion
        /// <summary>
        /// Top speed, in pixels per frame, that valentine_FloatAround steers toward. Velocity only
        /// eases toward it at 2.5% per frame, so this speed is approached slowly.
        /// </summary>
        private const int MOVE_SPEED = 24;


        #region Missile Variables (targetPosition & missileList)
        /// <summary>
        /// One shared frame counter animates every missile. The same 41 ms tick in Update also
        /// emits a fire trail behind each list entry.
        /// </summary>
        private float missileAnimTimer = 0f;
        private int missileAnimFrameX = 0;
        /// <summary>
        /// Missile positions. A slot equal to Vector2.Zero counts as spent and is skipped by both
        /// missile phases. Phase 3 fills it with eight entries and Initialize clears it.
        /// </summary>
        private List<Vector2> missileList = new List<Vector2>();
        /// <summary>
        /// The point valentine_FloatAround steers toward. SetBossRoomDimensions seeds it with the
        /// current center, and getNewTargetPosition replaces it whenever it is reached.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;
        #endregion

        #region Looping Sounds
        /// <summary>
        /// Four positional loops, created in Initialize and updated every frame in Update. Only the
        /// shield loop changes volume with state; phase 15 zeroes all four before the handoff.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_shield;
        private MIRIZOAudioEngine.LoopingCue loopingCue_reticle;
        private MIRIZOAudioEngine.LoopingCue loopingCue_engine;
        private MIRIZOAudioEngine.LoopingCue loopingCue_wheels;
        #endregion

        #region Attacker Fields
        /// <summary>
        /// A 224 by 224 hitbox owned by this boss. Parking it at -9999 hides it. Several checks
        /// read X &gt; -7777 as "shield present", so any parking coordinate must stay below that
        /// threshold.
        /// </summary>
        private EnemyHitbox hb_shield;
        #endregion
        /// <summary>
        /// Milliseconds spent in the current phase. Every transition sets it back to 0, and phase
        /// 10 relies on that zero to play its sound once.
        /// </summary>
        private float introTimer;
        /// <summary>
        /// Runs from 0 to 15 and only ever increases, except that Alert_SkipAheadToShieldBreak
        /// jumps from 0 or 1 straight to 6.
        /// </summary>
        private int introPhase;

        #region Valentine: CFront Related Fields & Properties
        /// <summary>
        /// X of -9999 keeps the vehicle off-screen until phase 10 moves it; Y sits one tile above
        /// the room floor.
        /// </summary>
        private Vector2 SEMI_CORE_START_POSITION
        {
            get
            {
                return new Vector2(-9999f, BossRoom_MaxY - Game1.TileSize);
            }
        }
        /// <summary>
        /// 256 pixels left of room center and 128 above the floor. For example, a center X of 1500
        /// and a MaxY of 1000 give (1244, 872); phases 11 and 12 use this as the arrival point.
        /// </summary>
        private Vector2 SEMI_CORE_FINAL_POSITION
        {
            get
            {
                return new Vector2(BossRoom_CenterX - 128 - 128, BossRoom_MaxY - 128);
            }
        }

        /// <summary>
        /// Pivot for every vehicle part. All part offsets are sprite texels times the draw scale of
        /// 4, rotated about this point by semiCore_RotationRad.
        /// </summary>
        private Vector2 semiCore_Center = Vector2.Zero;
        private Vector2 semiCore_Origin
        {
            get
            {
                return semiCore_Center;
            }
        }
        /// <summary>
        /// Only Y is given a value: a random number in [-6, 6) each frame. semiCore_ShakeVector
        /// then moves halfway toward it, which gives the body a small engine judder.
        /// </summary>
        private Vector2 semiCore_DesiredShakeVector = Vector2.Zero;
        private Vector2 semiCore_ShakeVector = Vector2.Zero;

        /// <summary>
        /// Body and flap positions are built on this point, so they judder together. Wheel
        /// positions use semiCore_Origin instead and stay level.
        /// </summary>
        private Vector2 semiCore_DrawOrigin
        {
            get
            {
                return semiCore_Center + semiCore_ShakeVector + FlinchVector;
            }
        }

        /// <summary>
        /// The offset (7, -99) becomes (28, -396) after scaling by 4. At zero rotation the cockpit
        /// sits 396 above and 28 right of the draw origin, and it swings around the pivot as the
        /// vehicle tilts.
        /// </summary>
        private Vector2 semiCore_CockpitPosition
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(7, -99) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        /// <summary>
        /// Accumulates elapsed milliseconds. A Damaged cockpit adds another half of the elapsed
        /// time, so it animates 1.5 times as fast.
        /// </summary>
        private float semiCore_CockpitAnimTimer = 0f;
        private int cockpit_animFrameX = 0;
        private int cockpit_animFrameY = 0;

        private RivalCockpitAnimation semiCore_CockpitAnimation = RivalCockpitAnimation.Idle;


        /// <summary>
        /// FlinchVector is added before the rotation and the judder vector is left out, so the
        /// wheels stay on the ground line while the body bobs. At zero rotation this wheel is 1344
        /// left of and 28 below the pivot.
        /// </summary>
        private Vector2 semiCore_SmallWheelB_Position
        {
            get
            {
                return semiCore_Origin + Vector2.Transform((new Vector2(-336, 7) * 4) + FlinchVector, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_SmallWheelBM_Position
        {
            get
            {
                return semiCore_Origin + Vector2.Transform((new Vector2(-284, 7) * 4) + FlinchVector, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_SmallWheelFM_Position
        {
            get
            {
                return semiCore_Origin + Vector2.Transform((new Vector2(-172, 7) * 4) + FlinchVector, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_SmallWheelF_Position
        {
            get
            {
                return semiCore_Origin + Vector2.Transform((new Vector2(-120, 7) * 4) + FlinchVector, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        /// <summary>
        /// The two-frame wheel cycle advances once more than 31 ms have passed; 1000 / 32 is
        /// integer division and truncates to 31.
        /// </summary>
        private float semiCore_WheelsAnimTimer = 0f;
        private int semiCore_WheelsAnimFrameX = 0;

        /// <summary>
        /// The big wheel sits on the pivot itself, so the tilt in phases 11 and 12 turns the whole
        /// vehicle around this wheel.
        /// </summary>
        private Vector2 semiCore_BigWheel_Position
        {
            get
            {
                return semiCore_Origin + FlinchVector;
            }
        }

        /// <summary>
        /// The flaps use the judder-inclusive draw origin, so they move with the body sprite drawn
        /// underneath them.
        /// </summary>
        private Vector2 semiCore_FlapRoof_Position
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(-201, -143) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_FlapMissiles_Position
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(-326, -86) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_FlapJetL_Position
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(-266, -48) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_FlapJetR_Position
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(-136, -48) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_FlapLaser_Position
        {
            get
            {
                return semiCore_DrawOrigin + Vector2.Transform(new Vector2(-76, -86) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }

        /// <summary>
        /// Eased toward 20 degrees during phase 11, then lowered by 4 degrees per TimeSpeed-scaled
        /// frame in phase 12 until it is clamped to 0.
        /// </summary>
        private float semiCore_RotationRad;
        #endregion

        #region Valentine: Reticle Related Fields & Properties
        /// <summary>
        /// Together with the right corner, this defines the roof line used to keep players on top.
        /// At zero rotation both corners are 584 above the pivot and 1680 apart; rotation tilts
        /// that line.
        /// </summary>
        private Vector2 semiCore_topLeftCorner
        {
            get
            {
                return semiCore_Origin + Vector2.Transform(new Vector2(-378, -146) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        private Vector2 semiCore_topRightCorner
        {
            get
            {
                return semiCore_Origin + Vector2.Transform(new Vector2(42, -146) * 4, Matrix.CreateRotationZ(semiCore_RotationRad));
            }
        }
        /// <summary>
        /// True only in phase 3. It limits the reticle animation to frames 2 and 3 instead of 0 and
        /// 1.
        /// </summary>
        private bool reticleIsFiring
        {
            get
            {
                if (introPhase == 3)
                {
                    return true;
                }
                return false;
            }
        }

        private int reticle_animFrameX = 0;
        private float reticle_animTimer = 0f;
        private Vector2 reticlePosition = Vector2.Zero;
        /// <summary>
        /// Added to 32 to form the sprite origin in DrawReticle, which pushes each of the four
        /// quarters outward from the center. It starts at 32 and phase 0 sets it to 0, drawing the
        /// quarters closed together.
        /// </summary>
        private float reticle_Offset = 32f;

        /// <summary>
        /// Rebuilt every frame as a random unit direction times flinchIntensity. The intensity then
        /// decays by 5% per TimeSpeed-scaled frame, so the jitter dies out unless something raises
        /// the intensity again.
        /// </summary>
        private Vector2 flinchVector = Vector2.Zero;
        private float flinchIntensity;
        private float reticle_rotationDeg;
        /// <summary>
        /// The setter wraps by adding or subtracting 360 once. Any step smaller than 360 therefore
        /// stays within 0 to 360: 358 + 6.5 gives 4.5, and -3 gives 357.
        /// </summary>
        public float Reticle_RotationDeg
        {
            get
            {
                return this.reticle_rotationDeg;
            }
            set
            {
                this.reticle_rotationDeg = value;
                if (reticle_rotationDeg < 0f) { reticle_rotationDeg += 360f; }
                if (reticle_rotationDeg > 360f) { reticle_rotationDeg -= 360f; }
            }
        }
        #endregion
        #region Valentine: Shield
        /// <summary>
        /// Shake, float and animation state for the floating character. Update refreshes the shake
        /// and float vectors every frame, and valentine_drawCenter combines them for Draw.
        /// </summary>
        private Vector2 valentine_shakeVector = Vector2.Zero;
        private Vector2 valentine_floatOffset = Vector2.Zero;
        private Vector2 valentine_targetFloatOffset = Vector2.Zero;
        private float valentine_shakeIntensity;
        private float valentine_bodyAnimTimer;
        private int valentine_bodyAnimFrameX;
        private int valentine_bodyAnimFrameY;
        private float valentine_scarfAnimTimer;
        private int valentine_scarfAnimFrameX;

        /// <summary>
        /// Body and scarf both draw here. The shield uses hb_shield.Center with only half the float
        /// offset and the shake subtracted, so the character drifts slightly inside its shield.
        /// </summary>
        private Vector2 valentine_drawCenter
        {
            get
            {
                return Center + valentine_shakeVector + valentine_floatOffset + FlinchVector;
            }
        }
        /// <summary>
        /// Advances one frame every 62 ms within [minFrameX, maxFrameX] on row frameY. A frame
        /// already outside the range, such as 4 left by a hit, only snaps to minFrameX on the next
        /// tick. With min 0 and max 3 the sequence is 0, 1, 2, 3, 0.
        /// </summary>
        private void valentine_animateBody(float elapsedTimeMilliseconds, int minFrameX, int maxFrameX, int frameY)
        {
            valentine_bodyAnimFrameY = frameY;
            valentine_bodyAnimTimer += elapsedTimeMilliseconds;
            if (valentine_bodyAnimTimer >= 62f)
            {
                valentine_bodyAnimFrameX++;
                if (valentine_bodyAnimFrameX > maxFrameX || valentine_bodyAnimFrameX < minFrameX)
                {
                    valentine_bodyAnimFrameX = minFrameX;
                }
                valentine_bodyAnimTimer = 0f;
            }
        }
        #endregion

        #region Vehicle Fields, Properties & Methods
        /// <summary>
        /// Live platform vehicles. Through phase 5 manageVehicles keeps both filled; from phase 6
        /// Update wrecks them and sets each to null.
        /// </summary>
        private WE_Coop_VehiclePlatform vehicleFront = null;
        private WE_Coop_VehiclePlatform vehicleBack = null;

        /// <summary>
        /// 400 pixels left of the room, so new front vehicles enter from off-screen.
        /// </summary>
        private float FrontVehicle_SpawnX
        {
            get
            {
                return BossRoom_MinX - 400;
            }
        }
        private float BackVehicle_SpawnXOffset
        {
            get
            {
                return 800f;
            }
        }
        /// <summary>
        /// The back vehicle spawns 800 behind the front one, clamped to between 800 and 0 pixels
        /// behind the front spawn point. With MinX 1000 the front spawn is 600: a front vehicle at
        /// 2000 gives 1200, clamped to 600, and one at 500 gives -300, clamped to -200.
        /// </summary>
        private float BackVehicle_SpawnX
        {
            get
            {
                if (vehicleFront == null || vehicleFront.Alive == false)
                {
                    return FrontVehicle_SpawnX - BackVehicle_SpawnXOffset;
                }
                return MathHelper.Clamp(vehicleFront.Center.X - BackVehicle_SpawnXOffset, FrontVehicle_SpawnX - BackVehicle_SpawnXOffset, FrontVehicle_SpawnX);
            }
        }

        /// <summary>
        /// A quarter of the way across the room; for a room from 0 to 2000 this is 500.
        /// </summary>
        public float BackVehicle_TargetX
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.25f);
            }
        }
        /// <summary>
        /// 65% of the way across; for a room from 0 to 2000 this is 1300, to the right of the back
        /// target.
        /// </summary>
        public float FrontVehicle_TargetX
        {
            get
            {
                return MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.65f);
            }
        }
        /// <summary>
        /// Stores the given platform and sets its TargetX. manageVehicles later reads this field,
        /// and a platform that has died is replaced there.
        /// </summary>
        public void AssignVehicle_Front(WE_Coop_VehiclePlatform vehicle, float targetX)
        {
            vehicleFront = vehicle;
            vehicleFront.TargetX = targetX;
        }
        public void AssignVehicle_Back(WE_Coop_VehiclePlatform vehicle, float targetX)
        {
            vehicleBack = vehicle;
            vehicleBack.TargetX = targetX;
        }

        /// <summary>
        /// Keeps both slots filled. A missing or dead front is replaced by the living back vehicle,
        /// which is retargeted to the front X; if there is no living back vehicle, a new truck or
        /// car is spawned with a 50/50 pick. The back slot is refilled afterwards in the same call.
        /// </summary>
        private void manageVehicles()
        {
            if (vehicleFront == null || vehicleFront.Alive == false)
            {
                if (vehicleBack != null && vehicleBack.Alive)
                {
                    // Promoting the back vehicle keeps a platform already in the room instead of
                    // spawning a new one. Clearing vehicleBack makes the block below spawn a fresh
                    // back vehicle in this same call.
                    vehicleFront = vehicleBack;
                    vehicleFront.TargetX = FrontVehicle_TargetX;
                    vehicleBack = null;
                }
                else
                {
                    // Both spawn points share a Y of 64 above the room floor.
                    Vector2 frontVehicleSpawnPosition = new Vector2(FrontVehicle_SpawnX, BossRoom_MaxY - 64);
                    if (MIRIZOUtility.GetRandomBool())
                    {
                        vehicleFront = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Truck>(frontVehicleSpawnPosition, Vector2.Zero);
                    }
                    else
                    {
                        vehicleFront = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Car>(frontVehicleSpawnPosition, Vector2.Zero);
                    }
                    vehicleFront.TargetX = FrontVehicle_TargetX;
                }
            }
            // Runs after any promotion, so BackVehicle_SpawnX already sees the new front vehicle
            // and places this one relative to it.
            if (vehicleBack == null || vehicleBack.Alive == false)
            {
                Vector2 backVehicleSpawnPosition = new Vector2(BackVehicle_SpawnX, BossRoom_MaxY - 64);
                if (MIRIZOUtility.GetRandomBool())
                {
                    vehicleBack = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Truck>(backVehicleSpawnPosition, Vector2.Zero);
                }
                else
                {
                    vehicleBack = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_VehiclePlatform_Car>(backVehicleSpawnPosition, Vector2.Zero);
                }
                vehicleBack.TargetX = BackVehicle_TargetX;
            }
        }
        #endregion
        #region Vehicles: Mock Vehicle Fields
        /// <summary>
        /// Flying wreck sprites that replace platforms when the vehicle reaches them. A center of
        /// -9999 means the wreck is idle and drawn off-screen.
        /// </summary>
        private float mockVehicle_animTimer = 0f;
        private int mockVehicle_animFrameX = 0;

        private float mockVehicleB_RotationRad = 0f;
        private Vector2 mockVehicleB_Center = Vector2.Zero;
        private Vector2 mockVehicleB_Velocity = Vector2.Zero;
        private VehicleDrawType mockVehicleB_DrawType = VehicleDrawType.Car;

        private float mockVehicleF_RotationRad = 0f;
        private Vector2 mockVehicleF_Center = Vector2.Zero;
        private Vector2 mockVehicleF_Velocity = Vector2.Zero;
        private VehicleDrawType mockVehicleF_DrawType = VehicleDrawType.Car;
        #endregion

        #region Valentine: Shield Overlay
        /// <summary>
        /// One 41 ms cycle through rows 0 to 2 feeds both the shield sprite and its overlay; 1000 /
        /// 24 truncates to 41.
        /// </summary>
        private float shiledAnimTimer = 0f;
        private int shieldAnimFrameY = 0;
        /// <summary>
        /// Overlay opacity from 0 to 255. Phase 7 ramps it up, phase 8 holds it at full, and the
        /// break resets it to 0.
        /// </summary>
        private float shieldOverlayAlpha = 0f;
        /// <summary>
        /// Paces the phase 14 smoke to one puff every 62 ms.
        /// </summary>
        private float shieldFXTimer = 0f;

        /// <summary>
        /// Twelve shield fragments, each taken from its own 44-pixel column and placed at a fixed
        /// texel offset times 4 from the center.
        /// </summary>
        private void makeShieldExplodeParticles()
        {
            makeShieldBit(0, new Vector2(-11, -31) * 4);
            makeShieldBit(1, new Vector2(15, -26) * 4);
            makeShieldBit(2, new Vector2(37, -14) * 4);
            makeShieldBit(3, new Vector2(32, 13) * 4);
            makeShieldBit(4, new Vector2(18, 29) * 4);
            makeShieldBit(5, new Vector2(-6, 32) * 4);
            makeShieldBit(6, new Vector2(-30, 10) * 4);
            makeShieldBit(7, new Vector2(-30, -17) * 4);
            makeShieldBit(8, new Vector2(-18, -9) * 4);
            makeShieldBit(9, new Vector2(5, -14) * 4);
            makeShieldBit(10, new Vector2(-1, 13) * 4);
            makeShieldBit(11, new Vector2(23, 3) * 4);
        }
        /// <summary>
        /// Each fragment flies outward along its offset, at a speed of its distance divided by 128,
        /// times 6. Bit 0 sits at (-44, -124), about 131.6 away, so it moves at about 6.17 per
        /// frame.
        /// </summary>
        private void makeShieldBit(int bitIndex, Vector2 bitOffsetFromCenter)
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                Center + bitOffsetFromCenter,
                MIRIZOUtility.SafeNormalize(bitOffsetFromCenter) * (bitOffsetFromCenter.Length() / 128f) * 6f,
                0f,
                new Rectangle(44 * bitIndex, 524, 44, 36),
                null,
                Color.White,
                255,
                0f,
                0f,
                0f,
                4f,
                0.875f,
                1,
                0,
                false,
                0,
                -1,
                true,
                false
            );
        }
        #endregion
        #region Valentine: Smoke FX
        /// <summary>
        /// Emits two particles with the same position, velocity and random rotation: a tinted layer
        /// and a white layer from another sheet row. A negative speed sends the smoke against the
        /// given direction.
        /// </summary>
        private void makeBlueSmoke(Vector2 center, Vector2 direction, float speed, bool inBackground = false)
        {
            // Picked once so both layers spin together; Next(0, 360) gives whole degrees from 0 to
            // 359.
            float rotation = MathHelper.ToRadians((float)Game1.RandomNumber.Next(0, 360));
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center,
                MIRIZOUtility.SafeNormalize(direction) * speed,
                0f,
                new Rectangle(
                        52,
                        0,
                        26,
                        26
                        ),
                null,
                new Color(34, 136, 191),
                255,
                0f,
                rotation,
                0f,
                3.5f,
                1f,
                16,
                6,
                true,
                0,
                -1,
                false,
                false
            );
            // The white layer passes 3 where the tinted one passes 6, and otherwise matches it.
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                center,
                MIRIZOUtility.SafeNormalize(direction) * speed,
                0f,
                new Rectangle(
                        52,
                        174,
                        26,
                        26
                        ),
                null,
                Color.White,
                255,
                0f,
                rotation,
                0f,
                3.5f,
                1f,
                16,
                3,
                true,
                0,
                -1,
                false,
                false
            );
        }
        #endregion

        /// <summary>
        /// Has an effect only in phase 0 or 1, that is, before the reticle has locked on. It skips
        /// the missile sequence by jumping to phase 6 with the hit pose and the groan, the same
        /// state that phase 5 leaves on completion.
        /// </summary>
        public void Alert_SkipAheadToShieldBreak()
        {
            if (introPhase > 1) { return; }
            valentine_bodyAnimFrameX = 4;
            valentine_bodyAnimFrameY = 1;
            MIRIZOAudioEngine.PlaySound("Valentine Shield Break Groan", Center);
            velocity = Vector2.Zero;
            introPhase = 6;
            introTimer = 0f;
        }

        /// <summary>
        /// The hit sound plays before the base handling.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// While the shield is present (X above -7777, with parking at -9999), hits on an
        /// invincible boss play the shield impact sound. Once the shield is parked, they fall
        /// through to the base behaviour silently.
        /// </summary>
        protected override void invincibleHitBehaviour(Vector2 bulletDirection)
        {
            if (hb_shield.Center.X > -7777f) { MIRIZOAudioEngine.PlaySound("Valentine Shield Get Hit-1", Center); }
            base.invincibleHitBehaviour(bulletDirection);
        }

        /// <summary>
        /// Uses hb_shield, so Initialize must have run first. It places the vehicle at its
        /// off-screen start and makes the current center the first float target.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            semiCore_Center = SEMI_CORE_START_POSITION;
            targetPosition = center;
            hb_shield.Teleport(Center);
        }
        /// <summary>
        /// Creates the per-intro entities and cues and resets every phase field, so the intro
        /// starts again from phase 0.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_shield = MIRIZOAudioEngine.CreateLoopingCue("Valentine Shield Loop-1");
            loopingCue_reticle = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Aim Loop");
            loopingCue_engine = MIRIZOAudioEngine.CreateLoopingCue("Semi Core ENGINE LOOP");
            loopingCue_wheels = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Wheels on ground loop");

            // The shield is parked off-screen until SetBossRoomDimensions or the first Update
            // moves it to the center.
            hb_shield = MIRIZOEntityEngine.Make_EnemyHitbox(224, 224, this, true);
            hb_shield.Teleport(new Vector2(-9999f));

            // Blocking volumes standing in for the vehicle body and cockpit. Update parks them
            // every frame and only places them in phases 13 to 15.
            semiCoreWE_container = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            semiCoreWE_container.Width = 1456;
            semiCoreWE_container.Height = 680;
            semiCoreWE_cockpit = MIRIZOEntityEngine.MakeGenericEntity<BlockingVolume>(Center, Vector2.Zero);
            semiCoreWE_cockpit.Width = 256;
            semiCoreWE_cockpit.Height = 616;

            mockVehicleB_Center = new Vector2(-9999f);
            mockVehicleB_Velocity = Vector2.Zero;
            mockVehicleB_RotationRad = 0f;

            mockVehicleF_Center = new Vector2(-9999f);
            mockVehicleF_Velocity = Vector2.Zero;
            mockVehicleF_RotationRad = 0f;

            reticlePosition = new Vector2(-9999f);
            missileList.Clear();
            maxHealth = 600;
            damage = 10;
            base.Initialize();
            // Set after base.Initialize, so the intro starts invincible whatever base.Initialize
            // assigned.
            invincible = true;

            introTimer = 0f;
            introPhase = 0;

            vehicleFront = null;
            vehicleBack = null;

            shieldOverlayAlpha = 0f;
        }

        /// <summary>
        /// Picks a random point between 70% and 90% of the room width and 40% to 55% of its height;
        /// the upper bounds are exclusive. For a room from 0 to 2000 wide, X falls in [1400, 1800).
        /// </summary>
        private void getNewTargetPosition()
        {
            targetPosition = new Vector2(
                Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f)),
                Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.55f))
                );
        }
        /// <summary>
        /// Velocity moves 2.5% of the way toward full speed at the target each scaled frame, which
        /// gives wide, drifting arcs.
        /// </summary>
        private void valentine_FloatAround()
        {
            Vector2 gotoVelocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, targetPosition) * MOVE_SPEED;
            velocity = Vector2.Lerp(velocity, gotoVelocity, 0.025f * MIRIZOTimeEngine.TimeSpeed);

            // The arrival radius grows with TimeSpeed, so larger per-frame steps at higher speed
            // still register arrival.
            if ((Center - targetPosition).Length() <= 48f * MIRIZOTimeEngine.TimeSpeed)
            {
                getNewTargetPosition();
            }
        }

        /// <summary>
        /// Per-frame order: sound and shield upkeep, then the intro phase step, then base.Update
        /// and the health floor, then vehicles, and finally the animation timers and shake vectors
        /// read by Draw. Phase 15 returns before base.Update once it hands off.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            #region Valentine: Persisting On/Off And Looping Cues
            if (hb_shield != null)
            {
                // Persist is called only while the shield is parked at a positive X.
                if (hb_shield.Center.X > 0f)
                {
                    MIRIZOStyleEngine.Persist();
                }
            }
            #endregion
            // The shield loop is audible only while the shield is present. The same -7777
            // threshold is used in invincibleHitBehaviour.
            if (hb_shield.Center.X > -7777f)
            {
                loopingCue_shield.Volume = 1f;
            }
            else
            {
                loopingCue_shield.Volume = 0f;
            }
            loopingCue_shield.Update(center, Velocity.Length(), loopingCue_shield.Volume, 15f);
            loopingCue_reticle.Update(reticlePosition, 0f, 1f, 15f);
            loopingCue_wheels.Update(semiCore_Center, 0f, 1f, 15f);
            loopingCue_engine.Update(semiCore_Center, 0f, 0.95f, 15f);

            // The shield follows the center every frame. Phases 9 to 14 park it again later in the
            // same frame, and phase 15 leaves it shown.
            hb_shield.Teleport(Center);
            #region Semi Core Animation State
            // Reset every frame, so the Laughing set by phases 13 and 14 lasts only while those
            // phases run.
            semiCore_CockpitAnimation = RivalCockpitAnimation.Idle;
            #endregion
            // Parked every frame; phases 13 to 15 move them back onto the vehicle, so they block
            // only during those phases.
            semiCoreWE_container.Teleport(new Vector2(-9999f));
            semiCoreWE_cockpit.Teleport(new Vector2(-9999f));
            #region Intro Phases
            // Phase 0 waits 500 ms of floating, with no overlay and with invincibility on, then
            // brings the reticle in from 320 left of the room at mid height, its quarters closed.
            if (introPhase == 0)
            {
                invincible = true;

                valentine_FloatAround();
                valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                shieldOverlayAlpha = 0f;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 500f)
                {
                    MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear", null, 1f, -99f, false);
                    reticlePosition = new Vector2(BossRoom_MinX - 320, BossRoom_CenterY);
                    reticle_Offset = 0f;
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 1)
            {
                valentine_FloatAround();
                valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                // The reticle closes in at 26 pixels per scaled frame while spinning 6.5 degrees
                // per frame. It snaps to the center once within 39 pixels (26 times 1.5), so it
                // cannot overshoot back and forth.
                float speed = 26f;
                if ((reticlePosition - Center).Length() > speed * 1.5f)
                {
                    reticlePosition += (MIRIZOUtility.NormalizedVectorFacingTarget(reticlePosition, Center) * speed) * MIRIZOTimeEngine.TimeSpeed;
                    Reticle_RotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                }
                else
                {
                    reticlePosition = Center;
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 2)
            {
                valentine_FloatAround();
                valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                // Phase 2 keeps the reticle locked on the moving center for 750 ms, then plays the
                // confirm sound.
                reticlePosition = Center;
                Reticle_RotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 750f)
                {
                    MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm", null, 1f, -99f, false);
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 3)
            {
                valentine_FloatAround();
                valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                reticlePosition = Center;
                Reticle_RotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                // Together with the standard increment later in Update, the reticle timer runs at
                // three times the normal rate, so its 200 ms frame step comes after about 67 ms.
                reticle_animTimer += elapsedTimeMilliseconds * 2f;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 750f)
                {
                    // Hiding the reticle and loading the missiles happen at the same transition,
                    // after 750 ms of firing animation.
                    reticlePosition = new Vector2(-9999f);
                    missileList.Clear();
                    for (int i = 0; i < 8; i++)
                    {
                        // Every missile starts to the left of the camera on the character's
                        // current row, with a random gap per missile. Missile 0 always sits 256
                        // left of the view; missile 3 with a draw of 500 starts 1756 left.
                        missileList.Add(new Vector2(Game1.Camera.ViewArea.Left - 256 - (i * Game1.RandomNumber.Next(200, 800)), Center.Y));
                    }
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 4)
            {
                valentine_FloatAround();
                valentine_animateBody(elapsedTimeMilliseconds, 0, 3, 1);

                // The phase advances after the first impact; phase 5 takes over any missiles still
                // in flight.
                bool shieldBreaks = false;
                for (int i = 0; i < missileList.Count; i++)
                {
                    // Vector2.Zero marks a spent missile.
                    if (missileList[i] == Vector2.Zero) { continue; }
                    // The launch sound plays on the frame a missile crosses this line, 512 left of
                    // the view, coming from further left; missiles that start right of it never
                    // play it.
                    int liveX = Game1.Camera.ViewArea.Left - 512;
                    bool missileLive = false;
                    if (missileList[i].X < liveX)
                    {
                        missileLive = true;
                    }

                    // Missiles move right at 96 per scaled frame, and their Y is snapped to the
                    // character each frame so they cannot miss.
                    missileList[i] = new Vector2(missileList[i].X + (96f * MIRIZOTimeEngine.TimeSpeed), Center.Y);
                    if (missileLive && missileList[i].X >= liveX)
                    {
                        MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", Vector2.Lerp(missileList[i], Game1.Camera.Center, 0.25f));
                    }

                    // An impact triggers once a missile is within 160 left of the center or past
                    // it.
                    if (missileList[i].X > Center.X - 160f)
                    {
                        // Each impact caps the floating velocity at 8, making the character
                        // stagger.
                        if (velocity.Length() > 8)
                        {
                            velocity = MIRIZOUtility.SafeNormalize(velocity) * 8f;
                        }
                        MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(new Vector2(missileList[i].X, missileList[i].Y));
                        MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);
                        Game1.Camera.Shake(64f, 0.975f);
                        MIRIZOParticleEngine.GetInstance().Make_Explosion(missileList[i], 7, 6f, false);
                        missileList[i] = Vector2.Zero;

                        // Toggling between frames 4 and 5 gives a hit flinch on each impact;
                        // valentine_animateBody is not called again until phase 14, so the pose
                        // holds.
                        if (valentine_bodyAnimFrameX == 4) { valentine_bodyAnimFrameX = 5; } else { valentine_bodyAnimFrameX = 4; }
                        valentine_bodyAnimFrameY = 1;
                        shieldBreaks = true;
                    }
                }

                if (shieldBreaks)
                {
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 5)
            {
                // Velocity decays 15% per scaled frame toward rest, and the position is clamped to
                // stay at least 256 from the right wall and 384 above the floor.
                velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.15f * MIRIZOTimeEngine.TimeSpeed);

                if (Center.X > BossRoom_MaxX - 256)
                {
                    center.X = BossRoom_MaxX - 256;
                }
                if (Center.Y > BossRoom_MaxY - 384)
                {
                    center.Y = BossRoom_MaxY - 384;
                }

                // Cleared when any slot is still live at the start of the loop, even if that
                // missile explodes during this frame. The phase therefore advances on the frame
                // after the last impact.
                bool allMissilesUtilized = true;
                for (int i = 0; i < missileList.Count; i++)
                {
                    if (missileList[i] == Vector2.Zero) { continue; }
                    allMissilesUtilized = false;

                    missileList[i] = new Vector2(missileList[i].X + (96f * MIRIZOTimeEngine.TimeSpeed), Center.Y);
                    if (missileList[i].X > Center.X - 160f)
                    {
                        MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(new Vector2(missileList[i].X, missileList[i].Y));
                        MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center);
                        Game1.Camera.Shake(64f, 0.95f);
                        MIRIZOParticleEngine.GetInstance().Make_Explosion(missileList[i], 7, 6f, false);
                        missileList[i] = Vector2.Zero;

                        if (valentine_bodyAnimFrameX == 4) { valentine_bodyAnimFrameX = 5; } else { valentine_bodyAnimFrameX = 4; }
                        valentine_bodyAnimFrameY = 1;
                    }
                }

                if (allMissilesUtilized)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Break Groan", Center);
                    velocity = Vector2.Zero;
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 6)
            {
                // A 600 ms pause after the groan before the shield overlay starts to fade in.
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 600f)
                {
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 7)
            {
                // Alpha rises 10 per scaled frame, about 26 frames from 0 to 255 at TimeSpeed 1.
                // ShakeIntensity ramps with it, up to 32.
                shieldOverlayAlpha += 10f * MIRIZOTimeEngine.TimeSpeed;
                if (shieldOverlayAlpha >= 255f)
                {
                    shieldOverlayAlpha = 255f;
                    introPhase++;
                    introTimer = 0f;
                }
                ShakeIntensity = (shieldOverlayAlpha / 255f) * 32f;
            }
            else if (introPhase == 8)
            {
                // Holds full overlay and shake for 200 ms, then breaks the shield: sound, camera
                // shake, a body shake of 12, the fragments, and the overlay cleared.
                shieldOverlayAlpha = 255f;
                ShakeIntensity = 32f;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 200f)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Break", Center, 1f, -99f, true);
                    Game1.Camera.Shake(80f, 0.925f);
                    valentine_shakeIntensity = 12f;
                    makeShieldExplodeParticles();
                    shieldOverlayAlpha = 0f;
                    introPhase++;
                    introTimer = 0f;
                }
            }
            else if (introPhase == 9)
            {
                // The shield is gone and invincibility is off. The health floor after base.Update
                // still stops health at 500, so at most 100 of the 600 can be removed.
                hb_shield.Teleport(new Vector2(-9999f));
                invincible = false;
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 500f)
                {
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 10)
            {
                hb_shield.Teleport(new Vector2(-9999f));
                // introTimer is 0 on entry from phase 9, so this plays the intro sound exactly
                // once, on the first frame of the phase.
                if (introTimer <= 0f)
                {
                    introTimer = 0f;
                    MIRIZOAudioEngine.PlaySound("Semi Core Intro", null, 1f, -99f, false);
                }
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 1750f)
                {
                    // The vehicle is placed 2500 left of the room at its final height, ready to
                    // drive in during phase 11.
                    semiCore_Center.X = BossRoom_MinX - 2500;
                    semiCore_Center.Y = SEMI_CORE_FINAL_POSITION.Y;
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 11)
            {
                hb_shield.Teleport(new Vector2(-9999f));
                // Moves an eighth of the remaining distance, capped at 96 and never backward. With
                // 2000 left it moves 96; with 400 left it moves 50, so it slows once within 768.
                float speed = MathHelper.Clamp(MathHelper.Lerp(semiCore_Center.X, SEMI_CORE_FINAL_POSITION.X, 0.125f) - semiCore_Center.X, 0f, 96f);

                semiCore_Center.X += speed * MIRIZOTimeEngine.TimeSpeed;
                // Players are kept on its roof only once the vehicle has entered the room.
                if (semiCore_Center.X > BossRoom_MinX)
                {
                    semiCore_RestrictPlayers();
                }

                // The nose tilts up toward 20 degrees only over the second half of the approach.
                if (semiCore_Center.X > MathHelper.Lerp(BossRoom_MinX, SEMI_CORE_FINAL_POSITION.X, 0.5f))
                {
                    semiCore_RotationRad = MathHelper.Lerp(semiCore_RotationRad, MathHelper.ToRadians(20), 0.08f * MIRIZOTimeEngine.TimeSpeed);
                }

                // Arrival snaps to the exact final position when within 2 pixels per scaled frame.
                if (Math.Abs(semiCore_Center.X - SEMI_CORE_FINAL_POSITION.X) < 2f * MIRIZOTimeEngine.TimeSpeed)
                {
                    semiCore_Center = SEMI_CORE_FINAL_POSITION;
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 12)
            {
                hb_shield.Teleport(new Vector2(-9999f));
                // The vehicle is pinned in place while the tilt drops by 4 degrees per scaled
                // frame. The landing shake and sounds fire on the frame the tilt reaches 0.
                semiCore_Center = SEMI_CORE_FINAL_POSITION;
                semiCore_RestrictPlayers();

                semiCore_RotationRad -= MathHelper.ToRadians(4) * MIRIZOTimeEngine.TimeSpeed;
                if (semiCore_RotationRad <= 0)
                {
                    semiCore_RotationRad = 0f;
                    Game1.Camera.Shake(80, 0.95f);
                    MIRIZOAudioEngine.PlaySound("Semi Core Wheels land on ground", semiCore_Center);
                    // The laugh plays only when the rival character is not in use, matching Draw,
                    // which then hides the cockpit sprite.
                    if (!Game1.IsRivalInUse)
                    {
                        MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                    }
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 13)
            {
                hb_shield.Teleport(new Vector2(-9999f));
                // The blocking volumes are placed only once the vehicle is level, because their
                // positions are not rotated.
                semiCoreWE_container.Teleport(semiCoreWE_ContainerPosition);
                semiCoreWE_cockpit.Teleport(semiCoreWE_CockpitPosition);
                semiCore_CockpitAnimation = RivalCockpitAnimation.Laughing;

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 500f)
                {
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Summon", Center, 1f, -99f, false);
                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 14)
            {
                hb_shield.Teleport(new Vector2(-9999f));
                semiCoreWE_container.Teleport(semiCoreWE_ContainerPosition);
                semiCoreWE_cockpit.Teleport(semiCoreWE_CockpitPosition);

                semiCore_CockpitAnimation = RivalCockpitAnimation.Laughing;

                // Every 62 ms, a blue puff appears 160 from the center on a random direction. Its
                // negative speed drives it back toward the center, so smoke converges on the
                // character.
                shieldFXTimer += elapsedTimeMilliseconds;
                if (shieldFXTimer >= (1000 / 16))
                {
                    Vector2 randomVector = MIRIZOUtility.GetRandomVector2();
                    makeBlueSmoke(Center + randomVector * 160f, randomVector, -6f);
                    shieldFXTimer = 0f;
                }
                // Body row 2 is cycled over frames 0 and 1 as the shield is summoned.
                valentine_animateBody(elapsedTimeMilliseconds, 0, 1, 2);
                Game1.Camera.Shake(24f, 0.975f);

                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 750f)
                {
                    GameState_Playing.GetInstance().FlashScreen();
                    GameState_Playing.Camera.Shake(80, 0.975f);
                    valentine_shakeIntensity = 20f;
                    MIRIZOAudioEngine.PlaySound("Valentine Shield Appear", Center, 1f, -99f, true);
                    MIRIZOAudioEngine.PlaySound("Explosion Medium", Center, 0.925f, -99f, true);
                    
                    // On summon, eleven puffs burst outward from a 48-pixel ring around the center
                    // at random speeds from 12 to 19.
                    int howManyBlueExplosions = 11;
                    Vector2 rotationVector = Vector2.Zero;
                    for (int i = 0; i < howManyBlueExplosions; i++)
                    {
                        rotationVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ((360f / howManyBlueExplosions) * i));
                        makeBlueSmoke(Center + rotationVector * 48f, rotationVector, (float)Game1.RandomNumber.Next(12, 20));
                    }

                    introTimer = 0f;
                    introPhase++;
                }
            }
            else if (introPhase == 15)
            {
                // The shield is no longer parked, so it shows at the center again and
                // invincibility is restored; the body holds frame 2 on row 2 for 1250 ms.
                semiCoreWE_container.Teleport(semiCoreWE_ContainerPosition);
                semiCoreWE_cockpit.Teleport(semiCoreWE_CockpitPosition);
                invincible = true;

                valentine_bodyAnimFrameX = 2;
                valentine_bodyAnimFrameY = 2;
                introTimer += elapsedTimeMilliseconds;
                if (introTimer >= 1250f)
                {
                    loopingCue_shield.Volume = 0f;
                    loopingCue_reticle.Volume = 0f;
                    loopingCue_engine.Volume = 0f;
                    loopingCue_wheels.Volume = 0f;

                    // The successor gets the same room bounds and the current health. Registration
                    // is swapped so the boss engine tracks only the new entity.
                    B_Coop_PII rival = MIRIZOEntityEngine.MakeGenericEntity<B_Coop_PII>(center, Vector2.Zero);
                    rival.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                    rival.AssignHealth(Health);
                    MIRIZOBossEngine.GetInstance().RegisterBoss(rival);
                    MIRIZOBossEngine.GetInstance().UnregisterBoss(this);

                    // die(false) also removes the blocking volumes. The return skips base.Update
                    // and the per-frame upkeep below.
                    die(false);
                    return;
                }
            }
            #endregion
            base.Update(elapsedTimeMilliseconds);
            // Runs after base.Update, so health found below 500 at that point is raised back to
            // 500 and invincibility is restored. For example, 510 minus a 30 hit gives 480, which
            // becomes 500.
            if (health < 500)
            {
                health = 500;
                invincible = true;
            }
            #region Valentine: Vehicle Lifecycle
            // Through phase 5 platforms are kept supplied. Afterwards, none are spawned, and
            // existing ones are wrecked as the vehicle reaches them.
            if (introPhase <= 5)
            {
                manageVehicles();
            }
            else
            {
                if (vehicleBack != null)
                {
                    // A platform is wrecked when the vehicle center comes within 400 pixels of its
                    // center. It is swapped for a wreck sprite launched up and right at (64, -32),
                    // turned 90 degrees, and the platform itself is killed.
                    if (semiCore_Center.X + 200 > vehicleBack.Center.X - 200f)
                    {
                        Game1.Camera.Shake(150f, 0.925f);
                        Boss.MakeParticle_FinalExplosion(vehicleBack.Center + new Vector2(0f, 128f), false, 256, true, 0f, true, false);
                        mockVehicleB_Center = vehicleBack.Center;
                        mockVehicleB_RotationRad = MathHelper.ToRadians(90);
                        mockVehicleB_Velocity = new Vector2(64f, -32f);
                        if (vehicleBack is WE_Coop_VehiclePlatform_Truck)
                        {
                            mockVehicleB_DrawType = VehicleDrawType.Truck;
                        }
                        else
                        {
                            mockVehicleB_DrawType = VehicleDrawType.Car;
                        }
                        vehicleBack.KillMe();
                        vehicleBack = null;
                    }
                }
                if (vehicleFront != null)
                {
                    // The front platform is also wrecked once the vehicle is within 64 of its
                    // final X, even if it never came within 400.
                    if (semiCore_Center.X + 200 > vehicleFront.Center.X - 200f || semiCore_Center.X >= SEMI_CORE_FINAL_POSITION.X - 64)
                    {
                        Game1.Camera.Shake(150f, 0.925f);
                        Boss.MakeParticle_FinalExplosion(vehicleFront.Center + new Vector2(0f, 128f), true, 256, true, 0f, true, false);
                        mockVehicleF_Center = vehicleFront.Center;
                        mockVehicleF_RotationRad = MathHelper.ToRadians(90);
                        mockVehicleF_Velocity = new Vector2(64f, -32f);
                        if (vehicleFront is WE_Coop_VehiclePlatform_Truck)
                        {
                            mockVehicleF_DrawType = VehicleDrawType.Truck;
                        }
                        else
                        {
                            mockVehicleF_DrawType = VehicleDrawType.Car;
                        }
                        vehicleFront.KillMe();
                        vehicleFront = null;
                    }
                }

                // Wrecks fall under 2.5 times gravity and spin 4 degrees per scaled frame
                // counter-clockwise.
                mockVehicleB_Velocity += GameState_Playing.Gravity * 2.5f * MIRIZOTimeEngine.TimeSpeed;
                mockVehicleB_Center += mockVehicleB_Velocity * MIRIZOTimeEngine.TimeSpeed;
                mockVehicleB_RotationRad += MathHelper.ToRadians(-4) * MIRIZOTimeEngine.TimeSpeed;

                // A wreck more than 512 past the right or bottom of the view is parked off-screen
                // again and its velocity zeroed.
                if (mockVehicleB_Center.X > Game1.Camera.ViewArea.Right + 512 || mockVehicleB_Center.Y > Game1.Camera.ViewArea.Bottom + 512)
                {
                    mockVehicleB_Center = new Vector2(-9999f);
                    mockVehicleB_Velocity = Vector2.Zero;
                }

                mockVehicleF_Velocity += GameState_Playing.Gravity * 2.5f * MIRIZOTimeEngine.TimeSpeed;
                mockVehicleF_Center += mockVehicleF_Velocity * MIRIZOTimeEngine.TimeSpeed;
                mockVehicleF_RotationRad += MathHelper.ToRadians(-4) * MIRIZOTimeEngine.TimeSpeed;

                if (mockVehicleF_Center.X > Game1.Camera.ViewArea.Right + 512 || mockVehicleF_Center.Y > Game1.Camera.ViewArea.Bottom + 512)
                {
                    mockVehicleF_Center = new Vector2(-9999f);
                    mockVehicleF_Velocity = Vector2.Zero;
                }
            }

            // Wreck wheels alternate two frames every 31 ms.
            mockVehicle_animTimer += elapsedTimeMilliseconds;
            if (mockVehicle_animTimer >= 31f)
            {
                mockVehicle_animFrameX++;
                if (mockVehicle_animFrameX > 1)
                {
                    mockVehicle_animFrameX = 0;
                }
                mockVehicle_animTimer = 0f;
            }
            #endregion
            #region Valentine: Cockpit Animations
            semiCore_CockpitAnimTimer += elapsedTimeMilliseconds;
            if (semiCore_CockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                semiCore_CockpitAnimTimer += elapsedTimeMilliseconds * 0.5f;
            }
            // On each 125 ms tick, the frame steps within the row range of the current animation.
            if (semiCore_CockpitAnimTimer >= 125f)
            {
                switch (semiCore_CockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 3)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        cockpit_animFrameY = 1;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Laughing:
                        cockpit_animFrameY = 2;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Fiddling:
                        cockpit_animFrameY = 0;
                        // Next(0, 6) gives 0 to 5. Half of the draws keep frame 0, 1 or 2 on row
                        // 0; the other half fix frame 3 and pick row 1 or 2.
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if (cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        cockpit_animFrameY = 3;
                        cockpit_animFrameX++;
                        if (cockpit_animFrameX > 1)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                }
                semiCore_CockpitAnimTimer = 0f;
            }
            // Applied every frame, not just on ticks. A change of animation between ticks cannot
            // leave a frame outside the new row's range; for example, Idle frame 3 becomes
            // Laughing frame 2.
            switch (semiCore_CockpitAnimation)
            {
                case RivalCockpitAnimation.Idle:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
                    cockpit_animFrameY = 0;
                    break;
                case RivalCockpitAnimation.Damaged:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
                    cockpit_animFrameY = 1;
                    break;
                case RivalCockpitAnimation.Laughing:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 2f);
                    cockpit_animFrameY = 2;
                    break;
                case RivalCockpitAnimation.Fiddling:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 3f);
                    cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0f, 2f);
                    break;
                case RivalCockpitAnimation.Shooting:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0f, 1f);
                    cockpit_animFrameY = 3;
                    break;
            }
            #endregion
            // The shake vector moves half of the way toward a new random target each scaled frame.
            semiCore_DesiredShakeVector.X = 0f;
            semiCore_DesiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12f;
            semiCore_ShakeVector = Vector2.Lerp(semiCore_ShakeVector, semiCore_DesiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            semiCore_WheelsAnimTimer += elapsedTimeMilliseconds;
            if (semiCore_WheelsAnimTimer > (1000 / 32))
            {
                semiCore_WheelsAnimFrameX++;
                if (semiCore_WheelsAnimFrameX > 1)
                {
                    semiCore_WheelsAnimFrameX = 0;
                }
                semiCore_WheelsAnimTimer = 0f;
            }

            missileAnimTimer += elapsedTimeMilliseconds;
            // Each 41 ms tick advances the three-frame missile cycle and adds a fire trail 128
            // behind every list entry.
            if (missileAnimTimer > (41f))
            {
                missileAnimFrameX++;
                if (missileAnimFrameX > 2)
                {
                    missileAnimFrameX = 0;
                }
                foreach (Vector2 missilePosition in missileList)
                {
                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(missilePosition + new Vector2(-128f, 0f), new Vector2(-16f, 0f), true, true);
                }
                missileAnimTimer = 0f;
            }

            // Two-frame cycle every 200 ms. Frames 2 and 3 are used while firing and 0 and 1
            // otherwise; an out-of-range frame resets to the start of the range.
            reticle_animTimer += elapsedTimeMilliseconds;
            if (reticle_animTimer >= 200f)
            {
                reticle_animFrameX++;

                if (reticleIsFiring)
                {
                    if (reticle_animFrameX < 2) { reticle_animFrameX = 2; }
                    if (reticle_animFrameX > 3) { reticle_animFrameX = 2; }
                }
                else
                {
                    if (reticle_animFrameX < 0) { reticle_animFrameX = 0; }
                    if (reticle_animFrameX > 1) { reticle_animFrameX = 0; }
                }

                reticle_animTimer = 0f;
            }

            // flinchVector is used by DrawReticle, at twice its size.
            flinchVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            flinchVector = MIRIZOUtility.SafeNormalize(flinchVector);
            flinchVector *= flinchIntensity;
            flinchIntensity = MathHelper.Lerp(flinchIntensity, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

            #region Valentine: Shield Stuff
            // The float offset eases 5% per scaled frame toward a target, and a new target from
            // GetRandomVector2 scaled by 16 is picked once within 8.
            valentine_floatOffset = Vector2.Lerp(valentine_floatOffset, valentine_targetFloatOffset, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            if ((valentine_floatOffset - valentine_targetFloatOffset).Length() <= 8f)
            {
                valentine_targetFloatOffset = MIRIZOUtility.GetRandomVector2() * 16f;
            }

            // The scarf loops six frames at one per 31 ms.
            valentine_scarfAnimTimer += elapsedTimeMilliseconds;
            if (valentine_scarfAnimTimer >= 31f)
            {
                valentine_scarfAnimFrameX++;
                if (valentine_scarfAnimFrameX > 5)
                {
                    valentine_scarfAnimFrameX = 0;
                }
                valentine_scarfAnimTimer = 0f;
            }
            #endregion

            #region Valentine: Shield Overlay
            shiledAnimTimer += elapsedTimeMilliseconds;
            if (shiledAnimTimer >= (1000 / 24))
            {
                shieldAnimFrameY++;
                if (shieldAnimFrameY > 2)
                {
                    shieldAnimFrameY = 0;
                }
                shiledAnimTimer = 0f;
            }
            #endregion

            // Same scheme as flinchVector. The intensity is set to 12 at the shield break and 20
            // at the summon, then decays 5% per scaled frame: 20, 19, 18.05.
            valentine_shakeVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            valentine_shakeVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;
            valentine_shakeVector = MIRIZOUtility.SafeNormalize(valentine_shakeVector);
            valentine_shakeVector *= valentine_shakeIntensity;
            valentine_shakeIntensity = MathHelper.Lerp(valentine_shakeIntensity, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// Unrotated offsets from the pivot; they are used only in phases 13 to 15, when the
        /// rotation is already 0.
        /// </summary>
        private Vector2 semiCoreWE_ContainerPosition
        {
            get { return semiCore_Center + new Vector2(-204, -61) * 4; }
        }
        private Vector2 semiCoreWE_CockpitPosition
        {
            get { return semiCore_Center + new Vector2(8, -53) * 4; }
        }
        private BlockingVolume semiCoreWE_container = null;
        private BlockingVolume semiCoreWE_cockpit = null;
        /// <summary>
        /// Returns the highest center Y a player may have above the roof at the player's X,
        /// interpolated between the two top corners. At the right corner the fraction is 0 and the
        /// right Y is used; halfway gives the average. Half the player height is subtracted, so the
        /// player's feet rest on the line. Outside the span, or if the span is 0 wide, it returns
        /// the lower corner plus 64.
        /// </summary>
        private float getSemiCore_PlayerMaxY(Player player)
        {
            float playerInterpolation;
            float distance = Math.Abs(semiCore_topRightCorner.X - semiCore_topLeftCorner.X);
            if (distance == 0 || player.Center.X < semiCore_topLeftCorner.X || player.Center.X > semiCore_topRightCorner.X)
            {
                return Math.Max(semiCore_topLeftCorner.Y, semiCore_topRightCorner.Y) + 64f;
            }
            playerInterpolation = (semiCore_topRightCorner.X - player.Center.X) / distance;
            return MathHelper.Lerp(semiCore_topRightCorner.Y, semiCore_topLeftCorner.Y, playerInterpolation) - player.Height / 2;
        }
        /// <summary>
        /// Applies only to players at or left of the right corner. Players left of the roof are
        /// moved to its left edge, and any player below the roof line is lifted onto it.
        /// </summary>
        private void semiCore_RestrictPlayers()
        {
            #region Restrict Player One
            if (Game1.Player.Center.X <= semiCore_topRightCorner.X)
            {
                if (Game1.Player.Center.X < semiCore_topLeftCorner.X)
                {
                    Game1.Player.Teleport(new Vector2(semiCore_topLeftCorner.X, Game1.Player.Center.Y));
                }
                if (Game1.Player.Center.Y > getSemiCore_PlayerMaxY(Game1.Player))
                {
                    // Lifting also sets an upward velocity of 8, so the player does not sink back
                    // in on the next frame.
                    Game1.Player.Teleport(new Vector2(Game1.Player.Center.X, getSemiCore_PlayerMaxY(Game1.Player)));
                    Game1.Player.Velocity = new Vector2(Game1.Player.Velocity.X, -8f);
                }
            }
            #endregion
            #region Restrict Player Two
            // Player two is handled the same way, and only in co-op.
            if (Game1.IsCoop)
            {
                if (Game1.PlayerTwo.Center.X <= semiCore_topRightCorner.X)
                {
                    if (Game1.PlayerTwo.Center.X < semiCore_topLeftCorner.X)
                    {
                        Game1.PlayerTwo.Teleport(new Vector2(semiCore_topLeftCorner.X, Game1.PlayerTwo.Center.Y));
                    }
                    if (Game1.PlayerTwo.Center.Y > getSemiCore_PlayerMaxY(Game1.PlayerTwo))
                    {
                        Game1.PlayerTwo.Teleport(new Vector2(Game1.PlayerTwo.Center.X, getSemiCore_PlayerMaxY(Game1.PlayerTwo)));
                        Game1.PlayerTwo.Velocity = new Vector2(Game1.PlayerTwo.Velocity.X, -8f);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws the same 32-pixel frame four times, at 0, 90, 180 and 270 degrees around
        /// reticlePosition. The origin of 32 + reticle_Offset lies beyond the frame, so each
        /// quarter sits out from the center; raising the offset spreads the quarters further apart.
        /// </summary>
        public void DrawReticle(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                reticlePosition + (flinchVector * 2f),
                new Rectangle(
                    346 + reticle_animFrameX * 32,
                    376,
                    32,
                    32
                    ),
                Color.White,
                MathHelper.ToRadians(Reticle_RotationDeg), new Vector2(32f + reticle_Offset),
                4f,
                SpriteEffects.None,
                0f
                );

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                reticlePosition + (flinchVector * 2f),
                new Rectangle(
                    346 + reticle_animFrameX * 32,
                    376,
                    32,
                    32
                    ),
                Color.White,
                MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(90),
                new Vector2(32f + reticle_Offset),
                4f,
                SpriteEffects.None,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                reticlePosition + (flinchVector * 2f),
                new Rectangle(
                    346 + reticle_animFrameX * 32,
                    376,
                    32,
                    32
                    ),
                Color.White,
                MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(180),
                new Vector2(32f + reticle_Offset),
                4f,
                SpriteEffects.None,
                0f
                );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                reticlePosition + (flinchVector * 2f),
                new Rectangle(
                    346 + reticle_animFrameX * 32,
                    376,
                    32,
                    32
                    ),
                Color.White,
                MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(270),
                new Vector2(32f + reticle_Offset),
                4f,
                SpriteEffects.None,
                0f
            );
        }

        /// <summary>
        /// The draw order is the painter's order: vehicle rear body, flaps, front body, cockpit,
        /// small wheels, big wheel and hub, shield and its overlay, scarf, body, reticle, missiles,
        /// wrecks, then base. Hidden parts are drawn at their parked coordinates off-screen rather
        /// than skipped.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_DrawOrigin,
                new Rectangle(
                    0,
                    0,
                    422,
                    174
                    ),
                Color.White,
                semiCore_RotationRad, new Vector2(379f, 148f),
                4f,
                SpriteEffects.None,
                0f
                );

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_FlapRoof_Position,
                new Rectangle(634, 322, 108, 14),
                Color.White,
                semiCore_RotationRad,
                new Vector2(54f, 7f),
                4f,
                SpriteEffects.None,
                0f
            );

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_FlapMissiles_Position,
                new Rectangle(360, 302, 74, 74),
                Color.White,
                semiCore_RotationRad,
                new Vector2(37f, 37f),
                4f,
                SpriteEffects.None,
                0f
            );

            // The laser flap reuses the missile flap sprite, mirrored.
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_FlapLaser_Position,
                new Rectangle(360, 302, 74, 74),
                Color.White,
                semiCore_RotationRad,
                new Vector2(37f, 37f),
                4f,
                SpriteEffects.FlipHorizontally,
                0f
            );

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_FlapJetL_Position,
                new Rectangle(434, 256, 108, 62),
                Color.White,
                semiCore_RotationRad,
                new Vector2(54f, 31f),
                4f,
                SpriteEffects.None,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_FlapJetR_Position,
                new Rectangle(434, 256, 108, 62),
                Color.White,
                semiCore_RotationRad,
                new Vector2(54f, 31f),
                4f,
                SpriteEffects.FlipHorizontally,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_DrawOrigin,
                new Rectangle(
                    0,
                    174,
                    360,
                    172
                    ),
                Color.White,
                semiCore_RotationRad, new Vector2(380f, 148f),
                4f,
                SpriteEffects.None,
                0f
                );
            // The cockpit sprite is skipped when the rival is in use, consistent with the laugh
            // that phase 12 skips.
            if (!Game1.IsRivalInUse)
            {
                spriteBatch.Draw(
                    semiCore_SpriteSheet,
                    semiCore_CockpitPosition,
                    new Rectangle(
                        422 + this.cockpit_animFrameX * 64,
                        cockpit_animFrameY * 64,
                        64,
                        64
                        ),
                    Color.White,
                    semiCore_RotationRad, new Vector2(32f, 32f),
                    4f,
                    SpriteEffects.None,
                    0f
                    );
            }

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_SmallWheelB_Position,
                new Rectangle(434 + semiCore_WheelsAnimFrameX * 52, 318, 52, 52),
                Color.White,
                semiCore_RotationRad, new Vector2(26f, 26f),
                4f,
                SpriteEffects.None,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_SmallWheelBM_Position,
                new Rectangle(434 + semiCore_WheelsAnimFrameX * 52, 318, 52, 52),
                Color.White,
                semiCore_RotationRad, new Vector2(26f, 26f),
                4f,
                SpriteEffects.None,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_SmallWheelFM_Position,
                new Rectangle(434 + semiCore_WheelsAnimFrameX * 52, 318, 52, 52),
                Color.White,
                semiCore_RotationRad, new Vector2(26f, 26f),
                4f,
                SpriteEffects.None,
                0f
            );
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_SmallWheelF_Position,
                new Rectangle(434 + semiCore_WheelsAnimFrameX * 52, 318, 52, 52),
                Color.White,
                semiCore_RotationRad, new Vector2(26f, 26f),
                4f,
                SpriteEffects.None,
                0f
            );

            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_BigWheel_Position,
                new Rectangle(
                    550 + this.semiCore_WheelsAnimFrameX * 66,
                    192,
                    66,
                    66
                    ),
                Color.White,
                semiCore_RotationRad, new Vector2(33f, 33f),
                4f,
                SpriteEffects.None,
                0f
                );
            // The hub is drawn on top of the big wheel at the same pivot.
            spriteBatch.Draw(
                semiCore_SpriteSheet,
                semiCore_BigWheel_Position,
                new Rectangle(
                    264,
                    346,
                    38,
                    38
                    ),
                Color.White,
                semiCore_RotationRad, new Vector2(19f, 19f),
                4f,
                SpriteEffects.None,
                0f
                );

            // Positioned from the hitbox, so parking hb_shield at -9999 also moves this sprite out
            // of view.
            spriteBatch.Draw(
                spriteSheet,
                hb_shield.Center + (valentine_floatOffset * 0.5f) - valentine_shakeVector + ShakeVector,
                new Rectangle(
                    400,
                    shieldAnimFrameY * 100,
                    100,
                    100),
                Color.White,
                0f,
                new Vector2(50f, 50f),
                4f,
                SpriteEffects.None,
                0f
                );
            // Same position and frame as the shield sprite, with shieldOverlayAlpha as the alpha
            // channel.
            spriteBatch.Draw(
                spriteSheet,
                hb_shield.Center + (valentine_floatOffset * 0.5f) - valentine_shakeVector + ShakeVector,
                new Rectangle(
                    shieldAnimFrameY * 100,
                    526,
                    100,
                    100),
                new Color(255, 255, 255, (int)shieldOverlayAlpha),
                0f,
                new Vector2(50f, 50f),
                4f,
                SpriteEffects.None,
                0f);

            // The scarf is drawn before the body so the body covers it.
            spriteBatch.Draw(
                spriteSheet,
                valentine_drawCenter,
                new Rectangle(
                    valentine_scarfAnimFrameX * 32,
                    224,
                    32,
                    16),
                Color.White,
                0f,
                new Vector2(26f, 8f),
                4f,
                SpriteEffects.None,
                0f
                );
            spriteBatch.Draw(
                spriteSheet,
                valentine_drawCenter,
                new Rectangle(
                    valentine_bodyAnimFrameX * 50,
                    44 + valentine_bodyAnimFrameY * 60,
                    50,
                    60),
                Color.White,
                0f,
                new Vector2(25f, 30f),
                4f,
                SpriteEffects.None,
                0f
                );
            DrawReticle(spriteBatch);

            foreach (Vector2 missilePosition in missileList)
            {
                // Missile sprites are rotated 90 degrees to point right.
                spriteBatch.Draw(
                    semiCore_SpriteSheet,
                    missilePosition,
                    new Rectangle(
                        538 + (32 * missileAnimFrameX),
                        322,
                        32,
                        64),
                    Color.White,
                    MathHelper.ToRadians(90f),
                    new Vector2(16, 32),
                    4f,
                    SpriteEffects.None,
                    0f
                    );
            }

            #region Valentine: Mock Vehicle Draw
            // Idle wrecks sit at -9999 and draw off-screen.
            drawVehicle(spriteBatch, mockVehicleB_Center, mockVehicleB_RotationRad, mockVehicleB_DrawType);
            drawVehicle(spriteBatch, mockVehicleF_Center, mockVehicleF_RotationRad, mockVehicleF_DrawType);
            #endregion

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Draws a wreck body and two wheels. The wheel offsets are rotated with the body, so the
        /// wheels stay attached as it spins.
        /// </summary>
        private void drawVehicle(SpriteBatch spriteBatch, Vector2 vehicleCenter, float vehicleRotationRad, VehicleDrawType vehicleType)
        {
            if (vehicleType == VehicleDrawType.Car)
            {
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter,
                    new Rectangle(
                        0,
                        240,
                        65,
                        183),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(25, 93),
                    4,
                    SpriteEffects.None,
                    0f
                    );
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter + (Vector2.Transform(new Vector2(23, -57) * 4, Matrix.CreateRotationZ(vehicleRotationRad))),
                    new Rectangle(
                        126 + 34 * mockVehicle_animFrameX,
                        424,
                        34,
                        34),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(17, 17),
                    4,
                    SpriteEffects.None,
                    0f
                    );
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter + (Vector2.Transform(new Vector2(23, 47) * 4, Matrix.CreateRotationZ(vehicleRotationRad))),
                    new Rectangle(
                        126 + 34 * mockVehicle_animFrameX,
                        424,
                        34,
                        34),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(17, 17),
                    4,
                    SpriteEffects.None,
                    0f
                    );
            }
            else
            {
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter,
                    new Rectangle(
                        260,
                        224,
                        114,
                        216),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(50, 108),
                    4,
                    SpriteEffects.None,
                    0f);
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter + (Vector2.Transform(new Vector2(42, -75) * 4, Matrix.CreateRotationZ(vehicleRotationRad))),
                    new Rectangle(
                        42 * mockVehicle_animFrameX,
                        424,
                        42,
                        42),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(24, 24),
                    4,
                    SpriteEffects.None,
                    0f
                    );
                spriteBatch.Draw(
                    spriteSheet,
                    vehicleCenter + (Vector2.Transform(new Vector2(42, 53) * 4, Matrix.CreateRotationZ(vehicleRotationRad))),
                    new Rectangle(
                        42 * mockVehicle_animFrameX,
                        424,
                        42,
                        42),
                    Color.White,
                    vehicleRotationRad,
                    new Vector2(24, 24),
                    4,
                    SpriteEffects.None,
                    0f
                    );
            }
        }

        /// <summary>
        /// The blocking volumes are killed before base.die, so they do not outlive the boss after
        /// the handoff in phase 15.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            semiCoreWE_cockpit.KillMe();
            semiCoreWE_container.KillMe();
            base.die(killedByPlayer);
        }
    }
}
