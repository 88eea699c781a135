/*
 * Runs a boss that sits inside a ring of twelve mine hitboxes and steps through attack states once
 * per frame. Update reads per-difficulty values, runs the branch for the current state and
 * advances attackPhase within it. After that it updates the looping audio, the core glow, the
 * smoke from missing slots and the hitbox ring, so the ring always follows the core's final
 * position for the frame. Idle crosses and circles the arena, then picks the next attack through
 * GetRandomBossState, which keeps the last two picks. Rush wall hits, mine-breaker blasts and
 * jettisons empty slots through loseMine and deactivateHitbox, and IsMineAvailable reads the same
 * timer list. Initialize creates the hitboxes, lasers and cues that Update relies on.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Second-phase boss: a core with NUMBER_OF_MINES mine hitboxes orbiting it. The Update switch
    /// runs one state per frame, and attackPhase steps through each state's sub-steps. Every
    /// per-difficulty table has four entries, which MIRIZODifficultyEngine.GetValue picks from.
    /// </summary>
    public class B_WarshipCore_PII : Boss
    {
        /// <summary>
        /// Base health for each difficulty. Both the constructor and Initialize multiply the chosen
        /// entry by BossHealthModifier and truncate to int, so 2250 with a modifier of 1.2 gives
        /// 2700.
        /// </summary>
        private readonly int[] _health            = new int[] { 2000, 2100, 2250, 2400 };
        private readonly int[] _damage            = new int[] { 10, 10, 10, 10 };
        /// <summary>
        /// Per-frame step, scaled by TimeSpeed, used for crossing the arena and for the trips to
        /// the centre. Idle first scales it by 0.7 and IdleSpecial and Mines by 0.6, so the last
        /// entry of 30 becomes 21 or 18.
        /// </summary>
        private readonly int[] _moveSpeed         = new int[] { 19, 22, 25, 30 };
        /// <summary>
        /// Serves as both the circling speed in degrees per frame after a crossing and the rate at
        /// which moveAmount drains. An arc of moveAmount 150 at 2.0 therefore lasts about 75
        /// frames.
        /// </summary>
        private readonly float[] _idleCirclingMoveSpeed = new float[] { 1.9f, 2.0f, 2.15f, 2.4f };
        /// <summary>
        /// Milliseconds Idle waits on the edge before it crosses. When the wait runs out, a mine is
        /// released only if the core sits at full arena radius.
        /// </summary>
        private readonly int[] _idlePauseBeforeCross = new int[] { 400, 300, 250, 200 };
        /// <summary>
        /// moveCounter is drawn with Next(min, max + 1), so the max table is inclusive. An entry
        /// pair of 2 and 4 yields 2, 3 or 4 crossings.
        /// </summary>
        private readonly int[] _idleMovesMin      = new int[] { 2, 2, 2, 2 };
        private readonly int[] _idleMovesMax      = new int[] { 2, 3, 3, 4 };
        private readonly bool[] _idleLaunchMines   = new bool[] { true, true, true, true };
        /// <summary>
        /// The grace period is stored as a negative shotTimer, so the first shot at a cowering
        /// player waits grace plus cooldown. On the third difficulty that is 700 + 700 = 1400 ms.
        /// The 999 entries sit on the difficulties where this flag is false.
        /// </summary>
        private readonly bool[] _idleFireMinesAtCoweringPlayers = new bool[] { false, false, true, true };
        private readonly int[] _idleCowerGracePeriod = new int[] { 999, 800, 700, 600 };
        private readonly int[] _idleCowerShotCooldown = new int[] { 999, 800, 700, 600 };
        /// <summary>
        /// Applies only in single player. Mines whose colour equals the player's opposite reflect
        /// type are not launched in the DarkMatter volley.
        /// </summary>
        private readonly bool[] _launchSkipUnreflectableMines = new bool[] { true, false, false, false };
        /// <summary>
        /// The DarkMatter warmup is this base plus the per-mine step times 0, 1, 2 or 3. On the
        /// last difficulty the four mines get 300, 500, 700 and 900 ms.
        /// </summary>
        private readonly int[] _launchMinesBaseWarmup = new int[] { 450, 400, 350, 300 };
        private readonly int[] _launchAdditionalWarmupPerMines = new int[] { 350, 325, 275, 200 };
        /// <summary>
        /// Milliseconds DarkMatter waits after its volley before returning to Idle. WasHitByMine
        /// subtracts 250 from the running timer, which stretches this wait.
        /// </summary>
        private readonly int[] _launchCooldown = new int[] { 2200, 2200, 2100, 2000 };
        /// <summary>
        /// Least pause in Mines once the core reaches the centre. Phase 2 counts down from this
        /// value plus a random 0–99 ms.
        /// </summary>
        private readonly int[] _mineSpamWarmup = new int[] { 100, 100, 75, 50 };
        private readonly int[] _mineSpamWaitBeforeLaunchingMines = new int[] { 500, 450, 375, 300 };
        /// <summary>
        /// Random.Next excludes its upper bound, so launch speeds run from min to max - 1. Mines
        /// whose facing lies close to an axis are then capped at 21 or 13.
        /// </summary>
        private readonly int[] _mineSpamSpeedMin = new int[] {  10,  11, 13, 14 };
        private readonly int[] _mineSpamSpeedMax = new int[] {  18,  20, 22, 24 };
        /// <summary>
        /// Milliseconds after the mass jettison before every active B_WarshipCore_Mine in the world
        /// is detonated.
        /// </summary>
        private readonly int[] _mineSpamWaitBeforeTriggeringMines = new int[] { 2000, 2000, 1900, 1800 };
        private readonly int[] _mineSpamCooldown = new int[] {  500,  425, 350, 250 };
        /// <summary>
        /// Rush warning length in ms. A second charge re-enters the warning with a quarter already
        /// elapsed, so 550 becomes a 412.5 ms warning.
        /// </summary>
        private readonly int[] _rushWarningTime  = new int[] { 900, 700, 550, 400 };
        /// <summary>
        /// Degrees per frame the charging core turns toward its target. No turning happens when the
        /// player is Player_Valentine or Player_Plucky.
        /// </summary>
        private readonly float[] _rushTurnSpeed  = new float[]  { 0.8f, 1.0f, 1.1f, 1.2f };
        /// <summary>
        /// Charge speed. It is capped at 20 for Player_Valentine and Player_Plucky, so their
        /// last-difficulty charge drops from 24 to 20.
        /// </summary>
        private readonly int[] _rushHalfSpeed    = new int[]  { 18, 20, 22, 24 };
        private readonly int[] _rushCooldownTime = new int[]  { 600, 600, 500, 300 };
        /// <summary>
        /// With all lasers, four beams fire in a cross (vertical purple, horizontal yellow).
        /// Otherwise only the left beam (purple) and the right beam (yellow) fire.
        /// </summary>
        private readonly bool[] _specIdleFireAllLasers = new bool[] { false, false, true,  true };
        /// <summary>
        /// With all bullets, each volley fires four shots 90° apart. Otherwise it fires only the
        /// two opposite shots at loop steps 0 and 2.
        /// </summary>
        private readonly bool[] _specIdleFireAllBullets = new bool[]  { false, true,  true,  true  };
        /// <summary>
        /// The spin starts at the min speed and grows by the rev-up value each frame up to the max,
        /// and volleys begin once the speed reaches half the max. At 0.045 + 0.015 per frame that
        /// takes about 21 frames to reach 0.35.
        /// </summary>
        private readonly float[] _specIdleRevUpSpeed = new float[]  { 0.01f, 0.01f, 0.015f, 0.02f };
        private readonly float[] _specIdleRotSpeedMinDeg = new float[] { 0.025f, 0.035f, 0.045f, 0.05f };
        private readonly float[] _specIdleRotSpeedMaxDeg = new float[] { 0.65f, 0.65f, 0.7f, 0.75f };
        /// <summary>
        /// Milliseconds the core sits still at the centre before the lasers fire. The laser table
        /// is the warmup passed to each EnemyBullet_Laser.Fire call.
        /// </summary>
        private readonly int[] _specIdleWarmupPreLaser = new int[] { 1250, 1200, 1100, 1000 };
        private readonly int[] _specIdleWarmupLaser = new int[] { 1200, 1000, 900, 800 };
        /// <summary>
        /// Length of the spinning, firing phase in ms. After it ends, all four lasers are stopped.
        /// </summary>
        private readonly int[] _specIdleAttackDuration = new int[] { 7000, 7000, 7500, 8000 };
        /// <summary>
        /// Milliseconds between volleys. Player_White is held to at least 200.
        /// </summary>
        private readonly int[] _specIdleShotCooldown = new int[]  {  250,  200, 180, 160 };
        private readonly int[] _specIdleShotSpeed = new int[]  {    8,    8, 8, 9 };
        /// <summary>
        /// Least wind-down time before IdleSpecial hands over to Mines or Rush. The spin speed must
        /// also have fallen to 0.05 or below.
        /// </summary>
        private readonly int[] _specIdleAttackCooldown = new int[]  { 3000, 3000, 2750, 2500 };

        public static int[] _mineLaunchHalfspeed = new int[] { 18, 20, 22, 24 };
        /// <summary>
        /// The order matters: GetRandomBossState picks by integer range, so 1..3 means DarkMatter,
        /// Mines and Rush, and 2..3 means Mines and Rush. IdleSpecial (4) is entered only directly
        /// from Idle, so reordering changes which attacks can be rolled.
        /// </summary>
        private enum WarshipCoreState { Idle, DarkMatter, Mines, Rush, IdleSpecial };
        private Texture2D spriteSheet;
        /// <summary>
        /// Backing field for BossState. Assign through the property so that a real state change
        /// zeroes attackTimer and attackPhase.
        /// </summary>
        private WarshipCoreState bossState;
        /// <summary>
        /// Millisecond counter shared by every state. It usually counts up, but Mines phase 2
        /// counts it down and DarkMatter phase 0 first uses it as a played-sound flag.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Sub-step inside the current state. In Idle, phase 0 is setup, odd phases circle and even
        /// phases from 2 pause and then cross.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Signed distance of the core from the arena centre along OffsetRotationDeg. Negative
        /// values put it on the opposite side, and the setter clamps it to ±ARENA_RADIUS.
        /// </summary>
        private float offsetRadius;
        private float offsetRotationDeg;
        /// <summary>
        /// Set only in SetBossRoomDimensions. Until then it is zero, so the OffsetRadius clamp pins
        /// every assignment to 0.
        /// </summary>
        private float ARENA_RADIUS;
        private MIRIZOAudioEngine.LoopingCue loopingCue_moveNoise;
        private MIRIZOAudioEngine.LoopingCue loopingCue_laser;

        private ReflectType coreGlowColour = ReflectType.Unreflectable;
        /// <summary>
        /// Paces the smoke from empty slots at one puff per 50 ms. It is reset to -250 while every
        /// slot is full, so the first puff after a loss comes 300 ms later.
        /// </summary>
        private float vulnerableFXTimer;

        /// <summary>
        /// The four beams are created once in Initialize, parked far off screen and re-aimed each
        /// IdleSpecial frame from CoreRotationDeg. die kills them.
        /// </summary>
        private EnemyBullet_Laser laserT;
        private EnemyBullet_Laser laserL;
        private EnemyBullet_Laser laserR;
        private EnemyBullet_Laser laserB;
        /// <summary>
        /// Shared by Idle's cowering shots, IdleSpecial's volleys and the Mines slowdown delay.
        /// Idle phase 0 leaves it at -grace, which also delays the first IdleSpecial volley.
        /// </summary>
        private float shotTimer;
        private int shotCounter;
        /// <summary>
        /// Set in Rush phase 1 in single player when the charge uses the player's opposite colour.
        /// After the first charge settles, a second one with the matching colour follows, and a
        /// reflected wall hit clears the flag.
        /// </summary>
        private bool rushTwice;
        /// <summary>
        /// The fixed slot indices in the wall handlers and DarkMatter tables, and the 30° step in
        /// Idle's ring facing, all assume twelve slots. Changing this value requires those to
        /// change as well.
        /// </summary>
        public const int NUMBER_OF_MINES = 12;
        private float coreRotationDeg;
        private float hitboxRotationDeg;
        /// <summary>
        /// Spin rate in degrees per frame. IdleSpecial treats it as signed and adds it, Mines
        /// subtracts it from both rotations, and Rush subtracts it from the ring only.
        /// </summary>
        private float rotationSpeedDeg;
        private float coreReflectAlpha;
        /// <summary>
        /// Signed speed in Idle. Its sign sets both the crossing direction along OffsetRadius and
        /// the circling direction; IdleSpecial and Mines take its magnitude.
        /// </summary>
        private float movementSpeed;
        /// <summary>
        /// Last frame's OffsetRadius, kept so Idle can play the place-change sound when the radius
        /// passes through zero.
        /// </summary>
        private float previousOffsetRadius;
        /// <summary>
        /// Remaining length of the current circling arc. It is drained by the circling speed each
        /// frame and redrawn as 100–199 after each crossing.
        /// </summary>
        private float moveAmount;
        /// <summary>
        /// Crossings left in this Idle visit. While it is above zero the ring eases toward the
        /// centre-facing angle, and at zero Idle decelerates and picks an attack.
        /// </summary>
        private int moveCounter;
        /// <summary>
        /// Clamped to 0.6–1 on every Update, so the 0.5 set in Initialize becomes 0.6 after the
        /// first frame. eyelidDrawOffset turns this into a 21–35 pixel crop.
        /// </summary>
        private float eyelidClosedAmount;
        /// <summary>
        /// Index 0 holds the newest pick and index 1 the one before. Both start at 0, the value of
        /// Idle.
        /// </summary>
        private int[] pastBossStates = new int[2]; // stores previous two boss states, essentially
        /// <summary>
        /// Respawn delay in ms for slots emptied by the player (wall hits after a reflect,
        /// loseMine). The self-responsible value is used when the boss jettisons or launches its
        /// own mines.
        /// </summary>
        private readonly int LOST_MINE_DURATION_PLAYER_RESPONSIBLE = 6000;
        private readonly int LOST_MINE_DURATION_SELF_RESPONSIBLE = 1500;
        /// <summary>
        /// Rebuilt at the end of each Update from IsMineAvailable, and read only to pick a random
        /// empty slot for smoke.
        /// </summary>
        private List<int> listOfVulnerableLocations = new List<int>();
        /// <summary>
        /// These three lists are parallel and indexed by slot. Initialize fills one entry in each
        /// per mine, so they must always stay the same length.
        /// </summary>
        private List<EnemyHitbox> hitboxList = new List<EnemyHitbox>();
        /// <summary>
        /// A value above zero means the slot is empty and counts down in ms. Zero means the mine is
        /// present.
        /// </summary>
        private List<float> hitboxInactiveTimerList = new List<float>();
        /// <summary>
        /// Draw scale per slot. 4 is full size; it is set to 0 while the slot is empty and eased
        /// back toward 4 once it refills.
        /// </summary>
        private List<float> hitboxScaleList = new List<float>();
        /// <summary>
        /// Set by WasReflected_Perfect. While true, the Rush branch skips its phases and only tests
        /// room bounds; Idle and hitWall_Reflected clear it.
        /// </summary>
        private bool wasReflected;

        public B_WarshipCore_PII() : base()
        {
            Width = 256;
            Height = 256;
            weight = 0;
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            collidesWithEntities = false;
            // Tiles are collided with, but every onTileCollision override returns at once unless
            // the state is Rush.
            collidesWithTiles = true;
            pointWorth = Enemy.PointWorth_Boss;
        }
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_warshipCore");
            base.loadContent();
        }
        //return enum value of boss state, and if it changes set attack timer and phase to 0
        private WarshipCoreState BossState
        {
            get { return bossState; }
            set
            {
                // Assigning the current state again does not reset anything, so phase progress
                // survives. Initialize therefore resets attackPhase and attackTimer itself.
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }
        private int StaleBossState
        {
            // Gives the previous state only when the last two picks are equal, and otherwise 0
            // (Idle). Idle never lies in the rolled ranges, so a mismatch never forces a reroll.
            // After Mines, Mines it returns 2, and Mines is excluded from the next repeat-allowed
            // roll.
            get
            {
                if (pastBossStates[0] == pastBossStates[1])
                {
                    return pastBossStates[0];
                }
                else
                {
                    return 0;
                }
            }
        }
        private WarshipCoreState LastBossState
        {
            get
            {
                // The most recent pick, which the no-repeat mode avoids.
                return (WarshipCoreState)pastBossStates[0];
            }
        }
        /// <summary>
        /// With repeats allowed, it rolls the inclusive range and rerolls while the roll equals
        /// StaleBossState, so a state can run twice in a row but not three times. After Rush, Rush,
        /// a roll over 2..3 must give Mines. Without repeats, it tries up to 32 times to differ
        /// from the last pick and keeps the last pick if every try matches.
        /// </summary>
        private WarshipCoreState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            WarshipCoreState newState = LastBossState;
            if (allowRepeats)
            {
                newState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1); // max state inclusive
                while ((int)newState == StaleBossState)
                {
                    newState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // newState starts as LastBossState, so the loop always rolls at least once.
                for (int tries = 32; newState == LastBossState && tries > 0; tries--)
                {
                    newState = (WarshipCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            // Shifts the history so the new pick becomes LastBossState and the previous one moves
            // to index 1.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;
            return newState;
        }
        //negative offset radius = outer circle. setter also ensures value stays between negative & positive arena radius
        private float OffsetRadius
        {
            get { return offsetRadius; }
            set
            {
                // If ARENA_RADIUS is 576, an assignment of -700 becomes -576 and 600 becomes 576.
                offsetRadius = MathHelper.Clamp(value, -ARENA_RADIUS, ARENA_RADIUS);
            }
        }
        //translating enemy's angle away from center point based on its rotation in deg.
        //setter also keeps value always between 360 and 0.
        private float OffsetRotationDeg
        {
            get { return offsetRotationDeg; }
            set
            {
                // Wraps by one turn only: -5 becomes 355 and 365 becomes 5, while exactly 360 is
                // kept as is.
                offsetRotationDeg = value;
                if (offsetRotationDeg < 0) { offsetRotationDeg += 360; }
                if (offsetRotationDeg > 360) { offsetRotationDeg -= 360; }
            }
        }

        //vector2 of the room center
        private Vector2 ARENA_CENTER
        {
            // Builds a new vector from the room centre on each read.
            get { return new Vector2(BossRoom_CenterX, BossRoom_CenterY); }
        }

        //set room dimensions and calculate base enemy data
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            float roomX = (Math.Abs(BossRoom_MaxX - BossRoom_MinX)) * 0.5f;
            float roomY = (Math.Abs(BossRoom_MaxY - BossRoom_MinY)) * 0.5f;
            //establish the radius of the boss' movement area
            ARENA_RADIUS = Math.Min(roomX, roomY) - 48 * 4;
            OffsetRadius = -1;
            //after region has been determined, teleport hitboxes to new locations
            for (int i = 0; i < hitboxList.Count; i++)
            {
                // Slot i sits at 360 / count × i degrees plus HitboxRotationDeg, at 1.1 × Radius
                // from Center along (0, -1) rotated. With twelve slots and zero rotation, slot 3
                // sits at 90°.
                hitboxList[i].Teleport(Center + (Vector2.Transform(new Vector2(0, -Radius * 1.1f), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / hitboxList.Count) * i + MathHelper.ToRadians(HitboxRotationDeg)))));
            }
        }
        /// <summary>
        /// Spawns two particles that share position, velocity and one random rotation: a tinted
        /// layer and a white layer. Update uses it for smoke at empty slots.
        /// </summary>
        public static void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, byte alpha = 255, float fadeSpeed = 0f, float scaleFactor = 1)
        {
            float rotation = MathHelper.ToRadians(Game1.RandomNumber.Next(360));
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(52, 0, 26, 26), null, new Color(0, 248, 154), alpha, fadeSpeed, rotation, 0, 4f, scaleFactor, 16, 6, true, 0, -1, true, false);
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, particleVelocity, 0, new Rectangle(52, 174, 26, 26), null, Color.White, alpha, fadeSpeed, rotation, 0, 4f, scaleFactor, 16, 3, true, 0, -1, true, false);
        }


        /// <summary>
        /// Resets the fight. It creates new lasers, cues and hitboxes each time, clearing the three
        /// slot lists first so they hold exactly NUMBER_OF_MINES entries again.
        /// </summary>
        public override void Initialize()
        {
            vulnerableFXTimer = 0;
            listOfVulnerableLocations.Clear();
            loopingCue_moveNoise = MIRIZOAudioEngine.CreateLoopingCue("Warship Core Phase B Eye Move Loop");
            loopingCue_laser = MIRIZOAudioEngine.CreateLoopingCue("Crawling Core Laser Loop A");
            laserT = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            laserL = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            laserR = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            laserB = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(new Vector2(-9999), Vector2.Zero);
            // Only laserL gets audio, and the laser loop volume in Update also keys off laserL's
            // state.
            laserL.SetAudio("Semi Core Lazer Load Loop", null, "Semi Core Lazer cool down loop");
            hitboxList.Clear();
            hitboxInactiveTimerList.Clear();
            hitboxScaleList.Clear();
            for (int i = 0; i < NUMBER_OF_MINES; i++)
            {
                // Each slot is an 80×80 EnemyHitbox owned by this boss. A zero timer marks it
                // present, and a scale of 4 means full size.
                hitboxList.Add(MIRIZOEntityEngine.Make_EnemyHitbox(80, 80, this));
                hitboxInactiveTimerList.Add(0);
                hitboxScaleList.Add(4f);
            }
            // The setter resets nothing if the state was already Idle, which is why attackPhase
            // and attackTimer are zeroed again below.
            BossState = WarshipCoreState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            shotTimer = 0;
            shotCounter = 0;
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            coreGlowColour = ReflectType.Unreflectable;
            coreReflectAlpha = 0;
            eyelidClosedAmount = 0.5f;
            base.Initialize();
        }

        public override void Deactivate()
        {
            // The hitboxes are separate entities, so activation and deactivation must be passed on
            // to each one.
            foreach (EnemyHitbox hitbox in hitboxList)
            {
                hitbox.Deactivate();
            }
            base.Deactivate();
        }

        public override void Activate()
        {
            foreach (EnemyHitbox hitbox in hitboxList)
            {
                hitbox.Activate();
            }
            base.Activate();
        }

        //Vector2ToDegrees, but adjusted so the enemy always turns in the direction that "looks" nice
        private float vector2ToDegrees_Special(Vector2 input)
        {
            // Adds 180 to the heading in degrees and takes the absolute value. The Rush warning
            // and the charge turning both use it, so the angles they compare follow one
            // convention.
            return Math.Abs(MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(input)) + 180);
        }

        //make sure the enemy's rotation in deg. stays between 360 and 0
        private float CoreRotationDeg
        {
            get { return coreRotationDeg; }
            set
            {
                coreRotationDeg = value;
                if (coreRotationDeg < 0) { coreRotationDeg += 360; }
                if (coreRotationDeg > 360) { coreRotationDeg -= 360; }
            }
        }

        //same as above, but for hitbox rotation
        private float HitboxRotationDeg
        {
            get { return hitboxRotationDeg; }
            set
            {
                hitboxRotationDeg = value;
                if (hitboxRotationDeg < 0) { hitboxRotationDeg += 360; }
                if (hitboxRotationDeg > 360) { hitboxRotationDeg -= 360; }
            }
        }

        //representing alpha value of the core's reflection (glowing circle) as a byte between min and max
        public byte CoreReflectAlpha
        {
            // Clamping before the cast keeps the value in byte range instead of wrapping; 300
            // becomes 255 and -10 becomes 0.
            get { return (byte)MathHelper.Clamp(coreReflectAlpha, 0, 255); }
            set
            {
                coreReflectAlpha = value;
            }
        }

        //getting new colour based on reflect alpha value
        public Color CoreReflectColour
        {
            // White with only the alpha varying, so tinting with it fades a sprite without
            // changing its hue.
            get { return new Color(255, 255, 255, (int)CoreReflectAlpha); }
        }

        /// <summary>
        /// Order per frame: movement-noise volume, the state switch, laser loop volume,
        /// base.Update, core glow, smoke from empty slots and finally ring placement. Ring
        /// placement runs after base.Update, so the slots follow the position for this frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            if (BossState == WarshipCoreState.Idle)
            {
                // Eases 20% per frame toward full volume in Idle and 5% per frame toward silence
                // in other states.
                loopingCue_moveNoise.Volume = MathHelper.Lerp(loopingCue_moveNoise.Volume, 1f, 0.2f);
            }
            else
            {
                loopingCue_moveNoise.Volume = MathHelper.Lerp(loopingCue_moveNoise.Volume, 0f, 0.05f);
            }
            loopingCue_moveNoise.Update(Center, Velocity.Length(), loopingCue_moveNoise.Volume);
            switch (BossState)
            {
                case WarshipCoreState.Idle:
                    {
                        // Counts the present slots. With two or fewer, MIRIZOStyleEngine.Persist
                        // is called on every Idle frame.
                        int minesRemaining = 0;
                        for (int i = 0; i < NUMBER_OF_MINES; i++)
                        {
                            if (IsMineAvailable(i)) { minesRemaining++; }
                        }
                        if (minesRemaining <= 2) { MIRIZOStyleEngine.Persist(); }

                        //position is set directly in this state
                        Velocity = Vector2.Zero;

                        wasReflected = false;

                        // Zero counts as both signs here, so the sound plays whenever the radius
                        // reaches or passes zero between frames.
                        if (previousOffsetRadius >= 0 && OffsetRadius <= 0 ||
                            previousOffsetRadius <= 0 && OffsetRadius >= 0)
                        {
                            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Quickly Change Place", Center);
                        }
                        previousOffsetRadius = OffsetRadius;

                        // Setup for the visit. The crossing speed keeps the sign of OffsetRadius,
                        // so the first push drives the core outward on its current side until the
                        // clamp stops it at the edge.
                        if (attackPhase == 0)
                        {
                            moveCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_idleMovesMin), MIRIZODifficultyEngine.GetValue(_idleMovesMax) + 1);
                            if (OffsetRadius < 0)
                            {
                                movementSpeed = -MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }
                            else
                            {
                                movementSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }
                            //override normal circling behaviour if the boss is in the middle of looping to get to the other side
                            Vector2 circlingDistanceVector = Center - ARENA_CENTER;
                            // When the core is within one tile of the centre, as after Mines or
                            // IdleSpecial, the speed is forced positive and OffsetRotationDeg is
                            // taken from the direction to the player target.
                            if (circlingDistanceVector.Length() < Game1.TileSize)
                            {
                                movementSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                                OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center)));
                            }
                            // Mines cannot be reflected while the boss is in Idle.
                            for (int i = 0; i < NUMBER_OF_MINES; i++) { hitboxList[i].ReflectType = ReflectType.Unreflectable; }

                            //Set cowering-player shot values
                            shotTimer = -MIRIZODifficultyEngine.GetValue(_idleCowerGracePeriod);
                            shotCounter = 0;

                            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Quickly Change Place", Center);
                            loopingCue_laser.Volume = 0;

                            // The 0.7 factor affects only this first outward push. Later crossings
                            // reset the speed to the full table value.
                            movementSpeed *= 0.7f;

                            attackTimer = 0;
                            // Jumps straight to 2, an even pause-then-cross phase. The first
                            // crossing starts from near the centre, so its pause ends without a
                            // mine release.
                            attackPhase = 2;

                            // These players go straight to IdleSpecial. The state change zeroes
                            // attackPhase and attackTimer, while moveCounter and movementSpeed
                            // keep the values set above.
                            if (Game1.Player is Player_White || Game1.Player is Player_Valentine)
                            {
                                //these characters always get the spinning laser attack
                                BossState = WarshipCoreState.IdleSpecial;
                            }
                        }
                        else if (moveCounter <= 0)
                        {
                            // Keeps circling while the speed decays by 0.925 per frame. From 2.0
                            // it falls below 0.05 after about 48 frames; the attack is then
                            // chosen.
                            OffsetRotationDeg += movementSpeed * MIRIZOTimeEngine.TimeSpeed;
                            movementSpeed += (movementSpeed * 0.925f - movementSpeed) * MIRIZOTimeEngine.TimeSpeed;
                            if (Math.Abs(movementSpeed) < 0.05f)
                            {
                                movementSpeed = 0;
                                coreGlowColour = ReflectType.Unreflectable;
                                // These three players choose between Mines and Rush, and can get a
                                // repeat once. Other players choose among DarkMatter, Mines and
                                // Rush, never the same one twice in a row.
                                if (Game1.Player is Player_White || Game1.Player is Player_Valentine || Game1.Player is Player_Plucky)
                                {
                                    BossState = GetRandomBossState(2, 3, true);
                                }
                                else
                                {
                                    BossState = GetRandomBossState(1, 3, false);
                                }
                            }
                        }
                        else
                        {
                            //shoot shots at cowering player
                            if (MIRIZODifficultyEngine.GetValue(_idleFireMinesAtCoweringPlayers))
                            {
                                //a player is only valid if they're close to the edge of the arena
                                bool p1IsValid = false;
                                bool p2IsValid = false;
                                // A player is counted as cowering when farther from the centre
                                // than the core's path plus a third of its radius.
                                Vector2 playerCircleVector = Game1.Player.Center - ARENA_CENTER;
                                if (playerCircleVector.Length() > ARENA_RADIUS + Radius / 3)
                                {
                                    p1IsValid = true;
                                }
                                if (Game1.IsCoop)
                                {
                                    Vector2 playerTwoCircleVector = Game1.PlayerTwo.Center - ARENA_CENTER;
                                    if (playerTwoCircleVector.Length() > ARENA_RADIUS + Radius / 3)
                                    {
                                        p2IsValid = true;
                                    }
                                }

                                // With no one cowering, the timer is pinned to -grace every frame,
                                // so the grace restarts whenever players move back inward.
                                if (!p1IsValid && !p2IsValid)
                                {
                                    //player is nice and near the middle, don't freak out just yet
                                    shotTimer = -MIRIZODifficultyEngine.GetValue(_idleCowerGracePeriod);
                                }
                                else
                                {
                                    //at least one player is distressed...
                                    if (p1IsValid && p2IsValid)
                                    {
                                        // Both players cowering: GetNewPlayerTarget chooses. With
                                        // one, that player is targeted directly.
                                        GetNewPlayerTarget();
                                    }
                                    else if (p1IsValid)
                                    {
                                        SetPlayerTarget(Game1.Player);
                                    }
                                    else if (p2IsValid)
                                    {
                                        SetPlayerTarget(Game1.PlayerTwo);
                                    }
                                    else
                                    {
                                        GetNewPlayerTarget();
                                    }

                                    // The timer only advances while someone is cowering.
                                    shotTimer += elapsedTimeMilliseconds;
                                    if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleCowerShotCooldown))
                                    {
                                        //fire shot at current target
                                        Vector2 shotVector = Center - PlayerTarget.Center;
                                        // No shot is fired within six tiles of the target. The
                                        // timer keeps its value, so a shot goes off as soon as the
                                        // target moves farther away.
                                        if (shotVector.Length() > 6 * Game1.TileSize)
                                        {
                                            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Shoot Bomb", Center, 1f, -99f, true);
                                            B_WarshipCore_Mine shotFired = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(Center);
                                            // Launched aimed at the current target with zero
                                            // warmup, unreflectable, then marked slow.
                                            shotFired.Launch(ReflectType.Unreflectable, 0, this, PlayerTarget);
                                            shotFired.MarkSlow();
                                            // Restarts from -64..-1, so later shots come every
                                            // cooldown plus up to 64 ms.
                                            shotTimer = Game1.RandomNumber.Next(-64, 0);
                                            shotCounter++;
                                        }
                                    }
                                }
                            }
                            // Odd phases circle. Once the arc is used up, a crossing is spent; if
                            // more remain, the speed is set to full and signed against
                            // OffsetRadius, which carries the core through the centre to the far
                            // edge. With none left, the circling speed stays and the deceleration
                            // branch takes over.
                            if (attackPhase % 2 == 1)
                            {
                                OffsetRotationDeg += movementSpeed * MIRIZOTimeEngine.TimeSpeed;
                                moveAmount -= MIRIZODifficultyEngine.GetValue(_idleCirclingMoveSpeed) * MIRIZOTimeEngine.TimeSpeed;
                                if (moveAmount <= 0)
                                {
                                    moveCounter--;
                                    if (moveCounter > 0)
                                    {
                                        if (OffsetRadius > 0)
                                        {
                                            movementSpeed = -MIRIZODifficultyEngine.GetValue(_moveSpeed);
                                        }
                                        else
                                        {
                                            movementSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                                        }
                                    }
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // Even phases pause, then cross. The release at the end of the
                                // pause needs full radius, so it happens only on the edge and not
                                // on the first push from the centre.
                                if (attackTimer < MIRIZODifficultyEngine.GetValue(_idlePauseBeforeCross))
                                {
                                    attackTimer += elapsedTimeMilliseconds;
                                    //launch mine on left side of arena before going to right side
                                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idlePauseBeforeCross) &&
                                        Math.Abs(OffsetRadius) >= ARENA_RADIUS &&
                                        MIRIZODifficultyEngine.GetValue(_idleLaunchMines))
                                    {
                                        B_WarshipCore_Mine mineReleased = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(Center);
                                        mineReleased.Detonate();
                                        MIRIZOAudioEngine.PlaySound("Warship Core Release Bomb", Center);
                                    }
                                }
                                else
                                {
                                    // Crossing. The OffsetRadius clamp stops the core at the edge,
                                    // where the speed switches to the signed circling speed, a
                                    // mine may drop and a new arc of 100–199 begins.
                                    OffsetRadius += movementSpeed * MIRIZOTimeEngine.TimeSpeed;
                                    //launch mine on right side of arena before going to left side
                                    if (Math.Abs(OffsetRadius) >= ARENA_RADIUS)
                                    {
                                        if (movementSpeed < 0)
                                        {
                                            movementSpeed = -MIRIZODifficultyEngine.GetValue(_idleCirclingMoveSpeed);
                                        }
                                        else
                                        {
                                            movementSpeed = MIRIZODifficultyEngine.GetValue(_idleCirclingMoveSpeed);
                                        }
                                        if (MIRIZODifficultyEngine.GetValue(_idleLaunchMines))
                                        {
                                            B_WarshipCore_Mine mineReleased = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(Center);
                                            mineReleased.Detonate();
                                            MIRIZOAudioEngine.PlaySound("Warship Core Release Bomb", Center);
                                        }
                                        moveAmount = Game1.RandomNumber.Next(100, 200);
                                        attackPhase++;
                                        attackTimer = 0;
                                    }
                                }
                            }
                        }
                        // Idle places the core directly from polar values every frame. With zero
                        // rotation and OffsetRadius -576, the core sits 576 above the centre in
                        // screen coordinates.
                        center = ARENA_CENTER + Vector2.Transform(new Vector2(0, OffsetRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(OffsetRotationDeg)));

                        // Stays zero once no crossings remain, which makes the lerp below hold the
                        // ring's current angle.
                        Vector2 arenaCenterVector = Vector2.Zero;
                        if (moveCounter > 0)
                        {
                            // For each empty slot, it records it as the east edge of a gap if the
                            // previous slot is present, and as the west edge if the next slot is
                            // present. The defaults 15 and 0 leave the offset at 0 unless a gap is
                            // found with east below west.
                            int closestEastCornerMine = 15;
                            int closestWestCornerMine = 0;
                            for (int i = 0; i < NUMBER_OF_MINES; i++)
                            {
                                int prev = i - 1;
                                if (prev < 0) { prev += NUMBER_OF_MINES; }
                                int next = i + 1;
                                if (next >= NUMBER_OF_MINES) { next -= NUMBER_OF_MINES; }
                                if (!IsMineAvailable(i))
                                {
                                    if (IsMineAvailable(prev)) { closestEastCornerMine = i; }
                                    if (IsMineAvailable(next)) { closestWestCornerMine = i; }
                                }
                            }
                            int shortestMineToArenaCenter = 0;
                            if (closestEastCornerMine < closestWestCornerMine)
                            {
                                // With slots 4–6 empty, east is 4 and west is 6, giving 5. With
                                // slots 4–7 empty it gives 5.5, truncated to 5. A gap that wraps
                                // past slot 0, such as 11 and 0, fails the test and keeps 0.
                                shortestMineToArenaCenter = (int)MathHelper.Lerp(closestEastCornerMine, closestWestCornerMine, 0.5f);
                            }

                            //face the arms towards the center of the arena
                            //this keeps the arms facing the correct direction, and prevents the invisible hitbox from clipping offscreen
                            arenaCenterVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, ARENA_CENTER)) - MathHelper.ToRadians(30 * shortestMineToArenaCenter)));
                        }

                        // Eases the ring heading by lerping its unit vector toward the target. A
                        // zero target only shortens the vector without turning it, so the angle
                        // holds still.
                        HitboxRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(HitboxRotationDeg))), arenaCenterVector, 0.4f * MIRIZOTimeEngine.TimeSpeed)));

                        // orient eyelids towards the arena's center
                        CoreRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(Vector2.Lerp(Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg))), MIRIZOUtility.NormalizedVectorFacingTarget(Center, new Vector2(BossRoom_CenterX, BossRoom_CenterY)), 0.25f * MIRIZOTimeEngine.TimeSpeed)));
                    }
                    break;
                case WarshipCoreState.IdleSpecial:
                    {
                        //move to the center and spin the lasers circularly
                        //the mines spin along with the eyelids
                        if (attackPhase == 0)
                        {
                            // Only the magnitude matters here: phase 1 takes Math.Abs, so the
                            // approach speed is 0.6 × the table value.
                            if (OffsetRadius > 0)
                            {
                                movementSpeed = -MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }
                            else
                            {
                                movementSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }
                            loopingCue_laser.Volume = 0;
                            rotationSpeedDeg = 0;

                            movementSpeed *= 0.6f;

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            // Aims for 1° or 359°, whichever side the core is already on. The step
                            // is 5% of the difference, clamped to ±3.5. From 90° that is 0.05 × (1
                            // - 90) = -4.45, clamped to -3.5.
                            float newCoreRotationDeg = 1f;
                            if (CoreRotationDeg > 180)
                                newCoreRotationDeg = 359f;
                            //gradually adjust core to face down. actual velocity needs to be clamped due to joke spinning over 360 deg.
                            float coreRotationAmount = MathHelper.Clamp(MathHelper.Lerp(CoreRotationDeg, newCoreRotationDeg, 0.05f) - CoreRotationDeg, -3.5f, 3.5f);
                            CoreRotationDeg += coreRotationAmount * MIRIZOTimeEngine.TimeSpeed;

                            HitboxRotationDeg = CoreRotationDeg;

                            //calculate required velocity to get to center, while moving as fast as possible.
                            //avoid bumping into walls at any cost.
                            movementSpeed = Math.Abs(movementSpeed);
                            // Each frame moves 10% of the remaining distance, capped at
                            // movementSpeed. From 400 away with speed 18, the 40 step is cut to
                            // 18, and near the centre the 10% steps ease the core in.
                            Vector2 desiredVelocity = Vector2.Lerp(Center, ARENA_CENTER, 0.1f) - Center;

                            if (desiredVelocity.Length() > movementSpeed)
                            {
                                desiredVelocity = MIRIZOUtility.SafeNormalize(desiredVelocity) * movementSpeed;
                            }
                            center += desiredVelocity * MIRIZOTimeEngine.TimeSpeed;


                            //once on center, lock in place and continue attack phase
                            Vector2 distToArenaCenter = Center - ARENA_CENTER;
                            // Snaps onto the centre only when it is within 16 × TimeSpeed and the
                            // core turned less than 0.5° this frame. Both rotations are then
                            // zeroed so the lasers start axis-aligned.
                            if (distToArenaCenter.Length() <= 16 * MIRIZOTimeEngine.TimeSpeed && Math.Abs(coreRotationAmount) < 0.5f)
                            {
                                OffsetRadius = 0;
                                center = ARENA_CENTER;
                                CoreRotationDeg = 0;
                                HitboxRotationDeg = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_specIdleWarmupPreLaser))
                            {
                                // The spin starts at the min speed, in a random direction.
                                rotationSpeedDeg = MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMinDeg);
                                //reverse direction of spin?
                                if (MIRIZOUtility.GetRandomBool())
                                    rotationSpeedDeg *= -1;

                                CoreRotationDeg = 0;
                                HitboxRotationDeg = 0;

                                if (MIRIZODifficultyEngine.GetValue(_specIdleFireAllLasers))
                                {
                                    // Each beam starts 180 px from Center along its axis. Vertical
                                    // beams are purple and horizontal beams yellow; the two-beam
                                    // mode uses purple on the left and yellow on the right.
                                    laserT.Fire(Center - (new Vector2(0, 1) * 180), new Vector2(0, -1), ReflectType.Purple, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1); //up
                                    laserB.Fire(Center + (new Vector2(0, 1) * 180), new Vector2(0, 1), ReflectType.Purple, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1);  //down
                                    laserL.Fire(Center - (new Vector2(1, 0) * 180), new Vector2(-1, 0), ReflectType.Yellow, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1);  //left
                                    laserR.Fire(Center + (new Vector2(1, 0) * 180), new Vector2(1, 0), ReflectType.Yellow, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1);   //right
                                }
                                else
                                {
                                    laserL.Fire(Center - (new Vector2(1, 0) * 180), new Vector2(-1, 0), ReflectType.Purple, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1);  //left
                                    laserR.Fire(Center + (new Vector2(1, 0) * 180), new Vector2(1, 0), ReflectType.Yellow, MIRIZODifficultyEngine.GetValue(_specIdleWarmupLaser), -1, -1, 10, -1);   //right
                                }
                                attackTimer = 0;
                                attackPhase++;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            //rotate core
                            if (rotationSpeedDeg < 0)
                            {
                                // Speeds the spin up while keeping its sign, within [min, max] for
                                // positive spin or [-max, -min] for negative spin.
                                rotationSpeedDeg = MathHelper.Clamp(
                                    rotationSpeedDeg - MIRIZODifficultyEngine.GetValue(_specIdleRevUpSpeed) * MIRIZOTimeEngine.TimeSpeed,
                                    -MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMaxDeg), -MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMinDeg));
                            }
                            else
                            {
                                rotationSpeedDeg = MathHelper.Clamp(
                                    rotationSpeedDeg + MIRIZODifficultyEngine.GetValue(_specIdleRevUpSpeed) * MIRIZOTimeEngine.TimeSpeed,
                                    MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMinDeg), MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMaxDeg));
                            }
                            CoreRotationDeg += rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                            HitboxRotationDeg = CoreRotationDeg;

                            //shoot projecitles
                            //only start shooting when speed is halfway there
                            if (Math.Abs(rotationSpeedDeg) >= MIRIZODifficultyEngine.GetValue(_specIdleRotSpeedMaxDeg) / 2)
                            {
                                int shotCooldown = MIRIZODifficultyEngine.GetValue(_specIdleShotCooldown);
                                if (Game1.Player is Player_White && shotCooldown < 200)
                                {
                                    //cap whites SP at 200
                                    shotCooldown = 200;
                                }
                                shotTimer += elapsedTimeMilliseconds;
                                {
                                    if (shotTimer >= shotCooldown)
                                    {
                                        // The starting vector sits one quarter turn before the
                                        // first direction, because the loop rotates by 90° before
                                        // every shot. The two-shot mode starts from
                                        // -CoreRotationDeg and fires loop steps 0 and 2, which
                                        // point in opposite directions.
                                        Vector2 shotVelocity = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-135 - CoreRotationDeg)));
                                        ReflectType shotReflectColour = ReflectType.Purple;
                                        // The colour flips every 45° of rotation: 130° leaves 40
                                        // and fires purple, while 150° leaves 60 and fires yellow.
                                        if (CoreRotationDeg % 90 > 45)
                                        {
                                            shotReflectColour = ReflectType.Yellow;
                                        }
                                        if (!MIRIZODifficultyEngine.GetValue(_specIdleFireAllBullets))
                                        {
                                            shotVelocity = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-CoreRotationDeg)));
                                        }
                                        MIRIZOAudioEngine.PlaySound("Generic Shoot", Center);
                                        for (int i = 0; i < 4; i++)
                                        {
                                            shotVelocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(shotVelocity, Matrix.CreateRotationZ(MathHelper.ToRadians(90))));

                                            //if fireAllBullets is false, then skip shotvelocity 1,3
                                            if (!MIRIZODifficultyEngine.GetValue(_specIdleFireAllBullets) && (i == 1 || i == 3))
                                            {
                                                continue;
                                            }

                                            // Each bullet spawns 128 px out and is aimed at a
                                            // point 640 px out along the same direction.
                                            Enemy.FireBullet(Center + shotVelocity * 128, Center + shotVelocity * 640, false, MIRIZODifficultyEngine.GetValue(_specIdleShotSpeed), BulletStyle.Blast96, shotReflectColour);
                                        }

                                        // Resetting to 0 drops any overshoot, so volleys come at
                                        // the cooldown rounded up to whole frames.
                                        shotTimer = 0;
                                    }
                                }
                            }

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_specIdleAttackDuration))
                            {
                                // Stop is called on all four beams, including any not fired in the
                                // two-beam mode.
                                laserT.Stop();
                                laserB.Stop();
                                laserL.Stop();
                                laserR.Stop();
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            // The spin decays by 1.25% per frame; from 0.7 it takes roughly 210
                            // frames to reach 0.05.
                            rotationSpeedDeg = MathHelper.Lerp(rotationSpeedDeg, 0f, 0.0125f * MIRIZOTimeEngine.TimeSpeed);
                            CoreRotationDeg += rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                            HitboxRotationDeg = CoreRotationDeg;


                            attackTimer += elapsedTimeMilliseconds;
                            if (rotationSpeedDeg <= 0.05f && attackTimer >= MIRIZODifficultyEngine.GetValue(_specIdleAttackCooldown))
                            {
                                //pick between mine spam and rush
                                BossState = GetRandomBossState(2, 3, true);
                            }
                        }

                        // Runs every IdleSpecial frame, even before firing, so each beam tracks
                        // the core's rotation with its origin 180 px out along its direction.
                        laserT.LaserDirection = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(0, -180), Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg))));
                        laserT.LaserOrigin = Center + laserT.LaserDirection * 180;
                        laserB.LaserDirection = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(0, 180), Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg))));
                        laserB.LaserOrigin = Center + laserB.LaserDirection * 180;
                        laserL.LaserDirection = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(-180, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg))));
                        laserL.LaserOrigin = Center + laserL.LaserDirection * 180;
                        laserR.LaserDirection = MIRIZOUtility.SafeNormalize(Vector2.Transform(new Vector2(180, 0), Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg))));
                        laserR.LaserOrigin = Center + laserR.LaserDirection * 180;
                    }
                    break;
                // Phase 0 pulls the core in from the edge or refills slots, phase 1 fires four
                // mines at the target and phase 2 waits before Idle. The lerp acts on the raw
                // number, so 350° eases down through 180° rather than up to 360°.
                case WarshipCoreState.DarkMatter:
                    {
                        //gradually twist all mines back to 0 deg. (this means there's no need to set the hitbox rotation manually in this state)
                        float desiredRot = MathHelper.Lerp(CoreRotationDeg, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        HitboxRotationDeg = desiredRot;
                        CoreRotationDeg = desiredRot;

                        if (attackPhase == 0)
                        {
                            // attackTimer works as a one-shot flag here, so the sound plays once.
                            if (attackTimer <= 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Quickly Change Place", Center);
                                attackTimer = 1;
                            }
                            //since it's possible for the bomb launching anim to begin before the boss has exited the middle themselves,
                            //have a timer that prevents the lauching anim until core is either stationary or on edge of screen
                            if (Center.X > BossRoom_MaxX - 512 || Center.X < BossRoom_MinX + 512 ||
                                Center.Y > BossRoom_MaxY - 512 || Center.Y < BossRoom_MinY + 512)
                            {
                                if (OffsetRadius > 0)
                                {
                                    OffsetRadius -= MIRIZODifficultyEngine.GetValue(_moveSpeed) * 0.5f * MIRIZOTimeEngine.TimeSpeed;
                                }
                                else
                                {
                                    OffsetRadius += MIRIZODifficultyEngine.GetValue(_moveSpeed) * 0.5f * MIRIZOTimeEngine.TimeSpeed;
                                }
                                if (Math.Abs(OffsetRadius) < MIRIZODifficultyEngine.GetValue(_moveSpeed) * 2)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                //quickly revive any lost mines
                                for (int i = 0; i < hitboxList.Count; i++)
                                {
                                    // A 1 ms timer lets the slot loop at the end of this same
                                    // Update finish the countdown, so empty slots refill at once
                                    // with the ready sound.
                                    if (hitboxInactiveTimerList[i] > 0)
                                    {
                                        hitboxInactiveTimerList[i] = 1f;
                                    }
                                }
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 50)
                                {
                                    GetNewPlayerTarget();
                                    HitboxRotationDeg = 0;
                                    CoreRotationDeg = 0;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Dot product of straight up with the direction to the target: 1 means
                            // the target is directly above, -1 directly below. The bands at ±0.25
                            // and ±0.75 pick the slot rows.
                            float playerFaceDotVector = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
                            //main bomb = corresponding to player's reflectable colour
                            ReflectType mainBombReflect = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            // With the difficulty's unreflectable chance, the main mines take the
                            // player's opposite colour instead.
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                mainBombReflect = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            // The minor mines always take the other of the two colours.
                            ReflectType minorBombReflect = ReflectType.Purple;
                            if (mainBombReflect == ReflectType.Purple)
                                minorBombReflect = ReflectType.Yellow;


                            //on some difficulties, skip mines the player can't reflect (single player only)
                            bool launchMinorMines = true;
                            bool launchMainMines = true;
                            // In this branch the warning particle shows the player's matching
                            // colour, and no warning sound plays.
                            if (MIRIZODifficultyEngine.GetValue(_launchSkipUnreflectableMines) && !Game1.IsCoop)
                            {
                                if (mainBombReflect == Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer))
                                {
                                    launchMainMines = false;
                                }
                                if (minorBombReflect == Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer))
                                {
                                    launchMinorMines = false;
                                }
                                makeParticle_ReflectWarning(Center, 3, Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer));
                            }
                            else
                            {
                                //make particle
                                makeParticle_ReflectWarning(Center, 3, mainBombReflect);
                                MIRIZOAudioEngine.PlaySound("Warship Core Phase B Bomb Shoot Warning", Center, 1f, -99f, true);
                            }

                            // Two slots for the main colour and two for the minor colour, chosen
                            // from the rows below.
                            int minesMainSpace = 0;
                            int minesMainSpace2 = 0;

                            int minesMinorSpace = 0;
                            int minesMinorSpace2 = 0;

                            bool target_west = false;

                            if (PlayerTarget.Center.X < Center.X)
                                target_west = true;

                            // Rows depend on the target's side and dot band; the straight-up and
                            // straight-down rows are the same for both sides. A level target on
                            // the left (dot 0) uses main 5 and 1 and minor 4 and 2.
                            if (target_west)
                            {
                                //north
                                if (playerFaceDotVector >= 0.75f)
                                {
                                    minesMainSpace = 8;
                                    minesMinorSpace = 7;
                                    minesMinorSpace2 = 5;
                                    minesMainSpace2 = 4;
                                }
                                else if (playerFaceDotVector >= 0.25f)
                                {
                                    minesMainSpace = 6;
                                    minesMinorSpace = 5;
                                    minesMinorSpace2 = 4;
                                    minesMainSpace2 = 3;
                                }
                                else if (playerFaceDotVector >= -0.25f)
                                {
                                    minesMainSpace = 5;
                                    minesMinorSpace = 4;
                                    minesMinorSpace2 = 2;
                                    minesMainSpace2 = 1;
                                }
                                else if (playerFaceDotVector >= -0.75f)
                                {
                                    minesMainSpace = 3;
                                    minesMinorSpace = 2;
                                    minesMinorSpace2 = 1;
                                    minesMainSpace2 = 0;
                                }
                                else
                                {
                                    minesMainSpace = 2;
                                    minesMinorSpace = 1;
                                    minesMinorSpace2 = 11;
                                    minesMainSpace2 = 10;
                                }
                            }
                            else
                            {
                                //north
                                if (playerFaceDotVector >= 0.75f)
                                {
                                    minesMainSpace = 8;
                                    minesMinorSpace = 7;
                                    minesMinorSpace2 = 5;
                                    minesMainSpace2 = 4;
                                }
                                else if (playerFaceDotVector >= 0.25f)
                                {
                                    minesMainSpace = 9;
                                    minesMinorSpace = 8;
                                    minesMinorSpace2 = 7;
                                    minesMainSpace2 = 6;
                                }
                                else if (playerFaceDotVector >= -0.25f)
                                {
                                    minesMainSpace = 11;
                                    minesMinorSpace = 10;
                                    minesMinorSpace2 = 8;
                                    minesMainSpace2 = 7;
                                }
                                else if (playerFaceDotVector >= -0.75f)
                                {
                                    minesMainSpace = 0;
                                    minesMinorSpace = 11;
                                    minesMinorSpace2 = 10;
                                    minesMainSpace2 = 9;
                                }
                                else
                                {
                                    minesMainSpace = 2;
                                    minesMinorSpace = 1;
                                    minesMinorSpace2 = 11;
                                    minesMainSpace2 = 10;
                                }
                            }
                            // Warmup order is main first, then the second main, the first minor
                            // and the second minor, at base + 0, 1, 2 and 3 steps. launchMine
                            // ignores empty slots, so a missing mine simply is not fired.
                            if (launchMainMines && launchMinorMines)
                            {
                                launchMine(minesMainSpace++, 20, mainBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines) * 0);
                                launchMine(minesMinorSpace++, 20, minorBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines) * 2);
                                launchMine(minesMinorSpace2++, 20, minorBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines) * 3);
                                launchMine(minesMainSpace2++, 20, mainBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines));
                            }
                            else if (launchMainMines)
                            {
                                launchMine(minesMainSpace++, 20, mainBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines) * 0);
                                launchMine(minesMainSpace2++, 20, mainBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines));
                            }
                            else
                            {
                                launchMine(minesMinorSpace++, 20, minorBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines) * 0);
                                launchMine(minesMinorSpace2++, 20, minorBombReflect, MIRIZODifficultyEngine.GetValue(_launchMinesBaseWarmup) + MIRIZODifficultyEngine.GetValue(_launchAdditionalWarmupPerMines));
                            }

                            // The shake and the phase advance happen even when no listed slot was
                            // available.
                            Game1.Camera.Shake(40f, 0.975f);
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_launchCooldown))
                            {
                                BossState = WarshipCoreState.Idle;
                            }
                        }
                        // Also rebuilt from polar values, so shrinking OffsetRadius in phase 0
                        // slides the core toward the centre along its current angle.
                        center = ARENA_CENTER + Vector2.Transform(new Vector2(0, OffsetRadius * 1), Matrix.CreateRotationZ(MathHelper.ToRadians(OffsetRotationDeg)));
                    }
                    break;
                case WarshipCoreState.Mines:
                    {
                        // The spin gains 0.125° per frame up to 3.5°, reaching its cap after 28
                        // frames.
                        float rotationAccelerationRate = 0.125f;
                        float rotationMaximumDeg = 3.5f;
                        if (attackPhase == 0)
                        {
                            // MIRIZOStyleEngine.Persist is called on every frame of phases 0 to 3.
                            MIRIZOStyleEngine.Persist();

                            if (OffsetRadius > 0)
                            {
                                movementSpeed = -MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }
                            else
                            {
                                movementSpeed = MIRIZODifficultyEngine.GetValue(_moveSpeed);
                            }

                            //quickly revive necessary mines
                            for (int i = 0; i < hitboxList.Count; i++)
                            {
                                // Refills every empty slot so the full ring can be jettisoned in
                                // phase 4.
                                if (hitboxInactiveTimerList[i] > 0)
                                {
                                    hitboxInactiveTimerList[i] = 1f;
                                }
                            }
                            rotationSpeedDeg = 0;

                            movementSpeed *= 0.6f;

                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            MIRIZOStyleEngine.Persist();
                            rotationSpeedDeg = MathHelper.Clamp(rotationSpeedDeg + rotationAccelerationRate * MIRIZOTimeEngine.TimeSpeed, 0f, rotationMaximumDeg);

                            movementSpeed = Math.Abs(movementSpeed);
                            Vector2 desiredVelocity = Vector2.Lerp(Center, ARENA_CENTER, 0.1f) - Center;

                            if (desiredVelocity.Length() > movementSpeed)
                            {
                                desiredVelocity = MIRIZOUtility.SafeNormalize(desiredVelocity) * movementSpeed;
                            }

                            center += desiredVelocity * MIRIZOTimeEngine.TimeSpeed;

                            //once on center, lock in place and continue attack phase
                            Vector2 distToArenaCenter = Center - ARENA_CENTER;
                            // Unlike IdleSpecial, only distance is checked here, since this state
                            // does not align the core before stopping.
                            if (distToArenaCenter.Length() <= 16 * MIRIZOTimeEngine.TimeSpeed)
                            {
                                OffsetRadius = 0;
                                center = ARENA_CENTER;
                                attackPhase++;
                                // Phase 2 counts this value down, giving a pause of the warmup
                                // plus a random 0–99 ms.
                                attackTimer = MIRIZODifficultyEngine.GetValue(_mineSpamWarmup) + Game1.RandomNumber.Next(0, 100);
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            MIRIZOStyleEngine.Persist();
                            rotationSpeedDeg = MathHelper.Clamp(rotationSpeedDeg + rotationAccelerationRate * MIRIZOTimeEngine.TimeSpeed, 0f, rotationMaximumDeg);

                            attackTimer -= elapsedTimeMilliseconds;
                            if (attackTimer <= 0)
                            {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 3)
                        {
                            MIRIZOStyleEngine.Persist();
                            // The spin falls 40% per frame and is cut to zero at 0.25 × TimeSpeed.
                            // From 3.5 that goes 2.1, 1.26, 0.76, 0.45, 0.27, 0.16, so it stops
                            // after six frames.
                            rotationSpeedDeg = MathHelper.Lerp(rotationSpeedDeg, 0f, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                            if (rotationSpeedDeg <= 0.25f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                //late-decelerate to prevent super long movement animation.
                                rotationSpeedDeg = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else if (attackPhase == 4)
                        {
                            float warmupTime = MIRIZODifficultyEngine.GetValue(_mineSpamWaitBeforeLaunchingMines);
                            attackTimer += elapsedTimeMilliseconds;
                            // Shake rises linearly to 40 over the warmup; 150 ms into a 300 ms
                            // warmup it is 20.
                            ShakeIntensity = ((attackTimer / warmupTime) * 40);
                            if (attackTimer >= warmupTime)
                            {
                                GameState_Playing.Camera.Shake(40, 0.975f);
                                MIRIZOAudioEngine.PlaySound("Warship Core Phase B Mass Bomb Attack", Center, 1f, -99f, true);
                                //for each mine, calculate a velocity based on direction of mine firing
                                Vector2 mineRotationDir = Vector2.Zero;
                                for (int i = 0; i < NUMBER_OF_MINES; i++)
                                {
                                    float speed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_mineSpamSpeedMin), MIRIZODifficultyEngine.GetValue(_mineSpamSpeedMax));

                                    //cap the speed of mines that launch along the horizontal or vertical axis
                                    //use native mine rotation to determine this
                                    mineRotationDir = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(GetMineRotation(i)));
                                    if (Math.Abs(mineRotationDir.X) > 0.875f)
                                    {
                                        speed = MathHelper.Clamp(speed, 0f, 21f);
                                    }
                                    if (Math.Abs(mineRotationDir.Y) > 0.875f)
                                    {
                                        speed = MathHelper.Clamp(speed, 0f, 13f);
                                    }

                                    // Empty slots are skipped; each launched slot is parked with a
                                    // 1500 ms timer.
                                    jettisonMine(i, speed);
                                }
                                // Every empty slot, including those just jettisoned, is cut to 96
                                // ms, so the ring refills almost at once.
                                for (int i = 0; i < hitboxList.Count; i++)
                                {
                                    if (hitboxInactiveTimerList[i] > 0)
                                    {
                                        hitboxInactiveTimerList[i] = 96f;
                                    }
                                }
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            // shotTimer is not reset in phases 5 and 6. After 250 ms, any mine
                            // overlapping the core is slowed by 2.5% per frame for the rest of the
                            // state.
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= 250)
                            {
                                foreach (B_WarshipCore_Mine bomb in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_Mine>())
                                {
                                    Vector2 bomb_to_core = bomb.Center - Center;
                                    if (bomb_to_core.Length() < bomb.Radius + Radius)
                                    {
                                        bomb.Velocity = Vector2.Lerp(bomb.Velocity, Vector2.Zero, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                                    }
                                }
                            }
                            // Phase 5 detonates every active B_WarshipCore_Mine in the world after
                            // the wait. Phase 6 waits for the detonation warning plus the cooldown
                            // before Idle.
                            if (attackPhase == 5)
                            {
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= MIRIZODifficultyEngine.GetValue(_mineSpamWaitBeforeTriggeringMines))
                                {
                                    foreach (B_WarshipCore_Mine bomb in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_Mine>())
                                    {
                                        bomb.Detonate();
                                    }
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                //given enough time, go back to idle state
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= (MIRIZODifficultyEngine.GetValue(B_WarshipCore_PI._minesDetonateWarning) + MIRIZODifficultyEngine.GetValue(_mineSpamCooldown)))
                                {
                                    BossState = WarshipCoreState.Idle;
                                }
                            }
                        }
                        // Applied on every Mines frame after the phase logic. Both rotations turn
                        // together, so the eyelids and the ring stay in step.
                        CoreRotationDeg -= rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                        HitboxRotationDeg -= rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                    }
                    break;
                case WarshipCoreState.Rush:
                    {
                        //after a perfect reflect, check whether the core has hit an arena wall
                        if (wasReflected)
                        {
                            // Each bound is tested in else-if order, so at most one wall handler
                            // runs per frame. The handlers get a zero adjustment vector because
                            // the room edge is found here rather than from tiles.
                            if (MinX < BossRoom_MinX)
                            {
                                onTileCollision_LeftSide(Vector2.Zero, 0);
                            }
                            else if (MaxX > BossRoom_MaxX)
                            {
                                onTileCollision_RightSide(Vector2.Zero, 0);
                            }
                            else if (MinY < BossRoom_MinY)
                            {
                                onTileCollision_Ceiling(Vector2.Zero, 0);
                            }
                            else if (MaxY > BossRoom_MaxY)
                            {
                                onTileCollision_Floor(Vector2.Zero, 0);
                            }
                        }
                        else
                        {
                            // Phase 0 refills slots and waits 50 ms, and phase 1 picks colour and
                            // target. Phase 2 aims, phase 3 charges until a wall handler sets
                            // phase 4, phase 4 slows, and phase 5 returns to the edge.
                            if (attackPhase == 0)
                            {
                                rotationSpeedDeg = 0;

                                //same as dark matter attack
                                for (int i = 0; i < hitboxList.Count; i++)
                                {
                                    if (hitboxInactiveTimerList[i] > 0)
                                    {
                                        hitboxInactiveTimerList[i] = 1f;
                                    }
                                }
                                attackTimer += elapsedTimeMilliseconds;
                                if (attackTimer >= 50)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 1)
                            {
                                rotationSpeedDeg = 0;
                                //set current reflect type
                                ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                rushTwice = false;
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    //coop should only rush twice for the "correct" reflect type, unreflectable can only charge once
                                    if (!Game1.IsCoop)
                                    {
                                        rushTwice = true;
                                    }
                                }

                                //update hitboxes to be current reflect type
                                setHitboxReflectType(ReflectType);
                                makeParticle_ReflectWarning(Center, 3, ReflectType);
                                // The target is chosen to match the rush colour.
                                GetNewPlayerTarget_MatchingReflectType(ReflectType);

                                MIRIZOAudioEngine.PlaySound("Warship Core Phase B Charge Warning", Center, 1f, -99f, true);

                                //continue to next attack phase
                                attackPhase++;
                                attackTimer = 0;
                            }
                            else if (attackPhase == 2)
                            {
                                // During the warning the heading snaps to the target each frame.
                                // The charge then turns only at _rushTurnSpeed.
                                CoreRotationDeg = vector2ToDegrees_Special(MIRIZOUtility.NormalizedVectorFacingTarget(PlayerTarget.Center, Center));
                                float warmupTime = MIRIZODifficultyEngine.GetValue(_rushWarningTime);
                                attackTimer += elapsedTimeMilliseconds;
                                ShakeIntensity = ((attackTimer / warmupTime) * 40);
                                // Strict comparison here, unlike the >= used by the other
                                // warnings.
                                if (attackTimer > warmupTime)
                                {
                                    Game1.Camera.Shake(28, 0.98f);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 3)
                            {
                                // extraUpdates stays 1 for the whole charge. It is cleared in
                                // phase 4 and in hitWall_Reflected.
                                extraUpdates = 1;
                                //rotate to face player (but slowly - player can dodge current direction movement
                                //unless they're too close to boss
                                if (!(Game1.Player is Player_Valentine) &&
                                    !(Game1.Player is Player_Plucky)
                                    )
                                {
                                    float coreCurrentDeg = CoreRotationDeg;
                                    float coreToPlayerDeg = vector2ToDegrees_Special(MIRIZOUtility.NormalizedVectorFacingTarget(PlayerTarget.Center, Center));
                                    // Chooses the shorter way round. From 350° to 10° the gap is
                                    // 340 (over 180) with current above target, so the heading
                                    // turns positive and wraps to 10. From 90° to 60° the gap is
                                    // 30 with current above target, so it turns negative.
                                    float test = Math.Abs(coreCurrentDeg - coreToPlayerDeg);
                                    float adjustedSpeed = 0f;
                                    adjustedSpeed = MIRIZODifficultyEngine.GetValue(_rushTurnSpeed) * MIRIZOTimeEngine.TimeSpeed;
                                    if (test > 180 && coreCurrentDeg < coreToPlayerDeg || test < 180 && coreCurrentDeg > coreToPlayerDeg)
                                    {
                                        adjustedSpeed *= -1;
                                    }
                                    CoreRotationDeg += adjustedSpeed;
                                }

                                //move straight forwards
                                int moveSpeed = MIRIZODifficultyEngine.GetValue(_rushHalfSpeed);
                                if (Game1.Player is Player_Valentine || Game1.Player is Player_Plucky)
                                {
                                    if (moveSpeed > 20)
                                    {
                                        moveSpeed = 20;
                                    }
                                }
                                // The charge heads along straight up rotated by CoreRotationDeg.
                                // Phase 3 never ends by itself; only a wall hit moves it to phase
                                // 4.
                                Velocity = MIRIZOUtility.SafeNormalize(Vector2.Transform(Vector2.UnitY * -1, Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg)))) * moveSpeed;
                            }
                            else if (attackPhase == 4)
                            {
                                extraUpdates = 0; //always reset extraupdates; this may impact lerp attack if repeating sequence

                                attackTimer += elapsedTimeMilliseconds;
                                // Velocity decays by 0.925 per frame; from 24 it drops under 0.35
                                // after about 54 frames. Phase 4 needs both that and the cooldown
                                // time.
                                Velocity += ((Velocity * 0.925f - Velocity) * MIRIZOTimeEngine.TimeSpeed);
                                if (Velocity.Length() <= 0.35f && attackTimer >= MIRIZODifficultyEngine.GetValue(_rushCooldownTime))
                                {
                                    Velocity = Vector2.Zero;
                                    attackTimer = 0;
                                    attackPhase++;
                                    // A second charge goes back to the warning with the matching
                                    // colour, so rushTwice yields at most two charges.
                                    if (rushTwice)
                                    {
                                        ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                        setHitboxReflectType(ReflectType);
                                        makeParticle_ReflectWarning(Center, 3, ReflectType);
                                        GetNewPlayerTarget_MatchingReflectType(ReflectType);
                                        MIRIZOAudioEngine.PlaySound("Warship Core Phase B Charge Warning", Center, 1f, -99f, true);
                                        rushTwice = false;
                                        //back to the warning phase, with a quarter of the warning time already elapsed
                                        attackPhase = 2;
                                        attackTimer = MIRIZODifficultyEngine.GetValue(_rushWarningTime) * 0.25f;
                                    }
                                }
                            }
                            else
                            {
                                // Phase 5 recomputes a point on the arena edge each frame, in the
                                // direction the core faces the centre, and moves at 0.75 × move
                                // speed. It snaps onto the point within half the move speed, so
                                // Idle's polar placement starts with no jump.
                                OffsetRadius = ARENA_RADIUS;
                                OffsetRotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, ARENA_CENTER)));
                                Vector2 departurePoint = ARENA_CENTER + Vector2.Transform(new Vector2(0, OffsetRadius), Matrix.CreateRotationZ(MathHelper.ToRadians(OffsetRotationDeg)));
                                velocity = MIRIZOUtility.NormalizedVectorFacingTarget(Center, departurePoint) * MIRIZODifficultyEngine.GetValue(_moveSpeed) * 0.75f;
                                Vector2 distFromDedestination = Center - departurePoint;
                                if (distFromDedestination.Length() < MIRIZODifficultyEngine.GetValue(_moveSpeed) * 0.5f)
                                {
                                    center = departurePoint;
                                    BossState = WarshipCoreState.Idle;
                                }
                            }
                        }

                        //make slots spin faster during later half of smear anim
                        if (attackPhase < 4)
                        {
                            // The ring speeds up by 0.4° per frame to 12° during phases 0–3. After
                            // that it slows by 0.25° per frame, going from 12 to 0 in 48 frames.
                            rotationSpeedDeg += 0.4f * MIRIZOTimeEngine.TimeSpeed;
                            if (rotationSpeedDeg >= 12)
                            {
                                rotationSpeedDeg = 12;
                            }
                        }
                        else
                        {
                            rotationSpeedDeg -= 0.25f * MIRIZOTimeEngine.TimeSpeed;
                            if (rotationSpeedDeg <= 0)
                            {
                                rotationSpeedDeg = 0;
                            }
                        }
                        // rotate mines based on spin speed
                        HitboxRotationDeg -= rotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                    }
                    break;
            }

            // The laser loop jumps to full volume when laserL starts firing, then eases toward 0.4
            // by 0.25% per frame. Otherwise it fades 5% per frame.
            if (BossState == WarshipCoreState.IdleSpecial && laserL.State == EnemyBullet_Laser.LaserState.Firing)
            {
                if (loopingCue_laser.Volume <= 0)
                {
                    loopingCue_laser.Volume = 1;
                }
                else
                {
                    loopingCue_laser.Volume = MathHelper.Lerp(loopingCue_laser.Volume, 0.4f, 0.0025f);
                }
            }
            else
            {
                loopingCue_laser.Volume = MathHelper.Lerp(loopingCue_laser.Volume, 0f, 0.05f);

            }
            loopingCue_laser.Update(Center, Velocity.Length(), loopingCue_laser.Volume);
            // The state code sets Velocity and center directly, so base.Update runs after it.
            base.Update(elapsedTimeMilliseconds);

            //core glow fades out quickly when unreflectable, and fades in otherwise
            eyelidClosedAmount = MathHelper.Clamp(eyelidClosedAmount, 0.6f, 1f);
            if (coreGlowColour == ReflectType.Unreflectable)
            {
                // The lerp starts from the clamped byte getter, so the stored float is pulled back
                // into 0–255 each frame.
                coreReflectAlpha = MathHelper.Lerp(CoreReflectAlpha, 0, 0.2f * MIRIZOTimeEngine.TimeSpeed);
            }
            else
            {
                coreReflectAlpha = MathHelper.Lerp(CoreReflectAlpha, 255, 0.075f * MIRIZOTimeEngine.TimeSpeed);
            }


            listOfVulnerableLocations.Clear();
            for (int i = 0; i < NUMBER_OF_MINES; i++)
            {
                if (!IsMineAvailable(i))
                {
                    listOfVulnerableLocations.Add(i);
                }
            }
            if (listOfVulnerableLocations.Count > 0)
            {
                vulnerableFXTimer += elapsedTimeMilliseconds;
                if (vulnerableFXTimer >= 50)
                {
                    int rng = Game1.RandomNumber.Next(0, listOfVulnerableLocations.Count);
                    // Picks a random empty slot and puffs smoke at its ring position, pushed
                    // outward from the core at speed 2–9.
                    Vector2 result = Center + (Vector2.Transform(new Vector2(0, -Radius * 1.1f), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / hitboxList.Count) * (listOfVulnerableLocations[rng]) + MathHelper.ToRadians(HitboxRotationDeg))));
                    MakeParticle_ColouredSmoke(result, MIRIZOUtility.NormalizedVectorFacingTarget(Center, result) * Game1.RandomNumber.Next(2, 10));
                    vulnerableFXTimer = 0;
                }
            }
            else
            {
                vulnerableFXTimer = -250;
            }



            // An empty slot is parked off screen, made unreflectable and scaled to 0, and its
            // timer counts down until the ready sound plays at zero. A present slot eases back to
            // scale 4 at 10% per frame and is placed on the ring.
            for (int i = 0; i < hitboxList.Count; i++)
            {
                if (hitboxInactiveTimerList[i] > 0)
                {
                    hitboxList[i].Teleport(new Vector2(-999));
                    hitboxList[i].ReflectType = ReflectType.Unreflectable;
                    hitboxScaleList[i] = 0;
                    hitboxInactiveTimerList[i] -= elapsedTimeMilliseconds;
                    if (hitboxInactiveTimerList[i] <= 0)
                    {
                        //ready sound
                        MIRIZOAudioEngine.PlaySound("Warship Core Ready Bomb", Center, 0.8f);
                        hitboxInactiveTimerList[i] = 0;
                    }
                }
                else
                {
                    //lerp scale back to 100%
                    hitboxScaleList[i] = MathHelper.Lerp(hitboxScaleList[i], 4, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    hitboxList[i].Teleport(Center + (Vector2.Transform(new Vector2(0, -Radius * 1.1f), Matrix.CreateRotationZ(MathHelper.ToRadians(360f / hitboxList.Count) * i + MathHelper.ToRadians(HitboxRotationDeg)))));
                }
            }
        }

        //get corresponding mine hitbox orientation
        private float GetMineRotation(int index)
        {
            // Angle of the direction from the slot's hitbox to the core. Draw, the jettison and
            // launch spawns and the lost-mine particle all use it.
            return MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(hitboxList[index].Center, Center));
        }
        private int eyelidDrawOffset
        {
            // Truncates 35 × eyelidClosedAmount, giving 21 at 0.6 and 35 at 1. It sets both the
            // size and the offset of the eyelid crop.
            get { return (int)(35f * eyelidClosedAmount); }
        }
        //the position of eyelids in terms of the center point
        private Vector2 eyelidTL_Position
        {
            // Each eyelid sits at (±32, ±32) × 4 = ±128 px from the centre, turned by
            // CoreRotationDeg.
            get { return Center + (Vector2.Transform(new Vector2(-32, -32) * 4f, Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg)))); }
        }
        private Vector2 eyelidTR_Position
        {
            get { return Center + (Vector2.Transform(new Vector2(32, -32) * 4f, Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg)))); }
        }
        private Vector2 eyelidBL_Position
        {
            get { return Center + (Vector2.Transform(new Vector2(-32, 32) * 4f, Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg)))); }
        }
        private Vector2 eyelidBR_Position
        {
            get { return Center + (Vector2.Transform(new Vector2(32, 32) * 4f, Matrix.CreateRotationZ(MathHelper.ToRadians(CoreRotationDeg)))); }
        }

        //position of mine with respect to its hitbox
        private Vector2 getMineDrawPosition(int index)
        {
            // The mine sprite is drawn 72 px along the slot's facing from its hitbox, plus shake
            // and the stronger flinch.
            return hitboxList[index].Center + (Vector2.Transform(new Vector2(0, -(18 * 4)), Matrix.CreateRotationZ(GetMineRotation(index)))) + ShakeVector + exaggeratedFlinchVector;
        }
        //flinch more than other components of the boss
        private Vector2 exaggeratedFlinchVector
        {
            // Mines and body flinch 1.4 times as far as FlinchVector alone.
            get { return FlinchVector * 1.4f; }
        }

        /// <summary>
        /// Draw order is the mines, the core, four eyelids turned in 90° steps, then the arms, so
        /// the arms end up on top. Each part except the core draws a base sprite and then a copy
        /// tinted with the reflect colour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < hitboxList.Count; i++)
            {
                spriteBatch.Draw(
                    spriteSheet,
                    getMineDrawPosition(i),
                    new Rectangle(115 * 4, 68 * 4, 11 * 4, 11 * 4),
                    Color.White,
                    GetMineRotation(i), new Vector2(11 * 2, 1 * 4), hitboxScaleList[i], SpriteEffects.None, 0);
                // The overlay's source column is shifted by the hitbox's ReflectTextureOffset
                // times 44 px.
                spriteBatch.Draw(
                    spriteSheet,
                    getMineDrawPosition(i),
                    new Rectangle(126 * 4 + hitboxList[i].ReflectTextureOffset * 11 * 4, 68 * 4, 11 * 4, 11 * 4),
                    hitboxList[i].ReflectColour,
                    GetMineRotation(i), new Vector2(11 * 2, 1 * 4), hitboxScaleList[i], SpriteEffects.None, 0);
            }
            //draw core
            spriteBatch.Draw(
                spriteSheet,
                Center + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(478, 79 * 4, 13 * 4, 13 * 4),
                Color.White, 0f, new Vector2(6.5f * 4, 6.5f * 4), 4f, SpriteEffects.None, 0);
            //draw four eyelids
            //TL
            spriteBatch.Draw(
                spriteSheet,
                eyelidTL_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(CoreRotationDeg), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            //eyelid's reflect state also determines which position it draws to in the spritesheet, and the alpha value given
            spriteBatch.Draw(
                spriteSheet,
                eyelidTL_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle((137 * 4) - eyelidDrawOffset + (ReflectTextureOffset * 35), 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                ReflectColour, MathHelper.ToRadians(CoreRotationDeg), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            //TR
            spriteBatch.Draw(
                spriteSheet,
                eyelidTR_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(90), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(
                spriteSheet,
                eyelidTR_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle((137 * 4) - eyelidDrawOffset + (ReflectTextureOffset * 35), 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                ReflectColour, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(90), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            //BR
            spriteBatch.Draw(
                spriteSheet,
                eyelidBR_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(180), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(
                spriteSheet,
                eyelidBR_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle((137 * 4) - eyelidDrawOffset + (ReflectTextureOffset * 35), 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                ReflectColour, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(180), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            //BL
            spriteBatch.Draw(
                spriteSheet,
                eyelidBL_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(513 - eyelidDrawOffset, 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                Color.White, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(270), new Vector2(1, 1), 4f, SpriteEffects.None, 0);
            spriteBatch.Draw(
                spriteSheet,
                eyelidBL_Position + ShakeVector + exaggeratedFlinchVector,
                new Rectangle((137 * 4) - eyelidDrawOffset + (ReflectTextureOffset * 35), 403 - eyelidDrawOffset, eyelidDrawOffset, eyelidDrawOffset),
                ReflectColour, MathHelper.ToRadians(CoreRotationDeg) + MathHelper.ToRadians(270), new Vector2(1, 1), 4f, SpriteEffects.None, 0);


            //draw arms after the core and eyelids
            spriteBatch.Draw(
                spriteSheet,
                Center + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(0, 48 * 4, 31 * 4, 31 * 4),
                Color.White, MathHelper.ToRadians(CoreRotationDeg), new Vector2(15.5f * 4, 15.5f * 4), 4f, SpriteEffects.None, 0);
            //reflect colour overlay of the arms
            spriteBatch.Draw(
                spriteSheet,
                Center + ShakeVector + exaggeratedFlinchVector,
                new Rectangle(31 * 4 + (ReflectTextureOffset * 31 * 4), 48 * 4, 31 * 4, 31 * 4),
                ReflectColour, MathHelper.ToRadians(CoreRotationDeg), new Vector2(15.5f * 4, 15.5f * 4), 4f, SpriteEffects.None, 0);

            // Hitbox outlines are drawn only when the cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                foreach (EnemyHitbox hitbox in hitboxList)
                {
                    hitbox.Draw(spriteBatch);
                }
            }
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// On a perfect reflect the body and every slot become unreflectable and the core is flung
        /// at speed 30. Setting wasReflected makes the Rush branch test room bounds instead of
        /// running phases.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            this.ReflectType = ReflectType.Unreflectable;
            setHitboxReflectType(ReflectType);
            velocity = reflectDirection * 30f;
            wasReflected = true;
            GameState_Playing.GetInstance().AddLagFrames(4);
            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Charge Deflected", Center, 1f, -99f, true);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        //called when the reflected core hits a wall
        private void hitWall_Reflected()
        {
            // Deals 7.5% of MaxHealth, so 180 when MaxHealth is 2400. It then ends the charge by
            // jumping to phase 4 and clears the reflect and second-rush state.
            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);
            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Hit Wall", Center, 1f, -99f, true);
            TakeReflectedDamage((int)(MaxHealth * 0.075f), true);
            GameState_Playing.Camera.Shake(80, 0.95f);

            rushTwice = false;
            extraUpdates = 0;
            wasReflected = false;
            attackPhase = 4;
            attackTimer = 0;
        }
        //called when the core rushes into a wall on its own
        private void hitWall_Normal()
        {
            // A self-caused wall hit deals no damage. It leaves the boss unreflectable and jumps
            // to the slow-down phase.
            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);
            MIRIZOAudioEngine.PlaySound("Warship Core Phase B Hit Wall", Center, 1f, -99f, true);
            ReflectType = ReflectType.Unreflectable;
            setHitboxReflectType(ReflectType);
            GameState_Playing.Camera.Shake(80, 0.95f);

            attackPhase = 4;
            attackTimer = 0;
        }
        protected override void onTileCollision_Ceiling(Vector2 adjVector, int tileNumber)
        {
            // Outside Rush the wall hit is ignored. A reflected hit removes slots 4–8 around slot
            // 6, while an unreflected hit removes only slot 6.
            if (BossState != WarshipCoreState.Rush) { return; }
            velocity.Y *= -1;
            if (wasReflected)
            {
                //lose mines
                loseMine(4);
                loseMine(5);
                loseMine(6);
                loseMine(7);
                loseMine(8);
                deactivateHitbox(4, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(5, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(6, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(7, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(8, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                hitWall_Reflected();
            }
            else
            {
                //lose mines
                loseMine(6);
                deactivateHitbox(6, LOST_MINE_DURATION_SELF_RESPONSIBLE);
                hitWall_Normal();
            }
            base.onTileCollision_Ceiling(adjVector, tileNumber);
        }
        protected override void onTileCollision_Floor(Vector2 adjVector, int tileNumber)
        {
            // Floor hits remove slots 10, 11, 0, 1 and 2 around slot 0 after a reflect, and only
            // slot 0 otherwise.
            if (BossState != WarshipCoreState.Rush) { return; }
            velocity.Y *= -1;
            if (wasReflected)
            {
                //lose mines
                loseMine(10);
                loseMine(11);
                loseMine(0);
                loseMine(1);
                loseMine(2);
                deactivateHitbox(10, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(11, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(0, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(1, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(2, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                hitWall_Reflected();
            }
            else
            {
                //lose mines
                loseMine(0);
                deactivateHitbox(0, LOST_MINE_DURATION_SELF_RESPONSIBLE);
                hitWall_Normal();
            }
            base.onTileCollision_Floor(adjVector, tileNumber);
        }
        protected override void onTileCollision_LeftSide(Vector2 adjVector, int tileNumber)
        {
            // Left-wall hits remove slots 1–5 around slot 3 after a reflect, and only slot 3
            // otherwise.
            if (BossState != WarshipCoreState.Rush) { return; }
            velocity.X *= -1;
            if (wasReflected)
            {
                //lose mines
                loseMine(1);
                loseMine(2);
                loseMine(3);
                loseMine(4);
                loseMine(5);
                deactivateHitbox(1, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(2, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(3, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(4, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(5, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                hitWall_Reflected();
            }
            else
            {
                //lose mines
                loseMine(3);
                deactivateHitbox(3, LOST_MINE_DURATION_SELF_RESPONSIBLE);
                hitWall_Normal();
            }
            base.onTileCollision_LeftSide(adjVector, tileNumber);
        }
        protected override void onTileCollision_RightSide(Vector2 adjVector, int tileNumber)
        {
            // Right-wall hits remove slots 7–11 around slot 9 after a reflect, and only slot 9
            // otherwise.
            if (BossState != WarshipCoreState.Rush) { return; }
            velocity.X *= -1;
            if (wasReflected)
            {
                //lose mines
                loseMine(7);
                loseMine(8);
                loseMine(9);
                loseMine(10);
                loseMine(11);
                deactivateHitbox(7, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(8, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(9, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(10, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                deactivateHitbox(11, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
                hitWall_Reflected();
            }
            else
            {
                //lose mines
                loseMine(9);
                deactivateHitbox(9, LOST_MINE_DURATION_SELF_RESPONSIBLE);
                hitWall_Normal();
            }
            base.onTileCollision_RightSide(adjVector, tileNumber);
        }

        private void setHitboxReflectType(ReflectType reflectType)
        {
            // Empty slots are recoloured as well, but the slot loop in Update sets them back to
            // unreflectable.
            for (int i = 0; i < NUMBER_OF_MINES; i++)
            {
                hitboxList[i].ReflectType = reflectType;
            }
        }

        //method called by mine breaker when wave hits a mine
        public void WasHitByMineBreaker(Vector2 explosionCenter, float explosionRadius, bool dealDamage = true)
        {
            //lose every available mine whose hitbox overlaps the explosion
            for (int i = 0; i < NUMBER_OF_MINES; i++)
            {
                if (!IsMineAvailable(i)) { continue; } //ignore if mine is already unavailable
                // Circle overlap: a hitbox of radius 40 at 100 px from a blast of radius 70 is
                // lost, since 100 < 110.
                if ((hitboxList[i].Center - explosionCenter).Length() < hitboxList[i].Radius + explosionRadius)
                {
                    loseMine(i);
                }
            }
            if (Health > 150 && dealDamage)
            {
                TakeReflectedDamage(80); //fixed damage, only dealt while health is above 150
            }
        }

        //method called by a mine when it explodes IF it wasLaunchedFromBoss == false
        public void WasHitByMine(Vector2 mineVelocity)
        {
            TakeReflectedDamage(80); //fixed damage
            GameState_Playing.Camera.Shake(80, 0.95f);
            attackTimer -= 250; //cause dark matter boss state to end a moment later
            // Knocks the core back at speed 12 along the exploding mine's velocity.
            velocity = MIRIZOUtility.SafeNormalize(mineVelocity) * 12;
        }

        //true if the mine exists on the boss's hitbox list, and is not in InactiveTimerList.
        private bool IsMineAvailable(int index)
        {
            // Out-of-range indices count as unavailable, so callers may pass -1 or 12 and get
            // false.
            if (index < 0) { return false; }
            if (index >= NUMBER_OF_MINES) { return false; }
            if (hitboxInactiveTimerList[index] > 0) { return false; }
            return true;
        }

        //kills a hitbox in the list, waiting a certain amoutn of time before it reboots.
        private void deactivateHitbox(int index, int timeUntilRespawn)
        {
            // Does nothing for an empty slot, so the first timer set on a slot stands until it
            // runs out.
            if (!IsMineAvailable(index)) { return; }
            hitboxInactiveTimerList[index] = timeUntilRespawn;
            hitboxList[index].Teleport(new Vector2(-999));
        }
        //disappears a mine with a visual effect of it being blown off. used via mine breaker or a mine hitting the boss
        //used by hit wall and mine breaker
        private void loseMine(int index)
        {
            // An already empty slot is left alone, with no shake or particles.
            if (!IsMineAvailable(index)) { return; }

            //visual effect while doing that
            ShakeIntensity = 50;
            Game1.Camera.Shake(20, 0.95f);
            // The debris particle moves at 4–15 along the slot's facing, give or take 30°, with a
            // fade speed of 7–11 and a spin of -16 to 16.
            MIRIZOParticleEngine.GetInstance().MakeParticle(hitboxList[index].Center, Vector2.Transform(new Vector2(0, Game1.RandomNumber.Next(4 * 1, 4 * 4)), Matrix.CreateRotationZ(GetMineRotation(index) + MathHelper.ToRadians(Game1.RandomNumber.Next(-30, 30)))), 0f, new Rectangle(566, 177, 11 * 4, 46), null, Color.White, 255, Game1.RandomNumber.Next(7, NUMBER_OF_MINES), GetMineRotation(index), Game1.RandomNumber.Next(-4 * 4, 4 * 4 + 1), 4f, 1f, 1, 0, false, 0, -1, false, false);
            MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(hitboxList[index].Center + MIRIZOUtility.GetRandomVector2() * 48, Vector2.Zero);

            // Lost mines use the longer player-responsible delay.
            deactivateHitbox(index, LOST_MINE_DURATION_PLAYER_RESPONSIBLE);
        }
        //launch a mine directly in the direction of where the mine is oriented at a certain speed.
        private void jettisonMine(int index, float speed)
        {
            if (!IsMineAvailable(index)) { return; }
            // Fired outward from the core through the slot at the given speed. The slot is then
            // parked with the short self-responsible delay.
            Vector2 directionVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, hitboxList[index].Center);

            B_WarshipCore_Mine newMine = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(hitboxList[index].Center, directionVector * speed);
            newMine.RotationRad = GetMineRotation(index);

            deactivateHitbox(index, LOST_MINE_DURATION_SELF_RESPONSIBLE);
        }
        //launch a mine alogn a line leading up to a set target
        private void jettisonMine(int index, Vector2 targetPosition)
        {
            if (!IsMineAvailable(index)) { return; }
            Vector2 directionVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, hitboxList[index].Center);

            // Spawned with a unit outward velocity and given the target position.
            B_WarshipCore_Mine newMine = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(hitboxList[index].Center, directionVector);
            newMine.SetTargetPosition(targetPosition);
            newMine.RotationRad = GetMineRotation(index);

            deactivateHitbox(index, LOST_MINE_DURATION_SELF_RESPONSIBLE);
        }
        //launch a mine towards a direction both slowly and charged
        private void launchMine(int index, int speed, ReflectType reflectType, int warmupTime)
        {
            if (!IsMineAvailable(index)) { return; }
            Vector2 directionVector = MIRIZOUtility.NormalizedVectorFacingTarget(Center, hitboxList[index].Center);

            // The mine moves outward at the given speed, Launch gives it the colour and warmup,
            // and the slot is parked for 1500 ms.
            B_WarshipCore_Mine newMine = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_Mine>(hitboxList[index].Center, directionVector * speed);
            newMine.Launch(reflectType, warmupTime, this);
            newMine.RotationRad = GetMineRotation(index);

            deactivateHitbox(index, LOST_MINE_DURATION_SELF_RESPONSIBLE);
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Warship Core Get Hit", Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        //hand over to the outro effect, clean up mines and lasers
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_moveNoise.Volume = 0;
            loopingCue_laser.Volume = 0;
            List<bool> isTrue = new List<bool>();
            foreach (float t in hitboxInactiveTimerList) //outro animation just needs a list of the ACTIVE hitboxes
            {
                int val = (int)t;
                // True means present. The cast to int makes a timer below 1 ms count as present.
                bool false_val = true;
                if (val > 0) { false_val = false; }
                isTrue.Add(false_val);
            }

            B_WarshipCore_PII_Outro phase2OutroEffectHandler = MIRIZOEntityEngine.MakeGenericEntity<B_WarshipCore_PII_Outro>(Center, Vector2.Zero);
            phase2OutroEffectHandler.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            // The outro receives the room bounds, both rotations in radians and the present-slot
            // flags.
            phase2OutroEffectHandler.SetAnimations(MathHelper.ToRadians(CoreRotationDeg), MathHelper.ToRadians(HitboxRotationDeg), isTrue);
            DismissEnemyBullets();

            if (killedByPlayer)
            {
                // Death bullets fire only when the player made the kill.
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            //deletes remaining mines on kill
            foreach (B_WarshipCore_Mine mine in MIRIZOEntityEngine.FindAllActive<B_WarshipCore_Mine>())
            {
                mine.KillMe();
            }
            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(Center);

            // The four lasers are created by Initialize, so they are killed here with the boss.
            laserT.KillMe();
            laserL.KillMe();
            laserR.KillMe();
            laserB.KillMe();
            base.die(killedByPlayer);
        }

    }
}
