/*
 * Runs a four-limbed boss made of a rotating head, two shoulders, jointed arms and two scythe
 * hands, with a separate body entity drawn behind it. Each Update first drives the looping
 * movement audio and a head bob from how far the parts moved since the last frame. It then
 * advances one attack state machine, keyed by BossState and attackPhase, that moves the head
 * centre and both hand positions. Finally it refreshes the mouth overlay and teleports every
 * hitbox, arm joint and the body to match. Idle fires bullet blasts, then a random pick of Drag,
 * Stab or Headbutt runs, and a perfect reflect of a falling headbutt diverts into Reflected.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// The head centre (this.Center) and the two hand positions are the only true pose state.
    /// Shoulders, scythes, joints, body and mouth are all derived from them, either in properties
    /// or in updateHitboxesAndBody.
    /// </summary>
    public class B_MantisCoreII : Boss
    {
        /// <summary>
        /// The integer values matter: Idle is 0, Drag 1, Stab 2, Headbutt 3 and Reflected 4.
        /// pastBossStates stores them as ints, and GetRandomBossState(1, 3, ...) therefore only
        /// ever yields Drag, Stab or Headbutt.
        /// </summary>
        private enum MantisState { Idle, Drag, Stab, Headbutt, Reflected }

        private Texture2D spriteSheet;
        /// <summary>
        /// Write through the BossState property rather than this field so that a real state change
        /// also zeroes attackTimer and attackPhase.
        /// </summary>
        private MantisState bossState = MantisState.Idle;

        /// <summary>
        /// These two are shared by every state. attackPhase is the step within the current state,
        /// and attackTimer is reused as a count-up timer, a count-down timer or a one-frame
        /// "already done" flag (set to 1), depending on the phase.
        /// </summary>
        private float attackTimer = 0;
        private int attackPhase = 0;
        /// <summary>
        /// Each arm gets this many joint hitboxes, spaced evenly from the shoulder toward the hand.
        /// </summary>
        public static int JOINTS_PER_ARM { get { return 6; } }
        /// <summary>
        /// Reused per state. In Idle they are the blast timer and the blasts left; in Drag,
        /// shotCounter counts completed drags; in Stab, shotCounter holds the slams left and
        /// shotTimer marks whether the first warning was used; in Headbutt, shotTimer is the
        /// warning countdown.
        /// </summary>
        private float shotTimer = 0;
        private int shotCounter = 0;

        /// <summary>
        /// These hitboxes are created in Initialize and repositioned every frame by
        /// updateHitboxesAndBody; none of them moves on its own.
        /// </summary>
        private EnemyHitbox hb_shoulderL;
        private EnemyHitbox hb_shoulderR;

        private EnemyHitbox hb_handL;
        private EnemyHitbox hb_handR;

        private EnemyHitbox hb_scytheL;
        private EnemyHitbox hb_scytheR;

        private EnemyHitbox hb_head;

        /// <summary>
        /// Head angle in radians. At 180 degrees, ForwardVector rotates (0,-1) to roughly (0,1), so
        /// the mouth points straight down the screen. Idle aiming keeps it between 2.54 and 3.74
        /// rad, about 34 degrees either side of down.
        /// </summary>
        private float headRotation_Rad = MathHelper.ToRadians(180);
        Vector2 targetPosition = Vector2.Zero;

        /// <summary>
        /// Placed 148 units along the facing direction. With the default 180 degree rotation this
        /// is 148 below the head centre.
        /// </summary>
        Vector2 mouthPosition { get { return this.Center + ForwardVector * 148; } }
        private float mouthReflectAlpha = 0;
        /// <summary>
        /// The backing float can drift slightly outside 0..255 while lerping. The getter clamps
        /// before converting to a byte so the overlay alpha never wraps around.
        /// </summary>
        public byte MouthReflectAlpha {
            get { return (byte)MathHelper.Clamp(mouthReflectAlpha, 0, 255); }
            set { mouthReflectAlpha = value; }
        }
        public Color MouthReflectColour {
            get { return new Color(255, 255, 255, (int)MouthReflectAlpha); }
        }
        /// <summary>
        /// Selects the sprite column of the mouth overlay: 0 draws the purple variant and 1 the
        /// other one, offset by 50 pixels in Draw.
        /// </summary>
        private int mouthReflectTextureOffset = 0;
        public int MouthReflectTextureOffset { get { return mouthReflectTextureOffset; } }
        /// <summary>
        /// Colour the upcoming Idle blast uses for its inner bullets. Unreflectable here also hides
        /// the mouth overlay.
        /// </summary>
        ReflectType mouthColour = ReflectType.Unreflectable;

        /// <summary>
        /// Called once per Update after the state machine, so it sees the mouthColour chosen this
        /// frame. The texture offset only changes while the mouth is visible, so during a fade-out
        /// the overlay keeps the colour it last showed.
        /// </summary>
        private void updateMouthReflectOverlay() {
            // Hide the mouth's reflect properties if bullets can't be deflected yet...
            if (mouthColour == ReflectType.Unreflectable) {
                // Fades out at 40% of the remaining gap per frame but fades in at only 20%, so the
                // warning appears more slowly than it disappears. Both rates are scaled by
                // TimeSpeed.
                mouthReflectAlpha = MathHelper.Lerp(mouthReflectAlpha, 0, 0.4f * MIRIZOTimeEngine.TimeSpeed);
            } else {
                // ...but reveal them once it becomes free--
                mouthReflectAlpha = MathHelper.Lerp(mouthReflectAlpha, 255, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                // Adjust the mouth colour
                if (mouthColour == ReflectType.Purple) {
                    // Any reflectable colour other than Purple, such as Yellow, takes texture
                    // column 1.
                    mouthReflectTextureOffset = 0;
                } else {
                    mouthReflectTextureOffset = 1;
                }
            }
        }

        /// <summary>
        /// Each tuning table has four entries and is always read through
        /// MIRIZODifficultyEngine.GetValue, which picks one entry. Times are in milliseconds and
        /// speeds in units per frame at TimeSpeed 1.
        /// </summary>
        private int[] _health = { 3000, 3250, 3500, 3750 };
        private int[] _damage = { 10, 10, 10, 10 };

        /// <summary>
        /// Idle tuning. The blast count gets a random extra 0 or 1, and each blast waits the
        /// cooldown plus up to the variance. When alternation is off, blasts take the player's
        /// colour and sometimes its opposite instead.
        /// </summary>
        private int[] _idleWarmup = { 1000, 800, 600, 150 };
        private int[] _idleBlastCount = { 2, 2, 3, 4 };
        private bool[] _idleBlastsAlternateColour = { true, true, true, false };
        private int[] _idleBlastBulletSpeed = { 8, 8, 9, 11 };
        private int[] _idleBulletsPerBlast = { 6, 8, 10, 12 };
        private int[] _idleBlastCooldown = { 1000, 800, 600, 400 };
        private int[] _idleBlastCooldownVariance = { 200, 300, 300, 200 };
        private int[] _idleCooldown = { 800, 700, 600, 500 };

        /// <summary>
        /// Drag tuning. The first drag waits the initial warning and later ones the shorter
        /// warning. The hands close to the body's X plus or minus the scythe distance, with
        /// per-frame caps on body and hand speed.
        /// </summary>
        private int[] _dragWarningInitial = { 600, 600, 500, 400 };
        private int[] _dragWarningSubsequent = { 500, 400, 325, 250 };
        private int[] _dragDistanceBetweenScythes = { 600, 550, 500, 425 };
        private int[] _dragSpeedBody = { 26, 27, 28, 30 };
        private int[] _dragSpeedHands = { 20, 20, 21, 23 };
        private int[] _dragCount = { 3, 3, 4, 4 };
        private int[] _dragPauseBetweenDrags = { 200, 150, 100, 000 };
        private int[] _dragPauseBetweenDragsVariance = { 0, 0, 0, 100 };
        private int[] _dragCooldown = { 600, 500, 400, 200 };

        /// <summary>
        /// Stab tuning. The slam count is randomly the maximum or one less, with a floor of 1.
        /// Tracking lerp pulls the left hand toward the player's X, and the track-during-slam
        /// percent limits how far into the downstroke that tracking continues.
        /// </summary>
        private int[] _stabMaxCount = { 3, 3, 3, 4 };
        private int[] _stabWarningInitial = { 750, 600, 400, 200 };
        private int[] _stabWarningSubsequent = { 125, 125, 100, 075 };
        private float[] _stabTrackingLerp = { 0.2f, 0.2f, 0.22f, 0.25f };
        private float[] _stabTrackDuringSlamPercent = { 0.3f, 0.3f, 0.3f, 0.3f };
        private int[] _stabSpeed = { 140, 150, 160, 175 };
        private int[] _stabPause = { 150, 120, 80, 050 };

        /// <summary>
        /// Headbutt tuning. The warning is the wind-up time, the inward push moves each scythe
        /// toward the middle before the dive, and the reflected cooldown is used by the Reflected
        /// state's final wait.
        /// </summary>
        private int[] _headbuttWarning = { 1000, 800, 550, 300 };
        private int[] _headbuttScytheInwardPush = { 350, 350, 375, 400 };
        private int[] _headbuttSpeed = { 60, 62, 64, 68 };
        private int[] _headbuttCooldown = { 900, 800, 600, 350 };
        private int[] _headbuttReflectedCooldown = { 600, 600, 600, 600 };

        /// <summary>
        /// Joint hitboxes for each arm, index 0 at the shoulder. Initialize clears and refills
        /// them, so their count always equals JOINTS_PER_ARM after initialization.
        /// </summary>
        List<EnemyHitbox> hbJointListL = new List<EnemyHitbox>();
        List<EnemyHitbox> hbJointListR = new List<EnemyHitbox>();

        /// <summary>
        /// Two-entry history of attack picks: slot 0 is the most recent and slot 1 the one before
        /// it. Both start at 0 (Idle), which no pick in the 1..3 range can equal.
        /// </summary>
        private int[] pastBossStates = new int[2];
        /// <summary>
        /// Assigning the same state again does not reset progress. Only an actual change zeroes
        /// attackTimer and attackPhase, which every state treats as its entry point.
        /// </summary>
        private MantisState BossState {
            get { return bossState; }
            set {
                if (bossState != value) {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }

        /// <summary>
        /// Returns the state picked twice in a row, or 0 when the last two picks differ. For
        /// example, history [2,2] returns 2, so Stab is blocked, while [2,3] returns 0, which
        /// blocks nothing in the 1..3 range.
        /// </summary>
        private int StaleBossState {
            get {
                if (pastBossStates[0] == pastBossStates[1]) {
                    return pastBossStates[0];
                }
                return 0;
            }
        }
        private MantisState LastBossState {
            get { return (MantisState)pastBossStates[0]; }
        }
        /// <summary>
        /// Picks a state in minState..maxState inclusive (Next's upper bound is exclusive, hence
        /// +1) and then shifts the history so slot 0 records the new pick. With repeats allowed,
        /// only a third consecutive identical pick is rerolled. Without repeats, the last pick is
        /// avoided.
        /// </summary>
        private MantisState GetRandomBossState(int minState, int maxState, bool allowRepeats) {
            MantisState ret = LastBossState;
            if (allowRepeats) {
                ret = (MantisState)Game1.RandomNumber.Next(minState, maxState + 1);
                // This loop only ends when the range contains a value other than StaleBossState;
                // for 1..3 there are always two others.
                while ((int)ret == StaleBossState) {
                    ret = (MantisState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            } else {
                // Makes at most 32 attempts to differ from the last pick. If every attempt repeats
                // it, the repeat is kept instead of looping forever. The starting ret equals
                // LastBossState, so at least one roll always happens.
                for (int reroll = 32; ret == LastBossState && reroll > 0; reroll--) {
                    ret = (MantisState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            //--
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)ret;
            //--
            return ret;
        }
        /// <summary>
        /// Rotates the screen-up unit vector (0,-1) by the head angle. Aiming, mouth placement and
        /// bullet spawn points all use this direction.
        /// </summary>
        private Vector2 ForwardVector { get { return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.headRotation_Rad)); } }

        /// <summary>
        /// Deactivates every owned hitbox and the background body along with the boss, so none of
        /// them stay in play on their own.
        /// </summary>
        public override void Deactivate() {
            this.hb_shoulderL.Deactivate();
            this.hb_shoulderR.Deactivate();

            this.hb_handL.Deactivate();
            this.hb_handR.Deactivate();

            this.hb_scytheL.Deactivate();
            this.hb_scytheR.Deactivate();

            this.hb_head.Deactivate();

            foreach (EnemyHitbox effect in this.hbJointListL) {
                effect.Deactivate();
            }
            foreach (EnemyHitbox effect in this.hbJointListR) {
                effect.Deactivate();
            }

            this.mantisCoreBody.Deactivate();

            base.Deactivate();
        }
        /// <summary>
        /// Mirrors Deactivate part for part, so the two must list the same parts.
        /// </summary>
        public override void Activate() {
            this.hb_shoulderL.Activate();
            this.hb_shoulderR.Activate();

            this.hb_handL.Activate();
            this.hb_handR.Activate();

            this.hb_scytheL.Activate();
            this.hb_scytheR.Activate();

            this.hb_head.Activate();

            foreach (EnemyHitbox effect in this.hbJointListL) {
                effect.Activate();
            }
            foreach (EnemyHitbox effect in this.hbJointListR) {
                effect.Activate();
            }

            this.mantisCoreBody.Activate();

            base.Activate();
        }

        /// <summary>
        /// Fixes a small 64x64 core box and turns off entity and tile collision. Damage comes
        /// through the separate hitboxes, and movement is set directly by the state machine.
        /// </summary>
        public B_MantisCoreII() {
            Width = 64;
            Height = 64;
            weight = 0;

            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);

            //collison properties
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;

            this.pointWorth = Enemy.PointWorth_Boss;
        }

        protected override void loadContent() {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_mantisCore");
            base.loadContent();
        }//endmethod

        //refresh variables
        public override void Initialize() {
            // Everything is rebuilt here rather than in the constructor: new audio loops, new
            // hitboxes and a new body. The joint lists are cleared first so a repeated Initialize
            // does not pile up joints. Health and damage are re-read, which picks up the current
            // difficulty.
            loopingCue_headMove = MIRIZOAudioEngine.CreateLoopingCue("Mantis Core MK2 Head Move Loop", 0, 0);
            loopingCue_bodyMove = MIRIZOAudioEngine.CreateLoopingCue("Mantis Core MK2 Body Move Loop", 0, 0);
            loopingCue_handMoveL = MIRIZOAudioEngine.CreateLoopingCue("Mantis Core MK2 Left Hand Loop", 0, 0);
            loopingCue_handMoveR = MIRIZOAudioEngine.CreateLoopingCue("Mantis Core MK2 Right Hand Move Loop", 0, 0);

            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);

            // The head hitbox is created with false as its last argument, while all limb hitboxes
            // pass true.
            this.hb_head = MIRIZOEntityEngine.Make_EnemyHitbox(224, 224, this, false);

            this.hb_shoulderL = MIRIZOEntityEngine.Make_EnemyHitbox(288, 288, this, true);
            this.hb_shoulderR = MIRIZOEntityEngine.Make_EnemyHitbox(288, 288, this, true);

            this.hb_handL = MIRIZOEntityEngine.Make_EnemyHitbox(210, 210, this, true);
            this.hb_handR = MIRIZOEntityEngine.Make_EnemyHitbox(210, 210, this, true);

            this.hb_scytheL = MIRIZOEntityEngine.Make_EnemyHitbox(112, 896, this, true);
            this.hb_scytheR = MIRIZOEntityEngine.Make_EnemyHitbox(112, 896, this, true);

            this.hbJointListL.Clear();
            this.hbJointListR.Clear();
            // Adds JOINTS_PER_ARM joints per side, and updateHitboxesAndBody indexes up to that
            // count. Changing the loop bound without changing JOINTS_PER_ARM would break that
            // indexing.
            for (int i = 0; i < JOINTS_PER_ARM; i++) {
                this.hbJointListL.Add(MIRIZOEntityEngine.Make_EnemyHitbox(160, 160, this, true));
                this.hbJointListR.Add(MIRIZOEntityEngine.Make_EnemyHitbox(160, 160, this, true));
            }

            // The body is spawned far off-screen and linked afterwards. SetParent must follow its
            // creation, because the body kills itself on any Update where it has no parent.
            this.mantisCoreBody = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreBody>(new Vector2(-9999), Vector2.Zero);
            this.mantisCoreBody.SetParent(this);
            
            //reset update rate
            this.extraUpdates = 0;

            // If the state is already Idle the setter resets nothing, so the phase and timer are
            // also zeroed explicitly.
            BossState = MantisState.Idle;
            attackPhase = 0;
            attackTimer = 0;

            shotTimer = 0;
            shotCounter = 0;

            shoulderOffsetY = 0;

            // Clears the reflect colour that a Headbutt assigns, so a restarted fight begins with
            // nothing reflectable and the mouth overlay hidden.
            this.ReflectType = ReflectType.Unreflectable;
            this.hb_shoulderL.ReflectType = ReflectType.Unreflectable;
            this.hb_shoulderR.ReflectType = ReflectType.Unreflectable;
            this.hb_head.ReflectType = ReflectType.Unreflectable;
            mouthColour = ReflectType.Unreflectable;
            mouthReflectAlpha = 0;
            mouthReflectTextureOffset = 0;

            base.Initialize();            
        }//endmethod

        /// <summary>
        /// Places the rest pose from the room bounds: head at the room's centre X and 45% down,
        /// hands at 5% and 95% across and 55% down. Hitboxes are snapped immediately rather than
        /// waiting for the first Update.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY) {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            this.targetPosition = new Vector2(BossRoom_CenterX, HEAD_DEFAULT_POSITION_Y);
            this.center = this.targetPosition;
            this.handPositionL.X = SCYTHE_L_DEFAULT_POSITION_X;
            this.handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y;
            this.handPositionR.X = SCYTHE_R_DEFAULT_POSITION_X;
            this.handPositionR.Y = SCYTHE_DEFAULT_POSITION_Y;

            updateHitboxesAndBody();
        }

        /// <summary>
        /// Rest pose as room fractions. For a room spanning X 0..2000, the left scythe rests at 100
        /// and the right at 1900.
        /// </summary>
        float HEAD_DEFAULT_POSITION_Y { get { return MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.45f); } }
        float SCYTHE_DEFAULT_POSITION_Y { get { return MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.55f); } }
        float SCYTHE_L_DEFAULT_POSITION_X { get { return MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.05f); } }
        float SCYTHE_R_DEFAULT_POSITION_X { get { return MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.95f); } }

        /// <summary>
        /// headBobOffsetY only ever dips below zero and springs back. Only drawing and the body
        /// position use it; hitboxes do not.
        /// </summary>
        private float headBobOffsetY = 0;
        private float headBobVelocityY = 0;
        private float shoulderOffsetY = 0;
        private Vector2 HeadBobOffsetVector { get { return new Vector2(0, this.headBobOffsetY); } }

        /// <summary>
        /// Previous-frame values let Update measure per-frame movement of the head, body and hands
        /// to drive sound, shake and debris.
        /// </summary>
        float previousHeadRotation_Rad = 0;
        Vector2 previousBodyCenter = Vector2.Zero;
        float fxTimerL = 0;
        float fxTimerR = 0;
        float previousLeftHandX = 0;
        float previousRightHandX = 0;
        /// <summary>
        /// X the body heads toward during a Drag. It is picked on the opposite half of the room
        /// from the previous target.
        /// </summary>
        float dragTargetCenterX = 0;

        //Update method
        public override void Update(float elapsedTimeMilliseconds) {
            //loop audio
            float speedHead = Math.Abs(MathHelper.ToDegrees(previousHeadRotation_Rad - this.headRotation_Rad));
            // Head speed is measured in degrees turned since the last frame. Past 0.25 scaled by
            // TimeSpeed the loop plays at full volume; otherwise it decays by 7.5% of its volume
            // per frame, which gives a short tail instead of a hard cut.
            if (speedHead > 0.25f * MIRIZOTimeEngine.TimeSpeed) {
                this.loopingCue_headMove.Volume = 1f;
            } else {
                this.loopingCue_headMove.Volume = MathHelper.Lerp(this.loopingCue_headMove.Volume, 0, 0.075f);
            }
            this.loopingCue_headMove.Update(this.Center, speedHead * 6f, this.loopingCue_headMove.Volume, 15);
            previousHeadRotation_Rad = this.headRotation_Rad;

            // Body speed is the head centre's distance moved since the last frame, but the cue is
            // positioned at BodyPosition.
            float speedBody = (previousBodyCenter - this.Center).Length();
            if (speedBody > 4f * MIRIZOTimeEngine.TimeSpeed) {
                this.loopingCue_bodyMove.Volume = 1f;
            } else {
                this.loopingCue_bodyMove.Volume = MathHelper.Lerp(this.loopingCue_bodyMove.Volume, 0, 0.075f);
            }
            this.loopingCue_bodyMove.Update(this.BodyPosition, speedBody * 4f, this.loopingCue_bodyMove.Volume, 15);
            previousBodyCenter = this.Center;

            float speedHandL = Math.Abs(previousLeftHandX - this.handPositionL.X);
            // Hand effects only fire while the hand is at or below its rest Y and moving sideways
            // more than 4 units per frame. This is the scraping-along-the-floor case. It shakes
            // the camera every such frame and drops floor debris every 48 ms of it.
            if (this.handPositionL.Y >= SCYTHE_DEFAULT_POSITION_Y && speedHandL > 4f * MIRIZOTimeEngine.TimeSpeed) {
                this.loopingCue_handMoveL.Volume = 1f;
                Game1.Camera.Shake(12, 0.975f);
                fxTimerL += elapsedTimeMilliseconds;
                if (fxTimerL >= 48) {
                    B_MantisCoreII.MakeParticle_Debris(new Vector2(this.handPositionL.X, this.BossRoom_MaxY));
                    fxTimerL = 0;
                }
            } else {
                this.loopingCue_handMoveL.Volume = MathHelper.Lerp(this.loopingCue_handMoveL.Volume, 0, 0.075f);
                fxTimerL = 0;
            }
            this.loopingCue_handMoveL.Update(this.handPositionL, speedHandL * 4f, this.loopingCue_handMoveL.Volume, 15);
            previousLeftHandX = this.handPositionL.X;

            float speedHandR = Math.Abs(previousRightHandX - this.handPositionR.X);
            if (this.handPositionR.Y >= SCYTHE_DEFAULT_POSITION_Y && speedHandR > 4f * MIRIZOTimeEngine.TimeSpeed) {
                this.loopingCue_handMoveR.Volume = 1f;
                Game1.Camera.Shake(12, 0.975f);
                fxTimerR += elapsedTimeMilliseconds;
                if (fxTimerR >= 48) {
                    B_MantisCoreII.MakeParticle_Debris(new Vector2(this.handPositionR.X, this.BossRoom_MaxY));
                    fxTimerR = 0;
                }
            } else {
                this.loopingCue_handMoveR.Volume = MathHelper.Lerp(this.loopingCue_handMoveR.Volume, 0, 0.075f);
                fxTimerR = 0;
            }
            this.loopingCue_handMoveR.Update(this.handPositionR, speedHandR * 4f, this.loopingCue_handMoveR.Volume, 15);
            previousRightHandX = this.handPositionR.X;

            //add passive head bob effect
            this.headBobVelocityY = MathHelper.Clamp(this.headBobVelocityY += (1.25f * MIRIZOTimeEngine.TimeSpeed), -10, 10);
            // Spring bounce: velocity gains 1.25 per frame and is reset to -3.5 whenever the
            // offset reaches zero. At TimeSpeed 1 the offset runs -2.25, -3.25, -3.0, -1.5, then
            // +1.25, which triggers the reset, giving a dip of a few units every five frames or
            // so.
            this.headBobOffsetY += this.headBobVelocityY * MIRIZOTimeEngine.TimeSpeed;
            if (this.headBobOffsetY >= 0) {
                this.headBobVelocityY = -3.5f;
            }

            //do ai depending on current state
            switch (BossState) {
                //IDLE
                case MantisState.Idle: {
                        // While idle, shoulder lift, head height and both hands ease back to the
                        // rest pose at 10% of the gap per frame, whatever the previous attack left
                        // behind.
                        this.Velocity = Vector2.Zero;
                        this.shoulderOffsetY = MathHelper.Lerp(this.shoulderOffsetY, 0, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        this.center.Y = MathHelper.Lerp(this.Center.Y, HEAD_DEFAULT_POSITION_Y, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        this.handPositionL.X = MathHelper.Lerp(this.handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        this.handPositionR.X = MathHelper.Lerp(this.handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        //--
                        if (attackPhase == 0) {
                            // Phase 0 lasts a single frame: pick a player to aim at, then start
                            // the warm-up.
                            GetNewPlayerTarget();
                            attackPhase++;
                            attackTimer = 0;
                        } else if (attackPhase == 1) {
                            // Aims at a point 64 above the target player. Adding 180 degrees to
                            // the target angle converts it into the head's rotation convention,
                            // and the clamp keeps the head near facing down. It turns only 2.5% of
                            // the gap per frame, so it trails a moving player.
                            float targetRadians = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(PlayerTarget.Center + new Vector2(0, -64), this.Center)) + MathHelper.ToRadians(180);
                            targetRadians = MathHelper.Clamp(targetRadians, 2.54f, 3.74f);
                            headRotation_Rad = MathHelper.Lerp(headRotation_Rad, targetRadians, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            attackTimer += elapsedTimeMilliseconds;
                            // Blasts left is the difficulty count plus a random 0 or 1. For a
                            // count of 2 this gives 2 or 3 blasts.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleWarmup)) {
                                shotCounter = MIRIZODifficultyEngine.GetValue(_idleBlastCount) + Game1.RandomNumber.Next(0, 2);
                                shotTimer = 9999;
                                //--
                                mouthColour = ReflectType.Purple;
                                // wings is minus half the bullets per blast, such as -3 for 6
                                // bullets. Every table entry makes its magnitude at least 2, so
                                // this picks Yellow for an even blast count and Purple for an odd
                                // one. Phase 2 then sets the colour again on its first frame.
                                int wings = -(MIRIZODifficultyEngine.GetValue(_idleBulletsPerBlast) / 2);
                                if ((shotCounter % 2 == 0 && Math.Abs(wings) >= 2) || (shotCounter % 2 != 0 && Math.Abs(wings) < 2)) {
                                    mouthColour = ReflectType.Yellow;
                                }
                                //--
                                shotTimer = 0;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 2) {
                            // attackTimer starts at 0 in this phase and is reset to 0 after each
                            // blast, so the mouth colour is chosen afresh before every blast.
                            // Parity alternates it: with 3 blasts left it is Yellow, then Purple
                            // at 2, then Yellow at 1.
                            if (attackTimer <= 0) {
                                if (shotCounter % 2 == 0) {
                                    mouthColour = ReflectType.Purple;
                                } else {
                                    mouthColour = ReflectType.Yellow;
                                }

                                // Without alternation, parity is ignored. The colour matches the
                                // player, with a difficulty-based chance of the opposite colour
                                // instead.
                                if (MIRIZODifficultyEngine.GetValue(_idleBlastsAlternateColour) == false) {
                                    mouthColour = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                        mouthColour = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }
                                }

                                //show warning
                                attackTimer = 1;
                            }
                            //--
                            float targetRadians = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(PlayerTarget.Center + new Vector2(0, -64), this.Center)) + MathHelper.ToRadians(180);
                            targetRadians = MathHelper.Clamp(targetRadians, 2.54f, 3.74f);
                            headRotation_Rad = MathHelper.Lerp(headRotation_Rad, targetRadians, 0.025f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            shotTimer += elapsedTimeMilliseconds;
                            // shotTimer starts at 0 after the warm-up, so the first blast waits
                            // one full cooldown. The random tilt is a whole number from -10 to 9
                            // times 0.01, giving -0.10 to 0.09 radians applied to the whole fan.
                            if (shotTimer >= MIRIZODifficultyEngine.GetValue(_idleBlastCooldown)) {
                                float randomizedAngle = Game1.RandomNumber.Next(-10, 10) * 0.01f;
                                Vector2 wingVector = Vector2.Zero;
                                ReflectType wingColour = ReflectType.Unreflectable;
                                // The loop runs from -n/2 to +n/2 inclusive, so an even n of
                                // bullets per blast yields n+1 bullets. For example, 6 gives 7
                                // bullets spaced 16.25 degrees apart and centred on the facing
                                // direction.
                                for (int wings = -(MIRIZODifficultyEngine.GetValue(_idleBulletsPerBlast) / 2); wings <= MIRIZODifficultyEngine.GetValue(_idleBulletsPerBlast) / 2; wings++) {
                                    wingVector = Vector2.Transform(ForwardVector, Matrix.CreateRotationZ(MathHelper.ToRadians(16.25f * wings) + randomizedAngle));
                                    // Outer bullets take the other of Purple and Yellow from the
                                    // mouth colour. The three inner bullets (wings -1, 0 and 1)
                                    // take the mouth colour itself. Each bullet starts 96 ahead of
                                    // the head plus 128 along its own direction and is aimed at a
                                    // point 512 out.
                                    wingColour = this.mouthColour == DetermineReflectType(BulletReflectProperties.Purple) ? DetermineReflectType(BulletReflectProperties.Yellow) : DetermineReflectType(BulletReflectProperties.Purple);
                                    if (Math.Abs(wings) < 2) {
                                        wingColour = this.mouthColour;
                                    }
                                    //--
                                    FireBullet(Center + this.ForwardVector * 96 + MIRIZOUtility.SafeNormalize(wingVector) * 128, this.Center + MIRIZOUtility.SafeNormalize(wingVector) * 512, false, MIRIZODifficultyEngine.GetValue(_idleBlastBulletSpeed), BulletStyle.Blast96, wingColour);
                                }
                                //--
                                Game1.Camera.Shake(12, 0.975f);
                                //--
                                shotCounter--;
                                // Restarting shotTimer at a random value in [-variance, 0) makes
                                // the next wait the cooldown plus up to the variance. For a
                                // cooldown of 800 and variance of 300, the wait is 800 to 1099 ms.
                                shotTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_idleBlastCooldownVariance), 00);
                                attackTimer = 0;
                            }
                            //--
                            if (shotCounter <= 0) {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else {
                            // Cooldown phase: the head eases back to straight down and the mouth
                            // hides. When the cooldown ends, the angle snaps exactly to 180
                            // degrees and a non-repeating attack is picked from Drag, Stab and
                            // Headbutt.
                            headRotation_Rad = MathHelper.Lerp(headRotation_Rad, MathHelper.ToRadians(180), 0.025f * MIRIZOTimeEngine.TimeSpeed);
                            mouthColour = ReflectType.Unreflectable;
                            //--
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleCooldown)) {
                                headRotation_Rad = MathHelper.ToRadians(180);
                                mouthColour = ReflectType.Unreflectable;
                                //--
                                BossState = GetRandomBossState(1, 3, false);
                            }
                        }
                    }
                    break;

                //DRAG BODY AND HANDS
                case MantisState.Drag:
                    // Phase 0 zeroes the drag count; shotCounter then counts completed drags.
                    if (attackPhase == 0) {
                        //apply default values
                        shotTimer = 0;
                        shotCounter = 0;
                        attackPhase++;
                        attackTimer = 0;
                    } else if (attackPhase == 1) {
                        //reset scythe positions
                        if (shotCounter > 0) {
                            // Between drags, the hands close to the body's current X plus or minus
                            // the scythe distance, clamped to the room. The step is 5% of the gap,
                            // capped at the hand speed, and snaps when within 2 units. For a
                            // centre at 1000 and distance 600, the targets are 400 and 1600.
                            var targetL = MathHelper.Clamp(center.X - MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                            var targetR = MathHelper.Clamp(center.X + MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                            var speedL = MathHelper.Clamp(MathHelper.Lerp(handPositionL.X, targetL, 0.05f * MIRIZOTimeEngine.TimeSpeed) - handPositionL.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                            var speedR = MathHelper.Clamp(MathHelper.Lerp(handPositionR.X, targetR, 0.05f * MIRIZOTimeEngine.TimeSpeed) - handPositionR.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                            handPositionL.X += speedL;
                            handPositionR.X += speedR;
                            //--
                            if (Math.Abs(handPositionL.X - targetL) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                                handPositionL.X = targetL;
                            }
                            if (Math.Abs(handPositionR.X - targetR) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                                handPositionR.X = targetR;
                            }
                        }
                        //--
                        if (attackTimer > 0) {
                            attackTimer -= elapsedTimeMilliseconds;
                        } else {
                            // The first drag waits the longer initial warning and also seeds a
                            // random target. That seed only decides which half of the room the
                            // real target lands in.
                            if (shotCounter == 0) {
                                attackTimer = MIRIZODifficultyEngine.GetValue(_dragWarningInitial);
                                dragTargetCenterX = Game1.RandomNumber.Next(this.BossRoom_MinX, this.BossRoom_MaxX);
                            } else {
                                attackTimer = MIRIZODifficultyEngine.GetValue(_dragWarningSubsequent);
                            }
                            //--
                            if (dragTargetCenterX > this.BossRoom_CenterX) {
                                // The target alternates sides: after a target right of centre, the
                                // next one is drawn from 20..40% of the room width, otherwise from
                                // 60..80%. In a room 0..2000, a previous target of 1500 gives a
                                // new one between 400 and 799.
                                dragTargetCenterX = Game1.RandomNumber.Next((int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.20f), (int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.40f));
                            } else {
                                dragTargetCenterX = Game1.RandomNumber.Next((int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.60f), (int)MathHelper.Lerp(this.BossRoom_MinX, this.BossRoom_MaxX, 0.80f));
                            }
                            //--
                            attackPhase++;
                        }
                    } else if (attackPhase == 2) {
                        //set body target
                        center.X += MathHelper.Clamp(MathHelper.Lerp(Center.X, dragTargetCenterX, 0.075f) - Center.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedBody), MIRIZODifficultyEngine.GetValue(_dragSpeedBody)) * MIRIZOTimeEngine.TimeSpeed;
                        // The line above moves the body 7.5% of the way to the target each frame,
                        // capped at the body drag speed. This snap ends the small remaining
                        // approach so the body settles exactly on target.
                        if (Math.Abs(center.X - dragTargetCenterX) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                            center.X = dragTargetCenterX;
                        }
                        //--
                        if (attackTimer > 0) {
                            attackTimer -= elapsedTimeMilliseconds;
                        } else {
                            // Once the warning runs out, the hands sweep toward the body's new
                            // position. The camera shakes every frame until both hands arrive.
                            Game1.Camera.Shake(16, 0.975f);
                            var targetL = MathHelper.Clamp(center.X - MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                            var targetR = MathHelper.Clamp(center.X + MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                            var speedL = MathHelper.Clamp(MathHelper.Lerp(handPositionL.X, targetL, 0.075f * MIRIZOTimeEngine.TimeSpeed) - handPositionL.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                            var speedR = MathHelper.Clamp(MathHelper.Lerp(handPositionR.X, targetR, 0.075f * MIRIZOTimeEngine.TimeSpeed) - handPositionR.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                            handPositionL.X += speedL;
                            handPositionR.X += speedR;
                            //--
                            if (Math.Abs(handPositionL.X - targetL) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                                handPositionL.X = targetL;
                            }
                            if (Math.Abs(handPositionR.X - targetR) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                                handPositionR.X = targetR;
                            }
                            //--
                            if (Math.Abs(handPositionL.X - targetL) < 192 * MIRIZOTimeEngine.TimeSpeed && Math.Abs(handPositionR.X - targetR) < 192 * MIRIZOTimeEngine.TimeSpeed) {
                                // A drag counts as finished when both hands are within 192 units
                                // of their targets, not fully there. The remaining distance is
                                // covered during the pause or the settle phase that follows.
                                shotCounter++;
                                velocity.X = 0;

                                if (shotCounter >= MIRIZODifficultyEngine.GetValue(_dragCount)) {
                                    attackPhase++;
                                    attackTimer = 0;
                                } else {
                                    // The pause between drags is the base value plus a random
                                    // 0..variance inclusive, after which the loop returns to phase
                                    // 1 for the next warning.
                                    attackTimer = MIRIZODifficultyEngine.GetValue(_dragPauseBetweenDrags);
                                    attackTimer += Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_dragPauseBetweenDragsVariance) + 1);
                                    attackPhase = 1;
                                }
                            }
                        }
                    } else if (attackPhase == 3) {
                        // After the last drag the hands keep settling around the body for the
                        // cooldown, using the same capped approach as between drags.
                        var targetL = MathHelper.Clamp(center.X - MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                        var targetR = MathHelper.Clamp(center.X + MIRIZODifficultyEngine.GetValue(_dragDistanceBetweenScythes), this.BossRoom_MinX, this.BossRoom_MaxX);
                        var speedL = MathHelper.Clamp(MathHelper.Lerp(handPositionL.X, targetL, 0.05f * MIRIZOTimeEngine.TimeSpeed) - handPositionL.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                        var speedR = MathHelper.Clamp(MathHelper.Lerp(handPositionR.X, targetR, 0.05f * MIRIZOTimeEngine.TimeSpeed) - handPositionR.X, -MIRIZODifficultyEngine.GetValue(_dragSpeedHands), MIRIZODifficultyEngine.GetValue(_dragSpeedHands));
                        handPositionL.X += speedL;
                        handPositionR.X += speedR;
                        //--
                        if (Math.Abs(handPositionL.X - targetL) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                            handPositionL.X = targetL;
                        }
                        if (Math.Abs(handPositionR.X - targetR) < 2 * MIRIZOTimeEngine.TimeSpeed) {
                            handPositionR.X = targetR;
                        }
                        //--
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_dragCooldown)) {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    } else {
                        // The head returns to the room centre by setting horizontal velocity
                        // toward it, capped at 30, while the hands move directly toward rest at up
                        // to 64 per frame. Both hands within 32 units of rest ends the attack:
                        // everything snaps into place and the state goes Idle.
                        velocity.X = MathHelper.Clamp(MathHelper.Lerp(center.X, this.BossRoom_CenterX, 0.1f * MIRIZOTimeEngine.TimeSpeed) - center.X, -30, 30);
                        if (Math.Abs(center.X - this.BossRoom_CenterX) < 2) {
                            center.X = this.BossRoom_CenterX;
                        }
                        //--
                        int handSpeedMax = 64;
                        var speedL = MathHelper.Clamp(MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.075f * MIRIZOTimeEngine.TimeSpeed) - handPositionL.X, -handSpeedMax, handSpeedMax);
                        var speedR = MathHelper.Clamp(MathHelper.Lerp(handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.075f * MIRIZOTimeEngine.TimeSpeed) - handPositionR.X, -handSpeedMax, handSpeedMax);
                        handPositionL.X += speedL;
                        handPositionR.X += speedR;
                        //--
                        if (Math.Abs(handPositionL.X - SCYTHE_L_DEFAULT_POSITION_X) < 32 * MIRIZOTimeEngine.TimeSpeed && Math.Abs(handPositionR.X - SCYTHE_R_DEFAULT_POSITION_X) < 32 * MIRIZOTimeEngine.TimeSpeed) {
                            center.X = this.BossRoom_CenterX;
                            velocity.X = 0;
                            //--
                            handPositionL.X = SCYTHE_L_DEFAULT_POSITION_X;
                            handPositionR.X = SCYTHE_R_DEFAULT_POSITION_X;
                            //--
                            BossState = MantisState.Idle;
                        }
                    }
                    break;

                //SLAM HANDS INTO FLOOR HARD
                case MantisState.Stab: {
                        // All heights here are measured from the current head Y. Because the head
                        // Y is rederived from the left hand's height just below, these thresholds
                        // move as the hand moves. Only the left hand attacks in this state; the
                        // right one stays put.
                        float dragLimitZoneY = Center.Y - 640;
                        float minY = Center.Y - 1024;
                        float maxY = Center.Y + 512;
                        float dragSpeedModifier = 0.3f;
                        // The shoulder lift is -150 with the left hand at minY, 0 at its rest Y,
                        // and linear in between. For example, a hand halfway between gives -75.
                        // The head then sits that far above its default height, so it rises as the
                        // arm lifts.
                        this.shoulderOffsetY = MathHelper.Lerp(-150f, 0, MathHelper.Clamp((this.handPositionL.Y - minY) / (SCYTHE_DEFAULT_POSITION_Y - minY), 0, 1));
                        //--
                        this.center.Y = HEAD_DEFAULT_POSITION_Y + this.shoulderOffsetY;
                        //--
                        if (attackPhase == 0) {
                            // Slam count is the difficulty maximum or one less, with a floor of 1:
                            // a maximum of 3 gives 2 or 3 slams. shotTimer at 0 marks that the
                            // long first warning has not yet been used.
                            shotTimer = 0;
                            shotCounter = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_stabMaxCount) - 1, MIRIZODifficultyEngine.GetValue(_stabMaxCount) + 1);
                            if (shotCounter < 1) {
                                shotCounter = 1;
                            }
                            Game1.Camera.Shake(15, 0.95f);
                            MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
                            //--
                            attackPhase++;
                            attackTimer = 0;
                        } else if (attackPhase == 1) {
                            //raise arm, track player
                            handPositionL.Y = MathHelper.Lerp(handPositionL.Y, dragLimitZoneY, dragSpeedModifier * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            if (attackTimer <= 0) {
                                // attackTimer doubles as a played flag here, so the hand-up sound
                                // plays once per raise rather than every frame.
                                attackTimer = 1;
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Hand Up", this.handPositionL);
                            }
                            //--
                            if (handPositionL.Y < MathHelper.Lerp(minY, maxY, 0.25f)) {
                                // Tracking only starts once the hand is above a quarter of the
                                // minY..maxY span. The hand eases toward the player's X, and the
                                // head drifts toward the midpoint of the two hands.
                                handPositionL.X = MathHelper.Lerp(handPositionL.X, PlayerTarget.Center.X, MIRIZODifficultyEngine.GetValue(_stabTrackingLerp) * MIRIZOTimeEngine.TimeSpeed);
                                // Keeps the left hand at least 128 units left of the right hand so
                                // the arms never cross.
                                if (handPositionL.X > handPositionR.X - 128) {
                                    handPositionL.X = handPositionR.X - 128;
                                }
                                center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(handPositionL.X, handPositionR.X, 0.5f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            }
                            //--
                            if (Math.Abs(handPositionL.Y - dragLimitZoneY) < 16 * MIRIZOTimeEngine.TimeSpeed) {
                                // The first raise of the attack waits the initial warning;
                                // shotTimer is then set to 9999 so later raises use the shorter
                                // one.
                                handPositionL.Y = dragLimitZoneY;
                                attackTimer = MIRIZODifficultyEngine.GetValue(_stabWarningSubsequent);
                                if (shotTimer <= 0) {
                                    attackTimer = MIRIZODifficultyEngine.GetValue(_stabWarningInitial);
                                    shotTimer = 9999;
                                }
                                attackPhase++;
                            }
                        } else if (attackPhase == 2) {
                            //keep tracking target and wait for timer
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, PlayerTarget.Center.X, MIRIZODifficultyEngine.GetValue(_stabTrackingLerp) * MIRIZOTimeEngine.TimeSpeed);
                            if (handPositionL.X > handPositionR.X - 128) {
                                handPositionL.X = handPositionR.X - 128;
                            }
                            center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(handPositionL.X, handPositionR.X, 0.5f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            attackTimer -= elapsedTimeMilliseconds;
                            //--
                            if (attackTimer <= 0) {
                                // The warning sound marks the end of tracking-in-place and the
                                // start of the wind-up to minY.
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Warn Hand Smash", this.handPositionL);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 3) {
                            //keep tracking target while preparing to strike
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, PlayerTarget.Center.X, MIRIZODifficultyEngine.GetValue(_stabTrackingLerp) * MIRIZOTimeEngine.TimeSpeed);
                            if (handPositionL.X > handPositionR.X - 128) {
                                handPositionL.X = handPositionR.X - 128;
                            }
                            center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(handPositionL.X, handPositionR.X, 0.5f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            // The wind-up lifts the hand to minY, 1024 above the head, at 30% of
                            // the gap per frame. Tracking continues meanwhile, so the strike lands
                            // near where the player is.
                            handPositionL.Y = MathHelper.Lerp(handPositionL.Y, minY, dragSpeedModifier * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            if (Math.Abs(handPositionL.Y - minY) < 32 * MIRIZOTimeEngine.TimeSpeed) {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 4) {
                            //allow head to track a little bit during the slam portion
                            if (handPositionL.Y < MathHelper.Lerp(minY, maxY, MIRIZODifficultyEngine.GetValue(_stabTrackDuringSlamPercent))) {
                                // Sideways tracking continues only while the hand is in the top
                                // part of the downstroke, a fraction of the minY..maxY span given
                                // by the difficulty. Below that, its X is locked, giving the
                                // player a readable impact point.
                                handPositionL.X = MathHelper.Lerp(handPositionL.X, PlayerTarget.Center.X, MIRIZODifficultyEngine.GetValue(_stabTrackingLerp) * MIRIZOTimeEngine.TimeSpeed);
                                if (handPositionL.X > handPositionR.X - 128) {
                                    handPositionL.X = handPositionR.X - 128;
                                }
                                center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(handPositionL.X, handPositionR.X, 0.5f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            }
                            //--
                            handPositionL.Y += MIRIZODifficultyEngine.GetValue(_stabSpeed) * MIRIZOTimeEngine.TimeSpeed;
                            // The hand falls a fixed stab speed per frame. Once past maxY, 512
                            // below the head, it clamps there, one slam is used up, and the impact
                            // effects fire.
                            if (handPositionL.Y > maxY) {
                                Game1.Camera.Shake(80, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Stab Ground", this.handPositionL, 1f, -99f, true);
                                MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
                                shotCounter--;
                                handPositionL.Y = maxY;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 5) {
                            attackTimer += elapsedTimeMilliseconds;
                            // After the pause, another slam re-targets a player and returns to the
                            // raise phase; otherwise recovery begins.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_stabPause)) {
                                Game1.Camera.Shake(15, 0.95f);
                                attackTimer = 0;
                                //--
                                if (shotCounter <= 0) {
                                    attackPhase++;
                                } else {
                                    attackPhase = 1;
                                    GetNewPlayerTarget();
                                }
                            }
                        } else if (attackPhase == 6) {
                            // Recovery: raise the hand again (sound and debris play once through
                            // the timer flag), then slide it to rest X, lift to minY, and finally
                            // slam to rest height.
                            if (attackTimer <= 0) {
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Hand Up", this.handPositionL);
                                MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
                                attackTimer = 1;
                            }
                            //raise hand up
                            handPositionL.Y = MathHelper.Lerp(handPositionL.Y, dragLimitZoneY, dragSpeedModifier * MIRIZOTimeEngine.TimeSpeed);

                            if (Math.Abs(handPositionL.Y - dragLimitZoneY) < 16 * MIRIZOTimeEngine.TimeSpeed) {
                                handPositionL.Y = dragLimitZoneY;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 7) {
                            //lerp head
                            center.X = MathHelper.Lerp(center.X, MathHelper.Lerp(handPositionL.X, handPositionR.X, 0.5f), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            //reset hands
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            // The snap tolerance scales with TimeSpeed because the 15% step also
                            // does, so the check still triggers when time is slowed.
                            if (Math.Abs(handPositionL.X - SCYTHE_L_DEFAULT_POSITION_X) <= 8f * MIRIZOTimeEngine.TimeSpeed) {
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Warn Hand Smash", this.handPositionL);
                                handPositionL.X = SCYTHE_L_DEFAULT_POSITION_X;

                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 8) {
                            // This check uses a fixed tolerance of 8, unlike most checks here,
                            // which scale with TimeSpeed.
                            handPositionL.Y = MathHelper.Lerp(handPositionL.Y, minY, dragSpeedModifier * MIRIZOTimeEngine.TimeSpeed);
                            if (Math.Abs(handPositionL.Y - minY) < 8) {
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else {
                            // During the final slam the head is pinned to the room's centre X. The
                            // attack ends when the hand passes its rest Y rather than the deeper
                            // maxY.
                            center.X = this.BossRoom_CenterX;
                            //--
                            handPositionL.Y += MIRIZODifficultyEngine.GetValue(_stabSpeed) * MIRIZOTimeEngine.TimeSpeed;
                            if (handPositionL.Y > SCYTHE_DEFAULT_POSITION_Y) {
                                Game1.Camera.Shake(80, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Stab Ground", this.handPositionL, 1f, -99f, true);
                                MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
                                handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y;
                                BossState = MantisState.Idle;
                            }
                        }
                    }
                    break;

                //DIVE INTO GROUND WITH OUTWARD HANDS
                case MantisState.Headbutt: {
                        // The wind-up lifts the head to 25% down the room, the dive stops 128
                        // above the floor, and each hand is pushed inward from its rest X by the
                        // difficulty amount.
                        float headSmashY = MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.25f);
                        float headMaxY = this.BossRoom_MaxY - 128;
                        var handSmashXL = this.SCYTHE_L_DEFAULT_POSITION_X + MIRIZODifficultyEngine.GetValue(_headbuttScytheInwardPush);
                        var handSmashXR = this.SCYTHE_R_DEFAULT_POSITION_X - MIRIZODifficultyEngine.GetValue(_headbuttScytheInwardPush);
                        var handY = this.HEAD_DEFAULT_POSITION_Y + 256;
                        //--
                        if (attackPhase == 0) {
                            // The head becomes reflectable in the player's colour, or occasionally
                            // the opposite. The target player is picked to match that colour, and
                            // the warning flash near the eyes shows it.
                            shotTimer = 0;
                            //--
                            this.ReflectType = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            //chance of unreflectable
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                this.ReflectType = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            this.hb_head.ReflectType = ReflectType;
                            GetNewPlayerTarget_MatchingReflectType(ReflectType);
                            //Flash eyes and mouth
                            makeParticle_ReflectWarning(Center + (new Vector2(-26f, -13f) * 4), 3, ReflectType);
                            //--
                            MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Head Smash Warn", this.Center, 1f, -99f, true);
                            //--
                            attackPhase++;
                            attackTimer = 0;
                        } else if (attackPhase == 1) {
                            //wait at far side
                            var dashTimerMax = MIRIZODifficultyEngine.GetValue(_headbuttWarning);
                            //countdown smash
                            shotTimer = MathHelper.Clamp(shotTimer += elapsedTimeMilliseconds, 0, dashTimerMax);
                            //--
                            var shotTimerPercent = shotTimer / dashTimerMax;
                            // shotTimer climbs to the warning length, and the percent runs 0 to 1
                            // over it. This ramps the shake offset up to 20.
                            ShakeIntensity = MathHelper.Lerp(0, 20, shotTimer / dashTimerMax);
                            //move hands along with head
                            handPositionL.X += MathHelper.Clamp(MathHelper.Lerp(handPositionL.X, handSmashXL, 0.075f) - handPositionL.X, -1, 10 * shotTimerPercent) * MIRIZOTimeEngine.TimeSpeed;
                            // The inward step for each hand is 7.5% of its gap but capped at 10
                            // times the percent, so the hands start almost still and accelerate
                            // through the warning. Backward motion is capped at 1 per frame.
                            handPositionL.Y = MathHelper.Lerp(handPositionL.Y, handY, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            handPositionR.X += MathHelper.Clamp(MathHelper.Lerp(handPositionR.X, handSmashXR, 0.075f) - handPositionR.X, -10 * shotTimerPercent, 1) * MIRIZOTimeEngine.TimeSpeed;
                            handPositionR.Y = MathHelper.Lerp(handPositionR.Y, handY, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            velocity.Y = MathHelper.Clamp(MathHelper.Lerp(center.Y, headSmashY, 0.075f * MIRIZOTimeEngine.TimeSpeed) - center.Y, -10 * shotTimerPercent, 1);
                            //--
                            Game1.Camera.Shake(MathHelper.Clamp(15 * shotTimer, 6, 12), 0.9f);
                            // The dive starts only when the head height plus both hand X distances
                            // add up to 24 units or less. A short warning can therefore still wait
                            // for the pose to arrive.
                            if (Math.Abs(center.Y - headSmashY) + Math.Abs(handPositionL.X - handSmashXL) + Math.Abs(handPositionR.X - handSmashXR) <= 24) {
                                velocity.Y = 0;
                                center.Y = headSmashY;
                                handPositionL.X = handSmashXL;
                                handPositionR.X = handSmashXR;
                                //--
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Head Dash Down", this.Center, 1f, -99f, true);
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 2) {
                            //dash down
                            velocity.Y = 2;
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            handPositionR.X = MathHelper.Lerp(handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            center.Y += MIRIZODifficultyEngine.GetValue(_headbuttSpeed) * MIRIZOTimeEngine.TimeSpeed;
                            // The dive adds the headbutt speed to the head Y each frame. On
                            // passing headMaxY it clears every reflect colour, so the head can no
                            // longer be reflected once it has landed.
                            if (center.Y > headMaxY) {
                                //remove weird reflect property
                                this.ReflectType = ReflectType.Unreflectable;
                                this.hb_shoulderL.ReflectType = ReflectType.Unreflectable;
                                this.hb_shoulderR.ReflectType = ReflectType.Unreflectable;
                                this.hb_head.ReflectType = ReflectType.Unreflectable;
                                //--
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Head Hit Ground", this.Center, 1f, -99f, true);
                                Game1.Camera.Shake(100, 0.975f);
                                // The impact adds six debris particles along the bottom of the
                                // head hitbox and five spark particles fanned upward from the
                                // head.
                                var pEngine = MIRIZOParticleEngine.GetInstance();
                                //--
                                pEngine.MakeParticle(new Vector2(Center.X - 160, this.hb_head.MaxY), new Vector2(-24, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(10), 12, 5, 1f, 24, 5);
                                pEngine.MakeParticle(new Vector2(Center.X - 80, this.hb_head.MaxY), new Vector2(-12, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(60), 10, 5, 1f, 24, 5);
                                pEngine.MakeParticle(new Vector2(Center.X - 40, this.hb_head.MaxY), new Vector2(-6, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(210), 8, 5, 1f, 24, 5);
                                pEngine.MakeParticle(new Vector2(Center.X + 40, this.hb_head.MaxY), new Vector2(6, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(145), 8, 5, 1f, 24, 5);
                                pEngine.MakeParticle(new Vector2(Center.X + 80, this.hb_head.MaxY), new Vector2(12, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(-90), 10, 5, 1f, 24, 5);
                                pEngine.MakeParticle(new Vector2(Center.X + 160, this.hb_head.MaxY), new Vector2(24, -1), 0f, new Rectangle(544, 235, 26, 26), null, Color.White, 255, 00f, MathHelper.ToRadians(70), 12, 5, 1f, 24, 5);
                                //--
                                pEngine.MakeParticle(this.Center + new Vector2(-96, 80), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-40))) * 22, 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255, 0f, MathHelper.ToRadians(70), 12, 5, 1f, 22, 3,
                                false,
                                0,
                                750
                                );
                                pEngine.MakeParticle(this.Center + new Vector2(-48, 112), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-12))) * 29, 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255, 0f, MathHelper.ToRadians(125), 12, 5, 1f, 19, 3,
                                false,
                                0,
                                900
                                );
                                pEngine.MakeParticle(this.Center + new Vector2(00, 64), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(5))) * 36, 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255, 0f, MathHelper.ToRadians(290), 12, 5, 1f, 15, 3,
                                false,
                                0,
                                600
                                );
                                pEngine.MakeParticle(this.Center + new Vector2(32, 096), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(28))) * 25, 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255, 0f, MathHelper.ToRadians(-40), 12, 5, 1f, 17, 3,
                                false,
                                0,
                                700
                                );
                                pEngine.MakeParticle(this.Center + new Vector2(80, 128), Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(50))) * 18, 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255, 0f, MathHelper.ToRadians(170), 12, 5, 1f, 20, 3,
                                false,
                                0,
                                500
                                );

                                //clamp
                                center.Y = headMaxY;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 3) {
                            //wait a sec
                            velocity.Y = 0;
                            attackTimer += elapsedTimeMilliseconds;
                            // The head stays in the floor for the cooldown; its vertical velocity
                            // is held at zero.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_headbuttCooldown)) {
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Get Up After Head Smash", this.Center);
                                attackTimer = 0;
                                attackPhase++;
                            }
                        } else {
                            // Head and hands ease back to rest together. When the summed remaining
                            // distance falls within 8 units, scaled by TimeSpeed, everything snaps
                            // into place and the state goes Idle.
                            var targetHeadCenter = new Vector2(this.BossRoom_CenterX, HEAD_DEFAULT_POSITION_Y);
                            var targetHandL = new Vector2(SCYTHE_L_DEFAULT_POSITION_X, SCYTHE_DEFAULT_POSITION_Y);
                            var targetHandR = new Vector2(SCYTHE_R_DEFAULT_POSITION_X, SCYTHE_DEFAULT_POSITION_Y);
                            center = Vector2.Lerp(center, targetHeadCenter, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                            handPositionL = Vector2.Lerp(handPositionL, targetHandL, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                            handPositionR = Vector2.Lerp(handPositionR, targetHandR, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                            //--
                            if ((center - targetHeadCenter).Length() + (handPositionL - targetHandL).Length() + (handPositionR - targetHandR).Length() <= 8 * MIRIZOTimeEngine.TimeSpeed) {
                                center = targetHeadCenter;
                                handPositionL = targetHandL;
                                handPositionR = targetHandR;

                                //--
                                BossState = MantisState.Idle;
                            }
                        }
                    }
                    break;

                //what happens when perfect reflected
                case MantisState.Reflected: {
                        // After a perfect reflect, the head rises to 20% down the room and the
                        // hands lift 450 above that before slamming back down.
                        float headSmashY = MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.20f);
                        float headMaxY = this.BossRoom_MaxY - 128;
                        float handUpY = headSmashY - 450;
                        //--
                        if (attackPhase == 0) {
                            // The head rises at 15% of the gap per frame. The hands start rising
                            // only once the head has passed 64% of the way from headMaxY up to
                            // headSmashY.
                            Velocity = Vector2.Zero;
                            center.Y = MathHelper.Lerp(center.Y, headSmashY, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            if (Math.Abs(center.Y - headSmashY) < 2) {
                                center.Y = headSmashY;
                            }
                            //raise the hands above head
                            if (center.Y < MathHelper.Lerp(headMaxY, headSmashY, 0.64f)) {
                                handPositionL.Y = MathHelper.Lerp(handPositionL.Y, handUpY, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                                handPositionR.Y = MathHelper.Lerp(handPositionR.Y, handUpY, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                            }
                            //--
                            if (Math.Abs(center.Y - headSmashY) + Math.Abs(handPositionL.Y - handUpY) + Math.Abs(handPositionR.Y - handUpY) < 64) {
                                // Phase 1 begins once the head and both hands are within a
                                // combined 64 units of their raised targets.
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 1) {
                            //higher update rate
                            this.extraUpdates = 1;
                            //--
                            velocity.Y += 2.5f * MIRIZOTimeEngine.TimeSpeed;
                            // extraUpdates = 1 raises the update rate for this fall. velocity.Y
                            // grows by 2.5 per frame and the hands drop at 2.5 times velocity.Y,
                            // so their fall speeds up quickly.
                            this.handPositionL.Y += (this.velocity.Y * 2.5f) * MIRIZOTimeEngine.TimeSpeed;
                            this.handPositionR.Y += (this.velocity.Y * 2.5f) * MIRIZOTimeEngine.TimeSpeed;
                            //--
                            if (handPositionL.Y > HEAD_DEFAULT_POSITION_Y + 120 || handPositionR.Y > HEAD_DEFAULT_POSITION_Y + 120) {
                                // The first hand to pass 120 below the head's default height ends
                                // the fall. Both hands snap to rest height.
                                GameState_Playing.Camera.Shake(100, 0.975f);
                                // The boss loses a tenth of its maximum health as reflected
                                // damage. For a maximum of 3000, that is 300.
                                this.TakeReflectedDamage((int)(this.MaxHealth * 0.1f), true);
                                //--
                                MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
                                MakeParticle_DebrisBurst(new Vector2(handPositionR.X, this.BossRoom_MaxY));
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 LAND STEREO", this.Center, 1f, -99f, true);
                                MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(this.Center);
                                //--
                                handPositionL.Y = SCYTHE_DEFAULT_POSITION_Y;
                                handPositionR.Y = SCYTHE_DEFAULT_POSITION_Y;
                                //--
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else if (attackPhase == 2) {
                            //back to normal update rate
                            this.extraUpdates = 0;
                            //--
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            handPositionR.X = MathHelper.Lerp(handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            // The normal update rate returns, and vertical velocity decays by 20%
                            // per frame until within 2, scaled by TimeSpeed, when it is zeroed.
                            velocity.Y = MathHelper.Lerp(Velocity.Y, 0, 0.2f * MIRIZOTimeEngine.TimeSpeed);
                            if (Math.Abs(Velocity.Y) <= 2f * MIRIZOTimeEngine.TimeSpeed) {
                                Velocity = Vector2.Zero;
                                attackPhase++;
                                attackTimer = 0;
                            }
                        } else {
                            // Final wait: hands settle toward rest X for the reflected cooldown.
                            // Then the jump sound plays and the state goes Idle.
                            this.extraUpdates = 0;
                            Velocity = Vector2.Zero;
                            handPositionL.X = MathHelper.Lerp(handPositionL.X, SCYTHE_L_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            handPositionR.X = MathHelper.Lerp(handPositionR.X, SCYTHE_R_DEFAULT_POSITION_X, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer > MIRIZODifficultyEngine.GetValue(_headbuttReflectedCooldown)) {
                                MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Jump", this.Center, 1f, -99f, true);
                                BossState = MantisState.Idle;
                            }
                        }
                    }
                    break;
            }

            //do basegame things afterwards
            base.Update(elapsedTimeMilliseconds);

            //update mouth
            this.updateMouthReflectOverlay();

            //reposition hitboxes
            this.updateHitboxesAndBody();
        }

        //REFLECTION
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player) {
            //remove weird reflect property
            this.ReflectType = ReflectType.Unreflectable;
            // The reflect colour is cleared before the checks, so even a rejected reflect leaves
            // the head unreflectable until the next Headbutt sets it again.
            this.hb_shoulderL.ReflectType = ReflectType.Unreflectable;
            this.hb_shoulderR.ReflectType = ReflectType.Unreflectable;
            this.hb_head.ReflectType = ReflectType.Unreflectable;

            //can't get reflected when it's drifting upwards for some reason
            if (this.Velocity.Y <= 0) {
                // A perfect reflect only counts while the boss is moving downward.
                return;
            }
            //can't be reflected if it's upwards force is too great
            if (MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, new Vector2(00, 01)) == false) {
                // The reflect direction must point close enough to straight down, (0,1), to pass
                // the difficulty engine's accuracy test.
                return;
            }

            //freeze the game
            GameState_Playing.GetInstance().AddLagFrames(8);

            //back to default phase
            this.BossState = MantisState.Reflected;

            //SFX
            MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Head Smash Deflected", this.Center, 1f, -99f, true);
            // Entering Reflected through the property resets the phase to 0. The lag frames add a
            // brief freeze on the successful hit.
            MakeParticle_DebrisBurst(new Vector2(handPositionL.X, this.BossRoom_MaxY));
            MakeParticle_DebrisBurst(new Vector2(handPositionR.X, this.BossRoom_MaxY));

            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Plays the hit sound, then lets the base class apply the damage.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode) {
            MIRIZOAudioEngine.PlaySound("Mantis Core MK2 Get Hit", this.Center);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        //load OUTRO state
        protected override void die(bool killedByPlayer = true) {
            // Enemy bullets are dismissed in every case. The death burst only fires when the
            // player landed the kill.
            MIRIZOAudioEngine.PlaySound("Mantis Core MK2 HP0", this.Center, 1f, -99f, true);
            DismissEnemyBullets();
            if (killedByPlayer) {
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            // The loops are silenced here because the outro entity takes over; otherwise the
            // movement sounds would keep their last volume.
            this.loopingCue_headMove.Volume = 0;
            this.loopingCue_handMoveR.Volume = 0;
            this.loopingCue_handMoveL.Volume = 0;
            this.loopingCue_bodyMove.Volume = 0;

            // The outro entity receives the same room bounds and the final pose (head centre,
            // angle, both hands and shoulder lift), so it can start where this boss left off.
            var boss = MIRIZOEntityEngine.MakeGenericEntity<B_MantisCoreII_Outro>(Center, Vector2.Zero);
            boss.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            boss.SetAnimations(this.Center, this.headRotation_Rad, this.handPositionL, this.handPositionR, this.shoulderOffsetY);

            base.die(killedByPlayer);
        }

        /// <summary>
        /// Three debris puffs spaced 48 apart, centred on the given point.
        /// </summary>
        public static void MakeParticle_DebrisBurst(Vector2 particleCenter) {
            B_MantisCoreII.MakeParticle_Debris(particleCenter - new Vector2(48, 0));
            B_MantisCoreII.MakeParticle_Debris(particleCenter);
            B_MantisCoreII.MakeParticle_Debris(particleCenter + new Vector2(48, 0));
        }

        /// <summary>
        /// Each puff is jittered by a random offset scaled by 48. It makes one debris particle,
        /// then one of two particle styles chosen by GetRandomBool(30); the second style picks one
        /// of four 24-pixel sprite cells.
        /// </summary>
        public static void MakeParticle_Debris(Vector2 particleCenter) {
            particleCenter += MIRIZOUtility.GetRandomVector2() * 48;
            //make debris
            MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, MIRIZOUtility.GetRandomVector2(-10, 10) * 2, -0.5f, new Rectangle(544, 235, 26, 26), null, Color.White, 224, 4f, MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)), Game1.RandomNumber.Next(-5, +6), 5f, 1.01f, 16, 5);
            //make conic energy
            if (MIRIZOUtility.GetRandomBool(30)) {
                MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, MIRIZOUtility.GetRandomVector2(-30, 30) * Game1.RandomNumber.Next(12, 24), 2f, new Rectangle(610, 208, 24, 24), null, Color.White, 255,
                        0f,
                        0,
                        0,
                        4,
                        1,
                        Game1.RandomNumber.Next(10, 20),
                        3,
                        false,
                        0,
                        500
                    );
            } else {
                MIRIZOParticleEngine.GetInstance().MakeParticle(particleCenter, MIRIZOUtility.GetRandomVector2(-30, 30) * Game1.RandomNumber.Next(12, 24), 2f, new Rectangle(610 + (Game1.RandomNumber.Next(0, 4) * 24), 184, 24, 24), null, Color.White, 255,
                    0f,
                    MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                    Game1.RandomNumber.Next(-5, +6),
                    4f,
                    1f,
                    1,
                    0,
                    false,
                    0,
                    500
                );
            }
        }

        //Positioning methods
        void updateHitboxesAndBody() {
            // Shoulders, hands, scythes and head are placed first, because the joint placement
            // below reads the shoulder and hand hitbox centres.
            this.hb_shoulderL.Teleport(this.ShoulderL_Position);
            this.hb_shoulderR.Teleport(this.ShoulderR_Position);

            this.hb_handL.Teleport(handPositionL);
            this.hb_handR.Teleport(handPositionR);

            this.hb_scytheL.Teleport(this.ScytheL_Position);
            this.hb_scytheR.Teleport(this.ScytheR_Position);

            this.hb_head.Teleport(this.Center);

            //reposition arm joints
            Vector2 previousTarget = MIRIZOUtility.NormalizedVectorFacingTarget(hb_shoulderL.Center, hb_handL.Center);
            // Joint i sits i steps from the shoulder toward the hand, with the step being the
            // shoulder-to-hand length divided by JOINTS_PER_ARM. With 6 joints and a length of
            // 600, joints sit at 0, 100, ... 500, so joint 0 is on the shoulder and none reaches
            // the hand.
            Vector2 position = hb_shoulderL.Center;
            float step = (position - hb_handL.Center).Length() / JOINTS_PER_ARM;
            for (int arm = 0; arm < JOINTS_PER_ARM; arm++) {
                hbJointListL[arm].Teleport(position + previousTarget * step * arm);
            }

            previousTarget = MIRIZOUtility.NormalizedVectorFacingTarget(hb_shoulderR.Center, hb_handR.Center);
            position = hb_shoulderR.Center;
            step = (position - hb_handR.Center).Length() / JOINTS_PER_ARM;
            for (int arm = 0; arm < JOINTS_PER_ARM; arm++) {
                hbJointListR[arm].Teleport(position + previousTarget * step * arm);
            }
            //--
            this.mantisCoreBody.Teleport(this.BodyPosition + this.HeadBobOffsetVector);
        }

        /// <summary>
        /// A non-colliding, invincible sprite drawn behind the boss. The parent teleports it to the
        /// body position each frame.
        /// </summary>
        private class B_MantisCoreBody : Boss {
            private Texture2D spriteSheet;

            private B_MantisCoreII parent;

            public B_MantisCoreBody() {
                Width = 128;
                Height = 128;
                weight = 0;
                maxHealth = 9999;
                damage = 1;
                //--
                this.collidesWithEntities = false;
                this.collidesWithTiles = false;
                // Turns off all collisions and damage, so this entity only draws.
                this.ignoreAllCollisions = true;
                this.invincible = true;
            }

            /// <summary>
            /// Returns a strongly negative draw order so the body is drawn before the boss parts.
            /// </summary>
            public override int GetDrawOrder() {
                return -7500;
            }

            protected override void loadContent() {
                spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_mantisCore");
                base.loadContent();
            }//endmethod

            /// <summary>
            /// Must be called after any Initialize of this entity, since Initialize clears the
            /// link.
            /// </summary>
            public void SetParent(B_MantisCoreII parent) {
                this.parent = parent;
            }

            //refresh variables
            public override void Initialize() {
                // Clears the parent on every Initialize, so a recycled body cannot keep following
                // an old boss.
                parent = null;
                base.Initialize();
            }//endmethod

            //overrider for Update method
            public override void Update(float elapsedTimeMilliseconds) {
                // Marks itself dead as soon as it has no parent or the parent has died. The body
                // never outlives the boss.
                if (this.parent == null || parent.Alive == false) {
                    this.alive = false;
                    return;
                }

                base.Update(elapsedTimeMilliseconds);
            }

            //overrider for Draw method
            public override void Draw(SpriteBatch spriteBatch) {
                // Drawn grey-tinted at 4x scale around its centre; the origin (55,72) is the
                // centre of the 110x144 source cell.
                spriteBatch.Draw(spriteSheet, this.Center,
                    new Rectangle(
                        192,
                        192,
                        110, 144),
                    new Color(160, 160, 160),
                    00f,
                    new Vector2(55,72),
                    4f, SpriteEffects.None, 0
                );

                base.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// The body hangs 256 below the head and drops by half the shoulder lift.
        /// </summary>
        private Vector2 BodyPosition { get { return this.Center + new Vector2(0, 256 + this.shoulderOffsetY * 0.5f); } }
        /// <summary>
        /// The shoulder lift is added on the left but subtracted on the right. During a Stab's -150
        /// lift, the left shoulder rises while the right one lowers.
        /// </summary>
        private Vector2 ShoulderL_Position { get { return this.Center + new Vector2(-256, -64 + this.shoulderOffsetY); } }
        private Vector2 ShoulderR_Position { get { return this.Center + new Vector2(256, -64 - this.shoulderOffsetY); } }

        /// <summary>
        /// The scythe hitbox starts at the hand and extends downward, because its centre is offset
        /// by half its height.
        /// </summary>
        private Vector2 ScytheL_Position { get { return this.handPositionL + new Vector2(0, this.hb_scytheL.Height / 2); } }
        private Vector2 ScytheR_Position { get { return this.handPositionR + new Vector2(0, this.hb_scytheR.Height / 2); } }
        /// <summary>
        /// Hand cores are drawn 48 above each hand position.
        /// </summary>
        private Vector2 CoreL_Position { get { return this.handPositionL + new Vector2(0, -48); } }
        private Vector2 CoreR_Position { get { return this.handPositionR + new Vector2(0, -48); } }
        //--


        float getArmJointOffsetModifier(int index) {
            // Scales how much of the head bob, flinch and shake each drawn joint follows. Indexes
            // 0 and 1 follow fully, 2 to 5 fall off by 0.2 per step, and any other index gets 0.
            float ret = 0;
            if (index <= 1) {
                ret = 1;
            } else if (index == 2) {
                ret = 0.8f;
            } else if (index == 3) {
                ret = 0.6f;
            } else if (index == 4) {
                ret = 0.4f;
            } else if (index == 5) {
                ret = 0.2f;
            }
            return ret;
        }

        //xna-sprite-based animation methods
        private Vector2 handPositionL = Vector2.Zero;
        /// <summary>
        /// The hands are moved directly by the states and are drawn without bob, flinch or shake.
        /// </summary>
        private Vector2 handPositionR = Vector2.Zero;

        /// <summary>
        /// Red core opacity rises as health falls: 0 at full health and 255 at zero. For 1500 of
        /// 3000 health it is 127 after the byte conversion truncates 127.5.
        /// </summary>
        byte RedCoreAlpha { get { return (byte)((1 - ((float)this.Health / (float)this.MaxHealth)) * 255); } }

        /// <summary>
        /// The shoulders, head and mouth all get the bob, flinch and shake offsets. The right
        /// shoulder reuses the left sprite flipped vertically.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch) {
            //draw shoulders
            spriteBatch.Draw(spriteSheet, this.ShoulderL_Position + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                    new Rectangle(192, 0, 112, 112), Color.White,
                    00f,
                    new Vector2(56, 56),
                    4f, SpriteEffects.None, 0
                );
            // The reflect overlays draw a second layer whose sprite row comes from
            // ReflectTextureOffset and whose tint comes from ReflectColour.
            spriteBatch.Draw(spriteSheet, this.ShoulderR_Position + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                    new Rectangle(192, 0, 112, 112), Color.White,
                    00f,
                    new Vector2(56, 56),
                    4f, SpriteEffects.FlipVertically, 0
                );

            //reflect overlay
            spriteBatch.Draw(spriteSheet, this.ShoulderL_Position + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                    new Rectangle(
                        192 + 112,
                        0 + (this.ReflectTextureOffset * 112),
                        112, 112),
                    this.ReflectColour,
                    00f,
                    new Vector2(56, 56),
                    4f, SpriteEffects.None, 0
                );
            spriteBatch.Draw(spriteSheet, this.ShoulderR_Position + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                    new Rectangle(
                        192 + 112,
                        0 + (this.ReflectTextureOffset * 112),
                        112, 112),
                    this.ReflectColour,
                    00f,
                    new Vector2(56, 56),
                    4f, SpriteEffects.FlipVertically, 0
                );

            //draw head
            spriteBatch.Draw(spriteSheet, this.Center + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                        new Rectangle(0, 0, 112, 112), Color.White,
                        headRotation_Rad + MathHelper.ToRadians(180),
                        new Vector2(56, 56),
                        4f, SpriteEffects.None, 0
            );
            //draw eye
            spriteBatch.Draw(spriteSheet, this.mouthPosition + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                    new Rectangle(
                        302 + (this.MouthReflectTextureOffset * 50), 224,
                        50, 36), 
                    this.MouthReflectColour,
                    headRotation_Rad + MathHelper.ToRadians(180),
                    new Vector2(25, 18),
                    4f, SpriteEffects.None, 0
            );

            //draw reflect head overlay
            spriteBatch.Draw(spriteSheet, this.Center + this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector,
                        new Rectangle(
                            0,
                            112 + (this.ReflectTextureOffset * 112),
                            112, 112), ReflectColour,
                        headRotation_Rad + MathHelper.ToRadians(180),
                        new Vector2(56, 56),
                        4f, SpriteEffects.None, 0
            );

            //draw arm joints
            for (int i = 1; i < hbJointListL.Count; i++) {
                // Drawing starts at index 1, so the joint sitting on the shoulder has a hitbox but
                // no sprite.
                spriteBatch.Draw(spriteSheet, hbJointListL[i].Center + (this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector) * this.getArmJointOffsetModifier(i),
                    new Rectangle(
                        192,
                        112,
                        70, 70),
                    Color.White,
                    00f,
                    new Vector2(35, 35),
                    3.5f, SpriteEffects.None, 0
                );
                spriteBatch.Draw(spriteSheet, hbJointListR[i].Center + (this.HeadBobOffsetVector + this.FlinchVector + this.ShakeVector) * this.getArmJointOffsetModifier(i),
                    new Rectangle(
                        192,
                        112,
                        70, 70),
                    Color.White,
                    00f,
                    new Vector2(35, 35),
                    3.5f, SpriteEffects.None, 0
                );
            }

            //draw hands
            spriteBatch.Draw(spriteSheet, handPositionL,
                new Rectangle(
                    112, 0,
                    80, 300), Color.White,
                00f,
                new Vector2(40, 40),
                4f, SpriteEffects.None, 0
            );
            // The right hand reuses the left hand's sprite, flipped vertically.
            spriteBatch.Draw(spriteSheet, handPositionR,
                new Rectangle(
                    112, 0,
                    80, 300), Color.White,
                00f,
                new Vector2(40, 40),
                4f, SpriteEffects.FlipVertically, 0
            );

            //draw hand cores background
            spriteBatch.Draw(spriteSheet, CoreL_Position,
                new Rectangle(
                    262, 112,
                    40, 40), Color.White,
                00f,
                new Vector2(20, 20),
                4f, SpriteEffects.None, 0
            );
            // The red core layer fades in over the base core using RedCoreAlpha, so damage shows
            // as a redder core.
            spriteBatch.Draw(spriteSheet, CoreL_Position,
                new Rectangle(
                    262, 152,
                    40, 40), new Color(255, 255, 255, (int)this.RedCoreAlpha),
                00f,
                new Vector2(20, 20),
                4f, SpriteEffects.None, 0
            );

            spriteBatch.Draw(spriteSheet, CoreR_Position,
                new Rectangle(
                    262, 112,
                    40, 40), Color.White,
                00f,
                new Vector2(20, 20),
                4f, SpriteEffects.None, 0
            );
            spriteBatch.Draw(spriteSheet, CoreR_Position,
                new Rectangle(
                    262, 152,
                    40, 40), new Color(255, 255, 255, (int)this.RedCoreAlpha),
                00f,
                new Vector2(20, 20),
                4f, SpriteEffects.None, 0
            );

            base.Draw(spriteBatch);

            //draw hitboxes
            if (MIRIZOCheatEngine.DrawHitboxes) {
                // Hitboxes are only drawn when the cheat flag is set; they are drawn after the
                // sprites so they show on top.
                hb_shoulderL.Draw(spriteBatch);
                hb_shoulderR.Draw(spriteBatch);
                hb_handL.Draw(spriteBatch);
                hb_handR.Draw(spriteBatch);
                hb_scytheL.Draw(spriteBatch);
                hb_scytheR.Draw(spriteBatch);
                hb_head.Draw(spriteBatch);
                for (int i = 0; i < JOINTS_PER_ARM; i++) {
                    hbJointListL[i].Draw(spriteBatch);
                    hbJointListR[i].Draw(spriteBatch);
                }
            }
        }

        //background entities
        B_MantisCoreBody mantisCoreBody;

        //audio cues
        MIRIZOAudioEngine.LoopingCue loopingCue_headMove;
        /// <summary>
        /// The four loops are created fresh in Initialize, kept playing at a volume driven by
        /// movement in Update, and silenced in die.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_bodyMove;
        MIRIZOAudioEngine.LoopingCue loopingCue_handMoveL;
        MIRIZOAudioEngine.LoopingCue loopingCue_handMoveR;
    }//endclass
}//endnamespace
