/*
 * Runs a boss that attacks by summoning waves of guppies, kitties, invaders and squids, and on one
 * arena level can also taunt. Update runs once per frame as a state machine on BossState, and
 * attackPhase steps through each state's stages. attackTimer, shotTimer and extraGuppyTimer add up
 * elapsed milliseconds. Each attack state sets BossState back to Idle when done, and Idle's last
 * phase picks the next attack using the two-slot pastBossStates history, which
 * GetRandomValentineState and IntroJustFinished also write. Tuning values come from four-entry
 * tables read through MIRIZODifficultyEngine.GetValue. Initialize must run before Update, because
 * it creates the looping audio cues that Update and die use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Update, Draw, onTakeDamage and die override inherited behaviour. The animate_* helpers, arm,
    /// head and hitbox fields and the BossRoom bounds all come from the base class chain.
    /// </summary>
    public class B_Valentine_PI : B_ValentineBase
    {
        /// <summary>
        /// Boss hit points and damage. The constructor and Initialize multiply the health entry by
        /// BossHealthModifier and truncate to int, so 2200 at a modifier of 1.5 gives 3300.
        /// </summary>
        int[] _health =             {2200,      2300,           2400, 2500                      };
        int[] _damage =                 {10,        10,           10,    10                      };
        
        /// <summary>
        /// Minion tuning exposed as public static, unlike the instance tables below. Every table in
        /// this class holds four entries, and MIRIZODifficultyEngine.GetValue returns one of them.
        /// </summary>
        public static int[] _guppiesHealth =              {8,  8,  8,  8  };
        public static int[] _kittiesHealth =              {24, 24, 24, 24 };
        public static int[] _invadersHealth =             {16, 16, 16, 16 };
        public static int[] _squidsHealth =               {16, 16, 20, 20 };


        /// <summary>
        /// Idle roaming: _idleMoveCount moves, each started after _idleWarmup, capped at
        /// _idleMoveSpeed and followed by _idlePauseTime, then _idleCooldown before the next
        /// attack. All times are milliseconds, since they are compared with summed
        /// elapsedTimeMilliseconds.
        /// </summary>
        int[] _idleWarmup =             {  250,     200,            125,    50  };
        int[] _idleMoveCount =              { 2,         2,                  1,         1};
        int[] _idleMoveSpeed =              {18,       20,              20,      22};
        int[] _idlePauseTime =          {  300,     250,            200,   150  };
        int[] _idleCooldown =               { 500,      400,                300,    50              };


        /// <summary>
        /// Guppy waves: a wave count drawn between the min and max entries inclusive, each wave
        /// lasting _guppiesWaveDuration and spawning two guppies every _guppiesSpawnCooldown while
        /// fewer than _guppiesMaxCount are alive.
        /// </summary>
        int[] _guppiesMaxCount =            {  90,     100,            110,   120  };
        int[] _guppiesWaveCountMin =        {   1,        1,               1,       2};
        int[] _guppiesWaveCountMax =        {   1,        2,               3,       3};
        int[] _guppiesWaveWarning =         { 200,      200,             150,   100  };
        int[] _guppiesSpeed =                   {  15,       16,            18,    20  };

        int[] _guppiesSpawnCooldown =           {  50,       40,              30,    20  };
        /// <summary>
        /// Extra guppies placed relative to each player, only during diagonal-down waves, one batch
        /// per _guppiesTargetedSpawnCooldown.
        /// </summary>
        bool[] _guppiesSpawnTargetedGuppies =   {  true,   true,          true,    true};
        int[] _guppiesTargetedSpawnCooldown =   {  600,   500,         250,  125};

        int[] _guppiesWaveDuration =        {1000,        1000,           900,       800};
        int[] _guppiesWaveCooldown =        { 500,         500,            300,        150};
        int[] _guppiesCooldown =                { 300,        275,            200,       125};



        /// <summary>
        /// Kitty waves: _kittiesCount kitties, one per _kittiesSpawnCooldown.
        /// _kittiesChanceOfSecondWave is passed to MIRIZOUtility.GetRandomBool to decide whether a
        /// mirrored second wave follows.
        /// </summary>
        int[] _kittiesCount =               {  4,     4,   5,   5 }; 
        int[] _kittiesWaveWarning =         {  300,     250,            125,    10              };
        int[] _kittiesSpawnCooldown =       {  75,      75,             75,     75              };
        int[] _kittiesWaveDuration =        {  1400,    1200,           1000,   800             };
        int[] _kittiesChanceOfSecondWave =  {  0,       50,             100,    100             };
        public static int[] _kittiesMaxPounceSpeed =        {  28,      28,             29,     30              };
        public static int[] _kittiesPounceCooldown =        {  200,     175,            150,    125             };
        int[] _kittiesCooldown =            {  400,     350,            300,    200             };
        public static int[] _kittiesMoveSpeed =             {  10,      12,              14,   16              };


        /// <summary>
        /// Invader timings. _invadersShootWarmup plus _invadersShotCooldown times _invadersCount
        /// also bounds how long phase 4 of the invader attack waits.
        /// </summary>
        int[] _invadersCount =              {3,         4,              4,      4                           };
        int[] _invadersSpawnWarning =       {300,     250,            150,    50                          };
        int[] _invadersWaitBeforeEmerging = {400,     250,            150,    50                          };
        public static int[] _invadersShootWarmup =          {500,   450,            300,    150                         };
        public static int[] _invadersShotCount =            {2,         2,              3,          4                           };
        public static int[] _invadersShotSpeed =            {15,    16,             18,     20                          };
        public static int[] _invadersShotCooldown =         {150,   140,            130,    120                         };
        int[] _invadersCooldown =           {500,         400,            250,   100              };


        /// <summary>
        /// Squid fan: the spawn loop runs _squidsSpawnExtraCount plus one times, so 12 yields 13
        /// squids.
        /// </summary>
        int[] _squidsCount =                    {  0,          0,            0,   0  };
        int[] _squidsWarning =                  {  250,     200,             125,   50               };
        public static int[] _squidsInnerRadius =            {  640,      576,            512,    448             };
        int[] _squidsSpawnExtraCount =          {  12,         13,                15,   16                         };
        public static int[] _squidsMoveSpeed =              {  24,          26,              28,      30              };
        public static int[] _squidsShotSpeed =              {  6,        6,                 7,        19              };
        public static bool[] _squidsShootOnDeath =          {  false,   false,          false,   true            };
        int[] _squidsCooldown =                 { 1400,      1250,           1000,    750  };

        /// <summary>
        /// Arm directions in clockwise order starting from Up. The guppy attack draws a random int
        /// from Left to DownRight and casts it, so this numeric order matters.
        /// </summary>
        enum PointDirection { Up = 0, UpLeft, Left, DownLeft, Down, DownRight, Right, UpRight};

        /// <summary>
        /// Null until Initialize creates them. Update and die use both cues directly, so Initialize
        /// has to run first.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_guppyFlaps = null;
        MIRIZOAudioEngine.LoopingCue loopingCue_invaderJetpack = null;

        /// <summary>
        /// Values are stored as ints in pastBossStates and drawn by range in
        /// GetRandomValentineState. Kitties, Invaders and Squids must stay consecutive for the idle
        /// picker's range.
        /// </summary>
        enum ValentineState { Idle, Guppies, Kitties, Invaders, Squids, Taunt };
        ValentineState bossState;
        /// <summary>
        /// Milliseconds spent in the current phase. It is reset together with attackPhase whenever
        /// BossState changes to a different value.
        /// </summary>
        float attackTimer;
        /// <summary>
        /// Stage within the current state. Guppies and Kitties jump to 99 to wind down, which lands
        /// in their final else branch.
        /// </summary>
        int attackPhase;

        /// <summary>
        /// Countdown reused per state: idle moves left, guppy waves left, or kitties still to spawn
        /// in the current wave.
        /// </summary>
        int shotCounter;
        /// <summary>
        /// Milliseconds since the last guppy or kitty spawn. In the invader attack it instead times
        /// the speech bubble from the moment the invaders appear.
        /// </summary>
        float shotTimer;
        /// <summary>
        /// Milliseconds since the last targeted guppy batch.
        /// </summary>
        float extraGuppyTimer;

        /// <summary>
        /// Destination of the current idle move, set in idle phase 1.
        /// </summary>
        Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Attack history: slot 0 holds the most recent state as an int and slot 1 the one before.
        /// Both start as 0, which is Idle.
        /// </summary>
        int[] pastBossStates = new int[2] { 0, 0 };

        /// <summary>
        /// Angles already handed out by getNewSquidAngle.
        /// </summary>
        List<int> previousAngleList = new List<int>();

        /// <summary>
        /// speechBubbleScale eases toward 4 while yelling and back toward 0 afterwards. Draw skips
        /// the bubble at 0.25 or below. updateSpeechBubble advances the shake vector and its
        /// intensity.
        /// </summary>
        float speechBubbleScale;
        /// <summary>
        /// Portrait column in the sheet, 48 pixels each: 0 for guppies, 1 kitties, 2 squids, 3
        /// invaders.
        /// </summary>
        int speechBubblePortraitIndex;
        bool isYelling;
        Vector2 speechBubbleShakeVector = Vector2.Zero;
        float speechBubbleShakeIntensity;
        PointDirection pointDirection;


        /// <summary>
        /// Fills both history slots with Taunt. The next attack picked in idle phase 6 is then
        /// Guppies. The idle taunt roll needs neither slot to be Taunt, so it cannot fire until two
        /// more attacks have been recorded.
        /// </summary>
        public void IntroJustFinished()
        {
            pastBossStates[0] = (int)ValentineState.Taunt;
            pastBossStates[1] = (int)ValentineState.Taunt;
        }

        /// <summary>
        /// Assigning a different state resets attackPhase and attackTimer so the new state starts
        /// at phase 0. Assigning the current state again keeps both, which is why Initialize also
        /// clears them by hand.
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
        /// Returns the repeated state when both history slots match, otherwise 0, which is Idle.
        /// </summary>
        int StaleBossState
        {
            get { return pastBossStates[0] == pastBossStates[1] ? pastBossStates[0] : 0; }
        }

        /// <summary>
        /// Most recent recorded state, read from slot 0.
        /// </summary>
        ValentineState LastBossState 
        { 
            get { return (ValentineState)pastBossStates[0]; }   
        }


        /// <summary>
        /// Draws a state in minState..maxState inclusive that matches neither history slot, then
        /// pushes it onto the history. Seeding with LastBossState guarantees at least one draw.
        /// After 32 rejected draws the last one is kept even if it repeats, which also ends the
        /// loop when no state in the range is free. Example: with Kitties..Squids and history
        /// [Guppies, Kitties], Kitties is rejected, Invaders or Squids is returned, and the history
        /// becomes [chosen, Guppies].
        /// </summary>
        ValentineState GetRandomValentineState(int minState, int maxState)
        {
            ValentineState picked = LastBossState;
            int retries = 32;
            while((int)picked == pastBossStates[0]
                || (int)picked == pastBossStates[1])
            {
                picked = (ValentineState)Game1.RandomNumber.Next(minState, maxState + 1);

                if(--retries <= 0)
                {
                    break;
                }
            }

            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)picked;
            return picked;
        }

        /// <summary>
        /// Picks where an idle move heads. Candidates are random points in the middle 80% of the
        /// room's width and between 35% and 50% of its height. A candidate is kept once it is at
        /// least 320 units from Center. Ones farther than 768 are reset to Center so the loop draws
        /// again. On the 32nd draw that reset is skipped and the loop exits, so the last candidate
        /// is returned whatever its distance. Example: a room spanning X 0 to 2000 gives X from 200
        /// up to 1800.
        /// </summary>
        Vector2 getNewTargetPosition()
        {
            Vector2 targetPosition = Vector2.Zero;
            targetPosition = Center;
            int retryCount = 32;
            while ((Center - targetPosition).Length() < 320 && retryCount > 0)
            {
                targetPosition.X = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.1f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.9f));
                targetPosition.Y = Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.35f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.5f));
                retryCount--;
                if (retryCount > 0)
                {
                    Vector2 displacementFromCenter = Center - targetPosition;
                    if (displacementFromCenter.Length() > 768)
                    {
                        targetPosition = Center;
                    }
                }
            }
            return targetPosition;
        }

        int PREVIOUS_ANGLE_HISTORY_COUNT { get { return 4; } }
        /// <summary>
        /// Returns an angle in -9..9 that is not in previousAngleList, and records it. With a
        /// non-empty list the seed is the list's first entry, which forces at least one draw. With
        /// an empty list the seed 99 is not in the list, so the first call returns 99 without
        /// drawing. After 32 draws the last one is kept even if it was seen before.
        /// </summary>
        int getNewSquidAngle()
        {
            int newAngle = 99;

            int retries = 32;

            if (previousAngleList.Count > 0)
            {
                newAngle = previousAngleList[0];
            }

            while (previousAngleList.Contains(newAngle) && retries > 0)
            {
                newAngle = Game1.RandomNumber.Next(-9, 10);
                retries--;
            }

            previousAngleList.Add(newAngle);
            return newAngle;
        }

        /// <summary>
        /// Turns the bubble 180 degrees only when the boss is in the upper three eighths of the
        /// room and right of its center. For a room from Y 0 to 800 that line sits at Y 300.
        /// </summary>
        float speechBubbleRotationRad
        {
            get
            {

                if (Center.Y < MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 3.0f / 8.0f))
                {
                    if (Center.X > BossRoom_CenterX)
                    {
                        return MathHelper.ToRadians(180);
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Mirrors the bubble by quadrant. Top-left flips vertically, bottom-right flips
        /// horizontally and bottom-left is drawn as is. Top-right returns None because the 180
        /// degree rotation already turns the bubble both ways.
        /// </summary>
        SpriteEffects speechBubbleSpriteEffects
        {
            get
            {
                if (Center.Y < MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 3.0f / 8.0f))
                {
                    if (speechBubbleRotationRad != 0)
                    {
                        return SpriteEffects.None;
                    }
                    else
                    {
                        return SpriteEffects.FlipVertically;
                    }
                }
                else if (Center.X > BossRoom_CenterX)
                {
                    return SpriteEffects.FlipHorizontally;
                }

                return SpriteEffects.None;
            }
        }

        /// <summary>
        /// Offset from Center in sheet pixels times 4, matching speechBubbleSpriteEffects. The base
        /// (60, -35) gives (240, -140), up and to the right. Top-right gives (-240, 70), top-left
        /// (240, 70) and bottom-right (-240, -140). Y is negated and halved whenever the bubble is
        /// flipped vertically or rotated. The shake vector is added last.
        /// </summary>
        Vector2 speechBubblePosition
        {
            get
            {
                Vector2 position = new Vector2(60, -35);

                if (speechBubbleRotationRad != 0)
                {
                    position.X *= -1;
                    position.Y *= -0.5f;
                }
                else if (speechBubbleSpriteEffects == SpriteEffects.FlipHorizontally)
                {
                    position.X *= -1;
                }
                else if (speechBubbleSpriteEffects == SpriteEffects.FlipVertically)
                {
                    position.Y *= -0.5f;
                }

                return Center +  (position * 4) + speechBubbleShakeVector;
            }
        }

        /// <summary>
        /// In the upper area the portrait sits 12 units (3 times 4) lower than the bubble position.
        /// Elsewhere it uses the bubble position unchanged.
        /// </summary>
        Vector2 speechBubblePortraitPosition
        {
            get
            {
                Vector2 offset = Vector2.Zero;

                if (Center.Y < MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 3.0f / 8.0f))
                {
                    offset.Y = 3;
                 
                }
                return speechBubblePosition + offset * 4;
            }
        }

        /// <summary>
        /// Fades the portrait in over the last half unit of bubble growth: 0 at scale 3.5 or less,
        /// 112 at 3.75 and 224 at 4.
        /// </summary>
        float speechBubblePortraitAlpha { get { return MathHelper.Lerp(0, 224, MathHelper.Clamp((speechBubbleScale - 3.5f) / 0.5f, 0, 1) ); } }

        /// <summary>
        /// Runs once per frame after base.Update. Each axis gets a fresh random target within plus
        /// or minus half the intensity. The shake vector moves 80% of the way toward it, and the
        /// intensity decays 7.5% toward 0, both scaled by TimeSpeed. Setting the intensity to 64
        /// starts a jitter of up to 32 units per axis that dies away over the following frames.
        /// </summary>
        void updateSpeechBubble()
        {
            Vector2 targetVector = Vector2.Zero;

            targetVector.X = Game1.RandomNumber.NextFloat() - 0.5f;
            targetVector.Y = Game1.RandomNumber.NextFloat() - 0.5f;

            targetVector *= speechBubbleShakeIntensity;
            speechBubbleShakeVector = Vector2.Lerp(speechBubbleShakeVector, targetVector, 0.8f * MIRIZOTimeEngine.TimeSpeed);
            speechBubbleShakeIntensity = MathHelper.Lerp(speechBubbleShakeIntensity, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
        }

        

        /// <summary>
        /// Yelling head frames sit eight 44-pixel frames (352 pixels) to the right of the normal
        /// ones.
        /// </summary>
        int HeadAnimOffsetX { get { return isYelling ? 44 * 8 : 0; } }
        /// <summary>
        /// Sets arm angle and head frame for a direction, with 0 degrees pointing up and positive
        /// angles turning clockwise, so Right is 90 and DownLeft is -135. Up and Down give no
        /// horizontal hint, so the boss faces toward the room's center. For the other directions,
        /// facing follows the sign of armForwardVector.X, and a zero X faces left.
        /// </summary>
        void pointAndLookInThisDirection(PointDirection direction)
        {
            switch (direction)
            {
                case PointDirection.Up:
                    armRotationRad = MathHelper.ToRadians(0);
                    animFrameHeadX = 1;
                    break;
                case PointDirection.UpLeft:
                    armRotationRad = MathHelper.ToRadians(-45);
                    animFrameHeadX = 0;
                    break;
                case PointDirection.Left:
                    armRotationRad = MathHelper.ToRadians(-90);
                    animFrameHeadX = 3;
                    break;
                case PointDirection.DownLeft:
                    armRotationRad = MathHelper.ToRadians(-45 * 3);
                    animFrameHeadX = 5;
                    break;
                case PointDirection.Down:
                    armRotationRad = MathHelper.ToRadians(180);
                    animFrameHeadX = 6;
                    break;
                case PointDirection.DownRight:
                    armRotationRad = MathHelper.ToRadians(45 * 3);
                    animFrameHeadX = 7;
                    break;
                case PointDirection.Right:
                    armRotationRad = MathHelper.ToRadians(90);
                    animFrameHeadX = 4;
                    break;
                case PointDirection.UpRight:
                    armRotationRad = MathHelper.ToRadians(45);
                    animFrameHeadX = 2;
                    break;
                default:
                    break;
            }

            // Runs after armRotationRad is set and before armForwardVector is read for facing.
            animate_pickCorrectArmFrame();

            if(direction == PointDirection.Up || direction == PointDirection.Down)
            {
                Vector2 positionOnScreen = Center;
                if (positionOnScreen.X < BossRoom_CenterX)
                {
                    isFacingRight = true;
                }
                else
                {
                    isFacingRight = false;
                }
            }
            else
            {
                if(armForwardVector.X > 0)
                {
                    isFacingRight = true;
                }
                else
                {
                    isFacingRight = false;
                }
            }
        }

        /// <summary>
        /// Sets health, damage, big-shot blocking and a score of 1000. Initialize computes health
        /// and damage again.
        /// </summary>
        public B_Valentine_PI() : base()
        {
            maxHealth =     (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage =   MIRIZODifficultyEngine.GetValue(_damage);

            
            blocksBigShots = true;

            pointWorth = 1000;
        }

        /// <summary>
        /// Closest minion of each kind to the camera center this frame, or Zero when none was
        /// found. The last valid location keeps a fading loop sound where it was last heard.
        /// </summary>
        Vector2 closestGuppyToCenter = Vector2.Zero;
        Vector2 lastValidGuppyLocation = Vector2.Zero;

        Vector2 closestInvaderToCenter = Vector2.Zero;
        Vector2 lastValidInvaderLocation = Vector2.Zero;

        /// <summary>
        /// Creates both looping cues and resets bubble, state and timers before base.Initialize.
        /// attackPhase and attackTimer are cleared explicitly because assigning Idle while already
        /// Idle doesn't reset them.
        /// </summary>
        public override void Initialize()
        {
            loopingCue_guppyFlaps =     MIRIZOAudioEngine.CreateLoopingCue("Valentine Guppy Loop");
            loopingCue_invaderJetpack = MIRIZOAudioEngine.CreateLoopingCue("Invader Jetpack Loop");

            maxHealth =     (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage =   MIRIZODifficultyEngine.GetValue(_damage);

            isYelling = false;
            this.speechBubbleScale = 0;

            speechBubbleShakeIntensity = 0;
            speechBubbleShakeVector = Vector2.Zero;

            BossState = ValentineState.Idle;
            attackPhase = 0;
            attackTimer = 0;

            shotCounter = 0;
            shotTimer = 0;
            extraGuppyTimer = 0;

            base.Initialize();
        }

        /// <summary>
        /// Spawns one particle 64 units past the hand along armForwardVector, moving along that
        /// vector and rotated to match. Every summon command shows it as a pointing flash.
        /// </summary>
        private void makePointyParticle()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(armHandPosition + armForwardVector * 64, armForwardVector, 0, 
                new Rectangle(544, 373, 44, 48), new Vector2(22, 8), Color.White, 255, 0, MIRIZOUtility.Vector2ToRadians(armForwardVector), 0, 4, 0.95f, 1, 0, false, 0, 500, true, false);
        
        }


        public override void Update(float elapsedTimeMilliseconds)
        {
            #region minion audio loops

            // The search starts from Vector2.Zero, so each guppy is compared with the distance
            // from the camera center to the world origin until one is picked. Zero afterwards
            // means no guppy qualified.
            closestGuppyToCenter = Vector2.Zero;
            foreach(B_Valentine_PI_LilGuppy guppy in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_LilGuppy>())
            {
                Vector2 guppyDisplacementFromCenter = guppy.Center - Game1.Camera.Center;

                if(guppyDisplacementFromCenter.Length() < (this.closestGuppyToCenter - Game1.Camera.Center).Length())
                {
                    this.closestGuppyToCenter = guppy.Center;
                }
            }

            // When a guppy was picked, the flap loop follows it, its volume eases 10% per frame
            // toward 1, and the camera shakes. Otherwise the loop fades toward 0 at the last place
            // it was heard instead of jumping to the origin.
            if(this.closestGuppyToCenter != Vector2.Zero)
            {
                lastValidGuppyLocation = this.closestGuppyToCenter;
                loopingCue_guppyFlaps.Update(this.closestGuppyToCenter, 0, MathHelper.Lerp(loopingCue_guppyFlaps.Volume, 1, 0.1f));
                Game1.Camera.Shake(12, 0.985f);
            }
            else
            {
                loopingCue_guppyFlaps.Update(lastValidGuppyLocation, 0, MathHelper.Lerp(loopingCue_guppyFlaps.Volume, 0, 0.1f));
            }




            // Same closest-to-camera search for invaders, again starting from Vector2.Zero.
            closestInvaderToCenter = Vector2.Zero;
            foreach (B_Valentine_PI_Invader invader in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Invader>())
            {
                Vector2 invaderDisplacementFromCenter = invader.Center - Game1.Camera.Center;

                if (invaderDisplacementFromCenter.Length() < (this.closestInvaderToCenter - Game1.Camera.Center).Length())
                {
                    this.closestInvaderToCenter = invader.Center;
                }
            }

            if (this.closestInvaderToCenter != Vector2.Zero)
            {
                // Distance the tracked invader moved since the last frame, passed to the cue with
                // its position. Volume rises 25% per frame toward 1 and fades at 10%.
                float speed = (lastValidInvaderLocation - closestInvaderToCenter).Length();
                lastValidInvaderLocation = closestInvaderToCenter;
                loopingCue_invaderJetpack.Update(this.closestInvaderToCenter, speed, MathHelper.Lerp(loopingCue_invaderJetpack.Volume, 1f, 0.25f));
                
            }
            else
            {
                loopingCue_invaderJetpack.Update(lastValidInvaderLocation, 0, MathHelper.Lerp(loopingCue_invaderJetpack.Volume, 0, 0.1f));
            }

            #endregion



            #region main behaviour
            // Milliseconds, counted from the summon command, during which the speech bubble stays
            // open. States with a warning phase subtract its length. With a 200 ms guppy warning,
            // phase 3 keeps yelling for another 1050 ms, 1250 ms in all.
            int SHOT_EXTEND_TIME = 1250;

            switch (BossState)
            {
                case ValentineState.Idle:
                    // Phase 0 lasts one frame: it stops the boss, hides the arm, shuts the bubble
                    // and loads the number of moves into shotCounter.
                    if (attackPhase == 0)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        armDrawType = ArmDrawType.NoDraw;
                        Velocity = Vector2.Zero;
                        isYelling = false;
                        speechBubbleScale = 0;
                        shotCounter = MIRIZODifficultyEngine.GetValue(_idleMoveCount);
                        attackPhase++;
                        attackTimer = 0;


                        // On Level_6_arena_1 a taunt can replace the idle routine, but only when
                        // neither history slot is Taunt. This branch records Taunt itself. The
                        // BossState setter then resets attackPhase to 0, overriding the increment
                        // above.
                        if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                            if (!(pastBossStates[0] == (int)ValentineState.Taunt || pastBossStates[1] == (int)ValentineState.Taunt))
                                if (MIRIZOUtility.GetRandomBool(TAUNT_CHANCE))
                                {
                                    pastBossStates[1] = pastBossStates[0];
                                    pastBossStates[0] = (int)ValentineState.Taunt;
                                    BossState = ValentineState.Taunt;
                                }

                        
                    }
                    else if (attackPhase == 1)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        // Phase 1 drifts to a stop and waits _idleWarmup before choosing a
                        // destination and playing the start sound.
                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmup))
                        {
                            targetPosition = getNewTargetPosition();
                            MIRIZOAudioEngine.PlaySound("Valentine Start Moving", Center);
                            attackPhase = 2;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        // The target velocity is 7.5% of the remaining distance, capped at
                        // _idleMoveSpeed, and the actual velocity eases 20% per frame toward it.
                        // Example: 400 units away gives 30, capped to 18 on the first entry, so
                        // the boss only slows once it is close. Arrival counts within 64 units
                        // scaled by TimeSpeed.
                        Vector2 velocityVectorTowardGoal = Vector2.Lerp(Center, targetPosition, 0.075f) - Center;

                        if (velocityVectorTowardGoal.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveSpeed))
                        {
                            velocityVectorTowardGoal = MIRIZOUtility.SafeNormalize(velocityVectorTowardGoal) * MIRIZODifficultyEngine.GetValue(_idleMoveSpeed);
                        }
                        
                        Velocity = Vector2.Lerp(Velocity, velocityVectorTowardGoal, 0.2f * MIRIZOTimeEngine.TimeSpeed);

                        Vector2 distanceToGoalVector = Center - targetPosition;
                        if (distanceToGoalVector.Length() < 64 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            attackPhase = 3;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        // Phase 3 keeps homing for _idlePauseTime. It then starts another move
                        // from phase 1, or moves to the cooldown once shotCounter runs out. A
                        // count of 2 makes two moves.
                        Vector2 velocityVectorTowardGoal = Vector2.Lerp(Center, targetPosition, 0.075f) - Center;

                        if (velocityVectorTowardGoal.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveSpeed))
                        {
                            velocityVectorTowardGoal = MIRIZOUtility.SafeNormalize(velocityVectorTowardGoal) * MIRIZODifficultyEngine.GetValue(_idleMoveSpeed);
                        }

                        Velocity = Vector2.Lerp(Velocity, velocityVectorTowardGoal, 0.2f * MIRIZOTimeEngine.TimeSpeed);


                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idlePauseTime))
                        {
                            shotCounter--;
                            if (shotCounter <= 0)
                            {
                                attackPhase = 4;
                                attackTimer = 0;
                            }
                            else
                            {
                                attackPhase = 1;
                                attackTimer = 0;
                            }
                        }


                    }
                    else if (attackPhase == 4)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        // After _idleCooldown the boss faces the room center, and the body
                        // animation restarts at row 3, frame 0, for phase 5 to play.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                        {
                            Vector2 positionOnScreen = Center;
                            if (positionOnScreen.X < BossRoom_CenterX)
                            {
                                isFacingRight = true;
                            }
                            else
                            {
                                isFacingRight = false;
                            }

                            animFrameY = 3;
                            animFrameX = 0;
                            animTimer = 0;

                            attackPhase = 5;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                            // Plays until animate_genericAnimate brings animFrameX to 3, then
                            // stops the boss dead.
                            animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 12);
                            Velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                            if (animFrameX >= 3)
                            {
                                Velocity = Vector2.Zero;

                                attackPhase = 6;
                                attackTimer = 0;
                            }
                    }
                    else
                    {
                        // Holds frame 3 for 125 ms, then picks the next attack.
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 125)
                        {
                            // Guppies follows any other recorded state, so it alternates with
                            // Kitties, Invaders or Squids from GetRandomValentineState. This
                            // branch skips that method, so it pushes Guppies onto the history
                            // itself.
                            if (pastBossStates[0] != (int)ValentineState.Guppies)
                            {
                                pastBossStates[1] = pastBossStates[0];
                                pastBossStates[0] = (int)ValentineState.Guppies;

                                BossState = ValentineState.Guppies;
                            }
                            else
                            {
                                BossState = GetRandomValentineState((int)ValentineState.Kitties, (int)ValentineState.Squids);
                            }

                            makeAnnouncerSpeak();
                            speechBubbleShakeIntensity = 64;
                            // DrawScale 4 keeps the boss above the 3.95 threshold checked at the
                            // end of Update, below which the body hitboxes are moved away.
                            DrawScale = 4; 
                        }
                    }
                    break;





                case ValentineState.Guppies:
                    // Portrait column 0 is shown for the whole guppy attack.
                    speechBubblePortraitIndex = 0;

                    // Draws the wave count between the min and max entries inclusive.
                    // pointDirection is seeded with Up, which phase 1's range never yields, so its
                    // first draw is always accepted.
                    if (attackPhase == 0)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;
                        pointDirection = PointDirection.Up;
                        shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_guppiesWaveCountMin), MIRIZODifficultyEngine.GetValue(_guppiesWaveCountMax) + 1);

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;

                        // Each wave points a new way, Left, DownLeft, Down or DownRight, redrawn
                        // until it differs from the previous wave.
                        PointDirection priorPointDirection = pointDirection;
                        while (priorPointDirection == pointDirection)
                        {
                            pointDirection = (PointDirection)Game1.RandomNumber.Next((int)PointDirection.Left, (int)PointDirection.DownRight + 1);
                        }
                        pointAndLookInThisDirection(pointDirection);
                        speechBubbleShakeIntensity = 64;

                        MIRIZOAudioEngine.PlaySound("Valentine Command Guppies", Center);

                        makePointyParticle();
                        attackPhase = 2;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        armDrawType = ArmDrawType.Front;
                        isYelling = true;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesWaveWarning))
                        {
                            attackPhase = 3;
                            attackTimer = 0;
                            // 999 already exceeds every spawn cooldown in the tables, so the first
                            // guppies of a wave appear on phase 3's first frame.
                            shotTimer = 999;
                            extraGuppyTimer = 999;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        armDrawType = ArmDrawType.Front;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        // The bubble stays open until SHOT_EXTEND_TIME after the command, then
                        // shrinks.
                        if (attackTimer < SHOT_EXTEND_TIME - MIRIZODifficultyEngine.GetValue(_guppiesWaveWarning))
                        {
                            isYelling = true;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            isYelling = false;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        // The live count is read once, before the batch. Both guppies of a batch
                        // are made whenever the count is still under the cap, so one below the cap
                        // ends one over it.
                        int guppyCount = MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_LilGuppy>().Count;
                        shotTimer += elapsedTimeMilliseconds;
                        if (shotTimer >= MIRIZODifficultyEngine.GetValue(_guppiesSpawnCooldown))
                        {
                            if (guppyCount < MIRIZODifficultyEngine.GetValue(_guppiesMaxCount))
                            {
                                // Each spawn tick makes two guppies.
                                for (int i = 0; i < 1 + 1; i++)
                                {
                                    // Speed is drawn from speed-1 to speed+1 and scaled by
                                    // direction. It is later truncated and drawn again from -2 to
                                    // +2 around that. Example: 15 on a side wave is 21 after the
                                    // 1.4 factor, so the final speed falls between 19 and 23.
                                    float speed = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_guppiesSpeed) - 1, MIRIZODifficultyEngine.GetValue(_guppiesSpeed) + 2);

                                    Vector2 spawnLocation = Vector2.Zero;

                                    // Spread from -8 to 7 degrees, applied to the arm direction.
                                    float angleModifierRad = MathHelper.ToRadians(Game1.RandomNumber.Next(-8, 8));
                                    // Pointing Left starts guppies beyond the right edge of the
                                    // room or of the camera view, whichever is farther right.
                                    // Their height runs from 2 tiles above to 3 tiles below the
                                    // room.
                                    if (pointDirection == PointDirection.Left)
                                    {
                                        spawnLocation.X = Math.Max(BossRoom_MaxX + 6 * Game1.TileSize, Game1.Camera.ViewArea.Right);
                                        spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY - 2 * Game1.TileSize, BossRoom_MaxY + 3 * Game1.TileSize);
                                        speed *= 1.4f;

                                        // Heights within 48 units of BossRoom_MaxY are moved.
                                        // Those above go between MinY and MaxY-48, and those below
                                        // go 80 to 127 units under MaxY. Guppies starting lower
                                        // than MaxY minus 2.5 tiles fly with no spread.
                                        if (Math.Abs(spawnLocation.Y - BossRoom_MaxY) < 48)
                                        {
                                            if (spawnLocation.Y < BossRoom_MaxY)
                                            {
                                                spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_MaxY - 48);
                                            }
                                            else
                                            {
                                                spawnLocation.Y = BossRoom_MaxY + Game1.RandomNumber.Next(80, 128);
                                            }
                                        }

                                        if (spawnLocation.Y > BossRoom_MaxY - 2.5f * Game1.TileSize)
                                        {
                                            angleModifierRad = 0;
                                        }
                                    }
                                    else if (pointDirection == PointDirection.Right)
                                    {
                                        // Mirror of the Left case, starting beyond the left edge
                                        // of the room or of the view.
                                        spawnLocation.X = Math.Min(BossRoom_MinX - 6 * Game1.TileSize, Game1.Camera.ViewArea.Left);
                                        spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY - 2 * Game1.TileSize, BossRoom_MaxY + 3 * Game1.TileSize);
                                        speed *= 1.4f;

                                        if (Math.Abs(spawnLocation.Y - BossRoom_MaxY) < 48)
                                        {
                                            if (spawnLocation.Y < BossRoom_MaxY)
                                            {
                                                spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY, BossRoom_MaxY - 48);
                                            }
                                            else
                                            {
                                                spawnLocation.Y = BossRoom_MaxY + Game1.RandomNumber.Next(80, 128);
                                            }
                                        }

                                        if (spawnLocation.Y > BossRoom_MaxY - 2.5f * Game1.TileSize)
                                        {
                                            angleModifierRad = 0;
                                        }
                                    }
                                    else if (pointDirection == PointDirection.DownRight)
                                    {
                                        // Diagonal waves fly at 1.2 times speed. GetRandomBool(70)
                                        // chooses a start above the room across its width plus 2
                                        // tiles each side; otherwise guppies start beyond the left
                                        // edge.
                                        speed *= 1.2f;

                                        if (MIRIZOUtility.GetRandomBool(70))
                                        {
                                            spawnLocation.X = Game1.RandomNumber.Next(BossRoom_MinX - 2 * Game1.TileSize, BossRoom_MaxX + 2 * Game1.TileSize);
                                            spawnLocation.Y = Math.Min(BossRoom_MinY - 4 * Game1.TileSize, Game1.Camera.ViewArea.Top);
                                        }
                                        else
                                        {
                                            spawnLocation.X = Math.Min(BossRoom_MinX - 6 * Game1.TileSize, Game1.Camera.ViewArea.Left);
                                            spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY - 8 * Game1.TileSize, BossRoom_MaxY + 2 * Game1.TileSize);
                                        }
                                    }
                                    else if (pointDirection == PointDirection.DownLeft)
                                    {
                                        // Mirror of DownRight, with the side starts beyond the
                                        // right edge.
                                        speed *= 1.2f;
                                        if (MIRIZOUtility.GetRandomBool(70))
                                        {
                                            spawnLocation.X = Game1.RandomNumber.Next(BossRoom_MinX - 2 * Game1.TileSize, BossRoom_MaxX + 2 * Game1.TileSize);
                                            spawnLocation.Y = Math.Min(BossRoom_MinY - 4 * Game1.TileSize, Game1.Camera.ViewArea.Top);
                                        }
                                        else
                                        {
                                            spawnLocation.X = Math.Max(BossRoom_MaxX + 6 * Game1.TileSize, Game1.Camera.ViewArea.Right);
                                            spawnLocation.Y = Game1.RandomNumber.Next(BossRoom_MinY - 2 * Game1.TileSize, BossRoom_MaxY + 8 * Game1.TileSize);
                                        }
                                    }
                                    else
                                    {
                                        // Down waves start above the room, anywhere across its
                                        // width plus 6 tiles each side.
                                        spawnLocation.X = Game1.RandomNumber.Next(BossRoom_MinX - 6 * Game1.TileSize, BossRoom_MaxX + 6 * Game1.TileSize);
                                        spawnLocation.Y = Math.Min(BossRoom_MinY - 4 * Game1.TileSize, Game1.Camera.ViewArea.Top);
                                    }

                                    // Velocity is the arm direction turned by the spread, times an
                                    // integer drawn around the truncated speed. Each guppy is
                                    // given the room bounds.
                                    B_Valentine_PI_LilGuppy guppy = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_LilGuppy>(spawnLocation, Vector2.Transform(armForwardVector, Matrix.CreateRotationZ(angleModifierRad)) * Game1.RandomNumber.Next((int)speed - 2, (int)speed + 3));
                                    guppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                }
                            }
                            shotTimer = 0;
                        }

                        // Targeted guppies come only on diagonal waves, one per player per
                        // _guppiesTargetedSpawnCooldown. Each is placed at the player's center
                        // plus (0, 2048), 64 times 32, rotated by the arm angle. For DownRight at
                        // 135 degrees that offset is about (-1448, -1448), up and left of the
                        // player. The guppy then flies along armForwardVector with the spread
                        // applied.
                        if (MIRIZODifficultyEngine.GetValue(_guppiesSpawnTargetedGuppies))
                        {
                            if (pointDirection == PointDirection.DownLeft || pointDirection == PointDirection.DownRight)
                            {
                                extraGuppyTimer += elapsedTimeMilliseconds;
                                if (extraGuppyTimer >= MIRIZODifficultyEngine.GetValue(_guppiesTargetedSpawnCooldown))
                                {
                                    if (guppyCount < MIRIZODifficultyEngine.GetValue(_guppiesMaxCount))
                                    {
                                        Vector2 spawnLocation = Vector2.Zero;
                                        // Starts from the unvaried table speed. On the diagonal
                                        // waves that reach this switch, it is raised by a factor
                                        // of 1.25.
                                        float speed = MIRIZODifficultyEngine.GetValue(_guppiesSpeed);
                                        float angleModifierRad = MathHelper.ToRadians(Game1.RandomNumber.Next(-8, 8));
                                        switch (pointDirection)
                                        {
                                            case PointDirection.DownLeft:
                                                speed *= 1.25f;
                                                break;
                                            case PointDirection.DownRight:
                                                speed *= 1.25f;
                                                break;
                                            case PointDirection.Right:
                                                speed *= 1.5f;
                                                break;
                                            case PointDirection.Left:
                                                speed *= 1.5f;
                                                break;
                                        }
                                        spawnLocation = Game1.Player.Center + Vector2.Transform(new Vector2(0, 64 * 32), Matrix.CreateRotationZ(armRotationRad));
                                        B_Valentine_PI_LilGuppy guppy = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_LilGuppy>(spawnLocation, Vector2.Transform(armForwardVector, Matrix.CreateRotationZ(angleModifierRad)) * Game1.RandomNumber.Next((int)speed - 2, (int)speed + 3));
                                        guppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                        // In co-op a second guppy is placed the same way relative
                                        // to player two.
                                        if (Game1.IsCoop)
                                        {
                                            spawnLocation = Game1.PlayerTwo.Center + Vector2.Transform(new Vector2(0, 64 * 32), Matrix.CreateRotationZ(armRotationRad));
                                            guppy = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_LilGuppy>(spawnLocation, Vector2.Transform(armForwardVector, Matrix.CreateRotationZ(angleModifierRad)) * Game1.RandomNumber.Next((int)speed - 2, (int)speed + 3));
                                            guppy.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                        }
                                    }

                                    extraGuppyTimer = 0;
                                }
                            }
                        }

                        // After _guppiesWaveDuration one wave is used up and the arm is hidden for
                        // the pause.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesWaveDuration))
                        {
                            shotCounter--;
                            isYelling = false;
                            armDrawType = ArmDrawType.NoDraw;
                            attackPhase = 4;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        attackTimer += elapsedTimeMilliseconds;
                        // After the wave cooldown the bubble is shut. Waves still left go through
                        // the summoning animation in phases 5 and 6 and back to phase 1; otherwise
                        // the attack winds down in phase 99.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesWaveCooldown))
                        {
                            speechBubbleScale = 0;

                            if (shotCounter <= 0)
                            {
                                attackPhase = 99;
                                attackTimer = 0;
                            }
                            else
                            {
                                Vector2 positionOnScreen = Center;
                                if (positionOnScreen.X < BossRoom_CenterX)
                                {
                                    isFacingRight = true;
                                }
                                else
                                {
                                    isFacingRight = false;
                                }

                                animFrameY = 3;
                                animFrameX = 0;
                                animTimer = 0;

                                attackPhase = 5;
                                attackTimer = 0;
                            }
                        }



                    }
                    else if (attackPhase == 5)
                    {
                        // Replays the summoning animation until frame 3. Phase 6 then holds that
                        // frame for 125 ms before the next wave's command.
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 16);
                        if (animFrameX >= 3)
                        {
                            attackPhase = 6;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 125)
                        {
                            attackPhase = 1;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Phase 99 plays the idle animation for _guppiesCooldown, then sets Idle,
                        // whose setter restarts it at phase 0.
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_guppiesCooldown))
                        {
                            BossState = ValentineState.Idle;
                        }
                    }

                    break;



                case ValentineState.Kitties:
                    // Portrait column 1 for the kitty attack.
                    speechBubblePortraitIndex = 1;

                    if (attackPhase == 0)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;
                        // Seed direction only; phase 1 always replaces it.
                        pointDirection = PointDirection.Up;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;
                        // Each wave gets a fresh kitty count and points up-left or up-right at
                        // random.
                        shotCounter = MIRIZODifficultyEngine.GetValue(_kittiesCount);

                        if (MIRIZOUtility.GetRandomBool())
                        {
                            pointDirection = PointDirection.UpLeft;
                        }
                        else
                        {
                            pointDirection = PointDirection.UpRight;
                        }

                        pointAndLookInThisDirection(pointDirection);
                        speechBubbleShakeIntensity = 64;
                        makePointyParticle();
                        MIRIZOAudioEngine.PlaySound("Valentine Command Kitties", Center);
                        attackPhase = 2;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        armDrawType = ArmDrawType.Front;
                        isYelling = true;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        // Body shake while yelling the command; the invader and squid warnings set
                        // it too.
                        ShakeIntensity = 16;
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        // 999 passes the kitty spawn cooldown, so the first kitty appears on phase
                        // 3's first frame.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_kittiesWaveWarning))
                        {
                            attackPhase = 3;
                            attackTimer = 0;
                            shotTimer = 999;
                        }
                    }
                    else if (attackPhase == 3)
                    {
                        armDrawType = ArmDrawType.Front;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        if (attackTimer < SHOT_EXTEND_TIME - MIRIZODifficultyEngine.GetValue(_kittiesWaveWarning))
                        {
                            isYelling = true;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            isYelling = false;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        // One kitty per _kittiesSpawnCooldown until the wave's count is spent.
                        if (shotCounter > 0)
                        {
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_kittiesSpawnCooldown))
                            {
                                // The default spawn is mid-height on the room's right edge;
                                // pointing up-right moves it to the left edge.
                                Vector2 spawnLocation = new Vector2(BossRoom_MaxX, BossRoom_CenterY);
                                if (pointDirection == PointDirection.UpRight)
                                {                    
                                    spawnLocation = new Vector2(BossRoom_MinX, BossRoom_CenterY);
                                }

                                B_Valentine_PI_Kitty kitty = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Kitty>(spawnLocation, Vector2.Zero);
                                kitty.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                // The lunge sound plays halfway between the spawn point and the
                                // camera center, along with a camera shake.
                                MIRIZOAudioEngine.PlaySound("Kitty Lunging Attack", Vector2.Lerp(spawnLocation,  Game1.Camera.Center, 0.5f), 0.95f);
                                Game1.Camera.Shake(14, 0.95f);

                                shotTimer = 0;
                                shotCounter--;
                            }

                        }

                        attackTimer += elapsedTimeMilliseconds;
                        // The wave ends only once the duration has passed and every kitty has
                        // spawned. Four kitties 75 ms apart are all out by 225 ms, well inside
                        // 1400.
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_kittiesWaveDuration))
                        {
                            if (shotCounter <= 0)
                            {
                                attackPhase = 4;
                                attackTimer = 0;

                                // A failed chance roll skips the second wave and goes straight to
                                // phase 99.
                                if (!MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_kittiesChanceOfSecondWave)))
                                {
                                    attackPhase = 99;
                                }
                            }
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // Phase 4 closes the bubble and replays the summoning animation until
                        // frame 3.
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        isYelling = false;
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 3, 3, 16);
                        armDrawType = ArmDrawType.NoDraw;

                        if (animFrameX >= 3)
                        {
                            speechBubbleScale = 0;
                            attackPhase = 5;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 5)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;

                        attackTimer += elapsedTimeMilliseconds;
                        // After 125 ms the second wave points the opposite way, refills the kitty
                        // count and restarts the bubble shake.
                        if (attackTimer >= 125)
                        {
                            if (pointDirection == PointDirection.UpLeft)
                            {
                                pointDirection = PointDirection.UpRight;
                            }
                            else
                            {
                                pointDirection = PointDirection.UpLeft;
                            }

                            pointAndLookInThisDirection(pointDirection);
                            speechBubbleShakeIntensity = 64;

                            makePointyParticle();
                            shotCounter = MIRIZODifficultyEngine.GetValue(_kittiesCount);
                            attackPhase = 6;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 6)
                    {
                        armDrawType = ArmDrawType.Front;
                        isYelling = true;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);

                        MIRIZOAudioEngine.PlaySound("Valentine Command Kitties", Center, 0.9f);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_kittiesWaveWarning))
                        {
                            attackPhase = 7;
                            attackTimer = 0;
                            shotTimer = 999;
                        }
                    }
                    else if (attackPhase == 7)
                    {
                        armDrawType = ArmDrawType.Front;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);

                        // Phases 6 and 7 repeat phases 2 and 3 for the second wave, which then
                        // always ends in phase 99.
                        if (attackTimer < SHOT_EXTEND_TIME - MIRIZODifficultyEngine.GetValue(_kittiesWaveWarning))
                        {
                            isYelling = true;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            isYelling = false;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        if (shotCounter > 0)
                        {
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_kittiesSpawnCooldown))
                            {
                                Vector2 spawnLocation = new Vector2(BossRoom_MaxX, BossRoom_CenterY);
                                if (pointDirection == PointDirection.UpRight)
                                {
                                    spawnLocation = new Vector2(BossRoom_MinX, BossRoom_CenterY);
                                }

                                B_Valentine_PI_Kitty kitty = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Kitty>(spawnLocation, Vector2.Zero);
                                kitty.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                MIRIZOAudioEngine.PlaySound("Kitty Lunging Attack", Vector2.Lerp(spawnLocation, Game1.Camera.Center, 0.5f), 0.95f);
                                Game1.Camera.Shake(14, 0.95f);

                                shotTimer = 0;
                                shotCounter--;
                            }
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_kittiesWaveDuration))
                        {
                            if (shotCounter <= 0)
                            {
                                attackPhase = 99;
                                attackTimer = 0;
                            }
                        }
                    }
                    else
                    {
                        // Phase 99 hides the arm and resumes the idle animation only once the
                        // bubble has shrunk to 0.1 or less. After _kittiesCooldown the bubble is
                        // forced shut and the boss returns to Idle.
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        isYelling = false;
                        if (speechBubbleScale <= 0.1f)
                        {
                            armDrawType = ArmDrawType.NoDraw;
                            animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                            animate_lookAtPlayer();
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_kittiesCooldown))
                        {
                            speechBubbleScale = 0;
                            BossState = ValentineState.Idle;

                        }

                    }
                    break;



                case ValentineState.Invaders:
                    // Portrait column 3 for the invader attack.
                    speechBubblePortraitIndex = 3;

                    // Minimum distance between any invader hole and the reference point on the
                    // room's bottom edge.
                    const float INVADER_RADIUS = 640;

                    if (attackPhase == 0)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;
                        attackPhase++;
                        attackTimer = 0;

                    }
                    else if (attackPhase == 1)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;


                        shotCounter = MIRIZODifficultyEngine.GetValue(_invadersCount) + Game1.RandomNumber.Next(0, 2);

                        makePointyParticle();
                        MIRIZOAudioEngine.PlaySound("Valentine Command Invaders", Center);

                        // Points straight down, so the boss turns to face the room center.
                        pointAndLookInThisDirection(PointDirection.Down);

                        speechBubbleShakeIntensity = 64;

                        attackPhase = 2;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        armDrawType = ArmDrawType.Front;
                        isYelling = true;
                        animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                        ShakeIntensity = 16;
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        // After the warning, a reference point is chosen with a random X in the
                        // middle 60% of the room, on its bottom edge at MaxY, and the invaders are
                        // placed relative to it.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_invadersSpawnWarning))
                        {
                            // Spawn your invaders
                            
                            
                            Vector2 position = new Vector2(Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.2f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.8f)), BossRoom_MaxY);


                            B_Valentine_PI_Invader invader;

                            // Holes accepted so far in this spawn, used to keep invaders 256 units
                            // apart.
                            List<Vector2> invaderHoleLocations = new List<Vector2>();

                            ReflectType reflectType = ReflectType.Unreflectable;
                            Vector2 testLocation = Vector2.Zero;
                            for (int i = 0; i < MIRIZODifficultyEngine.GetValue(_invadersCount); i++)
                            {
                                // Each invader gets the reflect type matching the player, swapped
                                // for the opposite one when the unreflectable-chance roll
                                // succeeds.
                                reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                {
                                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }


                                // Check that we aren't too close to the center, or other invaders
                                testLocation = Center;
                                // Resetting to Center marks a rejected candidate, because the loop
                                // keeps drawing while the candidate is under 192 units from the
                                // boss. Candidates come from 5 to 95% of the width and 30 to 80%
                                // of the height.
                                int retryCount = 32;
                                while ((testLocation - Center).Length() < 192 && retryCount > 0)
                                {
                                    testLocation = new Vector2(
                                        Game1.RandomNumber.Next(
                                            (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.05f),
                                            (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.95f)),

                                        Game1.RandomNumber.Next(
                                            (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.3f),
                                            (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.8f)));


                                    // A candidate is rejected if it lies within INVADER_RADIUS of
                                    // the reference point, within 192 of the speech bubble, or
                                    // within 256 of an earlier hole.
                                    Vector2 endPointOfInvadingLaser = testLocation - position;
                                    if (endPointOfInvadingLaser.Length() < INVADER_RADIUS)
                                    {
                                        testLocation = Center;
                                    }
                                    else
                                    {
                                        Vector2 displacementFromSpeech = testLocation - speechBubblePosition;
                                        if (displacementFromSpeech.Length() < 192)
                                        {
                                            testLocation = Center;
                                        }
                                        else
                                        {
                                            foreach (Vector2 previousLocation in invaderHoleLocations)
                                            {
                                                Vector2 displacementFromOtherInvader = testLocation - previousLocation;
                                                if (displacementFromOtherInvader.Length() < 256)
                                                {
                                                    testLocation = Center;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    retryCount--;
                                }

                                // An invader is made only when tries remain. If the search ends
                                // with retryCount at zero, which includes an acceptance on the
                                // 32nd draw, that slot gets no invader. SetParameters hands over
                                // the chosen hole.
                                if (retryCount > 0)
                                {
                                    invader = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Invader>(Game1.CursorPosition_WorldSpace, Vector2.Zero);
                                    invader.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    invader.SetParameters(reflectType, testLocation);
                                    invaderHoleLocations.Add(testLocation);
                                }
                            }

                            

                            // shotTimer restarts here and times the bubble in phases 3 and 4 from
                            // the moment the invaders appear.
                            Game1.Camera.Shake(12, 0.985f);

                            attackPhase = 3;
                            attackTimer = 0;
                            shotTimer = 0;
                        }

                    }
                    else if (attackPhase == 3) // invaders purposefully enter the scene, stopping when they are in position
                    {
                        shotTimer += elapsedTimeMilliseconds;

                        armDrawType = ArmDrawType.Front;

                        // Bubble timing: open for SHOT_EXTEND_TIME, closing over the next 800 ms,
                        // then arm hidden and idle animation. Phase 4 repeats the same pattern.
                        if(shotTimer < SHOT_EXTEND_TIME)
                        {
                            animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                            isYelling = true;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else if(shotTimer < SHOT_EXTEND_TIME + 800)
                        {
                            animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                            isYelling = false;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            armDrawType = ArmDrawType.NoDraw;

                            animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                            animate_lookAtPlayer();
                        }

                        
                        // Emergence waits until every live invader reports IsInPosition; with none
                        // alive the check passes at once. After _invadersWaitBeforeEmerging, each
                        // invader is triggered together.
                        bool allInPosition = true;

                        foreach (B_Valentine_PI_Invader invader in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Invader>())
                        {
                            if(!invader.IsInPosition)
                            {
                                allInPosition = false;
                                break;
                            }
                        }

                        if(allInPosition)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_invadersWaitBeforeEmerging))
                            {
                                foreach (B_Valentine_PI_Invader invader in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Invader>())
                                {
                                    invader.Trigger();
                                }


                                // The taunt sound plays halfway between the camera center and the
                                // top middle of the room.
                                MIRIZOAudioEngine.PlaySound("Valentine Invader Taunt", Vector2.Lerp(Game1.Camera.Center, new Vector2( BossRoom_CenterX, BossRoom_MinY), 0.5f));
                                attackTimer = 0;
                                attackPhase = 4;
                            }
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        shotTimer += elapsedTimeMilliseconds;

                        armDrawType = ArmDrawType.Front;

                        if (shotTimer < SHOT_EXTEND_TIME)
                        {
                            animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                            isYelling = true;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else if (shotTimer < SHOT_EXTEND_TIME + 800)
                        {
                            animate_genericAnimate(elapsedTimeMilliseconds, 4, 6, 3, 9);
                            isYelling = false;
                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            armDrawType = ArmDrawType.NoDraw;

                            animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                            animate_lookAtPlayer();
                        }

                        attackTimer += elapsedTimeMilliseconds;


                        // Phase 4 lasts the warmup plus one shot cooldown per invader, 500 + 150 ×
                        // 3 = 950 ms on the first entries. It ends early when no invader is left.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_invadersShootWarmup) + MIRIZODifficultyEngine.GetValue(_invadersShotCooldown) * MIRIZODifficultyEngine.GetValue(_invadersCount) ||
                            MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Invader>().Count <= 0)
                        {
                            attackTimer = 0;
                            attackPhase = 5;
                        }
                    }
                    else
                    {
                        // Wind-down: bubble closes, arm hidden, idle animation until
                        // _invadersCooldown, then Idle.
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        isYelling = false;
                        armDrawType = ArmDrawType.NoDraw;

                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_invadersCooldown))
                        {
                            BossState = ValentineState.Idle;
                        }
                    }

                    break;



                case ValentineState.Squids:

                    // When the _squidsShootOnDeath entry is true, MIRIZOStyleEngine.Persist is
                    // called on every frame of the squid attack.
                    if (MIRIZODifficultyEngine.GetValue(_squidsShootOnDeath))
                    {
                        MIRIZOStyleEngine.Persist();
                    }
                    
                    // Portrait column 2 for the squid attack.
                    speechBubblePortraitIndex = 2;

                    if (attackPhase == 0)
                    {
                        animFrameX = 3;
                        animFrameY = 3;

                        animTimer = 0;

                        armDrawType = ArmDrawType.NoDraw;

                        speechBubbleShakeIntensity = 64;

                        MIRIZOAudioEngine.PlaySound("Valentine Command Squids", Center);

                        attackPhase++;
                        attackTimer = 0;

                    }
                    else if (attackPhase == 1)
                    {
                        // The pose is set directly, row 5 and column 13, with the boss forced to
                        // face right.
                        animFrameY = 5; // 1 less than the animation frame, for proper indexing
                        animFrameX = 13;

                        isFacingRight = true;

                        ShakeIntensity = 16;
                        speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_squidsWarning))
                        {
                            ReflectType reflectType = ReflectType.Unreflectable;
                            // With a count of 0 no squids spawn and the step 180 / count is never
                            // computed. Otherwise count plus one squids are spread from -90 to +90
                            // degrees, with -5 to 5 degrees of jitter each. Example: 12 gives
                            // 15-degree steps and 13 squids at about -90, -75, …, 90.
                            if (MIRIZODifficultyEngine.GetValue(_squidsSpawnExtraCount) > 0)
                            {
                                B_Valentine_PI_Squid squid;
                                float inBetweenDegrees = 180f / MIRIZODifficultyEngine.GetValue(_squidsSpawnExtraCount);
                                for (int i = 0; i <= MIRIZODifficultyEngine.GetValue(_squidsSpawnExtraCount); i++)
                                {
                                    float angleDeg = (-90 + i * inBetweenDegrees) + (Game1.RandomNumber.Next(-5, 6));

                                    // Each squid rolls its own reflect type, the same way as the
                                    // invaders.
                                    reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }

                                    squid = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Squid>(Vector2.Zero, Vector2.Zero);
                                    squid.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                                    squid.SetParameters(reflectType, (int)angleDeg, false);
                                    // Only the first squid shakes the camera.
                                    if (i == 0)
                                    {
                                        squid.ShakeCamera = true;
                                    }
                                }
                            }
                            // Played with no position.
                            MIRIZOAudioEngine.PlaySound("Segment Slider Part Fly by", null, 0.85f);

                            attackPhase = 2;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // The pose and open bubble last SHOT_EXTEND_TIME after the spawn, then 500
                        // ms with the bubble closing. The idle animation follows until
                        // _squidsCooldown, also counted from the spawn, returns the boss to Idle.
                        if (attackTimer < SHOT_EXTEND_TIME)
                        {
                            animFrameY = 5; // 1 less than the animation frame, for proper indexing
                            animFrameX = 13;

                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 4, 0.4f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else if (attackTimer < SHOT_EXTEND_TIME + 500)
                        {
                            animFrameY = 5; // 1 less than the animation frame, for proper indexing
                            animFrameX = 13;

                            speechBubbleScale = MathHelper.Lerp(speechBubbleScale, 0, 0.5f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        else
                        {
                            animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                            animate_lookAtPlayer();

                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_squidsCooldown))
                        {
                            BossState = ValentineState.Idle;

                        }
                    }

                    break;
                case ValentineState.Taunt:
                    // Taunt sequence: idle for _idleCooldown and laugh, hold, taunt sound, play to
                    // frame 6, then hold. The boss turns toward the player on every frame of it.
                    // TAUNT_LAUGH_TIME, _tauntWarningTime and _tauntCooldownTime are inherited.
                    animate_turnToFacePlayer();
                    if (attackPhase == 0)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 4, 9);
                        animate_lookAtPlayer();

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown))
                        {
                            MIRIZOAudioEngine.PlaySound("Valentine Short Laugh", Center);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 0, 2, 0, 16);

                        attackTimer += elapsedTimeMilliseconds;

                        // The laugh ends on frame 2 only after TAUNT_LAUGH_TIME has passed, so it
                        // can run past that time to land on the frame.
                        if (attackTimer >= TAUNT_LAUGH_TIME && animFrameX == 2)
                        {
                            attackPhase = 2;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Holds frame 2 for _tauntWarningTime, then plays the taunt sound.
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
                    else if (attackPhase == 3)
                    {
                        animate_genericAnimate(elapsedTimeMilliseconds, 3, 6, 0, 16);

                        // Frame 6 reports the executed taunt to Level_6_arena_1 only once, because
                        // the phase advances right after.
                        if(animFrameX == 6)
                        {

                            if (GameState_Playing.CurrentLevel is Level_6_arena_1)
                                ((Level_6_arena_1)GameState_Playing.CurrentLevel).Alert_TauntExecuted();

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        animFrameX = 6;
                        animTimer = 0;

                        attackTimer += elapsedTimeMilliseconds;

                        // The hold ends as soon as no B_6_ThrownGarbage is active, or after
                        // _tauntCooldownTime at the latest.
                        if(MIRIZOEntityEngine.FindAllActive<B_6_ThrownGarbage>().Count <= 0 ||
                            attackTimer >= MIRIZODifficultyEngine.GetValue(_tauntCooldownTime))
                        {
                            BossState = ValentineState.Idle;
                        }
                    }
                    break;
            }
            #endregion

            // base.Update runs after the state machine, and then the bubble shake is advanced.
            base.Update(elapsedTimeMilliseconds);
            updateSpeechBubble();

            // Collisions are re-enabled every frame. While DrawScale is 3.95 or less, Persist is
            // called, both body hitboxes are teleported to (-7777, -7777) and all collisions are
            // ignored, which keeps the body out of reach. Idle phase 6 sets DrawScale to 4 before
            // each attack.
            ignoreAllCollisions = false;
            if (DrawScale <= 3.95f)
            {
                MIRIZOStyleEngine.Persist();
                hb_bodyT.Teleport(new Vector2(-7777));
                hb_bodyB.Teleport(new Vector2(-7777));
                ignoreAllCollisions = true;
            }
        }


        /// <summary>
        /// Plays the hit sound, then leaves damage handling to the base class.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Valentine Get Hit-1", Center, 0.9f);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// On death this plays the between-phases sound and silences both loops. It spawns an outro
        /// that copies the current animation: B_Valentine_PIV_Outro in challenge or endless mode,
        /// B_Valentine_PI_Outro otherwise. It then dismisses enemy bullets, fires death bullets
        /// only when killed by the player, kills every live minion, and calls base.die last.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Valentine HP0 between phases", null, 1f, -99f, true);

            // Zeroed at once instead of eased as Update does.
            loopingCue_guppyFlaps.Volume = 0;
            loopingCue_invaderJetpack.Volume = 0;

            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
            {
                var outro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PIV_Outro>(Center, Vector2.Zero);
                outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                outro.MatchAnimations(this);
            }
            else
            {
                var outro = MIRIZOEntityEngine.MakeGenericEntity<B_Valentine_PI_Outro>(Center, Vector2.Zero);
                outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                outro.MatchAnimations(this);
            }


            Boss.DismissEnemyBullets();

            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst);
            }

                // Each invader adds an explosion at the boss's Center before it is killed.
                foreach (B_Valentine_PI_Invader invader in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Invader>())
                {
                    MIRIZOParticleEngine.GetInstance().Make_Explosion(Center, 7, 6, false);
                    invader.KillMe();
                }

                foreach (B_Valentine_PI_Squid squids in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Squid>())
                {
                    squids.KillMe();
                }

                foreach (B_Valentine_PI_Kitty kitty in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_Kitty>())
                {
                    kitty.KillMe();
                }

                foreach (B_Valentine_PI_LilGuppy guppy in MIRIZOEntityEngine.FindAllActive<B_Valentine_PI_LilGuppy>())
                {
                    guppy.KillMe();
                }
           

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Drawing order: bubble and portrait, scarf, glowing hand, arm when set to Back, body with
        /// its reflect overlay, head with its reflect overlay, arm when set to Front, then
        /// base.Draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region speech
            // Skipped at scale 0.25 or below. The 90 by 54 bubble is pivoted at its center and
            // uses the position-based rotation and flip. The portrait always draws at scale 4,
            // unrotated and unflipped, with its column from speechBubblePortraitIndex and its
            // alpha from speechBubblePortraitAlpha.
            if (speechBubbleScale > 0.25f)
            {
                spriteBatch.Draw(spriteSheet, speechBubblePosition, new Rectangle(155 * 2, 449, 90, 54), Color.White, speechBubbleRotationRad, new Vector2(45, 27), speechBubbleScale, speechBubbleSpriteEffects, 0);
                spriteBatch.Draw(spriteSheet, speechBubblePortraitPosition, new Rectangle(speechBubblePortraitIndex * 48, 440, 48, 47), 
                    new Color(255, 255, 255, (int)speechBubblePortraitAlpha), 0, new Vector2(23, 23), 4, 0, 0);
            }
            #endregion


            // Draw scarf
            #region scarf
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(686 + animFrameScarfX * 16, 674, 16, 32),
                    DrawColor, scarfRotationRad, new Vector2(8, 28), DrawScale, spriteEffectsScarf, 0);
            #endregion


            // Draw glowy hand
            #region glowy hand
            spriteBatch.Draw(spriteSheet, armHandPosition, new Rectangle(142 + hand_glowAnimFrameX * 52, 388, 52, 52),
                    DrawColor, 0, new Vector2(26, 26), hand_glowScale, SpriteEffects.None, 0);
            #endregion

            #region draw arm if should be behind
            if (armDrawType == ArmDrawType.Back)
            {
                animate_drawArm(spriteBatch);
            }
            #endregion

            #region draw body
            // Body frames are 50 by 60, starting at Y 88 with one row per animFrameY, so row 3
            // starts at 88 + 180 = 268.
            spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(AnimFrameX * 50, 88 + animFrameY * 60, 50, 60),
                    DrawColor, bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);



            // On row 4, frames 0 to 5, an overlay from the block starting at (350, 328) is tinted
            // with hb_bodyT.ReflectColour. ReflectTextureOffset picks its 60-pixel row.
            if(animFrameY == 4)
            {
                if(animFrameX <= 5)
                {
                    spriteBatch.Draw(spriteSheet, DrawCenter, new Rectangle(350 + AnimFrameX * 50, 328 + hb_bodyT.ReflectTextureOffset * 60, 50, 60),
                        hb_bodyT.ReflectColour, bodyRotationRad, new Vector2(25, 30), DrawScale, spriteEffects, 0);
                }
            }
            #endregion

            #region draw head
            // The head frame comes from the top row, shifted by HeadAnimOffsetX while yelling. The
            // overlay comes from the row at Y 44, offset by ReflectTextureOffset times 352 (eight
            // frames), and is tinted with ReflectColour.
            if (DrawHead)
            {
                spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(HeadAnimOffsetX + animFrameHeadX * 44, 0, 44, 44),
                    DrawColor, HeadRotationRad, new Vector2(22, 22), DrawScale, SpriteEffects.None, 0);

                spriteBatch.Draw(spriteSheet, HeadPosition, new Rectangle(animFrameHeadX * 44 + hb_bodyT.ReflectTextureOffset * 44 * 8, 44, 44, 44),
                    hb_bodyT.ReflectColour, HeadRotationRad, new Vector2(22, 22), DrawScale, SpriteEffects.None, 0);


            }
            #endregion

            #region draw arm if should be in front
            if (armDrawType == ArmDrawType.Front)
            {
                animate_drawArm(spriteBatch);
            }
            #endregion

            base.Draw(spriteBatch);
        }
    }
}
