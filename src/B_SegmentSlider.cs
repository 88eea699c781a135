/*
 * Drives a boss made of one body, a spinning core and seven segment entities, of which slots 0 and
 * 6 carry turrets. All of its attacks run from one state machine in Update. Each frame, Update
 * dies if any part has died, places three looping sounds, and advances the current SliderState,
 * whose steps are counted in attackPhase and timed by attackTimer. Idle parks the body at a room
 * wall and chooses what comes next; Cannons, Lunge and the Move chain (Move, Move_FirstHalf,
 * Move_SecondHalf, Move_Core) each end by going back to Idle. Initialize must run before
 * SetBossRoomDimensions or Update, because both index all seven segments and use the core.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Bleed_II
{
    /// <summary>
    /// The body itself ignores tiles, entities and all collisions. It draws the two shell halves
    /// and the background glows, and is parent to the core and segments that Initialize spawns.
    /// </summary>
    public class B_SegmentSlider : Boss
    {
        /// <summary>
        /// Base health per table entry. The constructor and Initialize both multiply the chosen
        /// entry by BossHealthModifier and truncate, so 2100 with a modifier of 1.25 gives 2625.
        /// </summary>
        private int[] _health = { 1700, 1900, 2100, 2300 };
        /// <summary>
        /// All four entries are 10, so the difficulty choice doesn't change this damage.
        /// </summary>
        private int[] _damage = { 10, 10, 10, 10 };

        /// <summary>
        /// Loaded in loadContent. Draw uses it for both shell halves and drawGlow for the glow
        /// frames, so neither may run before content is loaded.
        /// </summary>
        private Texture2D spriteSheet;

        /// <summary>
        /// Sets a 256x256 body and its stats from the difficulty tables; Initialize later
        /// recomputes maxHealth and damage the same way.
        /// </summary>
        public B_SegmentSlider()
        {
            this.Width = 256;
            this.Height = 256;

            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);
            this.knockback = 20;

            this.alwaysUpdate = true;
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.ignoreAllCollisions = true;

            this.pointWorth = Enemy.PointWorth_Boss;
        }
        public override int GetDrawOrder()
        {
            return 0;
        }
        public Texture2D SpriteSheet
        {
            get { return spriteSheet; }
        }
        protected override void loadContent()
        {
            // The sheet is loaded before base.loadContent runs.
            this.spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/5_segmentSlider");
            base.loadContent();
        }

        //Special values
        public static bool[] _introSegmentsCollidable = { true, true, true, true };
        /// <summary>
        /// These public tables get harsher from first to last entry: speeds rise while warmups and
        /// launch intervals fall, for example _introLaunchSegmentEvery going from 750 down to 450.
        /// </summary>
        public static int[] _introSegmentSpeed = { 22, 26, 29, 32 };
        public static int[] _introLaunchSegmentEvery = { 750, 650, 550, 450 };

        public static int[] _segmentSlideWarmup = { 700, 600, 500, 350 };
        /// <summary>
        /// In this Min/Max pair, and in the _coreShotSpeedMin/_coreShotSpeedMax pair below, each
        /// Min entry is below its matching Max entry (12 and 16, up to 17 and 22), so every pair
        /// forms a non-empty range.
        /// </summary>
        public static int[] _segmentHalfSpeedMin = { 12, 13, 15, 17 };
        public static int[] _segmentHalfSpeedMax = { 16, 17, 19, 22 };
        public static float[] _segmentSlideSpeedLerp = { 0.10f, 0.11f, 0.12f, 0.13f };
        public static int[] _segmentReturnHalfSpeed = { 18, 21, 24, 27 };

        public static int[] _coreShotSpeedMin = { 9, 10, 12, 15 };
        public static int[] _coreShotSpeedMax = { 13, 14, 18, 22 };

        public static int[] _segmentLungeWarmup = { 1000, 850, 600, 300 };
        public static int[] _segmentLungeHalfSpeed = { 22, 24, 26, 28 };

        //Phase values
        private int[] _moveChanceOfSlowFirst = { 0, 0, 20, 25 };
        /// <summary>
        /// The Move state passes _moveChanceOfSlowFirst and _moveChanceOfRecall to
        /// MIRIZOUtility.GetRandomBool; both have 0 as their first two entries.
        /// </summary>
        private int[] _moveChanceOfRecall = { 0, 0, 25, 30 };
        /// <summary>
        /// The staggered cooldown has two uses: the gap between single launches in moveSegments,
        /// and, halved, part of the pause after Move_FirstHalf. The group cooldown is used only
        /// halved, in that pause.
        /// </summary>
        private int[] _moveStaggeredCooldown = { 600, 550, 450, 375 };
        private int[] _moveGroupCooldown = { 1200, 1150, 1050, 950 };

        /// <summary>
        /// _coreIdleTime is the countdown between the end of Move_SecondHalf and Move_Core.
        /// _coreWarmupTime is how long Move_Core phase 0 lasts before shooting or moving on.
        /// </summary>
        private int[] _coreIdleTime = { 700, 700, 550, 550 };
        private int[] _coreWarmupTime = { 800, 700, 400, 100 };
        private int[] _coreShotCooldownMin = { 45, 40, 30, 20 }; //in milli
        private int[] _coreShotCooldownMax = { 80, 75, 64, 48 }; //in milli
        /// <summary>
        /// A duration of 0, as in the first entry, makes Move_Core skip the glow, the warning sound
        /// and the volleys and go straight on to its run.
        /// </summary>
        private int[] _coreShotDuration = { 0, 700, 850, 1000 };
        /// <summary>
        /// Target horizontal speed of the core in Move_Core phase 3, signed by facing through
        /// transformVector.
        /// </summary>
        private int[] _coreMoveSpeed = { 18, 20, 23, 26 };

        /// <summary>
        /// Volleys per Cannons attack. With 2, phase 2 sends control back to phase 1 once, using
        /// _cannonsTimeBetweenShots as the aim time before the second charge.
        /// </summary>
        private int[] _cannonsNumberOfAttacks = { 1, 1, 2, 2 };
        /// <summary>
        /// _cannonsShotWarmup is both the charge time in Cannons phase 2 and the divisor that ramps
        /// the camera shake from 0 to 16 during it.
        /// </summary>
        private int[] _cannonsShotWarmup = { 800, 700, 600, 400 };
        private int[] _cannonsShotHalfSpeed = { 16, 19, 22, 25 };
        private int[] _cannonsTimeBetweenShots = { 250, 200, 150, 125 };
        /// <summary>
        /// Least time the Cannons retract stage lasts before Idle, counted from the start of that
        /// stage.
        /// </summary>
        private int[] _cannonsCooldown = { 600, 600, 500, 300 };

        //Phase 1 - Idle
        private enum MoveType { Staggered, Group, SlowFirst, Recall };
        /// <summary>
        /// Set to 3 or 4 by the Move state and decremented as segments are launched. It can go
        /// below 0 during a staggered second half, which doesn't use it as a limit.
        /// </summary>
        private int segmentsToMove = 3;
        /// <summary>
        /// moveTypeA drives the first half of a move and moveTypeB the second; the Move state
        /// overwrites both at the start of each move.
        /// </summary>
        private MoveType moveTypeA = MoveType.Recall;
        private MoveType moveTypeB = MoveType.Recall;
        /// <summary>
        /// Set when the Move state forces moveTypeB to Recall and cleared otherwise, so two moves
        /// in a row never both get that forced Recall.
        /// </summary>
        private bool lastMoveUsedRecall = false;

        /// <summary>
        /// The numeric values matter: GetRandomBossState(1, 3, ...) picks among Cannons (1), Lunge
        /// (2) and Move (3), and Idle (0) is the "nothing repeated" value of StaleAttack and
        /// StaleBossState.
        /// </summary>
        private enum SliderState { Idle, Cannons, Lunge, Move, Move_FirstHalf, Move_SecondHalf, Move_Core };
        private SliderState bossState = SliderState.Idle;
        /// <summary>
        /// attackTimer counts up in some phases and down in others. In Idle phase 2 and Move_Core
        /// phase 0, a value above 0 also marks that a one-time sound has already played.
        /// </summary>
        private float attackTimer = 0;
        private int attackPhase = 0; //For some Phase 1 moves, this number is determined only by what phase 1 move was used

        private B_SegmentSlider_Core core;
        private List<B_SegmentSlider_Segment> segmentList = new List<B_SegmentSlider_Segment>();
        private MIRIZOAudioEngine.LoopingCue loopingCue_mainSlider;
        private MIRIZOAudioEngine.LoopingCue loopingCue_core;
        private MIRIZOAudioEngine.LoopingCue loopingCue_segments;
        /// <summary>
        /// shotTimer counts down to the next core volley in Move_Core; shotCounter holds the
        /// Cannons volleys still to fire.
        /// </summary>
        private float shotTimer = 0;
        private int shotCounter = 0;
        /// <summary>
        /// Smoothed copy of core.RotateSpeedDeg, eased 10% per frame at the end of Update and used
        /// only to drive the core's loop sound.
        /// </summary>
        private float preservedCoreRotSpeedDeg = 0;

        /// <summary>
        /// True when the body sits on the room's left half and so faces right. It is set by
        /// AssumeDefaultPositions and Idle phase 1, and read through transformVector to mirror
        /// every X offset and speed.
        /// </summary>
        private bool isFacingRight = false;
        /// <summary>
        /// The two most recent move types, newest first. Both start as SlowFirst, which
        /// GetRandomMoveType never returns, so the first picks are unrestricted.
        /// </summary>
        private int[] pastMoveTypes = { (int)MoveType.SlowFirst, (int)MoveType.SlowFirst };
        /// <summary>
        /// Returns the move type used twice in a row, or 99, which matches no MoveType, when the
        /// last two differ.
        /// </summary>
        private int StaleMoveType
        {
            get
            {
                if (this.pastMoveTypes[0] == this.pastMoveTypes[1])
                {
                    return this.pastMoveTypes[0];
                }
                return 99; //Default to nothing
            }
        }
        /// <summary>
        /// Next(0, 2) yields 0 or 1, so the pick is Staggered or Group; SlowFirst and Recall only
        /// enter through the substitutions in the Move state. Up to 32 rerolls avoid a third use of
        /// the same type in a row, then the pick is pushed into pastMoveTypes. The Move state calls
        /// this twice per move, so both halves share one history.
        /// </summary>
        private MoveType GetRandomMoveType()
        {
            MoveType mt = (MoveType)Game1.RandomNumber.Next(0, 2);
            int x = 32;
            while ((int)mt == StaleMoveType && x > 0)
            {
                mt = (MoveType)Game1.RandomNumber.Next(0, 2);
                x--;
            }
            pastMoveTypes[1] = pastMoveTypes[0];
            pastMoveTypes[0] = (int)mt;
            return mt;
        }
        /// <summary>
        /// Changing state zeroes attackTimer and attackPhase. Assigning the state that is already
        /// current keeps both, so code that must restart the same state, like Initialize, sets them
        /// itself.
        /// </summary>
        private SliderState BossState
        {
            set
            {
                if (this.bossState != value) //Reset these variables whenever state is changed. If state is reset, these won't get reset.
                {
                    this.attackTimer = 0;
                    this.attackPhase = 0;
                }

                this.bossState = value;
            }
            get { return this.bossState; }
        }
        /// <summary>
        /// Only Cannons and Lunge picks are pushed here; Move never is. Both entries start at 0,
        /// which no attack has.
        /// </summary>
        private int[] pastAttacks = { 0, 0 }; //First one is most recent.
        /// <summary>
        /// Returns the attack picked the last two times, or 0 (Idle) when they differ. Since 0 is
        /// never an attack choice, that value blocks nothing.
        /// </summary>
        private int StaleAttack
        {
            get
            {
                if (this.pastAttacks[0] == this.pastAttacks[1])
                {
                    return this.pastAttacks[0];
                }
                return 0; //Default to nothing
            }
        }
        /// <summary>
        /// Same rule applied to pastBossStates, which records Move as well as the attacks.
        /// </summary>
        private int StaleBossState
        {
            get
            {
                if (this.pastBossStates[0] == this.pastBossStates[1])
                {
                    return this.pastBossStates[0];
                }
                return 0; //Default to nothing
            }
        }
        private SliderState LastBossState
        {
            get
            {
                return (SliderState)this.pastBossStates[0];
            }
        }
        /// <summary>
        /// Both entries start as Idle, so the first pass through Idle sees LastBossState as Idle
        /// and goes to Move.
        /// </summary>
        private int[] pastBossStates = { (int)SliderState.Idle, (int)SliderState.Idle }; //First one is most recent.
        /// <summary>
        /// Chooses the next state in [minState, maxState] and records it. With allowRepeats it
        /// rerolls only while the pick equals a state used twice in a row; otherwise it rerolls up
        /// to 32 times while the pick equals the last state. A Cannons or Lunge pick that matches
        /// the attack used the last two times is swapped for the other attack. Example: a history
        /// of [Move, Move] rejects every Move roll, so the result is Cannons or Lunge.
        /// </summary>
        private SliderState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            SliderState newState = LastBossState; //Default is the last one, so that it will run at least once
            if (allowRepeats)
            {
                //Pick one (or maybe return to last move, doesn't matter)
                newState = (SliderState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)newState == StaleBossState)
                {
                    newState = (SliderState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                //Avoid same move 2 times in a row
                int x = 32;
                while (newState == LastBossState && x > 0)
                {
                    newState = (SliderState)Game1.RandomNumber.Next(minState, maxState + 1);
                    x--;
                }
            }

            //Avoid same attack 3 times in a row
            if (newState != SliderState.Move)
            {
                // Example: after Lunge was chosen twice, a third Lunge roll becomes Cannons, and
                // the pushed history becomes [Cannons, Lunge].
                if ((int)newState == StaleAttack)
                {
                    //Switch choice
                    if (newState == SliderState.Cannons)
                    {
                        newState = SliderState.Lunge;
                    }
                    else
                    {
                        newState = SliderState.Cannons;
                    }
                }

                pastAttacks[1] = pastAttacks[0];
                pastAttacks[0] = (int)newState;
            }

            // Every result, Move included, goes into pastBossStates, newest first.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)newState;
            return newState;
        }

        /// <summary>
        /// Forwards the room bounds to the seven segments after the base stores them, centers the
        /// core on the body, and snaps the formation into place. It indexes segments 0 to 6 and
        /// uses the core, so Initialize must already have built both.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            this.core.Teleport(this.Center);
            for (int i = 0; i <= 6; i++)
            {
                this.segmentList[i].SetBossRoomDimensions(base.BossRoom_MinX, base.BossRoom_MaxX, base.BossRoom_MinY, base.BossRoom_MaxY);
            }
            this.AssumeDefaultPositions();
        }

        //Other properties
        public bool IsFacingRight
        {
            get { return this.isFacingRight; }
        }
        /// <summary>
        /// Multiplier for offsets and speeds authored for facing right: (1, 1) when facing right
        /// and (-1, 1) when facing left, which mirrors X only.
        /// </summary>
        private Vector2 transformVector
        {
            get
            {
                if (this.isFacingRight)
                {
                    return Vector2.One;
                }
                else
                {
                    return new Vector2(-1f, 1f);
                }
            }
        }
        /// <summary>
        /// The body's X clamped into the room's X range. While the body is parked or driven outside
        /// the room, as in Idle phase 2 or Move_Core phase 3, the value stays at the nearer wall.
        /// </summary>
        public float VisualFocusX
        {
            get { return MathHelper.Clamp(this.Center.X, this.BossRoom_MinX, this.BossRoom_MaxX); }
        }
        /// <summary>
        /// Slot of a segment in the 0-6 layout, or -1 when it isn't one of this boss's segments.
        /// </summary>
        public int FindIndexOfSegment(B_SegmentSlider_Segment segment)
        {
            if (!this.segmentList.Contains(segment))
            {
                return -1;
            }
            return this.segmentList.IndexOf(segment);
        }
        /// <summary>
        /// Slot 0 as a gun segment, or null if the list is short or slot 0 holds another type.
        /// AssumeDefaultPositions, AimCannonsAtWryn, FireCannons and the Cannons state use it
        /// without a null check, so they depend on the layout Initialize builds.
        /// </summary>
        private B_SegmentSlider_GunSegment segmentTop
        {
            get
            {
                if (this.segmentList.Count >= 7 && this.segmentList[0] is B_SegmentSlider_GunSegment)
                {
                    return (B_SegmentSlider_GunSegment)this.segmentList[0];
                }
                return null;
            }
        }
        /// <summary>
        /// Same as segmentTop, for slot 6, the bottom turret.
        /// </summary>
        private B_SegmentSlider_GunSegment segmentBottom
        {
            get
            {
                if (this.segmentList.Count >= 7 && this.segmentList[6] is B_SegmentSlider_GunSegment)
                {
                    return (B_SegmentSlider_GunSegment)this.segmentList[6];
                }
                return null;
            }
        }

        //Functions
        public Vector2 GetSegmentDefaultOffsetFromCenter(int segmentIndex)
        {
            //Assume default values
            Vector2 offset = Vector2.Zero;
            // Rest offsets are given in sprite pixels, scaled by the 4x draw scale and mirrored in
            // X by transformVector. Example: index 3 facing left gives (21, 0) * 4 * (-1, 1) =
            // (-84, 0). Any index outside 0-6 gets Vector2.Zero.
            switch (segmentIndex)
            {
                case 0: //X+5 Y-132 from Center
                    offset = new Vector2(5, -132) * 4f * this.transformVector;
                    break;
                case 1: //X+1 Y-84 from Center
                    offset = new Vector2(1, -84) * 4f * this.transformVector;
                    break;
                case 2: //X+13 Y-44 from Center
                    offset = new Vector2(13, -44) * 4f * this.transformVector;
                    break;
                case 3: //X+21 Y+0 from Center
                    offset = new Vector2(21, 0) * 4f * this.transformVector;
                    break;
                case 4: //X+13 Y+44 from Center
                    offset = new Vector2(13, 44) * 4f * this.transformVector;
                    break;
                case 5: //X+1 Y+84 from Center
                    offset = new Vector2(1, 84) * 4f * this.transformVector;
                    break;
                case 6: //X+5 Y+132 from Center
                    offset = new Vector2(5, 132) * 4f * this.transformVector;
                    break;
            }

            return offset;
        }
        /// <summary>
        /// Snaps the whole formation to rest around the body's current Center. It faces toward the
        /// room's middle (right when on the left half or exactly central), stops the body, forces
        /// every segment idle at its rest offset, points both turrets along the facing, and
        /// recenters and stops the core. Facing is recomputed from Center, so calling this after
        /// the body crosses the room's middle flips the formation.
        /// </summary>
        private void AssumeDefaultPositions()
        {
            //Note: Assume facing left by default
            if (this.Center.X > this.BossRoom_CenterX)
            {
                this.isFacingRight = false;
            }
            else
            {
                this.isFacingRight = true;
            }

            this.Velocity = Vector2.Zero;

            //Reset the position of the segments
            for (int i = 0; i < this.segmentList.Count; i++)
            {
                this.segmentList[i].Command_ForceIdle();
                this.segmentList[i].Teleport(this.Center + GetSegmentDefaultOffsetFromCenter(i));
            }

            //Reset the position of the cannons
            if (this.isFacingRight)
            {
                // With the (0, -1) reference that AimCannonsAtWryn rotates, +90 degrees points a
                // turret toward +X and -90 toward -X, so the turrets face the same way as the
                // formation.
                this.segmentTop.TurretRotationRad = MathHelper.ToRadians(90);
                this.segmentBottom.TurretRotationRad = MathHelper.ToRadians(90);
            }
            else
            {
                this.segmentTop.TurretRotationRad = MathHelper.ToRadians(-90);
                this.segmentBottom.TurretRotationRad = MathHelper.ToRadians(-90);
            }

            this.core.Teleport(this.Center);
            this.core.Velocity = Vector2.Zero;
        }
        /// <summary>
        /// Eases each turret 12.5% of the way per frame, scaled by TimeSpeed, from its current
        /// direction toward the player, then stores the result back as an angle. The top turret's
        /// goal has any upward Y component set to 0 and the bottom's any downward one, so the top
        /// turret aims only level or downward and the bottom only level or upward.
        /// </summary>
        private void AimCannonsAtWryn()
        {
            float lerpIntensity = 0.125f;

            //Top Cannon
            Vector2 currentVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.segmentTop.TurretRotationRad));
            Vector2 goalVector = MIRIZOUtility.NormalizedVectorFacingTarget(this.segmentTop.Center, base.PlayerTarget.Center);
            if (goalVector.Y < 0)
            {
                goalVector.Y = 0;
                MIRIZOUtility.SafeNormalize(goalVector);
            }
            currentVector = Vector2.Lerp(currentVector, goalVector, lerpIntensity * MIRIZOTimeEngine.TimeSpeed);
            this.segmentTop.TurretRotationRad = MIRIZOUtility.Vector2ToRadians(currentVector);

            //Bottom Cannon
            currentVector = Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.segmentBottom.TurretRotationRad));
            goalVector = MIRIZOUtility.NormalizedVectorFacingTarget(this.segmentBottom.Center, base.PlayerTarget.Center);
            if (goalVector.Y > 0)
            {
                goalVector.Y = 0;
                MIRIZOUtility.SafeNormalize(goalVector);
            }
            currentVector = Vector2.Lerp(currentVector, goalVector, lerpIntensity * MIRIZOTimeEngine.TimeSpeed);
            this.segmentBottom.TurretRotationRad = MIRIZOUtility.Vector2ToRadians(currentVector);
        }
        /// <summary>
        /// Checks slots 1-5, or all seven with includeOuterSegments, and returns false at the first
        /// idle segment among them.
        /// </summary>
        private bool AreAllSegmentsMoving(bool includeOuterSegments)
        {
            //If not including outer, take them out from the range
            int min = 1;
            int max = 5;
            if (includeOuterSegments)
            {
                min = 0;
                max = 6;
            }
            for (int i = min; i <= max; i++)
            {
                if (segmentList[i].IsIdle)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True only when all seven segments report IsOffScreen.
        /// </summary>
        private bool AreAllSegmentsOffScreen()
        {
            for (int i = 0; i <= 6; i++)
            {
                if (!segmentList[i].IsOffScreen)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Index of the previous pick, or -1 before any pick; the random loop in
        /// SelectRandomSegmentToMove never returns this same index again.
        /// </summary>
        private int lastSelectedSegment = -1;
        /// <summary>
        /// Picks an idle segment in [INDEX_MIN, INDEX_MAX] for the next launch. Up to 16 random
        /// rolls are tried. A roll is rejected if its segment is busy or equals the previous pick,
        /// and, while six or more segments are idle, also if it neighbours the previous pick or
        /// forms the 0/6 pair with it. When no roll is accepted it takes the lowest idle index of
        /// all seven, and it returns -1 only when none is idle.
        /// </summary>
        private int SelectRandomSegmentToMove(int INDEX_MIN = 0, int INDEX_MAX = (7 - 1))
        {
            //First, make sure this move is allowed. I do it here in case I decide to make the determining choice outside this function later.
            int lastSelected = this.lastSelectedSegment, currentSelected = 0;
            for (int i = 0; i <= 6; i++)
            {
                if (this.segmentList[i].IsIdle)
                {
                    currentSelected++;
                }
            }

            //By default, the last selected wasn't validated
            int x = 16;
            while (lastSelected == this.lastSelectedSegment && x > 0)
            {
                lastSelected = Game1.RandomNumber.Next(INDEX_MIN, INDEX_MAX + 1);
                if (!this.segmentList[lastSelected].IsIdle)
                {
                    lastSelected = this.lastSelectedSegment; //Try again.
                }
                if (currentSelected >= 6)
                {
                    // Example with six or more idle: after segment 3, rolls of 2, 3 and 4 are
                    // rejected and 0, 1, 5 and 6 remain; after segment 0, rolls of 0, 1 and 6 are
                    // rejected.
                    if (Math.Abs(this.lastSelectedSegment - lastSelected) <= 1 || Math.Abs(this.lastSelectedSegment - lastSelected) >= (7 - 1)) //Avoid neighbors or first/last collision
                    {
                        lastSelected = this.lastSelectedSegment; //Try again.
                    }
                }

                //Subtract x for the while loop to avoid an infinite type scenario. I should probably do do{}while() but nah.
                x--;
            }

            //If x is 0, that means it ran through the loop too many times, which should normally only happen for only 1 or 2 valid options left.
            if (x > 0 && lastSelected >= 0)
            {
                // The accepted roll is remembered, so the next call avoids it and, while most
                // segments are idle, its neighbours.
                this.lastSelectedSegment = lastSelected;
                return lastSelected;
            }
            //In case it couldn't find a new segment's index, just iterate from 0 to 6 until some valid option is found.
            for (int i = 0; i <= 6; i++)
            {
                // Fallback scan over all seven slots; INDEX_MIN and INDEX_MAX are not applied
                // here.
                if (this.segmentList[i].IsIdle)
                {
                    this.lastSelectedSegment = i;
                    return i;
                }
            }

            // Storing -1 also clears the memory, so the next call starts with no previous pick.
            this.lastSelectedSegment = -1;
            return -1; //If -1, means no segment was found to even be idle.
        }
        /// <summary>
        /// Alternates turrets across calls: fireTopCannon chooses the one that fires and is flipped
        /// on every call, even when fireBoth fires both. Each bullet is aimed at a point 512 units
        /// along its turret's forward vector from the muzzle.
        /// </summary>
        private void FireCannons(int shotSpeed, bool fireBoth, bool variance = true)
        {
            if (this.fireTopCannon || fireBoth)
            {
                Enemy.FireBullet(this.segmentTop.TurretMuzzlePosition, this.segmentTop.TurretMuzzlePosition + this.segmentTop.TurretForwardVector * 512, variance, shotSpeed, BulletStyle.Blast128, ReflectType.Purple, 0, "AUTO", true);
            }
            if (!this.fireTopCannon || fireBoth)
            {
                Enemy.FireBullet(this.segmentBottom.TurretMuzzlePosition, this.segmentBottom.TurretMuzzlePosition + this.segmentBottom.TurretForwardVector * 512, variance, shotSpeed, BulletStyle.Blast128, ReflectType.Purple, 0, "AUTO", true);
            }
            this.fireTopCannon = !this.fireTopCannon;
        }

        //Animations
        private bool fireTopCannon = true;
        public void SetAnimations(float coreRotationDeg)
        {
            // Only forwards the angle to the core's cover rotation.
            this.core.CoverRotationDeg = coreRotationDeg;
        }

        //Default
        public override void Deactivate()
        {
            // Every segment is deactivated before the body's own base call; Activate uses the same
            // order.
            foreach (B_SegmentSlider_Segment segment in this.segmentList)
            {
                segment.Deactivate();
            }
            base.Deactivate();
        }
        public override void Activate()
        {
            foreach (B_SegmentSlider_Segment segment in this.segmentList)
            {
                segment.Activate();
            }
            base.Activate();
        }
        public override void Initialize()
        {
            // Three looping cues: body movement, core spin and flying segments. Update later fades
            // loopingCue_segments' Volume toward 1 or 0 each frame, depending on whether moving
            // segments are near the camera.
            this.loopingCue_mainSlider = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Move Loop", 1.0f, 0);
            this.loopingCue_core = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Round Loop", 1.0f, 0);
            this.loopingCue_segments = MIRIZOAudioEngine.CreateLoopingCue("Segment Slider Part Fly Loop", 0, 0);

            //Boss stats
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);

            //Parent/Child crap
            this.core = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_Core>(new Vector2(-9999), Vector2.Zero);
            this.core.SetParent(this);

            // Cleared first, so a repeated Initialize doesn't grow the list past seven. Slots 0
            // and 6 become gun segments, which segmentTop and segmentBottom rely on.
            this.segmentList.Clear();
            for (int i = 0; i <= 6; i++)
            {
                B_SegmentSlider_Segment segment;
                if (i == 0 || i == 6)
                {
                    segment = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_GunSegment>(new Vector2(-9999), Vector2.Zero);
                }
                else
                {
                    segment = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_Segment>(new Vector2(-9999), Vector2.Zero);
                }
                segment.SetParent(this);
                this.segmentList.Add(segment);
            }
            // -1 means SelectRandomSegmentToMove starts with no previous pick.
            this.lastSelectedSegment = -1;
            this.lastMoveUsedRecall = false;

            this.ReflectType = ReflectType.Unreflectable;
            // The state is normally Idle already, so the setter won't reset the counters, and they
            // are set explicitly below. Starting attackTimer at -400 makes the first Idle wait 450
            // ms instead of 50, counting from -400 up to 50.
            this.BossState = SliderState.Idle;
            this.attackPhase = 0;
            this.attackTimer = -400;
            this.shotTimer = 0;
            this.shotCounter = 0;
            this.fireTopCannon = true;

            base.Initialize();
        }
        /// <summary>
        /// Runs once per frame with elapsed milliseconds: part check, sound placement, one step of
        /// the current state, then the base update and animation bookkeeping. Timers use raw
        /// milliseconds, while position steps are scaled by MIRIZOTimeEngine.TimeSpeed.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            //If core died, take everyone else out too.
            if (this.core == null || !this.core.Alive)
            {
                // If the core or any of the seven segments is missing or dead, the whole boss dies
                // with die(false), which skips the player-kill death bullets, and the frame ends.
                this.die(false);
                return;
            }

            //Same with any segment
            for (int i = 0; i <= 6; i++)
            {
                if (segmentList[i] == null || !segmentList[i].Alive)
                {
                    this.die(false);
                    return;
                }
            }

            //Loop logic
            this.loopingCue_mainSlider.Update(this.Center, Velocity.Length(), 1f, 15f);
            // The core cue sits at the camera center plus 1.35 times the core's offset from it,
            // which exaggerates its pan. It is fed |(preservedCoreRotSpeedDeg - 3) * 2|, so a
            // smoothed spin of 3 degrees gives 0 and 10 degrees gives 14.
            this.loopingCue_core.Update(Game1.Camera.Center + (this.core.Center - Game1.Camera.Center) * 1.35f, Math.Abs((this.preservedCoreRotSpeedDeg - 3) * 2), 1f, 15);
            //Find center of segments
            Vector2 centerOfSegments = Vector2.Zero;
            // The first moving segment within one view-width of the camera center seeds the
            // position; Vector2.Zero doubles as the "none found" marker.
            for (int i = 0; i < this.segmentList.Count; i++)
            {
                if (!this.segmentList[i].IsIdle)
                {
                    Vector2 offset = this.segmentList[i].Center - Game1.Camera.Center;
                    if (offset.Length() < Game1.Camera.ViewArea.Width)
                    {
                        centerOfSegments = this.segmentList[i].Center;
                        break;
                    }
                }
            }
            if (centerOfSegments == Vector2.Zero)
            {
                // With no nearby moving segment, the segment cue fades 1/8 of the way to silence
                // each frame.
                this.loopingCue_segments.Volume = MathHelper.Lerp(this.loopingCue_segments.Volume, 0, 0.125f);
            }
            else
            {
                // Each nearby moving segment, the seed included, pulls the point halfway toward
                // itself, so later slots weigh more. Example: seed at 0, then segments at 0 and
                // 100, gives 0 and then 50.
                for (int i = 0; i < this.segmentList.Count; i++)
                {
                    if (!this.segmentList[i].IsIdle)
                    {
                        Vector2 offset = this.segmentList[i].Center - Game1.Camera.Center;
                        if (offset.Length() < Game1.Camera.ViewArea.Width)
                        {
                            centerOfSegments = Vector2.Lerp(centerOfSegments, this.segmentList[i].Center, 0.5f);
                        }
                    }
                }
                // While a moving segment is near, the volume fades 1/8 of the way toward full each
                // frame.
                this.loopingCue_segments.Update(centerOfSegments, 0, MathHelper.Lerp(this.loopingCue_segments.Volume, 1, 0.125f), 15f);
            }

            //Boss logic
            switch (this.BossState)
            {
                //Phase 1
                case SliderState.Idle: //Wait for any next attack
                    MIRIZOStyleEngine.Persist();

                    //The wait time at the end of each small attack
                    int waitTimeAfterInitialState = 50;

                    //Initial Wait
                    if (this.attackPhase == 0)
                    {
                        this.shotTimer = 0;
                        this.shotCounter = 0;
                        // A short wait of 50 ms, or 450 ms on the first pass after Initialize.
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 50)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }

                    //Ensure that Wryn is in the boss room
                    else if (this.attackPhase == 1)
                    {
                        // Pulls the body to within 900 units outside either wall, then picks
                        // facing and snaps the formation there. Example: after Move_Core leaves
                        // the body far past the right wall, X becomes BossRoom_MaxX + 900 and the
                        // body faces left.
                        center.X = MathHelper.Clamp(this.Center.X, this.BossRoom_MinX - 900, this.BossRoom_MaxX + 900);
                        if (this.Center.X > BossRoom_CenterX)
                        {
                            this.isFacingRight = false;
                        }
                        else
                        {
                            this.isFacingRight = true;
                        }
                        this.AssumeDefaultPositions();
                        this.attackPhase++;
                        this.attackTimer = 0;
                    }

                    //Get behind Wryn
                    else if (this.attackPhase == 2)
                    {
                        // The goal is the wall on the body's own side: the left wall when facing
                        // right, the right wall when facing left.
                        float goalX = BossRoom_MinX;
                        if (!this.isFacingRight)
                        {
                            goalX = base.BossRoom_MaxX;
                        }

                        // The body moves an eighth of the remaining gap per frame, capped at 40
                        // units, then scaled by TimeSpeed. Example at TimeSpeed 1: at 1000 units
                        // away the step is 125, capped to 40; at 100 away it is 12.5.
                        float distanceTraveled = MathHelper.Clamp(MathHelper.Lerp(this.Center.X, goalX, 0.125f) - this.Center.X, -40, 40);
                        this.center.X += distanceTraveled * MIRIZOTimeEngine.TimeSpeed;
                        // While the body is more than 128 units beyond either wall the camera
                        // shakes. The first such frame plays the appear sound and sets attackTimer
                        // to 1, so that sound plays once.
                        if (this.Center.X < base.BossRoom_MinX - 128 || this.Center.X > base.BossRoom_MaxX + 128)
                        {
                            if (attackTimer <= 0)
                            {
                                attackTimer = 1;
                                MIRIZOAudioEngine.PlaySound("Segment Slider Round Appear");
                            }
                            Game1.Camera.Shake(40, 0.975f);
                        }
                        // Once within 1 * TimeSpeed of the goal, X snaps exactly onto the nearer
                        // wall. The stop sound plays only if the appear sound did.
                        if (Math.Abs(this.Center.X - goalX) < 1 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            if (this.Center.X < BossRoom_CenterX)
                            {
                                this.center.X = base.BossRoom_MinX;
                            }
                            else
                            {
                                this.center.X = base.BossRoom_MaxX;
                            }

                            if (attackTimer > 0)
                            {
                                MIRIZOAudioEngine.PlaySound("Segment Slider Stop Moving", this.Center, 1f, -99f, true);
                            }
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                        // The formation is re-snapped around the body on every frame of the slide,
                        // so the segments and core travel with it.
                        this.AssumeDefaultPositions();
                    }

                    //After all actions are performed, do a delay. Note that some actions will reset to another state instead of regular delay.
                    else
                    {
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= waitTimeAfterInitialState)
                        {
                            // After an attack, meaning anything but Move last, Move is forced and
                            // recorded by hand, since GetRandomBossState isn't called. After a
                            // move, a random pick among Cannons, Lunge and Move follows, and
                            // StaleBossState blocks a third Move in a row, so at most two moves
                            // come between attacks.
                            if (this.LastBossState != SliderState.Move)
                            {
                                pastBossStates[1] = pastBossStates[0];
                                pastBossStates[0] = (int)SliderState.Move;
                                this.BossState = SliderState.Move;
                            }
                            else
                            {
                                this.BossState = GetRandomBossState(1, 3, true);
                            }
                        }
                    }
                    break;
                case SliderState.Cannons: //Twin Turrets move above Wryn to fire at her
                    if (this.attackPhase <= 3) //All attacks except the return stage
                    {
                        //X Follow Wryn while cannons retract
                        float goalX = BossRoom_MaxX - 4 * Game1.TileSize;

                        if (this.isFacingRight)
                        {
                            goalX = BossRoom_MinX + 4 * Game1.TileSize;
                        }
                        // Both turrets slide by the same step, computed from the top one: a tenth
                        // of the gap to a point 4 tiles in from the wall the body sits at, capped
                        // at 24 units per frame.
                        float distanceTraveled = MathHelper.Clamp(MathHelper.Lerp(this.segmentTop.Center.X, goalX, 0.1f) - this.segmentTop.Center.X, -24, 24);
                        segmentTop.Teleport(this.segmentTop.Center + new Vector2(distanceTraveled, 0) * MIRIZOTimeEngine.TimeSpeed);
                        segmentBottom.Teleport(this.segmentBottom.Center + new Vector2(distanceTraveled, 0) * MIRIZOTimeEngine.TimeSpeed);

                        //Aim and shoot
                        if (this.attackPhase == 0) //Sound effect is played when the cannons start charging up
                        {
                            MIRIZOStyleEngine.Persist();
                            MIRIZOAudioEngine.PlaySound("Segment Slider Turrets Activate", this.Center, 1f, -99f, true);
                            this.shotTimer = 0f;
                            // shotCounter takes the volley count. The 250 set on attackTimer is
                            // phase 1's first aim time, which phase 1 counts down.
                            this.shotCounter = MIRIZODifficultyEngine.GetValue(_cannonsNumberOfAttacks);
                            this.attackTimer = 250; //Gives some warmup time.
                            this.attackPhase++;
                        }
                        else if (this.attackPhase == 1) //Start aiming, before firing.
                        {
                            this.AimCannonsAtWryn();
                            this.attackTimer -= elapsedTimeMilliseconds;
                            if (this.attackTimer <= 0)
                            {
                                // The turrets always get opposite colours, with the top one's
                                // chosen at random between Purple and Yellow. This is rolled again
                                // before every volley, since repeats pass through phase 1.
                                ReflectType cannonReflect = ReflectType.Purple;
                                if (MIRIZOUtility.GetRandomBool())
                                {
                                    cannonReflect = ReflectType.Yellow;
                                }
                                this.segmentTop.TurretReflectType = cannonReflect;
                                cannonReflect = (cannonReflect == ReflectType.Purple) ? ReflectType.Yellow : ReflectType.Purple;
                                this.segmentBottom.TurretReflectType = cannonReflect;
                                this.attackTimer = 0;
                                this.attackPhase++;
                            }
                        }
                        else if (this.attackPhase == 2) //Fire the cannons when warmup is finished, and repeat if there are more shots.
                        {
                            this.AimCannonsAtWryn();
                            this.attackTimer += elapsedTimeMilliseconds;
                            // The shake grows linearly with the charge; halfway through a 600 ms
                            // warmup it is 8.
                            Game1.Camera.Shake(16f * (attackTimer / MIRIZODifficultyEngine.GetValue(_cannonsShotWarmup)), 0.95f);
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_cannonsShotWarmup))
                            {
                                Game1.Camera.Shake(32f, 0.965f);
                                // Both turrets fire together through FireTurret rather than
                                // FireCannons. Each turret's colour returns to Unreflectable after
                                // its shot, and GetNewPlayerTarget runs before the next aim.
                                this.segmentTop.FireTurret(MIRIZODifficultyEngine.GetValue(_cannonsShotHalfSpeed), false, 1);
                                this.segmentTop.TurretReflectType = ReflectType.Unreflectable;
                                this.segmentBottom.FireTurret(MIRIZODifficultyEngine.GetValue(_cannonsShotHalfSpeed), false, 1);
                                this.segmentBottom.TurretReflectType = ReflectType.Unreflectable;
                                this.GetNewPlayerTarget();

                                this.shotCounter--;
                                if (this.shotCounter <= 0)
                                {
                                    this.attackPhase++;
                                    this.attackTimer = 0;
                                }
                                else
                                {
                                    // With volleys left, control steps back to phase 1, whose
                                    // countdown starts from _cannonsTimeBetweenShots. Example with
                                    // 2 volleys and the third entries: charge 600 ms, fire, aim
                                    // 150 ms, recolour, charge again, fire, then phase 3.
                                    this.attackPhase--;
                                    this.attackTimer = MIRIZODifficultyEngine.GetValue(_cannonsTimeBetweenShots);
                                }
                            }
                        }
                        else //Delay before it retracts. Not sure if I should do this here but hey why not.
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= 150)
                            {
                                MIRIZOAudioEngine.PlaySound("Segment Slider Turret Deactivate", this.Center);
                                this.attackPhase++; //Supposed to be 4
                                this.attackTimer = 0;
                            }
                        }
                    }
                    else //Retract back into place.
                    {
                        //X Follow Wryn while cannons retract
                        float goalX = this.Center.X + GetSegmentDefaultOffsetFromCenter(0).X;
                        // The retract goal follows the body's X plus segment 0's rest offset, and
                        // the step is capped at 30 units per frame.
                        float distanceTraveled = MathHelper.Clamp(MathHelper.Lerp(this.segmentTop.Center.X, goalX, 0.1f) - this.segmentTop.Center.X, -30, 30);
                        segmentTop.Teleport(this.segmentTop.Center + new Vector2(distanceTraveled, 0) * MIRIZOTimeEngine.TimeSpeed);
                        segmentBottom.Teleport(this.segmentBottom.Center + new Vector2(distanceTraveled, 0) * MIRIZOTimeEngine.TimeSpeed);


                        //Y and rotation focus at the center. I should really lower the lerp rate here.
                        float goalRotationRad = MathHelper.ToRadians(-90);
                        if (this.isFacingRight)
                        {
                            goalRotationRad = MathHelper.ToRadians(90);
                        }
                        // Angles are lerped as plain numbers, 7.5% per frame toward ±90 degrees,
                        // the same rest pose that AssumeDefaultPositions sets.
                        segmentTop.TurretRotationRad = MathHelper.Lerp(segmentTop.TurretRotationRad, goalRotationRad, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                        segmentBottom.TurretRotationRad = MathHelper.Lerp(segmentBottom.TurretRotationRad, goalRotationRad, 0.075f * MIRIZOTimeEngine.TimeSpeed);

                        //End phase
                        this.attackTimer += elapsedTimeMilliseconds;
                        // The attack ends only when the top turret is within 4 * TimeSpeed of its
                        // goal and the cooldown has also elapsed.
                        if (Math.Abs(segmentTop.Center.X - goalX) < 4 * MIRIZOTimeEngine.TimeSpeed && this.attackTimer >= MIRIZODifficultyEngine.GetValue(_cannonsCooldown))
                        {
                            this.BossState = SliderState.Idle;
                        }
                    }
                    break;
                case SliderState.Lunge: //Circle lunges after Wryn
                    // Spacing in ms between the three lunge waves, also used in the values passed
                    // to Command_Lunge: segment 3 gets 160, segments 2 and 4 get 130, and segments
                    // 1 and 5 get 100. The outer gun segments are not told to lunge.
                    int delayBeforeFirstLunge = 80;
                    if (this.attackPhase == 0)
                    {
                        MIRIZOStyleEngine.Persist();
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= 250)  //Delay before starts
                        {
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 1)
                    {
                        // The warning particle and sound start together with the middle segment's
                        // Purple lunge.
                        this.makeParticle_ReflectWarning(this.core.Center, 3f, ReflectType.Purple);
                        MIRIZOAudioEngine.PlaySound("Segment Slider Warn Big Attack", this.Center, 1f, -99f, true);
                        segmentList[3].Command_Lunge(ReflectType.Purple, delayBeforeFirstLunge * 2);
                        this.attackPhase++;
                        this.attackTimer = 0;
                    }
                    else if (this.attackPhase == 2)
                    {
                        // The core is forced to glow Purple on each frame of the wave steps.
                        this.core.ForceGlow(ReflectType.Purple);
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= delayBeforeFirstLunge) //Delay before other segments
                        {
                            segmentList[2].Command_Lunge(ReflectType.Yellow, 50 + delayBeforeFirstLunge);
                            segmentList[4].Command_Lunge(ReflectType.Yellow, 50 + delayBeforeFirstLunge);
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 3)
                    {
                        this.core.ForceGlow(ReflectType.Purple);
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= delayBeforeFirstLunge) //Delay before other segments
                        {
                            segmentList[1].Command_Lunge(ReflectType.Yellow, 100);
                            segmentList[5].Command_Lunge(ReflectType.Yellow, 100);
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 4)
                    {
                        // attackTimer stops rising at _segmentLungeWarmup, so the forced glow
                        // lasts that long into phase 4 and then stops while phase 4 waits for the
                        // segments.
                        if (this.attackTimer < MIRIZODifficultyEngine.GetValue(_segmentLungeWarmup))
                        {
                            this.attackTimer += elapsedTimeMilliseconds;
                            this.core.ForceGlow(ReflectType.Purple);
                        }
                        //Wryn Field - Focus Turn Around
                        if (segmentList[3].IsReflected)
                        {
                            //Which way were they facing?
                            if (this.transformVector.X > 0)
                            {
                                // Once the middle segment is reflected, each other segment is
                                // turned around after it passes segment 3 in the facing direction
                                // by a distance set by its slot: 128 for slots 2 and 4, 256 for 1
                                // and 5, and 384 for 0 and 6. Example facing right: segment 1
                                // turns once its X exceeds segment 3's X + 256.
                                if (this.segmentList[0].Center.X > this.segmentList[3].Center.X + 384)
                                {
                                    this.segmentList[0].Command_TurnAround();
                                }
                                if (this.segmentList[1].Center.X > this.segmentList[3].Center.X + 256)
                                {
                                    this.segmentList[1].Command_TurnAround();
                                }
                                if (this.segmentList[2].Center.X > this.segmentList[3].Center.X + 128)
                                {
                                    this.segmentList[2].Command_TurnAround();
                                }
                                if (this.segmentList[4].Center.X > this.segmentList[3].Center.X + 128)
                                {
                                    this.segmentList[4].Command_TurnAround();
                                }
                                if (this.segmentList[5].Center.X > this.segmentList[3].Center.X + 256)
                                {
                                    this.segmentList[5].Command_TurnAround();
                                }
                                if (this.segmentList[6].Center.X > this.segmentList[3].Center.X + 384)
                                {
                                    this.segmentList[6].Command_TurnAround();
                                }
                            }
                            else
                            {
                                // Mirror of the right-facing checks: a segment turns once it is
                                // left of segment 3 by the same slot distances.
                                if (this.segmentList[0].Center.X < this.segmentList[3].Center.X - 384)
                                {
                                    this.segmentList[0].Command_TurnAround();
                                }
                                if (this.segmentList[1].Center.X < this.segmentList[3].Center.X - 256)
                                {
                                    this.segmentList[1].Command_TurnAround();
                                }
                                if (this.segmentList[2].Center.X < this.segmentList[3].Center.X - 128)
                                {
                                    this.segmentList[2].Command_TurnAround();
                                }
                                if (this.segmentList[4].Center.X < this.segmentList[3].Center.X - 128)
                                {
                                    this.segmentList[4].Command_TurnAround();
                                }
                                if (this.segmentList[5].Center.X < this.segmentList[3].Center.X - 256)
                                {
                                    this.segmentList[5].Command_TurnAround();
                                }
                                if (this.segmentList[6].Center.X < this.segmentList[3].Center.X - 384)
                                {
                                    this.segmentList[6].Command_TurnAround();
                                }
                            }
                        }
                        //Idle when all have reached the end
                        bool allIdle = true;
                        // Phase 4 ends only when all seven segments report idle.
                        foreach (B_SegmentSlider_Segment segment in this.segmentList)
                        {
                            if (!segment.IsIdle)
                            {
                                allIdle = false;
                                break;
                            }
                        }
                        if (allIdle)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0f;
                        }
                    }
                    else
                    {
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= 250) //Idle when they reach their destination.
                        {
                            this.BossState = SliderState.Idle;
                        }
                    }
                    break;


                //Phase 2
                case SliderState.Move: //Start a move
                    //this.movePhase incremented in the first half method
                    this.segmentsToMove = Game1.RandomNumber.Next(3, 5);
                    // segmentsToMove was just set to 3 or 4, since Next excludes its upper bound
                    // of 5. Both halves get a random type from the shared history, then the two
                    // substitutions below may override them.
                    this.moveTypeA = this.GetRandomMoveType();
                    this.moveTypeB = this.GetRandomMoveType();
                    //If moveTypeA is staggered (0), replace it with a stagger hold approach.
                    if ((int)this.moveTypeA == 0 && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_moveChanceOfSlowFirst)))
                    {
                        // Only a Staggered first half can become SlowFirst.
                        this.moveTypeA = MoveType.SlowFirst;
                    }
                    //Maybe replace moveSecond with Recall, but try to avoid recalling 2 times in a row
                    if (!this.lastMoveUsedRecall && MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_moveChanceOfRecall)))
                    {
                        // Recall replaces the rolled second half, and lastMoveUsedRecall blocks
                        // this on the next move.
                        this.moveTypeB = MoveType.Recall;
                        this.lastMoveUsedRecall = true;
                    }
                    else
                    {
                        this.lastMoveUsedRecall = false;
                    }
                    // Move lasts a single frame; Move_FirstHalf starts on the next frame at
                    // attackPhase 0.
                    this.BossState = SliderState.Move_FirstHalf;
                    break;
                case SliderState.Move_FirstHalf: //First round of segments going
                    // Phase 0 resets moveSegments' own counters; phase 1 calls moveSegments each
                    // frame until it reports the half done.
                    if (attackPhase == 0)
                    {
                        this.movePhase = 0;
                        this.moveTimer = 0;
                        this.attackTimer = 0;
                        this.attackPhase++;
                    }
                    else if (attackPhase == 1)
                    {
                        bool hasFinished = moveSegments(true, elapsedTimeMilliseconds);
                        if (hasFinished)
                        {
                            this.attackTimer = 0;
                            this.attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // The pause before the second half is half the cooldown of each half's
                        // type: Staggered, and SlowFirst after its conversion, use the staggered
                        // value, while Group and Recall use the group value. Example with the
                        // first entries: Staggered then Group waits 300 + 600 = 900 ms.
                        this.attackTimer = 0;

                        //If MoveTypeA is SlowHold, treat it as the longer cooldown, recalculated here
                        if (this.moveTypeA == MoveType.SlowFirst)
                        {
                            this.moveTypeA = MoveType.Staggered;
                        }

                        switch (this.moveTypeA)
                        {
                            case MoveType.Staggered:
                                this.attackTimer += MIRIZODifficultyEngine.GetValue(this._moveStaggeredCooldown) / 2;
                                break;
                            default:
                                this.attackTimer += MIRIZODifficultyEngine.GetValue(this._moveGroupCooldown) / 2;
                                break;
                        }

                        switch (this.moveTypeB)
                        {
                            case MoveType.Staggered:
                                this.attackTimer += MIRIZODifficultyEngine.GetValue(this._moveStaggeredCooldown) / 2;
                                break;
                            default:
                                this.attackTimer += MIRIZODifficultyEngine.GetValue(this._moveGroupCooldown) / 2;
                                break;
                        }

                        this.attackPhase++;
                    }
                    else
                    {
                        this.attackTimer -= elapsedTimeMilliseconds;
                        if (this.attackTimer <= 0)
                        {
                            this.BossState = SliderState.Move_SecondHalf;
                        }
                    }
                    break;
                case SliderState.Move_SecondHalf:
                    if (attackPhase == 0)
                    {
                        this.movePhase = 0;
                        this.moveTimer = 0;
                        this.attackTimer = 0;
                        this.attackPhase++;
                    }
                    else if (attackPhase == 1)
                    {
                        bool hasFinished = moveSegments(false, elapsedTimeMilliseconds);
                        if (hasFinished)
                        {
                            // A Recall second half has already brought the segments home, so the
                            // core run is skipped and Idle follows. Otherwise the core waits
                            // _coreIdleTime before Move_Core.
                            if (this.moveTypeB == MoveType.Recall)
                            {
                                this.BossState = SliderState.Idle;
                            }
                            else
                            {
                                this.attackPhase++;
                                this.attackTimer = MIRIZODifficultyEngine.GetValue(this._coreIdleTime);
                            }
                        }
                    }
                    else
                    {
                        this.attackTimer -= elapsedTimeMilliseconds;
                        if (this.attackTimer <= 0)
                        {
                            this.BossState = SliderState.Move_Core;
                        }
                    }
                    break;
                case SliderState.Move_Core:
                    //Disable core functions if firing time is 0
                    bool coreFires = true;
                    // With a _coreShotDuration of 0, as in the first entry, the core neither
                    // glows, warns nor fires, and phase 1 is passed through in one frame.
                    if (MIRIZODifficultyEngine.GetValue(this._coreShotDuration) <= 0)
                    {
                        coreFires = false;
                    }

                    this.core.RotateQuickly = true;

                    if (this.attackPhase == 0)
                    {
                        this.shotTimer = 0;
                        if (coreFires)
                        {
                            this.core.ShowReflectGlow = true;
                            // attackTimer at 0 means the warning hasn't played yet. Setting it to
                            // 1 marks that it has, and also starts the warmup count 1 ms ahead.
                            if (this.attackTimer <= 0)
                            {
                                this.attackTimer = 1;
                                MIRIZOAudioEngine.PlaySound("Segment Slider Shoot Spin Warn", this.core.Center, 1f, -99f, true);
                            }
                        }
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._coreWarmupTime))
                        {
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 1)
                    {
                        if (!coreFires)
                        {
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                        else
                        {
                            this.core.ShowReflectGlow = true;

                            // shotTimer was zeroed in phase 0, so the first volley fires on the
                            // first frame of phase 1.
                            this.shotTimer -= elapsedTimeMilliseconds;
                            if (this.shotTimer <= 0)
                            {
                                this.core.FireBullets();
                                Game1.Camera.Shake(8, 0.975f);
                                // Next excludes its upper bound, so the first entries give 45 to
                                // 79 ms between volleys.
                                this.shotTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(this._coreShotCooldownMin), MIRIZODifficultyEngine.GetValue(this._coreShotCooldownMax));
                            }

                            this.attackTimer += elapsedTimeMilliseconds;
                            if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(this._coreShotDuration))
                            {
                                this.attackPhase++;
                                this.attackTimer = 0;
                            }
                        }
                    }
                    else if (this.attackPhase == 2)
                    {
                        if (coreFires)
                        {
                            this.core.ShowReflectGlow = true;
                        }
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= 250) //Delay before it moves
                        {
                            MIRIZOAudioEngine.PlaySound("Segment Slider Start Moving", this.Center);
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else if (this.attackPhase == 3)
                    {
                        // The core's velocity eases 5% per frame, scaled by TimeSpeed, toward
                        // _coreMoveSpeed in the facing direction. The core moves by it and the
                        // body's X follows the core; the run ends 14 tiles beyond the wall the
                        // body faces.
                        this.core.Velocity = Vector2.Lerp(this.core.Velocity, new Vector2(MIRIZODifficultyEngine.GetValue(this._coreMoveSpeed), 0) * this.transformVector, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        this.core.Teleport(this.core.Center + this.core.Velocity * MIRIZOTimeEngine.TimeSpeed);
                        this.center.X = this.core.Center.X;
                        if (this.transformVector.X > 0 && this.Center.X > this.BossRoom_MaxX + Game1.TileSize * 14 ||
                            this.transformVector.X < 0 && this.Center.X < this.BossRoom_MinX - Game1.TileSize * 14)
                        {
                            this.core.Velocity = Vector2.Zero;
                            this.attackPhase++;
                            this.attackTimer = 0;
                        }
                    }
                    else
                    {
                        // The body now sits past the opposite wall, so AssumeDefaultPositions
                        // flips the facing and the formation regroups there for 400 ms. Idle then
                        // pulls the body to within 900 units of the room and slides it to that
                        // side's wall.
                        MIRIZOStyleEngine.Persist();
                        this.AssumeDefaultPositions();
                        this.attackTimer += elapsedTimeMilliseconds;
                        if (this.attackTimer >= 400)
                        {
                            this.BossState = SliderState.Idle;
                        }
                    }
                    break;
            }

            // The base update runs after the state step. Then the smoothed core spin, used by the
            // core cue, and the glow frame are advanced.
            base.Update(elapsedTimeMilliseconds);
            this.preservedCoreRotSpeedDeg = MathHelper.Lerp(this.preservedCoreRotSpeedDeg, this.core.RotateSpeedDeg, 0.1f);
            this.bgGlows_Animate(elapsedTimeMilliseconds);

        }
        /// <summary>
        /// movePhase and moveTimer belong to moveSegments; each half resets both in its phase 0.
        /// </summary>
        private int movePhase = 0;
        private float moveTimer = 0;
        /// <summary>
        /// Runs one frame of a move half, using moveTypeA for the first half and moveTypeB for the
        /// second, and returns true once that half is complete. Group launches its segments all at
        /// once; Staggered and SlowFirst launch one per _moveStaggeredCooldown; Recall waits for
        /// the launched segments to leave the screen, calls all seven back, and finishes when all
        /// are idle.
        /// </summary>
        private bool moveSegments(bool firstHalf, float elapsedTimeMilliseconds)
        {
            //Determine type to use
            MoveType mt = this.moveTypeA;
            if (!firstHalf)
            {
                mt = moveTypeB;
            }

            //Check mt for substitutions
            switch (mt)
            {
                // Group's first call launches everything and its next call reports the half done,
                // so a Group half takes two frames here.
                case MoveType.Group:
                    if (this.movePhase == 0)
                    {
                        //Sort active segments, stops at 2 if sending 3, or stops at 1 if sending 4. 
                        if (firstHalf)
                        {
                            //Pick selected segments. They should then begin a slow slide. Repeat until segmentsToMove is 0.
                            int MIN = 0;
                            int MAX = (7 - 1);
                            // The first half launches segmentsToMove segments in one frame,
                            // counting down to 0. When the second half will be a Recall, the last
                            // two picks are limited to slots 4-5 and then 2-4, as long as those
                            // slots are still idle.
                            while (this.segmentsToMove > 0)
                            {
                                MIN = 0;
                                MAX = (7 - 1);
                                if (this.moveTypeB == MoveType.Recall)
                                {
                                    if (this.segmentsToMove == 2 && segmentList[4].IsIdle && segmentList[5].IsIdle)
                                    {
                                        MIN = 4;
                                        MAX = 5;
                                    }
                                    if (this.segmentsToMove == 1 && segmentList[2].IsIdle && segmentList[3].IsIdle && segmentList[4].IsIdle)
                                    {
                                        MIN = 2;
                                        MAX = 4;
                                    }
                                }
                                int selected = this.SelectRandomSegmentToMove(MIN, MAX);
                                if (selected >= 0)
                                {
                                    this.segmentList[selected].Command_Slide(false);
                                }
                                this.segmentsToMove--;
                            }
                        }
                        else
                        {
                            //Send all if recalling
                            foreach (B_SegmentSlider_Segment segment in this.segmentList)
                            {
                                // In the second half every segment is told to slide, including
                                // ones already moving.
                                segment.Command_Slide(false);
                            }
                        }
                        this.movePhase++;
                        this.moveTimer = 0;
                    }
                    else //Phase isn't 0 anymore
                    {
                        //It will finish in this case
                        bool localFinished = false;
                        // Both halves report done on the call after the launch, so Group doesn't
                        // wait on the segments' travel here.
                        if (firstHalf)
                        {
                            localFinished = true;
                        }
                        if (!firstHalf) //Track active segments, end when they hit their target
                        {
                            localFinished = true;
                        }
                        if (localFinished)
                        {
                            return true;
                        }
                    }
                    break;
                case MoveType.Recall:
                    if (firstHalf)
                    {
                        // A Recall first half is turned into Group, and the Group branch handles
                        // the next call.
                        this.moveTypeA = MoveType.Group;
                    }
                    else if (this.movePhase == 0)
                    {
                        //Unlike other moves, this waits until the segments have gotten off screen before sending them back.
                        bool allOffScreen = true;
                        // Idle segments are ignored. The recall waits until every launched segment
                        // reports IsOffScreen, then all seven are sent Command_Return.
                        foreach (B_SegmentSlider_Segment segment in this.segmentList)
                        {
                            if (!segment.IsIdle && !segment.IsOffScreen)
                            {
                                allOffScreen = false;
                            }
                        }
                        if (allOffScreen)
                        {
                            //Bring them back now
                            foreach (B_SegmentSlider_Segment segment in this.segmentList)
                            {
                                segment.Command_Return();
                            }
                            MIRIZOAudioEngine.PlaySound("Segment Slider Light Turn On", this.Center);
                            this.movePhase++;
                            this.moveTimer = 0;
                        }
                    }
                    else
                    {
                        //Spin to original position as the segments return to their original positions
                        this.core.RotateQuickly = true;
                        // The half finishes once every segment is idle again, and the core spins
                        // quickly in the meantime.
                        bool allSegmentsAreIdle = true;
                        foreach (B_SegmentSlider_Segment segment in this.segmentList)
                        {
                            if (!segment.IsIdle)
                            {
                                allSegmentsAreIdle = false;
                            }
                        }
                        if (allSegmentsAreIdle)
                        {
                            return true;
                        }
                    }
                    break;
                default:
                    //Avoid slow followed by slow/recall
                    if (!firstHalf && this.moveTypeB == MoveType.SlowFirst)
                    {
                        this.moveTypeB = MoveType.Staggered;
                    }

                    if (this.movePhase == 0)
                    {
                        // moveTimer starts at 0 from the half's phase 0, so the first segment
                        // launches on the first call, and each launch reloads the full
                        // _moveStaggeredCooldown. Example with 4 to move and a 600 ms cooldown:
                        // launches at 0, 600, 1200 and 1800 ms, and the first half ends on the
                        // last launch's frame.
                        this.moveTimer -= elapsedTimeMilliseconds;
                        if (this.moveTimer <= 0)
                        {
                            //Pick selected segments. They should then begin a slow slide. Repeat until segmentsToMove is 0.
                            int MIN = 0;
                            int MAX = (7 - 1);
                            // The same Recall-aware slot limits as in the Group branch.
                            if (this.moveTypeB == MoveType.Recall)
                            {
                                if (this.segmentsToMove == 2 && segmentList[4].IsIdle && segmentList[5].IsIdle)
                                {
                                    MIN = 4;
                                    MAX = 5;
                                }
                                if (this.segmentsToMove == 1 && segmentList[2].IsIdle && segmentList[3].IsIdle && segmentList[4].IsIdle)
                                {
                                    MIN = 2;
                                    MAX = 4;
                                }
                            }
                            int selected = this.SelectRandomSegmentToMove(MIN, MAX);

                            //If the second segment either starts moving together or bringing back in a recall, then it can send the first slower.
                            bool slowFirst = false;
                            // SlowFirst sends launches slowly while more than two remain: with 4
                            // to move the first two are slow, with 3 only the first.
                            if (mt == MoveType.SlowFirst && this.segmentsToMove > 2)
                            {
                                slowFirst = true;
                            }

                            if (selected >= 0)
                            {
                                this.segmentList[selected].Command_Slide(slowFirst);
                            }
                            this.segmentsToMove--;
                            this.moveTimer = MIRIZODifficultyEngine.GetValue(this._moveStaggeredCooldown);
                        }

                        //It will finish in this case
                        bool localFinished = false;
                        // The first half ends when its count reaches 0. The second half has no
                        // count limit: it keeps launching one idle segment per cooldown and ends
                        // only when no segment is idle, so segmentsToMove goes negative there.
                        if (firstHalf && this.segmentsToMove <= 0)
                        {
                            localFinished = true;
                        }
                        if (!firstHalf) //Track active segments, end when they hit their target
                        {
                            localFinished = true;
                            foreach (B_SegmentSlider_Segment segment in this.segmentList)
                            {
                                if (segment.IsIdle)
                                {
                                    localFinished = false;
                                }
                            }
                        }
                        if (localFinished)
                        {
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }
        private float bgGlowAnimTimer = 0; //In milliseconds
        private int bgGlowAnimFrameX = 1;
        /// <summary>
        /// Alternates the glow between frames 1 and 2 every 125 ms, starting at frame 1.
        /// </summary>
        private void bgGlows_Animate(float elapsedTimeMilliseconds)
        {
            this.bgGlowAnimTimer += elapsedTimeMilliseconds;
            if (this.bgGlowAnimTimer >= 125)
            {
                this.bgGlowAnimTimer = 0;
                this.bgGlowAnimFrameX++;
                if (this.bgGlowAnimFrameX > 2)
                {
                    this.bgGlowAnimFrameX = 1;
                }
            }
        }
        /// <summary>
        /// Draws a glow for each glowing segment at a fixed spot on the body, not at the segment's
        /// own position. The spots are 0, ±44, ±84 and ±122 sprite pixels vertically, times the 4x
        /// scale, and they take only the body's horizontal shake.
        /// </summary>
        private void bgGlows_Draw(SpriteBatch spriteBatch)
        {
            //Top
            if (this.segmentList[0] != null)
            {
                if (this.segmentList[0].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, -122) * 4f);
                }
            }

            //Top 2
            if (this.segmentList[1] != null)
            {
                if (this.segmentList[1].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, -84) * 4f);
                }
            }

            //Top-Middle
            if (this.segmentList[2] != null)
            {
                if (this.segmentList[2].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, -44) * 4f);
                }
            }

            //Middle
            if (this.segmentList[3] != null)
            {
                if (this.segmentList[3].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector);
                }
            }

            //Bottom-Middle
            if (this.segmentList[4] != null)
            {
                if (this.segmentList[4].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, 44) * 4f);
                }
            }

            //Bottom 2
            if (this.segmentList[5] != null)
            {
                if (this.segmentList[5].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, 84) * 4f);
                }
            }

            //Bottom
            if (this.segmentList[6] != null)
            {
                if (this.segmentList[6].IsGlowing)
                {
                    drawGlow(spriteBatch, this.Center + this.customShakeVector + new Vector2(0, 122) * 4f);
                }
            }
        }
        private void drawGlow(SpriteBatch spriteBatch, Vector2 glowCenter)
        {
            // The source frame is 72x22 pixels at x = 72 * frame on row 448, drawn at 4x about its
            // center (36, 11); frame 2 starts at x = 144.
            spriteBatch.Draw(this.spriteSheet, glowCenter, new Rectangle(72 * this.bgGlowAnimFrameX, 448, 72, 22), Color.White, 0f, new Vector2(36, 11), 4f, SpriteEffects.None, 0f);
        }
        /// <summary>
        /// A Purple hit costs the boss 150 and spawns a large explosion at the core, a Yellow hit
        /// costs 64, and any other colour passes 0. The body's ReflectType is set to Unreflectable
        /// before TakeReflectedDamage, then every segment shakes at 64 and the camera shakes.
        /// </summary>
        public void WasHitByReflectedSegment(ReflectType segmentReflectType)
        {
            int DAMAGE = 0;

            if (segmentReflectType == ReflectType.Purple)
            {
                DAMAGE = 150;
                Boss.MakeParticle_FinalExplosion(this.core.Center, true, 256, true, 0, false, true);
            }
            if (segmentReflectType == ReflectType.Yellow)
            {
                DAMAGE = 64;
            }

            this.ReflectType = ReflectType.Unreflectable;
            this.TakeReflectedDamage(DAMAGE, true);

            //Shaky shake
            foreach (B_SegmentSlider_Segment segment in this.segmentList)
            {
                segment.SetShakeIntensity(64);
            }
            Game1.Camera.Shake(80f, 0.95f);
            MIRIZOAudioEngine.PlayCommonSound_ExplosionLarge(this.Center);
        }
        /// <summary>
        /// Only the horizontal part of ShakeVector, so the shell and glows shake sideways only.
        /// </summary>
        private Vector2 customShakeVector
        {
            get
            {
                return this.ShakeVector * new Vector2(1, 0);
            }
        }
        /// <summary>
        /// The two halves use opposite horizontal flips because the bottom half is the same frame
        /// rotated 180 degrees, which also mirrors it horizontally. The opposite flip cancels that,
        /// so both halves face the same way.
        /// </summary>
        private SpriteEffects spriteEffects_topHalf
        {
            get
            {
                if (this.isFacingRight)
                {
                    return SpriteEffects.None;
                }
                return SpriteEffects.FlipHorizontally;
            }
        }
        private SpriteEffects spriteEffects_bottomHalf
        {
            get
            {
                if (this.isFacingRight)
                {
                    return SpriteEffects.FlipHorizontally;
                }
                return SpriteEffects.None;
            }
        }
        /// <summary>
        /// Both halves use the same 244x168 frame with its origin at the bottom middle (122, 167).
        /// Drawn upright it sits above Center, and rotated 180 degrees it hangs below, forming a
        /// vertically mirrored shell. The glows go on top, then base.Draw.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            //Core Opening
            //Top Half
            spriteBatch.Draw(this.spriteSheet, this.Center + this.customShakeVector, new Rectangle(0, 0, 244, 168), Color.White, 0f, new Vector2(122f, 167f), 4f, this.spriteEffects_topHalf, 0f);
            //Bottom Half
            spriteBatch.Draw(this.spriteSheet, this.Center + this.customShakeVector, new Rectangle(0, 0, 244, 168), Color.White, MathHelper.ToRadians(180), new Vector2(122f, 167f), 4f, this.spriteEffects_bottomHalf, 0f);

            //BG Glows
            this.bgGlows_Draw(spriteBatch);

            base.Draw(spriteBatch);
        }

        //Hit Logic
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // The hit sound is placed at the core rather than at the body's center.
            MIRIZOAudioEngine.PlaySound("Segment Slider Get Hit", this.core.Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }
        /// <summary>
        /// Plays the death sound, silences all three loops, and hands the facing, core and segment
        /// list to a B_SegmentSlider_Outro spawned with the body's position, velocity and room.
        /// Enemy bullets are cleared. The GiantBurst death bullets fire only when killedByPlayer is
        /// true, which Update's part check never passes. The core and every segment are killed
        /// before base.die.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            MIRIZOAudioEngine.PlaySound("Segment Slider HP0", this.Center, 1f, -99f, true);
            this.loopingCue_core.Volume = 0;
            this.loopingCue_mainSlider.Volume = 0;
            this.loopingCue_segments.Volume = 0;

            B_SegmentSlider_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_SegmentSlider_Outro>(this.Center, this.Velocity);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            outro.SetElements(this.isFacingRight, this.core, this.segmentList);

            Boss.DismissEnemyBullets();
            if (killedByPlayer)
            {
                this.fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable, this.core.Center);
            }
            this.core.KillMe();
            foreach (B_SegmentSlider_Segment segment in this.segmentList)
            {
                segment.KillMe();
            }
            base.die(killedByPlayer);
        }
    }
}
