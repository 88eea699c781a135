/*
 * Runs a large boss vehicle that rolls back to a fixed X, aims a reticle at its parent B_Coop_PII,
 * and then fires one of three attacks in turn: a laser beam, a missile volley, or a nuke dropped
 * from above the camera. Callers drive it through the public Command_ methods. Update then runs a
 * state machine on bossState, with attackTimer (milliseconds) and attackPhase (sub-step) as
 * per-state counters that the BossState setter clears whenever the state changes. Each frame
 * Update also moves the two hurtbox entities and the laser blocker it owns, and advances sprite
 * timers, shake and flinch. Draw places every part relative to drawOrigin, which is Center plus
 * shake and flinch, and draws the laser and reticle over the body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace Bleed_II
{
    public class WE_Coop_SemiCore : WorldEntity
    {
        /// <summary>
        /// One sheet holds the body, flaps, cockpit, wheels, jets, nuke and reticle frames; the
        /// laser beam is drawn from MIRIZOResource.TextureEnemy instead.
        /// </summary>
        Texture2D spriteSheet;

        /// <summary>
        /// Pick history for GetRandomBossState, stored as ints of SemiCoreState: slot 0 is the
        /// latest pick and slot 1 the one before it.
        /// </summary>
        private int[] pastBossStates = new int[2];

        #region "Integer Enums"
        /// <summary>
        /// Chooses which part the reticle starts from and which attack state BeginAttack enters;
        /// EndAttack advances it in a fixed cycle.
        /// </summary>
        private enum RivalAttackType
        {
            Missiles,
            Laser,
            Nuke,
        }

        /// <summary>
        /// Each value selects a row and frame count in the cockpit frame switch in Update; Shooting
        /// is also the only value that draws the rival head and arm.
        /// </summary>
        private enum RivalCockpitAnimation
        {
            Idle = 0,
            Damaged = 1,
            Laughing = 2,
            Fiddling = 3,
            Shooting = 4,
        }

        /// <summary>
        /// Idle waits; Targeting opens a hatch and slides the reticle onto the parent; BeginAttack
        /// locks on for 500 ms; Laser, Missiles and Nuke run their phases; EndAttack closes hatches
        /// and picks the next attack; Hurt reopens and parks the reticle. GetRandomBossState casts
        /// integer ranges into this enum, so the member order matters to it.
        /// </summary>
        private enum SemiCoreState
        {
            Idle,
            Targeting,
            Hurt,
            BeginAttack,
            Laser,
            Missiles,
            Nuke,
            EndAttack,
        }
        #endregion

        #region "Boss State machine"
        /// <summary>
        /// attackTimer counts milliseconds inside the current state and attackPhase numbers its
        /// sub-steps; both only mean something to the state that is running.
        /// </summary>
        private SemiCoreState bossState;
        private float attackTimer;
        private int attackPhase;

        SemiCoreState BossState
        {
            get { return bossState; }
            // Timer and phase are cleared only on a real change, so assigning the same state again
            // keeps counting. Command_TakeDamage, Command_ForceIdle and Initialize therefore clear
            // them by hand when they must restart.
            set
            {
                if (bossState != value)
                {
                    attackTimer = 0.0f;
                    attackPhase = 0;
                }
                bossState = value;
            }
        }

        #endregion

        #region "Hurt Boxes"

        private WE_Coop_SemiCore_Hurtbox hb_container;
        private WE_Coop_SemiCore_Hurtbox hb_cockpit;

        /// <summary>
        /// Offsets are sprite texels times 4, the scale every sprite is drawn at, so (-201, -61)
        /// lands 804 left and 244 above Center. Both hurtboxes hang from Center rather than
        /// drawOrigin, so shake and flinch don't move them.
        /// </summary>
        private Vector2 hbContainer_Position { get { return Center + new Vector2(-201, -61) * 4; } }
        private Vector2 hbCockpit_Position { get { return Center + new Vector2(8, -53) * 4; } }

        #endregion

        #region "Reticle Stuff"
        private const float RETICLE_IDLE_ROTATION_SPEED = 1.5f;

        /// <summary>
        /// (-9999, -9999) is the parked position used whenever the reticle is hidden; the nuke
        /// sprite and the laser blocker use the same value.
        /// </summary>
        private Vector2 reticlePosition = new Vector2(-9999);

        private float reticle_animTimer = 0f;
        /// <summary>
        /// Kept from 0 to 255 as a float and cast to int for the draw colour; Targeting raises it
        /// and Idle and BeginTargeting zero it.
        /// </summary>
        private float reticle_Alpha;
        private int reticle_animFrameX;
        /// <summary>
        /// Spread of the four reticle corners in texels: 32 is fully open and 0 is closed on the
        /// target. Targeting closes it, Hurt reopens it, and reticle homing waits until it is
        /// nearly 0.
        /// </summary>
        private float reticle_Offset = 32.0f;
        #endregion

        /// <summary>
        /// Kept within a turn by Reticle_RotationDeg; every state spins it a little each frame
        /// except Hurt, which cancels the spin.
        /// </summary>
        private float reticle_rotationDeg;
        /// <summary>
        /// Length of the random jitter added to drawOrigin: set to 16 by Command_TakeDamage and
        /// then shrunk by 5% per frame.
        /// </summary>
        private float flinchIntensity;

        Vector2 flinchVector = Vector2.Zero;
        /// <summary>
        /// desiredShakeVector is rewritten every Update and shakeVector eases halfway toward it
        /// each frame; flinchVector is a fresh random direction scaled by flinchIntensity.
        /// </summary>
        Vector2 desiredShakeVector = Vector2.Zero;
        Vector2 shakeVector = Vector2.Zero;

        /// <summary>
        /// Shared angle passed to every part transform and sprite draw, so all parts turn together
        /// about drawOrigin.
        /// </summary>
        float rotationRad;

        #region "Cockpit/Rival stuff"

        float cockpit_animTimer;
        int cockpit_animFrameX = 0;
        int cockpit_animFrameY = 0;

        RivalCockpitAnimation cockpitAnimation;

        /// <summary>
        /// Head sprite row, chosen in Update from how far the arm direction points up, down, left
        /// or right.
        /// </summary>
        int rival_headFrameY;

        /// <summary>
        /// Eased toward the direction from the arm pivot to Game1.Player; rival_armAnimTimer adds
        /// one to the arm frame while above zero.
        /// </summary>
        Vector2 rival_armDirectionVector = Vector2.Zero;
        float rival_armAnimTimer;
        #endregion

        #region "SemiCore Positions/Stuff"
        /// <summary>
        /// X that Update pulls the body back to and stops at; set by SetSemiCoreTarget and zeroed
        /// by Initialize.
        /// </summary>
        int semiCoreTargetX;
        #endregion

        #region "Flaps"

        /// <summary>
        /// Each flap runs from 0 (closed) to 1 (open). At FLAP_MOVE_SPEED, 0.02 per frame, a flap
        /// takes 50 frames to open fully at TimeSpeed 1.
        /// </summary>
        float flapLerp_roof;
        float flapLerp_missiles;
        float flapLerp_laser;

        const float FLAP_MOVE_SPEED = 0.02f;
        #endregion

        /// <summary>
        /// The attack the next Targeting and BeginAttack prepare; EndAttack moves it Laser to Nuke
        /// to Missiles and back to Laser.
        /// </summary>
        RivalAttackType attackType;

        #region "Turning/Lasers"
        /// <summary>
        /// Cannon angle in degrees, 0 pointing up; the LaserCannon_RotationDeg setter wraps it into
        /// 0 to 360.
        /// </summary>
        float laserCannon_RotationDeg;
        #endregion

        #region "Jets"
        float jetFlame_animTimer;
        int jetFlame_animFrameX;
        float flapLerp_jets;
        #endregion

        #region "Wheels"
        float wheels_animTimer;
        int wheels_animFrameX;
        #endregion

        #region "Attack Parameters"
        float nuke_animTimer;
        float nukeWarning_animTimer;

        int nuke_animFrameY;
        Vector2 nukePosition = new Vector2(-9999);

        /// <summary>
        /// -1 means the warning is off; any other value makes Update switch to a different random
        /// frame from 0 to 3 every 64 ms.
        /// </summary>
        int nukeWarning_animFrameY = -1;

        /// <summary>
        /// Laser beam opacity, set by the laser phases and read by DrawLaser.
        /// </summary>
        byte laserAlpha;
        /// <summary>
        /// Shared by the laser shield-break cadence and the missile spacing; shotCounter counts
        /// missiles fired in one volley.
        /// </summary>
        float shotTimer;
        int shotCounter;
        #endregion


        /// <summary>
        /// The laser phases set or ease these volumes every frame; Idle, KillMe and the end of
        /// cooling mute all three.
        /// </summary>
        MIRIZOAudioEngine.LoopingCue loopingCue_laserWarmup;
        MIRIZOAudioEngine.LoopingCue loopingCue_laserFire;
        MIRIZOAudioEngine.LoopingCue loopingCue_laserCooldown;

        /// <summary>
        /// Recast every frame of the Laser state; DrawLaser reads its StartPoint, EndPoint,
        /// Rotation and Length.
        /// </summary>
        MIRIZORay laserRay = new MIRIZORay();

        float beamAnimTimer;
        /// <summary>
        /// fxRotation and fxScale animate the flares at the ray's ends; scaleTimer resets them
        /// every 62 ms.
        /// </summary>
        float fxRotation;
        float scaleTimer;
        int beamFrameY;

        float fxScale = 3f;
        /// <summary>
        /// Scroll position of the beam texture, wrapped by LaserBeamOffset into 0 to 150.
        /// </summary>
        int laserBeamOffset;

        /// <summary>
        /// Parked at the top of every Update and moved onto the parent only while the Laser state
        /// runs.
        /// </summary>
        WE_LaserBlocker laserBlocker_valentine;

        /// <summary>
        /// The body entity is invincible and ignores tiles and entities; the large 1416 by 680 and
        /// 256 by 616 boxes are separate entities built in Initialize.
        /// </summary>
        public WE_Coop_SemiCore()
        {
            Width = 128;
            Height = 128;

            weight = 0; ;
            isInvincible = true;
            alwaysUpdate = true;

            collidesWithEntities = false;
            collidesWithTiles = false;
            ignoreAllCollisions = true;
        }

        /// <summary>
        /// A constant 190, so this boss always takes the same slot in the draw ordering.
        /// </summary>
        public override int GetDrawOrder()
        {
            return 190;
        }

        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/2_semiCore");
            base.loadContent();
        }

        #region "Boss Logic"

        /// <summary>
        /// Returns the state picked twice in a row, or 0 when the last two picks differ; for
        /// example history {3, 3} gives 3 and {3, 5} gives 0.
        /// </summary>
        int StaleBossState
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

        /// <summary>
        /// The most recent pick, cast back to the enum.
        /// </summary>
        SemiCoreState LastBossState
        {
            get { return (SemiCoreState)pastBossStates[0]; }
        }

        /// <summary>
        /// Draws states with Next(minState, maxState + 1). With allowRepeats it redraws while the
        /// result equals StaleBossState, so no state is picked three times running; when the last
        /// two picks differ, StaleBossState is 0 and a draw of 0 is redrawn instead. Without
        /// allowRepeats it makes up to 32 draws to move away from LastBossState and keeps the 32nd
        /// draw even if it still matches. Either way the result is pushed onto the history.
        /// </summary>
        SemiCoreState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            SemiCoreState r = LastBossState;

            if (allowRepeats)
            {
                r = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);

                while ((int)r == StaleBossState)
                {
                    r = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else
            {
                for (int i = 32; r == LastBossState && i > 0; i--)
                {
                    r = (SemiCoreState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // The previous pick moves to slot 1 before the new one takes slot 0, so StaleBossState
            // compares the last two picks.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)r;
            return r;
        }

        #endregion

        #region "Resetting"

        /// <summary>
        /// Silences the three laser loops and kills both hurtboxes and the laser blocker before
        /// marking itself dead. These fields are created in Initialize, so that must have run
        /// first.
        /// </summary>
        public void KillMe()
        {
            loopingCue_laserCooldown.Volume = 0f;
            loopingCue_laserFire.Volume = 0f;
            loopingCue_laserWarmup.Volume = 0f;

            hb_container.KillMe();
            hb_cockpit.KillMe();

            laserBlocker_valentine.KillMe();

            alive = false;
        }

        /// <summary>
        /// Places the body at target and records its X as the resting X; after any knockback Update
        /// accelerates it back there and stops it on arrival.
        /// </summary>
        public void SetSemiCoreTarget(Vector2 target)
        {
            Teleport(target);
            semiCoreTargetX = (int)target.X;
        }

        /// <summary>
        /// Creates the three looping cues and the three owned entities before base.Initialize, then
        /// resets flaps, cockpit, flinch, state and reticle, so the boss starts in Idle with Laser
        /// as its first attack.
        /// </summary>
        public override void Initialize()
        {
            semiCoreTargetX = 0;

            loopingCue_laserWarmup = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Lazer Load Loop");
            loopingCue_laserFire = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Lazer Shoot Loop");
            loopingCue_laserCooldown = MIRIZOAudioEngine.CreateLoopingCue("Semi Core Lazer cool down loop");

            // Both hurtboxes start at Center with no velocity and are parented to this boss;
            // Update keeps them at their offsets.
            hb_container = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_SemiCore_Hurtbox>(Center, Vector2.Zero);
            hb_container.SetParent(this);
            hb_container.Width = 1416;
            hb_container.Height = 680;

            hb_cockpit = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_SemiCore_Hurtbox>(Center, Vector2.Zero);
            hb_cockpit.SetParent(this);
            hb_cockpit.Width = 256;
            hb_cockpit.Height = 616;

            // The blocker starts at the parked position; Update moves it only while the Laser
            // state runs.
            laserBlocker_valentine = MIRIZOEntityEngine.MakeGenericEntity<WE_LaserBlocker>(new Vector2(-9999), Vector2.Zero);
            laserBlocker_valentine.Width = 256;
            laserBlocker_valentine.Height = 256;

            base.Initialize();

            #region "Flap stuff"
            flapLerp_jets = 0f;
            flapLerp_laser = 0f;
            flapLerp_missiles = 0f;
            flapLerp_roof = 0f;
            #endregion

            #region "Cockpit Stuff"
            cockpitAnimation = RivalCockpitAnimation.Idle;

            cockpit_animFrameX = 0;
            cockpit_animFrameY = 0;

            nukeWarning_animFrameY = -1;
            #endregion

            #region "Animation Helpers"
            flinchIntensity = 0f;
            flinchVector = Vector2.Zero;
            #endregion

            #region "Reticler"
            // bossState already defaults to Idle, so the setter may see no change and skip
            // clearing; the next two lines clear the timer and phase explicitly.
            BossState = SemiCoreState.Idle;

            attackPhase = 0;
            attackTimer = 0f;

            // The attack cycle always begins with Laser.
            attackType = RivalAttackType.Laser;

            reticlePosition = new Vector2(-9999);
            reticle_Offset = 32.0f;
            reticle_Alpha = 0f;
            #endregion

            laserAlpha = 0;
            shotTimer = 0f;
        }

        #endregion

        #region "Setters and Getters"

        /// <summary>
        /// True only while Targeting, the one state that Command_BeginAttack accepts.
        /// </summary>
        public bool ReadyToAttack
        {
            get
            {
                if (bossState == SemiCoreState.Targeting)
                {
                    return true;
                }

                return false;
            }
        }

        B_Coop_PII parent;
        public void SetParent(B_Coop_PII parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// True only during BeginAttack, when the reticle is locked on the parent's center.
        /// </summary>
        public bool DrawReticleAgain
        {
            get
            {
                if (BossState == SemiCoreState.BeginAttack)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Clears timer and phase by hand because the setter skips them when the boss is already
        /// Idle.
        /// </summary>
        public void Command_ForceIdle()
        {
            BossState = SemiCoreState.Idle;
            attackPhase = 0;
            attackTimer = 0f;
        }

        /// <summary>
        /// Starts the reticle at the part that will fire: the middle missile cannon, the laser
        /// cannon or the roof flap, with the cockpit as a fallback. Offset and alpha are reset so
        /// the reticle fades in fully open. Calling this while already Targeting doesn't clear
        /// attackTimer, so the appear and hatch sounds don't play again.
        /// </summary>
        public void Command_BeginTargeting()
        {
            reticlePosition = cockpit_Position;

            if (attackType == RivalAttackType.Missiles)
            {
                reticlePosition = missileCannonM_Position;
            }

            if (attackType == RivalAttackType.Laser)
            {
                reticlePosition = laser_Position;
            }

            if (attackType == RivalAttackType.Nuke)
            {
                reticlePosition = flapRoof_Position;
            }

            reticle_Offset = 32.0f;
            reticle_Alpha = 0f;
            BossState = SemiCoreState.Targeting;
        }

        /// <summary>
        /// Sound, speech bubble and knockback happen only on entering Hurt; a hit while already
        /// Hurt re-arms the flinch and zeroes attackTimer, restarting the 1500 ms recovery.
        /// Knockback sets a negative X speed from Next(6, 10). Update adds 0.2 per frame to it, so
        /// a speed of -8 returns to zero after 40 frames at TimeSpeed 1.
        /// </summary>
        public void Command_TakeDamage()
        {
            if (BossState != SemiCoreState.Hurt)
            {
                MIRIZOAudioEngine.PlaySound("Semi Core Aim Failed");

                MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_RivalSpeechBubble>().SetParameters(this, false);

                if (!Game1.IsRivalInUse)
                {
                    MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", Center);
                }
                velocity.X = -Game1.RandomNumber.Next(6, 10);
            }
            BossState = SemiCoreState.Hurt;
            flinchIntensity = 16f;
            attackTimer = 0f;
        }

        /// <summary>
        /// Ignored unless Targeting, so an attack can only begin after the reticle has been
        /// started.
        /// </summary>
        public void Command_BeginAttack()
        {
            if (BossState != SemiCoreState.Targeting)
            {
                return;
            }
            BossState = SemiCoreState.BeginAttack;
        }

        #endregion

        /// <summary>
        /// Order matters: movement and hurtbox velocity come first, then the state machine, then
        /// base.Update, then the hurtboxes snap to their offsets, and last the animation timers run
        /// on the state this frame ended in.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // Speed eases right by 0.2 per frame and is clamped to [-10, 2]. Once the next step
            // would reach semiCoreTargetX, the body snaps there and stops, so it never rests to
            // the right of that X; starting right of it, it snaps on the first frame.
            velocity.X = MathHelper.Clamp(Velocity.X + 0.2f * MIRIZOTimeEngine.TimeSpeed, -10, 2);
            if (Center.X + Velocity.X * MIRIZOTimeEngine.TimeSpeed >= semiCoreTargetX)
            {
                center.X = semiCoreTargetX;
                Velocity = Vector2.Zero;
            }

            #region "Set Hurtbox stuff"
            // Hurtboxes get the body's velocity, and after base.Update they are also teleported to
            // their exact offsets.
            hb_cockpit.Velocity = Velocity;
            hb_container.Velocity = Velocity;
            #endregion

            // Default vertical rumble of up to 6 units either way; the missile and nuke phases
            // below overwrite it within the same frame.
            desiredShakeVector.X = 0f;
            desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 12f;

            // The blocker is parked every frame, and only the Laser state moves it back onto the
            // parent, so it sits there only while that state runs.
            laserBlocker_valentine.Teleport(new Vector2(-9999));

            // Falling back to Idle before the switch means no state that reads parent.Center runs
            // without a live parent; Idle checks for null itself.
            if (parent == null || !parent.Alive)
            {
                BossState = SemiCoreState.Idle;
            }

            #region "Boss State Update"
            // Base spin of 1.5 degrees per frame; Hurt subtracts the same amount to cancel it and
            // Targeting adds 6.5 more while homing.
            Reticle_RotationDeg += RETICLE_IDLE_ROTATION_SPEED * MIRIZOTimeEngine.TimeSpeed;

            switch (BossState)
            {
                case SemiCoreState.Idle:
                    {
                        loopingCue_laserCooldown.Volume = 0f;
                        loopingCue_laserFire.Volume = 0f;
                        loopingCue_laserWarmup.Volume = 0f;

                        cockpitAnimation = RivalCockpitAnimation.Idle;

                        nukePosition = new Vector2(-9999);

                        #region "Laser Turning"

                        // While Laser is the queued attack, the cannon tracks the parent.
                        // Otherwise it eases toward 110 degrees by 5% of the gap per frame, so 200
                        // becomes 195.5.
                        if (attackType == RivalAttackType.Laser && parent != null)
                        {
                            LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, parent.Center)));
                        }
                        else
                        {
                            LaserCannon_RotationDeg = MathHelper.Lerp(LaserCannon_RotationDeg, 110f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                        }
                        #endregion

                        #region "Reticles"
                        // Idle hides the reticle every frame and resets it fully open with its
                        // first frame.
                        reticlePosition = new Vector2(-9999);
                        reticle_Offset = 32.0f;
                        reticle_Alpha = 0f;
                        reticle_animFrameX = 0;
                        #endregion

                    }
                    break;
                case SemiCoreState.Targeting:
                    {
                        #region "Flaps + States"

                        // attackTimer is 0 only on the first Targeting frame after the setter
                        // cleared it; setting it to 1 makes these sounds play once. The hatch
                        // sound plays only if that flap is under half open, so a hatch left open
                        // stays quiet.
                        if (attackTimer == 0f)
                        {
                            MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear");

                            if (attackType == RivalAttackType.Nuke && flapLerp_roof < 0.5f)
                                MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Hatch Open", flapRoof_Position, 0.925f);
                            else if (attackType == RivalAttackType.Missiles && flapLerp_missiles < 0.5f)
                                MIRIZOAudioEngine.PlaySound("Semi Core Back Missile Hatch Open", flapMissiles_Position, 0.925f);
                            else if (attackType == RivalAttackType.Laser && flapLerp_laser < 0.5f)
                                MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Open", flapLaser_Position, 0.925f);

                            attackTimer = 1f;
                        }
                        // Opens only the flap for the queued attack; the roof flap covers Nuke.
                        if (attackType == RivalAttackType.Missiles)
                        {
                            flapLerp_missiles = MathHelper.Clamp(flapLerp_missiles + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);
                        }
                        else if (attackType == RivalAttackType.Laser)
                        {
                            flapLerp_laser = MathHelper.Clamp(flapLerp_laser + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);
                        }
                        else
                        {
                            flapLerp_roof = MathHelper.Clamp(flapLerp_roof + FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);
                        }
                        #endregion


                        // parent is non-null here because of the Idle fallback before the switch.
                        LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, parent.Center)));

                        attackTimer += elapsedTimeMilliseconds;

                        #region "Reticles"
                        // After 250 ms the reticle fades in by 16 per frame, fully visible in 16
                        // frames. Its corners close by 15% per frame: 32 becomes 27.2 after one
                        // frame and drops under 0.2 after about 32 frames.
                        if (attackTimer > 250f)
                        {
                            reticle_Alpha = MathHelper.Clamp(reticle_Alpha + 16 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                            reticle_Offset = MathHelper.Lerp(reticle_Offset, 0f, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                        }

                        // From 1000 ms the rival fiddles until the reticle reaches the parent,
                        // which sets Idle again below.
                        if (attackTimer >= 1000f)
                        {
                            cockpitAnimation = RivalCockpitAnimation.Fiddling;
                        }

                        // Once closed, the reticle moves 24 units per frame toward the parent and
                        // spins an extra 6.5 degrees. Within 24 × 1.5 = 36 units it snaps onto the
                        // parent's center and follows it there on later frames.
                        float movementRate = 24f;
                        if (reticle_Offset <= 0.2f)
                        {
                            Vector2 targetVector = (reticlePosition - parent.Center);
                            if (targetVector.Length() > movementRate * RETICLE_IDLE_ROTATION_SPEED)
                            {
                                reticlePosition += MIRIZOUtility.NormalizedVectorFacingTarget(reticlePosition, parent.Center) * movementRate * MIRIZOTimeEngine.TimeSpeed;
                                Reticle_RotationDeg += 6.5f * MIRIZOTimeEngine.TimeSpeed;
                            }
                            else
                            {
                                reticlePosition = parent.Center;
                                cockpitAnimation = RivalCockpitAnimation.Idle;
                            }
                        }
                        #endregion


                    }
                    break;
                case SemiCoreState.Hurt:
                    {
                        // Hurt keeps the damaged rival showing, and the cannon keeps tracking only
                        // if the laser is queued.
                        cockpitAnimation = RivalCockpitAnimation.Damaged;

                        if (attackType == RivalAttackType.Laser)
                        {
                            LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, parent.Center)));
                        }

                        // Zeroing the reticle timer every frame keeps it below 200 ms in the
                        // animation block, so the frame stays at 0.
                        reticle_animFrameX = 0;
                        reticle_animTimer = 0f;

                        // Cancels the base spin added before the switch, so the reticle stops
                        // turning while Hurt.
                        Reticle_RotationDeg -= RETICLE_IDLE_ROTATION_SPEED * MIRIZOTimeEngine.TimeSpeed; ;

                        // The corners reopen by 25% of the gap per frame. From 0 they come within
                        // 0.0005 of 32 after about 39 frames, and then the reticle is parked.
                        float reversedOffset = 32.0f;
                        reticle_Offset = MathHelper.Lerp(reticle_Offset, reversedOffset, 0.25f * MIRIZOTimeEngine.TimeSpeed);
                        if (reticle_Offset >= reversedOffset - 0.0005f)
                        {
                            reticlePosition = new Vector2(-9999);
                        }

                        // Returns to Idle 1500 ms after the last hit, because each new hit zeroes
                        // the timer.
                        attackTimer += elapsedTimeMilliseconds;
                        if (attackTimer >= 1500f)
                        {
                            BossState = SemiCoreState.Idle;
                        }
                    }
                    break;
                case SemiCoreState.BeginAttack:
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        // Adds twice the frame time on top of the normal add later in Update, so
                        // reticle frames step about three times as often, roughly every 67 ms
                        // instead of 200.
                        reticle_animTimer += elapsedTimeMilliseconds * 2;

                        LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, parent.Center)));

                        if (attackPhase == 0)
                        {
                            // The setter zeroed attackTimer on entry, so the speech bubble and
                            // laugh fire on the first frame only.
                            if (attackTimer <= 0f)
                            {
                                attackTimer = 1f;
                                MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_RivalSpeechBubble>().SetParameters(this, true);

                                if (!Game1.IsRivalInUse)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                                }
                            }

                            // The reticle is locked onto the parent's current center for the whole
                            // 500 ms.
                            reticlePosition = parent.Center;

                            if (attackTimer <= 0f)
                            {
                                attackTimer = 1f;
                                MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm", reticlePosition);
                            }

                            // After 500 ms the reticle is parked and attackType picks the attack
                            // state; any type other than Laser or Missiles goes to Nuke.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500f)
                            {
                                reticlePosition = new Vector2(-9999);

                                if (attackType == RivalAttackType.Laser)
                                {
                                    BossState = SemiCoreState.Laser;
                                }
                                else if (attackType == RivalAttackType.Missiles)
                                {
                                    BossState = SemiCoreState.Missiles;
                                }
                                else
                                {
                                    BossState = SemiCoreState.Nuke;
                                }
                            }
                        }
                    }
                    break;
                case SemiCoreState.Laser:
                    {
                        // Four phases: 64 ms with the ray parked, a 500 ms warm-up, 1250 ms of
                        // firing and 250 ms of cooling, then EndAttack. The cannon tracks the
                        // parent every frame and the laser blocker sits on the parent throughout.
                        float lazerTimer_Warming = 500f;
                        float lazerTimer_Firing = 1250f;
                        float lazerTimer_Cooling = 250f;

                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        LaserCannon_RotationDeg = MathHelper.ToDegrees(MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.NormalizedVectorFacingTarget(laser_Position, parent.Center)));

                        laserBlocker_valentine.Teleport(parent.Center);

                        if (attackPhase == 0)
                        {
                            shotTimer = 0.0f;
                            // Phase 0 waits 64 ms with the ray cast straight up from the parked
                            // position; Draw shows the laser only from phase 1 on.
                            laserRay.FindCollision(new Vector2(-9999), new Vector2(0f, -1f), false, false, false, -1, ReflectType.Unreflectable, false);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 64f)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // The warm-up loop's volume moves a quarter of the way to 1 each
                            // frame. Alpha rises with time but never below 64: 127 at 250 ms and
                            // 255 at 500 ms.
                            loopingCue_laserWarmup.Update(laser_Position, 0f, MathHelper.Lerp(loopingCue_laserWarmup.Volume, 1, 0.25f));

                            laserRay.FindCollision(Laser_Origin, Laser_DirectionVector, false, true, false, -1, ReflectType.Unreflectable, false);
                            laserAlpha = (byte)MathHelper.Clamp(attackTimer / lazerTimer_Warming * 255f, 64f, 255f);
                            attackTimer += elapsedTimeMilliseconds;
                            // At the end of warm-up the firing loop takes over at full volume and
                            // the phase advances with a fresh timer.
                            if (attackTimer >= lazerTimer_Warming)
                            {
                                loopingCue_laserWarmup.Volume = 0f;
                                loopingCue_laserFire.Volume = 1f;

                                if (!Game1.IsRivalInUse)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                                }

                                attackPhase++;
                                attackTimer = 0f;
                            }

                            // Shake grows with the warm-up from 2 to 24, for example 12 at 250 ms.
                            Game1.Camera.Shake(MathHelper.Clamp(attackTimer / lazerTimer_Warming * 24f, 2f, 24f), 0.925f);

                        }
                        else if (attackPhase == 2)
                        {
                            loopingCue_laserWarmup.Volume = 0f;
                            loopingCue_laserFire.Volume = 1f;

                            cockpitAnimation = RivalCockpitAnimation.Laughing;

                            laserRay.FindCollision(Laser_Origin, Laser_DirectionVector, false, true, false, -1, ReflectType.Unreflectable, false);
                            laserAlpha = 255;
                            // Every 140 ms of firing calls parent.Command_BreakShield, about eight
                            // calls over the 1250 ms, depending on frame length.
                            shotTimer += elapsedTimeMilliseconds;
                            if (shotTimer >= 140f)
                            {
                                parent.Command_BreakShield();
                                shotTimer = 0f;
                            }

                            Game1.Camera.Shake(50f, 0.95f);

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= lazerTimer_Firing)
                            {
                                loopingCue_laserFire.Volume = 0f;
                                loopingCue_laserCooldown.Volume = 1f;

                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            // The cooldown loop eases 2.5% per frame toward silence. Alpha is (1 −
                            // t/500) × 255 with a floor of 32: 255 at the start of cooling and 127
                            // at 250 ms, when it ends.
                            loopingCue_laserCooldown.Update(laser_Position, 0f, MathHelper.Lerp(loopingCue_laserCooldown.Volume, 0f, 0.025f));
                            cockpitAnimation = RivalCockpitAnimation.Laughing;
                            laserRay.FindCollision(Laser_Origin, Laser_DirectionVector, false, true, false, -1, ReflectType.Unreflectable, false);
                            laserAlpha = (byte)MathHelper.Clamp((1f - (attackTimer / lazerTimer_Warming)) * 255f, 32f, 255f);
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= lazerTimer_Cooling)
                            {
                                // All three loops are muted before EndAttack, so no laser sound
                                // carries over.
                                loopingCue_laserWarmup.Volume = 0f;
                                loopingCue_laserFire.Volume = 0f;
                                loopingCue_laserCooldown.Volume = 0f;

                                BossState = SemiCoreState.EndAttack;
                            }
                        }
                    }
                    break;
                case SemiCoreState.Missiles:
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        // Phase 0 clears the shot counters and waits 64 ms.
                        if (attackPhase == 0)
                        {
                            shotTimer = 0f;
                            shotCounter = 0;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 64f)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            shotTimer += elapsedTimeMilliseconds;

                            // A missile spawns once shotTimer passes 32 ms, and the timer restarts
                            // at a random negative value from Next(-64, 0), so each gap is 32 ms
                            // plus up to 64 more. The missile starts with velocity (-25, 0) and
                            // targets the parent; the Teleport below decides where it starts.
                            if (shotTimer > 32f)
                            {
                                WE_Coop_SemiCore_Missile missile = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_SemiCore_Missile>(Game1.CursorPosition_WorldSpace, new Vector2(-25f, 0f));
                                missile.SetTarget(parent);

                                MIRIZOAudioEngine.PlaySound("Generic Shoot Rocket", flapMissiles_Position);

                                #region "Missile Cannon Picker"
                                // One of the three cannons is picked at random for each missile.
                                int picker = Game1.RandomNumber.Next(0, 3);

                                if (picker == 0)
                                    missile.Teleport(missileCannonT_Position);

                                else if (picker == 1)
                                    missile.Teleport(missileCannonM_Position);

                                else
                                    missile.Teleport(missileCannonB_Position);
                                #endregion

                                // A one-frame push of 64 on X: the shake easing turns it into 32,
                                // then 16 and 8 as the desired value returns to 0.
                                desiredShakeVector.X = 64f;
                                Game1.Camera.Shake(25f, 0.925f);
                                shotCounter++;
                                shotTimer = Game1.RandomNumber.Next(-64, 0);
                            }
                            // The volley ends after eight missiles.
                            if (shotCounter >= 8)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            // Waits 1500 ms after the last missile, then laughs and moves to
                            // EndAttack.
                            if (attackTimer >= 750 * 2)
                            {
                                if (!Game1.IsRivalInUse)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                                }

                                BossState = SemiCoreState.EndAttack;
                            }
                        }
                    }
                    break;
                case SemiCoreState.Nuke:
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;
                        // Phases: 64 ms lead-in, 400 ms wind-up, the sprite climbing off screen, a
                        // 500 ms pause, the nuke entity spawning, and a 1000 ms wait before
                        // EndAttack.
                        if (attackPhase == 0)
                        {
                            shotTimer = 0f;
                            shotCounter = 0;
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 64f)
                            {
                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else if (attackPhase == 1)
                        {
                            // Stronger rumble of up to 12 units either way on both axes during the
                            // wind-up.
                            desiredShakeVector.X = (Game1.RandomNumber.NextFloat() - 0.5f) * 24f;
                            desiredShakeVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f) * 24f;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 400f)
                            {
                                // At launch shakeVector jumps straight to 96 on Y instead of
                                // easing, and the nuke sprite appears 800 left of and 320 above
                                // drawOrigin.
                                shakeVector.Y = 96f;
                                Game1.Camera.Shake(64f, 0.95f);
                                MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Launch", flapRoof_Position, 1f, -99f, true);

                                attackPhase++;
                                attackTimer = 0f;
                                nukePosition = new Vector2(drawOrigin.X - 800f, drawOrigin.Y - 320f);
                            }
                        }
                        else if (attackPhase == 2)
                        {
                            // The sprite climbs 64 units per frame, following the body's X, until
                            // it is more than 128 above the camera's top edge; then it is parked.
                            nukePosition = new Vector2(drawOrigin.X - 800f, nukePosition.Y - 64f * MIRIZOTimeEngine.TimeSpeed);
                            if (nukePosition.Y < Game1.Camera.ViewArea.Top - 128)
                            {
                                nukePosition = new Vector2(-9999);
                                attackPhase++;
                                attackTimer = 0f;
                            }

                        }
                        else if (attackPhase == 3)
                        {
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 500f)
                            {
                                // The nuke entity spawns 200 above the camera's top, at the
                                // parent's X, and targets the parent.
                                WE_Coop_SemiCore_Nuke nuke = MIRIZOEntityEngine.MakeGenericEntity<WE_Coop_SemiCore_Nuke>(new Vector2(parent.Center.X, Game1.Camera.ViewArea.Top - 200));
                                nuke.SetTarget(parent);

                                if (!Game1.IsRivalInUse)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", Center);
                                }

                                attackPhase++;
                                attackTimer = 0f;
                            }
                        }
                        else
                        {
                            cockpitAnimation = RivalCockpitAnimation.Laughing;

                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 1000f)
                            {
                                BossState = SemiCoreState.EndAttack;
                            }
                        }
                    }
                    break;
                case SemiCoreState.EndAttack:
                    {
                        cockpitAnimation = RivalCockpitAnimation.Laughing;

                        // Every frame all flaps close and the cannon eases back toward 110
                        // degrees.
                        flapLerp_missiles = MathHelper.Clamp(flapLerp_missiles - FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);
                        flapLerp_laser = MathHelper.Clamp(flapLerp_laser - FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);
                        flapLerp_roof = MathHelper.Clamp(flapLerp_roof - FLAP_MOVE_SPEED * MIRIZOTimeEngine.TimeSpeed, 0f, 1f);

                        LaserCannon_RotationDeg = MathHelper.Lerp(LaserCannon_RotationDeg, 110f, 0.05f * MIRIZOTimeEngine.TimeSpeed);

                        if (attackPhase == 0)
                        {
                            #region "Close flaps and update attackType"
                            // Phase 0 lasts one frame: it plays the hatch-close sound at the flap
                            // of the attack that just ran.
                            if (attackType == RivalAttackType.Nuke)
                                MIRIZOAudioEngine.PlaySound("Semi Core Mega Missile Hatch Close", flapRoof_Position, 0.925f);

                            else if (attackType == RivalAttackType.Missiles)
                                MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Close", flapMissiles_Position, 0.925f);

                            else
                                MIRIZOAudioEngine.PlaySound("Semi Core Lazer Hatch Close", flapLaser_Position, 0.925f);


                            // Advances Laser to Nuke to Missiles to Laser, so the attacks always
                            // come in that order.
                            if (attackType == RivalAttackType.Laser)
                                attackType = RivalAttackType.Nuke;

                            else if (attackType == RivalAttackType.Nuke)
                                attackType = RivalAttackType.Missiles;

                            else
                                attackType = RivalAttackType.Laser;
                            #endregion
                            
                            attackPhase++;
                            attackTimer = 0f;
                        }
                        else
                        {
                            // Holds for 2000 ms after the hatch frame, then returns to Idle.
                            attackTimer += elapsedTimeMilliseconds;
                            if (attackTimer >= 1000f)
                            {
                                cockpitAnimation = RivalCockpitAnimation.Laughing;
                            }
                            if (attackTimer >= 2000f)
                            {
                                BossState = SemiCoreState.Idle;
                            }
                        }

                    }
                    break;
            }
            #endregion
            base.Update(elapsedTimeMilliseconds);

            // Teleporting after base.Update pins both hurtboxes to where Center ended up this
            // frame.
            hb_container.Teleport(hbContainer_Position);
            hb_cockpit.Teleport(hbCockpit_Position);

            #region "Animation Stuff"

            // Cockpit frames step every 125 ms; Damaged adds an extra half of the frame time,
            // stepping about every 83 ms.
            cockpit_animTimer += elapsedTimeMilliseconds;

            if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animTimer += elapsedTimeMilliseconds * 0.5f;
            }

            if (rival_armAnimTimer > 0f)
            {
                rival_armAnimTimer -= elapsedTimeMilliseconds;
            }

            // Idle cycles four frames on row 0, Damaged and Laughing three frames on rows 1 and 2,
            // and Shooting two frames on row 3. Fiddling draws Next(0, 6); 3 or more shows column
            // 3 on a random row from Next(1, 3).
            if (cockpit_animTimer >= 125f)
            {
                switch (cockpitAnimation)
                {
                    case RivalCockpitAnimation.Idle:
                        {
                            cockpit_animFrameY = 0;
                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 3)
                            {
                                cockpit_animFrameX = 0;
                            }
                        }
                        break;
                    case RivalCockpitAnimation.Damaged:
                        {
                            cockpit_animFrameY = 1;
                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                            {
                                cockpit_animFrameX = 0;
                            }
                        }
                        break;
                    case RivalCockpitAnimation.Laughing:
                        {
                            cockpit_animFrameY = 2;
                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 2)
                            {
                                cockpit_animFrameX = 0;
                            }
                        }
                        break;
                    case RivalCockpitAnimation.Fiddling:
                        {
                            cockpit_animFrameY = 0;
                            cockpit_animFrameX = Game1.RandomNumber.Next(0, 6);
                            if (cockpit_animFrameX >= 3)
                            {
                                cockpit_animFrameX = 3;
                                cockpit_animFrameY = Game1.RandomNumber.Next(1, 3);
                            }
                        }
                        break;
                    case RivalCockpitAnimation.Shooting:
                        {
                            cockpit_animFrameY = 3;
                            cockpit_animFrameX++;
                            if (cockpit_animFrameX > 1)
                            {
                                cockpit_animFrameX = 0;
                            }
                        }
                        break;
                }

                cockpit_animTimer = 0f;
            }

            // Clamping every frame, not only on a step, keeps the frame in range as soon as the
            // animation changes; Idle at column 3 switching to Laughing shows column 2 at once.
            if (cockpitAnimation == RivalCockpitAnimation.Idle)
            {
                cockpit_animFrameX = (int)(MathHelper.Clamp(cockpit_animFrameX, 0f, 3f));
                cockpit_animFrameY = 0;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Damaged)
            {
                cockpit_animFrameX = (int)(MathHelper.Clamp(cockpit_animFrameX, 0f, 2f));
                cockpit_animFrameY = 1;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Laughing)
            {
                cockpit_animFrameX = (int)(MathHelper.Clamp(cockpit_animFrameX, 0f, 2f));
                cockpit_animFrameY = 2;
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Fiddling)
            {
                cockpit_animFrameX = (int)(MathHelper.Clamp(cockpit_animFrameX, 0f, 3f));
                cockpit_animFrameY = (int)(MathHelper.Clamp(cockpit_animFrameY, 0f, 2f));
            }
            else if (cockpitAnimation == RivalCockpitAnimation.Shooting)
            {
                cockpit_animFrameX = (int)(MathHelper.Clamp(cockpit_animFrameX, 0f, 1f));
                cockpit_animFrameY = 3;
            }

            // Lerps from the new aim toward the old direction by 0.15, so each frame keeps 85% of
            // the direction from the arm pivot to Game1.Player and 15% of the previous one.
            rival_armDirectionVector = Vector2.Lerp(MIRIZOUtility.NormalizedVectorFacingTarget(rival_ArmPivot, Game1.Player.Center), rival_armDirectionVector, 0.15f * MIRIZOTimeEngine.TimeSpeed);
            float rival_headRotDot = Vector2.Dot(new Vector2(0f, -1f), MIRIZOUtility.SafeNormalize(rival_armDirectionVector));

            // The dot product with straight up picks the head row. Above 0.9 (near up) gives 1 and
            // below -0.9 (near down) gives 6. Otherwise the side and tilt give 0, 3 or 5 on the
            // left and 2, 4 or 7 on the right, with |dot| under 0.4 counting as level; (-1, 0)
            // gives dot 0 and row 3.
            if (rival_headRotDot > 0.9f)
            {
                rival_headFrameY = 1;
            }
            else if (rival_headRotDot < -0.9f)
            {
                rival_headFrameY = 6;
            }
            else if (rival_armDirectionVector.X < 0f)
            {
                if (Math.Abs(rival_headRotDot) < 0.4f)
                {
                    rival_headFrameY = 3;
                }
                else if (rival_headRotDot > 0f)
                {
                    rival_headFrameY = 0;
                }
                else
                {
                    rival_headFrameY = 5;
                }
            }
            else if (Math.Abs(rival_headRotDot) < 0.4f)
            {
                rival_headFrameY = 4;
            }
            else if (rival_headRotDot > 0f)
            {
                rival_headFrameY = 2;
            }
            else
            {
                rival_headFrameY = 7;
            }

            #region "Laser Stuff"
            // Scrolls the beam texture 16 per frame, wrapped within 0 to 150: 10 becomes -6 and
            // then 144.
            LaserBeamOffset -= (int)(16f * MIRIZOTimeEngine.TimeSpeed);

            beamAnimTimer += elapsedTimeMilliseconds;
            // Alternates 0 and -1 about every 31 ms: -1 stays, and the next step to -2 resets it
            // to 0. DrawLaser multiplies it by 8 to shift the thin beam's source row.
            if (beamAnimTimer > 31 )
            {
                beamFrameY--;
                if (beamFrameY < -1)
                    beamFrameY = 0;

                beamAnimTimer = 0f;
            }

            // The flare grows by 7.5% of itself per frame times TimeSpeed; three full steps take
            // 3.25 to about 4.04.
            float fxScaleFade = fxScale * 1.075f - fxScale;
            fxScaleFade *= MIRIZOTimeEngine.TimeSpeed;
            fxScale += fxScaleFade;

            scaleTimer += elapsedTimeMilliseconds;
            // Every 62 ms the flare snaps back to 3.25 and takes a new random rotation.
            if (scaleTimer >= 62f)
            {
                fxRotation = MIRIZOUtility.Vector2ToRadians(MIRIZOUtility.GetRandomVector2());
                fxScale = 3.25f;
                scaleTimer = 0f;
            }
            #endregion

            // Covers half the gap per frame, so sudden kicks show as a quick lurch that settles
            // over a few frames.
            shakeVector = Vector2.Lerp(shakeVector, desiredShakeVector, 0.5f * MIRIZOTimeEngine.TimeSpeed);

            #region "Reticle / Animation Stuff"
            reticle_animTimer += elapsedTimeMilliseconds;
            // Steps every 200 ms, using frames 2 and 3 during BeginAttack and 0 and 1 otherwise;
            // the lower bound checks pull a frame from the other pair into range when the state
            // changes.
            if (reticle_animTimer >= 200f)
            {
                reticle_animFrameX++;
                if (BossState == SemiCoreState.BeginAttack)
                {
                    if (reticle_animFrameX < 2)
                    {
                        reticle_animFrameX = 2;
                    }
                    if (reticle_animFrameX > 3)
                    {
                        reticle_animFrameX = 2;
                    }
                }
                else
                {
                    if (reticle_animFrameX < 0)
                    {
                        reticle_animFrameX = 0;
                    }
                    if (reticle_animFrameX > 1)
                    {
                        reticle_animFrameX = 0;
                    }
                }

                reticle_animTimer = 0f;
            }
            #endregion

            #region "Wheels"
            wheels_animTimer += elapsedTimeMilliseconds;
            // Two wheel frames alternate roughly every 31 ms.
            if (wheels_animTimer > 31f)
            {
                wheels_animFrameX++;
                if (wheels_animFrameX > 1)
                {
                    wheels_animFrameX = 0;
                }

                wheels_animTimer = 0f;
            }
            #endregion

            #region "Jets"
            jetFlame_animTimer += elapsedTimeMilliseconds;
            // Three flame frames cycle every 20 ms; Draw shows them only when the jet flaps are at
            // least 0.95 open.
            if (jetFlame_animTimer >= 20f)
            {
                jetFlame_animFrameX++;
                if (jetFlame_animFrameX > 2)
                {
                    jetFlame_animFrameX = 0;
                }

                jetFlame_animTimer = 0f;
            }
            #endregion
            #region "Nukes"
            nuke_animTimer += elapsedTimeMilliseconds;
            // Three nuke frames cycle roughly every 31 ms. While the sprite's Y is above the
            // container hurtbox's MinY, each step also spawns a fire trail 160 below it at a
            // random X offset within 96.
            if (nuke_animTimer > 31f)
            {
                nuke_animFrameY++;
                if (nuke_animFrameY > 2)
                    nuke_animFrameY = 0;

                if (nukePosition.Y < hb_container.MinY)
                {
                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(nukePosition + new Vector2(Game1.RandomNumber.Next(-96, 96), 160), new Vector2(0f, 16f), true, true);
                }

                nuke_animTimer = 0f;
            }

            // A negative value keeps the warning off with its timer cleared. Otherwise every 64 ms
            // the loop redraws until it gets a frame from 0 to 3 different from the last one.
            if (nukeWarning_animFrameY < 0)
            {
                nukeWarning_animFrameY = -1;
                nukeWarning_animTimer = 0f;
            }
            else
            {
                nukeWarning_animTimer += elapsedTimeMilliseconds;
                if (nukeWarning_animTimer >= 64f)
                {
                    int lastNukeFrame = nukeWarning_animFrameY;
                    while (lastNukeFrame == nukeWarning_animFrameY)
                    {
                        nukeWarning_animFrameY = Game1.RandomNumber.Next(0, 4);
                    }
                    nukeWarning_animTimer = 0f;
                }

            }
            #endregion

            #region "Jiggle"
            // A random direction, normalized and scaled by flinchIntensity, so the jitter's length
            // equals the intensity.
            flinchVector.X = (Game1.RandomNumber.NextFloat() - 0.5f);
            flinchVector.Y = (Game1.RandomNumber.NextFloat() - 0.5f);
            flinchVector = MIRIZOUtility.SafeNormalize(flinchVector);
            flinchVector *= flinchIntensity;

            // Intensity keeps 95% per frame: 16 becomes 15.2 and falls under 1.6 after about 45
            // frames.
            flinchIntensity = MathHelper.Lerp(flinchIntensity, 0f, 0.05f * MIRIZOTimeEngine.TimeSpeed);
            #endregion

            #endregion
        }

        /// <summary>
        /// Wraps by one turn only: 360.5 becomes 0.5, -1.5 becomes 358.5, and exactly 360 is kept.
        /// Callers change it by at most 8 degrees per frame, so one correction is enough.
        /// </summary>
        public float Reticle_RotationDeg
        {
            get { return reticle_rotationDeg; }
            set
            {
                reticle_rotationDeg = value;
                if (reticle_rotationDeg < 0f)
                {
                    reticle_rotationDeg += 360f;
                }
                if (reticle_rotationDeg > 360f)
                {
                    reticle_rotationDeg -= 360f;
                }
            }
        }


        Vector2 origin { get { return Center; } }
        /// <summary>
        /// Center plus shake and flinch. Every drawn part except the wheels hangs from it, so the
        /// wheels ignore the shake and follow only the flinch.
        /// </summary>
        Vector2 drawOrigin { get { return Center + shakeVector + flinchVector; } }

        /// <summary>
        /// Each part offset is in texels, scaled by 4 to match the draw scale and turned by
        /// rotationRad about drawOrigin; with no rotation the cockpit sits 28 right of and 396
        /// above it.
        /// </summary>
        Vector2 cockpit_Position { get { return drawOrigin + Vector2.Transform(new Vector2(7, -99) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 rival_HeadPosition { get { return cockpit_Position; } }
        Vector2 rival_ArmPivot { get { return drawOrigin + Vector2.Transform(new Vector2(5, -90) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        /// <summary>
        /// Flips the arm sprite when it points left, so the same frames serve both sides.
        /// </summary>
        SpriteEffects rival_ArmSpriteEffects { get { if (rival_armDirectionVector.X < 0f) { return SpriteEffects.FlipHorizontally; } return SpriteEffects.None; } }
        /// <summary>
        /// 128 units out from the arm pivot along the eased arm direction.
        /// </summary>
        Vector2 rival_MuzzlePosition { get { return (rival_ArmPivot + MIRIZOUtility.SafeNormalize(rival_armDirectionVector) * 128f); } }
        /// <summary>
        /// Column 0 for sideways aim; when |X| is under 0.4 the arm counts as vertical, giving 2
        /// for up and 4 for down. One is added while rival_armAnimTimer is running.
        /// </summary>
        int rival_ArmFrameX { get { int result = 0; if (Math.Abs(rival_armDirectionVector.X) < 0.4f) { if (rival_armDirectionVector.Y < 0f) { result = 2; } else { result = 4; } } if (rival_armAnimTimer > 0f) { result++; } return result; } }

        #region "Roof Various"

        /// <summary>
        /// Lerps between the closed and open offsets by the flap value; the roof opens 8 texels, 32
        /// units, downward, so at 0.5 it sits 16 lower than closed.
        /// </summary>
        Vector2 flapRoof_Position { get { return Vector2.Lerp(flapRoof_Position_CLOSED, flapRoof_Position_OPEN, flapLerp_roof); } }
        Vector2 flapRoof_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-201, -143) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapRoof_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-201, -135) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// The missile flap opens 40 texels right and 40 down, 160 units each way at scale 4.
        /// </summary>
        Vector2 flapMissiles_Position { get { return Vector2.Lerp(flapMissiles_Position_CLOSED, flapMissiles_Position_OPEN, flapLerp_missiles); } }
        Vector2 flapMissiles_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-326, -86) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapMissiles_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-286, -46) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        /// <summary>
        /// Three launch points stacked 22 texels (88 units) apart; the missile phase picks one at
        /// random per shot.
        /// </summary>
        Vector2 missileCannonT_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -105) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 missileCannonM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -83) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 missileCannonB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-360, -61) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Pivot of the laser cannon; the reticle starts here for a laser attack and the cannon
        /// aims from here.
        /// </summary>
        Vector2 laser_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-70, -92) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapLaser_Position { get { return Vector2.Lerp(flapLaser_Position_CLOSED, flapLaser_Position_OPEN, flapLerp_laser); } }
        Vector2 flapLaser_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-76, -86) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapLaser_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-116, -46) * 4, Matrix.CreateRotationZ(rotationRad)); } }


        #endregion
        #region "Laser Positions/Ray"
        /// <summary>
        /// Same one-turn wrap as Reticle_RotationDeg; the tracking results fed in stay within a
        /// turn of 0 to 360.
        /// </summary>
        float LaserCannon_RotationDeg
        {
            get { return laserCannon_RotationDeg; }
            set
            {
                laserCannon_RotationDeg = value;
                if (laserCannon_RotationDeg < 0f)
                {
                    laserCannon_RotationDeg += 360f;
                }
                if (laserCannon_RotationDeg > 360f)
                {
                    laserCannon_RotationDeg -= 360f;
                }
            }
        }
        float LaserCannon_RotationRad
        {
            get { return MathHelper.ToRadians(LaserCannon_RotationDeg); }
        }
        /// <summary>
        /// Rotating (0, -1) by the angle: 0 degrees points up and 90 right, and 110 points right
        /// and slightly down, since +Y is down on screen.
        /// </summary>
        Vector2 Laser_DirectionVector { get { return Vector2.Transform(new Vector2(0f, -1f), Matrix.CreateRotationZ(LaserCannon_RotationRad)); } }

        /// <summary>
        /// The ray starts 112 units out along the barrel rather than at the pivot.
        /// </summary>
        Vector2 Laser_Origin { get { return (laser_Position + (Laser_DirectionVector * 112)); } }
        #endregion

        #region "Jet Positions"
        /// <summary>
        /// Four jet mounts along the underside, used for both the nozzles and their flames.
        /// </summary>
        Vector2 jetB_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-292, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetBM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-240, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetFM_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-162, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 jetF_Position { get { return drawOrigin + Vector2.Transform(new Vector2(-110, -42) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// Both jet flaps lerp by flapLerp_jets; the open offsets are 52 texels, 208 units, higher
        /// than closed.
        /// </summary>
        Vector2 flapJetL_Position { get { return Vector2.Lerp(flapJetL_Position_CLOSED, flapJetL_Position_OPEN, flapLerp_jets); ; } }
        Vector2 flapJetL_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-266, -48) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapJetL_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-266, -100) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        Vector2 flapJetR_Position { get { return Vector2.Lerp(flapJetR_Position_CLOSED, flapJetR_Position_OPEN, flapLerp_jets); } }
        Vector2 flapJetR_Position_CLOSED { get { return drawOrigin + Vector2.Transform(new Vector2(-136, -48) * 4, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 flapJetR_Position_OPEN { get { return drawOrigin + Vector2.Transform(new Vector2(-136, -100) * 4, Matrix.CreateRotationZ(rotationRad)); } }

        #endregion

        #region "Wheels"
        /// <summary>
        /// flinchVector is added before the rotation and shakeVector is left out, so wheels jitter
        /// only when flinching.
        /// </summary>
        Vector2 smallWheelB_Position { get { return new Vector2(origin.X, origin.Y) + Vector2.Transform(new Vector2(-336, 7) * 4 + flinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelBM_Position { get { return new Vector2(origin.X, origin.Y) + Vector2.Transform(new Vector2(-284, 7) * 4 + flinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelFM_Position { get { return new Vector2(origin.X, origin.Y) + Vector2.Transform(new Vector2(-172, 7) * 4 + flinchVector, Matrix.CreateRotationZ(rotationRad)); } }
        Vector2 smallWheelF_Position { get { return new Vector2(origin.X, origin.Y) + Vector2.Transform(new Vector2(-120, 7) * 4 + flinchVector, Matrix.CreateRotationZ(rotationRad)); } }

        /// <summary>
        /// The big wheel sits at Center plus flinch, sharing the body's pivot.
        /// </summary>
        Vector2 bigWheel_Position { get { return new Vector2(origin.X, origin.Y) + flinchVector; } }
        #endregion

        /// <summary>
        /// Parts are drawn in a fixed sequence: back hull, flaps, nuke, cannon, jets, front hull,
        /// cockpit, wheels, then laser, hitboxes and reticle. Every call passes layer depth 0, so
        /// which part shows in front comes from call order and the batch's sort mode.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            #region "Base Draws"
            // Back hull drawn with pivot (379, 148) at scale 4, so drawOrigin sits at that texel
            // of the sprite.
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 0, 422, 174), Color.White, rotationRad, new Vector2(379, 148), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, flapRoof_Position, new Rectangle(634, 322, 108, 14), Color.White, rotationRad, new Vector2(54, 7), 4f, SpriteEffects.None, 0f);

            // The nuke sprite is always drawn, flipped vertically; when parked at (-9999) it lands
            // far away.
            spriteBatch.Draw(spriteSheet, nukePosition - shakeVector, new Rectangle(682, 104 * nuke_animFrameY, 70, 104), Color.White, rotationRad, new Vector2(35, 52), 4f, SpriteEffects.FlipVertically, 0f);

            // The cannon turns by its own angle about (31, 39) instead of by rotationRad.
            spriteBatch.Draw(spriteSheet, laser_Position, new Rectangle(360, 236, 62, 66), Color.White, LaserCannon_RotationRad, new Vector2(31, 39), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.FlipHorizontally, 0f);

            spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, flapJetL_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, flapJetR_Position, new Rectangle(434, 256, 108, 62), Color.White, rotationRad, new Vector2(54, 31), 4f, SpriteEffects.FlipHorizontally, 0f);

            if (flapLerp_jets > 0f)
            {
                spriteBatch.Draw(spriteSheet, flapMissiles_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, flapLaser_Position, new Rectangle(360, 302, 74, 74), Color.White, rotationRad, new Vector2(37, 37), 4f, SpriteEffects.FlipHorizontally, 0f);
            }

            // The front hull is drawn after the flaps, cannon and jets, at nearly the same pivot
            // as the back hull.
            spriteBatch.Draw(spriteSheet, drawOrigin, new Rectangle(0, 174, 360, 172), Color.White, rotationRad, new Vector2(380, 148), 4f, SpriteEffects.None, 0f);
            #endregion

            #region "Cockpit/Rival/Wheels"
            // The cockpit animation shows only when Game1.IsRivalInUse is false.
            if (!Game1.IsRivalInUse)
            {
                spriteBatch.Draw(spriteSheet, cockpit_Position, new Rectangle(422 + (cockpit_animFrameX * 64), cockpit_animFrameY * 64, 64, 64), Color.White, rotationRad, new Vector2(32, 32), 4f, SpriteEffects.None, 0f);
            }

            #region "small wheels"
            spriteBatch.Draw(spriteSheet, smallWheelB_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, smallWheelBM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, smallWheelFM_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, smallWheelF_Position, new Rectangle(434 + (wheels_animFrameX * 52), 318, 52, 52), Color.White, rotationRad, new Vector2(26, 26), 4f, SpriteEffects.None, 0f);
            #endregion

            #region "big wheels"
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(550 + (wheels_animFrameX * 66), 192, 66, 66), Color.White, rotationRad, new Vector2(33, 33), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, bigWheel_Position, new Rectangle(264, 346, 38, 38), Color.White, rotationRad, new Vector2(19, 19), 4f, SpriteEffects.None, 0f);
            #endregion

            #region "Jet Flames!"
            // Flames and then nozzle caps are drawn only once the jet flaps are at least 0.95
            // open.
            if (flapLerp_jets >= 0.95f)
            {
                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(542 + (jetFlame_animFrameX * 46), 258, 46, 64), Color.White, rotationRad, new Vector2(23, -8), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetB_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetBM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetFM_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
                spriteBatch.Draw(spriteSheet, jetF_Position, new Rectangle(360, 174, 62, 62), Color.White, rotationRad, new Vector2(31, 31), 4f, SpriteEffects.None, 0f);
            }
            #endregion

            if (!Game1.IsRivalInUse)
            {
                // The separate head and arm show only during the Shooting animation.
                if (cockpitAnimation == RivalCockpitAnimation.Shooting)
                {
                    spriteBatch.Draw(spriteSheet, rival_HeadPosition, new Rectangle(752, rival_headFrameY * 44, 44, 44), Color.White, rotationRad, new Vector2(22, 22), 4f, SpriteEffects.None, 0f);
                    spriteBatch.Draw(spriteSheet, rival_ArmPivot, new Rectangle(634 + (rival_ArmFrameX * 20), 336, 20, 44), Color.White, MIRIZOUtility.Vector2ToRadians(rival_armDirectionVector), new Vector2(10, 37), 4f, rival_ArmSpriteEffects, 0f);
                }
            }

            #endregion

            // The beam shows during warm-up, firing and cooling, not during the 64 ms lead-in.
            if (bossState == SemiCoreState.Laser && (attackPhase == 1 || attackPhase == 2 || attackPhase == 3))
            {
                DrawLaser(spriteBatch);
            }

            base.Draw(spriteBatch);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                hb_cockpit.Draw(spriteBatch);
                hb_container.Draw(spriteBatch);
            }
            // Drawn last so the reticle sits over the body and the beam.
            DrawReticle(spriteBatch);
        }

        public Vector2 ReticlePosition { get { return reticlePosition; } }

        #region "Draw Reticle"
        /// <summary>
        /// Draws four copies of one 32×32 corner turned 0, 90, 180 and 270 degrees about the pivot
        /// (32 + offset, 32 + offset). With offset 0 the pivot is the frame's bottom-right corner,
        /// so the corners meet at reticlePosition; at 32 each sits 32 texels (128 units) further
        /// out along both axes. Flinch is doubled here.
        /// </summary>
        public void DrawReticle(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(spriteSheet, reticlePosition + flinchVector * 2f, new Rectangle(346 + reticle_animFrameX * 32, 376, 32, 32), new Color(255, 255, 255, (int)reticle_Alpha), MathHelper.ToRadians(Reticle_RotationDeg), new Vector2(32 + reticle_Offset), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, reticlePosition + flinchVector * 2f, new Rectangle(346 + reticle_animFrameX * 32, 376, 32, 32), new Color(255, 255, 255, (int)reticle_Alpha), MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(90f), new Vector2(32 + reticle_Offset), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, reticlePosition + flinchVector * 2f, new Rectangle(346 + reticle_animFrameX * 32, 376, 32, 32), new Color(255, 255, 255, (int)reticle_Alpha), MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(180f), new Vector2(32 + reticle_Offset), 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(spriteSheet, reticlePosition + flinchVector * 2f, new Rectangle(346 + reticle_animFrameX * 32, 376, 32, 32), new Color(255, 255, 255, (int)reticle_Alpha), MathHelper.ToRadians(Reticle_RotationDeg) + MathHelper.ToRadians(270f), new Vector2(32 + reticle_Offset), 4f, SpriteEffects.None, 0f);
        }
        #endregion

        #region "Draw Laser"
        /// <summary>
        /// Wraps by one span of 150: -6 becomes 144 and 151 becomes 1. The per-frame change of 16
        /// keeps one correction enough.
        /// </summary>
        int LaserBeamOffset
        {
            get { return laserBeamOffset; }
            set
            {
                laserBeamOffset = value;
                if (laserBeamOffset < 0)
                {
                    laserBeamOffset += 150;
                }
                if (laserBeamOffset > 150)
                {
                    laserBeamOffset -= 150;
                }
            }
        }

        /// <summary>
        /// Always 1, so every source rectangle in DrawLaser uses the same strip.
        /// </summary>
        int LaserOffset { get { return 1; } }

        /// <summary>
        /// In phase 2 the full beam is a 28×150 strip scrolled by LaserBeamOffset, 6 times wide and
        /// stretched Length/150 along the ray (a 900-unit ray gives 6), with a flare at EndPoint.
        /// Warm-up and cooling draw a thin 150×6 line turned a further 90 degrees, because its
        /// length runs along X. The muzzle flare at StartPoint is drawn in all three phases.
        /// </summary>
        public void DrawLaser(SpriteBatch spriteBatch)
        {
            if (attackPhase == 2)
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, laserRay.StartPoint, new Rectangle(LaserOffset * 30, 674 + LaserBeamOffset, 28, 150), Color.White, laserRay.Rotation, new Vector2(14f, 0f), new Vector2(6f, laserRay.Length / 150f), SpriteEffects.None, 0f);
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, laserRay.EndPoint, new Rectangle(166, 674 + (LaserOffset * 92), 76, 76), new Color(255, 255, 255, (int)laserAlpha), fxRotation, new Vector2(38f, 38f), fxScale, SpriteEffects.None, 0f);
            }
            else
            {
                spriteBatch.Draw(MIRIZOResource.TextureEnemy, laserRay.StartPoint, new Rectangle(91, (759 + (LaserOffset * 92)) + (beamFrameY * 8), 150, 6), new Color(255, 255, 255, (int)laserAlpha), laserRay.Rotation + MathHelper.ToRadians(90), new Vector2(0, 3), new Vector2(laserRay.Length / 150f, 6), SpriteEffects.None, 0f);
            }

            spriteBatch.Draw(MIRIZOResource.TextureEnemy, laserRay.StartPoint, new Rectangle(90, 674 + (LaserOffset * 92), 76, 76), new Color(255, 255, 255, (int)laserAlpha), laserRay.Rotation, new Vector2(38f, 38f), fxScale, SpriteEffects.None, 0f);

            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                // A red debug line along the ray, 8 wide and Length long, drawn only when hitbox
                // drawing is on.
                spriteBatch.Draw(Game1.Empty, laserRay.StartPoint, new Rectangle(0, 0, 2, 1), new Color(255, 0, 0, 128), laserRay.Rotation, new Vector2(1f, 0f), new Vector2(8f, laserRay.Length), SpriteEffects.None, 0f);
            }
        }
        #endregion
    }
}
