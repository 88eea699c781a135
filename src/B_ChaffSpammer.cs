/*
 * Runs a boss enemy as a per-frame state machine. Update switches on BossState and uses
 * attackPhase and attackTimer to move the ship, open and close its flaps, spawn chaff and
 * grenades, and step through timed phases. Each attack ends by returning to Idle, and Idle's last
 * phase picks a different attack through GetRandomBossState. Assigning a new BossState zeroes
 * attackPhase and attackTimer, so every attack starts at phase 0, and most timings and counts come
 * from four-entry tables read through MIRIZODifficultyEngine.GetValue. Draw places the ship's
 * parts by rotating sprite offsets by shipRotationRad around drawCenter, and a chain of
 * ChaffSpammer_BackgroundGlow objects trails behind the ship. When the boss dies, die passes the
 * ship's pose to an outro entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Bleed_II
{
    /// <summary>
    /// Update reads loopingCue_vaccuum on its first line, so Initialize, which creates that cue,
    /// has to run before the first Update. Draw needs the sprite sheet that loadContent loads.
    /// </summary>
    public class B_ChaffSpammer : Boss
    {
        //texture info
        private Texture2D spriteSheet;

        //ai stuff
        private ChaffSpammerState bossState;
        /// <summary>
        /// Idle is 0 and the three attacks are 1 to 3. GetRandomBossState relies on this when it
        /// draws an int between Grenade and Spin and casts it back.
        /// </summary>
        private enum ChaffSpammerState { Idle, Grenade, Vaccuum, Spin }
        /// <summary>
        /// Milliseconds spent in the current phase. Most phases add elapsedTimeMilliseconds and
        /// compare the total with a difficulty table, and each phase change sets it back to 0.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step index inside the current BossState; each state's final else branch handles every
        /// phase above its last numbered one.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// World point the ship eases toward. Idle picks it with getNewTargetPosition, and each
        /// attack picks its own spot in phase 0.
        /// </summary>
        private Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// Spin angle in degrees, kept in the range 0 to 360 by the Rotation_Deg setter; only the
        /// Spin attack builds shipRotationRad from it.
        /// </summary>
        private float rotation_deg;
        /// <summary>
        /// Fade level, 0 to 255, of the top and bottom launch indicators; drawGrenadeIndicators
        /// moves it on every draw according to isGrenadesLoaded_T and isGrenadesLoaded_B.
        /// </summary>
        private float grenadeIndicatorAlpha_T;
        private float grenadeIndicatorAlpha_B;

        /// <summary>
        /// Reused differently per state: Idle counts bursts within a group, Vaccuum holds the glow
        /// pulse multiplier between 1 and 1.2, and Spin adds up milliseconds between extra chaff
        /// spawns.
        /// </summary>
        private float shotTimer;
        /// <summary>
        /// Also reused: Idle counts finished groups, and Vaccuum phase 4 adds up whole milliseconds
        /// between extra chaff spawns.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Number of active chaff. It is recounted at the top of each Update and incremented by
        /// spawnChaff, so a single burst still respects _chaffMaxCount.
        /// </summary>
        private int chaffCount;
        /// <summary>
        /// Milliseconds since the last Idle burst, compared with _idleTimeBetweenBursts.
        /// </summary>
        private float chaffTimer;
        /// <summary>
        /// Chain of trailing glows. Initialize fills it with three, the Vaccuum scaling code
        /// touches it only when at least three are present, and die passes this same list object to
        /// the outro.
        /// </summary>
        private List<ChaffSpammer_BackgroundGlow> bgGlowList = new List<ChaffSpammer_BackgroundGlow>();
        /// <summary>
        /// Vacuum sound loop created in Initialize. Idle forces its volume to 0 every frame, and
        /// Vaccuum fades it up and then down.
        /// </summary>
        private MIRIZOAudioEngine.LoopingCue loopingCue_vaccuum;
        /// <summary>
        /// Chosen at random when a spin starts. True means positive degree steps, and it also
        /// decides which side of the room extra chaff fall from.
        /// </summary>
        private bool spinClockwise;

        /// <summary>
        /// Ship turn per frame in degrees during Spin, clamped to plus or minus 16 while spinning
        /// up.
        /// </summary>
        private float spammerRotationSpeedDeg;
        /// <summary>
        /// Chaff orbit step around the boss in degrees per frame, ramped toward
        /// _spinChaffSpinSpeedDeg and eased back to 0 during spin-down.
        /// </summary>
        private float chaffRotationSpeedDeg;

        /// <summary>
        /// Ship angle from the previous Update, compared with the current one to play the whoosh at
        /// each quarter-turn boundary.
        /// </summary>
        private float previousShipRotationRad;

        /// <summary>
        /// Engine glow sprite column, toggling between 0 and 1.
        /// </summary>
        private int engineGlowFrameX;
        /// <summary>
        /// Milliseconds toward the next engine frame toggle. It is reset to a random negative
        /// value, so the flicker has no fixed rhythm.
        /// </summary>
        private float engineGlowAnimTimer;

        /// <summary>
        /// The two most recent attack choices as ints, newest at index 0. Both start at 0, which is
        /// Idle.
        /// </summary>
        private int[] pastBossStates = new int[2];

        //animation vars
        private float shipRotationRad;
        /// <summary>
        /// Reflect colour picked for the first grenade pair; the second pair uses the other colour.
        /// </summary>
        private ReflectType chosenReflectType = ReflectType.Unreflectable;
        /// <summary>
        /// Whether each pair of launchers holds grenades; this controls the grenade sprites and the
        /// fade of their indicators.
        /// </summary>
        private bool isGrenadesLoaded_T, isGrenadesLoaded_B;
        /// <summary>
        /// Opening angle of each flap pair in radians, 0 when closed and 90 degrees when fully
        /// open. It is added to or subtracted from shipRotationRad when the flaps are drawn.
        /// </summary>
        private float topFlapRotationRad;
        private float bottomFlapRotationRad;
        /// <summary>
        /// Vertical stretch of the launch indicators, pulsing between 4 and about 4.25.
        /// </summary>
        private float grenadeIndicatorScale = 4f;
        /// <summary>
        /// Small wobble applied to the drawn ship and the glow chain; it eases toward
        /// targetOffsetVector.
        /// </summary>
        private Vector2 offsetVector = Vector2.Zero;
        /// <summary>
        /// Random point within 6 units that offsetVector drifts toward; a new one is drawn once
        /// offsetVector gets within 1 unit of it.
        /// </summary>
        private Vector2 targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Center at the start of this frame's Update, before any movement, so
        /// standardRotationBehaviour sees this frame's horizontal travel.
        /// </summary>
        private Vector2 lastPosition = Vector2.Zero;

        /// <summary>
        /// Scratch values that spawnChaff fills before creating each chaff.
        /// </summary>
        private Vector2 chaffRotationhelper = Vector2.Zero;
        private Vector2 chaffPositionHelper = Vector2.Zero;
        private B_ChaffSpammer_Chaff chaffHelper;

        /// <summary>
        /// Chaff spawned since the last tough one. A new tough chaff needs at least
        /// _chaffNoConsecutiveToughWithin spawns before the chance roll is even made.
        /// </summary>
        private int consecutiveChaffCounter;


        //constructor
        public B_ChaffSpammer()
        {
            // Sets the hit box to 224 by 224 and turns off entity and tile collision for the boss.
            Width = 224;
            Height = 224;
            weight = 0f;

            // Health is the difficulty-selected _health entry times the global boss modifier, for
            // example 2500 × 1.2 = 3000. Initialize computes it again.
            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            knockback = 20;

            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = false;

            pointWorth = PointWorth_Boss;
        }

        /// <summary>
        /// True only for the first table entry. In that case chaff are slowed and destroyed when a
        /// Vaccuum or Spin attack ends; otherwise they stay, and only those near the bottom of the
        /// room or outside it are removed.
        /// </summary>
        private bool CHAFF_DIES_AFTER_ATTACKS { get { return MIRIZODifficultyEngine.GetValue(_chaffDiesBetweenAttacks); } }

        /// <summary>
        /// Tables for base health, contact damage and the cap on each per-frame movement step.
        /// </summary>
        int[] _health = new int[] { 2500, 2500, 2600, 2700 };
        int[] _damage = new int[] { 10, 10, 10, 10 };
        /// <summary>
        /// Cap on the length of each per-frame movement step in every state that moves the ship.
        /// </summary>
        int[] _moveSpeed = new int[] { 24, 24, 24, 28 };


        protected override void loadContent()
        {
            // Every source rectangle used by Draw and by the glows refers to this texture.
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/4_chaffSpammer");

            base.loadContent();
        }

        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            // Glows start at (-9999, -9999) and ease toward their parent. Snapping them here to
            // the ship's drawn centre stops them from sweeping across the room when the fight
            // begins.
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            for (int x = 0; x < bgGlowList.Count; x++)
            {
                bgGlowList[x].Center = Center + offsetVector;
                bgGlowList[x].RotationRad = shipRotationRad;
            }
        }

        /// <summary>
        /// Zeroes attackTimer and attackPhase only when the value actually changes; assigning the
        /// current state again leaves the attack's progress untouched.
        /// </summary>
        private ChaffSpammerState BossState 
        {
            get { return this.bossState; }
            set 
            {
                if (this.bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                this.bossState = value;
            }
        }

        /// <summary>
        /// Returns a state only when the last two choices match, so Spin twice gives Spin.
        /// Otherwise it returns Idle, which the draw from Grenade to Spin never produces, so
        /// nothing is excluded.
        /// </summary>
        private int StaleBossState
        {
            get 
            {
                if (this.pastBossStates[0] == this.pastBossStates[1])
                {
                    return this.pastBossStates[0];
                }
                return (int)ChaffSpammerState.Idle;
            }
        }

        /// <summary>
        /// Most recent choice, read from index 0.
        /// </summary>
        private ChaffSpammerState LastBossState { get { return (ChaffSpammerState)pastBossStates[0]; } }

        /// <summary>
        /// Draws a state between minState and maxState inclusive. With allowRepeats it rejects only
        /// a state chosen twice in a row. Without it, it redraws up to 32 times while the draw
        /// equals the last choice, and keeps the repeat after 32 unlucky draws. The result is
        /// pushed into pastBossStates. Example: last choice Grenade, draws Grenade then Spin,
        /// result Spin, history becomes Spin, Grenade.
        /// </summary>
        private ChaffSpammerState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            // Starting from the last choice makes the no-repeat loop below draw at least once.
            ChaffSpammerState chosenState = LastBossState;
            if (allowRepeats)
            {
                //only don't allow the stale boss state
                chosenState = (ChaffSpammerState)Game1.RandomNumber.Next(minState, maxState + 1);
                // This loop has no try limit, so the range must contain at least one state other
                // than the stale one.
                while ((int)chosenState == StaleBossState)
                {
                    chosenState = (ChaffSpammerState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                //don't allow any repeats
                for (int safety = 32; chosenState == LastBossState && safety > 0; safety--)
                {
                    chosenState = (ChaffSpammerState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            //update 
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)chosenState;
            return chosenState;
        }

        /// <summary>
        /// Picks a random point between 25% and 75% of the room's width and between 35% and 50% of
        /// its height, at least 512 units from the ship. Starting from the ship's own centre makes
        /// the loop run at least once. After 32 draws it stops and keeps the last draw even if that
        /// is closer. The start-moving sound plays on every call.
        /// </summary>
        private void getNewTargetPosition()
        {
                    int safety = 32;

                targetPosition = this.Center;
                    while((this.targetPosition - this.Center).Length() < 512 && safety > 0)
                {
                    targetPosition = 
                new Vector2(
                Game1.RandomNumber.Next(
                (int)MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.25f), 
                (int)MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.75f)),
                Game1.RandomNumber.Next(
                (int)MathHelper.Lerp((float)BossRoom_MinY, (float)BossRoom_MaxY, 0.35f), 
                (int)MathHelper.Lerp((float)BossRoom_MinY, (float)BossRoom_MaxY, 0.5f)));
                safety--;
                }

                MIRIZOAudioEngine.PlaySound("Chaff Spammer Start Moving", this.Center);
        }

        /// <summary>
        /// Wraps by only one turn: 366 becomes 6, -4 becomes 356, and 0 goes to 360 and then back
        /// to 0. A value more than a full turn outside the range stays outside it.
        /// </summary>
        private float Rotation_Deg
        {
            get { return this.rotation_deg; }
            set
            {
                this.rotation_deg = value;

                if (this.rotation_deg <= 0)
                {
                    this.rotation_deg += 360;
                }
                if (this.rotation_deg >= 360)
                {
                    this.rotation_deg -= 360;
                }
            }
        }

        /// <summary>
        /// Alpha bounds for the three glows. Initialize gives them 192, 128 (the midpoint) and 64,
        /// brightest first.
        /// </summary>
        public static float BG_GLOW_ALPHA_MIN { get { return 64; } }
        public static float BG_GLOW_ALPHA_MAX { get { return 192; } }

        /// <summary>
        /// Resets the fight. It creates the vacuum loop, rebuilds the three-glow chain, recomputes
        /// health and damage, and clears attack and grenade state before base.Initialize.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_vaccuum = MIRIZOAudioEngine.CreateLoopingCue("Chaff Spammer Suck In Loop");

            bgGlowList.Clear();
            bgGlowList.Add(new ChaffSpammer_BackgroundGlow((byte)BG_GLOW_ALPHA_MAX));
            bgGlowList.Add(new ChaffSpammer_BackgroundGlow((byte)MathHelper.Lerp(BG_GLOW_ALPHA_MIN, BG_GLOW_ALPHA_MAX, 0.5f)));
            bgGlowList.Add(new ChaffSpammer_BackgroundGlow((byte)BG_GLOW_ALPHA_MIN));

            maxHealth = (int)((float)MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);

            // When the state is already Idle this assignment does not reset anything, which is why
            // phase and timer are cleared explicitly on the next two lines.
            BossState = ChaffSpammerState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            shotCounter = 0;
            shotTimer = 0;

            isGrenadesLoaded_B = false;
            isGrenadesLoaded_T = false;
            topFlapRotationRad = 0;
            bottomFlapRotationRad = 0;
            grenadeIndicatorAlpha_B = 0;
            grenadeIndicatorAlpha_T = 0;

            // The boss starts unreflectable; only the grenade phases switch it to a colour.
            this.ReflectType = ReflectType.Unreflectable;

            base.Initialize();

        }

        /// <summary>
        /// Launch directions are (0, -1) rotated about Z. The bottom pair at 215 and 145 degrees
        /// points down-left and down-right, and the top pair at 250 and 110 points mostly sideways
        /// and a little down. These angles are fixed and do not include shipRotationRad.
        /// </summary>
        private float GRENADE_TL_ROT_RAD { get { return MathHelper.ToRadians(270 - 20); } }
        private float GRENADE_TR_ROT_RAD { get { return MathHelper.ToRadians(90 + 20); } }
        private float GRENADE_BL_ROT_RAD { get { return MathHelper.ToRadians(215); } }
        private float GRENADE_BR_ROT_RAD { get { return MathHelper.ToRadians(145); } }

        /// <summary>
        /// Fades each indicator pair in while it is loaded and out when it is not, pulses the
        /// stretch, then draws four beams along the launch angles. Alpha and scale change inside
        /// this method, so they advance once per draw call rather than once per Update.
        /// </summary>
        private void drawGrenadeIndicators(SpriteBatch spriteBatch)
        {
            if (isGrenadesLoaded_T == true)
            {
                // Loaded indicators rise 8 per frame, so at TimeSpeed 1 they reach 255 from 0 in
                // 32 frames; unloaded ones drop 24 per frame and clear in 11.
                this.grenadeIndicatorAlpha_T = MathHelper.Clamp(this.grenadeIndicatorAlpha_T + 8f * MIRIZOTimeEngine.TimeSpeed, 0f, 255f);
            }
            else
            {
                this.grenadeIndicatorAlpha_T = MathHelper.Clamp(this.grenadeIndicatorAlpha_T - 24f * MIRIZOTimeEngine.TimeSpeed, 0f, 255f);
            }

            if (isGrenadesLoaded_B == true)
            {
                this.grenadeIndicatorAlpha_B = MathHelper.Clamp(this.grenadeIndicatorAlpha_B + 8f * MIRIZOTimeEngine.TimeSpeed, 0f, 255f);
            }
            else
            {
                this.grenadeIndicatorAlpha_B = MathHelper.Clamp(this.grenadeIndicatorAlpha_B - 24f * MIRIZOTimeEngine.TimeSpeed, 0f, 255f);
            }

            // Eases toward 4.5 but snaps back to 4 once it passes 4.25. At TimeSpeed 1 it goes 4,
            // 4.05, 4.095, 4.136 and so on, and restarts after about seven frames.
            this.grenadeIndicatorScale = MathHelper.Lerp(this.grenadeIndicatorScale, 4.5f, 0.1f * MIRIZOTimeEngine.TimeSpeed);
            if (this.grenadeIndicatorScale >= 4.25f)
            {
                this.grenadeIndicatorScale = 4f;
            }

            //top left
            spriteBatch.Draw(this.spriteSheet, this.grenadePosition_TopLeft,
                new Rectangle(284 + this.ReflectTextureOffset * 40, 294, 40, 90),
                new Color(255, 255, 255, (int)(byte)grenadeIndicatorAlpha_T), this.GRENADE_TL_ROT_RAD,
                new Vector2(20, 85), new Vector2(4f, grenadeIndicatorScale), SpriteEffects.None, 0f);

            // Each beam uses a source column chosen by ReflectTextureOffset and an origin near its
            // base, so it extends outward along its angle. The right-hand beams are flipped, and
            // the top pair pivots at y 85 while the bottom pair pivots at y 80.
            spriteBatch.Draw(this.spriteSheet, this.grenadePosition_TopRight,
                new Rectangle(284 + this.ReflectTextureOffset * 40, 294, 40, 90),
                new Color(255, 255, 255, (int)(byte)grenadeIndicatorAlpha_T), this.GRENADE_TR_ROT_RAD,
                new Vector2(20, 85), new Vector2(4f, grenadeIndicatorScale), SpriteEffects.FlipHorizontally, 0f);

            spriteBatch.Draw(this.spriteSheet, this.grenadePosition_BottomLeft,
                new Rectangle(284 + this.ReflectTextureOffset * 40, 294, 40, 90),
                new Color(255, 255, 255, (int)(byte)grenadeIndicatorAlpha_B), this.GRENADE_BL_ROT_RAD,
                new Vector2(20, 80), new Vector2(4f, grenadeIndicatorScale), SpriteEffects.None, 0f);

            spriteBatch.Draw(this.spriteSheet, this.grenadePosition_BottomRight,
                new Rectangle(284 + this.ReflectTextureOffset * 40, 294, 40, 90),
                new Color(255, 255, 255, (int)(byte)grenadeIndicatorAlpha_B), this.GRENADE_BR_ROT_RAD,
                new Vector2(20, 80), new Vector2(4f, grenadeIndicatorScale), SpriteEffects.FlipHorizontally, 0f);
        }

        /// <summary>
        /// Runs once per frame. It refreshes the chaff count and the start position, plays the
        /// quarter-turn whoosh, runs the current state's phase, calls base.Update, then moves the
        /// glow chain and the engine flicker. Most per-frame steps scale by
        /// MIRIZOTimeEngine.TimeSpeed, while timers add elapsed milliseconds.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Passes the loop the boss's position and speed each frame, and gives back the volume
            // the states last set.
            loopingCue_vaccuum.Update(Center, Velocity.Length(), loopingCue_vaccuum.Volume, 15f);

            //update chaff count
            chaffCount = MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>().Count;

            //update last position
            this.lastPosition = this.Center;

            //ship spin whoosh?
            if (Math.Abs((int)(shipRotationRad / (MathHelper.PiOver2)) - (int)(previousShipRotationRad / (MathHelper.PiOver2))) > 0)
            {
                // Integer division of each angle by a quarter turn gives a quadrant index, so the
                // whoosh plays whenever the ship crosses a multiple of 90 degrees; for example,
                // 1.5 to 1.6 radians moves from index 0 to 1. Truncation toward zero maps the
                // whole band from -90 to 90 degrees to index 0. The full turn set at each state
                // change crosses several boundaries as it eases back.
                MIRIZOAudioEngine.PlaySound("Chaff Spammer Spin Whoosh", this.Center, 0.85f);
            }
            // Stored after the check so that the next frame compares against this frame's angle.
            previousShipRotationRad = shipRotationRad;

            switch (BossState)
            {
                #region Idle
                // Idle is a full chaff barrage: fly to a spot, open the flaps, fire groups of
                // bursts, close up, then pick the next attack. Phases 2 to 7 all keep easing
                // toward targetPosition.
                case ChaffSpammerState.Idle:

                    // Forces the vacuum loop silent on every Idle frame.
                    loopingCue_vaccuum.Volume = 0;

                    foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                    {
                        // Eases the glows back to scale 4 after Vaccuum has enlarged them.
                        glow.Scale = MathHelper.Lerp(glow.Scale, 4, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    // Phase 0 clears counters, flaps and grenade state in a single frame.
                    if (attackPhase == 0)
                    {
                        //init vars
                        chaffTimer = 0;
                        shotCounter = 0;
                        consecutiveChaffCounter = 0;

                        this.isGrenadesLoaded_T = false;
                        this.isGrenadesLoaded_B = false;
                        topFlapRotationRad = 0;
                        bottomFlapRotationRad = 0;

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        //choose new target position
                        this.getNewTargetPosition();

                        // shotTimer counts bursts within this group, so each return to phase 1
                        // starts a fresh group.
                        shotTimer = 0;

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        // The step is a tenth of the remaining distance, capped at _moveSpeed.
                        // From 1000 units away the step is 100, cut to 24 with the first table
                        // entry; from 100 away it is 10. The same easing recurs in later phases
                        // with other Lerp factors.
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        // Moves the position directly, scaled by TimeSpeed, rather than through
                        // velocity.
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //if we are within a certain distance of target position, move on to next phase
                        Vector2 distanceToTarget = this.center - targetPosition;
                        // Within 128 units the ship starts opening its flaps, but it keeps easing
                        // closer in the following phases.
                        if (distanceToTarget.Length() <= 128f)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //top flaps outward
                        if (topFlapRotationRad <= 0)
                        {
                            // The open sound plays only on the first frame of opening. When a
                            // later group comes back here with the flaps already at 90 degrees, it
                            // stays silent.
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Open Side Hatches", this.Center);
                        }
                        // Each step equals the current angle clamped to between 0.25 and 4
                        // degrees, so the opening speeds up: the angle runs 0.25, 0.5, 1, 2, 4 and
                        // 8 degrees, then grows 4 per frame to 90. A return from phase 5 with the
                        // flaps already open clamps at 90 and advances on its first frame.
                        topFlapRotationRad += MathHelper.Clamp(topFlapRotationRad + MathHelper.ToRadians(0.000001f),
                            MathHelper.ToRadians(0.25f), MathHelper.ToRadians(4f)) * MIRIZOTimeEngine.TimeSpeed;
                        if (topFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            topFlapRotationRad = MathHelper.ToRadians(90);
                            attackPhase++;
                            attackTimer = 0;
                        }
                        // During Idle the bottom flaps copy the top ones.
                        bottomFlapRotationRad = topFlapRotationRad;

                    }
                    else if (attackPhase == 4)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //barrage
                        chaffTimer += elapsedTimeMilliseconds;
                        // Each burst calls spawnChaff _idleChaffPerBurst times. With the first
                        // entries, 2 groups of 2 bursts of 22 gives up to 88 chaff, limited by
                        // _chaffMaxCount.
                        if (chaffTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenBursts))
                        {
                            for (int x = 0; x < MIRIZODifficultyEngine.GetValue(_idleChaffPerBurst); x++)
                            {
                                spawnChaff();
                            }
                            Game1.Camera.Shake(25, 0.95f);
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Release bunch o bombs", this.Center, 1f, -99, true);
                            chaffTimer = 0;
                            // Here shotTimer counts bursts, not time.
                            shotTimer++;
                        }
                        // Checked every frame, so the group ends right after its last burst and
                        // shotCounter records it.
                        if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleBurstsPerGroup))
                        {
                            shotCounter++;
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        attackTimer += elapsedTimeMilliseconds;
                        // After the pause, the ship either closes up once _idleGroupsPerAttack
                        // groups are done, or goes back to phase 1 for a new position and another
                        // group with the flaps still open.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBetweenGroups))
                        {
                            if (shotCounter >= MIRIZODifficultyEngine.GetValue(_idleGroupsPerAttack))
                            {
                                MIRIZOAudioEngine.PlaySound("Chaff Spammer Close Side Hatches", this.Center);
                                attackTimer = 0;
                                attackPhase++;
                            }
                            else
                            {
                                //set up for new burst
                                attackTimer = 0;
                                // Phase 1 picks a new target and resets the burst count;
                                // chaffTimer is left alone because the last burst already set it
                                // to 0.
                                attackPhase = 1;
                            }
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //top flaps inward
                        if (topFlapRotationRad > 0)
                        {
                            // Flaps close at a flat 2.5 degrees per frame, which takes 36 frames
                            // from 90 at TimeSpeed 1. Phase 6 lasts only 100 ms, so phase 7
                            // finishes the closing.
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }
                        bottomFlapRotationRad = topFlapRotationRad;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 100)
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 7)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        // While the flaps are still at least half open and the ship has almost
                        // stopped, it picks another target so it keeps drifting during the close.
                        if (bottomFlapRotationRad >= MathHelper.ToRadians(45) && 
                            vectorToTargetPos_n.Length() < 0.075f * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition();
                        }

                        //top flaps inward
                        if (topFlapRotationRad > 0)
                        {
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }
                        bottomFlapRotationRad = topFlapRotationRad;

                        attackTimer += elapsedTimeMilliseconds;
                        // Ends once the flaps are shut and _idlePostChaffDuration has passed.
                        if (bottomFlapRotationRad <= 0 && attackTimer >= 
                            MIRIZODifficultyEngine.GetValue(_idlePostChaffDuration))
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else
                    {

                        // Last Idle phase: reset the glows and hand over to a new attack.
                        foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                        {
                            glow.Scale = 4;
                        }

                        // Draws Grenade, Vaccuum or Spin, never the previous attack unless all 32
                        // draws repeat it. Because the state changes away from Idle, the setter
                        // zeroes phase and timer.
                        BossState = this.GetRandomBossState((int)ChaffSpammerState.Grenade, (int)ChaffSpammerState.Spin, false);
                        // Setting the ship to plus or minus 360 degrees makes
                        // standardRotationBehaviour ease it back toward about 0. This gives a full
                        // turn in a random direction, with a whoosh at each quarter.
                        shipRotationRad = MathHelper.ToRadians(360);
                        if (MIRIZOUtility.GetRandomBool() == true)
                        {
                            shipRotationRad *= -1f;
                        }
                    }

                    //rotate ship
                    standardRotationBehaviour();
                    break;
                #endregion

                #region Grenade
                // Grenade attack. The ship flies to the upper middle, takes on a reflect colour,
                // opens the bottom flaps and fires two grenades. It may repeat this with the top
                // pair in the other colour, then closes up and returns to Idle.
                case ChaffSpammerState.Grenade:

                    //friction
                    if (attackPhase > 2)
                    {
                        // Velocity loses 7.5% of itself per frame and snaps to zero below 0.5.
                        // This damps the push from WasHitByReflectedGrenade once the first pair
                        // has been fired.
                        velocity = Vector2.Lerp(velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        if (velocity.Length() <= 0.5f) { velocity = Vector2.Zero; }
                    }

                    if (attackPhase == 0)
                    {
                        this.chaffTimer = 0;
                        this.shotTimer = 0;
                        this.shotCounter = 0;
                        this.consecutiveChaffCounter = 0;
                        this.spammerRotationSpeedDeg = 0;
                        this.isGrenadesLoaded_B = false;
                        this.isGrenadesLoaded_T = false;


                        // The colour starts as one matching the player. With the difficulty's
                        // unreflectable chance it becomes the opposite colour instead, and the
                        // choice is held until the ship arrives in phase 1.
                        this.chosenReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                        {
                            chosenReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        }

                        // Target X is random between 35% and 65% of the room's width; Y is fixed
                        // at 40% of its height.
                        targetPosition = new Vector2(
                            (float)Game1.RandomNumber.Next(
                            (int)MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.35f), 
                            (int)MathHelper.Lerp((float)BossRoom_MinX, (float)BossRoom_MaxX, 0.65f)),
                            MathHelper.Lerp((float)BossRoom_MinY, (float)BossRoom_MaxY, 0.4f));

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.25f) - Center;
                        // A Lerp factor of 0.25 closes the distance faster than Idle's 0.1, before
                        // the _moveSpeed cap applies.
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //if we are within a certain distance of target position, move on to next phase
                        Vector2 distanceToTarget = this.center - targetPosition;
                        if (distanceToTarget.Length() <= 128f)
                        {
                            // On arrival the colour goes live with a warning particle and sounds,
                            // and the bottom grenades show as loaded, which starts their
                            // indicators fading in.
                            this.ReflectType = chosenReflectType;
                            makeParticle_ReflectWarning(this.Center, 3f, this.ReflectType);
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Ball Warning", this.Center, 1f, -99, true); //chaffspamer balls load
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Open Side Hatches", this.Center);
                            isGrenadesLoaded_B = true;
                            attackPhase++;
                            attackTimer = 0;
                        }

                    }
                    else if (attackPhase == 2)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //prepare to fire bottom grenades
                        bottomFlapRotationRad += MathHelper.Clamp(bottomFlapRotationRad + MathHelper.ToRadians(0.000001f), MathHelper.ToRadians(0.25f), MathHelper.ToRadians(4f)) * MIRIZOTimeEngine.TimeSpeed;
                        if (bottomFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            bottomFlapRotationRad = MathHelper.ToRadians(90);
                        }
                        // Closes the top flaps in case they are open.
                        if (topFlapRotationRad > 0)
                        {
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }
                        // Shake grows with the open fraction: at 45 degrees the ratio is 0.5, so
                        // ShakeIntensity is 12.
                        float rotIntensity = this.bottomFlapRotationRad / MathHelper.ToRadians(90);
                        ShakeIntensity = MathHelper.Lerp(0f, 24f, rotIntensity);

                        attackTimer += elapsedTimeMilliseconds;
                        // Needs both the warmup time and fully open flaps.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadesWarmup) &&
                            bottomFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            //fire bottom grenades!!!
                            B_ChaffSpammer_ChaffGrenade g;
                            Vector2 targetLocation = Vector2.Zero;

                            // Each grenade spawns at its launcher with zero velocity, gets the
                            // room bounds and the boss's current reflect type, and is given a
                            // target 8500 units from its start along the launcher angle.
                            g = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_ChaffGrenade>(
                                grenadePosition_BottomLeft, Vector2.Zero);
                            g.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            g.ReflectType = this.reflectType;
                            // (0, -8500) rotated by 215 degrees is about (-4875, 6963), down and
                            // to the left.
                            targetLocation = this.grenadePosition_BottomLeft + Vector2.Transform(new Vector2(0, -8500),
                                    Matrix.CreateRotationZ(GRENADE_BL_ROT_RAD));
                            g.SetTargetPosition(targetLocation);


                            g = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_ChaffGrenade>(
                                grenadePosition_BottomRight, Vector2.Zero);
                            g.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            g.ReflectType = this.reflectType;
                            targetLocation = this.grenadePosition_BottomRight + Vector2.Transform(new Vector2(0, -8500),
                                    Matrix.CreateRotationZ(GRENADE_BR_ROT_RAD));
                            g.SetTargetPosition(targetLocation);

                            Game1.Camera.Shake(24, 0.95f);

                            // Right after firing, the boss turns unreflectable and both loaded
                            // flags clear, so the indicators fade out.
                            this.ReflectType = ReflectType.Unreflectable;
                            this.isGrenadesLoaded_B = false;
                            this.isGrenadesLoaded_T = false;

                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Shoot Balls", this.Center);
                            attackTimer = 0;
                            // Without a second pair, the attack goes straight to phase 5.
                            if (MIRIZODifficultyEngine.GetValue(_grenadesFireSecondPair))
                            {
                                attackPhase++;
                            }
                            else
                            {
                                attackPhase = 5;
                            }
                        }

                    }
                    else if (attackPhase == 3)
                    {
                        //wait a bit
                        attackTimer += elapsedTimeMilliseconds;
                        // After the pause, the boss takes the colour opposite to
                        // chosenReflectType: Yellow becomes Purple, and any other value becomes
                        // Yellow.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadesTimeBetweenNades))
                        {
                            if (chosenReflectType == ReflectType.Yellow)
                            {
                                this.ReflectType = ReflectType.Purple;
                            }
                            else
                            {
                                this.ReflectType = ReflectType.Yellow;
                            }
                            makeParticle_ReflectWarning(this.Center, 3f, this.ReflectType);

                            // Loading the top pair starts their indicators fading in.
                            isGrenadesLoaded_T = true;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        //prepare to fire top grenades
                        topFlapRotationRad += MathHelper.Clamp(topFlapRotationRad + 
                            MathHelper.ToRadians(0.000001f), MathHelper.ToRadians(0.25f), 
                            MathHelper.ToRadians(4f)) * MIRIZOTimeEngine.TimeSpeed;
                        // The top flaps open with the same speeding-up step while the bottom ones
                        // close at 2.5 degrees per frame. The shake here peaks at 12, half of the
                        // first pair's.
                        if (topFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            topFlapRotationRad = MathHelper.ToRadians(90);
                        }
                        if (bottomFlapRotationRad > 0)
                        {
                            bottomFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            bottomFlapRotationRad = 0;
                        }
                        float rotIntensity = this.topFlapRotationRad / MathHelper.ToRadians(90);
                        ShakeIntensity = MathHelper.Lerp(0f, 12f, rotIntensity);

                        attackTimer += elapsedTimeMilliseconds;
                        // Fires once _grenadesSecondPairWarmup has passed and the top flaps are
                        // fully open.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadesSecondPairWarmup) &&
                            topFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            B_ChaffSpammer_ChaffGrenade g;
                            Vector2 targetLocation = Vector2.Zero;

                            g = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_ChaffGrenade>(
                                grenadePosition_TopLeft, Vector2.Zero);
                            g.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            g.ReflectType = this.reflectType;
                            // The top pair aims 9600 units out. At 250 degrees that is about
                            // (-9021, 3283), mostly left and a little down; 110 degrees mirrors it
                            // to the right.
                            targetLocation = this.grenadePosition_TopLeft + Vector2.Transform(new Vector2(0, -9600),
                                    Matrix.CreateRotationZ(GRENADE_TL_ROT_RAD));
                            g.SetTargetPosition(targetLocation);

                            g = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_ChaffGrenade>(
                                grenadePosition_TopRight, Vector2.Zero);
                            g.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                            g.ReflectType = this.reflectType;
                            targetLocation = this.grenadePosition_TopRight + Vector2.Transform(new Vector2(0, -9600),
                                    Matrix.CreateRotationZ(GRENADE_TR_ROT_RAD));
                            g.SetTargetPosition(targetLocation);

                            Game1.Camera.Shake(24, 0.95f);

                            this.ReflectType = ReflectType.Unreflectable;
                            this.isGrenadesLoaded_B = false;
                            this.isGrenadesLoaded_T = false;

                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Shoot Balls", this.Center, 1, -99, true);
                            attackTimer = 0;
                            attackPhase++;
                        }

                    }
                    else if (attackPhase == 5)
                    {
                        //wait a bit
                        attackTimer += elapsedTimeMilliseconds;
                        // Phase 5 does not reset attackTimer, so this wait already counts toward
                        // the cooldown. With 300 ms here and a 2000 ms cooldown, phase 6 needs
                        // about 1700 ms more.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_grenadesTimeBetweenNades))
                        {
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Close Side Hatches", this.Center);
                            attackPhase++;
                        }
                    }
                    else
                    {
                        //close hatches
                        if (topFlapRotationRad > 0)
                        {
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }
                        if (bottomFlapRotationRad > 0)
                        {
                            bottomFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            bottomFlapRotationRad = 0;
                        }

                        attackTimer += elapsedTimeMilliseconds;

                        // Leaves only when both flap pairs are closed and the cooldown has
                        // elapsed, then sets the full turn before returning to Idle.
                        if (bottomFlapRotationRad <= 0 && topFlapRotationRad <= 0 && attackTimer >=
                            MIRIZODifficultyEngine.GetValue(this._grenadesCooldownTime))
                        {
                            shipRotationRad = MathHelper.ToRadians(360);
                            if (MIRIZOUtility.GetRandomBool() == true)
                            {
                                shipRotationRad *= -1f;
                            }
                            BossState = ChaffSpammerState.Idle;
                        }
                    }

                    //face ship
                    standardRotationBehaviour();

                    break;
                #endregion

                #region Vaccuum
                // Vacuum attack. The ship flies to the upper middle, opens all flaps with growing
                // shake and pulsing glows, and stalls the chaff. It then pulls every chaff toward
                // itself and destroys those that come close, spawning more at the screen edges,
                // before closing up and clearing chaff.
                case ChaffSpammerState.Vaccuum:

                    // The camera zoom is overridden every frame while the top flaps are open past
                    // 15 degrees.
                    if (this.topFlapRotationRad > MathHelper.ToRadians(15))
                    {
                        Game1.Camera.OverrideZoom(0.445f);
                    }
                    
                    if (attackPhase == 0)
                    {
                        chaffTimer = 0;
                        shotTimer = 0;
                        shotCounter = 0;
                        consecutiveChaffCounter = 0;
                        spammerRotationSpeedDeg = 0;

                        // Target X is random between 20% and 80% of the room's width; Y is 40% of
                        // its height.
                        targetPosition = new Vector2(
                            (float)Game1.RandomNumber.Next((int)MathHelper.Lerp(
                            BossRoom_MinX, BossRoom_MaxX, 0.2f), 
                            (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f)), 
                            MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f));

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.25f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //if we are within a certain distance of target position, move on to next phase
                        Vector2 distanceToTarget = this.center - targetPosition;
                        if (distanceToTarget.Length() <= 128f)
                        {
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Open Side Hatches", this.Center);
                            // From here shotTimer acts as the glow pulse multiplier, starting at
                            // 1.25.
                            shotTimer = 1.25f;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Volume eases toward full by 5% of the gap per frame; this step is not
                        // scaled by TimeSpeed.
                        loopingCue_vaccuum.Volume = MathHelper.Lerp(loopingCue_vaccuum.Volume, 1, 0.05f);
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //top flaps outward
                        topFlapRotationRad += MathHelper.Clamp(topFlapRotationRad + MathHelper.ToRadians(0.000001f),
                            MathHelper.ToRadians(0.25f), MathHelper.ToRadians(4f)) * MIRIZOTimeEngine.TimeSpeed; ;
                        // Reaching 90 degrees ends this phase at once, with no timer.
                        if (topFlapRotationRad >= MathHelper.ToRadians(90))
                        {
                            topFlapRotationRad = MathHelper.ToRadians(90);
                            attackPhase++;
                            attackTimer = 0;
                        }
                        bottomFlapRotationRad = topFlapRotationRad;

                        // Ship shake rises to 24 and camera shake to 12 as the flaps open.
                        float rotIntensity = this.topFlapRotationRad / MathHelper.ToRadians(90);
                        ShakeIntensity = MathHelper.Lerp(0f, 24f, rotIntensity);
                        Game1.Camera.Shake(MathHelper.Lerp(0f, 12f, rotIntensity), 0.8f);

                        // The code below indexes glows 0 to 2, hence the count check.
                        if (bgGlowList.Count >= 3)
                        {
                            // The multiplier eases toward 0.9 but resets to 1.2 as soon as it
                            // drops below 1. At TimeSpeed 1 it steps 1.2, 1.155, 1.117 and so on,
                            // and restarts about every seven frames.
                            shotTimer = MathHelper.Lerp(shotTimer, 0.9f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (shotTimer < 1f)
                            {
                                shotTimer = 1.2f;
                            }

                            // Glows grow from 4 toward 4.5, 5 and 6 times the pulse as the flaps
                            // open. Half open with a pulse of 1.2, the first glow is 4 + 0.5 ×
                            // (5.4 − 4) = 4.7.
                            bgGlowList[0].Scale = MathHelper.Lerp(4, 4.5f * shotTimer, rotIntensity);
                            bgGlowList[1].Scale = MathHelper.Lerp(4, 5f * shotTimer, rotIntensity);
                            bgGlowList[2].Scale = MathHelper.Lerp(4, 6f * shotTimer, rotIntensity);
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        loopingCue_vaccuum.Volume = MathHelper.Lerp(loopingCue_vaccuum.Volume, 1, 0.05f);
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        // With the flaps fully open, the shake is constant and the glows keep
                        // fixed ratios to the pulse.
                        ShakeIntensity = 24f;
                        Game1.Camera.Shake(12, 0.8f);

                        if (bgGlowList.Count >= 3)
                        {
                            shotTimer = MathHelper.Lerp(shotTimer, 0.9f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (shotTimer < 1f)
                            {
                                shotTimer = 1.2f;
                            }

                            bgGlowList[0].Scale = 4.25f * shotTimer;
                            bgGlowList[1].Scale = 4.75f * shotTimer;
                            bgGlowList[2].Scale = 5.5f * shotTimer;
                        }

                        //slow down chaff
                        foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                        {
                            // Every chaff gets DontCheckOutOfBoundsThisFrame on each frame of this
                            // phase, and its velocity eases toward zero by 5% per frame.
                            c.DontCheckOutOfBoundsThisFrame();
                            c.Velocity = Vector2.Lerp(c.Velocity, Vector2.Zero, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_vaccuumWarningTime))
                        {
                            // shotCounter is zeroed so phase 4 can use it to add up milliseconds
                            // between extra spawns.
                            shotCounter = 0;
                            attackTimer = 0;
                            attackPhase++;
                            
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        loopingCue_vaccuum.Volume = MathHelper.Lerp(loopingCue_vaccuum.Volume, 1, 0.05f);
                        // For table entries that allow it, the ship keeps drifting and picks a new
                        // spot in the same band once its step falls below 0.25 times TimeSpeed.
                        if (MIRIZODifficultyEngine.GetValue(_vaccuumMoveWhileSucking))
                        {
                            //move towards target position
                            Vector2 vectorToTargetPos_n =
                                Vector2.Lerp(Center, targetPosition, 0.1f) - Center;
                            if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                            {
                                vectorToTargetPos_n =
                                    MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                            }
                            this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                            if (vectorToTargetPos_n.Length() < 0.25f * MIRIZOTimeEngine.TimeSpeed)
                            {
                                targetPosition = new Vector2(
                                (float)Game1.RandomNumber.Next((int)MathHelper.Lerp(
                                BossRoom_MinX, BossRoom_MaxX, 0.2f),
                                (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f)),
                                MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f));
                            }
                        }

                        ShakeIntensity = 24f;
                        Game1.Camera.Shake(12, 0.8f);

                        if (bgGlowList.Count >= 3)
                        {
                            shotTimer = MathHelper.Lerp(shotTimer, 0.9f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (shotTimer < 1f)
                            {
                                shotTimer = 1.2f;
                            }

                            bgGlowList[0].Scale = 4.25f * shotTimer;
                            bgGlowList[1].Scale = 4.75f * shotTimer;
                            bgGlowList[2].Scale = 5.5f * shotTimer;
                        }

                        //attack with chaff
                        if (MIRIZODifficultyEngine.GetValue(_vaccuumSpawnExtraChaff) && this.chaffCount < MIRIZODifficultyEngine.GetValue(_chaffMaxCount))
                        {
                            // Adds whole milliseconds, dropping fractions. One chaff spawns when
                            // the sum passes _vaccuumExtraChaffSpawnEvery, 88 ms with the first
                            // entry, and only while fewer than _chaffMaxCount are active.
                            shotCounter += (int)elapsedTimeMilliseconds;
                            if (shotCounter > MIRIZODifficultyEngine.GetValue(_vaccuumExtraChaffSpawnEvery))
                            {
                                //find valid spawn position
                                Vector2 newChaffSpawnPos = Vector2.Zero;


                                // Edge choice from 0 to 19: 0 and 1 pick the top (10%), 2 to 9 the
                                // bottom (40%), 10 to 14 the left (25%) and 15 to 19 the right
                                // (25%). Each point is offset from its view edge by the camera
                                // padding.
                                int validPosition = Game1.RandomNumber.Next(0, 20);
                                if (validPosition <= 1)
                                {
                                    newChaffSpawnPos =
                                        new Vector2(Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right),
                                        Game1.Camera.ViewArea.Top + Game1.Camera.Padding_Vertical);
                                }
                                else if (validPosition >= 2 && validPosition <= 9)
                                {
                                    newChaffSpawnPos =
                                        new Vector2(Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right),
                                        Game1.Camera.ViewArea.Bottom - Game1.Camera.Padding_Vertical);
                                }
                                else if (validPosition >= 10 && validPosition <= 14)
                                {
                                    newChaffSpawnPos =
                                        new Vector2(Game1.Camera.ViewArea.Left + Game1.Camera.Padding_Horizontal,
                                        Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Bottom));
                                }
                                else
                                {
                                    newChaffSpawnPos =
                                        new Vector2(Game1.Camera.ViewArea.Right - Game1.Camera.Padding_Horizontal,
                                        Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Bottom));
                                }

                                //spawn
                                B_ChaffSpammer_Chaff c =
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Chaff>(newChaffSpawnPos, 
                                    MIRIZOUtility.NormalizedVectorFacingTarget(newChaffSpawnPos, this.Center) * 
                                    (float)MIRIZODifficultyEngine.GetValue(_vaccuumChaffMoveSpeed) * 0.5f);
                                // New chaff start moving toward the boss at half the pull speed,
                                // for example 11 with the first entry.
                                c.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                // Tough chaff appear here only when _attacksUseToughChaff allows
                                // it, and then only after enough ordinary ones and a successful
                                // chance roll.
                                if (MIRIZODifficultyEngine.GetValue(_attacksUseToughChaff))
                                {
                                    consecutiveChaffCounter++;
                                    if (consecutiveChaffCounter >= MIRIZODifficultyEngine.GetValue(_chaffNoConsecutiveToughWithin) &&
                                        MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chaffPercentChanceOfTough)) == true)
                                    {
                                        consecutiveChaffCounter = 0;
                                        c.MarkTough();
                                    }
                                }
                                // Reset to zero rather than reduced by the interval, so leftover
                                // milliseconds are dropped.
                                shotCounter = 0;
                            }
                        }

                        //chaff speed
                        Vector2 vectorToBoss = Vector2.Zero;
                        foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                        {
                            c.DontCheckOutOfBoundsThisFrame();
                            vectorToBoss = c.Center - this.Center;
                            // Chaff within 192 units (12 × 16) of the boss centre are destroyed
                            // with KillMe(true) and skip the pull below.
                            if (vectorToBoss.Length() < 12 * 16)
                            {
                                c.KillMe(true);
                                continue;
                            }

                            //lerp speed towards target location
                            float moveDampen = 1;
                            // The pull direction is the unit vector from the chaff to the boss.
                            vectorToBoss = MIRIZOUtility.NormalizedVectorFacingTarget(c.Center, this.Center);
                            if (vectorToBoss.Y != 0)
                            {
                                // Slows chaff that approach mostly vertically. |x/y| is clamped to
                                // between 0.65 and 1, so direction (0.6, 0.8) gives 0.75 and
                                // straight down gives 0.65; a purely horizontal approach keeps 1.
                                moveDampen = MathHelper.Clamp(Math.Abs(vectorToBoss.X / vectorToBoss.Y), 0.65f, 1f);
                            }

                            //around bottom corners
                            Vector2 whichDimension = c.Center;
                            // Chaff below the room's bottom but still above the camera's bottom
                            // edge move at 0.55 of the pull speed.
                            if (whichDimension.Y > this.BossRoom_MaxY)
                            {
                                whichDimension = c.Center;
                                if (whichDimension.Y < Game1.Camera.ViewArea.Bottom)
                                {
                                    moveDampen = 0.55f;
                                }
                            }

                            // Velocity moves only 1.75% per frame toward the pull velocity, so
                            // chaff curve in instead of turning at once.
                            c.Velocity =
                                Vector2.Lerp(c.Velocity,
                                vectorToBoss * (float)MIRIZODifficultyEngine.GetValue(_vaccuumChaffMoveSpeed) * moveDampen, 0.0175f * MIRIZOTimeEngine.TimeSpeed);
                        }


                        attackTimer += elapsedTimeMilliseconds;
                        // The pull lasts _vaccuumAttackDuration, 3500 ms with the first entry,
                        // before the hatches close.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_vaccuumAttackDuration))
                        {
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Close Side Hatches", this.Center);
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        // Fades the loop out by 7.5% of its volume per frame.
                        loopingCue_vaccuum.Volume = MathHelper.Lerp(loopingCue_vaccuum.Volume, 0, 0.075f);

                        //top flaps inward
                        if (topFlapRotationRad > 0)
                        {
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }

                        bottomFlapRotationRad = topFlapRotationRad;

                        //shrink back glows
                        foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                        {
                            glow.Scale = MathHelper.Lerp(glow.Scale, 4, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        //kill chaff if they can die between attacks
                        if (this.CHAFF_DIES_AFTER_ATTACKS)
                        {
                            // When chaff are going to be cleared, they keep being destroyed near
                            // the boss and eased to a stop while the hatches close.
                            foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                            {
                                c.DontCheckOutOfBoundsThisFrame();
                                Vector2 vectorToBoss = c.Center - this.Center;
                                if (vectorToBoss.Length() < 12 * 16)
                                {
                                    c.KillMe(true);
                                    continue;
                                }
                                c.Velocity =
                                Vector2.Lerp(c.Velocity,
                                Vector2.Zero, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                            }
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // After _vaccuumCooldownTime, either every chaff is destroyed with
                        // KillMe(false), or only those within 32 units of the room's bottom edge,
                        // below it, or to the left or right of the room.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_vaccuumCooldownTime))
                        {
                            if (CHAFF_DIES_AFTER_ATTACKS)
                            {
                                foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                                {
                                    c.KillMe(false);
                                }
                                Game1.Camera.Shake(50, 0.95f);
                            }
                            else
                            {
                                //kill off chaff around the bottom of the boss room or outside it
                                foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                                {
                                    // Keeps chaff that are above BossRoom_MaxY minus 32 and
                                    // between the side walls.
                                    if (!(c.Center.Y > this.BossRoom_MaxY - 32 ||
                                        c.Center.X < this.BossRoom_MinX ||
                                        c.Center.X > this.BossRoom_MaxX))
                                    {
                                        continue;
                                    }
                                    c.KillMe(false);
                                }
                                Game1.Camera.Shake(50, 0.95f);
                            }

                            // Both endings play the same explosion and hit sounds.
                            MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.8f);
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Get Hit");

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Last phase: finish closing and fading. After 250 ms, zero the flaps and
                        // the loop volume and return to Idle with a full turn.
                        loopingCue_vaccuum.Volume = MathHelper.Lerp(loopingCue_vaccuum.Volume, 0, 0.075f);
                        if (topFlapRotationRad > 0)
                        {
                            topFlapRotationRad -= MathHelper.ToRadians(2.5f) * MIRIZOTimeEngine.TimeSpeed;
                        }
                        else
                        {
                            topFlapRotationRad = 0;
                        }

                        bottomFlapRotationRad = topFlapRotationRad;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 250)
                        {
                            topFlapRotationRad = 0;
                            bottomFlapRotationRad = 0;
                            shipRotationRad = MathHelper.ToRadians(360);
                            if (MIRIZOUtility.GetRandomBool() == true)
                            {
                                shipRotationRad *= -1f;
                            }
                            loopingCue_vaccuum.Volume = 0;
                            BossState = ChaffSpammerState.Idle;
                        }
                    }
                    //face ship

                    standardRotationBehaviour();
                    break;
                #endregion

                #region Spin
                // Spin attack. The ship centres itself, stops all chaff and spins up to 16 degrees
                // per frame. Chaff are dragged in an orbit that slows with distance while more
                // drop from above. Finally the ship spins down, returns to 0 degrees and clears
                // chaff.
                case ChaffSpammerState.Spin:

                    // Values are in degrees per frame. The ship gains 0.125 per frame up to 16,
                    // which takes 128 frames at TimeSpeed 1; the chaff orbit gains 0.015 per
                    // frame.
                    float SPIN_MAX_SPEED = 16f;
                    float SPIN_ACCEL = 0.125f;
                    float MAX_CHAFF_ROT_SPEED = 0.015f;
                    // Overrides the zoom only while the ship turns more than one degree per frame.
                    if (Math.Abs(this.spammerRotationSpeedDeg) > 1)
                    {
                        Game1.Camera.OverrideZoom(0.475f);
                    }

                    if (attackPhase == 0)
                    {
                        chaffTimer = 0;
                        shotTimer = 0;
                        shotCounter = 0;

                        spammerRotationSpeedDeg = 0;
                        chaffRotationSpeedDeg = 0;
                        consecutiveChaffCounter = 0;

                        // Target X is in a narrow band, 42.5% to 57.5% of the room's width; Y is
                        // 40% of its height.
                        targetPosition = new Vector2(
                            (float)Game1.RandomNumber.Next(
                             (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.425f), 
                             (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.575f)),
                            MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f));

                        attackPhase++;
                        attackTimer = 0;

                        // standardRotationBehaviour runs only through phase 2; from phase 3 on,
                        // the angle comes from Rotation_Deg.
                        standardRotationBehaviour();
                    }
                    else if (attackPhase == 1)
                    {
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.25f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //if we are within a certain distance of target position, move on to next phase
                        Vector2 distanceToTarget = this.center - targetPosition;
                        if (distanceToTarget.Length() <= 128f)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }

                        standardRotationBehaviour();
                    }
                    else if (attackPhase == 2)
                    {
                        //move to true center
                        //move towards target position
                        Vector2 vectorToTargetPos_n =
                            Vector2.Lerp(Center, targetPosition, 0.25f) - Center;
                        if (vectorToTargetPos_n.Length() > MIRIZODifficultyEngine.GetValue(this._moveSpeed))
                        {
                            vectorToTargetPos_n =
                                MIRIZOUtility.SafeNormalize(vectorToTargetPos_n) * (float)MIRIZODifficultyEngine.GetValue(this._moveSpeed);
                        }
                        this.center += vectorToTargetPos_n * MIRIZOTimeEngine.TimeSpeed;

                        //prepare to spin
                        attackTimer += elapsedTimeMilliseconds;
                        // After _spinWarmupTime of settling, chaff are frozen, the angle resets to
                        // 0, a direction is picked, and the ship snaps exactly onto
                        // targetPosition. No later spin phase moves the centre.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_spinWarmupTime))
                        {
                            foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                            {
                                c.Velocity = Vector2.Zero;
                            }

                            // shipRotationRad is zeroed as well, so it matches Rotation_Deg before
                            // the spin takes over.
                            shipRotationRad = 0;
                            this.Rotation_Deg = 0;
                            spinClockwise = MIRIZOUtility.GetRandomBool();
                            Velocity = Vector2.Zero;
                            Game1.Camera.Shake(32, 0.925f);
                            center = targetPosition;

                            attackTimer = 0;
                            attackPhase++;
                        }

                        standardRotationBehaviour();
                    }
                    else if (attackPhase == 3)
                    {
                        //speed up spin
                        float old = this.Rotation_Deg;
                        if (spinClockwise)
                        {
                            // Clockwise speed climbs toward +16 and counterclockwise speed falls
                            // toward −16.
                            spammerRotationSpeedDeg = MathHelper.Clamp(spammerRotationSpeedDeg + SPIN_ACCEL * MIRIZOTimeEngine.TimeSpeed, 0, SPIN_MAX_SPEED);
                        }
                        else
                        {
                            spammerRotationSpeedDeg = MathHelper.Clamp(spammerRotationSpeedDeg - SPIN_ACCEL * MIRIZOTimeEngine.TimeSpeed, -SPIN_MAX_SPEED, 0);
                        }

                        // Rotation_Deg wraps, and the ship angle is rebuilt from it each frame, so
                        // shipRotationRad stays between 0 and 2π during the spin.
                        this.Rotation_Deg += spammerRotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                        this.shipRotationRad = MathHelper.ToRadians(this.Rotation_Deg);

                        // When the wrapped angle jumps from near 360 to near 0, or the reverse
                        // when counterclockwise, every glow's rotation shifts a full turn the same
                        // way. Without this, glows easing toward their parent angle would unwind
                        // backward around the whole circle. With these step sizes and signs, old
                        // above 180 and new below 180 happens only at the wrap.
                        if (spinClockwise && old > 180 && this.Rotation_Deg < 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad -= MathHelper.ToRadians(360);
                            }
                        }
                        if (!spinClockwise && old < 180 && this.Rotation_Deg > 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad += MathHelper.ToRadians(360);
                            }
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // Phase 3 ends after the same _spinWarmupTime; the ship keeps accelerating
                        // through phase 4.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_spinWarmupTime))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        //spin once boss is "up to speed"
                        float old = this.Rotation_Deg;
                        if (spinClockwise)
                        {
                            spammerRotationSpeedDeg = MathHelper.Clamp(spammerRotationSpeedDeg + SPIN_ACCEL * MIRIZOTimeEngine.TimeSpeed, 0, SPIN_MAX_SPEED);
                        }
                        else
                        {
                            spammerRotationSpeedDeg = MathHelper.Clamp(spammerRotationSpeedDeg - SPIN_ACCEL * MIRIZOTimeEngine.TimeSpeed, -SPIN_MAX_SPEED, 0);
                        }

                        this.Rotation_Deg += spammerRotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                        this.shipRotationRad = MathHelper.ToRadians(this.Rotation_Deg);

                        if (spinClockwise && old > 180 && this.Rotation_Deg < 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad -= MathHelper.ToRadians(360);
                            }
                        }
                        if (!spinClockwise && old < 180 && this.Rotation_Deg > 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad += MathHelper.ToRadians(360);
                            }
                        }

                        //spawn chaff from top of camera
                        if (MIRIZODifficultyEngine.GetValue(_spinSpawnExtraChaff) && this.chaffCount < MIRIZODifficultyEngine.GetValue(_chaffMaxCount))
                        {
                            // Extra chaff drop every _spinSpawnExtraChaffEvery milliseconds while
                            // fewer than _chaffMaxCount are active.
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_spinSpawnExtraChaffEvery))
                            {
                                //determine random X
                                Vector2 newChaffSpawn = this.Center;
                                // Counterclockwise spawns range from 128 left of the room to 256
                                // right of its centre, and clockwise ones from 256 left of centre
                                // to 128 past the right wall. Either way they appear 64 above the
                                // camera view with no velocity.
                                newChaffSpawn.X = Game1.RandomNumber.Next(this.BossRoom_MinX - 128, this.BossRoom_CenterX + 256);
                                if (this.spinClockwise)
                                {
                                    newChaffSpawn.X = Game1.RandomNumber.Next(this.BossRoom_CenterX - 256, this.BossRoom_MaxX + 128);
                                }
                                newChaffSpawn.Y = Game1.Camera.ViewArea.Top - 64;

                                //spawn
                                B_ChaffSpammer_Chaff c =
                                    MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Chaff>(newChaffSpawn, Vector2.Zero);
                                c.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                // Tough chaff follow the same rule as in the vacuum spawns.
                                if (MIRIZODifficultyEngine.GetValue(_attacksUseToughChaff))
                                {
                                    this.consecutiveChaffCounter++;
                                    if (this.consecutiveChaffCounter >= MIRIZODifficultyEngine.GetValue(_chaffNoConsecutiveToughWithin) &&
                                        MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chaffPercentChanceOfTough)) == true)
                                    {
                                        consecutiveChaffCounter = 0;
                                        c.MarkTough();
                                    }
                                }

                                // Reset to zero rather than reduced, so any overshoot is dropped.
                                shotTimer = 0;
                            }
                        }

                        //spin chaff
                        if (spinClockwise)
                        {
                            // Orbit speed grows 0.015 degrees per frame up to
                            // _spinChaffSpinSpeedDeg, which is 1.9 with the first entry and is
                            // reached after about 127 frames.
                            chaffRotationSpeedDeg = MathHelper.Clamp(chaffRotationSpeedDeg + MAX_CHAFF_ROT_SPEED * MIRIZOTimeEngine.TimeSpeed, 0, MIRIZODifficultyEngine.GetValue(_spinChaffSpinSpeedDeg));
                        }
                        else
                        {
                            chaffRotationSpeedDeg = MathHelper.Clamp(chaffRotationSpeedDeg - MAX_CHAFF_ROT_SPEED * MIRIZOTimeEngine.TimeSpeed, -MIRIZODifficultyEngine.GetValue(_spinChaffSpinSpeedDeg), 0);
                        }

                        // Chaff within 256 units orbit at full speed; farther ones slow linearly
                        // down to 35% at half the room's width and beyond.
                        float CHAFF_ROT_MIN_RADIUS = 256;
                        // Half the room's width, computed with integer division before it becomes
                        // a float.
                        float CHAFF_ROT_MAX_RADIUS = (this.BossRoom_MaxX - this.BossRoom_MinX) / 2;
                        Vector2 vectorToBoss = Vector2.Zero;
                        foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                        {
                            c.DontCheckOutOfBoundsThisFrame();
                            vectorToBoss = c.Center - this.Center;
                            // Example: a room 2048 wide gives a maximum radius of 1024. A chaff
                            // 640 away gets (640 − 256) / 768 = 0.5, so dampen is 0.5 and it turns
                            // at half speed.
                            float dampen = 1 - MathHelper.Clamp((vectorToBoss.Length() - CHAFF_ROT_MIN_RADIUS) / (CHAFF_ROT_MAX_RADIUS - CHAFF_ROT_MIN_RADIUS), 0f, 0.65f);
                            // Teleport rotates the chaff's offset from the boss by this frame's
                            // angle, moving it along its circle rather than through velocity.
                            c.Teleport(this.Center +
                                Vector2.Transform(
                                vectorToBoss,
                                Matrix.CreateRotationZ(MathHelper.ToRadians(this.chaffRotationSpeedDeg * dampen * MIRIZOTimeEngine.TimeSpeed))));
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // At _spinDuration, chaff that will stay alive are flung outward.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_spinDuration))
                        {
                            //push chaff away from ship (if they won't die)
                            if (!CHAFF_DIES_AFTER_ATTACKS)
                            {
                                Vector2 targetLocation = Vector2.Zero;
                                foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                                {
                                    vectorToBoss = c.Center - this.Center;
                                    // Rotates each offset one step backward, without TimeSpeed,
                                    // and aims from that point to the chaff. That is roughly the
                                    // orbit's tangent, so each chaff flies off along its spin at
                                    // _chaffMinSpeed.
                                    float dampen = 1 - MathHelper.Clamp((vectorToBoss.Length() - CHAFF_ROT_MIN_RADIUS) / (CHAFF_ROT_MAX_RADIUS - CHAFF_ROT_MIN_RADIUS), 0f, 0.65f);
                                    targetLocation = this.Center +
                                        Vector2.Transform(
                                        vectorToBoss,
                                        Matrix.CreateRotationZ(-MathHelper.ToRadians(this.chaffRotationSpeedDeg * dampen)));
                                    c.Velocity =
                                      MIRIZOUtility.NormalizedVectorFacingTarget(targetLocation, c.Center) *
                                        (float)MIRIZODifficultyEngine.GetValue(_chaffMinSpeed);
                                }
                            }

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        //spin down
                        float old = this.rotation_deg;
                        // Spin-down target of 4 degrees per frame, negated for counterclockwise;
                        // the speed eases toward it by 5% of the gap per frame.
                        float SPIN_DOWN_SPEED = 4;
                        if (!spinClockwise)
                        {
                            SPIN_DOWN_SPEED *= -1;
                        }
                        spammerRotationSpeedDeg = MathHelper.Lerp(spammerRotationSpeedDeg, SPIN_DOWN_SPEED, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        this.Rotation_Deg += spammerRotationSpeedDeg * MIRIZOTimeEngine.TimeSpeed;
                        this.shipRotationRad = MathHelper.ToRadians(this.Rotation_Deg);

                        if (spinClockwise && old > 180 && this.Rotation_Deg < 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad -= MathHelper.ToRadians(360);
                            }
                        }
                        if (!spinClockwise && old < 180 && this.Rotation_Deg > 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad += MathHelper.ToRadians(360);
                            }
                        }

                        float CHAFF_ROT_MIN_RADIUS = 256;
                        float CHAFF_ROT_MAX_RADIUS = (this.BossRoom_MaxX - this.BossRoom_MinX) / 2;

                            //spin down chaff
                        if (CHAFF_DIES_AFTER_ATTACKS)
                        {
                            // Chaff that will be cleared keep orbiting while their orbit speed
                            // eases toward 0; surviving chaff already received velocities at the
                            // end of phase 4.
                            chaffRotationSpeedDeg = MathHelper.Lerp(chaffRotationSpeedDeg, 0, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                            Vector2 vectorToBoss = Vector2.Zero;
                            foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                            {
                                c.DontCheckOutOfBoundsThisFrame();
                                vectorToBoss = c.Center - this.Center;
                                float dampen = 1 - MathHelper.Clamp((vectorToBoss.Length() - CHAFF_ROT_MIN_RADIUS) / (CHAFF_ROT_MAX_RADIUS - CHAFF_ROT_MIN_RADIUS), 0f, 0.65f);
                                c.Teleport(this.Center +
                                    Vector2.Transform(
                                    vectorToBoss,
                                    Matrix.CreateRotationZ(MathHelper.ToRadians(this.chaffRotationSpeedDeg * dampen * MIRIZOTimeEngine.TimeSpeed))));
                            }
                        }

                        // Moves on when a clockwise spin is below 8 degrees per frame with the
                        // angle at 270 or more, or when a counterclockwise spin has the angle at
                        // 90 or less. Either way the remaining turn to 0 is at most a quarter.
                        if ((Math.Abs(this.spammerRotationSpeedDeg) < SPIN_DOWN_SPEED * 2 &&
                            this.spinClockwise == true && this.rotation_deg >= 270) ||
                            (this.spinClockwise == false && this.rotation_deg <= 90))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        //spin ship back to 0
                        float old = this.rotation_deg;
                        // SHIP_ROT_RESET_SPEED holds the target angle. It is 2π for clockwise, so
                        // the ship keeps turning forward from 270 degrees or more, and 0 for
                        // counterclockwise, coming back from 90 or less.
                        float SHIP_ROT_RESET_SPEED = MathHelper.ToRadians(360);
                        if (!spinClockwise)
                        {
                            SHIP_ROT_RESET_SPEED = 0;
                        }

                            if (spinClockwise)
                        {
                            // Eases by 7.5% of the gap per frame. Rotation_Deg is not updated
                            // here, so old stays equal to it until the reset below.
                            shipRotationRad = MathHelper.Lerp(shipRotationRad, SHIP_ROT_RESET_SPEED, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            shipRotationRad = MathHelper.Lerp(shipRotationRad, SHIP_ROT_RESET_SPEED, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        //spin down chaff
                        if (CHAFF_DIES_AFTER_ATTACKS)
                        {
                            chaffRotationSpeedDeg = MathHelper.Lerp(chaffRotationSpeedDeg, 0, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                            float CHAFF_ROT_MIN_RADIUS = 256;
                            float CHAFF_ROT_MAX_RADIUS = (this.BossRoom_MaxX - this.BossRoom_MinX) / 2;
                            Vector2 vectorToBoss = Vector2.Zero;
                            foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                            {
                                c.DontCheckOutOfBoundsThisFrame();
                                vectorToBoss = c.Center - this.Center;
                                float dampen = 1 - MathHelper.Clamp((vectorToBoss.Length() - CHAFF_ROT_MIN_RADIUS) / (CHAFF_ROT_MAX_RADIUS - CHAFF_ROT_MIN_RADIUS), 0f, 0.65f);
                                c.Teleport(this.Center +
                                    Vector2.Transform(
                                    vectorToBoss,
                                    Matrix.CreateRotationZ(MathHelper.ToRadians(this.chaffRotationSpeedDeg * dampen * MIRIZOTimeEngine.TimeSpeed))));
                            }
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // Finishes when the ship is within 2 degrees of the target and
                        // _spinCooldownTime has passed; the chaff clearing matches the end of
                        // Vaccuum.
                        if (Math.Abs(shipRotationRad - SHIP_ROT_RESET_SPEED) < MathHelper.ToRadians(2) &&
                            attackTimer >= MIRIZODifficultyEngine.GetValue(_spinCooldownTime))
                        {
                            MIRIZOAudioEngine.PlaySound("Explosion Medium", null, 0.8f);
                            MIRIZOAudioEngine.PlaySound("Chaff Spammer Get Hit");

                            if (CHAFF_DIES_AFTER_ATTACKS)
                            {
                                foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                                {
                                    c.KillMe(false);
                                }
                                Game1.Camera.Shake(50, 0.95f);
                            }
                            else
                            {
                                //kill off chaff around the bottom of the boss room or outside it
                                foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
                                {
                                    if (!(c.Center.Y > this.BossRoom_MaxY - 32 ||
                                        c.Center.X < this.BossRoom_MinX ||
                                        c.Center.X > this.BossRoom_MaxX))
                                    {
                                        continue;
                                    }
                                    c.KillMe(false);
                                }
                                Game1.Camera.Shake(50, 0.95f);
                            }

                            // Both angles go to 0, so a clockwise spin's ship jumps from about 2π
                            // to 0.
                            Rotation_Deg = 0;
                            shipRotationRad = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }

                        // Because it sits after the reset, this check fires on that frame. A
                        // clockwise spin had old at 270 or more and now has 0, so the glows are
                        // shifted back a full turn in step with the ship's jump. A
                        // counterclockwise spin had old at 90 or less, so nothing shifts.
                        if (spinClockwise && old > 180 && this.Rotation_Deg < 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad -= MathHelper.ToRadians(360); 
                            }
                        }
                        if (!spinClockwise && old < 180 && this.Rotation_Deg > 180)
                        {
                            foreach (ChaffSpammer_BackgroundGlow glow in bgGlowList)
                            {
                                glow.RotationRad += MathHelper.ToRadians(360);
                            }
                        }
                    }
                    else
                    {

                        // A final 400 ms pause before the full turn and the return to Idle.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 400)
                        {
                            shipRotationRad = MathHelper.ToRadians(360);
                            if (MIRIZOUtility.GetRandomBool() == true)
                            {
                                shipRotationRad *= -1f;
                            }
                            BossState = ChaffSpammerState.Idle;
                        }
                    }

                    break;
                #endregion
            }

            //boss movement
            base.Update(elapsedTimeMilliseconds);


            //bg glow movement
            if ((this.offsetVector - this.targetOffsetVector).Length() < 1)
            {
                // New wobble target: a random vector times 6, drawn once offsetVector is within 1
                // unit of the old target.
                this.targetOffsetVector =
                    MIRIZOUtility.GetRandomVector2() * 6;
            }
            // The wobble eases 10% of the way to its target each frame.
            offsetVector = Vector2.Lerp(offsetVector, targetOffsetVector,
                0.1f * MIRIZOTimeEngine.TimeSpeed);


            Vector2 newCenter = Vector2.Zero;
            float newRot = 0;
            // Each glow eases toward the previous glow's centre and angle, already updated this
            // frame, and the first glow eases toward the ship. At 25% per frame each link lags
            // behind the one before it, which forms a trail.
            for (int x = 0; x < bgGlowList.Count; x++)
            {
                //first element of glows uses parent node
                if (x <= 0)
                {
                    newCenter = this.Center + offsetVector;
                    newRot = this.shipRotationRad;
                }
                else //all other's use their predecessor
                {
                    newCenter = bgGlowList[x - 1].Center;
                    newRot = bgGlowList[x - 1].RotationRad;
                }

                //update glow
                bgGlowList[x].Update(
                    newCenter,
                    newRot);
            }


            //engine glow
            engineGlowAnimTimer += elapsedTimeMilliseconds;
            // Toggles the engine frame, then sets the timer to between −150 and −1, so the next
            // toggle comes 126 to 275 ms later.
            if (this.engineGlowAnimTimer >= 125)
            {
                this.engineGlowFrameX++;
                if (this.engineGlowFrameX > 1)
                {
                    this.engineGlowFrameX = 0;
                }
                this.engineGlowAnimTimer = Game1.RandomNumber.Next(-150, 0);
            }
        }

        private Vector2 OLD_GrenadeLPosition
        {
            get
            {
                return Center + offsetVector +
                            Vector2.Transform(new Vector2(-7, -24) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 OLD_GrenadeRPosition
        {
            get
            {
                return Center + offsetVector +
                            Vector2.Transform(new Vector2(7, -24) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }

        /// <summary>
        /// Tilts toward this frame's horizontal travel. The target angle is 20 degrees times |dx| /
        /// 12, clamped at 1, negated when moving left, and 0 when |dx| is below 4: dx 6 gives 10
        /// degrees and dx 3 gives 0. The angle eases there by 10% per frame, which also unwinds the
        /// full turns set on state changes.
        /// </summary>
        private void standardRotationBehaviour()
        {
            //tilt towards horizontal movement
            float targetRotationRad = MathHelper.Lerp(0, MathHelper.ToRadians(20),
                MathHelper.Clamp(Math.Abs(this.Center.X - lastPosition.X) / 12f, 0f, 1f));
            if (this.Center.X < lastPosition.X)
            {
                targetRotationRad *= -1f;
            }
            if (Math.Abs(this.Center.X - lastPosition.X) < 4)
            {
                targetRotationRad = 0;
            }
            shipRotationRad = MathHelper.Lerp(shipRotationRad, targetRotationRad, 0.1f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// Drawn position: centre plus flinch, shake and wobble. Launcher and flap positions build
        /// on it, so grenades also spawn from the shaken point.
        /// </summary>
        private Vector2 drawCenter { get { return this.Center + this.FlinchVector + this.ShakeVector + offsetVector; } }

        /// <summary>
        /// Each part position is a sprite-pixel offset times the draw scale of 4, rotated with the
        /// ship; the top-left launcher's (-22, -22) becomes (-88, -88) before rotation.
        /// </summary>
        private Vector2 grenadePosition_TopLeft
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(-22, -22) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 grenadePosition_TopRight
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(22, -22) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 grenadePosition_BottomLeft
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(-21, 27) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 grenadePosition_BottomRight
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(21, 27) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }

        /// <summary>
        /// Left flaps add the opening angle and right flaps subtract it, so each pair opens
        /// symmetrically.
        /// </summary>
        private float TopLeftFlap_Rotation { get { return this.shipRotationRad + topFlapRotationRad; } }
        private float TopRightFlap_Rotation { get { return this.shipRotationRad - topFlapRotationRad; } }
        /// <summary>
        /// Top flap pivot points, 39 sprite pixels above the centre before scaling and rotation.
        /// </summary>
        private Vector2 TopFlapL_Position
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(-8, -39) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 TopFlapR_Position
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(8, -39) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private float BottomLeftFlap_Rotation { get { return this.shipRotationRad + bottomFlapRotationRad; } }
        private float BottomRightFlap_Rotation { get { return this.shipRotationRad - bottomFlapRotationRad; } }
        /// <summary>
        /// Bottom flap pivot points, 37 sprite pixels to each side and 14 below before scaling and
        /// rotation.
        /// </summary>
        private Vector2 BottomFlapL_Position
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(-37, 14) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }
        private Vector2 BottomFlapR_Position
        {
            get
            {
                return drawCenter + Vector2.Transform(new Vector2(37, 14) * 4,
                            Matrix.CreateRotationZ(shipRotationRad));
            }
        }

        /// <summary>
        /// Draws in call order: glows, engine glow, grenade indicators, turret, grenades, bottom
        /// flaps, body, then top flaps. Each part is drawn plainly and then again from a reflect
        /// row chosen by ReflectTextureOffset, tinted with ReflectColour.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            foreach(ChaffSpammer_BackgroundGlow glow in bgGlowList)
            {
                glow.Draw(spriteBatch, spriteSheet);
            }

            // Engine glow frame chosen by engineGlowFrameX; it is 76 pixels wide, hence the column
            // step.
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(264 + this.engineGlowFrameX * 76, 0, 76, 164),
                Color.White, shipRotationRad,
                new Vector2(38, 97), 4f, SpriteEffects.None, 0f);

            // Drawn before the body, so the body covers the base of each beam.
            drawGrenadeIndicators(spriteBatch);

            //body and turret
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(168, 0, 96, 104),
                Color.White, shipRotationRad,
                new Vector2(48, 40), 4f, SpriteEffects.None, 0f);

            //grenades
            if (isGrenadesLoaded_T == true)
            {
                spriteBatch.Draw(spriteSheet, grenadePosition_TopLeft,
                    new Rectangle(164, 294, 30, 30),
                    Color.White, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);

                spriteBatch.Draw(spriteSheet, grenadePosition_TopRight,
                    new Rectangle(194, 294, 30, 30),
                    Color.White, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
            }
            if (isGrenadesLoaded_B == true)
            {
                spriteBatch.Draw(spriteSheet, grenadePosition_BottomLeft,
                    new Rectangle(224, 294, 30, 30),
                    Color.White, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, grenadePosition_BottomRight,
                    new Rectangle(254, 294, 30, 30),
                    Color.White, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
            }

            //body and turret REFLECT
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(416, ReflectTextureOffset * 104, 96, 104),
                this.ReflectColour, shipRotationRad,
                new Vector2(48, 40), 4f, SpriteEffects.None, 0f);

            //grenades
            if (isGrenadesLoaded_T == true)
            {
                spriteBatch.Draw(spriteSheet, grenadePosition_TopLeft,
                    new Rectangle(164, 324 + 30 * ReflectTextureOffset, 30, 30),
                    this.ReflectColour, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);

                spriteBatch.Draw(spriteSheet, grenadePosition_TopRight,
                    new Rectangle(194, 324 + 30 * ReflectTextureOffset, 30, 30),
                    this.ReflectColour, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
            }
            if (isGrenadesLoaded_B == true)
            {
                spriteBatch.Draw(spriteSheet, grenadePosition_BottomLeft,
                    new Rectangle(224, 324 + 30 * ReflectTextureOffset, 30, 30),
                    this.ReflectColour, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, grenadePosition_BottomRight,
                    new Rectangle(254, 324 + 30 * ReflectTextureOffset, 30, 30),
                    this.ReflectColour, shipRotationRad,
                    new Vector2(15, 15), 4f, SpriteEffects.None, 0f);
            }

            //bottom flaps
            spriteBatch.Draw(spriteSheet, BottomFlapL_Position,
                new Rectangle(100, 0, 34, 26),
                Color.White, BottomLeftFlap_Rotation,
                new Vector2(1, 1), 4f, SpriteEffects.None, 0f);

            // The right flap's origin is the mirror of the left's, (33, 1) against (1, 1), so the
            // pair pivots at mirrored corners and opens outward on both sides.
            spriteBatch.Draw(spriteSheet, BottomFlapR_Position,
                new Rectangle(134, 0, 34, 26),
                Color.White, BottomRightFlap_Rotation,
                new Vector2(33, 1), 4f, SpriteEffects.None, 0f);

            //bottom flaps REFLECT
            spriteBatch.Draw(spriteSheet, BottomFlapL_Position,
                new Rectangle(336, 228 + ReflectTextureOffset * 26, 34, 26),
                this.ReflectColour, BottomLeftFlap_Rotation,
                new Vector2(1, 1), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, BottomFlapR_Position,
                new Rectangle(370, 228 + ReflectTextureOffset * 26, 34, 26),
                this.ReflectColour, BottomRightFlap_Rotation,
                new Vector2(33, 1), 4f, SpriteEffects.None, 0f);

            //body
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(0, 30, 168, 130),
                Color.White, shipRotationRad,
                new Vector2(84, 90), 4f, SpriteEffects.None, 0f);
            //body REFLECTIVE
            spriteBatch.Draw(spriteSheet, drawCenter,
                new Rectangle(ReflectTextureOffset * 168, 164, 168, 130),
                this.ReflectColour, shipRotationRad,
                new Vector2(84, 90), 4f, SpriteEffects.None, 0f);

            //top flaps
            spriteBatch.Draw(spriteSheet, TopFlapL_Position,
                new Rectangle(168, 104, 40, 32),
                Color.White, TopLeftFlap_Rotation,
                new Vector2(37, 2), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, TopFlapR_Position,
                new Rectangle(208, 104, 40, 32),
                Color.White, TopRightFlap_Rotation,
                new Vector2(3, 2), 4f, SpriteEffects.None, 0f);
            //top flaps REFLECT
            spriteBatch.Draw(spriteSheet, TopFlapL_Position,
                new Rectangle(336, 164 + ReflectTextureOffset * 32, 40, 32),
                this.ReflectColour, TopLeftFlap_Rotation,
                new Vector2(37, 2), 4f, SpriteEffects.None, 0f);

            spriteBatch.Draw(spriteSheet, TopFlapR_Position,
                new Rectangle(375, 164 + ReflectTextureOffset * 32, 40, 32),
                this.ReflectColour, TopRightFlap_Rotation,
                new Vector2(3, 2), 4f, SpriteEffects.None, 0f);

            // The base draw runs last.
            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Throws one chaff from one of four random points near the ship's corners, using offsets
        /// that are not rotated with the ship, with a direction from GetRandomVector2 and a speed
        /// of 12 to 23. It stops early when the count is already above _chaffMaxCount. Tough chaff
        /// here depend only on the counter and the chance roll.
        /// </summary>
        private void spawnChaff()
        {
            if (chaffCount > MIRIZODifficultyEngine.GetValue(_chaffMaxCount))
            {
                return;
            }

            // Counting here keeps the cap working within one burst, since chaffCount is otherwise
            // recounted only at the start of Update.
            chaffCount++;

            //first throw down chaff
            switch (Game1.RandomNumber.Next(0, 4))
            {
                // default shares case 0; Next(0, 4) returns 0 to 3.
                default:
                case 0:
                    chaffPositionHelper = Center + new Vector2(-23, -22) * 4;
                    chaffRotationhelper = MIRIZOUtility.GetRandomVector2(170, 300);
                    break;
                case 1:
                    chaffPositionHelper = Center + new Vector2(23, -22) * 4;
                    chaffRotationhelper = MIRIZOUtility.GetRandomVector2(060, 190);
                    break;
                case 2:
                    chaffPositionHelper = Center + new Vector2(-25, 25) * 4;
                    chaffRotationhelper = MIRIZOUtility.GetRandomVector2(170, 300);
                    break;
                case 3:
                    chaffPositionHelper = Center + new Vector2(25, 25) * 4;
                    chaffRotationhelper = MIRIZOUtility.GetRandomVector2(060, 190);
                    break;
            }

            // Next(12, 24) yields a speed of 12 to 23.
            chaffHelper =
                MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Chaff>(
                chaffPositionHelper,
                chaffRotationhelper * Game1.RandomNumber.Next(12, 24));
            chaffHelper.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

            // Every spawn here advances the tough counter; once it reaches
            // _chaffNoConsecutiveToughWithin, each spawn rolls the chance until one turns tough
            // and the counter restarts.
            consecutiveChaffCounter++;
            if (consecutiveChaffCounter >= MIRIZODifficultyEngine.GetValue(_chaffNoConsecutiveToughWithin) &&
                MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_chaffPercentChanceOfTough)) == true)
            {
                consecutiveChaffCounter = 0;
                chaffHelper.MarkTough();
            }
        }

        /// <summary>
        /// Turns the boss unreflectable before the base reflection handling runs.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            this.ReflectType = ReflectType.Unreflectable;
            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Reacts to a grenade hitting the boss. Four debris particles fly out from 128 units
        /// around the centre at speeds of 12 to 19, the boss takes 7.5% of its maximum health, the
        /// camera shakes, and the boss is pushed at speed 2 along the grenade's direction.
        /// </summary>
        public void WasHitByReflectedGrenade(Vector2 grenadeVelocity)
        {
            //debris burst
            Vector2 direction = Vector2.Zero;
            for (int x = 0; x < 4; x++)
            {
                direction = MIRIZOUtility.GetRandomVector2();
                MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + direction * 128f,
                    direction * (float)Game1.RandomNumber.Next(12, 20), -1f,
                    new Rectangle(0, 26, 26, 26), (Vector2?)null, Color.White, (byte)255, 0f,
                    MIRIZOUtility.Vector2ToRadians(direction), 0f, 5f, 1f, 32, 8, true, 0, -1, false, false);
            }

            // The cast truncates: 2500 × 0.075 = 187.5 becomes 187.
            TakeReflectedDamage((int)(MaxHealth * 0.075f), false);
            GameState_Playing.Camera.Shake(80f, 0.95f);
            // Grenade phases 3 and later ease this push back to zero with their friction.
            velocity = MIRIZOUtility.SafeNormalize(grenadeVelocity) * 2f;
        }

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // Plays the hit sound at the boss before the base damage handling.
            MIRIZOAudioEngine.PlaySound("Chaff Spammer Get Hit", this.Center, 0.7f);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Silences the loop, clears bullets, and fires death bullets only when the player made the
        /// kill. It then destroys all chaff and grenades and creates the outro with the ship's
        /// angle, glow list and flap angles, so the outro starts from the same pose.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            loopingCue_vaccuum.Volume = 0;
            DismissEnemyBullets();
            if (killedByPlayer)
            {
                fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst, ReflectType.Unreflectable, null);
            }

            foreach (B_ChaffSpammer_Chaff c in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_Chaff>())
            {
                c.KillMe(true);
            }
            foreach (B_ChaffSpammer_ChaffGrenade g in MIRIZOEntityEngine.FindAllActive<B_ChaffSpammer_ChaffGrenade>())
            {
                g.KillMe();
            }

            //hand animation state over to the outro
            B_ChaffSpammer_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_ChaffSpammer_Outro>(this.Center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            outro.ShipRotationRad = shipRotationRad;
            // The outro receives the same glow list object, not a copy made here.
            outro.SetAnimations(bgGlowList, topFlapRotationRad, bottomFlapRotationRad);

            base.die(killedByPlayer);
        }

        public static int[] _chaffHealthNormal = new int[] { 6, 7, 7, 7 };
        public static int[] _chaffHealthTough = new int[] { 16, 20, 48, 80 };
        public static int[] _chaffDamage = new int[] { 5, 5, 5, 5 };
        /// <summary>
        /// Cap on active chaff; spawning stops once the count passes it.
        /// </summary>
        int[] _chaffMaxCount = new int[] { 110, 120, 130, 140 };
        /// <summary>
        /// Only the first entry clears all chaff after Vaccuum and Spin.
        /// </summary>
        bool[] _chaffDiesBetweenAttacks = new bool[] { true, false, false, false };
        /// <summary>
        /// Chance value rolled for each spawn once the counter allows a tough chaff.
        /// </summary>
        int[] _chaffPercentChanceOfTough = new int[] { 5, 7, 8, 9 };
        /// <summary>
        /// Minimum number of spawns between tough chaff.
        /// </summary>
        int[] _chaffNoConsecutiveToughWithin = new int[] { 7, 6, 6, 5 };
        /// <summary>
        /// Speed at which surviving chaff are flung when a spin ends.
        /// </summary>
        public static int[] _chaffMinSpeed = new int[] { 10, 11, 12, 12 };
        public static int[] _chaffMaxSpeed = new int[] { 16, 17, 18, 18 };

        /// <summary>
        /// Only the last entry allows tough chaff in the vacuum and spin spawns.
        /// </summary>
        bool[] _attacksUseToughChaff = new bool[] { false, false, false, true };

        //grenades
        public static int[] _grenadeChaffSpawns = new int[] { 0, 0, 6, 12 };
        public static int[] _grenadeMoveSpeed = new int[] { 15, 17, 19, 21 };
        public static int[] _grenadePushRadius = new int[] { 448, 512, 576, 640 };
        public static int[] _grenadeChaffPushSpeed = new int[] { 7, 8, 9, 9 };
        public static int[] _grenadeExplodeWarnTime = new int[] { 500, 500, 500, 500 };

        //idle
        int[] _idleGroupsPerAttack = new int[] { 2, 2, 2, 2 };
        /// <summary>
        /// With the first entries, a group is two bursts 500 ms apart followed by a 400 ms pause,
        /// and an attack has two groups.
        /// </summary>
        int[] _idleBurstsPerGroup = new int[] { 2, 2, 2, 2 };
        int[] _idleChaffPerBurst = new int[] { 22, 26, 31, 35 };
        int[] _idleTimeBetweenGroups = new int[] { 400, 400, 400, 50 };
        int[] _idleTimeBetweenBursts = new int[] { 500, 450, 400, 400 };
        int[] _idlePostChaffDuration = new int[] { 1300, 1000, 550, 250 };

        //grenades
        int[] _grenadesWarmup = new int[] { 1100, 950, 800, 600 };
        /// <summary>
        /// A second grenade pair is fired only with the last two entries.
        /// </summary>
        bool[] _grenadesFireSecondPair = new bool[] { false, false, true, true };
        int[] _grenadesTimeBetweenNades = new int[] { 300, 300, 300, 250 };
        int[] _grenadesSecondPairWarmup = new int[] { 1000, 900, 700, 500 };
        int[] _grenadesCooldownTime = new int[] { 2000, 1900, 1500, 1200 };

        //vaccuum
        int[] _vaccuumWarningTime = new int[] { 750, 600, 400, 200 };
        /// <summary>
        /// Pull speed for the vacuum; new edge chaff start at half of it.
        /// </summary>
        int[] _vaccuumChaffMoveSpeed = new int[] { 22, 25, 27, 29 };
        bool[] _vaccuumMoveWhileSucking = new bool[] { false, true, true, true };
        bool[] _vaccuumSpawnExtraChaff = new bool[] { true, true, true, true };
        /// <summary>
        /// Milliseconds between extra edge spawns during the pull.
        /// </summary>
        int[] _vaccuumExtraChaffSpawnEvery = new int[] { 88, 76, 64, 40 };
        int[] _vaccuumAttackDuration = new int[] { 3500, 3750, 4000, 4250 };
        int[] _vaccuumCooldownTime = new int[] { 900, 800, 500, 200 };

        //spin
        int[] _spinWarmupTime = new int[] { 800, 600, 350, 100 };
        /// <summary>
        /// Milliseconds of full-speed spinning before the spin-down.
        /// </summary>
        int[] _spinDuration = new int[] { 4000, 4000, 4250, 4250 };
        /// <summary>
        /// Top chaff orbit speed in degrees per frame, applied in full within 256 units of the
        /// boss.
        /// </summary>
        float[] _spinChaffSpinSpeedDeg = new float[] { 1.9f, 1.9f, 2f, 2.2f };
        int[] _spinCooldownTime = new int[] { 800, 700, 400, 100 };
        bool[] _spinSpawnExtraChaff = new bool[] { true, true, true, true };
        int[] _spinSpawnExtraChaffEvery = new int[] { 110, 100, 90, 70 };

        /// <summary>
        /// A trailing glow that eases its centre and angle toward a parent in each Update, and
        /// draws one fixed-colour region of the sheet at its own scale and alpha.
        /// </summary>
        public class ChaffSpammer_BackgroundGlow
        {
            public Vector2 Center = Vector2.Zero;
            public float RotationRad;
            public float Scale = 4;

            private byte alpha = 128;

            public ChaffSpammer_BackgroundGlow(byte alpha)
            {
                // Starts far off at (-9999, -9999) until SetBossRoomDimensions snaps it into place
                // or it eases in.
                this.Center = new Vector2(-9999);
                this.RotationRad = 0f;
                this.Scale = 4f;
                this.alpha = alpha;
            }

            /// <summary>
            /// Moves 25% of the way to its parent each frame at TimeSpeed 1, so a gap of 100
            /// becomes 75, then 56.25. The second argument is an angle in radians, since the boss
            /// passes shipRotationRad or another glow's RotationRad.
            /// </summary>
            public void Update(Vector2 parentCenter, float parentRotationDeg)
            {
                this.Center = Vector2.Lerp(this.Center, parentCenter, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                this.RotationRad =
                    MathHelper.Lerp(this.RotationRad, parentRotationDeg, 0.25f * MIRIZOTimeEngine.TimeSpeed);
            }

            private Color drawColour
            {
                get
                {
                    return new Color(37, 174, 152, (int)alpha);
                }
            }

            /// <summary>
            /// Origin (82, 91) is the pivot for both rotation and scale.
            /// </summary>
            public void Draw(SpriteBatch spriteBatch, Texture2D spriteSheet)
            {
                spriteBatch.Draw(spriteSheet, this.Center,
                    new Rectangle(0, 294, 164, 154),
                    drawColour, this.RotationRad,
                    new Vector2(82, 91), this.Scale, SpriteEffects.None, 0f);
            }
        }
    }
}
