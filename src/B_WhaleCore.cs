/*
 * Drives a large screen-crossing boss through a two-stage attack cycle. From Idle it picks a
 * take-off attack (rush, bomb run or laser sweep), then a follow-up (a short pause, pistol fly-bys
 * or a background attack), then returns to Idle. Each state steps through numbered phases with
 * attackTimer, and attackPhase and attackTimer are reset whenever the state changes. Every visible
 * part, hitbox and spawn point comes from drawOrigin through a scaled, mirrored and rotated local
 * offset. Initialize must run before Update, Draw, Activate or Deactivate, because it creates the
 * hitboxes, the laser entity and the thruster loop those methods use.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Bleed_II
{
    /// <summary>
    /// Boss subclass. Update runs the attack state machine and then moves the animation state and
    /// hitboxes to the new pose, and Draw layers the part sprites from a single sprite sheet.
    /// </summary>
    public class B_WhaleCore : Boss
    {
        /// <summary>
        /// These public static four-entry tables are read through MIRIZODifficultyEngine.GetValue
        /// like the instance tables below, but being static they can be read without a B_WhaleCore
        /// instance.
        /// </summary>
        public static int[] _preBossLaserEvery = new int[] { 999999, 2400, 2200, 2000 };
        public static int[] _preBossLaserWarmup = new int[] { 1000, 900, 750, 600 };
        public static float[] _preBossLaserSweepSpeedDeg = new float[] { 1, 1.2f, 1.4f, 1.6f };
        public static int[] _preBossMissileCooldown = new int[] { 350, 300, 250, 200 };
        public static int[] _preBossMissileCooldownVar = new int[] { 150, 125, 110, 100 };
        /// <summary>
        /// Missile stat tables; launchMissiles only places and reflect-tags each missile, so the
        /// missile's own speed and health come from outside this class's Update.
        /// </summary>
        public static int[] _missileHealth = new int[] { 24, 48, 60, 75 };
        public static int[] _missileSpeedX = new int[] { 12, 13, 15, 18 };
        public static int[] _missileSpeedY = new int[] { 2, 2, 2, 2 };

        /// <summary>
        /// Bomb tables for the bombs dropped during TakeOff_Bombs; the bombs are spawned here but
        /// their explosions are handled by the bomb entity.
        /// </summary>
        public static int[] _bombExplodeDelay = new int[] { 1000, 900, 750, 600 };
        public static int[] _bombExplosionCount = new int[] { 4, 5, 5, 6 };

        /// <summary>
        /// Background-attack tables; FollowUp_Background only spawns B_WhaleCore_BGAttack and waits
        /// for it and its missiles to finish.
        /// </summary>
        public static int[] _bgAttackMissileCount = new int[] { 10, 12, 14, 18 };
        public static int[] _bgAttackMissileExplodeDelay = new int[] { 750, 500, 350, 150 };


        /// <summary>
        /// The chosen entry is multiplied by BossHealthModifier before becoming maxHealth, in both
        /// the constructor and Initialize.
        /// </summary>
        int[] _health = new int[] { 3250, 3500, 3750, 4000 };
        int[] _damage = new int[] { 10, 10, 10, 10 };

        /// <summary>
        /// Milliseconds the boss stays parked out of view while the camera shake ramps up, before
        /// it reappears at the start of Idle.
        /// </summary>
        int[] _idleWarning = new int[] { 400, 300, 200, 100 };
        int[] _idleMissileCooldown = new int[] { 400, 350, 300, 250 };
        int[] _idleMissileCooldownVariance = new int[] { 250, 200, 160, 125 };
        /// <summary>
        /// A value above zero turns on reflect-tagging; with 1, the counter reset in launchMissiles
        /// to 0, -1 or -2 makes every first to third missile reflectable.
        /// </summary>
        int[] _idleMissileReflectableEvery = new int[] { 1, 1, 1, 1 };
        /// <summary>
        /// Milliseconds spent in the final Idle patrol phase before a take-off attack is chosen.
        /// </summary>
        int[] _idleDuration = new int[] { 3000, 2800, 2600, 2500 };

        /// <summary>
        /// When true, the take-off states keep calling launchMissiles during their climb and
        /// warning phases.
        /// </summary>
        bool[] _takeOffFireMissiles = new bool[] { false, false, true, true };
        /// <summary>
        /// Rush warning in milliseconds; the shake on both the boss and the camera ramps linearly
        /// over this time.
        /// </summary>
        int[] _rushWarning = new int[] { 1000, 800, 450, 150 };
        /// <summary>
        /// Cap on the signed per-frame horizontal speed during the rush; the speed ramps up by
        /// _rushAccel each frame. For example, accel 2 and cap 110 reach full speed after 55 frames
        /// at TimeSpeed 1.
        /// </summary>
        int[] _rushSpeed = new int[] { 100, 110, 120, 130 };
        float[] _rushAccel = new float[] { 1.75f, 2, 2.25f, 2.5f };
        int[] _rushCooldown = new int[] { 500, 400, 300, 200 };

        /// <summary>
        /// Bomb-run tables: the warning length, and the speed cap and acceleration used the same
        /// way as in the rush.
        /// </summary>
        int[] _bombTakeOffWarning = new int[] { 1000, 800, 600, 400 };
        int[] _bombTakeOffSpeed = new int[] { 40, 40, 40, 40 };
        float[] _bombTakeOffAccel = new float[] { 1, 1.25f, 1.5f, 2 };
        /// <summary>
        /// Distance in pixels of horizontal travel between bomb drops, not a time; shotTimer is
        /// reduced by the distance moved each frame.
        /// </summary>
        int[] _bombDropEvery = new int[] { 800, 700, 600, 500 };
        int[] _bombTakeOffCooldown = new int[] { 500, 400, 250, 150 };

        /// <summary>
        /// Laser-run tables. The warning is also handed to laser.Fire, and the speed and
        /// acceleration work as in the rush.
        /// </summary>
        int[] _laserTakeOffWarning = new int[] { 800, 700, 550, 350 };
        int[] _laserTakeOffSpeed = new int[] { 40, 42, 46, 50 };
        float[] _laserTakeOffAccel = new float[] { 0.75f, 0.8f, 0.9f, 1 };
        /// <summary>
        /// Distance from the far room edge at which the firing laser is stopped, so a strip of that
        /// width along the far wall never gets swept.
        /// </summary>
        int[] _laserSafeZoneSize = new int[] { 700, 625, 550, 450 };
        int[] _laserTakeOffCooldown = new int[] { 500, 400, 250, 150 };

        /// <summary>
        /// Milliseconds FollowUp_None waits out of view before returning to Idle.
        /// </summary>
        int[] _noFollowUpDuration = new int[] { 500, 400, 300, 200 };

        /// <summary>
        /// Base number of pistol passes; a random 0 or 1 is added when the follow-up starts.
        /// </summary>
        int[] _pistolsFlyByCount = new int[] { 1, 1, 2, 2 };
        int[] _pistolsFlyByWarning = new int[] { 600, 500, 350, 100 };
        int[] _pistolsFlyBySpeed = new int[] { 40, 44, 48, 50 };
        int[] _pistolsBulletSpeed = new int[] { 9, 10, 11, 12 };
        int[] _pistolsBulletCooldown = new int[] { 200, 160, 120, 80 };
        int[] _pistolsBulletCooldownVariance = new int[] { 150, 130, 110, 50 };
        int[] _pistolsTimeBetweenFlyBys = new int[] { 250, 200, 100, 50 };
        /// <summary>
        /// Pistol pass timings: the warning before each pass, the pause between passes and the
        /// final cooldown, all in milliseconds.
        /// </summary>
        int[] _pistolsFlyByCooldown = new int[] { 500, 400, 300, 150 };


        /// <summary>
        /// Pause after the background attack ends before returning to Idle.
        /// </summary>
        int[] _bgAttackCooldown = new int[] { 500, 400, 300, 200 };

        /// <summary>
        /// Single texture that every part and animation frame is cut from; it is loaded in
        /// loadContent.
        /// </summary>
        private Texture2D spriteSheet;
        /// <summary>
        /// offsetVector is a slow wiggle added to drawOrigin. It eases toward targetOffsetVector,
        /// which is re-rolled once the wiggle comes within 12 pixels of it.
        /// </summary>
        Vector2 offsetVector = Vector2.Zero, targetOffsetVector = Vector2.Zero;
        /// <summary>
        /// Hull rotation, applied to every part offset and to most sprites; all position properties
        /// rotate their local offset by it.
        /// </summary>
        float rotationRad = MathHelper.ToRadians(0);
        bool isFacingRight = true;

        /// <summary>
        /// Smoothed aim direction of the pilot's arm toward the player target, recomputed each
        /// Update and used for pistol shots and head and arm frames.
        /// </summary>
        Vector2 rival_armDirectionVector = Vector2.Zero;

        /// <summary>
        /// Backing field for BossState; write through the property so that attackPhase and
        /// attackTimer reset on a change.
        /// </summary>
        private WhaleCoreState bossState;
        /// <summary>
        /// The numeric order matters: 1 to 3 are the take-off attacks and 4 to 6 the follow-ups,
        /// and the random pickers draw integers from those ranges and cast them back.
        /// </summary>
        private enum WhaleCoreState
        {
            Idle,
            TakeOff_Rush,
            TakeOff_Bombs,
            TakeOff_Laser,
            FollowUp_None,
            FollowUp_Pistols,
            FollowUp_Background
        }

        /// <summary>
        /// Milliseconds spent in the current phase. In the three take-off attack phases it is
        /// reused as the signed horizontal speed in pixels per frame.
        /// </summary>
        float attackTimer = 0;
        /// <summary>
        /// Step index inside the current state. Each state's else branch is its last phase, so any
        /// value past the named ones lands there.
        /// </summary>
        int attackPhase = 0;

        /// <summary>
        /// Hides the base BossState with the local enum type.
        /// </summary>
        private new WhaleCoreState BossState
        {
            get { return bossState; }
            set
            {
                // Resets only on a real change, so assigning the current state again keeps the
                // phase progress; Initialize and SetAnimations rely on this by setting attackPhase
                // and attackTimer themselves after assigning.
                if (bossState != value)
                {
                    attackTimer = 0;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }


        /// <summary>
        /// History of take-off picks: index 0 is the latest and index 1 the one before. Both start
        /// at 0 (Idle), which is outside the take-off range.
        /// </summary>
        int[] pastBossStates_TakeOff = new int[2];
        /// <summary>
        /// Returns the state picked twice in a row, or 0 otherwise. Since 0 is Idle, outside every
        /// range picked from, a 0 result never rejects a roll.
        /// </summary>
        private int StaleBossState_TakeOff
        {
            get
            {
                // For example, history {2, 2} makes 2 (TakeOff_Bombs) stale, while {2, 1} returns
                // 0.
                if (pastBossStates_TakeOff[0] == pastBossStates_TakeOff[1])
                {
                    return pastBossStates_TakeOff[0];
                }
                return 0;
            }
        }
        private WhaleCoreState LastBossState_TakeOff
        {
            get { return (WhaleCoreState)pastBossStates_TakeOff[0]; }
        }
        /// <summary>
        /// Draws a random state between minState and maxState inclusive, records it in the history
        /// and returns it.
        /// </summary>
        private WhaleCoreState GetRandomBossState_TakeOff(int minState, int maxState, bool allowRepeats)
        {
            WhaleCoreState newState = LastBossState_TakeOff;
            // With repeats allowed, a state may come up at most twice running, because rolls equal
            // to a twice-picked state are redrawn.
            if (allowRepeats == true)
            {
                // Random.Next excludes its upper bound, hence maxState + 1; with 1 and 3 this
                // yields 1, 2 or 3.
                newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                // This loop has no attempt limit, unlike the branch below.
                while ((int)newState == StaleBossState_TakeOff)
                {
                    newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                // Starting from the last pick guarantees at least one roll. Up to 32 rolls are
                // made until the result differs from the last pick; if every roll matches, the
                // last pick is kept.
                for (int x = 32; newState == LastBossState_TakeOff && x > 0; x--)
                {
                    newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            // Shifts the history so the new pick becomes the latest and the old latest becomes the
            // one before.
            pastBossStates_TakeOff[1] = pastBossStates_TakeOff[0];
            pastBossStates_TakeOff[0] = (int)newState;
            return newState;
        }
        /// <summary>
        /// Picks Rush, Bombs or Laser, never the same as the previous take-off unless 32 rolls all
        /// match it. Assigning BossState resets the phase and timer.
        /// </summary>
        private void selectNewAttack_TakeOff()
        {
            BossState = GetRandomBossState_TakeOff(1, 3, false);
        }


        /// <summary>
        /// Same history scheme as the take-off pair above, kept separately so the two stages don't
        /// affect each other's repeat checks.
        /// </summary>
        int[] pastBossStates_FollowUp = new int[2];
        /// <summary>
        /// Returns the follow-up state picked twice running, or 0 (Idle), which never matches a
        /// follow-up roll.
        /// </summary>
        private int StaleBossState_FollowUp
        {
            get
            {
                if (pastBossStates_FollowUp[0] == pastBossStates_FollowUp[1])
                {
                    return pastBossStates_FollowUp[0];
                }
                return 0;
            }
        }
        /// <summary>
        /// Most recent follow-up pick, used as the starting value and comparison in the no-repeat
        /// loop.
        /// </summary>
        private WhaleCoreState LastBossState_FollowUp
        {
            get { return (WhaleCoreState)pastBossStates_FollowUp[0]; }
        }
        /// <summary>
        /// Same algorithm as GetRandomBossState_TakeOff, applied to the follow-up history.
        /// </summary>
        private WhaleCoreState GetRandomBossState_FollowUp(int minState, int maxState, bool allowRepeats)
        {
            WhaleCoreState newState = LastBossState_FollowUp;
            if (allowRepeats == true)
            {
                newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)newState == StaleBossState_FollowUp)
                {
                    newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                for (int x = 32; newState == LastBossState_FollowUp && x > 0; x--)
                {
                    newState = (WhaleCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            pastBossStates_FollowUp[1] = pastBossStates_FollowUp[0];
            pastBossStates_FollowUp[0] = (int)newState;
            return newState;
        }
        /// <summary>
        /// Picks among FollowUp_None (4), FollowUp_Pistols (5) and FollowUp_Background (6),
        /// avoiding the previous follow-up.
        /// </summary>
        private void selectNewAttack_FollowUp()
        {
            BossState = GetRandomBossState_FollowUp(4, 6, false);
        }

        /*
         * SPECIFIC MEMBER VARIABLES
         */

        float jetParticleTimer = 0;

        /// <summary>
        /// Counts missiles toward the next reflectable one. It can be negative after a reset, which
        /// adds extra missiles before the next reflectable one.
        /// </summary>
        int missileCounter = 0;
        /// <summary>
        /// Accumulates milliseconds toward the missile cooldown. It is set negative after each
        /// launch so that the variance adds to the wait.
        /// </summary>
        float missileTimer = 0;

        /// <summary>
        /// Set to 1000 by a reflected-missile hit and counted down in Update; while it is positive
        /// the cockpit shows the Damaged animation.
        /// </summary>
        float damageAnimTimer = 0;

        /// <summary>
        /// Cockpit frame timer; frames advance each time it reaches 125 ms.
        /// </summary>
        float cockpit_animTimer = 0;
        int cockpit_animFrameX = 0, cockpit_animFrameY = 0;
        /// <summary>
        /// Chosen fresh each Update: reset to Idle, then overridden by damage and by some states.
        /// </summary>
        RivalCockpitAnimation cockpitAnimation = RivalCockpitAnimation.Idle;
        /// <summary>
        /// Row of the pilot head sprite, chosen from the arm direction each Update.
        /// </summary>
        int rival_headFrameY = 0;
        /// <summary>
        /// Recoil timer, set to 75 ms per pistol shot; while positive, rival_ArmFrameY uses the
        /// next row.
        /// </summary>
        float rival_armAnimTimer = 0;

        /// <summary>
        /// Values match the cockpit sprite rows only for Idle, Damaged and Laughing; Shooting uses
        /// row 3 and Fiddling picks rows at random.
        /// </summary>
        enum RivalCockpitAnimation
        {
            Idle = 0,
            Damaged = 1,
            Laughing = 2,
            Fiddling = 3,
            Shooting = 4
        }

        /// <summary>
        /// Missile Cannon Top Position
        /// </summary>
        private Vector2 missileCannonT_Position
        {
            get
            {
                // Every part position uses the same pipeline: a local sprite-pixel offset times
                // the draw scale of 4, X mirrored by transformVector, rotated by rotationRad, then
                // added to drawOrigin. Here (-214, -27) becomes (-856, -108), or (856, -108) when
                // facing left.
                return drawOrigin +
                    Vector2.Transform(new Vector2(-214, -27) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Missile Cannon Middle Position
        /// </summary>
        private Vector2 missileCannonM_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-214, -5) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Missile Cannon Bottom Position
        /// </summary>
        private Vector2 missileCannonB_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-214, 17) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// 0 gives the closed flap position and 1 the open one; nukeFlap_Position blends linearly
        /// between them.
        /// </summary>
        float nukeFlap_Lerp = 0;
        /// <summary>
        /// Cleared at the start of every Update and set only by TakeOff_Bombs, so the lower door
        /// sprite is drawn only during the bomb run.
        /// </summary>
        bool isLowerDoorOpen = false;

        /// <summary>
        /// Linear blend between the closed and open flap positions by nukeFlap_Lerp; the open spot
        /// is 8 local pixels (32 on screen) lower.
        /// </summary>
        private Vector2 nukeFlap_Position
        {
            get
            {
                return Vector2.Lerp(nukeFlap_Position_CLOSED, nukeFlap_Position_OPEN, nukeFlap_Lerp);
            }
        }

        private Vector2 nukeFlap_Position_CLOSED
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-18, -42) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }
        private Vector2 nukeFlap_Position_OPEN
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-18, -34) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Silo sprite anchor, between the flap's closed and open heights.
        /// </summary>
        private Vector2 nukeSilo_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-18, -37) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Bombs spawn 8 pixels above this point, and the bomb-drop sound plays here.
        /// </summary>
        private Vector2 lowerDoor_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(88, 67) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }


        /// <summary>
        /// The four jets sit on the same local row (y = 45) at different x offsets. Their hitboxes,
        /// flame sprites and exhaust particles all use these four positions.
        /// </summary>
        private Vector2 jetB_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-141, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        private Vector2 jetBM_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-89, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        private Vector2 jetFM_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-13, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        private Vector2 jetF_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(39, 45) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }


        /// <summary>
        /// Flame animation column, 0 to 2, stepped every 20 ms in Update.
        /// </summary>
        int jet_animFrameX = 0;
        float jet_animTimer = 0;
        /// <summary>
        /// Direction of the jet exhaust. At 180 degrees the (0, -1) reference vector turns to (0,
        /// 1), straight down; at 230 it points down and to the left, tilting the exhaust as if
        /// pushing right.
        /// </summary>
        float jet_rotationRad = MathHelper.ToRadians(180);

        /// <summary>
        /// The chassis hitbox is centred on the draw origin itself.
        /// </summary>
        private Vector2 chassis_Position
        {
            get
            {
                return drawOrigin;
            }
        }

        /// <summary>
        /// Undercarriage hitbox anchor, 36 local pixels below the origin.
        /// </summary>
        private Vector2 undercarriage_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(00, 36) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Flips hull-aligned sprites when facing left; the jet and laser cannon sprites pass None
        /// and rely on their own rotation instead.
        /// </summary>
        private SpriteEffects spriteEffects
        {
            get
            {
                if (isFacingRight == true)
                {
                    return SpriteEffects.None; // NOT flipped
                }
                return SpriteEffects.FlipHorizontally; // IS flipped
            }
        }

        /// <summary>
        /// Sum of the base class's shake and flinch offsets and the local wiggle. Because every
        /// part and hitbox is derived from it, shaking also moves the hitboxes.
        /// </summary>
        private Vector2 drawOrigin
        {
            get
            {
                // Center, ShakeVector and FlinchVector come from the base class and are not set in
                // this file.
                return Center + ShakeVector + FlinchVector + offsetVector;
            }
        }

        /// <summary>
        /// Multiplies local offsets so X is mirrored when the sprite is flipped, keeping part
        /// positions on the sprite's art when it faces left.
        /// </summary>
        private Vector2 transformVector
        {
            get
            {
                if (this.spriteEffects == SpriteEffects.FlipHorizontally)
                {
                    return new Vector2(-1, 1);
                }
                return new Vector2(1, 1);
            }
        }


        /// <summary>
        /// Cockpit sprite anchor; the pilot's head is drawn at the same point.
        /// </summary>
        private Vector2 cockpit_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(160, -10) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Same point as the cockpit, so the head overlays the cockpit sprite.
        /// </summary>
        private Vector2 rival_HeadPosition
        {
            get
            {
                return cockpit_Position;
            }
        }

        /// <summary>
        /// Shoulder point the arm sprite rotates around and the muzzle is measured from.
        /// </summary>
        private Vector2 rival_ArmPivot
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(158, -1) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Mirrors the arm sprite when it aims left so the gun stays on the correct side of the
        /// rotated sprite.
        /// </summary>
        private SpriteEffects rival_ArmSpriteEffects
        {
            get
            {
                if (rival_armDirectionVector.X < 0)
                {
                    return SpriteEffects.FlipHorizontally;
                }
                return SpriteEffects.None;
            }
        }

        /// <summary>
        /// 128 pixels along the normalised aim from the shoulder; pistol bullets leave from here.
        /// </summary>
        private Vector2 rival_MuzzlePosition
        {
            get
            {
                return rival_ArmPivot + (MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128);
            }
        }

        /// <summary>
        /// Chooses the arm sprite row from the aim direction, with an extra row for recoil.
        /// </summary>
        private int rival_ArmFrameY
        {
            get
            {
                int temp = 0;

                // Aims within 0.4 of vertical on X use the up (row 2) or down (row 4) rows; other
                // aims keep row 0. For example, (0.2, -0.98) gives 2, and 3 during the 75 ms
                // recoil.
                if (Math.Abs(rival_armDirectionVector.X) < 0.4f)
                {
                    if (rival_armDirectionVector.Y < 0)
                    {
                        temp = 2;
                    }
                    else
                    {
                        temp = 4;
                    }
                }

                // Recoil frames sit one row below each pose, so adding 1 picks the firing frame of
                // the same pose.
                if (rival_armAnimTimer > 0)
                {
                    temp += 1;
                }

                return temp;
            }
        }


        /// <summary>
        /// Laser cannon angle in degrees; 135 aims down-right and 225 down-left through
        /// Laser_DirectionVector.
        /// </summary>
        float laserCannon_RotationDeg = 135f;
        private float LaserCannon_RotationDeg
        {
            get
            {
                return laserCannon_RotationDeg;
            }
            // The setter wraps by a single step of 360, so -30 becomes 330. The take-off laser
            // code writes the field directly and bypasses this wrap.
            set
            {
                laserCannon_RotationDeg = value;
                if (laserCannon_RotationDeg < 0) { laserCannon_RotationDeg += 360; }
                if (laserCannon_RotationDeg > 360) { laserCannon_RotationDeg -= 360; }
            }
        }

        /// <summary>
        /// Radians form for the rotation matrix and for the cannon sprite.
        /// </summary>
        private float LaserCannon_RotationRad
        {
            get
            {
                return MathHelper.ToRadians(LaserCannon_RotationDeg);
            }
        }

        /// <summary>
        /// Pivot of the laser cannon on the hull.
        /// </summary>
        private Vector2 laser_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(95, 15) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        /// <summary>
        /// Rotates the up vector (0, -1) by the cannon angle: 180 gives (0, 1), straight down, and
        /// 135 gives about (0.71, 0.71), down-right.
        /// </summary>
        private Vector2 Laser_DirectionVector
        {
            get
            {
                return Vector2.Transform(
                    new Vector2(0, -1),
                    Matrix.CreateRotationZ(this.LaserCannon_RotationRad));
            }
        }

        /// <summary>
        /// The beam starts 112 pixels out from the cannon pivot, along the barrel.
        /// </summary>
        private Vector2 Laser_Origin
        {
            get
            {
                return this.laser_Position + (Laser_DirectionVector * 112);
            }
        }

        /// <summary>
        /// Anchors for the back and middle fins, which are drawn first so the hull covers them.
        /// </summary>
        private Vector2 finB_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-139, -52) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }

        private Vector2 finM_Position
        {
            get
            {
                return drawOrigin +
                    Vector2.Transform(new Vector2(-22, -61) * 4 * transformVector, Matrix.CreateRotationZ(rotationRad));
            }
        }


        /// <summary>
        /// Six hitboxes created in Initialize and moved to the part positions each Update; Activate
        /// and Deactivate switch them together with the boss.
        /// </summary>
        EnemyHitbox hb_chassis, hb_undercarriage;
        EnemyHitbox hb_jetB, hb_jetBM, hb_jetFM, hb_jetF;
        /// <summary>
        /// One laser entity is created in Initialize and reused for every laser run; it is killed
        /// in die.
        /// </summary>
        EnemyBullet_Laser laser;
        /// <summary>
        /// Thruster sound loop; its volume follows the boss speed each Update and is set to zero on
        /// death.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_thrusters;

        /// <summary>
        /// Shared by two states: in the bomb run shotTimer counts distance to the next bomb, and in
        /// the pistol follow-up shotCounter counts the remaining passes and shotTimer paces the
        /// shots.
        /// </summary>
        int shotCounter = 0;
        float shotTimer = 0;

        /// <summary>
        /// A bound 1500 pixels beyond each room edge. Attacks end once the boss crosses it, and
        /// reappearances are clamped to it.
        /// </summary>
        private int WHALE_CORE_OFFSCREEN_X_LEFT
        {
            get
            {
                return BossRoom_MinX - 1500;
            }
        }

        /// <summary>
        /// Right-hand counterpart; the room bounds come from SetBossRoomDimensions.
        /// </summary>
        private int WHALE_CORE_OFFSCREEN_X_RIGHT
        {
            get
            {
                return BossRoom_MaxX + 1500;
            }
        }

        /*
         * MAIN CODE
         */

        public B_WhaleCore()
        {
            // The base collision box is small; damage is taken through the six part hitboxes
            // created in Initialize.
            Width                     = 128;
            Height                    = 128;
           
            weight                    = 0;
           
            // Also computed again in Initialize, so difficulty settings at Initialize time are the
            // ones used.
            maxHealth                 = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage                    = MIRIZODifficultyEngine.GetValue(_damage);

            alwaysUpdate              = true;
            collidesWithEntities      = false;
            collidesWithTiles         = false;

            pointWorth                = Enemy.PointWorth_Boss;
        }
        /// <summary>
        /// Loads the sprite sheet before the base load runs.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_whaleCore");

            base.loadContent();
        }

        /// <summary>
        /// Switches the part hitboxes off together with the boss; these hitboxes only exist after
        /// Initialize.
        /// </summary>
        public override void Deactivate()
        {
            hb_jetB.Deactivate();
            hb_jetBM.Deactivate();
            hb_jetF.Deactivate();
            hb_jetFM.Deactivate();
            hb_chassis.Deactivate();
            hb_undercarriage.Deactivate();

            base.Deactivate();
        }

        /// <summary>
        /// Switches the part hitboxes back on together with the boss.
        /// </summary>
        public override void Activate()
        {
            hb_jetB.Activate();
            hb_jetBM.Activate();
            hb_jetF.Activate();
            hb_jetFM.Activate();
            hb_chassis.Activate();
            hb_undercarriage.Activate();

            base.Activate();
        }

        /// <summary>
        /// Parks the boss 5000 pixels left of the room, facing right, so the first Idle entrance
        /// starts from the left side.
        /// </summary>
        public override void SetBossRoomDimensions(int minX, int maxX, int minY, int maxY)
        {
            base.SetBossRoomDimensions(minX, maxX, minY, maxY);

            // Being left of the room centre, phase 0 of Idle then moves it to MinX - 8888 and
            // phase 1 clamps it to 1500 left of the room.
            center.X = BossRoom_MinX - 5000;
            isFacingRight = true;
        }

        /// <summary>
        /// Creates the entities and sound owned by this boss and resets the attack and animation
        /// state. It has to run before Update, Draw or the Activate and Deactivate pair.
        /// </summary>
        public override void Initialize()
        {
            // A looping cue starting at volume 0; Update sets its volume from the velocity each
            // frame.
            loopingCue_thrusters = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Jet loop", 1f, 0f);

            maxHealth        = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage           = MIRIZODifficultyEngine.GetValue(_damage);
            
            hb_jetB          = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hb_jetBM         = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hb_jetFM         = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            hb_jetF          = MIRIZOEntityEngine.Make_EnemyHitbox(128, 128, this, false);
            // Chassis and undercarriage are much wider than the jet boxes; all six are owned by
            // this boss and passed `this`.
            hb_chassis       = MIRIZOEntityEngine.Make_EnemyHitbox(1480, 300, this, false);
            hb_undercarriage = MIRIZOEntityEngine.Make_EnemyHitbox(1280, 128, this, false);
            
            // The laser is created at rest; TakeOff_Laser fires it and pushes its origin and
            // direction each frame.
            laser            = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Laser>(Vector2.Zero, Vector2.Zero);
            laser.SetAudio("Semi Core Lazer Load Loop", "Semi Core Lazer Shoot Loop", "Semi Core Lazer cool down loop");
            

            // The setter does not reset anything when the state is already Idle, so the phase and
            // timer are cleared explicitly below.
            BossState      = WhaleCoreState.Idle;
            
            // Idle starts at phase 0, the hidden warning phase.
            attackPhase    = 0;
            attackTimer    = 0;
            
            shotCounter    = 0;
            shotTimer      = 0;
            
            missileCounter = 0;
            missileTimer   = 0;
            
            isFacingRight  = true;

            damageAnimTimer = 0;

            base.Initialize();
        }

        /// <summary>
        /// Puts the boss straight into the Idle patrol phase at a given position and wiggle,
        /// skipping the entrance phases.
        /// </summary>
        public void SetAnimations(Vector2 center, Vector2 offsetVector, Vector2 targetOffsetVector)
        {
            BossState = WhaleCoreState.Idle;
            // Set after the state assignment because the setter leaves the phase alone when the
            // state is already Idle.
            attackPhase = 3;
            attackTimer = 0;

            this.center = center;
            this.offsetVector = offsetVector;
            this.targetOffsetVector = targetOffsetVector;
        }

        /// <summary>
        /// Each frame the order is: thruster audio, animation flags, the attack state machine,
        /// base.Update, animation timers, arm aim, wiggle, then the hitbox moves and particles.
        /// Running the hitbox moves last makes them match this frame's final pose.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            {
                // Thruster volume rises with speed, 5 per unit of velocity length.
                float volume = Velocity.Length() * 5;
                float pitch = 0.85f;
                float pitchJump = 15;
                // The sound is placed 30 percent of the way from the boss toward the camera
                // centre, so it stays audible while the boss is far away.
                loopingCue_thrusters.Update(Vector2.Lerp(this.Center, Game1.Camera.Center, 0.3f), volume, pitch, pitchJump);
            }

            #region Set Animations
            // Defaults for this frame; states that need other values set them again inside the
            // switch.
            cockpitAnimation = RivalCockpitAnimation.Idle;
            isLowerDoorOpen = false;

            // Damage overrides the default face, but states such as Bombs or Pistols assign
            // cockpitAnimation later and win over it.
            if (damageAnimTimer > 0)
            {
                damageAnimTimer -= elapsedTimeMilliseconds;
                cockpitAnimation = RivalCockpitAnimation.Damaged;
            }
            #endregion

            #region Attack AI
            // Each case reads attackPhase; phases move forward by incrementing it and resetting
            // attackTimer, and the last phase hands over to the next state.
            switch (BossState)
            {
                #region Idle
                case WhaleCoreState.Idle:
                    // Idle cruising height is 12 tiles above the room floor.
                    int idle_MinYPosition = BossRoom_MaxY - (12 * Game1.TileSize);

                    // Phase 0 keeps the boss parked 8888 pixels past the nearer room edge while
                    // camera shake builds up.
                    if (attackPhase == 0)
                    {
                        MIRIZOStyleEngine.Persist();

                        // The side is chosen from the current position, so the boss comes back on
                        // the side where it left.
                        if (this.Center.X > BossRoom_CenterX)
                        {
                            center.X = BossRoom_MaxX + 8888;
                        }
                        else
                        {
                            center.X = BossRoom_MinX - 8888;
                        }

                        // Shake grows linearly from 0 to 64 over the warning; with 400 ms, it is
                        // 32 at 200 ms.
                        float warningTimer = MIRIZODifficultyEngine.GetValue(_idleWarning);
                        attackTimer += elapsedTimeMilliseconds;

                        // The 0.95 argument is passed on to Camera.Shake unchanged.
                        Game1.Camera.Shake((attackTimer / warningTimer) * 64, 0.95f);

                        if(attackTimer >= warningTimer)
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        // Phase 1 takes a single frame: it snaps into the entry position and
                        // resets motion.
                        MIRIZOStyleEngine.Persist();

                        // The clamp pulls the boss from ±8888 back to 1500 beyond the room edge on
                        // the same side.
                        center.X = MathHelper.Clamp(
                            this.Center.X, 
                            WHALE_CORE_OFFSCREEN_X_LEFT, 
                            WHALE_CORE_OFFSCREEN_X_RIGHT);

                        // The boss faces the room interior: on the right half it faces left.
                        if(this.Center.X > BossRoom_CenterX)
                        {
                            isFacingRight = false;
                        }
                        else
                        {
                            isFacingRight = true;
                        }

                        center.Y = idle_MinYPosition;

                        Velocity = Vector2.Zero;

                        // The cannon is preset to aim down and forward, matching the facing.
                        if(isFacingRight == true)
                        {
                            LaserCannon_RotationDeg = 135;
                        }
                        else
                        {
                            LaserCannon_RotationDeg = 225;
                        }

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 2)
                    {
                        MIRIZOStyleEngine.Persist();

                        // Half the elapsed time is passed in, so missiles come at half rate while
                        // the boss flies in.
                        launchMissiles(elapsedTimeMilliseconds / 2);

                        int idle_CenterSpeed = 80;
                        int idle_CenterPosition = BossRoom_MinX + 100;
                        if (isFacingRight == false)
                        {
                            idle_CenterPosition = BossRoom_MaxX - 100;
                        }

                        // The boss moves 7.5 percent of the remaining distance per frame, capped
                        // at 80. From 1600 away the step is 120, capped to 80; at 400 away it is
                        // 30.
                        float distanceToCover = MathHelper.Lerp(this.Center.X, idle_CenterPosition, 0.075f) - this.Center.X;
                        float realDistanceToCover = MathHelper.Clamp(distanceToCover, -idle_CenterSpeed, idle_CenterSpeed);
                        center.X += (realDistanceToCover * MIRIZOTimeEngine.TimeSpeed);

                        // Jets tilt 50 degrees toward the motion at speeds of 24 or more per
                        // frame, and otherwise ease back to straight down.
                        float rotateTo = MathHelper.ToRadians(180);
                        if (realDistanceToCover >= 24)
                        {
                            rotateTo = MathHelper.ToRadians(230);
                        }
                        if (realDistanceToCover <= -24)
                        {
                            rotateTo = MathHelper.ToRadians(130);
                        }
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, rotateTo, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // Zeroed here but eased 4 percent toward the target later in this Update,
                        // which keeps the wiggle small during the approach.
                        offsetVector = Vector2.Zero; // wiggle goes to 0

                        // The arrival tolerance scales with TimeSpeed so fast time can't step past
                        // the target without triggering.
                        if (Math.Abs(this.Center.X - idle_CenterPosition) < (12 * MIRIZOTimeEngine.TimeSpeed))
                        {
                            // 9999 is above every cooldown entry, so the next launchMissiles call
                            // fires at once; a counter of 0 makes that missile reflectable when
                            // every-1 is selected.
                            missileTimer = 9999; // force a missile with the next update
                            missileCounter = 0; // force a reflectable missile
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Patrol phase: the boss follows a point 64 pixels inside the camera's
                        // view edge on its own side, so it stays on screen as the camera moves.
                        int idle_Path_MaxRotationSpeed = 24;
                        int idle_CenterPosition = Game1.Camera.ViewArea.Left + 64;
                        if (isFacingRight == false)
                        {
                            idle_CenterPosition = Game1.Camera.ViewArea.Right - 64;
                        }

                        // Easing is gentler here: 4 percent of the distance, capped at 24 pixels
                        // per frame.
                        float distanceToCover = MathHelper.Lerp(this.Center.X, idle_CenterPosition, 0.04f) - this.Center.X;
                        float realDistanceToCover = MathHelper.Clamp(distanceToCover, -idle_Path_MaxRotationSpeed, idle_Path_MaxRotationSpeed);
                        center.X += (realDistanceToCover * MIRIZOTimeEngine.TimeSpeed);
                        center.Y = idle_MinYPosition;

                        float rotateTo = MathHelper.ToRadians(180);
                        // Smaller jet tilts of ±30 degrees are used at a threshold of 7 pixels per
                        // frame.
                        if (realDistanceToCover >= 7)
                        {
                            rotateTo = MathHelper.ToRadians(210);
                        }
                        if (realDistanceToCover <= -7)
                        {
                            rotateTo = MathHelper.ToRadians(150);
                        }
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, rotateTo, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        // Missiles are launched at full rate during the patrol.
                        launchMissiles(elapsedTimeMilliseconds);

                        
                        // After the idle duration, the take-off pick changes the state and so
                        // resets the phase and timer.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_idleDuration))
                        {
                            selectNewAttack_TakeOff();
                        }
                    }

                    break;
                #endregion
                #region TakeOff_Rush
                // All three take-off states share this preamble: the wiggle decays 10 percent per
                // frame toward zero, and the jets tilt toward the travel direction.
                case WhaleCoreState.TakeOff_Rush:
                    // Damps the wiggle so the run follows a steady line.
                    offsetVector = Vector2.Lerp(
                        offsetVector,
                        Vector2.Zero,
                        0.1f * MIRIZOTimeEngine.TimeSpeed);

                    if (isFacingRight == true)
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(230), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(130), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // Rush height is 5 tiles above the floor, lower than the idle height.
                    int rush_YPosition = BossRoom_MaxY - (5 * Game1.TileSize);

                    // Phase 0 moves vertically at up to 12 pixels per frame, 15 percent of the
                    // gap, then snaps onto the rush height once within 4 scaled pixels.
                    if (attackPhase == 0)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        int takeOffSpeedY = 12;
                        // Clamped easing: large gaps move a fixed 12 per frame and small gaps
                        // close proportionally.
                        center.Y += MathHelper.Clamp(MathHelper.Lerp(this.Center.Y, rush_YPosition, 0.15f) - this.Center.Y, -takeOffSpeedY, takeOffSpeedY) * MIRIZOTimeEngine.TimeSpeed;

                        // The snap avoids an endless approach from proportional easing.
                        if (Math.Abs(this.Center.Y - rush_YPosition) < (4 * MIRIZOTimeEngine.TimeSpeed))
                        {
                            center.Y = rush_YPosition;

                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        // The boss's own shake ramps to 64 over the warning, alongside a camera
                        // shake from 0 to 24.
                        attackTimer += elapsedTimeMilliseconds;
                        ShakeIntensity = attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarning) * 64;

                        // MathHelper.Lerp does not clamp its amount, but the phase ends once the
                        // timer reaches the warning, so the ratio stays at or below 1 within this
                        // phase.
                        Game1.Camera.Shake(
                            MathHelper.Lerp(0, 24,
                            attackTimer / MIRIZODifficultyEngine.GetValue(_rushWarning)),
                            0.95f);

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushWarning))
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // From here attackTimer is the signed horizontal speed; it starts at 0
                        // because phase 1 reset it.
                        ShakeIntensity = 40;
                        Game1.Camera.Shake(40, 0.9f);

                        // Acceleration is negated when facing left, so speed builds toward the
                        // room interior.
                        float acceleratingRushSpeed = MIRIZODifficultyEngine.GetValue(_rushAccel);
                        if (isFacingRight == false)
                        {
                            acceleratingRushSpeed *= -1;
                        }
                        // Speed grows by the acceleration each frame, capped at ±_rushSpeed.
                        attackTimer = MathHelper.Clamp(attackTimer + (acceleratingRushSpeed * MIRIZOTimeEngine.TimeSpeed),
                                                       -MIRIZODifficultyEngine.GetValue(_rushSpeed),
                                                        MIRIZODifficultyEngine.GetValue(_rushSpeed));

                        // Position moves by the current speed.
                        center.X += attackTimer * MIRIZOTimeEngine.TimeSpeed;

                        // The run ends once the boss passes either bound 1500 beyond the room.
                        if (this.Center.X > WHALE_CORE_OFFSCREEN_X_RIGHT ||
                            this.Center.X < WHALE_CORE_OFFSCREEN_X_LEFT)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Phase 3 parks the boss out of view during the cooldown, then picks a
                        // follow-up.
                        MIRIZOStyleEngine.Persist();

                        if (this.Center.X > BossRoom_CenterX)
                        {
                            center.X = BossRoom_MaxX + 8888;
                        }
                        else
                        {
                            center.X = BossRoom_MinX - 8888;
                        }

                        // attackTimer is milliseconds again here; the previous phase reset it to
                        // 0.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_rushCooldown))
                        {
                            selectNewAttack_FollowUp();
                        }
                    }
                    break;
                #endregion
                #region TakeOff_Bombs
                // The bomb run shares the rush's preamble and speed scheme, but drops bombs by
                // distance travelled.
                case WhaleCoreState.TakeOff_Bombs:
                    offsetVector = Vector2.Lerp(
                        offsetVector,
                        Vector2.Zero,
                        0.1f * MIRIZOTimeEngine.TimeSpeed);

                    if (isFacingRight == true)
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(230), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(130), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // Set every frame of this state; the door and the laughing face are drawn only
                    // while this state runs.
                    isLowerDoorOpen = true;
                    cockpitAnimation = RivalCockpitAnimation.Laughing;

                    // Target X is 400 pixels beyond the starting edge, approached at up to 20 per
                    // frame during the climb and warning.
                    int bombs_CenterSpeed = 20;
                    int bombs_XPosition = BossRoom_MinX - 400;
                    if (isFacingRight == false)
                    {
                        bombs_XPosition = BossRoom_MaxX + 400;
                    }

                    // Bomb-run height is 40 percent of the way from the room top to the floor.
                    float bombs_YPosition = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.4f);

                    // The same climb as the rush, but also easing horizontally toward the start X.
                    if (attackPhase == 0)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        int takeOffSpeedY = 12;
                        center.Y += MathHelper.Clamp(MathHelper.Lerp(this.Center.Y, bombs_YPosition, 0.15f) - this.Center.Y, -takeOffSpeedY, takeOffSpeedY) * MIRIZOTimeEngine.TimeSpeed;

                        // Horizontal easing: 7.5 percent of the gap, capped at 20.
                        center.X += MathHelper.Clamp(MathHelper.Lerp(this.Center.X, bombs_XPosition, 0.075f) - this.Center.X, -bombs_CenterSpeed, bombs_CenterSpeed) * MIRIZOTimeEngine.TimeSpeed;
                        // Only the vertical arrival is checked; the horizontal easing carries on
                        // into phase 1.
                        if (Math.Abs(this.Center.Y - bombs_YPosition) < (4 * MIRIZOTimeEngine.TimeSpeed))
                        {
                            MIRIZOAudioEngine.PlaySound("Rival Laugh", this.Center);
                            center.Y = bombs_YPosition;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        center.X += MathHelper.Clamp(MathHelper.Lerp(this.Center.X, bombs_XPosition, 0.075f) - this.Center.X, -bombs_CenterSpeed, bombs_CenterSpeed) * MIRIZOTimeEngine.TimeSpeed;

                        attackTimer += elapsedTimeMilliseconds;
                        ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(_bombTakeOffWarning) * 24);

                        Game1.Camera.Shake(
                            MathHelper.Lerp(0, 16,
                            attackTimer / MIRIZODifficultyEngine.GetValue(_bombTakeOffWarning)),
                            0.95f);

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bombTakeOffWarning))
                        {
                            // The first bomb is offset randomly by up to ±one drop interval; a
                            // negative value delays it by extra distance.
                            shotTimer = Game1.RandomNumber.Next(-MIRIZODifficultyEngine.GetValue(_bombDropEvery), MIRIZODifficultyEngine.GetValue(_bombDropEvery));
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // A steady shake during the run itself.
                        ShakeIntensity = 24;
                        Game1.Camera.Shake(20, 0.975f);

                        // The same signed speed build-up as the rush, capped at _bombTakeOffSpeed.
                        float acceleratingBombsSpeed = MIRIZODifficultyEngine.GetValue(_bombTakeOffAccel);
                        if (isFacingRight == false)
                        {
                            acceleratingBombsSpeed *= -1;
                        }
                        attackTimer = MathHelper.Clamp(attackTimer + (acceleratingBombsSpeed * MIRIZOTimeEngine.TimeSpeed),
                                                       -MIRIZODifficultyEngine.GetValue(_bombTakeOffSpeed),
                                                        MIRIZODifficultyEngine.GetValue(_bombTakeOffSpeed));

                        // Moves by the signed speed held in attackTimer.
                        center.X += attackTimer * MIRIZOTimeEngine.TimeSpeed;

                        // Subtracting the distance moved makes drops distance-based. At speed 40
                        // and interval 700, a bomb falls about every 17.5 frames.
                        shotTimer -= (Math.Abs(attackTimer) * MIRIZOTimeEngine.TimeSpeed);
                        if (shotTimer <= 0)
                        {
                            // The bomb starts just above the open door with a small downward
                            // velocity and is given the room bounds.
                            B_WhaleCore_Bomb bomb =
                                MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Bomb>(lowerDoor_Position + new Vector2(0, -8), new Vector2(0, 2));
                            bomb.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                            MIRIZOAudioEngine.PlaySound("Whale Core Drop Bomb", this.lowerDoor_Position, 1f, -99f, true);
                            // The next drop waits exactly one interval; only the first one was
                            // randomised.
                            shotTimer = MIRIZODifficultyEngine.GetValue(_bombDropEvery);
                        }

                        // The run ends beyond either bound; phase 3 then does the hidden cooldown.
                        if (this.Center.X > WHALE_CORE_OFFSCREEN_X_RIGHT ||
                            this.Center.X < WHALE_CORE_OFFSCREEN_X_LEFT)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist();

                        if (this.Center.X > BossRoom_CenterX)
                        {
                            center.X = BossRoom_MaxX + 8888;
                        }
                        else
                        {
                            center.X = BossRoom_MinX - 8888;
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bombTakeOffCooldown))
                        {
                            selectNewAttack_FollowUp();
                        }
                    }
                    break;
                #endregion
                #region TakeOff_Laser
                // The laser run flies high, 20 percent down from the room top, and sweeps a
                // downward beam as it crosses the room.
                case WhaleCoreState.TakeOff_Laser:
                    offsetVector = Vector2.Lerp(
                        offsetVector,
                        Vector2.Zero,
                        0.1f * MIRIZOTimeEngine.TimeSpeed);

                    if (isFacingRight == true)
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(230), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(130), 0.1f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // Start X is 300 pixels beyond the starting edge, approached at up to 20 per
                    // frame.
                    int laser_CenterSpeed = 20;
                    int laser_XPosition = BossRoom_MinX - 300;
                    if (isFacingRight == false)
                    {
                        laser_XPosition = BossRoom_MaxX + 300;
                    }

                    // Laser-run height as a fraction of the room height.
                    float laser_YPosition = MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.2f);

                    if (attackPhase == 0)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        int takeOffSpeedY = 12;
                        center.Y += MathHelper.Clamp(MathHelper.Lerp(this.Center.Y, laser_YPosition, 0.15f) - this.Center.Y, -takeOffSpeedY, takeOffSpeedY) * MIRIZOTimeEngine.TimeSpeed;
                        
                        // The cannon eases toward 180 degrees, straight down. The field is written
                        // directly, so the setter's wrap is skipped.
                        laserCannon_RotationDeg = MathHelper.Lerp(laserCannon_RotationDeg, 180, 0.1f * MIRIZOTimeEngine.TimeSpeed);

                        center.X += MathHelper.Clamp(MathHelper.Lerp(this.Center.X, laser_XPosition, 0.075f) - this.Center.X, -laser_CenterSpeed, laser_CenterSpeed) * MIRIZOTimeEngine.TimeSpeed;
                        if (Math.Abs(this.Center.Y - laser_YPosition) < (4 * MIRIZOTimeEngine.TimeSpeed))
                        {
                            center.Y = laser_YPosition;
                            // Fires the reused laser on arrival, with yellow reflect type and the
                            // warning duration among its arguments. Its origin and direction are
                            // pushed after the switch each frame.
                            laser.Fire(this.Laser_Origin, this.Laser_DirectionVector, ReflectType.Yellow, MIRIZODifficultyEngine.GetValue(_laserTakeOffWarning), 9999, 0, 10, -1);
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 1)
                    {
                        if (MIRIZODifficultyEngine.GetValue(_takeOffFireMissiles) == true)
                        {
                            launchMissiles(elapsedTimeMilliseconds);
                        }

                        // During the warning the cannon keeps easing toward straight down while
                        // the boss keeps easing to its start X.
                        laserCannon_RotationDeg = MathHelper.Lerp(laserCannon_RotationDeg, 180, 0.1f * MIRIZOTimeEngine.TimeSpeed);
                        center.X += MathHelper.Clamp(MathHelper.Lerp(this.Center.X, laser_XPosition, 0.075f) - this.Center.X, -laser_CenterSpeed, laser_CenterSpeed) * MIRIZOTimeEngine.TimeSpeed;

                        attackTimer += elapsedTimeMilliseconds;
                        ShakeIntensity = (attackTimer / MIRIZODifficultyEngine.GetValue(_laserTakeOffWarning) * 24);

                        Game1.Camera.Shake(
                            MathHelper.Lerp(0, 16,
                            attackTimer / MIRIZODifficultyEngine.GetValue(_laserTakeOffWarning)),
                            0.95f);

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserTakeOffWarning))
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        ShakeIntensity = 24;
                        Game1.Camera.Shake(
                        18, 
                        0.95f);

                        // Same signed speed build-up as the rush, capped at _laserTakeOffSpeed.
                        float acceleratingLaserSpeed = MIRIZODifficultyEngine.GetValue(_laserTakeOffAccel);
                        if (isFacingRight == false)
                        {
                            acceleratingLaserSpeed *= -1;
                        }
                        attackTimer = MathHelper.Clamp(attackTimer + (acceleratingLaserSpeed * MIRIZOTimeEngine.TimeSpeed),
                                                       -MIRIZODifficultyEngine.GetValue(_laserTakeOffSpeed),
                                                        MIRIZODifficultyEngine.GetValue(_laserTakeOffSpeed));

                        center.X += attackTimer * MIRIZOTimeEngine.TimeSpeed;

                        // The end angle leans the beam back against the travel direction: 210
                        // degrees aims down-left while moving right.
                        float laserRotationEndDeg = 210;
                        if (isFacingRight == false)
                        {
                            laserRotationEndDeg = 150;
                        }
                        // The sweep angle follows the speed ratio: at 21 of 42 speed it is 195
                        // degrees, and at full speed it reaches the end angle.
                        laserCannon_RotationDeg =
                            MathHelper.Lerp(180, laserRotationEndDeg, Math.Abs(attackTimer) / MIRIZODifficultyEngine.GetValue(_laserTakeOffSpeed));

                        // Stop checks run only while the beam is firing, so Stop is requested once
                        // the beam enters the safe zone.
                        if (laser.State == EnemyBullet_Laser.LaserState.Firing)
                        {
                            Game1.Camera.Shake(40, 0.95f);
                            // The travel direction comes from the sign of the speed. Moving right,
                            // the beam stops once its origin is within the safe-zone width of
                            // MaxX.
                            if (attackTimer > 0 &&
                               this.Laser_Origin.X > BossRoom_MaxX - MIRIZODifficultyEngine.GetValue(_laserSafeZoneSize))
                            {
                                laser.Stop(250);
                            }
                            if (attackTimer < 0 &&
                               this.Laser_Origin.X < BossRoom_MinX + MIRIZODifficultyEngine.GetValue(_laserSafeZoneSize))
                            {
                                laser.Stop(250);
                            }
                        }

                        if (this.Center.X > WHALE_CORE_OFFSCREEN_X_RIGHT ||
                            this.Center.X < WHALE_CORE_OFFSCREEN_X_LEFT)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        MIRIZOStyleEngine.Persist();

                        if (this.Center.X > BossRoom_CenterX)
                        {
                            center.X = BossRoom_MaxX + 8888;
                        }
                        else
                        {
                            center.X = BossRoom_MinX - 8888;
                        }

                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_laserTakeOffCooldown))
                        {
                            selectNewAttack_FollowUp();
                        }
                    }
                    // Runs in every phase of this state, so the beam follows the cannon and hull
                    // while charging, firing or stopping.
                    laser.LaserDirection = this.Laser_DirectionVector;
                    laser.LaserOrigin = this.Laser_Origin;
                    break;
                #endregion
                #region FollowUp_None
                // The minimal follow-up: the boss stays parked beyond the nearer edge, then
                // returns to Idle.
                case WhaleCoreState.FollowUp_None:
                    if (this.Center.X > BossRoom_CenterX)
                    {
                        center.X = BossRoom_MaxX + 8888;
                    }
                    else
                    {
                        center.X = BossRoom_MinX - 8888;
                    }
                    MIRIZOStyleEngine.Persist();
                    
                    // After the pause, Idle starts again at phase 0 with a fresh warning.
                    attackTimer += elapsedTimeMilliseconds;
                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_noFollowUpDuration))
                    {
                        BossState = WhaleCoreState.Idle;
                    }
                    break;
                #endregion
                #region FollowUp_Pistols
                // Pistol fly-bys: the boss makes one or more low passes across the room while the
                // pilot shoots at the player.
                case WhaleCoreState.FollowUp_Pistols:
                    offsetVector = Vector2.Lerp(
                        offsetVector,
                        Vector2.Zero,
                        0.1f * MIRIZOTimeEngine.TimeSpeed);

                    if (isFacingRight == true)
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(230), 0.2f * MIRIZOTimeEngine.TimeSpeed);
                    }
                    else
                    {
                        jet_rotationRad =
                            MathHelper.Lerp(jet_rotationRad, MathHelper.ToRadians(130), 0.2f * MIRIZOTimeEngine.TimeSpeed);
                    }

                    // The Shooting animation also makes Draw render the pilot's head and arm.
                    cockpitAnimation = RivalCockpitAnimation.Shooting;

                    // Passes are flown 16 tiles above the floor.
                    int pistols_MinYPosition = BossRoom_MaxY - (16 * Game1.TileSize);

                    // One-time setup: park, reset the shot pacing, roll the number of passes and
                    // pick a target.
                    if (attackPhase == 0)
                    {
                        MIRIZOStyleEngine.Persist();

                        if (this.Center.X > BossRoom_CenterX)
                        {
                            center.X = BossRoom_MaxX + 8888;
                        }
                        else
                        {
                            center.X = BossRoom_MinX - 8888;
                        }

                        shotTimer = 0;

                        Velocity = Vector2.Zero;
                        // Next(0, 2) adds 0 or 1 extra pass.
                        shotCounter = MIRIZODifficultyEngine.GetValue(_pistolsFlyByCount) + Game1.RandomNumber.Next(0, 2);
                        // Chooses PlayerTarget, which the arm aim follows each Update.
                        this.GetNewPlayerTarget();

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        // Before each pass the camera shake ramps to 40 over the warning.
                        float warningTimer = MIRIZODifficultyEngine.GetValue(_pistolsFlyByWarning);
                        attackTimer += elapsedTimeMilliseconds;

                        Game1.Camera.Shake((attackTimer / warningTimer) * 40, 0.95f);

                        if (attackTimer >= warningTimer)
                        {
                            attackTimer = 0;
                            attackPhase++;
                        }
                    }
                    else if (attackPhase == 2)
                    {
                        // Entry clamp as in Idle. Because each pass ends past the far bound, the
                        // next pass enters from there, so passes alternate direction.
                        center.X = MathHelper.Clamp(
                            this.Center.X,
                            WHALE_CORE_OFFSCREEN_X_LEFT,
                            WHALE_CORE_OFFSCREEN_X_RIGHT);

                        // The boss faces the interior from its entry side.
                        if (this.Center.X > BossRoom_CenterX)
                        {
                            isFacingRight = false;
                        }
                        else
                        {
                            isFacingRight = true;
                        }

                        center.Y = pistols_MinYPosition;

                        if (isFacingRight == true)
                        {
                            LaserCannon_RotationDeg = 135;
                        }
                        else
                        {
                            LaserCannon_RotationDeg = 225;
                        }

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 3)
                    {
                        Game1.Camera.Shake(
                        18,
                        0.95f);
                        // Shots fire when the timer reaches the cooldown; the timer restarts below
                        // zero, so intervals run from the cooldown to cooldown plus variance.
                        shotTimer += elapsedTimeMilliseconds;
                        if (shotTimer >= MIRIZODifficultyEngine.GetValue(_pistolsBulletCooldown))
                        {
                            // Purple by default; the difficulty's unreflectable chance can switch
                            // it to yellow.
                            ReflectType newReflect = ReflectType.Purple;
                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                            {
                                newReflect = ReflectType.Yellow;
                            }

                            // Starts the 75 ms recoil frame.
                            rival_armAnimTimer = 75;

                            // The target point lies 512 pixels along the arm aim, turned by a
                            // random -16 to 15 degrees; the speed is the base plus 0 to 5.
                            Enemy.FireBullet(
                                rival_MuzzlePosition,
                                rival_MuzzlePosition + (Vector2.Transform(
                                    rival_armDirectionVector,
                                    Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-16, 16)))) * 512),
                                true,
                                MIRIZODifficultyEngine.GetValue(_pistolsBulletSpeed) + Game1.RandomNumber.Next(0, 6),
                                BulletStyle.Blast96,
                                newReflect,
                                0,
                                "AUTO",
                                true);

                            // A negative reset adds a random extra delay to the next shot.
                            shotTimer = - Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_pistolsBulletCooldownVariance));
                        }

                        // Constant-speed pass, with the sign set by the facing.
                        float newSpeed = MIRIZODifficultyEngine.GetValue(_pistolsFlyBySpeed);
                        if (isFacingRight == false)
                        {
                            newSpeed *= -1;
                        }
                        center.X += newSpeed * MIRIZOTimeEngine.TimeSpeed;

                        // A pass ends only on crossing the bound in the travel direction, so the
                        // entry bound can't end it straight away.
                        if ((newSpeed < 0 && this.Center.X < WHALE_CORE_OFFSCREEN_X_LEFT) ||
                            (newSpeed > 0 && this.Center.X > WHALE_CORE_OFFSCREEN_X_RIGHT))
                        {
                            shotCounter--;
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else if (attackPhase == 4)
                    {
                        // Short gap, then another pass from phase 1 while passes remain, or on to
                        // the cooldown.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pistolsTimeBetweenFlyBys))
                        {
                            attackTimer = 0;
                            // shotCounter was decremented at the end of each pass.
                            if (shotCounter <= 0)
                            {
                                attackPhase++;
                            }
                            else
                            {
                                attackPhase = 1;
                            }
                        }
                    }
                    else
                    {
                        // Final cooldown, then back to Idle.
                        MIRIZOStyleEngine.Persist();
                        attackTimer += elapsedTimeMilliseconds;

                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_pistolsFlyByCooldown))
                        {
                            BossState = WhaleCoreState.Idle;
                        }
                    }
                    break;
                #endregion
                #region FollowUp_Background
                // The boss stays parked while a separate background entity carries out the attack.
                case WhaleCoreState.FollowUp_Background:
                    if (this.Center.X > BossRoom_CenterX)
                    {
                        center.X = BossRoom_MaxX + 8888;
                    }
                    else
                    {
                        center.X = BossRoom_MinX - 8888;
                    }
                    MIRIZOStyleEngine.Persist();
                    
                    if (attackPhase == 0)
                    {
                        // The background attack is a separate entity given the room bounds; this
                        // state only starts it and waits.
                        B_WhaleCore_BGAttack bgAttack = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_BGAttack>(Vector2.Zero, Vector2.Zero);
                        bgAttack.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                        
                        // true when the boss is on the right half or at the centre.
                        bool faceDirection = true;
                        if (this.Center.X < BossRoom_CenterX)
                        {
                            faceDirection = false;
                        }

                        bgAttack.Begin(faceDirection);

                        attackPhase++;
                        attackTimer = 0;
                    }
                    else if (attackPhase == 1)
                    {
                        // The state advances only once no B_WhaleCore_BGAttack and no
                        // B_WhaleCore_BGMissile entity is still active.
                        bool waitForBossDisappear = true;
                        if (MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGAttack>().Count > 0 ||
                           MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGMissile>().Count > 0)
                        {
                            waitForBossDisappear = false;
                        }
                        if (waitForBossDisappear == true)
                        {
                            attackPhase++;
                            attackTimer = 0;
                        }
                    }
                    else
                    {
                        // Cooldown after the background attack, then back to Idle.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= MIRIZODifficultyEngine.GetValue(_bgAttackCooldown))
                        {
                            BossState = WhaleCoreState.Idle;
                        }
                    }
                    break;
                #endregion
                default: break;
            }
            #endregion

            #region Draw Updates
            // The base update runs after the state machine has positioned the boss for this frame.
            base.Update(elapsedTimeMilliseconds);

            // While Damaged, the timer runs 1.5 times as fast, so frames step about every 83 ms
            // instead of 125.
            cockpit_animTimer += elapsedTimeMilliseconds;
            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animTimer += elapsedTimeMilliseconds / 2;
            }
            if(rival_armAnimTimer > 0)
            {
                rival_armAnimTimer -= elapsedTimeMilliseconds;
            }

            // Each animation loops a fixed number of columns on its own row: 4 for Idle, 3 for
            // Damaged and Laughing, 2 for Shooting.
            if (cockpit_animTimer >= 125)
            {
                switch(cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        cockpit_animFrameY = 0;
                        cockpit_animFrameX += 1;
                        if(cockpit_animFrameX > 3)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        cockpit_animFrameY = 1;
                        cockpit_animFrameX += 1;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Laughing:
                        cockpit_animFrameY = 2;
                        cockpit_animFrameX += 1;
                        if (cockpit_animFrameX > 2)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                    case RivalCockpitAnimation.Fiddling:
                        cockpit_animFrameY = 0;
                        // Next(0, 6) yields 0 to 5; rolls of 3 or more become column 3 on row 1 or
                        // 2.
                        cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                        if(cockpit_animFrameX >= 3)
                        {
                            cockpit_animFrameX = 3;
                            cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        cockpit_animFrameY = 3;
                        cockpit_animFrameX += 1;
                        if (cockpit_animFrameX > 1)
                        {
                            cockpit_animFrameX = 0;
                        }
                        break;
                }
                cockpit_animTimer = 0;
            }

            // Clamps every frame so that a change of animation mid-cycle can't leave a column
            // beyond the new row's length; Idle column 3 becomes column 1 on the switch to
            // Shooting.
            switch (cockpitAnimation)
            {
                case RivalCockpitAnimation.Idle:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                    cockpit_animFrameY = 0;
                    break;
                case RivalCockpitAnimation.Damaged:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                    cockpit_animFrameY = 1;
                    break;
                case RivalCockpitAnimation.Laughing:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 2);
                    cockpit_animFrameY = 2;
                    break;
                case RivalCockpitAnimation.Fiddling:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 3);
                    cockpit_animFrameY = (int)MathHelper.Clamp(cockpit_animFrameY, 0, 2);
                    break;
                case RivalCockpitAnimation.Shooting:
                    cockpit_animFrameX = (int)MathHelper.Clamp(cockpit_animFrameX, 0, 1);
                    cockpit_animFrameY = 3;
                    break;
            }

            // Lerp from the fresh target direction back toward the old aim by 0.15, so the result
            // is 85 percent new aim and 15 percent previous aim.
            rival_armDirectionVector =
                Vector2.Lerp(
                    MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, this.PlayerTarget.Center),
                    rival_armDirectionVector,
                    0.15f * MIRIZOTimeEngine.TimeSpeed);
            // Dot with straight up, from 1 (up) to -1 (down): above 0.9 uses head row 1 and below
            // -0.9 row 6. Otherwise the row depends on the side and on whether the aim is near
            // level (|dot| < 0.4).
            float dotProduct = Vector2.Dot(new Vector2(0, -1), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));
            if (dotProduct > 0.9f)
            {
                rival_headFrameY = 1;
            }
            else if (dotProduct < -0.9f)
            {
                rival_headFrameY = 6;
            }
            else if (rival_armDirectionVector.X < 0)
            {
                // Aiming left: row 3 for level, 0 for up-left and 5 for down-left; aiming right
                // uses rows 4, 2 and 7.
                if (Math.Abs(dotProduct) < 0.4f)
                {
                    rival_headFrameY = 3;
                }
                else if (dotProduct > 0)
                {
                    rival_headFrameY = 0;
                }
                else // dotProduct < 0
                {
                    rival_headFrameY = 5;
                }
            }
            else
            {
                if (Math.Abs(dotProduct) < 0.4f)
                {
                    rival_headFrameY = 4;
                }
                else if (dotProduct > 0)
                {
                    rival_headFrameY = 2;
                }
                else // dotProduct < 0
                {
                    rival_headFrameY = 7;
                }
            }

            // Flames cycle 3 columns, changing every 20 ms.
            jet_animTimer += elapsedTimeMilliseconds;
            if (jet_animTimer >= 20)
            {
                jet_animFrameX += 1;
                if(jet_animFrameX > 2)
                {
                    jet_animFrameX = 0;
                }
                jet_animTimer = 0;
            }

            // Within 12 pixels of the wiggle target, a new random target scaled by 40 is chosen.
            if ((offsetVector - targetOffsetVector).Length() < 12)
            {
                targetOffsetVector = MIRIZOUtility.GetRandomVector2() * 40;
            }

            // Eases 4 percent per frame toward the wiggle target.
            offsetVector = Vector2.Lerp(
                    offsetVector,
                    targetOffsetVector,
                    0.04f * MIRIZOTimeEngine.TimeSpeed);
            
            // Hitboxes are moved after all position changes so they match this frame's pose.
            hb_jetB.Teleport(jetB_Position);
            hb_jetBM.Teleport(jetBM_Position);
            hb_jetFM.Teleport(jetFM_Position);
            hb_jetF.Teleport(jetF_Position);
            hb_chassis.Teleport(chassis_Position);
            hb_undercarriage.Teleport(undercarriage_Position);

            /*
             * PARTICLES
             */

            makeJetParticles(elapsedTimeMilliseconds);
            #endregion
        }

        #region Attack Helper Methods
        /// <summary>
        /// Adds the given time to the missile timer and, once the cooldown is reached, spawns one
        /// missile and sets the timer below zero again.
        /// </summary>
        private void launchMissiles(float elapsedTimeMilliseconds)
        {
            missileTimer += elapsedTimeMilliseconds;
            if (missileTimer >= MIRIZODifficultyEngine.GetValue(_idleMissileCooldown))
            {
                // Velocity stays zero; this method sets only the spawn point, the room bounds and
                // the reflect type.
                Vector2 spawnPosition = Vector2.Zero;
                Vector2 velocity = Vector2.Zero;

                // The missile spawns 320 pixels beyond the room edge behind the boss, not at the
                // cannon.
                if (isFacingRight == true)
                {
                    spawnPosition.X = BossRoom_MinX - 320;
                }
                else
                {
                    spawnPosition.X = BossRoom_MaxX + 320;
                }

                // Only the launch sound is placed at the middle cannon.
                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", missileCannonM_Position, 0.925f, -99f, false);

                // When GetRandomBool(40) is true, the height is drawn from the 75 to 90 percent
                // band of the room height; otherwise from the 20 to 90 percent band.
                if (MIRIZOUtility.GetRandomBool(40))
                {
                    spawnPosition.Y = Game1.RandomNumber.Next(
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.75f),
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.90f));
                }
                else
                {
                    spawnPosition.Y = Game1.RandomNumber.Next(
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.20f),
                        (int)MathHelper.Lerp(BossRoom_MinY, BossRoom_MaxY, 0.90f));
                }

                // Each missile receives the room bounds, as the bombs and background attack do.
                B_WhaleCore_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Missile>(spawnPosition, velocity);
                missile.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);

                // An entry of 0 or less skips reflect-tagging entirely.
                if (MIRIZODifficultyEngine.GetValue(_idleMissileReflectableEvery) > 0)
                {
                    missileCounter++;
                    if (missileCounter >= MIRIZODifficultyEngine.GetValue(_idleMissileReflectableEvery))
                    {
                        ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                        {
                            reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                        }
                        missile.SetReflectType(reflectType);

                        // Resetting to 0, -1 or -2 spreads the reflectable missiles out: the next
                        // one comes 1 to 3 launches later when every-1 is selected.
                        missileCounter = -Game1.RandomNumber.Next(0, 3);
                    }
                }

                // A negative restart means the real interval is the cooldown plus up to the
                // variance.
                missileTimer = -Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_idleMissileCooldownVariance));
            }
        }
        #endregion
        #region Rocket Hit Methods
        /// <summary>
        /// Applies a fixed 100 reflected damage with an explosion sound, and shows the damaged face
        /// for 1000 ms.
        /// </summary>
        public void HitByReflectedMissile()
        {
            MIRIZOAudioEngine.PlayCommonSound_ExplosionMedium(Center);
            // The false argument is passed on to TakeReflectedDamage unchanged.
            TakeReflectedDamage(100, false);

            damageAnimTimer = 1000;
        }
        #endregion
        #region Take Damage and Die Methods
        /// <summary>
        /// Plays the hit sound, then lets the base class apply the damage.
        /// </summary>
        protected override void onTakeDamage(int damageAmount, Vector2 bulletDirection, int weaponCode)
        {
            MIRIZOAudioEngine.PlaySound("Semi Core Get Hit", this.Center);

            base.onTakeDamage(damageAmount, bulletDirection, weaponCode);
        }

        /// <summary>
        /// Stops sound and attacks, kills every spawned helper, hands the current pose to an outro
        /// entity, then runs the base death.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            // The thruster loop is silenced first so it does not keep playing over the death
            // sounds.
            this.loopingCue_thrusters.Volume = 0f;

            MIRIZOAudioEngine.PlaySound("Whale Core HP0", Center, 1f, -99f, true);

            // The explosion point is mirrored with the facing but not rotated by rotationRad,
            // unlike the part anchors.
            Boss.MakeParticle_FinalExplosion(
                this.Center + (new Vector2(96, 8) * 4 * transformVector),
                true,
                256,
                true);

            // Same condition that draws the cockpit and pilot in Draw.
            if (Game1.IsRivalInUse == false)
            {
                MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", Center, 1f, -99f, false);
            }

            // Enemy bullets are dismissed before death bullets are fired, so the new burst is not
            // cleared.
            Boss.DismissEnemyBullets();

            // A death without the player's kill produces no burst.
            if (killedByPlayer == true)
            {
                this.fireDeathBullets(DeathBulletStyle.GiantBurst);
            }

            // The reused laser is killed with the boss.
            laser.KillMe();

            // Every active instance of each spawned helper type is removed; only the outro created
            // below remains.
            List<B_WhaleCore_BGAttack> bgAttacks = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGAttack>();
            foreach (B_WhaleCore_BGAttack obj in bgAttacks)
            {
                obj.KillMe();
            }

            List<B_WhaleCore_BGMissile> bgMissiles = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_BGMissile>();
            foreach (B_WhaleCore_BGMissile obj in bgMissiles)
            {
                obj.KillMe();
            }

            List<B_WhaleCore_Missile> missiles = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Missile>();
            foreach (B_WhaleCore_Missile obj in missiles)
            {
                obj.KillMe();
            }

            List<B_WhaleCore_Bomb> bombs = MIRIZOEntityEngine.FindAllActive<B_WhaleCore_Bomb>();
            foreach (B_WhaleCore_Bomb obj in bombs)
            {
                obj.KillMe();
            }
            
            // The outro starts at the boss centre with no velocity.
            B_WhaleCore_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_WhaleCore_Outro>(this.Center, Vector2.Zero);
            outro.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            // Passing the facing, wiggle, cannon angle and jet angle lets the outro continue from
            // the boss's last pose.
            outro.SetAnimations(isFacingRight, offsetVector, targetOffsetVector, laserCannon_RotationDeg, jet_rotationRad);

            // The base death runs last, after cleanup and the outro spawn.
            base.die(killedByPlayer);
        }
        #endregion
        #region Particle Methods
        /// <summary>
        /// Emits exhaust puffs from the four jets at a fixed interval.
        /// </summary>
        private void makeJetParticles(float elapsedTimeMilliseconds)
        {
            jetParticleTimer += elapsedTimeMilliseconds;

            // One batch every 66 ms, whatever the frame rate.
            if(jetParticleTimer >= 66)
            {
                // Exhaust direction is the up vector rotated by the jet angle plus the hull
                // rotation, matching the flame sprite.
                Vector2 chosenTrajectory =
                    Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(jet_rotationRad + rotationRad));
                // One random offset is shared by all four puffs, so each batch shifts together.
                Vector2 randomVariance = MIRIZOUtility.GetRandomVector2() * Game1.RandomNumber.Next(32, 64);


                #region Back Left
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                jetB_Position + chosenTrajectory * (24 * 4) + randomVariance,
                chosenTrajectory * Game1.RandomNumber.Next(8, 16),
                false);
                #endregion

                #region Back Middle Left
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                jetBM_Position + chosenTrajectory * (24 * 4) + randomVariance,
                chosenTrajectory * Game1.RandomNumber.Next(8, 16),
                false);
                #endregion

                #region Back Middle Right
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                jetFM_Position + chosenTrajectory * (24 * 4) + randomVariance,
                chosenTrajectory * Game1.RandomNumber.Next(8, 16),
                false);
                #endregion

                #region Back Right
                MIRIZOParticleEngine.GetInstance().Make_SmallExplosion(
                jetF_Position + chosenTrajectory * (24 * 4) + randomVariance,
                chosenTrajectory * Game1.RandomNumber.Next(8, 16),
                false);
                #endregion

                jetParticleTimer = 0;
            }
        }
        #endregion

        /// <summary>
        /// Draw order sets the layering: fins, lower door, hull, nuke flap and silo, flames, jet
        /// housings, cockpit and pilot, laser cannon, beam, base drawing, then debug hitboxes.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Fins go first so the hull covers their base; every part is drawn at scale 4 to match
            // the offsets.
            spriteBatch.Draw(
                spriteSheet,
                finB_Position,
                new Rectangle(138, 383, 81, 54),
                Color.White,
                rotationRad,
                new Vector2(40, 40),
                4,
                spriteEffects,
                0);

            spriteBatch.Draw(
                spriteSheet,
                finM_Position,
                new Rectangle(219, 383, 62, 54),
                Color.White,
                rotationRad,
                new Vector2(31, 31),
                4,
                spriteEffects,
                0);

            // The lower door is drawn only while isLowerDoorOpen is set in the bomb run.
            if (isLowerDoorOpen == true)
            {
                spriteBatch.Draw(
                spriteSheet,
                lowerDoor_Position,
                new Rectangle(545, 386, 96, 46),
                Color.White,
                rotationRad,
                new Vector2(48, 23),
                4,
                spriteEffects,
                0);
            }

            // Hull sprite drawn at drawOrigin; origin (204, 52) lines up with the local offsets
            // used by the part anchors.
            spriteBatch.Draw(
                spriteSheet,
                drawOrigin,
                new Rectangle(0, 0, 408, 116),
                Color.White,
                rotationRad,
                new Vector2(204, 52),
                4,
                spriteEffects,
                0);

            // Flap and silo are drawn over the hull.
            spriteBatch.Draw(
                spriteSheet,
                nukeFlap_Position,
                new Rectangle(545, 372, 96, 14),
                Color.White,
                rotationRad,
                new Vector2(48, 7),
                4,
                spriteEffects,
                0);

            spriteBatch.Draw(
                spriteSheet,
                nukeSilo_Position,
                new Rectangle(545, 312, 104, 20),
                Color.White,
                rotationRad,
                new Vector2(52, 10),
                4,
                spriteEffects,
                0);

            // Flames are turned a further 180 degrees with origin at the top centre, so they
            // extend from the nozzle. They are not mirrored because jet_rotationRad already
            // carries the facing.
            spriteBatch.Draw(
                spriteSheet,
                jetB_Position,
                new Rectangle(jet_animFrameX * 46, 374, 46, 64),
                Color.White,
                jet_rotationRad + MathHelper.ToRadians(180) + rotationRad,
                new Vector2(23, 00),
                4,
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                spriteSheet,
                jetBM_Position,
                new Rectangle(jet_animFrameX * 46, 374, 46, 64),
                Color.White,
                jet_rotationRad + MathHelper.ToRadians(180) + rotationRad,
                new Vector2(23, 00),
                4,
                SpriteEffects.None,
                0);
            spriteBatch.Draw(
                spriteSheet,
                jetFM_Position,
                new Rectangle(jet_animFrameX * 46, 374, 46, 64),
                Color.White,
                jet_rotationRad + MathHelper.ToRadians(180) + rotationRad,
                new Vector2(23, 00),
                4,
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                spriteSheet,
                jetF_Position,
                new Rectangle(jet_animFrameX * 46, 374, 46, 64),
                Color.White,
                jet_rotationRad + MathHelper.ToRadians(180) + rotationRad,
                new Vector2(23, 00),
                4,
                SpriteEffects.None,
                0);

            // Jet housings are drawn over the flames, centred on the jet anchors and rotated by
            // the same angle.
            spriteBatch.Draw(
                spriteSheet,
                jetB_Position,
                new Rectangle(409, 58, 58, 58),
                Color.White,
                jet_rotationRad + rotationRad,
                new Vector2(29, 29),
                4,
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                spriteSheet,
                jetBM_Position,
                new Rectangle(409, 58, 58, 58),
                Color.White,
                jet_rotationRad + rotationRad,
                new Vector2(29, 29),
                4,
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                spriteSheet,
                jetFM_Position,
                new Rectangle(409, 58, 58, 58),
                Color.White,
                jet_rotationRad + rotationRad,
                new Vector2(29, 29),
                4,
                SpriteEffects.None,
                0);

            spriteBatch.Draw(
                spriteSheet,
                jetF_Position,
                new Rectangle(409, 58, 58, 58),
                Color.White,
                jet_rotationRad + rotationRad,
                new Vector2(29, 29),
                4,
                SpriteEffects.None,
                0);

            // Cockpit and pilot are drawn only when Game1.IsRivalInUse is false.
            if (Game1.IsRivalInUse == false)
            {
                // The cockpit frame is a 64-pixel cell from y 116; Shooting column 1 reads (64,
                // 308).
                spriteBatch.Draw(
                spriteSheet,
                cockpit_Position,
                new Rectangle((cockpit_animFrameX * 64), 116 + (cockpit_animFrameY * 64), 64, 64),
                Color.White,
                rotationRad,
                new Vector2(32, 32),
                4,
                spriteEffects,
                0);

                // Head and arm exist only in the Shooting animation, chosen from the rows computed
                // in Update.
                if(cockpitAnimation == RivalCockpitAnimation.Shooting)
                {
                    // head position
                    spriteBatch.Draw(
                    spriteSheet,
                    rival_HeadPosition,
                    new Rectangle(696, (rival_headFrameY * 44), 44, 44),
                    Color.White,
                    rotationRad,
                    new Vector2(22, 22),
                    4,
                    spriteEffects,
                    0);

                    // The arm rotates to the aim angle around origin (10, 37) and is mirrored when
                    // aiming left.
                    spriteBatch.Draw(
                    spriteSheet,
                    rival_ArmPivot,
                    new Rectangle(536, (rival_ArmFrameY * 44), 20, 44),
                    Color.White,
                    MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector),
                    new Vector2(10, 37),
                    4,
                    rival_ArmSpriteEffects,
                    0);
                }
            }

            // The cannon uses its own angle with no mirroring, so the facing is built into
            // LaserCannon_RotationDeg.
            spriteBatch.Draw(
                spriteSheet,
                laser_Position,
                new Rectangle(409, 0, 58, 58),
                Color.White,
                this.LaserCannon_RotationRad,
                new Vector2(29, 33),
                4,
                SpriteEffects.None,
                0);

            // The beam is drawn by the boss, over the cannon and hull.
            laser.Draw(spriteBatch);

            base.Draw(spriteBatch);

            // Debug flag that outlines all six part hitboxes.
            if (MIRIZOCheatEngine.DrawHitboxes == true)
            {
                hb_jetB.Draw(spriteBatch);
                hb_jetBM.Draw(spriteBatch);
                hb_jetFM.Draw(spriteBatch);
                hb_jetF.Draw(spriteBatch);
                hb_chassis.Draw(spriteBatch);
                hb_undercarriage.Draw(spriteBatch);
            }
        }
    }
}
