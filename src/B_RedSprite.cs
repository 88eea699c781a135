/*
 * Runs one boss fight as a per-frame state machine. In Idle the boss hovers near the room's side
 * edge and fires telegraphed shots, then switches to a randomly chosen Swoop, Charge or Swarm
 * attack, and each attack returns to Idle. Every state steps through attackPhase values, and the
 * BossState setter zeroes attackTimer and attackPhase on each real change so a new state starts at
 * phase 0. shotTimer and shotCounter are shared by several states, and Swoop reuses them as an
 * angle and a direction sign. Initialize creates the bird hitbox and the jet loop, so it must run
 * before Activate, Deactivate or Update. Update finds or creates a shared bird swarm manager as
 * needed, and Draw layers exhaust, bird, arm and rider sprites from the animation state that
 * Update advances.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Bleed_II
{
    /// <summary>
    /// Boss whose body is drawn in several layers and which carries a second hitbox that follows 92
    /// px below its centre.
    /// </summary>
    public class B_RedSprite : Boss
    {
        //-Sprite Data-
        Texture2D spriteSheet;
        //-BossState-
        enum FalconerState { Idle, Swoop, Charge, Swarm };
        /// <summary>
        /// Backing field for BossState. Writing it directly would skip the phase and timer reset
        /// done by the setter.
        /// </summary>
        FalconerState bossState;
        //-Attack Reschedule-
        //Logic
        float attackTimer;
        /// <summary>
        /// Step counter inside the current state. Each state's branches compare it to 0, 1, 2 and
        /// so on, and a final else branch catches every higher value.
        /// </summary>
        int attackPhase;
        /// <summary>
        /// Only Swoop uses this, as the swoop direction sign: -1 when starting from the left side
        /// and +1 when starting from the right.
        /// </summary>
        int shotCounter;
        /// <summary>
        /// In Idle this counts down to each shot telegraph and then goes negative while it waits to
        /// fire. Swoop overwrites it with the current angle in degrees, which is safe because Idle
        /// phase 1 sets it back to 250.
        /// </summary>
        float shotTimer;
        //-Audio Loop-
        MIRIZOAudioEngine.LoopingCue loopingCue_jet;
        //-Data-
        public static int[] _swarmStyle = { 0, 0, 2, 2 };
        /// <summary>
        /// These tables are public and static, unlike the instance tables below, so they can be
        /// read without a boss instance.
        /// </summary>
        public static int[] _swarmChanceOfTurning = { 00, 25, 00, 00 };
        public static int[] _swarmBirdHealth = { 8, 8, 8, 8 };
        public static int[] _idleBirdMoveSpeedMin = { 7, 8, 7, 8 };
        public static int[] _idleBirdMoveSpeedMax = { 11, 13, 13, 13 };
        public static int[] _swarmBirdWarmupMin = { 350, 250, 125, 50 };
        public static int[] _swarmBirdWarmupMax = { 650, 500, 300, 150 };
        public static int[] _swarmBirdMoveSpeed = { 15, 20, 23, 28 };
        /// <summary>
        /// Used in both the constructor and Initialize, scaled by the global boss health modifier
        /// and truncated to int.
        /// </summary>
        int[] _health = { 2400, 2500, 2600, 2800 };
        int[] _damage = { 10, 10, 10, 10 };
        /// <summary>
        /// Colour chosen at the telegraph of each Idle shot. It is kept so that the bullet fired
        /// after the cooldown has the colour that was announced.
        /// </summary>
        ReflectType bulletColour;
        //-Idle-
        int[] _idleMoveSpeed = { 20, 23, 26, 28 };
        /// <summary>
        /// The Idle shot speed, the cooldown between telegraph and shot, and the random gap before
        /// the next telegraph, as used in the Idle branch of Update.
        /// </summary>
        int[] _idleShotSpeed = { 16, 17, 21, 25 };
        int[] _idleShotCooldown = { 1000, 900, 800, 750 };
        int[] _idleShotCooldownVariance = { 800, 700, 500, 250 };
        /// <summary>
        /// Minimum Idle time in milliseconds before an attack is picked. The actual switch also
        /// waits until a shot has just been fired.
        /// </summary>
        int[] _idleDuration = { 3000, 3000, 3000, 3000 };
        //-Swoop-
        int[] _swoopWarmup = { 800, 700, 500, 250 };
        /// <summary>
        /// Swoop angles are in degrees on an ellipse around a point in the room's middle. 90 is the
        /// right end, 180 the bottom and 270 the left end.
        /// </summary>
        int[] _swoopMinDegrees = { 90, 90, 90, 90 };
        int[] _swoopMaxDegrees = { 270, 270, 270, 270 };
        /// <summary>
        /// Largest change of the swoop angle per frame, in degrees, applied as a clamp on an eased
        /// step.
        /// </summary>
        float[] _swoopMoveSpeedDegrees = { 1.6f, 1.62f, 1.65f, 1.67f};
        int[] _swoopCooldown = { 400, 350, 250, 100 };
        //-Charge-
        int[] _chargeWarmup = { 1000, 900, 600, 350 };
        /// <summary>
        /// Velocity added per frame, scaled by TimeSpeed, as the charge speeds up toward the room
        /// centre.
        /// </summary>
        float[] _chargeAccelSpeed = { 1.5f, 1.5f, 1.5f, 1.5f };
        int[] _chargeSpeed = { 20, 22, 25, 29 };
        int[] _chargeCooldown = { 500, 400, 300, 100 };
        //-Swarm-
        int[] _swarmWarmup = { 400, 400, 250, 200 };
        /// <summary>
        /// How long, in milliseconds, the bird shows its squawk frame after the swarm command is
        /// given.
        /// </summary>
        int[] _swarmLongSquawkTime = { 1000, 800, 700, 500 };
        int[] _swarmCooldown = { 1500, 1250, 1000, 600 };
        //-Repeat Avoidance-
        int[] pastBossStates = new int[2];
        //-Target & Swarm-
        Vector2 targetPosition = Vector2.Zero;
        /// <summary>
        /// Shared swarm manager. It is found or created lazily in Update and set to null again in
        /// Initialize.
        /// </summary>
        WE_BirdSwarmManager birdSwarmManager;
        /// <summary>
        /// When the Swarm state sets this to false in one frame, the manager's UpdateSwarm call is
        /// skipped at the top of the next frame. Update sets it back to true before the switch, so
        /// the skip lasts only while Swarm keeps clearing it.
        /// </summary>
        bool updateSwarm = true;
        //-Animation-
        float animTimerRider;
        float animTimerGun;
        int animFrameRiderX;
        int animFrameGunX;
        float squawkTimer;
        /// <summary>
        /// Centre recorded before this frame's movement. birdFrameX compares it with the new centre
        /// to choose a climb, level or dive frame.
        /// </summary>
        Vector2 lastPosition;
        /// <summary>
        /// Second damage area, 160 by 48, created in Initialize and moved to birdPosition after
        /// every Update.
        /// </summary>
        EnemyHitbox hitboxBird;
        //-Exhuast Trail-
        float exhaustAnimTimer;
        int exhaustFrameY;

        /// <summary>
        /// Body size is 50 by 160. Weight zero and no tile or entity collision let the boss fly
        /// through walls and off screen during Charge.
        /// </summary>
        public B_RedSprite() : base()
        {
            //---Entity Parameters---
            this.Width = 1 * 2 * 25;
            this.Height = 2 * 2 * 40;
            //---Enemy Hitbox Properties---
            this.weight = 0f;
            // Computed here and again in Initialize, so the difficulty values in effect when the
            // fight is initialized are the ones used.
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);
            this.knockback = 20;
            //---EntityProperties---
            this.collidesWithEntities = false;
            this.collidesWithTiles = false;
            this.pointWorth = PointWorth_Boss;
        }
        public override int GetDrawOrder()
        {
            return 528;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/3_redSprite");
            base.loadContent();
        }
        //-States-
        FalconerState BossState
        {
            get
            {
                return bossState;
            }
            // Resets only on an actual change. Assigning the current state again leaves
            // attackPhase and attackTimer untouched.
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
        /// Returns the state picked twice in a row, or 0 (Idle) when the last two picks differ.
        /// With pastBossStates still at 0 and 0 it also returns Idle.
        /// </summary>
        private int StaleBossState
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
        private FalconerState LastBossState
        {
            get { return (FalconerState)pastBossStates[0]; }
        }

        /// <summary>
        /// Picks a random state from minState to maxState inclusive and pushes it into the
        /// two-entry history. The only call in this class passes 1 to 3 with no repeats, so the
        /// result is Swoop, Charge or Swarm, different from the previous pick when the reroll
        /// succeeds.
        /// </summary>
        private FalconerState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            FalconerState chosenState = LastBossState;
            if (allowRepeats)
            {
                // Random.Next excludes its upper bound, hence maxState + 1. This path rerolls only
                // when the pick equals a state that was already chosen twice in a row.
                chosenState = (FalconerState)Game1.RandomNumber.Next(minState, maxState + 1);
                while (chosenState == (FalconerState)StaleBossState)
                {
                    chosenState = (FalconerState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Rerolls up to 32 times while the pick equals the last one. After 32 matching
                // draws the repeat is accepted, so this loop cannot run forever.
                for (int x = 32; chosenState == LastBossState && x > 0; x--) { chosenState = (FalconerState)Game1.RandomNumber.Next(minState, maxState + 1); }
            }
            // Shift the history so that [0] is the newest pick and [1] the one before it.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)chosenState;
            return chosenState;
        }
        //-Properties-
        private bool IsOnLeftSide
        {
            get
            {
                // A centre exactly at the room's centre line counts as the right side.
                if (Center.X < BossRoom_CenterX) { return true; } else { return false; }
            }
        }
        private float RotationBodyRad
        {
            get
            {
                return 0;
            }
        }
        //-Auxillary-
        private void getNewTargetPosition()
        {
            // Target height is drawn between 40% and 80% of the way down the room. Next excludes
            // the upper value.
            targetPosition.Y = (Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.40f), (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.80f)));

            // X stays in the outer 15% band on whichever side the boss is on. For a room from 0 to
            // 1000 that is 0–149 on the left or 850–999 on the right.
            if (IsOnLeftSide)
            {
                targetPosition.X = (Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.15f)));
            }
            else
            {
                targetPosition.X = (Game1.RandomNumber.Next((int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.850f), (int)MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 1f)));
            }
        }
        /// <summary>
        /// The target depends on the room bounds, so the first target is picked here, once the
        /// bounds are known.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);
            getNewTargetPosition();
        }

        /// <summary>
        /// hitboxBird is created in Initialize, so this method and Activate rely on Initialize
        /// having run first.
        /// </summary>
        public override void Deactivate()
        {
            hitboxBird.Deactivate();
            base.Deactivate();
        }

        public override void Activate()
        {
            hitboxBird.Activate();
            base.Activate();
        }

        /// <summary>
        /// Order matters here. The hitbox must exist before the state machine runs, and the stats
        /// are set before base.Initialize.
        /// </summary>
        public override void Initialize()
        {
            //-Audio Loop-
            loopingCue_jet = MIRIZOAudioEngine.CreateLoopingCue("Red Sprite Board Loop", 0, 0);
            //-Hitbox Package-
            hitboxBird = MIRIZOEntityEngine.Make_EnemyHitbox(160, 48, this, false);
            // If the state was already Idle the setter does not reset anything, so the timers and
            // phase are also zeroed explicitly below.
            BossState = FalconerState.Idle;
            //Attack Logic
            attackTimer = 0;
            attackPhase = 0;
            //Shot Timer
            shotTimer = 0;
            shotCounter = 0;
            //Squawk
            squawkTimer = 0;
            //Reset Reflect Type
            ReflectType = ReflectType.Unreflectable;
            this.maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            this.damage = MIRIZODifficultyEngine.GetValue(_damage);
            // After base initialization the swarm manager reference is cleared, so the next Update
            // looks up or creates a manager for this fight.
            base.Initialize();
            //Clear Bird Swarm Manager Reference
            birdSwarmManager = null;
        }

        /// <summary>
        /// Lets a caller supply the manager directly, which skips the lookup in Update.
        /// </summary>
        public void AssignBirdSwarmManager(WE_BirdSwarmManager birdSwarmManager)
        {
            this.birdSwarmManager = birdSwarmManager;
        }

        /// <summary>
        /// Each frame Update runs the jet sound and the swarm manager, then the current state's
        /// phase, then base.Update, and finally the hitbox, animation and exhaust upkeep.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // The jet loop follows the boss's position and its current speed.
            loopingCue_jet.Update(Center, Velocity.Length(), 1, 15);
            //Find / Create Bird Swarm Manager
            if (birdSwarmManager == null)
            {
                // Reuses the first active manager if one exists. The frame on which the manager is
                // found or created does not update the swarm.
                if (MIRIZOEntityEngine.FindAllActive<WE_BirdSwarmManager>().Count > 0) { birdSwarmManager = MIRIZOEntityEngine.FindAllActive<WE_BirdSwarmManager>()[0]; }
                else
                {
                    // A newly made manager receives the same room bounds as the boss.
                    birdSwarmManager = MIRIZOEntityEngine.MakeGenericEntity<WE_BirdSwarmManager>(Vector2.Zero, Vector2.Zero);
                    birdSwarmManager.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                }
            }
            //Update Settings
            else
            {
                //In case we need to use this for more than one state...
                birdSwarmManager.SwarmDensity = 1f;
                // Skipped on any frame after one in which the Swarm state cleared the flag.
                if (updateSwarm)
                {
                    birdSwarmManager.UpdateSwarm(elapsedTimeMilliseconds);
                }
            }
            // Reset before the switch, so only a Swarm frame can suppress the next swarm update.
            updateSwarm = true;

            //-MovementPositionMemory-
            lastPosition = Center;
            //-Main Movement-
            switch (BossState)
            {
                //-Idle / Main State-
                case FalconerState.Idle:
                    {
                        //Move To Target
                        Vector2 VectorToTarget = Vector2.Lerp(center, this.targetPosition, 0.075f) - center;
                        // Moves 7.5% of the remaining distance each frame, capped at the Idle
                        // speed. For example, 200 px away gives a 15 px step, while 400 px gives
                        // 30, which is capped to 20 with the first table entry.
                        if (VectorToTarget.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveSpeed))
                        {
                            VectorToTarget = MIRIZOUtility.SafeNormalize(VectorToTarget) * MIRIZODifficultyEngine.GetValue(_idleMoveSpeed);
                        }
                        center += VectorToTarget * MIRIZOTimeEngine.TimeSpeed;
                        //Generate New Position
                        Vector2 disToTarget = center - this.targetPosition;
                        // Picks a fresh target once within 8 px (scaled by TimeSpeed), so the boss
                        // keeps drifting inside its edge band.
                        if (disToTarget.Length() < 8 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            getNewTargetPosition();
                        }
                        // Entry step. It clears leftover velocity, such as from a Charge, and
                        // picks a target on the boss's current side. After a Charge that side is
                        // the one it flew out of.
                        if (attackPhase == 0)
                        {
                            Velocity = Vector2.Zero;
                            getNewTargetPosition();
                            squawkTimer = 0;
                            attackPhase++;
                            attackTimer = 0;
                        }
                        else if (attackPhase == 1)
                        {
                            // Held at 250 every frame until the boss is back inside the room's X
                            // range, so the first telegraph comes 250 ms after it re-enters.
                            shotTimer = 250;
                            //Reached Target
                            if (Center.X <= BossRoom_MaxX && Center.X >= BossRoom_MinX)
                            {
                                // Within the room horizontally, so shooting begins.
                                attackPhase++;
                                attackTimer = 0;
                            }
                        }
                        else
                        {
                            //After Windup
                            if (shotTimer >= 0)
                            {
                                ReflectType = ReflectType.Unreflectable;
                                shotTimer -= elapsedTimeMilliseconds;
                                // The moment the countdown crosses zero is the telegraph. The
                                // bullet colour is fixed, the warning particle and sound play, and
                                // a player whose reflect type matches is targeted.
                                if (shotTimer < 0)
                                {
                                    // With the difficulty's chance the colour opposite the
                                    // player's is chosen, otherwise the matching colour.
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        bulletColour = DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }
                                    else
                                    {
                                        bulletColour = DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    }
                                    ReflectType = bulletColour;
                                    makeParticle_ReflectWarning(Center + new Vector2(0, -8) * 1 * 4, 2, ReflectType);
                                    MIRIZOAudioEngine.PlaySound("Red Sprite Warning Blink", Center, 1f, -99f, true);
                                    GetNewPlayerTarget_MatchingReflectType(ReflectType);
                                }
                            }
                            else
                            {
                                shotTimer -= elapsedTimeMilliseconds;
                                // While negative, shotTimer counts down toward -cooldown. For
                                // example, with a 1000 ms cooldown the shot fires 1000 ms after
                                // the telegraph.
                                if (shotTimer <= -MIRIZODifficultyEngine.GetValue(_idleShotCooldown))
                                {
                                    Enemy.FireBullet(muzzlePosition + muzzleDirection * 16 * 4, muzzlePosition + muzzleDirection * 128 * 4, true, MIRIZODifficultyEngine.GetValue(_idleShotSpeed), BulletStyle.Ball256, bulletColour, 0, "Red Sprite Shoot", true);
                                    Game1.Camera.Shake(22, 0.925f);
                                    // Sets a new positive wait below the variance limit, which
                                    // sends the next frames back into the telegraph branch. A draw
                                    // of 0 telegraphs on the very next frame.
                                    shotTimer = Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_idleShotCooldownVariance));
                                }
                            }
                            attackTimer += elapsedTimeMilliseconds;
                            // Leaves Idle only when the duration has passed and shotTimer is
                            // positive, which is the gap just after a shot. A telegraphed shot is
                            // therefore never abandoned.
                            if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleDuration) && shotTimer > 0)
                            {
                                ReflectType = ReflectType.Unreflectable;
                                // The boss is made unreflectable before it switches to an attack.
                                BossState = GetRandomBossState(1, 3, false);
                            }
                        }
                    }
                    break;
                //-Swoop-
                case FalconerState.Swoop:
                    // Centre of the swoop ellipse: the room's centre line, 40% of the way down.
                    Vector2 c = new Vector2(BossRoom_CenterX, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.40f));
                    // The vertical radius is 90% of the distance from that centre to the room
                    // floor.
                    float h = (BossRoom_MaxY - c.Y) * 0.9f;
                    // Horizontal radius is 1.5 times the vertical one. Rotating (0, -h) by angle θ
                    // gives (h·sinθ, −h·cosθ), so 270° lands at c + (−1.5h, 0) on the left.
                    Vector2 stretch = new Vector2(1.5f, 1);
                    //Set Up
                    if (attackPhase == 0)
                    {
                        // The boss starts at the ellipse end on its own side: 270° with sign -1 on
                        // the left, 90° with sign +1 on the right.
                        if (IsOnLeftSide)
                        {
                            shotTimer = MIRIZODifficultyEngine.GetValue(_swoopMaxDegrees);
                            shotCounter = -1;
                        }
                        else
                        {
                            shotTimer = MIRIZODifficultyEngine.GetValue(_swoopMinDegrees);
                            shotCounter = 1;
                        }
                        // Point on the ellipse at the starting angle. The fly-up and stabilize
                        // phases move there.
                        targetPosition = c + Vector2.Transform(new Vector2(0, -h), Matrix.CreateRotationZ(MathHelper.ToRadians(shotTimer))) * stretch;
                        attackPhase++;
                        attackTimer = 0;
                    }
                    //Fly Up
                    else if (attackPhase == 1)
                    {
                        Vector2 VectorToTarget = Vector2.Lerp(center, this.targetPosition, 0.08f) - center;
                        // The approach moves 8% of the distance per frame, capped at 30 px, while
                        // the shake builds by 2 per frame up to 20.
                        if (VectorToTarget.Length() > 30)
                        {
                            VectorToTarget = MIRIZOUtility.SafeNormalize(VectorToTarget) * 30;
                        }
                        center += VectorToTarget * MIRIZOTimeEngine.TimeSpeed;
                        ShakeIntensity = MathHelper.Clamp(ShakeIntensity + (2 * MIRIZOTimeEngine.TimeSpeed), 0, 20);

                        //Advance If Close Enough
                        Vector2 diff = center - this.targetPosition;
                        // A loose 64 px threshold ends the fly-up. The stabilize phase then closes
                        // the rest.
                        if (diff.Length() < 64 * MIRIZOTimeEngine.TimeSpeed)
                        {
                            MIRIZOAudioEngine.PlaySound("Red Sprite Switch Sides Yell", Vector2.Lerp(Center, Game1.Camera.Center, 0.3f), 1f, -99f, false);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //Stabilize
                    else if (attackPhase == 2)
                    {
                        Vector2 VectorToTarget = Vector2.Lerp(center, this.targetPosition, 0.08f) - center;
                        if (VectorToTarget.Length() > 30)
                        {
                            VectorToTarget = MIRIZOUtility.SafeNormalize(VectorToTarget) * 30;
                        }
                        center += VectorToTarget * MIRIZOTimeEngine.TimeSpeed;
                        ShakeIntensity = MathHelper.Clamp(ShakeIntensity + (2 * MIRIZOTimeEngine.TimeSpeed), 0, 20);

                        //Snap To Target
                        Vector2 diff = center - this.targetPosition;
                        // Snaps to the target once within 1 px, so the eased approach does not
                        // creep forever.
                        if (diff.Length() < 1)
                        {
                            center = this.targetPosition;
                        }

                        //Timer
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_swoopWarmup))
                        {
                            // Forces the exact ellipse point, so the first swoop frame does not
                            // jump.
                            center = this.targetPosition;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //NOTE: shotTimer is being repurposed here to store the angle of rotation.
                    //Swoop
                    else if (attackPhase == 3)
                    {
                        // Wind-up, a 10° pull-back past the start: to 80° when starting from the
                        // right or 280° from the left, before the long sweep.
                        float targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMinDegrees) - 10;
                        if (shotCounter < 0)
                        {
                            targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMaxDegrees) + 10;
                        }
                        //Extra safety clamp.
                        //Just make sure this doesn't spiral out of control.
                        shotTimer += MathHelper.Clamp((MathHelper.Lerp(shotTimer, targetAngleFinale, 0.05f * MIRIZOTimeEngine.TimeSpeed) - shotTimer),
                                            -MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees), MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees));

                        // Position is set straight from the angle, with no velocity, so the boss
                        // stays exactly on the ellipse.
                        center = (c + Vector2.Transform(new Vector2(0, -h), Matrix.CreateRotationZ(MathHelper.ToRadians(shotTimer))) * stretch);

                        // Counts as arrived within 2°, because the eased step shrinks near the
                        // target and would take a long time to close the last degrees.
                        if (Math.Abs(shotTimer - targetAngleFinale) < 2)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // Main sweep to the opposite end through 180°, which is the bottom of the
                        // ellipse: 90° to 270° from the right, or 270° to 90° from the left.
                        float targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMaxDegrees);
                        if (shotCounter < 0)
                        {
                            targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMinDegrees);
                        }
                        // Each frame the step is 5% of the remaining angle, clamped to the speed.
                        // For example, 180° remaining gives 9°, clamped to 1.6°, and the steps
                        // only ease below 1.6° once about 32° remain.
                        shotTimer += MathHelper.Clamp((MathHelper.Lerp(shotTimer, targetAngleFinale, 0.05f * MIRIZOTimeEngine.TimeSpeed) - shotTimer), -MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees), MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees));

                        center = (c + Vector2.Transform(new Vector2(0, -h), Matrix.CreateRotationZ(MathHelper.ToRadians(shotTimer))) * stretch);

                        if (Math.Abs(shotTimer - targetAngleFinale) < 2)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //Wait
                    else
                    {
                        // Cooldown. The switch to Idle happens first, but this frame still
                        // finishes the easing below.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_swoopCooldown))
                        {
                            BossState = FalconerState.Idle;
                        }
                        // The angle keeps settling toward the sweep's end during the cooldown, so
                        // the remaining under-2° gap closes smoothly.
                        float targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMaxDegrees);
                        if (shotCounter < 0)
                        {
                            targetAngleFinale = MIRIZODifficultyEngine.GetValue(_swoopMinDegrees);
                        }
                        shotTimer += MathHelper.Clamp((MathHelper.Lerp(shotTimer, targetAngleFinale, 0.05f * MIRIZOTimeEngine.TimeSpeed) - shotTimer), -MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees), MIRIZODifficultyEngine.GetValue(_swoopMoveSpeedDegrees));

                        center = (c + Vector2.Transform(new Vector2(0, -h), Matrix.CreateRotationZ(MathHelper.ToRadians(shotTimer))) * stretch);
                    }

                    break;
                //-Charge-
                case FalconerState.Charge:
                    //Get New Target Position
                    if (attackPhase == 0)
                    {
                        // The player is picked only on the first frame. Setting attackTimer to 1
                        // keeps this from running again while the timer counts up.
                        if (attackTimer <= 0)
                        {
                            GetNewPlayerTarget();
                            attackTimer = 1;
                        }
                        // The charge starts from 10% or 90% across the room, on the boss's current
                        // side.
                        if (IsOnLeftSide) { targetPosition.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.10f); }
                        else { targetPosition.X = MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.90f); }
                        // Follows the player's height, but no higher than 25% of the way down the
                        // room and no lower than the floor.
                        targetPosition.Y = MathHelper.Clamp(this.PlayerTarget.Center.Y, MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.25f), BossRoom_MaxY);
                        //Get VelocityToTarget
                        Vector2 VectorToTarget = Vector2.Lerp(center, this.targetPosition, 0.05f) - center;
                        if (VectorToTarget.Length() > MIRIZODifficultyEngine.GetValue(_idleMoveSpeed))
                        {
                            VectorToTarget = MIRIZOUtility.SafeNormalize(VectorToTarget) * MIRIZODifficultyEngine.GetValue(_idleMoveSpeed);
                        }
                        center += VectorToTarget * MIRIZOTimeEngine.TimeSpeed;

                        //Logic
                        ShakeIntensity = MathHelper.Lerp(0, 3 * 8, attackTimer / MIRIZODifficultyEngine.GetValue(_chargeWarmup));
                        // Shake rises from 0 to 24 as attackTimer moves through the warmup, so it
                        // grows as the charge gets close.
                        attackTimer += elapsedTimeMilliseconds;
                        // The warmup is over, so the next frame sets the kick velocity.
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_chargeWarmup))
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //Kick_Phase_Variables
                    else if (attackPhase == 1)
                    {
                        //Kickstart Movement to the Left (Towards Player)
                        if (IsOnLeftSide) { velocity.X = -15 * 2; }
                        //Kickstart Movement to the Right (Towards Player)
                        else { velocity.X = 15 * 2; }
                        // The kick above sets 30 px of velocity away from the centre: negative X
                        // on the left side, positive on the right.
                        MIRIZOAudioEngine.PlaySound("Red Sprite Charge Attack", Center, 1f, -99f, true);
                        attackPhase++;
                        attackTimer = 0;
                    }
                    //While_Charging_Towards_Target/Back_To_Center
                    else if (attackPhase == 2)
                    {
                        //Accelerante To The Center
                        if (IsOnLeftSide) { velocity.X += MIRIZODifficultyEngine.GetValue(_chargeAccelSpeed) * MIRIZOTimeEngine.TimeSpeed; }
                        //Accelerate Towards The Center
                        else { velocity.X -= MIRIZODifficultyEngine.GetValue(_chargeAccelSpeed) * MIRIZOTimeEngine.TimeSpeed; }
                        //Cap Movement.
                        if (Math.Abs(Velocity.X) > MIRIZODifficultyEngine.GetValue(_chargeSpeed))
                        {
                            // The cap rescales the whole velocity. On the first frame of this
                            // phase, the −30 kick plus 1.5 acceleration is −28.5, which is
                            // rescaled to the charge speed (20 with the first entry). The kick is
                            // then slowed and reversed toward the centre.
                            Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MIRIZODifficultyEngine.GetValue(_chargeSpeed);
                        }
                        //When_Reaching_Center…
                        if (Math.Abs(center.X - BossRoom_CenterX) <= 128)
                        {
                            // Within 128 px of the centre line the velocity is set to full charge
                            // speed and kept, so the boss crosses the room.
                            Velocity = MIRIZOUtility.SafeNormalize(Velocity) * MIRIZODifficultyEngine.GetValue(_chargeSpeed);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //Wait_Until_Hiding_Off_Screen…
                    else if (attackPhase == 3)
                    {
                        // Waits until the boss is 320 px past either room edge. The next Idle then
                        // targets that far side and comes back in from it.
                        if (Center.X > BossRoom_MaxX + 320 || Center.X < BossRoom_MinX - 320)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    //Cooldown
                    else
                    {
                        // Stops the boss while it is off screen for the cooldown.
                        Velocity = Vector2.Zero;
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_chargeCooldown))
                        {
                            BossState = FalconerState.Idle;
                        }
                    }

                    break;
                //-Swarm-
                case FalconerState.Swarm:
                    // Cleared on every Swarm frame, so the manager's routine swarm update pauses
                    // for as long as this state lasts.
                    updateSwarm = false;
                    //Logic
                    if (attackPhase == 0)
                    {
                        // Warmup, then the first short squawk: 100 ms of the squawk frame, a sound
                        // and a camera shake.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_swarmWarmup))
                        {
                            squawkTimer = 100;
                            MIRIZOAudioEngine.PlaySound("Red Sprite BirdBoard Command Purplies", Center, 1f, -99f, false);
                            Game1.Camera.Shake(32, 0.95f);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        // Waits for the short squawk frame to end.
                        squawkTimer -= elapsedTimeMilliseconds;
                        if (squawkTimer <= 0)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        attackTimer += elapsedTimeMilliseconds;
                        // 225 ms after that, the long squawk starts and the command is sent.
                        if (attackTimer >= 1 * 225)
                        {
                            squawkTimer = MIRIZODifficultyEngine.GetValue(_swarmLongSquawkTime);
                            Game1.Camera.Shake(40, 0.975f);
                            // Every active swarm bird at least one tile above the room floor's
                            // limit is sent at the player. Birds lower than that are left alone.
                            foreach (E_Sky_Bird_Swarm entity in MIRIZOEntityEngine.FindAllActive<E_Sky_Bird_Swarm>())
                            {
                                if (entity.Center.Y < BossRoom_MaxY + Game1.TileSize)
                                {
                                    entity.SwarmPlayer();
                                }
                            }
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // The long squawk frame keeps counting down during the cooldown, so it
                        // ends even after the switch to Idle.
                        if (squawkTimer > 0)
                        {
                            squawkTimer -= elapsedTimeMilliseconds;
                        }
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer > MIRIZODifficultyEngine.GetValue(_swarmCooldown))
                        {
                            BossState = FalconerState.Idle;
                        }
                    }

                    break;

            }

            // base.Update runs after this state's movement, so the teleport below uses the final
            // position for this frame.
            base.Update(elapsedTimeMilliseconds);
            // Keeps the bird hitbox on the bird sprite's centre.
            hitboxBird.Teleport(birdPosition);
            //-Animation-
            animTimerRider += elapsedTimeMilliseconds;
            // The rider cycles through frames 0–4, one frame every 50 ms.
            if (animTimerRider >= 50)
            {
                animFrameRiderX++;
                if (animFrameRiderX > 4) { animFrameRiderX = 0; }
                animTimerRider = 0;
            }

            // Gun frames step back toward 0, one every 62 ms, and stop at 0.
            if (animFrameGunX > 0)
            {
                animTimerGun += elapsedTimeMilliseconds;
                if (animTimerGun >= 62)
                {
                    animFrameGunX--;
                    if (animFrameGunX < 0) { animFrameGunX = 0; }
                    animTimerGun = 0;
                }
            }
            //-Exhaust Trail-
            exhaustAnimTimer += elapsedTimeMilliseconds;
            // Three exhaust frames at 50 ms each. One fire trail particle is spawned per frame
            // step, mirrored with the sprite.
            if (exhaustAnimTimer >= 50)
            {
                exhaustFrameY++;
                if (exhaustFrameY > 2) { exhaustFrameY = 0; }
                // The 48 px back offset and the particle velocity are multiplied by
                // transformVector, so the trail stays behind the bird when it is flipped.
                MIRIZOParticleEngine.GetInstance().Make_FireTrail(exhaustPosition + new Vector2(-48, 0) * 1 * transformVector, MIRIZOUtility.GetRandomVector2(-110, -70) * transformVector * 1 * 24, true, true);
                exhaustAnimTimer = 0;
            }
        }//End of Update Method//

        //---Damage Methods---//
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            // Only resets the reflect type. base is not called.
            ReflectType = ReflectType.Unreflectable;
        }//End of WasReflect_Perfect Method//

        //---Auxillary---//
        //Muzzle
        float armRotation
        {
            // Angle of the unit vector from the boss's centre toward the targeted player. It is
            // shared by the muzzle and by the arm drawing.
            get
            {
                return MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(Center, PlayerTarget.Center));
            }
        }
        Vector2 muzzlePosition
        {
            get
            {
                // The muzzle is offset from the arm socket by the sprite offset (−8, −28), scaled
                // to world units by 4 and rotated with the arm.
                return armSocket + Vector2.Transform(new Vector2(-8, -28) * 1 * 4, Matrix.CreateRotationZ(armRotation));
            }
        }
        Vector2 muzzleDirection
        {
            get
            {
                // Unit vector (0, −1) rotated by the arm angle. Idle shots start 64 px along it
                // and aim through a point 512 px along it.
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(armRotation));
            }
        }
        //-Sprite_Effects-
        SpriteEffects spriteEffects
        {
            get
            {
                // On the left side the sprite flips only if the player is left of the boss's left
                // edge. On the right side it stays unflipped only if the player is right of its
                // right edge.
                if (IsOnLeftSide)
                {
                    if (PlayerTarget.Center.X < MinX) { return SpriteEffects.FlipHorizontally; }
                    else { return SpriteEffects.None; }
                }
                else
                {
                    if (PlayerTarget.Center.X > MaxX) { return SpriteEffects.None; }
                    else { return SpriteEffects.FlipHorizontally; }
                }
            }
        }
        //-Transform-
        Vector2 transformVector
        {
            get
            {
                // Multiplying an offset by (−1, 1) mirrors it horizontally to match a flipped
                // sprite.
                if (spriteEffects == SpriteEffects.None) { return Vector2.One; }
                else { return new Vector2(-1, 1); }
            }
        }
        //-Arm Offset-
        Vector2 armSocket
        {
            get
            {
                Vector2 offset = new Vector2(0, 0);
                // These offsets use integer arithmetic. 6 / 2 is 3, 6 / 6 is 1 and −1 / 4 is 0, so
                // frame 3 gives (1, 0), which becomes (4, 0) after scaling.
                if (animFrameRiderX == 0) { offset = new Vector2(1 * 6 / 2, 0); }
                else if (animFrameRiderX == 1) { offset = new Vector2(6 / 2, -1); }
                else if (animFrameRiderX == 2) { offset = new Vector2(2, -1); }
                else if (animFrameRiderX == 3) { offset = new Vector2(6 / 6, (-1 / 4)); }
                else { offset = new Vector2(2, 0); }
                // Sprite-pixel offsets are scaled by 4, the draw scale, and mirrored before being
                // added to the centre.
                return Center + (offset * 1 * 4 * transformVector);
            }
        }
        //-Bird Data-
        Vector2 birdPosition
        {
            get
            {
                // The bird sits 92 px below the rider's centre, both for drawing and for its
                // hitbox.
                return new Vector2(Center.X, Center.Y + 92);
            }
        }
        int birdFrameX
        {
            get
            {
                // The squawk frame, 3, wins over the motion frames.
                if (squawkTimer > 0)
                {
                    return 3;
                }
                // The movement since the start of Update is divided by TimeSpeed to get per-frame
                // motion. At TimeSpeed 1, a change of −10 in Y gives frame 0, +10 gives 2, and
                // anything between −8 and 8 gives 1.
                Vector2 diff = (center - lastPosition) / MIRIZOTimeEngine.TimeSpeed;
                if (diff.Y <= -8)
                {
                    return 0;
                }
                else if (diff.Y >= 8)
                {
                    return 2;
                }
                return 1;
            }
        }
        Vector2 exhaustPosition
        {
            get
            {
                Vector2 exhaustOffset = Vector2.Zero;
                // The exhaust anchor shifts with the bird frame: frames 0 and 2 have their own
                // offsets, and frames 1 and 3 share one.
                if (birdFrameX == 0)
                {
                    exhaustOffset = new Vector2(-15, 5) * 4;
                }
                else if (birdFrameX == 2)
                {
                    exhaustOffset = new Vector2(-15, -4) * 4;
                }
                else
                {
                    exhaustOffset = new Vector2(-18, 3) * 4;
                }
                // The offset is mirrored along with the sprite.
                return birdPosition + (exhaustOffset * 1 * transformVector);
            }
        }

        //---Draw---//
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Later draws appear on top. The order is exhaust, bird, arm and arm tint, then rider
            // and rider tint. Each is drawn at 4x scale around its frame's centre, with shake and
            // flinch added.
            spriteBatch.Draw(spriteSheet, exhaustPosition + ShakeVector + FlinchVector, new Rectangle(200, exhaustFrameY * 28, 72, 28), Color.White, 0, new Vector2(1 * 36, 1 * 14), 4, spriteEffects, 0);

            spriteBatch.Draw(spriteSheet, birdPosition + ShakeVector + FlinchVector, new Rectangle(birdFrameX * 88, 86, 88, 38), Color.White, 0, new Vector2(1 * (88 * 1 / 2), (38 * 1 / 2)), 4, spriteEffects, 0);
            // The arm is drawn rotated by armRotation around an origin near the bottom of its
            // 48×32 frame, at the arm socket.
            spriteBatch.Draw(spriteSheet, armSocket + ShakeVector + FlinchVector, new Rectangle(animFrameGunX * (1 * 48), 1 * 54, (1 * 48), 1 * 32), Color.White, armRotation, new Vector2(1 * 24, 1 * 29), 4, spriteEffects, 0);
            // Tinted overlay of the same arm frame. Its source column is shifted by
            // ReflectTextureOffset in 200 px blocks and it is coloured with ReflectColour.
            spriteBatch.Draw(spriteSheet, armSocket + ShakeVector + FlinchVector, new Rectangle(ReflectTextureOffset * 200 + animFrameGunX * (48 * 1), 1 * 256, (1 * 48), 1 * 32), ReflectColour, armRotation, new Vector2(1 * 24, 1 * 29), 4, spriteEffects, 0);

            // The rider frame is 40×54 and chosen by animFrameRiderX. Its tinted overlay follows,
            // using the same column shift as the arm.
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(animFrameRiderX * (1 * 40), 0, (1 * 40), 1 * 54), Color.White, 0, new Vector2(1 * 20, 1 * 27), 4, spriteEffects, 0);
            spriteBatch.Draw(spriteSheet, Center + ShakeVector + FlinchVector, new Rectangle(ReflectTextureOffset * 200 + animFrameRiderX * (1 * 40), 1 * 202, (1 * 40), 1 * 54), ReflectColour, 0, new Vector2(1 * 20, 1 * 27), 4, spriteEffects, 0);


            base.Draw(spriteBatch);
            // The bird hitbox is drawn only when the cheat flag for drawing hitboxes is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hitboxBird.Draw(spriteBatch);
            }
        }//End of Draw Method//

        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            // The hit sound plays before the base damage handling.
            MIRIZOAudioEngine.PlaySound("Red Sprite Get Hit", Center, 1f, -99f, false);
            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        protected override void die(bool killedByPlayer = true)
        {
            // The jet loop is silenced rather than stopped.
            loopingCue_jet.Volume = 0f;
            // Every active swarm bird is removed together with the boss.
            foreach (E_Sky_Bird_Swarm entity in MIRIZOEntityEngine.FindAllActive<E_Sky_Bird_Swarm>())
            {
                entity.KillMe();
            }
            DismissEnemyBullets();
            // The death bullet burst happens only on a player kill.
            if (killedByPlayer)
            {
                fireDeathBullets(DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            // The outro entity appears at the boss's centre and gets the same room bounds, before
            // base.die runs.
            B_RedSprite_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_RedSprite_Outro>(center, Vector2.Zero);
            outro.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            base.die(killedByPlayer);
        }
    }
}
