/*
 * Runs one boss fight as a per-frame state machine. Update first handles the dash motion and the
 * dodge and reflect checks. It then runs the numbered phase of the current attack, lets
 * base.Update move the body, and only afterwards refreshes animation frames, weapon recoil and
 * hitbox positions from where the body ended up. Idle picks the next attack with
 * GetRandomBossState, somersaults, lands with the matching weapon and hands over to Pistols, Nuke,
 * Rockets, Katana or EnergyBall; every one of these returns to Idle after its cooldown.
 * Alert_HitByEnergyBall and WasReflected_Perfect knock the boss into the two Reflected states.
 * Fields such as shotCounter, shotTimer, reticlePosition and reticleAnimTimer are reused with
 * different meanings by several attacks, and flags like hideHitboxes, isLookingAtPlayer,
 * dodgeStage and reflectState last only until they are next consumed, so a state must set them on
 * every frame it needs them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Bleed_II
{
    /// <summary>
    /// Boss with three small body hitboxes laid along its tilted up axis (top, middle, bottom), a
    /// tall hitbox that follows the falling nuke, and a separate WE_Rival_Hurtbox. The hurtbox is
    /// parked out of play every frame except during the two knocked-down states, which move it back
    /// under the body.
    /// </summary>
    public class B_Rival : Boss
    {
        /// <summary>
        /// Sets the body size and starting stats. Initialize repeats the health and damage lookups,
        /// so whatever the tables and modifier give at that point is what the fight uses. Example:
        /// the first _health entry, 3750, times a modifier of 1.0 gives 3750; the int cast
        /// truncates any fraction toward zero.
        /// </summary>
        public B_Rival()
        {
            Width = 40;
            Height = 160;
            // Update restores weight from WEIGHT at the top of every frame. States set it to 0
            // while they steer velocity directly, and to 1.75, 2 or 2.25 for particular jump arcs.
            weight = WEIGHT;
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            alwaysUpdate = true;
            collidesWithEntities = false;
            collidesWithTiles = true;
            ignoreAllCollisions = true;
            pointWorth = 2500;
        }

        /// <summary>
        /// Baseline weight. It is a getter, so every read returns 3.0 and nothing can change the
        /// baseline at run time.
        /// </summary>
        private float WEIGHT
        {
            get
            {
                return 3.0f;
            }
        }

        /// <summary>
        /// Tuning tables. Each holds four values and is read only through
        /// MIRIZODifficultyEngine.GetValue, which returns one of them. Durations are in
        /// milliseconds, because they are compared with timers that accumulate
        /// elapsedTimeMilliseconds. Speeds are written straight into velocity.
        /// </summary>
        private int[] _airDashDuration = new int[] { 250, 250, 250, 250 };
        private int[] _airDashHalfSpeed = new int[] { 13, 14, 15, 16 };
        /// <summary>
        /// Dash charges granted when the boss is on the ground and not dashing; airDash spends one
        /// per dash and refuses to start when none are left.
        /// </summary>
        private int[] _airDashLimit = new int[] { 2, 2, 3, 3 };
        /// <summary>
        /// Passed to GetRandomBool in avoidAttack; when that returns true the dodge is skipped
        /// entirely, and no cooldown is set, so the next bullet in range gets a fresh chance.
        /// </summary>
        private int[] _dodgeFailChance = new int[] { 25, 15, 10, 0 };
        /// <summary>
        /// Lower and upper bounds for Random.Next in reflectAttack. The upper bound is exclusive,
        /// so with the first pair the reflect cooldown falls between 120 and 199 ms.
        /// </summary>
        private int[] _reflectCooldownMin = new int[] { 120, 90, 60, 30 };
        private int[] _reflectCooldownMax = new int[] { 200, 150, 100, 60 };
        private int[] _health = new int[] { 3750, 4000, 4250, 4500 };
        private int[] _damage = new int[] { 10, 10, 10, 10 };

        /// <summary>
        /// _idleTimeBeforeJump is how long Idle stands on the ground before crouching; the
        /// somersault jump follows 80 ms after the crouch. _idleTimeBeforeAttack is the aiming
        /// pause after landing before the chosen attack begins.
        /// </summary>
        private int[] _idleTimeBeforeJump = new int[] { 100, 100, 75, 50 };
        private int[] _idleTimeBeforeAttack = new int[] { 650, 500, 350, 150 };

        /// <summary>
        /// Whether Pistols also fires while running toward the jump spot. Those running shots use
        /// double the cooldown and double the random extra delay of the airborne shots.
        /// </summary>
        private bool[] _pistolsFireBeforeJump = new bool[] { false, false, true, true };
        private int[] _pistolsShotCooldown = new int[] { 110, 100, 90, 65 };
        private int[] _pistolsShotCooldownVariance = new int[] { 70, 60, 48, 25 };
        private int[] _pistolsShotSpeed = new int[] { 10, 12, 14, 17 };
        private int[] _pistolsCrouchTime = new int[] { 250, 200, 150, 80 };
        private int[] _pistolsKickWarmup = new int[] { 550, 475, 400, 250 };
        /// <summary>
        /// Speed of the flying kick. It is applied once, as a straight-line velocity toward the
        /// target, and extraUpdates is set to 1 for the kick's duration.
        /// </summary>
        private int[] _pistolsKickHalfSpeed = new int[] { 25, 26, 27, 28 };
        private int[] _pistolsCooldown = new int[] { 500, 400, 300, 150 };

        private int[] _nukeWarmup = new int[] { 600, 500, 450, 350 };
        /// <summary>
        /// Largest horizontal step in pixels the nuke reticle may take toward the target in one
        /// update.
        /// </summary>
        private int[] _nukeReticleSpeed = new int[] { 30, 30, 30, 30 };
        private int[] _nukeLaunchDelay = new int[] { 750, 600, 400, 250 };
        /// <summary>
        /// Pixels the nuke falls per update, multiplied by TimeSpeed.
        /// </summary>
        private int[] _nukeDropSpeed = new int[] { 65, 70, 75, 80 };
        private int[] _nukeCooldown = new int[] { 600, 500, 250, 100 };

        /// <summary>
        /// Length of the Rockets run-and-gun phase before the hop back and the airborne rocket
        /// spray.
        /// </summary>
        private int[] _rocketsFirstPhaseDuration = new int[] { 2250, 2500, 2750, 3000 };
        private int[] _rocketsShotCooldown = new int[] { 325, 300, 275, 250 };
        private int[] _rocketsShotCooldownVariance = new int[] { 200, 200, 200, 200 };
        /// <summary>
        /// Half-width of the random aim spread in degrees. Where it is used it is raised to at
        /// least 1, so even the 0 entry produces Random.Next(-1, 1), which gives -1 or 0 degrees.
        /// </summary>
        private int[] _rocketsShotVarianceDeg = new int[] { 0, 5, 15, 25 };
        private int[] _rocketsCrouchBeforeSpam = new int[] { 200, 175, 150, 125 };
        private int[] _rocketsSpamShotCooldown = new int[] { 190, 175, 160, 150 };
        private int[] _rocketsCooldown = new int[] { 600, 500, 300, 150 };

        /// <summary>
        /// Public and static, unlike the other tables, so these values can be read without a
        /// B_Rival instance.
        /// </summary>
        public static int[] _rocketsHealth = new int[] { 20, 30, 40, 50 };
        public static int[] _rocketsSpeedInit = new int[] { 1, 1, 1, 1 };
        public static int[] _rocketsSpeedMax = new int[] { 16, 18, 20, 22 };

        /// <summary>
        /// Number of contacts with the energy ball that the boss swipes back before one hurts it.
        /// Alert_HitByEnergyBall increments shotCounter first and compares afterwards. Example:
        /// with 4 and a count starting at 0, contacts 1 to 3 are returned and the fourth deals
        /// damage.
        /// </summary>
        private int[] _energyBallReflectsBeforeHit = new int[] { 4, 5, 6, 6 };
        private int[] _energyBallWarmup = new int[] { 750, 600, 425, 200 };
        private int[] _energyBallCooldown = new int[] { 400, 300, 200, 125 };
        /// <summary>
        /// Time spent lying down in either knocked-down state before getting up.
        /// </summary>
        private int[] _energyBallReflectedGroundTime = new int[] { 1000, 1000, 900, 800 };
        public static int[] _energyBallSpeedMin = new int[] { 7, 8, 12, 16 };
        public static int[] _energyBallSpeedMax = new int[] { 16, 18, 22, 26 };
        public static int[] _energyBallSpeedIncrease = new int[] { 3, 3, 3, 4 };

        /// <summary>
        /// Minimum gap between katana swipes. It is also the value the swipe timer is pinned to
        /// while a reflect cooldown is running.
        /// </summary>
        private int[] _katanaSwipeCooldown = new int[] { 200, 175, 150, 125 };
        /// <summary>
        /// Number of homing dashes in one katana attack; the count is loaded into shotCounter and
        /// counted down after each rush.
        /// </summary>
        private int[] _katanaRushCount = new int[] { 1, 2, 2, 3 };
        private int[] _katanaRushHalfSpeed = new int[] { 18, 19, 20, 21 };
        /// <summary>
        /// Fraction of the way the dash direction turns toward the target on each update,
        /// multiplied by TimeSpeed.
        /// </summary>
        private float[] _katanaRushHomingLerp = new float[] { 0.02f, 0.021f, 0.023f, 0.024f };
        /// <summary>
        /// Length of each homing dash. It replaces the shorter dodge-dash time that airDash sets.
        /// </summary>
        private int[] _katanaRushDuration = new int[] { 600, 600, 500, 500 };
        private int[] _katanaRushCooldown = new int[] { 250, 250, 250, 250 };
        /// <summary>
        /// When false, time spent in the air does not count toward the rush cooldown, so the next
        /// rush can only start after the boss lands.
        /// </summary>
        private bool[] _katanaWillRushAgainFromAir = new bool[] { false, false, true, true };
        private int[] _katanaCooldown = new int[] { 500, 400, 250, 100 };

        /// <summary>
        /// The two most recent attack picks, newest first, stored as ints. Both start as Idle, so
        /// the first pick has no previous attack to avoid.
        /// </summary>
        private int[] pastBossStates = new int[] { (int)RivalState.Idle, (int)RivalState.Idle };

        /// <summary>
        /// Single texture from which every body part, weapon, reticle, orb and nuke frame is cut.
        /// </summary>
        private Texture2D spriteSheet;

        /// <summary>
        /// Distance within which a player is swiped during the katana attack: 8 * 48 = 384 pixels.
        /// </summary>
        private int KATANA_SWIPE_RADIUS
        {
            get
            {
                return 8 * 48;
            }
        }

        /// <summary>
        /// Loads the sheet before handing over to the base class's own loading.
        /// </summary>
        protected override void loadContent()
        {
            spriteSheet = Game1.Instance.Content.Load<Texture2D>("Sprites/Bosses/7_rival");
            base.loadContent();
        }

        /// <summary>
        /// Activates the four child hitboxes together with the boss, and Deactivate mirrors this.
        /// The downed hurtbox is not handled here because Update recreates or parks it every frame.
        /// </summary>
        public override void Activate()
        {
            hitboxT.Activate();
            hitboxM.Activate();
            hitboxB.Activate();
            hitboxNuke.Activate();
            base.Activate();
        }

        public override void Deactivate()
        {
            hitboxT.Deactivate();
            hitboxM.Deactivate();
            hitboxB.Deactivate();
            hitboxNuke.Deactivate();
            base.Deactivate();
        }

        /// <summary>
        /// Dash charges left before the boss must touch ground again; starts at 3 and is then
        /// refilled from _airDashLimit.
        /// </summary>
        private int airDashesRemaining = 3;
        /// <summary>
        /// Non-zero only while a dash runs. IsDashing, RotationRad, the body pose and the hitbox
        /// tilt all read it, so clearing it ends the dash everywhere at once.
        /// </summary>
        private Vector2 airDashDirection = Vector2.Zero;

        /// <summary>
        /// GetRandomBossState and Idle pick attacks by their numeric value: 1 to 4 are Pistols,
        /// Nuke, Rockets and Katana, and 5 is EnergyBall. Reordering these members changes which
        /// attacks each pick range can produce.
        /// </summary>
        private enum RivalState
        {
            Idle,
            Pistols,
            Nuke,
            Rockets,
            Katana,
            EnergyBall,
            Reflected_FromEnergyBall,
            Reflected_FromKick,
        }
        /// <summary>
        /// None turns dodging off. JumpsOnly lets avoidAttack jump but returns before any dash.
        /// DodgeAll allows both.
        /// </summary>
        private enum RivalDodgeState
        {
            None,
            JumpsOnly,
            DodgeAll,
        }
        private enum RivalReflectState
        {
            None,
            Reflect,
        }
        /// <summary>
        /// Starts at DodgeAll, and reflectState at Reflect, so the very first Update can dodge and
        /// reflect. After that, Update clears both every frame; only Rockets phase 1 and Katana set
        /// them again, for the next frame's check.
        /// </summary>
        private RivalDodgeState dodgeStage = RivalDodgeState.DodgeAll;
        private RivalReflectState reflectState = RivalReflectState.Reflect;
        private RivalState bossState;
        private RivalState newBossState;
        /// <summary>
        /// Per-phase stopwatch in milliseconds; most phases zero it when they advance.
        /// </summary>
        private float attackTimer;
        /// <summary>
        /// Step inside the current state. Each state's last branch is a bare else, so any phase
        /// number beyond the listed ones runs that state's final recovery or cooldown branch.
        /// </summary>
        private int attackPhase;
        /// <summary>
        /// Assigning a different state zeroes attackTimer and attackPhase, so the new state starts
        /// at phase 0. Assigning the state it already has keeps both, so re-entering the current
        /// state needs explicit resets.
        /// </summary>
        private RivalState BossState
        {
            get
            {
                return this.bossState;
            }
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
        /// Returns the last pick when the last two picks were the same attack, otherwise 0 (Idle).
        /// Example: a history of {Nuke, Nuke} returns 2, so a pick with repeats allowed rerolls any
        /// Nuke. A history of {Nuke, Rockets} returns 0, which lies outside the 1-based ranges
        /// used, so nothing is excluded.
        /// </summary>
        private int StaleBossState
        {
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
        /// <summary>
        /// Newest entry of the pick history, cast back to the enum.
        /// </summary>
        private RivalState LastBossState
        {
            get
            {
                return (RivalState)pastBossStates[0];
            }
        }

        /// <summary>
        /// Picks a state from minState to maxState inclusive; Random.Next's upper bound is
        /// exclusive, hence the +1. The pick is then pushed into the two-slot history. With
        /// allowRepeats, only a third consecutive copy of the same attack is ruled out, and the
        /// loop retries until something else comes up. Without it, the pick is rerolled up to 32
        /// times to differ from the previous attack; if every roll still matches, the previous
        /// attack is used again.
        /// </summary>
        private RivalState GetRandomBossState(int minState, int maxState, bool allowRepeats)
        {
            RivalState nextState = LastBossState;
            if (allowRepeats)
            {
                nextState = (RivalState)Game1.RandomNumber.Next(minState, maxState + 1);
                while ((int)nextState == StaleBossState) // Don't allow hard repeats.
                {
                    nextState = (RivalState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }
            else // Don't repeat the move that was used last.
            {
                // Starting from the last state makes the loop body run at least once; x caps the
                // number of rolls at 32.
                for (int x = 32; nextState == LastBossState && x > 0; x--)
                {
                    nextState = (RivalState)Game1.RandomNumber.Next(minState, maxState + 1);
                }
            }

            // The history shifts even when the same state was picked again, so two equal picks in
            // a row make StaleBossState report that attack.
            pastBossStates[1] = pastBossStates[0];
            pastBossStates[0] = (int)nextState;

            return nextState;
        }

        /// <summary>
        /// One-frame request. After base.Update, a set flag parks the three body hitboxes far away
        /// and is then cleared, so a state that must stay untouchable sets it on every frame.
        /// </summary>
        private bool hideHitboxes;
        /// <summary>
        /// The three body hitboxes are 48 x 48 and sit on the body's up axis; hitboxNuke is 200 x
        /// 320 and tracks nukePosition.
        /// </summary>
        private EnemyHitbox hitboxT;
        private EnemyHitbox hitboxM;
        private EnemyHitbox hitboxB;
        private EnemyHitbox hitboxNuke;
        private WE_Rival_Hurtbox hb_downed;
        /// <summary>
        /// Spacing from the middle box to the top and bottom boxes: 60 px in the kick pose, 40 px
        /// otherwise.
        /// </summary>
        private int HITBOX_OFFSET
        {
            get
            {
                if (animationType == RivalAnimationType.Kick)
                {
                    return 15 * 4;
                }
                else
                {
                    return 10 * 4;
                }
            }
        }
        /// <summary>
        /// Offset along hitboxOffsetVector, which is straight up turned by RotationRad, so the
        /// boxes lean with the drawn body. Unrotated, the top box sits 40 px above Center and the
        /// bottom box 40 px below it.
        /// </summary>
        private Vector2 HitboxPosition_T
        {
            get
            {
                return this.Center + (this.hitboxOffsetVector * HITBOX_OFFSET);
            }
        }
        private Vector2 HitboxPosition_M
        {
            get
            {
                return this.Center;
            }
        }
        private Vector2 HitboxPosition_B
        {
            get
            {
                return this.Center - (this.hitboxOffsetVector * HITBOX_OFFSET);
            }
        }
        /// <summary>
        /// Spot 60 px below Center where the wide hurtbox lies while the boss is down.
        /// </summary>
        private Vector2 hbDowned_Position
        {
            get
            {
                return this.Center + new Vector2(0, 15) * 4;
            }
        }

        /// <summary>
        /// Builds the hitboxes and the downed hurtbox and resets the attack, dash, reticle, nuke
        /// and orb fields, so the fight begins in Idle with nothing on show. All four hitboxes and
        /// the boss itself start Unreflectable. The kick and the energy-ball charge are what later
        /// change the boss's own ReflectType.
        /// </summary>
        public override void Initialize()
        {
            maxHealth = (int)(MIRIZODifficultyEngine.GetValue(_health) * MIRIZODifficultyEngine.BossHealthModifier);
            damage = MIRIZODifficultyEngine.GetValue(_damage);
            ReflectType = ReflectType.Unreflectable;
            hitboxT = MIRIZOEntityEngine.Make_EnemyHitbox(12 * 4, 12 * 4, this, false);
            hitboxT.ReflectType = ReflectType.Unreflectable;
            hitboxM = MIRIZOEntityEngine.Make_EnemyHitbox(12 * 4, 12 * 4, this, false);
            hitboxM.ReflectType = ReflectType.Unreflectable;
            hitboxB = MIRIZOEntityEngine.Make_EnemyHitbox(12 * 4, 12 * 4, this, false);
            hitboxB.ReflectType = ReflectType.Unreflectable;
            hitboxNuke = MIRIZOEntityEngine.Make_EnemyHitbox(200, 320, this, true);
            hitboxNuke.ReflectType = ReflectType.Unreflectable;
            hideHitboxes = false;
            // The hurtbox is created at the boss centre and parented to it. Update checks this
            // parent link every frame and makes a new hurtbox if the link is lost or the hurtbox
            // has died.
            hb_downed = MIRIZOEntityEngine.MakeGenericEntity<WE_Rival_Hurtbox>(this.Center, Vector2.Zero);
            hb_downed.Width = 160;
            hb_downed.Height = 32;
            hb_downed.SetParent(this);
            weaponDirection = Vector2.Zero;
            airDashDirection = Vector2.Zero;
            this.isFacingRight = false;
            reticleOffset = 32;
            reticleAlpha = 0;
            reticleAnimFrameX = 0;
            reticleAnimTimer = 0;
            // Positions of -9999 keep the reticle and the nuke far outside the arena until an
            // attack places them. The nuke hitbox follows nukePosition, so it is kept out of play
            // as well.
            reticlePosition = new Vector2(-9999);
            nukePosition = new Vector2(-9999);
            energyBallScale = 0;
            // Goes through the property, which zeroes timer and phase only on a change of state;
            // the explicit resets below cover a boss that is already Idle.
            BossState = RivalState.Idle;
            newBossState = RivalState.Idle;
            attackPhase = 0;
            attackTimer = 0;
            shotTimer = 0;
            shotCounter = 0;
            weight = WEIGHT;
            base.Initialize();
        }

        /// <summary>
        /// Sound position 40% of the way from the boss toward the camera centre. Example: boss at x
        /// 1000 and camera at x 0 give x 600.
        /// </summary>
        private Vector2 AudioCenter
        {
            get
            {
                return Vector2.Lerp(Center, Game1.Camera.Center, 0.4f);
            }
        }

        /// <summary>
        /// A dash is in progress exactly when airDashDirection is non-zero.
        /// </summary>
        private bool IsDashing
        {
            get
            {
                return airDashDirection != Vector2.Zero;
            }
        }

        /// <summary>
        /// Starts a dash only if the direction is non-zero, no dash is running and a charge is
        /// left. Otherwise it silently does nothing, so callers cannot assume a dash began. The
        /// direction is stored normalized and the timer is set from _airDashDuration; Update then
        /// drives velocity from airDashDirection until the timer runs out.
        /// </summary>
        private void airDash(Vector2 direction)
        {
            if (direction == Vector2.Zero)
            {
                return;
            }
            if (IsDashing)
            {
                return;
            }
            if (this.airDashesRemaining <= 0)
            {
                return;
            }

            this.airDashTimer = MIRIZODifficultyEngine.GetValue(_airDashDuration);
            this.airDashDirection = MIRIZOUtility.SafeNormalize(direction);
            airDashesRemaining--;
            // Spending the last charge plays a different cue and throws five smoke puffs 12 to 47
            // px from the centre, outward at speeds 4 to 8, marking that no dashes are left.
            if (airDashesRemaining <= 0)
            {
                MIRIZOAudioEngine.PlaySound("Rival Dash Last one", AudioCenter);
                for (int i = 0; i < 5; i++)
                {
                    Vector2 randomDir = MIRIZOUtility.GetRandomVector2();
                    float randomDist = Game1.RandomNumber.Next(12, 48);
                    int randomSpeed = Game1.RandomNumber.Next(4, 9);
                    MakeParticle_ColouredSmoke(this.Center + randomDir * randomDist, randomDir * randomSpeed, false);
                }
            }
            else
            {
                MIRIZOAudioEngine.PlaySound("Rival Dash", AudioCenter);
            }
            MIRIZOAudioEngine.PlaySound("Dash", AudioCenter);
            this.MakeParticle_DodgeBlast();
        }

        /// <summary>
        /// One trail sprite 64 px behind the dash along the dash direction, turned to the velocity
        /// angle. Update spawns one about every 31 ms while dashing.
        /// </summary>
        public void MakeParticle_DodgeTrail()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                (this.Center + (-this.airDashDirection * (2 * 32))),
                Vector2.Zero,
                0,
                new Rectangle(406, 0, 40, 53),
                null,
                Color.White,
                160,
                24,
                MIRIZOUtility.Vector2ToRadians(this.Velocity),
                0,
                4.0f,
                1.1f,
                40,
                1,
                false,
                0,
                -1,
                true
            );
        }

        /// <summary>
        /// Two sprites at the boss centre when a dash starts: a yellow-tinted burst, and a white
        /// one turned to the dash direction.
        /// </summary>
        public void MakeParticle_DodgeBlast()
        {
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                (this.Center),
                Vector2.Zero,
                0,
                new Rectangle(156, 52, 52, 52),
                null,
                new Color((int)(byte)255, (int)(byte)255, 80),
                255,
                24,
                0,
                0,
                3.0f,
                1.1f,
                1,
                0,
                false,
                0,
                -1,
                true
            );
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                (this.Center),
                Vector2.Zero,
                0,
                new Rectangle(340, 0, 66, 75),
                new Vector2(34, 45),
                Color.White,
                255,
                24,
                MIRIZOUtility.Vector2ToRadians(airDashDirection),
                0,
                4.0f,
                1.05f,
                1,
                0,
                false,
                0,
                -1,
                true
            );
        }

        /// <summary>
        /// Player bullets farther than 400 px from the boss centre are ignored by the dodge check.
        /// </summary>
        private int DODGE_RADIUS
        {
            get
            {
                return 400;
            }
        }
        /// <summary>
        /// Pause in milliseconds after each dodge attempt that gets past the fail roll, during
        /// which no bullet is examined.
        /// </summary>
        private int DODGE_COOLDOWN
        {
            get
            {
                return 250;
            }
        }
        private int DODGE_DIRECTION_VARIANCE_DEG
        {
            get
            {
                return 20;
            }
        }

        /// <summary>
        /// While the cooldown runs, this only counts it down and returns, so no bullet is checked
        /// until it reaches zero. Otherwise, every active player bullet within DODGE_RADIUS whose
        /// heading lines up with the direction from it to the boss calls avoidAttack. Several
        /// bullets can do so in one frame; airDash refuses every dash after the first one that is
        /// already running.
        /// </summary>
        private void checkForAttacks_toDodge(float elapsedTimeMilliseconds)
        {
            if (this.dodgeCooldownTimer > 0)
            {
                dodgeCooldownTimer -= elapsedTimeMilliseconds;
                if (dodgeCooldownTimer <= 0)
                {
                    dodgeCooldownTimer = 0;
                }
                return;
            }
            if (this.dodgeStage == RivalDodgeState.None)
            {
                return;
            }

            foreach (PlayerBullet pb in MIRIZOEntityEngine.FindAllActive<PlayerBullet>())
            {
                if ((pb.Center - this.Center).Length() > DODGE_RADIUS)
                {
                    continue;
                }
                // Dot product of at least 0.95 means the bullet is heading within about 18 degrees
                // of straight at the boss. Example: a bullet flying straight at it gives 1 and is
                // dodged; one 30 degrees off gives about 0.87 and is skipped.
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(pb.Center, this.Center), MIRIZOUtility.SafeNormalize(pb.Velocity)) < 0.95f)
                {
                    continue;
                }
                avoidAttack(pb);
            }
        }

        /// <summary>
        /// Reacts to one incoming bullet by jumping or by dashing roughly sideways to its path,
        /// steering the dash away from the shooter and away from nearby room edges.
        /// </summary>
        private void avoidAttack(PlayerBullet playerBullet)
        {
            // A failed roll returns before the cooldown is set, so other bullets in the same frame
            // can still trigger a dodge.
            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(_dodgeFailChance)))
            {
                return;
            }

            // The bullet's own direction is kept as the dash direction when the shooter is
            // unknown.
            Vector2 attackDir = MIRIZOUtility.SafeNormalize(playerBullet.Velocity);
            dodgeCooldownTimer = DODGE_COOLDOWN;
            // On the ground, a mostly horizontal shot (|x| greater than half of |y|) is jumped
            // over with an upward speed of 20 to 29. The cooldown was already set, so this jump
            // counts as the dodge.
            if (OnGround && Math.Abs(attackDir.X) > Math.Abs(attackDir.Y * 0.5f))
            {
                MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                Player.PlayEnvironmentalSound_Jump(AudioCenter);
                velocity.Y = -Game1.RandomNumber.Next(20, 30);
                return;
            }
            if (dodgeStage == RivalDodgeState.JumpsOnly)
            {
                return;
            }

            // Normal dash.
            float angleVariance = (90f + Game1.RandomNumber.Next(-5, 5));
            // Two perpendicular candidates: the bullet's direction turned by 85 to 94 degrees
            // (Random.Next(-5, 5) yields -5 to 4), and the same plus 180 degrees.
            Vector2 desiredDir_R = MIRIZOUtility.SafeNormalize(Vector2.Transform(attackDir, Matrix.CreateRotationZ(MathHelper.ToRadians(angleVariance))));
            Vector2 desiredDir_L = MIRIZOUtility.SafeNormalize(Vector2.Transform(attackDir, Matrix.CreateRotationZ(MathHelper.ToRadians(angleVariance + 180))));
            // Without an owner none of the steering below happens, and the dash runs along the
            // bullet's own direction.
            if (playerBullet.Owner != null)
            {
                SetPlayerTarget(playerBullet.Owner);
                // The candidate with the smaller dot product against the direction to the shooter
                // points more away from them; a tie goes to the second candidate. Example: a
                // bullet moving right at (1, 0) gives about (0, 1) and (0, -1). With the shooter
                // down-left at (-0.7, 0.7) the dots are 0.7 and -0.7, so the dash goes up, away
                // from the shooter.
                float dot_R = Vector2.Dot(desiredDir_R, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, playerBullet.Owner.Center));
                float dot_L = Vector2.Dot(desiredDir_L, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, playerBullet.Owner.Center));
                if (dot_R < dot_L)
                {
                    attackDir = desiredDir_R;
                }
                else
                {
                    attackDir = desiredDir_L;
                }

                // A mostly vertical dash is turned round when it would go down within 512 px of
                // the floor or up within 384 px of the ceiling. A mostly horizontal dash is turned
                // round within 320 px of the wall it heads for.
                if (Math.Abs(attackDir.Y) > Math.Abs(attackDir.X))
                {
                    if ((attackDir.Y > 0 && this.Center.Y > this.BossRoom_MaxY - (8 * 64)) || (attackDir.Y < 0 && this.Center.Y < this.BossRoom_MinY + (6 * 64)))
                    {
                        attackDir = Vector2.Transform(attackDir, Matrix.CreateRotationZ(MathHelper.ToRadians(180)));
                    }
                }
                else if (Math.Abs(attackDir.X) > Math.Abs(attackDir.Y))
                {
                    if ((attackDir.X < 0f && this.Center.X < BossRoom_MinX + (5 * 64)) || (attackDir.X > 0f && this.Center.X > BossRoom_MaxX - (5 * 64)))
                    {
                        attackDir = Vector2.Transform(attackDir, Matrix.CreateRotationZ(MathHelper.ToRadians(180)));
                    }
                }
            }
            // airDash may still refuse: a dash already running and spent charges both stop it
            // here.
            airDash(attackDir);
        }

        /// <summary>
        /// Player bullets beyond 350 px are not considered for reflecting.
        /// </summary>
        private int REFLECT_RADIUS
        {
            get
            {
                return 350;
            }
        }

        /// <summary>
        /// Same cooldown-then-scan shape as the dodge check, but limited to the listed bullet
        /// types, a 350 px radius and a wider cone.
        /// </summary>
        private void checkForAttacks_toReflect(float elapsedTimeMilliseconds)
        {
            if (this.reflectCooldownTimer > 0)
            {
                reflectCooldownTimer -= elapsedTimeMilliseconds;
                if (reflectCooldownTimer <= 0)
                {
                    reflectCooldownTimer = 0;
                }
                return;
            }
            if (this.reflectState == RivalReflectState.None)
            {
                return;
            }

            foreach (PlayerBullet pb in MIRIZOEntityEngine.FindAllActive<PlayerBullet>())
            {
                // Only pistol, rocket, White and Valentine bullets, and Plucky bullets while
                // IsPowerful, can be reflected; every other player bullet passes untouched.
                if (!(pb is PlayerBullet_Pistols)
                    && !(pb is PlayerBullet_Rocket)
                    && !(pb is PlayerBullet_White)
                    && !(pb is SpecialPlayerBullet_Valentine)
                    && !(pb is SpecialPlayerBullet_Plucky && ((SpecialPlayerBullet_Plucky)pb).IsPowerful)
                )
                {
                    continue;
                }
                if ((pb.Center - this.Center).Length() > REFLECT_RADIUS)
                {
                    continue;
                }
                // A threshold of 0.75 accepts bullets heading within about 41 degrees of straight
                // at the boss.
                if (Vector2.Dot(MIRIZOUtility.NormalizedVectorFacingTarget(pb.Center, this.Center), MIRIZOUtility.SafeNormalize(pb.Velocity)) < 0.75f)
                {
                    continue;
                }
                reflectAttack(pb);
            }
        }

        /// <summary>
        /// Replaces a player bullet with an enemy bullet fired from the same spot toward
        /// PlayerTarget, with up to 15 degrees of random error. The player's bullet is moved to
        /// (99999, 99999), out of play. A sword swipe is shown when the sword is out.
        /// </summary>
        private void reflectAttack(PlayerBullet playerBullet)
        {
            // Random.Next excludes the maximum, so the cooldown lies in [min, max).
            this.reflectCooldownTimer = Game1.RandomNumber.Next(MIRIZODifficultyEngine.GetValue(_reflectCooldownMin), MIRIZODifficultyEngine.GetValue(_reflectCooldownMax));
            if (playerBullet.Owner != null)
            {
                SetPlayerTarget(playerBullet.Owner);
            }
            // The returned bullet is Yellow unless the shooter's attack type is Yellow, in which
            // case it is Purple, so a Yellow shooter never gets a Yellow bullet back.
            ReflectType rType = ReflectType.Yellow;
            if (playerBullet.Owner != null && playerBullet.Owner.AttackType == ReflectType.Yellow)
            {
                rType = ReflectType.Purple;
            }

            // Sword swipe animation.
            if (weaponType == RivalWeaponType.Sword)
            {
                // With the sword out, a visible swipe spawns toward the bullet; the weapon is left
                // aimed at that spot, which also keeps it drawn.
                weaponDirection = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, playerBullet.Center);
                animate_fireWeapon();
                B_Rival_KatanaSwipe swipe = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_KatanaSwipe>(MuzzlePositionFront, weaponDirection);
                swipe.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
            }
            MIRIZOAudioEngine.PlaySound("Sword Reflect Normal", AudioCenter);
            MIRIZOAudioEngine.PlaySound("Rival Sword Reflect", AudioCenter);

            // The 8 * 64 = 512 px length only sets the target point handed to FireBullet; the
            // bullet's speed is the separate value 30.
            Vector2 shootDir = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(playerBullet.Center, PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-15, 15)))) * 8 * 64;
            Enemy.FireBullet(playerBullet.Center, playerBullet.Center + shootDir, true, 30, BulletStyle.Blast96, rType, 0, "", true);
            // The player's bullet is moved away rather than killed here.
            playerBullet.Teleport(new Vector2(99999));
        }

        /// <summary>
        /// Two puffs at the same spot, with the same velocity and the same random rotation: a
        /// tinted one, yellow by default and pink when pinkSmoke is true, and a white one from
        /// another area of the sheet.
        /// </summary>
        public void MakeParticle_ColouredSmoke(Vector2 particleCenter, Vector2 particleVelocity, bool pinkSmoke = false)
        {
            float particleRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
            Color particleColour = new Color((int)(byte)255, (int)(byte)255, 80);
            if (pinkSmoke)
            {
                particleColour = new Color((int)(byte)255, (int)(byte)128, (int)(byte)255);
            }
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity,
                0,
                new Rectangle(52, 0, 26, 26),
                null,
                particleColour,
                255,
                0,
                particleRotation,
                0,
                4.0f,
                1.0f,
                16,
                6,
                true,
                0,
                -1,
                true
            );
            MIRIZOParticleEngine.GetInstance().MakeParticle(
                particleCenter,
                particleVelocity,
                0,
                new Rectangle(52, 174, 26, 26),
                null,
                Color.White,
                255,
                0,
                particleRotation,
                0,
                4.0f,
                1.0f,
                16,
                3,
                true,
                0,
                -1,
                true
            );
        }

        /// <summary>
        /// Clamps Center.X to the arena widened by extraPadding on each side, but only when the
        /// boss is moving outward past that edge. Velocity is left unchanged, and false is returned
        /// on a clamp so callers can react. A negative padding narrows the arena: -256 keeps the
        /// centre at least 256 px from each wall. Y is not checked.
        /// </summary>
        private bool stayInsideBossArena(int extraPadding)
        {
            int boundaryMin = BossRoom_MinX - extraPadding;
            int boundaryMax = BossRoom_MaxX + extraPadding;
            if (this.Velocity.X < 0 && this.Center.X < boundaryMin)
            {
                this.center.X = boundaryMin;
                return false;
            }
            if (this.Velocity.X > 0 && this.Center.X > boundaryMax)
            {
                this.center.X = boundaryMax;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns only when the target is fully past the boss's left or right edge. A target whose X
        /// lies within the body's width leaves the facing as it was.
        /// </summary>
        private void turnToFacePlayer()
        {
            if (PlayerTarget.Center.X > this.MaxX)
            {
                this.isFacingRight = true;
            }
            if (PlayerTarget.Center.X < this.MinX)
            {
                this.isFacingRight = false;
            }
        }

        /// <summary>
        /// Eases weaponDirection 20% of the way (times TimeSpeed) from its normalized current value
        /// toward the target direction. The result is not normalized again, so its users normalize
        /// it. It also sets isLookingAtPlayer, which animateRival clears at the end of each frame.
        /// </summary>
        private void aimAtPlayer()
        {
            this.isLookingAtPlayer = true;
            this.weaponDirection = Vector2.Lerp(MIRIZOUtility.SafeNormalize(weaponDirection), MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center), 0.2f * MIRIZOTimeEngine.TimeSpeed);
        }

        /// <summary>
        /// Also serves as the weapon-out flag: IsShooting is true whenever it is non-zero, so
        /// zeroing it puts the weapon away and stops the arms being drawn.
        /// </summary>
        private Vector2 weaponDirection = Vector2.Zero;
        /// <summary>
        /// Which hand acts next. animate_fireWeapon flips it on every shot; for the sword, false
        /// adds a 180-degree turn to the drawn blade.
        /// </summary>
        private bool fireFrontWeapon = true;
        /// <summary>
        /// Ground state captured before base.Update moves the body, compared with the state after
        /// it to detect landings.
        /// </summary>
        private bool previousOnGround = true;

        /// <summary>
        /// Aim point of the nuke reticle; the energy-ball attack reuses it as the point the boss
        /// hovers at.
        /// </summary>
        private Vector2 reticlePosition = Vector2.Zero;
        private Vector2 nukePosition = Vector2.Zero;

        /// <summary>
        /// Reused counter: the one-shot laugh flag and then the explosion wave index in Nuke, the
        /// remaining rushes in Katana, and the count of energy-ball returns.
        /// </summary>
        private int shotCounter;
        /// <summary>
        /// Reused timer: the shot gap for pistols and rockets (often restarted below zero to add a
        /// random delay), the nuke wave gap, and the katana swipe countdown.
        /// </summary>
        private float shotTimer;
        /// <summary>
        /// Time left in the current dash. It is counted down in Update only while IsDashing is
        /// true.
        /// </summary>
        private float airDashTimer;
        /// <summary>
        /// Spacing timer for trail particles during dashes, the kick, and the energy-ball charge.
        /// </summary>
        private float airDashFXTimer;
        /// <summary>
        /// Dodge and reflect cooldowns, counted down only by their own check methods.
        /// </summary>
        private float dodgeCooldownTimer;
        private float reflectCooldownTimer;

        /// <summary>
        /// Runs in a fixed order that the states depend on. First come the per-frame resets,
        /// hurtbox upkeep and dash motion. Next, the dodge and reflect checks run on flags left by
        /// the previous frame's state code, followed by the state machine and then base.Update to
        /// move the body. Animation, weapon frames and hitbox placement come last, so they follow
        /// the position the body reached this frame.
        /// </summary>
        public override void Update(float elapsedTimeMilliseconds)
        {
            // weight, isRunning and extraUpdates are reset here every frame, so a state only gets
            // these values on frames where it sets them again.
            weight = WEIGHT;
            isRunning = false;
            extraUpdates = 0;
            // Recreates the hurtbox if it has died or lost its parent; otherwise parks it at
            // (-8888, -8888). The knocked-down states move it back into place later in this same
            // frame, so it is out of reach in all other states.
            if (hb_downed == null || !hb_downed.Alive || hb_downed.Parent != this)
            {
                hb_downed = MIRIZOEntityEngine.MakeGenericEntity<WE_Rival_Hurtbox>(new Vector2(-8888), Vector2.Zero);
                hb_downed.SetParent(this);
            }
            else
            {
                hb_downed.Teleport(new Vector2(-8888));
            }

            // While dashing, velocity is overwritten every frame from the dash direction with
            // weight 0, so only changes to airDashDirection, or a later velocity write in the same
            // frame as the katana rush does, can alter the dash.
            if (IsDashing)
            {
                weight = 0;
                velocity = airDashDirection * MIRIZODifficultyEngine.GetValue(_airDashHalfSpeed);
                this.airDashFXTimer += elapsedTimeMilliseconds;
                // 1000 / 32 is integer division, giving 31, so trail sprites come at least 31 ms
                // apart.
                if (this.airDashFXTimer >= 1000 / 32)
                {
                    MakeParticle_DodgeTrail();
                    this.airDashFXTimer = 0;
                }
                this.airDashTimer -= elapsedTimeMilliseconds;
                if (this.airDashTimer <= 0)
                {
                    this.airDashTimer = 0;
                    this.airDashDirection = Vector2.Zero;
                }
            }
            else if (OnGround)
            {
                // Charges refill only while on the ground and not dashing; an airborne boss keeps
                // whatever it has left.
                airDashesRemaining = MIRIZODifficultyEngine.GetValue(_airDashLimit);
            }
            // Reads the flags as the previous frame's state code left them and clears each one
            // right after. Rockets and Katana are the only states that turn them back on, so apart
            // from the very first frame they are the only attacks that dodge or reflect.
            checkForAttacks_toDodge(elapsedTimeMilliseconds);
            dodgeStage = RivalDodgeState.None; // No more dodging, for now.
            checkForAttacks_toReflect(elapsedTimeMilliseconds);
            reflectState = RivalReflectState.None; // No more reflecting, for now.

            // Running speed target shared by Pistols and Rockets.
            int FIXED_VELOCITY = 15;
            {
                switch (BossState)
                {
                    case RivalState.Idle:
                        {
                            #region Idle.
                            // Every Idle frame hides the reticle, the nuke and the charging orb,
                            // whatever the last attack left behind.
                            this.reticleOffset = 32;
                            this.reticleAlpha = 0;
                            this.reticleAnimFrameX = 0;
                            this.reticleAnimTimer = 0;
                            this.weight = WEIGHT;
                            this.reticlePosition = new Vector2(-9999);
                            this.nukePosition = new Vector2(-9999);
                            this.energyBallScale = 0;
                            // Phase 0: brake and wait until grounded, then choose a player to
                            // target.
                            if (this.attackPhase == 0)
                            {
                                this.weaponDirection = Vector2.Zero;
                                this.airDashDirection = Vector2.Zero;
                                // Eases toward 0 by 7.5% of the remaining speed per frame (times
                                // TimeSpeed). From 20, the next frame gives 18.5.
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.AnimationType = RivalAnimationType.General;
                                this.isLookingAtPlayer = true;
                                if (OnGround)
                                {
                                    GetNewPlayerTarget();
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 1)
                            {
                                // Phase 1: stand for _idleTimeBeforeJump, show the crouch for 80
                                // ms more, then somersault jump. The hitboxes are hidden from the
                                // jump frame on.
                                this.weaponDirection = Vector2.Zero;
                                this.airDashDirection = Vector2.Zero;
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.AnimationType = RivalAnimationType.General;
                                this.isLookingAtPlayer = true;
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBeforeJump))
                                {
                                    this.AnimationType = RivalAnimationType.Crouch;
                                    if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBeforeJump) + 80)
                                    {
                                        this.AnimationType = RivalAnimationType.Somersault;
                                        this.rotationRad = 0;
                                        this.hideHitboxes = true;
                                        this.velocity.Y = -18;
                                        // Jumps sideways at 8, away from the target.
                                        if (this.PlayerTarget.Center.X > this.Center.X)
                                        {
                                            velocity.X = -8;
                                        }
                                        else
                                        {
                                            velocity.X = 8;
                                        }
                                        // GetRandomBool(30) is true on some rolls, and then the
                                        // jump goes toward the target instead.
                                        if (MIRIZOUtility.GetRandomBool(30))
                                        {
                                            this.velocity.X *= -1;
                                        }
                                        // Within 512 px of a wall the direction is forced inward,
                                        // overriding both the away-from-target rule and the random
                                        // flip.
                                        if (this.Center.X <= BossRoom_MinX + (8 * 64))
                                        {
                                            this.velocity.X = 8;
                                        }
                                        if (this.Center.X >= BossRoom_MaxX - (8 * 64))
                                        {
                                            this.velocity.X = -8;
                                        }
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        // Player_White and Player_Valentine get the range 1 to 4,
                                        // which leaves out EnergyBall; everyone else gets 1 to 5.
                                        // Both exclude the attack used last time.
                                        if (Game1.Player is Player_White || Game1.Player is Player_Valentine)
                                        {
                                            this.newBossState = GetRandomBossState(1, 4, false);
                                        }
                                        else
                                        {
                                            this.newBossState = GetRandomBossState(1, 5, false);
                                        }
                                        attackPhase++;
                                        attackTimer = 0;
                                    }
                                }
                            }
                            else if (attackPhase == 2)
                            {
                                // Phase 2: airborne somersault with hitboxes hidden. On landing,
                                // the chosen attack's weapon is put in the hands and the landing
                                // pose is set.
                                this.AnimationType = RivalAnimationType.Somersault;
                                this.hideHitboxes = true;
                                if (OnGround)
                                {
                                    this.AnimationType = RivalAnimationType.LandWithWeapon;
                                    // Pistols, Rockets and Katana land showing their weapon.
                                    if (this.newBossState == RivalState.Pistols)
                                    {
                                        this.weaponType = RivalWeaponType.Pistols;
                                    }
                                    else if (this.newBossState == RivalState.Rockets)
                                    {
                                        this.weaponType = RivalWeaponType.Rockets;
                                    }
                                    else if (this.newBossState == RivalState.Katana)
                                    {
                                        this.weaponType = RivalWeaponType.Sword;
                                        this.fireFrontWeapon = false;
                                    }
                                    else
                                    {
                                        // Nuke and EnergyBall land in the plain pose with the
                                        // weapon put away.
                                        this.AnimationType = RivalAnimationType.Land;
                                        this.weaponDirection = Vector2.Zero;
                                    }
                                    this.turnToFacePlayer();
                                    this.rotationRad = 0;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                                // Keeps the jump inside the room walls with no extra margin.
                                this.stayInsideBossArena(0);
                            }
                            else
                            {
                                // Last phase: aim at the target while braking, then after
                                // _idleTimeBeforeAttack hand over to the chosen attack with its
                                // counters cleared.
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.aimAtPlayer();
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_idleTimeBeforeAttack))
                                {
                                    this.velocity.X = 0;
                                    // newBossState is never Idle when it comes from
                                    // GetRandomBossState with these ranges, so the state always
                                    // changes here and the setter zeroes timer and phase as well.
                                    this.BossState = this.newBossState;
                                    this.attackPhase = 0;
                                    this.attackTimer = 0;
                                    this.shotCounter = 0;
                                    this.shotTimer = 0;
                                }
                                this.stayInsideBossArena(0);
                            }
                            break;
                            #endregion
                        }
                    case RivalState.Pistols:
                        {
                            #region Pistols.
                            // Phase 0: run toward the room centre, easing up to 15, with pistols
                            // out. Once inside the middle band of the room, leap high, away from
                            // the centre.
                            if (this.attackPhase == 0)
                            {
                                weaponType = RivalWeaponType.Pistols;
                                this.aimAtPlayer();
                                this.animationType = RivalAnimationType.General;
                                this.isRunning = true;
                                {
                                    float dirRun = FIXED_VELOCITY;
                                    if (this.Center.X > this.BossRoom_CenterX)
                                    {
                                        dirRun *= -1;
                                    }
                                    this.velocity.X = MathHelper.Lerp(Velocity.X, dirRun, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                                    // Running shots use twice the cooldown, and the reset below
                                    // puts the timer back by up to twice the variance. Example
                                    // with 110 and 70: the first shot at 220 ms, later gaps
                                    // between 220 and 358 ms.
                                    if (MIRIZODifficultyEngine.GetValue(_pistolsFireBeforeJump))
                                    {
                                        shotTimer += elapsedTimeMilliseconds;
                                        if (shotTimer >= MIRIZODifficultyEngine.GetValue(_pistolsShotCooldown) * 2)
                                        {
                                            Vector2 muzzlePos = MuzzlePositionFront;
                                            if (!fireFrontWeapon)
                                            {
                                                muzzlePos = MuzzlePositionBack;
                                            }
                                            // Aim is the eased weaponDirection turned by -15 to 14
                                            // degrees.
                                            Vector2 shootDir = Vector2.Transform(MIRIZOUtility.SafeNormalize(weaponDirection), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-15, 15))));
                                            // DetermineReflectType with MatchingPlayer is used
                                            // unless GetRandomBool with the unreflectable chance
                                            // comes up true, which switches the bullet to
                                            // OppositePlayer.
                                            ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                            if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                            {
                                                reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                            }
                                            // Speed is the table value plus 0 to 5. The 512 px
                                            // length only fixes the target point.
                                            Enemy.FireBullet(muzzlePos, muzzlePos + (shootDir * 8 * 64), true, MIRIZODifficultyEngine.GetValue(_pistolsShotSpeed) + Game1.RandomNumber.Next(0, 6), BulletStyle.Blast96, reflectType, 0, "AUTO");
                                            animate_fireWeapon();
                                            // Starting below zero adds a random extra delay before
                                            // the next shot on top of the doubled cooldown.
                                            shotTimer = -Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_pistolsShotCooldownVariance)) * 2;
                                        }
                                    }
                                    // Band between 30% and 70% of the room width. Example: a room
                                    // from 0 to 2000 gives 600 to 1400.
                                    if (this.Center.X > MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.3f) && this.Center.X < MathHelper.Lerp(BossRoom_MinX, BossRoom_MaxX, 0.7f))
                                    {
                                        this.weight = 2;
                                        this.velocity.X = 12;
                                        this.velocity.Y = -30;
                                        if (this.Center.X < this.BossRoom_CenterX)
                                        {
                                            this.velocity.X *= -1;
                                        }
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        attackPhase++;
                                        attackTimer = 0;
                                    }
                                }
                            }
                            else if (attackPhase == 1)
                            {
                                // Phase 1: in the air, fire at the normal cooldown plus a random
                                // extra. Shots are fired only while more than 448 px above the
                                // floor; below that the timer keeps running, so a shot goes out as
                                // soon as the boss rises back into range.
                                this.weight = 2;
                                this.aimAtPlayer();
                                this.shotTimer += elapsedTimeMilliseconds;
                                if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_pistolsShotCooldown))
                                {
                                    if (this.Center.Y < this.BossRoom_MaxY - (7 * 64))
                                    {
                                        Vector2 muzzlePos = MuzzlePositionFront;
                                        if (!fireFrontWeapon)
                                        {
                                            muzzlePos = MuzzlePositionBack;
                                        }
                                        Vector2 shootDir = Vector2.Transform(MIRIZOUtility.SafeNormalize(weaponDirection), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-15, 15))));
                                        ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                        if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                        {
                                            reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                        }
                                        Enemy.FireBullet(muzzlePos, muzzlePos + (shootDir * 8 * 64), true, MIRIZODifficultyEngine.GetValue(_pistolsShotSpeed) + Game1.RandomNumber.Next(0, 6), BulletStyle.Blast96, reflectType, 0, "AUTO");
                                        animate_fireWeapon();
                                        shotTimer = -Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_pistolsShotCooldownVariance));
                                    }
                                }
                                // Landing puts the weapon away, since a zero weaponDirection ends
                                // IsShooting.
                                if (OnGround)
                                {
                                    this.AnimationType = RivalAnimationType.Land;
                                    this.weaponDirection = Vector2.Zero;
                                    this.turnToFacePlayer();
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                                this.stayInsideBossArena(0);
                            }
                            else if (attackPhase == 2)
                            {
                                // Phase 2: slide to a stop, crouch for _pistolsCrouchTime, then
                                // jump at 20 toward the room centre with weight 2.25.
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.stayInsideBossArena(0);
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_pistolsCrouchTime))
                                {
                                    this.animationType = RivalAnimationType.General;
                                    weight = 2.25f;
                                    this.velocity.X = -20;
                                    this.velocity.Y = -30;
                                    if (this.Center.X < this.BossRoom_CenterX)
                                    {
                                        this.velocity.X *= -1;
                                    }
                                    MIRIZOAudioEngine.PlaySound("Rival Jump", this.Center);
                                    Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 3)
                            {
                                // Phase 3: wait until the boss falls faster than 2, then pop up at
                                // -16 into the kick wind-up, keeping half the horizontal speed.
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                                this.weight = 2.25f;
                                if (this.Velocity.Y > 2)
                                {
                                    this.animationType = RivalAnimationType.KickAntic;
                                    this.weight = 0;
                                    // Chooses the kick colour like the pistol shots do. Both the
                                    // boss and its top hitbox take it, and the next target becomes
                                    // a player whose type matches it.
                                    ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                    if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance()))
                                    {
                                        reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                    }
                                    // Both are set back to Unreflectable when the kick ends, and
                                    // also by WasReflected_Perfect.
                                    this.ReflectType = reflectType;
                                    this.hitboxT.ReflectType = reflectType;
                                    this.makeParticle_ReflectWarning(this.Center + new Vector2(0, -32 * 4), 3, reflectType);
                                    this.GetNewPlayerTarget_MatchingReflectType(this.ReflectType);
                                    MIRIZOAudioEngine.PlaySound("Mirror Core MK2 Bullet Pattern Change", Center, 1, -99.0f, true);
                                    this.velocity.X *= 0.5f;
                                    this.velocity.Y = -16;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 4)
                            {
                                // Phase 4: hang in place with weight 0 and velocity easing to zero
                                // while the shake grows linearly to 20 over the wind-up. Example:
                                // a 550 ms wind-up at 275 ms gives 10.
                                this.velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                weight = 0;
                                this.attackTimer += elapsedTimeMilliseconds;
                                ShakeIntensity = ((attackTimer / MIRIZODifficultyEngine.GetValue(_pistolsKickWarmup)) * 20);
                                this.turnToFacePlayer();
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_pistolsKickWarmup))
                                {
                                    this.animationType = RivalAnimationType.Kick;
                                    // The kick flies in a straight line toward where the target is
                                    // at this moment; later phases do not steer it.
                                    this.Velocity = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, PlayerTarget.Center) * MIRIZODifficultyEngine.GetValue(_pistolsKickHalfSpeed);
                                    this.extraUpdates = 1;
                                    MIRIZOAudioEngine.PlaySound("Flying Kick", this.Center);
                                    MIRIZOAudioEngine.PlaySound("Rival Flying Kick", this.Center);
                                    Game1.Camera.Shake(32, 0.0975f);
                                    attackTimer = 0;
                                    attackPhase++;
                                }
                            }
                            else if (attackPhase == 5)
                            {
                                // Phase 5: kick in flight. Facing follows horizontal motion, and
                                // smoke puffs in the kick colour appear about every 31 ms.
                                // WasReflected_Perfect only has an effect in this phase.
                                weight = 0;
                                extraUpdates = 1;
                                if (this.Velocity.X < 0)
                                {
                                    this.isFacingRight = false;
                                }
                                if (this.Velocity.X > 0)
                                {
                                    this.isFacingRight = true;
                                }
                                this.airDashFXTimer += elapsedTimeMilliseconds;
                                if (this.airDashFXTimer >= 1000 / 32)
                                {
                                    bool purpleSmoke = (this.ReflectType == ReflectType.Purple);
                                    Vector2 randomDir = MIRIZOUtility.GetRandomVector2();
                                    float randomRotation = MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360));
                                    float randomDist = Game1.RandomNumber.Next(1 * 8, 4 * 8);
                                    MakeParticle_ColouredSmoke(this.Center + randomDir * randomDist, randomDir * 0, purpleSmoke);
                                    this.airDashFXTimer = 0;
                                }
                                // The kick ends on landing, on leaving the arena widened by 128
                                // px, within 128 px of the ceiling, or, in challenge and endless
                                // modes, within 64 px of a side wall. Short-circuit evaluation
                                // means the arena clamp runs only when the boss is not yet
                                // grounded.
                                if (OnGround || !stayInsideBossArena(128) || this.Center.Y < BossRoom_MinY + 128
                                    || ((GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode) && (this.Center.X < BossRoom_MinX + 64 || this.Center.X > BossRoom_MaxX - 64))
                                )
                                {
                                    this.ReflectType = ReflectType.Unreflectable;
                                    this.hitboxT.ReflectType = ReflectType.Unreflectable;
                                    this.AnimationType = RivalAnimationType.General;
                                    this.turnToFacePlayer();
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (attackPhase == 6)
                            {
                                // Phase 6: fall back down inside the 128 px side margin, then land
                                // with weight restored and a camera shake.
                                this.AnimationType = RivalAnimationType.General;
                                this.turnToFacePlayer();
                                this.stayInsideBossArena(128);
                                if (OnGround)
                                {
                                    this.ReflectType = ReflectType.Unreflectable;
                                    this.hitboxT.ReflectType = ReflectType.Unreflectable;
                                    this.AnimationType = RivalAnimationType.Land;
                                    this.weight = WEIGHT;
                                    Game1.Camera.Shake(20, 0.95f);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // Last phase: ease to rest, switch to the General pose once
                                // horizontal speed drops under 1, and return to Idle after
                                // _pistolsCooldown.
                                this.velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.06f * MIRIZOTimeEngine.TimeSpeed);
                                if (Math.Abs(Velocity.X) < 1)
                                {
                                    this.AnimationType = RivalAnimationType.General;
                                }
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_pistolsCooldown))
                                {
                                    velocity.X = 0;
                                    this.BossState = RivalState.Idle;
                                }
                                this.turnToFacePlayer();
                                this.stayInsideBossArena(128);
                            }
                            break;
                            #endregion
                        }
                    case RivalState.Nuke:
                        {
                            #region Nuke Tower.
                            // Phase 0: nuke pose, with the reticle placed 96 px above the floor
                            // under the target, faded out and opened wide (offset 32).
                            if (this.attackPhase == 0)
                            {
                                this.AnimationType = RivalAnimationType.Nuke;
                                this.turnToFacePlayer();
                                this.reticleOffset = 32;
                                this.reticleAlpha = 0;
                                this.reticleAnimFrameX = 0;
                                this.reticleAnimTimer = 0;
                                this.reticlePosition = new Vector2(this.PlayerTarget.Center.X, this.BossRoom_MaxY - (3 * 32));
                                this.nukePosition = new Vector2(-9999);
                                MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                MIRIZOAudioEngine.PlaySound("Semi Core Aim Appear");
                                attackPhase++;
                                attackTimer = 0;
                            }
                            else if (this.attackPhase == 1)
                            {
                                // Phase 1: the reticle fades in by 16 alpha per frame, reaching
                                // full after 16 frames at TimeSpeed 1. It also closes in, spins,
                                // and alternates frames 0 and 1 every 200 ms.
                                this.reticleAlpha = MathHelper.Clamp(this.reticleAlpha + 16 * MIRIZOTimeEngine.TimeSpeed, 0, 255);
                                this.reticleOffset = MathHelper.Lerp(this.reticleOffset, 0, 0.15f * MIRIZOTimeEngine.TimeSpeed);
                                this.reticleRotationDeg += 1.5f * MIRIZOTimeEngine.TimeSpeed;
                                this.reticleAnimTimer += elapsedTimeMilliseconds;
                                if (this.reticleAnimTimer >= 200)
                                {
                                    this.reticleAnimFrameX++;
                                    this.reticleAnimTimer = 0;
                                }
                                if (this.reticleAnimFrameX < 0 || this.reticleAnimFrameX > 1)
                                {
                                    this.reticleAnimFrameX = 0;
                                }
                                // X follows the target by 15% of the gap per frame, limited to
                                // _nukeReticleSpeed either way, and this step is not scaled by
                                // TimeSpeed. Example with 30: a gap of 100 moves 15; a gap of 400
                                // would move 60 and is cut to 30.
                                this.reticlePosition.X += MathHelper.Clamp(MathHelper.Lerp(this.reticlePosition.X, this.PlayerTarget.Center.X, 0.15f) - this.reticlePosition.X, -MIRIZODifficultyEngine.GetValue(_nukeReticleSpeed), MIRIZODifficultyEngine.GetValue(_nukeReticleSpeed));
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeWarmup))
                                {
                                    MIRIZOAudioEngine.PlaySound("Semi Core Aim Confirm", this.reticlePosition);
                                    this.reticleAlpha = 255;
                                    attackPhase++;
                                    attackTimer = 0;
                                    // shotCounter 1 acts as a one-shot flag, so the laugh at 75%
                                    // of the launch delay starts once.
                                    shotCounter = 1;
                                }
                            }
                            else if (this.attackPhase == 2)
                            {
                                // Phase 2: the locked reticle cycles frames 2 and 3 three times as
                                // fast while the camera shake grows toward 20 over
                                // _nukeLaunchDelay.
                                this.reticleAnimTimer += elapsedTimeMilliseconds * 3;
                                if (this.reticleAnimTimer >= 200)
                                {
                                    this.reticleAnimFrameX++;
                                    this.reticleAnimTimer = 0;
                                }
                                if (this.reticleAnimFrameX < 2 || this.reticleAnimFrameX > 3)
                                {
                                    this.reticleAnimFrameX = 2;
                                }
                                attackTimer += elapsedTimeMilliseconds;
                                Game1.Camera.Shake(MathHelper.Lerp(0, 20, this.attackTimer / MIRIZODifficultyEngine.GetValue(_nukeLaunchDelay)), 0.975f);
                                if (this.attackTimer >= 0.75f * MIRIZODifficultyEngine.GetValue(_nukeLaunchDelay) && this.shotCounter > 0)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", AudioCenter);
                                    this.AnimationType = RivalAnimationType.Laugh;
                                    this.shotCounter = 0;
                                }
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeLaunchDelay))
                                {
                                    this.reticleAlpha = 0;
                                    this.reticleAnimFrameX = 0;
                                    this.nukePosition.X = this.reticlePosition.X;
                                    // The nuke starts 256 px above whichever is higher, the room
                                    // top or the camera's top edge, so it enters from off-screen.
                                    this.nukePosition.Y = Math.Min(this.BossRoom_MinY, Game1.Camera.ViewArea.Top) - (4 * 64);
                                    MIRIZOAudioEngine.PlaySound("Rival Laugh", AudioCenter);
                                    this.AnimationType = RivalAnimationType.Laugh;
                                    this.attackTimer = 0;
                                    attackPhase++;
                                }
                            }
                            else if (this.attackPhase == 3)
                            {
                                // Phase 3: the nuke drops at _nukeDropSpeed per frame. Every 20 ms
                                // its frame advances and a fire trail spawns near its top;
                                // reticleAnimFrameX now indexes the nuke frames 0 to 2.
                                this.reticleAnimTimer += elapsedTimeMilliseconds;
                                if (reticleAnimTimer >= 1000 / 50)
                                {
                                    this.reticleAnimFrameX++;
                                    this.reticleAnimTimer = 0;
                                    MIRIZOParticleEngine.GetInstance().Make_FireTrail(this.nukePosition + new Vector2((float)Game1.RandomNumber.Next(-24 * 4, 24 * 4), (float)(-40 * 4)), MIRIZOUtility.GetRandomVector2(-20, 20) * (4 * 4));
                                }
                                if (this.reticleAnimFrameX < 0 || this.reticleAnimFrameX > 2)
                                {
                                    this.reticleAnimFrameX = 0;
                                }
                                this.nukePosition.Y += MIRIZODifficultyEngine.GetValue(_nukeDropSpeed) * MIRIZOTimeEngine.TimeSpeed;
                                Game1.Camera.Shake(20, 0.95f);
                                // Once the point 160 px below the nuke passes the floor, it
                                // explodes and is parked away. shotTimer 9999 makes the first
                                // explosion wave fire on the next frame.
                                if (this.nukePosition.Y + (40 * 4) > this.BossRoom_MaxY)
                                {
                                    Boss.MakeParticle_FinalExplosion(new Vector2(nukePosition.X, BossRoom_MaxY - (4 * 4 * 8)), false, 4 * 64);
                                    this.nukePosition = new Vector2(-9999);
                                    this.attackPhase++;
                                    attackTimer = 9999;
                                    shotCounter = 0;
                                    shotTimer = 9999;
                                }
                            }
                            else if (attackPhase == 4)
                            {
                                // Phase 4: every 64 ms fires a wave of two explosions, one
                                // spreading left and one right from the reticle in 256 px steps
                                // along the floor. Once a side has passed its wall, that side
                                // climbs the wall upward in 256 px steps. Wave 0 places both
                                // explosions at the reticle.
                                int nukeSize = 4 * 64;
                                int hitboxSize = 5 * 64;
                                // Counts the whole 256 px steps between the reticle and each wall,
                                // and up the room's height. Example: walls at 0 and 2048, reticle
                                // at 512, height 1024 give 2, 6 and 4, so waves 0 to 10 run; the
                                // left side covers the floor for waves 0 to 2 and climbs its wall
                                // from wave 3.
                                int maxDiffX_Left = (int)(Math.Abs(BossRoom_MinX - reticlePosition.X) / nukeSize);
                                int maxDiffX_Right = (int)(Math.Abs(BossRoom_MaxX - reticlePosition.X) / nukeSize);
                                int maxDiffY = BossRoom_Height / nukeSize;

                                bool flipFire = false;
                                bool skipFire = false;
                                // The two flags are opposite within each wave and swap every wave:
                                // flipFire is true on odd counters and skipFire on even ones. The
                                // left explosion gets flipFire and the right one skipFire.
                                if (shotCounter % 2 == 0)
                                {
                                    skipFire = true;
                                }
                                else
                                {
                                    flipFire = true;
                                }
                                shotTimer += elapsedTimeMilliseconds;
                                if (this.shotTimer >= 64)
                                {
                                    if (shotCounter <= maxDiffX_Left)
                                    {
                                        EnemyBullet_Explosion eb = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(reticlePosition.X - (shotCounter * nukeSize), BossRoom_MaxY - (2 * 4 * 8)), Vector2.Zero);
                                        eb.SetParameters(hitboxSize, hitboxSize, 10, flipFire, 1);
                                    }
                                    else
                                    {
                                        EnemyBullet_Explosion eb = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(BossRoom_MinX, BossRoom_MaxY - ((shotCounter - maxDiffX_Left) * nukeSize)), Vector2.Zero);
                                        eb.SetParameters(hitboxSize, hitboxSize, 10, flipFire, 1);
                                    }

                                    if (shotCounter <= maxDiffX_Right)
                                    {
                                        EnemyBullet_Explosion eb = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(reticlePosition.X + (shotCounter * nukeSize), BossRoom_MaxY - (2 * 4 * 8)), Vector2.Zero);
                                        eb.SetParameters(hitboxSize, hitboxSize, 10, skipFire, 1);
                                    }
                                    else
                                    {
                                        EnemyBullet_Explosion eb = MIRIZOEntityEngine.MakeGenericEntity<EnemyBullet_Explosion>(new Vector2(BossRoom_MaxX, BossRoom_MaxY - ((shotCounter - maxDiffX_Right) * nukeSize)), Vector2.Zero);
                                        eb.SetParameters(hitboxSize, hitboxSize, 10, skipFire, 1);
                                    }
                                    shotCounter++;
                                    shotTimer = 0;
                                }
                                // The side that is farther from its wall, plus the room height in
                                // steps, sets the number of waves.
                                int finalNukeCount = Math.Max(maxDiffX_Left, maxDiffX_Right) + maxDiffY;
                                if (shotCounter > finalNukeCount)
                                {
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // Last phase: wait _nukeCooldown, then return to Idle.
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_nukeCooldown))
                                {
                                    BossState = RivalState.Idle;
                                }
                            }
                            break;
                            #endregion
                        }
                    case RivalState.Rockets:
                        {
                            #region Rockets.
                            // Phase 0: start a slow run away from the target, facing away from it.
                            if (this.attackPhase == 0)
                            {
                                this.animationType = RivalAnimationType.General;
                                this.isRunning = true;
                                this.aimAtPlayer();
                                if (this.PlayerTarget.Center.X < this.Center.X)
                                {
                                    this.velocity.X = 2;
                                    this.isFacingRight = true;
                                }
                                else
                                {
                                    this.velocity.X = -2;
                                    this.isFacingRight = false;
                                }
                                // reticleAnimTimer is reused here as a countdown to the next hop,
                                // with the first one after 500 ms.
                                this.reticleAnimTimer = 500;
                                attackPhase++;
                                attackTimer = 0;
                            }
                            else if (this.attackPhase == 1)
                            {
                                // Phase 1, run and gun: dodging is re-enabled every frame for the
                                // next frame's check.
                                this.animationType = RivalAnimationType.General;
                                this.isRunning = true;
                                this.aimAtPlayer();
                                // This is the only place that turns dodging back on after the
                                // first frame.
                                this.dodgeStage = RivalDodgeState.DodgeAll;
                                if (this.OnGround)
                                {
                                    // On the ground: from a standstill restart at 2 in the facing
                                    // direction, otherwise ease toward 15 in the current
                                    // direction.
                                    if (this.Velocity.X == 0)
                                    {
                                        this.velocity.X = 2;
                                        if (!this.isFacingRight)
                                        {
                                            this.velocity.X *= -1;
                                        }
                                    }
                                    else if (this.Velocity.X < 0)
                                    {
                                        this.velocity.X = MathHelper.Lerp(Velocity.X, -FIXED_VELOCITY, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                    }
                                    else if (this.Velocity.X > 0)
                                    {
                                        this.velocity.X = MathHelper.Lerp(Velocity.X, FIXED_VELOCITY, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                    }
                                    // Within 16 px of a wall while heading into it, the boss
                                    // bounces back at 4.
                                    if (this.Velocity.X < 0 && this.MinX < BossRoom_MinX + 16)
                                    {
                                        this.velocity.X = 4;
                                    }
                                    if (this.Velocity.X > 0 && this.MaxX > BossRoom_MaxX - 16)
                                    {
                                        this.velocity.X = -4;
                                    }
                                    // Facing follows velocity. At exactly 0 both tests fail and
                                    // the facing is kept.
                                    if (!(this.Velocity.X <= 0))
                                    {
                                        this.isFacingRight = true;
                                    }
                                    if (!(this.Velocity.X >= 0))
                                    {
                                        this.isFacingRight = false;
                                    }
                                }
                                this.shotTimer += elapsedTimeMilliseconds;
                                // Rockets fire at the cooldown plus a random 0 to
                                // variance-minus-one ms, because the timer restarts from a
                                // negative value.
                                if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_rocketsShotCooldown))
                                {
                                    // A spread of at least 1 degree means Random.Next(-1, 1),
                                    // which gives -1 or 0.
                                    int shotSpread = Math.Max(1, MIRIZODifficultyEngine.GetValue(_rocketsShotVarianceDeg));
                                    Vector2 desiredDir = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-shotSpread, shotSpread))));
                                    if (this.OnGround && desiredDir.Y > 0.05f) // The ground fires rockets at a straighter angle.
                                    {
                                        // Capping Y before normalizing flattens downward shots
                                        // from the ground to at most a slight downward slope.
                                        desiredDir.Y = 0.05f;
                                    }
                                    desiredDir = MIRIZOUtility.SafeNormalize(desiredDir);
                                    B_Rival_Rocket rocket = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_Rocket>(this.MuzzlePositionFront, desiredDir);
                                    rocket.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    animate_fireWeapon();
                                    shotTimer = -Game1.RandomNumber.Next(0, MIRIZODifficultyEngine.GetValue(_rocketsShotCooldownVariance));
                                }
                                // Random hops every 1 to 2 seconds, taken only if the boss is on
                                // the ground when the countdown runs out; the countdown restarts
                                // either way.
                                this.reticleAnimTimer -= elapsedTimeMilliseconds;
                                if (this.reticleAnimTimer <= 0)
                                {
                                    if (this.OnGround)
                                    {
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        velocity.Y = -Game1.RandomNumber.Next(21, 30);
                                    }
                                    this.reticleAnimTimer = Game1.RandomNumber.Next(1000, 2000);
                                }
                                // After _rocketsFirstPhaseDuration the counters are cleared and
                                // the hop back begins.
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_rocketsFirstPhaseDuration))
                                {
                                    this.shotTimer = 0;
                                    this.shotCounter = 0;
                                    this.reticleAnimTimer = 0;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (this.attackPhase == 2)
                            {
                                // Phase 2: brake on the ground, running while faster than 6 and
                                // turning to the target once slower. Once nearly still, hop
                                // backward at 20, away from the target.
                                this.animationType = RivalAnimationType.General;
                                this.aimAtPlayer();
                                if (this.OnGround)
                                {
                                    this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                                    if (Math.Abs(Velocity.X) > 6)
                                    {
                                        this.isRunning = true;
                                    }
                                    else
                                    {
                                        this.turnToFacePlayer();
                                    }
                                    if (Math.Abs(Velocity.X) < 1)
                                    {
                                        this.velocity.Y = -16;
                                        this.velocity.X = 10 * 2;
                                        if (this.PlayerTarget.Center.X > this.Center.X)
                                        {
                                            this.velocity.X *= -1;
                                        }
                                        // When that hop would head into a wall closer than 256 px,
                                        // it is flattened to an upward speed of only 8.
                                        if (this.Velocity.X < 0 && this.Center.X < BossRoom_MinX + (4 * 64) || this.Velocity.X > 0 && this.Center.X > BossRoom_MaxX - (4 * 64))
                                        {
                                            this.velocity.Y = -8;
                                        }
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        attackPhase++;
                                        attackTimer = 0;
                                    }
                                }
                            }
                            else if (this.attackPhase == 3)
                            {
                                // Phase 3: land, crouch for _rocketsCrouchBeforeSpam, then leap
                                // high toward the room centre.
                                this.aimAtPlayer();
                                this.turnToFacePlayer();
                                if (this.OnGround)
                                {
                                    this.AnimationType = RivalAnimationType.LandWithWeapon;
                                    this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                                    attackTimer += elapsedTimeMilliseconds;
                                    if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_rocketsCrouchBeforeSpam))
                                    {
                                        weight = 1.75f;
                                        this.velocity.Y = -10 * 3;
                                        this.velocity.X = 10 * 2.6f;
                                        if (this.Center.X > this.BossRoom_CenterX)
                                        {
                                            this.velocity.X *= -1;
                                        }
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        this.AnimationType = RivalAnimationType.General;
                                        attackPhase++;
                                        attackTimer = 0;
                                        // 999 exceeds every _rocketsSpamShotCooldown entry, so the
                                        // first spray rocket fires as soon as the height check
                                        // allows.
                                        shotTimer = 999;
                                    }
                                }
                            }
                            else
                            {
                                // Last phase: while airborne and more than 512 px above the floor,
                                // fire a rocket every _rocketsSpamShotCooldown, with no ground
                                // flattening. After landing, brake and return to Idle after
                                // _rocketsCooldown.
                                weight = 1.75f;
                                turnToFacePlayer();
                                this.aimAtPlayer();
                                if (OnGround)
                                {
                                    this.AnimationType = RivalAnimationType.Land;
                                    this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.125f * MIRIZOTimeEngine.TimeSpeed);
                                    attackTimer += elapsedTimeMilliseconds;
                                    if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_rocketsCooldown))
                                    {
                                        BossState = RivalState.Idle;
                                    }
                                }
                                else if (this.Center.Y < this.BossRoom_MaxY - (8 * 64))
                                {
                                    // The spray timer is only advanced above that height, so a
                                    // landing ends the spray without a further shot.
                                    shotTimer += elapsedTimeMilliseconds;
                                    if (this.shotTimer >= MIRIZODifficultyEngine.GetValue(_rocketsSpamShotCooldown))
                                    {
                                        int shotSpread = Math.Max(1, MIRIZODifficultyEngine.GetValue(_rocketsShotVarianceDeg));
                                        Vector2 desiredDir = Vector2.Transform(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center), Matrix.CreateRotationZ(MathHelper.ToRadians(Game1.RandomNumber.Next(-shotSpread, shotSpread))));
                                        B_Rival_Rocket rocket = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_Rocket>(this.MuzzlePositionFront, desiredDir);
                                        rocket.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                        animate_fireWeapon(0.9f);
                                        shotTimer = 0;
                                    }
                                }
                            }
                            // Applies to every Rockets phase: up to 64 px past either wall, and
                            // never above the room top.
                            this.stayInsideBossArena(64);
                            if (this.Center.Y < this.BossRoom_MinY)
                            {
                                this.center.Y = this.BossRoom_MinY;
                            }
                            break;
                            #endregion
                        }
                    case RivalState.EnergyBall:
                        {
                            #region Energy Ball.
                            // Phase 0: pick a hover point 35% of the way down the room and at
                            // least 512 px inside each wall, stored in reticlePosition. Then
                            // choose a target and jump.
                            if (this.attackPhase == 0)
                            {
                                this.AnimationType = RivalAnimationType.Land;
                                this.energyBallScale = 0;
                                this.reticleAlpha = 0;
                                this.reticlePosition = new Vector2(MathHelper.Clamp(Center.X, BossRoom_MinX + (8 * 64), BossRoom_MaxX - (8 * 64)), MathHelper.Lerp(this.BossRoom_MinY, this.BossRoom_MaxY, 0.35f));
                                this.GetNewPlayerTarget();
                                this.turnToFacePlayer();
                                this.weaponDirection = Vector2.Zero;
                                MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                attackPhase++;
                                attackTimer = 0;
                            }
                            else if (this.attackPhase == 1)
                            {
                                this.AnimationType = RivalAnimationType.General;
                                this.isLookingAtPlayer = true;
                                this.weight = 0;
                                this.turnToFacePlayer();
                                this.weaponDirection = Vector2.Zero;
                                // Phase 1: weightless, the boss moves 12.5% of the remaining
                                // distance per frame, capped at 48 px (times TimeSpeed). Example:
                                // 1000 px away gives a step of 125, cut to 48.
                                Vector2 dir = Vector2.Lerp(this.Center, this.reticlePosition, 0.125f) - this.Center;
                                if (dir.Length() > 6 * 8)
                                {
                                    dir = MIRIZOUtility.SafeNormalize(dir) * 48;
                                }
                                this.center += dir * MIRIZOTimeEngine.TimeSpeed;
                                // A step under 32 px means the boss is within 256 px of the point,
                                // and charging starts.
                                if (dir.Length() < 32)
                                {
                                    // The charge takes the target's attack type. If that is
                                    // Unreflectable, GetRandomBool() chooses between the matching
                                    // and the opposite type.
                                    this.ReflectType = this.PlayerTarget.AttackType;
                                    if (this.ReflectType == ReflectType.Unreflectable)
                                    {
                                        this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                        if (MIRIZOUtility.GetRandomBool())
                                        {
                                            this.ReflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                        }
                                    }
                                    this.AnimationType = RivalAnimationType.Charge;
                                    MIRIZOAudioEngine.PlaySound("Rival Energy Blast Charge", AudioCenter);
                                    MIRIZOAudioEngine.PlaySound("Energy Charge", AudioCenter);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (this.attackPhase == 2)
                            {
                                this.weight = 0;
                                this.turnToFacePlayer();
                                this.weaponDirection = Vector2.Zero;
                                // Phase 2: velocity covers 10% of the gap to the hover point per
                                // frame while particles are pulled in from 96 px away.
                                this.velocity = Vector2.Lerp(this.Center, this.reticlePosition, 0.1f) - this.Center;
                                this.airDashFXTimer += elapsedTimeMilliseconds;
                                if (this.airDashFXTimer >= 1000 / 32)
                                {
                                    Vector2 randomDir = MIRIZOUtility.GetRandomVector2();
                                    MIRIZOParticleEngine.GetInstance().MakeParticle(this.Center + (randomDir * (16 * 6)), -randomDir * 4, new Rectangle(162, 156, 18, 18), 32, 6);
                                    this.airDashFXTimer = 0;
                                }
                                // The orb grows by 0.1 per frame (times TimeSpeed) up to a scale
                                // of 4, which takes 40 frames at TimeSpeed 1.
                                energyBallScale = MathHelper.Clamp(energyBallScale += 0.1f * MIRIZOTimeEngine.TimeSpeed, 0.0f, 4.0f);

                                reticleAnimTimer += elapsedTimeMilliseconds;
                                if (reticleAnimTimer >= 1000 / 24)
                                {
                                    reticleAnimFrameX++;
                                    reticleAnimTimer = 0;
                                }
                                if (reticleAnimFrameX < 0 || reticleAnimFrameX > 1)
                                {
                                    reticleAnimFrameX = 0;
                                }
                                Game1.Camera.Shake(6.0f * energyBallScale, 0.95f);
                                ShakeIntensity = 5.0f * energyBallScale;

                                attackTimer += elapsedTimeMilliseconds;
                                // Release needs both the full scale of 4 and _energyBallWarmup;
                                // whichever finishes later decides the moment.
                                if (this.energyBallScale >= 4 && attackTimer >= MIRIZODifficultyEngine.GetValue(_energyBallWarmup))
                                {
                                    B_Rival_EnergyBall eb = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_EnergyBall>(this.Center, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center));
                                    eb.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    eb.SetParent(this);
                                    eb.LaunchAtPlayer(this.PlayerTarget);
                                    this.AnimationType = RivalAnimationType.Release;
                                    // shotCounter now counts returns of the ball. For
                                    // Player_Plucky it starts at the limit, so the first contact
                                    // already hurts: the count goes to limit + 1, which is not
                                    // below the limit.
                                    this.shotCounter = 0;
                                    this.ReflectType = ReflectType.Unreflectable;
                                    if (Game1.Player is Player_Plucky)
                                    {
                                        this.shotCounter = MIRIZODifficultyEngine.GetValue(_energyBallReflectsBeforeHit);
                                    }
                                    MIRIZOAudioEngine.PlaySound("Rival Energy Blast Release", AudioCenter, 1f, -99.0f, true);
                                    MIRIZOAudioEngine.PlaySound("Energy Release", AudioCenter, 1f, -99.0f, true);
                                    Game1.Camera.Shake(64, 0.95f);
                                    this.energyBallScale = 0;
                                    this.reticleAnimTimer = 0;
                                    this.reticleAnimFrameX = 0;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (this.attackPhase == 3)
                            {
                                // Phase 3: keep hovering with the sword out until no energy ball
                                // is active.
                                this.weight = 0;
                                weaponType = RivalWeaponType.Sword;
                                this.velocity = Vector2.Lerp(this.Center, this.reticlePosition, 0.1f) - this.Center;
                                if (MIRIZOEntityEngine.FindAllActive<B_Rival_EnergyBall>().Count <= 0)
                                {
                                    this.attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (this.attackPhase == 4)
                            {
                                // Phase 4: hold the hover for 250 ms, then stop and put the weapon
                                // away.
                                this.weight = 0;
                                this.velocity = Vector2.Lerp(this.Center, this.reticlePosition, 0.1f) - this.Center;
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= 250)
                                {
                                    this.AnimationType = RivalAnimationType.General;
                                    this.Velocity = Vector2.Zero;
                                    this.weaponDirection = Vector2.Zero;
                                    this.attackPhase++;
                                    this.attackTimer = 0;
                                }
                            }
                            else
                            {
                                // Last phase: the boss falls with the weight restored at the top
                                // of Update and waits _energyBallCooldown after touching the
                                // ground.
                                this.turnToFacePlayer();
                                this.isLookingAtPlayer = true;
                                if (this.OnGround)
                                {
                                    attackTimer += elapsedTimeMilliseconds;
                                    if (attackTimer >= MIRIZODifficultyEngine.GetValue(_energyBallCooldown))
                                    {
                                        this.BossState = RivalState.Idle;
                                    }
                                }
                            }
                            break;
                            #endregion
                        }
                    case RivalState.Katana:
                        {
                            #region Katana Rush.
                            // Runs in every Katana phase: reflecting stays enabled for the next
                            // frame's check, the sword is out, and the boss faces the target.
                            MIRIZOStyleEngine.Persist();
                            this.reflectState = RivalReflectState.Reflect;
                            this.weaponType = RivalWeaponType.Sword;
                            this.AnimationType = RivalAnimationType.General;
                            this.isLookingAtPlayer = true;
                            this.turnToFacePlayer();
                            // shotTimer counts down to the next swipe. While a reflect cooldown
                            // runs, it is pinned at the full swipe cooldown, so a swipe comes at
                            // the earliest one full swipe cooldown after the reflect cooldown
                            // ends.
                            shotTimer -= elapsedTimeMilliseconds;
                            if (this.reflectCooldownTimer > 0)
                            {
                                shotTimer = MIRIZODifficultyEngine.GetValue(_katanaSwipeCooldown);
                            }
                            if (shotTimer <= 0)
                            {
                                // Player one within 384 px is swiped first. Player two is checked
                                // only in co-op, and only when player one is out of range.
                                Vector2 diff = Game1.Player.Center - Center;
                                if (diff.Length() < KATANA_SWIPE_RADIUS)
                                {
                                    this.weaponDirection = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, Game1.Player.Center);
                                    SetPlayerTarget(Game1.Player);
                                    animate_fireWeapon();
                                    B_Rival_KatanaSwipe swipe = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_KatanaSwipe>(MuzzlePositionFront, weaponDirection);
                                    swipe.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                    shotTimer = MIRIZODifficultyEngine.GetValue(_katanaSwipeCooldown);
                                }
                                else if (Game1.IsCoop)
                                {
                                    diff = Game1.PlayerTwo.Center - Center;
                                    if (diff.Length() < KATANA_SWIPE_RADIUS)
                                    {
                                        this.weaponDirection = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, Game1.PlayerTwo.Center);
                                        SetPlayerTarget(Game1.PlayerTwo);
                                        animate_fireWeapon();
                                        B_Rival_KatanaSwipe swipe = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_KatanaSwipe>(MuzzlePositionFront, weaponDirection);
                                        swipe.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                                        shotTimer = MIRIZODifficultyEngine.GetValue(_katanaSwipeCooldown);
                                    }
                                }
                                // After 500 ms without a swipe, the sword is held horizontally,
                                // pointing away from a target that is fully past one side, and the
                                // timer is pinned at -500 so it stops running further.
                                if (shotTimer <= -500)
                                {
                                    if (PlayerTarget.Center.X < MinX)
                                    {
                                        this.weaponDirection = new Vector2(1, 0);
                                    }
                                    if (PlayerTarget.Center.X > MaxX)
                                    {
                                        this.weaponDirection = new Vector2(-1, 0);
                                    }
                                    this.fireFrontWeapon = false;
                                    shotTimer = -500;
                                }
                            }
                            if (this.attackPhase == 0)
                            {
                                // Phase 0: load the rush count and jump.
                                shotCounter = MIRIZODifficultyEngine.GetValue(_katanaRushCount);
                                this.velocity.Y = -20;
                                MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                attackTimer = 0;
                                attackPhase++;
                            }
                            else if (this.attackPhase == 1)
                            {
                                // Phase 1: once falling faster than 4, dash at the target. If
                                // airDash refused, for example with no charges left, IsDashing
                                // stays false and phase 2 moves on at once.
                                if (this.Velocity.Y > 4)
                                {
                                    airDash(MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center));
                                    // The longer rush duration replaces the dash time that airDash
                                    // just set.
                                    this.airDashTimer = MIRIZODifficultyEngine.GetValue(_katanaRushDuration);
                                    Game1.Camera.Shake(16, 0.95f);
                                    attackTimer = 0;
                                    attackPhase++;
                                }
                            }
                            else if (this.attackPhase == 2)
                            {
                                // Phase 2 lasts as long as the dash; when it ends, a new target is
                                // chosen and any upward speed is halved.
                                if (!IsDashing)
                                {
                                    this.GetNewPlayerTarget();
                                    if (Velocity.Y < 0)
                                    {
                                        velocity.Y *= 0.5f;
                                    }
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                                else
                                {
                                    // For Player_Valentine and Player_Plucky the homing drops to
                                    // 0.01 and the speed to 15.
                                    float homingLerp = MIRIZODifficultyEngine.GetValue(_katanaRushHomingLerp);
                                    float nextSpeed = MIRIZODifficultyEngine.GetValue(_katanaRushHalfSpeed);
                                    if (Game1.Player is Player_Valentine || Game1.Player is Player_Plucky)
                                    {
                                        homingLerp = 0.01f;
                                        nextSpeed = 15;
                                    }
                                    // The direction eases toward the target and the speed is
                                    // applied along it. This overrides the dodge-dash velocity
                                    // that Update wrote earlier in the frame.
                                    this.airDashDirection = Vector2.Lerp(airDashDirection, MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center), homingLerp * MIRIZOTimeEngine.TimeSpeed);
                                    velocity = MIRIZOUtility.SafeNormalize(airDashDirection) * nextSpeed;
                                    // A mostly vertical dash going up into the top 80 px of the
                                    // room, or down onto the ground, has its remaining time cut to
                                    // 149 ms. Keeping it just under the 150 threshold means this
                                    // cut happens once.
                                    if (airDashTimer > 150 && Math.Abs(Velocity.Y) > Math.Abs(Velocity.X * 2) && ((Velocity.Y < 0 && Center.Y < BossRoom_MinY + (5 * 16)) || (Velocity.Y > 0 && OnGround)))
                                    {
                                        airDashTimer = 149;
                                    }
                                    if (airDashTimer > 150 && Math.Abs(Velocity.X) > Math.Abs(Velocity.Y * 2) && ((Velocity.X < 0 && Center.X < BossRoom_MinX + (5 * 16)) || (Velocity.X > 0 && Center.X > BossRoom_MaxX + (5 * 16))))
                                    {
                                        airDashTimer = 149;
                                    }
                                    // Overshoot rule: a mostly upward dash more than 640 px above
                                    // the target (while over 50 ms remain), or a mostly horizontal
                                    // one more than 512 px past the target, is cut to 49 ms.
                                    if ((airDashTimer > 50 && Math.Abs(Velocity.Y) > Math.Abs(Velocity.X * 2) && Velocity.Y < 0 && Center.Y < this.PlayerTarget.Center.Y - (40 * 16))
                                        || (Math.Abs(Velocity.X) > Math.Abs(Velocity.Y * 2)
                                            && ((Velocity.X < 0 && Center.X < this.PlayerTarget.Center.X - (32 * 16))
                                            || (Velocity.X > 0 && Center.X > this.PlayerTarget.Center.X + (32 * 16)))))
                                    {
                                        airDashTimer = 49;
                                    }
                                }
                                // Y is kept no more than two tiles above the room top.
                                if (Center.Y < BossRoom_MinY - (2 * Game1.TileSize))
                                {
                                    center.Y = BossRoom_MinY - (2 * Game1.TileSize);
                                }
                            }
                            else if (this.attackPhase == 3)
                            {
                                // Phase 3: while downward speed is below 4, add 0.5 per frame. On
                                // the ground the boss brakes; the wait before the next rush is
                                // _katanaRushCooldown, or 500 ms for Valentine and Plucky.
                                if (Velocity.Y < 4)
                                {
                                    velocity.Y += 0.5f * MIRIZOTimeEngine.TimeSpeed;
                                }
                                if (this.OnGround)
                                {
                                    this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                }
                                else if (!MIRIZODifficultyEngine.GetValue(_katanaWillRushAgainFromAir))
                                {
                                    // Holding the timer at 0 in the air makes the next rush wait
                                    // for landing.
                                    attackTimer = 0;
                                }
                                int rushCooldown = MIRIZODifficultyEngine.GetValue(_katanaRushCooldown);
                                if (Game1.Player is Player_Valentine || Game1.Player is Player_Plucky)
                                {
                                    rushCooldown = 500;
                                }
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= rushCooldown)
                                {
                                    // Each finished rush counts down shotCounter. Example: a rush
                                    // count of 3 gives three dashes; the third takes it to 0 and
                                    // ends the rushes.
                                    this.shotCounter--;
                                    if (this.shotCounter <= 0)
                                    {
                                        attackPhase++;
                                        attackTimer = 0;
                                    }
                                    else
                                    {
                                        MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                        Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                        velocity.Y = -20;
                                        attackPhase = 1;
                                        attackTimer = 0;
                                        // From the air, the jump is replaced by a downward speed
                                        // of 8, so phase 1's check (falling faster than 4) passes
                                        // on the next frame.
                                        if (!OnGround)
                                        {
                                            velocity.Y = 8;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Last phase: brake, then after _katanaCooldown clear the counters
                                // and return to Idle.
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_katanaCooldown))
                                {
                                    velocity.X = 0;
                                    this.shotCounter = 0;
                                    this.shotTimer = 0;
                                    this.BossState = RivalState.Idle;
                                }
                            }
                            // Side margin of 128 px for the whole attack.
                            this.stayInsideBossArena(128);
                            break;
                            #endregion
                        }
                    case RivalState.Reflected_FromEnergyBall:
                        {
                            #region Reflected Back to Ground.
                            // The weapon stays put away throughout the knock-down.
                            weaponDirection = Vector2.Zero;
                            if (this.attackPhase == 0)
                            {
                                // Phase 0: tumbling; a small 80 x 96 hurtbox sits on the centre
                                // until landing.
                                this.hb_downed.Width = 10 * 8;
                                this.hb_downed.Height = 12 * 8;
                                this.hb_downed.Teleport(Center);
                                if (this.OnGround)
                                {
                                    MIRIZOAudioEngine.PlaySound("Rival Get Hit", AudioCenter);
                                    Player.PlayEnvironmentalSound_Land(AudioCenter);
                                    GameState_Playing.Camera.Shake(24, mag: 0.975f);
                                    this.AnimationType = RivalAnimationType.SplatBack;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else if (this.attackPhase == 1)
                            {
                                // Phase 1: lying flat, with a wide 192 x 96 hurtbox 60 px below
                                // the centre for _energyBallReflectedGroundTime, followed by a
                                // small hop up.
                                this.hb_downed.Width = 24 * 8;
                                this.hb_downed.Height = 12 * 8;
                                this.hb_downed.Teleport(hbDowned_Position);
                                this.velocity.X = MathHelper.Lerp(Velocity.X, 0, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_energyBallReflectedGroundTime))
                                {
                                    this.AnimationType = RivalAnimationType.General;
                                    this.velocity.Y = -12;
                                    this.turnToFacePlayer();
                                    MIRIZOAudioEngine.PlaySound("Rival Jump", AudioCenter);
                                    Player.PlayEnvironmentalSound_Jump(AudioCenter);
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // Last phase: back to Idle once landed.
                                if (this.OnGround)
                                {
                                    this.BossState = RivalState.Idle;
                                }
                            }
                            // The body hitboxes are hidden in every phase of this state; only the
                            // hurtbox is in play.
                            this.hideHitboxes = true;
                            // Negative padding keeps the centre at least 256 px from each wall
                            // while moving outward.
                            this.stayInsideBossArena(-32 * 8);
                            break;
                            #endregion
                        }
                    case RivalState.Reflected_FromKick:
                        {
                            #region Reflected Back to Ground.
                            // Same flow as the energy-ball knock-down, but with a faceplant pose.
                            if (this.attackPhase == 0)
                            {
                                this.hb_downed.Width = 10 * 8;
                                this.hb_downed.Height = 12 * 8;
                                this.hb_downed.Teleport(Center);
                                if (this.OnGround)
                                {
                                    GameState_Playing.Camera.Shake(24, 0.975f);
                                    MIRIZOAudioEngine.PlaySound("Rival Get Hit", AudioCenter);
                                    Player.PlayEnvironmentalSound_Land(AudioCenter);
                                    this.AnimationType = RivalAnimationType.Faceplant;
                                    // Set after AnimationType, whose setter zeroes the timer, so
                                    // the first faceplant frame is held 150 ms longer.
                                    this.animTimer = -150;
                                    attackPhase++;
                                    attackTimer = 0;
                                }
                            }
                            else
                            {
                                // After the ground time the boss hops at -12 and goes straight to
                                // Idle, whose phase 0 waits for the landing.
                                this.hb_downed.Width = 24 * 8;
                                this.hb_downed.Height = 12 * 8;
                                this.hb_downed.Teleport(hbDowned_Position);
                                this.velocity = Vector2.Lerp(Velocity, Vector2.Zero, 0.075f * MIRIZOTimeEngine.TimeSpeed);
                                this.attackTimer += elapsedTimeMilliseconds;
                                if (this.attackTimer >= MIRIZODifficultyEngine.GetValue(_energyBallReflectedGroundTime))
                                {
                                    this.velocity.X = 0;
                                    this.velocity.Y = -12;
                                    this.AnimationType = RivalAnimationType.General;
                                    this.BossState = RivalState.Idle;
                                }
                            }
                            // The body hitboxes stay hidden for the whole state.
                            this.hideHitboxes = true;
                            this.stayInsideBossArena(0);
                            break;
                            #endregion
                        }
                }
            }
            // Captured before base.Update, so the landing test below compares the ground state
            // before this frame's movement with the one after it.
            previousOnGround = OnGround;

            // Dashing adds one more to whatever extraUpdates the state set; the kick sets 1.
            if (IsDashing)
            {
                extraUpdates++;
            }

            // Moves the body. The animation and hitbox steps below therefore work from the new
            // position and ground state.
            base.Update(elapsedTimeMilliseconds);
            animateRival(elapsedTimeMilliseconds);
            animateWeapons(elapsedTimeMilliseconds);

            // The nuke hitbox follows nukePosition, which is parked at -9999 whenever no nuke is
            // falling.
            hitboxNuke.Teleport(nukePosition);
            // Hidden hitboxes are parked far away and the flag is cleared here, so each set lasts
            // exactly one frame.
            if (this.hideHitboxes)
            {
                this.hitboxT.Teleport(new Vector2(-9999));
                this.hitboxM.Teleport(new Vector2(-9999));
                this.hitboxB.Teleport(new Vector2(-9999));
                this.hideHitboxes = false;
            }
            else
            {
                this.hitboxT.Teleport(this.HitboxPosition_T);
                this.hitboxM.Teleport(this.HitboxPosition_M);
                this.hitboxB.Teleport(this.HitboxPosition_B);
            }

            // Landing effects fire only on the frame the boss goes from airborne to grounded.
            if (OnGround && !previousOnGround)
            {
                Player.PlayEnvironmentalSound_Land(Center, 0.95f);
                MIRIZOAudioEngine.PlaySound("Rival Land from jump", AudioCenter);
                MakeLandingDust(new Vector2(Center.X, MaxY));
                Game1.Camera.Shake(8, 0.95f);
            }

            // Challenge and endless modes: a boss more than 800 px below the floor is put back at
            // the room centre, and X is kept 16 px inside the walls.
            if (GameState_Playing.IsChallengeMode || GameState_Playing.IsEndlessMode)
            {
                if (Center.Y > BossRoom_MaxY + (50 * 16))
                {
                    center.Y = BossRoom_CenterY;
                    center.X = BossRoom_CenterX;
                }
                if (Center.X < BossRoom_MinX + 16)
                {
                    center.X = BossRoom_MinX + 16;
                }
                else if (Center.X > BossRoom_MaxX - 16)
                {
                    center.X = BossRoom_MaxX - 16;
                }
            }
        }

        /// <summary>
        /// Four dust clouds in a row at the given point, 32 and 8 px to either side, drifting
        /// outward faster the farther out they start.
        /// </summary>
        public static void MakeLandingDust(Vector2 center)
        {
            MIRIZOParticleEngine.GetInstance().Make_DustCloud(center + new Vector2(-32, 0), new Vector2(-8, 0), true);
            MIRIZOParticleEngine.GetInstance().Make_DustCloud(center + new Vector2(-8, 0), new Vector2(-4, 0), true);
            MIRIZOParticleEngine.GetInstance().Make_DustCloud(center + new Vector2(8, 0), new Vector2(4, 0), true);
            MIRIZOParticleEngine.GetInstance().Make_DustCloud(center + new Vector2(32, 0), new Vector2(8, 0), true);
        }

        /// <summary>
        /// Counts one contact with the energy ball. While the count stays below
        /// _energyBallReflectsBeforeHit, the boss swipes the ball back at a player. Otherwise it
        /// takes 10% of max health as reflected damage, the ball is destroyed, and the boss is
        /// knocked into Reflected_FromEnergyBall.
        /// </summary>
        public void Alert_HitByEnergyBall(B_Rival_EnergyBall energyBall)
        {
            this.shotCounter++;
            if (this.shotCounter < MIRIZODifficultyEngine.GetValue(_energyBallReflectsBeforeHit))
            {
                // In co-op the ball goes to whichever player is not the current target, so returns
                // alternate between the two; alone, it goes to player one.
                if (Game1.IsCoop)
                {
                    if (this.PlayerTarget == Game1.PlayerTwo)
                    {
                        SetPlayerTarget(Game1.Player);
                    }
                    else
                    {
                        SetPlayerTarget(Game1.PlayerTwo);
                    }
                }
                else
                {
                    SetPlayerTarget(Game1.Player);
                }
                this.weaponDirection = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                animate_fireWeapon();
                AnimationType = RivalAnimationType.General;
                B_Rival_KatanaSwipe swipe = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_KatanaSwipe>(MuzzlePositionFront, weaponDirection);
                swipe.SetBossRoomDimensions(BossRoom_MinX, BossRoom_MaxX, BossRoom_MinY, BossRoom_MaxY);
                energyBall.LaunchAtPlayer(this.PlayerTarget);
                // The effects are centred 160 px from the boss toward the ball.
                Vector2 sparkParticleCenter = this.Center + (MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, energyBall.Center) * 10 * 16);
                // A flash sprite and two crossed streaks turned from the boss's velocity angle;
                // the streaks differ by 90 degrees and in scale.
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    sparkParticleCenter,
                    Vector2.Zero,
                    0,
                    new Rectangle(104, 104, 13 * 4, 13 * 4),
                    null,
                    Color.White,
                    255,
                    0,
                    0,
                    0,
                    5f,
                    1.04f,
                    24,
                    2,
                    true,
                    0,
                    -1,
                    false
                );
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    sparkParticleCenter,
                    Vector2.Zero,
                    0,
                    new Rectangle(330, 479, 25 * 8, 14),
                    new Vector2(125, 7),
                    Color.White,
                    255,
                    0,
                    MIRIZOUtility.Vector2ToRadians(this.Velocity) + MathHelper.ToRadians(90),
                    0,
                    5f,
                    0.6f,
                    1,
                    0,
                    false
                );
                MIRIZOParticleEngine.GetInstance().MakeParticle(
                    sparkParticleCenter,
                    Vector2.Zero,
                    0,
                    new Rectangle(330, 479, 25 * 8, 14),
                    null,
                    Color.White,
                    255,
                    0,
                    MIRIZOUtility.Vector2ToRadians(this.Velocity),
                    0,
                    2.5f,
                    0.6f,
                    1,
                    0,
                    false
                );
                // Five rays spread evenly, 72 degrees apart, each jittered by -36 to 35 degrees
                // and scaled from 2.00 to 3.99.
                float burstCount = 5;
                float burstSize = 4;
                float burstDirOffset = 0;
                for (int r = 0; r < burstCount; r++)
                {
                    burstSize = Game1.RandomNumber.Next(200, 400) * 0.01f;
                    burstDirOffset = MathHelper.ToRadians(((360 / burstCount) * r) + Game1.RandomNumber.Next(-(int)(180 / burstCount), (int)(180 / burstCount)));
                    MIRIZOParticleEngine.GetInstance().MakeParticle(
                        sparkParticleCenter,
                        Vector2.Transform(new Vector2(0, -8), Matrix.CreateRotationZ(burstDirOffset)),
                        0,
                        new Rectangle(418, 301, 14, 78),
                        new Vector2(7, 78),
                        Color.White,
                        255,
                        0,
                        burstDirOffset,
                        0,
                        burstSize,
                        1.0f,
                        40,
                        4
                    );
                }
                Game1.Camera.Shake(16, 0.9f);
            }
            else
            {
                // Example: 3750 max health gives 375 damage, with the int cast truncating any
                // fraction.
                this.TakeReflectedDamage((int)(this.MaxHealth * 0.1f), true);
                GameState_Playing.Camera.Shake(40, mag: 0.975f);
                Boss.MakeParticle_FinalExplosion(energyBall.Center, true);
                energyBall.KillMe();
                MIRIZOAudioEngine.PlaySound("Rival Death", Center, 1f, -99.0f, true);
                this.isFacingRight = false;
                // Knocked 16 sideways in the direction the ball is travelling and 16 up, facing
                // back toward where the ball came from.
                this.velocity.X = 16;
                this.velocity.Y = -16;
                if (energyBall.Velocity.X < 0)
                {
                    this.isFacingRight = true;
                    velocity.X *= -1;
                }
                this.AnimationType = RivalAnimationType.TumbleFall;
                // The state change zeroes timer and phase; the explicit resets also cover a boss
                // already in this state.
                this.BossState = RivalState.Reflected_FromEnergyBall;
                this.attackTimer = 0;
                this.attackPhase = 0;
            }
        }

        /// <summary>
        /// Clears the kick colour from the boss and its top hitbox first, whatever happens next.
        /// Nothing more happens unless the reflect passes IsReflectAccurate against the boss's own
        /// heading and the boss is mid-kick (Pistols phase 5). A counted reflect adds 4 lag frames,
        /// deals 7.5% of max health, launches the boss spinning at 16 sideways along the reflect's
        /// horizontal direction and 20 up, and enters Reflected_FromKick before the base handling
        /// runs.
        /// </summary>
        public override void WasReflected_Perfect(Vector2 reflectDirection, Player player)
        {
            this.ReflectType = ReflectType.Unreflectable;
            this.hitboxT.ReflectType = ReflectType.Unreflectable;
            if (!MIRIZODifficultyEngine.IsReflectAccurate(reflectDirection, MIRIZOUtility.SafeNormalize(Velocity)))
            {
                return;
            }
            if (this.BossState != RivalState.Pistols || this.attackPhase != 5)
            {
                return;
            }

            // Example: 4500 max health gives 337 damage after truncation.
            GameState_Playing.GetInstance().AddLagFrames(4);
            this.TakeReflectedDamage((int)(this.MaxHealth * 0.075f));
            this.isFacingRight = false;
            this.velocity.X = 16;
            this.velocity.Y = -20;
            if (reflectDirection.X < 0)
            {
                this.isFacingRight = true;
                velocity.X *= -1;
            }
            this.rotationRad = 0;
            this.AnimationType = RivalAnimationType.TumbleSpin;
            this.extraUpdates = 0;
            this.BossState = RivalState.Reflected_FromKick;
            MIRIZOAudioEngine.PlaySound("Rival Death", null, 1f, -99.0f, true);
            base.WasReflected_Perfect(reflectDirection, player);
        }

        /// <summary>
        /// Animation state written during Update and read by the draw methods.
        /// </summary>
        private RivalAnimationType animationType;
        private int animFrameX;
        private float animTimer;
        private bool isLookingAtPlayer;
        private bool isFacingRight;
        private float rotationRad;
        private SpriteEffects spriteEffectsBody;
        private int animFrameY;
        private int feetFrameX;
        private int feetFrameY;
        private int headFrameX;
        private bool isRunning;
        /// <summary>
        /// Drawing position with the flinch and shake offsets added; game logic uses Center
        /// instead.
        /// </summary>
        private Vector2 drawCenter
        {
            get
            {
                return Center + FlinchVector + ShakeVector;
            }
        }
        /// <summary>
        /// A change of type restarts animTimer but keeps animFrameX, so an animation that clamps
        /// can begin on its last frame if the previous one left a higher frame. Several states
        /// write the animationType field directly, which skips this timer reset.
        /// </summary>
        private RivalAnimationType AnimationType
        {
            get
            {
                return this.animationType;
            }
            set
            {
                if (value != this.animationType)
                {
                    this.animTimer = 0;
                }
                this.animationType = value;
            }
        }
        /// <summary>
        /// Mirrors X offsets when facing left, so pose offsets are written once for the
        /// right-facing pose.
        /// </summary>
        private Vector2 transformVector
        {
            get
            {
                if (this.isFacingRight)
                {
                    return Vector2.One;
                }
                return new Vector2(-1, 1);
            }
        }
        private SpriteEffects spriteEffects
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
        /// <summary>
        /// Body rotation, in priority order: the dash direction while dashing, the tilted up axis
        /// in the General pose, the velocity angle in TumbleFall and Kick, the accumulated spin in
        /// Somersault and TumbleSpin, and 0 otherwise.
        /// </summary>
        public float RotationRad
        {
            get
            {
                if (IsDashing)
                {
                    return MIRIZOUtility.Vector2ToRadians(airDashDirection);
                }
                if (this.AnimationType == RivalAnimationType.General)
                {
                    return MIRIZOUtility.Vector2ToRadians(this.RivalDirection_Up);
                }
                if (this.AnimationType == RivalAnimationType.TumbleFall || this.AnimationType == RivalAnimationType.Kick)
                {
                    return MIRIZOUtility.Vector2ToRadians(this.Velocity);
                }
                if (this.AnimationType == RivalAnimationType.Somersault || this.AnimationType == RivalAnimationType.TumbleSpin)
                {
                    return rotationRad;
                }
                return 0;
            }
        }
        /// <summary>
        /// 12 px above the draw centre, mirrored with the facing, then turned with the body.
        /// </summary>
        private Vector2 kickWavePosition
        {
            get
            {
                return this.drawCenter + Vector2.Transform(new Vector2(0, -3) * 4 * this.transformVector, Matrix.CreateRotationZ(this.RotationRad));
            }
        }
        /// <summary>
        /// Advances the frame fields that drawRival reads. General builds a composite pose of body,
        /// head and feet. Nuke, Laugh, Charge and Kick loop their frames; LandWithWeapon,
        /// KickAntic, Land and Faceplant stop on their last frame. Somersault and TumbleSpin only
        /// turn rotationRad, and any other type resets to frame 0.
        /// </summary>
        private void animateRival(float elapsedTimeMilliseconds)
        {
            switch (this.AnimationType)
            {
                case RivalAnimationType.General: // General.
                    {
                        #region General.
                        // The arms flip vertically when the aim points behind the way the body
                        // faces, or behind the dash direction while dashing.
                        spriteEffectsArms = SpriteEffects.None;
                        if (this.IsShooting)
                        {
                            if (IsDashing)
                            {
                                if (RivalDirection_Forward.X > 0 && Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0)
                                {
                                    spriteEffectsArms = SpriteEffects.FlipVertically;
                                }
                                else if (RivalDirection_Forward.X <= 0 && Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                                {
                                    spriteEffectsArms = SpriteEffects.FlipVertically;
                                }
                            }
                            else if (this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0)
                            {
                                spriteEffectsArms = SpriteEffects.FlipVertically;
                            }
                            else if (!this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                            {
                                spriteEffectsArms = SpriteEffects.FlipVertically;
                            }
                        }
                        // walkMin/walkMax and feetMin/feetMax bound the body and feet frame
                        // cycles. isFeetStill makes the feet copy the body frame instead of
                        // cycling on their own.
                        int walkMin = 0;
                        int walkMax = 0;
                        int feetMin = 0;
                        int feetMax = 0;
                        bool isFeetStill = true;
                        // Dashing uses fixed frames, with a separate set when the dash points
                        // against the facing.
                        if (this.IsDashing)
                        {
                            spriteEffectsBody = SpriteEffects.None;
                            animFrameX = 9;
                            animFrameY = 1;
                            feetFrameX = 9;
                            feetFrameY = 1;
                            if (this.IsShooting)
                            {
                                animFrameY = 2;
                            }
                            if ((this.isFacingRight && airDashDirection.X < 0) || (!this.isFacingRight && airDashDirection.X > 0))
                            {
                                spriteEffectsBody = SpriteEffects.FlipHorizontally;
                                animFrameX = 8;
                                animFrameY = 1;
                                feetFrameX = 9;
                                feetFrameY = 0;
                                if (this.IsShooting)
                                {
                                    animFrameX = 9;
                                    animFrameY = 0;
                                }
                            }
                            walkMin = animFrameX;
                            walkMax = animFrameX;
                            feetMin = feetFrameX;
                            feetMax = feetFrameX;
                        }
                        else if (!this.OnGround)
                        {
                            // Airborne: frame 6 when rising faster than 5, 8 when falling faster
                            // than 5, and 7 in between.
                            this.animFrameY = 0;
                            this.feetFrameY = 0;
                            if (this.Velocity.Y > 5)
                            {
                                this.animFrameX = 8;
                            }
                            else if (this.Velocity.Y < -5)
                            {
                                this.animFrameX = 6;
                            }
                            else
                            {
                                this.animFrameX = 7;
                            }
                            this.feetFrameX = this.animFrameX;
                            walkMin = this.animFrameX;
                            walkMax = this.animFrameX;
                            feetMin = this.animFrameX;
                            feetMax = this.animFrameX;
                            // Shooting in the air puts the body on frame 8 of row 2 while the feet
                            // keep the frame chosen above.
                            if (this.IsShooting)
                            {
                                animFrameX = 8;
                                animFrameY = 2;
                                walkMin = 8;
                                walkMax = 8;
                                isFeetStill = false;
                            }
                        }
                        else
                        {
                            // On the ground: running cycles frames 0 to 7 on row 1 (row 2 while
                            // shooting), standing while shooting holds frame 8, and standing
                            // otherwise cycles 0 to 5.
                            this.animFrameY = 0;
                            if (this.isRunning)
                            {
                                this.headFrameX = 4;
                                this.animFrameY = 1;
                                walkMax = 7;
                                this.feetFrameY = 1;
                                feetMax = 7;
                                if (this.Velocity.X < 0)
                                {
                                    this.isFacingRight = false;
                                }
                                if (this.Velocity.X > 0)
                                {
                                    this.isFacingRight = true;
                                }
                                if (this.IsShooting)
                                {
                                    this.animFrameY = 2;
                                }
                            }
                            else
                            {
                                if (this.IsShooting)
                                {
                                    this.animFrameX = 8;
                                    this.animFrameY = 2;
                                    walkMin = 8;
                                    walkMax = 8;
                                    this.feetFrameX = 8;
                                    this.feetFrameY = 1;
                                    feetMin = 8;
                                    feetMax = 8;
                                }
                                else
                                {
                                    this.animFrameY = 0;
                                    walkMin = 0;
                                    walkMax = 5;
                                    this.feetFrameY = 0;
                                    feetMin = 0;
                                    feetMax = 5;
                                }
                            }
                            if (this.isFacingRight)
                            {
                                this.spriteEffectsBody = SpriteEffects.None;
                            }
                            else
                            {
                                this.spriteEffectsBody = SpriteEffects.FlipHorizontally;
                            }
                        }
                        // Frames step every 50 ms (1000 / 20). The body cycles only when walkMax
                        // is above 0.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer > 1000 / 20)
                        {
                            if (walkMax > 0)
                            {
                                this.animFrameX++;
                                if (this.animFrameX > walkMax)
                                {
                                    this.animFrameX = walkMin;
                                }
                            }
                            if (feetMax > 0 || isFeetStill)
                            {
                                if (isFeetStill)
                                {
                                    this.feetFrameX = this.animFrameX;
                                }
                                else
                                {
                                    this.feetFrameX++;
                                    if (this.feetFrameX > feetMax)
                                    {
                                        this.feetFrameX = feetMin;
                                    }
                                }
                            }
                            // Footstep sounds play on feet frames 1 and 5 while running.
                            if (this.feetFrameX == 1 || (this.feetFrameX == 5))
                            {
                                if (this.isRunning)
                                {
                                    Player.PlayEnvironmentalSound_Walk(this.Center);
                                }
                            }
                            this.animTimer = 0;
                        }
                        // These clamps pull frames left over from another pose into the current
                        // range at once.
                        if (this.animFrameX > walkMax || this.animFrameX < walkMin)
                        {
                            this.animFrameX = walkMin;
                        }
                        if (this.feetFrameX > feetMax || this.feetFrameX < feetMin)
                        {
                            this.feetFrameX = feetMin;
                        }
                        // While dashing, this replaces the body flip chosen in the dash block with
                        // the plain facing flip.
                        if (IsDashing)
                        {
                            if (isFacingRight)
                            {
                                spriteEffectsBody = SpriteEffects.None;
                            }
                            else
                            {
                                spriteEffectsBody = SpriteEffects.FlipHorizontally;
                            }
                        }
                        // The head follows the aim, or the direction to the target when looking at
                        // the player or when no weapon is out. While dashing, the dot with the up
                        // axis is bucketed at 0.75, 0.25, -0.25 and -0.75, and the frame set
                        // depends on the forward direction and the side the aim is on.
                        if (this.IsShooting || this.isLookingAtPlayer)
                        {
                            Vector2 aimDir = this.weaponDirection;
                            if (this.weaponDirection == Vector2.Zero || this.isLookingAtPlayer)
                            {
                                aimDir = MIRIZOUtility.NormalizedVectorFacingTarget(this.Center, this.PlayerTarget.Center);
                            }
                            if (IsDashing)
                            {
                                if (RivalDirection_Forward.X >= 0)
                                {
                                    if (Vector2.Dot(aimDir, RivalDirection_Forward) > 0)
                                    {
                                        if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.75f)
                                        {
                                            headFrameX = 1;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.25f)
                                        {
                                            headFrameX = 2;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.25f)
                                        {
                                            headFrameX = 4;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.75f)
                                        {
                                            headFrameX = 7;
                                        }
                                        else
                                        {
                                            headFrameX = 6;
                                        }
                                    }
                                    else
                                    {
                                        if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.75f)
                                        {
                                            headFrameX = 1;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.25f)
                                        {
                                            headFrameX = 0;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.25f)
                                        {
                                            headFrameX = 3;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.75f)
                                        {
                                            headFrameX = 5;
                                        }
                                        else
                                        {
                                            headFrameX = 6;
                                        }
                                    }
                                }
                                else
                                {
                                    if (Vector2.Dot(aimDir, RivalDirection_Forward) > 0)
                                    {
                                        if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.75f)
                                        {
                                            headFrameX = 1;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.25f)
                                        {
                                            headFrameX = 0;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.25f)
                                        {
                                            headFrameX = 3;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.75f)
                                        {
                                            headFrameX = 5;
                                        }
                                        else
                                        {
                                            headFrameX = 6;
                                        }
                                    }
                                    else
                                    {
                                        if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.75f)
                                        {
                                            headFrameX = 1;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > 0.25f)
                                        {
                                            headFrameX = 2;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.25f)
                                        {
                                            headFrameX = 4;
                                        }
                                        else if (Vector2.Dot(aimDir, RivalDirection_Up) > -0.75f)
                                        {
                                            headFrameX = 7;
                                        }
                                        else
                                        {
                                            headFrameX = 6;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without a dash: a dot of at least 0.9 gives 1 (up) and at most
                                // -0.9 gives 6 (down). The rest split by aim side and by |dot|
                                // under 0.35 for level. Example: aim (0.8, -0.6) with up (0, -1)
                                // gives 0.6 on the right side, so frame 2.
                                Vector2 rivalDirection_Up = RivalDirection_Up;
                                float dot = Vector2.Dot(aimDir, rivalDirection_Up);
                                if (dot >= 0.9f)
                                {
                                    headFrameX = 1;
                                }
                                else if (dot <= -0.9f)
                                {
                                    headFrameX = 6;
                                }
                                else if (aimDir.X < 0)
                                {
                                    if (Math.Abs(dot) < 0.35f)
                                    {
                                        headFrameX = 3;
                                    }
                                    else if (dot > 0)
                                    {
                                        headFrameX = 0;
                                    }
                                    else
                                    {
                                        headFrameX = 5;
                                    }
                                }
                                else
                                {
                                    if (Math.Abs(dot) < 0.35f)
                                    {
                                        headFrameX = 4;
                                    }
                                    else if (dot > 0)
                                    {
                                        headFrameX = 2;
                                    }
                                    else
                                    {
                                        headFrameX = 7;
                                    }
                                }
                            }
                        }
                        else if (this.OnGround)
                        {
                            // With no aim on the ground, the head takes the level frame for its
                            // facing.
                            if (this.isFacingRight)
                            {
                                this.headFrameX = 4;
                            }
                            else
                            {
                                this.headFrameX = 3;
                            }
                        }
                        else
                        {
                            // In the air, the head frame follows vertical speed beyond ±10.
                            if (this.isFacingRight)
                            {
                                if (this.Velocity.Y < -10)
                                {
                                    this.headFrameX = 2;
                                }
                                else if (this.Velocity.Y > 10)
                                {
                                    this.headFrameX = 7;
                                }
                                else
                                {
                                    this.headFrameX = 4;
                                }
                            }
                            else
                            {
                                if (this.Velocity.Y < -10)
                                {
                                    this.headFrameX = 0;
                                }
                                else if (this.Velocity.Y > 10)
                                {
                                    this.headFrameX = 5;
                                }
                                else
                                {
                                    this.headFrameX = 3;
                                }
                            }
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.LandWithWeapon:
                    {
                        #region Land with weapon.
                        // Two frames at about 62 ms each (1000 / 16), then held on frame 1.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 16)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0)
                        {
                            this.animFrameX = 0;
                        }
                        if (this.animFrameX > 1)
                        {
                            this.animFrameX = 1;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Nuke: // Nuke.
                    {
                        #region Nuke.
                        // Four frames looping about every 83 ms (1000 / 12).
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 12)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0 || this.animFrameX > 3)
                        {
                            this.animFrameX = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Laugh: // Laugh.
                    {
                        #region Laugh.
                        // Three frames looping about every 83 ms.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 12)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0 || this.animFrameX > 2)
                        {
                            this.animFrameX = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Charge: // Charge.
                    {
                        #region Charge.
                        // Two frames looping about every 62 ms.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 16)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0 || this.animFrameX > 1)
                        {
                            this.animFrameX = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.KickAntic: // Kick.
                    {
                        #region Kick.
                        // Three frames, then held on frame 2; drawRival adds the colour overlay
                        // from that frame on.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 12)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0)
                        {
                            this.animFrameX = 0;
                        }
                        if (this.animFrameX > 2)
                        {
                            this.animFrameX = 2;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Kick: // Kick.
                    {
                        #region Kick.
                        // Two frames looping about every 62 ms.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 16)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0 || this.animFrameX > 1)
                        {
                            this.animFrameX = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Somersault: // Somersault.
                    {
                        #region Somersault.
                        // Turns by 50 degrees each tick of about 16 ms (1000 / 60), decreasing the
                        // angle when facing right and increasing it when facing left.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 60)
                        {
                            if (this.isFacingRight)
                            {
                                this.rotationRad -= MathHelper.ToRadians(50);
                            }
                            else
                            {
                                this.rotationRad += MathHelper.ToRadians(50);
                            }
                            this.animTimer = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Land: // Land.
                    {
                        #region Land.
                        // Three frames at about 62 ms, then held on frame 2.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 16)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0)
                        {
                            this.animFrameX = 0;
                        }
                        if (this.animFrameX > 2)
                        {
                            this.animFrameX = 2;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.TumbleSpin:
                    {
                        #region Tumble Spin.
                        // Turns by 30 degrees about every 15 ms (1000 / 66), with the same
                        // direction rule as Somersault.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 66)
                        {
                            if (this.isFacingRight)
                            {
                                this.rotationRad -= MathHelper.ToRadians(30);
                            }
                            else
                            {
                                this.rotationRad += MathHelper.ToRadians(30);
                            }
                            this.animTimer = 0;
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Faceplant:
                    {
                        #region Faceplant.
                        // Four frames at about 83 ms, then held on frame 3.
                        this.animTimer += elapsedTimeMilliseconds;
                        if (this.animTimer >= 1000 / 12)
                        {
                            this.animFrameX++;
                            this.animTimer = 0;
                        }
                        if (this.animFrameX < 0)
                        {
                            this.animFrameX = 0;
                        }
                        if (this.animFrameX > 3)
                        {
                            this.animFrameX = 3;
                        }
                        break;
                        #endregion
                    }
                default:
                    {
                        #region Default.
                        // Crouch, Release, TumbleFall and SplatBack fall here and are drawn from a
                        // single frame.
                        this.animTimer = 0;
                        this.animFrameX = 0;
                        break;
                        #endregion
                    }
            }
            // Cleared after every animation step, so aimAtPlayer or a state must set it again on
            // each frame it is wanted.
            isLookingAtPlayer = false;
        }

        /// <summary>
        /// Body up axis. While dashing, it is the dash direction turned 90 degrees, +90 when
        /// heading left and -90 otherwise; for a rightward dash (1, 0) this gives (0, -1). Running
        /// faster than 6 leans it 16 degrees toward the motion, about (0.28, -0.96) when moving
        /// right. Otherwise it is straight up.
        /// </summary>
        private Vector2 RivalDirection_Up
        {
            get
            {
                if (IsDashing)
                {
                    if (airDashDirection.X < 0)
                    {
                        return MIRIZOUtility.SafeNormalize(Vector2.Transform(airDashDirection, Matrix.CreateRotationZ(MathHelper.ToRadians(90))));
                    }
                    else
                    {
                        return MIRIZOUtility.SafeNormalize(Vector2.Transform(airDashDirection, Matrix.CreateRotationZ(MathHelper.ToRadians(-90))));
                    }
                }
                else if (this.Velocity.X > 6)
                {
                    return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(16)));
                }
                else if (this.Velocity.X < -6)
                {
                    return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(MathHelper.ToRadians(-16)));
                }
                return new Vector2(0, -1);
            }
        }
        /// <summary>
        /// Forward is the dash direction while dashing, otherwise a horizontal unit vector on the
        /// facing side.
        /// </summary>
        private Vector2 RivalDirection_Forward
        {
            get
            {
                if (IsDashing)
                {
                    return MIRIZOUtility.SafeNormalize(airDashDirection);
                }
                if (this.isFacingRight)
                {
                    return new Vector2(1, 0);
                }
                else
                {
                    return new Vector2(-1, 0);
                }
            }
        }

        /// <summary>
        /// Head bob offset. While dashing it is (-8 or +8, -8), turned by the dash angle. On the
        /// ground it comes from per-frame Y tables plus 8 more lift, or a fixed -20 when standing
        /// and shooting; in the air it is -16.
        /// </summary>
        private Vector2 HeadOffset
        {
            get
            {
                Vector2 offset = Vector2.Zero;
                if (IsDashing)
                {
                    offset.Y = -8;
                    if (RivalDirection_Forward.X >= 0)
                    {
                        offset.X = -8;
                    }
                    else
                    {
                        offset.X = +8;
                    }
                    offset = Vector2.Transform(offset, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(RivalDirection_Forward)));
                }
                else if (this.OnGround)
                {
                    if (this.isRunning)
                    {
                        switch (this.animFrameX)
                        {
                            case 0:
                                offset.Y = -16;
                                break;
                            case 1:
                                offset.Y = -8;
                                break;
                            case 2:
                                offset.Y = -4;
                                break;
                            case 3:
                                offset.Y = -16;
                                break;
                            case 4:
                                offset.Y = -16;
                                break;
                            case 5:
                                offset.Y = -8;
                                break;
                            case 6:
                                offset.Y = -4;
                                break;
                            case 7:
                                offset.Y = -16;
                                break;
                        }
                        offset.Y -= 8;
                    }
                    else if (this.IsShooting)
                    {
                        offset.Y = -12;
                        offset.Y -= 8;
                    }
                    else
                    {
                        switch (this.animFrameX)
                        {
                            case 0:
                                offset.Y = -8;
                                break;
                            case 1:
                                offset.Y = -12;
                                break;
                            case 2:
                                offset.Y = -12;
                                break;
                            case 3:
                                offset.Y = -12;
                                break;
                            case 4:
                                offset.Y = -8;
                                break;
                            case 5:
                                offset.Y = -4;
                                break;
                        }
                        offset.Y -= 8;
                    }
                }
                else
                {
                    offset.Y = -16;
                }
                return offset;
            }
        }
        /// <summary>
        /// The feet sit 8 px lower than the body centre.
        /// </summary>
        private Vector2 FeetOffset
        {
            get
            {
                return new Vector2(0, 8);
            }
        }
        /// <summary>
        /// The head tilts only while dashing, following the up axis.
        /// </summary>
        private float HeadRotationRad
        {
            get
            {
                if (this.IsDashing)
                {
                    return MIRIZOUtility.Vector2ToRadians(this.RivalDirection_Up);
                }
                return 0;
            }
        }
        /// <summary>
        /// The feet take half of the body rotation, or all of it while dashing.
        /// </summary>
        private float FeetRotationRad
        {
            get
            {
                if (this.IsDashing)
                {
                    return this.RotationRad;
                }
                return this.RotationRad * 0.5f;
            }
        }
        /// <summary>
        /// Draw centre lowered 12 px when on the ground.
        /// </summary>
        private Vector2 generalDrawCenter
        {
            get
            {
                Vector2 offsetCenter = this.drawCenter;
                if (this.OnGround)
                {
                    offsetCenter.Y += 12;
                }
                return offsetCenter;
            }
        }
        /// <summary>
        /// The second row of head frames is used while flinching.
        /// </summary>
        private int headFrameY
        {
            get
            {
                if (FlinchVector == Vector2.Zero)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Straight up turned by RotationRad. It is shared by the hitboxes and the head and feet
        /// draw offsets, so the body parts and hitboxes lean together.
        /// </summary>
        private Vector2 hitboxOffsetVector
        {
            get
            {
                return Vector2.Transform(new Vector2(0, -1), Matrix.CreateRotationZ(this.RotationRad));
            }
        }
        /// <summary>
        /// The head sits 32 px along the up axis from the draw centre, plus the bob offset.
        /// </summary>
        private Vector2 headPosition
        {
            get
            {
                return this.generalDrawCenter + this.HeadOffset + (hitboxOffsetVector * 8 * 4);
            }
        }
        private Vector2 bodyPosition
        {
            get
            {
                return this.generalDrawCenter;
            }
        }
        /// <summary>
        /// The feet sit 32 px opposite the up axis, plus FeetOffset.
        /// </summary>
        private Vector2 feetPosition
        {
            get
            {
                return this.generalDrawCenter + this.FeetOffset - (hitboxOffsetVector * 8 * 4);
            }
        }
        /// <summary>
        /// A weapon is out whenever weaponDirection is non-zero.
        /// </summary>
        private bool IsShooting
        {
            get
            {
                return this.weaponDirection != Vector2.Zero;
            }
        }

        /// <summary>
        /// 32 px above generalDrawCenter, turned with the body.
        /// </summary>
        private Vector2 NeckPosition
        {
            get
            {
                return generalDrawCenter + Vector2.Transform(new Vector2(0, -8) * 4, Matrix.CreateRotationZ(this.RotationRad));
            }
        }
        /// <summary>
        /// 12 px to the side of and 16 px below the neck. While dashing, the offset turns with the
        /// up axis; otherwise it stays unrotated.
        /// </summary>
        private Vector2 ShoulderPositionL
        {
            get
            {
                if (IsDashing)
                {
                    return NeckPosition + Vector2.Transform(new Vector2(-3, 4) * 4, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(RivalDirection_Up)));
                }
                else
                {
                    return this.NeckPosition + (new Vector2(-3, 4) * 4);
                }
            }
        }
        private Vector2 ShoulderPositionR
        {
            get
            {
                if (IsDashing)
                {
                    return NeckPosition + Vector2.Transform(new Vector2(3, 4) * 4, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(RivalDirection_Up)));
                }
                else
                {
                    return this.NeckPosition + (new Vector2(3, 4) * 4);
                }
            }
        }
        /// <summary>
        /// Without a dash this picks the left shoulder when the aim has positive X and the right
        /// one otherwise. While dashing, the choice depends on the dot with the dash direction and
        /// is swapped for dashes whose X is not positive.
        /// </summary>
        private Vector2 ShoulderPositionFront
        {
            get
            {
                Vector2 shoulderPosition = Vector2.Zero;
                if (IsDashing)
                {
                    if (RivalDirection_Forward.X > 0)
                    {
                        if (Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0)
                        {
                            shoulderPosition = this.ShoulderPositionR;
                        }
                        else
                        {
                            shoulderPosition = this.ShoulderPositionL;
                        }
                    }
                    else
                    {
                        if (Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                        {
                            shoulderPosition = this.ShoulderPositionR;
                        }
                        else
                        {
                            shoulderPosition = this.ShoulderPositionL;
                        }
                    }
                }
                else if ((this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                || (!this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0))
                {
                    shoulderPosition = this.ShoulderPositionL;
                }
                else
                {
                    shoulderPosition = this.ShoulderPositionR;
                }
                // On body row 2 (shooting while running) the shoulder bobs with the running frame:
                // up 8 on frames 0, 3, 4 and 7, and down 4 on frames 2 and 6.
                if (this.animFrameY == 2)
                {
                    switch (this.animFrameX)
                    {
                        case 0:
                            shoulderPosition.Y -= 8;
                            break;
                        case 1:
                            shoulderPosition.Y -= 0;
                            break;
                        case 2:
                            shoulderPosition.Y -= -4;
                            break;
                        case 3:
                            shoulderPosition.Y -= 8;
                            break;
                        case 4:
                            shoulderPosition.Y -= 8;
                            break;
                        case 5:
                            shoulderPosition.Y -= 0;
                            break;
                        case 6:
                            shoulderPosition.Y -= -4;
                            break;
                        case 7:
                            shoulderPosition.Y -= 8;
                            break;
                    }
                }
                return shoulderPosition;
            }
        }
        /// <summary>
        /// Mirror of ShoulderPositionFront: every branch picks the other shoulder, with the same
        /// bob.
        /// </summary>
        private Vector2 ShoulderPositionBack
        {
            get
            {
                Vector2 shoulderPosition = Vector2.Zero;
                if (IsDashing)
                {
                    if (RivalDirection_Forward.X > 0)
                    {
                        if (Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0)
                        {
                            shoulderPosition = this.ShoulderPositionL;
                        }
                        else
                        {
                            shoulderPosition = this.ShoulderPositionR;
                        }
                    }
                    else
                    {
                        if (Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                        {
                            shoulderPosition = this.ShoulderPositionL;
                        }
                        else
                        {
                            shoulderPosition = this.ShoulderPositionR;
                        }
                    }
                }
                else if ((this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) > 0)
                    || (!this.isFacingRight && Vector2.Dot(weaponDirection, RivalDirection_Forward) < 0))
                {
                    shoulderPosition = this.ShoulderPositionR;
                }
                else
                {
                    shoulderPosition = this.ShoulderPositionL;
                }
                if (this.animFrameY == 2)
                {
                    switch (this.animFrameX)
                    {
                        case 0:
                            shoulderPosition.Y -= 8;
                            break;
                        case 1:
                            shoulderPosition.Y -= 0;
                            break;
                        case 2:
                            shoulderPosition.Y -= -4;
                            break;
                        case 3:
                            shoulderPosition.Y -= 8;
                            break;
                        case 4:
                            shoulderPosition.Y -= 8;
                            break;
                        case 5:
                            shoulderPosition.Y -= 0;
                            break;
                        case 6:
                            shoulderPosition.Y -= -4;
                            break;
                        case 7:
                            shoulderPosition.Y -= 8;
                            break;
                    }
                }
                return shoulderPosition;
            }
        }

        private enum RivalWeaponType
        {
            Pistols,
            Rockets,
            Sword,
        }

        /// <summary>
        /// Weapon shown in the arms. It also selects the muzzle offset, the recoil length and the
        /// effect in animate_fireWeapon.
        /// </summary>
        private RivalWeaponType weaponType;
        private SpriteEffects spriteEffectsArms;
        /// <summary>
        /// Recoil frame counters for the front and back weapon; animate_fireWeapon raises them and
        /// animateWeapons counts them back to 0.
        /// </summary>
        private int weaponAnimFrameX;
        private int weaponBackAnimFrameX;
        private float weaponAnimTimer;
        /// <summary>
        /// Draw scale of the charging orb; 0 hides it.
        /// </summary>
        private float energyBallScale;
        /// <summary>
        /// Shared frame index for the reticle, the falling nuke and the charging orb.
        /// </summary>
        private int reticleAnimFrameX;
        private float reticleAlpha;
        private float reticleRotationDeg;
        private float reticleOffset;
        private float reticleAnimTimer;
        /// <summary>
        /// Muzzle offset from the shoulder for each weapon, before mirroring and rotation.
        /// </summary>
        private Vector2 WeaponMuzzleOffset
        {
            get
            {
                switch (weaponType)
                {
                    case RivalWeaponType.Pistols:
                        return new Vector2(-16, -112);
                    case RivalWeaponType.Rockets:
                        return new Vector2(-12, -120);
                    case RivalWeaponType.Sword:
                        return new Vector2(0, -128);
                }
                return Vector2.Zero;
            }
        }
        /// <summary>
        /// The offset's X is mirrored when aiming left, then the offset is turned by the aim angle
        /// and added to the front shoulder. The result is where bullets, rockets and swipes spawn.
        /// </summary>
        private Vector2 MuzzlePositionFront
        {
            get
            {
                Vector2 offset = WeaponMuzzleOffset;
                if (weaponDirection.X < 0)
                {
                    offset.X *= -1;
                }
                offset = Vector2.Transform(offset, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(weaponDirection)));
                offset += ShoulderPositionFront;
                return offset;
            }
        }
        /// <summary>
        /// Same calculation from the back shoulder, used for pistol shots while fireFrontWeapon is
        /// false.
        /// </summary>
        private Vector2 MuzzlePositionBack
        {
            get
            {
                Vector2 offset = WeaponMuzzleOffset;
                if (weaponDirection.X < 0)
                {
                    offset.X *= -1;
                }
                offset = Vector2.Transform(offset, Matrix.CreateRotationZ(MIRIZOUtility.Vector2ToRadians(weaponDirection)));
                offset += ShoulderPositionBack;
                return offset;
            }
        }
        /// <summary>
        /// Adds a half turn to the drawn sword when fireFrontWeapon is false.
        /// </summary>
        private float katanaExtraRotationRad
        {
            get
            {
                if (fireFrontWeapon)
                {
                    return 0;
                }
                else
                {
                    return MathHelper.ToRadians(180);
                }
            }
        }

        /// <summary>
        /// Counts both recoil frames back down to 0, one step per interval: 50 ms, or about 14 ms
        /// (1000 / 70) for the sword. The sword's 5-frame swing therefore plays in about 71 ms,
        /// while a rocket's 3 frames take 150 ms.
        /// </summary>
        private void animateWeapons(float elapsedTimeMilliseconds)
        {
            float fireRate = 1000f / 20;
            if (weaponType == RivalWeaponType.Sword)
            {
                fireRate = 1000f / 70;
            }

            this.weaponAnimTimer += elapsedTimeMilliseconds;
            if (this.weaponAnimTimer >= fireRate)
            {
                this.weaponAnimFrameX--;
                this.weaponBackAnimFrameX--;
                this.weaponAnimTimer = 0;
            }
            if (this.weaponAnimFrameX < 0)
            {
                this.weaponAnimFrameX = 0;
            }
            if (this.weaponBackAnimFrameX < 0)
            {
                this.weaponBackAnimFrameX = 0;
            }
        }

        /// <summary>
        /// Starts the recoil and effects for the current weapon and flips fireFrontWeapon. After
        /// the flip, true kicks the front pistol and puts its flash at the front muzzle, and false
        /// does the same for the back one. Rockets and the sword only use the front arm. volumeMod
        /// only affects the rocket launch sound.
        /// </summary>
        private void animate_fireWeapon(float volumeMod = 1f)
        {
            this.weaponAnimTimer = 0;
            this.fireFrontWeapon = !this.fireFrontWeapon;
            switch (weaponType)
            {
                case RivalWeaponType.Pistols:
                    {
                        Vector2 muzzlePos = MuzzlePositionBack;
                        if (fireFrontWeapon)
                        {
                            this.weaponAnimFrameX = 1;
                            muzzlePos = MuzzlePositionFront;
                        }
                        else
                        {
                            this.weaponBackAnimFrameX = 1;
                        }

                        // One of five flash frames is picked at random, each 30 px apart on the
                        // sheet.
                        MIRIZOParticleEngine.GetInstance().MakeParticle(
                            muzzlePos,
                            weaponDirection,
                            0,
                            new Rectangle(610 + (Game1.RandomNumber.Next(0, 5) * (15 * 2)), 100, (15 * 2), 21 * 2),
                            new Vector2(15, 30),
                            Color.White,
                            255,
                            0,
                            MIRIZOUtility.Vector2ToRadians(weaponDirection),
                            0,
                            4f,
                            1f,
                            55,
                            0,
                            true
                        );
                        Game1.Camera.Shake(10, 0.95f);
                        break;
                    }
                case RivalWeaponType.Rockets:
                    {
                        // Recoil starts at frame 3 for rockets and, below, at frame 5 for the
                        // sword.
                        this.weaponAnimFrameX = 3;
                        for (int r = 0; r < 2; r++)
                        {
                            MIRIZOParticleEngine.GetInstance().MakeParticle(
                                MuzzlePositionFront,
                                weaponDirection * r * 8,
                                0,
                                new Rectangle(52, 0, 26, 26),
                                null,
                                Color.Gray,
                                224,
                                8,
                                MathHelper.ToRadians(Game1.RandomNumber.Next(0, 360)),
                                Game1.RandomNumber.Next(-5, 5),
                                4f,
                                1.01f,
                                24,
                                4
                            );
                        }
                        MIRIZOAudioEngine.PlaySound("Rocket Launcher Shoot", Center, volumeMod);
                        Game1.Camera.Shake(18, 0.9f);
                        break;
                    }
                case RivalWeaponType.Sword:
                    {
                        this.weaponAnimFrameX = 5;
                        MIRIZOAudioEngine.PlaySound("Sword Swing", AudioCenter);
                        MIRIZOAudioEngine.PlaySound("Rival Sword Swing", AudioCenter);
                        Game1.Camera.Shake(20, 0.925f);
                        break;
                    }
            }
        }
        /// <summary>
        /// Draws the front arm and weapon at the shoulder, turned to armRotationRad. The pistol
        /// switches column when the aim is within about 26 degrees of straight up or down (dot
        /// above 0.9 or below -0.9), and the sword adds katanaExtraRotationRad.
        /// </summary>
        private void drawWeaponFront(SpriteBatch spriteBatch, Vector2 shoulderFrontPosition, float armRotationRad)
        {
            int frameLandingOffset = 0;
            switch (weaponType)
            {
                case RivalWeaponType.Pistols:
                    {
                        if (Vector2.Dot(weaponDirection, RivalDirection_Up) > 0.9f)
                        {
                            frameLandingOffset = 1;
                        }
                        else if (Vector2.Dot(weaponDirection, RivalDirection_Up) < -0.9f)
                        {
                            frameLandingOffset = 2;
                        }
                        spriteBatch.Draw(spriteSheet, shoulderFrontPosition, new Rectangle(260 + (this.weaponAnimFrameX * 20) + (frameLandingOffset * 40), 556, 20, 20 * 2), Color.White, armRotationRad, new Vector2(10, 5 * 7), 4, spriteEffectsArms, 0);
                        break;
                    }
                case RivalWeaponType.Rockets:
                    {
                        spriteBatch.Draw(spriteSheet, shoulderFrontPosition, new Rectangle(260 + (this.weaponAnimFrameX * 32), 600, 32, 44), Color.White, armRotationRad, new Vector2(16, 33), 4, spriteEffectsArms, 0);
                        break;
                    }
                case RivalWeaponType.Sword:
                    {
                        spriteBatch.Draw(spriteSheet, shoulderFrontPosition, new Rectangle((this.weaponAnimFrameX * 24), 652, 24, 16 * 4), Color.White, armRotationRad + katanaExtraRotationRad, new Vector2(12, 32), 4, spriteEffectsArms, 0);
                        break;
                    }
            }
        }
        /// <summary>
        /// Only pistols have a back weapon. Its level pose uses column offset 3, where the front
        /// pistol uses 0.
        /// </summary>
        private void drawWeaponBack(SpriteBatch spriteBatch, Vector2 shoulderBackPosition, float armRotationRad)
        {
            switch (weaponType)
            {
                case RivalWeaponType.Pistols:
                    {
                        int frameLandingOffset = 3;
                        if (Vector2.Dot(weaponDirection, RivalDirection_Up) > 0.9f)
                        {
                            frameLandingOffset = 1;
                        }
                        else if (Vector2.Dot(weaponDirection, RivalDirection_Up) < -0.9f)
                        {
                            frameLandingOffset = 2;
                        }
                        spriteBatch.Draw(spriteSheet, shoulderBackPosition, new Rectangle(260 + (this.weaponBackAnimFrameX * 20) + (frameLandingOffset * 40), 556, 20, 20 * 2), Color.White, armRotationRad, new Vector2(10, 5 * 7), 4, spriteEffectsArms, 0);
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the pose chosen by animateRival. General is the composite of back weapon, body,
        /// head, feet and front weapon. The other types are single frames drawn at scale 4, some
        /// with a second layer tinted by ReflectColour.
        /// </summary>
        private void drawRival(SpriteBatch spriteBatch)
        {
            switch (this.AnimationType)
            {
                case RivalAnimationType.General:// General.
                    {
                        #region General.
                        // The back weapon goes behind the body. When the aim is near vertical it
                        // is drawn again on top so it stays visible.
                        if (this.IsShooting)
                        {
                            drawWeaponBack(spriteBatch, this.ShoulderPositionBack, MIRIZOUtility.Vector2ToRadians(weaponDirection));
                        }
                        spriteBatch.Draw(this.spriteSheet, this.bodyPosition, new Rectangle(this.animFrameX * (11 * 4), (22 * 4) + (this.animFrameY * (11 * 4)), 11 * 4, 11 * 4), Color.White, this.RotationRad, new Vector2(11 * 2, 11 * 2), 4, this.spriteEffectsBody, 0);
                        spriteBatch.Draw(this.spriteSheet, this.headPosition, new Rectangle(this.headFrameX * 44, this.headFrameY * 44, 44, 44), Color.White, this.HeadRotationRad, new Vector2(11 * 2, 11 * 2), 4, SpriteEffects.None, 0);
                        spriteBatch.Draw(this.spriteSheet, this.feetPosition, new Rectangle(this.feetFrameX * 44, (55 * 4) + (this.feetFrameY * 44), 44, 44), Color.White, this.FeetRotationRad, new Vector2(11 * 2, 11 * 2), 4, this.spriteEffectsBody, 0);


                        if (this.IsShooting && Math.Abs(Vector2.Dot(weaponDirection, this.RivalDirection_Up)) > 0.9f)
                        {
                            drawWeaponBack(spriteBatch, this.ShoulderPositionBack, MIRIZOUtility.Vector2ToRadians(weaponDirection));
                        }
                        if (IsShooting)
                        {
                            drawWeaponFront(spriteBatch, ShoulderPositionFront, MIRIZOUtility.Vector2ToRadians(weaponDirection));
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.LandWithWeapon: // Land with weapon.
                    {
                        #region LandWithWeapon.
                        // This pose updates the facing during Draw and sets fireFrontWeapon to
                        // true, so the next animate_fireWeapon call flips it to false.
                        if (PlayerTarget.Center.X > this.MaxX)
                        {
                            this.isFacingRight = true;
                        }
                        if (PlayerTarget.Center.X < this.MinX)
                        {
                            this.isFacingRight = false;
                        }
                        Vector2 backOffset = new Vector2(2, -3) * 4;
                        if (this.animFrameX > 0)
                        {
                            backOffset = new Vector2(3, -2) * 4;
                        }
                        backOffset *= this.transformVector;
                        int headOffset = 0;
                        // The head frame is picked by the same rules as General's non-dash head,
                        // from the direction to the target.
                        Vector2 headDir = MIRIZOUtility.NormalizedVectorFacingTarget(Center, this.PlayerTarget.Center);
                        float headDot = Vector2.Dot(headDir, new Vector2(0, -1));
                        if (headDot >= 0.9f)
                        {
                            headOffset = 1;
                        }
                        else if (headDot <= -0.9f)
                        {
                            headOffset = 6;
                        }
                        else if (headDir.X < 0)
                        {
                            if (Math.Abs(headDot) < 0.35f)
                            {
                                headOffset = 3;
                            }
                            else if (headDot > 0)
                            {
                                headOffset = 0;
                            }
                            else
                            {
                                headOffset = 5;
                            }
                        }
                        else
                        {
                            if (Math.Abs(headDot) < 0.35f)
                            {
                                headOffset = 4;
                            }
                            else if (headDot > 0)
                            {
                                headOffset = 2;
                            }
                            else
                            {
                                headOffset = 7;
                            }
                        }
                        Vector2 mountOffset = new Vector2(-1, 7) * 4;
                        if (this.animFrameX > 0)
                        {
                            mountOffset = new Vector2(-1, 8) * 4;
                        }
                        Vector2 armOffset = new Vector2(5, 6) * 4;
                        if (this.animFrameX > 0)
                        {
                            armOffset = new Vector2(5, 7) * 4;
                        }
                        mountOffset *= this.transformVector;
                        armOffset *= this.transformVector;
                        Vector2 shoulderPositionF = drawCenter + mountOffset;
                        Vector2 shoulderPositionB = drawCenter + armOffset;
                        fireFrontWeapon = true;
                        // Both arms point straight down along the facing, at ±90 degrees.
                        float armRotationRad = MathHelper.ToRadians(90);
                        if (!this.isFacingRight)
                        {
                            armRotationRad = MathHelper.ToRadians(-90);
                        }
                        spriteEffectsArms = SpriteEffects.None;
                        if (!this.isFacingRight)
                        {
                            spriteEffectsArms = SpriteEffects.FlipHorizontally;
                        }
                        drawWeaponBack(spriteBatch, shoulderPositionB, armRotationRad);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(150 + (this.animFrameX * 50), 494, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter + backOffset, new Rectangle(headOffset * 44, this.headFrameY * 44, 44, 44), Color.White, 0, new Vector2(11 * 2, 11 * 2), 4, SpriteEffects.None, 0);
                        drawWeaponFront(spriteBatch, shoulderPositionF, armRotationRad);

                        break;
                        #endregion
                    }
                case RivalAnimationType.Nuke: // Nuke.
                    {
                        #region Nuke.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 50, 432, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Laugh: // Laugh.
                    {
                        #region Laugh.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(200 + (this.animFrameX * 50), 432, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Crouch: // Crouch.
                    {
                        #region Crouch.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(450, 308, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Charge: // Charge.
                    {
                        #region Charge.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 50, 308, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        // The charge overlay column moves with ReflectTextureOffset and is tinted
                        // with ReflectColour, so it shows the colour picked in the energy-ball
                        // charge.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(150 + (this.ReflectTextureOffset * (25 * 6)) + (this.animFrameX * 50), 308, 50, 62), this.ReflectColour, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Release: // Release.
                    {
                        #region Release.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(100, 308, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(250, 308, 50, 62), this.ReflectColour, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.KickAntic: // Kick Antic.
                    {
                        #region KickAntic.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(350 + (this.animFrameX * 50), 432, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        // The colour overlay appears only from the last wind-up frame on.
                        if (this.animFrameX >= 2)
                        {
                            spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(400 + (this.ReflectTextureOffset * 50), 494, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        }
                        break;
                        #endregion
                    }
                case RivalAnimationType.Kick: // Kick.
                    {
                        #region Kick.
                        // The wave sprite is drawn first, then the body, then the tinted layer,
                        // all turned by RotationRad (the velocity angle in this pose).
                        spriteBatch.Draw(this.spriteSheet, kickWavePosition, new Rectangle(352 + (this.animFrameX * 44), this.ReflectTextureOffset * 44, 44, 44), Color.White, this.RotationRad, new Vector2(22, 22), 4, SpriteEffects.None, 0);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(250, 494, 50, 62), Color.White, this.RotationRad, new Vector2(25, 31), 4, spriteEffects, 0);
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(300 + (this.ReflectTextureOffset * 50), 494, 50, 62), this.ReflectColour, this.RotationRad, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Somersault: // Somersault.
                    {
                        #region Somersault.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(448, 370, 64, 62), Color.White, this.RotationRad, new Vector2(32, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Land: // Land.
                    {
                        #region Land.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(this.animFrameX * 50, 494, 50, 62), Color.White, 0, new Vector2(25, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.TumbleFall:
                    {
                        #region Tumble Fall.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(0, 370, 64, 62), Color.White, this.RotationRad, new Vector2(32, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.TumbleSpin:
                    {
                        #region Tumble Spin.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(0, 370, 64, 62), Color.White, this.RotationRad, new Vector2(32, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.SplatBack:
                    {
                        #region Splat Back.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(64, 370, 64, 62), Color.White, 0, new Vector2(32, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
                case RivalAnimationType.Faceplant:
                    {
                        #region Faceplant.
                        spriteBatch.Draw(this.spriteSheet, this.drawCenter, new Rectangle(128 + (this.animFrameX * 64), 370, 64, 62), Color.White, 0, new Vector2(32, 31), 4, spriteEffects, 0);
                        break;
                        #endregion
                    }
            }
        }
        /// <summary>
        /// Pose types read by animateRival and drawRival.
        /// </summary>
        private enum RivalAnimationType
        {
            General,
            Nuke,
            Laugh,
            Crouch,
            Charge,
            Release,
            KickAntic,
            Kick,
            Somersault,
            Land,
            LandWithWeapon,
            TumbleFall,
            TumbleSpin,
            SplatBack,
            Faceplant,
        }

        /// <summary>
        /// Spawns the outro at the boss position with the room bounds and facing, clears enemy
        /// bullets, rockets and energy balls, and removes the hurtbox before the base death
        /// handling.
        /// </summary>
        protected override void die(bool killedByPlayer = true)
        {
            B_Rival_Outro outro = MIRIZOEntityEngine.MakeGenericEntity<B_Rival_Outro>(this.Center, Vector2.Zero);
            outro.SetBossRoomDimensions(this.BossRoom_MinX, this.BossRoom_MaxX, this.BossRoom_MinY, this.BossRoom_MaxY);
            outro.SetAnimations(this.isFacingRight);

            Boss.DismissEnemyBullets();
            foreach (B_Rival_Rocket rocket in MIRIZOEntityEngine.FindAllActive<B_Rival_Rocket>())
            {
                rocket.KillMe();
            }
            foreach (B_Rival_EnergyBall energyB in MIRIZOEntityEngine.FindAllActive<B_Rival_EnergyBall>())
            {
                energyB.KillMe();
            }

            // Death bullets are fired only when the player caused the death.
            if (killedByPlayer)
            {
                this.fireDeathBullets(Enemy.DeathBulletStyle.GiantBurst, ReflectType.Unreflectable);
            }
            this.hb_downed.KillMe();
            MIRIZOAudioEngine.PlaySound("Rival Death", null, 1f, -99.0f, true);
            base.die(killedByPlayer);
        }

        /// <summary>
        /// Draw order: the charging orb behind the body, then the body, the reticle and the nuke.
        /// The reticle and nuke are drawn every frame but are parked at -9999 or faded to alpha 0
        /// when not in use.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            // The orb is drawn at generalDrawCenter scaled by energyBallScale, up to 4; its column
            // follows the reflect colour and reticleAnimFrameX.
            if (this.energyBallScale > 0)
            {
                spriteBatch.Draw(this.spriteSheet, this.generalDrawCenter, new Rectangle(144 + (this.ReflectTextureOffset * (22 * 6)) + (this.reticleAnimFrameX * (33 * 2)), 652, 33 * 2, 33 * 2), Color.White, 0, new Vector2(33, 33), this.energyBallScale, SpriteEffects.None, 0);
            }
            this.drawRival(spriteBatch);
            this.drawReticle(spriteBatch);
            this.drawNuke(spriteBatch);

            // Hitbox outlines appear only when the cheat flag is on.
            if (MIRIZOCheatEngine.DrawHitboxes)
            {
                this.hitboxT.Draw(spriteBatch);
                this.hitboxM.Draw(spriteBatch);
                this.hitboxB.Draw(spriteBatch);
                this.hb_downed.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Four copies of the same corner sprite, turned 0, 90, 180 and 270 degrees. The origin is
        /// pushed out by reticleOffset, so as the offset eases from 32 to 0 the four pieces close
        /// in on reticlePosition. reticleAlpha is kept within 0 to 255 wherever it is changed, and
        /// it is cast through byte.
        /// </summary>
        private void drawReticle(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.spriteSheet, this.reticlePosition, new Rectangle(112 + (this.reticleAnimFrameX * 32), 768, 32, 32), new Color(255, 255, 255, (int)(byte)this.reticleAlpha), MathHelper.ToRadians(this.reticleRotationDeg), new Vector2(32 + this.reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.reticlePosition, new Rectangle(112 + (this.reticleAnimFrameX * 32), 768, 32, 32), new Color(255, 255, 255, (int)(byte)this.reticleAlpha), MathHelper.ToRadians(this.reticleRotationDeg) + MathHelper.ToRadians(90), new Vector2(32 + this.reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.reticlePosition, new Rectangle(112 + (this.reticleAnimFrameX * 32), 768, 32, 32), new Color(255, 255, 255, (int)(byte)this.reticleAlpha), MathHelper.ToRadians(this.reticleRotationDeg) + MathHelper.ToRadians(180), new Vector2(32 + this.reticleOffset), 4, SpriteEffects.None, 0);
            spriteBatch.Draw(this.spriteSheet, this.reticlePosition, new Rectangle(112 + (this.reticleAnimFrameX * 32), 768, 32, 32), new Color(255, 255, 255, (int)(byte)this.reticleAlpha), MathHelper.ToRadians(this.reticleRotationDeg) + MathHelper.ToRadians(270), new Vector2(32 + this.reticleOffset), 4, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The nuke frame comes from reticleAnimFrameX, which the falling phase cycles from 0 to 2.
        /// </summary>
        private void drawNuke(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this.spriteSheet, this.nukePosition, new Rectangle(440, 2 + (this.reticleAnimFrameX * 51 * 2), 35 * 2, 51 * 2), Color.White, 0, new Vector2(35, 48), 4, SpriteEffects.None, 0);
        }
    }
}
