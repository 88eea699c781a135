/*
 * Runs a wall-clinging boss as a frame-driven state machine. Each Update sets looping-sound
 * volumes from how far body parts turned since the last frame, then advances the current
 * SpiderState (Idle, Grenades, Turrets, Nuke, Laser or Slip). attackPhase counts the steps of that
 * state and attackTimer times them, and on entering a new state the BossState setter resets both
 * to zero. Root, thigh, leg, body, flap and launcher positions come from chained rotation
 * transforms off Center plus offsets, and drawing, hitbox placement, laser aiming and spawned
 * projectiles all share those positions. Initialize must run before Activate, Update or Draw
 * because it creates the hitboxes, lasers and sound cues they use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Boss whose per-difficulty tables tune every attack. Projectiles, turrets and the outro are
    /// separate entities created through MIRIZOEntityEngine and handed this boss's room bounds.
    /// </summary>
    public class B_SpiderCoreII : Boss
    {
        /// <summary>
        /// Single texture, loaded in loadContent, that supplies the source rectangle for every Draw
        /// call. All sprites are drawn at scale 4, so source offsets in the position properties
        /// below are also multiplied by 4.
        /// </summary>
        Texture2D spriteSheet;



        /// <summary>
        /// Each array holds one value per difficulty level, read through
        /// MIRIZODifficultyEngine.GetValue. Keep four entries in the same order.
        /// </summary>
        private int[] _health = new int[] { 3200, 3400, 3600, 3800 };
        /// <summary>
        /// Contact damage per difficulty, read once in the constructor and again in Initialize.
        /// </summary>
        private int[] _damage = new int[] { 10, 10, 10, 10 };
        /// <summary>
        /// Milliseconds Idle waits at its rest height, in its final phase, before choosing the next
        /// attack.
        /// </summary>
        private int[] _idleCooldown = new int[] { 400, 300, 250, 25 };
        /// <summary>
        /// Largest Y step, before TimeSpeed scaling, that Idle phase 1 may take per frame while
        /// sliding to its rest height.
        /// </summary>
        public static int[] _idleSlideSpeed = new int[] {16,16,17,18};
        public static int[] _grenadeMoveSpeed = new int[] { 16,18,21,24 };
        /// <summary>
        /// Milliseconds the grenade launchers spend loading before the first wave.
        /// </summary>
        private int[] _grenadeWarmup = new int[] { 600,500,300,125 };
        /// <summary>
        /// Number of waves. It seeds shotCounter, which drops by one per wave fired.
        /// </summary>
        private int[] _grenadeWaveCount = new int[] { 1,1,1,1 };
        /// <summary>
        /// Grenades spawned together in each wave.
        /// </summary>
        private int[] _grenadesPerWave = new int[] { 3,3,4,5 };
        /// <summary>
        /// Milliseconds between waves. The first wave skips this wait because shotTimer is preset
        /// to a large value.
        /// </summary>
        private int[] _grenadeWaveCooldown = new int[] { 100,100,100,100 };
        /// <summary>
        /// Exclusive upper bound of the random extra delay each grenade gets when triggered.
        /// </summary>
        private int[] _grenadeExtraWaitTimeMax = new int[] { 400,350,300,250 };
        public static int[] _grenadeExplodeWarning = new int[] { 800,700,600,500 };
        public static int[] _grenadeBulletCount = new int[] { 5,5,6,6 };
        public static int[] _grenadeBulletSpeed = new int[] { 8,9,9,10 };
        /// <summary>
        /// Milliseconds of recovery after grenades are triggered, before returning to Idle.
        /// </summary>
        private int[] _grenadeCooldown = new int[] { 2250,2100,1800,1600 };
        /// <summary>
        /// Milliseconds the turrets stay loaded before launch. It also scales the shake ramp during
        /// that wait.
        /// </summary>
        private int[] _turretWarning = new int[] { 600,500,250,125 };
        public static int[] _turretRevUpTime = new int[] { 450,400,350,200 };
        public static int[] _turretMoveSpeedY = new int[] { 18,20,22,24 };
        public static int[] _turretDistanceBetweenBullets = new int[] { 320,288,256,224 };
        public static int[] _turretBulletSpeed = new int[] { 12,14,16,18 };
        /// <summary>
        /// Milliseconds after the turret launch before returning to Idle.
        /// </summary>
        private int[] _turretCooldown = new int[] { 2250, 2100, 1800, 1600 };
        /// <summary>
        /// Milliseconds the nuke is aimed and charged before it is fired. It also scales the shake
        /// ramp during that time.
        /// </summary>
        private int[] _nukeWarmup = new int[] { 900,800,600,400 };
        /// <summary>
        /// Speed of the nuke's starting velocity, applied along the body's up axis at launch.
        /// </summary>
        private int[] _nukeHalfSpeed = new int[] { 23,25,26,27 };
        /// <summary>
        /// Rocks spawned in one burst after the nuke is gone.
        /// </summary>
        private int[] _nukeRockCount = new int[] { 6,7,8,9 };
        /// <summary>
        /// Lower bound of rock speed. Each rock draws a speed from this value up to this value plus
        /// four.
        /// </summary>
        private int[] _nukeRockSpeed = new int[] { 7,7,8,8 };
        /// <summary>
        /// Lower bound of how far beyond the camera edge a rock spawns.
        /// </summary>
        private int[] _nukeRockOffsetYMin = new int[] { 200,200,200,200 };
        /// <summary>
        /// Exclusive upper bound of how far beyond the camera edge a rock spawns.
        /// </summary>
        private int[] _nukeRockOffsetYMax = new int[] { 800,1000,1000,1200 };
        /// <summary>
        /// Milliseconds of recovery after the rock burst before returning to Idle.
        /// </summary>
        private int[] _nukeCooldown = new int[] { 2200,2000,1850,1700 };
        /// <summary>
        /// Warm-up passed to both lasers when fired. Laser phase 2 also waits this long before the
        /// sweep.
        /// </summary>
        private int[] _laserWarmup = new int[] { 800,700,600,500 };
        /// <summary>
        /// Multiplier on the sweep fraction in Laser phase 3, giving geometric growth of the flap
        /// opening.
        /// </summary>
        private float[] _laserSweepFactor = new float[] { 1.06f,1.07f,1.08f,1.09f }; // sweeps over 1.0f by this amt
        /// <summary>
        /// Passed to Stop on both lasers, and also the length of the Laser phase 4 wait.
        /// </summary>
        private int[] _laserCooldown = new int[] { 400,350,300,200 };
        /// <summary>
        /// Milliseconds in the last Laser phase before returning to Idle.
        /// </summary>
        private int[] _laserPostCooldown = new int[] { 400,400,300,250 };
        /// <summary>
        /// Clamp on the absolute vertical speed while free-falling in Slip phase 2.
        /// </summary>
        private int[] _slipFallSpeed = new int[] { 40, 42, 44, 46 };
        /// <summary>
        /// Per-frame change of vertical speed in Slip phase 2. It is negated when the boss faces
        /// up.
        /// </summary>
        private float[] _slipFallAccel = new float[] { 0.5f,0.52f,0.54f,0.55f };
        /// <summary>
        /// Clamp, in degrees per frame, on the root spin rate during Slip phase 2.
        /// </summary>
        private float[] _slipRotationSpeedDeg = new float[] { 2.2f, 2.4f, 2.6f, 2.8f };
        /// <summary>
        /// Per-frame change of the root spin rate in Slip phase 2. It is negated for anticlockwise
        /// slips.
        /// </summary>
        private float[] _slipRotationAccelDeg = new float[] { 0.02f, 0.025f, 0.032f, 0.04f };

        /// <summary>
        /// The integer order matters. Idle is 0, Grenades 1, Laser 2, Nuke 3, Turrets 4 and Slip 5.
        /// GetRandomBossState draws from inclusive integer ranges, so Grenades..Turrets leaves out
        /// Idle and Slip, and Grenades..Slip lets Slip in.
        /// </summary>
        private enum SpiderState { Idle, Grenades, Laser, Nuke, Turrets, Slip }
        /// <summary>
        /// Backing field. Writes go through BossState so that a change of state resets attackPhase
        /// and attackTimer.
        /// </summary>
        private SpiderState bossState;
        /// <summary>
        /// Usually milliseconds spent in the current phase. It is reused in other ways: Nuke phase
        /// 0 treats it as a one-shot flag, and Slip phase 2 treats it as spin rate in degrees per
        /// frame.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current state. Each case reads it as 0, 1, 2 and so on, and its final
        /// else branch handles every higher value.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Reused by several states: the wave timer in Grenades, the 0..1 sweep fraction in Laser,
        /// and the vertical velocity in Slip.
        /// </summary>
        private float shotTimer;
        /// <summary>
        /// Grenade waves left, or rocks left to spawn in the Nuke burst.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// History of picked states. Index 0 holds the latest pick and index 1 the one before. Both
        /// start as Slip, so the first attack can never be Slip.
        /// </summary>
        int[] pastBossStates = new int[2];
        /// <summary>
        /// Created once in Initialize and reused for every Laser attack. Its origin and direction
        /// are refreshed only while the state is Laser.
        /// </summary>
        EnemyBullet_Laser laserL;
        EnemyBullet_Laser laserR;



        /// <summary>
        /// Continuous sound loops created in Initialize. Update sets their volumes every frame, and
        /// die silences them.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_rootSpin;
        MIRIZOAudioEngine.LoopingCue loopingCue_grindingLegs;
        MIRIZOAudioEngine.LoopingCue loopingCue_headTurn;
        MIRIZOAudioEngine.LoopingCue loopingCue_flapOpen;
        MIRIZOAudioEngine.LoopingCue loopingCue_turrets;



        /// <summary>
        /// The four core hitboxes. They are created with a false last argument and make up
        /// GetHitboxes_Vulnerable.
        /// </summary>
        EnemyHitbox hb_body;
        EnemyHitbox hb_front;
        EnemyHitbox hb_left;
        EnemyHitbox hb_right;
        /// <summary>
        /// Limb hitboxes, rebuilt in Initialize to THIGH_HITBOX_COUNT or LEG_HITBOX_COUNT entries
        /// and spread along each limb by positionHitboxes.
        /// </summary>
        List<EnemyHitbox> hbList_thighL = new List<EnemyHitbox>();
        List<EnemyHitbox> hbList_thighR = new List<EnemyHitbox>();
        List<EnemyHitbox> hbList_legL = new List<EnemyHitbox>();
        List<EnemyHitbox> hbList_legR = new List<EnemyHitbox>();
        /// <summary>
        /// Milliseconds since wall debris was last spawned. Debris is spawned every 32 ms in any
        /// state except Slip.
        /// </summary>
        private float fxDebrisTimer = 0f;
        /// <summary>
        /// Previous-frame angles. Update compares them with the current angles to judge spin speed
        /// for the sound loops.
        /// </summary>
        private float previousRootRotationRad;
        private float previousHeadRotationRad;
        private float previousTotalFlapRotationRad;



        /// <summary>
        /// True when the body points up. Idle phase 0 sets it from the half of the room the boss is
        /// in, and most attacks read it to decide toward which side to aim, move or spawn.
        /// </summary>
        private bool isFacingUp = true;

        /// <summary>
        /// Offsets added to Center for the root and the body. rootOffsetX comes from the idle pose,
        /// and rootOffsetY eases toward rootTargetOffsetY.
        /// </summary>
        private float rootOffsetX = 0;
        private float rootOffsetY = 0;
        /// <summary>
        /// Height that rootOffsetY eases toward. playIdleAnimation picks a new random target
        /// whenever it is reached, so attacks that want a fixed offset reassign it every frame.
        /// </summary>
        private float rootTargetOffsetY = 0;

        /// <summary>
        /// Root angle. Thigh angles are relative to the root, and leg angles are relative to their
        /// thigh; the *_FINAL properties sum them into absolute angles.
        /// </summary>
        private float rootRotationRad               = MathHelper.ToRadians(0);
        private float thighRotationRadL             = MathHelper.ToRadians(0);
        private float thighRotationRadR             = MathHelper.ToRadians(0);
        private float legRotationRadL               = MathHelper.ToRadians(0);
        private float legRotationRadR               = MathHelper.ToRadians(0);
        /// <summary>
        /// Idle pose blend between 0 and 1, moved by a random walk in playIdleAnimation.
        /// </summary>
        private float idlePosePercent = 0.5f;
        /// <summary>
        /// Absolute rotation of the body, launchers and flaps. It turns on its own, separately from
        /// rootRotationRad, which carries the limbs.
        /// </summary>
        private float bodyRotationRad               = MathHelper.ToRadians(0);

        /// <summary>
        /// Backing fields for the loaded percentages. Write through the properties so values stay
        /// clamped to 0..1.
        /// </summary>
        private float turretLoadedPercent = 0;
        /// <summary>
        /// Spin angle in degrees shared by both drawn turrets. It advances every frame in Update
        /// and is handed to launched turrets.
        /// </summary>
        private float turretRotationDeg = 0;
        /// <summary>
        /// Slip spin direction, chosen at random in Slip phase 0.
        /// </summary>
        private bool isRotatingClockwise = true;
        /// <summary>
        /// Colours of the drawn and launched turrets. Turrets phase 0 makes exactly one of the pair
        /// Yellow.
        /// </summary>
        private ReflectType turretColourL = ReflectType.Purple;
        private ReflectType turretColourR = ReflectType.Purple;

        /// <summary>
        /// Launcher extension from 0 (unloaded) to 1 (loaded). It is written through
        /// NukeLoadedPercent.
        /// </summary>
        private float nukeLoadedPercent;

        /// <summary>
        /// Launcher extension from 0 to 1. It is written through GrenadeLoadedPercent and reset to
        /// 0 as grenades spawn.
        /// </summary>
        private float grenadeLoadedPercent = 0;
        private ReflectType grenadeColour = ReflectType.Purple;

        /// <summary>
        /// Colour of the current laser or nuke. Unreflectable fades the front-flap overlay out, and
        /// any other value fades it in.
        /// </summary>
        private ReflectType Laser_ReflectType = ReflectType.Unreflectable;

        /// <summary>
        /// Flap angles in radians for the back, middle and front flaps. The right wing adds them to
        /// bodyRotationRad and the mirrored left wing subtracts them.
        /// </summary>
        private float flapRotationRadB = MathHelper.ToRadians(0);
        private float flapRotationRadM = MathHelper.ToRadians(0);
        private float flapRotationRadF = MathHelper.ToRadians(0);
        /// <summary>
        /// Overlay alpha kept as a float so small lerp steps add up. Laser_ReflectAlpha clamps it
        /// to a byte.
        /// </summary>
        private float laser_reflectAlpha = 0;
        private int laser_reflectTextureOffset = 0;



        #region Thigh Math
        /// <summary>
        /// Distance from a hip pivot to its knee. It is also the span covered by the thigh
        /// hitboxes.
        /// </summary>
        private int THIGH_LENGTH
        {
            get { return 536; }
        }
        /// <summary>
        /// Left hip pivot. It sits 300 px (75*4) left of the root centre, rotated with the root. It
        /// leaves out FlinchVector, so limbs stay put when the body flinches.
        /// </summary>
        private Vector2 thighPositionL
        {
            get { return Center + ShakeVector + new Vector2(rootOffsetX,rootOffsetY) + Vector2.Transform((new Vector2(-75,0)) * 4,
                Matrix.CreateRotationZ(rootRotationRad)
                ); }
        }
        /// <summary>
        /// Mirror of thighPositionL, 300 px to the right of the root centre.
        /// </summary>
        private Vector2 thighPositionR
        {
            get { return Center + ShakeVector + new Vector2(rootOffsetX, rootOffsetY) + Vector2.Transform((new Vector2(75, 0)) * 4,
                Matrix.CreateRotationZ(rootRotationRad)
                ); }
        }
        /// <summary>
        /// Knee point: the hip plus THIGH_LENGTH along the thigh's absolute angle. Rotating (0,-1)
        /// by -90° gives (-1,0), so with zero root and thigh rotation the left thigh points
        /// straight left.
        /// </summary>
        private Vector2 legPositionL
        {
            get { return thighPositionL + Vector2.Transform(new Vector2(0, -THIGH_LENGTH),
                Matrix.CreateRotationZ(rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL)
                ); }
        }
        /// <summary>
        /// Knee point for the right side. The +90° base makes the unrotated right thigh point
        /// straight right.
        /// </summary>
        private Vector2 legPositionR
        {
            get { return thighPositionR + Vector2.Transform(new Vector2(0, -THIGH_LENGTH),
                Matrix.CreateRotationZ(rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR)
                ); }
        }
        #endregion

        #region Leg Math
        /// <summary>
        /// Distance from a knee to the foot tip. It is also the span covered by the leg hitboxes.
        /// </summary>
        public static int LEG_LENGTH
        {
            get { return 580; }
        }
        /// <summary>
        /// Foot tip. Update uses its Y for wall debris, and Slip phase 2 uses it to detect when the
        /// whole spider has left the room.
        /// </summary>
        private Vector2 legEndPointL
        {
            get { return legPositionL + Vector2.Transform(new Vector2(0, -LEG_LENGTH),
                Matrix.CreateRotationZ(LEG_L_ROT_RAD_FINAL)
                ); }
        }
        /// <summary>
        /// Right foot tip, mirroring legEndPointL.
        /// </summary>
        private Vector2 legEndPointR
        {
            get { return legPositionR + Vector2.Transform(new Vector2(0, -LEG_LENGTH),
                Matrix.CreateRotationZ(LEG_R_ROT_RAD_FINAL)
                ); }
        }

        /// <summary>
        /// Sets the limb pose outright, with no easing. 0 is a lean with the root 80 px right and
        /// turned -8°, and 1 is the upright pose. For example, 0.5 gives rootOffsetX 40, root -4°,
        /// left thigh 15° and leg -47°, right thigh -30° and leg 74°.
        /// </summary>
        private void all_snapPosition_idle(float lerpStanceB) {
            lerpStanceB = MathHelper.Clamp(lerpStanceB, 0f, 1f);
            rootOffsetX = MathHelper.Lerp(80, 0, lerpStanceB);
            rootRotationRad =   MathHelper.ToRadians(MathHelper.Lerp(-8, 0, lerpStanceB));
            thighRotationRadL = MathHelper.ToRadians(MathHelper.Lerp(14, 16, lerpStanceB));
            legRotationRadL =   MathHelper.ToRadians(MathHelper.Lerp(-38, -56, lerpStanceB));
            thighRotationRadR = MathHelper.ToRadians(MathHelper.Lerp(-32, -28, lerpStanceB));
            legRotationRadR =   MathHelper.ToRadians(MathHelper.Lerp(82, 66, lerpStanceB));
        }
        /// <summary>
        /// Called every frame by each attack state except Slip. It nudges idlePosePercent up or
        /// down by 0.05*TimeSpeed at random, clamps it, and re-snaps the pose so the legs jitter.
        /// It also keeps the body and camera shaking and drifts rootOffsetY.
        /// </summary>
        private void playIdleAnimation(float elapsedTimeMilliseconds)
        {
            if (MIRIZOUtility.GetRandomBool())
            {
                idlePosePercent += 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            else
            {
                idlePosePercent -= 0.05f * MIRIZOTimeEngine.TimeSpeed;
            }
            idlePosePercent = MathHelper.Clamp(idlePosePercent, 0f, 1f);
            all_snapPosition_idle(idlePosePercent);
            ShakeIntensity = 8;
            Game1.Camera.Shake(12f, 0.925f);

            // Eases rootOffsetY by 7.5% of the gap, capped at 8 px, before TimeSpeed scaling. From
            // 0 with a target of 100 the step is 7.5. With a target of 200 the raw step of 15 is
            // capped to 8.
            rootOffsetY += MathHelper.Clamp(MathHelper.Lerp(rootOffsetY,rootTargetOffsetY,0.075f) - rootOffsetY, -8, 8) * MIRIZOTimeEngine.TimeSpeed;
            // Once the target is reached a new one is drawn. The range is biased upward when
            // facing up ([-128,64)) and downward otherwise ([-64,128)), since Next excludes its
            // upper bound.
            if (Math.Abs(rootOffsetY - rootTargetOffsetY) < 0.5f * MIRIZOTimeEngine.TimeSpeed) {
                int maxMove = 128;
                if (isFacingUp) {
                    rootTargetOffsetY = Game1.RandomNumber.Next(-maxMove, 64);
                }
                else {
                    rootTargetOffsetY = Game1.RandomNumber.Next(-64, maxMove);
                }
            }
        }
        /// <summary>
        /// Eases both thighs toward -45° and both legs toward 70°. Slip calls this every frame for
        /// clockwise spins, so the pose converges over time rather than snapping.
        /// </summary>
        private void legs_assumePosition_fallingStanceClockwise(float lerpAmount) {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL,  MathHelper.ToRadians(-45),lerpAmount);
            legRotationRadL =   MathHelper.Lerp(legRotationRadL,    MathHelper.ToRadians(70),lerpAmount);
            thighRotationRadR = MathHelper.Lerp(thighRotationRadR,  MathHelper.ToRadians(-45), lerpAmount);
            legRotationRadR =   MathHelper.Lerp(legRotationRadR,    MathHelper.ToRadians(70), lerpAmount);
        }
        /// <summary>
        /// Anticlockwise counterpart of the falling stance: thighs toward 45° and legs toward -70°.
        /// </summary>
        private void legs_assumePosition_fallingStanceAntiClockwise(float lerpAmount)
        {
            thighRotationRadL = MathHelper.Lerp(thighRotationRadL,  MathHelper.ToRadians(45), lerpAmount);
            legRotationRadL =   MathHelper.Lerp(legRotationRadL,    MathHelper.ToRadians(-70), lerpAmount);
            thighRotationRadR = MathHelper.Lerp(thighRotationRadR,  MathHelper.ToRadians(45), lerpAmount);
            legRotationRadR =   MathHelper.Lerp(legRotationRadR,    MathHelper.ToRadians(-70), lerpAmount);
        }
        /// <summary>
        /// Absolute thigh angle. Drawing, knee placement and thigh hitboxes all use it, so the
        /// sprites and collision stay aligned.
        /// </summary>
        private float THIGH_L_ROT_RAD_FINAL
        {
            get { return rootRotationRad - MathHelper.ToRadians(90) + thighRotationRadL; }
        }
        private float THIGH_R_ROT_RAD_FINAL
        {
            get { return rootRotationRad + MathHelper.ToRadians(90) + thighRotationRadR; }
        }
        /// <summary>
        /// Absolute leg angle: the thigh's absolute angle plus the knee bend, so legs inherit both
        /// root and thigh rotation.
        /// </summary>
        private float LEG_L_ROT_RAD_FINAL
        {
            get { return THIGH_L_ROT_RAD_FINAL + legRotationRadL; }
        }
        private float LEG_R_ROT_RAD_FINAL
        {
            get { return THIGH_R_ROT_RAD_FINAL + legRotationRadR; }
        }
        #endregion



        #region Root Calculation
        /// <summary>
        /// Anchor for the body, launchers, flaps, lasers and core hitboxes. Unlike the limb
        /// positions it includes FlinchVector.
        /// </summary>
        private Vector2 bodyPosition
        {
            get
            {
                return Center + FlinchVector + ShakeVector + new Vector2(rootOffsetX, rootOffsetY);
            }
        }
        /// <summary>
        /// Cover point 64 px (16*4) along the body's down axis.
        /// </summary>
        private Vector2 bodyCoverPosition
        {
            get
            {
                return bodyPosition + Vector2.Transform(new Vector2(0, 16) * 4,Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        #endregion
        #region Wall Turret Calculation
        /// <summary>
        /// Local distance along each turret's axis. More negative means further from the body, so
        /// loading moves a turret outward from 180 to 296 px.
        /// </summary>
        private float TURRET_Y_LOADED
        {
            get { return -296; }
        }
        private float TURRET_Y_UNLOADED
        {
            get { return -180; }
        }
        /// <summary>
        /// Clamps writes to 0..1. Callers may lerp past the ends without overshooting the sprite.
        /// </summary>
        private float TurretLoadedPercent
        {
            get { return turretLoadedPercent; }
            set
            {
                turretLoadedPercent = MathHelper.Clamp(value, 0f, 1f);
            }
        }
        /// <summary>
        /// Left turret position, on an axis turned 58.5° from the body's up direction. At 50%
        /// loaded it sits 238 px from bodyPosition.
        /// </summary>
        private Vector2 turretPositionL
        {
            get
            {
                return bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(TURRET_Y_UNLOADED,TURRET_Y_LOADED,TurretLoadedPercent)),Matrix.CreateRotationZ(bodyRotationRad - MathHelper.ToRadians(58.5f)));
            }
        }
        private Vector2 turretPositionR
        {
            get
            {
                return bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(TURRET_Y_UNLOADED, TURRET_Y_LOADED, TurretLoadedPercent)), Matrix.CreateRotationZ(bodyRotationRad + MathHelper.ToRadians(58.5f)));
            }
        }
        /// <summary>
        /// Yellow shifts the source rectangle one turret width (54 px) to the right. Every other
        /// colour uses the first frame.
        /// </summary>
        private int getTurretTextureOffsetX(ReflectType turretColour)
        {
            return (turretColour == ReflectType.Yellow ? 54 : 0);
        }
        #endregion
        #region Nuke Missile Calculation
        /// <summary>
        /// Local offsets along the body axis. NukeLoadedPercent moves the launcher between 32 and
        /// 224 px out.
        /// </summary>
        private float NUKE_Y_LOADED {
            get { return -224; }
        }
        private float NUKE_Y_UNLOADED {
            get { return -32; }
        }
        /// <summary>
        /// Clamped to 0..1. Nuke phase 2 adds 0.04*TimeSpeed per frame, so at TimeSpeed 1 the
        /// launcher is fully out after 25 frames.
        /// </summary>
        private float NukeLoadedPercent {
            get { return nukeLoadedPercent; }
            set {
                nukeLoadedPercent = MathHelper.Clamp(value, 0f, 1f);
            }
        }
        private Vector2 nukePosition
        {
            get
            {
                return bodyPosition + Vector2.Transform(new Vector2(0, MathHelper.Lerp(NUKE_Y_UNLOADED, NUKE_Y_LOADED, NukeLoadedPercent)), Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        /// <summary>
        /// Fixed 168 px (42*4) along the body's up axis. It does not move with the loaded
        /// percentage.
        /// </summary>
        private Vector2 nukeCoverPosition
        {
            get
            {
                return bodyPosition + Vector2.Transform(new Vector2(0, -42) * 4, Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        #endregion
        #region Grenade Calculation
        /// <summary>
        /// Clamped to 0..1. The three launcher positions scale it by different factors.
        /// </summary>
        private float GrenadeLoadedPercent {
            get { return grenadeLoadedPercent; }
            set {
                grenadeLoadedPercent = MathHelper.Clamp(value,0f,1f);
            }
        }
        private float GRENADE_Y_LOADED {
            get { return -256; }
        }
        private float GRENADE_Y_UNLOADED {
            get { return -160; }
        }
        /// <summary>
        /// Three launchers 72 px apart along the body. MathHelper.Lerp does not clamp, so the
        /// middle one's 1.3 factor takes it to 284.8 px out at full load (160 + 1.3*96). The right
        /// one's 0.9 factor reaches 246.4 px.
        /// </summary>
        private Vector2 grenadePositionL {
            get {
                return bodyPosition + Vector2.Transform(new Vector2(-72,MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, GrenadeLoadedPercent)), Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        private Vector2 grenadePositionM
        {
            get {
                return bodyPosition + Vector2.Transform(new Vector2(0,MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, GrenadeLoadedPercent*1.3f)), Matrix.CreateRotationZ(bodyRotationRad));
            }
        }
        private Vector2 grenadePositionR {
            get { return bodyPosition + Vector2.Transform(new Vector2(72,MathHelper.Lerp(GRENADE_Y_UNLOADED, GRENADE_Y_LOADED, GrenadeLoadedPercent*0.9f)), Matrix.CreateRotationZ(bodyRotationRad)); }
        }
        private int grenadeTextureOffsetX {
            get {
                return (grenadeColour == ReflectType.Yellow ? 34 : 0);
            }
        }
        #endregion

        #region Flap Pose Methods
        /// <summary>
        /// Each flap pose method eases all three flaps toward its own target angles by lerpAmount,
        /// then returns true once the front flap is within 1.5°*TimeSpeed of a reference angle.
        /// Callers either advance a phase on true or call again with 1 to snap. This one targets
        /// -3° for every flap.
        /// </summary>
        private bool flaps_assumePosition_default(float lerpAmount) {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB,MathHelper.ToRadians(-3), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM,MathHelper.ToRadians(-3), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF,MathHelper.ToRadians(-3), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-3)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Grenade loading pose. Its callers in Grenades ignore the return value.
        /// </summary>
        private bool flaps_assumePosition_grenadesReady(float lerpAmount) {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-4), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-9), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-14), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-10)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Pose set right after a grenade spawns. It is called with 1, so the flaps jump there at
        /// once and then ease back toward the ready pose.
        /// </summary>
        private bool flaps_assumePosition_grenadesFired(float lerpAmount) {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-5), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-14), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-22), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-10)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Closed mouth pose. Nuke phase 0 waits for its true result. Laser phase 3 also snaps to
        /// it before blending toward the open pose.
        /// </summary>
        private bool flaps_assumePosition_laserClosed(float lerpAmount) {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(0), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(6), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(11), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(11)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fully open pose. In Laser phase 3 it follows a snap to the closed pose, so the front
        /// flap ends at 11° + (-36° - 11°) * shotTimer. A fraction of 0.5 gives -12.5°.
        /// </summary>
        private bool flaps_assumePosition_laserOpen(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(-8), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(-20), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(-36), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(-36)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Flaps folded back for the turret launch. Turrets phase 1 advances when this returns
        /// true.
        /// </summary>
        private bool flaps_assumePosition_turrets(float lerpAmount)
        {
            flapRotationRadB = MathHelper.Lerp(flapRotationRadB, MathHelper.ToRadians(39), lerpAmount);
            flapRotationRadM = MathHelper.Lerp(flapRotationRadM, MathHelper.ToRadians(29), lerpAmount);
            flapRotationRadF = MathHelper.Lerp(flapRotationRadF, MathHelper.ToRadians(11), lerpAmount);
            if (Math.Abs(flapRotationRadF - MathHelper.ToRadians(11)) <= (MathHelper.ToRadians(1.5f) * MIRIZOTimeEngine.TimeSpeed))
            {
                return true;
            }
            return false;
        }
        #endregion
        #region Reflection Overlay Methods
        /// <summary>
        /// Float alpha clamped to 0..255 and cast for drawing.
        /// </summary>
        public byte Laser_ReflectAlpha {
            get {
                return (byte)MathHelper.Clamp(laser_reflectAlpha, 0f, 255f);
            }
            set {
                laser_reflectAlpha = value;
            }
        }
        /// <summary>
        /// White tinted only by the overlay alpha. Draw uses it for both front-flap overlays.
        /// </summary>
        public Color Laser_ReflectColour {
            get {
                return new Color(255, 255, 255, (int)Laser_ReflectAlpha);
            }
        }
        /// <summary>
        /// 0 for Purple and 1 for any other reflectable colour. Draw multiplies it by 48 to pick
        /// the overlay frame.
        /// </summary>
        public int Laser_ReflectTextureOffset {
            get {
                return laser_reflectTextureOffset;
            }
        }
        /// <summary>
        /// Runs once per frame after the state machine. Unreflectable fades alpha toward 0 by 40%
        /// of the gap, scaled by TimeSpeed, and any other type fades it toward 255 by 20%. From 0
        /// the alpha reads 51 and then 91.8 over two frames. The texture offset changes only while
        /// reflectable, so a fade-out keeps the last colour.
        /// </summary>
        protected void updateFakeReflectOverlays() {

            if (Laser_ReflectType == ReflectType.Unreflectable) {
                laser_reflectAlpha = MathHelper.Lerp(laser_reflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            }
            else {
                laser_reflectAlpha = MathHelper.Lerp(laser_reflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                switch (Laser_ReflectType) {
                    case ReflectType.Purple:
                        laser_reflectTextureOffset = 0; break;
                    default:
                        laser_reflectTextureOffset = 1; break;
                }
            }
        }
        #endregion



        #region Hitbox Assignment
        /// <summary>
        /// Core hitboxes hang off bodyPosition, so they follow the flinch as well as body rotation.
        /// </summary>
        private Vector2 hbBodyPosition {
            get {
                return bodyPosition;
            }
        }
        /// <summary>
        /// 196 px (49*4) along the body's up axis.
        /// </summary>
        private Vector2 hbFrontPosition {
            get {
                return hbBodyPosition + Vector2.Transform((new Vector2(0, -49)) * 4,
                    Matrix.CreateRotationZ(bodyRotationRad)
                    );
            }
        }
        /// <summary>
        /// 180 px (45*4) to the body's side. hbRightPosition mirrors it.
        /// </summary>
        private Vector2 hbLeftPosition {
            get {
                return hbBodyPosition + Vector2.Transform((new Vector2(-45, 0)) * 4,
                    Matrix.CreateRotationZ(bodyRotationRad)
                    );
            }
        }
        private Vector2 hbRightPosition {
            get {
                return hbBodyPosition + Vector2.Transform((new Vector2(45, 0)) * 4,
                    Matrix.CreateRotationZ(bodyRotationRad)
                    );
            }
        }
        #endregion


        /// <summary>
        /// Called after base.Update each frame so hitboxes match this frame's pose. Limb hitbox i
        /// sits at fraction i/(count-1) along its limb, so the first is at the pivot and the last
        /// at the far end. With 6 thigh boxes the spacing is 536/5 = 107.2 px, and with 7 leg boxes
        /// it is 580/6 ≈ 96.7 px.
        /// </summary>
        private void positionHitboxes()
        {
            hb_body.Teleport(hbBodyPosition);
            hb_front.Teleport(hbFrontPosition);
            hb_left.Teleport(hbLeftPosition);
            hb_right.Teleport(hbRightPosition);

            for (int i = 0; i < hbList_thighL.Count; i++)
            {
                hbList_thighL[i].Teleport(thighPositionL + Vector2.Transform(new Vector2(0, -MathHelper.Lerp(0, THIGH_LENGTH, (float)i / (float)(THIGH_HITBOX_COUNT - 1))), Matrix.CreateRotationZ(THIGH_L_ROT_RAD_FINAL)));
            }
            for (int i = 0; i < hbList_thighR.Count; i++)
            {
                hbList_thighR[i].Teleport(thighPositionR + Vector2.Transform(new Vector2(0, -MathHelper.Lerp(0, THIGH_LENGTH, (float)i / (float)(THIGH_HITBOX_COUNT - 1))), Matrix.CreateRotationZ(THIGH_R_ROT_RAD_FINAL)));
            }
            for (int i = 0; i < hbList_legL.Count; i++)
            {
                hbList_legL[i].Teleport(legPositionL + Vector2.Transform(new Vector2(0, -MathHelper.Lerp(0, LEG_LENGTH, (float)i / (float)(LEG_HITBOX_COUNT - 1))), Matrix.CreateRotationZ(LEG_L_ROT_RAD_FINAL)));
            }
            for (int i = 0; i < hbList_legR.Count; i++)
            {
                hbList_legR[i].Teleport(legPositionR + Vector2.Transform(new Vector2(0, -MathHelper.Lerp(0, LEG_LENGTH, (float)i / (float)(LEG_HITBOX_COUNT - 1))), Matrix.CreateRotationZ(LEG_R_ROT_RAD_FINAL)));
            }
        }
        /// <summary>
        /// Builds a new list on each call: the four core boxes, then left and right legs, then left
        /// and right thighs.
        /// </summary>
        public List<EnemyHitbox> GetAllHitboxes()
        {
            List<EnemyHitbox> all = new List<EnemyHitbox>();
            all.Add(hb_body);
            all.Add(hb_front);
            all.Add(hb_left);
            all.Add(hb_right);
            foreach (EnemyHitbox hb in hbList_legL)
            {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_legR)
            {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_thighL)
            {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_thighR)
            {
                all.Add(hb);
            }
            return all;
        }
        /// <summary>
        /// The four core boxes only, all made with a false last argument in Initialize.
        /// </summary>
        public List<EnemyHitbox> GetHitboxes_Vulnerable() {
            List<EnemyHitbox> all = new List<EnemyHitbox>();
            all.Add(hb_body);
            all.Add(hb_front);
            all.Add(hb_left);
            all.Add(hb_right);
            return all;
        }
        /// <summary>
        /// Every limb box, all made with a true last argument in Initialize.
        /// </summary>
        public List<EnemyHitbox> GetHitboxes_Invincible() {
            List<EnemyHitbox> all = new List<EnemyHitbox>();
            foreach (EnemyHitbox hb in hbList_legL) {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_legR) {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_thighL) {
                all.Add(hb);
            }
            foreach (EnemyHitbox hb in hbList_thighR) {
                all.Add(hb);
            }
            return all;
        }

        /// <summary>
        /// Scales from 0 at full health to 255 at zero health. Half of 3200 health gives (1 -
        /// 0.5)*255 = 127.5, truncated to 127.
        /// </summary>
        private byte RedCoreAlpha {
            get {
                return (byte)((1 - ((float)Health / (float)MaxHealth)) * 255);
            }
        }



        /// <summary>
        /// Sets size and turns off tile and entity collisions; the boss is placed only by its own
        /// Center and offsets. Health and damage come from the difficulty tables, with health times
        /// the boss modifier, and Initialize computes them again.
        /// </summary>
        public B_SpiderCoreII()
			: base()
		{
            Width = 128;
            Height = 128;
            weight = 0.0f;
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            ignoreAllCollisions = true; 
            collidesWithEntities = false;
            collidesWithTiles = false;
            pointWorth = Enemy.PointWorth_Boss;
		}
        /// <summary>
        /// Loads the sheet before the base content so Draw can use it.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_spiderCore");
            base.loadContent();
        }
        /// <summary>
        /// Turns on every hitbox before the base activation. The hitboxes exist only after
        /// Initialize.
        /// </summary>
        public override void Activate()
        {
            hb_body.Activate();
            hb_front.Activate();
            hb_left.Activate();
            hb_right.Activate();
            foreach (EnemyHitbox hb in hbList_legL) {
                hb.Activate();
            }
            foreach (EnemyHitbox hb in hbList_legR) {
                hb.Activate();
            }
            foreach (EnemyHitbox hb in hbList_thighL) {
                hb.Activate();
            }
            foreach (EnemyHitbox hb in hbList_thighR) {
                hb.Activate();
            }
            base.Activate();
        }
        /// <summary>
        /// Turns every hitbox off before the base deactivation.
        /// </summary>
        public override void Deactivate()
        {
            hb_body.Deactivate();
            hb_front.Deactivate();
            hb_left.Deactivate();
            hb_right.Deactivate();
            foreach (EnemyHitbox hb in hbList_legL) {
                hb.Deactivate();
            }
            foreach (EnemyHitbox hb in hbList_legR) {
                hb.Deactivate();
            }
            foreach (EnemyHitbox hb in hbList_thighL) {
                hb.Deactivate();
            }
            foreach (EnemyHitbox hb in hbList_thighR) {
                hb.Deactivate();
            }
            base.Deactivate();
        }
        /// <summary>
        /// Writes a pose directly, including the center field, with no easing and no change of
        /// state.
        /// </summary>
        public void SetAnimations(Vector2 center, float thighRotRadL, float thighRotRadR, float legRotRadL, float legRotRadR, float rootRotRad, float bodyRotRad)
        {
            this.center = center;
            thighRotationRadL = thighRotRadL;
            thighRotationRadR = thighRotRadR;
            legRotationRadL = legRotRadL;
            legRotationRadR = legRotRadR;
            rootRotationRad = rootRotRad;
            bodyRotationRad = bodyRotRad;
        }
		/// <summary>
		/// Builds or rebuilds everything Update and Draw depend on, then resets pose, launchers and
		/// state history. It clears the limb lists before refilling them, so calling it again
		/// replaces the hitboxes rather than adding more.
		/// </summary>
		public override void Initialize()
		{
            loopingCue_rootSpin = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Body Spin Loop", 0f, 0f);
            loopingCue_grindingLegs = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Hands Grind on Walls", 1f, 0f);
            loopingCue_headTurn = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Head Turn Loop", 0f, 0f);
            loopingCue_flapOpen = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Mouth open loop", 0f, 0f);
            loopingCue_turrets = MIRIZOAudioEngine.CreateLoopingCue("Spider Core Drone Spin Loop", 0f, 0f);

            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            // Core hitboxes are made with false and limb hitboxes with true. The two getters below
            // split them by that same grouping.
            hb_body = MIRIZOEntityEngine.Make_EnemyHitbox(450, 450, this, false);
            hb_front = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this, false);
            hb_left = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this, false);
            hb_right = MIRIZOEntityEngine.Make_EnemyHitbox(200, 200, this, false);
            hbList_thighL.Clear();
            hbList_thighR.Clear();
            for (int i = 0; i < THIGH_HITBOX_COUNT; i++) {
                hbList_thighL.Add(MIRIZOEntityEngine.Make_EnemyHitbox(128,128,this,true));
                hbList_thighR.Add(MIRIZOEntityEngine.Make_EnemyHitbox(128,128,this,true));
            }
            hbList_legL.Clear();
            hbList_legR.Clear();
            for (int i = 0; i < LEG_HITBOX_COUNT; i++) {
                hbList_legL.Add(MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true));
                hbList_legR.Add(MIRIZOEntityEngine.Make_EnemyHitbox(100, 100, this, true));
            }

            // Both lasers start at zero and are aimed each frame in the Laser state. Only laserR
            // is given audio.
            laserR = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero,Vector2.Zero);
            laserL = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero,Vector2.Zero);
            laserR.SetAudio("Semi Core Lazer Load Loop", "Spider Core LazerLoop", "Semi Core Lazer cool down loop");


            NukeLoadedPercent = 0f;
            GrenadeLoadedPercent = 0f;
            TurretLoadedPercent = 0f;
            rootOffsetY = 0f;
            rootTargetOffsetY = 0f;
            // A lerp amount of 1 snaps the flaps to the default pose. The idle blend of 0.5 gives
            // the midway stance.
            flaps_assumePosition_default(1.0f);
            all_snapPosition_idle(0.5f);
            bodyRotationRad = 0f;
            isFacingUp = true;
            ReflectType = ReflectType.Unreflectable;
            Laser_ReflectType = ReflectType.Unreflectable;

            // The setter resets phase and timer only when the state changes. If the boss is
            // already Idle nothing is reset, so the lines below clear them explicitly.
            BossState = SpiderState.Idle;
            attackPhase = 0;
            attackTimer = 0f;
            shotTimer = 0f;
            shotCounter = 0;
            // With both history slots set to Slip, the first Idle pick uses the range that leaves
            // Slip out.
            pastBossStates[0] = (int)SpiderState.Slip;
            pastBossStates[1] = (int)SpiderState.Slip;

            base.Initialize();
		}







        /// <summary>
        /// Entering a different state zeroes attackTimer and attackPhase, so each state starts at
        /// phase 0. Assigning the current state again keeps its progress.
        /// </summary>
        private SpiderState BossState {
            get {
                return bossState;
            }
            set {
                if (bossState != value) {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        /// <summary>
        /// Returns the state picked twice in a row, or Idle when the last two picks differ. Idle
        /// never falls in the ranges Update draws from, so that case excludes nothing.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (pastBossStates[0] == pastBossStates[1]) {
                    return pastBossStates[0];
                }
                return (int)SpiderState.Idle;
            }
        }
        private SpiderState LastBossState
        {
            get
            {
                return (SpiderState)pastBossStates[0];
            }
        }
        /// <summary>
        /// maxState is inclusive because of the +1. Without repeats it makes up to 32 draws looking
        /// for a state other than the last pick; seeding chosenState with LastBossState forces at
        /// least one draw, and if all 32 match the repeat is kept. With repeats it redraws while
        /// the pick equals StaleBossState. Every pick is then shifted into the history.
        /// </summary>
        private SpiderState GetRandomBossState(int minState,int maxState,bool allowRepeats)
        {
            SpiderState chosenState = LastBossState;
            if (allowRepeats) {
                chosenState = (SpiderState)Game1.RandomNumber.Next(minState, maxState+1);
                while ((int)chosenState == StaleBossState)
                {
                    chosenState = (SpiderState)Game1.RandomNumber.Next(minState, maxState+1);
                }
            }
            else {
                for (int i = 32; (chosenState == LastBossState && i > 0); i--)
                {
                    chosenState = (SpiderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)chosenState;
            return chosenState;
        }









        #region Set Confrontation
        /// <summary>
        /// Band 750 px beyond the room. Idle treats a centre at or past it as coming from
        /// off-screen, and Slip ends once the feet pass it.
        /// </summary>
        private float OFFSCREEN_Y_POSITION_MIN {
            get {
                return (BossRoom_MinY-750);
            }
        }
        private float OFFSCREEN_Y_POSITION_MAX {
            get {
                return (BossRoom_MaxY + 750);
            }
        }
        /// <summary>
        /// Resting heights for Idle, 96 px beyond the room's top or bottom edge.
        /// </summary>
        private float IDLE_Y_POSITION_MIN {
            get {
                return (BossRoom_MinY - 96);
            }
        }
        private float IDLE_Y_POSITION_MAX {
            get {
                return (BossRoom_MaxY + 96);
            }
        }
        /// <summary>
        /// Parks the boss centred horizontally at OFFSCREEN_Y_POSITION_MIN. The first Idle pass
        /// then takes the hard-reset branch, faces down because it is above the room centre, and
        /// slides in to IDLE_Y_POSITION_MIN.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            center.X = BossRoom_CenterX;
            center.Y = OFFSCREEN_Y_POSITION_MIN;
        }
        #endregion

        /// <summary>
        /// Left beam origin, pivoting with the front flap. The direction subtracts 11°, so at the
        /// closed front-flap angle of 11° the beam points straight along the body. Opening to -36°
        /// swings it 47° one way, while laserR_Direction swings the other way, so the beams fan
        /// apart symmetrically.
        /// </summary>
        private Vector2 laserL_Origin {
            get {
                return bodyPosition + Vector2.Transform(new Vector2(-26, -89)*4,Matrix.CreateRotationZ(bodyRotationRad + flapRotationRadF));
            }
        }
        private Vector2 laserL_Direction {
            get {
                return Vector2.Transform(new Vector2(0,-1), Matrix.CreateRotationZ(bodyRotationRad + flapRotationRadF - MathHelper.ToRadians(11)));
            }
        }
        private Vector2 laserR_Origin {
            get {
                return bodyPosition + Vector2.Transform(new Vector2(26, -89) * 4, Matrix.CreateRotationZ(bodyRotationRad - flapRotationRadF));
            }
        }
        private Vector2 laserR_Direction {
            get {
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad - flapRotationRadF + MathHelper.ToRadians(11)));
            }
        }
        /// <summary>
        /// Hitbox counts per thigh and per leg. positionHitboxes divides by count-1, so each count
        /// must be at least 2.
        /// </summary>
        private int THIGH_HITBOX_COUNT
        {
            get 
            {
                return 6;
            }
        }
        private int LEG_HITBOX_COUNT
        {
            get 
            {
                return 7;
            }
        }
        /// <summary>
        /// Static helper Update uses at both walls. It places one particle near the contact point,
        /// then one chunk particle whose sprite is chosen by GetRandomBool(30). The chunk's
        /// horizontal velocity is mirrored for the right wall so the two sides spray as mirror
        /// images.
        /// </summary>
        public static void MakeParticle_Debris(Vector2 particleCenter, bool isLeftLeg) {
            particleCenter = particleCenter + (MIRIZOUtility.GetRandomVector2() * 32);
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter,
                MIRIZOUtility.GetRandomVector2(-10,10) * 10,
                0.5f, 
                new Rectangle(544,235,26,26), 
                null, 
                Color.White, 
                (byte)224,
                4, 
                MathHelper.ToRadians(Game1.RandomNumber.Next(0,360)), 
                (float)Game1.RandomNumber.Next(-5,6), 
                5, 
                1.01f, 
                16, 
                5, 
                true, 
                0, 
                -1,
                false,
                false
                );
            // The spread velocity is shared by both chunk variants. Only its X sign depends on the
            // side.
            Vector2 spreadVelocity = MIRIZOUtility.GetRandomVector2(10, 30) * Game1.RandomNumber.Next(8, 16);
            if (!isLeftLeg) {
                spreadVelocity.X *= -1;
            }
            if (MIRIZOUtility.GetRandomBool(30)) {
                MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter,
                    spreadVelocity,
                    1.0f,
                    new Rectangle(610, 208, 24, 24),
                    null,
                    Color.White,
                    (byte)255,
                    0,
                    0,
                    0,
                    4,
                    1.0f,
                    Game1.RandomNumber.Next(10,20),
                    3,
                    false,
                    0,
                    500
                    );
            }
            else {
                MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter,
                    spreadVelocity,
                    1.0f,
                    new Rectangle(610 + (Game1.RandomNumber.Next(0,4) * 24), 184, 24, 24),
                    null,
                    Color.White,
                    (byte)255,
                    0,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    (float)Game1.RandomNumber.Next(-5,6),
                    4,
                    1.0f,
                    1,
                    0,
                    false,
                    0,
                    500
                    );
            }
        }








        /// <summary>
        /// Order per frame: sound loops from last-frame deltas, the state machine, base.Update,
        /// hitbox placement, overlay fade, then turret spin. The hitboxes and overlay therefore
        /// reflect the pose the switch just produced.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {

            #region Sound Updating
            // Per-frame change of root angle in radians. At TimeSpeed 1 a change above 4° sets
            // full volume. ToDegrees(...)*5 is passed on, so a 5° change passes 25.
            float rootSpinDeg = Math.Abs(previousRootRotationRad - rootRotationRad);
            if (rootSpinDeg > MathHelper.ToRadians(4f) * MIRIZOTimeEngine.TimeSpeed) {
                loopingCue_rootSpin.Volume = 1f;
            }
            else {
                // Below the threshold the volume decays by 7.5% per frame toward 0. This step is
                // not scaled by TimeSpeed.
                loopingCue_rootSpin.Volume = MathHelper.Lerp(loopingCue_rootSpin.Volume, 0f, 0.075f);
            }
            loopingCue_rootSpin.Update(Center,MathHelper.ToDegrees(rootSpinDeg) * 5,loopingCue_rootSpin.Volume,15f);
            previousRootRotationRad = rootRotationRad;

            // The legs grind on the walls in every state except Slip. Every 32 ms a pair of debris
            // bursts is placed at the left and right room walls, 48 px below each foot tip.
            if (BossState != SpiderState.Slip) {
                loopingCue_grindingLegs.Volume = 1f;
                fxDebrisTimer += elapsedTimeMilliseconds;
                if (fxDebrisTimer >= 32) {
                    MakeParticle_Debris(new Vector2(BossRoom_MinX,legEndPointL.Y + 48),true);
                    MakeParticle_Debris(new Vector2(BossRoom_MaxX,legEndPointR.Y + 48),false);
                    fxDebrisTimer = 0;
                }
            }
            else {
                loopingCue_grindingLegs.Volume = 0f;
                fxDebrisTimer = 0;
            }
            loopingCue_grindingLegs.Update(Center, 0f, loopingCue_grindingLegs.Volume, 15f);

            // Same scheme as the root spin, with a 1° threshold on body rotation.
            float headSpinDeg = Math.Abs(previousHeadRotationRad - bodyRotationRad);
            if (headSpinDeg > MathHelper.ToRadians(1f) * MIRIZOTimeEngine.TimeSpeed) {
                loopingCue_headTurn.Volume = 1f;
            }
            else {
                loopingCue_headTurn.Volume = MathHelper.Lerp(loopingCue_headTurn.Volume,0f,0.075f);
            }
            loopingCue_headTurn.Update(Center, MathHelper.ToDegrees(headSpinDeg) * 5, loopingCue_headTurn.Volume, 15f);
            previousHeadRotationRad = bodyRotationRad;

            // The loop plays only while the summed flap angle is decreasing, that is, while the
            // flaps move toward the more negative open poses. It cuts off at once otherwise.
            float totalFlapRotationRad = flapRotationRadB + flapRotationRadM + flapRotationRadF;
            if (totalFlapRotationRad < previousTotalFlapRotationRad) {
                loopingCue_flapOpen.Volume = 1f;
            }
            else {
                loopingCue_flapOpen.Volume = 0f;
            }
            loopingCue_flapOpen.Update(Center,0f,loopingCue_flapOpen.Volume,15f);
            previousTotalFlapRotationRad = totalFlapRotationRad;

            // The sound point starts at the camera centre and moves halfway toward each active
            // turret in turn. With two turrets A and B it ends at C/4 + A/4 + B/2, so later
            // turrets weigh more.
            Vector2 turretSoundPosition = Game1.Camera.Center;
            if (MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_WallTurret>().Count > 0) {
                foreach (B_SpiderCoreII_WallTurret turret in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_WallTurret>())
                {
                    turretSoundPosition = Vector2.Lerp(turretSoundPosition, turret.Center, 0.5f);
                }
                loopingCue_turrets.Volume = 1f;
            }
            else {
                loopingCue_turrets.Volume = 0f;
            }
            loopingCue_turrets.Update(turretSoundPosition, 0f, loopingCue_turrets.Volume, 15f);
            #endregion

            switch (BossState)
            {
                #region Idle
                // Every state but Nuke and Slip turns the body toward straight up or down with
                // this blend. The blend lerps direction vectors by 8% per frame, not angles.
                case SpiderState.Idle:
                    {
                        playIdleAnimation(elapsedTimeMilliseconds);
                        flaps_assumePosition_default(0.1f * MIRIZOTimeEngine.TimeSpeed);
                        Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                        Vector2 facingDirection = new Vector2(0, 1);
                        if (isFacingUp) {
                            facingDirection.Y = -facingDirection.Y;
                        }
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));



                        // Runs for one frame on each Idle entry. It picks the facing from the room
                        // half, so the boss settles at the nearer wall and faces into the room.
                        if (attackPhase == 0)
                        {
                            if (Center.Y < BossRoom_CenterY) {
                                isFacingUp = false;
                            }
                            else {
                                isFacingUp = true;
                            }

                            // Coming from off-screen (start of fight or end of Slip), the pose,
                            // offsets and rotation snap so the spider lands on the wall fully
                            // formed, with an impact shake and sound.
                            if (center.Y <= OFFSCREEN_Y_POSITION_MIN || center.Y >= OFFSCREEN_Y_POSITION_MAX)
                            {
                                MIRIZOStyleEngine.Persist();
                                #region Reset Hard
                                rootOffsetY = 0;
                                flaps_assumePosition_default(0.5f);
                                all_snapPosition_idle(0.5f);
                                if (isFacingUp) {
                                    bodyRotationRad = 0f;
                                }
                                else {
                                    bodyRotationRad = MathHelper.ToRadians(180);
                                }
                                Game1.Camera.Shake(32f,0.975f);
                                MIRIZOAudioEngine.PlaySound("Spider Core Hands Hit Wall", new Vector2(BossRoom_CenterX,MathHelper.Clamp(Center.Y,OFFSCREEN_Y_POSITION_MIN,OFFSCREEN_Y_POSITION_MAX)), 1f, -99, true);
                                #endregion
                            }
                            #region Reset Soft
                            // The soft reset runs on every Idle entry. It retracts all launchers,
                            // clears both colours and stops both lasers at once.
                            NukeLoadedPercent = 0f;
                            GrenadeLoadedPercent = 0f;
                            TurretLoadedPercent = 0f;
                            ReflectType = ReflectType.Unreflectable;
                            Laser_ReflectType = ReflectType.Unreflectable;
                            rootTargetOffsetY = 0f;
                            // Pulls a Slip parking position of ±7500 back to the ±750 band, so the
                            // phase 1 slide starts just past the room.
                            center.Y = MathHelper.Clamp(Center.Y,OFFSCREEN_Y_POSITION_MIN,OFFSCREEN_Y_POSITION_MAX);
                            laserL.ForceStopImmediate();
                            laserR.ForceStopImmediate();
                            #endregion
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            // Slides toward the resting height of the wall it faces. The step is
                            // 7.5% of the gap capped at _idleSlideSpeed; a 654 px gap gives 49.05,
                            // capped to 16 at the first difficulty. It snaps once within 4 px.
                            float moveToY = IDLE_Y_POSITION_MAX;
                            if (isFacingUp == false) {
                                moveToY = IDLE_Y_POSITION_MIN;
                            }
                            center.Y += MathHelper.Clamp(MathHelper.Lerp(Center.Y, moveToY, 0.075f) - Center.Y, -MIRIZODifficultyEngine.GetValue(_idleSlideSpeed), MIRIZODifficultyEngine.GetValue(_idleSlideSpeed)) * MIRIZOTimeEngine.TimeSpeed;
                            if (Math.Abs(center.Y - moveToY) <= 4 * MIRIZOTimeEngine.TimeSpeed) {
                                center.Y = moveToY;
                                attackPhase++;
                                attackTimer = 0f;
                            }
                            else {
                                MIRIZOStyleEngine.Persist();
                            }
                        }
                        else
                        {
                            // After the cooldown it picks an attack. When Slip is in either
                            // history slot the range leaves Slip out, so at least two other
                            // attacks come between picked Slips.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                            {
                                if (pastBossStates[0] == (int)SpiderState.Slip || pastBossStates[1] == (int)SpiderState.Slip) {
                                    BossState = GetRandomBossState((int)SpiderState.Grenades,(int)SpiderState.Turrets, false);
                                }
                                else {
                                    BossState = GetRandomBossState((int)SpiderState.Grenades, (int)SpiderState.Slip, false);
                                }
                            }
                        }
                        break;
                    }
                #endregion
                #region Grenades
                // Phases: 0 chooses a colour, 1 loads the launchers, 2 fires the waves, 3 waits
                // for every grenade to report ready and then triggers them, and the last phase
                // cools down.
                case SpiderState.Grenades:
                    {
                        playIdleAnimation(elapsedTimeMilliseconds);
                        Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                        Vector2 facingDirection = new Vector2(0, 1);
                        if (isFacingUp) {
                            facingDirection.Y = -facingDirection.Y;
                        }
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));



                        if (attackPhase == 0)
                        {
                            #region Set Bullet Colour
                            grenadeColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                grenadeColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            #endregion
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            flaps_assumePosition_grenadesReady(0.2f * MIRIZOTimeEngine.TimeSpeed);
                            GrenadeLoadedPercent = MathHelper.Lerp(GrenadeLoadedPercent, 1f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadeWarmup))
                            {
                                // Presetting shotTimer past any wave cooldown makes the first wave
                                // fire on the next frame.
                                shotTimer = 9999;
                                shotCounter = MIRIZODifficultyEngine.GetValue(_grenadeWaveCount);
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            flaps_assumePosition_grenadesReady(0.2f * MIRIZOTimeEngine.TimeSpeed);
                            GrenadeLoadedPercent = MathHelper.Lerp(GrenadeLoadedPercent, 1f, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_grenadeWaveCooldown))
                            {
                                Vector2 warnMeeteur = Vector2.Zero; // where warning happens.
                                for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_grenadesPerWave); i++)
                                {
                                    #region set asteroid colour
                                    // Each grenade picks its own colour. It matches the player
                                    // unless the difficulty's unreflectable chance switches it to
                                    // the opposite one.
                                    ReflectType asteroidColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                        asteroidColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }
                                    #endregion
                                    #region Find Target Pos
                                    // Aim point starts in the horizontal centre, 35% of the way
                                    // down the room when facing up and 65% when facing down.
                                    warnMeeteur.X = BossRoom_CenterX;
                                    if (isFacingUp == false) {
                                        warnMeeteur.Y = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.65f);
                                    }
                                    else {
                                        warnMeeteur.Y = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f);
                                    }
                                    // Adds a random offset whose length is between 10% and 30% of
                                    // the room width, stretched 1.25 times horizontally. It is
                                    // then kept at least 64 px inside the side walls.
                                    warnMeeteur += (MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next((int)(BossRoom_Width * 0.1f), (int)(BossRoom_Width * 0.3f))) * new Vector2(1.25f, 1f);
                                    warnMeeteur.X = MathHelper.Clamp(warnMeeteur.X, BossRoom_MinX + 64, BossRoom_MaxX - 64);
                                    if (isFacingUp == false) {
                                        warnMeeteur.Y = MathHelper.Clamp(warnMeeteur.Y, MaxY + 640, BossRoom_MaxY - 192);
                                    }
                                    else {
                                        warnMeeteur.Y = MathHelper.Clamp(warnMeeteur.Y, BossRoom_MinY + 192, MinY - 640);
                                    }
                                    #endregion
                                    #region Make Em Asteroid
                                    // Spawns at the middle launcher with a sideways jitter of -80
                                    // to 79 px along the body axis. Each grenade also receives the
                                    // aim point, its colour, the body angle in degrees and this
                                    // boss.
                                    B_SpiderCoreII_Grenade asteroid = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_Grenade>(grenadePositionM + Vector2.Transform(new Vector2(Game1.RandomNumber.Next(-80,80), 0), Matrix.CreateRotationZ(bodyRotationRad)), Vector2.Zero);
                                    asteroid.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    asteroid.SetParameters(warnMeeteur,asteroidColour,MathHelper.ToDegrees(bodyRotationRad),this);
                                    // Runs for every grenade in the wave. After the first one the
                                    // launcher is already at 0, so later grenades spawn from the
                                    // unloaded position.
                                    flaps_assumePosition_grenadesFired(1f);
                                    GrenadeLoadedPercent = 0;
                                    #endregion
                                }
                                MIRIZOAudioEngine.PlaySound("Spider Core Release Bomb", Center, 1f, -99, false);
                                Game1.Camera.Shake(32f, 0.95f);
                                shotTimer = 0f;
                                shotCounter--;
                            }
                            // Checked every frame. Phase 1 sets shotCounter to at least the wave
                            // count, so the phase lasts until the final wave has fired.
                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            // When no grenades are active the check passes at once. Otherwise it
                            // waits for all active grenades to be ready, then triggers each with
                            // its own random delay from 0 up to (but not including)
                            // _grenadeExtraWaitTimeMax.
                            flaps_assumePosition_grenadesReady(0.1f * MIRIZOTimeEngine.TimeSpeed);
                            bool allReady = true;
                            foreach (B_SpiderCoreII_Grenade asteroid in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Grenade>()) {
                                if (asteroid.IsReady == false) {
                                    allReady = false;
                                    break;
                                }
                            }
                            if (allReady) {
                                foreach (B_SpiderCoreII_Grenade asteroid in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Grenade>()) {
                                    asteroid.Trigger(Game1.RandomNumber.Next(0,MIRIZODifficultyEngine.GetValue(_grenadeExtraWaitTimeMax)));
                                }
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Cooldown after the trigger. The grenades detonate on their own
                            // delays while the boss waits.
                            flaps_assumePosition_default(0.075f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadeCooldown))
                            {
                                BossState = SpiderState.Idle;
                            }
                        }
                        break;
                    }
                #endregion
                #region Turrets
                // Phases: 0 colours the pair, 1 loads the turrets and folds the flaps, 2 warns
                // with rising shake and then launches, and the last phase cools down.
                case SpiderState.Turrets:
                    {
                        playIdleAnimation(elapsedTimeMilliseconds);
                        Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                        Vector2 facingDirection = new Vector2(0, 1);
                        if (isFacingUp) {
                            facingDirection.Y = -facingDirection.Y;
                        }
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));



                        if (attackPhase == 0)
                        {

                            #region Determine Turret Colours
                            // Exactly one turret becomes Yellow and the other stays Purple, chosen
                            // at random.
                            turretColourL = ReflectType.Purple;
                            turretColourR = ReflectType.Purple;
                            if (MIRIZOUtility.GetRandomBool()) {
                                turretColourL = ReflectType.Yellow;
                            }
                            else {
                                turretColourR = ReflectType.Yellow;
                            }
                            #endregion
                            MIRIZOAudioEngine.PlaySound("Spider Core Mouth Close", Center, 1f, -99, true);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            // Holds the root at zero offset while loading. playIdleAnimation would
                            // otherwise keep picking random heights.
                            rootTargetOffsetY = 0f;
                            TurretLoadedPercent = MathHelper.Lerp(TurretLoadedPercent, 1f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (flaps_assumePosition_turrets(0.15f * MIRIZOTimeEngine.TimeSpeed)) {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            TurretLoadedPercent = MathHelper.Lerp(TurretLoadedPercent, 1f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            flaps_assumePosition_turrets(0.15f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake grows linearly to 48 over the warning. Halfway through, it is
                            // 24.
                            ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(_turretWarning)) * 48;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_turretWarning))
                            {
                                #region Determine Turret Directions
                                // The two turrets always turn in opposite directions. Their start
                                // angle is the body angle ± the shared spin angle, the same
                                // expressions Draw uses, so each launched turret starts at the
                                // angle just drawn.
                                bool leftSidePointsCCW = (MIRIZOUtility.GetRandomBool());
                                #endregion
                                #region Create Turrets
                                B_SpiderCoreII_WallTurret turretL = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_WallTurret>(turretPositionL, Vector2.Zero);
                                turretL.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                turretL.SetParameters(turretColourL, leftSidePointsCCW, bodyRotationRad + MathHelper.ToRadians(turretRotationDeg));

                                B_SpiderCoreII_WallTurret turretR = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_WallTurret>(turretPositionR, Vector2.Zero);
                                turretR.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                turretR.SetParameters(turretColourR, (!leftSidePointsCCW), bodyRotationRad - MathHelper.ToRadians(turretRotationDeg));
                                #endregion
                                Game1.Camera.Shake(50f, 0.95f);
                                TurretLoadedPercent = 0;
                                MIRIZOAudioEngine.PlaySound("Spider Core Launch Drones", Center, 1f, -99, true);
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Once the default pose is close, it is snapped exactly.
                            if (flaps_assumePosition_default(0.1f * MIRIZOTimeEngine.TimeSpeed)) {
                                flaps_assumePosition_default(1f);
                            }
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_turretCooldown))
                            {
                                BossState = SpiderState.Idle;
                            }
                        }
                        break;
                    }
                #endregion
                #region Nuke
                // Phases: 0 closes the mouth, 1 picks a colour and target after 200 ms, 2 aims and
                // charges, then fires, 3 waits until no nuke is active, 4 spawns the rock burst,
                // and the last phase turns back and cools down.
                case SpiderState.Nuke:
                    {
                        playIdleAnimation(elapsedTimeMilliseconds);



                        if (attackPhase == 0)
                        {
                            #region Open Mouth
                            // attackTimer starts at 0 on entry, so setting it to 1 lets the sound
                            // play only on the first frame of this phase.
                            if (attackTimer <= 0f) {
                                attackTimer = 1f;
                                MIRIZOAudioEngine.PlaySound("Spider Core Mouth Close", Center, 1f, -99, true);
                            }
                            // Pushes the root 64 px toward the facing side: up (-64) when facing
                            // up. The value is written every frame, overriding the random target
                            // playIdleAnimation keeps choosing.
                            rootTargetOffsetY = 64f;
                            if (isFacingUp) {
                                rootTargetOffsetY = -64f;
                            }
                            if (flaps_assumePosition_laserClosed(0.6f * MIRIZOTimeEngine.TimeSpeed)) {
                                flaps_assumePosition_laserClosed(1f);
                                Game1.Camera.Shake(32f, 0.925f);
                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 1)
                        {
                            #region Determine Missile Colour
                            rootTargetOffsetY = 64f;
                            if (isFacingUp) {
                                rootTargetOffsetY = -64f;
                            }
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 200)
                            {
                                #region Set Missile Colour
                                // The colour matches the player unless the unreflectable chance
                                // switches it. It is copied into Laser_ReflectType so the
                                // front-flap overlay fades in, and into
                                // GetNewPlayerTarget_MatchingReflectType, which sets the
                                // PlayerTarget that phase 2 aims at.
                                ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                    ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                #endregion
                                #region Lock Missile on Player
                                Laser_ReflectType = ReflectType;
                                GetNewPlayerTarget_MatchingReflectType(ReflectType);
                                #endregion
                                // Warning effect 240 px along the body's up axis, where the nuke
                                // will emerge.
                                makeParticle_ReflectWarning(bodyPosition + Vector2.Transform(new Vector2(0, -240), Matrix.CreateRotationZ(bodyRotationRad)), 3f, ReflectType);
                                if (ReflectType == ReflectType.Yellow) {
                                    MIRIZOAudioEngine.PlaySound("Spider Core Missile Warn", Center, 1f, -99, true);
                                }
                                else {
                                    MIRIZOAudioEngine.PlaySound("Spider Core Pink Missile Warn", Center, 1f, -99, true);
                                }
                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else if (attackPhase == 2)
                        {
                            #region Face Player
                            rootTargetOffsetY = 64f;
                            if (isFacingUp) {
                                rootTargetOffsetY = -64f;
                            }
                            Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                            // Turns the body toward PlayerTarget by 7.5% of the direction-vector
                            // gap per frame. The nuke launches along whatever angle this has
                            // reached.
                            Vector2 facingDirection = MIRIZOUtility.NormalizedVectorFacingTarget(Center,PlayerTarget.Center);
                            bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.075f * MIRIZOTimeEngine.TimeSpeed));
                            #endregion
                            flaps_assumePosition_laserOpen(0.2f * MIRIZOTimeEngine.TimeSpeed);
                            NukeLoadedPercent += 0.04f * MIRIZOTimeEngine.TimeSpeed;
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake grows linearly to 40 over the warm-up.
                            ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(_nukeWarmup)) * 40;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeWarmup))
                            {
                                // The nuke leaves the launcher tip with speed _nukeHalfSpeed along
                                // the body's up axis (23 at the first difficulty). It gets this
                                // boss as parent and the chosen colour.
                                B_SpiderCoreII_Nuke nuke = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_Nuke>(nukePosition, Vector2.Transform(new Vector2(0,-MIRIZODifficultyEngine.GetValue(_nukeHalfSpeed)),Matrix.CreateRotationZ(bodyRotationRad))) ;
                                nuke.SetBossRoomDimensions(BossRoom_MinX,BossRoom_MaxX,BossRoom_MinY,BossRoom_MaxY);
                                nuke.SetParent(this);
                                nuke.SetReflectType(ReflectType);
                                MIRIZOAudioEngine.PlaySound("Spider Core Shoot Missile", Center, 1f, -99, true);
                                Game1.Camera.Shake(64f, 0.95f);
                                ReflectType = ReflectType.Unreflectable;
                                Laser_ReflectType = ReflectType.Unreflectable;
                                NukeLoadedPercent = 0f;
                                // Recoil: the root target flips to 96 px away from the facing
                                // side.
                                rootTargetOffsetY = -96f;
                                if (isFacingUp) {
                                    rootTargetOffsetY = 96f;
                                }
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            flaps_assumePosition_default(0.075f * MIRIZOTimeEngine.TimeSpeed);
                            // Waits until no B_SpiderCoreII_Nuke of any origin is active. The Slip
                            // switch made by Alert_HitByNuke leaves this phase early.
                            bool missileStillSpawned = true;
                            if (MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Nuke>().Count <= 0) {
                                missileStillSpawned = false;
                            }
                            if (missileStillSpawned == false) {
                                shotCounter = MIRIZODifficultyEngine.GetValue(_nukeRockCount);
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            flaps_assumePosition_default(0.075f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            // After 250 ms every remaining rock spawns in the same frame.
                            if (attackTimer >= 250) {
                                while (shotCounter > 0) {
                                    
                                    #region Make Rock
                                    // Next excludes its upper bound, so at the first difficulty
                                    // the speed is 7 to 11, made negative for upward travel.
                                    float yVel = -Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_nukeRockSpeed),MIRIZODifficultyEngine.GetValue(_nukeRockSpeed) + 5);
                                    Vector2 rockRandPos = Vector2.Zero;
                                    rockRandPos.X = Game1.RandomNumber.Next(BossRoom_MinX + 80,BossRoom_MaxX - 80);
                                    rockRandPos.Y = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_nukeRockOffsetYMin),MIRIZODifficultyEngine.GetValue(_nukeRockOffsetYMax));
                                    // Facing down, rocks start beyond the camera's bottom edge
                                    // moving up. Facing up, they start above the top edge and the
                                    // velocity is flipped to move down. With offset 500 and camera
                                    // bottom 1000, a rock starts at Y 1500.
                                    if (isFacingUp == false) {
                                        rockRandPos.Y = rockRandPos.Y + Game1.Camera.ViewArea.Bottom;
                                    }
                                    else {
                                        rockRandPos.Y = -rockRandPos.Y;
                                        rockRandPos.Y = rockRandPos.Y + Game1.Camera.ViewArea.Top;
                                        yVel = -yVel;
                                    }
                                    // X is kept 80 px inside each wall. Each rock gets the room
                                    // bounds and this boss as parent.
                                    B_SpiderCoreII_NukeRock rock = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_NukeRock>(rockRandPos, new Vector2(0, yVel));
                                    rock.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    rock.SetParent(this);
                                    shotCounter--;
                                    #endregion
                                }
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // Turns the body back from the player to straight up or down during
                            // the cooldown.
                            flaps_assumePosition_default(0.075f * MIRIZOTimeEngine.TimeSpeed);
                            #region Face Up
                            Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                            Vector2 facingDirection = new Vector2(0, 1);
                            if (isFacingUp) {
                                facingDirection.Y = -facingDirection.Y;
                            }
                            bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));
                            #endregion
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeCooldown))
                            {
                                BossState = SpiderState.Idle;
                            }
                        }
                        break;
                    }
                #endregion
                #region Laser
                // Phases: 0 closes the mouth and picks a colour, 1 fires both lasers after 50 ms,
                // 2 waits for the warm-up, 3 sweeps the flaps open and holds, 4 waits out the
                // laser cooldown, and the last phase closes the flaps and returns to Idle.
                case SpiderState.Laser:
                    {
                        playIdleAnimation(elapsedTimeMilliseconds);
                        Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                        Vector2 facingDirection = new Vector2(0, 1);
                        if (isFacingUp) {
                            facingDirection.Y = -facingDirection.Y;
                        }
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));



                        if (attackPhase == 0)
                        {
                            flaps_assumePosition_laserClosed(0.3f * MIRIZOTimeEngine.TimeSpeed);
                            #region Set Laser Colour
                            Laser_ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                Laser_ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            #endregion
                            MIRIZOAudioEngine.PlaySound("Spider Core Mouth Close", Center, 1f, -99, true);
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            flaps_assumePosition_laserClosed(0.3f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            // Beams start from the current flap-based origins and directions and
                            // are passed the same colour and warm-up.
                            if (attackTimer >= 50)
                            {
                                Game1.Camera.Shake(20f, 0.95f);
                                laserL.Fire(laserL_Origin, laserL_Direction, Laser_ReflectType, MIRIZODifficultyEngine.GetValue(_laserWarmup), 0, 400, 10, -1);
                                laserR.Fire(laserR_Origin, laserR_Direction, Laser_ReflectType, MIRIZODifficultyEngine.GetValue(_laserWarmup), 0, 400, 10, -1);
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            flaps_assumePosition_laserClosed(0.3f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake starts when the warm-up ends. 100 ms later the sweep begins
                            // from a fraction of 0.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserWarmup))
                            {
                                Game1.Camera.Shake(40f, 0.95f);
                            }
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserWarmup) + 100)
                            {
                                flaps_assumePosition_laserClosed(1f);
                                shotCounter = 0;
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            Game1.Camera.Shake(40f, 0.95f);
                            // speed equals shotTimer*(factor-1), so the fraction grows by a fixed
                            // percentage per frame. The first frame clamps 0 up to 0.01. At factor
                            // 1.06 and TimeSpeed 1 it reaches 1.0 after about ln(100)/ln(1.06) ≈
                            // 79 frames.
                            float speed = (shotTimer * MIRIZODifficultyEngine.GetValue(_laserSweepFactor) - shotTimer);
                            shotTimer = MathHelper.Clamp(shotTimer + (speed * MIRIZOTimeEngine.TimeSpeed),0.01f,1.0f);
                            // Snapping closed first makes the open pose an absolute blend from
                            // closed to open by the current fraction, instead of easing from last
                            // frame's angles.
                            flaps_assumePosition_laserClosed(1f);
                            flaps_assumePosition_laserOpen(shotTimer);
                            // Holds fully open for 400 ms, then stops both beams with the
                            // difficulty cooldown and fades the overlay.
                            if (shotTimer >= 1.0f)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 400) {
                                    laserL.Stop(MIRIZODifficultyEngine.GetValue(_laserCooldown));
                                    laserR.Stop(MIRIZODifficultyEngine.GetValue(_laserCooldown));
                                    Laser_ReflectType = ReflectType.Unreflectable;
                                    shotTimer = 0;
                                    shotCounter = 0;
                                    attackTimer = 0;
                                    attackPhase++;
                                }
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserCooldown))
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            flaps_assumePosition_default(0.1f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserPostCooldown))
                            {
                                BossState = SpiderState.Idle;
                            }
                        }



                        // Refreshed after the flaps move so the beams follow the flaps and body
                        // during every Laser phase. No other state updates them.
                        laserL.LaserDirection = laserL_Direction;
                        laserL.LaserOrigin = laserL_Origin;
                        laserR.LaserDirection = laserR_Direction;
                        laserR.LaserOrigin = laserR_Origin;
                        break;
                    }
                #endregion
                #region Slip
                // Phases: 0 picks a spin direction, 1 pulls back 320 px beyond the resting height
                // while turning the root toward ±30°, 2 falls across the room with acceleration
                // and spin, and the last parks far off-screen for 500 ms before Idle lands it on
                // the far wall.
                case SpiderState.Slip:
                    {
                        #region Stable Pose
                        flaps_assumePosition_default(0.1f * MIRIZOTimeEngine.TimeSpeed);
                        #endregion



                        if (attackPhase == 0)
                        {
                            #region Setup Slippage
                            isRotatingClockwise = MIRIZOUtility.GetRandomBool();
                            MIRIZOAudioEngine.PlaySound("Spider Core Hands Move In", Center, 1f, -99, true);
                            MIRIZOAudioEngine.PlaySound("Rumble Rock Medium", Center, 1f, -99, false);
                            Game1.Camera.Shake(80f, 0.95f);
                            #endregion
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else if (attackPhase == 1)
                        {
                            #region Pull Legs Off Walls
                            // Pulls away from the room: further down when facing up and further up
                            // when facing down. Each step is 10% of the gap capped at 80 px.
                            float moveToY = IDLE_Y_POSITION_MAX + 320;
                            if (isFacingUp == false) {
                                moveToY = IDLE_Y_POSITION_MIN - 320;
                            }
                            float maxDistancePerChunk = 80;
                            float verticalVel = Microsoft.Xna.Framework.MathHelper.Clamp(MathHelper.Lerp(Center.Y, moveToY, 0.1f) - Center.Y, -maxDistancePerChunk, maxDistancePerChunk);
                            center.Y += verticalVel * MIRIZOTimeEngine.TimeSpeed;
                            float rotationBefore = rootRotationRad;
                            float targetRotationDeg = 30f;
                            if (isRotatingClockwise == false) {
                                targetRotationDeg = -targetRotationDeg;
                            }
                            rootRotationRad = MathHelper.Lerp(rootRotationRad,MathHelper.ToRadians(targetRotationDeg),0.15f * MIRIZOTimeEngine.TimeSpeed);
                            // Hands over velocity and spin. shotTimer takes the last vertical step
                            // as the fall speed, and attackTimer takes the last frame's root turn
                            // in degrees as the starting spin rate.
                            if (Math.Abs(Center.Y - moveToY) < 32 * MIRIZOTimeEngine.TimeSpeed) {
                                shotCounter = 0;
                                shotTimer = verticalVel;
                                attackPhase++;
                                attackTimer = MathHelper.ToDegrees(rootRotationRad - rotationBefore);
                            }
                            #endregion
                        }
                        else if (attackPhase == 2)
                        {
                            #region Free Slip
                            // Acceleration points toward the facing side. A boss at the bottom
                            // moving down first slows by 0.5 per frame, then reverses and crosses
                            // the room; from +8 it reverses after 16 frames at the first
                            // difficulty.
                            float horizontalAcc = MIRIZODifficultyEngine.GetValue(_slipFallAccel);
                            if (isFacingUp) {
                                horizontalAcc = -horizontalAcc;
                            }
                            shotTimer = Microsoft.Xna.Framework.MathHelper.Clamp(shotTimer + (horizontalAcc * MIRIZOTimeEngine.TimeSpeed), -MIRIZODifficultyEngine.GetValue(_slipFallSpeed),MIRIZODifficultyEngine.GetValue(_slipFallSpeed));
                            center.Y += shotTimer * MIRIZOTimeEngine.TimeSpeed;
                            float rotAcc = MIRIZODifficultyEngine.GetValue(_slipRotationAccelDeg);
                            if (isRotatingClockwise == false) {
                                rotAcc = -rotAcc;
                            }
                            // attackTimer serves as the spin rate in degrees per frame, clamped to
                            // ±_slipRotationSpeedDeg.
                            attackTimer = MathHelper.Clamp(attackTimer + (rotAcc * MIRIZOTimeEngine.TimeSpeed), -MIRIZODifficultyEngine.GetValue(_slipRotationSpeedDeg), MIRIZODifficultyEngine.GetValue(_slipRotationSpeedDeg));
                            rootRotationRad += MathHelper.ToRadians(attackTimer) * MIRIZOTimeEngine.TimeSpeed;
                            // Ends only once both foot tips are past the off-screen band on the
                            // side of travel, so no limb is left visible.
                            if ((shotTimer > 0 && (Math.Min(legEndPointL.Y,legEndPointR.Y) > OFFSCREEN_Y_POSITION_MAX)) ||
                                (shotTimer < 0 && (Math.Max(legEndPointL.Y, legEndPointR.Y) < OFFSCREEN_Y_POSITION_MIN)))
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                            #endregion
                        }
                        else
                        {
                            // Parks far above or below, by the side of the room centre it ended
                            // on. Idle phase 0 then pulls it back to the band and takes the hard
                            // reset.
                            MIRIZOStyleEngine.Persist();
                            if (Center.Y < BossRoom_CenterY) {
                                center.Y = BossRoom_MinY - 7500;
                            }
                            else {
                                center.Y = BossRoom_MaxY + 7500;
                            }
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500) {
                                BossState = SpiderState.Idle;
                            }
                        }
                        // Applies in every Slip phase. The X lean fades without TimeSpeed scaling,
                        // and the legs trail into the stance matching the spin direction.
                        rootOffsetX = MathHelper.Lerp(rootOffsetX,0,0.15f);
                        if (isRotatingClockwise) {
                            legs_assumePosition_fallingStanceClockwise(0.1f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else {
                            legs_assumePosition_fallingStanceAntiClockwise(0.1f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        // The body eases toward the root's up direction, turned 180° when facing
                        // down, so the body follows the tumbling root.
                        Vector2 targetBodyDirection = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(bodyRotationRad));
                        float footAirResistanceRad = 0;
                        if (isFacingUp == false) {
                            footAirResistanceRad += MathHelper.ToRadians(180);
                        }
                        Vector2 facingDirection = Vector2.Transform(new Vector2(0,-1),Matrix.CreateRotationZ(rootRotationRad + footAirResistanceRad));
                        bodyRotationRad = MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(targetBodyDirection, facingDirection, 0.08f * MIRIZOTimeEngine.TimeSpeed));



                        break;
                    }
                #endregion
            }
            // The base update runs after the state machine has moved center, so base logic sees
            // this frame's position.
            base.Update(elapsedTimeMilliseconds);
            positionHitboxes();
            updateFakeReflectOverlays();
            // Turret spin wraps above 360° to keep the angle small. It runs in every state.
            turretRotationDeg += (B_SpiderCoreII_WallTurret.ROT_SPEED_INITIAL_DEG * MIRIZOTimeEngine.TimeSpeed);
            if (turretRotationDeg > 360) {
                turretRotationDeg -= 360;
            }
        }
        /// <summary>
        /// Takes 11% of maximum health (352 at 3200) and forces a Slip. Putting Slip in history
        /// slot 1 makes the next Idle pick leave Slip out. Phase and timer are reset explicitly
        /// because the setter skips the reset when already in Slip.
        /// </summary>
        public void Alert_HitByNuke() {
            TakeReflectedDamage((int)(MaxHealth * 0.11f), true);
            Game1.Camera.Shake(200,0.96f);
            ShakeIntensity = 80f;
            pastBossStates[1] = (int)SpiderState.Slip;
            BossState = SpiderState.Slip;
            attackPhase = 0;
            attackTimer = 0f;
        }
        /// <summary>
        /// Flat 80 damage per grenade hit, passed with false where the nuke passes true.
        /// </summary>
        public void Alert_HitByGrenade() {
            TakeReflectedDamage(80, false);
        }
        /// <summary>
        /// Plays the hit sound before the base handles the damage.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Spider Core Get Hit", Center, 1f, -99, false);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// Silences every loop and clears enemy bullets. The death burst fires only when killed by
        /// the player. The method then removes both lasers and every active grenade, rock, nuke and
        /// turret, and spawns the outro with the current pose so it continues from where the boss
        /// stopped.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {

            MIRIZOAudioEngine.PlaySound("Spider Core HP0", null, 1f, -99, true);
            loopingCue_flapOpen.Volume = 0f;
            loopingCue_grindingLegs.Volume = 0f;
            loopingCue_headTurn.Volume = 0f;
            loopingCue_rootSpin.Volume = 0f;
            loopingCue_turrets.Volume = 0f;

            Boss.DismissEnemyBullets();
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            laserL.KillMe();
            laserR.KillMe();

            foreach (B_SpiderCoreII_Grenade grenade in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Grenade>()) {
                grenade.KillMe();
            }
            foreach (B_SpiderCoreII_NukeRock rock in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_NukeRock>()) {
                rock.KillMe();
            }
            foreach (B_SpiderCoreII_Nuke nuke in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_Nuke>()) {
                nuke.KillMe();
            }
            foreach (B_SpiderCoreII_WallTurret turret in MIRIZOEntityEngine.FindAllActive<B_SpiderCoreII_WallTurret>()) {
                turret.KillMe();
            }

            B_SpiderCoreII_Outro b_HeadOutro = MIRIZOEntityEngine.MakeGenericEntity<B_SpiderCoreII_Outro>(Center, Vector2.Zero);
            b_HeadOutro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            b_HeadOutro.SetAnimations(Center,thighRotationRadL,thighRotationRadR,legRotationRadL,legRotationRadR,rootRotationRad,bodyRotationRad,flapRotationRadF,flapRotationRadM,flapRotationRadB,NukeLoadedPercent,GrenadeLoadedPercent,TurretLoadedPercent,rootOffsetX,rootOffsetY,isFacingUp);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Draws in call order: legs and thighs, turrets, body, launchers, missile and body
        /// overlays, right flaps, mirrored left flaps, cover and core. Every sprite is scaled by 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {

            #region Legs
            // Leg and thigh sprites use the same pivots and absolute angles as the hitboxes. The
            // right side reuses the left sprite flipped.
            spriteBatch.Draw(spriteSheet, legPositionL, new Rectangle(286, 0, 50, 192), Color.White,LEG_L_ROT_RAD_FINAL, new Vector2(25,166),4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, legPositionR, new Rectangle(286, 0, 50, 192), Color.White, LEG_R_ROT_RAD_FINAL, new Vector2(25, 166), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, thighPositionL, new Rectangle(216,0,70,192), Color.White, THIGH_L_ROT_RAD_FINAL, new Vector2(36,163),4f,SpriteEffects.None,0f);
            spriteBatch.Draw(spriteSheet, thighPositionR, new Rectangle(216, 0, 70, 192), Color.White, THIGH_R_ROT_RAD_FINAL, new Vector2(36, 163), 4f, SpriteEffects.FlipHorizontally, 0f);
            #endregion

            #region Wall Turrets
            // Same angle expressions as the launch in Turrets phase 2, so a launched turret takes
            // over from its drawn pose.
            spriteBatch.Draw(spriteSheet, turretPositionL, new Rectangle(198 + getTurretTextureOffsetX(turretColourL), 352, 54, 54), Color.White, bodyRotationRad + MathHelper.ToRadians(turretRotationDeg), new Vector2(27,27), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, turretPositionR, new Rectangle(198 + getTurretTextureOffsetX(turretColourR), 352, 54, 54), Color.White, bodyRotationRad - MathHelper.ToRadians(turretRotationDeg), new Vector2(27, 27), 4f, SpriteEffects.None, 0f);
            #endregion

            #region Main Body
            // Body sprite. Launchers, flaps and cover drawn after it stack on top.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(0,0,158,192), Color.White, bodyRotationRad, new Vector2(79,113), 4f, SpriteEffects.None, 0);

            // draw grenade launchers.
            spriteBatch.Draw(spriteSheet, grenadePositionM, new Rectangle(198, 460, 34, 46), new Color(128,128,128), bodyRotationRad, new Vector2(17, 17), 4f, SpriteEffects.None, 0);
            // Left and right launchers share one sprite and use the same grey tint as the middle
            // one.
            spriteBatch.Draw(spriteSheet, grenadePositionL, new Rectangle(232, 460, 34, 46), new Color(128, 128, 128), bodyRotationRad, new Vector2(17, 17), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, grenadePositionR, new Rectangle(232, 460, 34, 46), new Color(128, 128, 128), bodyRotationRad, new Vector2(17, 17), 4f, SpriteEffects.None, 0);

            #region Missile Launcher
            // draw missile launcher
            spriteBatch.Draw(spriteSheet, nukePosition, new Rectangle(0, 192, 66, 60), Color.White, bodyRotationRad, new Vector2(33, 51), 4f, SpriteEffects.None, 0);
            // Overlay frame and tint come from the base ReflectTextureOffset and ReflectColour,
            // which follow ReflectType set by the Nuke attack.
            spriteBatch.Draw(spriteSheet, nukePosition, new Rectangle(0, 294 + (ReflectTextureOffset * 102), 66, 60), ReflectColour, bodyRotationRad, new Vector2(33, 51), 4f, SpriteEffects.None, 0);
            // draw missile cover
            spriteBatch.Draw(spriteSheet, nukeCoverPosition, new Rectangle(306, 352, 52, 78), Color.White, bodyRotationRad - MathHelper.ToRadians(90), new Vector2(26, 39), 4f, SpriteEffects.None, 0);
            #endregion
            // draw base body reflection overlay
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(198, 192 + (ReflectTextureOffset * 80), 156, 64), ReflectColour, bodyRotationRad, new Vector2(78, 74), 4f, SpriteEffects.None, 0);

            #region Right Wings
            // Right-side flaps rotate by body plus flap angle. The following overlays reuse the
            // same origins and angles so they sit exactly on the flaps.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 0, 58, 40), Color.White, bodyRotationRad + flapRotationRadB, new Vector2(75, 45), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 40, 58, 66), Color.White, bodyRotationRad + flapRotationRadM, new Vector2(73, 72), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 106, 58, 86), Color.White, bodyRotationRad + flapRotationRadF, new Vector2(54, 95), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(354, 182 + (ReflectTextureOffset * 40), 48, 40), ReflectColour, bodyRotationRad + flapRotationRadB, new Vector2(75, 45), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(446, 0 + (ReflectTextureOffset * 54), 58, 54), ReflectColour, bodyRotationRad + flapRotationRadM, new Vector2(73, 72), 4f, SpriteEffects.None, 0);
            // The front-flap overlay uses the laser fields rather than the base reflect values, so
            // it fades by updateFakeReflectOverlays.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(336 + (Laser_ReflectTextureOffset * 48), 108, 48, 74), Laser_ReflectColour, bodyRotationRad + flapRotationRadF, new Vector2(54, 95), 4f, SpriteEffects.None, 0);
            #endregion

            #region Left Wings
            // Left flaps are flipped and rotate by body minus flap angle, with origins moved to
            // mirror the right side.
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 0, 58, 40), Color.White, bodyRotationRad - flapRotationRadB, new Vector2(-17, 45), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 40, 58, 66), Color.White, bodyRotationRad - flapRotationRadM, new Vector2(-15, 72), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(158, 106, 58, 86), Color.White, bodyRotationRad - flapRotationRadF, new Vector2(4, 95), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(354, 182 + (ReflectTextureOffset * 40), 48, 40), ReflectColour, bodyRotationRad - flapRotationRadB, new Vector2(-27, 45), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(446, 0 + (ReflectTextureOffset * 54), 58, 54), ReflectColour, bodyRotationRad - flapRotationRadM, new Vector2(-15, 72), 4f, SpriteEffects.FlipHorizontally, 0);
            spriteBatch.Draw(spriteSheet, bodyPosition, new Rectangle(336 + (Laser_ReflectTextureOffset * 48), 108, 48, 74), Laser_ReflectColour, bodyRotationRad - flapRotationRadF, new Vector2(-6, 95), 4f, SpriteEffects.FlipHorizontally, 0);
            #endregion

            // draw body cover
            spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(336, 0, 110, 108), Color.White, bodyRotationRad, new Vector2(55,59), 4f, SpriteEffects.None, 0);
            // Cover overlay uses the base reflect frame and tint, like the other body overlays.
            spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(358, 290 + (ReflectTextureOffset * 108), 110, 108), ReflectColour, bodyRotationRad, new Vector2(55, 59), 4f, SpriteEffects.None, 0);
            // draw cover core
            spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(402, 182, 40, 40), Color.White, 0f, new Vector2(20,20), 4f, SpriteEffects.None, 0);
            // The red core layer grows more opaque as health falls. Both core layers are drawn
            // with rotation 0, so they do not turn with the body.
            spriteBatch.Draw(spriteSheet, bodyCoverPosition, new Rectangle(402, 182 + 40, 40, 40), new Color(255,255,255,(int)RedCoreAlpha), 0f, new Vector2(20, 20), 4f, SpriteEffects.None, 0);
            #endregion

            // Base drawing comes after the boss sprites.
            base.Draw(spriteBatch);

            #region hitbox
            // Debug-only outlines of every hitbox, drawn after the sprites so they stay visible.
            if (MIRIZOCheatEngine.DrawHitboxes) {
                hb_body.Draw(spriteBatch);
                hb_front.Draw(spriteBatch);
                hb_left.Draw(spriteBatch);
                hb_right.Draw(spriteBatch);

                foreach (EnemyHitbox hb in hbList_legL) {
                    hb.Draw(spriteBatch);
                }
                foreach (EnemyHitbox hb in hbList_legR) {
                    hb.Draw(spriteBatch);
                }
                foreach (EnemyHitbox hb in hbList_thighL) {
                    hb.Draw(spriteBatch);
                }
                foreach (EnemyHitbox hb in hbList_thighR) {
                    hb.Draw(spriteBatch);
                }
            }
            #endregion

        }
    }
}
