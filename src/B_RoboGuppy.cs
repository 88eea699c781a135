/*
 * Runs a boss that drifts around its room, launches minion entities, and switches between an idle
 * float, a malfunction burst, a slam and a roll attack. Update is a state machine: BossState picks
 * the attack, attackPhase steps through it, and attackTimer counts milliseconds inside the current
 * step. Assigning a different BossState resets both counters, so each attack starts at its phase
 * 0. Timings, speeds and counts come from four-entry tables read through
 * MIRIZODifficultyEngine.GetValue. A perfect reflect during the roll's travel step sets the
 * reflected flag, and Update then runs a return roll that hurts the boss when it stops, while Draw
 * stacks body, mouth and tinted glass layers using the rotation and shake offset worked out in
 * Update.
 */
using System;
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
    /// The boss's behaviour lives in Update; WasReflected_Perfect only changes the roll, and
    /// spawnLilGuppy is the single place that creates minions.
    /// </summary>
    public class B_RoboGuppy : Boss
    {
        /// <summary>
        /// Loaded in loadContent. Draw cuts 160x160 body frames from rows 0 and 248, 84x30 mouth
        /// frames from row 160, and glass frames from row 0 starting at x 160, all drawn at scale
        /// 4.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// Backing field for BossState. Write it through the property so that a change of state
        /// also resets attackTimer and attackPhase.
        /// </summary>
        private GuppyState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase in most branches. Slam phase 1 instead counts
        /// completed mouth cycles, and the roll caps it at 500 while travelling.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step within the current state. Each state's if/else chain compares against it; the roll
        /// also sets it directly to 5 when a reflected roll stops.
        /// </summary>
        private int attackPhase;

        /// <summary>
        /// Electric hum whose volume Update sets to 1 while bodyFrameX is above 0, which happens
        /// only during the malfunction frames.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_electricity;
        /// <summary>
        /// Roll rumble. The roll phases set its Volume, and Update feeds that same volume back in
        /// each frame so the value holds until a phase changes it.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_roll;
        /// <summary>
        /// Minion hum, placed at a blended centre of the active minions and made audible while any
        /// of them reports IsMalfunctioning.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_lilGuppies;

        /// <summary>
        /// Millisecond accumulators for body and mouth frame steps. Each resets to 0 when its
        /// threshold is reached.
        /// </summary>
        private float animTimerBody, animTimerMouth;
        /// <summary>
        /// While above 0, Update picks a fresh random shakeOffset each frame and counts the timer
        /// down. Several phases write it every frame so the shake never runs out during them.
        /// </summary>
        private float shakeTimer;

        /// <summary>
        /// bodyFrameX 0 draws the plain body, and 1 to 3 draw the bleeding row at column bodyFrameX
        /// - 1. A negative mouthFrameX hides the mouth.
        /// </summary>
        private int bodyFrameX, mouthFrameX;

        /// <summary>
        /// Degrees, wrapped by the Rotation_Deg setter. Draw and MouthPosition convert it to
        /// radians.
        /// </summary>
        private float rotation_deg;

        /// <summary>
        /// Per-update lerp fractions, multiplied by MIRIZOTimeEngine.TimeSpeed. At 0.025 and
        /// TimeSpeed 1, velocity closes 2.5% of the gap to its target each update; the slow-down
        /// branches double it to 5%.
        /// </summary>
        private const float LERP_SPEED_VER = 0.025f;
        private const float LERP_SPEED_HOR = 0.025f;

        #region Abilities
        // NORMAL
        private float spawnTimer;
        /// <summary>
        /// Set by WasReflected_Perfect during roll phase 4. While true, the Roll case runs the
        /// return-roll branch instead of its phase chain.
        /// </summary>
        private bool reflected = false;
        #endregion

        #region DifficultyArray
        /// <summary>
        /// Each table has four entries read through MIRIZODifficultyEngine.GetValue. This one sets
        /// the minion cap, which spawnLilGuppy multiplies by the number of active bosses of this
        /// type and clamps to 8..32.
        /// </summary>
        private readonly int[] _maxLilGuppies = new int[] { 8, 9, 11, 14 };
        /// <summary>
        /// Multiplied by BossHealthModifier and truncated to int in both the constructor and
        /// Initialize.
        /// </summary>
        private readonly int[] _health = new int[] { 2300, 2400, 2600, 2800 };
        private readonly int[] _damage = new int[] { 10, 10, 10, 10 };

        #region Idle Values
        /// <summary>
        /// spawnTimer must reach _idleSpawnTime before a minion spawns, and then restarts at a
        /// random negative value no lower than minus _idleSpawnTimeVariance. With 500 and 500 the
        /// gap is roughly 500 to 1000 ms.
        /// </summary>
        private readonly int[] _idleSpawnTime = new int[] { 500, 400, 250, 200 };
        private readonly int[] _idleSpawnTimeVariance = new int[] { 500, 450, 350, 250 };
        /// <summary>
        /// Milliseconds the idle float lasts before GetRandomBossState picks Malfunction or Slam.
        /// </summary>
        private readonly int[] _idleDuration = new int[] { 2500, 2500, 2250, 2000 };
        /// <summary>
        /// Target speeds the idle drift lerps towards. The vertical value also gives the upward
        /// push used when leaving Slam or Roll, and scales the random velocity given when
        /// Malfunction ends.
        /// </summary>
        private readonly int[] _idleMoveSpeed_Horizontal = new int[] { 8, 8, 9, 10 };
        private readonly int[] _idleMoveSpeed_Vertical = new int[] { 4, 4, 4, 4 };
        #endregion
        #region Malfunction Values
        /// <summary>
        /// Number of minions spread evenly around a full circle when the malfunction burst fires.
        /// </summary>
        private readonly int[] _malfunctionSpawns = new int[] { 3, 4, 5, 5 };
        /// <summary>
        /// Used twice: as the wait before the spawn ring, and again as the wait before the minions
        /// are triggered.
        /// </summary>
        private readonly int[] _malfunctionWarningTime = new int[] { 200, 150, 125, 100 };
        /// <summary>
        /// Bounds passed to Game1.RandomNumber.Next for each minion's TriggerMalfunction delay.
        /// </summary>
        private readonly int[] _malfunctionLilGuppyWarningMin = new int[] { 400, 400, 300, 200 };
        private readonly int[] _malfunctionLilGuppyWarningMax = new int[] { 525, 525, 500, 500 };
        /// <summary>
        /// Persist is the wait after triggering the minions. Cooldown is the final wait before
        /// going back to Idle.
        /// </summary>
        private readonly int[] _malfunctionPersistTime = new int[] { 700, 600, 550, 500 };
        /// <summary>
        /// The cooldown phase also clears shakeTimer and bodyFrameX every frame, so the boss sits
        /// still and looks normal while it runs.
        /// </summary>
        private readonly int[] _malfunctionCooldownTime = new int[] { 900, 800, 600, 300 };
        #endregion
        #region Slam Values
        /// <summary>
        /// Phase 2 hold before the horizontal rush. When the player is Player_Valentine, any value
        /// above 550 is cut to 500.
        /// </summary>
        private readonly int[] _slamWarningTime = new int[] { 800, 650, 500, 200 };
        /// <summary>
        /// Horizontal rush speed in phase 2. When the player is Player_Valentine, it is capped at
        /// 21.
        /// </summary>
        private readonly int[] _slamRushSpeed = new int[] { 18, 19, 21, 24 };
        /// <summary>
        /// Downward speed set once the boss is over its target.
        /// </summary>
        private readonly int[] _slamDropSpeed = new int[] { 22, 23, 24, 25 };
        /// <summary>
        /// Drives both the number and the spread of minions fired upward on impact; see the loop in
        /// slam phase 4 for worked counts.
        /// </summary>
        private readonly int[] _slamSpawns = new int[] { 2, 3, 3, 4 };
        /// <summary>
        /// Still time after impact before the slam picks its next state.
        /// </summary>
        private readonly int[] _slamCooldownTime = new int[] { 650, 600, 500, 200 };
        /// <summary>
        /// Chance argument passed to GetRandomBool when the slam ends. On success the boss rolls;
        /// otherwise it returns to Idle.
        /// </summary>
        private readonly int[] _slamChanceOfRoll = new int[] { 60, 60, 75, 75 };
        #endregion
        #region Roll Values
        /// <summary>
        /// Length of roll phase 3, the last wind-up step before the roll.
        /// </summary>
        private readonly int[] _rollWarningTime = new int[] { 600, 500, 400, 250 };
        /// <summary>
        /// Full roll speed. The wind-up uses 35% and 10% of it, and RollAttack_RotationSpeed is
        /// this value divided by 3.
        /// </summary>
        private readonly int[] _rollSpeed = new int[] { 16, 19, 21, 25 };
        /// <summary>
        /// Time spent in roll phase 5, rotating back to upright and waiting, before the 250 ms
        /// pause of phase 6.
        /// </summary>
        private readonly int[] _rollCooldownTime = new int[] { 600, 600, 500, 400 };
        #endregion
        #endregion

        /// <summary>
        /// [0] holds the last state returned by GetRandomBossState and [1] the one before. Only
        /// that method writes them, so the Roll and Idle entries made directly elsewhere are never
        /// recorded.
        /// </summary>
        private int[] pastBossStates = new int[2];

        /// <summary>
        /// Added to every draw position. It is zero when shakeTimer is 0, and the roll phases
        /// rescale it after Update's random pick.
        /// </summary>
        private Vector2 shakeOffset = Vector2.Zero;

        /// <summary>
        /// Scratch vector reused by the particle loops, onTakeDamage and the malfunction ring. Its
        /// value carries no meaning between uses.
        /// </summary>
        private Vector2 particleDirection = Vector2.Zero;

        /// <summary>
        /// Direction flags for the idle bounce. movingRight is also rewritten by the roll to record
        /// travel direction for the stop test and the roll-back spin.
        /// </summary>
        private bool movingRight = true;
        private bool movingUp = true;

        /// <summary>
        /// Sets the 350x350 size, zero weight, knockback and points. Health and damage are computed
        /// here and again in Initialize.
        /// </summary>
        public B_RoboGuppy()
            : base()
        {
            this.Width = 350;
            this.Height = 350;
            this.weight = 0;

            // Example: a table entry of 2300 with a BossHealthModifier of 1.5 gives a maxHealth of
            // 3450.
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(this._damage);

            knockback = 24;

            pointWorth = 750;
        }

        /// <summary>
        /// Loads the sheet before the base class content, so spriteSheet is ready before anything
        /// draws.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_roboGuppy");

            base.loadContent();
        }

        /// <summary>
        /// Compares before assigning. Setting the state it already has keeps the current phase and
        /// timer, which Initialize relies on when it sets Idle and then forces attackPhase to 1.
        /// </summary>
        private GuppyState BossState
        {
            get { return bossState; }
            set
            {
                // Both counters go back to 0, so every state change lands in that state's phase 0.
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }

        /// <summary>
        /// Returns a state value only when the last two picks were equal, and 0 otherwise. With
        /// history [2, 2] it returns 2, so the next allowRepeats pick cannot be Slam a third time.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                // A 0 result matches Idle's value, which the 1..2 range used by Idle never draws,
                // so it excludes nothing.
                if (this.pastBossStates[0] == this.pastBossStates[1]) return this.pastBossStates[0];
                return 0;
            }
        }

        /// <summary>
        /// The most recent recorded pick, cast back from its int storage.
        /// </summary>
        private GuppyState LastBossState
        {
            get { return (GuppyState)this.pastBossStates[0]; }
        }

        /// <summary>
        /// Draws a state from minState..maxState and records it in the history. With allowRepeats,
        /// one repeat is allowed but the value that already appeared twice in a row is redrawn.
        /// Without it, up to 32 draws try to differ from the last pick, and the result may still
        /// equal it.
        /// </summary>
        private GuppyState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            GuppyState returnState = this.LastBossState;

            if (allowRepeats)
            {
                // maxState + 1 makes maxState itself drawable, given Next's exclusive upper bound.
                returnState = (GuppyState)Game1.RandomNumber.Next(minState, maxState + 1);
                // Keeps redrawing until the result differs from StaleBossState. For 1..2 with a
                // stale value of 1, it ends on 2.
                while ((int)returnState == this.StaleBossState)
                {
                    returnState = (GuppyState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Bounded loop. After 32 matching draws it gives up and keeps the repeated state.
                for (int x = 32; returnState == this.LastBossState && x > 0; x--)
                {
                    returnState = (GuppyState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // Shifts the history before storing the new pick, so StaleBossState sees the last two
            // results.
            this.pastBossStates[1] = this.pastBossStates[0];
            this.pastBossStates[0] = (int)returnState;
            return returnState;
        }

        /// <summary>
        /// The integer values are stored in pastBossStates and drawn by GetRandomBossState. Idle =
        /// 0 also matches StaleBossState's result when the history holds no repeat.
        /// </summary>
        private enum GuppyState
        {
            Idle = 0,
            Malfunction = 1,
            Slam = 2,
            Roll = 3,
        }

        /// <summary>
        /// Creates the three looping cues at zero volume, recomputes health and damage, and resets
        /// the flags. attackPhase is forced to 1 and the timers to -500 after BossState is set, so
        /// Idle skips its phase-0 setup and the first spawn and the first attack pick each arrive
        /// 500 ms later than usual.
        /// </summary>
        public override void Initialize()
        {
            // Update and die only change these cues' volume and position.
            loopingCue_electricity = MIRIZOAudioEngine.CreateLoopingCue("Robo-Guppy Electric loop", 0.0f, 0.0f);
            loopingCue_roll = MIRIZOAudioEngine.CreateLoopingCue("Robo-Guppy Roll Loop", 0.0f, 0.0f);
            loopingCue_lilGuppies = MIRIZOAudioEngine.CreateLoopingCue("Robo-Guppy Minion Electric Loop", 0.0f, 0.0f);


            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(this._health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(this._damage);

            // Goes through the property, which only resets the counters if the state actually
            // changes; the next lines then set the values wanted anyway.
            BossState = GuppyState.Idle;
            attackPhase = 1;
            // Example: with an _idleDuration of 2500, the first attack pick happens after 3000 ms
            // of idle.
            attackTimer = -500.0f;
            spawnTimer = -500.0f;

            // The boss cannot be reflected until roll phase 0 picks a reflect type.
            ReflectType = ReflectType.Unreflectable;
            reflected = false;

            bodyFrameX = 0;
            Rotation_Deg = 0.0f;
            base.Initialize();
        }

        /// <summary>
        /// Public static minion tables in the same four-entry form. None of them is read inside
        /// this class.
        /// </summary>
        public static readonly int[] _lilGuppyHealth = new int[] { 8, 8, 12, 28 };
        public static readonly int[] _lilGuppyDamage = new int[] { 5, 5, 5, 5 };

        public static readonly int[] _lilGuppyOffsetMax = new int[] { 32, 32, 256, 640 };
        public static readonly int[] _lilGuppyBulletSpeed = new int[] { 15, 17, 22, 28 };
        public static readonly int[] _lilGuppyMoveSpeedMin = new int[] { 9, 10, 11, 11 };
        public static readonly int[] _lilGuppyMoveSpeedMax = new int[] { 14, 15, 16, 16 };

        /// <summary>
        /// One bool per entry, all true.
        /// </summary>
        public static readonly bool[] _lilGuppyDieOnShoot = new bool[] { true, true, true, true };

        /// <summary>
        /// Wraps the angle once per assignment: -5 becomes 355 and 365 becomes 5. Every caller
        /// changes it by far less than 360 per step.
        /// </summary>
        private float Rotation_Deg
        {
            get { return rotation_deg; }
            set
            {
                this.rotation_deg = value;
                if (this.rotation_deg < 0.0f)
                {
                    this.rotation_deg += 360.0f;
                }

                if (this.rotation_deg > 360.0f)
                {
                    this.rotation_deg -= 360.0f;
                }

            }
        }

        /// <summary>
        /// Integer division. A roll speed of 16 gives 5 and 25 gives 8 degrees per update, before
        /// each phase's multiplier and TimeSpeed.
        /// </summary>
        private int RollAttack_RotationSpeed
        {
            get
            {
                return MIRIZODifficultyEngine.GetValue(this._rollSpeed) / 3;
            }
        }

        /// <summary>
        /// Each frame updates the sounds first, then the shake, then the branch for BossState.
        /// base.Update runs last, after this frame's velocity has been chosen.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Passes the cue's own Volume back, so whatever the roll phases set remains in effect.
            this.loopingCue_roll.Update(this.Center, this.Velocity.Length(), this.loopingCue_roll.Volume, 15);
            float electricVolume = 0.0f;
            // bodyFrameX is above 0 only in the malfunction animation, so the hum tracks that
            // animation.
            if (this.bodyFrameX > 0) electricVolume = 1.0f;
            this.loopingCue_electricity.Update(this.Center, this.Velocity.Length(), electricVolume, 15);

            // Count() comes from System.Linq. When there are no minions, the minion cue is
            // silenced at the boss's centre instead.
            var linearGuppies = MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_RoboLilGuppy>();
            if (linearGuppies.Count() > 0)
            {
                // Starts at the camera centre and moves halfway towards each minion in turn, so
                // later minions weigh more. With minions A then B, the result is camera/4 + A/4 +
                // B/2.
                Vector2 averageCenter = Game1.Camera.Center;
                electricVolume = 0.0f;
                foreach(B_RoboGuppy_RoboLilGuppy guppy in linearGuppies)
                {
                    averageCenter = Vector2.Lerp(averageCenter, guppy.Center, 0.5f);
                    // One malfunctioning minion is enough to make the shared hum audible.
                    if (guppy.IsMalfunctioning) electricVolume = 1.0f;
                }
                this.loopingCue_lilGuppies.Update(averageCenter, 0.0f, electricVolume, 15);
            }
            else this.loopingCue_lilGuppies.Update(this.Center, 0.0f, 0.0f, 15);

            // Cleared every frame. The slam drop and the roll travel branches set it back to 1 on
            // each frame they run.
            this.extraUpdates = 0;

            // Counts the shake down, clamps it at 0, and picks a new random direction each frame.
            // The roll phases then rescale this offset later in the same frame.
            if (this.shakeTimer > 0.0f)
            {
                this.shakeTimer -= elapsedTimeMilliseconds;
                if (this.shakeTimer <= 0.0f)
                {
                    this.shakeTimer = 0;
                }
                // Components in -0.5..0.5, normalised and then scaled by a random length from
                // Next(4, 8).
                this.shakeOffset.X = Game1.RandomNumber.NextFloat() - 0.5f;
                this.shakeOffset.Y = Game1.RandomNumber.NextFloat() - 0.5f;
                this.shakeOffset = MIRIZOUtility.SafeNormalize(this.shakeOffset) * Game1.RandomNumber.Next(4, 8);
            }
            else this.shakeOffset = Vector2.Zero;

            // Each case updates velocity, animation and timers. Leaving a case always goes through
            // BossState, except the reflected roll's direct jump to attackPhase 5.
            switch (this.BossState)
            {
                case GuppyState.Idle:
                    #region Idle
                    // Idle shows the plain body and steps the mouth down every 166 ms. When the
                    // mouth would go below frame 1, the mouth sound plays and it restarts at 3.
                    this.bodyFrameX = 0;
                    this.animTimerMouth += elapsedTimeMilliseconds / 1.0f;
                    if (this.animTimerMouth >= 166)
                    {
                        this.animTimerMouth = 0.0f;
                        this.mouthFrameX--;
                        if (this.mouthFrameX < 1)
                        {
                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Mouth", this.Center);
                            this.mouthFrameX = 3;
                        }

                        // On each mouth step, GetRandomBool(10) decides whether to start a 50 ms
                        // shake.
                        if (MIRIZOUtility.GetRandomBool(10)) this.shakeTimer = 50.0f;
                    }

                    // Silences the rumble in case a roll ended while it was playing.
                    this.loopingCue_roll.Volume = 0.0f;

                    #region Velocity to Target
                    // Lerps X velocity towards plus or minus the idle speed. It turns back once
                    // the body's edge comes within Width/2 (175 px) of the room's inner bound.
                    if (movingRight)
                    {
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Horizontal), B_RoboGuppy.LERP_SPEED_HOR * Bleed_II.MIRIZOTimeEngine.TimeSpeed);
                        if (MaxX >= this.BossRoom_MaxX - Width / 2) this.movingRight = !this.movingRight;
                    }
                    else
                    {
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, -MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Horizontal), B_RoboGuppy.LERP_SPEED_HOR * Bleed_II.MIRIZOTimeEngine.TimeSpeed);
                        if (MinX <= this.BossRoom_MinX + Width / 2) this.movingRight = !this.movingRight;
                    }

                    // Moving up lerps towards a negative Y speed. The boss bobs between 41% and
                    // 42.5% of the room's height; with a room from 0 to 1000, the flips happen at
                    // 410 and 425.
                    if (movingUp)
                    {
                        this.velocity.Y = MathHelper.Lerp(this.velocity.Y, -MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Vertical), B_RoboGuppy.LERP_SPEED_VER * Bleed_II.MIRIZOTimeEngine.TimeSpeed);
                        // Turns downward once the centre is at or above the 41% line.
                        if (this.Center.Y <= 
                            MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.41f)) this.movingUp = !this.movingUp;
                    }
                    else
                    {
                        this.velocity.Y = MathHelper.Lerp(this.velocity.Y, MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Vertical), B_RoboGuppy.LERP_SPEED_VER * Bleed_II.MIRIZOTimeEngine.TimeSpeed);
                        // Turns upward again once the centre reaches the 42.5% line.
                        if (this.Center.Y >= 
                            MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.425f)) this.movingUp = !this.movingUp;
                    }
                    #endregion

                    #region Spawn lil guppies and eventually pick new state
                    // Phase 0 runs once after entering Idle from another state. It clears
                    // rotation, the reflected flag, shake and spawn timing, then moves to phase 1.
                    if (this.attackPhase == 0)
                    {
                        this.Rotation_Deg = 0.0f;
                        this.reflected = false;
                        this.spawnTimer = 0.0f;
                        this.shakeTimer = 0;

                        // Frame 0 shows until the first 166 ms tick, which moves it to -1. That is
                        // below 1, so the sound plays and the frame becomes 3.
                        this.mouthFrameX = 0;

                        this.attackPhase++;
                        this.attackTimer = 0;
                    }
                    else
                    {
                        #region Spawn lil guppies
                        // Spawn clock, active only in phase 1.
                        this.spawnTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.spawnTimer >= MIRIZODifficultyEngine.GetValue(this._idleSpawnTime))
                        {
                            // Restarting negative lengthens the gap by a random amount. With a
                            // variance of 350, the timer restarts between -350 and 0.
                            this.spawnTimer = (float)(Game1.RandomNumber.Next(
                                -MIRIZODifficultyEngine.GetValue(this._idleSpawnTimeVariance),
                                0));

                            // The minion starts 160 px out along a random direction and moves
                            // outward at 12.
                            Vector2 spawnVector = MIRIZOUtility.GetRandomVector2();

                            this.spawnLilGuppy(this.Center + spawnVector * 160.0f,
                                spawnVector * 12.0f);

                        }
                        #endregion
                        #region Eventually pick new state
                        // When idle time runs out, Malfunction or Slam is picked with repeats
                        // allowed. Roll is reached only from the end of a slam.
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._idleDuration))
                        {
                            // Changing the state through the property resets the phase, so the
                            // chosen attack starts at phase 0.
                            this.BossState = this.GetRandomBossState(1, 2, true);
                        }
                        #endregion
                    }
                    #endregion
                    #endregion
                    break;
                case GuppyState.Slam:
                    #region Slam

                    // Keeps the centre at least half a width inside the room's X bounds for the
                    // whole slam, by writing the centre field directly.
                    if (this.Center.X > BossRoom_MaxX - this.Width / 2)
                        this.center.X = BossRoom_MaxX - this.Width / 2;
                    if (this.Center.X < BossRoom_MinX + this.Width / 2)
                        this.center.X = BossRoom_MinX + this.Width / 2;

                    #region Slam Phase 0 - Start the shaking and warning sound
                    // Phase 0 shakes, brakes and opens the mouth for 100 ms. Then it picks a
                    // target and plays the warning sound at a point 40% of the way towards the
                    // camera centre.
                    if (this.attackPhase == 0)
                    {
                        // Warning movement
                        this.shakeTimer = 80;
                        // Brakes at double the idle lerp rate, 5% of the remaining velocity per
                        // update at TimeSpeed 1.
                        this.velocity = Vector2.Lerp(this.velocity, Vector2.Zero, LERP_SPEED_HOR * 2 * Bleed_II.MIRIZOTimeEngine.TimeSpeed);

                        this.mouthFrameX = 3;

                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= 100)
                        {
                            // Get target
                            this.GetNewPlayerTarget();

                            // duckSound is passed for this warning, as for the other attack cues.
                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Drop Warn",
                                Vector2.Lerp(this.Center, Game1.Camera.Center, 0.4f), duckSound: true);
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    #endregion
                    #region Slam Phase 1 - Hold still and do the intro mouth animation
                    else if (this.attackPhase == 1)
                    {
                        // Warning movement
                        this.shakeTimer = 80;
                        // Phase 1 keeps the shake and braking while the mouth animation runs.
                        // attackTimer counts mouth cycles here, not milliseconds.
                        this.velocity = Vector2.Lerp(this.velocity, Vector2.Zero, LERP_SPEED_HOR * 2 * Bleed_II.MIRIZOTimeEngine.TimeSpeed);

                        // Intro animation
                        this.animTimerMouth += elapsedTimeMilliseconds / 1.0f;
                        // Steps every 50 ms. Starting from frame 3, the first wrap comes after 50
                        // ms and each further wrap after 200 ms, so three wraps take about 450 ms.
                        if (this.animTimerMouth >= 50)
                        {
                            this.animTimerMouth = 0.0f;
                            this.mouthFrameX++;
                            if (this.mouthFrameX > 3)
                            {
                                this.mouthFrameX = 0;
                                this.attackTimer++;
                            }
                        }

                        // Move on
                        if (this.attackTimer >= 3)
                        {
                            // Leaves phase 1 with the mouth on frame 0 and the counter cleared for
                            // the millisecond wait of phase 2.
                            this.attackTimer = 0;
                            this.attackPhase++;
                            this.mouthFrameX = 0;
                        }
                    }
                    #endregion
                    #region Slam Phase 2 - Set the vertical velocity to zero (so we can get rid of its leftover velocity), then start the transition horizontal
                    else if (this.attackPhase == 2)
                    {
                        // No velocity
                        this.velocity = Vector2.Lerp(this.velocity, Vector2.Zero, LERP_SPEED_HOR * 2 * Bleed_II.MIRIZOTimeEngine.TimeSpeed);

                        // Phase 2 brakes for the warning time, then launches horizontally towards
                        // the target.
                        int additionalWarningTime = MIRIZODifficultyEngine.GetValue(this._slamWarningTime);
                        // Example: 800 or 650 become 500 for Player_Valentine, while 500 and 200
                        // are unchanged.
                        if (Game1.Player is Player_Valentine && (additionalWarningTime > 550))
                            additionalWarningTime = 500;
                        
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= additionalWarningTime)
                        {
                            // Example: 24 becomes 21 for Player_Valentine, while 18, 19 and 21
                            // pass through.
                            int speedVelocity = MIRIZODifficultyEngine.GetValue(this._slamRushSpeed);
                            if (Game1.Player is Player_Valentine && (speedVelocity > 21))
                                speedVelocity = 21;

                            // The sign only sends the rush towards the target's side. Phase 3
                            // stops it once the two overlap.
                            if (this.PlayerTarget.Center.X < this.Center.X)
                                this.velocity.X = -speedVelocity;
                            else this.velocity.X = speedVelocity;

                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    #endregion
                    #region Slam Phase 3 - Move horizontal until the target is directly below him, then stop and wind up for drop
                    else if (this.attackPhase == 3)
                    {
                        // Phase 3 sinks slowly at 4 while rushing sideways.
                        this.velocity.Y = 4;

                        // Stops the rush when the target's X span overlaps the boss's X span, or
                        // when the boss is already on the ground.
                        if ((this.PlayerTarget.MaxX > this.MinX && this.PlayerTarget.MinX < this.MaxX)
                            || this.onGround)
                        {
                            // Keeps half the sideways speed into the drop. Phase 4 then lerps it
                            // to zero.
                            this.velocity.X *= 0.5f;
                            this.velocity.Y = MIRIZODifficultyEngine.GetValue(this._slamDropSpeed);

                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    #endregion
                    #region Slam Phase 4 - When he hits the ground, make the attack; eventually move to next attackPhase
                    else if (this.attackPhase == 4)
                    {
                        // Phase 4 waits for ground or slope contact and then makes the impact.
                        this.extraUpdates = 1;

                        // Slow horizontal down
                        this.velocity.X = MathHelper.Lerp(this.velocity.X, 0, LERP_SPEED_HOR * 2 * Bleed_II.MIRIZOTimeEngine.TimeSpeed);

                        // On contact it shakes the camera, plays two sounds, makes five dust
                        // particles and fires the minion fan, then moves on right away.
                        if (this.OnGround || this.OnSlope)
                        {
                            GameState_Playing.Camera.Shake(80, 0.95f);

                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Drop Smash on ground", this.Center, duckSound: true);
                            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);

                            // slamVFX -2..2 gives directions (-20,0) to (20,0). Particles are
                            // placed 120 px apart, 40 px below the body's bottom, and move outward
                            // with a random upward kick.
                            for (int slamVFX = -2; slamVFX <= 2; slamVFX++)
                            {
                                // particleDirection is reused here only as the scratch value for
                                // this loop.
                                this.particleDirection = new Vector2(slamVFX, 0) * 10.0f;
                                MIRIZOParticleEngine.GetInstance().MakeParticle(
                                    new Vector2(this.Center.X, (int)this.MaxY + 40) + this.particleDirection * 6.0f,
                                    new Vector2(this.particleDirection.X, Game1.RandomNumber.Next(-5, 0)),
                                    -1.0f,
                                    new Rectangle(0, 26, 26, 26),
                                    null,
                                    Color.White, 255,
                                    0.0f,
                                    MIRIZOUtility.Vector2ToRadians(this.particleDirection),
                                    0.0f,
                                    5.0f, 
                                    1.0f,
                                    32,
                                    8,
                                    true);
                            }

                            // Every upward direction is rebuilt inside the loop. The variable only
                            // holds the current one.
                            Vector2 slamDropDirection = Vector2.Zero;
                            // Slam
                            for (int slamAngle = -(MIRIZODifficultyEngine.GetValue(_slamSpawns) / 2);
                                slamAngle <= MIRIZODifficultyEngine.GetValue(_slamSpawns) / 2; slamAngle++)
                            {
                                // The angle step is 64 / n in integer degrees. n = 4 gives
                                // slamAngle -2..2 at -32, -16, 0, 16 and 32 degrees (five
                                // minions); n = 3 gives -1..1 at -21, 0 and 21; n = 2 gives -1..1
                                // at -32, 0 and 32.
                                slamDropDirection = Vector2.Transform(new Vector2(0, -1.0f),
                                    Matrix.CreateRotationZ(MathHelper.ToRadians((int)(slamAngle * (64 / MIRIZODifficultyEngine.GetValue(_slamSpawns))))));

                                // Each minion starts 160 px out along its direction and moves at
                                // 20. Spawns beyond the minion cap are skipped.
                                this.spawnLilGuppy(this.Center + slamDropDirection * 160.0f, slamDropDirection * 20.0f);
                            }

                            // Leaving phase 4 stops the ground check from firing again on the next
                            // frame.
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    #endregion
                    #region Slam Phase 5 - Hold still briefly at the end of the attack - after that move to next attackPhase
                    else if (this.attackPhase == 5)
                    {
                        // Phase 5 holds still for the slam cooldown.
                        this.velocity = Vector2.Zero;
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._slamCooldownTime))
                        {
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    #endregion
                    #region Slam Phase 6 - Pick a new mode
                    else if (this.attackPhase == 6)
                    {
                        // Phase 6 either goes to Roll or back to Idle. Either way the property
                        // resets the phase.
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(this._slamChanceOfRoll)))
                            this.BossState = GuppyState.Roll;
                        else
                        {
                            // The upward push starts the idle float from the floor, since the slam
                            // ends on the ground.
                            this.velocity.Y = -MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Vertical);
                            this.BossState = GuppyState.Idle;
                        }
                    }
                    #endregion

                    #endregion
                    break;
                case GuppyState.Roll:
                    #region Roll

                    // A downward speed of 16 is forced every frame of the roll, both in wind-up
                    // and in travel.
                    this.velocity.Y = 16;


                    // Return roll after a perfect reflect. The boss clears every minion it
                    // touches, spins with its travel, and stops on the same edge and wall test as
                    // phase 4, taking damage when it stops.
                    if (this.reflected)
                    {
                        // WHAM 'EM!
                        foreach(B_RoboGuppy_RoboLilGuppy linearGuppy in MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_RoboLilGuppy>())
                        {
                            // Circle overlap: the distance between centres is less than the sum of
                            // the radii.
                            if ((linearGuppy.Center - this.Center).Length() < linearGuppy.Radius + this.Radius)
                                linearGuppy.KillMe();
                        }

                        // Set every frame of the return roll, like phase 4.
                        this.extraUpdates = 1;

                        this.loopingCue_roll.Volume = 1.0f;

                        // WasReflected_Perfect has already reversed the velocity. Recording the
                        // direction here keeps the stop test and the phase 5 spin consistent with
                        // it.
                        if (this.velocity.X > 0.0f)
                        {
                            this.movingRight = true;
                            this.Rotation_Deg += this.RollAttack_RotationSpeed * 2 * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            this.movingRight = false;
                            this.Rotation_Deg -= this.RollAttack_RotationSpeed * 2 * MIRIZOTimeEngine.TimeSpeed;
                        }

                        // Stopping criteria
                        if (this.attackTimer < 500) this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        // Stops within Width/16 (21 px for a width of 350) of the room edge ahead.
                        // A wall contact only counts after 500 ms, the cap on attackTimer, since
                        // WasReflected_Perfect reset it.
                        if ((this.movingRight && MaxX >= BossRoom_MaxX - Width / 16)
                            || (!this.movingRight && MinX <= BossRoom_MinX + Width / 16)
                            || (this.attackTimer >= 500 && this.OnWall))
                        {
                            // Uses a stronger shake than the normal roll stop (80 versus 40).
                            GameState_Playing.Camera.Shake(80, 0.95f);

                            // VFX 'n SFX
                            Vector2 rollStopLocation = Vector2.Zero;

                            // Four debris particles start at random heights on the leading edge
                            // and fly in random directions at speeds from Next(12, 20).
                            for (int x = 0; x < 4; x++)
                            {
                                this.particleDirection = MIRIZOUtility.GetRandomVector2();
                                if (!this.movingRight)
                                {
                                    rollStopLocation.X = this.MinX;
                                    rollStopLocation.Y = Game1.RandomNumber.Next((int)this.MinY, (int)this.MaxY);
                                }
                                else
                                {
                                    rollStopLocation.X = this.MaxX;
                                    rollStopLocation.Y = Game1.RandomNumber.Next((int)this.MinY, (int)this.MaxY);
                                }
                                MIRIZOParticleEngine.GetInstance().MakeParticle(
                                    rollStopLocation,
                                    this.particleDirection * Game1.RandomNumber.Next(12, 20),
                                    -1.0f,
                                    new Rectangle(0, 26, 26, 26),
                                    null,
                                    Color.White, 255,
                                    0.0f,
                                    MIRIZOUtility.Vector2ToRadians(this.particleDirection),
                                    0.0f,
                                    5.0f,
                                    1.0f,
                                    32,
                                    8,
                                    true);
                            }
                            
                            // Clearing the flag first sends the next frame back into the phase
                            // chain.
                            this.reflected = false;
                            // The self-hit is a tenth of max health, truncated. A max health of
                            // 2800 costs 280.
                            this.TakeReflectedDamage((int)(this.MaxHealth * 0.1f), true);
                            this.ReflectType = ReflectType.Unreflectable;

                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Stop Roll", this.Center, duckSound: true);
                            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(this.Center);
                            this.loopingCue_roll.Volume = 0.0f;

                            this.velocity = Vector2.Zero;

                            // Jumps straight to phase 5 without going through BossState, so the
                            // roll-back spin and the cooldown follow as they do after a normal
                            // roll.
                            this.attackPhase = 5;
                            this.attackTimer = 0;
                        }
                    }
                    else
                    {
                        #region Roll Phase 0 - Start the roll warning warning, and check if its random; if so, advance
                        // Phase 0 hides the mouth, picks the reflect colour, shows the warning
                        // particle, plays the warning and picks a target matching that colour.
                        if (this.attackPhase == 0)
                        {
                            // Every roll phase writes -1 each frame, so Draw skips the mouth
                            // throughout.
                            this.mouthFrameX = -1;
                            
                            // Check the reflect type
                            this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            // With the unreflectable chance, the colour becomes the opposite of
                            // the player's.
                            if (MIRIZOUtility.GetRandomBool(
                                    MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            // The particle appears at (28, -17) * 4, which is (112, -68) px from
                            // the centre.
                            this.makeParticle_ReflectWarning(
                                this.Center + new Vector2(28, -17) * 4.0f, 3.0f, ReflectType);

                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Warn Roll", this.Center, duckSound: true);
                            // The target is chosen by the colour just set, so the roll heads for
                            // that player.
                            this.GetNewPlayerTarget_MatchingReflectType(this.ReflectType);
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                        #endregion
                        #region Roll Phase 1 - Start the actual warning; shiver and hold still; once done, advance
                        else if (this.attackPhase == 1)
                        {
                            // Phase 1 shivers in place for 250 ms, with the shake growing, then
                            // starts drifting away from the target.
                            this.mouthFrameX = -1;
                            // Keeps the random direction Update picked this frame but sets its
                            // length to clamp(t / 250 * 16, 2, 16): 2 at 0 ms, 8 at 125 ms and 16
                            // at 250 ms.
                            this.shakeOffset = MIRIZOUtility.SafeNormalize(this.shakeOffset)
                                * MathHelper.Clamp(this.attackTimer / 250 * 16.0f, 2.0f, 16.0f);
                            this.shakeTimer = 64;

                            // Rewritten every frame, so the shake lasts exactly as long as this
                            // phase.
                            this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            if (this.attackTimer >= 250)
                            {
                                // The boss drifts away from the target at 35% of roll speed. With
                                // a roll speed of 16, that is +5.6 when the target is on the left.
                                if (this.PlayerTarget.Center.X < this.Center.X)
                                    this.velocity.X = MIRIZODifficultyEngine.GetValue(this._rollSpeed) * 0.35f;
                                else this.velocity.X = -MIRIZODifficultyEngine.GetValue(this._rollSpeed) * 0.35f;

                                this.attackPhase++;
                                this.attackTimer = 0;
                            }
                        }
                        #endregion
                        #region Roll Phase 2 - Spin to the player target, continue to shiver; once we're facing that way, advance
                        else if (this.attackPhase == 2)
                        {
                            // Phase 2 spins slowly in the drift direction at 0.35 of the rotation
                            // speed, with a full 16 px shake, for just over 100 ms.
                            if (this.velocity.X > 0.0f)
                                this.Rotation_Deg += this.RollAttack_RotationSpeed * 0.35f * MIRIZOTimeEngine.TimeSpeed;
                            else this.Rotation_Deg -= this.RollAttack_RotationSpeed * 0.35f * MIRIZOTimeEngine.TimeSpeed;

                            // Full-strength shake for the rest of the wind-up.
                            this.shakeOffset = MIRIZOUtility.SafeNormalize(this.shakeOffset) * 16.0f;
                            this.shakeTimer = 64;

                            this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            // After 100 ms the drift drops to 10% of roll speed in the same
                            // direction, for example 1.6 for a roll speed of 16.
                            if (this.attackTimer > 100)
                            {
                                // The sign is kept, so the boss still backs away from the target.
                                if (this.velocity.X > 0.0f)
                                    this.velocity.X = MIRIZODifficultyEngine.GetValue(this._rollSpeed) * 0.1f;
                                else this.velocity.X = -MIRIZODifficultyEngine.GetValue(this._rollSpeed) * 0.1f;

                                this.attackTimer = 0;
                                this.attackPhase++;
                            }
                        }
                        #endregion
                        #region Roll Phase 3 - Spin back the opposite way; once we're done, start the roll
                        else if (this.attackPhase == 3)
                        {
                            // Phase 3 creeps and spins at 0.1 of the rotation speed until
                            // _rollWarningTime is passed.
                            if (this.velocity.X > 0.0f)
                                this.Rotation_Deg += this.RollAttack_RotationSpeed * 0.1f * MIRIZOTimeEngine.TimeSpeed;
                            else this.Rotation_Deg -= this.RollAttack_RotationSpeed * 0.1f * MIRIZOTimeEngine.TimeSpeed;

                            this.shakeOffset = MIRIZOUtility.SafeNormalize(this.shakeOffset) * 16.0f;
                            this.shakeTimer = 64;


                            this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            // Launching flips the drift's sign at full roll speed, so the roll
                            // goes back towards the target's side: a drift of +1.6 becomes -16.
                            if (this.attackTimer > MIRIZODifficultyEngine.GetValue(this._rollWarningTime))
                            {
                                // START
                                if (this.velocity.X > 0.0f)
                                    this.velocity.X = -MIRIZODifficultyEngine.GetValue(this._rollSpeed);
                                else this.velocity.X = MIRIZODifficultyEngine.GetValue(this._rollSpeed);

                                // The rumble starts at the same moment as the roll.
                                this.loopingCue_roll.Volume = 1.0f;

                                this.attackPhase++;
                                this.attackTimer = 0;
                            }
                        }
                        #endregion
                        #region Roll Phase 4 - Roll; when he gets to the end or is stopped by wall, stop and advance
                        else if (this.attackPhase == 4)
                        {
                            // Phase 4 travels at full speed, spinning at twice the rotation speed
                            // in the direction of travel, until it reaches the room edge or, after
                            // 500 ms, a wall. WasReflected_Perfect acts only during this phase.
                            this.extraUpdates = 1;

                            this.loopingCue_roll.Volume = 1.0f;

                            if (this.velocity.X > 0.0f)
                            {
                                this.movingRight = true;
                                this.Rotation_Deg += this.RollAttack_RotationSpeed * 2 * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else
                            {
                                this.movingRight = false;
                                this.Rotation_Deg -= this.RollAttack_RotationSpeed * 2 * MIRIZOTimeEngine.TimeSpeed;
                            }
                                
                            // Stopping criteria
                            if(this.attackTimer < 500) this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            // Same stop test as the return roll: within Width/16 of the edge
                            // ahead, or a wall after the 500 ms cap.
                            if ((this.movingRight && MaxX >= BossRoom_MaxX - Width / 16)
                                || (!this.movingRight && MinX <= BossRoom_MinX + Width / 16)
                                || (this.attackTimer >= 500 && this.OnWall) )
                            {
                                // Lighter camera shake and a medium explosion, compared with the
                                // reflected stop.
                                GameState_Playing.Camera.Shake(40, 0.925f);

                                // VFX 'n SFX
                                Vector2 rollStopLocation = Vector2.Zero;

                                for (int x = 0; x < 4; x++)
                                {
                                    this.particleDirection = MIRIZOUtility.GetRandomVector2();
                                    if (!this.movingRight)
                                    {
                                        rollStopLocation.X = this.MinX;
                                        rollStopLocation.Y = Game1.RandomNumber.Next((int)this.MinY, (int)this.MaxY);
                                    } 
                                    else
                                    {
                                        rollStopLocation.X = this.MaxX;
                                        rollStopLocation.Y = Game1.RandomNumber.Next((int)this.MinY, (int)this.MaxY);
                                    }
                                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                                        rollStopLocation,
                                        this.particleDirection * Game1.RandomNumber.Next(12, 20),
                                        -1.0f,
                                        new Rectangle(0, 26, 26, 26),
                                        null,
                                        Color.White, 255,
                                        0.0f,
                                        MIRIZOUtility.Vector2ToRadians(this.particleDirection),
                                        0.0f,
                                        5.0f,
                                        1.0f,
                                        32,
                                        8,
                                        true);
                                }

                                // Reflecting ends with the roll, so later perfect reflects do
                                // nothing.
                                this.ReflectType = ReflectType.Unreflectable;

                                MIRIZOAudioEngine.PlaySound("Robo-Guppy Stop Roll", this.Center, duckSound: true);
                                MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);
                                this.loopingCue_roll.Volume = 0.0f;

                                this.velocity = Vector2.Zero;

                                this.attackPhase++;
                                this.attackTimer = 0;
                            }
                        }
                        #endregion
                        #region Roll Phase 5 - Roll-back to 0 rotation, and then advance to next phase
                        else if (this.attackPhase == 5)
                        {
                            this.loopingCue_roll.Volume = 0.0f;

                            // Phase 5 keeps spinning in the last direction at 1.5x until within
                            // rotation speed + 1 degrees of upright, then snaps to 0. With a speed
                            // of 5, it snaps once the angle is in 0..6 or 354..360.
                            if (this.Rotation_Deg > this.RollAttack_RotationSpeed + 1
                                && this.Rotation_Deg < 360 - this.RollAttack_RotationSpeed - 1)
                            {
                                if (this.movingRight)
                                    this.Rotation_Deg += this.RollAttack_RotationSpeed * 1.5f * MIRIZOTimeEngine.TimeSpeed;
                                else this.Rotation_Deg -= this.RollAttack_RotationSpeed * 1.5f * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else this.Rotation_Deg = 0.0f;

                            // The cooldown clock runs during the spin and after the snap.
                            this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._rollCooldownTime))
                            {
                                this.attackTimer = 0;
                                this.attackPhase++;
                            }
                        }
                        #endregion
                        #region Roll Phase 6 - Wait a bit before returning to floating
                        else if (this.attackPhase == 6)
                        {
                            // Phase 6 is a fixed 250 ms pause.
                            this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                            if (this.attackTimer >= 250)
                            {
                                this.attackTimer = 0;
                                this.attackPhase++;
                            }
                        }
                        #endregion
                        #region Roll Phase 7 - Re-up for floating
                        else
                        {
                            // Any phase past 6 pushes the boss upward, resets rotation and returns
                            // to Idle, whose phase 0 then clears the reflected state and timers.
                            this.velocity.Y = -MIRIZODifficultyEngine.GetValue(this._idleMoveSpeed_Vertical);
                            this.Rotation_Deg = 0.0f;
                            // A state change, so the property resets the counters for Idle's setup
                            // step.
                            this.BossState = GuppyState.Idle;
                        }
                        #endregion
                    }

                    #endregion
                    break;
                // Malfunction brakes to a stop with the mouth hidden and cycles the bleeding body
                // frames, then runs a spawn ring, a trigger of every minion and two waits.
                case GuppyState.Malfunction:
                    #region Malfunction

                    #region Movement and animation
                    // This movement
                    this.velocity = Vector2.Lerp(this.velocity, Vector2.Zero, LERP_SPEED_HOR * 2 * Bleed_II.MIRIZOTimeEngine.TimeSpeed);

                    // This animation
                    this.mouthFrameX = -1;
                    // Every 41 ms the body moves through frames 1..3, playing the mouth sound on
                    // frame 3. Entering from frame 0, the first step lands on 1.
                    this.animTimerBody += elapsedTimeMilliseconds / 1.0f;
                    if (this.animTimerBody >= 41)
                    {
                        this.animTimerBody = 0.0f;
                        this.bodyFrameX++;
                        // Frame 3 is reached once per cycle, so the sound repeats about every 123
                        // ms.
                        if (this.bodyFrameX == 3)
                        {
                            MIRIZOAudioEngine.PlaySound("Robo-Guppy Mouth", this.Center);
                        }
                        else if (this.bodyFrameX > 3)
                        {
                            this.bodyFrameX = 1;
                        }

                        // shakeTimer is still at least 100 from the previous frame in the active
                        // phases, so sparks appear on each body step. In the cooldown phase it was
                        // zeroed the frame before, so none appear.
                        if (this.shakeTimer > 0.0f)
                        {
                            // VFX 'n SFX
                            Vector2 malfunctionDirection = Vector2.Zero;
                            // Two sparks per step, placed 160 to 320 px out and moving outward.
                            for (int x = 0; x < 2; x++)
                            {
                                malfunctionDirection = MIRIZOUtility.GetRandomVector2();
                                MIRIZOParticleEngine.GetInstance().MakeParticle(
                                    this.Center + malfunctionDirection * Game1.RandomNumber.Next(160, 320),
                                    malfunctionDirection * Game1.RandomNumber.Next(10, 20),
                                    0.0f,
                                    new Rectangle(234, 0, 6, 17),
                                    new Vector2(2.0f, 2.0f),
                                    Color.White, 255,
                                    0,
                                    MIRIZOUtility.Vector2ToRadians(malfunctionDirection),
                                    0.0f,
                                    4.0f,
                                    1.0f,
                                    Game1.RandomNumber.Next(20, 40),
                                    3,
                                    true,
                                    0,
                                    -1,
                                    false,
                                    true);
                            }
                        }
                    }

                    // Set every frame so the shake and sparks continue; the cooldown branch below
                    // overrides it.
                    this.shakeTimer = 100;
                    #endregion

                    #region Phase -> Phase
                    // Phase 0 waits for the warning time, then fires an evenly spaced ring of
                    // minions and shakes the camera.
                    if (this.attackPhase == 0)
                    {
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        // Example: with a warning time of 150, the ring appears 150 ms into the
                        // malfunction.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._malfunctionWarningTime))
                        {
                            #region Spawn lil guppies
                            // Spawn count comes from _malfunctionSpawns. Spawns beyond the minion
                            // cap are skipped.
                            for (int malfunctionAngle = 0;
                                malfunctionAngle < MIRIZODifficultyEngine.GetValue(this._malfunctionSpawns);
                                malfunctionAngle++)
                            {
                                // Angles are i * 360 / n in integer degrees. For n = 5 they are 0,
                                // 72, 144, 216 and 288, starting straight up.
                                particleDirection = Vector2.Transform(new Vector2(0, -1.0f),
                                    Matrix.CreateRotationZ(MathHelper.ToRadians(malfunctionAngle * 360 / MIRIZODifficultyEngine.GetValue(_malfunctionSpawns))));
                                this.spawnLilGuppy(this.Center + particleDirection * 160.0f, particleDirection * 16.0f);
                            }
                            #endregion

                            // Start shiver
                            Game1.Camera.Shake(24, 0.95f);

                            // Phase 1 then waits a fixed 100 ms.
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else if (this.attackPhase == 1)
                    {
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= 100)
                        {
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else if (this.attackPhase == 2)
                    {
                        // Phase 2 waits the warning time again before triggering.
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._malfunctionWarningTime))
                        {
                            #region Trigger lil guppies
                            // Every active minion is triggered, including ones left over from
                            // earlier attacks.
                            foreach (var guppy in
                                MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_RoboLilGuppy>())
                            {
                                // Each minion gets its own delay, so their malfunctions start at
                                // staggered times.
                                guppy.TriggerMalfunction(
                                    Game1.RandomNumber.Next(
                                        MIRIZODifficultyEngine.GetValue(this._malfunctionLilGuppyWarningMin),
                                        MIRIZODifficultyEngine.GetValue(this._malfunctionLilGuppyWarningMax)));
                            }
                            #endregion

                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else if (this.attackPhase == 3)
                    {
                        // Phase 3 lets the triggered malfunctions play out.
                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._malfunctionPersistTime))
                        {
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else
                    {
                        // The cooldown phase clears the shake and body frame every frame, undoing
                        // the animation block above.
                        this.shakeTimer = 0;
                        this.bodyFrameX = 0;

                        this.attackTimer += elapsedTimeMilliseconds / 1.0f;
                        // When the cooldown ends, the boss returns to Idle with a random velocity
                        // scaled by the idle speeds.
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._malfunctionCooldownTime))
                        {
                            this.BossState = GuppyState.Idle;

                            // A unit vector scaled per axis; with speeds 8 and 4, at most 8 across
                            // and 4 vertically.
                            this.velocity = MIRIZOUtility.GetRandomVector2();
                            this.velocity.X *= MIRIZODifficultyEngine.GetValue(
                                this._idleMoveSpeed_Horizontal);
                            this.velocity.Y *= MIRIZODifficultyEngine.GetValue(
                                this._idleMoveSpeed_Vertical);
                        }
                    }
                    #endregion

                    #endregion
                    break;
            }

            base.Update(elapsedTimeMilliseconds);
        }

        /// <summary>
        /// Creates one minion unless the cap is reached. It gives the minion a colour, plays the
        /// spawn sound and passes on the room bounds. When the cap is reached it does nothing.
        /// </summary>
        private void spawnLilGuppy(Vector2 center, Vector2 velocity)
        {
            // Max linear guppies is based on the number of boss fights active.
            int maximumLinearGuppies = (int)MathHelper.Clamp((int)(MIRIZODifficultyEngine.GetValue(this._maxLilGuppies)
                * MIRIZOEntityEngine.FindAllActive<B_RoboGuppy>().Count), 8, 32);


            // Example cap: one boss at entry 14 gives 14, two bosses at 9 give 18, three at 14
            // give 42 clamped to 32, and one at 8 gives 8.
            if (MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_RoboLilGuppy>().Count < maximumLinearGuppies)
            {
                // center and velocity are the caller's start point and launch velocity.
                B_RoboGuppy_RoboLilGuppy lilGuppy = MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy_RoboLilGuppy>(center, velocity);

                // Like the roll, the minion matches the player's colour unless the unreflectable
                // chance picks the opposite.
                ReflectType lilGuppyColour = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                {
                    lilGuppyColour = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                }
                lilGuppy.AssignColour(lilGuppyColour);

                MIRIZOAudioEngine.PlaySound("Robo-Guppy Spawn Minion", this.Center);

                // The minion receives the same room bounds the boss uses for its own limits.
                lilGuppy.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            }
        }

        /// <summary>
        /// Any perfect reflect makes the boss unreflectable. Only during roll phase 4, and only
        /// when the reflect direction passes IsReflectAccurate against the current velocity, does
        /// it reverse the roll and set reflected.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Set before the checks, so a reflect that fails them still ends reflectability.
            this.ReflectType = ReflectType.Unreflectable;
            // The wind-up phases and every other state are ignored here.
            if ((this.BossState == GuppyState.Roll) && (this.attackPhase == 4))
            {
                // When the direction check fails, the method returns and the roll continues
                // unchanged.
                if (!(MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, this.Velocity))) return;

                this.reflected = true;
                this.attackTimer = 0.0f;

                // Adds four lag frames on the game state at the moment of reflection.
                GameState_Playing.GetInstance().AddLagFrames(4);

                // Reverses at full roll speed and records the new direction. attackTimer was reset
                // above, so a wall only stops the return roll after 500 ms.
                if (this.velocity.X > 0.0f)
                {
                    this.velocity.X = -MIRIZODifficultyEngine.GetValue(this._rollSpeed);
                    this.movingRight = false;
                }
                else
                {
                    this.velocity.X = MIRIZODifficultyEngine.GetValue(this._rollSpeed);
                    this.movingRight = true;
                }

                MIRIZOAudioEngine.PlaySound("Robo-Guppy Roll DEFLECTED", this.Center, duckSound: true);

                // The base reflect handling runs only for an accepted roll reflect.
                base.WasReflected_Perfect(reflectDirection, player);
            }
        }

        /// <summary>
        /// Each hit makes two sparks 128 to 256 px out, plays the hit sound, then passes the damage
        /// to the base class.
        /// </summary>
        protected override void onTakeDamage(
            int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // VFX 'n SFX
            for (int v = 0; v < 2; v++)
            {
                // Reuses particleDirection as scratch; the value is not needed afterwards.
                particleDirection = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    this.Center + particleDirection * Game1.RandomNumber.Next(128, 256),
                    particleDirection * Game1.RandomNumber.Next(10, 20),
                    0.0f,
                    new Rectangle(234, 0, 6, 17),
                    new Vector2(2.0f, 2.0f),
                    Color.White, 255,
                    0,
                    MIRIZOUtility.Vector2ToRadians(particleDirection),
                    0.0f,
                    4.0f,
                    1.0f,
                    Game1.RandomNumber.Next(20, 40),
                    3,
                    true,
                    0,
                    -1,
                    false,
                    true);
            }




            // The sound plays before the base damage handling.
            MIRIZOAudioEngine.PlaySound("Robo-Guppy Get Hit", this.Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Silences all three cues and dismisses enemy bullets. It fires death bullets only when
        /// the player made the kill, removes every active minion and leaves an outro entity at the
        /// centre before the base death runs.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            // Only the volumes change here; the cues themselves are left in place.
            this.loopingCue_lilGuppies.Volume = 0;
            this.loopingCue_electricity.Volume = 0;
            this.loopingCue_roll.Volume = 0;

            // Bullets are cleared whether or not the player made the kill.
            Boss.DismissEnemyBullets();

            // The death burst is unreflectable.
            if (killedByPlayer)
                this.fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);

            // Every active minion is removed, including ones spawned by any other boss of this
            // type.
            foreach(B_RoboGuppy_RoboLilGuppy lilGuppy in MIRIZOEntityEngine.FindAllActive<B_RoboGuppy_RoboLilGuppy>())
            {
                lilGuppy.KillMe();
            }

            // The outro starts at the boss's centre with no velocity.
            MIRIZOEntityEngine.MakeGenericEntity<B_RoboGuppy_Outro>(Center, Vector2.Zero);


            base.die(killedByPlayer);
        }

        /// <summary>
        /// A point 68 px below the centre, rotated with the body. At 180 degrees it sits 68 px
        /// above the centre.
        /// </summary>
        private Vector2 MouthPosition
        {
            get { return this.Center + Vector2.Transform(new Vector2(0, 68),
                Matrix.CreateRotationZ(MathHelper.ToRadians(this.rotation_deg))); }
        }

        /// <summary>
        /// Layers are drawn body, then mouth, then glass. bodyFrameX 0 uses the row at y 0; frames
        /// 1..3 use the row at y 248, at column bodyFrameX - 1. The mouth is drawn only when
        /// mouthFrameX is 0 or more, from 84 px columns at y 160. The glass uses column 1 +
        /// ReflectTextureOffset tinted by ReflectColour, and every layer rotates about its frame
        /// centre at scale 4.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Body
            if(this.bodyFrameX <= 0)
                spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeOffset + this.FlinchVector,
                    new Rectangle(this.bodyFrameX * 160, 0, 160, 160),
                    Color.White,
                    MathHelper.ToRadians(this.rotation_deg),
                    new Vector2(80, 80), 4.0f, SpriteEffects.None, 0.0f);

            // Body - Bleedin
            else
                spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeOffset + this.FlinchVector,
                    new Rectangle((this.bodyFrameX - 1) * 160, 248, 160, 160),
                    Color.White,
                    MathHelper.ToRadians(this.rotation_deg),
                    new Vector2(80, 80), 4.0f, SpriteEffects.None, 0.0f);



            // Mouth
            if (this.mouthFrameX >= 0)
                spriteBatch.Draw(this.spriteSheet, this.MouthPosition + this.shakeOffset + this.FlinchVector,
                    new Rectangle(this.mouthFrameX * 84, 160, 84, 30),
                    Color.White,
                    MathHelper.ToRadians(this.rotation_deg),
                    new Vector2(42, 15), 4.0f, SpriteEffects.None, 0.0f);

            // Glass color
            spriteBatch.Draw(this.spriteSheet, this.Center + this.shakeOffset + this.FlinchVector,
                new Rectangle(160 + this.ReflectTextureOffset * 160, 0, 160, 160),
                this.ReflectColour,
                MathHelper.ToRadians(this.rotation_deg),
                new Vector2(80, 80), 4.0f, SpriteEffects.None, 0.0f);

            // Base drawing comes after all three layers, on top of the glass.
            base.Draw(spriteBatch);
        }

    }
}
